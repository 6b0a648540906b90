/*
 * Sizes a nine-piece popup frame to fit its heading and message text; the pieces are UIButton
 * children under "slice9". Start looks the pieces up, so UpdateScreen and PopupSize depend on
 * Start having run first. UpdateScreen works out a width and height, stretches the edge and center
 * pieces, moves the right column and bottom row, and returns the frame's extent from the top-left
 * piece. PopupSize turns the frame's outer corners into a screen-pixel Rect through the main
 * camera.
 */
using UnityEngine;

public class Slice3Pupup : TorriMexBehaviour
{
    public float AdditionalHeight = 0;

    public float SliceSize = 0.625f;

    public SpriteText Heading;
    public SpriteText Msg;

    public UnityEngine.Transform Slice9Trans;


    public float MinHeight = 0.2f;
    public float MinWidth = 5f;

    private UIButton m_topLeft;

    private UIButton m_topCenter;

    private UIButton m_topRight;

    private UIButton m_middleLeft;

    private UIButton m_middleCenter;

    private UIButton m_middleRight;

    private UIButton m_bottomLeft;

    private UIButton m_bottomCenter;

    private UIButton m_bottomRight;

    private UnityEngine.Rect m_popupSize;

    public UnityEngine.Rect PopupSize
    {
        get
        {
            UnityEngine.Vector3 botLeftCorner = m_bottomLeft.transform.position;
            // Moves one SliceSize down from the bottom-left piece and, below, one SliceSize right
            // of the top-right piece, so the Rect covers both corner pieces fully.
            botLeftCorner.y -= SliceSize;
            botLeftCorner = UnityEngine.Camera.main.WorldToScreenPoint(botLeftCorner);

            UnityEngine.Vector3 topRightCorner = m_topRight.transform.position;
            topRightCorner.x += SliceSize;
            topRightCorner= UnityEngine.Camera.main.WorldToScreenPoint(topRightCorner);

            UnityEngine.Vector3 diff = topRightCorner - botLeftCorner;


            // The origin is the bottom-left corner in screen pixels, and the width and height are
            // the pixel differences between the two corners.
            m_popupSize = new UnityEngine.Rect(botLeftCorner.x, botLeftCorner.y, diff.x, diff.y);
            return m_popupSize;
        }
    }

    public Vector2 UpdateScreen()
    {
        float width = MinWidth;
        float height = MinHeight;

        if (Msg !=null)
        {
            
            Msg.maxWidth = width;
            Msg.Text = Msg.Text;

            // Example: 3 lines at characterSize 0.5 gives 1.5, then 1.725 after the 15% margin,
            // then 1.525 after subtracting MinHeight 0.2.
            height = (Msg.GetDisplayLineCount() * Msg.characterSize);
            height *= 1.15f;
            height -= MinHeight;
        }

        // Width grows only when the heading is wider than MinWidth. A nonempty heading adds
        // MinHeight back, which cancels the subtraction above.
        if (Heading.Text.Length > 0)
        {
            float headingWidth = Heading.GetWidth(Heading.Text);
            if (width < headingWidth)
            {
                width = headingWidth;
            }
            height += MinHeight;
        }

        height += AdditionalHeight;

        // The center pieces span width minus one slice, and the right column sits at x = width.
        // Example: width 5 and SliceSize 0.625 give center pieces 4.375 wide, with the right
        // pieces at x 5.
        m_topCenter.SetSize(width - SliceSize , SliceSize);
        m_topRight.transform.localPosition = new Vector3(width, 0, 0);

        m_middleLeft.SetSize(height, SliceSize);
        m_middleCenter.SetSize(width - SliceSize, height );
        m_middleRight.SetSize(height , SliceSize);
        m_middleRight.transform.localPosition = new Vector3(width, -SliceSize, 0);
        // The bottom row sits below the top row and the middle band. Example: height 1.725 places
        // it at y = -2.35.
        m_bottomLeft.transform.localPosition = new Vector3(0, ((height) + SliceSize) * -1, 0);
        m_bottomCenter.SetSize(width - SliceSize, SliceSize);
        m_bottomCenter.transform.localPosition = new Vector3(SliceSize, ((height)+ SliceSize) * -1, 0);
        m_bottomRight.transform.localPosition = new Vector3(width, ((height)+ SliceSize) * -1, 0);

        // This is the offset in world space from the top-left piece to the far corner of the
        // bottom-right piece. Its y is negative when the frame extends downward.
        Vector3 bottomRightCorner = m_bottomRight.transform.position - m_topLeft.transform.position;
        bottomRightCorner.x += SliceSize;
        bottomRightCorner.y -= SliceSize;

        return new Vector2(bottomRightCorner.x, bottomRightCorner.y);
    }

    protected override void Awake()
    {
        base.Awake();  
        // Found by child name, so this replaces any value assigned in the Inspector.
        Slice9Trans = transform.Find("slice9");       
    }

    protected override void Start()
    {
        base.Start();
        GetAllHandlers();
    }

    /// <summary>
    /// These child paths are fixed. If a child is missing, Find returns null and the GetComponent
    /// call throws.
    /// </summary>
    public void GetAllHandlers()
    {
        m_topLeft = transform.Find("slice9/topleft").GetComponent<UIButton>();
        m_topCenter = transform.Find("slice9/topcenter").GetComponent<UIButton>();
        m_topRight = transform.Find("slice9/topright").GetComponent<UIButton>();
        m_middleLeft = transform.Find("slice9/middleleft").GetComponent<UIButton>();
        m_middleCenter = transform.Find("slice9/center").GetComponent<UIButton>();
        m_middleRight = transform.Find("slice9/middleright").GetComponent<UIButton>();
        m_bottomLeft = transform.Find("slice9/bottomleft").GetComponent<UIButton>();
        m_bottomCenter = transform.Find("slice9/bottomcenter").GetComponent<UIButton>();
        m_bottomRight = transform.Find("slice9/bottomright").GetComponent<UIButton>();
    }

    protected override void Update()
    {
        base.Update();
    }

}
