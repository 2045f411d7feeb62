// Stand-in for UnityEngine.Debug: messages go to Engine.Log.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.Log?.Invoke(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
	}
}
