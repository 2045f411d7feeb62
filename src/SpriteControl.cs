/*
 * Moves the sprite once at Start to the position CameraAspect aligns for its anchor.
 */
using UnityEngine;

public class SpriteControl : MonoBehaviour {

	/// <summary>
	/// Corners add two edge bits, for example TopLeft is Top 1 plus Left 2.
	/// </summary>
	public enum SpriteAnchor {
		None = 0,
		Top = 1,
		TopLeft = 1 + 2,
		Left = 2,
		BottomLeft = 2 + 4,
		Bottom = 4,
		BottomRight = 4 + 8,
		Right = 8,
		TopRight = 8 + 1,
	}
	public const uint AnchorTop = 1;
	public const uint AnchorLeft = 2;
	public const uint AnchorBottom = 4;
	public const uint AnchorRight = 8;


	public SpriteAnchor anchor;


	public void Start() {
		transform.position = CameraAspect.instance.AlignPosition(transform.position, anchor);

	}



}
