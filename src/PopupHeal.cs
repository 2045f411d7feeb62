/*
 * A popup whose use and cancel handlers both only hide it; no other effect happens here.
 */
using UnityEngine;

public class PopupHeal : SpritePopup {

    public SpriteButton buttonUse;
    public SpriteButton buttonCancel;
	void Start () {
	
	}
	

    void OnTapCancel(System.Object sender)
    {
        this.Hide();
    }


    void OnTapUse(System.Object sender)
    {
        this.Hide();
    }
}
