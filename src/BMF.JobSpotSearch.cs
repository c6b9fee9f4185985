/*
 * Finds a walkable block from which work on a build component can be done, and checks placement
 * rules for pending build components. The public TryGet methods each try a fixed sequence of
 * vertical offsets and radii around the component's block and stop at the first hit. Each attempt
 * goes through Make, which gathers candidates with AddTerrainBocksSearchJob, orders them from the
 * start block with SortBlocks, and picks one with SearchBlock. SearchBlock sets endRotation to the
 * unit direction from the chosen block to the component block, and adds navigation levels that
 * have no path into the caller's invalidTerrainNavLevels, so later attempts in the same sequence
 * skip them. Candidates live in the shared static lists terrainBlocksNpcJob and
 * terrainBlocksWallSearch, which are cleared and refilled on every attempt, so one search must
 * finish before another starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class BMF
{
	public enum WALL_TYPE
	{
		WALL,
		WIN,
		DOOR
	}

    /// <summary>
    /// A pending component counts as stable when, for each affected block that IsConnectorOfRight
    /// accepts, the block directly below is walkable. The first such connector over a non-walkable
    /// block returns false. A null component returns false, and one with no affected blocks returns
    /// true.
    /// </summary>
    public static bool NJIsBuildComponentPreStable(BuildComponentPre buildComponentPre)
    {
        if (buildComponentPre == null) return false;
        foreach (TerrainBlock t in buildComponentPre.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            BuildComponentBase.CONNECTOR_TYPE tempConnectorType = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(t, null);
            if (IsConnectorOfRight(tempConnectorType))
            {
                TerrainBlock tDown = TF.TerrainBlockBottomBlock(t);
                if (!tDown.IsWalkable) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only door frames are checked; any other pending type passes at once. A door frame is valid
    /// when at least one of its front, right, back and left neighbours holds a wall or a window
    /// frame, so a door frame with none of these beside it returns false.
    /// </summary>
    public static bool NJIsBuildComponentPreValidAsDoorFrame(BuildComponentPre buildComponentPre)
    {

        if (buildComponentPre.GetType() != typeof(BuildComponentPreDoorFrame)) return true;
        BuildComponentBase bfront = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockFrontBlock(buildComponentPre.TerrainBlock));
        BuildComponentBase bright = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightBlock(buildComponentPre.TerrainBlock));
        BuildComponentBase bback = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBackBlock(buildComponentPre.TerrainBlock));
        BuildComponentBase bleft = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftBlock(buildComponentPre.TerrainBlock));
        if (!IsBuildComponentOfType(bfront, new Type[] { typeof(BuildComponentWall), typeof(BuildComponentWindowFrame) })) bfront = null;
        if (!IsBuildComponentOfType(bright, new Type[] { typeof(BuildComponentWall), typeof(BuildComponentWindowFrame) })) bright = null;
        if (!IsBuildComponentOfType(bback, new Type[] { typeof(BuildComponentWall), typeof(BuildComponentWindowFrame) })) bback = null;
        if (!IsBuildComponentOfType(bleft, new Type[] { typeof(BuildComponentWall), typeof(BuildComponentWindowFrame) })) bleft = null;

        if ( bfront != null || bright != null || bback != null || bleft != null )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the block's component only when its exact runtime type is one of the four listed
    /// roof and chimney types, and null otherwise. Because GetType is compared for equality,
    /// subclasses of those types are not matched.
    /// </summary>
    public static BuildComponentBase IsBuildComponentOfAnyRoof(TerrainBlock terrainBlock)
    {
        BuildComponentBase billd = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlock);
        if (billd == null) return null;
        if (billd.GetType() == typeof(BuildComponentRoof) || billd.GetType() == typeof(BuildComponentChimney) || billd.GetType() == typeof(BuildComponentPreRoof) || billd.GetType() == typeof(BuildComponentPreChimney))
        {
            return billd;
        }
        return null;
    }

    /// <summary>
    /// Matches Func&lt;TerrainBlock, bool&gt; so it can be handed to the search methods as
    /// tfValidFunction, where it rejects null blocks and blocks that are on fire.
    /// </summary>
    public static bool TFValidFunctionNoFireBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null) return false;
        if (terrainBlock.IsOnFire) return false;
        return true;
    }

    /// <summary>
    /// Makes a single attempt: the radius-1 border around the block one below the component block.
    /// </summary>
    public static TerrainBlock TryGetTerrainBlockSourounding(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock useBlock = null;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -1, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        return useBlock;
    }

    /// <summary>
    /// Collects the radius-1 border and then the radius-2 border around the block below the
    /// component, each sorted on its own, so every radius-1 candidate is tried before any radius-2
    /// one, even a nearer one. The copy into terrainBlocksWallSearch is needed because SortBlocks
    /// reorders terrainBlocksNpcJob in place and that list is cleared for the next ring. If
    /// SearchBlock finds nothing, only the radius-1 border is rebuilt and passed to
    /// TryGetTerrainBlockBuildComponentOther.
    /// </summary>
    public static TerrainBlock TryGetTerrainBlockSouroundingWall(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock useBlock = null;
        terrainBlocksWallSearch.Clear();
        terrainBlocksNpcJob.Clear();
        AddTerrainBocksSearchJob(TF.GetTerrainBlockAtIndex(terrainBlockBC.TerrainBlockIndex + new Vector3Int(0, -1, 0)), 1, terrainBlocksNpcJob);
        SortBlocks(terrainBlockStart, terrainBlocksNpcJob);
        foreach (TerrainBlock tBlock in terrainBlocksNpcJob)
        {
            terrainBlocksWallSearch.Add(tBlock);
        }
        terrainBlocksNpcJob.Clear();
        AddTerrainBocksSearchJob(TF.GetTerrainBlockAtIndex(terrainBlockBC.TerrainBlockIndex + new Vector3Int(0, -1, 0)), 2, terrainBlocksNpcJob);
        SortBlocks(terrainBlockStart, terrainBlocksNpcJob);
        foreach (TerrainBlock tBlock in terrainBlocksNpcJob)
        {
            terrainBlocksWallSearch.Add(tBlock);
        }
        useBlock = SearchBlock(terrainBlockStart, terrainBlockBC, tpnl, ref endRotation, terrainBlocksWallSearch, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock == null)
        {
            terrainBlocksWallSearch.Clear();
            terrainBlocksNpcJob.Clear();
            AddTerrainBocksSearchJob(TF.GetTerrainBlockAtIndex(terrainBlockBC.TerrainBlockIndex + new Vector3Int(0, -1, 0)), 1, terrainBlocksNpcJob);
            SortBlocks(terrainBlockStart, terrainBlocksNpcJob);
            foreach (TerrainBlock tBlock in terrainBlocksNpcJob)
            {
                terrainBlocksWallSearch.Add(tBlock);
            }
            useBlock = TryGetTerrainBlockBuildComponentOther(terrainBlockStart, terrainBlocksWallSearch, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        }
        return useBlock;
    }

    /// <summary>
    /// Lets neighbouring build components supply the spot. For each candidate, in list order, it
    /// takes the component on the block above and asks GetValidTerrainBlockForNpcBuildBase for a
    /// block. The first non-null answer wins, and endRotation is whatever that call leaves. It
    /// returns null when no candidate has a component above it or none of them answers.
    /// </summary>
    public static TerrainBlock TryGetTerrainBlockBuildComponentOther(TerrainBlock terrainBlockStart, List<TerrainBlock> terrainBlocks, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        foreach(TerrainBlock tempB in terrainBlocks)
        {
            BuildComponent billd = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(tempB));
            if (billd != null)
            {
                TerrainBlock tb = billd.GetValidTerrainBlockForNpcBuildBase(terrainBlockStart, tpnl, ref endRotation, invalidTerrainNavLevels);
                if (tb != null)
                {
                    return tb;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Tries the radius-1 border at the component's own height, then radius 0 at the same centre.
    /// </summary>
    public static TerrainBlock TryGetTerrainBlockAttackConstructionFloor(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock useBlock = null;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, 0, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, 0, 0), 0, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        return useBlock;
    }

    /// <summary>
    /// Widens the border around the block one below the component from radius 1 to 3, stopping at
    /// the first radius that yields a block.
    /// </summary>
    public static TerrainBlock TryGetTerrainBlockBuildBattlement(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock useBlock = null;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -1, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -1, 0), 2, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -1, 0), 3, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        return useBlock;
    }

    /// <summary>
    /// Tries radius 1 at the component's height, then radius 1, 2 and 3 three blocks lower, then
    /// radius 0 three lower, then radius 0 at the component's height. Only when all six fail does
    /// the last call repeat radius 1 at the component's height with isSearchBCNear set, which adds
    /// the TryGetTerrainBlockBuildComponentOther fallback.
    /// </summary>
    public static TerrainBlock TryGetTerrainBlockBuildConstructionFloor(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock useBlock = null;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, 0, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -3, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -3, 0), 2, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -3, 0), 3, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -3, 0), 0, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, 0, 0), 0, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        if (useBlock == null)
        {
            useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, 0, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels, true);
            if (useBlock != null) return useBlock;
        }
        return useBlock;
    }
    /// <summary>
    /// Follows the floor search's pattern but goes four blocks lower, with no radius-0 or component
    /// fallbacks: radius 1 at the component's height, then radius 1, 2 and 3 at offset (0, -4, 0).
    /// </summary>
    public static TerrainBlock TryGetTerrainBlockBuildConstructionLP(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock useBlock = null;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, 0, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -4, 0), 1, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -4, 0), 2, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        useBlock = Make(terrainBlockStart, terrainBlockBC, tpnl, new Vector3Int(0, -4, 0), 3, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        if (useBlock != null) return useBlock;
        return useBlock;
    }

    /// <summary>
    /// Runs one search attempt. The centre is the block at the component's index plus offset: with
    /// offset (0, -3, 0) and the component at (5, 10, 7), the centre is (5, 7, 7). The candidates
    /// are that centre's border at the given radius, sorted from the start block. With
    /// isSearchBCNear set and no usable candidate found, the same candidates are rebuilt and passed
    /// to TryGetTerrainBlockBuildComponentOther.
    /// </summary>
    private static TerrainBlock Make(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, Vector3Int offset, int radius, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels, bool isSearchBCNear = false)
    {
        // Clearing comes first because the list is shared static state; without it, leftovers from
        // an earlier attempt would be searched again.
        terrainBlocksNpcJob.Clear();
        AddTerrainBocksSearchJob( TF.GetTerrainBlockAtIndex(terrainBlockBC.TerrainBlockIndex + offset), radius, terrainBlocksNpcJob);
        SortBlocks(terrainBlockStart, terrainBlocksNpcJob);

        TerrainBlock useBlock = SearchBlock(terrainBlockStart, terrainBlockBC, tpnl, ref endRotation, terrainBlocksNpcJob, tfValidFunction, invalidTerrainNavLevels);

        if (isSearchBCNear && useBlock == null)
        {
            terrainBlocksNpcJob.Clear();
            AddTerrainBocksSearchJob(TF.GetTerrainBlockAtIndex(terrainBlockBC.TerrainBlockIndex + offset), radius, terrainBlocksNpcJob);
            SortBlocks(terrainBlockStart, terrainBlocksNpcJob);
            useBlock = TryGetTerrainBlockBuildComponentOther(terrainBlockStart, terrainBlocksNpcJob, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
        }

        return useBlock;
    }

    /// <summary>
    /// Appends rather than replaces, so callers clear the target list first.
    /// TF.GetTerrainBlocksInYRadiusBorder decides which blocks make up the border.
    /// </summary>
    private static void AddTerrainBocksSearchJob(TerrainBlock terrainBlockStart, int radius, List<TerrainBlock> terrainBlocks)
    {
        List<TerrainBlock> tempBlocks = TF.GetTerrainBlocksInYRadiusBorder(terrainBlockStart, radius);
        foreach (TerrainBlock t in tempBlocks)
        {
            terrainBlocks.Add(t);
        }
    }

    /// <summary>
    /// Loads every block and its index into the shared TDistanceSearch, runs a 3D search from the
    /// start block's index, then writes the members back over the same list by position. The
    /// caller's list ends up in the order TDistanceSearch leaves its members.
    /// </summary>
    private static void SortBlocks(TerrainBlock terrainBlockStart, List<TerrainBlock> terrainBlocks)
    {
        // TDistanceSearch is static and reused, so it must be emptied before each sort.
        TDistanceSearch.Clear();
        for (int i = 0; i < terrainBlocks.Count; i++)
        {
            TDistanceSearch.Add(terrainBlocks[i], terrainBlocks[i].TerrainBlockIndex, 0f);
        }
        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D, false);
        int endSortList = 0;
        foreach (TDistanceMember tDistanceMember in TDistanceSearch.TDistanceMembers)
        {
            terrainBlocks[endSortList++] = (TerrainBlock)tDistanceMember.ReferencedObject;
        }
    }

    /// <summary>
    /// Walks the sorted candidates and prefers the first one whose top block carries no pending
    /// build component. If every reachable candidate is covered, it returns the first reachable
    /// one, and it returns null when none is reachable. A candidate is dropped when it is null, not
    /// walkable, rejected by tfValidFunction, or when its highest navigation level is already in
    /// invalidTerrainNavLevels.
    /// </summary>
    private static TerrainBlock SearchBlock(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockBC, uint tpnl, ref Vector3 endRotation, List<TerrainBlock> terrainBlocks, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock useBlock = null;
        TerrainBlock useBlockWithoutBuildComponentPre = null;
        foreach (TerrainBlock tempB in terrainBlocks)
        {
            if (tempB == null) continue;
            if (!tempB.IsWalkable) continue;
            if (tfValidFunction != null)
            {
                if (!tfValidFunction(tempB)) continue;
            }
            if(invalidTerrainNavLevels != null)
            {
                TerrainNavLevel highestNavLevel = TerrainNavigationManager.GetHighestTerrainNavLevel(tempB.TerrainNavLevel);
                if(highestNavLevel != null)
                {
                    if(invalidTerrainNavLevels.Contains(highestNavLevel))
                    {
                        continue;
                    }
                }
            }
            // A failed path check adds the candidate's highest navigation level to the caller's
            // set, so later candidates on that level, and later attempts that share the set, skip
            // the path query. A null set turns this off.
            if (!TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart, tempB, tpnl))
            {
                if (invalidTerrainNavLevels != null)
                {
                    TerrainNavLevel highestNavLevel = TerrainNavigationManager.GetHighestTerrainNavLevel(tempB.TerrainNavLevel);
                    if (highestNavLevel != null)
                    {
                        invalidTerrainNavLevels.Add(highestNavLevel);
                    }
                }
                continue;
            }
            // Keeps the first reachable block and its facing as a fallback; endRotation is
            // overwritten below if a block without a pending component turns up.
            if (useBlock == null)
            {
                useBlock = tempB;
                // endRotation is a unit direction, not angles: with global positions (0, 0, 0) for
                // the candidate and (3, 0, 4) for the component, it becomes (0.6, 0, 0.8).
                endRotation = (TF.GetTerrainBlockGlobalPosition(terrainBlockBC) - TF.GetTerrainBlockGlobalPosition(tempB)).normalized;
            }
            // A pending component on the block above makes this a second-choice spot, so the loop
            // keeps looking.
            BuildComponentPre temp = MainManager.TerrainBlockInfoDataBase.IsBlockByAnyBuildComponentPre(TF.TerrainBlockTopBlock(tempB));
            if (temp != null) continue;
            useBlockWithoutBuildComponentPre = tempB;
            endRotation = (TF.GetTerrainBlockGlobalPosition(terrainBlockBC) - TF.GetTerrainBlockGlobalPosition(tempB)).normalized;
            break;
        }
        if (useBlockWithoutBuildComponentPre != null) return useBlockWithoutBuildComponentPre;
        return useBlock;
    }

    /// <summary>
    /// Accepts a block that is active or that holds a BuildComponentFoundation or
    /// BuildComponentPreFoundation.
    /// </summary>
    public static bool IsValidFloorBlockPowerCable(TerrainBlock t)
    {
        BuildComponentBase bBase = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(t);
        return t.IsActive || bBase is BuildComponentFoundation || bBase is BuildComponentPreFoundation;
    }

    /// <summary>
    /// Applies the same test as IsValidFloorBlockPowerCable, but to the block below the given one,
    /// so a connector is judged by what it stands on.
    /// </summary>
    public static bool IsValidFloorBlockConnector(TerrainBlock t)
    {
        t = TF.TerrainBlockBottomBlock(t);
        BuildComponentBase bBase = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(t);
        return t.IsActive || bBase is BuildComponentFoundation || bBase is BuildComponentPreFoundation;
    }

    public static void ReAssignBuildComponent(BuildComponent buildComponent, int ownerID = -1)
    {
        // Removing before the owner reset and adding back afterwards lets the structure manager
        // re-file the component under its new owner. The owner is set to the given ownerID.
        int pev = buildComponent.NTIdentity.OwnerID;
        AIMapPointStructureManager.RemoveBuildComponent(buildComponent);
        buildComponent.NTIdentity.ResetOwnerID(ownerID);
        AIMapPointStructureManager.AddBuildComponent(buildComponent);
    }

    public static Dictionary<string, BuildPowerCableInfoSingle> dictBuildPowerCableInfoSingle = new Dictionary<string, BuildPowerCableInfoSingle>();
    /// <summary>
    /// Construction tiles planned in the current pass, by block, so neighbours planned together can see each other.
    /// </summary>
    public static Dictionary<TerrainBlock, BuildConstructionInfoSingle> BUILD_CONSTRUCTION_INFOS = new Dictionary<TerrainBlock, BuildConstructionInfoSingle>();
}
