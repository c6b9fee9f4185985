/*
 * Declares, inside the static ItemLoader, a tree of data classes marked [System.Serializable] that
 * hold settings for groups of AI NPCs: spawn counts, member limits, trading and dialog keys,
 * behavior, appearance, status triggers, equipment, schedules, supplies, attacks, quests and
 * clothes. Every field gets a default from an initializer or a parameterless constructor, so a new
 * object can be read before any values are loaded into it. Most sections come in pairs: a holder
 * with a single KeyInfo string, and a fuller class with its own KeyThis. Six static Convert
 * methods build runtime counterparts by copying fields, and most pass lists across by reference.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static partial class ItemLoader
{

    #region ITEMS
    #region AINPCs

    #region ENTITY GROUPS

    public partial class JsonAINpcGroupCreateInfo
    {
        /// <summary>
        /// Gives a new create-info its defaults: the tech key "start", two wait-time pairs, and a
        /// fresh instance of every sub-info object, so none of those references is null on a newly
        /// constructed object.
        /// </summary>
        public JsonAINpcGroupCreateInfo()
        {
            AITechKey = "start";
            WaitTimes = new Vector2(30f, 60f);
            // Built from integer literals that convert implicitly to float, giving (20, 35); like
            // WaitTimes at (30, 60), x is below y.
            WaitTimesCaptive = new Vector2(20, 35);
            AINpcGroupSpawnInfoKS = new JsonAINpcGroupSpawnInfoKS();
            AINpcGroupAnimalSpawnInfoKS = new JsonAINpcGroupAnimalSpawnInfoKS();
            AINpcGroupBehaviorInfoKS = new JsonAINpcGroupBehaviorInfoKS();
            AINpcGroupAppearanceInfoKS = new JsonAINpcGroupAppearanceInfoKS();
            // Status and SE-chance are full classes rather than key-only holders, so their default
            // trigger and chance lists come with them, both starting empty.
            AINpcGroupStatusInfo = new JsonAINpcGroupStatusInfo();
            AINpcGroupInteractionInfoKS = new JsonAINpcGroupInteractionInfoKS();
            AINpcCreateEquipInfoKS = new JsonAINpcCreateEquipInfoKS();
            AINpcCreateSEChanceInfo = new JsonAINpcCreateSEChanceInfo();
            AINpcCreateScheduleInfoKS = new JsonAINpcCreateScheduleInfoKS();
            AINpcCreateSupplyBagInfoKS = new JsonAINpcCreateSupplyBagInfoKS();
            // The field is named AINpcCreateAttackInfoKS, but its type is
            // JsonAINpcGroupAttackInfoKS; searching by either name finds only one side.
            AINpcCreateAttackInfoKS = new JsonAINpcGroupAttackInfoKS();
            AINpcCreateClothesInfoKS = new JsonAINpcCreateClothesInfoKS();
        }
    }

    #region GROUPS_SPAWEPOINTS

    
    /// <summary>
    /// Key-only holder for the spawn section; its KeyInfo starts as "default", the same text
    /// JsonAINpcGroupSpawnInfo gives its KeyThis.
    /// </summary>
    [System.Serializable]
    public class JsonAINpcGroupSpawnInfoKS
    {
        public JsonAINpcGroupSpawnInfoKS()
        {
            
        }
        public string KeyInfo = "default";
    }

    [System.Serializable]
    public class JsonAINpcGroupSpawnInfo
    {
        /// <summary>
        /// Seeds each TV_ list with exactly one entry (0 for AI player NPCs, 1 for members, 1 for
        /// traders), so index 0 can be read on a new object without a bounds check. The member
        /// range starts at x = 1, y = 4, and the trader default at 1.
        /// </summary>
        public JsonAINpcGroupSpawnInfo()
        {
            KeyThis = "default";
            MembersRangeDefault = new Vector2Int(1, 4);
            TradersRangeDefault = 1;
            TV_AIPlayerNpcCount = new List<int>();
            TV_MembersCount = new List<int>();
            TV_TradersCount = new List<int>();
            TV_AIPlayerNpcCount.Add(0);
            TV_MembersCount.Add(1);
            TV_TradersCount.Add(1);
            // Default and captive get separate instances, so editing one's lists leaves the
            // other's untouched.
            AINpcSingleCreateInfoDefault = new JsonAINpcSingleCreateInfo();
            AINpcSingleCreateInfoCaptive = new JsonAINpcSingleCreateInfo();
        }

        public string KeyThis;

        //MEMBERS
        public Vector2Int MembersRangeDefault;
        public int TradersRangeDefault;
        /// <summary>
        /// Both TV flags start false, since no initializer sets them.
        /// </summary>
        public bool IsUseTVForCount;
        public bool IsStackTVForCount;
        public List<int> TV_AIPlayerNpcCount;
        public List<int> TV_MembersCount;
        public List<int> TV_TradersCount;
        //MEMBER PROPERTIES
        public JsonAINpcSingleCreateInfo AINpcSingleCreateInfoDefault;
        public JsonAINpcSingleCreateInfo AINpcSingleCreateInfoCaptive;

    }

    [System.Serializable]
    public class JsonAINpcGroupAnimalSpawnInfoKS
    {
        public JsonAINpcGroupAnimalSpawnInfoKS()
        {

        }
        public string KeyInfo = "default";
    }

    [System.Serializable]
    public class JsonAINpcGroupAnimalSpawnInfo
    {
        public JsonAINpcGroupAnimalSpawnInfo()
        {
        }
        public string KeyThis = "default";
        /// <summary>
        /// Starts empty, so a new animal spawn info lists no entries until some are added.
        /// </summary>
        public List<JsonAINpcGroupAnimalSpawnInfoSingle> AINpcGroupAnimalSpawnInfoSingles = new List<JsonAINpcGroupAnimalSpawnInfoSingle>();
    }

    /// <summary>
    /// One weighted animal spawn entry. ProbabilityThis starts at 1 and every list starts empty.
    /// Nothing here keeps CreatureIDs, CreaturePRs, MinCount, MaxCount and ColorSets the same
    /// length, so code that walks them in step must check each count.
    /// </summary>
    [System.Serializable]
    public class JsonAINpcGroupAnimalSpawnInfoSingle
    {
        public float ProbabilityThis = 1f;
        public List<int> CreatureIDs = new List<int>();
        public List<float> CreaturePRs = new List<float>();
        //THE SPAWN COUNT

        public List<int> MinCount = new List<int>();
        public List<int> MaxCount = new List<int>();
        public List<JsonAIAnimalCreateColorSetInfo> ColorSets = new List<JsonAIAnimalCreateColorSetInfo>();
    }

    [System.Serializable]
    public class JsonAIAnimalCreateColorSetInfo
    {
        /// <summary>
        /// Starts false; each of the four lists starts empty.
        /// </summary>
        public bool IsUseColorSet;
        public List<string> CR = new List<string>();
        public List<string> CG = new List<string>();
        public List<string> CB = new List<string>();
        public List<float> PRs = new List<float>();
    }

    #endregion

    #region GROUPS_MEMBERS

    [System.Serializable]
    public class JsonAINpcSingleCreateInfo
    {
        /// <summary>
        /// Each of the four int lists starts with two equal entries: 40 and 40 skill points, 12 and
        /// 12 per skill, 4 and 4 talent, 2 and 2 prefer count. TraitsExcluded starts empty.
        /// </summary>
        public JsonAINpcSingleCreateInfo()
        {
            TraitsExcluded = new List<string>();
            MaxSkillPoints = new List<int>();
            MaxPerSkill = new List<int>();
            MaxTalent = new List<int>();
            PeferCount = new List<int>();

            MaxSkillPoints.Add(40);
            MaxSkillPoints.Add(40);

            MaxPerSkill.Add(12);
            MaxPerSkill.Add(12);

            MaxTalent.Add(4);
            MaxTalent.Add(4);

            PeferCount.Add(2);
            PeferCount.Add(2);
        }

        public List<string> TraitsExcluded;
        public List<int> MaxSkillPoints;
        public List<int> MaxPerSkill;
        public List<int> MaxTalent;
        public List<int> PeferCount;
    }

    [System.Serializable]
    public class JsonAINpcGroupInteractionInfoKS
    {
        public JsonAINpcGroupInteractionInfoKS()
        {

        }
        /// <summary>
        /// Defaults to the four-letter text "null", not a null reference, so a null check does not
        /// match it.
        /// </summary>
        public string KeyInfo = "null";
    }

    [System.Serializable]
    public class JsonAINpcGroupInteractionInfo
    {
        [System.Serializable]
        public class JsonAINpcGroupTraderInfo
        {
            /// <summary>
            /// SpawnProbability starts at 1 and TradeKey at the text "null"; the icon and
            /// dialog-key strings have no initializer and start as null references.
            /// </summary>
            public float SpawnProbability = 1f;
            public string TradeKey = "null";
            public bool IsForced;
            public string TradeIcon;
            public string InteractIcon;
            public bool IsKeepIconAfterEvent;
            public bool IsSearchMarketTable;
            public bool IsLockedByDemo;
            public List<int> FixedBarterOptions = new List<int>();
            public int BarterOptionsCount;
            public string AIDialogKeysMainPlayer;
            public string AIDialogKeysOtherPlayer;
        }

        /// <summary>
        /// Copies all twelve trader fields onto a new runtime object. FixedBarterOptions is passed
        /// as the same List instance, so items added to one afterwards show in the other; the
        /// strings are shared too, but strings cannot change. A null argument throws
        /// NullReferenceException when its first field is read.
        /// </summary>
        public static AINpcGroupInteractionInfo.AINpcGroupTraderInfo Convert(JsonAINpcGroupTraderInfo j)
        {
            AINpcGroupInteractionInfo.AINpcGroupTraderInfo n = new AINpcGroupInteractionInfo.AINpcGroupTraderInfo()
            {
                IsForced = j.IsForced,
                SpawnProbability = j.SpawnProbability,
                TradeKey = j.TradeKey,
                TradeIcon = j.TradeIcon,
                InteractIcon = j.InteractIcon,
                IsKeepIconAfterEvent = j.IsKeepIconAfterEvent,
                IsSearchMarketTable = j.IsSearchMarketTable,
                IsLockedByDemo = j.IsLockedByDemo,
                AIDialogKeysMainPlayer = j.AIDialogKeysMainPlayer,
                AIDialogKeysOtherPlayer = j.AIDialogKeysOtherPlayer,
                FixedBarterOptions = j.FixedBarterOptions,
                BarterOptionsCount = j.BarterOptionsCount
            };
            return n;
        }

        public JsonAINpcGroupInteractionInfo()
        {
            
        }
        /// <summary>
        /// The three dialog-key strings above the defaulted ones have no initializer and start
        /// null.
        /// </summary>
        public string AIDialogKeysMainPlayer;
        public string AIDialogKeysOtherPlayer;
        public string AIDialogKeyDefault;
        public string KeyThis = "default";
        /// <summary>
        /// The captive dialog key and both captive icons carry text defaults, unlike the main and
        /// other-player keys just above.
        /// </summary>
        public string AIDialogKeyCaptive = "aidialog_default_silent";
        public string TradeIconCaptive = "default";
        public string InteractIconCaptive = "default";
        /// <summary>
        /// Trader entries start empty; each holds its own probability, so a group can list several
        /// traders.
        /// </summary>
        public List<JsonAINpcGroupTraderInfo> AINpcGroupTraderInfos = new List<JsonAINpcGroupTraderInfo>();
        /// <summary>
        /// Built on construction, but its KeyInfo has no initializer, so the quest key starts null.
        /// </summary>
        public JsonAINpcGroupQuestCreateInfoKS AINpcGroupQuestCreateInfoKS = new JsonAINpcGroupQuestCreateInfoKS();
    }

    [System.Serializable]
    public class JsonAINpcGroupBehaviorInfoKS
    {
        public JsonAINpcGroupBehaviorInfoKS()
        {

        }
        public string KeyInfo = "default";
    }

    [System.Serializable]
    public class JsonAINpcGroupBehaviorInfo
    {
        public JsonAINpcGroupBehaviorInfo()
        {
            // Both search radii start at 50, the five lists start empty, and both bool flags above
            // stay false.
            KeyThis = "default";
            SearchRadiusInField = 50f;
            SearchRadiusGuestBed = 50f;
            SMIDsSleptOnGround = new List<int>();
            SMIDsSleptInCheapBed = new List<int>();
            SMIDsSleptInNormalBed = new List<int>();
            SMIDsCaptiveTemporary = new List<int>();
            TraitTypesMoodExcluded = new List<string>();
        }

        public string KeyThis;
        public bool IsSleepingInField;
        public bool IsSearchGuestBed;
        public float SearchRadiusInField;
        public float SearchRadiusGuestBed;
        public List<int> SMIDsSleptOnGround;
        public List<int> SMIDsSleptInCheapBed;
        public List<int> SMIDsSleptInNormalBed;
        public List<int> SMIDsCaptiveTemporary;
        public List<string> TraitTypesMoodExcluded;
    }

    [System.Serializable]
    public class JsonAINpcGroupAppearanceInfoKS
    {
        public JsonAINpcGroupAppearanceInfoKS()
        {

        }
        public string KeyInfo = "default";
    }

    [System.Serializable]
    public class JsonAINpcGroupAppearanceInfo
    {
        public JsonAINpcGroupAppearanceInfo()
        {
        }
        public string KeyThis = "default";
        /// <summary>
        /// Starts empty; entries are JsonAINpcGroupAppearanceInfoSingle, each with its own
        /// probability.
        /// </summary>
        public List<JsonAINpcGroupAppearanceInfoSingle> AINpcGroupAppearanceInfoSingle = new List<JsonAINpcGroupAppearanceInfoSingle>();
    }

    [System.Serializable]
    public class JsonAINpcGroupAppearanceInfoSingle
    {
        public JsonAINpcGroupAppearanceInfoSingle()
        {
            // Probability starts at 1 and each hair list is seeded with index 0, so index 0 is
            // always present on a new entry; AppearanceIndex stays 0.
            Probability = 1f;
            HairColorIndices = new List<int>();
            HairStyleIndices = new List<int>();
            HairColorIndices.Add(0);
            HairStyleIndices.Add(0);
        }

        public int AppearanceIndex;
        public float Probability;
        public List<int> HairColorIndices;
        public List<int> HairStyleIndices;
    }

    [System.Serializable]
    public class JsonAINpcGroupStatusInfo
    {
        [System.Serializable]
        public class JsonAINpcGroupStatusTriggerInfo
        {
            /// <summary>
            /// Every field is left at its type default: 0 for the numbers, null for Action.
            /// </summary>
            public float Probability;
            public string Action;
            public float TimeAction;
            public float ValueAction;
            public int IDAction;
        }

        [System.Serializable]
        public class JsonAINpcGroupStatusTriggerOption
        {
            /// <summary>
            /// TriggerWhenUnder starts at -1 rather than 0, ProbabilityTrigger at 1 and TimeTrigger
            /// at 10; both bool flags start false.
            /// </summary>
            public string TriggerType;
            public bool IsTriggeredByImprisonedMemeber;
            public float TriggerWhenUnder = -1f;
            public float ProbabilityTrigger = 1f;
            public float TimeTrigger = 10f;
            public List<JsonAINpcGroupStatusTriggerInfo> AINpcGroupStatusTriggerInfos = new List<JsonAINpcGroupStatusTriggerInfo>();
            public bool IsTriggerOnAIPlayerKill;
        }

        /// <summary>
        /// Copies the six scalar option fields, then builds a new runtime trigger object for each
        /// nested entry and appends it, so the runtime list has the same count and order as the
        /// source. Unlike most Convert methods, this list is rebuilt rather than shared; an empty
        /// source gives an empty result. The target list is appended to, not assigned, so it must
        /// already exist on the new object.
        /// </summary>
        public static AINpcGroupStatusInfo.AINpcGroupStatusTriggerOption Convert(JsonAINpcGroupStatusTriggerOption j)
        {
            AINpcGroupStatusInfo.AINpcGroupStatusTriggerOption n = new AINpcGroupStatusInfo.AINpcGroupStatusTriggerOption()
            {
                TriggerType = j.TriggerType,
                IsTriggeredByImprisonedMemeber = j.IsTriggeredByImprisonedMemeber,
                TriggerWhenUnder = j.TriggerWhenUnder,
                ProbabilityTrigger = j.ProbabilityTrigger,
                IsTriggerOnAIPlayerKill = j.IsTriggerOnAIPlayerKill,
                TimeTrigger = j.TimeTrigger
            };
            foreach(JsonAINpcGroupStatusTriggerInfo trigger in j.AINpcGroupStatusTriggerInfos)
            {
                // The loop variable's static type is JsonAINpcGroupStatusTriggerInfo, so overload
                // resolution picks the Convert below, not this method again.
                n.AINpcGroupStatusTriggerInfos.Add(Convert(trigger));
            }
            return n;
        }

        /// <summary>
        /// Copies five scalar fields; there are no lists, so nothing is shared with the source.
        /// </summary>
        public static AINpcGroupStatusInfo.AINpcGroupStatusTriggerInfo Convert(JsonAINpcGroupStatusTriggerInfo j)
        {
            AINpcGroupStatusInfo.AINpcGroupStatusTriggerInfo n = new AINpcGroupStatusInfo.AINpcGroupStatusTriggerInfo()
            {
                Probability = j.Probability,
                Action = j.Action,
                TimeAction = j.TimeAction,
                ValueAction = j.ValueAction,
                IDAction = j.IDAction
            };
            return n;
        }

        /// <summary>
        /// IsTurnToEventActive starts false, TurnToAction holds the text "null", and
        /// TurnToAIEventItemID starts at -1 rather than the int default 0.
        /// </summary>
        public bool IsTurnToEventActive;
        public float TurnToTime;
        public bool IsTurnToActivatedOnTradeAccept;
        public string TurnToAction = "null";
        public int TurnToAIEventItemID = -1;
        /// <summary>
        /// Starts empty; each option carries its own nested trigger-info list.
        /// </summary>
        public List<JsonAINpcGroupStatusTriggerOption> AINpcGroupStatusTriggerOptions = new List<JsonAINpcGroupStatusTriggerOption>();
        public bool IsTriggerHospitableFREnabled;
    }
    #endregion

    #region GROUPS_GENERAL


    [System.Serializable]
    public class JsonAINpcCreateEquipInfoKS
    {
        public JsonAINpcCreateEquipInfoKS()
        {

        }
        /// <summary>
        /// Key-only holder; KeyInfo starts as "default", the same text JsonAINpcCreateEquipInfo
        /// gives its KeyThis.
        /// </summary>
        public string KeyInfo = "default";
    }
    
    [System.Serializable]
    public partial class JsonAINpcCreateEquipInfo
    {
        public Vector2 MeleeToRangeProbability;
        public Vector2 MeleeHasShieldProbability;
        public Vector2 BodyArmorProbability;
        public JsonAINpcCreateEquipInfo()
        {
            KeyThis = "default";
            // Melee-to-range and shield pairs start at (0, 1), while body armor starts at (0, 0),
            // so both of its components are zero on a new object.
            MeleeToRangeProbability = new Vector2(0f, 1f);
            MeleeHasShieldProbability = new Vector2(0f, 1f);
            BodyArmorProbability = new Vector2(0f, 0f);
            AIEquipChances = new List<JsonAINpcCreateEquipChance>();
        }
        public string KeyThis;

        /// <summary>
        /// Starts at 0, since the constructor never sets it.
        /// </summary>
        public int BodyArmorType;


        public List<JsonAINpcCreateEquipChance> AIEquipChances;
    }

    [System.Serializable]
    public class JsonAINpcCreateEquipChance
    {
        public string AIEquipmentType;
        public int AIEquipmentValue;
        /// <summary>
        /// MaxUnits and ItemAmmo start at -1, not the int default 0; AIEquipmentValue stays 0 and
        /// AIEquipmentType null.
        /// </summary>
        public int MaxUnits = -1;
        public int ItemAmmo = -1;
    }

    [System.Serializable]
    public class JsonAINpcCreateSEChanceInfo
    {
        public JsonAINpcCreateSEChanceInfo()
        {
            // Field initializers run before the constructor body, so the list made by the
            // initializer on the last field is replaced here at once; a new object ends up holding
            // this empty list.
            AINpcCreateSEChances = new List<JsonAINpcCreateSEChance>();
        }

        [System.Serializable]
        public class JsonAINpcCreateSEChance
        {
            public float Value;
            /// <summary>
            /// Probability starts at 1 and SEID at -1; Value stays 0.
            /// </summary>
            public float Probability = 1f;
            public int SEID = -1;
        }

        /// <summary>
        /// Copies the three scalar fields onto a new runtime chance; no references are shared.
        /// </summary>
        public static AINpcCreateSEChanceInfo.AINpcCreateSEChance Convert(JsonAINpcCreateSEChance j)
        {
            AINpcCreateSEChanceInfo.AINpcCreateSEChance n = new AINpcCreateSEChanceInfo.AINpcCreateSEChance()
            {
                Probability = j.Probability,
                SEID = j.SEID,
                Value = j.Value
            };
            return n;
        }

        public List<JsonAINpcCreateSEChance> AINpcCreateSEChances = new List<JsonAINpcCreateSEChance>();
    }

    #endregion

    #region GROUPS_SCHEDULES

    [System.Serializable]
    public class JsonAINpcCreateScheduleInfoKS
    {
        public JsonAINpcCreateScheduleInfoKS()
        {

        }
        /// <summary>
        /// Unlike the other key-only holders, which start with "default" or "null", this one starts
        /// with "-".
        /// </summary>
        public string KeyInfo = "-";
    }
    
    [System.Serializable]
    public class JsonAINpcCreateScheduleInfo
    {
        public JsonAINpcCreateScheduleInfo()
        {
        }
        public string KeyThis = "default";
        /// <summary>
        /// Both schedules are byte lists, so each entry is limited to 0 through 255, and both start
        /// empty.
        /// </summary>
        public List<byte> Schedules = new List<byte>();
        public List<byte> SchedulesNW = new List<byte>();

    }
    #endregion

    #region SUPPLYBAG

    [System.Serializable]
    public class JsonAINpcCreateSupplyBagInfoKS
    {
        public JsonAINpcCreateSupplyBagInfoKS()
        {

        }
        public string KeyInfo = "default";
    }


    [System.Serializable]
    public class JsonAINpcCreateSupplyBagInfo
    {
        public JsonAINpcCreateSupplyBagInfo()
        {

        }
        public string KeyThis = "default";
        /// <summary>
        /// Each of food, drink and animal feed has a consume value and time (1400 and 10, 1400 and
        /// 20, 2600 and 15). All three Units counts start at 0, and ItemSEIDDrink starts at -1.
        /// </summary>
        public float ConsumeValueFood = 1400f;
        public float ConsumeTimeFood = 10f;
        public int UnitsFood;
        public float ConsumeValueDrink = 1400f;
        public float ConsumeTimeDrink = 20f;
        public int UnitsDrink;
        public int ItemSEIDDrink = -1;
        public float ConsumeValueAnimalFeed = 2600f;
        public float ConsumeTimeAnimalFeed = 15f;
        public int UnitsAnimalFeed;
    }

    #endregion

    #region GROUPS_ATTACK

    [System.Serializable]
    public class JsonAINpcGroupAttackInfoKS
    {
        public JsonAINpcGroupAttackInfoKS()
        {

        }
        public string KeyInfo = "default";
    }

    [System.Serializable]
    public partial class JsonAINpcGroupAttackInfo
    {
        public Vector2 PrepareColonistWaitTime;
        public JsonAINpcGroupAttackInfo()
        {
            // Only the two Default strategy probabilities are set to 1.
            // PrepareStrategyProbabilitySiege and the destruction, revenge and bounty-hunter
            // attack probabilities have no assignment and stay 0. Both item IDs start at -1, the
            // revenge time at 60 and PrepareColonistWaitTime at (10, 20).
            KeyThis = "default";
            MinEquipmentPoints = 75;
            EquipmentPointMultiplier = 1f;
            PrepareTimeDefault = 15f;
            PrepareTimeSiege = 15f;
            PrepareColonistWaitTime = new Vector2(10f, 20f);
            PrepareStrategyProbabilityDefault = 1f;
            AttackStrategyProbabilityDefault = 1f;
            ItemsBuildComponentStrategySiege = new List<int>();
            ItemAIEventAttack = -1;
            ItemAIEventRevengeTime = 60f;
            ItemAIEventRevenge = -1;
        }
        public string KeyThis;
        public int MinEquipmentPoints;
        public float EquipmentPointMultiplier;

        public float PrepareTimeDefault;
        public float PrepareTimeSiege;

        public float PrepareStrategyProbabilityDefault;
        public float PrepareStrategyProbabilitySiege;

        public float AttackStrategyProbabilityDefault;
        public float AttackStrategyProbabilityDestruction;
        public float AttackStrategyProbabilityRevenge;
        public float AttackStrategyProbabilityBountyHunters;

        public List<int> ItemsBuildComponentStrategySiege;
        public int ItemAIEventAttack;
        public float ItemAIEventRevengeTime;
        public int ItemAIEventRevenge;
    }
    #endregion

    #endregion

    #region AIDIALOGS

    [System.Serializable]
    public class JsonAIDialogMainContainer
    {
        public JsonAIDialogMainContainer()
        {
            // Starts with an empty list of dialog containers.
            AIDialogContainers = new List<JsonAIDialogContainer>();
        }

        public List<JsonAIDialogContainer> AIDialogContainers;
    }

    [System.Serializable]
    public class JsonAIDialogContainer
    {
        public JsonAIDialogContainer()
        {
            // All four lists start empty; KeyThis and KeyStartField are left null.
            AIDialogFields = new List<JsonAIDialogField>();
            AIDialogAnswers = new List<JsonAIDialogAnswer>();
            AIDialogActions = new List<JsonAIDialogAction>();
            AIDialogConditions = new List<JsonAIDialogCondition>();
        }
        public string KeyThis;
        public string KeyStartField;
        public List<JsonAIDialogField> AIDialogFields;

        public List<JsonAIDialogAnswer> AIDialogAnswers;
        public List<JsonAIDialogAction> AIDialogActions;
        public List<JsonAIDialogCondition> AIDialogConditions;
    }

    [System.Serializable]
    public class JsonAIDialogField
    {
        public JsonAIDialogField()
        {
            // Answers here are held as strings, not JsonAIDialogAnswer objects like the list on
            // the container.
            AIDialogAnswers = new List<string>();
        }
        public string KeyThis;
        public bool IsTriggerTutorialCharismBarter;
        public bool IsTriggerTutorialCharismBarterRandom;
        /// <summary>
        /// Each field gets its own text instance, so fields never share text lists.
        /// </summary>
        public JsonAIDialogText AIDialogText = new JsonAIDialogText();
        public string ActionType;
        public int ActionValue;
        public string ActionString;
        public List<string> AIDialogAnswers;
    }

    [System.Serializable]
    public class JsonAIDialogAnswer
    {
        public JsonAIDialogAnswer()
        {
            // Conditions and actions are held as string lists, unlike the object lists of the same
            // names on the container.
            AIDialogConditions = new List<string>();
            AIDialogActions = new List<string>();
        }
        public string KeyThis;
        public JsonAIDialogText AIDialogText = new JsonAIDialogText();
        public string ColorType;
        public List<string> AIDialogConditions;
        public List<string> AIDialogActions;
    }

    [System.Serializable]
    public class JsonAIDialogCondition
    {
        public JsonAIDialogCondition()
        {

        }
        public string KeyThis;
        public string ConditionType;
        /// <summary>
        /// BValue starts false; KeyThis and ConditionType start null.
        /// </summary>
        public bool BValue;
    }

    [System.Serializable]
    public class JsonAIDialogAction
    {
        public JsonAIDialogAction()
        {

        }
        public string KeyThis;
        public string KeyField;
        public string ActionType;
        /// <summary>
        /// ActionValue starts at -1 rather than 0, and every bool flag below starts false.
        /// </summary>
        public int ActionValue = -1;
        public bool IsCloseMenu;
        public bool IsOpenSkillMenuTarget;
        public bool IsOpenTradeMenu;
        public bool IsOpenQuestMenu;
        public bool IsWFSA;
    }

    [System.Serializable]
    public class JsonAIDialogText
    {
        public JsonAIDialogText()
        {

        }

        /// <summary>
        /// Builds a runtime text. ActionValues, KeysText, KeysTextRem and KeysTextRemName pass as
        /// the same List instances, so later edits show on both sides. TRTs is rebuilt: each key is
        /// passed, in order, to AIDialogManager.GetTRTOfKey and the result appended, so keys ["a",
        /// "b"] give two runtime entries, looked up and stored in that order. The target list is
        /// appended to and must exist on the new object.
        /// </summary>
        public static AIDialogText Convert(JsonAIDialogText j)
        {
            AIDialogText n = new AIDialogText()
            {
                ActionValues = j.ActionValues,
                KeysText = j.KeysText,
                KeysTextRem = j.KeysTextRem,
                KeysTextRemName = j.KeysTextRemName
            };
            foreach (string s in j.TRTs)
            {
                n.TRTs.Add(AIDialogManager.GetTRTOfKey(s));
            }
            return n;
        }

        /// <summary>
        /// Holds key strings; only the converted form holds whatever GetTRTOfKey returns for each
        /// of them.
        /// </summary>
        public List<string> TRTs = new List<string>();
        public List<int> ActionValues = new List<int>();
        public List<string> KeysText = new List<string>();
        public List<string> KeysTextRem = new List<string>();
        public List<string> KeysTextRemName = new List<string>();
    }

    #endregion

    #region AINPCQUEST

    [System.Serializable]
    public class JsonAINpcGroupQuestCreateInfoKS
    {
        /// <summary>
        /// Has no initializer, so KeyInfo is null on a new object, unlike the other key-only
        /// holders.
        /// </summary>
        public string KeyInfo;
    }

    [System.Serializable]
    public class JsonAINpcGroupQuestCreateInfoContainerFinal
    {
        /// <summary>
        /// Starts empty; each container carries its own KeyThis and list of create infos.
        /// </summary>
        public List<JsonAINpcGroupQuestCreateInfoContainer> AINpcGroupQuestCreateInfoContainers = new List<JsonAINpcGroupQuestCreateInfoContainer>();
    }

    [System.Serializable]
    public class JsonAINpcGroupQuestCreateInfoContainer
    {
        public string KeyThis;
        public List<JsonAINpcGroupQuestCreateInfo> AINpcGroupQuestCreateInfos = new List<JsonAINpcGroupQuestCreateInfo>();
    }

    [System.Serializable]
    public class JsonAINpcGroupQuestCreateInfo
    {
        public string AITechKey;

        /// <summary>
        /// QuestAcceptTime starts at 1440 and MaxQuests at 1; AITechKey is left null.
        /// </summary>
        public float QuestAcceptTime = 1440f;
        public int MaxQuests = 1;

        public List<JsonAINpcGroupQuestCreateInfoSingle> AINpcGroupQuestCreateInfosSingle = new List<JsonAINpcGroupQuestCreateInfoSingle>();
    }

    [System.Serializable]
    public class JsonAINpcGroupQuestCreateInfoSingle
    {
        public string KeyQuest;
        /// <summary>
        /// Probability starts at 1, and each entry gets its own override values.
        /// </summary>
        public float Probability = 1f;
        public JsonAINpcGroupQuestOverrideValues AINpcGroupQuestOverrideValues = new JsonAINpcGroupQuestOverrideValues();
    }

    [System.Serializable]
    public class JsonAINpcGroupQuestOverrideValues
    {
        /// <summary>
        /// The two scalars start at -1, as do the nest equipment points and health below. The
        /// currency arrays start as zero-length arrays, not null, and every list starts empty.
        /// </summary>
        public int Difficulty = -1;
        public float Time = -1f;
        public int[] CurrencyCount = new int[0];
        public int[] CurrencyCountOptional = new int[0];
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

    [System.Serializable]
    public class JsonAIQuestInfoContainer
    {
        /// <summary>
        /// Starts empty; each quest info holds title and hint keys, a difficulty, and quest and
        /// reward types.
        /// </summary>
        public List<JsonAIQuestInfo> AIQuestInfos = new List<JsonAIQuestInfo>();
    }

    [System.Serializable]
    public partial class JsonAIQuestInfo
    {
        public string TitleKey;
        public string HintKey;
        public int Difficulty;
        public string QuestType;
        public string RewardType;
    }


    #endregion AINPCQUEST

    #region AINPCCLOTHES

    [System.Serializable]
    public class JsonAINpcCreateClothesInfoKS
    {
        public JsonAINpcCreateClothesInfoKS()
        {

        }
        public string KeyInfo = "default";
    }

    [System.Serializable]
    public class JsonAINpcCreateClothesInfo
    {
        public string KeyThis = "default";
        /// <summary>
        /// Starts empty; each slot entry carries its own probability P.
        /// </summary>
        public List<JsonAINpcCreateClothesInfoSlot> AINpcCreateClothesInfoSlots = new List<JsonAINpcCreateClothesInfoSlot>();
    }

    [System.Serializable]
    public class JsonAINpcCreateClothesInfoSlot
    {
        [System.Serializable]
        public class JsonAINpcCreateClothesSlot
        {
            /// <summary>
            /// All eight lists start empty and separate, so no two slots share a list on a new
            /// object.
            /// </summary>
            public List<int> IDs = new List<int>();
            public List<string> C0 = new List<string>();
            public List<string> C1 = new List<string>();
            public List<string> C2 = new List<string>();
            public List<float> IDsP = new List<float>();
            public List<float> C0P = new List<float>();
            public List<float> C1P = new List<float>();
            public List<float> C2P = new List<float>();
        }

        /// <summary>
        /// Assigns all eight lists by reference to the new runtime slot, so the source and the
        /// result share them; a null argument throws when its first field is read.
        /// </summary>
        public static AINpcCreateClothesInfoSlot.AINpcCreateClothesSlot Convert(JsonAINpcCreateClothesSlot j)
        {
            AINpcCreateClothesInfoSlot.AINpcCreateClothesSlot n = new AINpcCreateClothesInfoSlot.AINpcCreateClothesSlot()
            {
                IDs = j.IDs,
                C0 = j.C0,
                C1 = j.C1,
                C2 = j.C2,

                IDsP = j.IDsP,
                C0P = j.C0P,
                C1P = j.C1P,
                C2P = j.C2P
            };
            return n;
        }

        /// <summary>
        /// P and BeltOn both start at 1, and each of the five slot fields gets its own fresh
        /// instance.
        /// </summary>
        public float P = 1f;
        public JsonAINpcCreateClothesSlot CSH = new JsonAINpcCreateClothesSlot();
        public JsonAINpcCreateClothesSlot CSS = new JsonAINpcCreateClothesSlot();
        public JsonAINpcCreateClothesSlot CS0 = new JsonAINpcCreateClothesSlot();
        public JsonAINpcCreateClothesSlot CS1 = new JsonAINpcCreateClothesSlot();
        public float BeltOn = 1f;
        public JsonAINpcCreateClothesSlot CSSTraitShortSighted = new JsonAINpcCreateClothesSlot();
    }

    #endregion AINPCCLOTHES

    #endregion AINPCs

    #endregion ITEMS
}
