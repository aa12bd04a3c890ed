// The world part of the scene: fields, barn, dealership and the places machines drive into.
//
// Where things stand (y up, metres):
//   ground_mesh             (0, -0.5, 0)     box 1000 x 1 x 1000, not a trigger, layer 0
//   house_spawn             (0, 1, 0)        (Scene.cs)
//   machine lot             x -15..-75, z -10..-110 (LevelController.ResetVehiclePos)
//   dealership              (40, 0, 0)       DealershipController; buy point dealership_buy (41, 0, 0)
//   spawn_point_1..8        (40 / 50 / 60 / 70, 0.5, -30), then the same x at z -60 (10 m apart: a
//                           machine 5 m wide leaves the next point's 6 m check free)
//   dealership_panel        (under UI Root) DealershipPanel, buttons <name lower>_buy / _sell and IAP
//   field1 .. field5        corners (100,0,0) (100,0,60) (160,0,0) (160,0,60) (100,0,120), 40 x 40
//   field2_sign             (98, 0, 58)      FieldPurchase field2_purchase at (99, 0, 58)
//   field3_sign             (158, 0, -2)     FieldPurchase field3_purchase at (159, 0, -2)
//   plant_field             (160, 0, 120)    Field: section_0, section_1 of 8 x 8 plants, to (178, 0, 128)
//   tree, tree_billboard    (-20, 0, 20)     TreeToBillboard, only when started from a folder holding
//                           Assets/Imports/Models/Scenery/Trees (it writes tree.png there)
//   barn                    (-40, 0, 60)     LivestockController; livestock_menu_marker (-39, 0, 60);
//                           livestock_menu (under UI Root) with its labels and FeedCows/FeedSheep/FeedPigs
//   livestock_yard          (-25, 0, 60)     LivestockYard trigger 10 x 10 (buy, sell animals)
//   animal_trigger          (-40, 0, 45)     AnimalTrigger 10 x 10 (load, unload animals)
//   hay_trigger             (-55, 0, 60)     HayTrigger 10 x 10
//   pens                    cows (-45, 0, 75), sheep (-62, 0, 75), pigs (-30, 0, 75), each 8 x 8
//   grain_elevator_trigger  (0, 0, 80)       10 x 10 (sells grain at market)
//   gb1, gb2                (20, 0, 80), (30, 0, 80)  GrainBin 8 x 8; grain_bin_trigger (25, 0, 80) 20 x 10
//   seed_tender_1           (60, 0, -40)     planter (corn), seed_tender_2 (70, 0, -40) seeder; 6 x 6
//   fuel and sprayer        no place: nothing in src shows button_fill_fuel or button_fill_sprayer;
//                           FillFuel and FillSprayer are vehicle action buttons, usable anywhere.
// Triggers reach from y 0.1 to 3.9, so they meet machines (y 0.5) and never the ground.
// The player checks are "closer than 2" and `walk NAME` stands 2 m beside NAME (+x), so each checked
// point is a child 1 m toward the player: walk dealership, barn, field2_sign, field3_sign.
using UnityEngine;
using System.Reflection;

public static partial class Scene {

