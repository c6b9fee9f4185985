/*
 * Holds the runtime state of one AI-given quest and converts it to and from its save form. A
 * controller is bound to a shared AIQuestInfo definition, either through SetAIQuestInfo or by key
 * lookup in Load. Quest givers, takers and linked creatures are kept as live objects or owner IDs,
 * and Save turns them back into IDs. The multiplayer helpers choose scaling factors from the
 * AIQuestInfo lists according to how many takers joined. The serializable classes further down
 * describe quest templates, rewards and group override values that are edited as data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIQuestController
{
    public int ID;
    public AIQuestController.STATE State = AIQuestController.STATE.INACTIVE;
    public AIQuestController.COMPLETE_STATE CompleteState = AIQuestController.COMPLETE_STATE.NULL;

    /// <summary>
    /// Definition this controller was built from; IsMPQuest and both MP factor methods dereference
    /// it, so it must be set through SetAIQuestInfo or Load before they are called.
    /// </summary>
    private AIQuestInfo AIQuestInfo;
    public int Seed;

    public NTTimerExpire NTTimerExpire = new NTTimerExpire();

    public object QuestGiver;
    /// <summary>
    /// AIEventID and AIControllerAnimalQuestID start at -1 and are only replaced through Load or
    /// LinkAIController.
    /// </summary>
    public int AIEventID = -1;
    public int AIControllerAnimalQuestID = -1;

    // MP QUEST
    public List<int> QuestTakers = new List<int>();
    /// <summary>
    /// Load fills this and QuestTakers by remapping each saved owner ID, while Save writes the
    /// in-memory IDs as they are.
    /// </summary>
    public List<int> QuestTakersAccepted = new List<int>(); //(complete accepted)
    public int AIEventIDMPInvite = -1;

    /// XAIQUESTSETTINGS
    /// Misc
    public string TitleKey;
    public string DescriptionKey;
    public string HintKey;
    public int Difficulty;
    public float Time;
    public float ItemRange;

    public AIQuestManager.QUEST_TYPE QuestType;

    /// AIQuestInfoTypeItems
    public List<AIQuestInfoTypeItem> AIQuestInfoTypeItems = new List<AIQuestInfoTypeItem>();
    /// AIQuestInfoTypeQuestItemNest
    public AIQuestInfoTypeQuestItemNest AIQuestInfoTypeQuestItemNest = new AIQuestInfoTypeQuestItemNest();
    /// AIQuestInfoTypeGiveCreatureCorpse
    public AIQuestInfoTypeGiveCreatureCorpse AIQuestInfoTypeGiveCreatureCorpse = new AIQuestInfoTypeGiveCreatureCorpse();
    
    /// AIQuestInfoRewardSettings
    public AIQuestManager.REWARD_TYPE RewardType;
    /// <summary>
    /// The controller stores a single currency amount, while AIQuestInfo holds currency counts as a
    /// Vector3Int.
    /// </summary>
    public int CurrencyCount = 1;
    public int CurrencyCountOptional;

    public List<AIQuestInfoRewardItem> AIQuestInfoRewardItems = new List<AIQuestInfoRewardItem>();

    public AIQuestController(){

    }

    public void SetAIQuestInfo(AIQuestInfo input){
        AIQuestInfo = input;
    }
    
    /// <summary>
    /// Index 0 is treated as the main taker; with an empty QuestTakers list the indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public int GetMainQuestTaker(){
        return QuestTakers[0];
    }

    /// QuestItem
    public int QuestItemID;
    public int QuestItemCount;

    /// NestAsQuestItem Specific
    public List<AIQuestItemIconLink> AIQuestIconLinks = new List<AIQuestItemIconLink>();
    public List<Creature> AIQuestCreatures = new List<Creature>();

    /// NestAsQuestItem Specific
    public float AIQuestNestHealth;
    public int AIQuestNestEquipmentPoints;
    
    /// Trigger event Specific
    public List<int> AIQuestAIEventsToTrigger = new List<int>();
    /// <summary>
    /// Entries are listed here in the order they were triggered; Save writes the list to the
    /// correctly spelled AIQuestAIEventsAlreadyTriggered field, and Load reads it back from there.
    /// </summary>
    public List<int> AIQuestAIEventsAlraedyTriggered = new List<int>();

    /// Provide Protection Specific
    public int AIQuestInfoAttackEventsCount;
    public int AIQuestInfoAttackEventsCompleted;
    /// <summary>
    /// This list and the three after it are saved and loaded as whole lists and are never resized
    /// here, so keeping them in step is left to their callers.
    /// </summary>
    public List<float> AIQuestInfoAttackEventsTimesStart = new List<float>();
    public List<int> AIQuestInfoAttackEventsIDs = new List<int>();
    public List<int> AIQuestInfoAttackEventsRunning = new List<int>();
    public List<int> AIQuestInfoAttackEventsEquipmentPoints = new List<int>();
    /// <summary>
    /// Adds up the equipment points of every attack event, giving 0 for an empty list; for example,
    /// entries 5, 10 and 15 give 30.
    /// </summary>
    public int AIQuestInfoAttackEventsEquipmentPointsSum(){
        int result = 0;
        foreach (int entry in AIQuestInfoAttackEventsEquipmentPoints){
            result += entry;
        }
        return result;
    }

    /// STREIK QUEST SPECIFIC
    public bool IsEquipQuestMarkedWeaponsAllowed;
    /// <summary>
    /// Both flags need the quest to be ACTIVE as well, so a quest that is INACTIVE or in MP_INVITE
    /// never grants these permissions, even when the allow flag is set.
    /// </summary>
    public bool IsEquipQuestMarkedWeaponsActive(){
        return IsEquipQuestMarkedWeaponsAllowed && State == AIQuestController.STATE.ACTIVE;
    }
    public bool IsConsumeFoodOfAIPlayersAllowed;
    public bool IsConsumeFoodOfAIPlayersActive(){
        return IsConsumeFoodOfAIPlayersAllowed && State == AIQuestController.STATE.ACTIVE;
    }

    /// END STREIK

    public bool IsFailed;

    /// <summary>
    /// Stores only the controller's ID; GetAIControllerAnimalQuest looks the controller up again on
    /// each call rather than holding a reference.
    /// </summary>
    public void LinkAIController(AIControllerAnimalQuest aiController) {
        this.AIControllerAnimalQuestID = aiController.ID;
    }

    public void LinkCreature(Creature creature) {
        this.AIQuestCreatures.Add(creature);    
    }

    public AIControllerAnimalQuest GetAIControllerAnimalQuest(){
        return AIAnimalManager.GetAIControllerAs<AIControllerAnimalQuest>(this.AIControllerAnimalQuestID);
    }

    /// <summary>
    /// Rebuilds the controller from a save. The order matters: AIQuestInfo is looked up by key
    /// first because the nest settings below are copied from it rather than from the save.
    /// QuestTakers, QuestTakersAccepted and AIQuestCreatures are appended to, so loading into a
    /// fresh instance gives exactly the saved entries.
    /// </summary>
    public void Load(SaveAIQuestController save){
        this.ID = save.ID;
        this.State = save.State;
        this.CompleteState = save.CompleteState;

        this.AIQuestInfo = AIQuestManager.GetAIQuestInfo(save.AIQuestInfo);
        NTTimerExpire.Load(save.NTTimerExpire);
        this.Seed = save.Seed;
        this.AIEventID = save.AIEventID;
        this.AIControllerAnimalQuestID = save.AIControllerAnimalQuestID;

        // The saved giver ID is resolved back into whatever object that identity now belongs to,
        // which can be an Npc or another type.
        this.QuestGiver = NTIdentityManager.GetObjectAs<object>(save.QuestGiver);

        for(int i = 0; i < save.QuestTakers.Count; ++i){
            // Owner IDs are passed through the load mapping because a loaded session can assign
            // owners different IDs from the ones that were saved.
            this.QuestTakers.Add(NTSettings.GetLoadMappedOwnerID(save.QuestTakers[i]));
        }
        for(int i = 0; i < save.QuestTakersAccepted.Count; ++i){
            this.QuestTakersAccepted.Add(NTSettings.GetLoadMappedOwnerID(save.QuestTakersAccepted[i]));
        }
        this.AIEventIDMPInvite = save.AIEventIDMPInvite;

        this.TitleKey = save.TitleKey;
        this.DescriptionKey = save.DescriptionKey;
        this.HintKey = save.HintKey;
        this.Difficulty = save.Difficulty;
        this.Time = save.Time;
        this.ItemRange = save.ItemRange;
        this.QuestType = save.QuestType;
        
        this.AIQuestNestHealth = save.AIQuestNestHealth;
        this.AIQuestNestEquipmentPoints = save.AIQuestNestEquipmentPoints;

        this.QuestItemID = save.QuestItemID;
        this.QuestItemCount = save.QuestItemCount;

        this.AIQuestInfoTypeItems = save.AIQuestInfoTypeItems;
        // Copied from the quest definition rather than read from the save, so changes to the
        // definition's nest settings show up in loaded quests.
        this.AIQuestInfoTypeQuestItemNest = this.AIQuestInfo.AIQuestInfoTypeQuestItemNest;
        this.AIQuestAIEventsToTrigger = save.AIQuestAIEventsToTrigger;
        this.AIQuestAIEventsAlraedyTriggered = save.AIQuestAIEventsAlreadyTriggered;

        this.RewardType = save.RewardType;
        this.CurrencyCount = save.CurrencyCount;
        this.CurrencyCountOptional = save.CurrencyCountOptional;
        this.AIQuestInfoRewardItems = save.AIQuestInfoRewardItems;

        this.AIQuestInfoAttackEventsCount = save.AIQuestInfoAttackEventsCount;
        this.AIQuestInfoAttackEventsCompleted= save.AIQuestInfoAttackEventsCompleted;
        this.AIQuestInfoAttackEventsRunning = save.AIQuestInfoAttackEventsRunning;

        this.AIQuestInfoAttackEventsTimesStart = save.AIQuestInfoAttackEventsTimesStart;
        this.AIQuestInfoAttackEventsIDs = save.AIQuestInfoAttackEventsIDs;
        this.AIQuestInfoAttackEventsEquipmentPoints = save.AIQuestInfoAttackEventsEquipmentPoints;

        this.IsEquipQuestMarkedWeaponsAllowed = save.IsEquipQuestMarkedWeaponsAllowed;
        this.IsConsumeFoodOfAIPlayersAllowed = save.IsConsumeFoodOfAIPlayersAllowed;

        this.IsFailed = save.IsFailed;

        // Each saved creature ID is resolved back into a Creature and appended; this reverses the
        // ID collection at the end of Save.
        foreach(int savedAIQuestCreatureID in save.AIQuestCreatures){
            this.AIQuestCreatures.Add(NTIdentityManager.GetObjectAs<Creature>(savedAIQuestCreatureID));
        }
    }

    /// <summary>
    /// Builds the save record field by field. The definition is stored by its KeyThis string and
    /// the quest giver by its identity ID, so Load can find both again. AIQuestInfo must be set
    /// before calling, or reading KeyThis fails.
    /// </summary>
    public SaveAIQuestController Save(){
        SaveAIQuestController save = new SaveAIQuestController(){
            ID = this.ID,
            State = this.State,
            CompleteState = this.CompleteState,
            
            AIQuestInfo = this.AIQuestInfo.KeyThis,
            NTTimerExpire = this.NTTimerExpire.Save(),
            Seed = this.Seed,
            AIEventID = this.AIEventID,
            AIControllerAnimalQuestID = this.AIControllerAnimalQuestID,

            QuestGiver = NTIdentityManager.GetIDOfObject(this.QuestGiver),
            QuestTakers = this.QuestTakers,
            QuestTakersAccepted = this.QuestTakersAccepted,
            AIEventIDMPInvite = this.AIEventIDMPInvite,

            TitleKey = this.TitleKey,
            DescriptionKey = this.DescriptionKey,
            HintKey = this.HintKey,
            Difficulty = this.Difficulty,
            Time = this.Time,
            ItemRange = this.ItemRange,
            QuestType = this.QuestType,

            AIQuestNestHealth = this.AIQuestNestHealth,
            AIQuestNestEquipmentPoints = this.AIQuestNestEquipmentPoints,

            QuestItemID = this.QuestItemID,
            QuestItemCount = this.QuestItemCount,

            AIQuestInfoTypeItems = this.AIQuestInfoTypeItems,
            AIQuestAIEventsToTrigger = this.AIQuestAIEventsToTrigger,
            AIQuestAIEventsAlreadyTriggered = this.AIQuestAIEventsAlraedyTriggered,
            RewardType = this.RewardType,
            CurrencyCount = this.CurrencyCount,
            CurrencyCountOptional = this.CurrencyCountOptional,
            AIQuestInfoRewardItems = this.AIQuestInfoRewardItems,

            AIQuestInfoAttackEventsCount = this.AIQuestInfoAttackEventsCount,
            AIQuestInfoAttackEventsCompleted = this.AIQuestInfoAttackEventsCompleted,
            AIQuestInfoAttackEventsTimesStart = this.AIQuestInfoAttackEventsTimesStart,
            AIQuestInfoAttackEventsIDs = this.AIQuestInfoAttackEventsIDs,
            AIQuestInfoAttackEventsRunning = this.AIQuestInfoAttackEventsRunning,
            AIQuestInfoAttackEventsEquipmentPoints = this.AIQuestInfoAttackEventsEquipmentPoints,

            IsEquipQuestMarkedWeaponsAllowed = this.IsEquipQuestMarkedWeaponsAllowed,
            IsConsumeFoodOfAIPlayersAllowed = this.IsConsumeFoodOfAIPlayersAllowed,

            IsFailed = this.IsFailed      
        };

        // Every linked creature needs an NTIdentity; null entries are skipped here.
        foreach(Creature aiQuestCreature in AIQuestCreatures){
            if(aiQuestCreature == null){
                continue;
            }
            save.AIQuestCreatures.Add(aiQuestCreature.NTIdentity.ID);
        }

        return save;
    }

    /// <summary>
    /// When the giver is an Npc, returns the owner ID of its identity; for any other giver,
    /// including null, the `is` test fails and -2 is returned.
    /// </summary>
    public int GetAIPlayerQuestGiverID(){
        if(this.QuestGiver is Npc){
            return ((Npc)this.QuestGiver).NTIdentity.OwnerID;
        }
        return -2;
    }
    
    /// <summary>
    /// The `as` cast gives null for non-Npc givers, so callers get null both when there is no Npc
    /// and when the Npc has no AIController.
    /// </summary>
    public AIControllerBase GetAIControllerQuestGiver() {
        Npc npc = this.QuestGiver as Npc;
        if(npc != null && npc.AIController != null) {
            return npc.AIController;
        }
        return null;
    }

    public enum STATE{
        INACTIVE,
        ACTIVE,
        MP_INVITE,
    }
    public enum COMPLETE_STATE{
        NULL,
        COMPLETED,
        WAS_COMPLETED,
    }
    /// <summary>
    /// Same values as COMPLETE_STATE plus FAILED and EMPTY, for outcomes per task.
    /// </summary>
    public enum TASK_COMPLETE_STATE{
        NULL,
        COMPLETED,
        WAS_COMPLETED,
        FAILED,
        EMPTY
    }

    /// <summary>
    /// Reads the flag from the definition, so it reports whether the quest template allows
    /// multiplayer, while IsMPSelected reports whether more than one taker actually joined.
    /// </summary>
    public bool IsMPQuest(){
        return AIQuestInfo.AIQuestMPInfo.IsMPQuest;
    }
    public bool IsMPSelected() {
        return this.QuestTakers.Count > 1;
    }

    /// <summary>
    /// Selects a factor by the number of takers. With no factors configured it returns 1;
    /// otherwise, for example, 3 takers and factors [1.0, 1.5] give index Clamp(2, 0, 1) = 1, which
    /// returns 1.5.
    /// </summary>
    public float GetMPEquipmentPointsFactor(){
        int indexClamped = GetMPIndex(AIQuestInfo.AIQuestMPInfo.EquipmentPointFactors);
        if(indexClamped == -1){
            return 1;
        } else {
            return AIQuestInfo.AIQuestMPInfo.EquipmentPointFactors[indexClamped];
        }
    }

    /// <summary>
    /// The caller supplies the index, which is clamped into range; with factors [1, 0.8, 0.6], an
    /// index of 5 uses 0.6 and an index of -1 uses 1. An empty list returns 1.
    /// </summary>
    public float GetMPRewardCurrencyFactor(int index){
        if(AIQuestInfo.AIQuestMPInfo.RewardCurrencyFactors.Count == 0){
            return 1;
        }
        int indexClamped = Mathf.Clamp(index, 0, AIQuestInfo.AIQuestMPInfo.RewardCurrencyFactors.Count - 1);
        return AIQuestInfo.AIQuestMPInfo.RewardCurrencyFactors[indexClamped];
    }

    /// <summary>
    /// Maps the taker count to an index, with one taker mapping to 0 and counts past the end of the
    /// list mapping to the last entry; an empty list gives -1 so callers can fall back to a neutral
    /// value. With no takers, Clamp(-1, 0, n-1) also gives 0.
    /// </summary>
    private int GetMPIndex<T>(List<T> list){
        if(list.Count == 0){
            return -1;
        }
        return Mathf.Clamp(QuestTakers.Count-1, 0, list.Count-1);
    }
}

[Serializable]
public class AIQuestInfo{
    /// <summary>
    /// Save stores this key and Load finds the definition again with it through
    /// AIQuestManager.GetAIQuestInfo, so each definition needs its own key.
    /// </summary>
    public string KeyThis = "default";
    public string TitleKey;
    public List<string> DescriptionKeys = new List<string>();
    public string HintKey;
    public int Difficulty;
    public AIQuestManager.QUEST_TYPE QuestType;
    public AIQuestManager.REWARD_TYPE RewardType;
    
    /// <summary>
    /// Defaults for a definition whose data leaves these fields unset.
    /// </summary>
    public float Time = 1440;

    public AIQuestMPInfo AIQuestMPInfo = new AIQuestMPInfo();

    public float ItemRange = 10;

    /// AIQuestInfoTypeItems
    public List<AIQuestInfoTypeItem> AIQuestInfoTypeItems = new List<AIQuestInfoTypeItem>();
    /// AIQuestInfoTypeQuestItemNest
    public AIQuestInfoTypeQuestItemNest AIQuestInfoTypeQuestItemNest = new AIQuestInfoTypeQuestItemNest();
    /// AIQuestInfoTypeGiveCreatureCorpse
    public AIQuestInfoTypeGiveCreatureCorpse AIQuestInfoTypeGiveCreatureCorpse = new AIQuestInfoTypeGiveCreatureCorpse();
    /// AIQuestInfoTypeTriggerEvent
    public AIQuestInfoTypeTriggerEvent AIQuestInfoTypeTriggerEvent = new AIQuestInfoTypeTriggerEvent();
    /// AIQuestInfoTypeTerrainJob
    public AIQuestInfoTypeTerrainJob AIQuestInfoTypeTerrainJob = new AIQuestInfoTypeTerrainJob();
    /// AIQuestInfoTypeProvideProtection
    public AIQuestInfoTypeProvideProtection AIQuestInfoTypeProvideProtection = new AIQuestInfoTypeProvideProtection();

    /// AIQuestInfoRewardSettings
    public Vector3Int CurrencyCount = new Vector3Int(1,1,1);
    public Vector3Int CurrencyCountOptional = new Vector3Int(0, 0, 0);
    public List<AIQuestInfoRewardItem> AIQuestInfoRewardItems = new List<AIQuestInfoRewardItem>();
}

[Serializable]
public class AIQuestMPInfo{
    public bool IsMPQuest;
    /// <summary>
    /// Indexed by taker count minus one through GetMPIndex, where the last entry covers every
    /// larger group.
    /// </summary>
    public List<float> EquipmentPointFactors = new List<float>();
    /// <summary>
    /// Unlike EquipmentPointFactors, this list is indexed by a value the caller passes to
    /// GetMPRewardCurrencyFactor.
    /// </summary>
    public List<float> RewardCurrencyFactors = new List<float>();
}

[Serializable]
public class AIQuestInfoTypeItem{
    public int ItemID;
    public int Count;
    public float Probability = 1;
}

[Serializable]
public class AIQuestInfoTypeQuestItemNest{
    public int QuestItemID;
    public int QuestItemCount;
    public string AnimalQuestKey;
    public int EquipmentPoints;
    public int MaxHealthNest;
    public int ItemNestID;

    public int ItemCreatureID;
    public List<int> ItemCreatureIDsSpawn = new List<int>();
    public List<float> ItemCreaturesProbabilities = new List<float>();
    public List<float> ItemCreaturesStartWaitTimes = new List<float>();
    public List<int> ItemCreatureMaxUnits = new List<int>();

    public int AIEventItemIDRageAttack;
}

[Serializable]
public class AIQuestInfoTypeGiveCreatureCorpse{
    public List<int> AllowedCreatures = new List<int>();
}

[Serializable]
public class AIQuestInfoTypeTriggerEvent{
    public List<int> ItemEventIDs = new List<int>();
}

[Serializable]
public class AIQuestInfoTypeProvideProtection{
    public List<float> TimeAttackEventsStart = new List<float>();
    public List<int> ItemIDsAttackEvents = new List<int>();
    public List<int> EquipmentPointsAttackEvents = new List<int>();
}

[Serializable]
public class AIQuestInfoTypeTerrainJob{
    
}

[Serializable]
public class AIQuestInfoRewardItem{
    public int ItemID;
    public int Count;
    public float Probability = 1;
}

[Serializable]
public class AINpcGroupQuestCreateInfoKS{
    public string KeyInfo;
}

[Serializable]
public class AINpcGroupQuestCreateInfoContainer{
    public string KeyThis;
    public List<AINpcGroupQuestCreateInfo> AINpcGroupQuestCreateInfos = new List<AINpcGroupQuestCreateInfo>();
}

[Serializable]
public class AINpcGroupQuestCreateInfo{
    public string AITechKey;

    public float QuestAcceptTime = 1440;
    public int MaxQuests = 1;
    public List<AINpcGroupQuestCreateInfoSingle> AINpcGroupQuestCreateInfosSingle = new List<AINpcGroupQuestCreateInfoSingle>();
}

[Serializable]
public class AINpcGroupQuestCreateInfoSingle{
    public string KeyQuest;
    public float Probability = 1;

    public AINpcGroupQuestOverrideValues AINpcGroupQuestOverrideValues = new AINpcGroupQuestOverrideValues();
}

[Serializable]
public class AINpcGroupQuestOverrideValues{
    public int ColonistsJoinCount = 0;

    public int Difficulty = -1;
    public float Time = -1;
	public int[] CurrencyCount = new int[] {};
	public int[] CurrencyCountOptional = new int[] { };

    public List<int> QuestItemIDs = new List<int>();
    public List<int> QuestItemCounts = new List<int>();

    public List<int> TaskItemIDs = new List<int>();
    public List<int> TaskItemCounts = new List<int>();

    public List<int> RewardItemIDs = new List<int>();
    public List<int> RewardItemCounts = new List<int>();

    public int AIQuestNestEquipmentPoints = -1;
    public float AIQuestNestHealth = -1;

    public List<float> AIQuestProvideProtectionTimeAttackEventsStart = new List<float>();
    public List<int> AIQuestProvideProtectionItemIDsAttackEvents = new List<int>();
    public List<int> AIQuestProvideProtectionEquipmentPointsAttackEvents = new List<int>();
}
