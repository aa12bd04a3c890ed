// The implements' prefabs: planters, cultivator, headers, trailers and the hay tools.
// Every hitch point is at the root's height (0.6 up for the gooseneck trailers, as the truck's
// gooseneck ball), in front of the implement, so a vehicle's hitch backed within 1 m of it attaches.
// Disc and planter wheels sit at wheels_down (raised) and move 0.1 per second toward wheels_up while
// LowerImplement is held; 2.1 s of it lowers them to work.
using UnityEngine;

public static partial class Prefabs {
	static string[] tillage_options = { "RaiseImplement", "LowerImplement", "DetachImplement" };

	static GameObject Planter (string name, bool planter_only, int rows, float width) {
		GameObject go = Implement(name, 1800, new Vector3(width, 1.2f, 2f));
		Kit.Add<SaveVehicle>(go).is_planter = true;
		PlanterControls pc = Kit.Add<PlanterControls>(go);
		pc.hitch = Kit.Obj("hitch", go.transform, new Vector3(0, 0, 2.5f));
		pc.wheels_down = -0.1f;
		pc.wheels_up = 0.2f;
		pc.wheels = ImplWheels(go.transform, width / 2 - 0.3f, pc.wheels_down, -0.2f);
		pc.field_colliders = FieldColliders(go.transform, rows, -width / 2, width / 2, 0, -0.8f);
		pc.is_planter_only = planter_only;
		pc.has_storage = true;
		pc.max_storage = planter_only ? 1000f : 1500f;
		pc.implement_control_options_string = tillage_options;
		return go;
	}

	// Wings fold up over the frame (about z) and carry a field collider each.
	static GameObject Cultivator () {
		GameObject go = Implement("IH_cultivator_small", 2500, new Vector3(3f, 1f, 3f));
		Transform t = go.transform;
		Kit.Add<SaveVehicle>(go).is_disc = true;
		DiscControls dc = Kit.Add<DiscControls>(go);
		dc.hitch = Kit.Obj("hitch", t, new Vector3(0, 0, 2.8f));
		dc.wheels_down = -0.1f;
		dc.wheels_up = 0.2f;
		dc.wheels = ImplWheels(t, 1.2f, dc.wheels_down, -0.3f);
		dc.left_wing_rotation_in = new Vector3(0, 0, 280);
		dc.right_wing_rotation_in = new Vector3(0, 0, 80);
		dc.left_wing_rotation_out = Vector3.zero;
		dc.right_wing_rotation_out = Vector3.zero;
		dc.left_wing = Folding("left_wing", t, new Vector3(-1.5f, 0.3f, -0.3f), dc.left_wing_rotation_in);
		dc.right_wing = Folding("right_wing", t, new Vector3(1.5f, 0.3f, -0.3f), dc.right_wing_rotation_in);
		dc.field_colliders = Join(FieldColliders(t, 2, -1.5f, 1.5f, 0, -0.3f),
			Join(FieldColliders(dc.left_wing.transform, 1, -2.4f, 0, -0.3f, 0), FieldColliders(dc.right_wing.transform, 1, 0, 2.4f, -0.3f, 0)));
		dc.max_storage = 1f;
		dc.implement_control_options_string = new string[] { "RaiseImplement", "LowerImplement", "FoldWings", "UnfoldWings", "DetachImplement" };
		return go;
	}

