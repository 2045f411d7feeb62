/*
 * Runs a registration wizard: name entry, name confirm and name done, then password entry,
 * password confirm and password done. The final button sends the stored name and password with the
 * device ID and type to MainAPIController.Register. UpdateStep is the only place that changes step
 * and picks the visible group. The reply either hides the wizard and passes the new user id and
 * token to onregistercomplete, or sends the user back to the step whose input caused the error,
 * with the matching message shown.
 */
using UnityEngine;

public class RegisterScript : MonoBehaviour
{

	/// <summary>
	/// UpdateStep shows a group only for values 0–5; any other value, such as
	/// STEP_REGISTER_MESSAGE, leaves all six groups hidden.
	/// </summary>
	const int STEP_NAME_ENTER = 0;
	const int STEP_NAME_CONFIRM = 1;
	const int STEP_NAME_COMPLETE = 2;

	const int STEP_PW_ENTER = 3;
	const int STEP_PW_COMFIRM = 4;
	const int STEP_PW_COMPLETE = 5;

	const int STEP_REGISTER_MESSAGE = 6;

	int step;
	public GameObject menuSelection;
	public GameObject groupNameEnter;
	public GameObject groupNameConfirm;
	public GameObject groupNameComplete;

	public GameObject groupPWEnter;
	public GameObject groupPWConfirm;
	public GameObject groupPWComplete;

	public string username;
	public string password;

	public GameObject nameExisted;
	public GameObject nameInvalid;

	public GameObject pwTooShort;
	public GameObject pwInvalid;
	public GameObject pwErrorAlphabet;
	public GameObject pwMessage;

	public SpriteButton buttonNameEnterConfirm;
	public SpriteButton buttonNameEnterCancel;
	public SpriteButton buttonNameConfirmOK;
	public SpriteButton buttonNameConfirmCancel;
	public SpriteButton buttonNameCompleteConfirm;
	public SpriteTextField inputFieldName;
	public SpriteTextField inputFieldPassword;

	public SpriteButton buttonPWEnterOK;
	public SpriteButton buttonPWConfirmOK;
	public SpriteButton buttonPWConfirmCancel;
	public SpriteButton buttonPWCompleteConfirm;
	public TextMesh[] textUserName;
	public TextMesh[] textPassword;
	public TextMesh textMessage;


	void Start ()
	{
		buttonNameEnterConfirm.onClick = OnTap_buttonNameEnterConfirm;
		buttonNameEnterCancel.onClick = OnTap_buttonNameEnterCancel;
		buttonNameConfirmOK.onClick = OnTap_buttonNameConfirmOK;
		buttonNameConfirmCancel.onClick = OnTap_buttonNameConfirmCancel;
		buttonNameCompleteConfirm.onClick = OnTap_buttonNameCompleteConfirm;
		buttonPWEnterOK.onClick = OnTap_buttonPWEnterOK;
		buttonPWConfirmOK.onClick = OnTap_buttonPWConfirmOK;
		buttonPWConfirmCancel.onClick = OnTap_buttonPWConfirmCancel;
		buttonPWCompleteConfirm.onClick = OnTap_buttonPWCompleteConfirm;
		UpdateStep (STEP_NAME_ENTER);
	}

	/// <summary>
	/// Stores the name and copies it onto every assigned TextMesh, so the confirm and done screens
	/// show what was entered.
	/// </summary>
	private void SetUserName (string text)
	{
		username = text;
		foreach (TextMesh textMesh in textUserName) {
			textMesh.text = text;
		}
	}

	private void SetPassword (string text)
	{
		password = text;
		foreach (TextMesh textMesh in textPassword) {
			textMesh.text = text;
		}
	}

	/// <summary>
	/// Cancelling from name entry clears every message, both inputs and both stored values, then
	/// hands control back to menuSelection and closes the keyboard.
	/// </summary>
	private void OnTap_buttonNameEnterCancel (object sender)
	{
		pwTooShort.SetActive (false);
		pwInvalid.SetActive (false);        
		pwErrorAlphabet.SetActive (false);
		pwMessage.SetActive (true);
		nameInvalid.SetActive (false);
		nameExisted.SetActive (false);
		inputFieldName.text = string.Empty;
		SetUserName (string.Empty);
		inputFieldPassword.text = string.Empty;
		SetPassword (string.Empty);
		gameObject.SetActive (false);
		menuSelection.SetActive (true);
		SpriteTextField.CloseKeyboard ();
	}

	private void OnTap_buttonNameEnterConfirm (object sender)
	{
		string name = inputFieldName.text;
		nameInvalid.SetActive (false);
		nameExisted.SetActive (false);
		// A name is rejected when it is empty or when Utilities reports an emoticon in it; the
		// name is then not stored and the step stays.
		if (string.IsNullOrEmpty (name) || Utilities.CheckTextContaintEmoticon (name)) {
			nameInvalid.SetActive (true);
			return;
		}	
		SetUserName (name);		
		UpdateStep (STEP_NAME_CONFIRM);
		SpriteTextField.CloseKeyboard ();		
	}

	private void OnTap_buttonNameConfirmOK (object sender)
	{
		UpdateStep (STEP_NAME_COMPLETE);
	}

	private void OnTap_buttonNameConfirmCancel (object sender)
	{
		inputFieldName.text = string.Empty;
		SetUserName (string.Empty);
		UpdateStep (STEP_NAME_ENTER);
	}

