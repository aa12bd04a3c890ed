// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (plain, written from this project's callers).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject {
			get { return go; }
		}

		public Transform transform {
			get { return go.transform; }
		}

		public T GetComponent<T> () {
			return go.GetComponent<T>();
		}

		public Component GetComponent (string type) {
			return go.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T> () {
			return go.GetComponentsInChildren<T>();
		}

		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }
		public Animation animation { get { return go.GetComponent<Animation>(); } }
	}

	public class Behaviour : Component {
		internal bool enabled_flag = true;
		internal bool enable_sent;

		public bool enabled {
			get { return enabled_flag; }
			set {
				if (value == enabled_flag) return;
				enabled_flag = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || !mb.awoken || destroyed || !go.activeInHierarchy) return;
				if (value && !enable_sent) {
					enable_sent = true;
					EngineHost.Send(mb, "OnEnable", null);
				} else if (!value && enable_sent) {
					enable_sent = false;
					EngineHost.Send(mb, "OnDisable", null);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine) {
			return Coroutines.Start(this, routine);
		}

		public Coroutine StartCoroutine (string methodName) {
			for (Type t = GetType(); t != null; t = t.BaseType) {
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return StartCoroutine((IEnumerator)m.Invoke(this, null));
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public static void print (object message) {
			Debug.Log(message);
		}
	}
}
