/*
 * Frames two fighters, Point1 and Point2, from a camera that orbits a look-at point set partway
 * along the line between them. That point is raised by yOffset plus a fifth of the summed heights
 * of each point's first child. The orbit radius grows with the distance between the points, within
 * rMin..rMax. The camera's direction from the look-at point is Theta/Phi measured relative to the
 * heading from Point1 to Point2. Update moves both the look-at point and the camera toward their
 * targets with clamped spring-damper steps. Snap jumps straight to the target pose. Init must have
 * run with both points assigned before either is used, since it sets the slope m and the radians
 * and caches each point's first child.
 */
using UnityEngine;

public class GameCamera : TorriMexBehaviour {
    /// <summary>
    /// Separation per unit of radius, (dMax - dMin) / (rMax - rMin), set by Init; with the defaults
    /// (9-1)/(10-4) ≈ 1.333.
    /// </summary>
    private float m;
    private float c;

    // horizontal angle
    private float Theta;
    // vertical angle
    private float Phi;

    /// <summary>
    /// Inspector angles in degrees; Init converts them into Theta and Phi each time it runs.
    /// </summary>
    public float Theta_Deg = 270.0f;
    public float Phi_Deg;
    
    public Transform Point1;
    public Transform Point2;

    /// <summary>
    /// Fraction of the way from Point1 to Point2 where the look-at point sits; 0.5 is the midpoint.
    /// </summary>
    public float distFactor = 0.5f;
    public float yOffset = 1.0f;

    /// <summary>
    /// Spring stiffness and damping for the camera position; the Offset pair below does the same
    /// for the look-at point.
    /// </summary>
    public float Rigidity = 100.0f;
    public float Damping = 0.7f;

    public float dMin = 1.0f;
    public float dMax = 9.0f;

    public float rMin = 4.0f;
    public float rMax = 10.0f;

    public float OffsetRigidity = 300.0f;
    public float OffsetDamping = 0.2f;

    /// <summary>
    /// Caps on velocity magnitude, applied after each spring step.
    /// </summary>
    public float MaxCamSpeed = 1.0f;
    public float MaxOffsetSpeed = 1.0f;

    /// <summary>
    /// When true, separations between dMin and dMax use m_fSpecificRadius instead of interpolating;
    /// below dMin or above dMax, rMin or rMax still apply.
    /// </summary>
    public bool bIsSpecificRadius;
    
    public float m_fSpecificRadius = 2.0f;

    private Vector3 LookAtPoint = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 vel = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 offVel = new Vector3(0.0f, 0.0f, 0.0f);

    public  GUISkin                       customSkin;
    private bool                          isConfigOn;

    private StateManager                  m_point1SM;
    private StateManager                  m_point2SM;
    private Transform                     m_point1Palvis;
    private Transform                     m_point2Palvis;

  protected 		override 			void 			    Awake()
	{
	    Init();
	}

	void Start()
	{
	    Init();
        if (Point1 != null)
        {
            m_point1SM = Point1.GetComponent<StateManager>();
            m_point1Palvis = Point1.GetChild(0);
        }

        if (Point2 != null)
        {
            m_point2SM = Point2.GetComponent<StateManager>();
            m_point2Palvis = Point2.GetChild(0);
        }
	}

    /// <summary>
    /// Places the camera on its target pose at once, with no smoothing, and resets the smoothed
    /// look-at point to the raw target.
    /// </summary>
    public void Snap()
    {
        if (Point1 == null || Point2 == null)
            return;

        Vector3 frontZ;
        Vector3 frontY;
        Vector3 frontX;

        Vector3 R1TP = Point2.position - Point1.position; // Real 1 to Point

        Vector3 lookAtPos = Point1.position + R1TP * distFactor;

        float largetDip = 0.0f;
        // Raises the look-at point with the children's height: children at y 1.0 and 1.5 add 0.5.
        largetDip = (m_point1Palvis.position.y + m_point2Palvis.position.y) / 5.0f;

        lookAtPos.y += yOffset + largetDip;

        LookAtPoint = lookAtPos;

        float dist = R1TP.magnitude;

        float r;

        if (dist < dMin)
        {
            r = rMin;
        }
        else if (dist > dMax)
        {
            r = rMax;
        }
        else if (bIsSpecificRadius)
        {
            r = m_fSpecificRadius;
        }
        else
        {
            // Linear map from separation to radius: with the defaults, dist 5 gives (5-1)/1.333 +
            // 4 = 7, and dist 9 gives 10 = rMax, so the ranges join without a jump.
            r = (dist - dMin) / m + rMin;
        }

        // Theta is added to this heading so the orbit turns with the fighters; the default 270°
        // puts the camera perpendicular to the line between them.
        float alpha = Mathf.Atan2(R1TP.z, R1TP.x); // angle between the x axis and the vector

        Vector3 Virtual_Pos = new Vector3();
        // Phi is elevation: y = r·sin(Phi) and the horizontal part is sqrt(r² - y²), so the camera
        // always stays at distance r. Phi 0 gives y 0 and horizontal distance r.
        Virtual_Pos.y = r * Mathf.Sin(Phi);
        dist = Mathf.Sqrt(r * r - Virtual_Pos.y * Virtual_Pos.y);
        Virtual_Pos.x = dist * Mathf.Cos(Theta + alpha);
        Virtual_Pos.z = dist * Mathf.Sin(Theta + alpha);

        

        Virtual_Pos = Virtual_Pos + LookAtPoint;

        frontZ = LookAtPoint - Virtual_Pos;
        frontZ.Normalize();
        frontY = Vector3.up;
        // Builds an orthonormal basis from world up: right = up × forward, then up is recomputed
        // so all three axes are perpendicular.
        frontX = Vector3.Cross(frontY, frontZ);
        frontX.Normalize();
        frontY = Vector3.Cross(frontZ, frontX);

        base.transform.right = frontX;
        base.transform.up = frontY;
        base.transform.forward = frontZ;

        base.transform.position = Virtual_Pos;
    }

