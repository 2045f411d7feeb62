using UnityEngine;

/// <summary>
/// Returns to the main scene when the sprite button on the same object is clicked.
/// </summary>
public class BackMain : MonoBehaviour {
	
	SpriteButton spriteButton;
	
	// Use this for initialization
	void Start () {
		// Needs a SpriteButton on the same object; it replaces any existing onClick.
		spriteButton = gameObject.GetComponent<SpriteButton>();
		spriteButton.onClick = new SpriteButton.SpriteButtonDelegate(BackToMain);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void BackToMain(System.Object sender){
		SceneLevel.Load("2-MainScene");
	}
}
