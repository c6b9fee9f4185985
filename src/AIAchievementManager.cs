/*
 * Tracks achievement goals keyed by KeyThis, restores which ones are already met from the total
 * player statistics in Init, and unlocks the remaining ones when their conditions come true. Goals
 * with the GLOBAL verify type are rechecked on every update against accumulated statistics. Zone,
 * poisoning and creature-in-room conditions are checked against the live world by separate Update
 * methods, which act only for the main owner and only once the scene is loaded. Unlocking sets the
 * goal as met, records its key in the statistics, saves them and logs a message.
 * CreateAchievementMsg turns each condition into localized progress text such as "4/10".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AIAchievementManager
{
	public enum ACHIEVEMENT_GOAL
	{
		NONE,
		KILL_ITEM,
		BARTER_ITEM_SELL,
		BUTCHER_ITEM,
		CHARGE_BATTERIES_BY_LP,
		STORE_DECOMPOSING_SAMEZONE,
		COLONISTS_SE,
		CREATURES_IN_ROOM
	}

	public enum ACHIEVEMENT_VERIFY_TYPE
	{
		LOCAL,
		GLOBAL
	}

	/// <summary>
	/// Filled through AddFromItemLoader. Dictionary.Add throws if two goals share the same KeyThis.
	/// </summary>
	public static Dictionary<string, AchievementGoal> AchievementGoals = new Dictionary<string, AchievementGoal>();

	/// <summary>
	/// Cooldown built with 5 that gates the creature-in-room scan in UpdateAIAchievementManager.
	/// That scan walks every animal, so it runs only when the timer reports expiry rather than on
	/// every update.
	/// </summary>
	private static SyncTimerCoolDown syncTimerCDCheckRoom = new SyncTimerCoolDown(5f);

	/// <summary>
	/// Upper-casing makes the parse case-insensitive, so "kill_item" gives KILL_ITEM. Enum.Parse
	/// also accepts numeric strings, so "3" gives BUTCHER_ITEM. A null or unknown key throws, and
	/// the catch turns that into NONE.
	/// </summary>
	public static ACHIEVEMENT_GOAL GetAchievementGoalOfKey(string key)
	{
		try
		{
			return (ACHIEVEMENT_GOAL)Enum.Parse(typeof(ACHIEVEMENT_GOAL), key.ToUpperInvariant());
		}
		catch
		{
			return ACHIEVEMENT_GOAL.NONE;
		}
	}

	/// <summary>
	/// Same parsing as GetAchievementGoalOfKey, but any failure falls back to LOCAL.
	/// </summary>
	public static ACHIEVEMENT_VERIFY_TYPE GetAchievementVerifyTypeOfKey(string key)
	{
		try
		{
			return (ACHIEVEMENT_VERIFY_TYPE)Enum.Parse(typeof(ACHIEVEMENT_VERIFY_TYPE), key.ToUpperInvariant());
		}
		catch
		{
			return ACHIEVEMENT_VERIFY_TYPE.LOCAL;
		}
	}

	public static void AddFromItemLoader(AchievementGoal achievementGoal)
	{
		AchievementGoals.Add(achievementGoal.KeyThis, achievementGoal);
	}

	/// <summary>
	/// Needs AchievementGoals to be filled and the total statistics to be loaded first. Stored keys
	/// that have no matching goal are ignored.
	/// </summary>
	public static void Init()
	{
		AIPlayerStatistic aIPlayerStatisticTotal = AIStatisticsManager.AIPlayerStatisticTotal;
		foreach (string achievementsMet in aIPlayerStatisticTotal.OtherStatistics.AchievementsMet)
		{
			AchievementGoal achivementGoal = GetAchivementGoal(achievementsMet);
			if (achivementGoal != null)
			{
				achivementGoal.IsMet = true;
			}
		}
	}

	/// <summary>
	/// The lookup key is built from the lower-cased enum name, so KILL_ITEM reads the entry
	/// "ui_ingame_achievementgoal_msg_kill_item".
	/// </summary>
	public static string GetAchivementGoalMsg(ACHIEVEMENT_GOAL achivementGoal)
	{
		return LanguageManager.GetEntry("ui_ingame_achievementgoal_msg_" + achivementGoal.ToString().ToLower());
	}

	/// <summary>
	/// Writes localized goal text into sGoal and clears sValue. For a met goal, progress shows
	/// CountDefault/CountDefault instead of a live count. For NONE, both refs are left untouched.
	/// For example, KILL_ITEM with CountDefault 10 and 4 kills passes "10x &lt;name&gt;" and "4/10"
	/// to the template.
	/// </summary>
	public static void CreateAchievementMsg(int aiPlayerID, AchievementGoalInfo a, bool isMet, ref string sGoal, ref string sValue)
	{
		// Kill, butcher, barter and battery counts come from the total statistics whatever
		// aiPlayerID is. Colonist, room and zone counts use aiPlayerID.
		AIPlayerStatistic aIPlayerStatisticTotal = AIStatisticsManager.AIPlayerStatisticTotal;
		if (a.AchievemenGoal == ACHIEVEMENT_GOAL.KILL_ITEM)
		{
			string countAndName = a.CountDefault + "x " + ItemDataBase.TryGetName(a.ItemIDDefault);
			string progress = (isMet ? a.CountDefault : GetKilledCount(aIPlayerStatisticTotal, a.ItemIDDefault)) + "/" + a.CountDefault;
			sGoal = LanguageManager.ReplaceValues(GetAchivementGoalMsg(a.AchievemenGoal), countAndName, progress);
			sValue = string.Empty;
		}
		else if (a.AchievemenGoal == ACHIEVEMENT_GOAL.BUTCHER_ITEM)
		{
			string countAndName = a.CountDefault + "x " + ItemDataBase.TryGetName(a.ItemIDDefault);
			string progress = (isMet ? a.CountDefault : GetButcheredCount(aIPlayerStatisticTotal, a.ItemIDDefault)) + "/" + a.CountDefault;
			sGoal = LanguageManager.ReplaceValues(GetAchivementGoalMsg(a.AchievemenGoal), countAndName, progress);
			sValue = string.Empty;
		}
		else if (a.AchievemenGoal == ACHIEVEMENT_GOAL.BARTER_ITEM_SELL)
		{
			string countAndName = a.CountDefault + "x " + ItemDataBase.TryGetName(a.ItemIDDefault);
			string progress = (isMet ? a.CountDefault : GetBarterSoldCount(aIPlayerStatisticTotal, a.ItemIDDefault)) + "/" + a.CountDefault;
			sGoal = LanguageManager.ReplaceValues(GetAchivementGoalMsg(a.AchievemenGoal), countAndName, progress);
			sValue = string.Empty;
		}
		else if (a.AchievemenGoal == ACHIEVEMENT_GOAL.CHARGE_BATTERIES_BY_LP)
		{
			string count = a.CountDefault.ToString();
			string progress = (isMet ? a.CountDefault : GetBatteriesChargedByLP(aIPlayerStatisticTotal, a.ItemIDDefault)) + "/" + a.CountDefault;
			sGoal = LanguageManager.ReplaceValues(GetAchivementGoalMsg(a.AchievemenGoal), count, progress);
			sValue = string.Empty;
		}
		else if (a.AchievemenGoal == ACHIEVEMENT_GOAL.COLONISTS_SE)
		{
			string count = a.CountDefault.ToString();
			string title = ItemDataBase.GetItemSEByID(a.ItemIDSE).Title;
			// ValueSE is a fraction, so 0.5 is shown as "50%".
			string threshold = a.ValueSE * 100f + "%";
			string progress = (isMet ? a.CountDefault : GetColonistsSEWithOver(aiPlayerID, a.ItemIDSE, a.ValueSE)) + "/" + a.CountDefault;
			sGoal = LanguageManager.ReplaceValues(GetAchivementGoalMsg(a.AchievemenGoal), count, title, threshold, progress);
			sValue = string.Empty;
		}
		else if (a.AchievemenGoal == ACHIEVEMENT_GOAL.CREATURES_IN_ROOM)
		{
			string countAndName = a.CountDefault + "x " + ItemDataBase.TryGetItemNameCombined(a.ItemIDDefaultCombined);
			string buildComponentName = ItemDataBase.TryGetName(a.ItemIDBuildComponent);
			string progress = (isMet ? a.CountDefault : GetCreaturesInRoomWith(aiPlayerID, a.ItemIDDefaultCombined, a.ItemIDBuildComponent)) + "/" + a.CountDefault;
			sGoal = LanguageManager.ReplaceValues(GetAchivementGoalMsg(a.AchievemenGoal), countAndName, buildComponentName, progress);
			sValue = string.Empty;
		}
		else if (a.AchievemenGoal == ACHIEVEMENT_GOAL.STORE_DECOMPOSING_SAMEZONE)
		{
			string count = a.CountDefault.ToString();
			string progress = (isMet ? a.CountDefault : GetZonesForDecomposingCorpses(aiPlayerID)) + "/" + a.CountDefault;
			sGoal = LanguageManager.ReplaceValues(GetAchivementGoalMsg(a.AchievemenGoal), count, progress);
			sValue = string.Empty;
		}
	}

	public static bool IsAchievementMet(string key)
	{
		// Checking for null first matters because Dictionary.ContainsKey throws on a null key.
		if (key != null && AchievementGoals.ContainsKey(key))
		{
			return AchievementGoals[key].IsMet;
		}
		return false;
	}

	public static AchievementGoal GetAchivementGoal(string key)
	{
		if (key != null && AchievementGoals.ContainsKey(key))
		{
			return AchievementGoals[key];
		}
		return null;
	}

	public static void UpdateAIAchievementManagerClient()
	{
		UpdateAIAchievementManager();
	}

	public static void UpdateAIAchievementManagerServer()
	{
		UpdateAIAchievementManager();
	}

	private static void UpdateAIAchievementManager()
	{
		foreach (KeyValuePair<string, AchievementGoal> achievementGoal in AchievementGoals)
		{
			// Only unmet GLOBAL goals are rechecked here. LOCAL goals are not checked on this
			// path.
			if (!achievementGoal.Value.IsMet && achievementGoal.Value.AchievementVerifyType == ACHIEVEMENT_VERIFY_TYPE.GLOBAL)
			{
				// MAIN_OWNER_ID is passed, but the check reads the total statistics rather than
				// per-player data.
				if (IsAchivementMetGlobal(NTSettings.MAIN_OWNER_ID, achievementGoal.Value))
				{
					UnlockAchievement(achievementGoal.Value);
				}
			}
		}
		// The timer is advanced on every call, so the room scan below runs only when
		// CheckWithReset reports that the cooldown has passed.
		syncTimerCDCheckRoom.UpdateAsync();
		if (syncTimerCDCheckRoom.CheckWithReset())
		{
			UpdateCreaturesInRoom(NTSettings.MAIN_OWNER_ID);
		}
	}

	public static void UpdateZoneAchievements(int ownerID)
	{
		// Only events from the main owner count, and nothing is checked before the scene has
		// loaded.
		if (ownerID != NTSettings.MAIN_OWNER_ID || !NTSettings.IS_SCENE_LOADED)
		{
			return;
		}
		foreach (KeyValuePair<string, AchievementGoal> achievementGoal in AchievementGoals)
		{
			if (achievementGoal.Value.IsMet)
			{
				continue;
			}
			// A goal unlocks as soon as any one of its STORE_DECOMPOSING_SAMEZONE parts reaches
			// its count, without looking at its other parts. IsAchivementMetGlobal, by contrast,
			// requires every part to pass.
			foreach (AchievementGoalInfo achievementGoalInfo in achievementGoal.Value.AchievementGoalInfos)
			{
				if (achievementGoalInfo.AchievemenGoal == ACHIEVEMENT_GOAL.STORE_DECOMPOSING_SAMEZONE)
				{
					int zonesForDecomposingCorpses = GetZonesForDecomposingCorpses(ownerID);
					if (zonesForDecomposingCorpses >= achievementGoalInfo.CountDefault)
					{
						UnlockAchievement(achievementGoal.Value);
					}
				}
			}
		}
	}

	public static void UpdateColonistsSEPoisoningAdd(int ownerID, int seid)
	{
		if (ownerID != NTSettings.MAIN_OWNER_ID || !NTSettings.IS_SCENE_LOADED)
		{
			return;
		}
		foreach (KeyValuePair<string, AchievementGoal> achievementGoal in AchievementGoals)
		{
			if (achievementGoal.Value.IsMet)
			{
				continue;
			}
			foreach (AchievementGoalInfo achievementGoalInfo in achievementGoal.Value.AchievementGoalInfos)
			{
				// Only parts tied to the status effect that just changed are rechecked.
				if (achievementGoalInfo.AchievemenGoal == ACHIEVEMENT_GOAL.COLONISTS_SE && achievementGoalInfo.ItemIDSE == seid)
				{
					int colonistsSEWithOver = GetColonistsSEWithOver(ownerID, achievementGoalInfo.ItemIDSE, achievementGoalInfo.ValueSE);
					if (colonistsSEWithOver >= achievementGoalInfo.CountDefault)
					{
						UnlockAchievement(achievementGoal.Value);
					}
				}
			}
		}
	}

	public static void UpdateCreaturesInRoom(int ownerID)
	{
		if (ownerID != NTSettings.MAIN_OWNER_ID || !NTSettings.IS_SCENE_LOADED)
		{
			return;
		}
		foreach (KeyValuePair<string, AchievementGoal> achievementGoal in AchievementGoals)
		{
			if (achievementGoal.Value.IsMet)
			{
				continue;
			}
			foreach (AchievementGoalInfo achievementGoalInfo in achievementGoal.Value.AchievementGoalInfos)
			{
				if (achievementGoalInfo.AchievemenGoal == ACHIEVEMENT_GOAL.CREATURES_IN_ROOM)
				{
					int creaturesInRoomWith = GetCreaturesInRoomWith(ownerID, achievementGoalInfo.ItemIDDefaultCombined, achievementGoalInfo.ItemIDBuildComponent);
					if (creaturesInRoomWith >= achievementGoalInfo.CountDefault)
					{
						UnlockAchievement(achievementGoal.Value);
					}
				}
			}
		}
	}

	/// <summary>
	/// The key is added to AchievementsMet so that Init marks this goal as met in later sessions.
	/// SaveStatistics persists that list. The log message is coloured green.
	/// </summary>
	private static void UnlockAchievement(AchievementGoal a)
	{
		a.IsMet = true;
		AIStatisticsManager.AIPlayerStatisticTotal.OtherStatistics.AchievementsMet.Add(a.KeyThis);
		SaveAndLoadManager.SaveStatistics();
		PlayerBuildComponentController.TryReInitBuildComponentOnWall();
		LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_achievement", a.Title), true, new Color[] { MainManager.Constants.COLOR_LM_GREEN }));
	}

	/// <summary>
	/// Returns true only if every part passes, and stops at the first part that fails. A goal with
	/// no parts returns true. For example, if a kill part passes and then a barter part fails, the
	/// result is false.
	/// </summary>
	public static bool IsAchivementMetGlobal(int aiPlayerID, AchievementGoal a)
	{
		bool result = true;
		foreach (AchievementGoalInfo achievementGoalInfo in a.AchievementGoalInfos)
		{
			bool isPartMet = IsAchivementGoalInfoMetGlobal(AIStatisticsManager.AIPlayerStatisticTotal, achievementGoalInfo);
			// IsMet follows the latest part checked. It ends false after any failing part and true
			// once all parts pass.
			a.IsMet = isPartMet;
			if (!isPartMet)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// NONE counts as met. COLONISTS_SE, CREATURES_IN_ROOM and STORE_DECOMPOSING_SAMEZONE fall
	/// through to false, so a GLOBAL goal containing any of them never passes this check.
	/// </summary>
	public static bool IsAchivementGoalInfoMetGlobal(AIPlayerStatistic aps, AchievementGoalInfo a)
	{
		if (a == null)
		{
			return false;
		}
		if (a.AchievemenGoal == ACHIEVEMENT_GOAL.NONE)
		{
			return true;
		}
		if (a.AchievemenGoal == ACHIEVEMENT_GOAL.KILL_ITEM)
		{
			return CheckKilled(aps, a.ItemIDDefault, a.CountDefault);
		}
		if (a.AchievemenGoal == ACHIEVEMENT_GOAL.BUTCHER_ITEM)
		{
			return CheckButcher(aps, a.ItemIDDefault, a.CountDefault);
		}
		if (a.AchievemenGoal == ACHIEVEMENT_GOAL.BARTER_ITEM_SELL)
		{
			return CheckBarterSold(aps, a.ItemIDDefault, a.CountDefault);
		}
		if (a.AchievemenGoal == ACHIEVEMENT_GOAL.CHARGE_BATTERIES_BY_LP)
		{
			return CheckBatteriesChargedByLP(aps, a.CountDefault);
		}
		return false;
	}

	/// <summary>
	/// An item with no statistics entry counts as not met, even when the required count is 0.
	/// </summary>
	private static bool CheckKilled(AIPlayerStatistic a, int itemID, int count)
	{
		if (!a.CreatureStatistics.ContainsKey(itemID))
		{
			return false;
		}
		return a.CreatureStatistics[itemID].KilledCount >= count;
	}

	private static bool CheckButcher(AIPlayerStatistic a, int itemID, int count)
	{
		if (!a.CreatureStatistics.ContainsKey(itemID))
		{
			return false;
		}
		return a.CreatureStatistics[itemID].ButcheredCount >= count;
	}

	private static bool CheckBarterSold(AIPlayerStatistic a, int itemID, int count)
	{
		if (!a.ItemTradeStatistics.ContainsKey(itemID))
		{
			return false;
		}
		return a.ItemTradeStatistics[itemID].BarterSold >= count;
	}

	private static bool CheckBatteriesChargedByLP(AIPlayerStatistic a, int count)
	{
		return a.OtherStatistics.BatteriesChargedByLightingStrike >= count;
	}

	/// <summary>
	/// A missing statistics entry reads as 0, so progress for an item never seen shows as "0/n".
	/// </summary>
	private static int GetKilledCount(AIPlayerStatistic a, int itemID)
	{
		if (!a.CreatureStatistics.ContainsKey(itemID))
		{
			return 0;
		}
		return a.CreatureStatistics[itemID].KilledCount;
	}

	private static int GetButcheredCount(AIPlayerStatistic a, int itemID)
	{
		if (!a.CreatureStatistics.ContainsKey(itemID))
		{
			return 0;
		}
		return a.CreatureStatistics[itemID].ButcheredCount;
	}

	private static int GetBarterSoldCount(AIPlayerStatistic a, int itemID)
	{
		if (!a.ItemTradeStatistics.ContainsKey(itemID))
		{
			return 0;
		}
		return a.ItemTradeStatistics[itemID].BarterSold;
	}

	private static int GetBatteriesChargedByLP(AIPlayerStatistic a, int count)
	{
		return a.OtherStatistics.BatteriesChargedByLightingStrike;
	}

	/// <summary>
	/// Adds one for each special container owned by ownerID that is linked to a terrain zone item
	/// slot and is currently decomposing.
	/// </summary>
	private static int GetZonesForDecomposingCorpses(int ownerID)
	{
		int zoneCount = 0;
		foreach (ItemContainer itemContainersSpecial in MainManager.ItemContainerManager.ItemContainersSpecial)
		{
			if (itemContainersSpecial.NTIdentity.OwnerID != ownerID)
			{
				continue;
			}
			if (!itemContainersSpecial.IsLinkedToTerrainZoneItemSlot())
			{
				continue;
			}
			if (!itemContainersSpecial.IsDecomposing())
			{
				continue;
			}
			zoneCount++;
		}
		return zoneCount;
	}

	/// <summary>
	/// The threshold is inclusive: poisoning at 0.5 counts against a ValueSE of 0.5. Each matching
	/// effect entry adds one to the count.
	/// </summary>
	private static int GetColonistsSEWithOver(int ownerID, int seid, float value)
	{
		int count = 0;
		List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
		foreach (Npc npc in allAliveNpcsOfOwner)
		{
			foreach (KeyValuePair<int, SEBase> sE in npc.NpcStatusController.SEs)
			{
				if (sE.Value.ID == seid && sE.Value is SEPoisoning && ((SEPoisoning)sE.Value).Value >= value)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Counts living animals whose creature item appears in the combined list and that stand in a
	/// room with a closed floor and roof containing a matching build component owned by ownerID.
	/// The animals themselves are not filtered by owner.
	/// </summary>
	private static int GetCreaturesInRoomWith(int ownerID, int creatureCombinedID, int buildComponentItemID)
	{
		int count = 0;
		foreach (Animal animal in NpcManager.Animals)
		{
			// The same lookup is repeated for every animal. If it returns null, no animal is
			// counted.
			ItemCombinedInfo itemCombinedInfoByID = ItemDataBase.GetItemCombinedInfoByID(creatureCombinedID);
			if (itemCombinedInfoByID == null)
			{
				continue;
			}
			bool isListedCreature = false;
			List<int> itemsCombined = itemCombinedInfoByID.ItemsCombined;
			foreach (int creatureItemID in itemsCombined)
			{
				if (creatureItemID == animal.ItemCreature.PSIItem.ID)
				{
					isListedCreature = true;
					break;
				}
			}
			if (!isListedCreature || !animal.AnimalStatusController.IsAlive())
			{
				continue;
			}
			TerrainBlock currentTerrainBlock = animal.AnimalMoveController.GetCurrentTerrainBlock();
			if (currentTerrainBlock == null)
			{
				continue;
			}
			// The room is looked up at the top block above the animal's current terrain block.
			Room room = MainManager.BuildingManager.BuildRoomManager.TryGetRoomAtTerrainBlock(TF.TerrainBlockTopBlock(currentTerrainBlock));
			if (room == null || !room.TotalRoomInfo.IsFloorClosed || !room.TotalRoomInfo.IsRoofClosed)
			{
				continue;
			}
			List<BuildComponent> buildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(room.TotalRoomInfo);
			foreach (BuildComponent buildComponent in buildComponents)
			{
				if (buildComponent.NTIdentity.OwnerID == ownerID && buildComponent.ItemBuildComponent.PSIItem.ID == buildComponentItemID)
				{
					count++;
					// Breaking here means each animal adds at most one, however many matching
					// components its room has.
					break;
				}
			}
		}
		return count;
	}
}
