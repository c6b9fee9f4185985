/*
 * Power cable build components. Each wraps a BuildPowerCableInfoSingle holding its block, offset
 * and type, and keeps its collider, highlight mesh, terrain chunk mesh, neighbouring cables and
 * grass in step with it. Placement calls PreInit and then Init. Loading calls Load and,
 * separately, LoadBuildComponentPowerCableMeshReCreation, while block removal and connector
 * changes go through the rebuild methods. Static lookups map connector and middle-piece enums to
 * mesh planes, and an override picks a reachable block for an NPC building the cable.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;

public class BuildComponentPowerCable : BuildComponent
{
	public BuildPowerCableInfoSingle BuildPowerCableInfoSingle;
	public enum TYPE
	{
		NORMAL,
		WALLUP
	}
	
	[SerializeField]
	public MeshCollider MeshCollider;
	[SerializeField]
	public Material MaterialBuildComponentPowerCable;
	[SerializeField]
	public Material MaterialBuildComponentPowerCableH;


	[SerializeField]
	public MeshFilter MeshFilterHighLight;
	[SerializeField]
	public MeshRenderer MeshRendererHighLight;

	/// <summary>
	/// For WALLUP cables this is the block below TerrainBlock, otherwise TerrainBlock itself. It is
	/// set in Init and Load.
	/// </summary>
	public TerrainBlock TerrainBlockMesh = null;
	
	public enum PC_CONNECTOR_TYPE
	{
		NULL,
		STRAIGHT_OPEN,
		STRAIGHT_CLOSED,
		SHORT_OPEN,
		SHORT_CLOSED,
		CORNERDOWN_OPEN,
		CORNERDOWN_CLOSED,
		CORNERUP_OPEN,
		CORNERUP_CLOSED,
		WALL_SLOT,
		STRAIGHT_WALLUP_OPEN,
		STRAIGHT_WALLUP_CLOSED,
		STRAIGHT_WALLDOWN_OPEN,
		STRAIGHT_WALLDOWN_CLOSED,
		WALLUP_UP_OPEN,
		WALLUP_UP_CLOSED,
		WALLUP_DOWN_OPEN,
		WALLUP_DOWN_CLOSED
	}

	public enum PC_MID_TYPE
	{
		NULL,
		SINGLE,
		STRAIGHT,
		CORNER,
		TRI,
		ALL,
		WALL_UP,
		WALL_DOWN,
		WALL_UPDOWN
	}

	public enum PC_LEVEL_TYPE
	{
		UP,
		MID,
		DOWN
	}

	public BuildComponentPowerCable()
	{
		// Gives the field an info object before PreInit supplies the real one.
		BuildPowerCableInfoSingle = new BuildPowerCableInfoSingle();
	}

	/// <summary>
	/// Must run before Init, which reads the info's Type and recalculates from it. Copies this
	/// component's block and placement offset into the shared info.
	/// </summary>
	public void PreInitBuildComponentPowerCable(BuildPowerCableInfoSingle buildPowerCableInfoSingle)
	{
		BuildPowerCableInfoSingle = buildPowerCableInfoSingle;
		BuildPowerCableInfoSingle.TerrainBlock = TerrainBlock;
		BuildPowerCableInfoSingle.OffSet = ItemBuildComponent.PSIBuildGeneral.OffSet;

	}

	//
	// Init
	//

	public void InitBuildComponentPowerCable()
	{
		TerrainBlockMesh = GetMeshTerrainBlock(TerrainBlock, BuildPowerCableInfoSingle);
		// A fresh mesh is given to the collider before the recalculation and collider rebuild
		// below.
		MeshCollider.sharedMesh = new Mesh();
		// This cable's info is recalculated before its neighbours' and before the collider
		// rebuild. The terrain chunk is only queued for recreation here.
		BMF.RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle, false);
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
		BMF.RecreateMeshCollider(BuildPowerCableInfoSingle, MeshCollider, MeshFilterHighLight);
		TerrainGrassManager.TryUpdateGrassFromPowerCable(BuildPowerCableInfoSingle, true);
		ResetTransparency();
	}

	public void LoadBuildComponentPowerCable()
	{
		// Unlike Init, loading does not recalculate the info or touch neighbours or the collider.
		// Those steps are in LoadBuildComponentPowerCableMeshReCreation, which is called
		// separately.
		TerrainBlockMesh = GetMeshTerrainBlock(TerrainBlock, BuildPowerCableInfoSingle);
		MeshCollider.sharedMesh = new Mesh();
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		TerrainGrassManager.TryUpdateGrassFromPowerCable(BuildPowerCableInfoSingle, true);
	}

	public void LoadBuildComponentPowerCableMeshReCreation()
	{
		BMF.RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle, false);
		BMF.RecreateMeshCollider(BuildPowerCableInfoSingle, MeshCollider, MeshFilterHighLight);
		TerrainGrassManager.TryUpdateGrassFromPowerCable(BuildPowerCableInfoSingle, true);
	}

	public void RecreateFromRemoveTerrainBlock()
	{
		BMF.RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle, false);
		BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
	}

	/// <summary>
	/// For WALLUP the mesh block is the one from TF.TerrainBlockBottomBlock. TerrainBlockT applies
	/// the same rule to the instance's info.
	/// </summary>
	public static TerrainBlock GetMeshTerrainBlock(TerrainBlock terrainBlock, BuildPowerCableInfoSingle b)
	{
		if (b.Type == TYPE.WALLUP)
		{
			return TF.TerrainBlockBottomBlock(terrainBlock);
		}
		return terrainBlock;
	}

	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
		// Unregisters from the mesh manager, queues the chunk, recalculates neighbouring cables,
		// and updates grass with false where the add paths pass true.
		MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
		TerrainGrassManager.TryUpdateGrassFromPowerCable(BuildPowerCableInfoSingle, false);
	}

	public void ReCreateMeshAndRebuild()
	{
		BMF.RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle, false);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
		BMF.RecreateMeshCollider(BuildPowerCableInfoSingle, MeshCollider, MeshFilterHighLight);
		
		// The other paths only queue the chunk, but this one runs the queued chunk recreation at
		// once.
		TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
	}

	public override void ResetTransparency()
	{
		TerrainBlock tbb = TerrainBlockT();
		var mode = TransparentLayerManager.GetBuildTransparentMode(tbb);
		int caveTransparentLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
		// A block counts as cave when it is active and its chunk's y index is at or below
		// CAVE_TRANSPARENT_LAYER. For example, with the layer at 3, a chunk at y 2 is cave and a
		// chunk at y 4 is not.
		bool isCave = tbb.IsActive && caveTransparentLayer >= tbb.TerrainChunk3Y.TerrainChunkIndex.y;
		// The condition reduces to "roof visible or cave". Cave cables keep the normal layer even
		// when the roof is hidden, and only non-cave cables with a hidden roof move to the
		// transparent layer.
		if (TransparentLayerManager.IsRoofVisible(mode) || (isCave && !TransparentLayerManager.IsRoofVisible(mode)))
		{
			MeshCollider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT; // normal
		}
		else
		{
			MeshCollider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT; //transparent
		}
	}

	public TerrainBlock TerrainBlockT()
	{
		// Transparency is judged on the block below for WALLUP cables, as in GetMeshTerrainBlock
		// but using the instance's own info.
		if (BuildPowerCableInfoSingle.Type == TYPE.WALLUP)
		{
			return TF.TerrainBlockBottomBlock(TerrainBlock);
		}
		return TerrainBlock;
	}

	//
	// FUCNTION Static
	//

	public static MeshPlane GetRightMeshPlaneFromConnectorType(MeshPlanesInfoPowerCable meshPlaneInfoPowerCable, PC_CONNECTOR_TYPE connectorType)
	{
		// Maps each connector type to its mesh plane. NULL and any unmatched value fall through to
		// the null plane.
		if (connectorType == PC_CONNECTOR_TYPE.STRAIGHT_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_Straight_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.STRAIGHT_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_Straight_Closed;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.SHORT_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_Short_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.SHORT_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_Short_Closed;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.CORNERDOWN_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_CornerDown_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.CORNERDOWN_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_CornerDown_Closed;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.CORNERUP_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_CornerUp_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.CORNERUP_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_CornerUp_Closed;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.WALL_SLOT)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_WallSlot;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_WallUp_Straight_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_WallUp_Straight_Closed;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_WallDown_Straight_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_S_WallDown_Straight_Closed;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.WALLUP_UP_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_WU_WallUp_Short_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.WALLUP_UP_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_WU_WallUp_Short_Closed;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.WALLUP_DOWN_OPEN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_WU_WallDown_Short_Open;
		}
		else if (connectorType == PC_CONNECTOR_TYPE.WALLUP_DOWN_CLOSED)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_WU_WallDown_Short_Closed;
		}
		return meshPlaneInfoPowerCable.MeshPlanePowerCable_Null;
	}

	public static MeshPlane GetRightMeshPlaneFromMidType(MeshPlanesInfoPowerCable meshPlaneInfoPowerCable, PC_MID_TYPE midType)
	{
		// The same lookup for middle pieces, where NULL also yields the null plane.
		if (midType == PC_MID_TYPE.SINGLE)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_Single;
		}
		else if (midType == PC_MID_TYPE.STRAIGHT)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_Straight;
		}
		else if (midType == PC_MID_TYPE.CORNER)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_Corner;
		}
		else if (midType == PC_MID_TYPE.TRI)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_Tri;
		}
		else if (midType == PC_MID_TYPE.ALL)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_All;
		}
		else if (midType == PC_MID_TYPE.WALL_UP)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_WallUp;
		}
		else if (midType == PC_MID_TYPE.WALL_DOWN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_WallDown;
		}
		else if (midType == PC_MID_TYPE.WALL_UPDOWN)
		{
			return meshPlaneInfoPowerCable.MeshPlanePowerCable_M_WallUpDown;
		}
		return meshPlaneInfoPowerCable.MeshPlanePowerCable_Null;
	}

	public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
	{
		// Reset to zero so that a null return leaves no stale rotation, unless the top-block
		// fallback sets one.
		endRotation = Vector3.zero;

		// Cleared and refilled on every call.
		TDistanceSearch.Clear();
		foreach (TerrainBlocKNpcJobAction tbba in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild)
		{
			// For each build job action, checks the seven blocks from 3 above it to 3 below it.
			// Here i = 0 gives offset +3, and i = 6 gives -3.
			for (int i = 0; i < 7; ++i)
			{
				TerrainBlock tb = TF.GetTerrainBlockAtIndex(tbba.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 3 - i, 0));
				// A candidate must pass the optional filter and have a TerrainNavLevel.
				if (tfValidFunction != null && !tfValidFunction.Invoke(tb))
				{
					continue;
				}

				if (tb == null || tb.TerrainNavLevel == null)
				{
					continue;
				}
				SStruct str = new SStruct()
				{
					TerrainBlock = tb,
					TerrainBlocKNpcJobAction = tbba
				};
				TDistanceSearch.Add(str, TF.GetTerrainBlockGlobalPosition(tb));
			}
		}

		// The first candidate returned by the search that has a valid path from the start block is
		// chosen, and the rotation of its job action is reported.
		List<TDistanceMember> temp = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlockStart), TDistanceSearch.MODE.SEARCH_3D);
		foreach (TDistanceMember tdistanceMember in temp)
		{
			SStruct sStruct = (SStruct)tdistanceMember.ReferencedObject;
			if (!TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart, sStruct.TerrainBlock, tpnl))
			{
				continue;
			}
			endRotation = sStruct.TerrainBlocKNpcJobAction.EndRotation;
			return sStruct.TerrainBlock;
		}

		// When no candidate is reachable, cables whose direction is TOP or SPECIAL0 defer to the
		// build component on the block above.
		if (BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.TOP || BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.SPECIAL0)
		{
			BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TerrainBlock));
			if (buildComponent != null)
			{
				return buildComponent.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
			}
		}

		return null;
	}

	/// <summary>
	/// Pairs a candidate block with the job action it came from, and is stored as the search's
	/// referenced object.
	/// </summary>
	private struct SStruct
	{
		public TerrainBlock TerrainBlock;
		public TerrainBlocKNpcJobAction TerrainBlocKNpcJobAction;
	}
}
