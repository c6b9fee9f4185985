/*
 * Clickable entry for a burn controller in the build component module list. It pulses a warning
 * sign and colours its panel for selected, hovered or normal. A click goes to the main BCM panel's
 * ButtonActionBurnInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBCMBurnPanelScript : UIMainButton
{
    [SerializeField]
    Image imagePanel = default;
    [SerializeField]
    Image imageWarning = default;

    public BCMBurnController BCM;

    bool isSelected;

    public void ReInit(BCMBurnController bcm)
    {
        this.BCM = bcm;

        if (this.BCM != null)
        {
            // The warning colour is set to on for the main owner and off otherwise. UpdatePanel
            // then applies the alpha pulse on top of it.
            imageWarning.color = this.BCM.buildComponent.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_WARNING_SIGN_ON : MainManager.Constants.COLOR_WARNING_SIGN_OFF;
        }

        UpdatePanel();
        UpdateSelected();
    }
    void Update()
    {
        UpdatePanel();
    }
    public void UpdatePanel()
    {
        if (this.BCM == null)
        {
            return;
        }

        // Keeps the RGB and sets alpha to 0.5 + CurrentTime * 0.5, the same pulse as the other
        // warning signs.
        imageWarning.color = new Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, 0.5f + UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);
    }
    public void ButtonActionThis()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionBurnInfo(this);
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
    /// <summary>
    /// Runs the base update first, then applies the panel colour: selected wins over hover, and
    /// hover wins over normal.
    /// </summary>
    public override void UpdateSelected()
    {
        base.UpdateSelected();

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
