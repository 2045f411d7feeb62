/*
 * A button that loads a scene on tap. The enum value indexes scenes, so both must keep the same
 * order.
 */
using UnityEngine;

public class TapToLoadScene : SpriteButton {

	public enum SceneName {
		Top,
		Main,
		Shop,
		Album,
		SeriaCode,
		Movie,
		Setting
	};

	public SceneName sceneName;
	public static readonly string[] scenes = {
		"1-TopScene",
		"2-MainScene",
		"3-ShopScene",
		"4-AlbumScene",
		"5-SeriaCodeScene",
		"6-MovieScene",
		"7-SettingScene"
	};

	void Start () {
		base.Start ();
		this.onClick = OnTap;
	}

	private void OnTap(object sender) {
		SceneLevel.Load( scenes[(int)sceneName] );
	}

}
