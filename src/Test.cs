/*
 * Tilts the camera object up and down around a target while the mouse or touch is dragged
 * vertically. Presses in the bottom tenth of the screen are ignored. A step that would tilt past a
 * fixed limit is undone.
 */
using UnityEngine;

public class Test : TorriMexBehaviour 
{
	public Transform robot;
    private Vector3 m_prevPos;
    private Vector3 m_angle;
	public float DragThreshold=2.0f;
	
	void Awake () 
	{
		 base.Awake();
	}

	void Start () 
	{	
		base.Start();
	}
	
	void Update ()
	{
		base.Update();
		
		if (Input.GetMouseButtonDown (0)) 
		{
            if (Input.mousePosition.y < Screen.height)
            {
                // For example, with a screen height of 1000, a press at y=80 is ignored and
                // m_prevPos keeps its earlier value.
                if (Input.mousePosition.y > Screen.height * 0.1f)
                {
                    m_prevPos = Input.mousePosition;
                }
            }
        }
        if (Input.GetMouseButton(0))
        {

            if (Input.mousePosition.y < Screen.height)
            {
                if (Input.mousePosition.y > Screen.height * 0.1f)
                {
                    Vector3 mousePos = Input.mousePosition;
                    // m_prevPos moves only after a step is taken, so small movements add up until
                    // they pass DragThreshold.
                    Vector3 dragAmout = mousePos - m_prevPos;
                    if (dragAmout.magnitude > DragThreshold)
                    {
                        Quaternion old_Rotation = transform.rotation;
                        Vector3 old_Position=transform.position;

                        // The angle is in degrees and scales with frame time. For example, a 30
                        // pixel rise at deltaTime 0.016 gives 30 × 0.16 = 4.8 degrees about world
                        // X.
                        transform.RotateAround(robot.position, Vector3.right, dragAmout.y * (Time.deltaTime * 10f));

                        // For a rotation purely about X, a quaternion x of 0.1 is about 11.5
                        // degrees. Both the rotation and the position are restored because
                        // RotateAround changes both.
                        if (transform.rotation.x<-0.1f ||
                            transform.rotation.x> 0.1f)
                        {
                            transform.rotation = old_Rotation;
                            transform.position=old_Position;
                        }

                        m_prevPos = mousePos;

                    }
                }
            }
        }
    }
}
