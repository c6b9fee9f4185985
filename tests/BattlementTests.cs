// J15: battlements from the build menu's Construction tab (the third fence slot): a battlement hangs over the edge of a floor,
// above an empty block (BuildBattlementsManager.CheckBuildComponentBattlementValid). A walled room's upper floor (the floor slot
// over the walls' tops) gives that edge; the drags go through PlayerBuildController's Fire1 handlers and NetworkBuildingManager's
// message to the host, as the mouse drives them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class BattlementTests
{
	readonly WorldFixture world;

	public BattlementTests(WorldFixture world) { this.world = world; }

	static UIBuildMenuPanelScript Menu => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
	static PlayerBuildController Build => MainManager.MainPlayer.PlayerBuildController;
	static List<BuildComponentPre> Blueprints => MainManager.BuildingManager.BuildPreManager.BuildComponentsPre;

	static TerrainBlock At(TerrainBlock tb, int dx, int dy, int dz) => TF.GetTerrainBlockAtIndex(tb.TerrainBlockIndex + new Vector3Int(dx, dy, dz));

	// The start and end block as the hovering mouse sets them (the mouse above the horizon, so a hover does not set them again).
	static void Hover(TerrainBlock start, TerrainBlock end)
	{
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		press.TerrainBlockStart = start;
		press.TerrainBlockEnd = end;
		WorldFixture.RunFrames(2);
	}

	static void Drag(TerrainBlock start, TerrainBlock end)
	{
		Hover(start, end);
		Build.OnFire1Down();
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
	}

	static UIBuildSelectSlotPanelScript Slot(string list, int index)
	{
		FieldInfo f = typeof(UIBuildMenuTabConstructionPanelScript).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic);
		return ((List<UIBuildSelectSlotPanelScript>)f.GetValue(Menu.UIBuildMenuTabConstructionPanelScript))[index];
	}

	static PointerEventData Pointer => (PointerEventData)typeof(UIManager).GetField("pointerEventData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainManager.UIManager);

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

	static void CloseMenu()
	{
		Menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
	}

	[Fact]
	public void J15_BattlementsAlongAnUpperFloorsEdgeAreTakenByTheHostAndRefusedOnFlatGround()
	{
		HashSet<BuildComponentPre> found = new HashSet<BuildComponentPre>(Blueprints);
		int battlements = BuildBattlementsManager.TerrainBlockBattlementDatas.Count;
		// a walled room on the test's plot (a door frame in the front wall's middle, for the colonists inside), its upper floor
		// on the walls' tops
		SelectFloor();
		TerrainBlock floor = WorldFixture.Plot.Ground(2, 3);
		Drag(floor, At(floor, 2, 0, 2));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot("uiSelectButtonsWalls", 0));
		Drag(At(floor, 0, 1, 2), At(floor, 2, 1, 2));
		Drag(At(floor, 0, 1, 0), At(floor, 0, 1, 2));
		Drag(At(floor, 2, 1, 0), At(floor, 2, 1, 2));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot("uiSelectButtonsWalls", 4));
		Drag(At(floor, 1, 1, 0), At(floor, 1, 1, 0));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFloors(null);
		Drag(At(floor, 0, 3, 0), At(floor, 2, 3, 2));
		Assert.Equal(18, Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreFoundation).Count);

		Slot("uiSelectButtonsFences", 2).OnPointerDown(Pointer);
		Assert.Equal(PlayerBuildController.BC_TYPE.BATTLEMENT, Build.BCType);
		BuildBattlementInfoTotal preview = Build.BuildBattlementInfoTotal;
		// on flat ground beside the room the block under each battlement is the ground: the preview refuses it, nothing is sent
		int before = Blueprints.Count;
		Drag(At(floor, 0, 1, -2), At(floor, 2, 1, -2));
		Assert.Equal(before, Blueprints.Count);
		// over the upper floor's front row: each battlement one block out (rotation 0), above the empty block before the front wall
		Hover(At(floor, 0, 4, 0), At(floor, 2, 4, 0));
		Assert.Equal(3, preview.BuildBattlementInfosSingle.Count);
		Assert.True(preview.BuildBattlementInfosSingle.TrueForAll(b => b.IsBuildingValid));
		Drag(At(floor, 0, 4, 0), At(floor, 2, 4, 0));
		List<BuildComponentPre> pres = Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreBattlement);
		Assert.Equal(3, pres.Count);
		Assert.Contains(pres, b => b.TerrainBlock == At(floor, 0, 4, -1));
		// a planned battlement is found by its block and rotation
		BuildComponentPre planned = pres.Find(b => b.TerrainBlock == At(floor, 0, 4, -1));
		Assert.Same(planned, MainManager.BuildingManager.BuildPreManager.GetBuildComponentPreBattlementAtTerrainBlock(planned.TerrainBlock, planned.RotationType));
		CloseMenu();
		Assert.True(BuildBattlementsManager.TerrainBlockBattlementDatas.Count == battlements);

		// the blueprints are cancelled as the blueprint panel's destroy button does (the colonists' build, up a stair, is J15's input file's)
		foreach (BuildComponentPre pre in Blueprints.FindAll(b => !found.Contains(b)))
		{
			Build.DestroyBuildComponentsInfoTotal.ExecuteOnOneBuildComponentPre(pre);
		}
		WorldFixture.RunFramesUntil(() => !Blueprints.Exists(b => !found.Contains(b)), 50);
		Assert.DoesNotContain(Blueprints, b => !found.Contains(b));
	}
}
