/*
 * A wind turbine panel whose ReInit only checks that a turbine is currently selected.
 */
using UnityEngine;
using TMPro;

public class UIPowerWindTurbinePanelScript : MonoBehaviour
{
    //
    // methods
    //
    public void ReInit()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPowerWindTurbine == null)
        {
            return;
        }
    }
}
