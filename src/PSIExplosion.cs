/*
 * Describes an explosion: an effect ID, several damage and immobilise values paired with ranges,
 * fire settings and a list of secondary effects. The constructor sets the defaults, and two
 * helpers read the ranges and the fire damage.
 */
using System;
using System.Collections.Generic;
using static EffectExplosion;
using UnityEngine;

[Serializable]
public partial class PSIExplosion
{
    /// <summary>
    /// Any field the constructor does not set keeps the C# default of 0 or a zero vector.
    /// </summary>
    public PSIExplosion()
    {
        IsDestroyTreeOnHit = true;
        // All five direct-creature values start at -1 rather than 0.
        ImmobilizedTimeDirectCreature = -1;
        ExplosionDamageDirectCreature = -1;
        FireDamageDirectCreature = -1;
        IngniteDamageDirectCreature = -1;
        AcidDamageDirectCreature = -1;
        FirePower = new Vector2(2.5f, 3f);
        FireIgniteTime = 20;
        // The list is created here, so a newly constructed explosion has an empty list and never a
        // null one.
        PSIExplosionSEs = new List<PSIExplosionSE>();
    }

    public bool IsDestroyTreeOnHit;
    public int ExplosionEffectID;
    public Vector2 ImmobilizedTime;
    public Vector2 ExplosionDamage;
    public Vector2 FireDamage;
    public Vector2 IngniteDamage;
    public Vector2 AcidDamage;
    public Vector2 FirePower;
    public float ImmobilizedTimeDirectCreature;
    public float ImmobolizedRange;
    public float ExplosionDamageDirectCreature;
    public float ExplosionRange;
    public float FireDamageDirectCreature;
    public float FireRange;
    public float IngniteDamageDirectCreature;
    public float IngniteRange;
    public float AcidDamageDirectCreature;
    public float AcidRange;

    public float FireSpawnRange;

    public float FireBurnTime;

    public float FireIgniteTime;
    public List<PSIExplosionSE> PSIExplosionSEs;

    /// <summary>
    /// Takes the largest of four ranges; IngniteRange and FireSpawnRange are not part of it. For
    /// example, immobilise range 2, explosion range 5, fire range 3 and acid range 0 give 5.
    /// </summary>
    public float GetHighestRange()
    {
        return Mathf.Max(ImmobolizedRange, ExplosionRange, FireRange, AcidRange);
    }

    /// <summary>
    /// Both components must be nonzero: FireDamage (0, 10) returns false, while (2, 10) returns
    /// true.
    /// </summary>
    public bool IsDealingFireDamage()
    {
        return (FireDamage.x != 0 && FireDamage.y != 0);
    }
}
