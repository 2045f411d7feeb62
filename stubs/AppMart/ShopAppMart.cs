// Stand-in for the AppMart store plugin (ShopAppMart): answers every purchase unpaid through ShopManager's callbacks, unless a test sets ShopAppMart.PayForTests.
using System;
using System.Text;
using UnityEngine;

public class ShopAppMart : MonoBehaviour
{
	// Set only by a test's own call: the store then pays for every purchase.
	public static bool PayForTests;
	static ShopAppMart _instance;

	public static ShopAppMart instance
	{
		get
		{
			if (_instance == null) {
				GameObject go = new GameObject("ShopAppMart");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ShopAppMart>();
			}
			return _instance;
		}
	}

	public static void Remove()
	{
		if (_instance != null)
			Destroy(_instance.gameObject);
		_instance = null;
	}

	public void BuyItem(string itemId)
	{
		ShopManager shop = Singleton<ShopManager>.Shared();
		if (!PayForTests) {
			if (shop.onBuyComplete != null)
				shop.onBuyComplete(itemId, false);
			return;
		}
		// The store's result for the game: the bought product id, Base64-encoded.
		if (shop.onBuyStart != null)
			shop.onBuyStart(Convert.ToBase64String(Encoding.UTF8.GetBytes(itemId)));
	}
}
