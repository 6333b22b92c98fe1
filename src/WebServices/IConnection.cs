using System;

namespace Cyvatix.WebServices
{
	public interface IConnection
	{
		bool IsConnected { get; }

		void Connect(Action<bool> onResult = null);

		void Disconnect(Action<bool> onResult = null);
	}
}
