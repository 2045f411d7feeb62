using UnityEngine;

public static class DeviceIDManager
{
	public static string GetDeviceID ()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string GetDeviceType ()
	{
		return ShopAPIController.deviceTypeAndroid.ToString ();
	}
}
