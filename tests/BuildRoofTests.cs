// J16: a roof dragged over a walled room from the build menu's roofs tab (area mode, E cycling the height type), J15: a chimney
// beside it, J17: a door in a wall's door frame; the drags go through PlayerBuildController's Fire1 handlers and
// NetworkBuildingManager's message to the host, as the mouse drives them, and the colonists build them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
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

	static void CloseMenu()
	{
		Menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
	}

	static PointerEventData Pointer => (PointerEventData)typeof(UIManager).GetField("pointerEventData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainManager.UIManager);

	// A walled room on the test's plot (3 x 3 from its column (2, 3)) whose front wall's middle is a door frame (wall slot 4): the
	// colonists who build it walk out through the doorway.
	static TerrainBlock RoomWithDoorway()
	{
		SelectFloor();
		TerrainBlock floor = WorldFixture.Plot.Ground(2, 3);
		Drag(floor, At(floor, 2, 0, 2));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot("uiSelectButtonsWalls", 0));
		Drag(At(floor, 0, 1, 2), At(floor, 2, 1, 2));
		Drag(At(floor, 0, 1, 0), At(floor, 0, 1, 2));
		Drag(At(floor, 2, 1, 0), At(floor, 2, 1, 2));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot("uiSelectButtonsWalls", 4));
		Drag(At(floor, 1, 1, 0), At(floor, 1, 1, 0));
		return floor;
	}

	// Build menu → Doors → the wooden door; research unlocks it (J28): its lock is lifted as the finished research lifts it, and
	// the returned state puts back.
	static bool PickDoor()
	{
		Item door = ItemDataBase.GetItemByID(4200);
		bool locked = ItemExplorationManager.IsItemScieneWithOutDebugLocked(door);
		ItemExplorationManager.ChanceItemLockedByScience(door, false, ItemExplorationManager.ITEM_LOCK_TYPE.DEFAULT, 0);
		UIGameClickAllowedPanel.IS_ON = true;
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		Menu.ButtonActionBuildComponentsDoors();
		List<UIBuildSelectSectionPanelScript> sections = (List<UIBuildSelectSectionPanelScript>)typeof(UIBuildMenuTabGeneralPanelScript)
			.GetField("uiSectionSlots", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Menu.UIBuildMenuTabGeneralPanelScript);
		sections.Find(x => x.uiBuildSlots.Count > 0 && x.uiBuildSlots[0].LinkedItemBuildComponent?.PSIItem.ID == 4200).uiBuildSlots[0].OnPointerDown(Pointer);
		Assert.Equal("Wooden door", Build.BuildFurnitureInfoTotal.ItemBuildComponent.PSIItem.Title);
		return locked;
	}

	static void RelockDoor(bool locked)
	{
		ItemExplorationManager.ChanceItemLockedByScience(ItemDataBase.GetItemByID(4200), locked, ItemExplorationManager.ITEM_LOCK_TYPE.DEFAULT, 0);
	}

	static void Place(TerrainBlock block)
	{
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		press.TerrainBlockStart = block;
		press.TerrainBlockEnd = block;
		WorldFixture.RunFrames(2);
		Build.OnFire1Down();
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
	}

	// Game time at fast speed until the colonists have built every blueprint this test placed.
	static void BuildAll(HashSet<BuildComponentPre> found)
	{
		WorldFixture.ReadyColonists(1001, 10);
		WorldFixture.ReadyColonists(1000, 80);
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		try { WorldFixture.WorkUntil(() => !Blueprints.Exists(b => !found.Contains(b)), 6000); }
		finally { MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00(); }
		List<BuildComponentPre> left = Blueprints.FindAll(b => !found.Contains(b));
		Assert.True(left.Count == 0, "not built: " + string.Join(", ", left.ConvertAll(b => b.GetType().Name + " " + b.TerrainBlock.TerrainBlockIndex + " full " + b.IsReadyForBuild()))
			+ "; " + NTTimeManager.TimeAndDateString + " " + string.Join(",", NpcManager.NpcsMainPlayer.ConvertAll(n => n.NpcJobController.CurrentJob + "@" + n.NpcMoveController.GetCurrentTerrainBlock().TerrainBlockIndex)));
	}

	[Fact]
	public void J16_RoofWithEChangingItsHeightAndAChimneyBesideItOverAWalledRoomAreBuiltByTheColonists()
	{
		HashSet<BuildComponentPre> found = new HashSet<BuildComponentPre>(Blueprints);
		BuildingManager built = MainManager.BuildingManager;
		int roofs = built.BuildComponentsRoof.Count, chimneys = built.BuildComponentsChimney.Count, walls = built.BuildComponentsWall.Count;
		TerrainBlock floor = RoomWithDoorway();
		Assert.Equal(7, Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreWall).Count);
		Assert.Single(Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreDoorFrame));
		Menu.ButtonActionBuildComponentsRoofs();
		UIBuildMenuTabRoofPanelScript tab = Menu.UIBuildMenuTabRoofPanelScript;
		tab.ButtonActionAreaMode(tab.uiAreaModeSlots[0]);
		Assert.Equal(PlayerBuildController.BC_TYPE.ROOF, Build.BCType);
		Assert.Equal(BuildRoofManager.ROOFBUILDMODE.STRAIGHT, built.BuildRoofManager.CurrentRoofBuildMode);
		BuildRoofManager.ROOFHEIGHTTYPE height = built.BuildRoofManager.CurrentRoofHeightType;
		Build.UpdateE();
		Assert.NotEqual(height, built.BuildRoofManager.CurrentRoofHeightType);
		// the roof lies on the storey's top block, over the walls' tops, on the room's first two rows: Fire1 down takes the start
		// block, the drag then holds the end block while the mouse moves
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		press.TerrainBlockStart = At(floor, 0, 3, 0);
		WorldFixture.RunFrames(2);
		Build.OnFire1Down();
		press.TerrainBlockEnd = At(floor, 2, 3, 1);
		WorldFixture.RunFrames(2);
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
		List<BuildComponentPre> roofPres = Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreRoof);
		Assert.Equal(6, roofPres.Count);
		Assert.All(roofPres, r => Assert.Equal(floor.TerrainBlockIndex.y + 3, r.TerrainBlock.TerrainBlockIndex.y));
		// the chimney slot (the construction tab's fourth fence slot), over the free top block beside the roof
		Menu.ButtonActionBuildComponentsConstruction();
		Slot("uiSelectButtonsFences", 3).OnPointerDown(Pointer);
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

		BuildAll(found);
		Assert.Equal(walls + 7, built.BuildComponentsWall.Count);
		Assert.Equal(roofs + 6, built.BuildComponentsRoof.Count);
		Assert.Contains(built.BuildComponentsRoof, r => r.TerrainBlock == At(floor, 0, 3, 0));
		Assert.Equal(chimneys + 1, built.BuildComponentsChimney.Count);
		Assert.Same(spot, built.BuildComponentsChimney[chimneys].TerrainBlock);
	}

	[Fact]
	public void J16_RoofChunksTornDownFreeTheMeshesMadeAtTheirSetup()
	{
		// a roof and a pre roof chunk as their setup makes them: a shared mesh on each filter, then torn down
		MeshFilter Filter(string name) { MeshFilter f = new GameObject(name).AddComponent<MeshFilter>(); f.sharedMesh = new Mesh(); return f; }
		BuildComponentChunkRoof chunk = new BuildComponentChunkRoof { MeshFilterRoof = Filter("RoofMesh"), MeshFilterBase = Filter("RoofBaseMesh") };
		BuildComponentChunkPreRoof chunkPre = new BuildComponentChunkPreRoof { MeshFilterRoof = Filter("RoofMeshPre"), MeshFilterBase = Filter("RoofBaseMeshPre") };
		Mesh[] meshes = { chunk.MeshFilterRoof.sharedMesh, chunk.MeshFilterBase.sharedMesh, chunkPre.MeshFilterRoof.sharedMesh, chunkPre.MeshFilterBase.sharedMesh };
		chunk.DestroyAll();
		chunkPre.DestroyAll();
		Assert.All(meshes, m => Assert.True(m == null));
	}

	[Fact]
	public void J17_DoorPlacedUnderAWallsDoorFrameIsBuiltOnceTheFrameStands()
	{
		HashSet<BuildComponentPre> found = new HashSet<BuildComponentPre>(Blueprints);
		BuildingManager built = MainManager.BuildingManager;
		int frames = built.BuildComponentsDoorFrame.Count, doors = built.BuildComponentsDoor.Count;
		// a floor row on the plot, a wall at each end and the door frame between them (the row before it free: the colonists
		// build the door from there)
		SelectFloor();
		TerrainBlock floor = WorldFixture.Plot.Ground(2, 3);
		Drag(floor, At(floor, 2, 0, 0));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot("uiSelectButtonsWalls", 0));
		Drag(At(floor, 0, 1, 0), At(floor, 0, 1, 0));
		Drag(At(floor, 2, 1, 0), At(floor, 2, 1, 0));
		Menu.UIBuildMenuTabConstructionPanelScript.ButtonActionWalls(Slot("uiSelectButtonsWalls", 4));
		TerrainBlock doorway = At(floor, 1, 1, 0);
		Drag(doorway, doorway);
		Assert.Single(Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreDoorFrame && b.TerrainBlock == doorway));
		CloseMenu();
		bool locked = PickDoor();
		try
		{
			// the door's blueprint waits in the doorway until the colonists have built the frame over it; they build the door from
			// the block in front of it
			Place(doorway);
			Assert.Single(Blueprints.FindAll(b => !found.Contains(b) && b is BuildComponentPreDoor && b.TerrainBlock == doorway));
			CloseMenu();
			BuildAll(found);
		}
		finally { RelockDoor(locked); }
		Assert.Equal(frames + 1, built.BuildComponentsDoorFrame.Count);
		Assert.Equal(doors + 1, built.BuildComponentsDoor.Count);
		Assert.Same(doorway, built.BuildComponentsDoor[doors].TerrainBlock);
	}

	[Fact]
	public void J17_DoorWithoutADoorFrameOverItIsRefused()
	{
		HashSet<BuildComponentPre> found = new HashSet<BuildComponentPre>(Blueprints);
		// the plot's bare ground, and the door over it
		TerrainBlock ground = WorldFixture.Plot.Ground(2, 2);
		bool locked = PickDoor();
		try
		{
			BIC.BICS.Clear();
			Place(At(ground, 1, 1, 1));
			Assert.False(Build.BuildFurnitureInfoTotal.IsAnyValid());
			Assert.Contains(BIC.BUILD_INVALID_REASON.REQ_DF, BIC.BICS);
			Assert.DoesNotContain(Blueprints, b => !found.Contains(b));
		}
		finally { RelockDoor(locked); CloseMenu(); }
	}
}
