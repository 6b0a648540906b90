/*
 * Yaws the object as one finger drags sideways, and every frame eases the actual rotation toward a
 * stored target angle. Start seeds that target from the current rotation; Update skips both input
 * and easing while the menu forbids camera interaction.
 */
using UnityEngine;

public class RotateGarageObject : TorriMexBehaviour {
	
	
	private MenuController m_menuController;
	private Vector3 m_eularAng;
	private Vector3 m_prevPos;
	public  float   DragThreshold = 2.0f;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start(){
		
		base.Start();
		
		GameObject menuController = GameObject.Find ("MenuController");
		if( menuController != null ){
			m_menuController = menuController.GetComponent<MenuController>();
		}	
		
		m_eularAng = transform.rotation.eulerAngles;

	}


	protected override void Update()
	{
		base.Update();
		
		// camera interaction is not available at MenuScreen
		if(m_menuController != null && !m_menuController.IsCameraInteractionPossible)
		{
			return;
		}

		if( Input.touchCount == 1 )
		{
			foreach( Touch t in Input.touches )
			{
				if (t.phase == TouchPhase.Moved)
				{
					if( t.position.y < Screen.height )
					{
						// Moves in the bottom tenth of the screen are ignored.
						if( t.position.y > Screen.height * 0.1f )
						{
							Vector3 delta = t.deltaPosition;
							
							if(delta.magnitude > DragThreshold)
							{
								// Horizontal drag becomes yaw with its sign flipped, capped at 20
								// degrees per frame: a delta.x of 30 adds -20 to the target's y
								// angle.
								delta.y = Mathf.Clamp(delta.x * -1.0f, -20.0f, 20.0f);
								delta.x = delta.z = 0.0f;
								m_eularAng += delta;
							}
							
							break;
						}
					}
				}
			}
		}
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(m_eularAng), Time.deltaTime * 10.0f);
	}

	
	void OnGUI()
	{
	}

	public void Reset()
	{
		transform.rotation = Quaternion.identity;
		m_eularAng = Vector3.zero;
	}
	
}
