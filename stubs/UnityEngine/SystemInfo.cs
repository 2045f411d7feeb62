// Stand-in for UnityEngine.SystemInfo (a device id kept per data folder) and the DeviceType, RuntimePlatform, NetworkReachability enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceModel { get { return "Linux host"; } }

		// Made once per persistentDataPath, in device_id.txt.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (File.Exists(f)) return File.ReadAllText(f).Trim();
				string id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(f, id);
				return id;
			}
		}
	}
}
