// Through the start: enter and leave machines, drive, hitch, ride a trailer, refuel.
using UnityEngine;
using Xunit;

public class DrivingTests {
	static int Number (Session s, string key) {
		return int.Parse(Play.Screen(s)[key].TrimEnd('%'));
	}

	static bool CamOn (GameObject v, string cam) {
		return v.transform.Find(cam).gameObject.activeSelf;
	}

	// Throttle in F1 until the button named by the game's field shows (as a player watches for it), then brake.
	static void CreepUntil (Session s, GameObject button) {
		Play.Run(s, "press ShiftUpButton", "stick 0 1");
		for (int i = 0; i < 400 && !button.activeInHierarchy; i++) Play.Run(s, "frames 1");
		Play.Run(s, "stick 0 -1", "frames 10", "stick 0 0");
	}

	// The machine as the player would have driven it there (a drive across the lot is over 1000 frames).
	static void Place (GameObject v, Vector3 pos, float yaw) {
		v.transform.position = pos;
		v.transform.rotation = Quaternion.Euler(0, yaw, 0);
	}

	[Fact]
	public void EnterCycleCamerasSwitchExitAndGoHome () {
		Session s = Play.NewGame();
		Assert.False(Play.Shown(s, "buttons", "VehicleEnter"));
		Play.Run(s, "walk CASEIH956XL");
		Assert.True(Play.Shown(s, "buttons", "EnterVehicleButton"));
		Play.Run(s, "press EnterVehicleButton");
		GameObject tractor = GameObject.Find("CASEIH956XL");
		Assert.Same(tractor, s.LCS.vehicle_driving);
		Assert.False(s.LCS.player.activeSelf);
		Assert.True(Play.Shown(s, "panels", "VehiclePanel"));
		Assert.True(CamOn(tractor, "camera1"));
		Play.Run(s, "press CameraButton");
		Assert.True(CamOn(tractor, "camera2") && !CamOn(tractor, "camera1"));
		Play.Run(s, "press CameraButton");
		Assert.True(CamOn(tractor, "camera3") && !CamOn(tractor, "camera2"));
		Play.Run(s, "press CameraButton");
		Assert.True(CamOn(tractor, "camera1") && !CamOn(tractor, "camera3"));

		Play.Run(s, "press ActionButton", "press SwitchVehicle");
		GameObject combine = GameObject.Find("JDT670");
		Assert.Same(combine, s.LCS.vehicle_driving);
		Assert.False(CamOn(tractor, "camera1"));
		Assert.True(CamOn(combine, "camera1"));
		Assert.False(s.LCS.player.activeSelf);

		Play.Run(s, "press ActionButton", "press VehicleExit");
		Assert.True(s.LCS.player.activeSelf);
		Assert.False(s.LCS.inside_vehicle);
		Assert.False(Play.Shown(s, "panels", "VehiclePanel"));
		Assert.False(CamOn(combine, "camera1"));
		Play.Run(s, "press GoHome");
		Assert.Equal(s.LCS.house_spawn.transform.position, s.LCS.player.transform.position);
		// The enter button hid mid-press; beside another machine the player stays out until it is touched.
		Play.Run(s, "walk F250", "frames 1");
		Assert.False(s.LCS.inside_vehicle);

		// Parked facing +x, the tractor's door is on its own right: `walk` leads there and the player gets in.
		Place(tractor, tractor.transform.position, 90);
		Play.Run(s, "walk CASEIH956XL", "press VehicleEnter");
		Assert.Same(tractor, s.LCS.vehicle_driving);
		Assert.True(s.LCS.inside_vehicle);
	}

