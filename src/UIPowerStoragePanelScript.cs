/*
 * A power storage panel; ReInit only checks for a selected storage, and UpdateTextPowerUnits does
 * nothing.
 */
using UnityEngine;
using TMPro;

public class UIPowerStoragePanelScript : MonoBehaviour
{
    //
    // methods
    //
    public void ReInit()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPowerStorage == null)
        {
            return;
        }
    }

    public void UpdateTextPowerUnits()
    {
    }
}
