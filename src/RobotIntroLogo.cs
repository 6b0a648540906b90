/*
 * Shows a robot's logo on the robot_logo button. The texture and its "_Alpha" companion are loaded
 * from menu_prefabs/robot_logo using the robot's StateManagerDataName. The pro_robot overlay is
 * shown only when the robot's name contains "_se". SetPlayerStats and SetOpponentStats apply the
 * same steps and rely on GetAllHandler having run, which Awake does.
 */
using UnityEngine;

public class RobotIntroLogo : MenuBaseScreen {

    GameObject m_proRobotText;
    UIButton m_robotLogo;


    public RobotIntroLogo () : base() { }

    protected override void Awake() {
        base.Awake();
        GetAllHandler();
    }
    
    protected override void Start() {
        base.Start();
    }
    
    protected override void Update() { 
        base.Update();
    }

    public void GetAllHandler () {
        m_robotLogo = transform.Find("robot_logo").GetComponent<UIButton>();
        m_proRobotText = transform.Find("robot_logo/pro_robot").gameObject;
    }

    public void SetPlayerStats (RobotInfo robot) {
        // The check matches "_se" anywhere in the name, so a name such as "x_se" shows the
        // overlay.
        if (robot.Name.Contains("_se")) {
            m_proRobotText.SetActive(true);
        }
        else {
            m_proRobotText.SetActive(false);
        }

        m_robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/"+robot.StateManagerDataName) as Texture;
        m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/"+robot.StateManagerDataName+"_Alpha") as Texture);
    }

    public void SetOpponentStats(RobotInfo robot, float rating) {
        if (robot.Name.Contains("_se")) {
            m_proRobotText.SetActive(true);
        }
        else {
            m_proRobotText.SetActive(false);
        }
        
        m_robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/"+robot.StateManagerDataName) as Texture;
        m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/"+robot.StateManagerDataName+"_Alpha") as Texture);
    }

    public void DestroyLogo () {
        // Destroys the whole logo object, after which the cached references can no longer be used.
        Destroy(gameObject);
    }

}
