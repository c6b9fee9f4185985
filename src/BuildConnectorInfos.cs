/*
 * Declares plain value types with no behavior: a transparency-mode enum, and small structs holding
 * connector types, face visibility, texture indices and an owner-ID pair.
 */
using UnityEngine;

public enum BUILD_TRANSPARENT_MODE
{
	ROOFS,
	WALLS,
	HALF_WALLS,
	HALF_WALLS_T,
	INVISIBLE
}
public struct BattlementConnectorInfo
{
	public BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE ConnectorTypeR;

	public BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE ConnectorTypeL;
}
public struct BuildFenceDoorInfoSingle
{
	public TerrainBlock TerrainBlock;

	public BuildComponentBase.ROATATION_TYPE RotationType;

	public bool IsPre;

	public BuildComponentFenceDoor.F_CONNECTOR_TYPE ConnectorL;

	public BuildComponentFenceDoor.F_CONNECTOR_TYPE ConnectorR;
}
public struct FenceConnectorInfo
{
	public BuildComponentFence.F_CONNECTOR_TYPE ConnectorF;

	public BuildComponentFence.F_CONNECTOR_TYPE ConnectorR;

	public BuildComponentFence.F_CONNECTOR_TYPE ConnectorB;

	public BuildComponentFence.F_CONNECTOR_TYPE ConnectorL;
}
/// <summary>
/// Holds six per-face visibility flags and three texture indices. Being a struct, it is copied on
/// assignment, so edits to a copy do not reach the original.
/// </summary>
public struct FoundationConnectorInfo
{
	public bool IsVisibleTop;

	public bool IsVisibleBottom;

	public bool IsVisibleRight;

	public bool IsVisibleLeft;

	public bool IsVisibleFront;

	public bool IsVisibleBack;

	public int TextureFloorIndex;

	public int TextureOutlineRotationIndex;

	public int TextureOutlineIndex;
}
/// <summary>
/// Pairs an owner ID read at load with the ID it maps to.
/// </summary>
public struct LoadOwnerIDMapper
{
	public int LoadOwnerID;

	public int MappedOwnerID;
}
