/*
 * Runs the main character screen, where the player spends AP to hear a spoken line or answer a
 * quiz, and sees the love percentage change as a result. Start wires the button and popup
 * callbacks, loads the user session and seeds the AP, timer, love and coin displays. A talk tap
 * asks the server to change AP by -1. On success, LetsTalk randomly opens either the plain talk
 * view or the quiz view. Each view loads a voice clip from persistent storage and puts its wrapped
 * text in talkText, which OnGUI draws while turnOnViewTalk is set; a finish routine then sends the
 * love update, and checkcurrentLove either restores the main view or plays a level-reached
 * animation that leads to the movie scene. The StartTalkTutorial methods let tutorial scripts
 * drive the same views step by step, and most branches also check user.tutorial == 1 and
 * isTutorial.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainScript : MonoBehaviour
{
	public GameObject bannerPrefab;
	private int currentBannerIndex;
	public SpriteButton buttonAppDriver;
	public SpriteButton buttonTalk;
	public SpriteButton buttonHeart;
	public SpriteButton buttonSerialCode;
	public SpritePopup viewMain;
	public GameObject popUpReachRange;
	public GameObject viewBGTalk;
	public ViewTalk viewTalk;
	public ViewQuiz viewQuiz;
	public SpritePopup viewGoodChoice;
	public SpritePopup viewBadChoice;
	public GameObject loadingCircle;
	public GameObject textFrame;
	public int numberOfLetter = 15;
	/// <summary>
	/// Filled once in Awake; OnGUI compares it with two device names from GetDeviceName to choose
	/// between guiStyleTextTalk and a fixed 32-point font.
	/// </summary>
	private string deviceName = string.Empty;
	public TextMesh mainTalkText;
	public TextMesh txtLovePercent;
	public TextMesh txtApTimeCounter;
	public TextMesh txtCoinNumber;
	public APControl controlAPNumber;
	public HeartControl controlLovePercent;
	public TalkShowShopSDK popupTalkShowShopSDK;
	public SpriteButton buttonMainTalk;
	public GUIStyle guiStyleTextOnGUI;
	public GameObject heartAnimation;
	/// <summary>
	/// Set true by checkcurrentLove when a story volume is found for the reached love level; while
	/// it is true, checkcurrentLove skips CloseBadGoodChoce, and this class never sets it back to
	/// false.
	/// </summary>
	private bool hasEvent = false;
	public GUIStyle guiStyleTextTutorial;
	public GameObject face1;
	public GameObject face2;
	public GameObject face4;
	public GameObject face5;
	public GameObject face6;
	public GameObject face7;
	public GameObject face8;
	public GameObject face9;
	public GameObject face10;
	public GameObject face11;

	private TR_USERS user;
	private TR_USER_TOKEN token;
	/// <summary>
	/// Length in seconds of the last loaded voice clip; OnOpenViewTalk uses it as the Invoke delay
	/// for fishingPlayAudio.
	/// </summary>
	private float legnth;
	/// <summary>
	/// Loaded in Start; StartTalkTutorial_9 takes the voice clip name from element 1, so the list
	/// needs at least two entries.
	/// </summary>
	private List<MT_SERIF_QUIZZ> listMTSerialQuizz;
	/// <summary>
	/// Tells OnTapStopTalkVoice that a plain talk voice is playing and that a tap should run
	/// fishingPlayAudio early.
	/// </summary>
	public bool checkAudioNoQuizz = false;
	/// <summary>
	/// Tells OnTapStopTalkVoice that a quiz voice is playing and that a tap should run
	/// fishingPlayAudioAnswer early.
	/// </summary>
	public bool checkAudioQuizz = false;
	public bool checkTutorial11 = false;
	private bool isShowNetworkErrorPopup;
	#region VIEW TALK VARIABLES

	public GUIStyle guiStyleText;
	public GUIStyle guiStyleTextTalk;
	/// <summary>
	/// Gates all drawing in OnGUI; it is set when a view opens and cleared by fishingPlayAudio,
	/// checkcurrentLove and StartTalkTutorial_14.
	/// </summary>
	private bool turnOnViewTalk = false;
	/// <summary>
	/// Text drawn by OnGUI, already wrapped to the screen width by GuiHelper.fixStrWithScreen
	/// wherever it is assigned.
	/// </summary>
	private string talkText;
	#endregion

	/// <summary>
	/// Chooses the text colour in OnGUI for devices without the named style: white when false, grey
	/// when true.
	/// </summary>
	public     bool  checkTutorial10 = false;
	/// <summary>
	/// Rebuilt from listStr on every OnGUI pass, one log entry per line.
	/// </summary>
	private static string currentPosition;
	public static string textLength;
	#region SERVER RETURNS VARIABLES
	
	private MT_SERIF_NORMAL mtSerifNormal;
	private MT_SERIF_QUIZZ mtSerifQuiz;
	/// <summary>
	/// Answers of the current quiz. The quiz labels show it in reverse order, and OnMakeChoice
	/// indexes it by the tapped button's tag.
	/// </summary>
	private List<MT_SERIF_QUIZZ_RESULT> mtSerifQuizResult = new List<MT_SERIF_QUIZZ_RESULT>();
	/// <summary>
	/// Position of the chosen answer, sent to the server by UpdatePointByQuizz and by its retry.
	/// </summary>
	private int currentAnswerPosition;
	/// <summary>
	/// Index of the chosen answer in mtSerifQuizResult, set in OnMakeChoice and read back in
	/// fishingPlayAudioAnswer.
	/// </summary>
	private int currentIndex;
	/// <summary>
	/// True while the AP request started by callAPIUpdateAP is pending; OnTapButtonTalk ignores
	/// taps until UpdateAPCallback clears it.
	/// </summary>
	private bool disableTalk	= false;
	private bool hasQuiz		= false;
	#endregion

	/// <summary>
	/// Set by StartTalkTutorial_9 and cleared by StartTalkTutorial_17; while set, the talk and
	/// choice handlers leave the face and viewBGTalk untouched.
	/// </summary>
	public bool isTutorial 		= false;
	private string cacheText;
	public TextMesh goodText;



	void Awake(){
		// Computes the text scale from where mainTalkText lands on screen. For example, a
		// defaultPosition of 300 with a screen x of 150 gives a textRatio of 2.
		Vector3 pos = Camera.main.WorldToScreenPoint( mainTalkText.transform.position );
		Constanst.textRatio = Constanst.defaultPosition / pos.x;
		deviceName = GetDeviceName.getDeviceName();
	}

	private static int currentID = 0;
	/// <summary>
	/// Log buffer shared by every instance and capped at 30 entries by addString; Start replaces
	/// it, which drops earlier entries.
	/// </summary>
	private static List<string> listStr = new List<string>();
	void Start ()
	{
		listMTSerialQuizz = MainDataController.getListMTSerifQuizz();

		#region INIT BUTTONS
		// buttonTalk.onClick is later set to null for two seconds after each accepted tap and then
		// restored by RevokeOnTapButtonTalk.
		this.buttonAppDriver.onClick 	= this.OnTapButtonAppDriver;
		this.buttonSerialCode.onClick 	= this.OnTapButtonSerial;
		this.buttonTalk.onClick       	= this.OnTapButtonTalk;
		this.buttonHeart.onClick	  	= this.OnHeartButtonTalk;
		#endregion

		#region INIT POPUPS
		// These handlers carry the talk and quiz flow; OnMakeChoice can later be detached and
		// reattached through DeActiveOnMakeChoice and SetActiveOnMakeChoice.
		this.viewTalk.onopening        = this.OnOpenViewTalk;
		this.viewTalk.onclosing        = this.OnCloseViewTalk;
		this.viewQuiz.onopening        = this.OnOpenViewTalkQuiz;
		this.viewQuiz.didmakechoice    = this.OnMakeChoice;
		this.viewBadChoice.onclosing   = this.OnCloseBadResult;
		this.viewGoodChoice.onclosing  = this.OnCloseGoodResult;
		#endregion			

		// Hide loading icon circle
		this.loadingCircle.SetActive(false);

		// Get the session of user
		this.user = TopDataController.getUser();
		// The user and token cached here are used by most server calls in this class, so Start
		// must run before any of them.
		this.token = TopDataController.getUserToken();

		#region === INIT AP & TIMER ===

		MT_SETTINGS settings = Singleton<DataSettingController>.Shared().Value;
		
		// AP is countable ?
		this.controlAPNumber.min = settings.ap_min;
		this.controlAPNumber.max = settings.ap_max;
		// Seeds the AP display from the cached user without going to the server, within the min
		// and max limits from the settings.
		this.controlAPNumber.SetValue(user.ap, true);
		
		// Get the first counter
		CounterItem counterItem_ap = TimerUpdate.shared[TimerUpdate.KEY_AP];
		
		// OnUpdate : Update number
		counterItem_ap.onupdate 	= this.OnUpdate_AP;
		counterItem_ap.oncomplete 	= this.OnComplete_AP;
		counterItem_ap.onstart 		= this.OnStart_AP;
		
		// At full AP the refill countdown is stopped; UpdateAPCallback starts it again once AP
		// drops below the maximum.
		if(user.ap >= Singleton<DataSettingController>.Shared().Value.ap_max){
			counterItem_ap.StopCounting ();		
		}
		
		#endregion
		
		#region === INIT HEART ===
		float percent_love = MainDataController.GetLovePointForCurrentStory();
		this.controlLovePercent.SetValue(percent_love, true);
		#endregion

		this.txtCoinNumber.text	= user.coin.ToString ();
		// Opens the story selection popup straight away when no story is set.
		this.checkSetStory();
		listStr = new List<string>();
	}

	public void UpdateCoinNumber()
	{
		// Reads the coin count from the user object cached in Start, so callers must change that
		// object before calling this.
		this.txtCoinNumber.text = this.user.coin.ToString ();
	}
	
	// Is checker
	private bool CheckLoveDouble(){
		// True while the love timer is still running. In that case the love gain shown for quiz
		// answers is doubled, and the flag goes to the server with each love update.
		CounterItem counterItem_love = TimerUpdate.shared[TimerUpdate.KEY_LOVE];
		return ! counterItem_love.IsDone;
	}
	
	private bool checkSetStory()
	{
		bool res = true;
		// A null, empty or "0" story id counts as no story: the method opens the story popup and
		// returns false, so OnTapButtonTalk spends no AP.
		if (string.IsNullOrEmpty (this.user.story_id)){
			res = false;
			this.OnSetStory();
		} 
		else if (this.user.story_id=="0") {
			res = false;
			this.OnSetStory();
		}
		return res;
	}

	void OnGUI ()
	{
		MainScript.currentPosition = string.Empty;
		foreach (string str in listStr)
		{
			MainScript.currentPosition += str + "\n";
		}


		string devices = string.Empty; 
		devices += "DPI :" + Screen.dpi.ToString () + "\n";
		devices += "width :" + Screen.width.ToString () + "\n";
		devices += "currentResolution :" + Screen.currentResolution.width.ToString () + "\n";
		devices += "resolutions :" + Screen.resolutions.ToString() + "\n";
		devices += "ratio :" + Constanst.widthRatio.ToString() + "\n";
		devices += "textLength :" + MainScript.textLength + "\n";
		devices += "TextRetio :" + Constanst.textRatio + "\n";
		#region 描画
		// Nothing is drawn until a talk or quiz view sets turnOnViewTalk.
		if ( this.turnOnViewTalk == false ) {
			return;
		}
		// Screen space has its origin at the bottom, while GUI rectangles have it at the top, so
		// the text row is Screen.height minus the screen y of mainTalkText.
		Vector3 pos = Camera.main.WorldToScreenPoint ( mainTalkText.transform.position );
		if ( this.deviceName != null || this.deviceName != string.Empty) {
			if( checkTutorial10 == false ){
				if( deviceName.Equals(GetDeviceName.deviceSamSungS5JP) || deviceName.Equals(GetDeviceName.deviceNexus5) ){
					GuiHelper.drawText ( new Rect ( 40, Screen.height - pos.y, Screen.width, 50 ),
				                    talkText, guiStyleTextTalk );
				}else{
					GuiHelper.drawText ( new Rect ( 40, Screen.height - pos.y, Screen.width, 50 ),
				                    talkText, TextAnchor.MiddleLeft, "Meiryo", 32f, Color.white );
				}
			}else if(checkTutorial10 == true){
				if( deviceName.Equals(GetDeviceName.deviceSamSungS5JP) || deviceName.Equals(GetDeviceName.deviceNexus5) ){
					GuiHelper.drawText ( new Rect ( 40, Screen.height - pos.y, Screen.width, 50 ),
				                    talkText, guiStyleTextTalk );
				}else{
					GuiHelper.drawText ( new Rect ( 40, Screen.height - pos.y, Screen.width, 50 ),
					                    talkText, TextAnchor.MiddleLeft, "Meiryo", 32f, Color.grey );					
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Breaks text into lines of numberOfLetter characters. For a 32-character text and 15:
	/// tmpCount is 2, lines hold characters 0–14 and 15–29, and the last 2 characters follow with
	/// no trailing newline. numberOfLetter must be positive, because integer division by zero
	/// throws.
	/// </summary>
	public string InsertEnterText (string text, int numberOfLetter = 15 )
	{
		string tmp = string.Empty;
		int tmpCount = Mathf.FloorToInt ( text.Length / numberOfLetter);
		for ( int i = 0; i < tmpCount; i ++ ) {
			tmp += text.Substring ( i*numberOfLetter, numberOfLetter)  + "\n";
		}
		// When the length is an exact multiple, this takes an empty tail, so the result then ends
		// with a newline.
		tmp += text.Substring(tmpCount * numberOfLetter , text.Length % numberOfLetter );
		return tmp;
	}

	public static void addString( string str ){
		// Removes the oldest entry first, so adding a 31st entry drops index 0 and the count stays
		// at 30.
		if (MainScript.listStr.Count >= 30) {
			MainScript.listStr.RemoveAt( 0 );
		}
		MainScript.listStr.Add( str );
	}
	
	private void OnSetStory(){
		ViewMainStorySet.shared.popUpSetStory.set();
	}
	
	/// <summary>
	/// Raises the star AP event.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private void OnStart_AP( bool flag ){

	}
	
	private void OnComplete_AP(){
		// Animates the AP display to the AP value held by the user object cached in Start.
		this.controlAPNumber.ValueTo( user.ap );
	}
	
	/// <summary>
	/// Raises the update AP event.
	/// </summary>
	/// <param name="seconds">Seconds.</param>
	private void OnUpdate_AP( uint seconds ){
		// Turns the remaining seconds into mm:ss. For example, 125 gives min 2 and sec 5, shown as
		// "02:05"; at 0 the label is cleared.
		uint min = seconds / 60;
		uint sec = seconds % 60;
		if ( min > 0 || sec > 0){
			this.txtApTimeCounter.text = min.ToString( "D2" ) + ":" + sec.ToString( "D2" );
		}else {
			this.txtApTimeCounter.text = String.Empty;
		}
	}

	private string getFullTextBaseOnCurrentLove(float currentLove){
		// Parses the float's string form, so 75f becomes 75. Only the exact levels 50, 75 and 100
		// get their own text; every other value falls to text_1.
		int intLove = int.Parse (currentLove.ToString ());
		string fullText = string.Empty;
		switch (intLove) {
		case 50:
			fullText = string.Format(Constanst.popUpReachRangeText1Format, Constanst.text_2);
			break;
		case 75:
			fullText = string.Format (Constanst.popUpReachRangeText1Format, Constanst.text_3);
			break;
		case 100:
			fullText = string.Format (Constanst.popUpReachRangeText1Format, Constanst.text_4);
			break;
		default:
			fullText = string.Format (Constanst.popUpReachRangeText1Format, Constanst.text_1);
			break;
		}


		return fullText;
	}
	
	/// <summary>
	/// Raises the open view talk event.
	/// </summary>
	/// 

	private float legnth1;
	private float legnth2;
	/// <summary>
	/// Starts a plain talk: picks a line, sets the face, then loads the voice clip; the clip's end
	/// or a tap runs fishingPlayAudio.
	/// </summary>
	private void OnOpenViewTalk( object sender ){

		// The talk button collider stays disabled until SetActiveButtonTalk enables it again after
		// the server reply.
		if(user.tutorial == 1){
			checkAudioNoQuizz = true;
			buttonTalk.gameObject.GetComponent<BoxCollider2D>().enabled = false;
		}

		MainScript.addString(string.Format("[MainScript] -OnOpenViewTalk "));
		// Active circle loading icon
		this.loadingCircle.SetActive (true);
		float currentLove = MainDataController.GetLovePointForCurrentStory();
		// The news button is hidden during a talk and shown again by fishingPlayAudio.
		ManagerNews.managerNews.buttonNews.gameObject.SetActive (false);

		// if not in tutorial, face will be updated by talk
		if (!isTutorial) {
			// The line is picked by the current love; in tutorial mode -1 is passed and the face
			// is left as it is.
			mtSerifNormal = MainDataController.getSerif (currentLove);
			ChangeFace(mtSerifNormal.pattern,true,false);
		}
		else {
			mtSerifNormal = MainDataController.getSerif (-1);

		}

		
		// Play Voice by clipname of mt_serif_normal
		string clipName = mtSerifNormal.voice;
		string path = string.Format ("{0}/voice/serif/normal/{1}",
		                             Utilities.getPersitentPath (), clipName);

		StartCoroutine( FileUtilities.LoadFile( path, ( AudioClip obj ) => {
			
			// Load this file voice cache
			// Load the file success ?
			buttonMainTalk.onClick					= OnTapStopTalkVoice;
			if ( obj != null ) {
				legnth = obj.length;
				if ( user.tutorial == 1 ) {

					base.audio.PlayOneShot( obj );
					// Schedules the finish for when the voice ends; if a tap runs fishingPlayAudio
					// first, that call cancels this Invoke, so the finish does not run twice.
					Invoke( "fishingPlayAudio", legnth);
				}
			}
			else {
				if ( user.tutorial == 1 ) {
					// Without a clip, the talk finishes at once.
					this.fishingPlayAudio ();
				}

			}
			// Update text with current love
			if ( user.tutorial == 1 ) {

				// The wrap width is 105% of the screen, so a 1080-pixel-wide screen wraps at 1134.
				float widthLimit =  Screen.width *1.05f;
				mtSerifNormal.text = ReplaceEnterText ( mtSerifNormal.text );
				talkText = GuiHelper.fixStrWithScreen ( mtSerifNormal.text, guiStyleText , widthLimit );
			}
			
			// Inactive circle loading icon
			loadingCircle.SetActive (false);
		} ) );
		
	}

	/// <summary>
	/// Ends a plain talk: restores the main view and the default face, detaches the skip tap, stops
	/// OnGUI text, shows the heart, then sends the love update.
	/// </summary>
	void fishingPlayAudio()
	{
		checkAudioNoQuizz = false;
		viewBGTalk.SetActive (false);
		viewMain.Show ();
		ManagerNews.managerNews.buttonNews.gameObject.SetActive (true);
		// Shows "+1%" while the love timer runs and "+0.5%" otherwise.
		AdjustLoveRatio.shared.goodAnswer.text = CheckLoveDouble () ? "+1%" : "+0.5%";

		face1.SetActive(true);
		face2.SetActive (false);
		face4.SetActive(false);
		face5.SetActive(false);
		face6.SetActive(false);
		face7.SetActive(false);
		face8.SetActive(false);
		face9.SetActive(false);
		face10.SetActive(false);
		face11.SetActive(false);

		// Needed when a tap reached this first, so the Invoke scheduled on the clip's end does not
		// run the finish again.
		CancelInvoke("fishingPlayAudio");
		buttonMainTalk.onClick					-= OnTapStopTalkVoice;
		MainScript.addString(string.Format("[MainScript] -fishingPlayAudio "));
		turnOnViewTalk = false;
		if ( user.tutorial == 1 ) {
			GameObject.Instantiate ( heartAnimation, Vector3.zero, Quaternion.identity );
			viewGoodChoice.Show ();
			BGMManager.bgmManager.PlaySEAnimationHeart();
		}
		MainAPIController.UpdatePointByNormalSerif ( user.user_id.ToString(), token.token_value, mtSerifNormal.serif_normal_id, CheckLoveDouble(), this.callBackUpdateLove);
	}
	
	private void RequestCallBackUpdateLove(){
		// Retry passed to the network popup; it repeats the same serif update with the same
		// callback.
		MainAPIController.UpdatePointByNormalSerif ( user.user_id.ToString(), token.token_value, mtSerifNormal.serif_normal_id, CheckLoveDouble(), this.callBackUpdateLove);
	}
	private void callBackUpdateLove ( float point, StatusCode status_code )
	{
		// On success the new love point is applied, and the talk button comes back after the
		// result popup closes; on failure the popup offers RequestCallBackUpdateLove as a retry.
		if (status_code == StatusCode.Success) {
			this.checkcurrentLove ( point );
			StartCoroutine(SetActiveButtonTalk());
		} else {
			
			// Custom call back, re-fresh connection
			PopupNetwork.popup.ShowPopup(status_code, this.RequestCallBackUpdateLove);
		}
	}

	IEnumerator SetActiveButtonTalk()
	{
		viewBGTalk.SetActive (false);
		viewMain.Show ();
		
		// Keeps the good-choice popup on screen for 2.8 seconds before hiding it and enabling the
		// talk button collider again.
		yield return new WaitForSeconds(2.8f);
		viewGoodChoice.Hiden ();
		buttonTalk.gameObject.GetComponent<BoxCollider2D>().enabled = true;
	}

	private void checkcurrentLoveAfterTalk(float currentLove){
	}
	
	/// <summary>
	/// Raises the close view talk event.
	/// </summary>
	private void OnCloseViewTalk( object sender ){

	}


	/// <summary>
	/// Changes the face.
	/// </summary>
	/// <param name="pattern">Pattern.</param>
	/// <param name="show">If set to <c>true</c> show.</param>
	/// <param name="hidden">If set to <c>true</c> hidden.</param>
	private void ChangeFace(int pattern, bool show, bool hidden)
	{
		// Activates the face matching pattern and deactivates the others; callers pass show true
		// and hidden false. Pattern 2, and any value without a case, leaves every face as it was.
		switch (pattern) {
		case 1:
			face1.SetActive(show);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(hidden);
			face6.SetActive(hidden);
			face7.SetActive(hidden);
			face8.SetActive(hidden);
			face9.SetActive(hidden);
			face10.SetActive(hidden);
			face11.SetActive(hidden);
			break;
		case 2:
			break;
		case 4:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(show);
			face5.SetActive(hidden);
			face6.SetActive(hidden);
			face7.SetActive(hidden);
			face8.SetActive(hidden);
			face9.SetActive(hidden);
			face10.SetActive(hidden);
			face11.SetActive(hidden);
			break;
		case 5:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(show);
			face6.SetActive(hidden);
			face7.SetActive(hidden);
			face8.SetActive(hidden);
			face9.SetActive(hidden);
			face10.SetActive(hidden);
			face11.SetActive(hidden);
			break;
		case 6:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(hidden);
			face6.SetActive(show);
			face7.SetActive(hidden);
			face8.SetActive(hidden);
			face9.SetActive(hidden);
			face10.SetActive(hidden);
			face11.SetActive(hidden);
			break;
		case 7:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(hidden);
			face6.SetActive(hidden);
			face7.SetActive(show);
			face8.SetActive(hidden);
			face9.SetActive(hidden);
			face10.SetActive(hidden);
			face11.SetActive(hidden);
			break;
		case 8:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(hidden);
			face6.SetActive(hidden);
			face7.SetActive(hidden);
			face8.SetActive(show);
			face9.SetActive(hidden);
			face10.SetActive(hidden);
			face11.SetActive(hidden);
			break;
		case 9:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(hidden);
			face6.SetActive(hidden);
			face7.SetActive(hidden);
			face8.SetActive(hidden);
			face9.SetActive(show);
			face10.SetActive(hidden);
			face11.SetActive(hidden);
			break;
		case 10:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(hidden);
			face6.SetActive(hidden);
			face7.SetActive(hidden);
			face8.SetActive(hidden);
			face9.SetActive(hidden);
			face10.SetActive(show);
			face11.SetActive(hidden);
			break;
		case 11:
			face1.SetActive(hidden);
			face2.SetActive(hidden);
			face4.SetActive(hidden);
			face5.SetActive(hidden);
			face6.SetActive(hidden);
			face7.SetActive(hidden);
			face8.SetActive(hidden);
			face9.SetActive(hidden);
			face10.SetActive(hidden);
			face11.SetActive(show);

			break;
		}
	}



	/// <summary>
	/// Raises the open view talk quiz event.
	/// </summary>
	private void OnOpenViewTalkQuiz( object sender ){

		// Opens a quiz: fills the question and answer labels, then plays the question voice only
		// when user.tutorial is 1; the flow continues in OnMakeChoice.
		if ( user.tutorial == 1 ) {
			checkAudioQuizz = true;
		}
		loadingCircle.SetActive (true );
		ManagerNews.managerNews.buttonNews.gameObject.SetActive (false);
		// false selects the regular quiz; the tutorial steps pass true.
		MT_SERIF_QUIZZ_WITH_RESULT serif_Quiz 	= MainDataController.getSerif_Quiz ( false );
		mtSerifQuiz 							= serif_Quiz.mtSerif;
		mtSerifQuizResult 						= serif_Quiz.listResults;
		
		// Update text with current love
		// Init text with quizz :
		float widthLimit =  Screen.width *1.05f;
		mtSerifQuiz.text_quizz = ReplaceEnterText ( mtSerifQuiz.text_quizz );
		talkText = GuiHelper.fixStrWithScreen ( mtSerifQuiz.text_quizz, guiStyleText , widthLimit );
		
		// Show all results in buttons :
		for (int index = viewQuiz.labels.Length-1; index >=0;index -- ) {
			viewQuiz.labels[viewQuiz.labels.Length-1-index].text = GuiHelper.fixStrWithScreen ( mtSerifQuizResult[index].text_choose, guiStyleText , widthLimit);
		}
		
		// Hide loadingCircle 
		loadingCircle.SetActive ( false );

		if ( user.tutorial == 1 ) {
			// Play Voice by clipname of mt_serif_normal
			string path = string.Format ( "{0}/voice/serif/character_quizz/{1}",
			                             Utilities.getPersitentPath (), mtSerifQuiz.voice );
			StartCoroutine( FileUtilities.LoadFile ( path, ( AudioClip obj ) => {
				// Load this file voice cache
				// Load the file success ?
				
				if ( obj != null ) {
					base.audio.PlayOneShot( obj );										
				}
				else if ( user.tutorial == 1 ) {	

				}
			} ) );
		}
		
	}

	/// <summary>
	/// Replaces the text of quiz between "_" to return and new line !
	/// </summary>
	/// <returns>The enter text.</returns>
	/// <param name="text">Text.</param>
	private string ReplaceEnterText(string text){
		// Only the two-character sequence of a backslash followed by n is replaced with a real
		// newline; nothing else is changed.
		return text.Replace ("\\n", "\n");
	}

	public void SetActiveOnMakeChoice()
	{
		// Assignment replaces any other handler on didmakechoice; DeActiveOnMakeChoice removes
		// this one again.
		viewQuiz.didmakechoice    = this.OnMakeChoice;
	}

	
	public void DeActiveOnMakeChoice()
	{
		viewQuiz.didmakechoice    -= this.OnMakeChoice;
	}


	/// <summary>
	/// Handles an answer tap: records the answer, shows its face, plays its voice, and then either
	/// schedules fishingPlayAudioAnswer or shows the tutorial result text.
	/// </summary>
	private void OnMakeChoice( object sender )
	{
		// Stop play sound
		base.audio.Stop ();
		
		// Update btns 
		viewQuiz.disableButtons();
		
		// Reset current talk text
		float widthLimit =  Screen.width *1.05f;
		talkText = GuiHelper.fixStrWithScreen ( string.Empty , this.guiStyleText , widthLimit );
		if ( user.tutorial == 1 ) {
			buttonTalk.gameObject.GetComponent<BoxCollider2D>().enabled = false;
		}
		
		// The sender must be a SpriteButton whose tag is the index into mtSerifQuizResult; any
		// other sender type makes the cast throw.
		int index = ( (SpriteButton) sender).tag;
		
		this.currentIndex = index;
		
		MT_SERIF_QUIZZ_RESULT currentAnswer 	= this.mtSerifQuizResult[index];
		currentAnswerPosition 					= currentAnswer.position;

		ManagerNews.managerNews.buttonNews.gameObject.SetActive (false);
		
		// if not in tutorial, face will be updated by talk
		if (!isTutorial) {
			ChangeFace(currentAnswer.pattern,true,false);
		}
		
		string path = string.Format ( "{0}/voice/serif/quizz/{1}",
		                             Utilities.getPersitentPath (), currentAnswer.voice );

		// When user.tutorial is 1, the answer voice is followed by fishingPlayAudioAnswer, unless
		// a tap runs it sooner. Otherwise the result text goes through ActiveTutorial13.
		StartCoroutine( FileUtilities.LoadFile ( path, ( AudioClip obj ) => {
			buttonMainTalk.onClick					=  OnTapStopTalkVoice;
			if ( obj != null ) {
				legnth = obj.length;
				base.audio.PlayOneShot ( obj );
				if ( user.tutorial == 1 ) {
					Invoke( "fishingPlayAudioAnswer", obj.length);
				}
				else {
					
					// Update text with current location
					talkText = GuiHelper.fixStrWithScreen ( string.Empty, guiStyleText , widthLimit );
					currentAnswer.text_result = ReplaceEnterText( currentAnswer.text_result);
					StartCoroutine ( ActiveTutorial13( 0, currentAnswer.text_result ) );
				}
			}
			else {
				if ( user.tutorial == 1 ) {
					fishingPlayAudioAnswer();
				}
				else {
					// Update text with current location
					talkText = GuiHelper.fixStrWithScreen ( string.Empty, guiStyleText , widthLimit );
					currentAnswer.text_result = ReplaceEnterText( currentAnswer.text_result);
					StartCoroutine ( ActiveTutorial13( 0, currentAnswer.text_result )  );
				}
			}
			
		} ) );
		
		// The quiz view is hidden at once, without waiting for the clip to load.
		this.viewQuiz.Hiden ();
		if ( user.tutorial == 1 ) {
			
			// In this mode the result text is shown right away, while the clip is still loading.
			currentAnswer.text_result = ReplaceEnterText( currentAnswer.text_result);
			talkText = GuiHelper.fixStrWithScreen ( currentAnswer.text_result, guiStyleText , widthLimit );
		}
		
		// Continue
		if (!isTutorial) {
			viewBGTalk.SetActive (true);
			// The good-result label is preset to "+1%"; fishingPlayAudioAnswer overwrites it with
			// the answer's real value.
			AdjustLoveRatio.shared.goodAnswer.text = string.Format ("+{0}%", 1);
		}
		turnOnViewTalk = true;
	}

	private void OnTapStopTalkVoice(object sender)
	{
		// Only acts when user.tutorial is 1. Each flag runs its finish routine once and is then
		// cleared, so a second tap does nothing.
		if ( user.tutorial == 1 ) {
			base.audio.Stop ( );	
			if ( checkAudioQuizz ) {
				this.fishingPlayAudioAnswer();
				checkAudioQuizz = false;
			}
			
			if ( checkAudioNoQuizz ){
				this.fishingPlayAudio ();
				checkAudioNoQuizz = false;
			}
		}
	}

	/// <summary>
	/// Shows the talk view with the given text, waits length seconds, then activates the tutorial13
	/// object; OnMakeChoice passes 0, so no extra delay is added.
	/// </summary>
	IEnumerator ActiveTutorial13( float length, string text ){
		
		viewTalk.Show ();
		
		// Update text with current location
		float widthLimit =  Screen.width *1.05f;
		talkText = GuiHelper.fixStrWithScreen ( text, guiStyleText , widthLimit );
		
		yield return new WaitForSeconds ( length );
		TutorialScript1._instance.tutorial13.gameObject.SetActive ( true );
	}
	
	/// <summary>
	/// Fishings the play audio with another text.
	/// </summary>
	private void fishingPlayAudioAnswer(){

		// Ends a quiz answer: restores the main view and the default face, cancels the pending
		// Invoke, shows the result popup and sends the answer to the server.
		talkText = string.Empty;

		#region セリフの処理を摘出して、終了処理だけ呼んでみる
		viewQuiz.Hiden ();
		viewMain.Show ();
		checkAudioQuizz = false;
		buttonMainTalk.onClick					-= OnTapStopTalkVoice;
		ManagerNews.managerNews.buttonNews.gameObject.SetActive (true);

		face1.SetActive(true);
		face2.SetActive (false);
		face4.SetActive(false);
		face5.SetActive(false);
		face6.SetActive(false);
		face7.SetActive(false);
		face8.SetActive(false);
		face9.SetActive(false);
		face10.SetActive(false);
		face11.SetActive(false);

		viewBGTalk.SetActive (false);
		CancelInvoke("fishingPlayAudioAnswer");
		
		MT_SERIF_QUIZZ_RESULT currentAnswer = this.mtSerifQuizResult[currentIndex];
		if ( user.tutorial == 1 ) {
			// Show Freeze Heart
			GameObject.Instantiate ( heartAnimation, Vector3.zero, Quaternion.identity );
			BGMManager.bgmManager.PlaySEAnimationHeart();
		} 
		
		// A love value of zero or less shows the bad popup with the raw value, so -2 is shown as
		// "-2%". A positive value is doubled while the love timer runs, so 2 becomes "+4%".
		if (currentAnswer.love <= 0) {
			AdjustLoveRatio.shared.badAnswer.text = string.Format ("{0}%", currentAnswer.love);
			this.viewBadChoice.Show ();
		} else {
			AdjustLoveRatio.shared.goodAnswer.text = string.Format ("+{0}%", currentAnswer.love * ( ( CheckLoveDouble() ) ? 2 : 1 ) );
			this.viewGoodChoice.Show ();
		}
		#endregion
		MainAPIController.UpdatePointByQuizz ( user.user_id.ToString(), token.token_value, mtSerifQuiz.quizz_id, currentAnswerPosition, CheckLoveDouble(), this.callBackUpdateLoveWithAnswer);
	}

	IEnumerator CloseBadGoodChoce(float currentLove )
	{
		viewMain.Show ();
	
		// Keeps the result popup up for 2.8 seconds, then animates the love bar to the new value
		// and enables the talk button again.
		yield return new WaitForSeconds(2.8f);
		this.viewBadChoice.Hiden ();
		this.viewGoodChoice.Hiden ();
		controlLovePercent.ValueTo ( currentLove );
		buttonTalk.gameObject.GetComponent<BoxCollider2D>().enabled = true;
	}

	private void RequestCallBackUpdateLoveWithAnswer(){
		MainAPIController.UpdatePointByQuizz ( user.user_id.ToString(), token.token_value, mtSerifQuiz.quizz_id, currentAnswerPosition, CheckLoveDouble(), this.callBackUpdateLoveWithAnswer);
	}
	private void callBackUpdateLoveWithAnswer ( float point, StatusCode status_code )
	{
		// On failure the network popup retries the same quiz update through
		// RequestCallBackUpdateLoveWithAnswer.
		if (status_code == StatusCode.Success) { 
			this.checkcurrentLove ( point );
		} else {
			// Custom call back, re-fresh connection
			PopupNetwork.popup.ShowPopup(status_code, this.RequestCallBackUpdateLoveWithAnswer);
		}
	}

	/// <summary>
	/// Checks the current love.
	/// Current love is level of percent of current story each plugin.
	/// Story is divided from 0 -> 100%
	/// The de-vision levels are :
	/// 
	/// 0- 49, 50 - 74, 75 - 99, 100
	/// 

	/// </summary>
	/// <param name="currentLove">Current love.</param>
	private void checkcurrentLove(float currentLove){
		// Clears both text outputs and hides the talk view before deciding whether a love level
		// was reached.
		this.turnOnViewTalk = false;
		mainTalkText.text = string.Empty;
		talkText          = string.Empty;
		
		this.viewTalk.Hiden ();
		
		// A story id of "0" is treated as "ST01" for the volume lookup.
		string currentStoryId = ( this.user.story_id == "0") ? "ST01" : this.user.story_id;
		// Get current love in current story
		int curentLoveLevel = VolumControl.getVolumByCurrentLove (currentLove);
		if (curentLoveLevel != 0) {
			
			MT_STORY_VOLUMS story_volums = MainDataController.getMtStoryVolumByStoryIDAndLove (currentStoryId, curentLoveLevel);
			if (story_volums.movie_link != null || story_volums.story_id != null )
			{
				hasEvent = true;
				BackgroundController.shared.getMuzik(story_volums.sound_link);
				
				// The movie name and the current scene name are stored in static MovieScript
				// fields before the movie scene is loaded.
				MovieScript.movieName = story_volums.movie_link;
				MovieScript.lastScene = Application.loadedLevelName;
				
				// find position where "「" that the first time appear
				string titleHead = story_volums.title.Substring(0,story_volums.title.IndexOf("「"));
				string titleQuote = story_volums.title.Substring (story_volums.title.IndexOf("「"));
				showPopUpReachRange(titleHead,titleQuote,curentLoveLevel);
			}
		}
		if ( !hasEvent ) {
			StartCoroutine(CloseBadGoodChoce ( currentLove));
		}
	}
	
	/// <summary>
	/// Finds the ShowVideoAnimation object by name and plays its animation with the level text.
	/// When the animation finishes, finishShowVideoAnimation loads the movie scene.
	/// </summary>
	private void showPopUpReachRange( string titleHead, string titleQuote, float currentLove){
		(( ShowVideoAniController )GameObject.Find ("ShowVideoAnimation").GetComponent("ShowVideoAniController") ).AnimationNow(titleHead,titleQuote, string.Format(Constanst.popUpReachRangeText2Format,currentLove), finishShowVideoAnimation);

		BGMManager.bgmManager.PlaySEAnimationDrama();
		
		// hidden cho bad/ good
		viewBadChoice.Hiden ();
		viewGoodChoice.Hiden();
	}
	
	private void finishShowVideoAnimation(){
		changeToSceneMovie();
	}
	
	private void changeToSceneMovie(){
		Application.LoadLevel("6-MovieScene");
	}

	/// <summary>
	/// Raises the close good result event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnCloseGoodResult(object sender)
	{
	}

	/// <summary>
	/// Raises the close bad result event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnCloseBadResult(object sender)
	{
	}

	
	/// <summary>
	/// Raises the tap button app driver event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnTapButtonAppDriver( object sender ) {

		// Opens a web view, passing the id of the user from the session.
		AppDriverLaunch.OpenWebView ( TopDataController.getUser ().user_id.ToString() );
	}

	private void OnHeartButtonTalk( object sender ) {
		float currentLove = MainDataController.GetLovePointForCurrentStory();
		string title = MainDataController.getStoryTitlebyStoryIDAndLove(user.story_id);
		// Puts a line break before the quoted part of the title, then cuts the title to 45% of the
		// screen width for the story popup.
		title = title.Replace("「", "\n「");
		ViewMainStorySet.shared.popUpChangeStory.set ( 
			GuiHelper.cutStrWithLimit ( title, guiStyleText, Screen.width*0.45f),
			currentLove);
	}
	
	/// <summary>
	/// Raises the tap button shop event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnTapButtonShop( object sender ) {

		SceneLevel.Load("3-ShopScene");
	}
	
	/// <summary>
	/// Raises the tap button album event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnTapButtonAlbum( object sender ){

		SceneLevel.Load("4-AlbumScene");
	}

	/// <summary>
	/// Raises the tap button serial event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnTapButtonSerial( object sender ){

		SceneLevel.Load("5-SeriaCodeScene");
	}

	/// <summary>
	/// Raises the tap button talk event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnTapButtonTalk( object sender ) {

		// Taps are ignored while an AP request is pending.
		if (disableTalk) return;

		// With zero AP, the shop popup opens instead of starting a talk.
		if (user.ap == 0) {
			popupTalkShowShopSDK.gameObject.SetActive (true);
			popupTalkShowShopSDK.is_opening = false;
			popupTalkShowShopSDK.Show ();
		}
		else {			
			// Only proceeds with a story set. onClick is removed for two seconds against repeated
			// taps and then restored by RevokeOnTapButtonTalk.
			if (checkSetStory ()) {
				Invoke ("RevokeOnTapButtonTalk", 2f);
				buttonTalk.onClick = null;
				this.callAPIUpdateAP ();
			}
		}
	}

	private void RevokeOnTapButtonTalk()
	{
		buttonTalk.onClick	 	= this.OnTapButtonTalk;
	}

	private void callAPIUpdateAP(){
		// Stays true until UpdateAPCallback runs, whatever status the request returns.
		disableTalk = true;
		MainAPIController.updateAP ( TopDataController.getUser ().user_id.ToString () , 
		                            TopDataController.getUserToken ().token_value ,
		                            "CHAR01", "TRUE" , -1 , this.UpdateAPCallback );
	}

	/// <summary>
	/// Lets the talk.
	/// </summary>
	private void LetsTalk(){

		// The percentage setting is divided by 100 before it is passed to Utilities.IsLuckyEnough,
		// which decides between a quiz and a plain talk.
		float ratio_serif_quizz = Singleton<DataSettingController>.Shared().Value.ratio_serif_quizz/100;
		hasQuiz					= Utilities.IsLuckyEnough ( ratio_serif_quizz );

		if (SystemInfo.deviceType == DeviceType.Desktop) { 
				}

		// viewQuiz and viewTalk carry the onopening handlers set in Start, where each talk type
		// does its loading.
		if ( hasQuiz ) {
			viewQuiz.Show();
		}
		else {
			viewTalk.Show();
		}
		turnOnViewTalk 		= true;
		viewMain.Hiden();
	}


	/// <summary>
	/// Tutorial step 9: shows the tutorial quiz question in the talk view, with its voice taken
	/// from listMTSerialQuizz element 1.
	/// </summary>
	public void StartTalkTutorial_9()
	{
		base.audio.Stop ( );
		this.isTutorial = true;
		this.viewTalk.Show ();
		viewMain.Hiden ();

		MainScript.addString(string.Format("[MainScript] -OnOpenViewTalk "));
		// Active circle loading icon
		this.loadingCircle.SetActive (true);
		//Move Quizz
		MT_SERIF_QUIZZ tutorialQuiz = listMTSerialQuizz [1];

		// Play Voice by clipname of mt_serif_normal

		string clipName = tutorialQuiz.voice;
		string path = string.Format ("{0}/voice/serif/character_quizz/{1}",
		                             Utilities.getPersitentPath (), clipName);

		// Get mt serif 
		MT_SERIF_QUIZZ_WITH_RESULT serif_Quiz 	= MainDataController.getSerif_Quiz ( true );
		mtSerifQuiz 							= serif_Quiz.mtSerif;
		mtSerifQuizResult 						= serif_Quiz.listResults;
		float mytrueWidth =  Screen.width *1.05f;
		mtSerifQuiz.text_quizz = ReplaceEnterText( mtSerifQuiz.text_quizz);
		talkText = GuiHelper.fixStrWithScreen ( mtSerifQuiz.text_quizz , this.guiStyleTextTutorial, mytrueWidth );
		
		StartCoroutine( FileUtilities.LoadFile( path, ( AudioClip obj ) => {

			if ( obj != null ) {
				base.audio.PlayOneShot ( obj );
			}
			// Copies the text of whatever plain line was last picked, as this step does not pick
			// one itself.
			cacheText = mtSerifNormal.text;
			turnOnViewTalk = true;
			loadingCircle.SetActive (false);
			// The tutorial9 tap is only enabled once the voice has loaded, so the step cannot move
			// on before that.
			TutorialScript1._instance.tutorial9.onClick = TutorialScript1._instance.OnTapTutorial9;
		} ) );
	}

	private void finishPlayVoiceTutorial()
	{
		// Lets the tutorial script accept the tap that moves to step 10.
		TutorialScript1._instance.canTapTutorial10		= true;
	}

	/// <summary>
	/// Tutorial step 10: switches from the talk view to the quiz view for the same tutorial quiz,
	/// fills the labels in reverse order and enables the tutorial10 tap.
	/// </summary>
	public void StartTalkTutorial_10()
	{
		base.audio.Stop ( );
		this.viewTalk.Hiden ();
		this.viewQuiz.Show ();

		loadingCircle.SetActive (true);
		
		// Get mt serif 
		MT_SERIF_QUIZZ_WITH_RESULT serif_Quiz 	= MainDataController.getSerif_Quiz ( true );
		mtSerifQuiz 							= serif_Quiz.mtSerif;
		mtSerifQuizResult 						= serif_Quiz.listResults;
		
		// Update text with current love
		// Init text with quizz :
		float tempWidthLimit =  Screen.width *1.05f;
		mtSerifQuiz.text_quizz = ReplaceEnterText ( mtSerifQuiz.text_quizz );
		talkText = GuiHelper.fixStrWithScreen ( mtSerifQuiz.text_quizz, this.guiStyleTextTutorial, tempWidthLimit );
		
		// Show all results in buttons :
		for (int index = viewQuiz.labels.Length-1; index >=0;index -- ) {
			viewQuiz.labels[viewQuiz.labels.Length-1-index].text = GuiHelper.fixStrWithScreen ( mtSerifQuizResult[index].text_choose, this.guiStyleTextTutorial, tempWidthLimit);
		}

		// Play Voice by clipname of mt_serif_normal
		string path = string.Format ( "{0}/voice/serif/character_quizz/{1}",
		                             Utilities.getPersitentPath (), mtSerifQuiz.voice );

		loadingCircle.SetActive (false);
		TutorialScript1._instance.tutorial10.onClick	= TutorialScript1._instance.OnTapTutorial10;		
	}

	private void SetOnTapTutorial10()
	{
		TutorialScript1._instance.tutorial10.onClick	= TutorialScript1._instance.OnTapTutorial10;		
	}

	/// <summary>
	/// Replays the voice of the quiz set by the earlier tutorial steps, stopping any audio still
	/// playing.
	/// </summary>
	public void StartTalkVoiceTutorial_11()
	{
		base.audio.Stop ( );
		string path = string.Format ( "{0}/voice/serif/character_quizz/{1}",
		                             Utilities.getPersitentPath (), mtSerifQuiz.voice );
		
		StartCoroutine( FileUtilities.LoadFile ( path, ( AudioClip obj ) => {
									
			if ( obj != null ) {
				base.audio.PlayOneShot( obj );		
				if ( user.tutorial == 1 ) {

				}
			}
			else if ( user.tutorial == 1 ) {	

			}
		} ) );
	}


	/// <summary>
	/// Tutorial step 14: returns to the main view, shows the news button again and stops OnGUI
	/// text.
	/// </summary>
	public void StartTalkTutorial_14()
	{
		Debug.Log ( "StartTalkTutorial_14" );
		viewMain.Show ();
		viewTalk.Hiden ();

		ManagerNews.managerNews.buttonNews.gameObject.SetActive (true);
		turnOnViewTalk = false;
	}

	public void StartTalkTutorial_16()
	{		
		// Only runs when user.tutorial is 0. It sends the chosen answer with no callback, shows
		// "+1%" with the heart, and two seconds later animates the love bar to 25.
		if(user.tutorial == 0){
			MainAPIController.UpdatePointByQuizz ( TopDataController.getUser ().user_id.ToString(), TopDataController.getUserToken().token_value, mtSerifQuiz.quizz_id, currentAnswerPosition, false ,null);
			
			Invoke ( "UpdateLoveScoreInTutorial", 2f );
			goodText.text = "+1%";
			GameObject.Instantiate ( heartAnimation, Vector3.zero, Quaternion.identity );
			viewGoodChoice.Show ();
			BGMManager.bgmManager.PlaySEAnimationHeart();
		}
	}

	private void UpdateLoveScoreInTutorial()
	{
		controlLovePercent.ValueTo ( 25f );
	}
	
	/// <summary>
	/// Tutorial step 17: activates the next tutorial object, hides the good popup and leaves
	/// tutorial mode, so faces and the talk background update again.
	/// </summary>
	public void StartTalkTutorial_17()
	{
		TutorialScript2._instance.tutorial17.gameObject.SetActive ( true );
		viewGoodChoice.Hiden ();
		isTutorial = false;
	}
	
	#region :::::::: CALLBACK :::::::

	/// <summary>
	/// Updates the AP callback.
	/// </summary>
	/// <param name="apReturn">Ap return.</param>
	/// <param name="server_time">Server_time.</param>
	/// <param name="timeLoad">Time load.</param>
	public void UpdateAPCallback ( string apReturn, string server_time, float timeLoad,StatusCode status_code )
	{
		// Cleared first, so the talk button accepts taps again whatever the status is.
		disableTalk = false;
		// UpdatePopup Onlyy show with status code khac 200
		PopupNetwork.popup.ShowPopup (status_code);
		// Reaching the story limit opens the story selection popup instead of a talk.
		if ( status_code == StatusCode.StoryLimit ){
			// Show popup set story
			this.OnSetStory();			
		}
		else if ( status_code == StatusCode.Success ) {
			
			TR_USERS userInfo 			= TopDataController.getUser ();
			userInfo.last_update_ap 	= server_time;
			// An empty reply counts as 0 AP, while "3" gives 3.
			userInfo.ap					= int.Parse ( string.IsNullOrEmpty ( apReturn ) ? "0" : apReturn );
			MainDataController.UpdateAP ( userInfo.ap );
			
			// Shows the full refill interval on the timer, so a time_increase_ap of 300 is shown
			// as "05:00".
			this.OnUpdate_AP ( (uint) Singleton<DataSettingController>.Shared().Value.time_increase_ap );
			this.OnComplete_AP ();
			
			// Talk please =]]
			this.LetsTalk();
			
			CounterItem counterAP			= TimerUpdate.shared[TimerUpdate.KEY_AP];
			// The refill countdown restarts only while AP is below the maximum.
			if ( counterAP != null && userInfo.ap < Singleton<DataSettingController>.Shared().Value.ap_max ){
				counterAP.StartCounting();
			}
			
			// At exactly 4 AP, the counter's ticks are set back to the full refill interval.
			if (userInfo.ap == 4) {
				counterAP.ticks = (uint) Singleton<DataSettingController>.Shared().Value.time_increase_ap;
			}

		} else {
		}
	}

	#endregion
}
