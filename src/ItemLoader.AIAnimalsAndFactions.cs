/*
 * Declares plain serializable data classes, nested in the static ItemLoader class, whose public
 * fields and defaults hold settings for AI herds, nests, attack, defend, quest and carrion groups,
 * factions and NPC groups. Data is nested: each main container holds keyed containers (KeyThis),
 * each keyed container holds a list of spawn or create infos, and those hold slot lists and event
 * sub-objects. None of the types has logic beyond setting defaults in constructors or field
 * initializers. A freshly constructed instance therefore already has its lists, sub-objects and
 * default values in place. Unity serialization maps data to public fields by name, so renaming a
 * field changes which key it reads.
 */
using System;
using UnityEngine;

public static partial class ItemLoader
{
    /// <summary>
    /// Root of the herd data, with one list per herd kind. Each list's element type derives from
    /// JsonAIHerdSpawnInfoContainer, so all three kinds share those fields and each adds its own
    /// spawn-info list.
    /// </summary>
    [Serializable]
    public class JsonAIHerdCreateInfoMainContainer
    {
        public JsonAIHerdCreateInfoMainContainer()
        {
        }

        /// <summary>
        /// All three lists start empty rather than null, so code walking a newly constructed
        /// container can iterate them without null checks.
        /// </summary>
        public System.Collections.Generic.List<JsonAIHerdSpawnInfoContainerPredator> AIHerdSpawnInfoContainersPredator = new System.Collections.Generic.List<JsonAIHerdSpawnInfoContainerPredator>();

        public System.Collections.Generic.List<JsonAIHerdSpawnInfoContainerDefault> AIHerdSpawnInfoContainersDefault = new System.Collections.Generic.List<JsonAIHerdSpawnInfoContainerDefault>();

        public System.Collections.Generic.List<JsonAIHerdSpawnInfoContainerNest> AIHerdSpawnInfoContainersNest = new System.Collections.Generic.List<JsonAIHerdSpawnInfoContainerNest>();
    }

    [Serializable]
    public partial class JsonAIHerdSpawnInfoContainer
    {
        /// <summary>
        /// Shared base of the predator, default and nest herd containers. This pair is set
        /// explicitly to (0,0) in the constructor, which is the same value an unassigned Vector2
        /// field holds.
        /// </summary>
        public Vector2 StartBCMProductionsFactor;
        public JsonAIHerdSpawnInfoContainer()
        {
            // TimeCheckSpecialJob has no initializer, so this constructor is the only place its
            // default of 15 comes from. IsLockedByDemo, KeyThis, SpawnValue and ItemCreatureID get
            // no default and start as false, null or 0.
            this.TimeCheckSpecialJob = 15f;
            this.StartBCMProductionsFactor = default(Vector2);
        }

        public bool IsLockedByDemo;

        public string KeyThis;

        public float SpawnValue;

        public int ItemCreatureID;

        /// <summary>
        /// Each container creates its own JsonAIEvolveInfo, so changing one container's evolve
        /// timings never changes another's.
        /// </summary>
        public JsonAIEvolveInfo AIEvolveInfo = new JsonAIEvolveInfo();

        public float TimeCheckSpecialJob;

        public bool IsAnimalAttackPlantsEventMemeber;
    }

    [Serializable]
    public partial class JsonAIHerdSpawnInfo
    {
        /// <summary>
        /// Base of the predator, default and nest spawn infos. Every default Vector2 pair in it has
        /// x no greater than y, so the pairs read as lower and upper bounds. RespawnTime defaults
        /// to equal bounds of 10000 and 10000.
        /// </summary>
        public Vector2 RespawnTime;
        public Vector2 WaitTimeJobAttack;
        public Vector2 WaitTimeJobDefend;
        public Vector2 WaitTimeJobJump;
        public Vector2 WaitTimeJobJumpDefend;
        public Vector2 WaitTimeJobJumpAttack;
        /// <summary>
        /// Derived constructors run after this one, and none of the shown subclasses reassigns a
        /// field set here. These defaults therefore hold unchanged for all three spawn-info
        /// subtypes.
        /// </summary>
        public JsonAIHerdSpawnInfo()
        {
            // AITechKey defaults to "start" here and in each animal create info below.
            // JsonAINpcGroupCreateInfo is the one type with an AITechKey but no such default.
            this.AITechKey = "start";
            this.RespawnTime = new Vector2(10000f, 10000f);
            // The alpha, beta and predator ranges are integer pairs, unlike the float timing
            // pairs, and each default keeps x below y, for example alpha 10 to 20.
            this.RangeAlpha = new Vector2Int(10, 20);
            this.RangeBetas = new Vector2Int(2, 5);
            this.RangePredators = new Vector2Int(4, 6);
            this.WaitTimeJobAttack = new Vector2(30f, 40f);
            this.WaitTimeJobDefend = new Vector2(10f, 20f);
            this.WaitTimeJobJump = new Vector2(120f, 240f);
            this.WaitTimeJobJumpDefend = new Vector2(20f, 40f);
            this.WaitTimeJobJumpAttack = new Vector2(20f, 40f);
        }

        public string AITechKey;

        public Vector2Int RangeAlpha;

        public Vector2Int RangeBetas;

        public Vector2Int RangePredators;

