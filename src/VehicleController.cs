/*
 * Forwards vehicle commands to whichever of three control components sits on the same game object,
 * testing the tractor one first, then the truck, then the combine, so only the first one present
 * receives each call. Awake caches the save component and Start looks up the level controller by
 * tag along with the control components, so the forwarding methods depend on Start having run.
 * Entering and leaving also switch the level controller's buttons, vehicle panel and player
 * object, and leaving clears its driving state. With no matching component, methods do nothing or
 * return false, null or the player's position.
 */
using UnityEngine;

[DoNotSerializePublic]
public class VehicleController : MonoBehaviour {
	public GameObject LevelController;
	public LevelController LCS;
	public TractorControls TCS;
	public TruckControls TruckCS;
	public CombineControls CombineCS;
	public SaveVehicle sv;

	/// <summary>
	/// Fetched in Awake rather than Start, so Save and Load work even when another object calls
	/// them before this one's Start has run.
	/// </summary>
	void Awake()
	{
		sv = gameObject.GetComponent<SaveVehicle>();
	}
	// Use this for initialization
	void Start () {
		// The scene must contain an object tagged LevelController, or the lookup returns null and
		// the next line fails.
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
		// Any of these may be missing; the methods below test them with Unity's object-to-bool
		// conversion, where a missing component counts as false.
		TCS = gameObject.GetComponent<TractorControls>();
		TruckCS = gameObject.GetComponent<TruckControls>();
		CombineCS = gameObject.GetComponent<CombineControls>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Save()
	{
		// A vehicle without a save component ignores Save and both Load overloads.
		if(sv != null)
		{
			sv.Save();
		}
	}

	public void Load()
	{
		if(sv != null)
		{
			sv.Load();
		}
	}

	public void Load(string UOID)
	{
		if(sv != null)
		{
			sv.Load(UOID);
		}
	}

	public void VehicleEnter()
	{
		if(TCS)
		{
			TCS.VehicleEnter();
		}
		else if(TruckCS)
		{
			TruckCS.VehicleEnter();
		}
		else if(CombineCS)
		{
			CombineCS.VehicleEnter();
		}

		// Once the control component has handled entry, the go-home button is hidden, the vehicle
		// panel shown and the player object deactivated.
		LCS.button_go_home.SetActive(false);
		LCS.vehicle_panel.SetActive(true);
		LCS.player.SetActive(false);
	}

	public void VehicleExit()
	{
		// The player is reactivated before the control component's ExitVehicle runs, so that call
		// sees the player object active.
		LCS.player.SetActive(true);

		if(TCS)
		{
			TCS.ExitVehicle();
		}
		else if(TruckCS)
		{
			TruckCS.ExitVehicle();
		}
		else if(CombineCS)
		{
			CombineCS.ExitVehicle();
		}

		LCS.vehicle_panel.SetActive(false);
		LCS.button_go_home.SetActive(true);
		LCS.player.SetActive(true);
		// Clearing these tells the level controller no vehicle is being driven; VehicleDoor reads
		// inside_vehicle to decide whether to show the enter button.
		LCS.vehicle_driving = null;
		LCS.inside_vehicle = false;
		LCS.current_VCS = null;
	}

	public Vector3 GetDoorPos()
	{
		if(TCS)
		{
			// Keeps the door marker's x and z but fixes the height at 3, so a marker at (10, 1.2,
			// -4) yields (10, 3, -4).
			return new Vector3(TCS.door_exit.transform.position.x, 3f, TCS.door_exit.transform.position.z);
		}
		else if(TruckCS)
		{
			return new Vector3(TruckCS.door_exit.transform.position.x, 3f, TruckCS.door_exit.transform.position.z);
		}
		else if(CombineCS)
		{
			return new Vector3(CombineCS.door_exit.transform.position.x, 3f, CombineCS.door_exit.transform.position.z);
		}
		else
		{
			// With no control component the player's current position is returned unchanged.
			return LCS.player.transform.position;
		}
	}

	public void ChangeCamera()
	{
		if(TCS)
		{
			TCS.ChangeCamera();
		}
		else if(TruckCS)
		{
			TruckCS.ChangeCamera();
		}
		else if(CombineCS)
		{
			CombineCS.ChangeCamera();
		}
	}

	public bool ImplementAttached()
	{
		if(TCS)
		{
			return TCS.implement_connected;
		}
		else if(TruckCS)
		{
			return TruckCS.implement_connected;
		}
		else if(CombineCS)
		{
			return CombineCS.implement_connected;
		}
		else
		{
			return false;
		}
	}

	public bool AttachedToTrailer()
	{
		if(TCS)
		{
			return TCS.attached_to_trailer;
		}
		else if(TruckCS)
		{
			return TruckCS.attached_to_trailer;
		}
		else if(CombineCS)
		{
			return CombineCS.attached_to_trailer;
		}
		else
		{
			return false;
		}
	}

	public GameObject[] GetVehicleControlOptions()
	{
		if(TCS)
		{
			return TCS.vehicle_control_options;
		}
		else if(TruckCS)
		{
			return TruckCS.vehicle_control_options;
		}
		else if(CombineCS)
		{
			return CombineCS.vehicle_control_options;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Implement options come from the control component's ICS member rather than from the control
	/// component itself.
	/// </summary>
	public GameObject[] GetImplementControlOptions()
	{
		if(TCS)
		{
			return TCS.ICS.GetImplementControlOptions();
		}
		else if(TruckCS)
		{
			return TruckCS.ICS.GetImplementControlOptions();
		}
		else if(CombineCS)
		{
			return CombineCS.ICS.GetImplementControlOptions();
		}
		else
		{
			return null;
		}
	}

	public GameObject GetAttachment()
	{
		if(TCS)
		{
			return TCS.connected_implement;
		}
		else if(TruckCS)
		{
			return TruckCS.connected_implement;
		}
		else if(CombineCS)
		{
			return CombineCS.connected_implement;
		}
		else
		{
			return null;
		}
	}

	public void AttachImplement()
	{
		if(TCS)
		{
			TCS.AttachImplement();
		}
		else if(TruckCS)
		{
			TruckCS.AttachImplement();
		}
		else if(CombineCS)
		{
			CombineCS.AttachImplement();
		}
	}

	public void DetachImplement()
	{
		if(TCS)
		{
			TCS.DetachImplement();
		}
		else if(TruckCS)
		{
			TruckCS.DetachImplement();
		}
		else if(CombineCS)
		{
			CombineCS.DetachImplement();
		}	
	}

	public void AttachToTrailer()
	{
		if(TCS)
		{
			TCS.AttachToTrailer();
		}
		else if(TruckCS)
		{
			TruckCS.AttachToTrailer();
		}
		else if(CombineCS)
		{
			CombineCS.AttachToTrailer();
		}
	}

	public void DetachFromTrailer()
	{
		if(TCS)
		{
			TCS.DetachFromTrailer();
		}
		else if(TruckCS)
		{
			TruckCS.DetachFromTrailer();
		}
		else if(CombineCS)
		{
			CombineCS.DetachFromTrailer();
		}
	}

	/// <summary>
	/// Header, auger and feeder commands reach only a combine; the tractor-only and truck-only
	/// commands below likewise do nothing on other vehicles.
	/// </summary>
	public void AttachHeaderToTrailer()
	{
		if(CombineCS)
		{
			CombineCS.AttachHeaderToTrailer();
		}
	}
	
	public void HeaderOn()
	{
		if(CombineCS)
		{
			CombineCS.HeaderOn();
		}
	}
	
	public void HeaderOff()
	{
		if(CombineCS)
		{
			CombineCS.HeaderOff();
		}
	}
	
	/// <summary>
	/// Both sprayer methods go through one EnableSprayers call, passing true or false.
	/// </summary>
	public void SprayerOn()
	{
		if(TCS)
		{
			TCS.EnableSprayers(true);
		}
	}

	public void SprayerOff()
	{
		if(TCS)
		{
			TCS.EnableSprayers(false);
		}
	}

	public void MowerOn()
	{
		if(TCS)
		{
			TCS.MowerOn();
		}
	}

	public void MowerOff()
	{
		if(TCS)
		{
			TCS.MowerOff();
		}
	}

	public void BalerOn()
	{
		if(TCS)
		{
			TCS.BalerOn();
		}
	}

	public void BalerOff()
	{
		if(TCS)
		{
			TCS.BalerOff();
		}
	}

	public void RakeOn()
	{
		if(TCS)
		{
			TCS.RakeOn();
		}
	}

	public void RakeOff()
	{
		if(TCS)
		{
			TCS.RakeOff();
		}
	}

	public void FoldWings()
	{
		if(TCS)
		{
			TCS.FoldWings();
		}
	}

	public void UnfoldWings()
	{
		if(TCS)
		{
			TCS.UnfoldWings();
		}
	}
	
	public void FoldAuger()
	{
		if(CombineCS)
		{
			CombineCS.FoldAuger();
		}
	}
	
	public void UnfoldAuger()
	{
		if(CombineCS)
		{
			CombineCS.UnfoldAuger();
		}
	}
	
	public void FoldFeeder()
	{
		if(CombineCS)
		{
			CombineCS.FoldFeeder();
		}
	}
	
	public void UnfoldFeeder()
	{
		if(CombineCS)
		{
			CombineCS.UnfoldFeeder();
		}
	}

	/// <summary>
	/// Ramp commands reach only a tractor or truck component.
	/// </summary>
	public void FoldRamp()
	{
		if(TCS)
		{
			TCS.FoldRamp();
		}
		else if(TruckCS)
		{
			TruckCS.FoldRamp();
		}
	}

	public void UnfoldRamp()
	{
		if(TCS)
		{
			TCS.UnfoldRamp();
		}
		else if(TruckCS)
		{
			TruckCS.UnfoldRamp();
		}
	}

	public void RaiseImplement()
	{
		if(TCS)
		{
			TCS.RaiseImplement();
		}
	}
	
	public void LowerImplement()
	{
		if(TCS)
		{
			TCS.LowerImplement();
		}
	}

	public void FillSeeder(int seed_type)
	{
		if(TCS)
		{
			TCS.FillSeeder(seed_type);
		}
	}

	public void FillTrailer(int seed_type)
	{
		if(TCS)
		{
			TCS.FillTrailer(seed_type);
		}
		else if(TruckCS)
		{
			TruckCS.FillTrailer(seed_type);
		}
	}

	public void FillFuel()
	{
		if(TCS)
		{
			TCS.FillFuel();
		}
		else if(TruckCS)
		{
			TruckCS.FillFuel();
		}
		else if(CombineCS)
		{
			CombineCS.FillFuel();
		}
	}

	public void FillSprayer()
	{
		if(TCS)
		{
			TCS.FillSprayer();
		}
	}

	/// <summary>
	/// Animal loading, buying and selling reach only a truck component.
	/// </summary>
	public void LoadAnimal(int type)
	{
		if(TruckCS)
		{
			TruckCS.LoadAnimal(type);
		}
	}

	public void UnloadAnimals()
	{
		if(TruckCS)
		{
			TruckCS.UnloadAnimals();
		}
	}

	public void BuyAnimal(int type)
	{
		if(TruckCS)
		{
			TruckCS.BuyAnimal(type);
			
		}
	}

	public void SellAnimals()
	{
		if(TruckCS)
		{
			TruckCS.SellAnimals();
		}
	}

	/// <summary>
	/// The truck is tested before the tractor here, the reverse of the other methods, so an object
	/// with both sends hay unloading to the truck.
	/// </summary>
	public void UnloadHay(bool sell)
	{
		if(TruckCS)
		{
			TruckCS.UnloadHay(sell);
		}
		else if(TCS)
		{
			TCS.UnloadHay(sell);
		}
	}
}
