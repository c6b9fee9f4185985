using UnityEngine;

/// <summary>
/// One wall, door frame or window frame tile: its block, turn, offset and side planes. Null() and
/// IsNull mark an empty entry.
/// </summary>
public partial struct BuildWallInfoSingle
{
    public TerrainBlock TerrainBlock;
    public BuildComponentBase.ROATATION_TYPE RotationType;
    public Vector3 OffSet;

    public bool IsNull;
    public bool IsBuildingValid;

    public WallConnectorInfo WallConnectorInfo;
}
