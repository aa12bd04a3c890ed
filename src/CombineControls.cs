using UnityEngine;

[DoNotSerializePublic]
public class CombineControls : MonoBehaviour {

	//LCS variable to link to LevelController script vital for functions to work
	public GameObject LevelController; //LCS gameobject container
	public VehicleController VCS; //vehicle controller script
	public ImplementController ICS; //implement controller script
	public LevelController LCS; //level controller script
	public CarDynamics CDS; //car dynamics script
	public Drivetrain DTS; //drive train script
	public FuelTank FTS; //fuel tank script
	public SoundController SCC; //sound controller script
	public GameObject camera1; //first person view camera
	public GameObject camera2; //third person view camera
	public GameObject camera3; //front view camera
	public GameObject door; //door on vehicle enter
	public GameObject door_exit; //door to exit vehicle
	public Transform steering_wheel; //steering wheel
	public GameObject auger; //auger folding mechanism
	public WingMovement auger_movement; //auger movement script
	public Vector3 auger_rotation_in; //auger position when folded in
	public Vector3 auger_rotation_out; //auger position when folded out
	public GameObject feeder; //feeder folding mechanism
	public WingMovement feeder_movement; //feeder movement script
	public Vector3 feeder_rotation_up; //feeder position when raised
	public Vector3 feeder_rotation_down; //feeder position when lowered
	public Transform grain_plane; //graphical plane of grain inside storage tank
	public Vector3 grain_plane_empty; //position when storage tank is empty
	public Vector3 grain_plane_full; // position when storage tank is full
	public Material corn_plane; //material if corn in storage tank
	public Material wheat_plane; //material if wheat in storage tank
	public Material soybeans_plane; //material if soybeans in stroage tank
	public GameObject hitch; //the hitch pivot between feeder and implement
	public CharacterJoint hitch_joint; //joint created between feeder and implement
	public Vector3 vector_zeros = new Vector3(0.0f, 0.0f, 0.0f); //a vector location used to return every wheel in the scene to 0 rotation
	public bool nearby_hitch; //used to check if an implement has been push in close proximity to feeder
	public GameObject attach_implement_button; //the implement attach button that links to LCS
	private float hitch_timer; //a float that counts with Time.deltaTime to limit hitch updates
	public GameObject nearby_implement_hitch; //the game object in the scene of the implement being close to feeder
	public GameObject header_collider; //the collider that is attached to a header in order to harvest when active
	public FixedJoint trailer_fixed_joint; //the joint that is created when attaching a trailer
	public bool attached_to_trailer = false; //a bool that is set to true when connected to trailer
	public Transform[] wheels; //used to stop wheels from moving when combine is attached to trailer
	[SerializeThis]
	public bool is_driven; //a bool that is set to true when in MOBILE controller mode
	[SerializeThis]
	public bool implement_connected; //a bool that is set to true when an implement is attached to feeder hitch
	public GameObject connected_implement; //a game object in the scene that is set to the attached implement
	public GameObject[] vehicle_control_options; //the control options for the feeder such as fold, unfold, raise, lower, etc
	public string[] vehicle_control_options_string; //the string name of each control option for registration
	[SerializeThis]
	public int seed_type = 0; //a way to keep track of what seed is in the storage tank (return to plant seed)
	public bool has_storage; //variable set to true if combine HAS STORAGE :O
	[SerializeThis]
	public float storage = 0; //the float that keeps track of how much storage
	public float max_storage = 1000f; //the max storage space
	public AudioSource auger_audio; //the audio source attached to the auger that will fadein/out based on auger rpm

