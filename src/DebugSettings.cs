/*
 * Global debug switches held as static fields, read and changed elsewhere, plus one owner-id
 * check.
 */
using UnityEngine;

public class DebugSettings : MonoBehaviour
{
    public static bool IS_LIGHTNINGSTRIKE_ONMOUSEHIT = false;
    public static bool IS_WEATHER_DISABLED = false;
    public static bool IS_HIGHLIGHT_BUILDMESHCHUNKS = false;
    public static bool IS_ENABLE_ALL_SCIENCESYSTEM_ITEMS = false;
    public static bool IS_PLAYER_OUT_TERRAINHILLBORDER = false;
    public static bool IS_SHOW_AISECTIONMAP = false;
    public static bool IS_SHOW_AIMAPPOINTS = false;
    public static bool IS_SHOW_EVENTIDS = false;
    public static bool IS_ALLOWED_ATTACK_OWN_COLONISTS = false;
    public static bool IS_DEBUG_SOUND = false;
    public static bool IS_FAKE_OWNER_ID_BUILD = false;
    /// <summary>
    /// Constant, unlike the mutable static switches around it.
    /// </summary>
    public const int ICON_DEBUG_ID_AISECTIONMAP = 0;
    /// <summary>
    /// Defaults to -1 and is only used by IS_FAKE_OWNER.
    /// </summary>
    public static int FAKE_OWNER_ID = -1;
    /// <summary>
    /// True only when IS_FAKE_OWNER_ID_BUILD is set and id equals FAKE_OWNER_ID; with the flag off
    /// it is false for every id.
    /// </summary>
    public static bool IS_FAKE_OWNER(int id)
    {
        return IS_FAKE_OWNER_ID_BUILD && id == FAKE_OWNER_ID;
    }
    public static bool IS_SHOW_CURSORINFO = false;
    public static bool IS_SCIENCE_DIVIDER = false;
    /// <summary>
    /// These switches default to true, while the ones above default to false.
    /// </summary>
    public static bool IS_INSTANT_BUILD = true;
    public static bool IS_DAYNIGHTCYCLE_DISABLED = true;
    public static bool IS_SHOW_CAVEBLOCK_TOPS = true;
    public static bool IS_TREE_RESPAWN_DISABLED = true;
    public static bool IS_NPC_SLEEPING_COMMAND_DISABLED = true;
    public static bool IS_TRIGGER_AIEVENT = true;
    public static bool PRISONERS_INSTANT_JOIN = false;
    public static bool INF_CAGERANGE = false;
    public static bool PERSUADE_PRISONER_INSTANT = false;

    public static float DAY_NIGHT_FACTOR = 0.62f;
}
