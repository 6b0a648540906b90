/*
 * Exposes timeSlider, default 0.1, for editing in the Inspector. Awake does nothing.
 */
using UnityEngine; 

public class TimeScaleSetup : MonoBehaviour {
    Rect areaRect;

    public float timeSlider = 0.1f;
    private void Awake () {
	
	}
}
