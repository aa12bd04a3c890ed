// Stand-in for the classic INI-file parser IniParser (plain: reads and writes [SECTION] and key=value lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class IniParser {
	string path;
	// Section names are kept upper-case; key names are matched ignoring case.
	OrderedDictionary<string, OrderedDictionary<string, string>> sections = new OrderedDictionary<string, OrderedDictionary<string, string>>();

	public IniParser (string iniPath) {
		path = iniPath;
		if (!File.Exists(path)) return;
		OrderedDictionary<string, string> section = null;
		foreach (string raw in File.ReadAllLines(path)) {
			string line = raw.Trim();
			if (line.Length == 0 || line[0] == ';') continue;
			if (line[0] == '[' && line[line.Length - 1] == ']') {
				section = Section(line.Substring(1, line.Length - 2).Trim());
				continue;
			}
			int eq = raw.IndexOf('=');
			if (section == null || eq < 0) continue;
			section[raw.Substring(0, eq).Trim()] = raw.Substring(eq + 1);
		}
	}

	OrderedDictionary<string, string> Section (string name) {
		name = name.ToUpperInvariant();
		OrderedDictionary<string, string> section;
		if (!sections.TryGetValue(name, out section)) {
			section = new OrderedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			sections.Add(name, section);
		}
		return section;
	}

	public string[] GetSections () {
		return new List<string>(sections.Keys).ToArray();
	}

	public string GetSetting (string sectionName, string settingName) {
		OrderedDictionary<string, string> section;
		string value;
		if (sections.TryGetValue(sectionName.ToUpperInvariant(), out section) && section.TryGetValue(settingName, out value)) {
			return value;
		}
		return null;
	}

	public void AddSetting (string sectionName, string settingName, string settingValue) {
		Section(sectionName)[settingName] = settingValue;
	}

	public void SaveSettings () {
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, OrderedDictionary<string, string>> section in sections) {
			sb.Append('[').Append(section.Key).Append("]\n");
			foreach (KeyValuePair<string, string> setting in section.Value) {
				sb.Append(setting.Key).Append('=').Append(setting.Value).Append('\n');
			}
			sb.Append('\n');
		}
		File.WriteAllText(path, sb.ToString());
	}
}
