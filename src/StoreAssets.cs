/*
 * Store catalog passed to SoomlaStore.Initialize. It holds a single lifetime good, "unlock",
 * bought through the market, and no currencies, packs or categories.
 */
using Soomla.Store;

public class StoreAssets : IStoreAssets
{

	/// <summary>
	/// "unlock" is the item id that every balance check and BuyItem call elsewhere uses.
	/// </summary>
	public static VirtualGood UNLOCK_ALL = new LifetimeVG("Unlock all","Unlocks all the levels","unlock",  new PurchaseWithMarket ("unlock", 2.99));


	public int GetVersion ()
	{
		return 0;
	}

	public VirtualCurrency[] GetCurrencies ()
	{
		return new VirtualCurrency[]{};
	}

	public VirtualGood[] GetGoods ()
	{
		return new VirtualGood[]{ UNLOCK_ALL};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks ()
	{
		return new VirtualCurrencyPack[]{};
	}

	public VirtualCategory[] GetCategories ()
	{
		return new VirtualCategory[]{};
	}
}
