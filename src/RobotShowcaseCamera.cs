/*
 * Lets the player tilt a showcase camera around a target with one finger and zoom with a
 * two-finger pinch. Start places the camera behind the target; from then on the Distance field
 * holds the camera's field of view. Update changes that value by pinch, clamps it to 20–70 and
 * writes it back. While MenuController reports that camera interaction isn't possible, all input
 * is ignored.
 */
using UnityEngine;

public class RobotShowcaseCamera : TorriMexBehaviour
{
	public Transform		targetPoint;
	public float			Distance		= 3.0f;
	public float			yOffset			= 0.0f;
	public float         	DragThreshold	= 2.0f;
	
	const float				MaxDist			= 70.0f;
	const float				MinDist			= 20.0f;
	
	MenuController			m_menuController;
	
	Vector3					m_pos;
	
	Vector2 tempDist = new Vector2(0.0f,0.0f);
	Rect rect = new Rect(0, 0, (float)(Screen.width/2), (float)(Screen.height/2));	
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		GameObject obj = GameObject.Find("MenuController");
		if(obj != null)
		{
			m_menuController = obj.GetComponent<MenuController>();
		}
		
		// Distance is first used as the offset along -z from the target. After the camera is
		// placed, it is replaced by the field of view, which is the value Update adjusts.
		tempDist.x = Distance;
		Vector3 pos = targetPoint.position;
		pos.y += yOffset;
		pos.z -= tempDist.x;
		transform.position = pos;
		Distance = GetComponent<Camera>().fieldOfView;
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		
		if(m_menuController.IsCameraInteractionPossible == false)
		{
			return;
		}
		
		if(Input.touchCount == 1)
		{
			foreach (Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Moved)
				{					
					//if first positioning.
					if(touch.position.y < Screen.height)
					{
						//if inside the safe zone.
						if(touch.position.y > Screen.height * 0.1f)
						{
							// Touches in the bottom tenth of the screen are ignored. The vertical
							// drag is clamped to ±10, and the drag must be longer than
							// DragThreshold before the camera orbits the target about the world x
							// axis.
							Vector3 pos = (Vector3)touch.deltaPosition;
							pos.y = Mathf.Clamp(pos.y, -10.0f, 10.0f);
							if (pos.magnitude > DragThreshold) {
								Quaternion backup = transform.rotation;
								Vector3 backupPosition = transform.position;
								transform.RotateAround(targetPoint.position, Vector3.right, pos.y * Time.deltaTime * -10.0f);
								
								// If the rotation's x component leaves ±0.3, about ±35 degrees for
								// a pure tilt, the step is undone.
								if(transform.rotation.x < -0.3 || transform.rotation.x > 0.3)
								{
									transform.rotation = backup;
									transform.position = backupPosition;
								}
							}
							break;
						}
					}
				}			
			}
		}
		
		if(Input.touchCount == 2)
		{
			if(Input.touches[1].phase == TouchPhase.Began)
			{
				// Finger spread is scaled by 0.1. Fingers moving from 300 to 400 pixels apart give
				// 30 then 40, a delta of -10. The field of view then shrinks by 10 and the view
				// zooms in. Each step is clamped to ±10.
				pinchDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position) * 0.1f;
			}
			if((Input.touches[0].phase == TouchPhase.Moved) || (Input.touches[1].phase == TouchPhase.Moved))
			{
				float currDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position) * 0.1f;
				float deltaDist = Mathf.Clamp(pinchDist - currDist, -10.0f, 10.0f);
				Distance += deltaDist;
				pinchDist = currDist;
			}
		}
		
		// The clamp runs every frame that input is accepted, whether or not a pinch changed the
		// value, so the starting field of view is bounded too.
		if(Distance > MaxDist) 
		{
			Distance = MaxDist;
		}
		
		if(Distance < MinDist)
		{
			Distance = MinDist;
		}
		
		GetComponent<Camera>().fieldOfView = Distance;
	}
	
	private float			f_fob;
	private float			pinchDist;
	private Vector3			m_prevPos;
}
//EOF
