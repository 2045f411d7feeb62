/*
 * Draws an image and then a label over it, both positioned relative to the control's bound group;
 * Text and style changes go only to the label.
 */
using UnityEngine;

[System.Serializable]
public class GUIImageLabel : GUIControl
{
	public GUIImageLabel()
	{ }

	public string Text
	{
		get { return label.text; }
		set { label.text = value; }
	}

	public override void	Render()
	{
		if (visible)
		{
            UnityEngine.GUI.BeginGroup(bound);
            image.Render();
            label.Render();
            UnityEngine.GUI.EndGroup();
		}

		// Runs whether or not the control is visible.
		base.Render();
	}

	public override void SetStyle(GUIStyle gui_style)
	{
		label.style = gui_style;
	}

	public GUIFrame			image;
	public GUILabel			label;
}
