/*
 * Gets the device name by calling a static method on an Android Java plugin class through Unity's
 * Java bridge, then returns that string.
 */
using UnityEngine;

public class GetDeviceName : MonoBehaviour {

    public static string deviceSamSungS5 = "SM-G900H";
    public static string deviceSamSungS5JP = "SCL23";
    public static string deviceNexus5 = "Nexus 5";

    public static string getDeviceName() {
        string device_name = string.Empty;
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pluginClass = new AndroidJavaClass("jp.co.zaltavia.LoveDeath.BridgeUnity");
        device_name = pluginClass.CallStatic<string>("GetDeviceName");
        // Each of these objects wraps a JNI reference, so all three are disposed before returning.
        player.Dispose();
        activity.Dispose();
        pluginClass.Dispose();
        return device_name;
    }
}
