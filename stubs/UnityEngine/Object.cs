// Stand-in for UnityEngine.Object: names, ids, Unity's null semantics (destroyed objects equal null), Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int ids;
		readonly int id = System.Threading.Interlocked.Increment(ref ids);
		string _name = "";
		internal bool destroyed, doomed;

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return id; }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destruction happens at the end of the frame; a GameObject takes its children and components with it.
		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		// Kept objects (and their children) survive Application.LoadLevel; a kept child dies with its parent.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		// A copy of the whole tree at the root; references into the copied tree point to the copies.
		static Object Clone(Object o, Vector3? pos, Quaternion rot)
		{
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			if (g == null) { Object c = (Object)o.MemberwiseClone(); c.name = o.name + "(Clone)"; return c; }
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(g, null, map);
			Transform t = root.transform;
			t.lp = pos ?? g.transform.position;
			t.lr = pos.HasValue ? rot : g.transform.rotation;
			root.name = g.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			Engine.AwakeNew();
			return map[o];
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(g.name) { tag = g.tag, layer = g.layer, selfActive = g.selfActive };
			Transform t = c.transform, s = g.transform;
			t.lp = s.lp; t.lr = s.lr; t.ls = s.ls; t.p = parent;
			if (parent != null) parent.children.Add(t);
			map[g] = c; map[s] = t;
			foreach (Component k in g.comps.ToArray())
			{
				if (k is Transform) continue;
				var n = (Component)Activator.CreateInstance(k.GetType(), true);
				if (n is Behaviour b) b.enabled = ((Behaviour)k).enabled;
				c.Attach(n, false);
				map[k] = n;
			}
			foreach (Transform ch in s.children.ToArray()) CloneTree(ch.gameObject, t, map);
			return c;
		}

		// Unity copies serialized fields: public or [SerializeField] ones of scripts, all of the engine's own parts.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			// Unity leaves out public fields that are readonly or marked [NonSerialized], and
			// values it can't serialize such as dictionaries. This loop copies them all, so a
			// dictionary or other such value ends up shared by reference between the original and
			// the copy.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (t.Namespace == "UnityEngine" || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			if (v is Array a)
			{
				a = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) n.Add(Remap(x, map));
				return n;
			}
			return v;
		}
	}
}
