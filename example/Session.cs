// The start: builds the scene, runs frames and takes a player's commands (see README.md, "Start").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the built game one text command at a time, gathering everything it prints in output until
/// Command hands it back and clears it.
/// </summary>
public class Session {
	LevelController lcs;
	StringBuilder output = new StringBuilder();
	/// <summary>
	/// Watch keeps the last printed message and whether the label was shown on its previous call,
	/// so a message prints once per change or reappearance.
	/// </summary>
	string last_message = "";
	bool message_shown;
	/// <summary>
	/// Stick keeps whether the thumbstick is held and the thumb's x, which it tracks itself because
	/// with tilt on the joystick's own position.x stays 0.
	/// </summary>
	bool stick_pressed;
	float thumb_x;

	public LevelController LCS { get { return lcs; } }

	/// <summary>
	/// Engine and billing state are reset before the data path, prefabs and scene builder are set,
	/// and Started reads Scene.lcs, so the scene has to be loaded first.
	/// </summary>
	public Session (string dataDir) {
		EngineHost.Reset();
		Unibiller.Reset();
		EngineHost.SetPersistentDataPath(dataDir);
		Prefabs.RegisterAll();
		EngineHost.SetSceneBuilder(Scene.Build);
		EngineHost.LoadScene();
		Started();
	}

	// A scene was just built: point it at the server, let it start, then the Play step and the frame that shows it.
	void Started () {
		lcs = Scene.lcs;
		// A new scene has a fresh joystick, so the stick state starts released and centred.
		stick_pressed = false;
		thumb_x = 0;
		string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// Without a non-empty GAME_SERVER_URL both addresses stay as the scene set them.
		if (!string.IsNullOrEmpty(server)) {
			lcs.game_request_url = Rehost(lcs.game_request_url, new Uri(server));
			if (lcs.debug_logger != null) lcs.debug_logger.postURL = Rehost(lcs.debug_logger.postURL, new Uri(server));
		}
		// One frame runs before the save is converted or loaded, and Watch runs on both sides so
		// messages raised by either step are printed.
		EngineHost.Frame();
		Watch();
		if (!lcs.CheckConvertSave()) lcs.LoadGame();
		lcs.game_loaded = true;
		Watch();
		Frame();
	}

	// The game's own address with the server's scheme, host and port.
	static string Rehost (string url, Uri server) {
		// Only scheme, host and port change; path and query stay. A server URI without an explicit
		// port yields its scheme's default port, which AbsoluteUri then leaves out.
		UriBuilder b = new UriBuilder(url);
		b.Scheme = server.Scheme;
		b.Host = server.Host;
		b.Port = server.Port;
		return b.Uri.AbsoluteUri;
	}

	/// <summary>
	/// If the frame rebuilt the scene, Scene.lcs is a new controller and Started runs again for it,
	/// repeating while its own frames rebuild again; the object casts make this a plain reference
	/// test rather than Unity's overloaded ==.
	/// </summary>
	void Frame () {
		EngineHost.Frame();
		Watch();
		while ((object)Scene.lcs != (object)lcs) Started();
	}

	void Frames (int n) {
		for (int i = 0; i < n; i++) Frame();
	}

	// Prints the message label's text when it changes or shows again.
	void Watch () {
		// For example, the same text hidden and then shown again prints a second time, while a
		// changed text prints even if the label never hid.
		if (lcs == null || lcs.message_label_script == null) return;
		bool shown = lcs.message_label.activeInHierarchy;
		string text = lcs.message_label_script.text;
		if (shown && !string.IsNullOrEmpty(text) && (!message_shown || text != last_message)) {
			output.Append("message: " + text + "\n");
			last_message = text;
		}
		message_shown = shown;
	}

	public string Command (string line) {
		// Splitting on null splits on any whitespace; a blank line runs nothing but still returns
		// and clears whatever output is pending.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length > 0) Run(w);
		string s = output.ToString();
		output.Length = 0;
		return s;
	}

