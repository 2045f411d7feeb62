/*
 * Runs the serial-code entry screen. Start wires the four buttons and fetches the user, token and
 * item records from TopDataController. An empty field shows the error popup without sending a
 * request. Otherwise the loading object stays visible until OnCompleteSerialCode, which updates
 * coins and shows the success or error popup, or hands other codes to PopupNetwork. resultPopup
 * records which popup is open and goes back to None when either popup closes.
 */
using UnityEngine;

public class SeriaCodeScript : MonoBehaviour
{
		public const string ItemHealAP = "IT01";
		public const string ITemHeartLove = "IT02";
		public ResultPopup resultPopup;
		public SpritePopup popupSuccess;
		public SpritePopup popupError;
		public SpriteButton buttonSubmit;
		public SpriteButton buttonBack;
		public SpriteButton buttonClosePopupSuccess;
		public SpriteButton buttonClosePopupError;
		public SpriteTextField textField;
		public GameObject loading;

		private SeriaCodeAPIController serialCodeAPI;
		private TR_USERS tr_user;
		private TR_USER_ITEMS tr_user_items;
		private TR_USER_TOKEN tr_user_token;
    // Use this for initialization
    void Start ()
		{
				buttonSubmit.onClick = SerialCodeAPIRequest;
				buttonBack.onClick = BackSceneMain;
				buttonClosePopupSuccess.onClick = ClosePopupSuccess;
				buttonClosePopupError.onClick = ClosePopupError;
				serialCodeAPI = new SeriaCodeAPIController ();
				tr_user = TopDataController.getUser ();
				tr_user_token = TopDataController.getUserToken ();
				tr_user_items = TopDataController.getUserItems ();
		}
	
	// Update is called once per frame
	void Update ()
		{
	
		}


		private void ShowPopup ()
		{

		if (resultPopup == ResultPopup.Error) {
			popupError.Show();
		} else if (resultPopup == ResultPopup.Success) {
			popupSuccess.Show();
		}
		}

		private void BackSceneMain (object sender)
		{
				SceneLevel.Load ("2-MainScene");
				SpriteTextField.CloseKeyboard ();

		}

		private void SerialCodeAPIRequest (object sender)
		{
		if (string.IsNullOrEmpty(textField.text)) {
			resultPopup = ResultPopup.Error;
			ShowPopup ();
		} else {
			loading.SetActive (true);
			serialCodeAPI.SerialCode (tr_user.user_id.ToString(), tr_user_token.token_value,textField.text,OnCompleteSerialCode);
		}


		// Runs on both branches, so the keyboard closes whether or not a request was sent.
		SpriteTextField.CloseKeyboard ();
		}
		void OnCompleteSerialCode(int coinServer, StatusCode statuscode){
		loading.SetActive (false);
		
		if (statuscode == StatusCode.Success) {
			// The server value replaces the stored count rather than adding to it: 120 from the
			// server leaves coin at 120 whatever it was before.
			tr_user.coin=coinServer;
			MainDataController.UpdateCoin(coinServer);
			resultPopup = ResultPopup.Success;
			ShowPopup ();
		}else if(statuscode == StatusCode.DatabaseWasProblem ||statuscode == StatusCode.SerialcodeFailed)
		{
			resultPopup = ResultPopup.Error;
			ShowPopup();
		}else
        {
            PopupNetwork.popup.ShowPopup(statuscode);
        }
		}


		private void ClosePopupSuccess (object sender)
		{
				popupSuccess.Hide ();
				resultPopup = ResultPopup.None;

		}

		private void ClosePopupError (object sender)
		{
				popupError.Hide ();
				resultPopup = ResultPopup.None;
		}

		public enum ResultPopup
		{
				Success,
				Error,
				None
		}
}
