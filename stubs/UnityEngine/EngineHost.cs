// Stand-in for the engine's own loop: what the host (example, tests) drives and no script can call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> to_destroy = new List<Object>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static bool prefab_mode;
		static bool loading;
		static List<Component> load_pending = new List<Component>();
		static Action scene_builder;
		internal static bool load_level;
		static float fixed_time;

		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> pressed = new HashSet<string>();
		internal static HashSet<string> buttons_down = new HashSet<string>();
		public static Vector3 acceleration;
		public static string[] joystickNames = new string[0];
		// The height of the scene's ground, where a driven car's wheels rest.
		public static float groundHeight;

		public static void Reset () {
			DropScene();
			foreach (GameObject g in prefabs.Values) Kill(g);
			prefabs.Clear();
			prefab_mode = false;
			loading = false;
			load_pending.Clear();
			scene_builder = null;
			load_level = false;
			Application.log_callback = null;
			axes.Clear();
			pressed.Clear();
			buttons_down.Clear();
			acceleration = Vector3.zero;
			joystickNames = new string[0];
			Time.Reset();
			DeviceSettings.Reset();
			fixed_time = 0;
			PlayerPrefs.prefs.Clear();
		}

		public static void SetPersistentDataPath (string dir) {
			Application.data_path = dir;
			PlayerPrefs.Load();
		}

		public static void RegisterPrefab (string resourcesPath, GameObject prefab) {
			MakeAsset(prefab.transform);
			objects.RemoveAll(g => g.asset);
			components.RemoveAll(c => c.go.asset);
			behaviours.RemoveAll(c => c.go.asset);
			load_pending.RemoveAll(c => c.go.asset);
			prefabs[resourcesPath] = prefab;
		}

		static void MakeAsset (Transform t) {
			t.gameObject.asset = true;
			foreach (Transform c in t.children) MakeAsset(c);
		}

		public static void BeginPrefab () {
			prefab_mode = true;
		}

		public static void EndPrefab () {
			prefab_mode = false;
		}

		public static void SetSceneBuilder (Action build) {
			scene_builder = build;
		}

		public static void LoadScene () {
			DropScene();
			Time.timeSinceLevelLoad = 0;
			BeginLoad();
			try {
				if (scene_builder != null) scene_builder();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				EndLoad();
			}
		}

		static void BeginLoad () {
			loading = true;
		}

		static void EndLoad () {
			loading = false;
			List<Component> list = new List<Component>(load_pending);
			load_pending.Clear();
			foreach (Component c in list)
				if (!c.destroyed && !c.go.asset && c.go.activeInHierarchy) Wake(c);
		}

		public static void SetAxis (string name, float value) {
			axes[name] = value;
		}

		public static void PressButton (string name) {
			pressed.Add(name);
		}

		public static void Frame () {
			Time.Advance();
			buttons_down = pressed;
			pressed = new HashSet<string>();

			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour b = behaviours[i];
				if (!b.started && b.awoken && Live(b)) {
					b.started = true;
					Send(b, "Start", null);
				}
			}
			fixed_time += Time.deltaTime;
			int steps = 0, max = Math.Max(1, (int)(Time.maximumDeltaTime / Time.fixedDeltaTime));
			while (fixed_time >= Time.fixedDeltaTime * 0.999f) {
				fixed_time -= Time.fixedDeltaTime;
				if (++steps > max) {
					fixed_time = 0;
					break;
				}
				Call("FixedUpdate");
				Physics.Step();
			}
			Call("Update");
			Coroutines.Run(false);
			Call("LateUpdate");
			// Each OnRenderImage here gets two new empty RenderTextures, unlike Unity, where the
			// source holds the camera's rendered image and the effect writes into the destination.
			RenderImages();
			Coroutines.Run(true);

			List<Object> dead = to_destroy;
			to_destroy = new List<Object>();
			foreach (Object o in dead) DestroyNow(o);
			if (dead.Count > 0) {
				objects.RemoveAll(g => g.destroyed);
				components.RemoveAll(c => c.destroyed);
				behaviours.RemoveAll(c => c.destroyed);
			}
			if (load_level) {
				load_level = false;
				LoadScene();
			}
		}

		static void Call (string message) {
			int n = behaviours.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour b = behaviours[i];
				if (b.started && Live(b)) Send(b, message, null);
			}
		}

		static bool Live (MonoBehaviour b) {
			return !b.destroyed && b.enabled_flag && b.go.activeInHierarchy;
		}

		static void RenderImages () {
			int n = components.Count;
			for (int i = 0; i < n; i++) {
				Camera cam = components[i] as Camera;
				if (cam == null || cam.destroyed || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
				foreach (Component c in cam.gameObject.comps.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.started && Live(b)) Send(b, "OnRenderImage", new object[] { new RenderTexture(), new RenderTexture() });
				}
			}
		}

		// A component was added (or cloned) on an object: it wakes now, at the end of the load, or on first activation.
		internal static void Added (Component c) {
			if (c.go.asset) return;
			if (loading) load_pending.Add(c);
			else if (c.go.activeInHierarchy) Wake(c);
		}

		static void Wake (Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Send(b, "Awake", null);
			if (b.enabled_flag && !b.destroyed && b.go.activeInHierarchy && !b.enable_sent) {
				b.enable_sent = true;
				Send(b, "OnEnable", null);
			}
		}

		// g's activeInHierarchy just changed: wake or enable / disable what is under it.
		internal static void ActiveChanged (GameObject g, bool now_active) {
			if (g.asset || loading) return;
			foreach (Component c in g.comps.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (now_active) {
					if (!b.awoken) Wake(b);
					else if (b.enabled_flag && !b.enable_sent) {
						b.enable_sent = true;
						Send(b, "OnEnable", null);
					}
				} else if (b.enable_sent) {
					b.enable_sent = false;
					Send(b, "OnDisable", null);
				}
			}
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.active_self) ActiveChanged(child.gameObject, now_active);
		}

		/// <summary>
		/// No OnDestroy is sent here, unlike Unity, which calls OnDestroy on each destroyed script
		/// that had been awoken.
		/// </summary>
		static void DestroyNow (Object o) {
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null) {
				if (g.activeInHierarchy) ActiveChanged(g, false);
				Transform p = g.transform.parent_t;
				if (p != null) p.children.Remove(g.transform);
				Kill(g);
			} else if (c != null) {
				if (c is Transform) return;
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.enable_sent) {
					b.enable_sent = false;
					Send(b, "OnDisable", null);
				}
				c.destroyed = true;
				c.go.comps.Remove(c);
			} else {
				o.destroyed = true;
			}
		}

		static void Kill (GameObject g) {
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
			foreach (Transform t in g.transform.children) Kill(t.gameObject);
		}

		/// <summary>
		/// Objects here are only flagged as destroyed, with no OnDisable or OnDestroy, unlike
		/// Unity, which sends both to the scripts of a scene that is unloaded.
		/// </summary>
		static void DropScene () {
			foreach (GameObject g in objects) g.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			objects.Clear();
			components.Clear();
			behaviours.Clear();
			to_destroy.Clear();
			load_pending.Clear();
			Coroutines.all.Clear();
			Physics.pairs.Clear();
		}

		// Messages: found by name on the type and its base types, any access; cached per type.
		class Message {
			public MethodInfo method;
			public bool bare;
		}

		static Dictionary<Type, Dictionary<string, Message>> messages = new Dictionary<Type, Dictionary<string, Message>>();

		static Message FindMessage (Type type, string name, int argc) {
			Dictionary<string, Message> byName;
			if (!messages.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, Message>();
				messages[type] = byName;
			}
			string key = argc == 0 ? name : name + "/" + argc;
			Message msg;
			if (byName.TryGetValue(key, out msg)) return msg;
			MethodInfo m = null;
			for (int want = argc; m == null && want >= 0; want = want == 1 ? 0 : -1)
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length == want) { m = mi; break; }
			msg = m == null ? null : new Message { method = m, bare = m.GetParameters().Length == 0 };
			byName[key] = msg;
			return msg;
		}

		internal static void Send (MonoBehaviour b, string name, object[] args) {
			Message msg = FindMessage(b.GetType(), name, args == null ? 0 : args.Length);
			if (msg == null) return;
			try {
				msg.method.Invoke(b, msg.bare ? null : args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e, b);
			} catch (Exception e) {
				Debug.LogException(e, b);
			}
		}

		// Component classes by simple name, in every loaded assembly.
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static Type FindType (string name) {
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] all;
				try {
					all = a.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					all = e.Types;
				}
				foreach (Type t in all)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) {
						types[name] = t;
						return t;
					}
			}
			return null;
		}
	}
}
