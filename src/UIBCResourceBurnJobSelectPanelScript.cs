/*
 * Lets the player pick which resource type a resource burner should destroy. Init builds one slot
 * per resource-type enum value except 0, plus a second, special slot for corpses. ReInit then
 * shows only the slots whose type has at least one explored item for the main owner. Choosing a
 * slot hands the type and the special flag to the resource burner panel's ButtonActionSelectJob.
 * Init has to run before ReInit, because ReInit only toggles the slots that Init created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBCResourceBurnJobSelectPanelScript : MonoBehaviour
{

    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private GameObject prefabSelectSlotPanel;

    [SerializeField]
    private Transform parentSelectSlots;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private RectTransform rectTransformSlots;
    [SerializeField]
    private RectTransform rectTransformContent;

    // SELECT SLOTS
    private List<UIBCResourceBurnJobSelectSlotPanelScript> uiSelectSlots = new List<UIBCResourceBurnJobSelectSlotPanelScript>();

    //#################################################################################

    public void Init()
    {
        // The prefab stays inactive as a template, and each copy is activated explicitly.
        prefabSelectSlotPanel.gameObject.SetActive(false);

        // get resourceTypes
        int count = Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;
        // The loop starts at 1, so enum value 0 gets no slot. The cast from i relies on the enum
        // values running from 0 to count - 1.
        for (int i = 1; i < count; i++)
        {
            ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType = (ItemFunctions.ITEM_RESOURCE_TYPE)i;

            UIBCResourceBurnJobSelectSlotPanelScript ui = UITools.CreateAndLinkPanelPrefab(prefabSelectSlotPanel, parentSelectSlots, uiSelectSlots);
            ui.gameObject.SetActive(true);
            ui.ReInit(itemResourceType, ButtonActionSelectSlot, false);

            // When the loop reaches corpses, it adds a second slot with isSpecial set to true,
            // next to the regular one.
            if (itemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.CORPSE)
            {
                UIBCResourceBurnJobSelectSlotPanelScript uiSpecial = UITools.CreateAndLinkPanelPrefab(prefabSelectSlotPanel, parentSelectSlots, uiSelectSlots);
                uiSpecial.gameObject.SetActive(true);
                uiSpecial.ReInit(itemResourceType, ButtonActionSelectSlot, true);
            }
        }
    }

    /// <summary>
    /// A slot is valid only if its type has a non-empty item list and at least one of those items
    /// is not exploration-locked for the main owner. An empty list returns false before the loop.
    /// </summary>
    private bool IsButtonValid(BuildComponentResourceBurner buildComponentRecourceBurn, ItemFunctions.ITEM_RESOURCE_TYPE resourceType)
    {
        if (buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnItems[resourceType].ItemInfos.Count == 0) { return false; }

        for (int i = 0; i < buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnItems[resourceType].ItemInfos.Count; i++)
        {
            // if one of the items is explored return true
            if (!ItemExplorationManager.IsItemExplorerLocked(ItemDataBase.GetItemByID(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnItems[resourceType].ItemInfos[i].ItemID), NTSettings.MAIN_OWNER_ID))
            {
                return true;
            }
        }

        return false;
    }

    //#################################################################################

    private void ButtonActionSelectSlot(ItemFunctions.ITEM_RESOURCE_TYPE resourceType, bool isSpecial)
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.ButtonActionSelectJob(resourceType, isSpecial);
        AudioKeys.Play("aui_ui_click00");
    }

    //#################################################################################

    public void ReInit(BuildComponentResourceBurner buildComponentRecourceBurn)
    {
        uiShiftHider.SetActive(true);

        textTitle.text = LanguageManager.GetEntry("ui_ingame_bcrecourceburn_title_destroy");

        foreach (UIBCResourceBurnJobSelectSlotPanelScript ui in uiSelectSlots)
        {
            // Both corpse slots share one resource type, so they are shown or hidden together.
            // isSpecial plays no part in this check.
            ui.gameObject.SetActive(IsButtonValid(buildComponentRecourceBurn, ui.itemResourceType));
        }
    }

    //#################################################################################

    public void ButtonActionClose()
    {
        SetNull();
        // This panel hides itself first, then tells the resource burner panel that job selection
        // was closed.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.CloseMenusJobSelectClose();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    //#################################################################################

}
