// J16: a roof dragged over a walled room from the build menu's roofs tab (area mode, E cycling the height type); the drag goes
// through PlayerBuildController's Fire1 handlers and NetworkBuildingManager's message to the host, as the mouse drives them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class BuildRoofTests
{
	readonly WorldFixture world;

	public BuildRoofTests(WorldFixture world) { this.world = world; }

	static UIBuildMenuPanelScript Menu => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
	static PlayerBuildController Build => MainManager.MainPlayer.PlayerBuildController;
	static List<BuildComponentPre> Blueprints => MainManager.BuildingManager.BuildPreManager.BuildComponentsPre;

	// The drag from start to end block as the hovering mouse sets them, then Fire1 down and up.
	static void Drag(TerrainBlock start, TerrainBlock end)
	{
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		// the mouse above the horizon: a hover over the world would set the blocks again
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		press.TerrainBlockStart = start;
		press.TerrainBlockEnd = end;
		WorldFixture.RunFrames(2);
		Build.OnFire1Down();
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
	}

	static TerrainBlock At(TerrainBlock tb, int dx, int dy, int dz) => TF.GetTerrainBlockAtIndex(tb.TerrainBlockIndex + new Vector3Int(dx, dy, dz));

	// Build menu → Construction → the floor slot, with the pointer over the game world.
	static void SelectFloor()
	{
		UIGameClickAllowedPanel.IS_ON = true;
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		Menu.ButtonActionBuildComponentsConstruction();
		ItemBuildComponent floor = BuildWallManager.ItemBuildComponents[new Vector2Int(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0)];
		floor.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFoundation>();
		floor.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreFoundation>();
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFloors(null);
	}

	static UIBuildSelectSlotPanelScript Slot(string list, int index)
	{
		FieldInfo f = typeof(UIBuildMenuTabConstructionPanelScript).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic);
		return ((List<UIBuildSelectSlotPanelScript>)f.GetValue(Menu.UIBuildMenuTabConstructionPanelScript))[index];
	}

	// The blueprints a test placed are cancelled as the blueprint panel's destroy button does.
	static void CancelBlueprintsSince(HashSet<BuildComponentPre> found)
	{
		foreach (BuildComponentPre pre in Blueprints.FindAll(b => !found.Contains(b)))
		{
			Build.DestroyBuildComponentsInfoTotal.ExecuteOnOneBuildComponentPre(pre);
		}
		WorldFixture.RunFramesUntil(() => !Blueprints.Exists(b => !found.Contains(b)), 50);
		Assert.DoesNotContain(Blueprints, b => !found.Contains(b));
	}

	static void CloseMenu()
	{
		Menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
	}

	// A floor with walls on its four edges: the room's floor corner.
	static TerrainBlock WalledRoom(int dx, int dz)
	{
		SelectFloor();
		// a 3 x 3 area the floor preview takes whole, with no item lying where a wall goes
		TerrainBlock floor = BuildTests.FreeFloorArea(dx, dz, 2, 2).Item1;
		Drag(floor, At(floor, 2, 0, 2));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot("uiSelectButtonsWalls", 0));
		Drag(At(floor, 0, 1, 0), At(floor, 2, 1, 0));
		Drag(At(floor, 0, 1, 2), At(floor, 2, 1, 2));
		Drag(At(floor, 0, 1, 0), At(floor, 0, 1, 2));
		Drag(At(floor, 2, 1, 0), At(floor, 2, 1, 2));
		return floor;
	}

	[Fact]
	public void J16_RoofDraggedOverAWalledRoomWithEChangingTheHeightBecomesRoofBlueprintsOnTheHost()
	{
		HashSet<BuildComponentPre> found = new HashSet<BuildComponentPre>(Blueprints);
		TerrainBlock floor = WalledRoom(4, 4);
		Assert.Equal(8, Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreWall).Count);
		Menu.ButtonActionBuildComponentsRoofs();
		UIBuildMenuTabRoofPanelScript tab = Menu.UIBuildMenuTabRoofPanelScript;
		tab.ButtonActionAreaMode(tab.uiAreaModeSlots[0]);
		Assert.Equal(PlayerBuildController.BC_TYPE.ROOF, Build.BCType);
		Assert.Equal(BuildRoofManager.ROOFBUILDMODE.STRAIGHT, MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode);
		BuildRoofManager.ROOFHEIGHTTYPE height = MainManager.BuildingManager.BuildRoofManager.CurrentRoofHeightType;
		Build.UpdateE();
		Assert.NotEqual(height, MainManager.BuildingManager.BuildRoofManager.CurrentRoofHeightType);
		// the roof lies on the storey's top block, over the walls' tops
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		press.TerrainBlockStart = At(floor, 0, 3, 0);
		WorldFixture.RunFrames(2);
		// Fire1 down takes the start block; the drag then holds the end block while the mouse moves
		Build.OnFire1Down();
		press.TerrainBlockEnd = At(floor, 2, 3, 2);
		WorldFixture.RunFrames(2);
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
		List<BuildComponentPre> roofs = Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreRoof);
		Assert.Equal(9, roofs.Count);
		Assert.All(roofs, r => Assert.Equal(floor.TerrainBlockIndex.y + 3, r.TerrainBlock.TerrainBlockIndex.y));
		CloseMenu();
		CancelBlueprintsSince(found);
	}

	[Fact]
	public void J15_ChimneyFromConstructionTabStandsBesideARoofOverAWalledRoom()
	{
		HashSet<BuildComponentPre> found = new HashSet<BuildComponentPre>(Blueprints);
		TerrainBlock floor = WalledRoom(4, -8);
		Menu.ButtonActionBuildComponentsRoofs();
		Menu.UIBuildMenuTabRoofPanelScript.ButtonActionAreaMode(Menu.UIBuildMenuTabRoofPanelScript.uiAreaModeSlots[0]);
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		// a roof over the room's first two rows: the third row's top blocks stay free
		press.TerrainBlockStart = At(floor, 0, 3, 0);
		WorldFixture.RunFrames(2);
		Build.OnFire1Down();
		press.TerrainBlockEnd = At(floor, 2, 3, 1);
		WorldFixture.RunFrames(2);
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
		Assert.Equal(6, Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreRoof).Count);
		// the chimney slot (the construction tab's fourth fence slot), over a free top block beside the roof
		Menu.ButtonActionBuildComponentsConstruction();
		Slot("uiSelectButtonsFences", 3).OnPointerDown((UnityEngine.EventSystems.PointerEventData)typeof(UIManager).GetField("pointerEventData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainManager.UIManager));
		TerrainBlock spot = At(floor, 1, 3, 2);
		press.TerrainBlockStart = spot;
		press.TerrainBlockEnd = spot;
		WorldFixture.RunFrames(2);
		Assert.True(Build.BuildFurnitureInfoTotal.IsAnyValid());
		Build.OnFire1Down();
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
		Assert.Single(Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreChimney && b.TerrainBlock == spot));
		CloseMenu();
		CancelBlueprintsSince(found);
	}
}
