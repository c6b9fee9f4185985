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
	const int WORLD_SEED = 4242;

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
		// one seed for the world page's and the colonists' randomize buttons: the same map and colonists on every run
		UnityEngine.Random.InitState(WORLD_SEED);
		menu.UINewGamePanelScript.UINewGameWorldPanelScript.ButtonActionSize(0);
		menu.UINewGamePanelScript.UINewGameWorldPanelScript.ButtonActiionSetNewRandomSeed();
		MapWidth = TerrainMapManager.TerrainMap.Width;
		ready.ButtonActionReady();
		UINewGameColonistsPanelScript colonists = menu.UINewGamePanelScript.UINewGameColonistsPanelScript;
		var slots = (List<UINewGameColonistSlotPanelScript>)typeof(UINewGameColonistsPanelScript)
			.GetField("uiNpcSlots", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(colonists);
		for (int i = 0; i < NpcMainManager.START_NPC_COUNT && i < slots.Count; i++)
		{
			colonists.ButtonActionSelectColonist(slots[i]);
			colonists.UINewGameColonistEditPanelScript.ButtonActionRandomize();
		}
		ready.ButtonActionReady();
		RunFramesUntil(() => NTSettings.IS_SCENE_LOADED && MainManager.UIManager.UIMode == UIManager.UIMODE.GAME, MAX_LOAD_FRAMES);
		Application.logMessageReceived -= collect;
	}

	public static void RunFramesUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) { HeadlessPlayer.RunFrame(); }
	}

	public static void RunFrames(int frames) => RunFramesUntil(() => false, frames);

	// Frames at the speed a test set until the colonists' work is done; a night that falls meanwhile (game time follows
	// the real clock, so a slow machine reaches it sooner) is run on to the morning with the console's ff, as ReadyColonists does.
	public static void WorkUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			if (MainManager.WeatherManager.DayManager.IsNightTime)
			{
				MainCommandManager.TryApplyCommand("uc1234");
				MainCommandManager.TryApplyCommand("ff 100");
				try { RunFramesUntil(() => !MainManager.WeatherManager.DayManager.IsNightTime, 2000); }
				finally { MainCommandManager.TryApplyCommand("ff 5"); MainCommandManager.TryApplyCommand("lc"); }
			}
			HeadlessPlayer.RunFrame();
		}
	}

	// The first colonist's position on the ground under him (he may stand on a stair or an upper floor): where the tests place
	// things beside him.
	public static Vector3 ColonistOnGround
	{
		get
		{
			Vector3 at = NpcManager.NpcsMainPlayer[0].transform.position;
			TerrainBlock tb = TF.GetTerrainBlockByGlobalPosition(at + new Vector3(0f, 0.5f, 0f));
			while (tb != null && !tb.IsActive && tb.TerrainBlockIndex.y > 0) { tb = TF.TerrainBlockBottomBlock(tb); }
			return tb == null ? at : new Vector3(at.x, tb.TerrainBlockIndex.y + 1f, at.z);
		}
	}

	// Work the colonists can do now: wood (or what a test needs) beside the first colonist (the game's console, J40) and, at night when they
	// sleep, the clock run on to the morning (the console's ff, as J36 speeds it). Earlier tests' game time may have
	// used up the start items and left it night.
	public static void ReadyColonists(int itemID, int count)
	{
		Vector3Int at = TF.GetTerrainBlockByGlobalPosition(ColonistOnGround + new Vector3(1f, 0.5f, 1f)).TerrainBlockIndex;
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand("item " + itemID + " " + count + " " + at.x + " " + at.y + " " + at.z); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
		Morning();
	}

	// At night, when the colonists sleep, the clock run on to the morning.
	public static void Morning()
	{
		if (MainManager.WeatherManager.DayManager.IsNightTime)
		{
			MainCommandManager.TryApplyCommand("uc1234");
			MainCommandManager.TryApplyCommand("ff 100");
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
			try { RunFramesUntil(() => !MainManager.WeatherManager.DayManager.IsNightTime, 2000); }
			finally { MainCommandManager.TryApplyCommand("ff 5"); MainCommandManager.TryApplyCommand("lc"); NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); }
		}
		RunFrames(2);
	}

	// A colonist up and about (not asleep, down or resting in a bed): the night run to morning, then the first of them.
	public static Npc ColonistUp()
	{
		Morning();
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorkUntil(() => NpcManager.NpcsMainPlayer.Any(n => !(n.NpcJobController.CurrentJob is CreatureJobOffState)), 3000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); RunFrames(2); }
		return NpcManager.NpcsMainPlayer.First(n => !(n.NpcJobController.CurrentJob is CreatureJobOffState));
	}

	// The wild animals that a test's herd event brought, but the one it keeps, killed as the console's kill kills a colonist
	// (the console's kill takes colonists only): a herd's animals defend it, and would fight the colonists through later tests.
	public static void KillHerd(int animalsBefore, Animal keep)
	{
		foreach (Animal animal in NpcManager.Animals.Skip(animalsBefore).Where(a => a != keep && !NpcManager.AnimalsMainPlayer.Contains(a) && !a.AnimalStatusController.IsDead()).ToList())
		{
			typeof(StatusManager).GetMethod("KillCreatureServer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { animal.AnimalStatusController, -1, StatusManager.KILLTYPE.DEFAULT });
		}
	}

	// A building placed as the build menu's slot and the mouse's Fire1 place it: build mode for the item, the hovered
	// block's placement (the first free block near the colonists' start), the blueprint sent to the host.
	public static TerrainBlock Place(int itemID)
	{
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		build.SetBuildMode((ItemBuildComponent)ItemDataBase.dataBase[itemID]);
		BuildFurnitureInfoTotal info = build.BuildFurnitureInfoTotal;
		Vector3 start = ColonistOnGround + new Vector3(0f, 0.5f, 0f);
		TerrainBlock block = null;
		for (int r = 3; r < 12 && block == null; r++)
		{
			foreach (Vector3 off in new[] { new Vector3(r, 0, 0), new Vector3(-r, 0, 0), new Vector3(0, 0, r), new Vector3(0, 0, -r) })
			{
				TerrainBlock tb = TF.GetTerrainBlockByGlobalPosition(start + off);
				info.RecalculateTerrainBlockArea(tb, tb);
				info.RecalculateBuildModeInfosSingle();
				BuildingManager.CheckBuildFurnitureBlocksValid(info, true);
				if (info.IsAnyValid()) { block = tb; break; }
			}
		}
		Assert.NotNull(block);
		MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresFurniture(info);
		build.SetMode(PlayerBuildController.MODE.NULL);
		RunFrames(3);
		return block;
	}

	// The building placed, then built by the colonists at fast speed.
	public static T PlaceAndBuild<T>(int itemID, System.Func<int> count) where T : BuildComponent
	{
		ReadyColonists(1000, 30);
		int before = count();
		TerrainBlock block = Place(itemID);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorkUntil(() => count() > before, 4000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); RunFrames(2); }
		Assert.True(count() > before, "not built; " + NTTimeManager.TimeAndDateString + " blueprints " + MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count + " " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
		return MainManager.TerrainBlockInfoDataBase.GetEntryAsType<T>(block);
	}
}
