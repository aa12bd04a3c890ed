// Moving grain, the grain market, making hay and using hay, through the start.
// Machines are put in place by transform where a player would drive them: driving distances follow
// Time.timeScale, which LevelController sets from the wall clock, so a driven route is not repeatable.
using UnityEngine;
using Xunit;

public class GrainHayTests {
	static GameObject Find (string name) {
		return GameObject.Find(name);
	}

	// The player gets into the start tractor.
	static Transform EnterTractor (Session s) {
		Play.Run(s, "walk CASEIH956XL", "press VehicleEnter");
		return Find("CASEIH956XL").transform;
	}

	// The tractor backed up to the implement (as driven there), then the attach button pressed.
	static void Hitch (Session s, Transform tractor, GameObject implement) {
		tractor.rotation = implement.transform.rotation;
		Vector3 to = implement.GetComponent<ImplementController>().GetHitchPosition().position;
		tractor.position += to - tractor.Find("hitch").position;
		Play.Run(s, "frames 8", "press AttachImplement");
		Assert.Equal(implement, s.LCS.implement_attached);
	}

	// The tractor (and what it pulls) as driven to a place.
	static void Place (Session s, Transform tractor, float x, float z, float yaw) {
		tractor.rotation = Quaternion.Euler(0, yaw, 0);
		tractor.position = new Vector3(x, 0.6f, z);
		Play.Run(s, "frames 2");
	}

	static float Money (Session s) {
		return s.LCS.player_money;
	}

	[Fact]
	public void GrainMovesBetweenBinTrailerAndMarket () {
		Session s = Play.NewGame();
		Transform tractor = EnterTractor(s);
		TrailerControls wagon = Find("grain_wagon").GetComponent<TrailerControls>();
		Hitch(s, tractor, wagon.gameObject);
		Place(s, tractor, 20.7f, 78, 90); // the wagon's auger at bin gb1
		Assert.True(Play.Shown(s, "buttons", "FillTrailerCorn"));
		Assert.True(Play.Shown(s, "buttons", "UnloadGrain"));

		Play.Run(s, "hold FillTrailerCorn 60");
		Assert.Equal(1, wagon.seed_type);
		Assert.InRange(wagon.storage, 190f, 1500f);
		Assert.InRange(s.LCS.grain_bin_corn_amount + wagon.storage, 19999f, 20001f);
		Assert.NotEqual("0", Play.Screen(s)["label LabelStorage"]);
		Assert.Contains("Storage: " + (int)s.LCS.grain_bin_corn_amount, s.LCS.grainmarket_corn.text);

		float loaded = wagon.storage;
		Play.Run(s, "hold UnloadGrain 15");
		Assert.InRange(wagon.storage, 1f, loaded - 45f);
		Assert.InRange(s.LCS.grain_bin_corn_amount + wagon.storage, 19999f, 20001f);

		// the market pays grain_price (3) times the corn market per unit sold
		float before = Money(s), left = wagon.storage;
		Place(s, tractor, 7.1f, 78, 90); // the wagon in the elevator
		Play.Run(s, "frames 60");
		Assert.Equal(0f, wagon.storage);
		Assert.Equal(0, wagon.seed_type);
		// (the last frame pays a whole frame's 100 units though less was left)
		Assert.InRange(Money(s) - before, left * s.LCS.grain_price - 0.1f, left * s.LCS.grain_price + 60f);
	}

