/*
 * A SpritePopup that adds a public disableHidenByClick flag.
 */
using UnityEngine;

public class ViewTalk : SpritePopup {
    public bool disableHidenByClick;

	void Start () {
	
	}
	
	void Update () {
        if (!Visible)
        {
            return;
        }
	}
}
