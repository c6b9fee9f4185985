/*
 * Static hub that passes each lifecycle phase to the AI sub-managers: init, load, save, server and
 * client ticks, late ticks, teardown and new-game resets. Each method calls its managers in a
 * fixed order, and not every manager takes part in every phase. It also owns the counter that
 * hands out AI controller IDs. That counter is saved, restored on load, and reset to zero on
 * teardown and before a new game.
 */
using UnityEngine;

public class AIMainManager : MonoBehaviour
{
	/// <summary>
	/// Post-increment returns the current value and then advances it, so after a reset the first
	/// call yields 0 and the next yields 1. Each issued ID is logged.
	/// </summary>
	public static int GetNextAICONTROLLERID()
	{
		int aiControllerID = AIMainManager.AI_CONTROLLER_ID++;
		Log.Writeln(Log.INFO, "AIControllerID created: " + aiControllerID);
		return aiControllerID;
	}

	/// <summary>
	/// Covers only some managers; for example map, NPC and difficulty have no Init step here.
	/// </summary>
	public static void Init()
	{
		AIAnimalManager.Init();
		AIEventManager.Init();
		AIAchievementManager.Init();
		AIMedicalManager.Init();
		AITradeManager.Init();
		AIRadioMessageManager.Init();
		AIQuestManager.Init();
		AICSPManager.Init();
		AIEndEventManager.Init();
		AIPlayerStateManager.Init();
		AIRelationShipManager.Init();
		AIItemProductionManager.Init();
		AIFactionManager.Init();
		AIPrisonManager.Init();
		AISquadManager.Init();
		AITameManager.Init();
	}

	public static void Load(SaveAIManager save)
	{
		// Restored first, so any controller created while later managers load continues from the
		// saved value instead of reusing IDs.
		AIMainManager.AI_CONTROLLER_ID = save.AI_CONTROLLER_ID;
		NTCoop.Load(save.SaveNTCoop);
		// Co-op, difficulty and map state load before animals and NPCs.
		AIDifficultyManager.Load(save.SaveAIDifficultyManager);
		AIMapManager.Load(save.SaveAIMapManager);
		AIAnimalManager.Load(save.SaveAIAnimalManager);
		AINpcManager.Load(save.SaveAINpcManager);
		AIQuestManager.Load(save.SaveAIQuestManager);
		AIEventManager.Load(save.SaveAIEventManager);
		AIEventTriggerManager.Load(save.SaveAIEventTriggerManager);
		AIStatisticsManager.Load(save.SaveAIStatisticsManager);
		AIMedicalManager.Load(save.SaveAIMedicalManager);
		AITradeManager.Load(save.SaveAITradeManager);
		AIRadioMessageManager.Load(save.SaveAIRadioMessageManager);
		AIEndEventManager.Load(save.SaveAIEndEventManager);
		AIPlayerStateManager.Load(save.SaveAIPlayerStateManager);
		AIRelationShipManager.Load(save.SaveAIReleationShipManager);
		AIItemProductionManager.Load(save.SaveAIItemProductionManager);
		AIFactionManager.Load(save.SaveAIFactionManager);
		AIPrisonManager.Load(save.SaveAIPrisonManager);
		AISquadManager.Load(save.SaveAISquadManager);
		AITameManager.Load(save.SaveAITameManager);
	}

	/// <summary>
	/// Separate early step for map state that must exist before build components are created. Only
	/// the map manager takes part.
	/// </summary>
	public static void LoadBeforeBuildComponentCreation(SaveAIManager save)
	{
		AIMapManager.LoadBeforeBuildComponentCreation(save.SaveAIMapManager);
	}

	/// <summary>
	/// Each field is filled by name, so the order here does not need to match Load.
	/// </summary>
	public static SaveAIManager Save()
	{
		SaveAIManager result = new SaveAIManager
		{
			AI_CONTROLLER_ID = AIMainManager.AI_CONTROLLER_ID,
			SaveNTCoop = NTCoop.Save(),
			SaveAIDifficultyManager = AIDifficultyManager.Save(),
			SaveAIMapManager = AIMapManager.Save(),
			SaveAIAnimalManager = AIAnimalManager.Save(),
			SaveAINpcManager = AINpcManager.Save(),
			SaveAIEventManager = AIEventManager.Save(),
			SaveAIEventTriggerManager = AIEventTriggerManager.Save(),
			SaveAIStatisticsManager = AIStatisticsManager.Save(),
			SaveAIMedicalManager = AIMedicalManager.Save(),
			SaveAITradeManager = AITradeManager.Save(),
			SaveAIRadioMessageManager = AIRadioMessageManager.Save(),
			SaveAIQuestManager = AIQuestManager.Save(),
			SaveAIEndEventManager = AIEndEventManager.Save(),
			SaveAIPlayerStateManager = AIPlayerStateManager.Save(),
			SaveAIReleationShipManager = AIRelationShipManager.Save(),
			SaveAIItemProductionManager = AIItemProductionManager.Save(),
			SaveAIFactionManager = AIFactionManager.Save(),
			SaveAIPrisonManager = AIPrisonManager.Save(),
			SaveAISquadManager = AISquadManager.Save(),
			SaveAITameManager = AITameManager.Save()
		};
		return result;
	}

