/*
 * Tests for the game's shop and web service helpers, run against the scene built by GameScene with
 * the game's own Resources data. StartGame builds the scene, lets it run two frames, then clicks
 * buttons by name, running one frame after each click. The store's answer to a purchase is
 * simulated through OpenIABTests, followed by a frame, and the tests then check the controller's
 * bonus and ad state, the bonus objects under Bonuses, and the texts under Canvas/ShopPanel. The
 * last test runs Program.Main with scripted console input.
 */
using System;
using System.IO;
using System.Linq;
using Cyvatix.WebServices;
using GooglePlayGames;
using OnePF;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Text = UnityEngine.UI.Text;

namespace Cyvatix.Tests
{
    /// <summary>The game's shop and service helpers, in the example's scene with the game's own data.</summary>
    public class GameTests : EngineTest
    {
        /// <summary>
        /// The root of the scene built by the last StartGame call. Find and Text look under it, so
        /// they need StartGame to have run first.
        /// </summary>
        private GameObject m_scene;

        public GameTests()
        {
            UseGameResources();
            // mInApps is static, so it is cleared here to keep one test's purchases out of the
            // next.
            WebServicesHelpers.mInApps.Clear();
        }

        private GamePlaySceneController StartGame(params string[] clicks)
        {
            m_scene = GameScene.Build();
            // Two frames let the scene's objects start before any click is sent.
            EngineHost.Frames(2);
            Click(clicks);
            return GamePlaySceneController.Instance;
        }

        private void Click(params string[] names)
        {
            foreach (var name in names)
            {
                // The button name is the assertion message, so a failed click shows which name was
                // not found or could not be clicked.
                Assert.True(GameScene.Click(name), name);
                EngineHost.Frame();
            }
        }

        private Transform Find(string path) { return m_scene.transform.Find("Canvas/ShopPanel/" + path); }
        private string Text(string path) { return Find(path).GetComponent<Text>().text; }

        private static void StoreAnswersPaid(string alias)
        {
            // Store product ids are the fixed prefix plus the lowercased alias, so
            // "ScoreAutomatic1" becomes "com.cyvatix.fish.scoreautomatic1". The frame lets the
            // game handle the store's answer.
            OpenIABTests.StoreAnswersPaid("com.cyvatix.fish." + alias.ToLowerInvariant());
            EngineHost.Frame();
        }

