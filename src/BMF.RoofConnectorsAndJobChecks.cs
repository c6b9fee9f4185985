/*
 * Works out, for one roof tile, which of its four sides join neighbouring tiles and which side and
 * base faces stay visible, then turns those per-side results from the tile's own rotation into
 * world sides. CaluclateBuildRoofInfoConnectors first refreshes the tile's IsBase and IsWallAbove
 * from the blocks below and above and resets every side. It then compares its own connectors with
 * those of each non-null neighbour and finally calls SetGlobalConnectors, which must come last.
 * RecalculateNeighbourRoofsMeshes collects roofs, chimneys and foundations from the eight
 * surrounding blocks into static lists and rebuilds their meshes. The NJ... predicates report
 * whether a pre-placed component still has the support its kind needs, and return true for any
 * other kind.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static partial class BMF {

	/// <summary>
	/// The tile is passed by ref and rewritten in place, while the four neighbours are only read. A
	/// null neighbour leaves that side at the reset defaults. Each present side records whether the
	/// neighbour is pre, copies the neighbour's IsWallAbove, and gets connector points. A solid
	/// tile always gets 3; otherwise the points come from CompareConnectors on this tile's side and
	/// the neighbour's facing side.
	/// </summary>
	public static void CaluclateBuildRoofInfoConnectors(ref BuildConstructionInfoSingle buildRoofInfoSingle, BuildConstructionInfoSingle front, BuildConstructionInfoSingle right, BuildConstructionInfoSingle back, BuildConstructionInfoSingle left) {

		// The tile's own rotation is folded into every neighbour side query below, so the side
		// asked of each neighbour depends on both tiles' rotations.
		BuildComponentBase.ROATATION_TYPE rotationType = buildRoofInfoSingle.RotationType;

		// Must run before the reset and the comparisons so this tile's IsBase and IsWallAbove
		// match the blocks below and above. The neighbour checks further down use the neighbours'
		// flags as they were last set.
		ReCalculateRoofBase(ref buildRoofInfoSingle);

		//RESET
		buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleF = true;
		buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleB = true;
		buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleR = true;
		buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleL = true;

		buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleF = true;
		buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleB = true;
		buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleR = true;
		buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleL = true;

		buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF = 0;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR = 0;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB = 0;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL = 0;

		buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreF = false;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreR = false;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreB = false;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreL = false;

		//MY CONNECTORS
		Vector3Int connectorInfoMine0 = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_0, false);
		Vector3Int connectorInfoMine90 = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_90, false);
		Vector3Int connectorInfoMine180 = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_180, false);
		Vector3Int connectorInfoMine270 = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_270, false);

		// Local sides are stored in the fixed order F=DEG_0, R=DEG_90, B=DEG_180, L=DEG_270; the
		// other side blocks and SetGlobalConnectors rely on this order.
		buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsF = connectorInfoMine0;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsR = connectorInfoMine90;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsB = connectorInfoMine180;
		buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsL = connectorInfoMine270;

		// The front block is checked against the neighbour's side at a DEG_180 offset. That offset
		// is first put into the neighbour's frame by inverting the neighbour's rotation, then
		// combined with this tile's rotation.
		if (!front.IsNull) {
			BuildConstructionInfoSingle buildRoofInfoSingleTo = front; 
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreF = buildRoofInfoSingleTo.IsPre;
			Vector3Int connectorInfo = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingleTo, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, BuildingManager.InvertRotationTpye(buildRoofInfoSingleTo.RotationType))), true);
			// Copied before the solid check, so a solid tile still records whether the neighbour
			// has a construction wall above it.
			buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsRoomF = buildRoofInfoSingleTo.IsWallAbove;
			// A solid tile skips the comparison and takes 3 points on every side that has a
			// neighbour.
			if (buildRoofInfoSingle.IsSolid) {
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF = 3;
			} else {
				// The third argument tells CompareConnectors whether the neighbour is a base or
				// solid tile.
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF = CompareConnectors(connectorInfoMine0, connectorInfo, buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid);
			}
			//for chimney
			buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleF = (!buildRoofInfoSingle.RoofTileSideConnectorInfo.IsFullConnectedF() || buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreF);
			// The base face follows the side face only next to a base or solid neighbour;
			// otherwise it stays visible from the reset.
			if (buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid) {
				buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleF = buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleF;
			}
		}

		// Same steps as the front side, using this tile's DEG_90 connectors and a DEG_270 offset
		// on the neighbour.
		if (!right.IsNull) {
			BuildConstructionInfoSingle buildRoofInfoSingleTo = right;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreR = buildRoofInfoSingleTo.IsPre;
			Vector3Int connectorInfo = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingleTo, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, BuildingManager.InvertRotationTpye(buildRoofInfoSingleTo.RotationType))), true);
			buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsRoomR = buildRoofInfoSingleTo.IsWallAbove;
			if (buildRoofInfoSingle.IsSolid) {
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR = 3;
			} else {
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR = CompareConnectors(connectorInfoMine90, connectorInfo, buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid);
			}
			//for chimney
			buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleR = (!buildRoofInfoSingle.RoofTileSideConnectorInfo.IsFullConnectedR() || buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreR);
			if (buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid) {
				buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleR = buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleR;
			}
		}

		// Same steps for the back side, using DEG_180 connectors and a DEG_0 offset on the
		// neighbour.
		if (!back.IsNull) {
			BuildConstructionInfoSingle buildRoofInfoSingleTo = back;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreB = buildRoofInfoSingleTo.IsPre;
			Vector3Int connectorInfo = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingleTo, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, BuildingManager.InvertRotationTpye(buildRoofInfoSingleTo.RotationType))), true);
			buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsRoomB = buildRoofInfoSingleTo.IsWallAbove;
			if (buildRoofInfoSingle.IsSolid) {
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB = 3;
			} else {
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB = CompareConnectors(connectorInfoMine180, connectorInfo, buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid);
			}
			//for chimney
			buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleB = (!buildRoofInfoSingle.RoofTileSideConnectorInfo.IsFullConnectedB() || buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreB);
			if (buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid) {
				buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleB = buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleB;
			}
		}

		// Same steps for the left side, using DEG_270 connectors and a DEG_90 offset on the
		// neighbour.
		if (!left.IsNull) {
			BuildConstructionInfoSingle buildRoofInfoSingleTo = left;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreL = buildRoofInfoSingleTo.IsPre;
			Vector3Int connectorInfo = GetBuildRoofInfoSingleSideConnectorInfoH(buildRoofInfoSingleTo, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, BuildingManager.InvertRotationTpye(buildRoofInfoSingleTo.RotationType))), true);
			buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsRoomL = buildRoofInfoSingleTo.IsWallAbove;
			if (buildRoofInfoSingle.IsSolid) {
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL = 3;
			} else {
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL = CompareConnectors(connectorInfoMine270, connectorInfo, buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid);
			}
			//for chimney
			buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleL = (!buildRoofInfoSingle.RoofTileSideConnectorInfo.IsFullConnectedL() || buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreL);
			if (buildRoofInfoSingleTo.IsBase || buildRoofInfoSingleTo.IsSolid) {
				buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleL = buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleL;
			}
		}

		//THIS IS NOW WHAT IT REALLY LOOKS LIKE ON THE ROOF
		SetGlobalConnectors(ref buildRoofInfoSingle);
	}

	/// <summary>
	/// Copies the local neighbour points, pre flags and own connectors into their Global
	/// counterparts, shifted by the tile's rotation. For example, at DEG_90 the local front value
	/// ends up as global right and local left becomes global front. A rotation other than the four
	/// handled values leaves the Global fields as they were.
	/// </summary>
	private static void SetGlobalConnectors(ref BuildConstructionInfoSingle buildRoofInfoSingle) {
		// At DEG_0 the local and global sides are the same.
		if (buildRoofInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0) {
			//copy as it is
			//neighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL;
			//preneighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreF = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreR = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreB = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreL = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreL;
			//me
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsL;
		} else if (buildRoofInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90) {
			//neighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB;
			//preneighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreF = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreR = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreB = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreL = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreB;
			//me
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsB;
		} else if (buildRoofInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180) {
			//neighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR;
			//preneighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreF = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreR = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreB = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreL = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreR;
			//me
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsF;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsR;
		} else if (buildRoofInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270) {
			//neighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.GlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF;
			//preneighbours
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreF = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreR = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreB = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreL = buildRoofInfoSingle.RoofTileSideConnectorInfo.IsConnectorPreF;
			//me
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsF = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsR;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsR = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsB;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsB = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsL;
			buildRoofInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsL = buildRoofInfoSingle.RoofTileSideConnectorInfo.MyConnectorPointsF;
		}
	}

	/// <summary>
	/// Matches exact runtime types only, so a subclass of a listed type does not count. A null
	/// component, or no types passed, gives false.
	/// </summary>
	public static bool IsBuildComponentOfType(BuildComponentBase buildComponentBase, params Type[] checks) {
		if (buildComponentBase == null) {
			return false;
		}
		Type type = buildComponentBase.GetType();
		for (int i = 0; i < checks.Length; i++) {
			if (type == checks[i]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// IsBase is true when the block directly below holds a wall or door frame, or the block two
	/// below holds a window frame. A pre tile also accepts the pre versions of these. IsWallAbove
	/// reflects a construction wall in the block above, which may also be a pre construction wall
	/// for a pre tile.
	/// </summary>
	private static void ReCalculateRoofBase(ref BuildConstructionInfoSingle buildRoofInfoSingle) {
		// The block below and the block two below are both looked up; window frames are only
		// checked two down.
		BuildComponentBase buildComponentBaseBottom = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBottomBlock(buildRoofInfoSingle.TerrainBlock));
		BuildComponentBase buildComponentBaseBottomBottom = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBottomBlock(TF.TerrainBlockBottomBlock(buildRoofInfoSingle.TerrainBlock)));
		
		BuildComponentConstructionWall buildComponentConstructionWallTop = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentConstructionWall>(TF.TerrainBlockTopBlock(buildRoofInfoSingle.TerrainBlock));
		BuildComponentPreConstructionWall buildComponentPreConstructionWallTop = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreConstructionWall>(TF.TerrainBlockTopBlock(buildRoofInfoSingle.TerrainBlock));

		// A built tile counts only built supports; a pre tile counts built and pre supports alike.
		if (!buildRoofInfoSingle.IsPre) {
			buildRoofInfoSingle.IsBase = IsBuildComponentOfType(buildComponentBaseBottom, typeof(BuildComponentWall), typeof(BuildComponentDoorFrame)) || IsBuildComponentOfType(buildComponentBaseBottomBottom, typeof(BuildComponentWindowFrame));
			buildRoofInfoSingle.IsWallAbove = (buildComponentConstructionWallTop != null);
		} else {
			buildRoofInfoSingle.IsBase = IsBuildComponentOfType(buildComponentBaseBottom, typeof(BuildComponentWall), typeof(BuildComponentDoorFrame), typeof(BuildComponentPreWall), typeof(BuildComponentPreDoorFrame)) || IsBuildComponentOfType(buildComponentBaseBottomBottom, typeof(BuildComponentWindowFrame), typeof(BuildComponentPreWindowFrame));
			buildRoofInfoSingle.IsWallAbove = (buildComponentConstructionWallTop != null) || (buildComponentPreConstructionWallTop != null);
		}
	}

	/// <summary>
	/// Only the eight blocks around terrainBlock are collected, not terrainBlock itself. The lists
	/// are refilled on each call, so their contents hold only until the next call.
	/// </summary>
	public static void RecalculateNeighbourRoofsMeshes(TerrainBlock terrainBlock) {
		BuildComponentRoofsToUpdate.Clear();
		BuildComponentPreRoofsToUpdate.Clear();
		BuildComponentChimneysToUpdate.Clear();
		BuildComponentPreChimneysToUpdate.Clear();
		BuildComponentFoundationsToUpdate.Clear();
		BuildComponentPreFoundationsToUpdate.Clear();

		// Each list is filled with the components of its exact element type found in the
		// surrounding blocks.
		FillNeighbourHoodList(BuildComponentRoofsToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentPreRoofsToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentChimneysToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentPreChimneysToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentFoundationsToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentPreFoundationsToUpdate, terrainBlock);

		// The mesh is recalculated before its chunk is queued for recreation, so the queued chunk
		// picks up the new mesh.
		foreach (BuildComponentRoof buildComponentRoof in BuildComponentRoofsToUpdate) {
			buildComponentRoof.RecaluclateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(buildComponentRoof);
		}
		foreach (BuildComponentPreRoof buildComponentPreRoof in BuildComponentPreRoofsToUpdate) {
			buildComponentPreRoof.RecaluclateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(buildComponentPreRoof);
		}
		// Chimneys are only recalculated; no chunk is queued for them here, unlike roofs and
		// foundations.
		foreach (BuildComponentChimney buildComponentChimney in BuildComponentChimneysToUpdate) {
			buildComponentChimney.RecalculateMesh();
		}
		foreach (BuildComponentPreChimney buildComponentPreChimney in BuildComponentPreChimneysToUpdate) {
			buildComponentPreChimney.RecalculateMesh();
		}
		// Built foundations go through the static BuildComponentFoundation.RecalculateMesh, while
		// pre foundations call the instance method.
		foreach (BuildComponentFoundation buildComponentFoundation in BuildComponentFoundationsToUpdate) {
			BuildComponentFoundation.RecalculateMesh(buildComponentFoundation);
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(buildComponentFoundation);
		}
		foreach (BuildComponentPreFoundation buildComponentPreFoundation in BuildComponentPreFoundationsToUpdate) {
			buildComponentPreFoundation.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(buildComponentPreFoundation);
		}
	}
	/// <summary>
	/// Clears the list, then adds any component of type T found in the eight horizontal neighbours.
	/// The order is front, right, back and left first, then right-front, right-back, left-back and
	/// left-front. Empty blocks are skipped, so the list holds between zero and eight entries.
	/// </summary>
	private static void FillNeighbourHoodList<T>(List<T> list, TerrainBlock terrainBlock) where T : BuildComponentBase {
		list.Clear();
		T buildComponent0 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockFrontBlock(terrainBlock));
		T buildComponent90 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockRightBlock(terrainBlock));
		T buildComponent180 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockBackBlock(terrainBlock));
		T buildComponent270 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockLeftBlock(terrainBlock));
		T buildComponent45 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockRightFrontBlock(terrainBlock));
		T buildComponent135 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockRightBackBlock(terrainBlock));
		T buildComponent225 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockLeftBackBlock(terrainBlock));
		T buildComponent315 = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(TF.TerrainBlockLeftFrontBlock(terrainBlock));
		if (buildComponent0 != null) {
			list.Add(buildComponent0);
		}
		if (buildComponent90 != null) {
			list.Add(buildComponent90);
		}
		if (buildComponent180 != null) {
			list.Add(buildComponent180);
		}
		if (buildComponent270 != null) {
			list.Add(buildComponent270);
		}
		if (buildComponent45 != null) {
			list.Add(buildComponent45);
		}
		if (buildComponent135 != null) {
			list.Add(buildComponent135);
		}
		if (buildComponent225 != null) {
			list.Add(buildComponent225);
		}
		if (buildComponent315 != null) {
			list.Add(buildComponent315);
		}
	}

	/// <summary>
	/// Passes every type except pre doors and pre fence doors. A pre door needs a door frame in the
	/// block above, and a pre fence door needs a fence in its TerrainBlockFront block.
	/// </summary>
	public static bool NJIsBuildComponentPreValidAsDoor(BuildComponentPre buildComponentPre) {
		//IsDoor ONLY IF door frame is set
		if (buildComponentPre.GetType() == typeof(BuildComponentPreDoor)) {
			// Exact type check, so subclasses of BuildComponentPreDoor are not tested here.
			BuildComponentDoorFrame buildComponentDoorFrame = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentDoorFrame>(TF.TerrainBlockTopBlock(buildComponentPre.TerrainBlock));
			if (buildComponentDoorFrame == null) {
				return false;
			}
		}
		//IsFenceDoor ONLY IF fence is set
		if (buildComponentPre.GetType() == typeof(BuildComponentPreFenceDoor)) {
			// A fence door is checked at its own TerrainBlockFront, not at its TerrainBlock.
			BuildComponentFence buildComponentFence = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFence>(((BuildComponentPreFenceDoor) buildComponentPre).TerrainBlockFront);
			if (buildComponentFence == null) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// A pre battlement is valid only while a foundation is found at its TerrainBlockLinked block;
	/// every other type passes.
	/// </summary>
	public static bool NJIsBuildComponentPreValidAsBattlement(BuildComponentPre buildComponentPre) {
		//IsBattlement ONLY IF foundation is set
		if (buildComponentPre.GetType() == typeof(BuildComponentPreBattlement)) {
			BuildComponentFoundation buildComponentFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentFoundation>(((BuildComponentPreBattlement) buildComponentPre).TerrainBlockLinked);
			if (buildComponentFoundation == null) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Unlike the exact type checks elsewhere, the as casts here also accept subclasses. They rely
	/// on Unity's implicit bool conversion for a non-null result. A pre window or wall slot
	/// component needs a window frame in its own block.
	/// </summary>
	public static bool NJIsBuildComponentPreValidAsWindow(BuildComponentPre buildComponentPre) {
		//IsWindow ONLY IF window frame is set
		if (buildComponentPre as BuildComponentPreWindow || buildComponentPre as BuildComponentPreWallSlotComponent) {
			BuildComponentWindowFrame buildComponentWindowFrame = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(buildComponentPre.TerrainBlock);
			if (buildComponentWindowFrame == null) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Types other than a pre construction floor pass. A pre construction floor's result is left to
	/// BuildConstructionManager's floor stability check for its block.
	/// </summary>
	public static bool NJIsBuildComponentValidAsConstructionFloor(BuildComponentPre buildComponentPre) {
		if (!(buildComponentPre as BuildComponentPreConstructionFloor)) {
			return true;
		}
		TerrainBlock terrainBlock = buildComponentPre.TerrainBlock;
		return MainManager.BuildingManager.BuildConstructionManager.CheckIfConstructionFloorWouldBeStable(terrainBlock);
	}
	/// <summary>
	/// Same pattern as the floor check, using the wall stability check for pre construction walls.
	/// </summary>
	public static bool NJIsBuildComponentValidAsConstructionWall(BuildComponentPre buildComponentPre) {
		if (!(buildComponentPre as BuildComponentPreConstructionWall)) {
			return true;
		}
		TerrainBlock terrainBlock = buildComponentPre.TerrainBlock;
		return MainManager.BuildingManager.BuildConstructionManager.CheckIfConstructionWallWouldBeStable(terrainBlock);
	}
	/// <summary>
	/// Only exact pre power cables are checked, and the requirement depends on the cable's
	/// direction.
	/// </summary>
	public static bool NJIsBuildComponentPreValidAsPowerCable(BuildComponentPre buildComponentPre) {
		if (buildComponentPre.GetType() != typeof(BuildComponentPrePowerCable)) {
			return true;
		}
		BuildComponentPrePowerCable buildComponentPrePowerCable = (BuildComponentPrePowerCable) buildComponentPre;
		// A TOP cable needs its block to be active or to hold a foundation.
		if (buildComponentPrePowerCable.BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.TOP) {
			BuildComponentFoundation buildComponentFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentFoundation>(buildComponentPre.TerrainBlock);
			return (buildComponentPrePowerCable.TerrainBlock.IsActive || buildComponentFoundation != null);
		} else if (buildComponentPrePowerCable.BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.SPECIAL0) {
			BuildComponentWall buildComponentWall = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(buildComponentPre.TerrainBlock);
			return (buildComponentWall != null);
		} else {
			// Every other direction needs only an active block.
			return buildComponentPrePowerCable.TerrainBlock.IsActive;
		}
	}
	//LP checker
	public static bool NJIsBuildComponentPreValidAsLP(BuildComponentPre buildComponentPre) {
		// Every type other than the exact pre lightning protector passes.
		if (buildComponentPre.GetType() != typeof(BuildComponentPreLightningProtector)) {
			return true;
		}
		BuildComponentPreLightningProtector buildComponentPreLightningProtector = (BuildComponentPreLightningProtector) buildComponentPre;
		// The kind comes from the item's settings: a ROOF protector needs a built roof in the
		// block directly below. Every other kind falls back to the general
		// NJIsBuildComponentPreStable check.
		if (((ItemBuildComponentLightningProtector) buildComponentPreLightningProtector.ItemBuildComponent).PSIBuildComponentLightingProtector.Type == BuildComponentLightningProtector.TYPE.ROOF) {
			BuildComponentRoof buildComponentRoof = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentRoof>(TF.TerrainBlockBottomBlock(buildComponentPre.TerrainBlock));
			return (buildComponentRoof != null);
		} else {
			return NJIsBuildComponentPreStable(buildComponentPre);
		}
	}

	/// <summary>
	/// True only for the FENCE, FURNITURE, POWER_CONNECTOR, PATH_ONLY and ANIMAL_CAGE connector
	/// types; every other type gives false.
	/// </summary>
	public static bool IsConnectorOfRight(BuildComponentBase.CONNECTOR_TYPE connectorType) {
		if (connectorType == BuildComponentBase.CONNECTOR_TYPE.FENCE || connectorType == BuildComponentBase.CONNECTOR_TYPE.FURNITURE || connectorType == BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR || connectorType == BuildComponentBase.CONNECTOR_TYPE.PATH_ONLY || connectorType == BuildComponentBase.CONNECTOR_TYPE.ANIMAL_CAGE) {
			return true;
		}
		return false;
	}
}
