// Field work through the start: till, plant and buy seed, spray, growth, harvest, header on its trailer.
// Hitching has its own test (DrivingTests) and the lot is ~150 m from the fields, so a machine
// is set where the player would have driven it (its hitch on the implement's, or at a field's edge facing +x);
// the work itself is done with the buttons and the stick.
using UnityEngine;
using Xunit;

public class FieldWorkTests {
	static Transform T (string name) {
		return GameObject.Find(name).transform;
	}

	// A new game with VEHICLE entered and IMPLEMENT hitched through the AttachImplement button.
	static Session Hitched (string vehicle, string implement) {
		Session s = Play.NewGame();
		Play.Run(s, "walk " + vehicle, "press VehicleEnter");
		Transform v = T(vehicle);
		Transform hitch = implement == "JD_corn_header" ? v.GetComponent<CombineControls>().hitch.transform : v.Find("hitch");
		v.position += T(implement).GetComponent<ImplementController>().GetHitchPosition().position - hitch.position;
		Play.Run(s, "frames 8", "press AttachImplement");
		Assert.Same(GameObject.Find(implement), s.LCS.implement_attached);
		return s;
	}

	// The driven machine at (x, z) facing +x; a frame lets the hitch carry the implement along.
	static void Place (Session s, float x, float z) {
		Transform v = s.LCS.vehicle_driving.transform;
		v.position = new Vector3(x, v.position.y, z);
		v.rotation = Quaternion.Euler(0, 90, 0);
		s.Command("frames 1");
	}

	// Field1 rows z0..z1 (detail cells, 0.8 per metre) sown with TYPE and grown STAGES stages by the field's own code.
	static void Crop (FieldController f, int type, int stages, int z0, int z1) {
		for (int z = z0; z <= z1; z++) {
			for (int x = 0; x < f.detail_width; x++) {
				if (f.SetFoliageType(z, x, type)) for (int i = 0; i < stages; i++) f.GrowFoliage(z, x, type);
			}
		}
	}

	static int Sprayed (FieldController f) {
		int n = 0;
		foreach (bool b in f.is_sprayed) if (b) n++;
		return n;
	}

	[Fact]
	public void TillingLoweredCultivatorWithWingsOutTillsAndClearsCrops () {
		Session s = Hitched("CASEIH956XL", "IH_cultivator_small");
		FieldController f = s.LCS.field1_controller_script;
		Crop(f, 1, 2, 14, 18);
		Play.Run(s, "press ActionButton", "hold LowerImplement 70", "hold UnfoldWings 80");
		Assert.True(T("left_wing").localEulerAngles.z < 1f);
		Place(s, 95, 20);
		Play.Run(s, "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 300", "stick 0 0");
		Assert.Equal("7", Play.Screen(s)["label LabelSpeed"]);
		// 24 m of a 7.8 m wide pass: about 20 x 6 texels at 1.25 m each
		Assert.InRange(Play.Count(Play.Screen(s)["field1"], "tilled"), 100, 400);
		Assert.InRange(Play.Count(Play.Screen(s)["field1"], "planted"), 1, 159);
		Assert.Equal(0, f.foliage_type[16, 10]);
	}

