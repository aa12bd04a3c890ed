/*
 * Writes the herd of the LivestockController on the same object into one [animals] section and
 * reads it back. Each kind's count is followed by one key per animal, numbered from 0 (cow_0,
 * sheep_0, pig_0), and then the growth and feed figures. Load rebuilds each list from its saved
 * count, so each animal returns as a new object that carries only its weight. All floats pass
 * through AddFloat and GetFloat, which fix the culture and format so a file saved under one locale
 * reads back under another.
 */
using UnityEngine;
using System.IO;
using System.Globalization;

/// <summary>
/// Stores the LivestockController beside it in animals.sav: each animal's weight, the growth figures
/// and the feed supplies.
/// </summary>
public class SaveAnimals : MonoBehaviour {

	/// <summary>
	/// Set only while Save or Load runs, so AddFloat and GetFloat work only between the parser's
	/// construction and its reset to null.
	/// </summary>
	private IniParser parser;

	public void Save() {
		LivestockController lsc = GetComponent<LivestockController>();
		// A fresh file each time, so no weight of an animal that is gone is left behind
		File.CreateText(Application.persistentDataPath + "/animals.sav").Close();
		parser = new IniParser(Application.persistentDataPath + "/animals.sav");

		parser.AddSetting("animals", "cows", lsc.cows.Count.ToString());
		for (int i = 0; i < lsc.cows.Count; i++) AddFloat("cow_" + i, lsc.cows[i].weight);
		parser.AddSetting("animals", "sheep", lsc.sheep.Count.ToString());
		for (int i = 0; i < lsc.sheep.Count; i++) AddFloat("sheep_" + i, lsc.sheep[i].weight);
		parser.AddSetting("animals", "pigs", lsc.pigs.Count.ToString());
		for (int i = 0; i < lsc.pigs.Count; i++) AddFloat("pig_" + i, lsc.pigs[i].weight);

		AddFloat("cow_growth", lsc.cow_growth);
		AddFloat("sheep_growth", lsc.sheep_growth);
		AddFloat("pig_growth", lsc.pig_growth);
		AddFloat("feed_supply_cows", lsc.feed_supply_cows);
		AddFloat("feed_supply_sheep", lsc.feed_supply_sheep);
		AddFloat("feed_supply_pigs", lsc.feed_supply_pigs);

		parser.SaveSettings();
		parser = null;
	}

	public void Load() {
		LivestockController lsc = GetComponent<LivestockController>();
		parser = new IniParser(Application.persistentDataPath + "/animals.sav");

		// Clearing first keeps a second Load from adding the saved herd on top of the one already
		// present.
		lsc.cows.Clear();
		for (int i = 0; i < int.Parse(parser.GetSetting("animals", "cows")); i++) {
			lsc.cows.Add(new LivestockController.Cow());
			lsc.cows[i].weight = GetFloat("cow_" + i);
		}
		lsc.sheep.Clear();
		for (int i = 0; i < int.Parse(parser.GetSetting("animals", "sheep")); i++) {
			lsc.sheep.Add(new LivestockController.Sheep());
			lsc.sheep[i].weight = GetFloat("sheep_" + i);
		}
		lsc.pigs.Clear();
		for (int i = 0; i < int.Parse(parser.GetSetting("animals", "pigs")); i++) {
			lsc.pigs.Add(new LivestockController.Pig());
			lsc.pigs[i].weight = GetFloat("pig_" + i);
		}

		lsc.cow_growth = GetFloat("cow_growth");
		lsc.sheep_growth = GetFloat("sheep_growth");
		lsc.pig_growth = GetFloat("pig_growth");
		lsc.feed_supply_cows = GetFloat("feed_supply_cows");
		lsc.feed_supply_sheep = GetFloat("feed_supply_sheep");
		lsc.feed_supply_pigs = GetFloat("feed_supply_pigs");
		parser = null;

		// Show the models for the loaded herds
		lsc.AnimalEnabler(1);
		lsc.AnimalEnabler(2);
		lsc.AnimalEnabler(3);
	}

	void AddFloat(string key, float value) {
		// "R" writes enough digits for float.Parse to give back the identical value; 0.1f, for
		// example, is written as 0.1 and read back as the same float.
		parser.AddSetting("animals", key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	float GetFloat(string key) {
		return float.Parse(parser.GetSetting("animals", key), CultureInfo.InvariantCulture);
	}
}
