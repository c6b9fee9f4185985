using System;
using System.Collections.Generic;
using UnityEngine;

#region NPC Group References
public class AINpcGroupAnimalSpawnInfoKS
{
    /// <summary>
    /// Lookup key that points at an AINpcGroupAnimalSpawnInfo through its KeyThis. Unlike the other
    /// key holders, which default to "default", this one defaults to "-".
    /// </summary>
    public string KeyInfo = "-";
}

public class AINpcGroupAnimalSpawnInfo
{
    public string KeyThis = "default";
    /// <summary>
    /// Each entry is one alternative spawn set for this key; ProbabilityThis weights it against the
    /// other entries in the same list.
    /// </summary>
    public List<AINpcGroupAnimalSpawnInfoSingle> AINpcGroupAnimalSpawnInfoSingles = new List<AINpcGroupAnimalSpawnInfoSingle>();
}

public class AINpcGroupAnimalSpawnInfoSingle
{
    public float ProbabilityThis = 1f;
    /// <summary>
    /// CreatureIDs, CreaturePRs, MinCount and MaxCount are parallel lists read by index, so an
    /// entry at index i in one belongs with index i in the others. Keep them the same length when
    /// adding or removing a creature.
    /// </summary>
    public List<int> CreatureIDs = new List<int>();
    public List<float> CreaturePRs = new List<float>();
    public List<int> MinCount = new List<int>();
    public List<int> MaxCount = new List<int>();
    public List<AIAnimalCreateColorSetInfo> ColorSets = new List<AIAnimalCreateColorSetInfo>();
}

[Serializable]
public class AIAnimalCreateColorSetInfo
{
    /// <summary>
    /// When false, the colour lists below are not meant to be applied. CR, CG, CB and PRs are
    /// parallel lists, with PRs weighting each colour triple by index.
    /// </summary>
    public bool IsUseColorSet = false;
    public List<Color> CR = new List<Color>();
    public List<Color> CG = new List<Color>();
    public List<Color> CB = new List<Color>();
    public List<float> PRs = new List<float>();
}

public class AINpcGroupBehaviorInfoKS
{
    public string KeyInfo = "default";
}

public class AINpcGroupBehaviorInfo
{
    public bool IsSleepingInField = false;
    public bool IsSearchGuestBed = false;

    public string KeyThis = "default";
    /// <summary>
    /// Both radii are in world units and paired with the flags above. Each radius is only relevant
    /// when its flag is true.
    /// </summary>
    public float SearchRadiusInField = 50f;
    public float SearchRadiusGuestBed = 50f;

    /// <summary>
    /// Each list holds state-machine IDs grouped by where the NPC sleeps or whether it is held
    /// captive. An empty list gives that case no entries to pick from.
    /// </summary>
    public List<int> SMIDsSleptOnGround = new List<int>();
    public List<int> SMIDsSleptInCheapBed = new List<int>();
    public List<int> SMIDsSleptInNormalBed = new List<int>();
    public List<int> SMIDsCaptiveTemporary = new List<int>();
    public List<NpcTraitManager.TRAIT_TYPE> TraitTypesMoodExcluded = new List<NpcTraitManager.TRAIT_TYPE> ();
}

public class AINpcGroupAppearanceInfoKS
{
    public string KeyInfo = "default";
}

public class AINpcGroupAppearanceInfo
{
    public string KeyThis = "default";
    /// <summary>
    /// Weighted list of looks. Each entry's Probability is weighed against the others, and its hair
    /// lists narrow the choices for that AppearanceIndex.
    /// </summary>
    public List<AINpcGroupAppearanceInfoSingle> AINpcGroupAppearanceInfoSingle = new List<AINpcGroupAppearanceInfoSingle>();
}

public class AINpcGroupAppearanceInfoSingle
{
    public int AppearanceIndex = 0;
    public float Probability = 1f;
    public List<int> HairColorIndices = new List<int> ();
    public List<int> HairStyleIndices = new List<int>();
}

[Serializable]
public class AINpcGroupInteractionInfoKS
{
    public string KeyInfo = "default";
}

[Serializable]
public class AINpcGroupInteractionInfo
{
    public string KeyThis = "default";
    public string AIDialogKeysMainPlayer = "aidialog_default";
    public string AIDialogKeysOtherPlayer = "aidialog_default";
    public string AIDialogKeyDefault = "aidialog_default";
    public string AIDialogKeyCaptive = "aidialog_default_silent";
    public string TradeIconCaptive = "default";
    public string InteractIconCaptive = "default";
    public List<AINpcGroupTraderInfo> AINpcGroupTraderInfos = new List<AINpcGroupTraderInfo>();
    public AINpcGroupQuestCreateInfoKS AINpcGroupQuestCreateInfoKS = new AINpcGroupQuestCreateInfoKS();

