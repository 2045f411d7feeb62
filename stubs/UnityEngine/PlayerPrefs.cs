// Stand-in for UnityEngine.PlayerPrefs: kept in playerprefs.txt in persistentDataPath, written at each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> prefs;
		static string file;

		internal static void Reload() { lock (gate) prefs = null; }

		static Dictionary<string, object> Prefs
		{
			get
			{
				// Unity keeps prefs in a platform store, but this stub uses a file under
				// persistentDataPath and rechecks that path at each access.
				string f = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
				if (prefs != null && f == file) return prefs;
				prefs = new Dictionary<string, object>();
				file = f;
				if (File.Exists(f))
					foreach (string[] p in File.ReadAllLines(f).Select(l => l.Split('\t')).Where(p => p.Length == 3))
					{
						string v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
							: p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (gate) return Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		static void Set(string key, object value)
		{
			lock (gate)
			{
				if (value == null) Prefs.Remove(key); else Prefs[key] = value;
				// Every set or delete rewrites the file here, whereas Unity holds changes until
				// Save or quit.
				Save();
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { lock (gate) return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Set(key, null); }

		public static void DeleteAll()
		{
			lock (gate) { Prefs.Clear(); Save(); }
		}

		public static void Save()
		{
			lock (gate)
			{
				var d = Prefs;
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllLines(file, d.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key)
					+ "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
			}
		}
	}
}
