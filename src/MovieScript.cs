/*
 * Fetches a movie, plays it full screen and then returns to the scene it came from. Callers set
 * the static movieName and lastScene before this component exists, because movPath is built from
 * movieName when the instance is created. Start asks MovieAPIController whether the server has a
 * newer file. completeGetVideo then picks a fresh download, the cached copy or an error popup.
 * PlayStreamingVideo downloads, saves the server time and plays. OnGUI draws the progress or error
 * popup from the shared flags.
 */
using System.Collections;
using System.IO;

using UnityEngine;

public class MovieScript : MonoBehaviour
{
    public static string lastScene;
    public static string movieName;
    /// <summary>
    /// Built once per instance from the static movieName, so later changes to movieName do not
    /// reach it. PlayStreamingVideo downloads from this path.
    /// </summary>
    string movPath = Settings.VideoURL + movieName;
    private string videoFile;
    private bool isShowNetworkErrorPopup;
    private bool isShowLoading;
    private bool isPlayed;
    private string serverTime;
    TR_USERS user;
    MovieAPIController movieAPIController;

    WWW www;
    private void Start ()
    {
        user = TopDataController.getUser ();
        movieAPIController = new MovieAPIController ();
        getVideoFile ();
        isShowLoading = false;

        // Cached copy of the movie in persistent storage, one file per movieName.
        videoFile = Application.persistentDataPath + "/" + movieName;

    }

    void getVideoFile ()
    {
        // Sends the server time saved after the last successful download. Before any download
        // nothing is stored under this key, so GetString's default is sent.
        movieAPIController.GetVideo (movieName, PlayerPrefs.GetString ("VDTime" + movieName), completeGetVideo);
    }

    void completeGetVideo (string video_link, string server_time, StatusCode statusCode)
    {
        if (statusCode == StatusCode.Success) {
            isShowLoading = true;
            // The server has a newer file, so the cache is removed and PlayStreamingVideo must
            // download again instead of replaying the old copy.
            if (File.Exists (videoFile)) {
                File.Delete (videoFile);
            }
            serverTime = server_time;

            StartCoroutine (PlayStreamingVideo (video_link));
        }

        // Nothing newer on the server: the coroutine plays the cached file if it exists and
        // downloads movPath only when it is missing. Status codes other than the three handled
        // here leave both popups hidden.
        if (statusCode == StatusCode.NoNewVideoFile) {
            isShowLoading = true;
            StartCoroutine (PlayStreamingVideo (movPath));
        }
        else if (statusCode == StatusCode.Failed) {
            isShowLoading = false;
            isShowNetworkErrorPopup = true;
        }
    }

    private IEnumerator PlayStreamingVideo (string url)
    {
        isPlayed = false;
        // Playback always reads the local file, so a fresh movie is written to disk before it
        // plays.
        string playVideoFile = "file://" + videoFile;
        if (File.Exists (videoFile)) {

        }
        else {
            // The download comes from movPath, not from the url argument.
            www = new WWW (movPath);
            yield return www;
            if (www != null && www.isDone && www.error == null) {

                FileStream stream = new FileStream (videoFile, FileMode.Create);
                stream.Write (www.bytes, 0, www.bytes.Length);
                stream.Close ();
                // Saved only after the file is written, so after a failed download the next
                // request sends the previous time again.
                PlayerPrefs.SetString ("VDTime" + movieName, serverTime);
            }
            else {
                isShowNetworkErrorPopup = true;
                isShowLoading = false;
                yield break;
            }
        }

        isShowLoading = false;
        Handheld.PlayFullScreenMovie (playVideoFile, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFill);

        // A user whose tutorial value is 0 gets playvideotutorial set to 1, both here and when
        // loading is cancelled in OnGUI.
        if (user.tutorial == 0) {
            PlayerPrefs.SetInt ("playvideotutorial", 1);
        }
        Application.LoadLevel (lastScene);
    }

