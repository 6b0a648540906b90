/*
 * Drives a missile object: turnOn plays its Animation, and turnOff plays the explosion particles
 * found by scene path and removes the missile two seconds later.
 */
using UnityEngine;

public class MissileEffect : MonoBehaviour
{
    public ParticleSystem missileExplosion;
	public Animation anim;
    private GameObject trail;

	// Use this for initialization
	void Awake ()
	{
	    missileExplosion = GameObject.Find("Missile/Explosion").GetComponent<ParticleSystem>();
	    anim = gameObject.GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update ()
    {

	}

	public void turnOn()
	{
		anim.Play();
	}

    public void turnOff()
    {
        missileExplosion.Play();
        Destroy(trail);
        Destroy(gameObject, 2f); 
    }
}
