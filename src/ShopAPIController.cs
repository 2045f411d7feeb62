/*
 * Client calls to the game server for shop actions: using an item, exchanging coins for items, and
 * crediting coins after a store purchase on one of three markets. Each method builds a POST form
 * with user_id and token plus its own fields, sends it through the shared ServiceAPI singleton,
 * and handles the reply in a callback. When the transport succeeds, the callback replaces the
 * status with the status_code element from the XML body. It parses result fields only when that
 * code is Success; otherwise the defaults declared before the request are passed on unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ShopAPIController {
	/// <summary>
	/// Receives every parsed value as text except item_record_id; on any status other than Success
	/// the strings are empty and the id is 0.
	/// </summary>
	public delegate void UpdateUserUseHeartAndRestoreAPDelegate(int item_record_id, string AP, string loveRatio, string itemItemID, string itemQuantity, string last_update_ap, string last_update_love, StatusCode statusCode);
	public delegate void SwapCoinToHealApOrHeartLoveDelegate(int coin, int idAP, string itemTypeAP, int quantityAp, int idLove, string itemTypeLove, int quantityLove, StatusCode statusCode);
	public delegate void PurchaseCoinWithAppleDelegate(string userID, int coin, StatusCode statusCode);
	public delegate void PurchaseCoinWithGoogleDelegate(string userID, int coin, StatusCode statusCode);
	public delegate void PurchaseCoinWithAppmartDelegate(string userID, int coin, StatusCode statusCode);

	/// <summary>
	/// Item codes the server uses in the exchange reply; SwapCoinToHealApOrHeartLove compares each
	/// items element against these to decide which output fields it fills.
	/// </summary>
	public const string ItemHealAP			= "IT01";
	public const string ITemHeartLove		= "IT02";

	/// <summary>
	/// Device type codes; PurchaseCoinWithApple sends its deviceType argument as a decimal string,
	/// so deviceTypeIOS is sent as 1.
	/// </summary>
	public static int deviceTypeAndroid		= 2;
	public static int deviceTypeIOS			= 1;
	/// <summary>
	/// Relative endpoint paths, concatenated directly onto Settings.ServerURL, so any separator
	/// between them must already be part of ServerURL.
	/// </summary>
	private const string API_USE_HEART_AND_RESTORE_AP		= "Users/updateUserAfterUsedItem";
	private const string API_SWAP_COIN_HEARTLOVE_OR_HEALAP	= "Shops/exchangeCoinToItem";
	private const string API_BUY_COIN_WITH_APPLE_PURCHASE	= "Purchase/buyCoinWithAppPurchase";
	private const string API_BUY_COIN_WITH_GOOGLE_PURCHASE	= "Purchase/buyCoin";
	private const string API_BUY_COIN_WITH_APPMART_PURCHASE	= "Purchase/buyCoinWithAppMart";

	public void UpdateUserUseHeartAndRestoreAP(string userID, string userToken, string itemID, string quantity, UpdateUserUseHeartAndRestoreAPDelegate oncomplete) {
		string api_url	= Settings.ServerURL + API_USE_HEART_AND_RESTORE_AP;
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_id",	userID);
		parameters.Add("token",		userToken);
		parameters.Add("item_id",	itemID);
		parameters.Add("quantity",	quantity);

		// Declared outside the callback so the lambda captures and fills them; they reach
		// oncomplete as these defaults when the request or the server reports failure.
		int				item_record_id		= 0;
		string			AP					= string.Empty;
		string			loveRatio			= string.Empty;
		string			itemItemID			= string.Empty;
		string			itemQuantity		= string.Empty;
		string			lastUpdateAp		= string.Empty;
		string			lastUpdateLove		= string.Empty;

		SingletonBehaviour<ServiceAPI>.shared.api_request(
			api_url,
			parameters,
			RequestMethod.POST,
			(node_data, status_code) => {
				// =====================
				// 		Parse Data
				// =====================
				if (status_code == StatusCode.Success) {
					
					// The transport status only says the request went through; the server's own
					// result comes from the first status_code element anywhere in the body and
					// overwrites status_code, which is what oncomplete then receives. int.Parse
					// throws if that text is not an integer.
					XmlNode	error				= node_data.SelectSingleNode("descendant::status_code");
					status_code					= (StatusCode)int.Parse(error.InnerText);
					switch (status_code)
					{
					// These error codes have no handling of their own, so they go on to the
					// callback with the default values.
					case StatusCode.ItemIDVnvalid:
						break;
					case StatusCode.DeviceTypeInvalid:
						break;
					case StatusCode.DatabaseWasProblem:
						break;
					case StatusCode.TokenInvalid:
						break;
					case StatusCode.Success:
						// Only item_record_id is converted to int; the other fields are passed on
						// as raw node text.
						item_record_id		= int.Parse(Utilities.GetNodeText(node_data, "item_record_id"));
						AP					= Utilities.GetNodeText(node_data, "ap");
						loveRatio			= Utilities.GetNodeText(node_data, "love_ratio");
						itemItemID			= Utilities.GetNodeText(node_data, "item_id");
						itemQuantity		= Utilities.GetNodeText(node_data, "quantity");
						lastUpdateAp		= Utilities.GetNodeText(node_data, "last_update_ap");
						lastUpdateLove		= Utilities.GetNodeText(node_data, "last_update_love");
						break;
					}
				}
				
				// Runs whether or not the request succeeded, carrying the transport status when it
				// failed.
				if (oncomplete != null)
					oncomplete(
						item_record_id,
						AP,
						loveRatio,
						itemItemID,
						itemQuantity,
						lastUpdateAp,
						lastUpdateLove,
						status_code
					);
			}
		);
	}

	/// <summary>
	/// Sends exchangeID and, on success, reports a coin value plus the id, type and quantity of
	/// each item kind found in the reply.
	/// </summary>
	public void SwapCoinToHealApOrHeartLove(string userID, string userToken, string exchangeID, SwapCoinToHealApOrHeartLoveDelegate oncomplete) {
		string api_url	= Settings.ServerURL + API_SWAP_COIN_HEARTLOVE_OR_HEALAP;
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_id",		userID);
		parameters.Add("token",			userToken);
		parameters.Add("exchange_id",	exchangeID);

		int				coin				= 0;

		int					idAP			= 0;
		string				itemTypeAP		= string.Empty;
		int					quantityAp		= 0;

		int					idLove			= 0;
		string				itemTypeLove	= string.Empty;
		int					quantityLove	= 0;

		SingletonBehaviour<ServiceAPI>.shared.api_request(
			api_url,
			parameters,
			RequestMethod.POST,
			(node_data, status_code) => {
			// =====================
			// 		Parse Data
			// =====================
			if (status_code == StatusCode.Success) {
				
				XmlNode	error				= node_data.SelectSingleNode("descendant::status_code");
				status_code					= (StatusCode)int.Parse(error.InnerText);
				
				switch (status_code) {
				case StatusCode.ItemIDVnvalid:
					break;
				case StatusCode.DeviceTypeInvalid:
					break;
				case StatusCode.DatabaseWasProblem:
					break;
				case StatusCode.TokenInvalid:
					break;
				case StatusCode.Success:
					coin					= int.Parse(Utilities.GetNodeText(node_data, "coin"));
					// Each items element is classified by its item text. Example: an element with
					// item IT01, quantity 3 and id 5 sets itemTypeAP to IT01, quantityAp to 3 and
					// idAP to 5. Elements with other codes are ignored; if two share a code, the
					// later one overwrites the earlier, and an absent kind keeps 0 and empty.
					XmlNodeList itemNodes	= node_data.SelectNodes("descendant::items");
					if(itemNodes != null) {
						foreach(XmlNode item in itemNodes) {

							string tmp = Utilities.GetNodeText(item, "item");

							if( tmp == ShopAPIController.ItemHealAP) {
								itemTypeAP		= Utilities.GetNodeText (item, "item");
								quantityAp		= int.Parse(Utilities.GetNodeText (item, "quantity"));
								idAP			= int.Parse(Utilities.GetNodeText (item, "id"));
							} else if (tmp == ShopAPIController.ITemHeartLove) {
								itemTypeLove	= Utilities.GetNodeText (item, "item");
								quantityLove	= int.Parse(Utilities.GetNodeText (item, "quantity"));
								idLove			= int.Parse(Utilities.GetNodeText (item, "id"));
							}
						}
					}
					break;
				}
			}
			
			if (oncomplete != null)
				oncomplete(
					coin,
					idAP,
					itemTypeAP,
					quantityAp,
					idLove,
					itemTypeLove,
					quantityLove,
					status_code
				);
			}
		);
	}
	
	/// <summary>
	/// Unlike the two methods above, oncomplete here is invoked only inside the transport-success
	/// branch, so a failed request produces no callback.
	/// </summary>
	public void PurchaseCoinWithApple(string userID, string userToken, string receipt, int deviceType, PurchaseCoinWithAppleDelegate oncomplete) {
		string api_url	= Settings.ServerURL + API_BUY_COIN_WITH_APPLE_PURCHASE;
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_id",		userID);
		parameters.Add("token",			userToken);
		parameters.Add("receipt",		receipt);
		parameters.Add("device_type",	deviceType.ToString());

		SingletonBehaviour<ServiceAPI>.shared.api_request(
			api_url,
			parameters,
			RequestMethod.POST,
			(node_data, status_code) => {
				// =====================
				// 		Parse Data
				// =====================
				if (status_code == StatusCode.Success) {
					// userId and coin stay empty and 0 for any server status other than Success.
					string	userId	= string.Empty;
					int		coin	= 0;
					
					XmlNode	error			= node_data.SelectSingleNode("descendant::status_code");
					status_code				= (StatusCode)int.Parse(error.InnerText);
					
					switch (status_code) {
					case StatusCode.Success:
						coin			= int.Parse(Utilities.GetNodeText(node_data, "coin"));
						userId			= Utilities.GetNodeText(node_data, "user_id");
						
						break;
					default:
						
						
						break;
					}
					
					if (oncomplete != null)
						oncomplete(
							userId,
							coin,
							status_code
						);
				}
			}
		);
	}
	
	/// <summary>
	/// Same flow as PurchaseCoinWithApple, but the purchase is identified by coinLinkID and no
	/// device type is sent.
	/// </summary>
	public void PurchaseCoinWithGoogle(string userID, string userToken, string coinLinkID, PurchaseCoinWithGoogleDelegate oncomplete) {
		string api_url	= Settings.ServerURL + API_BUY_COIN_WITH_GOOGLE_PURCHASE;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_id",		userID);
		parameters.Add("token",			userToken);
		parameters.Add("coin_link_id",	coinLinkID);
		SingletonBehaviour<ServiceAPI>.shared.api_request(
			api_url,
			parameters,
			RequestMethod.POST,
			(node_data, status_code) => {
				// =====================
				// 		Parse Data
				// =====================
				if (status_code == StatusCode.Success) {
					string	userId	= string.Empty;
					int		coin	= 0;
					
					XmlNode	error			= node_data.SelectSingleNode("descendant::status_code");
					status_code				= (StatusCode)int.Parse(error.InnerText);
					
					switch (status_code) {
					case StatusCode.Success:
						coin			= int.Parse(Utilities.GetNodeText(node_data, "coin"));
						userId			= Utilities.GetNodeText(node_data, "user_id");
						
						break;
					default:
						
						
						break;
					}
					
					if (oncomplete != null)
						oncomplete(
						userId,
						coin,
						status_code
						);
				}
			});
	}

	/// <summary>
	/// Same flow again, forwarding stringToDecrypt as the string_to_decrypt field; the callback is
	/// likewise skipped when the transport fails.
	/// </summary>
	public void PurchaseCoinWithAppmart(string userID, string userToken, string stringToDecrypt, PurchaseCoinWithAppmartDelegate oncomplete) {
		string api_url	= Settings.ServerURL + API_BUY_COIN_WITH_APPMART_PURCHASE;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_id",		userID);
		parameters.Add("token",			userToken);
		parameters.Add("string_to_decrypt",	stringToDecrypt);
		SingletonBehaviour<ServiceAPI>.shared.api_request(
			api_url,
			parameters,
			RequestMethod.POST,
			(node_data, status_code) => {
				// =====================
				// 		Parse Data
				// =====================
				if (status_code == StatusCode.Success) {
					string	userId	= string.Empty;
					int		coin	= 0;

					XmlNode	error			= node_data.SelectSingleNode("descendant::status_code");
					status_code				= (StatusCode)int.Parse(error.InnerText);

					switch (status_code) {
					case StatusCode.Success:
						coin			= int.Parse(Utilities.GetNodeText(node_data, "coin"));
						userId			= Utilities.GetNodeText(node_data, "user_id");

						Debug.Log("user_id:" + userId);
						Debug.Log("coin:" + coin);
						// server response is most recent coin therefore we don't need to add past value

						break;
					default:


						break;
					}
					
					if (oncomplete != null)
						oncomplete(
						userId,
						coin,
						status_code
						);
				}
			});
	}
}
