using UnityEngine;

/// <summary>
/// Shows the livestock buy and sell buttons only while a trailer's trigger is inside this yard's
/// trigger.
/// </summary>
public class LivestockYard : MonoBehaviour 
{	
	public GameObject LevelController;	
	public LevelController LCS;	
	
	public bool load_cows;
	public bool load_sheep;
	public bool load_pigs;
	
	public GameObject trailer;
	
	// Use this for initialization
	void Start()
	{
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
	}
	
	// Update is called once per frame
	void Update()
	{	
		// The buttons are forced off every frame unless the player is in a vehicle with an
		// implement attached and that implement is the trailer registered in the yard.
		if(LCS.inside_vehicle && LCS.implement_attached != null)
		{
			if(trailer != null && LCS.implement_attached == trailer.transform.root.gameObject)
			{
				LCS.button_buy_cows.SetActive(true);
				LCS.button_buy_sheep.SetActive(true);
				LCS.button_buy_pigs.SetActive(true);
				LCS.button_sellanimals.SetActive(true);
			}
			else
			{
				LCS.button_buy_cows.SetActive(false);
				LCS.button_buy_sheep.SetActive(false);
				LCS.button_buy_pigs.SetActive(false);
				LCS.button_sellanimals.SetActive(false);
			}
		}
		else
		{
			LCS.button_buy_cows.SetActive(false);
			LCS.button_buy_sheep.SetActive(false);
			LCS.button_buy_pigs.SetActive(false);
			LCS.button_sellanimals.SetActive(false);
		}
	}	
	
	
	void OnTriggerEnter(Collider other) 
	{
		// Only the trigger named "livestock_trigger" on the currently attached implement counts.
		// Any other collider entering or leaving is ignored.
		if(LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject &&
		   other.gameObject.name.Equals("livestock_trigger"))
		{
			trailer = other.gameObject;
		}
	}
	
	
	void OnTriggerExit(Collider other) 
	{
		if(LCS.inside_vehicle && LCS.implement_attached == other.transform.root.gameObject &&
		   other.gameObject.name.Equals("livestock_trigger"))
		{
			// Leaving clears the trailer, which hides the buttons on the next Update.
			trailer = null;
		}
	}
}
