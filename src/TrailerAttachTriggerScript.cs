using UnityEngine;

/// <summary>
/// Offers attaching the driven vehicle to this trailer while its trailer_trigger stays inside the
/// zone, and detaching once attached.
/// </summary>
public class TrailerAttachTriggerScript : MonoBehaviour {

	public GameObject LevelController;
	public LevelController LCS;

	// Use this for initialization
	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
	}
	
	// Update is called once per frame
	void Update () {
		// Handle button logic
		if(LCS.inside_vehicle) {
			// Don't allow trailer overloading
			if(LCS.current_VCS.AttachedToTrailer()) {
				LCS.button_detachfromtrailer.SetActive(true);
				LCS.button_attachtotrailer.SetActive(false);
			}
		}
		else {
			LCS.button_detachfromtrailer.SetActive(false);
			LCS.button_attachtotrailer.SetActive(false);
		}
	}

	// Remove buttons from screen if player exits
	void OnTriggerExit(Collider other) {
		// Any collider leaving hides both buttons; OnTriggerStay turns them back on next physics
		// step if still eligible.
		LCS.button_detachfromtrailer.SetActive(false);
		LCS.button_attachtotrailer.SetActive(false);
	}

	void OnTriggerStay(Collider other) {
		// Make sure that the vehicle triggering this script is the one the player is driving
		if(LCS.inside_vehicle &&
			other.transform.root.gameObject == LCS.vehicle_driving
			&& string.Equals(other.gameObject.name, "trailer_trigger")
			&& LCS.current_VCS.AttachedToTrailer() == false) {

			//No trailer no problem - allow attachment to trailer
			LCS.attachable_trailer = gameObject.transform.root.gameObject;
			LCS.button_attachtotrailer.SetActive(true);
			LCS.button_detachfromtrailer.SetActive(false);
		}
	}
}
