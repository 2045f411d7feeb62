/*
 * Holds a story title and text; Start and Update have empty bodies.
 */
using UnityEngine;

public class AlbumStory {
	
	public string storyTitle;
	public string text;
	
	public void Start () {
	
	}
	
	void Update () {
	
	}
}
