using UnityEngine;

/// <summary>
/// One power cable piece: its block, direction, kind, owner, offset and connectors. IsNullObject
/// marks an empty block kept only to draw the line.
/// </summary>
public struct BuildPowerCableInfoSingle
{
    public TerrainBlock TerrainBlock;
    public BuildingManager.DIRECTION_TYPE DirectionType;
    public BuildComponentPowerCable.TYPE Type;
    public Vector3 OffSet;
    public int OwnerID;

    public bool IsBuildingValid;
    public bool IsWallSlotConnector;
    public bool IsNullObject;

    public PowerCableConnectorInfo PowerCableConnectorInfo;
}
