using UnityEngine;

public enum ButtonEffect { None, Zoom, ChangeColor }

public delegate void DelegateReturnVoid ();

[System.Serializable]
public class GUIControl
{
	public bool visible = true;
	public bool enabled = true;
	public Rect bound;
	public GUIStyle style;

	public virtual void Render () { }

	public virtual void SetStyle (GUIStyle gui_style)
	{
		style = gui_style;
	}
}

[System.Serializable]
public class GUILabel : GUIControl
{
	public string text;

	public override void Render ()
	{
		if (visible) GUI.Label (bound, text, style);
		base.Render ();
	}
}

// Draws its style's background over bound.
[System.Serializable]
public class GUIFrame : GUIControl
{
	public override void Render ()
	{
		if (visible) GUI.Box (bound, string.Empty, style);
		base.Render ();
	}
}
