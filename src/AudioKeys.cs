/*
 * Gathers the string keys that name sound effects and offers static helpers that pass a key on to
 * AudioManager. Callers pick one of these constants and then call Play, with or without a world
 * position, or PlayWithOutRandom. Each helper forwards the key unchanged. The class holds no
 * state, and every key is a compile-time const. Several names share one string, so those actions
 * play the same entry.
 */
using UnityEngine;

/// <summary>
/// Static, so keys and helpers are used without an instance. C# copies const values into calling
/// code at compile time, so changing a string here needs those callers rebuilt before they pick it
/// up.
/// </summary>
public static class AudioKeys
{
    public const string AUKEY_UIMAINMENU_CLICK = "aui_ui_click00";
    public const string AUKEY_UIMAINMENU_CHECKBOX = "aui_ui_checkbox00";
    /// <summary>
    /// Holds the same string as the main menu click, so both menus play one sound. Changing either
    /// value separates them without affecting the other name.
    /// </summary>
    public const string AUKEY_UIMAINACTIONMENU_CLICK = "aui_ui_click00";
    public const string AUKEY_UIMAINACTIONMENU_CLICK_DEEP = "aui_ui_click00_deep";
    public const string AUKEY_UIMAINACTIONMENU_SWITCH = "aui_ui_switch00";
    public const string AUKEY_UIMAINACTIONMENU_CHECKBOX00 = "aui_ui_checkbox00";
    public const string AUKEY_UIMAINACTIONMENU_INPUTFIELD00 = "aui_ui_inputfield00";
    public const string AUKEY_UIMAINACTIONMENU_SLIDER00 = "aui_ui_slider00";
    public const string AUKEY_UIMAINACTIONMENU_DROPDOWNOPEN00 = "aui_ui_dropdownopen00";
    public const string AUKEY_UIMAINACTIONMENU_DROPDOWNSELECT00 = "aui_ui_dropdownselect00";
    public const string AUKEY_UIMAINACTIONMENU_TRADE00 ="aui_ui_tradedefault00";
    public const string AUKEY_UIMAINACTIONMENU_MAKERADIOCALL00 = "aui_ui_makeradiocall00";

    /// <summary>
    /// These first in-game keys each have their own string, unlike the shared groups further down.
    /// </summary>
    public const string AUKEY_INGAME_COLONIST_SELECT = "aui_ingame_colonist_select";
    public const string AUKEY_INGAME_COLONIST_SELECT_ACTION = "aui_ingame_colonist_select_action";
    public const string AUKEY_INGAME_ROTATE_BUILDCOMPONENT = "aui_ingame_rotatebuildcomponent";
    public const string AUKEY_INGAME_GOTOTARGET = "aui_ingame_gototarget";
    public const string AUKEY_INGAME_SELECT_TECHNOLOGY = "aui_ingame_select_technology";
    public const string AUKEY_INGAME_TECHNOLOGY_RESEARCHED = "aui_ingame_technology_researched";
    public const string AUKEY_INGAME_COM_SHIFTIN = "aui_ingame_com_shiftin";
    public const string AUKEY_INGAME_COM_SHIFTOUT = "aui_ingame_com_shiftout";

    /// <summary>
    /// Job and schedule keys come in up/down pairs, and each direction has a distinct string.
    /// </summary>
    public const string AUKEY_INGAME_COM_JOBUP = "aui_ingame_com_jobup";
    public const string AUKEY_INGAME_COM_JOBDOWN = "aui_ingame_com_jobdown";
    public const string AUKEY_INGAME_COM_SCHEDULEUP = "aui_ingame_com_scheduleup";
    public const string AUKEY_INGAME_COM_SCHEDULEDOWN = "aui_ingame_com_scheduledown";

    /// <summary>
    /// All six zone add and remove keys, for items, plants and trade, resolve to the item-zone
    /// string. Adding or removing any zone type therefore sounds the same until one of these values
    /// is edited.
    /// </summary>
    public const string AUKEY_INGAME_ADDZONE_ITEM = "aui_ingame_addterrainzone_item";
    public const string AUKEY_INGAME_REMOVEZONE_ITEM = "aui_ingame_addterrainzone_item";
    public const string AUKEY_INGAME_ADDZONE_PLANT = "aui_ingame_addterrainzone_item";
    public const string AUKEY_INGAME_REMOVEZONE_PLANT = "aui_ingame_addterrainzone_item";
    public const string AUKEY_INGAME_ADDZONE_TRADE = "aui_ingame_addterrainzone_item";
    public const string AUKEY_INGAME_REMOVEZONE_TRADE = "aui_ingame_addterrainzone_item";

    /// <summary>
    /// All eight terrain job keys, add and remove for trees, plants, mining and hunting, map to the
    /// tree string.
    /// </summary>
    public const string AUKEY_INGAME_ADDTERRAINJOB_TREE = "aui_ingame_addterrainjob_tree";
    public const string AUKEY_INGAME_REMOVETERRAINJOB_TREE = "aui_ingame_addterrainjob_tree";
    public const string AUKEY_INGAME_ADDTERRAINJOB_PLANT = "aui_ingame_addterrainjob_tree";
    public const string AUKEY_INGAME_REMOVETERRAINJOB_PLANT = "aui_ingame_addterrainjob_tree";
    public const string AUKEY_INGAME_ADDTERRAINJOB_MINE = "aui_ingame_addterrainjob_tree";
    public const string AUKEY_INGAME_REMOVETERRAINJOB_MINE = "aui_ingame_addterrainjob_tree";
    public const string AUKEY_INGAME_ADDTERRAINJOB_HUNT = "aui_ingame_addterrainjob_tree";
    public const string AUKEY_INGAME_REMOVETERRAINJOB_HUNT = "aui_ingame_addterrainjob_tree";


