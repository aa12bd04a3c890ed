/*
 * Routes presses from on-screen action buttons to the level controller and the current vehicle,
 * and keeps the two button tables laid out. ActionButton calls PerformButtonAction on every frame
 * its button is down, passing held as false on the first frame and true afterwards. One-shot
 * actions therefore run once per press, while fold, fill and raise actions repeat every frame.
 * Update recounts the buttons each frame and moves each table's anchor, so a single button sits at
 * a different horizontal offset than several. action_table_shown is set by the ActionButton toggle
 * and cleared by HideActionButtons, and Update reads it to decide whether to lay out the main
 * table.
 */
using UnityEngine;

public class ActionButtonController : MonoBehaviour {

    public GameObject LevelController;  //Level controller object
    public LevelController LCS;          //Level controller script

    public GameObject action_button_table;          //this component holds all the normal action buttons
    public GameObject special_action_table;         //this component holds all the special case action buttons

    public GameObject[] all_action_buttons;

    public UITable action_button_table_script;
    public UITable special_action_table_script;

    public UIAnchor action_button_table_anchor_script;
    public UIAnchor special_action_button_table_anchor_script;

    /// <summary>
    /// True while the main action table is open; Update only relays the main table while this is
    /// set.
    /// </summary>
    public bool action_table_shown;
    /// <summary>
    /// These counts only choose the anchor offsets below; Update recomputes them every frame.
    /// </summary>
    public int number_buttons_shown;
    public int number_special_buttons_shown;

    /// <summary>
    /// Needs an object tagged LevelController in the scene, or the GetComponent call throws; only
    /// the main table's UITable is fetched here, so special_action_table_script must be assigned in
    /// the Inspector.
    /// </summary>
    private void Start () {
        //grab the level controller script
        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();

        action_button_table_script = action_button_table.GetComponent<UITable>();

    }
	
	/// <summary>
	/// The main table is laid out only while shown, but the special table is laid out every frame.
	/// </summary>
	public void Update () {

        //check if actionbuttons table should be showing and show the right buttons
        if (action_table_shown) {

            // Counting restarts from zero each frame so the total follows the current vehicle's
            // options instead of piling up.
            number_buttons_shown = 0;

            //if a vehicle is within range, then atleast the 'Enter' button is available
            if (LCS.current_VCS) {
                // Every returned option counts, active or not; implement options are added only
                // when an implement is attached.
                foreach (GameObject child in LCS.current_VCS.GetVehicleControlOptions()) {
                    number_buttons_shown++;
                }
            }
            //if an implement is attached to the vehicle and nearby, then show the available implement buttons
            if(LCS.current_VCS && LCS.current_VCS.ImplementAttached()) {
                foreach (GameObject child in LCS.current_VCS.GetImplementControlOptions()) {
                    number_buttons_shown++;
                }
            }

            // Example: with one option the count is 1 and the table anchors at 0.40; with a
            // vehicle option plus two implement options the count is 3 and it anchors at 0.30.
            if (number_buttons_shown == 1) {
                action_button_table_anchor_script.relativeOffset.x = 0.40f;
            } else {
                action_button_table_anchor_script.relativeOffset.x = 0.30f;
            }

            // Re-lays the table's children after the anchor change.
            action_button_table_script.Reposition();
            
        }


        

        //for deciding where to place special buttons
        number_special_buttons_shown = 0;
        // Unlike the main table, special buttons are counted by activeSelf on the table's direct
        // children, so hidden ones are ignored.
        foreach (Transform child in special_action_table.transform) {
            if(child.gameObject.activeSelf) {
                number_special_buttons_shown++;
            }
        }


        if (number_special_buttons_shown == 1) {
            special_action_button_table_anchor_script.relativeOffset.x = 0.40f;
        } else {
            special_action_button_table_anchor_script.relativeOffset.x = 0.30f;
        }

        special_action_table_script.Reposition();

    }

