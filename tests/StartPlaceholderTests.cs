// The start's placeholders and designer values that made jobs fall short (player/SceneBuilder.cs, the input runner):
// a new bed's slots (J20), the item production panel's sections (J22), the settings sliders' ranges (J03), the top bar's
// temperature slot (J36), the colonists' hair colours (J26) and a focused input field after a click (J40).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class StartPlaceholderTests
{
	readonly WorldFixture world;

	public StartPlaceholderTests(WorldFixture world) { this.world = world; }

	// A new bed is unassigned (its slots' sleepers are set by the game only), and Fire1 with the mouse over it opens its panel.
	[Fact]
	public void J20_NewBedIsUnassignedAndFire1OverItOpensItsPanel()
	{
		BuildComponentBed bed = WorldFixture.PlaceAndBuild<BuildComponentBed>(4000, () => MainManager.BuildingManager.BuildComponentsBed.Count);
		// no slot holds a blank stand-in (a colonist with no bed is given the new one by the game)
		Assert.All(bed.BedSlots, slot => Assert.True(slot.ReferencedNpc == null || NpcManager.NpcsMainPlayer.Contains(slot.ReferencedNpc), slot.ReferencedNpc + ""));

		Fire1Over(bed.transform.position, () => Assert.Same(bed, MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.BuildComponent));
	}

	// Fire1 with the mouse over a world object (the build mode left, as the build menu's close does, which blocks the clicks on
	// the world while it is on), then the check of the panel it opened
	static void Fire1Over(Vector3 at, Action opened)
	{
		PlayerMoveController move = MainManager.MainPlayer.PlayerMoveController;
		(Vector3 position, Quaternion rotation) pose = (move.transform.position, move.transform.rotation);
		Vector3 mouse = Input.mousePosition;
		bool allowed = UIGameClickAllowedPanel.IS_ON;
		try
		{
			MainManager.ModeChangeManager.SetModeNull();
			move.JumpToPositionInstant(at, move.transform.rotation);
			WorldFixture.RunFrames(3);
			Assert.True(InputScript.RunLine(FormattableString.Invariant($"point {at.x} {at.y + 0.3f} {at.z}")));
			Assert.True(InputScript.RunLine("click UIGameClickAllowedPanel.OnPointerEnter MainManager.UIManager.pointerEventData"));
			Assert.True(InputScript.RunLine("press Fire1"));
			WorldFixture.RunFrames(3);
			opened();
		}
		finally
		{
			MainManager.ModeChangeManager.SetModeNull();
			UIGameClickAllowedPanel.IS_ON = allowed;
			Input.SetMousePosition(mouse);
			move.JumpToPositionInstant(pose.position, pose.rotation);
			WorldFixture.RunFrames(2);
		}
	}

	// The build data's one bed is a single bed: one slot, so the game gives a second colonist no place in a bed that is taken.
	[Fact]
	public void J20_BedTakesOneSleeperAndASecondColonistIsNotGivenIt()
	{
		BuildComponentBed bed = WorldFixture.PlaceAndBuild<BuildComponentBed>(4000, () => MainManager.BuildingManager.BuildComponentsBed.Count);
		Assert.Single(bed.BedSlots);
		bed.LinkNpcAutoServer(NpcManager.NpcsMainPlayer[0], 0, BuildComponentBed.AUTO_ASSIGN_TYPE.SELF);
		Assert.Null(AIF.SearchFreeBedNpcSlotOfBed(bed, NpcManager.NpcsMainPlayer[1]));
	}

	// A stored producible item updates the production panel's entries (AIItemProductionManager's late update) without an exception.
	[Fact]
	public void J22_StoredItemUpdatesTheProductionPanelWithoutException()
	{
		ItemResource stone = ItemDataBase.dataBase.Values.OfType<ItemResource>().First();
		MainManager.UIManager.UIItemProductionPanelScript.TryUpdateEntryFromTerrainZoneChange(NTSettings.MAIN_OWNER_ID, stone);
	}

	// A built fence takes its block (no step, and the ground under it is walked round); a fence door beside it, turned with Q onto
	// the fence, is a door: the ground under it is walked through by the door's pass mask.
	[Fact]
	public void J15_FenceBlocksItsBlockAndItsDoorTurnedWithQIsPassedAsADoor()
	{
		WorldFixture.ReadyColonists(1000, 30);
		Plot plot = WorldFixture.Plot;
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		PressPlaneController press = MainManager.MainPlayer.PressPlaneController;
		UIBuildMenuPanelScript menu = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
		var fences = (System.Collections.Generic.List<UIBuildSelectSlotPanelScript>)typeof(UIBuildMenuTabConstructionPanelScript)
			.GetField("uiSelectButtonsFences", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu.UIBuildMenuTabConstructionPanelScript);
		int blueprints = MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count;
		bool allowed = UIGameClickAllowedPanel.IS_ON;
		try
		{
			// build menu, construction tab, the fences' slots; the mouse above the horizon (a hover over the world would set the
			// blocks again), the blocks set as its drag sets them
			UIGameClickAllowedPanel.IS_ON = true;
			Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
			MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
			menu.ButtonActionBuildComponentsConstruction();
			menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFences(fences[0]);
			press.TerrainBlockStart = plot.Above(3, 3);
			press.TerrainBlockEnd = plot.Above(4, 3);
			WorldFixture.RunFrames(2);
			build.OnFire1Down();
			build.OnFire1Up();
			// the fence door west of the fence: unturned it would hang on the block north of it
			menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFences(fences[1]);
			press.TerrainBlockStart = press.TerrainBlockEnd = plot.Above(2, 3);
			WorldFixture.RunFrames(2);
			Assert.True(InputScript.RunLine("press Q"));
			WorldFixture.RunFrames(2);
			Assert.Equal(BuildComponentBase.ROATATION_TYPE.DEG_90, build.BuildFurnitureInfoTotal.RotationType);
			build.OnFire1Down();
			build.OnFire1Up();
			WorldFixture.RunFrames(3);
			Assert.Equal(blueprints + 3, MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Count);
		}
		finally
		{
			menu.ButtonActionClose();
			UIGameClickAllowedPanel.IS_ON = allowed;
		}
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.WorkUntil(() => MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentFenceDoor>(plot.Above(2, 3)) != null, 6000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
		BuildComponentFenceDoor door = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentFenceDoor>(plot.Above(2, 3));
		Assert.True(door != null, "no fence door; " + WorldFixture.Colonists);
		Assert.NotNull(MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentFence>(plot.Above(3, 3)));
		Assert.False(plot.Above(3, 3).IsWalkable);
		Assert.Null(plot.Ground(3, 3).TerrainNavLevel);
		Assert.Same(plot.Ground(2, 3), door.TerrainBlockDoorTrigger);
		Assert.True(door.TerrainBlockDoorTrigger.TerrainNavLevel.IsTPNL);
		Assert.Equal(door.TPNL, door.TerrainBlockDoorTrigger.TerrainNavLevel.TPNL);
	}

	// The move speed's slider takes the setting's range: 30 set through it is the setting.
	[Fact]
	public void J03_MoveSpeedSliderSetsASpeedAboveOne()
	{
		UISettingsControlsPanelScript panel = MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UISettingsControlsPanelScript;
		float before = Settings.MOVE_SPEED;
		try
		{
			panel.SliderMoveSpeed.Slider.value = 30f;
			panel.SliderActionMoveSpeed();
			Assert.Equal(30f, Settings.MOVE_SPEED);
		}
		finally
		{
			panel.SliderMoveSpeed.Slider.value = before;
			panel.SliderActionMoveSpeed();
		}
	}

	// The top bar's settings button opens the settings in the in-game menu (the window moves into it, out of its own parts).
	[Fact]
	public void J03_IngameSettingsOpenInTheIngameMenu()
	{
		UITopSettingsPanelScript settings = MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript;
		try
		{
			MainManager.UIManager.UITopMainPanelScript.ButtonActionInagmeSettingsPanel();
			Assert.True(settings.uiShiftHider.IS_ACTIVE);
			Assert.Same(settings.ParentIngameMenu, settings.transform.parent);
		}
		finally { MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll(); }
	}

	// Fire1 with the mouse over a bed's blueprint opens its blueprint panel: a blueprint is hit as its building is.
	[Fact]
	public void J14_Fire1OverABedsBlueprintOpensItsPanel()
	{
		BuildComponentPre[] before = MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.ToArray();
		WorldFixture.Place(4000);
		BuildComponentPre pre = MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Except(before).Single();
		try { Fire1Over(pre.transform.position, () => Assert.Same(pre, MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.buildComponentPre)); }
		finally { MainManager.MainPlayer.PlayerBuildController.DestroyBuildComponentsInfoTotal.ExecuteOnOneBuildComponentPre(pre); }
	}

	// The top bar's temperature slot is open and shows the weather's temperature.
	[Fact]
	public void J36_TopBarShowsTheTemperature()
	{
		UITopSlotTemperaturePanelScript slot = (UITopSlotTemperaturePanelScript)HeadlessPlayer.FindInstance(typeof(UITopSlotTemperaturePanelScript));
		WorldFixture.RunFrames(1);
		Assert.True(slot.gameObject.activeInHierarchy);
		TMPro.TMP_Text text = (TMPro.TMP_Text)typeof(UITopSlotTemperaturePanelScript).GetField("textValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(slot);
		Assert.Equal(TemperatureManager.GetGlobalTemperatureSingleMsg(), text.text);
	}

	// The colonists' hair is one of the designer's hair colours: visible ones.
	[Fact]
	public void J26_ColonistsHairIsVisible()
	{
		Assert.All(NpcManager.NpcsMainPlayer, npc => Assert.Equal(255, npc.NpcLookController.HairLookSlot.WantColorHair.CurrentValue.a));
	}

	// After a console command the console's field keeps the focus (and MainInputManager ignores the hotkeys); a click elsewhere ends it.
	[Fact]
	public void J40_ClickAfterAConsoleCommandEndsTheFieldsFocus()
	{
		UILogPanelScript log = MainManager.UIManager.UILogPanelScript;
		log.SetFocused(true);
		Assert.True(log.IsFocused());
		Assert.True(InputScript.RunLine("click MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00"));
		Assert.False(log.IsFocused());
	}
}
