using UnityEngine;

public class BackAlbum : MonoBehaviour {

	private SpriteButton spriteButton;

	// Use this for initialization
	void Start () {
		spriteButton =  this.gameObject.GetComponent<SpriteButton>();
		spriteButton.onClick = BackAlbumScene;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Bound to this object's SpriteButton in Start, so a SpriteButton must sit on the same
	/// GameObject.
	/// </summary>
	private void BackAlbumScene(object sender)
	{
		Application.LoadLevel ("4-AlbumScene");
	}
}