	void Start() {
		//initialize variables
		LevelController = GameObject.FindGameObjectWithTag("LevelController"); //get LCS
		LCS = LevelController.GetComponent<LevelController>(); //get LCS script reference
		VCS = gameObject.GetComponent<VehicleController>(); //get VCS script reference
		CDS = gameObject.GetComponent<CarDynamics>(); // get CDS script reference
		DTS = gameObject.GetComponent<Drivetrain>(); //get DTS script reference
		FTS = gameObject.GetComponent<FuelTank>(); //get FTS script reference
		SCC = gameObject.GetComponent<SoundController>(); //get SCC script reference
		attach_implement_button = LCS.button_attachimplement; //reference the attach implement button
		auger_movement = auger.GetComponent<WingMovement>(); //reference the auger movement script in the auger folding mech
		feeder_movement = feeder.GetComponent<WingMovement>(); //reference the folder movement script in the feeder folding mech
		// A combine that is not on a trailer is frozen and its wheel rays switched off, so it
		// stays still until VehicleEnter releases it.
		if(!attached_to_trailer) { //Combine not attached to trailer
			rigidbody.constraints = RigidbodyConstraints.FreezeAll; //freeze all axis of movement so that combine sits still when not being driven
			for(int i = 0; i < wheels.Length; i++) {
				wheels[i].parent.GetComponent<Wheel>().ray_enable = false; //Disable all wheel rays to stop moving
			}
		}
		// Buttons are matched by GameObject name; an entry with no matching button stays null.
		vehicle_control_options = new GameObject[vehicle_control_options_string.Length]; //initialize the array containing the control options
		for(int i = 0; i < vehicle_control_options_string.Length; i++) {
			foreach(GameObject button in LCS.vehicle_buttons) { //for each button in the global array of vehicle control buttons check to see if the strings match
				if(vehicle_control_options_string[i].Equals(button.name)) {
					vehicle_control_options[i] = button; //if the names match set the vehicle control options array to the respective button
					break;
				}
			}
		}
	}
	void Update () {
		if(is_driven) { //is player is driving combine, display information on LCS HUD
			// DTS.velo is multiplied by 2.237 to turn metres per second into miles per hour, so 10
			// m/s shows as "22"; Abs keeps reverse speed positive.
			LCS.label_speed_script.text = Mathf.Abs(DTS.velo * 2.237f).ToString("0."); //display speed in game
			//display gear in game
			if(DTS.gear == DTS.neutral) LCS.label_gear_script.text = "N";
			else if(DTS.gear < DTS.neutral) LCS.label_gear_script.text = "R" + (DTS.neutral - DTS.gear);
			else LCS.label_gear_script.text = "F" + (DTS.gear - DTS.neutral);
			// Gives the remaining fuel as a whole percent, e.g. 45 of 60 litres shows "75%".
			LCS.label_gas_script.text = ((FTS._currentFuel / FTS._tankCapacity) * 100f).ToString("0.") + "%"; //display percent of gas left in game
			//display storage based on if combine or implement has storage
			if(has_storage) LCS.label_storage_script.text = ((storage / max_storage) * 100f).ToString("0.");
			else if(implement_connected && ICS.HasStorage()) LCS.label_storage_script.text = ICS.GetStoragePercent().ToString("0.");
			else LCS.label_storage_script.text = string.Empty;
			if(!implement_connected) { //if implement is not attached, update nearby hitches to be able to attach
				hitch_timer += Time.deltaTime;
				// The hitch search only runs about five times a second, so the distance check over
				// every active implement is not done every frame.
				if(hitch_timer > 0.2f) { //only update hitches every 0.2 seconds
					// The flag is cleared before each scan so that an implement that has moved
					// away hides the button again; if several are in range, the last one found in
					// the list is used.
					nearby_hitch = false;
					foreach(GameObject imp in LCS.active_implements) {
						// An implement counts as nearby only when its hitch point is within 0.8
						// units of the feeder hitch.
						if(Vector3.Distance(hitch.transform.position, imp.GetComponent<ImplementController>().GetHitchPosition().position) < 0.8f) {
							nearby_hitch = true;
							nearby_implement_hitch = imp;
						}
					}
					if(nearby_hitch) attach_implement_button.SetActive(true); //if hitch is nearby, display the attach implement button
					else attach_implement_button.SetActive(false);
					hitch_timer = 0;
				}
			}
			if(steering_wheel) { //if there is a steering wheel, rotate the wheel to imitate turning in the cockpit
				// The cockpit wheel turns twice as far as the front wheel and in the opposite
				// direction, using only the steering angle of wheels[0].
				steering_wheel.localEulerAngles = new Vector3(steering_wheel.localRotation.eulerAngles.x, steering_wheel.localRotation.eulerAngles.y, wheels[0].localRotation.eulerAngles.y * -2);
			}
			if(ICS != null) ICS.SetVehicleSpeed(DTS.velo * 2.237f); //if there is an attached implement, send it the vehicle speed
		}
		if(grain_plane) { //if the storage tank has a graphical plane
			//calculate plane pos
			grain_plane.localPosition = new Vector3(grain_plane_empty.x + (storage / max_storage * (grain_plane_full.x - grain_plane_empty.x)), grain_plane_empty.y + (storage / max_storage * (grain_plane_full.y - grain_plane_empty.y)), grain_plane_empty.z + (storage / max_storage * (grain_plane_full.z - grain_plane_empty.z)));
			//if the storage has corn/wheat/soybeans, change the material
			if(seed_type == 1) grain_plane.renderer.material = corn_plane;
			else if(seed_type == 2) grain_plane.renderer.material = wheat_plane;
			else if(seed_type == 3) grain_plane.renderer.material = soybeans_plane;
		}
		// Once the tank is empty the grain type is reset, so the next crop harvested sets the
		// plane material again.
		if(storage <= 0) seed_type = 0; //if storage is empty then set seed_type back to none
	}

