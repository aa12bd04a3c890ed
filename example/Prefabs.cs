// The machines' prefabs: what the game's prefab assets hold, built once as assets for Resources.Load.
// Machines are built facing +z with the root 0.5 above their wheels' ground (the lot and the dealership
// put roots at y 0.5), so every hitch and hitch point sits at the same height. Only the seven start
// machines keep a place of their own: AddStartEquipment leaves them at their prefab pose, a row in the lot.
using UnityEngine;

public static partial class Prefabs {
	internal static Color sky = new Color(0.55f, 0.7f, 0.9f);

	public static void RegisterAll () {
		EngineHost.BeginPrefab();
		EngineHost.RegisterPrefab("Vehicles/Trucks/F250", Lot(F250(), -15));
		EngineHost.RegisterPrefab("Vehicles/Tractors/CASEIH956XL", Lot(Tractor("CASEIH956XL"), -25));
		EngineHost.RegisterPrefab("Vehicles/Combines/JDT670", Lot(JDT670(), -35));
		EngineHost.RegisterPrefab("Implements/IH400", Lot(Planter("IH400", true, 4, 3f), -45));
		EngineHost.RegisterPrefab("Implements/grain_wagon", Lot(GrainWagon(), -55));
		EngineHost.RegisterPrefab("Implements/IH_cultivator_small", Lot(Cultivator(), -65));
		EngineHost.RegisterPrefab("Implements/JD_corn_header", Lot(Header("JD_corn_header", false, 6f), -75));

		EngineHost.RegisterPrefab("Vehicles/Trucks/fuel_truck", FuelTruck());
		EngineHost.RegisterPrefab("Vehicles/Tractors/sprayer_tractor", SprayerTractor());
		EngineHost.RegisterPrefab("Vehicles/Tractors/articulated_tractor", ArticulatedTractor());
		EngineHost.RegisterPrefab("Implements/grain_drill", Planter("grain_drill", false, 6, 6f));
		EngineHost.RegisterPrefab("Implements/draper_header", Header("draper_header", true, 9f));
		EngineHost.RegisterPrefab("Implements/header_trailer", HeaderTransport());
		EngineHost.RegisterPrefab("Implements/gooseneck_trailer", GooseneckTrailer());
		EngineHost.RegisterPrefab("Implements/gooseneck_lst", LivestockTrailer());
		EngineHost.RegisterPrefab("Implements/JD348", Baler());
		EngineHost.RegisterPrefab("Implements/hay_wagon", HayWagon());
		EngineHost.RegisterPrefab("Implements/disc_mower", Mower());
		EngineHost.RegisterPrefab("Implements/wheel_rake", Rake());
		EngineHost.EndPrefab();
	}

	// A start machine's place in the lot: a row along x at z -20, facing +z, so each door is apart.
	static GameObject Lot (GameObject go, float x) {
		go.transform.position = new Vector3(x, 0.5f, -20);
		return go;
	}