	public void Init()
	{
		m = (dMax - dMin) / (rMax - rMin);
		
		Theta = Theta_Deg * Mathf.Deg2Rad;
		Phi = Phi_Deg * Mathf.Deg2Rad;

        if (Point1 != null)
        {
            m_point1SM = Point1.GetComponent<StateManager>();
            m_point1Palvis = Point1.GetChild(0);
        }

        if (Point2 != null)
        {
            m_point2SM = Point2.GetComponent<StateManager>();
            m_point2Palvis = Point2.GetChild(0);
        }
	}

    protected override void Update()
	{
        if (Point1 == null || Point2 == null)
            return;

		// Runs every frame so inspector changes to angles, ranges and points take effect right
		// away.
		Init ();
		float r1;
		Vector3 frontZ;
		Vector3 frontY;
		Vector3 frontX;

	    Vector3 R1TP = Point2.position - Point1.position; // Real 1 to Point
        Vector3 R2TP = Point2.position - Point1.position;

        Vector3 lookAtPos = Point1.position + R1TP * distFactor;

        float largetDip = 0.0f;
        largetDip = (m_point1Palvis.position.y + m_point2Palvis.position.y) / 5.0f;

        lookAtPos.y += yOffset + largetDip;

	    Vector3 err = (lookAtPos - LookAtPoint) * OffsetRigidity;

	    float deltaTime = Time.deltaTime;
		// Caps the step at one second so a long frame hitch cannot throw the camera far.
		if (deltaTime > 1.0f)
		{
			deltaTime = 1.0f;
		}

        // The old velocity is also scaled by deltaTime, so at 60 fps with damping 0.2 it keeps
        // only about 0.013 of itself; the spring term dominates.
        offVel = offVel * (1.0f - OffsetDamping) * deltaTime + err * deltaTime;

	    float speed = offVel.magnitude;

	    if (speed > MaxOffsetSpeed)
	    {
	        speed = MaxOffsetSpeed;
	    }

	    // Normalizing a zero vector gives zero, so at the target the point stays still.
	    offVel = offVel.normalized * speed;

	    LookAtPoint = LookAtPoint + offVel * deltaTime;

		float dist = Vector3.Distance (LookAtPoint, base.transform.position);

		// r1 non - Damped
		
		dist = R1TP.magnitude;
		// The radius follows the raw separation each frame without smoothing; only the positions
		// are damped.
		if (dist < dMin)
		{
			r1 = rMin;
		}
		else if (dist > dMax)
		{
			r1 = rMax;
		}
		else if (bIsSpecificRadius)
		{
            r1 = m_fSpecificRadius;
		}
		else
		{
			r1 = (dist - dMin) / m + rMin;
		}

	    float alpha = Mathf.Atan2(R1TP.z, R1TP.x); // angle between the x axis and the vector

        Vector3 Virtual_Pos = new Vector3();
        Virtual_Pos.y = r1 * Mathf.Sin(Phi);
        dist = Mathf.Sqrt(r1 * r1 - Virtual_Pos.y * Virtual_Pos.y);
        Virtual_Pos.x = dist * Mathf.Cos(Theta + alpha);
        Virtual_Pos.z = dist * Mathf.Sin(Theta + alpha);

        Virtual_Pos += LookAtPoint;

	    Vector3 position = base.transform.position;
	    // Same spring step as the look-at point, pulling the current camera position toward the
	    // orbit target.
	    err = (Virtual_Pos - position) * Rigidity;
	    vel = vel * (1.0f - Damping) * deltaTime + err * deltaTime;

	    speed = vel.magnitude;

		if (speed > MaxCamSpeed)
		{
			speed = MaxCamSpeed;
		}

		vel = vel.normalized * speed;
		
        // The orientation is built from the new, smoothed position toward the smoothed look-at
        // point, not toward the raw target.
        Virtual_Pos = position + vel * deltaTime;
        R2TP = LookAtPoint - Virtual_Pos;
        frontZ = R2TP;
        frontZ.Normalize();
        frontY = Vector3.up;
        frontX = Vector3.Cross(frontY, frontZ);
        frontX.Normalize();
        frontY = Vector3.Cross(frontZ, frontX);

        base.transform.right = frontX;
        base.transform.up = frontY;
        base.transform.forward = frontZ;

        base.transform.position = Virtual_Pos;
	}

    /// <summary>
    /// Returns the smoothed look-at point, which may lag behind the raw midpoint.
    /// </summary>
    public Vector3 GetCurrentLookAtPt()
    {
        return LookAtPoint;
    }

    void OnGUI ()
	{
    }
}
