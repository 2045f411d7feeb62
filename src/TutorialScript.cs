/*
 * Runs a first-play tutorial as a chain of 28 panels, each a SpriteButton with a TextMesh caption,
 * where a tap on the visible panel hides it and shows the next. Awake reads the user record: if
 * its tutorial value is 0, it fills the captions from the "Text/tutorial" text file, shows panel 1
 * and hides the HUD objects; if the value is 1, it skips the panels and shows the HUD. Start binds
 * most tap handlers. Panels 1, 16, 18, 22 and 24 get their handlers only when an iTween slide of a
 * ghost object ends, and panels 15, 17, 21 and 23 drop their own handler and start such a slide. A
 * tap on panel 28 sends FinishTutorial to the server and, on success, stores a local flag and sets
 * the user's tutorial value to 1.
 */
using System;

using UnityEngine;

using System.Collections;


public class TutorialScript : MonoBehaviour {
	
	public GameObject tutorialScript;
	/// <summary>
	/// Panels 1 through 28 in tutorial order. Each tap handler hides its own panel and activates
	/// the next one.
	/// </summary>
	public SpriteButton tutorial1;

	public SpriteButton tutorial2;
	public SpriteButton tutorial3;
	public SpriteButton tutorial4;
	public SpriteButton tutorial5;
	public SpriteButton tutorial6;
	public SpriteButton tutorial7;
	public SpriteButton tutorial8;
	public SpriteButton tutorial9;
	public SpriteButton tutorial10;
	public SpriteButton tutorial11;
	public SpriteButton tutorial12;
	public SpriteButton tutorial13;
	public SpriteButton tutorial14;
	public SpriteButton tutorial15;
	public SpriteButton tutorial16;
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

	/// <summary>
	/// Caption for the panel with the same number. Awake fills it from the entry keyed "text N",
	/// and only when the user's tutorial value is 0.
	/// </summary>
	public TextMesh texttutorial1;
	public TextMesh texttutorial2;
	public TextMesh texttutorial3;
	public TextMesh texttutorial4;
	public TextMesh texttutorial5;
	public TextMesh texttutorial6;
	public TextMesh texttutorial7;
	public TextMesh texttutorial8;
	public TextMesh texttutorial9;
	public TextMesh texttutorial10;
	public TextMesh texttutorial11;
	public TextMesh texttutorial12;
	public TextMesh texttutorial13;
	public TextMesh texttutorial14;
	public TextMesh texttutorial15;
	public TextMesh texttutorial16;
	public TextMesh texttutorial17;
	public TextMesh texttutorial18;
	public TextMesh texttutorial19;
	public TextMesh texttutorial20;
	public TextMesh texttutorial21;
	public TextMesh texttutorial22;
	public TextMesh texttutorial23;
	public TextMesh texttutorial24;
	public TextMesh texttutorial25;
	public TextMesh texttutorial26;
	public TextMesh texttutorial27;
	public TextMesh texttutorial28;


	/// <summary>
	/// HUD objects. They are hidden while the tutorial runs and shown again once it ends or is
	/// skipped.
	/// </summary>
	public GameObject coin;
	public GameObject ap;
	public GameObject talk;
	public GameObject time;
	public GameObject percent;
	public GameObject apBG;

	/// <summary>
	/// Shown while FinishTutorial is pending, and hidden again when its callback runs, whatever the
	/// status.
	/// </summary>
	public GameObject loading;

	/// <summary>
	/// Ghost objects that the animation helpers slide horizontally. Each ghost's number matches the
	/// panel whose tap starts its slide or that is shown with it.
	/// </summary>
	public GameObject ghostTutorial1;
	public Vector3 positionGhostFadeIn1;

	public GameObject ghostTutorial15;
	public Vector3 positionGhostFadeOut15;

	public GameObject ghostTutorial16;
	public Vector3 positionGhostFadeIn16;

	public GameObject ghostTutorial17;
	public Vector3 positionGhostFadeOut17;

