// The world's jobs share one new single-player game (J04), started once through the main menu's own buttons
// with the smallest map; its collection runs after the menu's (the orderer below), as a user plays the menu
// before the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("WorldLastOrderer", "Tests")]

[CollectionDefinition(WorldCollection.NAME)]
public class WorldCollection : ICollectionFixture<WorldFixture>
{
	public const string NAME = "World";
}

public class WorldLastOrderer : ITestCollectionOrderer
{
	public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
	{
		return testCollections.OrderBy(c => c.DisplayName.Contains(WorldCollection.NAME) ? 1 : 0);
	}
}

public class WorldFixture
{
	const int MAX_LOAD_FRAMES = 20000;

	public readonly List<string> Exceptions = new List<string>();
	public readonly int MapWidth;

	public WorldFixture()
	{
		GameFixture.EnsureBooted();
		Application.LogCallback collect = (condition, stackTrace, type) =>
		{
			if (type == LogType.Exception) { Exceptions.Add(condition + "\n" + stackTrace); }
		};
		Application.logMessageReceived += collect;
		UIMainPanelScript menu = MainManager.UIManager.UIMainPanelScript;
		// a host that a menu test left is stopped as the Direct tab's Disconnect stops it
		if (NTSettings.IsServer()) { menu.UINetworkPanelScript.UINetworkDirectPanelScript.ButtonActionDisconnect(); }
		menu.ButtonActionNewGame();
		menu.UINetworkSelectPanelScript.ButtonActionSinglePlayer();
		UINetworkReadyPanelScript ready = menu.UINewGamePanelScript.UINewGameReadyPanelScript;
		ready.ButtonActionReady();
		menu.UINewGamePanelScript.UINewGameWorldPanelScript.ButtonActionSize(0);
		MapWidth = TerrainMapManager.TerrainMap.Width;
		ready.ButtonActionReady();
		ready.ButtonActionReady();
		RunFramesUntil(() => NTSettings.IS_SCENE_LOADED && MainManager.UIManager.UIMode == UIManager.UIMODE.GAME, MAX_LOAD_FRAMES);
		Application.logMessageReceived -= collect;
	}

	public static void RunFramesUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) { HeadlessPlayer.RunFrame(); }
	}

	public static void RunFrames(int frames) => RunFramesUntil(() => false, frames);
}