	void Run (string[] w) {
		string cmd = w[0];
		// arg is empty when only one word was given; stick, axis, hold, slide, toggle and choose
		// also read w[2] and need a third word.
		string arg = w.Length > 1 ? w[1] : "";
		if (cmd == "frames") {
			Frames(int.Parse(arg));
		} else if (cmd == "show") {
			output.Append(Show());
		} else if (cmd == "quit") {
			Quit();
		} else if (cmd == "stick") {
			Stick(Num(w[1]), Num(w[2]));
		} else if (cmd == "tilt") {
			EngineHost.acceleration = new Vector3(Num(arg), 0, 0);
			Frame();
		} else if (cmd == "axis") {
			EngineHost.SetAxis(arg, Num(w[2]));
			Frame();
		} else if (cmd == "key") {
			EngineHost.PressButton(arg);
			Frame();
		} else if (cmd == "gamepad") {
			// Any word but "on" leaves the game with no joystick names.
			EngineHost.joystickNames = arg == "on" ? new string[] { "Gamepad" } : new string[0];
			Frame();
		} else if (Array.IndexOf(new string[] { "press", "hold", "walk", "slide", "toggle", "choose" }, cmd) < 0) {
			output.Append("unknown command " + cmd + "\n");
		} else {
			// GameObject.Find sees only active objects, hence the message wording.
			GameObject go = GameObject.Find(arg);
			if (go == null) {
				output.Append("no active object " + arg + "\n");
			} else if (cmd == "press" || cmd == "hold") {
				// Release is followed by one more frame so the game handles it; hold keeps the
				// press down for w[2] frames.
				go.SendMessage("OnPress", true);
				Frames(cmd == "hold" ? int.Parse(w[2]) : 1);
				go.SendMessage("OnPress", false);
				Frame();
			} else if (cmd == "walk") {
				// The player stands 2 m along the object's right axis, never below y 1. Example:
				// barn at (-40, 0, 60) puts the player at (-38, 1, 60), 1 m from its marker at
				// (-39, 0, 60).
				Vector3 p = go.transform.position + go.transform.right * 2;
				lcs.player.transform.position = new Vector3(p.x, Mathf.Max(p.y, 1f), p.z);
				Frame();
			} else if (cmd == "slide") {
				// slide, toggle and choose set the value without running a frame.
				go.GetComponent<UISlider>().sliderValue = Num(w[2]);
			} else if (cmd == "toggle") {
				go.GetComponent<UIToggle>().isChecked = w[2] == "on";
			} else if (cmd == "choose") {
				// The remaining words are joined so a choice containing spaces can be given.
				go.GetComponent<UIPopupList>().selection = string.Join(" ", w, 2, w.Length - 2);
			}
		}
	}

