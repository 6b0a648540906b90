/*
 * Destroys an ability effect object after a delay taken from the ability's duration.
 */
using UnityEngine;

public class EffectAbilities : MonoBehaviour
{
	// Use this for initialization
    void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

    public void AbilityEffectDuration(float abilityDuration)
    {
        // A duration of zero falls back to a fixed 3 seconds; any other value gets 0.75 s extra,
        // so 2 gives 2.75 s.
        if (abilityDuration == 0)
        {
            Destroy(gameObject, 3.0f);
        }
        else
        {
            Destroy(gameObject, abilityDuration + 0.75f); 
        }
    }
}
