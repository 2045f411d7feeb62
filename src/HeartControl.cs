/*
 * Stores a percentage as a 0..1 fraction and shows it as a one-decimal percent label and as the
 * object's vertical scale; 45.5 becomes 0.455.
 */
using UnityEngine;

public class HeartControl : SpriteControl
{
	public TextMesh labelPercent;
	float percent;

	public float Value {
		get {			
			return percent;
		}
		set {
			SetValue(value);
		}
	}	

	public void ShowValue (float v)
	{
		labelPercent.text = v.ToString("P1");
		transform.localScale = new Vector3(transform.localScale.x, v, transform.localScale.z);
	}
	
	public void SetValue (float v, bool update_ui = false)
	{
		percent = Mathf.Max(0, Mathf.Min (1, v / 100));
		if (update_ui) {
			ShowValue(percent);
		}
	}

	public void ValueTo(float v)
	{
		float ratio = v / 100;
		float length = Mathf.Abs (ratio - percent);
		// The display tweens from the old fraction, taking twice the change in seconds (0.2 to 0.7
		// takes 1 second), while SetValue stores the new value at once.
		iTween.ValueTo(gameObject, iTween.Hash("from", percent, "to", ratio, "time", length * 2, "onupdate", "ShowValue"));
		SetValue(v);
	}	
}
