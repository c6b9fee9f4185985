using UnityEngine;

/// <summary>
/// Vector fields of PSIBuildStatus (the constructor in the other part of this partial class sets LightningStrikePosition).
/// </summary>
public partial class PSIBuildStatus
{
    public Vector3 AimPosition;
    public Vector3 LightningStrikePosition;
}