        /// <summary>
        /// The field initializer gives every spawn info its own attack-event object carrying the
        /// JsonAIAnimalHerdAttackEventInfo defaults.
        /// </summary>
        public JsonAIAnimalHerdAttackEventInfo AIAnimalHerdAttackEventInfo = new JsonAIAnimalHerdAttackEventInfo();
    }

    /// <summary>
    /// Adds only a list of predator spawn infos. Each of the three container subclasses pairs the
    /// shared base fields with a list of exactly one spawn-info subtype.
    /// </summary>
    [Serializable]
    public class JsonAIHerdSpawnInfoContainerPredator : JsonAIHerdSpawnInfoContainer
    {
        public System.Collections.Generic.List<JsonAIHerdSpawnInfoPredator> AIHerdSpawnInfoPredators = new System.Collections.Generic.List<JsonAIHerdSpawnInfoPredator>();
    }

    [Serializable]
    public partial class JsonAIHerdSpawnInfoPredator : JsonAIHerdSpawnInfo
    {
        /// <summary>
        /// Timing pairs found only on predators. Their constructor defaults (PredatorAttackTime
        /// 7200 to 10080, retry 480 to 720, in-mode 1440 to 2880) are far larger than the base job
        /// wait times.
        /// </summary>
        public Vector2 PredatorInModeTime;
        public Vector2 PredatorAttackTime;
        public Vector2 PredatorAttackRetryTime;
        public JsonAIHerdSpawnInfoPredator()
        {
            // SpawnRangeStart is set in this constructor but by a field initializer in
            // JsonAIHerdSpawnInfoDefault, and both give (4,6). The nest spawn info declares no
            // such field.
            this.SpawnRangeStart = new Vector2Int(4, 6);
            this.PredatorAttackTime = new Vector2(7200f, 10080f);
            this.PredatorAttackRetryTime = new Vector2(480f, 720f);
            this.PredatorInModeTime = new Vector2(1440f, 2880f);
        }

        public Vector2Int SpawnRangeStart;

        /// <summary>
        /// MaxUnits is declared separately in each spawn-info subclass rather than in
        /// JsonAIHerdSpawnInfo, so it can only be reached through the concrete type. It has no
        /// default and starts at 0.
        /// </summary>
        public int MaxUnits;
    }

    [Serializable]
    public class JsonAIHerdSpawnInfoContainerDefault : JsonAIHerdSpawnInfoContainer
    {
        public System.Collections.Generic.List<JsonAIHerdSpawnInfoDefault> AIHerdSpawnInfoDefaults = new System.Collections.Generic.List<JsonAIHerdSpawnInfoDefault>();
    }

    /// <summary>
    /// Adds only MaxUnits and SpawnRangeStart to the base. Its empty constructor still lets the
    /// base constructor supply every shared default.
    /// </summary>
    [Serializable]
    public class JsonAIHerdSpawnInfoDefault : JsonAIHerdSpawnInfo
    {
        public JsonAIHerdSpawnInfoDefault()
        {
        }

        public int MaxUnits;

        public Vector2Int SpawnRangeStart = new Vector2Int(4, 6);
    }

    /// <summary>
    /// Container for nest herds, holding a list of JsonAIHerdSpawnInfoNest entries alongside the
    /// shared container fields.
    /// </summary>
    [Serializable]
    public class JsonAIHerdSpawnInfoContainerNest : JsonAIHerdSpawnInfoContainer
    {
        public System.Collections.Generic.List<JsonAIHerdSpawnInfoNest> AIHerdSpawnInfoNests = new System.Collections.Generic.List<JsonAIHerdSpawnInfoNest>();
    }

    [Serializable]
    public partial class JsonAIHerdSpawnInfoNest : JsonAIHerdSpawnInfo
    {
        /// <summary>
        /// StartSpawnFactor defaults to (0.7, 0.9), the same default used by the attack, defend and
        /// nest create infos.
        /// </summary>
        public Vector2 StartSpawnFactor;
        public JsonAIHerdSpawnInfoNest()
        {
            this.StartSpawnFactor = new Vector2(0.7f, 0.9f);
            // The defense-event and unit-slot fields have no initializer, so this constructor is
            // what keeps them non-null on a new instance.
            this.AIAnimalNestDefenseEventInfo = new JsonAIAnimalNestDefenseEventInfo();
            this.AIAnimalNestUnitSlots = new System.Collections.Generic.List<JsonAIAnimalNestUnitSlot>();
        }

        /// <summary>
        /// ItemNestID, NextMaxHealth, Level and MaxUnits get no default and start at 0.
        /// </summary>
        public int ItemNestID;

        public float NextMaxHealth;

        public int Level;

        public int MaxUnits;

        public JsonAIAnimalNestDefenseEventInfo AIAnimalNestDefenseEventInfo;

        public System.Collections.Generic.List<JsonAIAnimalNestUnitSlot> AIAnimalNestUnitSlots;
    }

    /// <summary>
    /// Holds a single timing value, 60 by default. JsonAIAnimalAttackCreateInfo creates one per
    /// entry.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalLeaveMapInfo
    {
        public float MaxTimeAfterLastAction = 60f;
    }

