using UnityEngine;

/// <summary>
/// One floor, foundation, roof or chimney tile: its block, turn, offsets and which faces and
/// connectors show. Null() and IsNull mark an empty entry.
/// </summary>
public partial struct BuildConstructionInfoSingle
{
    public TerrainBlock TerrainBlock;
    public BuildComponentBase.ROATATION_TYPE RotationType;
    public Vector3 OffSet;

    public bool IsNull;
    public bool IsBuildingValid;
    public bool IsPre;
    public bool IsFloor;
    public bool IsFoundation;
    public bool IsSolid;
    public bool IsBase;
    public bool IsWallAbove;

    public FoundationConnectorInfo FoundationConnectorInfo;
    public FoundationConnectorInfo FoundationConnectorInfoT;

    public BuildRoofManager.ROOFTILETYPE RoofTileType;
    public BuildRoofManager.ROOFHEIGHTTYPE RoofHeightType;
    public Vector3 RoofOffSet;
    public Vector3 BaseOffSet;
    public RoofTileInfo RoofTileInfo;
    public RoofTileBaseVisibleInfo RoofTileBaseVisibleInfo;
    public RoofTileSideVisibleInfo RoofTileSideVisibleInfo;
    public RoofTileOverVisibleInfo RoofTileOverVisibleInfo;
    public RoofTileSideConnectorInfo RoofTileSideConnectorInfo;
}
