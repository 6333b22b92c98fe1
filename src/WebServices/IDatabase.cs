using System;

namespace Cyvatix.WebServices
{
	public interface IDatabase
	{
		void InsertRows(object requestData, Action<bool> onResult = null);

		void UpdateRows(object requestData, Action<bool> onResult = null);

		void DeleteRows(object requestData, Action<bool> onResult = null);

		void SelectRows(object requestData, Action<bool, object> onResult = null);
	}
}
