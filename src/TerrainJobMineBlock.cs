/*
 * Mines either a set of terrain blocks or a single rock. Init highlights the blocks in the owner's
 * mining colour. For plain blocks it sizes progress to the blocks' summed mine value and clears
 * their grass. For a rock it looks up the rock and takes its progress controller. Destroy puts the
 * grass back and removes the highlight. Load rebuilds the blocks, runs Init, then restores
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainJobMineBlock : TerrainJobBase
{
    /// <summary>
    /// Set by AddTerrainBlocks or Load before Init, which branches on it.
    /// </summary>
    public bool IsRock;
    public TerrainRock TerrainRock;
    /// <summary>
    /// For a rock, only the first block passed in is kept.
    /// </summary>
    public List<TerrainBlock> TerrainBlocks = new List<TerrainBlock>();
    public TerrainBlock TerrainBlockIndicator;
    public NTProgressController NTProgressController = new NTProgressController();

    public override void Init()
    {
        MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockViszualizer(TerrainBlocks,
            AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorTerrainJobMineBlock,
            TerrainMineManager.TYPE.MINE);

        if (!IsRock)
        {
            float allMineValue = 0f;
            foreach (var terrainBlock in TerrainBlocks)
            {
                allMineValue += terrainBlock.TerrainBlockTypeInfo.MineValue;
                // ReInit is called with the running total after each block, so the last call
                // leaves the full sum: values 2, 3 and 5 give 2, then 5, then 10. An empty list
                // never calls it.
                NTProgressController.ReInit(allMineValue);

                TerrainGrassManager.RemoveTerrainGrassOnTerrainBlock(terrainBlock);
            }
        }
        else
        {
            // Needs at least one block; the rock is found by its first block.
            TerrainRock = MainManager.TerrainBlockInfoDataBase
                .GetEntryAsType<TerrainRock>(TerrainBlocks[0]);

            // When no rock entry exists, the job keeps its own controller and logs an error.
            if (TerrainRock != null)
                NTProgressController = TerrainRock.NTProgressController;
            else
                Log.Writeln(Log.ERROR, "ROCK NOT EXISTING " + TerrainBlocks[0].TerrainBlockIndex);
        }
    }

    public void AddTerrainBlocks(List<TerrainBlock> terrainBlocks, bool isRock)
    {
        IsRock = isRock;

        // Non-rock jobs keep the caller's list itself rather than a copy.
        if (isRock)
            TerrainBlocks.Add(terrainBlocks[0]);
        else
            TerrainBlocks = terrainBlocks;
    }

    /// <summary>
    /// As the rocks stick around longer we need to add custom logic.
    /// A rock will never become invalid, if the player mined without selection (squares).
    /// By doing so, the player can kill the target by manual mining or do not have to manual mine at all.
    /// </summary>
    public bool IsStillValid()
    {
        // A block job stays valid while any block is active, so three mined blocks and one left
        // still count as valid.
        for (int i = 0; i < TerrainBlocks.Count; i++)
        {
            if (TerrainBlocks[i].IsActive)
                return true;
        }
        // With no active block left, only rock jobs stay valid.
        return IsRock;
    }

    public override void Destroy()
    {
        if (IsRock == false)
        {
            // Puts back the grass that Init removed from each block.
            foreach (var terrainBlock in TerrainBlocks)
                TerrainGrassManager.TryAddTerrainGrassBuildComponent(terrainBlock);
        }

        base.Destroy();
        MainManager.TerrainManager.TerrainBlockVisManager
        .RemoveTerrainBlockViszualizer(TerrainBlocks, TerrainMineManager.TYPE.MINE);
    }

#region SAVE LOAD

    public void Load(SaveTerrainJobMineBlock save)
    {
        IsRock = save.IsRock;
        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);
        NTRefID = save.NTRefID;

        // TerrainBlockIndicator is resolved here and used by GetTerrainBlockTarget to search for a
        // reachable block.
        TerrainBlockIndicator = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockIndicator);
        for (int i = 0; i < save.TerrainBlocks.Count; i++)
        {
            TerrainBlocks.Add(NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlocks[i]));
        }

        Init();
        // Restored after Init, whose ReInit calls or controller swap would otherwise replace the
        // saved progress.
        NTProgressController.Load(save.SaveNTProgressController);
    }

    public SaveTerrainJobMineBlock Save()
    {
        SaveTerrainJobMineBlock save = new SaveTerrainJobMineBlock();
        save.IsRock = IsRock;
        save.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity);
        save.NTRefID = NTRefID;
        save.SaveNTProgressController = NTProgressController.Save();

        save.TerrainBlockIndicator = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockIndicator);
        for (int i = 0; i < TerrainBlocks.Count; i++)
        {
            save.TerrainBlocks.Add(NTIdentityManager.GetTerrainBlockNTID(TerrainBlocks[i]));
        }
        return save;
    }

#endregion SAVE LOAD

    /// <summary>
    /// Returns the block that the mover should work from and writes the facing angle into
    /// endRotation. Block jobs search around the indicator, and rock jobs search around the rock's
    /// block, falling back to the indicator when no rock was found.
    /// </summary>
    public TerrainBlock GetTerrainBlockTarget(MoveController moveController, ref float endRotation)
    {
        if (IsRock == false)
        {
            TerrainBlock tb = TF.SearchTerrainBlocksAroundTerrainBlockForCave(
            moveController, TerrainBlockIndicator, ref endRotation);
            return tb;
        }
        else
        {
            TerrainBlock tb = TF.SearchTerrainBlocksAroundTerrainRock(moveController,
            TerrainRock == null ? TerrainBlockIndicator : TerrainRock.TerrainBlock, ref endRotation);
            return tb;
        }
    }
}
