/*
 * Foundation built on the construction-floor base. Init sets up its construction info,
 * recalculates the foundation and roof data, and registers with the mesh and construction
 * managers. It then queues a chunk rebuild, refreshes neighbouring roofs and removes grass from
 * every block it affects. Load restores IsFoundation from the save, fills in the info's block and
 * offset by hand, and registers only with the mesh manager. Destroy adds grass back and refreshes
 * neighbouring roofs and the chunk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreFoundation : BuildComponentPreConstructionFloor
{
	[SerializeField]
	public Collider Collider;

	/// <summary>
	/// Copied from the recalculated info in Init, read from the save in Load, and written back by
	/// Save.
	/// </summary>
	public bool IsFoundation;

	public void InitBuildComponentPreFoundation()
	{
		BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, true);
		RecalculateMesh();
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateNeighbourRoofsMeshes(base.TerrainBlock);
		// Read only after RecalculateMesh, so it holds the recalculated value.
		IsFoundation = BuildConstructionInfoSingle.IsFoundation;
		MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);
		MakeTerrainPlantsAction(false);
	}

	public void LoadBuildComponentPreFoundation(SaveBuildComponentPreFoundation save)
	{
		IsFoundation = save.IsFoundation;
		BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, true);
		BuildConstructionInfoSingle.TerrainBlock = base.TerrainBlock;
		// The item offset is raised by 0.01 on y. For example, an offset of (0, 0, 0) becomes (0,
		// 0.01, 0).
		BuildConstructionInfoSingle.OffSet = base.ItemBuildComponent.PSIBuildGeneral.OffSet + new Vector3(0f, 0.01f, 0f);
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		MakeTerrainPlantsAction(false);
	}

	public SaveBuildComponentPreFoundation Save()
	{
		SaveBuildComponentPreFoundation obj = new SaveBuildComponentPreFoundation();
		obj.IsFoundation = IsFoundation;
		return obj;
	}

	/// <summary>
	/// With add false, grass is removed from each affected block, which is what Init and Load do.
	/// With add true it is put back, which is what Destroy does. An empty affected list does
	/// nothing.
	/// </summary>
	public void MakeTerrainPlantsAction(bool add)
	{
		foreach (TerrainBlock item in TerrainBlockBuildResultInfo.TerrainBlocksAffected)
		{
			TerrainBlock terrainBlock = item;
			if (!add)
			{
				TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(terrainBlock);
			}
			else
			{
				TerrainGrassManager.TryAddTerrainGrassBuildComponent(terrainBlock);
			}
		}
	}

	public override void DestroyBuildComponentPre()
	{
		base.DestroyBuildComponentPre();
		MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateNeighbourRoofsMeshes(base.TerrainBlock);
		MakeTerrainPlantsAction(true);
	}

	public void RecalculateMesh()
	{
		BMF.RecaluclateBuildFoundationInfoSingle(ref BuildConstructionInfoSingle, true);
		BMF.RecaluclateBuildRoofInfoSingle(ref BuildConstructionInfoSingle);
	}

	/// <summary>
	/// Rebuilds its own data, refreshes neighbouring roofs and queues its chunk again.
	/// </summary>
	public void RecreateFromRemoveTerrainBlock()
	{
		RecalculateMesh();
		BMF.RecalculateNeighbourRoofsMeshes(base.TerrainBlock);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
	}

	public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
	{
		return BMF.TryGetTerrainBlockBuildConstructionFloor(terrainBlockStart, base.TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
	}

	public override void ResetTransparency()
	{
		var buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(base.TerrainBlock);
		// A block is pickable in a cave when it is active, its chunk's y index is at or below
		// CAVE_TRANSPARENT_LAYER, and roofs are hidden. For example, with a layer value of 3, a
		// block in chunk y 2 stays pickable.
		bool isPickableCaveBlock = (base.TerrainBlock.IsActive && TransparentLayerManager.CAVE_TRANSPARENT_LAYER >= base.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex.y && !TransparentLayerManager.IsRoofVisible(buildTransparentMode));
		if (TransparentLayerManager.IsRoofVisible(buildTransparentMode) || isPickableCaveBlock)
		{
			Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
		}
		else
		{
			Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
		}
	}
}