    [Serializable]
    public class AINpcGroupTraderInfo
    {
        public bool IsForced = false;
        /// <summary>
        /// TradeKey, TradeIcon and InteractIcon have no default and stay null unless the data sets
        /// them.
        /// </summary>
        public string TradeKey;
        public string TradeIcon;
        public string InteractIcon;
        public float SpawnProbability = 1f;
        public bool IsKeepIconAfterEvent = false;
        public bool IsSearchMarketTable = false;
        public bool IsLockedByDemo = false;
        /// <summary>
        /// Number of barter options offered. FixedBarterOptions lists options that are always
        /// included, so with the default of zero only the fixed ones can appear.
        /// </summary>
        public int BarterOptionsCount = 0;
        public string AIDialogKeysMainPlayer = "aidialog_default";
        public string AIDialogKeysOtherPlayer = "aidialog_default";
        public List<int> FixedBarterOptions = new List<int>();
    }
}

public class AINpcGroupStatusInfo
{
    public class AINpcGroupStatusTriggerOption
    {
        public string TriggerType;
        public bool IsTriggeredByImprisonedMemeber;
        public bool IsTriggerOnAIPlayerKill;
        /// <summary>
        /// A negative value, the default -1, leaves the under-threshold trigger off, because no
        /// tracked value drops below it.
        /// </summary>
        public float TriggerWhenUnder = -1f;
        public float ProbabilityTrigger = 1f;
        public float TimeTrigger = 10f;
        /// <summary>
        /// Weighted outcomes for this trigger. Probability on each entry picks one Action, and
        /// TimeAction, ValueAction and IDAction are read according to that Action.
        /// </summary>
        public List<AINpcGroupStatusTriggerInfo> AINpcGroupStatusTriggerInfos = new List<AINpcGroupStatusTriggerInfo>();
    }

    public class AINpcGroupStatusTriggerInfo
    {
        public float Probability;
        public string Action;
        public float TimeAction;
        public float ValueAction;
        public int IDAction;
    }

    public bool IsTurnToActivatedOnTradeAccept = false;
    public bool IsTurnToEventActive = false;
    public float TurnToTime;
    public AICEventTriggerController.TURN_TO_ACTION TurnToAction;
    /// <summary>
    /// -1 means no event item.
    /// </summary>
    public int TurnToAIEventItemID = -1;
    public bool IsTriggerHospitableFREnabled = false;
    public List<AINpcGroupStatusTriggerOption> AINpcGroupStatusTriggerOptions = new List<AINpcGroupStatusTriggerOption>();
}

#endregion
#region NPC Data

public class AINpcCreateEquipInfoKS
{
    public string KeyInfo = "default";
}

public class AINpcCreateEquipChance
{
    public EquipmentBase.AIEQUIPMENTTYPE AIEquipmentType = EquipmentBase.AIEQUIPMENTTYPE.NULL;
    public int EquipmentValue;
    /// <summary>
    /// -1 means there is no cap on units and no ammo override.
    /// </summary>
    public int MaxUnits = -1;
    public int ItemAmmo = -1;
}

public class AINpcCreateClothesInfoKS
{
    public string KeyInfo = "default";
}

public class AINpcCreateClothesInfo
{
    public string KeyThis = "default";
    public List<AINpcCreateClothesInfoSlot> AINpcCreateClothesInfoSlots = new List<AINpcCreateClothesInfoSlot>();
}

public class AINpcCreateClothesInfoSlot
{
    /// <summary>
    /// Weight of this whole outfit set against the other slots in the list. BeltOn is the chance
    /// that a belt is worn.
    /// </summary>
    public float P = 1f;
    public AINpcCreateClothesSlot CSH = new AINpcCreateClothesSlot();
    public AINpcCreateClothesSlot CSS = new AINpcCreateClothesSlot();
    public AINpcCreateClothesSlot CS0 = new AINpcCreateClothesSlot();
    public AINpcCreateClothesSlot CS1 = new AINpcCreateClothesSlot();
    public float BeltOn = 1f;
    /// <summary>
    /// Used in place of the regular slots for NPCs with the short-sighted trait.
    /// </summary>
    public AINpcCreateClothesSlot CSSTraitShortSighted = new AINpcCreateClothesSlot();

