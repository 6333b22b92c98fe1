/*
 * Tests for the web-service layer: how WebServiceUtils maps a WrapperType to wrapper singletons,
 * the AdMob, AdColony and Unity Ads wrappers that controller components set up, WrapperTypeQueue,
 * and EventManager chains. Each test builds settings ScriptableObjects in code or writes resource
 * assets as JSON, starts a controller, and advances the engine with EngineHost.Frame or
 * EngineHost.Run before checking results. Answers arrive through callbacks. Result captures an
 * answer given during the call and yields null when the answer comes later. Rewards raised through
 * WebServiceUtils.OnRewardEarned are collected per test instance, and reflection reaches AdMob's
 * private banner views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Cyvatix.Events;
using Cyvatix.WebServices;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Cyvatix.Tests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so the constructor and Dispose bracket every
	/// test. Because the class lists IDisposable itself, the interface call reaches this class's
	/// Dispose, which then calls the base one.
	/// </summary>
	public class WebServicesTests : EngineTest, IDisposable
	{
		/// <summary>
		/// Points from every reward raised during one test, in arrival order, so tests can compare
		/// them to an exact array.
		/// </summary>
		private readonly List<uint> m_rewards = new List<uint>();

		/// <summary>
		/// The event is static, so a handler left attached would keep firing into earlier test
		/// instances; Dispose removes it.
		/// </summary>
		public WebServicesTests() { WebServiceUtils.OnRewardEarned += OnReward; }

		private void OnReward(uint points) { m_rewards.Add(points); }

		/// <summary>
		/// Detaches before the base teardown so no reward raised during cleanup reaches this
		/// instance.
		/// </summary>
		public new void Dispose() { WebServiceUtils.OnRewardEarned -= OnReward; base.Dispose(); }

		// ------------------------------------------------------------ helpers

		/// <summary>The ConstSettings asset that GlobalConst finds, with one string constant.</summary>
		private void WriteConst(string name, string value)
		{
			// The JSON is built by concatenation without escaping, so name and value must not
			// contain quotes or backslashes. "$type" selects the asset class and the single
			// constant is typed TypeString.
			WriteResource("ConstSettings.asset", "{\"$type\":\"Cyvatix.Core.ConstSettings\",\"m_platform\":\"LINUX\",\"m_constants\":[{\"m_type\":\"TypeString\",\"m_name\":\"" + name + "\",\"m_value\":\"" + value + "\"}]}");
		}

		/// <summary>
		/// One banner aliased "top" and one interstitial aliased "inter"; most AdMob tests rely on
		/// these two aliases.
		/// </summary>
		private static AdMobSettings AdMob()
		{
			var settings = ScriptableObject.CreateInstance<AdMobSettings>();
			settings.m_banners.Add(new AdMobSettings.Banner { m_alias = "top", m_adUnitID = "ca-banner" });
			settings.m_interstitials.Add(new AdMobSettings.Interstitial { m_alias = "inter", m_adUnitID = "ca-inter" });
			return settings;
		}

		/// <summary>A controller on a scene object, with its serialized fields, then the frame that starts it.</summary>
		private static T StartController<T>(params (string field, object value)[] fields) where T : MonoBehaviour
		{
			// Fields are set while the component has not started yet, so the controller reads them
			// on its first frame.
			var controller = new GameObject(typeof(T).Name).AddComponent<T>();
			foreach (var (field, value) in fields) Set(controller, field, value);
			EngineHost.Frame();
			// Unity's == reports a destroyed object as null, so this checks that the controller
			// destroyed itself after setting up its wrapper.
			Assert.True(controller == null, "the controller removes itself");
			return controller;
		}

		/// <summary>
		/// Any name other than "AdMob" or "AdColony" selects Unity Ads. Every branch registers an
		/// interstitial aliased "video", so theories can use one alias across networks; the AdMob
		/// branch adds it next to "top" and "inter".
		/// </summary>
		private static IInterstitials StartAdNetwork(string network)
		{
			if (network == "AdMob")
			{
				var admob = AdMob();
				admob.m_interstitials.Add(new AdMobSettings.Interstitial { m_alias = "video", m_adUnitID = "ca-video" });
				StartController<AdMobWrapperController>(("m_settings", admob));
				return AdMobWrapper.Instance;
			}
			if (network == "AdColony")
			{
				var settings = ScriptableObject.CreateInstance<AdColonySettings>();
				settings.m_appID = "app";
				// m_V4VC marks the zone as a rewarded one; the reward test expects one point after
				// a show here.
				settings.m_interstitials.Add(new AdColonySettings.Interstitial { m_alias = "video", m_zoneId = "vz1", m_V4VC = true });
				StartController<AdColonyWrapperController>(("m_settings", settings));
				return AdColonyWrapper.Instance;
			}
			var unity = ScriptableObject.CreateInstance<UnityAdsSettings>();
			unity.m_gameID = "1234";
			unity.m_interstitials.Add(new UnityAdsSettings.Interstitial { m_alias = "video", m_zoneId = "rewardedVideo" });
			StartController<UnityAdsWrapperController>(("m_settings", unity));
			return UnityAdsWrapper.Instance;
		}

		/// <summary>
		/// The "alias" parameter is added only when alias is not null. The wrapper list is copied
		/// into a fresh List, which the event manager may reorder, as the failing-provider test
		/// checks through WrapperTypes.
		/// </summary>
		private static EventSettings.Action Act(string name, string alias, params WrapperType[] wrappers)
		{
			var parameters = new List<EventSettings.Parameter>();
			if (alias != null) parameters.Add(new EventSettings.Parameter("alias", alias));
			return new EventSettings.Action(name, 0, parameters, new List<WrapperType>(wrappers));
		}

		/// <summary>
		/// One event holding the actions in the given order, which is the order the manager runs
		/// them.
		/// </summary>
		private static EventSettings Events(string name, params EventSettings.Action[] actions)
		{
			var settings = ScriptableObject.CreateInstance<EventSettings>();
			settings.Events.Add(new EventSettings.Event(name, new List<EventSettings.Action>(actions)));
			return settings;
		}

		/// <summary>The native view that AdMob's wrapper holds for a banner alias.</summary>
		private static BannerView BannerView(string alias)
		{
			// Reads AdMob's private map from banner alias to wrapper, then each wrapper's private
			// Banner property, to get the native view behind an alias.
			var wrappers = (IDictionary)typeof(AdMobWrapper).GetField("m_bannerWrappers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdMobWrapper.Instance);
			object wrapper = wrappers[alias];
			return (BannerView)wrapper.GetType().GetProperty("Banner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
		}

		/// <summary>
		/// Returns null when the call has not invoked the callback by the time it returns, for
		/// example an AdMob load that fills a frame later. If the callback runs more than once, the
		/// last value wins.
		/// </summary>
		private static bool? Result(Action<Action<bool>> call)
		{
			bool? result = null;
			call(r => result = r);
			return result;
		}

		// ------------------------------------------------------------ WebServiceUtils

		[Fact]
		public void WebServiceUtils_GivesTheMappedWrapperForItsInterfacesAndTheDummyOtherwise()
		{
			Assert.Same(AdMobWrapper.Instance, WebServiceUtils.Banners(WrapperType.AD_MOB));
			Assert.Same(AdMobWrapper.Instance, WebServiceUtils.Interstitials(WrapperType.AD_MOB));
			Assert.Same(AdColonyWrapper.Instance, WebServiceUtils.Connection(WrapperType.AD_COLONY));
			Assert.Same(UnityAdsWrapper.Instance, WebServiceUtils.Interstitials(WrapperType.UNITY_ADS));
			Assert.Same(OpenIABWrapper.Instance, WebServiceUtils.Purchase(WrapperType.OPEN_IAB));
			Assert.Same(GooglePlayGamesWrapper.Instance, WebServiceUtils.Achievements(WrapperType.GOOGLE_PLAY_GAMES));

			// A network that lacks an interface falls back to DummyWrapper. AdColony has no
			// banners and AdMob has no purchases, for example.
			Assert.Same(DummyWrapper.Instance, WebServiceUtils.Banners(WrapperType.AD_COLONY));
			Assert.Same(DummyWrapper.Instance, WebServiceUtils.Purchase(WrapperType.AD_MOB));
			Assert.Same(DummyWrapper.Instance, WebServiceUtils.Database(WrapperType.PARSE));
			Assert.Same(DummyWrapper.Instance, WebServiceUtils.Wrapper(WrapperType.DUMMY));
		}

		[Fact]
		public void WebServiceUtils_GameCenterGivesATestWrapperAnsweringOnlyItsFlaggedInterfaces()
		{
			// Game Center answers with a TestWrapper that says true for achievements, leaderboards
			// and authentication.
			Assert.IsType<TestWrapper>(WebServiceUtils.Achievements(WrapperType.APPLE_GAME_CENTER));
			Assert.True(Result(r => WebServiceUtils.Achievements(WrapperType.APPLE_GAME_CENTER).UnlockAchievement("a", r)));
			Assert.True(Result(r => WebServiceUtils.Leaderboards(WrapperType.APPLE_GAME_CENTER).ReportLeaderboardPoints("l", 5, r)));
			Assert.True(WebServiceUtils.Authenticate(WrapperType.APPLE_GAME_CENTER).IsAuthenticated);
			// Null here means the callback was never invoked: the TestWrapper leaves interfaces it
			// is not flagged for unanswered.
			Assert.Null(Result(r => WebServiceUtils.Banners(WrapperType.APPLE_GAME_CENTER).ShowBanner("b", r)));
			Assert.Null(Result(r => WebServiceUtils.Purchase(WrapperType.APPLE_GAME_CENTER).PurchaseProduct("p", r)));
		}

		[Fact]
		public void WebServiceUtils_RewardEarnedReachesListeners()
		{
			WebServiceUtils.RewardEarned(7);
			Assert.Equal(new uint[] { 7 }, m_rewards);
		}

		// ------------------------------------------------------------ AdMob

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AdMob_ControllerFindsSettingsThroughGlobalConstElseUsesItsField(bool inResources)
		{
			var field = AdMob();
			// With resources present, the const "AdMobSettings" points to the path "Ads/AdMob",
			// where the asset below is loaded instead of the field.
			if (inResources)
			{
				WriteConst("AdMobSettings", "Ads/AdMob");
				WriteResource("Ads/AdMob.asset", "{\"$type\":\"Cyvatix.WebServices.AdMobSettings\",\"m_banners\":[{\"m_alias\":\"found\",\"m_adUnitID\":\"ca-1\",\"m_layout\":\"BOTTOM\",\"m_size\":\"BANNER\"}]}");
			}

			StartController<AdMobWrapperController>(("m_settings", field));

			Assert.True(AdMobWrapper.Instance.IsInitialized);
			if (inResources)
			{
				Assert.NotSame(field, AdMobWrapper.Instance.Settings);
				Assert.Equal("found", AdMobWrapper.Instance.Settings.m_banners[0].m_alias);
				// The layout string "BOTTOM" in the JSON must come back as the enum value.
				Assert.Equal(AdMobWrapper.BannerLayout.BOTTOM, AdMobWrapper.Instance.Settings.m_banners[0].m_layout);
			}
			else
			{
				Assert.Same(field, AdMobWrapper.Instance.Settings);
			}
		}

		[Fact]
		public void AdMob_ShowsAndHidesABannerByAlias()
		{
			StartController<AdMobWrapperController>(("m_settings", AdMob()));
			var banners = WebServiceUtils.Banners(WrapperType.AD_MOB);

			Assert.True(Result(r => banners.ShowBanner("top", r)));
			Assert.True(banners.IsBannerShowed("top"));
			// Showing a banner that is already shown answers false.
			Assert.False(Result(r => banners.ShowBanner("top", r)));
			EngineHost.Frame();
			Assert.True(Result(r => banners.HideBanner("top", r)));
			Assert.False(banners.IsBannerShowed("top"));
			// Hiding a banner that is already hidden answers false.
			Assert.False(Result(r => banners.HideBanner("top", r)));
		}

		[Fact]
		public void AdMob_LoadsThenShowsAnInterstitialByAlias()
		{
			StartController<AdMobWrapperController>(("m_settings", AdMob()));
			var ads = WebServiceUtils.Interstitials(WrapperType.AD_MOB);

			// A show before any load answers false at once. The load itself answers nothing until
			// the ad fills a frame later.
			Assert.False(Result(r => ads.ShowInterstitial("inter", r)));
			bool? loaded = Result(r => ads.LoadInterstitial("inter", r));
			Assert.Null(loaded);
			EngineHost.Run(0.1f);
			Assert.True(ads.IsInterstitialLoaded("inter"));
			// Once the ad is loaded, a second load answers true at once.
			Assert.True(Result(r => ads.LoadInterstitial("inter", r)));

			Assert.True(Result(r => ads.ShowInterstitial("inter", r)));
			// A show consumes the loaded ad.
			Assert.False(ads.IsInterstitialLoaded("inter"));
			Assert.False(Result(r => ads.ShowInterstitial("inter", r)));

			// A shown ad is loaded again for the next show.
			loaded = null;
			ads.LoadInterstitial("inter", r => loaded = r);
			EngineHost.Run(0.1f);
			Assert.True(loaded);
		}

		[Fact]
		public void AdMob_UnknownAliasOrNoSettingsGiveFalse()
		{
			var wrapper = AdMobWrapper.Instance;
			// Before any controller has set up the wrapper it has no settings, so even a
			// configured alias gives false.
			Assert.False(Result(r => wrapper.ShowBanner("top", r)));

			StartController<AdMobWrapperController>(("m_settings", AdMob()));
			Assert.False(Result(r => wrapper.ShowBanner("nope", r)));
			Assert.False(Result(r => wrapper.HideBanner("nope", r)));
			Assert.False(Result(r => wrapper.LoadInterstitial("nope", r)));
			Assert.False(Result(r => wrapper.ShowInterstitial("nope", r)));
			// A null alias is treated like an unknown one.
			Assert.False(Result(r => wrapper.ShowBanner(null, r)));
			Assert.False(wrapper.IsBannerShowed("nope"));
			Assert.False(wrapper.IsInterstitialLoaded("nope"));
		}

		[Fact]
		public void AdMob_ShowingABannerAgainDestroysTheHiddenViewAndAReleaseEndsTheShow()
		{
			var settings = AdMob();
			StartController<AdMobWrapperController>(("m_settings", settings));
			var banners = WebServiceUtils.Banners(WrapperType.AD_MOB);

			// Calls without a callback; only the side effects on the views are checked.
			banners.ShowBanner("top");
			// The view is captured before the hide so the test can check later whether the next
			// show destroyed it.
			var hidden = BannerView("top");
			banners.HideBanner("top");
			banners.ShowBanner("top");
			// A view still alive answers a new request; a destroyed one does not.
			bool answered = false;
			hidden.AdLoaded += (sender, args) => answered = true;
			hidden.LoadAd(new AdRequest.Builder().Build());
			EngineHost.Run(0.1f);
			Assert.False(answered);

			// Release destroys the shown banner, so after a new Initialize it is hidden and shows anew.
			AdMobWrapper.Instance.Release();
			AdMobWrapper.Instance.Initialize(settings);
			// After Release and a fresh Initialize, the banner starts hidden again.
			Assert.False(banners.IsBannerShowed("top"));
			Assert.False(Result(r => banners.HideBanner("top", r)));
			Assert.True(Result(r => banners.ShowBanner("top", r)));
		}

		[Fact]
		public void AdMob_AFailedLoadReportsFalseAtOnceAndTheNextLoadTriesAgain()
		{
			StartController<AdMobWrapperController>(("m_settings", AdMob()));
			// With no network, the load reports false.
			Application.internetReachability = NetworkReachability.NotReachable;

			bool? loaded = null;
			AdMobWrapper.Instance.LoadInterstitial("inter", r => loaded = r);
			EngineHost.Run(0.1f);
			Assert.False(loaded);

			// Restoring reachability makes the next load with the same alias succeed, so the
			// failure left no state behind.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			AdMobWrapper.Instance.LoadInterstitial("inter", r => loaded = r);
			EngineHost.Run(0.1f);
			Assert.True(loaded);
		}

		// ------------------------------------------------------------ AdColony and Unity Ads

		[Theory]
		[InlineData("AdColony", true)]
		[InlineData("AdColony", false)]
		[InlineData("UnityAds", true)]
		[InlineData("UnityAds", false)]
		public void AdNetwork_ControllerInitialisesAndConnectsOnlyWhenReachable(string network, bool reachable)
		{
			// Only the offline cases change reachability; the other cases keep the engine's
			// default, which these tests treat as reachable.
			if (!reachable) Application.internetReachability = NetworkReachability.NotReachable;

			var wrapper = StartAdNetwork(network);

			// A controller initialises its wrapper even offline, but the wrapper counts as
			// connected only when the network is reachable.
			Assert.True(((IInitialization)wrapper).IsInitialized);
			Assert.Equal(reachable, ((IConnection)wrapper).IsConnected);
			// Offline, a load answers false during the call, so Result gives false rather than
			// null.
			if (!reachable) Assert.False(Result(r => wrapper.LoadInterstitial("video", r)));
		}

		[Theory]
		[InlineData("AdColony")]
		[InlineData("UnityAds")]
		public void AdNetwork_LoadsAndShowsAVideoByAliasAndRewards(string network)
		{
			var wrapper = StartAdNetwork(network);

			Assert.False(Result(r => wrapper.ShowInterstitial("video", r)));
			// An alias missing from the settings fails at once.
			Assert.False(Result(r => wrapper.LoadInterstitial("nope", r)));
			bool? loaded = null;
			wrapper.LoadInterstitial("video", r => loaded = r);
			EngineHost.Run(0.1f);
			Assert.True(loaded);
			Assert.True(wrapper.IsInterstitialLoaded("video"));

			Assert.True(Result(r => wrapper.ShowInterstitial("video", r)));
			// A completed video show raises one reward of 1 point through WebServiceUtils.
			Assert.Equal(new uint[] { 1 }, m_rewards);
		}

		[Theory]
		[InlineData("AdMob")]
		[InlineData("AdColony")]
		[InlineData("UnityAds")]
		public void AdNetwork_ALoadMadeWhileAnotherIsWaitedOnHearsItsResultToo(string network)
		{
			var wrapper = StartAdNetwork(network);
			// AdMob fills a frame later; the others have their video at once, unless the network is down a moment.
			if (network != "AdMob") Application.internetReachability = NetworkReachability.NotReachable;

			var results = new List<bool>();
			// Two loads with the same alias are started before either gets an answer; both use
			// results.Add as the callback.
			wrapper.LoadInterstitial("video", results.Add);
			wrapper.LoadInterstitial("video", results.Add);
			// Neither load has answered yet: AdMob waits for its fill, and the others wait because
			// the network is down.
			Assert.Empty(results);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			EngineHost.Run(0.1f);
			// Both waiting callbacks hear the one result, in the order they were registered.
			Assert.Equal(new[] { true, true }, results);
		}

		[Fact]
		public void AdColony_OnlyASuccessfulViewWithAPositiveAmountRewards()
		{
			StartAdNetwork("AdColony");

			// A failed view and a negative amount, -1 here, must each raise no reward.
			AdColony.OnV4VCResult(false, "credits", 1);
			AdColony.OnV4VCResult(true, "credits", -1);
			Assert.Empty(m_rewards);
		}

		// ------------------------------------------------------------ analytics and other controllers

		[Theory]
		[InlineData(typeof(GoogleAnalyticsWrapperController), typeof(GoogleAnalyticsWrapper))]
		[InlineData(typeof(FlurryWrapperController), typeof(FlurryWrapper))]
		[InlineData(typeof(ParseWrapperController), typeof(ParseWrapper))]
		[InlineData(typeof(iAdWrapperController), typeof(iAdWrapper))]
		[InlineData(typeof(AppleGameCenterWrapperController), typeof(AppleGameCenterWrapper))]
		public void Controller_SetsUpItsWrapperWhenItStarts(Type controller, Type wrapper)
		{
			var host = new GameObject("Services");
			// Each controller sits on a plain host object. After one frame it must be gone, and an
			// object of its wrapper type must exist in the scene.
			var component = host.AddComponent(controller);
			EngineHost.Frame();

			Assert.True(component == null, "the controller removes itself");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(wrapper));
		}

		// ------------------------------------------------------------ WrapperTypeQueue

		[Fact]
		public void WrapperTypeQueue_QueuesByNameAndGivesDummyForMissingOrEmpty()
		{
			var queue = WrapperTypeQueue.Instance;
			// WrapperTypeQueue.Instance persists across tests, so a fresh Guid name keeps other
			// tests' entries out of this queue.
			string name = Guid.NewGuid().ToString();
			queue.Enqueue(name, WrapperType.AD_MOB);
			queue.Enqueue(name, WrapperType.UNITY_ADS);
			queue.Enqueue(name + "other", WrapperType.PARSE);

			Assert.Equal(WrapperType.AD_MOB, queue.Peek(name));
			Assert.Equal(WrapperType.AD_MOB, queue.Dequeue(name));
			Assert.Equal(WrapperType.UNITY_ADS, queue.Peek(name));
			Assert.Equal(WrapperType.UNITY_ADS, queue.Dequeue(name));
			// An emptied queue answers DUMMY to both Peek and Dequeue, the same as a name never
			// used.
			Assert.Equal(WrapperType.DUMMY, queue.Peek(name));
			Assert.Equal(WrapperType.DUMMY, queue.Dequeue(name));
			Assert.Equal(WrapperType.DUMMY, queue.Peek(name + "missing"));
			Assert.Equal(WrapperType.DUMMY, queue.Dequeue(name + "missing"));
			// Queues are kept per name: entries under the "other" name are untouched by dequeues
			// under the first name.
			Assert.Equal(WrapperType.PARSE, queue.Dequeue(name + "other"));
		}

		// ------------------------------------------------------------ EventManager

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void EventManager_InitialisesFromSettingsOrResourcesPath(bool fromPath)
		{
			// AdMob is started so the ShowBanner action in the event has a wrapper with the "top"
			// alias to act on.
			StartController<AdMobWrapperController>(("m_settings", AdMob()));
			bool? initialised;
			if (fromPath)
			{
				// The same single "start" event, this time read from a resource asset with the
				// wrapper type given as a string.
				WriteResource("Events/EventSettings.asset", "{\"$type\":\"Cyvatix.Events.EventSettings\",\"m_events\":[{\"m_name\":\"start\",\"m_actions\":[{\"m_name\":\"ShowBanner\",\"m_parameters\":[{\"m_key\":\"alias\",\"m_value\":\"top\"}],\"m_wrapperTypes\":[\"AD_MOB\"]}]}]}");
				initialised = Result(r => EventManager.Instance.Initialize("Events/EventSettings", r));
			}
			else
			{
				initialised = Result(r => EventManager.Instance.Initialize(Events("start", Act("ShowBanner", "top", WrapperType.AD_MOB)), r));
			}

			Assert.True(initialised);
			Assert.True(Result(r => EventManager.Instance.StartEvent("start", r)));
			Assert.True(AdMobWrapper.Instance.IsBannerShowed("top"));
			// A manager that is already initialised refuses a second Initialize.
			Assert.False(Result(r => EventManager.Instance.Initialize(Events("again"), r)));
		}

		[Fact]
		public void EventManager_InitialiseFromAMissingPathFails()
		{
			// A resource path with no asset answers false and leaves the manager uninitialised.
			Assert.False(Result(r => EventManager.Instance.Initialize("Events/None", r)));
			Assert.False(EventManager.Instance.IsInitialized);
		}

		[Fact]
		public void EventManager_RunsActionsInOrderThroughTheFirstWrapperAndReportsTrueAtTheEnd()
		{
			StartController<AdMobWrapperController>(("m_settings", AdMob()));
			// Each action lists several wrappers, but only the first one is used. "hideBanner"
			// differs from "HideBanner" only in case and must be skipped as unknown.
			EventManager.Instance.Initialize(Events("level",
				Act("ShowBanner", "top", WrapperType.AD_MOB, WrapperType.DUMMY),
				Act("LoadInterstitial", "inter", WrapperType.AD_MOB, WrapperType.UNITY_ADS),
				Act("ShowInterstitial", "inter", WrapperType.AD_MOB),
				Act("hideBanner", "top", WrapperType.AD_MOB),
				Act("HideBanner", "top", WrapperType.AD_MOB)));

			bool? result = null;
			Assert.False(EventManager.Instance.IsEventStarted("level"));
			// The chain stops at the load and waits for AdMob's fill, so the callback is still
			// unset after StartEvent returns.
			EventManager.Instance.StartEvent("level", r => result = r);
			Assert.True(EventManager.Instance.IsEventStarted("level"));
			// The chain waits for the load, with the banner shown.
			Assert.Null(result);
			Assert.True(AdMobWrapper.Instance.IsBannerShowed("top"));
			// Starting an event that is still running answers false.
			Assert.False(Result(r => EventManager.Instance.StartEvent("level", r)));

			EngineHost.Run(0.1f);
			Assert.True(result);
			Assert.False(EventManager.Instance.IsEventStarted("level"));
			// The interstitial was loaded, then shown (so no longer loaded), the unknown action
			// skipped with an error, then the banner hidden.
			Assert.Contains(Logs, l => l.StartsWith("Error") && l.Contains("'hideBanner'"));
			Assert.False(AdMobWrapper.Instance.IsInterstitialLoaded("inter"));
			Assert.False(AdMobWrapper.Instance.IsBannerShowed("top"));
		}

		[Fact]
		public void EventManager_AFailingProviderMovesToTheEndOfItsList()
		{
			StartController<AdMobWrapperController>(("m_settings", AdMob()));
			// Unity Ads has no controller started here, so it is not connected and its load fails.
			var load = Act("LoadInterstitial", "inter", WrapperType.UNITY_ADS, WrapperType.AD_MOB);
			EventManager.Instance.Initialize(Events("e", load));

			// Unity Ads is not connected, so its load fails at once; the chain still ends.
			Assert.True(Result(r => EventManager.Instance.StartEvent("e", r)));
			// The failed wrapper is moved to the end of the action's own list, so the next run
			// tries AdMob first.
			Assert.Equal(new[] { WrapperType.AD_MOB, WrapperType.UNITY_ADS }, load.WrapperTypes);

			// The next run loads through AdMob, which answers a frame later.
			bool? result = null;
			EventManager.Instance.StartEvent("e", r => result = r);
			Assert.Null(result);
			EngineHost.Run(0.1f);
			Assert.True(result);
			Assert.True(AdMobWrapper.Instance.IsInterstitialLoaded("inter"));
		}

		[Theory]
		[InlineData("missing", true)]
		[InlineData("", true)]
		[InlineData(null, true)]
		[InlineData("e", false)]
		public void EventManager_UnknownOrEmptyNameOrNoInitialisationGivesFalse(string name, bool initialise)
		{
			// With initialise true, "missing", "" and null are unknown names. The "e" case leaves
			// the manager uninitialised, so even a name that would exist gives false.
			if (initialise) EventManager.Instance.Initialize(Events("e", Act("ShowBanner", "top", WrapperType.DUMMY)));

			Assert.False(Result(r => EventManager.Instance.StartEvent(name, r)));
			Assert.False(EventManager.Instance.IsEventStarted(name));
		}
	}
}
