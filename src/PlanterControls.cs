/*
 * Drives a planter implement. Start finds the level controller and the wing movers, maps control
 * option names to vehicle buttons, then freezes the rigidbody and disables the wheels. Each frame
 * it decides whether it can plant, from the attachment, the wheel height, the seed left and the
 * speed. When it can, it asks the field controller to plant under each field collider and
 * subtracts the returned amount from storage. Folding, raising, lowering, filling and the wheel
 * toggles are called from outside, for example through ImplementController.
 */
using UnityEngine;
using DataPersistence;
using SaveLoadSystem;

[DoNotSerializePublic]
public class PlanterControls : MonoBehaviour {

	// Control objects
	public GameObject LevelController;
	public LevelController LCS;
	
	// Wings
	public GameObject left_wing;
	public GameObject right_wing;
	public WingMovement left_wing_movement;
	public WingMovement right_wing_movement;
	[SerializeThis]
	public Vector3 left_wing_rotation_in;
	[SerializeThis]
	public Vector3 left_wing_rotation_out;
	[SerializeThis]
	public Vector3 right_wing_rotation_in;
	[SerializeThis]
	public Vector3 right_wing_rotation_out;

	// Wheels
	public GameObject[] wheels;
	public float wheels_down;
	public float wheels_up;

	// Storage
	public GameObject hitch;
	public Collider[] field_colliders;
	public GameObject[] implement_control_options;
	public string[] implement_control_options_string;
	public bool has_storage;
	/// <summary>
	/// Filling at 100 units per second takes about 10 seconds to go from empty to this default.
	/// </summary>
	public float max_storage = 1000.0f;
	[SerializeThis]
	public float storage;
	[SerializeThis]
	public int seed_type;
	public bool is_planter_only;
	[SerializeThis]
	public bool is_active;
	[SerializeThis]
	public float vehicle_speed = -10.0f;
	
	// Use this for initialization
	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();

		if(left_wing) {
			left_wing_movement = left_wing.GetComponent<WingMovement>();
		}
		if(right_wing) {
			right_wing_movement = right_wing.GetComponent<WingMovement>();
		}

		// Set the implement control options
		implement_control_options = new GameObject[implement_control_options_string.Length];
		// Each name maps to the first vehicle button with the same name; a name with no match
		// leaves a null entry.
		for(int i = 0; i < implement_control_options_string.Length; i++) {
			foreach(GameObject option in LCS.vehicle_buttons) {
				if(implement_control_options_string[i].Equals(option.name)) {
					implement_control_options[i] = option;
					break;
				}
			}
		}

		// Set rigidbody constraints and disable wheels
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;

		for(int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = false;
		}

	}

	// Update is called once per frame
	void Update () {
		// Check if the implement is active
		if(LCS.implement_attached != gameObject ||
			wheels[0].transform.localPosition.y < wheels_up - (wheels_up - wheels_down) * 0.3f ||
			(has_storage && storage < 1.0f) ||
			vehicle_speed < 0.0f || vehicle_speed > 7.0f) {

			// Only wheels[0] is checked. With wheels_up 0.5 and wheels_down -0.5, the limit is 0.5
			// - 1.0 * 0.3 = 0.2, so a wheel at 0.1 blocks planting and one at 0.3 allows it.
			// Speeds of exactly 0 and 7 still count as active.
			is_active = false;
		}
		else { is_active = true; }

		// Plant if implement is active and has storage
		if(is_active && storage > 0.0f) {
			foreach(Collider field_collider in field_colliders) {
				// Once the seed is used up, the colliders left plant nothing.
				if(storage <= 0.0f) {
					break;
				}
				// Plant returns the amount of seed it used, which is taken from storage.
				storage -= LCS.field_controller_script.Plant(field_collider.bounds, seed_type);

				// Clamp to zero
				if(storage < 0.0f) {
					storage = 0.0f;
				}
			}
		}

	}
	
	public void FoldWings() {
		// A wing moves only when its Euler angles are more than 0.25 away from the target, so
		// repeated calls near the target do nothing.
		if(Vector3.Distance(left_wing.transform.localRotation.eulerAngles, left_wing_rotation_in) > 0.25f) {
			left_wing_movement.Fold(true, false, left_wing_rotation_in, left_wing_rotation_out);
		}
		if(Vector3.Distance(right_wing.transform.localRotation.eulerAngles, right_wing_rotation_in) > 0.25f) {
			right_wing_movement.Fold(true, false, right_wing_rotation_in, right_wing_rotation_out);
		}
	}
	
	public void UnfoldWings() {
		if(Vector3.Distance(left_wing.transform.localRotation.eulerAngles, left_wing_rotation_out) > 0.25f) {
			left_wing_movement.Fold(false, true, left_wing_rotation_in, left_wing_rotation_out);
		}
		if(Vector3.Distance(right_wing.transform.localRotation.eulerAngles, right_wing_rotation_out) > 0.25f) {
			right_wing_movement.Fold(false, true, right_wing_rotation_in, right_wing_rotation_out);
		}
	}

	public void RaiseImplement() {
		foreach(GameObject wheel in wheels) {
			// The wheels move at 0.1 units per second toward wheels_down without passing it, so
			// this must be called each frame while the control is held.
			wheel.transform.localPosition = Vector3.MoveTowards(wheel.transform.localPosition, 
				new Vector3(wheel.transform.localPosition.x, wheels_down, wheel.transform.localPosition.z), Time.deltaTime * 0.1f);
		}
	}

	public void LowerImplement() {
		foreach(GameObject wheel in wheels) {
			wheel.transform.localPosition = Vector3.MoveTowards(wheel.transform.localPosition, 
				new Vector3(wheel.transform.localPosition.x, wheels_up, wheel.transform.localPosition.z), Time.deltaTime * 0.1f);
		}
	}

	public void FillSeeder(int seed_type) {
		// The seed type is changed even when the seeder is full or the purchase fails.
		this.seed_type = seed_type;
		
		if(storage < max_storage) {
			// Each frame charges seed_price times the amount added. At a deltaTime of 0.02 that is
			// 2 units, costing seed_price * 2, and storage is then clamped to max_storage.
			if(LCS.SubtractMoney(LCS.seed_price * 100.0f * Time.deltaTime)) {
				storage = Mathf.Clamp(storage += 100.0f * Time.deltaTime, 0.0f, max_storage);
			}
		}
	}

	public void WheelsEnable() {
		// Enable movement
		rigidbody.constraints = RigidbodyConstraints.None;
		
		//Enable all wheels on the planter
		for(int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = true;
		}
	}

	public void WheelsDisable() {
		// Disable movement
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
		//Disable all wheels on the planter
		for(int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = false;
		}
	}

	////////////////////////////////////////////////////////////
	// 	                   Data Persistence                   //
	////////////////////////////////////////////////////////////
	public void OnDeserialized() {
		// Disable wheels and movement
		WheelsDisable();

		// Wheel mass and inertia are set back to 50 and 30 after loading.
		for(int i = 0; i < wheels.Length; i++) {
			// Reset mass and rotational inertia data
			wheels[i].GetComponent<Wheel>().mass = 50.0f;
			wheels[i].GetComponent<Wheel>().rotationalInertia = 30.0f;
		}

		// Generate new UOID
		SaveVehicle sv = gameObject.GetComponent("SaveVehicle") as SaveVehicle;
		// The UOID is the first 8 characters of a new GUID string.
		sv.UOID = System.Guid.NewGuid().ToString().Substring(0, 8);
	}
}
