/*
 * Static hub for AI event triggers. It holds one lightning-strike controller, one global
 * controller, and a per-player controller for each human-player AIPlayer, keyed by OwnerID. Save,
 * load and server updates all go through here to every controller. Outside callers reach a
 * player's controller through the Try* and Print* helpers, which check the owner ID first. A new
 * game or a load adds controllers to the dictionary without clearing it, so DestroyAll must run
 * before either one is repeated.
 */
using System.Collections.Generic;

public static class AIEventTriggerManager
{
    /// <summary>
    /// Created once with the static class; DestroyAll clears it rather than replacing it.
    /// </summary>
    public static AIETLightingstrikeController AIETLightingstrikeController = new AIETLightingstrikeController();

    public static AIETAIGlobalController AIETAIGlobalController = new AIETAIGlobalController();

    public static Dictionary<int, AIETAIPlayerController> AIETAIPlayerControllers = new Dictionary<int, AIETAIPlayerController>();

    public static void InitAll()
    {
        AIEventTriggerColonistRequestManager.Init();
    }

    public static void ReInitStartNewGame()
    {
        // Per-player controllers are built before the global controller is initialised.
        AIEventTriggerManager.CreateAIETAIPlayerControllers();
        AIEventTriggerManager.AIETAIGlobalController.Init();
    }

    private static void CreateAIETAIPlayerControllers()
    {
        foreach (KeyValuePair<int, AIPlayer> aiplayer in AIPlayerManager.AIPlayers)
        {
            // Only AIPlayers flagged IsPlayer get a controller; other AI players have no entry and
            // fail the Try* lookups.
            if (aiplayer.Value.IsPlayer)
            {
                AIETAIPlayerController aietaiplayerController = new AIETAIPlayerController();
                aietaiplayerController.Init(aiplayer.Value);
                // Dictionary.Add throws on a duplicate key, so two controllers for the same
                // OwnerID, or a second call without DestroyAll, will fail here.
                AIEventTriggerManager.AIETAIPlayerControllers.Add(aiplayer.Value.OwnerID, aietaiplayerController);
            }
        }
    }

    public static void Load(SaveAIEventTriggerManager save)
    {
        foreach (SaveAIETAIPlayerController savePlayerController in save.SaveAIETAIPlayerControllers)
        {
            AIETAIPlayerController aietaiplayerController = new AIETAIPlayerController();
            aietaiplayerController.Load(savePlayerController);
            // The key comes from the AIPlayer that the controller resolved while loading, not from
            // the save record itself.
            AIEventTriggerManager.AIETAIPlayerControllers.Add(aietaiplayerController.AIPlayer.OwnerID, aietaiplayerController);
        }
        // A save with no player controllers gets fresh ones built from the current AIPlayers
        // instead, so each human player still gets a controller.
        if (AIEventTriggerManager.AIETAIPlayerControllers.Count == 0)
        {
            AIEventTriggerManager.CreateAIETAIPlayerControllers();
        }
        AIEventTriggerManager.AIETAIGlobalController.Load(save.SaveAIETAIGlobalController);
        AIEventTriggerManager.AIETLightingstrikeController.Load(save.SaveAIETLightingstrikeController);
    }

    public static SaveAIEventTriggerManager Save()
    {
        SaveAIEventTriggerManager saveAIEventTriggerManager = new SaveAIEventTriggerManager();
        saveAIEventTriggerManager.SaveAIETLightingstrikeController = AIEventTriggerManager.AIETLightingstrikeController.Save();
        saveAIEventTriggerManager.SaveAIETAIGlobalController = AIEventTriggerManager.AIETAIGlobalController.Save();
        foreach (KeyValuePair<int, AIETAIPlayerController> aietaiplayerController in AIEventTriggerManager.AIETAIPlayerControllers)
        {
            saveAIEventTriggerManager.SaveAIETAIPlayerControllers.Add(aietaiplayerController.Value.Save());
        }
        return saveAIEventTriggerManager;
    }

    public static void SetRaining(bool isRaining)
    {
        foreach (KeyValuePair<int, AIETAIPlayerController> aietaiplayerController in AIEventTriggerManager.AIETAIPlayerControllers)
        {
            aietaiplayerController.Value.AIETShortCircuitController.SetRaining(isRaining);
        }
    }

