/*
 * Static endpoints and language. ServerURL and VideoURL are built from URL once at type
 * initialization, so changing URL later leaves them unchanged; Language is the folder prefix
 * Res.Load tries first.
 */
using UnityEngine;

public class Settings
{
	private const string ServerTMW = "https://storage.example/test/app/";
    private const string Staging = "https://203.0.113.10/";
    private const string Real = "https://203.0.113.20/app/";	
	
    public static string URL = Real;

    public static string ServerURL = URL + "api/" ;	
	public static string VideoURL = URL + "resource/uploads/videos/";
	public static string Language = "JP";
}