	[Fact]
	public void GrainDoesNotMix () {
		Session s = Play.NewGame();
		Transform tractor = EnterTractor(s);
		TrailerControls wagon = Find("grain_wagon").GetComponent<TrailerControls>();
		Hitch(s, tractor, wagon.gameObject);
		Place(s, tractor, 20.7f, 78, 90);
		Play.Run(s, "hold FillTrailerCorn 10");
		float corn = wagon.storage;
		string said = Play.Run(s, "hold FillTrailerWheat 10");
		Assert.Contains("Can't Mix Grain Types", said);
		Assert.Equal(corn, wagon.storage);
		Assert.Equal(1, wagon.seed_type);
		Assert.Equal(20000f, s.LCS.grain_bin_wheat_amount);

		// the combine's auger pours only the wagon's own type
		CombineControls combine = Find("JDT670").GetComponent<CombineControls>();
		Play.Run(s, "press ActionButton", "press DetachImplement", "press ActionButton", "press VehicleExit", "walk JDT670", "press VehicleEnter", "press ActionButton", "hold UnfoldAuger 100");
		Transform auger = combine.transform.Find("auger/auger_trigger");
		wagon.transform.position += auger.position - wagon.transform.Find("grain_tank").position; // wagon parked under the auger
		combine.storage = 300; combine.seed_type = 3; // soybeans in the tank, as harvested
		said = Play.Run(s, "frames 30");
		Assert.Contains("Can't Mix Grain Types", said);
		Assert.Equal(corn, wagon.storage);
		Assert.Equal(300f, combine.storage);

		combine.seed_type = 1; // corn
		Play.Run(s, "frames 30");
		Assert.InRange(wagon.storage, corn + 90f, corn + 300f);
		Assert.InRange(combine.storage + wagon.storage, corn + 299f, corn + 301f);
	}

	[Fact]
	public void GrainMarketPanelAndDrift () {
		Session s = Play.NewGame();
		Play.Run(s, "walk grain_market");
		Assert.Contains("GrainMarketPanel", Play.Screen(s)["panels"]);
		Assert.Equal("Corn - 100%  -  Storage: 20000", Play.Screen(s)["label GrainMarketCorn"]);
		Assert.Equal("Soybeans - 100%  -  Storage: 20000", Play.Screen(s)["label GrainMarketSoybeans"]);

		// 30 minutes later (54000 frames) the prices drift by up to 20 %, within 70 .. 150 %
		UnityEngine.Random.seed = 7;
		s.LCS.market_timer = 30 * 60 - 0.01f;
		Play.Run(s, "frames 2");
		Assert.InRange(s.LCS.market_timer, 0f, 1f);
		float[] m = { s.LCS.corn_market, s.LCS.wheat_market, s.LCS.soybeans_market };
		Assert.Contains(m, v => v != 1f);
		foreach (float v in m) Assert.InRange(v, 0.8f, 1.2f);
		Assert.Equal("Wheat - " + (int)(m[1] * 100) + "%  -  Storage: 20000", Play.Screen(s)["label GrainMarketWheat"]);

		Play.Run(s, "walk barn");
		Assert.DoesNotContain("GrainMarketPanel", Play.Screen(s)["panels"]);
	}

	// Buys the hay tools at the dealership (the combine sold to pay for them).
	static void BuyHayTools (Session s) {
		Play.Run(s, "walk dealership", "press jdt670_sell", "walk dealership", "press disc_mower_buy", "press wheel_rake_buy", "press jd348_buy", "frames 10");
		Assert.NotNull(Find("disc_mower"));
		Assert.NotNull(Find("wheel_rake"));
		Assert.NotNull(Find("hay_wagon"));
	}

	// Field 1 grown over with grass, as planted with FillSeederGrass and grown (4 stage times, 43200 frames).
	static FieldController GrassField (Session s) {
		FieldController f = s.LCS.field1_controller_script;
		for (int z = 0; z < 32; z++) {
			for (int x = 0; x < 32; x++) {
				f.foliage_type[z, x] = 4;
				f.detail_map[17][z, x] = 1;
			}
		}
		return f;
	}

	// One pass north over field 1 at 3 m/s with the implement's first button on.
	static void Pass (Session s, Transform tractor, string on) {
		Place(s, tractor, 110, 4, 0);
		Play.Run(s, "press ActionButton", "press " + on, "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 200", "stick 0 -1", "frames 20", "stick 0 0",
			"press ShiftDownButton", "press ShiftDownButton", "press ActionButton", "press DetachImplement");
	}

