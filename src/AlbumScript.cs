/*
 * Drives the album screen, a scrollable list of stories with their volume thumbnails. Start
 * requests the album list, and CompleteGetListAlbum fills listMTStoryCustom from the master
 * database, keeping only the stories the server returned. OnGUI draws up to three visible albums,
 * the set buttons and thumbnail buttons that open the movie scene, and any open popup. Update
 * turns a one-finger drag into scrolling with a decaying fling. Setting a story goes from the set
 * button to the confirm popup, then setStory, then CompleteSetStory, which writes to the user
 * database and refreshes currentStory. Five popup flags block touch scrolling and list input while
 * any of them is true.
 */
using UnityEngine;
using VelterexApi.DatabaseStrategy;
using System.Collections.Generic;

public class AlbumScript: MonoBehaviour {
	
	int selected = -1;
	public TextMesh coinNumber;
	Vector2 scrollPosition = Vector2.zero;
	public Texture2D texturePopup;
	public GUIStyle guiStytlePerCent;
	public GUIStyle guiStytleTitle;
	
	public GUIStyle guiStytlePopup;

	/// <summary>
	/// Fling speed in pixels per second, captured when a drag ends and faded to zero within one
	/// second by Update.
	/// </summary>
	float scrollVelocity = 0f;

	/// <summary>
	/// Time.time at release; the time elapsed since then is the Lerp factor for the fling decay.
	/// </summary>
	float timeTouchPhaseEnded = 0;
	/// <summary>
	/// Last per-frame vertical drag delta, divided by touch.deltaTime on release to get the fling
	/// speed.
	/// </summary>
	float lastDeltaY = 0;
	
	GUIStyle btnSetStyle;
	Rect listAlbumScrollRect;
	/// <summary>
	/// Rebuilt on every OnGUI pass from the album count; Update uses its height to stop a fling at
	/// the bottom end.
	/// </summary>
	Rect listAlbumScrollContainRect;
	
	List<MT_STORIES_CUSTOM> listMTStoryCustom = new List<MT_STORIES_CUSTOM>();
	/// <summary>
	/// While any of these five flags is true, Update ignores touches, OnGUI disables the list
	/// controls, and the matching popup is drawn.
	/// </summary>
	bool isShowNotSetStoryPopUp = false;
	bool isShowConfirmSetPopup = false;
	bool isShowSamePopup = false;
	
	bool isShowSetStoryErrorAPIPopup = false;
	bool isShowGetListAlbumErrorAPIPopup = false;

	TextManager textManager;

	/// <summary>
	/// Album whose story_id equals the user's story_id. It is compared by reference to tell the
	/// confirm popup from the already-set popup, and it stays null when no album matches.
	/// </summary>
	MT_STORIES_CUSTOM currentStory;
	/// <summary>
	/// Album chosen with a set button and waiting for confirmation; setStory sends its story_id.
	/// </summary>
	MT_STORIES_CUSTOM preSetStory;

	List<string> titleStory = new List<string>();

	bool data1= false;
	bool data2 = false;
	bool data3 = false;

	AlbumAPIController albumAPIController;

	string deviceName = string.Empty;


	void Awake(){
		// Read in Awake so the device-specific text branches in OnGUI have it from the first
		// frame.
		deviceName = GetDeviceName.getDeviceName ();
		Debug.Log ("DEVICE NAME ALBUM :" + deviceName);
	}
	// Use this for initialization
	void Start ()
	{
		TrackController.startPartyTrack ();
		TrackController.trackAlbumPV ();


		textManager = TextManager.Deserialize("Text/textpopup", 
		                                      new System.Type[] { typeof(TextEntry)}); 
		coinNumber.text = TopDataController.getUser().coin.ToString();
		// Keeps OnGUI from drawing the list until the album response has been processed.
		isCompleteGetListAlbum = false;
		albumAPIController = new AlbumAPIController();
		listAlbumScrollRect = GuiHelper.RectWithRatio (0.05f, GuiHelper.OtherRatio (1, 0.25f), 0.9f, 0.89f - GuiHelper.OtherRatio (1, 0.25f));
		btnSetStyle							= new GUIStyle();
		btnSetStyle.normal.background 		= GuiHelper.getNormalTexture ("JP-Real/4-Album/btn_set");
		
		// Asynchronous; CompleteGetListAlbum either fills the list and sets
		// isCompleteGetListAlbum, or raises the list error popup.
		albumAPIController.GetListAlbum (TopDataController.getUser().user_id.ToString(),
		                                 TopDataController.getUserToken().token_value.ToString(),
		                                 CompleteGetListAlbum);

		listMTStoryCustom = new List<MT_STORIES_CUSTOM>();
		titleStory = new List<string>();
	}
	
