/*
 * Runs steps 17 to 35 of a tap-through tutorial, where each handler hides its own SpriteButton and
 * shows the next one. Start wires most of the handlers. Step 19 is wired only when the video
 * animation finishes, and steps 22, 25, 29 and 31 are reassigned from iTween completion callbacks.
 * Ghost steps remove their own handler before animating so that extra taps cannot restart the
 * move. Step 35 reports completion to the server, and only on success are the user's tutorial
 * flag, coin, AP and ST01 love ratio written locally; a failure offers a retry that returns to the
 * same callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialScript2 : MonoBehaviour
{
	/// <summary>
	/// Receives the completion messages from fade-out moves and is deactivated when the tutorial
	/// completes.
	/// </summary>
	public GameObject tutorialScript;
	public GameObject updateTimer;

	public SpriteButton tutorial17;
	public SpriteButton tutorial18;
	public SpriteButton tutorial19;
	public SpriteButton tutorial20;
	public SpriteButton tutorial21;
	public SpriteButton tutorial22;
	public SpriteButton tutorial23;
	public SpriteButton tutorial24;
	public SpriteButton tutorial25;
	public SpriteButton tutorial26;
	public SpriteButton tutorial27;
	public SpriteButton tutorial28;
	public SpriteButton tutorial29;
	public SpriteButton tutorial30;
	public SpriteButton tutorial31;
	public SpriteButton tutorial32;
	public SpriteButton tutorial33;
	public SpriteButton tutorial34;
	public SpriteButton tutorial35;
	public GameObject popUpReachRange;

	public HeartControl heartControl;
	public APControl apControl;

	public TextMesh textItemNumber;
	public TextMesh textItemNumber2;
	public GameObject coin;
	public GameObject ap;
	public GameObject talk;
	public GameObject time;
	public GameObject percent;
	public GameObject apBG;

	public TextMesh labelCoin;
	public TextMesh labelAP;
	public TextMesh labelPercent;

	public GameObject loading;

	//! 21
	public GameObject ghostTutorial21;
	public Vector3 positionGhostFadeOut21;

	//! 22
	public GameObject ghostTutorial22;
	public Vector3 positionGhostFadeIn22;

	//! 24
	public GameObject ghostTutorial24;
	public Vector3 positionGhostFadeOut24;

	//! 25
	public GameObject ghostTutorial25;
	public Vector3 positionGhostFadeIn25;

	//! 28
	public GameObject ghostTutorial28;
	public Vector3 positionGhostFadeOut28;

	//! 29
	public GameObject ghostTutorial29;
	public Vector3 positionGhostFadeIn29;

	//! 30
	public GameObject ghostTutorial30;
	public Vector3 positionGhostFadeOut30;

	//! 31
	public GameObject ghostTutorial31;
	public Vector3 positionGhostFadeIn31;

	/// <summary>
	/// Holds the first instance; Start destroys the GameObject of any later one.
	/// </summary>
	public static TutorialScript2 _instance = null;
	private TR_USERS tr_user;
	private TR_USER_TOKEN tr_user_token;
	private List<TR_USER_ITEMS> list_tr_user_item;
	private List<TR_USER_STORIES> list_tr_user_story;

	public BoxCollider2D buttonTalk;

	private TextManager textList;
	private bool isShowMovie;
	private string playVideoFile=string.Empty;
	/// <summary>
	/// colorCoin and colorApPercent keep the labels' original colors, captured in Start. They are
	/// restored after steps that highlight the labels green or white.
	/// </summary>
	private Color colorCoin;
	private Color colorApPercent;
	
	private List<MT_STORY_VOLUMS> listStoryVolum;
	private List<MT_STORIES> listStories;

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		listStoryVolum = MainDataController.getListMTUserVolums ();
		
		tr_user = TopDataController.getUser ();
		tr_user_token = TopDataController.getUserToken ();
		list_tr_user_item = ShopDataController.getListTRUserItem ();
		list_tr_user_story = TopDataController.getListTrUserStories ();
		listStories= MainDataController.getListMT_STORIES();
		
		colorCoin = labelCoin.color;
		colorApPercent = labelAP.color;
		
		// A duplicate still runs the data lookups above before reaching this check. Destroy takes
		// effect at the end of the frame, so the handler wiring below also still runs for it.
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy (gameObject);
		}
		// tutorial19 is not wired here; finishShowVideoAnimation assigns its handler after the
		// video animation ends.
		tutorial17.onClick = OnTapTutorial17;
		tutorial18.onClick = OnTapTutorial18;
		tutorial20.onClick = OnTapTutorial20;
		tutorial21.onClick = OnTapTutorial21;
		tutorial22.onClick = OnTapTutorial22;
		tutorial23.onClick = OnTapTutorial23;
		tutorial24.onClick = OnTapTutorial24;
		tutorial25.onClick = OnTapTutorial25;
		tutorial26.onClick = OnTapTutorial26;
		tutorial27.onClick = OnTapTutorial27;
		tutorial28.onClick = OnTapTutorial28;
		tutorial29.onClick = OnTapTutorial29;
		tutorial30.onClick = OnTapTutorial30;
		tutorial31.onClick = OnTapTutorial31;
		tutorial32.onClick = OnTapTutorial32;
		tutorial33.onClick = OnTapTutorial33;
		tutorial34.onClick = OnTapTutorial34;
		tutorial35.onClick = OnTapTutorial35;
	}

	// Update is called once per frame
	void Update ()
	{
		if (isShowMovie) {
		}
	}

	private Vector3 GetNewPositionObjectFadeIn(GameObject obj, float x)
	{
		// Aligns the current position to the sprite's anchor, then keeps the aligned y and z and
		// replaces x. For example, an x of 9.0 moves the ghost to x = 9 at the same height.
		Vector3 newPosition = CameraAspect.instance.AlignPosition (obj.transform.position, obj.GetComponent<SpriteControl> ().anchor);
		newPosition = new Vector3 (x, newPosition.y, newPosition.z);
		return newPosition;
	}
	private void AnimationFadeIn(GameObject obj, Vector3 tempPosition, float x, string oncomplete)
	{
		tempPosition = GetNewPositionObjectFadeIn(obj, x);		
		// After the 1 s ease, iTween calls the oncomplete method by name on gameObject, so the
		// name must match a method on a component of this object.
		iTween.MoveTo(obj, iTween.Hash ("position", tempPosition, "time", 1f, "oncompletetarget", gameObject, "oncomplete", oncomplete, "easetype", iTween.EaseType.easeOutExpo));
	}		
	private Vector3 GetNewPositionObjectFadeOut(GameObject obj, float x)
	{
		Vector3 newPosition = CameraAspect.instance.AlignPosition (obj.transform.position, obj.GetComponent<SpriteControl> ().anchor);
		newPosition = new Vector3 (x, newPosition.y, newPosition.z);
		return newPosition;
	}
	private void AnimationFadeOut(GameObject obj, Vector3 tempPosition, float x, string oncomplete)
	{
		tempPosition = GetNewPositionObjectFadeOut(obj, x);		
		// Unlike the fade-in, completion is sent to tutorialScript's GameObject, so each
		// OncompleteGhost method named by a fade-out must be reachable there.
		iTween.MoveTo(obj, iTween.Hash ("position", tempPosition, "time", 1f, "oncompletetarget", tutorialScript.gameObject, "oncomplete", oncomplete, "easetype", iTween.EaseType.easeOutExpo));
	}

	//! 17
	private void OnTapTutorial17 (object sender)
	{
		tutorial17.gameObject.SetActive (false);
		tutorial18.gameObject.SetActive (true);
	}
	
	//! 18
	private void OnTapTutorial18 (object sender)
	{
		tutorial18.gameObject.SetActive (false);
		labelAP.color = Color.white;
		labelPercent.color = Color.white;
		labelCoin.color = Color.green;
		tutorial19.gameObject.SetActive (true);
		
		string storyTitle = string.Empty;		
		foreach (MT_STORIES story in listStories)
		{
			if(story.story_id == "ST01")
			{
				storyTitle = story.story_title;
			}
		}
		// Splits the ST01 title at the first 「: a title A「B」 gives the parts A and 「B」. A title
		// without that character makes IndexOf return -1 and Substring throw. If several stories
		// match, the last one's title is used.
		string tempTitleText1 = storyTitle.Substring(0, storyTitle.IndexOf("「"));
		string tempTitleText2 = storyTitle.Substring(storyTitle.IndexOf("「"));

		//! play video
		BGMManager.bgmManager.PlaySEAnimationDrama();
		
		ShowVideoAniController showVideo = (ShowVideoAniController)GameObject.Find("ShowVideoAnimation").GetComponent("ShowVideoAniController");
		// The reach-range text is built for a love value of 25, the same value passed to
		// heartControl.ValueTo below.
		showVideo.AnimationNow(tempTitleText1, tempTitleText2, string.Format(Constanst.popUpReachRangeText2Format, 25f), new ShowVideoAniController.FinishShowVideoAnimation (finishShowVideoAnimation));

		heartControl.ValueTo (25f);
	}

	void finishShowVideoAnimation()
	{
		// Step 19 gets its handler only here, after the video animation reports completion.
		tutorial19.onClick = OnTapTutorial19;
	}

	private void showPopUpReachRange(float currentLove)
	{		
		AdjustLoveRatio.shared.reachRangeText1.text = getFullTextBaseOnCurrentLove (currentLove);
		AdjustLoveRatio.shared.reachRangeText2.text = string.Format (Constanst.popUpReachRangeText2Format, currentLove);
		popUpReachRange.SetActive(true);
		// Invoke looks up the method by name and calls it after 3 seconds; it records the current
		// scene in MovieScript.lastScene and loads the movie scene.
		Invoke ("changeToSceneMovie", 3.0f);
	}

	private void changeToSceneMovie(){
		MovieScript.lastScene = Application.loadedLevelName;
		MovieScript.movieName = "1-A.mp4";
		Application.LoadLevel("6-MovieScene");
	}
	
	private string getFullTextBaseOnCurrentLove(float currentLove)
	{
		// Parsing the float's text works only for whole numbers. 50f prints 50 and selects text_2,
		// 25f falls to the default text_1, and a value such as 25.5 throws FormatException.
		int loveRatio = int.Parse (currentLove.ToString ());
		string fullText = string.Empty;
		switch (loveRatio) 
		{
		case 50: fullText = string.Format (Constanst.popUpReachRangeText1Format, Constanst.text_2); break;
		case 75: fullText = string.Format (Constanst.popUpReachRangeText1Format, Constanst.text_3); break;
		case 100: fullText = string.Format (Constanst.popUpReachRangeText1Format, Constanst.text_4); break;
		default: fullText = string.Format (Constanst.popUpReachRangeText1Format, Constanst.text_1); break;
		}
		return fullText;
	}

	//! 19
	private void OnTapTutorial19 (object sender)
	{
		tutorial19.gameObject.SetActive (false);
		
		labelAP.color = colorApPercent;
		labelPercent.color = colorApPercent;
		labelCoin.color = colorCoin;
		
		tutorial20.gameObject.SetActive (true);
		
		VolumControl.getVolumByCurrentLove (25f);
		popUpReachRange.SetActive(false);
	}

	//! 20
	private void OnTapTutorial20 (object sender)
	{
		tutorial20.gameObject.SetActive (false);

		tutorial21.gameObject.SetActive (true);
	}

	//! 21
	private void OnTapTutorial21 (object sender)
	{
		// Removing the handler before the move means taps during the 1 s animation do not start it
		// again. OncompleteGhost21 then advances to the next step.
		tutorial21.onClick -= OnTapTutorial21;
		this.AnimationFadeOut (ghostTutorial21, positionGhostFadeOut21, 9.0f, "OncompleteGhost21");
	}

	private void OncompleteGhost21()
	{
		coin.SetActive (false);
		talk.SetActive (false);
		time.SetActive (false);
		percent.SetActive (false);
		ap.SetActive (false);

		// No completion name is passed here; tutorial22's handler is assigned directly a few lines
		// below instead.
		this.AnimationFadeIn (ghostTutorial22, positionGhostFadeIn22, 1.4f, "");

		tutorial21.gameObject.SetActive (false);
		tutorial22.gameObject.SetActive (true);
		tutorial22.onClick = OnTapTutorial22;
	}
	
	//! 22
	private void OnTapTutorial22 (object sender)
	{
		tutorial22.gameObject.SetActive (false);

		isShowMovie = false;

		// Requesting the scene load does not end this method, so the lines below still run.
		// isShowMovie is true at the check, and tutorial24 is activated.
		MovieScript.lastScene = Application.loadedLevelName;
		MovieScript.movieName = "1-A.mp4";
		Application.LoadLevel("6-MovieScene");
		
		isShowMovie = true;
		
		if (isShowMovie)
		{
			tutorial24.gameObject.SetActive (true);
		}
	}

	//! 23
	private void OnTapTutorial23 (object sender)
	{
		tutorial23.gameObject.SetActive (false);
	}

	//! 24
	private void OnTapTutorial24 (object sender)
	{
		labelCoin.color = Color.green;
		tutorial24.onClick -= OnTapTutorial24;
		this.AnimationFadeOut (ghostTutorial24, positionGhostFadeOut24, 9.0f, "OncompleteGhost24");
	}
	
	private void OncompleteGhost24()
	{
		coin.SetActive (true);
		talk.SetActive (true);
		time.SetActive (true);
		percent.SetActive (true);
		ap.SetActive (true);

		PlayerPrefs.SetInt ("playvideotutorial", 0);

		this.AnimationFadeIn (ghostTutorial25, positionGhostFadeIn25, 0f, "OncompleteGhost25");

		tutorial24.gameObject.SetActive (false);
		tutorial25.gameObject.SetActive (true);
	}

	private void OncompleteGhost25()
	{
		// Assigning with = replaces the delegate that Start set rather than adding a second one,
		// so each tap runs the handler once.
		tutorial25.onClick = OnTapTutorial25;
	}

	//! 25
	private void OnTapTutorial25 (object sender)
	{
		tutorial25.gameObject.SetActive (false);

		tutorial26.gameObject.SetActive (true);
	}

	//! 26
	private void OnTapTutorial26 (object sender)
	{
		tutorial26.gameObject.SetActive (false);

		tutorial27.gameObject.SetActive (true);
	}

	//! 27
	private void OnTapTutorial27 (object sender)
	{
		labelAP.color = colorApPercent;
		labelPercent.color = colorApPercent;
		labelCoin.color = colorCoin;
		tutorial27.gameObject.SetActive (false);

		tutorial28.gameObject.SetActive (true);
	}

	//! 28
	private void OnTapTutorial28 (object sender)
	{
		tutorial28.onClick -= OnTapTutorial28;
		this.AnimationFadeOut (ghostTutorial28, positionGhostFadeOut28, 9.0f, "OncompleteGhost28");
	}

	private void OncompleteGhost28()
	{
		coin.SetActive (false);
		talk.SetActive (false);
		time.SetActive (false);
		percent.SetActive (false);
		ap.SetActive (false);
		
		this.AnimationFadeIn (ghostTutorial29, positionGhostFadeIn29, 1.97f, "OncompleteGhost29");
		tutorial28.gameObject.SetActive (false);
		// The item counters show staged tutorial values: 0 here, and 1 after step 29.
		textItemNumber.text = "0";
		tutorial29.gameObject.SetActive (true);
	}

	private void OncompleteGhost29()
	{
		tutorial29.onClick = OnTapTutorial29;
	}

	//! 29
	private void OnTapTutorial29 (object sender)
	{
		tutorial29.gameObject.SetActive (false);

		tutorial30.gameObject.SetActive (true);

		textItemNumber2.text = "1";
	}

	//! 30
	private void OnTapTutorial30 (object sender)
	{
		labelAP.color = Color.white;
		// The AP, coin and percent labels show staged values during the walkthrough.
		// OnCompleteTutorial writes the matching 5, 5 and 25.0% once the server reports success.
		labelAP.text = "5";
		tutorial30.onClick -= OnTapTutorial30;
		this.AnimationFadeOut (ghostTutorial30, positionGhostFadeOut30, 9.0f, "OncompleteGhost30");
	}

	private void OncompleteGhost30()
	{
		coin.SetActive (true);
		talk.SetActive (true);
		time.SetActive (true);
		percent.SetActive (true);
		ap.SetActive (true);

		this.AnimationFadeIn (ghostTutorial31, positionGhostFadeIn31, 0f, "OncompleteGhost31");
		labelCoin.gameObject.SetActive (true);
		labelCoin.text = "0";
		tutorial30.gameObject.SetActive (false);
		tutorial31.gameObject.SetActive (true);
	}

	private void OncompleteGhost31()
	{
		tutorial31.onClick = OnTapTutorial31;
	}

	//! 31
	private void OnTapTutorial31 (object sender)
	{
		tutorial31.gameObject.SetActive (false);

		tutorial32.gameObject.SetActive (true);
	}

	//! 32
	private void OnTapTutorial32 (object sender)
	{
		labelAP.color = colorApPercent;
		
		tutorial32.gameObject.SetActive (false);

		tutorial33.gameObject.SetActive (true);
	}

	//! 33
	private void OnTapTutorial33 (object sender)
	{
		labelCoin.text = "5";
		labelCoin.color = Color.green;

		tutorial33.gameObject.SetActive (false);

		tutorial34.gameObject.SetActive (true);
	}

	//! 34
	private void OnTapTutorial34 (object sender)
	{
		coin.SetActive (true);
		labelCoin.color = colorCoin;
		
		tutorial34.gameObject.SetActive (false);

		tutorial35.gameObject.SetActive (true);
	}

	//! 35
	private void OnTapTutorial35 (object sender)
	{
		tutorial35.gameObject.SetActive (false);
		labelAP.color = Color.white;
		labelPercent.color = Color.white;
		labelCoin.color = Color.green;
		loading.SetActive (true);
		// The loading overlay stays up until OnCompleteTutorial runs, and that method hides it for
		// every status code.
		MainAPIController.FinishTutorial(tr_user.user_id.ToString(),tr_user_token.token_value, OnCompleteTutorial);
	}

	private void OnCompleteTutorial(StatusCode statuscode)
	{
		// Local user data changes only on Success. After a failed request, tutorial, coin, ap and
		// story love stay unchanged and the call can be repeated.
		if (statuscode == StatusCode.Success)
		{
			updateTimer.SetActive(true);
			PlayerPrefs.SetInt("tutorial35", 1);
			tutorialScript.gameObject.SetActive (false);
			
			coin.SetActive (true);
			talk.SetActive (true);
			time.SetActive (true);
			percent.SetActive (true);
			
			ManagerNews.managerNews.buttonNews.gameObject.SetActive (true);
			
			ManagerNews.managerNews.news.gameObject.SetActive (true);
			ManagerNews.managerNews.news.gameObject.GetComponent<BoxCollider2D> ().enabled = true;
			ManagerNews.managerNews.news.gameObject.GetComponent<SpriteControl> ().enabled = true;		
			
			// update user_stories
			tr_user.tutorial = 1;
			tr_user.coin = 5;
			tr_user.ap = 5;
			// Passes the tutorial's fixed results to update: tutorial 1, coin 5, AP 5. The labels
			// below show the same numbers.
			tr_user.update("tutorial",tr_user.tutorial,"coin",tr_user.coin,"ap",tr_user.ap);			

			labelCoin.text = "5";
			labelAP.text = "5";
			labelPercent.text = "25.0%";

			apControl.ValueTo (5);
			
			// Only the ST01 story record gets love_ratio 25, matching the 25 shown during step 18;
			// other stories are left unchanged.
			foreach (TR_USER_STORIES ustory in list_tr_user_story) {
							if (ustory.story_id == "ST01") {
									ustory.love_ratio = 25f;
									ustory.update ();
							}
			}
			TrackController.startPartyTrack ();
			TrackController.trackTutorialFinish ();
		}
		else if (statuscode == StatusCode.Failed || statuscode == StatusCode.RequestTimeOut)
		{
			// The popup receives Request as its retry action, and Request sends the same call with
			// OnCompleteTutorial as the callback.
			PopupNetwork.popup.ShowPopup(statuscode, Request);
			//Network failed
		}
		// Status codes other than Success, Failed and RequestTimeOut reach this line without a
		// popup.
		loading.SetActive (false);
	}
	
	/// <summary>
	/// Repeats the step 35 request with the same user id, token and callback.
	/// </summary>
	void Request()
	{
		MainAPIController.FinishTutorial(tr_user.user_id.ToString(),tr_user_token.token_value, OnCompleteTutorial);
	}

	/// <summary>
	/// Requests the main scene, hides step 17, and shows step 18 after a 0.1 s wait. GotoMainScene2
	/// and GotoShopScene follow the same pattern for steps 23 to 24 and 21 to 22.
	/// </summary>
	private IEnumerator GotoMainScene()
	{
		Application.LoadLevel ("2-MainScene");

		tutorial17.gameObject.SetActive (false);
		yield return new WaitForSeconds(0.1f);

		tutorial18.gameObject.SetActive (true);
	}

	private IEnumerator GotoMainScene2()
	{
		Application.LoadLevel ("2-MainScene");

		tutorial23.gameObject.SetActive (false);
		yield return new WaitForSeconds(0.1f);
		
		tutorial24.gameObject.SetActive (true);
	}

	private IEnumerator GotoShopScene()
	{
		tutorial21.gameObject.SetActive (false);

		Application.LoadLevel ("3-ShopScene");

		yield return new WaitForSeconds(0.1f);

		tutorial22.gameObject.SetActive (true);
	}
}
