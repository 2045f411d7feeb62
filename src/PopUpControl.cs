/*
 * Popup built on SpritePopup. Either set overload wires the No button to hide it and shows it. The
 * two-argument form also writes the title, and the love value as a percentage, each only if its
 * TextMesh is assigned.
 */
using UnityEngine;

public class PopUpControl : SpritePopup
{
	public TextMesh loveRatio;
	public TextMesh title;
	public SpriteButton yesChangeStory;
	public SpriteButton NoChangeStory;
	public DelegateReturnVoid clickYes;
	public DelegateReturnVoid clickNo;
	
	public void set (string _title, float love)
	{
		NoChangeStory.onClick = hide;
		Show ();
		if (loveRatio != null) {
			loveRatio.text = Utilities.floatToPercent (love);
		}
		if (title != null) {
			title.text = _title;
		}
	}
	
	public void set ()
	{
		NoChangeStory.onClick = hide;
		Show ();
	}
	
	public void hide (object sender)
	{
		Hide ();
	}
		
	
}