	// Update is called once per frame
	void Update ()
	{

		// Scrolling freezes while any popup is open, so touches don't move the list behind it.
		if (isShowNotSetStoryPopUp || isShowConfirmSetPopup 
		    || isShowSamePopup || isShowSetStoryErrorAPIPopup || isShowGetListAlbumErrorAPIPopup) {
			return;
		}

		// With zero or several touches, only the running fling is applied.
		if (Input.touchCount != 1) {
			// No touches
			selected = -1;
			
			if (scrollVelocity != 0f)
			{
				float t = Time.time - timeTouchPhaseEnded;
				// A fling stops once the scroll position reaches the top (y at or below 0) or
				// passes listAlbumScrollRect.y plus the content height.
				if ((scrollPosition.y <= 0) || (scrollPosition.y >= listAlbumScrollRect.y + listAlbumScrollContainRect.height)) {
					scrollVelocity = 0f;
				}
				// The speed shrinks linearly from the release value. With scrollVelocity 600 and t
				// 0.5 s it is 300 px/s, so at 60 fps the view moves 5 px this frame.
				float currentScrollVelocity = Mathf.Lerp(scrollVelocity, 0f, t);
				scrollPosition.y += currentScrollVelocity*Time.deltaTime;

				if (t >= 1) {
					scrollVelocity = 0f;
				}
			}
			return;
		} else {
			Touch touch = Input.touches [0];
			
			bool isInsideList = IsTouchInsideList (touch.position);
			
			// A new touch inside the list stops any fling in progress and clears the stored delta.
			if (touch.phase == TouchPhase.Began && isInsideList) {			
				scrollVelocity = 0f;
				lastDeltaY = 0f;
				
			} else {
				// Cancelled touches and touches outside the list neither scroll nor fling.
				if (touch.phase == TouchPhase.Canceled || !isInsideList) {
					selected = -1;	
				} else {
					if (touch.phase == TouchPhase.Moved && isInsideList) {
						selected = -1;
						// Screen deltas grow upward, so dragging up raises scrollPosition.y and
						// brings later albums into view.
						scrollPosition.y += touch.deltaPosition.y;
						lastDeltaY = touch.deltaPosition.y;
					} else if (touch.phase == TouchPhase.Ended) {
						if (!(selected > -1 && isInsideList)) {
							// Example: a last delta of 12 px over a touch deltaTime of 0.02 s
							// gives a fling of 600 px/s.
							scrollVelocity = lastDeltaY / touch.deltaTime;
							timeTouchPhaseEnded = Time.time;
						}
					}
					
				}
			}
		}
	}
	
