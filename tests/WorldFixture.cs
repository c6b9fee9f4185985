// The world's jobs share one new single-player game (J04), started once through the main menu's own buttons
// with the smallest map; its collection runs after the menu's (the orderer below), as a user plays the menu
// before the game.
//
// Plots: each world test has its own ground, a plot that no other test uses. The known seed's map (WORLD_SEED, the smallest
// size) is flat; the plots are squares of Plot.SIZE blocks around the colonists' start, Plot.PITCH apart (the blocks between
// them are paths), the nearest first; the start's own square is the colonists' home and no plot. A test takes its plot on
// first use and keeps it to its end:
// - `WorldFixture.Plot`: the next free plot, cleared (its trees, plants and boulders taken away, and whatever another test
//   or the map's events left lying or standing there): bare flat ground.
// - `WorldFixture.PlotWith<TerrainTree|TerrainPlant|TerrainRock>(enough)`: the first free plot whose trees (plants, boulders:
//   `plot.Things<T>()`) are enough for the test, cleared of all else.
// On it, `plot.Ground(x, z)` is the ground block of the plot's column (x, z) (0 to SIZE - 1) and `plot.Above(x, z)` the block
// over it, where an object stands. The plot's first row (z = 0) is its store: `ReadyColonists` lays what the colonists need
// there, so a test builds from row 2 on. `Place` and `PlaceAndBuild` place on the test's plot; the colonists come to it as
// the game sends them (to build, to fetch), or through the test's own orders. A test places nothing beside the colonists
// (ColonistOnGround is where the first colonist stands, for tests about him) and takes nothing from another plot.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("WorldLastOrderer", "Tests")]

