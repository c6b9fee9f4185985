/*
 * Chooses when the next trader visit happens and which trader faction comes. A normal delay range
 * and a shorter retry range are picked by the previous EXECUTE_RETURN. Without a radio call, the
 * faction is chosen by a probability weighted on the player's diplomacy with the two trader
 * factions. A radio call names the faction directly and can reset the pending trader event's start
 * time.
 */
using System;
using UnityEngine;

public static class AIEventTriggerTradersManager
{
	public struct TraderSpawnInfo
	{
		public int AIEventID;

		public int AIPlayerID;
	}

	public static Vector2 SPAWNRATE_TRADEREVENT = new Vector2(11520f, 13824f);

	/// <summary>
	/// Used after TOO_LESS_COLONISTS, so a refused visit returns sooner.
	/// </summary>
	public static Vector2 SPAWNRATE_TRADEREVENT_RETRY = new Vector2(2880f, 5760f);

	/// <summary>
	/// Largest shift away from 0.5 when the diplomacy gap reaches its cap.
	/// </summary>
	public static float MAX_PERCENT_WHEN_REACH_LIMIT = 0.15f;

	public static int MAX_DIPLOMACYPOINT_DIFF = 100;

	public static float CalculateTraderTime(AIPlayer aiPlayer, AIETAIPlayerController.EXECUTE_RETURN executeReturn)
	{
		if (executeReturn == AIETAIPlayerController.EXECUTE_RETURN.TOO_LESS_COLONISTS)
		{
			float result = TRandom.Range(SPAWNRATE_TRADEREVENT_RETRY);
			return result;
		}
		float traderTime = TRandom.Range(SPAWNRATE_TRADEREVENT);
		return traderTime;
	}

	public static TraderSpawnInfo GetTraderSpawnInfo(AIPlayer aiPlayer)
	{
		// Diplomacy of each trader faction toward this player; the general faction is the one the
		// probability favours.
		int diplomacyValueGeneralTraders = AIFactionManager.GetAIFactionControllerByAIPlayerID(NTSettings.OWNER_ID_TRADERS_GENERAL).AIFactionRelationController.GetTotalDiplomacyValueAIPlayerFrom(aiPlayer.OwnerID);
		int diplomacyValueColonistTraders = AIFactionManager.GetAIFactionControllerByAIPlayerID(NTSettings.OWNER_ID_TRADERS_COLONISTS).AIFactionRelationController.GetTotalDiplomacyValueAIPlayerFrom(aiPlayer.OwnerID);
		float probability = GetProbability(diplomacyValueGeneralTraders, diplomacyValueColonistTraders);
		if (TRandom.GetRandomCheck01(probability))
		{
			return new TraderSpawnInfo
			{
				AIEventID = AIEventManager.EVENTID_TRADERSDEFAULT,
				AIPlayerID = NTSettings.OWNER_ID_TRADERS_GENERAL
			};
		}
		return new TraderSpawnInfo
		{
			AIEventID = AIEventManager.EVENTID_TRADERSCOLONISTS,
			AIPlayerID = NTSettings.OWNER_ID_TRADERS_COLONISTS
		};
	}

	/// <summary>
	/// Gives the chance of the first faction. For example, 0 vs 50 gives 0.5 - 0.075 = 0.425; 300
	/// vs 0 is capped at a gap of 100 and gives 0.65; equal points give 0.5. Results stay within
	/// 0.35 to 0.65.
	/// </summary>
	public static float GetProbability(int diplomacyPoints0, int diplomacyPoints1)
	{
		int pointDiff = Mathf.Abs(diplomacyPoints0 - diplomacyPoints1);
		if (pointDiff > MAX_DIPLOMACYPOINT_DIFF)
		{
			pointDiff = MAX_DIPLOMACYPOINT_DIFF;
		}
		float offset = (float)pointDiff / (float)MAX_DIPLOMACYPOINT_DIFF * MAX_PERCENT_WHEN_REACH_LIMIT;
		if (diplomacyPoints0 > diplomacyPoints1)
		{
			return 0.5f + offset;
		}
		return 0.5f - offset;
	}

	public static TraderSpawnInfo GetTraderSpawnInfoRadioCall(AIRadioMessageManager.AIPlayerRadioMessageInfo aiRM)
	{
		AIFactionController aIFactionController = aiRM.GetAIFactionController();
		// Any faction other than the general traders maps to the colonist traders.
		if (aIFactionController.AIPlayer.OwnerID == NTSettings.OWNER_ID_TRADERS_GENERAL)
		{
			return new TraderSpawnInfo
			{
				AIEventID = AIEventManager.EVENTID_TRADERSDEFAULT,
				AIPlayerID = NTSettings.OWNER_ID_TRADERS_GENERAL
			};
		}
		return new TraderSpawnInfo
		{
			AIEventID = AIEventManager.EVENTID_TRADERSCOLONISTS,
			AIPlayerID = NTSettings.OWNER_ID_TRADERS_COLONISTS
		};
	}

	/// <summary>
	/// Moves only TimeStampStart, measured from now; TimeStampAdded keeps its old value. Returns
	/// false when no TRADER event is pending.
	/// </summary>
	public static bool TryUpdateByRadioMessageServer(int aiPlayerID, float newTime, long timeStamp)
	{
		AIETUpcomingEventInfo colonistRequestEventOfPlayer = AIEventTriggerBaseManager.GetColonistRequestEventOfPlayer(aiPlayerID, AIETAIPlayerController.EVENT_TYPE.TRADER);
		if (colonistRequestEventOfPlayer == null)
		{
			return false;
		}
		colonistRequestEventOfPlayer.TimeStampStart = NTTimeManager.NTTimeGame + (long)(newTime * 1000f);
		AIEventTriggerBaseManager.SortUpcomingEvents(aiPlayerID);
		return true;
	}
}
