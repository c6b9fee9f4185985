/*
 * Picks the wanderer event from a radio call's first selected slot and can reschedule the pending
 * wanderer event to a new time from now, re-sorting the player's list afterwards.
 */
using UnityEngine;

public static class AIEventTriggerWanderersManager
{
	public struct WandererSpawnInfo
	{
		public int AIEventID;

		public int AIPlayerID;
	}

	public static WandererSpawnInfo GetWandererSpawnInfoRadioCall(AIRadioMessageManager.AIPlayerRadioMessageInfo aiRM)
	{
		AIFactionController aIFactionController = aiRM.GetAIFactionController();
		// Slot 0 gives event 32, slot 1 gives 30 and slot 2 gives 72. Any other value falls back
		// to 32, and the spawner is 100 in every case.
		if (aiRM.SlotsSelected[0] == 0)
		{
			return new WandererSpawnInfo
			{
				AIEventID = 32,
				AIPlayerID = 100
			};
		}
		if (aiRM.SlotsSelected[0] == 1)
		{
			return new WandererSpawnInfo
			{
				AIEventID = 30,
				AIPlayerID = 100
			};
		}
		if (aiRM.SlotsSelected[0] == 2)
		{
			return new WandererSpawnInfo
			{
				AIEventID = 72,
				AIPlayerID = 100
			};
		}
		return new WandererSpawnInfo
		{
			AIEventID = 32,
			AIPlayerID = 100
		};
	}

	/// <summary>
	/// Returns false when the player has no pending WANDERER event; otherwise only its start moves
	/// and the list is re-sorted.
	/// </summary>
	public static bool TryUpdateByRadioMessageServer(int aiPlayerID, float newTime, long timeStamp)
	{
		AIETUpcomingEventInfo colonistRequestEventOfPlayer = AIEventTriggerBaseManager.GetColonistRequestEventOfPlayer(aiPlayerID, AIETAIPlayerController.EVENT_TYPE.WANDERER);
		if (colonistRequestEventOfPlayer == null)
		{
			return false;
		}
		colonistRequestEventOfPlayer.TimeStampStart = NTTimeManager.NTTimeGame + (long)(newTime * 1000f);
		AIEventTriggerBaseManager.SortUpcomingEvents(aiPlayerID);
		return true;
	}
}