	[Fact]
	public void DriveWithStickTiltShiftAndKeys () {
		Session s = Play.NewGame();
		Play.Run(s, "walk F250", "press VehicleEnter");
		GameObject truck = s.LCS.vehicle_driving;
		ParticleSystem exhaust = truck.transform.Find("exhaust").GetComponent<ParticleSystem>();
		Vector3 start = truck.transform.position;
		float idle = exhaust.emissionRate;
		Assert.Equal("N", Play.Screen(s)["label LabelGear"]);

		// 360 frames of full throttle burn 0.6 l of the 100 l tank at 75 %.
		Play.Run(s, "press ShiftUpButton", "stick 0 1", "frames 360");
		Assert.Equal("F1", Play.Screen(s)["label LabelGear"]);
		Assert.InRange(Number(s, "label LabelSpeed"), 1, 20);
		Assert.InRange(Number(s, "label LabelGas"), 1, 74);
		Assert.True(truck.transform.position.z > start.z + 20);
		Assert.True(exhaust.isPlaying);
		Assert.True(exhaust.emissionRate > idle + 5);

		Play.Run(s, "tilt 0.5", "frames 30", "tilt 0");
		Assert.InRange(truck.transform.eulerAngles.y, 5f, 120f);

		Play.Run(s, "stick 0 -1", "frames 30", "stick 0 0", "press ShiftDownButton", "press ShiftDownButton");
		Assert.Equal("0", Play.Screen(s)["label LabelSpeed"]);
		Assert.Equal("R1", Play.Screen(s)["label LabelGear"]);
		Vector3 stopped = truck.transform.position;
		Play.Run(s, "axis Throttle 1", "frames 30", "axis Throttle 0");
		Assert.True(Number(s, "label LabelSpeed") > 0);
		Assert.True(Vector3.Dot(truck.transform.position - stopped, truck.transform.forward) < -0.5f);

		// The shift keys, and a gamepad once the settings take the controller instead of tilt.
		Play.Run(s, "stick 0 -1", "frames 30", "stick 0 0", "key ShiftUp", "key ShiftUp");
		Assert.Equal("F1", Play.Screen(s)["label LabelGear"]);
		Play.Run(s, "press Menu", "toggle TiltSteerCheckbox off", "toggle ControllerCheckbox on", "press SettingsOK", "gamepad on");
		stopped = truck.transform.position;
		Play.Run(s, "axis JL_Vertical 1", "frames 30", "axis JL_Vertical 0");
		Assert.True(Number(s, "label LabelSpeed") > 0);
		Assert.True(Vector3.Dot(truck.transform.position - stopped, truck.transform.forward) > 0.5f);
	}

	[Fact]
	public void HitchFollowAndUnhitch () {
		Session s = Play.NewGame();
		// Each entry lifts the tractor 0.1; driven, it settles back on its wheels.
		for (int i = 0; i < 4; i++) Play.Run(s, "walk CASEIH956XL", "press VehicleEnter", "press ActionButton", "press VehicleExit");
		Play.Run(s, "walk CASEIH956XL", "press VehicleEnter");
		GameObject tractor = s.LCS.vehicle_driving;
		GameObject cultivator = GameObject.Find("IH_cultivator_small");
		// Heading west along the front of the lot's implements, past the grain wagon, toward the cultivator's hitch.
		Place(tractor, new Vector3(-60, tractor.transform.position.y, -17.2f), 270);
		CreepUntil(s, s.LCS.button_attachimplement);
		Assert.True(Play.Shown(s, "buttons", "AttachImplement"));
		Play.Run(s, "press AttachImplement");
		Assert.Same(cultivator, s.LCS.implement_attached);
		Assert.False(Play.Shown(s, "buttons", "AttachImplement"));
		Assert.InRange(tractor.transform.position.y, 0.45f, 0.55f);
		Assert.InRange(cultivator.transform.position.y, 0.45f, 0.55f);

		Transform hitch = tractor.transform.Find("hitch");
		Transform impl_hitch = cultivator.transform.Find("hitch");
		Vector3 before = cultivator.transform.position;
		Play.Run(s, "stick 0 1", "frames 60", "stick 0 0");
		Assert.True(Vector3.Distance(before, cultivator.transform.position) > 2f);
		// The joint carries it in the physics step, before the tractor's move of that frame.
		Assert.True(Vector3.Distance(hitch.position, impl_hitch.position) < 0.2f);

		Play.Run(s, "press ActionButton");
		Assert.True(Play.Shown(s, "buttons", "DetachImplement"));
		Play.Run(s, "press DetachImplement");
		Assert.Null(s.LCS.implement_attached);
		before = cultivator.transform.position;
		Play.Run(s, "stick 0 1", "frames 30", "stick 0 0");
		Assert.Equal(before, cultivator.transform.position);
	}