	public GameObject ghostTutorial18;
	public Vector3 positionGhostFadeIn18;

	public GameObject ghostTutorial21;
	public Vector3 positionGhostFadeOut21;

	public GameObject ghostTutorial22;
	public Vector3 positionGhostFadeIn22;

	public GameObject ghostTutorial23;
	public Vector3 positionGhostFadeOut23;

	public GameObject ghostTutorial24;
	public Vector3 positionGhostFadeIn24;

	/// <summary>
	/// Set by the first instance to reach Start. Any later instance destroys its own GameObject.
	/// </summary>
	public static TutorialScript _instance = null;

	private TR_USERS tr_user;
	private TR_USER_TOKEN tr_user_token;
	private TextManager textList;

	/// <summary>
	/// The user check runs in Awake, so panel visibility and captions are set before Start binds
	/// the tap handlers.
	/// </summary>
	void Awake () {

		GetUserDBAndCheckToturial ();
	}

	void Start () {

		// Awake has already run on a duplicate by this point, so its GetUserDBAndCheckToturial
		// work has happened before the duplicate is destroyed.
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy(gameObject);
		}


		// Handlers for panels 1, 16, 18, 22 and 24 are not set here; ghost completion callbacks
		// assign them, so those panels ignore taps until the preceding slide finishes. Assigning
		// with = replaces any earlier delegate rather than adding one.
		tutorial2.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial2);
		tutorial3.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial3);
		tutorial4.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial4);
		tutorial5.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial5);
		tutorial6.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial6);
		tutorial7.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial7);
		tutorial8.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial8);
		tutorial9.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial9);
		tutorial10.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial10);
		tutorial11.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial11);
		tutorial12.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial12);
		tutorial13.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial13);
		tutorial14.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial14);
		tutorial15.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial15);
		tutorial17.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial17);
		tutorial19.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial19);
		tutorial20.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial20);
		tutorial21.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial21);
		tutorial23.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial23);
		tutorial25.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial25);
		tutorial26.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial26);
		tutorial27.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial27);
		tutorial28.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial28);
	}

	/* Tutoria animatiton */
	private Vector3 GetNewPositionObjectFadeIn (GameObject obj, float x) {
		// Converts the object's current position through CameraAspect for its SpriteControl
		// anchor, keeps that y and z, and replaces x. Example: with x = 9 and an aligned position
		// of (2, 3, 0), the result is (9, 3, 0).
		Vector3 tempPosition = CameraAspect.instance.AlignPosition(obj.transform.position, obj.GetComponent<SpriteControl>().anchor);
		tempPosition = new Vector3(x, tempPosition.y,tempPosition.z);
		return tempPosition;
		}

	/// <summary>
	/// Slides obj to the computed position over 1 second with easeOutExpo. When it finishes, iTween
	/// sends the oncomplete method name to this component's GameObject.
	/// </summary>
	private void AnimationFadeIn(GameObject obj, Vector3 tempPosition, float x, string oncomplete) {
		tempPosition = GetNewPositionObjectFadeIn(obj, x);
		iTween.MoveTo(obj, iTween.Hash("position", tempPosition, "time", 1f,
		                               "oncompletetarget", gameObject,
		                               "easetype", iTween.EaseType.easeOutExpo, "oncomplete", oncomplete));
	
	}
	/// <summary>
	/// Same computation as GetNewPositionObjectFadeIn.
	/// </summary>
	private Vector3 GetNewPositionObjectFadeOut (GameObject obj, float x) {
		Vector3 tempPosition = CameraAspect.instance.AlignPosition(obj.transform.position, obj.GetComponent<SpriteControl>().anchor);
		tempPosition = new Vector3(x, tempPosition.y,tempPosition.z);
		return tempPosition;
	}
	
	/// <summary>
	/// Same slide as AnimationFadeIn, but the completion message goes to tutorialScript's
	/// GameObject. OncompleteGhost15, 17, 21 and 23 run only if this component is on that object.
	/// </summary>
	private void AnimationFadeOut(GameObject obj, Vector3 tempPosition, float x, string oncomplete) {
		tempPosition = GetNewPositionObjectFadeOut(obj, x);
		iTween.MoveTo(obj, iTween.Hash("position", tempPosition, "time", 1f,
		                               "oncompletetarget", tutorialScript.gameObject,
		                               "easetype", iTween.EaseType.easeOutExpo, "oncomplete", oncomplete));
		
	}
	/* Tutoria animatiton */



	private void GetUserDBAndCheckToturial() {
		// Both records are kept in fields: FinishTutorial sends the user id and the token, and a
		// successful finish writes tr_user back.
		tr_user = TopDataController.getUser ();
		tr_user_token = TopDataController.getUserToken ();

		// A value other than 0 or 1 matches no case, so nothing is shown or hidden here.
		switch(tr_user.tutorial) {
				
		case 0:
			// Captions are loaded only in case 0; in case 1 the TextMesh fields keep whatever text
			// they already have.
			textList = TextManager.Deserialize("Text/tutorial", new Type[] {typeof (TextEntry)});

			texttutorial1.text = textList.GetText ("text 1");
			texttutorial2.text = textList.GetText ("text 2");
			texttutorial3.text = textList.GetText ("text 3");
			texttutorial4.text = textList.GetText ("text 4");
			texttutorial5.text = textList.GetText ("text 5");
			texttutorial6.text = textList.GetText ("text 6");
			texttutorial7.text = textList.GetText ("text 7");
			texttutorial8.text = textList.GetText ("text 8");
			texttutorial9.text = textList.GetText ("text 9");
			texttutorial10.text = textList.GetText ("text 10");
			texttutorial11.text = textList.GetText ("text 11");
			texttutorial12.text = textList.GetText ("text 12");
			texttutorial13.text = textList.GetText ("text 13");
			texttutorial14.text = textList.GetText ("text 14");
			texttutorial15.text = textList.GetText ("text 15");
			texttutorial16.text = textList.GetText ("text 16");
			texttutorial17.text = textList.GetText ("text 17");
			texttutorial18.text = textList.GetText ("text 18");
			texttutorial19.text = textList.GetText ("text 19");
			texttutorial20.text = textList.GetText ("text 20");
			texttutorial21.text = textList.GetText ("text 21");
			texttutorial22.text = textList.GetText ("text 22");
			texttutorial23.text = textList.GetText ("text 23");
			texttutorial24.text = textList.GetText ("text 24");
			texttutorial25.text = textList.GetText ("text 25");
			texttutorial26.text = textList.GetText ("text 26");
			texttutorial27.text = textList.GetText ("text 27");
			texttutorial28.text = textList.GetText ("text 28");

			tutorialScript.gameObject.SetActive (true);
			tutorial1.gameObject.SetActive (true);


			// Panel 1 gets no tap handler until this slide reaches x = 0 and OnCompleteGhost1
			// runs.
			AnimationFadeIn(ghostTutorial1, positionGhostFadeIn1, 0f, "OnCompleteGhost1");
			

			coin.SetActive (false);
			ap.SetActive (false);
			talk.SetActive (false);
			time.SetActive(false);
			percent.SetActive (false);

			// When Back to Main Scene For Tutorial
			if (PlayerPrefs.GetInt ("tutorial28", 0) == 1) {
				// Trace for tutorial value 0 with the flag at 1: captions load, panel 1 is shown
				// and then hidden again, and the HUD is restored. The ghost slide already started
				// keeps running, and tutorialScript stays active.
				tutorial1.gameObject.SetActive (false);
				coin.SetActive (true);
				ap.SetActive (true);
				talk.SetActive (true);
				time.SetActive (true);
				percent.SetActive(true);
			}

			break;
			

		case 1:
			// Case 1 touches only panel 1 and the HUD; tutorialScript's active state is left as it
			// is.
			tutorial1.gameObject.SetActive (false);
			coin.SetActive (true);
			ap.SetActive (true);
			talk.SetActive (true);
			time.SetActive (true);
			percent.SetActive(true);

			break;
				

		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	private void OnCompleteGhost1() {

		// Binding here, rather than in Start, keeps panel 1 from advancing mid-slide.
		tutorial1.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial1);

	}

	private void OnTapTutorial1(object sender) {

		tutorial1.gameObject.SetActive (false);
		tutorial2.gameObject.SetActive (true);
	}

	/// <summary>
	/// Panels 2 to 14 each advance by one on a tap, through handlers bound in Start.
	/// </summary>
	private void OnTapTutorial2(object sender) {
		
		tutorial2.gameObject.SetActive (false);
		tutorial3.gameObject.SetActive (true);
	}

	private void OnTapTutorial3(object sender) {
		
		tutorial3.gameObject.SetActive (false);
		tutorial4.gameObject.SetActive (true);
	}

	private void OnTapTutorial4(object sender) {
		
		tutorial4.gameObject.SetActive (false);
		tutorial5.gameObject.SetActive (true);
	}

	private void OnTapTutorial5(object sender) {
		
		tutorial5.gameObject.SetActive (false);
		tutorial6.gameObject.SetActive (true);
	}

	private void OnTapTutorial6(object sender) {
		
		tutorial6.gameObject.SetActive (false);
		tutorial7.gameObject.SetActive (true);
	}
	
	private void OnTapTutorial7(object sender) {
		
		tutorial7.gameObject.SetActive (false);
		tutorial8.gameObject.SetActive (true);
	}

	private void OnTapTutorial8(object sender) {
		
		tutorial8.gameObject.SetActive (false);
		tutorial9.gameObject.SetActive (true);
	}

	private void OnTapTutorial9(object sender) {
		
		tutorial9.gameObject.SetActive (false);
		tutorial10.gameObject.SetActive (true);
	}

	private void OnTapTutorial10(object sender) {
		
		tutorial10.gameObject.SetActive (false);
		tutorial11.gameObject.SetActive (true);
	}

	private void OnTapTutorial11(object sender) {
		
		tutorial11.gameObject.SetActive (false);
		tutorial12.gameObject.SetActive (true);
	}

	private void OnTapTutorial12(object sender) {
		
		tutorial12.gameObject.SetActive (false);
		tutorial13.gameObject.SetActive (true);
	}

	private void OnTapTutorial13(object sender) {
		
		tutorial13.gameObject.SetActive (false);
		tutorial14.gameObject.SetActive (true);
	}

	private void OnTapTutorial14(object sender) {
		
		tutorial14.gameObject.SetActive (false);
		tutorial15.gameObject.SetActive (true);
	}

	private void OnTapTutorial15 (object sender) {
		// The handler is removed first, so a second tap during the one-second slide cannot restart
		// it. Start assigned only this delegate, so onClick becomes null.
		tutorial15.onClick -= new SpriteButton.SpriteButtonDelegate(OnTapTutorial15);

	
		// Panel 15 stays visible until the ghost slides out to x = 9; OncompleteGhost15 then swaps
		// to panel 16.
		AnimationFadeOut(ghostTutorial15, positionGhostFadeOut15, 9f, "OncompleteGhost15");

	}

	private void OncompleteGhost15() {

		// With string.Empty as oncomplete there is no completion callback for this slide, so panel
		// 16's handler is bound right away below rather than after the slide.
		AnimationFadeIn(ghostTutorial16, positionGhostFadeIn16, 1.65f, string.Empty);

		tutorial15.gameObject.SetActive (false);
		tutorial16.gameObject.SetActive (true);

		tutorial16.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial16);
	
		
	}

	private void OnTapTutorial16(object sender) {
		

		
		tutorial16.gameObject.SetActive (false);
		tutorial17.gameObject.SetActive (true);
	}

	private void OnTapTutorial17(object sender) {

		// Same self-removal as panel 15, so only one slide can start from this panel.
		tutorial17.onClick -= new SpriteButton.SpriteButtonDelegate(OnTapTutorial17);


		AnimationFadeOut(ghostTutorial17, positionGhostFadeOut17, 9f, "OncompleteGhost17");
	}

	private void OncompleteGhost17() {

		// Ghost 18 slides in to x = 0 while panel 18 is shown. Its tap handler waits for
		// OncompleteGhost18.
		AnimationFadeIn(ghostTutorial18, positionGhostFadeIn18, 0f, "OncompleteGhost18");

		tutorial17.gameObject.SetActive (false);
		tutorial18.gameObject.SetActive (true);
	}


	private void OncompleteGhost18() {

		tutorial18.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial18);
	}

	/// <summary>
	/// Panels 18 to 20 then advance by one per tap.
	/// </summary>
	private void OnTapTutorial18(object sender) {

		tutorial18.gameObject.SetActive (false);
		tutorial19.gameObject.SetActive (true);

	}

	private void OnTapTutorial19(object sender) {

		tutorial19.gameObject.SetActive (false);
		tutorial20.gameObject.SetActive (true);
		
	}

	private void OnTapTutorial20(object sender) {

		tutorial20.gameObject.SetActive (false);
		tutorial21.gameObject.SetActive (true);
		
	}

	private void OnTapTutorial21(object sender) {

		// Same self-removal as panels 15 and 17 before the slide out to x = 9.
		tutorial21.onClick -= new SpriteButton.SpriteButtonDelegate(OnTapTutorial21);

	
		AnimationFadeOut(ghostTutorial21, positionGhostFadeOut21, 9f, "OncompleteGhost21");

		
	}

	private void OncompleteGhost21() {

		// Ghost 22 slides in to x = 1.97. Panel 22 accepts taps only after OncompleteGhost22.
		AnimationFadeIn(ghostTutorial22, positionGhostFadeIn22, 1.97f, "OncompleteGhost22");

		tutorial21.gameObject.SetActive (false);
		tutorial22.gameObject.SetActive (true);
	}


	private void OncompleteGhost22() {
		tutorial22.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial22);
	}

	private void OnTapTutorial22(object sender) {

		tutorial22.gameObject.SetActive (false);
		tutorial23.gameObject.SetActive (true);
		
	}

	private void OnTapTutorial23(object sender) {
		
		// Last self-removing panel. Its slide out leads to ghost 24 sliding in and panel 24 being
		// shown.
		tutorial23.onClick -= new SpriteButton.SpriteButtonDelegate(OnTapTutorial23);

		AnimationFadeOut(ghostTutorial23, positionGhostFadeOut23, 9f, "OncompleteGhost23");

		
	}

	private void OncompleteGhost23() {

		AnimationFadeIn(ghostTutorial24, positionGhostFadeIn24, 0f, "OncompleteGhost24");

		
		tutorial23.gameObject.SetActive (false);
		tutorial24.gameObject.SetActive (true);
	}

	private void OncompleteGhost24() {
		// Binding after the slide keeps panel 24 from advancing while ghost 24 is still moving.
		tutorial24.onClick = new SpriteButton.SpriteButtonDelegate(OnTapTutorial24);
	}
	
	private void OnTapTutorial24(object sender) {
		
		tutorial24.gameObject.SetActive (false);
		tutorial25.gameObject.SetActive (true);
		
	}

	/// <summary>
	/// Panels 25 to 27 advance like panels 2 to 14, with handlers from Start.
	/// </summary>
	private void OnTapTutorial25(object sender) {


		tutorial25.gameObject.SetActive (false);
		tutorial26.gameObject.SetActive (true);
	}

	private void OnTapTutorial26(object sender) {


		tutorial26.gameObject.SetActive (false);
		tutorial27.gameObject.SetActive (true);
	}
	
	private void OnTapTutorial27(object sender) {

		tutorial27.gameObject.SetActive (false);
		tutorial28.gameObject.SetActive (true);
	}

	private void OnTapTutorial28(object sender) {


		// Panel 28 is hidden before the request is sent, so it cannot be tapped again while the
		// call is pending.
		tutorial28.gameObject.SetActive (false);
		loading.SetActive (true);

		// The user id is sent as a string along with the stored token value; OnCompleteTutorial
		// receives the resulting StatusCode.
		MainAPIController.FinishTutorial (tr_user.user_id.ToString (), tr_user_token.token_value, OnCompleteTutorial);
		
		
	}

	private void OnCompleteTutorial(StatusCode statuscode) {
		// Only success sets the local flag, closes the tutorial and marks the user record with
		// tutorial = 1. On any other status panel 28 shows again, so a tap sends the request
		// again.
		if (statuscode == StatusCode.Success) {
				
			// Awake checks this flag when the user record still reads 0; with the flag set, a
			// later load hides panel 1 and restores the HUD.
			PlayerPrefs.SetInt("tutorial28", 1);
			tutorialScript.gameObject.SetActive (false);
			

			coin.SetActive (true);
			ap.SetActive (true);
			
			talk.SetActive (true);
			time.SetActive (true);
			percent.SetActive (true);
			
			tr_user.tutorial = 1;
			// update receives the changed field as a name and value pair.
			tr_user.update(new object[] {"tutorial", tr_user.tutorial});


			TrackController.startPartyTrack ();
			TrackController.trackTutorialFinish ();
		} else {
			tutorial28.gameObject.SetActive (true);
		}
		
		// Runs on both paths, so the loading object is hidden once any response arrives.
		loading.SetActive (false);
	}

	private void OnTapUseCoin(object sender) {

		// Same step as OnTapTutorial13: hides panel 13 and shows panel 14.
		tutorial13.gameObject.SetActive (false);
		tutorial14.gameObject.SetActive (true);
	}
	
	private void OnTapUseCoin2(object sender) {

		// Same step as OnTapTutorial14.
		tutorial14.gameObject.SetActive (false);
		tutorial15.gameObject.SetActive (true);

	}

	private void OnTapUseCoin3(object sender) {
		// Swaps panel 15 for panel 16 directly, with no ghost slide and no handler binding.
		tutorial15.gameObject.SetActive (false);
		tutorial16.gameObject.SetActive (true);
	}

	IEnumerator GotoMainScene() {
		// Panel 17 is hidden in the same frame as the load request, and panel 18 is shown 0.1
		// seconds later.
		Application.LoadLevel ("2-MainScene");
		tutorial17.gameObject.SetActive (false);
		yield return new WaitForSeconds(.1f);
		tutorial18.gameObject.SetActive (true);

	}

	IEnumerator GotoMainScene2() {
		// Same pattern as GotoMainScene, for panels 23 and 24.
		Application.LoadLevel ("2-MainScene");
		tutorial23.gameObject.SetActive (false);
		yield return new WaitForSeconds(.1f);
		tutorial24.gameObject.SetActive (true);	
		
	}

	IEnumerator GotoAlbumScene() {
		// Same pattern, loading the album scene and moving from panel 15 to panel 16.
		Application.LoadLevel ("4-AlbumScene");

		tutorial15.gameObject.SetActive (false);
		yield return new WaitForSeconds(.1f);
		tutorial16.gameObject.SetActive (true);

	}

	IEnumerator GotoShopScene() {
		// Unlike the other three coroutines, panel 21 is hidden before the load request rather
		// than after it.
		tutorial21.gameObject.SetActive (false);
		Application.LoadLevel ("3-ShopScene");
		
		yield return new WaitForSeconds(.1f);
		tutorial22.gameObject.SetActive (true);	
		
	}
	
}
