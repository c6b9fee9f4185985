// J25 needs and health, J26 names and clothes, J27 crafting, J28 research: each through the panels' own
// ButtonAction* methods on the shared world.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the colony's panels through their own ButtonAction*, slider and input-field handlers on
/// the world shared by WorldCollection, then reads the game state those handlers changed. Part
/// reaches a panel's scene-wired private controls by reflection, and WorldFixture.RunFrames or
/// RunFramesUntil advances the game so the host's answers arrive. Work that needs colonists to act
/// runs with the clock set to FAST and WorldFixture.WorkUntil waiting on a condition, and a finally
/// block always sets it back to STOP. Because the world is shared, most tests put the settings they
/// change back, and some reuse an existing building or pick a living colonist instead of assuming a
/// fresh world.
/// </summary>
[Collection(WorldCollection.NAME)]
public class ColonyTests
{
	readonly WorldFixture world;

	/// <summary>
	/// xunit builds a new instance for each test and passes in the one WorldFixture it keeps for
	/// the whole collection.
	/// </summary>
	public ColonyTests(WorldFixture world) { this.world = world; }

	// a panel's control that the scene wires (a private [SerializeField])
	static T Part<T>(object panel, string name)
	{
		// The lookup runs on the panel's runtime type with these flags, so it finds fields
		// declared on that type but not private fields of a base class. A wrong name makes
		// GetField return null and GetValue then throws; a wrong T throws on the cast.
		return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
	}

	static Npc SelectFirstColonist()
	{
		// Clicks the name in the first row of the work panel's colonist list.
		MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts[0].ButtonActionNpcName();
		// The colonist is read back from the action panel, not the row, so the test works on
		// whatever the click actually selected.
		return MainManager.UIManager.UINpcActionPanelScript.NpcCurrent;
	}

	[Fact]
	public void J25_BedRestAndMedicineSettingsSetForAllColonists()
	{
		Npc npc = SelectFirstColonist();
		UINpcActionPanelScript action = MainManager.UIManager.UINpcActionPanelScript;
		action.UISwitchButtonsPanel.SetButtonClickedAtIndex(2);
		action.UICreatureSEOverviewPanelScript.ButtonActionSettingsMenu();
		UICreatureSESettingsPanelScript settings = action.UICreatureSEOverviewPanelScript.UICreatureSESettingsPanelScript;
		// Confirms the settings panel is bound to the colonist just selected before any of its
		// controls are used.
		Assert.Same(npc, settings.Creature);
		// The current value is kept so the toggle can be checked as an inversion and then pressed
		// once more to restore it.
		bool medicine2 = npc.NpcStatusController.MedicinLevelAllowed2;

		// The value is written straight to the slider and then its handler is called, the way a
		// drag would reach it.
		Part<UISlider>(settings, "uiSliderStayInBedWhenInjuryHealthUnder").Slider.value = 0.7f;
		settings.SliderActionStayInBedWhenInjuryHealthUnder();
		settings.ButtonActionMedicineLevelAllowed2();
		// Copies this colonist's bed-rest and medicine settings to every colonist; the frames
		// after it let the change reach the others.
		settings.ButtonActionSetThisForAllNpcsMedicine();
		WorldFixture.RunFrames(5);

		// The 0.7 written to the slider shows as the text "70%".
		Assert.Equal("70%", Part<TMPro.TextMeshProUGUI>(settings, "textStayInBedWhenInjuryHealthUnder").text);
		Assert.All(NpcManager.NpcsMainPlayer, other =>
		{
			// The precision argument 3 compares the two floats rounded to three decimal places.
			Assert.Equal(0.7f, other.NpcStatusController.StayInBedUntilInjuryHealthOver, 3);
			Assert.Equal(!medicine2, other.NpcStatusController.MedicinLevelAllowed2);
		});

		// back as it was, for all
		Part<UISlider>(settings, "uiSliderStayInBedWhenInjuryHealthUnder").Slider.value = 0.5f;
		settings.SliderActionStayInBedWhenInjuryHealthUnder();
		// A second press of the same toggle flips it back to the captured value.
		settings.ButtonActionMedicineLevelAllowed2();
		settings.ButtonActionSetThisForAllNpcsMedicine();
		settings.ButtonActionClose();
		WorldFixture.RunFrames(5);
		// Only the last colonist is checked to confirm the restore.
		Assert.Equal(medicine2, NpcManager.NpcsMainPlayer.Last().NpcStatusController.MedicinLevelAllowed2);
	}

