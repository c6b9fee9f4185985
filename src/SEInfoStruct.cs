/*
 * Pooled record describing one status effect entry: the ItemSE, type, immunity, priority, recover
 * time and the SEs it covers. It also holds snapshot values for injury, bleeding, burning,
 * poisoning and virus effects. Every getter returns a stored field without computing anything, so
 * values are only as current as the last time they were written. Clear resets the record so the
 * pool can hand it out again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clear overrides a member inherited through TPoolMember and is where this record resets itself.
/// </summary>
public class SEInfoStruct : TPoolMember {
    public ItemSE ItemSE;
    public byte Type;
    /// <summary>
    /// Clear leaves IsImmune unchanged, so a reused record keeps it until it is written again.
    /// </summary>
    public bool IsImmune;

    public float Priority = 0f;
    public float RecoverTime = 0f;
    public bool IsMortal = false;

    /// <summary>
    /// GetName reads the first entry, and IsNull treats an empty list as no effect.
    /// </summary>
    public List<SEBase> SEs = new List<SEBase>();

    /// <summary>
    /// Like IsImmune, this is not reset by Clear.
    /// </summary>
    public float seTemporaryDamage = 0f;

    public bool seInjuryIsBleeding = false;
    public float seInjuryWoundDamage = 0f;
    public float seInjuryBleedingSpeed = 0f;
    public float seInjuryBleedingTime = 0f;
    public float seInjuryRemainingBleedingDamageMedicate = 0f;

    public bool seBleedingIsBleeding = false;
    public int seBleedingBleedingWounds = 0;
    public float seBleedingbleedingDamage = 0f;
    public float seBleedingBleedingSpeed = 0f;
    public float seBleedingBleedingTime = 0f;
    public float seBleedingTotalBleedingDamage = 0f;
    public float seBleedingRecoverTime = 0f;

    /// <summary>
    /// The burning fields are not reset by Clear either, so they carry over into a reused record.
    /// </summary>
    public float seBurningBurningDamage = 0f;
    public float seBurningShockTime = 0f;
    public float seBurningRecoverTime = 0f;

    public float sePoisoningPoisoningDegree = 0f;
    public float sePoisoningPeak = 0f;
    public float sePoisoningWithdrawalChance = 0f;
    public float sePoisoningWithdrawalValue = 0f;

    public int seVirusState = 0;
    public bool seVirusIsMedicated = false;
    public long seVirusMedicateTime = 0;
    public float seVirusMedicateFactor = 0f;
    public float seVirusDamage = 0f;
    public float seVirusChanceInfectOthers = 0f;
    public float seVirusChanceNextState = 0f;
    public float seVirusChanceDeath = 0f;
    public long seVirusTimeNextState = 0;
    public long seVirusRecoverTime = 0;

    /// <summary>
    /// Starts false on a new instance, but Clear sets it to true. A cleared record therefore
    /// reports recovering until it is written.
    /// </summary>
    public bool isRecover = false;

    public override void Clear() {
        ItemSE = null;
        Type = 0;
        // Only the list is emptied; this code does not clear the SEBase objects it held.
        SEs.Clear();
        Priority = 0f;
        RecoverTime = 0f;
        IsMortal = false;
        isRecover = true;

        seInjuryWoundDamage = 0f;
        seInjuryBleedingSpeed = 0f;
        seInjuryBleedingTime = 0f;
        seInjuryRemainingBleedingDamageMedicate = 0f;

        seInjuryIsBleeding = false;
        seBleedingIsBleeding = false;
        seBleedingBleedingWounds = 0;
        seBleedingbleedingDamage = 0f;
        seBleedingBleedingSpeed = 0f;
        seBleedingBleedingTime = 0f;
        seBleedingTotalBleedingDamage = 0f;
        seBleedingRecoverTime = 0f;

        sePoisoningPoisoningDegree = 0f;
        sePoisoningPeak = 0f;
        sePoisoningWithdrawalChance = 0f;
        sePoisoningWithdrawalValue = 0f;

        seVirusState = 0;
        seVirusIsMedicated = false;
        seVirusMedicateTime = 0;
        seVirusMedicateFactor = 0f;
        seVirusDamage = 0f;
        seVirusChanceInfectOthers = 0f;
        seVirusChanceNextState = 0f;
        seVirusChanceDeath = 0f;
        seVirusTimeNextState = 0;
        seVirusRecoverTime = 0;
    }

    public bool IsNull() {
        // Emptiness of SEs is the only test; the item, type and snapshot fields play no part.
        return this.SEs.Count == 0;
    }

    /// <summary>
    /// Returns the stored value as written. It takes no timestamp, so unlike the SEBase overrides
    /// it does not count down by itself.
    /// </summary>
    public float GetRecoverTime() {
        return this.RecoverTime;
    }

    public string GetName() {
        // Needs at least one entry; on an empty list the indexer throws, so check IsNull first.
        return this.SEs[0].GetName();
    }

    public float SETemporaryDamage() {
        return this.seTemporaryDamage;
    }

    public bool SEInjuryIsBleeding() {
        return this.seInjuryIsBleeding;
    }

    public float SEInjuryWoundDamange() {
        return this.seInjuryWoundDamage;
    }

    public float SEInjuryGetBleedingSpeed() {
        return this.seInjuryBleedingSpeed;
    }

    public float SEInjuryGetBleedingTime() {
        return this.seInjuryBleedingTime;
    }

    public float SEInjuryRemainingBleedingDamageMedicate() {
        return this.seInjuryRemainingBleedingDamageMedicate;
    }

    public bool SEBleedingIsBleeding() {
        return this.seBleedingIsBleeding;
    }

    public int SEBleedingBleedingWounds() {
        return this.seBleedingBleedingWounds;
    }

    public float SEBleedingGetBleedingDamage() {
        return this.seBleedingbleedingDamage;
    }

    public float SEBleedingGetBleedingSpeed() {
        return this.seBleedingBleedingSpeed;
    }

    public float SEBleedingGetBleedingTime() {
        return this.seBleedingBleedingTime;
    }

    public float SEBleedingGetTotalBleedingDamage() {
        return this.seBleedingTotalBleedingDamage;
    }

    public float SEBleedingGetRecoverTime() {
        return this.seBleedingRecoverTime;
    }

    public float SEBurningGetBurningDamage() {
        return this.seBurningBurningDamage;
    }

    public float SEBurningGetShockTime() {
        return this.seBurningShockTime;
    }

    public float SEBurningGetRecoverTime() {
        return this.seBurningRecoverTime;
    }

    public float SEPoisoningPoisoningDegree() {
        return this.sePoisoningPoisoningDegree;
    }

    public int SEVirusState() {
        return this.seVirusState;
    }

    public bool SEVirusIsMedicated() {
        return this.seVirusIsMedicated;
    }

    public long SEVirusMedicateTime() {
        return this.seVirusMedicateTime;
    }

    public float SEVirusMedicateFactor() {
        return this.seVirusMedicateFactor;
    }

    public float SEVirusDamage() {
        return this.seVirusDamage;
    }

    public float SEVirusChanceInfectOthers() {
        return this.seVirusChanceInfectOthers;
    }

    public float SEVirusChanceNextState() {
        return this.seVirusChanceNextState;
    }

    public float SEVirusChanceDeath() {
        return this.seVirusChanceDeath;
    }

    public long SEVirusTimeNextState() {
        return this.seVirusTimeNextState;
    }

    public long SEVirusGetRecoverTime() {
        return this.seVirusRecoverTime;
    }

    public bool IsRecover() {
        return this.isRecover;
    }
}
