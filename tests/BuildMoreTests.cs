// J19 move and J15 stair: a built bed moved through its panel's Move button and a click (a blueprint linked to it on the
// host), the move cancelled, moved again and carried out by the colonists; a stair from the Construction tab that the
// colonists supply and build.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class BuildMoreTests
{
	readonly WorldFixture world;

	public BuildMoreTests(WorldFixture world) { this.world = world; }

	static UIBuildMenuPanelScript Menu => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
	static UIBuildComponentPanelScript Panel => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript;
	static PlayerBuildController Build => MainManager.MainPlayer.PlayerBuildController;
	static List<BuildComponentPre> Blueprints => MainManager.BuildingManager.BuildPreManager.BuildComponentsPre;
	static PointerEventData Pointer => (PointerEventData)typeof(UIManager).GetField("pointerEventData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainManager.UIManager);

	// the mouse over the block (the preview follows), then Fire1 down and up
	static void Click(TerrainBlock block)
	{
		Point(block);
		Build.OnFire1Down();
		Build.OnFire1Up();
		WorldFixture.RunFrames(3);
	}

	static void Point(TerrainBlock block)
	{
		// the mouse above the horizon: the camera follows the player, and a hover over the world would set the blocks again
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		MainManager.MainPlayer.PressPlaneController.TerrainBlockStart = block;
		MainManager.MainPlayer.PressPlaneController.TerrainBlockEnd = block;
		WorldFixture.RunFrames(2);
	}

	static void Play(System.Func<bool> done, int maxFrames)
	{
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.WorkUntil(done, maxFrames);
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
	}

	[Fact]
	public void J19_BedMovedMoveCancelledThenMovedAgainAndColonistsCarryItOut()
	{
		WorldFixture.ReadyColonists(1000, 30);
		UIGameClickAllowedPanel.IS_ON = true;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		Menu.ButtonActionBuildComponentsFurniture();
		List<UIBuildSelectSectionPanelScript> sections = (List<UIBuildSelectSectionPanelScript>)typeof(UIBuildMenuTabGeneralPanelScript)
			.GetField("uiSectionSlots", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Menu.UIBuildMenuTabGeneralPanelScript);
		sections[1].uiBuildSlots[0].OnPointerDown(Pointer);
		// on the test's plot
		TerrainBlock from = WorldFixture.Plot.Above(2, 3);
		Click(from);
		Menu.ButtonActionClose();
		BuildComponentPre blueprint = Blueprints.Find(b => b.TerrainBlock == from);
		Assert.NotNull(blueprint);
		Play(() => MainManager.BuildingManager.BuildComponentsBed.Exists(b => b.TerrainBlock == from), 4000);
		BuildComponentBed bed = MainManager.BuildingManager.BuildComponentsBed.Find(b => b.TerrainBlock == from);
		Assert.NotNull(bed);

		// selected, Move, a click on the new spot: a blueprint linked to the bed
		MainManager.ModeChangeManager.SetModeBuildComponent(bed);
		Panel.ButtonActionMoveBuildComponent();
		Assert.Equal(PlayerBuildController.MODE.MOVE, Build.Mode);
		TerrainBlock to = WorldFixture.Plot.Above(5, 6);
		Click(to);
		Assert.NotNull(BuildMoveManager.GetBuildMoveInfo(bed));
		Assert.Contains(Blueprints, b => b.TerrainBlock == to);

		// Cancel move: the blueprint goes, the bed stays
		MainManager.ModeChangeManager.SetModeBuildComponent(bed);
		Panel.ButtonActionMoveBuildComponentCancel();
		WorldFixture.RunFrames(5);
		Assert.Null(BuildMoveManager.GetBuildMoveInfo(bed));
		Assert.DoesNotContain(Blueprints, b => b.TerrainBlock == to);

		// moved again: the colonists carry it out, the bed stands at the new spot
		MainManager.ModeChangeManager.SetModeBuildComponent(bed);
		Panel.ButtonActionMoveBuildComponent();
		Click(to);
		MainManager.ModeChangeManager.SetModeNull();
		UIGameClickAllowedPanel.IS_ON = false;
		Play(() => MainManager.BuildingManager.BuildComponentsBed.Exists(b => b.TerrainBlock == to), 6000);
		Assert.Contains(MainManager.BuildingManager.BuildComponentsBed, b => b.TerrainBlock == to);
		Assert.DoesNotContain(MainManager.BuildingManager.BuildComponentsBed, b => b.TerrainBlock == from);
	}

	[Fact]
	public void J19_MovedBedsBlueprintTakesAtLeastTheBedsBuildTime()
	{
		BuildComponentBed bed = WorldFixture.PlaceAndBuild<BuildComponentBed>(4000, () => MainManager.BuildingManager.BuildComponentsBed.Count);
		Assert.NotNull(bed);
		// selected, Move, a click on a spot across the test's plot: the blueprint's build time grows from the bed's own with the
		// distance
		UIGameClickAllowedPanel.IS_ON = true;
		MainManager.ModeChangeManager.SetModeBuildComponent(bed);
		Panel.ButtonActionMoveBuildComponent();
		TerrainBlock to = WorldFixture.Plot.Above(6, 6);
		Click(to);
		BuildComponentPre blueprint = Blueprints.Find(b => b.TerrainBlock == to);
		Assert.NotNull(blueprint);
		float required = blueprint.NTProgressController.RequiredUnits;
		MainManager.ModeChangeManager.SetModeBuildComponent(bed);
		Panel.ButtonActionMoveBuildComponentCancel();
		MainManager.ModeChangeManager.SetModeNull();
		UIGameClickAllowedPanel.IS_ON = false;
		WorldFixture.RunFrames(5);
		Assert.True(required > bed.ItemBuildComponent.PSIBuildInfo.BuildTime, "move time " + required + ", build time " + bed.ItemBuildComponent.PSIBuildInfo.BuildTime);
	}

	[Fact]
	public void J15_StairFromConstructionTabIsSuppliedAndBuiltByColonists()
	{
		WorldFixture.ReadyColonists(1000, 30);
		UIGameClickAllowedPanel.IS_ON = true;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		Menu.ButtonActionBuildComponentsConstruction();
		((List<UIBuildSelectSlotPanelScript>)typeof(UIBuildMenuTabConstructionPanelScript).GetField("uiSelectButtonsStairs", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(Menu.UIBuildMenuTabConstructionPanelScript))[0].OnPointerDown(Pointer);
		Assert.IsType<ItemBuildComponentStair>(Build.BuildFurnitureInfoTotal.ItemBuildComponent);
		// a stair on the test's plot, whose foot the colonists can stand at
		TerrainBlock block = WorldFixture.Plot.Above(3, 3);
		Click(block);
		BuildComponentPre stair = Blueprints.Find(b => b is BuildComponentPreStair && b.TerrainBlock == block);
		Assert.NotNull(stair);
		float rotation = 0f;
		Assert.NotNull(stair.GetValidTerrainBlockForNpcBuild(NpcManager.NpcsMainPlayer[0], ref rotation));
		Menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
		Play(() => MainManager.BuildingManager.BuildComponentsStair.Exists(b => b.TerrainBlock == block), 4000);
		Assert.True(MainManager.BuildingManager.BuildComponentsStair.Exists(b => b.TerrainBlock == block), "stair at " + block.TerrainBlockIndex + " not built; "
			+ NTTimeManager.TimeAndDateString + ", blueprints " + string.Join(",", Blueprints.Select(b => b.GetType().Name + b.TerrainBlock.TerrainBlockIndex + " full " + b.BCIB.IsFull))
			+ ", colonists " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.transform.position + " " + n.NpcJobController.CurrentJob)));
	}
}
