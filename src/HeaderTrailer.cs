/*
 * Keeps track of the implement that was attached when a trigger named header_trailer_trigger
 * entered this zone. While the driver is in a vehicle with that implement attached, it shows the
 * attach-header-to-trailer button and registers itself as the active header trailer.
 */
using UnityEngine;

public class HeaderTrailer : MonoBehaviour {
	// Control vars
	public GameObject LevelController;
	public LevelController LCS;
	public TrailerControls tc;
	public bool i_set;
	public GameObject header;

	// Use this for initialization
	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(LCS.inside_vehicle
			&& LCS.implement_attached != null
			&& LCS.implement_attached == header) {

			LCS.button_attach_header_to_trailer.SetActive(true);
			LCS.active_header_trailer = gameObject;
			i_set = true;
		}
		else if(!LCS.inside_vehicle ||
			LCS.implement_attached != header) {
			// i_set records that this trailer showed the button, so it only hides the button and
			// clears the active trailer that it set itself.
			if(i_set) {
				LCS.button_attach_header_to_trailer.SetActive(false);
				i_set = false;
				LCS.active_header_trailer = null;
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		if(LCS.inside_vehicle && other.gameObject.name.Equals("header_trailer_trigger")
			&& LCS.implement_attached != null) {
			header = LCS.implement_attached;
		}
	}

	void OnTriggerExit(Collider other) {
		if(LCS.inside_vehicle && other.gameObject.name.Equals("header_trailer_trigger")
			&& LCS.implement_attached != null) {
			header = null;
		}
	}
}
