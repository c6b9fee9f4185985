/*
 * Parses and runs developer console commands typed as whitespace-separated text. TryApplyCommand
 * first offers the input to the frame-rate, cloud and experimental-event handlers, which work even
 * while the console is locked. Anything they do not handle passes through a language-reload
 * shortcut and the lock gate. It then reaches a switch that routes each command word to one
 * private handler. Handlers read positional arguments from the split array, parse numbers, and
 * call into game managers; most catch their own exceptions and return false, while the rest rely
 * on the dispatcher's catch, which logs one success or failure line. The static lock flag and a
 * reused message object are the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MainCommandManager
{
	/// <summary>
	/// Starts true. Until unlocked, the second stage accepts only the language-reload shortcut and
	/// the unlock line. The "lc" command sets the flag back, and the first-stage commands ignore it
	/// entirely.
	/// </summary>
	public static bool IS_CONSOLE_LOCKED = true;

	/// <summary>
	/// Reused by the "2test" command: each call overwrites its Msg and passes the same object to
	/// the stacked message panel.
	/// </summary>
	private static LogInfo.LIRotten rottenTestInfo = new LogInfo.LIRotten();

	/// <summary>
	/// Entry point for a raw console line; the outcome is reported only through log lines. It runs
	/// in two stages: a pre-lock switch whose handlers stop processing by returning true, then a
	/// stage wrapped in try/catch where any thrown exception counts as failure.
	/// </summary>
	public static void TryApplyCommand(string cmd)
	{
		// While the game server is loading, every command is dropped without a log line.
		if (NTSettings.IS_LOADING_GAME_SERVER)
		{
			return;
		}
		bool handled = false;
		// A null separator splits on whitespace, so "goto 1 2 3" gives four tokens. Empty entries
		// are kept, so "goto  1" gives an empty second token and int.Parse on it fails.
		string[] parts = cmd.Split(null);
		string command;
		switch (command = parts[0])
		{
		// This throw sits outside the try below, so the exception leaves TryApplyCommand and
		// reaches its caller instead of being logged here.
		case "error1234":
			throw new Exception("TestError");
		case "targetframerate":
			handled = TryTargetFrameRate(parts);
			break;
		case "cloud":
			handled = TryCloud(parts);
			break;
		case "experimentalevent":
			handled = TryExperimentalEvent(parts);
			break;
		}
		// A false return from these handlers is not reported here; execution falls into the second
		// stage. The word matches no case there, so an unlocked console throws "No valid command"
		// and logs failure, while a locked one returns silently.
		if (handled)
		{
			return;
		}
		bool result = true;
		try
		{
			string[] cmdParts = cmd.Split(null);
			if (cmdParts.Length < 1)
			{
				return;
			}
			// The language reload works whether or not the console is locked.
			if (cmdParts[0] == "rlf")
			{
				LanguageManager.ReloadAll();
				Log.Writeln(Log.INFO, "language files reloaded");
				return;
			}
			// While locked, the whole line is compared rather than the first word, so the unlock
			// line only matches with no extra tokens. Every other input returns here with no log
			// line.
			if (IS_CONSOLE_LOCKED)
			{
				switch (cmd)
				{
				case "uc1234":
					IS_CONSOLE_LOCKED = false;
					Log.Writeln(Log.INFO, "console unlocked");
					break;
				}
				return;
			}
			// Locking also compares the whole line; "lc now" would instead reach the word switch
			// and fail as an unknown command.
			switch (cmd)
			{
			case "lc":
				IS_CONSOLE_LOCKED = true;
				Log.Writeln(Log.INFO, "console locked");
				return;
			}
			// Switches on the first word captured earlier. Handlers that return void leave result
			// true, so they are reported as executed unless they throw. The bool returned by
			// TryDebug, TryInfo and TryEnable is discarded here.
			switch (command)
			{
			case "test":
				result = TryTest(cmdParts);
				break;
			case "2test":
				result = TryTest2(cmdParts);
				break;
			case "3test":
				result = TryTest3(cmdParts);
				break;
			case "debug":
				TryDebug(cmdParts);
				break;
			case "immo":
				TryImmo(cmdParts);
				break;
			case "info":
				TryInfo(cmdParts);
				break;
			case "kill":
				TryKill(cmdParts);
				break;
			case "alive":
				TryAlive(cmdParts);
				break;
			case "aievent":
				TrySpawnAIEvent(cmdParts);
				break;
			case "enable":
				TryEnable(cmdParts);
				break;
			case "animalcmd":
				result = CommandAnimalGroupToPos(cmdParts);
				break;
			case "goto":
				result = TryGoTo(cmdParts);
				break;
			case "item":
				result = TrySpawnItem(cmdParts);
				break;
			case "itemq":
				result = TrySpawnItemQ(cmdParts);
				break;
			case "block":
				result = TrySetBlock(cmdParts);
				break;
			case "npc":
				result = TrySpawnNpc(cmdParts);
				break;
			case "pet":
				result = TrySpawnPet(cmdParts);
				break;
			case "animal":
				result = TrySpawnAnimal(cmdParts);
				break;
			case "ff":
				result = TrySetFF(cmdParts);
				break;
			case "weather":
				result = TrySetWeather(cmdParts);
				break;
			case "science":
				result = TryCmdScience(cmdParts);
				break;
			case "parent":
				result = TryParent(cmdParts);
				break;
			case "cam":
				result = TryCam(cmdParts);
				break;
			case "power":
				result = TryPrintPowerSystems(cmdParts);
				break;
			case "sm":
				result = TryAddSM(cmdParts);
				break;
			case "se":
				result = TryAddSE(cmdParts);
				break;
			case "sr":
				result = TryAddSR(cmdParts);
				break;
			case "fr":
				result = TryAddFR(cmdParts);
				break;
			case "frc":
				result = TryAddFRC(cmdParts);
				break;
			case "skill":
				result = TryAddSkill(cmdParts);
				break;
			case "clear":
				result = TryClear(cmdParts);
				break;
			case "reload":
				result = TryReload(cmdParts);
				break;
			case "bgm":
				result = TrySwitchBGM(cmdParts);
				break;
			case "audio":
				result = TrySwitchAudio(cmdParts);
				break;
			case "why":
				// Shows the second token in the in-game message panel, or a fixed prompt when only
				// the word was typed; any further tokens are dropped.
				MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsg((cmdParts.Length <= 1) ? "Select a word mate!" : cmdParts[1]);
				break;
			default:
				// Unknown words throw so that the catch below turns them into the failure log.
				throw new Exception("No valid command");
			}
		}
		catch (Exception ex)
		{
			// Exceptions from handlers without their own try, such as a bad number in "kill", end
			// up here.
			result = false;
			Log.Writeln(ex.StackTrace);
			Log.Writeln(Log.ERROR, "StackTrace:\n" + ex.StackTrace);
		}
		// Exactly one of these two lines is written for each command that gets past the lock and
		// lock-command checks.
		if (!result)
		{
			Log.Writeln(Log.PLCMD, "Cannot execute playercommand!");
		}
		else
		{
			Log.Writeln(Log.PLCMD, "Playercommand executed.");
		}
	}

	/// <summary>
	/// Sets Application.targetFrameRate from the first argument and logs the assigned value. A
	/// missing or non-integer argument throws inside the try and returns false.
	/// </summary>
	private static bool TryTargetFrameRate(string[] cmds)
	{
		try
		{
			Log.Writeln("TargetFrameRateSet: " + (Application.targetFrameRate = int.Parse(cmds[1])));
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Only "info" prints anything; any other second token still returns true, while a missing
	/// second token returns false.
	/// </summary>
	private static bool TryCloud(string[] cmds)
	{
		try
		{
			if (cmds[1] == "info")
			{
				STCloudManager.PrintAllSTCloudFileInfos();
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Returns false outright when experimental mode is off.
	/// </summary>
	private static bool TryExperimentalEvent(string[] cmds)
	{
		if (Settings.IS_EXPERIMENTALMODE)
		{
			try
			{
				if (cmds[1] == "volcano")
				{
					bool isVolcanoActive = false;
					// Scans the active events for an environment event of volcano type so that a
					// second one is not spawned; a match returns false.
					foreach (AIEvent aiEvent in AIEventManager.AIEvents)
					{
						if (aiEvent is AIEventEnvironment && ((AIEventEnvironment)aiEvent).Type == AIEventEnvironment.TYPE.VOLCANO)
						{
							isVolcanoActive = true;
							break;
						}
					}
					if (isVolcanoActive)
					{
						return false;
					}
					// "aievent 90" calls this same spawn without the scan above.
					AIEventManager.TrySpawnAIEventEnvironmentServer(90);
					return true;
				}
				// Any word other than "volcano" returns true without doing anything.
				return true;
			}
			catch
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Each check is a separate if, so the sub-word selects one toggle, and unknown words match
	/// none and still return true. The flags are flipped, so running the same sub-command twice
	/// restores the old value.
	/// </summary>
	private static bool TryDebug(string[] cmds)
	{
		try
		{
			if (cmds[1] == "owner")
			{
				DebugSettings.IS_FAKE_OWNER_ID_BUILD = !DebugSettings.IS_FAKE_OWNER_ID_BUILD;
				Log.Writeln("Fake owner id: " + DebugSettings.IS_FAKE_OWNER_ID_BUILD);
			}
			if (cmds[1] == "cagerange")
			{
				DebugSettings.INF_CAGERANGE = !DebugSettings.INF_CAGERANGE;
				Log.Writeln("Cage range inf: " + DebugSettings.INF_CAGERANGE);
			}
			if (cmds[1] == "persuadeprison")
			{
				DebugSettings.PERSUADE_PRISONER_INSTANT = !DebugSettings.PERSUADE_PRISONER_INSTANT;
				Log.Writeln("Persuade prisoner: " + DebugSettings.PERSUADE_PRISONER_INSTANT);
			}
			if (cmds[1] == "cursorinfo")
			{
				DebugSettings.IS_SHOW_CURSORINFO = !DebugSettings.IS_SHOW_CURSORINFO;
				Log.Writeln("CursorInfo: " + DebugSettings.IS_SHOW_CURSORINFO);
			}
			// One-shot: IS_SCIENCE_DIVIDER blocks a second division. The false return is ignored
			// by TryApplyCommand.
			if (cmds[1] == "techpointsdivide")
			{
				if (DebugSettings.IS_SCIENCE_DIVIDER)
				{
					return false;
				}
				DebugSettings.IS_SCIENCE_DIVIDER = true;
				foreach (KeyValuePair<int, ItemSF> entry in ItemDataBase.DataBaseSF)
				{
					foreach (ItemSF.ItemSciencePointInfo itemSciencePointInfo in entry.Value.ItemSciencePointInfos)
					{
						// Integer division followed by a clamp to 0..int.MaxValue: 10 becomes 2, 3
						// becomes 0, and a negative value ends at 0.
						itemSciencePointInfo.MaxRequiredPoints = Mathf.Clamp(itemSciencePointInfo.MaxRequiredPoints / 4, 0, 2147483647);
					}
				}
				Log.Writeln("Tech points divided by 4");
			}
			if (cmds[1] == "instantprison")
			{
				DebugSettings.PRISONERS_INSTANT_JOIN = !DebugSettings.PRISONERS_INSTANT_JOIN;
				Log.Writeln("Instant Prison Join set to: " + DebugSettings.PRISONERS_INSTANT_JOIN);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Only the exact lower-case "true" enables; "True" or "1" disable. A missing third token
	/// throws and returns false.
	/// </summary>
	private static bool TryEnable(string[] cmds)
	{
		try
		{
			if (cmds[1] == "debug")
			{
				bool enable = ((cmds[2] == "true") ? true : false);
				MainManager.UIManager.RGS(enable);
			}
			if (cmds[1] == "soundcheck")
			{
				bool isDebugSound = ((cmds[2] == "true") ? true : false);
				DebugSettings.IS_DEBUG_SOUND = isDebugSound;
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Sub-commands are "upcomingevents global", "upcomingevents &lt;id&gt;", "tcv &lt;id&gt;" to
	/// print, and "tcv set &lt;value&gt; &lt;id&gt;" to store.
	/// </summary>
	private static bool TryInfo(string[] cmds)
	{
		try
		{
			if (cmds[1] == "upcomingevents")
			{
				if (cmds[2] == "global")
				{
					return AIEventTriggerManager.PrintUpcomingEventsGlobal();
				}
				int forId = int.Parse(cmds[2]);
				return AIEventTriggerManager.PrintUpcomingEvents(forId);
			}
			if (cmds[1] == "tcv")
			{
				if (cmds[2] == "set")
				{
					// The value comes before the id on the command line but after it in the call.
					// "info tcv set 5 12" stores 5 for id 12, then reads it back and logs it.
					int value = int.Parse(cmds[3]);
					int id = int.Parse(cmds[4]);
					AIEventTriggerManager.TryAddTreeCutValue(id, value, null);
					Log.Writeln("Tree Cut Value Set: " + AIEventTriggerManager.TryGetreeCutValue(id));
				}
				else
				{
					int id = int.Parse(cmds[2]);
					Log.Writeln("Tree Cut Value: " + AIEventTriggerManager.TryGetreeCutValue(id));
				}
			}
		}
		catch
		{
			return false;
		}
		return false;
	}

	/// <summary>
	/// TryImmo, TryKill and TryAlive have no try. A missing or non-numeric id throws into
	/// TryApplyCommand's catch and is reported as failure.
	/// </summary>
	private static void TryImmo(string[] cmds)
	{
		int npcId = int.Parse(cmds[1]);
		StatusManager.ImmobilizeTest(NTIdentityManager.GetObjectAs<Npc>(npcId));
	}

	private static void TryKill(string[] cmds)
	{
		int npcId = int.Parse(cmds[1]);
		StatusManager.KillTest(NTIdentityManager.GetObjectAs<Npc>(npcId));
	}

	private static void TryAlive(string[] cmds)
	{
		int npcId = int.Parse(cmds[1]);
		StatusManager.AliveTest(NTIdentityManager.GetObjectAs<Npc>(npcId));
	}

	/// <summary>
	/// Keyword sub-commands are checked first; after that the first argument is parsed as a numeric
	/// event id. There is no try here, so parse and index errors surface in the caller's catch. A
	/// numeric id with no matching case does nothing and is still reported as executed.
	/// </summary>
	private static void TrySpawnAIEvent(string[] cmds)
	{
		if (cmds[1] == "remove")
		{
			if (cmds[2] == "enemyattack")
			{
				AIEventManager.TryStopAttackEvents();
			}
			return;
		}
		if (cmds[1] == "colonistrequest")
		{
			int ai_ID = int.Parse(cmds[2]);
			// The parsed id indexes AIETAIPlayerControllers directly, so an id not present there
			// throws.
			AIEventTriggerManager.AIETAIPlayerControllers[ai_ID].TriggerColonistRequestCommand();
			return;
		}
		if (cmds[1] == "enemyattack")
		{
			int ai_ID2 = int.Parse(cmds[2]);
			AIEventTriggerManager.AIETAIPlayerControllers[ai_ID2].TriggerEnemyAttackCommand();
			return;
		}
		int eventId = int.Parse(cmds[1]);
		switch (eventId)
		{
		case 5:
		{
			int targetId = int.Parse(cmds[2]);
			AIEventManager.TrySpawnAIEventColonistRequestServer(100, targetId, 5);
			break;
		}
		case 66:
		{
			int id = int.Parse(cmds[2]);
			AIEventTriggerColonistRequestManager.ColonistRequestSpawnInfo colonistRequestSpawnInfo = new AIEventTriggerColonistRequestManager.ColonistRequestSpawnInfo();
			List<int> list = new List<int>();
			list.Add(100);
			list.Add(105);
			list.Add(106);
			// One of the three listed ids is picked at random and passed as the first argument of
			// the spawn.
			colonistRequestSpawnInfo.AIPlayerID = TRandom.GetRandomValueOfList(list);
			AIEventManager.TrySpawnAIEventColonistRequestServer(colonistRequestSpawnInfo.AIPlayerID, id, 66);
			break;
		}
		case 6:
		{
			int npcId = int.Parse(cmds[2]);
			// With only the npc id given, -1 and 0 are passed. Otherwise both the item id and the
			// value are required, and the value is parsed as an int before conversion, so "2.5"
			// fails.
			if (cmds.Length == 3)
			{
				AIEventManager.TrySpawnAIEventColonistBreakDownServerFromCommand(NTIdentityManager.GetObjectAs<Npc>(npcId), -1, 0f);
				break;
			}
			int itemID = int.Parse(cmds[3]);
			float valueBreakDown = (float)int.Parse(cmds[4]);
			AIEventManager.TrySpawnAIEventColonistBreakDownServerFromCommand(NTIdentityManager.GetObjectAs<Npc>(npcId), itemID, valueBreakDown);
			break;
		}
		// Both ids take the prepare path with the same argument layout: AI id, equipment points,
		// area, then every AI player id.
		case 27:
		case 41:
		{
			int ai_ID6 = int.Parse(cmds[2]);
			int equipmentPoints = int.Parse(cmds[3]);
			int area = int.Parse(cmds[4]);
			AIEventManager.TrySpawnAIEventEnemyAttackPrepareFromCommand(ai_ID6, equipmentPoints, area, eventId, AIPlayerManager.GetAllAIPlayerIDs());
			break;
		}
		case 40:
		{
			int ai_ID5 = int.Parse(cmds[2]);
			int equipmentPoints = int.Parse(cmds[3]);
			int area = int.Parse(cmds[4]);
			AIEventManager.TrySpawnAIEventEnemyAttackDirectFromCommand(ai_ID5, equipmentPoints, area, eventId, AIPlayerManager.GetAllAIPlayerIDs());
			break;
		}
		case 4:
		{
			int ai_ID7 = int.Parse(cmds[2]);
			AIEventTriggerManager.AIETAIPlayerControllers[ai_ID7].AIETShortCircuitController.MakeShortCircuitAction();
			break;
		}
		case 29:
		{
			int parsedValue = int.Parse(cmds[2]);
			AIEventManager.TryAddAIEventAnimalAttackPlantsFromCommand();
			break;
		}
		case 30:
		{
			int targetId = int.Parse(cmds[2]);
			AIEventManager.TrySpawnAIEventWandererServer(100, targetId, 30, null);
			break;
		}
		case 72:
		{
			int targetId = int.Parse(cmds[2]);
			AIEventManager.TrySpawnAIEventWandererServer(100, targetId, 72, null);
			break;
		}
		case 32:
		{
			int targetId = int.Parse(cmds[2]);
			AIEventManager.TrySpawnAIEventWandererServer(100, targetId, 32, null);
			break;
		}
		case 44:
		{
			int targetId = int.Parse(cmds[2]);
			AIEventManager.TrySpawnAIEventWandererServer(105, targetId, 44, null);
			break;
		}
		case 65:
		{
			int targetId = int.Parse(cmds[2]);
			AIEventManager.TrySpawnAIEventWandererServer(106, targetId, 65, null);
			break;
		}
		case 35:
		{
			int ai_ID2 = int.Parse(cmds[2]);
			int cnt = int.Parse(cmds[3]);
			AIEventManager.TrySpawnAIEventAnimalNestFromCommand(ai_ID2, cnt);
			break;
		}
		case 52:
		{
			int ai_ID4 = int.Parse(cmds[2]);
			int equipmentPoints = int.Parse(cmds[3]);
			AIEventManager.TryAddAIEventAnimalDefendFromCommand(ai_ID4, equipmentPoints);
			break;
		}
		case 56:
		{
			int ai_ID3 = int.Parse(cmds[2]);
			int equipmentPoints = int.Parse(cmds[3]);
			AIEventManager.TryAddAIEventAnimalAttack(ai_ID3, equipmentPoints);
			break;
		}
		case 63:
		{
			int npcId = int.Parse(cmds[2]);
			AIPrisonManager.TryAddAIEventPrisonBreakOut(NTIdentityManager.GetObjectAs<Npc>(npcId));
			break;
		}
		case 69:
		{
			int npcId = int.Parse(cmds[2]);
			AIPrisonManager.TryAddAIEventPrisonRunAway(NTIdentityManager.GetObjectAs<Npc>(npcId));
			break;
		}
		case -5:
		{
			int carrionTarget = int.Parse(cmds[2]);
			int carrionRespawnTime = int.Parse(cmds[3]);
			AIEventManager.TryAddAIEventAnimalCarrion(carrionTarget, carrionRespawnTime);
			break;
		}
		case 75:
		{
			int groupValue = int.Parse(cmds[2]);
			int groupSize = int.Parse(cmds[3]);
			// Player, event, group key and index come from GetAnimalGroupSpawnInfo; the group size
			// comes from the fourth token.
			AIEventTriggerGlobalManager.AnimalGroupSpawnInfo animalGroupSpawnInfo = AIEventTriggerGlobalManager.GetAnimalGroupSpawnInfo();
			AIEventManager.TryAddAIEventAnimalGroup(animalGroupSpawnInfo.AIPlayerID, animalGroupSpawnInfo.AIEventID, groupSize, animalGroupSpawnInfo.AIGroupKey, animalGroupSpawnInfo.AIGroupIndex);
			break;
		}
		case 85:
			AIEventManager.TrySpawnAIEventEnvironmentServer(85);
			break;
		case 90:
			AIEventManager.TrySpawnAIEventEnvironmentServer(90);
			break;
		case 86:
			// The third token is parsed and passed with the fixed first argument 103,
			// MAIN_OWNER_ID and an empty list.
			AIEventManager.AddAIEventEnemyAttackPrepare(103, int.Parse(cmds[2]), NTSettings.MAIN_OWNER_ID, 86, new List<int>());
			break;
		}
	}

	/// <summary>
	/// Form is "animalcmd &lt;groupKey&gt; &lt;x&gt; &lt;y&gt; &lt;z&gt;", with integer coordinates
	/// packed into a Vector3Int.
	/// </summary>
	private static bool CommandAnimalGroupToPos(string[] cmds)
	{
		try
		{
			int animalGroupKey = int.Parse(cmds[1]);
			int x = int.Parse(cmds[2]);
			int y = int.Parse(cmds[3]);
			int z = int.Parse(cmds[4]);
			AIAnimalManager.TryCommandAnimalGroupToPosition(animalGroupKey, new Vector3Int(x, y, z));
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Coordinates are parsed as integers and widened into a Vector3, so "goto 10.5 0 3" fails
	/// instead of jumping.
	/// </summary>
	private static bool TryGoTo(string[] cmds)
	{
		try
		{
			int x = int.Parse(cmds[1]);
			int y = int.Parse(cmds[2]);
			int z = int.Parse(cmds[3]);
			MainManager.MainPlayer.PlayerMoveController.JumpToPosition(new Vector3(x, y, z));
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Returns true whenever a second token exists, whatever its value.
	/// </summary>
	private static bool TryReload(string[] cmds)
	{
		try
		{
			if (cmds[1] == "language")
			{
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Only "t" reinitialises the vegetation; other words return true unchanged.
	/// </summary>
	private static bool TryClear(string[] cmds)
	{
		try
		{
			if (cmds[1] == "t")
			{
				MainManager.TerrainManager.TerrainVegetationManager.ReInitCMD();
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Form is "skill add &lt;npcId&gt; &lt;skillId&gt; &lt;value&gt;"; any other sub-word returns
	/// true unchanged.
	/// </summary>
	private static bool TryAddSkill(string[] cmds)
	{
		try
		{
			if (cmds[1] == "add")
			{
				int npcId = int.Parse(cmds[2]);
				int idSkill = int.Parse(cmds[3]);
				int value = int.Parse(cmds[4]);
				Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcId);
				NpcAttributeManager.AddSkillValueCMD(npc, idSkill, value);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Form is "sm add &lt;npcId&gt; &lt;id&gt;". The fetched definition is cast to ItemSMExpire,
	/// so a non-null entry of another type throws and returns false before the mood call. The
	/// current game time is passed along with the id.
	/// </summary>
	private static bool TryAddSM(string[] cmds)
	{
		try
		{
			if (cmds[1] == "add")
			{
				int npcId = int.Parse(cmds[2]);
				int id = int.Parse(cmds[3]);
				Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcId);
				ItemSMExpire itemSM = (ItemSMExpire)ItemDataBase.GetItemSMByID(id);
				MoodManager.TryADDSMSelf(npc.NpcStatusController, id, NTTimeManager.NTTimeGame, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static bool TryAddSE(string[] cmds)
	{
		try
		{
			if (cmds[1] == "add")
			{
				int npcId = int.Parse(cmds[2]);
				int id = int.Parse(cmds[3]);
				Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcId);
				ItemSEVirus itemSE = (ItemSEVirus)ItemDataBase.GetItemSEByID(id);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Form is "fr &lt;first&gt; &lt;second&gt; &lt;time&gt;"; the remaining parameters are fixed
	/// defaults with type NULL.
	/// </summary>
	private static bool TryAddFR(string[] cmds)
	{
		try
		{
			int firstId = int.Parse(cmds[1]);
			int secondId = int.Parse(cmds[2]);
			int time = int.Parse(cmds[3]);
			AIFactionManager.SendAddFRExpireServer(firstId, secondId, time, -1, 0, 0, -1, FRBase.TYPE.NULL);
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// The second token is a text key, resolved to a type by GetFCRTypeByKey.
	/// </summary>
	private static bool TryAddFRC(string[] cmds)
	{
		try
		{
			int factionId = int.Parse(cmds[1]);
			string fcrKey = cmds[2];
			AIFactionManager.AddFCR(factionId, AIFactionManager.GetFCRTypeByKey(fcrKey));
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Two-token forms act on the first two entries of owner 0's alive list and do nothing when it
	/// holds fewer than two. The three-token "love neutral" form pairs owner 0's first npc with
	/// owner 100's first, and an empty list there throws and returns false. Each check requires an
	/// exact length, so "sr love extra" matches nothing and still returns true.
	/// </summary>
	private static bool TryAddSR(string[] cmds)
	{
		try
		{
			if (cmds.Length == 2 && cmds[1] == "love")
			{
				List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(0);
				if (allAliveNpcsOfOwner.Count >= 2)
				{
					AIRelationShipManager.NTSetReleationShipPartnerServer(allAliveNpcsOfOwner[0], allAliveNpcsOfOwner[1]);
				}
			}
			if (cmds.Length == 2 && cmds[1] == "marriage")
			{
				List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(0);
				if (allAliveNpcsOfOwner.Count >= 2)
				{
					AIRelationShipManager.NTSetReleationShipMarriageServer(allAliveNpcsOfOwner[0], allAliveNpcsOfOwner[1]);
				}
			}
			if (cmds.Length == 2 && cmds[1] == "breakup")
			{
				List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(0);
				if (allAliveNpcsOfOwner.Count >= 2)
				{
					AIRelationShipManager.NTSetReleationShipBreakUpServer(allAliveNpcsOfOwner[0], allAliveNpcsOfOwner[1]);
				}
			}
			if (cmds.Length == 2 && cmds[1] == "fight")
			{
				List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(0);
				if (allAliveNpcsOfOwner.Count >= 2)
				{
					AIRelationShipManager.CreateRSFight(allAliveNpcsOfOwner[0], allAliveNpcsOfOwner[1]);
				}
			}
			if (cmds.Length == 3 && cmds[1] == "love" && cmds[2] == "neutral")
			{
				List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(0);
				Npc npcA = allAliveNpcsOfOwner[0];
				List<Npc> allAliveNpcsOfAIOwner = NpcManager.GetAllAliveNpcsOfOwner(100);
				Npc npcB = allAliveNpcsOfAIOwner[0];
				AIRelationShipManager.NTSetReleationShipPartnerServer(npcA, npcB);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static bool TryPrintPowerSystems(string[] cmds)
	{
		// There is no try here, so this null check is the only guard; it returns false when either
		// the main player or the building manager is missing.
		if (MainManager.MainPlayer == null || MainManager.BuildingManager == null)
		{
			return false;
		}
		MainManager.BuildingManager.BuildPowerManager.PrintAllPowerSystems();
		return true;
	}

	private static bool TrySwitchAudio(string[] cmds)
	{
		try
		{
			if (cmds[1] == "spacer")
			{
				// float.Parse uses the current culture, so the accepted decimal separator depends
				// on system settings.
				float spacerLimit = float.Parse(cmds[2]);
				AudioManager.TAUDIOSPACER_LIMIT = spacerLimit;
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static bool TrySwitchBGM(string[] cmds)
	{
		try
		{
			// With no argument, -1 is passed to SwitchTrackByCommand; with one, its parsed id; two
			// or more arguments return false.
			if (cmds.Length == 1)
			{
				MainManager.WeatherManager.BackroundMusicManager.SwitchTrackByCommand(-1);
				return true;
			}
			if (cmds.Length == 2)
			{
				int id = int.Parse(cmds[1]);
				MainManager.WeatherManager.BackroundMusicManager.SwitchTrackByCommand(id);
				return true;
			}
			return false;
		}
		catch
		{
			return false;
		}
	}

	private static bool TryTest(string[] cmds)
	{
		MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitLayout();
		return true;
	}

	private static bool TryTest2(string[] cmds)
	{
		// Needs a second token, and only that token becomes the message, replacing the shared
		// instance's previous text.
		rottenTestInfo.Msg = cmds[1];
		MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(rottenTestInfo);
		return true;
	}

	private static bool TryTest3(string[] cmds)
	{
		return true;
	}

	private static bool TryParent(string[] cmds)
	{
		try
		{
			// Forms are "parent focus" or "parent <x> <y> <z>"; unlike goto, these coordinates are
			// floats.
			if (cmds[1] == "focus")
			{
				MainManager.MainPlayer.PlayerMoveController.FocusParent();
				return true;
			}
			float x = float.Parse(cmds[1]);
			float y = float.Parse(cmds[2]);
			float z = float.Parse(cmds[3]);
			MainManager.MainPlayer.PlayerMoveController.SetParent(new Vector3(x, y, z));
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Only "save" and "load" succeed; other words return false.
	/// </summary>
	private static bool TryCam(string[] cmds)
	{
		try
		{
			if (cmds[1] == "save")
			{
				MainManager.MainPlayer.PlayerMoveController.SaveCam();
				return true;
			}
			if (cmds[1] == "load")
			{
				MainManager.MainPlayer.PlayerMoveController.LoadCam();
				return true;
			}
			return false;
		}
		catch
		{
			return false;
		}
	}

	private static bool TrySetFF(string[] cmds)
	{
		try
		{
			// The value is rounded before the range check: "0.4" rounds to 0 and is rejected,
			// "200.4" gives 200 and is accepted, "200.6" gives 201 and is rejected.
			float value = float.Parse(cmds[1]);
			int speed = Mathf.RoundToInt(value);
			if (speed < 1 || speed > 200)
			{
				Log.Writeln(Log.PLCMD, "FF can only be settet in 200 >= x >= 1");
				return false;
			}
			Settings.SPEED_MODIFIER_FF = speed;
			Log.Writeln(Log.PLCMD, "FF settet to: " + speed);
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static bool TrySetWeather(string[] cmds)
	{
		try
		{
			// "weather direct <id>" goes through the WeatherManager instance's NTSetWeatherServer,
			// while "weather <id>" uses the static WeatherChangeController. Both log the title for
			// the id and return false when the setter returns false.
			if (cmds[1] == "direct")
			{
				int weatherId = int.Parse(cmds[2]);
				if (MainManager.WeatherManager.NTSetWeatherServer(weatherId))
				{
					Log.Writeln(Log.PLCMD, "Weather settet to: ID: " + weatherId + " | " + WeatherManager.ItemsWeather[weatherId].Title);
					return true;
				}
			}
			else
			{
				int weatherId = int.Parse(cmds[1]);
				if (WeatherManager.WeatherChangeController.SetWeatherFromCommand(weatherId))
				{
					Log.Writeln(Log.PLCMD, "Weather settet to: ID: " + weatherId + " | " + WeatherManager.ItemsWeather[weatherId].Title);
					return true;
				}
			}
			return false;
		}
		catch
		{
			return false;
		}
	}

	private static bool TrySetBlock(string[] cmds)
	{
		try
		{
			// Form is "block c <x> <y> <z> <typeId>"; the type id is read from the last token and
			// narrowed to byte for the lookup.
			if (cmds[1] == "c")
			{
				int blockTypeId = int.Parse(cmds[5]);
				int x = int.Parse(cmds[2]);
				int y = int.Parse(cmds[3]);
				int z = int.Parse(cmds[4]);
				// The block's type info is replaced before its chunk is rebuilt, so the rebuild
				// sees the new type. Out-of-range coordinates throw on the array index and return
				// false.
				MainManager.TerrainManager.TerrainBlocks[x, y, z].TerrainBlockTypeInfo = TerrainBlockManager.GetTerrainBlockTypeInfoByID((byte)blockTypeId);
				MainManager.TerrainManager.TerrainBlocks[x, y, z].TerrainChunk3Y.ReCreateTerrainBlocksOnly();
				return true;
			}
			return false;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Forms are "item &lt;id&gt; &lt;count&gt; &lt;x&gt; &lt;y&gt; &lt;z&gt; [owner]" or "item a
	/// &lt;count&gt; &lt;x&gt; &lt;y&gt; &lt;z&gt;"; returns false at once when there is no main
	/// player.
	/// </summary>
	private static bool TrySpawnItem(string[] cmds)
	{
		if (MainManager.MainPlayer == null)
		{
			return false;
		}
		int itemID = 0;
		int itemCount = 0;
		try
		{
			// Coordinates are parsed before the id, so a short command fails here before any item
			// lookup.
			int cmdcXIdx = int.Parse(cmds[3]);
			int cmdcYIdx = int.Parse(cmds[4]);
			int cmdcZIdx = int.Parse(cmds[5]);
			bool globalItemRequired = false;
			// Exactly the single letter "a" selects the all-items branch; anything else must parse
			// as an item id.
			if (cmds[1].Length == 1 && cmds[1][0] == 'a')
			{
				globalItemRequired = true;
			}
			else
			{
				itemID = int.Parse(cmds[1]);
			}
			itemCount = int.Parse(cmds[2]);
			TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(new Vector3Int(cmdcXIdx, cmdcYIdx, cmdcZIdx));
			if (terrainBlockAtIndex == null)
			{
				return false;
			}
			if (!globalItemRequired)
			{
				// The id is narrowed to short for the lookup, and a null result returns false.
				ItemResource item = ItemDataBase.GetItemByID<ItemResource>((short)itemID);
				if (item == null)
				{
					return false;
				}
				// The owner defaults to 0 unless a seventh token is given, and it must resolve to
				// an AI player.
				int ownerId = 0;
				if (cmds.Length >= 7)
				{
					ownerId = int.Parse(cmds[6]);
				}
				if (AIPlayerManager.GetAIPlayer(ownerId) == null)
				{
					return false;
				}
				ItemCreator.TrySpawnItemUnitServer(ItemUnitResource.NewItemUnitResource(item, itemCount, null, default(ItemUnitResource.StatusX)), terrainBlockAtIndex, ownerId, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
			}
			else
			{
				// Gathers every item of the five listed types and returns false if any entry in
				// that list is null.
				List<Item> specificItemListSL = ItemDataBase.GetSpecificItemListSL(new Type[5]
				{
					typeof(ItemResource),
					typeof(ItemWeaponMelee),
					typeof(ItemWeaponRange),
					typeof(ItemWeaponBlock),
					typeof(ItemConsumable)
				});
				foreach (Item item in specificItemListSL)
				{
					if (item == null)
					{
						return false;
					}
				}
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Form is "itemq &lt;id&gt; &lt;count&gt; &lt;x&gt; &lt;y&gt; &lt;z&gt; &lt;quality&gt;
	/// [owner]". It follows the single-item path of "item", but quality is required.
	/// </summary>
	private static bool TrySpawnItemQ(string[] cmds)
	{
		if (MainManager.MainPlayer == null)
		{
			return false;
		}
		int itemId = 0;
		int itemCount = 0;
		int x = 0;
		int y = 0;
		int z = 0;
		byte quality = 0;
		try
		{
			itemId = int.Parse(cmds[1]);
			itemCount = int.Parse(cmds[2]);
			x = int.Parse(cmds[3]);
			y = int.Parse(cmds[4]);
			z = int.Parse(cmds[5]);
			// byte.Parse accepts 0 to 255; larger or negative values throw and return false.
			quality = byte.Parse(cmds[6]);
			TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(new Vector3Int(x, y, z));
			ItemResource item = ItemDataBase.GetItemByID<ItemResource>((short)itemId);
			if (item == null)
			{
				return false;
			}
			int ownerId = 0;
			// The owner comes from an eighth token and defaults to 0.
			if (cmds.Length >= 8)
			{
				ownerId = int.Parse(cmds[7]);
			}
			if (AIPlayerManager.GetAIPlayer(ownerId) == null)
			{
				return false;
			}
			Log.Writeln("Quality " + quality);
			ItemCreator.TrySpawnItemUnitServer(ItemUnitResource.NewItemUnitResourceQuality(item, itemCount, quality, null, default(ItemUnitResource.StatusX)), terrainBlockAtIndex, ownerId, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// The second token selects a sub-command; anything not listed falls to the last branch, which
	/// reads coordinates from tokens 2 to 4.
	/// </summary>
	private static bool TrySpawnNpc(string[] cmds)
	{
		if (MainManager.MainPlayer == null)
		{
			return false;
		}
		try
		{
			if (cmds[1] == "t")
			{
				int key = int.Parse(cmds[2]);
				int x = int.Parse(cmds[3]);
				int y = int.Parse(cmds[4]);
				int z = int.Parse(cmds[5]);
				TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(new Vector3Int(x, y, z));
				if (terrainBlockAtIndex == null)
				{
					return false;
				}
				// The key indexes NpcsMainPlayer rather than the identity table used by the other
				// branches. The npc is placed on the block first, then its current job is replaced
				// by none with the player-command finish reason.
				Npc npc = NpcManager.NpcsMainPlayer[key];
				npc.NpcMoveController.SetTerrainBlockCurrent(terrainBlockAtIndex);
				npc.NpcJobController.SetNewNpcJob(null, JobBase.JOB_FINISHREASON_PLAYERCOMMAND);
			}
			else if (cmds[1] == "schedule")
			{
				int npcId = int.Parse(cmds[2]);
				Npc scheduleNpc = NTIdentityManager.GetObjectAs<Npc>(npcId);
				// Builds "[a,b,c," and then overwrites the trailing comma: hour types 0, 1, 2 give
				// "[0,1,2]". With no hour types, the lone "[" is overwritten and "]" is logged.
				string hourTypesText = "[";
				foreach (StatusScheduleController.HOUR_TYPE hourType in scheduleNpc.NpcStatusController.StatusScheduleController.HourTypes)
				{
					hourTypesText = hourTypesText + (int)hourType + ",";
				}
				char[] chars = hourTypesText.ToCharArray();
				chars[chars.Length - 1] = ']';
				hourTypesText = new string(chars);
				Log.Writeln(Log.INFO, hourTypesText);
			}
			else if (cmds[1] == "r")
			{
				int npcId = int.Parse(cmds[2]);
				Npc resurrectNpc = NTIdentityManager.GetObjectAs<Npc>(npcId);
				resurrectNpc.Resurrect();
			}
			else if (cmds[1] == "unlink")
			{
				int creatureId = int.Parse(cmds[2]);
				Creature creature = NTIdentityManager.GetObjectAs<Creature>(creatureId);
				// Spawns a one-count resource unit from the creature's ItemCreature, passing the
				// creature itself. It is placed on the block at the creature's world position and
				// owned by MAIN_OWNER_ID.
				ItemCreator.TrySpawnItemUnitServer(ItemUnitResource.NewItemUnitResource(creature.ItemCreature, 1, creature, default(ItemUnitResource.StatusX)), TF.GetTerrainBlockByGlobalPosition(creature.transform.position), NTSettings.MAIN_OWNER_ID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
			}
			else if (cmds[1] == "jobsections")
			{
				int npcId = int.Parse(cmds[2]);
				Npc jobNpc = NTIdentityManager.GetObjectAs<Npc>(npcId);
				NpcJobManager.PrintJobPriorities(jobNpc);
			}
			else if (cmds[1] == "jobschedule")
			{
				int npcId = int.Parse(cmds[2]);
				// bool.Parse accepts "true" or "false" in any case; other text throws and returns
				// false.
				bool isDebugJobSections = bool.Parse(cmds[3]);
				Npc jobNpc = NTIdentityManager.GetObjectAs<Npc>(npcId);
				jobNpc.IS_DEBUG_JOBSECTIONS = isDebugJobSections;
			}
			else if (cmds[1] == "heal")
			{
				int npcId = int.Parse(cmds[2]);
				Npc healNpc = NTIdentityManager.GetObjectAs<Npc>(npcId);
			}
			else if (cmds[1] == "breakout")
			{
				int npcId = int.Parse(cmds[2]);
				Npc prisoner = NTIdentityManager.GetObjectAs<Npc>(npcId);
				AIPrisonManager.NT_AINpcPrisonBreakOutServer(prisoner, NTTimeManager.NTTimeGame);
			}
			else if (cmds[1] == "fightinmates")
			{
				int firstNpcId = int.Parse(cmds[2]);
				Npc firstInmate = NTIdentityManager.GetObjectAs<Npc>(firstNpcId);
				int secondNpcId = int.Parse(cmds[3]);
				Npc secondInmate = NTIdentityManager.GetObjectAs<Npc>(secondNpcId);
				AIPrisonManager.TryAddAIEventPrisonFightInmates(firstInmate, secondInmate);
			}
			else if (cmds[1] == "id")
			{
				// Lists every npc in NpcManager.Npcs with full name, identity id and owner id,
				// which are the ids the other sub-commands expect.
				foreach (Npc npc in NpcManager.Npcs)
				{
					Log.Writeln(Log.INFO, npc.CreatureControlInfo.GetFullName() + " [id: " + npc.NTIdentity.ID + "] [oid:" + npc.NTIdentity.OwnerID + "]");
				}
			}
			else
			{
				int x = int.Parse(cmds[2]);
				int y = int.Parse(cmds[3]);
				int z = int.Parse(cmds[4]);
				TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(new Vector3Int(x, y, z));
				if (terrainBlockAtIndex == null)
				{
					return false;
				}
				int count = 1;
				int aiPlayerId = -1;
				if (cmds.Length == 6)
				{
					count = Mathf.Clamp(count, int.Parse(cmds[5]), 15);
				}
				if (cmds.Length == 7)
				{
					count = Mathf.Clamp(count, int.Parse(cmds[5]), 15);
					aiPlayerId = int.Parse(cmds[6]);
				}
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static bool TrySpawnPet(string[] cmds)
	{
		if (MainManager.MainPlayer == null)
		{
			return false;
		}
		try
		{
			if (cmds[1] == "id")
			{
				foreach (Animal animal in NpcManager.Animals)
				{
					// Lists pets whose owner is a player, plus any cage-locked animal regardless
					// of owner.
					if ((animal.AnimalStatusController.IsPet() && animal.NTIdentity.GetAIPlayer().IsPlayer) || animal.AnimalStatusController.IsCageLocked())
					{
						Log.Writeln(Log.INFO, animal.CreatureControlInfo.FirstName + " [id: " + animal.NTIdentity.ID + "] [oid:" + animal.NTIdentity.OwnerID + "]");
					}
				}
			}
			else if (cmds[1] == "trust")
			{
				// Form is "pet trust <animalId> <id> <value>", where the value is a float.
				int animalId = int.Parse(cmds[2]);
				Animal pet = NTIdentityManager.GetObjectAs<Animal>(animalId);
				int id = int.Parse(cmds[3]);
				float value = float.Parse(cmds[4]);
				AITameManager.NT_AITameCreatureUpdateTrustValuePlayerCommandServer(pet, id, value);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static bool TrySpawnAnimal(string[] cmds)
	{
		if (MainManager.MainPlayer == null)
		{
			return false;
		}
		try
		{
			if (cmds[1] == "predatorattack")
			{
				int predatorId = int.Parse(cmds[2]);
				int preyId = int.Parse(cmds[3]);
				Creature predator = NTIdentityManager.GetObjectAs<Creature>(predatorId);
				// The as-cast yields null when the predator's controller is not a herd controller,
				// and the call then throws and returns false.
				Creature prey = NTIdentityManager.GetObjectAs<Creature>(preyId);
				(predator.AIController as AIControllerAnimalHerd).TryStartPredatorAttackByCommand(prey);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static bool TryCmdScience(string[] cmds)
	{
		if (MainManager.MainPlayer == null)
		{
			return false;
		}
		try
		{
			// Two independent checks; a word other than "all" or "this" returns true without
			// change.
			if (cmds[1] == "all")
			{
				MainManager.ScienceManager.UnlockAllSciences();
			}
			if (cmds[1] == "this")
			{
				MainManager.ScienceManager.UnlockThisScience();
			}
			return true;
		}
		catch
		{
			return false;
		}
	}
}
