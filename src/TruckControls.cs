/*
 * Runs a truck that can pull implements from either a rear hitch or an optional gooseneck hitch.
 * Start caches sibling components and the level controller and freezes the parked body. While
 * driven, Update fills the HUD labels and searches every 0.2 seconds for a hitch within 1 unit.
 * Implements named gooseneck_trailer or gooseneck_lst match only the gooseneck point, and
 * use_gs_hitch carries that choice into AttachImplement. Attaching raises the implement's trailer
 * supports and detaching lowers them. Animal and cargo buttons forward to the ImplementController.
 */
using UnityEngine;

[DoNotSerializePublic]
public class TruckControls : MonoBehaviour {
    public GameObject LevelController;
    public VehicleController VCS;
    public ImplementController ICS;
    public LevelController LCS;
    public CarDynamics CDS;
    public Drivetrain DTS;
    public FuelTank FTS;

    public SoundController SCC;

    public GameObject camera1;
    public GameObject camera2;
    public GameObject camera3;

    public GameObject door;
    public GameObject door_exit;
    public Transform steering_wheel;

    public GameObject hitch;
    public GameObject gooseneck_hitch;
    public CharacterJoint hitch_joint;
    public GameObject attach_implement_button;
    public bool nearby_hitch;
    /// <summary>
    /// Set by the hitch search to show which hitch point the found implement is near.
    /// AttachImplement uses it to choose the anchor and alignment point, and DetachImplement clears
    /// it.
    /// </summary>
    public bool use_gs_hitch;
    private float hitch_timer = 0.0f;
    public GameObject nearby_implement_hitch;
    public FixedJoint trailer_fixed_joint;
    public bool attached_to_trailer;

    public Transform[] wheels;

    [SerializeThis]
    public bool is_driven;
    [SerializeThis]
    public bool implement_connected;
    public GameObject connected_implement;

    public GameObject[] vehicle_control_options;
    public string[] vehicle_control_options_string;

    public bool has_storage;
    [SerializeThis]
    public float storage;

    [SerializeThis]
    public bool is_fueltanker;

    public Vector3 vector_zeros = new Vector3(0.0f, 0.0f, 0.0f);
    public float max_storage = 1.0f;

