/*
 * Info panel for a decay controller that shows the time left on its decay timer. The panel is
 * shown through the shift hider and refreshed every frame while it is active. Close clears the
 * selection in the main BCM panel and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCMDecayInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    UIShiftHider uiShiftHider = default;

    [SerializeField]
    TextMeshProUGUI textDecayTimeValue = default;

    BCMDecayController bcm;

    public void ReInit(BCMDecayController bcm)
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

        // The remaining seconds are formatted by NTTimeManager.ConvertToCoolMappedValue.
        textDecayTimeValue.text = NTTimeManager.ConvertToCoolMappedValue(bcm.NTTimerDecay.GetTimeLeftFloat());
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
