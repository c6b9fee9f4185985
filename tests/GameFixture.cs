// Boots the game once, the way player/ does, for every test that needs MainManager's managers or the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[CollectionDefinition(GameCollection.NAME)]
public class GameCollection : ICollectionFixture<GameFixture>
{
	public const string NAME = "Game";
}

public partial class GameFixture : IDisposable
{
	const int MAX_BOOT_FRAMES = 5000;
	const int MAX_HOST_FRAMES = 50;

	// the boot is the process's one: the world's fixture boots through it too when it runs alone
	static readonly List<string> bootExceptions = new List<string>();
	static readonly string runDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	static readonly Lazy<bool> booted = new Lazy<bool>(Boot);

	public readonly List<string> BootExceptions = bootExceptions;

	public GameFixture()
	{
		_ = booted.Value;
	}

	public static void EnsureBooted() => _ = booted.Value;

	static bool Boot()
	{
		// The player finds Assets/Resources above the working folder; the test's output may lie outside the checkout.
		Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetDirectoryName(SourceFile())));
		Environment.SetEnvironmentVariable("GAME_RUN_DIR", runDir);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(runDir)) { Directory.Delete(runDir, true); } };
		Application.LogCallback collect = (condition, stackTrace, type) =>
		{
			if (type == LogType.Exception) { bootExceptions.Add(condition + "\n" + stackTrace); }
		};
		Application.logMessageReceived += collect;
		HeadlessStart.PrepareRunFolder();
		StartManager startManager = SceneBuilder.StartGame();
		for (int i = 0; i < MAX_BOOT_FRAMES && !MainManager.IS_MAIN_LOADED; i++)
		{
			HeadlessPlayer.RunFrame();
			if (i == 0) { HeadlessStart.AnswerLanguagePanel(startManager); }
		}
		Application.logMessageReceived -= collect;
		return MainManager.IS_MAIN_LOADED;
	}

	public void Dispose() { }

	static string SourceFile([CallerFilePath] string path = "") => path;

	// Starts a direct host as the network menu's Host button does, once, and runs frames until the
	// host's own client has been registered on both sides.
	public void EnsureHost()
	{
		Assert.True(MainManager.IS_MAIN_LOADED, "the game did not boot");
		if (!NTSettings.IsServer())
		{
			NTSettings.SetConnectionMode(NTSettings.CONNECTION_MODE.DIRECT);
			MainManager.NetworkMainManager.TryStartHost();
		}
		NTClientPool server = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool;
		for (int i = 0; i < MAX_HOST_FRAMES && !(server.MainNTClient?.Status == NTClient.STATUS.CONNECTED); i++)
		{
			HeadlessPlayer.RunFrame();
		}
		Assert.Equal(NTClient.STATUS.CONNECTED, server.MainNTClient?.Status);
		Assert.NotNull(MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient);
	}
}
