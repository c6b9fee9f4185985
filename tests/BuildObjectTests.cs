// J17, J20: objects picked from the build menu's tabs (a workbench, a bed), turned with Q and placed with Fire1
// through PlayerBuildController and NetworkBuildingManager's message to the host; a built bed's panel.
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
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		tab();
		List<UIBuildSelectSectionPanelScript> sections = Part<List<UIBuildSelectSectionPanelScript>>(Menu.UIBuildMenuTabGeneralPanelScript, "uiSectionSlots");
		sections[section].uiBuildSlots[0].OnPointerDown(Part<PointerEventData>(MainManager.UIManager, "pointerEventData"));
	}

	// The mouse over the block above the ground beside the first colonist (the preview follows), then Fire1 down and up.
	static TerrainBlock Place(float dx, float dz)
	{
		TerrainBlock block = TF.GetTerrainBlockByGlobalPosition(NpcManager.NpcsMainPlayer[0].transform.position + new Vector3(dx, 0.5f, dz));
		MainManager.MainPlayer.PressPlaneController.TerrainBlockStart = block;
		MainManager.MainPlayer.PressPlaneController.TerrainBlockEnd = block;
		WorldFixture.RunFrames(2);
		Build.OnFire1Down();
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
		return block;
	}

	static void CloseMenu()
	{
		Menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
	}

	[Fact]
	public void J17_WorkbenchFromCraftTabTurnedWithQBecomesATurnedBlueprintOnTheHost()
	{
		Pick(Menu.ButtonActionBuildComponentsCraftTables, 4);
		Assert.Equal("Workbench", Build.BuildFurnitureInfoTotal.ItemBuildComponent.PSIItem.Title);
		Assert.Equal(PlayerBuildController.MODE.BUILD, Build.Mode);
		Build.KeyActionQ();
		Assert.Equal(BuildComponentBase.ROATATION_TYPE.DEG_90, Build.BuildFurnitureInfoTotal.RotationType);
		int before = Blueprints;
		TerrainBlock block = Place(-5f, 5f);
		Assert.Equal(before + 1, Blueprints);
		BuildComponentPre blueprint = MainManager.BuildingManager.BuildPreManager.BuildComponentsPre[before];
		Assert.IsType<BuildComponentPreCraft>(blueprint);
		Assert.Same(block, blueprint.TerrainBlock);
		Assert.Equal(BuildComponentBase.ROATATION_TYPE.DEG_90, blueprint.RotationType);
		CloseMenu();
	}

	[Fact]
	public void J17_ObjectOnABlockAnotherBlueprintTakesIsRefused()
	{
		Pick(Menu.ButtonActionBuildComponentsFurniture, 1);
		Assert.Equal("Bed", Build.BuildFurnitureInfoTotal.ItemBuildComponent.PSIItem.Title);
		int before = Blueprints;
		Place(-5f, 8f);
		Assert.Equal(before + 1, Blueprints);
		Place(-5f, 8f);
		Assert.Equal(before + 1, Blueprints);
		CloseMenu();
	}

	[Fact]
	public void J20_BuiltBedsPanelChangesPriorityForbidAndOwner()
	{
		Pick(Menu.ButtonActionBuildComponentsFurniture, 1);
		int beds = MainManager.BuildingManager.BuildComponentsBed.Count;
		Place(-8f, 5f);
		CloseMenu();
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.RunFramesUntil(() => MainManager.BuildingManager.BuildComponentsBed.Count > beds, 4000);
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
		Assert.Equal(beds + 1, MainManager.BuildingManager.BuildComponentsBed.Count);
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
		Assert.Same(owner, bed.BedSlots[0].ReferencedNpc);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}
}
