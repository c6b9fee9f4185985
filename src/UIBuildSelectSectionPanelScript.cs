/*
 * Shows one titled group of build-menu slots, filled from a list of items after filtering. Each
 * ReInit overload shows the panel, sets the title and clears the static itemsToAdd buffer. It then
 * keeps only build items whose main section equals sortType and whose sub-section equals
 * sectionType, and that are neither science-locked nor demo-locked, before handing over to
 * CreateList. CreateList reuses pooled slot panels, makes more from the prefab when the pool is
 * short, hides the whole panel when nothing passed, and sizes the outer rect to the laid-out slots
 * plus a gap.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildSelectSectionPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private GameObject prefabBuildSlot;

    [SerializeField]
    private RectTransform parentBuildSlots;

    [SerializeField]
    private RectTransform rectTransformAll;

    /// <summary>
    /// Number of items shown by the previous CreateList, starting at 0; CreateList compares it with
    /// the new count to decide whether slot visibility must be reset.
    /// </summary>
    private int lastCount;

    /// <summary>
    /// Pool of slot panels kept across calls; index i always shows itemsToAdd[i], and panels past
    /// the current count stay in the list, hidden.
    /// </summary>
    public List<UIBuildSelectSlotPanelScript> uiBuildSlots = new List<UIBuildSelectSlotPanelScript>();

    [SerializeField]
    private float offSetToNext = 24f;

    /// <summary>
    /// Static, so every section panel shares this one buffer; its contents only hold from a
    /// ReInit's filter loop until the CreateList call that ends it.
    /// </summary>
    private static List<ItemBuildComponent> itemsToAdd = new List<ItemBuildComponent>();

    /// <summary>
    /// Overload for window sub-sections; the item's BuildTypeWindowSection must equal sectionType.
    /// </summary>
    public void ReInit(List<Item> items, BuildingManager.BUILD_TYPE_SECTION sortType, BuildingManager.BUILD_TYPE_WINDOW_SECTION sectionType, string name)
    {
        itemsToAdd.Clear();
        base.gameObject.SetActive(value: true);
        textTitle.text = name;
        foreach (Item item in items)
        {
            // Every entry in items must be an ItemBuildComponent, or this cast throws
            // InvalidCastException.
            ItemBuildComponent itemBuildComponent = (ItemBuildComponent)item;
            // An item is skipped if any test fails: wrong main section, not yet unlocked by
            // science, wrong sub-section, or locked in the demo.
            if (itemBuildComponent.PSIBuildGeneral.BuildTypeSection != sortType || ItemExplorationManager.IsItemScieneLocked(itemBuildComponent) || itemBuildComponent.PSIBuildGeneral.BuildTypeWindowSection != sectionType || itemBuildComponent.PSIItem.IsLockedByDemo)
            {
                continue;
            }
            itemsToAdd.Add(itemBuildComponent);
        }
        CreateList();
    }

    /// <summary>
    /// Overload for furniture sub-sections; sectionType is compared with the item's
    /// BuildTypeCraftSection.
    /// </summary>
    public void ReInit(List<Item> items, BuildingManager.BUILD_TYPE_SECTION sortType, BuildingManager.BUILD_TYPE_FURNITURE_SECTION sectionType, string name)
    {
        itemsToAdd.Clear();
        base.gameObject.SetActive(value: true);
        textTitle.text = name;
        foreach (Item item in items)
        {
            ItemBuildComponent itemBuildComponent = (ItemBuildComponent)item;
            // Unlike the other overloads, this one also drops items flagged as demo-only when the
            // game is not running in demo mode.
            if (itemBuildComponent.PSIBuildGeneral.BuildTypeSection != sortType || ItemExplorationManager.IsItemScieneLocked(itemBuildComponent) || itemBuildComponent.PSIBuildGeneral.BuildTypeCraftSection != sectionType || itemBuildComponent.PSIItem.IsLockedByDemo || !Settings.IS_DEMOMODE && itemBuildComponent.PSIItem.IsOnlyAvailableInDemo)
            {
                continue;
            }
            itemsToAdd.Add(itemBuildComponent);
        }
        CreateList();
    }

    /// <summary>
    /// Overload for entertainment sub-sections; sectionType is compared with the item's
    /// BuildTypeFurnitureSection.
    /// </summary>
    public void ReInit(List<Item> items, BuildingManager.BUILD_TYPE_SECTION sortType, BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION sectionType, string name)
    {
        itemsToAdd.Clear();
        base.gameObject.SetActive(value: true);
        textTitle.text = name;
        foreach (Item item in items)
        {
            ItemBuildComponent itemBuildComponent = (ItemBuildComponent)item;
            if (itemBuildComponent.PSIBuildGeneral.BuildTypeSection != sortType || ItemExplorationManager.IsItemScieneLocked(itemBuildComponent) || itemBuildComponent.PSIBuildGeneral.BuildTypeFurnitureSection != sectionType || itemBuildComponent.PSIItem.IsLockedByDemo)
            {
                continue;
            }
            itemsToAdd.Add(itemBuildComponent);
        }
        CreateList();
    }

    /// <summary>
    /// Overload for power sub-sections, compared with BuildTypePowerSection.
    /// </summary>
    public void ReInit(List<Item> items, BuildingManager.BUILD_TYPE_SECTION sortType, BuildingManager.BUILD_TYPE_POWER_SECTION sectionType, string name)
    {
        itemsToAdd.Clear();
        base.gameObject.SetActive(value: true);
        textTitle.text = name;
        foreach (Item item in items)
        {
            ItemBuildComponent itemBuildComponent = (ItemBuildComponent)item;
            if (itemBuildComponent.PSIBuildGeneral.BuildTypeSection != sortType || ItemExplorationManager.IsItemScieneLocked(itemBuildComponent) || itemBuildComponent.PSIBuildGeneral.BuildTypePowerSection != sectionType || itemBuildComponent.PSIItem.IsLockedByDemo)
            {
                continue;
            }
            itemsToAdd.Add(itemBuildComponent);
        }
        CreateList();
    }

    /// <summary>
    /// Overload for defence sub-sections, compared with BuildTypeDefenceSection.
    /// </summary>
    public void ReInit(List<Item> items, BuildingManager.BUILD_TYPE_SECTION sortType, BuildingManager.BUILD_TYPE_DEFENCE_SECTION sectionType, string name)
    {
        itemsToAdd.Clear();
        base.gameObject.SetActive(value: true);
        textTitle.text = name;
        foreach (Item item in items)
        {
            ItemBuildComponent itemBuildComponent = (ItemBuildComponent)item;
            if (itemBuildComponent.PSIBuildGeneral.BuildTypeSection != sortType || ItemExplorationManager.IsItemScieneLocked(itemBuildComponent) || itemBuildComponent.PSIBuildGeneral.BuildTypeDefenceSection != sectionType || itemBuildComponent.PSIItem.IsLockedByDemo)
            {
                continue;
            }
            itemsToAdd.Add(itemBuildComponent);
        }
        CreateList();
    }

    /// <summary>
    /// Overload for animal sub-sections, compared with BuildTypeAnimalsSection.
    /// </summary>
    public void ReInit(List<Item> items, BuildingManager.BUILD_TYPE_SECTION sortType, BuildingManager.BUILD_TYPE_ANIMALS_SECTION sectionType, string name)
    {
        itemsToAdd.Clear();
        base.gameObject.SetActive(value: true);
        textTitle.text = name;
        foreach (Item item in items)
        {
            ItemBuildComponent itemBuildComponent = (ItemBuildComponent)item;
            if (itemBuildComponent.PSIBuildGeneral.BuildTypeSection != sortType || ItemExplorationManager.IsItemScieneLocked(itemBuildComponent) || itemBuildComponent.PSIBuildGeneral.BuildTypeAnimalsSection != sectionType || itemBuildComponent.PSIItem.IsLockedByDemo)
            {
                continue;
            }
            itemsToAdd.Add(itemBuildComponent);
        }
        CreateList();
    }

    private void CreateList()
    {
        bool countChanged = lastCount != itemsToAdd.Count;
        lastCount = itemsToAdd.Count;
        // With no items the section hides itself and leaves the slots untouched; lastCount is now
        // 0, so the next non-empty list counts as a change.
        if (lastCount == 0)
        {
            base.gameObject.SetActive(value: false);
            return;
        }
        // When the count changed, all pooled slots are hidden and only the first N are shown again
        // below. For example, going from 5 items to 3 hides slots 3 and 4. When the count is the
        // same, the same N slots are still active and are only refilled.
        if (countChanged)
        {
            foreach (UIBuildSelectSlotPanelScript uiBuildSlot in uiBuildSlots)
            {
                uiBuildSlot.gameObject.SetActive(value: false);
            }
        }
        for (int i = 0; i < itemsToAdd.Count; i++)
        {
            // Reuses the pooled slot at index i, or creates one from the prefab under
            // parentBuildSlots when the pool is shorter than the list.
            UIBuildSelectSlotPanelScript slotPanel = ((i < uiBuildSlots.Count) ? uiBuildSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabBuildSlot, parentBuildSlots, uiBuildSlots));
            if (countChanged)
            {
                slotPanel.gameObject.SetActive(value: true);
            }
            // No alternate action is passed, so a left press on the slot starts build mode.
            slotPanel.SetUpFromItem(itemsToAdd[i]);
        }
        // Forces the layout to run now, so parentBuildSlots.sizeDelta.y already covers the new
        // slots when it is read on the next line.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentBuildSlots);
        // Keeps the current width and sets the height to the slot area plus offSetToNext.
        rectTransformAll.sizeDelta = new Vector2(rectTransformAll.sizeDelta.x, parentBuildSlots.sizeDelta.y + offSetToNext);
    }

    /// <summary>
    /// Only hides the panel; lastCount and the slot states are kept for the next ReInit.
    /// </summary>
    public void SetNull()
    {
        base.gameObject.SetActive(value: false);
    }
}