        [Fact]
        public void ShopShowsItsTextsPricesAndTimerSwitchesPagesAndCloses()
        {
            var game = StartGame("StartButton", "MenuButton");
            // 90061 s is 86400 + 3600 + 60 + 1, so the timer shows 1 d 1 h 1 min 1 s. 59 s has no
            // larger units and shows only seconds.
            game.BlueBonusTime = 90061;
            game.GreenBonusTime = 59;
            var ads = WebServiceUtils.Interstitials(WrapperType.AD_MOB);
            Click("ShopButton");

            Assert.Equal("Shop", Text("TitleText"));
            Assert.Equal("Any purchase turns the ads off", Text("HintText"));
            Assert.Equal("Restore purchases", Text("RestorePurchasesButton/Text"));
            Assert.Equal("Blue fish collect points for you while the bonus lasts", Text("BonusDescriptionText"));
            Assert.Equal("Blue fish for 1 hour", Text("BlueBonusPage/Item01Button/DescriptionText"));
            Assert.Equal("$19.99", Text("BlueBonusPage/Item06Button/PriceText"));
            // The forever item starts unsold, so its sold tag image is disabled.
            Assert.False(Find("BlueBonusPage/Item06Button/SoldTagImage").GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.Equal("1 d 1 h 1 min 1 s", Text("TimerText"));
            Assert.True(ads.IsInterstitialLoaded("DefaultInterstitial"));

            Click("GreenBonusButtonNormal");
            Assert.False(Find("BlueBonusPage").gameObject.activeSelf);
            Assert.True(Find("GreenBonusButtonHighlighted").gameObject.activeSelf);
            Assert.Equal("Green fish for 5 hours", Text("GreenBonusPage/Item06Button/DescriptionText"));
            Assert.Equal("$7.99", Text("GreenBonusPage/Item06Button/PriceText"));
            Assert.Equal("59 s", Text("TimerText"));
            Click("BlueBonusButtonNormal");
            Assert.True(Find("BlueBonusPage").gameObject.activeSelf);

            Click("CloseButton");
            Assert.True(game.MenuPanel);
            Assert.False(game.ShopPanel);
            Click("ShopButton");
            // On the second opening of the shop, the default interstitial is expected to be loaded
            // no longer.
            Assert.False(ads.IsInterstitialLoaded("DefaultInterstitial"));
        }

        [Fact]
        public void AProductTheStoreDoesNotSellShowsNoPrice()
        {
            string catalog = Path.Combine(Scratch, "catalog.json");
            // A catalog listing only the first blue product. Products it leaves out show "-"
            // instead of a price.
            File.WriteAllText(catalog, "[{\"sku\":\"com.cyvatix.fish.scoreautomatic1\",\"title\":\"Blue\",\"description\":\"Blue\",\"price\":\"$0.99\"}]");
            OpenIAB.CatalogPath = catalog;
            try
            {
                StartGame("StartButton", "MenuButton", "ShopButton");
                Assert.Equal("$0.99", Text("BlueBonusPage/Item01Button/PriceText"));
                Assert.Equal("-", Text("BlueBonusPage/Item02Button/PriceText"));
            }
            finally { OpenIAB.CatalogPath = null; }
        }

        [Fact]
        public void AnUnpaidPurchaseChangesNothingAndTheShopComesBack()
        {
            // The item is clicked, but the store never answers as paid, so nothing may change and
            // the shop must be showing again.
            var game = StartGame("StartButton", "MenuButton", "ShopButton", "Item01Button");
            Assert.True(game.ShopPanel);
            Assert.False(game.LoadingProgress);
            Assert.Equal(0, game.BlueBonusTime);
            Assert.False(game.AdOff);
            Assert.Null(Bonuses.Instance.Get<BlueFishBonus>());
        }

        [Fact]
        public void APaidPurchaseAddsBonusTimeOnceTurnsAdsOffAndHidesTheBanner()
        {
            var game = StartGame("StartButton", "MenuButton", "ShopButton");
            WebServicesHelpers.ShowBanner();
            EngineHost.Frames(2);
            var banners = WebServiceUtils.Banners(WrapperType.AD_MOB);
            Assert.True(banners.IsBannerShowed("DefaultBanner"));

            // Two purchases: item 1 is one hour, so 10800 s in total leaves 7200 s for item 2.
            // Both purchases share one BlueFishBonus object.
            Click("Item02Button");
            StoreAnswersPaid("ScoreAutomatic2");
            Click("Item01Button");
            StoreAnswersPaid("ScoreAutomatic1");
            Assert.Equal(10800, game.BlueBonusTime);
            Assert.Single(Bonuses.Instance.GetComponentsInChildren<BlueFishBonus>());
            Assert.True(game.AdOff);
            // Any paid purchase turns ads off, and this also hides the banner that was showing.
            Assert.False(banners.IsBannerShowed("DefaultBanner"));
            Assert.Equal("3 h 0 s", Text("TimerText"));

            Click("GreenBonusButtonNormal", "Item03Button");
            StoreAnswersPaid("ObstacleIgnoring3");
            // Green item 3 adds 1800 s, and it leaves the shop open with no loading progress.
            Assert.Equal(1800, game.GreenBonusTime);
            Assert.NotNull(Bonuses.Instance.Get<GreenFishBonus>());
            Assert.True(game.ShopPanel);
            Assert.False(game.LoadingProgress);
        }

        [Fact]
        public void BlueFishForeverMakesTheBonusInfiniteShowsSoldAndDisablesTheBlueItems()
        {
            var game = StartGame("StartButton", "MenuButton", "ShopButton", "Item06Button");
            StoreAnswersPaid("ScoreAutomatic6");

            Assert.True(game.BlueBonusInfinite);
            Assert.NotNull(Bonuses.Instance.Get<BlueFishBonus>());
            Assert.True(Find("BlueBonusPage/Item06Button/SoldTagImage").GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.Equal("Sold", Text("BlueBonusPage/Item06Button/SoldTagImage/SoldText"));
            // Once the forever bonus is owned, every button on the blue page is disabled.
            Assert.All(Find("BlueBonusPage").GetComponentsInChildren<UnityEngine.UI.Button>(), b => Assert.False(b.interactable));
            Assert.Equal("Blue fish forever", Text("TimerText"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RestoreGivesBackBlueFishForeverOnlyWhenOwned(bool owned)
        {
            var game = StartGame("StartButton", "MenuButton", "ShopButton");
            // The stored product data is marked bought or not bought directly, so the restore sees
            // an owned forever item only when owned is true.
            OpenIABWrapper.Instance.Settings.m_storeProducts.GetData("ScoreAutomatic6").IsBought = owned;
            Click("RestorePurchasesButton");

            Assert.Equal(owned, game.BlueBonusInfinite);
            Assert.Equal(owned, Bonuses.Instance.Get<BlueFishBonus>() != null);
            Assert.True(game.ShopPanel);
            Assert.False(game.LoadingProgress);
        }

        [Fact]
        public void HelpersShowAdsUnlessTheyAreOffAndPlayTheVideoBeforeTheStartPanel()
        {
            var game = StartGame("StartButton");
            var banners = WebServiceUtils.Banners(WrapperType.AD_MOB);
            var ads = WebServiceUtils.Interstitials(WrapperType.AD_MOB);

            // The first call only starts loading and returns false. After two frames the ad is
            // loaded and can be shown.
            Assert.False(WebServicesHelpers.ShowAdMobInterstitial());
            EngineHost.Frames(2);
            Assert.True(WebServicesHelpers.ShowAdMobInterstitial());
            WebServicesHelpers.ShowBanner();
            EngineHost.Frames(2);
            Assert.True(banners.IsBannerShowed("DefaultBanner"));

            Assert.False(WebServicesHelpers.LoadVideoInterstitial());
            EngineHost.Frames(2);
            Assert.True(WebServicesHelpers.LoadVideoInterstitial());
            WebServicesHelpers.ShowVideoInterstitial();
            // Showing the video interstitial is expected to leave the game on the start panel.
            Assert.True(game.StartPanel);

            WebServicesHelpers.HideBanner();
            // With AdOff set, neither the banner nor the interstitial is shown, and the
            // interstitial is not loaded again.
            game.AdOff = true;
            WebServicesHelpers.ShowBanner();
            EngineHost.Frames(2);
            Assert.False(banners.IsBannerShowed("DefaultBanner"));
            Assert.False(WebServicesHelpers.ShowAdMobInterstitial());
            EngineHost.Frames(2);
            Assert.False(ads.IsInterstitialLoaded("DefaultInterstitial"));
        }

        [Fact]
        public void HelpersSignInReportScoresAndUnlockTheFiveAchievements()
        {
            // Starting the game signs in. After signing out, LogIn is expected to call back with
            // true before it returns.
            StartGame();
            Assert.True(WebServicesHelpers.IsAuthenticated());
            WebServiceUtils.Authenticate(WrapperType.GOOGLE_PLAY_GAMES).SignOut();
            Assert.False(WebServicesHelpers.IsAuthenticated());
            bool? logIn = null;
            WebServicesHelpers.LogIn(r => logIn = r);
            Assert.True(logIn);

            WebServicesHelpers.SumbitScore(12345);
            WebServicesHelpers.OpenLeaderboard();
            // The submitted score is expected to show in the log together with the leaderboard id.
            Assert.Contains(Logs, l => l.Contains("leaderboard_score") && l.Contains("12345"));

            WebServicesHelpers.Unlock10000Achievement();
            WebServicesHelpers.Unlock20000Achievement();
            WebServicesHelpers.Unlock50000Achievement();
            WebServicesHelpers.Unlock100000Achievement();
            WebServicesHelpers.Unlock200000Achievement();
            IAchievement[] unlocked = null;
            PlayGamesPlatform.Instance.LoadAchievements(a => unlocked = a);
            // All five score achievements must be completed. The ids are sorted on both sides, so
            // the order they are loaded in does not matter.
            Assert.Equal(new[] { 10000, 20000, 50000, 100000, 200000 }.Select(p => "achievement_score_" + p).OrderBy(s => s),
                unlocked.Where(a => a.completed).Select(a => a.id).OrderBy(s => s));
        }

        [Fact]
        public void TheExampleGoesFromTheStartPanelToTheShopAndBack()
        {
            // The console streams are saved so they can be restored in finally, whatever
            // Program.Main does.
            var input = Console.In;
            var output = Console.Out;
            var printed = new StringWriter();
            try
            {
                // Each line is one button name for the example to click, in order.
                Console.SetIn(new StringReader("StartButton\nMenuButton\nShopButton\nItem01Button\nRestorePurchasesButton\nCloseButton\n"));
                Console.SetOut(printed);
                Program.Main();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            string text = printed.ToString();
            Assert.StartsWith("[StartPanel]", text);
            Assert.Contains("PriceText: $0.99", text);
            Assert.Contains(Logs, l => l.Contains("Payment not made for com.cyvatix.fish.scoreautomatic1"));
            // Only the text after the last "> CloseButton" is checked, so earlier shop output does
            // not affect the closing checks.
            string last = text.Substring(text.LastIndexOf("> CloseButton", StringComparison.Ordinal));
            Assert.Contains("[MenuPanel]", last);
            Assert.DoesNotContain("[ShopPanel]", last);
        }
    }
}
