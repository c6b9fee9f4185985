/*
 * Shows the main owner's item production entries in four scrolling groups (food, resources with
 * materials, ammo and weapons) and can scroll to one item and briefly highlight it. ReInit and
 * ReInitFromItem show the panel, rebuild the groups from the production controller through
 * ReInitSlots, and drop any running highlight. ReInitFromItem then scrolls, using the layout sizes
 * that ReInitSlots has just rebuilt. A highlight set by TrySetEntryHighLighted is animated each
 * frame in Update from a cool-down timer and an animation curve, and it is cleared when the timer
 * completes. Init must run first so the group template stays hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIItemProductionPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIShiftHider uiShiftHider;
    [SerializeField]
    private GameObject prefabUIDictionary;
    [SerializeField]
    private RectTransform parentUIDictionary;
    [SerializeField]
    private RectTransform rectTransformView;
    [SerializeField]
    private Scrollbar scrollBarView;

    [SerializeField]
    private List<UIItemProductionDictionaryPanelScript> uiDictionary = new List<UIItemProductionDictionaryPanelScript>();

    [SerializeField]
    public Color COLOR_PANEL_NORMAL;

    [SerializeField]
    public Color COLOR_PANEL_HIGHLIGHT;

    [SerializeField]
    private AnimationCurve animationCurveHighLighting;

    /// <summary>
    /// Drives the highlight fade. Update evaluates the curve on this timer's clamped 0..1 value and
    /// ends the highlight once the timer reports completion.
    /// </summary>
    [SerializeField]
    private SyncTimerCoolDown syncTimerHighLight = new SyncTimerCoolDown(4.0f);

    /// <summary>
    /// Entry that is currently fading. While it is null, Update returns before touching the timer.
    /// </summary>
    private UIItemProductionDictionaryEntryPanelScript uiEntryHighLight;

    /// <summary>
    /// Scratch list reused for every group in ReInitSlots. It is cleared before each group is
    /// filled.
    /// </summary>
    private List<AIItemProductionManager.AIItemProductionInfo> aiItemProductionInfos = new List<AIItemProductionManager.AIItemProductionInfo>();

    public void Init()
    {
        // The template stays inactive, so only the instances created from it in ReInitSlots are
        // visible.
        this.prefabUIDictionary.gameObject.SetActive(false);
    }

    public void ReInit()
    {
        this.uiShiftHider.SetActive(true);
        this.ReInitSlots();

        // Clearing after the rebuild also resets the timer, so an entry still fading from an
        // earlier opening stops.
        this.SetHighLightNull();
    }

    public void ReInitFromItem(ItemResource itemResource)
    {
        this.uiShiftHider.SetActive(true);
        this.ReInitSlots();

        this.SetHighLightNull();

        // This runs after ReInitSlots because that method ends with a forced layout rebuild, so
        // the content height read here is current.
        this.TryJumpToItem(itemResource);
    }

    /// <summary>
    /// Scrolls the minimum amount needed to bring the item's row band inside the view. Positions
    /// are measured downward from the top of the content. Scrollbar value 1 means the top, which is
    /// why the code uses 1 - value.
    /// </summary>
    private void TryJumpToItem(ItemResource itemResource)
    {
        float parentSizeDeltaY = this.parentUIDictionary.sizeDelta.y;
        float viewSizeDeltaY = this.rectTransformView.sizeDelta.y;

        // When the content fits in the view there is nothing to scroll. Returning here also keeps
        // scrollMax positive for the divisions below.
        if (parentSizeDeltaY <= viewSizeDeltaY)
        {
            return;
        }

        float scrollFactor = 1.0f - this.scrollBarView.value;
        float scrollMax = parentSizeDeltaY - viewSizeDeltaY;

        // Example: content 600, view 200 and scrollbar 0.25 give a factor of 0.75 and a scrollMax
        // of 400, so the visible band is 300..500.
        float sizeDeltaViewStart = scrollMax * scrollFactor;
        float sizeDeltaViewEnd = sizeDeltaViewStart + viewSizeDeltaY;

        if (sizeDeltaViewStart < 0.0f)
        {
            sizeDeltaViewStart = 0.0f;
        }

        if (sizeDeltaViewEnd > parentSizeDeltaY)
        {
            sizeDeltaViewEnd = parentSizeDeltaY;
        }

        float yOfItem = 0.0f;

        foreach (UIItemProductionDictionaryPanelScript uiDicEntry in this.uiDictionary)
        {
            // Each group adds its own yAdd offset before its rows. Only active rows add the
            // 30-unit row height.
            yOfItem += uiDicEntry.yAdd;

            foreach (UIItemProductionDictionaryEntryPanelScript uiEntry in uiDicEntry.uiEntires)
            {
                if (!uiEntry.gameObject.activeSelf)
                {
                    continue;
                }

                yOfItem += 30.0f;

                if (uiEntry.AIItemProductionInfo.Item == itemResource)
                {
                    // Steps back half a row to reach the row's centre. The band checked is then
                    // one row above and below that centre, clamped to the content.
                    yOfItem -= 15.0f;

                    float itemPositionStart = Mathf.Clamp(yOfItem - 30.0f, 0.0f, parentSizeDeltaY);
                    float itemPositionEnd = Mathf.Clamp(yOfItem + 30.0f, 0.0f, parentSizeDeltaY);

                    // The item starts above the visible band, so its start is moved to the top.
                    // Example: a start of 120 with scrollMax 400 gives a factor of 0.3 and a
                    // scrollbar value of 0.7.
                    if (itemPositionStart < sizeDeltaViewStart)
                    {
                        float newScrollFactor = itemPositionStart / scrollMax;
                        this.scrollBarView.value = 1.0f - newScrollFactor;
                    }

                    // The item ends below the visible band, so its end is moved to the bottom.
                    // Example: end 345, view 200 and scrollMax 400 give (345-200)/400 = 0.3625, so
                    // the scrollbar becomes 0.6375.
                    if (itemPositionEnd > sizeDeltaViewEnd)
                    {
                        float newItemPositionEnd = (itemPositionEnd - viewSizeDeltaY);
                        
                        float newScrollFactor = newItemPositionEnd / scrollMax;

                        this.scrollBarView.value = 1.0f - newScrollFactor;
                    }

                    // Stops at the first active match. If the item is not found, the scrollbar is
                    // left untouched.
                    return;
                }
            }
        }
    }

    private void Update()
    {
        // Nothing animates while the panel is hidden, so the highlight timer pauses as well.
        if (!this.uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        if (this.uiEntryHighLight == null)
        {
            return;
        }

        this.syncTimerHighLight.UpdateAsync();

        this.uiEntryHighLight.UpdateHighLight(this.animationCurveHighLighting.Evaluate(this.syncTimerHighLight.GetValue01Clamped()));       

        // The curve value is applied before this check, so the entry shows the curve's end value
        // on the frame in which the timer completes.
        if (this.syncTimerHighLight.CheckWithReset())
        {
            this.uiEntryHighLight.SetHighLightNull();
            this.uiEntryHighLight = null;
        }
    }

    private void SetHighLightNull()
    {
        this.syncTimerHighLight.SetMin();

        if (this.uiEntryHighLight != null)
        {
            this.uiEntryHighLight.SetHighLightNull();
            this.uiEntryHighLight = null;
        }
    }

    public void TrySetEntryHighLighted(ItemResource item)
    {
        foreach (UIItemProductionDictionaryPanelScript uiDic in this.uiDictionary)
        {
            foreach (UIItemProductionDictionaryEntryPanelScript uiEntry in uiDic.uiEntires)
            {
                // The break leaves only the inner loop, so later groups are still searched and the
                // last matching entry becomes the highlight. Inactive entries are not skipped
                // here.
                if (uiEntry.AIItemProductionInfo.Item == item)
                {
                    this.uiEntryHighLight = uiEntry;
                    // Restarting the timer and applying curve time 0 starts the fade from its
                    // beginning on this frame.
                    this.syncTimerHighLight.SetMin();
                    this.uiEntryHighLight.UpdateHighLight(0.0f);

                    break;
                }
            }
        }   
    }

    public void TryUpdateEntryFromTerrainZoneChange(int aiPlayerID, ItemResource item)
    {
        foreach (UIItemProductionDictionaryPanelScript uiDic in this.uiDictionary)
        {
            foreach (UIItemProductionDictionaryEntryPanelScript uiEntry in uiDic.uiEntires)
            {
                // Every group that holds the item has its limit state refreshed, at most one entry
                // per group.
                if (uiEntry.AIItemProductionInfo.Item == item)
                {
                    uiEntry.ReInitLimitReached();
                    break;
                }
            }
        }
    }

    private void ReInitSlots()
    {
        AIItemProductionManager.AIItemProductionController c = AIItemProductionManager.GetAIItemProductionController(NTSettings.MAIN_OWNER_ID);

        // Without a controller, the existing groups are left as they were.
        if (c == null)
        {
            return;
        }

        // There are four fixed groups. Missing group panels are created from the template,
        // activated (the template itself is inactive) and initialized once.
        for (int i = 0; i < 4; ++i)
        {
            UIItemProductionDictionaryPanelScript uiDic = null;

            if (i >= this.uiDictionary.Count)
            {
                uiDic = UITools.CreateAndLinkPanelPrefab<UIItemProductionDictionaryPanelScript>(this.prefabUIDictionary, this.parentUIDictionary, this.uiDictionary);
                uiDic.gameObject.SetActive(true);
                uiDic.Init();
            }
            else
            {
                uiDic = this.uiDictionary[i];
            }

            if (i == 0)
            {
                this.aiItemProductionInfos.Clear();

                // Within a group, entries follow the enumeration order of the controller's
                // collection.
                foreach (KeyValuePair<ItemResource, AIItemProductionManager.AIItemProductionInfo> p in c.AIItemProductionInfos)
                {
                    // Items still locked for the main owner by exploration are left out of every
                    // group.
                    if (ItemExplorationManager.IsItemExplorerLocked(p.Value.Item, NTSettings.MAIN_OWNER_ID))
                    {
                        continue;
                    }

                    if (p.Value.Item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.FOOD)
                    {
                        this.aiItemProductionInfos.Add(p.Value);
                    }
                }

                uiDic.ReInit(this.aiItemProductionInfos);

                uiDic.TextTitle.text = LanguageManager.GetEntry("ui_ingame_resource_type_food");
            }
            else if (i == 1)
            {
                this.aiItemProductionInfos.Clear();

                foreach (KeyValuePair<ItemResource, AIItemProductionManager.AIItemProductionInfo> p in c.AIItemProductionInfos)
                {
                    if (ItemExplorationManager.IsItemExplorerLocked(p.Value.Item, NTSettings.MAIN_OWNER_ID))
                    {
                        continue;
                    }

                    // Group 1 collects two resource types together under the material title.
                    if (p.Value.Item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.RESOURCE || p.Value.Item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.MATERIAL)
                    {
                        this.aiItemProductionInfos.Add(p.Value);
                    }
                }

                uiDic.ReInit(this.aiItemProductionInfos);

                uiDic.TextTitle.text = LanguageManager.GetEntry("ui_ingame_resource_type_material");
            }
            else if (i == 2)
            {
                this.aiItemProductionInfos.Clear();

                foreach (KeyValuePair<ItemResource, AIItemProductionManager.AIItemProductionInfo> p in c.AIItemProductionInfos)
                {
                    if (ItemExplorationManager.IsItemExplorerLocked(p.Value.Item, NTSettings.MAIN_OWNER_ID))
                    {
                        continue;
                    }

                    if (p.Value.Item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.AMMO)
                    {
                        this.aiItemProductionInfos.Add(p.Value);
                    }
                }

                uiDic.ReInit(this.aiItemProductionInfos);

                uiDic.TextTitle.text = LanguageManager.GetEntry("ui_ingame_resource_type_ammo");
            }
            else if (i == 3)
            {
                this.aiItemProductionInfos.Clear();

                foreach (KeyValuePair<ItemResource, AIItemProductionManager.AIItemProductionInfo> p in c.AIItemProductionInfos)
                {
                    if (ItemExplorationManager.IsItemExplorerLocked(p.Value.Item, NTSettings.MAIN_OWNER_ID))
                    {
                        continue;
                    }

                    if (p.Value.Item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON)
                    {
                        this.aiItemProductionInfos.Add(p.Value);
                    }
                }

                uiDic.ReInit(this.aiItemProductionInfos);

                uiDic.TextTitle.text = LanguageManager.GetEntry("ui_ingame_resource_type_weapon");
            }
        }

        // Forces the content size to update immediately, because TryJumpToItem reads it right
        // after.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentUIDictionary);
    }    

    public void ButtonActionClose()
    {
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
        this.SetNull();
        // Closing also clears the left-side selection state in the top main panel.
        MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
    }    

    public void SetNull()
    {
        this.uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Returns true only while the panel is shown and at least one group reports focus. A hidden
    /// panel never claims focus.
    /// </summary>
    public bool IsFocused()
    {
        if (!this.uiShiftHider.IS_ACTIVE)
        {
            return false;
        }

        foreach (UIItemProductionDictionaryPanelScript uiItemProductionDicPanel in this.uiDictionary)
        {
            if (uiItemProductionDicPanel.IsFocused())
            {
                return true;
            }
        }

        return false;
    }
}
