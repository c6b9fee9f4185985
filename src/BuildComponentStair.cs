/*
 * Stairs take part in the merged build mesh. Init and ReplaceBuildComponent register the component
 * with BuildMeshManager and queue its terrain mesh chunk for rebuild, and Destroy removes it and
 * queues the chunk again. The material type is taken from the item's first material.
 * ReplaceBuildComponent also resets health and repair timing to the new item, and
 * ResetTransparency moves two colliders between the normal and transparent layers.
 */
using UnityEngine;

public class BuildComponentStair : BuildComponent
{
    [SerializeField]
    public Collider ColliderN;
    [SerializeField]
    public Collider ColliderT;
    [SerializeField]
    private TMaterialSingle tMaterialSingle;
    public void InitBuildComponentStair()
    {
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
    }

    /// <summary>
    /// Registers with the mesh manager but, unlike Init, does not queue a chunk rebuild.
    /// </summary>
    public void Load(SaveBuildComponentStair save)
    {
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
    }
    public void ReplaceBuildComponent(ItemBuildComponent itemReplace, long timeStamp)
    {
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this); // Must be called before adding the new buildcomponent.
        ItemBuildComponent = itemReplace;
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        // Queued again so the chunk is rebuilt with the new item; health is then set to the new
        // item's full value on both max and current.
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
        BuildComponentStatusController.MaxHealth = ItemBuildComponent.PSIBuildStatus.Health;
        BuildComponentStatusController.CurrentHealth = ItemBuildComponent.PSIBuildStatus.Health;
        BCR.ReInitReplaceItem(ItemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, timeStamp);
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
    }

    /// <summary>
    /// Visible walls keep ColliderN on the normal layer and ColliderT on the transparent one; half
    /// walls swap them; any other mode puts both on the transparent layer.
    /// </summary>
    public override void ResetTransparency()
    {
        BUILD_TRANSPARENT_MODE buildMode = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);
        if (TransparentLayerManager.IsWallVisible(buildMode))
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
        else if (buildMode == BUILD_TRANSPARENT_MODE.HALF_WALLS)
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
        }
        else
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
    }
    /// <summary>
    /// Nothing is stored; Load reads nothing from the save either.
    /// </summary>
    public SaveBuildComponentStair Save()
    {
        SaveBuildComponentStair save = new SaveBuildComponentStair()
        {

        };
        return save;
    }
}
