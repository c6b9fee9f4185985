/*
 * Drives a floating info panel for construction actions: a title, hint lines, pickers for unlocked
 * materials and colors, the item units a build needs, and a priority control whose values are
 * stored in Settings. Each public ReInit entry point first places and shows the panel through
 * ReInitBase, then fills the hints, pickers and item slots, and ends with ReSize, which measures
 * the rebuilt list to set the panel height. The fields matType, mat0 and mat1 are shared by these
 * steps and by the click handlers: matType picks which of the two material sets is listed and
 * which construction-tab action a click goes to. Slot widgets are pooled in lists, hidden or
 * cleared before each rebuild and reused by index, with new ones created from prefabs only when a
 * pool is too short.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIContructionInfoPanelScript : MonoBehaviour {
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private UIShiftHider uiShiftHider;
    [SerializeField]
    private TextMeshProUGUI textItemTitle;
    [SerializeField]
    private RectTransform rectTransformList;
    [SerializeField]
    private RectTransform rectTransformHints;
    [SerializeField]
    public TextMeshProUGUI textHints;

    [SerializeField]
    private Transform parentMaterialPanel0;
    [SerializeField]
    private GameObject prefabMaterialSlot0;
    [SerializeField]
    private Transform parentMaterialPanelSlots0;

    [SerializeField]
    private Transform parentColorPanel0;
    [SerializeField]
    private GameObject prefabColorSlot0;
    [SerializeField]
    private Transform parentColorPanelSlots0;

    [SerializeField]
    private GameObject prefabItemUnitSlots;
    [SerializeField]
    private Transform parentItemUnitSlots;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonMat0;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonMat1;

    [SerializeField]
    private RectTransform parentDestroyButtons;

    /// <summary>
    /// True only when the last ReInitMaterials call built a material list; the build and replace
    /// openers read it right after ButtonActionSwitchMaterialPanel to choose FIXED_MAT sizing over
    /// FIXED.
    /// </summary>
    private bool isMat;
    /// <summary>
    /// Index of the material set being edited, 0 for mat0 and 1 for mat1; any other value builds no
    /// list and makes the click handlers ignore clicks. It keeps its value between openings, so
    /// ReInitReplace lists the set that was chosen last.
    /// </summary>
    private int matType;
    /// <summary>
    /// Material types of the two sets. mat1 equal to NULL means there is only one set, so the tab
    /// buttons are hidden; mat0 equal to REPLACE also decides which priority setting the priority
    /// buttons change.
    /// </summary>
    private BuildingManager.BUILD_MAT_TYPE mat0;
    private BuildingManager.BUILD_MAT_TYPE mat1;

    /// <summary>
    /// Set only by ReInitBuild; when true, the priority buttons change the blueprint-move priority
    /// before any other check.
    /// </summary>
    private bool IsMove;

    [SerializeField]
    public UIPriorityButtonPanelScript uiPriorityButton;

    private bool isActive;

    /// <summary>
    /// Slot pools. Entries are never removed in this class; each rebuild hides or clears them all,
    /// then reuses them from index 0 and creates more only when a list is longer than its pool.
    /// </summary>
    private List<UIMainSelectButtonPanelScript> uiConstructionInfoMaterialSlotPanelScript0 = new List<UIMainSelectButtonPanelScript>();
    private List<UIMainSelectButtonPanelScript> uiConstructionInfoColorSlotPanelScript0 = new List<UIMainSelectButtonPanelScript>();
    private List<UIItemUnitPanelScript> uiItemUnitPanelScripts = new List<UIItemUnitPanelScript>();

    /// <summary>
    /// Heights used by ReSize, in sizeDelta units: FIXES_SIZE is the fixed or minimum height,
    /// FIXES_SIZE_MAT the minimum when a material list is shown, and OVERFLOWHEIGHT is added on top
    /// of the measured list height.
    /// </summary>
    public float FIXES_SIZE = 148;
    public float FIXES_SIZE_MAT = 104;
    public float OVERFLOWHEIGHT = 45;

    /// <summary>
    /// How ReSize turns the measured list height into the panel height; the worked numbers are in
    /// ReSize.
    /// </summary>
    private enum SIZE_TYPE {
        FIXED,
        FIXED_MAT,
        SIZE,
        SIZE_GREATER_FIXES,
    }

    /// <summary>
    /// Opens the panel for material replacement. Unlike ReInitBuild it does not reset matType, so
    /// the last selected set is listed again. The priority control shows
    /// Settings.PRIORITY_MATERIAL_REPLACE against a maximum of 9.
    /// </summary>
    public void ReInitReplace(string title, System.Object linkedPanel, Vector2 position, BuildingManager.BUILD_MAT_TYPE m0, BuildingManager.BUILD_MAT_TYPE m1, params string[] hints) {
        if ( !isActive ) {
            isActive = true;
        }
        ReInitBase(position);
        mat0 = m0;
        mat1 = m1;
        IsMove = false;
        textItemTitle.text = title;
        ReInitHints(hints);
        // Stores matType and rebuilds the material and color pickers; it has to run before ReSize
        // because it sets isMat. It also plays the click sound on every opening.
        ButtonActionSwitchMaterialPanel(matType);
        // There is no build item here, so the item row stays visible but every slot is cleared.
        ReInitItemSlotsEmpty();
        // Runs last so the forced layout rebuild inside ReSize measures the final hints and
        // pickers.
        ReSize(isMat ? SIZE_TYPE.FIXED_MAT : SIZE_TYPE.FIXED);
        uiPriorityButton.gameObject.SetActive(true);
        // Init wires the up and down handlers; ReInit then shows the current value against a
        // maximum of 9, the same bound the handlers clamp to.
        uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
        uiPriorityButton.ReInit(Settings.PRIORITY_MATERIAL_REPLACE, 9);
    }

    /// <summary>
    /// Opens the panel for placing or moving a blueprint. When isMove is true, item is not read:
    /// the title comes from the language table and the item slots are only cleared. Otherwise item
    /// must be non-null, since its title and required units are read.
    /// </summary>
    public void ReInitBuild(System.Object linkedPanel, ItemBuildComponent item, Vector2 position, BuildingManager.BUILD_MAT_TYPE m0, BuildingManager.BUILD_MAT_TYPE m1, bool isMove, params string[] hints) {
        if ( !isActive ) {
            isActive = true;
        }
        ReInitBase(position);
        mat0 = m0;
        mat1 = m1;
        // With no second material set only tab 0 has anything to list, so the tab is forced to 0;
        // with two sets the last chosen tab is kept. Example: m1 = NULL with matType 1 gives 0,
        // while m1 = WALLS with matType 1 stays 1.
        matType = m1 == BuildingManager.BUILD_MAT_TYPE.NULL ? 0 : matType;
        IsMove = isMove;
        ReInitHints(hints);
        ButtonActionSwitchMaterialPanel(matType);
        if ( isMove ) {
            ReInitItemSlotsEmpty();
            textItemTitle.text = LanguageManager.GetEntry("ui_main_action_move_construction_menu_title");
        } else {
            ReInitItemSlots(item);
            textItemTitle.text = item.PSIItem.Title;
        }
        // Called after the title, hints, pickers and item slots are all set, so the measured list
        // height includes them.
        ReSize(isMat ? SIZE_TYPE.FIXED_MAT : SIZE_TYPE.FIXED);
        uiPriorityButton.gameObject.SetActive(true);
        uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
        // The setting shown here matches the branch the priority handlers will edit: IsMove
        // selects the move priority, otherwise the build priority.
        if ( isMove ) {
            uiPriorityButton.ReInit(Settings.PRIORITY_BLUEPRINT_MOVE, 9);
        } else {
            uiPriorityButton.ReInit(Settings.PRIORITY_BLUEPRINT_BUILD, 9);
        }
    }

    /// <summary>
    /// Refreshes only the hint text of an open panel; the title, pickers and height are left as
    /// they are, and ReSize is not called.
    /// </summary>
    public void ReInitBuild2(params string[] hints) {
        ReInitHints(hints);
    }

    /// <summary>
    /// Text-only panel: the material, color and item sections are hidden and the height follows the
    /// hints but never drops below FIXES_SIZE. The priority button is left in whatever state it
    /// already had.
    /// </summary>
    public void ReInitTerrainInfo(string title, Vector2 position, params string[] strings) {
        if ( !isActive ) {
            isActive = true;
        }
        ReInitBase(position);
        ReInitHints(strings);
        ReInitMaterials(BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, 0);
        ReInitColors(BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, 0);
        ReInitItemSlots(null);
        textItemTitle.text = title;
        ReSize(SIZE_TYPE.SIZE_GREATER_FIXES);
    }

    /// <summary>
    /// Same layout as ReInitTerrainInfo: title and hint lines only, with a height of at least
    /// FIXES_SIZE.
    /// </summary>
    public void ReInitMPControl(string title, Vector2 position, params string[] strings) {
        if ( !isActive ) {
            isActive = true;
        }
        ReInitBase(position);
        ReInitHints(strings);
        ReInitMaterials(BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, 0);
        ReInitColors(BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, 0);
        ReInitItemSlots(null);
        textItemTitle.text = title;
        ReSize(SIZE_TYPE.SIZE_GREATER_FIXES);
    }

    /// <summary>
    /// Converts the list and forwards to the array overload; strings must not be null here, because
    /// ToArray is called on it.
    /// </summary>
    public void ReInitTitle(string title, Vector2 position, List<string> strings) {
        ReInitTitle(title, position, strings.ToArray());
    }

    /// <summary>
    /// Text-only panel like ReInitTerrainInfo; passing no strings leaves the hint text empty.
    /// </summary>
    public void ReInitTitle(string title, Vector2 position, params string[] strings) {
        if ( !isActive ) {
            isActive = true;
        }
        ReInitBase(position);
        ReInitHints(strings);
        ReInitMaterials(BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, 0);
        ReInitColors(BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, 0);
        ReInitItemSlots(null);
        textItemTitle.text = title;
        ReSize(SIZE_TYPE.SIZE_GREATER_FIXES);
    }

    /// <summary>
    /// Shared first step of every ReInit entry point: it passes the position to uiShiftHider,
    /// activates it, moves the panel and hides the destroy buttons. ReInitDestroyButtons therefore
    /// has to be called after a ReInit call to show them.
    /// </summary>
    private void ReInitBase(Vector2 position) {
        uiShiftHider.SetPosIn(position);
        uiShiftHider.SetActive(true);
        rectTransform.anchoredPosition = position;
        if ( parentDestroyButtons.gameObject.activeSelf ) {
            parentDestroyButtons.gameObject.SetActive(false);
        }
    }

    public void ReInitDestroyButtons() {
        if ( !parentDestroyButtons.gameObject.activeSelf ) {
            parentDestroyButtons.gameObject.SetActive(true);
        }
    }

    public void ReInitSize() {

    }

    /// <summary>
    /// Sets the panel height from sizeType. FIXED always gives 148 with the default fields. The
    /// other cases add OVERFLOWHEIGHT to the list height and may apply a floor, while the width is
    /// kept unchanged.
    /// </summary>
    private void ReSize(SIZE_TYPE sizeType) {
        // Forces the layout to recalculate now, so sizeDelta.y below reflects rows enabled or
        // disabled this frame rather than a stale size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList);
        float yRet = 0;

        switch ( sizeType ) {
            case SIZE_TYPE.FIXED:
                yRet = FIXES_SIZE;
                break;

            case SIZE_TYPE.FIXED_MAT:
                // Example with default fields: a list of 40 gives 45 + 40 = 85, which is raised to
                // 104; a list of 120 gives 165.
                yRet = OVERFLOWHEIGHT + rectTransformList.sizeDelta.y;
                yRet = yRet < FIXES_SIZE_MAT ? FIXES_SIZE_MAT : yRet;
                break;

            case SIZE_TYPE.SIZE:
                yRet = OVERFLOWHEIGHT + rectTransformList.sizeDelta.y;
                break;

            case SIZE_TYPE.SIZE_GREATER_FIXES:
                // Example: a list of 60 gives 105, which is raised to 148; a list of 200 gives
                // 245.
                yRet = OVERFLOWHEIGHT + rectTransformList.sizeDelta.y;
                yRet = yRet < FIXES_SIZE ? FIXES_SIZE : yRet;
                break;
        }

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, yRet);
    }

    /// <summary>
    /// Shows the color picker for the tab given by type, 0 or 1. A NULL material type hides the
    /// picker. Otherwise the picker is switched on, the list is built, and the picker is kept only
    /// if the builder reports more than one selectable color, so a single color offers no choice
    /// and shows nothing.
    /// </summary>
    private void ReInitColors(BuildingManager.BUILD_MAT_TYPE matType0, BuildingManager.BUILD_MAT_TYPE matType1, int type) {
        if ( type == 0 ) {
            if ( matType0 == BuildingManager.BUILD_MAT_TYPE.NULL ) {
                if ( parentColorPanel0.gameObject.activeSelf ) {
                    parentColorPanel0.gameObject.SetActive(false);
                }
                return;
            }
            parentColorPanel0.gameObject.SetActive(true);
            bool v0 = ReInitColorList0(matType0, uiConstructionInfoColorSlotPanelScript0);
            parentColorPanel0.gameObject.SetActive(v0);
        } else if ( type == 1 ) {
            if ( matType0 == BuildingManager.BUILD_MAT_TYPE.NULL ) {
                if ( parentColorPanel0.gameObject.activeSelf ) {
                    parentColorPanel0.gameObject.SetActive(false);
                }
                return;
            }
            parentColorPanel0.gameObject.SetActive(true);
            bool v1 = ReInitColorList1(matType0, uiConstructionInfoColorSlotPanelScript0);
            parentColorPanel0.gameObject.SetActive(v1);
        }
    }

    /// <summary>
    /// Builds the color slots for the currently selected set 0 material of the given type. Every
    /// pooled slot is hidden first, then each unlocked color fills the next slot by index, either
    /// reusing a pooled slot or creating one from prefabColorSlot0. Types without a branch here,
    /// such as STAIRS_FREE, show no colors and return false.
    /// </summary>
    private bool ReInitColorList0(BuildingManager.BUILD_MAT_TYPE matType, List<UIMainSelectButtonPanelScript> us) {
        foreach ( var u in us ) {
            u.gameObject.SetActive(false);
        }
        int count = 0;

        // Replacement colors go through BuildWallManager's unlock test, while the other types ask
        // ItemExplorationManager whether the color is locked, so the skip condition is inverted
        // between the branches.
        if ( matType == BuildingManager.BUILD_MAT_TYPE.REPLACE ) {
            foreach ( var ci in BuildWallManager.ReplaceMaterialInfos0[BuildWallManager.CurrentReplaceMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( !BuildWallManager.IsReplaceColor0Unlocked(BuildWallManager.CurrentReplaceMat0, ci.Value.ID) ) {
                    continue;
                }
                // count is both the number of colors shown so far and the index of the next slot:
                // with a pool of 3 and 5 unlocked colors, slots 0 to 2 are reused and two more are
                // created.
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                // The slot is checked when its color ID equals the current color value stored for
                // this material.
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentReplaceColor0);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.FLOORS ) {
            foreach ( var ci in BuildWallManager.FloorMaterialInfos[BuildWallManager.CurrentFloorMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_FLOOR, BuildWallManager.CurrentFloorMat0, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentFloorColor0);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.WALLS ) {
            foreach ( var ci in BuildWallManager.WallMaterialInfos0[BuildWallManager.CurrentWallMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, BuildWallManager.CurrentWallMat0, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentWallColor0);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FULL ) {
            foreach ( var ci in BuildWallManager.Stair00FullMaterialInfos[BuildWallManager.CurrentStairFullMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_STAIR, BuildWallManager.CurrentStairFullMat0, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentStairFullColor0);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.ROOFS ) {
            foreach ( var ci in BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_ROOF, BuildWallManager.CurrentRoofMat0, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentRoofColor0);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.CHIMNEYS ) {
            foreach ( var ci in BuildWallManager.ChimneyMaterialInfos[BuildWallManager.CurrentChimneyMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_CHIMNEY, BuildWallManager.CurrentChimneyMat0, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentChimneyColor0);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.FENCES ) {
            foreach ( var ci in BuildWallManager.FenceMaterialInfos[BuildWallManager.CurrentFenceMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_FENCE, BuildWallManager.CurrentFenceMat0, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentFenceColor0);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.BATTLEMENTS ) {
            foreach ( var ci in BuildWallManager.BattlementMaterialInfos[BuildWallManager.CurrentBattlementMat0].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_BATTLEMENT, BuildWallManager.CurrentBattlementMat0, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentBattlementColor0);
                count++;
            }
        }

        // Example: one unlocked color gives count 1 and false, so ReInitColors hides the picker;
        // two or more give true.
        return count > 1;
    }

    /// <summary>
    /// Set 1 version of ReInitColorList0 with only REPLACE and WALLS branches; any other type shows
    /// nothing and returns false. It fills the same color pool as set 0.
    /// </summary>
    private bool ReInitColorList1(BuildingManager.BUILD_MAT_TYPE matType, List<UIMainSelectButtonPanelScript> us) {
        foreach ( var u in us ) {
            u.gameObject.SetActive(false);
        }
        int count = 0;

        if ( matType == BuildingManager.BUILD_MAT_TYPE.REPLACE ) {
            foreach ( var ci in BuildWallManager.ReplaceMaterialInfos1[BuildWallManager.CurrentReplaceMat1].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( !BuildWallManager.IsReplaceColor1Unlocked(BuildWallManager.CurrentReplaceMat1, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentReplaceColor1);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.WALLS ) {
            foreach ( var ci in BuildWallManager.WallMaterialInfos1[BuildWallManager.CurrentWallMat1].MaterialColorInfoTotal.MaterialColorInfos ) {
                if ( ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, BuildWallManager.CurrentWallMat1, ci.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabColorSlot0, parentColorPanelSlots0, uiConstructionInfoColorSlotPanelScript0);
                InitColorSlot(uSelectButton, ci.Value.ColorSelect, ci.Value.ID, BuildWallManager.CurrentWallColor1);
                count++;
            }
        }
        return count > 1;
    }

    /// <summary>
    /// Stores the color ID in ReferencedObject so ButtonActionColor can cast it back to int, and
    /// checks the slot only when its ID matches refID.
    /// </summary>
    private void InitColorSlot(UIMainSelectButtonPanelScript u, Color color, int id, int refID) {
        u.SetObjectImageColor(color);
        u.ReferencedObject = id;
        u.gameObject.SetActive(true);
        u.SetCheckMarkEnabled(id == refID);
    }

    /// <summary>
    /// Sends a color click to the set 0 or set 1 action of the construction tab, chosen by matType.
    /// This method does not rebuild the picker or move the checkmark itself.
    /// </summary>
    public void ButtonActionColor(UIMainSelectButtonPanelScript u) {
        if ( matType == 0 ) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ActionColor0((int)u.ReferencedObject);
        } else if ( matType == 1 ) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ActionColor1((int)u.ReferencedObject);
        }
    }

    /// <summary>
    /// Resets isMat, shows both tab buttons only when a second set exists, and builds the material
    /// list for the tab given by type from matType0 or matType1. isMat ends true only when a list
    /// was built; a NULL type, or a type other than 0 or 1, leaves it false.
    /// </summary>
    private void ReInitMaterials(BuildingManager.BUILD_MAT_TYPE matType0, BuildingManager.BUILD_MAT_TYPE matType1, int type) {
        isMat = false;
        uiSelectButtonMat0.gameObject.SetActive(matType1 != BuildingManager.BUILD_MAT_TYPE.NULL);
        uiSelectButtonMat1.gameObject.SetActive(matType1 != BuildingManager.BUILD_MAT_TYPE.NULL);
        if ( type == 0 ) {
            if ( matType0 == BuildingManager.BUILD_MAT_TYPE.NULL ) {
                if ( parentMaterialPanel0.gameObject.activeSelf ) {
                    parentMaterialPanel0.gameObject.SetActive(false);
                }
                return;
            }
            // Unlike the color picker, the material panel stays visible however many slots the
            // list builder fills.
            parentMaterialPanel0.gameObject.SetActive(true);
            ReInitMaterialList0(matType0, uiConstructionInfoMaterialSlotPanelScript0);
            isMat = true;
        } else if ( type == 1 ) {
            if ( matType1 == BuildingManager.BUILD_MAT_TYPE.NULL ) {
                if ( parentMaterialPanel0.gameObject.activeSelf ) {
                    parentMaterialPanel0.gameObject.SetActive(false);
                }
                return;
            }
            parentMaterialPanel0.gameObject.SetActive(true);
            ReInitMaterialList1(matType1, uiConstructionInfoMaterialSlotPanelScript0);
            isMat = true;
        }
    }

    /// <summary>
    /// Builds one slot per unlocked material of the given type for set 0, reusing pooled slots by
    /// index and creating more from prefabMaterialSlot0. The checked slot is the one whose ID
    /// equals the ID of the entry stored under the current material key.
    /// </summary>
    private void ReInitMaterialList0(BuildingManager.BUILD_MAT_TYPE matType, List<UIMainSelectButtonPanelScript> us) {
        foreach ( var u in us ) {
            u.gameObject.SetActive(false);
        }

        // count is local to each branch and starts at 0; only one branch can match a type, so
        // slots are always filled from index 0.
        if ( matType == BuildingManager.BUILD_MAT_TYPE.REPLACE ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.ReplaceMaterialInfos0 ) {
                if ( !BuildWallManager.IsReplaceMaterial0Unlocked(mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                // Materials show the icon sprite looked up by MaterialIconKey instead of a color
                // swatch.
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.ReplaceMaterialInfos0[BuildWallManager.CurrentReplaceMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.FLOORS ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.FloorMaterialInfos ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_FLOOR, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.FloorMaterialInfos[BuildWallManager.CurrentFloorMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.WALLS ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.WallMaterialInfos0 ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.WallMaterialInfos0[BuildWallManager.CurrentWallMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FREE ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.StairStraight00FreeMaterialInfos ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_STAIR, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.StairStraight00FreeMaterialInfos[BuildWallManager.CurrentStairFreeMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FULL ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.Stair00FullMaterialInfos ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_STAIR, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.Stair00FullMaterialInfos[BuildWallManager.CurrentStairFullMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.ROOFS ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.RoofMaterialInfos ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_ROOF, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.CHIMNEYS ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.ChimneyMaterialInfos ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_CHIMNEY, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.ChimneyMaterialInfos[BuildWallManager.CurrentChimneyMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.FENCES ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.FenceMaterialInfos ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_FENCE, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.FenceMaterialInfos[BuildWallManager.CurrentFenceMat0].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.BATTLEMENTS ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.BattlementMaterialInfos ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_BATTLEMENT, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.BattlementMaterialInfos[BuildWallManager.CurrentBattlementMat0].ID);
                count++;
            }
        }
    }

    /// <summary>
    /// Set 1 version with only REPLACE and WALLS branches; for any other type every slot stays
    /// hidden while ReInitMaterials leaves the panel visible.
    /// </summary>
    private void ReInitMaterialList1(BuildingManager.BUILD_MAT_TYPE matType, List<UIMainSelectButtonPanelScript> us) {
        foreach ( var u in us ) {
            u.gameObject.SetActive(false);
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.REPLACE ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.ReplaceMaterialInfos1 ) {
                if ( !BuildWallManager.IsReplaceMaterial1Unlocked(mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.ReplaceMaterialInfos1[BuildWallManager.CurrentReplaceMat1].ID);
                count++;
            }
        }

        if ( matType == BuildingManager.BUILD_MAT_TYPE.WALLS ) {
            int count = 0;
            foreach ( var mi in BuildWallManager.WallMaterialInfos1 ) {
                if ( ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, mi.Value.ID) ) {
                    continue;
                }
                UIMainSelectButtonPanelScript uSelectButton = us.Count > count ? us[count] : UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabMaterialSlot0, parentMaterialPanelSlots0, uiConstructionInfoMaterialSlotPanelScript0);
                InitMaterialSlot(uSelectButton, BuildWallManager.GetMaterialIconSpriteByKey(mi.Value.MaterialIconKey), mi.Value.ID, BuildWallManager.WallMaterialInfos1[BuildWallManager.CurrentWallMat1].ID);
                count++;
            }
        }
    }

    /// <summary>
    /// Same setup as InitColorSlot but with a sprite: the ID goes into ReferencedObject for
    /// ButtonActionMaterial, and the slot is checked when it matches refID.
    /// </summary>
    private void InitMaterialSlot(UIMainSelectButtonPanelScript u, Sprite sprite, int id, int refID) {
        u.SetObjectImage(sprite);
        u.ReferencedObject = id;
        u.gameObject.SetActive(true);
        u.SetCheckMarkEnabled(id == refID);
    }

    /// <summary>
    /// Sends a material click to the set 0 or set 1 action of the construction tab according to
    /// matType and plays the click sound. The lists are not rebuilt here.
    /// </summary>
    public void ButtonActionMaterial(UIMainSelectButtonPanelScript u) {
        if ( matType == 0 ) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ActionMaterial0((int)u.ReferencedObject);
        } else if ( matType == 1 ) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ActionMaterial1((int)u.ReferencedObject);
        }
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Used by the tab buttons and by the build and replace openers. It stores index as matType,
    /// rebuilds both pickers from mat0 and mat1 for that tab, and highlights the matching tab
    /// button. An index other than 0 or 1 highlights neither tab and builds no list. The click
    /// sound plays on every call, including calls made while the panel opens.
    /// </summary>
    public void ButtonActionSwitchMaterialPanel(int index) {
        matType = index;
        ReInitMaterials(mat0, mat1, matType);
        ReInitColors(mat0, mat1, matType);
        uiSelectButtonMat0.SetSelected(index == 0);
        uiSelectButtonMat1.SetSelected(index == 1);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Keeps the item row visible but clears every pooled slot, so a move or replace shows no stale
    /// requirements from an earlier build.
    /// </summary>
    private void ReInitItemSlotsEmpty() {
        parentItemUnitSlots.gameObject.SetActive(true);
        foreach ( var us in uiItemUnitPanelScripts ) {
            us.SetNull();
        }
    }

    /// <summary>
    /// A null item hides the item row. Otherwise the pool grows to at least the number of required
    /// units; the loop relies on each CreateAndLinkPanelPrefab call adding its slot to
    /// uiItemUnitPanelScripts. All slots are then cleared and the first N are filled. Example: 2
    /// required units with a pool of 4 fill slots 0 and 1 and leave slots 2 and 3 cleared.
    /// </summary>
    private void ReInitItemSlots(ItemBuildComponent item) {
        if ( item == null ) {
            parentItemUnitSlots.gameObject.SetActive(false);
            return;
        }
        parentItemUnitSlots.gameObject.SetActive(true);
        while ( item.PSIBuildInfo.RequiredItemUnits.Count > uiItemUnitPanelScripts.Count ) {
            UIItemUnitPanelScript u = UITools.CreateAndLinkPanelPrefab<UIItemUnitPanelScript>(prefabItemUnitSlots, parentItemUnitSlots, uiItemUnitPanelScripts);
            u.gameObject.SetActive(true);
        }

        foreach ( var us in uiItemUnitPanelScripts ) {
            us.SetNull();
        }

        for ( int i = 0; i < item.PSIBuildInfo.RequiredItemUnits.Count; i++ ) {
            // Each slot gets the item looked up by its ID together with the count required for
            // that unit.
            uiItemUnitPanelScripts[i].ReInit(ItemDataBase.GetItemByID(item.PSIBuildInfo.RequiredItemUnits[i].IDItem), item.PSIBuildInfo.RequiredItemUnits[i].Count);
        }
    }

    /// <summary>
    /// Puts a newline after each line, so ["a", "b"] becomes "a\nb\n"; null or no lines give an
    /// empty text. The hint layout is rebuilt at once so the list ReSize measures later already has
    /// the new height.
    /// </summary>
    private void ReInitHints(params string[] strings) {
        string all = string.Empty;
        for ( int i = 0; strings != null && i < strings.Length; i++ ) {
            all += strings[i] + "\n";
        }
        textHints.text = all;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformHints);
    }

    /// <summary>
    /// Close button handler; the panel's content is kept and replaced by the next ReInit call.
    /// </summary>
    public void ButtonActionClose() {
        SetNull();
    }

    /// <summary>
    /// Hides the panel and the priority button. The priority button is shown again only by
    /// ReInitReplace and ReInitBuild, not by the text-only openers.
    /// </summary>
    public void SetNull() {
        uiPriorityButton.gameObject.SetActive(false);
        isActive = false;
        uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Raises one priority setting by 1, capped at 9, and redraws the control. The setting is
    /// chosen by IsMove first, then by mat0 being REPLACE, otherwise the build setting. Example: at
    /// 9 a press computes Clamp(10, 0, 9) = 9, so the value does not change.
    /// </summary>
    public void ButtonActionPriorityUp() {
        if ( IsMove ) {
            Settings.PRIORITY_BLUEPRINT_MOVE = Mathf.Clamp(Settings.PRIORITY_BLUEPRINT_MOVE + 1, 0, 9);
            uiPriorityButton.ReInit(Settings.PRIORITY_BLUEPRINT_MOVE, 9);
        } else if ( mat0 == BuildingManager.BUILD_MAT_TYPE.REPLACE ) {
            Settings.PRIORITY_MATERIAL_REPLACE = Mathf.Clamp(Settings.PRIORITY_MATERIAL_REPLACE + 1, 0, 9);
            uiPriorityButton.ReInit(Settings.PRIORITY_MATERIAL_REPLACE, 9);
        } else {
            Settings.PRIORITY_BLUEPRINT_BUILD = Mathf.Clamp(Settings.PRIORITY_BLUEPRINT_BUILD + 1, 0, 9);
            uiPriorityButton.ReInit(Settings.PRIORITY_BLUEPRINT_BUILD, 9);
        }
        AudioKeys.Play("aui_ui_click00");
    }
    /// <summary>
    /// Mirror of ButtonActionPriorityUp with a floor of 0 and a deeper click sound; at 0 a press
    /// computes Clamp(-1, 0, 9) = 0.
    /// </summary>
    public void ButtonActionPriorityDown() {
        if ( IsMove ) {
            Settings.PRIORITY_BLUEPRINT_MOVE = Mathf.Clamp(Settings.PRIORITY_BLUEPRINT_MOVE - 1, 0, 9);
            uiPriorityButton.ReInit(Settings.PRIORITY_BLUEPRINT_MOVE, 9);
        } else if ( mat0 == BuildingManager.BUILD_MAT_TYPE.REPLACE ) {
            Settings.PRIORITY_MATERIAL_REPLACE = Mathf.Clamp(Settings.PRIORITY_MATERIAL_REPLACE - 1, 0, 9);
            uiPriorityButton.ReInit(Settings.PRIORITY_MATERIAL_REPLACE, 9);
        } else {
            Settings.PRIORITY_BLUEPRINT_BUILD = Mathf.Clamp(Settings.PRIORITY_BLUEPRINT_BUILD - 1, 0, 9);
            uiPriorityButton.ReInit(Settings.PRIORITY_BLUEPRINT_BUILD, 9);
        }
        AudioKeys.Play("aui_ui_click00_deep");
    }
}
