/// <summary>
/// Describes one downloadable archive by URL and update stamp, and round-trips through JSON for
/// storage in PlayerPrefs.
/// </summary>
internal class ZipDownloadEntry
{
	public string url;
	public string file_name;
	public string file_last_update;

	public ZipDownloadEntry(string url, string file_last_update)
	{
		this.url = url;
		// file_name is the last non-empty path segment: a/b/c.zip/ gives c.zip.
		string[] items = url.Split (new string[]{ "/" }, System.StringSplitOptions.RemoveEmptyEntries);
		file_name = items [items.Length - 1];
		this.file_last_update = file_last_update;
	}

	public string ToJSON()
	{
		JSONObject obj = new JSONObject();
		obj.AddField ("url", url);
		obj.AddField ("file_last_update", file_last_update);
		obj.AddField ("file_name", file_name);
		return obj.ToString ();
	}

	public static ZipDownloadEntry Parse(string json)
	{
		JSONObject obj = new JSONObject (json, -2, false, false);
		string url = obj["url"].str;
		string file_name = obj["file_name"].str;
		string file_last_update = obj["file_last_update"].str;
		// The stored file_name is not read back; the constructor derives it from the URL again.
		return new ZipDownloadEntry (url, file_last_update);
	}
}
