/*
 * Makes a 2D-collider sprite act as a touch button. Each frame it reads the first touch and
 * raycasts it against this object's collider. It zooms the button on press, restores it on release
 * and plays the sound effect. On a release over the button, a rotating tap counter picks one of
 * three click callbacks.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class SpriteButton : SpriteControl {

	public enum ButtonEffect {
		Zoom,
		None
	}
	private bool isClick = false;
	private Ray ray;

	public int tag = 0;
	public int countClick = 0;

	[System.Serializable]
	public delegate void SpriteButtonDelegate (object sender);

	[SerializeField] public SpriteButtonDelegate onClick;
	[SerializeField] public SpriteButtonDelegate onClick2;
	[SerializeField] public SpriteButtonDelegate onClick3;

	public float scale = 1.1f;
	public ButtonEffect effect = ButtonEffect.Zoom;
	
	bool tapped = false;
	
	// Update is called once per frame
	protected void Update () {
		RayCastClick ();
	}
	
	/// <summary>
	/// Casts a ray from the main camera through the screen point and returns true only when the
	/// first 2D collider hit belongs to this transform.
	/// </summary>
	bool IsTouchOnButton(Vector3 pos)
	{
		ray = Camera.main.ScreenPointToRay (pos);
		RaycastHit2D hit2d = Physics2D.Raycast (ray.origin, ray.direction);
		if (null != hit2d.transform && hit2d.transform.Equals (this.transform)) {
			return true;
		}
		return false;
	}
	
	void ScaleTo(Vector3 scale){
		iTween.ScaleTo(this.gameObject,iTween.Hash(
			"scale", scale,
			"time", 0.1f,
			"easetype", iTween.EaseType.linear
			));
	}
	
	void RayCastClick(){
		if (Input.touchCount > 0) {
			Touch touch = Input.touches [0];
			switch (touch.phase) {
			case TouchPhase.Began:
				// tapped records that the press began on this button, so a release counts only
				// after such a press.
				if (IsTouchOnButton (touch.position)&& !tapped) {
					tapped = true;
					if (effect == ButtonEffect.Zoom) {
						ScaleTo (new Vector3(scale, scale, scale));
					}
				}
				break;
			case TouchPhase.Ended:
				if (tapped) {
					tapped = false;
					// The counter rises on every release that follows a press here, even one
					// released off the button.
					countClick++;
					BGMManager.bgmManager.PlaySEAudio ();
					
					if (effect == ButtonEffect.Zoom) {
						ScaleTo (new Vector3(1f, 1f, 1f));
					}
					
					if (IsTouchOnButton (touch.position)) {
						// With only onClick set, every release fires it. With all three set, taps
						// 1 to 3 fire onClick, onClick2 and onClick3, and the fourth fires none.
						if (onClick != null&&countClick==1) {
							onClick (this);
						} else if (onClick2 != null && countClick == 2) {
							onClick2 (this);
						} else if (onClick3 != null && countClick == 3) {
							onClick3 (this);
						} else if (onClick != null) {
							if (onClick2 == null || onClick3 == null) {
								onClick (this);
							}
						}
					}
					// Resets on the fourth tap, released on the button or off it.
					if(countClick==4)countClick=0;
				}
				break;
			}
		}
	}
	
}
