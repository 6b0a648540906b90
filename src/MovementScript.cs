/*
 * Moves its object every frame at constant per-second speeds along its own local axes, set per
 * axis in the inspector.
 */
using UnityEngine;

public class MovementScript : MonoBehaviour
{
    public float xSpeed;
    public float ySpeed;
    public float zSpeed;
    Transform myTrans;

    void Start()
    {
        myTrans = this.transform;
    }
    void Update()
    {
        myTrans.Translate(new Vector3(xSpeed, ySpeed, zSpeed) * Time.deltaTime);

    }

}
