using System;

namespace Cyvatix.WebServices
{
	public interface IInterstitials
	{
		bool IsInterstitialLoaded(string alias);

		void LoadInterstitial(string alias, Action<bool> onResult = null);

		void ShowInterstitial(string alias, Action<bool> onResult = null);
	}
}
