/*
 * Clickable row for a production component, showing the item icon, produced count, a progress bar
 * and a warning sign. ReInit binds the controller and tints the sign by ownership, and Update
 * refreshes the row every frame. Clicks go to the main BCM panel's produce-info action, which can
 * mark the row through SetSelected.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCMProducePanelScript : UIMainButton
{
    [SerializeField] private Image imagePanel;
    [SerializeField] private Image imageItem;
    [SerializeField] private TextMeshProUGUI textCount;
    [SerializeField] private Image imageWarning;
    [SerializeField] private Image imageBackBar;
    [SerializeField] private Image imageBar;

    public BCMProduceController BCM;
    private bool isSelected;
    
    /// <summary>
    /// Requires a non-null bcm, since the sprite and the owner check read through it without a
    /// check.
    /// </summary>
    public void ReInit(BCMProduceController bcm)
    {
        this.BCM = bcm;
        imageItem.sprite = this.BCM.Item.PSIItem.ItemSprite;
        UpdatePanel();
        UpdateSelected();


        imageWarning.color = this.BCM.BCM.buildComponent.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_WARNING_SIGN_ON : MainManager.Constants.COLOR_WARNING_SIGN_OFF;
        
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
        // The fill comes from the full timer. A value of -1 hides both bars, and any other value
        // drives the bar fill. The sign is enabled only at exactly 0, so at -1 it stays hidden
        // even though its alpha is pulsed.
        var fillValue = BCM.NTTimerFull.GetValue01();

        textCount.text = BCM.GetProducedUnits().ToString();
        imageWarning.enabled = fillValue == 0;

        if (fillValue == -1)
        {
            imageBackBar.enabled = false;
            imageBar.enabled = false;
            imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));
        }
        else
        {
            imageBackBar.enabled = true;
            imageBar.enabled = true;
            imageBar.fillAmount = fillValue;
        }
    }
    public void ButtonActionThis()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionProduceInfo(this);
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
    /// Selection outranks hover, and hover outranks the normal color.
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
