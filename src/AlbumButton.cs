/*
 * Plain data holder for an album entry's active flag, title and image.
 */
using UnityEngine;

public class AlbumButton {
	
	public bool isActive;
	public string title;
	
	public Texture2D image;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
