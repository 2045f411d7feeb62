using UnityEngine;

/// <summary>
/// Opens the movie scene with whatever MovieScript fields were set before.
/// </summary>
public class GoMovie : MonoBehaviour {

	SpriteButton spriteButton;

	// Use this for initialization
	void Start () {
		spriteButton = gameObject.GetComponent<SpriteButton>();	
		spriteButton.onClick = new SpriteButton.SpriteButtonDelegate(GoToMovie);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void GoToMovie(System.Object sender){ 
		Application.LoadLevel("6-MovieScene");
	}
}
