// Stand-in for UnityEngine.Application: paths, platform (Android), level loading through the host's scene builder, OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { return Engine.dataDir; } }
		public static string dataPath { get { return Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>
		/// These are fixed values: always Android, always reachable over LAN and never the editor,
		/// whatever the host runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		// True from LoadLevel until the new scene is built.
		public static bool isLoadingLevel { get { return Engine.building || Engine.pendingLevel != null; } }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void OpenURL(string url) { if (Engine.URLOpened != null) Engine.URLOpened(url); }
		public static void Quit() { Engine.Quit(); }
	}
}