	void LateUpdate() {
		if(attached_to_trailer) { //if the combine is attached to a trailer
			// Runs after Update so that neutral and straight wheels win over any gear or steering
			// change made earlier in the frame while towed.
			DTS.gear = DTS.neutral; //force the gear to stay in neutral
			foreach(Transform wheel in wheels) { //rotate wheels to 0 every frame
				wheel.localEulerAngles = vector_zeros;
			}
		}
	}

	public void ChangeCamera() { //clicked on LCS change camera button
		if(camera1.activeSelf) { //if first person view is active, activate third person view
			camera1.SetActive(false);
			camera2.SetActive(true);
		}
		else if(camera2.activeSelf) { //if third person view is active, activate the forward view
			// Follows the cycle first person, then third person, then front view, then back to
			// first person.
			camera3.SetActive(true);
			camera2.SetActive(false);
			camera3.SetActive(true);
		}
		else { //activate first person view camera
			camera3.SetActive(false);
			camera1.SetActive(true);
		}
	}
	
	//A simple function stage upon entering a vehicle
	public void VehicleEnter() {
		camera1.SetActive(true); //activate first person view
		//activate controllers
		CDS.SetController("mobile");
		is_driven = true;
		// Reverses the freeze set in Start and ExitVehicle so the combine can drive.
		rigidbody.constraints = RigidbodyConstraints.None; //allow all axes of movement
		for(int i = 0; i < wheels.Length; i++) {
			wheels[i].parent.GetComponent<Wheel>().ray_enable = true; //activate wheel rays
		}
		LCS.implement_attached = connected_implement; //set the ability to attach implements
		foreach(AudioSource aud in SCC.audio_sources) aud.Play(); //play all attached sounds
	}

	//A simple function stage upon exiting a vehicle
	public void ExitVehicle() {
		//deactivate cameras
		camera1.SetActive(false);
		camera2.SetActive(false);
		camera3.SetActive(false);
		LCS.player.transform.position = new Vector3(door_exit.transform.position.x, door_exit.transform.position.y + 3f, door_exit.transform.position.z); //move player near exit position
		CDS.SetController("external"); //unset controller
		is_driven = false;
		// A combine on a trailer is left unfrozen so the fixed joint can still carry it.
		if(!attached_to_trailer) { //combine is not attached to trailer
			rigidbody.constraints = RigidbodyConstraints.FreezeAll; //freeze all axes
			for(int i = 0; i < wheels.Length; i++) {
				// Setting lastSkid to -1 before CalcSkidmarks ends the current skid trail before
				// the wheel rays are turned off.
				wheels[i].parent.GetComponent<Wheel>().lastSkid = -1; //make combine rest upon axes
				wheels[i].parent.GetComponent<Wheel>().CalcSkidmarks();
				wheels[i].parent.GetComponent<Wheel>().ray_enable = false; //deactivate wheel rays
			}
		}
		foreach(AudioSource aud in SCC.audio_sources) aud.Stop(); //stop all sounds
		attach_implement_button.SetActive(false); //deactivate the attach implement button
	}
	
