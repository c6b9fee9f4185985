/*
 * One clickable row for a BCR in the build component list. It shows a repair progress bar and a
 * pulsing warning icon. A click forwards this row to the main build component panel's
 * ButtonActionBCRInfo. The background color shows the row's state in priority order: selected,
 * then hovered, then normal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCRPanelScript : UIMainButton
{

    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Image imageBackBar;
    [SerializeField]
    private Image imageBar;
    [SerializeField]
    private Image imageWarning;

    public BCR BCR;

    private bool isSelected;

    //#################################################################################

    public void ReInit(BCR bcr)
    {
        this.BCR = bcr;

        if (this.BCR != null)
        {
            // The icon's base color depends on whether the build component's identity belongs to
            // the main owner. UpdatePanel later changes only its alpha.
            imageWarning.color = this.BCR.buildComponent.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_WARNING_SIGN_ON : MainManager.Constants.COLOR_WARNING_SIGN_OFF;
        }

        UpdatePanel();
        UpdateSelected();
    }

    //#################################################################################

    private void Update()
    {
        UpdatePanel();
    }

    public void UpdatePanel()
    {
        if (this.BCR == null) { return; }

        // Alpha follows the shared static warning timer, so all rows pulse together. A CurrentTime
        // of 0 gives alpha 0.5, and 1 gives 1.0.
        imageWarning.color = new Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, 0.5f + UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);

        float p = this.BCR.NTProgressControllerRepair.GetProgressValue01();
        // With no repair progress, both bars are hidden rather than showing an empty bar.
        if (p == 0)
        {
            imageBackBar.enabled = false;
            imageBar.enabled = false;
        }
        else
        {
            imageBackBar.enabled = true;
            imageBar.enabled = true;
            imageBar.fillAmount = p;
        }
    }

    //#################################################################################

    public void ButtonActionThis()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionBCRInfo(this);
    }

    //#################################################################################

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
        // The base call runs first. This override then sets the panel color, and isPointerIn comes
        // from UIMainButton.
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

    //#################################################################################

}
