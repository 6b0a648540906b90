/*
 * Sets up one robot card. FillBasicInfo gives it a robot name and loads its textures. The other
 * methods switch the tick, badge and frame on or off by moving each one's transform tree between
 * the show and hide menu layers. UpdateCardStatusInfo shows the tick only for robots in UserData's
 * OwnedRobots and hides the badge and frame.
 */
using UnityEngine;

/// <summary>
/// One robot card of the robot shop (on the "card" child of a RobotCardContainer item): the card
/// image button, the selected frame, the owned tick and the new-robot badge.
/// </summary>
public class RobotCardContainerInfo : MenuBaseScreen
{
    public string RobotName
    {
        get;
        private set;
    }

    private UIButton m_cardImage;
    private UIButton m_selectedFrame;
    private UIButton m_tickMark;
    private UIButton m_badge;

    protected override void Awake()
    {
        base.Awake();
        // The child buttons are found here, so the other methods need Awake to have run first, or
        // their fields are still null.
        GetAllHandler();
    }

    public void GetAllHandler()
    {
        m_cardImage = transform.Find("card_image").GetComponent<UIButton>();
        m_selectedFrame = transform.Find("card_image/selected_frame").GetComponent<UIButton>();
        m_tickMark = transform.Find("card_image/check_button").GetComponent<UIButton>();
        m_badge = transform.Find("card_image/badge").GetComponent<UIButton>();
    }

    public void FillBasicInfo(string robotName)
    {
        RobotName = robotName;
        gameObject.name = robotName;
        // Both textures are loaded from Resources by robot name; if a resource is missing, the as
        // cast gives a null texture.
        m_cardImage.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/" + robotName) as Texture;
        m_cardImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_card/" + robotName + "_Alpha") as Texture);
    }

    public UIButton GetClickableButton()
    {
        return m_cardImage;
    }

    public void UpdateCardStatusInfo()
    {
        // Visibility is switched by layer rather than by SetActive, so the child objects stay
        // active.
        Utility.ChangeLayersRecursively(m_tickMark.transform, UserData.Instance.OwnedRobots.Contains(RobotName) ? Globals.ShowMenuLayerName : Globals.HideMenuLayerName);
        EnableBadge(false);
        EnableFrame(false);
    }

    public void SetBoughtCardStatus()
    {
        // Shows the tick without checking OwnedRobots.
        Utility.ChangeLayersRecursively(m_tickMark.transform, Globals.ShowMenuLayerName);
    }

    public void EnableBadge(bool enable)
    {
        Utility.ChangeLayersRecursively(m_badge.transform, enable ? Globals.ShowMenuLayerName : Globals.HideMenuLayerName);
    }

    public void EnableFrame(bool enable)
    {
        Utility.ChangeLayersRecursively(m_selectedFrame.transform, enable ? Globals.ShowMenuLayerName : Globals.HideMenuLayerName);
    }
}
