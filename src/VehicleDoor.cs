/*
 * Shows the enter button and records this object's root as the nearby vehicle while the active
 * player, not already driving, stands within 2 units.
 */
using UnityEngine;

public class VehicleDoor : MonoBehaviour {
	public GameObject LevelController;
	public LevelController LCS;
	public bool i_set = false;
	// Use this for initialization
	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(LCS.player.activeSelf && !LCS.inside_vehicle && 
		   Vector3.Distance(LCS.player.transform.position, transform.position) < 2.0f)
		{
			LCS.button_vehicle_enter.SetActive(true);
			LCS.vehicle_nearby = transform.root.gameObject;
			i_set = true;
		}
		else if(i_set)
		{
			LCS.button_vehicle_enter.SetActive(false);
			LCS.vehicle_nearby = null;
			i_set = false;
		}
	}
}
