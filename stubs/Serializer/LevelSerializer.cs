// Stand-in for the level serializer's LevelSerializer (plain: saves the machines' name, tag and position, kept in PlayerPrefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class SaveEntry {
	public string Name;
	public string Data;
}

// The saved games by player name; a missing name gives a new empty list.
public class SavedGameLookup {
	Dictionary<string, List<SaveEntry>> games = new Dictionary<string, List<SaveEntry>>();

	public List<SaveEntry> this[string name] {
		get {
			List<SaveEntry> list;
			if (!games.TryGetValue(name, out list)) {
				list = new List<SaveEntry>();
				games[name] = list;
			}
			return list;
		}
	}

	public void Clear () {
		games.Clear();
		LevelSerializer.Store();
	}

	// One line of text: player,name,data;... with each part escaped.
	internal string Write () {
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, List<SaveEntry>> game in games) {
			foreach (SaveEntry e in game.Value) {
				if (sb.Length > 0) sb.Append(';');
				sb.Append(Uri.EscapeDataString(game.Key)).Append(',');
				sb.Append(Uri.EscapeDataString(e.Name ?? "")).Append(',');
				sb.Append(Uri.EscapeDataString(e.Data ?? ""));
			}
		}
		return sb.ToString();
	}

	internal static SavedGameLookup Read (string text) {
		SavedGameLookup lookup = new SavedGameLookup();
		foreach (string record in text.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries)) {
			string[] parts = record.Split(',');
			if (parts.Length != 3) continue;
			SaveEntry e = new SaveEntry();
			e.Name = Uri.UnescapeDataString(parts[1]);
			e.Data = Uri.UnescapeDataString(parts[2]);
			lookup[Uri.UnescapeDataString(parts[0])].Add(e);
		}
		return lookup;
	}
}

public static class LevelSerializer {
	const string Key = "__level_serializer";
	static readonly string[] Tags = {"Vehicle", "Implement", "hay_wagon"};

	public static string PlayerName = "Player";
	public static bool IsDeserializing { get; private set; }

	static SavedGameLookup saved;
	static string savedText;

	// Read again whenever PlayerPrefs hold something else (a new start reloads them).
	public static SavedGameLookup SavedGames {
		get {
			string text = PlayerPrefs.GetString(Key);
			if (saved == null || text != savedText) {
				saved = SavedGameLookup.Read(text);
				savedText = text;
			}
			return saved;
		}
	}

	internal static void Store () {
		savedText = saved.Write();
		PlayerPrefs.SetString(Key, savedText);
	}

	public static void SaveGame (string name) {
		StringBuilder sb = new StringBuilder();
		foreach (string tag in Tags) {
			foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
				Vector3 p = go.transform.position;
				sb.Append(go.name).Append('|').Append(tag).Append('|').Append(FloatText(p.x)).Append('|').Append(FloatText(p.y)).Append('|').Append(FloatText(p.z)).Append('\n');
			}
		}
		SaveEntry e = new SaveEntry();
		e.Name = name;
		e.Data = sb.ToString();
		SavedGames[PlayerName].Insert(0, e);
		Store();
		PlayerPrefs.Save();
	}

	public static void LoadNow (string data, bool dontDeleteExisting, bool showLoadingGUI) {
		if (!dontDeleteExisting) {
			foreach (string tag in Tags) {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
					UnityEngine.Object.Destroy(go);
				}
			}
		}
		IsDeserializing = true;
		List<GameObject> made = new List<GameObject>();
		foreach (string line in data.Split('\n')) {
			string[] parts = line.Split('|');
			if (parts.Length != 5) continue;
			// Each line gives a bare GameObject with only its name, tag and position, unlike the
			// level serializer, which rebuilds the saved object together with its components and
			// their fields.
			GameObject go = new GameObject(parts[0]);
			go.tag = parts[1];
			go.transform.position = new Vector3(ParseFloat(parts[2]), ParseFloat(parts[3]), ParseFloat(parts[4]));
			made.Add(go);
		}
		IsDeserializing = false;
		foreach (GameObject go in made) {
			foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>()) {
				Deserialized(c);
			}
		}
	}

	static void Deserialized (MonoBehaviour c) {
		for (Type t = c.GetType(); t != null; t = t.BaseType) {
			MethodInfo m = t.GetMethod("OnDeserialized", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			try {
				m.Invoke(c, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException, c);
			}
			return;
		}
	}

	static string FloatText (float v) {
		return v.ToString("R", CultureInfo.InvariantCulture);
	}

	static float ParseFloat (string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
