using System;
using UnityEngine;

/// <summary>
/// Radiation data for an explosion: intensity over a range, and the shock it deals to powered buildings.
/// </summary>
[Serializable]
public class PSIRadiationExplosion
{
    public Vector2 Range;
    public float Itensity;

    public Vector2 ComponentShockRange;
    public Vector2 ComponentShockDamage;
    public Vector2 ComponentShockOverPoweredValue;
}