    public class AINpcCreateClothesSlot
    {
        /// <summary>
        /// IDs/IDsP and each colour list with its P list (C0/C0P and so on) are parallel lists.
        /// Each float weights the entry at the same index.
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
}

public class AINpcCreateScheduleInfoKS
{
    public string KeyInfo = "default";
}

public class AINpcCreateScheduleInfo
{
    public string KeyThis = "default";
    /// <summary>
    /// One byte per schedule step. SchedulesNW is a second table kept in the same format.
    /// </summary>
    public List<byte> Schedules = new List<byte>();
    public List<byte> SchedulesNW = new List<byte>();
}

public class AINpcCreateSupplyBagInfoKS
{
    public string KeyInfo = "default";
}

public class AINpcCreateSupplyBagInfo
{
    public string KeyThis = "default";
    /// <summary>
    /// Each need has the value restored per unit, the interval between uses, and a starting unit
    /// count. With Units set to 0 the bag starts empty for that need.
    /// </summary>
    public float ConsumeValueFood = 1400f;
    public float ConsumeTimeFood = 10f;
    public int UnitsFood = 0;
    public float ConsumeValueDrink = 1400f;
    public float ConsumeTimeDrink = 20f;
    public int UnitsDrink = 0;
    /// <summary>
    /// -1 means no status effect is attached to drinking.
    /// </summary>
    public int ItemSEIDDrink = -1;
    public float ConsumeValueAnimalFeed = 2600f;
    public float ConsumeTimeAnimalFeed = 15f;
    public int UnitsAnimalFeed = 0;
}

public class AINpcCreateSEChanceInfo
{
    public List<AINpcCreateSEChance> AINpcCreateSEChances = new List<AINpcCreateSEChance>();

    public class AINpcCreateSEChance
    {
        public float Value;
        public float Probability = 1f;
        /// <summary>
        /// -1 means no status effect. Value is the strength applied, and Probability is the chance
        /// it is rolled.
        /// </summary>
        public int SEID = -1;
    }
}

#endregion

#region Animal NPC Group Create Structs

public class AINpcGroupAttackInfoKS
{
    public string KeyInfo = "default";
}


#endregion

#region Animal Group Create Structs


public class AIAnimalGroupCreateInfoContainer
{

    public string KeyThis;

    /// <summary>
    /// The group and carrion containers hold AIAnimalAttackCreateInfo entries, the same type used
    /// by the attack container.
    /// </summary>
    public List<AIAnimalAttackCreateInfo> AIAnimalGroupCreateInfos = new List<AIAnimalAttackCreateInfo>();

}

public class AIAnimalCarrionCreateInfoContainer
{

    public string KeyThis;

    public List<AIAnimalAttackCreateInfo> AIAnimalCarrionCreateInfos = new List<AIAnimalAttackCreateInfo>();
}

#endregion

#region Animal Attack Create Structs

public class AIAnimalAttackCreateInfoContainer
{

    public string KeyThis;

    public List<AIAnimalAttackCreateInfo> AIAnimalAttackCreateInfos = new List<AIAnimalAttackCreateInfo>();

}

public class AIAnimalAttackSpawnSlot
{
    /// <summary>
    /// Creature ID.
    /// </summary>
	public int ItemCreatureID;
    /// <summary>
    /// Probability
    /// </summary>
    public float Probability = 1f;
    /// <summary>
    /// Time to stay after finish.
    /// </summary>
    public float StayTimeAfterSpawn = 3f;
    /// <summary>
    /// Max Units created.
    /// </summary>
    public int MaxUnits = 1000;
    /// <summary>
    /// Overriden Equipment Points.
    /// </summary>
    public float EquipmentPointsCustom = 30f;

    /// <summary>
    /// Overriden Animal Kill Rewards.
    /// </summary>
    public List<AIAnimalKillItemInfo> AIAnimalKillItemInfos = new List<AIAnimalKillItemInfo>();
}
#endregion
#region Animal Group Defend Create Structs
public class AIAnimalDefendCreateInfoContainer
{

    public string KeyThis;

    public List<AIAnimalDefendCreateInfo> AIAnimalDefendCreateInfos = new List<AIAnimalDefendCreateInfo>();

}

public class AIAnimalDefendSpawnSlot
{
    /// <summary>
    /// Creature ID.
    /// </summary>
    public int ItemCreatureID;
    /// <summary>
    /// Probability
    /// </summary>
    public float Probability = 1f;
    /// <summary>
    /// Time to stay after finish.
    /// </summary>
    public float StayTimeAfterSpawn = 3f;
    /// <summary>
    /// Max Units created.
    /// </summary>
    public int MaxUnits = 1000;
    /// <summary>
    /// Overriden Animal Kill Rewards.
    /// </summary>
    public List<AIAnimalKillItemInfo> AIAnimalKillItemInfos = new List<AIAnimalKillItemInfo>();
}

#endregion

#region Animal Kill Reward
public class AIAnimalKillItemInfo
{
    /// <summary>
    /// Probability to spawn Kill Items
    /// </summary>
    public float Probability = 1f;