    /// <summary>
    /// Fixed order on each tick: lightning first, then the global controller, then each player
    /// controller.
    /// </summary>
    public static void UpdateServer()
    {
        AIEventTriggerManager.AIETLightingstrikeController.UpdateServer();
        AIEventTriggerManager.AIETAIGlobalController.UpdateServer();
        foreach (KeyValuePair<int, AIETAIPlayerController> kvp in AIEventTriggerManager.AIETAIPlayerControllers)
        {
            kvp.Value.UpdateServer();
        }
    }

    public static void DestroyAll()
    {
        // The player controllers are torn down one by one before the dictionary is emptied, so
        // each can release its own state.
        AIEventTriggerManager.AIETLightingstrikeController.Clear();
        foreach (KeyValuePair<int, AIETAIPlayerController> kvp in AIEventTriggerManager.AIETAIPlayerControllers)
        {
            kvp.Value.DestroyAll();
        }
        AIEventTriggerManager.AIETAIPlayerControllers.Clear();
        AIEventTriggerManager.AIETAIGlobalController.Clear();
    }

    public static bool PrintUpcomingEvents(int ownerID)
    {
        if (!AIEventTriggerManager.AIETAIPlayerControllers.ContainsKey(ownerID))
        {
            Log.Writeln(Log.INFO, "OwnerID not existing");
            return false;
        }
        AIEventTriggerManager.AIETAIPlayerControllers[ownerID].PrintUpcomingEvents();
        return true;
    }

    public static bool PrintUpcomingEventsGlobal()
    {
        AIEventTriggerManager.AIETAIGlobalController.PrintUpcomingEvents();
        return true;
    }

    /// <summary>
    /// Returns false and logs when the player has no controller; otherwise it returns true whatever
    /// the player controller does with the request.
    /// </summary>
    public static bool TryAddAIRevengeEvent(int aiPlayerID, float time, int itemAIEvent, AIETAIPlayerController.EVENT_TYPE eventType, int aiPlayerIDSpawn)
    {
        if (!AIEventTriggerManager.AIETAIPlayerControllers.ContainsKey(aiPlayerID))
        {
            Log.Writeln(Log.INFO, "OwnerID not existing");
            return false;
        }
        AIEventTriggerManager.AIETAIPlayerControllers[aiPlayerID].TryAddUpcomingRevengeEvent(time, itemAIEvent, eventType, aiPlayerIDSpawn);
        return true;
    }

    /// <summary>
    /// Returns -1 when the player has no controller, so a caller should treat a negative result as
    /// "no data" rather than as a real value.
    /// </summary>
    public static float TryGetreeCutValue(int aiPlayerID)
    {
        if (!AIEventTriggerManager.AIETAIPlayerControllers.ContainsKey(aiPlayerID))
        {
            Log.Writeln(Log.INFO, "OwnerID not existing");
            return -1f;
        }
        return AIEventTriggerManager.AIETAIPlayerControllers[aiPlayerID].AIETTreeRemoveController.TreesCutValue;
    }

    public static bool TryAddTreeCutValue(int aiPlayerID, float value, TerrainBlock terrainBlockLastCut)
    {
        if (!AIEventTriggerManager.AIETAIPlayerControllers.ContainsKey(aiPlayerID))
        {
            Log.Writeln(Log.INFO, "OwnerID not existing");
            return false;
        }
        AIEventTriggerManager.AIETAIPlayerControllers[aiPlayerID].AIETTreeRemoveController.AddTreesCutValue(value, terrainBlockLastCut);
        return true;
    }

    /// <summary>
    /// Does nothing until a scene is loaded; after that the factor goes to every player's
    /// tree-removal controller.
    /// </summary>
    public static void TrySetTreeCutDifficulty(float factor)
    {
        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }
        foreach (KeyValuePair<int, AIETAIPlayerController> aietaiplayerController in AIEventTriggerManager.AIETAIPlayerControllers)
        {
            aietaiplayerController.Value.AIETTreeRemoveController.MapDifficultyValue(factor);
        }
    }
}
