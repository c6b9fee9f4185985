/*
 * Shows one fuel slot of a build component as a clickable panel. ReInit binds a BCMFuelController,
 * sets the icon, and tints the warning sign by ownership. After that, Update refreshes the count,
 * bar and warning every frame. A click passes this panel to the main BCM panel's
 * ButtonActionFuelInfo. SetSelected and the base class's pointer state choose the background
 * color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCMFuelPanelScript : UIMainButton
{
	[SerializeField]
	private Image imagePanel;

	[SerializeField]
	private Image imageItem;

	[SerializeField]
	private TextMeshProUGUI textCount;

	[SerializeField]
	private Image imageWarning;

	[SerializeField]
	private Image imageBackBar;

	[SerializeField]
	private Image imageBar;

	public BCMFuelController BCM;

	private bool isSelected;

	public void ReInit(BCMFuelController bcm)
	{
		BCM = bcm;
		imageItem.sprite = BCM.Item.PSIItem.ItemSprite;
		UpdatePanel();
		UpdateSelected();
		// Only the RGB of this tint lasts past the first frames, because UpdatePanel rewrites just
		// the alpha while the fuel value is zero.
		imageWarning.color = ((!bcm.BCM.buildComponent.NTIdentity.IsMainOwner()) ? MainManager.Constants.COLOR_WARNING_SIGN_OFF : MainManager.Constants.COLOR_WARNING_SIGN_ON);
	}

	private void Update()
	{
		UpdatePanel();
	}

	public void UpdatePanel()
	{
		if (BCM == null)
		{
			return;
		}
		// The value is sampled at the current game time and truncated for display, so 3.7 shows as
		// "3".
		float valueAtTimeStamp = BCM.NTConsumeController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame);
		textCount.text = ((int)valueAtTimeStamp).ToString();
		imageWarning.enabled = valueAtTimeStamp == 0f;
		if (valueAtTimeStamp == 0f)
		{
			imageBackBar.enabled = false;
			imageBar.enabled = false;
			// The alpha is 0.5 plus half the shared static warning timer, so a timer of 0.4 gives
			// 0.7, and every empty panel reads the same timer.
			imageWarning.color = new Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, 0.5f + UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);
		}
		else
		{
			imageBackBar.enabled = true;
			imageBar.enabled = true;
			// The fill is the sampled value scaled against MaxCount by GetValue01.
			imageBar.fillAmount = BCM.NTConsumeController.GetValue01(BCM.MaxCount, NTTimeManager.NTTimeGame);
		}
	}

	public void ButtonActionThis()
	{
		MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionFuelInfo(this);
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		ButtonActionThis();
	}

	public void SetSelected(bool isSelected)
	{
		this.isSelected = isSelected;
		UpdateSelected();
	}

	public override void UpdateSelected()
	{
		base.UpdateSelected();
		// Selection takes priority over hover, and hover over the normal color.
		if (isSelected)
		{
			imagePanel.color = MainManager.Constants.COLOR_BCM_SELECTED;
		}
		else if (isPointerIn)
		{
			imagePanel.color = MainManager.Constants.COLOR_BCM_HIGHLIGHT;
		}
		else
		{
			imagePanel.color = MainManager.Constants.COLOR_BCM_NORMAL;
		}
	}
}
