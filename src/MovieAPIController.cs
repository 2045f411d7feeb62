/*
 * Asks the server about a movie file. GetVideo posts the file name and the caller's last-change
 * value through the shared ServiceAPI singleton, then reports a link, a server time and a status.
 * When the transport succeeds, the reply's status_code node replaces that status. Both strings are
 * filled only when this code reads Success, so callers get empty strings otherwise.
 */
using System.Collections.Generic;
using System.Xml;


using UnityEngine;

public class MovieAPIController
{
    private const string API_GET_VIDEO = "masters/getVideoFile";

    public delegate void GetVideoDelegate (string video_link, string server_time, StatusCode statusCode);

    public void GetVideo (string file_name, string last_change, GetVideoDelegate oncomplete = null)
    {
        string link = Settings.ServerURL + API_GET_VIDEO;

        var dic = new Dictionary<string, string> ();
        dic.Add ("file_name", file_name);
        dic.Add ("last_change", last_change);

        SingletonBehaviour<ServiceAPI>.shared.api_request (link, dic, RequestMethod.POST, oncomplete: delegate(XmlNode node_data, StatusCode status_code) {
            string result_video = string.Empty;
            string result_time = string.Empty;

            if (status_code == StatusCode.Success) {
                XmlNode node = Utilities.GetNode (node_data, "status_code");
                // A transport Success can become another code here, such as NoNewVideoFile, which
                // MovieScript answers by using its cached copy.
                status_code = (StatusCode)int.Parse (node.InnerText);
                if (status_code == StatusCode.Success) {
                    result_video = Utilities.GetNodeText (node_data, "video_link");
                    result_time = Utilities.GetNodeText (node_data, "server_time");
                }
            }

            if (oncomplete != null) {
                oncomplete (result_video, result_time, status_code);
            }
        });
    }
}
