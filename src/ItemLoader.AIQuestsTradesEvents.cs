/*
 * Defines the data shapes, nested in the static partial ItemLoader, for AI quests, trade prices,
 * direct and barter trade setups, end-event defence waves, global and colonist event triggers, AI
 * events, UI sprite keys, weather and visual effects. Most are marked [Serializable] and expose
 * only public fields. They nest by containment: a container holds a list of info objects, which in
 * turn hold lists or single sub-info objects. Field initializers give a newly constructed instance
 * its starting values and create most lists and sub-objects up front. The only logic is four
 * static Convert overloads that map lightning, end-event and answer-option data onto
 * ItemAIEvent-side types, resolving text through LanguageManager and sprite names through
 * LoadSprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region ItemLoader

public static partial class ItemLoader
{
    #region AIQuest

    public partial class JsonAIQuestInfo
    {
        /// <summary>
        /// KeyThis starts as "default" and DescriptionKeys as an empty list, so neither is null on
        /// a new instance.
        /// </summary>
        public string KeyThis = "default";
        public List<string> DescriptionKeys = new List<string>();
        /// <summary>
        /// Time starts at 1440 and ItemRange at 10. Both are plain floats with no range check here,
        /// so zero or negative values pass through unchanged.
        /// </summary>
        public float Time = 1440f;
        /// <summary>
        /// Each per-type sub-object below is created up front. On a new instance, reading a nested
        /// list such as AIQuestInfoTypeTriggerEvent.ItemEventIDs therefore gives an empty list
        /// rather than a NullReferenceException.
        /// </summary>
        public JsonAIQuestMPInfo AIQuestMPInfo = new JsonAIQuestMPInfo();
        public float ItemRange = 10f;
        public List<JsonAIQuestInfoTypeItem> AIQuestInfoTypeItems = new List<JsonAIQuestInfoTypeItem>();
        public JsonAIQuestInfoTypeQuestItemNest AIQuestInfoTypeQuestItemNest = new JsonAIQuestInfoTypeQuestItemNest();
        public JsonAIQuestInfoTypeGiveCreatureCorpse AIQuestInfoTypeGiveCreatureCorpse = new JsonAIQuestInfoTypeGiveCreatureCorpse();
        public JsonAIQuestInfoTypeTriggerEvent AIQuestInfoTypeTriggerEvent = new JsonAIQuestInfoTypeTriggerEvent();
        public JsonAIQuestInfoTypeTerrainJob AIQuestInfoTypeTerrainJob = new JsonAIQuestInfoTypeTerrainJob();
        public JsonAIQuestInfoTypeProvideProtection AIQuestInfoTypeProvideProtection = new JsonAIQuestInfoTypeProvideProtection();
        /// <summary>
        /// CurrencyCount starts with all three components at 1, while CurrencyCountOptional starts
        /// at zero. Vector3Int is a struct, so these fields hold their numbers by value.
        /// </summary>
        public Vector3Int CurrencyCount = new Vector3Int(1, 1, 1);
        public Vector3Int CurrencyCountOptional = new Vector3Int(0, 0, 0);
        /// <summary>
        /// Reward entries have the same shape as JsonAIQuestInfoTypeItem (item ID, count,
        /// probability starting at 1) but are a separate type, so the two lists cannot hold each
        /// other's entries.
        /// </summary>
        public List<JsonAIQuestInfoRewardItem> AIQuestInfoRewardItems = new List<JsonAIQuestInfoRewardItem>();
    }

    [Serializable]
    public class JsonAIQuestMPInfo
    {
        /// <summary>
        /// IsMPQuest starts false and both factor lists start empty; nothing here ties their
        /// lengths to each other.
        /// </summary>
        public bool IsMPQuest;
        public List<float> EquipmentPointFactors = new List<float>();
        public List<float> RewardCurrencyFactors = new List<float>();
    }

    [Serializable]
    public class JsonAIQuestInfoTypeItem
    {
        public int ItemID;
        public int Count;
        /// <summary>
        /// Probability starts at 1 while ItemID and Count start at 0, so an entry that sets only
        /// ItemID has a count of zero.
        /// </summary>
        public float Probability = 1f;
    }

    [Serializable]
    public class JsonAIQuestInfoTypeQuestItemNest
    {
        public int QuestItemID;
        public int QuestItemCount;
        public string AnimalQuestKey;
        public int EquipmentPoints;
        public int MaxHealthNest;
        public int ItemNestID;
        public int ItemCreatureID;
        public int AIEventItemIDRageAttack;
        /// <summary>
        /// The four creature lists are independent fields, and nothing here checks that their
        /// lengths match. Any pairing by index between IDs, probabilities, wait times and unit caps
        /// is left to the code that reads them.
        /// </summary>
        public List<int> ItemCreatureIDsSpawn = new List<int>();
        public List<float> ItemCreaturesProbabilities = new List<float>();
        public List<float> ItemCreaturesStartWaitTimes = new List<float>();
        public List<int> ItemCreatureMaxUnits = new List<int>();
    }

    [Serializable]
    public class JsonAIQuestInfoTypeProvideProtection
    {
        /// <summary>
        /// The start times, item IDs and equipment points for attack events are likewise three
        /// separate lists with no length check here.
        /// </summary>
        public List<float> TimeAttackEventsStart = new List<float>();
        public List<int> ItemIDsAttackEvents = new List<int>();
        public List<int> EquipmentPointsAttackEvents = new List<int>();
    }

    [Serializable]
    public class JsonAIQuestInfoTypeGiveCreatureCorpse
    {
        public List<int> AllowedCreatures = new List<int>();
    }

    [Serializable]
    public class JsonAIQuestInfoTypeTriggerEvent
    {
        public List<int> ItemEventIDs = new List<int>();
    }

    /// <summary>
    /// JsonAIQuestInfoTypeTerrainJob declares no fields and carries no data of its own, yet
    /// JsonAIQuestInfo still creates an instance of it up front.
    /// </summary>
    [Serializable]
    public class JsonAIQuestInfoTypeTerrainJob
    {
    }

    [Serializable]
    public class JsonAIQuestInfoRewardItem
    {
        public int ItemID;
        public int Count;
        public float Probability = 1f;
    }

    #endregion

    #region AITrade Price

    /// <summary>
    /// Wraps a list of per-item price entries. Each entry pairs an ItemID with a single Price and a
    /// PriceBQ list that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAITradePriceInfoContainer
    {
        public List<JsonAITradePriceInfo> AITradePriceInfos = new List<JsonAITradePriceInfo>();
    }

    [Serializable]
    public class JsonAITradePriceInfo
    {
        public int ItemID;
        public float Price;
        public List<float> PriceBQ = new List<float>();
    }

    #endregion

    #region AITradeDirect

    [Serializable]
    public class JsonAITradeDirectInfoContainer
    {
        public List<JsonAITradeDirectInfo> AITradeDirectInfos = new List<JsonAITradeDirectInfo>();
    }

    [Serializable]
    public class JsonAITradeDirectInfo
    {
        /// <summary>
        /// GenerateAnimals and GenerateColonists both start false, and KeyThis starts as "default",
        /// as in JsonAIQuestInfo.
        /// </summary>
        public bool GenerateAnimals;
        public bool GenerateColonists;
        public string KeyThis = "default";
        /// <summary>
        /// The four start price values begin at 1, 0.2, 1 and 0.25, and nothing here clamps them.
        /// </summary>
        public float StartPriceModYou = 1f;
        public float StartPriceModTrader = 0.2f;
        public float StartPriceInfluenceYou = 1f;
        public float StartPriceInfluenceTrader = 0.25f;
        /// <summary>
        /// CurrencyDropWhenKilled starts at 0.5. MaxCurrencyWhenKilled starts at 20000 and is an
        /// int, so any cap must fit in a 32-bit signed integer.
        /// </summary>
        public float CurrencyDropWhenKilled = 0.5f;
        public int MaxCurrencyWhenKilled = 20000;
        /// <summary>
        /// CurrencyCount_Start_Step_Steps starts as (100, 10, 10), held by value as a Vector3Int.
        /// </summary>
        public Vector3Int CurrencyCount_Start_Step_Steps = new Vector3Int(100, 10, 10);
        /// <summary>
        /// ItemIDs, Allowed, MiCount, MaCount and Probabs are five separate lists with no length
        /// check here; any pairing by index is up to their reader.
        /// </summary>
        public List<int> ItemIDs = new List<int>();
        public List<bool> Allowed = new List<bool>();
        public List<int> MiCount = new List<int>();
        public List<int> MaCount = new List<int>();
        public List<float> Probabs = new List<float>();
        public List<JsonAITradeQualityInfo> AITradeQualityInfos = new List<JsonAITradeQualityInfo>();
        /// <summary>
        /// MaxAnimalsAllowed starts at 3 and ColonistsCount at (0, 0).
        /// </summary>
        public int MaxAnimalsAllowed = 3;
        public Vector2Int ColonistsCount = new Vector2Int(0, 0);

        /// <summary>
        /// This class is nested in JsonAITradeDirectInfo, so outside code names it as
        /// JsonAITradeDirectInfo.JsonAITradeQualityInfo. Each entry is keyed by ItemID and carries
        /// three lists that start empty.
        /// </summary>
        [Serializable]
        public class JsonAITradeQualityInfo
        {
            public int ItemID;
            public List<int> QL = new List<int>();
            public List<float> QP = new List<float>();
            public List<int> CMM = new List<int>();
        }
    }

    #endregion

    #region AITradeBarter

    /// <summary>
    /// Barter data nests three levels deep. The outer object lists keyed containers, each container
    /// lists barter infos, and each info lists actions, target and interactor item infos, and
    /// random items.
    /// </summary>
    [Serializable]
    public class JsonAITradeBarterInfoContainers
    {
        public List<JsonAITradeBarterInfoContainer> AITradeBarterInfoContainers = new List<JsonAITradeBarterInfoContainer>();
    }

    [Serializable]
    public class JsonAITradeBarterInfoContainer
    {
        /// <summary>
        /// KeyThis has no initializer, so it is null on a new container, unlike the "default" key
        /// on the quest and direct-trade types.
        /// </summary>
        public string KeyThis;
        public List<JsonAITradeBarterInfo> AITradeBarterInfos = new List<JsonAITradeBarterInfo>();
    }

    [Serializable]
    public class JsonAITradeBarterInfo
    {
        public int MaxTiers;
        public List<JsonAITradeBarterAction> AITradeBarterActions = new List<JsonAITradeBarterAction>();
        /// <summary>
        /// Both item-info lists use JsonAITradeBarterItemInfo. Each of those entries has its own ID
        /// and its own list of JsonAITradeBarterItemStructX entries, each with SkillValue,
        /// Probability, RequiredCharsim and a PSIItemUnit.
        /// </summary>
        public List<JsonAITradeBarterItemInfo> AIEventItemBarterInfoGetTarget = new List<JsonAITradeBarterItemInfo>();
        public List<JsonAITradeBarterItemInfo> AIEventItemBarterInfoGetInteractor = new List<JsonAITradeBarterItemInfo>();
        public List<JsonAITradeBarterRandomItemInfo> AITradeBarterRandomItemInfos = new List<JsonAITradeBarterRandomItemInfo>();
    }

    [Serializable]
    public class JsonAITradeBarterRandomItemInfo
    {
        public int ItemID;
        /// <summary>
        /// Counts has no initializer and stays null on a new instance, whereas AITechKeys starts as
        /// an empty list. Code that reads Counts on an entry that was never filled must handle
        /// null.
        /// </summary>
        public List<int> Counts;
        public List<string> AITechKeys = new List<string>();
    }

    [Serializable]
    public class JsonAITradeBarterItemInfo
    {
        public int ID;
        public List<JsonAITradeBarterItemStructX> AITradeBarterItemStructs = new List<JsonAITradeBarterItemStructX>();
    }

    [Serializable]
    public class JsonAITradeBarterItemStructX
    {
        public int ID;
        public int SkillValue;
        public float Probability;
        public float RequiredCharsim;
        /// <summary>
        /// A PSIItemUnit is created up front for every entry, so it is not null on a new instance.
        /// </summary>
        public PSIItemUnit PSIItemUnit = new PSIItemUnit();
    }

    [Serializable]
    public class JsonAITradeBarterAction
    {
        public int ID;
        /// <summary>
        /// ID, IDRemove, IDAdd and ActionValue all start at 0.
        /// </summary>
        public int IDRemove;
        public int IDAdd;
        public int ActionValue;
        /// <summary>
        /// Both bounds of CountRange start at 1, and AITechKeys starts empty.
        /// </summary>
        public Vector2Int CountRange = new Vector2Int(1, 1);
        public List<string> AITechKeys = new List<string>();
    }

    #endregion

    #region AIEndEvent EventDefend

    /// <summary>
    /// The defend data nests the same way as barter: a main container of keyed containers, each
    /// holding a list of defend infos.
    /// </summary>
    [Serializable]
    public class JsonAIEndEventDefendInfoMainContainer
    {
        public List<JsonAIEndEventDefendInfoContainer> AIEndEventDefendInfoContainers = new List<JsonAIEndEventDefendInfoContainer>();
    }

    [Serializable]
    public class JsonAIEndEventDefendInfoContainer
    {
        /// <summary>
        /// KeyThis has no initializer and is null on a new container.
        /// </summary>
        public string KeyThis;
        public List<JsonAIEndEventDefendInfo> AIEndEventDefendInfos = new List<JsonAIEndEventDefendInfo>();
    }

    [Serializable]
    public class JsonAIEndEventDefendInfo
    {
        /// <summary>
        /// Type, Target and SpawnPositionType are free strings with no validation here, so a
        /// misspelt value is carried through unchanged.
        /// </summary>
        public string Type;
        public string Target;
        public string SpawnPositionType;
        /// <summary>
        /// TimePrepare starts at -1 rather than 0, while TimeOffSet, Count and EquipmentPoints
        /// start at 0.
        /// </summary>
        public float TimePrepare = -1f;
        public float TimeOffSet;
        /// <summary>
        /// AIInfoContainerKey is a string key and AIInfoContainerIndex an int index; neither is
        /// checked against anything here.
        /// </summary>
        public string AIInfoContainerKey;
        public int AIInfoContainerIndex;
        public int Count;
        public int EquipmentPoints;
    }

    #endregion

    #region AIEventTrigger Global

    /// <summary>
    /// Global triggers are kept in three lists of the same info type, one per named category. An
    /// entry's category is set by the list it sits in, not by a field.
    /// </summary>
    [Serializable]
    public class JsonAIEventTriggerGlobalContainer
    {
        public List<JsonAIEventTriggerGlobalInfo> AIEventTriggerGlobalInfosAnimalHerd = new List<JsonAIEventTriggerGlobalInfo>();
        public List<JsonAIEventTriggerGlobalInfo> AIEventTriggerGlobalInfosScavenger = new List<JsonAIEventTriggerGlobalInfo>();
        public List<JsonAIEventTriggerGlobalInfo> AIEventTriggerGlobalInfosEnvironment = new List<JsonAIEventTriggerGlobalInfo>();
    }

    [Serializable]
    public class JsonAIEventTriggerGlobalInfo
    {
        /// <summary>
        /// TechKey starts as "start". The event ID and probability lists are separate, with no
        /// length check here.
        /// </summary>
        public string TechKey = "start";
        public List<int> AIEventIDRequest = new List<int>();
        public List<float> AIEventPrRequest = new List<float>();
        /// <summary>
        /// Each AIEventSIRequest entry holds a KeysSP string list and a KeysPR float list, both
        /// starting empty and with no length check between them.
        /// </summary>
        public List<JsonAIEventTriggerGlobalSubInfo> AIEventSIRequest = new List<JsonAIEventTriggerGlobalSubInfo>();
    }

    [Serializable]
    public class JsonAIEventTriggerGlobalSubInfo
    {
        public List<string> KeysSP = new List<string>();
        public List<float> KeysPR = new List<float>();
    }

    #endregion

    #region AIEventTrigger Colonist

    [Serializable]
    public class JsonAIEventTriggerColonistRequestContainer
    {
        public List<JsonAIEventTriggerColonistRequestInfo> AIEventTriggerColonistRequestInfos = new List<JsonAIEventTriggerColonistRequestInfo>();
    }

    [Serializable]
    public class JsonAIEventTriggerColonistRequestInfo
    {
        /// <summary>
        /// Colonist request infos have the same TechKey and ID and probability lists as
        /// JsonAIEventTriggerGlobalInfo but no sub-info list, and they are a distinct type.
        /// </summary>
        public string TechKey = "start";
        public List<int> AIEventIDRequest = new List<int>();
        public List<float> AIEventPrRequest = new List<float>();
    }

    #endregion

    #region TwoCent

    [Serializable]
    public class JsonAIEventsContainer
    {
        /// <summary>
        /// The events container holds a list of JsonItemAIEvent entries, the class nested in
        /// JsonItemAIEvents.
        /// </summary>
        public List<JsonItemAIEvents.JsonItemAIEvent> JsonAIEvents = new List<JsonItemAIEvents.JsonItemAIEvent>();
    }

    [Serializable]
    public partial class JsonItemAIEvents
    {
        #region Class

        [Serializable]
        public partial class JsonItemAIEvent
        {
            /// <summary>
            /// The text fields are plain strings, and Sprite is a string rather than a loaded
            /// sprite object.
            /// </summary>
            public int ID;
            public string Title;
            public string Description;
            public string Description2;
            public string Hint;
            public string Sprite;
            /// <summary>
            /// MinTime starts at 0, and both flags start false.
            /// </summary>
            public float MinTime;
            public bool IsStopTimeOnStartSP;
            public bool IsNotOpeningOnClick;
            /// <summary>
            /// ColorType starts as "default".
            /// </summary>
            public string ColorType = "default";
            /// <summary>
            /// This field has no initializer, so it is null on a new event, unlike every other
            /// sub-info below. JsonItemAIEvents.Convert for a section reads its list directly, so
            /// callers must pass a non-null section.
            /// </summary>
            public JsonItemAIEventAnswerOptionSection JsonItemAIEventAnswerOptionSection;
            /// <summary>
            /// Each remaining sub-info is created up front and is not null on a new event.
            /// </summary>
            public JsonAIEventSpawnRequirementInfoX AIEventSpawnRequirementInfo = new JsonAIEventSpawnRequirementInfoX();
            public JsonAIEventTriggerInfoX AIEventTriggerInfo = new JsonAIEventTriggerInfoX();
            public JsonAIEventColonistInfoX AIEventColonistInfo = new JsonAIEventColonistInfoX();
            public JsonAIEventLightningStrikeInfoX AIEventLightningStrikeInfo = new JsonAIEventLightningStrikeInfoX();
            public JsonAIEventCreateGroupInfoX AIEventCreateGroupInfo = new JsonAIEventCreateGroupInfoX();
            public JsonAIEventConsumeInfoX AIEventConsumeInfo = new JsonAIEventConsumeInfoX();
            public JsonAIEventMoodInfoX AIEventMoodInfo = new JsonAIEventMoodInfoX();
            public JsonAIEventDifficultyInfoX AIEventDifficultyInfo = new JsonAIEventDifficultyInfoX();
            public JsonAIEventEndEventInfoX AIEventEndEventInfo = new JsonAIEventEndEventInfoX();
            public JsonAIEventEnvironmentEventInfoX AIEventEnvironmentEventInfo = new JsonAIEventEnvironmentEventInfoX();

            [Serializable]
            public class JsonAIEventSpawnRequirementInfoX
            {
                /// <summary>
                /// MinNpcCount starts at 0.
                /// </summary>
                public int MinNpcCount;
            }

            [Serializable]
            public class JsonAIEventEnvironmentEventInfoX
            {
                public string EventType;
                public string EventKey;
            }

            [Serializable]
            public class JsonAIEventDifficultyInfoX
            {
                public bool IsBlockedByPeaceTime;
            }

            [Serializable]
            public class JsonAIEventMoodInfoX
            {
                public List<int> MoodIDsSuccessPlayer = new List<int>();
            }

            [Serializable]
            public class JsonAIEventTriggerInfoX
            {
                /// <summary>
                /// AITechKey starts as "all". Probability and ProbabilityMultiplier start at 0, and
                /// the three flags start false.
                /// </summary>
                public string AITechKey = "all";
                public string EventTypePlayer;
                public float Probability;
                public float ProbabilityMultiplier;
                public bool IsTriggerDirectAttack;
                public bool IsNotUpdatingSchedule;
                public bool IsLockedByDemo;
            }

            [Serializable]
            public class JsonAIEventCreateGroupInfoX
            {
                public string GroupKey;
            }

            [Serializable]
            public class JsonAIEventConsumeInfoX
            {
                public float TreshHold;
                /// <summary>
                /// TreshHold starts at 0, and RelatedSE starts at -1 rather than 0.
                /// </summary>
                public int RelatedSE = -1;
            }

            [Serializable]
            public class JsonAIEventColonistInfoX
            {
                public bool IsSetColonistsWeaponsArmed;
            }

            [Serializable]
            public partial class JsonAIEventLightningStrikeInfoX
            {
                /// <summary>
                /// Each damage, load and overpowered setting is a Vector2 pair rather than a single
                /// number.
                /// </summary>
                public Vector2 BuildComponentDamageValue;
                public Vector2 BuildComponentLoadValue;
                public Vector2 BuildComponentOverPoweredValue;
                public int MaxBuildComponnts;
                public float FuelExplodeProbability;
                public float CreatureLightingStrikeDamage;
                public float CreatureLightingBurningDamage;

                /// <summary>
                /// Sets the starting values: damage (80, 80), load (350, 350), overpowered (6, 10),
                /// MaxBuildComponnts 12, FuelExplodeProbability 1, strike damage 100 and burning
                /// damage 135. These apply to every new instance, including the one JsonItemAIEvent
                /// creates for AIEventLightningStrikeInfo.
                /// </summary>
                public JsonAIEventLightningStrikeInfoX()
                {
                    BuildComponentDamageValue = new Vector2(80f, 80f);
                    BuildComponentLoadValue = new Vector2(350f, 350f);
                    BuildComponentOverPoweredValue = new Vector2(6f, 10f);
                    MaxBuildComponnts = 12;
                    FuelExplodeProbability = 1f;
                    CreatureLightingStrikeDamage = 100f;
                    CreatureLightingBurningDamage = 135f;
                }
            }

            [Serializable]
            public class JsonAIEventEndEventInfoX
            {
                public int EventItemIDFailed;
                public List<string> Sprites = new List<string>();
                public List<string> Titles = new List<string>();
                public List<string> Descriptions = new List<string>();
                public List<string> Hints = new List<string>();
                public List<string> Lists = new List<string>();
                public List<string> AIDefendKeys = new List<string>();
                /// <summary>
                /// EndEventTime starts at 7200 and EventItemIDFailed at 0, and the six string lists
                /// start empty.
                /// </summary>
                public float EndEventTime = 7200f;
            }

            /// <summary>
            /// Copies all seven fields one to one into a new
            /// ItemAIEvent.AIEventLightningStrikeInfoX. The Vector2 values are structs, so the
            /// result holds its own copies. A null j throws NullReferenceException on the first
            /// field read.
            /// </summary>
            public static ItemAIEvent.AIEventLightningStrikeInfoX Convert(JsonAIEventLightningStrikeInfoX j)
            {
                ItemAIEvent.AIEventLightningStrikeInfoX aIEventLightningStrikeInfoX = new ItemAIEvent.AIEventLightningStrikeInfoX();

                aIEventLightningStrikeInfoX.BuildComponentDamageValue = j.BuildComponentDamageValue;
                aIEventLightningStrikeInfoX.BuildComponentLoadValue = j.BuildComponentLoadValue;
                aIEventLightningStrikeInfoX.BuildComponentOverPoweredValue = j.BuildComponentOverPoweredValue;
                aIEventLightningStrikeInfoX.MaxBuildComponnts = j.MaxBuildComponnts;
                aIEventLightningStrikeInfoX.FuelExplodeProbability = j.FuelExplodeProbability;
                aIEventLightningStrikeInfoX.CreatureLightingStrikeDamage = j.CreatureLightingStrikeDamage;
                aIEventLightningStrikeInfoX.CreatureLightingBurningDamage = j.CreatureLightingBurningDamage;

                return aIEventLightningStrikeInfoX;
            }

            /// <summary>
            /// Follows the same pattern for end events, but transforms the text and sprite lists.
            /// Titles, Descriptions, Hints and Lists each go through
            /// LanguageManager.GetEntrysNotReplaceNullOrEmpty, and Sprites goes through LoadSprites
            /// with false as the second argument.
            /// </summary>
            public static ItemAIEvent.AIEventEndEventInfoX Convert(JsonAIEventEndEventInfoX j)
            {
                ItemAIEvent.AIEventEndEventInfoX aIEventEndEventInfoX = new ItemAIEvent.AIEventEndEventInfoX();

                aIEventEndEventInfoX.Sprites = LoadSprites(j.Sprites, false);
                aIEventEndEventInfoX.Titles = LanguageManager.GetEntrysNotReplaceNullOrEmpty(j.Titles);
                aIEventEndEventInfoX.Descriptions = LanguageManager.GetEntrysNotReplaceNullOrEmpty(j.Descriptions);
                aIEventEndEventInfoX.Hints = LanguageManager.GetEntrysNotReplaceNullOrEmpty(j.Hints);
                aIEventEndEventInfoX.Lists = LanguageManager.GetEntrysNotReplaceNullOrEmpty(j.Lists);
                // AIDefendKeys is assigned, not copied, so the result and j share one list object.
                // A later change made through either one is seen by both.
                aIEventEndEventInfoX.AIDefendKeys = j.AIDefendKeys;
                aIEventEndEventInfoX.EndEventTime = j.EndEventTime;
                aIEventEndEventInfoX.EventItemIDFailed = j.EventItemIDFailed;

                return aIEventEndEventInfoX;
            }
        }
        #endregion

        /// <summary>
        /// The section only wraps the option list. JsonItemAIEvent refers to it through its
        /// JsonItemAIEventAnswerOptionSection field.
        /// </summary>
        [Serializable]
        public class JsonItemAIEventAnswerOptionSection
        {
            public List<JsonItemAIEventAnswerOption> JsonAIEventAnswerOptions = new List<JsonItemAIEventAnswerOption>();
        }

        [Serializable]
        public class JsonItemAIEventAnswerOption
        {
            public string Title;
            /// <summary>
            /// Type is a byte, so it holds values from 0 to 255.
            /// </summary>
            public byte Type;
            public bool IsHighLight;
            public List<int> EnabledOnEndEventIndices = new List<int>();
        }

        /// <summary>
        /// Converts each option in list order through the option overload below, which is chosen by
        /// argument type. An empty option list adds nothing, and a null section or null option list
        /// throws NullReferenceException.
        /// </summary>
        public static ItemAIEventAnswerOptionSection Convert(JsonItemAIEventAnswerOptionSection j)
        {
            ItemAIEventAnswerOptionSection i = new ItemAIEventAnswerOptionSection();

            for (int t = 0; t < j.JsonAIEventAnswerOptions.Count; t++)
            {
                i.ItemAIEventAnswerOptions.Add(Convert(j.JsonAIEventAnswerOptions[t]));
            }

            return i;
        }

        public static ItemAIEventAnswerOption Convert(JsonItemAIEventAnswerOption j)
        {
            ItemAIEventAnswerOption i = new ItemAIEventAnswerOption();

            // Title is looked up through LanguageManager.GetEntry, while Type and IsHighLight are
            // copied as values.
            i.Title = LanguageManager.GetEntry(j.Title);
            i.Type = j.Type;
            i.IsHighLight = j.IsHighLight;
            // EnabledOnEndEventIndices is shared with j rather than copied, like AIDefendKeys in
            // the end-event Convert.
            i.EnabledOnEndEventIndices = j.EnabledOnEndEventIndices;

            return i;
        }
    }
    #endregion

    /// <summary>
    /// Holds three lists of key and sprite-name pairs, one each for food, butcher and item types;
    /// both fields of JsonUITypeSprite are plain strings.
    /// </summary>
    [Serializable]
    class JsonUIFoodContainer
    {
        public List<JsonUITypeSprite> JsonUIFoodTypeSprites = new List<JsonUITypeSprite>();
        public List<JsonUITypeSprite> JsonUIButcherTypeSprites = new List<JsonUITypeSprite>();
        public List<JsonUITypeSprite> JsonUIItemTypeSprites = new List<JsonUITypeSprite>();
    }

    [Serializable]
    class JsonUITypeSprite
    {
        public string Key;
        public string Sprite;
    }

    #region Weather

    /// <summary>
    /// Weather entries live in a nested class, so outside code names them as
    /// JsonWeathersContainer.JsonWeather.
    /// </summary>
    [Serializable]
    class JsonWeathersContainer
    {
        public List<JsonWeather> JsonWeathers = new List<JsonWeather>();

        [Serializable]
        public class JsonWeather
        {
            /// <summary>
            /// TimeSpan is a UnityEngine Vector2 field here, not a System.TimeSpan value.
            /// </summary>
            public Vector2 TimeSpan;
            public int ID;
            public string Title;
            public string Sprite;
            public string PrefabWeather;
            /// <summary>
            /// ColorPanel is a string, not a Color.
            /// </summary>
            public string ColorPanel;
        }
    }

    #endregion

    #region Effetcs

    [Serializable]
    partial class JsonEffectsContainer
    {
        /// <summary>
        /// Keeps one list per effect kind, each starting empty.
        /// </summary>
        public List<JsonEffectTMaterial> JsonEffectsTMaterial = new List<JsonEffectTMaterial>();
        public List<JsonEffectImpact> JsonEffectsImpact = new List<JsonEffectImpact>();
        public List<JsonEffectProjectileArrow> JsonEffectsProjectilesArrow = new List<JsonEffectProjectileArrow>();
        public List<JsonEffectProjectileBullet> JsonEffectsProjectilesBullet = new List<JsonEffectProjectileBullet>();
        public List<JsonEffectProjectileStay> JsonEffectsProjectilesStay = new List<JsonEffectProjectileStay>();
        public List<JsonEffectProjectileShell> JsonEffectsProjectilesShell = new List<JsonEffectProjectileShell>();
        public List<JsonEffectProjectileRocket> JsonEffectsProjectilesRocket = new List<JsonEffectProjectileRocket>();
        public List<JsonEffectProjectileArtilleryProjectile> JsonEffectsProjectilesArtilleryProjectile = new List<JsonEffectProjectileArtilleryProjectile>();
        public List<JsonEffectProjectileFlame> JsonEffectsProjectilesFlame = new List<JsonEffectProjectileFlame>();
        public List<JsonEffectProjectileFire> JsonEffectsProjectilesFire = new List<JsonEffectProjectileFire>();
        public List<JsonEffectProjectileTreeBurning> JsonEffectsProjectilesTreeBurning = new List<JsonEffectProjectileTreeBurning>();
        public List<JsonEffectProjectileVolcanoChunk> JsonEffectsProjectilesVolcanoChunk = new List<JsonEffectProjectileVolcanoChunk>();
        public List<JsonEffectExplosion> JsonEffectsExplosion = new List<JsonEffectExplosion>();
        public List<JsonEffectDefault> JsonEffectsDefault = new List<JsonEffectDefault>();

        [Serializable]
        public class JsonEffectTMaterial
        {
            public string Type;
        }

        [Serializable]
        public class JsonEffectImpact
        {
            /// <summary>
            /// TMaterialType and ImpactType are strings with nothing here checking them against the
            /// Type values of JsonEffectTMaterial.
            /// </summary>
            public string TMaterialType;
            public string ImpactType;
            public string Prefab;
            public bool IsBlockArrows;
            public bool IsStick;
            /// <summary>
            /// PSIAudioInfo is created up front, so it is not null on a new impact entry.
            /// </summary>
            public JsonPSI.JsonPSIAudioInfo PSIAudioInfo = new JsonPSI.JsonPSIAudioInfo();
        }

        /// <summary>
        /// Arrow entries name three prefabs (PrefabProjectile, PrefabStick and PrefabBlocked),
        /// whereas the projectile kinds below carry a single Prefab.
        /// </summary>
        [Serializable]
        public class JsonEffectProjectileArrow
        {
            public string Key;
            public string PrefabProjectile;
            public string PrefabStick;
            public string PrefabBlocked;
        }

        [Serializable]
        public class JsonEffectProjectileBullet
        {
            /// <summary>
            /// The bullet through tree-burning entries all share the Key plus Prefab shape but are
            /// distinct classes, so each list accepts only its own kind.
            /// </summary>
            public string Key;
            public string Prefab;
        }

        [Serializable]
        public class JsonEffectProjectileStay
        {
            public string Key;
            public string Prefab;
        }

        [Serializable]
        public class JsonEffectProjectileShell
        {
            public string Key;
            public string Prefab;
        }

        [Serializable]
        public class JsonEffectProjectileRocket
        {
            public string Key;
            public string Prefab;
        }

        [Serializable]
        public class JsonEffectProjectileArtilleryProjectile
        {
            public string Key;
            public string Prefab;
        }

        [Serializable]
        public class JsonEffectProjectileFlame
        {
            public string Key;
            public string Prefab;
        }

        [Serializable]
        public class JsonEffectProjectileFire
        {
            public string Key;
            public string Prefab;
        }

        [Serializable]
        public class JsonEffectProjectileTreeBurning
        {
            public string Key;
            public string Prefab;
        }
    }
    #endregion
}

#endregion
