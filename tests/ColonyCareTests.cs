// J25 a colonist downed in a fist fight treated by a doctor with herbal medicine, J26 a shield equipped from the job
// list and shown in the work panel's weapon column, J27 a dead goat butchered at a butcher table into meat: through the
// game's own ButtonAction*/job list methods on the shared world.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class ColonyCareTests
{
	readonly WorldFixture world;

	public ColonyCareTests(WorldFixture world) { this.world = world; }

	static T Part<T>(object panel, string name)
	{
		return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
	}

	static PointerEventData Click(PointerEventData.InputButton button) => new PointerEventData(null) { button = button };

	static List<UITopNpcSectionMainPanelScript> Rows => MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts;

	static void SetCombatMode(Npc npc, bool on)
	{
		// the host's answer sets the state (a colonist busy with a blocking job is refused: asked again)
		for (int tries = 0; tries < 10 && npc.CreatureCombatController.IsInCombatState != on; tries++)
		{
			Rows.First(r => r.Npc == npc).ButtonActionCombatMode();
			WorldFixture.RunFramesUntil(() => npc.CreatureCombatController.IsInCombatState == on, 20);
		}
	}

	// the debug panel's "Attack own C" toggle
	static void SetAttackOwnColonists(bool on)
	{
		if (DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS == on) { return; }
		UIButtonCheckMark mark = Part<UIButtonCheckMark>(MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNoticeBoardPanelScript.UIBCNoticeboardMBPanelScript, "uiMedicateAllowedByAllied");
		MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsDebugPanelScript.ButtonAction19(mark);
	}

	static void RunFast(System.Func<bool> done, int maxFrames)
	{
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.WorkUntil(done, maxFrames); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
	}

	[Fact]
	public void J25_ColonistDownedByFistsBleedsUntilTheDoctorTreatsItWithHerbalMedicine()
	{
		// herbal medicine on the test's plot (the host drops console commands while it still finishes loading the world)
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		WorldFixture.ReadyColonists(1400, 5);
		// the patient: a colonist with nothing to treat yet (an earlier raid may have wounded one); all three up (no one asleep
		// or in a breakdown)
		RunFast(() => NpcManager.NpcsMainPlayer.Any(n => !n.NpcStatusController.IsToMedicate()) && NpcManager.NpcsMainPlayer.All(n => !(n.NpcJobController.CurrentJob is CreatureJobOffState) && !n.NpcStatusController.IsInBreakDown()), 3000);
		Npc patient = NpcManager.NpcsMainPlayer.First(n => !n.NpcStatusController.IsToMedicate());
		Npc[] others = NpcManager.NpcsMainPlayer.Where(n => n != patient).ToArray();
		Npc attacker = others[0], doctor = others[1];
		CreatureStatusController status = patient.NpcStatusController;

		// "Attack own C" on; two colonists in combat mode ordered from their job lists to attack the third
		SetAttackOwnColonists(true);
		try
		{
			foreach (Npc npc in new[] { attacker, doctor })
			{
				SetCombatMode(npc, true);
				UINpcActionJobSelectSlotPanelScript attack = WorldFixture.JobEntry(npc, status, null, NpcJobManager.NPCJOB_ICONTYPE.ATTACK_MELEE);
				Assert.True(attack.JobSelectInfo.IsValid);
				attack.OnPointerClick(Click(PointerEventData.InputButton.Left));
				WorldFixture.RunFrames(3);
			}
			// at normal speed: game time follows the real clock, so at fast speed a slow machine lands several blows in one
			// frame and a blow past the downed colonist's health kills it
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
			try { WorldFixture.RunFramesUntil(() => status.IsImmobilized() || status.IsDead(), 8000); }
			finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
		}
		finally
		{
			// the fight called off: combat mode off, the jobs cancelled, "Attack own C" off again
			foreach (Npc npc in new[] { attacker, doctor })
			{
				SetCombatMode(npc, false);
				Rows.First(r => r.Npc == npc).ButtonActionNpcName();
				MainManager.UIManager.UINpcActionPanelScript.UICreatureCSActionsPanelScript.ButtonActionCancelNpcJob();
			}
			SetAttackOwnColonists(false);
			WorldFixture.RunFrames(3);
		}
		// the fists' wounds bleed: the downed colonist stays hurt and has something to treat
		Assert.True(status.IsImmobilized(), "not downed: " + status.CurrentHealth);
		Assert.True(status.IsToMedicate());
		Assert.NotEmpty(status.SEBleeding.SEInjuriesActive);
		Assert.False(status.IsDead());

		// the doctor's job list on the downed colonist: treat with herbal medicine
		UINpcActionJobSelectSlotPanelScript treat = WorldFixture.JobEntry(doctor, status, null, NpcJobManager.NPCJOB_ICONTYPE.MEDICATE_HERBS);
		Assert.True(treat.JobSelectInfo.IsValid, treat.JobSelectInfo.Msg);
		treat.OnPointerClick(Click(PointerEventData.InputButton.Left));
		WorldFixture.RunFrames(3);
		RunFast(() => !status.IsToMedicate(), 3000);
		Assert.False(status.IsToMedicate(), "still bleeding: " + doctor.NpcJobController.CurrentJob);
		Assert.Empty(status.SEBleeding.SEInjuriesActive);
		Assert.All(status.SEs.Values.OfType<SEInjury>(), se => Assert.True(se.IsRecover()));

		// the treated wounds heal (the clock runs on quickly, as the console's ff does): the colonist stands up again
		MainCommandManager.TryApplyCommand("uc1234");
		MainCommandManager.TryApplyCommand("ff 50");
		try { RunFast(() => !status.IsImmobilized(), 3000); }
		finally { MainCommandManager.TryApplyCommand("ff 5"); MainCommandManager.TryApplyCommand("lc"); }
		Assert.False(status.IsImmobilized(), "still down: " + status.CurrentHealth);
		Assert.False(status.IsDead());
	}

	[Fact]
	public void J26_ShieldOnTheGroundIsEquippedFromTheJobListAndShownInTheWeaponColumn()
	{
		Npc npc = WorldFixture.ColonistUp();
		// (on the test's plot)
		Vector3Int at = WorldFixture.Plot.Above(4, 4).TerrainBlockIndex;
		// what the console's "item 13500 1 x y z" does on the host
		ItemCreator.TrySpawnItemUnitServer(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(13500), 1, null, default(ItemUnitResource.StatusX)), TF.GetTerrainBlockAtIndex(at), 0, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
		WorldFixture.RunFramesUntil(() => MainManager.ItemContainerManager.itemContainers.Values.Any(ic => ic.ItemSlot.ItemUnit.Item.PSIItem.ID == 13500), 50);
		ItemContainer shield = MainManager.ItemContainerManager.itemContainers.Values.Last(ic => ic.ItemSlot.ItemUnit.Item.PSIItem.ID == 13500);

		// the colonist selected from the weapon column (its button selects the row's colonist), a right click on the shield: equip
		UITopNpcSectionMainPanelScript row = Rows.First(r => r.Npc == npc);
		row.UITopNpcSectionWeaponsPanelScript.ButtonSelect.onClick.Invoke();
		Assert.Same(npc, MainManager.MainPlayer.PlayerNpcController.CreatureCurrentSelected);
		System.Func<UINpcActionJobSelectSlotPanelScript> equip = () =>
		{
			MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, shield.TerrainBlock, null, null, null, null);
			return Part<List<UINpcActionJobSelectSlotPanelScript>>(MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript, "uiNpcActionJobSelectSlotPanelScripts")
				.First(slot => slot.gameObject.activeSelf && slot.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.EQUIP);
		};
		UINpcActionJobSelectSlotPanelScript order = equip();
		Assert.True(order.JobSelectInfo.IsValid, order.JobSelectInfo.Msg);
		order.OnPointerClick(Click(PointerEventData.InputButton.Left));
		WorldFixture.RunFrames(3);
		Assert.IsType<NpcJobEquip>(npc.NpcJobController.CurrentJob);
		System.Func<bool> equipped = () => npc.NpcItemUseController.ItemUnitWeaponBlock.Item?.PSIItem.ID == 13500;
		RunFast(() => equipped() || !(npc.NpcJobController.CurrentJob is NpcJobEquip), 3000);
		// the order given again if the colonist left it for another need (food, sleep)
		for (int tries = 0; tries < 3 && !equipped(); tries++)
		{
			order = equip();
			if (order.JobSelectInfo.IsValid) { order.OnPointerClick(Click(PointerEventData.InputButton.Left)); }
			WorldFixture.RunFrames(3);
			RunFast(() => equipped() || !(npc.NpcJobController.CurrentJob is NpcJobEquip), 3000);
		}
		Assert.True(equipped(), "no shield: " + WorldFixture.Colonists);
		Assert.Equal("Wooden shield", npc.NpcItemUseController.ItemUnitWeaponBlock.Item.PSIItem.Title);
		// the weapon column's second slot shows the shield
		UINpcItemUsePanelScript column = row.UITopNpcSectionWeaponsPanelScript.UINpcItemUsePanelScript;
		Assert.True(column.imageItemSlot1.enabled);
		Assert.Same(npc.NpcItemUseController.ItemUnitWeaponBlock.Item.PSIItem.ItemSprite, column.imageItemSlot1.sprite);
	}

	static int Meat(BuildComponentCraft table)
	{
		return MainManager.ItemContainerManager.itemContainers.Values.Where(c => c != null && c.ItemSlot.ItemUnit.Item != null && c.ItemSlot.ItemUnit.Item.PSIItem.ID == 1210).Sum(c => c.ItemSlot.ItemUnit.Count)
			+ table.BCI.BCItemSlots.Where(slot => slot.ItemUnit.Item != null && slot.ItemUnit.Item.PSIItem.ID == 1210).Sum(slot => slot.ItemUnit.Count);
	}

	static void Console(string cmd)
	{
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(cmd); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	[Fact]
	public void J27_GoatKilledByAColonistIsButcheredAtTheButcherTableIntoRawMeat()
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		BuildComponentCraft table = WorldFixture.PlaceAndBuild<BuildComponentCraft>(4120, () => MainManager.BuildingManager.BuildComponentsCraft.Count);
		Assert.Equal(BuildComponentCraft.COMPONENT_TYPE.BUTCHER, table.ComponentType);

		// Add -> Butcher (the type panel's dismantle button) -> "Butcher animal" -> Butcher, as the table's panel does
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(table);
		UIBuildComponentCraftPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript;
		try
		{
			panel.ButtonActionAdd();
			Part<UIBuildComponentCraftJobTypeSelectPanelScript>(panel, "uiBuildComponentCraftJobTypeSelectPanelScript").ButtonActionDismantle();
			UIBuildComponentCraftJobSelectPanelScript select = Part<UIBuildComponentCraftJobSelectPanelScript>(panel, "uiBuildComponentCraftJobSelectPanelScript");
			Part<List<UIBuildComponentCraftItemPanelScript>>(select, "uiSlots")
				.First(slot => slot.gameObject.activeSelf && Part<CraftInfo.CraftItem>(slot, "craftItem").ItemUnit.Item.PSIItem.ID == 1190)
				.OnPointerClick(Click(PointerEventData.InputButton.Left));
			panel.uiBuildComponentCraftJobSetButcherPanelScript.ButtonActionCraft();
			WorldFixture.RunFrames(5);
		}
		finally { MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null); }
		Assert.Equal(BuildComponentCraft.CRAFT_TYPE.BUTCHER, Assert.Single(table.CraftInfo.CraftJobs).CraftItem.CraftType);

		// a wild herd from the console; the first colonist in combat mode, ordered from its job list to attack a goat
		int animals = NpcManager.Animals.Count;
		Console("aievent 75 0 0");
		WorldFixture.RunFrames(3);
		Animal goat = NpcManager.Animals.Skip(animals).First(a => a.ItemCreature.PSIItem.ID == 55);
		// the rest of its herd gone: the hunter meets one goat, not a herd that defends it (three goats down a lone colonist)
		WorldFixture.KillHerd(animals, goat);
		Npc hunter = WorldFixture.ColonistUp();
		int meat = Meat(table);
		SetCombatMode(hunter, true);
		// the clock runs on quickly (the console's ff, as J36 speeds it): the goat is far out at the map's edge
		Console("ff 20");
		try
		{
			UINpcActionJobSelectSlotPanelScript attack = WorldFixture.JobEntry(hunter, goat.AnimalStatusController, null, NpcJobManager.NPCJOB_ICONTYPE.ATTACK_MELEE);
			Assert.True(attack.JobSelectInfo.IsValid, attack.JobSelectInfo.Msg);
			attack.OnPointerClick(Click(PointerEventData.InputButton.Left));
			WorldFixture.RunFrames(3);
			// the wait ends as the hunter leaves the fight (the goat down, or the hunt broken off): days at this speed starve the colonists
			System.Func<bool> downedAndLeft = () => goat.AnimalStatusController.IsDead() || !(hunter.NpcJobController.CurrentJob is CreatureJobCombatMelee);
			RunFast(downedAndLeft, 4000);
			// a goat left downed: the same order on it finishes it off (given again if the hunter left it for another need or broke off)
			for (int tries = 0; tries < 3 && !goat.AnimalStatusController.IsDead(); tries++)
			{
				// a hunter that the goat downed: a colonist up takes the order; one that left combat mode meanwhile is put back in it
				if (hunter.NpcStatusController.IsImmobilized() || hunter.NpcStatusController.IsDead()) { hunter = WorldFixture.ColonistUp(); }
				SetCombatMode(hunter, true);
				attack = WorldFixture.JobEntry(hunter, goat.AnimalStatusController, null, NpcJobManager.NPCJOB_ICONTYPE.ATTACK_MELEE);
				Assert.True(attack.JobSelectInfo.IsValid, attack.JobSelectInfo.Msg);
				attack.OnPointerClick(Click(PointerEventData.InputButton.Left));
				WorldFixture.RunFrames(3);
				RunFast(downedAndLeft, 2000);
			}
			// the goat killed, a colonist carries it to the table and butchers it: the meat lands in the world
			RunFast(() => Meat(table) > meat || !goat.AnimalStatusController.IsDead(), 6000);
		}
		finally
		{
			Console("ff 5");
			if (!hunter.NpcStatusController.IsDead()) { SetCombatMode(hunter, false); }
			WorldFixture.KillHerd(animals, null);
		}
		Assert.True(goat.AnimalStatusController.IsDead(), "goat alive: " + goat.AnimalStatusController.State + " " + hunter.NpcJobController.CurrentJob);
		Assert.True(Meat(table) > meat, "no meat; jobs " + table.CraftInfo.CraftJobs.Count + " " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
		Assert.Empty(table.CraftInfo.CraftJobs);
	}
}
