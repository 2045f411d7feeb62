// The start: does what the Unity player does for the game (server address, scenes, frames, touches, typing, the
// screen) and reads the host's commands, one a line, from a file or standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string url = null, data = "playerdata", file = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--server") url = args[++i];
			else if (args[i] == "--data") data = args[++i];
			else file = args[i];
		}
		data = Path.GetFullPath(data);
		Directory.CreateDirectory(data);
		Engine.Reset(data);
		Engine.Log = Console.WriteLine;
		AudioSource.Started = (s, c) => Console.WriteLine("sound: " + PathOf(s.gameObject) + " " + Quote(c.name));
		Handheld.Played = p => Console.WriteLine("movie: " + p);
		Engine.URLOpened = u => Console.WriteLine("url: " + u);
		AndroidJavaObject.Mailed = a => Console.WriteLine("mail: " + a);
		bool own = url == null;
		if (own) url = "http://127.0.0.1:" + GameServerHost.Start(0, Path.Combine(data, "server")) + "/";
		if (!url.EndsWith("/")) url += "/";
		Settings.URL = url;
		Settings.ServerURL = url + "api/";
		Settings.VideoURL = url + "resource/uploads/videos/";
		Engine.SceneNames = new List<string> { SceneLevel.Top, SceneLevel.Main, SceneLevel.Shop, SceneLevel.Album, SceneLevel.SeriaCode, SceneLevel.Movie, SceneLevel.Setting };
		Engine.SceneBuilder = Scenes.Build;
		Application.LoadLevel(SceneLevel.Top);
		TextReader input = file == null ? Console.In : new StreamReader(file);
		for (string line; (line = input.ReadLine()) != null; ) {
			try {
				if (!Run(line.Trim())) break;
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		Engine.Quit();
		if (own) GameServerHost.Stop();
		return 0;
	}

	static bool Run(string line)
	{
		List<string> t = Scenes.Tokens(line);
		if (t.Count == 0 || line.StartsWith("#")) return true;
		string rest = line.Substring(t[0].Length).Trim();
		switch (t[0]) {
		case "scene":
			if (!Engine.SceneNames.Contains(rest)) throw new Exception("no scene " + rest);
			Application.LoadLevel(rest);
			break;
		case "tap":
			GameObject go = Find(rest);
			Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
			Input.SetTouch(new Vector2(p.x, p.y), TouchPhase.Began);
			Engine.Frame();
			Input.SetTouch(new Vector2(p.x, p.y), TouchPhase.Ended);
			Engine.Frame();
			break;
		case "drag":
			// A finger put down at screen pixel X Y (origin bottom left), moved by DX DY over five frames, then lifted.
			float[] d = t.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			for (int i = 0; i <= 6; i++) {
				Input.SetTouch(new Vector2(d[0] + d[2] * Math.Min(i, 5) / 5, d[1] + d[3] * Math.Min(i, 5) / 5), i == 0 ? TouchPhase.Began : i < 6 ? TouchPhase.Moved : TouchPhase.Ended);
				Engine.Frame();
			}
			break;
		case "click":
			GUIRecord.ClickButton = int.Parse(rest);
			for (int i = 0; i < 100 && GUIRecord.ClickButton >= 0; i++) Engine.Frame();
			break;
		case "type":
			TouchScreenKeyboard k = TouchScreenKeyboard.Current;
			if (k == null) throw new Exception("no keyboard open");
			k.text = rest;
			k.done = true;
			k.active = false;
			break;
		case "wait":
			Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
			return true;
		case "pause":
		case "resume":
			Engine.Pause(t[0] == "pause");
			break;
		case "add":
			// A new object stays inactive until its part has its fields, so Awake sees them.
			GameObject at = Engine.AllObjects().Any(g => PathOf(g) == t[1]) ? null : Scenes.Obj(t[1]);
			if (at != null) at.SetActive(false);
			Component c = Scenes.Apply(t.Skip(1).ToList());
			var work = Scenes.Fill(c, 0);
			for (int i = 0; i < work.Count; i++) work.AddRange(Scenes.Fill(work[i].Item1, work[i].Item2));
			if (at != null) at.SetActive(true);
			break;
		case "screen":
			Show();
			return true;
		case "quit":
			return false;
		default:
			throw new Exception("unknown command: " + line);
		}
		Engine.Run(0.1f);
		return true;
	}

	static string PathOf(GameObject g)
	{
		string s = g.name;
		for (Transform p = g.transform.parent; p != null; p = p.parent) s = p.name + "/" + s;
		return s;
	}

	static GameObject Find(string path)
	{
		GameObject g = Engine.AllObjects().Where(o => PathOf(o) == path).OrderBy(o => o.activeInHierarchy ? 0 : 1).FirstOrDefault();
		if (g == null) throw new Exception("no object " + path);
		return g;
	}

	static string Quote(string s) { return "\"" + new string((s ?? "").Replace("\n", "\\n").Where(ch => ch >= ' ').ToArray()) + "\""; }

	static void Show()
	{
		Console.WriteLine("== screen: " + Application.loadedLevelName);
		var popups = new List<string>();
		var tree = new Stack<GameObject>(Engine.AllObjects().Where(o => o.transform.parent == null).Reverse());
		while (tree.Count > 0) {
			GameObject g = tree.Pop();
			if (!g.activeInHierarchy) continue;
			for (int i = g.transform.childCount - 1; i >= 0; i--) tree.Push(g.transform.GetChild(i).gameObject);
			TextMesh tm = g.GetComponent<TextMesh>();
			Console.WriteLine(PathOf(g) + (tm != null ? "  " + Quote(tm.text) : ""));
			SpritePopup sp = g.GetComponent<SpritePopup>();
			if (sp != null && sp.enabled) popups.Add("[popup] " + PathOf(g) + (sp.Visible ? " open" : ""));
		}
		popups.ForEach(Console.WriteLine);
		Console.WriteLine("-- gui");
		int n = 0;
		foreach (GUIRecord.Item i in GUIRecord.Last) {
			Rect r = i.rect;
			string at = string.Format(CultureInfo.InvariantCulture, " ({0:0},{1:0},{2:0},{3:0})", r.x, r.y, r.width, r.height);
			if (i.Kind == "button") Console.WriteLine("[" + n++ + "] button " + Quote(i.text) + at);
			else Console.WriteLine(i.Kind + " " + Quote(i.texture ?? i.text) + at);
		}
		Console.WriteLine("==");
	}
}
