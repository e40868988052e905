// Stand-in for Prime31's Action extension `fire`: invokes the delegate when it is not null.
using System;

namespace Prime31
{
	public static class ActionExtensions
	{
		public static void fire<T>(this Action<T> handler, T param)
		{
			if(handler != null)
				handler(param);
		}
	}
}
