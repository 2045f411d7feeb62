/*
 * Turns a sprite button into a text input whose tap opens the on-screen keyboard. While the field
 * is enabled, each frame copies the keyboard text into it, trims it to the limit and blinks a
 * cursor. The keyboard and its owning field are static and shared by all instances.
 */
using UnityEngine;

public class SpriteTextField : SpriteButton {

	// just input textfield now. doesn't include output textfield.

	public TextMesh textMesh;
	public string _text = string.Empty;


	private bool is_editing;
	private static TouchScreenKeyboard keyboard;

	public bool IsPasswordField = false;
	public int  MaxNumberOfCharacters = 0;
	private bool keyboardEnable = false;
	private static SpriteTextField textField = null;

	public string text {
		get {
			return _text;
		} set {
			_text = value;
			textMesh.text = value;
		}
	}

	public static void CloseKeyboard() {
		if (keyboard != null && keyboard.active == true) {
			keyboard.text = string.Empty;
			keyboard.active = false;
		}
	}

	public bool KeyBoardEnable {
		get { return keyboardEnable;}
		set { keyboardEnable = value;}
	}

	public void Start() {
		base.Start ();
		// Replaces any onClick, so a tap always opens the keyboard.
		this.onClick = InputText;
	}

	protected void Update () {
		base.Update ();

		if (keyboard != null && keyboardEnable ) {
			if (keyboard.active == true) {
				this.text = keyboard.text;
				this.UpdateText();
				is_editing = true;
			}

			// Once the keyboard reports done or canceled, keyboardEnable clears and polling stops.
			if (keyboard.done == true) {
				this.text = keyboard.text;
				this.UpdateText();
				is_editing = true;
				keyboardEnable = false;
			}
			
			if (keyboard.wasCanceled == true) {
				keyboardEnable = false;
			}
		}

		if (keyboardEnable) {
			AddCursor(is_editing);
		}
	}

	private void AddCursor(bool is_editing) {
		// The cursor shows during even whole seconds, so it blinks with a one-second phase.
		if (Mathf.FloorToInt(Time.time) % 2 == 0) {
			textMesh.text = text + "│";
		} else {
			textMesh.text = text;
		}
	}

	private void UpdateText() {
		// A limit of 0 means no limit. For example, with a limit of 5, an 8-character text loses
		// its last 3 characters in both the field and the keyboard.
		if (MaxNumberOfCharacters > 0 && text.Length > MaxNumberOfCharacters) {
			text     = text.Remove    (MaxNumberOfCharacters, text.Length - MaxNumberOfCharacters);
			keyboard.text = keyboard.text.Remove(MaxNumberOfCharacters, keyboard.text.Length - MaxNumberOfCharacters);
		}

	}

	private void InputText(object sender) {
		// If the keyboard is already open, the previous field stops listening; the keyboard opens
		// again with this field's text and mode.
		if (TouchScreenKeyboard.visible && textField != null) {
			textField.KeyBoardEnable = false;
		}
		keyboard = TouchScreenKeyboard.Open (text, TouchScreenKeyboardType.Default, false, false, IsPasswordField);
		textField = this;
		keyboardEnable = true;
	}
}
