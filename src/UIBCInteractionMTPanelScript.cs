/*
 * Market-table variant of the interaction menu. It has a single checkbox for whether allies may
 * trade, and only the main owner can switch it. Init wires the checkbox once, and ReInit syncs it
 * with the given component.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCInteractionMTPanelScript : MonoBehaviour
{
    [SerializeField]
    UIButtonCheckMark uiButtonCMAllowAlliedToTrade = default;
    [SerializeField]
    TextMeshProUGUI textAllowAlliesTrade = default;

    public BuildComponentInteraction BuildComponentInteraction;
    public void Init()
    {
        uiButtonCMAllowAlliedToTrade.SetActionDown(ButtonActionAlliedAllowed);
    }
    public void ReInit(BuildComponentInteraction buildComponent)
    {
        this.BuildComponentInteraction = buildComponent;

        // A null component returns early and leaves the checkbox as it was.
        if (this.BuildComponentInteraction == null)
        {
            return;
        }

        uiButtonCMAllowAlliedToTrade.SetOn(this.BuildComponentInteraction.IsAlliedAllowedTrade);

        uiButtonCMAllowAlliedToTrade.SetEnabled(buildComponent.NTIdentity.IsMainOwner());

        UITools.SetTextBorderBXEnabled(textAllowAlliesTrade, buildComponent.NTIdentity.IsMainOwner());
    }
    void ButtonActionAlliedAllowed(UIButtonCheckMark u)
    {
        if (this.BuildComponentInteraction == null)
        {
            return;
        }

        // Sends the inverted flag through the networked update, then shows the value read back
        // from the component.
        this.BuildComponentInteraction.NTStateUpdateClientAlliedAllowedTrade(!this.BuildComponentInteraction.IsAlliedAllowedTrade);

        uiButtonCMAllowAlliedToTrade.SetOn(this.BuildComponentInteraction.IsAlliedAllowedTrade);

        AudioKeys.Play("aui_ui_checkbox00");
    }
}
