/*
 * Builds one collapsible section of the resource overview, with one slot per item of a single
 * resource type and counts taken from the main owner's terrain-zone item counts. Init creates all
 * slots hidden. ReInitOpen then shows only the slots with a non-zero count while the section is
 * open, and hides all of them while it is closed. UpdateFromTerrainZone refreshes the counts and
 * reports whether any slot switched between shown and hidden. That result drives ReSize, and
 * through YSize the parent panel's RecalculateSize. For food, meal items are listed first and
 * tinted, and their total count tints the section header.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UIResourceOverViewDictionarySectionPanelScript : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private Image imageArrowUp;
    [SerializeField] private Image imageArrowDown;
    [SerializeField] private GameObject prefabSlot;
    [SerializeField] private RectTransform parentSlot;
    [SerializeField] public UIResourceOverViewDictionarySectionHeadPanelScript uiResourceOverViewDictionarySectionHeadPanelScript;
    /// <summary>
    /// Slots in creation order, one per item from the database list; each is only shown or hidden,
    /// and nothing here removes them.
    /// </summary>
    public List<UIResourceOverViewDictionaryEntryPanelScript> uiSlots = new List<UIResourceOverViewDictionaryEntryPanelScript>();
    public ItemFunctions.ITEM_RESOURCE_TYPE ItemResourceType;
    /// <summary>
    /// Closed by default; the parent panel opens sections after a game starts or loads.
    /// </summary>
    public bool IsOpen = false;
    /// <summary>
    /// Height this section reports to the parent: yAdd plus the slot container's height, written
    /// only by ReSize.
    /// </summary>
    public float YSize;
    [SerializeField] private float yAdd = 26;
    public UIResourceOverViewPanelScript UIResourceOverViewPanelScript;
    /// <summary>
    /// Set by UpdateFromTerrainZone when any slot switched between shown and hidden.
    /// </summary>
    private bool foundChange = false;
    /// <summary>
    /// Stays true until UpdateFromTerrainZone finds a matching item with a non-zero count, and also
    /// stays true when the owner has no count entry.
    /// </summary>
    public bool isEmpty = false;
    /// <summary>
    /// Sum of meal counts, read only by ReInitHeader to pick the header colour.
    /// </summary>
    private int isMealThere = 0;
    /// <summary>
    /// Call once. u is stored before ReInitOpen runs because ReInitOpen calls back into the parent
    /// panel.
    /// </summary>
    public void Init(UIResourceOverViewPanelScript u, ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType)
    {
        prefabSlot.gameObject.SetActive(false);
        UIResourceOverViewPanelScript = u;
        ItemResourceType = itemResourceType;
        textTitle.text = ItemFunctions.GetItemResourceTypeName(ItemResourceType);
        uiResourceOverViewDictionarySectionHeadPanelScript.Init(this);
        InitSlots();
        ReInitOpen();
    }
    public void ReloadRLF()
    {
        textTitle.text = ItemFunctions.GetItemResourceTypeName(ItemResourceType);
    }
    private void InitSlots()
    {
        List<Item> l = ItemDataBase.GetResourceItemListSL(ItemResourceType);
        // Each meal is moved to index 0 as it is found, and the items before it shift up by one,
        // so index i+1 is still the next unseen item. Meals end up in reverse order: [A, M1, B,
        // M2] becomes [M1, A, B, M2], then [M2, M1, A, B].
        if (ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.FOOD)
        {
            //Reorder food first the prepared meals
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i] is ItemFood && ItemFoodManager.IsMealItem(((ItemFood)l[i]).PSIFood.FoodType))
                {
                    Item item = l[i];
                    l.RemoveAt(i);
                    l.Insert(0, item);
                }
            }
        }
        for (int i = 0; i < l.Count; i++)
        {
            UIResourceOverViewDictionaryEntryPanelScript u = UITools.CreateAndLinkPanelPrefab(prefabSlot, parentSlot, uiSlots);
            // Slots start hidden with count 0; ReInitOpen later decides visibility from the real
            // counts.
            u.gameObject.SetActive(false);
            u.ReInit(l[i], 0);
            //TEST MEAL
            if (ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.FOOD && l[i] is ItemFood && ItemFoodManager.IsMealItem(((ItemFood)l[i]).PSIFood.FoodType))
            {
                u.SetGOBackColor(true);
            }
        }
        // The section is still closed here, so this call fills counts, colours and header while
        // every slot stays hidden.
        UpdateFromTerrainZone();
        ReSize();
    }
    /// <summary>
    /// Returns true only when the section is open and at least one slot changed visibility. While
    /// closed, counts are written but slots stay hidden until ReInitOpen. Items missing from the
    /// owner's list keep their previous slot count.
    /// </summary>
    public bool UpdateFromTerrainZone()
    {
        foundChange = false;
        isEmpty = true;
        isMealThere = 0;
        // With no counts for the main owner, this returns with isEmpty true, before colours and
        // header are updated.
        if (!TerrainZoneItems.TerrainZoneItemCountInfosDict.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return false;
        }
        TerrainZoneItemCountInfoContainer tzContainer = TerrainZoneItems.TerrainZoneItemCountInfosDict[NTSettings.MAIN_OWNER_ID];
        for (int i = 0; i < tzContainer.TerrainZoneItemCountInfos.Count; i++)
        {
            TerrainZoneItemCountInfo tzItem = tzContainer.TerrainZoneItemCountInfos[i];
            if (!(tzItem.Item is ItemResource))
            {
                continue;
            }
            ItemResource ir = (ItemResource)tzItem.Item;
            if (ir.PSIResource.ResourceType != ItemResourceType)
            {
                continue;
            }
            int count = tzItem.Count;
            if (count != 0)
            {
                isEmpty = false;
            }
            //TEST MEAL
            if (count != 0 && ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.FOOD && ir is ItemFood && ItemFoodManager.IsMealItem(((ItemFood)ir).PSIFood.FoodType))
            {
                isMealThere += count;
            }
            //END TEST MEAL
            if (!IsOpen)
            {
                for (int j = 0; j < uiSlots.Count; j++)
                {
                    UIResourceOverViewDictionaryEntryPanelScript ue = uiSlots[j];
                    if (ue.item == ir)
                    {
                        ue.ReInit(ir, tzItem.Count);
                    }
                }
            }
            else
            {
                for (int j = 0; j < uiSlots.Count; j++)
                {
                    UIResourceOverViewDictionaryEntryPanelScript ue = uiSlots[j];
                    if (ue.item == ir)
                    {
                        // ue.count still holds the old value here, so comparing it with the new
                        // count catches a 0 to non-zero or non-zero to 0 switch before ReInit
                        // overwrites it.
                        if (ue.count == 0 && count != 0)
                        {
                            foundChange = true;
                            ue.gameObject.SetActive(true);
                        }
                        if (ue.count != 0 && count == 0)
                        {
                            foundChange = true;
                            ue.gameObject.SetActive(false);
                        }
                        ue.ReInit(ir, tzItem.Count);
                    }
                }
            }
        }
        // Only a shown/hidden switch calls ReSize here; the parent decides separately whether to
        // recalculate its total height.
        if (foundChange)
        {
            ReSize();
        }
        UpdateColors();
        ReInitHeader();
        return foundChange;
    }
    private void ReInitHeader()
    {
        // Only the food header is tinted.
        if (ItemResourceType != ItemFunctions.ITEM_RESOURCE_TYPE.FOOD)
        {
            return;
        }
        // Maps the meal count onto the gradient and reaches its end at five meals: 2 meals
        // evaluate at 0.4, and 7 meals clamp to 1.
        uiResourceOverViewDictionarySectionHeadPanelScript.imagePanel.color = MainManager.Constants.COLOR_RES_OVERVIEW_GRADIENT_SECTION.Evaluate(Mathf.Clamp01((float)isMealThere / 5f));
    }
    private void UpdateColors()
    {
        // A closed section always uses the closed colours; the empty colours apply only while
        // open.
        if (IsOpen)
        {
            textTitle.color = MainManager.Constants.COLOR_RES_OVERVIEW_TEXT_OPEN;
            imageArrowUp.color = MainManager.Constants.COLOR_RES_OVERVIEW_ARROW_OPEN;
            imageArrowDown.color = MainManager.Constants.COLOR_RES_OVERVIEW_ARROW_OPEN;
            if (isEmpty)
            {
                textTitle.color = MainManager.Constants.COLOR_RES_OVERVIEW_TEXT_EMPTY;
                imageArrowUp.color = MainManager.Constants.COLOR_RES_OVERVIEW_ARROW_EMPTY;
                imageArrowDown.color = MainManager.Constants.COLOR_RES_OVERVIEW_ARROW_EMPTY;
            }
        }
        else
        {
            textTitle.color = MainManager.Constants.COLOR_RES_OVERVIEW_TEXT_CLOSED;
            imageArrowUp.color = MainManager.Constants.COLOR_RES_OVERVIEW_ARROW_CLOSED;
            imageArrowDown.color = MainManager.Constants.COLOR_RES_OVERVIEW_ARROW_CLOSED;
        }
    }
    /// <summary>
    /// Toggles the section and plays a different click for each direction. It then reapplies the
    /// open state and has the zone items menu recalculate its size.
    /// </summary>
    public void ButtonActionOpenClose()
    {
        IsOpen = !IsOpen;
        if (IsOpen)
        {
            AudioKeys.Play("aui_ui_click00");
        }
        else
        {
            AudioKeys.Play("aui_ui_click00_deep");
        }
        ReInitOpen();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInitSize();
    }
    /// <summary>
    /// Applies IsOpen to the arrows and slots using the counts already stored. It then resizes, has
    /// the parent refresh this type's counts through UpdateFromTerrainZone, and has it recalculate
    /// its total height.
    /// </summary>
    public void ReInitOpen()
    {
        if (IsOpen)
        {
            imageArrowUp.enabled = false;
            imageArrowDown.enabled = true;
            foreach (UIResourceOverViewDictionaryEntryPanelScript e in uiSlots)
            {
                // Zero-count slots stay hidden even when the section is open.
                e.gameObject.SetActive(e.count != 0);
            }
        }
        else
        {
            imageArrowUp.enabled = true;
            imageArrowDown.enabled = false;
            foreach (UIResourceOverViewDictionaryEntryPanelScript e in uiSlots)
            {
                e.gameObject.SetActive(false);
            }
        }
        UpdateColors();
        ReSize();
        UIResourceOverViewPanelScript.UpdateFromTerrainZoneItemDirect(ItemResourceType);
        UIResourceOverViewPanelScript.RecalculateSize();
    }
    public void ReSize()
    {
        // Forces an immediate layout pass so sizeDelta already reflects the slots just shown or
        // hidden.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentSlot);
        // Example: with yAdd 26 and a slot container 120 high, YSize is 146.
        YSize = yAdd + parentSlot.sizeDelta.y;
    }
}
