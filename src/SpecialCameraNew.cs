/*
 * The cinematic camera of special moves and wins. PlaySpecialAnimation takes the view from the fight
 * camera ("Main Camera"), moves this camera onto the robot and plays the robot's camera clip for that
 * move (loaded once, like the robots' own clips); SwitchGameCamera gives the view back.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(Animation))]
public class SpecialCameraNew : TorriMexBehaviour
{
    private Camera m_camera;
    private Camera m_gameCamera;
    private Animation m_animation;
    private AnimationState m_currentState;

    protected override void Awake()
    {
        base.Awake();
        m_camera = GetComponent<Camera>();
        m_animation = GetComponent<Animation>();
    }

    protected override void Start()
    {
        base.Start();
        m_gameCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        m_camera.enabled = false;
    }

    public void PlaySpecialAnimation(Transform robot, string robotName, string animName)
    {
        transform.position = robot.position;
        transform.rotation = robot.rotation;

        string clipName = robotName + "_" + animName;
        if (m_animation[clipName] == null)
        {
            string path = "robots/" + robotName + "/animation/" + robotName + "@camera_" + animName;
            AnimationClip ac = (AnimationClip)CustomResources.Load(path, typeof(AnimationClip), TorriMexAB.mainBundle);
            m_animation.AddClip(ac, clipName);
        }

        m_animation.Play(clipName);
        m_currentState = m_animation[clipName];

        m_gameCamera.enabled = false;
        m_camera.enabled = true;
    }

    /// <summary>
    /// Lets a held camera clip run on again.
    /// </summary>
    public void Resume()
    {
        if (m_currentState != null)
            m_currentState.speed = 1f;
    }

    public void SwitchGameCamera()
    {
        m_animation.Stop();
        m_currentState = null;

        m_camera.enabled = false;
        m_gameCamera.enabled = true;
    }
}
