/*
 * Shows one fuel-rod slot as a clickable panel that mirrors the fuel slot panel. ReInit binds a
 * BCMFuelRodController, sets the icon and the ownership tint, and Update then redraws the panel
 * every frame. The count is "0" or "1" depending on IsEmpty. The bar shows the rod's consume
 * fraction. A click passes this panel to ButtonActionFuelRodInfo on the main BCM panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCMFuelRodPanelScript : UIMainButton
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

	public BCMFuelRodController BCM;

	private bool isSelected;

	public void ReInit(BCMFuelRodController bcm)
	{
		BCM = bcm;
		imageItem.sprite = BCM.ItemUnit.Item.PSIItem.ItemSprite;
		UpdatePanel();
		UpdateSelected();
		// Only the RGB of this tint lasts, because UpdatePanel changes just the alpha while the
		// fraction is zero.
		imageWarning.color = ((!bcm.BuildComponent.NTIdentity.IsMainOwner()) ? MainManager.Constants.COLOR_WARNING_SIGN_OFF : MainManager.Constants.COLOR_WARNING_SIGN_ON);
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
		float currentConsumeValue = BCM.GetCurrentConsumeValue01();
		// The count comes from IsEmpty, separately from the fraction that controls the warning and
		// the bar.
		textCount.text = (BCM.IsEmpty() ? "0" : "1");
		imageWarning.enabled = currentConsumeValue == 0f;
		if (currentConsumeValue == 0f)
		{
			imageBackBar.enabled = false;
			imageBar.enabled = false;
			// The alpha is 0.5 plus half the shared static warning timer, so a timer of 0.6 gives
			// 0.8.
			imageWarning.color = new Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, 0.5f + UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);
		}
		else
		{
			imageBackBar.enabled = true;
			imageBar.enabled = true;
			// The bar fill is the consume fraction, read again from the controller.
			imageBar.fillAmount = BCM.GetCurrentConsumeValue01();
		}
	}

	public void ButtonActionThis()
	{
		MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionFuelRodInfo(this);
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
