/*
 * Runs a machinery lot. Each frame it shows the dealership panel when the player is on foot near
 * the buy trigger. Purchase spawns an implement or vehicle prefab at the first free spawn point.
 * Purchase then gives the new object a fresh eight-character UOID, adds it to the LevelController
 * lists and saves the game. Sell finds the owned copy with that name nearest the lot, detaches
 * anything linked to it and destroys it. Sell then pays the player, writes the money to
 * PlayerPrefs and saves. CheckSpawnPoints returns the zero vector to mean no spot is free, and
 * Purchase checks for that.
 */
using UnityEngine;
using System.Collections.Generic;

public class DealershipController : MonoBehaviour {

	public GameObject LevelController;
	public LevelController LCS;
	public Transform buy_trig;
	public Transform[] spawn_points;
	public List<GameObject> sellable_machinery = new List<GameObject>();
	public List<Collider> colliders = new List<Collider>();
	public int lmask;

	void Start() {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
		// Mask of every layer except "Scenery", so the spawn-point overlap test ignores scenery
		// objects.
		lmask = ~(1 << LayerMask.NameToLayer("Scenery"));
	}

	void Update() {
		// The panel is shown only when the settings and IAP menus are closed, the player is not in
		// a vehicle and is within 2 units of buy_trig; otherwise it is switched off every frame.
		if(!LCS.settings_menu.activeSelf && !LCS.IAP_menu.activeSelf && !LCS.inside_vehicle && Vector3.Distance(LCS.player.transform.position, buy_trig.position) < 2) LCS.dealership_panel.SetActive(true);
		else LCS.dealership_panel.SetActive(false);
	}

	public void Purchase(string type, string category, string name, float price) {
		if(type.Equals("implement")) {
			Vector3 pos = CheckSpawnPoints();
			// While converting_save_system is set, both the free-spot check and the payment are
			// skipped, so the object is spawned without charge even when pos is the zero vector.
			if(LCS.converting_save_system || pos != new Vector3(0, 0, 0)) {
				if(LCS.converting_save_system || LCS.SubtractMoney(price)) {
					LCS.ShowMessage("Implement Purchased");
					GameObject temp_imp = Instantiate(Resources.Load("Implements/" + name)) as GameObject;
					temp_imp.transform.position = pos;
					// Renaming drops the "(Clone)" suffix, so Sell can match the object by its
					// lowercased name.
					temp_imp.name = name;
					LCS.active_implements.Add(temp_imp);
					SaveVehicle save_vehicle = temp_imp.GetComponent<SaveVehicle>(); //reassing the implement UOID
					save_vehicle.UOID = System.Guid.NewGuid().ToString().Substring(0, 8); //create a new UOID, use for implement only
					// The JD348 baler also gets a hay wagon, which Sell removes again when "jd348"
					// is sold.
					if(name.Equals("JD348")) BuyHaywagon(temp_imp); //if JD348 then spawn hay wagon
					Debug.Log("Purchased: " + temp_imp.name);
					LCS.SaveGame();
				}
				else {
					LCS.ShowMessage("Not enough money!");
				}
			}
			else {
				LCS.ShowMessage("No Open Spots In Lot");
			}
		}
		if(type.Equals("vehicle")) {
			Vector3 pos = CheckSpawnPoints();
			if(LCS.converting_save_system || pos != new Vector3(0, 0, 0)) {
				if(LCS.converting_save_system || LCS.SubtractMoney(price)) {
					LCS.ShowMessage("Vehicle Purchased");
					// Vehicles are loaded from "Vehicles/<category>/<name>", unlike implements,
					// which take no category.
					GameObject temp_veh = Instantiate(Resources.Load("Vehicles/" + category + "/" + name)) as GameObject;
					temp_veh.transform.position = pos;
					temp_veh.name = name;
					LCS.active_vehicles.Add(temp_veh);
					SaveVehicle save_vehicle = temp_veh.GetComponent<SaveVehicle>(); //reassing the vehicle UOID
					save_vehicle.UOID = System.Guid.NewGuid().ToString().Substring(0, 8); //create a new UOID, use for vehicle only
					Debug.Log("Purchased: " + temp_veh.name);
					LCS.SaveGame();
				}
				else {
					LCS.ShowMessage("Not enough money!");
				}
			}
			else {
				LCS.ShowMessage("No Open Spots In Lot");
			}
		}
	}

	public Vector3 CheckSpawnPoints() {
		foreach(Transform tr in spawn_points) {
			// A 6-unit sphere is tested at each spawn point in array order. The first point that
			// overlaps nothing, or overlaps only the collider named "ground_mesh", is returned.
			Collider[] hitColliders = Physics.OverlapSphere(tr.transform.position, 6f, lmask); //check spawn gap to see if objects in the way
			if(hitColliders.Length == 0 || (hitColliders.Length == 1 && hitColliders[0].name.Equals("ground_mesh"))) { //return vector if nothing is in the way
				return tr.transform.position;
			}
		}
		return new Vector3(0, 0, 0); //else return 0
	}

