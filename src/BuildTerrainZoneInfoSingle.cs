using UnityEngine;

/// <summary>
/// One block of a zone being drawn: its block, offset, tint and whether it may join the zone.
/// </summary>
public struct BuildTerrainZoneInfoSingle
{
    public TerrainBlock TerrainBlock;
    public Vector3 OffSet;
    public Color Color;

    public bool IsValid;
}
