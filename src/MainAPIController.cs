/*
 * Wraps the server's user endpoints. Each public method builds a form dictionary of user id, token
 * and call-specific fields, posts it through the shared ServiceAPI singleton, and hands the parsed
 * outcome to a caller callback. A transport-level success is not final in most handlers: they then
 * read the status_code element from the XML reply and let it override the transport status. Love
 * point and user-database replies are also written into local storage before the callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class MainAPIController {
	
	/// <summary>
	/// Endpoint paths are appended directly to Settings.ServerURL, so any separator between them
	/// must already be part of that base URL.
	/// </summary>
	private const string API_REGISTER = "Users/register";
	private const string API_RESTORE_DATA = "Users/restoreDataOfUser";
	private const string API_DOWNLOAD_USER_DB = "Masters/generateTransactionTablesForSqlite3";
	private const string API_UPDATE_AP = "Users/updateApForTalk";
	private const string API_UPDATE_POINT = "Users/updateLoveRatio";
	private const string API_FINISH_TUTORIAL="Users/clearTutorial";
    private const string API_GET_CURRENT_TIME = "Users/getCurrentDateTime";


    // API Finish Tutorial
    public static void FinishTutorial(string user_id, string token, Callback oncomplete)
    {
        string url = Settings.ServerURL + API_FINISH_TUTORIAL;

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("user_id", user_id);
        data.Add("token", token);

        // The reply body is ignored here, so only the transport status reaches the callback; the
        // handlers below also read the body's status_code.
        SingletonBehaviour<ServiceAPI>.shared.api_request(url, data,RequestMethod.POST, (node, status_code) =>
        {
            if (oncomplete != null)
                oncomplete(status_code);

        });
    }

    // Register
	public static void Register(string login_id, string password, string device_id, string device_type, CallbackFunction oncomplete){
		register_or_restore(API_REGISTER, login_id, password, device_id, device_type, oncomplete);
	}
	public static void Restore(string login_id, string password, string device_id, string device_type, CallbackFunction oncomplete){
		register_or_restore(API_RESTORE_DATA, login_id, password, device_id, device_type, oncomplete);
	}
	/// <summary>
	/// Register and Restore differ only in endpoint path. The user_id and token passed on stay
	/// empty unless both the transport status and the body's status_code are Success and a results
	/// element exists.
	/// </summary>
	private static void register_or_restore(string api_name, string login_id, string password, string device_id, string device_type, CallbackFunction oncomplete){
		
		string url = Settings.ServerURL + api_name;
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("login_id", login_id);
		data.Add("password", password);
		data.Add("device_id", device_id);
		data.Add("device_type", device_type);
		
		SingletonBehaviour<ServiceAPI>.shared.api_request(url, data, RequestMethod.POST, (node_data, status_code) => {
			
			string user_id = string.Empty;
			string token = string.Empty;
			
			if(status_code == StatusCode.Success){
				
				XmlNode node_status = Utilities.GetNode(node_data, "status_code");
				// The body's numeric code replaces the transport status, so a server-side failure
				// reaches the callback even when the request itself worked; a number the enum does
				// not define is still cast through unchanged.
				status_code = (StatusCode) int.Parse(node_status.InnerText);
				
				if(status_code == StatusCode.Success){
					
					XmlNode node_results = Utilities.GetNode(node_data, "results");
					if(node_results != null){
						
						user_id = Utilities.GetNodeText(node_results, "user_id");
						token = Utilities.GetNodeText(node_results, "token");
					}
				}
				
			}
			
			if(oncomplete != null)
				oncomplete(user_id, token, status_code);
		});
	}
	
	// Download User DB
	public static void DownloadUserDB(string user_id, string token, Callback callback){
		string url = Settings.ServerURL + API_DOWNLOAD_USER_DB;
		Dictionary<string, string> data = new Dictionary<string, string> ();
		
		data.Add ("user_id", user_id);
		data.Add ("token", token);
		
		// On success the received database is saved before TopDataController.ResetUserData is
		// called. The callback runs whether or not the download succeeded, with only the download
		// status.
		SingletonBehaviour<ServiceAPI>.shared.api_request_download(url, data, RequestMethod.POST, (userDB, code) => {
			
			if(code == StatusCode.Success){
				
				ILocalData.UserDBQuery().saveDB(userDB);
                TopDataController.ResetUserData();
			}
			
			if(callback != null)
				callback(code);
					
		});
	}
	
	// Tuong tac love point that
	public static void UpdatePointByNormalSerif(string user_id, string token, string serif_id, bool hasDouble, UpdatePointDelegate oncomplete)
	{
        MainScript.addString(string.Format("[MainAPIController] -UpdatePointByNormalSerif "));
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("user_id",user_id);
		parameters.Add("token",token);
		// This call sends serif_type 1 with no position; UpdatePointByQuizz sends 2 plus the
		// answer position. The bool becomes "1" or "0" in the double field.
		parameters.Add("serif_type","1");
		parameters.Add("serif_id",serif_id);
		parameters.Add("double", hasDouble ? "1" : "0");
		
		UpdateLovePoint(parameters,oncomplete);
	}
	
	public static void UpdatePointByQuizz(string user_id, string token, string serif_id, int answer_id, bool hasDouble, UpdatePointDelegate oncomplete)
	{
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("user_id",user_id);
		parameters.Add("token",token);
		parameters.Add("serif_type","2");
		parameters.Add("serif_id",serif_id);
		// answer_id travels under the name position as a decimal string, e.g. 3 becomes "3".
		parameters.Add("position", answer_id.ToString());
		parameters.Add("double", hasDouble ? "1" : "0");
		
		UpdateLovePoint(parameters,oncomplete);
	}
	
	private static void UpdateLovePoint(Dictionary<string,string> parameters,UpdatePointDelegate oncomplete)
	{
        MainScript.addString(string.Format("[MainAPIController] -UpdateLovePoint "));

		string url = Settings.ServerURL + API_UPDATE_POINT;

        SingletonBehaviour<ServiceAPI>.shared.api_request(url, parameters, RequestMethod.POST, (node_data, status_code) => {
			
			// Point stays 0 on failure, and only a success is written locally.
			float point = 0.0f;

            MainScript.addString(string.Format("[MainAPIController] -UpdateLovePoint /status_code : " + status_code));
			if(status_code == StatusCode.Success)
				status_code = (StatusCode) int.Parse(Utilities.GetNode(node_data, "status_code").InnerText);
			if(status_code == StatusCode.Success){
                MainScript.addString(string.Format("[MainAPIController] -UpdateLovePoint /node_data : " + node_data.InnerText));
				// The descendant axis finds the first love_ratio element at any depth below the
				// reply node, not only a direct child.
				XmlNode nodeLoveRatio = node_data.SelectSingleNode("descendant::love_ratio");
                MainScript.addString(string.Format("[MainAPIController] -UpdateLovePoint /nodeLoveRatio : " + nodeLoveRatio.InnerText));
                string temp = nodeLoveRatio.InnerText;
                MainScript.addString(string.Format("[MainAPIController] -UpdateLovePoint /point : " + temp));
				
				point = float.Parse(temp);
				
			}
            MainScript.addString(string.Format("[MainAPIController] -UpdateLovePoint /oncomplete : " + oncomplete));
			if(oncomplete != null)
			{
                // The local story row is written only on success and only when a callback was
                // supplied, so a null oncomplete skips the local write as well.
                if(status_code == StatusCode.Success)
                    MainDataController.SetLovePointForCurrentStory(point);
                MainScript.addString(string.Format("[MainAPIController] - SetLovePointForCurrentStory /love_point : " + point));
                oncomplete(point, status_code);
			}
		});
	}
	
	// Update AP
	public static void updateAP(string user_id, string token, string charater_id, string talk, int ap_number, UpdateAPDelegte oncomplete){
		
		string url = Settings.ServerURL + API_UPDATE_AP;
		
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("user_id", user_id);
		parameters.Add ("token", token);
		
		if(!string.IsNullOrEmpty(charater_id))
			parameters.Add ("character_id", charater_id);
		// character_id is sent only when non-empty. A non-empty talk is sent instead of time, so
		// ap_number is ignored whenever talk is given; with talk empty and ap_number 5, the
		// request carries time=5.
		if(!string.IsNullOrEmpty(talk))
			parameters.Add ("talk", talk);
		else
			parameters.Add ("time", ap_number.ToString());
		
		// The callback's timeLoad is Time.time minus this value, in seconds of scaled game time
		// between sending and the reply.
		float start = Time.time;
        SingletonBehaviour<ServiceAPI>.shared.api_request(url, parameters, RequestMethod.POST, (node_data, status_code) => {
			
			string apReturn = string.Empty;
            string server_time = string.Empty;
			
			if(status_code == StatusCode.Success){
				
				XmlNode node_status = Utilities.GetNode(node_data, "status_code");
				status_code = (StatusCode) int.Parse(node_status.InnerText);
				
				if(status_code == StatusCode.Success){
					
					XmlNode node_results = Utilities.GetNode(node_data, "results");
					if(node_results != null){
						
						apReturn = Utilities.GetNodeText(node_results, "ap");
                        // last_update_ap is read from the reply node itself, while ap comes from
                        // results; both reach the caller as raw strings.
                        server_time = Utilities.GetNodeText(node_data, "last_update_ap");
					}
				}
				
			}
			
			if(oncomplete != null)
				oncomplete(apReturn, server_time, Time.time - start, status_code);

		});
	}

    public static void GetCurrentTime(string user_id, string token, Action<string, StatusCode> oncomplete)
    {
        string url = Settings.ServerURL + API_GET_CURRENT_TIME;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("user_id", user_id);
        parameters.Add("token", token);

        float start = Time.time;
        SingletonBehaviour<ServiceAPI>.shared.api_request(url, parameters, RequestMethod.POST, (node_data, status_code) =>
        {
            string _current_server_time = string.Empty;
            
            if (status_code == StatusCode.Success)
            {

                XmlNode node_status = Utilities.GetNode(node_data, "status_code");
                status_code = (StatusCode)int.Parse(node_status.InnerText);

                // Unlike the other handlers, results is read even when the body's status_code is
                // not Success. A timestamp in a failed reply therefore still reaches the callback
                // along with that failure code.
                XmlNode node_results = Utilities.GetNode(node_data, "results");
                if (node_results != null)
                {
                    XmlNode _node_results = Utilities.GetNode(node_results, "current_date_time_of_sever");
                    if (_node_results != null)
                        _current_server_time = _node_results.InnerText;
                }
            }


            if (oncomplete != null)
                oncomplete(_current_server_time, status_code);

        });
    }
	
	#region delegate

	public delegate void CallbackFunction(string user_id, string token, StatusCode status_code);

	/// <summary>
	/// timeLoad is the elapsed Time.time seconds measured in updateAP.
	/// </summary>
	public delegate void UpdateAPDelegte(string apReturn, string server_time, float timeLoad, StatusCode status_code);
	public delegate void UpdatePointDelegate(float point, StatusCode status_code);
	public delegate void Callback(StatusCode status);
	
	#endregion
}
