// J15-J20: building from the build menu (J15 walls, fences; J19 destroy); the drag goes through PlayerBuildController's Fire1 handlers and
// NetworkBuildingManager's message to the host, as the mouse drives them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class BuildTests
{
	readonly WorldFixture world;

	public BuildTests(WorldFixture world) { this.world = world; }

	// The drag from start to end block as the hovering mouse sets them (the preview follows), then Fire1 down and up.
	static void Drag(TerrainBlock start, TerrainBlock end)
	{
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		// the mouse above the horizon: the camera follows the player, and a hover over the world would set the blocks again
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		press.TerrainBlockStart = start;
		press.TerrainBlockEnd = end;
		WorldFixture.RunFrames(2);
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		build.OnFire1Down();
		build.OnFire1Up();
		WorldFixture.RunFrames(3);
	}

	// Build menu → Construction → the floor slot, with the pointer over the game world.
	static UIBuildMenuPanelScript SelectFloor()
	{
		UIGameClickAllowedPanel.IS_ON = true;
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		UIBuildMenuPanelScript menu = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		menu.ButtonActionBuildComponentsConstruction();
		ItemBuildComponent floor = BuildWallManager.ItemBuildComponents[new Vector2Int(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0)];
		// the scene's floor prefabs hold their parts (the start's blank prefab lacks them)
		floor.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFoundation>();
		floor.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreFoundation>();
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFloors(null);
		return menu;
	}

	static void CloseMenu(UIBuildMenuPanelScript menu)
	{
		menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
	}

	// The ground block (x, z) of the test's own plot.
	static TerrainBlock Ground(int x, int z) => WorldFixture.Plot.Ground(x, z);

	static int Blueprints => MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count;

	static HashSet<BuildComponentPre> Snapshot() => new HashSet<BuildComponentPre>(MainManager.BuildingManager.BuildPreManager.BuildComponentsPre);

	// The blueprints a test placed are cancelled as the blueprint panel's destroy button does (the colonists
	// would otherwise build them while other tests run).
	static void CancelBlueprintsSince(HashSet<BuildComponentPre> found)
	{
		foreach (BuildComponentPre pre in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.FindAll(b => !found.Contains(b)))
		{
			MainManager.MainPlayer.PlayerBuildController.DestroyBuildComponentsInfoTotal.ExecuteOnOneBuildComponentPre(pre);
		}
		WorldFixture.RunFramesUntil(() => !MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Exists(b => !found.Contains(b)), 50);
		Assert.DoesNotContain(MainManager.BuildingManager.BuildPreManager.BuildComponentsPre, b => !found.Contains(b));
	}

	[Fact]
	public void J15_FloorDraggedOverGroundBecomesBlueprintsOnTheHost()
	{
		HashSet<BuildComponentPre> found = Snapshot();
		UIBuildMenuPanelScript menu = SelectFloor();
		Assert.Equal(PlayerBuildController.BC_TYPE.FOUNDATION, MainManager.MainPlayer.PlayerBuildController.BCType);
		TerrainBlock from = Ground(2, 2), to = Ground(4, 4);
		int before = Blueprints;
		Drag(from, to);
		Assert.Equal(before + 9, Blueprints);
		CloseMenu(menu);
		CancelBlueprintsSince(found);
	}

	[Fact]
	public void J15_DragOverGroundAlreadyTakenIsRefusedByThePreview()
	{
		HashSet<BuildComponentPre> found = Snapshot();
		UIBuildMenuPanelScript menu = SelectFloor();
		TerrainBlock from = Ground(2, 2), to = Ground(3, 2);
		int before = Blueprints;
		Drag(from, to);
		Assert.Equal(before + 2, Blueprints);
		Drag(from, to);
		Assert.Equal(before + 2, Blueprints);
		CloseMenu(menu);
		CancelBlueprintsSince(found);
	}

	// A slot of the construction tab (walls, stairs, fences...), as the user clicks it.
	static UIBuildSelectSlotPanelScript Slot(UIBuildMenuPanelScript menu, string list, int index)
	{
		FieldInfo f = typeof(UIBuildMenuTabConstructionPanelScript).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic);
		return ((List<UIBuildSelectSlotPanelScript>)f.GetValue(menu.UIBuildMenuTabConstructionPanelScript))[index];
	}

	static TerrainBlock Above(TerrainBlock tb) => TF.TerrainBlockTopBlock(tb);

	[Fact]
	public void J15_WallsDraggedAlongAFloorBecomeBlueprintsOnTheHost()
	{
		HashSet<BuildComponentPre> found = Snapshot();
		UIBuildMenuPanelScript menu = SelectFloor();
		TerrainBlock from = Ground(2, 2), to = Ground(4, 2);
		Drag(from, to);
		int before = Blueprints;
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot(menu, "uiSelectButtonsWalls", 0));
		Assert.Equal(PlayerBuildController.BC_TYPE.WALL, MainManager.MainPlayer.PlayerBuildController.BCType);
		Drag(Above(from), Above(to));
		Assert.Equal(before + 3, Blueprints);
		Assert.Equal(3, MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.FindAll(b => !found.Contains(b) && b is BuildComponentPreWall && b.TerrainBlock.TerrainBlockIndex.z == Above(from).TerrainBlockIndex.z && b.TerrainBlock.TerrainBlockIndex.y == Above(from).TerrainBlockIndex.y).Count);
		CloseMenu(menu);
		CancelBlueprintsSince(found);
	}

	[Fact]
	public void J15_WallWithNoFloorUnderItIsRefused()
	{
		UIBuildMenuPanelScript menu = SelectFloor();
		// the plot's bare ground: no floor there
		TerrainBlock from = Ground(2, 2), to = Ground(4, 2);
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot(menu, "uiSelectButtonsWalls", 0));
		int before = Blueprints;
		Drag(Above(from), Above(to));
		Assert.Equal(before, Blueprints);
		CloseMenu(menu);
	}

	[Fact]
	public void J15_FencesDraggedOverTheGroundBecomeBlueprintsOnTheHost()
	{
		HashSet<BuildComponentPre> found = Snapshot();
		UIBuildMenuPanelScript menu = SelectFloor();
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFences(Slot(menu, "uiSelectButtonsFences", 0));
		Assert.Equal(PlayerBuildController.BC_TYPE.FENCE, MainManager.MainPlayer.PlayerBuildController.BCType);
		TerrainBlock from = Ground(2, 2), to = Ground(4, 2);
		int before = Blueprints;
		Drag(Above(from), Above(to));
		Assert.Equal(before + 3, Blueprints);
		CloseMenu(menu);
		CancelBlueprintsSince(found);
	}

	[Fact]
	public void J19_DestroyDraggedOverBlueprintsRemovesThemOnTheHost()
	{
		UIBuildMenuPanelScript menu = SelectFloor();
		TerrainBlock from = Ground(2, 2), to = Ground(4, 2);
		int placed = Blueprints;
		Drag(from, to);
		int before = Blueprints;
		Assert.Equal(placed + 3, before);
		menu.ButtonActionDestroyBuildComponent();
		menu.ButtonActionDestroyModeBlocks();
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		Assert.Equal(PlayerBuildController.MODE.DESTROY, build.Mode);
		// the drag holds its blocks while Fire1 is down (the hovering mouse no longer moves them)
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		build.OnFire1Down();
		press.TerrainBlockStart = from;
		press.TerrainBlockEnd = to;
		WorldFixture.RunFrames(2);
		build.OnFire1Up();
		WorldFixture.RunFrames(3);
		Assert.Equal(before - 3, Blueprints);
		menu.ButtonActionDestroyBuildComponent();
		CloseMenu(menu);
	}
}
