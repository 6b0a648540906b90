/*
 * Keeps Facebook results in step with the menus. While the object is enabled it listens to two
 * FacebookManager events. A session opening sets the static openSession flag, sets the player's
 * Facebook name on the user-data screen once FacebookScript's request completes, and then finishes
 * whatever the open popup or robot card was waiting for. A successful app invite pays out energy
 * only when the share type is Energy.
 */
namespace Prime31
{
	public class FacebookEventListener : MenuBaseScreen
	{
		public static bool openSession = false;

		void OnEnable()
		{
			FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
			FacebookManager.appInviteSucceededEvent += appInviteSucceededEvent;
		}


		/// <summary>
		/// Removes exactly what OnEnable added, so the static events stop calling a listener that
		/// is disabled or destroyed.
		/// </summary>
		void OnDisable()
		{
			FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
			FacebookManager.appInviteSucceededEvent -= appInviteSucceededEvent;
		}

		void sessionOpenedEvent()
		{
			openSession = true;
			FacebookScript.Instance.SetRequest(delegate {
				MenuControllerObject.UserDataScreenObject.SetPlayerFBName();
			});

			if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.SettingScreen)
			{
				MenuControllerObject.SettingScreen.FBLogIn();
			}
			else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.PhotoSharePopupScreen)
			{
				MenuControllerObject.PhotoSharePopupScreen.GiveFacebookShareReward();
			}
			else if (MenuControllerObject.RobotsCardsScreen.RobotInfoContainer.gameObject.activeInHierarchy
				&& !string.IsNullOrEmpty(FreeRobotGiveAway.Instance.GiveAwayRobotName)
				&& UserData.Instance.ClickedRobotName == FreeRobotGiveAway.Instance.GiveAwayRobotName)
			{
				// Reached only when the robot info panel is showing and the clicked robot is the
				// current giveaway robot.
				MenuControllerObject.RobotsCardsScreen.RobotInfoContainer.OwnedRobotUsingFacebook();
			}
		}

		void appInviteSucceededEvent()
		{
			if (FacebookScript.Instance.EShareType == FacebookScript.ShareType.Energy)
			{
				// The share type is cleared before the energy is granted, so a later invite event
				// does not pay out again.
				FacebookScript.Instance.EShareType = FacebookScript.ShareType.None;
				MenuControllerObject.EnergyRefillPopup.GivePlayerEnergy();
			}
		}
	}
}
