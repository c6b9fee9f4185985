/*
 * Works out colonist-request timing and which request event to spawn for an AI player. Delays come
 * from a 14-row table of day ranges indexed by colonist count, scaled by difficulty. The event is
 * drawn by weighted chance from the tech-tier entry that applies to the player. Deaths and
 * prisoner joins shift the already scheduled request in another player's list, which is then
 * re-sorted through AIEventTriggerBaseManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AIEventTriggerColonistRequestManager
{
	public struct ColonistRequestSpawnInfo
	{
		public int AIEventID;

		public int AIPlayerID;
	}

	/// <summary>
	/// Fraction cut from the remaining request delay when a colonist dies.
	/// </summary>
	public static float PERCENT_IMPACT_COLONIST_DIE = 0.15f;

	/// <summary>
	/// Remaining delays below this are left alone on a death.
	/// </summary>
	public static float PERCENT_IMPACT_COLONIST_DIE_INVALIDTIME_MIN = 1440f;

	public static float TIME_IMPACT_PRISONER_JOIN = 5040f;

	/// <summary>
	/// Remaining delays above this get no extra time when a prisoner joins.
	/// </summary>
	public static float TIME_IMPACT_PRISONER_JOIN_INVALIDTIME_MAX = 17280f;

	/// <summary>
	/// Row i holds the {min, max} day range for i colonists; counts past 13 use the last row.
	/// </summary>
	public static float[][] COLONIST_PER_COUN_INFOS = new float[14][]
	{
		new float[2] { 6f, 8f },
		new float[2] { 6f, 8f },
		new float[2] { 7f, 9f },
		new float[2] { 7f, 10f },
		new float[2] { 8f, 11f },
		new float[2] { 10f, 13f },
		new float[2] { 11f, 14f },
		new float[2] { 13f, 16f },
		new float[2] { 13f, 16f },
		new float[2] { 14f, 18f },
		new float[2] { 14f, 18f },
		new float[2] { 16f, 20f },
		new float[2] { 18f, 22f },
		new float[2] { 22f, 26f }
	};

	public static AIEventTriggerColonistRequestContainer AIInfo = new AIEventTriggerColonistRequestContainer();

	/// <summary>
	/// Checks the table's shape at startup: exactly 14 rows, each with 2 values. The exception
	/// message names the first bad row index.
	/// </summary>
	public static void Init()
	{
		if (COLONIST_PER_COUN_INFOS.GetLength(0) != 14)
		{
			throw new Exception("Colonists per count wrong");
		}
		int rowIndex = 0;
		float[][] cOLONIST_PER_COUN_INFOS = COLONIST_PER_COUN_INFOS;
		foreach (float[] row in cOLONIST_PER_COUN_INFOS)
		{
			if (row.Length != 2)
			{
				throw new Exception("Colonists per count subinfo wrong " + rowIndex);
			}
			rowIndex++;
		}
	}

	/// <summary>
	/// Draws days from the row for the living NPC count, clamped to 0..13, then multiplies by 1440
	/// and the difficulty modifier.
	/// </summary>
	public static float CalculateWandererTime(AIPlayer aiPlayer)
	{
		int count = NpcManager.GetAllAliveNpcsOfOwner(aiPlayer.OwnerID).Count;
		count++;
		count--;
		count = Mathf.Clamp(count, 0, COLONIST_PER_COUN_INFOS.GetLength(0) - 1);
		float days = TRandom.Range(COLONIST_PER_COUN_INFOS[count][0], COLONIST_PER_COUN_INFOS[count][1]);
		float time = days * 1440f;
		time *= AIDifficultyManager.DIFF_MODIFIER_ET_NEW_NPC_SPAWNRATE;
		float influenceFactor = 1f + AIFactionManager.GetColonistRequestInfluencesTime(aiPlayer.OwnerID, 100);
		return time;
	}

	public static float CalculateColonistRequestTime(AIPlayer aiPlayer)
	{
		// In a loaded scene the row index is the living NPC count, so 3 colonists use row 3, {7,
		// 10}. Otherwise the start list count minus one is used, so 3 starting NPCs use row 2, {7,
		// 9}.
		if (NTSettings.IS_SCENE_LOADED)
		{
			int count = NpcManager.GetAllAliveNpcsOfOwner(aiPlayer.OwnerID).Count;
			count++;
			count--;
			count = Mathf.Clamp(count, 0, COLONIST_PER_COUN_INFOS.GetLength(0) - 1);
			float days = TRandom.Range(COLONIST_PER_COUN_INFOS[count][0], COLONIST_PER_COUN_INFOS[count][1]);
			float time = days * 1440f;
			time *= AIDifficultyManager.DIFF_MODIFIER_ET_NEW_NPC_SPAWNRATE;
			float influenceFactor = 1f + AIFactionManager.GetColonistRequestInfluencesTime(aiPlayer.OwnerID, 100);
			return time;
		}
		int startListCount = NpcMainManager.ClientStartInfos[aiPlayer.OwnerID].NpcInitInfos.Count;
		startListCount--;
		startListCount = Mathf.Clamp(startListCount, 0, COLONIST_PER_COUN_INFOS.GetLength(0) - 1);
		float startListDays = TRandom.Range(COLONIST_PER_COUN_INFOS[startListCount][0], COLONIST_PER_COUN_INFOS[startListCount][1]);
		float startListTime = startListDays * 1440f;
		startListTime *= AIDifficultyManager.DIFF_MODIFIER_ET_NEW_NPC_SPAWNRATE;
		return startListTime;
	}

	public static ColonistRequestSpawnInfo CaluclateAIEventID(AIPlayer aiPlayer)
	{
		AIEventTriggerColonistRequestInfo aIEventTriggerColonistRequestInfoByAITech = GetAIEventTriggerColonistRequestInfoByAITech(aiPlayer);
		// TChance is shared, so it is cleared first to keep entries from earlier draws out of this
		// one.
		TChance.Clear();
		for (int i = 0; i < aIEventTriggerColonistRequestInfoByAITech.AIEventIDRequest.Count; i++)
		{
			TChance.AddTProbability(aIEventTriggerColonistRequestInfoByAITech.AIEventIDRequest[i], aIEventTriggerColonistRequestInfoByAITech.AIEventPrRequest[i]);
		}
		TChance.Calculate();
		int aiEventID = (int)TChance.GetWithProbability();
		ColonistRequestSpawnInfo result = new ColonistRequestSpawnInfo
		{
			AIEventID = aiEventID,
			AIPlayerID = 100
		};
		// Only event 66 draws its spawner at random from 100, 105 and 106; every other event uses
		// 100.
		if (result.AIEventID == 66)
		{
			List<int> spawnPlayerIDs = new List<int>();
			spawnPlayerIDs.Add(100);
			spawnPlayerIDs.Add(105);
			spawnPlayerIDs.Add(106);
			result.AIPlayerID = TRandom.GetRandomValueOfList(spawnPlayerIDs);
		}
		return result;
	}

	public static void ImpactColonistRequestTimeOnDie(int aiPlayerID)
	{
		AIETUpcomingEventInfo colonistRequestEventOfPlayer = AIEventTriggerBaseManager.GetColonistRequestEventOfPlayer(aiPlayerID, AIETAIPlayerController.EVENT_TYPE.COLONIST_REQUEST);
		if (colonistRequestEventOfPlayer == null)
		{
			return;
		}
		// Remaining time is converted back by dividing by 1000. For example, 2000 remaining
		// becomes 1700 after the 15% cut, and the added stamp moves to now.
		float remainingTime = (float)(colonistRequestEventOfPlayer.TimeStampStart - NTTimeManager.NTTimeGame) / 1000f;
		if (!(remainingTime < PERCENT_IMPACT_COLONIST_DIE_INVALIDTIME_MIN))
		{
			remainingTime *= 1f - PERCENT_IMPACT_COLONIST_DIE;
			colonistRequestEventOfPlayer.TimeStampAdded = NTTimeManager.NTTimeGame;
			colonistRequestEventOfPlayer.TimeStampStart = NTTimeManager.NTTimeGame + (long)(remainingTime * 1000f);
			AIEventTriggerBaseManager.SortUpcomingEvents(aiPlayerID);
		}
	}

	public static void ImpactColonistRequestTimeOnJoinPrisoner(int aiPlayerID)
	{
		AIETUpcomingEventInfo colonistRequestEventOfPlayer = AIEventTriggerBaseManager.GetColonistRequestEventOfPlayer(aiPlayerID, AIETAIPlayerController.EVENT_TYPE.COLONIST_REQUEST);
		if (colonistRequestEventOfPlayer != null)
		{
			float remainingTime = (float)(colonistRequestEventOfPlayer.TimeStampStart - NTTimeManager.NTTimeGame) / 1000f;
			// With 17280 or less remaining, 5040 is added, so 10000 becomes 15040; a larger
			// remainder stays unchanged.
			if (!(remainingTime > TIME_IMPACT_PRISONER_JOIN_INVALIDTIME_MAX))
			{
				colonistRequestEventOfPlayer.TimeStampStart += (long)(TIME_IMPACT_PRISONER_JOIN * 1000f);
				AIEventTriggerBaseManager.SortUpcomingEvents(aiPlayerID);
			}
		}
	}

	/// <summary>
	/// Requires exactly 7 tiers, each with as many IDs as probabilities.
	/// </summary>
	public static void LoadAIEventTriggerColonistRequestContainer(AIEventTriggerColonistRequestContainer aiInfo)
	{
		AIInfo = aiInfo;
		foreach (AIEventTriggerColonistRequestInfo aIEventTriggerColonistRequestInfo in aiInfo.AIEventTriggerColonistRequestInfos)
		{
			if (aIEventTriggerColonistRequestInfo.AIEventIDRequest.Count != aIEventTriggerColonistRequestInfo.AIEventPrRequest.Count)
			{
				throw new Exception("IDs and Probabilities wrong count - " + aIEventTriggerColonistRequestInfo.TechKey);
			}
		}
		if (aiInfo.AIEventTriggerColonistRequestInfos.Count != 7)
		{
			throw new Exception("Not all techkeys used");
		}
	}

	/// <summary>
	/// Entry 0 is the default. Each later entry whose tech key is valid replaces it, so the last
	/// valid tier wins. An empty list throws.
	/// </summary>
	public static AIEventTriggerColonistRequestInfo GetAIEventTriggerColonistRequestInfoByAITech(AIPlayer aiPlayer)
	{
		AIEventTriggerColonistRequestInfo aIEventTriggerColonistRequestInfo = AIInfo.AIEventTriggerColonistRequestInfos[0];
		for (int i = 1; i < AIInfo.AIEventTriggerColonistRequestInfos.Count; i++)
		{
			if (AIPlayerManager.IsAITechKeyValid(aiPlayer.OwnerID, AIInfo.AIEventTriggerColonistRequestInfos[i].TechKey))
			{
				aIEventTriggerColonistRequestInfo = AIInfo.AIEventTriggerColonistRequestInfos[i];
			}
		}
		return aIEventTriggerColonistRequestInfo;
	}
}
