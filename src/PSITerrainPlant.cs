using UnityEngine;

/// <summary>
/// Vector fields of PSITerrainPlant (the other part of this partial class, in its constructor, sets their defaults).
/// </summary>
public partial class PSITerrainPlant
{
    public Vector3 MeshMultiplier;
}
