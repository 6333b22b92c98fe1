using System;

namespace Cyvatix.WebServices
{
	public interface IAchievements
	{
		void LockAchievement(string alias, Action<bool> onResult = null);

		void UnlockAchievement(string alias, Action<bool> onResult = null);

		void UpdateAchievementProgress(string alias, float progress, Action<bool> onResult = null);

		void ShowAchievements(Action<bool> onResult = null);
	}
}
