// Stand-in for the Unity player loop: the host's API (scene hook, frames, pause, quit, log) and the message dispatch behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Host: builds the named scene's objects; Application.LoadLevel calls it.
		public static Action<string> SceneBuilder;
		public static List<string> SceneNames = new List<string>();
		public static Action<string> Log = Console.WriteLine;
		// Told of each link that Application.OpenURL opens.
		public static Action<string> URLOpened;
		// Seconds per frame when above 0; otherwise the real time elapsed.
		public static float FixedDelta;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static string dataDir = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> monos = new List<MonoBehaviour>(), unawoken = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static bool building;
		static bool awaking, inFrame, loading;
		internal static string pendingLevel;
		internal static int frame;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double lastReal;

		internal class Pending { internal MonoBehaviour owner; internal string name; internal float time; internal int frame; }

		// Forgets every object and pending call; the data folder holds PlayerPrefs and the device id.
		public static void Reset(string dataPath)
		{
			foreach (GameObject g in objects) Kill(g);
			objects.Clear(); monos.Clear(); unawoken.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
			pendingLevel = null;
			building = awaking = inFrame = loading = false;
			Application.loadedLevelName = "";
			Application.loadedLevel = 0;
			dataDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dataPath));
			Directory.CreateDirectory(dataDir);
			PlayerPrefs.Reload();
			Time.time = Time.deltaTime = 0;
			frame = 0;
			lastReal = clock.Elapsed.TotalSeconds;
		}

		public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

		public static void Frame()
		{
			double now = clock.Elapsed.TotalSeconds;
			// Real frame times are clamped to between 0.001 and 0.1 seconds here. Unity lets a
			// frame's deltaTime grow up to Time.maximumDeltaTime, which is a third of a second by
			// default.
			Time.deltaTime = FixedDelta > 0 ? FixedDelta : (float)Math.Clamp(now - lastReal, 0.001, 0.1);
			Time.time += Time.deltaTime;
			lastReal = now;
			frame++;
			inFrame = true;
			try
			{
				foreach (MonoBehaviour b in monos.ToArray())
					if (b.awoken && !b.started && Live(b)) { b.started = true; Call(b, "Start"); }
				// FixedUpdate runs exactly once per frame here, just before Update. Unity instead
				// runs it zero or more times per frame on its own fixed timestep.
				Each("FixedUpdate", true);
				Each("Update", true);
				foreach (Pending i in invokes.ToArray())
					if (i.owner.destroyed) invokes.Remove(i);
					else if (i.frame < frame && Time.time >= i.time && i.owner.gameObject.activeInHierarchy && invokes.Remove(i) && !Call(i.owner, i.name))
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				Resume(false);
				GUIRecord.BeginPass();
				Each("OnGUI", true);
				GUIRecord.EndPass();
				Resume(true);
				Flush();
			}
			finally { inFrame = false; }
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
			Input.EndFrame();
		}

		// Frames until that much time has passed: real time, or with frames of a fixed length the game's time.
		public static void Run(float seconds)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			float end = Time.time + seconds;
			do { Frame(); System.Threading.Thread.Sleep(15); } while (FixedDelta > 0 ? Time.time < end : sw.Elapsed.TotalSeconds < seconds);
		}

		public static void Pause(bool paused)
		{
			Each("OnApplicationPause", false, paused);
			Each("OnApplicationFocus", false, !paused);
		}

		public static void Quit() { Each("OnApplicationQuit", false); }

		// Inside a frame (or a load) the level changes at the end of the frame, as in Unity.
		internal static void LoadLevel(string name)
		{
			if (inFrame || loading) pendingLevel = name;
			else Load(name);
		}

		static void Load(string name)
		{
			loading = true;
			try
			{
				Flush();
				foreach (GameObject g in objects.ToArray())
					if (g.transform.p == null && !g.keep) Kill(g);
				Sweep();
				// As in Unity, the first scene that the player loads gets no OnLevelWasLoaded.
				bool first = Application.loadedLevelName == "";
				Application.loadedLevelName = name;
				Application.loadedLevel = Math.Max(0, SceneNames.IndexOf(name));
				building = true;
				try { SceneBuilder?.Invoke(name); }
				catch (Exception e) { Report(e); }
				finally { building = false; }
				AwakeNew();
				if (!first) Each("OnLevelWasLoaded", false, Application.loadedLevel);
				Flush();
			}
			finally { loading = false; }
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && !b.doomed && b.enabled && b.go.activeInHierarchy; }

		static void Each(string message, bool startedOnly, params object[] args)
		{
			foreach (MonoBehaviour b in monos.ToArray())
				if ((b.started || !startedOnly) && Live(b)) Call(b, message, args);
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
		}

		// Awake for the behaviours whose objects are now active (in the order they were added).
		internal static void AwakeNew()
		{
			if (building || awaking) return;
			awaking = true;
			try
			{
				for (int i = 0; i < unawoken.Count; i++)
				{
					MonoBehaviour b = unawoken[i];
					if (!b.destroyed && !b.go.activeInHierarchy) continue;
					unawoken.RemoveAt(i);
					i = -1;
					if (!b.destroyed) Awake(b);
				}
			}
			finally { awaking = false; }
		}

		// Deactivation stops the coroutines of the objects it hides; activation wakes the ones not yet awake.
		internal static void ActiveChanged()
		{
			foreach (Coroutine c in coroutines)
				if (!c.owner.go.activeInHierarchy) c.done = true;
			AwakeNew();
		}

		internal static void Destroy(Object o, bool now)
		{
			// Destroying a Transform is ignored silently here. Unity refuses it too, but logs an
			// error saying so.
			if (o == null || o is Transform) return;
			if (now) { Kill(o); Sweep(); return; }
			Doom(o);
			doomed.Add(o);
		}

		static void Doom(Object o)
		{
			o.doomed = true;
			if (!(o is GameObject g)) return;
			foreach (Component c in g.comps) c.doomed = true;
			foreach (Transform t in g.transform.children) Doom(t.go);
		}

		static void Kill(Object o)
		{
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform.children.ToArray()) Kill(t.go);
				foreach (Component c in g.comps) c.destroyed = true;
				g.transform.p?.children.Remove(g.transform);
			}
			else if (o is Component c) c.go?.comps.Remove(c);
		}

		static void Flush()
		{
			foreach (Object o in doomed.ToArray()) Kill(o);
			doomed.Clear();
			Sweep();
		}

		static void Sweep()
		{
			objects.RemoveAll(g => g.destroyed);
			monos.RemoveAll(b => b.destroyed);
			unawoken.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		// Runs a coroutine to its next yield; a yielded IEnumerator runs inside it.
		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator e = c.stack.Peek();
				try
				{
					if (!e.MoveNext()) { c.stack.Pop(); c.done |= c.stack.Count == 0; continue; }
				}
				catch (Exception x) { Report(x); c.done = true; return; }
				if (e.Current is IEnumerator n) { c.stack.Push(n); continue; }
				c.wait = e.Current;
				c.frame = frame;
				if (c.wait is WaitForSeconds s) c.until = Time.time + s.seconds;
				return;
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				object w = c.wait;
				if (w is WaitForEndOfFrame ? endOfFrame : !endOfFrame && c.frame < frame
					&& (w is WaitForSeconds ? Time.time >= c.until : w is WWW www ? www.isDone : !(w is Coroutine k) || k.done))
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void SendMessage(GameObject g, string name, object[] args)
		{
			bool found = false;
			if (g.activeInHierarchy)
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) found |= Call(b, name, args);
			if (!found) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// The most-derived method of that name, public or not; one taking the arguments given is preferred.
		internal static MethodInfo Method(Type type, string name, int argc)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name, argc), out MethodInfo m)) return m;
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.Where(x => x.Name == name && !x.ContainsGenericParameters && x.GetParameters().Length <= Math.Max(argc, 1))
						.OrderBy(x => Math.Abs(x.GetParameters().Length - argc)).FirstOrDefault();
				return methods[(type, name, argc)] = m;
			}
		}

		internal static bool Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null) return false;
			try
			{
				m.Invoke(b, m.GetParameters().Select((p, i) => Arg(i < args.Length ? args[i] : null, p.ParameterType)).ToArray());
			}
			catch (Exception e) { Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
			return true;
		}

		static object Arg(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			return t.IsInstanceOfType(v) ? v : Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// An exception from game code is logged here as one line: its type, its message and the
		/// method that threw. Unity's console also shows the stack trace. In both, the loop carries
		/// on.
		/// </summary>
		static void Report(Exception e)
		{
			MethodBase at = e.TargetSite;
			Log?.Invoke("Exception: " + e.GetType().FullName + ": " + e.Message + (at != null ? " (" + at.DeclaringType?.Name + "." + at.Name + ")" : ""));
		}
	}
}
