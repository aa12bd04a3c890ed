using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Public fields are left to scene defaults on load; only members marked SerializeThis (storage,
/// seed_type, animals, animal_type) are restored from a save.
/// </summary>
[DoNotSerializePublic]
public class TrailerControls : MonoBehaviour {


    //External/Public Scripts and Objects
    public GameObject LevelController;  //Level controller object
    public LevelController LCS;          //Level controller script

    public GameObject ramp;                     //optional ramp
    public WingMovement ramp_movement;          //script for controlling ramp movement
    public Vector3 ramp_rotation_in;            //Euler angles for trailer ramp rotation when unloading
    public Vector3 ramp_rotation_out;           //Euler angles for trailer implement rotation when lowering

    public Transform trailer_supports;          //transform of the supports for leveling/raising/lowering the trailer
    public Vector3 supports_up;                 //where the supports should be when the trailer is being driven
    public Vector3 supports_down;               //where the supports should be when the tractor is raising/lowering the supports

    public GameObject hitch;            //invisible object marking position where trailer is (for pulling vehicle)
    public GameObject header_alignment; //marking position where header is to attach
    public GameObject attached_header;  //the header attached, if any

    private FixedJoint trailer_fixed_joint;     //joint for attaching a header implement
    public string header_uoid;                  //loaded saved UOID of the attached header

    public Wheel[] wheels;      //list of wheels on the trailer

    public GameObject[] implement_control_options;    //list of all the available action buttons for the tractor
    public string[] implement_control_options_string; //list of all the available action buttons for the tractor as strings

    public bool has_storage;

    [SerializeThis]
    public float storage;       //the amount of stuff stored in the trailer

    public float max_storage = 1f;      //the maximum capacity of the trailer

    [SerializeThis]
    public int seed_type;       //the type of seed/grain in the seeder/trailer

    public Transform grain_plane;       //an object, useful for modeling empty/full state of a grain silo, or maybe other stuff
    public Vector3 grain_plane_empty;   //position of the grain_plane when trailer is empty
    public Vector3 grain_plane_full;    //position of the grain_plane when trailer is full
    public bool scale_grain_plane;      //whether to enable scaling of the grain plane as the trailer fills
    public float grain_plane_empty_scale;   //empty scale of the grain plane

    public Material corn_plane;         //material to show when trailer is filled with corn
    public Material wheat_plane;        //material to show when trailer is filled with wheat
    public Material soybeans_plane;     //material to show when trailer is filled with soybeans

    public bool is_livestocktrailer;    //check box to see if trailer is a livestock hauler

    public bool is_headertrailer;       //check box to see if trailer is for holding a harvester header

    [SerializeThis]
    public List<Animal> animals = new List<Animal>();   //a list of loaded animals
    [SerializeThis]
    public int animal_type;             //the loaded animal's type (1 = Cow, 2 = Sheep, 3 = Pig)

    public GameObject[] cow_models;     //models to be shown when loading cows onto trailer
    public GameObject[] sheep_models;   //models to be shown when loading sheep onto trailer
    public GameObject[] pig_models;     //models to be shown when loading pigs onto trailer

    public AudioSource grain_unloading; //audio source when unloading grain
    public AudioSource auger_audio;     //audio source when hooking up auger

    private void Start () {

        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();

        //set list of possible action buttons to show when tractor is nearby
        implement_control_options = new GameObject[implement_control_options_string.Length];
        // Each name is matched to a button in LCS.vehicle_buttons by GameObject name; a name with
        // no match leaves a null slot at that index, so the arrays stay the same length.
        for (int i = 0; i < implement_control_options_string.Length; i++) {
            foreach(GameObject button in LCS.vehicle_buttons) {
                if(implement_control_options_string[i].Equals(button.name)) {
                    implement_control_options[i] = button;
                    break;
                }
            }
        }

        //get the ramp controller object
        if(ramp) {
            ramp_movement = ramp.GetComponent<WingMovement>();
        }
        
        //freeze trailer
        this.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

        //disable the wheels
        for (int i = 0; i < wheels.Length; i++) {
            // The trailer starts frozen with wheels off, and stays that way until WheelsEnable is
            // called.
            wheels[i].enabled = false;
        }

        // Animal models are synced here so a trailer that already holds animals shows them from
        // the first frame.
        ShowAnimals();

    }
	
	private void Update () {

        //update the filling plane (grain, corn, wheat, soybeans, whatever)
        if(grain_plane) {
            // Linear blend from empty to full by storage / max_storage, so max_storage must not be
            // zero. Example: storage 250, max 1000, empty y 0, full y 2 gives y 0.5.
            grain_plane.localPosition = new Vector3(grain_plane_empty.x + storage / max_storage * (grain_plane_full.x - grain_plane_empty.x), grain_plane_empty.y + storage / max_storage * (grain_plane_full.y - grain_plane_empty.y), grain_plane_empty.z + storage / max_storage * (grain_plane_full.z - grain_plane_empty.z));
            if (scale_grain_plane) {
                // Scale grows from grain_plane_empty_scale by the fill fraction, so a full trailer
                // is empty_scale + 1 on every axis.
                grain_plane.localScale = new Vector3(grain_plane_empty_scale + storage / max_storage, grain_plane_empty_scale + storage / max_storage, grain_plane_empty_scale + storage / max_storage);
            }
            // Only seed types 1 to 3 have a material; any other type keeps the material last
            // assigned.
            if (seed_type == 1) {
                grain_plane.GetComponent<Renderer>().material = corn_plane;
            } else if (seed_type == 2) {
                grain_plane.GetComponent<Renderer>().material = wheat_plane;
            } else if (seed_type == 3) {
                grain_plane.GetComponent<Renderer>().material = soybeans_plane;
            }
        }

        //trailer needs to be emptied to change grain types
        if(storage <= 0) {
            // Resetting the type to 0 when empty is what lets FillTrailer accept a different grain
            // next time.
            seed_type = 0;
        }

        //load header saved with game save
        if (is_headertrailer) {
            // The saved UOID is matched in upper case against active implements and then cleared,
            // so the lookup runs once; while no implement matches, it is retried every frame.
            if (header_uoid.Length > 2 && attached_header == null) {
                foreach (GameObject a in LCS.active_implements) {
                    if(a.GetComponent<SaveVehicle>().UOID.Equals(header_uoid.ToUpper())) {
                        LoadHeader(a);
                        header_uoid = string.Empty;
                        break;
                    }
                }
            }
            if(attached_header) {
                // The header only simulates physics while this trailer is the attached implement;
                // otherwise it is held kinematic on the joint.
                if (LCS.implement_attached == this.gameObject) {
                    attached_header.GetComponent<Rigidbody>().isKinematic = false;
                } else {
                    attached_header.GetComponent<Rigidbody>().isKinematic = true;
                }
                // Once the header itself becomes the attached implement, the joint is removed and
                // the header is released from the trailer.
                if(LCS.implement_attached == attached_header) {
                    Destroy(trailer_fixed_joint);
                    attached_header = null;
                }
            }
        }

    }

    /// <summary>
    /// Rotation is set before position, and the joint is added after both, so the header is locked
    /// in its aligned pose: trailer heading, then 90 degrees yaw and -20 degrees pitch.
    /// </summary>
    public void LoadHeader(GameObject header) {
        header.transform.rotation = transform.rotation;
        header.transform.Rotate(new Vector3(0, 1, 0), 90);
        header.transform.Rotate(new Vector3(1, 0, 0), -20);
        attached_header = header;
        header.transform.position = header_alignment.transform.position;
        trailer_fixed_joint = this.gameObject.AddComponent<FixedJoint>();
        trailer_fixed_joint.connectedBody = header.GetComponent<Rigidbody>();
        header.GetComponent<Rigidbody>().isKinematic = true;
        header.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
    }

    public void FoldRamp() {
        // The 0.25 tolerance stops the ramp from being driven once its Euler angles are close to
        // the target; each call moves it one frame's step.
        if (Vector3.Distance(ramp.transform.localRotation.eulerAngles, ramp_rotation_in) > 0.25f) {
            ramp_movement.Fold(true, false, ramp_rotation_in, ramp_rotation_out);
        }
    }

    public void UnfoldRamp() {
        if (Vector3.Distance(ramp.transform.localRotation.eulerAngles, ramp_rotation_out) > 0.25f) {
            ramp_movement.Fold(false, true, ramp_rotation_in, ramp_rotation_out);
        }
    }

    public void RaiseTrailerSupports() {
        if(trailer_supports) {
            // The collider is disabled before the supports move up, so they don't collide while
            // driving.
            trailer_supports.GetComponent<Collider>().enabled = false;
            trailer_supports.localPosition = supports_up;
        }
    }

    public void LowerTrailerSupports() {
        if(trailer_supports) {
            trailer_supports.localPosition = supports_down;
            // The collider is enabled only after the supports reach their down position.
            trailer_supports.GetComponent<Collider>().enabled = true;
        }
    }

    public void WheelsEnable() {
        this.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        for (int i = 0; i < wheels.Length; i++) {
            wheels[i].enabled = true;
        }
    }

    public void WheelsDisable() {
        this.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        for (int i = 0; i < wheels.Length; i++) {
            wheels[i].enabled = false;
        }
    }

    public void FillTrailer(int seedtype) {
        // The message only warns; the guard below is what actually blocks a mixed fill.
        if (seedtype != seed_type && seed_type != 0) {
            LCS.ShowMessage("Can't Mix Grain Types");
        }
        // An empty trailer (type 0) accepts any grain; otherwise filling continues only for the
        // same type while below capacity.
        if(seed_type == 0 || (seed_type == seedtype && storage < max_storage)) {
            if(LCS.GBFillTrailer(seedtype)) {
                // Fills at 100 units per second while held, clamped at max_storage.
                storage = Mathf.Clamp(storage += 100 * Time.deltaTime, 0, max_storage);
                seed_type = seedtype;
            }
        }
    }

    /// <summary>
    /// Used when restoring a save; storage and animal_type are not changed here because they are
    /// serialized separately.
    /// </summary>
    public void AddSavedAnimal(float saved_weight) {
        animals.Add(new Animal());
        animals[animals.Count - 1].weight = saved_weight;
        ShowAnimals();
    }

    /// <summary>
    /// For livestock, storage counts animals, so max_storage is a head count.
    /// </summary>
    public void LoadAnimal(int type) {
        if (type == animal_type || animal_type == 0) {
            if (storage < max_storage) {
                float animal_weight = LCS.lsc.LoadAnimal(type);
                // A return value of 0 or less means no animal of that type was available to load.
                if (animal_weight > 0) {
                    animal_type = type;
                    animals.Add(new Animal());
                    animals[animals.Count - 1].weight = animal_weight;
                    storage++;
                }
            } else {
                LCS.ShowMessage("Can't Hold More Animals");
            }
        } else {
            LCS.ShowMessage("Can't Mix Animal Types");
        }
        ShowAnimals();
    }

    public void UnloadAnimals() {
        int stored_count = animals.Count;
        if (storage > 0 && stored_count > 0) {
            // Iterates backwards so RemoveAt does not shift entries still to be visited; animals
            // the pen refuses stay on the trailer.
            for(int i = stored_count - 1; i >= 0; i--) {
                if(LCS.lsc.AddAnimal(animal_type, animals[i].weight)) {
                    animals.RemoveAt(i);
                    storage--;
                }
            }
            if(animals.Count == 0) {
                animal_type = 0;
            }
        } else {
            // Covers a mismatch between storage and the list by clearing the type.
            animal_type = 0;
        }
        ShowAnimals();
    }

    public void BuyAnimal(int type) {
        int cost = 0;
        int weight = 0;
        // Weight equals price: cow 500, sheep 20, pig 30; an unknown type is free at weight 0.
        if (type == 1) {
            weight = 500;
            cost = 500;
        } else if (type == 2) {
            weight = 20;
            cost = 20;
        } else if (type == 3) {
            weight = 30;
            cost = 30;
        }

        // The type check runs before the money check, so a refused mix never charges the player.
        if (type == animal_type || animal_type == 0) {
            if (storage < max_storage) {
                if(LCS.SubtractMoney(cost)) {
                    animal_type = type;
                    animals.Add(new Animal());
                    animals[animals.Count - 1].weight = weight;
                    storage++;
                }
            } else {
                LCS.ShowMessage("Can't Load More Animals");
            }
        } else {
            LCS.ShowMessage("Can't Mix Animal Types");
        }
        ShowAnimals();
    }

    public void SellAnimals() {
        int stored_count = animals.Count;

        float rate = 1;
        float base_rate = 1;
        // base_rate is the purchase weight and price, and rate multiplies only the weight gained.
        // Example: a cow at 600 sells for (600 - 500) * 1.5 + 500 = 650.
        if(animal_type == 1) {
            rate = 1.50f;
            base_rate = 500;
        } else if(animal_type == 2) {
            rate = 2;
            base_rate = 20;
        } else if(animal_type == 3) {
            rate = 1.75f;
            base_rate = 30;
        }

        if (storage > 0 && stored_count > 0) {
            for (int i = stored_count - 1; i >= 0; i--) {
                LCS.AddMoney((animals[i].weight - base_rate) * rate + base_rate);
                animals.RemoveAt(i);
                storage--;
            }
            if (animals.Count == 0) {
                animal_type = 0;
            }
        } else {
            animal_type = 0;
        }
        ShowAnimals();
    }

    public void ShowAnimals() {
        // Every model of the current type is shown regardless of head count; all models hide only
        // when the list is empty.
        if(animals.Count > 0) {
            if (animal_type == 1) {
                foreach(GameObject cow in cow_models) {
                    cow.SetActive(true);
                }
            } else if (animal_type == 2) {
                foreach (GameObject sheep in sheep_models) {
                    sheep.SetActive(true);
                }
            } else if (animal_type == 3) {
                foreach (GameObject pig in pig_models) {
                    pig.SetActive(true);
                }
            }
        } else {
            foreach (GameObject cow in cow_models) {
                cow.SetActive(false);
            }
            foreach (GameObject sheep in sheep_models) {
                sheep.SetActive(false);
            }
            foreach (GameObject pig in pig_models) {
                pig.SetActive(false);
            }
        }
    }

    //Overwrite the nonserialized defaults
    public void OnDeserialized() {
        // After loading, the trailer goes back to frozen with supports down, and gets a fresh
        // 8-character UOID.
        WheelsDisable();
        for (int i = 0; i < wheels.Length; i++) {
            wheels[i].GetComponent<Wheel>().mass = 50;
            wheels[i].GetComponent<Wheel>().rotationalInertia = 30;
        }
        LowerTrailerSupports();
        ShowAnimals();
        SaveVehicle vehicle_atrributes = gameObject.GetComponent<SaveVehicle>();
        vehicle_atrributes.UOID = System.Guid.NewGuid().ToString().Substring(0, 8);
    }

    public class Animal {
        public float weight;
    }
	
}
