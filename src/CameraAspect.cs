/*
 * Fits an orthographic camera so the design half-width stays fixed and the visible height follows
 * the device aspect. It also moves anchored positions from design coordinates to the real screen.
 * Screens shorter than height pixels use a taller design box, stretch the camera viewport and
 * enlarge the object tagged background. instance is set in Awake, so other code can use it only
 * after that.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour
{
	public static CameraAspect instance;

	public Rect screen;
	public Rect screenOrigin;

	private GameObject bg;
	float HeightSize = 5.69f;
	public float AspectDefault = 9f / 16f;
	public static int height = 1100;

	void Awake ()
	{
		if (Screen.height < height) {		
			HeightSize = 6f;
			AspectDefault = 360.0f / 560.0f;
			camera.rect = new Rect (0,0,1,1.13f);
			bg = GameObject.FindWithTag("background");
			if(bg != null){
				bg.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
			}
		}
		
		float aspect = camera.aspect;
		float halfWidth = HeightSize * AspectDefault;
		// Example: at the default 5.69 × 9/16 the half-width is 3.2006. A 3:4 screen (aspect 0.75)
		// then gets half-height 4.2675, while a 9:16 screen gets exactly 5.69.
		float halfHeight = halfWidth / aspect;
		camera.orthographicSize = halfHeight;
		screen = new Rect (transform.position.x, transform.position.y, halfWidth, halfHeight);
		screenOrigin = new Rect (transform.position.x, transform.position.y, halfWidth, HeightSize);
		instance = this;
	}

	public Vector2 ConvertVectorNormal (Vector2 pos)
	{
		// Maps a position to 0..1 across the visible area with y flipped: x = −screen.width gives
		// 0, and y = screen.height gives 0.
		return new Vector2 ((pos.x + screen.width) / (screen.width * 2), (screen.height - pos.y) / (screen.height * 2));
	}
	
	public Vector3 AlignPosition (Vector3 p, SpriteControl.SpriteAnchor anchor)
	{
		// Anchor flags are tested bit by bit, so several may apply; Right is tested after Left and
		// Bottom after Top, so the later one's value wins. Each anchor keeps p's offset from a
		// design edge (origin.y − height or origin.y + height) and reapplies it from the matching
		// real edge. With origin y 0, height 5.69, p.y −5.0 and real half-height 4.2675, the
		// result is −3.5775.
		uint a = (uint)anchor;
		Vector3 pos = p;
		float diff_x, diff_y;
		if(Screen.height >= height){
			if ((a & (uint)SpriteControl.SpriteAnchor.Top) != 0) {
				diff_y = p.y - (screenOrigin.y - screenOrigin.height);
				pos.y = screen.y - screen.height + diff_y;
			}
			if ((a & (uint)SpriteControl.SpriteAnchor.Left) != 0) {
				diff_x = p.x - (screenOrigin.x - screenOrigin.width);
				pos.x = screen.x - screen.width + diff_x;
			}
			if ((a & (uint)SpriteControl.SpriteAnchor.Right) != 0) {
				diff_x = (screenOrigin.x - screenOrigin.width) - p.x;
				pos.x = screen.x - screen.width - diff_x;
			}
			if ((a & (uint)SpriteControl.SpriteAnchor.Bottom) != 0) {
				diff_y = screenOrigin.y + screenOrigin.height - p.y;
				pos.y = screen.y + screen.height - diff_y;
			}
		}else{
			if ((a & (uint)SpriteControl.SpriteAnchor.Top) != 0) {
				diff_y = p.y - (screenOrigin.y - screenOrigin.height + 0.3f);
				pos.y = screen.y - screen.height + diff_y;
			}
			if ((a & (uint)SpriteControl.SpriteAnchor.Left) != 0) {
				diff_x = p.x - (screenOrigin.x - screenOrigin.width + 0.3f);
				pos.x = screen.x - screen.width + diff_x;
			}
			if ((a & (uint)SpriteControl.SpriteAnchor.Right) != 0) {
				diff_x = screenOrigin.x - screenOrigin.width - p.x - 0.65f;
				pos.x = screen.x - screen.width - diff_x;
			}
			if ((a & (uint)SpriteControl.SpriteAnchor.Bottom) != 0) {
				diff_y = screenOrigin.y + screenOrigin.height - p.y - 0.3f;
				pos.y = screen.y + screen.height - diff_y;
			}
		}
		return pos;
	}
}
