// Plugin stand-in: the app store's billing behind Soomla market purchases (answers unpaid: cancelled, unless a test pays).
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class AppStore
    {
        // Set only by tests: while true, a market purchase is paid and its item granted.
        public static bool TestPays;

        // Answers on the next frame, as the store's purchase dialog would.
        internal static void Purchase(PurchasableVirtualItem pvi, string payload)
        {
            NativeBridge.Later(delegate
            {
                if (!TestPays)
                {
                    Debug.Log("App store: purchase of " + pvi.ItemId + " cancelled (unpaid)");
                    if (StoreEvents.OnMarketPurchaseCancelled != null)
                    {
                        StoreEvents.OnMarketPurchaseCancelled(pvi);
                    }
                    return;
                }
                Debug.Log("App store: purchase of " + pvi.ItemId + " paid (test)");
                if (StoreEvents.OnMarketPurchase != null)
                {
                    StoreEvents.OnMarketPurchase(pvi, payload, new Dictionary<string, string>());
                }
                StoreInventory.Give(pvi, 1);
                if (StoreEvents.OnItemPurchased != null)
                {
                    StoreEvents.OnItemPurchased(pvi, payload);
                }
            });
        }
    }
}
