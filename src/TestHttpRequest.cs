using UnityEngine;
using System.Collections;
using System.Net;
using System.IO;

public class TestHttpRequest : MonoBehaviour {
    public string url;
    WWW www;
    /// <summary>
    /// Time of the last progress log, used to throttle logging to about once a second.
    /// </summary>
    float time;
    // Use this for initialization
    void Start () {
        StartCoroutine(requestFile(url));
	}
	
	// Update is called once per frame
	void Update () {
        // www is non-null only while requestFile is running.
        if (www != null && !www.isDone)
        {
            if (Time.time - time > 1)
            {
                time = Time.time;
                Debug.Log("Download percent: " + www.progress);
            }
        }
	}

    IEnumerator requestFile(string url)
    {
        // Supplying a form makes WWW send a POST.
        WWWForm form = new WWWForm();
        form.AddField("apps_key", "YOUR_APPS_KEY");
        form.AddField("date", string.Empty);

        www = new WWW(url, form);
        Debug.Log("Downloading... " + url);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // Wraps the bytes in a stream so the same SaveFileStream serves both download paths.
            MemoryStream stream = new MemoryStream(www.bytes);

            string file_path = GetFileSaveLocation(url, Application.persistentDataPath, "download/");

            SaveFileStream(file_path, stream);
        }
        else
        {
            Debug.LogError(www.error);
        }

        Debug.Log("Download done!");
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Example: ".../download/x/y.bin" with save_location S creates folder S/x and returns
    /// "S/x/y.bin". A single segment saves directly into S.
    /// </summary>
    public static string GetFileSaveLocation(string url, string save_location, string split)
    {
        int i = url.IndexOf(split);
        string[] sub_dirs = url.Substring(i + split.Length, url.Length - i - split.Length).Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);

        string full_path = sub_dirs.Length > 1 ? sub_dirs[0] : string.Empty;

        for (int index = 1; index < (sub_dirs.Length - 1); index++)
        {
            full_path += "/" + sub_dirs[index];
        }

        full_path = save_location + "/" + full_path;

        string file_name = sub_dirs[sub_dirs.Length - 1];
        CheckInsideFolder(save_location, full_path);
        CheckInsideFolder(save_location, full_path + "/" + file_name);

        if (!Directory.Exists(full_path))
        {
            Directory.CreateDirectory(full_path);
        }

        return full_path + "/" + file_name;
    }

    /// <summary>
    /// Throws IOException unless the fully resolved path lies under folder; the forced trailing
    /// separator stops sibling folders with the same prefix from matching.
    /// </summary>
    private static void CheckInsideFolder(string folder, string file_path)
    {
        string root = Path.GetFullPath(folder + "/");
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            root += Path.DirectorySeparatorChar;
        if (!Path.GetFullPath(file_path).StartsWith(root, System.StringComparison.Ordinal))
            throw new IOException("Download path leaves the save folder: " + file_path);
    }

    public static void DownloadAndSaveFile(string url, string save_location)
    {
        // Create a request for the URL. 		
        WebRequest request = WebRequest.Create(url);
        // If required by the server, set the credentials.
        request.Credentials = CredentialCache.DefaultCredentials;
        // GetResponse below blocks the calling thread until the server answers.
        request.Method = "POST";         
        // Get the response.
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        // Display the status.
        Debug.Log(response.StatusDescription);
        // Get the stream containing content returned by the server.
        Stream dataStream = response.GetResponseStream();

        string file_path = GetFileSaveLocation(url, save_location, "download/");
        SaveFileStream(file_path, dataStream);        
        
        // Cleanup the streams and the response.
        dataStream.Close();
        response.Close();
    }

    public static void SaveFileStream(string file_name, Stream dataStream)
    {
        // Disposing the BinaryReader also closes dataStream.
        using (BinaryReader stream = new BinaryReader(dataStream))
        {
            long ln = 0;

            using (FileStream writer = File.Create(file_name))
            {
                int buffsize = 2048;

                byte[] buffer = new byte[buffsize];

                while (true)
                {
                    // Read returns 0 at end of stream, which ends the loop; ln accumulates the
                    // total bytes written.
                    buffsize = stream.Read(buffer, 0, buffer.Length);
                    ln += buffsize;
                    if (buffsize > 0)
                    {
                        writer.Write(buffer, 0, buffsize);
                    }
                    else
                    {
                        break;
                    }
                }
                Debug.Log("Done writting file:" + file_name + " (" + ln + ")");
            }
        }
    }

}
