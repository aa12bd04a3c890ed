/*
 * Runs the player-facing side of a tractor. Start caches sibling components and the level
 * controller, freezes the parked body and maps configured button names to the level's vehicle
 * buttons. While driven, Update writes speed, gear, fuel and storage to the level's labels,
 * searches every 0.2 seconds for an implement hitch within 1 unit to show the attach button, turns
 * the steering wheel model and drains sprayer storage. Entering and exiting release or refreeze
 * the rigidbody and switch wheel raycasts and sounds. Implements are joined with a CharacterJoint
 * and a trailer with a FixedJoint, and most implement buttons forward to the connected
 * ImplementController.
 */
using UnityEngine;

[DoNotSerializePublic]
public class TractorControls : MonoBehaviour{

	/// <summary>
	/// Looked up by tag in Start and read there for LCS, so anything assigned here in the inspector
	/// is replaced.
	/// </summary>
	public GameObject LevelController;
    public VehicleController VCS;
    public ImplementController ICS;
    public LevelController LCS;
    public CarDynamics CDS;
    public Drivetrain DTS;
    public FuelTank FTS;

    public SoundController SCC;

    //CVVVVVVVVVVVV SPRAYER VARIABLES CCCCCCCCCCCCVVVVVVVVVVVVVVVV
    public bool is_sprayer;
    public bool sprayer_on;
    public ParticleSystem[] sprayers;
    public Collider[] field_colliders;
    //CVVVVVVVVVVVV END OF SPRAYER VARIABLES CCCCCCCCCVVVVVVVVVVV

    public GameObject camera1;
    public GameObject camera2;
    public GameObject camera3;

    public GameObject door;
    public GameObject door_exit;
    public Transform steering_wheel;

    public GameObject left_wing;
    public GameObject right_wing;
    public WingMovement left_wing_movement;
    public WingMovement right_wing_movement;
    public Vector3 left_wing_rotation_in;
    public Vector3 left_wing_rotation_out;
    public Vector3 right_wing_rotation_in;
    public Vector3 right_wing_rotation_out;

    public GameObject hitch;
    public CharacterJoint hitch_joint;
    public GameObject attach_implement_button;
    public bool nearby_hitch;
    /// <summary>
    /// Accumulates frame time so that the implement search in Update runs once per 0.2 seconds
    /// instead of every frame.
    /// </summary>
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
    /// <summary>
    /// Written into every wheel's local rotation in LateUpdate while the vehicle is joined to a
    /// trailer.
    /// </summary>
    public Vector3 vector_zeros = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Denominator of the storage percentage in Update and the upper clamp in FillSprayer.
    /// </summary>
    public float max_storage = 1.0f;

