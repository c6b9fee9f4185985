/*
 * Info panel for a burn controller. It shows whether the component is not burned and lists the
 * burned effect infos in pooled slots. ReInit stores the controller, shows the panel through the
 * shift hider and refreshes it. Update refreshes every frame while the hider is active. Close
 * clears the selection in the main BCM panel and hides this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCMBurnInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    UIShiftHider uiShiftHider = default;

    [SerializeField]
    List<UIBCRInfoEffectPanelScript> uiEffectSlots = new List<UIBCRInfoEffectPanelScript>();
    [SerializeField]
    GameObject prefabEffectSlot = default;
    [SerializeField]
    Transform parentEffectSlot = default;

    [SerializeField]
    TextMeshProUGUI textCleanedValue = default;

    BCMBurnController bcm;

    /// <summary>
    /// Count of burned effect infos at the last refresh, used to tell when the slot list must be
    /// rebuilt.
    /// </summary>
    int lastCount;

    public void ReInit(BCMBurnController bcm)
    {
        this.bcm = bcm;

        TryUpdateValues();

        uiShiftHider.SetActive(true);

        UpdateStuff();
    }
    void Update()
    {
        if (!uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        UpdateStuff();
    }
    void UpdateStuff()
    {
        if (bcm == null)
        {
            return;
        }

        // Shows "yes" in the normal colour when the component is not burned, and "no" in the
        // invalid colour when it is.
        textCleanedValue.text = !bcm.IsBurned() ? LanguageManager.GetEntry("ui_general_yes_title") : LanguageManager.GetEntry("ui_general_no_title");
        textCleanedValue.color = !bcm.IsBurned() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;

        UpdateEffectSlots();
    }
    void UpdateEffectSlots()
    {
        if (bcm == null)
        {
            return;
        }

        bool _isNew = false;
        // Slots are hidden and shown again only when the count changes. On other frames the
        // visible slots are just reinitialised. For example, going from 2 to 1: all slots are
        // hidden, slot 0 is shown again, and slot 1 stays hidden.
        if (lastCount != bcm.buildComponent.BCM.BCMBurnController.BCMEffectTypeInfosBurned.Count)
        {
            _isNew = true;
        }
        lastCount = bcm.buildComponent.BCM.BCMBurnController.BCMEffectTypeInfosBurned.Count;

        if (_isNew)
        {
            foreach (UIBCRInfoEffectPanelScript _slot in uiEffectSlots)
            {
                _slot.gameObject.SetActive(false);
            }
        }

        // Every visible slot is reinitialised on each refresh so its values stay current.
        for (int i = 0; i < bcm.buildComponent.BCM.BCMBurnController.BCMEffectTypeInfosBurned.Count; i++)
        {
            UIBCRInfoEffectPanelScript _slot = i < uiEffectSlots.Count ? uiEffectSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabEffectSlot, parentEffectSlot, uiEffectSlots);

            if (_isNew)
            {
                _slot.gameObject.SetActive(true);
            }
            _slot.ReInit(bcm.buildComponent, bcm.buildComponent.BCM.BCMBurnController.BCMEffectTypeInfosBurned[i]);
        }
    }

    public void TryUpdateValues()
    {
        if (bcm == null)
        {
            return;
        }
    }
    /// <summary>
    /// Only hides the panel; the stored controller is kept.
    /// </summary>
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
