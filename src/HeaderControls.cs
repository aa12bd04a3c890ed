using UnityEngine;
using DataPersistence;
using SaveLoadSystem;

/// <summary>
/// Header that cuts crop from the field into the hitched combine's store and animates its auger,
/// reel and knife while running.
/// </summary>
[DoNotSerializePublic]
public class HeaderControls : MonoBehaviour {

	// Control objects
	public GameObject LevelController;
	public LevelController LCS;
	public CombineControls CCS;

	// Animated parts
	public GameObject auger;
	public GameObject hitch;
	public GameObject tine_wheel;
	public Transform[] tines;
	public Vector3 tines_direction;
	public GameObject teeth;
	public bool teeth_moved;
	public float teeth_timer = 0.075f;
	public GameObject header_collider;

	// Storage capabilities
	public Collider[] field_colliders;
	public int[] harvest_return;
	public bool is_cornhead;
	public bool is_draper;

	// Control
	public bool header_on;
	[SerializeThis]
	public float vehicle_speed;
	public GameObject[] implement_control_options;
	public string[] implement_control_options_string;
	public bool has_storage;
	[SerializeThis]
	public int grain_type;
	public bool is_active;
	public AudioSource cutter;

	// Use this for initialization
	void Start () {
		// Requires exactly one object tagged LevelController in the scene; the lookup fails
		// otherwise.
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();

		// Set the implement control options
		implement_control_options = new GameObject[implement_control_options_string.Length];
		// Names with no matching button in LCS.vehicle_buttons leave a null slot at that index
		// rather than shortening the array.
		for(int i = 0; i < implement_control_options_string.Length; i++) {
			foreach(GameObject option in LCS.vehicle_buttons) {
				if(implement_control_options_string[i].Equals(option.name)) {
					implement_control_options[i] = option;
					break;
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Check if the header is on
		if(header_on) {
			// If header speed is within harvestable range
			if(LCS.implement_attached == gameObject &&
				CCS.feeder.transform.localEulerAngles.x > 10.0f &&
				CCS.storage < CCS.max_storage && 
				vehicle_speed > 0.0f && vehicle_speed < 7.0f) {

				// Harvesting requires this header to be the attached implement, the feeder lifted
				// past 10 degrees, space left in the combine and a speed strictly between 0 and 7.
				is_active = true;
			}
			else {
				is_active = false;
			}

			// Harvest the field if isn't full
			if(is_active && CCS.storage < CCS.max_storage) {
				foreach(Collider field_collider in field_colliders) {
					// Once the combine is full, the colliders left cut nothing.
					if(CCS.storage >= CCS.max_storage) {
						break;
					}
					// Each collider harvests separately, so a header with two colliders can take
					// two harvests per frame.
					harvest_return = LCS.field_controller_script.Harvest(field_collider.bounds, CCS.seed_type, is_cornhead, is_draper);

					// Set seed type if combine is empty
					if(CCS.seed_type == 0) {
						// Seed type zero means an empty combine; the first harvest then fixes the
						// crop type for the load.
						CCS.seed_type = harvest_return[1];
					}
					CCS.storage += harvest_return[0];

					// Clamp value
					if(CCS.storage > CCS.max_storage) {
						// Storage can overshoot within one harvest call, so it is capped after
						// each collider.
						CCS.storage = CCS.max_storage;
					}
				}
			}

			// Play the cutter sound if it isn't already
			if(cutter != null && !(cutter.isPlaying)) {
				cutter.Play();
			}

			// Rotate the header auger
			auger.transform.RotateAroundLocal(Vector3.right, 10.0f * Time.deltaTime);

			// Account for draper header tine spin and hotdog knife movement, tine wheel
			if(is_draper) {
				tine_wheel.transform.RotateAroundLocal(Vector3.right, 2.0f * Time.deltaTime);
				foreach(Transform tine in tines) {
					tine.transform.RotateAroundLocal(Vector3.right, -2.0f * Time.deltaTime);
				}
				teeth_timer -= Time.deltaTime;
				if(teeth_timer <= 0.0f) {
					// The knife toggles 0.1 units left and right every 0.075 seconds, giving the
					// reciprocating cutter motion.
					teeth_timer = 0.075f;
					if(teeth_moved) {
						teeth.transform.localPosition -= new Vector3(0.1f, 0.0f, 0.0f);
						teeth_moved = false;
					}
					else {
						teeth.transform.localPosition += new Vector3(0.1f, 0.0f, 0.0f);
						teeth_moved = true;
					}
				}
			}
		}
		else {
			is_active = false;

			// Stop the cutter if it is playing
			if(cutter != null) {
				cutter.Stop();
			}
		}
	}

	public void HeaderOn() {
		header_on = true;

		// Get the vehicle
		CCS = transform.root.GetComponent<CombineControls>();
	}

	public void HeaderOff() {
		header_on = false;
	}

	public void HeaderCollider(bool enable) {
		header_collider.SetActive(enable);
	}

	////////////////////////////////////////////////////////////
	// 	                   Data Persistence                   //
	////////////////////////////////////////////////////////////
	public void OnDeserialized() {
		// Enable the header collider
		HeaderCollider(true);

		// Disable movement
		HeaderOff();

		// Unparent everything
		transform.parent = null;

		// Disable kinematic
		rigidbody.isKinematic = false;

		// Generate new UOID
		SaveVehicle sv = gameObject.GetComponent("SaveVehicle") as SaveVehicle;
		// A fresh eight-character id keeps a loaded copy from sharing its save identity with the
		// saved original.
		sv.UOID = System.Guid.NewGuid().ToString().Substring(0, 8);
	}
}
