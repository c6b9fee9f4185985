/*
 * Registers a stair component with BuildMeshManager and sets the layers of its two colliders. Init
 * registers the stair and queues a terrain chunk rebuild, and Load only registers it. Removal
 * unregisters it and queues the chunk again, and saving returns an empty record.
 */
using UnityEngine;

public class BuildComponentPreStair : BuildComponentPre
{
    [SerializeField] public Collider ColliderN;
    [SerializeField] public Collider ColliderT;

    public BuildComponentPreStair()
    {
        
    }

    public void InitBuildComponentPreStair()
    {
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
    }

    /// <summary>
    /// Unlike Init, Load queues no chunk rebuild.
    /// </summary>
    public void Load(SaveBuildComponentPreStair save)
    {
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
    }

    public override void DestroyBuildComponentPre()
    {
        base.DestroyBuildComponentPre();
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
    }

    /// <summary>
    /// With walls visible, ColliderN takes the normal layer and ColliderT the transparent one;
    /// HALF_WALLS swaps them. Every other mode puts both colliders on the transparent layer.
    /// </summary>
    public override void ResetTransparency()
    {
        var transparency = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);
        if (TransparentLayerManager.IsWallVisible(transparency))
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
        }
        else if (transparency == BUILD_TRANSPARENT_MODE.HALF_WALLS)
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
        }
        else
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
        }
    }

    public SaveBuildComponentPreStair Save()
    {
        var bcd = new SaveBuildComponentPreStair();

        return bcd;
    }
}