[CollectionDefinition(WorldCollection.NAME)]
[WorldFixture.TestStart]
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

	// every plot of the map, the nearest to the start first; the one the running test took
	static readonly List<Plot> plots = new List<Plot>();
	static Plot plot;

	// A test starts with no plot of its own yet.
	public class TestStartAttribute : BeforeAfterTestAttribute
	{
		public override void Before(MethodInfo methodUnderTest) { plot = null; }
	}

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
		// the plots: squares around the start (not the start's own), inside the map's border
		Vector2Int start = NpcMainManager.GetMainPlayerStartPosition();
		int rings = MapWidth / 2 / Plot.PITCH;
		for (int i = -rings; i <= rings; i++)
		{
			for (int j = -rings; j <= rings; j++)
			{
				int x = start.x + i * Plot.PITCH - Plot.SIZE / 2, z = start.y + j * Plot.PITCH - Plot.SIZE / 2;
				if ((i != 0 || j != 0) && !TF.IsOutSideBorder(new Vector3Int(x, 0, z)) && !TF.IsOutSideBorder(new Vector3Int(x + Plot.SIZE - 1, 0, z + Plot.SIZE - 1)))
				{
					plots.Add(new Plot(x, z, i * i + j * j));
				}
			}
		}
		plots.Sort((a, b) => a.Ring.CompareTo(b.Ring));
	}

	// The running test's plot: on its first use the next free plot, cleared to bare ground.
	public static Plot Plot => plot ?? (plot = Take(p => true, null));

	// The running test's plot: on its first use the first free plot whose trees, plants or boulders (T) are enough for the
	// test, cleared of all else.
	public static Plot PlotWith<T>(Func<Plot, bool> enough) where T : Component
	{
		return plot ?? (plot = Take(enough, typeof(T)));
	}

	static Plot Take(Func<Plot, bool> fits, Type keep)
	{
		Plot next = plots.FirstOrDefault(p => !p.Taken && fits(p));
		Assert.True(next != null, "no plot left for the test");
		next.Taken = true;
		next.Clear(keep);
		return next;
	}

	public static void RunFramesUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) { HeadlessPlayer.RunFrame(); }
	}

	public static void RunFrames(int frames) => RunFramesUntil(() => false, frames);

	// Every coin of the world: the piles anywhere (a reward laid beside its giver or in a trade zone, a stockpile's) and the
	// units the colonists carry, so a haul of earlier tests' coins, which only moves them, leaves the count as it was.
	public static int Coins() => MainManager.ItemContainerManager.itemContainers.Values
		.Where(c => c != null && c.ItemSlot != null && c.ItemSlot.ItemUnit.Item != null && c.ItemSlot.ItemUnit.Item.PSIItem.ID == Settings.ITEMID_CURRENCY)
		.Sum(c => c.ItemSlot.ItemUnit.Count)
		+ NpcManager.NpcsMainPlayer.Where(n => n.NpcItemUseController.ItemUnitTransport.Item != null && n.NpcItemUseController.ItemUnitTransport.Item.PSIItem.ID == Settings.ITEMID_CURRENCY)
		.Sum(n => n.NpcItemUseController.ItemUnitTransport.Count);

	// Frames at the speed a test set until the colonists' work is done; a night that falls meanwhile (game time follows
	// the real clock, so a slow machine reaches it sooner) is run on to the morning with the console's ff, as ReadyColonists does.
	// The limit is maxFrames frames and no less real time than they stand for (HeadlessPlayer.FrameSeconds each), so a fast
	// machine's short frames give the colonists the same game time.
	public static void WorkUntil(Func<bool> done, int maxFrames)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; !done() && (i < maxFrames || clock.Elapsed.TotalSeconds < maxFrames * HeadlessPlayer.FrameSeconds); i++)
		{
			if (MainManager.WeatherManager.DayManager.IsNightTime) { RunNight(NTTimeManager.CurrentSpeedMode, done); }
			else { HeadlessPlayer.RunFrame(); }
		}
	}

	// The night run on to the morning at fast speed, sped up by the console's ff (as J36 speeds it), or until what a test
	// awaits comes (a prisoner in a bed in the open runs off within the fast night); then the speed `after`, and the ff
	// factor and the console's lock as the test had them.
	static void RunNight(NTTimeManager.SPEEDMODE after, Func<bool> done = null)
	{
		int ff = Mathf.RoundToInt(Settings.SPEED_MODIFIER_FF);
		bool locked = MainCommandManager.IS_CONSOLE_LOCKED;
		MainCommandManager.TryApplyCommand("uc1234");
		MainCommandManager.TryApplyCommand("ff 100");
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { RunFramesUntil(() => !MainManager.WeatherManager.DayManager.IsNightTime || (done != null && done()), 2000); }
		finally
		{
			MainCommandManager.TryApplyCommand("ff " + ff);
			if (locked) { MainCommandManager.TryApplyCommand("lc"); }
			NTTimeManager.SendSyncTimeClient(after);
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

	// Work the colonists can do now: wood (or what a test needs) on the store row of the test's plot (the game's console, J40)
	// and, at night when they sleep, the clock run on to the morning (the console's ff, as J36 speeds it). Earlier tests' game
	// time may have used up the start items and left it night.
	public static void ReadyColonists(int itemID, int count)
	{
		Vector3Int at = Plot.Above(0, 0).TerrainBlockIndex;
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand("item " + itemID + " " + count + " " + at.x + " " + at.y + " " + at.z); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
		Feed();
		Morning();
	}

	// Berries laid at the home square's corner (the console's item) when a colonist is hungry: the start's food runs out
	// within the game days that the earlier tests ran, and a hungry colonist leaves his work or starves. A colonist that an
	// earlier test's raid or fight killed is brought back with the console's alive, and a breakdown (low mood, a quarrel, the
	// J30 test's) ends as its event ends: the world's tests need all three.
	static void Feed()
	{
		foreach (AIEventColonistBreakDown breakdown in AIEventManager.AIEvents.OfType<AIEventColonistBreakDown>().ToList()) { AIEventManager.NT_TryAIEventRemoveServer(breakdown.EventID, AIEvent.REMOVE_REASON.ENDED); }
		Vector2Int start = NpcMainManager.GetMainPlayerStartPosition();
		Vector3Int at = new Plot(start.x - Plot.SIZE / 2, start.y - Plot.SIZE / 2, 0).Above(0, 0).TerrainBlockIndex;
		MainCommandManager.TryApplyCommand("uc1234");
		try
		{
			foreach (Npc dead in NpcManager.NpcsMainPlayer.Where(n => n.NpcStatusController.IsDead()).ToList()) { MainCommandManager.TryApplyCommand("alive " + dead.NTIdentity.ID); }
			if (NpcManager.NpcsMainPlayer.Any(n => n.NpcStatusController.StatusFoodController.IsHungryNpc())) { MainCommandManager.TryApplyCommand("item 1200 20 " + at.x + " " + at.y + " " + at.z); }
		}
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	// At night, when the colonists sleep, the clock run on to the morning; the time then stopped.
	public static void Morning()
	{
		if (MainManager.WeatherManager.DayManager.IsNightTime) { RunNight(NTTimeManager.SPEEDMODE.STOP); }
		RunFrames(2);
	}

	// the colonist selected from its row, its job list on a target (a right click on a building: its build component; on a
	// creature: its status; on the ground: its block)
	public static UINpcActionJobSelectSlotPanelScript JobEntry(Npc npc, StatusController status, BuildComponent building, NpcJobManager.NPCJOB_ICONTYPE icon, TerrainBlock block = null)
	{
		MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts.First(r => r.Npc == npc).ButtonActionNpcName();
		List<UINpcActionJobSelectSlotPanelScript> slots = (List<UINpcActionJobSelectSlotPanelScript>)typeof(UINpcActionJobSelectPanelScript).GetField("uiNpcActionJobSelectSlotPanelScripts", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript);
		UINpcActionJobSelectSlotPanelScript slot = null;
		// a creature that has just come (a herd's animal rises from the ground) is offered once it stands
		for (int tries = 0; tries < 50 && slot == null; tries++)
		{
			if (tries > 0) { RunFrames(5); }
			MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, block, status, building, null, null);
			slot = slots.FirstOrDefault(s => s.gameObject.activeSelf && s.JobSelectInfo.JobInfo.NpcJobIconType == icon);
		}
		Assert.True(slot != null, icon + " not offered: " + string.Join(",", slots.Where(s => s.gameObject.activeSelf).Select(s => s.JobSelectInfo.JobInfo.NpcJobIconType + ":" + s.JobSelectInfo.IsValid + ":" + s.JobSelectInfo.Msg)) + "; " + WorldFixture.Colonists);
		return slot;
	}

	// The colonists as a failed wait's message shows them: job, and down, dead, hungry, asleep or in a breakdown
	public static string Colonists => string.Join(", ", NpcManager.NpcsMainPlayer.Select(n => n.CreatureControlInfo.FirstName + ":" + n.NpcJobController.CurrentJob
		+ (n.NpcStatusController.IsDead() ? " dead" : "") + (n.NpcStatusController.IsImmobilized() ? " down" : "") + (n.NpcStatusController.StatusFoodController.IsHungryNpc() ? " hungry" : "")
		+ (n.NpcStatusController.StatusSleepController.IsSleeping() ? " asleep" : "") + (n.NpcStatusController.IsInBreakDown() ? " breakdown" : ""))) + " at " + NTTimeManager.TimeAndDateString;

	// A colonist up and about (not asleep, down, resting in a bed or in a breakdown, which a low mood may start again at
	// once): the night run to morning, then the first of them.
	public static Npc ColonistUp()
	{
		Feed();
		Morning();
		Func<Npc, bool> up = n => !(n.NpcJobController.CurrentJob is CreatureJobOffState) && !n.NpcStatusController.IsInBreakDown();
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorkUntil(() => NpcManager.NpcsMainPlayer.Any(up), 3000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); RunFrames(2); }
		return NpcManager.NpcsMainPlayer.First(up);
	}

	// The wild animals that a test's herd event brought, but the one it keeps, killed as the console's kill kills a colonist
	// (the console's kill takes colonists only): a herd's animals defend it, and would fight the colonists through later tests.
	public static void KillHerd(int animalsBefore, Animal keep)
	{
		foreach (Animal animal in NpcManager.Animals.Skip(animalsBefore).Where(a => a != keep && !NpcManager.AnimalsMainPlayer.Contains(a) && !a.AnimalStatusController.IsDead()).ToList())
		{
			Kill(animal.AnimalStatusController);
		}
	}

	public static void Kill(StatusController creature) => typeof(StatusManager).GetMethod("KillCreatureServer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { creature, -1, StatusManager.KILLTYPE.DEFAULT });

	// A building placed as the build menu's slot and the mouse's Fire1 place it: build mode for the item, the hovered
	// block's placement (the first of the test's plot's spots that the preview takes), the blueprint sent to the host.
	public static TerrainBlock Place(int itemID)
	{
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		build.SetBuildMode((ItemBuildComponent)ItemDataBase.dataBase[itemID]);
		BuildFurnitureInfoTotal info = build.BuildFurnitureInfoTotal;
		TerrainBlock block = Plot.Spots().FirstOrDefault(tb =>
		{
			info.RecalculateTerrainBlockArea(tb, tb);
			info.RecalculateBuildModeInfosSingle();
			BuildingManager.CheckBuildFurnitureBlocksValid(info, true);
			return info.IsAnyValid();
		});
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

// A square of the map that one world test has to itself (WorldFixture.Plot): columns X to X + SIZE - 1 and Z to Z + SIZE - 1.
public class Plot
{
	public const int SIZE = 8;
	public const int PITCH = 10;

	public readonly int X, Z;
	// how far out from the start (the plots of the nearest ring are handed out first)
	public readonly int Ring;
	internal bool Taken;

	public Plot(int x, int z, int ring) { X = x; Z = z; Ring = ring; }

	public bool Contains(Vector3Int index) => index.x >= X && index.x < X + SIZE && index.z >= Z && index.z < Z + SIZE;

	// The ground block (the top solid one) of the plot's column (x, z).
	public TerrainBlock Ground(int x, int z)
	{
		TerrainBlock tb = TF.GetTerrainBlockAtIndex(new Vector3Int(X + x, MainManager.TerrainManager.TerrainBlocksSize.y - 1, Z + z));
		while (!tb.IsActive && tb.TerrainBlockIndex.y > 0) { tb = TF.TerrainBlockBottomBlock(tb); }
		return tb;
	}

	// The block over the ground of the column (x, z), where an object stands.
	public TerrainBlock Above(int x, int z) => TF.TerrainBlockTopBlock(Ground(x, z));

	// The plot's spots for objects, over the ground three blocks apart from row 3 on (an object takes its block and the one
	// before it, where the colonists build it).
	public IEnumerable<TerrainBlock> Spots()
	{
		for (int z = 3; z < SIZE; z += 3)
		{
			for (int x = 1; x < SIZE; x += 3) { yield return Above(x, z); }
		}
	}

	// The map's trees, plants or boulders (T) on the plot, as the chunks hold them.
	public List<T> Things<T>() where T : Component
	{
		IEnumerable<TerrainChunk3Y> chunks = MainManager.TerrainManager.TerrainChunks3Y.Cast<TerrainChunk3Y>().Where(c => c != null);
		IEnumerable<(Component thing, TerrainBlock at)> all = typeof(T) == typeof(TerrainTree)
			? chunks.SelectMany(c => c.TerrainChunkTreesDict.Values).SelectMany(e => e.TerrainTrees.Values).Where(t => t != null).Select(t => ((Component)t, t.TerrainBlock))
			: typeof(T) == typeof(TerrainPlant)
			? chunks.SelectMany(c => c.TerrainChunkPlantsDict.Values).SelectMany(e => e.TerrainPlants.Values).Where(t => t != null).Select(t => ((Component)t, t.TerrainBlock))
			: chunks.SelectMany(c => c.TerrainChunkRocksDict.Values).SelectMany(e => e.TerrainRocks.Values).Where(t => t != null).Select(t => ((Component)t, t.TerrainBlock));
		return all.Where(a => a.at != null && Contains(a.at.TerrainBlockIndex)).Select(a => (T)a.thing).ToList();
	}

	// The map's trees, plants and boulders taken away (but the kind a test keeps), as the host destroys them (and no longer
	// regrown there), and what other tests or the map's events left there: their blueprints and buildings (a nest) and the
	// items lying there.
	internal void Clear(Type keep)
	{
		List<TerrainTree> trees = keep == typeof(TerrainTree) ? new List<TerrainTree>() : Things<TerrainTree>();
		List<TerrainBlock> treeSpots = trees.ConvertAll(t => t.TerrainBlock);
		if (trees.Count > 0) { BuildStructureManager.DestroyTerrainTreesServer(trees); }
		treeSpots.ForEach(TerrainVegetationManager.TerrainVegetationPlacer.RemoveTreeEntry);
		List<TerrainPlant> plants = keep == typeof(TerrainPlant) ? new List<TerrainPlant>() : Things<TerrainPlant>();
		List<TerrainBlock> plantSpots = plants.ConvertAll(t => t.TerrainBlock);
		if (plants.Count > 0) { BuildStructureManager.DestroyTerrainPlantsServer(plants, BuildStructureManager.TYPENORMAL.DEFAULT); }
		plantSpots.ForEach(TerrainVegetationManager.TerrainVegetationPlacer.RemovePlantEntry);
		foreach (TerrainRock rock in keep == typeof(TerrainRock) ? new List<TerrainRock>() : Things<TerrainRock>())
		{
			BuildStructureManager.DestroyTerrainRocksFromNpcJobServer(null, rock);
		}
		List<BuildComponentPre> pres = new List<BuildComponentPre>();
		List<BuildComponent> built = new List<BuildComponent>();
		for (int x = 0; x < SIZE; x++)
		{
			for (int z = 0; z < SIZE; z++)
			{
				for (TerrainBlock tb = Ground(x, z); tb != null && tb.TerrainBlockIndex.y <= Ground(x, z).TerrainBlockIndex.y + 4; tb = TF.TerrainBlockTopBlock(tb))
				{
					BuildComponentPre pre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(tb);
					BuildComponent bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(tb);
					if (pre != null && !pres.Contains(pre)) { pres.Add(pre); }
					if (bc != null && !built.Contains(bc)) { built.Add(bc); }
				}
			}
		}
		if (pres.Count > 0 || built.Count > 0) { BuildStructureManager.DestroyBuildComponentsAndPresServer(pres, built); }
		WorldFixture.RunFrames(2);
		// (a body stays: its creature keeps its container, and the host's status update reads its decay each frame)
		List<ItemContainer> lying = MainManager.ItemContainerManager.itemContainers.Values.Where(i => i != null && i.TerrainBlock != null && Contains(i.TerrainBlock.TerrainBlockIndex)
			&& !(i.ItemSlot.ItemUnit.ReferencedObject is Creature)).ToList();
		if (lying.Count > 0) { ItemCreator.DestroyItemContainerServer(lying); }
		WorldFixture.RunFrames(2);
	}
}
