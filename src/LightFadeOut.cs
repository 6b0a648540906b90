/*
 * Fades a Light's intensity linearly to zero after an initial wait, optionally destroying the
 * parent object once fully faded. Awake captures the starting intensity, Start records the start
 * time, and Update does the waiting and fading.
 */
using UnityEngine;

public class LightFadeOut : MonoBehaviour
{
    public float fadeoutAfter = 0f;
    public float fadeoutTime = 0f;
	public bool destroyAfterFadeout = false;
    private float progress = 0f;
    private float time = 0f;
    private float startTime = 0f;
	private Light lit;
	private float initialIntensity;
	private bool changeIntensity = true;

	void Awake()
	{
		lit = gameObject.GetComponent<Light>();
		initialIntensity = lit.intensity;
	}

    // Use this for initialization
    void Start ()
    {
        startTime = Time.time;
    }
    
    // Update is called once per frame
    void Update ()
    {
        time += Time.deltaTime;
        // First wait until fadeoutAfter seconds have passed
        if (time > fadeoutAfter) {
            // Next update the relative progress of the fadeout, according to the fadeoutTime
            progress = (Time.time - startTime - fadeoutAfter) / fadeoutTime;
            // Lower the intensity of the light with the relative progress (0 to 1)
			if(changeIntensity)
			{
				lit.intensity = initialIntensity - (initialIntensity * Mathf.Min(progress, 1f));
			}
            // If the progress of fading out has reached 1, it is completely faded out, so we can destroy the object
            if (progress >= 1f)
            {
				// Freezes intensity at its last value so later frames stop lowering it.
				changeIntensity = false;
				if(destroyAfterFadeout)
				{
                	Destroy(transform.parent.gameObject);
				}
            }
        }
    }
}
