/*
 * Detail view for one production component. ReInit binds the controller, sets the item sprite and
 * title, and shows the panel through the shift hider. While the panel is shown, each frame
 * refreshes the produced count and the remaining time.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCMProduceInfoPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;
    [SerializeField] private Image imageItem;
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textCount;
    [SerializeField] private TextMeshProUGUI textTimeLeftValue;


    private BCMProduceController bcm;

    public void ReInit(BCMProduceController bcm)
    {
        this.bcm = bcm;

        imageItem.sprite = bcm.Item.PSIItem.ItemSprite;
        textTitle.text = bcm.Item.PSIItem.Title;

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

    /// <summary>
    /// The count reads as produced over maximum, for example "3 / 10". Time left comes from the
    /// full timer, formatted by the time manager.
    /// </summary>
    private void UpdateStuff()
    {
        int producedCount = bcm.GetProducedUnits();
        textCount.text = producedCount + " / " + bcm.MaxCount;

        textTimeLeftValue.text = NTTimeManager.ConvertToCoolMappedValue(bcm.NTTimerFull.GetTimeLeftFloat());
    }
    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
    /// <summary>
    /// Clears the main panel's selection before hiding, then plays the click sound.
    /// </summary>
    public void ButtonActionClose()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.SetSelectedFalse();
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }
}
