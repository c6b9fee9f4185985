// J17, J18, J20: objects picked from the build menu's tabs (a workbench, a bed, power parts), turned with Q and placed
// with Fire1 through PlayerBuildController and NetworkBuildingManager's message to the host; a power grid's switch
// panel; a built bed's panel.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class BuildObjectTests
{
	readonly WorldFixture world;

	public BuildObjectTests(WorldFixture world) { this.world = world; }

	static UIBuildMenuPanelScript Menu => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
	static PlayerBuildController Build => MainManager.MainPlayer.PlayerBuildController;
	static int Blueprints => MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count;

	static T Part<T>(object panel, string field) => (T)panel.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);

	// Build menu, a tab, then the first slot of one of its sections, with the pointer over the game world.
	static void Pick(System.Action tab, int section)
	{
		UIGameClickAllowedPanel.IS_ON = true;
		// the mouse above the horizon: the camera follows the player, and a hover over the world would set the blocks again
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		tab();
		List<UIBuildSelectSectionPanelScript> sections = Part<List<UIBuildSelectSectionPanelScript>>(Menu.UIBuildMenuTabGeneralPanelScript, "uiSectionSlots");
		sections[section].uiBuildSlots[0].OnPointerDown(Part<PointerEventData>(MainManager.UIManager, "pointerEventData"));
	}

	// The mouse over a block above the ground (the preview follows), then Fire1 down and up.
	static TerrainBlock Place(TerrainBlock block)
	{
		MainManager.MainPlayer.PressPlaneController.TerrainBlockStart = block;
		MainManager.MainPlayer.PressPlaneController.TerrainBlockEnd = block;
		WorldFixture.RunFrames(2);
		Build.OnFire1Down();
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
		return block;
	}

	static HashSet<BuildComponentPre> Snapshot() => new HashSet<BuildComponentPre>(MainManager.BuildingManager.BuildPreManager.BuildComponentsPre);

	// The blueprints a test placed are cancelled as the blueprint panel's destroy button does (the colonists
	// would otherwise build them while other tests run).
	static void CancelBlueprintsSince(HashSet<BuildComponentPre> found)
	{
		foreach (BuildComponentPre pre in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.FindAll(b => !found.Contains(b)))
		{
			Build.DestroyBuildComponentsInfoTotal.ExecuteOnOneBuildComponentPre(pre);
		}
		WorldFixture.RunFramesUntil(() => !MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Exists(b => !found.Contains(b)), 50);
		Assert.DoesNotContain(MainManager.BuildingManager.BuildPreManager.BuildComponentsPre, b => !found.Contains(b));
	}

	static void CloseMenu()
	{
		Menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
	}

	[Fact]
	public void J17_WorkbenchFromCraftTabTurnedWithQBecomesATurnedBlueprintOnTheHost()
	{
		HashSet<BuildComponentPre> found = Snapshot();
		Pick(Menu.ButtonActionBuildComponentsCraftTables, 4);
		Assert.Equal("Workbench", Build.BuildFurnitureInfoTotal.ItemBuildComponent.PSIItem.Title);
		Assert.Equal(PlayerBuildController.MODE.BUILD, Build.Mode);
		Build.KeyActionQ();
		Assert.Equal(BuildComponentBase.ROATATION_TYPE.DEG_90, Build.BuildFurnitureInfoTotal.RotationType);
		TerrainBlock spot = WorldFixture.Plot.Above(3, 3);
		int before = Blueprints;
		TerrainBlock block = Place(spot);
		Assert.Equal(before + 1, Blueprints);
		BuildComponentPre blueprint = MainManager.BuildingManager.BuildPreManager.BuildComponentsPre[before];
		Assert.IsType<BuildComponentPreCraft>(blueprint);
		Assert.Same(block, blueprint.TerrainBlock);
		Assert.Equal(BuildComponentBase.ROATATION_TYPE.DEG_90, blueprint.RotationType);
		CloseMenu();
		CancelBlueprintsSince(found);
	}

	[Fact]
	public void J17_ObjectOnABlockAnotherBlueprintTakesIsRefused()
	{
		HashSet<BuildComponentPre> found = Snapshot();
		Pick(Menu.ButtonActionBuildComponentsFurniture, 1);
		Assert.Equal("Bed", Build.BuildFurnitureInfoTotal.ItemBuildComponent.PSIItem.Title);
		TerrainBlock spot = WorldFixture.Plot.Above(3, 3);
		int before = Blueprints;
		Place(spot);
		Assert.Equal(before + 1, Blueprints);
		Place(spot);
		Assert.Equal(before + 1, Blueprints);
		CloseMenu();
		CancelBlueprintsSince(found);
	}

	[Fact]
	public void J18_GeneratorBatteryAndSwitchOverACableJoinOneGridThatTheSwitchPanelTurnsOffAndOn()
	{
		BuildPowerManager power = MainManager.BuildingManager.BuildPowerManager;
		int generators = MainManager.BuildingManager.BCMPowerGeneratorControllers.Count;
		int switches = MainManager.BuildingManager.BuildComponentsPowerSwitch.Count;
		// a row of five ground blocks on the test's plot
		Plot plot = WorldFixture.Plot;
		TerrainBlock first = plot.Ground(1, 4), middle = plot.Ground(3, 4), last = plot.Ground(5, 4);
		// copper wire for the cable, through the game's console (J40)
		MainCommandManager.TryApplyCommand("uc1234");
		MainCommandManager.TryApplyCommand("item 1150 10 " + first.TerrainBlockIndex.x + " " + (first.TerrainBlockIndex.y + 1) + " " + (first.TerrainBlockIndex.z + 2));
		MainCommandManager.TryApplyCommand("lc");
		WorldFixture.ReadyColonists(1000, 30);

		Pick(Menu.ButtonActionBuildComponentsPower, 3);
		Assert.Equal("Generator", Build.BuildFurnitureInfoTotal.ItemBuildComponent.PSIItem.Title);
		int before = Blueprints;
		Place(TF.TerrainBlockTopBlock(first));
		Pick(Menu.ButtonActionBuildComponentsPower, 4);
		Place(TF.TerrainBlockTopBlock(last));
		Pick(Menu.ButtonActionBuildComponentsPower, 2);
		Place(TF.TerrainBlockTopBlock(middle));
		Assert.Equal(before + 3, Blueprints);
		// the cable along the ground under all three, as a drag (Fire1 down, the mouse to the end, up)
		Pick(Menu.ButtonActionBuildComponentsPower, 1);
		Assert.Equal(PlayerBuildController.BC_TYPE.POWER, Build.BCType);
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		press.TerrainBlockStart = first;
		press.TerrainBlockEnd = first;
		WorldFixture.RunFrames(2);
		Build.OnFire1Down();
		press.TerrainBlockEnd = last;
		WorldFixture.RunFrames(2);
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
		Assert.Equal(before + 8, Blueprints);
		CloseMenu();

		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.WorkUntil(() => MainManager.BuildingManager.BuildComponentsPowerSwitch.Count > switches
			&& BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(first, BuildingManager.DIRECTION_TYPE.TOP) != null
			&& BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(last, BuildingManager.DIRECTION_TYPE.TOP) != null
			&& MainManager.BuildingManager.BCMPowerGeneratorControllers.Count > generators
			&& MainManager.BuildingManager.BCMPowerBatteryControllers.Count > 0, 6000);
		// the host joins the grids at a power update, and gives the generator's its power state at one (the grid that led the update
		// gets it first, the others through the host's message)
		System.Func<TerrainBlock, BuildPowerSystem> grid = tb => BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(tb, BuildingManager.DIRECTION_TYPE.TOP)?.BuildPowerSystem;
		WorldFixture.WorkUntil(() => grid(middle) != null && grid(first) != null && grid(last) != null
			&& grid(middle).LinkedConnectorBuildPowerSystems.Contains(grid(first)) && grid(middle).LinkedConnectorBuildPowerSystems.Contains(grid(last)) && grid(first).IsHavePower, 6000);
		BuildComponentPowerSwitch powerSwitch = MainManager.BuildingManager.BuildComponentsPowerSwitch[switches];
		Assert.Same(TF.TerrainBlockTopBlock(middle), powerSwitch.TerrainBlock);
		// the generator's and the battery's cables are two grids joined by the switch's connector
		BuildPowerSystem generatorSide = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(first, BuildingManager.DIRECTION_TYPE.TOP).BuildPowerSystem;
		BuildPowerSystem batterySide = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(last, BuildingManager.DIRECTION_TYPE.TOP).BuildPowerSystem;
		BuildPowerSystem connector = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(middle, BuildingManager.DIRECTION_TYPE.TOP).BuildPowerSystem;
		Assert.Single(generatorSide.BCMPowerGeneratorControllers);
		Assert.Single(batterySide.BCMPowerBatteryControllers);
		Assert.True(connector.IsConnector);
		Assert.Contains(generatorSide, connector.LinkedConnectorBuildPowerSystems);
		Assert.Contains(batterySide, connector.LinkedConnectorBuildPowerSystems);
		Assert.True(generatorSide.IsHavePower, "no power; " + WorldFixture.Colonists);

		// the switch's panel: off, then on; a colonist flips it
		MainManager.ModeChangeManager.SetModeBuildComponent(powerSwitch);
		UIPowerSwitchPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSwitchPanelScript;
		Assert.Same(powerSwitch, panel.BuildComponentPowerSwitch);
		panel.ButtonActionSwitchStateDefault(1);
		WorldFixture.WorkUntil(() => !powerSwitch.IsSwitchOn, 4000);
		Assert.False(connector.IsSwitchOn);
		panel.ButtonActionSwitchStateDefault(0);
		WorldFixture.WorkUntil(() => powerSwitch.IsSwitchOn, 4000);
		Assert.True(connector.IsSwitchOn);
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	[Fact]
	public void J20_BuiltBedsPanelChangesPriorityForbidAndOwner()
	{
		WorldFixture.ReadyColonists(1000, 30);
		Pick(Menu.ButtonActionBuildComponentsFurniture, 1);
		int beds = MainManager.BuildingManager.BuildComponentsBed.Count;
		TerrainBlock spot = WorldFixture.Plot.Above(3, 3);
		int before = Blueprints;
		Place(spot);
		Assert.Equal(before + 1, Blueprints);
		CloseMenu();
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.WorkUntil(() => MainManager.BuildingManager.BuildComponentsBed.Count > beds, 4000);
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
		Assert.True(beds + 1 == MainManager.BuildingManager.BuildComponentsBed.Count, "bed not built; " + NTTimeManager.TimeAndDateString + " blueprints " + Blueprints + " " + string.Join(",", NpcManager.NpcsMainPlayer.ConvertAll(n => n.NpcJobController.CurrentJob + "")));
		BuildComponentBed bed = MainManager.BuildingManager.BuildComponentsBed[beds];

		// what a click on the bed opens (PlayerInteractController.OnFire1Down)
		MainManager.ModeChangeManager.SetModeBuildComponent(bed);
		UIBuildComponentPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript;
		Assert.Same(bed, panel.BuildComponent);
		int priority = bed.BCM.BCMPriorityController.Priority;
		panel.ButtonActionPriorityUp();
		panel.ButtonActionPriorityUp();
		panel.ButtonActionPriorityDown();
		WorldFixture.RunFrames(5);
		Assert.Equal(priority + 1, bed.BCM.BCMPriorityController.Priority);
		panel.ButtonActionForbid();
		WorldFixture.RunFrames(5);
		Assert.True(bed.BCM.BCMForbidController.IsForbid);
		panel.ButtonActionForbid();
		WorldFixture.RunFrames(5);
		Assert.False(bed.BCM.BCMForbidController.IsForbid);

		Npc owner = NpcManager.NpcsMainPlayer[1];
		panel.UIBedPanelScript.ButtonActionSelect(0);
		MainManager.UIManager.UINpcSelectionPanelScript.ButtonActionSlot(owner);
		WorldFixture.RunFrames(5);
		Assert.True(owner == bed.BedSlots[0].ReferencedNpc, "not the bed's owner; " + WorldFixture.Colonists);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}
}
