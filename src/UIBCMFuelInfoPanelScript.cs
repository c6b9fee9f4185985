/*
 * Info panel for a fuel controller. It shows the fuel item, the current count against the maximum,
 * the time until empty and whether consumption is active. It also has two sliders, for maximum
 * fill count and refuel limit, which only the main owner can move. ReInit sets the slider ranges
 * and values while slider actions are switched off, then shows the panel, and Update refreshes the
 * live values every frame while the panel is active. The slider actions send the new value to the
 * controller and refresh the labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCMFuelInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    UIShiftHider uiShiftHider = default;

    [SerializeField]
    Image imageItem = default;
    [SerializeField]
    TextMeshProUGUI textTitle = default;
    [SerializeField]
    TextMeshProUGUI textCount = default;

    [SerializeField]
    TextMeshProUGUI textTimeLeftValue = default;

    [SerializeField]
    UISlider uiSliderCurrentMaxFillCount = default;
    [SerializeField]
    TextMeshProUGUI textCurrentMaxFillCount = default;
    [SerializeField]
    TextMeshProUGUI textCurrentMaxFillCountPercent = default;

    [SerializeField]
    UISlider uiSliderCurrentRefuelLimitCount = default;
    [SerializeField]
    TextMeshProUGUI textCurrentRefuelLimitCountTitle = default;
    [SerializeField]
    TextMeshProUGUI textCurrentRefuelLimitCount = default;
    [SerializeField]
    TextMeshProUGUI textCurrentRefuelLimitCountPercent = default;

    [SerializeField]
    TextMeshProUGUI textIsActive = default;

    BCMFuelController bcm;

    public void ReInit(BCMFuelController bcm)
    {
        this.bcm = bcm;

        imageItem.sprite = bcm.Item.PSIItem.ItemSprite;
        textTitle.text = bcm.Item.PSIItem.Title;

        // The slider actions check this global flag and return early, so setting ranges and values
        // here does not send changes back to the controller. It must be set to true again
        // afterwards, or every slider using the flag stays silent.
        Settings.IS_INVOKE_SLIDER_ACTION = false;

        uiSliderCurrentMaxFillCount.Slider.maxValue = bcm.MaxCount;
        uiSliderCurrentRefuelLimitCount.Slider.maxValue = bcm.MaxCount;
        // Maximum fill cannot go below 1, while the refuel limit may be 0. At 0 the refuel title
        // switches to its own text in TryUpdateValues.
        uiSliderCurrentMaxFillCount.Slider.minValue = 1;
        uiSliderCurrentRefuelLimitCount.Slider.minValue = 0;
        uiSliderCurrentMaxFillCount.Slider.value = bcm.CurrentMaxFillCount;
        uiSliderCurrentRefuelLimitCount.Slider.value = bcm.CurrentRefuelLimitCount;

        Settings.IS_INVOKE_SLIDER_ACTION = true;

        TryUpdateValues();

        uiShiftHider.SetActive(true);

        UpdateStuff();

        // Only the main owner can move either slider.
        uiSliderCurrentMaxFillCount.SetEnabled(bcm.BCM.buildComponent.NTIdentity.IsMainOwner());
        uiSliderCurrentRefuelLimitCount.SetEnabled(bcm.BCM.buildComponent.NTIdentity.IsMainOwner());

        // With MaxCount 1 the maximum fill slider would have minimum and maximum both at 1. Its
        // minimum is lowered to 0 with actions switched off, and the slider is disabled for
        // everyone.
        if (bcm.MaxCount == 1)
        {
            Settings.IS_INVOKE_SLIDER_ACTION = false;
            uiSliderCurrentMaxFillCount.Slider.minValue = 0;
            Settings.IS_INVOKE_SLIDER_ACTION = true;

            uiSliderCurrentMaxFillCount.SetEnabled(false);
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
    void UpdateStuff()
    {
        // The count at the current game time is truncated for display. For example, 3.7 of 10
        // shows as "3 / 10".
        float _count = bcm.NTConsumeController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame);
        textCount.text = (int)_count + " / " + bcm.MaxCount;

        // Only an exact zero shows the empty label, with both texts in the invalid colour.
        if (_count == 0)
        {
            textTimeLeftValue.text = LanguageManager.GetEntry("ui_ingame_bcmfuelcontroller_title_empty");
            textTimeLeftValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            textCount.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        }
        else
        {
            textTimeLeftValue.text = NTTimeManager.ConvertToCoolMappedValue(bcm.NTConsumeController.GetTimeLeft(NTTimeManager.NTTimeGame));
            textTimeLeftValue.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textCount.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }

        if (bcm.IsFuelConsumeActive(NTTimeManager.NTTimeGame))
        {
            textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelcontroller_title_is_active");
        }
        else
        {
            textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelcontroller_title_is_inactive");
        }
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    public void TryUpdateValues()
    {
        if (bcm == null)
        {
            return;
        }

        int _maxFill = bcm.CurrentMaxFillCount;
        int _refuelLimit = bcm.CurrentRefuelLimitCount;

        // Percentages are truncated to whole numbers. For example, 3 of MaxCount 8 is 37.5, shown
        // as "37%".
        float _maxFillValue = (float)_maxFill / bcm.MaxCount * 100;
        float _refuelLimitValue = (float)_refuelLimit / bcm.MaxCount * 100;

        textCurrentMaxFillCount.text = "" + _maxFill;
        textCurrentRefuelLimitCount.text = "" + _refuelLimit;

        textCurrentMaxFillCountPercent.text = (int)_maxFillValue + "%";
        textCurrentRefuelLimitCountPercent.text = (int)_refuelLimitValue + "%";

        // The refuel title text depends on whether the limit is 0.
        textCurrentRefuelLimitCountTitle.text = LanguageManager.GetEntry(_refuelLimit == 0 ? "ui_ingame_bcmfuelcontroller_title_refill_when_0" : "ui_ingame_bcmfuelcontroller_title_refill_when");
    }

    public void SliderActionCurrentMaxFillCount()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }

        // The slider value is cast to int and sent through the networked change. The labels are
        // then refreshed from the controller's current values.
        int _value = (int)uiSliderCurrentMaxFillCount.Slider.value;
        bcm.NTChangeCurrentMaxFillCount(_value);
        TryUpdateValues();

        AudioKeys.Play("aui_ui_slider00");
    }
    public void SliderActionCurrentRefuelLimitCount()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }

        // Same flow as the maximum fill slider, for the refuel limit.
        int _value = (int)uiSliderCurrentRefuelLimitCount.Slider.value;
        bcm.NTChangeCurrentRefuelLimitCount(_value);
        TryUpdateValues();

        AudioKeys.Play("aui_ui_slider00");
    }

    public void ButtonActionClose()
    {
        // Clears the selection in the main BCM panel before hiding this panel.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.SetSelectedFalse();

        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }
}
