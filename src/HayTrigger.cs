/*
 * Shows the sell-hay and unload-hay buttons while the attached implement's haywagon_trigger
 * collider is inside this zone and the player is in a vehicle. The triggers track the wagon; i_set
 * makes Update hide the buttons only once, and only if this zone showed them.
 */
using UnityEngine;

public class HayTrigger : MonoBehaviour {

	public GameObject LevelController;
	public LevelController LCS;

	public GameObject wagon;
	public bool i_set;

	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent("LevelController") as LevelController;
	}

	void Update () {
		if (LCS.inside_vehicle){
			if (wagon != null){
				LCS.button_sell_hay.SetActive(true);
				LCS.button_unload_hay.SetActive(true);
				i_set = true;
			}else{
				if (i_set){
					LCS.button_sell_hay.SetActive(false);
					LCS.button_unload_hay.SetActive(false);
					i_set = false;
				}
			}
		}else{
			// Leaving the vehicle drops the wagon, so it must re-enter.
			wagon = null;
			if (i_set){
				LCS.button_sell_hay.SetActive(false);
				LCS.button_unload_hay.SetActive(false);
				i_set = false;
			}
		}
	}

	void OnTriggerEnter(Collider other){
		if (LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject && other.gameObject.name.Equals("haywagon_trigger")){
			wagon = other.gameObject;
		}
	}

	void OnTriggerExit(Collider other){
		if (LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject && other.gameObject.name.Equals("haywagon_trigger")){
			wagon = null;
		}
	}
}
