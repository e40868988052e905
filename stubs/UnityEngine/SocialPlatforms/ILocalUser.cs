// Stand-in for UnityEngine.SocialPlatforms.ILocalUser (Unity 4 Social API): the signed-in player (userName comes from IUserProfile in Unity).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }

		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}
}
