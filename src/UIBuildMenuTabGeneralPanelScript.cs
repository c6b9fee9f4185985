/*
 * Fills the general build-menu tab with section panels for one chosen build category. ButtonAction
 * stores the category in SortType and calls ReInitFields. ReInitFields clears selection, hides old
 * slots and section panels, and sorts the build items with BuildMenuComparer. Then, for the
 * matching category enum, it reuses or creates one UIBuildSelectSectionPanelScript per enum value
 * and hands each one the sorted list. Selection state is spread over uiSectionSlots and the slots
 * held in uiSlotSections, so the clearing methods walk both collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildMenuTabGeneralPanelScript : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    private GameObject prefabBuildSlot;
    [SerializeField]
    private List<UISlotSection> uiSlotSections;
    [SerializeField]
    private RectTransform rectTransformContent;
    [SerializeField]
    private GameObject prefabBuildSection;
    [SerializeField]
    private RectTransform parentBuildSections;

    [SerializeField]
    private List<UIBuildSelectSectionPanelScript> uiSectionSlots = new List<UIBuildSelectSectionPanelScript>();

    /// <summary>
    /// Holds the enum's default value until ButtonAction sets it; if it matches none of the six
    /// categories tested in ReInitFields, that method only hides every section panel.
    /// </summary>
    private BuildingManager.BUILD_TYPE_SECTION SortType;

    #endregion
    #region MonoBehaviour CallBacks

    #endregion
    #region Methods

    /// <summary>
    /// One shared comparer instance is reused for every sort instead of allocating a new one on
    /// each ReInitFields call.
    /// </summary>
    private static BuildMenuComparer buildMenuComparer = new BuildMenuComparer();
    /// <summary>
    /// Orders build items by their build-menu sort value, falling back to item ID when both items
    /// have a sort value of zero.
    /// </summary>
    public class BuildMenuComparer : IComparer<Item>
    {
        public int Compare(Item x, Item y)
        {
            ItemBuildComponent x_ibc = x as ItemBuildComponent;
            ItemBuildComponent y_ibc = y as ItemBuildComponent;

            // If either item has a nonzero SortBuildMenu, only that value decides the order; for
            // example x = 0 and y = 5 gives -1, so x sorts before y.
            if (x_ibc.PSISortInfo.SortBuildMenu != 0 || y_ibc.PSISortInfo.SortBuildMenu != 0)
            {
                if (x_ibc.PSISortInfo.SortBuildMenu < y_ibc.PSISortInfo.SortBuildMenu)
                    return -1;
                else if (x_ibc.PSISortInfo.SortBuildMenu > y_ibc.PSISortInfo.SortBuildMenu)
                    return 1;
                else
                    return 0;
            }
            else
            {
                // Both sort values are zero here, so ascending item ID decides; for example IDs 10
                // and 2 return 1, putting the item with ID 2 first.
                if (x_ibc.PSIItem.ID < y_ibc.PSIItem.ID)
                    return -1;
                else if (x_ibc.PSIItem.ID > y_ibc.PSIItem.ID)
                    return 1;
                else
                    return 0;
            }
        }
    }


    public void Init()
    {
        // Hides the section template object itself; every section that should show is activated
        // explicitly in ReInitFields.
        prefabBuildSection.gameObject.SetActive(false);
    }
    /// <summary>
    /// Clears selection in the section panels, then hides every slot in uiSlotSections.
    /// </summary>
    public void SetActiveFalse()
    {
        SetAllSelectedFalse();
        foreach (UISlotSection uiSlotSection in uiSlotSections)
        {
            foreach (UIBuildSelectSlotPanelScript uiBuildSlot in uiSlotSection.UIBuildSlots)
            {
                // Only slots that are active are switched off, so slots that are already hidden
                // get no redundant SetActive call.
                if (uiBuildSlot.gameObject.activeSelf)
                    uiBuildSlot.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Rewinds each slot section's cursor to 0, so later GetSlot calls reuse existing slots from
    /// the start before creating new ones.
    /// </summary>
    private void ResetSlots()
    {
        foreach (UISlotSection uiSlotSection in uiSlotSections)
        {
            uiSlotSection.CurrentSearchIndex = 0;
        }
    }
    /// <summary>
    /// Deselects the slots of both the section panels and uiSlotSections.
    /// </summary>
    public void SetSelectedFalse()
    {
        SetAllSelectedFalse();
        foreach (UISlotSection uiSlotSection in uiSlotSections)
        {
            foreach (UIBuildSelectSlotPanelScript uiBuildSlot in uiSlotSection.UIBuildSlots)
            {
                uiBuildSlot.SetSelected(false);
            }
        }
    }

    /// <summary>
    /// Entry point for a category button: the chosen category must be stored before ReInitFields,
    /// because that method branches on SortType.
    /// </summary>
    public void ButtonAction(BuildingManager.BUILD_TYPE_SECTION sortType)
    {
        SortType = sortType;

        ReInitFields();
    }

    public void ReInitFields()
    {
        // Runs in this order: deselect, hide, then rewind the slot cursors, so nothing stays
        // highlighted or visible from the previous category before the sections are rebuilt.
        SetSelectedFalse();
        SetActiveFalse();
        ResetSlots();

        List<Item> itemBuildComponents = ItemDataBase.GetItemBuildComponentList();
        // List.Sort is not stable, so items that compare equal may come out in any order.
        itemBuildComponents.Sort(buildMenuComparer);

        // Every section panel is hidden first; the loop below reactivates only as many as the
        // chosen category enum needs, so leftover panels from a larger category stay hidden.
        foreach (UIBuildSelectSectionPanelScript uiSectionSlot in uiSectionSlots)
        {
            uiSectionSlot.gameObject.SetActive(false);
        }

        // Each category branch has the same shape: it walks its own sub-section enum and passes a
        // display name for each value to the panel's ReInit.
        if (SortType == BuildingManager.BUILD_TYPE_SECTION.DOORS)
        {
            //Skip the fist because it is the null entree
            for (int i = 1; i < Enum.GetValues(typeof(BuildingManager.BUILD_TYPE_WINDOW_SECTION)).Length; i++)
            {
                // The cast from i assumes the enum's values run from 0 to Length-1 without gaps.
                BuildingManager.BUILD_TYPE_WINDOW_SECTION bts = (BuildingManager.BUILD_TYPE_WINDOW_SECTION)i;
                // The panel index equals the enum value, so index 0 is never activated here; an
                // existing panel at index i is reused, otherwise UITools builds one from
                // prefabBuildSection under parentBuildSections and is given uiSectionSlots.
                UIBuildSelectSectionPanelScript uiType = ((i < uiSectionSlots.Count) ? uiSectionSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBuildSelectSectionPanelScript>(prefabBuildSection, parentBuildSections, uiSectionSlots));
                uiType.gameObject.SetActive(true);
                uiType.ReInit(itemBuildComponents, SortType, bts, BuildingManager.GetBuildTypeWindowSectionName(bts));
            }
        }
        if (SortType == BuildingManager.BUILD_TYPE_SECTION.CRAFT)
        {
            //Skip the fist because it is the null entree
            for (int i = 1; i < Enum.GetValues(typeof(BuildingManager.BUILD_TYPE_FURNITURE_SECTION)).Length; i++)
            {
                BuildingManager.BUILD_TYPE_FURNITURE_SECTION bts = (BuildingManager.BUILD_TYPE_FURNITURE_SECTION)i;
                UIBuildSelectSectionPanelScript uiType = ((i < uiSectionSlots.Count) ? uiSectionSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBuildSelectSectionPanelScript>(prefabBuildSection, parentBuildSections, uiSectionSlots));
                uiType.gameObject.SetActive(true);
                uiType.ReInit(itemBuildComponents, SortType, bts, BuildingManager.GetBuildTypeCraftSectionName(bts));
            }
        }
        //Furniture
        if (SortType == BuildingManager.BUILD_TYPE_SECTION.FURNITURE)
        {
            //Skip the fist because it is the null entree
            for (int i = 1; i < Enum.GetValues(typeof(BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION)).Length; i++)
            {
                BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION bts = (BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION)i;
                UIBuildSelectSectionPanelScript uiType = ((i < uiSectionSlots.Count) ? uiSectionSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBuildSelectSectionPanelScript>(prefabBuildSection, parentBuildSections, uiSectionSlots));
                uiType.gameObject.SetActive(true);
                uiType.ReInit(itemBuildComponents, SortType, bts, BuildingManager.GetBuildTypeFurnitureSectionName(bts));
            }
        }
        //Power
        if (SortType == BuildingManager.BUILD_TYPE_SECTION.POWER)
        {
            //Skip the fist because it is the null entree
            for (int i = 1; i < Enum.GetValues(typeof(BuildingManager.BUILD_TYPE_POWER_SECTION)).Length; i++)
            {
                BuildingManager.BUILD_TYPE_POWER_SECTION bts = (BuildingManager.BUILD_TYPE_POWER_SECTION)i;
                UIBuildSelectSectionPanelScript uiType = ((i < uiSectionSlots.Count) ? uiSectionSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBuildSelectSectionPanelScript>(prefabBuildSection, parentBuildSections, uiSectionSlots));
                uiType.gameObject.SetActive(true);
                uiType.ReInit(itemBuildComponents, SortType, bts, BuildingManager.GetBuildTypePowerSectionName(bts));
            }
        }
        //Defence
        if (SortType == BuildingManager.BUILD_TYPE_SECTION.DEFENCE)
        {
            //Skip the fist because it is the null entree
            for (int i = 1; i < Enum.GetValues(typeof(BuildingManager.BUILD_TYPE_DEFENCE_SECTION)).Length; i++)
            {
                BuildingManager.BUILD_TYPE_DEFENCE_SECTION bts = (BuildingManager.BUILD_TYPE_DEFENCE_SECTION)i;
                UIBuildSelectSectionPanelScript uiType = ((i < uiSectionSlots.Count) ? uiSectionSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBuildSelectSectionPanelScript>(prefabBuildSection, parentBuildSections, uiSectionSlots));
                uiType.gameObject.SetActive(true);
                uiType.ReInit(itemBuildComponents, SortType, bts, BuildingManager.GetBuildTypeDefenceSectionName(bts));
            }
        }
        //Animals
        if (SortType == BuildingManager.BUILD_TYPE_SECTION.ANIMALS)
        {
            //Skip the fist because it is the null entree
            for (int i = 1; i < Enum.GetValues(typeof(BuildingManager.BUILD_TYPE_ANIMALS_SECTION)).Length; i++)
            {
                BuildingManager.BUILD_TYPE_ANIMALS_SECTION bts = (BuildingManager.BUILD_TYPE_ANIMALS_SECTION)i;
                UIBuildSelectSectionPanelScript uiType = ((i < uiSectionSlots.Count) ? uiSectionSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBuildSelectSectionPanelScript>(prefabBuildSection, parentBuildSections, uiSectionSlots));
                uiType.gameObject.SetActive(true);
                uiType.ReInit(itemBuildComponents, SortType, bts, BuildingManager.GetBuildTypeDefenceSectionName(bts));
            }
        }

        // Forces the layout under rectTransformContent to recompute now rather than at the end of
        // the frame, so the newly shown or hidden sections are sized at once.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }


    /// <summary>
    /// Walks every section panel, hidden ones included, and deselects each of its slots.
    /// </summary>
    private void SetAllSelectedFalse()
    {
        foreach (UIBuildSelectSectionPanelScript uiBuildSelectSectionPanelScript in uiSectionSlots)
        {
            foreach (UIBuildSelectSlotPanelScript uiBuildSelectSlot in uiBuildSelectSectionPanelScript.uiBuildSlots)
            {
                uiBuildSelectSlot.SetSelected(false);
            }
        }
    }


    /// <summary>
    /// Highlights the slot or slots linked to the given item after clearing all selection; only the
    /// section panels are searched, not uiSlotSections.
    /// </summary>
    public void SetUIBuildSelectSlotPanelScriptSelectedTrue(Item item)
    {
        SetAllSelectedFalse();
        foreach (UIBuildSelectSectionPanelScript uiBuildSelectSectionPanelScript in uiSectionSlots)
        {
            foreach (UIBuildSelectSlotPanelScript uiBuildSelectSlot in uiBuildSelectSectionPanelScript.uiBuildSlots)
            {
                // Uses == on the item, so every slot linked to that item, in any section, gets
                // selected; a null item only selects slots whose link is also null.
                if (uiBuildSelectSlot.LinkedItemBuildComponent == item)
                {
                    uiBuildSelectSlot.SetSelected(true);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// A pool of build slots under one parent, with a cursor that hands them out in order.
    /// </summary>
    [Serializable]
    private class UISlotSection
    {
        #region Attributes

        [SerializeField]
        public Transform ParentBuildSlots;
        /// <summary>
        /// Index of the next slot GetSlot hands out; ResetSlots sets it back to 0.
        /// </summary>
        public int CurrentSearchIndex;
        public List<UIBuildSelectSlotPanelScript> UIBuildSlots = new List<UIBuildSelectSlotPanelScript>();

        #endregion
        #region Methods

        public UIBuildSelectSlotPanelScript GetSlot(GameObject prefabBuildSlot)
        {
            // With 3 slots and CurrentSearchIndex 3, a new slot is requested from UITools under
            // ParentBuildSlots; with index 1, the existing UIBuildSlots[1] is returned, and the
            // cursor then moves to 2.
            UIBuildSelectSlotPanelScript result = (CurrentSearchIndex >= UIBuildSlots.Count) ? UITools.CreateAndLinkPanelPrefab<UIBuildSelectSlotPanelScript>(prefabBuildSlot, ParentBuildSlots, UIBuildSlots) : UIBuildSlots[CurrentSearchIndex];
            CurrentSearchIndex++;
            return result;
        }

        #endregion
    }

}
