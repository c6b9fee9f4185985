using UnityEngine;

/// <summary>
/// Vector fields of PSITerrainTreeBurnInfo (the other part of this partial class, in its constructor, sets their defaults).
/// </summary>
public partial class PSITerrainTreeBurnInfo
{
    public Vector2 ToBurnedOffset;
    public Vector2 ToBurnedTime;
    public Vector2 ToDissolveTime;
}
