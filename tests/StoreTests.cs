/*
 * Drives purchases from the menus and from StoreManager against the test market, where a purchase
 * reports "not paid" unless SoomlaStore.AnswerPaidForTest is called before it. Each purchase
 * writes a line with the market product id and with the item id as payload. The tests check that
 * only paid purchases change ShopManager's unlock flags and coins, and that menus and dialogs
 * follow. They also check how BazaarAssets turns the product list into market goods.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    [Fact]
    public void PurchasesTappedInTheGameReachBazaarAndUnpaidOnesChangeNothing()
    {
        Play.Start();
        // Tapping locked level 4 with no coins offers a Bazaar purchase.
        Play.Do("MainPanel OnPlayClick", "Level4 OnLevelBtnClick 4");
        Assert.Equal(Says.NoCoinGoBazaar, Play.Dialog);
        // Accepting that offer, then the all-levels button, locked dialog 4 and the
        // buy-all-dialogs button each start one purchase, giving the four lines in that order.
        Play.Do("OkBtn OnPositiveButtonClick", "LevelSelectorPanel OnAllLevelsBtnClick", "LevelSelectorPanel OnBackClick",
            "MainPanel OnDialogsBtnClick", "DialogBtn(Clone)#4 OnClick", "BuyBtn OnBuyAllDialogsClick");
        Assert.Equal(new[] { "level4", "newall", "alldialogs", "alldialogs" }.Select(item => "[bazaar] purchase of bazaar_" + item + " (payload " + item + "): not paid"),
            Play.Output.Split('\n').Where(line => line.StartsWith("[bazaar] purchase")));
        Assert.False(ShopManager.Instance.IsLevelUnlocked(4));
        Assert.False(ShopManager.Instance.IsNewAllLevelPurchased || ShopManager.Instance.IsDialogsPurchased);
        Assert.Equal(0, ShopManager.Instance.CoinCount);
        // None was paid, so nothing unlocks, no coins arrive, dialog 4 stays silent and no dialog
        // is left open, while dialog 0 still plays.
        Assert.DoesNotContain("[audio] dialog4", Play.Output);
        Assert.Null(Play.Dialog);
        Play.Do("DialogBtn(Clone)#0 OnClick");
        Assert.EndsWith("[audio] dialog0\n", Play.Output);
    }

    [Fact]
    public void APaidPurchaseUnlocksItsItemUpdatesTheMenuAndSaysSo()
    {
        Play.Start();
        Play.Do("MainPanel OnPlayClick", "Level4 OnLevelBtnClick 4");
        // Marks the purchase as paid; the level then unlocks, its price label hides, a purchase
        // sound plays and a completion dialog opens.
        SoomlaStore.AnswerPaidForTest();
        Play.Do("OkBtn OnPositiveButtonClick");
        Assert.Equal(Says.PurchaseCompleted, Play.Dialog);
        Assert.True(ShopManager.Instance.IsLevelUnlocked(4));
        Assert.False(Play.Shown("Price#4"));
        Assert.Contains("[audio] purchase", Play.Output);

        Play.Do("OkBtn OnPositiveButtonClick", "LevelSelectorPanel OnBackClick", "MainPanel OnDialogsBtnClick");
        SoomlaStore.AnswerPaidForTest();
        Play.Do("BuyBtn OnBuyAllDialogsClick", "OkBtn OnPositiveButtonClick");
        Assert.False(Play.Shown("BuyBtn"));
        // Buying all dialogs hides the buy button, shows dialog 5 in white, and lets it play.
        Assert.Equal(Color.white, Play.Find("DialogBtn(Clone)#5").GetComponent<Image>().color);
        Play.Do("DialogBtn(Clone)#5 OnClick");
        Assert.EndsWith("[audio] dialog5\n", Play.Output);
    }

    [Fact]
    public void EachPaidItemUnlocksWhatItSells()
    {
        Play.Start();
        var shop = ShopManager.Instance;
        SoomlaStore.AnswerPaidForTest();
        StoreManager.Instance.PurchaseItem("all");
        // "all" unlocks levels 0 to 4 only and "newall" unlocks every level. The coin package adds
        // 1000 to the starting 0 coins and updates the menu text, and each purchase sets its own
        // flag.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, Scenes.NumberOfLevels).Where(shop.IsLevelUnlocked));
        SoomlaStore.AnswerPaidForTest();
        StoreManager.Instance.PurchaseItem("newall");
        Assert.All(Enumerable.Range(0, Scenes.NumberOfLevels), level => Assert.True(shop.IsLevelUnlocked(level)));
        SoomlaStore.AnswerPaidForTest();
        StoreManager.Instance.PurchaseItem("coinpackage");
        Assert.Equal(1000, shop.CoinCount);
        Assert.Equal("1000", Play.Text("CoinCount"));
        Assert.True(shop.IsAllLevelPurchased && shop.IsNewAllLevelPurchased && shop.IsCoinPackagePurchased);
    }

    [Fact]
    public void StoreManagerReportsAPurchaseARestoredItemAndAFinishedRestore()
    {
        Play.Start();
        var reported = new List<(PurchaseState, string)>();
        // Collects each purchase event: the paid purchase, then during restore the restored item
        // and a finishing event with an empty item id.
        StoreManager.PurchaseFinishedEvent listener = (state, item) => reported.Add((state, item));
        StoreManager.OnPurchaseFinishedEvent += listener;
        try
        {
            SoomlaStore.AnswerPaidForTest();
            StoreManager.Instance.PurchaseItem("alldialogs");
            Play.Do("OkBtn OnPositiveButtonClick");
            // Clearing the flag shows that restoring sets it again, and a restore opens no dialog.
            ShopManager.Instance.IsDialogsPurchased = false;
            SoomlaStore.RestoreTransactions();
            Assert.Equal(new[] { (PurchaseState.Succeed, "alldialogs"), (PurchaseState.Restored, "alldialogs"), (PurchaseState.RestoreSuccessful, "") }, reported);
            Assert.True(ShopManager.Instance.IsDialogsPurchased);
            Assert.Null(Play.Dialog);
        }
        finally { StoreManager.OnPurchaseFinishedEvent -= listener; }

        // After the first product's market id is changed, buying level1 logs that id as unknown
        // without throwing.
        StoreManager.Instance.ProductsArr[0].BazaarId = "bazaar_unknown";
        StoreManager.Instance.PurchaseItem("level1");
        Assert.EndsWith("[bazaar] no product bazaar_unknown\n", Play.Output);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BazaarAssetsMakesConsumablesPacksAndTheRestLifetimeGoodsLeavingOutItemsWithoutABazaarId()
    {
        Play.Start();
        // Consumable items become currency packs, and every other item with a Bazaar id becomes a
        // non-consumable lifetime good, in array order. The Apple-only item has no Bazaar id and
        // is left out.
        StoreManager.Instance.ProductsArr = new[]
        {
            new ProductData { ItemId = "coins", BazaarId = "bazaar_coins", IsConsumable = true },
            new ProductData { ItemId = "level1", BazaarId = "bazaar_level1" },
            new ProductData { ItemId = "apple-only", AppleId = "apple" },
            new ProductData { ItemId = "level2", BazaarId = "bazaar_level2" },
        };
        var assets = new BazaarAssets();
        Assert.Equal(new[] { "bazaar_coins" }, assets.GetCurrencyPacks().Select(p => p.PurchaseType.MarketItem.ProductId));
        var goods = assets.GetGoods();
        Assert.Equal(new[] { "bazaar_level1", "bazaar_level2" }, goods.Select(g => g.ItemId));
        Assert.All(goods, g => Assert.IsType<LifetimeVG>(g));
        Assert.All(goods, g => Assert.Equal(MarketItem.Consumable.NONCONSUMABLE, g.PurchaseType.MarketItem.consumable));
        Assert.Equal(100, assets.GetVersion());
    }
}
