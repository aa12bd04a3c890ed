/*
 * Shows the three grain-type buttons while the attached trailer's auger trigger is inside this bin
 * and the player is in a vehicle. It also sets gb1_active or gb2_active on the level controller,
 * depending on which side this bin is. OnTriggerEnter and OnTriggerExit keep num_trigs as the
 * count of matching auger triggers inside, and Update acts on that count each frame.
 */
using UnityEngine;

public class GrainBin : MonoBehaviour {
	public GameObject LevelController;
	public LevelController LCS;
	public TrailerControls TCS;
	public bool gb1; // side corresponds to booleans placed
	public bool gb2;
	public bool i_set;
	public int num_trigs;
	
	public GameObject implement;
	
	void Start() {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
	}
	
	// Update is called once per frame
	void Update () {
		if (num_trigs > 0 && LCS.inside_vehicle && LCS.implement_attached == implement) {
			LCS.button_gb_corn.SetActive(true);
			LCS.button_gb_soybeans.SetActive(true);
			LCS.button_gb_wheat.SetActive(true);
			i_set = true;
			if (gb1) {
				LCS.gb1_active = true;
			} else if (gb2) {
				LCS.gb2_active = true;
			}
		} else if (num_trigs <= 0 || !LCS.inside_vehicle || LCS.implement_attached != implement) {
			// Only the bin that showed the buttons hides them, so one bin does not clear buttons
			// that another bin has turned on. num_trigs is zeroed whenever the conditions fail.
			if (i_set) {
				LCS.button_gb_corn.SetActive(false);
				LCS.button_gb_soybeans.SetActive(false);
				LCS.button_gb_wheat.SetActive(false);
				i_set = false;
				if (gb1) {
					LCS.gb1_active = false;
				} else if (gb2) {
					LCS.gb2_active = false;
				}
			}
			num_trigs = 0;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject && other.gameObject.name.Equals("auger_trigger")) {
			TCS = other.transform.root.GetComponent<TrailerControls>();
			if (other.transform.root.GetComponent<TrailerControls>()) {
				num_trigs++;
				implement = other.transform.root.gameObject;
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject && other.gameObject.name.Equals("auger_trigger")) {
	        if (other.transform.root.GetComponent<TrailerControls>()) {
				num_trigs--;
			}
		}
	}
}