	[Fact]
	public void J25_HungryColonistEatsAndMoodRises()
	{
		WorldFixture.ReadyColonists(1200, 20);
		Npc npc = NpcManager.NpcsMainPlayer[0];
		StatusFoodController food = npc.NpcStatusController.StatusFoodController;
		// a day and a half without a meal
		food.UpdateFromServer(NTTimeManager.NTTimeGame, food.UnderFoodValue + 20f);
		// Baseline for the later check that eating raised the food value by more than 100.
		float hungry = food.FinalValue;
		Assert.True(food.IsHungryNpc());
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		int mood;
		try
		{
			// the mood as hunger has set it (the host's mood update adds the hungry mood and sums the moods)
			WorldFixture.WorkUntil(() => npc.NpcStatusController.ContainsSMByServerID(1), 500);
			// Two more frames before the checks.
			WorldFixture.RunFrames(2);
			Assert.True(npc.NpcStatusController.ContainsSMByServerID(1), "no hungry mood");
			// Kept only for the failure message of the last assertion.
			mood = npc.NpcStatusController.StatusMoodController.TotalMood;
			// fed, and the host's next mood update takes the hungry mood off
			WorldFixture.WorkUntil(() => food.FinalValue > hungry + 100f && !npc.NpcStatusController.ContainsSMByServerID(1), 8000);
		}
		finally
		{
			// Stopping in finally keeps the shared clock from running fast into later tests even
			// when a wait throws.
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
			WorldFixture.RunFrames(5);
		}
		// The failure message carries the time, the count of item 1200 lying in the world and
		// every colonist's job.
		Assert.True(food.FinalValue > hungry + 100f, "food " + hungry + " -> " + food.FinalValue + "; " + NTTimeManager.TimeAndDateString + " berries " + ItemsInWorld(1200) + " " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
		Assert.False(food.IsHungryNpc());
		Assert.False(npc.NpcStatusController.ContainsSMByServerID(1), "the hungry mood stays; mood " + mood + " -> " + npc.NpcStatusController.StatusMoodController.TotalMood);
	}

	[Fact]
	public void J25_MedicalBoardDoctorSlotAndLetAlliesMedicate()
	{
		// a colonist alive (one may have died in an earlier test's raid or fight)
		Npc npc = NpcManager.NpcsMainPlayer.Last(n => !n.NpcStatusController.IsDead());
		UIBCNoticeboardMBPanelScript board = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNoticeBoardPanelScript.UIBCNoticeboardMBPanelScript;
		// The medical settings of the main player, keyed by its owner id.
		AIPlayerMedicalInfo medical = AIMedicalManager.AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID];
		// Kept so the allies flag can be restored in the finally block.
		bool allies = medical.IsLetAlliedMedicate;
		try
		{
			// the doctor slot's picker, the colonist picked
			board.ButtonActionSelect(0);
			// Picks this colonist in the selection panel that the doctor slot opened.
			MainManager.UIManager.UINpcSelectionPanelScript.ButtonActionSlot(npc);
			WorldFixture.RunFrames(3);
			Assert.True(AIMedicalManager.IsContainNpcDoctor(npc), "not a doctor; " + WorldFixture.Colonists);
			Assert.True(AIMedicalManager.IsNpcDoctorEnabled(npc));

			// Each call toggles the flag, so the test expects the inverse of the captured value.
			board.ButtonActionLetAlliedMedicate(null);
			WorldFixture.RunFrames(3);
			Assert.Equal(!allies, medical.IsLetAlliedMedicate);
		}
		finally
		{
			// Presses the toggle again only if the flag still differs, so it ends as found whether
			// or not the assertion above passed.
			if (medical.IsLetAlliedMedicate != allies) { board.ButtonActionLetAlliedMedicate(null); }
			// The doctor is removed through the client call rather than the board, and the frames
			// after it let the removal land before the check below.
			AIMedicalManager.NT_RemoveDoctorClient(npc);
			WorldFixture.RunFrames(3);
		}
		Assert.False(AIMedicalManager.IsContainNpcDoctor(npc));
	}

