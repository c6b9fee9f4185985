/*
 * The base class for a component's power connectors. It locates the terrain block connector,
 * registers with BuildPowerManager, and tracks a wanted and a current on state, both of which
 * start on. Only SetCurrentStateIsOn triggers a recalculation on the connector. SetWantStateIsOn
 * just records the request, and IsStateUpdateRequired reports when the two states differ.
 */
using UnityEngine;

public abstract class BCMPowerController
{
    public BCM BCM;

    public TerrainBlock TerrainBlockConnector;

    public bool IsWallSlot;

    public bool IsPowerOnOffBlocked;

    private bool wantStateIsOn = true;

    private bool currentStateIsOn = true;

    protected void Init(BCM bcm)
    {
        this.BCM = bcm;
        // GetTerrainBlockConnector also sets IsWallSlot, which CreatePowerConnector then uses.
        this.TerrainBlockConnector = global::BCM.GetTerrainBlockConnector(bcm.buildComponent, ref this.IsWallSlot);
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(this.TerrainBlockConnector);
        MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(bcm.buildComponent, this.IsWallSlot);
        this.SetBCMConnectorOnPowerSystem();
    }

    public void Load(SaveBCMFPowerController save)
    {
        this.currentStateIsOn = save.IsOnCurrent;
        this.wantStateIsOn = save.IsOnWant;
    }

    public void Save(SaveBCMFPowerController save)
    {
        save.IsOnCurrent = this.currentStateIsOn;
        save.IsOnWant = this.wantStateIsOn;
    }

    /// <summary>
    /// Mirrors Init: it recalculates the connector, removes the component's connector and resets
    /// its state.
    /// </summary>
    public virtual void Destroy()
    {
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(this.TerrainBlockConnector);
        MainManager.BuildingManager.BuildPowerManager.RemovePowerConnector(this.BCM.buildComponent);
        this.SetBCMConnectorOnPowerSystem();
    }

    public virtual bool IsOnCurrent()
    {
        return this.currentStateIsOn;
    }

    public void SetCurrentStateIsOn(bool isOn)
    {
        this.currentStateIsOn = isOn;
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(this.TerrainBlockConnector);
        this.SetBCMConnectorOnPowerSystem();
    }

    public virtual bool IsOnWant()
    {
        return this.wantStateIsOn;
    }

    public void SetWantStateIsOn(bool isOn)
    {
        this.wantStateIsOn = isOn;
    }

    public bool IsStateUpdateRequired()
    {
        return this.wantStateIsOn != this.currentStateIsOn;
    }

    public void SetBCMConnectorOnPowerSystem()
    {
        MainManager.BuildingManager.BuildPowerManager.ResetStateOnConnectorFromBCM(this.TerrainBlockConnector);
    }
}
