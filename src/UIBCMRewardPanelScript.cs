/*
 * Clickable row for a reward component, showing the first item's sprite, the number of possible
 * awards, how many further items exist and a warning sign. ReInit binds the controller and sets
 * the static parts, and Update refreshes the row each frame. Clicks go to the main panel's
 * reward-info action.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCMRewardPanelScript : UIMainButton
{
    [SerializeField] private Image imagePanel;
    [SerializeField] private Image imageItem;
    [SerializeField] private TextMeshProUGUI textCount;
    [SerializeField] private TextMeshProUGUI textAdd;
    [SerializeField] private Image imageWarning;

    public BCMRewardController BCM;
    private bool isSelected;

    /// <summary>
    /// UpdatePanel returns on null by itself, so passing null still refreshes the selection color
    /// before this method stops.
    /// </summary>
    public void ReInit(BCMRewardController bcm)
    {
        this.BCM = bcm;
        UpdatePanel();
        UpdateSelected();

        if(BCM == null)
        {
            return;
        }
        // With no items, the sprite falls back to the unknown sprite.
        imageItem.sprite = this.BCM.ItemUnits.Count == 0 ? MainManager.Constants.SPRITE_UNKNOWN : this.BCM.ItemUnits[0].Item.PSIItem.ItemSprite;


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
        var fillValue = BCM.GetValue01();

        textCount.text = BCM.GetPossibleAwardsCount().ToString();
        // Counts the items besides the first, whose icon is shown: 3 items give "+2", and none
        // gives "+0".
        textAdd.text = this.BCM.ItemUnits.Count == 0 ? "+0" : "+" + (this.BCM.ItemUnits.Count-1);
        // The sign shows only when the fill value is exactly 0. At -1, only its alpha is pulsed.
        imageWarning.enabled = fillValue == 0;

        if ( fillValue == -1)
        {
            imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));
        }
    }
    public void ButtonActionThis()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionRewardInfo(this);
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
