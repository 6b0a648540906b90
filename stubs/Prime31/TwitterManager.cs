// Stand-in for the Prime31 Twitter plugin: the events the plugin raises (TwitterAndroid raises them)
using System;

namespace Prime31
{
	public static class TwitterManager
	{
		public static Action twitterInitializedEvent;
		public static Action<string> loginSucceededEvent;
		public static Action<string> loginFailedEvent;
		public static Action<object> requestDidFinishEvent;
		public static Action<string> requestDidFailEvent;
		public static Action<bool> tweetSheetCompletedEvent;
	}
}
