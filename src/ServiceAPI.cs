/*
 * Runs HTTP requests with Unity's WWW inside coroutines, returning the response XML's data node to
 * api_request callbacks and raw bytes to api_request_download callbacks. Each pending request sits
 * in networkList as a NetworkObject while awaited; FixedUpdate polls them and disposes any that
 * run past TIME_OUT. GET parameters go into the query string and POST parameters into a form, and
 * both send the fixed header pair. A TokenInvalid status code in a response loads the top scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// ServiceAPI.
/// </summary>
public class ServiceAPI : SingletonBehaviour<ServiceAPI> {

	/// <summary>
	/// Network Object.
	/// </summary>
	public class NetworkObject
	{
		public WWW www;
		public float time;
		public ServiceAPI.CompleteDelegate oncomplete;
		private bool running;
			
		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceAPI.NetworkObject"/> class.
		/// </summary>
		public NetworkObject()
		{
			time = 0;
		}

		public void Start()
		{
			running = true;
			// Update measures elapsed time from this Time.time stamp.
			time = Time.time;
		}

		public void Stop()
		{
			running = false;
		}

		public bool Update()
		{
			if( running )
			{
				// Times out only while running, after more than TIME_OUT seconds, and only for an
				// existing unfinished WWW; returning false makes FixedUpdate dispose it.
				if( Time.time - time > TIME_OUT && www != null && !www.isDone )
				{
					running = false;
					if( oncomplete != null )
					{
						oncomplete( null, StatusCode.RequestTimeOut );
					}
					return false;
				}
			}
			return true;
		}
	}

	public List<NetworkObject> networkList = new List<NetworkObject>();

	public const string header_key = "REQUEST_IITIME";
	public const string header_value = "YOUR_REQUEST_HEADER_VALUE";
	/// <summary>
	/// Seconds, matching Time.time: 10 * 60 = 600, so requests wait up to ten minutes.
	/// </summary>
	public const float TIME_OUT = 10 * 60.0f; //10 minutes

	void FixedUpdate()
	{
		foreach( NetworkObject net_obj in networkList )
		{
			if( !net_obj.Update() )
			{
				// Nulling www makes the awaiting coroutine's later null check fail: _api_request
				// then runs no callback, while _api_request_download reports Failed.
				net_obj.www.Dispose();
				net_obj.www = null;
				net_obj.Stop();
			}
		}
	}

	public Hashtable GetHeader()
	{
		Hashtable header = new Hashtable();
		header.Add( header_key, header_value );
		return header;
	}

	protected WWW getWWW( string url )
	{
		return getWWW( url, null );
	}

	protected WWW getWWW( string url, Dictionary<string, string> dic )
	{
		string url_build = url;
		// The query string is built by plain concatenation without escaping: {a:1, b:2} turns url
		// into url?a=1&b=2, in enumeration order.
		if( dic != null && dic.Count > 0 )
		{
			int i = 0;
			foreach(KeyValuePair<string, string> kvp in dic  )
			{
				if( i == 0 )
				{
					url_build += "?";
				}
				else
				{
					url_build += "&";
				}
				url_build += kvp.Key + "=" + kvp.Value;
				i++;
			}
		}
		return new WWW( url_build, new System.Byte[ 1 ], GetHeader() );
	}

	protected WWW postWWW( string url, Dictionary<string, string> dic )
	{		
		WWWForm wwwForm = new WWWForm();
		WWW www;
		if( dic != null )
		{
			foreach( KeyValuePair<string, string> kvp in dic  )
			{
				wwwForm.AddField( kvp.Key, kvp.Value );
			}
			www = new WWW( url, wwwForm.data, GetHeader() );
		}
		else
		{
			www = new WWW( url, null, GetHeader() );
		}
		return www;
	}

	private void CheckStatusCode(StatusCode code)
	{
		// On the top scene nothing happens, so TokenInvalid there does not load it again; codes
		// other than TokenInvalid are ignored everywhere.
		string level = Application.loadedLevelName;
        if (level.Equals("1-TopScene")) return;
        switch (code)
        {
            case StatusCode.TokenInvalid :
			SceneLevel.Load( "1-TopScene" );
			break;
        }
	}

	public delegate void CompleteDelegate( XmlNode node_data, StatusCode status_code ); 
	public delegate void CompleteMasterDelegate( byte[] data, StatusCode status_code );

	/// <summary>
	/// apis the request.
	/// </summary>
	/// <param name="api_url">API endpoint URL</param>
	/// <param name="parameters"></param>
	/// <param name="method"></param>
	/// <param name="oncomplete"></param>
	public void api_request( string api_url, Dictionary<string, string> parameters, RequestMethod method, CompleteDelegate oncomplete )
	{
		MainScript.addString( string.Format( "[ServiceAPI] -api_request" ) );
		NetworkObject net_obj = new NetworkObject();
		// Stored so a timeout in NetworkObject.Update can report RequestTimeOut to the same
		// callback.
		net_obj.oncomplete = oncomplete;
		StartCoroutine( _api_request( net_obj, api_url, parameters, method, oncomplete ) );
	}

	public void api_request_download( string api_url, Dictionary<string, string> parameters, RequestMethod method, CompleteMasterDelegate oncomplete )
	{
		NetworkObject net_obj = new NetworkObject();
		// No callback is stored on net_obj here, so a timeout raises nothing from Update.
		StartCoroutine( _api_request_download( net_obj, api_url, parameters, method, oncomplete ) );
	}

	private IEnumerator _api_request( NetworkObject net_obj, string api_url, Dictionary<string, string> parameters, RequestMethod method, CompleteDelegate oncomplete )
	{
		MainScript.addString( string.Format( "[ServiceAPI] -_api_request" ) );
        // Fails at once with NoInternetConnection, before any WWW is created or tracked.
        if( UnityEngine.Application.internetReachability == NetworkReachability.NotReachable )
		{
			if( oncomplete != null )
			{
				oncomplete( null, StatusCode.NoInternetConnection );
			}
			yield break;
		}
		WWW www;
		if( method == RequestMethod.GET )
		{
			www = getWWW( api_url, parameters );
		}
		else
		{
			www = postWWW( api_url, parameters );
		}

		net_obj.www = www;
		net_obj.Start();
		networkList.Add( net_obj );

		yield return www;
        
        // Stop and Remove after the wait keep FixedUpdate from timing out a finished request.
        net_obj.Stop();
		networkList.Remove( net_obj );

        // A null www means FixedUpdate already timed this request out; then no callback runs here.
        if (net_obj.www != null && net_obj.www.isDone)
        {

			if( string.IsNullOrEmpty( www.error ) )
			{
				StatusCode status_code = StatusCode.Failed;
				string xml = www.text;

				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(xml);

				// Expects a data element holding a status_code element, and the response text must
				// parse as XML.
				XmlNode nodeData = xmlDoc.SelectSingleNode("descendant::data");
				XmlNode nodeCode = nodeData.SelectSingleNode("descendant::status_code");

				if (!string.IsNullOrEmpty(nodeCode.InnerText)) {
					// The parsed code only drives CheckStatusCode; the callback still receives
					// Success whenever the HTTP request had no error.
					status_code = (StatusCode)int.Parse(nodeCode.InnerText);
					CheckStatusCode (status_code);
				}

				if( oncomplete != null )
				{
					oncomplete( nodeData, StatusCode.Success);
				}
			}
			else
			{
				if( oncomplete != null )
				{
					oncomplete( null, StatusCode.Failed );
				}
			}
			www.Dispose();
		}
	}

	private IEnumerator _api_request_download(NetworkObject net_obj, string api_url, Dictionary<string, string> parameters, RequestMethod method, CompleteMasterDelegate oncomplete )
	{
		if( UnityEngine.Application.internetReachability == NetworkReachability.NotReachable )
		{
			if( oncomplete != null )
			{
				oncomplete( null, StatusCode.NoInternetConnection );
			}
			yield break;
		}
		WWW www;
		if( method == RequestMethod.GET )
		{
			www = getWWW( api_url, parameters );
		}
		else
		{
			www = postWWW( api_url, parameters );
		}

		net_obj.www = www;
		net_obj.Start();
		networkList.Add( net_obj );

		yield return www;

		net_obj.Stop();
		networkList.Remove( net_obj );

        // Unlike _api_request, a request whose www was cleared or left unfinished still reports
        // Failed here.
        if (net_obj.www != null && net_obj.www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                if( oncomplete != null )
			    {
				    oncomplete( www.bytes, StatusCode.Success);
			    }
            }
            else
            {
                if( oncomplete != null )
			    {
				    oncomplete( null, StatusCode.Failed );
			    }
            }
			www.Dispose();
		}
        else
        {
            if (oncomplete != null)
            {
                oncomplete(null, StatusCode.Failed);
            }
        }
	}
}
