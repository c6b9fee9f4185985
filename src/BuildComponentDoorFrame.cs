/// <summary>
/// A door-frame wall piece whose mesh comes from the shared wall builder, using the door wall type.
/// InitBuildComponentDoorFrame sets up its wall info, builds its mesh and refreshes the terrain
/// chunk, neighbouring walls and roof. LoadBuildComponentDoorFrame only sets up the wall info,
/// registers the piece and sets its material. ReplaceBuildComponent unregisters the piece and
/// refreshes its surroundings with the old item, then swaps the item, rebuilds the mesh, sets
/// health to the new item's full value and restarts the repair timer. DestroyBuildComponent
/// unregisters the piece and refreshes its surroundings and the roof, and ResetTransparency moves
/// the collider between the solid and transparent layers.
/// </summary>
public class BuildComponentDoorFrame : BuildComponent
{
	public BuildWallInfoSingle BuildWallInfoSingle;
	[UnityEngine.SerializeField]
	public UnityEngine.Collider Collider;

	[UnityEngine.SerializeField]
	private TMaterialSingle tMaterialSingle;

	public BuildComponentDoorFrame()
	{
		this.BuildWallInfoSingle = default(BuildWallInfoSingle);
	}

	public void InitBuildComponentDoorFrame()
	{
		BMF.SetUpBuildModeInfoWallSingle(ref this.BuildWallInfoSingle, this);
		this.RecalculateMesh();
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateWallNeighbourHoodMeshes(this.TerrainBlock);
		MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(this.TerrainBlock);
		this.tMaterialSingle.MaterialType = this.ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
	}

	public void LoadBuildComponentDoorFrame()
	{
		BMF.SetUpBuildModeInfoWallSingle(ref this.BuildWallInfoSingle, this);
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		this.tMaterialSingle.MaterialType = this.ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
	}

	public void ReplaceBuildComponent(ItemBuildComponent itemReplace, long timeStamp)
	{
		MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateWallNeighbourHoodMeshes(this.TerrainBlock);
		this.ItemBuildComponent = itemReplace;
		BMF.SetUpBuildModeInfoWallSingle(ref this.BuildWallInfoSingle, this);
		this.RecalculateMesh();
		MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateWallNeighbourHoodMeshes(this.TerrainBlock);
		this.tMaterialSingle.MaterialType = this.ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
		this.BuildComponentStatusController.MaxHealth = this.ItemBuildComponent.PSIBuildStatus.Health;
		this.BuildComponentStatusController.CurrentHealth = this.ItemBuildComponent.PSIBuildStatus.Health;
		this.BCR.ReInitReplaceItem(this.ItemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, timeStamp);
	}

	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
		MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
		BMF.RecalculateWallNeighbourHoodMeshes(this.TerrainBlock);
		MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(this.TerrainBlock);
	}

	public void RecalculateMesh()
	{
		BMF.RecaluclateWallMesh<BuildComponentWall, BuildComponentWindowFrame, BuildComponentDoorFrame>(ref this.BuildWallInfoSingle, BMF.WALL_TYPE.DOOR);
	}

	public override void ResetTransparency()
	{
		BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(this.TerrainBlock);
		if (TransparentLayerManager.IsWallVisible(buildTransparentMode))
		{
			this.Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
			return;
		}
		this.Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
	}
}
