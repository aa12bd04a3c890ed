// The game's two web requests answered by the game-server stand-in on a free loopback port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServerTests : IDisposable {
	// With this seed LevelController.Start's Range(0, 5) draws 0: the first companion game's release request.
	const int PullingSeed = 14;
	const string PullingAddress = "http://127.0.0.1/companion/pulling";
	GameServer server;
	string data_file;
	string log_folder;

	public ServerTests () {
		string dir = Play.NewDir();
		data_file = Path.Combine(dir, "releases.txt");
		log_folder = Path.Combine(dir, "logs");
		Released("1");
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = GameServer.Start(port, data_file, log_folder);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
	}

	public void Dispose () {
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", NoOutsideServer.Url);
		UnityEngine.Random.seed = Environment.TickCount;
		server.Stop();
	}

	void Released (string flag) {
		File.WriteAllText(data_file, "# released|address\n" + flag + "|" + PullingAddress + "\n");
	}

	// Runs frames (about 1 ms each) with short sleeps until done() holds or about 5 s have passed.
	static void FramesUntil (Session s, Func<bool> done) {
		for (int i = 0; i < 500 && !done(); i++) {
			s.Command("frames 1");
			Thread.Sleep(10);
		}
	}

	static Session DrawnStart () {
		UnityEngine.Random.seed = PullingSeed;
		return Play.NewGame();
	}

	[Fact]
	public void ReleasedGameButtonFromServerAnswer () {
		Session s = DrawnStart();
		FramesUntil(s, () => Play.Screen(s)["panels"].Contains("pulling_button"));
		Assert.Contains("pulling_button", Play.Screen(s)["panels"]);
		Assert.Equal(PullingAddress, s.LCS.pullingusa_url);

		string printed = Play.Run(s, "walk pulling_stand", "frames 2");
		Assert.Contains("pulling_popup_button", Play.Screen(s)["panels"]);
		Assert.DoesNotContain("Coming Soon", printed);
	}

	[Fact]
	public void UnreleasedGameShowsComingSoonNearStar () {
		Released("0");
		Session s = DrawnStart();
		// The answer comes within a few ms on loopback; 0.5 s of frames lets it land.
		for (int i = 0; i < 50; i++) {
			s.Command("frames 1");
			Thread.Sleep(10);
		}
		Assert.DoesNotContain("pulling_button", Play.Screen(s)["panels"]);

		string printed = Play.Run(s, "walk pulling_stand", "frames 2");
		Assert.Contains("Coming Soon!", printed);
		Assert.DoesNotContain("pulling_popup_button", Play.Screen(s)["panels"]);
	}

	// The posted copy is the log as it was at the submit; it lands named by the debug id and version.
	string Submitted (Session s, Action submit) {
		string log = Path.Combine(Application.persistentDataPath, "debug_log.log");
		string posted = Path.Combine(log_folder, PlayerPrefs.GetString("debug_id") + "_" + PlayerPrefs.GetString("version") + ".log");
		File.Delete(posted);
		long length = new FileInfo(log).Length;
		submit();
		FramesUntil(s, () => File.Exists(posted) && new FileInfo(posted).Length == length);
		Assert.True(File.Exists(posted), "no log at the server");
		string text = File.ReadAllText(posted);
		Assert.StartsWith(text, File.ReadAllText(log));
		return text;
	}

	[Fact]
	public void SubmitLogLeavesLogWithIdAndVersion () {
		Session s = Play.NewGame();
		Assert.Equal("1.2", PlayerPrefs.GetString("version"));
		Assert.Equal(8, PlayerPrefs.GetString("debug_id").Length);
		// The help panel's submit button calls SubmitLog.
		string text = Submitted(s, () => Play.Run(s, "press Help", "press SubmitReport"));
		Assert.Contains("Brand New Install", text);
	}

	[Fact]
	public void SubmitFlagPostsOnceAndResets () {
		Session s = Play.NewGame();
		DebugLogger logger = s.LCS.debug_logger;
		Submitted(s, () => logger.submit = true);
		Assert.False(logger.submit);
	}
}
