// The data that J26, J32 and J38 read: a picked shirt put on at the wardrobe (the clothes building), a radio call listed
// at the radio station and made by a colonist (the station, its antenna and the radio messages), an achievement reached
// by a colonist's kill (the achievements); the job list's entries read in English. Through the game's own
// ButtonAction*/job list methods on the shared world.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class DataBuildingTests
{
	readonly WorldFixture world;

	public DataBuildingTests(WorldFixture world) { this.world = world; }

	static T Part<T>(object holder, string name) => (T)holder.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(holder);

	static PointerEventData Click(PointerEventData.InputButton button) => new PointerEventData(null) { button = button };

	static List<UITopNpcSectionMainPanelScript> Rows => MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts;

	static List<BuildComponentRadioComponent> Radios => MainManager.BuildingManager.BuildComponentsRadioComponent;

	// the console as the log panel's console tab hands it on: unlocked, one command, locked again
	static void Console(string cmd)
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(cmd); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	static void RunFast(System.Func<bool> done, int maxFrames)
	{
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.WorkUntil(done, maxFrames); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
	}

	// The ground block (the top solid one) of the column at an offset from the colony's start.
	static TerrainBlock Ground(int dx, int dz)
	{
		Vector2Int start = NpcMainManager.GetMainPlayerStartPosition();
		TerrainBlock tb = TF.GetTerrainBlockAtIndex(new Vector3Int(start.x + dx, 40, start.y + dz));
		while (!tb.IsActive && tb.TerrainBlockIndex.y > 0) { tb = TF.TerrainBlockBottomBlock(tb); }
		return tb;
	}

	// A stockpile (the colony's first, or one dragged with the zone tool on the first free 3x3 spot): the radio call's price
	// is paid from what lies in it.
	static TerrainZoneItems Stockpile()
	{
		if (MainManager.TerrainZoneManager.TerrainZonesItems.Count > 0) { return MainManager.TerrainZoneManager.TerrainZonesItems[0]; }
		Player player = MainManager.MainPlayer;
		foreach (Vector2Int at in new[] { new Vector2Int(-4, 3), new Vector2Int(3, 4), new Vector2Int(-5, -2), new Vector2Int(6, 6) })
		{
			MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
			MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.ButtonActionTerrainZoneItems();
			player.PressPlaneController.TerrainBlockStart = Ground(at.x, at.y);
			player.PressPlaneController.TerrainBlockEnd = Ground(at.x + 2, at.y + 2);
			player.PressPlaneController.IsPressingValidJobFire1 = true;
			WorldFixture.RunFrames(1);
			player.PlayerZoneController.OnFire1Up();
			WorldFixture.RunFrames(5);
			MainManager.ModeChangeManager.SetModeNull();
			if (MainManager.TerrainZoneManager.TerrainZonesItems.Count > 0) { return MainManager.TerrainZoneManager.TerrainZonesItems[0]; }
		}
		Assert.Fail("no free spot for a stockpile");
		return null;
	}

	[Fact]
	public void J26_ShirtPickedIsPutOnAtTheWardrobe()
	{
		BuildComponentClothes wardrobe = MainManager.BuildingManager.BuildComponentsClothes.FirstOrDefault()
			?? WorldFixture.PlaceAndBuild<BuildComponentClothes>(4010, () => MainManager.BuildingManager.BuildComponentsClothes.Count);
		WorldFixture.ColonistUp();
		// the last colonist up: the first is the one whose shirt ColonyTests' J26 picks in the same panel (the data holds one shirt)
		Npc npc = NpcManager.NpcsMainPlayer.Last(n => !(n.NpcJobController.CurrentJob is CreatureJobOffState));

		// the colonist's Clothes tab, Customize, the shirt tab: a shirt other than the worn one picked
		Rows.First(r => r.Npc == npc).ButtonActionNpcName();
		MainManager.UIManager.UINpcActionPanelScript.UISwitchButtonsPanel.SetButtonClickedAtIndex(4);
		MainManager.UIManager.UINpcActionPanelScript.UINpcClothesPanelScript.ButtonActionCustomize();
		UIClothChangeMainPanelScript clothes = MainManager.UIManager.UIClothChangeMainPanelScriptIngame;
		clothes.ButtonActionCloth0();
		object worn = npc.NpcLookController.ClothesLookSlot0.WantItemClothes.CurrentValue;
		Part<List<UIClothChangeItemSlotPanelScript>>(clothes.UIClothChangeSelectPanelScript, "uiItemSlots")
			.First(slot => slot.gameObject.activeSelf && Part<ItemClothes>(slot, "itemClothes") != worn).ButtonActionItemSlot();
		clothes.ButtonActionClose();
		object picked = npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue;
		Assert.True(npc.NpcLookController.IsToChange());

		// the job list on the wardrobe: change clothes (its entry in English); the colonist goes there and puts the shirt on
		UINpcActionJobSelectSlotPanelScript change = WorldFixture.JobEntry(npc, null, wardrobe, NpcJobManager.NPCJOB_ICONTYPE.CHANGE_CLOTHES);
		Assert.True(change.JobSelectInfo.IsValid, change.JobSelectInfo.Msg);
		Assert.Equal("Change clothes", change.JobSelectInfo.Msg);
		change.OnPointerClick(Click(PointerEventData.InputButton.Left));
		WorldFixture.RunFrames(3);
		RunFast(() => npc.NpcLookController.ClothesLookSlot0.WantItemClothes.CurrentValue == picked, 4000);
		Assert.Same(picked, npc.NpcLookController.ClothesLookSlot0.WantItemClothes.CurrentValue);
		Assert.False(npc.NpcLookController.IsToChange());
	}

	[Fact]
	public void J32_RadioCallListedAtTheStationAndMadeByAColonist()
	{
		BuildComponentRadioComponent station = Radios.FirstOrDefault(r => r.Type == BuildComponentRadioComponent.TYPE.STATION)
			?? WorldFixture.PlaceAndBuild<BuildComponentRadioComponent>(4602, () => Radios.Count(r => r.Type == BuildComponentRadioComponent.TYPE.STATION));
		if (!Radios.Any(r => r.Type == BuildComponentRadioComponent.TYPE.ANTENNA))
		{
			WorldFixture.PlaceAndBuild<BuildComponentRadioComponent>(4603, () => Radios.Count(r => r.Type == BuildComponentRadioComponent.TYPE.ANTENNA));
		}
		Assert.True(station.IsAntennaValid());

		// coins (the currency) in a stockpile for the call's price
		TerrainBlock pile = Stockpile().TerrainBlockZoneAreaDict.Keys.First();
		Vector3Int p = TF.TerrainBlockTopBlock(pile).TerrainBlockIndex;
		Console("item " + Settings.ITEMID_CURRENCY + " 500 " + p.x + " " + p.y + " " + p.z);
		WorldFixture.RunFramesUntil(() => TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID) >= 500, 100);
		int coins = TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID);

		// the station's panel: make radio call, the trading caravan, create: the call is listed
		AIRadioMessageManager.AIPlayerRadioMessageController calls = AIRadioMessageManager.AIPlayerRadioMessageControllers[NTSettings.MAIN_OWNER_ID];
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(station);
		UIBCRadioComponentSPPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.UIBCRadioComponentSPPanelScript;
		try
		{
			Assert.True(panel.gameObject.activeSelf);
			panel.ButtonActionMakeRadioCall();
			Part<List<UIBCRadioComponentSPSelectSlotPanelScript>>(panel.UIBCRadioComponentSPSelectPanelScript, "uiSlots").First(s => s.gameObject.activeSelf)
				.OnPointerClick(Click(PointerEventData.InputButton.Left));
			Assert.Equal("Traders", panel.UIBCRadioComponentSPSetPanelScript.TextFactionTitle.text);
			panel.UIBCRadioComponentSPSetPanelScript.ButtonActionCreate();
			WorldFixture.RunFramesUntil(() => calls.AIPlayerRadioMessageInfos.Count > 0, 20);
		}
		finally { MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null); }
		AIRadioMessageManager.AIPlayerRadioMessageInfo call = Assert.Single(calls.AIPlayerRadioMessageInfos);
		Assert.Equal(AIRadioMessageManager.MESSAGE_TYPE.TRADING_CARAVAN, call.AIRadioMessageInfo.MessageType);
		Assert.False(call.IsCallDone);

		// a colonist's job list on the station: make the radio call (its entry in English); the call is made and paid
		Npc npc = WorldFixture.ColonistUp();
		UINpcActionJobSelectSlotPanelScript make = WorldFixture.JobEntry(npc, null, station, NpcJobManager.NPCJOB_ICONTYPE.MAKE_RADIOCALL);
		Assert.True(make.JobSelectInfo.IsValid, make.JobSelectInfo.Msg);
		Assert.Equal("Make a radio call", make.JobSelectInfo.Msg);
		make.OnPointerClick(Click(PointerEventData.InputButton.Left));
		WorldFixture.RunFrames(3);
		// the coins as they stand the frame before the call, counted wherever they lie or are carried: colonists haul earlier
		// tests' coins into and between the zones meanwhile, and a haul may end in the call's own frame
		RunFast(() => { if (call.IsCallDone) { return true; } coins = WorldFixture.Coins(); return false; }, 4000);
		Assert.True(call.IsCallDone, "not called: " + npc.NpcJobController.CurrentJob);
		Assert.Equal(coins - (int)(call.FullPrice * 100), WorldFixture.Coins());
	}

	[Fact]
	public void J38_AchievementReachedWhenAColonistKillsAGoat()
	{
		AchievementGoal goal = AIAchievementManager.GetAchivementGoal("achievement_hunt_goat");
		Assert.NotNull(goal);
		AIPlayerStatistic total = AIStatisticsManager.AIPlayerStatisticTotal;
		// a goat killed by an earlier test's herd clean-up counts in the totals, not as a colonist's hunt: the hunt runs unless the goal is met
		if (!goal.IsMet)
		{
			// a wild herd from the console; the first colonist in combat mode, ordered from its job list to attack a goat until it dies
			int animals = NpcManager.Animals.Count;
			Console("aievent 75 0 0");
			WorldFixture.RunFrames(3);
			Animal goat = NpcManager.Animals.Skip(animals).First(a => a.ItemCreature.PSIItem.ID == 55);
			// the rest of its herd gone: the hunter meets one goat, not a herd that defends it
			WorldFixture.KillHerd(animals, goat);
			Npc hunter = null;
			UITopNpcSectionMainPanelScript row = null;
			// a colonist up, in combat mode (asked again while the host refuses a busy colonist)
			System.Action takeHunter = () =>
			{
				hunter = WorldFixture.ColonistUp();
				row = Rows.First(r => r.Npc == hunter);
				for (int tries = 0; tries < 10 && !hunter.CreatureCombatController.IsInCombatState; tries++)
				{
					row.ButtonActionCombatMode();
					WorldFixture.RunFramesUntil(() => hunter.CreatureCombatController.IsInCombatState, 20);
				}
			};
			takeHunter();
			Console("ff 20");
			try
			{
				for (int tries = 0; tries < 4 && !goat.AnimalStatusController.IsDead(); tries++)
				{
					// a hunter that the goat downed: a colonist up takes the order
					if (hunter.NpcStatusController.IsImmobilized() || hunter.NpcStatusController.IsDead()) { takeHunter(); }
					UINpcActionJobSelectSlotPanelScript attack = WorldFixture.JobEntry(hunter, goat.AnimalStatusController, null, NpcJobManager.NPCJOB_ICONTYPE.ATTACK_MELEE);
					Assert.True(attack.JobSelectInfo.IsValid, attack.JobSelectInfo.Msg);
					attack.OnPointerClick(Click(PointerEventData.InputButton.Left));
					WorldFixture.RunFrames(3);
					RunFast(() => goat.AnimalStatusController.IsDead() || !(hunter.NpcJobController.CurrentJob is CreatureJobCombatMelee), 3000);
				}
			}
			finally
			{
				Console("ff 5");
				if (!hunter.NpcStatusController.IsDead() && hunter.CreatureCombatController.IsInCombatState) { row.ButtonActionCombatMode(); }
				WorldFixture.KillHerd(animals, null);
			}
			Assert.True(goat.AnimalStatusController.IsDead(), "goat alive: " + goat.AnimalStatusController.State + " " + hunter.NpcJobController.CurrentJob);
		}
		// the achievements are checked each frame: the goal is met and kept in the total statistics
		WorldFixture.RunFramesUntil(() => goal.IsMet, 20);
		Assert.True(goal.IsMet);
		Assert.Contains("achievement_hunt_goat", total.OtherStatistics.AchievementsMet);
	}
}
