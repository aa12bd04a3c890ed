// Tests share one engine (static state), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class NoOutsideServer {
	// Points the game's web requests at this machine (a closed port) unless a test's own server is set.
	public const string Url = "http://127.0.0.1:9/";

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init () {
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", Url);
	}
}