	// The hitch is the root itself, at the back of the header, so the -20 degree tilt a combine gives it
	// leaves the hitch in place. header_collider is its body (switched off while on a feeder);
	// header_trailer_trigger meets a header trailer's zone.
	static GameObject Header (string name, bool draper, float width) {
		GameObject go = Implement(name, 1500, Vector3.zero);
		Transform t = go.transform;
		Kit.Add<SaveVehicle>(go).is_header = true;
		HeaderControls hc = Kit.Add<HeaderControls>(go);
		hc.hitch = Kit.Obj("hitch", t, Vector3.zero);
		hc.header_collider = Kit.Obj("header_collider", t, Vector3.zero);
		Kit.Box(hc.header_collider, new Vector3(0, 0.6f, 1.5f), new Vector3(width, 1.2f, 3f), false);
		Trigger("header_trailer_trigger", t, new Vector3(0, 0.6f, 1.5f), new Vector3(width, 1.2f, 3f));
		hc.auger = Kit.Obj("auger", t, new Vector3(0, 0.5f, 1.2f));
		hc.field_colliders = FieldColliders(t, draper ? 6 : 4, -width / 2, width / 2, 0, 2.5f);
		hc.cutter = Kit.Add<AudioSource>(go);
		hc.is_cornhead = !draper;
		hc.is_draper = draper;
		hc.tines = new Transform[0];
		if (draper) {
			hc.tine_wheel = Kit.Obj("reel", t, new Vector3(0, 1.4f, 2.2f));
			hc.tines = new Transform[6];
			for (int i = 0; i < 6; i++) {
				float a = i * Mathf.PI / 3;
				hc.tines[i] = Kit.Obj("tine_" + i, hc.tine_wheel.transform, new Vector3(0, Mathf.Sin(a) * 0.6f, Mathf.Cos(a) * 0.6f)).transform;
			}
			hc.teeth = Kit.Obj("knife", t, new Vector3(0, 0.1f, 3f));
		}
		hc.implement_control_options_string = new string[] { "HeaderOn", "HeaderOff", "DetachImplement" };
		return go;
	}

	//////////////////////////////// trailers ////////////////////////////////

	static TrailerControls Trailer (GameObject go, Vector3 hitch, float wheel_z) {
		Kit.Add<SaveVehicle>(go).is_trailer = true;
		TrailerControls tc = Kit.Add<TrailerControls>(go);
		tc.hitch = Kit.Obj("hitch", go.transform, hitch);
		tc.wheels = Wheels(ImplWheels(go.transform, 1.1f, -0.1f, wheel_z));
		tc.header_uoid = string.Empty;
		tc.cow_models = new GameObject[0];
		tc.sheep_models = new GameObject[0];
		tc.pig_models = new GameObject[0];
		tc.implement_control_options_string = new string[] { "DetachImplement" };
		return tc;
	}

	// grain_tank (GrainTrailerUnload) takes grain from a combine's auger_trigger or another wagon's
	// wagon_auger_trigger and gives it to the elevator or a bin; auger_trigger is what a grain bin
	// fills from; wagon_auger_trigger, out to the left, pours into a wagon beside this one.
	static GameObject GrainWagon () {
		GameObject go = Implement("grain_wagon", 3000, new Vector3(2.6f, 2.8f, 5f));
		Transform t = go.transform;
		TrailerControls tc = Trailer(go, new Vector3(0, 0, 3.5f), -0.5f);
		tc.has_storage = true;
		tc.max_storage = 1500f;
		GameObject tank = Trigger("grain_tank", t, new Vector3(0, 2f, 0), new Vector3(2.6f, 3.6f, 4.6f));
		Kit.Add<ParticleSystem>(tank);
		Kit.Add<GrainTrailerUnload>(tank);
		tc.grain_unloading = Kit.Add<AudioSource>(tank);
		Trigger("auger_trigger", t, new Vector3(-2f, 1.5f, 1.8f), Vector3.one);
		GameObject spout = Trigger("wagon_auger_trigger", t, new Vector3(-3.5f, 2.5f, 1.8f), Vector3.one);
		Kit.Add<ParticleSystem>(spout);
		tc.auger_audio = Kit.Add<AudioSource>(spout);
		tc.grain_plane_empty = new Vector3(0, 0.8f, 0);
		tc.grain_plane_full = new Vector3(0, 2.6f, 0);
		tc.grain_plane = GrainPlane(t, tc.grain_plane_empty);
		tc.corn_plane = new Material("corn_plane");
		tc.wheat_plane = new Material("wheat_plane");
		tc.soybeans_plane = new Material("soybeans_plane");
		return go;
	}