	void OnGUI ()
	{
		if(isShowNotSetStoryPopUp||  isShowConfirmSetPopup
		   ||  isShowSamePopup ||isShowSetStoryErrorAPIPopup ||isShowGetListAlbumErrorAPIPopup){
			// The list is drawn disabled while a popup is up; GUI.enabled is switched back on
			// before the popups are drawn.
			GUI.enabled = false;
		}
		if (isCompleteGetListAlbum) {
			float elemHeight = listAlbumScrollRect.width * 0.8f;
			float gap = listAlbumScrollRect.width * 0.1f;
			
			int numAlbum = listMTStoryCustom.Count;
			// Each album takes elemHeight plus gap, which is 0.9 of the width. With width 500 and
			// 4 albums: elemHeight 400, gap 50, content height 4*450-200 = 1600.
			listAlbumScrollContainRect = new Rect (0, 0, listAlbumScrollRect.width, numAlbum * (elemHeight + gap) - elemHeight / 2);
			// Only three rows from the first visible one are drawn. With scroll y 1000 and a row
			// pitch of 450, begin is 2 and end is 5, clamped to 4 for four albums.
			int begin = (int)(scrollPosition.y / (elemHeight + gap));
			int end = begin + 3; //MAX element the force draw GUI
			if (begin < 0) {
				begin = 0;
			}
			if (end > numAlbum) {
				end = numAlbum;
			}
			scrollPosition = GUI.BeginScrollView (listAlbumScrollRect, scrollPosition, listAlbumScrollContainRect, GUIStyle.none, GUIStyle.none);
			
			
			for (int j = begin; j < end; j++) {
				// Row j starts at pitch*j - elemHeight/2 + gap, so with the numbers above row 1
				// starts at 300 and row 2 at 750. Row 0 is pinned to y 0.
				Rect currentAlbumRect = new Rect (0, (elemHeight + gap) * j - elemHeight / 2 + gap, listAlbumScrollRect.width, elemHeight);
				if (j == 0) {
					currentAlbumRect = new Rect (0, 0, listAlbumScrollRect.width, elemHeight);
				}

				//Header
				GUI.DrawTexture (new Rect 
				                 (currentAlbumRect.x,
				                  currentAlbumRect.y,
				                  currentAlbumRect.width, 
				                  currentAlbumRect.height * 0.10f),
				                 GuiHelper.getNormalTexture("JP-Real/4-Album/bg_story_title"));
				// On two device names from GetDeviceName, the title uses the inspector-assigned
				// style; other devices get an explicit size of 35 and white text.
				if(deviceName.Equals(GetDeviceName.deviceSamSungS5JP) ||deviceName.Equals(GetDeviceName.deviceNexus5)){
					GuiHelper.drawText (new Rect (currentAlbumRect.x, currentAlbumRect.y,currentAlbumRect.width, currentAlbumRect.height * 0.10f), 
					                    listMTStoryCustom[j].story_title, guiStytleTitle);
				}else{
					GuiHelper.drawText (new Rect (currentAlbumRect.x, currentAlbumRect.y,
					                              currentAlbumRect.width, currentAlbumRect.height * 0.10f),
					                    listMTStoryCustom [j].story_title, false, TextAnchor.MiddleCenter, 35f, Color.white);
				}
				// Progress text turns red only at exactly 100.
				Color color = Color.black;
				if(listMTStoryCustom[j].currentLoveRatio == 100){
					color = Color.red;
				}
				//Body

				if(deviceName.Equals(GetDeviceName.deviceSamSungS5JP) ||deviceName.Equals(GetDeviceName.deviceNexus5)){
					// The shared style is changed row by row, so each row resets it to black
					// before it may turn red.
					guiStytlePerCent.normal.textColor = Color.black;
					if(listMTStoryCustom[j].currentLoveRatio == 100){
						guiStytlePerCent.normal.textColor = Color.red;
					}
					// Screens shorter than CameraAspect.height get a smaller progress box placed
					// lower in the row.
					if (Screen.height < CameraAspect.height) {
						GuiHelper.drawText(new Rect(currentAlbumRect.x, currentAlbumRect.y + 0.19f * currentAlbumRect.height,
						                                      currentAlbumRect.width * 0.28f, currentAlbumRect.height * 0.07f),
						                               "进行度: " + listMTStoryCustom[j].currentLoveRatio + "%", 
						                               guiStytlePerCent);
					} else {
						GuiHelper.drawText(new Rect(currentAlbumRect.x, currentAlbumRect.y + 0.15f * currentAlbumRect.height,
						                                      currentAlbumRect.width * 0.5f, currentAlbumRect.height * 0.15f),
						                               "进行度: " + listMTStoryCustom[j].currentLoveRatio + "%", 
						                               guiStytlePerCent);
					}
				}else{
					if (Screen.height < CameraAspect.height) {
						GuiHelper.drawText (new Rect (currentAlbumRect.x, currentAlbumRect.y + 0.19f * currentAlbumRect.height, currentAlbumRect.width * 0.28f, currentAlbumRect.height * 0.07f),
						                    "进行度: " + listMTStoryCustom[j].currentLoveRatio + "%", false, TextAnchor.MiddleLeft, 50f, color);
					} else {
						GuiHelper.drawText (new Rect (currentAlbumRect.x, currentAlbumRect.y + 0.15f * currentAlbumRect.height, currentAlbumRect.width * 0.5f, currentAlbumRect.height * 0.15f),
						                    "进行度: " + listMTStoryCustom[j].currentLoveRatio + "%", false, TextAnchor.MiddleLeft, 50f, color);
					}
				}

				// A story is settable when limitTime is 0 or checkTime is 1. The first album never
				// gets a set button.
				bool isSettable = false;
				if (listMTStoryCustom[j].limitTime == 0) {
					isSettable = true;
				} else if (listMTStoryCustom[j].checkTime == 1) {
					isSettable = true;
				}
				
				if (j == 0) {
					isSettable = false;
				}
				
				if (isSettable) {						
					if (GuiHelper.Button (new Rect (currentAlbumRect.x + 0.8f * currentAlbumRect.width, currentAlbumRect.y + 0.15f * currentAlbumRect.height, 
					                                currentAlbumRect.width * 0.2f, currentAlbumRect.height * 0.13f), string.Empty, btnSetStyle)) {
						BGMManager.bgmManager.PlaySEAudio();
						// Choosing the album that is already current shows the already-set popup
						// instead of the confirm popup.
						if (currentStory != listMTStoryCustom[j]) {
							preSetStory = listMTStoryCustom[j];
							isShowConfirmSetPopup = true;
						} else {
							isShowSamePopup = true;
						}
						// An album with limitTime 0 is blocked until the album above it reaches
						// 100%. The blocking popup replaces the confirm popup and names that
						// earlier story.
						if (j > 0 && !isShowSamePopup) {
							if (listMTStoryCustom [j - 1].currentLoveRatio < 100 && listMTStoryCustom[j].limitTime == 0) {
								lastStoryTitle = listMTStoryCustom [j - 1].story_title;
								isShowConfirmSetPopup = false;
								isShowNotSetStoryPopUp = true;
							}
						}
					}
				}
				
				float gapVolum;
				float heightVolum;
				float widthVolum;
				
				// Volumes sit two per row. With width 500, the gap is 25 and each tile is 225 wide
				// and 112.5 high.
				gapVolum = listAlbumScrollRect.width / 20;
				widthVolum = (listAlbumScrollRect.width) / 2 - listAlbumScrollRect.width / 20; 
				heightVolum = widthVolum * 0.5f;
				
				///Content
				int k;
				int numVolum = listMTStoryCustom [j].listMTStoryVolumeCustom.Count;
				for (k = 0; k < numVolum; k++)
				{
					// k % 2 picks the column and k / 2 the row, starting 35% down the album. With
					// the numbers above, volume 3 sits at x 262.5 in row 1, 137.5 below the first
					// row.
					Rect currentRectVolum = new Rect ((k % 2) * (widthVolum + gapVolum) + gapVolum / 2,
					                                  currentAlbumRect.y + elemHeight * 0.35f + (k / 2) * (heightVolum + gapVolum),
					                                  widthVolum, heightVolum);
					
					// Thumbnails come from persistent storage through ImageCache, which reads each
					// path from disk only once.
					string img_path = Application.persistentDataPath + "/images/story/" + listMTStoryCustom [j].listMTStoryVolumeCustom [k].thumbnail_link;
					GUI.DrawTexture (currentRectVolum, ImageCache.GetInstance().getImg(img_path));		                   
					
					// Unavailable volumes get a grey overlay and no button.
					if (!listMTStoryCustom [j].listMTStoryVolumeCustom [k].isAvalable) {
						GUI.DrawTexture (currentRectVolum, GuiHelper.getNormalTexture("JP-Real/4-Album/bg_gray_transp"));
					} else {
						if (GUI.Button (currentRectVolum, string.Empty, GUIStyle.none)) {
							// GUI.enabled was decided at the start of this pass, so a popup opened
							// by a set button earlier in the same pass is caught only by this
							// check.
							if (!isShowNotSetStoryPopUp && !isShowConfirmSetPopup 
							    && !isShowSamePopup  && !isShowSetStoryErrorAPIPopup && !isShowGetListAlbumErrorAPIPopup) {
								BGMManager.bgmManager.PlaySEAudio();
								// MovieScript's static fields carry the scene to return to and the
								// movie to play into the movie scene.
								MovieScript.lastScene = Application.loadedLevelName;
								MovieScript.movieName = listMTStoryCustom [j].listMTStoryVolumeCustom [k].movie_link;
								Application.LoadLevel ("6-MovieScene");
							}
						}
					} 			
				}
			}
			GUI.EndScrollView ();
		}
		//Draw popup
		GUI.enabled = true;
		// The popup frame is 0.6 of the screen width, starting at x 0.2, and (1 - height) / 2
		// centres it vertically.
		if (isShowNotSetStoryPopUp || isShowConfirmSetPopup || isShowSamePopup 
		    || isShowSetStoryErrorAPIPopup || isShowGetListAlbumErrorAPIPopup) {
			Rect popupRect = GuiHelper.RectWithRatio (0.2f, (1 - GuiHelper.OtherRatio (0.6f, 1)) / 2, 0.6f, GuiHelper.OtherRatio (0.6f, 1));
			GUI.DrawTexture (popupRect, texturePopup);
			if (isShowNotSetStoryPopUp) {
				if(deviceName.Equals(GetDeviceName.deviceSamSungS5JP) ||deviceName.Equals(GetDeviceName.deviceNexus5)){
					GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
					                    lastStoryTitle + "\n需先通过。\0\0\0\0\0", guiStytlePopup);
				}else{
					GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
					                    lastStoryTitle + "\n需先通过。\0\0\0\0\0", TextAnchor.MiddleCenter, "Meiryo", 35f, Color.white);
				}

				GUI.DrawTexture(new Rect(popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height, 
				                         0.4f * popupRect.width, 0.15f * popupRect.height), GuiHelper.getNormalTexture("JP-Real/4-Album/btn_ok"));
				if (GUI.Button (new Rect (popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height, 
				                          0.4f * popupRect.width, 0.15f * popupRect.height), string.Empty, GUIStyle.none)) {
					BGMManager.bgmManager.PlaySEAudio();
					isShowNotSetStoryPopUp = false;
				}
			}

