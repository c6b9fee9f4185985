/*
 * Holds the serializable forms of settings, tutorial progress, sound lists and AI player
 * definitions, plus the converters that turn them into runtime objects. Settings go both ways:
 * JsonInit.Convert copies the static Settings and NTSettings values into a JsonSettings, and
 * SetSettings writes one back. After that copy, two one-shot flags can override the tooltip mode
 * and colour exposure. The sound effect, AI player, faction, clothes colour, material, general
 * colour and breakdown probability converters each read one Json object and build its runtime
 * counterpart. They parse colour strings through ItemLoader.LoadColor and map string keys through
 * manager lookups, while the other classes only hold field or constructor defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;

public static partial class ItemLoader
{


    #region JsonInit


    public partial class JsonInit
    {
        /// <summary>
        /// Builds a JsonSettings snapshot by copying each current static Settings value field by
        /// field. SetSettings reads the same fields back, so a field added to one method must be
        /// added to the other or it will not survive a save and load.
        /// </summary>
        public static JsonSettings Convert()
        {
            // The constructor defaults are overwritten below for every copied field. Only the two
            // flags at the end are set directly instead of being taken from Settings.
            JsonSettings js = new JsonSettings();

            js.AUDIO_MASTER = Settings.AUDIO_MASTER;
            js.AUDIO_MUSIC = Settings.AUDIO_MUSIC;
            js.AUDIO_EFFECTS = Settings.AUDIO_EFFECTS;
            js.AUDIO_AMBIENT = Settings.AUDIO_AMBIENT;
            js.AUDIO_MUSIC_INGAME = Settings.AUDIO_MUSIC_INGAME;

            js.MXAA = Settings.MXAA;
            js.FXAA = Settings.FXAA;
            js.SHADOWS_ON = Settings.SHADOWS_ON;
            js.SHADOWS_RES = Settings.SHADOWS_RES;
            js.SHADOWS_CAS = Settings.SHADOWS_CAS;
            js.VSYNC = Settings.VSYNC;
            js.TONEMAPPING = Settings.TONEMAPPING;
            js.COLOREXPOSURE = Settings.COLOREXPOSURE;
            js.COLORGRADING = Settings.COLORGRADING;
            js.DEPTHOFFIELD = Settings.DEPTHOFFIELD;
            js.DEPTHOFFIELD_VALUE = Settings.DEPTHOFFIELD_VALUE;
            js.CLOUDS = Settings.CLOUDS;
            js.SHADOW_DISTANCE = Settings.SHADOW_DISTANCE;
            js.GRASS_VIEW_RANGE = Settings.GRASS_VIEW_RANGE;
            js.PLANT_VIEW_RANGE = Settings.PLANT_VIEW_RANGE;

            // Coop size is stored as one bool taken from the Steam player limit alone. A limit of
            // 4 gives true, any other value such as 2 or 3 gives false, and MAX_PLAYERS_DIRECT is
            // not read here.
            js.IS_4_COOP = NTSettings.MAX_PLAYERS_STEAM == 4;
            js.TemperatureMode = Settings.TEMPERATURE_MODE;
            js.CurrencyMode = Settings.CURRENCY_MODE;
            js.AutoSaveMode = Settings.AUTOSAVE_MODE;
            js.ToolTipMode = Settings.TOOLTIP_MODE;
            js.CreatureHealthPanelMode = Settings.CREATURE_HEALTH_PANEL_MODE;
            js.NpcNamePanelMode = Settings.NPC_NAME_PANEL_MODE;
            js.IconShowPanelMode = Settings.ICON_SHOW_PANEL_MODE;
            // The Json and Settings names differ here and at the two PENAL modes (ItemCountRange
            // holds ICON_COUNT_RANGE), so pair fields by this code and not by name.
            js.ItemCountRange = Settings.ICON_COUNT_RANGE;
            js.RelationShipActionPanelMode = Settings.RELATIONSHIP_ACTION_PENAL_MODE;
            js.MoodActionPanelMode = Settings.MOOD_ACTION_PENAL_MODE;
            js.PetOverViewMode = Settings.PET_C_OVERVIEW_MODE;
            js.MOVE_SPEED = Settings.MOVE_SPEED;
            js.MOUSE_SENSITIVITY_ZOOM = Settings.MOUSE_SENSITIVITY_ZOOM;
            js.MOUSE_SENSITIVITY_ROTATION = Settings.MOUSE_SENSITIVITY_ROTATION;
            js.CAMACTION_ROTATION_SPEED = Settings.CAMACTION_ROTATION_SPEED;
            js.PLAYER_ROTATION_X_BORDER = Settings.PLAYER_ROTATION_X_BORDER;
            js.IS_JOY = Settings.IS_JOY;
            js.IS_SPACE_ACTIVATE_PLAY_MODE = Settings.IS_SPACE_ACTIVATE_PLAY_MODE;
            js.IS_STOP_ON_EVENTS_SP = Settings.IS_STOP_ON_EVENTS_SP;
            // Both flags are cleared so that a snapshot fed back into SetSettings keeps the user's
            // tooltip mode and exposure. The constructor sets them true, so a freshly constructed
            // JsonSettings, or any record with these flags true, triggers the overrides.
            js.IsChangeTT = false;
            js.IsUpdateGraphics2 = false;

            return js;
        }

        /// <summary>
        /// Applies a JsonSettings to the static Settings and NTSettings, mirroring Convert field
        /// for field. A null argument throws a NullReferenceException on the first read.
        /// </summary>
        public static void SetSettings(JsonSettings j)
        {

            Settings.AUDIO_MASTER = j.AUDIO_MASTER;
            Settings.AUDIO_MUSIC = j.AUDIO_MUSIC;
            Settings.AUDIO_EFFECTS = j.AUDIO_EFFECTS;
            Settings.AUDIO_AMBIENT = j.AUDIO_AMBIENT;
            Settings.AUDIO_MUSIC_INGAME = j.AUDIO_MUSIC_INGAME;
            Settings.MXAA = j.MXAA;
            Settings.FXAA = j.FXAA;
            Settings.SHADOWS_ON = j.SHADOWS_ON;
            Settings.SHADOWS_RES = j.SHADOWS_RES;
            Settings.SHADOWS_CAS = j.SHADOWS_CAS;
            Settings.VSYNC = j.VSYNC;
            Settings.TONEMAPPING = j.TONEMAPPING;
            Settings.COLOREXPOSURE = j.COLOREXPOSURE;
            Settings.COLORGRADING = j.COLORGRADING;
            Settings.DEPTHOFFIELD = j.DEPTHOFFIELD;
            Settings.DEPTHOFFIELD_VALUE = j.DEPTHOFFIELD_VALUE;
            Settings.CLOUDS = j.CLOUDS;
            Settings.SHADOW_DISTANCE = j.SHADOW_DISTANCE;
            Settings.GRASS_VIEW_RANGE = j.GRASS_VIEW_RANGE;
            Settings.PLANT_VIEW_RANGE = j.PLANT_VIEW_RANGE;

            Settings.TEMPERATURE_MODE = j.TemperatureMode;
            Settings.CURRENCY_MODE = j.CurrencyMode;
            Settings.AUTOSAVE_MODE = j.AutoSaveMode;
            Settings.TOOLTIP_MODE = j.ToolTipMode;
            Settings.CREATURE_HEALTH_PANEL_MODE = j.CreatureHealthPanelMode;
            Settings.NPC_NAME_PANEL_MODE = j.NpcNamePanelMode;
            Settings.ICON_SHOW_PANEL_MODE = j.IconShowPanelMode;
            Settings.ICON_COUNT_RANGE = j.ItemCountRange;
            Settings.RELATIONSHIP_ACTION_PENAL_MODE = j.RelationShipActionPanelMode;
            Settings.MOOD_ACTION_PENAL_MODE = j.MoodActionPanelMode;
            Settings.PET_C_OVERVIEW_MODE = j.PetOverViewMode;
            Settings.MOVE_SPEED = j.MOVE_SPEED;
            Settings.MOUSE_SENSITIVITY_ZOOM = j.MOUSE_SENSITIVITY_ZOOM;
            Settings.MOUSE_SENSITIVITY_ROTATION = j.MOUSE_SENSITIVITY_ROTATION;
            Settings.CAMACTION_ROTATION_SPEED = j.CAMACTION_ROTATION_SPEED;
            Settings.IS_JOY = j.IS_JOY;
            Settings.PLAYER_ROTATION_X_BORDER = j.PLAYER_ROTATION_X_BORDER;
            Settings.IS_SPACE_ACTIVATE_PLAY_MODE = j.IS_SPACE_ACTIVATE_PLAY_MODE;
            Settings.IS_STOP_ON_EVENTS_SP = j.IS_STOP_ON_EVENTS_SP;


            // Both player limits are rebuilt from the one bool, so a round trip normalizes them.
            // Steam 4 and Direct 2 comes back as 4 and 4, and Steam 3 comes back as 2 and 2.
            NTSettings.MAX_PLAYERS_STEAM = j.IS_4_COOP ? 4 : 2;
            NTSettings.MAX_PLAYERS_DIRECT = j.IS_4_COOP ? 4 : 2;

            // These overrides run after the plain copy, so they win over j.ToolTipMode. With
            // IsChangeTT true, the saved tooltip mode is dropped and S3 is used.
            if (j.IsChangeTT)
            {
                Settings.TOOLTIP_MODE = Settings.TOOLTIPMODE.S3;
            }

            // Same ordering reason as above: with IsUpdateGraphics2 true, a saved COLOREXPOSURE
            // of, say, 2 is replaced by 4, which equals the constructor default.
            if (j.IsUpdateGraphics2 == true)
            {
                Settings.COLOREXPOSURE = 4;
            }
        }

        /// <summary>
        /// Serializable record of tutorial progress: three lists of string keys, one trigger state
        /// per tutorial topic, and one cooldown timer. Every member is created at declaration, so a
        /// new instance holds no null fields.
        /// </summary>
        [Serializable]
        public class JsonTutorial
        {
            /// <summary>
            /// The lists start empty, and nothing here prevents duplicate keys.
            /// </summary>
            public List<string> UsedHintKeys = new List<string>();
            public List<string> AlreadyTriggeredTutorialSections = new List<string>();
            public List<string> AlreadyReadTutorialSections = new List<string>();

            public JsonTutorialTrigger tTriggerColonistRequest = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerCombat = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerUpgradedWeapon = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerPet = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerSquad = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerPrisoner = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerStatus = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerTrader = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerRoomOccupancy = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerCommunityRoom = new JsonTutorialTrigger();
            public JsonTutorialTrigger tTriggerHospitalRoom = new JsonTutorialTrigger();

            /// <summary>
            /// Created at declaration, so a new instance never holds null here.
            /// </summary>
            public SaveNTTimerCoolDown ntTimerCoolDownPetsStart = new SaveNTTimerCoolDown();

            public JsonTutorial()
            {
            }
        }

        /// <summary>
        /// State for one trigger: a time float and a started flag, which default to 0 and false.
        /// </summary>
        [Serializable]
        public class JsonTutorialTrigger
        {
            public float CurrentTime;
            public bool IsStart;
        }



        [Serializable]
        public partial class JsonSettings
        {
            /// <summary>
            /// Two values kept in one Vector2; the constructor sets it to (20, 70).
            /// </summary>
            public Vector2 PLAYER_ROTATION_X_BORDER;
            public float AUDIO_MASTER;
            public float AUDIO_MUSIC;
            public float AUDIO_EFFECTS;
            public float AUDIO_AMBIENT;
            public float AUDIO_MUSIC_INGAME;
            /// <summary>
            /// Graphics options are stored as the same ints and floats that Settings holds. Nothing
            /// checks their range on load, so whatever the record contains goes straight into
            /// Settings through SetSettings.
            /// </summary>
            public int MXAA;
            public int FXAA;
            public int SHADOWS_ON;
            public int SHADOWS_RES;
            public int SHADOWS_CAS;
            public int VSYNC;
            public int TONEMAPPING;
            public int COLOREXPOSURE;
            public int COLORGRADING;
            public int CLOUDS;
            public int DEPTHOFFIELD;
            public float DEPTHOFFIELD_VALUE;
            public float SHADOW_DISTANCE;
            public float GRASS_VIEW_RANGE;
            public float PLANT_VIEW_RANGE;
            /// <summary>
            /// Encodes both NTSettings player limits as one bool; SetSettings turns true into 4 and
            /// false into 2.
            /// </summary>
            public bool IS_4_COOP;
            public Settings.TEMPERATUREMODE TemperatureMode;
            public Settings.CURRENCYMODE CurrencyMode;
            public Settings.AUTOSAVEMODE AutoSaveMode;
            public Settings.TOOLTIPMODE ToolTipMode;
            public Settings.CREATURE_HEALTHPANEL_MODE CreatureHealthPanelMode;
            public Settings.NPC_NAMEPANEL_MODE NpcNamePanelMode;
            public Settings.ICON_SHOWPANEL_MODE IconShowPanelMode;
            public Settings.RELATIONSHIP_ACTIONPENAL_MODE RelationShipActionPanelMode;
            public Settings.MOOD_ACTIONPENAL_MODE MoodActionPanelMode;
            public Settings.PET_OVERVIEW_MODE PetOverViewMode;
            public float ItemCountRange;
            public float MOVE_SPEED;
            public float CAMACTION_ROTATION_SPEED;
            public float MOUSE_SENSITIVITY_ROTATION;
            public float MOUSE_SENSITIVITY_ZOOM;
            public bool IS_JOY;
            public bool IS_SPACE_ACTIVATE_PLAY_MODE;
            public bool IS_STOP_ON_EVENTS_SP;

            /// <summary>
            /// One-shot flags read only by SetSettings; Convert always writes them false.
            /// </summary>
            public bool IsChangeTT;
            public bool IsUpdateGraphics2;

            /// <summary>
            /// Defaults for a new settings record. Fields not assigned here keep their type
            /// defaults: AUDIO_AMBIENT and VSYNC are 0, and IS_4_COOP, IS_JOY and
            /// IS_STOP_ON_EVENTS_SP are false. The temperature, currency and autosave modes take
            /// their enum's zero value.
            /// </summary>
            public JsonSettings()
            {
                //SOUND
                AUDIO_MASTER = 1f;
                AUDIO_MUSIC = 1f;
                AUDIO_EFFECTS = 1f;
                AUDIO_MUSIC_INGAME = 1f;
                //GRAPHICS
                MXAA = 3;
                FXAA = 1;
                SHADOWS_ON = 1;
                SHADOWS_RES = 3;
                SHADOWS_CAS = 2;
                TONEMAPPING = 1;
                COLOREXPOSURE = 4;
                COLORGRADING = 1;
                CLOUDS = 1;
                DEPTHOFFIELD = 1;
                DEPTHOFFIELD_VALUE = 0.6f;
                SHADOW_DISTANCE = 180;
                GRASS_VIEW_RANGE = 150;
                PLANT_VIEW_RANGE = 150;

                //UI
                ToolTipMode = Settings.TOOLTIPMODE.S3;
                CreatureHealthPanelMode = Settings.CREATURE_HEALTHPANEL_MODE.WHEN_HURT;
                NpcNamePanelMode = Settings.NPC_NAMEPANEL_MODE.ALWAYS;
                IconShowPanelMode = Settings.ICON_SHOWPANEL_MODE.ALWAYS;
                RelationShipActionPanelMode = Settings.RELATIONSHIP_ACTIONPENAL_MODE.IMPORTANT;
                MoodActionPanelMode = Settings.MOOD_ACTIONPENAL_MODE.ON;
                PetOverViewMode = Settings.PET_OVERVIEW_MODE.ON;
                ItemCountRange = 15f;
                //CAM
                MOVE_SPEED = 24.5f;
                CAMACTION_ROTATION_SPEED = 30f;
                MOUSE_SENSITIVITY_ROTATION = 1.0f;
                MOUSE_SENSITIVITY_ZOOM = 1.0f;
                PLAYER_ROTATION_X_BORDER = new Vector2(20f, 70f);
                IS_SPACE_ACTIVATE_PLAY_MODE = true;

                // Both flags default to true, so applying a new default record through SetSettings
                // also forces tooltip mode S3 and exposure 4. These defaults already hold those
                // values.
                IsChangeTT = true;

                IsUpdateGraphics2 = true;
            }
        }



    }

    /// <summary>
    /// Plain class with an update flag and a date text; the constructor ensures UpdateDate is not
    /// null on a new instance.
    /// </summary>
    class JsonInitUpdate
    {
        public bool IsUpdateComing;
        public string UpdateDate;

        public JsonInitUpdate()
        {
            UpdateDate = string.Empty;
        }
    }
    #endregion

    #region SFXInfo (List)
    /// <summary>
    /// Wrapper whose single list holds the sound effect info entries; the list starts empty.
    /// </summary>
    [Serializable]
    public class JsonSFXInfoContainer
    {
        public List<JsonSFXInfo> JsonSFXInfos = new List<JsonSFXInfo>();
    }

    [Serializable]
    public class JsonSFXInfo
    {
        public string Key;

        /// <summary>
        /// Created at declaration, so Convert can pass it on for a newly built entry without a null
        /// check.
        /// </summary>
        public ItemLoader.JsonPSI.JsonPSIAudioInfo PSIAudioInfo = new JsonPSI.JsonPSIAudioInfo();

        /// <summary>
        /// Copies Key and converts the nested audio info through JsonPSI.Convert. A null j throws
        /// at the read of j.Key.
        /// </summary>
        public static TSfxInfo Convert(JsonSFXInfo j)
        {
            TSfxInfo t = new TSfxInfo();

            t.Key = j.Key;
            t.PSIAudioInfo = ItemLoader.JsonPSI.Convert(j.PSIAudioInfo);
            return t;
        }
    }

    #endregion
    #region BGM Info (List)
    /// <summary>
    /// Wrapper list for background music entries, starting empty.
    /// </summary>
    [Serializable]
    public class JsonBGMContainer
    {
        public List<JsonBGM> JsonBGMs = new List<JsonBGM>();
    }

    [Serializable]
    public class JsonBGM
    {
        public string Key;
        public string SFXKey;
        public string Title;

        /// <summary>
        /// On a new entry the fade values start at 0 and Volume at 1; nothing here converts or
        /// clamps them.
        /// </summary>
        public float FadeStart;
        public float FadeEnd;
        public float Volume = 1f;
    }

    #endregion
    #region SAS Info (List)
    /// <summary>
    /// Wrapper list for entries that pair a key with an SFX key and a volume that defaults to 1.
    /// </summary>
    [Serializable]
    public class JsonSASContainer
    {
        public List<JsonSAS> JsonSASs = new List<JsonSAS>();
    }

    [Serializable]
    public class JsonSAS
    {
        public string Key;
        public string SFXKey;
        public float Volume = 1f;
    }
    #endregion

    #region SFX Info (List)
    /// <summary>
    /// Wrapper list for plain pairs of a key and an SFX string, with no conversion step in this
    /// file.
    /// </summary>
    [Serializable]
    public class JsonSFXContainer
    {
        public List<JsonSFX> JsonSFXs = new List<JsonSFX>();
    }

    [Serializable]
    public class JsonSFX
    {
        public string Key;
        public string SFX;
    }
    #endregion

    #region AIPlayerContainer
    /// <summary>
    /// Top-level AI player record made of four independent lists: colour sets, players, diplomacy
    /// connections and tech key lists. Nothing here links entries across the lists.
    /// </summary>
    [Serializable]
    public class JsonAIPlayerContainer
    {
        public List<JsonAIPlayers.JsonAIPlayerGeneralColorContainer> JsonAIPlayerGeneralColorContainers = new List<JsonAIPlayers.JsonAIPlayerGeneralColorContainer>();
        public List<JsonAIPlayers.JsonAIPlayer> JsonAIPlayers = new List<JsonAIPlayers.JsonAIPlayer>();
        public List<JsonAIPlayers.JsonAIPlayerDiplomacyConnection> JsonAIPlayerDiplomacyConnections = new List<JsonAIPlayers.JsonAIPlayerDiplomacyConnection>();
        public List<JsonAIPlayers.JsonAIPlayerTechKey> JsonAIPlayerTechKeys = new List<JsonAIPlayers.JsonAIPlayerTechKey>();
    }

    [Serializable]
    public partial class JsonAIPlayers
    {

        /// <summary>
        /// One diplomacy record per MyID. IDs and DiplomacyTypes are separate lists, and nothing
        /// here checks that they have the same length.
        /// </summary>
        [Serializable]
        public class JsonAIPlayerDiplomacyConnection
        {
            public int MyID;
            public List<int> IDs = new List<int>();
            public List<string> DiplomacyTypes = new List<string>();
        }

        /// <summary>
        /// Pairs a string key with a list of integer tech IDs.
        /// </summary>
        [Serializable]
        public class JsonAIPlayerTechKey
        {
            public string Key;
            public List<int> TechIDs = new List<int>();
        }

        /// <summary>
        /// One AI player definition. Its four nested records are created at declaration, and three
        /// of them have a Convert overload below.
        /// </summary>
        [Serializable]
        public class JsonAIPlayer
        {
            public string Title;
            /// <summary>
            /// A new instance starts with this fixed default key as its colony name.
            /// </summary>
            public string DefaultColonyName = "default_title_colonyname";
            public int DiplomacyID;
            public int OwnerID;
            public bool IsPlayer;
            public bool IsNpcsPlayer;

            public JsonAIPlayerClothesColors JsonAIPlayerClothesColors = new JsonAIPlayerClothesColors();
            public JsonAIPlayerMaterialContainer JsonAIPlayerMaterialContainer = new JsonAIPlayerMaterialContainer();
            public JsonAIPlayerMentalBreakDownInfoKS AIPlayerMentalBreakDownInfoKS = new JsonAIPlayerMentalBreakDownInfoKS();
            public JsonAIPlayerFactionInfo AIPlayerFactionInfo = new JsonAIPlayerFactionInfo();

        }

        [Serializable]
        public class JsonAIPlayerFactionInfo
        {
            public string FactionType;
            public string FactionKey;
        }

        [Serializable]
        public class JsonAIPlayerClothesColors
        {
            public List<string> Colors = new List<string>();
        }

        [Serializable]
        public class JsonAIPlayerMaterialContainer
        {
            /// <summary>
            /// Key that Convert looks up through the AIPlayerManager.MCS indexer.
            /// </summary>
            public string MCKey;                     //for AIPlayerContainer JsonAIPlayerContainer
        }

        [Serializable]
        public partial class JsonAIPlayerGeneralColorContainer
        {
            public string Title;
            public string Key;
            /// <summary>
            /// Each colour default is a hex string, and Convert parses every one through
            /// ItemLoader.LoadColor.
            /// </summary>
            public string ColorStartPosition = "#AAAAAAFF";
            public string ColorFactionBanner = "#AAAAAAFF";
            public string ColorAIEventTarget = "#AAAAAAFF";
            public string ColorNpcNamePanels = "#AAAAAAFF";
            public string ColorNpcWatchPanels = "#AAAAAAFF";

            public string ColorItemZone = "#AAAAAAFF";

            public string ColorPlantZone = "#AAAAAAFF";

            public string ColorTradeZone = "#AAAAAAFF";

            public string ColorTerrainJobMineCaves = "#AAAAAAFF";
            public string ColorTerrainJobDestroyBC = "#AAAAAAFF";

            public string ColorBluePrint = "#AAAAAAFF";

            public string ColorPowerCableBluePrint = "#AAAAAAFF";
            public string ColorPowerCableNoPower = "#AAAAAAFF";
            public string ColorPowerCablePower = "#AAAAAAFF";
            public string ColorPowerCableSwitchOn = "#AAAAAAFF";
            public string ColorPowerCableSwitchOff = "#AAAAAAFF";

            public string ColorPowerConnectorGenerator = "#AAAAAAFF";
            public string ColorPowerConnectorStorage = "#AAAAAAFF";
            public string ColorPowerConnectorConsumer = "#AAAAAAFF";
            public string ColorPowerConnectorPre = "#AAAAAAFF";
            public string ColorPowerConnectorLightningProtector = "#AAAAAAFF";



            public string ColorSpeedPanel = "#1D8300FF";
            public string ColorMenuNamePanels = "#1D8300FF";
            public string ColorEventSlotPanelFO = "#1D8300FF";

            public string ColorLPPre = "#1D8300FF";
            public string ColorLPValid = "#1D8300FF";
            public string ColorLPInvalid = "#1D8300FF";

            public string ColorSprinklerPre = "#1D8300FF";
            public string ColorSprinklerValid = "#1D8300FF";
            public string ColorSprinklerInvalid = "#1D8300FF";

            public string ColorMPControlValid = "#1D8300FF";

            public string ColorBuildComponentIconPanel = "#960000FF";
            public string ColorText = "#960000FF";

            public string ColorNamePanelsPrisoner = "#AAAAAAFF";
            public string ColorIconsPrisoner = "#AAAAAAFF";

            public string ColorAnimalPanelHealthBar = "#960000FF";
            public string ColorAnimalPanelHealthBarHurt = "#960000FF";
            public string ColorAnimalPanelHealthBarWarning = "#960000FF";
            public string ColorAnimalPanelAttackIcon = "#960000FF";
            public string ColorAnimalPanelWarningIcon = "#960000FF";
            public string ColorAnimalPanelJobIcon = "#960000FF";

            /// <summary>
            /// Sets the item, plant and trade zone factor vectors to (1, 0.2, 1). Convert copies
            /// them unchanged into the runtime container, so these are the values a new instance
            /// carries through.
            /// </summary>
            public JsonAIPlayerGeneralColorContainer()
            {
                ItemZoneFactors = new Vector3(1, 0.2f, 1);
                PlantZoneFactors = new Vector3(1, 0.2f, 1);
                TradeZoneFactors = new Vector3(1, 0.2f, 1);
            }
        }

        /// <summary>
        /// Converts the faction record. The FactionType string is mapped through
        /// AIFactionManager.GetMessageTypeOfKey, while FactionKey is copied as is.
        /// </summary>
        public static AIPlayerFactionInfo Convert(JsonAIPlayerFactionInfo j)
        {
            AIPlayerFactionInfo api = new AIPlayerFactionInfo();
            api.FactionType = AIFactionManager.GetMessageTypeOfKey(j.FactionType);
            api.FactionKey = j.FactionKey;
            return api;
        }

        /// <summary>
        /// Parses each colour string in list order with ItemLoader.LoadColor, so the runtime list
        /// gains one entry per string in the same order. An empty list adds nothing.
        /// </summary>
        public static AIPlayerClothesColors Convert(JsonAIPlayerClothesColors j)
        {
            AIPlayerClothesColors acc = new AIPlayerClothesColors();
            for (int i = 0; i < j.Colors.Count; i++)
            {
                acc.Colors.Add(ItemLoader.LoadColor(j.Colors[i]));
            }
            return acc;
        }

        public static AIPlayerMaterialContainer Convert(JsonAIPlayerMaterialContainer j)
        {
            AIPlayerMaterialContainer amc = new AIPlayerMaterialContainer();

            // Resolves the material collection by key through AIPlayerManager.MCS, so the runtime
            // object holds the lookup result and not the key.
            amc.MCs = AIPlayerManager.MCS[j.MCKey];

            return amc;
        }

        /// <summary>
        /// Builds the runtime colour container by parsing every colour string and copying the three
        /// zone factor vectors.
        /// </summary>
        public static AIPlayerGeneralColorContainer Convert(JsonAIPlayerGeneralColorContainer j)
        {
            AIPlayerGeneralColorContainer agcc = new AIPlayerGeneralColorContainer();

            agcc.Title = j.Title;
            agcc.Key = j.Key;
            agcc.ColorStartPosition = ItemLoader.LoadColor(j.ColorStartPosition);
            agcc.ColorFactionBanner = ItemLoader.LoadColor(j.ColorFactionBanner);
            agcc.ColorAIEventTarget = ItemLoader.LoadColor(j.ColorAIEventTarget);
            // Several Json names differ from their runtime names, such as ColorNpcNamePanels to
            // ColorNamePanels, ColorNpcWatchPanels to ColorWatchPanels and
            // ColorTerrainJobMineCaves to ColorTerrainJobMineBlock. Renaming a Json field changes
            // the key the serialized data must use.
            agcc.ColorNamePanels = ItemLoader.LoadColor(j.ColorNpcNamePanels);
            agcc.ColorWatchPanels = ItemLoader.LoadColor(j.ColorNpcWatchPanels);
            agcc.ColorItemZone = ItemLoader.LoadColor(j.ColorItemZone);
            agcc.ItemZoneFactors = j.ItemZoneFactors;
            agcc.ColorPlantZone = ItemLoader.LoadColor(j.ColorPlantZone);
            agcc.PlantZoneFactors = j.PlantZoneFactors;
            agcc.ColorTradeZone = ItemLoader.LoadColor(j.ColorTradeZone);
            agcc.TradeZoneFactors = j.TradeZoneFactors;
            agcc.ColorTerrainJobMineBlock = ItemLoader.LoadColor(j.ColorTerrainJobMineCaves);
            agcc.ColorTerrainJobDestroyBC = ItemLoader.LoadColor(j.ColorTerrainJobDestroyBC);

            agcc.ColorBluePrint = ItemLoader.LoadColor(j.ColorBluePrint);
            agcc.ColorPowerCableBluePrint = ItemLoader.LoadColor(j.ColorPowerCableBluePrint);
            agcc.ColorPowerCableNoPower = ItemLoader.LoadColor(j.ColorPowerCableNoPower);
            agcc.ColorPowerCablePower = ItemLoader.LoadColor(j.ColorPowerCablePower);
            agcc.ColorPowerCableSwitchOn = ItemLoader.LoadColor(j.ColorPowerCableSwitchOn);
            agcc.ColorPowerCableSwitchOff = ItemLoader.LoadColor(j.ColorPowerCableSwitchOff);
            agcc.ColorPowerConnectorGenerator = ItemLoader.LoadColor(j.ColorPowerConnectorGenerator);
            agcc.ColorPowerConnectorStorage = ItemLoader.LoadColor(j.ColorPowerConnectorStorage);
            agcc.ColorPowerConnectorConsumer = ItemLoader.LoadColor(j.ColorPowerConnectorConsumer);
            agcc.ColorPowerConnectorPre = ItemLoader.LoadColor(j.ColorPowerConnectorPre);
            // The Json field spells Lightning while the runtime field spells Lighting; the two
            // sides are paired only by this line.
            agcc.ColorPowerConnectorLightingProtector = ItemLoader.LoadColor(j.ColorPowerConnectorLightningProtector);



            agcc.ColorSpeedPanel = ItemLoader.LoadColor(j.ColorSpeedPanel);
            agcc.ColorMenuNamePanels = ItemLoader.LoadColor(j.ColorMenuNamePanels);
            agcc.ColorEventSlotPanelFO = ItemLoader.LoadColor(j.ColorEventSlotPanelFO);
            agcc.ColorLPPre = ItemLoader.LoadColor(j.ColorLPPre);
            agcc.ColorLPValid = ItemLoader.LoadColor(j.ColorLPValid);
            agcc.ColorLPInvalid = ItemLoader.LoadColor(j.ColorLPInvalid);
            agcc.ColorSprinklerPre = ItemLoader.LoadColor(j.ColorSprinklerPre);
            agcc.ColorSprinklerValid = ItemLoader.LoadColor(j.ColorSprinklerValid);
            agcc.ColorSprinklerInvalid = ItemLoader.LoadColor(j.ColorSprinklerInvalid);
            agcc.ColorMPControlValid = ItemLoader.LoadColor(j.ColorMPControlValid);
            agcc.ColorBuildComponentIconPanel = ItemLoader.LoadColor(j.ColorBuildComponentIconPanel);
            agcc.ColorText = ItemLoader.LoadColor(j.ColorText);

            agcc.ColorNamePanelsPrisoner = ItemLoader.LoadColor(j.ColorNamePanelsPrisoner);
            agcc.ColorIconsPrisoner = ItemLoader.LoadColor(j.ColorIconsPrisoner);

            agcc.ColorAnimalPanelHealthBar = ItemLoader.LoadColor(j.ColorAnimalPanelHealthBar);
            agcc.ColorAnimalPanelHealthBarHurt = ItemLoader.LoadColor(j.ColorAnimalPanelHealthBarHurt);
            agcc.ColorAnimalPanelHealthBarWarning = ItemLoader.LoadColor(j.ColorAnimalPanelHealthBarWarning);
            agcc.ColorAnimalPanelAttackIcon = ItemLoader.LoadColor(j.ColorAnimalPanelAttackIcon);
            agcc.ColorAnimalPanelWarningIcon = ItemLoader.LoadColor(j.ColorAnimalPanelWarningIcon);
            agcc.ColorAnimalPanelJobIcon = ItemLoader.LoadColor(j.ColorAnimalPanelJobIcon);

            return agcc;
        }
    }
    #endregion

    #region AIPlayerMentalBreakDownInfoContainer
    /// <summary>
    /// Top-level list of breakdown info sets, starting empty.
    /// </summary>
    [Serializable]
    public class JsonAIPlayerMentalBreakDownInfoContainer
    {
        public List<JsonAIPlayerMentalBreakDownInfoFull> AIPlayerMentalBreakDownInfoFull = new List<JsonAIPlayerMentalBreakDownInfoFull>();
    }

    [Serializable]
    public class JsonAIPlayerMentalBreakDownInfoFull
    {
        /// <summary>
        /// Identifier of this set, which starts at a default key on a new instance.
        /// </summary>
        public string KeyThis = "default";
        public List<JsonAIPlayerMentalBreakDownInfo> AIPlayerMentalBreakDownInfos = new List<JsonAIPlayerMentalBreakDownInfo>();
    }

    [Serializable]
    public class JsonAIPlayerMentalBreakDownInfoKS //for AIPlayerContainer JsonAIPlayerContainer
    {
        /// <summary>
        /// Key held by each JsonAIPlayer; it also starts at the default key.
        /// </summary>
        public string KeyInfo = "default";
    }

    [Serializable]
    public class JsonAIPlayerMentalBreakDownInfo
    {
        /// <summary>
        /// Each info set starts with the tech key "start" and an empty probability list.
        /// </summary>
        public string AITechKey = "start";
        public List<JsonAIPlayerMentalBreakDownProbability> AIPlayerMentalBreakDownProbabilitys = new List<JsonAIPlayerMentalBreakDownProbability>();
        [Serializable]
        public class JsonAIPlayerMentalBreakDownProbability
        {
            /// <summary>
            /// Type is a string key that Convert maps through
            /// AIControllerNpcBreakDown.GetTypeOfKey. The three probability values start at 1 and
            /// AIEventTime starts at 0.
            /// </summary>
            public string Type;
            public float AIEventTime;
            public float Probability = 1.0f;
            public float ProbabilityDMU = 1.0f;
            public float ProbabilityDMD = 1.0f;
        }

        /// <summary>
        /// Copies the four floats unchanged and maps the Type string to its runtime type. Nothing
        /// here clamps or validates the probabilities.
        /// </summary>
        public static AIPlayerMentalBreakDownInfo.AIPlayerMentalBreakDownProbability Convert(JsonAIPlayerMentalBreakDownInfo.JsonAIPlayerMentalBreakDownProbability j)
        {
            AIPlayerMentalBreakDownInfo.AIPlayerMentalBreakDownProbability ampb = new AIPlayerMentalBreakDownInfo.AIPlayerMentalBreakDownProbability();
            ampb.Probability = j.Probability;
            ampb.ProbabilityDMD = j.ProbabilityDMD;
            ampb.ProbabilityDMU = j.ProbabilityDMU;
            ampb.AIEventTime = j.AIEventTime;
            ampb.Type = AIControllerNpcBreakDown.GetTypeOfKey(j.Type);

            return ampb;
        }

    }



    #endregion
}
