/*
 * Clickable row for a weather component, with a warning sign that shows and pulses while the
 * controller is active and a bar whose images follow a fill value. ReInit binds the controller and
 * tints the sign by ownership, and Update refreshes the row each frame. Clicks go to the main
 * panel's weather-info action.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class UIBCMWeatherPanelScript : UIMainButton
{
    [SerializeField] private Image imagePanel;
    
    [SerializeField] private Image imageBackBar;
    [SerializeField] private Image imageBar;
    [SerializeField] private Image imageWarning;


    public BCMWeatherController BCM;
    private bool isSelected;

    /// <summary>
    /// A null bcm skips the ownership tint. UpdatePanel then returns early, leaving only the
    /// selection color refreshed.
    /// </summary>
    public void ReInit(BCMWeatherController bcm)
    {
        this.BCM = bcm;
        if (BCM != null)
        {
            imageWarning.color = this.BCM.buildComponent.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_WARNING_SIGN_ON : MainManager.Constants.COLOR_WARNING_SIGN_OFF;
            imageWarning.enabled = this.BCM.IsActive();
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
        if (BCM == null)
        {
            return;
        }
        
        imageWarning.enabled = this.BCM.IsActive();
        // Keeps the RGB from ReInit and pulses the alpha as 0.5 plus half the warning timer, so a
        // timer of 0.6 gives 0.8.
        imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));

        float fillValue = 1;
        if (fillValue == 0)
        {
            imageBackBar.enabled = false;
            imageBar.enabled = false;
        }
        else
        {
            imageBackBar.enabled = true;
            imageBar.enabled = true;
        }
    }
    public void ButtonActionThis()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionWeatherInfo(this);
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
        // Selection beats hover, and hover beats the normal color. The base update runs first.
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