	// The trigger on the root is HeaderTrailer's zone (it names the root as the active header trailer).
	// A loaded header lies across the deck, its back on header_alignment, at hitch height (0.1 up, as a
	// combine's hitch) so the combine can take it again.
	static GameObject HeaderTransport () {
		GameObject go = Implement("header_trailer", 2000, Vector3.zero);
		Kit.Box(go, new Vector3(0, 1.5f, 0), new Vector3(5f, 3f, 11f), true);
		TrailerControls tc = Trailer(go, new Vector3(0, 0, 5f), -1f);
		tc.is_headertrailer = true;
		tc.header_alignment = Kit.Obj("header_alignment", go.transform, new Vector3(-1.5f, 0.1f, 0));
		Kit.Add<HeaderTrailer>(go);
		return go;
	}

	// Carries a vehicle: the deck trigger (TrailerAttachTriggerScript) meets a vehicle's trailer_trigger.
	static GameObject GooseneckTrailer () {
		GameObject go = Implement("gooseneck_trailer", 3500, new Vector3(2.5f, 0.6f, 10f));
		Transform t = go.transform;
		TrailerControls tc = Gooseneck(go);
		tc.ramp_rotation_in = new Vector3(80, 0, 0);
		tc.ramp_rotation_out = new Vector3(345, 0, 0);
		tc.ramp = Folding("ramp", t, new Vector3(0, 0.5f, -5f), tc.ramp_rotation_in);
		Kit.Add<TrailerAttachTriggerScript>(Trigger("deck", t, new Vector3(0, 1f, -1f), new Vector3(2.4f, 2f, 7f)));
		tc.implement_control_options_string = new string[] { "FoldRamp", "UnfoldRamp", "DetachImplement" };
		return go;
	}

	// Livestock trailer: storage counts head (10), livestock_trigger meets the yard and the barn's trigger.
	static GameObject LivestockTrailer () {
		GameObject go = Implement("gooseneck_lst", 3000, new Vector3(2.5f, 2.4f, 9f));
		Transform t = go.transform;
		TrailerControls tc = Gooseneck(go);
		tc.is_livestocktrailer = true;
		tc.has_storage = true;
		tc.max_storage = 10f;
		Trigger("livestock_trigger", t, new Vector3(0, 1.2f, 0), new Vector3(2.5f, 2f, 9f));
		tc.cow_models = Animals(t, "cow");
		tc.sheep_models = Animals(t, "sheep");
		tc.pig_models = Animals(t, "pig");
		return go;
	}

	// Hitch up at the truck's gooseneck ball height; the jack stands stand down while parked.
	static TrailerControls Gooseneck (GameObject go) {
		TrailerControls tc = Trailer(go, new Vector3(0, 0.6f, 5.6f), -3.5f);
		tc.supports_up = new Vector3(0, 0.3f, 4.8f);
		tc.supports_down = new Vector3(0, -0.2f, 4.8f);
		GameObject supports = Kit.Obj("supports", go.transform, tc.supports_down);
		Kit.Box(supports, Vector3.zero, new Vector3(0.3f, 0.8f, 0.3f), false);
		tc.trailer_supports = supports.transform;
		return tc;
	}

