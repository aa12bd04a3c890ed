// The driven machines' prefabs: trucks, tractors and the combine.
// Top speeds per gear (m/s) start R, N, F1..; implements work only between 0 and 7 mph (3.1 m/s), so a
// tractor's and the combine's F1 and F2 are slow enough to till, plant and harvest in.
using UnityEngine;

public static partial class Prefabs {
	static float[] truck_gears = { -4f, 0f, 5f, 10f, 16f, 22f, 28f };
	static float[] tractor_gears = { -3f, 0f, 1.5f, 3f, 5f, 8f, 11f };

	static string[] drive_options = { "VehicleExit", "SwitchVehicle", "FillFuel" };

	//////////////////////////////// trucks ////////////////////////////////

	static GameObject F250 () {
		return Truck("F250", new Vector3(2f, 1.9f, 5.6f), 2500, 100, false);
	}

	// A fuel tanker cannot buy fuel (TruckControls.FillFuel); it pulls at the rear hitch only.
	static GameObject FuelTruck () {
		return Truck("fuel_truck", new Vector3(2.5f, 3f, 8f), 9000, 200, true);
	}

	static GameObject Truck (string name, Vector3 body, float mass, float tank, bool is_fueltanker) {
		float half = body.z / 2;
		GameObject go = Root(name, "Vehicle", mass, body);
		Kit.Add<SaveVehicle>(go).is_truck = true;
		Drive(go, truck_gears, tank, new Vector3(0.8f, 0f, -half - 0.1f));
		TruckControls tc = Kit.Add<TruckControls>(go);
		Vector3 cab = new Vector3(-0.4f, 1.5f, half - 2.5f);
		GameObject[] cams = Cameras(go.transform, cab, half);
		tc.camera1 = cams[0];
		tc.camera2 = cams[1];
		tc.camera3 = cams[2];
		tc.door = Door(go.transform, new Vector3(1f, 0.5f, cab.z));
		tc.door_exit = go.transform.Find("door_exit").gameObject;
		tc.steering_wheel = Kit.Obj("steering_wheel", go.transform, cab + new Vector3(0, -0.3f, 0.4f)).transform;
		tc.wheels = CarWheels(go.transform, 0.85f, half - 1f, -half + 1.2f, 0.4f, 0.45f);
		tc.hitch = Kit.Obj("hitch", go.transform, new Vector3(0, 0, -half - 0.3f));
		// The gooseneck ball in the bed, where the two gooseneck trailers' hitches (0.6 up) meet it.
		if (!is_fueltanker) tc.gooseneck_hitch = Kit.Obj("gooseneck_hitch", go.transform, new Vector3(0, 0.6f, -1.2f));
		tc.is_fueltanker = is_fueltanker;
		tc.vehicle_control_options_string = drive_options;
		return go;
	}

	//////////////////////////////// tractors ////////////////////////////////

	// A tractor pulling at its rear hitch; its trailer_trigger lets it ride a gooseneck trailer.
	static GameObject Tractor (string name) {
		TractorControls tc = TractorBase(name, new Vector3(2.3f, 2.8f, 4.4f), 5000, new Vector3(0, 2.3f, -0.3f), 0.95f, 1.4f, -1.1f, 0.55f, 0.85f, 150);
		tc.hitch = Kit.Obj("hitch", tc.transform, new Vector3(0, 0, -2.6f));
		Trigger("trailer_trigger", tc.transform, new Vector3(0, 0.5f, 0), Vector3.one);
		return tc.gameObject;
	}

