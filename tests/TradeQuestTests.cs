// J31: a trader caravan arrives (the console's aievent 44), a colonist's talk job reaches it while it wanders (J32's
// visitor talk: the hunt follows the moved target), the conversation's dialog opens the trade window; a trade the
// colony cannot pay is refused, a paid one moves the items.
// J33: the same visitor's quest offer accepted from the quest panel, its slot in the event list opens it again; its give-wood task
// done in a stockpile, Complete takes the wood and lays the coin reward.
// J11: the colony's own offers opened to cancel name the colony each is made to.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class TradeQuestTests
{
	readonly WorldFixture world;

	public TradeQuestTests(WorldFixture world) { this.world = world; }

	static Player Player => MainManager.MainPlayer;

	// the console as the log panel's console tab hands it on: unlocked, one command, locked again
	static void Console(string cmd)
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(cmd); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	static T Part<T>(object holder, string name) => (T)holder.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(holder);

	// The ground block (x, z) of the test's own plot.
	static TerrainBlock Ground(int x, int z) => WorldFixture.Plot.Ground(x, z);

	// Visitors head for the colony's buildings (the AI map points follow its build components): a floor built at once
	// (the instant-build debug setting stands in for the colonists' work) on 2 x 2 blocks of the test's plot.
	static void EnsureColonyBuilt()
	{
		if (AIMapPointStructureManager.AIMapPointsDefault.Count > 0) { return; }
		UIGameClickAllowedPanel.IS_ON = true;
		// the mouse above the horizon: a hover over the world would set the press plane's blocks again
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		UIBuildMenuPanelScript menu = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		menu.ButtonActionBuildComponentsConstruction();
		ItemBuildComponent floor = BuildWallManager.ItemBuildComponents[new Vector2Int(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0)];
		floor.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFoundation>();
		floor.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreFoundation>();
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFloors(null);
		PressPlaneController press = Player.PressPlaneController;
		DebugSettings.IS_INSTANT_BUILD = true;
		try
		{
			press.TerrainBlockStart = Ground(5, 5);
			press.TerrainBlockEnd = Ground(6, 6);
			WorldFixture.RunFrames(2);
			Player.PlayerBuildController.OnFire1Down();
			Player.PlayerBuildController.OnFire1Up();
			WorldFixture.RunFramesUntil(() => AIMapPointStructureManager.AIMapPointsDefault.Count > 0, 20);
		}
		finally { DebugSettings.IS_INSTANT_BUILD = false; }
		menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
		Assert.True(AIMapPointStructureManager.AIMapPointsDefault.Count > 0, "floors " + MainManager.BuildingManager.BuildComponentsFoundation.Count);
	}

	// A stockpile dragged with the zone tool over 3 x 3 blocks of the test's plot; the trade counts what lies in it.
	static TerrainZoneItems Stockpile()
	{
		UIZoneMenuPanelScript zoneMenu = MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript;
		int before = MainManager.TerrainZoneManager.TerrainZonesItems.Count;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetZoneMenu();
		zoneMenu.ButtonActionTerrainZoneItems();
		Player.PressPlaneController.TerrainBlockStart = Ground(1, 2);
		Player.PressPlaneController.TerrainBlockEnd = Ground(3, 4);
		Player.PressPlaneController.IsPressingValidJobFire1 = true;
		WorldFixture.RunFrames(1);
		Player.PlayerZoneController.OnFire1Up();
		WorldFixture.RunFrames(5);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(before + 1, MainManager.TerrainZoneManager.TerrainZonesItems.Count);
		return MainManager.TerrainZoneManager.TerrainZonesItems.Last();
	}

	static int Stock(Npc trader, int itemID) => trader.NpcTradeController.NpcTradeOptions.Where(o => o.ID == itemID).Sum(o => o.Count);

	static UITradeItemSlotPanelScript Slot(int itemID) => Part<List<UITradeItemSlotPanelScript>>(MainManager.UIManager.UITradeMainPanelScript, "uiSlots")
		.First(s => s.gameObject.activeSelf && Part<ItemResource>(s, "Item") != null && Part<ItemResource>(s, "Item").PSIItem.ID == itemID);

	// The caravan (aievent 44) walks in; the first colonist in the top bar, selected, gets the talk job from the job list on the
	// trader (a right click on it) while the trader still walks; once they talk, the conversation's slot in the event list
	// opens its dialog.
	static (Npc npc, Npc trader, AIControllerNpcGroup caravan, UIDialogPanelScript dialog) Converse()
	{
		EnsureColonyBuilt();
		int groups = AINpcManager.aiControllersGroup.Count;
		Console("aievent 44 " + NTSettings.MAIN_OWNER_ID);
		WorldFixture.RunFrames(3);
		Assert.Equal(groups + 1, AINpcManager.aiControllersGroup.Count);
		AIControllerNpcGroup caravan = (AIControllerNpcGroup)AINpcManager.aiControllersGroup.Last();
		Npc trader = caravan.Npcs[0];
		UITopNpcSectionMainPanelScript row = MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts.First(r => r.Npc != null);
		Npc npc = row.Npc;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		// two game hours at most: a slow machine's 1500 frames outlast the caravan's visit (the event's MinTime, 15 game hours)
		long until = NTTimeManager.NTTimeGame + 120 * NTTimeManager.MINUTE_IN_MS;
		WorldFixture.RunFramesUntil(() => Vector3.Distance(trader.NpcMoveController.CurrentPosition, npc.NpcMoveController.CurrentPosition) < 16f || NTTimeManager.NTTimeGame > until, 1500);
		row.ButtonActionNpcName();
		MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, trader.NpcMoveController.GetCurrentTerrainBlock(), trader.NpcStatusController, null, null, null);
		UINpcActionJobSelectPanelScript list = MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript;
		UINpcActionJobSelectSlotPanelScript talk = Part<List<UINpcActionJobSelectSlotPanelScript>>(list, "uiNpcActionJobSelectSlotPanelScripts")
			.First(s => s.gameObject.activeSelf && s.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.INTERACT_TALK);
		Assert.True(talk.JobSelectInfo.IsValid);
		Vector3 traderWas = trader.NpcMoveController.CurrentPosition;
		list.ButtonActionSelectJob(talk, 0);
		WorldFixture.RunFrames(3);
		Assert.IsType<CreatureJobInteract>(npc.NpcJobController.CurrentJob);
		System.Func<AIEventInteraction> talking = () => AIEventManager.AIEvents.OfType<AIEventInteraction>().FirstOrDefault(e => e.NpcInteractor == npc && e.NpcTarget == trader);
		WorldFixture.RunFramesUntil(() => talking() != null, 800);
		AIEventInteraction conversation = talking();
		Assert.True(conversation != null, "no conversation: " + npc.NpcJobController.CurrentJob + " " + npc.NpcMoveController.CurrentPosition + " " + trader.NpcMoveController.CurrentPosition);
		// the trader walks on meanwhile: the colonist's hunt follows it and talks to it where it is, not where it was
		Assert.True(Vector3.Distance(npc.NpcMoveController.CurrentPosition, trader.NpcMoveController.CurrentPosition) < 4f,
			"talking from afar: " + npc.NpcMoveController.CurrentPosition + " " + trader.NpcMoveController.CurrentPosition + " (the trader was at " + traderWas + ")");
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
		UIEventSlotPanelScript slot = MainManager.UIManager.UIEventPanelScript.UIEventSlotPanelScripts.First(s => s.AIEvent == conversation);
		slot.OnPointerClick(Part<UnityEngine.EventSystems.PointerEventData>(MainManager.UIManager, "pointerEventData"));
		WorldFixture.RunFrames(2);
		return (npc, trader, caravan, MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.UIDialogPanelScript);
	}

	static void Answer(UIDialogPanelScript dialog, string key)
	{
		dialog.ButtonActionDialogAnswer(Part<List<UIDialogAnswerPanelScript>>(dialog, "uiAnswerPanels").First(a => a.AIDialogAnswer.KeyThis == key).AIDialogAnswer);
		WorldFixture.RunFrames(2);
	}

	// The caravan leaves the shared game (the console's kill), the talk ends, the panels close.
	static void SendAway(Npc npc, AIControllerNpcGroup caravan, NTTimeManager.SPEEDMODE speed)
	{
		MainManager.ModeChangeManager.SetModeNull();
		MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.SetNull();
		if (npc != null) { NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_FINISHED); }
		if (caravan != null) { foreach (Npc n in caravan.Npcs.ToList()) { Console("kill " + n.NTIdentity.ID); } }
		NTTimeManager.SendSyncTimeClient(speed);
		WorldFixture.RunFrames(3);
	}

	[Fact]
	public void J31_TraderReachedByTalkJobOpensTradeRefusesUnpaidAndTradesPaidItems()
	{
		TerrainZoneItems stockpile = Stockpile();
		TerrainBlock pile = stockpile.TerrainBlockZoneAreaDict.Keys.First();
		Vector3Int p = TF.TerrainBlockTopBlock(pile).TerrainBlockIndex;
		Console("item " + Settings.ITEMID_CURRENCY + " 500 " + p.x + " " + p.y + " " + p.z);
		WorldFixture.RunFramesUntil(() => TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID) >= 500, 100);
		int coins = TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID);
		Assert.True(coins >= 500, "coins in the stockpile: " + coins);

		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		UITradeMainPanelScript trade = MainManager.UIManager.UITradeMainPanelScript;
		Npc npc = null;
		AIControllerNpcGroup caravan = null;
		try
		{
			(Npc talker, Npc trader, AIControllerNpcGroup group, UIDialogPanelScript dialog) = Converse();
			npc = talker;
			caravan = group;
			// "Let us trade." opens the trade window
			Answer(dialog, "answer_trade");
			Assert.True(trade.uiShiftHider.IS_ACTIVE);
			Assert.Equal(UITradeMainPanelScript.MODE.TRADER, trade.Mode);

			// the weapon (price 25) is more than the coins pay for: Accept, Yes; refused, nothing moves
			int weapons = Stock(trader, 13000);
			Slot(13000).ButtonActionDown();
			trade.ButtonActionAccept();
			trade.ButtonActionSureYes();
			WorldFixture.RunFrames(5);
			Assert.Equal(weapons, Stock(trader, 13000));
			Assert.Equal(coins, TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID));
			Slot(13000).ButtonActionUp();

			// one wood (price 2) taken for coins: Accept; the wood leaves the trader, the coins the stockpile
			int wood = Stock(trader, 1000);
			int traderCoins = trader.NpcTradeController.CurrencyCount;
			Slot(1000).ButtonActionDown();
			trade.ButtonActionAccept();
			if (Part<GameObject>(trade, "goTradeWaringPanelScript").activeSelf) { trade.ButtonActionSureYes(); }
			WorldFixture.RunFramesUntil(() => Stock(trader, 1000) < wood, 50);
			Assert.Equal(wood - 1, Stock(trader, 1000));
			Assert.True(trader.NpcTradeController.CurrencyCount > traderCoins);
			Assert.True(TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID) < coins);
		}
		finally
		{
			trade.ButtonActionClose();
			SendAway(npc, caravan, speed);
			Assert.True(Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(pile));
			Player.PlayerZoneController.ButtonDeleteActionYes();
			MainManager.ModeChangeManager.SetModeNull();
			WorldFixture.RunFrames(2);
		}
	}

	// Your wood (quality 2) beside the trader's wood (quality 1) and a wood row neither side holds: the sorted list holds each
	// row once, though your row matches both wood groups.
	[Fact]
	public void J31_SortedTradeListHoldsYourRowOnceWhenItMatchesTwoGroups()
	{
		UITradeMainPanelScript trade = MainManager.UIManager.UITradeMainPanelScript;
		AIPlayerTradeController was = trade.AIPlayerTradeControllerCurrent;
		ItemResource wood = (ItemResource)ItemDataBase.dataBase[1000];
		AIPlayerTradeController rows = new AIPlayerTradeController();
		rows.AIPlayerTradeItems.Add(new AIPlayerTradeItem { Item = wood, Quality = 0 });
		rows.AIPlayerTradeItems.Add(new AIPlayerTradeItem { Item = wood, Quality = 1, CountTrader = 5 });
		rows.AIPlayerTradeItems.Add(new AIPlayerTradeItem { Item = wood, Quality = 2, CountYou = 3 });
		try
		{
			trade.AIPlayerTradeControllerCurrent = rows;
			typeof(UITradeMainPanelScript).GetMethod("SortAITradeItemList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trade, null);
			Assert.Equal(3, rows.AIPlayerTradeItemsSorted.Count);
			Assert.Single(rows.AIPlayerTradeItemsSorted, i => i.Quality == 2);
		}
		finally { trade.AIPlayerTradeControllerCurrent = was; }
	}

	// J11: the colony's own offers opened to cancel one after the other (to the Raiders, 103, then to the Traders, 105): each
	// names the colony it is made to, not the one the trade panel showed before.
	[Fact]
	public void J11_OwnOffersOpenedToCancelNameTheColonyEachIsMadeTo()
	{
		UITradeMainPanelScript trade = MainManager.UIManager.UITradeMainPanelScript;
		int you = NTSettings.MAIN_OWNER_ID;
		try
		{
			foreach (int id in new[] { 103, 105 })
			{
				AIPlayerMPTradeInfo offer = new AIPlayerMPTradeInfo { AIPlayerOffer = AIPlayerManager.GetAIPlayer(you), AIPlayerReceive = AIPlayerManager.GetAIPlayer(id), CurrencyFactor = 1f };
				trade.ReInitAIPlayerCancelOffer(offer, UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER);
				Assert.Equal(AIPlayerManager.GetAIPlayer(id).Title, trade.textNpcTarget.text);
				Assert.Equal(AIPlayerManager.GetAIPlayer(you).Title, trade.textNpcInteractor.text);
			}
		}
		finally
		{
			trade.ButtonActionClose();
			WorldFixture.RunFrames(2);
		}
	}

	[Fact]
	public void J33_VisitorsQuestAcceptedFromQuestPanelShowsTasksAndIsCancelled()
	{
		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		UIQuestMainPanelScript quests = MainManager.UIManager.UIQuestMainPanelScript;
		Npc npc = null;
		AIControllerNpcGroup caravan = null;
		try
		{
			(Npc talker, Npc trader, AIControllerNpcGroup group, UIDialogPanelScript dialog) = Converse();
			npc = talker;
			caravan = group;
			// "Do you have work for us?" opens the quest panel with the visitor's offer
			Answer(dialog, "answer_quest");
			Assert.True(quests.uiShiftHider.IS_ACTIVE);
			UIQuestSelectSlotPanelScript offer = Part<List<UIQuestSelectSlotPanelScript>>(quests, "uiSlots").First(s => s.gameObject.activeSelf && s.AIQuestController != null);
			AIQuestController quest = offer.AIQuestController;
			quests.ButtonActionSelectSlot(quest);
			WorldFixture.RunFrames(2);
			Assert.Equal("aiquest_bring_wood", Part<AIQuestInfo>(quests.AIQuestController, "AIQuestInfo").KeyThis);
			quests.ButtonActionAccept();
			WorldFixture.RunFrames(5);
			Assert.Equal(AIQuestController.STATE.ACTIVE, quest.State);
			Assert.Contains(Part<List<UIQuestTaskSlotPanelScript>>(quests, "uiTSSlots"), t => t.gameObject.activeSelf);
			// cancelled: Back asks, Yes cancels; the quest is gone
			quests.ButtonActionBack();
			quests.ButtonActionCancelSureYes();
			WorldFixture.RunFramesUntil(() => !AIQuestManager.AIQuestControllers.Contains(quest), 50);
			Assert.DoesNotContain(quest, AIQuestManager.AIQuestControllers);
		}
		finally
		{
			quests.ButtonActionClose();
			SendAway(npc, caravan, speed);
		}
	}

	[Fact]
	public void J33_VisitorsQuestAcceptedFromQuestPanelShowsTasksAndIsCompletedWithStockpileWoodForItsCoinReward()
	{
		TerrainZoneItems stockpile = Stockpile();
		TerrainBlock pile = stockpile.TerrainBlockZoneAreaDict.Keys.First();
		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		UIQuestMainPanelScript quests = MainManager.UIManager.UIQuestMainPanelScript;
		Npc npc = null;
		AIControllerNpcGroup caravan = null;
		try
		{
			(Npc talker, Npc trader, AIControllerNpcGroup group, UIDialogPanelScript dialog) = Converse();
			npc = talker;
			caravan = group;
			Answer(dialog, "answer_quest");
			AIQuestController quest = Part<List<UIQuestSelectSlotPanelScript>>(quests, "uiSlots").First(s => s.gameObject.activeSelf && s.AIQuestController != null).AIQuestController;
			quests.ButtonActionSelectSlot(quest);
			quests.ButtonActionAccept();
			WorldFixture.RunFrames(5);
			Assert.Equal(AIQuestController.STATE.ACTIVE, quest.State);
			Assert.Contains(Part<List<UIQuestTaskSlotPanelScript>>(quests, "uiTSSlots"), t => t.gameObject.activeSelf);
			// the accepted quest's slot in the event list opens the quest panel to complete it
			quests.ButtonActionClose();
			MainManager.UIManager.UIEventPanelScript.UIEventSlotPanelScripts.First(e => e.AIEvent is AIEventQuest q && q.AIQuestController == quest)
				.OnPointerClick(Part<UnityEngine.EventSystems.PointerEventData>(MainManager.UIManager, "pointerEventData"));
			WorldFixture.RunFrames(2);
			Assert.True(quests.uiShiftHider.IS_ACTIVE);
			Assert.Equal(UIQuestMainPanelScript.MODE.QUEST_COMPLETE, quests.Mode);
			// Back asks before cancelling; No keeps the quest (Yes cancels it: j33-quest.txt)
			quests.ButtonActionBack();
			Assert.True(Part<UIShiftHider>(quests, "uiShiftHiderSurePanel").IS_ACTIVE);
			quests.ButtonActionCancelSureNo();
			WorldFixture.RunFrames(3);
			Assert.Contains(quest, AIQuestManager.AIQuestControllers);
			AIQuestInfoTypeItem task = quest.AIQuestInfoTypeItems[0];
			int wood = TerrainZoneItems.GetCountOfItemValuesTotal(task.ItemID, NTSettings.MAIN_OWNER_ID);
			if (wood < task.Count)
			{
				// the task not done yet: Complete does nothing, the quest stays
				quests.ButtonActionAccept();
				WorldFixture.RunFrames(5);
				Assert.Contains(quest, AIQuestManager.AIQuestControllers);
				Assert.Equal(AIQuestController.COMPLETE_STATE.NULL, quest.CompleteState);
				// the task: the wood brought into the stockpile (the console's item command) on a free block of it (the colonists haul
				// what earlier tests left lying into the new stockpile; beside a taken block the command may lay it outside)
				Vector3Int p = TF.TerrainBlockTopBlock(stockpile.TerrainBlockZoneAreaDict.Keys.FirstOrDefault(k => ItemCreator.IsTerrainBlockValidForItem(k, NTSettings.MAIN_OWNER_ID)) ?? pile).TerrainBlockIndex;
				Console("item " + task.ItemID + " " + (task.Count - wood) + " " + p.x + " " + p.y + " " + p.z);
			}
			WorldFixture.WorkUntil(() => quest.CompleteState == AIQuestController.COMPLETE_STATE.COMPLETED, 1000);
			Assert.Equal(AIQuestController.COMPLETE_STATE.COMPLETED, quest.CompleteState);

			// Complete: the wood is handed over (taken from the stockpile), the coins laid down, the quest gone
			wood = TerrainZoneItems.GetCountOfItemValuesTotal(task.ItemID, NTSettings.MAIN_OWNER_ID);
			int coins = WorldFixture.Coins();
			quests.ButtonActionAccept();
			WorldFixture.RunFramesUntil(() => !AIQuestManager.AIQuestControllers.Contains(quest), 50);
			Assert.DoesNotContain(quest, AIQuestManager.AIQuestControllers);
			Assert.Equal(wood - task.Count, TerrainZoneItems.GetCountOfItemValuesTotal(task.ItemID, NTSettings.MAIN_OWNER_ID));
			Assert.Equal(coins + quest.CurrencyCount, WorldFixture.Coins());
		}
		finally
		{
			quests.ButtonActionClose();
			SendAway(npc, caravan, speed);
			Assert.True(Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(pile));
			Player.PlayerZoneController.ButtonDeleteActionYes();
			MainManager.ModeChangeManager.SetModeNull();
			WorldFixture.RunFrames(2);
		}
	}
}