	public void AttachImplement() { //stage when clicked attach implement button
		//calculate position of implement move to hitch
		Vector3 move_pos = hitch.transform.position - nearby_implement_hitch.GetComponent<ImplementController>().GetHitchPosition().position;
		//move the implement to adjust the pivot of the hitch back to zero
		nearby_implement_hitch.transform.position = nearby_implement_hitch.transform.position + move_pos;
		nearby_implement_hitch.transform.localRotation = feeder.transform.localRotation; //set the implement rotation to feeder rotation
		nearby_implement_hitch.transform.parent = feeder.transform; //make feeder the parent of implement
		// Setting this after parenting replaces the rotation copied from the feeder two lines
		// earlier, so the implement always sits at -20 degrees on x relative to the feeder.
		nearby_implement_hitch.transform.localRotation = Quaternion.Euler(-20, 0, 0); //make the natural rotation -20 on x axis shown by implement
		// The implement is made kinematic so physics does not pull it away from the feeder it is
		// now parented to.
		nearby_implement_hitch.rigidbody.isKinematic = true; //set implement to be kinematic
		attach_implement_button.SetActive(false); //deactivate attach implement button
		implement_connected = true; //set implement_connected to true
		connected_implement = nearby_implement_hitch; //set connected_implement game object to the nearby hitch
		connected_implement.rigidbody.interpolation = RigidbodyInterpolation.None; //set implement interpolation to none
		ICS = connected_implement.GetComponent<ImplementController>(); //get reference to implement controller script
		LCS.implement_attached = connected_implement; //set LCS to be able to enable implements
		// Only the feeder collider is used for harvesting while attached, so the header's own
		// collider is turned off.
		ICS.HeaderCollider(false); //turn off header collider
		header_collider.SetActive(true); //turn on feeder header collider
	}

	public void DetachImplement() {
		if(implement_connected) { //check if an implement is currently attached
			header_collider.SetActive(false); //turn off feeder header collider
			if(hitch_joint) Destroy(hitch_joint); //if joint between feeder and hitch, destroy it
			if(ICS) { //if there is an attached implement
				ICS.HeaderCollider(true); //turn on implement header collider
				// HeaderOff goes through ICS, so it must run here while ICS still refers to the
				// implement.
				HeaderOff(); //turn off header
				connected_implement.transform.parent = null; //take implement away from parenting
				// This uses nearby_implement_hitch rather than connected_implement, so it relies
				// on the two still pointing to the same object.
				nearby_implement_hitch.rigidbody.isKinematic = false; //make implement not kinematic
			}
			implement_connected = false; //set variables back to default
			connected_implement = null;
			ICS = null;
			LCS.implement_attached = null;
		}
	}

	public void AttachHeaderToTrailer() {
		if(implement_connected) { //if an implement is connected
			TrailerControls tlr_con = LCS.active_header_trailer.GetComponent<TrailerControls>(); //get reference to trailer control script
			// The implement is kept before DetachImplement clears connected_implement.
			GameObject hed = connected_implement; //get reference to connected implement
			DetachImplement(); //detach the implement from the feeder
			tlr_con.LoadHeader(hed); //load a header into the trailer
		}
	}
	
	public void AttachToTrailer() { //called on visible trailer of combine
		LCS.button_attachtotrailer.SetActive(false); //deactivate attach to trailer message
		attached_to_trailer = true; //set the attached to trailer bool
		// The joint fixes the combine to LCS.attachable_trailer, which must already be set.
		trailer_fixed_joint = gameObject.AddComponent("FixedJoint") as FixedJoint; //add a fixed joint between combine and trailer
		trailer_fixed_joint.connectedBody = LCS.attachable_trailer.rigidbody; //set the connected body of the fixed joint to the nearby trailer
	}

