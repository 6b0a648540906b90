/*
 * Reads single-finger touches and reports gestures through static System.Action fields that other
 * code assigns; any action left null is skipped. Update does nothing when Globals.FightControlType
 * is Joystick or when anything other than one finger is down. On Began the touch's start point and
 * time are stored. Holding still past TimeToConsiderTap raises TapAndHold once, and on Ended the
 * release, tap and swipe checks run in turn.
 */
using UnityEngine;

public class TrackTapAndSwipe : TorriMexBehaviour {
    private Vector3 m_startPoint = Vector3.zero;
    /// <summary>
    /// Minimum travel, in screen pixels, for any swipe.
    /// </summary>
    private float SWIPE_DIST = 100;

    public static System.Action Tap = null;
    private float TimeToConsiderTap = 0.2f; // Increase value if you want to enable other Tap action.
	private float touchBeginTime;
    public static System.Action TapAndHold = null;
    public static System.Action TapAndHoldRelease = null;
    public static System.Action Swipe = null;
    public static System.Action SwipeUp = null;
    public static System.Action SwipeDown = null;
    public static System.Action SwipeLeft = null;
    public static System.Action SwipeRight = null;
	/// <summary>
	/// Set while a hold is in progress, so TapAndHold fires once per touch and TapAndHoldRelease
	/// fires only after it.
	/// </summary>
	public static bool IsTabAndHold = false;

	#region Unity Function
    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
		if(Globals.FightControlType == eFightControlType.Joystick)
			return;
        if (Input.touchCount == 1) {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began) {
                m_startPoint = touch.position;
				
				if ( Input.touchCount == 1 )
				{
					touchBeginTime = Time.time;
				}
            }

            if (touch.phase == TouchPhase.Stationary)
            {
				if ( Time.time > ( touchBeginTime + TimeToConsiderTap ) )
				{
					if (!IsTabAndHold && TapAndHold != null)
					{
						IsTabAndHold = true;
						TapAndHold();
					}
				}
            }

            if( touch.phase == TouchPhase.Ended ) {
				
				// The release is sent before the tap and swipe checks, so a held touch that then
				// moves far can still raise a swipe.
				if ( IsTabAndHold )
				{
					IsTabAndHold = false;
					if (TapAndHoldRelease != null)
						TapAndHoldRelease();
				}
				
                Vector3 endPoint = touch.position;
                Vector3 startPoint = m_startPoint;
                float fVelocity = Vector3.Distance(startPoint, endPoint);
				
                // A tap needs the touch to end within 0.2 s of beginning and to have moved under
                // 10 pixels, so it can never coincide with a swipe, which needs over 100.
                if ( Input.touchCount == 1 && Time.time <= ( touchBeginTime + TimeToConsiderTap))
				{
					if(fVelocity < 10)
					{
                    	if (Tap != null) 
							Tap();
					}
					
					touchBeginTime = 0;
                }
            	// The angle is taken from start minus end, so it points opposite to the finger's
            	// motion, in degrees. Moving from (100,100) to (100,300) gives atan2(-200, 0),
            	// about -90, which _swipeUp accepts.
            	float angle = Mathf.Atan2((startPoint.y - endPoint.y), (startPoint.x - endPoint.x)) * 180 / 3.141f;
                if (_swipeUp(angle, fVelocity))
                {
                    if (SwipeUp != null)
                    {
                        SwipeUp();
                    }
                    if (Swipe != null)
                    {
                        Swipe();
                    }
                    
                }
                else if (_swipeDown(angle, fVelocity))
                {
                    if (SwipeDown != null) {
                        SwipeDown();
                    }
                    if(Swipe != null){
                        Swipe();
                    }
                }
                else if (_swipeLeft(angle, fVelocity))
                {
                    if (SwipeLeft != null) {
                        SwipeLeft();
                    }
                    if (Swipe != null) {
                        Swipe();
                    }
                }
                else if (_swipeRight(angle, fVelocity))
                {
                    if (SwipeRight != null) {
                        SwipeRight();
                    }
                    if (Swipe != null) {
                        Swipe();
                    }
                }
                m_startPoint = Vector3.zero;
            }
        }
    }
	#endregion

    /// <summary>
    /// Angles strictly between -135 and -45 mean the finger moved up; since every bound is strict,
    /// an angle of exactly ±45 or ±135 matches no direction.
    /// </summary>
    private bool _swipeUp(float angle, float dist) {
        float maxAngle = -45f;
        float minAngle = -135f;

        if (angle > minAngle && angle < maxAngle && dist > SWIPE_DIST)
        {
            return true;
        }
        return false;
    }

    private bool _swipeDown(float angle, float dist) {

        float maxAngle = 135f;
        float minAngle = 45f;

        if (angle > minAngle && angle < maxAngle && dist > SWIPE_DIST)
        {
            return true;
        }
        return false;
    }

    private bool _swipeLeft(float angle, float dist) {

        float maxAngle = 45f;
        float minAngle = -45f;

        if (angle > minAngle && angle < maxAngle && dist > SWIPE_DIST)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A rightward move gives an angle near ±180, so two bands are checked: above 135 or below
    /// -135.
    /// </summary>
    private bool _swipeRight(float angle, float dist) {

        float maxAngle = 181f;
        float minAngle = 135f;

        float maxAngle2 = -135;
		float minAngle2 = -180f;

        if (angle > minAngle && angle < maxAngle || angle > minAngle2 && angle < maxAngle2)
        {
            if (dist > SWIPE_DIST)
            {
                return true;
            }
        }
        return false;
    }
}
