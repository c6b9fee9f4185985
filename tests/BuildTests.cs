// J15-J20: building from the build menu (J15 walls, fences; J19 destroy); the drag goes through PlayerBuildController's Fire1 handlers and
// NetworkBuildingManager's message to the host, as the mouse drives them.
using System.Collections.Generic;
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

	// The ground block beside the first colonist, offset by (dx, dz).
	static TerrainBlock Ground(float dx, float dz)
	{
		return TF.GetTerrainBlockByGlobalPosition(NpcManager.NpcsMainPlayer[0].transform.position + new Vector3(dx, -0.5f, dz));
	}

	static int Blueprints => MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count;

	[Fact]
	public void J15_FloorDraggedOverGroundBecomesBlueprintsOnTheHost()
	{
		UIBuildMenuPanelScript menu = SelectFloor();
		Assert.Equal(PlayerBuildController.BC_TYPE.FOUNDATION, MainManager.MainPlayer.PlayerBuildController.BCType);
		int before = Blueprints;
		Drag(Ground(3f, -3f), Ground(5f, -1f));
		Assert.Equal(before + 9, Blueprints);
		CloseMenu(menu);
	}

	[Fact]
	public void J15_DragOverGroundAlreadyTakenIsRefusedByThePreview()
	{
		UIBuildMenuPanelScript menu = SelectFloor();
		int before = Blueprints;
		Drag(Ground(3f, 1f), Ground(4f, 1f));
		Assert.Equal(before + 2, Blueprints);
		Drag(Ground(3f, 1f), Ground(4f, 1f));
		Assert.Equal(before + 2, Blueprints);
		CloseMenu(menu);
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
		UIBuildMenuPanelScript menu = SelectFloor();
		Drag(Ground(-5f, -3f), Ground(-3f, -3f));
		int before = Blueprints;
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot(menu, "uiSelectButtonsWalls", 0));
		Assert.Equal(PlayerBuildController.BC_TYPE.WALL, MainManager.MainPlayer.PlayerBuildController.BCType);
		Drag(Above(Ground(-5f, -3f)), Above(Ground(-3f, -3f)));
		Assert.Equal(before + 3, Blueprints);
		Assert.Equal(3, MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.FindAll(b => b is BuildComponentPreWall && b.TerrainBlock.TerrainBlockIndex.z == Above(Ground(-5f, -3f)).TerrainBlockIndex.z && b.TerrainBlock.TerrainBlockIndex.y == Above(Ground(-5f, -3f)).TerrainBlockIndex.y).Count);
		CloseMenu(menu);
	}

	[Fact]
	public void J15_WallWithNoFloorUnderItIsRefused()
	{
		UIBuildMenuPanelScript menu = SelectFloor();
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot(menu, "uiSelectButtonsWalls", 0));
		int before = Blueprints;
		Drag(Above(Ground(-5f, 5f)), Above(Ground(-3f, 5f)));
		Assert.Equal(before, Blueprints);
		CloseMenu(menu);
	}

	[Fact]
	public void J15_FencesDraggedOverTheGroundBecomeBlueprintsOnTheHost()
	{
		UIBuildMenuPanelScript menu = SelectFloor();
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFences(Slot(menu, "uiSelectButtonsFences", 0));
		Assert.Equal(PlayerBuildController.BC_TYPE.FENCE, MainManager.MainPlayer.PlayerBuildController.BCType);
		int before = Blueprints;
		Drag(Above(Ground(-1f, 7f)), Above(Ground(1f, 7f)));
		Assert.Equal(before + 3, Blueprints);
		CloseMenu(menu);
	}

	[Fact]
	public void J19_DestroyDraggedOverBlueprintsRemovesThemOnTheHost()
	{
		UIBuildMenuPanelScript menu = SelectFloor();
		Drag(Ground(-5f, -7f), Ground(-3f, -7f));
		int before = Blueprints;
		menu.ButtonActionDestroyBuildComponent();
		menu.ButtonActionDestroyModeBlocks();
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		Assert.Equal(PlayerBuildController.MODE.DESTROY, build.Mode);
		// the drag holds its blocks while Fire1 is down (the hovering mouse no longer moves them)
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		build.OnFire1Down();
		press.TerrainBlockStart = Ground(-5f, -7f);
		press.TerrainBlockEnd = Ground(-3f, -7f);
		WorldFixture.RunFrames(2);
		build.OnFire1Up();
		WorldFixture.RunFrames(3);
		Assert.Equal(before - 3, Blueprints);
		menu.ButtonActionDestroyBuildComponent();
		CloseMenu(menu);
	}
}
