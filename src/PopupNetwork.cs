/*
 * Shows a text popup for network errors. The first instance to wake becomes the static popup that
 * Show and Hide are called on. Failed, RequestTimeOut and ErrorDownloadDB map to the "network"
 * text from Text/textpopup; other codes show nothing.
 */
using UnityEngine;
using System;

public class PopupNetwork : SpritePopup
{		
	public static PopupNetwork popup = null;
	public PopupNetwork popupNetwork;
	public SpriteButton buttonOK;
	public TextMesh textPopup;
	
	public TextManager textManager;
	
	Action callback = null;
	
	void Start ()
	{
		buttonOK.onClick = OnTapButtonOK;
		textManager = TextManager.Deserialize ("Text/textpopup", new Type[] {typeof(TextEntry) });
	}
	
	void OnTapButtonTry (object sender)
	{
	}
	
	void OnTapButtonOK (object sender)
	{
		// With a callback, the popup slides back to fromWhere in 0.5 seconds, and OnCloseComplete
		// reactivates it and runs the callback. Without one, it simply hides.
		if (callback != null) {
			iTween.MoveTo (gameObject, iTween.Hash (	
														"position", this.fromWhere,
														"time", 0.5f, 
														"easetype", closingEffect, 
														"oncompletetarget", gameObject, 
														"oncomplete", "OnCloseComplete"));
		} else {
			popup.Hide ();
		}
	}
	
	void OnCloseComplete ()
	{
		popupNetwork.gameObject.SetActive (true);
		popup.gameObject.SetActive (true);
		popup.is_opening = false;
		if (callback != null) {
			callback ();
		}
	}
	
	// Use this for initialization
	void Awake ()
	{
		if (popup == null) {
			popup = this;
		}
	}
	
	public void ShowPopup(StatusCode status_code, Action callback = null)
	{
		string strText = string.Empty;
		switch (status_code) {
		case StatusCode.Failed:
			strText = textManager.GetText("network");
			break;
		case StatusCode.RequestTimeOut:
			strText = textManager.GetText("network");
			break;

		case StatusCode.DeviceIDInvalid:
			break;			
		case StatusCode.DeviceNotExisted:
			break;			
		case StatusCode.ErrorDownloadDB:
			strText = textManager.GetText("network");
			break;					
		case StatusCode.LoginIDExisted:
			break;			
		case StatusCode.LoginIdInvalid:
			break;					
		}		

		if (!string.IsNullOrEmpty(strText)) {
			ShowPopup(strText);
		}
		
		// Set after ShowPopup(string), which clears callback, so this overload keeps it; it is
		// stored even when no text is shown.
		this.callback = callback;
	}
	
	public void ShowPopup(string text)
	{
		textPopup.text = text;
		this.callback = null;
		popup.Show();	
	}
}
