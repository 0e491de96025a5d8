// Stand-in for the Soomla store plug-in with its Bazaar billing (Soomla, Soomla.Store): the billing
// service is not rebuilt. Initialize keeps the store's items by their market product id; a purchase
// of an unknown product id ends in OnUnexpectedErrorInStore, and a known one is answered unpaid
// (OnMarketPurchaseCancelled). No setting makes it answer paid: only a test's own call can
// (AnswerPaidForTest), and only what was paid so can be brought back by RestoreTransactions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
    public class CoreEvents : MonoBehaviour { }
}

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualCategory[] GetCategories();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualGood[] GetGoods();
    }

    public class VirtualCurrency { }

    public class VirtualCategory { }

    public class MarketItem
    {
        public enum Consumable { NONCONSUMABLE, CONSUMABLE }

        public string ProductId;
        public Consumable consumable;
        public double Price;

        public MarketItem(string productId, Consumable consumable, double price)
        {
            ProductId = productId;
            this.consumable = consumable;
            Price = price;
        }
    }

    public class PurchaseWithMarket
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price) : this(new MarketItem(productId, MarketItem.Consumable.CONSUMABLE, price)) { }
        public PurchaseWithMarket(MarketItem marketItem) { MarketItem = marketItem; }
    }

    public abstract class PurchasableVirtualItem
    {
        public string Name, Description, ItemId;
        public PurchaseWithMarket PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseWithMarket purchaseType)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class StoreEvents : MonoBehaviour
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<string> OnUnexpectedErrorInStore = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action OnRestoreTransactionsStarted = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
    }

    public static class SoomlaStore
    {
        static readonly Dictionary<string, PurchasableVirtualItem> items = new Dictionary<string, PurchasableVirtualItem>();
        static readonly Dictionary<string, string> owned = new Dictionary<string, string>();
        static bool paid;

        public static void Initialize(IStoreAssets assets)
        {
            items.Clear();
            var all = new List<PurchasableVirtualItem>(assets.GetCurrencyPacks());
            all.AddRange(assets.GetGoods());
            foreach (var item in all) items[item.PurchaseType.MarketItem.ProductId] = item;
            EngineHost.Print("[bazaar] store version " + assets.GetVersion() + " with " + items.Count + " products");
        }

        /// <summary>
        /// Answers within this call and opens no billing screen, where the real store answers
        /// later, after the market's own purchase flow.
        /// </summary>
        public static void BuyMarketItem(string productId, string payload)
        {
            PurchasableVirtualItem item;
            if (productId == null || !items.TryGetValue(productId, out item))
            {
                EngineHost.Print("[bazaar] no product " + productId);
                StoreEvents.OnUnexpectedErrorInStore("no product " + productId);
                return;
            }
            if (!paid)
            {
                EngineHost.Print("[bazaar] purchase of " + productId + " (payload " + payload + "): not paid");
                StoreEvents.OnMarketPurchaseCancelled(item);
                return;
            }
            paid = false;
            EngineHost.Print("[bazaar] purchase of " + productId + " (payload " + payload + "): paid");
            if (item.PurchaseType.MarketItem.consumable == MarketItem.Consumable.NONCONSUMABLE) owned[productId] = payload;
            // The extra dictionary is always empty here; the real store fills it with the market's
            // details of the purchase.
            StoreEvents.OnMarketPurchase(item, payload, new Dictionary<string, string>());
        }

        /// <summary>For tests only: the next purchase is answered paid.</summary>
        internal static void AnswerPaidForTest() { paid = true; }

        /// <summary>Brings back every lifetime item paid for, each with its payload.</summary>
        internal static void RestoreTransactions()
        {
            StoreEvents.OnRestoreTransactionsStarted();
            foreach (var pair in owned) StoreEvents.OnMarketPurchase(items[pair.Key], pair.Value, new Dictionary<string, string>());
            // Always reports success; the real store passes false when the market's restore fails.
            StoreEvents.OnRestoreTransactionsFinished(true);
        }

        internal static void Reset()
        {
            items.Clear();
            owned.Clear();
            paid = false;
            StoreEvents.OnMarketPurchase = delegate { };
            StoreEvents.OnUnexpectedErrorInStore = delegate { };
            StoreEvents.OnMarketPurchaseCancelled = delegate { };
            StoreEvents.OnRestoreTransactionsStarted = delegate { };
            StoreEvents.OnRestoreTransactionsFinished = delegate { };
        }
    }
}
