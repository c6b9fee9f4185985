/*
 * Saved state of one quest as a flat set of public fields: identity and state, text keys,
 * difficulty and timing, quest-type data, rewards, and the lists of takers, creatures, items and
 * events. Three ID fields, AIEventID, AIControllerAnimalQuestID and AIEventIDMPInvite, start at -1
 * on a fresh instance, while CurrencyCount starts at 1. The attack-event data is split over a
 * count, a completed counter and four lists; nothing in this class keeps the list lengths equal or
 * tied to the count. AIQuestInfo is held as a single string beside the typed fields.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIQuestController
{
    public int ID;
    public AIQuestController.STATE State;
    public AIQuestController.COMPLETE_STATE CompleteState;
    public string AIQuestInfo;

    public int Seed;
    public int QuestGiver;
    public string TitleKey;
    public string DescriptionKey;
    public string HintKey;
    public int Difficulty;
    public float Time;
    public float ItemRange;
    public SaveNTTimerExpire NTTimerExpire = new SaveNTTimerExpire();

    public AIQuestManager.QUEST_TYPE QuestType;
    public float AIQuestNestHealth;
    public int AIQuestNestEquipmentPoints;

    public int AIEventID = -1;
    public int AIControllerAnimalQuestID = -1;
    public int QuestItemID;
    public int QuestItemCount;
    public AIQuestManager.REWARD_TYPE RewardType;
    public int CurrencyCount = 1;
    public int CurrencyCountOptional;

    public List<int> QuestTakers = new List<int>();
    public List<int> QuestTakersAccepted = new List<int>();
    public int AIEventIDMPInvite = -1;
    /// <summary>
    /// This list and AIQuestInfoRewardItems store the non-Save item types directly, not Save*
    /// records.
    /// </summary>
    public List<AIQuestInfoTypeItem> AIQuestInfoTypeItems = new List<AIQuestInfoTypeItem>();
    public List<int> AIQuestCreatures = new List<int>();
    public List<AIQuestInfoRewardItem> AIQuestInfoRewardItems = new List<AIQuestInfoRewardItem>();
    public List<int> AIQuestAIEventsToTrigger = new List<int>();
    public List<int> AIQuestAIEventsAlreadyTriggered = new List<int>();
    public int AIQuestInfoAttackEventsCount;
    public int AIQuestInfoAttackEventsCompleted;
    public List<float> AIQuestInfoAttackEventsTimesStart = new List<float>();
    public List<int> AIQuestInfoAttackEventsIDs = new List<int>();
    public List<int> AIQuestInfoAttackEventsRunning = new List<int>();
    public List<int> AIQuestInfoAttackEventsEquipmentPoints = new List<int>();

    public bool IsEquipQuestMarkedWeaponsAllowed;
    public bool IsConsumeFoodOfAIPlayersAllowed;

    public bool IsFailed;
}
