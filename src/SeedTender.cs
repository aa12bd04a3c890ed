using UnityEngine;

/// <summary>
/// Shows seed fill buttons while the driver's planter overlaps this tender; only corn for
/// planter-only machines, otherwise soybeans, wheat and grass.
/// </summary>
public class SeedTender : MonoBehaviour {
	// Control vars
	public GameObject LevelController;
	public LevelController LCS;
	public PlanterControls pc;
	public bool i_set;
	public bool planter_only;
	/// <summary>
	/// Counts overlapping planter colliders so leaving one of several does not hide the buttons.
	/// </summary>
	public int num_trigs;
	public GameObject implement;

	// Use this for initialization
	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(num_trigs > 0 && LCS.inside_vehicle
			&& LCS.implement_attached == implement) {

			if(planter_only) {
				LCS.button_fill_corn.SetActive(true);
			}
			else {
				LCS.button_fill_soybeans.SetActive(true);
				LCS.button_fill_wheat.SetActive(true);
				LCS.button_fill_grass.SetActive(true);
			}
			i_set = true;
		}
		else if(num_trigs <= 0 || !LCS.inside_vehicle ||
			LCS.implement_attached != implement) {
			if(i_set) {
				LCS.button_fill_corn.SetActive(false);
				LCS.button_fill_soybeans.SetActive(false);
				LCS.button_fill_wheat.SetActive(false);
				LCS.button_fill_grass.SetActive(false);
				i_set = false;
				// Buttons are only hidden by the tender that showed them, tracked by i_set. A planter
				// still in the zone keeps its kind while the driver is out or it is unhitched.
				if(num_trigs <= 0) {
					planter_only = false;
				}
			}
			
			// Reset null case: a count below zero, or the planter is gone (sold). A planter left
			// in the zone stays counted, since no enter event fires when it is driven again.
			if(num_trigs < 0 || implement == null) {
				num_trigs = 0;
			}
		}
		
	}

	void OnTriggerEnter(Collider other) {
		if(LCS.inside_vehicle &&
			LCS.implement_attached == other.transform.root.gameObject) {

			// Check if planter trigger or combine trigger
			pc = other.transform.root.gameObject.GetComponent("PlanterControls") as PlanterControls;
			// Only planters are counted; other implements entering the zone are ignored.
			if(other.transform.root.gameObject.GetComponent("PlanterControls") as PlanterControls) {
				// Disable trailer options
				if(pc.is_planter_only) {
					planter_only = true;
				}
				else {
					planter_only = false;
				}

				// Increment trig counter
				num_trigs++;
				implement = other.transform.root.gameObject;
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if(LCS.inside_vehicle &&
			LCS.implement_attached == other.transform.root.gameObject &&
			other.transform.root.gameObject.GetComponent("PlanterControls") as PlanterControls) {

			// Decrement trig counter
			num_trigs--;
		}
	}
}
