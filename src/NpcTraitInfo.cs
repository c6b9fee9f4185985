/*
 * Defines one NPC trait as pure data: identity and sort order, display text with localization
 * keys, price and value weights, job and skill restrictions, attribute changes, and one settings
 * object for each area the trait can affect. Field initializers create every list and nested
 * object, so a newly constructed trait has no null members. The class has no methods; other code
 * reads these fields directly.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NpcTraitInfo
{
    public bool IsLockedByDemo;

	public int ID;
    /// <summary>
    /// SortIndex is stored apart from ID, so ordering and identity are independent values.
    /// </summary>
    public int SortIndex;
    public string Key;

	public NpcTraitManager.TRAIT_TYPE TraitType;

	public string Title;
	public string Description;
	public string EffectPoints;

    public float Price;
    /// <summary>
    /// Both default to 10, so a trait left unconfigured still carries a nonzero value for new games
    /// and spawns.
    /// </summary>
    public int NewGameValue = 10;
    public int SpawnValue = 10;

    /// <summary>
    /// These three flags are independent, so a trait may set any combination of melee, range and
    /// fire.
    /// </summary>
    public bool IsValueInfluencedByAIMelee;
    public bool IsValueInfluencedByAIRange;
    public bool IsValueInfluencedByAIFire;

    public string TitleKey;
	public string DescriptionKey;
	public string EffectPointsKey;
    
	/// <summary>
	/// These lists start empty rather than null, so callers can iterate them directly.
	/// </summary>
	public List<NpcJobManager.NPCJOB_SECTION> DisabledJobSections = new List<NpcJobManager.NPCJOB_SECTION>();
    public List<NpcAttributeManager.SKILL_TYPE> DisabledSkills = new List<NpcAttributeManager.SKILL_TYPE>();
	public List<NpcJobManager.NPCJOB_SECTION> BoostJobSections = new List<NpcJobManager.NPCJOB_SECTION>();
	public List<int> DiscardedMoodIDs = new List<int>();
	
	public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();

	/// <summary>
	/// Every area object is created here, so all sixteen are non-null even for a trait that uses
	/// only one of them.
	/// </summary>
	public NpcTraitInfoKillX NpcTraitInfoKill = new NpcTraitInfoKillX();
	public NpcTraitWeaponInfoX NpcTraitWeaponInfo = new NpcTraitWeaponInfoX();
	public NpcTraitSuppliesInfoX NpcTraitSuppliesInfo = new NpcTraitSuppliesInfoX();
	public NpcTraitScienceInfoX NpcTraitScienceInfo = new NpcTraitScienceInfoX();
	public NpcTraitStatusInfoX NpcTraitStatusInfo = new NpcTraitStatusInfoX();
	public NpcTraitMoodInfoX NpcTraitMoodInfo = new NpcTraitMoodInfoX();
	public NpcTraitConstructionInfoX NpcTraitConstructionInfo = new NpcTraitConstructionInfoX();
	public NpcTraitFarmerInfoX NpcTraitFarmerInfo = new NpcTraitFarmerInfoX();
	public NpcTraitDayNightInfoX NpcTraitDayNightInfo = new NpcTraitDayNightInfoX();
	public NpcTraitRoomInfoX NpcTraitRoomInfo = new NpcTraitRoomInfoX();
	public NpcTraitTradeInfoX NpcTraitTradeInfo = new NpcTraitTradeInfoX();
	public NpcTraitCannibalInfoX NpcTraitCannibalInfo = new NpcTraitCannibalInfoX();
	public NpcTraitRelationShipInfoX NpcTraitRelationShipInfo = new NpcTraitRelationShipInfoX();
	public NpcPrisonerInfoX NpcPrisonerInfo = new NpcPrisonerInfoX();
	public NpcAnimalInfoX NpcAnimalInfo = new NpcAnimalInfoX();
	public NpcAIEventInfoX NpcAIEventInfo = new NpcAIEventInfoX();

	[Serializable]
	public class NpcAIEventInfoX
	{
		public bool IsCustomBeakDownEnabled;
		/// <summary>
		/// Defaults to -1, together with a false IsCustomBeakDownEnabled, so no breakdown ID is set
		/// until it is configured.
		/// </summary>
		public int CostomAIEventBreakDownID = -1;
	}

	[Serializable]
	public class NpcPrisonerInfoX
	{
		/// <summary>
		/// All three prisoner modifiers default to 0.
		/// </summary>
		public float PrisonGuardInteractionModifier;
		public float PrisonerInteractionModifier;
		public float PrisonBreakOutModifer;
	}

	
	/// <summary>
	/// This class has no fields, but it still gives NpcAnimalInfo a non-null object.
	/// </summary>
	[Serializable]
	public class NpcAnimalInfoX
	{
	}


	[Serializable]
	public class NpcTraitInfoKillX
	{
		public List<int> SMIDsWhenKillEnemyColonist = new List<int>();
		public List<int> SMIDsWhenKillOwnColonist = new List<int>();
        public List<int> SMIDsWhenKillAnimal = new List<int>();
    }
    [Serializable]
	public class NpcTraitWeaponInfoX
	{
		public List<int> SMIDsWhenArmWeapon = new List<int>();
		public List<int> SMIDsWhenUnarmWeapon = new List<int>();
		public List<int> SMIDsWhenArmWeaponFire = new List<int>();
		public List<int> SMIDsWhenUnarmWeaponFire = new List<int>();
	}
	[Serializable]
	public class NpcTraitSuppliesInfoX
	{
		public bool IsWantMedicalSupplies;
		public float ColonistMuliplier;

		public float RangeNegative;
		public float RangePositive;
		public float RangeDefault;

		public List<int> SMIDsPositive = new List<int>();
		public List<int> SMIDsNegative = new List<int>();
	}
	[Serializable]
	public class NpcTraitScienceInfoX
	{
		public float NotResearchedTime;
		public List<int> SMIDsWhenResearchedTechnology = new List<int>();
		public List<int> SMIDsWhenResearchedPoint = new List<int>();
		public List<int> SMIDsWhenResearchedPointFailed = new List<int>();
		public List<int> SMIDsWhenNotResearchedSince = new List<int>();
		public List<int> SMIDsWhenAllResearched = new List<int>();
	}
	[Serializable]
	public class NpcTraitStatusInfoX
	{
		public float HealthAdditon;
		public List<byte> Schedules = new List<byte>();
		public float ViewRangeModifierWithGlasses;
        public float ViewRangeModifierWithoutGlasses;
    }
	[Serializable]
	public class NpcTraitMoodInfoX
	{
		public float MoodInfluenceModifierUp;
		public float MoodInfluenceModifierDown;
	}
	[Serializable]
	public class NpcTraitConstructionInfoX
	{
		public int MultiFRValue;
	}
	[Serializable]
	public class NpcTraitFarmerInfoX
	{
		public float PlantGrowTimeMultiplier;
	}
	[Serializable]
	public class NpcTraitDayNightInfoX
	{
		public float DayWorkSpeedValue;
		public float NightWorkSpeedValue;

		public float RainOnWorkSpeedValue;
		public float RainOffWorkSpeedValue;

		public List<int> SMIDsWhenRainTrue = new List<int>();
	}
	[Serializable]
	public class NpcTraitRoomInfoX
	{
		public int WantedSize;
		/// <summary>
		/// Declared as int here, while the expectation room settings hold WantedBeautyFactor as a
		/// float.
		/// </summary>
		public int WantedBeautyFactor;
		public int WantedWindows;
		public bool IsOnlyWood;

		public List<int> SMIDsWhenWantedWindowsFalse = new List<int>();
		public List<int> SMIDsWhenWantedWindowsTrue = new List<int>();
		public List<int> SMIDsOnlyWoodFalse = new List<int>();
		public List<int> SMIDsOnlyWoodTrue = new List<int>();
	}
	[Serializable]
	public class NpcTraitTradeInfoX
	{
		public float PriceInfluence;
	}
	[Serializable]
	public class NpcTraitCannibalInfoX
	{
		/// <summary>
		/// Non-zero defaults of 120 and 60, unlike most numeric fields in this class, which start
		/// at 0.
		/// </summary>
		public float TimeWantsHumanMeat = 120f;
		public float TimeLeftTrigger = 60f;
	}
	[Serializable]
	public class NpcTraitRelationShipInfoX
	{
		public List<int> DiscardedSRIDs = new List<int>();
		public List<int> ImpactedSRIDs = new List<int>();

        /// <summary>
        /// The four influence groups below share one shape: an Is flag, an int amount and a special
        /// SRID that defaults to -1. The hated and liked groups also add an IncludeSameTrait flag.
        /// </summary>
        public bool IsShareInteresstInfluence;
        public int ShareInteresstInfluence;
        public int ShareInteresstInfluenceSpecialSRID = -1;

        public bool IsShareTraitInfluence;
        public int ShareTraitInfluence;
        public int ShareTraitInfluenceSpecialSRID = -1;

        public bool IsHatedByAllInfluence;
        public bool IsHatedByAllInfluenceIncludeSameTrait;
        public int HatedByAllInfluence;
        public int HatedByAllInfluenceSpecialSRID = -1;

        public bool IsLikedByAllInfluence;
        public bool IsLikedByAllInfluenceIncludeSameTrait;
        public int LikedByAllInfluence;
        public int LikedByAllInfluenceSpecialSRID = -1;

		/// <summary>
		/// All four conversation values default to 0.
		/// </summary>
		public float ConversationGoodProbabilityValue;
        public float ConversationComplimentProbabilityValue;
        public float ConversationInsultProbabilityValue;
        public float ConversationInsultFightProbabilityValue;
	}
}
