using Soomla.Store;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class defines our game's economy, which includes virtual goods, virtual
/// currencies, recoverable virtual packs, recoverable virtual categories and non-consumbale items
/// (also known as upgrades) we create our asset by extending IStoreAssets.
/// </summary>
public class AirShipStoneAssets : IStoreAssets  {

	/// <summary>
	/// see parent.
	/// </summary>
	public int GetVersion() {
		// Soomla compares this version to decide whether stored asset metadata must be rebuilt, so
		// raise it whenever the assets below change.
		return 0;
	}

	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{STONE_CURRENCY};
	}

	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{};
	}

	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
        // Pack order here is the order Soomla lists them in.
        return new VirtualCurrencyPack[] { STONE_1_PACK, STONE_6_PACK, STONE_12_PACK, STONE_30_PACK, STONE_60_PACK };
	}

	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{GENERAL_CATEGORY};
	}

    public ShopItems shop_items;

	/** Static Final Members **/

	public const string STONE_CURRENCY_ITEM_ID        = "coin";
	/// <summary>
	/// Constant names and amounts differ. For example, STONE_6 is "coin_3" and gives 3 coins, and
	/// STONE_12 is "coin_5" and gives 6 coins. The store product ids are the values, not the names.
	/// </summary>
	public const string STONE_1_PACK_PRODUCT_ID       = "coin_1";
	public const string STONE_6_PACK_PRODUCT_ID     = "coin_3";
	public const string STONE_12_PACK_PRODUCT_ID       = "coin_5";
	public const string STONE_30_PACK_PRODUCT_ID       = "coin_10";
	public const string STONE_60_PACK_PRODUCT_ID       = "coin_20";
    
    public const string STONE_1_ITEM_ID = "coin_1";
    public const string STONE_6_ITEM_ID = "coin_3";
    public const string STONE_12_ITEM_ID = "coin_5";
    public const string STONE_30_ITEM_ID = "coin_10";
    public const string STONE_60_ITEM_ID = "coin_20";

	/** Virtual Currencies **/

	public static VirtualCurrency STONE_CURRENCY = new VirtualCurrency(
		"coin",                               // Name
        string.Empty,                       // Description
		"coin"                                // Item ID 
		);

	/** Virtual Currency Packs **/

	public static VirtualCurrencyPack STONE_1_PACK = new VirtualCurrencyPack(
		"coin",                               // Name
		"Buy 1 airship stone",                      // Description
		"coin_1",                        // Item ID
		1,                                          // Number of currencies in the pack
		"coin",                               // ID of the currency associated with this pack
		new PurchaseWithMarket("coin_1", 100)); // Purchase with the platform market

	/// <summary>
	/// PurchaseWithMarket's product id must match the store product id exactly; the second argument
	/// is the price.
	/// </summary>
	public static VirtualCurrencyPack STONE_6_PACK = new VirtualCurrencyPack(
		"coin",                               // Name
		"Buy 3 airship stones",                      // Description
		"coin_3",                        // Item ID
		3,                                          // Number of currencies in the pack
		"coin",                               // ID of the currency associated with this pack
		new PurchaseWithMarket("coin_3", 300)); // Purchase with the platform market

	/// <summary>
	/// Here the description says 5 but the pack credits 6 coins. The pack amount is what the player
	/// receives.
	/// </summary>
	public static VirtualCurrencyPack STONE_12_PACK = new VirtualCurrencyPack(
		"coin",                               // Name
		"Buy 5 airship stones",                     // Description
		"coin_5",                       // Item ID
		6,                                         // Number of currencies in the pack
		"coin",                               // ID of the currency associated with this pack
		new PurchaseWithMarket("coin_5", 500)); // Purchase with the platform market

	/// <summary>
	/// Gives 14 coins for the "coin_10" product.
	/// </summary>
	public static VirtualCurrencyPack STONE_30_PACK = new VirtualCurrencyPack(
		"coin",                               // Name
		"Buy 10 airship stones",                     // Description
		"coin_10",                       // Item ID
		14,                                        // Number of currencies in the pack
		"coin",                               // ID of the currency associated with this pack
		new PurchaseWithMarket("coin_10", 1000)); // Purchase with the platform market

	/// <summary>
	/// Gives 30 coins for the "coin_20" product.
	/// </summary>
	public static VirtualCurrencyPack STONE_60_PACK = new VirtualCurrencyPack(
		"coin",                               // Name
		"Buy 20 airship stones",                     // Description
		"coin_20",                       // Item ID
        30,                                        // Number of currencies in the pack
		"coin",                               // ID of the currency associated with this pack
		new PurchaseWithMarket("coin_20", 2000)); // Purchase with the platform market

	/** Virtual Categories **/
	// Categories are not used, so everything goes under a general category.
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
		"General", new List<string>(new string[]{STONE_1_ITEM_ID, STONE_6_ITEM_ID, STONE_12_ITEM_ID, STONE_30_ITEM_ID, STONE_60_ITEM_ID})
	);
}