	[Fact]
	public void LoadTractorOnTrailerAndOff () {
		Session s = Play.NewGame();
		Play.Run(s, "walk dealership", "press gooseneck_trailer_buy", "walk CASEIH956XL", "press VehicleEnter");
		GameObject tractor = s.LCS.vehicle_driving;
		GameObject trailer = GameObject.Find("gooseneck_trailer");
		// Behind the bought trailer's ramp, heading up onto its deck.
		Place(tractor, trailer.transform.position + new Vector3(0, 0.1f, -12), 0);
		CreepUntil(s, s.LCS.button_attachtotrailer);
		Assert.True(Play.Shown(s, "buttons", "AttachToTrailer"));
		Play.Run(s, "press AttachToTrailer");
		FixedJoint joint = tractor.GetComponent<FixedJoint>();
		Assert.NotNull(joint);
		Assert.Same(trailer.GetComponent<Rigidbody>(), joint.connectedBody);
		Assert.True(Play.Shown(s, "buttons", "DetachFromTrailer"));
		Assert.False(Play.Shown(s, "buttons", "AttachToTrailer"));

		Play.Run(s, "press ShiftUpButton", "stick 0 1", "frames 20", "stick 0 0");
		Assert.Equal("N", Play.Screen(s)["label LabelGear"]);

		Play.Run(s, "press DetachFromTrailer");
		Assert.True(tractor.GetComponent<FixedJoint>() == null);
		Assert.False(Play.Shown(s, "buttons", "DetachFromTrailer"));
		Assert.True(Play.Shown(s, "buttons", "AttachToTrailer"));

		// Loaded again and left on the trailer, it rides along when the F250 tows the trailer away.
		Play.Run(s, "press AttachToTrailer", "press ActionButton", "press VehicleExit", "walk F250", "press VehicleEnter");
		GameObject truck = s.LCS.vehicle_driving;
		Vector3 from = tractor.transform.position, load = from - trailer.transform.position;
		Place(truck, trailer.transform.Find("hitch").position - truck.transform.Find("gooseneck_hitch").localPosition, 0);
		Play.Run(s, "frames 10", "press AttachImplement", "press ShiftUpButton", "stick 0 1", "frames 60", "stick 0 0", "frames 5");
		Assert.True(tractor.transform.position.z > from.z + 2f);
		Assert.True(Vector3.Distance(load, tractor.transform.position - trailer.transform.position) < 0.2f);
	}

	[Fact]
	public void RefuelTo97PercentPaidPerLitre () {
		Session s = Play.NewGame();
		Play.Run(s, "walk F250", "press VehicleEnter", "press ActionButton");
		FuelTank tank = s.LCS.vehicle_driving.GetComponent<FuelTank>();
		Assert.Equal("75%", Play.Screen(s)["label LabelGas"]);
		Play.Run(s, "hold FillFuel 100");
		Assert.InRange(Number(s, "label LabelGas"), 97, 98);
		Assert.InRange(tank.currentFuel, 97f, 99f);
		float litres = tank.currentFuel - 75f;
		Assert.InRange(15000f - s.LCS.player_money, s.LCS.fuel_price * litres - 0.05f, s.LCS.fuel_price * litres + 0.05f);
		Assert.Equal("14.99k", Play.Screen(s)["label LabelMoney"]);
	}

