// Shared by the tests: a start on a fresh data folder, and the screen read as key: value lines.
using System;
using System.Collections.Generic;
using System.IO;

static class Play {
	public static string NewDir () {
		string dir = Path.Combine(Path.GetTempPath(), "farm_tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static Session NewGame () {
		return new Session(NewDir());
	}

	// Runs each command and returns all that they printed.
	public static string Run (Session s, params string[] commands) {
		string printed = "";
		foreach (string c in commands) printed += s.Command(c);
		return printed;
	}

	public static Dictionary<string, string> Screen (Session s) {
		Dictionary<string, string> screen = new Dictionary<string, string>();
		foreach (string line in s.Show().Split('\n')) {
			int colon = line.IndexOf(": ");
			if (colon > 0) screen[line.Substring(0, colon)] = line.Substring(colon + 2);
			else if (line.EndsWith(":")) screen[line.TrimEnd(':')] = "";
		}
		return screen;
	}

	// NAME is in the screen's list KEY ("buttons" or "panels").
	public static bool Shown (Session s, string key, string name) {
		return Array.IndexOf(Screen(s)[key].Split(new string[] { ", " }, StringSplitOptions.None), name) >= 0;
	}

	// The number after WHAT in a screen's field line, e.g. Count(Screen(s)["field1"], "tilled").
	public static int Count (string field, string what) {
		foreach (string part in field.Split(',')) {
			string[] w = part.Trim().Split(' ');
			if (w[0] == what) return int.Parse(w[1]);
		}
		throw new ArgumentException(what);
	}
}
