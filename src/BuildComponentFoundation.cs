/*
 * Manages a floor-level foundation piece on one terrain block: setting it up, loading it, swapping
 * its item, destroying it, and choosing its outline and floor textures from the foundations around
 * it. Init, Load and Replace fill BuildConstructionInfoSingle through BMF and register the piece
 * with the build mesh manager. When IsFoundation is set, the blocks in TerrainBlocksFoundation are
 * marked as foundation ground, so the terrain, grass and plants there are rebuilt. RecalculateMesh
 * writes the eight neighbouring foundations into static fields, drops neighbours with another item
 * or wall state, and then derives face visibility, a floor texture index, and an outline texture
 * index with its rotation. The pattern checks all read those static fields, so they only give
 * results after the lookup in the same RecalculateMesh call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// TerrainBlock, ItemBuildComponent, BuildConstructionInfoSingle, BCR and
/// BuildComponentStatusController come from the base types; the methods below read and write them.
/// </summary>
public class BuildComponentFoundation : BuildComponentConstructionFloor {
    public BuildComponentFoundation() : base() {
    }

    /// <summary>
    /// Collider whose GameObject layer ResetTransparency switches between the normal and the
    /// transparent build-component layer.
    /// </summary>
    [SerializeField]
    public Collider Collider;

    /// <summary>
    /// Blocks that SetFoundationActive flags and rebuilds; Init and Load add this component's own
    /// TerrainBlock to it.
    /// </summary>
    public List<TerrainBlock> TerrainBlocksFoundation = new List<TerrainBlock>();


    /// <summary>
    /// True when the block above holds a wall or window frame, as set by CheckIsWallFoundation;
    /// neighbours with a different value are ignored when the outline is chosen.
    /// </summary>
    public bool IsWallFoundation;

    /// <summary>
    /// Whether the ground under this piece is marked as foundation. Init takes it from the
    /// construction info and Load takes it from the save; it is the only value Save writes.
    /// </summary>
    public bool IsFoundation;

    /// <summary>
    /// Receives the item's TMaterialType0 on Init, Load and Replace.
    /// </summary>
    [SerializeField]
    private TMaterialSingle tMaterialSingle;

    /// <summary>
    /// Sets up a newly placed foundation. CheckIsWallFoundation must run before RecalculateMesh,
    /// because CheckEntryValid compares IsWallFoundation with the neighbours' values. The terrain
    /// block must be in TerrainBlocksFoundation before SetFoundationActive, which only walks that
    /// list.
    /// </summary>
    public void InitBuildComponentFoundation() {



        // BMF fills BuildConstructionInfoSingle in place through the ref; IsFoundation is then
        // read from the result.
        BMF.SetUpBuildModeInfoConstructionSingle(ref this.BuildConstructionInfoSingle, this, false, true);

        IsFoundation = this.BuildConstructionInfoSingle.IsFoundation;

        // Block and offset are written into the info after setup; RecalculateMesh and the floor
        // visualizer read this info.
        this.BuildConstructionInfoSingle.TerrainBlock = this.TerrainBlock;
        this.BuildConstructionInfoSingle.OffSet = this.ItemBuildComponent.PSIBuildGeneral.OffSet;

        CheckIsWallFoundation();

        RecalculateMesh(this);

        // Runs after RecalculateMesh, so FoundationConnectorInfo is already filled when the piece
        // is registered and its chunk is queued for a rebuild.
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        BMF.RecalculateNeighbourRoofsMeshes(this.TerrainBlock);

        TerrainBlocksFoundation.Add(this.TerrainBlock);

        // Registration with the construction manager happens here; Load does not make this call.
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);

        if (IsFoundation) {
            SetFoundationActive(true);
        }

        tMaterialSingle.MaterialType = this.ItemBuildComponent.PSIBuildMaterial.TMaterialType0;

        return;
    }

    /// <summary>
    /// Restores a foundation from a save, taking IsFoundation from the save before setup. Unlike
    /// Init, it does not call RecalculateMesh, queue the chunk, recompute neighbour roofs or
    /// register with the construction manager, so FoundationConnectorInfo is not computed here.
    /// </summary>
    public void LoadBuildComponentFoundation(SaveBuildComponentFoundation save) {


        IsFoundation = save.IsFoundation;

        BMF.SetUpBuildModeInfoConstructionSingle(ref this.BuildConstructionInfoSingle, this, false, true);

        this.BuildConstructionInfoSingle.TerrainBlock = this.TerrainBlock;
        this.BuildConstructionInfoSingle.OffSet = this.ItemBuildComponent.PSIBuildGeneral.OffSet;


        // Wall state is still refreshed, so neighbours that later run RecalculateMesh compare
        // against a current value in CheckEntryValid.
        CheckIsWallFoundation();

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);

        TerrainBlocksFoundation.Add(this.TerrainBlock);

        if (IsFoundation) {
            SetFoundationActive(true);
        }

        tMaterialSingle.MaterialType = this.ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
    }


    /// <summary>
    /// Swaps the piece to another item in place. The first removal and rebuild queue run while the
    /// old item is still set. The item is then swapped, the info is rebuilt, the outline is
    /// recalculated, and the piece is registered and queued again. Health is reset to the new
    /// item's full value, and BCR is re-initialised with the new item's repair time and the given
    /// timestamp.
    /// </summary>
    public void ReplaceBuildComponent(ItemBuildComponent itemReplace, long timeStamp) {
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateNeighbourRoofsMeshes(this.TerrainBlock);

        this.ItemBuildComponent = itemReplace;

        BMF.SetUpBuildModeInfoConstructionSingle(ref this.BuildConstructionInfoSingle, this, false, true);

        this.BuildConstructionInfoSingle.TerrainBlock = this.TerrainBlock;
        this.BuildConstructionInfoSingle.OffSet = this.ItemBuildComponent.PSIBuildGeneral.OffSet;

        RecalculateMesh(this);

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateNeighbourRoofsMeshes(this.TerrainBlock);

        tMaterialSingle.MaterialType = this.ItemBuildComponent.PSIBuildMaterial.TMaterialType0;

        this.BuildComponentStatusController.MaxHealth = this.ItemBuildComponent.PSIBuildStatus.Health;
        this.BuildComponentStatusController.CurrentHealth = this.ItemBuildComponent.PSIBuildStatus.Health;
        this.BCR.ReInitReplaceItem(this.ItemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, timeStamp);

    }

    /// <summary>
    /// Only IsFoundation is written; Load rebuilds the rest from the item and the terrain block.
    /// </summary>
    public SaveBuildComponentFoundation Save() {

        return new SaveBuildComponentFoundation {
            IsFoundation = IsFoundation
        };
    }

    /// <summary>
    /// Marks or unmarks each block in TerrainBlocksFoundation as foundation ground, recalculates
    /// its visibility and rebuilds its chunk's terrain blocks. Activating removes grass and plants
    /// from the block; deactivating adds grass back but not plants.
    /// </summary>
    public void SetFoundationActive(bool isActive) {
        foreach (TerrainBlock terrainBlock in TerrainBlocksFoundation) {
            terrainBlock.IsFoundation = isActive;
            TF.RecaluclateTerrainBlockVisibility(terrainBlock);
            terrainBlock.TerrainChunk3Y.ReCreateTerrainBlocksOnly();

            if (isActive) {
                TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(terrainBlock);
                TerrainPlantManager.TryRemoveTerrainPlantBuildComponent(terrainBlock);
            } else {
                TerrainGrassManager.TryAddTerrainGrassBuildComponent(terrainBlock);
            }
        }
    }


    /// <summary>
    /// Refresh after a terrain block is removed. The outline is recalculated first, so the roof,
    /// chunk and floor visualizer rebuilds run after the new connector info is in place.
    /// </summary>
    public void RecreateFromRemoveTerrainBlock() {
        RecalculateMesh(this);
        BMF.RecalculateNeighbourRoofsMeshes(this.TerrainBlock);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        MainManager.TerrainManager.TerrainBlockVisManager.TryReCreateTerrainBlockVisualizerFloor(this.BuildConstructionInfoSingle);
    }

    /// <summary>
    /// Base destruction runs first. The piece then leaves the mesh manager, its chunk and neighbour
    /// roofs are queued for a rebuild, and the ground is unmarked if it was a foundation.
    /// </summary>
    public override void DestroyBuildComponent(long timeStamp) {
        base.DestroyBuildComponent(timeStamp);

        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateNeighbourRoofsMeshes(this.TerrainBlock);

        if (IsFoundation) {
            SetFoundationActive(false);
        }
    }


    /// <summary>
    /// Delegates to BMF with this piece's block as the target; the Vector3 endRotation is filled by
    /// BMF.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels) {
        return BMF.TryGetTerrainBlockBuildConstructionFloor(terrainBlockStart, this.TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    /// <summary>
    /// Asks BMF for a block next to this floor from which the mover, at its current block and TPNL,
    /// can work. The vector BMF fills is turned into a yaw with Quaternion.LookRotation, so it is
    /// used as a facing direction. When no block is found, null is returned and endRotation is left
    /// unchanged.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForNpcJobActionBuild(MoveController moveController, ref float endRotation, Func<TerrainBlock, bool> tfValidFunction = null) {
        Vector3 targetPosition = Vector3.zero;
        TerrainBlock terrainBlockToWorkAt = BMF.TryGetTerrainBlockBuildConstructionFloor(moveController.GetCurrentTerrainBlock(), this.TerrainBlock, moveController.TPNL, ref targetPosition, tfValidFunction, null);
        if (terrainBlockToWorkAt != null) {
            // eulerAngles.y is in degrees from 0 to 360; for example, a vector along +X gives 90.
            endRotation = Quaternion.LookRotation(targetPosition, Vector3.up).eulerAngles.y;
            return terrainBlockToWorkAt;
        }

        return null;
    }


    /// <summary>
    /// Same as the job variant but uses BMF's attack lookup. The creature's move controller is
    /// fetched twice, once for its current block and once for its TPNL.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForAttack(Creature creature, ref float endRotation, Func<TerrainBlock, bool> tfValidFunction) {
        Vector3 attackTargetPosition = Vector3.zero;
        TerrainBlock terrainBlockToAttackAt = BMF.TryGetTerrainBlockAttackConstructionFloor(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), this.TerrainBlock, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref attackTargetPosition, tfValidFunction, null);
        if (terrainBlockToAttackAt != null) {
            endRotation = Quaternion.LookRotation(attackTargetPosition, Vector3.up).eulerAngles.y;
            return terrainBlockToAttackAt;
        }

        return null;
    }




    /// <summary>
    /// Chooses the collider's physics layer. The normal layer is used when the roof is visible in
    /// the current transparent mode, or when the block is active and its chunk's y index is at most
    /// CAVE_TRANSPARENT_LAYER; otherwise the transparent layer is used. For example, if that
    /// constant were 2 and the roof were hidden, an active block in chunk y 1 would stay normal and
    /// one in chunk y 3 would turn transparent.
    /// </summary>
    public override void ResetTransparency() {
        BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);

        int caveTransparentLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

        // isHide already requires the roof to be hidden, so the branch below reduces to "roof
        // visible, or active and at or under the cave layer".
        bool isHide = TerrainBlock.IsActive && caveTransparentLayer >= TerrainBlock.TerrainChunk3Y.TerrainChunkIndex.y && !TransparentLayerManager.IsRoofVisible(buildTransparentMode);
        if (TransparentLayerManager.IsRoofVisible(buildTransparentMode) || isHide) {
            Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
        } else {
            Collider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
    }


    /// <summary>
    /// Looks up the build component on the block above. The test uses exact GetType equality, so
    /// types derived from BuildComponentWall or BuildComponentWindowFrame do not count, and no
    /// entry gives false.
    /// </summary>
    public void CheckIsWallFoundation() {
        BuildComponentBase BuildComponentTop = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(TerrainBlock));
        IsWallFoundation = BuildComponentTop != null && (BuildComponentTop.GetType() == typeof(BuildComponentWall) || BuildComponentTop.GetType() == typeof(BuildComponentWindowFrame));
    }
    /// <summary>
    /// Rebuilds the outline, chunk and neighbour roofs only when the wall state changed. For
    /// example, a wall added above flips false to true and triggers one rebuild; a second call with
    /// nothing changed does nothing.
    /// </summary>
    public void CheckFullWallFoundation() {
        // The old value is kept before CheckIsWallFoundation overwrites the field.
        bool isWallFoundation = IsWallFoundation;
        CheckIsWallFoundation();
        if (isWallFoundation != IsWallFoundation) {
            RecalculateMesh(this);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
            BMF.RecalculateNeighbourRoofsMeshes(this.TerrainBlock);
        }
    }

    /// <summary>
    /// Scratch slots for the eight neighbours of the foundation being recalculated: ZP front, XP
    /// right, ZM back and XM left, plus the diagonals ZPXP right-front, ZMXP right-back, ZMXM
    /// left-back and ZPXM left-front, as mapped by the TF lookups in RecalculateMesh. Because they
    /// are static, all instances share them and each RecalculateMesh call overwrites them; null
    /// counts as no neighbour.
    /// </summary>
    private static BuildComponentFoundation BuildComponentFoundationZP = null;
    private static BuildComponentFoundation BuildComponentFoundationXP = null;
    private static BuildComponentFoundation BuildComponentFoundationZM = null;
    private static BuildComponentFoundation BuildComponentFoundationXM = null;
    private static BuildComponentFoundation BuildComponentFoundationZPXP = null;
    private static BuildComponentFoundation BuildComponentFoundationZMXP = null;
    private static BuildComponentFoundation BuildComponentFoundationZMXM = null;
    private static BuildComponentFoundation BuildComponentFoundationZPXM = null;


    /// <summary>
    /// Recomputes roof info, then fills the neighbour slots and derives FoundationConnectorInfo
    /// from them. Visibility is set before CheckEntryValid filters the slots, so a neighbour with
    /// another item or wall state still hides the shared side face; the floor texture and the
    /// outline use the filtered slots. Outline checks run from fewer present neighbours to more,
    /// and the first match wins.
    /// </summary>
    public static void RecalculateMesh(BuildComponentFoundation buildComponentFoundation) {
        BMF.RecaluclateBuildRoofInfoSingle(ref buildComponentFoundation.BuildConstructionInfoSingle);

        BuildComponentFoundationZP = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockFrontBlock(buildComponentFoundation.TerrainBlock));
        BuildComponentFoundationXP = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockRightBlock(buildComponentFoundation.TerrainBlock));
        BuildComponentFoundationZM = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBackBlock(buildComponentFoundation.TerrainBlock));
        BuildComponentFoundationXM = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockLeftBlock(buildComponentFoundation.TerrainBlock));

        BuildComponentFoundationZPXP = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockRightFrontBlock(buildComponentFoundation.TerrainBlock));
        BuildComponentFoundationZMXP = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockRightBackBlock(buildComponentFoundation.TerrainBlock));
        BuildComponentFoundationZMXM = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockLeftBackBlock(buildComponentFoundation.TerrainBlock));
        BuildComponentFoundationZPXM = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockLeftFrontBlock(buildComponentFoundation.TerrainBlock));

        CheckVisibility(buildComponentFoundation);

        // Filtering changes the slots through ref, so every check below sees only neighbours with
        // the same item and the same wall state.
        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationZP);
        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationXP);
        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationZM);
        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationXM);

        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationZPXP);
        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationZMXP);
        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationZMXM);
        CheckEntryValid(buildComponentFoundation, ref BuildComponentFoundationZPXM);


        CreateTextureIndex(buildComponentFoundation);

        // Every mix of the eight slots is matched by one of the checks below, except when all
        // eight are present.
        Answer answer;
        answer = CheckSingle();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }
        answer = CheckOneOpen();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }

        answer = CheckTwoOpenCorner();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }

        answer = CheckTwoOpenParallel();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }

        answer = CheckThreeOpen();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }

        answer = Check4Points();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }

        answer = Check3Points();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }

        answer = Check2Points();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }

        answer = Check1Points();
        if (!answer.IsNull()) {
            SetMaterial(buildComponentFoundation, answer);
            return;
        }
        // Reached only when all eight neighbours are present: outline index 0, rotation 0.
        SetMaterial(buildComponentFoundation);
    }


    /// <summary>
    /// Copies a matched Answer into the outline texture index and rotation.
    /// </summary>
    private static void SetMaterial(BuildComponentFoundation buildComponentFoundation, Answer answer) {
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureOutlineIndex = answer.Index;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureOutlineRotationIndex = answer.Rotation;
    }

    private static void SetMaterial(BuildComponentFoundation buildComponentFoundation) {
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureOutlineIndex = 0;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureOutlineRotationIndex = 0;
    }

    /// <summary>
    /// Floor texture index from the front (ZP) and back (ZM) slots and the parity of the block's z
    /// index. Neither present gives 0 or 3, front only gives 1 or 4, back only gives 2 or 5, and
    /// both give 7 or 6; the first value is for even z. For example, z = 5 with only a front
    /// neighbour gives 4. In C#, -3 % 2 is -1, so negative odd rows also take the second value.
    /// </summary>
    private static void CreateTextureIndex(BuildComponentFoundation buildComponentFoundation) {
        if (IsBorderFrontBack()) {
            buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureFloorIndex = buildComponentFoundation.TerrainBlock.TerrainBlockIndex.z % 2 == 0 ? 0 : 3;
        } else if (IsBorderBack()) {
            buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureFloorIndex = buildComponentFoundation.TerrainBlock.TerrainBlockIndex.z % 2 == 0 ? 1 : 4;
        } else if (IsBorderFront()) {
            buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureFloorIndex = buildComponentFoundation.TerrainBlock.TerrainBlockIndex.z % 2 == 0 ? 2 : 5;
        } else {
            // The order is reversed here: even rows get 7, odd rows get 6.
            buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.TextureFloorIndex = buildComponentFoundation.TerrainBlock.TerrainBlockIndex.z % 2 == 0 ? 7 : 6;
        }
    }

    /// <summary>
    /// Sets two groups of face flags. FoundationConnectorInfo always shows top and bottom, and
    /// shows a side only where that side slot is empty. FoundationConnectorInfoT shows the top but
    /// never the bottom, and shows a side only where the neighbouring terrain block exists and is
    /// not active; a null block hides that side.
    /// </summary>
    private static void CheckVisibility(BuildComponentFoundation buildComponentFoundation) {
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleTop = true;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleBottom = true;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleFront = BuildComponentFoundationZP == null;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleRight = BuildComponentFoundationXP == null;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleBack = BuildComponentFoundationZM == null;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleLeft = BuildComponentFoundationXM == null;

        TerrainBlock terrainBlockFoundationFront = TF.TerrainBlockFrontBlock(buildComponentFoundation.TerrainBlock);
        TerrainBlock terrainBlockFoundationRight = TF.TerrainBlockRightBlock(buildComponentFoundation.TerrainBlock);
        TerrainBlock terrainBlockFoundationBack = TF.TerrainBlockBackBlock(buildComponentFoundation.TerrainBlock);
        TerrainBlock terrainBlockFoundationLeft = TF.TerrainBlockLeftBlock(buildComponentFoundation.TerrainBlock);

        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleTop = true;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleBottom = false;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleFront = terrainBlockFoundationFront != null && !terrainBlockFoundationFront.IsActive;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleRight = terrainBlockFoundationRight != null && !terrainBlockFoundationRight.IsActive;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleBack = terrainBlockFoundationBack != null && !terrainBlockFoundationBack.IsActive;
        buildComponentFoundation.BuildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleLeft = terrainBlockFoundationLeft != null && !terrainBlockFoundationLeft.IsActive;
    }


    /// <summary>
    /// Clears a slot through ref when its foundation has a different ItemBuildComponent (compared
    /// with !=) or a different IsWallFoundation. Mixed items, or wall and non-wall foundations, are
    /// therefore never joined into one outline.
    /// </summary>
    private static void CheckEntryValid(BuildComponentFoundation buildComponentFoundation, ref BuildComponentFoundation buildComponentFoundationToCheck) {
        if (buildComponentFoundationToCheck != null && buildComponentFoundationToCheck.ItemBuildComponent != buildComponentFoundation.ItemBuildComponent) {
            buildComponentFoundationToCheck = null;
        }


        if (buildComponentFoundationToCheck != null && buildComponentFoundation.IsWallFoundation != buildComponentFoundationToCheck.IsWallFoundation) {
            buildComponentFoundationToCheck = null;
        }
    }

    /// <summary>
    /// Per-slot requirement for CheckStructure: TRUE needs a neighbour, FALSE needs none, and EGAL
    /// accepts either.
    /// </summary>
    enum CHECK {
        TRUE,
        FALSE,
        EGAL
    }


    /// <summary>
    /// Outline texture index and rotation. Index -1 marks no match, which IsNull tests; the
    /// rotations used here run from 1 to 4.
    /// </summary>
    private struct Answer {
        public int Index;
        public int Rotation;

        public Answer(int index, int rotation) {
            Index = index;
            Rotation = rotation;
        }

        public bool IsNull() {
            return Index == -1;
        }
    }

    /// <summary>
    /// No side neighbours, with diagonals not checked: index 0, rotation 1.
    /// </summary>
    private static Answer CheckSingle() {
        if (CheckStructure(CHECK.FALSE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(0, 1);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// Exactly one side neighbour gives index 1; rotation is 2 for front, 3 for right, 4 for back
    /// and 1 for left.
    /// </summary>
    private static Answer CheckOneOpen() {
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(1, 2);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(1, 3);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(1, 4);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(1, 1);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// Two adjacent sides, where the diagonal between them decides the index: present gives 2,
    /// absent gives 5. Rotation is 2 for front+right (diagonal ZPXP), 3 for right+back (ZMXP), 4
    /// for back+left (ZMXM) and 1 for left+front (ZPXM). Other diagonals are ignored.
    /// </summary>
    private static Answer CheckTwoOpenCorner() {
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(2, 2);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.EGAL, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(2, 3);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.TRUE, CHECK.EGAL)) {
            return new Answer(2, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.EGAL, CHECK.TRUE)) {
            return new Answer(2, 1);
        }

        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE, CHECK.EGAL, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(5, 2);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.EGAL, CHECK.FALSE, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(5, 3);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.FALSE, CHECK.EGAL)) {
            return new Answer(5, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.EGAL, CHECK.FALSE)) {
            return new Answer(5, 1);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// Two opposite sides with diagonals not checked: front and back give index 3 with rotation 2,
    /// and right and left give index 3 with rotation 3.
    /// </summary>
    private static Answer CheckTwoOpenParallel() {
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(3, 2);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(3, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(3, 4);
        }
        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(3, 1);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// Three sides, one missing; rotation is 2, 3, 4 or 1 when the missing side is front, right,
    /// back or left. Only the two diagonals away from the gap are checked: both present gives 4,
    /// both absent gives 6, and one present gives 7 or 8. For example, with front missing,
    /// right-back absent and left-back present give (7, 2), while the reverse gives (8, 2).
    /// </summary>
    private static Answer CheckThreeOpen() {
        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL)) {
            return new Answer(4, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.TRUE, CHECK.TRUE)) {
            return new Answer(4, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.TRUE)) {
            return new Answer(4, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(4, 1);
        }

        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.FALSE, CHECK.FALSE, CHECK.EGAL)) {
            return new Answer(6, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(6, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.EGAL, CHECK.EGAL, CHECK.FALSE)) {
            return new Answer(6, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(6, 1);
        }

        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.FALSE, CHECK.TRUE, CHECK.EGAL)) {
            return new Answer(7, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(7, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.FALSE)) {
            return new Answer(7, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(7, 1);
        }

        if (CheckStructure(CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.TRUE, CHECK.FALSE, CHECK.EGAL)) {
            return new Answer(8, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.EGAL, CHECK.EGAL, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(8, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.EGAL, CHECK.EGAL, CHECK.TRUE)) {
            return new Answer(8, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.EGAL, CHECK.EGAL)) {
            return new Answer(8, 1);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// All four sides and no diagonals: index 9, rotation 1.
    /// </summary>
    private static Answer Check4Points() {
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(9, 1);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// All four sides plus exactly one diagonal gives index 10; rotation is 2 for ZPXP, 3 for ZMXP,
    /// 4 for ZMXM and 1 for ZPXM.
    /// </summary>
    private static Answer Check3Points() {
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(10, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(10, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(10, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(10, 1);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// All four sides plus two diagonals. Adjacent diagonals give index 11: ZMXP+ZMXM gives
    /// rotation 2, ZMXM+ZPXM gives 3, ZPXP+ZPXM gives 4, and ZPXP+ZMXP gives 1. Opposite diagonals
    /// give index 12: ZMXP+ZPXM gives rotation 2, and ZPXP+ZMXM gives rotation 3.
    /// </summary>
    private static Answer Check2Points() {

        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(11, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE)) {
            return new Answer(11, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(11, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.FALSE)) {
            return new Answer(11, 1);
        }

        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(12, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(12, 3);
        }
        return new Answer(-1, -1);
    }

    /// <summary>
    /// All four sides with exactly one diagonal missing gives index 13; rotation is 2 when ZMXM is
    /// missing, 3 for ZPXM, 4 for ZPXP and 1 for ZMXP.
    /// </summary>
    private static Answer Check1Points() {
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE)) {
            return new Answer(13, 2);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE)) {
            return new Answer(13, 3);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE)) {
            return new Answer(13, 4);
        }
        if (CheckStructure(CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.TRUE, CHECK.FALSE, CHECK.TRUE, CHECK.TRUE)) {
            return new Answer(13, 1);
        }
        return new Answer(-1, -1);
    }


    /// <summary>
    /// Front and back slots both empty; side slots are ignored.
    /// </summary>
    private static bool IsBorderFrontBack() {
        if (CheckStructure(CHECK.FALSE, CHECK.EGAL, CHECK.FALSE, CHECK.EGAL)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Back slot filled and front slot empty.
    /// </summary>
    private static bool IsBorderFront() {
        if (CheckStructure(CHECK.FALSE, CHECK.EGAL, CHECK.TRUE, CHECK.EGAL)) {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Front slot filled and back slot empty.
    /// </summary>
    private static bool IsBorderBack() {
        if (CheckStructure(CHECK.TRUE, CHECK.EGAL, CHECK.FALSE, CHECK.EGAL)) {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Tests the four side slots against their CHECK values, reading the static slots that
    /// RecalculateMesh filled and filtered.
    /// </summary>
    private static bool CheckStructure(CHECK zp, CHECK xp, CHECK zm, CHECK xm) {
        return (zp == CHECK.EGAL ? true : (zp == CHECK.TRUE ? BuildComponentFoundationZP != null : BuildComponentFoundationZP == null))
            && (xp == CHECK.EGAL ? true : (xp == CHECK.TRUE ? BuildComponentFoundationXP != null : BuildComponentFoundationXP == null))
            && (zm == CHECK.EGAL ? true : (zm == CHECK.TRUE ? BuildComponentFoundationZM != null : BuildComponentFoundationZM == null))
            && (xm == CHECK.EGAL ? true : (xm == CHECK.TRUE ? BuildComponentFoundationXM != null : BuildComponentFoundationXM == null));
    }

    /// <summary>
    /// Adds the four diagonal slots after the side test; &amp;&amp; stops at the first slot that
    /// fails.
    /// </summary>
    private static bool CheckStructure(CHECK zp, CHECK xp, CHECK zm, CHECK xm, CHECK zpxp, CHECK zmxp, CHECK zmxm, CHECK zpxm) {
        return CheckStructure(zp, xp, zm, xm)
            && (zpxp == CHECK.EGAL ? true : (zpxp == CHECK.TRUE ? BuildComponentFoundationZPXP != null : BuildComponentFoundationZPXP == null))
            && (zmxp == CHECK.EGAL ? true : (zmxp == CHECK.TRUE ? BuildComponentFoundationZMXP != null : BuildComponentFoundationZMXP == null))
            && (zmxm == CHECK.EGAL ? true : (zmxm == CHECK.TRUE ? BuildComponentFoundationZMXM != null : BuildComponentFoundationZMXM == null))
            && (zpxm == CHECK.EGAL ? true : (zpxm == CHECK.TRUE ? BuildComponentFoundationZPXM != null : BuildComponentFoundationZPXM == null));
    }
}
