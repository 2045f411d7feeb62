/*
 * Runs the shop screen. At start it loads the user, item and coin-price data, wires its buttons to
 * tap handlers, and fills in counts and prices. Coin packs are bought through ShopManager: its
 * start callback sends a purchase key to the Google or AppMart server call, and OnBuyComplete
 * tracks the payment and hides the loading overlay. Swapping coins for heal or heart items, and
 * using those items, go through ShopAPIController callbacks. These write the server's quantities
 * into the local tr_user_items table and reload the list to refresh the counts. Using a heart
 * starts the shared love counter, whose callbacks hide the heart use button until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Soomla.Store;
public class ShopScript : MonoBehaviour {
	/// <summary>
	/// These item ids are compared with item_id in user item rows and in server replies to choose
	/// the heal or heart branch.
	/// </summary>
	public const string ItemHealAP = "IT01";//ap
	public const string ITemHeartLove = "IT02";//love
	#region  public member
	public SpriteButton buttonBack;
	public SpriteButton buttonAppDriver;
	public SpriteButton buttonGET;
    public SpriteButton button100;
    public SpriteButton button300;
    public SpriteButton button500;
    public SpriteButton button1000;
    public SpriteButton button2000;
    public SpriteButton buttonBuyHeal;
	public SpriteButton buttonUseHeal;
	public SpriteButton buttonBuyHeart;
	public SpriteButton buttonUseHeart;

	public SpriteButton buttonPopupBuyCancelHeart;
	public SpriteButton buttonPopupBuyUseHeart;
	public SpriteButton buttonPopupBuyCancelHeal;
	public SpriteButton buttonPopupBuyUseHeal;

	public SpriteButton buttonPopupMax5;

	public SpritePopup popupHeal;
	public SpritePopup popupHeart;
	public SpritePopup popupBuyHeal;
	public SpritePopup popupBuyHeart;
	public SpritePopup popupBuyHealMax5;

  public  SpriteButton buttonPopupUseHeal;
  public  SpriteButton buttonPopupCancelHeal;
	public TextMesh quantityTextHeal;
	public TextMesh quantityRemainTextHeal;

  public  SpriteButton buttonPopupUseHeart;
  public  SpriteButton buttonPopupCancelHeart;
	public TextMesh quantityTextHeart;
	public TextMesh quantityRemainTextHeart;
  public TextMesh coinNumber;
  public TextMesh textHealNumberItem;
  public TextMesh textHeartNumberItem;

	public TextMesh textTimeCountDown;

	public TextMesh textPopupBuyAp;
	public TextMesh textPopupBuyLove;
	public TextMesh textPopupAPMax5;
	public GameObject Loading;


    public TextMesh textCoin100;
    public TextMesh textCoin300;
    public TextMesh textCoin500;
    public TextMesh textCoin1000;
    public TextMesh textCoin2000;


    #endregion

    #region  private member
    ShopManager shopManager;
	ShopAPIController shopAPIController;
	TR_USERS tr_user;
	List<TR_USER_STORIES> list_tr_user_stories;
	TR_USER_ITEMS tr_user_items;
	TR_USER_TOKEN tr_user_token;
	/// <summary>
	/// Read by position: index 0 is the heal exchange offer and index 1 the heart exchange offer.
	/// </summary>
	List<MT_EXCHANGE_COIN_ITEM> list_mt_exchange_coin_item;
	/// <summary>
	/// These hold the last values returned by the use-item call.
	/// </summary>
	string AP = string.Empty;
	string loveRatio = string.Empty;
	string itemItemID = string.Empty;
	string itemQuantity = string.Empty;
	string lastUpdateAP = string.Empty;
	string lastUpdateLove = string.Empty;
	List<TR_USER_ITEMS> list_tr_user_items;
	string yen = string.Empty;
	/// <summary>
	/// Read by position: entries 0 to 4 give the prices shown on the 100, 300, 500, 1000 and 2000
	/// buttons.
	/// </summary>
	List<MT_BUY_COIN> list_mt_buy_coin;
    string market = string.Empty;
	/// <summary>
	/// The shared love counter from TimerUpdate; this screen installs its own callbacks in Start.
	/// </summary>
	CounterItem counterLove;
	/// <summary>
	/// Null until ShopManager's init callback runs; it is indexed by the buy buttons' tags.
	/// </summary>
	VirtualCurrencyPack[] items;//shop item list.
	int timeCounDown1;
	#endregion


	private TextManager textManager;
	private TR_USERS user;
    private string data = string.Empty;
    bool pasuss = false;
    /// <summary>
    /// The pack being bought; it is kept from the tap until a successful OnBuyComplete reports its
    /// price and clears it.
    /// </summary>
    private VirtualCurrencyPack buyingItem;
    #region  －－－ Unity Delegate －－－
    //==============================================
    void Awake ()
    {
    }
    /// <summary>
    /// Hides the loading overlay on the first frame after the app regains focus, so a store UI that
    /// never calls back still leaves the screen usable.
    /// </summary>
    void Update ()
    {
        if (pasuss)
        {
            Loading.SetActive (false);
            pasuss = false;
        }
    }
    /// <summary>
    /// Unity passes true when the app gains focus, so pasuss is set on gaining focus despite the
    /// parameter name.
    /// </summary>
    void OnApplicationFocus (bool pause)
    {
        pasuss = pause;

    }
	// Use this for initialization
	private void Start ()
	{
	    TrackController. startPartyTrack(); 
        TrackController.trackItemPV();

		// Assigning the callbacks replaces any left by another screen, so ticks from here on
		// update this screen's label.
		counterLove = TimerUpdate.shared [TimerUpdate.KEY_LOVE];
		counterLove.onupdate = OnUpdate_Love;
		counterLove.oncomplete = OnComplete_Love;
		counterLove.onstart = OnStart_Love;

		// The heart use button shows only when no love countdown is running; otherwise the
		// remaining ticks are painted at once rather than waiting for the first update.
		buttonUseHeart.gameObject.SetActive (counterLove.IsDone);
		if (!counterLove.IsDone) {
			OnUpdate_Love (counterLove.ticks);
		}

		tr_user = TopDataController.getUser ();
        list_tr_user_stories =TopDataController.getListTrUserStories ();
		tr_user_items = TopDataController.getUserItems ();
		tr_user_token = TopDataController.getUserToken ();
		list_mt_exchange_coin_item = ShopDataController.getListMTExchangeCoinItem ();
		list_tr_user_items = ShopDataController.getListTRUserItem ();
		list_mt_buy_coin = ShopDataController.getListMTBuyCoin ();
	 
        coinNumber.text = TopDataController.getUser().coin.ToString();

		// Counts come from the local item rows, and with no rows both read 0. The heal use button
		// is enabled only when at least one heal item is held.
		if (list_tr_user_items.Count > 0) {
			foreach (TR_USER_ITEMS item in list_tr_user_items) {
				if (item.item_id == ItemHealAP) {
					textHealNumberItem.text = item.quantity.ToString ();
					if (item.quantity >= 1) {
						buttonUseHeal.enabled = true;
					} else {
						buttonUseHeal.enabled = false;
					}
				} else if (item.item_id == ITemHeartLove) {
					textHeartNumberItem.text = item.quantity.ToString ();
                }
            }
		} else {
			
            textHealNumberItem.text = "0";
			textHeartNumberItem.text = "0";
        }

        if (list_tr_user_stories.Count>0)
        {
			  foreach (TR_USER_ITEMS item in list_tr_user_items) {
                 if(item.item_id == ITemHeartLove)
                 {
                      if (item.quantity >= 1) {
						  buttonUseHeart.enabled = true;
                        } else {
						  buttonUseHeart.enabled = false;
                        }
                    }
                }
         }

		buttonBack.onClick = OnTapBack;
		buttonAppDriver.onClick = OnTapAppDriver;
		buttonGET.onClick = OnTapGET;

        button100.onClick = OnTapBuy;
        button300.onClick = OnTapBuy;
        button500.onClick = OnTapBuy;
        button1000.onClick = OnTapBuy;
        button2000.onClick = OnTapBuy;

		buttonBuyHeal.onClick = OnTapBuyHeal;
		buttonUseHeal.onClick = OnTapUseHeal;
		buttonBuyHeart.onClick = OnTapBuyHeart;
		buttonUseHeart.onClick = OnTapUseHeart;

      
        buttonPopupCancelHeal.onClick = OnTapPopupCancelHeal;
		buttonPopupUseHeal.onClick = OnTapPopupUseHeal;

		buttonPopupCancelHeart.onClick = OnTapPopupCancelHeart;
		buttonPopupUseHeart.onClick = OnTapPopupUseHeart;

		buttonPopupBuyCancelHeal.onClick = OnTapPopupBuyCancelHeal;
		buttonPopupBuyUseHeal.onClick = OnTapPopupBuyUseHeal;

		buttonPopupBuyCancelHeart.onClick = OnTapPopupBuyCancelHeart;
		buttonPopupBuyUseHeart.onClick = OnTapPopupBuyUseHeart;

		buttonPopupMax5.onClick = OnTapPopupMax5;


        // The init callback fills items and tags the five buy buttons 0 to 4, so each tag is the
        // pack's index in items.
        shopManager = Singleton<ShopManager>.Shared ();
		shopManager.Initialize (
			this,
			() => {
				items = ShopManager.assets.GetCurrencyPacks (); 
                button100.tag = 0;
                button300.tag = 1;
                button500.tag = 2;
                button1000.tag = 3;
                button2000.tag = 4;

			}
		);

        // OnBuyStart receives the purchase key to send to the server; OnBuyComplete ends the flow.
        shopManager.onBuyStart = OnBuyStart;
		shopManager.onBuyComplete = OnBuyComplete;

		shopAPIController = new ShopAPIController ();
		AP = string.Empty;
		loveRatio = string.Empty;
		itemItemID = string.Empty;
		itemQuantity = string.Empty;

		// Popup strings come from the Text/textpopup resource. The yen suffix must be loaded
		// before SetTextCoin runs, or the price labels lack it.
		textManager = TextManager.Deserialize ("Text/textpopup", new System.Type[]{typeof(TextEntry)});
		yen = textManager.GetText ("yen");

     

		SetTextCoin ();
     
	}
    /// <summary>
    /// Fills the five price labels from list_mt_buy_coin by position. It uses the Android or the
    /// AppMart price column depending on ShopManager.IsAppMart and appends the yen text. An empty
    /// list leaves the labels unchanged.
    /// </summary>
    private void SetTextCoin()
    {
        if (list_mt_buy_coin.Count>0)
        { 
          if ( !ShopManager.IsAppMart)
            {
                textCoin100.text = list_mt_buy_coin[0].coin_android + yen;
                textCoin300.text = list_mt_buy_coin[1].coin_android + yen;
                textCoin500.text = list_mt_buy_coin[2].coin_android + yen;
                textCoin1000.text = list_mt_buy_coin[3].coin_android + yen;
                textCoin2000.text = list_mt_buy_coin[4].coin_android + yen;
            }
            else
            {
                textCoin100.text = list_mt_buy_coin[0].coin_appmart + yen;
                textCoin300.text = list_mt_buy_coin[1].coin_appmart + yen;
                textCoin500.text = list_mt_buy_coin[2].coin_appmart + yen;
                textCoin1000.text = list_mt_buy_coin[3].coin_appmart + yen;
                textCoin2000.text = list_mt_buy_coin[4].coin_appmart + yen;
            }
        }

    }
	/// <summary>
	/// Ends a purchase flow. On success with a pack still pending, it reports the pack's product id
	/// and market price as one unit in JPY. It then clears buyingItem, so a repeated call does not
	/// report it again. The overlay is hidden whatever the result.
	/// </summary>
	private void OnBuyComplete (string data,bool result)
	{
        Debug.Log ("OnBuyComplete:" + result+"::::data:"+data);

        if (result && buyingItem != null)
        { 
            // The pack's purchase type must be PurchaseWithMarket for this cast to succeed.
            var ptr = (PurchaseWithMarket)buyingItem.PurchaseType;
            var market_item = ptr.MarketItem;
            var items_id = market_item.ProductId;
            var item_price = market_item.Price;

            string item_desc = "JPY";
            int quanlity =1;

            TrackController.trackPayment(items_id,quanlity,item_desc, item_price);
            
            buyingItem = null;
        }

        Loading.SetActive (false);
        
	}

    /// <summary>
    /// Trims the purchase key from ShopManager, shows the overlay, and sends the key with the user
    /// id and token to the server for the current store. Google gets the key as is; AppMart gets it
    /// after Decrypt_Item with the user id. The reply arrives in the matching
    /// OnCompletePurchaseCoin handler.
    /// </summary>
    private void OnBuyStart(string data)
    {
        data = data.Trim();

        Debug.Log ("key in app purchase: " + data);
        if (!ShopManager.IsAppMart)
        { 
            Loading.SetActive (true);
            shopAPIController.PurchaseCoinWithGoogle(tr_user.user_id.ToString(),tr_user_token.token_value,data,OnCompletePurchaseCoinWithGoogle);
        }
        else
        { 
            Debug.Log ("Shop PurchaseCoinWithAppmart:" + data);
            Loading.SetActive (true);
            user = TopDataController.getUser ();
            var data_decrypted = Decrypt.Decrypt_Item (user.user_id,data);
            Debug.Log ("Shop PurchaseCoinWithAppmart2:" + data_decrypted);
            shopAPIController.PurchaseCoinWithAppmart (tr_user.user_id.ToString (), tr_user_token.token_value, data_decrypted, OnCompletePurchaseCoinWithAppmart);
        }
    }

	/// <summary>
	/// The purchase reply handlers share one shape. The server returns the user's new coin total,
	/// which replaces rather than adds to the cached, stored and shown coin count. A failure shows
	/// the network popup. Both outcomes then run OnBuyComplete.
	/// </summary>
	private void OnCompletePurchaseCoinWithApple (string userID,int coin,StatusCode status_code)
	{
        Loading.SetActive (false);



		if (status_code == StatusCode.Success) {
			tr_user.coin = coin;
			MainDataController.UpdateCoin(coin);
			coinNumber.text = tr_user.coin.ToString ();
			OnBuyComplete(string.Empty,true);
		} else {
            PopupNetwork.popup.ShowPopup (status_code);
            OnBuyComplete(string.Empty,false);
        }
	}
    private void OnCompletePurchaseCoinWithGoogle (string userID, int coin, StatusCode status_code)
    {
        Loading.SetActive (false);

        if (status_code == StatusCode.Success)
        {
            tr_user.coin = coin;
            MainDataController.UpdateCoin (coin);
            coinNumber.text = tr_user.coin.ToString ();
            OnBuyComplete (string.Empty, true);
        }
        else
        {
            PopupNetwork.popup.ShowPopup (status_code);
            OnBuyComplete (string.Empty, false);
        }
    }
    private void OnCompletePurchaseCoinWithAppmart(string userID,int coin,StatusCode status_code)
	{
        Loading.SetActive (false);

        if (status_code == StatusCode.Success) {

            Debug.Log("OnCompletePurchaseCoinWithAppmart PurchaseCoinWithAppmart");
            tr_user.coin = coin;
            Debug.Log("coin:" + coin);
            MainDataController.UpdateCoin(coin);
			coinNumber.text = tr_user.coin.ToString ();
			OnBuyComplete(string.Empty,true);
		} else {
            PopupNetwork.popup.ShowPopup (status_code);
            OnBuyComplete(string.Empty,false);
        }
	}
	#endregion


	private void OnTapBack (object sender)
	{
		SceneLevel.Load ("2-MainScene");
	}
	/// <summary>
	/// The AppDriver and GET buttons open the same web view, keyed by the user id.
	/// </summary>
	private void OnTapAppDriver (object sender)
	{
		AppDriverLaunch.OpenWebView (tr_user.user_id.ToString ());
	}
	private void OnTapGET (object sender)
	{
		AppDriverLaunch.OpenWebView (tr_user.user_id.ToString ());
	}
    /// <summary>
    /// The sender's tag picks the pack, so this works only after the store callback has filled
    /// items and set the tags; a tap before that does nothing.
    /// </summary>
    private void OnTapBuy(object sender)
    {
        if (items == null) return;
        Loading.SetActive (true);

        var button = (SpriteButton)sender;
        // Stored in a field so that OnBuyComplete can report this pack's price once the server
        // confirms.
        buyingItem = items[button.tag];

        StartCoroutine(LoadingAndBuyItem(buyingItem));
    }
    /// <summary>
    /// BuyItem is called before the zero-second wait, so the coroutine only defers its own end by a
    /// frame. The purchase continues through ShopManager's callbacks.
    /// </summary>
    private IEnumerator LoadingAndBuyItem(VirtualCurrencyPack item)
    {
        Loading.SetActive(true);
        shopManager.BuyItem(item.ItemId);
        yield return new WaitForSeconds(0f);
    }



	/// <summary>
	/// Chooses the exchange popup text from the coin count: a positive balance shows the exchange
	/// prompt, and zero or less shows the no-coin text. For example, 0 coins with IT02 sets the
	/// love popup to shopApLoveNoCoin.
	/// </summary>
	private void SetTextPopopBuyApLove (string item_id, int coin)
	{
		if (item_id == ItemHealAP) {
			if (coin > 0) {
				textPopupBuyAp.text = textManager.GetText ("shopExchangeAp");
            }else if (coin <= 0) {
				textPopupBuyAp.text=textManager.GetText("shopApLoveNoCoin");
            }
		} else if (item_id == ITemHeartLove) {
			if (coin > 0) {
				textPopupBuyLove.text = textManager.GetText ("shopExchangeLove");
            }else if (coin <= 0) {
				textPopupBuyLove.text = textManager.GetText ("shopApLoveNoCoin");
            }
		}
	}

	private void OnTapPopupBuyCancelHeal (object sender)
	{
		popupBuyHeal.Hide ();
	}

	private void OnTapPopupBuyUseHeal (object sender)
	{
        Loading.SetActive (true);

		// Both popup buttons are disabled so the request goes out once.
		// OnCompleteSwapCoinToHealApOrHeartLove re-enables them on every status.
		buttonPopupBuyUseHeal.enabled = false;
		buttonPopupBuyCancelHeal.enabled = false;
       
		shopAPIController.SwapCoinToHealApOrHeartLove(tr_user.user_id.ToString(),tr_user_token.token_value,list_mt_exchange_coin_item[0].ec_id,OnCompleteSwapCoinToHealApOrHeartLove);
	}

	private void OnTapPopupBuyCancelHeart (object sender)
	{
		popupBuyHeart.Hide ();
	}

	private void OnTapPopupBuyUseHeart (object sender)
	{
        Loading.SetActive (true);

		buttonPopupBuyUseHeart.enabled = false;
		buttonPopupBuyCancelHeart.enabled = false;

		// Exchange entry 1 is the heart offer, matching the heal handler's use of entry 0.
		shopAPIController.SwapCoinToHealApOrHeartLove(tr_user.user_id.ToString(),tr_user_token.token_value,list_mt_exchange_coin_item[1].ec_id,OnCompleteSwapCoinToHealApOrHeartLove);
	}

	private void OnTapBuyHeal (object sender)
	{
		// Passes the cached coin count, which each swap reply refreshes.
		SetTextPopopBuyApLove (ItemHealAP, tr_user.coin);
		popupBuyHeal.Show ();
	}
	private void OnTapPopupMax5 (object sender)
	{
		popupBuyHealMax5.Hide ();
	}
	private void OnTapBuyHeart (object sender)
	{
        SetTextPopopBuyApLove (ITemHeartLove, tr_user.coin);
		popupBuyHeart.Show ();
	}
	/// <summary>
	/// Handles a coin swap reply. On success, the new coin total replaces the cached and shown one.
	/// Each item the reply names as IT01 or IT02 has its local row rewritten with the returned
	/// record id and quantity, and its popup closes. The item list is then reloaded to refresh both
	/// counts. On failure, both buy popups are forced shut and the network popup is shown.
	/// </summary>
	private void OnCompleteSwapCoinToHealApOrHeartLove (int shopCoin,int shopIdAp,string shopItemTypeAP,int shopQuantityAp,int shopIdLove,string shopItemTypeLove,int shopQuantityLove,StatusCode status_code)
	{
		if (status_code == StatusCode.Success) {
			
			int coin = shopCoin;
			int id_ap = shopIdAp;
			string ShopItemTypeAP = shopItemTypeAP;
			int ShopQuantityAp = shopQuantityAp;

			int id_love = shopIdLove;
			string ShopItemTypeLove = shopItemTypeLove;
			int ShopQuantityLove = shopQuantityLove;

			tr_user.coin = coin;
			MainDataController.UpdateCoin(coin);
			coinNumber.text = coin.ToString ();
			if (ShopItemTypeAP == ItemHealAP) {

				// REPLACE INTO overwrites the row with the same key or inserts it, so the local
				// row holds the server's quantity rather than an incremented one.
				ILocalData.UserDBQuery ().excuteNonQuery (
					string.Format (
					"REPLACE INTO {0} VALUES ({1},{2},{3},{4},{5},{6},{7})", 
					"tr_user_items",
					id_ap, 
					tr_user.user_id,
					"'" + ShopItemTypeAP + "'",
					ShopQuantityAp,
					1, 
					"''", 
					"''"
				)); 

				// The heal use button follows the returned quantity; 0 disables it.
				if (ShopQuantityAp > 0) {
					buttonUseHeal.enabled = true;
				} else {
					buttonUseHeal.enabled = false;
				}
				popupBuyHeal.Hide ();
			}
			if (ShopItemTypeLove == ITemHeartLove) {

				ILocalData.UserDBQuery ().excuteNonQuery (
					string.Format (
					"REPLACE INTO {0} VALUES ({1},{2},{3},{4},{5},{6},{7})", 
					"tr_user_items",
					id_love, 
					tr_user.user_id,
					"'" + ShopItemTypeLove + "'",
					ShopQuantityLove,
					1, 
					"''", 
					"''"
				));
				popupBuyHeart.Hide ();
				buttonUseHeart.enabled = true;
			}
			list_tr_user_items = ShopDataController.getListTRUserItem ();

			if (list_tr_user_items.Count != 0) {
				foreach (TR_USER_ITEMS item in list_tr_user_items) {
					if (item.item_id == ItemHealAP) {
						textHealNumberItem.text = item.quantity.ToString ();
					} else if (item.item_id == ITemHeartLove) {
						textHeartNumberItem.text = item.quantity.ToString ();
                    }
				}
			}
		} else {
            // Deactivating the object and clearing is_opening before Hide leaves both popups
            // closed, whichever one was open.
            popupBuyHeart.gameObject.SetActive(false);
            popupBuyHeart.is_opening = false;
            popupBuyHeart.Hide();

            popupBuyHeal.gameObject.SetActive(false);
            popupBuyHeal.is_opening = false;
            popupBuyHeal.Hide();

			PopupNetwork.popup.ShowPopup (status_code);

		}
        // Runs on every status, so the buy popups become usable again.
        buttonPopupBuyUseHeal.enabled = true;
        buttonPopupBuyCancelHeal.enabled = true;
        buttonPopupBuyUseHeart.enabled = true;
        buttonPopupBuyCancelHeart.enabled = true;
        Loading.SetActive(false);
		// Reloads the user so later coin checks read the stored data.
		tr_user =TopDataController.getUser ();
	}


	/// <summary>
	/// Reloads the items and opens the heart popup only when a heart is held. It shows the current
	/// count and the count after one use, for example 3 and 2.
	/// </summary>
	private void OnTapUseHeart (object sender)
	{
		list_tr_user_items = ShopDataController.getListTRUserItem ();
		if (list_tr_user_items.Count != 0) {
			foreach (TR_USER_ITEMS item in list_tr_user_items) {
				if (item.item_id == ITemHeartLove && item.quantity > 0) {
					quantityTextHeart.text = item.quantity.ToString ();
					quantityRemainTextHeart.text = (item.quantity - 1).ToString ();
					popupHeart.Show ();
				}
			}
		}
	}

	private void OnTapUseHeal (object sender)
	{
		list_tr_user_items = ShopDataController.getListTRUserItem ();
		if (list_tr_user_items.Count != 0) {
			foreach (TR_USER_ITEMS item in list_tr_user_items) {
				if (item.item_id == ItemHealAP) {

                    // Using heal needs AP of 4 or less and at least one item. With AP 5 and 2
                    // items, the max-AP popup opens instead; with 0 items, nothing opens.
                    if (tr_user.ap <=4 && item.quantity > 0) {
						quantityTextHeal.text = item.quantity.ToString ();
						quantityRemainTextHeal.text = (item.quantity - 1).ToString ();
						popupHeal.Show ();
					} else {
						if (item.quantity == 0) {
							
						} else {
							textPopupAPMax5.text = textManager.GetText ("shopMaxAp");
							popupBuyHealMax5.Show ();
						}

						
					}
				}
			}
		}
	}

	private void OnTapPopupCancelHeal (object sender)
	{
		popupHeal.Hide ();
	}

	private void OnTapPopupUseHeal (object sender)
	{
        Loading.SetActive (true);
 
		// Sends a use of one heal item. The reply arrives in OnCompleteUseHealAPAndHeartLove,
		// which re-enables the popup buttons.
		shopAPIController.UpdateUserUseHeartAndRestoreAP(tr_user.user_id.ToString(),tr_user_token.token_value,ItemHealAP,"1",OnCompleteUseHealAPAndHeartLove);
      
	}


	private void OnTapPopupCancelHeart (object sender)
	{
		popupHeart.Hide ();
	}

	private void OnTapPopupUseHeart (object sender)
	{
        Loading.SetActive (true);

		// These stay disabled until the reply handler re-enables them.
		buttonPopupUseHeart.enabled = false;
		buttonPopupCancelHeart.enabled = false;

		shopAPIController.UpdateUserUseHeartAndRestoreAP(tr_user.user_id.ToString(),tr_user_token.token_value,ITemHeartLove,"1",OnCompleteUseHealAPAndHeartLove);
        
    }
	/// <summary>
	/// Handles a use-item reply, hiding the overlay first for every status. On success, the
	/// returned AP and timestamps update the cached user and its stored row, the used item's row is
	/// rewritten with the returned quantity, and the counts are reloaded. A heart use also sets the
	/// current story's love ratio and starts the love countdown. Failed and RequestTimeOut show the
	/// network popup, APExceed only closes the popups, and any other status changes nothing but the
	/// reloaded user.
	/// </summary>
	private void OnCompleteUseHealAPAndHeartLove (int item_record_id,string AP,string loveRatio,
		string itemItemID,string itemQuantity,string last_update_ap,string last_update_love,StatusCode status_code)
	{
        Loading.SetActive (false);
		if (status_code == StatusCode.Success) {
			this.AP = AP;
			this.loveRatio = loveRatio;
			this.itemItemID = itemItemID;
			this.itemQuantity = itemQuantity;

			lastUpdateAP = last_update_ap;
			lastUpdateLove = last_update_love;

			// AP arrives as a string and is parsed; the parsed value feeds the AP check in
			// OnTapUseHeal.
			tr_user.ap = int.Parse (AP);
			tr_user.last_update_ap = last_update_ap;
			tr_user.last_update_love = last_update_love;

			tr_user.update (
				"ap", tr_user.ap, 
				"last_update_ap", last_update_ap,
				"last_update_love", last_update_love);  
		 
			if (this.itemItemID == ItemHealAP) {
                ILocalData.UserDBQuery ().excuteNonQuery (
					string.Format (
						"REPLACE INTO {0} VALUES ({1},{2},{3},{4},{5},{6},{7})", 
						"tr_user_items",
						item_record_id, 
						tr_user.user_id,
						"'IT01'",
						int.Parse(itemQuantity),
						1, 
						"''", 
						"''"
					)); 

				buttonPopupUseHeal.enabled = true;
				buttonPopupCancelHeal.enabled = true;
				popupHeal.Hide ();

			} else if (this.itemItemID == ITemHeartLove) {

				ILocalData.UserDBQuery ().excuteNonQuery (
					string.Format (
						"REPLACE INTO {0} VALUES ({1},{2},{3},{4},{5},{6},{7})", 
						"tr_user_items",
						item_record_id, 
						tr_user.user_id,
						"'IT02'",
						int.Parse(itemQuantity),
						1, 
						"''", 
						"''"
					));

                // Only the story matching the user's current story_id receives the returned love
                // ratio.
                foreach (TR_USER_STORIES tr_us in list_tr_user_stories)
                {
                      if (tr_user.story_id == tr_us.story_id)
                    {
                        tr_us.love_ratio = float.Parse (loveRatio);
                        tr_us.update ();
                    }
                }
				
				buttonPopupUseHeart.enabled = true;
				buttonPopupCancelHeart.enabled = true;
				popupHeart.Hide ();

                // The flag is 1 while the countdown runs; OnComplete_Love sets it back to 0.
                PlayerPrefs.SetInt ("timeCountDown", 1);//Dem thoi gian

				buttonUseHeart.gameObject.SetActive (false);
				textTimeCountDown.gameObject.SetActive (true);
				textTimeCountDown.text = string.Empty;

				// The button is hidden and the label shown before counting starts, so the first
				// OnUpdate_Love paints into a visible label.
				counterLove.StartCounting ();

			}else if(this.itemItemID==null || this.itemItemID ==string.Empty)
            {
                // With no item id in the reply, no row is written; the popups are only reset and
                // closed.
                buttonPopupUseHeart.enabled = true;
                buttonPopupCancelHeart.enabled = true;

                buttonPopupUseHeal.enabled = true;
                buttonPopupCancelHeal.enabled = true;

                popupHeal.Hide();
                popupHeart.Hide();
            }
			
			list_tr_user_items =ShopDataController.getListTRUserItem ();

			if (list_tr_user_items.Count != 0) {

				foreach (TR_USER_ITEMS item in list_tr_user_items) {

					if (item.item_id == ItemHealAP) {

						textHealNumberItem.text = item.quantity.ToString ();
					} else if (item.item_id == ITemHeartLove) {

						textHeartNumberItem.text = item.quantity.ToString ();
                    }
				}
			}
		}else if(status_code ==StatusCode.Failed)
        {
            buttonPopupUseHeart.enabled = true;
            buttonPopupCancelHeart.enabled = true;

            buttonPopupUseHeal.enabled = true;
            buttonPopupCancelHeal.enabled = true;

            popupHeal.gameObject.SetActive(false);
            popupHeal.is_opening = false;
            popupHeal.Hide();

            popupHeart.gameObject.SetActive(false);
            popupHeart.is_opening = false;
            popupHeart.Hide();

            PopupNetwork.popup.ShowPopup(StatusCode.Failed);
        }else if(status_code == StatusCode.RequestTimeOut)
        {
            buttonPopupUseHeart.enabled = true;
            buttonPopupCancelHeart.enabled = true;

            buttonPopupUseHeal.enabled = true;
            buttonPopupCancelHeal.enabled = true;

            popupHeal.gameObject.SetActive(false);
            popupHeal.is_opening = false;
            popupHeal.Hide();

            popupHeart.gameObject.SetActive(false);
            popupHeart.is_opening = false;
            popupHeart.Hide();

            PopupNetwork.popup.ShowPopup(StatusCode.RequestTimeOut);
        }
        else if (status_code == StatusCode.APExceed)
        {
            buttonPopupUseHeart.enabled = true;
            buttonPopupCancelHeart.enabled = true;

            buttonPopupUseHeal.enabled = true;
            buttonPopupCancelHeal.enabled = true;

            popupHeal.gameObject.SetActive(false);
            popupHeal.is_opening = false;
            popupHeal.Hide();

            popupHeart.gameObject.SetActive(false);
            popupHeart.is_opening = false;
            popupHeart.Hide();
        }
        tr_user = TopDataController.getUser();
	}
	#region  －－－ Time Love －－－
	/// <summary>
	/// Receives whether the counter is running. When it is not, the countdown label is shown empty.
	/// </summary>
	private void OnStart_Love (bool isRunning)
	{
		if (!isRunning) {
			textTimeCountDown.gameObject.SetActive (true);
			textTimeCountDown.text = string.Empty;
		}
	}
	/// <summary>
	/// Formats the remaining seconds as mm:ss; for example, 125 gives 02:05. At 0 the label keeps
	/// its last text until OnComplete_Love hides it.
	/// </summary>
	private void OnUpdate_Love (uint time)
	{
		uint min = time / 60;
		uint second = time % 60;
		if (min > 0 || second > 0) {
			textTimeCountDown.text = min.ToString ("D2") + ":" + second.ToString ("D2");
		}
	}
	/// <summary>
	/// Ends the countdown: it clears the flag, stops the counter, and swaps the label back for the
	/// heart use button.
	/// </summary>
	private void OnComplete_Love ()
	{

        PlayerPrefs.SetInt ("timeCountDown", 0);//ko Dem thoi gian
		counterLove.StopCounting ();
		buttonUseHeart.gameObject.SetActive (true);
		textTimeCountDown.gameObject.SetActive (false);

	}
	#endregion
}
