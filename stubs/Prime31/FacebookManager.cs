// Stand-in for the Prime31 Facebook plugin: the events the plugin raises (FacebookAndroid raises them)
using System;

namespace Prime31
{
	public static class FacebookManager
	{
		public static Action sessionOpenedEvent;
		public static Action appInviteSucceededEvent;
	}
}
