/*
 * Data holders for combat values. CombatInfoMelee and CombatInfoRange are built from PSI records
 * through Create, duplicated through GetCopy, and expose their injury, skill and poisoning data
 * through the CombatInfo getters, whose base versions return null. CombatInfoFlame keeps fire
 * values and does not override those getters. CombatInfoDefence is the fourteen-field defence
 * record that CombatController fills per equipment slot and then sums.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

//------------------------------------------------------------------------------------------------------------------
public abstract class CombatInfo
{
    public virtual PSICombatSEinjuryInfo GetPSICombatSEinjuryInfo()
    {
        return null;
    }
    public virtual PSICombatSkillInfo GetPSICombatSkillInfo()
    {
        return null;
    }
    public virtual List<PSISEPoisoningInfo> GetPSISEPoisoningInfos()
    {
        return null;
    }
}

//------------------------------------------------------------------------------------------------------------------
public class CombatInfoMelee : CombatInfo
{
    /// <summary>
    /// These initialisers apply only when an object initializer omits the field, as in
    /// CombatController's built-in defaults; Create and GetCopy overwrite every field.
    /// </summary>
    public float WeaponMeleeForce;
    public float WeaponMeleeSpeed = 1f;
    public float AnimationOffSet = 0.25f;
    public bool IsAOE;
    public float RangeAOE;
    public float CoolDownAOE = 2.5f;
    public float ChanceAOE = 1f;

    public PSICombatSEinjuryInfo PSICombatSEinjuryInfo;
    public PSICombatSkillInfo PSICombatSkillInfo;

    /// <summary>
    /// Create and GetCopy replace this list with the source's list, so the new object and its
    /// source share one list.
    /// </summary>
    public List<PSISEPoisoningInfo> PSISEPoisoningInfos = new List<PSISEPoisoningInfo>();

    /// <summary>
    /// The record must be non-null, since every field is read from it; CombatController checks for
    /// null before calling.
    /// </summary>
    public static CombatInfoMelee Create(PSICombatInfoMelee psi)
    {
        return new CombatInfoMelee
        {
            WeaponMeleeForce = psi.WeaponMeleeForce,
            WeaponMeleeSpeed = psi.WeaponMeleeSpeed,
            AnimationOffSet = psi.AnimationOffSet,
            IsAOE = psi.IsAOE,
            RangeAOE = psi.RangeAOE,
            CoolDownAOE = psi.CoolDownAOE,
            ChanceAOE = psi.ChanceAOE,
            PSICombatSEinjuryInfo = psi.PSICombatSEinjuryInfo,
            PSICombatSkillInfo = psi.PSICombatSkillInfo,
            PSISEPoisoningInfos = psi.PSISEPoisoningInfos,
        };
    }

    /// <summary>
    /// Scalar values are duplicated, but the poisoning list is the same list as in this object, so
    /// adding to it affects both.
    /// </summary>
    public CombatInfoMelee GetCopy()
    {
        return new CombatInfoMelee
        {
            WeaponMeleeForce = this.WeaponMeleeForce,
            WeaponMeleeSpeed = this.WeaponMeleeSpeed,
            AnimationOffSet = this.AnimationOffSet,
            IsAOE = this.IsAOE,
            RangeAOE = this.RangeAOE,
            CoolDownAOE = this.CoolDownAOE,
            ChanceAOE = this.ChanceAOE,
            PSICombatSEinjuryInfo = this.PSICombatSEinjuryInfo,
            PSICombatSkillInfo = this.PSICombatSkillInfo,
            PSISEPoisoningInfos = this.PSISEPoisoningInfos
        };
    }
    public override PSICombatSEinjuryInfo GetPSICombatSEinjuryInfo()
    {
        return this.PSICombatSEinjuryInfo;
    }
    public override PSICombatSkillInfo GetPSICombatSkillInfo()
    {
        return this.PSICombatSkillInfo;
    }
    public override List<PSISEPoisoningInfo> GetPSISEPoisoningInfos()
    {
        return this.PSISEPoisoningInfos;
    }
}

//------------------------------------------------------------------------------------------------------------------
public class CombatInfoFlame : CombatInfo
{
    /// <summary>
    /// CombatInfoFlame keeps the base getters, so injury, skill and poisoning data come back null
    /// for flames.
    /// </summary>
    public float FireDamage = 5;
    public float IngniteDamage = 5;
    public float BurnTime = 5;

    public static CombatInfoFlame Create(PSICombatInfoFlame psi)
    {
        return new CombatInfoFlame
        {
            FireDamage = psi.FireDamage,
            IngniteDamage = psi.IngniteDamage,
            BurnTime = psi.BurnTime,
        };
    }

    public CombatInfoFlame GetCopy()
    {
        return new CombatInfoFlame
        {
            FireDamage = this.FireDamage,
            IngniteDamage = this.IngniteDamage,
            BurnTime = this.BurnTime,
        };
    }

    /// <summary>
    /// This instance method ignores the object's own values; any item other than a flamethrower
    /// gives null.
    /// </summary>
    public CombatInfoFlame LoadFromItem(Item item)
    {
        if (item is ItemWeaponRangeFlamethrower) return Create(((ItemWeaponRangeFlamethrower)item).PSICombatInfoFlame);
        return null;
    }
}

//------------------------------------------------------------------------------------------------------------------
public class CombatInfoRange : CombatInfo
{
    public float RangeMax;
    public float RangeHunting;
    public float WeaponRangeForce;

    public PSICombatSEinjuryInfo PSICombatSEinjuryInfo;
    public PSICombatSkillInfo PSICombatSkillInfo;

    public List<PSISEPoisoningInfo> PSISEPoisoningInfos = new List<PSISEPoisoningInfo>();

    public static CombatInfoRange Create(PSICombatInfoRange psi)
    {
        return new CombatInfoRange
        {
            RangeMax = psi.RangeMax,
            RangeHunting = psi.RangeHunting,
            WeaponRangeForce = psi.WeaponRangeForce,
            PSICombatSEinjuryInfo = psi.PSICombatSEinjuryInfo,
            PSICombatSkillInfo = psi.PSICombatSkillInfo,
            PSISEPoisoningInfos = psi.PSISEPoisoningInfos,
        };
    }

    public CombatInfoRange GetCopy()
    {
        return new CombatInfoRange
        {
            RangeMax = this.RangeMax,
            RangeHunting = this.RangeHunting,
            WeaponRangeForce = this.WeaponRangeForce,
            PSICombatSEinjuryInfo = this.PSICombatSEinjuryInfo,
            PSICombatSkillInfo = this.PSICombatSkillInfo,
            PSISEPoisoningInfos = this.PSISEPoisoningInfos
        };
    }

    /// <summary>
    /// Checks the item as a range weapon, then as a turret item, then as a creature item; a
    /// creature's range record comes from its creature combat info. Any other item gives null.
    /// </summary>
    public static CombatInfoRange LoadFromItem(Item item)
    {
        if (item is ItemWeaponRange) return Create(((ItemWeaponRange)item).PSICombatInfoRange);
        else if (item is ItemBuildComponentTurret) return Create(((ItemBuildComponentTurret)item).PSICombatInfoRange);
        else if (item is ItemCreature) return Create(((ItemCreature)item).PSICreatureCombatInfo.PSICombatInfoRange);
        return null;
    }

    public override PSICombatSEinjuryInfo GetPSICombatSEinjuryInfo()
    {
        return this.PSICombatSEinjuryInfo;
    }
    public override PSICombatSkillInfo GetPSICombatSkillInfo()
    {
        return this.PSICombatSkillInfo;
    }
    public override List<PSISEPoisoningInfo> GetPSISEPoisoningInfos()
    {
        return this.PSISEPoisoningInfos;
    }
}

//------------------------------------------------------------------------------------------------------------------
public class CombatInfoDefence
{
    /// <summary>
    /// All fields start at 0. CombatController adds them across slots, so an all-zero slot leaves
    /// the totals unchanged but still displaces the default.
    /// </summary>
    public float WeaponMeleeDefence;
    public float WeaponRangeDefence;

    public float WeaponMeleeDamageReduction;
    public float WeaponRangeDamageReduction;

    public float WeaponExplosionDefence;
    public float WeaponFireDefence;
    public float WeaponPoisoningDefence;

    public float WeaponMeleeShieldDefence;
    public float WeaponRangeShieldDefence;

    public float WeaponMeleeShieldDamageReduction;
    public float WeaponRangeShieldDamageReduction;

    public float WeaponExplosionShieldDefence;
    public float WeaponFireShieldDefence;
    public float WeaponPoisoningShieldDefence;
}
