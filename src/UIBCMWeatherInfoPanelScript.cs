/*
 * Detail view for a weather component, showing whether it is under a roof, whether it is currently
 * influenced, and one slot per weather effect of its build component. ReInit binds the controller
 * and shows the panel. While the panel is shown, each frame rewrites the texts and colors and
 * syncs the effect slots. lastCount carries the effect count between frames, so slot visibility
 * changes only when that count does.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;

public class UIBCMWeatherInfoPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;
    [SerializeField] private TextMeshProUGUI textRoofedValue;
    [SerializeField] private TextMeshProUGUI textInfluencedValue;
    [SerializeField] private GameObject prefabEffectSlot;
    [SerializeField] private Transform parentEffectSlot;

    private BCMWeatherController bcm;
    /// <summary>
    /// Effect count seen on the previous frame. It is 0 while the controller is inactive.
    /// </summary>
    private int lastCount = 0;

    [SerializeField] private List<UIBCRInfoEffectPanelScript> uiEffectSlots = new List<UIBCRInfoEffectPanelScript>();

    public void ReInit(BCMWeatherController bcm)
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

    private void UpdateStuff()
    {
        if (bcm == null)
        {
            return;
        }
        
        textRoofedValue.text = bcm.IsUnderRoof ? LanguageManager.GetEntry("ui_general_yes_title") : LanguageManager.GetEntry("ui_general_no_title");
        textInfluencedValue.text = bcm.IsActive() ? LanguageManager.GetEntry("ui_ingame_bcmweathercontroller_msg_influenced_rain") : "-";

        // The colors flag the unwanted state: not roofed, or influenced, uses the invalid text
        // color.
        textRoofedValue.color = bcm.IsUnderRoof ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        textInfluencedValue.color = !bcm.IsActive() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        UpdateEffectSlots();
    }
    private void UpdateEffectSlots()
    {
        if (bcm == null)
        {
            return;
        }
        
        // Visibility is toggled only on a change. For example, 2 effects growing to 3 hides all
        // slots and re-shows three, while a steady count only re-inits the visible slots.
        var resetVisibility = false;
        if (!bcm.IsActive())
        {
            // Going inactive hides the slots once and resets the count, so a later activation with
            // one or more effects triggers a reset.
            if(lastCount != 0)
            {
                resetVisibility = true;
            }
            lastCount = 0;
            if (resetVisibility)
            {
                foreach (var s in uiEffectSlots)
                {
                    s.gameObject.SetActive(false);
                }
            }
            return;
        }
        if (lastCount != bcm.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosWeather.Count)
        {
            resetVisibility = true;
        }
        lastCount = bcm.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosWeather.Count;
        if (resetVisibility)
        {
            foreach (var s in uiEffectSlots)
            {
                s.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < bcm.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosWeather.Count; i++)
        {
            // Indices past the pool get a new slot from the prefab. Its visibility relies on
            // resetVisibility, which a count change always sets.
            var slot = i < uiEffectSlots.Count ? uiEffectSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCRInfoEffectPanelScript>(prefabEffectSlot, parentEffectSlot, uiEffectSlots);
            if (resetVisibility)
            {
                slot.gameObject.SetActive(true);
            }
            slot.ReInit(bcm.buildComponent, bcm.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosWeather[i]);
        }
    }
    public void TryUpdateValues()
    {
        if (bcm == null)
        {
            return;
        }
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
