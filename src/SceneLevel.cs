/*
 * Scene name constants used for scene checks. Load ignores requests while a level is already
 * loading, so repeated calls during a load are dropped.
 */
using UnityEngine;

public static class SceneLevel
{
	public const string Top = "1-TopScene";
	public const string Main = "2-MainScene";
	public const string Shop = "3-ShopScene";
	public const string Album = "4-AlbumScene";
	public const string SeriaCode = "5-SeriaCodeScene";
	public const string Movie = "6-MovieScene";
	public const string Setting = "7-SettingScene";
	
	public static void Load (string level)
	{
		if (!Application.isLoadingLevel) {
			Application.LoadLevel (level);
		}
	}
}
