/*
 * Winds down a group of particle systems by stopping their emission and removing the object
 * shortly after.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectAbilitiesSteps : MonoBehaviour
{
    public List<ParticleSystem> systems = new List<ParticleSystem>();

	// Use this for initialization
	void Start ()
	{
	    
	}

    public void Off()
    {
        // Destroy is deferred 0.75 s, so particles already emitted keep playing until then.
        Destroy(gameObject, 0.75f);
        for (int i = 0; i < systems.Count; i++)
        {
            systems[i].emissionRate = 0.0f;
        }
    }
}
