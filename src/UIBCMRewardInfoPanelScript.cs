/*
 * Detail view that lists every item unit of a reward component as pooled slot panels. Init hides
 * the slot prefab, and ReInit binds the controller, shows the panel and rebuilds the slots.
 * ButtonActionClose clears the main panel's selection and hides the panel again.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;

public class UIBCMRewardInfoPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;
    [SerializeField] private GameObject prefabSlot;
    [SerializeField] private RectTransform parentSlot;

    private BCMRewardController bcm;

    [SerializeField] private List<UIBCMRewardInfoSlotPanelScript> uiSlots = new List<UIBCMRewardInfoSlotPanelScript>();

    public void Init()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        // The prefab stays hidden as a template, so the slot loop must activate each slot it uses.
        prefabSlot.gameObject.SetActive(false);
    }
    public void ReInit(BCMRewardController bcm)
    {
        this.bcm = bcm;

        uiShiftHider.SetActive(true);
        UpdateStuff();
        ReInitSlots();
    }
    private void ReInitSlots()
    {
        foreach (var s in uiSlots)
        {
            s.gameObject.SetActive(false);
        }
        // Slots are reused by index, and new ones are created only past the pooled count. For
        // example, 2 pooled slots and 4 units reuse two slots and create two more, while surplus
        // pooled slots stay hidden.
        for (int i = 0; i < bcm.ItemUnits.Count; i++)
        {
            var slot = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCMRewardInfoSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(bcm.ItemUnits[i]);
        }
    }
    void Update()
    {
        if (!uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        UpdateStuff();
    }

    private void UpdateStuff()
    {
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
    public void ButtonActionClose()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.SetSelectedFalse();
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }
}
