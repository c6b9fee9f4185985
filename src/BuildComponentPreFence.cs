/*
 * Builds a fence segment's collision mesh from its fence info, which is recalculated against the
 * item and its neighbours. Init and Load both give the MeshCollider a fresh Mesh and register with
 * the mesh manager. Only Init fills that mesh, queues a chunk rebuild and refreshes neighbouring
 * fences. Destroy unregisters and refreshes the neighbours so they can reshape around the gap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreFence : BuildComponentPre
{
	public BuildFenceInfoSingle BuildFenceInfoSingle;
	[SerializeField]
	public Material MaterialN;

	[SerializeField]
	public MeshCollider MeshCollider;

	public void InitBuildComponentPreFence()
	{
		// RecalculateMesh writes into MeshCollider.sharedMesh, so a mesh has to exist before it is
		// called.
		MeshCollider.sharedMesh = new Mesh();
		BMF.SetUpBuildModeInfoFenceSingle(ref BuildFenceInfoSingle, this);
		RecalculateMesh();
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateNeighbourFenceMeshes(base.TerrainBlock);
	}

	public void LoadBuildComponentPreFence(SaveBuildComponentPreFence save)
	{
		MeshCollider.sharedMesh = new Mesh();
		BMF.SetUpBuildModeInfoFenceSingle(ref BuildFenceInfoSingle, this);
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
	}

	public override void DestroyBuildComponentPre()
	{
		base.DestroyBuildComponentPre();
		MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateNeighbourFenceMeshes(base.TerrainBlock);
	}

	public void RecalculateMesh()
	{
		BMF.RecaluclateBuildFenceInfoSingle(ref BuildFenceInfoSingle, base.ItemBuildComponent);
		TerrainMeshCreator.CreateCreateBuildComponentFenceMeshSingle(BuildFenceInfoSingle, MeshCollider.sharedMesh, base.ItemBuildComponent as ItemBuildComponentFence);
		// Turning the collider off and on again makes it take up the vertex data that was just
		// written into its shared mesh.
		MeshCollider.enabled = false;
		MeshCollider.enabled = true;
	}

	/// <summary>
	/// NPCs build a fence from a block that surrounds it, not from the fence's own block.
	/// </summary>
	public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
	{
		return BMF.TryGetTerrainBlockSourounding(terrainBlockStart, base.TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
	}
}