	public void DetachFromTrailer() {
		if(trailer_fixed_joint) { //if there is a fixed joint
			Destroy(trailer_fixed_joint); //destroy it
			attached_to_trailer = false; //set the attached to trailer bool
			LCS.button_detachfromtrailer.SetActive(false); //deactivate detach from trailer message
		}
	}
	
	//functions called on button clicks and processes on implement and feeder folding and unfolding
	
	public void FoldAuger() {
		// Compares Euler angles within 0.25, so a fold is only started when the auger is not
		// already at its end position.
		if(Vector3.Distance(auger.transform.localRotation.eulerAngles, auger_rotation_in) > 0.25f) { //if auger is not folded in
			auger_movement.Fold(true, false, auger_rotation_in, auger_rotation_out); //call the WingMovement script to make auger fold inwards
		}
	}
	public void UnfoldAuger() {
		if(Vector3.Distance (auger.transform.localRotation.eulerAngles, auger_rotation_out) > 0.25f) { //if auger is not folded out
			auger_movement.Fold (false, true, auger_rotation_in, auger_rotation_out); //call the WingMovement script to make auger fold outwards
		}
	}
	public void FoldFeeder() {
		if(Vector3.Distance(feeder.transform.localRotation.eulerAngles, feeder_rotation_up) > 0.25f) { //if feeder is not folded up
			feeder_movement.Fold(true, false, feeder_rotation_up, feeder_rotation_down); //call the WingMovement script to make feeder fold up
		}
	}
	public void UnfoldFeeder() {
		if(Vector3.Distance(feeder.transform.localRotation.eulerAngles, feeder_rotation_down) > 0.25f) { //if feeder is not folded down
			feeder_movement.Fold(false, true, feeder_rotation_up, feeder_rotation_down); //call the WingMovement script to make feeder fold down
		}
	}
	public void RaiseFeeder() {
		// ICS is only set by AttachImplement, so this method and the three after it need an
		// attached implement.
		ICS.RaiseImplement(); //tell ImplementController to raise the implement (great title I know)
	}
	public void LowerFeeder() {
		ICS.LowerImplement(); //tell ImplementController to lower the implement
	}
	public void HeaderOn() {
		ICS.HeaderOn(); //tell ImplementController to turn on the header
	}
	public void HeaderOff() {
		ICS.HeaderOff(); //tell ImplementController to turn off the header
	}
	//self explanatory function. Filles fuel tank for price per update call (as such should be called under Update())
	public void FillFuel() {
		// Stops filling once the tank is 97 percent full.
		if(FTS.currentFuel < FTS.tankCapacity - 0.03f * FTS.tankCapacity) { //only fill if not near max capacity
			// Fuel is only added for a frame when the money for it could be taken.
			if(LCS.SubtractMoney(LCS.fuel_price * FTS.tankCapacity / 10 * Time.deltaTime)) { //check to see if player has enough money to buy some fuel
				//fill fuel to max over the course of ten seconds
				FTS.currentFuel = Mathf.Clamp(FTS.currentFuel += FTS.tankCapacity / 10 * Time.deltaTime, 0f, FTS.tankCapacity);
			}
		}
	}

	//Custom serialization to call on game load
	public void OnDeserialized() {
		// After loading, attachments, trailer links, driving state and cameras are cleared, so a
		// loaded combine always starts parked and on its own.
		if(implement_connected) DetachImplement(); //detach implement and call all OnDeserialized to that implement
		header_collider.SetActive(false); //deactivate the feeder header collider
		DetachFromTrailer(); //detach from any trailer
		if(is_driven) VCS.VehicleExit(); //if driven exit vehicle
		camera1.SetActive(false); //deactivate all cameras
		camera2.SetActive(false);
		camera3.SetActive(false);
		SaveVehicle save_vehicle = gameObject.GetComponent<SaveVehicle>(); //reassing the combine UOID
		// A new eight-character id is given on each load.
		save_vehicle.UOID = System.Guid.NewGuid().ToString().Substring(0, 8); //create a new UOID, use for vehicle only
	}

}
