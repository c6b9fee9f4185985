/*
 * Stores the radio component last passed to ReInit; Init and SetNull have empty bodies and change
 * no state.
 */
using UnityEngine;

public class UIBCRadioComponentAPPanelScript : MonoBehaviour
{
    public BuildComponentRadioComponent BuildComponentRadioComponent;

    public void Init()
    {
    }

    public void ReInit(BuildComponentRadioComponent buildComponent)
    {
        BuildComponentRadioComponent = buildComponent;
    }

    public void SetNull()
    {
    }
}
