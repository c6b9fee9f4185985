/// <summary>
/// Root of the saved AI state: an int controller ID plus one serializable sub-object per area, from
/// difficulty and map data through quests, factions, prison, squads and taming to co-op settings.
/// Each sub-object field has an initializer, so a freshly constructed root already holds a full
/// tree of empty containers rather than nulls. Many records below this root identify AI players,
/// NPCs and creatures by int IDs rather than by object references, so the saved data stays a plain
/// hierarchy of values and lists.
/// </summary>
[System.Serializable]
public class SaveAIManager
{
    public int AI_CONTROLLER_ID;
    public SaveAIDifficultyManager SaveAIDifficultyManager = new SaveAIDifficultyManager();
    public SaveAIMapManager SaveAIMapManager = new SaveAIMapManager();
    public SaveAIEventTriggerManager SaveAIEventTriggerManager = new SaveAIEventTriggerManager();
    public SaveAIAnimalManager SaveAIAnimalManager = new SaveAIAnimalManager();
    public SaveAIEventManager SaveAIEventManager = new SaveAIEventManager();
    public SaveAINpcManager SaveAINpcManager = new SaveAINpcManager();

    public SaveAIStatisticsManager SaveAIStatisticsManager = new SaveAIStatisticsManager();

    public SaveAIMedicalManager SaveAIMedicalManager = new SaveAIMedicalManager();
    public SaveAITradeManager SaveAITradeManager = new SaveAITradeManager();
    public SaveAIRadioMessageManager SaveAIRadioMessageManager = new SaveAIRadioMessageManager();
    public SaveAIQuestManager SaveAIQuestManager = new SaveAIQuestManager();
    public SaveAIEndEventManager SaveAIEndEventManager = new SaveAIEndEventManager();

    public SaveAIPlayerStateManager SaveAIPlayerStateManager = new SaveAIPlayerStateManager();
    public SaveAIReleationShipManager SaveAIReleationShipManager = new SaveAIReleationShipManager();
    public SaveAIItemProductionManager SaveAIItemProductionManager = new SaveAIItemProductionManager();
    public SaveAIFactionManager SaveAIFactionManager = new SaveAIFactionManager();
    public SaveAIPrisonManager SaveAIPrisonManager = new SaveAIPrisonManager();
    public SaveAISquadManager SaveAISquadManager = new SaveAISquadManager();
    public SaveAITameManager SaveAITameManager = new SaveAITameManager();

    public SaveNTCoop SaveNTCoop = new SaveNTCoop();
}
