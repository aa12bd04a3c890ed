// Stand-in for UnityEngine's GameObject (plain, written from this project's callers).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		internal bool active_self = true;
		internal bool asset;
		Transform t;
		public string tag = "Untagged";
		public int layer;

		public GameObject (string name) {
			this.name = name;
			asset = EngineHost.prefab_mode;
			if (!asset) EngineHost.objects.Add(this);
			t = (Transform)AddRaw(typeof(Transform));
		}

		public Transform transform {
			get { return t; }
		}

		public bool activeSelf {
			get { return active_self; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform p = t; p != null; p = p.parent_t)
					if (!p.gameObject.active_self) return false;
				return true;
			}
		}

		public void SetActive (bool value) {
			if (value == active_self) return;
			bool was = activeInHierarchy;
			active_self = value;
			if (was != activeInHierarchy) EngineHost.ActiveChanged(this, !was);
		}

		internal Component AddRaw (Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (!asset) {
				EngineHost.components.Add(c);
				if (c is MonoBehaviour) EngineHost.behaviours.Add((MonoBehaviour)c);
			}
			return c;
		}

		public Component AddComponent (Type type) {
			Component c = AddRaw(type);
			EngineHost.Added(c);
			return c;
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (string className) {
			Type type = EngineHost.FindType(className);
			if (type == null) {
				Debug.LogError("AddComponent: no component class named " + className);
				return null;
			}
			return AddComponent(type);
		}

		public Component GetComponent (Type type) {
			if (type == null) return null;
			for (int i = 0; i < comps.Count; i++)
				if (type.IsInstanceOfType(comps[i])) return comps[i];
			return null;
		}

		public T GetComponent<T> () {
			for (int i = 0; i < comps.Count; i++)
				if (comps[i] is T) return (T)(object)comps[i];
			return default(T);
		}

		public Component GetComponent (string type) {
			return GetComponent(EngineHost.FindType(type));
		}

		public T[] GetComponentsInChildren<T> () {
			List<T> found = new List<T>();
			Collect(t, found);
			return found.ToArray();
		}

		static void Collect<T> (Transform at, List<T> found) {
			foreach (Component c in at.gameObject.comps)
				if (c is T) found.Add((T)(object)c);
			foreach (Transform child in at.children) Collect(child, found);
		}

		public void SendMessage (string methodName) {
			Deliver(methodName, null);
		}

		public void SendMessage (string methodName, object value) {
			Deliver(methodName, new object[] { value });
		}

		void Deliver (string methodName, object[] args) {
			if (destroyed || !activeInHierarchy) return;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour) EngineHost.Send((MonoBehaviour)c, methodName, args);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>
		/// Only each object's own name is compared here, so a name containing '/' finds nothing
		/// unless some object has exactly that name, whereas Unity treats such a name as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find (string name) {
			foreach (GameObject g in EngineHost.objects)
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null here, and FindGameObjectsWithTag gives an empty
		/// array, whereas Unity throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) {
			foreach (GameObject g in EngineHost.objects)
				if (!g.destroyed && g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in EngineHost.objects)
				if (!g.destroyed && g.tag == tag && g.activeInHierarchy) found.Add(g);
			return found.ToArray();
		}
	}
}
