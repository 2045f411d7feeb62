/*
 * On resume outside Top, Shop and Movie, asks TopAPIController whether master data changed,
 * passing three stored timestamps. On either check result it downloads the table, then the zip,
 * then the file, each started from the previous one's success callback, while OnGUI draws a
 * progress popup. Any failure or timeout swaps in a network error popup, whose OK button reruns
 * the whole check. Both popup flags are static and shared.
 */
using UnityEngine;
using System.Timers;

public class LoveDeath : SingletonBehaviour<LoveDeath>
{
	public static bool isShowPopupDL = false;
	public static bool isShowNetworkErrorPopup = false;
	private string percentText = string.Empty;
	private static bool isMovie = false;
	private float percentDownloadFile = 0.0f;
	TopAPIController topAPIController = null;

	// Use this for initialization
	void Start ()
	{
		topAPIController = new TopAPIController ();
		topAPIController.topMonoBehaviour = this;
	}

	void OnGUI ()
	{	
		// The download popup is skipped while the error popup is up, so only one of them is drawn.
		if (!isShowNetworkErrorPopup && isShowPopupDL) {
			// x 0.2 with width 0.6 leaves 0.2 at each side, and (1 − h)/2 splits the leftover
			// height evenly for a box of height h.
			Rect popup = GuiHelper.RectWithRatio (0.2f, (1.0f - GuiHelper.OtherRatio (0.6f, 1.0f, true))/2, 0.6f, GuiHelper.OtherRatio (0.6f, 1.0f, true));
        	GUI.DrawTexture(popup,GuiHelper.getNormalTexture("JP-Real/4-Album/bg_popup"),ScaleMode.ScaleAndCrop);
			GUI.DrawTexture(new Rect(popup.x,popup.y,popup.width,popup.height*0.55f),GuiHelper.getNormalTexture("JP-Real/1-Top/textdownload"),ScaleMode.ScaleAndCrop);
			GuiHelper.drawText(new Rect (popup.x, popup.y + popup.height * 0.6f, popup.width, popup.height * 0.1f), percentText, true, TextAnchor.MiddleCenter, 40, Color.white);
		}
		
		if (isShowNetworkErrorPopup) {
			Rect popup = GuiHelper.RectWithRatio (0.2f, (1.0f - GuiHelper.OtherRatio (0.6f, 1.0f, true))/2, 0.6f, GuiHelper.OtherRatio (0.6f, 1.0f, true));
        	GUI.DrawTexture(popup,GuiHelper.getNormalTexture("JP-Real/4-Album/bg_popup"),ScaleMode.ScaleAndCrop);
			GUI.DrawTexture(new Rect(popup.x + popup.width * 0.2f, popup.y + popup.height * 0.1f, popup.width * 0.6f , popup.height * 0.6f),GuiHelper.getNormalTexture("JP-Real/Network/textnetwork"),ScaleMode.ScaleAndCrop);
			GUI.DrawTexture(new Rect(popup.x + popup.width * 0.3f, popup.y + popup.height * 0.75f, popup.width * 0.4f , popup.height * 0.15f),GuiHelper.getNormalTexture("JP-Real/4-Album/btn_ok"),ScaleMode.ScaleAndCrop);
			// An empty, style-less button placed over the drawn OK image makes that image
			// clickable.
			if (GUI.Button (new Rect(popup.x + popup.width * 0.3f, popup.y + popup.height * 0.75f, popup.width * 0.4f , popup.height * 0.15f), string.Empty, GUIStyle.none)) { 
				isShowNetworkErrorPopup = false;
				checkMaster ();
			}			
		}
		
	}
	
	void OnApplicationPause (bool pauseStatus)
	{
		// Only resuming (pauseStatus false) triggers the check; pausing never does.
		if(!pauseStatus && Application.loadedLevelName != SceneLevel.Top && Application.loadedLevelName != SceneLevel.Shop && Application.loadedLevelName != SceneLevel.Movie && !isMovie)
		{
			checkMaster ();
		}
	}
	
	void checkMaster ()
	{
		topAPIController.CheckMasterModify (PlayerPrefs.GetString ("zip_last_update"), 
			PlayerPrefs.GetString ("last_update"),
			PlayerPrefs.GetString ("file_last_update"),
			OnCompleteCheckMasterModify);
	}
	
