// The error log, and an exception's entry written once.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LogTests {
	/// <summary>
	/// Reads the log from Application.persistentDataPath rather than from the session's data
	/// folder, so both starts in the first test write to the same file.
	/// </summary>
	static string LogText () {
		return File.ReadAllText(Path.Combine(Application.persistentDataPath, "debug_log.log"));
	}

	[Fact]
	public void LogGrowsAcrossStarts () {
		string dir = Play.NewDir();
		Session s = new Session(dir);
		string first = LogText();
		Assert.Contains("Brand New Install", first);
		s.Quit();

		new Session(dir);
		string second = LogText();
		// The second start must append rather than rewrite: the first start's text stays as a
		// prefix, and "Game Loaded" is looked for only in what was added after it.
		Assert.StartsWith(first, second);
		Assert.Contains("Game Loaded", second.Substring(first.Length));
	}

	[Fact]
	public void ExceptionIsWrittenOnceThenAlerted () {
		Session s = Play.NewGame();
		string marker = "marker " + Guid.NewGuid().ToString("N");
		Debug.LogException(new InvalidOperationException(marker));
		string printed = Play.Run(s, "frames 1");
		string log = LogText();
		// IndexOf equals LastIndexOf only when the marker occurs at most once; both are -1 when it
		// is absent, which is why the Contains check follows.
		Assert.Equal(log.IndexOf(marker), log.LastIndexOf(marker));
		Assert.Contains(marker, log);
		Assert.Contains("Possible Error Occured", printed);
	}
}
