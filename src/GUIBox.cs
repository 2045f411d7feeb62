/*
 * Draws text in a box at its bound when visible, then runs the base control's render.
 */
using UnityEngine;
using System.Xml.Serialization;


[System.Serializable]
public class GUIBox : GUIControl
{
    [XmlIgnore]
	public string text;

	public GUIBox() { }

	public override void Render()
	{
		#region GUI Box Render
		if (this.visible == true)
		{
			GUI.Box(bound, text, style);
		}
		#endregion GUI Box Render

		base.Render();
	}
}
