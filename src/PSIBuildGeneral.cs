using UnityEngine;

/// <summary>
/// Vector fields of PSIBuildGeneral (the other part of this partial class, in its constructor, sets their defaults).
/// </summary>
public partial class PSIBuildGeneral
{
    public Vector3 OffSet;
    public Vector3 PositionInfoIcon;
    public Vector3 PositionJobSelect;
    public Vector3 PositionSelectIcon;
    public Vector3 PositionAimingIcon;
}