    /// <summary>
    /// Besides herd spawn infos, this type is also used for the carrion attack event inside
    /// JsonAIAnimalAttackCreateInfo. Changing its defaults therefore affects both kinds of entry.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalHerdAttackEventInfo
    {
        public float TimeQuitEventAttackDirect = 30f;

        public float TimeQuitEventAttackPlants = 30f;

        /// <summary>
        /// An integer floor of 50 sits beside a fractional factor of 0.45, and nothing in this
        /// class checks one against the other.
        /// </summary>
        public int MinPlantsToDestroy = 50;

        public float PlantsToDestroyFactor = 0.45f;
    }

    [Serializable]
    public partial class JsonAIEvolveInfo
    {
        /// <summary>
        /// All three pairs are set in the constructor rather than by initializers. Every herd
        /// container creates one of these, so the values here are the evolve defaults for all herd
        /// kinds.
        /// </summary>
        public Vector2 TimeEvolveNext;
        public Vector2 TimeEvolveCheck;
        public Vector2 TimeEvolveAfterAttack;
        public JsonAIEvolveInfo()
        {
            this.TimeEvolveNext = new Vector2(10f, 60f);
            this.TimeEvolveCheck = new Vector2(5f, 10f);
            this.TimeEvolveAfterAttack = new Vector2(60f, 120f);
        }
    }

    /// <summary>
    /// The group, carrion and attack main containers all end in lists of
    /// JsonAIAnimalAttackCreateInfo. The three kinds therefore share one entry shape and one set of
    /// defaults.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalGroupCreateInfoMainContainer
    {
        public JsonAIAnimalGroupCreateInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAIAnimalGroupCreateInfoContainer> AIAnimalGroupCreateInfoContainers = new System.Collections.Generic.List<JsonAIAnimalGroupCreateInfoContainer>();
    }

    /// <summary>
    /// KeyThis identifies the container, and nothing in this class requires keys to be unique or
    /// non-null within a list.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalGroupCreateInfoContainer
    {
        public string KeyThis;

        public System.Collections.Generic.List<JsonAIAnimalAttackCreateInfo> AIAnimalGroupCreateInfos = new System.Collections.Generic.List<JsonAIAnimalAttackCreateInfo>();
    }

    /// <summary>
    /// Root of the carrion data, holding a list of keyed carrion containers that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalCarrionCreateInfoMainContainer
    {
        public JsonAIAnimalCarrionCreateInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAIAnimalCarrionCreateInfoContainer> AIAnimalCarrionCreateInfoContainers = new System.Collections.Generic.List<JsonAIAnimalCarrionCreateInfoContainer>();
    }

    /// <summary>
    /// Like the group container, its entries are JsonAIAnimalAttackCreateInfo. The carrion event
    /// settings sit in each entry's AIAnimalCarrionAttackEventInfo.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalCarrionCreateInfoContainer
    {
        public string KeyThis;

        public System.Collections.Generic.List<JsonAIAnimalAttackCreateInfo> AIAnimalCarrionCreateInfos = new System.Collections.Generic.List<JsonAIAnimalAttackCreateInfo>();
    }

    /// <summary>
    /// Root of the attack data, holding a list of keyed attack containers that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalAttackCreateInfoMainContainer
    {
        public JsonAIAnimalAttackCreateInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAIAnimalAttackCreateInfoContainer> AIAnimalAttackCreateInfoContainers = new System.Collections.Generic.List<JsonAIAnimalAttackCreateInfoContainer>();
    }

    /// <summary>
    /// Keyed attack container whose entries use the same create-info type as the group and carrion
    /// containers.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalAttackCreateInfoContainer
    {
        public string KeyThis;

        public System.Collections.Generic.List<JsonAIAnimalAttackCreateInfo> AIAnimalAttackCreateInfos = new System.Collections.Generic.List<JsonAIAnimalAttackCreateInfo>();
    }

    [Serializable]
    public partial class JsonAIAnimalAttackCreateInfo
    {
        /// <summary>
        /// Each job kind has a wait-time pair plus an integer distance set next to it in the
        /// constructor. The attack and defend waits default to equal bounds, (5,5) and (12,12),
        /// while the other pairs have x below y.
        /// </summary>
        public Vector2 StartSpawnFactor;
        public Vector2 JobWaitTimeStart;
        public Vector2 JobWaitTimeNormal;
        public Vector2 JobWaitTimeAttack;
        public Vector2 JobWaitTimeDefend;
        public Vector2 JobWaitTimeLeaveMap;
        public Vector2 JobWaitTimeJobJumpDefend;
        public Vector2 JobWaitTimeJobJumpAttack;
        public JsonAIAnimalAttackCreateInfo()
        {
            this.AITechKey = "start";
            // MinEquipmentPointsRequired defaults to 70 and EquipmentPointsLimitMax to 2500.
            // EquipmentPointsLimitMin has no default and starts at 0, below the required minimum.
            this.MinEquipmentPointsRequired = 70;
            this.StartSpawnFactor = new Vector2(0.7f, 0.9f);
            this.JobWaitTimeStart = new Vector2(1f, 2f);
            this.JobDistanceStart = 4;
            this.JobWaitTimeNormal = new Vector2(10f, 15f);
            this.JobDistanceNormal = 6;
            this.JobWaitTimeAttack = new Vector2(5f, 5f);
            this.JobDistanceAttack = 4;
            this.JobWaitTimeDefend = new Vector2(12f, 12f);
            this.JobDistanceDefend = 12;
            this.JobWaitTimeLeaveMap = new Vector2(20f, 40f);
            this.JobDistanceLeaveMap = 12;
            this.JobWaitTimeJobJumpDefend = new Vector2(120f, 240f);
            this.JobDistanceJumpDefend = 5;
            this.JobWaitTimeJobJumpAttack = new Vector2(20f, 40f);
            this.JobDistanceJumpAttack = 5;
            this.EquipmentPointsLimitMax = 2500;
            // The two corpse settings (range 10, wait 60) exist only on this create info, not on
            // the defend, quest or nest ones.
            this.EatCorpseJobRange = 10f;
            this.EatCorpseWaitTime = 60f;
            // These three reference fields have no initializer, so the constructor creates them.
            // Each instance gets its own slot list and event objects.
            this.AIAnimalAttackSpawnSlots = new System.Collections.Generic.List<JsonAIAnimalAttackSpawnSlot>();
            this.AIAnimalCarrionAttackEventInfo = new JsonAIAnimalHerdAttackEventInfo();
            this.AIAnimalLeaveMapInfo = new JsonAIAnimalLeaveMapInfo();
        }

