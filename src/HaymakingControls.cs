/*
 * One component drives a mower, rake, baler or hay wagon, chosen by the is_ flags. Button calls
 * switch mower_on, rake_on or baler_on. Update makes the implement active only when it is
 * attached, its storage is below max_storage and vehicle_speed is between 0 and 7, and then passes
 * each field collider's bounds to the field controller to mow, rake or bale. A baler counts
 * finished bales in storage and copies that count to its linked wagon each frame, and the wagon
 * shows that many of its bale children. On a baler, the wheel methods and OnDeserialized also act
 * on its wagon.
 */
using UnityEngine;

[DoNotSerializePublic]
public class HaymakingControls : MonoBehaviour {
	public GameObject LevelController;
	public LevelController LCS;
	public GameObject hitch;
	public GameObject[] wheels;
	
	[SerializeThis]
	public float storage;
	public float max_storage;
	
	public Collider[] field_colliders; // references colliders on game object
	
	public GameObject[] implement_control_options;
	public string[] implement_control_options_string;
	
	public bool is_active; // performing actions
	
	public bool is_mower;
	public bool is_rake;
	public bool is_baler;
	public bool is_haywagon;
	
	public bool mower_on;
	public bool rake_on;
	public bool baler_on;
	
	public Transform rake_tines_left;
	public Transform rake_tines_right;
	
	public AudioSource mower_sound;
	public AudioSource hayrake_sound;
	public AudioSource baler_sound;
	
	public HaymakingControls wagon_controls; // is none if it has no wagon
	[SerializeThis]
	public GameObject attached_wagon;
	
	public Transform baler_auger;
	public Transform baler_tines;
	public Transform baler_wheel;
	public Transform baler_wagon_wheel1;
	public Transform baler_wagon_wheel2;
	
	public GameObject bales_parent; // haywagon
	public GameObject[] bales;
	
	public int grass_pickup_count; // baler
	
	// to keep satisfied that vehicle is added with script attached properly
	public float vehicle_speed = -10;
	public int wagon_check;
	
	void Awake() {
		// LCS is found in Awake so that it is ready before any Start, including this one, uses it.
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
	}
	
	void Start () {
		// button setup
		implement_control_options = new GameObject[implement_control_options_string.Length];
		for (int i = 0; i < implement_control_options_string.Length; i++) {
			// Buttons are matched by name: the first match wins, and an unmatched name leaves a
			// null slot.
			foreach (GameObject ob in LCS.vehicle_buttons) {
				if (implement_control_options_string[i].Equals(ob.name)) {
					implement_control_options[i] = ob;
					break;
				}
			}
		}
		
		if (is_haywagon) {
			// Each child of bales_parent is one bale slot, hidden at start; Update shows the slots
			// according to storage.
			bales = new GameObject[bales_parent.transform.childCount];
			for (int i = 0; i < bales.Length; i++) {
				bales[i] = bales_parent.transform.GetChild(i).gameObject;
			}
			foreach(GameObject bale in bales) {
				bale.SetActive(false);
			}
		}
		
		if (is_baler && attached_wagon != null) {
			wagon_controls = attached_wagon.GetComponent<HaymakingControls>();
			// The baler's CharacterJoint is tied to the wagon's rigidbody so that the two are
			// connected.
			gameObject.GetComponent<CharacterJoint>().connectedBody = attached_wagon.rigidbody;
		}
		
		WheelsDisable();
	}
	
