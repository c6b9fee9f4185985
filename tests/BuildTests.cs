// J15-J20: building from the build menu; the drag goes through PlayerBuildController's Fire1 handlers and
// NetworkBuildingManager's message to the host, as the mouse drives them.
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
}