        public string AITechKey;

        public int MinEquipmentPointsRequired;

        public int ItemCreatureID;

        public int Level;

        public int JobDistanceStart;

        public int JobDistanceNormal;

        public int JobDistanceAttack;

        public int JobDistanceDefend;

        public int JobDistanceLeaveMap;

        public int JobDistanceJumpDefend;

        public int JobDistanceJumpAttack;

        public int EquipmentPointsLimitMin;

        public int EquipmentPointsLimitMax;

        public bool IsUseCustomEquipmentPoints;

        public float EatCorpseJobRange;

        public float EatCorpseWaitTime;

        public System.Collections.Generic.List<JsonAIAnimalAttackSpawnSlot> AIAnimalAttackSpawnSlots;

        public JsonAIAnimalHerdAttackEventInfo AIAnimalCarrionAttackEventInfo;

        public JsonAIAnimalLeaveMapInfo AIAnimalLeaveMapInfo;
    }

    /// <summary>
    /// Probability defaults to 1, StayTimeAfterSpawn to 3 and MaxUnits to 1000.
    /// EquipmentPointsCustom (30) appears only on this attack slot, not on the defend slot.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalAttackSpawnSlot
    {
        public JsonAIAnimalAttackSpawnSlot()
        {
            this.Probability = 1f;
            this.StayTimeAfterSpawn = 3f;
            this.MaxUnits = 1000;
            this.EquipmentPointsCustom = 30f;
        }

        public int ItemCreatureID;

        public float Probability;

        public float StayTimeAfterSpawn;

        public int MaxUnits;

        public float EquipmentPointsCustom;

        /// <summary>
        /// The kill-item list starts empty, and each JsonAIAnimalKillItemInfo added to it carries
        /// its own probability and count list.
        /// </summary>
        public System.Collections.Generic.List<JsonAIAnimalKillItemInfo> AIAnimalKillItemInfos = new System.Collections.Generic.List<JsonAIAnimalKillItemInfo>();
    }

    /// <summary>
    /// Root of the defend data, holding a list of keyed defend containers that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIDefendCreateInfoMainContainer
    {
        public JsonAIDefendCreateInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAIAnimalDefendCreateInfoContainer> AIAnimalDefendCreateInfoContainers = new System.Collections.Generic.List<JsonAIAnimalDefendCreateInfoContainer>();
    }

    /// <summary>
    /// Keyed defend container whose entry list starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalDefendCreateInfoContainer
    {
        public string KeyThis;

        public System.Collections.Generic.List<JsonAIAnimalDefendCreateInfo> AIAnimalAnimalDefendCreateInfos = new System.Collections.Generic.List<JsonAIAnimalDefendCreateInfo>();
    }

    [Serializable]
    public partial class JsonAIAnimalDefendCreateInfo
    {
        /// <summary>
        /// Follows JsonAIAnimalAttackCreateInfo with the same job defaults, but has no normal-job
        /// pair, equipment limits or corpse settings. It adds TriggerRangeCutTree, which defaults
        /// to 10.
        /// </summary>
        public Vector2 StartSpawnFactor;
        public Vector2 JobWaitTimeStart;
        public Vector2 JobWaitTimeAttack;
        public Vector2 JobWaitTimeDefend;
        public Vector2 JobWaitTimeLeaveMap;
        public Vector2 JobWaitTimeJobJumpDefend;
        public Vector2 JobWaitTimeJobJumpAttack;
        public JsonAIAnimalDefendCreateInfo()
        {
            this.AITechKey = "start";
            this.MinEquipmentPointsRequired = 70;
            this.StartSpawnFactor = new Vector2(0.7f, 0.9f);
            this.JobWaitTimeStart = new Vector2(1f, 2f);
            this.JobDistanceStart = 4;
            this.JobWaitTimeAttack = new Vector2(5f, 5f);
            this.JobDistanceAttack = 4;
            this.JobWaitTimeDefend = new Vector2(12f, 12f);
            this.JobDistanceDefend = 12;
            this.JobWaitTimeLeaveMap = new Vector2(20f, 40f);
            this.JobDistanceLeaveMap = 12;
            this.JobWaitTimeJobJumpDefend = new Vector2(120f, 240f);
            this.JobDistanceJumpDefend = 5;
            this.JobWaitTimeJobJumpAttack = new Vector2(20f, 40f);
            this.JobDistanceJumpAttack = 5;
            this.TriggerRangeCutTree = 10f;
            // This slot list has no initializer, so the constructor is the only place it is
            // created.
            this.AIAnimalDefenSpawnSlots = new System.Collections.Generic.List<JsonAIAnimalDefenSpawnSlot>();
        }