    /// <summary>
    /// The LevelController object is found before LCS is read. A parked truck not joined to a
    /// trailer is frozen and its wheel rays are turned off until VehicleEnter.
    /// </summary>
    void Start()
    {
        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        VCS = gameObject.GetComponent<VehicleController>();
        LCS = LevelController.GetComponent<LevelController>();
        CDS = gameObject.GetComponent<CarDynamics>();
        DTS = gameObject.GetComponent<Drivetrain>();
        FTS = gameObject.GetComponent<FuelTank>();
        SCC = gameObject.GetComponent<SoundController>();
        attach_implement_button = LCS.button_attachimplement;
        if (!attached_to_trailer)
        {
            rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].parent.GetComponent<Wheel>().ray_enable = false;
            }

        }
        // Each configured name takes the first level button with exactly that name, and a name
        // with no match leaves a null entry.
        vehicle_control_options = new GameObject[vehicle_control_options_string.Length];
        for (int j = 0; j < vehicle_control_options_string.Length; j++)
        {
            foreach (GameObject vbutton in LCS.vehicle_buttons)
            {
                if (vehicle_control_options_string[j].Equals(vbutton.name))
                {
                    vehicle_control_options[j] = vbutton;
                    break;
                }
            }
        }
    }

    void Update()
    {
        if (is_driven)
        {
            // Speed is scaled by 2.237, made positive and rounded. Gears show relative to neutral:
            // with neutral 1, gear 0 shows "R1".
            LCS.label_speed_script.text = Mathf.Abs(DTS.velo * 2.237f).ToString("0.");
            if (DTS.gear == DTS.neutral)
            {
                LCS.label_gear_script.text = "N";
            }
            else
            {
                if (DTS.gear < DTS.neutral)
                {
                    LCS.label_gear_script.text = "R" + (DTS.neutral - DTS.gear);
                }
                else
                {
                    LCS.label_gear_script.text = "F" + (DTS.gear - DTS.neutral);
                }
            }
            // A truck without a FuelTank always shows "100%".
            if (FTS)
            {
                LCS.label_gas_script.text = ((FTS._currentFuel / FTS._tankCapacity) * 100f).ToString("0.") + "%";
            }
            else
            {
                LCS.label_gas_script.text = (100f).ToString("0.") + "%";
            }
            // The truck's own storage takes precedence. Otherwise an attached implement's
            // percentage is shown, or the label is cleared.
            if (has_storage)
            {
                LCS.label_storage_script.text = ((storage / max_storage) * 100f).ToString("0.");
            }
            else
            {
                if (implement_connected)
                {
                    if (ICS.HasStorage())
                    {
                        LCS.label_storage_script.text = ICS.GetStoragePercent().ToString("0.");
                    }
                    else
                    {
                        LCS.label_storage_script.text = string.Empty;
                    }
                }
                else
                {
                    LCS.label_storage_script.text = string.Empty;
                }
            }
            // Unlike gooseneck_hitch, hitch is used here without a null check, so every truck
            // needs one.
            if (!implement_connected)
            {
                hitch_timer += Time.deltaTime;
                if (hitch_timer > 0.2f)
                {
                    nearby_hitch = false;
                    foreach (GameObject impl in LCS.active_implements)
                    {
                        // Ordinary implements match the rear hitch, and the two gooseneck names
                        // are excluded from it. Within one implement the gooseneck test runs
                        // second, and later implements override earlier ones.
                        if (Vector3.Distance(hitch.transform.position, impl.GetComponent<ImplementController>().GetHitchPosition().position) < 1f && !impl.name.Equals("gooseneck_trailer") && !impl.name.Equals("gooseneck_lst"))
                        {
                            nearby_hitch = true;
                            nearby_implement_hitch = impl;
                            use_gs_hitch = false;
                        }
                        if (gooseneck_hitch)
                        {
                            if (Vector3.Distance(gooseneck_hitch.transform.position, impl.GetComponent<ImplementController>().GetHitchPosition().position) < 1f)
                            {
                                if (impl.name.Equals("gooseneck_trailer") || impl.name.Equals("gooseneck_lst"))
                                {
                                    nearby_hitch = true;
                                    nearby_implement_hitch = impl;
                                    use_gs_hitch = true;
                                }
                            }
                        }
                    }
                    if (nearby_hitch)
                    {
                        attach_implement_button.SetActive(true);
                    }
                    else
                    {
                        attach_implement_button.SetActive(false);
                    }
                    hitch_timer = 0;
                }
            }
            // The wheel's z angle is twice the first wheel's yaw, so a yaw of 350 gives 700, which
            // is the same angle as -20.
            if (steering_wheel)
            {
                steering_wheel.localEulerAngles = new Vector3(steering_wheel.localRotation.eulerAngles.x,
                    steering_wheel.localRotation.eulerAngles.y,
                    wheels[0].localRotation.eulerAngles.y * 2);
            }
        }
    }
    /// <summary>
    /// While the truck is joined to a trailer, this forces neutral and zero wheel rotation after
    /// the frame's other updates.
    /// </summary>
    void LateUpdate()
    {
        if (attached_to_trailer)
        {
            DTS.gear = DTS.neutral;
            foreach (Transform wheel in wheels)
            {
                wheel.localEulerAngles = vector_zeros;
            }

        }
    }

    #region Button Press functions
    /// <summary>
    /// Cycles camera 1 → 2 → 3 → 1, and turns camera 1 on if none is active.
    /// </summary>
    public void ChangeCamera()
    {
        if (camera1.activeSelf)
        {

            camera1.SetActive(false);
            camera2.SetActive(true);
        }
        else
        {
            if (camera2.activeSelf)
            {
                camera3.SetActive(true);
                camera2.SetActive(false);
                camera3.SetActive(true);
            }
            else
            {
                camera3.SetActive(false);
                camera1.SetActive(true);
            }
        }
    }
    #region Vehicle Entry/Exit____________________________________________________________
    /// <summary>
    /// Releases the rigidbody, turns wheel rays on, reports the hitched implement to the level and
    /// starts all vehicle sounds.
    /// </summary>
    public void VehicleEnter()
    {
        camera1.SetActive(true);
        CDS.SetController("mobile");
        is_driven = true;
        rigidbody.constraints = RigidbodyConstraints.None;
        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].parent.GetComponent<Wheel>().ray_enable = true;
        }
        LCS.implement_attached = connected_implement;
        foreach (AudioSource sound in SCC.audio_sources)
        {
            sound.Play();
        }
        

    }

    /// <summary>
    /// Puts the player 3 units above door_exit. The body is refrozen and wheel rays are turned off
    /// only when the truck is not on a trailer.
    /// </summary>
    public void ExitVehicle()
    {
        camera1.SetActive(false);
        camera2.SetActive(false);
        camera3.SetActive(false);
        LCS.player.transform.position = new Vector3(door_exit.transform.position.x,
            door_exit.transform.position.y + 3f,
            door_exit.transform.position.z);
        CDS.SetController("external");
        is_driven = false;
        if (!attached_to_trailer)
        {
            rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].parent.GetComponent<Wheel>().lastSkid = -1;
                wheels[i].parent.GetComponent<Wheel>().ray_enable = false;
            }
        }
        foreach (AudioSource sound in SCC.audio_sources)
        {
            sound.Stop();
        }
        attach_implement_button.SetActive(false);
    }
    #endregion
    #region Hitch Implement _______________________________________________
    /// <summary>
    /// Precondition: Update's search set nearby_implement_hitch and use_gs_hitch. The anchor is the
    /// chosen hitch's local position, with twist limited to ±20 and swing to 80.
    /// </summary>
    public void AttachImplement()
    {

        hitch_joint = gameObject.AddComponent("CharacterJoint") as CharacterJoint;
        if (!use_gs_hitch)
        {
            hitch_joint.anchor = hitch.transform.localPosition;
        }
        else
        {
            hitch_joint.anchor = gooseneck_hitch.transform.localPosition;
        }
        hitch_joint.axis = new Vector3(1, 0, 0);
        hitch_joint.swingAxis = new Vector3(0, 1, 0);
        SoftJointLimit sf_lim;
        sf_lim = new SoftJointLimit();
        sf_lim.limit = -20;
        hitch_joint.lowTwistLimit = sf_lim;
        sf_lim.limit = 20;
        hitch_joint.highTwistLimit = sf_lim;
        sf_lim.limit = 80;
        hitch_joint.swing1Limit = sf_lim;
        // The implement is only translated, not rotated, so that its hitch point lands on the
        // chosen truck hitch point. For example, a truck point at (0,1.5,-1) and an implement
        // point at (0,1.2,-1.4) give an offset of (0,0.3,0.4).
        Vector3 offset;
        if (!use_gs_hitch)
        {
            offset = hitch.transform.position - nearby_implement_hitch.GetComponent<ImplementController>().GetHitchPosition().position;

        }
        else
        {
            offset = gooseneck_hitch.transform.position - nearby_implement_hitch.GetComponent<ImplementController>().GetHitchPosition().position;
        }
        nearby_implement_hitch.transform.position = nearby_implement_hitch.transform.position + offset;
        hitch_joint.connectedBody = nearby_implement_hitch.rigidbody;
        attach_implement_button.SetActive(false);
        implement_connected = true;
        connected_implement = nearby_implement_hitch;
        ICS = connected_implement.GetComponent<ImplementController>();
        LCS.implement_attached = connected_implement;
        // The supports are raised before the implement's wheels are enabled, once the joint has
        // been connected.
        ICS.RaiseTrailerSupports();
        ICS.WheelsEnable();
    }

    /// <summary>
    /// Each step checks for the joint or controller first, so calling this with nothing attached
    /// only clears the state.
    /// </summary>
    public void DetachImplement()
    {
        if (hitch_joint)
        {
            Destroy(hitch_joint);
        }
        if (ICS)
        {
            ICS.LowerTrailerSupports();
            ICS.WheelsDisable();
        }
        implement_connected = false;
        connected_implement = null;
        LCS.implement_attached = null;
        ICS = null;
        use_gs_hitch = false;
    }
    #endregion
    #region trailer attach
    /// <summary>
    /// Fixes the truck to the level's attachable trailer. While attached, LateUpdate holds neutral
    /// and exiting does not freeze the body.
    /// </summary>
    public void AttachToTrailer()
    {
        LCS.button_attachtotrailer.SetActive(false);
        attached_to_trailer = true;
        trailer_fixed_joint = gameObject.AddComponent("FixedJoint") as FixedJoint;
        trailer_fixed_joint.connectedBody = LCS.attachable_trailer.rigidbody;
    }

    /// <summary>
    /// Does nothing without a trailer joint, so OnDeserialized can call it every time.
    /// </summary>
    public void DetachFromTrailer()
    {
        if (trailer_fixed_joint)
        {
            Destroy(trailer_fixed_joint);
            attached_to_trailer = false;
            LCS.button_detachfromtrailer.SetActive(false);

        }
    }
    #endregion
    #region Controlling Implement
    /// <summary>
    /// These forwarders need an attached implement, because ICS is used without a null check.
    /// </summary>
    public void FoldRamp()
    {
        ICS.FoldRamp();
    }

    public void UnfoldRamp()
    {
        ICS.UnfoldRamp();
    }

    public void LoadAnimal(int type)
    {
        ICS.LoadAnimal(type);
    }

    public void UnloadAnimals()
    {
        ICS.UnloadAnimals();
    }

    public void BuyAnimal(int type)
    {
        ICS.BuyAnimal(type);
    }

    public void SellAnimals()
    {
        ICS.SellAnimals();
    }

    public void FillTrailer(int seed_type)
    {
        ICS.FillTrailer(seed_type);
    }

    public void UnloadHay(bool sell)
    {
        if (ICS != null)
        {
            ICS.UnloadHay(sell);
        }
    }

    /// <summary>
    /// Called every frame while refuelling, this adds a tenth of the tank per second at fuel_price
    /// per unit until fuel reaches 97% of capacity. Fuel is added only if SubtractMoney succeeds.
    /// </summary>
    public void FillFuel()
    {
        if (!is_fueltanker)
        {
            if (FTS.currentFuel < FTS.tankCapacity - 0.03f * FTS.tankCapacity)
            {
                if (LCS.SubtractMoney(LCS.fuel_price * FTS.tankCapacity / 10f * Time.deltaTime))
                {
                    FTS.currentFuel = Mathf.Clamp(FTS.currentFuel += FTS.tankCapacity / 10f * Time.deltaTime, 0f, FTS.tankCapacity);
                }
            }
        }
    }

    #endregion
    #endregion
    #region deserialized
    /// <summary>
    /// Brings the restored truck back to a detached, exited state with all cameras off. The
    /// SaveVehicle UOID is replaced with the first 8 characters of a new GUID.
    /// </summary>
    public void OnDeserialized()
    {
        if (implement_connected )
        {
            DetachImplement();
        }
        DetachFromTrailer();
        if (is_driven)
        {
            VCS.VehicleExit();
        }
        camera1.SetActive(false);
        camera2.SetActive(false);
        camera3.SetActive(false);
        SaveVehicle VS = gameObject.GetComponent<SaveVehicle>();
        VS.UOID = System.Guid.NewGuid().ToString().Substring(0, 8);
    }
    #endregion
}
