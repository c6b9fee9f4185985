using UnityEngine;

/// <summary>
/// Vector fields of PSITerrainTreeFireInfo (the other part of this partial class, in its constructor, sets their defaults).
/// </summary>
public partial class PSITerrainTreeFireInfo
{
    public Vector2 BurnTime;
}
