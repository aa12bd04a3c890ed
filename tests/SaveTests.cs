// New game, continue, save and autosave, reset vehicles, old-save conversion, in-app purchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveTests {
	/// <summary>
	/// The seven machines a new game starts with, named as their GameObjects appear in
	/// active_vehicles and active_implements.
	/// </summary>
	static readonly string[] StartMachines = { "F250", "CASEIH956XL", "JDT670", "IH400", "grain_wagon", "IH_cultivator_small", "JD_corn_header" };

	static List<GameObject> Machines (Session s) {
		List<GameObject> all = new List<GameObject>(s.LCS.active_vehicles);
		all.AddRange(s.LCS.active_implements);
		return all;
	}

	/// <summary>
	/// The ordinal sort makes the list comparable with Sorted(StartMachines) whatever the spawn
	/// order; duplicates are kept, so an extra machine would make the lists differ.
	/// </summary>
	static List<string> Names (Session s) {
		List<string> names = Machines(s).ConvertAll(m => m.name);
		names.Sort(StringComparer.Ordinal);
		return names;
	}

	static List<string> Sorted (params string[] names) {
		List<string> list = new List<string>(names);
		list.Sort(StringComparer.Ordinal);
		return list;
	}

	[Fact]
	public void NewGame_PutsTheSevenStartMachinesInTheLot_With15kAndSaves () {
		string dir = Play.NewDir();
		Session s = new Session(dir);

		// Money is shown in thousands with two decimals: 15000 reads "15.00k".
		Assert.Equal("15.00k", Play.Screen(s)["label LabelMoney"]);
		Assert.Equal(Sorted(StartMachines), Names(s));
		foreach (GameObject m in Machines(s)) {
			Assert.True(m.activeInHierarchy, m.name);
			Assert.InRange(m.transform.position.x, -76f, -14f);
			Assert.InRange(m.transform.position.z, -110f, -10f);
		}
		string sav = File.ReadAllText(Path.Combine(dir, "vehicles.sav"));
		// The trailing "\n" stops a name from matching as the start of a longer saved name.
		foreach (string name in StartMachines) Assert.Contains("name=" + name + "\n", sav);
		Assert.Contains("version\t1.2", File.ReadAllText(Path.Combine(dir, "playerprefs.txt")));
	}

	// Continue: money, the bought machine, settings, a machine's fuel, field cells and the herd come back as saved.
	[Fact]
	public void Continue_BringsBackMoneyMachinesSettingsFuelFieldAndHerd () {
		string dir = Play.NewDir();
		Session s = new Session(dir);
		Play.Run(s, "press Menu", "slide GrowthSpeedSlider 0.5", "press SettingsOK",
			"walk F250", "press VehicleEnter", "press ShiftUpButton", "stick 0 1", "frames 200", "stick 0 0", "press ActionButton", "press VehicleExit");
		// As a planter and a trip to the barn would have left them.
		int planted = s.LCS.field1_controller_script.Plant(new Bounds(new Vector3(110, 0, 10), new Vector3(4, 1, 4)), 1);
		s.LCS.lsc.AddAnimal(1, 612.5f);
		s.LCS.lsc.feed_supply_cows = 42;
		string field1 = Play.Screen(s)["field1"];
		// The wagon costs 12000, so 15000 - 12000 = 3000 shows as "3.00k" after the reload.
		Assert.Contains("Implement Purchased", Play.Run(s, "walk dealership", "press grain_wagon_buy"));
		float fuel = GameObject.Find("F250").GetComponent<FuelTank>()._currentFuel;
		// Requiring a value under 75 means the reload check below compares a changed fuel level.
		Assert.True(fuel < 75, "driving burns fuel");
		float weight = s.LCS.lsc.cows[0].weight, feed = s.LCS.lsc.feed_supply_cows;

		// A new Session on the same folder is the continue path, which reads back what the first
		// session left there.
		s = new Session(dir);
		Assert.Equal("3.00k", Play.Screen(s)["label LabelMoney"]);
		List<GameObject> wagons = Machines(s).FindAll(m => m.name == "grain_wagon");
		Assert.Equal(2, wagons.Count);
		// (40, 0.5, -30) is the spot the first purchase is placed at, so one of the two wagons
		// must be the bought one.
		Assert.Contains(wagons, w => Vector3.Distance(w.transform.position, new Vector3(40, 0.5f, -30)) < 1);
		// Seven start machines plus the bought wagon make 8.
		Assert.Equal(8, Machines(s).Count);
		Assert.Equal(810f, s.LCS.field_growth_speed);
		// The 0.01 window allows for float rounding when the value goes through the save file and
		// back.
		Assert.InRange(GameObject.Find("F250").GetComponent<FuelTank>()._currentFuel, fuel - 0.01f, fuel + 0.01f);
		Assert.True(planted > 0);
		Assert.Equal(field1, Play.Screen(s)["field1"]);
		Assert.Single(s.LCS.lsc.cows);
		Assert.InRange(s.LCS.lsc.cows[0].weight, weight - 0.01f, weight + 0.01f);
		Assert.InRange(s.LCS.lsc.feed_supply_cows, feed - 0.01f, feed + 0.01f);
	}

	[Fact]
	public void Autosave_WritesEverySaveFileAfterFiveMinutes () {
		string dir = Play.NewDir();
		Session s = new Session(dir);
		Play.Run(s, "press Menu", "toggle AutosaveCheckbox on", "press SettingsOK");
		// The save files written at start are removed, so any .sav found afterwards was written by
		// the autosave.
		foreach (string f in Directory.GetFiles(dir, "*.sav")) File.Delete(f);

		// At 30 frames a second, 300 frames are 10 s, well short of the 5-minute interval.
		Assert.DoesNotContain("AutoSaved", Play.Run(s, "frames 300"));
		Assert.False(File.Exists(Path.Combine(dir, "vehicles.sav")));
		// Stands for 280 s more of play (8400 frames; the example with `frames 9000` shows the same).
		s.LCS.autosave_timer += 280;
		// 10 s + 280 s + 400 frames (about 13.3 s) come to about 303 s, just past 300.
		Assert.Contains("message: Game AutoSaved", Play.Run(s, "frames 400"));
		foreach (string f in new string[] { "vehicles.sav", "animals.sav", "field_1.sav", "field_2.sav", "field_3.sav", "field_4.sav", "field_5.sav" }) {
			Assert.True(File.Exists(Path.Combine(dir, f)), f);
		}
		Assert.Contains("autosave\tTrue", File.ReadAllText(Path.Combine(dir, "playerprefs.txt")));
	}

	[Fact]
	public void ResetVehicles_LinesTheMachinesUpInTheLot () {
		Session s = Play.NewGame();
		Play.Run(s, "walk F250", "press VehicleEnter", "press ShiftUpButton", "stick 0 1", "frames 200", "stick 0 0");
		GameObject truck = GameObject.Find("F250");
		Assert.True(Vector3.Distance(truck.transform.position, new Vector3(-15, 0.5f, -20)) > 3, "the truck was driven away");

		s.LCS.reset_vehicles = true; // the inspector's toggle: nothing in the game sets it
		Play.Run(s, "frames 1");

		Assert.False(s.LCS.reset_vehicles);
		// Reset sends the F250 to (-15, 0.5, -10), more than 3 units from its start checked above.
		Assert.True(Vector3.Distance(truck.transform.position, new Vector3(-15, 0.5f, -10)) < 0.5f);
		List<float> zs = new List<float>();
		foreach (GameObject m in Machines(s)) {
			Assert.InRange(m.transform.position.x, -15.5f, -14.5f);
			Assert.InRange(m.transform.eulerAngles.y, 89f, 91f);
			// Each machine's z is compared with every earlier one, so any two machines lying
			// within 7 units of each other in z fail the test.
			foreach (float z in zs) Assert.True(Mathf.Abs(z - m.transform.position.z) > 7, m.name + " overlaps another machine");
			zs.Add(m.transform.position.z);
		}
	}

	[Fact]
	public void OldSave_IsConvertedFreeIntoTheNewSystemAndReloaded () {
		Session s = Play.NewGame(); // a scene holding the start machines
		LevelSerializer.SaveGame("old");
		// SaveGame writes the old-format save into the shared playerprefs.txt; only its
		// "__level_serializer" line is copied into a fresh folder.
		string old = Array.Find(File.ReadAllLines(Path.Combine(Application.persistentDataPath, "playerprefs.txt")), l => l.Contains("__level_serializer"));
		string dir = Play.NewDir();
		File.WriteAllText(Path.Combine(dir, "playerprefs.txt"), old + "\n"); // a 1.0 install holds only that

		s = new Session(dir);
		Assert.Contains("message: Transferring Save System!", Play.Run(s, "show"));
		Assert.False(s.LCS.converting_save_system); // the level was loaded again
		Assert.Equal("15.00k", Play.Screen(s)["label LabelMoney"]);
		Assert.Equal(Sorted(StartMachines), Names(s));
		foreach (GameObject m in Machines(s)) Assert.InRange(m.transform.position.x, -15.5f, -14.5f);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Vehicle").Length); // each truck, tractor and combine once
		// Splitting on "name=" gives one more part than there are entries, so 7 entries give 8
		// parts.
		Assert.Equal(7, File.ReadAllText(Path.Combine(dir, "vehicles.sav")).Split("name=").Length - 1);
		Assert.Empty(LevelSerializer.SavedGames[LevelSerializer.PlayerName]);
	}

	// A product id the game pays out for, read from LevelController.onPurchased's own string constants.
	static string ProductId (string amount) {
		// onPurchased is a private instance method, hence NonPublic | Instance.
		MethodInfo m = typeof(LevelController).GetMethod("onPurchased", BindingFlags.Instance | BindingFlags.NonPublic);
		byte[] il = m.GetMethodBody().GetILAsByteArray();
		// Stopping at i + 4 < Length keeps the four token bytes after the opcode inside the array.
		for (int i = 0; i + 4 < il.Length; i++) {
			if (il[i] != 0x72 || il[i + 4] != 0x70) continue; // ldstr with a string token
			// The token is little-endian, so its top byte is at i + 4; ResolveString turns it into
			// the string literal.
			string id = m.Module.ResolveString(BitConverter.ToInt32(il, i + 1));
			// The amount is matched after the last dot: "75000" needs an id ending in ".75000".
			if (id.EndsWith("." + amount)) return id;
		}
		throw new Exception("no product " + amount);
	}

	[Fact]
	public void InAppPurchase_AddsMoneyOnlyWhenCompleted () {
		Session s = Play.NewGame();
		Unibiller.FailPurchaseForTest(ProductId("75000"), Unibill.PurchaseFailureReason.UserCancelled);
		Assert.Contains("message: Purchase Cancelled!", Play.Run(s, "frames 1"));
		Assert.Equal("15.00k", Play.Screen(s)["label LabelMoney"]);

		Unibiller.CompletePurchaseForTest(ProductId("75000"));
		Assert.Contains("message: Purchase Sucessful, Saving...", Play.Run(s, "frames 1"));
		// 15000 + 75000 = 90000, shown as "90.00k" and also stored under "player_money".
		Assert.Equal("90.00k", Play.Screen(s)["label LabelMoney"]);
		Assert.Equal(90000f, PlayerPrefs.GetFloat("player_money"));

		// Other failures and unknown products pay nothing.
		Unibiller.FailPurchaseForTest(ProductId("800000"), Unibill.PurchaseFailureReason.ItemUnavailable);
		Assert.Contains("message: Purchase Failed!", Play.Run(s, "frames 1"));
		Unibiller.CompletePurchaseForTest("some.other.product");
		Play.Run(s, "frames 1");
		// The failed purchase and the unknown product both leave the money at 90000.
		Assert.Equal("90.00k", Play.Screen(s)["label LabelMoney"]);
	}
}