	// Self-propelled sprayer: its own tank (storage), booms as wings that fold forward along the body,
	// nozzles and field colliders on the booms. No hitch.
	static GameObject SprayerTractor () {
		TractorControls tc = TractorBase("sprayer_tractor", new Vector3(2.6f, 3.2f, 7f), 9000, new Vector3(0, 3f, 2.2f), 1.1f, 2.3f, -2f, 0.8f, 0.8f, 300);
		Transform t = tc.transform;
		tc.is_sprayer = true;
		tc.has_storage = true;
		tc.max_storage = 1000f;
		tc.left_wing_rotation_in = new Vector3(0, 90, 0);
		tc.right_wing_rotation_in = new Vector3(0, 270, 0);
		tc.left_wing_rotation_out = Vector3.zero;
		tc.right_wing_rotation_out = Vector3.zero;
		tc.left_wing = Folding("left_wing", t, new Vector3(-1.3f, 1.2f, -3.6f), tc.left_wing_rotation_in);
		tc.right_wing = Folding("right_wing", t, new Vector3(1.3f, 1.2f, -3.6f), tc.right_wing_rotation_in);
		tc.field_colliders = Join(FieldColliders(t, 1, -1.3f, 1.3f, 0, -3.6f),
			Join(FieldColliders(tc.left_wing.transform, 2, -6f, 0, -1.2f, 0), FieldColliders(tc.right_wing.transform, 2, 0, 6f, -1.2f, 0)));
		tc.sprayers = new ParticleSystem[] {
			Kit.Add<ParticleSystem>(Kit.Obj("nozzles_l", tc.left_wing.transform, new Vector3(-3f, -1f, 0))),
			Kit.Add<ParticleSystem>(Kit.Obj("nozzles_c", t, new Vector3(0, 0.2f, -3.6f))),
			Kit.Add<ParticleSystem>(Kit.Obj("nozzles_r", tc.right_wing.transform, new Vector3(3f, -1f, 0)))
		};
		tc.vehicle_control_options_string = new string[] { "VehicleExit", "SwitchVehicle", "FillFuel", "FillSprayer",
			"SprayerOn", "SprayerOff", "FoldWings", "UnfoldWings" };
		return tc.gameObject;
	}

	// Four equal wheels, front and rear frames; ArticulatedTractorController keeps a hitched implement on the hitch.
	static GameObject ArticulatedTractor () {
		TractorControls tc = TractorBase("articulated_tractor", new Vector3(3f, 3.2f, 7f), 18000, new Vector3(0, 3f, 0.8f), 1.25f, 2f, -2f, 1f, 1f, 400);
		Transform t = tc.transform;
		tc.hitch = Kit.Obj("hitch", t, new Vector3(0, 0, -3.8f));
		Trigger("trailer_trigger", t, new Vector3(0, 0.5f, 0), Vector3.one);
		ArticulatedTractorController atc = Kit.Add<ArticulatedTractorController>(tc.gameObject);
		atc.wheel_fl = tc.wheels[0].parent;
		atc.wheel_fr = tc.wheels[1].parent;
		atc.wheel_rl = tc.wheels[2].parent;
		atc.wheel_rr = tc.wheels[3].parent;
		atc.model_fl = tc.wheels[0];
		atc.model_fr = tc.wheels[1];
		atc.model_rl = tc.wheels[2];
		atc.model_rr = tc.wheels[3];
		atc.front = Kit.Obj("front", t, new Vector3(0, 0, 1.7f)).transform;
		atc.rear = Kit.Obj("rear", t, new Vector3(0, 0, -1.7f)).transform;
		atc.hitch = tc.hitch.transform;
		return tc.gameObject;
	}

	static TractorControls TractorBase (string name, Vector3 body, float mass, Vector3 cab, float wheel_x, float front, float rear, float r_front, float r_rear, float tank) {
		GameObject go = Root(name, "Vehicle", mass, body);
		Kit.Add<SaveVehicle>(go).is_tractor = true;
		Drive(go, tractor_gears, tank, new Vector3(0.6f, cab.y + 0.8f, cab.z + 1.2f));
		TractorControls tc = Kit.Add<TractorControls>(go);
		GameObject[] cams = Cameras(go.transform, cab, body.z / 2);
		tc.camera1 = cams[0];
		tc.camera2 = cams[1];
		tc.camera3 = cams[2];
		// At mid-body (not at the cab, 2.2 forward on the sprayer), so `walk` lands within the door's 2 m.
		tc.door = Door(go.transform, new Vector3(1f, 0.5f, 0));
		tc.door_exit = go.transform.Find("door_exit").gameObject;
		tc.steering_wheel = Kit.Obj("steering_wheel", go.transform, cab + new Vector3(0, -0.3f, 0.4f)).transform;
		tc.wheels = CarWheels(go.transform, wheel_x, front, rear, r_front, r_rear);
		tc.sprayers = new ParticleSystem[0];
		tc.field_colliders = new Collider[0];
		tc.vehicle_control_options_string = drive_options;
		return tc;
	}