    /// <summary>
    /// The LevelController object has to be found before LCS is read, because LCS supplies the
    /// attach button and the vehicle button list used below.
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
        // A parked vehicle that is not on a trailer is frozen in place and its wheel rays are
        // turned off. VehicleEnter undoes both.
        if (!attached_to_trailer)
        {
            rigidbody.constraints = RigidbodyConstraints.FreezePosition|RigidbodyConstraints.FreezeRotation;
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].parent.GetComponent<Wheel>().ray_enable = false;
            }

        }
        if (left_wing != null && right_wing != null)
        {
            left_wing_movement = left_wing.GetComponent<WingMovement>();
            right_wing_movement = right_wing.GetComponent<WingMovement>();
        }
        // Each configured name takes the first level button whose name matches it exactly. A name
        // with no match leaves a null entry at that index.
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
    /// <summary>
    /// Does nothing unless the vehicle is driven, so the labels and the hitch search belong only to
    /// the occupied vehicle.
    /// </summary>
    void Update()
    {
        if (is_driven)
        {
            // Mathf.Abs makes reverse speed show as positive. The "0." format rounds to a whole
            // number, so a velo of -4.47 gives 4.47 * 2.237 ≈ 9.999 and shows "10".
            LCS.label_speed_script.text = Mathf.Abs(DTS.velo * 2.237f).ToString("0.");
            // Gears are shown relative to the neutral index. With neutral 1, gear 0 shows "R1" and
            // gear 3 shows "F2".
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
            // The fuel percentage is rounded and shown with a percent sign. For example, 30 out of
            // a capacity of 120 shows "25%".
            LCS.label_gas_script.text = ((FTS._currentFuel / FTS._tankCapacity) * 100f).ToString("0.") + "%";
            // The vehicle's own storage takes precedence over an implement's storage. The storage
            // label has no percent sign, and it is cleared when there is no storage to show.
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
            if (hitch)
            {
                // The search runs only while nothing is attached, so an attached implement never
                // shows the attach button.
                if (!implement_connected)
                {
                    hitch_timer += Time.deltaTime;
                    if (hitch_timer > 0.2f)
                    {
                        nearby_hitch = false;
                        // Every active implement is checked and the last one within 1 unit wins.
                        // If none is close, nearby_implement_hitch keeps its old value, but the
                        // button is hidden.
                        foreach (GameObject impl in LCS.active_implements)
                        {
                            if (Vector3.Distance(hitch.transform.position, impl.GetComponent<ImplementController>().GetHitchPosition().position) < 1f)
                            {
                                nearby_hitch = true;
                                nearby_implement_hitch = impl;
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
            }
            // The wheel's z angle is twice the first wheel's local yaw. Euler angles read as 0 to
            // 360, so a yaw of 350 (that is, -10) gives 700, which is the same angle as -20.
            if (steering_wheel)
            {
                steering_wheel.localEulerAngles = new Vector3(steering_wheel.localRotation.eulerAngles.x,
                    steering_wheel.localRotation.eulerAngles.y,
                    wheels[0].localRotation.eulerAngles.y * 2);
            }
            // ICS is set in AttachImplement and cleared in DetachImplement, so the implement
            // receives the speed only while it is hitched.
            if (ICS != null)
            {
                ICS.SetVehicleSpeed(DTS.velo * 2.237f);
            }
            if (is_sprayer && sprayer_on)
            {
                // Each field collider's bounds are passed to Spray, and the returned amount is
                // subtracted. Storage is floored at zero after each field.
                if (storage > 0)
                {
                    foreach (Collider field in field_colliders)
                    {
                        storage -= LCS.field_controller_script.Spray(field.bounds);
                        if (storage < 0f)
                        {
                            storage = 0f;
                        }
                    }
                }
                // Once less than one unit remains, the sprayer turns itself off, even if it was
                // never above one.
                if (storage < 1.0f)
                {
                    sprayer_on = false;
                    EnableSprayers(false);
                }
            }
        }
    }
    /// <summary>
    /// Runs after the frame's other updates. While the vehicle is joined to a trailer, this holds
    /// the gear at neutral and the wheels at zero rotation, overriding anything set that frame.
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
    /// Cycles camera 1 → 2 → 3 → 1. If no camera is active, the last branch turns camera 1 on.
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
    public void VehicleEnter()
    {
        // Lifts the body 0.1 units before releasing all constraints and turning the wheel rays
        // back on.
        camera1.SetActive(true);
        CDS.SetController("mobile");
        is_driven = true;
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
        rigidbody.constraints = RigidbodyConstraints.None;
        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].parent.GetComponent<Wheel>().ray_enable = true;
        }
        // Reports the currently hitched implement, or null, to the level controller. The level
        // controller also learns whether the player is inside a sprayer.
        LCS.implement_attached = connected_implement;
        if (is_sprayer)
        {
            LCS.inside_sprayer = true;
        }
        foreach (AudioSource sound in SCC.audio_sources)
        {
            sound.Play();
        }
        
    }

    /// <summary>
    /// Puts the player 3 units above door_exit and hands the car dynamics to the "external"
    /// controller. Sprayers are stopped before the sprayer flag is cleared.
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
        if (is_sprayer)
        {
            EnableSprayers(false);
            LCS.inside_sprayer = false;
        }
        if (!attached_to_trailer)
        {
            // As in Start, the body is frozen only when there is no trailer joint. Each wheel's
            // lastSkid is reset to -1 and CalcSkidmarks is run before its rays are turned off.
            rigidbody.constraints = RigidbodyConstraints.FreezePosition|RigidbodyConstraints.FreezeRotation;
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].parent.GetComponent<Wheel>().lastSkid = -1;
                wheels[i].parent.GetComponent<Wheel>().CalcSkidmarks();
                wheels[i].parent.GetComponent<Wheel>().ray_enable = false;
            }
        }
        foreach (AudioSource sound in SCC.audio_sources)
        {
            sound.Stop();
        }
        // Update no longer runs its hitch search once is_driven is false, so the attach button has
        // to be hidden here.
        attach_implement_button.SetActive(false);
    }
   #endregion
    #region Hitch Implement _______________________________________________
    /// <summary>
    /// Precondition: nearby_implement_hitch was set by Update's search. The joint is anchored at
    /// the hitch's local position, with twist limited to ±30 and swing to 60.
    /// </summary>
    public void AttachImplement()
    {

        hitch_joint = gameObject.AddComponent("CharacterJoint") as CharacterJoint;
        hitch_joint.anchor = hitch.transform.localPosition;
        hitch_joint.axis = new Vector3(1, 0, 0);
        hitch_joint.swingAxis = new Vector3(0, 1, 0);
        SoftJointLimit sf_lim;
        sf_lim = new SoftJointLimit();
        sf_lim.limit = -30;
        hitch_joint.lowTwistLimit = sf_lim;
        sf_lim.limit = 30;
        hitch_joint.highTwistLimit = sf_lim;
        sf_lim.limit = 60;
        hitch_joint.swing1Limit = sf_lim;
        // The implement is rotated to match the tractor before the offset is taken, because
        // rotating it moves its hitch point. For example, a tractor hitch at (0,1,-3) and an
        // implement hitch at (0.2,1,-3.5) give an offset of (-0.2,0,0.5).
        nearby_implement_hitch.transform.rotation = transform.rotation;
        Vector3 offset = hitch.transform.position - nearby_implement_hitch.GetComponent<ImplementController>().GetHitchPosition().position;
        nearby_implement_hitch.transform.position = nearby_implement_hitch.transform.position + offset;
        hitch_joint.connectedBody = nearby_implement_hitch.rigidbody;
        attach_implement_button.SetActive(false);
        implement_connected = true;
        connected_implement = nearby_implement_hitch;
        ICS = connected_implement.GetComponent<ImplementController>();
        LCS.implement_attached = connected_implement;
        ICS.WheelsEnable();
    }

    /// <summary>
    /// Each step checks for the joint or controller first, so calling this with nothing attached
    /// only clears the fields and the level's implement reference.
    /// </summary>
    public void DetachImplement()
    {
        if (hitch_joint)
        {
            Destroy(hitch_joint);
        }
        if (ICS)
        {
            ICS.WheelsDisable();
            ICS.SetVehicleSpeed(-10.0f);
        }
        implement_connected = false;
        connected_implement = null;
        LCS.implement_attached = null;
        ICS = null;
    }
    #endregion
    #region trailer attach
    /// <summary>
    /// Joins the vehicle to the level's attachable trailer. While the vehicle is attached, Start
    /// and ExitVehicle skip freezing and LateUpdate holds neutral.
    /// </summary>
    public void AttachToTrailer()
    {
        LCS.button_attachtotrailer.SetActive(false);
        attached_to_trailer = true;
        trailer_fixed_joint = gameObject.AddComponent("FixedJoint") as FixedJoint;
        trailer_fixed_joint.connectedBody = LCS.attachable_trailer.rigidbody;
    }

    /// <summary>
    /// Does nothing when no trailer joint exists, which lets OnDeserialized call it
    /// unconditionally.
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
    /// These forwarding buttons need an attached implement, because ICS is used without a null
    /// check.
    /// </summary>
    public void FoldRamp()
    {
        ICS.FoldRamp();
    }

    public void UnfoldRamp()
    {
        ICS.UnfoldRamp();
    }

    public void RaiseImplement()
    {
        ICS.RaiseImplement();
    }

    public void LowerImplement()
    {
        ICS.LowerImplement();
    }

    public void FillSeeder(int seed_type)
    {
        ICS.FillSeeder(seed_type);
    }

    public void FillTrailer(int seed_type)
    {
        ICS.FillTrailer(seed_type);
    }

    public void MowerOn()
    {
        ICS.MowerOn();
    }

    public void MowerOff()
    {
        ICS.MowerOff();
    }

    public void RakeOn()
    {
        ICS.RakeOn();
    }

    public void RakeOff()
    {
        ICS.RakeOff();
    }

    public void BalerOn()
    {
        ICS.BalerOn();
    }

    public void BalerOff()
    {
        ICS.BalerOff();
    }

     

    /// <summary>
    /// With an implement attached, its wings are folded. Otherwise each of the tractor's own wings
    /// moves only if its local Euler angles are more than 0.25 from the folded-in angles. The
    /// stored angles must therefore be in the 0 to 360 form that eulerAngles returns.
    /// </summary>
    public void FoldWings()
    {
        if (implement_connected)
        {
            ICS.FoldWings();
        }
        else
        {
            if (Vector3.Distance(left_wing.transform.localRotation.eulerAngles, left_wing_rotation_in) > 0.25f)
            {
                left_wing_movement.Fold(true, false, left_wing_rotation_in, left_wing_rotation_out);
            }
            if (Vector3.Distance(right_wing.transform.localRotation.eulerAngles, right_wing_rotation_in) > 0.25f)
            {
                right_wing_movement.Fold(true, false, right_wing_rotation_in, right_wing_rotation_out);
            }
            
        }
    }

    /// <summary>
    /// The mirror of FoldWings: each wing moves toward its out rotation unless it is already within
    /// 0.25 of it.
    /// </summary>
    public void UnfoldWings()
    {
        if (implement_connected)
        {
            ICS.UnfoldWings();
        }
        else
        {
            if (Vector3.Distance(left_wing.transform.localRotation.eulerAngles, left_wing_rotation_out) > 0.25f)
            {
                left_wing_movement.Fold(false, true, left_wing_rotation_in, left_wing_rotation_out);
            }
            if (Vector3.Distance(right_wing.transform.localRotation.eulerAngles, right_wing_rotation_out) > 0.25f)
            {
                right_wing_movement.Fold(false, true, right_wing_rotation_in, right_wing_rotation_out);
            }
        }
    }

    /// <summary>
    /// Meant to be called every frame while refuelling. It adds a tenth of the tank per second and
    /// charges fuel_price for each unit added. Filling stops once fuel reaches 97% of capacity, and
    /// fuel is added only if SubtractMoney succeeds. For example, a capacity of 100 and a deltaTime
    /// of 0.02 add 0.2 units at a cost of 0.2 × fuel_price.
    /// </summary>
    public void FillFuel()
    {
        if (FTS.currentFuel < FTS.tankCapacity - 0.03f * FTS.tankCapacity)
        {
            if (LCS.SubtractMoney(LCS.fuel_price * FTS.tankCapacity / 10f * Time.deltaTime))
            {
                FTS.currentFuel = Mathf.Clamp(FTS.currentFuel += FTS.tankCapacity / 10f * Time.deltaTime, 0f, FTS.tankCapacity);
            }
        }
    }

    /// <summary>
    /// A sprayer's own tank fills at 100 units per second, charged at spray_price per unit and
    /// clamped to max_storage. Other vehicles pass the call on to an attached implement.
    /// </summary>
    public void FillSprayer()
    {
        if (is_sprayer)
        {
            if (storage < max_storage)
            {
                if (LCS.SubtractMoney(LCS.spray_price * 100.0f * Time.deltaTime))
                {
                    storage = Mathf.Clamp(storage += 100.0f * Time.deltaTime, 0.0f, max_storage);
                }
            }
        }
        else
        {
            if (implement_connected)
            {
                ICS.FillSprayer();
            }
        }
    }

    /// <summary>
    /// Sets sprayer_on to match the particle systems. Update calls this with false when storage
    /// runs low.
    /// </summary>
    public void EnableSprayers(bool enable)
    {
        if (enable)
        {
            sprayer_on = true;
            foreach (ParticleSystem sprayer in sprayers)
            {
                sprayer.Play();
            }
        }
        else
        {
            if (!enable)
            {
                sprayer_on = false;
                foreach (ParticleSystem sprayer in sprayers)
                {
                    sprayer.Stop();
                }
            }
            
        }
    }

    /// <summary>
    /// Forwards only when an implement controller is held.
    /// </summary>
    public void UnloadHay(bool sell)
    {
        if (ICS != null)
        {
            ICS.UnloadHay(sell);
        }
    }
   #endregion
    #endregion
    #region deserialization
    /// <summary>
    /// Returns the restored vehicle to a detached, empty state. Implement and trailer joints are
    /// dropped, VCS.VehicleExit runs if the vehicle was driven, and all cameras are turned off. The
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
