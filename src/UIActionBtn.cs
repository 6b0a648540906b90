/*
 * An EZ GUI button that also sets the UIManager ray mode before passing input on to the normal
 * button handling. A repeating button keeps the ray constant while it is held. Other buttons get a
 * momentary ray on their invoke event.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton
{
    public override void OnInput(ref POINTER_INFO ptr)
    {
        if (deleted)
        {
            return;
        }
        else if (!m_controlIsEnabled || IsHidden())
        {
            base.OnInput(ref ptr);
        }
        else
        {
            if (repeat)
            {
                // Any other state turns the ray inactive, so releasing a repeating button ends the
                // constant mode.
                UIManager.instance.RayActive = controlState == CONTROL_STATE.ACTIVE ? UIManager.RAY_ACTIVE_STATE.Constant : UIManager.RAY_ACTIVE_STATE.Inactive;
            }
            else if (ptr.evt == whenToInvoke)
            {
                UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;
            }
            base.OnInput(ref ptr);
        }
    }

    /// <summary>
    /// Makes a new GameObject at pos and returns the button added to it.
    /// </summary>
    public static UIActionBtn Create(string name, Vector3 pos)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = pos;
        return obj.AddComponent(typeof(UIActionBtn)) as UIActionBtn;

    }

    public static UIActionBtn Create(string name, Vector3 pos, Quaternion rotation)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = pos;
        obj.transform.rotation = rotation;
        return obj.AddComponent(typeof(UIActionBtn)) as UIActionBtn;

    }
	
}
