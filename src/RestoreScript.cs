/*
 * Restores an account on top of StateBehaviour. The user enters a name and password, confirms
 * them, and MainAPIController.Restore is called with the device ID and type. A successful restore
 * downloads the user database before the complete screen appears. The four state handlers each
 * show one group, and the UpdateState here hides all four before passing the step to the base
 * class. The complete button hides this object and raises onrestorecomplete.
 */
using UnityEngine;

public class RestoreScript : StateBehaviour
{

	const int STEP_ENTER_USERNAME = 0;
	const int STEP_CONFIRM = 1;
	const int STEP_ERROR = 2;
	const int STEP_COMPLETE = 3;

	public GameObject menuSelection;
	public GameObject groupEnter;
	public GameObject groupConfirm;
	public GameObject groupError;
	public GameObject groupComplete;

	public SpriteButton buttonEnterOK;
	public SpriteButton buttonEnterCancel;
	public SpriteButton buttonConfirmOK;
	public SpriteButton buttonConfirmCancel;
	public SpriteButton buttonErrorOK;
	public SpriteButton buttonCompleteOK;
	public SpriteTextField textUsername;
	public SpriteTextField textPassword;
	public TextMesh[] txtUserName;
	public TextMesh[] txtPassword;
	TR_USERS tr_user;
		
	// Use this for initialization
	void Start ()
	{
		AddState (STEP_ENTER_USERNAME, OnState_EnterUsername);
		AddState (STEP_CONFIRM, OnState_Confirm);
		AddState (STEP_ERROR, OnState_Error);
		AddState (STEP_COMPLETE, OnState_Complete);
				
		buttonEnterOK.onClick = OnTap_buttonEnterOK;
		buttonEnterCancel.onClick = OnTap_buttonEnterCancel;
		buttonConfirmOK.onClick = OnTap_buttonConfirmOK;
		buttonConfirmCancel.onClick = OnTap_buttonConfirmCancel;
		buttonErrorOK.onClick = OnTap_buttonErrorOK;
		buttonCompleteOK.onClick = OnTap_buttonCompleteOK;
	}

	/// <summary>
	/// Only updates the display meshes; the values sent to the server are read from the input
	/// fields.
	/// </summary>
	private void SetUserName (string text)
	{
		foreach (TextMesh textMesh in txtUserName) {
			textMesh.text = text;
		}
	}

	private void SetPassword (string text)
	{
		foreach (TextMesh textMesh in txtPassword) {
			textMesh.text = text;
		}
	}

	/// <summary>
	/// Returns to entry without clearing the inputs, so the user can correct what was typed.
	/// </summary>
	private void OnTap_buttonErrorOK (object sender)
	{
		UpdateState (STEP_ENTER_USERNAME);
	}

	private void OnTap_buttonCompleteOK (object sender)
	{
		gameObject.SetActive (false);
		if (onrestorecomplete != null) {
			onrestorecomplete ();
		}
	}

	private void OnTap_buttonEnterOK (object sender)
	{
		// Mirrors the typed values onto the confirm screen's meshes before switching to it.
		SetUserName (textUsername.text);
		SetPassword (textPassword.text);
		UpdateState (STEP_CONFIRM);
		SpriteTextField.CloseKeyboard ();
	}

	private void OnTap_buttonEnterCancel (object sender)
	{
		
		textUsername.text = string.Empty;
		textPassword.text = string.Empty;
		SetUserName (string.Empty);
		SetPassword (string.Empty);
		menuSelection.SetActive (true);
		gameObject.SetActive (false);
		SpriteTextField.CloseKeyboard ();
	}

	private void OnTap_buttonConfirmCancel (object sender)
	{
		textUsername.text = string.Empty;
		textPassword.text = string.Empty;
		SetUserName (string.Empty);
		SetPassword (string.Empty);
		UpdateState (STEP_ENTER_USERNAME);
	}




	private void OnTap_buttonConfirmOK (object sender)
	{
		string deviceID = DeviceIDManager.GetDeviceID ();
		string deviceType = DeviceIDManager.GetDeviceType ();
		// This sends the current text of the input fields, the same text that was mirrored on the
		// confirm screen.
		MainAPIController.Restore (textUsername.text, textPassword.text,
            deviceID, deviceType, new MainAPIController.CallbackFunction (OnRestore_Complete));
	}

	void OnRestore_Complete (string user_id, string token, StatusCode status)
	{
        Debug.Log ("OnRestore_Complete: user_id=" + user_id);
		// A missing login and a wrong password both lead to the error screen. Any other
		// non-success status shows the network popup, whose callback returns to entry.
		switch (status) {
		case StatusCode.Success:
			MainAPIController.DownloadUserDB (user_id, token, GetUserDB);
			break;
		case StatusCode.LoginNotExist:
			UpdateState (STEP_ERROR);
			break;
		case StatusCode.PasswordIncorrect:
			UpdateState (STEP_ERROR);
			break;
		default:
            PopupNetwork.popup.ShowPopup(status, () => {
                UpdateState(STEP_ENTER_USERNAME);
            });
			break;
		}
	}

	void GetUserDB (StatusCode status)
	{
		if (status == StatusCode.Success) {
			UpdateState (STEP_COMPLETE);
			// After a successful download, a tutorial value of 1 on the stored user sets the
			// PlayerPrefs key "tutorial35" to 1.
			if (TopDataController.getUser ().tutorial == 1) {
				PlayerPrefs.SetInt ("tutorial35", 1);
			}
		} else {
			UpdateState (STEP_ERROR);
		}
	}

	/// <summary>
	/// Declared with new, not override, so only calls made through a RestoreScript reference hide
	/// the groups first. Calls through a StateBehaviour reference reach the base method directly.
	/// </summary>
	protected new void UpdateState (int next)
	{
		groupComplete.SetActive (false);
		groupEnter.SetActive (false);
		groupError.SetActive (false);
		groupConfirm.SetActive (false);
		base.UpdateState (next);
	}

	void OnState_EnterUsername ()
	{
		groupEnter.SetActive (true);
	}

	void OnState_Confirm ()
	{
		groupConfirm.SetActive (true);
	}

	void OnState_Error ()
	{
		groupError.SetActive (true);
	}

	void OnState_Complete ()
	{
		groupComplete.SetActive (true);
	}

	public delegate void RestoreComplete ();

	public RestoreComplete onrestorecomplete;

}
