/*
 * Fills one row of the disposal edit list from a DisposalItemInfo and writes the user's changes
 * back to it. The checkmark toggles IsValid and the slider sets UnderSecondValue, and each change
 * is sent through NTStateUpdateClient on the owning component. ReInit must run before either
 * handler, because both handlers use the stored component and item info.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UIBCDisposalEditSlotPanelScript : MonoBehaviour
{	
	[SerializeField]
	private Image imageItem;

    [SerializeField]
	private TextMeshProUGUI textTitle;
	
	[SerializeField]
	private TextMeshProUGUI textValue;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckMarkIsValid;

	[SerializeField]
    private UISlider uiSliderUnderSecondValue;
	
	private BuildComponentDisposal buildComponent;

	private BuildComponentDisposal.DisposalItemInfo itemInfo;
	
	public void ReInit(BuildComponentDisposal buildComponent, BuildComponentDisposal.DisposalItemInfo itemInfo)
    {
		this.buildComponent = buildComponent;
		this.itemInfo = itemInfo;

		textTitle.text = itemInfo.Item.PSIItem.Title;
		imageItem.sprite = itemInfo.Item.PSIItem.ItemSprite;

		uiButtonCheckMarkIsValid.SetActionDown(ButtonActionSetValid);
		uiButtonCheckMarkIsValid.SetOn(itemInfo.IsValid);

		// The global flag is cleared while min, max and value are set, so the slider callback
		// returns early instead of treating this setup as a user change and sending an update. The
		// flag is set back afterwards.
		Settings.IS_INVOKE_SLIDER_ACTION = false;
		uiSliderUnderSecondValue.Slider.maxValue = 1.0f;
        // The slider range is 0.01 to 1 and is shown as a percentage.
        uiSliderUnderSecondValue.Slider.minValue = 0.01f;
        uiSliderUnderSecondValue.Slider.value = itemInfo.UnderSecondValue;
        Settings.IS_INVOKE_SLIDER_ACTION = true;
		// The value is truncated to a whole percent, so 0.456 shows as "<45%".
		textValue.text = "<" + ((int)(100 * itemInfo.UnderSecondValue)) + "%";
		
		uiButtonCheckMarkIsValid.SetEnabled(buildComponent.NTIdentity.IsMainOwner());
		// Only the main owner can move the slider, and only while the item is marked valid; the
		// checkmark needs ownership alone.
		uiSliderUnderSecondValue.SetEnabled(buildComponent.NTIdentity.IsMainOwner() && itemInfo.IsValid);

	}

	public void ButtonActionSetValid(UIButtonCheckMark u)
    {
		// Flips the stored item info object in place and then sends that same object to the
		// component.
		itemInfo.IsValid = !itemInfo.IsValid; 
		u.SetOn(itemInfo.IsValid);
		buildComponent.NTStateUpdateClient(itemInfo);
		AudioKeys.Play("aui_ui_checkbox00");
	}


	public void SliderActionUnderSecondValue()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }

        var f = uiSliderUnderSecondValue.Slider.value;

		itemInfo.UnderSecondValue = f;
		buildComponent.NTStateUpdateClient(itemInfo);
		textValue.text = "<" + ((int)(100 * itemInfo.UnderSecondValue)) + "%";
		AudioKeys.Play("aui_ui_slider00");
	}
}