			if (isShowConfirmSetPopup) {
				// currentStory is null when the user's story_id matched no listed album, so a
				// fixed message replaces the chosen story's details.
				if(currentStory != null){
					if(deviceName.Equals(GetDeviceName.deviceSamSungS5JP) ||deviceName.Equals(GetDeviceName.deviceNexus5)){
						GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
						                    preSetStory.story_title + "\n亲密度 " + preSetStory.currentLoveRatio + "% \n要变更吗?\0\0", guiStytlePopup);
					}else{
						GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
						                    preSetStory.story_title + "\n亲密度 " + preSetStory.currentLoveRatio + "% \n要变更吗?\0\0", TextAnchor.MiddleCenter, "Meiryo", 35f, Color.white);
					}

				} else {
					if(deviceName.Equals(GetDeviceName.deviceSamSungS5JP) ||deviceName.Equals(GetDeviceName.deviceNexus5)){
						GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
						                    "Last story is limited \n new story will be set ?", guiStytlePopup);
					}else{
						Debug.Log("Open Popup Warning limit:");
						GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
						                    "Last story is limited \n new story will be set ?", false, TextAnchor.MiddleCenter, 35f, Color.white);
					}
				}
				
				GUI.DrawTexture (new Rect (popupRect.x + 0.05f * popupRect.width,
				                           popupRect.y + 0.75f * popupRect.height,
				                           0.4f * popupRect.width, 0.15f * popupRect.height),
				                 GuiHelper.getNormalTexture ("JP-Real/4-Album/btn_cancel"));
				if (GUI.Button (new Rect (popupRect.x + 0.05f * popupRect.width,
				                          popupRect.y + 0.75f * popupRect.height,
				                          0.4f * popupRect.width, 0.15f * popupRect.height), string.Empty, GUIStyle.none)) {
					BGMManager.bgmManager.PlaySEAudio();
					isShowConfirmSetPopup = false;
				}
				
				GUI.DrawTexture (new Rect (popupRect.x + 0.55f * popupRect.width,
				                           popupRect.y + 0.75f * popupRect.height,
				                           0.4f * popupRect.width, 0.15f * popupRect.height),
				                 GuiHelper.getNormalTexture ("JP-Real/4-Album/btn_ok"));
				if (GUI.Button (new Rect (popupRect.x + 0.55f * popupRect.width,
				                          popupRect.y + 0.75f * popupRect.height,
				                          0.4f * popupRect.width, 0.15f * popupRect.height), string.Empty, GUIStyle.none)) {
					// Sends the request for preSetStory; the outcome arrives later in
					// CompleteSetStory.
					setStory ();	
					isShowConfirmSetPopup = false;
				}
			}
			
			if (isShowSamePopup) {
				if(deviceName.Equals(GetDeviceName.deviceSamSungS5JP) ||deviceName.Equals(GetDeviceName.deviceNexus5)){
					GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
					                    currentStory.story_title + "\n亲密度 " + currentStory.currentLoveRatio + "%\n已经装备了。\n\0\0\0\0\0\0", guiStytlePopup);
				}else{
					GuiHelper.drawText (new Rect (popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.6f),
					                    currentStory.story_title + "\n亲密度 " + currentStory.currentLoveRatio + "%\n已经装备了。\n\0\0\0\0\0\0", TextAnchor.MiddleCenter, "Meiryo", 35f, Color.white);
				}

				GUI.DrawTexture(new Rect(popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height, 
				                         0.4f * popupRect.width, 0.15f * popupRect.height), GuiHelper.getNormalTexture("JP-Real/4-Album/btn_cancel"));
				if (GUI.Button (new Rect (popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height, 
				                          0.4f * popupRect.width, 0.15f * popupRect.height), string.Empty, GUIStyle.none)) {
					BGMManager.bgmManager.PlaySEAudio();
					isShowSamePopup = false;
				}
			}
			
			if (isShowSetStoryErrorAPIPopup) {
				GUI.DrawTexture (new Rect (popupRect.x + 0.2f * popupRect.width, popupRect.y + 0.1f * popupRect.height, 
				                           0.6f * popupRect.width, 0.6f * popupRect.height),
				                 GuiHelper.getNormalTexture ("JP-Real/Network/textnetwork"));
				
				GUI.DrawTexture(new Rect(popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height, 
				                         0.4f * popupRect.width, 0.15f * popupRect.height), GuiHelper.getNormalTexture("JP-Real/4-Album/btn_ok"));
				if (GUI.Button (new Rect (popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height,
				                          0.4f * popupRect.width, 0.15f * popupRect.height), string.Empty, GUIStyle.none)) {
					BGMManager.bgmManager.PlaySEAudio();
					isShowSetStoryErrorAPIPopup = false;
				}
			}
			
			if (isShowGetListAlbumErrorAPIPopup) {
				GUI.DrawTexture(new Rect(popupRect.x + 0.2f * popupRect.width, popupRect.y + 0.1f * popupRect.height, 
				                         0.6f * popupRect.width, 0.6f * popupRect.height),
				                GuiHelper.getNormalTexture("JP-Real/Network/textnetwork"));
				
				GUI.DrawTexture(new Rect(popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height, 
				                         0.4f * popupRect.width, 0.15f * popupRect.height), GuiHelper.getNormalTexture("JP-Real/4-Album/btn_ok"));
				if (GUI.Button (new Rect (popupRect.x + 0.3f * popupRect.width, popupRect.y + 0.75f * popupRect.height,
				                          0.4f * popupRect.width, 0.15f * popupRect.height), string.Empty, GUIStyle.none)) {
					BGMManager.bgmManager.PlaySEAudio();
					// Retries the list request; the popup closes now and opens again if the retry
					// also fails.
					albumAPIController.GetListAlbum (TopDataController.getUser().user_id.ToString(),
					                                 TopDataController.getUserToken().token_value.ToString(),
					                                 CompleteGetListAlbum);
					isShowGetListAlbumErrorAPIPopup = false;
				}
			}
		}
	}
	
	void setStory()
	{
		albumAPIController.SetStory (TopDataController.getUser ().user_id.ToString (), TopDataController.getUserToken ().token_value.ToString (),
		                             preSetStory.story_id, CompleteSetStory);
	}
	
	
	bool IsTouchInsideList(Vector2 touchPos)
	{
		// Touch y counts up from the bottom and GUI y counts down from the top. On a 1920-high
		// screen, touch y 1800 becomes 120.
		Vector2 inputCoord = new Vector2 (touchPos.x, Screen.height - touchPos.y);
		return listAlbumScrollRect.Contains(inputCoord);
	}
	
	string lastStoryTitle = "";
	bool isCompleteGetListAlbum;
	
	#region API Complete
	void CompleteGetListAlbum(System.Xml.XmlNode result, StatusCode statusCode)
	{
		if (statusCode == StatusCode.Success) {
			// Starts from every master story row and keeps only those the server listed under
			// story nodes.
			listMTStoryCustom = ILocalData.MasterDBQuery().GetTableStory <MT_STORIES_CUSTOM>("mt_stories", string.Empty);
			for(int i = 0; i < listMTStoryCustom.Count; i++){
				MT_STORIES_CUSTOM item = listMTStoryCustom[i];
				bool isStory = false;
				foreach(System.Xml.XmlNode node in Utilities.GetNodeList(result, "story")){
					if(item.story_id == Utilities.GetNodeText(node, "story_id")){
						isStory = true;
						item.checkTime = int.Parse(Utilities.GetNodeText(node, "check_time"));
						item.limitTime = int.Parse(Utilities.GetNodeText(node, "limit_time"));

						// Doubling single quotes keeps the id a valid SQL string literal, so a'b
						// becomes a''b.
						string escapedStoryId = item.story_id == null ? null : item.story_id.Replace("'", "''");
						item.listMTStoryVolumeCustom = ILocalData.MasterDBQuery().
							GetTable <MT_STORY_VOLUMS_CUSTOM>("mt_story_volums", "story_id = '" + escapedStoryId + "'", string.Empty);
						
						for(int j = 0; j < item.listMTStoryVolumeCustom.Count; j++){
							MT_STORY_VOLUMS_CUSTOM itemVolum = item.listMTStoryVolumeCustom[j];
							// Each volume starts locked and becomes available only if its volum_id
							// is listed under this story's volum node.
							itemVolum.isAvalable = false;
							if(Utilities.GetNode(node, "volum")!=null){
								foreach(System.Xml.XmlNode volumNode in Utilities.GetNodeList(Utilities.GetNode(node, "volum"), "volum_id")){
									if(itemVolum.volum_id == volumNode.InnerText){
										itemVolum.isAvalable = true;
									}
								}
							}
						}

						TR_USER_STORIES userStory = ILocalData.UserDBQuery()
							.GetTable<TR_USER_STORIES>("tr_user_stories", "story_id", item.story_id, string.Empty);
						// Progress comes from the local user stories table and is 0 when there is
						// no row for the story.
						if(userStory != null){
							item.currentLoveRatio = userStory.love_ratio;
						}else{
							item.currentLoveRatio = 0 ;
						}
					}
				}
				
				if(isStory == false){
					// Removing shifts the later items left, so i steps back to visit the item that
					// moved into this slot.
					listMTStoryCustom.Remove (item);
					i --;
				}
			}

			// If several albums share the user's story_id, the last one wins.
			for(int a = 0; a < listMTStoryCustom.Count; a ++){
				if(TopDataController.getUser().story_id == listMTStoryCustom[a].story_id){
					currentStory = listMTStoryCustom[a];
				}
			}
			// Set only after filtering is complete, so OnGUI never draws a half-built list.
			isCompleteGetListAlbum = true;
		} else {
			isShowGetListAlbumErrorAPIPopup = true;
		}
	}
	
	void CompleteSetStory (string story_id, string love_ratio, StatusCode statusCode)
	{
		if (statusCode == StatusCode.Success) {
			TR_USER_STORIES userStory = ILocalData.UserDBQuery()
				.GetTable<TR_USER_STORIES>("tr_user_stories", "story_id", story_id, string.Empty);
			// With no local row for this story, a new one is created with act_flg 1; otherwise the
			// existing row's ratio is refreshed.
			if(userStory == null){
				Debug.Log ("insert");
				userStory = new TR_USER_STORIES();
				userStory.user_id = TopDataController.getUser().user_id;
				userStory.story_id = story_id;
				userStory.love_ratio = float.Parse(love_ratio);
				userStory.act_flg = 1;
				userStory.insert();
			}else{
				Debug.Log ("update");
				userStory.story_id = story_id;
				userStory.love_ratio = float.Parse(love_ratio);
				userStory.update();
			}

			TR_USERS user = TopDataController.getUser();
			user.story_id = story_id;
			// Updates both the in-memory user and its stored story_id, so the loop below picks the
			// new album.
			user.update("story_id", story_id);

			// Refreshing currentStory makes the next set click compare against the newly set
			// album.
			for(int a = 0; a < listMTStoryCustom.Count; a ++){
				if(TopDataController.getUser().story_id == listMTStoryCustom[a].story_id){
					currentStory = listMTStoryCustom[a];
				}
			}
		} else {
			isShowSetStoryErrorAPIPopup = true;
		}
	}
	#endregion	
}
