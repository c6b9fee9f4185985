using UnityEngine;

/// <summary>
/// One fence piece: its block, turn, offset and the connector on each side.
/// </summary>
public struct BuildFenceInfoSingle
{
    public TerrainBlock TerrainBlock;
    public BuildComponentBase.ROATATION_TYPE RotationType;
    public Vector3 OffSet;

    public bool IsBuildingValid;
    public bool IsPre;

    public FenceConnectorInfo FenceConnectorInfo;
}
