/*
 * Shows the livestock buttons while the player's attached trailer stands in this zone. The trigger
 * callbacks record the trailer's livestock_trigger collider when it belongs to the implement
 * attached to the vehicle being driven; Update then shows the unload button and each load button
 * whose load flag is set and whose list in LCS.lsc is not empty. The i_set flags record which
 * buttons this instance turned on, so it only ever turns off those, leaving buttons shown by other
 * zones alone.
 */
using UnityEngine;

public class AnimalTrigger : MonoBehaviour {

	public GameObject LevelController;
	public LevelController LCS;

	public bool load_cows;
	public bool load_sheep;
	public bool load_pigs;
	public GameObject trailer;
	/// <summary>
	/// One flag per shared button, set when this zone activated it.
	/// </summary>
	public bool i_set_cows;
	public bool i_set_sheep;
	public bool i_set_pigs;
	public bool i_set_unloadanimals;

	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent("LevelController") as LevelController;
	}

	void Update () {
		if (LCS.inside_vehicle){
			// Rechecked each frame, so detaching the implement while in the zone hides the
			// buttons.
			if (trailer != null && LCS.implement_attached == trailer.transform.root.gameObject){
				LCS.button_unloadanimals.SetActive(true); i_set_unloadanimals = true;
				if (load_cows && LCS.lsc.cows.Count > 0){
					LCS.button_load_cows.SetActive(true); i_set_cows = true;
				} else
				if (i_set_cows){
					LCS.button_load_cows.SetActive(false); i_set_cows = false;
				}

				if (load_sheep && LCS.lsc.sheep.Count > 0){
					LCS.button_load_sheep.SetActive(true); i_set_sheep = true;
				} else
				if (i_set_sheep){
					LCS.button_load_sheep.SetActive(false); i_set_sheep = false;
				}

				if (load_pigs && LCS.lsc.pigs.Count > 0){
					LCS.button_load_pigs.SetActive(true); i_set_pigs = true;
				} else
				if (i_set_pigs){
					LCS.button_load_pigs.SetActive(false); i_set_pigs = false;
				}
			}else{
				if (i_set_cows){
					LCS.button_load_cows.SetActive(false); i_set_cows = false;
				}
				if (i_set_sheep){
					LCS.button_load_sheep.SetActive(false); i_set_sheep = false;
				}
				if (i_set_pigs){
					LCS.button_load_pigs.SetActive(false); i_set_pigs = false;
				}
				if (i_set_unloadanimals){
					LCS.button_unloadanimals.SetActive(false); i_set_unloadanimals = false;
				}
			}
		}else{
			// Leaving the vehicle forgets the trailer, so it must re-enter the zone to show
			// buttons again.
			trailer = null;
			if (i_set_cows){
				LCS.button_load_cows.SetActive(false); i_set_cows = false;
			}
			if (i_set_sheep){
				LCS.button_load_sheep.SetActive(false); i_set_sheep = false;
			}
			if (i_set_pigs){
				LCS.button_load_pigs.SetActive(false); i_set_pigs = false;
			}
			if (i_set_unloadanimals){
				LCS.button_unloadanimals.SetActive(false); i_set_unloadanimals = false;
			}
		}
	}

	void OnTriggerEnter(Collider other){
		if (LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject && other.gameObject.name.Equals("livestock_trigger")){
			trailer = other.gameObject;
		}
	}

	void OnTriggerExit(Collider other){
		if (LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject && other.gameObject.name.Equals("livestock_trigger")){
			trailer = null;
		}
	}
}
