/*
 * Holds an integer clamped to min..max. It shows the value as a label and as the object's vertical
 * scale v/max, so max must be nonzero.
 */
using UnityEngine;

public class APControl : SpriteControl
{
	public TextMesh labelAPNumber;
	public int min;
	public int max;

	int ap;

	public int Value {
		get {			
			return ap;
		}
		set {
			SetValue(value);
		}
	}	
	
	void ShowValue(int v)
	{
		labelAPNumber.text = string.Format("{0}", v);
		transform.localScale = new Vector3(transform.localScale.x, (float)v/max, transform.localScale.z);
	}
	
	public void SetValue(int v, bool update_ui = false)
	{
		ap = Mathf.Max (min,Mathf.Min (max,v));
		if(update_ui)
		{
			ShowValue(ap);
		}
	}	

	/// <summary>
	/// Sets the label at once but only tweens the scale, taking twice the scale change in seconds,
	/// and leaves ap unchanged. With max 10, ap 4 and v 9, the tween runs 1 second.
	/// </summary>
	public	void ValueTo(int v)
	{		 	
		 labelAPNumber.text = string.Format("{0}", v);			
		 float ratio = (float)v/max;
		 float length = Mathf.Abs(ratio - (float)ap/max);
		 iTween.ScaleTo(gameObject, iTween.Hash("y", ratio, "time", length*2));		
	}	
}