	[Fact]
	public void TillingNeedsTheCultivatorLoweredAndAtMostSevenMph () {
		Session s = Hitched("CASEIH956XL", "IH_cultivator_small");
		// lowered on the way, in F3 (5 m/s, 11 mph)
		Play.Run(s, "press ActionButton", "press ShiftUpButton", "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "hold LowerImplement 90");
		Place(s, 95, 20);
		Play.Run(s, "frames 150");
		Assert.Equal("11", Play.Screen(s)["label LabelSpeed"]);
		Assert.Equal(0, Play.Count(Play.Screen(s)["field1"], "tilled"));
		// raised again, in F2 (7 mph)
		Play.Run(s, "hold RaiseImplement 90", "press ShiftDownButton");
		Place(s, 95, 20);
		Play.Run(s, "frames 150");
		Assert.Equal("7", Play.Screen(s)["label LabelSpeed"]);
		Assert.Equal(0, Play.Count(Play.Screen(s)["field1"], "tilled"));
	}

	[Fact]
	public void PlantingBuysSeedAtTheTenderThenSowsGrowingCorn () {
		Session s = Hitched("CASEIH956XL", "IH400");
		PlanterControls pc = GameObject.Find("IH400").GetComponent<PlanterControls>();
		Place(s, 65, -40);
		Assert.True(Play.Shown(s, "buttons", "FillSeederCorn"));
		Assert.False(Play.Shown(s, "buttons", "FillSeederWheat"));
		float money = s.LCS.player_money;
		Play.Run(s, "hold FillSeederCorn 60");
		Assert.InRange(pc.storage, 150f, 250f);
		Assert.InRange(money - s.LCS.player_money, pc.storage * s.LCS.seed_price - 0.1f, pc.storage * s.LCS.seed_price + 0.1f);
		// Out and back in, then unhitched and hitched again, still at the tender: its corn button comes back.
		Play.Run(s, "press ActionButton", "press VehicleExit", "walk CASEIH956XL", "press VehicleEnter");
		Assert.True(Play.Shown(s, "buttons", "FillSeederCorn"));
		Play.Run(s, "press ActionButton", "press DetachImplement", "frames 8", "press AttachImplement");
		Assert.Same(pc.gameObject, s.LCS.implement_attached);
		Assert.True(Play.Shown(s, "buttons", "FillSeederCorn"));
		Assert.False(Play.Shown(s, "buttons", "FillSeederWheat"));
		Play.Run(s, "press ActionButton", "hold LowerImplement 70");
		Place(s, 95, 20);
		float seed = pc.storage;
		Play.Run(s, "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 300", "stick 0 0");
		int planted = Play.Count(Play.Screen(s)["field1"], "planted");
		// one or two odd rows (crops go in odd rows) under the 3 m planter, one cell per 1.25 m
		Assert.InRange(planted, 10, 60);
		Assert.Equal(planted, Play.Count(Play.Screen(s)["field1"], "growing"));
		Assert.Equal(seed - planted, pc.storage, 2);
		Assert.Equal(1, s.LCS.field1_controller_script.foliage_type[15, 12]);
	}

	[Fact]
	public void SeedIsRefusedWithoutMoneyAndSownGroundIsNotSownAgain () {
		Session s = Hitched("CASEIH956XL", "IH400");
		PlanterControls pc = GameObject.Find("IH400").GetComponent<PlanterControls>();
		Place(s, 65, -40);
		s.LCS.player_money = 0.5f;
		Play.Run(s, "hold FillSeederCorn 30");
		Assert.Equal(0f, pc.storage);
		s.LCS.player_money = 15000;
		Play.Run(s, "hold FillSeederCorn 60", "press ActionButton", "hold LowerImplement 70");
		Crop(s.LCS.field1_controller_script, 3, 0, 0, 31);
		Place(s, 95, 20);
		float seed = pc.storage;
		Play.Run(s, "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 300", "stick 0 0");
		Assert.Equal(seed, pc.storage);
		Assert.Equal(3, s.LCS.field1_controller_script.foliage_type[15, 12]);
	}

	// The sprayer is bought at the dealership, paid for by selling the combine (15k start money).
	static Session Sprayer () {
		Session s = Play.NewGame();
		Play.Run(s, "walk dealership", "press jdt670_sell", "walk dealership", "press sprayer_tractor_buy", "walk sprayer_tractor", "press VehicleEnter");
		Assert.Equal("sprayer_tractor", s.LCS.vehicle_driving.name);
		return s;
	}

	[Fact]
	public void SprayingBuysSprayAndSpraysGrowingCropsOnce () {
		Session s = Sprayer();
		TractorControls tc = s.LCS.vehicle_driving.GetComponent<TractorControls>();
		FieldController f = s.LCS.field1_controller_script;
		Crop(f, 1, 1, 10, 30);
		float money = s.LCS.player_money;
		Play.Run(s, "press ActionButton", "hold FillSprayer 60", "hold UnfoldWings 100");
		Assert.InRange(tc.storage, 150f, 250f);
		Assert.InRange(money - s.LCS.player_money, tc.storage * s.LCS.spray_price - 0.1f, tc.storage * s.LCS.spray_price + 0.1f);
		Place(s, 95, 20);
		float before = tc.storage;
		Play.Run(s, "press SprayerOn", "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 150", "stick 0 0");
		int sprayed = Sprayed(f);
		Assert.InRange(sprayed, 20, 199);
		Assert.Equal(before - sprayed, tc.storage, 2);
		// the same cells again: only the ones not yet sprayed take spray
		float left = tc.storage;
		Place(s, 95, 20);
		Play.Run(s, "stick 0 1", "frames 150", "stick 0 0");
		Assert.Equal(left - (Sprayed(f) - sprayed), tc.storage, 2);
		Assert.True(tc.storage > left - sprayed / 2);
	}

	[Fact]
	public void AnEmptySprayerShutsOffAndRipeCropsAreNotSprayed () {
		Session s = Sprayer();
		TractorControls tc = s.LCS.vehicle_driving.GetComponent<TractorControls>();
		FieldController f = s.LCS.field1_controller_script;
		Crop(f, 1, 5, 10, 30);
		Place(s, 95, 20);
		Play.Run(s, "press ActionButton", "press SprayerOn");
		Assert.False(tc.sprayer_on);
		Play.Run(s, "press ActionButton", "hold FillSprayer 60", "press SprayerOn", "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 150");
		Assert.True(tc.sprayer_on);
		Assert.Equal(0, Sprayed(f));
	}

	[Fact]
	public void CropsGrowThroughTheirStagesAtTheSettingsPace () {
		Session s = Play.NewGame();
		FieldController f = s.LCS.field1_controller_script;
		Play.Run(s, "press Menu", "slide GrowthSpeedSlider 1", "press SettingsOK", "frames 330");
		Assert.Equal(1260f, f.growth_stage_time);
		// The slider's fastest pace is 360 s a stage; a short one keeps the test quick.
		s.LCS.field_growth_speed = 2;
		Play.Run(s, "frames 330");
		Crop(f, 1, 0, 1, 1);
		Crop(f, 2, 0, 3, 3);
		Crop(f, 3, 0, 5, 5);
		Crop(f, 4, 0, 7, 7);
		Play.Run(s, "frames 40");
		Assert.Equal(4, Play.Count(Play.Screen(s)["field1"], "planted") / 32);
		Assert.Equal(0, Play.Count(Play.Screen(s)["field1"], "ripe"));
		Assert.Equal(1, f.detail_map[0][1, 4] + f.detail_map[1][1, 4]);
		Assert.Equal(1, f.detail_map[6][3, 4] + f.detail_map[7][3, 4]);
		Assert.Equal(1, f.detail_map[11][5, 4] + f.detail_map[12][5, 4]);
		Play.Run(s, "frames 300");
		Assert.Equal(1, f.detail_map[4][1, 4]);
		Assert.Equal(1, f.detail_map[9][3, 4]);
		Assert.Equal(1, f.detail_map[15][5, 4]);
		Assert.Equal(1, f.detail_map[17][7, 4]);
		Assert.Equal(0f, f.growth_time[1, 4]);
		Assert.Equal(32 * 4, Play.Count(Play.Screen(s)["field1"], "ripe") + Play.Count(Play.Screen(s)["field1"], "grass"));
	}

	static Session Combine () {
		Session s = Hitched("JDT670", "JD_corn_header");
		Play.Run(s, "press ActionButton", "hold UnfoldFeeder 20", "press HeaderOn");
		return s;
	}

	[Fact]
	public void HarvestingRipeCornFillsTheCombine () {
		Session s = Combine();
		CombineControls cc = s.LCS.vehicle_driving.GetComponent<CombineControls>();
		Crop(s.LCS.field1_controller_script, 1, 5, 10, 30);
		Place(s, 95, 20);
		Play.Run(s, "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 300", "stick 0 0");
		int cut = Play.Count(Play.Screen(s)["field1"], "harvested");
		Assert.InRange(cut, 40, 400);
		Assert.Equal(cut, cc.storage);
		Assert.Equal(1, cc.seed_type);
		Assert.Equal(((cut / 1000f) * 100f).ToString("0."), Play.Screen(s)["label LabelStorage"]);
	}

	[Fact]
	public void TheCornHeaderLeavesWheatAndSprayedCornYieldsDouble () {
		Session s = Combine();
		CombineControls cc = s.LCS.vehicle_driving.GetComponent<CombineControls>();
		FieldController f = s.LCS.field1_controller_script;
		Crop(f, 3, 5, 10, 30);
		Place(s, 95, 20);
		Play.Run(s, "press ShiftUpButton", "press ShiftUpButton", "stick 0 1", "frames 300", "stick 0 0");
		Assert.Equal(0f, cc.storage);
		Crop(f, 1, 1, 0, 9);
		for (int z = 0; z < 10; z++) for (int x = 0; x < 32; x++) f.SprayFoliage(z, x);
		for (int z = 0; z < 10; z++) for (int x = 0; x < 32; x++) for (int i = 0; i < 4; i++) f.GrowFoliage(z, x, 1);
		Place(s, 95, 4);
		Play.Run(s, "stick 0 1", "frames 300", "stick 0 0");
		Assert.True(cc.storage > 0);
		Assert.Equal(2 * Play.Count(Play.Screen(s)["field1"], "harvested"), cc.storage);
	}

	[Fact]
	public void HeaderLoadsOnItsTrailerAndIsReleasedWhenHitchedAgain () {
		Session s = Play.NewGame();
		Play.Run(s, "walk dealership", "press header_trailer_buy");
		Transform trailer = T("header_trailer");
		Play.Run(s, "walk JDT670", "press VehicleEnter");
		Transform combine = T("JDT670");
		// hitch the header (the combine set on it, as in Hitched), then drive it into the trailer's zone
		combine.position += T("JD_corn_header").position - combine.GetComponent<CombineControls>().hitch.transform.position;
		Play.Run(s, "frames 8", "press AttachImplement");
		Transform header = T("JD_corn_header");
		combine.rotation = Quaternion.Euler(0, 90, 0);
		combine.position += trailer.position + new Vector3(-10, 0, 0) - header.position;
		Play.Run(s, "press ShiftUpButton", "stick 0 1", "frames 120", "stick 0 -1", "frames 10", "stick 0 0");
		Assert.True(Play.Shown(s, "buttons", "AttachHeaderToTrailer"));
		Play.Run(s, "press AttachHeaderToTrailer");
		TrailerControls tc = trailer.GetComponent<TrailerControls>();
		Assert.Same(header.gameObject, tc.attached_header);
		Assert.Null(s.LCS.implement_attached);
		Assert.True((header.position - tc.header_alignment.transform.position).magnitude < 0.01f);
		Assert.True(header.GetComponent<Rigidbody>().isKinematic);
		Assert.False(Play.Shown(s, "buttons", "AttachHeaderToTrailer"));
		// drive the combine's hitch up to the header's again (on the ground: x and z only)
		Vector3 gap = header.position - combine.GetComponent<CombineControls>().hitch.transform.position;
		combine.position += new Vector3(gap.x, 0, gap.z);
		Play.Run(s, "frames 8", "press AttachImplement", "frames 2");
		Assert.Same(header.gameObject, s.LCS.implement_attached);
		Assert.Null(tc.attached_header);
		Assert.Null(trailer.GetComponent<FixedJoint>());
	}
}
