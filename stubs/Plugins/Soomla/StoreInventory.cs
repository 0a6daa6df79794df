// Plugin stand-in: Soomla.Store.StoreInventory (balances, purchases priced in virtual items, upgrade chains; raises StoreEvents).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        /// <summary>
        /// For an unknown id this stub logs an error and returns 0, while Soomla throws
        /// VirtualItemNotFoundException.
        /// </summary>
        public static int GetItemBalance(string itemId)
        {
            VirtualItem item = Find(itemId);
            if (item == null || item is VirtualCurrencyPack)
            {
                return 0;
            }
            UpgradeVG up = item as UpgradeVG;
            if (up != null)
            {
                return Level(up.GoodItemId) > IndexOf(up) ? 1 : 0;
            }
            return Balance(itemId);
        }

        /// <summary>
        /// For an unknown id this stub logs an error and gives nothing, while Soomla throws
        /// VirtualItemNotFoundException.
        /// </summary>
        public static void GiveItem(string itemId, int amount)
        {
            VirtualItem item = Find(itemId);
            if (item != null)
            {
                Give(item, amount);
            }
        }

        /// <summary>
        /// For an unknown id this stub logs an error and takes nothing, while Soomla throws
        /// VirtualItemNotFoundException.
        /// </summary>
        public static void TakeItem(string itemId, int amount)
        {
            VirtualItem item = Find(itemId);
            if (item != null)
            {
                Take(item, amount);
            }
        }

        // A real-money item is always affordable here: the app store decides.
        public static bool CanAfford(string itemId)
        {
            PurchasableVirtualItem pvi = Find(itemId) as PurchasableVirtualItem;
            if (pvi == null)
            {
                return false;
            }
            PurchaseWithVirtualItem price = pvi.PurchaseType as PurchaseWithVirtualItem;
            return price == null || GetItemBalance(price.TargetItemId) >= price.Amount;
        }

        // Throws InsufficientFundsException when the price in a virtual item is not covered.
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem pvi = Find(itemId) as PurchasableVirtualItem;
            // For an unknown id this stub logs an error and raises OnUnexpectedStoreError(0),
            // while Soomla throws VirtualItemNotFoundException.
            if (pvi == null)
            {
                Debug.LogError("Soomla: " + itemId + " cannot be bought");
                UnexpectedError();
                return;
            }
            Buy(pvi);
        }

        // Buys the good's next upgrade; throws InsufficientFundsException when its price is not covered.
        public static void UpgradeGood(string goodItemId)
        {
            if (!(Find(goodItemId) is VirtualGood))
            {
                UnexpectedError();
                return;
            }
            UpgradeVG next = NextUpgrade(goodItemId);
            if (next == null)
            {
                Debug.LogWarning("Soomla: " + goodItemId + " has no further upgrade");
                return;
            }
            Buy(next);
        }

        // Gives the good's next upgrade without payment and returns it (null at the top of the chain).
        public static PurchasableVirtualItem GiveUpgradeGood(string goodItemId)
        {
            if (!(Find(goodItemId) is VirtualGood))
            {
                return null;
            }
            UpgradeVG next = NextUpgrade(goodItemId);
            if (next == null)
            {
                Debug.LogWarning("Soomla: " + goodItemId + " has no further upgrade");
                return null;
            }
            Give(next, 1);
            return next;
        }

        public static int GetGoodUpgradeLevel(string goodItemId)
        {
            return Find(goodItemId) is VirtualGood ? Level(goodItemId) : 0;
        }

        // The item id of the good's next upgrade; empty at the top of the chain or when it has none.
        public static string GetGoodNextUpgrade(string goodItemId)
        {
            UpgradeVG next = Find(goodItemId) is VirtualGood ? NextUpgrade(goodItemId) : null;
            return next == null ? "" : next.ItemId;
        }

        private static void Buy(PurchasableVirtualItem pvi)
        {
            UpgradeVG up = pvi as UpgradeVG;
            if (up != null ? NextUpgrade(up.GoodItemId) != up : pvi is LifetimeVG && Balance(pvi.ItemId) > 0)
            {
                Debug.LogWarning("Soomla: " + pvi.ItemId + " cannot be bought (owned, or not the next upgrade)");
                return;
            }
            if (pvi.PurchaseType == null)
            {
                Debug.LogError("Soomla: " + pvi.ItemId + " has no price");
                UnexpectedError();
                return;
            }
            if (StoreEvents.OnItemPurchaseStarted != null)
            {
                StoreEvents.OnItemPurchaseStarted(pvi);
            }
            PurchaseWithVirtualItem price = pvi.PurchaseType as PurchaseWithVirtualItem;
            if (price == null)
            {
                // A real-money item goes to AppStore, which answers on the next frame and is
                // cancelled unless a test pays, while Soomla opens the platform's billing flow and
                // the purchase events follow from the store's answer.
                AppStore.Purchase(pvi, "");
                return;
            }
            VirtualItem target = Find(price.TargetItemId);
            if (target == null)
            {
                UnexpectedError();
                return;
            }
            if (GetItemBalance(price.TargetItemId) < price.Amount)
            {
                throw new InsufficientFundsException(price.TargetItemId);
            }
            Take(target, price.Amount);
            Give(pvi, 1);
            if (StoreEvents.OnItemPurchased != null)
            {
                StoreEvents.OnItemPurchased(pvi, "");
            }
        }

        internal static void Give(VirtualItem item, int amount)
        {
            VirtualCurrencyPack pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
                return;
            }
            UpgradeVG up = item as UpgradeVG;
            if (up != null)
            {
                SetLevel(up.GoodItemId, IndexOf(up) + 1, up);
                return;
            }
            int balance = Balance(item.ItemId);
            int now = Math.Max(0, balance + amount);
            if (item is LifetimeVG)
            {
                now = Math.Min(1, now);
            }
            SetBalance(item, now, now - balance);
        }

        private static void Take(VirtualItem item, int amount)
        {
            VirtualCurrencyPack pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                TakeItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
                return;
            }
            UpgradeVG up = item as UpgradeVG;
            if (up != null)
            {
                int index = IndexOf(up);
                if (Level(up.GoodItemId) == index + 1)
                {
                    SetLevel(up.GoodItemId, index, index > 0 ? SoomlaStore.Upgrades[up.GoodItemId][index - 1] : null);
                }
                return;
            }
            int balance = Balance(item.ItemId);
            int now = Math.Max(0, balance - amount);
            SetBalance(item, now, now - balance);
        }

        private static void SetBalance(VirtualItem item, int balance, int added)
        {
            SoomlaStore.Balances[item.ItemId] = balance;
            SoomlaStore.Save();
            VirtualCurrency currency = item as VirtualCurrency;
            VirtualGood good = item as VirtualGood;
            if (currency != null && StoreEvents.OnCurrencyBalanceChanged != null)
            {
                StoreEvents.OnCurrencyBalanceChanged(currency, balance, added);
            }
            else if (good != null && StoreEvents.OnGoodBalanceChanged != null)
            {
                StoreEvents.OnGoodBalanceChanged(good, balance, added);
            }
        }

        private static void SetLevel(string goodItemId, int level, UpgradeVG current)
        {
            SoomlaStore.UpgradeLevels[goodItemId] = level;
            SoomlaStore.Save();
            VirtualGood good = Find(goodItemId) as VirtualGood;
            if (good != null && StoreEvents.OnGoodUpgrade != null)
            {
                StoreEvents.OnGoodUpgrade(good, current);
            }
        }

        private static VirtualItem Find(string itemId)
        {
            VirtualItem item;
            if (itemId != null && SoomlaStore.Items.TryGetValue(itemId, out item))
            {
                return item;
            }
            Debug.LogError("Soomla: unknown item id " + itemId + (SoomlaStore.Initialized ? "" : " (store not initialized)"));
            return null;
        }

        private static int Balance(string itemId)
        {
            int balance;
            return SoomlaStore.Balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        private static int Level(string goodItemId)
        {
            int level;
            return SoomlaStore.UpgradeLevels.TryGetValue(goodItemId, out level) ? level : 0;
        }

        private static int IndexOf(UpgradeVG up)
        {
            return SoomlaStore.Upgrades[up.GoodItemId].IndexOf(up);
        }

        private static UpgradeVG NextUpgrade(string goodItemId)
        {
            List<UpgradeVG> chain;
            if (!SoomlaStore.Upgrades.TryGetValue(goodItemId, out chain))
            {
                return null;
            }
            int level = Level(goodItemId);
            return level < chain.Count ? chain[level] : null;
        }

        private static void UnexpectedError()
        {
            if (StoreEvents.OnUnexpectedStoreError != null)
            {
                StoreEvents.OnUnexpectedStoreError(0);
            }
        }
    }
}