	/// <summary>
	/// The item identifier for kill reward.
	/// </summary>
	public int ItemID = -1;

	/// <summary>
	/// The item count list for kill reward.
	/// </summary>
	public List<int> ItemCount = new List<int> ();
}
#endregion
#region Animal Group Quest Create Structs

public class AIAnimalQuestCreateInfoContainer
{

    public string KeyThis;

    public List<AIAnimalQuestCreateInfo> AIAnimalQuestCreateInfos = new List<AIAnimalQuestCreateInfo>();

}

public class AIAnimalQuestSpawnSlot
{
    /// <summary>
    /// Creature ID.
    /// </summary>
    public int ItemCreatureID;
    /// <summary>
    /// Probability
    /// </summary>
    public float Probability = 1f;
    /// <summary>
    /// Time to stay after finish.
    /// </summary>
    public float StayTimeAfterSpawn = 3f;
}

#endregion

#region Animal Group Nest Create Structs

public class AIAnimalNestCreateInfoContainer
{

    public string KeyThis;

    /// <summary>
    /// The field name says NpcGroup, but the list holds nest create info.
    /// </summary>
    public List<AIAnimalNestCreateInfo> AINpcGroupCreateInfos = new List<AIAnimalNestCreateInfo>();

}

public class AIAnimalNestUnitSlot
{
	/// <summary>
	/// The item creature 
	/// </summary>
	public int ItemCreatureID;
	/// <summary>
	/// The max units.
	/// </summary>
	public int MaxUnits;
	/// <summary>
	/// The minimum units.
	/// </summary>
	public int MinUnits;
	/// <summary>
	/// The evolve level.
	/// </summary>
	public int EvolveLevel;
	/// <summary>
	/// The check want units.
	/// </summary>
	public int CheckWantUnits;
	/// <summary>
	/// The time for spawn order.
	/// </summary>
	public float TimeSpawn = 60f;
	/// <summary>
	/// The max units allowed.
	/// </summary>
	public int MaxUnitsAllowed = 3;

	/// <summary>
	/// The try to spawn probability.
	/// </summary>
	public float Probability = 1f;

    /// <summary>
    /// Creature Spawn Probability if Day
    /// </summary>
    public float ProbabilityDMU = 1f;

    /// <summary>
    /// Creature Spawn Probability if Night.
    /// </summary>
    public float ProbabilityDMD = 1f;

    /// <summary>
    /// The time to stay after the event is completed
    /// </summary>
    public float StayTimeAfterSpawn = 3f;
}

public class AIAnimalNestDefenseEventInfo
{

	/// <summary>
	/// The time between defend attack checks.
	/// </summary>
	public float TimeDefendCheck = 5f;
	/// <summary>
	/// The time to wait after taking damage for retaliation.
	/// </summary>
	public float TimeWaitAfterEvent = 30f;
	/// <summary>
	/// The time to quit event.
	/// </summary>
	public float TimeQuitEvent = 60f;
	/// <summary>
	/// The time to keep player history.
	/// </summary>
	public float TimeDamageDealerSave = 60f;

	/// <summary>
	/// Damage taken trigger health threshold.
	/// </summary>
	public float DamageTriggerThresHoldHealth = 150f;
	/// <summary>
	/// Damage taken trigger health reduction 
	/// </summary>
	public float DamageTriggerDownSpeed = 1.5f;
	/// <summary>
	/// The influence range.
	/// </summary>
	public float InfluenceRange = 18f;
	/// <summary>
	/// The minimum units.
	/// </summary>
	public int MinUnits = 2;
	/// <summary>
	/// The units to spawn equation.
	/// </summary>
	public float StayUnitsFactor = .35f;

}
#endregion
#region Animal Group Create Structs

public class AIAnimalNestRewardInfo
{

	/// <summary>
	/// The currency count list (random)
	/// </summary>
	public List<int> CurrencyCount = new List<int> ();

	/// <summary>
	/// The count list.
	/// </summary>
	public List<int> Counts = new List<int> ();
	/// <summary>
	/// The count probabilities.
	/// </summary>
	public List<float> CountProbabilites = new List<float> ();
	/// <summary>
	/// The count multipliers.
	/// </summary>
	public List<float> CountMultipliers = new List<float> ();
	/// <summary>
	/// The item ids.
	/// </summary>
	public List<int> ItemIDs = new List<int> ();
	/// <summary>
	/// The item counts.
	/// </summary>
	public List<int> ItemCounts = new List<int> ();
	/// <summary>
	/// The item probabilites.
	/// </summary>
	public List<float> ItemProbabilites = new List<float> ();
	/// <summary>
	/// The fluctuation values.
	/// </summary>
	public List<float> FluctuationValues = new List<float> ();
}
#endregion