	public void Sell(string type, string name, float price) {
		if(type.Equals("implement")) {
			List<GameObject> to_be_sold = new List<GameObject>();
			foreach(GameObject imp in LCS.active_implements) {
				// Only the object's name is lowercased, so name must already be lowercase to
				// match; a spawned "JD348" matches "jd348".
				if(imp.name.ToLower().Equals(name)) {
					to_be_sold.Add(imp);
				}
			}
			if(to_be_sold.Count > 0) {
				// Sorted by ascending distance to buy_trig, so index 0 is the closest matching
				// copy.
				to_be_sold.Sort(delegate(GameObject c1, GameObject c2) { //sort closest object to dealership
						return Vector3.Distance(buy_trig.transform.position, c1.transform.position).CompareTo(Vector3.Distance(buy_trig.transform.position, c2.transform.position));
					}
				);
				GameObject imp = to_be_sold[0];
				to_be_sold = null;
				// Every active vehicle is checked, and any whose attachment is this implement
				// detaches it before the implement is destroyed.
				foreach(GameObject veh in LCS.active_vehicles) {
					VehicleController vcs = veh.GetComponent<VehicleController>();
					if(vcs.GetAttachment() == imp) { //if a vehicle is currently using the implement, detach it
						vcs.DetachImplement();
					}
				}
				SaveVehicle save_vehicle = imp.GetComponent<SaveVehicle>(); //reassing the implement UOID
				save_vehicle.Destroy(); //Custom script Destroy function to destroy vehicle
				LCS.active_implements.Remove(imp);
				if(name.Equals("jd348")) { //if selling baler, also sell ties baler apart
					// The baler's attached wagon is cleaned up the same way: its save entry is
					// removed, then it is taken out of hay_wagons and destroyed.
					save_vehicle = imp.GetComponent<HaymakingControls>().attached_wagon.GetComponent<SaveVehicle>();
					save_vehicle.Destroy();
					LCS.hay_wagons.Remove(imp.GetComponent<HaymakingControls>().attached_wagon);
					Destroy(imp.GetComponent<HaymakingControls>().attached_wagon);
				}
				Destroy(imp);
				LCS.AddMoney(price);
				// The new balance is written to PlayerPrefs right away, in addition to SaveGame.
				PlayerPrefs.SetFloat("player_money", LCS.player_money);
				PlayerPrefs.Save();
				Debug.Log("Sold: " + imp.name);
				LCS.SaveGame();
				LCS.ShowMessage("Implement Sold");
				LCS.dealership_panel.SetActive(false);
			}
			else {
				to_be_sold = null;
			}
		}
		if(type.Equals("vehicle")) {
			List<GameObject> to_be_sold = new List<GameObject>();
			foreach(GameObject veh in LCS.active_vehicles) {
				if(veh.name.ToLower().Equals(name)) {
					to_be_sold.Add(veh);
				}
			}
			if(to_be_sold.Count > 0) {
				to_be_sold.Sort(delegate(GameObject c1, GameObject c2) { //sort list of cars by closest
						return Vector3.Distance(buy_trig.transform.position, c1.transform.position).CompareTo(Vector3.Distance(buy_trig.transform.position, c2.transform.position));
					}
				); //sort
				GameObject veh = to_be_sold[0];
				to_be_sold = null;
				VehicleController vcs = veh.GetComponent<VehicleController>();
				// A vehicle with an attachment detaches it first, so the implement is left in the
				// scene when the vehicle is destroyed.
				if(vcs.GetAttachment()) vcs.DetachImplement(); //detach implement if vehicle has implement connected
				SaveVehicle save_vehicle = veh.GetComponent<SaveVehicle>(); //reassing the vehicle UOID
				save_vehicle.Destroy(); //Custom script Destroy function to destroy vehicle
				LCS.active_vehicles.Remove(veh);
				Destroy(veh);
				LCS.AddMoney(price);
				PlayerPrefs.SetFloat("player_money", LCS.player_money);
				PlayerPrefs.Save();
				Debug.Log("Sold: " + veh.name);
				LCS.SaveGame();
				LCS.ShowMessage("Vehicle Sold");
				LCS.dealership_panel.SetActive(false);
			}
			else {
				to_be_sold = null;
			}
		}
		// This runs after either branch, even when nothing was sold or type matched neither.
		Resources.UnloadUnusedAssets();
	}

	public void BuyHaywagon(GameObject baler) {
		GameObject temp_imp = Instantiate(Resources.Load("Implements/hay_wagon")) as GameObject;
		// The wagon is placed at a fixed world-axis offset from the baler, whatever the baler's
		// rotation, then linked through AttachWagon.
		temp_imp.transform.position = baler.transform.position + new Vector3(-2.933f, 0.0f, 0.9552f);
		temp_imp.name = "hay_wagon";
		SaveVehicle save_vehicle = temp_imp.GetComponent<SaveVehicle>(); //reassing the implement UOID
		save_vehicle.UOID = System.Guid.NewGuid().ToString().Substring(0, 8); //create a new UOID, use for implement only
		baler.GetComponent<HaymakingControls>().AttachWagon(temp_imp);
		LCS.hay_wagons.Add(temp_imp);
	}
	
}
