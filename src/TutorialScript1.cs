/*
 * Runs a step-by-step tutorial overlay on top of the main screen and drives the status bar (coin,
 * AP, percent labels) to match each step. Start reads the stored user and checks its tutorial
 * value: 0 loads the tutorial texts and starts either at the first panel or at panel 24, depending
 * on a PlayerPrefs flag, while 1 shows the normal HUD. Each tap handler then hides its panel and
 * activates the next, so only one panel is meant to be visible at a time. Several steps call into
 * mainScript to start talk sequences and stop its audio, and two steps share the checkTutorial10
 * flag on mainScript.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialScript1 : MonoBehaviour
{
	/// <summary>
	/// Receives the talk-sequence calls from steps 8, 9, 13 and 15, and its audio is stopped by
	/// steps 9, 10 and 13.
	/// </summary>
	public MainScript mainScript;
	public GameObject tutorialScript;
	public GameObject updateTimer;
	public SpriteButton tutorial1;// Click bg to play video
	public SpriteButton tutorial2;//  talk button
	public SpriteButton tutorial3;// 100 coin ...ap.. and time...
	public SpriteButton tutorial4;// talk click
	public SpriteButton tutorial5;// no more ... change ... click when u ready
	public SpriteButton tutorial6;// pressed button start
	public SpriteButton tutorial7;// ap++ click to continue
	public SpriteButton tutorial8;// ap++ talk... click to continue
	public SpriteButton tutorial9;// time to talk click to continue
	public SpriteButton tutorial10;// asumu...click to continue
	public SpriteButton tutorial11;//talk...click to continue
	public SpriteButton tutorial12;//talk..?
	public SpriteButton tutorial13;// time to talk click to continue
	public SpriteButton tutorial14;// asumu...click to continue
	public SpriteButton tutorial15;//talk...click to continue
	public SpriteButton tutorial16;//talk..?
	public GameObject tutorial17;// ไอเทม
	public GameObject tutorial24;// story 1
	public TextMesh texttutorial1;
	public TextMesh texttutorial2;
	public TextMesh texttutorial3;// 100 coin ...ap.. and time...
	public TextMesh texttutorial4;// talk click
	public TextMesh texttutorial5;// no more ... change ... click when u ready
	public TextMesh texttutorial6;//talk..?
	public TextMesh texttutorial7;//talk ..?
	public TextMesh texttutorial8;
	public TextMesh texttutorial11;//talk..?
	public TextMesh texttutorial14;// asumu...click to continue
	public TextMesh texttutorial15;//talk...click to continue
	public TextMesh texttutorial17;
	public TextMesh texttutorial18;// กดเลือกไอเทมที่ต้องใช้
	public TextMesh texttutorial20;// แต่ละชนิดจะได้รับคะแนน AP ต่างกัน
	public TextMesh texttutorial21;// หากเรามีเงินไม่พอ ...
	public TextMesh texttutorial22;//AP = 0 filler เต็ม
	public TextMesh texttutorial24;//เมื่อเล่าเรื่องจบแล้ว..
	public TextMesh texttutorial25;//AP = 0 filler ว่างเปล่า
	public TextMesh texttutorial26;// status bar
	public TextMesh texttutorial27;// ap hidden
	public TextMesh texttutorial28;// coin hidden
	public TextMesh	texttutorial29;// เงิน AP time hide
	public TextMesh texttutorial30;// story 2
	public TextMesh texttutorial31;// coin,ap,time
	public TextMesh texttutorial32;// 92% จะเห็นปุ่ม อ่านเผย
	public TextMesh texttutorial33;//request new story button
	public TextMesh texttutorial34;//coin,ap,time unhide
	public TextMesh texttutorial35;//เพื่อน ๆของเรา มีฉายาดังต่อไปนี้
	public GameObject coin, ap, talk, time,percent;
	public GameObject apBG;
	public TextMesh labelCoin, labelAp, labelPercent;
	public APControl apControl;
	public GameObject loading;

	// Ghost1 (Video1)
	public GameObject ghostTutorial1;
	public Vector3 positionGhostFadeIn1;

	private TR_USERS tr_user;
	private TR_USER_TOKEN tr_user_token;
	private List<TR_USER_ITEMS> list_tr_user_item;
	private List<TR_USER_STORIES> list_tr_user_story;

	private TextManager textList;

	/// <summary>
	/// Saved from the labels in Start and written back when a highlighted step ends; OnTapTutorial7
	/// and OnTapTutorial15 recolour the labels in between.
	/// </summary>
	private Color colorCoin;
	private Color colorApPercent;

	private string pathVideoTutorial;

	public BoxCollider2D buttonTalk;
	public bool canTapTutorial10 = false;

	public static TutorialScript1 _instance = null;

	private void Awake ()
	{

	}
	// Use this for initialization
	void Start ()
	{
		GetUserDBAndCheckToturial ();

		// These run after GetUserDBAndCheckToturial, so when tutorial is 1 they capture the
		// white/green colours set there rather than the scene's own colours.
		colorCoin = labelCoin.color;
		colorApPercent = labelAp.color;

		// The first instance to start is kept in the static field; a later instance destroys its
		// own GameObject.
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy (gameObject);
		}

		// tutorial1 gets its handler only once the ghost slide-in completes (OnCompleteGhost1), so
		// taps during that one-second move do nothing.
		tutorial2.onClick = OnTapTutorial2;
		tutorial3.onClick = OnTapTutorial3;
		tutorial4.onClick = OnTapTutorial4;
		tutorial5.onClick = OnTapTutorial5;
		tutorial6.onClick = OnTapTutorial6;
		tutorial7.onClick = OnTapTutorial7;
		tutorial8.onClick = OnTapTutorial8;
		tutorial11.onClick = OnTapTutorial11;
		tutorial13.onClick = OnTapTutorial13;
		tutorial14.onClick = OnTapTutorial14;
		tutorial15.onClick = OnTapTutorial15;
		tutorial16.onClick = OnTapTutorial16;
	}

	/// <summary>
	/// Keeps the camera-aligned y and z of the object and replaces only x; for an aligned (1.2,
	/// 0.5, 0) and x = -0.06 the result is (-0.06, 0.5, 0). The object needs a SpriteControl
	/// component, or reading anchor throws.
	/// </summary>
	Vector3 GetNewPositionObjectFadeIn(GameObject obj,float x){
		Vector3 tempPosition = CameraAspect.instance.AlignPosition (obj.transform.position, obj.GetComponent < SpriteControl>().anchor);
		tempPosition = new Vector3 (x, tempPosition.y, tempPosition.z);
		return tempPosition;
	}
	
	void AnimationFadeIn(GameObject obj, Vector3 tempPosition,float x,string oncomplete){
		tempPosition = GetNewPositionObjectFadeIn (obj, x);
		// The move takes one second at linear speed; iTween sends the oncomplete message by name
		// to this GameObject, so the named method has to exist on a component of it.
		iTween.MoveTo (obj, iTween.Hash ("position", tempPosition, "time", 1.00f, "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.linear, "oncomplete", oncomplete));
	}

	Vector3 GetNewPositionObjectFadeOut(GameObject obj,float x){
		Vector3 tempPosition = CameraAspect.instance.AlignPosition (obj.transform.position, obj.GetComponent < SpriteControl>().anchor);
		tempPosition = new Vector3 (x, tempPosition.y, tempPosition.z);
		return tempPosition;
	}
	
	void AnimationFadeOut(GameObject obj, Vector3 tempPosition,float x,string oncomplete){
		tempPosition = GetNewPositionObjectFadeOut (obj, x);
		// Unlike the fade-in, the completion message goes to the tutorialScript GameObject, so the
		// callback name has to match a method on that object.
		iTween.MoveTo (obj, iTween.Hash ("position", tempPosition, "time", 1.00f, "oncompletetarget", tutorialScript.gameObject, "easetype", iTween.EaseType.linear, "oncomplete", oncomplete));
	}

	/// <summary>
	/// Gets the user db and check toturial.
	/// </summary>
	void GetUserDBAndCheckToturial ()
	{
		tr_user = TopDataController.getUser ();
		tr_user_token = TopDataController.getUserToken ();
		list_tr_user_item = ShopDataController.getListTRUserItem ();
		list_tr_user_story = TopDataController.getListTrUserStories ();
		// Values other than 0 and 1 fall through the switch, leaving every panel and label as the
		// scene set them.
		switch (tr_user.tutorial) {
		case 0:
			updateTimer.SetActive (false);

			// Texts are looked up by keys of the form "text N"; only the panels listed below get
			// their text from this file.
			textList = TextManager.Deserialize ("Text/tutorial", new Type[] { typeof(TextEntry) });
	
			texttutorial1.text = textList.GetText ("text 1");
			texttutorial2.text = textList.GetText ("text 2");
			texttutorial3.text = textList.GetText ("text 3");
			texttutorial4.text = textList.GetText ("text 4");
			texttutorial5.text = textList.GetText ("text 5");
			texttutorial6.text = textList.GetText ("text 6");
			texttutorial7.text = textList.GetText ("text 7");
			texttutorial8.text = textList.GetText ("text 8");
			texttutorial11.text = textList.GetText ("text 11");
			texttutorial14.text = textList.GetText ("text 14");
			texttutorial15.text = textList.GetText ("text 15");
			texttutorial17.text = textList.GetText ("text 17");
			texttutorial18.text = textList.GetText ("text 18");
			texttutorial20.text = textList.GetText ("text 20");
			texttutorial21.text = textList.GetText ("text 21");
			texttutorial22.text = textList.GetText ("text 22");
			texttutorial24.text = textList.GetText ("text 24");
			texttutorial25.text = textList.GetText ("text 25");
			texttutorial26.text = textList.GetText ("text 26");
			texttutorial27.text = textList.GetText ("text 27");
			texttutorial28.text = textList.GetText ("text 28");
			texttutorial29.text = textList.GetText ("text 29");
			texttutorial30.text = textList.GetText ("text 30");
			texttutorial31.text = textList.GetText ("text 31");
			texttutorial32.text = textList.GetText ("text 32");
			texttutorial33.text = textList.GetText ("text 33");
			texttutorial34.text = textList.GetText ("text 34");
			texttutorial35.text = textList.GetText ("text 35");

			// Flag 0 starts the full sequence at panel 1 with the HUD preset to 24.0%, AP 5 and
			// coin 1; flag 1 jumps to panel 24 with the coin label hidden, 25.0% and AP 4. Other
			// flag values set only the texts.
			if (PlayerPrefs.GetInt ("playvideotutorial", 0) == 0) {
				tutorialScript.gameObject.SetActive (true);
				tutorial1.gameObject.SetActive (true);// 1
				AnimationFadeIn(ghostTutorial1,positionGhostFadeIn1,-0.06f,"OnCompleteGhost1");
				labelPercent.text = "24.0%";
				// The bar value and the label text are set separately and have to be kept in step
				// by hand; step 8 later lowers both from 5 to 4.
				apControl.ValueTo (5);
				labelAp.text = "5";
				labelCoin.text = "1";
			} else if (PlayerPrefs.GetInt ("playvideotutorial", 0) == 1) {
				tutorialScript.gameObject.SetActive (true);
				tutorial1.gameObject.SetActive (false);
				labelCoin.gameObject.SetActive (false);
				tutorial24.SetActive (true);
				labelPercent.text = "25.0%";
				labelAp.text = "4";
				apControl.ValueTo (4);
			}// 24
			
			break;
		case 1:
			// The finished state shows every HUD element and colours AP and percent white and coin
			// green.
			updateTimer.SetActive (true);

			labelAp.color = Color.white;
			labelPercent.color = Color.white;
			labelCoin.color = Color.green;
			tutorial1.gameObject.SetActive (false);
			coin.SetActive (true);
			ap.SetActive (true);
			talk.SetActive (true);
			time.SetActive (true);
			percent.SetActive(true);
			break;
		}
	}

	void OnCompleteGhost1(){
		tutorial1.onClick = OnTapTutorial1;
	}

	void OnTapTutorial1 (object sender)
	{
		tutorial1.gameObject.SetActive (false);
		tutorial2.gameObject.SetActive (true);// 2
	}

	void OnTapTutorial2 (object sender)
	{
		tutorial2.gameObject.SetActive (false);
		tutorial3.gameObject.SetActive (true);// 3
	}

	void OnTapTutorial3 (object sender)
	{
		tutorial3.gameObject.SetActive (false);
		tutorial4.gameObject.SetActive (true);// 4
	}
	 
	void OnTapTutorial4 (object sender)
	{
		tutorial4.gameObject.SetActive (false);
		tutorial5.gameObject.SetActive (true);// 5
	}
	
	/// <summary>
	/// Goes from panel 5 straight to panel 7, the same target as OnTapTutorial6.
	/// </summary>
	void OnTapTutorial5 (object sender)
	{
		tutorial5.gameObject.SetActive (false);
		tutorial7.gameObject.SetActive (true);// 7
	}
	
	void OnTapTutorial6 (object sender)
	{
		tutorial6.gameObject.SetActive (false);
		tutorial7.gameObject.SetActive (true);// 7
	}

	/// <summary>
	/// Shows the AP element and turns its label white while panel 7 explains AP; OnTapTutorial8
	/// restores the saved colour.
	/// </summary>
	void OnTapTutorial7 (object sender)
	{
		ap.SetActive (true);
		tutorial7.gameObject.SetActive (false);
		labelAp.color = Color.white;
		tutorial8.gameObject.SetActive (true);// 8
	}
	
	void OnTapTutorial8 (object sender)
	{		
		tutorial8.gameObject.SetActive (false);
		labelAp.color = colorApPercent;
		// Drops AP from 5 to 4 on both the bar and the label before the first talk sequence
		// starts.
		apControl.ValueTo (4);
		labelAp.text = "4";
		tutorial9.gameObject.SetActive (true);// 9
		mainScript.StartTalkTutorial_9 ();
	}

	public void OnTapTutorial9 (object sender)
	{
		// The talk audio from the previous step is stopped before the next talk starts, so two
		// clips do not overlap.
		mainScript.audio.Stop ();
		tutorial9.gameObject.SetActive (false);
		tutorial10.gameObject.SetActive (true);// 10
		mainScript.StartTalkTutorial_10 ();
	}

	public void OnTapTutorial10 (object sender)
	{
		mainScript.audio.Stop ();
		tutorial10.gameObject.SetActive (false);
		// Set here and cleared again by OnTapTutorial11, so it stays true only while panel 11 is
		// up.
		mainScript.checkTutorial10 = true;
		tutorial11.gameObject.SetActive (true);// 11
	}
	
	/// <summary>
	/// Makes the same panel change as OnTapTutorial10 but neither stops the audio nor sets
	/// checkTutorial10.
	/// </summary>
	void AutoOnTapTutorial10 (){
		tutorial10.gameObject.SetActive (false);
		tutorial11.gameObject.SetActive (true);// 11
	}

	/// <summary>
	/// Only hides the panel; no next panel is activated here.
	/// </summary>
	void OnTapTutorial11 (object sender)
	{
		tutorial11.gameObject.SetActive (false);
		mainScript.checkTutorial10 = false;
	}


	// tutorial13 show item
	void OnTapTutorial13 (object sender)
	{

		mainScript.audio.Stop ();
		tutorial13.gameObject.SetActive (false);
		
		tutorial14.gameObject.SetActive (true);// 14
		mainScript.StartTalkTutorial_14 ();
	}

	void OnTapTutorial14 (object sender)
	{
		Debug.Log ("Tap Tutorial 14");
		tutorial14.gameObject.SetActive (false);
		tutorial15.gameObject.SetActive (true);// 15
	}

	/// <summary>
	/// The tutorial16 handler is removed first and put back by ReactiveOnComplete16 2.5 seconds
	/// later, so taps on panel 16 in that window are ignored while its talk sequence begins.
	/// </summary>
	void OnTapTutorial15 (object sender)
	{
		tutorial16.onClick -= OnTapTutorial16;
	
		// Same highlight colours as the finished HUD; OnTapTutorial16 puts back the colours saved
		// in Start.
		labelAp.color = Color.white;
		labelPercent.color = Color.white;
		labelCoin.color = Color.green;

		tutorial15.gameObject.SetActive (false);

		tutorial16.gameObject.SetActive (true);// 16
		mainScript.StartTalkTutorial_16 ();
		Invoke("ReactiveOnComplete16",2.5f);
	}
	
	/// <summary>
	/// Assigns with = rather than +=, so it replaces any handler and cannot stack duplicates if
	/// step 15 runs again.
	/// </summary>
	void ReactiveOnComplete16(){
		tutorial16.onClick = OnTapTutorial16;
	}

	void OnTapTutorial16 (object sender)
	{
		labelAp.color = colorApPercent;
		labelPercent.color = colorApPercent;
		labelCoin.color = colorCoin;
		tutorial16.gameObject.SetActive (false);
		// Last step handled here; the sequence continues inside mainScript's talk 17.
		mainScript.StartTalkTutorial_17 ();				
	}
}
