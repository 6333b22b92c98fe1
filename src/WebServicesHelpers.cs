/*
 * Static helpers that route ads, sign-in, leaderboards, achievements and in-app purchases through
 * WebServiceUtils wrappers, each chosen by WrapperType. Ad calls return early once
 * GamePlaySceneController.AdOff is set, and any successful purchase or restore sets that flag and
 * hides the banner. RequestProducts fills mInApps with price strings, which ShopPanel reads when
 * labelling items. Purchase and restore hide the shop and show a loading indicator until the store
 * callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvatix.Core;
using Cyvatix.WebServices;

public static class WebServicesHelpers
{
	/// <summary>
	/// The order sets priority: the video helpers use the first network that has a loaded video and
	/// request loads from those tried before it.
	/// </summary>
	private static WrapperType[] m_videoWrapperTypes =
	{
		WrapperType.UNITY_ADS,
		WrapperType.AD_COLONY,
		WrapperType.AD_MOB
	};
	
	private static Action<bool, HashSet<string>> m_requestProductsOnResultAction;		

	/// <summary>
	/// Maps a product alias to its display price; "-" means no matching product was found in the
	/// store settings.
	/// </summary>
	public static Dictionary<string, string> mInApps = new Dictionary<string, string>();

	/// <summary>
	/// Checks whether the banner is already showing so repeated calls do not show it again.
	/// </summary>
	public static void ShowBanner()
	{
		if (GamePlaySceneController.Instance.AdOff)
			return;

		IBanners wrapper = WebServiceUtils.Banners(WrapperType.AD_MOB);
		if (!wrapper.IsBannerShowed("DefaultBanner"))
			wrapper.ShowBanner("DefaultBanner");
	}
	
	public static void HideBanner()
	{
		IBanners wrapper = WebServiceUtils.Banners(WrapperType.AD_MOB);
		if (wrapper.IsBannerShowed("DefaultBanner"))
			wrapper.HideBanner("DefaultBanner");
	}
	
	/// <summary>
	/// Returns true only when an interstitial was actually shown. Otherwise it starts a load so a
	/// later call can show one.
	/// </summary>
	public static bool ShowAdMobInterstitial()
	{
		if (GamePlaySceneController.Instance.AdOff)
			return false;

		IInterstitials wrapper = WebServiceUtils.Interstitials(WrapperType.AD_MOB);
		if (wrapper.IsInterstitialLoaded("DefaultInterstitial"))
		{
			wrapper.ShowInterstitial("DefaultInterstitial");
			return true;
		}
		
		wrapper.LoadInterstitial("DefaultInterstitial");
		return false;
	}
	
	/// <summary>
	/// Returns true as soon as one network reports a loaded video. Every network checked before it
	/// gets a load request, and if none is loaded all three are asked to load.
	/// </summary>
	public static bool LoadVideoInterstitial()
	{
		foreach (var wt in m_videoWrapperTypes)
		{			
			IInterstitials wrapper = WebServiceUtils.Interstitials(wt);
			if (wrapper.IsInterstitialLoaded("DefaultVideoInterstitial"))
				return true;				
			wrapper.LoadInterstitial("DefaultVideoInterstitial");
		}

		return false;
	}
	
	/// <summary>
	/// Shows the first loaded video, turns the start panel on and stops. If none is loaded, each
	/// network is only asked to load and nothing else changes.
	/// </summary>
	public static void ShowVideoInterstitial()
	{
		foreach (var wt in m_videoWrapperTypes)
		{			
			IInterstitials wrapper = WebServiceUtils.Interstitials(wt);
			if (wrapper.IsInterstitialLoaded("DefaultVideoInterstitial"))
			{
				wrapper.ShowInterstitial("DefaultVideoInterstitial");
				GamePlaySceneController.Instance.StartPanel = true;
				break;
			}			
			wrapper.LoadInterstitial("DefaultVideoInterstitial");
		}
	}
	
	public static bool IsAuthenticated()
	{
		IAuthenticate wrapper = WebServiceUtils.Authenticate(WrapperType.GOOGLE_PLAY_GAMES);
		return wrapper.IsAuthenticated;
	}

	/// <summary>
	/// Passes null for the first two sign-in arguments; onResult may also be null.
	/// </summary>
	public static void LogIn(Action<bool> onResult = null)
	{
		IAuthenticate wrapper = WebServiceUtils.Authenticate(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.SignIn(null, null, onResult);
	}

	public static void SumbitScore(uint score)
	{
		ILeaderboards wrapper = WebServiceUtils.Leaderboards(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.ReportLeaderboardPoints("DefaultLeaderboard", score);
	}

	public static void OpenLeaderboard()
	{
		ILeaderboards wrapper = WebServiceUtils.Leaderboards(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.ShowLeaderboard("DefaultLeaderboard");
	}

	public static void Unlock10000Achievement()
	{
		IAchievements wrapper = WebServiceUtils.Achievements(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.UnlockAchievement("Score10000Points");
	}

	public static void Unlock20000Achievement()
	{
		IAchievements wrapper = WebServiceUtils.Achievements(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.UnlockAchievement("Score20000Points");
	}

	public static void Unlock50000Achievement()
	{
		IAchievements wrapper = WebServiceUtils.Achievements(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.UnlockAchievement("Score50000Points");
	}

	public static void Unlock100000Achievement()
	{
		IAchievements wrapper = WebServiceUtils.Achievements(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.UnlockAchievement("Score100000Points");
	}

	public static void Unlock200000Achievement()
	{
		IAchievements wrapper = WebServiceUtils.Achievements(WrapperType.GOOGLE_PLAY_GAMES);
		wrapper.UnlockAchievement("Score200000Points");
	}
	
	/// <summary>
	/// On success, each returned alias gets a price from the store settings, matched by product
	/// Name, or "-" if none matches. On failure mInApps is left as it was.
	/// </summary>
	public static void RequestProducts()
	{
		IPurchase wrapper = WebServiceUtils.Purchase(WrapperType.OPEN_IAB);
		wrapper.RequestProducts((result, aliases) => 
		{
			if (result)
			{
				var settings = SingletonGlobal<OpenIABWrapper>.Instance.Settings;
				foreach (var alias in aliases)
				{
					var product = settings.m_storeProducts.All.FirstOrDefault(data => data.Name == alias);
					if (product == null)
						mInApps[alias] = "-";
					else
						mInApps[alias] = product.Price;
				}
			}
		});
	}
	
	/// <summary>
	/// onResult is invoked without a null check, so callers must pass one. It runs before the shop
	/// panel is shown again and the loading indicator is cleared. Any successful purchase,
	/// whichever product, turns ads off.
	/// </summary>
	public static void PurchaseProduct(string alias, Action<bool> onResult)
	{
		GamePlaySceneController.Instance.ShopPanel = false;
		GamePlaySceneController.Instance.LoadingProgress = true;

		IPurchase wrapper = WebServiceUtils.Purchase(WrapperType.OPEN_IAB);
		wrapper.PurchaseProduct(alias, (result) => 
		{
			if (result)
			{
				GamePlaySceneController.Instance.AdOff = true;
				WebServicesHelpers.HideBanner();
			}

			onResult.Invoke(result);
			
			GamePlaySceneController.Instance.ShopPanel = true;
			GamePlaySceneController.Instance.LoadingProgress = false;
		});
	}
	
	/// <summary>
	/// Mirrors PurchaseProduct: a successful restore turns ads off, and the callback receives the
	/// restored aliases before the shop panel returns.
	/// </summary>
	public static void RestorePurchases(Action<bool, HashSet<string>> onResult)
	{
		GamePlaySceneController.Instance.ShopPanel = false;
		GamePlaySceneController.Instance.LoadingProgress = true;

		IPurchase wrapper = WebServiceUtils.Purchase(WrapperType.OPEN_IAB);
		wrapper.RestorePurchases((result, aliases) => 
		{
			if (result)
			{
				GamePlaySceneController.Instance.AdOff = true;
				WebServicesHelpers.HideBanner();
			}

			onResult.Invoke(result, aliases);
			
			GamePlaySceneController.Instance.ShopPanel = true;
			GamePlaySceneController.Instance.LoadingProgress = false;
		});
	}
}
