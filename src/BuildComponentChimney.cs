/*
 * A chimney on a floor construction that renders its own mesh, emits smoke and keeps neighbouring
 * roof meshes in step with it. Init, Load and ReplaceBuildComponent all set up the single
 * construction info and apply the item's chimney material and material type. Init and replace also
 * rebuild this mesh and the neighbouring roof meshes, while Load does neither. The smoke follows
 * the game speed through SetAllSpeeds and is visible only when the roof layer is visible.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class BuildComponentChimney : BuildComponentConstructionFloor {
 
    [SerializeField]
    private TParticleSystem tParticleSystemSmoke;
    [SerializeField]
    private ParticleSystemRenderer particleSystemRenderer;
    [SerializeField]
    private TMaterialSingle tMaterialSingle;
    [SerializeField]
    private MeshRenderer meshRenderer;
    [SerializeField]
    private MeshCollider meshCollider;

    public BuildComponentChimney() {
        
    }

    /// <summary>
    /// Of the three setup paths, only this one adds the component to the construction manager.
    /// </summary>
    public void InitBuildComponentChimney() {
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, true, false);
        RecalculateMesh();
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);

        SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);

        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
        meshRenderer.sharedMaterial = ((ItemBuildComponentRoof)ItemBuildComponent).MaterialChimney;
    }

    /// <summary>
    /// Restores setup, speed and materials only; the save data is not read and no mesh is
    /// recalculated.
    /// </summary>
    public void LoadBuildComponentChimney(SaveBuildComponentChimney save) {
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, true, false);
        SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);

        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
        meshRenderer.sharedMaterial = ((ItemBuildComponentRoof)ItemBuildComponent).MaterialChimney;
    }

    /// <summary>
    /// Neighbour roofs are recalculated both before and after the item swap, around this chimney's
    /// mesh rebuild. Current health is set to the new item's full health, and repair info is
    /// reinitialized with the new RepairInvalidTime and timeStamp.
    /// </summary>
    public void ReplaceBuildComponent(ItemBuildComponent itemReplace, long timeStamp) {
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
        ItemBuildComponent = itemReplace;
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, false);
        RecalculateMesh();
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
        meshRenderer.sharedMaterial = ((ItemBuildComponentRoof)ItemBuildComponent).MaterialChimney;
        BuildComponentStatusController.MaxHealth = this.ItemBuildComponent.PSIBuildStatus.Health;
        BuildComponentStatusController.CurrentHealth = this.ItemBuildComponent.PSIBuildStatus.Health;
        BCR.ReInitReplaceItem(ItemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, timeStamp);
    }

    /// <summary>
    /// Only matN is applied; ResetMaterial restores the item's chimney material.
    /// </summary>
    public void SetSharedMaterial(Material matN, Material matT) {
        meshRenderer.sharedMaterial = matN;
    }

    public void ResetMaterial() {
        meshRenderer.sharedMaterial = ((ItemBuildComponentRoof)ItemBuildComponent).MaterialChimney;
    }

    /// <summary>
    /// Neighbouring roof meshes are recalculated after the base destruction.
    /// </summary>
    public override void DestroyBuildComponent(long timeStamp) {
        base.DestroyBuildComponent(timeStamp);

        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
    }


    public void RecalculateMesh() {
        BMF.RecaluclateBuildRoofInfoSingle(ref BuildConstructionInfoSingle);
    }

    public override void SetAllSpeeds(float speedModifier) {
        base.SetAllSpeeds(speedModifier);
        tParticleSystemSmoke.SetSimulationSpeed(speedModifier);
    }

    /// <summary>
    /// Both build-position overloads delegate to the floor search around this chimney's block.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels) {
        return BMF.TryGetTerrainBlockBuildConstructionFloor(terrainBlockStart, this.TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(Creature creature, ref float endRotation, Func<TerrainBlock, bool> tfValidFunction = null, HashSet<TerrainNavLevel> invalidTerrainNavLevels = null) {
        return GetValidTerrainBlockForNpcJobActionBuild(Creature.TryGetMoveControllerOfCreature(creature), ref endRotation, tfValidFunction);
    }

    /// <summary>
    /// Starts from the mover's current block and nav level and passes no excluded nav levels.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForNpcJobActionBuild(MoveController moveController, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction = null) {
        return BMF.TryGetTerrainBlockBuildConstructionFloor(moveController.GetCurrentTerrainBlock(), this.TerrainBlock, moveController.TPNL, ref endRotation, tfValidFunction, null);
    }

    /// <summary>
    /// Smoke visibility follows whether the transparency mode at this block shows roofs.
    /// </summary>
    public override void ResetTransparency() {
        BuildComponentTransparentConroller.ResetTransparencyRoof();

        BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);
        tParticleSystemSmoke.SetVisible(TransparentLayerManager.IsRoofVisible(buildTransparentMode));
    }
}
