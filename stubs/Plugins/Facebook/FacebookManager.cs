// Stand-in for Prime31's FacebookManager: the session events the game subscribes to, raised by the FacebookAndroid stand-in.
using System;

namespace Prime31
{
	public class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;

		internal static void loginFailed(P31Error error)
		{
			if(loginFailedEvent != null)
				loginFailedEvent(error);
		}
	}
}
