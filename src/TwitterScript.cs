/*
 * Wraps the Prime31 Twitter plugin in a singleton for login, logout and status updates. SetRequest
 * must run first so the plugin is initialized with the consumer key and secret before any login or
 * post. Every post appends a fixed link string to the caller's message, and the image post also
 * uploads bytes read from a saved file.
 */
using UnityEngine;
using Prime31;

public class TwitterScript {
		private string twitterKey = "YOUR_TWITTER_CONSUMER_KEY";
		private string twitterSecret = "YOUR_TWITTER_CONSUMER_SECRET";
		private string ios_image_twitter_url = "https://s3.amazonaws.com/ironkill/twitterapp.html";
		private string ios_invite_for_battery_twitter_url = "https://s3.amazonaws.com/ironkill/twitterapp.html";
		private string ios_level_up_twitter_url = "https://s3.amazonaws.com/ironkill/twitterapp.html";
		private string ios_result_twitter_url = "https://s3.amazonaws.com/ironkill/twitterapp.html";
		private static TwitterScript m_instance;
		/// <summary>
		/// Initialized when the singleton is first built, so the first login tap always passes the
		/// debounce.
		/// </summary>
		private float end_time = Time.time;

		public TwitterScript()
		{

		}

		public static TwitterScript Instance
		{
				get
				{
						if (m_instance == null)
						{
								m_instance = new TwitterScript();
						}
						return m_instance;
				}
		}

		public void SetRequest()
		{
				TwitterInitialization();
		}

		public void TwitterInitialization() {
				TwitterAndroid.init(twitterKey, twitterSecret, "twitterplugin");
		}

		public void TwitterLogin() {
				//Debounce repeated login taps
				if (Time.time >= end_time)
					end_time = Time.time+10;
				else
					return;
				TwitterAndroid.showLoginDialog(false);
		}

		public void TwitterLogOut() {
				TwitterAndroid.logout();
		}

		public bool IsSessionValid(){
				return TwitterAndroid.isLoggedIn();
		}
		private void completionHandler( string error, object result )
		{
				if( error != null )
						Debug.LogError( error );
				else
						Utils.logObject( result );
		}

		//tweet with media
		public void TweetWithImage(string filename, string robotMsg){
				string saveFilePath = Application.persistentDataPath + "/" + filename;
				// If the file is missing, the method returns without tweeting.
				if (!System.IO.File.Exists(saveFilePath))
						return;
				byte[] bytes = System.IO.File.ReadAllBytes(saveFilePath);
				// The message and link are joined with no separator, so any space must already end
				// robotMsg.
				TwitterAndroid.postStatusUpdate(robotMsg + ios_image_twitter_url, bytes);
		}
		
		public void TweetResult(string msg){
				TwitterAndroid.postStatusUpdate(msg + ios_result_twitter_url);
		}

		public void TweetForLevelUp(string msg){
				TwitterAndroid.postStatusUpdate(msg + ios_level_up_twitter_url);
		}

		public void TweetForBattery(string tweetMsg){
				TwitterAndroid.postStatusUpdate(tweetMsg + ios_invite_for_battery_twitter_url);
		}
}