	[Fact]
	public void J26_ColonistRenamedAndEmptyNameRefused()
	{
		Npc npc = SelectFirstColonist();
		// The original names, used both for the refusal check and for the restore at the end.
		string first = npc.CreatureControlInfo.FirstName, last = npc.CreatureControlInfo.LastName;
		UINameChangePanelScript names = MainManager.UIManager.UINameChangePanelScript;
		TMPro.TMP_InputField field0 = Part<UIInputField>(names, "inputField0").InputField;
		TMPro.TMP_InputField field1 = Part<UIInputField>(names, "inputField1").InputField;

		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		// An empty first name is typed and submitted; the check below expects the old name to
		// stay.
		field0.text = "";
		names.InputFieldAction0();
		names.ButtonActionChange();
		Assert.Equal(first, npc.CreatureControlInfo.FirstName);

		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		field0.text = "Rowan";
		// Each field's action is called after its text is set, as typing would trigger it, before
		// Change is pressed.
		names.InputFieldAction0();
		field1.text = "Hale";
		names.InputFieldAction1();
		names.ButtonActionChange();
		Assert.Equal("Rowan", npc.CreatureControlInfo.FirstName);
		Assert.Equal("Hale", npc.CreatureControlInfo.LastName);

		// Restores the captured names; here Change is pressed without the field actions, and only
		// the first name is checked.
		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		field0.text = first;
		field1.text = last;
		names.ButtonActionChange();
		Assert.Equal(first, npc.CreatureControlInfo.FirstName);
	}

	[Fact]
	public void J26_ShirtPickedInClothChangePanelAndCleared()
	{
		Npc npc = SelectFirstColonist();
		MainManager.UIManager.UINpcActionPanelScript.UISwitchButtonsPanel.SetButtonClickedAtIndex(4);
		MainManager.UIManager.UINpcActionPanelScript.UINpcClothesPanelScript.ButtonActionCustomize();
		UIClothChangeMainPanelScript clothes = MainManager.UIManager.UIClothChangeMainPanelScriptIngame;
		clothes.ButtonActionCloth0();
		// Held as an object so the slot search and the later check compare the clothes by
		// reference.
		object worn = npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue;

		// Takes the first visible slot holding clothes other than those worn; the next check
		// expects that slot to be the shirt.
		UIClothChangeItemSlotPanelScript shirt = Part<System.Collections.Generic.List<UIClothChangeItemSlotPanelScript>>(clothes.UIClothChangeSelectPanelScript, "uiItemSlots")
			.First(slot => slot.gameObject.activeSelf && Part<ItemClothes>(slot, "itemClothes") != worn);
		shirt.ButtonActionItemSlot();
		Assert.Equal("Shirt", ((ItemClothes)npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue).PSIItem.Title);
		// Picking different clothes marks the colonist as wanting to change.
		Assert.True(npc.NpcLookController.IsToChange());

		// Clear puts the wanted clothes back to the worn ones, which also ends the wish to change.
		clothes.ButtonActionClear();
		Assert.Same(worn, npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue);
		Assert.False(npc.NpcLookController.IsToChange());
		clothes.ButtonActionClose();
	}

