using System;
using System.Collections.Generic;

namespace Cyvatix.WebServices
{
	public interface IAnalytics
	{
		void LogEvent(string category, string action, Action<bool> onResult = null);

		void LogEvent(string category, string action, Dictionary<string, string> parameters, Action<bool> onResult = null);
	}
}
