// Stand-in for the Soomla store plug-in (billing; not rebuilt). It answers unpaid: a purchase is cancelled and a
// restore finds nothing. Only a test's own call to StoreInventory.GiveItem may put a product in the inventory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
    }

    public class VirtualGood
    {
        public string Name;
        public string ItemId;
        public VirtualGood(string name, string itemId) { Name = name; ItemId = itemId; }
    }

    public static class StoreEvents
    {
        public static event Action<VirtualGood> OnMarketPurchase;
        public static event Action<VirtualGood> OnMarketPurchaseCancelled;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void Cancelled(VirtualGood good) { if (OnMarketPurchaseCancelled != null) OnMarketPurchaseCancelled(good); }
        internal static void Restored(bool success) { if (OnRestoreTransactionsFinished != null) OnRestoreTransactionsFinished(success); }

        internal static void Reset()
        {
            OnMarketPurchase = OnMarketPurchaseCancelled = null;
            OnRestoreTransactionsFinished = null;
            StoreInventory.s_Balances.Clear();
        }
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets s_Assets;

        public static void Initialize(IStoreAssets assets) { s_Assets = assets; }

        public static void RestoreTransactions()
        {
            Host.Later(() => StoreEvents.Restored(true));
        }
    }

    public static class StoreInventory
    {
        internal static readonly Dictionary<string, int> s_Balances = new Dictionary<string, int>();

        public static void BuyItem(string itemId)
        {
            // An id with no matching good gives null here, where Soomla throws
            // VirtualItemNotFoundException.
            VirtualGood good = Array.Find(SoomlaStore.s_Assets.GetGoods(), g => g.ItemId == itemId);
            Host.Later(() => StoreEvents.Cancelled(good));
        }

        public static int GetItemBalance(string itemId)
        {
            int n;
            // An unknown id gives 0 in this stub, unlike Soomla, which throws.
            return s_Balances.TryGetValue(itemId, out n) ? n : 0;
        }

        public static void GiveItem(string itemId, int amount)
        {
            s_Balances[itemId] = GetItemBalance(itemId) + amount;
        }
    }
}
