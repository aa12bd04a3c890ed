/*
 * Runs the whole farming scene. On Start it rolls random weather and time of day, applies quality
 * and volume settings, caches UI labels, collects tagged vehicles and implements, and uses
 * PlayerPrefs and legacy LevelSerializer saves to tell a fresh install from an upgrade. Each
 * Update it runs timers for rain, day and night, autosave, messages, grain bins and grain prices,
 * rescales Time.timeScale from wall-clock time, and shows or hides panels by how close the player
 * is. SaveGame writes money, settings and grain state to PlayerPrefs and asks each vehicle,
 * implement, field and the livestock to save themselves. LoadGame reads those values back and
 * rebuilds objects from the vehicles.sav INI file, while Unibiller callbacks add purchased money
 * and a coroutine asks a web endpoint which companion buttons to show.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Timers;

/// <summary>
/// The SerializeThis marks on a few fields below pick out the values meant to travel with a
/// LevelSerializer snapshot of this component.
/// </summary>
[DoNotSerializePublic]
public class LevelController : MonoBehaviour {
	/// <summary>
	/// Set in Start to the stored "version" string, to "1.0" when only legacy LevelSerializer saves
	/// exist, or to current_version on a fresh install.
	/// </summary>
	public string old_version;

	/// <summary>
	/// Update checks this and runs ResetVehiclePos once game_loaded is also true, then clears it so
	/// the layout happens a single time.
	/// </summary>
	public bool reset_vehicles;

	/// <summary>
	/// Set on a fresh install so the next Update calls SaveGame once, writing a first save before
	/// the flag is cleared.
	/// </summary>
	public bool is_new_game;
	/// <summary>
	/// Makes the next LoadGame return straight after clearing the flag, so the starting equipment
	/// from a fresh install is not followed by a load.
	/// </summary>
	public bool dont_load_game;

	/// <summary>
	/// These platform flags pick the log line in SaveGame and LoadGame and the platform query value
	/// in GetGameRequestData; Start forces is_ios to false.
	/// </summary>
	public bool is_gp;
	public bool is_amazon;
	public bool is_ios;

	/// <summary>
	/// Update only resets vehicle positions while this is true.
	/// </summary>
	public bool game_loaded = false;

	/// <summary>
	/// Created by LoadGame over vehicles.sav; each of its sections describes one saved vehicle or
	/// implement.
	/// </summary>
	IniParser parser;

	public DebugLogger debug_logger;

	//Stuff
	public Material skybox_day;
	public Material skybox_night;
	/// <summary>
	/// Start makes it day with six chances in ten (Random.Range(0, 10) gives 0 to 9, and 0 to 5
	/// count as day); Update flips it every 1800 seconds.
	/// </summary>
	public bool is_day = false;
	/// <summary>
	/// Grows by Time.deltaTime, so a raised Time.timeScale also speeds up the day and night cycle.
	/// </summary>
	public float skybox_timer = 0f;

	public Light sunlight;

	public Transform rain_system;
	/// <summary>
	/// Start keeps rain on with two chances in ten; Update toggles it every 600 seconds of scaled
	/// time.
	/// </summary>
	public bool rain = true;
	public float rain_timer = 0f;

	//Player
	public GameObject player;
	public GameObject fps_controls;

	//Sound
	public AudioSource ambient;

	//Trees
	public GameObject terrain_trees;

	//Terrain
	public Terrain main_terrain;

	//Joystick Button
	public GameObject joystick_left;
	/// <summary>
	/// Cached in Start from joystick_left; Update and OnDeserialized write its use_tilt flag.
	/// </summary>
	public Joystick_NGUI joystick_left_script;
	public GameObject joystick_right;
	public Joystick_NGUI joystick_right_script;

	//Join Socialization
	public GameObject pulling_usa_button;
	public GameObject hunting_usa_button;
	public GameObject fusa_2_button;
	/// <summary>
	/// Shown once at Start for installs that already have a "version" key; while it is active
	/// GetGameRequestData returns before making any web request.
	/// </summary>
	public GameObject fusa2_panel;

	//Vehicle Buttons
	public GameObject[] vehicle_buttons;
	//Implement Buttons
	public GameObject button_attachimplement;
	//Enter/Exit Buttons
	public GameObject button_vehicle_enter;
	public GameObject button_vehicle_exit;
	public GameObject button_go_home;
	//Special Action Buttons
	public GameObject button_attachtotrailer;
	public GameObject button_detachfromtrailer;
	public GameObject button_shift_up;
	public GameObject button_shift_down;
	public GameObject button_fill_corn;
	public GameObject button_fill_soybeans;
	public GameObject button_fill_wheat;
	public GameObject button_fill_grass;
	public GameObject button_fill_fuel;
	public GameObject button_fill_sprayer;
	//Animal Buttons
	public GameObject button_load_cows;
	public GameObject button_load_sheep;
	public GameObject button_load_pigs;
	public GameObject button_unloadanimals;
	public GameObject button_buy_cows;
	public GameObject button_buy_sheep;
	public GameObject button_buy_pigs;
	public GameObject button_sellanimals;
	public GameObject button_sellmachinery;
	//Other
	public GameObject button_menu;
	public GameObject button_buyfield;
	public GameObject button_sell_hay;
	public GameObject button_unload_hay;
	public GameObject button_attach_header_to_trailer;
	public GameObject button_gb_corn;
	public GameObject button_gb_soybeans;
	public GameObject button_gb_wheat;
	public GameObject button_unload_grain;

	//Settings Menu
	public List<GameObject> active_panels = new List<GameObject>();
	public GameObject settings_menu;
	public ApplySettings settings_menu_objects;
	public GameObject vehicle_panel;
	public GameObject special_actions_panel;
	public GameObject dealership_panel;
	public GameObject animal_panel;
	public GameObject label_speed;
	public GameObject IAP_menu;
	public GameObject start_panel;
	public GameObject help_panel;
	public GameObject grainmarket_panel;
	public UILabel grainmarket_corn;
	public UILabel grainmarket_wheat;
	public UILabel grainmarket_soybeans;
	public IAP IAP_menu_script;

	//Message Label
	public GameObject message_label;
	[HideInInspector] public UILabel message_label_script;

	//SpeedLabel
	[HideInInspector] public UILabel label_speed_script;
	public GameObject label_gear;
	[HideInInspector] public UILabel label_gear_script;
	public GameObject label_gas;
	[HideInInspector] public UILabel label_gas_script;
	public GameObject label_storage;
	[HideInInspector] public UILabel label_storage_script;
	public GameObject label_money;
	[HideInInspector] public UILabel label_money_script;

	//ActionButtonController
	public GameObject action_button_controller;
    public ActionButtonController action_button_controller_script;

	//Bools
	public bool inside_vehicle = false;
	public bool inside_sprayer = false;

	//Objects
	public GameObject vehicle_nearby;
	public GameObject vehicle_driving;
	public GameObject implement_attached;
	public GameObject attachable_trailer;
	public GameObject active_header_trailer;

	/// <summary>
	/// Drained by GBFillTrailer, shown in the grain market labels, and written to and read from
	/// PlayerPrefs; 20000 is the stock used when a save holds no grain keys.
	/// </summary>
	public float grain_bin_corn_amount = 20000;
	public float grain_bin_soybeans_amount = 20000;
	public float grain_bin_wheat_amount = 20000;
	/// <summary>
	/// GBFillTrailer sets this to -1 on every successful call and Update adds deltaTime, so the
	/// spouts and sound stop about one scaled second after the last fill.
	/// </summary>
	public float gb_timer = 0;
	public bool gb1_active = false;
	public bool gb2_active = false;
	public bool unload_grain = false;
	public ParticleSystem gb1_ps;
	public ParticleSystem gb2_ps;
	public AudioSource gb_unload;

	/// <summary>
	/// The order of this list decides which vehicle SwitchVehicle moves to next and where
	/// ResetVehiclePos places each one.
	/// </summary>
	public List<GameObject> active_vehicles = new List<GameObject>();
	public List<GameObject> active_implements = new List<GameObject>();
	/// <summary>
	/// Only LoadGame fills this, with implements named hay_wagon; they are kept out of
	/// active_implements and saved in a separate loop.
	/// </summary>
	public List<GameObject> hay_wagons = new List<GameObject>();

	/// <summary>
	/// The VehicleController of the vehicle being driven; SwitchVehicle calls VehicleExit on it, so
	/// it must be set before a switch.
	/// </summary>
	public VehicleController current_VCS;
	public LivestockController lsc;
	public DealershipController dsc;

	/// <summary>
	/// Each Update sets this to the first of the five fields whose vehicle_near is true, checked
	/// from field 1 to field 5, and falls back to field 1.
	/// </summary>
	public FieldController field_controller_script;
	public FieldController field1_controller_script;
	public FieldController field2_controller_script;
	public FieldController field3_controller_script;
	public FieldController field4_controller_script;
	public FieldController field5_controller_script;
	public bool in_field = false;

	/// <summary>
	/// Counts up each frame and hides the message once past 3; a long message starts at -10, which
	/// keeps it up for about 13 seconds.
	/// </summary>
	public float message_timer = 0;

	[SerializeThis] public int screen_width;
	[SerializeThis] public int screen_height;

	[SerializeThis] public float volume = 1.0F;
	[SerializeThis] public int quality_setting = 3;
	[SerializeThis] public bool use_controller = false;
	[SerializeThis] public bool controller_enabled = false;
	/// <summary>
	/// LoadGame clamps it to 360..2000; the settings slider shows it as (value - 360) / 900, so 360
	/// maps to 0 and 1260 maps to 1.
	/// </summary>
	public float field_growth_speed = 360f;
	[SerializeThis] public bool tilt_steer_enabled = true;
	/// <summary>
	/// Shown in thousands with a "k" suffix; the default of 15000 first appears as "15k".
	/// </summary>
	[SerializeThis] public float player_money = 15000f;

	public bool autosave = false;
	/// <summary>
	/// Grows every frame even while autosave is off, so turning autosave on after five minutes
	/// saves on the very next frame.
	/// </summary>
	public float autosave_timer = 0f;

	public GameObject house_spawn;

	/// <summary>
	/// Price multipliers for each crop, moved by up to 0.2 either way every 1800 seconds, kept
	/// between 0.7 and 1.5, and shown as percentages.
	/// </summary>
	public float corn_market = 1.0f;
	public float wheat_market = 1.0f;
	public float soybeans_market = 1.0f;
	public float grain_price = 3f; //3
	public float seed_price = 0.2f; //0.2
	public float fuel_price = 0.5f; //0.5
	public float spray_price = 0.06f; //0.06
	public float market_timer = 0;

	/// <summary>
	/// Together these measure each frame's wall-clock duration in seconds, which does not depend on
	/// Time.timeScale.
	/// </summary>
	public DateTime last_dt;
	public float real_deltatime = 0;

	/// <summary>
	/// Set by GetGameRequestData on a positive reply; Update then shows the popup button near
	/// pulling_star in place of the coming-soon message.
	/// </summary>
	public bool pullingusa_released = false;
	public bool hunting_usa_released = false;
	public string pullingusa_url;
	public string huntingusa_url;
	/// <summary>
	/// GetGameRequestData appends the request name and platform as query parameters to this base
	/// address.
	/// </summary>
	public string game_request_url = "http://www.studio-site.example/game_requests/farming_usa.php";

	public GameObject pulling_star;
	public GameObject pulling_usa_popup_button;

	/// <summary>
	/// Standing within 2 units of this on foot opens the grain market panel.
	/// </summary>
	public Transform grain_market_star;

	public bool add_start_vehicles;

	/// <summary>
	/// Set by CheckConvertSave when it migrates a legacy LevelSerializer save.
	/// </summary>
	public bool converting_save_system = false;

	/// <summary>
	/// Static copy of Unibiller's consumable items, taken in Start right after Initialise.
	/// </summary>
	public static PurchasableItem[] AllConsumablePurchasableItems;

	/// <summary>
	/// Written to the "version" key on every Start and compared with the stored value to spot an
	/// update.
	/// </summary>
	public string current_version = "1.2";

	/// <summary>
	/// Runs once when the scene starts, setting up everything Update, SaveGame and LoadGame later
	/// depend on.
	/// </summary>
	void Start () {
		Debug.Log(SystemInfo.deviceModel + " | " + SystemInfo.graphicsDeviceName + " | " + SystemInfo.graphicsMemorySize + " | " + SystemInfo.operatingSystem + " | " + SystemInfo.processorType + " | " + SystemInfo.systemMemorySize);

		is_ios = false;

		// Only an install that already has a "version" key gets the panel, and the
		// "fusa2_panel_shown" key keeps it from showing again.
		if (PlayerPrefs.HasKey("version") && !PlayerPrefs.HasKey("fusa2_panel_shown")) {
			fusa2_panel.SetActive(true);
			PlayerPrefs.SetInt("fusa2_panel_shown", 1);
			PlayerPrefs.Save();
		}

		// Started after the panel decision above, because the coroutine returns early whenever
		// that panel is active.
		StartCoroutine(GetGameRequestData());

		// The handlers are attached before Initialise so the billing callbacks already have
		// listeners when they fire.
		Unibiller.onBillerReady += onInitialised;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseComplete += onPurchased;
		Unibiller.Initialise(null);

		AllConsumablePurchasableItems = Unibiller.AllConsumablePurchasableItems;
		
		Unibiller.clearTransactions();

		// 0 to 5 out of 0 to 9 give day, so the night skybox and a dimmer sun are set four times
		// in ten.
		if (UnityEngine.Random.Range(0, 10) < 6) {
			is_day = true;
		}else{
			is_day = false;
			RenderSettings.skybox = skybox_night;
			sunlight.intensity = 0.2f;
		}

		// Emission is set on both branches, so the particle system always matches the rain flag at
		// start.
		if (UnityEngine.Random.Range(0, 10) < 8) {
			rain = false;
			rain_system.GetComponent<ParticleSystem>().enableEmission = false;
		} else {
			rain = true;
			rain_system.GetComponent<ParticleSystem>().enableEmission = true;
		}
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		screen_width = Screen.width;
		screen_height = Screen.height;
		QualitySettings.SetQualityLevel(quality_setting, true);
		// Quality 0 halves the resolution (1920x1080 becomes 960x540) and quality 1 divides it by
		// 1.5 (1920x1080 becomes 1280x720).
		if (quality_setting == 0) {
			Screen.SetResolution((int)(screen_width/2f), (int)(screen_height/2f), true);
		} else if (quality_setting == 1) {
			Screen.SetResolution((int)(screen_width/1.5f), (int)(screen_height/1.5f), true);
		} else {
			Screen.SetResolution(screen_width, screen_height, true);
		}
		AudioListener.volume = volume;
		
		// These components are cached here because Update uses them every frame and would fail on
		// the first frame without them.
		joystick_left_script = joystick_left.GetComponent<Joystick_NGUI>();
		joystick_right_script = joystick_right.GetComponent<Joystick_NGUI>();

		message_label_script = message_label.GetComponent<UILabel>();
		label_speed_script = label_speed.GetComponent<UILabel>();
		label_gear_script = label_gear.GetComponent<UILabel>();
		label_gas_script = label_gas.GetComponent<UILabel>();
		label_storage_script = label_storage.GetComponent<UILabel>();
		label_money_script = label_money.GetComponent<UILabel>();
		// Shows whole thousands at start, for example 15000 becomes "15k"; Update later switches
		// to two decimals.
		label_money_script.text = (player_money/1000).ToString() + "k";

		action_button_controller_script = action_button_controller.GetComponent<ActionButtonController>();

		// Gathers vehicles and implements already placed in the scene; LoadGame and
		// AddStartEquipment add to or rebuild these lists.
		active_vehicles.Clear();
		foreach(GameObject v in GameObject.FindGameObjectsWithTag("Vehicle")) {
			active_vehicles.Add(v);
		}
		active_implements.Clear();
		foreach(GameObject i in GameObject.FindGameObjectsWithTag("Implement")) {
			active_implements.Add(i);
		}
		
		//For the first start after being updated
		if (PlayerPrefs.HasKey("version")) {
			old_version = PlayerPrefs.GetString("version");
			if (!old_version.Equals(current_version)) {
				Debug.Log("Updated Game From: " + old_version);
			}
		//No 'version' key exists but files exist anyway
		} else if (LevelSerializer.SavedGames[LevelSerializer.PlayerName].Count > 0) {
			old_version = "1.0";
		//Nothing Exists, probably a brand new install
		} else {
			// A fresh install spawns starting equipment, asks Update for a first save, makes
			// LoadGame skip once, and sets "using_new_save" so CheckConvertSave never migrates.
			old_version = current_version;
			AddStartEquipment();
			is_new_game = true;
			dont_load_game = true;
			PlayerPrefs.SetString("using_new_save", "true");
			Debug.Log("Brand New Install");
		}
		
		// Written only after the comparison above, so the next start sees this version as the
		// stored one.
		PlayerPrefs.SetString("version", current_version);

		//Attempt to fix problem on newer devices
		Application.targetFrameRate = 30;
		// The first frame's real time counts from here.
		last_dt = DateTime.Now;
	}
	
	/// <summary>
	/// Per-frame loop: weather and sky timers, field choice, time scaling, UI labels, proximity
	/// panels, autosave and grain bin effects.
	/// </summary>
	void Update () {
		// The rain emitter is re-parented to the main camera every frame so it follows the view, 5
		// up and 10 ahead.
		if (rain && rain_system && Camera.main) {
			rain_system.parent = Camera.main.transform;
			rain_system.rotation = Quaternion.Euler(new Vector3(90,0,0));
			rain_system.localPosition = new Vector3(0, 5, 10);
		}

		// Every 600 seconds of scaled time the rain state flips and the particle emission follows
		// it.
		if (rain_timer > 600 && rain_system!=null) {
			rain = !rain;

			if (rain) {
				rain_system.GetComponent<ParticleSystem>().enableEmission = true;
			}else{
				rain_system.GetComponent<ParticleSystem>().enableEmission = false;
			}

			rain_timer = 0;
		}
		rain_timer += Time.deltaTime;

		//Find out what field the player is currently closest too
		if (field1_controller_script.vehicle_near) {
			field_controller_script = field1_controller_script;
		} else if (field2_controller_script.vehicle_near) {
			field_controller_script = field2_controller_script;
		} else if (field3_controller_script.vehicle_near) {
			field_controller_script = field3_controller_script;
		} else if (field4_controller_script.vehicle_near) {
			field_controller_script = field4_controller_script;
		} else if (field5_controller_script.vehicle_near) {
			field_controller_script = field5_controller_script;
		} else {
			field_controller_script = field1_controller_script;
		}

		// Wall-clock seconds since the previous frame, for example 0.05 for a 50 ms frame.
		real_deltatime = (float)DateTime.Now.Subtract(last_dt).TotalMilliseconds/1000f;
		last_dt = DateTime.Now;

		// Moves the time scale halfway toward real time over smoothed delta, kept between 1 and
		// 90; a ratio of 2 from a scale of 1 gives 1.5. It is skipped while the settings menu is
		// open, so the pause set by ShowMenu holds.
		if (!settings_menu.activeSelf) {
			Time.timeScale = Mathf.Clamp(Mathf.Lerp(Time.timeScale, (real_deltatime / Time.smoothDeltaTime), 0.5f), 1, 90);
		}
		
		// Two decimals in thousands, for example 15000 becomes "15.00k" with the current culture's
		// separators.
		label_money_script.text = (player_money/1000f).ToString("n2") + "k";

		//Joystick use check
		if (use_controller && Input.GetJoystickNames().Length > 0) {
			controller_enabled = true;
		} else {
			controller_enabled = false;
		}

		//Start the ambient noise
		if (!ambient.isPlaying) {
			ambient.Play();
		}
		//If the player is driving, lower the ambient a lot
		if (inside_vehicle) {
			if (vehicle_driving == null) {
				inside_vehicle = false;
			}
			ambient.volume = 0.1f;
		}else{
			ambient.volume = 0.8f;
		}

		//MessageLabel
		if (message_timer > 3) {
			message_timer = 0;
			message_label.SetActive(false);
		} else {
			message_timer += Time.deltaTime;
		}

		//Pulling USA Popup
		if (!inside_vehicle && Vector3.Distance(player.transform.position, pulling_star.transform.position) < 2) {
			if (pullingusa_released) {
				pulling_usa_popup_button.SetActive(true);
			} else {
				ShowMessage("Pulling USA - Coming Soon!");
			}
		} else {
			pulling_usa_popup_button.SetActive(false);
		}

		//Reset Vehicle Position:
		if (reset_vehicles && game_loaded) {
			ResetVehiclePos();
			reset_vehicles = false;
		}

		// Tilt steering applies only while the option is on and the player is in a vehicle or
		// sprayer.
		joystick_left_script.use_tilt = tilt_steer_enabled && (inside_vehicle || inside_sprayer);
		
		//SkyBox Changer
		skybox_timer += Time.deltaTime;
		// 30 * 60 = 1800 seconds of scaled time between day and night switches.
		if (skybox_timer > 30*60) { //60 is once a minute
			skybox_timer = 0;
			if (is_day) {
				is_day = false;
				RenderSettings.skybox = skybox_night;
				sunlight.intensity = 0.2f;
			}else{
				is_day = true;
				RenderSettings.skybox = skybox_day;
				sunlight.intensity = 0.5f;
			}
		}


		// 5 * 60 = 300 seconds between autosaves, and a message confirms each one.
		if (autosave && autosave_timer > 5*60) { //60 is once a minute
			autosave_timer = 0;

			SaveGame();
			ShowMessage("Game AutoSaved");
		}
		autosave_timer += Time.deltaTime;

		// The first save after a fresh install happens here, in the first Update after Start.
		if (is_new_game) {
			SaveGame();
			is_new_game = false;
		}


		//Grain Bin Unloading
		if (gb_timer > 0f) {
			gb1_ps.Stop();
			gb2_ps.Stop();
			gb_unload.Stop();
		}
		gb_timer+= Time.deltaTime;
		// Cleared every frame, so this flag is only true between the point where it is set and the
		// next Update.
		unload_grain = false;

		market_timer += Time.deltaTime;
		if (market_timer > 30*60) { //60 is once a minute
			market_timer = 0;
			// Example: 1.45 plus a roll of 0.18 gives 1.63, which the clamp brings back to 1.5.
			corn_market = Mathf.Clamp(corn_market += UnityEngine.Random.Range(-0.2f, 0.2f), 0.7f, 1.5f);
			wheat_market = Mathf.Clamp(wheat_market += UnityEngine.Random.Range(-0.2f, 0.2f), 0.7f, 1.5f);
			soybeans_market = Mathf.Clamp(soybeans_market += UnityEngine.Random.Range(-0.2f, 0.2f), 0.7f, 1.5f);
		}

		// For example, corn_market 1.2 with 20000 in the bin reads "Corn - 120%  -  Storage:
		// 20000".
		grainmarket_corn.text = "Corn - " + (int)(corn_market*100) + "%  -  Storage: " + (int)grain_bin_corn_amount;
		grainmarket_wheat.text = "Wheat - " + (int)(wheat_market*100) + "%  -  Storage: " + (int)grain_bin_wheat_amount;
		grainmarket_soybeans.text = "Soybeans - " + (int)(soybeans_market*100) + "%  -  Storage: " + (int)grain_bin_soybeans_amount;

		// The panel shows only on foot, with the settings menu closed, within 2 units of the grain
		// market star.
		if (!inside_vehicle && !settings_menu.activeSelf && Vector3.Distance(player.transform.position, grain_market_star.position) < 2) {
			grainmarket_panel.SetActive(true);
		} else {
			grainmarket_panel.SetActive(false);
		}
	}

	/// <summary>
	/// Adds any amount with no limit, refreshes the money label, and returns true every time.
	/// </summary>
	public bool AddMoney(float amount) {
		player_money = player_money + amount;
		label_money_script.text = (player_money/1000f).ToString("n2") + "k";

		return true;
	}

	/// <summary>
	/// Takes the amount only if the player can afford it; otherwise it returns false and leaves
	/// money and the label unchanged.
	/// </summary>
	public bool SubtractMoney(float amount) {
		if (amount <= player_money) {
			player_money = player_money - amount;
			label_money_script.text = (player_money/1000f).ToString("n2") + "k";

			return true;
		} else {
			return false;
		}
		
	}

	/// <summary>
	/// Spawns seven starting objects from Resources, each named with the bare prefab name, which is
	/// the form LoadGame passes back to Resources.Load.
	/// </summary>
	public void AddStartEquipment() {
		GameObject new_vehicle;
		new_vehicle = (GameObject)Instantiate(Resources.Load("Vehicles/Trucks/F250"));
		new_vehicle.name = "F250";
		// The first 8 characters of a fresh GUID serve as the object's UOID, for example
		// "3f2a9c1b".
		new_vehicle.GetComponent<SaveVehicle>().UOID = System.Guid.NewGuid().ToString().Substring(0, 8);

		new_vehicle = (GameObject)Instantiate(Resources.Load("Vehicles/Tractors/CASEIH956XL"));
		new_vehicle.name = "CASEIH956XL";
		new_vehicle.GetComponent<SaveVehicle>().UOID = System.Guid.NewGuid().ToString().Substring(0, 8);

		new_vehicle = (GameObject)Instantiate(Resources.Load("Vehicles/Combines/JDT670"));
		new_vehicle.name = "JDT670";
		new_vehicle.GetComponent<SaveVehicle>().UOID = System.Guid.NewGuid().ToString().Substring(0, 8);

		new_vehicle = (GameObject)Instantiate(Resources.Load("Implements/IH400"));
		new_vehicle.name = "IH400";
		new_vehicle.GetComponent<SaveVehicle>().UOID = System.Guid.NewGuid().ToString().Substring(0, 8);

		new_vehicle = (GameObject)Instantiate(Resources.Load("Implements/grain_wagon"));
		new_vehicle.name = "grain_wagon";
		new_vehicle.GetComponent<SaveVehicle>().UOID = System.Guid.NewGuid().ToString().Substring(0, 8);

		new_vehicle = (GameObject)Instantiate(Resources.Load("Implements/IH_cultivator_small"));
		new_vehicle.name = "IH_cultivator_small";
		new_vehicle.GetComponent<SaveVehicle>().UOID = System.Guid.NewGuid().ToString().Substring(0, 8);

		new_vehicle = (GameObject)Instantiate(Resources.Load("Implements/JD_corn_header"));
		new_vehicle.name = "JD_corn_header";
		new_vehicle.GetComponent<SaveVehicle>().UOID = System.Guid.NewGuid().ToString().Substring(0, 8);

		// The lists are rebuilt after spawning so the new objects are included.
		active_vehicles.Clear();
		foreach(GameObject v in GameObject.FindGameObjectsWithTag("Vehicle")) {
			active_vehicles.Add(v);
		}
		active_implements.Clear();
		foreach(GameObject i in GameObject.FindGameObjectsWithTag("Implement")) {
			active_implements.Add(i);
		}
	}

	/// <summary>
	/// Pauses the game and shows settings when show is true; resumes and restores the hidden panels
	/// when it is false.
	/// </summary>
	public void ShowMenu(bool show) {
		if (show == false) {
			// Restores normal speed; Update's time scaling takes over again from the next frame.
			Time.timeScale = 1.0f;

			settings_menu.SetActive(false);

			foreach (GameObject panel in active_panels){
				panel.SetActive(true);
			}

			active_panels.Clear();

		} else if (show == true) {
			// A scale of 0 freezes scaled time while the menu is open.
			Time.timeScale = 0;

			// Each panel that is visible is recorded before it is hidden, so closing the menu
			// brings back only what was showing.
			if (vehicle_panel.activeSelf) {
				active_panels.Add(vehicle_panel);
				vehicle_panel.SetActive(false);
			}
			if (special_actions_panel.activeSelf) {
				active_panels.Add(special_actions_panel);
				special_actions_panel.SetActive(false);
			}
			if (animal_panel.activeSelf) {
				active_panels.Add(animal_panel);
				animal_panel.SetActive(false);
			}
			if (IAP_menu.activeSelf) {
				active_panels.Add(IAP_menu);
				IAP_menu.SetActive(false);
			}
			if (joystick_left.activeSelf) {
				active_panels.Add(joystick_left);
				joystick_left.SetActive(false);
			}
			if (joystick_right.activeSelf) {
				active_panels.Add(joystick_right);
				joystick_right.SetActive(false);
			}

			settings_menu.SetActive(true);

			// The controls are filled from live values; the growth slider uses (speed - 360) /
			// 900, so 810 gives 0.5.
			settings_menu_objects.quality_menu.selection = QualitySettings.names[QualitySettings.GetQualityLevel()];
			settings_menu_objects.volume_slider.sliderValue = AudioListener.volume;
			settings_menu_objects.field_growth_speed_slider.sliderValue = (field_growth_speed-360)/900;
			settings_menu_objects.controller_checkbox.isChecked = use_controller;
			settings_menu_objects.tilt_steer_checkbox.isChecked = tilt_steer_enabled;
			settings_menu_objects.autosave_checkbox.isChecked = autosave;

		}
	}
	
	/// <summary>
	/// A null message is ignored; anything else is shown as a short message.
	/// </summary>
	public void ShowMessage(string message_text) {
		if (message_text != null) {
			ShowMessage(message_text, false);
		}
	}
	
	/// <summary>
	/// A short message starts at 0 and hides after about 3 seconds, while a long one starts at -10
	/// and lasts about 13.
	/// </summary>
	public void ShowMessage(string message_text, bool long_message) {
		message_label.SetActive(true);
		message_label_script.text = message_text;
		if (!long_message) {
			message_timer = 0;
		}else{
			message_timer = -10; //Keeps a long message on screen longer
		}
	}

	/// <summary>
	/// Moves to the next vehicle in active_vehicles and wraps to index 0 after the last one. With
	/// three vehicles, index 2 goes to 0 and index 0 goes to 1; if the current vehicle is not in
	/// the list, index 0 is chosen.
	/// </summary>
	public void SwitchVehicle() //switches to the next vehicle
	{
		int current_index = 0;
		for(int i = 0; i < active_vehicles.Count; i++) {
			if (active_vehicles[i] == vehicle_driving) {
				if (i == active_vehicles.Count-1) {
					current_index = 0;
					break;
				} else {
					current_index = i+1;
					break;
				}
			}
		}

		// The left thumb lock and its timer are cleared so no locked state carries over to the
		// next vehicle.
		joystick_left_script.thumb_locked = false;
		joystick_left_script.thumb_lock_timer = 0;
		
		// The old vehicle is exited before the new one is entered, and current_VCS is switched
		// between the two calls.
		current_VCS.VehicleExit();
		vehicle_driving = active_vehicles[current_index];
		inside_vehicle = true;
		current_VCS = vehicle_driving.GetComponent<VehicleController>();
		current_VCS.VehicleEnter();
	}

	/// <summary>
	/// Lays vehicles and then implements in columns along z, starting at x -15, z -10. Vehicles
	/// step 8 and implements step 10, and whenever z reaches -110 or less the column moves 20 along
	/// -x. Vehicles fill z -10 to -106, so 13 fit per column.
	/// </summary>
	public void ResetVehiclePos() {
		float x_pos = -15;
		float z_pos = -10;
		foreach (GameObject v in active_vehicles) {
			if (z_pos <= -110) {
				x_pos = x_pos - 20;
				z_pos = -10;
			}
			v.transform.position = new Vector3(x_pos, 0.5f, z_pos);
			v.transform.rotation = Quaternion.Euler(0, 90, 0);
			z_pos = z_pos - 8;
		}
		foreach (GameObject v in active_implements) {
			// The loop ends at the first implement named hay_wagon, so implements after it in the
			// list keep their current positions.
			if((v.name).Equals("hay_wagon")) {
				break;
			}
			if (z_pos <= -110) {
				x_pos = x_pos - 20;
				z_pos = -10;
			}
			v.transform.position = new Vector3(x_pos, 0.5f, z_pos);
			// A JD348 also moves its attached wagon to a fixed offset beside it, which needs a
			// HaymakingControls component with an attached_wagon.
			if((v.name).Equals("JD348")) { //Special for setting the hay wagon properly
				Transform haywagon = v.GetComponent<HaymakingControls>().attached_wagon.transform;
				haywagon.position = v.transform.position + new Vector3(-2.933f, 0.0f, 0.9552f);
			}
			v.transform.rotation = Quaternion.Euler(0, 90, 0);
			z_pos = z_pos - 10;
		}
	}

	/// <summary>
	/// seed_type 1 is corn, 2 is wheat and 3 is soybeans. Each call drains 100 * deltaTime from
	/// that bin, for example 3.3 units at 0.033 s, and returns true while the bin held stock before
	/// the call, so the last call can leave it slightly below zero.
	/// </summary>
	public bool GBFillTrailer(int seed_type) {
		if (seed_type == 1 && grain_bin_corn_amount > 0) {
			grain_bin_corn_amount = grain_bin_corn_amount - (100*Time.deltaTime);
			
			// The unload sound plays if either spout is active.
			if (gb1_active || gb2_active) {
				if (!gb_unload.isPlaying) {
					gb_unload.Play();
				}
			}
			
			if (gb1_active && gb1_ps.isStopped) {
				gb1_ps.Play();
			}
			if (gb2_active && gb2_ps.isStopped) {
				gb2_ps.Play();
			}
			
			// Resetting to -1 stops Update from halting the effects for about the next second.
			gb_timer = -1;
			
			return true;
		}else if (seed_type == 2 && grain_bin_wheat_amount > 0) {
			grain_bin_wheat_amount = grain_bin_wheat_amount - (100*Time.deltaTime);
			
			if (gb1_active || gb2_active) {
				if (!gb_unload.isPlaying) {
					gb_unload.Play();
				}
			}
			
			if (gb1_active && gb1_ps.isStopped) {
				gb1_ps.Play();
			}
			if (gb2_active && gb2_ps.isStopped) {
				gb2_ps.Play();
			}
			
			gb_timer = -1;
			
			return true;
		}else if (seed_type == 3 && grain_bin_soybeans_amount > 0) {
			grain_bin_soybeans_amount = grain_bin_soybeans_amount - (100*Time.deltaTime);
			
			if (gb1_active || gb2_active) {
				if (!gb_unload.isPlaying) {
					gb_unload.Play();
				}
			}
			
			if (gb1_active && gb1_ps.isStopped) {
				gb1_ps.Play();
			}
			if (gb2_active && gb2_ps.isStopped) {
				gb2_ps.Play();
			}
			
			gb_timer = -1;
			
			return true;
		} else {
			gb1_ps.Stop();
			gb2_ps.Stop();
			gb_unload.Stop();
		}
		
		return false;
	}

	public void SaveGameOLD() {
	}

	/// <summary>
	/// Writes settings, money, player position and grain state to PlayerPrefs, then asks every
	/// vehicle, implement, hay wagon, the livestock and each field to save. Each of these saves is
	/// wrapped on its own, so one failure is logged and the rest still run.
	/// </summary>
	public void SaveGame() {
		Debug.Log("Saving Game");
		Debug.Log("Money: " + player_money.ToString());
		if (is_gp) {
			Debug.Log("Google Play");
		} else if (is_amazon) {
			Debug.Log("Amazon");
		} else if (is_ios) {
			Debug.Log("iOS");
		}

		// LoadGame reads the PlayerPrefs values only when this "new_game" key exists.
		PlayerPrefs.SetString("new_game", "false");
		PlayerPrefs.SetFloat("player_money", player_money);
		PlayerPrefs.SetFloat("volume", volume);
		PlayerPrefs.SetInt("quality_setting", quality_setting);
		PlayerPrefs.SetFloat("field_growth_speed", field_growth_speed);
		// Booleans are stored as "True" or "False" strings, which Convert.ToBoolean turns back
		// into values in LoadGame.
		PlayerPrefs.SetString("use_controller", use_controller.ToString());
		PlayerPrefs.SetString("controller_enabled", controller_enabled.ToString());
		PlayerPrefs.SetString("tilt_steer_enabled", tilt_steer_enabled.ToString());
		PlayerPrefs.SetString("autosave", autosave.ToString());

		try {
			// While driving, the player is moved to the vehicle's door first, so the saved
			// position is beside the vehicle; if that throws, the current position is saved.
			if (current_VCS!=null) {
				player.transform.position = current_VCS.GetDoorPos();
			}
		} catch {
		}
		PlayerPrefs.SetFloat("player_pos_x", player.transform.position.x);
		PlayerPrefs.SetFloat("player_pos_y", player.transform.position.y);
		PlayerPrefs.SetFloat("player_pos_z", player.transform.position.z);

		PlayerPrefs.SetFloat("GrainMarketCorn", corn_market);
		PlayerPrefs.SetFloat("GrainMarketWheat", wheat_market);
		PlayerPrefs.SetFloat("GrainMarketSoybeans", soybeans_market);
		
		PlayerPrefs.SetFloat("GrainBinCorn", grain_bin_corn_amount);
		PlayerPrefs.SetFloat("GrainBinWheat", grain_bin_wheat_amount);
		PlayerPrefs.SetFloat("GrainBinSoybeans", grain_bin_soybeans_amount);
		
		// PlayerPrefs are flushed before the component saves run.
		PlayerPrefs.Save();

		foreach (GameObject v in active_vehicles) {
			try {
				v.GetComponent<VehicleController>().Save();
			} catch {
				Debug.LogError("Error Saving: " + v.name);
				ShowMessage("Error Saving: " + v.name);
			}
		}
		
		foreach (GameObject i in active_implements) {
			try {
				i.GetComponent<ImplementController>().Save();
			} catch {
				Debug.LogError("Error Saving: " + i.name);
				ShowMessage("Error Saving: " + i.name);
			}
		}
		
		// Hay wagons are saved in their own loop because LoadGame keeps them out of
		// active_implements; a failure here is only logged.
		foreach (GameObject i in hay_wagons) { //Special save for hay wagons
			try {
				i.GetComponent<ImplementController>().Save();
			} catch {
				Debug.LogError("Haywagon Save Issue");
			}
		}
		
		try {
			lsc.GetComponent<SaveAnimals>().Save();
		} catch {
			Debug.LogError("Error Saving Animals!");
			ShowMessage("Error Saving Animals");
		}

		//Fields
		try {
			field1_controller_script.GetComponent<SaveField>().Save();
		} catch {
			Debug.LogError("Error Saving Field!");
		}
		try {
			field2_controller_script.GetComponent<SaveField>().Save();
		} catch {
			Debug.LogError("Error Saving Field!");
		}
		try {
			field3_controller_script.GetComponent<SaveField>().Save();
		} catch {
			Debug.LogError("Error Saving Field!");
		}
		try {
			field4_controller_script.GetComponent<SaveField>().Save();
		} catch {
			Debug.LogError("Error Saving Field!");
		}
		try {
			field5_controller_script.GetComponent<SaveField>().Save();
		} catch {
			Debug.LogError("Error Saving Field!");
		}

		Debug.Log("Game Saved Successfully!");
	}

	/// <summary>
	/// Loads in a fixed order: PlayerPrefs values, then vehicles and implements from vehicles.sav,
	/// then the five fields, then the animals. A fresh install skips it once through
	/// dont_load_game.
	/// </summary>
	public void LoadGame() {
		Debug.Log("Loading Game");
		Debug.Log("Current Version: " + current_version);
		if (is_gp) {
			Debug.Log("Google Play");
		} else if (is_amazon) {
			Debug.Log("Amazon");
		} else if (is_ios) {
			Debug.Log("iOS");
		}

		if(dont_load_game) {
			dont_load_game = false;
			return;
		}

		// PlayerPrefs values are read only after SaveGame has run at least once and written the
		// "new_game" key.
		if (PlayerPrefs.HasKey("new_game")) {
			player_money = PlayerPrefs.GetFloat("player_money");
			volume = PlayerPrefs.GetFloat("volume");
			quality_setting = PlayerPrefs.GetInt("quality_setting");
			// Saved growth speeds are clamped to 360..2000, matching the range the settings slider
			// covers.
			field_growth_speed = Mathf.Clamp(PlayerPrefs.GetFloat("field_growth_speed"), 360f, 2000f);
			use_controller = Convert.ToBoolean(PlayerPrefs.GetString("use_controller"));
			controller_enabled = Convert.ToBoolean(PlayerPrefs.GetString("controller_enabled"));
			tilt_steer_enabled = Convert.ToBoolean(PlayerPrefs.GetString("tilt_steer_enabled"));
			// A missing "autosave" key gives an empty string, which Convert.ToBoolean rejects; the
			// catch keeps the current value.
			try {
				autosave = Convert.ToBoolean(PlayerPrefs.GetString("autosave"));
			} catch {
				
			}
			player.transform.position = new Vector3(PlayerPrefs.GetFloat("player_pos_x"), PlayerPrefs.GetFloat("player_pos_y"), PlayerPrefs.GetFloat("player_pos_z"));

			// Normal speed is restored and the quality setting reapplied; quality 1 uses two
			// thirds of the size, so 1920 becomes 1280.
			Time.timeScale = 1;
			QualitySettings.SetQualityLevel(quality_setting, true);
			if (quality_setting == 0) {
				Screen.SetResolution((int)(screen_width/2f), (int)(screen_height/2f), true);
			} else if (quality_setting == 1) {
				Screen.SetResolution((int)(screen_width*0.6666667f), (int)(screen_height*0.6666667f), true);
			} else {
				Screen.SetResolution(screen_width, screen_height, true);
			}
			AudioListener.volume = volume;
			
			joystick_left_script.use_tilt = tilt_steer_enabled;

			// Saves without grain keys keep the defaults of 20000 stock and 1.0 multipliers.
			if (PlayerPrefs.HasKey("GrainMarketCorn")) {
				corn_market = PlayerPrefs.GetFloat("GrainMarketCorn");
				wheat_market = PlayerPrefs.GetFloat("GrainMarketWheat");
				soybeans_market = PlayerPrefs.GetFloat("GrainMarketSoybeans");
				
				grain_bin_corn_amount = PlayerPrefs.GetFloat("GrainBinCorn");
				grain_bin_wheat_amount = PlayerPrefs.GetFloat("GrainBinWheat");
				grain_bin_soybeans_amount = PlayerPrefs.GetFloat("GrainBinSoybeans");
			}
		}

		
		// Each INI section is one object: is_vehicle sections load "Vehicles/<category>/<name>",
		// is_implement sections load "Implements/<name>", and all other sections are skipped.
		if (File.Exists(Application.persistentDataPath + "/vehicles.sav")) {
			parser = new IniParser(Application.persistentDataPath + "/vehicles.sav");
			
			string[] sections = parser.GetSections();
			List<GameObject> tll = new List<GameObject>(); //Trailer Loading List
			
			foreach(string s in sections) {
				if (Convert.ToBoolean(parser.GetSetting(s, "is_vehicle")) || Convert.ToBoolean(parser.GetSetting(s, "is_implement"))) {
					if (Convert.ToBoolean(parser.GetSetting(s, "is_vehicle"))) {
						string name = parser.GetSetting(s, "name");
						string category = parser.GetSetting(s, "category");
						
						GameObject new_vehicle;
						new_vehicle = (GameObject)Instantiate(Resources.Load("Vehicles/" + category + "/" + name));
						new_vehicle.name = name;
						try {
							new_vehicle.GetComponent<VehicleController>().Load(s);
						} catch (Exception e) {
							Debug.LogException(e, this);
							Debug.LogError("Error loading: " + name);
						}

						// The vehicle is listed even when its Load throws, so it can still be
						// driven and saved.
						active_vehicles.Add(new_vehicle);
					} else if (Convert.ToBoolean(parser.GetSetting(s, "is_implement"))) {
						string name = parser.GetSetting(s, "name");
						
						GameObject new_vehicle;
						new_vehicle = (GameObject)Instantiate(Resources.Load("Implements/" + name));
						new_vehicle.name = name;
						// JD348 implements also go on a list for a second load pass after every
						// section is done.
						if (name.Equals("JD348")) {
							tll.Add(new_vehicle);
						}
						try {
							new_vehicle.GetComponent<ImplementController>().Load(s);
						} catch (Exception e) {
							Debug.LogException(e, this);
							Debug.LogError("Error loading: " + name);
						}
						// Hay wagons go to their own list, which keeps them out of ResetVehiclePos
						// and the implement save loop.
						if(name.Equals("hay_wagon")) {
							hay_wagons.Add(new_vehicle);
						} else {
							active_implements.Add(new_vehicle);
						}
					}
				}
			}
			// This parameterless Load runs only after every section has been instantiated, so all
			// other saved objects already exist.
			foreach (GameObject i in tll) {
				i.GetComponent<ImplementController>().Load();
			}
			tll.Clear();
			tll = null;
		}

		// Each field loads only if its save file exists; exceptions are logged and loading moves
		// on.
		if (File.Exists(Application.persistentDataPath + "/field_1.sav")) {
			try {
				field1_controller_script.GetComponent<SaveField>().Load();
			} catch (Exception e) {
				Debug.LogException(e, this);
			}
		}
		if (File.Exists(Application.persistentDataPath + "/field_2.sav")) {
			try {
				field2_controller_script.GetComponent<SaveField>().Load();
			} catch (Exception e) {
				Debug.LogException(e, this);
			}
		}
		if (File.Exists(Application.persistentDataPath + "/field_3.sav")) {
			try {
				field3_controller_script.GetComponent<SaveField>().Load();
			} catch (Exception e) {
				Debug.LogException(e, this);
			}
		}
		if (File.Exists(Application.persistentDataPath + "/field_4.sav")) {
			try {
				field4_controller_script.GetComponent<SaveField>().Load();
			} catch (Exception e) {
				Debug.LogException(e, this);
			}
		}
		if (File.Exists(Application.persistentDataPath + "/field_5.sav")) {
			try {
				field5_controller_script.GetComponent<SaveField>().Load();
			} catch (Exception e) {
				Debug.LogException(e, this);
			}
		}

		if (File.Exists(Application.persistentDataPath + "/animals.sav")) {
			try {
				lsc.GetComponent<SaveAnimals>().Load();
			} catch (Exception e) {
				Debug.LogException(e, this);
			}
		}

		Debug.Log("Game Loaded");
		Debug.Log("Player Money: " + player_money);
	}
	
	/// <summary>
	/// Migrates a legacy LevelSerializer save when "using_new_save" is missing and the player has
	/// legacy saves. It loads the first one, notes the names of tagged vehicles and implements,
	/// disables those objects and the hay wagons, re-buys each one through the dealership panel,
	/// lays them out, saves with SaveGame, clears the legacy saves and reloads the scene. It
	/// returns true only when a migration ran.
	/// </summary>
	public bool CheckConvertSave() {

		if (!PlayerPrefs.HasKey("using_new_save") && LevelSerializer.SavedGames[LevelSerializer.PlayerName].Count > 0) {
			Debug.Log("Converting Save System");
			converting_save_system = true;

			//Load Save
			Debug.Log("Loading Old Save");
			// Only the first legacy save in the player's list is loaded.
			LevelSerializer.LoadNow(LevelSerializer.SavedGames[LevelSerializer.PlayerName][0].Data, true, false);
			Debug.Log("Loaded Old Save");

			//Load Vehicles Into Dealership in same manner as Loadgame()
			List<string> vehicle_names = new List<string>();
			List<string> implement_names = new List<string>();
			DealershipPanel dealership_panel_script = dealership_panel.GetComponent<DealershipPanel>();

			//Get the original names and then remove the vehicles (these will be changed later)
			foreach(GameObject v in GameObject.FindGameObjectsWithTag("Vehicle")) {
				vehicle_names.Add(v.name);
				v.SetActive(false);
			}

			foreach(GameObject i in GameObject.FindGameObjectsWithTag("Implement")) {
				implement_names.Add(i.name);
				i.SetActive(false);
			}
			foreach(GameObject i in GameObject.FindGameObjectsWithTag("hay_wagon")) {
				i.SetActive(false);
			}

			active_vehicles.Clear();
			active_implements.Clear();
			
			foreach (string v in vehicle_names) {
				// Each name becomes a dealership action, for example "F250" becomes "f250_buy".
				dealership_panel_script.PerformAction(v.ToLower() + "_buy");
			}

			foreach (string i in implement_names) {
				dealership_panel_script.PerformAction(i.ToLower() + "_buy");
			}

			//Reposition the Vehicles, this is normally how LoadGame works, so should work again
			ResetVehiclePos();

			//Save Game
			SaveGame();
			
			// Clearing the legacy saves and setting "using_new_save" below both keep the migration
			// from running again.
			LevelSerializer.SavedGames.Clear();

			Debug.Log(LevelSerializer.SavedGames[LevelSerializer.PlayerName].Count);
			
			ShowMessage("Transferring Save System!");
			PlayerPrefs.SetString("using_new_save", "true");
			PlayerPrefs.Save();

			// The scene reloads after the flag is saved, so the next start takes the normal load
			// path.
			Application.LoadLevel(Application.loadedLevel);

			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs after a LevelSerializer restore: it clears driving state, rebuilds the tagged object
	/// lists and reapplies settings. maximumDeltaTime of 0.12 caps each frame's step at 0.12
	/// seconds.
	/// </summary>
	public void OnDeserialized() {
		Time.timeScale = 1.0f;
		Time.maximumDeltaTime = 0.12f;

		// The restored vehicle is exited before the references are cleared so it can leave its
		// driving state.
		if (inside_vehicle) {
			current_VCS.VehicleExit();
		}

		inside_vehicle = false;
		vehicle_nearby = null;
		vehicle_driving = null;
		implement_attached = null;
		attachable_trailer = null;

		current_VCS = null;

		button_attachimplement.SetActive(false);
		
		action_button_controller_script.HideActionButtons();

		active_vehicles.Clear();
		foreach(GameObject v in GameObject.FindGameObjectsWithTag("Vehicle")) {
			active_vehicles.Add(v);
		}
		active_implements.Clear();
		foreach(GameObject i in GameObject.FindGameObjectsWithTag("Implement")) {
			active_implements.Add(i);
		}

		print("desi");

		QualitySettings.SetQualityLevel(quality_setting, true);
		// Quality 0 leaves the resolution as it is here, and quality 1 divides both sides by 1.5.
		if (quality_setting == 0) {
		} else if (quality_setting == 1) {
			Screen.SetResolution((int)(screen_width/1.5f), (int)(screen_height/1.5f), true);
		} else {
			Screen.SetResolution(screen_width, screen_height, true);
		}
		AudioListener.volume = volume;

		// inside_vehicle is false at this point, so tilt now depends only on inside_sprayer.
		joystick_left_script.use_tilt = tilt_steer_enabled && (inside_vehicle || inside_sprayer);
	}

	private void onInitialised(UnibillState result) {
		Debug.Log("onInitialised:" + result);
	}
	
	/// <summary>
	/// Each known product id adds a fixed amount from 75000 to 800000; an unknown id adds nothing
	/// but is still saved and logged.
	/// </summary>
	private void onPurchased(PurchasableItem item) {
		// Called when a purchase completes.
		Debug.Log("IAPurchased: " + item.Id);

		if (item.Id.Equals("com.bowengames.farmingusa.75000")) {
			player_money += 75000f;
		} else if (item.Id.Equals("com.bowengames.farmingusa.200000")) {
			player_money += 200000f;
		} else if (item.Id.Equals("com.bowengames.farmingusa.350000")) {
			player_money += 350000f;
		} else if (item.Id.Equals("com.bowengames.farmingusa.500000")) {
			player_money += 500000f;
		} else if (item.Id.Equals("com.bowengames.farmingusa.800000")) {
			player_money += 800000f;
		}

		// Money is written to PlayerPrefs at once, so a purchase is kept even if no full SaveGame
		// follows.
		PlayerPrefs.SetFloat("player_money", player_money);
		PlayerPrefs.Save();

		// Failures while showing the message or updating the store label are ignored and do not
		// undo the purchase.
		try {
			ShowMessage("Purchase Sucessful, Saving...");
			if (IAP_menu_script!=null) {
				IAP_menu_script.money_label.text = "Current Game Money: $" + (player_money/1000f).ToString("n2") + "k";
			}
		} catch {
			//Do Nothing
		}

		Debug.Log("Purchase OK: " + item.Id);
    	Debug.Log (string.Format("{0} has now been purchased {1} times.", item.name, Unibiller.GetPurchaseCount(item)));
	}
	
	/// <summary>
	/// A null event is ignored; a user cancel and every other reason show different messages.
	/// </summary>
	private void onFailed (Unibill.PurchaseFailedEvent e) {
		// Called when a purchase fails.
		if (e!=null) {
			try {
				Debug.Log("Purchase failed: " + e.PurchasedItem.Id + "  REASON: " + e.Reason);
				if (e.Reason==Unibill.PurchaseFailureReason.UserCancelled) {
					ShowMessage("Purchase Cancelled!");
				} else {
					ShowMessage("Purchase Failed!");
				}
			}
			catch{
				Debug.Log("Purchase failed, weird error");
			}
		}
	}

	/// <summary>
	/// Returns before any request while the fusa2 panel is showing. Otherwise it picks one of five
	/// cases: 0 queries the first companion game, 1 queries the second, and 2 to 4 only show the
	/// fusa_2 button.
	/// </summary>
	IEnumerator GetGameRequestData() {
		if (fusa2_panel.activeSelf) {
			yield break;
		}

		string platform = string.Empty;
		if (is_gp) {
			platform = "GooglePlay";
		} else if (is_amazon) {
			platform = "Amazon";
		} else if (is_ios) {
			platform = "iOS";
		}

		// The integer form of Range excludes the upper bound, so the result is 0 to 4.
		int random = UnityEngine.Random.Range(0, 5);
		if (random == 0) {
			string url = game_request_url + "?request=PullingUSAReleased&platform=" + platform;
			WWW result = new WWW(url);
			yield return result;
			
			if (result.error != null) {
				print ("There was an error: " + result.error);
			}
			
			// The reply is split on '|'; the first field must match a fixed token, the second must
			// be "1", and the third, if longer than 5 characters, is kept as the game's URL.
			char[] delim = {'|'};
			string[] result_text = result.text.Split(delim);
			if (result_text[0].Equals("12345") && result_text[1].Equals("1") && result_text[2].Length > 5) {
				pullingusa_released = true;
				pullingusa_url = result_text[2];
				pulling_usa_button.SetActive(true);
			}
		} else if (random == 1) {
			string url = game_request_url + "?request=HuntingUSAReleased&platform=" + platform;
			WWW result = new WWW(url);
			yield return result;
			
			if (result.error != null) {
				print ("There was an error: " + result.error);
			}
			
			char[] delim = {'|'};
			string[] result_text = result.text.Split(delim);
			if (result_text[0].Equals("12345") && result_text[1].Equals("1") && result_text[2].Length > 5) {
				hunting_usa_released = true;
				huntingusa_url = result_text[2];
				hunting_usa_button.SetActive(true);
			}
		} else {
			fusa_2_button.SetActive(true);
		}
	}
}
