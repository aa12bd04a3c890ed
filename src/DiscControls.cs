/*
 * Drives a towed field implement that works the field as a disc or, when is_sprayer is set, as a
 * sprayer. Start finds the level controller by tag, links the wing scripts and buttons, then
 * freezes the body and turns off the wheels until WheelsEnable frees them. Each frame Update sets
 * is_active from attachment, wheel height, tank level and vehicle_speed. While active, it passes
 * each field collider's bounds to the field controller to disc or spray. The public methods fold
 * the wings, move the wheels, fill the tank and toggle wheel physics, and OnDeserialized restores
 * state after a load.
 */
using UnityEngine;

[DoNotSerializePublic]
public class DiscControls : MonoBehaviour {
	public GameObject LevelController;
	public LevelController LCS;
	
	// to keep satisfied that vehicle is added with script attached properly
	public float vehicle_speed = -10;
	
	// wing folding
	public GameObject left_wing;
	public GameObject right_wing;
	public WingMovement left_wing_movement;
	public WingMovement right_wing_movement;
	public Vector3 left_wing_rotation_in;
	public Vector3 left_wing_rotation_out;
	public Vector3 right_wing_rotation_in;
	public Vector3 right_wing_rotation_out;
	
	public bool is_sprayer;
	
	public GameObject[] wheels;
	public float wheels_down;
	public float wheels_up;
	
	public GameObject hitch;
	
	public Collider[] field_colliders; // references colliders on game object
	
	// for buttons
	public GameObject[] implement_control_options;
	public string[] implement_control_options_string;
	
	// sprayer
	public bool has_storage;
	[SerializeThis]
	public float storage;
	public float max_storage = 1;
	
	public bool is_active; // performing actions
	
	// Use this for initialization
	void Start () {
		// get level controller script
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
		
		// if has wings, then set up wing controls
		if (left_wing != null && right_wing != null) {
			left_wing_movement = left_wing.GetComponent<WingMovement>();
			right_wing_movement = right_wing.GetComponent<WingMovement>();
		}
		
		// button setup
		implement_control_options = new GameObject[implement_control_options_string.Length];
		for (int i = 0; i < implement_control_options_string.Length; i++) {
			foreach (GameObject ob in LCS.vehicle_buttons) {
				if (implement_control_options_string[i].Equals(ob.name)) {
					implement_control_options[i] = ob;
					break;
				}
			}
		}
		
		// prevent slipping and sliding of tractor
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
		for (int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = false;
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		// if all the right things are in place
		// 1) attached 2) wheels lowered 3) storage available 4) above 0 mph or below max speed
		if (LCS.implement_attached == gameObject && 
			wheels[0].transform.localPosition.y >= (wheels_up - (wheels_up - wheels_down)*0.3f) && 
			(!has_storage || storage >= 1.0f) && vehicle_speed >= 0.0f && vehicle_speed <= 7.0f) {
			// The wheel test needs the first wheel within 30% of its travel from wheels_up: with
			// wheels_up 1 and wheels_down 0, the threshold is 1 - 1*0.3 = 0.7. A unit with storage
			// also needs at least 1 unit in the tank to start.
			is_active = true;
		} else {
			is_active = false;
		}
		
		// tine update by field
		if (is_active) {
			if (!is_sprayer) {
				foreach (Collider c in field_colliders) {
					LCS.field_controller_script.Disc(c.bounds);
				}
			}
			if (is_sprayer && storage > 0.0f) {
				foreach (Collider c in field_colliders) {
					// Spray returns the amount used, which is taken from the tank for each
					// collider. A result below zero is clamped, so the tank never goes negative.
					storage -= LCS.field_controller_script.Spray(c.bounds);
					if (storage < 0.0f) {
						storage = 0;
					}
				}
			}
		}
	}
	
	public void FoldWings() {
		// The Euler angles are compared to the target with a 0.25 tolerance, so a wing already in
		// position is not sent another Fold.
		if (Vector3.Distance(left_wing.transform.localRotation.eulerAngles, left_wing_rotation_in) > 0.25f) {
			left_wing_movement.Fold(true, false, left_wing_rotation_in, left_wing_rotation_out);
		}
		if (Vector3.Distance(right_wing.transform.localRotation.eulerAngles, right_wing_rotation_in) > 0.25f) {
			right_wing_movement.Fold(true, false, right_wing_rotation_in, right_wing_rotation_out);
		}
	}
	public void UnfoldWings() {
		if (Vector3.Distance(left_wing.transform.localRotation.eulerAngles, left_wing_rotation_out) > 0.25f) {
			left_wing_movement.Fold(false, true, left_wing_rotation_in, left_wing_rotation_out);
		}
		if (Vector3.Distance(right_wing.transform.localRotation.eulerAngles, right_wing_rotation_out) > 0.25f) {
			right_wing_movement.Fold(false, true, right_wing_rotation_in, right_wing_rotation_out);
		}
	}
	
	public void RaiseImplement() {
		foreach (GameObject wheel in wheels) {
			// RaiseImplement steps each wheel's local y toward wheels_down, and LowerImplement
			// steps it toward wheels_up, at 0.1 units per second. Each call moves only one frame's
			// worth, so it must be repeated to finish.
			wheel.transform.localPosition = Vector3.MoveTowards(wheel.transform.localPosition, 
				new Vector3(wheel.transform.localPosition.x, wheels_down, wheel.transform.localPosition.z), Time.deltaTime*0.1f);
		}
	}
	
	public void LowerImplement() {
		foreach (GameObject wheel in wheels) {
			wheel.transform.localPosition = Vector3.MoveTowards(wheel.transform.localPosition, 
				new Vector3(wheel.transform.localPosition.x, wheels_up, wheel.transform.localPosition.z), Time.deltaTime*0.1f);
		}
	}
	
	public void FillSprayer() {
		// Money is charged first, and if SubtractMoney fails nothing is added. For example, with
		// deltaTime 0.02 one call costs spray_price*2 and adds 2 units, clamped to max_storage.
		if (is_sprayer && storage < max_storage && LCS.SubtractMoney((LCS.spray_price*100f)*Time.deltaTime)) {
			storage += 100.0f * Time.deltaTime;
			storage = Mathf.Clamp(storage, 0, max_storage);
		}
	}
	
	public void WheelsEnable() {
		// Releases the body and turns on the wheels so the implement can be towed; WheelsDisable
		// undoes both.
		rigidbody.constraints = RigidbodyConstraints.None;
		for (int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = true;
		}
	}
	public void WheelsDisable() {
		rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
		for (int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = false;
		}
	}
	
	public void OnDeserialized() {
		// After a load, the wheels are frozen and their mass and inertia are reset. The vehicle
		// also gets a fresh eight-character id from a new Guid in place of the saved one.
		WheelsDisable();
		for (int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().mass = 50f;
			wheels[i].GetComponent<Wheel>().rotationalInertia = 30f;
		}
		SaveVehicle sv = gameObject.GetComponent<SaveVehicle>();
		sv.UOID = System.Guid.NewGuid().ToString().Substring(0, 8);
	}
}
