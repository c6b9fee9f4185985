/*
 * Clickable entry for a decay controller in the module list. It pulses a warning sign, shows a bar
 * for the decay timer and colours its panel for selected, hovered or normal. A click goes to the
 * main BCM panel's ButtonActionDecayInfo. Update refreshes the bar and the pulse every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBCMDecayPanelScript : UIMainButton
{
    [SerializeField]
    Image imagePanel = default;
    [SerializeField]
    Image imageBackBar = default;
    [SerializeField]
    Image imageBar = default;
    [SerializeField]
    Image imageWarning = default;

    public BCMDecayController BCM;

    bool isSelected;

    public void ReInit(BCMDecayController bcm)
    {
        this.BCM = bcm;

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

        // Alpha equals 0.5 + CurrentTime * 0.5, and the RGB is kept.
        imageWarning.color = new Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, 0.5f + UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);

        float _left = this.BCM.NTTimerDecay.GetTimeLeft();
        // When exactly zero time is left, both bar images are hidden instead of showing an empty
        // bar.
        if (_left == 0)
        {
            imageBackBar.enabled = false;
            imageBar.enabled = false;
        }
        else
        {
            imageBackBar.enabled = true;
            imageBar.enabled = true;

            // Fill is 1 minus the timer's 0-to-1 value. For example, a value of 0.25 gives a bar
            // filled to 0.75.
            imageBar.fillAmount = 1 - this.BCM.NTTimerDecay.GetValue01();
        }
    }
    public void ButtonActionThis()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionDecayInfo(this);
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
    /// Selected wins over hover, and hover wins over normal, after the base update.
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
