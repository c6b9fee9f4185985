using System;

/// <summary>
/// Radiation data for an explosion, holding intensity only.
/// </summary>
[Serializable]
public class PSIRadiationExplosion
{
    public float Itensity;
}