        public string AITechKey;

        public int MinEquipmentPointsRequired;

        public int ItemCreatureID;

        public int Level;

        public int JobDistanceStart;

        public int JobDistanceAttack;

        public int JobDistanceDefend;

        public int JobDistanceLeaveMap;

        public int JobDistanceJumpDefend;

        public int JobDistanceJumpAttack;

        public float TriggerRangeCutTree;

        public System.Collections.Generic.List<JsonAIAnimalDefenSpawnSlot> AIAnimalDefenSpawnSlots;
    }

    /// <summary>
    /// Matches the attack spawn slot without EquipmentPointsCustom: probability 1, stay time 3,
    /// MaxUnits 1000, and an empty kill-item list.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalDefenSpawnSlot
    {
        public JsonAIAnimalDefenSpawnSlot()
        {
            this.Probability = 1f;
            this.StayTimeAfterSpawn = 3f;
            this.MaxUnits = 1000;
        }

        public int ItemCreatureID;

        public float Probability;

        public float StayTimeAfterSpawn;

        public int MaxUnits;

        public System.Collections.Generic.List<JsonAIAnimalKillItemInfo> AIAnimalKillItemInfos = new System.Collections.Generic.List<JsonAIAnimalKillItemInfo>();
    }

    /// <summary>
    /// ItemID defaults to -1 rather than 0, and Probability to 1. ItemCount is a list of integers
    /// rather than one count, and it starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalKillItemInfo
    {
        public JsonAIAnimalKillItemInfo()
        {
            this.Probability = 1f;
            this.ItemID = -1;
        }

        public float Probability;

        public int ItemID;

        public System.Collections.Generic.List<int> ItemCount = new System.Collections.Generic.List<int>();
    }

    /// <summary>
    /// Root of the quest data, holding a list of keyed quest containers that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIQuestCreateInfoMainContainer
    {
        public JsonAIQuestCreateInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAIAnimalQuestCreateInfoContainer> AIAnimalQuestCreateInfoContainers = new System.Collections.Generic.List<JsonAIAnimalQuestCreateInfoContainer>();
    }

    /// <summary>
    /// Keyed quest container whose entry list starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalQuestCreateInfoContainer
    {
        public string KeyThis;

        public System.Collections.Generic.List<JsonAIAnimalQuestCreateInfo> AIAnimalQuestCreateInfos = new System.Collections.Generic.List<JsonAIAnimalQuestCreateInfo>();
    }

    [Serializable]
    public partial class JsonAIAnimalQuestCreateInfo
    {
        /// <summary>
        /// Unlike the attack and defend infos, it has no StartSpawnFactor or
        /// MinEquipmentPointsRequired. Instead it takes a plain EquipmentPoints value that starts
        /// at 0, and its two jump distances default to 8 instead of 5.
        /// </summary>
        public Vector2 JobWaitTimeStart;
        public Vector2 JobWaitTimeAttack;
        public Vector2 JobWaitTimeDefend;
        public Vector2 JobWaitTimeLeaveMap;
        public Vector2 JobWaitTimeJobJumpDefend;
        public Vector2 JobWaitTimeJobJumpAttack;
        public JsonAIAnimalQuestCreateInfo()
        {
            this.AITechKey = "start";
            this.JobWaitTimeStart = new Vector2(1f, 2f);
            this.JobDistanceStart = 4;
            this.JobWaitTimeAttack = new Vector2(5f, 5f);
            this.JobDistanceAttack = 4;
            this.JobWaitTimeDefend = new Vector2(12f, 12f);
            this.JobDistanceDefend = 12;
            this.JobWaitTimeLeaveMap = new Vector2(20f, 40f);
            this.JobDistanceLeaveMap = 12;
            this.JobWaitTimeJobJumpDefend = new Vector2(120f, 240f);
            this.JobDistanceJumpDefend = 8;
            this.JobWaitTimeJobJumpAttack = new Vector2(20f, 40f);
            this.JobDistanceJumpAttack = 8;
            // Reuses the nest defense event type, so quest entries get the same defense defaults
            // as nest spawn infos, such as InfluenceRange 18 and MinUnits 2.
            this.AIAnimalNestDefenseEventInfo = new JsonAIAnimalNestDefenseEventInfo();
            this.AIAnimalQuestSpawnSlots = new System.Collections.Generic.List<JsonAIAnimalQuestSpawnSlot>();
        }

        public string AITechKey;

        public int EquipmentPoints;

        public int ItemCreatureID;

        public int ItemNestID;

        public int Level;

        public int JobDistanceStart;

        public int JobDistanceAttack;

        public int JobDistanceDefend;

        public int JobDistanceLeaveMap;

        public int JobDistanceJumpDefend;

        public int JobDistanceJumpAttack;

        public JsonAIAnimalNestDefenseEventInfo AIAnimalNestDefenseEventInfo;

