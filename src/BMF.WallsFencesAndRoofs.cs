/*
 * Build-mode helpers on the partial BMF class that work out how walls, fences, fence doors and
 * roof-like pieces join their neighbours, and that rebuild the meshes affected by a change. The
 * SetUp methods copy a component's terrain block, rotation and pre state into an info record. The
 * Recaluclate methods then read that block, look up neighbouring components in
 * MainManager.TerrainBlockInfoDataBase, and write connector states back into the record passed by
 * ref, so a SetUp call must come first. The Recalculate...Meshes methods gather neighbouring
 * components into shared static update lists and rebuild each mesh. Static collections such as
 * objects, objects2, terrainBlocksHashSet and the update lists are reused across calls.
 */
using UnityEngine;

public static partial class BMF
{
	/// <summary>
	/// Matches the exact runtime type with GetType, so a subclass of any of the six listed types
	/// falls through to a new default BuildWallInfoSingle. b must not be null, since b.GetType() is
	/// called before any branch.
	/// </summary>
	private static BuildWallInfoSingle TryGetBuildWallInfoSingle(BuildComponentBase b)
	{
		if (b.GetType() == typeof(BuildComponentWall))
		{
			return ((BuildComponentWall)b).BuildWallInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentDoorFrame))
		{
			return ((BuildComponentDoorFrame)b).BuildWallInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentWindowFrame))
		{
			return ((BuildComponentWindowFrame)b).BuildWallInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentPreWall))
		{
			return ((BuildComponentPreWall)b).BuildWallInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentPreDoorFrame))
		{
			return ((BuildComponentPreDoorFrame)b).BuildWallInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentPreWindowFrame))
		{
			return ((BuildComponentPreWindowFrame)b).BuildWallInfoSingle;
		}

		return new BuildWallInfoSingle();
	}

	/// <summary>
	/// Treats the eight values as a ring and shifts it by two slots per 90 degrees, so each ref
	/// ends up holding the value that sits that many slots further on.
	/// </summary>
	public static void RotateByRotationType<T>(BuildComponentBase.ROATATION_TYPE RotationType, ref T o0, ref T o1, ref T o2, ref T o3, ref T o4, ref T o5, ref T o6, ref T o7)
	{
		// Both shared static lists are cleared first, so nothing from an earlier call leaks in. A
		// call must finish before any other use of these lists starts.
		objects.Clear();
		objects2.Clear();
		objects.Add(o0);
		objects.Add(o1);
		objects.Add(o2);
		objects.Add(o3);
		objects.Add(o4);
		objects.Add(o5);
		objects.Add(o6);
		objects.Add(o7);
		int i = 0;
		if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
		{
			i = 2;
		}
		if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
		{
			i = 4;
		}
		if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
		{
			i = 6;
		}
		// Reads the ring from slot i and wraps after slot 7. With DEG_90, i is 2, so o0 receives
		// the old o2, o1 the old o3, and o6 and o7 the old o0 and o1. Any other rotation type
		// leaves i at 0 and all values unchanged.
		for (int j = 0; j < 8; j++)
		{
			objects2.Add(objects[i]);
			i++;
			if (i == 8)
			{
				i = 0;
			}
		}
		o0 = (T)objects2[0];
		o1 = (T)objects2[1];
		o2 = (T)objects2[2];
		o3 = (T)objects2[3];
		o4 = (T)objects2[4];
		o5 = (T)objects2[5];
		o6 = (T)objects2[6];
		o7 = (T)objects2[7];
	}
	/// <summary>
	/// Collects components near terrainBlock into the shared update lists, then rebuilds each mesh
	/// and queues its mesh chunk for recreation. Door frames are gathered around the block above
	/// terrainBlock (TF.TerrainBlockTopBlock) rather than around terrainBlock itself.
	/// </summary>
	public static void RecalculateWallNeighbourHoodMeshes(TerrainBlock terrainBlock)
	{
		FillNeighbourHoodList(buildComponentWallsToUpdate, terrainBlock);
		FillNeighbourHoodList(buildComponentDoorFramesToUpdate, TF.TerrainBlockTopBlock(terrainBlock));
		FillNeighbourHoodList(buildComponentWindowFramesToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentFencesToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentPreFencesToUpdate, terrainBlock);

		foreach (var lol in buildComponentWallsToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in buildComponentDoorFramesToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in buildComponentWindowFramesToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in BuildComponentFencesToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in BuildComponentPreFencesToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
	}
	/// <summary>
	/// Same steps as RecalculateWallNeighbourHoodMeshes, but walls, door frames and window frames
	/// use separate pre lists. The two fence lists are shared with that method and with
	/// RecalculateNeighbourFenceMeshes.
	/// </summary>
	public static void RecalculateWallNeighbourHoodMeshesPre(TerrainBlock terrainBlock)
	{
		FillNeighbourHoodList(buildComponentWallsPreToUpdate, terrainBlock);
		FillNeighbourHoodList(buildComponentDoorFramesPreToUpdate, TF.TerrainBlockTopBlock(terrainBlock));
		FillNeighbourHoodList(buildComponentWindowFramesPreToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentFencesToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentPreFencesToUpdate, terrainBlock);

		foreach (var lol in buildComponentWallsPreToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in buildComponentDoorFramesPreToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in buildComponentWindowFramesPreToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in BuildComponentFencesToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
		foreach (var lol in BuildComponentPreFencesToUpdate)
		{
			lol.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(lol);
		}
	}

	/// <summary>
	/// Only the nullness of each argument is tested, never its type or content. When bCWZP is
	/// non-null, neither index is written and both keep the caller's values. Otherwise index0 is
	/// chosen from the XP-side arguments, and index1 from the XM-side ones by the same rules.
	/// </summary>
	public static void CheckWallSidePlane(object bCWZP, object bCWXP, object bCWXM, object bCWZPXP, object bCWZPXM,
											object bCDFZP, object bCDFXP, object bCDFXM, object bCDFZPXP, object bCDFZPXM,
											ref int index0, ref int index1)
	{
		if (bCWZP != null)
		{
		}
		else
		{
			// With bCWXP set and both bCWZPXP and bCDFZPXP null, index0 is 0, or 4 when bCDFZP is
			// set. A set bCWZPXP gives 1 or 3 instead, and bCDFZPXP alone gives 5 or 4.
			if (bCWXP != null)
			{
				if (bCWZPXP == null && bCDFZPXP == null)
				{
					index0 = bCDFZP == null ? 0 : 4;
				}
				else if (bCWZPXP != null)
				{
					index0 = bCDFZP == null ? 1 : 3;
				}
				else if (bCDFZPXP != null)
				{
					index0 = bCDFZP == null ? 5 : 4;
				}
			}
			else if (bCDFXP != null)
			{
				// Reached when bCWXP is null but bCDFXP is set. index0 is 2 unless bCWZPXP is set,
				// which gives 1; bCDFZP plays no part here.
				if (bCWZPXP == null)
				{
					index0 = 2;
				}
				else
				{
					index0 = 1;
				}
			}
			else
			{
				// Neither bCWXP nor bCDFXP is set, so index0 is 1, or 3 when bCDFZP is set.
				index0 = bCDFZP == null ? 1 : 3;
			}
			// Mirror of the index0 rules, with the XM-side arguments in place of the XP-side ones.
			if (bCWXM != null)
			{
				if (bCWZPXM == null && bCDFZPXM == null)
				{
					index1 = bCDFZP == null ? 0 : 4;
				}
				else if (bCWZPXM != null)
				{
					index1 = bCDFZP == null ? 1 : 3;
				}
				else if (bCDFZPXM != null)
				{
					index1 = bCDFZP == null ? 5 : 4;
				}
			}
			else if (bCDFXM != null)
			{
				if (bCWZPXM == null)
				{
					index1 = 2;
				}
				else
				{
					index1 = 1;
				}
			}
			else
			{
				index1 = bCDFZP == null ? 1 : 3;
			}
		}
	}

	/// <summary>
	/// Starts with front and back CLOSED and right and left NULL. All four are reset if
	/// RecaluclateBuildFenceInfoSingle runs afterwards, which reads the TerrainBlock and IsPre
	/// copied here.
	/// </summary>
	public static void SetUpBuildModeInfoFenceSingle(ref BuildFenceInfoSingle buildFenceInfoSingle, BuildComponentBase buildComponent)
	{
		buildFenceInfoSingle.TerrainBlock = buildComponent.TerrainBlock;
		buildFenceInfoSingle.RotationType = buildComponent.RotationType;
		buildFenceInfoSingle.OffSet = buildComponent.ItemBuildComponent.PSIBuildGeneral.OffSet;
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorF = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorR = BuildComponentFence.F_CONNECTOR_TYPE.NULL;
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorB = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorL = BuildComponentFence.F_CONNECTOR_TYPE.NULL;
		// IsPre becomes true when the component converts as a BuildComponentPre.
		buildFenceInfoSingle.IsPre = buildComponent as BuildComponentPre;
	}
	/// <summary>
	/// Resets all four connectors to NULL, then sets each one from the component stored on the
	/// neighbouring block in that direction. A side whose neighbour matches none of the kinds
	/// tested in CheckConnector stays NULL.
	/// </summary>
	public static void RecaluclateBuildFenceInfoSingle(ref BuildFenceInfoSingle buildFenceInfoSingle, ItemBuildComponent item)
	{
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorF = BuildComponentFence.F_CONNECTOR_TYPE.NULL;
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorR = BuildComponentFence.F_CONNECTOR_TYPE.NULL;
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorB = BuildComponentFence.F_CONNECTOR_TYPE.NULL;
		buildFenceInfoSingle.FenceConnectorInfo.ConnectorL = BuildComponentFence.F_CONNECTOR_TYPE.NULL;

		BuildComponentBase bF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockFrontBlock(buildFenceInfoSingle.TerrainBlock));
		BuildComponentBase bR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightBlock(buildFenceInfoSingle.TerrainBlock));
		BuildComponentBase bB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBackBlock(buildFenceInfoSingle.TerrainBlock));
		BuildComponentBase bL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftBlock(buildFenceInfoSingle.TerrainBlock));

		CheckConnector(ref buildFenceInfoSingle.FenceConnectorInfo.ConnectorF, item, bF, buildFenceInfoSingle.IsPre);
		CheckConnector(ref buildFenceInfoSingle.FenceConnectorInfo.ConnectorR, item, bR, buildFenceInfoSingle.IsPre);
		CheckConnector(ref buildFenceInfoSingle.FenceConnectorInfo.ConnectorB, item, bB, buildFenceInfoSingle.IsPre);
		CheckConnector(ref buildFenceInfoSingle.FenceConnectorInfo.ConnectorL, item, bL, buildFenceInfoSingle.IsPre);
	}

	/// <summary>
	/// Leaves connectorType unchanged when t matches none of the four branches, so the NULL set by
	/// the caller survives. Next to a built fence, the side is CLOSED only when the placed piece is
	/// not pre and both share the same FenceMaterial. Next to a pre fence, it is CLOSED only when
	/// the piece is pre and the materials match. Walls and window frames, built or pre, always give
	/// CLOSED. For example, a non-pre piece next to a built fence of another material gets OPEN.
	/// </summary>
	private static void CheckConnector(ref BuildComponentFence.F_CONNECTOR_TYPE connectorType, ItemBuildComponent item, BuildComponentBase t, bool isPre)
	{
		if (IsBuildComponentOfType(t, typeof(BuildComponentFence)))
		{
			bool bA = item.PSIBuildGeneral.FenceMaterial == t.ItemBuildComponent.PSIBuildGeneral.FenceMaterial;
			connectorType = isPre || !bA ? BuildComponentFence.F_CONNECTOR_TYPE.OPEN : BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
		}
		else if (IsBuildComponentOfType(t, typeof(BuildComponentWall), typeof(BuildComponentWindowFrame)))
		{
			connectorType = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
		}
		else if (IsBuildComponentOfType(t, typeof(BuildComponentPreFence)))
		{
			bool bA = item.PSIBuildGeneral.FenceMaterial == t.ItemBuildComponent.PSIBuildGeneral.FenceMaterial;
			connectorType = isPre && bA ? BuildComponentFence.F_CONNECTOR_TYPE.CLOSED : BuildComponentFence.F_CONNECTOR_TYPE.OPEN;
		}
		else if (IsBuildComponentOfType(t, typeof(BuildComponentPreWall), typeof(BuildComponentPreWindowFrame)))
		{
			connectorType = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
		}
	}

	/// <summary>
	/// Starts the four fence and fence-door lists empty, refills them around terrainBlock and
	/// rebuilds every mesh. Fences and pre fences also queue their mesh chunk for recreation, while
	/// fence doors only recalculate their own mesh.
	/// </summary>
	public static void RecalculateNeighbourFenceMeshes(TerrainBlock terrainBlock)
	{
		BuildComponentFencesToUpdate.Clear();
		BuildComponentPreFencesToUpdate.Clear();
		BuildComponentFenceDoorsToUpdate.Clear();
		BuildComponentPreFenceDoorsToUpdate.Clear();

		FillNeighbourHoodList(BuildComponentFencesToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentPreFencesToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentFenceDoorsToUpdate, terrainBlock);
		FillNeighbourHoodList(BuildComponentPreFenceDoorsToUpdate, terrainBlock);

		foreach (var building in BuildComponentFencesToUpdate)
		{
			building.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(building);
		}
		foreach (var building in BuildComponentPreFencesToUpdate)
		{
			building.RecalculateMesh();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(building);
		}
		foreach (var building in BuildComponentFenceDoorsToUpdate)
		{
			building.RecalculateMesh();
		}
		foreach (var building in BuildComponentPreFenceDoorsToUpdate)
		{
			building.RecalculateMesh();
		}
	}

	/// <summary>
	/// Works on a whole planned run of fences. Each entry is first connected to what already stands
	/// in the world, then adjusted against the other entries of the same run. The set of all
	/// entries' blocks is built before the loop, so a side's result does not depend on which
	/// entries have already been processed.
	/// </summary>
	public static void RecalculateBuildFenceInfosSingle(BuildFenceInfoTotal buildFenceInfoTotal)
	{
		// The shared static set is cleared so that blocks from an earlier run do not count as
		// neighbours.
		terrainBlocksHashSet.Clear();
		for (int i = 0; i < buildFenceInfoTotal.BuildFenceInfosSingle.Count; i++)
		{
			terrainBlocksHashSet.Add(buildFenceInfoTotal.BuildFenceInfosSingle[i].TerrainBlock);
		}
		for (int i = 0; i < buildFenceInfoTotal.BuildFenceInfosSingle.Count; i++)
		{
			BuildFenceInfoSingle buildFenceInfoSingle = buildFenceInfoTotal.BuildFenceInfosSingle[i];
			BMF.RecaluclateBuildFenceInfoSingle(ref buildFenceInfoSingle, buildFenceInfoTotal.ItemBuildComponent);

			// Any side that the world check made OPEN is turned CLOSED; sides that came back NULL
			// or CLOSED stay as they are.
			if (buildFenceInfoSingle.FenceConnectorInfo.ConnectorF == BuildComponentFence.F_CONNECTOR_TYPE.OPEN)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorF = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
			}
			if (buildFenceInfoSingle.FenceConnectorInfo.ConnectorR == BuildComponentFence.F_CONNECTOR_TYPE.OPEN)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorR = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
			}
			if (buildFenceInfoSingle.FenceConnectorInfo.ConnectorB == BuildComponentFence.F_CONNECTOR_TYPE.OPEN)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorB = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
			}
			if (buildFenceInfoSingle.FenceConnectorInfo.ConnectorL == BuildComponentFence.F_CONNECTOR_TYPE.OPEN)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorL = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED;
			}

			// A side whose neighbouring block also belongs to this run is set OPEN, overriding the
			// world result. For example, with entries on block A and on A's front block, A's
			// ConnectorF ends OPEN even if the world check gave NULL.
			bool f = terrainBlocksHashSet.Contains(TF.TerrainBlockFrontBlock(buildFenceInfoSingle.TerrainBlock));
			bool r = terrainBlocksHashSet.Contains(TF.TerrainBlockRightBlock(buildFenceInfoSingle.TerrainBlock));
			bool b = terrainBlocksHashSet.Contains(TF.TerrainBlockBackBlock(buildFenceInfoSingle.TerrainBlock));
			bool l = terrainBlocksHashSet.Contains(TF.TerrainBlockLeftBlock(buildFenceInfoSingle.TerrainBlock));

			if (f)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorF = BuildComponentFence.F_CONNECTOR_TYPE.OPEN;
			}
			if (r)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorR = BuildComponentFence.F_CONNECTOR_TYPE.OPEN;
			}
			if (b)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorB = BuildComponentFence.F_CONNECTOR_TYPE.OPEN;
			}
			if (l)
			{
				buildFenceInfoSingle.FenceConnectorInfo.ConnectorL = BuildComponentFence.F_CONNECTOR_TYPE.OPEN;
			}
			buildFenceInfoTotal.BuildFenceInfosSingle[i] = buildFenceInfoSingle;
		}
	}

	/// <summary>
	/// Copies block and rotation from the component and clears both connectors;
	/// RecaluclateFenceDoor reads this TerrainBlock and RotationType.
	/// </summary>
	public static void SetUpBuildModeInfoFenceDoorSingle(ref BuildFenceDoorInfoSingle buildFenceDoorInfoSingle, BuildComponentBase buildComponent)
	{
		buildFenceDoorInfoSingle.TerrainBlock = buildComponent.TerrainBlock;
		buildFenceDoorInfoSingle.RotationType = buildComponent.RotationType;
		buildFenceDoorInfoSingle.ConnectorL = BuildComponentFenceDoor.F_CONNECTOR_TYPE.NULL;
		buildFenceDoorInfoSingle.ConnectorR = BuildComponentFenceDoor.F_CONNECTOR_TYPE.NULL;
		buildFenceDoorInfoSingle.IsPre = buildComponent as BuildComponentPre;
	}
	public static void RecaluclateFenceDoor(ref BuildFenceDoorInfoSingle buildFenceDoorInfoSingle)
	{
		// The left and right neighbours lie one step along +z and -z. GetRotatetTerrainBlockIndex
		// turns that offset by the door's rotation and adds it to the door's own block index, so
		// the sides follow the door's orientation rather than fixed world sides.
		BuildComponentBase bL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 1), buildFenceDoorInfoSingle.RotationType) + buildFenceDoorInfoSingle.TerrainBlock.TerrainBlockIndex));
		BuildComponentBase bR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, -1), buildFenceDoorInfoSingle.RotationType) + buildFenceDoorInfoSingle.TerrainBlock.TerrainBlockIndex));

		// Each side ends NULL unless its neighbour is a fence (OPEN) or a pre fence (CLOSED). The
		// pre fence test runs second, so it decides when both tests match.
		buildFenceDoorInfoSingle.ConnectorL = BuildComponentFenceDoor.F_CONNECTOR_TYPE.NULL;
		buildFenceDoorInfoSingle.ConnectorR = BuildComponentFenceDoor.F_CONNECTOR_TYPE.NULL;
		if (IsBuildComponentOfType(bL, typeof(BuildComponentFence)))
		{
			buildFenceDoorInfoSingle.ConnectorL = BuildComponentFenceDoor.F_CONNECTOR_TYPE.OPEN;
		}
		if (IsBuildComponentOfType(bL, typeof(BuildComponentPreFence)))
		{
			buildFenceDoorInfoSingle.ConnectorL = BuildComponentFenceDoor.F_CONNECTOR_TYPE.CLOSED;
		}
		if (IsBuildComponentOfType(bR, typeof(BuildComponentFence)))
		{
			buildFenceDoorInfoSingle.ConnectorR = BuildComponentFenceDoor.F_CONNECTOR_TYPE.OPEN;
		}
		if (IsBuildComponentOfType(bR, typeof(BuildComponentPreFence)))
		{
			buildFenceDoorInfoSingle.ConnectorR = BuildComponentFenceDoor.F_CONNECTOR_TYPE.CLOSED;
		}
	}

	/// <summary>
	/// Gathers the eight surrounding blocks in ring order: front, right-front, right, right-back,
	/// back, left-back, left, left-front. It then rotates the ring so each name holds the block on
	/// that side relative to the roof's rotation. With DEG_90, f ends up holding the right block, r
	/// the back, b the left and l the front. Only the four straight sides are used afterwards.
	/// </summary>
	public static void RecaluclateBuildRoofInfoSingle(ref BuildConstructionInfoSingle buildRoofInfoSingle)
	{
		TerrainBlock f = TF.TerrainBlockFrontBlock(buildRoofInfoSingle.TerrainBlock);
		TerrainBlock r = TF.TerrainBlockRightBlock(buildRoofInfoSingle.TerrainBlock);
		TerrainBlock b = TF.TerrainBlockBackBlock(buildRoofInfoSingle.TerrainBlock);
		TerrainBlock l = TF.TerrainBlockLeftBlock(buildRoofInfoSingle.TerrainBlock);
		TerrainBlock rF = TF.TerrainBlockRightFrontBlock(buildRoofInfoSingle.TerrainBlock);
		TerrainBlock rB = TF.TerrainBlockRightBackBlock(buildRoofInfoSingle.TerrainBlock);
		TerrainBlock lB = TF.TerrainBlockLeftBackBlock(buildRoofInfoSingle.TerrainBlock);
		TerrainBlock lF = TF.TerrainBlockLeftFrontBlock(buildRoofInfoSingle.TerrainBlock);
		BMF.RotateByRotationType(buildRoofInfoSingle.RotationType, ref f, ref rF, ref r, ref rB, ref b, ref lB, ref l, ref lF);

		BuildComponentBase buildComponent_f = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(f);
		BuildComponentBase buildComponent_r = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(r);
		BuildComponentBase buildComponent_b = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(b);
		BuildComponentBase buildComponent_l = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(l);

		// A neighbour counts only if it is a roof, chimney or foundation, built or pre. Anything
		// else is set to null, so it yields a Null info below.
		if (!IsBuildComponentOfType(buildComponent_f, typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation)))
		{
			buildComponent_f = null;
		}
		if (!IsBuildComponentOfType(buildComponent_r, typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation)))
		{
			buildComponent_r = null;
		}
		if (!IsBuildComponentOfType(buildComponent_b, typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation)))
		{
			buildComponent_b = null;
		}
		if (!IsBuildComponentOfType(buildComponent_l, typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation)))
		{
			buildComponent_l = null;
		}

		BuildConstructionInfoSingle biS_f = BMF.TryGetBuildRoofInfoSingle(buildComponent_f);
		BuildConstructionInfoSingle biS_r = BMF.TryGetBuildRoofInfoSingle(buildComponent_r);
		BuildConstructionInfoSingle biS_b = BMF.TryGetBuildRoofInfoSingle(buildComponent_b);
		BuildConstructionInfoSingle biS_l = BMF.TryGetBuildRoofInfoSingle(buildComponent_l);

		// Only sides still Null consult BUILD_CONSTRUCTION_INFOS, so a component found in the
		// database takes precedence over a dictionary entry for the same block.
		if (biS_f.IsNull && f != null && BUILD_CONSTRUCTION_INFOS.ContainsKey(f)) { biS_f = BUILD_CONSTRUCTION_INFOS[f]; }
		if (biS_r.IsNull && r != null && BUILD_CONSTRUCTION_INFOS.ContainsKey(r)) { biS_r = BUILD_CONSTRUCTION_INFOS[r]; }
		if (biS_b.IsNull && b != null && BUILD_CONSTRUCTION_INFOS.ContainsKey(b)) { biS_b = BUILD_CONSTRUCTION_INFOS[b]; }
		if (biS_l.IsNull && l != null && BUILD_CONSTRUCTION_INFOS.ContainsKey(l)) { biS_l = BUILD_CONSTRUCTION_INFOS[l]; }
		// The four side infos are passed in front, right, back, left order, already rotated as
		// above.
		CaluclateBuildRoofInfoConnectors(ref buildRoofInfoSingle, biS_f, biS_r, biS_b, biS_l);
	}

	/// <summary>
	/// Valid when at least one side has non-zero connector points; all four at zero gives false.
	/// </summary>
	public static bool IsRoofPreValidToBuild(BuildConstructionInfoSingle buildRoofInfoSingle)
	{
		bool isValid = buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsF != 0 ||
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsR != 0 ||
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsB != 0 ||
				buildRoofInfoSingle.RoofTileSideConnectorInfo.ConnectorPointsL != 0;
		return isValid;
	}

	/// <summary>
	/// Matches exact runtime types. Null, subclasses of the six listed types and any other
	/// component all give BuildConstructionInfoSingle.Null().
	/// </summary>
	public static BuildConstructionInfoSingle TryGetBuildRoofInfoSingle(BuildComponentBase b)
	{
		if (b == null)
		{
			return BuildConstructionInfoSingle.Null();
		}
		else if (b.GetType() == typeof(BuildComponentRoof))
		{
			return ((BuildComponentRoof)b).BuildConstructionInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentChimney))
		{
			return ((BuildComponentChimney)b).BuildConstructionInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentFoundation))
		{
			return ((BuildComponentFoundation)b).BuildConstructionInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentPreRoof))
		{
			return ((BuildComponentPreRoof)b).BuildConstructionInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentPreChimney))
		{
			return ((BuildComponentPreChimney)b).BuildConstructionInfoSingle;
		}
		else if (b.GetType() == typeof(BuildComponentPreFoundation))
		{
			return ((BuildComponentPreFoundation)b).BuildConstructionInfoSingle;
		}

		return BuildConstructionInfoSingle.Null();
	}

	/// <summary>
	/// Picks the side part matching the rotation (DEG_90 reads R, DEG_180 B, DEG_270 L, anything
	/// else F) and looks up its connector points. SideTileType must be at least 1, since its value
	/// minus one is the array index: value 1 reads slot 0 and value 3 reads slot 2, while 0 would
	/// index -1 and throw.
	/// </summary>
	public static Vector3Int GetBuildRoofInfoSingleSideConnectorInfo(BuildConstructionInfoSingle buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE RotationType)
	{
		if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
		{
			return MainManager.BuildingManager.BuildRoofManager.SIDETILETYPE_CONNECTORPOINTS[(int)(buildRoofInfoSingle.RoofTileInfo.RoofTileSideInfo.RoofTileSideS.RoofTileSidePartR.SideTileType) - 1];
		}
		else if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
		{
			return MainManager.BuildingManager.BuildRoofManager.SIDETILETYPE_CONNECTORPOINTS[(int)(buildRoofInfoSingle.RoofTileInfo.RoofTileSideInfo.RoofTileSideS.RoofTileSidePartB.SideTileType) - 1];
		}
		else if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
		{
			return MainManager.BuildingManager.BuildRoofManager.SIDETILETYPE_CONNECTORPOINTS[(int)(buildRoofInfoSingle.RoofTileInfo.RoofTileSideInfo.RoofTileSideS.RoofTileSidePartL.SideTileType) - 1];
		}
		else
		{
			return MainManager.BuildingManager.BuildRoofManager.SIDETILETYPE_CONNECTORPOINTS[(int)(buildRoofInfoSingle.RoofTileInfo.RoofTileSideInfo.RoofTileSideS.RoofTileSidePartF.SideTileType) - 1];
		}
	}
	/// <summary>
	/// Solid pieces report (100, 100, 100) and floors (0, 0, 0); solid is tested first, so it wins
	/// when both flags are set. Other pieces take the rotated side points, with x and z swapped
	/// when isInvert is true, and add 2 per RoofHeightType step to each component. For example,
	/// side (1, 2, 3) inverted gives (3, 2, 1), and with a height type of 1 the result is (5, 4,
	/// 3).
	/// </summary>
	private static Vector3Int GetBuildRoofInfoSingleSideConnectorInfoH(BuildConstructionInfoSingle buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE RotationType, bool isInvert)
	{
		if (buildRoofInfoSingle.IsSolid)
		{
			return new Vector3Int(100, 100, 100);
		}
		else if (buildRoofInfoSingle.IsFloor)
		{
			return new Vector3Int(0, 0, 0);
		}
		else
		{
			Vector3Int side = BMF.GetBuildRoofInfoSingleSideConnectorInfo(buildRoofInfoSingle, RotationType);
			if (isInvert)
			{
				side = BMF.GetInvertedConnectorInfo(side);
			}
			return side + (new Vector3Int(2, 2, 2) * (int)buildRoofInfoSingle.RoofHeightType);
		}
	}
	/// <summary>
	/// Swaps x and z and keeps y. Vector3Int is a struct, so the caller's value is not changed; for
	/// example, (1, 2, 3) becomes (3, 2, 1).
	/// </summary>
	private static Vector3Int GetInvertedConnectorInfo(Vector3Int c)
	{
		int x = c.x;
		c.x = c.z;
		c.z = x;
		return c;
	}
	/// <summary>
	/// Returns how many of the three components match, from 0 to 3. With isC1Base, a component
	/// matches when c0's value is at most c1's; otherwise the two must be equal. For example, c0
	/// (1, 4, 2) against c1 (2, 4, 1) scores 2 with isC1Base (x and y) and 1 without (only y).
	/// </summary>
	private static int CompareConnectors(Vector3Int c0, Vector3Int c1, bool isC1Base)
	{
		int cComparation = 0;
		if (isC1Base)
		{
			if (c0.x <= c1.x)
				cComparation++;
			if (c0.y <= c1.y)
				cComparation++;
			if (c0.z <= c1.z)
				cComparation++;
		}
		else
		{
			if (c0.x == c1.x)
				cComparation++;
			if (c0.y == c1.y)
				cComparation++;
			if (c0.z == c1.z)
				cComparation++;
		}
		return cComparation;
	}
	/// <summary>
	/// RoofHeightType and RoofTileType are read from the struct, not assigned, so the caller must
	/// set them before this call. The roof offset height comes from RoofHeightType, and
	/// RoofTileInfo comes from RoofTileType via RoofTilesInfoTotalDeg22_5. Both offsets are centred
	/// at 0.5 on x and z.
	/// </summary>
	public static void SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle buildRoofInfoSingle, BuildComponentBase buildComponent, bool isSolid, bool isFloor)
	{
		buildRoofInfoSingle.TerrainBlock = buildComponent.TerrainBlock;
		buildRoofInfoSingle.RotationType = buildComponent.RotationType;
		buildRoofInfoSingle.RoofOffSet = new Vector3(0.5f, BuildRoofManager.GetOffSetOfRoofHeightType(buildRoofInfoSingle.RoofHeightType), 0.5f);
		buildRoofInfoSingle.BaseOffSet = new Vector3(0.5f, 0.17000002f, 0.5f);
		buildRoofInfoSingle.RoofTileInfo = MainManager.BuildingManager.BuildRoofManager.RoofTilesInfoTotalDeg22_5.GetRightRoofTileInfoFromRoofTileType(buildRoofInfoSingle.RoofTileType);
		buildRoofInfoSingle.IsPre = buildComponent as BuildComponentPre;
		buildRoofInfoSingle.IsSolid = isSolid;
		buildRoofInfoSingle.IsFloor = isFloor;
		// IsFoundation is copied from the block's IsActive flag rather than from the component's
		// type.
		buildRoofInfoSingle.IsFoundation = buildComponent.TerrainBlock.IsActive;
	}

	/// <summary>
	/// A side piece takes its block, rotation and offset from its component, as walls and fences do.
	/// </summary>
	public static void SetUpBuildModeInfoConstructionSide(ref BuildConstructionInfoSingle buildConstructionInfoSide, BuildComponentBase buildComponent)
	{
		// Unlike SetUpBuildModeInfoConstructionSingle, this sets no roof offsets, tile info, or
		// solid, floor and foundation flags; they keep whatever the caller's struct held.
		buildConstructionInfoSide.TerrainBlock = buildComponent.TerrainBlock;
		buildConstructionInfoSide.RotationType = buildComponent.RotationType;
		buildConstructionInfoSide.OffSet = buildComponent.ItemBuildComponent.PSIBuildGeneral.OffSet;
		buildConstructionInfoSide.IsPre = buildComponent as BuildComponentPre;
	}
}