	/// <summary>
	/// The server tick also drives event triggers and end events, which the client tick does not.
	/// </summary>
	public static void UpdateAIMainManagerServer()
	{
		AIAnimalManager.UpdateAIAnimalManagerServer();
		AINpcManager.UpdateServer();
		AIMapManager.UpdateServer();
		AIEventTriggerManager.UpdateServer();
		AIEventManager.UpdateAIEventManagerServer();
		AIAchievementManager.UpdateAIAchievementManagerServer();
		AITradeManager.UpdateServer();
		AIRadioMessageManager.UpdateAIRadioManagerServer();
		AIQuestManager.UpdateAIQuestManagerServer();
		AIEndEventManager.UpdateAIEndEventManagerServer();
		AIPlayerStateManager.UpdateAIPlayerStateControllerServer();
		AIRelationShipManager.UpdateAIRelationShipControllerServer();
		AIPrisonManager.UpdateAIPrisonManagerServer();
		AIFactionManager.UpdateAIFactionManagerServer();
		AITameManager.UpdateAITameManagerServer();
	}

	public static void UpdateAIMainManagerClient()
	{
		AIAnimalManager.UpdateAIAnimalManagerClient();
		AINpcManager.UpdateClient();
		AIMapManager.UpdateClient();
		AIEventManager.UpdateAIEventManagerClient();
		AIAchievementManager.UpdateAIAchievementManagerClient();
		AITradeManager.UpdateClient();
		AIRadioMessageManager.UpdateAIRadioManagerClient();
		AIQuestManager.UpdateAIQuestManagerClient();
		AIPlayerStateManager.UpdateAIPlayerStateControllerClient();
		AIRelationShipManager.UpdateAIRelationShipControllerClient();
		AIPrisonManager.UpdateAIPrisonManagerClient();
		AIFactionManager.UpdateAIFactionManagerClient();
		AITameManager.UpdateAITameManagerClient();
	}

	/// <summary>
	/// Server and client late ticks run the same item production update.
	/// </summary>
	public static void LateUpdateAIMainManagerServer()
	{
		AIItemProductionManager.LateUpdateAIItemProductionManager();
	}

	public static void LateUpdateAIMainManagerClient()
	{
		AIItemProductionManager.LateUpdateAIItemProductionManager();
	}

	/// <summary>
	/// Paths are torn down first and co-op state last. The ID counter is zeroed at the end.
	/// </summary>
	public static void DestroyAll()
	{
		AIPathManager.DestroyAll();
		AIMapManager.DestroyAll();
		AIEventTriggerManager.DestroyAll();
		AIEventManager.DestroyAll();
		AIAnimalManager.DestroyAll();
		AINpcManager.DestroyAll();
		AIStatisticsManager.DestroyAll();
		AIMedicalManager.DestroyAll();
		AITradeManager.DestroyAll();
		AIRadioMessageManager.DestroyAll();
		AIQuestManager.DestroyAll();
		AICSPManager.DestroyAll();
		AIEndEventManager.DestroyAll();
		AIPlayerStateManager.DestroyAll();
		AIRelationShipManager.DestroyAll();
		AIItemProductionManager.DestroyAll();
		AIFactionManager.DestroyAll();
		AIPrisonManager.DestroyAll();
		AISquadManager.DestroyAll();
		AITameManager.DestroyAll();
		AIItemProductionManager.DestroyAll();
		NTCoop.DestroyAll();
		AIMainManager.AI_CONTROLLER_ID = 0;
	}

	/// <summary>
	/// First of two new-game phases. It zeroes the ID counter so numbering restarts at 0.
	/// ReInitStartNewGame follows with a different set of managers.
	/// </summary>
	public static void ReInitStartBeforeNewGame()
	{
		AIMainManager.AI_CONTROLLER_ID = 0;
		AIEventManager.ReInitStartBeforeNewGame();
		AINpcManager.ReInitStartBeforeNewGame();
		AIQuestManager.ReInitStartBeforeNewGame();
		AITradeManager.ReInitStartBeforeNewGame();
		AIRadioMessageManager.ReInitStartBeforeNewGame();
		AIRelationShipManager.ReInitStartBeforeNewGame();
		AIPrisonManager.ReInitStartBeforeNewGame();
		AISquadManager.ReInitStartBeforeNewGame();
		AITameManager.ReInitStartBeforeNewGame();
	}

	public static void ReInitStartNewGame()
	{
		AIAnimalManager.ReInitStartGame();
		AIEventTriggerManager.ReInitStartNewGame();
		AIMedicalManager.ReInitStartNewGame();
		AIRadioMessageManager.ReInitStartNewGame();
		AIEndEventManager.ReInitStartNewGame();
		AIPlayerStateManager.ReInitStartNewGame();
		AIItemProductionManager.ReInitStartNewGame();
		AIFactionManager.ReInitStartNewGame();
		AIPrisonManager.ReInitStartNewGame();
		AISquadManager.ReInitStartNewGame();
		AITameManager.ReInitStartNewGame();
		NTCoop.ReInitStartNewGame();
	}

	/// <summary>
	/// Next ID to hand out; see GetNextAICONTROLLERID.
	/// </summary>
	private static int AI_CONTROLLER_ID;
}
