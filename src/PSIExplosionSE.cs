/*
 * Secondary explosion effect selected by ID, with range, value and component shock settings; the
 * objects in PSIExplosion.PSIExplosionSEs are of this type.
 */
using System;
using UnityEngine;

[Serializable]
public class PSIExplosionSE
{
    public PSIExplosionSE()
    {
        // Only ValueDirectCreature gets a default, -1; every other field starts at 0.
        ValueDirectCreature = -1;
    }
    public int SEID;

    public float Range;

    public Vector2 Value;

    public Vector2 ComponentShockRange;
    public Vector2 ComponentShockDamage;
    public Vector2 ComponentShockOverPoweredValue;

    public float ValueDirectCreature;
}