	static GameObject[] Animals (Transform t, string kind) {
		GameObject[] models = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			models[i] = Kit.Obj(kind + "_" + i, t, new Vector3(0, 0.8f, -3f + 3f * i));
			models[i].SetActive(false);
		}
		return models;
	}

	//////////////////////////////// hay tools ////////////////////////////////

	static HaymakingControls HayTool (GameObject go, float hitch_z, float wheel_x, float wheel_z, float max_storage, string[] options) {
		Kit.Add<SaveVehicle>(go).is_haymaking = true;
		HaymakingControls hc = Kit.Add<HaymakingControls>(go);
		hc.hitch = Kit.Obj("hitch", go.transform, new Vector3(0, 0, hitch_z));
		hc.wheels = ImplWheels(go.transform, wheel_x, -0.1f, wheel_z);
		hc.max_storage = max_storage;
		hc.field_colliders = new Collider[0];
		hc.implement_control_options_string = options;
		return hc;
	}

	// max_storage 1 for mower and rake: they work while storage (always 0) is below it.
	static GameObject Mower () {
		GameObject go = Implement("disc_mower", 1200, new Vector3(3.2f, 1f, 1.6f));
		HaymakingControls hc = HayTool(go, 2.2f, 1.4f, 0, 1f, new string[] { "MowerOn", "MowerOff", "DetachImplement" });
		hc.is_mower = true;
		hc.field_colliders = FieldColliders(go.transform, 3, -1.5f, 1.5f, 0, -0.5f);
		hc.mower_sound = Kit.Add<AudioSource>(go);
		return go;
	}

	static GameObject Rake () {
		GameObject go = Implement("wheel_rake", 900, new Vector3(3.5f, 1f, 3f));
		HaymakingControls hc = HayTool(go, 2.5f, 1.2f, -1.2f, 1f, new string[] { "RakeOn", "RakeOff", "DetachImplement" });
		hc.is_rake = true;
		hc.rake_tines_left = Kit.Obj("rake_tines_left", go.transform, new Vector3(-1.2f, 0.3f, -0.3f)).transform;
		hc.rake_tines_right = Kit.Obj("rake_tines_right", go.transform, new Vector3(1.2f, 0.3f, -0.3f)).transform;
		hc.field_colliders = FieldColliders(go.transform, 2, -1.8f, 1.8f, 0, -0.3f);
		hc.hayrake_sound = Kit.Add<AudioSource>(go);
		return go;
	}

	// The baler faces +x like the lot (the dealership and ResetVehiclePos put its wagon at
	// (-2.933, 0, 0.9552) from it in world axes, which is then behind it); its CharacterJoint carries the
	// wagon, and its haywagon_trigger, over the wagon, meets the HayTrigger. 120 bales fill the wagon.
	static GameObject Baler () {
		GameObject go = Implement("JD348", 2500, new Vector3(2.6f, 2.2f, 4f));
		Transform t = go.transform;
		HaymakingControls hc = HayTool(go, 3.2f, 1.3f, -0.5f, 120f, new string[] { "BalerOn", "BalerOff", "DetachImplement" });
		hc.is_baler = true;
		hc.field_colliders = FieldColliders(t, 1, -1f, 1f, 0, 1.5f);
		hc.baler_auger = Kit.Obj("baler_auger", t, new Vector3(0, 0.5f, 1.2f)).transform;
		hc.baler_tines = Kit.Obj("baler_tines", t, new Vector3(0, 0.2f, 1.6f)).transform;
		hc.baler_wheel = hc.wheels[0].transform;
		hc.baler_wagon_wheel1 = Kit.Obj("wagon_wheel_1", t, new Vector3(-0.6f, 0, -2.2f)).transform;
		hc.baler_wagon_wheel2 = Kit.Obj("wagon_wheel_2", t, new Vector3(0.6f, 0, -2.2f)).transform;
		hc.baler_sound = Kit.Add<AudioSource>(go);
		Trigger("haywagon_trigger", t, new Vector3(-1f, 1f, -3f), new Vector3(2.6f, 2f, 5f));
		Kit.Add<CharacterJoint>(go);
		t.rotation = Quaternion.Euler(0, 90, 0);
		return go;
	}

	// Tagged hay_wagon, so it is never in active_implements; the baler drives it. Faces +x as the baler.
	static GameObject HayWagon () {
		GameObject go = Root("hay_wagon", "hay_wagon", 2000, new Vector3(2.5f, 1.2f, 5f));
		Kit.Add<ImplementController>(go);
		HaymakingControls hc = HayTool(go, 3.2f, 1.1f, 0, 120f, new string[0]);
		hc.is_haywagon = true;
		hc.bales_parent = Kit.Obj("bales", go.transform, new Vector3(0, 1.2f, 0));
		for (int i = 0; i < 120; i++) {
			GameObject bale = Kit.Obj("bale_" + i, hc.bales_parent.transform, new Vector3(-0.8f + 0.8f * (i % 3), 0.5f * (i / 24), -2.1f + 0.6f * (i / 3 % 8)));
			bale.SetActive(false);
		}
		go.transform.rotation = Quaternion.Euler(0, 90, 0);
		return go;
	}
}
