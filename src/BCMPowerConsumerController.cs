/*
 * A power consumer connector that records its required units and whether its power system has
 * power. Init looks for a cable entered from the top, one block below the connector and then two
 * blocks below. It takes that cable system's power state, or no power when no cable is found. It
 * draws power only while on and not over-powered.
 */
using UnityEngine;

public class BCMPowerConsumerController : BCMPowerController
{
    public float RequiredUnits;

    public bool HasPower { get; private set; }

    public bool Init(BCM bcm, PSIMBuildPowerConsumerInfo psi)
    {
        this.RequiredUnits = psi.RequiredUnits;
        MainManager.BuildingManager.BCMPowerConsumerControllers.Add(this);
        base.Init(bcm);
        this.IsPowerOnOffBlocked = psi.IsPowerOnOffBlocked;
        BuildPowerManager.TerrainBlockPowerCableData cableData = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(TF.TerrainBlockBottomBlock(this.TerrainBlockConnector), BuildingManager.DIRECTION_TYPE.TOP);
        if (cableData == null)
        {
            cableData = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(TF.TerrainBlockBottomBlock(TF.TerrainBlockBottomBlock(this.TerrainBlockConnector)), BuildingManager.DIRECTION_TYPE.TOP);
        }
        if (cableData != null && cableData.BuildPowerSystem != null)
        {
            this.SetHasPower(cableData.BuildPowerSystem.IsHavePower);
        }
        else
        {
            this.SetHasPower(false);
        }
        return !(this.TerrainBlockConnector == null);
    }

    public void Load(SaveBCMFPowerConsumerController save)
    {
        base.Load(save);
        this.SetHasPower(save.HasPower);
        this.BCM.UIIconFuelRequiredPanelScript.SetIsPowerOff(!base.IsOnCurrent());
    }

    public SaveBCMFPowerConsumerController Save()
    {
        SaveBCMFPowerConsumerController saveBCMFPowerConsumerController = new SaveBCMFPowerConsumerController();
        base.Save(saveBCMFPowerConsumerController);
        saveBCMFPowerConsumerController.HasPower = this.HasPower;
        return saveBCMFPowerConsumerController;
    }

    public override void Destroy()
    {
        MainManager.BuildingManager.BCMPowerConsumerControllers.Remove(this);
        base.Destroy();
    }

    /// <summary>
    /// Each change also makes the BCM recheck which UI panel to show.
    /// </summary>
    public void SetHasPower(bool hasPower)
    {
        this.HasPower = hasPower;
        this.BCM.RecheckUIShowPanel();
    }

    /// <summary>
    /// HasPower is not checked here; only the on state and over-power decide.
    /// </summary>
    public float GetCurrentConsumeUnits()
    {
        if (!base.IsOnCurrent() || this.BCM.IsOverPowered())
        {
            return 0f;
        }
        return this.RequiredUnits;
    }

    /// <summary>
    /// Returns grey when the consumer is on but either over-powered or without power.
    /// </summary>
    public Color GetRightButtonColor()
    {
        if (base.IsOnCurrent() && (this.BCM.IsOverPowered() || !this.HasPower))
        {
            return MainManager.Constants.COLOR_POWER_SIGN_GREY;
        }
        if (base.IsOnCurrent())
        {
            return MainManager.Constants.COLOR_POWER_SIGN_ON;
        }
        return MainManager.Constants.COLOR_POWER_SIGN_OFF;
    }

    public void SetRequiredUnits(float requiredUnits)
    {
        this.RequiredUnits = requiredUnits;
    }
}