	void OnCompleteCheckMasterModify (StatusCode status_code)
	{
		if (status_code == StatusCode.MTHasChanged || status_code == StatusCode.MTNoChanges) {
			// The popup shows only if some part needs downloading, but the table download starts
			// either way. Failed and RequestTimeOut open the error popup; other codes do nothing.
			if(topAPIController.isDLTable || topAPIController.isDLFile || topAPIController.isDLZip){
				isShowPopupDL = true;
			}
			DownloadData (0);
		} else if (status_code == StatusCode.Failed || status_code == StatusCode.RequestTimeOut){					
			isShowPopupDL = false;
			isShowNetworkErrorPopup = true;				
		} 
	}
	
	/// <summary>
	/// Downloads the data.
	/// </summary>
	/// <param name="downloadIndexFlag">Download index flag. 0: DLTable, 1: DLZip, 2: DLFile</param>
	void DownloadData (int downloadIndexFlag)
	{
		// Flags outside 0..2 start nothing.
		switch (downloadIndexFlag) {
		case 0:
			topAPIController.DownloadData (TopAPIController.DownloadType.DLTable, OnDownloading, OnDownloaded);
			break;
		case 1:
			topAPIController.DownloadData (TopAPIController.DownloadType.DLZip, OnDownloading, OnDownloaded);
			break;
		case 2:
			topAPIController.DownloadData (TopAPIController.DownloadType.DLFile, OnDownloading, OnDownloaded);
			break;		
		}	
	}
	
	void OnDownloading (float percent, TopAPIController.DownloadType downloadType)
	{
		if(downloadType == TopAPIController.DownloadType.DLTable){
            // percent is a 0..1 fraction truncated to a whole percent: 0.456 during the zip step
            // gives "(2/3) 45%".
            percentText = "(1/3) " + (int)(percent*100) + "%";
		}
		if(downloadType == TopAPIController.DownloadType.DLZip){
            percentText = "(2/3) " + (int)(percent*100) + "%";
		}
		if(downloadType == TopAPIController.DownloadType.DLFile){
            percentText = "(3/3) " + (int)(percent*100) + "%";
		}			
	}

	void RefreshBannersButton ()
	{
		GameObject bannerBtn = GameObject.Find ("SetupButtonBanner");
		if(bannerBtn != null){
			bannerBtn.SendMessage ("Refresh");
		}
	}
	
	void OnDownloaded (TopAPIController.DownloadType downloadType, StatusCode status_code)
	{			
		if (status_code == StatusCode.Success) {
			if (downloadType == TopAPIController.DownloadType.DLTable) {
				// After the table succeeds the zip download follows, and the banner button, if
				// present, is told to Refresh.
				DownloadData (1);
				RefreshBannersButton ();
			}

			if (downloadType == TopAPIController.DownloadType.DLZip) {
				DownloadData (2);
			}			
			
			if (downloadType == TopAPIController.DownloadType.DLFile) {
				isShowPopupDL = false;
				// After the last part the popup closes, the current scene reloads unless it is
				// Album or Movie, and the image cache is cleared.
				if(Application.loadedLevelName != SceneLevel.Album && Application.loadedLevelName != SceneLevel.Movie){
					SceneLevel.Load(Application.loadedLevelName);
				}
				ImageCache.GetInstance().clearCache();
			}	
		}  else if (status_code == StatusCode.Failed || status_code == StatusCode.RequestTimeOut) {					
			isShowPopupDL = false;
			isShowNetworkErrorPopup = true;			
		}
	}	
	
	void updateDownloadFile (float percent){
		percentDownloadFile = percent;
		OnDownloading (percent, TopAPIController.DownloadType.DLFile);
	}
	
	void completeDownloadFile (){
		// Completion counts as success only when the last reported progress reached 1.0. Anything
		// lower is passed on as Failed, which opens the error popup.
		if(percentDownloadFile < 1.0f)
		{
			OnDownloaded (TopAPIController.DownloadType.DLFile, StatusCode.Failed);
		} else {
			OnDownloaded (TopAPIController.DownloadType.DLFile, StatusCode.Success);
		}
	}
}
