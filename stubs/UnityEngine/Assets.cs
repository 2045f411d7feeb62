// Stand-in for Unity 4's asset types: Texture, Texture2D, Material, Sprite, AudioClip (sizes and lengths read from the file bytes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public byte[] imageBytes { get; private set; }

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Keeps the bytes and takes the size from a PNG or JPEG header; false when neither.
		public bool LoadImage(byte[] data)
		{
			imageBytes = data;
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BE(data, 16, 4); height = BE(data, 20, 4);
				return true;
			}
			if (data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BE(data, i + 2, 2))
			{
				byte m = data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					height = BE(data, i + 5, 2); width = BE(data, i + 7, 2);
					return true;
				}
			}
			return false;
		}

		static int BE(byte[] d, int at, int n)
		{
			int v = 0;
			for (int i = 0; i < n; i++) v = v << 8 | d[at + i];
			return v;
		}

		// There is no frame buffer to read here.
		public void ReadPixels(Rect source, int destX, int destY) { }
		/// <summary>
		/// Apply uploads nothing, since there are no pixels to change.
		/// </summary>
		public void Apply() { }
	}

	public class Material : Object
	{
		public readonly string shaderSource;
		public Texture mainTexture;
		/// <summary>
		/// This is fixed at 2000 here, while in Unity it comes from the shader unless it is set.
		/// </summary>
		public int renderQueue = 2000;
		public readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		/// <summary>
		/// The shader source is only stored here, not compiled as Unity does.
		/// </summary>
		public Material(string contents) { shaderSource = contents; }
		public Material(Material source)
		{
			shaderSource = source.shaderSource; mainTexture = source.mainTexture; renderQueue = source.renderQueue;
			properties = new Dictionary<string, object>(source.properties);
		}

		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_ST"] = offset; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// This is settable here, while it is read-only in Unity.
		/// </summary>
		public float length { get; set; }

		// Length from a WAV or Ogg Vorbis file; 0 when it can't be read.
		public static AudioClip FromBytes(string name, byte[] d)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			if (d == null || d.Length < 44) return clip;
			if (Tag(d, 0, "RIFF") && Tag(d, 8, "WAVE"))
			{
				int rate = 0;
				for (int i = 12; i + 8 <= d.Length; i += 8 + Math.Max(0, LE(d, i + 4, 4)))
				{
					if (Tag(d, i, "fmt ")) rate = LE(d, i + 16, 4);
					else if (Tag(d, i, "data") && rate > 0) { clip.length = (float)LE(d, i + 4, 4) / rate; break; }
				}
			}
			else if (Tag(d, 0, "OggS"))
			{
				int id = Find(d, "\u0001vorbis", 0, 1), last = Find(d, "OggS", d.Length - 4, -1);
				if (id >= 0 && last >= 0)
				{
					long samples = BitConverter.ToInt64(d, last + 6);
					int rate = LE(d, id + 12, 4);
					if (rate > 0 && samples > 0) clip.length = (float)samples / rate;
				}
			}
			return clip;
		}

		static bool Tag(byte[] d, int at, string s)
		{
			if (at < 0 || at + s.Length > d.Length) return false;
			for (int i = 0; i < s.Length; i++) if (d[at + i] != s[i]) return false;
			return true;
		}

		static int Find(byte[] d, string s, int from, int step)
		{
			for (int i = from; i >= 0 && i + s.Length <= d.Length; i += step) if (Tag(d, i, s)) return i;
			return -1;
		}

		static int LE(byte[] d, int at, int n)
		{
			if (at + n > d.Length) return 0;
			int v = 0;
			for (int i = n - 1; i >= 0; i--) v = v << 8 | d[at + i];
			return v;
		}
	}
}
