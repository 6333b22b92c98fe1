// Stand-in for the OpenIAB plugin (OnePF.OpenIAB, OpenIAB_Android): a billing service that never
// takes payment. init connects when the options name a known store; queryInventory answers the
// SKUs asked for from a catalog file (a JSON array of {"sku","title","description","price"}) at
// CatalogPath, which the host sets (by default OpenIABCatalog.json in the Resources folder); the
// user owns nothing; purchaseProduct always fails as unpaid, and consumeProduct fails as for an
// item not owned. Answers come at once through OpenIABEventManager's events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace OnePF
{
    /// <summary>The store names of the Android stores.</summary>
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_AMAZON = "com.amazon.apps";
        public const string STORE_SAMSUNG = "com.samsung.apps";
        public const string STORE_NOKIA = "com.nokia.nstore";
        public const string STORE_YANDEX = "com.yandex.store";
        public const string STORE_APPLAND = "Appland";
        public const string STORE_APTOIDE = "cm.aptoide.pt";
        public const string STORE_SLIDEME = "SlideME";
        public const string STORE_SKUBIT = "com.skubit.android";
        public const string STORE_SKUBIT_TEST = "com.skubit.android.testnet";

        internal static readonly string[] All = { STORE_GOOGLE, STORE_AMAZON, STORE_SAMSUNG, STORE_NOKIA, STORE_YANDEX,
            STORE_APPLAND, STORE_APTOIDE, STORE_SLIDEME, STORE_SKUBIT, STORE_SKUBIT_TEST };
    }

    public static class OpenIAB
    {
        /// <summary>The store the service is connected to; null while not connected.</summary>
        private static string s_store;

        static OpenIAB() { EngineHost.ResetHandlers += () => s_store = null; }

        /// <summary>The catalog file; null means OpenIABCatalog.json in EngineHost.ResourcesRoot.</summary>
        public static string CatalogPath { get; set; }

        public static void init(Options options)
        {
            s_store = options == null || options.availableStoreNames == null ? null
                : options.availableStoreNames.FirstOrDefault(name => OpenIAB_Android.All.Contains(name));
            if (s_store == null)
            {
                OpenIABEventManager.BillingNotSupported("No known store among the available store names.");
                return;
            }
            Debug.Log("OpenIAB: connected to " + s_store + ".");
            OpenIABEventManager.BillingSupported();
        }

        public static void unbindService()
        {
            s_store = null;
        }

        public static void queryInventory(string[] skus)
        {
            if (s_store == null)
            {
                OpenIABEventManager.QueryInventoryFailed("Billing service is not connected.");
                return;
            }
            List<SkuDetails> catalog;
            try
            {
                catalog = ReadCatalog();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is Newtonsoft.Json.JsonException || e is InvalidCastException)
            {
                OpenIABEventManager.QueryInventoryFailed("Catalog not readable: " + e.Message);
                return;
            }
            var asked = new HashSet<string>(skus ?? new string[0]);
            OpenIABEventManager.QueryInventorySucceeded(new Inventory(catalog.Where(d => asked.Contains(d.Sku)), new Purchase[0]));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (s_store == null)
            {
                OpenIABEventManager.PurchaseFailed(-1, "Billing service is not connected.");
                return;
            }
            Debug.Log("OpenIAB: purchase of " + sku + " asked; no payment is taken here.");
            OpenIABEventManager.PurchaseFailed(1, "Payment not made for " + sku + ".");
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (s_store == null || purchase == null)
            {
                OpenIABEventManager.ConsumePurchaseFailed(purchase == null ? "No purchase to consume." : "Billing service is not connected.");
                return;
            }
            OpenIABEventManager.ConsumePurchaseFailed("Item not owned: " + purchase.Sku + ".");
        }

        private static List<SkuDetails> ReadCatalog()
        {
            string path = CatalogPath ?? Path.Combine(EngineHost.ResourcesRoot, "OpenIABCatalog.json");
            return JArray.Parse(File.ReadAllText(path))
                .Select(item => new SkuDetails((string)item["sku"], (string)item["title"], (string)item["description"], (string)item["price"]))
                .ToList();
        }
    }
}
