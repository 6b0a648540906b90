/*
 * Wraps the Prime31 Facebook plugin in a lazily created singleton. It signs the player in with
 * publish permission, reads their name and ID, posts their progression level as a score, loads the
 * scores of friends who play, and opens share and invite dialogs. SetRequest stores a callback and
 * then runs initialization. With a valid session, initialization starts three independent
 * asynchronous requests, and only the profile request fires the stored callback, after the user ID
 * and first name are set. GetMyProfilePic does nothing until that ID is known, and the friend
 * score list and the taunt friend's name and picture are filled only when their requests return
 * without error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class FacebookScript
{
		/// <summary>
		/// Prefix of the Graph path that GetFriendList uses, so the score request goes to this ID's
		/// scores edge.
		/// </summary>
		private string _facebookAppID = "YOUR_FACEBOOK_APP_ID";
		private string _facebookAppLink = "https://www.facebook.com/games/ironkill";
		/// <summary>
		/// Set only in GetMyInformation's callback and empty until then, which makes
		/// GetMyProfilePic do nothing.
		/// </summary>
		private string _userID;
		private string _userFirstName;
		private bool _hasPublishPermission;
		private bool _hasPublishActions;
		private static FacebookScript m_instance;

		/****************** SHOWCASE ******************/
		//Profile Picture
		private Texture2D _myProfilePic;
		public Texture2D MyProfilePic
		{
				get { return _myProfilePic; }
				set { _myProfilePic = value; }
		}
		/****************** SHOWCASE ******************/

		public string UserID {
				get { return _userID; }
		}

		//Facebook Posting Type
		public enum ShareType
		{
				None,
				Energy
		};
		private ShareType m_shareType;
		public ShareType EShareType {
				get { return m_shareType; }
				set { m_shareType = value; }
		}

		private string ios_image_share_url = "http://app.adjust.io/wi4sgr";
		private string ios_invite_for_battery_share_url = "http://app.adjust.io/rsruh2";
		private string ios_level_up_share_url = "http://app.adjust.io/q3onei";
		private string ios_result_share_url = "http://app.adjust.io/kef55v";

		// Data and ID when opens the game with for a taunt
		public static string BeatedFriendURL = string.Empty;
		public static string BeatedFriendFirstName = string.Empty;

		/// <summary>
		/// Stored by SetRequest and run once profile data arrives; cleared when initialization
		/// finds no valid session, so a later GetMyInformation call finds nothing to run.
		/// </summary>
		private System.Action m_initCallback;
		/// <summary>
		/// Set true after the first successful friend score fetch; nothing here sets it back to
		/// false.
		/// </summary>
		public bool isFriendListGet;

		// friend list score
		public FacebookFriendsScoreResult FacebookPlayingGameFriendsList = new FacebookFriendsScoreResult();
		private FacebookFriendData friendInfo = new FacebookFriendData();

		private FacebookScript ()
		{

		}
		
		/// <summary>
		/// Built on first access; every later access returns the same object.
		/// </summary>
		public static FacebookScript Instance
		{
				get
				{
						if (m_instance == null) {
								m_instance = new FacebookScript ();
						}
						return m_instance;
				}
		}

		public void SetRequest (Action callback)
		{
				m_initCallback = callback;
				FacebookInitialization ();
		}

		//initialize facebook
		public void FacebookInitialization ()
		{
				// The plugin is initialized before the session is queried; with no valid session,
				// none of the three requests below is sent.
				FacebookAndroid.init (true);

				if (IsSessionValid ()) {
						// These three requests finish in no fixed order, so code that needs friend
						// scores must check isFriendListGet rather than rely on the init callback.
						Instance.GetMyInformation ();
						Instance.PostScore ();
						Instance.GetFriendList ();
				} else {
						m_initCallback = null;
				}
		}

		//Login
		public void FacebookLogin ()
		{
				var permissionList = new[]{
			"publish_actions"
		};
				FacebookAndroid.loginWithPublishPermissions (permissionList);
		}

		//logout
		public void FacebookLogOut() {
				FacebookAndroid.logout();
				// Resets the stored reauthorization flag, the reauthorization count and the
				// listener's open-session flag to zero or false.
				CustomPlayerPref.SetInt("FacebookReautherize", 0);
				CustomPlayerPref.SetInt("FBReAuthCount", 0);
				FacebookEventListener.openSession = false;
		}

		//Is session valid
		public bool IsSessionValid() {
				return FacebookAndroid.isSessionValid();
		}

		//Get my user information (Name and ID)
		public void GetMyInformation ()
		{
				Facebook.instance.getMe ((string error, FacebookMeResult result) => {
						// An error or an empty result leaves the cached ID and name unchanged and
						// skips the init callback.
						if (error != null) {
								return;
						}
						if (result == null) {
								return;
						}
						_userID = result.id;
						_userFirstName = result.first_name;
						if (m_initCallback != null) {
								m_initCallback ();
						}
				});
		}

		//Get my name
		public string GetPlayerName() {
				// Returns empty while signed out, even if a name is still cached from an earlier
				// session.
				if (!FacebookAndroid.isSessionValid()) 
						return string.Empty;
				return _userFirstName;
		}

		//Get my profile picture
		public void GetMyProfilePic() {
				if (!string.IsNullOrEmpty(_userID)) {
						Facebook.instance.fetchProfileImageForUserId(_userID, (Texture2D tex) => {
								MyProfilePic = tex;
						});
				}
		}


		public void GetFriendList ()
		{
				// Asks for every score entry with the scoring user's name and picture, which
				// covers friends who posted through PostScore.
				string graphPath = _facebookAppID + "/scores?fields=user.fields(name,picture),score";
				Facebook.instance.graphRequest (graphPath, (string error, object obj) => {
						if (error != null) {
								return;
						}
						if (obj == null) {
								return;
						}
						// The old list object is emptied before the field is replaced, so anyone
						// still holding the old reference sees an empty list.
						FacebookPlayingGameFriendsList.data.Clear ();
						FacebookPlayingGameFriendsList = Json.decodeObject<FacebookFriendsScoreResult> (obj);
						isFriendListGet = true;
				});
		}

		public void GetFriendImageURL (string id)
		{
				// Asks for the friend's first name and a 100 by 100 picture; the picture's URL
				// ends up in BeatedFriendURL.
				string graphPath = id + "?fields=first_name,picture.width(100).height(100)";
				Facebook.instance.graphRequest (graphPath, HTTPVerb.GET, (string error, object obj) => {
						if (error != null) {
								return;
						}
						if (obj == null) {
								return;
						}
						friendInfo = Json.decodeObject<FacebookFriendData> (obj);
						BeatedFriendFirstName = friendInfo.first_name;
						BeatedFriendURL = friendInfo.picture.data.url;
				});
		}

		public void PostScore ()
		{
				var dict = new Dictionary<string, object>();
				// The score is sent as a string; progression level 7 posts "7".
				dict.Add( "score", string.Empty + PlayerProgression.Instance.CurrentProgressionLevel);
				Facebook.instance.graphRequest ("me/scores", HTTPVerb.POST, dict, completionHandler);
		}

		private void completionHandler( string error, object result )
		{
				// Shared by PostScore and PublishImage; errors are only logged and are neither
				// retried nor passed back to the caller.
				if( error != null )
						Debug.LogError( error + " on posting");
				else
						Utils.logObject( result );
		}


		//Publish a picture
		public void PublishImage (string filename, string robotMsg)
		{
				// Reads a file saved under the persistent data path; if the file is missing, the
				// method returns without posting.
				string saveFilePath = Application.persistentDataPath + "/" + filename;

				if (!System.IO.File.Exists(saveFilePath))
						return;
        
				byte[] bytes = System.IO.File.ReadAllBytes(saveFilePath);
				
				string message = string.Empty;
				Facebook.instance.postImage( bytes, message, completionHandler );
		}

		public void InviteFriends (string msg)
		{
				EShareType = ShareType.Energy;
				// Range with integer bounds excludes the upper bound, so num is 1, 2 or 3 and
				// picks one of three poster images.
				int num = UnityEngine.Random.Range(1, 4);
        
				string linkToInvite = "https://fb.me/933716673402526";
				FacebookAndroid.showAppInviteDialog(linkToInvite, "http://www.games.example/fb/ironkill_poster"+num+".jpg");
		}

		//post result in feed
		public void PostResult (string heading, string msg, string playerrobot, string opponentRobot)
		{
				Dictionary<string, object> shareParams = new Dictionary<string, object>();
				shareParams.Add("contentURL", _facebookAppLink);			
				// The image name is built from the opponent robot's name, so it must match that
				// name exactly.
				shareParams.Add("imageURL", "http://www.games.example/fb/" + opponentRobot + ".jpg");
				shareParams.Add("description", msg);
				shareParams.Add("title", heading);
				FacebookAndroid.showFacebookShareDialog(shareParams);
		}

		//post levelup in feed
		public void PostLevelUp (string heading, string msg)
		{
				// As in InviteFriends, num is 1 to 3 and picks one of three poster images.
				int num=UnityEngine.Random.Range(1,4);
				Dictionary<string, object> shareParams = new Dictionary<string, object>();
				shareParams.Add("contentURL", _facebookAppLink);			
				shareParams.Add("imageURL", "http://www.games.example/fb/ironkill_poster" + num + ".jpg");
				shareParams.Add("description", msg);
				shareParams.Add("title", heading);
				FacebookAndroid.showFacebookShareDialog(shareParams);
		}

		//post friend taunt result in feed
		public void PostFriendTaunt (string heading, string msg)
		{
				Dictionary<string, object> shareParams = new Dictionary<string, object>();
				shareParams.Add("contentURL", _facebookAppLink);			
				shareParams.Add("imageURL", "http://www.games.example/fb/ironkill_game_icon.jpg");
				shareParams.Add("description", msg);
				shareParams.Add("title", heading);
				FacebookAndroid.showFacebookShareDialog(shareParams);
		}
}
