using System;

namespace Cyvatix.WebServices
{
	public interface IBanners
	{
		bool IsBannerShowed(string alias);

		void ShowBanner(string alias, Action<bool> onResult = null);

		void HideBanner(string alias, Action<bool> onResult = null);
	}
}
