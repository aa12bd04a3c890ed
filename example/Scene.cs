// The game's scene: what the engine's scene file would hold. This part: camera, LevelController, player, sky and sounds.
using UnityEngine;

public static partial class Scene {
	public static LevelController lcs;

	public static void Build () {
		GameObject cam = Kit.Obj("Main Camera", null, new Vector3(0, 3, -6));
		cam.tag = "MainCamera";
		Kit.Add<Camera>(cam).backgroundColor = Prefabs.sky;
		Kit.Add<EdgeDetectEffect>(cam);

		GameObject lc = Kit.Obj("LevelController", null, Vector3.zero);
		lc.tag = "LevelController";
		lcs = Kit.Add<LevelController>(lc);
		DebugLogger logger = Kit.Add<DebugLogger>(Kit.Obj("DebugLogger", lc.transform, Vector3.zero));
		logger.LCS = lcs;
		lcs.debug_logger = logger;

		GameObject player = Kit.Obj("player", null, new Vector3(0, 1, 0));
		player.tag = "Player";
		Kit.Box(player, Vector3.zero, new Vector3(0.6f, 1.8f, 0.6f), false);
		lcs.player = player;
		lcs.fps_controls = player;
		lcs.house_spawn = Kit.Obj("house_spawn", null, new Vector3(0, 1, 0));

		lcs.skybox_day = new Material("skybox_day");
		lcs.skybox_night = new Material("skybox_night");
		Light sun = Kit.Add<Light>(Kit.Obj("Sunlight", null, new Vector3(0, 50, 0)));
		sun.intensity = 0.5f;
		lcs.sunlight = sun;
		GameObject rain = Kit.Obj("rain_system", null, new Vector3(0, 5, 10));
		Kit.Add<ParticleSystem>(rain);
		lcs.rain_system = rain.transform;
		lcs.ambient = Kit.Add<AudioSource>(Kit.Obj("ambient", null, Vector3.zero));
		lcs.terrain_trees = Kit.Obj("terrain_trees", null, Vector3.zero);

		// Grain bins gb1 (20, 0, 80) and gb2 (30, 0, 80): their unloading spouts and sound
		lcs.gb1_ps = Kit.Add<ParticleSystem>(Kit.Obj("gb1_ps", null, new Vector3(20, 4, 80)));
		lcs.gb2_ps = Kit.Add<ParticleSystem>(Kit.Obj("gb2_ps", null, new Vector3(30, 4, 80)));
		lcs.gb_unload = Kit.Add<AudioSource>(Kit.Obj("gb_unload", null, new Vector3(25, 0, 80)));

		// Stars the player steps onto: the grain market (elevator at (0, 0, 80)) and the companion-game notice.
		// Each is 1 m to +x of its stand, so `walk grain_market` (2 m beside it) puts the player 1 m from the star.
		lcs.grain_market_star = Kit.Obj("grain_market_star", Kit.Obj("grain_market", null, new Vector3(0, 0, 72)).transform, new Vector3(1, 1, 0)).transform;
		lcs.pulling_star = Kit.Obj("pulling_star", Kit.Obj("pulling_stand", null, new Vector3(12, 0, 20)).transform, new Vector3(1, 1, 0));

		BuildUI();
		BuildWorld();
	}
}
