/*
 * Container for the interaction menu. Based on the component's table type it shows either the
 * market sub-panel or the trade-offer sub-panel. Init forwards to both sub-panels once. ReInit
 * stores the component, switches which sub-panel is visible and reinitialises only the visible
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCInteractionPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIBCInteractionMTPanelScript UIBCInteractionMTPanelScript;

    [SerializeField]
    public UIBCInteractionMPPanelScript UIBCInteractionMPPanelScript;

    public BuildComponentInteraction BuildComponentInteraction;

    public void Init()
    {
        UIBCInteractionMTPanelScript.Init();
        UIBCInteractionMPPanelScript.Init();
    }
    public void ReInit(BuildComponentInteraction buildComponent)
    {
        this.BuildComponentInteraction = buildComponent;

        // A null component returns before any sub-panel is switched or reinitialised.
        if (this.BuildComponentInteraction == null)
        {
            return;
        }

        if (this.BuildComponentInteraction.TableType == BuildComponentInteraction.TABLE_TYPE.MARKET)
        {
            UIBCInteractionMPPanelScript.gameObject.SetActive(false);
            UIBCInteractionMTPanelScript.gameObject.SetActive(true);

            UIBCInteractionMTPanelScript.ReInit(this.BuildComponentInteraction);
        }
        else
        {
            UIBCInteractionMTPanelScript.gameObject.SetActive(false);
            UIBCInteractionMPPanelScript.gameObject.SetActive(true);

            UIBCInteractionMPPanelScript.ReInit(this.BuildComponentInteraction);
        }
    }
    /// <summary>
    /// Reads the component held by the instance reachable through the UI manager rather than this
    /// instance, so static callers get the owner of the component shown in the build component
    /// menu. Returns -2 when no component is set.
    /// </summary>
    public static int GetOwnerID()
    {
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCInteractionPanelScript.BuildComponentInteraction == null)
        {
            return -2;
        }

        return MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCInteractionPanelScript.BuildComponentInteraction.NTIdentity.OwnerID;
    }
}
