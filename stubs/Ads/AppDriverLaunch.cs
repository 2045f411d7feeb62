// Stand-in for the AppDriver offer-wall bridge: records (and logs) for which user the offer wall was opened.
using System.Collections.Generic;

public static class AppDriverLaunch
{
	public static List<string> Opened = new List<string>();

	public static void OpenWebView(string userId)
	{
		Opened.Add(userId);
		UnityEngine.Debug.Log("AppDriver offer wall opened for user " + userId);
	}
}