	// Reach of a hitch: a combine's feeder takes a header only within 0.8; a gooseneck trailer hitches
	// only at a truck's gooseneck ball, never at its rear hitch.
	[Fact]
	public void HitchReachForCombineAndGooseneck () {
		Session s = Play.NewGame();
		Play.Run(s, "walk dealership", "press gooseneck_trailer_buy", "walk F250", "press VehicleEnter");
		GameObject truck = s.LCS.vehicle_driving;
		GameObject trailer = GameObject.Find("gooseneck_trailer");
		Vector3 th = trailer.transform.Find("hitch").position;
		// Backed up to the trailer: first the rear hitch, then the gooseneck ball over the trailer's hitch.
		Place(truck, th - truck.transform.Find("hitch").localPosition + new Vector3(0, -0.5f, 0), 0);
		Play.Run(s, "frames 10");
		Assert.False(Play.Shown(s, "buttons", "AttachImplement"));
		Transform ball = truck.transform.Find("gooseneck_hitch");
		Place(truck, th - ball.localPosition, 0);
		Play.Run(s, "frames 10");
		Assert.True(Play.Shown(s, "buttons", "AttachImplement"));
		Play.Run(s, "press AttachImplement");
		Assert.Same(trailer, s.LCS.implement_attached);
		Assert.True(Vector3.Distance(ball.position, trailer.transform.Find("hitch").position) < 0.05f);

		Play.Run(s, "press ActionButton", "press SwitchVehicle", "press ActionButton", "press SwitchVehicle");
		GameObject combine = s.LCS.vehicle_driving;
		Assert.Equal("JDT670", combine.name);
		GameObject header = GameObject.Find("JD_corn_header");
		Vector3 reach = header.transform.position - (combine.transform.Find("feeder/hitch").position - combine.transform.position);
		Place(combine, reach + new Vector3(0, 0, -0.9f), 0);
		Play.Run(s, "frames 10");
		Assert.False(Play.Shown(s, "buttons", "AttachImplement"));
		Place(combine, reach + new Vector3(0, 0, -0.5f), 0);
		Play.Run(s, "frames 10");
		Assert.True(Play.Shown(s, "buttons", "AttachImplement"));
		// Hitched and left again, the header no longer takes the combine's speed.
		Play.Run(s, "press AttachImplement", "press ActionButton", "press DetachImplement", "press ShiftUpButton", "stick 0 1", "frames 30");
		Assert.Null(s.LCS.implement_attached);
		Assert.NotEqual("0", Play.Screen(s)["label LabelSpeed"]);
		Assert.Equal(0f, header.GetComponent<HeaderControls>().vehicle_speed);
	}

	// A fuel tanker cannot buy fuel, and a player without the money for a frame's worth gets none.
	[Fact]
	public void RefuelRefusedForTankerAndWithoutMoney () {
		Session s = Play.NewGame();
		s.LCS.player_money = 60000; // as if earned on the farm: the tanker costs 45000
		Play.Run(s, "walk dealership", "press fuel_truck_buy", "walk fuel_truck", "press VehicleEnter", "press ActionButton");
		Assert.Equal("fuel_truck", s.LCS.vehicle_driving.name);
		Play.Run(s, "hold FillFuel 30");
		Assert.Equal("75%", Play.Screen(s)["label LabelGas"]);
		Assert.Equal(15000f, s.LCS.player_money);

		Play.Run(s, "press SwitchVehicle", "press ActionButton");
		Assert.Equal("F250", s.LCS.vehicle_driving.name);
		s.LCS.player_money = 0.1f; // less than one frame's fuel (0.17)
		Play.Run(s, "hold FillFuel 30");
		Assert.Equal("75%", Play.Screen(s)["label LabelGas"]);
		Assert.Equal(0.1f, s.LCS.player_money);
	}
}