        public System.Collections.Generic.List<JsonAIAnimalQuestSpawnSlot> AIAnimalQuestSpawnSlots;
    }

    /// <summary>
    /// The smallest slot type, with no MaxUnits and no kill-item list. It holds only a creature ID,
    /// probability 1 and stay time 3.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalQuestSpawnSlot
    {
        public JsonAIAnimalQuestSpawnSlot()
        {
            this.Probability = 1f;
            this.StayTimeAfterSpawn = 3f;
        }

        public int ItemCreatureID;

        public float Probability;

        public float StayTimeAfterSpawn;
    }

    /// <summary>
    /// Root of the nest data, holding a list of keyed nest containers that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAINestCreateInfoMainContainer
    {
        public JsonAINestCreateInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAIAnimalNestCreateInfoContainer> AIAnimalNestCreateInfoContainers = new System.Collections.Generic.List<JsonAIAnimalNestCreateInfoContainer>();
    }

    /// <summary>
    /// Keyed nest container whose entry list starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalNestCreateInfoContainer
    {
        public string KeyThis;

        public System.Collections.Generic.List<JsonAIAnimalNestCreateInfo> AIAnimalAnimalNestCreateInfos = new System.Collections.Generic.List<JsonAIAnimalNestCreateInfo>();
    }

    [Serializable]
    public partial class JsonAIAnimalNestCreateInfo
    {
        /// <summary>
        /// The only create info with a nest job (wait 10 to 10, distance 4). It has no leave-map or
        /// jump jobs, and it carries attack, defense and reward sub-objects.
        /// </summary>
        public Vector2 StartSpawnFactor;
        public Vector2 JobWaitTimeStart;
        public Vector2 JobWaitTimeNest;
        public Vector2 JobWaitTimeAttack;
        public Vector2 JobWaitTimeDefend;
        public JsonAIAnimalNestCreateInfo()
        {
            this.AITechKey = "start";
            this.MinEquipmentPointsRequired = 70;
            this.StartSpawnFactor = new Vector2(0.7f, 0.9f);
            this.JobWaitTimeStart = new Vector2(1f, 2f);
            this.JobDistanceStart = 4;
            this.JobWaitTimeNest = new Vector2(10f, 10f);
            this.JobDistanceNest = 4;
            this.JobWaitTimeAttack = new Vector2(5f, 5f);
            this.JobDistanceAttack = 4;
            this.JobWaitTimeDefend = new Vector2(12f, 12f);
            this.JobDistanceDefend = 12;
            // None of these four reference fields has an initializer, so the constructor creates
            // all of them and a new instance never holds them as null.
            this.AIAnimalNestUnitSlots = new System.Collections.Generic.List<JsonAIAnimalNestUnitSlot>();
            this.AIAnimalNestAttackEventInfo = new JsonAIAnimalNestAttackEventInfo();
            this.AIAnimalNestDefenseEventInfo = new JsonAIAnimalNestDefenseEventInfo();
            this.AIAnimalNestRewardInfo = new JsonAIAnimalNestRewardInfo();
        }

        public string AITechKey;

        public int MinEquipmentPointsRequired;

        public int ItemCreatureID;

        public int ItemNestID;

        public float NextMaxHealth;

        public int Level;

        public int JobDistanceStart;

        public int JobDistanceNest;

        public int JobDistanceAttack;

        public int JobDistanceDefend;

        public System.Collections.Generic.List<JsonAIAnimalNestUnitSlot> AIAnimalNestUnitSlots;

        public JsonAIAnimalNestAttackEventInfo AIAnimalNestAttackEventInfo;

        public JsonAIAnimalNestDefenseEventInfo AIAnimalNestDefenseEventInfo;

        public JsonAIAnimalNestRewardInfo AIAnimalNestRewardInfo;
    }

    /// <summary>
    /// Unlike JsonAIAnimalNestUnitSlot, MaxUnitsAllowed has no default here and starts at 0. All
    /// three probabilities default to 1.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalNestStartCreatureInfo
    {
        public JsonAIAnimalNestStartCreatureInfo()
        {
            this.Probability = 1f;
            this.ProbabilityDMU = 1f;
            this.ProbabilityDMD = 1f;
        }

        public int ItemCreatureID;

        public int MaxUnitsAllowed;

        public float Probability;

        public float ProbabilityDMU;

        public float ProbabilityDMD;
    }

    /// <summary>
    /// TimeSpawn 60, MaxUnitsAllowed 4 and stay time 3 are set in the constructor. MinUnits and
    /// EvolveLevel start at 0, so by default MinUnits sits below MaxUnitsAllowed.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalNestUnitSlot
    {
        public JsonAIAnimalNestUnitSlot()
        {
            this.TimeSpawn = 60f;
            this.MaxUnitsAllowed = 4;
            this.Probability = 1f;
            this.ProbabilityDMU = 1f;
            this.ProbabilityDMD = 1f;
            this.StayTimeAfterSpawn = 3f;
        }

        public int ItemCreatureID;

        public int MinUnits;

        public int EvolveLevel;

        public float TimeSpawn;

        public int MaxUnitsAllowed;

        public float Probability;

        public float ProbabilityDMU;

        public float ProbabilityDMD;

        public float StayTimeAfterSpawn;
    }