	private void OnTap_buttonNameCompleteConfirm (object sender)
	{
		UpdateStep (STEP_PW_ENTER);
	}

	private void OnTap_buttonPWEnterOK (object sender)
	{
		string pw = inputFieldPassword.text;
		pwTooShort.SetActive (false);
		pwInvalid.SetActive (false);        
		pwErrorAlphabet.SetActive (false);
		pwMessage.SetActive (true);
		// The password must have at least 4 characters and pass Utilities' alphanumeric check. For
		// example, "ab1" shows the too-short message and "abc!" the alphabet error; each hides the
		// hint.
		if (string.IsNullOrEmpty (pw) || pw.Length < 4) {
			pwTooShort.SetActive (true);
			pwMessage.SetActive (false);
			return;
		} else {
			if (!Utilities.CheckTextIsAlphaNumeric (pw)) {
				pwErrorAlphabet.SetActive (true);
				pwMessage.SetActive (false);
				return;
			}
		}		
		SetPassword (inputFieldPassword.text);
		// step + 1 assumes this runs on STEP_PW_ENTER (3), giving STEP_PW_COMFIRM (4).
		UpdateStep (step + 1);
		SpriteTextField.CloseKeyboard ();
	}

	private void OnTap_buttonPWConfirmOK (object sender)
	{
		// From STEP_PW_COMFIRM (4), this moves to STEP_PW_COMPLETE (5).
		UpdateStep (step + 1);
	}

	private void OnTap_buttonPWConfirmCancel (object sender)
	{
		inputFieldPassword.text = string.Empty;		
		SetPassword (string.Empty);
		// From 4 this returns to STEP_PW_ENTER, which also clears the stored password again.
		UpdateStep (step - 1);
	}

	private void OnTap_buttonPWCompleteConfirm (object sender)
	{
		string deviceID = DeviceIDManager.GetDeviceID ();
		string deviceType = DeviceIDManager.GetDeviceType ();
		// The reply comes back through OnCompleteRegister with the user id, the token and a
		// StatusCode.
		MainAPIController.Register (username, password,
            deviceID, deviceType,
            new MainAPIController.CallbackFunction (OnCompleteRegister));
	}

	void OnCompleteRegister (string user_id, string token, StatusCode status)
	{
		// On success the wizard hides itself and raises onregistercomplete only if a handler is
		// attached.
		if (status == StatusCode.Success) {
			this.gameObject.SetActive(false);
			if (onregistercomplete != null) {
				onregistercomplete(user_id, token);
			}
		} else {
            switch (status) {
                case StatusCode.PasswordInvalid:
                case StatusCode.PasswordIncorrect:
                    // The hint is hidden after the step change because
                    // entering that step turns it on again.
                    UpdateStep(STEP_PW_ENTER);
                    pwMessage.SetActive(false);
                    pwInvalid.SetActive(true);
                    inputFieldPassword.text = string.Empty;
                    this.SetPassword(string.Empty);
                    break;
                // Here the password input keeps its text, while reaching STEP_PW_ENTER again
                // clears the stored password.
                case StatusCode.LoginIDExisted:
                    // STEP_NAME_ENTER also clears the stored name.
                    UpdateStep(STEP_NAME_ENTER);
                    nameExisted.SetActive(true);
                    inputFieldName.text = string.Empty;
                    this.SetUserName(string.Empty);
                    break;
                case StatusCode.LoginIdInvalid:
                case StatusCode.UserIdInvalid:
                    UpdateStep(STEP_NAME_ENTER);
                    nameInvalid.SetActive(true);
                    inputFieldName.text = string.Empty;
                    this.SetUserName(string.Empty);
                    inputFieldPassword.text = string.Empty;
                    this.SetPassword(string.Empty);
                    break;
                // Failed shows the network popup with no follow-up, so the password done step
                // stays on screen and its button can send the request again. Statuses not listed
                // here change nothing.
                case StatusCode.Failed:
                    PopupNetwork.popup.ShowPopup(status, null);
                    break;
            }
		}
	}

	/// <summary>
	/// Hides all six groups before showing the one for nextstep, so at most one group is ever
	/// visible. STEP_NAME_ENTER clears the stored name, and STEP_PW_ENTER clears the stored
	/// password and turns the hint back on.
	/// </summary>
	private void UpdateStep (int nextstep)
	{
		step = nextstep;
		groupNameEnter.SetActive (false);
		groupNameConfirm.SetActive (false);
		groupNameComplete.SetActive (false);
		groupPWEnter.SetActive (false);
		groupPWConfirm.SetActive (false);
		groupPWComplete.SetActive (false);
		switch (step) {
		case STEP_NAME_ENTER:
			groupNameEnter.SetActive (true);
			SetUserName (string.Empty);
			break;
		case STEP_NAME_CONFIRM:
			groupNameConfirm.SetActive (true);
			break;
		case STEP_NAME_COMPLETE:
			groupNameComplete.SetActive (true);
			break;
		case STEP_PW_ENTER:
			pwMessage.SetActive (true);
			groupPWEnter.SetActive (true);
			SetPassword (string.Empty);
			break;
		case STEP_PW_COMFIRM:
			groupPWConfirm.SetActive (true);
			break;
		case STEP_PW_COMPLETE:
			groupPWComplete.SetActive (true);
			break;
		}
	}

	public delegate void RegisterComplete (string user_id, string token);

	public RegisterComplete onregistercomplete;

}
