// J21-J24: zones, terrain orders, work priorities and direct orders, driven through the tools and panels that
// the world clicks reach (MainInputManager hands Fire1/Fire2 to the player's controllers).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class ZoneAndOrderTests
{
	readonly WorldFixture world;

	public ZoneAndOrderTests(WorldFixture world) { this.world = world; }

	static Player Player => MainManager.MainPlayer;
	static UIZoneMenuPanelScript ZoneMenu => MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript;

	// The ground block (x, z) of the test's own plot.
	static TerrainBlock Ground(int x, int z) => WorldFixture.Plot.Ground(x, z);

	// A drag of the zone tool from one block to another, as Fire1 down, held and up do.
	static void DragZone(TerrainBlock from, TerrainBlock to)
	{
		Player.PressPlaneController.TerrainBlockStart = from;
		Player.PressPlaneController.TerrainBlockEnd = to;
		Player.PressPlaneController.IsPressingValidJobFire1 = true;
		WorldFixture.RunFrames(1);
		Player.PlayerZoneController.OnFire1Up();
		WorldFixture.RunFrames(5);
	}

	static TerrainZonePlants PlantField(TerrainBlock from, TerrainBlock to, bool forbid)
	{
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
		ZoneMenu.ButtonActionTerrainZonePlants();
		DragZone(from, to);
		Assert.True(Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(from));
		TerrainZonePlants field = Player.PlayerZoneController.CurrentTerrainZonePlants;
		if (forbid) { ZoneMenu.UIZoneMenuPlantsPanelScript.ButtonActionForbid(); }
		ZoneMenu.UIZoneMenuPlantsPanelScript.ButtonActionSelect((ItemTerrainPlant)ItemDataBase.dataBase[2160]);
		ZoneMenu.UIZoneMenuPlantsPanelScript.uiZoneMenuPlantsSetPanelScript.ButtonActionSet();
		WorldFixture.RunFrames(5);
		return field;
	}

	static void Delete(TerrainZone zone)
	{
		Assert.True(Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(zone.TerrainBlockZoneAreaDict.Keys.First()));
		Player.PlayerZoneController.ButtonDeleteActionYes();
		WorldFixture.RunFrames(5);
	}

	[Fact]
	public void J21_StockpileIsFilledAndFieldSownButForbiddenFieldIsNot()
	{
		int zonesBefore = MainManager.TerrainZoneManager.TerrainZonesItems.Count;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
		ZoneMenu.ButtonActionTerrainZoneItems();
		DragZone(Ground(1, 2), Ground(3, 4));
		Assert.Equal(zonesBefore + 1, MainManager.TerrainZoneManager.TerrainZonesItems.Count);
		TerrainZoneItems stockpile = MainManager.TerrainZoneManager.TerrainZonesItems.Last();
		Assert.Equal(TerrainZone.TYPE.ITEMS, stockpile.Type);
		Assert.Equal(9, stockpile.TerrainBlockZoneAreaDict.Count);

		Assert.True(Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(Ground(2, 3)));
		ZoneMenu.UIZoneMenuItemsPanelScript.ButtonActionPriorityUp();
		Assert.Equal(1, stockpile.BCMPriorityController.Priority);
		ZoneMenu.UIZoneMenuItemsPanelScript.ButtonActionSwitchMode();

		TerrainZonePlants field = PlantField(Ground(5, 2), Ground(7, 4), false);
		TerrainZonePlants forbidden = PlantField(Ground(5, 6), Ground(6, 7), true);
		// the forbid reaches the zone through the host's state update
		Assert.True(forbidden.BCMForbidController.IsForbid);
		Assert.False(field.BCMForbidController.IsForbid);
		Assert.Equal("Berry bush", forbidden.ItemTerrainPlantAllowed.PSIItem.Title);
		// the count view keeps the stockpile while a field is selected: the stockpile's count change redraws it, no exception
		Assert.Null(Player.PlayerZoneController.CurrentTerrainZoneItems);
		ZoneMenu.UIZoneMenuItemsPanelScript.TryReInitItemCountSlots(stockpile);
		ZoneMenu.UIZoneMenuItemsPanelScript.ButtonActionSwitchMode();
		Assert.Equal(UIZoneMenuItemsPanelScript.MODE.NORMAL, ZoneMenu.UIZoneMenuItemsPanelScript.Mode);
		MainManager.ModeChangeManager.SetModeNull();
		// a block may hold a wild plant already: what counts is what the colonists sow
		int sownBefore = field.GetPlantCount();
		int forbiddenBefore = forbidden.GetPlantCount();
		Assert.True(forbiddenBefore < forbidden.TerrainBlockZoneAreaDict.Count);

		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.WorkUntil(() => stockpile.TerrainZoneItemCountInfosLocal.TerrainZoneItemCountInfos.Any(c => c.Count > 0)
			&& field.GetPlantCount() > sownBefore, 4000);
		Assert.Contains(stockpile.TerrainZoneItemCountInfosLocal.TerrainZoneItemCountInfos, c => c.Count > 0);
		Assert.True(field.GetPlantCount() > sownBefore);
		// nothing sown there (a wild animal may eat a wild plant meanwhile)
		Assert.True(forbidden.GetPlantCount() <= forbiddenBefore, "forbidden field " + forbiddenBefore + " -> " + forbidden.GetPlantCount());

		Delete(stockpile);
		Delete(field);
		Delete(forbidden);
		Assert.DoesNotContain(stockpile, MainManager.TerrainZoneManager.TerrainZonesItems);
		Assert.DoesNotContain(field, MainManager.TerrainZoneManager.TerrainZonesPlants);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		// the game speed given back as it was found
		NTTimeManager.SendSyncTimeClient(speed);
		WorldFixture.RunFrames(2);
	}

	static PlayerTerrainJobManager JobTool => Player.PlayerTerrainJobController;

	// A drag of the terrain-job tool, as Fire1 down, held and up do: the plant tool takes the blocks above the
	// ground hit.
	static void DragJobs(TerrainBlock from, TerrainBlock to)
	{
		Player.PressPlaneController.TerrainBlockStart = TF.TerrainBlockTopBlock(from);
		Player.PressPlaneController.TerrainBlockEnd = TF.TerrainBlockTopBlock(to);
		Player.PressPlaneController.IsPressingValidJobFire1 = true;
		WorldFixture.RunFrames(1);
		JobTool.OnFire1Up();
		WorldFixture.RunFrames(5);
	}

	// The plants of a plot in its rows from..to.
	static int PlantsInRows(Plot plot, int from, int to) => plot.Things<TerrainPlant>().Count(p => p.TerrainBlock.TerrainBlockIndex.z >= plot.Z + from && p.TerrainBlock.TerrainBlockIndex.z <= plot.Z + to);

	[Fact]
	public void J22_CutOrdersAreCarriedOutAndXRemovesOrders()
	{
		// the test's plot, its plants left standing: two or more in each half
		WorldFixture.PlotWith<TerrainPlant>(p => PlantsInRows(p, 0, Plot.SIZE / 2 - 1) >= 2 && PlantsInRows(p, Plot.SIZE / 2, Plot.SIZE - 1) >= 2);
		int containersBefore = MainManager.ItemContainerManager.itemContainers.Count;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
		MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeCutPlant();
		Assert.Equal(PlayerTerrainJobManager.MODE.CUT_PLANT, JobTool.Mode);
		DragJobs(Ground(0, 0), Ground(Plot.SIZE - 1, Plot.SIZE / 2 - 1));
		DragJobs(Ground(0, Plot.SIZE / 2), Ground(Plot.SIZE - 1, Plot.SIZE - 1));
		int ordered = TerrainJobManager.TerrainJobsCutPlant.Count;
		Assert.True(ordered > 1, "no plants to cut on the plot");
		Assert.All(TerrainJobManager.TerrainJobsCutPlant.Values, job => Assert.NotNull(job.UIIconTerrainJobPanelScript));

		// X held: the same drag removes the orders in its area
		Input.SetButton("X", true);
		WorldFixture.RunFrames(2);
		DragJobs(Ground(0, 0), Ground(Plot.SIZE - 1, Plot.SIZE / 2 - 1));
		Input.SetButton("X", false);
		WorldFixture.RunFrames(2);
		int left = TerrainJobManager.TerrainJobsCutPlant.Count;
		Assert.True(left < ordered);
		MainManager.ModeChangeManager.SetModeNull();

		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.WorkUntil(() => TerrainJobManager.TerrainJobsCutPlant.Count == 0, 4000);
		Assert.Empty(TerrainJobManager.TerrainJobsCutPlant);
		// what the plants gave lies in the world
		Assert.True(MainManager.ItemContainerManager.itemContainers.Count > containersBefore);
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		// the game speed given back as it was found
		NTTimeManager.SendSyncTimeClient(speed);
		WorldFixture.RunFrames(2);
	}

	static UITopNpcSectionMainPanelScript WorkRow(int i) => MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts[i];

	// A panel's part that the scene wires into a private field (the job list's slots, the name field).
	static T Part<T>(object panel, string field) => (T)panel.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel);

	static PointerEventData Click(PointerEventData.InputButton button) => new PointerEventData(null) { button = button };

	[Fact]
	public void J23_RaisedHaulingPriorityMakesColonistHaulAndZeroKeepsAnotherOff()
	{
		const int TRANSPORTER = (int)NpcJobManager.NPCJOB_SECTION.TRANSPORTER;
		Npc hauler = WorkRow(0).Npc;
		Npc other = WorkRow(1).Npc;
		int haulerPriority = hauler.NpcJobController.NpcJobSections[TRANSPORTER].Priority;
		int otherPriority = other.NpcJobController.NpcJobSections[TRANSPORTER].Priority;

		// left click raises, right click lowers (to 0: the section is off)
		WorkRow(0).UITopNpcSectionJobsPanelScript.uiSlots[TRANSPORTER].OnPointerDown(Click(PointerEventData.InputButton.Left));
		WorkRow(0).UITopNpcSectionJobsPanelScript.uiSlots[TRANSPORTER].OnPointerDown(Click(PointerEventData.InputButton.Left));
		for (int i = 0; i < otherPriority; i++) { WorkRow(1).UITopNpcSectionJobsPanelScript.uiSlots[TRANSPORTER].OnPointerDown(Click(PointerEventData.InputButton.Right)); }
		WorldFixture.RunFrames(3);
		Assert.Equal(haulerPriority + 2, hauler.NpcJobController.NpcJobSections[TRANSPORTER].Priority);
		Assert.Equal(0, other.NpcJobController.NpcJobSections[TRANSPORTER].Priority);

		// on/off mode and back, and a schedule hour stepped on and back
		WorkRow(0).UITopNpcSectionJobsPanelScript.ButtonSwitch.OnPointerClick(Click(PointerEventData.InputButton.Left));
		Assert.Equal(NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY, hauler.NpcJobController.JobSelectionType);
		WorkRow(0).UITopNpcSectionJobsPanelScript.ButtonSwitch.OnPointerClick(Click(PointerEventData.InputButton.Left));
		Assert.Equal(NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON, hauler.NpcJobController.JobSelectionType);
		StatusScheduleController.HOUR_TYPE hour = hauler.NpcStatusController.StatusScheduleController.HourTypes[0];
		WorkRow(0).UITopNpcSectionSchedulePanelScript.UITopNpcSectionScheduleSlotPanelScript.OnPointerDown(Click(PointerEventData.InputButton.Left));
		Assert.NotEqual(hour, hauler.NpcStatusController.StatusScheduleController.HourTypes[0]);
		WorkRow(0).UITopNpcSectionSchedulePanelScript.UITopNpcSectionScheduleSlotPanelScript.OnPointerDown(Click(PointerEventData.InputButton.Right));
		Assert.Equal(hour, hauler.NpcStatusController.StatusScheduleController.HourTypes[0]);

		// a stockpile to haul into: the raised colonist hauls, the one with the section off never does
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
		ZoneMenu.ButtonActionTerrainZoneItems();
		DragZone(Ground(1, 2), Ground(3, 4));
		TerrainZoneItems stockpile = MainManager.TerrainZoneManager.TerrainZonesItems.Last();
		MainManager.ModeChangeManager.SetModeNull();
		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		bool otherHauled = false;
		WorldFixture.WorkUntil(() =>
		{
			otherHauled |= other.NpcJobController.CurrentJob is NpcJobTransportItemToZone;
			return hauler.NpcJobController.CurrentJob is NpcJobTransportItemToZone;
		}, 2000);
		Assert.IsType<NpcJobTransportItemToZone>(hauler.NpcJobController.CurrentJob);
		Assert.False(otherHauled);

		Delete(stockpile);
		MainManager.ModeChangeManager.SetModeNull();
		hauler.NpcJobController.NpcJobSections[TRANSPORTER].Priority = (byte)haulerPriority;
		other.NpcJobController.NpcJobSections[TRANSPORTER].Priority = (byte)otherPriority;
		// the game speed given back as it was found
		NTTimeManager.SendSyncTimeClient(speed);
		WorldFixture.RunFrames(2);
	}

	[Fact]
	public void J24_GoThereOrderWalksColonistToBlockAndRenameKeepsNameOnEmpty()
	{
		// the colonist bar selects the colonist
		WorkRow(2).ButtonActionNpcName();
		Npc npc = (Npc)Player.PlayerNpcController.CreatureCurrentSelected;
		Assert.Same(WorkRow(2).Npc, npc);

		// a right click on the ground gives the job list (what OnFire2Down hands on from its raycast)
		TerrainBlock target = Ground(4, 4);
		MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, target, null, null, null, null);
		UINpcActionJobSelectPanelScript list = MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript;
		UINpcActionJobSelectSlotPanelScript goThere = Part<System.Collections.Generic.List<UINpcActionJobSelectSlotPanelScript>>(list, "uiNpcActionJobSelectSlotPanelScripts").First(slot => slot.gameObject.activeSelf
			&& slot.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.GO_THERE);
		Assert.True(goThere.JobSelectInfo.IsValid);
		list.ButtonActionSelectJob(goThere, 0);
		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		Vector3 goal = new Vector3(target.TerrainBlockIndex.x + 0.5f, 0f, target.TerrainBlockIndex.z + 0.5f);
		System.Func<float> distance = () => Vector2.Distance(new Vector2(npc.NpcMoveController.CurrentPosition.x, npc.NpcMoveController.CurrentPosition.z), new Vector2(goal.x, goal.z));
		WorldFixture.RunFramesUntil(() => distance() < 0.1f, 1500);
		Assert.True(distance() < 0.1f, "the colonist stopped " + distance() + " from the ordered block");

		// rename: an empty first name keeps the old one, a typed one is taken
		string firstName = npc.CreatureControlInfo.FirstName;
		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		Part<UIInputField>(MainManager.UIManager.UINameChangePanelScript, "inputField0").InputField.text = "";
		MainManager.UIManager.UINameChangePanelScript.ButtonActionChange();
		WorldFixture.RunFrames(3);
		Assert.Equal(firstName, npc.CreatureControlInfo.FirstName);
		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		Part<UIInputField>(MainManager.UIManager.UINameChangePanelScript, "inputField0").InputField.text = "Mara";
		MainManager.UIManager.UINameChangePanelScript.ButtonActionChange();
		WorldFixture.RunFrames(3);
		Assert.Equal("Mara", npc.CreatureControlInfo.FirstName);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		// the game speed given back as it was found
		NTTimeManager.SendSyncTimeClient(speed);
		WorldFixture.RunFrames(2);
	}

	[Fact]
	public void J21_StockpileExtendedFromItsOwnBlockAndShrunkWithXHeld()
	{
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
		ZoneMenu.ButtonActionTerrainZoneItems();
		DragZone(Ground(1, 1), Ground(3, 3));
		TerrainZoneItems stockpile = MainManager.TerrainZoneManager.TerrainZonesItems.Last();
		int zones = MainManager.TerrainZoneManager.TerrainZonesItems.Count;
		// a block may hold a tree or an item: the counts are taken from what the zone got
		int created = stockpile.TerrainBlockZoneAreaDict.Count;
		Assert.NotEqual(0, created);

		// a drag that starts on the zone grows the same zone
		TerrainBlock corner = stockpile.TerrainBlockZoneAreaDict.Keys.OrderBy(tb => tb.TerrainBlockIndex.z).Last();
		DragZone(corner, GroundAt(corner.TerrainBlockIndex.x, corner.TerrainBlockIndex.z + 2));
		Assert.Equal(zones, MainManager.TerrainZoneManager.TerrainZonesItems.Count);
		int extended = stockpile.TerrainBlockZoneAreaDict.Count;
		Assert.True(extended > created);
		// the warning threshold at 0: the max-count warning stays when the panel is refreshed again with the same count
		float modifier = Settings.MAX_JOBS_SHOW_MODIFIER;
		Settings.MAX_JOBS_SHOW_MODIFIER = 0f;
		try
		{
			BuildTerrainZoneInfoTotal info = Player.PlayerZoneController.BuildTerrainZoneInfoTotal;
			info.NTIdentityIDTerrainZone = stockpile.NTIdentity.ID;
			info.CreateInfoMsg(false);
			info.CreateInfoMsg(false);
			Assert.Contains("Too many zone tiles (", MainManager.UIManager.UIContructionInfoPanelScript.textHints.text);
		}
		finally { Settings.MAX_JOBS_SHOW_MODIFIER = modifier; }

		// X held: the drag takes blocks off it
		Input.SetButton("X", true);
		WorldFixture.RunFrames(2);
		TerrainBlock first = stockpile.TerrainBlockZoneAreaDict.Keys.OrderBy(tb => tb.TerrainBlockIndex.z).First();
		DragZone(first, GroundAt(first.TerrainBlockIndex.x, first.TerrainBlockIndex.z + 1));
		Input.SetButton("X", false);
		WorldFixture.RunFrames(2);
		Assert.True(stockpile.TerrainBlockZoneAreaDict.Count < extended);
		Assert.Contains(stockpile, MainManager.TerrainZoneManager.TerrainZonesItems);

		Delete(stockpile);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	[Fact]
	public void J21_TradeZoneIsDraggedOutAndDeleted()
	{
		int before = MainManager.TerrainZoneManager.TerrainZonesItems.Count(z => z.Type == TerrainZone.TYPE.TRADE);
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
		ZoneMenu.ButtonActionTerrainZoneTrade();
		DragZone(Ground(1, 1), Ground(2, 2));
		TerrainZoneItems trade = MainManager.TerrainZoneManager.TerrainZonesItems.Last();
		Assert.Equal(before + 1, MainManager.TerrainZoneManager.TerrainZonesItems.Count(z => z.Type == TerrainZone.TYPE.TRADE));
		Assert.Equal(TerrainZone.TYPE.TRADE, trade.Type);
		Assert.NotEmpty(trade.TerrainBlockZoneAreaDict);

		Delete(trade);
		Assert.DoesNotContain(trade, MainManager.TerrainZoneManager.TerrainZonesItems);
		MainManager.ModeChangeManager.SetModeNull();
	}

	[Fact]
	public void J24_CarryOrderFromJobListIsCancelledByTheButtonAndWatchStateToggles()
	{
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
		ZoneMenu.ButtonActionTerrainZoneItems();
		DragZone(Ground(1, 1), Ground(3, 3));
		TerrainZoneItems stockpile = MainManager.TerrainZoneManager.TerrainZonesItems.Last();
		MainManager.ModeChangeManager.SetModeNull();

		WorkRow(1).ButtonActionNpcName();
		Npc npc = (Npc)Player.PlayerNpcController.CreatureCurrentSelected;
		ItemContainer item = MainManager.ItemContainerManager.itemContainers.Values.First(ic => !ic.IsValidOnTerrainZoneItemSlot() && !ic.IsLocked());
		// a right click on the item gives the job list with the carry entry, valid now that a stockpile takes it
		MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, item.TerrainBlock, null, null, null, null);
		UINpcActionJobSelectSlotPanelScript carry = Part<System.Collections.Generic.List<UINpcActionJobSelectSlotPanelScript>>(MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript, "uiNpcActionJobSelectSlotPanelScripts")
			.First(slot => slot.gameObject.activeSelf && slot.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.CARRIER);
		Assert.True(carry.JobSelectInfo.IsValid);
		carry.OnPointerClick(Click(PointerEventData.InputButton.Left));
		WorldFixture.RunFrames(3);
		Assert.IsType<NpcJobTransportItemToZone>(npc.NpcJobController.CurrentJob);

		// the cancel button: the colonist stops where it stands
		UICreatureCSActionsPanelScript actions = MainManager.UIManager.UINpcActionPanelScript.UICreatureCSActionsPanelScript;
		actions.ButtonActionCancelNpcJob();
		WorldFixture.RunFrames(3);
		Assert.IsType<CreatureJobGoToTerrainBlock>(npc.NpcJobController.CurrentJob);

		// watch state on and off again
		actions.ButtonActionSetWatchState(actions.UISelectButtonIsInCombatState);
		WorldFixture.RunFrames(3);
		Assert.True(npc.CreatureCombatController.IsInCombatState);
		actions.ButtonActionSetWatchState(actions.UISelectButtonIsInCombatState);
		WorldFixture.RunFrames(3);
		Assert.False(npc.CreatureCombatController.IsInCombatState);

		Delete(stockpile);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	// A line typed into the console and sent with Submit, as the log panel takes it.
	static void Console(string line)
	{
		UILogPanelScript log = MainManager.UIManager.UILogPanelScript;
		Part<TMPro.TMP_InputField>(log, "inputFieldMsg").text = line;
		Input.SetButton("Submit", true);
		WorldFixture.RunFrames(1);
		log.InputFieldActionMsg();
		Input.SetButton("Submit", false);
		WorldFixture.RunFrames(1);
	}

	static TerrainBlock GroundAt(int x, int z)
	{
		TerrainBlock tb = TF.GetTerrainBlockAtIndex(new Vector3Int(x, 40, z));
		while (!tb.IsActive && tb.TerrainBlockIndex.y > 0) { tb = TF.TerrainBlockBottomBlock(tb); }
		return tb;
	}

	[Fact]
	public void J22_HuntOrderOnAHerdAnimalAndXRemovesIt()
	{
		// a wild herd from the console (the herd event), as the J34 input spawns it
		if (MainManager.UIManager.UILogPanelScript.Mode != UILogPanelScript.MODE.CONSOLE) { MainManager.UIManager.UILogPanelScript.ButtonActionConsole(); }
		int animals = NpcManager.Animals.Count;
		Console("uc1234");
		Console("aievent 75 0 0");
		// an empty line sent leaves the console's field (keys reach the game again)
		Console("");
		WorldFixture.RunFramesUntil(() => NpcManager.Animals.Any(TerrainJobManager.IsTerrainJobAnimalHuntValid), 50);
		try
		{
			Animal animal = NpcManager.Animals.First(TerrainJobManager.IsTerrainJobAnimalHuntValid);

			MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
			MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeHuntAnimal();
			Assert.Equal(PlayerTerrainJobManager.MODE.HUNT_ANIMAL, JobTool.Mode);
			Vector3Int at = animal.AnimalMoveController.GetCurrentTerrainBlock().TerrainBlockIndex;
			DragJobs(GroundAt(at.x - 3, at.z - 3), GroundAt(at.x + 3, at.z + 3));
			Assert.NotNull(TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal));

			// X held: the same drag takes the order off again
			at = animal.AnimalMoveController.GetCurrentTerrainBlock().TerrainBlockIndex;
			Input.SetButton("X", true);
			WorldFixture.RunFrames(2);
			DragJobs(GroundAt(at.x - 3, at.z - 3), GroundAt(at.x + 3, at.z + 3));
			Input.SetButton("X", false);
			WorldFixture.RunFrames(2);
			Assert.Null(TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal));
			MainManager.ModeChangeManager.SetModeNull();
			Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		}
		// the herd goes again (its animals defend it, and would fight the colonists through later tests)
		finally { WorldFixture.KillHerd(animals, null); }
	}


	[Fact]
	public void J22_MineOrderOnABoulderIsCarriedOut()
	{
		// the boulder on the test's plot (the map is flat: no wall to mine, boulders are what a mine order takes)
		TerrainRock rock = WorldFixture.PlotWith<TerrainRock>(p => p.Things<TerrainRock>().Count > 0).Things<TerrainRock>()[0];
		Assert.NotNull(rock);
		int containersBefore = MainManager.ItemContainerManager.itemContainers.Count;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
		MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeMineBlocks();
		Assert.Equal(PlayerTerrainJobManager.MODE.MINE_TERRRAINBLOCKS, JobTool.Mode);
		// the ray on the boulder gives the block it stands in, above its ground block
		DragJobs(rock.TerrainBlock, rock.TerrainBlock);
		TerrainBlock rockBlock = TF.TerrainBlockTopBlock(rock.TerrainBlock);
		Assert.NotNull(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(rockBlock));
		MainManager.ModeChangeManager.SetModeNull();

		// a miner breaks the boulder: the order is done and the stone lies in the world
		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.WorkUntil(() => rock == null, 3000);
		Assert.True(rock == null, "the boulder still stands");
		Assert.Null(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(rockBlock));
		Assert.True(MainManager.ItemContainerManager.itemContainers.Count > containersBefore);
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		// the game speed given back as it was found
		NTTimeManager.SendSyncTimeClient(speed);
		WorldFixture.RunFrames(2);
	}

	[Fact]
	public void J24_TreeJobListOffersCuttingOnlyOnceTheTreeIsMarked()
	{
		// an unmarked tree on the test's plot
		System.Func<Plot, TerrainTree> unmarked = p => p.Things<TerrainTree>().FirstOrDefault(t => t.TerrainBlock.CaveTransparentLayer != -1 && !t.IsLocked() && TerrainJobManager.CheckIfTerrainJobsCutTreeAlreadyExists(t) == null);
		TerrainTree tree = unmarked(WorldFixture.PlotWith<TerrainTree>(p => unmarked(p) != null));
		Assert.NotNull(tree);
		// paused (the speed panel's pause): no colonist takes the marked tree's job before the click
		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay03();
		WorldFixture.RunFrames(2);
		WorkRow(0).ButtonActionNpcName();
		Npc npc = (Npc)Player.PlayerNpcController.CreatureCurrentSelected;
		System.Func<UINpcActionJobSelectSlotPanelScript> cutEntry = () =>
		{
			// a right click on the tree (what OnFire2Down hands on when its ray hits a tree)
			MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, tree.TerrainBlock, null, null, null, tree);
			return Part<System.Collections.Generic.List<UINpcActionJobSelectSlotPanelScript>>(MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript, "uiNpcActionJobSelectSlotPanelScripts")
				.First(slot => slot.gameObject.activeSelf && slot.JobSelectInfo.JobInfo == NpcJobBuildComponentAction.NpcJobInfoCutTree);
		};
		// an unmarked tree: the entry is shown but greyed out
		Assert.False(cutEntry().JobSelectInfo.IsValid);

		// marked with the cut-tree tool, the entry is valid and clicking it sets the colonist to cut it
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
		MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeCutTree();
		DragJobs(tree.TerrainBlock, tree.TerrainBlock);
		Assert.NotNull(TerrainJobManager.CheckIfTerrainJobsCutTreeAlreadyExists(tree));
		MainManager.ModeChangeManager.SetModeNull();
		WorkRow(0).ButtonActionNpcName();
		UINpcActionJobSelectSlotPanelScript entry = cutEntry();
		Assert.True(entry.JobSelectInfo.IsValid);
		entry.OnPointerClick(Click(PointerEventData.InputButton.Left));
		NTTimeManager.SendSyncTimeClient(speed);
		WorldFixture.RunFrames(3);
		Assert.IsType<NpcJobBuildComponentAction>(npc.NpcJobController.CurrentJob);
		Assert.Same(tree, ((NpcJobBuildComponentAction)npc.NpcJobController.CurrentJob).TerrainTree);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}
}