    [Serializable]
    public partial class JsonAIAnimalNestAttackEventInfo
    {
        /// <summary>
        /// TimeRespawn defaults to (2520, 3240) and ProbabilityAttackDefaultTarget to (0.75, 0.85),
        /// both with x below y and the second within 0 to 1. The three factors default to 1, 0.7
        /// and 0.5, and MinUnits to 2.
        /// </summary>
        public Vector2 TimeRespawn;
        public Vector2 ProbabilityAttackDefaultTarget;
        public JsonAIAnimalNestAttackEventInfo()
        {
            this.TimeRespawn = new Vector2(2520f, 3240f);
            this.FirstRespawnFactor = 1f;
            this.RequiredUnitsFactor = 0.7f;
            this.AttackUnitsFactor = 0.5f;
            this.MinUnits = 2;
            this.ProbabilityAttackDefaultTarget = new Vector2(0.75f, 0.85f);
        }

        public float FirstRespawnFactor;

        public float RequiredUnitsFactor;

        public float AttackUnitsFactor;

        public int MinUnits;
    }

    /// <summary>
    /// DamageTriggerThresHoldHealth and StayUnitsFactor have no default and start at 0. Every
    /// timing here is a single float rather than a pair, and MinUnits 2 matches the nest attack
    /// event's default.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalNestDefenseEventInfo
    {
        public JsonAIAnimalNestDefenseEventInfo()
        {
            this.TimeDefendCheck = 5f;
            this.TimeWaitAfterEvent = 30f;
            this.TimeQuitEvent = 60f;
            this.TimeDamageDealerSave = 60f;
            this.DamageTriggerDownSpeed = 1f;
            this.InfluenceRange = 18f;
            this.MinUnits = 2;
        }

        public float DamageTriggerThresHoldHealth;

        public float StayUnitsFactor;

        public float TimeDefendCheck;

        public float TimeWaitAfterEvent;

        public float TimeQuitEvent;

        public float TimeDamageDealerSave;

        public float DamageTriggerDownSpeed;

        public float InfluenceRange;

        public int MinUnits;
    }

    /// <summary>
    /// Holds parallel lists: counts beside their probabilities and multipliers, and item IDs beside
    /// item counts and probabilities. Nothing in the class ties the list lengths together, so any
    /// pairing by index depends on the data alone.
    /// </summary>
    [Serializable]
    public class JsonAIAnimalNestRewardInfo
    {
        public System.Collections.Generic.List<int> CurrencyCount = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> Counts = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<float> CountProbabilites = new System.Collections.Generic.List<float>();

        public System.Collections.Generic.List<float> CountMultipliers = new System.Collections.Generic.List<float>();

        public System.Collections.Generic.List<int> ItemIDs = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> ItemCounts = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<float> ItemProbabilites = new System.Collections.Generic.List<float>();

        public System.Collections.Generic.List<float> FluctuationValues = new System.Collections.Generic.List<float>();
    }

    /// <summary>
    /// Ten lists, one per NPC info kind, each starting empty. The list named AINpcCreateAttackInfos
    /// holds JsonAINpcGroupAttackInfo elements.
    /// </summary>
    public class JsonAINpcGroupLoadInfoContainer
    {
        public JsonAINpcGroupLoadInfoContainer()
        {
        }

        public System.Collections.Generic.List<JsonAINpcCreateEquipInfo> AINpcCreateEquipInfos = new System.Collections.Generic.List<JsonAINpcCreateEquipInfo>();

        public System.Collections.Generic.List<JsonAINpcGroupAttackInfo> AINpcCreateAttackInfos = new System.Collections.Generic.List<JsonAINpcGroupAttackInfo>();

        public System.Collections.Generic.List<JsonAINpcCreateSupplyBagInfo> AINpcCreateSupplyBagInfos = new System.Collections.Generic.List<JsonAINpcCreateSupplyBagInfo>();

        public System.Collections.Generic.List<JsonAINpcCreateScheduleInfo> AINpcCreateScheduleInfos = new System.Collections.Generic.List<JsonAINpcCreateScheduleInfo>();

        public System.Collections.Generic.List<JsonAINpcCreateClothesInfo> AINpcCreateClothesInfos = new System.Collections.Generic.List<JsonAINpcCreateClothesInfo>();

        public System.Collections.Generic.List<JsonAINpcGroupSpawnInfo> AINpcGroupSpawnInfos = new System.Collections.Generic.List<JsonAINpcGroupSpawnInfo>();

        public System.Collections.Generic.List<JsonAINpcGroupAnimalSpawnInfo> AINpcGroupAnimalSpawnInfos = new System.Collections.Generic.List<JsonAINpcGroupAnimalSpawnInfo>();

        public System.Collections.Generic.List<JsonAINpcGroupBehaviorInfo> AINpcGroupBehaviorInfos = new System.Collections.Generic.List<JsonAINpcGroupBehaviorInfo>();

        public System.Collections.Generic.List<JsonAINpcGroupAppearanceInfo> AINpcGroupAppearanceInfos = new System.Collections.Generic.List<JsonAINpcGroupAppearanceInfo>();

        public System.Collections.Generic.List<JsonAINpcGroupInteractionInfo> AINpcGroupInteractionInfos = new System.Collections.Generic.List<JsonAINpcGroupInteractionInfo>();
    }

