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
		press.TerrainBlockStart = start;
		press.TerrainBlockEnd = end;
		WorldFixture.RunFrames(2);
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		build.OnFire1Down();
		build.OnFire1Up();
		WorldFixture.RunFrames(3);
	}

	[Fact]
	public void J15_FloorDraggedOverGroundBecomesBlueprintsOnTheHost()
	{
		Vector3 colonist = NpcManager.NpcsMainPlayer[0].transform.position;
		UIGameClickAllowedPanel.IS_ON = true;
		UIBuildMenuPanelScript menu = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		menu.ButtonActionBuildComponentsConstruction();
		ItemBuildComponent floor = BuildWallManager.ItemBuildComponents[new Vector2Int(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0)];
		// the scene's floor prefabs hold their parts (the start's blank prefab lacks them)
		floor.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFoundation>();
		floor.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreFoundation>();
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFloors(null);
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		Assert.Equal(PlayerBuildController.BC_TYPE.FOUNDATION, build.BCType);

		int before = MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count;
		// the ground block under the colonists' feet and two blocks on: a 3x3 floor
		TerrainBlock start = TF.GetTerrainBlockByGlobalPosition(colonist + new Vector3(3f, -0.5f, -3f));
		TerrainBlock end = TF.GetTerrainBlockByGlobalPosition(colonist + new Vector3(5f, -0.5f, -1f));
		Drag(start, end);
		Assert.Equal(before + 9, MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count);

		menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
	}
}