	//////////////////////////////// combine ////////////////////////////////

	// The feeder carries the hitch (a header is parented to it) and the collider that stands for an
	// attached header; feeder down is 15 degrees (HeaderControls harvests above 10). The unloading
	// auger swings out to the left; at its end auger_trigger pours (ParticleSystem) into a wagon
	// beside the combine.
	static GameObject JDT670 () {
		GameObject go = Root("JDT670", "Vehicle", 12000, new Vector3(3.4f, 3.6f, 8f));
		Transform t = go.transform;
		Kit.Add<SaveVehicle>(go).is_combine = true;
		Drive(go, tractor_gears, 400, new Vector3(1f, 3.8f, -3f));
		CombineControls cc = Kit.Add<CombineControls>(go);
		Vector3 cab = new Vector3(0, 3.3f, 2.6f);
		GameObject[] cams = Cameras(t, cab, 4f);
		cc.camera1 = cams[0];
		cc.camera2 = cams[1];
		cc.camera3 = cams[2];
		cc.door = Door(t, new Vector3(1.5f, 0.5f, 0.5f));
		cc.door_exit = t.Find("door_exit").gameObject;
		cc.steering_wheel = Kit.Obj("steering_wheel", t, cab + new Vector3(0, -0.3f, 0.4f)).transform;
		cc.wheels = CarWheels(t, 1.35f, 1.8f, -2.8f, 0.85f, 0.6f);

		cc.feeder_rotation_up = Vector3.zero;
		cc.feeder_rotation_down = new Vector3(15, 0, 0);
		cc.feeder = Folding("feeder", t, new Vector3(0, 1.5f, 4f), cc.feeder_rotation_up);
		cc.hitch = Kit.Obj("hitch", cc.feeder.transform, new Vector3(0, -1.5f, 1f));
		cc.header_collider = Kit.Obj("header_collider", cc.feeder.transform, new Vector3(0, -1.2f, 2.5f));
		Kit.Box(cc.header_collider, Vector3.zero, new Vector3(6f, 1f, 3f), false);
		cc.header_collider.SetActive(false);

		cc.auger_rotation_in = new Vector3(0, 270, 0);
		cc.auger_rotation_out = Vector3.zero;
		cc.auger = Folding("auger", t, new Vector3(-1.6f, 3.2f, -2f), cc.auger_rotation_in);
		cc.auger_audio = Kit.Add<AudioSource>(cc.auger);
		Kit.Add<ParticleSystem>(Trigger("auger_trigger", cc.auger.transform, new Vector3(-5f, 0, 0), new Vector3(1.5f, 1.5f, 1.5f)));

		cc.grain_plane_empty = new Vector3(0, 2.4f, -1.5f);
		cc.grain_plane_full = new Vector3(0, 3.4f, -1.5f);
		cc.grain_plane = GrainPlane(t, cc.grain_plane_empty);
		cc.corn_plane = new Material("corn_plane");
		cc.wheat_plane = new Material("wheat_plane");
		cc.soybeans_plane = new Material("soybeans_plane");

		cc.has_storage = true;
		cc.max_storage = 1000f;
		cc.vehicle_control_options_string = new string[] { "VehicleExit", "SwitchVehicle", "FillFuel",
			"FoldAuger", "UnfoldAuger", "FoldFeeder", "UnfoldFeeder" };
		return go;
	}
}
