// Stand-in for the OpenIAB plugin (OnePF.OpenIABEventManager): the component that carries the
// billing service's answers to the game as static events. Only the stand-in's billing service
// (OnePF.OpenIAB) raises them; EngineHost.Reset unhooks every handler.
using System;
using UnityEngine;

namespace OnePF
{
    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        /// <summary>
        /// Nothing in this stub raises this event or the consume-success and restore events below,
        /// so their handlers never run here; the OpenIAB plugin raises them after a successful
        /// purchase, consume or restore.
        /// </summary>
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action restoreSucceededEvent;
        public static event Action<string> restoreFailedEvent;
        public static event Action<string> transactionRestoredEvent;

        static OpenIABEventManager() { EngineHost.ResetHandlers += Unhook; }

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void BillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
        internal static void QueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
        internal static void QueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
        internal static void PurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
        internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }

        private static void Unhook()
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
            restoreSucceededEvent = null;
            restoreFailedEvent = null;
            transactionRestoredEvent = null;
        }
    }
}
