/*
 * Defines serializable data-holder classes nested in the static ItemLoader class. They describe
 * creature and pet settings, technology tree entries, science points and panels, NPC skills,
 * traits, trust levels and expectations. Most classes hold only public fields with initial values,
 * which stay in place unless something overwrites them. Container classes wrap a list of one item
 * type so the whole list travels as a single object. A few nested classes have Convert methods
 * that copy their fields into matching NpcTraitInfo or NpcExpectationInfo types. None of these
 * classes keep shared state, and they need no particular call order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class ItemLoader
{
    public partial class JsonPSI
    {
        public partial class JsonPSIAnimalAnimationInfo
        {
            /// <summary>
            /// Eating animation indexes start at 2 for a feeder and 1 for the ground; they are
            /// plain integer defaults that loaded data may replace.
            /// </summary>
            public int IndexEatFeeder = 2;
            public int IndexEatGround = 1;
            /// <summary>
            /// A float offset with an initial value of 0.1.
            /// </summary>
            public float FromUnderGroundStartOffSet = 0.1f;
            /// <summary>
            /// Both animation-state lists start as empty lists instead of null, so a loop over them
            /// sees zero entries when nothing is supplied.
            /// </summary>
            public List<JsonPSIAnimalAnimationStateInfo> PSIAnimalAnimationInfosGoingAround = new List<JsonPSIAnimalAnimationStateInfo>();
            /// <summary>
            /// The combat list uses the same JsonPSIAnimalAnimationStateInfo element type as the
            /// normal list, so one entry shape serves both.
            /// </summary>
            public List<JsonPSIAnimalAnimationStateInfo> PSIAnimalAnimationInfosGoingAroundCombat = new List<JsonPSIAnimalAnimationStateInfo>();
        }

        /// <summary>
        /// The [Serializable] attribute marks the class for serializers that require it, and every
        /// field is public so it can be read and written directly.
        /// </summary>
        [Serializable]
        public class JsonPSICreatureStaticPositionInfo
        {
            /// <summary>
            /// The flags and the two jump probabilities have no initializer, so they start as false
            /// and 0.
            /// </summary>
            public bool IsStatic;
            public bool IsSpawnDespawn;
            public bool IsRemoveTerrainGrass;
            public bool IsCanBreakThroughConstructions;
            public bool IsCanMakeJump;
            public float JumpProbabilityNormal;
            public float JumpProbabilityCombat;
            /// <summary>
            /// Audio key strings have no initializer and stay null unless assigned.
            /// </summary>
            public string AudioKeyFromUnderGround;
            public string AudioKeyToUnderGround;
            /// <summary>
            /// Timing defaults are 5 for a jump, 1.8 for the active part and 4 for watching a job;
            /// this class does not fix their units.
            /// </summary>
            public float TimeJump = 5f;
            public float TimeActiveJump = 1.8f;
            public float TimeJobWatch = 4f;
            /// <summary>
            /// Search ranges are whole numbers with defaults of 8 for navigation and 6 otherwise.
            /// </summary>
            public int RangeNavSearch = 8;
            public int RangeDefaultSearch = 6;
        }

        [Serializable]
        public class JsonPSICreatureAsItemInfo
        {
            /// <summary>
            /// Both flags start false.
            /// </summary>
            public bool IsNotTransportableWeight;
            public bool IsButcherStatic;
        }

        [Serializable]
        public class JsonPSIAnimalAnimationStateInfo
        {
            /// <summary>
            /// The state name has no default and stays null until assigned.
            /// </summary>
            public string AnimationStateName;
            /// <summary>
            /// Probability and Index start at 0 unless set.
            /// </summary>
            public float Probability;
            public int Index;
            /// <summary>
            /// This list has no initializer, unlike most lists here. It stays null unless the
            /// loaded data assigns it, so readers must handle null.
            /// </summary>
            public List<string> LanguageKeysDoing;
        }

        [Serializable]
        public class JsonPSIAnimalLookInfo
        {
            /// <summary>
            /// Starts as an empty list of texture names.
            /// </summary>
            public List<string> TexturesBloodEffects = new List<string>();
        }

        [Serializable]
        public class JsonPSITameInfo
        {
            /// <summary>
            /// The required skill level starts at 0, so with no data no minimum applies from this
            /// field.
            /// </summary>
            public int MinSkillLevelRequiered;
            /// <summary>
            /// Taming starts as allowed (true). A false value has to be set explicitly.
            /// </summary>
            public bool IsTameValid = true;
            /// <summary>
            /// Defaults: skill value 500 and base chance 0.5 when petting, and the trust container
            /// key "default".
            /// </summary>
            public int SkillValueOnPet = 500;
            public float BaseChanceOnPet = 0.5f;
            public string KeyNpcTrustInfoContainer = "default";
            /// <summary>
            /// Lure defaults are item id 1295 with a count of 15, a trust change of -25 on
            /// lock-immobilized, and a cap of 100 pets per player.
            /// </summary>
            public int ItemIDLure = 1295;
            public int ItemCountLure = 15;
            public int TrustValueOnLockImmobilized = -25;
            public int MaxPetsPerPlayer = 100;
        }

        [Serializable]
        public partial class JsonPSIPetInfo
        {
            /// <summary>
            /// Each Vector2 holds two floats. The constructor below sets both pairs and both
            /// distances.
            /// </summary>
            public Vector2 JobTimeRangeDefault;
            public Vector2 JobTimeRangeDefend;
            public int JobDistanceDefault;
            public int JobDistanceDefend;

            /// <summary>
            /// Defaults are set in the constructor rather than in field initializers. After it
            /// runs, the default job has distance 10 and time pair (25, 45), and the defend job has
            /// distance 5 and time pair (10, 15).
            /// </summary>
            public JsonPSIPetInfo()
            {
                JobDistanceDefault = 10;
                JobTimeRangeDefault = new Vector2(25f, 45f);
                JobDistanceDefend = 5;
                JobTimeRangeDefend = new Vector2(10f, 15f);
            }
        }

        [Serializable]
        public class JsonPSICreatureCorpseInfo
        {
            /// <summary>
            /// Corpse defaults mix types: MaxValue 100 and ConsumeValueEatan 30 are ints, while
            /// TimeConsume 30 and ConsumeValue 2400 are floats.
            /// </summary>
            public int MaxValue = 100;
            public float TimeConsume = 30f;
            public float ConsumeValue = 2400f;
            public int ConsumeValueEatan = 30;
        }

        [Serializable]
        public class JsonPSILikeTemperature
        {
            /// <summary>
            /// Both bounds start at 0, so when neither is set the span is the single value 0.
            /// </summary>
            public float MinTemperature;
            public float MaxTemperature;
        }

        [Serializable]
        public class JsonPSITerrainGrass
        {
            /// <summary>
            /// Material name string; Meshes and Textures start as empty lists.
            /// </summary>
            public string Material;
            public List<string> Meshes = new List<string>();
            public List<string> Textures = new List<string>();
        }
    }

    /// <summary>
    /// This class is private, so only code inside ItemLoader can use it. It wraps the technology
    /// list as one object.
    /// </summary>
    [Serializable]
    private class JsonScienceFieldContrainer
    {
        public List<JsonTechnology> JsonTechnologies = new List<JsonTechnology>();
    }

    [Serializable]
    private class JsonTechnology
    {
        /// <summary>
        /// The integer ID and the string Key both identify a technology. Title, Description and the
        /// two sprite names are plain strings.
        /// </summary>
        public int ID;
        public string Key;
        public string Title;
        public string Description;
        public string SpriteValid;
        public string SpriteInvalid;
        /// <summary>
        /// The three lock and ignore flags start false.
        /// </summary>
        public bool IsLockedByVersion;
        public bool IsLockedByDemo;
        public bool IsIgnore;
        public string SectionType;
        /// <summary>
        /// Vector2Int stores integer x and y and starts at (0, 0).
        /// </summary>
        public Vector2Int TechnologyTreePosition;
        /// <summary>
        /// PanelId starts as the string "default".
        /// </summary>
        public string PanelId = "default";
        /// <summary>
        /// The list of required integer ids starts empty. The point and lock info lists also start
        /// empty.
        /// </summary>
        public List<int> RequiredTechnologyFields = new List<int>();
        public List<JsonTechnologyPointInfo> TechnologyPointInfos = new List<JsonTechnologyPointInfo>();
        public List<JsonTechnologyLockInfo> TechnologyLockInfos = new List<JsonTechnologyLockInfo>();

        [Serializable]
        public class JsonTechnologyPointInfo
        {
            /// <summary>
            /// SciencePointType is an int. MaxRequiredPoints starts at 1, so an entry that omits it
            /// still needs one point.
            /// </summary>
            public int SciencePointType;
            public int MaxRequiredPoints = 1;
        }

        [Serializable]
        public class JsonTechnologyLockInfo
        {
            /// <summary>
            /// Only the ItemIDs list has an initializer. ItemID and ItemID2 start at 0, and the key
            /// and lock type strings start null.
            /// </summary>
            public int ItemID;
            public int ItemID2;
            public string ItemKey;
            public string ItemLockType;
            public List<int> ItemIDs = new List<int>();
        }
    }

    /// <summary>
    /// A private wrapper holding the list of technology points.
    /// </summary>
    [Serializable]
    private class JsonTechnologyPointContainer
    {
        public List<JsonTechnologyPoint> JsonTechnologyPoints = new List<JsonTechnologyPoint>();
    }

    [Serializable]
    private class JsonTechnologyPoint
    {
        public int ID;
        public string Title;
        public string SpriteValid;
        public string SpriteInvalid;
        /// <summary>
        /// Value and SkillValue are floats that start at 0.
        /// </summary>
        public float Value;
        public float SkillValue;
    }

    /// <summary>
    /// A private wrapper holding technology panels; the class name is used as spelled.
    /// </summary>
    [Serializable]
    private class JsonTechnologPanelContainer
    {
        public List<JsonTechnologyPanel> JsonTechnologyPanels = new List<JsonTechnologyPanel>();
    }

    [Serializable]
    private class JsonTechnologyPanel
    {
        public string Title;
        public string ID;
        /// <summary>
        /// Dimension is a float Vector2, unlike the integer Vector2Int used for tree positions.
        /// </summary>
        public Vector2 Dimension;
        public List<JsonTechnologyPanelSection> TechnologyPanelSections = new List<JsonTechnologyPanelSection>();
    }

    [Serializable]
    private class JsonTechnologyPanelSection
    {
        public string Title;
        public Vector2 Dimension;
        /// <summary>
        /// Enabled and disabled colours are kept as strings. This class does not fix their format.
        /// </summary>
        public string ColorEnabled;
        public string ColorDisabled;
    }

    /// <summary>
    /// Holds two separate lists, one of skill infos and one of attribute-modifier icon entries.
    /// </summary>
    [Serializable]
    private class JsonNpcSkillInfoContainer
    {
        public List<JsonNpcSkillInfo> JsonNpcSkillInfos = new List<JsonNpcSkillInfo>();
        public List<JsonAttModIconInfo> JsonAttModIconInfos = new List<JsonAttModIconInfo>();
    }

    [Serializable]
    private class JsonNpcSkillInfo
    {
        public int ID;
        public string Title;
        public string Description;
        public string SpriteValid;
        public string SpriteInvalid;
        /// <summary>
        /// Both attribute lists start empty.
        /// </summary>
        public List<JsonNpcAttributeInfo> NpcAttributeInfos = new List<JsonNpcAttributeInfo>();
        public List<JsonNpcSkillInfoAttribute> NpcSkillInfoAttributes = new List<JsonNpcSkillInfoAttribute>();
    }

    [Serializable]
    private class JsonAttModIconInfo
    {
        /// <summary>
        /// Each entry pairs a string key with a sprite name.
        /// </summary>
        public string Key;
        public string Sprite;
    }

    /// <summary>
    /// This class is public, unlike its private neighbours. Public fields of the public classes
    /// JsonNpcTraitInfo and JsonNpcTrustAction use it as a list element type, and C# accessibility
    /// rules require such a type to be at least as accessible as those fields.
    /// </summary>
    [Serializable]
    public class JsonNpcAttributeInfo
    {
        public int ID;
        public string AttrType;
        public int Type;
        public float Value;
        /// <summary>
        /// SkillMultiplier starts at 0.01, and Value starts at 0.
        /// </summary>
        public float SkillMultiplier = 0.01f;
    }

    [Serializable]
    private class JsonNpcSkillInfoAttribute
    {
        /// <summary>
        /// ID is a byte, so it is limited to 0 to 255. RequiredNpcSkillInfos below holds bytes too,
        /// so its ids share that range and type.
        /// </summary>
        public byte ID;
        public string Name;
        public string Description;
        /// <summary>
        /// Position is an integer grid pair, and RequiredPoints starts at 0.
        /// </summary>
        public Vector2Int Position;
        public int RequiredPoints;
        public string SpriteValid;
        public string SpriteInvalid;
        public List<JsonNpcAttributeInfo> NpcAttributeInfos = new List<JsonNpcAttributeInfo>();
        public List<byte> RequiredNpcSkillInfos = new List<byte>();
    }

    /// <summary>
    /// This public container holds trait infos and two conflict lists of the same
    /// JsonNpcTraitConflictInfo type.
    /// </summary>
    [Serializable]
    public class JsonNpcTraitInfoContainer
    {
        public List<JsonNpcTraitInfo> JsonNpcTraitInfos = new List<JsonNpcTraitInfo>();
        public List<JsonNpcTraitConflictInfo> JsonNpcTraitConflictInfos = new List<JsonNpcTraitConflictInfo>();
        public List<JsonNpcTraitConflictInfo> JsonNpcTraitConflictInfosRS = new List<JsonNpcTraitConflictInfo>();
    }

    [Serializable]
    public class JsonNpcTraitInfo
    {
        /// <summary>
        /// The demo lock flag starts false.
        /// </summary>
        public bool IsLockedByDemo;
        /// <summary>
        /// Each trait has an int ID, an int SortIndex and a string Key. TraitType and EffectPoints
        /// are also strings, not numbers.
        /// </summary>
        public int ID;
        public int SortIndex;
        public string Key;
        public string TraitType;
        public string Title;
        public string Description;
        public string EffectPoints;
        /// <summary>
        /// Price is a float that starts at 0. The three AI influence flags start false.
        /// </summary>
        public float Price;
        public bool IsValueInfluencedByAIMelee;
        public bool IsValueInfluencedByAIRange;
        public bool IsValueInfluencedByAIFire;
        /// <summary>
        /// NewGameValue and SpawnValue both start at 10.
        /// </summary>
        public int NewGameValue = 10;
        public int SpawnValue = 10;
        /// <summary>
        /// The job section and skill lists hold strings, while DiscardedMoodIDs holds integer ids.
        /// All of them start empty.
        /// </summary>
        public List<string> DisabledJobSection = new List<string>();
        public List<string> DisabledSkills = new List<string>();
        public List<string> SupportJobSection = new List<string>();
        public List<int> DiscardedMoodIDs = new List<int>();
        public List<JsonNpcAttributeInfo> NpcAttributeInfos = new List<JsonNpcAttributeInfo>();
        /// <summary>
        /// Every sub-info object is created when the trait object is built, so these fields are
        /// non-null from the start.
        /// </summary>
        public JsonNpcTraitKillInfoX NpcTraitKillInfo = new JsonNpcTraitKillInfoX();
        public JsonNpcTraitWeaponInfoX NpcTraitWeaponInfo = new JsonNpcTraitWeaponInfoX();
        public JsonNpcTraitSuppliesInfoX NpcTraitSuppliesInfo = new JsonNpcTraitSuppliesInfoX();
        public JsonNpcTraitScienceInfoX NpcTraitScienceInfo = new JsonNpcTraitScienceInfoX();
        public JsonNpcTraitStatusInfoX NpcTraitStatusInfo = new JsonNpcTraitStatusInfoX();
        public JsonNpcTraitMoodInfoX NpcTraitMoodInfo = new JsonNpcTraitMoodInfoX();
        public JsonNpcTraitConstructionInfoX NpcTraitConstructionInfo = new JsonNpcTraitConstructionInfoX();
        public JsonNpcTraitFarmerInfoX NpcTraitFarmerInfo = new JsonNpcTraitFarmerInfoX();
        public JsonNpcTraitDayNightInfoX NpcTraitDayNightInfo = new JsonNpcTraitDayNightInfoX();
        public JsonNpcTraitRoomInfoX NpcTraitRoomInfo = new JsonNpcTraitRoomInfoX();
        public JsonNpcTraitTradeInfoX NpcTraitTradeInfo = new JsonNpcTraitTradeInfoX();
        public JsonNpcTraitCannibalInfoX NpcTraitCannibalInfo = new JsonNpcTraitCannibalInfoX();
        public JsonNpcTraitRelationShipInfoX NpcTraitRelationShipInfo = new JsonNpcTraitRelationShipInfoX();
        public JsonNpcPrisonerInfoX NpcPrisonerInfo = new JsonNpcPrisonerInfoX();
        public JsonNpcAnimalInfoX NpcAnimalInfoX = new JsonNpcAnimalInfoX();
        public JsonNpcAIEventInfoX NpcAIEventInfo = new JsonNpcAIEventInfoX();

        [Serializable]
        public class JsonNpcAIEventInfoX
        {
            /// <summary>
            /// The breakdown flag starts false and the breakdown id starts at -1.
            /// </summary>
            public bool IsCustomBeakDownEnabled;
            public int CostomAIEventBreakDownID = -1;
        }

        [Serializable]
        public class JsonNpcPrisonerInfoX
        {
            /// <summary>
            /// Three float modifiers that start at 0.
            /// </summary>
            public float PrisonGuardInteractionModifier;
            public float PrisonerInteractionModifier;
            public float PrisonBreakOutModifer;

            /// <summary>
            /// Builds a new NpcTraitInfo.NpcPrisonerInfoX on each call and copies the three
            /// modifiers across by name.
            /// </summary>
            public NpcTraitInfo.NpcPrisonerInfoX Convert()
            {
                return new NpcTraitInfo.NpcPrisonerInfoX
                {
                    PrisonBreakOutModifer = PrisonBreakOutModifer,
                    PrisonerInteractionModifier = PrisonerInteractionModifier,
                    PrisonGuardInteractionModifier = PrisonGuardInteractionModifier
                };
            }
        }

        [Serializable]
        public class JsonNpcAnimalInfoX
        {
            /// <summary>
            /// The class has no fields, so Convert copies nothing. It returns a new
            /// NpcTraitInfo.NpcAnimalInfoX holding whatever that type starts with.
            /// </summary>
            public NpcTraitInfo.NpcAnimalInfoX Convert()
            {
                return new NpcTraitInfo.NpcAnimalInfoX();
            }
        }

        [Serializable]
        public class JsonNpcTraitKillInfoX
        {
            /// <summary>
            /// SMID lists hold integer ids and start empty. The same pattern repeats in the weapon,
            /// supplies, science, day-night and room infos.
            /// </summary>
            public List<int> SMIDsWhenKillEnemyColonist = new List<int>();
            public List<int> SMIDsWhenKillOwnColonist = new List<int>();
            public List<int> SMIDsWhenKillAnimal = new List<int>();
        }

        [Serializable]
        public class JsonNpcTraitWeaponInfoX
        {
            public List<int> SMIDsWhenArmWeapon = new List<int>();
            public List<int> SMIDsWhenUnarmWeapon = new List<int>();
            public List<int> SMIDsWhenArmWeaponFire = new List<int>();
            public List<int> SMIDsWhenUnarmWeaponFire = new List<int>();
        }

        [Serializable]
        public class JsonNpcTraitSuppliesInfoX
        {
            /// <summary>
            /// The flag starts false, and the multiplier and the three range floats start at 0.
            /// </summary>
            public bool IsWantMedicalSupplies;
            public float ColonistMuliplier;
            public float RangeNegative;
            public float RangePositive;
            public float RangeDefault;
            public List<int> SMIDsPositive = new List<int>();
            public List<int> SMIDsNegative = new List<int>();
        }

        [Serializable]
        public class JsonNpcTraitScienceInfoX
        {
            /// <summary>
            /// NotResearchedTime starts at 0 and has no unit fixed here.
            /// </summary>
            public float NotResearchedTime;
            public List<int> SMIDsWhenResearchedTechnology = new List<int>();
            public List<int> SMIDsWhenResearchedPoint = new List<int>();
            public List<int> SMIDsWhenResearchedPointFailed = new List<int>();
            public List<int> SMIDsWhenNotResearchedSince = new List<int>();
            public List<int> SMIDsWhenAllResearched = new List<int>();
        }

        [Serializable]
        public class JsonNpcTraitStatusInfoX
        {
            /// <summary>
            /// The health and view range values are floats that start at 0.
            /// </summary>
            public float HealthAdditon;
            public float ViewRangeModifierWithGlasses;
            public float ViewRangeModifierWithoutGlasses;
            /// <summary>
            /// Schedules holds bytes, so each value is limited to 0 to 255.
            /// </summary>
            public List<byte> Schedules = new List<byte>();
        }

        [Serializable]
        public class JsonNpcTraitMoodInfoX
        {
            /// <summary>
            /// The up and down mood modifiers both start at 0.
            /// </summary>
            public float MoodInfluenceModifierUp;
            public float MoodInfluenceModifierDown;
        }

        [Serializable]
        public class JsonNpcTraitConstructionInfoX
        {
            /// <summary>
            /// An integer value with no initializer, so it starts at 0.
            /// </summary>
            public int MultiFRValue;
        }

        [Serializable]
        public class JsonNpcTraitFarmerInfoX
        {
            /// <summary>
            /// The grow time multiplier starts at 0 unless set.
            /// </summary>
            public float PlantGrowTimeMultiplier;
        }

        [Serializable]
        public class JsonNpcTraitDayNightInfoX
        {
            /// <summary>
            /// The four work speed values start at 0 and split by day, night, rain on and rain off.
            /// </summary>
            public float DayWorkSpeedValue;
            public float NightWorkSpeedValue;
            public float RainOnWorkSpeedValue;
            public float RainOffWorkSpeedValue;
            public List<int> SMIDsWhenRainTrue = new List<int>();
        }

        [Serializable]
        public class JsonNpcTraitRoomInfoX
        {
            /// <summary>
            /// The room wants are integers. The four id lists pair a False and a True case for
            /// windows and for wood-only.
            /// </summary>
            public int WantedSize;
            public int WantedBeautyFactor;
            public int WantedWindows;
            public bool IsOnlyWood;
            public List<int> SMIDsWhenWantedWindowsFalse = new List<int>();
            public List<int> SMIDsWhenWantedWindowsTrue = new List<int>();
            public List<int> SMIDsOnlyWoodFalse = new List<int>();
            public List<int> SMIDsOnlyWoodTrue = new List<int>();
        }

        [Serializable]
        public class JsonNpcTraitTradeInfoX
        {
            /// <summary>
            /// A float price influence that starts at 0.
            /// </summary>
            public float PriceInfluence;
        }

        [Serializable]
        public class JsonNpcTraitCannibalInfoX
        {
            /// <summary>
            /// Cannibal timing defaults are 120 and 60.
            /// </summary>
            public float TimeWantsHumanMeat = 120f;
            public float TimeLeftTrigger = 60f;
        }

        [Serializable]
        public class JsonNpcTraitRelationShipInfoX
        {
            /// <summary>
            /// All six influence flags start false, and the four conversation probabilities start
            /// at 0.
            /// </summary>
            public bool IsShareInteresstInfluence;
            public bool IsShareTraitInfluence;
            public bool IsHatedByAllInfluence;
            public bool IsHatedByAllInfluenceIncludeSameTrait;
            public bool IsLikedByAllInfluence;
            public bool IsLikedByAllInfluenceIncludeSameTrait;
            public float ConversationGoodProbabilityValue;
            public float ConversationComplimentProbabilityValue;
            public float ConversationInsultProbabilityValue;
            public float ConversationInsultFightProbabilityValue;
            /// <summary>
            /// Each influence value and its special SRID start at -1 unless set.
            /// </summary>
            public int ShareInteresstInfluence = -1;
            public int ShareInteresstInfluenceSpecialSRID = -1;
            public int ShareTraitInfluence = -1;
            public int ShareTraitInfluenceSpecialSRID = -1;
            public int HatedByAllInfluence = -1;
            public int HatedByAllInfluenceSpecialSRID = -1;
            public int LikedByAllInfluence = -1;
            public int LikedByAllInfluenceSpecialSRID = -1;
            /// <summary>
            /// Both SRID lists start empty.
            /// </summary>
            public List<int> DiscardedSRIDs = new List<int>();
            public List<int> ImpactedSRIDs = new List<int>();

            /// <summary>
            /// Builds a new NpcTraitInfo.NpcTraitRelationShipInfoX and maps every field to the
            /// member of the same name. Any field added to this class must also be added to this
            /// initializer, or its value is lost in conversion.
            /// </summary>
            public NpcTraitInfo.NpcTraitRelationShipInfoX Convert()
            {
                return new NpcTraitInfo.NpcTraitRelationShipInfoX
                {
                    IsShareInteresstInfluence = IsShareInteresstInfluence,
                    ShareInteresstInfluence = ShareInteresstInfluence,
                    ShareInteresstInfluenceSpecialSRID = ShareInteresstInfluenceSpecialSRID,
                    IsShareTraitInfluence = IsShareTraitInfluence,
                    ShareTraitInfluence = ShareTraitInfluence,
                    ShareTraitInfluenceSpecialSRID = ShareTraitInfluenceSpecialSRID,
                    IsHatedByAllInfluence = IsHatedByAllInfluence,
                    IsHatedByAllInfluenceIncludeSameTrait = IsHatedByAllInfluenceIncludeSameTrait,
                    HatedByAllInfluence = HatedByAllInfluence,
                    HatedByAllInfluenceSpecialSRID = HatedByAllInfluenceSpecialSRID,
                    IsLikedByAllInfluence = IsLikedByAllInfluence,
                    IsLikedByAllInfluenceIncludeSameTrait = IsLikedByAllInfluenceIncludeSameTrait,
                    LikedByAllInfluence = LikedByAllInfluence,
                    LikedByAllInfluenceSpecialSRID = LikedByAllInfluenceSpecialSRID,
                    DiscardedSRIDs = DiscardedSRIDs,
                    ImpactedSRIDs = ImpactedSRIDs,
                    ConversationGoodProbabilityValue = ConversationGoodProbabilityValue,
                    ConversationComplimentProbabilityValue = ConversationComplimentProbabilityValue,
                    ConversationInsultProbabilityValue = ConversationInsultProbabilityValue,
                    ConversationInsultFightProbabilityValue = ConversationInsultFightProbabilityValue
                };
            }
        }
    }

    [Serializable]
    public class JsonNpcTraitConflictInfo
    {
        /// <summary>
        /// A conflict is a pair of two string keys.
        /// </summary>
        public string Key0;
        public string Key1;
    }

    [Serializable]
    public class JsonNpcTrustInfoMainContainer
    {
        /// <summary>
        /// The trust data has two levels: this outer list holds containers, and each container
        /// carries KeyThis and its own list of trust infos.
        /// </summary>
        public List<JsonNpcTrustInfoContainer> JsonNpcTrustInfoContainers = new List<JsonNpcTrustInfoContainer>();
    }

    [Serializable]
    public class JsonNpcTrustInfoContainer
    {
        public string KeyThis;
        public List<JsonNpcTrustInfo> JsonNpcTrustInfos = new List<JsonNpcTrustInfo>();
    }

    [Serializable]
    public class JsonNpcTrustInfo
    {
        public string Title;
        /// <summary>
        /// Equipment, defence and currency values start at 0. TrustRequired starts at 100.
        /// </summary>
        public float EquipmentPoints;
        public float ColonyDefence;
        public float CurrencyPlus;
        public float TrustRequired = 100f;
        public List<JsonNpcTrustAction> NpcTrustActions = new List<JsonNpcTrustAction>();
    }

    [Serializable]
    public class JsonNpcTrustAction
    {
        /// <summary>
        /// TrustActionType is a string, and the numeric action requirements, ranges and time start
        /// at 0.
        /// </summary>
        public string TrustActionType;
        public float RequiredActionPoints;
        public float RangeToColonistsStart;
        public float RangeToColonistsEnd;
        public float Time;
        public string DescriptionMsg;
        public string CommandMsg;
        /// <summary>
        /// Icon and message fields are strings that stay null unless assigned.
        /// </summary>
        public string IconCommandValid;
        public string IconCommandInvalid;
        public string IconNamePanel;
        public string IconSprite;
        public bool IsCreateAnimalAttributeCommandInfo;
        /// <summary>
        /// The corpse wait time starts at 690, and eating decomposing corpses starts as not
        /// allowed.
        /// </summary>
        public float TimeWaitEatCorpse = 690f;
        public bool IsAllowedEatDecompisongCorspe;
        /// <summary>
        /// Starts with a single entry, "animal". The attribute list below starts empty.
        /// </summary>
        public List<string> CorpsesTypesAllowedToEat = new List<string> { "animal" };
        public List<JsonNpcAttributeInfo> NpcAttributeInfos = new List<JsonNpcAttributeInfo>();
    }

    [Serializable]
    public class JsonNpcExpectationInfoContainer
    {
        public List<JsonNpcExpectationInfo> JsonNpcExpectationInfos = new List<JsonNpcExpectationInfo>();
    }

    [Serializable]
    public partial class JsonNpcExpectationInfo
    {
        /// <summary>
        /// Each expectation has an int ID, a string Key and a string ExpectationType. EffectPoints
        /// is a string, as in traits.
        /// </summary>
        public int ID;
        public string Key;
        public string Title;
        public string Description;
        public string ExpectationType;
        public string EffectPoints;
        /// <summary>
        /// All five sub-info objects are created when the expectation is built, so they are
        /// non-null from the start.
        /// </summary>
        public JsonNpcExpectationGeneralInfoX NpcExpectationGeneralInfo = new JsonNpcExpectationGeneralInfoX();
        public JsonNpcExpectationRoomInfoX NpcExpectationRoomInfo = new JsonNpcExpectationRoomInfoX();
        public JsonNpcExpectationRoomFurnitueInfoX NpcExpectationRoomFurnitueInfo = new JsonNpcExpectationRoomFurnitueInfoX();
        public JsonNpcExpectationCommunityRoomInfoX NpcExpectationCommunityRoomInfo = new JsonNpcExpectationCommunityRoomInfoX();
        public JsonNpcExpectationHospitalRoomInfoX NpcExpectationHospitalRoomInfo = new JsonNpcExpectationHospitalRoomInfoX();

        /// <summary>
        /// A static overload chosen by its parameter type, which builds a new community room info
        /// by copying each listed field by name. A null argument throws a NullReferenceException at
        /// the first field read.
        /// </summary>
        public static NpcExpectationInfo.NpcExpectationCommunityRoomInfoX Convert(JsonNpcExpectationCommunityRoomInfoX info)
        {
            return new NpcExpectationInfo.NpcExpectationCommunityRoomInfoX
            {
                WantedSize = info.WantedSize,
                WantedBeautyFactor = info.WantedBeautyFactor,
                WantedEntertainmentValuePerColonist = info.WantedEntertainmentValuePerColonist,
                SMIDRoomSizeSmall = info.SMIDRoomSizeSmall,
                SMIDRoomSizeLarge = info.SMIDRoomSizeLarge,
                SMIDRoomBeautyLow = info.SMIDRoomBeautyLow,
                SMIDRoomBeautyHigh = info.SMIDRoomBeautyHigh,
                SMIDRoomEntertainmentLow = info.SMIDRoomEntertainmentLow,
                SMIDRoomEntertainmentHigh = info.SMIDRoomEntertainmentHigh,
                SMIDRoomUnfinished = info.SMIDRoomUnfinished,
                MinDifferentConstruction = info.MinDifferentConstruction
            };
        }

        /// <summary>
        /// The hospital overload follows the same pattern. It copies bed-related ids and the
        /// beds-per-colonist factor instead of entertainment values.
        /// </summary>
        public static NpcExpectationInfo.NpcExpectationHospitalRoomInfoX Convert(JsonNpcExpectationHospitalRoomInfoX info)
        {
            return new NpcExpectationInfo.NpcExpectationHospitalRoomInfoX
            {
                WantedSize = info.WantedSize,
                WantedBeautyFactor = info.WantedBeautyFactor,
                SMIDRoomSizeSmall = info.SMIDRoomSizeSmall,
                SMIDRoomSizeLarge = info.SMIDRoomSizeLarge,
                SMIDRoomBeautyLow = info.SMIDRoomBeautyLow,
                SMIDRoomBeautyHigh = info.SMIDRoomBeautyHigh,
                SMIDRoomBedsLow = info.SMIDRoomBedsLow,
                SMIDRoomBedsHigh = info.SMIDRoomBedsHigh,
                SMIDRoomUnfinished = info.SMIDRoomUnfinished,
                BedsPerColonitsFactor = info.BedsPerColonitsFactor
            };
        }

        [Serializable]
        public class JsonNpcExpectationGeneralInfoX
        {
            /// <summary>
            /// Both id lists start empty.
            /// </summary>
            public List<int> SMIDsWhenNotMet = new List<int>();
            public List<int> SMIDsWhenMet = new List<int>();
        }

        [Serializable]
        public class JsonNpcExpectationRoomInfoX
        {
            /// <summary>
            /// WantedSize is an int, but WantedBeautyFactor is a float here, while the trait room
            /// info stores WantedBeautyFactor as an int.
            /// </summary>
            public int WantedSize;
            public float WantedBeautyFactor;
            public int SMIDRoomSizeSmall;
            public int SMIDRoomSizeLarge;
            public int SMIDRoomBeautyLow;
            public int SMIDRoomBeautyHigh;
            /// <summary>
            /// The four situation id lists start empty. The single SMID fields above start at 0.
            /// </summary>
            public List<int> SMIDsWhenOpenToNature = new List<int>();
            public List<int> SMIDsWhenNotBedRoom = new List<int>();
            public List<int> SMIDsWhenOpenConnection = new List<int>();
            public List<int> SMIDsWhenOtherColonistShares = new List<int>();
        }
    }
}
