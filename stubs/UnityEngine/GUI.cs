// Stand-in for Unity 4's immediate-mode GUI: draws are recorded per OnGUI pass (GUIRecord) for the host to show and click.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		static GUIStyle s_none;
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState(), hover = new GUIStyleState();
		public int fontSize;
		public Font font;
		public TextAnchor alignment;
		public bool wordWrap;

		public static GUIStyle none { get { return s_none ?? (s_none = new GUIStyle()); } }

		// Font metrics stand-in: a glyph is 0.6 em wide (1 em for CJK), a line 1.2 em high; fontSize 0 means 16.
		float Em { get { return fontSize > 0 ? fontSize : 16; } }

		float LineWidth(string s)
		{
			float w = 0;
			foreach (char c in s) w += c >= '\u2E80' ? 1f : 0.6f;
			return w * Em;
		}

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			float w = 0;
			foreach (string l in lines) w = Math.Max(w, LineWidth(l));
			return new Vector2(w, lines.Length * Em * 1.2f);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (!wordWrap || width <= 0) return CalcSize(content).y;
			int n = 0;
			foreach (string l in (content.text ?? "").Split('\n')) n += Math.Max(1, (int)Math.Ceiling(LineWidth(l) / width));
			return n * Em * 1.2f;
		}
	}

	public class Event
	{
		public Vector2 mousePosition;
		// Mouse position in the current GUI space (top-left origin, through GUI.matrix and groups).
		public static Event current
		{
			get
			{
				Vector3 m = Input.mousePosition;
				return new Event { mousePosition = GUI.ToLocal(new Vector2(m.x, Screen.height - m.y)) };
			}
		}
	}

	public static class GUIRecord
	{
		public class Item
		{
			public string Kind, text, texture;
			public Rect rect;
			public override string ToString() { return Kind + " " + rect + (text != null ? " \"" + text + "\"" : "") + (texture != null ? " [" + texture + "]" : ""); }
		}

		public static List<Item> Last = new List<Item>(), LastButtons = new List<Item>();
		// Index among the next pass's buttons that the host clicks; -1 for none.
		public static int ClickButton = -1;
		static List<Item> cur = new List<Item>();
		static int buttons;

		public static void BeginPass()
		{
			cur = new List<Item>();
			buttons = 0;
			GUI.Reset();
		}

		public static void EndPass()
		{
			Last = cur;
			LastButtons = cur.FindAll(i => i.Kind == "button");
			ClickButton = -1;
		}

		internal static void Add(string kind, Rect r, string text, Texture tex)
		{
			cur.Add(new Item { Kind = kind, rect = GUI.ToScreen(r), text = text, texture = tex != null ? tex.name : null });
		}

		internal static bool NextButtonClicked() { return buttons++ == ClickButton; }
	}

	public class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 origin;

		internal static void Reset()
		{
			color = Color.white; enabled = true; depth = 0; matrix = Matrix4x4.identity;
			groups.Clear(); origin = Vector2.zero;
		}

		internal static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + origin.x, r.y + origin.y));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + origin.x + r.width, r.y + origin.y + r.height));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}

		internal static Vector2 ToLocal(Vector2 p)
		{
			Matrix4x4 m = matrix;
			float x = p.x - m.m03, y = p.y - m.m13, det = m.m00 * m.m11 - m.m01 * m.m10;
			if (det == 0) return p;
			return new Vector2((m.m11 * x - m.m01 * y) / det - origin.x, (m.m00 * y - m.m10 * x) / det - origin.y);
		}

		public static void Label(Rect position, string text) { Label(position, text, GUIStyle.none); }
		public static void Label(Rect position, string text, GUIStyle style) { GUIRecord.Add("label", position, text, null); }

		/// <summary>
		/// scaleMode is ignored here and only the rectangle is recorded. Unity fits, crops or
		/// stretches the image to the rectangle according to that mode.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill)
		{
			if (image != null) GUIRecord.Add("texture", position, null, image);
		}

		public static void Box(Rect position, string text, GUIStyle style) { GUIRecord.Add("box", position, text, style.normal.background); }

		public static bool Button(Rect position, string text) { return Button(position, text, GUIStyle.none); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			GUIRecord.Add("button", position, text, style.normal.background);
			return GUIRecord.NextButtonClicked() && enabled;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, GUIStyle.none); }

		/// <summary>
		/// This always returns the text it was given, because no typing reaches the field here.
		/// Unity's TextField returns the string as the user edited it.
		/// </summary>
		public static string TextField(Rect position, string text, GUIStyle style)
		{
			GUIRecord.Add("textfield", position, text, style.normal.background);
			return text;
		}

		static void Push(Vector2 offset) { groups.Push(origin); origin += offset; }
		static void Pop() { if (groups.Count > 0) origin = groups.Pop(); }

		/// <summary>
		/// Groups here only shift the origin for later controls. Unity also clips their drawing to
		/// the group's rectangle, which nothing here does.
		/// </summary>
		public static void BeginGroup(Rect position) { Push(position.position); }
		public static void EndGroup() { Pop(); }

		/// <summary>
		/// Only the clamped scroll offset is applied here. No scrollbars are drawn or recorded, and
		/// the content is not clipped to position as Unity clips it.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
			Push(position.position - scrollPosition);
			return scrollPosition;
		}

		public static void EndScrollView() { Pop(); }
	}
}
