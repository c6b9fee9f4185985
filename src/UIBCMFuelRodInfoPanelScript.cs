/*
 * Detail view for one fuel rod. ReInit binds a BCMFuelRodController, shows the hider, and fills in
 * the icon and title. It also loads the refuel-limit slider and decides whether the controls can
 * be used: the checkmark needs the main owner and no explosion, and the slider also needs the rod
 * to be enabled. While the hider is active, UpdateStuff runs every frame and picks one of four
 * states (exploded, empty, overdone or running) to show fuel left, time left and time to
 * conversion. Slider and checkmark edits go through the controller's NTChange methods, and closing
 * clears the main panel's selection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCMFuelRodInfoPanelScript : MonoBehaviour
{
	[SerializeField]
	private UIShiftHider uiShiftHider;

	[SerializeField]
	private Image imageItem;

	[SerializeField]
	private TextMeshProUGUI textTitle;

	[SerializeField]
	private TextMeshProUGUI textFuelValue;

	[SerializeField]
	private TextMeshProUGUI textTimeLeftValue;

	[SerializeField]
	private TextMeshProUGUI textTimeLeftChange;

	[SerializeField]
	private UISlider uiSliderCurrentChangeLimitCount;

	[SerializeField]
	private TextMeshProUGUI textCurrentChangeLimitTime;

	[SerializeField]
	private TextMeshProUGUI textCurrentChangeLimitCount;

	[SerializeField]
	private TextMeshProUGUI textCurrentChangeLimitCountPercent;

	[SerializeField]
	private TextMeshProUGUI textIsActive;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckMarkEnabled;

	private BCMFuelRodController bcm;

	public void ReInit(BCMFuelRodController bcm)
	{
		this.bcm = bcm;
		uiShiftHider.SetActive(true);
		imageItem.sprite = bcm.ItemUnit.Item.PSIItem.ItemSprite;
		textTitle.text = bcm.ItemUnit.Item.PSIItem.Title;
		// The flag is cleared around the value assignment. If the assignment fires the slider
		// action, the guarded handler then skips resending the stored limit and playing a sound.
		Settings.IS_INVOKE_SLIDER_ACTION = false;
		// RefuelLimit is a fraction of the rod's capacity, so the slider runs from 0 to 0.99 and
		// never reaches a full 100%.
		uiSliderCurrentChangeLimitCount.Slider.maxValue = 0.99f;
		uiSliderCurrentChangeLimitCount.Slider.minValue = 0f;
		uiSliderCurrentChangeLimitCount.Slider.value = bcm.RefuelLimit;
		Settings.IS_INVOKE_SLIDER_ACTION = true;
		TryUpdateValues();
		UpdateStuff();
		uiButtonCheckMarkEnabled.SetOn(bcm.IsEnabled);
		// The interactivity rules are checked again here because ButtonActionIsEnabled calls
		// ReInit after toggling.
		uiButtonCheckMarkEnabled.SetEnabled(bcm.BuildComponent.NTIdentity.IsMainOwner() && !bcm.IsExploded());
		uiSliderCurrentChangeLimitCount.SetEnabled(bcm.BuildComponent.NTIdentity.IsMainOwner() && !bcm.IsExploded() && bcm.IsEnabled);
	}

	private void Update()
	{
		// Labels are refreshed only while the view is shown.
		if (uiShiftHider.IS_ACTIVE)
		{
			UpdateStuff();
		}
	}

	private void UpdateStuff()
	{
		BuildComponentReactorComponent buildComponentReactorComponent = bcm.BuildComponent as BuildComponentReactorComponent;
		// The remaining fuel is the consume fraction times capacity, so 0.25 of 40 shows as
		// "10/40".
		float fuelRemaining = bcm.GetCurrentConsumeValue01() * bcm.ItemDefault.PSIResourceSecond.Value;
		float value = bcm.ItemDefault.PSIResourceSecond.Value;
		// The checks run in a fixed order: exploded, then empty, then overdone. The first match
		// blanks the time fields and colors everything as invalid.
		if (bcm.IsExploded())
		{
			textFuelValue.text = "-";
			textTimeLeftValue.text = "-";
			textTimeLeftChange.text = "-";
			textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelrodcontroller_title_reactor_exploded");
			textIsActive.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textFuelValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textTimeLeftValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textTimeLeftChange.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
		}
		else if (bcm.IsEmpty())
		{
			textFuelValue.text = "-";
			textTimeLeftValue.text = "-";
			textTimeLeftChange.text = "-";
			textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelrodcontroller_title_empty");
			textIsActive.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textFuelValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textTimeLeftValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textTimeLeftChange.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
		}
		else if (bcm.IsOverDone())
		{
			textFuelValue.text = fuelRemaining.ToString("0.#") + "/" + (int)value;
			textTimeLeftValue.text = "-";
			textTimeLeftChange.text = "-";
			textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelrodcontroller_title_done");
			textIsActive.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textFuelValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textTimeLeftValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			textTimeLeftChange.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
		}
		else
		{
			textFuelValue.text = fuelRemaining.ToString("0.#") + "/" + (int)value;
			textTimeLeftValue.text = NTTimeManager.ConvertToCoolMappedValue(bcm.GetTimeLeft());
			textTimeLeftChange.text = NTTimeManager.ConvertToCoolMappedValue(bcm.GetTimeLeftConvert());
			textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelrodcontroller_title_done");
			textIsActive.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			textFuelValue.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			textTimeLeftValue.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			textTimeLeftChange.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			// The conversion countdown is blanked when the rod is about to convert or has already
			// converted.
			if (bcm.IsToConvert() || bcm.IsFuelRodConverted())
			{
				textTimeLeftChange.text = "-";
			}
			// The active or inactive status is only available when the build component is a
			// reactor; for other components the status text set above stays.
			if (buildComponentReactorComponent != null)
			{
				// A core temperature of exactly zero counts as inactive, and the time values are
				// greyed out.
				if (buildComponentReactorComponent.ReactorCore.TemperatureCurrent == 0f)
				{
					textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelrodcontroller_title_is_inactive");
					textTimeLeftValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
					textTimeLeftChange.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
				}
				else
				{
					textIsActive.text = LanguageManager.GetEntry("ui_ingame_bcmfuelrodcontroller_title_is_active");
				}
			}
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
		// The count is truncated, so a limit of 0.333 on a capacity of 40 gives 13 and "33%".
		int limitCount = (int)(bcm.RefuelLimit * bcm.ItemDefault.PSIResourceSecond.Value);
		float limitPercent = bcm.RefuelLimit * 100f;
		textCurrentChangeLimitCount.text = limitCount.ToString();
		textCurrentChangeLimitCountPercent.text = (int)limitPercent + "%";
		textCurrentChangeLimitTime.text = NTTimeManager.ConvertToCoolMappedValue(bcm.GetTimeRefuel());
	}

	public void SliderActionCurrentRefuelLimitCount()
	{
		if (Settings.IS_INVOKE_SLIDER_ACTION)
		{
			float value = uiSliderCurrentChangeLimitCount.Slider.value;
			// The labels below are rebuilt from bcm.RefuelLimit, not from the slider value.
			bcm.NTChangeCurrentChangeLimitCount(value);
			TryUpdateValues();
			AudioKeys.Play("aui_ui_slider00");
		}
	}

	public void ButtonActionIsEnabled()
	{
		// ReInit runs afterwards to refresh the checkmark and the slider's enabled state, and to
		// reload the slider with its action suppressed.
		bcm.NTChangeCurrentEnabled(!bcm.IsEnabled);
		ReInit(bcm);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	public void ButtonActionClose()
	{
		// The main panel's selection is cleared before the view hides, so the highlight of the
		// slot panel is dropped as well.
		MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.SetSelectedFalse();
		SetNull();
		AudioKeys.Play("aui_ui_click00");
	}
}
