/*
 * Sends two authenticated POST calls to the server and turns their XML replies into delegate
 * callbacks. Both methods build a parameter dictionary with user_id and token, and SetStory also
 * adds story_id. Each passes the dictionary to ServiceAPI.shared.api_request. The response
 * callback checks the transport status first, then replaces it with the status_code stored in the
 * response body. Only when both report success does it read the results node. Callers always get a
 * callback, even on failure, with empty strings or a null node.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using VelterexApi.DatabaseStrategy;

public class AlbumAPIController
{
	#region API ControllerRadar
	const string API_SET_STORY 		= "Users/setStory";
	const string API_GET_LISTALBUM 	= "Users/getAlbumList";

	public AlbumAPIController ()
	{

	}

	public void SetStory(string user_id , string token, string story_id, SetStoryDelegate oncomplete)
	{
		string url 						= Settings.ServerURL + API_SET_STORY;
		Dictionary<string, string> para = new Dictionary<string, string>();
		para.Add ("story_id", story_id);
		para.Add ("user_id", user_id);
		para.Add ("token", token);
		
		ServiceAPI.shared.api_request(url, para, RequestMethod.POST, (XmlNode node_data, StatusCode status_code) =>
		                              {
			// Both values stay empty unless the transport and the body status both report success,
			// so a failed call still reaches the delegate with empty strings.
			string new_story_id			= string.Empty;
			string love_ratio 			= string.Empty;
			if (status_code == StatusCode.Success) {
				XmlNode node_status 	= node_data.GetNode("status_code");
				// The status from the body overrides the transport status, so a delivered reply
				// can still report failure to the caller.
				status_code				= (StatusCode)(int.Parse(node_status.InnerText));
				
				if (status_code == StatusCode.Success) {
					XmlNode node_result 	= node_data.GetNode("results");
					
					new_story_id			= node_result.GetNodeText("story_id");
					love_ratio				= node_result.GetNodeText("love_ratio");

				}
			}
			
			if (oncomplete != null) {
				oncomplete.Invoke (new_story_id, love_ratio, status_code);
			}
		});
	}
	
	public void GetListAlbum(string user_id, string token, GetListAlbumDelegate oncomplete)
	{
		string url 						= Settings.ServerURL + API_GET_LISTALBUM;
		Dictionary<string, string> para = new Dictionary<string, string>();
		para.Add ("user_id", user_id);
		para.Add ("token", token);

		ServiceAPI.shared.api_request(url, para, RequestMethod.POST, (XmlNode node_data, StatusCode status_code) =>
		                              {
			// Stays null unless both status checks succeed, so receivers must check the status
			// before reading it.
			XmlNode node_result			= null;
			if (status_code == StatusCode.Success) {
				XmlNode node_status 	= node_data.GetNode("status_code");
				status_code				= (StatusCode) (int.Parse(node_status.InnerText));
				if (status_code == StatusCode.Success)
				{
					node_result 		= node_data.GetNode("results");
				}
			}
			
			if (oncomplete != null) {
				oncomplete.Invoke (node_result, status_code);
			}
		});
	}
	#endregion
	
	#region Delegate
	public delegate void SetStoryDelegate(string story_id, string love_ratio, StatusCode statusCode);
	public delegate void GetListAlbumDelegate(XmlNode result, StatusCode statusCode);
	#endregion
}
