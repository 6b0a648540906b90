/*
 * Spins the object around the world Y axis from one-finger horizontal drags inside a screen
 * region, with optional automatic rotation. Input and auto-rotation add to a velocity that is
 * applied each frame and then damped. Rotation pauses while the "shopanim1" clip plays or when
 * IsRobotAbleToRotate is false.
 */
using UnityEngine;
public class RobotRotation : MonoBehaviour
{

    //screen ratio setting
    private float screenHeight = 960f;
    private float screenWidth = 640f;

    //mouse control
    private bool mouseControl = true;
    private string mouseAxisX = "Mouse X";
    public bool autoRotateOn = false;
    private float xSpeed = 0.4f;
    private float dampeningX = 0.9f;
    public bool leftClickToRotate = true;
    public float autoRotateSpeed = 0.1f;
    private float invertXValue = 1.0f;

    private Transform thisTransform;

    public Animation AnimComp;

    //rect touch control
    private Rect scrollingArea = new Rect(0.0f, 0.0f, 100.0f, 100.0f);

    //prevent robot from rotating when the player touches the hmg, rocket, getnowand and getupgradenow button
    private float untouchableBottomY = 200f;
    private float untouchableSideX = 240f;

    public bool IsRobotAbleToRotate
    {
        get;
        set;
    }

    private float xVelocity;

    // Use this for initialization
    void Start()
    {
        thisTransform = transform;
        IsRobotAbleToRotate = true;
        // The excluded margins are scaled from a 640x960 reference. On a 1280x1920 screen the area
        // starts at y = 200 * 2 = 400 and is 1280 - 240 * 2 = 800 wide.
        scrollingArea = new Rect(0.0f, untouchableBottomY * (Screen.height / screenHeight), Screen.width - untouchableSideX * (Screen.width / screenWidth), Screen.height);
    }

    // Update is called once per frame
    void Update()
    {

        if (thisTransform == null)
            return;

        if (AnimComp != null)
        {
            if (AnimComp.IsPlaying("shopanim1"))
                return;
        }


        if (!IsRobotAbleToRotate)
            return;

        if (autoRotateOn)
        {
            // The auto-rotate direction follows invertXValue, which the last drag sets.
            xVelocity += autoRotateSpeed * invertXValue * Time.deltaTime;
        }
        

        //touch input
        if (Input.touches.Length == 1)
        {
            if (scrollingArea.Contains(Input.GetTouch(0).position))
            {
                float xDelta = Input.GetTouch(0).deltaPosition.x;
                // Each pixel of drag adds -0.08 degrees of velocity (0.4 * -0.2), so a 10-pixel
                // swipe to the right adds -0.8.
                xVelocity += xDelta * xSpeed * -0.2f;
                invertXValue = (xDelta >= 0f) ? -1f : 1f;
            }
        }

        //rotate robot
        thisTransform.Rotate(new Vector3(0f, xVelocity, 0f), Space.World);
        //dampen the velocity
        xVelocity *= dampeningX;
    }

    public void ResetRotation()
    {
        thisTransform.rotation = Quaternion.identity;
        AnimComp = GetComponentInChildren<Animation>();
        // Setting the direction to 0 stops auto-rotation until the next drag sets it again.
        invertXValue = 0f;
    }
}//end of class
