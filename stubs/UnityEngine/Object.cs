// Stand-in for UnityEngine's Object (plain, written from this project's callers): names, Destroy, Instantiate, null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int next_id;
		internal int id = ++next_id;
		internal bool destroyed;
		string m_name = "";

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.m_name : m_name; }
			set { Component c = this as Component; if (c != null) c.gameObject.m_name = value; else m_name = value; }
		}

		public override string ToString () {
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals (object o) {
			return this == (o as Object) && (o == null || o is Object);
		}

		public override int GetHashCode () {
			return id;
		}

		public static implicit operator bool (Object o) {
			return (object)o != null && !o.destroyed;
		}

		public static bool operator == (Object a, Object b) {
			if ((object)a == null) return (object)b == null || b.destroyed;
			if ((object)b == null) return a.destroyed;
			return (object)a == (object)b;
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public static void Destroy (Object o) {
			if (o) EngineHost.to_destroy.Add(o);
		}

		/// <summary>
		/// Components and GameObjects that are inactive in the hierarchy are included here, since
		/// only the destroyed flag is checked, whereas Unity's FindObjectsOfType skips inactive
		/// objects.
		/// </summary>
		public static T[] FindObjectsOfType<T> () {
			List<T> found = new List<T>();
			foreach (Component c in EngineHost.components)
				if (!c.destroyed && c is T) found.Add((T)(object)c);
			if (typeof(T) == typeof(GameObject))
				foreach (GameObject g in EngineHost.objects)
					if (!g.destroyed) found.Add((T)(object)g);
			return found.ToArray();
		}

		public static Object Instantiate (Object original) {
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return Clone(original, true, position, rotation);
		}

		static Object Clone (Object original, bool place, Vector3 position, Quaternion rotation) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject g = original as GameObject;
			Component c = original as Component;
			if (g == null && c == null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.id = ++next_id;
				return copy;
			}
			if (c != null) g = c.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject root = CloneTree(g, null, map, made);
			root.name = g.name + "(Clone)";
			root.transform.localPosition = place ? position : g.transform.position;
			root.transform.localRotation = place ? rotation : g.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map) {
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				Component to = (Component)pair.Value;
				Behaviour fb = from as Behaviour;
				if (fb != null) ((Behaviour)to).enabled_flag = fb.enabled_flag;
				// Every instance field declared below the engine base classes is copied, private
				// and non-serialized ones too, whereas Unity's Instantiate copies only serialized
				// fields and leaves the others as the new component was constructed.
				foreach (FieldInfo f in CopiedFields(from.GetType()))
					f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
			foreach (Component k in made) EngineHost.Added(k);
			return c != null ? (Object)map[c] : root;
		}

		static GameObject CloneTree (GameObject g, Transform parent, Dictionary<object, object> map, List<Component> made) {
			GameObject n = new GameObject(g.name);
			n.tag = g.tag;
			n.layer = g.layer;
			n.active_self = g.active_self;
			map[g] = n;
			Transform t = n.transform;
			map[g.transform] = t;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = g.transform.localPosition;
			t.localRotation = g.transform.localRotation;
			t.localScale = g.transform.localScale;
			foreach (Component c in g.comps) {
				if (c is Transform || c.destroyed) continue;
				Component k = n.AddRaw(c.GetType());
				map[c] = k;
				made.Add(k);
			}
			foreach (Transform child in g.transform.children.ToArray())
				CloneTree(child.gameObject, t, map, made);
			return n;
		}

		static Dictionary<Type, List<FieldInfo>> field_cache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> CopiedFields (Type type) {
			List<FieldInfo> list;
			if (field_cache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					list.Add(f);
			field_cache[type] = list;
			return list;
		}

		static object CopyValue (object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Array a = v as Array;
			if (a != null) {
				Array copy = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) list.Add(CopyValue(o, map));
				return list;
			}
			// Any other reference, such as an instance of a plain serializable class, is shared
			// between the original and the clone here, whereas Unity's serialization gives the
			// clone its own copy.
			return v;
		}
	}
}
