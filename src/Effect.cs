/*
 * Wraps a spawned effect object: it can destroy itself and pause or resume the life decay of an
 * assigned trail renderer.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class Effect : MonoBehaviour
{
    public GameObject trail;
    public bool isTrail = false;

    private TrailRenderer_Base trailBase;

	// Use this for initialization
	void Start ()
	{
	    if (trail != null)
	    {
	        trailBase = trail.GetComponent<TrailRenderer_Base>();
	    }
	}
	
	public void turnOff ()
	{
       Destroy(gameObject); 
	}

    void Update ()
    {

    }

    /// <summary>
    /// Needs trail assigned before Start; otherwise trailBase stays null and this throws a
    /// NullReferenceException.
    /// </summary>
    public void PauseParticles()
    {
        trailBase.LifeDecayEnabled(false);
    }

    public void PlayParticles()
    {
        trailBase.LifeDecayEnabled(true);
    }
}
