// Stand-in for UnityEngine.Resources and TextAsset: assets read from files under Engine.ResourcesPath, found by path without extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text { get { using (var r = new StreamReader(new MemoryStream(data))) return r.ReadToEnd(); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// The same object for the same path and type, as Unity does; null when no file fits. Names match ignoring case.
		public static Object Load(string path, Type type)
		{
			string key = Engine.ResourcesPath + "|" + path.ToLowerInvariant() + "|" + type;
			lock (loaded)
			{
				if (loaded.TryGetValue(key, out Object o) && ((object)o == null || !o.destroyed)) return o;
				string dir = Engine.ResourcesPath, stem = path.Substring(path.LastIndexOf('/') + 1);
				foreach (string s in path.Split('/').SkipLast(1))
					if ((dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => Same(Path.GetFileName(d), s)) : null) == null) break;
				o = null;
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir).Where(f => Same(Path.GetFileNameWithoutExtension(f), stem)).OrderBy(f => f, StringComparer.Ordinal))
						if ((o = Make(f, type)) != null) break;
				return loaded[key] = o;
			}
		}

		static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

		static Object Make(string f, Type type)
		{
			string ext = Path.GetExtension(f).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(f);
			bool img = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
			byte[] b = File.ReadAllBytes(f);
			Object o;
			// Any file, an image or sound included, comes back as a TextAsset of its bytes when
			// one is asked for. Unity gives null for a file it imported as a texture or audio
			// clip.
			if (type == typeof(TextAsset)) o = new TextAsset(b);
			else if (img)
			{
				var t = new Texture2D(0, 0) { name = name };
				t.LoadImage(b);
				o = type == typeof(Sprite) ? new Sprite { texture = t } : (Object)t;
			}
			else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") o = AudioClip.FromBytes(name, b);
			else if (ext == ".ttf" || ext == ".otf") o = new Font(name);
			else o = new TextAsset(b);
			o.name = name;
			return type.IsInstanceOfType(o) ? o : null;
		}
	}
}
