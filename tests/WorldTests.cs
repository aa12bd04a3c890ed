// Settings menu, weather and messages, frame-rate label, plant-object field, facing plants, billboard, edge effect.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class WorldTests {
	// Menu pauses and opens the menu; OK applies every setting, cancel none.
	[Fact]
	public void SettingsMenu_OkAppliesCancelKeeps () {
		Session s = Play.NewGame();
		LevelController l = s.LCS;
		Play.Run(s, "press Menu");
		Assert.True(Play.Shown(s, "panels", "SettingsMenu"));
		Assert.False(Play.Shown(s, "panels", "SpecialActionsPanel"));
		Assert.Equal(0f, Time.deltaTime);	// the frame after the touch ran paused
		Play.Run(s, "choose QualityMenu Fast", "slide VolumeSlider 0.3", "slide GrowthSpeedSlider 0.5",
			"toggle ControllerCheckbox on", "toggle TiltSteerCheckbox off", "toggle AutosaveCheckbox on", "press SettingsOK");
		Assert.False(Play.Shown(s, "panels", "SettingsMenu"));
		Assert.True(Play.Shown(s, "panels", "SpecialActionsPanel"));
		Assert.True(Time.deltaTime > 0);
		Assert.Equal(1, l.quality_setting);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.Equal(0.3f, l.volume);
		Assert.InRange(l.field_growth_speed, 809.9f, 810.1f);
		Assert.True(l.use_controller);
		Assert.False(l.tilt_steer_enabled);
		Assert.True(l.autosave);
		Assert.False(Play.Screen(s).ContainsKey("slider GrowthSpeedSlider"));

		// Reopened, the menu shows the applied values. While it is open no game time passes: the autosave due in 1 s does not fire.
		Play.Run(s, "press Menu");
		Assert.Equal("0.50", Play.Screen(s)["slider GrowthSpeedSlider"]);
		Assert.Equal("on", Play.Screen(s)["toggle AutosaveCheckbox"]);
		l.autosave_timer = 5 * 60 - 1;
		Assert.DoesNotContain("AutoSaved", Play.Run(s, "frames 300"));
		Play.Run(s, "slide VolumeSlider 0.9", "toggle AutosaveCheckbox off", "press SettingsCancel");
		Assert.False(Play.Shown(s, "panels", "SettingsMenu"));
		Assert.Equal(0.3f, l.volume);
		Assert.True(l.autosave);
		Play.Run(s, "press Menu");
		Assert.Equal("0.30", Play.Screen(s)["slider VolumeSlider"]);
		Assert.Equal("on", Play.Screen(s)["toggle AutosaveCheckbox"]);
	}

	// Rain and day/night flip on their timers; ambient plays; a message hides after 3 s.
	[Fact]
	public void Weather_RainSkyAmbientAndMessages () {
		Session s = Play.NewGame();
		LevelController l = s.LCS;
		bool rain = l.rain, day = l.is_day;
		// 600 s and 30 minutes are 18000 and 54000 frames: start both timers 5 s before their end instead.
		l.rain_timer = 595;
		l.skybox_timer = 30 * 60 - 5;
		Play.Run(s, "frames 200");
		Assert.NotEqual(rain, l.rain);
		Assert.Equal(l.rain, l.rain_system.GetComponent<ParticleSystem>().enableEmission);
		if (l.rain) Assert.Same(Camera.main.transform, l.rain_system.parent);
		Assert.NotEqual(day, l.is_day);
		Assert.Same(l.is_day ? l.skybox_day : l.skybox_night, RenderSettings.skybox);
		Assert.Equal(l.is_day ? 0.5f : 0.2f, l.sunlight.intensity);
		Assert.True(l.ambient.isPlaying);
		Assert.Equal(0.8f, l.ambient.volume);

		Assert.Contains("Coming Soon!", Play.Run(s, "walk pulling_stand", "walk house_spawn"));
		float t0 = Time.time;
		while (l.message_label.activeSelf && Time.time - t0 < 5) s.Command("frames 1");
		Assert.False(l.message_label.activeSelf);
		Assert.InRange(Time.time - t0, 2.9f, 3.3f);
	}

	// With frames of ~10 ms wall clock the label reads "N FPS @ (screen height)", refreshed every 0.5 s.
	[Fact]
	public void FpsLabel_RateAndHeightEveryHalfSecond () {
		Session s = Play.NewGame();
		UILabel label = GameObject.Find("FPSLabel").GetComponent<UILabel>();
		int updates = 0;
		string text = "";
		Stopwatch w = Stopwatch.StartNew();
		while (w.ElapsedMilliseconds < 1600) {
			label.text = "";
			s.Command("frames 1");
			if (label.text != "") {
				updates++;
				text = Play.Screen(s)["label FPSLabel"];
			}
			Thread.Sleep(10);
		}
		Assert.InRange(updates, 2, 4);
		Match m = Regex.Match(text, @"^(\d+)FPS @ \(720\)$");
		Assert.True(m.Success, text);
		Assert.InRange(int.Parse(m.Groups[1].Value), 5, 110);

		// Just refreshed, then a pause of over a second: the next frames count all of it and refresh the label.
		label.text = "";
		for (int i = 0; i < 100 && label.text == ""; i++) {
			s.Command("frames 1");
			Thread.Sleep(10);
		}
		label.text = "";
		Thread.Sleep(1100);
		s.Command("frames 2");
		Assert.NotEqual("", label.text);
	}

	static Field PlantField () {
		return GameObject.Find("plant_field").GetComponent<Field>();
	}

	// The plant-object field: soybeans planted, sprayed, a stage after 150 s, harvested with the stage-6 look, removed.
	[Fact]
	public void PlantField_PlantSprayGrowHarvestRemove () {
		Session s = Play.NewGame();
		Field f = PlantField();
		GameObject plant = GameObject.Find("plant_0_0");
		Field.Foliage_Object fo = f.field_foliage_list[0];
		Assert.Same(f.soil_field_rough, fo.mats[2]);
		Assert.Equal(3, f.FoliageAction(plant, "plant", 3, 0));
		Assert.Equal(1, fo.foliage_growth_stage);
		Assert.Same(f.soil_field_fine, fo.mats[2]);
		Assert.Equal(3, f.FoliageAction(plant, "spray", 0, 0));
		Assert.Same(f.soil_field_fine_sprayed, plant.renderer.sharedMaterials[2]);

		// 150 s are 4500 frames: start the stage 10 s before its end; it must take those 10 ticks of a second.
		fo.foliage_stage_time = 140;
		float t0 = Time.time;
		while (fo.foliage_growth_stage == 1 && Time.time - t0 < 20) s.Command("frames 1");
		Assert.Equal(2, fo.foliage_growth_stage);
		Assert.InRange(Time.time - t0, 9.5f, 11.5f);
		Assert.Same(f.foliage_growth_stage_1_material_alpha_blend_soybeans, plant.renderer.sharedMaterials[1]);
		Assert.False(f.section_render[0].enabled);	// mixed section: each plant draws its own soil
		Assert.True(f.section_render[1].enabled);	// bare section: one rough soil
		Assert.Same(f.soil_field_rough, f.section_render[1].material);

		f.SetFoliageGrowthStage(0, 6);	// ripe: the four stages left are 600 s more of the same growth
		Assert.Equal(13, f.FoliageAction(plant, "harvest", 3, 3));
		Assert.Equal(7, fo.foliage_growth_stage);
		Assert.Same(f.invisible, plant.renderer.sharedMaterials[1]);
		Assert.Same(f.foliage_growth_stage_6_material_alpha_blend_soybeans, plant.renderer.sharedMaterials[3]);

		Assert.Equal(0, f.FoliageAction(plant, "remove", 0, 0));
		Assert.Equal(0, fo.foliage_type);
		Assert.False(fo.sprayed);
		Assert.Same(f.soil_field_rough, plant.renderer.sharedMaterials[2]);
		Assert.Same(f.invisible, plant.renderer.sharedMaterials[3]);
	}

	// The plant-object field's refusals: planted soil keeps its crop, spraying once and only while growing, harvest only ripe and unmixed.
	[Fact]
	public void PlantField_Refusals () {
		Session s = Play.NewGame();
		Field f = PlantField();
		GameObject plant = GameObject.Find("plant_0_1");
		Field.Foliage_Object fo = f.field_foliage_list[1];
		Assert.Equal(-1, f.FoliageAction(GameObject.Find("player"), "plant", 1, 0));
		f.FoliageAction(plant, "plant", 1, 0);
		Assert.Equal(-1, f.FoliageAction(plant, "plant", 2, 0));
		Assert.Equal(1, fo.foliage_type);
		Assert.Equal(-1, f.FoliageAction(plant, "harvest", 1, 0));
		f.FoliageAction(plant, "spray", 0, 0);
		Assert.Equal(-1, f.FoliageAction(plant, "spray", 0, 0));
		f.SetFoliageGrowthStage(1, 6);
		Assert.Equal(-1, f.FoliageAction(plant, "harvest", 1, 2));	// a combine holding wheat
		Assert.Contains("message: Can't Mix Grain Types", Play.Run(s, "frames 1"));
		Assert.Equal(-1, f.FoliageAction(plant, "harvest", 2, 0));	// a header for wheat and soybeans
		Assert.Equal(6, fo.foliage_growth_stage);
		Assert.Equal(11, f.FoliageAction(plant, "harvest", 1, 0));
	}

	// Plants shown turn to face the camera after a second; those of a bare section (not drawn) stay.
	[Fact]
	public void PlantsFaceTheCameraWhileVisible () {
		Session s = Play.NewGame();
		PlantField().FoliageAction(GameObject.Find("plant_0_0"), "plant", 1, 0);
		Transform shown = GameObject.Find("plant_0_9").transform;
		Transform hidden = GameObject.Find("plant_1_9").transform;
		// Seen since the first frame, it turns on the first frame past one second of play.
		float before = Time.time;
		while (Quaternion.Angle(Quaternion.identity, shown.rotation) < 0.01f && Time.time < 3) {
			before = Time.time;
			s.Command("frames 1");
		}
		Assert.True(before <= 1 && Time.time > 1);
		Play.Run(s, "frames 30");
		Vector3 to = Camera.main.transform.position - shown.position;
		to.y = 0;
		Assert.True(Vector3.Dot(shown.forward, to.normalized) > 0.999f);
		Assert.False(hidden.renderer.isVisible);
		Assert.True(Quaternion.Angle(Quaternion.identity, hidden.rotation) < 0.01f);
	}

	// Started from a folder holding the game project's tree folder, the billboard tool saves tree.png there.
	[Fact]
	public void TreeBillboard_SavesPng () {
		string dir = Play.NewDir();
		string trees = Path.Combine(dir, "Assets/Imports/Models/Scenery/Trees");
		Directory.CreateDirectory(trees);
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(dir);
		try {
			Session s = new Session(dir);
			Play.Run(s, "frames 1");
		} finally {
			Directory.SetCurrentDirectory(cwd);
		}
		Assert.True(Camera.main.orthographic);
		Assert.InRange(Camera.main.orthographicSize, 4.03f, 4.05f);
		// The tree stands at (-20, 0, 20); the camera frames its copy at the origin (8 high, 4 deep) from z -6.
		Assert.Equal(new Vector3(0, 4, -6), Camera.main.transform.position);
		Assert.InRange(Camera.main.farClipPlane, 17.9f, 18.1f);
		byte[] png = File.ReadAllBytes(Path.Combine(trees, "tree.png"));
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png[0..4]);
		Assert.Equal(new byte[] { 0, 0, 2, 0, 0, 0, 2, 0 }, png[16..24]);	// 512 x 512
		// The sky blue background (not a whole number of 8-bit steps) is saved transparent: the first pixel's alpha.
		int idat = png.AsSpan().IndexOf("IDAT"u8);
		int length = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(idat - 4));
		using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(new MemoryStream(png, idat + 4, length), System.IO.Compression.CompressionMode.Decompress)) {
			byte[] row = new byte[5];
			z.ReadExactly(row);
			Assert.Equal(0, row[4]);
		}
	}

	// The main camera's edge effect hands the shader the square of its threshold every frame.
	[Fact]
	public void EdgeDetect_SquaredThresholdEachFrame () {
		Session s = Play.NewGame();
		EdgeDetectEffect e = Camera.main.GetComponent<EdgeDetectEffect>();
		Material m = (Material)typeof(ImageEffectBase).GetProperty("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e);
		Play.Run(s, "frames 1");
		Assert.InRange(m.GetFloat("_Treshold"), 0.0399f, 0.0401f);
		e.threshold = 0.5f;
		Play.Run(s, "frames 1");
		Assert.InRange(m.GetFloat("_Treshold"), 0.2499f, 0.2501f);
	}
}
