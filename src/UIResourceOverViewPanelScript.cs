/*
 * Hosts the resource overview. It creates one section per resource type, passes count updates on
 * to the sections, and sizes a scroll view from their summed heights. Each section reports its
 * height through YSize. RecalculateSize adds these heights up and caps the visible area at MAXY.
 * Sections call back into UpdateFromTerrainZoneItemDirect(type) and RecalculateSize whenever they
 * open or close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIResourceOverViewPanelScript : MonoBehaviour
{
    [SerializeField] public RectTransform RectTransformScrollView;
    [SerializeField] public RectTransform RectTransformContent;
    [SerializeField] private GameObject prefabDictSection;
    [SerializeField] private RectTransform parentDictSection;
    [SerializeField] private List<UIResourceOverViewDictionarySectionPanelScript> uiDictSlots = new List<UIResourceOverViewDictionarySectionPanelScript>();
    /// <summary>
    /// Upper limit for the visible scroll area; taller content scrolls.
    /// </summary>
    [SerializeField] private float MAXY = 200;
    public void Init()
    {
        prefabDictSection.gameObject.SetActive(false);
        float size = 0;
        // Walks the integer values 1 to count minus 1 and casts each one, so value 0, RESOURCE_UP
        // and RESOURCE_DOWN get no section.
        int l = System.Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;
        for (int i = 1; i < l; i++)
        {
            if (i == (int)ItemFunctions.ITEM_RESOURCE_TYPE.RESOURCE_UP || i == (int)ItemFunctions.ITEM_RESOURCE_TYPE.RESOURCE_DOWN) { continue; }
            UIResourceOverViewDictionarySectionPanelScript u = UITools.CreateAndLinkPanelPrefab(prefabDictSection, parentDictSection, uiDictSlots);
            u.gameObject.SetActive(true);
            u.Init(this, (ItemFunctions.ITEM_RESOURCE_TYPE)i);
            // Sections are closed at this point, so size is the sum of their closed heights.
            size += u.YSize;
        }
        // Rebuilds once before and once after setting the container height, so the layout reflects
        // the new sizeDelta.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentDictSection);
        parentDictSection.sizeDelta = new Vector2(parentDictSection.sizeDelta.x, size);
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentDictSection);
        RecalculateSize();
    }
    public void ReloadRLF()
    {
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            s.ReloadRLF();
        }
    }
    public void TryResetCurrencyTexts()
    {
        // Refreshes only the currency entry in the RESOURCE section. It reruns ReInit with the
        // entry's current item and count, which rebuilds its text without changing the number.
        ItemCurrency c = ItemDataBase.GetItemByID<ItemCurrency>(Settings.ITEMID_CURRENCY);
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            if (s.ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.RESOURCE)
            {
                foreach (UIResourceOverViewDictionaryEntryPanelScript e in s.uiSlots)
                {
                    if (e.item == c)
                    {
                        e.ReInit(e.item, e.count);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Refreshes counts first, then opens every section, empty or not.
    /// </summary>
    public void ResetAfterGameStarted()
    {
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            s.UpdateFromTerrainZone();
            s.IsOpen = true;
            s.ReInitOpen();
        }
        RecalculateSize();
    }
    public void ResetAfterLoadGame()
    {
        // The full update must run first because isEmpty is only meaningful after
        // UpdateFromTerrainZone, and only non-empty sections are opened.
        UpdateFromTerrainZoneItemFull();
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            if (!s.isEmpty)
            {
                s.IsOpen = true;
                s.ReInitOpen();
            }
        }
        RecalculateSize();
    }
    public void UpdateFromTerrainZoneItemDirect(Item item)
    {
        // Non-resource items have no section and are ignored.
        ItemResource ir = item as ItemResource;
        if (ir == null)
        {
            return;
        }
        bool foundChange = false;
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            if (ir.PSIResource.ResourceType == s.ItemResourceType)
            {
                if (s.UpdateFromTerrainZone()) { foundChange = true; }
            }
        }
        if (foundChange)
        {
            // Recalculates only when a section changed slot visibility; changes to counts alone
            // keep the current height.
            RecalculateSize();
        }
    }
    /// <summary>
    /// Refreshes the section of this type without recalculating size; ReInitOpen calls
    /// RecalculateSize right after this.
    /// </summary>
    public void UpdateFromTerrainZoneItemDirect(ItemFunctions.ITEM_RESOURCE_TYPE resourceType)
    {
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            if (resourceType == s.ItemResourceType)
            {
                s.UpdateFromTerrainZone();
            }
        }
    }
    private void UpdateFromTerrainZoneItemFull()
    {
        bool foundChange = false;
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            if (s.UpdateFromTerrainZone()) { foundChange = true; }
        }
        if (foundChange)
        {
            RecalculateSize();
        }
    }
    public void RecalculateSize()
    {
        float cy = 0;
        foreach (UIResourceOverViewDictionarySectionPanelScript s in uiDictSlots)
        {
            cy += s.YSize;
        }
        // Content gets the full height so it can scroll, while the viewport is capped. Example:
        // sections of 80 and 150 give cy 230, a viewport of 200 and an x of 7. A total of 120
        // gives 120 for both and an x of -1. A total of exactly MAXY also takes the x of 7.
        float size = cy > MAXY ? MAXY : cy;
        RectTransformContent.sizeDelta = new Vector2(RectTransformContent.sizeDelta.x, cy);
        RectTransformScrollView.sizeDelta = new Vector2(RectTransformScrollView.sizeDelta.x, size);
        RectTransformScrollView.anchoredPosition = new Vector2(size == MAXY ? 7 : -1, RectTransformScrollView.anchoredPosition.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransformContent);
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransformScrollView);
    }
    private void SetAllUIResourceOverViewSlotPanelsActiveFalse()
    {
    }
    public void DestroyAll()
    {
        SetAllUIResourceOverViewSlotPanelsActiveFalse();
    }
}
