// Stand-in for UnityEngine's Time, Input, Application, PlayerPrefs, Debug and Resources (plain, written from this project's callers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Time {
		internal static int frame;
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedDeltaTime = 1f / 30;
		public static float maximumDeltaTime = 1f / 3;

		internal static void Advance () {
			frame++;
			deltaTime = Math.Min((1f / 30) * timeScale, maximumDeltaTime);
			// smoothed as the engine does, so a paused frame never divides by a zero smoothDeltaTime
			smoothDeltaTime = frame == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void Reset () {
			frame = 0;
			timeScale = 1;
			deltaTime = 0;
			smoothDeltaTime = 0;
			fixedDeltaTime = 1f / 30;
			maximumDeltaTime = 1f / 3;
			time = 0;
			timeSinceLevelLoad = 0;
		}
	}

	public static class Input {
		public static Vector3 acceleration {
			get { return EngineHost.acceleration; }
		}

		public static float GetAxis (string axisName) {
			float v;
			return EngineHost.axes.TryGetValue(axisName, out v) ? v : 0;
		}

		public static float GetAxisRaw (string axisName) {
			return GetAxis(axisName);
		}

		public static bool GetButtonDown (string buttonName) {
			return EngineHost.buttons_down.Contains(buttonName);
		}

		public static string[] GetJoystickNames () {
			return (string[])EngineHost.joystickNames.Clone();
		}
	}

	public static class Application {
		public delegate void LogCallback (string condition, string stackTrace, LogType type);

		internal static LogCallback log_callback;
		internal static string data_path = Path.Combine(Path.GetTempPath(), "engine-persistent-data");
		public static int targetFrameRate = -1;

		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(data_path);
				return data_path;
			}
		}

		public static int loadedLevel {
			get { return 0; }
		}

		public static void RegisterLogCallback (LogCallback handler) {
			log_callback = handler;
		}

		public static void OpenURL (string url) {
			Debug.Log("OpenURL: " + url);
		}

		public static void LoadLevel (int index) {
			EngineHost.load_level = true;
		}
	}

	public enum LogType {
		Error, Log, Exception
	}

	public static class Debug {
		static bool in_callback;

		public static void Log (object message) {
			Write(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Log);
		}

		public static void LogError (object message) {
			Write(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Error);
		}

		public static void LogException (Exception exception) {
			LogException(exception, null);
		}

		public static void LogException (Exception exception, Object context) {
			Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write (string condition, string stackTrace, LogType type) {
			Console.Error.WriteLine(type == LogType.Log ? condition : type + ": " + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
			Application.LogCallback cb = Application.log_callback;
			if (cb == null || in_callback) return;
			in_callback = true;
			try {
				cb(condition, stackTrace, type);
			} catch (Exception e) {
				Console.Error.WriteLine("Exception in log callback: " + e);
			} finally {
				in_callback = false;
			}
		}
	}

	// Kept in memory; Save() writes persistentDataPath/playerprefs.txt, one "type key value" line per key, escaped.
	public static class PlayerPrefs {
		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();

		static string FileName {
			get { return Path.Combine(Application.data_path, "playerprefs.txt"); }
		}

		public static bool HasKey (string key) {
			return prefs.ContainsKey(key);
		}

		public static string GetString (string key) {
			object v;
			return prefs.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static float GetFloat (string key) {
			object v;
			return prefs.TryGetValue(key, out v) && v is float ? (float)v : 0;
		}

		public static int GetInt (string key) {
			object v;
			return prefs.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static void SetString (string key, string value) {
			prefs[key] = value ?? "";
		}

		public static void SetFloat (string key, float value) {
			prefs[key] = value;
		}

		public static void SetInt (string key, int value) {
			prefs[key] = value;
		}

		public static void Save () {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in prefs) {
				string kind = p.Value is string ? "s" : p.Value is float ? "f" : "i";
				string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Application.data_path);
			File.WriteAllText(FileName, sb.ToString());
		}

		internal static void Load () {
			prefs.Clear();
			if (!File.Exists(FileName)) return;
			foreach (string line in File.ReadAllText(FileName).Split('\n')) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "f") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "i") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else prefs[key] = value;
			}
		}

		static string Escape (string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape (string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char e = s[++i];
					sb.Append(e == 't' ? '\t' : e == 'n' ? '\n' : e == 'r' ? '\r' : e);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}

	public static class Resources {
		public static Object Load (string path) {
			GameObject g;
			return EngineHost.prefabs.TryGetValue(path, out g) ? g : null;
		}

		public static void UnloadUnusedAssets () {
		}
	}
}
