/*
 * Holds the game's settings as static fields on one MonoBehaviour, so any script reads or changes
 * them through the class name without an instance. The fields cover version and save flags,
 * physics layer indices, item ids, option enums paired with their current choice, and graphics,
 * input, audio and limit values. Serializable container classes describe graphics presets, and the
 * lists of them start empty. Helper methods format and compare version numbers, append unit
 * suffixes, print bit masks and clamp text. SetGameMode and SetTechSpeedMode are the methods that
 * set state in other classes (DebugSettings, MainCommandManager, ScienceManager).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Graphics, interface and game settings shared across the game
/// </summary>
public class Settings : MonoBehaviour {

    public const ulong APPID = 0;
    public const string GAMENAME = "AColony";

    /// <summary>
    /// The helpers below print z with at least three digits, so (0, 4, 75) reads as 0.4.075 while x
    /// and y print unpadded.
    /// </summary>
    public static Vector3Int VERSION = new Vector3Int(0, 4, 75);

    public static string SAVEFILES_DELETEALL_MSG = "modifyingThisStringWillDeleteAllSaveFiles1";

    public static bool SAVE_IS_CREATED_NEW_FOLDER = false;
    public static bool SAVE_IS_DELETEALL = false;
    public static bool SAVE_IS_ALLOWED_UPDATE = false;
    public static bool SAVE_IS_UPDATE_COMING = false;
    public static bool SAVE_IS_CORRUPTED_INIT = false;
    public static Vector3Int VERSION_SAVEFILES_ALLOWED = new Vector3Int(0, 1, 0);
    public static string SAVE_NEXT_UPDATE = string.Empty;

    public static bool IS_LANGUAGESELECT_START = false;

    /// <summary>
    /// Copies the value 15 from TPNL_PETS_SHIFT when the class initialises. Being a non-const
    /// static, it can be reassigned at run time, while the constant it came from cannot.
    /// </summary>
    public static int MAX_COLONISTS_PER_PLAYER = Settings.TPNL_PETS_SHIFT;



    /// <summary>
    /// Each layer index is looked up by name through LayerMask.NameToLayer when the class is first
    /// touched. A name that is missing from the project's layer list gives -1, which then flows
    /// into every user of the field.
    /// </summary>
    public static readonly int LAYER_CREATURES = LayerMask.NameToLayer("CreatureLayer");
    public static readonly int LAYER_BUILDCOMPONENT = LayerMask.NameToLayer("Default");
    public static readonly int LAYER_BUILDCOMPONENT_TRANSPARENT = LayerMask.NameToLayer("BuildComponentTransparentLayer");
    public static readonly int LAYER_BUILDCOMPONENT_PRE = LayerMask.NameToLayer("BuildComponentPreLayer");
    public static readonly int LAYER_BUILDCOMPONENT_PRE_TRANSPARENT = LayerMask.NameToLayer("BuildComponentPreTransparentLayer");
    public static readonly int LAYER_BUILD_ROOFZONE = LayerMask.NameToLayer("BuildRoofZoneLayer");
    public static readonly int LAYER_HIGHLIGHT = LayerMask.NameToLayer("HighLightLayer");
    public static readonly int LAYER_BUILD_POWERCABLE = LayerMask.NameToLayer("BuildPowerCableLayer");
    public static readonly int LAYER_HIGHLIGT_POWERCABLE = LayerMask.NameToLayer("HighLightPowerCableLayer");

    public static readonly int LAYER_BUILDCOMPONENT_BATTLEMENTS = LayerMask.NameToLayer("BuildComponentBattlementsLayer");

    public static readonly int LAYER_ITEMS = LayerMask.NameToLayer("ItemLayer");
    public static readonly int LAYER_ITEMS_COMBAT = LayerMask.NameToLayer("ItemLayerCombat");

    public static string NAME = "ZeroTris";
    public static string FIRSTNAME = "Zero";
    public static string LASTNAME = "Tris";

    public static string UNKNOWN = "Unknown";

    public static int ITEMID_CURRENCY = 256;
    public static int ITEMID_ALLQUESTITEMS = 515;

    public static string LAST_UPDATE = string.Empty;

    public static bool IS_EXPERIMENTALMODE = false;

    public static readonly int HUMANWALKHEIGHT = 2;

    /// <summary>
    /// 3000 is Unity's built-in Transparent queue. Lower queues draw first, so construction
    /// materials at 3005 render after ordinary transparent ones.
    /// </summary>
    public static readonly int TRANSPARENT_RENDER_QUEUE = 3000;
    public static readonly int TRANSPARENT_RENDER_QUEUE_CONSTRUCTION = TRANSPARENT_RENDER_QUEUE + 5;

    public const float GRAVITY = 9.81F;
    public const float ROOF_OFFSET = 0.67F;

    #region game

    public static bool IS_CUSTOM_SKYBOX = true;
    public static bool IS_VISUALIZE_ZONES = true;
    public static bool IS_HIGHLIGHT = false;

    public static float SPEED_MODIFIER_FF = 5F;
    public static float SPEED_MODIFIER_FF_TOOLS = 2.0F;
    public static float SPEED_MODIFIER_FF_SPECIAL = 2.0F;
    public static float SPEED_MODIFIER_FF_RAIN = 1.8F;

    public static bool IS_FORCED_PAUSE = false;

    public static float ICON_COUNT_RANGE = 15F;

    #endregion


    #region external things


    public const int TERRAIN_HILL_BORDER = 10;

    public const int FAKE_TREE_BORDER_SIZE = 5;
    public const float FAKE_TREE_DENSITY = 0.12F;

    #endregion


    #region construction priority
    /// <summary>
    /// The move priority sits at this maximum of 9 and the build priority at 0, so the two
    /// blueprint kinds start at opposite ends of the range.
    /// </summary>
    public const int MAX_PRIORITY_CONSTRUCTIONS = 9;
    public static int PRIORITY_BLUEPRINT_BUILD = 0;
    public static int PRIORITY_BLUEPRINT_MOVE = 9;
    public static int PRIORITY_MATERIAL_REPLACE = 3;

    public static readonly string DEFAULT_MSG = "the devidiot forget to place a msg here";
    #endregion


    public static Vector2 PLAYER_ROTATION_X_BORDER = new Vector2(20, 70);

    public static readonly int NPCJOB_MAX_ITEMCONTAINERS = 8;
    public static readonly int NPCJOB_MAX_BUILDCOMPONENTS = TERRAIN_HILL_BORDER;


    public const string KWH = "kWh";
    public const string METER = "m";

    /// <summary>
    /// Bit masks: ALL sets all 32 bits and NONE none. PLAYERS is bit 0 and DEFAULT is bit 31.
    /// PLAYERMAPMASK covers bits 0 to 15, and PETS_SHIFT is a shift count rather than a mask.
    /// </summary>
    public const uint TPNL_ALL = uint.MaxValue;
    public const uint TPNL_NONE = 0;
    public const uint TPNL_PLAYERS = 1u << 0;
    public const uint TPNL_DEFAULT = 1u << 31;
    public const uint TPNL_PLAYERMAPMASK = 0xFFFF;
    public const int TPNL_PETS_SHIFT = 15;

    public const uint ITEM_ISSPECIAL_MASK = 1u;

    public static readonly int MIN_SKILL_LEVEL_FOR_GENERAL_ATTRIBUTES = 0;

    public static bool IS_INVOKE_SLIDER_ACTION = true;

    public static bool IS_SHOW_BLACK_CAVETOP = true;
    public static bool IS_MAIN_CONTROL_HOSTILE_NPCS = false;

    public static bool IS_COMBAT_ATTACK = false;

    public const int CONSTRUCTION_STABLE_DEPTH = 4;
    public const int CONSTRUCTION_RANGE_DEPTH = 8;
    public static bool CONSTRUCTION_MODE_QUAD = true;

    public static bool IS_HIDE_SCIENCEFIELDS = false;

    public static bool IS_IN_TERRAIN_INFO_MENU = false;

    public static bool IS_SHOW_CONSTRUCTIONSYSTEM = false;
    public static bool IS_SHOW_ROOMS = false;

    public static bool IS_SPACE_ACTIVATE_PLAY_MODE = true;

    public static bool IS_STOP_ON_EVENTS_SP = false;

    // items
    public const int ITEM_ID_FLOOR = 30000;
    public const int ITEM_ID_WALL00 = 30200;
    public const int ITEM_ID_WALL01 = 30400;
    public const int ITEM_ID_WALL00WF = 31500;
    public const int ITEM_ID_WALL00CF = 31700;
    public const int ITEM_ID_WALL00DF = 31900;
    public const int ITEM_ID_STAIR00_SFREE = 33000;
    public const int ITEM_ID_STAIR00_SFULL = 33200;
    public const int ITEM_ID_STAIR00_RFULL = 33400;
    public const int ITEM_ID_STAIR00_LFULL = 33600;
    public const int ITEM_ID_ROOF = 34000;
    public const int ITEM_ID_CHIMNEY = 34200;
    public const int ITEM_ID_FENCES = 34400;
    public const int ITEM_ID_BATTLEMENTS = 34600;
    public const int ITEM_ID_POWERCABLE = 29950;

    #region game_system

    /// <summary>
    /// Each option enum below is followed by a static field holding the current choice. The
    /// initializer is the value in effect until something assigns the field.
    /// </summary>
    public enum TEMPERATUREMODE {
        CELSIUS,
        FAHRENHEIT,
        KELVIN,
    }
    public static TEMPERATUREMODE TEMPERATURE_MODE = TEMPERATUREMODE.CELSIUS;

    public enum CURRENCYMODE {
        DOLLAR,
        EURO,
        POUND,
        RUBLE,
    }
    public static CURRENCYMODE CURRENCY_MODE = CURRENCYMODE.DOLLAR;

    public enum ARTILLERY_VIS {
        THIS,
        ALL,
        NONE,
    }
    public static ARTILLERY_VIS ARTILLERY_VISS = ARTILLERY_VIS.THIS;

    public enum LIGHTNINGPROTECTOR_VIS {
        THIS,
        ALL,
        NONE,
    }
    public static LIGHTNINGPROTECTOR_VIS LIGHTNINGPROTECTOR_VISS = LIGHTNINGPROTECTOR_VIS.THIS;

    public enum SPRINKLER_VIS {
        THIS,
        ALL,
        NONE,
    }
    public static SPRINKLER_VIS SPRINKLER_VISS = SPRINKLER_VIS.THIS;

    public static bool AUTO_SAVE_ON_EXIT = true;

    public enum AUTOSAVEMODE {
        HOURS_24,
        HOURS_12,
        HOURS_6,
        OFF,
    }
    public static AUTOSAVEMODE AUTOSAVE_MODE = AUTOSAVEMODE.HOURS_24;

    public enum TOOLTIPMODE {
        S1, // fast
        S2, // normal
        S3, // slow
        S4, // v. slow
        OFF,
    }
    /// <summary>
    /// S2 is the second of four speed steps and is the starting choice. OFF is last, with value 4.
    /// </summary>
    public static TOOLTIPMODE TOOLTIP_MODE = TOOLTIPMODE.S2;

    public enum NPCASSIGNMODE {
        ON,
        OFF,
        // Other names of ON: bed assignments shown.
        ASSIGN_ON = ON,
        /// <summary>
        /// ASSIGN_ON and HOUSE both equal ON (0), so == cannot tell the three apart, and ToString
        /// on that value may return any of the names.
        /// </summary>
        HOUSE = ON,
    }
    public static NPCASSIGNMODE NPCASSIGN_MODE = NPCASSIGNMODE.OFF;

    public enum POWERSYSTEMMODE {
        ALWAYS,
        WHEN_IN_POWER_MODE
    }
    public static POWERSYSTEMMODE POWERSYSTEM_MODE = POWERSYSTEMMODE.WHEN_IN_POWER_MODE;

    public enum EXPLORERMODE {
        OFF,
        ON,
    }
    public static EXPLORERMODE EXPLORER_MODE = EXPLORERMODE.ON;

    public enum TECHSPEEDMODE {
        DEFAULT,
        FAST,
        EXTREMEFAST,
        /// <summary>
        /// NORMAL shares 0 with DEFAULT, so passing NORMAL to SetTechSpeedMode behaves exactly like
        /// DEFAULT.
        /// </summary>
        NORMAL = DEFAULT,
    }
    public static TECHSPEEDMODE TECHSPEED_MODE = TECHSPEEDMODE.DEFAULT;

    public enum TRANSPARENTMODE
    {
        COMBINED,
        OPEN,
        // The mode without the separate cave layer panel.
        OFF = COMBINED,
    }
    /// <summary>
    /// The starting choice is OPEN (1); OFF and COMBINED are one value, 0.
    /// </summary>
    public static TRANSPARENTMODE TRANSPARENT_MODE = TRANSPARENTMODE.OPEN;

    #endregion

    #region graphic

    public static int MXAA = 3;
    public static int FXAA = 1;
    public static int SHADOWS_ON = 1;
    public static int SHADOWS_RES = 3;
    public static int SHADOWS_CAS = 2;
    public static int VSYNC = 0;
    public static int TONEMAPPING = 1;

    public static int COLOREXPOSURE = 2;
    public static int COLORGRADING = 1;

    public static int DEPTHOFFIELD = 1;
    public static float DEPTHOFFIELD_VALUE = 0.6f;

    public static int CLOUDS = 1;
    public static float SHADOW_DISTANCE = 180;
    public static float GRASS_VIEW_RANGE = 150F;
    public static float PLANT_VIEW_RANGE = 150F;
    

    public static float NIGHT_INTENSITY_MULTIPLIER = 0.0F;

    /// <summary>
    /// Serializable, so Unity can store named presets of this class in the inspector or with
    /// JsonUtility. Every field default equals the starting value of the same-named static field
    /// above, with VSYNC matching through the int default 0.
    /// </summary>
    [System.Serializable]
    public class GraphicsQualityContainer {
        public string Title;

        public int MXAA = 3;
        public int FXAA = 1;
        public int SHADOWS_ON = 1;
        public int SHADOWS_RES = 3;
        public int SHADOWS_CAS = 2;
        public int VSYNC;
        public int TONEMAPPING = 1;

        public int COLOREXPOSURE = 2;
        public int COLORGRADING = 1;

        public int DEPTHOFFIELD = 1;
        public float DEPTHOFFIELD_VALUE = 0.6f;

        public int CLOUDS = 1;
        public float SHADOW_DISTANCE = 180;
        public float GRASS_VIEW_RANGE = 150F;
        public float PLANT_VIEW_RANGE = 150F;
    }

    /// <summary>
    /// Defaults: PostExposure, Temperature, Tint and HueShift are 0, and Saturation and Contrast
    /// are 1. Among the channel fields only RX, GY and BZ are 1, where the row letter matches the
    /// column letter.
    /// </summary>
    [System.Serializable]
    public class GraphicsColorGradiendContainer {
        public string Title;

        public float PostExposure;
        public float Temperature;
        public float Tint;
        public float Saturation = 1;
        public float Contrast = 1;
        public float HueShift;
        public float ChannelRX = 1;
        public float ChannelRY;
        public float ChannelRZ;
        public float ChannelGX;
        public float ChannelGY = 1;
        public float ChannelGZ;
        public float ChannelBX;
        public float ChannelBY;
        public float ChannelBZ = 1;
    }

    [System.Serializable]
    public class GraphicsToneMappingContainer {
        public string Title;

        public float BlackIn = -0.0095f;
        public float WhiteIn = 8.75f;
        public float BlackOut = -0.043f;
        public float WhiteOut = 11.53f;
        public float WhiteLevel = 11.23f;
        public float WhiteClip = 7.27f;
    }

    /// <summary>
    /// These preset lists start empty. Indexing one before entries are added throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static List<GraphicsQualityContainer> GraphicsQualityContainers = new List<GraphicsQualityContainer>();

    public static List<GraphicsColorGradiendContainer> GraphicsColorGradiendContainersExposure = new List<GraphicsColorGradiendContainer>();
    public static List<GraphicsColorGradiendContainer> GraphicsColorGradiendContainers = new List<GraphicsColorGradiendContainer>();

    public static List<GraphicsToneMappingContainer> GraphicsToneMappingContainers = new List<GraphicsToneMappingContainer>();

    #endregion

    #region input

    public static float MOVE_SPEED = 24.5F;
    public static float CAMACTION_ROTATION_SPEED = 30F;
    public static float MOUSE_SENSITIVITY_ROTATION = 1.0f;
    public static float MOUSE_SENSITIVITY_ZOOM = 1.0f;

    public static bool IS_JOY = false;


    #endregion

    #region audio

    public static float AUDIO_MASTER = 1.0F;
    public static float AUDIO_MUSIC = 1.0F;
    public static float AUDIO_EFFECTS = 1.0F;
    public static float AUDIO_AMBIENT = 0.0F;
    public static float AUDIO_MUSIC_INGAME = 1.0f;

    #endregion

    #region graphics_extern


    public enum CREATURE_HEALTHPANEL_MODE {
        OFF,
        ALWAYS,
        WHEN_HURT,
    }
    public static CREATURE_HEALTHPANEL_MODE CREATURE_HEALTH_PANEL_MODE = CREATURE_HEALTHPANEL_MODE.WHEN_HURT;

    public enum NPC_NAMEPANEL_MODE {
        OFF,
        ALWAYS,
        WHEN_WORK,
    }
    public static NPC_NAMEPANEL_MODE NPC_NAME_PANEL_MODE = NPC_NAMEPANEL_MODE.ALWAYS;

    public enum ICON_SHOWPANEL_MODE {
        OFF,
        IN_LAYER,
        ALWAYS,
    }
    public static ICON_SHOWPANEL_MODE ICON_SHOW_PANEL_MODE = ICON_SHOWPANEL_MODE.IN_LAYER;

    public enum RELATIONSHIP_ACTIONPENAL_MODE {
        OFF,
        IMPORTANT,
        ALL,
    }
    public static RELATIONSHIP_ACTIONPENAL_MODE RELATIONSHIP_ACTION_PENAL_MODE = RELATIONSHIP_ACTIONPENAL_MODE.IMPORTANT;

    public enum MOOD_ACTIONPENAL_MODE {
        OFF,
        ON,
    }
    public static MOOD_ACTIONPENAL_MODE MOOD_ACTION_PENAL_MODE = MOOD_ACTIONPENAL_MODE.ON;

    public enum TREE_TRANSPARENT_MODE {
        OFF,
        ON,
    }
    public static TREE_TRANSPARENT_MODE TREE_TRANSPARENTMODE = TREE_TRANSPARENT_MODE.ON;

    public enum PET_OVERVIEW_MODE {
        OFF,
        ON,
    }
    public static PET_OVERVIEW_MODE PET_C_OVERVIEW_MODE = PET_OVERVIEW_MODE.ON;

    #endregion

    #region bounderies

    #region jobs

    public static float MAX_JOBS_SHOW_MODIFIER = 0.75F;

    public static int MAX_JOBS_CUTTREE       = 150;
    public static int MAX_JOBS_CUTPLANT      = 150;
    public static int MAX_JOBS_MINEBLOCKS    = 750;
    public static int MAX_JOBS_HUNTANIMALS   = 200;

    public static int MAX_ZONETILES_ITEMS = 200;
    public static int MAX_ZONETILES_PLANTS = 200;

    public static float MAX_ITEMFOUND_SEARCH_SOUROUND = 6F;

    #endregion

    #region niceties

    public static int MAXCHARLIMIT_FIRSTNAME = 12;
    public static int MAXCHARLIMIT_LASTNAME = 12;
    public static int MAXCHARLIMIT_ZONE = 24;
    public static int MAXCHARLIMIT_COLONYNAME = 24;
    public static int MAXCHARLIMIT_WORLDNAME = 24;
    #endregion

    #endregion

    #region armor


    #region combat
    public const bool IS_ARMOR_ENABLED = true;

    #endregion

    #endregion

    #region helper

    /// <summary>
    /// Builds "v 0.4.075" from VERSION (0, 4, 75). A space follows the v, unlike in
    /// ConvertVersionNumWithV. The "000" format only pads, so a z of 1234 still prints as 1234.
    /// </summary>
    public static string GetVersionStrWithV() {
        return "v " + VERSION.x + "." + VERSION.y + "." + VERSION.z.ToString("000");
    }

    /// <summary>
    /// Same text as GetVersionStrWithV without the prefix, e.g. "0.4.075"; ConvertVersionStr parses
    /// it back to (0, 4, 75).
    /// </summary>
    public static string GetVersionStr() {

        return VERSION.x + "." + VERSION.y + "." + VERSION.z.ToString("000");
    }

    public static Vector3Int ConvertVersionStr(string v) {

        string[] split = v.Split('.');

        try {
            return new Vector3Int(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]));
        } catch {
            return new Vector3Int(0, 0, 0);
        }
    }

    /// <summary>
    /// Takes a float Vector3, so x and y use float ToString. (0, 4, 75) gives "0.4.075", but a
    /// fractional 4.5 would print as 4.5.
    /// </summary>
    public static string ConvertVersionNum(Vector3 v) {

        return v.x.ToString() + "." + v.y.ToString() + "." + v.z.ToString("000");
    }

    /// <summary>
    /// Like ConvertVersionNum, but with "v" directly attached, e.g. "v0.4.075", with no space as in
    /// GetVersionStrWithV.
    /// </summary>
    public static string ConvertVersionNumWithV(Vector3 v) {

        return "v" + v.x.ToString() + "." + v.y.ToString() + "." + v.z.ToString("000");
    }

    /// <summary>
    /// Returns true when versionThis is at or above versionCheck. It compares x, then y, then z,
    /// and stops at the first part that differs. (0,4,75) against (0,1,0) is true at y; against
    /// (0,5,0) it is false at y; equal versions reach the end and return true.
    /// </summary>
    public static bool CHECK_VERSION_ABOVE(Vector3Int versionThis, Vector3Int versionCheck) {

        if(versionThis.x < versionCheck.x) {
            return false;

        } else if(versionThis.x > versionCheck.x) {
            return true;
        }

        if(versionThis.y < versionCheck.y) {
            return false;

        } else if(versionThis.y > versionCheck.y) {
            return true;
        }

        if(versionThis.z < versionCheck.z) {
            return false;

        } else if(versionThis.z > versionCheck.z) {
            return true;
        }

        return true;
    }

    /// <summary>
    /// The setters are private and nothing in this class assigns them, so IS_GAMEMODE keeps its
    /// initial true and IS_DEMOMODE its false.
    /// </summary>
    public static bool IS_GAMEMODE { get; private set; } = true;
    public static bool IS_DEMOMODE { get; private set; } = false;

    /// <summary>
    /// Each debug flag is set to the inverse of IS_GAMEMODE. With IS_GAMEMODE true, instant build,
    /// the disabled day-night cycle, unlocking all science items and disabled tree respawn all
    /// become false, and the console is locked.
    /// </summary>
    public static void SetGameMode() { // ENABLE ONLY GAMEMODE FEATURES - USE THIS BEFORE LAUNCH RELEASE

        DebugSettings.IS_INSTANT_BUILD = !IS_GAMEMODE;
        DebugSettings.IS_DAYNIGHTCYCLE_DISABLED = !IS_GAMEMODE;
        DebugSettings.IS_ENABLE_ALL_SCIENCESYSTEM_ITEMS = !IS_GAMEMODE;
        DebugSettings.IS_TREE_RESPAWN_DISABLED = !IS_GAMEMODE;

        MainCommandManager.IS_CONSOLE_LOCKED = IS_GAMEMODE;

    }

    #endregion

    #region strings

    /// <summary>
    /// Appends the unit with no space between, e.g. "12.5" gives "12.5kWh".
    /// </summary>
    public static string CreateKWHString(string value) {

        return value + KWH;
    }
    public static string CreateMeterString(string value) {

        return value + METER;
    }
    /// <summary>
    /// Returns "m" followed by the superscript two (U+00B2), shown as m².
    /// </summary>
    public static string CreateSqaureMeteEnd() {

        return "m\xB2";
    }
    /// <summary>
    /// The int is converted by string concatenation, so 5 gives "5m".
    /// </summary>
    public static string CreateMeterString(int value) {

        return value + METER;
    }

    #endregion

    #region bits

    /// <summary>
    /// Writes the grouped bit string from GetIntByteString through Log.Writeln.
    /// </summary>
    public static void PrintIntInByte(uint test) {

        Log.Writeln(Settings.GetIntByteString(test));
    }


    /// <summary>
    /// Emits all 32 bits starting from bit 0, so the leftmost character is the least significant
    /// bit. For example, 5 gives "10100000 | 00000000 | 00000000 | 00000000".
    /// </summary>
    public static string GetIntByteString(uint bits) {
        string v = string.Empty;
        for(int j = 0; j < 32; j++) {

            // A separator goes in before bits 8, 16 and 24 and never before the first bit, giving
            // four groups of eight.
            if(j != 0 && j % 8 == 0) {
                v += " | ";
            }

            // Tests the lowest bit, then shifts it out. bits is a copy of the argument, so the
            // caller's value stays unchanged.
            bool bit = (bits & 1) == 1;
            bits >>= 1;

            v += bit ? "1" : "0";

        }

        return v;
    }

    /// <summary>
    /// Stores the mode first, because the comparison on the next line reads the stored field. It
    /// then logs the modifier ScienceManager reports, formatted with "0.###", so 0.85 prints as
    /// 0.85 and 1.0 as 1.
    /// </summary>
    public static void SetTechSpeedMode(TECHSPEEDMODE t) {

        TECHSPEED_MODE = t;

        // Only FAST selects 0.85; DEFAULT, NORMAL and EXTREMEFAST all pass 1.0.
        ScienceManager.SetSPValueModifier(TECHSPEED_MODE == TECHSPEEDMODE.FAST ? 0.85f : 1.0f);
        Log.Writeln(Log.INFO, "SP VALUE MODIFIER SET: " + ScienceManager.SP_VALUE_MODIFIER.ToString("0.###"));
    }

    #endregion

    #region textinput fixer

    /// <summary>
    /// Keeps the first limit chars of text. "Colonists" with limit 4 gives "Colo", and text at or
    /// under the limit comes back unchanged. A null text throws, and a negative limit throws from
    /// Substring unless text is empty.
    /// </summary>
    public static string CLAMP_CHARS(string text, int limit) {

        return text.Length > limit ? text.Substring(0, limit) : text;
    }

    #endregion
}