    /// <summary>
    /// Root of the faction data, holding a list of keyed faction containers that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAIFactionInfoMainContainer
    {
        public JsonAIFactionInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAIFactionInfoContainer> AIFactionInfoContainers = new System.Collections.Generic.List<JsonAIFactionInfoContainer>();
    }

    /// <summary>
    /// Creates all three sub-objects for each container, so a new faction entry always has general,
    /// FR and radio-call parts.
    /// </summary>
    [Serializable]
    public class JsonAIFactionInfoContainer
    {
        public string KeyThis;

        public JsonAIFactionInfoGeneral AIFactionInfoGeneral = new JsonAIFactionInfoGeneral();

        public JsonAIFactionInfoFR AIFactionInfoFR = new JsonAIFactionInfoFR();

        public JsonAIFactionInfoRadioCalls AIFactionInfoRadioCalls = new JsonAIFactionInfoRadioCalls();
    }

    /// <summary>
    /// Text, sprite and sort fields with no defaults: the strings start null, SortID 0 and
    /// IsLockedByDemo false.
    /// </summary>
    [Serializable]
    public class JsonAIFactionInfoGeneral
    {
        public JsonAIFactionInfoGeneral()
        {
        }

        public string Title;

        public string Description;

        public string SpriteFaction;

        public int SortID;

        public bool IsLockedByDemo;
    }

    /// <summary>
    /// Integer ID lists for several faction events plus two string lists, all starting empty.
    /// FRCsOnlyAllowed and FRCsNotAllowed are separate lists, and nothing here stops a value from
    /// appearing in both.
    /// </summary>
    [Serializable]
    public class JsonAIFactionInfoFR
    {
        public JsonAIFactionInfoFR()
        {
        }

        public System.Collections.Generic.List<int> ItemFRIDsAttackGroup = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> ItemFRIDsQuestCompleted = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> ItemFRIDsQuestFailed = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> ItemFRIDsSendWay = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> ItemFRIDsSoldColonistGlobal = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> ItemsFRSpecialAddStartNewGame = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<string> FRCsOnlyAllowed = new System.Collections.Generic.List<string>();

        public System.Collections.Generic.List<string> FRCsNotAllowed = new System.Collections.Generic.List<string>();
    }

    [Serializable]
    public class JsonAIFactionInfoRadioCalls
    {
        public JsonAIFactionInfoRadioCalls()
        {
        }
    }

    /// <summary>
    /// Root of the NPC group data, holding a list of keyed group containers that starts empty.
    /// </summary>
    [Serializable]
    public class JsonAINpcGroupCreateInfoMainContainer
    {
        public JsonAINpcGroupCreateInfoMainContainer()
        {
        }

        public System.Collections.Generic.List<JsonAINpcGroupCreateInfoContainer> AINpcGroupCreateInfoContainers = new System.Collections.Generic.List<JsonAINpcGroupCreateInfoContainer>();
    }

    /// <summary>
    /// Keyed NPC group container whose entry list starts empty.
    /// </summary>
    [Serializable]
    public class JsonAINpcGroupCreateInfoContainer
    {
        public JsonAINpcGroupCreateInfoContainer()
        {
        }

        public string KeyThis;

        public System.Collections.Generic.List<JsonAINpcGroupCreateInfo> AINpcGroupCreateInfos = new System.Collections.Generic.List<JsonAINpcGroupCreateInfo>();
    }

    [Serializable]
    public partial class JsonAINpcGroupCreateInfo
    {
        /// <summary>
        /// There is no constructor and no initializer, so WaitTimes and WaitTimesCaptive start at
        /// (0,0), AITechKey starts null and every nested info starts null. Code reading a new
        /// instance must expect those nulls.
        /// </summary>
        public Vector2 WaitTimes;
        public Vector2 WaitTimesCaptive;
        public string AITechKey;

        public JsonAINpcGroupSpawnInfoKS AINpcGroupSpawnInfoKS;

        public JsonAINpcGroupAnimalSpawnInfoKS AINpcGroupAnimalSpawnInfoKS;

        public JsonAINpcGroupBehaviorInfoKS AINpcGroupBehaviorInfoKS;

        public JsonAINpcGroupAppearanceInfoKS AINpcGroupAppearanceInfoKS;

        /// <summary>
        /// AINpcGroupStatusInfo and AINpcCreateSEChanceInfo are the only two nested types here
        /// whose names lack the KS suffix.
        /// </summary>
        public JsonAINpcGroupStatusInfo AINpcGroupStatusInfo;

        public JsonAINpcGroupInteractionInfoKS AINpcGroupInteractionInfoKS;

        public JsonAINpcCreateEquipInfoKS AINpcCreateEquipInfoKS;

        public JsonAINpcCreateSEChanceInfo AINpcCreateSEChanceInfo;

        public JsonAINpcCreateScheduleInfoKS AINpcCreateScheduleInfoKS;

        public JsonAINpcCreateSupplyBagInfoKS AINpcCreateSupplyBagInfoKS;

        /// <summary>
        /// The field named AINpcCreateAttackInfoKS has type JsonAINpcGroupAttackInfoKS, matching
        /// the name mismatch of the AINpcCreateAttackInfos list.
        /// </summary>
        public JsonAINpcGroupAttackInfoKS AINpcCreateAttackInfoKS;

        public JsonAINpcCreateClothesInfoKS AINpcCreateClothesInfoKS;
    }
}
