/*
 * Draws the news list with immediate-mode GUI while the user's tutorial value is 1, and scrolls it
 * by touch with inertia in Update. Its static list and scroll position are shared with
 * ManagerNews, which fills the list and resets the scroll before each opening. LoadBanner loads
 * one banner texture per event in the background. OnGUI measures the content height once per load,
 * then draws a date bar, the description and, when every banner has loaded, the banners. The close
 * button hands back to ManagerNews.SetActiveNews and turns the Talk button's collider on again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Serialization;

public class News : MonoBehaviour
{

	public GameObject news;
	/// <summary>
	/// Static, so ManagerNews can set y to 0 before each opening, and every News instance scrolls
	/// together.
	/// </summary>
	public static Vector2 scrollPosition = Vector2.zero;
	public Texture bg;
	public Texture dateBG;
	public Texture btnClose;
	public GUIStyle stylebutton;
	public GUIStyle styleText;
	public GameObject buttonTalk;
	public GUIStyle styleTextLabel;
	private float scrollVelocity;
	private float timeTouchPhaseEnded;
	private float lastDeltaY;
	private GUIStyle btnSetStyle;
	private Rect listNewsScrollRect;
	private Rect listNewsScrollContainRect;
	private int selected = -1;
	public static List<MT_NEW_EVENT> list_mt_new_event;
	/// <summary>
	/// The number of banners LoadBanner expects; OnGUI compares the loaded count with it before
	/// drawing any banner.
	/// </summary>
	private int listCount;
	/// <summary>
	/// Touch positions have their origin at the bottom left, while GUI rects start at the top left,
	/// so y is flipped first. For example, with a screen height of 1136, a touch at y 100 is tested
	/// at y 1036.
	/// </summary>
	private bool IsTouchInsideList (Vector2 touchPos)
	{			
		Vector2 pos = new Vector2 (touchPos.x, Screen.height - touchPos.y);
		return listNewsScrollRect.Contains (pos);		
	}
	
	void Awake ()
	{
		deviceName = GetDeviceName.getDeviceName ();
	}

	string deviceName = string.Empty;
	// Use this for initialization
	void Start ()
	{		
		// Integer arithmetic, multiplied before dividing, scales the font to a 640-wide layout.
		// For example, size 30 on a 1080-wide screen gives 32400 / 640 = 50.
		newGuiStyle.fontSize=newGuiStyle.fontSize*Screen.width/640;
		scrollPosition.y = 0;
		user = TopDataController.getUser ();
		listNewsScrollRect = GuiHelper.RectWithRatio (0.1f, GuiHelper.OtherRatio(1, 0.05f,true), 0.8f, 0.9f - 2 * GuiHelper.OtherRatio(1,0.15f,true));
				
		scale = Camera.main.aspect;
		list_mt_new_event = MainDataController.getListMTNewEvent ();
		if (list_mt_new_event.Count > 0) {
			LoadBanner ();
		}
		// The news object's own collider is turned on only while the tutorial value is 1, the same
		// condition under which OnGUI draws the list.
		if (user.tutorial == 1) {
			news.gameObject.GetComponent<BoxCollider2D> ().enabled = true;
		}
	}


	// Also called by ManagerNews each time it reloads the list and opens the news, so the banners
	// and the measured height follow the list that is drawn.
	public void LoadBanner ()
	{
		listCount = list_mt_new_event.Count;
		count = 0;
		checkMaxheight = false;
		// The list is pre-filled with null slots, so each callback can write by index even though
		// loads finish in any order.
		listBanner = new List<Texture2D> (new Texture2D[list_mt_new_event.Count]);
		for (int i = 0; i < list_mt_new_event.Count; i++) {
			// Loads run asynchronously, so each banner is put at its event's index, whatever the
			// completion order, and failed loads are skipped.
			int index = i;
			StartCoroutine (FileUtilities.LoadFile (Application.persistentDataPath + "/images/event/" + list_mt_new_event [i].image, (Texture2D obj) => {
				if (obj != null) {
					listBanner [index] = obj;
					// count rises only on success. One failed image keeps it below listCount, and
					// OnGUI then draws no banners at all for this load.
					count++;
				}
			}));			
		}
	}
	private Rect rect;
	private float scale;
	private List<Texture2D> listBanner;
	bool isShow;
	int count;
	private TR_USERS user;
	// Update is called once per frame
	void Update ()
	{
		// With zero or several fingers down, no new drag is read; only the leftover fling velocity
		// is eased out here.
		if (Input.touchCount != 1) {
			selected = -1;
			if (scrollVelocity != 0.0f) {
				float t = Time.time - timeTouchPhaseEnded;
				// The fling stops once the position reaches 0 or passes the rect's y plus the
				// content height.
				if (scrollPosition.y <= 0 || scrollPosition.y >= listNewsScrollRect.y + listNewsScrollContainRect.height) {
					scrollVelocity = 0;
				}
				// Mathf.Lerp clamps t to 0..1, so the speed falls linearly to zero one second
				// after release. For example, 600 px/s at t = 0.25 gives 450 px/s, applied scaled
				// by the frame time.
				float easingValue = Mathf.Lerp (scrollVelocity, 0, t);
				scrollPosition.y += easingValue * Time.deltaTime;
				if (t >= 1.0f) {
					scrollVelocity = 0;
				}
			}
			return;
		}
		
		Touch touch = Input.touches [0];
		bool isInside = IsTouchInsideList (touch.position);
		
		// The else-if chain checks Began only when the touch is inside. A Began outside the list
		// lands in the next branch and just clears selected.
		if (touch.phase == TouchPhase.Began && isInside) {
			scrollVelocity = 0;
			lastDeltaY = 0;
		} else
		
		if (touch.phase == TouchPhase.Canceled || !isInside) {
			selected = -1;
		} else if (touch.phase == TouchPhase.Moved && isInside) {
			selected = -1;
			// Dragging up increases the touch y, which raises scroll y and shows items further
			// down.
			scrollPosition.y += touch.deltaPosition.y;
			lastDeltaY = touch.deltaPosition.y;
		} else
		
		if (touch.phase == TouchPhase.Ended) {
			if (selected <= -1 || !isInside) {
				// The release speed comes from the last move only. For example, a 12-pixel move
				// over 0.02 s gives 600 px/s.
				scrollVelocity = lastDeltaY / touch.deltaTime;
				timeTouchPhaseEnded = Time.time;
			}
		}
	}
	
	void OnGUI ()
	{
		if (deviceName != null || deviceName != string.Empty) {
			
			if (user.tutorial == 1) {
				float imageWidth = listNewsScrollRect.width;		
				float heightRatio = listNewsScrollRect.width;	
				// The Talk button is looked up and its collider disabled on every GUI pass while
				// the list is drawn, so it can't take taps behind the list.
				buttonTalk = GameObject.Find ("button_Talk");
				buttonTalk.GetComponent<BoxCollider2D> ().enabled = false;
				// Content height is measured on the first draw after LoadBanner and reused, since it
				// must match the per-item spacing below.
				if (!checkMaxheight) {
					// Each item adds 5 + 0.15w + 1.2 × text height + 0.2w, where w is the list
					// width. For example, w 500 and text 40 give 5 + 75 + 48 + 100 = 228, banner
					// space included.
					Rect tmp = new Rect (0, 0, listNewsScrollRect.width, 0);
					for (int i = 0; i < list_mt_new_event.Count; i++) {
						list_mt_new_event [i].description = ReplaceEnterText (list_mt_new_event [i].description);
 				         GUIContent content = new GUIContent(list_mt_new_event[i].description);
						if (deviceName.Equals (GetDeviceName.deviceSamSungS5JP) || deviceName.Equals (GetDeviceName.deviceNexus5)) {
							myHeightText = styleTextLabel.CalcHeight (content, listNewsScrollRect.width);
						} else {
							myHeightText = newGuiStyle.CalcHeight (content, listNewsScrollRect.width);
						}
						maxHeight += myHeightText;
						tmp.y += 5;
						tmp.y += heightRatio * 0.15f;
						tmp.y += myHeightText * 1.2f;
						tmp.y += heightRatio * 0.2f;
					}
					checkMaxheight = true;
					listNewsScrollContainRect = new Rect (0, 0, listNewsScrollRect.width, tmp.y);
				}
				GUI.DrawTexture (new Rect (listNewsScrollRect.x, listNewsScrollRect.y, listNewsScrollRect.width, listNewsScrollRect.height * 1.1f), bg, ScaleMode.StretchToFill);
				// No scrollbar styles are drawn, so scrolling comes only from scrollPosition,
				// which Update changes by touch.
				scrollPosition = GUI.BeginScrollView (listNewsScrollRect, scrollPosition, listNewsScrollContainRect, GUIStyle.none, GUIStyle.none);			
				Rect currentRect = new Rect (0, 0, listNewsScrollRect.width, 0);
				for (int i = 0; i < list_mt_new_event.Count; i++) {
					currentRect.y += 5;
					
					GUI.DrawTexture (new Rect (currentRect.x + currentRect.width * 0.05f, currentRect.y, currentRect.width * 0.9f, heightRatio*0.1f), dateBG, ScaleMode.StretchToFill);				
					// date_from is parsed with the current culture and shown as short date, three
					// spaces, then short time; text that DateTime.Parse can't read throws.
					GuiHelper.drawText (new Rect (currentRect.x + currentRect.width * 0.09f, currentRect.y, currentRect.width * 0.8f, heightRatio*0.1f), DateTime.Parse (list_mt_new_event [i].date_from).ToShortDateString () + "   " + DateTime.Parse (list_mt_new_event [i].date_from).ToShortTimeString (), TextAnchor.MiddleLeft, "07LogoTypeGothic7", 35, Color.black);
					currentRect.y += heightRatio * 0.15f;
					GUIContent content = new GUIContent(list_mt_new_event[i].description);
					// This makes the same style choice as the measuring pass, so drawn text
					// heights match the measured content height.
					if (deviceName.Equals (GetDeviceName.deviceSamSungS5JP) || deviceName.Equals (GetDeviceName.deviceNexus5)) {
						myHeightTextSub = styleTextLabel.CalcHeight (content, listNewsScrollRect.width);
					} else {
						myHeightTextSub = newGuiStyle.CalcHeight (content, listNewsScrollRect.width);
					}	
					if (deviceName.Equals (GetDeviceName.deviceSamSungS5JP) || deviceName.Equals (GetDeviceName.deviceNexus5)) {
						GuiHelper.drawText (new Rect (currentRect.x + currentRect.width * 0.06f, currentRect.y, currentRect.width * 0.9f, myHeightTextSub), list_mt_new_event [i].description, styleTextLabel);
					} else {
						GUI.Label (new Rect (currentRect.x + currentRect.width * 0.06f, currentRect.y, currentRect.width * 0.9f, myHeightTextSub), list_mt_new_event [i].description, newGuiStyle);
					}
					currentRect.y += myHeightTextSub * 1.2f;
					// Banners are drawn only once every load has succeeded; until then each item
					// ends right after its text.
					if (count == listCount) {
						
						GUI.DrawTexture (new Rect (currentRect.x + currentRect.width * 0.05f, currentRect.y, currentRect.width * 0.88f, heightRatio*0.18f), listBanner [i], ScaleMode.StretchToFill);
						currentRect.y += heightRatio * 0.2f;
					}
				}			
				GUI.EndScrollView ();			
				Rect buttonRect = new Rect (0, (imageWidth + heightRatio) * listCount, listNewsScrollRect.width, imageWidth);	
				// The close button sits below the list at 1.06 × the list height, centred over 30%
				// of the list width.
				if (GUI.Button (new Rect (listNewsScrollRect.x + buttonRect.width*0.35f, listNewsScrollRect.height *1.06f, buttonRect.width * 0.3f, heightRatio*0.1f), string.Empty, stylebutton)) {
					BGMManager.bgmManager.SE.PlayOneShot (BGMManager.bgmManager.SE.clip);
					// SetActiveNews flips its flag. Since a tap on the news button sets it to
					// true, this normally hides the list.
					ManagerNews.managerNews.SetActiveNews ();
					buttonTalk.gameObject.GetComponent<BoxCollider2D> ().enabled = true;										
				}		
			}		
		}
	}
	private float maxHeight;
	private bool checkMaxheight;
	public GUIStyle newGuiStyle;
	private bool checkShow = true;
	private float myHeightText;
	private float myHeightTextSub;
	
	
	private string ReplaceEnterText (string text)
	{
		return text.Replace ("\\n", "\n");
	}

}