	static void BuildWorld () {
		Transform ui = lcs.label_money.transform.parent;
		GameObject ground = Kit.Obj("ground_mesh", null, new Vector3(0, -0.5f, 0));
		EngineHost.groundHeight = Kit.Box(ground, Vector3.zero, new Vector3(1000, 1, 1000), false).bounds.max.y;
		ground.layer = 0;

		// Fields
		lcs.field1_controller_script = MakeField(1, new Vector3(100, 0, 0));
		lcs.field2_controller_script = MakeField(2, new Vector3(100, 0, 60));
		lcs.field3_controller_script = MakeField(3, new Vector3(160, 0, 0));
		lcs.field4_controller_script = MakeField(4, new Vector3(160, 0, 60));
		lcs.field5_controller_script = MakeField(5, new Vector3(100, 0, 120));
		lcs.field_controller_script = lcs.field1_controller_script;
		MakeFieldPurchase("field2", new Vector3(98, 0, 58), true, false, 10000);
		MakeFieldPurchase("field3", new Vector3(158, 0, -2), false, true, 20000);
		MakePlantField(new Vector3(160, 0, 120));
		// The billboard tool writes its PNG under the working directory's Assets/Imports/Models/Scenery/Trees
		// (the game project's folder), so the scene holds it only when started from such a folder.
		if (System.IO.Directory.Exists("Assets/Imports/Models/Scenery/Trees")) {
			GameObject tree = Kit.Obj("tree", null, new Vector3(-20, 0, 20));
			Kit.Add<MeshRenderer>(tree).localBounds = new Bounds(new Vector3(0, 4, 0), new Vector3(4, 8, 4));
			Kit.Add<TreeToBillboard>(Kit.Obj("tree_billboard", null, Vector3.zero)).objectToRender = tree;
		}

		// Barn
		GameObject barn = Kit.Obj("barn", null, new Vector3(-40, 0, 60));
		LivestockController lsc = Kit.Add<LivestockController>(barn);
		Kit.Add<SaveAnimals>(barn);
		lsc.livestock_menu_marker = Kit.Obj("livestock_menu_marker", barn.transform, new Vector3(1, 0, 0)).transform;
		Transform menu = Panel("livestock_menu", ui, false).transform;
		lsc.livestock_menu = menu.gameObject;
		lsc.cow_label = Label("cow_label", menu);
		lsc.sheep_label = Label("sheep_label", menu);
		lsc.pig_label = Label("pig_label", menu);
		lsc.money_label = Label("livestock_money_label", menu);
		Button("FeedCows", menu, true);
		Button("FeedSheep", menu, true);
		Button("FeedPigs", menu, true);
		lsc.cows_go = Herd("cow", 1, 4, new Vector3(-45, 0, 75), lsc, true, false);
		lsc.sheep_go = Herd("sheep", 2, 4, new Vector3(-62, 0, 75), lsc, true, true);
		lsc.pigs_go = Herd("pig", 3, 2, new Vector3(-30, 0, 75), lsc, false, false);
		lcs.lsc = lsc;

		Kit.Add<LivestockYard>(Trigger("livestock_yard", new Vector3(-25, 0, 60), 10, 10));
		AnimalTrigger at = Kit.Add<AnimalTrigger>(Trigger("animal_trigger", new Vector3(-40, 0, 45), 10, 10));
		at.load_cows = true;
		at.load_sheep = true;
		at.load_pigs = true;
		Kit.Add<HayTrigger>(Trigger("hay_trigger", new Vector3(-55, 0, 60), 10, 10));

		// Grain
		Trigger("grain_elevator_trigger", new Vector3(0, 0, 80), 10, 10);
		Kit.Add<GrainBin>(Trigger("gb1", new Vector3(20, 0, 80), 8, 8)).gb1 = true;
		Kit.Add<GrainBin>(Trigger("gb2", new Vector3(30, 0, 80), 8, 8)).gb2 = true;
		Trigger("grain_bin_trigger", new Vector3(25, 0, 80), 20, 10);

		// Seed tenders
		Kit.Add<SeedTender>(Trigger("seed_tender_1", new Vector3(60, 0, -40), 6, 6)).planter_only = true;
		Kit.Add<SeedTender>(Trigger("seed_tender_2", new Vector3(70, 0, -40), 6, 6));

		// Dealership
		GameObject dealer = Kit.Obj("dealership", null, new Vector3(40, 0, 0));
		DealershipController dsc = Kit.Add<DealershipController>(dealer);
		dsc.buy_trig = Kit.Obj("dealership_buy", dealer.transform, new Vector3(1, 0, 0)).transform;
		dsc.spawn_points = new Transform[] {
			Kit.Obj("spawn_point_1", null, new Vector3(40, 0.5f, -30)).transform,
			Kit.Obj("spawn_point_2", null, new Vector3(50, 0.5f, -30)).transform,
			Kit.Obj("spawn_point_3", null, new Vector3(60, 0.5f, -30)).transform,
			Kit.Obj("spawn_point_4", null, new Vector3(70, 0.5f, -30)).transform,
			Kit.Obj("spawn_point_5", null, new Vector3(40, 0.5f, -60)).transform,
			Kit.Obj("spawn_point_6", null, new Vector3(50, 0.5f, -60)).transform,
			Kit.Obj("spawn_point_7", null, new Vector3(60, 0.5f, -60)).transform,
			Kit.Obj("spawn_point_8", null, new Vector3(70, 0.5f, -60)).transform
		};
		lcs.dsc = dsc;

		GameObject panel = Kit.Obj("dealership_panel", ui, Vector3.zero);
		DealershipPanel dp = Kit.Add<DealershipPanel>(panel);
		dp.DC = dsc;
		dp.names = new string[] { "F250", "CASEIH956XL", "JDT670", "IH400", "grain_wagon", "IH_cultivator_small",
			"JD_corn_header", "JD348", "gooseneck_trailer", "gooseneck_lst", "sprayer_tractor", "grain_drill",
			"draper_header", "header_trailer", "disc_mower", "wheel_rake", "articulated_tractor", "fuel_truck" };
		dp.types = new string[] { "vehicle", "vehicle", "vehicle", "implement", "implement", "implement",
			"implement", "implement", "implement", "implement", "vehicle", "implement",
			"implement", "implement", "implement", "implement", "vehicle", "vehicle" };
		dp.categories = new string[] { "Trucks", "Tractors", "Combines", "Implements", "Implements", "Implements",
			"Implements", "Implements", "Implements", "Implements", "Tractors", "Implements",
			"Implements", "Implements", "Implements", "Implements", "Tractors", "Trucks" };
		dp.buy_prices = new float[] { 35000, 60000, 150000, 25000, 12000, 15000,
			30000, 28000, 8000, 10000, 90000, 22000,
			35000, 6000, 12000, 8000, 180000, 45000 };
		dp.sell_prices = new float[] { 21000, 36000, 90000, 15000, 7200, 9000,
			18000, 16800, 4800, 6000, 54000, 13200,
			21000, 3600, 7200, 4800, 108000, 27000 };
		for (int i = 0; i < dp.names.Length; i++) {
			DealerButton(panel, dp, dp.names[i].ToLower() + "_buy");
			DealerButton(panel, dp, dp.names[i].ToLower() + "_sell");
		}
		DealerButton(panel, dp, "IAP");
		panel.SetActive(false);
		lcs.dealership_panel = panel;
	}

