// Stand-in for Unity 4's AndroidJavaClass/AndroidJavaObject: a device stand-in answering the plugin calls src makes, from this machine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Mail intents the plugin was asked to open, as "mailto:" URIs.
		public static List<string> Intents = new List<string>();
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
				case "OpenPluginEmail": Intents.Add("mailto:" + args[1]); return (ReturnType)(object)1;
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