	[Fact]
	public void J26_ColonyNamedOnItsColonyStoneEmptyNameHarmless()
	{
		// Reuses a colony stone already in the shared world, and places and builds one only if
		// none exists.
		BuildComponentColonyStone stone = MainManager.BuildingManager.BuildComponentsColonyStone.FirstOrDefault()
			?? WorldFixture.PlaceAndBuild<BuildComponentColonyStone>(4160, () => MainManager.BuildingManager.BuildComponentsColonyStone.Count);
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(stone);
		UIBCColonyStonePanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCColonyStonePanelScript;
		// Confirms the panel now shows this stone before its field is used.
		Assert.Same(stone, Part<BuildComponentColonyStone>(panel, "BuildComponentColonyStone"));
		TMPro.TMP_InputField field = Part<UIInputField>(panel, "inputFieldColonyName").InputField;
		AIPlayerSettings settings = AIPlayerManager.GetAIPlayer(NTSettings.MAIN_OWNER_ID).AIPlayerSettings;
		// The colony name before the test, written back at the end.
		string name = settings.ColonyName;

		field.text = "Rowan's Rest";
		panel.InputFieldAction0();
		WorldFixture.RunFrames(3);
		Assert.Equal("Rowan's Rest", settings.ColonyName);
		Assert.Equal("Rowan's Rest", field.text);

		// an empty name is kept as typed: the stone and its panel go on
		field.text = "";
		panel.InputFieldAction0();
		WorldFixture.RunFrames(3);
		Assert.Equal("", settings.ColonyName);
		Assert.Same(stone, Part<BuildComponentColonyStone>(panel, "BuildComponentColonyStone"));

		// Writes the original name back through the same field action.
		field.text = name;
		panel.InputFieldAction0();
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null);
	}

	/// <summary>
	/// Sums the counts of every loaded container holding the item, skipping null containers and
	/// empty slots; zero when there are none. Items lying in a building's slots are not included.
	/// </summary>
	static int ItemsInWorld(int itemID)
	{
		return MainManager.ItemContainerManager.itemContainers.Values.Where(c => c != null && c.ItemSlot.ItemUnit.Item != null && c.ItemSlot.ItemUnit.Item.PSIItem.ID == itemID).Sum(c => c.ItemSlot.ItemUnit.Count);
	}

	[Fact]
	public void J27_WorkbenchQueueAddedEditedMovedDeletedCraftedAndCancelled()
	{
		BuildComponentCraft bench = WorldFixture.PlaceAndBuild<BuildComponentCraft>(4100, () => MainManager.BuildingManager.BuildComponentsCraft.Count);
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(bench);
		UIBuildComponentCraftPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript;
		UIBuildComponentCraftJobSelectPanelScript select = Part<UIBuildComponentCraftJobSelectPanelScript>(panel, "uiBuildComponentCraftJobSelectPanelScript");
		UIBuildComponentCraftJobSetPanelScript set = Part<UIBuildComponentCraftJobSetPanelScript>(panel, "uiBuildComponentCraftJobSetPanelScript");
		// Queues one craft job on the bench: the Add button, the CRAFT type, the item's slot, then
		// more added to the count before Craft. For example, add(13000, 1) gives the job a count
		// of 2, as checked below, and add(1150, 0) a count of 1.
		System.Action<int, int> add = (itemID, more) =>
		{
			// the bench's panel opened (the player's selection may have moved on while the game ran)
			MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(bench);
			panel.ButtonActionAdd();
			panel.ButtonActionCraftType(BuildComponentCraft.CRAFT_TYPE.CRAFT);
			Part<System.Collections.Generic.List<UIBuildComponentCraftItemPanelScript>>(select, "uiSlots")
				.First(slot => slot.gameObject.activeSelf && Part<CraftInfo.CraftItem>(slot, "craftItem").ItemUnit.Item.PSIItem.ID == itemID)
				.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
			set.ButtonActionAddCount(more);
			set.ButtonActionCraft();
			WorldFixture.RunFrames(5);
		};
		add(13000, 1);
		add(1150, 0);
		CraftInfo craft = bench.CraftInfo;
		// Jobs are queued in the order they were added.
		Assert.Equal(new[] { 13000, 1150 }, craft.CraftJobs.Select(j => j.CraftItem.ItemUnit.Item.PSIItem.ID));
		Assert.Equal(2, craft.CraftJobs[0].Count);

		// the copper wire moved up, the club's count edited to 1, the wire deleted
		var rows = Part<System.Collections.Generic.List<UIBuildComponentCraftJobPanelScript>>(panel, "uiBuildComponentCraftJobPanelScripts");
		// Moves the second row's job, the wire, above the club.
		rows[1].ButtonActionUp();
		WorldFixture.RunFrames(5);
		Assert.Equal(1150, craft.CraftJobs[0].CraftItem.ItemUnit.Item.PSIItem.ID);
		// After the move the second row holds the club, whose count of 2 the edit lowers by 1.
		rows[1].ButtonActionEdit();
		UIBuildComponentCraftJobEditPanelScript edit = Part<UIBuildComponentCraftJobEditPanelScript>(panel, "uiBuildComponentCraftJobEditPanelScript");
		edit.ButtonActionAddCount(-1);
		edit.ButtonActionEdit();
		WorldFixture.RunFrames(5);
		Assert.Equal(1, craft.CraftJobs[1].Count);
		// The first row now holds the wire, so deleting it leaves the club alone in the queue.
		rows[0].ButtonActionDelete();
		WorldFixture.RunFrames(5);
		Assert.Equal(13000, Assert.Single(craft.CraftJobs).CraftItem.ItemUnit.Item.PSIItem.ID);

		// a colonist crafts the club and it lands in the world
		int clubs = ItemsInWorld(13000);
		// Crafted clubs are counted both in the world and in the bench's own item slots, since the
		// output may stay in the bench.
		System.Func<int> crafted = () => ItemsInWorld(13000) + bench.BCI.BCItemSlots.Where(slot => slot.ItemUnit.Item != null && slot.ItemUnit.Item.PSIItem.ID == 13000).Sum(slot => slot.ItemUnit.Count);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.WorkUntil(() => crafted() > clubs, 6000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
		Assert.True(crafted() > clubs, "no club crafted; current " + craft.CurrentCraftJob + " jobs " + craft.CraftJobs.Count + " wood " + ItemsInWorld(1000) + " " + NTTimeManager.TimeAndDateString + " " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
		// The queue is empty once its one job is done.
		Assert.Empty(craft.CraftJobs);

		// a new job under way, then its run cancelled: the colonist stops and the progress starts over
		add(13000, 0);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		// Waits until the bench shows progress and some colonist's job is tied to this bench, so
		// the cancel below interrupts work that has started.
		try { WorldFixture.WorkUntil(() => bench.NTProgressController.GetProgressValue01() > 0f && MainManager.NpcJobManager.GetAllNpcsAffectedByBuildComponentCraftJob(bench).Any(), 3000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
		Assert.True(bench.NTProgressController.GetProgressValue01() > 0f);
		Npc crafter = (Npc)MainManager.NpcJobManager.GetAllNpcsAffectedByBuildComponentCraftJob(bench).First();
		// Kept to check by reference that the crafter's job changed after the cancel.
		JobBase crafting = crafter.NpcJobController.CurrentJob;
		panel.ButtonActionCancel();
		WorldFixture.RunFrames(5);
		// The cancel resets the progress to zero.
		Assert.Equal(0f, bench.NTProgressController.GetProgressValue01());
		Assert.NotSame(crafting, crafter.NpcJobController.CurrentJob);
		// the bench's panel opened again (the player's selection may have moved on while the game ran)
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(bench);
		// The cancelled job remains queued and is deleted here through the first row.
		rows[0].ButtonActionDelete();
		WorldFixture.RunFrames(5);
		Assert.Empty(craft.CraftJobs);
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null);
	}

	[Fact]
	public void J27_ItemProductionPanelTargetOfOneItemSet()
	{
		UITopMainPanelScript top = MainManager.UIManager.UITopMainPanelScript;
		UIItemProductionPanelScript production = MainManager.UIManager.UIItemProductionPanelScript;
		// The same button opens and closes the panel.
		top.ButtonActionItemProductionPanel();
		try
		{
			Assert.True(production.uiShiftHider.IS_ACTIVE);
			// Looks for the visible entry of item 13000 among all dictionary sections.
			UIItemProductionDictionaryEntryPanelScript club = Part<System.Collections.Generic.List<UIItemProductionDictionaryPanelScript>>(production, "uiDictionary")
				.SelectMany(d => d.uiEntires).First(e => e.gameObject.activeSelf && e.AIItemProductionInfo != null && e.AIItemProductionInfo.Item.PSIItem.ID == 13000);
			AIItemProductionManager.AIItemProductionInfo info = club.AIItemProductionInfo;
			short min = info.MaxCount, max = info.MaxCount2;
			// Raises MaxCount by 5; the checks expect the target no longer infinite and MaxCount2
			// not below MaxCount.
			club.ButtonActionChangeValue(5);
			WorldFixture.RunFrames(3);
			Assert.Equal(min + 5, info.MaxCount);
			Assert.False(info.IsInfinity);
			Assert.True(info.MaxCount2 >= info.MaxCount);
			// back as it was
			club.ButtonActionChangeValue(-5);
			// Moves MaxCount2 by the gap to its captured value; for example, a captured 10 and a
			// current 15 give a change of -5.
			club.ButtonActionChangeValue2(max - info.MaxCount2);
			club.ButtonActionInfinity();
			WorldFixture.RunFrames(3);
			Assert.Equal(min, info.MaxCount);
			Assert.True(info.IsInfinity);
		}
		finally
		{
			// Closes the panel only if it is still open, since another press would open it again.
			if (production.uiShiftHider.IS_ACTIVE) { top.ButtonActionItemProductionPanel(); }
		}
	}

	[Fact]
	public void J27_ResourceBurnerQueueAddedAndDeleted()
	{
		// Reuses a resource burner already in the shared world, or places and builds one.
		BuildComponentResourceBurner burner = MainManager.BuildingManager.BuildComponentsResourceBurner.FirstOrDefault()
			?? WorldFixture.PlaceAndBuild<BuildComponentResourceBurner>(4161, () => MainManager.BuildingManager.BuildComponentsResourceBurner.Count);
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(burner);
		UIBCResourceBurnerPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript;
		ResourceBurnInfo burn = burner.ResourceBurnInfo;
		// The job count before, so the new job is known to be at this index.
		int jobs = burn.RecourceBurnJobs.Count;

		panel.ButtonActionAdd();
		// Opens the job setup for the materials list.
		panel.ButtonActionSelectJob(ItemFunctions.ITEM_RESOURCE_TYPE.MATERIAL, false);
		UIBCResourceBurnJobSetPanelScript set = Part<UIBCResourceBurnJobSetPanelScript>(panel, "uiBCResourceBurnJobSetPanelScript");
		// the copper wire ticked among the materials to burn, then Destroy
		set.uiSlots.First(slot => slot.gameObject.activeSelf && slot.Item.PSIItem.ID == 1150)
			.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
		set.ButtonActionDestroy();
		WorldFixture.RunFrames(5);
		Assert.Equal(jobs + 1, burn.RecourceBurnJobs.Count);
		Assert.Equal(1150, Assert.Single(burn.RecourceBurnJobs.Last().ItemInfos).ItemID);
		Assert.NotNull(burn.CurrentRecourceBurnJob);

		// The new job was appended, so its row sits at the index equal to the old count.
		Part<System.Collections.Generic.List<UIBCResourceBurnJobPanelScript>>(panel, "uiBCResourceBurnJobPanelScripts")[jobs].ButtonActionDelete();
		WorldFixture.RunFrames(5);
		Assert.Equal(jobs, burn.RecourceBurnJobs.Count);
	}

	// J27: the wood a crafting job fetches lies in as many piles as a job takes, and only the last pile makes up the count
	// asked for (a slot's worth): the search finds that count, whether it must be met or not
	[Fact]
	public void J27_WoodWhoseLastPileAJobTakesMakesUpTheCountIsFound()
	{
		ItemResource wood = ItemDataBase.GetItemByID<ItemResource>(1000);
		// (side by side, four a row: the search keeps the piles near the nearest one)
		int piles = Settings.NPCJOB_MAX_ITEMCONTAINERS, asked = wood.PSIResource.MaxPerSlot, each = (asked - 1) / (piles - 1);
		for (int x = 0; x < piles; x++)
		{
			// Lays the piles out four to a row: x = 5 gives the block at (3, 3).
			ItemCreator.TrySpawnItemUnitServer(ItemUnitResource.NewItemUnitResource(wood, each, null, default(ItemUnitResource.StatusX)), WorldFixture.Plot.Above(2 + x % 4, 2 + x / 4), NTSettings.MAIN_OWNER_ID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
		}
		// Only wood on the test's plot counts, compared by item reference.
		System.Func<System.Collections.Generic.List<ItemContainer>> onPlot = () => MainManager.ItemContainerManager.itemContainers.Values
			.Where(ic => ic != null && ic.TerrainBlock != null && WorldFixture.Plot.Contains(ic.TerrainBlock.TerrainBlockIndex) && ic.ItemSlot.ItemUnit.Item == wood).ToList();
		// Waits up to 50 frames for every spawned pile to appear as a container.
		WorldFixture.RunFramesUntil(() => onPlot().Count == piles, 50);
		Assert.Equal(piles, onPlot().Count);
		try
		{
			// (as a colonist's craft job searches: from where he stands)
			TerrainBlock from = NpcManager.NpcsMainPlayer[0].NpcMoveController.GetCurrentTerrainBlock();
			uint tpnl = NpcManager.NpcsMainPlayer[0].NpcMoveController.TPNL;
			// The game's own validity check, narrowed to the plot so other wood in the world is
			// not collected.
			System.Func<ItemContainer, Item, int, bool> plotOnly = (ic, item, owner) => ItemContainerManager.ICValidFunctionAll(ic, item, owner) && WorldFixture.Plot.Contains(ic.TerrainBlock.TerrainBlockIndex);
			ItemContainerCollector mustFit = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(from, tpnl, wood, NTSettings.MAIN_OWNER_ID, true, plotOnly, asked);
			Assert.NotNull(mustFit);
			// The collector takes exactly the count asked for, though the piles hold more in
			// total.
			Assert.Equal(asked, mustFit.RemoveCount);
			// The same search with the flag set to false; it still finds the full count and uses
			// every pile.
			ItemContainerCollector found = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(from, tpnl, wood, NTSettings.MAIN_OWNER_ID, false, plotOnly, asked);
			Assert.Equal(asked, found.RemoveCount);
			Assert.Equal(piles, found.ItemContainers.Count);
		}
		finally
		{
			// The piles are destroyed in finally so the shared world doesn't keep the extra wood.
			ItemCreator.DestroyItemContainerServer(onPlot());
			WorldFixture.RunFrames(2);
		}
	}

	[Fact]
	public void J28_FieldResearchedLockedFieldRefusedResearchCancelledThenScientistsFinishIt()
	{
		UITopMainPanelScript top = MainManager.UIManager.UITopMainPanelScript;
		UITopSciencePanelScript science = top.UITopSciencePanelScript;
		UITopScienceFieldDiscriptionPanelScript description = science.UITopScienceFieldDiscriptionPanelScript;
		// The research state of the main player, which the description panel's buttons change.
		ScienceFieldProgressInfosTotal total = MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];
		top.ButtonActionSciencePanel();
		try
		{
			UITopScienceFieldSlotPanelScript carpentry = science.UITopScienceFieldSlotPanelScripts.First(s => s.ScienceFieldProgressInfo.ItemSF.ID == 2);
			UITopScienceFieldSlotPanelScript woodwork = science.UITopScienceFieldSlotPanelScripts.First(s => s.ScienceFieldProgressInfo.ItemSF.ID == 3);

			// The slot's click handler is called with a null event.
			carpentry.OnPointerClick(null);
			Assert.True(description.UISelectButtonResearch.gameObject.activeSelf);
			description.ButtonActionResearch();
			WorldFixture.RunFrames(5);
			// Research on field 2 is started, making it the current field.
			Assert.Equal(2, total.CurrentScienceFieldProgressInfo.ItemSF.ID);

			// woodwork needs carpentry researched first: no Research button, the lock mark
			woodwork.OnPointerClick(null);
			Assert.False(woodwork.ScienceFieldProgressInfo.IsEnabled());
			Assert.False(description.UISelectButtonResearch.gameObject.activeSelf);
			Assert.True(description.imageMarkLocked.enabled);

			// The cancel leaves no field under research.
			science.UITopScienceCurrentPanelScript.ButtonActionCancel();
			WorldFixture.RunFrames(5);
			Assert.Null(total.CurrentScienceFieldProgressInfo);

			// researched again: scientists at a science table make its points; its door is unlocked
			carpentry.OnPointerClick(null);
			description.ButtonActionResearch();
			// Closes the science panel before the game runs.
			top.ButtonActionSciencePanel();
			Item door = ItemDataBase.dataBase[4200];
			// Item 4200 stays locked until the field is researched.
			Assert.True(ItemExplorationManager.IsItemScieneLocked(door));
			// Scientists need a science table to make research points, so one is placed and built.
			WorldFixture.PlaceAndBuild<BuildComponentScience>(4150, () => MainManager.BuildingManager.BuildComponentsScience.Count);
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
			try { WorldFixture.WorkUntil(() => carpentry.ScienceFieldProgressInfo.IsFinished(), 3000); }
			finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
			Assert.True(carpentry.ScienceFieldProgressInfo.IsFinished());
			// When the field finishes, none is left current, the item is unlocked, and the
			// dependent field becomes enabled.
			Assert.Null(total.CurrentScienceFieldProgressInfo);
			Assert.False(ItemExplorationManager.IsItemScieneLocked(door));
			Assert.True(woodwork.ScienceFieldProgressInfo.IsEnabled());
		}
		finally
		{
			// Closes the science panel only if it is still open.
			if (science.uiShiftHider.IS_ACTIVE) { top.ButtonActionSciencePanel(); }
		}
	}
}