	// Root of every machine: tag, rigidbody and, when a size is given, a body box standing on the root.
	static GameObject Root (string name, string tag, float mass, Vector3 body) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		Kit.Add<Rigidbody>(go).mass = mass;
		if (body != Vector3.zero) Kit.Box(go, new Vector3(0, body.y / 2, 0), body, false);
		return go;
	}

	static GameObject Trigger (string name, Transform parent, Vector3 pos, Vector3 size) {
		GameObject go = Kit.Obj(name, parent, pos);
		Kit.Box(go, Vector3.zero, size, true);
		return go;
	}

	// Part turned by WingMovement (wings, ramp, auger, feeder), built in its folded pose.
	static GameObject Folding (string name, Transform parent, Vector3 pos, Vector3 folded) {
		GameObject go = Kit.Obj(name, parent, pos);
		go.transform.localEulerAngles = folded;
		Kit.Add<WingMovement>(go);
		return go;
	}

	// The boxes whose bounds the controls hand to FieldController: n side by side from x0 to x1.
	static Collider[] FieldColliders (Transform parent, int n, float x0, float x1, float y, float z) {
		Collider[] cols = new Collider[n];
		float w = (x1 - x0) / n;
		for (int i = 0; i < n; i++) {
			GameObject go = Kit.Obj("field_collider_" + i, parent, new Vector3(x0 + w * (i + 0.5f), y, z));
			cols[i] = Kit.Box(go, Vector3.zero, new Vector3(w, 0.5f, 1f), true);
		}
		return cols;
	}

	static T[] Join<T> (T[] a, T[] b) {
		T[] all = new T[a.Length + b.Length];
		a.CopyTo(all, 0);
		b.CopyTo(all, a.Length);
		return all;
	}

	//////////////////////////////// driven machines ////////////////////////////////

	// Drive parts: controllers, drivetrain (top speed per gear: R, N, F1..), fuel, engine sound, exhaust.
	// MobileCarController starts disabled; CarDynamics.SetController("mobile") enables it on entering.
	static void Drive (GameObject go, float[] gears, float tank, Vector3 exhaust) {
		Kit.Add<VehicleController>(go);
		Kit.Add<CarDynamics>(go);
		Drivetrain dt = Kit.Add<Drivetrain>(go);
		dt.topSpeeds = gears;
		FuelTank ft = Kit.Add<FuelTank>(go);
		ft._tankCapacity = tank;
		ft._currentFuel = tank * 0.75f;
		Kit.Add<MobileCarController>(go).enabled = false;
		SoundController sc = Kit.Add<SoundController>(go);
		sc.audio_sources = new AudioSource[] { Kit.Add<AudioSource>(Kit.Obj("engine_sound", go.transform, Vector3.zero)) };
		GameObject ex = Kit.Obj("exhaust", go.transform, exhaust);
		Kit.Add<ParticleSystem>(ex);
		Kit.Add<ExhaustController>(ex);
	}

	// camera1 in the cab, camera2 behind, camera3 in front looking back; all off until the machine is entered.
	static GameObject[] Cameras (Transform t, Vector3 cab, float length) {
		return new GameObject[] {
			Cam("camera1", t, cab, Vector3.zero),
			Cam("camera2", t, new Vector3(0, cab.y + 3f, -length - 6f), new Vector3(15, 0, 0)),
			Cam("camera3", t, new Vector3(0, cab.y + 1f, length + 5f), new Vector3(10, 180, 0))
		};
	}

	static GameObject Cam (string name, Transform t, Vector3 pos, Vector3 euler) {
		GameObject go = Kit.Obj(name, t, pos);
		go.transform.localEulerAngles = euler;
		go.tag = "MainCamera";
		Kit.Add<Camera>(go).backgroundColor = sky;
		go.SetActive(false);
		return go;
	}

	// The door on the right (+x) side, where `walk` puts the player. door_exit is 2.5 m further out, so
	// the player leaves the door's 2 m reach, and 2.5 below the root: ExitVehicle puts the player 3
	// above it, at door height (y 1 on the lot).
	static GameObject Door (Transform t, Vector3 pos) {
		GameObject door = Kit.Obj("door", t, pos);
		Kit.Add<VehicleDoor>(door);
		Kit.Obj("door_exit", t, new Vector3(pos.x + 2.5f, -2.5f, pos.z));
		return door;
	}

	// Four wheels: each a Wheel object with its model child; the controls keep the models
	// (wheels[i].parent holds the Wheel). Order fl, fr, rl, rr; wheels[0] steers.
	static Transform[] CarWheels (Transform t, float x, float front, float rear, float r_front, float r_rear) {
		string[] names = { "wheel_fl", "wheel_fr", "wheel_rl", "wheel_rr" };
		Transform[] models = new Transform[4];
		for (int i = 0; i < 4; i++) {
			float r = i < 2 ? r_front : r_rear;
			GameObject w = Kit.Obj(names[i], t, new Vector3(i % 2 == 0 ? -x : x, r - 0.5f, i < 2 ? front : rear));
			Kit.Add<Wheel>(w).radius = r;
			models[i] = Kit.Obj("model", w.transform, Vector3.zero).transform;
		}
		return models;
	}

	//////////////////////////////// implements ////////////////////////////////

	static GameObject Implement (string name, float mass, Vector3 body) {
		GameObject go = Root(name, "Implement", mass, body);
		Kit.Add<ImplementController>(go);
		return go;
	}

	// An implement's pair of wheels at (+-x, y, z), the Wheel on the object itself (disc, planter, hay tools).
	static GameObject[] ImplWheels (Transform t, float x, float y, float z) {
		GameObject l = Kit.Obj("wheel_l", t, new Vector3(-x, y, z));
		GameObject r = Kit.Obj("wheel_r", t, new Vector3(x, y, z));
		Kit.Add<Wheel>(l).radius = 0.4f;
		Kit.Add<Wheel>(r).radius = 0.4f;
		return new GameObject[] { l, r };
	}

	static Wheel[] Wheels (GameObject[] wheels) {
		Wheel[] w = new Wheel[wheels.Length];
		for (int i = 0; i < wheels.Length; i++) w[i] = wheels[i].GetComponent<Wheel>();
		return w;
	}

	// Grain level shown in a tank: a plane with a renderer whose material follows the grain type.
	static Transform GrainPlane (Transform t, Vector3 pos) {
		GameObject go = Kit.Obj("grain_plane", t, pos);
		Kit.Add<MeshRenderer>(go).material = new Material("grain_empty");
		return go.transform;
	}
}