	[Fact]
	public void HayIsMownRakedAndBaledOntoTheWagon () {
		Session s = Play.NewGame();
		BuyHayTools(s);
		GrassField(s);
		Transform tractor = EnterTractor(s);

		Hitch(s, tractor, Find("disc_mower"));
		Pass(s, tractor, "MowerOn");
		string field = Play.Screen(s)["field1"];
		Assert.InRange(Play.Count(field, "mown"), 10, 1000);

		Hitch(s, tractor, Find("wheel_rake"));
		int mown = Play.Count(field, "mown");
		Pass(s, tractor, "RakeOn");
		field = Play.Screen(s)["field1"];
		Assert.InRange(Play.Count(field, "raked"), 5, mown - 1);
		Assert.InRange(Play.Count(field, "mown"), 0, mown - 5);

		// Every cell mown or raked away grows back to grass after four stage times (stood for here).
		FieldController f = s.LCS.field1_controller_script;
		for (int z = 0; z < 32; z++) for (int x = 0; x < 32; x++) if (f.growth_time[z, x] > 0) f.growth_time[z, x] = f.growth_stage_time * 4;
		Play.Run(s, "frames 2");
		field = Play.Screen(s)["field1"];
		Assert.Equal(32 * 32, Play.Count(field, "grass") + Play.Count(field, "mown") + Play.Count(field, "raked"));

		// Raked rows on every odd cell, as side-by-side rake passes leave them, so the baler picks up several at once.
		for (int z = 1; z < 32; z += 2) {
			for (int x = 1; x < 32; x += 2) {
				f.detail_map[17][z, x] = f.detail_map[18][z, x] = 0;
				f.detail_map[19][z, x] = 1;
				f.growth_time[z, x] = 0;
			}
		}
		field = Play.Screen(s)["field1"];
		HaymakingControls baler = Find("JD348").GetComponent<HaymakingControls>();
		Hitch(s, tractor, baler.gameObject);
		Pass(s, tractor, "BalerOn");
		Assert.InRange(baler.storage, 1f, 20f);
		// A bale per 5 units picked up (a raked cell each); the rest stays in the baler's count.
		int units = Play.Count(field, "raked") - Play.Count(Play.Screen(s)["field1"], "raked");
		Assert.Equal(units / 5, (int)baler.storage);
		Assert.Equal(units % 5, baler.grass_pickup_count);
		HaymakingControls wagon = Find("hay_wagon").GetComponent<HaymakingControls>();
		Assert.Equal(baler.storage, wagon.storage);
		int shown = 0;
		foreach (GameObject bale in wagon.bales) if (bale.activeSelf) shown++;
		Assert.Equal((int)baler.storage, shown);
	}

	[Fact]
	public void HayIsSoldOrFedAtTheHayTrigger () {
		Session s = Play.NewGame();
		BuyHayTools(s);
		Transform tractor = EnterTractor(s);
		HaymakingControls baler = Find("JD348").GetComponent<HaymakingControls>();
		Hitch(s, tractor, baler.gameObject);
		baler.storage = 4; // four bales made
		Place(s, tractor, -50, 60, 90); // the wagon in the hay trigger
		Assert.True(Play.Shown(s, "buttons", "SellHay"));
		Assert.True(Play.Shown(s, "buttons", "UnloadHay"));
		float money = Money(s);
		Play.Run(s, "press SellHay");
		Assert.Equal(money + 100, Money(s));
		Assert.Equal(0f, baler.storage);

		baler.storage = 6;
		LivestockController lsc = s.LCS.lsc;
		float cows = lsc.feed_supply_cows, sheep = lsc.feed_supply_sheep;
		Play.Run(s, "press UnloadHay");
		Assert.Equal(money + 100, Money(s));
		Assert.Equal(cows + lsc.feed_supply_cows_max / 4 / 120 * 6, lsc.feed_supply_cows, 3);
		Assert.Equal(sheep + lsc.feed_supply_sheep_max / 4 / 120 * 6, lsc.feed_supply_sheep, 3);
		Assert.Equal(0f, baler.storage);
	}
}
