using System;

namespace Cyvatix.WebServices
{
	public interface IAuthenticate
	{
		bool IsAuthenticated { get; }

		string UserName { get; }

		void SignUp(string userName, string password, Action<bool> onResult = null);

		void SignIn(string userName, string password, Action<bool> onResult = null);

		void SignOut(Action<bool> onResult = null);
	}
}
