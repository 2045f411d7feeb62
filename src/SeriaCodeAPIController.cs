/*
 * Redeems a serial code and reports a coin count with a status. The user id, token and code are
 * sent by POST through the shared ServiceAPI singleton. When the transport succeeds, the reply's
 * own status_code replaces it, and coin is parsed only when that code is Success. Transport
 * failures collapse into SerialcodeFailed or Failed. coinServer stays 0 whenever no coin is read.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SeriaCodeAPIController
{
		public const string ItemHealAP = "IT01";
		public const string ITemHeartLove = "IT02";

	string API_SERIAL_CODE = "Shops/getGiftFromSerialCode";

	public delegate void SerialCodeDelegate (int coin, StatusCode statusCode);

	public void SerialCode (string userId, string userToken, string serialCode, SerialCodeDelegate oncomplete = null)
	{
		string url = Settings.ServerURL + API_SERIAL_CODE;
		
		var dictionary = new Dictionary<string, string> ();
		dictionary.Add ("user_id", userId);
		dictionary.Add ("token", userToken);
		dictionary.Add ("serial_code", serialCode);
		int coinServer = 0;
		SingletonBehaviour<ServiceAPI>.shared.api_request (url, dictionary, RequestMethod.POST, oncomplete: delegate(XmlNode node_data, StatusCode status_code) {
		    if (status_code == StatusCode.Success)
            {
				XmlNode node_status_code = node_data.SelectSingleNode ("descendant::status_code");
				status_code = (StatusCode)int.Parse (node_status_code.InnerText);
				// Only Success is handled here. Any other server code passes to the caller
				// unchanged, which is why SeriaCodeScript also tests DatabaseWasProblem.
				switch (status_code)
				{
				    case StatusCode.Success:
					XmlNodeList itemList = node_data.SelectNodes ("descendant::items");
						if (itemList != null)
                            {
						coinServer = int.Parse(Utilities.GetNodeText(node_data, "coin"));
						Debug.Log("coin serial:"+coinServer);
						status_code = StatusCode.Success;
						}
				        break;
				}
				    
            }else if(status_code == StatusCode.SerialcodeFailed || status_code == StatusCode.DatabaseWasProblem)
		    {
		        status_code = StatusCode.SerialcodeFailed;
		    }else
            {
                status_code = StatusCode.Failed;
            }

			if (oncomplete != null) {
				oncomplete (coinServer,status_code);

			}
		});

	}

}
