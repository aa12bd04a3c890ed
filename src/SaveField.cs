using UnityEngine;
using System.IO;
using System.Globalization;

/// <summary>
/// Stores the FieldController beside it in field_N.sav (N is field_number, set in the scene): the
/// encoded cells (field_save_data), is_sprayed and texture_map, each as one comma-separated list in
/// row order. Load runs after FieldController.Start, which sizes the arrays.
/// </summary>
public class SaveField : MonoBehaviour {

	public int field_number;
	private IniParser parser;

	public void Save() {
		FieldController fc = GetComponent<FieldController>();
		fc.PrepareForSave();
		File.CreateText(Application.persistentDataPath + "/field_" + field_number + ".sav").Close();
		parser = new IniParser(Application.persistentDataPath + "/field_" + field_number + ".sav");
		parser.AddSetting("field", "field_save_data", Join(fc.field_save_data));
		parser.AddSetting("field", "is_sprayed", Join(fc.is_sprayed));
		parser.AddSetting("field", "texture_map", Join(fc.texture_map));
		parser.SaveSettings();
		parser = null;
	}

	public void Load() {
		FieldController fc = GetComponent<FieldController>();
		parser = new IniParser(Application.persistentDataPath + "/field_" + field_number + ".sav");
		string[] save_data = parser.GetSetting("field", "field_save_data").Split(',');
		string[] sprayed = parser.GetSetting("field", "is_sprayed").Split(',');
		string[] textures = parser.GetSetting("field", "texture_map").Split(',');
		parser = null;

		int n = 0;
		for (int z = 0; z < fc.field_save_data.GetLength(0); z++) {
			for (int x = 0; x < fc.field_save_data.GetLength(1); x++) {
				fc.field_save_data[z, x] = float.Parse(save_data[n], CultureInfo.InvariantCulture);
				fc.is_sprayed[z, x] = bool.Parse(sprayed[n]);
				n++;
			}
		}
		n = 0;
		for (int y = 0; y < fc.texture_map.GetLength(0); y++) {
			for (int x = 0; x < fc.texture_map.GetLength(1); x++) {
				for (int l = 0; l < fc.texture_map.GetLength(2); l++) {
					fc.texture_map[y, x, l] = float.Parse(textures[n++], CultureInfo.InvariantCulture);
				}
			}
		}
		fc.DecodeSave();
	}

	// Every value of the array, in row order, as one comma-separated string
	string Join(System.Array values) {
		string[] list = new string[values.Length];
		int n = 0;
		foreach (object value in values) {
			list[n++] = System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		return string.Join(",", list);
	}
}
