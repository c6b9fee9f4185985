/*
 * Door frame that reuses the wall mesh code with WALL_TYPE.DOOR. Init sets up its wall info,
 * builds its mesh, registers with the mesh manager, queues a chunk rebuild, and refreshes
 * neighbouring wall meshes and the roof top. Destroy undoes the registration and refreshes the
 * same neighbours. Load only sets up the info and registers, without rebuilding any mesh.
 */
using UnityEngine;

public class BuildComponentPreDoorFrame : BuildComponentPre
{
	public BuildWallInfoSingle BuildWallInfoSingle;
	[SerializeField]
	public Collider Collider;

	public BuildComponentPreDoorFrame()
	{
		BuildWallInfoSingle = default(BuildWallInfoSingle);
	}

	public void InitBuildComponentPreDoorFrame()
	{
		BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
		RecalculateMesh();
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateWallNeighbourHoodMeshesPre(base.TerrainBlock);
		MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(base.TerrainBlock);
	}

	public void LoadBuildComponentPreDoorFrame()
	{
		BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
	}

	public override void DestroyBuildComponentPre()
	{
		base.DestroyBuildComponentPre();
		MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateWallNeighbourHoodMeshesPre(base.TerrainBlock);
		MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(base.TerrainBlock);
	}

	public void RecalculateMesh()
	{
		// The three type arguments are the wall, window-frame and door-frame pre-build types that
		// the wall mesh code works with.
		BMF.RecaluclateWallMesh<BuildComponentPreWall, BuildComponentPreWindowFrame, BuildComponentPreDoorFrame>(ref BuildWallInfoSingle, BMF.WALL_TYPE.DOOR);
	}

	public override void ResetTransparency()
	{
		BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(base.TerrainBlock);
		// While walls are hidden, the collider moves to the transparent pre-build layer, so the
		// physics layer tracks wall visibility.
		if (TransparentLayerManager.IsWallVisible(buildTransparentMode))
		{
			Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
		}
		else
		{
			Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
		}
	}
}
