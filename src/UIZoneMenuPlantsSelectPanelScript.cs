/*
 * Lists the plants that can be chosen for a zone. It takes every ItemTerrainPlant item, removes
 * the ones that are not seedable, and in demo mode also removes demo-locked ones. It then grows
 * the slot pool to fit and fills the first slots in order, marking the zone's current plant.
 * Clicking a slot forwards the item to the plants menu, which opens the set panel for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIZoneMenuPlantsSelectPanelScript : MonoBehaviour
{

    [SerializeField] private UIShiftHider uiShiftHider = default;
    [SerializeField] private GameObject prefabPlantSlot = default;
    [SerializeField] private Transform parentPlantSlot = default;
    [SerializeField] private RectTransform rectTransformSlots = default;
    [SerializeField] private RectTransform rectTransformContent = default;

    /// <summary>
    /// Pool of slot panels. It is serialized, so it can start with inspector-assigned slots, and it
    /// only ever grows.
    /// </summary>
    [SerializeField] private List<UIZoneMenuPlantSlotPanelScript> uiPlantSlots = new List<UIZoneMenuPlantSlotPanelScript>();



    public void ReInit(TerrainZonePlants t)
    {
        // The prefab reference is a scene object, so the template itself is kept inactive and only
        // its copies are shown.
        prefabPlantSlot.gameObject.SetActive(false);
        uiShiftHider.SetActive(true);

        ReInitOnly(t);
    }

    public void ReInitOnly(TerrainZonePlants t)
    {
        List<Item> ts = ItemDataBase.GetSpecificItemListSL(typeof(ItemTerrainPlant));
        for (int i = 0; i < ts.Count; i++)
        {
            // RemoveAt(i--) re-checks the same index after the list shifts. With [A, B, C] and B
            // not seedable, i=1 removes B, i drops to 0 and then rises back to 1, so C is checked
            // next.
            if (!((ItemTerrainPlant)ts[i]).PSITerrainPlant.IsSeedable)
            {
                ts.RemoveAt(i--);
                continue;
            }
        }
        for (int i = 0; i < ts.Count; i++)
        {
            if (Settings.IS_DEMOMODE && ts[i].PSIItem.IsLockedByDemo)
            {
                ts.RemoveAt(i--);
                continue;
            }
        }

        // Adds slots until there is at least one per remaining item.
        while (uiPlantSlots.Count < ts.Count)
        {
            UITools.CreateAndLinkPanelPrefab(prefabPlantSlot, parentPlantSlot, uiPlantSlots);
        }

        for (int i = 0; i < ts.Count; i++)
        {
            // The second argument marks the slot whose item is the zone's current plant; it is
            // compared by reference.
            uiPlantSlots[i].ReInit((ItemTerrainPlant)ts[i], t.ItemTerrainPlantAllowed == ts[i]);
            uiPlantSlots[i].gameObject.SetActive(true);
        }

        ResetContent();
    }

    private void ResetContent()
    {
        // The slot container is rebuilt first, its whole size is copied to the content rect, and
        // then the content is rebuilt.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        rectTransformContent.sizeDelta = rectTransformSlots.sizeDelta;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    private void SetAllPlantSlotsActiveFalse()
    {
        foreach (UIZoneMenuPlantSlotPanelScript u in uiPlantSlots)
        {
            u.gameObject.SetActive(false);
        }
    }

    public void ButtonActionSelect(UIZoneMenuPlantSlotPanelScript u)
    {
        // Goes through the UIManager path to reach the plants menu, which opens the set panel and
        // closes the item-info panel.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.ButtonActionSelect(u.ItemTerrainPlant);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.CloseInfoMenu();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        uiShiftHider.SetActive(false);
        // Closing the list also hides the set panel and the item-info panel.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.uiZoneMenuPlantsSetPanelScript.SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.CloseInfoMenu();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
}
