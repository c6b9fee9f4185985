/// <summary>
/// Language keys used as constants; each value is the lower-case form of its name.
/// </summary>
public static class LKEY
{
    /// <summary>
    /// Menu titles, one per craft-menu mode. GetEntry returns the key itself when no language file
    /// holds it, so a value that differs from the JSON Key, even in case, shows the raw key instead
    /// of failing.
    /// </summary>
    public const string UI_INGAME_BCCRAFTMENU_TITLE_COOK = "ui_ingame_bccraftmenu_title_cook";
    public const string UI_INGAME_BCCRAFTMENU_TITLE_ANIMALFEED = "ui_ingame_bccraftmenu_title_animalfeed";
    public const string UI_INGAME_BCCRAFTMENU_TITLE_CRAFT = "ui_ingame_bccraftmenu_title_craft";
    public const string UI_INGAME_BCCRAFTMENU_TITLE_UPGRADE = "ui_ingame_bccraftmenu_title_upgrade";
    public const string UI_INGAME_BCCRAFTMENU_TITLE_DISMANTLE = "ui_ingame_bccraftmenu_title_dismantle";
    public const string UI_INGAME_BCCRAFTMENU_TITLE_BUTCHER = "ui_ingame_bccraftmenu_title_butcher";

    /// <summary>
    /// Action messages for the same six modes. Their names do not follow the title names exactly:
    /// the animal-feed title pairs with ACTION_CRAFTANIMALFEED.
    /// </summary>
    public const string UI_INGAME_BCCRAFTMENU_MSG_ACTION_CRAFT = "ui_ingame_bccraftmenu_msg_action_craft";
    public const string UI_INGAME_BCCRAFTMENU_MSG_ACTION_UPGRADE = "ui_ingame_bccraftmenu_msg_action_upgrade";
    public const string UI_INGAME_BCCRAFTMENU_MSG_ACTION_COOK = "ui_ingame_bccraftmenu_msg_action_cook";
    public const string UI_INGAME_BCCRAFTMENU_MSG_ACTION_CRAFTANIMALFEED = "ui_ingame_bccraftmenu_msg_action_craftanimalfeed";
    public const string UI_INGAME_BCCRAFTMENU_MSG_ACTION_DISMANTLE = "ui_ingame_bccraftmenu_msg_action_dismantle";
    public const string UI_INGAME_BCCRAFTMENU_MSG_ACTION_BUTCHER = "ui_ingame_bccraftmenu_msg_action_butcher";

    /// <summary>
    /// Two resource labels, "others" and "yours". Renaming either value without changing every
    /// language file makes both lookups fall back to the key text.
    /// </summary>
    public const string UI_INGAME_RESOURCE_SPECIAL_TYPE_OTHERS = "ui_ingame_resource_special_type_others";
    public const string UI_INGAME_RESOURCE_SPECIAL_TYPE_YOURS = "ui_ingame_resource_special_type_yours";
}