	// Update is called once per frame
	void Update () {
		
		// if baler, last cab was likely attached after wagon, readjust to attach wagon correctly if none was picked up
		if (is_baler && attached_wagon == null) {
			// Worked count: while no wagon is linked, wagon_check rises from 0 to 4 over four
			// frames. On the fifth frame, BuyHaywagon is called with this baler and the counter is
			// set to -10, which matches neither branch, so the call happens once.
			if (wagon_check > 3) {
				LCS.dsc.BuyHaywagon(gameObject);
				wagon_check = -10;
			} else if (wagon_check > -1) {
				wagon_check++;
			}
		}
		
		// if all the right things are in place to be performing actions
		if (mower_on || rake_on || baler_on) {
			if (LCS.implement_attached != gameObject || 
				storage >= max_storage || vehicle_speed < 0.0f || vehicle_speed > 7.0f) {
				is_active = false;
			} else {
				is_active = true;
			}
			
			// modify field texture by field
			if (is_active) {
				foreach (Collider c in field_colliders) {
					if (is_mower) {
						LCS.field_controller_script.Mow(c.bounds);
					} else if (is_rake) {
						LCS.field_controller_script.Rake(c.bounds);
					} else if (is_baler) {
						// Every 5 units from Bale make one bale; the rest carries over: 4 + 3 gives
						// one bale and a count of 2.
						grass_pickup_count += LCS.field_controller_script.Bale(c.bounds);
						if (grass_pickup_count >= 5) {
							grass_pickup_count -= 5;
							storage++;
						}
					}
				}
			}
		} else {
			is_active = false;
		}
		
		// sound play
		if (is_mower && is_active && mower_sound != null && !mower_sound.isPlaying) {
			mower_sound.Play();
		}
		if (is_rake && is_active && hayrake_sound != null && !hayrake_sound.isPlaying) {
			hayrake_sound.Play();
		}
		if (is_baler) {
			// for wagon
			if (wagon_controls != null) {
				// Mirroring storage to the wagon lets the wagon's own Update show the matching
				// number of bales.
				wagon_controls.storage = storage;
			}
			
			if (is_active) {
				baler_auger.Rotate(Vector3.right, 480 * Time.deltaTime);
				baler_tines.Rotate(Vector3.left, 360 * Time.deltaTime);
				if (baler_sound != null && !baler_sound.isPlaying) {
					baler_sound.Play();
				}
			}
			// The wagon's wheels copy the baler wheel's rotation whether or not the baler is
			// active.
			baler_wagon_wheel1.localRotation = baler_wheel.localRotation;
			baler_wagon_wheel2.localRotation = baler_wheel.localRotation;
		}
		if (is_haywagon) {
			for (int i = 0; i < 120; i++) {
				// Slot i is shown while i < storage, so storage 3 shows slots 0, 1 and 2 and hides
				// the rest.
				if (i < storage) {
					bales[i].SetActive(true);
				} else {
					bales[i].SetActive(false);
				}
			}
		}
		
		// stop certain sounds if applicable
		if (!is_active) {
			if(mower_sound) {
				mower_sound.Stop();
			}
			if(hayrake_sound) {
				hayrake_sound.Stop();
			}
			if(baler_sound) {
				baler_sound.Stop();
			}
		}
	}
	
	public void FixedUpdate() {
		if (is_rake && is_active) {
				// The tines turn at 180 degrees per second in opposite directions, stepped in
				// physics time.
				rake_tines_left.Rotate(Vector3.forward, 180 * Time.fixedDeltaTime);
				rake_tines_right.Rotate(Vector3.forward, -180 * Time.fixedDeltaTime);
		}
	}
	
	// BUTTON METHOD CALLS
	
	public void MowerOn() {
		mower_on = true;
	}
	public void MowerOff() {
		mower_on = false;
	}
		
	public void RakeOn() {
		rake_on = true;
	}
	public void RakeOff() {
		rake_on = false;
	}
		
	public void BalerOn() {
		baler_on = true;
	}
	public void BalerOff() {
		baler_on = false;
	}
	
	public void UnloadHay(bool sell) {
		if (is_baler && attached_wagon != null) {
			if (sell) {
				// Only a baler with a wagon holds the bale count here. It is handed to the
				// controller's lsc to sell or unload and then zeroed, and Update copies the zero
				// to the wagon.
				LCS.lsc.SellHay(storage);
			} else {
				LCS.lsc.UnloadHay(storage);
			}
			storage = 0;
		}
	}
	
	public void WheelsEnable() {
		if (is_baler) {
			// A baler frees its wagon too, so both bodies are released together.
			wagon_controls.WheelsEnable();
		}
		rigidbody.constraints = RigidbodyConstraints.None;
		for (int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = true;
		}
	}
	public void WheelsDisable() {
		if (is_baler && wagon_controls != null) {
			wagon_controls.WheelsDisable();
		}
		rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
		for (int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().enabled = false;
		}
	}
	
	// called when applicable to fix wagon attachment associations
	public void AttachWagon(GameObject wagon) {
		// Repeats Start's wagon link so that it can be made or changed after Start has run.
		attached_wagon = wagon;
		wagon_controls = attached_wagon.GetComponent<HaymakingControls>();
		gameObject.GetComponent<CharacterJoint>().connectedBody = attached_wagon.rigidbody;
	}
	
	// SAVING / LOADING
	
	public void OnDeserialized() {
		// Fresh ids are made for the baler and for its wagon, and the joint is tied again. The
		// wheels are then frozen, with mass and inertia reset as on the other implements.
		SaveVehicle sv = gameObject.GetComponent<SaveVehicle>();
		sv.UOID = System.Guid.NewGuid().ToString().Substring(0, 8);
		if (is_baler) {
			wagon_controls = attached_wagon.GetComponent<HaymakingControls>();
			gameObject.GetComponent<CharacterJoint>().connectedBody = attached_wagon.rigidbody;
			sv = attached_wagon.GetComponent<SaveVehicle>();
			sv.UOID = System.Guid.NewGuid().ToString().Substring(0, 8);
		}
		WheelsDisable();
		for (int i = 0; i < wheels.Length; i++) {
			wheels[i].GetComponent<Wheel>().mass = 50f;
			wheels[i].GetComponent<Wheel>().rotationalInertia = 30f;
		}
	}
}
