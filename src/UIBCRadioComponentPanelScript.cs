/*
 * Sends a radio component to one of three sub-panels by its Type: a station goes to the SP panel,
 * an antenna to the AP panel and an LDCS to the LDCS panel. The other two sub-panels are hidden,
 * and the chosen one is shown and re-initialised. Init and SetNull forward to all three
 * sub-panels. The static GetOwnerID reads the component stored on the instance reached through
 * MainManager.UIManager, not on the instance it is called from.
 */
using UnityEngine;

public class UIBCRadioComponentPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIBCRadioComponentSPPanelScript UIBCRadioComponentSPPanelScript;

    [SerializeField]
    public UIBCRadioComponentAPPanelScript UIBCRadioComponentAPPanelScript;

    [SerializeField]
    public UIBCRadioComponentLDCSPanelScript UIBCRadioComponentLDCSPanelScript;

    /// <summary>
    /// Overwritten by every ReInit, even with null, so GetOwnerID reflects the last component
    /// passed.
    /// </summary>
    public BuildComponentRadioComponent BuildComponentRadioComponent;

    public void Init()
    {
        UIBCRadioComponentSPPanelScript.Init();
        UIBCRadioComponentAPPanelScript.Init();
        UIBCRadioComponentLDCSPanelScript.Init();
    }

    public void ReInit(BuildComponentRadioComponent buildComponent)
    {
        BuildComponentRadioComponent = buildComponent;
        // With a null component, all three sub-panels keep their current visibility.
        if (!(BuildComponentRadioComponent == null))
        {
            // A Type that matches none of the three branches also leaves the sub-panels unchanged.
            if (BuildComponentRadioComponent.Type == BuildComponentRadioComponent.TYPE.STATION)
            {
                UIBCRadioComponentAPPanelScript.gameObject.SetActive(value: false);
                UIBCRadioComponentLDCSPanelScript.gameObject.SetActive(value: false);
                UIBCRadioComponentSPPanelScript.gameObject.SetActive(value: true);
                UIBCRadioComponentSPPanelScript.ReInit(BuildComponentRadioComponent);
            }
            else if (BuildComponentRadioComponent.Type == BuildComponentRadioComponent.TYPE.ANTENNA)
            {
                UIBCRadioComponentSPPanelScript.gameObject.SetActive(value: false);
                UIBCRadioComponentLDCSPanelScript.gameObject.SetActive(value: false);
                UIBCRadioComponentAPPanelScript.gameObject.SetActive(value: true);
                UIBCRadioComponentAPPanelScript.ReInit(BuildComponentRadioComponent);
            }
            else if (BuildComponentRadioComponent.Type == BuildComponentRadioComponent.TYPE.LDCS)
            {
                UIBCRadioComponentSPPanelScript.gameObject.SetActive(value: false);
                UIBCRadioComponentAPPanelScript.gameObject.SetActive(value: false);
                UIBCRadioComponentLDCSPanelScript.gameObject.SetActive(value: true);
                UIBCRadioComponentLDCSPanelScript.ReInit(BuildComponentRadioComponent);
            }
        }
    }

    public void SetNull()
    {
        UIBCRadioComponentSPPanelScript.SetNull();
        UIBCRadioComponentAPPanelScript.SetNull();
        UIBCRadioComponentLDCSPanelScript.SetNull();
    }

    public static int GetOwnerID()
    {
        // Returns -2 when no component is stored; otherwise returns the stored component's owner
        // id.
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.BuildComponentRadioComponent == null)
        {
            return -2;
        }
        return MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.BuildComponentRadioComponent.NTIdentity.OwnerID;
    }
}
