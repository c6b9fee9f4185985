using UnityEngine;

/// <summary>
/// Vector fields of PSITerrainTreeObjectObjectGrowStage (the other part of this partial class, in its constructor, sets their defaults).
/// </summary>
public partial class PSITerrainTreeObjectObjectGrowStage
{
    public Vector3 AimPosition;
    public Vector3 LightningStrikePosition;
}
