// The start: plays Unity's player headless. It points Application.dataPath at a run folder holding a copy
// of the game's data, builds the start scene and runs the frame loop until Application.Quit, or for the
// number of frames given as its first optional argument; the user's input comes from the input file named
// by GAME_INPUT or the second argument (see InputScript).
using System;
using System.IO;
using UnityEngine;

public static class HeadlessStart
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
		string input = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_INPUT");
		PrepareRunFolder();
		StartManager startManager = SceneBuilder.StartGame();
		string shown = MainManager.CURRENT_MAIN_LOAD_MSG;
		bool menuShown = false;
		int frame = 0;
		InputScript.RunFrame = () =>
		{
			HeadlessPlayer.RunFrame();
			if (frame++ == 0) { AnswerLanguagePanel(startManager); }
			ShowScreen(ref shown, ref menuShown);
		};
		InputScript.IsOver = () => (frames >= 0 && frame >= frames) || HeadlessPlayer.QuitRequested;
		if (!string.IsNullOrEmpty(input)) { InputScript.Run(input); }
		while (!InputScript.IsOver()) { InputScript.RunFrame(); }
		return 0;
	}

	// The screen: what the loading screen shows (StartManager's text of the load message), then the UI mode
	// the game opens once loaded.
	static void ShowScreen(ref string shown, ref bool menuShown)
	{
		if (MainManager.CURRENT_MAIN_LOAD_MSG != shown)
		{
			shown = MainManager.CURRENT_MAIN_LOAD_MSG;
			Console.WriteLine("[SCREEN] " + shown + " [" + Mathf.FloorToInt(100f * MainManager.CURRENT_MAIN_LOAD_VALUE) + "%]");
		}
		if (!menuShown && MainManager.IS_MAIN_LOADED && MainManager.UIManager != null)
		{
			menuShown = true;
			Console.WriteLine("[SCREEN] UI mode " + MainManager.UIManager.UIMode);
		}
	}

	// GAME_RUN_DIR (default ./run) gets Assets/Resources copied from the checkout; init.json,
	// statistics.json and the saves are written there.
	public static void PrepareRunFolder()
	{
		string run = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_RUN_DIR") ?? "run");
		string dataPath = Path.Combine(run, "Assets");
		CopyDirectory(FindResources(), Path.Combine(dataPath, "Resources"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
	}

	// The language panel waits for a click: the player answers it with GAME_LANGUAGE (default en).
	public static void AnswerLanguagePanel(StartManager startManager)
	{
		if (!Settings.IS_LANGUAGESELECT_START) { return; }
		string language = Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "en";
		int index = Array.FindIndex(Enum.GetNames(typeof(LanguageManager.LANGUAGE_TYPE)), n => n.Equals(language, StringComparison.OrdinalIgnoreCase));
		startManager.SelectLanguage(Math.Max(0, index));
	}

	static string FindResources()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string candidate = Path.Combine(d.FullName, "Assets", "Resources");
				if (Directory.Exists(candidate) && File.Exists(Path.Combine(d.FullName, "Game.sln"))) { return candidate; }
			}
		}
		throw new DirectoryNotFoundException("Assets/Resources of the checkout not found");
	}

	static void CopyDirectory(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from)) { File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true); }
		foreach (string dir in Directory.GetDirectories(from)) { CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir))); }
	}
}
