/*
 * Draws a clickable GUI button that calls its ontap delegate with its id when clicked while
 * enabled. For any effect other than None it tracks a pressed state from a mouse-down inside the
 * bound until mouse-up. While pressed, that state either tints the button or draws an enlarged
 * copy of its background texture over it.
 */
using UnityEngine;
using System.Xml.Serialization;


[System.Serializable]
public class GUIButton : GUIControl
{
	public int id;
	public delegate void OnTap(object sender, int button_id);
    [XmlIgnore]
	public OnTap ontap;
	public string text;
	private bool tapped;
	[XmlIgnore]
	public Color color_pressed = Color.gray;
    public ButtonEffect effect;

	static float pressed_scale = 1.1f;

	public GUIButton() { }

	public override void Render()
	{
		#region Button Effect Zoom
		if (this.visible == true)
		{
			Vector3 pos = Vector3.zero;
			if( effect != ButtonEffect.None )
			{
				if (tapped == false && Input.GetMouseButtonDown(0))
				{
					pos = (Vector3)Event.current.mousePosition;
					tapped = bound.Contains(pos);
				}
				
				if (tapped == true && Input.GetMouseButtonUp(0))
				{
					tapped = false;
				}
			}
			// GUI.color is saved here and restored after drawing so the pressed tint affects only
			// this button.
			Color preMaterialColor = GUI.color;
            if (effect == ButtonEffect.ChangeColor)
            {
                if (tapped == true) GUI.color = color_pressed;
            }

			if (GUI.Button(bound, text, style) && enabled == true)
			{
				if (ontap != null) ontap(this, id);
			}
            if (effect == ButtonEffect.Zoom && tapped == true && enabled == true && GUI.enabled == true)
            {
                float effect_width = bound.width * pressed_scale;
                float effect_height = bound.height * pressed_scale;
                // Centres the enlarged rect on the bound: a 100-wide bound grows to 110, so x
                // moves left by 5.
                float effect_x = bound.x - (effect_width - bound.width) / 2.0f;
                float effect_y = bound.y - (effect_height - bound.height) / 2.0f;
                Rect new_pos = new Rect(effect_x, effect_y, effect_width, effect_height);
                GUI.DrawTexture(new_pos, style.normal.background);
            }
            GUI.color = preMaterialColor;
		}
		#endregion Button Effect Zoom

		base.Render();
	}
}
