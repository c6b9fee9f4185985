/*
 * Holds the game's shared sprites, textures, colors, gradients, materials and layer masks as
 * fields on one MonoBehaviour, grouped by name prefix. The values are assigned in the Unity
 * Inspector and never computed. Nothing in the class changes a field at run time; other code reads
 * the public fields straight from the component instance. Only two methods do any work. One
 * samples the upper half of a text gradient from a signed factor, and the other looks up a
 * difficulty color by index, falling back to grey when the index is out of range. The values exist
 * only once Unity has deserialized the component, so every read goes through a live instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Because this derives from MonoBehaviour, the values live on a component in a scene or prefab,
/// not in static storage, and a caller needs a reference to that instance. A Sprite, Texture2D or
/// Material field left unassigned in the Inspector is null. A Color field without an initializer
/// starts as default(Color), with all four channels at zero, so it draws fully transparent.
/// </summary>
public class Constants : MonoBehaviour {

	//GENERAL IMAGES+COLORS
    [SerializeField]
    public Texture2D TEXTURE_EMPTY;

    /// <summary>
    /// These fields are public and also carry [SerializeField]. Unity serializes public fields of
    /// supported types either way, so their Inspector values persist in the scene with or without
    /// the attribute.
    /// </summary>
    [SerializeField]
    public Sprite SPRITE_AVATAR_DEFAULT;

    [SerializeField]
    public Sprite SPRITE_CHECKMARK_YES;
    [SerializeField]
    public Sprite SPRITE_CHECKMARK_MAYBE;
    [SerializeField]
    public Sprite SPRITE_CHECKMARK_NO;

    [SerializeField]//skillchecks
    public Sprite SPRITE_MOOD_GOOD;
    [SerializeField]
    public Sprite SPRITE_MOOD_DICARD;
    [SerializeField]
    public Sprite SPRITE_MOOD_BAD;
    [SerializeField]
    public Sprite SPRITE_UNKNOWN;

    [SerializeField]//npc
    public Sprite SPRITE_FACEPANEL_WAIT;
    [SerializeField]
    public Sprite SPRITE_FACEPANEL_REST;
    [SerializeField]
    public Sprite SPRITE_FACEPANEL_IMMOBILIZED;
    [SerializeField]
    public Sprite SPRITE_FACEPANEL_INSANE;
    [SerializeField]
    public Sprite SPRITE_FACEPANEL_BREAKDOWN;
    /// <summary>
    /// From here the facepanel and namepanel states come as a Sprite and a Color sharing a suffix.
    /// The pairing exists only in the names, and nothing in the class links a sprite to its color,
    /// so adding a state means adding both fields and assigning both in the Inspector.
    /// </summary>
    [SerializeField]
    public Color COLOR_FACEPANEL_BREAKDOWN;
    [SerializeField]
    public Sprite SPRITE_FACEPANEL_BREAKDOWN_RS;
    [SerializeField]
    public Color COLOR_FACEPANEL_BREAKDOWN_RS;
    [SerializeField]
    public Sprite SPRITE_NAMEPANEL_CONVERSATION;
    [SerializeField]
    public Color COLOR_NAMEPANEL_CONVERSATION;
    [SerializeField]
    public Sprite SPRITE_NAMEPANEL_INSULT;
    [SerializeField]
    public Color COLOR_NAMEPANEL_INSULT;
    [SerializeField]
    public Sprite SPRITE_NAMEPANEL_COMPLIMENT;
    [SerializeField]
    public Color COLOR_NAMEPANEL_COMPLIMENT;
    [SerializeField]
    public Sprite SPRITE_NAMEPANEL_RELATIONSHIP_START;
    [SerializeField]
    public Color COLOR_NAMEPANEL_RELATIONSHIP_START;
    [SerializeField]
    public Sprite SPRITE_NAMEPANEL_RELATIONSHIP_END;
    [SerializeField]
    public Color COLOR_NAMEPANEL_RELATIONSHIP_END;
    [SerializeField]
    public Sprite SPRITE_NAMEPANEL_RELATIONSHIP_MARRIAGE;
    [SerializeField]
    public Color COLOR_NAMEPANEL_RELATIONSHIP_MARRIAGE;

    [SerializeField]//socialmenu
    public Sprite SPRITE_SRMENU_RELATIONSHIP_PARTNER;
    [SerializeField]
    public Sprite SPRITE_SRMENU_RELATIONSHIP_MARRIAGE;
    [SerializeField]
    public Sprite SPRITE_SRMENU_RELATIONSHIP_BREAKUP;
    [SerializeField]
    public Sprite SPRITE_SRMENU_RELATIONSHIP_NONE;

    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_0_ALPHA;
    /// <summary>
    /// The suffixes run from 10 to 70 in steps of five, but the numbers live only in the names.
    /// Each field holds whatever color the Inspector was given, so nothing here makes a higher
    /// suffix actually brighter.
    /// </summary>
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_10;//brightness
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_15;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_20;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_25;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_30;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_35;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_40;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_45;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_50;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_55;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_60;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_65;
    [SerializeField]
    public Color COLOR_PANEL_DEFAULT_70;
    [SerializeField]
    public Color COLOR_BACKGROUND_GENERAL;
    [SerializeField]
    public Color COLOR_LOGINFO_BUTTON_NORMAL;
    [SerializeField]
    public Color COLOR_LOGINFO_BUTTON_HIGHLIGHT;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_NORMAL;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_HIGHLIGHT;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_SELECTED;
    [SerializeField]
    public Color COLOR_INJURY_GREY;
    [SerializeField]
    public Color COLOR_INJURY_IMMUNE;
    /// <summary>
    /// Gradient fields are sampled with Gradient.Evaluate, whose time argument runs from 0 at the
    /// leftmost key to 1 at the rightmost. A caller therefore has to supply a position, not read a
    /// single color.
    /// </summary>
    [SerializeField]
    public Gradient GRADIENT_INJURIES;
    [SerializeField]
    public Gradient GRADIENT_INJURIES_STATUS;
    [SerializeField]
    public Gradient GRADIENT_TEXT_GENERAL_VALIDS;

    /// <summary>
    /// Maps factor onto the gradient's time axis as 0.5 + factor * 0.5. Factor 0 gives time 0.5,
    /// the middle, and factor 1 gives 1.0, the right end. Factor 0.4 gives 0.7, and factor -1 gives
    /// 0.0, the left end. A factor from 0 to 1 therefore only reaches the upper half of
    /// GRADIENT_TEXT_GENERAL_VALIDS; only negative factors reach the left half.
    /// </summary>
    public Color GETTEXTGRADINVALID(float factor)
    {
        return GRADIENT_TEXT_GENERAL_VALIDS.Evaluate(0.5f + (factor * 0.5f));
    }

    [SerializeField]
    public Color COLOR_IMAGE_GREEN;
    [SerializeField]
    public Color COLOR_IMAGE_GREY;
    [SerializeField]
    public Color COLOR_IMAGE_RED;
    [SerializeField]
    public Color COLOR_ATTRIBUTE_POSITIVE;
    [SerializeField]
    public Color COLOR_ATTRIBUTE_NEGATIVE;

    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_PANEL_ENABLED;
    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_PANEL_DISABLED;
    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_BORDER_ENABLED;
    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_BORDER_DISABLED;
    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_BORDER_LOCKED;
    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_TEXT_ENABLED;
    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_TEXT_DISABLED;
    [SerializeField]
    public Color COLOR_MAINMENU_SCENARIO_TEXT_LOCKED;
    [SerializeField]
    public Color COLOR_INVISIBLE;
    [SerializeField]
    public Color COLOR_RES_OVERVIEW_TEXT_OPEN;
    [SerializeField]
    public Color COLOR_RES_OVERVIEW_TEXT_CLOSED;
    [SerializeField]
    public Color COLOR_RES_OVERVIEW_TEXT_EMPTY;
    [SerializeField]
    public Color COLOR_RES_OVERVIEW_ARROW_OPEN;
    [SerializeField]
    public Color COLOR_RES_OVERVIEW_ARROW_CLOSED;
    [SerializeField]
    public Color COLOR_RES_OVERVIEW_ARROW_EMPTY;
    /// <summary>
    /// Despite its COLOR prefix this field is a Gradient, not a Color. It has to be sampled with
    /// Evaluate and cannot be assigned directly where a single color is expected.
    /// </summary>
    [SerializeField]
    public Gradient COLOR_RES_OVERVIEW_GRADIENT_SECTION;

    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_NORMAL;
    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_SELECTED;
    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_SELECTED_RED;
    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_DISABLED;
    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_PANELEMPTY;
    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_PX_SELECTED;
    [SerializeField]
    public Color COLOR_MAINMENU_BUTTON_PX_SELECTED_RED;

    [SerializeField]
    public Color COLOR_SPEEDPANEL_NORMAL_GREEN;
    [SerializeField]
    public Color COLOR_SPEEDPANEL_NORMAL_GREY;
    [SerializeField]
    public Color COLOR_SPEEDPANEL_NORMAL_YELLOW;//overgridmode
    [SerializeField]
    public Color COLOR_SPEEDPANEL_NORMAL_RED;//menu
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_NORMAL_RED;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_HIGHLIGHT_RED;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_SELECTED_RED;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_NORMAL_YELLOW;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_HIGHLIGHT_YELLOW;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_SELECTED_YELLOW;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_FAILED;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_BUTTON_SUCCESS;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_TEXT_TITLE_NORMAL;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_TEXT_TITLE_RED;
    [SerializeField]
    public Color COLOR_AIEVENTINFO_TEXT_TITLE_YELLOW;
    /// <summary>
    /// Each relation has a foreground color here and a BACK color below. Only the BACK set has a
    /// MAINPLAYER entry, so a lookup for the main player's foreground has no dedicated field to
    /// use.
    /// </summary>
    [SerializeField]
    public Color COLOR_AIPLAYER_DEFAULT;
    [SerializeField]
    public Color COLOR_AIPLAYER_ALLIED;
    [SerializeField]
    public Color COLOR_AIPLAYER_NEUTRAL;
    [SerializeField]
    public Color COLOR_AIPLAYER_HOSTILE;
    [SerializeField]
    public Color COLOR_AIPLAYER_BACK_DEFAULT;
    [SerializeField]
    public Color COLOR_AIPLAYER_BACK_MAINPLAYER;
    [SerializeField]
    public Color COLOR_AIPLAYER_BACK_ALLIED;
    [SerializeField]
    public Color COLOR_AIPLAYER_BACK_NEUTRAL;
    [SerializeField]
    public Color COLOR_AIPLAYER_BACK_HOSTILE;

    [SerializeField]
    public Color COLOR_MAINMENU_UIINPUTFIELD_NORMAL;
    [SerializeField]
    public Color COLOR_MAINMENU_UIINPUTFIELD_DISABLED;

    [SerializeField]
    public Color COLOR_BCMENU_BAR_VALID;
    [SerializeField]
    public Color COLOR_BCMENU_BAR_NO_POWER;
    [SerializeField]
    public Color COLOR_BCMENU_BAR_OTHERPLAYER;

    /// <summary>
    /// The blank line between the attribute and the field does not detach them. C# applies the
    /// attribute to the next declaration, so COLOR_SKILLIMAGE_ENABLED is still marked, and the same
    /// holds for the later fields laid out this way.
    /// </summary>
    [SerializeField]

    public Color COLOR_SKILLIMAGE_ENABLED;
    [SerializeField]
    public Color COLOR_SKILLIMAGE_DISABLED;

    [SerializeField]
    public Color COLOR_CHECKMARK_NORMAL;
    [SerializeField]
    public Color COLOR_CHECKMARK_WANT;
    [SerializeField]
    public Color COLOR_CHECKMARK_DISABLED;

    [SerializeField]
    public Color COLOR_CHECKMARK_X_NORMAL;
    [SerializeField]
    public Color COLOR_CHECKMARK_X_DISABLED;

    [SerializeField]
    public Color COLOR_CHECKMARK_M_NORMAL;
    [SerializeField]
    public Color COLOR_CHECKMARK_M_DISABLED;

    [SerializeField]
    public Color COLOR_SLIDER_HANDLE_NORMAL;
    [SerializeField]
    public Color COLOR_SLIDER_HANDLEFILL_NORMAL;//outline
    /// <summary>
    /// Unity stores Inspector values under the field name, spelling included. Renaming a field such
    /// as COLOR_SLIDER_BACKGOUND_NORMAL without a FormerlySerializedAs attribute loses its saved
    /// color, which drops back to the default.
    /// </summary>
    [SerializeField]
    public Color COLOR_SLIDER_BACKGOUND_NORMAL;
    [SerializeField]
    public Color COLOR_SLIDER_BAR_NORMAL;
    [SerializeField]
    public Color COLOR_SLIDER_HANDLE_DISABLED;
    [SerializeField]
    public Color COLOR_SLIDER_HANDLEFILL_DISABLED;//outline
    [SerializeField]
    public Color COLOR_SLIDER_BACKGOUND_DISABLED;
    [SerializeField]
    public Color COLOR_SLIDER_BAR_DISABLED;

    /// <summary>
    /// The valid and invalid bar colors are separate fields, not two ends of a gradient. A bar can
    /// only switch between the two, with no blend in between.
    /// </summary>
    [SerializeField]
    public Color COLOR_PROGRESS_BAR_VALID;
    [SerializeField]
    public Color COLOR_PROGRESS_BAR_INVALID;

    [SerializeField]

    public Color COLOR_MINERALRESOURCESENSOR_NOT_SCANNED;
    [SerializeField]
    public Color COLOR_MINERALRESOURCESENSOR_SCANNED;
    [SerializeField]
    public Color COLOR_MINERALRESOURCESENSOR_FOUND;
    [SerializeField]
    public Color COLOR_MINERALRESOURCESENSOR_BUILD;

    [SerializeField]

    public Color COLOR_BUILD_POWERCONNECTOR_DISCONNECTED;
    [SerializeField]
    public Color COLOR_BUILD_POWERCONNECTOR_CONNECTED;
    [SerializeField]
    public Color COLOR_BUILD_POWERCONNECTOR_INVALID;

    [SerializeField]

    public Color COLOR_CRAFTING_ARROW_NULL;
    [SerializeField]
    public Color COLOR_CRAFTING_ARROW_CRAFT;
    [SerializeField]
    public Color COLOR_CRAFTING_ARROW_DISMANTLE;

    [SerializeField]

    public Color COLOR_FLIGHTPATH_VALID;
    [SerializeField]
    public Color COLOR_FLIGHTPATH_VALID_SELECT;
    [SerializeField]
    public Color COLOR_FLIGHTPATH_SEARCH;
    [SerializeField]
    public Color COLOR_FLIGHTPATH_SEARCH_SELECT;
    [SerializeField]
    public Color COLOR_FLIGHTPATH_PLAYER;
    [SerializeField]
    public Color COLOR_FLIGHTPATH_INVALID;
    [SerializeField]
    public Color COLOR_FLIGHTPATH_DISABLED;

    [SerializeField]

    public Color COLOR_NPC_JOB_VIS_VALID;
    [SerializeField]
    public Color COLOR_NPC_JOB_VIS_INVALID;
    [SerializeField]
    public Color COLOR_NPC_JOB_VIS_YELLOW;
    [SerializeField]
    public Color COLOR_NPC_SKILLSLOT_BACK_NORMAL;
    [SerializeField]
    public Color COLOR_NPC_SKILLSLOT_BACK_DISABLED;
    [SerializeField]
    public Color COLOR_NPC_SKILLSLOT_BACK_ACTIVE;
    [SerializeField]
    public Color COLOR_NPC_SKILLSLOT_SELECTED_NORMAL;
    [SerializeField]
    public Color COLOR_NPC_SKILLSLOT_SELECTED_ACTIVE;
    [SerializeField]
    public Color COLOR_SKILL_BAR_ENABLED;
    [SerializeField]
    public Color COLOR_SKILL_BAR_ENABLED_OTHERPLAYER;
    [SerializeField]
    public Color COLOR_SKILL_BAR_DISABLED;

    [SerializeField]

    public Color COLOR_SCIENCE_ARROW_ENABLED;
    [SerializeField]
    public Color COLOR_SCIENCE_ARROW_DISABLED;
    [SerializeField]
    public Color COLOR_SCIENCE_ARROW_NOT_AVIABLE;
    [SerializeField]
    public Color COLOR_SCIENCE_PANELBACK_ENABLED;
    [SerializeField]
    public Color COLOR_SCIENCE_PANELBACK_DISABLED;

    [SerializeField]

    public Color COLOR_MENTAL_VALUES_BAR_ENABLED;
    [SerializeField]
    public Color COLOR_MENTAL_VALUES_BAR_DISABLED;

    [SerializeField]
    public Gradient GRADIENT_PRIORITY_CONTROLLER_CONSTRUCTIONS;
    /// <summary>
    /// The priority controller's disabled state is a single flat Color, while the food controller
    /// has a whole disabled Gradient. Code that swaps the enabled gradient for a disabled one has
    /// no matching gradient to swap to for the priority controller.
    /// </summary>
    [SerializeField]
    public Color COLOR_PRIORITY_CONTROLLER_DISABLED;
    [SerializeField]
    public Gradient GRADIENT_FOOD_CONTROLLER;
    [SerializeField]
    public Gradient GRADIENT_FOOD_CONTROLLER_DISABLED;
    [SerializeField]
    public Gradient GRADIENT_JOB_SKILL_RELATION;
    [SerializeField]
    public Color COLOR_JOBSECTION_SKILLLOW;
    [SerializeField]
    public Color COLOR_JOBSECTION_SKILLMID;
    /// <summary>
    /// Each schedule activity has a plain and a _HIGHLIGHT color as separate fields. Any new
    /// activity added here needs both fields to match the others.
    /// </summary>
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_SLEEP;
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_SLEEP_HIGHLIGHT;
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_WORK;
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_WORK_HIGHLIGHT;
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_EAT;
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_EAT_HIGHLIGHT;
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_FREETIME;
    [SerializeField]
    public Color COLOR_SCHEDULE_HOUR_SLOT_FREETIME_HIGHLIGHT;

    [SerializeField]
    public Color COLOR_BCM_NORMAL;
    [SerializeField]
    public Color COLOR_BCM_HIGHLIGHT;
    [SerializeField]
    public Color COLOR_BCM_SELECTED;
    [SerializeField]
    public Color COLOR_CONSTRUCTIONZONE_PRE;
    [SerializeField]
    public Color COLOR_CONSTRUCTIONZONE_BUILT;
    [SerializeField]
    public Color COLOR_SCIENCE_ON;
    [SerializeField]
    public Color COLOR_SCIENCE_OFF;
    [SerializeField]
    public Color COLOR_SCIENCE_RED;
    [SerializeField]
    public Color COLOR_WARNING_SIGN_ON;
    [SerializeField]
    public Color COLOR_WARNING_SIGN_OFF;
    [SerializeField]
    public Color COLOR_POWER_SIGN_ON;
    [SerializeField]
    public Color COLOR_POWER_SIGN_OFF;
    [SerializeField]
    public Color COLOR_POWER_SIGN_GREY;

    /// <summary>
    /// These three fields hold Material assets, not colors. A value assigned here is a reference to
    /// one asset in the project, shared by anything that is handed the same reference.
    /// </summary>
    [SerializeField]
    public Material MATERIAL_POWER_VIEWPANEL_LOADED;
    [SerializeField]
    public Material MATERIAL_POWER_VIEWPANEL_INVALID;
    [SerializeField]
    public Material MATERIAL_POWER_VIEWPANEL_OVERPOWERED;

    [SerializeField]
    public Color COLOR_LM_YELLOW;
    [SerializeField]
    public Color COLOR_LM_ORANGE;
    [SerializeField]
    public Color COLOR_LM_SKILL;
    [SerializeField]
    public Color COLOR_LM_RED;
    [SerializeField]
    public Color COLOR_LM_GREEN;
    [SerializeField]
    public Color COLOR_LM_BLUE;
    [SerializeField]
    public Color COLOR_LM_VIOLET;

    //other colors
    private Color COLORS_AIQUEST_DIFFICULTY_UNKNOWN = new Color(0.5f, 0.5f, 0.5f, 1f); //Grey
    /// <summary>
    /// This private list is made editable in the Inspector by [SerializeField]. Its order is the
    /// difficulty index read by COLOR_AIQUEST_DIFFICULTY, so reordering the entries changes which
    /// color each index returns. The empty initializer means Count is 0, not a null access, before
    /// anything is assigned.
    /// </summary>
    [SerializeField]
    private List<Color> COLORS_AIQUEST_DIFFICULTY = new List<Color>();

    /// <summary>
    /// Returns the list entry at index, or the fixed opaque mid-grey (0.5, 0.5, 0.5, 1) for
    /// anything outside 0 to Count-1. With three entries, indices 0, 1 and 2 return list colors,
    /// while -1 and 3 both return grey; with an empty list every index returns grey. The bounds
    /// check has to come first because List indexing throws ArgumentOutOfRangeException out of
    /// range. Color is a struct, so the caller gets a copy and changing it does not alter the list.
    /// </summary>
    public Color COLOR_AIQUEST_DIFFICULTY(int index)
    {
        // Both ends are checked. A negative index would otherwise throw just as an index at or
        // past Count does.
        if (index < 0 || index >= COLORS_AIQUEST_DIFFICULTY.Count)
        {
            return COLORS_AIQUEST_DIFFICULTY_UNKNOWN;
        }
        return COLORS_AIQUEST_DIFFICULTY[index];
    }

    /// <summary>
    /// From here the Color.white initializers only set the value a newly added or reset component
    /// starts with. Once the scene holds a serialized value, that value replaces the initializer at
    /// load, so editing an initializer here does not change existing scenes.
    /// </summary>
    [SerializeField]
    public Color COLOR_BUILD_VALID = Color.white;
    [SerializeField]
    public Color COLOR_BUILD_INVALID = Color.white;

    [SerializeField]
    public Color COLOR_PLAYER_CREATE_GREEN = Color.white;
    [SerializeField]
    public Color COLOR_PLAYER_CREATE_YELLOW = Color.white;
    [SerializeField]
    public Color COLOR_PLAYER_CREATE_RED = Color.white;

    [SerializeField]
    public Color COLOR_PRODUCTIONMANAGER_INF = Color.white;
    [SerializeField]
    public Color COLOR_PRODUCTIONMANAGER_YELLOW = Color.white;
    [SerializeField]
    public Color COLOR_PRODUCTIONMANAGER_RED = Color.white;
    [SerializeField]
    public Color COLOR_PRODUCTIONMANAGER_GREEN = Color.white;
    [SerializeField]
    public Color COLOR_PRODUCTIONMANAGER_DISABLED = Color.white;

    /// <summary>
    /// The quality section keeps one handle color, for the valid state only, and three text colors.
    /// Text for a zero value gets its own field, separate from the other cases.
    /// </summary>
    [SerializeField]
    public Color COLOR_QUALITY_BACKGROUN_DARK = Color.white;
    [SerializeField]
    public Color COLOR_QUALITY_SLIDER_BAR = Color.white;
    [SerializeField]
    public Color COLOR_QUALITY_SLIDER_HANDLE_VALID = Color.white;
    [SerializeField]
    public Color COLOR_QUALITY_TEXT_VALID = Color.white;
    [SerializeField]
    public Color COLOR_QUALITY_TEXT_ZERO = Color.white;
    [SerializeField]
    public Color COLOR_QUALITY_TEXT_OTHER = Color.white;

    /// <summary>
    /// Text colors start white like the fields above. Any field never set in the Inspector shows as
    /// white text, which stays invisible on a white background until a real value is assigned.
    /// </summary>
    [SerializeField]
    public Color COLOR_KEY_TEXT = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_DISABLED = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_INVALID = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_VALIDD = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_EMPTY = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_GREEN = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_GREY = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_RED = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_GENERAL_ORANGE = Color.white;

    [SerializeField]
    public Color COLOR_ICON_WHITE_ENABLED_DARK = Color.white;
    [SerializeField]
    public Color COLOR_ICON_WHITE_ENABLED = Color.white;
    [SerializeField]
    public Color COLOR_ICON_WHITE_DISABLED = Color.white;
    [SerializeField]
    public Color COLOR_ICON_RED_SELECTED = Color.white;

    [SerializeField]
    public Color COLOR_TRAIT_YELLOW = Color.white;
    [SerializeField]
    public Color COLOR_TRAIT_GREY = Color.white;

    /// <summary>
    /// The three kilowatt-hour text colors give consuming, generating and storing their own fields.
    /// A figure can be shown in a color that matches its direction without any logic in this class.
    /// </summary>
    [SerializeField]
    public Color COLOR_TEXT_KWH_CONSUME = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_KWH_GENERATE = Color.white;
    [SerializeField]
    public Color COLOR_TEXT_KWH_STORE = Color.white;

    //LayerMasks for RayCastHits
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_INTERACT_FULL;
    /// <summary>
    /// Each LayerMask is a 32-bit set with one bit per Unity layer, and it converts implicitly to
    /// int for the layerMask argument of Physics raycasts. A mask left at 0 selects no layers, so a
    /// raycast given it hits nothing. A collider on a layer outside the mask is ignored by the
    /// query rather than blocking it.
    /// </summary>
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_INTERACT;
    /// <summary>
    /// The FULL, plain and NO_TREES interact masks are separate fields with no relation enforced
    /// between them. Adding a new interactable layer means ticking it in each mask that should see
    /// it.
    /// </summary>
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_INTERACT_NO_TREES;
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_NPC_COMMAND;
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_BUILD_CREATE;
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_BUILD_DESTROY;
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_BUILD_ROOF;
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_ROOF;
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_TERRAINJOB_CUTTREE;
    [SerializeField]
    public LayerMask LAYERMASK_PLAYER_ARTILLERY_TARGET;
    [SerializeField]
    public LayerMask LAYERMASK_COMBAT;
    /// <summary>
    /// COMBAT_COVER and COMBAT_COVER_ONLY are independent masks even though their names overlap.
    /// Changing the layers of one does not change the other.
    /// </summary>
    [SerializeField]
    public LayerMask LAYERMASK_COMBAT_COVER;
    [SerializeField]
    public LayerMask LAYERMASK_PLANTS;
    [SerializeField]
    public LayerMask LAYERMASK_COMBAT_COVER_ONLY;
    /// <summary>
    /// Like every mask in this class, this one is only read by code that passes it to a physics
    /// query. The class itself never uses any of the masks.
    /// </summary>
    [SerializeField]
    public LayerMask LAYERMASK_VOLCANO_CHUNKS;
}
