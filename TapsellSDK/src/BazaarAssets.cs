/*
 * Builds the Soomla store catalog from StoreManager.Instance.ProductsArr. Every product with a
 * non-empty BazaarId becomes a market-purchasable item: consumables become currency packs and the
 * rest become lifetime goods, while currencies and categories stay empty. Each getter rebuilds its
 * array on every call with two passes, first counting the matches to size the array and then
 * filling it. StoreManager.Instance and its ProductsArr must therefore be set before Soomla
 * queries these methods. The version number comes from PortalManager.
 */
using Soomla.Store;

public class BazaarAssets : IStoreAssets
{
    /// <summary>
    /// Hold the arrays from the latest build of each kind and are replaced on every call.
    /// </summary>
    private VirtualCurrencyPack[] _consumablePacks;
    private VirtualGood[] _nonConsumablePacks;

    public int GetVersion()
    {
        return PortalManager.Instance.BundleVersionCode;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[0];
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[0];
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        // Both loops apply the same filter, so the count equals the number of writes and currInd
        // ends at the array length; for example, products [consumable with id, consumable with
        // empty id, non-consumable with id] yield one pack here.
        int numberOfBazaarConsumableProducts = 0;
        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId) && StoreManager.Instance.ProductsArr[i].IsConsumable)
                numberOfBazaarConsumableProducts++;
        }

        _consumablePacks = new VirtualCurrencyPack[numberOfBazaarConsumableProducts];
        int currInd = 0;

        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId) && StoreManager.Instance.ProductsArr[i].IsConsumable)
            {
                // The Soomla item id and the market product id are both the BazaarId, and the pack
                // grants 0 of an empty currency id, matching GetCurrencies returning none.
                _consumablePacks[currInd++] = new VirtualCurrencyPack
                (
                    string.Empty,                                      // name
                    string.Empty,                                      // description
                    StoreManager.Instance.ProductsArr[i].BazaarId,        // item id
                    0,                                                     // number of currencies in the pack
                    string.Empty,                                      // currency itemId
                    new PurchaseWithMarket(StoreManager.Instance.ProductsArr[i].BazaarId, 0)     // purchase type and info
                );
            }
        }

        return _consumablePacks;
    }

    public VirtualGood[] GetGoods()
    {
        int numberOfBazaarNonConsumableProducts = 0;
        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId) && !StoreManager.Instance.ProductsArr[i].IsConsumable)
                numberOfBazaarNonConsumableProducts++;
        }

        _nonConsumablePacks = new VirtualGood[numberOfBazaarNonConsumableProducts];
        int currInd = 0;

        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId) && !StoreManager.Instance.ProductsArr[i].IsConsumable)
            {
                // The filter is the inverse of GetCurrencyPacks on IsConsumable, and the
                // MarketItem is flagged NONCONSUMABLE so the market treats it as a one-time
                // purchase.
                _nonConsumablePacks[currInd++] = new LifetimeVG
                (

                    string.Empty,                                      // name
                    string.Empty,                                      // description
                    StoreManager.Instance.ProductsArr[i].BazaarId,        // item id
                    new PurchaseWithMarket(new MarketItem(StoreManager.Instance.ProductsArr[i].BazaarId, MarketItem.Consumable.NONCONSUMABLE, 0)));          // the marketplace item
            }
        }

        return _nonConsumablePacks;
    }
}
