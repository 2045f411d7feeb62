/*
 * Holds a queue of files to fetch, each described by a DownloadItem whose Url joins a server
 * prefix and a relative link. Callers take items through a locked cursor, write the finished bytes
 * to disk, and raise a completion counter that drives progress. Items set aside in a temp list are
 * saved one JSON object per line in PlayerPrefs, and GetListItem parses those lines back through
 * DownloadItem.Inst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DownloadItem
{
	public int index;
	public string link;
	public string last_change;
	public int check;
	public string link_server_resource;
	public DownloadItem(){
	}
	public string Url{
		get{ 
			return link_server_resource + link;
		}
	}
	public override string ToString ()
	{
		// Every value is written as a quoted string with no escaping, including the integers. That
		// is the shape Inst reads back: it takes .str of each field and runs int.Parse on the
		// numeric ones.
		return "{\"index\":\"" + index + "\",\"link\":\""+ link +"\",\"last_change\":\""+ last_change +"\",\"check\":\""+ check +"\",\"link_server_resource\":\""+ link_server_resource +"\"}";
	}
	/// <summary>
	/// Fills an HTTP GET sampler XML fragment: {0} becomes the request label and {1} the path, and
	/// every other property is fixed.
	/// </summary>
	public static string ToJmeterTestTagRequest(string name, string path)
	{
		string tab = "<HTTPSamplerProxy guiclass=\"HttpTestSampleGui\" testclass=\"HTTPSamplerProxy\" testname=\"Request {0}\" enabled=\"true\"> \n" +
"<elementProp name=\"HTTPsampler.Arguments\" elementType=\"Arguments\" guiclass=\"HTTPArgumentsPanel\" testclass=\"Arguments\" testname=\"User Defined Variables\" enabled=\"true\">\n" +
"<collectionProp name=\"Arguments.arguments\"/>\n" +
"</elementProp>\n" +
"<stringProp name=\"HTTPSampler.domain\"></stringProp>\n" +
"<stringProp name=\"HTTPSampler.port\"></stringProp>\n" +
"<stringProp name=\"HTTPSampler.connect_timeout\"></stringProp>\n" +
"<stringProp name=\"HTTPSampler.response_timeout\"></stringProp>\n" +
"<stringProp name=\"HTTPSampler.protocol\"></stringProp>\n" +
"<stringProp name=\"HTTPSampler.contentEncoding\"></stringProp>\n" +
"<stringProp name=\"HTTPSampler.path\">{1}</stringProp>\n" +
"<stringProp name=\"HTTPSampler.method\">GET</stringProp>\n" +
"<boolProp name=\"HTTPSampler.follow_redirects\">true</boolProp>\n" +
"<boolProp name=\"HTTPSampler.auto_redirects\">false</boolProp>\n" +
"<boolProp name=\"HTTPSampler.use_keepalive\">true</boolProp>\n" +
"<boolProp name=\"HTTPSampler.DO_MULTIPART_POST\">false</boolProp>\n" +
"<boolProp name=\"HTTPSampler.monitor\">false</boolProp>\n" +
"<stringProp name=\"HTTPSampler.embedded_url_re\"></stringProp>\n" +
"</HTTPSamplerProxy>\n" +
"<hashTree/>\n";
		return string.Format (tab, name, path);
	}
	/// <summary>
	/// Returns null for null or empty input. It also returns null for any line whose parsing
	/// throws, such as one with a non-numeric index, and logs the error together with the raw line.
	/// </summary>
	public static  DownloadItem Inst(string str)
	{
		if (str != null && str != string.Empty) {
			JSONObject obj = new JSONObject(str, -2, false, false);
			if(obj != null)
			try {
				return new DownloadItem(){
					index = int.Parse( obj["index"].str),
					link = obj["link"].str,
					last_change =  obj["last_change"].str,
					check =  int.Parse(obj["check"].str),
					link_server_resource = obj["link_server_resource"].str
				};
			}catch(System.Exception ex) {
				Debug.LogError("error DownloadItem:" + ex.Message + " =>Item :" + str);
			}
		}
		return null;
	}
}
public class ListFileDownload
{
	/// <summary>
	/// Cursor into list_files pointing at the next item to hand out; it is advanced under the lock.
	/// </summary>
	public int index;
	public List<DownloadItem> list_files = new List<DownloadItem>();
	public List<DownloadItem> list_files_temp = new List<DownloadItem>();
	private int totalFinish;

	public string timeDownload = string.Empty;
	
	public ListFileDownload()
	{
	}

	public bool IsDone
	{
		get
		{
			// True for an empty list or once the cursor has passed the last item. Check it before
			// calling GetFileDownload or GetDownloadItem, because they index the list without a
			// bounds check.
			return (list_files.Count == 0 || index >= list_files.Count) ;
		}
	}

	public float ProgressPercent
	{
		get
		{
			// Finished files divided by the total: 3 written out of 12 gives 0.25. An empty list
			// gives 0f/0f, which is NaN.
			return ((float)totalFinish) / ((float)list_files.Count);
		}
	}

	public string GetFileDownload()
	{
		string temp = string.Empty;
		// Reading and advancing the cursor under one lock keeps two callers from receiving the
		// same item.
		lock (this) {
				temp =  list_files[index].Url;
				index++;
		}

		return temp;
	}
	public DownloadItem GetDownloadItem()
	{
		DownloadItem item = null;
		lock (this) {
			item = list_files[index];
			index++;
		}
		
		return item;
	}

	public void SaveTexture(string full_path, byte[] byte_data)
	{
		// The lock keeps the write and the counter increment together, so every concurrent
		// completion is counted.
		lock (this) {
			System.IO.File.WriteAllBytes (full_path, byte_data);
		totalFinish++;
		Debug.Log ("Done downloading ... " + full_path);
		}
	}

	public void AddTemp()
	{
		// Records the item most recently handed out, at index-1. With index 0 nothing has been
		// handed out yet, so the call does nothing.
		if (index > 0 && index <= list_files.Count) {
			list_files_temp.Add (list_files [index-1]);
		}
	}
	public void AddTemp(DownloadItem item)
	{
		if (list_files_temp != null && item != null) {
			list_files_temp.Add (item);
		}
	}
	
	public void Add(DownloadItem item)
	{
		list_files.Add(item);
	}
	public void AddRange(IEnumerable<DownloadItem> list)
	{
		list_files.AddRange (list);
	}
	public static List<DownloadItem> GetListItem()
	{
		List<DownloadItem> temp = null;
		// GetString returns an empty string when the key is absent, so an unsaved list yields null
		// rather than an empty list.
		string saved_records = PlayerPrefs.GetString("FileNOtDownload");
		if (saved_records != string.Empty) {
			string[] items = saved_records.Split('\n');
			if (items.Length > 0) {
				temp = new List<DownloadItem>();
				for (int i = 0; i< items.Length; i++)
				{
					// The saved text ends with a newline, so the last split entry is empty. Inst
					// returns null for it and the entry is skipped.
					DownloadItem item = DownloadItem.Inst(items [i]);
					if (item != null) {
						temp.Add (item);
					}
				}
			}
		}
		return temp;
	}
	public void DeletePlayerPrefsFileTemp()
	{
		PlayerPrefs.DeleteKey("FileNOtDownload");
	}

	
	/// <summary>
	/// Saves the list U.R.L. not download.
	/// </summary>
	public void SaveListURLNotDownload()
	{
		if (list_files_temp.Count > 0) {
			string temp = string.Empty;
			for (int i = 0; i < list_files_temp.Count; i++) {
				temp += list_files_temp [i].ToString() + "\n";
			}
			
			if (temp != string.Empty) {
				PlayerPrefs.SetString ("FileNOtDownload", temp);
				// Also stores the same text under a key suffixed with timeDownload. The else
				// branch deletes only the unsuffixed key, so suffixed copies remain.
				PlayerPrefs.SetString ("FileNOtDownload_"+ timeDownload, temp);
			}
		}
		else{
			DeletePlayerPrefsFileTemp();
		}
	}
	public string GetListFileDownload()
	{
		string temp = string.Empty;
		for (int i = 0; i < list_files.Count; i++) {
			temp += list_files [i].ToString () + "\n";
		}
		return temp;
	}
}
