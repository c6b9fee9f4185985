/*
 * Defines serializable data shapes for NPC room expectations, AI radio messages, wildfire and
 * volcano events, animal faces and colours, hair sets, achievements, pictures, tutorial sections
 * and job command icons, all nested in the static ItemLoader. Container classes hold lists of
 * entry classes, so each shape mirrors a nested data document built from lists of records. Some
 * entry classes carry static Convert methods that build the matching runtime info objects field by
 * field. These methods walk nested lists by calling same-named overloads. Field initializers give
 * each new instance its starting values, such as a weight of 1 or an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public static partial class ItemLoader {
    // =========================================================
    // =================== EXPECTATION INFO ====================
    // =========================================================

    public partial class JsonNpcExpectationInfo
    {
        /// <summary>
        /// Holds two lists of weighted entries, one picked by numeric ID and one by string key, and
        /// keeps separate SMID lists for the met and not-met outcomes.
        /// </summary>
        [System.Serializable]
        public class JsonNpcExpectationRoomFurnitueInfoX
        {
            /// <summary>
            /// Lists start empty rather than null, so a fresh instance can be iterated without a
            /// null check.
            /// </summary>
            public List<JsonNpcExpectationIDProbabilityInfoX> IDProbabilityInfos =
                new List<JsonNpcExpectationIDProbabilityInfoX>();

            public List<JsonNpcExpectationKeyProbabilityInfoX> KeyProbabilityInfos =
                new List<JsonNpcExpectationKeyProbabilityInfoX>();

            public List<int> SMIDsWhenNotMet = new List<int>();
            public List<int> SMIDsWhenMet = new List<int>();
        }

        [System.Serializable]
        public class JsonNpcExpectationIDProbabilityInfoX
        {
            public int ID;
            /// <summary>
            /// Starts at 1 rather than the int default of 0.
            /// </summary>
            public int Probablity = 1;

            /// <summary>
            /// Maps each JSON entry to a new runtime entry, copying ID and Probablity in the same
            /// order. An empty input gives an empty list, and a null input makes the foreach throw
            /// NullReferenceException.
            /// </summary>
            public static List<NpcExpectationInfo.NpcExpectationIDProbabilityInfoX> Convert(
                List<JsonNpcExpectationIDProbabilityInfoX> js)
            {
                List<NpcExpectationInfo.NpcExpectationIDProbabilityInfoX> ret =
                    new List<NpcExpectationInfo.NpcExpectationIDProbabilityInfoX>();

                foreach (var j in js)
                {
                    var x = new NpcExpectationInfo.NpcExpectationIDProbabilityInfoX();
                    x.ID = j.ID;
                    x.Probablity = j.Probablity;
                    ret.Add(x);
                }

                return ret;
            }
        }

        /// <summary>
        /// Like the ID entry but keyed by string, with a count range and a list of required AI tech
        /// IDs.
        /// </summary>
        [System.Serializable]
        public class JsonNpcExpectationKeyProbabilityInfoX
        {
            public string Key;
            public int Probablity = 1;
            /// <summary>
            /// Starts as (1, 1) rather than (0, 0). Vector2Int is a struct, so the value Convert
            /// copies is independent of this field.
            /// </summary>
            public Vector2Int CountRange = new Vector2Int(1, 1);
            public List<int> RequiredAITechs = new List<int>();

            /// <summary>
            /// Same per-entry mapping as the ID variant: order is kept, and a null list throws in
            /// the foreach.
            /// </summary>
            public static List<NpcExpectationInfo.NpcExpectationKeyProbabilityInfoX> Convert(
                List<JsonNpcExpectationKeyProbabilityInfoX> js)
            {
                List<NpcExpectationInfo.NpcExpectationKeyProbabilityInfoX> ret =
                    new List<NpcExpectationInfo.NpcExpectationKeyProbabilityInfoX>();

                foreach (var j in js)
                {
                    var x = new NpcExpectationInfo.NpcExpectationKeyProbabilityInfoX();
                    x.Key = j.Key;
                    x.Probablity = j.Probablity;
                    x.CountRange = j.CountRange;
                    // Assigns the list reference itself, so the runtime entry and this JSON entry
                    // share one RequiredAITechs list, and a change made through either is seen by
                    // both.
                    x.RequiredAITechs = j.RequiredAITechs;
                    ret.Add(x);
                }

                return ret;
            }
        }

        /// <summary>
        /// Pairs Wanted size and beauty numbers with SMID fields that come in low/high or
        /// small/large pairs for size, beauty and entertainment, plus one SMID for an unfinished
        /// room.
        /// </summary>
        [System.Serializable]
        public class JsonNpcExpectationCommunityRoomInfoX
        {
            public int WantedSize;
            public float WantedBeautyFactor;

            public int SMIDRoomSizeSmall;
            public int SMIDRoomSizeLarge;

            public int SMIDRoomBeautyLow;
            public int SMIDRoomBeautyHigh;

            public int SMIDRoomEntertainmentLow;
            public int SMIDRoomEntertainmentHigh;

            public int SMIDRoomUnfinished;

            public int MinDifferentConstruction;
            /// <summary>
            /// The only field in this class with a non-zero starting value, 20.
            /// </summary>
            public float WantedEntertainmentValuePerColonist = 20f;
        }

        /// <summary>
        /// Same layout as the community room info, with beds in place of entertainment and
        /// BedsPerColonitsFactor in place of the entertainment value. None of its fields has an
        /// initializer, so every value starts at zero.
        /// </summary>
        [System.Serializable]
        public class JsonNpcExpectationHospitalRoomInfoX
        {
            public int WantedSize;
            public float WantedBeautyFactor;

            public int SMIDRoomSizeSmall;
            public int SMIDRoomSizeLarge;

            public int SMIDRoomBeautyLow;
            public int SMIDRoomBeautyHigh;

            public int SMIDRoomBedsLow;
            public int SMIDRoomBedsHigh;

            public int SMIDRoomUnfinished;

            public float BedsPerColonitsFactor;
        }
    }


    // =========================================================
    // =============== AI RADIO MESSAGE INFO ===================
    // =========================================================

    [System.Serializable]
    public class JsonAIRadioMessagesContainer
    {
        /// <summary>
        /// Top-level list of radio message entries, starting empty.
        /// </summary>
        public List<JsonAIRadioMessageInfo> AIRadioMessageInfos = new List<JsonAIRadioMessageInfo>();
    }

    /// <summary>
    /// Describes a radio message: key, type and sprite names, price and timing numbers, a related
    /// AI event ID with a cooldown, and a list of option controllers keyed by faction string.
    /// </summary>
    [System.Serializable]
    public class JsonAIRadioMessageInfo
    {
        public string KeyThis;
        public string MessageType;
        public string Title;
        public string Sprite;
        public string SpriteInvalid;

        /// <summary>
        /// Starting values for a new instance: PriceGeneral 1, Time 2880, TimeDown 360, TimeSteps
        /// 4, TimePrice 3 and TimeCall 10.
        /// </summary>
        public float PriceGeneral = 1f;
        public float Time = 2880f;
        public float TimeDown = 360f;
        public int TimeSteps = 4;
        public float TimePrice = 3f;
        public float TimeCall = 10f;

        public List<float> PerSlotPrices = new List<float>();

        /// <summary>
        /// Starts at -1 rather than 0, and the cooldown next to it starts at 100.
        /// </summary>
        public int AIEventIDReleated = -1;
        public float AIEventCoolDownTime = 100f;

        public List<JsonAIRadioMessageOptionController> AIRadioMessageOptionControllers =
            new List<JsonAIRadioMessageOptionController>();

        /// <summary>
        /// Pairs a KeyFaction string with its own list of options.
        /// </summary>
        [System.Serializable]
        public class JsonAIRadioMessageOptionController
        {
            public string KeyFaction;
            public List<JsonAIRadioMessageOption> AIRadioMessageOptions =
                new List<JsonAIRadioMessageOption>();
        }

        [System.Serializable]
        public class JsonAIRadioMessageOption
        {
            public string Sprite;
            public string Title;
            public string TradeIcon;
            public bool IsForced;
            public float Price = 1f;
        }

        /// <summary>
        /// Builds the runtime controller by copying KeyFaction and converting each option, in
        /// order, through the option overload below. Overload resolution picks that overload
        /// because the loop variable is a JsonAIRadioMessageOption. Options are added straight to
        /// ret.AIRadioMessageOptions, so the new controller must already hold that list when it is
        /// constructed.
        /// </summary>
        public static AIRadioMessageInfo.AIRadioMessageOptionController Convert(
            JsonAIRadioMessageInfo.JsonAIRadioMessageOptionController j)
        {
            AIRadioMessageInfo.AIRadioMessageOptionController ret =
                new AIRadioMessageInfo.AIRadioMessageOptionController();

            ret.KeyFaction = j.KeyFaction;

            foreach (var jOption in j.AIRadioMessageOptions)
            {
                ret.AIRadioMessageOptions.Add(
                    Convert(jOption));
            }

            return ret;
        }

        /// <summary>
        /// Builds one runtime option. TradeIcon and IsForced are copied as they are, while Title,
        /// Sprite and Price are transformed on the lines below.
        /// </summary>
        public static AIRadioMessageInfo.AIRadioMessageOption Convert(
            JsonAIRadioMessageInfo.JsonAIRadioMessageOption j)
        {
            AIRadioMessageInfo.AIRadioMessageOption ret =
                new AIRadioMessageInfo.AIRadioMessageOption();

            // Title is passed to LanguageManager.GetEntry, and the value it returns is stored
            // instead of the raw data string.
            ret.Title = LanguageManager.GetEntry(j.Title);
            ret.TradeIcon = j.TradeIcon;
            // The sprite name is turned into a loaded sprite by LoadSprite, called with a second
            // argument of false.
            ret.Sprite = LoadSprite(j.Sprite,false);
            // The float is cast to decimal, which keeps at most seven significant digits, then
            // rounded to two places with decimal.Round's default to-even midpoint rule. For
            // example, 1.236f becomes 1.24, while 2.345f becomes 2.345m and then 2.34. A NaN, an
            // infinity or a value beyond decimal's range makes the cast throw OverflowException.
            ret.Price = decimal.Round((decimal)j.Price,2);
            ret.IsForced = j.IsForced;

            return ret;
        }
    }


    // =========================================================
    // ===================== EV EVENTS =========================
    // =========================================================

    [System.Serializable]
    public class JsonEVEventsContainer
    {
        /// <summary>
        /// Separate lists for wildfire and volcano events, both starting empty.
        /// </summary>
        public List<JsonEVEventWildFireInfo> EVEventWildFireInfos = new List<JsonEVEventWildFireInfo>();
        public List<JsonEVEventVolcanoInfo> EVEventVolcanoInfos = new List<JsonEVEventVolcanoInfo>();
    }

    /// <summary>
    /// Pairs a FirePower Vector2 with a KeyThis string.
    /// </summary>
    [System.Serializable]
    public class JsonEVEventWildFireInfo
    {
        public Vector2 FirePower;
        public string KeyThis;
    }

    /// <summary>
    /// Describes one volcano event: its key, an audio key, a WeatherID, an EventTime and a list of
    /// chunk spawn entries. Each chunk entry holds rock spawn entries, and each rock entry has its
    /// own Probability.
    /// </summary>
    [System.Serializable]
    public class JsonEVEventVolcanoInfo
    {
        [System.Serializable]
        public class JsonVolcanoChunkSpawnInfo
        {
            /// <summary>
            /// Kept as a string here; Convert turns it into the runtime type value through
            /// GetypeByKey.
            /// </summary>
            public string Type;

            public string KeyVolcanoChunk;

            public float SpawnOffsetStart;
            public float SpawnOffsetEnd;
            public float SpawnTime;
            public float SpawnRateMapped;
            public Vector2 Speed;

            public JsonPSI.JsonPSIExplosion PSIExplosion;

            public List<JsonVolcanoRockSpawnInfo> VolcanoRockSpawnInfos =
                new List<JsonVolcanoRockSpawnInfo>();
        }

        [System.Serializable]
        public class JsonVolcanoRockSpawnInfo
        {
            public float Probability;
            public int ItemRockID;
            public List<PSIItemUnit> PSIItemUnits =
                new List<PSIItemUnit>();
        }

        public string KeyThis;
        public string KeyAudioVolcanoEruption;
        public int WeatherID;
        public float EventTime;
        public List<JsonVolcanoChunkSpawnInfo> VolcanoChunkSpawnInfos =
            new List<JsonVolcanoChunkSpawnInfo>();

        /// <summary>
        /// Builds a runtime chunk spawn info. It copies the offsets, times, rate and Speed,
        /// resolves Type by key, and converts PSIExplosion through JsonPSI.Convert. It then
        /// converts each rock entry, in order, with the overload below, adding straight to the
        /// runtime object's own list.
        /// </summary>
        public static EVEventVolcanoInfo.VolcanoChunkSpawnInfo Convert(
            JsonEVEventVolcanoInfo.JsonVolcanoChunkSpawnInfo j)
        {
            EVEventVolcanoInfo.VolcanoChunkSpawnInfo ret =
                new EVEventVolcanoInfo.VolcanoChunkSpawnInfo();

            ret.Type =
                EVEventVolcano.VolcanoChunkSpawnController.GetypeByKey(j.Type);

            ret.KeyVolcanoChunk = j.KeyVolcanoChunk;

            ret.SpawnOffsetStart = j.SpawnOffsetStart;
            ret.SpawnOffsetEnd = j.SpawnOffsetEnd;
            ret.SpawnTime = j.SpawnTime;
            ret.SpawnRateMapped = j.SpawnRateMapped;
            ret.Speed = j.Speed;
            ret.PSIExplosion = JsonPSI.Convert(j.PSIExplosion);

            foreach (var jr in j.VolcanoRockSpawnInfos)
            {
                ret.VolcanoRockSpawnInfos.Add(Convert(jr));
            }

            return ret;
        }

        /// <summary>
        /// Copies Probability and ItemRockID for one rock entry.
        /// </summary>
        public static EVEventVolcanoInfo.VolcanoRockSpawnInfo Convert(
            JsonEVEventVolcanoInfo.JsonVolcanoRockSpawnInfo j)
        {
            EVEventVolcanoInfo.VolcanoRockSpawnInfo ret =
                new EVEventVolcanoInfo.VolcanoRockSpawnInfo();

            ret.Probability = j.Probability;
            ret.ItemRockID = j.ItemRockID;
            // The list reference is assigned, so the runtime entry and this JSON entry share one
            // PSIItemUnits list.
            ret.PSIItemUnits = j.PSIItemUnits;

            return ret;
        }
    }


    // =========================================================
    // ================ ANIMAL FACE / COLORS ===================
    // =========================================================

    [System.Serializable]
    class JsonAnimalFaceSetContainer
    {
        /// <summary>
        /// JsonAnimalFaceSetContainer has no access modifier, so as a nested type it is private to
        /// ItemLoader. The same holds for every other class here declared with plain class.
        /// </summary>
        public List<JsonAnimalFaceSet> AnimalFaceSets = new List<JsonAnimalFaceSet>();
        public List<JsonAnimalColorSet> AnimalColorSets = new List<JsonAnimalColorSet>();
        public List<JsonAnimalColorSetIndexer> AnimalColorSetIndexers =
            new List<JsonAnimalColorSetIndexer>();
    }

    /// <summary>
    /// Holds one material name per face state: normal and blinking, angry and blinking, hurt,
    /// sleep, dead and happy.
    /// </summary>
    [System.Serializable]
    class JsonAnimalFaceSet
    {
        public string KeyThis;
        public string MaterialNormal;
        public string MaterialNormalBlink;
        public string MaterialAngry;
        public string MaterialAngryBlink;
        public string MaterialHurt;
        public string MaterialSleep;
        public string MaterialDead;
        public string MaterialHappy;
    }

    /// <summary>
    /// Keeps string colours, bool flags and float values in three separate lists, each starting
    /// empty.
    /// </summary>
    [System.Serializable]
    class JsonAnimalColorSet
    {
        public string KeyThis;
        public List<string> Colors = new List<string>();
        public List<bool> Valids = new List<bool>();
        public List<float> SpawnC = new List<float>();
    }

    [System.Serializable]
    class JsonAnimalColorSetIndexer
    {
        public string KeyThis;
        public bool IsDefault;
        /// <summary>
        /// Each entry packs three integers into one Vector3Int.
        /// </summary>
        public List<Vector3Int> ColorIndexSets =
            new List<Vector3Int>();
    }


    // =========================================================
    // ================= NPC HAIR SETS =========================
    // =========================================================

    [System.Serializable]
    class JsonColonistCreatorContainer
    {
        /// <summary>
        /// Male and female hair sets sit in two separate lists of the same JsonNpcHairSet shape.
        /// </summary>
        public List<JsonNpcHairSet> NpcHairSetsMale =
            new List<JsonNpcHairSet>();
        public List<JsonNpcHairSet> NpcHairSetsFemale =
            new List<JsonNpcHairSet>();
    }

    [System.Serializable]
    class JsonNpcHairSet
    {
        public int ID;
        public string Title;
        public string SpriteSprite;
        public string TextureSprite;
        public string ItemSprite;
        public string TextureHair;
    }


    // =========================================================
    // ======================= JSON ACHIEVEMENTS ===============
    // =========================================================

    [System.Serializable]
    public class JsonAchivementsContainer
    {
        public List<JsonAchievementGoal> AchievementGoals =
            new List<JsonAchievementGoal>();
    }

    /// <summary>
    /// Each goal carries its verify type as a string, next to a list of goal infos.
    /// </summary>
    [System.Serializable]
    public class JsonAchievementGoal
    {
        public string KeyThis;
        public string Title;
        public string AchievementVerifyType;
        public List<JsonAchivementGoalInfo> AchievementGoalInfos =
            new List<JsonAchivementGoalInfo>();
    }

    [System.Serializable]
    public class JsonAchivementGoalInfo
    {
        /// <summary>
        /// AchivemenGoal is a string. The other fields are grouped by suffix: Default (item ID,
        /// count, value), SE (item ID, value), and the BuildComponent and DefaultCombined item IDs.
        /// </summary>
        public string AchivemenGoal;

        public int ItemIDDefault;
        public int CountDefault;
        public float ValueDefault;

        public int ItemIDSE;
        public float ValueSE;

        public int ItemIDBuildComponent;
        public int ItemIDDefaultCombined;
    }


    // =========================================================
    // ======================= JSON PICTURES ===================
    // =========================================================

    [System.Serializable]
    public class JsonPictureInfosContainer
    {
        public List<JsonPictureInfo> PictureInfos =
            new List<JsonPictureInfo>();
    }

    [System.Serializable]
    public class JsonPictureInfo
    {
        public string Key;
        public string Title;
        public string SpriteIcon;
        public string SpriteIconLocked;
        public string TexturePicture;
        public string PictureType;
        public string PictureSection;

        /// <summary>
        /// An achievement requirement is stored as a flag plus a key string.
        /// </summary>
        public bool IsAchivementRequired;
        public string AchievementKey;
    }



    // =========================================================
    // ======================= TUTORIAL ========================
    // =========================================================

    [System.Serializable]
    public class JsonTutorialContainer
    {
        /// <summary>
        /// Top-level list of tutorial sections, starting empty.
        /// </summary>
        public List<JsonTutorialSection> JsonTutorialSections =
            new List<JsonTutorialSection>();
    }

    /// <summary>
    /// Describes a tutorial section: its Key and Pages count, flags for demo locking, navigation
    /// and visibility, and one IsTriggeredByFirst flag for each trigger kind. It also holds integer
    /// trigger lists and per-page arrow data.
    /// </summary>
    [System.Serializable]
    public class JsonTutorialSection
    {
        [System.Serializable]
        public class JsonTutorialPageInfo
        {
            /// <summary>
            /// PageIndex is stored on each page info, separately from the section's Pages count.
            /// </summary>
            public int PageIndex;

            public List<JsonTutorialSectionArrow> TutorialSectionArrows =
                new List<JsonTutorialSectionArrow>();
        }

        [System.Serializable]
        public class JsonTutorialSectionArrow
        {
            /// <summary>
            /// An arrow's placement is a Vector2 position and a float rotation, stored with its
            /// text and three movement and bounding flags.
            /// </summary>
            public Vector2 Position;
            public float Rotation;
            public string Text;

            public bool IsMovementOn;
            public bool IsBoundRight;
            public bool IsBoundTop;
        }


        public string Key;
        public int Pages;

        public bool IsLockedByDemo;

        public bool IsTriggeredAlways;
        public bool IsAllowPrevSection;
        public bool IsAllowNextSection;

        public bool IsTriggeredByFirstColonistRquest;
        public bool IsTriggeredByFirstCombat;
        public bool IsTriggeredByFirstUpgradedWeapons;
        public bool IsTriggeredByFirstPet;
        public bool IsTriggeredByFirstSquad;
        public bool IsTriggeredByFirstPrisoner;
        public bool IsTriggeredByFirstStatus;
        public bool IsTriggeredByFirstTrader;

        public bool IsTriggeredByFirstCommunityRoom;
        public bool IsTriggeredByFirstRoomOccupancy;
        public bool IsTriggeredByFirstHospitalRoom;

        public bool IsVisibleAlways;

        /// <summary>
        /// Integer ID lists start empty, so a section without such triggers has an empty list
        /// rather than null.
        /// </summary>
        public List<int> TriggersScienceField = new List<int>();
        public List<int> TriggersBuildComponents = new List<int>();
        public List<int> TriggersBuildComponentsBuild = new List<int>();
        public List<int> IsVisibleByScienceField = new List<int>();

        public List<JsonTutorialPageInfo> TutorialPageInfos =
            new List<JsonTutorialPageInfo>();
    }


    // =========================================================
    // =================== NPC JOB COMMAND ICONS ===============
    // =========================================================

    [System.Serializable]
    class JsonNpcJobCommandIconContainer
    {
        /// <summary>
        /// List of job command icons, starting empty.
        /// </summary>
        public List<JsonNpcJobCommandIcon> JsonColonistJobCommandIcons =
            new List<JsonNpcJobCommandIcon>();
    }

    /// <summary>
    /// Pairs an ID with two sprite names, SpriteValid and SpriteInvalid.
    /// </summary>
    [System.Serializable]
    class JsonNpcJobCommandIcon
    {
        public int ID;
        public string SpriteValid;
        public string SpriteInvalid;
    }
}