    /// <summary>
    /// Dispatches one action string. The first block needs held false, so its actions fire once per
    /// press; the pressed block further down runs on every frame the button stays down. An
    /// unmatched string does nothing.
    /// </summary>
    public void PerformButtonAction(string action, bool pressed, bool held) {

        if (held == false && pressed == true) {
            // Toggles the main table. Opening activates the vehicle's options, and the implement's
            // options when one is attached, but only while inside a vehicle.
            if (string.Equals(action, "ActionButton")) {
                if(!action_table_shown) {
                    action_table_shown = true;
                    if (LCS.inside_vehicle) {
                        foreach (GameObject child in LCS.current_VCS.GetVehicleControlOptions()) {
                            child.SetActive(true);
                            number_buttons_shown++;
                        }
                    }
                    if (LCS.inside_vehicle && LCS.current_VCS.ImplementAttached()) {
                        foreach (GameObject child in LCS.current_VCS.GetImplementControlOptions()) {
                            child.SetActive(true);
                            number_buttons_shown++;
                        }
                    }

                } else {
                    // Closing hides every child of the table, not only those just activated, and
                    // zeroes the count so the offset below falls back to 0.30.
                    foreach (Transform child in action_button_table.transform) {
                        child.gameObject.SetActive(false);
                    }
                    action_table_shown = false;
                    number_buttons_shown = 0;
                }


                // Same offset rule as Update, applied at once so the layout is right on the frame
                // the table opens or closes.
                if (number_buttons_shown == 1) {
                    action_button_table_anchor_script.relativeOffset.x = 0.40f;
                } else {
                    action_button_table_anchor_script.relativeOffset.x = 0.30f;
                }
                action_button_table_script.Reposition();

            }

            // Takes the nearby vehicle as the driven one and caches its VehicleController in
            // LCS.current_VCS, which the later vehicle actions call through; ignored while already
            // inside.
            if (string.Equals(action, "VehicleEnter")) {
                if (!LCS.inside_vehicle) {
                    LCS.button_vehicle_enter.SetActive(false);
                    LCS.vehicle_driving = LCS.vehicle_nearby;
                    LCS.inside_vehicle = true;
                    LCS.current_VCS = LCS.vehicle_driving.GetComponent<VehicleController>();
                    LCS.current_VCS.VehicleEnter();
                }
            }
            // From here on, vehicle actions call LCS.current_VCS and so need a vehicle to have
            // been entered.
            if (string.Equals(action, "VehicleExit")) {
                HideActionButtons();
                LCS.current_VCS.VehicleExit();
            }

            // Most vehicle commands close the action table after running; the animal, hay, feed,
            // menu and GoHome actions leave it open.
            if (string.Equals(action, "AttachImplement")) {
                LCS.current_VCS.AttachImplement();
                HideActionButtons();
            } else if (string.Equals(action, "DetachImplement")) {
                LCS.current_VCS.DetachImplement();
                HideActionButtons();
            }

            if (string.Equals(action, "AttachHeaderToTrailer")) {
                LCS.current_VCS.AttachHeaderToTrailer();
                HideActionButtons();
            }

            if (string.Equals(action, "AttachToTrailer")) {
                LCS.current_VCS.AttachToTrailer();
                HideActionButtons();
            } else if (string.Equals(action, "DetachFromTrailer")) {
                LCS.current_VCS.DetachFromTrailer();
                HideActionButtons();
            }

            if (string.Equals(action, "HeaderOn")) {
                LCS.current_VCS.HeaderOn();
                HideActionButtons();
            } else if (string.Equals(action, "HeaderOff")) {
                LCS.current_VCS.HeaderOff();
                HideActionButtons();
            }

            if (string.Equals(action, "SprayerOn")) {
                LCS.current_VCS.SprayerOn();
                HideActionButtons();
            } else if (string.Equals(action, "SprayerOff")) {
                LCS.current_VCS.SprayerOff();
                HideActionButtons();
            }

            if (string.Equals(action, "MowerOn")) {
                LCS.current_VCS.MowerOn();
                HideActionButtons();
            } else if (string.Equals(action, "MowerOff")) {
                LCS.current_VCS.MowerOff();
                HideActionButtons();
            }

            if (string.Equals(action, "RakeOn")) {
                LCS.current_VCS.RakeOn();
                HideActionButtons();
            } else if (string.Equals(action, "RakeOff")) {
                LCS.current_VCS.RakeOff();
                HideActionButtons();
            }

            if (string.Equals(action, "BalerOn")) {
                LCS.current_VCS.BalerOn();
                HideActionButtons();
            } else if (string.Equals(action, "BalerOff")) {
                LCS.current_VCS.BalerOff();
                HideActionButtons();
            }

            
            // Animal codes follow the action name: Cow 1, Sheep 2, Pig 3, the same codes
            // TrailerControls uses for animal_type.
            if (string.Equals(action, "LoadCow")) {
                LCS.current_VCS.LoadAnimal(1);
            } else if (string.Equals(action, "LoadSheep")) {
                LCS.current_VCS.LoadAnimal(2);
            } else if (string.Equals(action, "LoadPig")) {
                LCS.current_VCS.LoadAnimal(3);
            }

            if (string.Equals(action, "UnloadAnimals")) {
                LCS.current_VCS.UnloadAnimals();
            }

            if (string.Equals(action, "BuyCow")) {
                LCS.current_VCS.BuyAnimal(1);
            } else if (string.Equals(action, "BuySheep")) {
                LCS.current_VCS.BuyAnimal(2);
            } else if (string.Equals(action, "BuyPig")) {
                LCS.current_VCS.BuyAnimal(3);
            }

            if (string.Equals(action, "SellAnimals")) {
                LCS.current_VCS.SellAnimals();
            }

            // Both hay actions call UnloadHay; the flag is true for selling and false for a plain
            // unload.
            if (string.Equals(action, "SellHay")) {
                LCS.current_VCS.UnloadHay(true);
            }
            if (string.Equals(action, "UnloadHay")) {
                LCS.current_VCS.UnloadHay(false);
            }


            // Feeding goes to LCS.lsc with the same animal codes, not to the vehicle.
            if (string.Equals(action, "FeedCows")) {
                LCS.lsc.AddFeed(1);
            } else if (string.Equals(action, "FeedSheep")) {
                LCS.lsc.AddFeed(2);
            } else if (string.Equals(action, "FeedPigs")) {
                LCS.lsc.AddFeed(3);
            }


            // Toggles the settings menu by its current active state.
            if (string.Equals(action, "Menu")) {
                if (LCS.settings_menu.activeSelf == true) {
                    LCS.ShowMenu(false);
                } else {
                    LCS.ShowMenu(true);
                }
            }

            if (string.Equals(action, "SwitchVehicle")) {
                LCS.SwitchVehicle();
                HideActionButtons();
            }

            if (string.Equals(action, "GoHome")) {
                // Moves the player straight to the house spawn position.
                LCS.player.transform.position = LCS.house_spawn.transform.position;
            }




            // held is a by-value parameter, so this only marks the press as handled within this
            // call; the caller's own flag stops repeats on later frames.
            held = true;
        }

        // Runs on every frame the button is down, the first included, so each call here is one
        // step of an ongoing action.
        if (pressed == true) {

            if (string.Equals(action, "FoldWings")) {
                LCS.current_VCS.FoldWings();
            } else if (string.Equals(action, "UnfoldWings")) {
                LCS.current_VCS.UnfoldWings();
            }

            if (string.Equals(action, "FoldRamp")) {
                LCS.current_VCS.FoldRamp();
            } else if (string.Equals(action, "UnfoldRamp")) {
                LCS.current_VCS.UnfoldRamp();
            }

            if (string.Equals(action, "FoldAuger")) {
                LCS.current_VCS.FoldAuger();
            } else if (string.Equals(action, "UnfoldAuger")) {
                LCS.current_VCS.UnfoldAuger();
            }

            if (string.Equals(action, "FoldFeeder")) {
                LCS.current_VCS.FoldFeeder();
            } else if (string.Equals(action, "UnfoldFeeder")) {
                LCS.current_VCS.UnfoldFeeder();
            }

            if (string.Equals(action, "RaiseImplement")) {
                LCS.current_VCS.RaiseImplement();
            } else if (string.Equals(action, "LowerImplement")) {
                LCS.current_VCS.LowerImplement();
            }


            // Seed codes: Corn 1, Wheat 2, Soybeans 3, Grass 4; the trailer fills below have no
            // Grass.
            if (string.Equals(action, "FillSeederCorn")) {
                LCS.current_VCS.FillSeeder(1);
            } else if (string.Equals(action, "FillSeederWheat")) {
                LCS.current_VCS.FillSeeder(2);
            } else if (string.Equals(action, "FillSeederSoybeans")) {
                LCS.current_VCS.FillSeeder(3);
            } else if (string.Equals(action, "FillSeederGrass")) {
                LCS.current_VCS.FillSeeder(4);
            }


            if (string.Equals(action, "FillTrailerCorn")) {
                LCS.current_VCS.FillTrailer(1);
            } else if (string.Equals(action, "FillTrailerWheat")) {
                LCS.current_VCS.FillTrailer(2);
            } else if (string.Equals(action, "FillTrailerSoybeans")) {
                LCS.current_VCS.FillTrailer(3);
            } 


            // Only raises a flag on the level controller, and does so every frame while held.
            if (string.Equals(action, "UnloadGrain")) {
                LCS.unload_grain = true;
            }


            if (string.Equals(action, "FillFuel")) {
                LCS.current_VCS.FillFuel();
            }


            if (string.Equals(action, "FillSprayer")) {
                LCS.current_VCS.FillSprayer();
            }

        }


        if (held == true && pressed == false) {
            held = false;
        }

    }

    /// <summary>
    /// Deactivates every child of the main table and marks it closed; number_buttons_shown is left
    /// as it is.
    /// </summary>
    public void HideActionButtons() {
        foreach (Transform child in action_button_table.transform) {
            child.gameObject.SetActive(false);
        }
        action_table_shown = false;
    }


}
