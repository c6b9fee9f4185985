/*
 * Runs one AI player's event timeline: it keeps a list of upcoming events sorted by start time,
 * fires the earliest due one from UpdateServer and then usually schedules the next event of the
 * same kind. Init seeds the colonist request, enemy attack, wanderer and trader chains, and
 * Load/Save rebuild or persist the list with its sub-controllers. ExecuteUpcomingEventServer
 * returns an EXECUTE_RETURN that is passed back into TryAddNewUpcomingEvent, so a failed trader
 * visit can get a shorter retry delay. Other managers push revenge and new-colonist events in
 * through the public Try* methods, and every insertion re-sorts the list that UpdateServer's early
 * exit depends on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIETAIPlayerController
{
	/// <summary>
	/// Outcome of executing an event, fed into successor scheduling; only TRADER reads it when
	/// picking the next delay.
	/// </summary>
	public enum EXECUTE_RETURN
	{
		VALID = 0,
		TOO_LESS_COLONISTS = 1,
		BLOCKED = 2
	}

	public enum EVENT_TYPE
	{
		NULL = 0,
		COLONIST_REQUEST = 1,
		NEW_COLONIST = 2,
		ENEMY_ATTACK = 3,
		WANDERER = 4,
		TRADER = 5,
		TRADER_REVENGE = 6,
		ENEMY_ATTACK_REVENGE = 7,
		ENEMY_ATTACK_BOUNTY_HUNTERS = 8
	}

	/// <summary>
	/// Owner of this timeline; set by Init or Load and read by almost every method, so neither may
	/// be skipped.
	/// </summary>
	public AIPlayer AIPlayer;

	public AIETEventScheduleController AIETEventScheduleController = new AIETEventScheduleController();

	/// <summary>
	/// Kept in ascending TimeStampStart order by SortUpComingEvents, so index 0 is the next event
	/// to fire.
	/// </summary>
	public List<AIETUpcomingEventInfo> AIETUpcomingEventInfos = new List<AIETUpcomingEventInfo>();

	public AIETShortCircuitController AIETShortCircuitController = new AIETShortCircuitController();

	public AIETTreeRemoveController AIETTreeRemoveController = new AIETTreeRemoveController();

	/// <summary>
	/// Paces UpdateServer's scan; the loop re-checks it on each iteration and stops when the check
	/// fails.
	/// </summary>
	private NTTimerCoolDown ntTimerCheck = new NTTimerCoolDown(1000L);

	private int MaxDemoNPCs = 3;

	/// <summary>
	/// Matching ignores case because the key is upper-cased first. Unknown names, and a null key
	/// (which throws inside the try), give NULL. Enum.Parse also accepts numeric strings, so "3"
	/// yields ENEMY_ATTACK and an undefined number such as "99" yields that raw value rather than
	/// NULL.
	/// </summary>
	public static EVENT_TYPE GetEventTypeOfKey(string key)
	{
		try
		{
			return (EVENT_TYPE)Enum.Parse(typeof(EVENT_TYPE), key.ToUpperInvariant());
		}
		catch
		{
			return EVENT_TYPE.NULL;
		}
	}

	/// <summary>
	/// The first wanderer uses the fixed first-spawn range with event ID 32 instead of the schedule
	/// controller; all later wanderers come through TryAddNewUpcomingEvent.
	/// </summary>
	public void Init(AIPlayer aiPlayer)
	{
		AIPlayer = aiPlayer;
		AIETEventScheduleController.Init();
		TryAddNewUpcomingEvent(EVENT_TYPE.COLONIST_REQUEST, EXECUTE_RETURN.VALID);
		TryAddNewUpcomingEvent(EVENT_TYPE.ENEMY_ATTACK, EXECUTE_RETURN.VALID);
		AddUpcomingEvent(EVENT_TYPE.WANDERER, NTTimeManager.NTTimeGame, TRandom.Range(AIDifficultyManager.SPAWNTIME_FIRST_DEFAULTEVENT), 32, 100);
		TryAddNewUpcomingEvent(EVENT_TYPE.TRADER, EXECUTE_RETURN.VALID);
	}

	/// <summary>
	/// Loaded events are appended to the existing list, so this expects a freshly constructed
	/// controller. The owner ID is remapped through NTSettings before the lookup.
	/// </summary>
	public void Load(SaveAIETAIPlayerController save)
	{
		AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.OwnerID));
		AIETEventScheduleController.Load(save.SaveAIETEventScheduleController);
		foreach (SaveAIETUpcomingEventInfo sAIETUpcomingEventInfo in save.SaveAIETUpcomingEventInfos)
		{
			AIETUpcomingEventInfo aIETUpcomingEventInfo = new AIETUpcomingEventInfo();
			aIETUpcomingEventInfo.Load(sAIETUpcomingEventInfo);
			AIETUpcomingEventInfos.Add(aIETUpcomingEventInfo);
		}
		AIETShortCircuitController.Load(save.SaveAIETShortCircuitController);
		AIETTreeRemoveController.Load(save.SaveAIETTreeRemoveController);
	}

	public SaveAIETAIPlayerController Save()
	{
		SaveAIETAIPlayerController saveAIETAIPlayerController = new SaveAIETAIPlayerController
		{
			OwnerID = AIPlayer.OwnerID,
			SaveAIETShortCircuitController = AIETShortCircuitController.Save(),
			SaveAIETTreeRemoveController = AIETTreeRemoveController.Save(),
			SaveAIETEventScheduleController = AIETEventScheduleController.Save()
		};
		foreach (AIETUpcomingEventInfo aIETUpcomingEventInfo in AIETUpcomingEventInfos)
		{
			saveAIETAIPlayerController.SaveAIETUpcomingEventInfos.Add(aIETUpcomingEventInfo.Save());
		}
		return saveAIETAIPlayerController;
	}

	/// <summary>
	/// At most one event fires per call because of the break. Since the list is sorted, the first
	/// entry whose start is strictly before NTTimeGame is the earliest due one.
	/// </summary>
	public void UpdateServer()
	{
		ntTimerCheck.Update();
		for (int i = 0; i < AIETUpcomingEventInfos.Count && ntTimerCheck.Check(); i++)
		{
			AIETUpcomingEventInfo aIETUpcomingEventInfo = AIETUpcomingEventInfos[i];
			if (aIETUpcomingEventInfo.TimeStampStart < NTTimeManager.NTTimeGame)
			{
				// Decided before execution so the successor rule comes from the event's own item
				// data, not from anything execution changes.
				bool addSuccessor = IsAddNewUpcomingEvent(aIETUpcomingEventInfo);
				EXECUTE_RETURN eXECUTE_RETURN = ExecuteUpcomingEventServer(aIETUpcomingEventInfo);
				// Removed before the successor is added; AddUpcomingEvent re-sorts the list, so
				// the index would no longer be valid afterwards.
				AIETUpcomingEventInfos.RemoveAt(i--);
				if (addSuccessor)
				{
					// A BLOCKED result still reaches this call, so blocked events keep their chain
					// going. The schedule only stops where the item sets IsNotUpdatingSchedule.
					TryAddNewUpcomingEvent(aIETUpcomingEventInfo.EventType, eXECUTE_RETURN);
				}
				ntTimerCheck.SetMin();
				break;
			}
		}
		AIETShortCircuitController.UpdateServer();
		AIETTreeRemoveController.UpdateServer(AIPlayer.OwnerID);
	}

	/// <summary>
	/// Missing item data (null) counts as "keep scheduling".
	/// </summary>
	private bool IsAddNewUpcomingEvent(AIETUpcomingEventInfo info)
	{
		ItemAIEvent itemAIEventByID = AIEventManager.GetItemAIEventByID(info.ItemAIEventID);
		if (itemAIEventByID != null && itemAIEventByID.AIEventTriggerInfo.IsNotUpdatingSchedule)
		{
			return false;
		}
		return true;
	}

	private EXECUTE_RETURN ExecuteUpcomingEventServer(AIETUpcomingEventInfo info)
	{
		// NEW_COLONIST returns before the debug, end-event and peace-time gates, so it is never
		// blocked.
		if (info.EventType == EVENT_TYPE.NEW_COLONIST)
		{
			AIEventManager.TryAddAIEventGamOverNewColonist(AIPlayer.OwnerID);
			return EXECUTE_RETURN.VALID;
		}
		if (!DebugSettings.IS_TRIGGER_AIEVENT)
		{
			return EXECUTE_RETURN.BLOCKED;
		}
		if (AIEndEventManager.IS_ENDEVENTACTIVE(AIPlayer.OwnerID))
		{
			return EXECUTE_RETURN.BLOCKED;
		}
		ItemAIEvent itemAIEventByID = AIEventManager.GetItemAIEventByID(info.ItemAIEventID);
		if (itemAIEventByID != null && itemAIEventByID.AIEventDifficultyInfo.IsBlockedByPeaceTime && AIDifficultyManager.IsInPeaceTime(NTTimeManager.NTTimeGame))
		{
			return EXECUTE_RETURN.BLOCKED;
		}
		Log.Writeln("Execute event command " + info.EventType.ToString() + " " + info.TimeStampStart + " " + info.TimeStampAdded);
		if (info.EventType == EVENT_TYPE.COLONIST_REQUEST)
		{
			List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(AIPlayer.OwnerID);
			int allEventOfItemIDAndOwner = AIEventManager.GetAllEventOfItemIDAndOwner(5, AIPlayer.OwnerID);
			// Pending events of item 5 count alongside living NPCs. For example, with a cap of 10,
			// 8 alive and 2 pending, the request is skipped but still returns VALID, so the next
			// request is scheduled as usual.
			if (allEventOfItemIDAndOwner + allAliveNpcsOfOwner.Count >= Settings.MAX_COLONISTS_PER_PLAYER)
			{
				Log.Writeln("Max Colonists Reached " + Settings.MAX_COLONISTS_PER_PLAYER);
				return EXECUTE_RETURN.VALID;
			}
			if (Settings.IS_DEMOMODE && allEventOfItemIDAndOwner + allAliveNpcsOfOwner.Count >= MaxDemoNPCs)
			{
				Log.Writeln("Max Colonists Reached " + MaxDemoNPCs);
				return EXECUTE_RETURN.VALID;
			}
			AIEventTriggerColonistRequestManager.ColonistRequestSpawnInfo colonistRequestSpawnInfo = AIEventTriggerColonistRequestManager.CaluclateAIEventID(AIPlayer);
			AIEventManager.TrySpawnAIEventColonistRequestServer(colonistRequestSpawnInfo.AIPlayerID, AIPlayer.OwnerID, colonistRequestSpawnInfo.AIEventID);
		}
		else if (info.EventType == EVENT_TYPE.ENEMY_ATTACK)
		{
			if (info.ItemAIEventID == 35)
			{
				AIEventManager.AddAIEventAnimalNest(AIPlayer.OwnerID, 0);
			}
			else if (itemAIEventByID != null && itemAIEventByID.AIEventTriggerInfo.IsTriggerDirectAttack)
			{
				AIEventManager.AddAIEventEnemyAttackDirect(103, 0, AIPlayer.OwnerID, info.ItemAIEventID, new List<int>());
			}
			else if (itemAIEventByID == null || info.ItemAIEventID == -1)
			{
				AIEventManager.AddAIEventEnemyAttackPrepare(103, 0, AIPlayer.OwnerID, 27, new List<int>());
			}
			else
			{
				AIEventManager.AddAIEventEnemyAttackPrepare(103, 0, AIPlayer.OwnerID, info.ItemAIEventID, new List<int>());
			}
		}
		else if (info.EventType == EVENT_TYPE.ENEMY_ATTACK_REVENGE)
		{
			// -2 is AddUpcomingEvent's default for "no spawner given", so revenge events added
			// without one spawn from ID 100.
			int aiPlayerIDSpawn = ((info.AIPlayerIDSpawn != -2) ? info.AIPlayerIDSpawn : 100);
			if (itemAIEventByID != null && itemAIEventByID.AIEventTriggerInfo.IsTriggerDirectAttack)
			{
				AIEventManager.AddAIEventEnemyAttackDirect(aiPlayerIDSpawn, 0, AIPlayer.OwnerID, info.ItemAIEventID, AIPlayerManager.GetAllAIPlayerIDs());
			}
			else if (itemAIEventByID == null || info.ItemAIEventID == -1)
			{
				AIEventManager.AddAIEventEnemyAttackPrepare(aiPlayerIDSpawn, 0, AIPlayer.OwnerID, 27, AIPlayerManager.GetAllAIPlayerIDs());
			}
			else
			{
				AIEventManager.AddAIEventEnemyAttackPrepare(aiPlayerIDSpawn, 0, AIPlayer.OwnerID, info.ItemAIEventID, AIPlayerManager.GetAllAIPlayerIDs());
			}
		}
		else if (info.EventType == EVENT_TYPE.WANDERER)
		{
			AIRadioMessageManager.AIPlayerRadioMessageInfo radioMessageByType = AIRadioMessageManager.GetRadioMessageByType(AIRadioMessageManager.MESSAGE_TYPE.WANDERERS, AIPlayer.OwnerID);
			// A pending wanderers radio message takes precedence and supplies both the event and
			// the spawning player.
			if (radioMessageByType != null)
			{
				AIEventTriggerWanderersManager.WandererSpawnInfo wandererSpawnInfoRadioCall = AIEventTriggerWanderersManager.GetWandererSpawnInfoRadioCall(radioMessageByType);
				AIEventManager.TrySpawnAIEventWandererServer(wandererSpawnInfoRadioCall.AIPlayerID, AIPlayer.OwnerID, wandererSpawnInfoRadioCall.AIEventID, radioMessageByType.AIRadioMessageInfo);
				return EXECUTE_RETURN.VALID;
			}
			AIEventManager.TrySpawnAIEventWandererServer(100, AIPlayer.OwnerID, info.ItemAIEventID, null);
		}
		else if (info.EventType == EVENT_TYPE.TRADER)
		{
			AIRadioMessageManager.AIPlayerRadioMessageInfo radioMessageByType = AIRadioMessageManager.GetRadioMessageByType(AIRadioMessageManager.MESSAGE_TYPE.TRADING_CARAVAN, AIPlayer.OwnerID);
			if (radioMessageByType != null)
			{
				AIEventTriggerTradersManager.TraderSpawnInfo traderSpawnInfoRadioCall = AIEventTriggerTradersManager.GetTraderSpawnInfoRadioCall(radioMessageByType);
				AIEventManager.TrySpawnAIEventWandererServer(traderSpawnInfoRadioCall.AIPlayerID, AIPlayer.OwnerID, traderSpawnInfoRadioCall.AIEventID, radioMessageByType.AIRadioMessageInfo);
				return EXECUTE_RETURN.VALID;
			}
			List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(AIPlayer.OwnerID);
			// Only reached when there is no radio message. With fewer than 4 living NPCs nothing
			// spawns, and TOO_LESS_COLONISTS makes CalculateTraderTime pick its shorter retry
			// range.
			if (allAliveNpcsOfOwner.Count < 4)
			{
				return EXECUTE_RETURN.TOO_LESS_COLONISTS;
			}
			AIEventTriggerTradersManager.TraderSpawnInfo traderSpawnInfo = AIEventTriggerTradersManager.GetTraderSpawnInfo(AIPlayer);
			AIEventManager.TrySpawnAIEventWandererServer(traderSpawnInfo.AIPlayerID, AIPlayer.OwnerID, traderSpawnInfo.AIEventID, null);
		}
		else if (info.EventType == EVENT_TYPE.TRADER_REVENGE)
		{
			int iD = ((info.AIPlayerIDSpawn == -2) ? 100 : info.AIPlayerIDSpawn);
			AIEventManager.TrySpawnAIEventWandererServer(iD, AIPlayer.OwnerID, info.ItemAIEventID, null);
		}
		return EXECUTE_RETURN.VALID;
	}

	/// <summary>
	/// Only these four types restart themselves. Revenge types are ignored, and NEW_COLONIST
	/// matches no case, so neither gets a successor.
	/// </summary>
	private void TryAddNewUpcomingEvent(EVENT_TYPE eventType, EXECUTE_RETURN executeReturn)
	{
		switch (eventType)
		{
		case EVENT_TYPE.COLONIST_REQUEST:
		{
			float time = AIEventTriggerColonistRequestManager.CalculateColonistRequestTime(AIPlayer);
			AddUpcomingEvent(EVENT_TYPE.COLONIST_REQUEST, NTTimeManager.NTTimeGame, time, -1, 100);
			break;
		}
		case EVENT_TYPE.ENEMY_ATTACK:
		{
			AIETEventScheduleController.AIETEventScheduleInfo nextAIETEventScheduleInfo = AIETEventScheduleController.GetNextAIETEventScheduleInfo(EVENT_TYPE.ENEMY_ATTACK, AIPlayer);
			// The schedule controller may return a type other than ENEMY_ATTACK, and the successor
			// is queued under whatever type it gives.
			AddUpcomingEvent(nextAIETEventScheduleInfo.EventType, NTTimeManager.NTTimeGame, TRandom.Range(AIDifficultyManager.SPAWNRATE_ENEMYEVENT) * AIDifficultyManager.DIFF_MODIFIER_ET_ENEMY_SPAWNRATE, nextAIETEventScheduleInfo.ItemAIEvent.ID, 103);
			break;
		}
		case EVENT_TYPE.WANDERER:
		{
			AIETEventScheduleController.AIETEventScheduleInfo nextAIETEventScheduleInfo = AIETEventScheduleController.GetNextAIETEventScheduleInfo(EVENT_TYPE.WANDERER, AIPlayer);
			AddUpcomingEvent(nextAIETEventScheduleInfo.EventType, NTTimeManager.NTTimeGame, TRandom.Range(AIDifficultyManager.SPAWNRATE_DEFAULTEVENT) * AIDifficultyManager.DIFF_MODIFIER_ET_SPAWNRATE_DEFAULTEVENT, nextAIETEventScheduleInfo.ItemAIEvent.ID, 100);
			break;
		}
		case EVENT_TYPE.TRADER:
		{
			float time = AIEventTriggerTradersManager.CalculateTraderTime(AIPlayer, executeReturn);
			AddUpcomingEvent(EVENT_TYPE.TRADER, NTTimeManager.NTTimeGame, time * AIDifficultyManager.DIFF_MODIFIER_ET_SPAWNRATE_DEFAULTEVENT, -1, 105);
			break;
		}
		case EVENT_TYPE.TRADER_REVENGE:
		case EVENT_TYPE.ENEMY_ATTACK_REVENGE:
			break;
		}
	}

	/// <summary>
	/// Revenge delays use the enemy spawn-rate modifier, not the default-event one.
	/// </summary>
	public void TryAddUpcomingRevengeEvent(float time, int itemEventID, EVENT_TYPE eventType, int aiPlayerIDSpawn)
	{
		AddUpcomingEvent(eventType, NTTimeManager.NTTimeGame, time * AIDifficultyManager.DIFF_MODIFIER_ET_ENEMY_SPAWNRATE, itemEventID, aiPlayerIDSpawn);
	}

	/// <summary>
	/// Scheduled from the caller's timestamp rather than NTTimeGame, with no difficulty scaling.
	/// </summary>
	public void TryAddNewColonistEvent(long timeStamp, float time, int aiPlayerIDSpawn)
	{
		AddUpcomingEvent(EVENT_TYPE.NEW_COLONIST, timeStamp, time, -1, aiPlayerIDSpawn);
	}

	/// <summary>
	/// time is scaled by 1000 into NTTimeGame units and truncated. For example, added at 5000 with
	/// time 60 gives a start of 65000. Re-sorting after each add keeps UpdateServer's scan correct.
	/// </summary>
	private void AddUpcomingEvent(EVENT_TYPE type, long timeStampAdd, float time, int id = -1, int aiPlayerIDSpawn = -2)
	{
		AIETUpcomingEventInfo aIETUpcomingEventInfo = new AIETUpcomingEventInfo
		{
			EventType = type,
			TimeStampAdded = timeStampAdd,
			TimeStampStart = timeStampAdd + (long)(time * 1000f),
			ItemAIEventID = id,
			AIPlayerIDSpawn = aiPlayerIDSpawn
		};
		AIETUpcomingEventInfos.Add(aIETUpcomingEventInfo);
		SortUpComingEvents();
	}

	public void SortUpComingEvents()
	{
		AIETUpcomingEventInfos.Sort((AIETUpcomingEventInfo x, AIETUpcomingEventInfo y) => x.TimeStampStart.CompareTo(y.TimeStampStart));
	}

	/// <summary>
	/// Returns the earliest matching event because the list is sorted, and -1 when none matches. An
	/// overdue event also gives a negative value.
	/// </summary>
	public float GetTimeUntilEvent(int itemAIEventID)
	{
		foreach (AIETUpcomingEventInfo aIETUpcomingEventInfo in AIETUpcomingEventInfos)
		{
			if (aIETUpcomingEventInfo.ItemAIEventID == itemAIEventID)
			{
				return (float)(aIETUpcomingEventInfo.TimeStampStart - NTTimeManager.NTTimeGame) / 1000f;
			}
		}
		return -1f;
	}

	/// <summary>
	/// Returns the earliest event of that type, or null; other managers edit the returned object in
	/// place and must re-sort afterwards.
	/// </summary>
	public AIETUpcomingEventInfo GetAIETUpcomingEventInfoByType(EVENT_TYPE eventType)
	{
		foreach (AIETUpcomingEventInfo aIETUpcomingEventInfo in AIETUpcomingEventInfos)
		{
			if (aIETUpcomingEventInfo.EventType == eventType)
			{
				return aIETUpcomingEventInfo;
			}
		}
		return null;
	}

	public void DestroyAll()
	{
	}

	public void PrintUpcomingEvents()
	{
		Log.Writeln("Upcoming Events [" + AIPlayer.Title + "]:");
		foreach (AIETUpcomingEventInfo aIETUpcomingEventInfo in AIETUpcomingEventInfos)
		{
			Log.Writeln(aIETUpcomingEventInfo.EventType.ToString() + ":");
			Log.Writeln("- " + aIETUpcomingEventInfo.ItemAIEventID);
			Log.Writeln("- " + aIETUpcomingEventInfo.TimeStampStart);
			Log.Writeln("- " + NTTimeManager.ConvertToCoolMappedValue(aIETUpcomingEventInfo.TimeStampStart - NTTimeManager.NTTimeGame));
		}
	}

	/// <summary>
	/// The cap checks here only log; the spawn proceeds either way.
	/// </summary>
	public void TriggerColonistRequestCommand()
	{
		List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(AIPlayer.OwnerID);
		int allEventOfItemIDAndOwner = AIEventManager.GetAllEventOfItemIDAndOwner(5, AIPlayer.OwnerID);
		if (allEventOfItemIDAndOwner + allAliveNpcsOfOwner.Count >= Settings.MAX_COLONISTS_PER_PLAYER)
		{
			Log.Writeln("Max Colonists Reached " + Settings.MAX_COLONISTS_PER_PLAYER);
		}
		if (Settings.IS_DEMOMODE && allEventOfItemIDAndOwner + allAliveNpcsOfOwner.Count >= MaxDemoNPCs)
		{
			Log.Writeln("Max Colonists Reached " + MaxDemoNPCs);
		}
		AIEventTriggerColonistRequestManager.ColonistRequestSpawnInfo colonistRequestSpawnInfo = AIEventTriggerColonistRequestManager.CaluclateAIEventID(AIPlayer);
		AIEventManager.TrySpawnAIEventColonistRequestServer(colonistRequestSpawnInfo.AIPlayerID, AIPlayer.OwnerID, colonistRequestSpawnInfo.AIEventID);
	}

	/// <summary>
	/// Spawns immediately and leaves the upcoming list and its timing untouched.
	/// </summary>
	public void TriggerEnemyAttackCommand()
	{
		AIETEventScheduleController.AIETEventScheduleInfo nextAIETEventScheduleInfo = AIETEventScheduleController.GetNextAIETEventScheduleInfo(EVENT_TYPE.ENEMY_ATTACK, AIPlayer);
		AIEventManager.AddAIEventEnemyAttackPrepare(103, 0, AIPlayer.OwnerID, nextAIETEventScheduleInfo.ItemAIEvent.ID, new List<int>());
	}
}
