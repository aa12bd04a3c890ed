// Stand-in for UnityEngine's Screen, SleepTimeout, QualitySettings and SystemInfo (plain: values the host keeps, read from this machine where easy).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
	public static class Screen {
		static int w = 1280, h = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		/// <summary>
		/// full is ignored here, while Unity also switches full-screen mode.
		/// </summary>
		public static void SetResolution (int width, int height, bool full) {
			w = width;
			h = height;
		}
	}

	// For EngineHost.Reset: a new start gets the device's own screen and settings back.
	internal static class DeviceSettings {
		internal static void Reset () {
			Screen.SetResolution(1280, 720, true);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			QualitySettings.SetQualityLevel(3, true);
			AudioListener.volume = 1f;
			RenderSettings.skybox = null;
		}
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings {
		static int level = 3;
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static int GetQualityLevel () { return level; }
		public static void SetQualityLevel (int index, bool applyExpensiveChanges) {
			level = Mathf.Clamp(index, 0, names.Length - 1);
		}
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.MachineName; } }
		/// <summary>
		/// This value and the 0 below are fixed here, while Unity reports the device's own graphics
		/// card.
		/// </summary>
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string processorType {
			get {
				try {
					foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
						if (line.StartsWith("model name")) return line.Substring(line.IndexOf(':') + 1).Trim();
				} catch (Exception) {
				}
				return RuntimeInformation.ProcessArchitecture.ToString();
			}
		}
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}
