// The game's scene, UI part: HUD, panels, menus and every touch button, wired into the LevelController.
using UnityEngine;
using System.Collections.Generic;

public static partial class Scene {
	// Vehicle and implement buttons in the action button table; the "ActionButton" toggle shows the ones a machine lists.
	static string[] table_actions = {
		"VehicleExit", "SwitchVehicle", "FillFuel", "FillSprayer", "DetachImplement", "HeaderOn", "HeaderOff",
		"SprayerOn", "SprayerOff", "MowerOn", "MowerOff", "RakeOn", "RakeOff", "BalerOn", "BalerOff", "FoldWings", "UnfoldWings", "FoldRamp", "UnfoldRamp",
		"FoldAuger", "UnfoldAuger", "FoldFeeder", "UnfoldFeeder", "RaiseImplement", "LowerImplement"
	};

	/// <summary>
	/// Builds every UI object under a single unparented "UI Root" and keeps the ones other code
	/// needs in lcs fields. The order of steps matters. The action table is parented to the vehicle
	/// panel, so the panel must exist first. The three Find calls need the table's buttons already
	/// made. The help submit button reads lcs.debug_logger.gameObject, so that field must be set
	/// before this runs.
	/// </summary>
	public static void BuildUI () {
		Transform ui = Kit.Obj("UI Root", null, Vector3.zero).transform;
		// Only the root gets the UI layer. Objects made below it with Kit.Obj keep the default
		// layer, because parenting does not change a layer.
		ui.gameObject.layer = LayerMask.NameToLayer("UI");

		lcs.joystick_left = Kit.Obj("JoystickLeft", ui, Vector3.zero);
		lcs.joystick_left_script = Kit.Add<Joystick_NGUI>(lcs.joystick_left);
		lcs.joystick_right = Kit.Obj("JoystickRight", ui, Vector3.zero);
		lcs.joystick_right_script = Kit.Add<Joystick_NGUI>(lcs.joystick_right);

		lcs.label_money = Label("LabelMoney", ui).gameObject;
		lcs.message_label = Label("MessageLabel", ui).gameObject;
		// The message label starts hidden. The money and FPS labels stay visible from the start.
		lcs.message_label.SetActive(false);
		Kit.Add<FPS>(Label("FPSLabel", ui).gameObject);

		lcs.button_menu = Button("Menu", ui, true);
		lcs.button_go_home = Button("GoHome", ui, true);
		// Shown by VehicleDoor near a vehicle; its child is the enter button the player touches.
		lcs.button_vehicle_enter = Button("VehicleEnter", ui, false);
		// The enter button is a child of VehicleEnter, which starts inactive, so it is hidden and
		// shown together with its parent.
		Kit.Add<EnterVehicleButton>(Kit.Obj("EnterVehicleButton", lcs.button_vehicle_enter.transform, Vector3.zero));

		// The driving HUD: shown by VehicleController.VehicleEnter, hidden on exit.
		Transform vp = Panel("VehiclePanel", ui, false).transform;
		lcs.vehicle_panel = vp.gameObject;
		lcs.label_speed = Label("LabelSpeed", vp).gameObject;
		lcs.label_gear = Label("LabelGear", vp).gameObject;
		lcs.label_gas = Label("LabelGas", vp).gameObject;
		lcs.label_storage = Label("LabelStorage", vp).gameObject;
		lcs.button_shift_up = Kit.Obj("ShiftUpButton", vp, Vector3.zero);
		Kit.Add<ShiftUpButton>(lcs.button_shift_up);
		lcs.button_shift_down = Kit.Obj("ShiftDownButton", vp, Vector3.zero);
		Kit.Add<ShiftDownButton>(lcs.button_shift_down);
		Kit.Add<CameraButton>(Kit.Obj("CameraButton", vp, Vector3.zero));
		// Active inside an inactive panel, so it appears only when VehiclePanel is shown.
		Button("ActionButton", vp, true);

		// The controller sits on the UI root while its tables sit inside panels. Hiding a panel
		// hides its table, but the controller object stays active.
		GameObject abc = Kit.Obj("ActionButtonController", ui, Vector3.zero);
		ActionButtonController ab = Kit.Add<ActionButtonController>(abc);
		lcs.action_button_controller = abc;
		lcs.action_button_controller_script = ab;
		ab.action_button_table = Kit.Obj("ActionButtonTable", vp, Vector3.zero);
		ab.action_button_table_script = Kit.Add<UITable>(ab.action_button_table);
		ab.action_button_table_anchor_script = Kit.Add<UIAnchor>(ab.action_button_table);
		List<GameObject> vehicle_buttons = new List<GameObject>();
		// Adds one inactive button for each table_actions entry, in that order, giving 25 buttons.
		// Each object is named after its action, and the Find calls below depend on those names.
		foreach (string action in table_actions) {
			vehicle_buttons.Add(Button(action, ab.action_button_table.transform, false));
		}
		lcs.vehicle_buttons = vehicle_buttons.ToArray();
		Transform at = ab.action_button_table.transform;
		// Transform.Find searches direct children by name. If VehicleExit, FillFuel or FillSprayer
		// were dropped from table_actions, Find would return null and reading .gameObject would
		// throw.
		lcs.button_vehicle_exit = at.Find("VehicleExit").gameObject;
		lcs.button_fill_fuel = at.Find("FillFuel").gameObject;
		lcs.button_fill_sprayer = at.Find("FillSprayer").gameObject;

		// Special actions: the world's triggers and the machines show these one by one.
		GameObject sp_panel = Panel("SpecialActionsPanel", ui, true);
		lcs.special_actions_panel = sp_panel;
		ab.special_action_table = Kit.Obj("SpecialActionTable", sp_panel.transform, Vector3.zero);
		ab.special_action_table_script = Kit.Add<UITable>(ab.special_action_table);
		ab.special_action_button_table_anchor_script = Kit.Add<UIAnchor>(ab.special_action_table);
		Transform st = ab.special_action_table.transform;
		// Every special action button starts inactive, so the panel shows nothing until something
		// activates a button.
		lcs.button_attachimplement = Button("AttachImplement", st, false);
		lcs.button_attachtotrailer = Button("AttachToTrailer", st, false);
		lcs.button_detachfromtrailer = Button("DetachFromTrailer", st, false);
		lcs.button_attach_header_to_trailer = Button("AttachHeaderToTrailer", st, false);
		lcs.button_fill_corn = Button("FillSeederCorn", st, false);
		lcs.button_fill_soybeans = Button("FillSeederSoybeans", st, false);
		lcs.button_fill_wheat = Button("FillSeederWheat", st, false);
		lcs.button_fill_grass = Button("FillSeederGrass", st, false);
		lcs.button_gb_corn = Button("FillTrailerCorn", st, false);
		lcs.button_gb_soybeans = Button("FillTrailerSoybeans", st, false);
		lcs.button_gb_wheat = Button("FillTrailerWheat", st, false);
		lcs.button_unload_grain = Button("UnloadGrain", st, false);
		lcs.button_load_cows = Button("LoadCow", st, false);
		lcs.button_load_sheep = Button("LoadSheep", st, false);
		lcs.button_load_pigs = Button("LoadPig", st, false);
		lcs.button_unloadanimals = Button("UnloadAnimals", st, false);
		lcs.button_buy_cows = Button("BuyCow", st, false);
		lcs.button_buy_sheep = Button("BuySheep", st, false);
		lcs.button_buy_pigs = Button("BuyPig", st, false);
		lcs.button_sellanimals = Button("SellAnimals", st, false);
		lcs.button_sell_hay = Button("SellHay", st, false);
		lcs.button_unload_hay = Button("UnloadHay", st, false);
		// SellMachinery and BuyField are made with Panel rather than Button, so they carry no
		// ActionButton component and fire no action by themselves.
		lcs.button_sellmachinery = Panel("SellMachinery", st, false);
		// The buy-field prompt: FieldPurchase writes the price on BuyFieldButton/Label.
		lcs.button_buyfield = Panel("BuyField", st, false);
		// The label sits two levels down, BuyField, then BuyFieldButton, then Label, so it is
		// hidden whenever BuyField is.
		Label("Label", Kit.Obj("BuyFieldButton", lcs.button_buyfield.transform, Vector3.zero).transform);

		lcs.animal_panel = Panel("AnimalPanel", ui, false);

		// Settings menu: the Menu button opens it, OK applies, cancel closes.
		Transform sm = Panel("SettingsMenu", ui, false).transform;
		lcs.settings_menu = sm.gameObject;
		// OK and Cancel both carry ApplySettings, but only OK gets the menu's controls and is kept
		// in settings_menu_objects. Cancel differs only by is_cancel.
		ApplySettings ok = Kit.Add<ApplySettings>(Kit.Obj("SettingsOK", sm, Vector3.zero));
		ok.quality_menu = Kit.Add<UIPopupList>(Kit.Obj("QualityMenu", sm, Vector3.zero));
		ok.volume_slider = Kit.Add<UISlider>(Kit.Obj("VolumeSlider", sm, Vector3.zero));
		ok.field_growth_speed_slider = Kit.Add<UISlider>(Kit.Obj("GrowthSpeedSlider", sm, Vector3.zero));
		ok.vehicle_view_distance_slider = Kit.Add<UISlider>(Kit.Obj("ViewDistanceSlider", sm, Vector3.zero));
		ok.controller_checkbox = Kit.Add<UIToggle>(Kit.Obj("ControllerCheckbox", sm, Vector3.zero));
		ok.tilt_steer_checkbox = Kit.Add<UIToggle>(Kit.Obj("TiltSteerCheckbox", sm, Vector3.zero));
		ok.autosave_checkbox = Kit.Add<UIToggle>(Kit.Obj("AutosaveCheckbox", sm, Vector3.zero));
		lcs.settings_menu_objects = ok;
		ApplySettings cancel = Kit.Add<ApplySettings>(Kit.Obj("SettingsCancel", sm, Vector3.zero));
		// Cancel gets none of the controls that OK was given.
		cancel.is_cancel = true;

		lcs.IAP_menu = Panel("IAPMenu", ui, false);
		lcs.IAP_menu_script = Kit.Add<IAP>(lcs.IAP_menu);
		lcs.IAP_menu_script.money_label = Label("MoneyLabel", lcs.IAP_menu.transform);
		// The close button sits inside the menu it hides, so it is only reachable while that menu
		// is open.
		Activate("CloseIAP", lcs.IAP_menu.transform, lcs.IAP_menu, false);

		lcs.start_panel = Panel("StartPanel", ui, false);
		// Help: opened from the HUD; its submit button sends the error report (DebugLogger.SubmitLog).
		lcs.help_panel = Panel("HelpPanel", ui, false);
		// Help hangs off the UI root rather than a panel, so it stays reachable while HelpPanel is
		// hidden. Its state true opens the panel, and CloseHelp's state false hides it.
		Activate("Help", ui, lcs.help_panel, true);
		Activate("CloseHelp", lcs.help_panel.transform, lcs.help_panel, false);
		UIButtonMessage submit = Kit.Add<UIButtonMessage>(Kit.Obj("SubmitReport", lcs.help_panel.transform, Vector3.zero));
		submit.target = lcs.debug_logger.gameObject;
		submit.functionName = "SubmitLog";

		Transform gm = Panel("GrainMarketPanel", ui, false).transform;
		lcs.grainmarket_panel = gm.gameObject;
		lcs.grainmarket_corn = Label("GrainMarketCorn", gm);
		lcs.grainmarket_wheat = Label("GrainMarketWheat", gm);
		lcs.grainmarket_soybeans = Label("GrainMarketSoybeans", gm);

		// Companion-game notices: shown from the game server's answer, the popup near pulling_star.
		lcs.fusa2_panel = Panel("sequel_panel", ui, false);
		// Only the sequel panel gets a close button. The four buttons below are plain inactive
		// objects with no component added.
		Activate("CloseSequel", lcs.fusa2_panel.transform, lcs.fusa2_panel, false);
		lcs.fusa_2_button = Panel("sequel_button", ui, false);
		lcs.pulling_usa_button = Panel("pulling_button", ui, false);
		lcs.hunting_usa_button = Panel("hunting_button", ui, false);
		lcs.pulling_usa_popup_button = Panel("pulling_popup_button", ui, false);
	}

	/// <summary>
	/// The base of Button. Unity hides an inactive object's children whatever their own active
	/// flags are, so an object made active inside an inactive panel still stays hidden.
	/// </summary>
	static GameObject Panel (string name, Transform parent, bool active) {
		GameObject go = Kit.Obj(name, parent, Vector3.zero);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The object's name and its ActionButton.action are the same string, so a button can be found
	/// by the action it fires.
	/// </summary>
	static GameObject Button (string action, Transform parent, bool active) {
		GameObject go = Panel(action, parent, active);
		Kit.Add<ActionButton>(go).action = action;
		return go;
	}

	/// <summary>
	/// Adds a button that sets target's active state to state when used: true shows the target and
	/// false hides it.
	/// </summary>
	static void Activate (string name, Transform parent, GameObject target, bool state) {
		UIButtonActivate b = Kit.Add<UIButtonActivate>(Kit.Obj(name, parent, Vector3.zero));
		b.target = target;
		b.state = state;
	}

	/// <summary>
	/// Returns the UILabel component rather than its object, so callers add .gameObject when they
	/// need the object.
	/// </summary>
	static UILabel Label (string name, Transform parent) {
		return Kit.Add<UILabel>(Kit.Obj(name, parent, Vector3.zero));
	}
}
