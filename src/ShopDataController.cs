/*
 * Reads whole tables from the local master and user databases as typed lists, one static accessor
 * per table, each resolving its query object twice per call.
 */
using System.Collections.Generic;

public class ShopDataController
{
	public static List<MT_EXCHANGE_COIN_ITEM> getListMTExchangeCoinItem ()
	{
		return ILocalData.MasterDBQuery ().GetTable<MT_EXCHANGE_COIN_ITEM> ("mt_exchange_coin_item", ILocalData.MasterDBQuery ().NameDB);
	}
	public static List<MT_BUY_COIN> getListMTBuyCoin ()
	{
		return ILocalData.MasterDBQuery().GetTable<MT_BUY_COIN> ("mt_buy_coin", ILocalData.MasterDBQuery().NameDB);
	}
	public static List<TR_USER_ITEMS> getListTRUserItem ()
	{
		return ILocalData.UserDBQuery().GetTable<TR_USER_ITEMS> ("tr_user_items", ILocalData.UserDBQuery().NameDB);
	}
}
