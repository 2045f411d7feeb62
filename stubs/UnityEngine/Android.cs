// Stand-in for Unity 4's AndroidJavaClass/AndroidJavaObject: a device stand-in answering the plugin calls src makes, from this machine.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// For the host: told of the address of each mail the plugin was asked to open.
		public static Action<string> Mailed;
		public readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public ReturnType GetStatic<ReturnType>(string fieldName)
		{
			if (fieldName == "currentActivity") return (ReturnType)(object)new AndroidJavaObject("android.app.Activity");
			throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "GetDeviceName": return (ReturnType)(object)Environment.MachineName;
				case "OpenPluginEmail": if (Mailed != null) Mailed((string)args[1]); return (ReturnType)(object)1;
			}
			throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
