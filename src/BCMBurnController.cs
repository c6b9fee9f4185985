/*
 * Tracks accumulated fire damage on one build component and latches two flags: burned, at
 * MaxHealth times BurnEffectFactor, and max damage, at MaxHealth times MaxFireDamageFactor. Init
 * must run first, as it links the component and its PSI data. Load and Save carry only the damage
 * total and the two flags. A hit is first trimmed by GetFinalPossibleFireDamage and then applied
 * by AddFireDamage, whose true return marks the step where the burned threshold was crossed.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BCMBurnController
{
    public float CurrentFireDamage;
    /// <summary>
    /// Set by AddFireDamage and TrySetMaterialBurned and cleared only by TrySetMaterialNormal;
    /// ReInitFromRepair leaves it as it is.
    /// </summary>
    private bool IsBuildComponentBurned;
    public bool IsMaxDamageReached;
    public PSIBCMBurnInfo PSI;
    public BuildComponent buildComponent;

    public List<BCMEffectTypeController.BCMEffectTypeInfo> BCMEffectTypeInfosBurned = new List<BCMEffectTypeController.BCMEffectTypeInfo>();

    #region Init

    public void Init(BuildComponent buildComponent)
    {
        this.buildComponent = buildComponent;
        PSI = buildComponent.ItemBuildComponent.PSIBCMBurnInfo;
        foreach (PSIBCEffectTypeInfo psiBCEffectTypeInfo in PSI.PSIBCEffectTypeInfos)
        {
            BCMEffectTypeInfosBurned.Add(new BCMEffectTypeController.BCMEffectTypeInfo() { DamageEffect = psiBCEffectTypeInfo.EffectType });
        }
    }

    #endregion Init
    #region Load and Save

    public void Load(SaveBCMBurnController save)
    {
        CurrentFireDamage = save.CurrentFireDamage;
        IsBuildComponentBurned = save.IsBuildComponentBurned;
        IsMaxDamageReached = save.IsMaxDamageReached;
    }

    public SaveBCMBurnController Save()
    {
        SaveBCMBurnController output = new SaveBCMBurnController();
        output.CurrentFireDamage = CurrentFireDamage;
        output.IsBuildComponentBurned = IsBuildComponentBurned;
        output.IsMaxDamageReached = IsMaxDamageReached;
        return output;
    }

    #endregion Load and Save
    #region StateMachine

    public void ReInitFromRepair()
    {
        CurrentFireDamage = 0f;
        IsMaxDamageReached = false;
    }


    /// <summary>
    /// Trims a hit so the total passes the cap by no more than 0.01, and a factor of exactly 1
    /// skips the cap entirely. Example: MaxHealth 100 and factor 0.5 give a cap of 50. At 45
    /// damage, a hit of 10 becomes 50 - 45 + 0.01 = 5.01, so the total ends at 50.01 and meets the
    /// &gt;= test in AddFireDamage. At 50 or more, any hit becomes 0.
    /// </summary>
    public float GetFinalPossibleFireDamage(float fireDamage)
    {
        if(PSI.MaxFireDamageFactor == 1f)
        {
            return fireDamage;
        }
        float maxFireDamage = buildComponent.BuildComponentStatusController.MaxHealth * PSI.MaxFireDamageFactor;
        if (CurrentFireDamage >= maxFireDamage)
        {
            return 0f;
        }
        float tmpCurrentFireDamage = CurrentFireDamage + fireDamage;
        if (tmpCurrentFireDamage < maxFireDamage)
        {
            return fireDamage;
        }
        else 
        {
             return maxFireDamage - CurrentFireDamage + 0.01f;
        }
    }

    /// <summary>
    /// return = isBuildComponentBurnedInThisStep
    /// </summary>
    public bool AddFireDamage(float fireDamage)
    {
        // Damage always accumulates, even after the cap is reached; only the flag updates stop. If
        // one call crosses both thresholds, both flags are set and true is returned.
        CurrentFireDamage += fireDamage;
        if (IsMaxDamageReached)
        {
            return false;
        }
        float maxFireDamage = buildComponent.BuildComponentStatusController.MaxHealth * PSI.MaxFireDamageFactor;
        if (CurrentFireDamage >= maxFireDamage)
        {
            IsMaxDamageReached = true;
        }
        if (IsBuildComponentBurned)
        {
            return false;
        }
        float burnedFireDamage = buildComponent.BuildComponentStatusController.MaxHealth * PSI.BurnEffectFactor;
        if (CurrentFireDamage >= burnedFireDamage)
        {
            IsBuildComponentBurned = true;
            return true;
        }
        return false;
    }

    public void TrySetMaterialBurned()
    {
        IsBuildComponentBurned = true;
        if (PSI.MaterialBurned != null)
        {

            buildComponent.SetMaterialBurned(PSI.MaterialBurned);
        }
        PlayerBuildComponentController.TryReInitBuildComponentOpen(buildComponent);
    }

    public void TrySetMaterialNormal()
    {
        IsBuildComponentBurned = false;
        if (PSI.MaterialBurned != null)
        {
            buildComponent.SetMaterialNormal();
        }
        PlayerBuildComponentController.TryReInitBuildComponentOpen(buildComponent);
    }

    #endregion StateMachine
    #region Helper

    public bool IsFireDamageValid()
    {
        return PSI.MaxFireDamageFactor != 0f;
    }

    public bool IsBurned()
    {
        return IsBuildComponentBurned;
    }

    public bool IsBurning()
    {
        return false;
    }

    public bool IsMaxDamage()
    {
        return IsMaxDamageReached;
    }

    #endregion Helper
}
