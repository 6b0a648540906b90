/*
 * Shows either the joystick or the tap-swipe ability and revenge controls under this object,
 * chosen from a global setting when the fight starts.
 */
using UnityEngine;

public class ControlSystem : MonoBehaviour
{
    public eFightControlType fightControlType = eFightControlType.Joystick;

	private Transform m_joyStickAbilityAndRevenge;
	private Transform m_TapSwipeAbility;
	private Transform m_TapSwipeRevenge;

	void Awake()
	{
		m_joyStickAbilityAndRevenge = transform.Find("BC/InputManager");
		m_TapSwipeAbility = transform.Find("BL/abilities");
		m_TapSwipeRevenge = transform.Find("BR/special_move");
	}

	void Start()
	{
        // The global setting overwrites the inspector value; any type other than TapSwipe shows
        // the joystick.
        fightControlType = Globals.FightControlType;

		if(fightControlType == eFightControlType.TapSwipe)
		{
			EnableJoystickController(false);
			EnableTapSwipeController(true);
		}
		else
		{
			EnableJoystickController(true);
			EnableTapSwipeController(false);
		}
	}

	private void EnableJoystickController(bool enable)
	{
		// Toggles each child of InputManager rather than InputManager itself.
		foreach (Transform button in m_joyStickAbilityAndRevenge)
		{
			button.gameObject.SetActive(enable);
		}
	}

	private void EnableTapSwipeController(bool enable)
	{
		m_TapSwipeAbility.gameObject.SetActive(enable);
		m_TapSwipeRevenge.gameObject.SetActive(enable);
	}
}
