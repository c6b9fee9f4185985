/*
 * Keeps a power storage building's status view up to date: it refreshes the overpowered flag on
 * load and on each power change, and every frame it pushes battery state and health. It has no
 * saved state of its own. Every status-view access first checks that the view exists, so a storage
 * without one runs without display work.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPowerStorage : BuildComponent
{
    //-------------------------------------------------------------------------
    // Constructor
    //-------------------------------------------------------------------------
    public BuildComponentPowerStorage ()
    {
    }

    //-------------------------------------------------------------------------
    // Public Init / Load / Save
    //-------------------------------------------------------------------------

    public void InitBuildComponentPowerStorage(List<TerrainBlockConnector> terrainBlockConnectors)
    {
    }

    public void Load(SaveBuildComponentPowerStorage save)
    {
        // Load reads nothing from the save; it only refreshes the overpowered indicator from the
        // BCM.
        if (this.BCM.BCMEffectStatusView != null)
        {
            this.BCM.BCMEffectStatusView.SetOverPowered(this.BCM.IsOverPowered());
        }
    }

    public SaveBuildComponentPowerStorage Save()
    {
        // An empty save object, because this component keeps nothing that needs storing.
        SaveBuildComponentPowerStorage save = new SaveBuildComponentPowerStorage();
        return save;
    }

    //-------------------------------------------------------------------------
    // Public Methods
    //-------------------------------------------------------------------------

    public override void DestroyBuildComponent(long timeStamp)
    {
        // Only the base destroy runs; there is nothing here to unregister.
        base.DestroyBuildComponent(timeStamp);
    }

    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        // Called when the BCM's power changes, so the overpowered indicator follows the power
        // network.
        if (this.BCM.BCMEffectStatusView != null)
        {
            this.BCM.BCMEffectStatusView.SetOverPowered(this.BCM.IsOverPowered());
        }
    }

    private void Update()
    {
        // Server and client update paths do the same thing now; the split leaves room for them to
        // differ.
        if (NTSettings.IsServer())
        {
            this.UpdateServer();
        }
        else
        {
            this.UpdateClient();
        }
    }

    //-------------------------------------------------------------------------
    // SERVER UPDATE :: CLIENT UPDATE
    //-------------------------------------------------------------------------

    private void UpdateServer()
    {
        this.UpdateViewPanel();
    }

    private void UpdateClient()
    {
        this.UpdateViewPanel();
    }

    //-------------------------------------------------------------------------
    // VIEW
    //-------------------------------------------------------------------------

    private void UpdateViewPanel()
    {
        if (this.BCM.BCMEffectStatusView != null)
        {
            // Health as a value from 0 to 1 is sent together with the battery controller, so the
            // view shows charge and damage together.
            float lifeValue01 = this.BuildComponentStatusController.GetHealthValue01();
            this.BCM.BCMEffectStatusView.UpdateFromPowerBattery(this.BCM.BCMPowerBatteryController, lifeValue01);
        }
    }
}
