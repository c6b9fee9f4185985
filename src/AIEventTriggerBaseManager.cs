/*
 * Looks up a player's event-trigger controller. Both methods first need AIPlayerManager to know
 * the player and AIEventTriggerManager.AIETAIPlayerControllers to hold a controller for its ID.
 * Otherwise GetColonistRequestEventOfPlayer returns null and SortUpcomingEvents does nothing. The
 * controller that is found then answers the type lookup or sorts its own upcoming events.
 */
using UnityEngine;

public static class AIEventTriggerBaseManager
{
    public static AIETUpcomingEventInfo GetColonistRequestEventOfPlayer(int aiPlayerID, AIETAIPlayerController.EVENT_TYPE eventType)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(aiPlayerID);

        if (aiPlayer == null)
        {
            return null;
        }

        if (!AIEventTriggerManager.AIETAIPlayerControllers.ContainsKey(aiPlayerID))
        {
            return null;
        }

        AIETAIPlayerController aietAIPlayerController = AIEventTriggerManager.AIETAIPlayerControllers[aiPlayerID];

        AIETUpcomingEventInfo aietUpcomingEventInfo = aietAIPlayerController.GetAIETUpcomingEventInfoByType(eventType);


        return aietUpcomingEventInfo;
    }

    public static void SortUpcomingEvents(int aiPlayerID)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(aiPlayerID);

        if (aiPlayer == null)
        {
            return;
        }

        if (!AIEventTriggerManager.AIETAIPlayerControllers.ContainsKey(aiPlayerID))
        {
            return;
        }

        AIETAIPlayerController aietAIPlayerController = AIEventTriggerManager.AIETAIPlayerControllers[aiPlayerID];

        aietAIPlayerController.SortUpComingEvents();
    }
}
