// Keeps the Steam stand-in's cloud folder in a temp folder of this test run (set before the boot reads it),
// so that patterns and saves the tests sync never reach the user's own cloud folder.
using System;
using System.IO;
using System.Runtime.CompilerServices;

public partial class GameFixture
{
	public static readonly string CloudDir = Path.Combine(Path.GetTempPath(), "game-tests-cloud-" + Guid.NewGuid().ToString("N"));

	[ModuleInitializer]
	internal static void UseTempCloudFolder()
	{
		Environment.SetEnvironmentVariable("STEAM_CLOUD_PATH", CloudDir);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(CloudDir)) { Directory.Delete(CloudDir, true); } };
	}
}
