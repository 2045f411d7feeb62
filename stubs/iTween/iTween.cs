// Stand-in for the iTween asset: the tweens src starts (move, scale, rotate, value), each a component that advances every frame and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, linear, easeInBack, easeOutBack }

	string type;
	Dictionary<string, object> args;
	float time, delay, run;
	EaseType ease;
	bool started;
	Vector3 from, to, done;
	object vfrom, vto;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h.Add(args[i], args[i + 1]);
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void MoveFrom(GameObject target, Hashtable args) { From(target, "move", "position", args); }
	public static void ScaleFrom(GameObject target, Hashtable args) { From(target, "scale", "scale", args); }

	// Jumps to the given values at once, then tweens back to where the object was.
	static void From(GameObject target, string type, string key, Hashtable args)
	{
		Transform t = target.transform;
		Dictionary<string, object> a = Clean(args);
		Vector3 cur = type == "move" ? t.position : t.localScale;
		Vector3 from = Target(a, key, cur);
		if (type == "move") t.position = from; else t.localScale = from;
		a[key] = cur;
		Add(target, type, a);
	}

	static void Launch(GameObject target, string type, Hashtable args) { Add(target, type, Clean(args)); }

	static void Add(GameObject target, string type, Dictionary<string, object> a)
	{
		iTween tw = target.AddComponent<iTween>();
		tw.type = type;
		tw.args = a;
		tw.time = F(a, "time", 1);
		tw.delay = F(a, "delay", 0);
		// Only an EaseType value works here. iTween also accepts the ease's name as a string,
		// which this cast rejects with an exception.
		tw.ease = a.ContainsKey("easetype") ? (EaseType)a["easetype"] : EaseType.easeOutExpo;
	}

	static Dictionary<string, object> Clean(Hashtable args)
	{
		Dictionary<string, object> a = new Dictionary<string, object>();
		foreach (DictionaryEntry e in args)
			a[((string)e.Key).ToLowerInvariant()] = e.Value is int || e.Value is double ? Convert.ToSingle(e.Value) : e.Value;
		return a;
	}

	static float F(Dictionary<string, object> a, string key, float def)
	{
		object o;
		return a.TryGetValue(key, out o) ? (float)o : def;
	}

	static Vector3 Target(Dictionary<string, object> a, string key, Vector3 cur)
	{
		object o;
		if (a.TryGetValue(key, out o))
			return (Vector3)o;
		return new Vector3(F(a, "x", cur.x), F(a, "y", cur.y), F(a, "z", cur.z));
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float e)
	{
		return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
	}

	static float Ease(EaseType ease, float t)
	{
		const float s = 1.70158f;
		switch (ease) {
		case EaseType.linear: return t;
		case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
		case EaseType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
		default: return 1 - Mathf.Pow(2, -10 * t);
		}
	}

	void Begin()
	{
		started = true;
		if (type != "value")
			foreach (iTween other in gameObject.GetComponents<iTween>())
				if (other != this && other.started && other.type == type) {
					other.enabled = false;
					Destroy(other);
				}
		switch (type) {
		// Always tweens the world position in a single run. iTween's islocal, speed and looptype
		// arguments are not read here.
		case "move": from = transform.position; to = Target(args, "position", from); break;
		case "scale": from = transform.localScale; to = Target(args, "scale", from); break;
		case "rotate": from = done = Vector3.zero; to = new Vector3(F(args, "x", 0) * 360, F(args, "y", 0) * 360, F(args, "z", 0) * 360); break;
		default: vfrom = args["from"]; vto = args["to"]; break;
		}
	}

	void Update()
	{
		if (!started) {
			delay -= Time.deltaTime;
			if (delay > 0)
				return;
			Begin();
		}
		run += Time.deltaTime;
		float p = time > 0 ? Mathf.Min(1, run / time) : 1;
		float e = p >= 1 ? 1 : Ease(ease, p);
		object value = null;
		switch (type) {
		case "move": transform.position = Lerp(from, to, e); break;
		case "scale": transform.localScale = Lerp(from, to, e); break;
		case "rotate":
			Vector3 now = Lerp(from, to, e);
			transform.Rotate(new Vector3(now.x - done.x, now.y - done.y, now.z - done.z));
			done = now;
			break;
		default:
			if (vfrom is Rect) {
				Rect a = (Rect)vfrom, b = (Rect)vto;
				value = new Rect(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.width + (b.width - a.width) * e, a.height + (b.height - a.height) * e);
			} else
				value = (float)vfrom + ((float)vto - (float)vfrom) * e;
			break;
		}
		Call("onupdate", value);
		if (p >= 1) {
			enabled = false;
			Destroy(this);
			Call("oncomplete", null);
		}
	}

	/// <summary>
	/// oncompleteparams and onupdateparams are not read, so a move, scale or rotate tween sends its
	/// messages with no argument, where iTween passes those values.
	/// </summary>
	void Call(string key, object value)
	{
		object name, target;
		if (!args.TryGetValue(key, out name) || (string)name == "")
			return;
		GameObject go = args.TryGetValue(key + "target", out target) ? (GameObject)target : gameObject;
		if (value == null)
			go.SendMessage((string)name);
		else
			go.SendMessage((string)name, value);
	}
}
