using UnityEngine;

/// <summary>
/// One battlement piece: its block, turn, offset, owner and the connector on each end.
/// </summary>
public struct BuildBattlementInfoSingle
{
    public TerrainBlock TerrainBlock;
    public BuildComponentBase.ROATATION_TYPE RotationType;
    public Vector3 OffSet;
    public int OwnerID;

    public bool IsBuildingValid;
    public bool IsPre;

    public BattlementConnectorInfo BattlementConnectorInfo;
}
