/*
 * A power generator connector whose output is capped by an allowed value derived from its maximum
 * through a function factor. ALWAYS_ON and CUSTOM generators produce from the start. IN_USE_FUEL
 * generators produce only after TrySetInUseFuel switches them on. Output counts only while the
 * generator is on, producing and not over-powered. Each generator joins the building manager's
 * list on Init and leaves it on Destroy.
 */
using System;
using UnityEngine;

public class BCMPowerGeneratorController : BCMPowerController
{
    public BCMPowerGeneratorController.TYPE Type;

    public PSIBuildFunctionInfo PSIBuildFunctionInfo;

    /// <summary>
    /// Unknown keys fall back to ALWAYS_ON.
    /// </summary>
    public static BCMPowerGeneratorController.TYPE GetTypeFromKey(string msg)
    {
        if (msg == "always_on")
        {
            return BCMPowerGeneratorController.TYPE.ALWAYS_ON;
        }
        if (msg == "when_in_use_fuel")
        {
            return BCMPowerGeneratorController.TYPE.IN_USE_FUEL;
        }
        if (msg == "custom")
        {
            return BCMPowerGeneratorController.TYPE.CUSTOM;
        }
        return BCMPowerGeneratorController.TYPE.ALWAYS_ON;
    }

    public float MaxProducingUnits
    {
        get;
        private set;
    }

    public float AllowedProducingUnits
    {
        get;
        private set;
    }

    public float ProducingUnits
    {
        get;
        private set;
    }

    public bool IsProducingUnits
    {
        get;
        private set;
    }

    /// <summary>
    /// AllowedProducingUnits is not set here. It keeps its default until
    /// UpdateAllowedProducingUnits or SetFullProducingUnits runs, and SetProducingUnits clamps
    /// against it.
    /// </summary>
    public bool Init(BCM bcm, PSIMBuildPowerGeneratorInfo psi, PSIBuildFunctionInfo psiF)
    {
        this.PSIBuildFunctionInfo = psiF;
        this.MaxProducingUnits = psi.ProducingUnits;
        this.ProducingUnits = psi.ProducingUnits;
        this.Type = psi.Type;
        MainManager.BuildingManager.BCMPowerGeneratorControllers.Add(this);
        base.Init(bcm);
        this.IsPowerOnOffBlocked = psi.IsPowerOnOffBlocked;
        this.IsProducingUnits = (this.Type == BCMPowerGeneratorController.TYPE.ALWAYS_ON || this.Type == BCMPowerGeneratorController.TYPE.CUSTOM);
        return !(this.TerrainBlockConnector == null);
    }

    public void Load(SaveBCMFPowerGeneratorController save)
    {
        base.Load(save);
        this.ProducingUnits = save.ProducingUnits;
        this.IsProducingUnits = save.IsProducingUnits;
        this.BCM.UIIconFuelRequiredPanelScript.SetIsPowerOff(!base.IsOnCurrent());
    }

    public SaveBCMFPowerGeneratorController Save()
    {
        SaveBCMFPowerGeneratorController saveBCMFPowerGeneratorController = new SaveBCMFPowerGeneratorController();
        base.Save(saveBCMFPowerGeneratorController);
        saveBCMFPowerGeneratorController.ProducingUnits = this.ProducingUnits;
        saveBCMFPowerGeneratorController.IsProducingUnits = this.IsProducingUnits;
        return saveBCMFPowerGeneratorController;
    }

    public override void Destroy()
    {
        MainManager.BuildingManager.BCMPowerGeneratorControllers.Remove(this);
        base.Destroy();
    }

    public void UpdateAllowedProducingUnits(float factor)
    {
        if (!this.PSIBuildFunctionInfo.IsActive())
        {
            return;
        }
        // Example: MinValue 10, max 50, factor 0.25 and Factor 2 give 10 + 40 * 0.5 = 30, and
        // output above 30 is cut to it.
        this.AllowedProducingUnits = this.PSIBuildFunctionInfo.MinValue + (this.MaxProducingUnits - this.PSIBuildFunctionInfo.MinValue) * factor * this.PSIBuildFunctionInfo.Factor;
        this.ProducingUnits = Mathf.Clamp(this.ProducingUnits, 0f, this.AllowedProducingUnits);
    }

    /// <summary>
    /// Ignored for other types, so fuel state never stops an ALWAYS_ON or CUSTOM generator.
    /// </summary>
    public void TrySetInUseFuel(bool isInUse, long timeStamp)
    {
        if (this.Type != BCMPowerGeneratorController.TYPE.IN_USE_FUEL)
        {
            return;
        }
        this.IsProducingUnits = isInUse;
    }

    public bool IsOnAndValid()
    {
        return base.IsOnCurrent() && this.IsProducingUnits && !this.BCM.IsOverPowered();
    }

    public float GetCurrentProduceUnits()
    {
        if (!this.IsOnAndValid())
        {
            return 0f;
        }
        return this.ProducingUnits;
    }

    /// <summary>
    /// True only for a switched-on fuel generator whose BCM reports no fuel.
    /// </summary>
    public bool NeedsFuel()
    {
        return this.Type == BCMPowerGeneratorController.TYPE.IN_USE_FUEL && !this.BCM.HasFuel() && base.IsOnCurrent();
    }

    public void SetProducingUnits(float producingUnits)
    {
        this.ProducingUnits = Mathf.Clamp(producingUnits, 0f, this.AllowedProducingUnits);
    }

    public void SetFullProducingUnits(float producingUnits)
    {
        this.MaxProducingUnits = producingUnits;
        // The allowed cap is raised to the new maximum, so the output runs at full capacity.
        this.AllowedProducingUnits = producingUnits;
        this.ProducingUnits = Mathf.Clamp(producingUnits, 0f, this.AllowedProducingUnits);
    }

    /// <summary>
    /// Returns zero while the generator is off, not producing or over-powered.
    /// </summary>
    public float GetValue01()
    {
        return this.GetCurrentProduceUnits() / this.MaxProducingUnits;
    }

    /// <summary>
    /// Uses the set output regardless of on state, and returns 0 when the maximum is 0.
    /// </summary>
    public float GetDestroyValue01()
    {
        if (this.MaxProducingUnits == 0f)
        {
            return 0f;
        }
        return this.ProducingUnits / this.MaxProducingUnits;
    }

    public Color GetRightButtonColor()
    {
        if (base.IsOnCurrent() && (this.BCM.IsOverPowered() || !this.IsProducingUnits))
        {
            return MainManager.Constants.COLOR_POWER_SIGN_GREY;
        }
        if (base.IsOnCurrent())
        {
            return MainManager.Constants.COLOR_POWER_SIGN_ON;
        }
        return MainManager.Constants.COLOR_POWER_SIGN_OFF;
    }

    public enum TYPE
    {
        ALWAYS_ON,
        IN_USE_FUEL,
        CUSTOM
    }
}
