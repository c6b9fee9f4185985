/*
 * A stored-power connector that keeps its charge between 0 and an allowed cap, where the cap is
 * derived from the maximum by a function factor. LoadStorage and ConsumeStorage change the charge
 * each frame. SetAddToCurrentPowerUnits adds a lump and reports the share that overflowed. On
 * clients, an update starts a short blend that GetCurrentPowerUnits plays back.
 */
using UnityEngine;

public class BCMPowerBatteryController : BCMPowerController
{
    public PSIBuildFunctionInfo PSIBuildFunctionInfo;

    private SyncTimerCoolDown ntTimerSync = new SyncTimerCoolDown(1f);

    private bool isInSync;

    private float oldCurrentPowerUnits;

    public float LastUpdateUnits;

    public long TimeStampUpdate;

    public float MaxUnits
    {
        get;
        private set;
    }

    public float AllowedPowerUnits
    {
        get;
        private set;
    }

    public float CurrentPowerUnits
    {
        get;
        private set;
    }

    /// <summary>
    /// Registers in the manager list and connects even when no connector block exists; false only
    /// reports that case.
    /// </summary>
    public bool Init(BCM bcm, PSIMBuildPowerBatteryInfo psi, PSIBuildFunctionInfo psiF)
    {
        this.PSIBuildFunctionInfo = psiF;
        this.MaxUnits = psi.MaxUnits;
        this.AllowedPowerUnits = psi.MaxUnits;
        MainManager.BuildingManager.BCMPowerBatteryControllers.Add(this);
        base.Init(bcm);
        return !(this.TerrainBlockConnector == null);
    }

    public void Load(SaveBCMFPowerBatteryController save)
    {
        base.Load(save);
        this.CurrentPowerUnits = save.CurrentPowerUnits;
        this.LastUpdateUnits = this.CurrentPowerUnits;
        this.BCM.UIIconFuelRequiredPanelScript.SetIsPowerOff(!base.IsOnCurrent());
    }

    public SaveBCMFPowerBatteryController Save()
    {
        SaveBCMFPowerBatteryController saveBCMFPowerBatteryController = new SaveBCMFPowerBatteryController();
        base.Save(saveBCMFPowerBatteryController);
        saveBCMFPowerBatteryController.CurrentPowerUnits = this.CurrentPowerUnits;
        return saveBCMFPowerBatteryController;
    }

    public override void Destroy()
    {
        MainManager.BuildingManager.BCMPowerBatteryControllers.Remove(this);
        base.Destroy();
    }

    public void UpdateAllowedPowerUnits(float factor)
    {
        if (!this.PSIBuildFunctionInfo.IsActive())
        {
            return;
        }
        // Example: MinValue 20, MaxUnits 100, factor 0.5 and Factor 1 give 20 + 80 * 0.5 = 60, and
        // any charge above 60 is cut to it. When the function info is inactive, the cap stays as
        // it was, which after Init is MaxUnits.
        this.AllowedPowerUnits = this.PSIBuildFunctionInfo.MinValue + (this.MaxUnits - this.PSIBuildFunctionInfo.MinValue) * factor * this.PSIBuildFunctionInfo.Factor;
        this.CurrentPowerUnits = Mathf.Clamp(this.CurrentPowerUnits, 0f, this.AllowedPowerUnits);
    }

    public void LoadStorage(float powerUnits)
    {
        // The rate is scaled by NTTimeManager.DELTA and by 1/60, so a rate of 60 with DELTA 1 adds
        // 1 unit.
        this.CurrentPowerUnits += powerUnits * NTTimeManager.DELTA * 0.0166666675f;
        this.CurrentPowerUnits = Mathf.Clamp(this.CurrentPowerUnits, 0f, this.AllowedPowerUnits);
    }

    /// <summary>
    /// Returns the share of powerUnits that did not fit. Example: with a cap of 100 and a charge of
    /// 90, adding 20 gives 110, so 10 / 20 = 0.5 is returned and the charge is clamped to 100.
    /// </summary>
    public float SetAddToCurrentPowerUnits(float powerUnits)
    {
        float result = 0f;
        this.CurrentPowerUnits += powerUnits;
        if (this.CurrentPowerUnits > this.AllowedPowerUnits)
        {
            result = (this.CurrentPowerUnits - this.AllowedPowerUnits) / powerUnits;
        }
        this.CurrentPowerUnits = Mathf.Clamp(this.CurrentPowerUnits, 0f, this.AllowedPowerUnits);
        return result;
    }

    public float GetValue01()
    {
        return this.CurrentPowerUnits / this.MaxUnits;
    }

    public float GetAllowedValue01()
    {
        return this.AllowedPowerUnits / this.MaxUnits;
    }

    public bool IsMaxLoaded()
    {
        return this.CurrentPowerUnits >= this.AllowedPowerUnits;
    }

    public void ConsumeStorage(float powerUnits)
    {
        this.CurrentPowerUnits -= powerUnits * NTTimeManager.DELTA * 0.0166666675f;
        this.CurrentPowerUnits = Mathf.Clamp(this.CurrentPowerUnits, 0f, this.AllowedPowerUnits);
    }

    public bool IsEmpty()
    {
        return this.CurrentPowerUnits == 0f;
    }

    /// <summary>
    /// During a client blend, returns a linear mix from the old charge to the new one, following
    /// the sync timer. Once the timer reaches 1, the blend ends.
    /// </summary>
    public float GetCurrentPowerUnits()
    {
        if (this.isInSync)
        {
            this.ntTimerSync.UpdateAsync();
            float value = this.ntTimerSync.GetValue01();
            if (value == 1f)
            {
                this.isInSync = false;
            }
            else
            {
                return Mathf.Lerp(this.oldCurrentPowerUnits, this.CurrentPowerUnits, value);
            }
        }
        return this.CurrentPowerUnits;
    }

    public void SetCurrentPowerUnitsClientUpdate(float currentPowerUnity)
    {
        this.isInSync = true;
        this.ntTimerSync.SetMin();
        // Saves the current charge as the blend's start before it is overwritten.
        this.oldCurrentPowerUnits = this.CurrentPowerUnits;
        this.CurrentPowerUnits = currentPowerUnity;
    }

    /// <summary>
    /// Returns grey when the battery is on but the BCM is over-powered.
    /// </summary>
    public Color GetRightButtonColor()
    {
        if (base.IsOnCurrent() && this.BCM.IsOverPowered())
        {
            return MainManager.Constants.COLOR_POWER_SIGN_GREY;
        }
        if (base.IsOnCurrent())
        {
            return MainManager.Constants.COLOR_POWER_SIGN_ON;
        }
        return MainManager.Constants.COLOR_POWER_SIGN_OFF;
    }
}
