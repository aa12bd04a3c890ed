/*
 * Forwards commands and queries from outside to whichever implement controller components sit on
 * the same GameObject. Start looks up those components, and each method then calls the first one
 * found in its own fixed order. A command with no matching component does nothing, and a query
 * returns null, false or 0. Until Start has run, all the component references are null, so every
 * forwarded call does nothing. Save and load go to the SaveVehicle component, which is fetched in
 * Awake so it is ready before Start.
 */
using UnityEngine;
using SaveLoadSystem;
using DataPersistence;

[DoNotSerializePublic]
public class ImplementController : MonoBehaviour {
    public GameObject LevelController;
    public LevelController LCS;

    // Control objects
    public DiscControls DCS;
    public TrailerControls TrailerCS;
    public PlanterControls PlanterCS;
    public HeaderControls HeaderCS;
    public HaymakingControls HaymakingCS;
    public SaveVehicle sv;

    /// <summary>
    /// Fetching this in Awake lets Save and Load work even if they are called before Start; Start
    /// fetches it again.
    /// </summary>
    void Awake() {
        sv = gameObject.GetComponent("SaveVehicle") as SaveVehicle;
    }

    // Use this for initialization
    void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();

        // Get controller objects
        DCS = gameObject.GetComponent<DiscControls>();
        TrailerCS = gameObject.GetComponent<TrailerControls>();
        PlanterCS = gameObject.GetComponent<PlanterControls>();
        HeaderCS = gameObject.GetComponent<HeaderControls>();
        HaymakingCS = gameObject.GetComponent<HaymakingControls>();
        sv = gameObject.GetComponent("SaveVehicle") as SaveVehicle;
    }
    
    // Update is called once per frame
	void Update () {
	
	}

    //////////////////////////////////////////////////////////////////////
    //                      Save / Load functions                       //
    //////////////////////////////////////////////////////////////////////
    public void Save() {
        // With no SaveVehicle component, all three save/load calls do nothing.
        if(sv != null) { sv.Save(); }
    }
    public void Load() {
        if(sv != null) { sv.Load(); }
    }
    public void Load(string UOID) {
        if(sv != null) { sv.Load(UOID); }
    }

    //////////////////////////////////////////////////////////////////////
    //                   Implement controller functions                 //
    //////////////////////////////////////////////////////////////////////
    public GameObject[] GetImplementControlOptions() {
        // If an object carried more than one controller, the first match in this chain would win.
        // The order is not the same in every method: WheelsEnable checks the trailer first, and
        // SetVehicleSpeed checks the header first.
        if(DCS) { return DCS.implement_control_options; }
        else if(TrailerCS) { return TrailerCS.implement_control_options; }
        else if(PlanterCS) { return PlanterCS.implement_control_options; }
        else if(HeaderCS) { return HeaderCS.implement_control_options; }
        else if(HaymakingCS) { return HaymakingCS.implement_control_options; }

        // Callers get null when the object has none of the listed controllers.
        return null;
    }

	public Transform GetHitchPosition() {
        if(DCS)         { return DCS.hitch.transform; }
        else if(TrailerCS)   { return TrailerCS.hitch.transform; }
        else if(PlanterCS)   { return PlanterCS.hitch.transform; }
        else if(HeaderCS)    { return HeaderCS.hitch.transform; }
        else if(HaymakingCS) { return HaymakingCS.hitch.transform; }

        return null;
    }

    /// <summary>
    /// Only disc and planter controllers take wing commands; for other implements this does
    /// nothing.
    /// </summary>
    public void FoldWings() {
        if(DCS) { DCS.FoldWings(); }
        else if(PlanterCS) { PlanterCS.FoldWings(); }
    }

    public void UnfoldWings() {
        if(DCS) { DCS.UnfoldWings(); }
        else if(PlanterCS) { PlanterCS.UnfoldWings(); }
    }

    /// <summary>
    /// Ramps exist only on trailers.
    /// </summary>
    public void FoldRamp() {
        if(TrailerCS) { TrailerCS.FoldRamp(); }
    }

    public void UnfoldRamp() {
        if(TrailerCS) { TrailerCS.UnfoldRamp(); }
    }
    
    public void RaiseImplement() {
        if(DCS) { DCS.RaiseImplement(); }
        else if(PlanterCS) { PlanterCS.RaiseImplement(); }
    }

    public void LowerImplement() {
        if(DCS) { DCS.LowerImplement(); }
        else if(PlanterCS) { PlanterCS.LowerImplement(); }
    }

    public void RaiseTrailerSupports() {
        if(TrailerCS) { TrailerCS.RaiseTrailerSupports(); }
    }

    public void LowerTrailerSupports() {
        if(TrailerCS) { TrailerCS.LowerTrailerSupports(); }
    }

    /// <summary>
    /// HeaderControls is not in this chain, so a header's wheels are never toggled here.
    /// </summary>
    public void WheelsEnable() {
        if(TrailerCS) { TrailerCS.WheelsEnable(); }
        else if(PlanterCS) { PlanterCS.WheelsEnable(); }
        else if(DCS) { DCS.WheelsEnable(); }
        else if(HaymakingCS) { HaymakingCS.WheelsEnable(); }
    }

    public void WheelsDisable() {
        if(TrailerCS) { TrailerCS.WheelsDisable(); }
        else if(PlanterCS) { PlanterCS.WheelsDisable(); }
        else if(DCS) { DCS.WheelsDisable(); }
        else if(HaymakingCS) { HaymakingCS.WheelsDisable(); }
    }

    public void HeaderOn() {
        if(HeaderCS) { HeaderCS.HeaderOn(); }
    }

    public void HeaderOff() {
        if(HeaderCS) { HeaderCS.HeaderOff(); }
    }

    public void HeaderCollider(bool enable) {
        if(HeaderCS) { HeaderCS.HeaderCollider(enable); }
    }

    public void MowerOn() {
        if(HaymakingCS) { HaymakingCS.MowerOn(); }
    }

    public void MowerOff() {
        if(HaymakingCS) { HaymakingCS.MowerOff(); }
    }

    public void RakeOn() {
        if(HaymakingCS) { HaymakingCS.RakeOn(); }
    }

    public void RakeOff() {
        if(HaymakingCS) { HaymakingCS.RakeOff(); }
    }

    public void BalerOn() {
        if(HaymakingCS) { HaymakingCS.BalerOn(); }
    }

    public void BalerOff() {
        if(HaymakingCS) { HaymakingCS.BalerOff(); }
    }

    /// <summary>
    /// Trailers receive no speed, because TrailerControls is not in this chain.
    /// </summary>
    public void SetVehicleSpeed(float speed) {
        if(HeaderCS) { HeaderCS.vehicle_speed = speed; }
        else if(DCS) { DCS.vehicle_speed = speed; }
        else if(PlanterCS) { PlanterCS.vehicle_speed = speed; }
        else if(HaymakingCS) { HaymakingCS.vehicle_speed = speed; }
    }

    /// <summary>
    /// Headers and haymaking implements always report no storage here.
    /// </summary>
    public bool HasStorage() {
        if(DCS) { return DCS.has_storage; }
        else if(TrailerCS) { return TrailerCS.has_storage; }
        else if(PlanterCS) { return PlanterCS.has_storage; }
        return false;
    }

    /// <summary>
    /// The percentage is storage divided by max_storage, times 100. For a planter with 250 in
    /// storage and the default max of 1000, that gives 25.
    /// </summary>
    public float GetStoragePercent() {
        if(DCS) { return (DCS.storage / DCS.max_storage) * 100.0f; }
        else if(TrailerCS) { return (TrailerCS.storage / TrailerCS.max_storage) * 100.0f; }
        else if(PlanterCS) { return (PlanterCS.storage / PlanterCS.max_storage) * 100.0f; }
        return 0.0f;
    }

    /// <summary>
    /// The seed type is passed through unchanged; only planters react to it.
    /// </summary>
    public void FillSeeder(int seed_type) {
        if(PlanterCS) { PlanterCS.FillSeeder(seed_type); }
    }

    public void FillTrailer(int seed_type) {
        if(TrailerCS) { TrailerCS.FillTrailer(seed_type); }
    }

    public void FillSprayer() {
        if(DCS) { DCS.FillSprayer(); }
    }

    /// <summary>
    /// All animal operations apply only to trailers.
    /// </summary>
    public void LoadAnimal(int type) {
        if(TrailerCS) { TrailerCS.LoadAnimal(type); }
    }

    public void UnloadAnimals() {
        if(TrailerCS) { TrailerCS.UnloadAnimals(); }
    }

    public void BuyAnimal(int type) {
        if(TrailerCS) { TrailerCS.BuyAnimal(type); }
    }

    public void SellAnimals() {
        if(TrailerCS) { TrailerCS.SellAnimals(); }
    }

    public void UnloadHay(bool sell) {
        if(HaymakingCS) { HaymakingCS.UnloadHay(sell); }
    }
}