	static float Num (string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// The left thumbstick: the thumb goes to (x, y) * radius, dragged from where it is now.
	void Stick (float x, float y) {
		GameObject js_go = lcs.joystick_left;
		Joystick_NGUI js = js_go.GetComponent<Joystick_NGUI>();
		// Releasing keeps thumb_x only while the joystick reports its thumb locked.
		if (x == 0 && y == 0) {
			js_go.SendMessage("OnPress", false);
			stick_pressed = false;
			if (!js.thumb_locked) thumb_x = 0;
		} else {
			if (!stick_pressed) js_go.SendMessage("OnPress", true);
			stick_pressed = true;
			float r = js.radius;
			// With tilt on, position.x stays 0, so the thumb's x is kept here.
			float cx = js.use_tilt ? thumb_x : js.position.x * r;
			// The drag is the step from the thumb's current spot to the target. Example: radius
			// 50, stick 1 1 from centre drags (50, 50); length 70.7 exceeds 50, so thumb_x becomes
			// 50 * 50 / 70.7, about 35.4, the x where the thumb stops on the rim.
			js_go.SendMessage("OnDrag", new Vector2(x * r - cx, y * r - js.position.y * r));
			float len = Mathf.Sqrt(x * r * x * r + y * r * y * r);
			thumb_x = len > r ? x * r * r / len : x * r;
		}
		Frame();
	}

	public void Quit () {
		// Quitting only writes PlayerPrefs to storage; the session itself keeps running.
		PlayerPrefs.Save();
	}

	public string Show () {
		StringBuilder s = new StringBuilder();
		// While driving, the vehicle's position and heading are reported instead of the player's.
		GameObject me = lcs.inside_vehicle ? lcs.vehicle_driving : lcs.player;
		Vector3 at = me.transform.position;
		s.Append(string.Format(CultureInfo.InvariantCulture, "at: {0} ({1:0.0}, {2:0.0}, {3:0.0}) heading {4:0}\n", me.name, at.x, at.y, at.z, me.transform.eulerAngles.y));
		// Every shown label, slider, check box and list with its value, and every object that takes a touch (OnPress).
		List<GameObject> buttons = new List<GameObject>();
		foreach (MonoBehaviour b in GameObject.FindObjectsOfType<MonoBehaviour>()) {
			if (b.gameObject.activeInHierarchy) {
				if (b is UILabel) s.Append("label " + b.name + ": " + ((UILabel)b).text + "\n");
				else if (b is UISlider) s.Append(string.Format(CultureInfo.InvariantCulture, "slider {0}: {1:0.00}\n", b.name, ((UISlider)b).sliderValue));
				else if (b is UIToggle) s.Append("toggle " + b.name + ": " + (((UIToggle)b).isChecked ? "on" : "off") + "\n");
				else if (b is UIPopupList) s.Append("choice " + b.name + ": " + ((UIPopupList)b).selection + "\n");
			}
			// Anything with an OnPress method, public or not, counts as a button; Names lists each
			// name once.
			if (b.GetType().GetMethod("OnPress", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) buttons.Add(b.gameObject);
		}
		s.Append("buttons: " + Names(buttons) + "\n");

		// Only active, non-null panels and buttons appear.
		s.Append("panels: " + Names(new List<GameObject> { lcs.settings_menu, lcs.vehicle_panel, lcs.special_actions_panel,
			lcs.dealership_panel, lcs.animal_panel, lcs.IAP_menu, lcs.start_panel, lcs.help_panel, lcs.grainmarket_panel,
			lcs.fusa2_panel, lcs.pulling_usa_button, lcs.hunting_usa_button, lcs.fusa_2_button, lcs.pulling_usa_popup_button }) + "\n");

		FieldController[] fields = { lcs.field1_controller_script, lcs.field2_controller_script, lcs.field3_controller_script,
			lcs.field4_controller_script, lcs.field5_controller_script };
		for (int i = 0; i < fields.Length; i++) s.Append("field" + (i + 1) + ": " + FieldCounts(fields[i]) + "\n");
		return s.ToString();
	}

	static string Names (List<GameObject> list) {
		List<string> names = new List<string>();
		foreach (GameObject go in list) {
			if (go != null && go.activeInHierarchy && !names.Contains(go.name)) names.Add(go.name);
		}
		return string.Join(", ", names.ToArray());
	}

	// Tilled: alphamap texels of bare tilled ground (layer 0 at 1; planting turns them to 0.3).
	// Per detail cell: planted = has a foliage type; growing = its growth timer runs;
	// ripe = corn 4, soybeans 9, wheat 15; harvested = 5, 10, 16; grass 17, mown 18, raked 19.
	public static string FieldCounts (FieldController f) {
		int tilled = 0, planted = 0, growing = 0, ripe = 0, harvested = 0;
		// A missing field or one without foliage data reports all zeros.
		if (f == null || f.foliage_type == null) return "tilled 0, planted 0, growing 0, ripe 0, harvested 0, grass 0, mown 0, raked 0";
		if (f.texture_map != null) {
			for (int z = 0; z < f.texture_map.GetLength(0); z++)
				for (int x = 0; x < f.texture_map.GetLength(1); x++)
					if (f.texture_map[z, x, 0] == 1) tilled++;
		}
		for (int z = 0; z < f.foliage_type.GetLength(0); z++) {
			for (int x = 0; x < f.foliage_type.GetLength(1); x++) {
				if (f.foliage_type[z, x] != 0) planted++;
				if (f.foliage_type[z, x] != 0 && f.growth_time[z, x] > 0) growing++;
				// A cell counts once for ripe or harvested however many crop layers are set.
				if (f.detail_map[4][z, x] == 1 || f.detail_map[9][z, x] == 1 || f.detail_map[15][z, x] == 1) ripe++;
				if (f.detail_map[5][z, x] == 1 || f.detail_map[10][z, x] == 1 || f.detail_map[16][z, x] == 1) harvested++;
			}
		}
		return "tilled " + tilled + ", planted " + planted + ", growing " + growing + ", ripe " + ripe + ", harvested " + harvested +
			", grass " + Count(f, 17) + ", mown " + Count(f, 18) + ", raked " + Count(f, 19);
	}

	static int Count (FieldController f, int layer) {
		int n = 0;
		// foreach walks every cell of the two-dimensional layer.
		foreach (int v in f.detail_map[layer]) if (v == 1) n++;
		return n;
	}
}