	// A 40 x 40 m field with its corner at the position, painted with the grass texture (layer 2) until tilled
	static FieldController MakeField (int number, Vector3 corner) {
		GameObject go = Kit.Obj("field" + number, null, corner);
		Terrain terrain = Kit.Add<Terrain>(go);
		terrain.terrainData = new TerrainData(32, 32, 20, 3, new Vector3(40, 10, 40));
		float[,,] paint = new float[32, 32, 3];
		for (int z = 0; z < 32; z++) {
			for (int x = 0; x < 32; x++) paint[z, x, 2] = 1;
		}
		terrain.terrainData.SetAlphamaps(0, 0, paint);
		FieldController fc = Kit.Add<FieldController>(go);
		// Until its first map upload takes LevelController.field_growth_speed, a field grows at this pace
		fc.growth_stage_time = 360;
		Kit.Add<SaveField>(go).field_number = number;
		return fc;
	}

	// The prompt stands 1 m to +x of the sign, so `walk NAME_sign` puts the player 1 m from it
	static void MakeFieldPurchase (string name, Vector3 position, bool field2, bool field3, float cost) {
		GameObject sign = Kit.Obj(name + "_sign", null, position);
		GameObject prompt = Kit.Obj(name + "_purchase", sign.transform, new Vector3(1, 0, 0));
		Kit.Add<MeshRenderer>(prompt);
		FieldPurchase fp = Kit.Add<FieldPurchase>(prompt);
		fp.field2 = field2;
		fp.field3 = field3;
		fp.cost = cost;
	}