    /// <summary>
    /// Both remove-build keys reuse the add-build string.
    /// </summary>
    public const string AUKEY_INGAME_ADDBUILDCOMPONENT = "aui_ingame_addbuildcomponent";
    public const string AUKEY_INGAME_ADDREMOVEBUILDCOMPONENT = "aui_ingame_addbuildcomponent";
    public const string AUKEY_INGAME_REMOVEREMOVEBUILDCOMPONENT = "aui_ingame_addbuildcomponent";



    /// <summary>
    /// Every selection key in this group maps to the colonist selection string, whatever kind of
    /// object is selected.
    /// </summary>
    public const string AUKEY_INGAME_SELECT_COLONIST = "aui_ingame_select_colonist";
    public const string AUKEY_INGAME_SELECT_ANIMAL = "aui_ingame_select_colonist";
    public const string AUKEY_INGAME_SELECT_ITEMZONE = "aui_ingame_select_colonist";
    public const string AUKEY_INGAME_SELECT_PLANTZONE = "aui_ingame_select_colonist";
    public const string AUKEY_INGAME_SELECT_BUILDCOMPONENT = "aui_ingame_select_colonist";
    public const string AUKEY_INGAME_SELECT_ITEMCONTAINER = "aui_ingame_select_colonist";
    public const string AUKEY_INGAME_SELECT_BUILDCOMPONENT_PRE = "aui_ingame_select_colonist";
    public const string AUKEY_INGAME_SELECT_PLANT = "aui_ingame_select_colonist";

    

    /// <summary>
    /// Popup, error and tutorial popup keys each point to their own clip name.
    /// </summary>
    public const string AUKEY_UIPOPUP00 = "aui_ui_popup00";
    public const string AUKEY_UIERROR00 = "aui_ui_error00";
    public const string AUKEY_UIPOPUPTUTORIAL = "aui_ui_popuptutorial";

    public const string AUKEY_AIEVENT_DEFAULT00 = "aui_aievent_default00";
    public const string AUKEY_AIEVENT_DEFAULT_SUCCESS00 = "aui_aievent_default_success00";
    public const string AUKEY_AIEVENT_DEFAULT_FAILED00 = "aui_aievent_default_failed00";
    public const string AUKEY_AIEVENT_QUEST_SUCCESS00 = "aui_aievent_quest_success00";
    public const string AUKEY_AIEVENT_QUEST_COMPLETE00 = "aui_aievent_quest_complete00";
    /// <summary>
    /// Canceled and failed quests reuse the default failure string, while quest success and
    /// completion have their own.
    /// </summary>
    public const string AUKEY_AIEVENT_QUEST_CANCELED00 = "aui_aievent_default_failed00";
    public const string AUKEY_AIEVENT_QUEST_FAILED00 = "aui_aievent_default_failed00";

    


    public const string AUKEY_COLONIST_EQUIP = "aui_colonist_equip"; //weapong is being equiped
    public const string AUKEY_COLONIST_TO_COMBATSTATE = "aui_ingame_colonist_to_combatstate";
    public const string AUKEY_COLONIST_FROM_COMBATSTATE = "aui_ingame_colonist_from_combatstate";



    //these are played while the construction/destruction takes place. It may be a long sound
    public const string AUKEY_TERRAINJOB_CUTTREE = "aui_terrainjob_cuttree"; //sound of axeing a tree
    public const string AUKEY_TERRAINJOB_MINEBLOCK = "aui_terrainjob_mineblock"; //sound of mining a block

    public const string AUKEY_TERRAINJOB_BUILD = "aui_terrainjob_build";
    
    public const string AUKEY_TERRAINJOB_SEEDPLANT = "aui_terrainjob_seedplant";
    
    public const string AUKEY_TERRAINJOB_HARVESTPLANT = "aui_terrainjob_harvestplant";

    public const string AUKEY_TERRAINJOB_DESTROYBUILD = "aui_terrainjob_destroybuild";

    public const string AUKEY_TERRAINJOB_SWITCHSTATE = "aui_terrainjob_switchstate";
    

    public const string AUKEY_BUILDCOMPNENTJOB_BUTCHER = "aui_buildcomponentjob_butcher";



    /// <summary>
    /// Forwards the key and world position to AudioManager.PlayTSfxInfo without checking either of
    /// them here.
    /// </summary>
    public static void Play( string key, Vector3 position)
    {
        AudioManager.PlayTSfxInfo(key,  position);
    }

    /// <summary>
    /// Performs the same forwarding without a position by calling AudioManager's one-argument
    /// overload.
    /// </summary>
    public static void Play(string key)
    {
        AudioManager.PlayTSfxInfo(key);
    }

    /// <summary>
    /// Routes to PlayTSfxInfoWithOutRandom, a different AudioManager method from the one Play uses.
    /// It always passes Vector3.zero as the position, so callers cannot place this sound.
    /// </summary>
    public static void PlayWithOutRandom(string key)
    {
        AudioManager.PlayTSfxInfoWithOutRandom(key, Vector3.zero);
    }


}
