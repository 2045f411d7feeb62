// Stand-in for UnityEngine.GameObject: components, active state, Find by name or path, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool selfActive = true, keep;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			Attach(transform = new Transform(), false);
		}

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && !destroyed && (transform.p == null || transform.p.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			Engine.ActiveChanged();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return comps.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() where T : Component { return comps.OfType<T>().ToArray(); }

		// By the class name, as Unity's string overload does (a base class name finds a subclass).
		public Component GetComponent(string type)
		{
			foreach (Component c in comps)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type || t.FullName == type) return c;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Adds the [RequireComponent] parts first; Awake runs at once unless a scene is being built or the object is inactive.
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c, true);
			return c;
		}

		internal void Attach(Component c, bool awake)
		{
			c.go = this;
			comps.Add(c);
			if (!(c is MonoBehaviour m)) return;
			Engine.monos.Add(m);
			if (awake && !Engine.building && activeInHierarchy) Engine.Awake(m);
			else Engine.unawoken.Add(m);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, new object[0]); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, new[] { value }); }

		// Active objects only; "a/b/c" matches an object named c whose parent is b whose parent is a ("/a/..." from a root).
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] p = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject g in Engine.AllObjects())
				if (g.activeInHierarchy && Match(g.transform, p, p.Length - 1, rooted)) return g;
			return null;
		}

		static bool Match(Transform t, string[] p, int i, bool rooted)
		{
			return t != null && t.name == p[i] && (i == 0 ? !rooted || t.p == null : Match(t.p, p, i - 1, rooted));
		}

		public static GameObject FindWithTag(string tag)
		{
			return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}
	}
}
