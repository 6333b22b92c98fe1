/*
 * Checks the in-app and store product lists, then drives the OpenIAB and Google Play Games
 * wrappers through their scene controllers. ServiceSceneTest writes a ConstSettings resource whose
 * one constant maps a settings name to a resource path. It also provides Results, which gathers
 * callback answers in the order they arrive. Each scene test writes its settings assets, adds a
 * controller, runs one frame, and then works with the wrapper's static Instance. Store events the
 * scene never raises are fired from the tests by invoking private static delegate fields of
 * OpenIABEventManager through reflection, so purchases, inventories and billing failures can be
 * replayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyvatix.WebServices;
using GooglePlayGames;
using OnePF;
using UnityEngine;
using Xunit;

namespace Cyvatix.Tests
{
    /// <summary>Product lists and their rules.</summary>
    public class ProductListTests : EngineTest
    {
        /// <summary>
        /// Keys and SKUs must each be unique: a second "coins" key is refused, and so is a new key
        /// reusing "com.game.coins". The batch Add returns false because one item failed. It still
        /// stores pack and noads, rejects pack2 for its repeated key, and skips the null.
        /// </summary>
        [Fact]
        public void InAppListKeepsKeysAndSkusUnique()
        {
            var list = ScriptableObject.CreateInstance<InAppList>();
            Assert.True(list.Add("coins", "com.game.coins"));
            Assert.False(list.Add("coins", "com.game.other"));
            Assert.False(list.Add("other", "com.game.coins"));
            // A batch skips the repeats and the null but keeps the rest.
            Assert.False(list.Add(new InAppList.Data("pack", "com.game.pack"), new InAppList.Data("pack", "com.game.pack2"), null,
                new InAppList.Data("noads", "com.game.noads")));

            // Keys come back in insertion order, and the rejected pack2 entry left nothing behind.
            Assert.Equal(new[] { "coins", "pack", "noads" }, list.InAppKeys);
            Assert.Equal("com.game.pack", list.GetSKU("pack"));
            Assert.Equal("noads", list.GetKey("com.game.noads"));
            Assert.Equal("com.game.coins", list.GetData("coins").SKU);
            Assert.Null(list.GetSKU("missing"));
            // The reverse lookup by SKU finds nothing for com.game.pack2, since that entry was
            // never stored.
            Assert.Null(list.GetKey("com.game.pack2"));
            Assert.Null(list.GetData("missing"));
        }

        /// <summary>
        /// Names are unique, and a Data carrying a taken name is refused whole. The first "Pack"
        /// therefore keeps its null Price instead of "1", which the check at 48 relies on.
        /// </summary>
        [Fact]
        public void StoreProductListKeepsNamesUnique()
        {
            var list = ScriptableObject.CreateInstance<StoreProductList>();
            Assert.True(list.Add("Pack"));
            Assert.False(list.Add("Pack"));
            Assert.False(list.Add(new StoreProductList.Data { Name = "Pack", Price = "1" }));
            Assert.False(list.Add((StoreProductList.Data)null));
            Assert.True(list.Add(new StoreProductList.Data { Name = "Coins", Price = "2" }));

            Assert.Equal(new[] { "Pack", "Coins" }, list.ProductNames);
            Assert.Null(list.GetData("Pack").Price);
            Assert.Equal("2", list.GetData("Coins").Price);
            Assert.Null(list.GetData("Missing"));
        }

        [Fact]
        public void ProductRulesForLoadedAndBought()
        {
            // Without an in-app key a product needs nothing from the store.
            var free = new StoreProductList.Data { Name = "Free", IsLoaded = false };
            // A product with no InApp key reads as loaded even after IsLoaded is set false,
            // because it needs no store data.
            Assert.True(free.IsLoaded);
            var sold = new StoreProductList.Data { Name = "Sold", InApp = "sold" };
            // With an InApp key the product starts unloaded and stays so until the flag is set.
            Assert.False(sold.IsLoaded);
            sold.IsLoaded = true;
            Assert.True(sold.IsLoaded);

            // An unavailable product ignores a purchase; a consumable never stays bought.
            var permanent = new StoreProductList.Data { IsPermanent = true, IsBought = true };
            // IsAvailable defaults to false here, so the purchase set in the initializer is
            // ignored.
            Assert.False(permanent.IsBought);
            permanent.IsAvailable = true;
            permanent.IsBought = true;
            Assert.True(permanent.IsBought);
            // Availability gates writes in both directions: once unavailable, clearing IsBought is
            // ignored and the product stays bought.
            permanent.IsAvailable = false;
            permanent.IsBought = false;
            Assert.True(permanent.IsBought);

            var consumable = new StoreProductList.Data { IsAvailable = true, IsBought = true };
            // A non-permanent (consumable) product never reads as bought, even while available.
            Assert.False(consumable.IsBought);
            // Making it permanent afterwards does not bring back the purchase that was dropped
            // earlier.
            consumable.IsPermanent = true;
            Assert.False(consumable.IsBought);
        }
    }

    /// <summary>Shared scene building: settings found through GlobalConst and Resources.</summary>
    public abstract class ServiceSceneTest : EngineTest
    {
        /// <summary>
        /// Builds a LINUX ConstSettings resource with one string constant. The controllers use this
        /// lookup to find their settings asset path by name.
        /// </summary>
        protected void WriteConstants(string name, string path)
        {
            WriteResource("ConstSettings.asset", "{\"$type\":\"Cyvatix.Core.ConstSettings\",\"m_platform\":\"LINUX\",\"m_constants\":[" +
                "{\"m_type\":\"TypeString\",\"m_name\":\"" + name + "\",\"m_value\":\"" + path + "\"}]}");
        }

        /// <summary>
        /// The callback turns each answer into a string, for example true becomes "True". The list
        /// stays live, so answers fired after call returns still land in it while the test holds
        /// the list. The purchase test at 252 and 254 depends on that.
        /// </summary>
        protected static List<string> Results<T>(Action<Action<T>> call)
        {
            var results = new List<string>();
            call(r => results.Add(r.ToString()));
            return results;
        }
    }

    /// <summary>OpenIAB, from its controller in a scene.</summary>
    public class OpenIABTests : ServiceSceneTest
    {
        /// <summary>
        /// Six key-to-SKU pairs, which the product list below reaches through its m_inApp path.
        /// </summary>
        private const string InApps = "{\"$type\":\"Cyvatix.WebServices.InAppList\",\"m_dataList\":[" +
            "{\"m_key\":\"pack\",\"m_sku\":\"com.game.pack\"},{\"m_key\":\"noads\",\"m_sku\":\"com.game.noads\"}," +
            "{\"m_key\":\"extra\",\"m_sku\":\"com.game.extra\"},{\"m_key\":\"coins\",\"m_sku\":\"com.game.coins\"}," +
            "{\"m_key\":\"locked\",\"m_sku\":\"com.game.locked\"},{\"m_key\":\"unl\",\"m_sku\":\"com.game.unl\"}]}";

        // Pack holds NoAds, which holds Extra; Coins is consumable; Locked is unavailable; Unloaded is not in the catalog.
        private const string Products = "{\"$type\":\"Cyvatix.WebServices.StoreProductList\",\"m_inApp\":\"Store/InApps\",\"m_dataList\":[" +
            "{\"m_name\":\"Pack\",\"m_isPermanent\":true,\"m_isAvailable\":true,\"m_inAppKey\":\"pack\",\"m_productsInside\":[\"NoAds\"]}," +
            "{\"m_name\":\"NoAds\",\"m_isPermanent\":true,\"m_isAvailable\":true,\"m_inAppKey\":\"noads\",\"m_productsInside\":[\"Extra\"]}," +
            "{\"m_name\":\"Extra\",\"m_isPermanent\":true,\"m_isAvailable\":true,\"m_inAppKey\":\"extra\"}," +
            "{\"m_name\":\"Coins\",\"m_isAvailable\":true,\"m_inAppKey\":\"coins\"}," +
            "{\"m_name\":\"Locked\",\"m_isPermanent\":true,\"m_inAppKey\":\"locked\"}," +
            "{\"m_name\":\"Unloaded\",\"m_isPermanent\":true,\"m_isAvailable\":true,\"m_inAppKey\":\"unl\"}]}";

        /// <summary>
        /// Lists five SKUs; com.game.unl is absent, so the "Unloaded" product can never become
        /// loaded.
        /// </summary>
        private const string Catalog = "[" +
            "{\"sku\":\"com.game.pack\",\"title\":\"Big pack\",\"description\":\"Everything\",\"price\":\"$4.99\"}," +
            "{\"sku\":\"com.game.noads\",\"title\":\"No ads\",\"description\":\"Ads off\",\"price\":\"$1.99\"}," +
            "{\"sku\":\"com.game.extra\",\"title\":\"Extra\",\"description\":\"More levels\",\"price\":\"$0.99\"}," +
            "{\"sku\":\"com.game.coins\",\"title\":\"Coins\",\"description\":\"100 coins\",\"price\":\"$0.49\"}," +
            "{\"sku\":\"com.game.locked\",\"title\":\"Locked\",\"description\":\"Later\",\"price\":\"$9.99\"}]";

        /// <summary>
        /// Writes a chain of resources: the constant points at the OpenIAB settings, those name the
        /// product list, and the product list names the in-app list. One frame lets the controller
        /// set up the wrapper before the test reads OpenIABWrapper.Instance.
        /// </summary>
        private OpenIABWrapper StartStore(string storeType = "GOOGLE")
        {
            WriteConstants("OpenIABSettings", "Store/OpenIAB");
            WriteResource("Store/OpenIAB.asset", "{\"$type\":\"Cyvatix.WebServices.OpenIABSettings\",\"m_storeType\":\"" + storeType +
                "\",\"m_storeProducts\":\"Store/Products\",\"m_appSignature\":\"KEY\"}");
            WriteResource("Store/Products.asset", Products);
            WriteResource("Store/InApps.asset", InApps);
            WriteResource("OpenIABCatalog.json", Catalog);
            new GameObject("Services").AddComponent<OpenIABWrapperController>();
            EngineHost.Frame();
            return OpenIABWrapper.Instance;
        }

        /// <summary>
        /// Reads product state straight from the settings' product list, which is where the wrapper
        /// records loaded and bought flags.
        /// </summary>
        private static StoreProductList.Data Product(OpenIABWrapper wrapper, string name)
        {
            return wrapper.Settings.m_storeProducts.GetData(name);
        }

        /// <summary>The store's answer that this stand-in never gives: made here, in the tests alone.</summary>
        internal static void StoreAnswersPaid(string sku) { StoreAnswers("purchaseSucceededEvent", new Purchase(sku)); }

        /// <summary>
        /// Pulls the private static delegate for storeEvent off OpenIABEventManager and calls it
        /// directly. This runs every handler the wrapper subscribed. It throws if the field name is
        /// wrong or nothing is subscribed.
        /// </summary>
        private static void StoreAnswers<T>(string storeEvent, T answer)
        {
            var handlers = (Action<T>)typeof(OpenIABEventManager)
                .GetField(storeEvent, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            handlers(answer);
        }

        /// <summary>
        /// GOOGLE and AMAZON are expected to connect; NONE and WINDOWS still initialize but stay
        /// disconnected.
        /// </summary>
        [Theory]
        [InlineData("GOOGLE", true)]
        [InlineData("AMAZON", true)]
        [InlineData("NONE", false)]
        [InlineData("WINDOWS", false)]
        public void ControllerInitialisesAndConnectsForTheStoreType(string storeType, bool connects)
        {
            var wrapper = StartStore(storeType);

            Assert.True(wrapper.IsInitialized);
            Assert.Equal(storeType, wrapper.Settings.m_storeType.ToString());
            Assert.NotNull(wrapper.Settings.m_storeProducts.CurrentInApp);
            Assert.Equal(connects, wrapper.IsConnected);
            Assert.False(wrapper.IsWaitingResponse);
            // After the frame the controller has removed itself, leaving only the wrapper.
            Assert.Null(UnityEngine.Object.FindObjectOfType<OpenIABWrapperController>());
        }

        [Fact]
        public void ControllerUsesItsOwnSettingsWhenGlobalConstHasNone()
        {
            // The constant names something else, so the controller has to fall back to its own
            // m_settings. That field is set by reflection before the frame runs, which is when the
            // controller reads it.
            WriteConstants("Other", "Nothing");
            var settings = ScriptableObject.CreateInstance<OpenIABSettings>();
            settings.m_storeType = StoreType.SAMSUNG;
            var controller = new GameObject("Services").AddComponent<OpenIABWrapperController>();
            Set(controller, "m_settings", settings);
            EngineHost.Frame();

            Assert.Same(settings, OpenIABWrapper.Instance.Settings);
            Assert.True(OpenIABWrapper.Instance.IsConnected);
        }

        [Fact]
        public void ConnectIsRefusedWithoutNetwork()
        {
            // Network is cut before StartStore, so even the connect made during start-up fails. A
            // later Connect answers false once.
            Application.internetReachability = NetworkReachability.NotReachable;
            var wrapper = StartStore();

            Assert.True(wrapper.IsInitialized);
            Assert.False(wrapper.IsConnected);
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.Connect(r)));
        }

        [Fact]
        public void RequestProductsFillsTheProductsFromTheStore()
        {
            var wrapper = StartStore();
            HashSet<string> loaded = null;
            bool ok = false;
            // The callback gets a success flag and the names of the products that received store
            // data.
            wrapper.RequestProducts((result, names) => { ok = result; loaded = names; });

            Assert.True(ok);
            // Every product whose SKU is in the catalog, sorted. Unloaded is missing because
            // com.game.unl is not in the catalog.
            Assert.Equal(new[] { "Coins", "Extra", "Locked", "NoAds", "Pack" }, loaded.OrderBy(n => n));
            var pack = Product(wrapper, "Pack");
            Assert.Equal(("Big pack", "Everything", "$4.99"), (pack.Title, pack.Description, pack.Price));
            Assert.False(Product(wrapper, "Unloaded").IsLoaded);
            Assert.False(wrapper.IsWaitingResponse);
        }

        [Fact]
        public void RequestProductsFailsWhenTheStoreCannotAnswer()
        {
            var wrapper = StartStore();
            // Pointed at a missing file only after start-up, so connecting succeeds but the
            // product request fails. The finally block clears the path for the following tests.
            OpenIAB.CatalogPath = System.IO.Path.Combine(Scratch, "missing.json");
            try
            {
                Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.RequestProducts((ok, names) => r(ok))));
                Assert.False(wrapper.IsWaitingResponse);
                Assert.False(Product(wrapper, "Pack").IsLoaded);
            }
            finally { OpenIAB.CatalogPath = null; }
        }

        /// <summary>
        /// Missing has no product, Locked is unavailable, and Unloaded has no store data; all three
        /// are refused before the store is asked. NoAds reaches the store but gets no payment
        /// answer.
        /// </summary>
        [Theory]
        [InlineData("Missing")]
        [InlineData("Locked")]
        [InlineData("Unloaded")]
        [InlineData("NoAds")]
        public void PurchaseProductGivesFalseWithoutPayment(string alias)
        {
            var wrapper = StartStore();
            wrapper.RequestProducts();

            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.PurchaseProduct(alias, r)));
            Assert.False(wrapper.IsWaitingResponse);
            Assert.False(Product(wrapper, "NoAds").IsBought);
            // Only the NoAds case writes a log line naming its SKU, which shows it was the one
            // sent to the store.
            Assert.Equal(alias == "NoAds", Logs.Any(l => l.Contains("com.game.noads")));
        }

        [Fact]
        public void PurchaseProductGivesFalseBeforeProductsAreLoaded()
        {
            var wrapper = StartStore();

            // RequestProducts was never called, so NoAds is unloaded and the store is not asked.
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.PurchaseProduct("NoAds", r)));
            Assert.DoesNotContain(Logs, l => l.Contains("com.game.noads"));
        }

        [Fact]
        public void PaidPurchaseMarksBoughtUnlocksInsideAndConsumesConsumableTheStoreOwns()
        {
            var wrapper = StartStore();
            wrapper.RequestProducts();
            // The answers list receives "False" from the unanswered purchase and keeps listening
            // for the paid answer raised next.
            var results = Results<bool>(r => wrapper.PurchaseProduct("Pack", r));

            // Raising the success event for Pack's SKU makes the same callback fire again with
            // true.
            StoreAnswersPaid("com.game.pack");

            Assert.Equal(new[] { "False", "True" }, results);
            // Buying Pack unlocks NoAds through Pack's inside list, and Extra through NoAds' list.
            Assert.True(Product(wrapper, "Pack").IsBought);
            Assert.True(Product(wrapper, "NoAds").IsBought);
            Assert.True(Product(wrapper, "Extra").IsBought);
            Assert.False(wrapper.IsWaitingResponse);

            // The store stand-in owns nothing, so it refuses to consume a purchase paid here.
            StoreAnswersPaid("com.game.coins");
            Assert.Contains(Logs, l => l.Contains("Item not owned: com.game.coins"));
            Assert.False(wrapper.IsWaitingResponse);
            // Raising the consume success by hand produces the log line that names the SKU.
            StoreAnswers("consumePurchaseSucceededEvent", new Purchase("com.game.coins"));
            Assert.Contains(Logs, l => l.Contains("com.game.coins сброшен"));

            // A bought permanent product answers true at once, without the store.
            Logs.Clear();
            // NoAds is already bought and permanent, so the answer is true at once and nothing is
            // logged about payment.
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.PurchaseProduct("NoAds", r)));
            Assert.DoesNotContain(Logs, l => l.Contains("no payment"));

            HashSet<string> restored = null;
            // Restoring lists only the bought permanent products; Coins never stays bought.
            wrapper.RestorePurchases((ok, names) => restored = ok ? names : null);
            Assert.Equal(new[] { "Extra", "NoAds", "Pack" }, restored.OrderBy(n => n));
        }

        [Fact]
        public void AnOwnedBundleInTheInventoryUnlocksTheBundlesInside()
        {
            var wrapper = StartStore();

            // An inventory holding only Pack unlocks the same nested chain as a live purchase.
            StoreAnswers("queryInventorySucceededEvent", new Inventory(new SkuDetails[0], new[] { new Purchase("com.game.pack") }));

            Assert.True(Product(wrapper, "Pack").IsBought);
            Assert.True(Product(wrapper, "NoAds").IsBought);
            Assert.True(Product(wrapper, "Extra").IsBought);
        }

        [Fact]
        public void BillingNotSupportedLeavesNoHandlersBehindForTheNextConnect()
        {
            var wrapper = StartStore();

            // Billing not supported drops the connection. The single "True" from the next Connect
            // shows the callback fires once.
            StoreAnswers("billingNotSupportedEvent", "Billing unavailable");
            Assert.False(wrapper.IsConnected);
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.Connect(r)));
        }

        [Fact]
        public void DisconnectAndRelease()
        {
            var wrapper = StartStore();
            var settings = wrapper.Settings;

            // The first Disconnect succeeds and a second one answers false.
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.Disconnect(r)));
            Assert.False(wrapper.IsConnected);
            // Unity destroys components at the end of a frame, so the event manager is only gone
            // after this frame runs.
            EngineHost.Frame();
            Assert.Null(wrapper.GetComponent<OpenIABEventManager>());
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.Disconnect(r)));
            // While disconnected, product and restore requests answer false right away.
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.RequestProducts((ok, names) => r(ok))));
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.RestorePurchases((ok, names) => r(ok))));

            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.Connect(r)));
            // Release also clears initialization, so Connect is refused until Initialize runs
            // again.
            wrapper.Release();
            Assert.False(wrapper.IsInitialized);
            Assert.False(wrapper.IsConnected);
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.Connect(r)));

            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.Initialize(settings, r)));
            // A second Initialize on an initialized wrapper answers false.
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.Initialize(settings, r)));
        }
    }

    /// <summary>Google Play Games, from its controller in a scene.</summary>
    public class GooglePlayGamesTests : ServiceSceneTest
    {
        /// <summary>
        /// Settings hold two achievement aliases and one leaderboard alias. Calls name the alias,
        /// and the wrapper maps it to the id shown in logs.
        /// </summary>
        private GooglePlayGamesWrapper StartPlayGames()
        {
            WriteConstants("GooglePlayGamesSettings", "Services/PlayGames");
            WriteResource("Services/PlayGames.asset", "{\"$type\":\"Cyvatix.WebServices.GooglePlayGamesSettings\"," +
                "\"m_achievementAliases\":[{\"m_key\":\"first\",\"m_value\":\"ach_first\"},{\"m_key\":\"half\",\"m_value\":\"ach_half\"}]," +
                "\"m_leaderboardAliases\":[{\"m_key\":\"best\",\"m_value\":\"board_best\"}]}");
            new GameObject("Services").AddComponent<GooglePlayGamesWrapperController>();
            EngineHost.Frame();
            return GooglePlayGamesWrapper.Instance;
        }

        [Fact]
        public void ControllerInitialisesConnectsAndSignsIn()
        {
            var wrapper = StartPlayGames();

            Assert.True(wrapper.IsInitialized);
            Assert.Equal("ach_first", wrapper.Settings.m_achievementAliases[0].m_value);
            Assert.True(wrapper.IsConnected);
            // Connecting installs PlayGamesPlatform as Unity's active social platform, and
            // start-up also signs in.
            Assert.Same(PlayGamesPlatform.Instance, Social.Active);
            Assert.True(wrapper.IsAuthenticated);
            Assert.Equal(Environment.UserName, wrapper.UserName);
            Assert.Null(UnityEngine.Object.FindObjectOfType<GooglePlayGamesWrapperController>());
        }

        [Fact]
        public void AchievementsByAlias()
        {
            var wrapper = StartPlayGames();

            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.UnlockAchievement("first", r)));
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.UpdateAchievementProgress("half", 50f, r)));
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.ShowAchievements(r)));

            // One log line names both ids: the unlocked achievement at 100% and the updated one at
            // 50%.
            Assert.Contains(Logs, l => l.Contains("ach_first 100%") && l.Contains("ach_half 50%"));
        }

        [Fact]
        public void LeaderboardsByAlias()
        {
            var wrapper = StartPlayGames();

            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.ReportLeaderboardPoints("best", 120, r)));
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.ReportLeaderboardPoints("best", 80, r)));
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.ShowLeaderboard("best", r)));

            // At least one log line names the board id with the first score, 120.
            Assert.Contains(Logs, l => l.Contains("board_best") && l.Contains("120"));
        }

        /// <summary>
        /// Each case is refused: an unknown alias or a null alias, progress above 100, and a
        /// leaderboard report using the achievement alias "first". SignUp and LockAchievement are
        /// refused as well.
        /// </summary>
        [Theory]
        [InlineData("unlock", "missing")]
        [InlineData("progress", "missing")]
        [InlineData("progress", null)]
        [InlineData("progressOver", "half")]
        [InlineData("report", "missing")]
        [InlineData("report", "first")]
        [InlineData("show", "missing")]
        [InlineData("signUp", null)]
        [InlineData("lock", "first")]
        public void RefusedCallsGiveFalse(string call, string alias)
        {
            var wrapper = StartPlayGames();
            var results = Results<bool>(r =>
            {
                switch (call)
                {
                    case "unlock": wrapper.UnlockAchievement(alias, r); break;
                    case "progress": wrapper.UpdateAchievementProgress(alias, 10f, r); break;
                    case "progressOver": wrapper.UpdateAchievementProgress(alias, 100.5f, r); break;
                    case "report": wrapper.ReportLeaderboardPoints(alias, 5, r); break;
                    case "show": wrapper.ShowLeaderboard(alias, r); break;
                    case "signUp": wrapper.SignUp("user", "password", r); break;
                    case "lock": wrapper.LockAchievement(alias, r); break;
                }
            });

            Assert.Equal(new[] { "False" }, results);
            // No refused call opens a Play Games UI, judged by the absence of that log prefix.
            Assert.DoesNotContain(Logs, l => l.StartsWith("Log: Play Games UI"));
        }

        [Fact]
        public void SignOutThenDisconnect()
        {
            var wrapper = StartPlayGames();

            // After sign-out, achievement calls and a second SignOut answer false, and UserName
            // becomes empty.
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.SignOut(r)));
            Assert.False(wrapper.IsAuthenticated);
            Assert.Equal(string.Empty, wrapper.UserName);
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.UnlockAchievement("first", r)));
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.ShowAchievements(r)));
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.SignOut(r)));

            // Signing in again works while still connected. Disconnect then also drops
            // authentication and the active platform, and SignIn answers false.
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.SignIn(null, null, r)));
            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.Disconnect(r)));
            Assert.False(wrapper.IsConnected);
            Assert.False(wrapper.IsAuthenticated);
            Assert.IsNotType<PlayGamesPlatform>(Social.Active);
            Assert.Equal(new[] { "False" }, Results<bool>(r => wrapper.SignIn(null, null, r)));
        }

        [Fact]
        public void ConnectAfterDisconnectActivatesPlayGamesAgain()
        {
            var wrapper = StartPlayGames();
            // Disconnect without a callback; the test below only checks that Connect restores the
            // active platform.
            wrapper.Disconnect();

            Assert.Equal(new[] { "True" }, Results<bool>(r => wrapper.Connect(r)));
            Assert.True(wrapper.IsConnected);
            Assert.Same(PlayGamesPlatform.Instance, Social.Active);
        }
    }
}
