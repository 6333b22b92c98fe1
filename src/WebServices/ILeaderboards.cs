using System;

namespace Cyvatix.WebServices
{
	public interface ILeaderboards
	{
		void ReportLeaderboardPoints(string alias, uint points, Action<bool> onResult = null);

		void ShowLeaderboard(string alias, Action<bool> onResult = null);
	}
}