	// Field reads its children as sections (each with a renderer) holding 64 plants each
	static void MakePlantField (Vector3 position) {
		GameObject go = Kit.Obj("plant_field", null, position);
		for (int s = 0; s < 2; s++) {
			GameObject section = Kit.Obj("section_" + s, go.transform, new Vector3(4 + 10 * s, 0, 4));
			Kit.Add<MeshRenderer>(section);
			for (int p = 0; p < 64; p++) {
				GameObject plant = Kit.Obj("plant_" + s + "_" + p, section.transform, new Vector3(p % 8 - 3.5f, 0, p / 8 - 3.5f));
				Kit.Add<MeshRenderer>(plant).sharedMaterials = new Material[4];
				Kit.Box(plant, new Vector3(0, 1, 0), new Vector3(0.5f, 1, 0.5f), false);
				Kit.Add<Foliage>(plant);
				Kit.Add<FoliageRotate>(plant);
			}
		}
		Field field = Kit.Add<Field>(go);
		field.corners = new Vector3[] { position + new Vector3(20, 0, 10), position };
		foreach (FieldInfo f in typeof(Field).GetFields()) {
			if (f.FieldType == typeof(Material)) f.SetValue(field, new Material(f.Name));
		}
	}

	// Animal models walking a square pen of 8 x 8 m from the corner; LivestockController shows them by count
	static GameObject[] Herd (string type, int sound_type, int count, Vector3 pen, LivestockController lsc, bool trot, bool run) {
		Transform[] waypoints = new Transform[] {
			Kit.Obj(type + "_waypoint_1", null, pen).transform,
			Kit.Obj(type + "_waypoint_2", null, pen + new Vector3(8, 0, 0)).transform,
			Kit.Obj(type + "_waypoint_3", null, pen + new Vector3(8, 0, 8)).transform,
			Kit.Obj(type + "_waypoint_4", null, pen + new Vector3(0, 0, 8)).transform
		};
		GameObject[] herd = new GameObject[count];
		for (int i = 0; i < count; i++) {
			GameObject animal = Kit.Obj(type + "_" + (i + 1), null, pen + new Vector3(1 + 2 * i, 0, 4));
			Kit.Box(animal, new Vector3(0, 0.8f, 0), new Vector3(0.8f, 1.2f, 1.6f), true);
			Kit.Add<Animation>(animal);
			AnimalController ac = Kit.Add<AnimalController>(animal);
			ac.animal_type = type;
			ac.canWalk = true;
			ac.canTrot = trot;
			ac.canRun = run;
			ac.canEat = true;
			ac.canRest = true;
			ac.canPose = true;
			ac.waypoints = waypoints;
			AnimalSounds sounds = Kit.Add<AnimalSounds>(animal);
			sounds.sound = Kit.Add<AudioSource>(animal);
			sounds.LC = lsc;
			sounds.animal_type = sound_type;
			herd[i] = animal;
		}
		return herd;
	}

	// A trigger box of width x depth, 3.8 m high, standing on the ground at the position
	static GameObject Trigger (string name, Vector3 position, float width, float depth) {
		GameObject go = Kit.Obj(name, null, position);
		Kit.Box(go, new Vector3(0, 2, 0), new Vector3(width, 3.8f, depth), true);
		return go;
	}

	static void DealerButton (GameObject panel, DealershipPanel dp, string action) {
		DealershipButton button = Kit.Add<DealershipButton>(Kit.Obj(action, panel.transform, Vector3.zero));
		button.DP = dp;
		button.action = action;
	}
}