    void OnGUI ()
    {
        if (isShowLoading) {
            Rect rectPopup = GuiHelper.RectWithRatio (0.2f, (1f - GuiHelper.OtherRatio (0.6f, 1f, true)) / 2f, 0.6f, GuiHelper.OtherRatio (0.6f, 1f, true));
            GUI.DrawTexture (rectPopup, GuiHelper.getNormalTexture ("JP-Real/4-Album/bg_popup"));

            GUI.DrawTexture(new Rect(rectPopup.x, rectPopup.y,rectPopup.width,rectPopup.height * 0.55f),GuiHelper.getNormalTexture("JP-Real/1-Top/textdownload"));

            if (www != null) {
                // progress runs from 0 to 1; for example 0.456 becomes 45.6, which the int cast
                // truncates to 45%.
                GuiHelper.drawText( new Rect(new Vector2(rectPopup.x, rectPopup.y + rectPopup.height * 0.55f), new Vector2(rectPopup.width, rectPopup.height * 0.1f)), (int)(www.progress * 100f) + "%", true, TextAnchor.MiddleCenter, 35, Color.white);
            }
            else {
                GuiHelper.drawText( new Rect(new Vector2(rectPopup.x, rectPopup.y + rectPopup.height * 0.55f), new Vector2(rectPopup.width, rectPopup.height * 0.1f)), "0%", true, TextAnchor.MiddleCenter, 35, Color.white);
            }

            GUI.DrawTexture (new Rect (new Vector2(rectPopup.x + 0.3f * rectPopup.width, rectPopup.y + 0.75f * rectPopup.height), new Vector2(0.4f * rectPopup.width,0.15f * rectPopup.height)), GuiHelper.getNormalTexture ("JP-Real/4-Album/btn_cancel"));
            // An invisible button over the drawn cancel texture. Tapping it leaves for lastScene
            // with the same tutorial flag as after playback.
            if (GUI.Button (new Rect (new Vector2 (rectPopup.x + 0.3f * rectPopup.width, rectPopup.y + 0.75f * rectPopup.height), new Vector2 (0.4f * rectPopup.width,0.15f * rectPopup.height)), string.Empty, GUIStyle.none)) {
                if (user.tutorial == 0) {
                    PlayerPrefs.SetInt ("playvideotutorial", 1);
                }
                Application.LoadLevel (lastScene);

            }

        }
        if (isShowNetworkErrorPopup) {
            Rect rectPopup = GuiHelper.RectWithRatio (0.2f, (1f - GuiHelper.OtherRatio (0.6f, 1f, true)) / 2f, 0.6f, GuiHelper.OtherRatio (0.6f, 1f, true));
            GUI.DrawTexture (rectPopup, GuiHelper.getNormalTexture ("JP-Real/4-Album/bg_popup"));
            GUI.DrawTexture (new Rect (new Vector2(rectPopup.x + 0.2f * rectPopup.width, rectPopup.y + 0.1f * rectPopup.height), new Vector2(0.6f * rectPopup.width, 0.6f * rectPopup.height)), GuiHelper.getNormalTexture ("JP-Real/Network/textnetwork"));
            GUI.DrawTexture (new Rect (new Vector2(rectPopup.x + 0.3f * rectPopup.width, rectPopup.y + 0.75f * rectPopup.height), new Vector2(0.4f * rectPopup.width,0.15f * rectPopup.height)), GuiHelper.getNormalTexture ("JP-Real/4-Album/btn_ok"));
            // OK hides the error and repeats the whole request, so a retry goes back through
            // completeGetVideo.
            if (GUI.Button (new Rect (new Vector2(rectPopup.x + 0.3f * rectPopup.width, rectPopup.y + 0.75f * rectPopup.height), new Vector2(0.4f * rectPopup.width,0.15f * rectPopup.height)), string.Empty, GUIStyle.none)) {
                isShowNetworkErrorPopup = false;
                getVideoFile ();
            }

        }

    }


    void Update ()
    {
    }
}
