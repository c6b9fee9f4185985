/*
 * Picks roaming, directional and fleeing destinations for creatures by walking the terrain
 * navigation graph, and also searches that graph breadth first within a hop radius. Chosen
 * destinations are reserved in a reference-counted table. Every path search hands its walked path
 * to TryGetRightPathBlock, which picks the farthest block that is not reserved and that passes the
 * active filters. Those filters are static flags set around a search. All searches share static
 * scratch lists and the IsMarkedPathSearch marks on nav levels, so they must not run concurrently
 * or re-enter each other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;

public static class AIPathManager {

    /// <summary>
    /// Counts reservations per block as a path end; a block with no reservation has no key, so
    /// ContainsKey alone tells whether the block is taken.
    /// </summary>
    public static Dictionary<TerrainBlock, int> UsedTerraniPathEnds = new Dictionary<TerrainBlock, int>();

    /// <summary>
    /// Sums the counts, so a block reserved twice adds 2, not 1.
    /// </summary>
    public static int GetAllEnds()
    {
        int count = 0;
        foreach (KeyValuePair<TerrainBlock, int> usedTerraniPathEnd in UsedTerraniPathEnds)
        {
            count += usedTerraniPathEnd.Value;
        }
        return count;
    }

    /// <summary>
    /// A missing key starts at 0, so the first reservation leaves a count of 1; each call must be
    /// balanced by one RemoveTerrainPathEnd.
    /// </summary>
    public static void AddTerrainPathEnd(TerrainBlock terrainBlock)
    {
        if(UsedTerraniPathEnds.ContainsKey(terrainBlock) == false)
        {
            UsedTerraniPathEnds.Add(terrainBlock, 0);
        }
        UsedTerraniPathEnds[terrainBlock]++;
    }

    /// <summary>
    /// The block must hold a reservation, because the indexer throws KeyNotFoundException for an
    /// absent key; the key is dropped at 0 so the block reads as free again.
    /// </summary>
    public static void RemoveTerrainPathEnd(TerrainBlock terrainBlock)
    {
        UsedTerraniPathEnds[terrainBlock]--;
        if (UsedTerraniPathEnds[terrainBlock] == 0)
        {
            UsedTerraniPathEnds.Remove(terrainBlock);
        }
    }

    /// <summary>
    /// Reports the block as free for a Creature whose current job already has it as its last
    /// navigation target, so a creature is not blocked by its own reservation; a creature without a
    /// job controller or job, and any other object, gets the plain reservation check.
    /// </summary>
    public static bool IsTerrainPathEndusedNotMySelf(object referencedObject, TerrainBlock terrainBlock)
    {
        if (referencedObject is Creature)
        {
            CreatureJobController cjc = Creature.TryGetCreatureJobController(referencedObject);
            if (cjc == null || cjc.CurrentJob == null)
            {
                return IsTerrainPathEndUsed(terrainBlock);
            }
            TerrainBlock lastTarget = cjc.CurrentJob.TerrainPathNavigator.GetLastTerrainBlockTarget();
            if (lastTarget == terrainBlock)
            {
                return false;
            }
            else
            {
                return IsTerrainPathEndUsed(terrainBlock);
            }
        }
        return IsTerrainPathEndUsed(terrainBlock);
    }

    public static bool IsTerrainPathEndUsed(TerrainBlock terrainBlock)
    {
        if (UsedTerraniPathEnds.ContainsKey(terrainBlock))
        {
            
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Scratch path filled by each walk, start block first, and read by TryGetRightPathBlock; the
    /// next search clears it.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksPath = new List<TerrainBlock>();
    /// <summary>
    /// Scratch list of link indices, shuffled to randomise neighbour order in
    /// SearchNewTargetTerrainPath.
    /// </summary>
    private static List<int> randomIndices = new List<int>();

    /// <summary>
    /// Gives the block chosen by the ref overload, or null only when the start block or its nav
    /// level is missing.
    /// </summary>
    public static TerrainBlock SearchNewTargetTerrainPathAvoidFireBlocks(TerrainBlock terrainBlockStart, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        TerrainBlock terrainBlockTarget = null;
        SearchNewTargetTerrainPathAvoidFireBlocks(terrainBlockStart, ref terrainBlockTarget, tpnl, range, addidioalBlocksToCheck);

        return terrainBlockTarget;
    }

    /// <summary>
    /// Makes up to three greedy walks, each toward a fresh random horizontal direction, and stops
    /// at the first walk that yields a usable end that is not a fire block; if all three fail, the
    /// start block is the target. Returns false only for a missing start or nav level.
    /// </summary>
    public static bool SearchNewTargetTerrainPathAvoidFireBlocks(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        if (terrainBlockStart == null || terrainBlockStart.TerrainNavLevel == null)
        {
            return false;
        }

        Vector3 direction;
        for (int i = 0; i < 3; i++)
        {
            direction = new Vector3(TRandom.Range(-1f, 1f), 0f, TRandom.Range(-1f, 1f)).normalized;
            // Normalising a zero vector gives zero, which would score every neighbour 0, so a
            // fixed forward direction is used instead.
            if(direction == Vector3.zero)
            {
                direction = new Vector3(0f, 0f, 1f);
            }

            terrainBlocksPath.Clear();
            terrainBlocksPath.Add(terrainBlockStart);

            TerrainBlock last = terrainBlockStart;

            // The step count comes from TRandom.Range(range / 2, range), so walks vary in length
            // as well as direction.
            int nodeAcessCount = TRandom.Range(range / 2, range);
            for (int k = 0; k < nodeAcessCount; k++)
            {
                
                // TDistanceSearch is shared static state, so it is cleared before each step's
                // candidates are scored.
                TDistanceSearch.Clear();
                foreach (TerrainNavLevel item in last.TerrainNavLevel.TerrainNavLevelLinks)
                {
                    if(!terrainBlocksPath.Contains(item.TerrainBlock) && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(item.TerrainBlock.TerrainNavLevel, tpnl))
                    {
                        // Scores a neighbour by the dot product of the unit step toward it with
                        // the walk direction. Example: with direction (0.6, 0, 0.8), a step of (1,
                        // 0, 0) scores 0.6 and a step of (0, 0, 1) scores 0.8, so the second step
                        // is taken.
                        TDistanceSearch.AddSortMember(item.TerrainBlock, Vector3.Dot(((Vector3)item.TerrainBlock.TerrainBlockIndex - (Vector3)last.TerrainBlockIndex).normalized, direction));
                    }
                }
                TDistanceSearch.SortBy(TDistanceSearch.SORTMODE.HIGHEST);

                // No unvisited, crossable neighbour is left, so the walk ends early; its shorter
                // path is still evaluated.
                if (TDistanceSearch.TDistanceMembers.Count == 0)
                {
                    break;
                }
                else
                {
                    last = (TerrainBlock)TDistanceSearch.TDistanceMembers[0].ReferencedObject;
                    terrainBlocksPath.Add(last);
                }
            }
            

            terrainBlockTarget = null;

            // The fire filter is on only for this call and is reset right after, so other searches
            // do not skip fire blocks.
            CHECK_FIRE_BLOCK = true;
            TryGetRightPathBlock(terrainBlocksPath, ref terrainBlockTarget, addidioalBlocksToCheck);
            CHECK_FIRE_BLOCK = false;

            if (terrainBlockTarget != null)
            {
                return true;
            }
        }

        // Reached only after three failed walks; the start block is the fallback, and success is
        // still reported.
        if(terrainBlockTarget == null)
        {
            terrainBlockTarget = terrainBlockStart;
        }
        return true;
    }

    /// <summary>
    /// Read only by TryGetRightPathBlock; while true, blocks holding an item container are
    /// rejected. It stays set until a caller resets it.
    /// </summary>
    public static bool CHECK_RIGHT_BLOCK_ITEM = false;

    /// <summary>
    /// Read only by TryGetRightPathBlock; while true, fire blocks are rejected.
    /// </summary>
    public static bool CHECK_FIRE_BLOCK = false;

    public static TerrainBlock SearchNewTargetTerrainPath(TerrainBlock terrainBlockStart, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        TerrainBlock terrainBlockTarget = null;
        SearchNewTargetTerrainPath(terrainBlockStart, ref terrainBlockTarget, tpnl, range, addidioalBlocksToCheck);

        return terrainBlockTarget;
    }

    /// <summary>
    /// Random walk of up to range steps: at each step the link indices are shuffled and the first
    /// unvisited, crossable neighbour is taken.
    /// </summary>
    public static bool SearchNewTargetTerrainPath(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        if (terrainBlockStart == null || terrainBlockStart.TerrainNavLevel == null)
        {
            return false;
        }

        terrainBlocksPath.Clear();
        terrainBlocksPath.Add(terrainBlockStart);
        TerrainBlock last = terrainBlockStart;

        for (int k = 0; k < range; k++)
        {

            randomIndices.Clear();
            for (int i = 0; i < last.TerrainNavLevel.TerrainNavLevelLinks.Count; i++)
            {
                randomIndices.Add(i);
            }
            Tools.ShuffleListRandom(randomIndices);

            // If no neighbour qualifies, last stays the same and later iterations retry from it,
            // so the path can end up shorter than range + 1 blocks.
            for (int i = 0; i < randomIndices.Count; i++)
            {
                TerrainBlock item = last.TerrainNavLevel.TerrainNavLevelLinks[randomIndices[i]].TerrainBlock;

                if(terrainBlocksPath.Contains(item) || TerrainNavigationManager.IsTerrainNavLevelCrossingValid(item.TerrainNavLevel, tpnl) == false)
                {
                    continue;
                }
                else
                {
                    terrainBlocksPath.Add(item);
                    last = item;
                    break;
                }
            }
        }

        terrainBlockTarget = null;

        // The start block is on the path and can itself be chosen; if every block is rejected, the
        // start is used anyway.
        TryGetRightPathBlock(terrainBlocksPath, ref terrainBlockTarget, addidioalBlocksToCheck);

        if (terrainBlockTarget == null)
        {
            terrainBlockTarget = terrainBlockStart;
        }
        return true;
    }

    /// <summary>
    /// Clears checkJumpValid so a stale flag cannot filter this search, then walks toward a
    /// horizontal direction built from TRandom.RandomMaxFloat.
    /// </summary>
    public static bool SearchNewTargetTerrainPathDirection(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        checkJumpValid = false;
        Vector3 direction = new Vector3(TRandom.RandomMaxFloat(), 0, TRandom.RandomMaxFloat()).normalized;

        return SearchNewTargetTerrainPathDirection(terrainBlockStart, ref terrainBlockTarget, direction, tpnl, range, addidioalBlocksToCheck);
    }
    /// <summary>
    /// Like the plain random-direction search, but it rejects ends that fail
    /// AIAT.CheckTerrainBlockValidForJump; the flag is cleared afterwards so later searches are not
    /// filtered.
    /// </summary>
    public static bool SearchNewTargetTerrainPathDirectionSPM(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        checkJumpValid = true;
        Vector3 direction = new Vector3(TRandom.RandomMaxFloat(), 0, TRandom.RandomMaxFloat()).normalized;

        bool check = SearchNewTargetTerrainPathDirection(terrainBlockStart, ref terrainBlockTarget, direction, tpnl, range, addidioalBlocksToCheck);
        checkJumpValid = false;
        return check;
    }
    public static bool SearchFleeingPath(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, TerrainBlock terrainBlockFleeingFrom, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        checkJumpValid = false;
        // The direction points from the block being fled to the start, so the walk heads away from
        // it; if both share an index, the direction is zero and every candidate scores 0.
        Vector3 direction = ((Vector3)terrainBlockStart.TerrainBlockIndex - (Vector3)terrainBlockFleeingFrom.TerrainBlockIndex).normalized;

        return SearchNewTargetTerrainPathDirection(terrainBlockStart, ref terrainBlockTarget, direction, tpnl, range, addidioalBlocksToCheck);
    }
    public static bool SearchFleeingPathSPM(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, TerrainBlock terrainBlockFleeingFrom, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        checkJumpValid = true;
        Vector3 direction = ((Vector3)terrainBlockStart.TerrainBlockIndex - (Vector3)terrainBlockFleeingFrom.TerrainBlockIndex).normalized;

        bool check = SearchNewTargetTerrainPathDirection(terrainBlockStart, ref terrainBlockTarget, direction, tpnl, range, addidioalBlocksToCheck);
        checkJumpValid = false;
        return check;
    }
    /// <summary>
    /// Unlike the other overloads, it leaves checkJumpValid untouched and relies on the SPM
    /// variants having reset it.
    /// </summary>
    public static bool SearchFleeingPath(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, Vector3 fleeDirection, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        return SearchNewTargetTerrainPathDirection(terrainBlockStart, ref terrainBlockTarget, fleeDirection, tpnl, range, addidioalBlocksToCheck);
    }
    public static bool SearchFleeingPathSPM(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, Vector3 fleeDirection, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        checkJumpValid = true;
        bool check = SearchNewTargetTerrainPathDirection(terrainBlockStart, ref terrainBlockTarget, fleeDirection, tpnl, range, addidioalBlocksToCheck);
        checkJumpValid = false;
        return check;
    }

    /// <summary>
    /// Set only for the length of an SPM search and read by TryGetRightPathBlock.
    /// </summary>
    private static bool checkJumpValid = false;
    /// <summary>
    /// Single greedy walk of at most range steps; each step takes the unvisited, crossable
    /// neighbour whose step best matches direction. There is no retry, and the target falls back to
    /// the start block.
    /// </summary>
    private static bool SearchNewTargetTerrainPathDirection(TerrainBlock terrainBlockStart, ref TerrainBlock terrainBlockTarget, Vector3 direction, uint tpnl, int range, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        if (terrainBlockStart == null || terrainBlockStart.TerrainNavLevel == null)
        {
            return false;
        }

        terrainBlocksPath.Clear();
        terrainBlocksPath.Add(terrainBlockStart);
        TerrainBlock last = terrainBlockStart;

        for (int k = 0; k < range; k++)
        {
            TDistanceSearch.Clear();
            foreach (TerrainNavLevel item in last.TerrainNavLevel.TerrainNavLevelLinks)
            {
                if (!terrainBlocksPath.Contains(item.TerrainBlock) && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(item.TerrainBlock.TerrainNavLevel, tpnl))
                {
                    TDistanceSearch.AddSortMember(item.TerrainBlock, Vector3.Dot(((Vector3)item.TerrainBlock.TerrainBlockIndex - (Vector3)last.TerrainBlockIndex).normalized, direction));
                }
            }
            TDistanceSearch.SortBy(TDistanceSearch.SORTMODE.HIGHEST);

            if (TDistanceSearch.TDistanceMembers.Count == 0)
            {
                break;
            }
            else
            {
                last = (TerrainBlock)TDistanceSearch.TDistanceMembers[0].ReferencedObject;
                terrainBlocksPath.Add(last);
            }
        }

        terrainBlockTarget = null;
        TryGetRightPathBlock(terrainBlocksPath, ref terrainBlockTarget, addidioalBlocksToCheck);

        if (terrainBlockTarget == null)
        {
            terrainBlockTarget = terrainBlockStart;
        }
        return true;
    }

    /// <summary>
    /// Scans from the far end of the path back toward the start, so the first block that passes
    /// every check is the farthest one reached; the target stays null if every block, the start
    /// included, is rejected.
    /// </summary>
    private static void TryGetRightPathBlock(List<TerrainBlock> terrainBlocksPath, ref TerrainBlock terrainBlockTarget, List<TerrainBlock> addidioalBlocksToCheck = null)
    {
        terrainBlockTarget = null;
        for (int i = terrainBlocksPath.Count - 1; i >= 0; i--)
        {
            TerrainBlock terrainBlockTrying = terrainBlocksPath[i];
            if (IsTerrainPathEndUsed(terrainBlockTrying))
            {
                continue;
            }
            if (addidioalBlocksToCheck != null && addidioalBlocksToCheck.Contains(terrainBlockTrying))
            {
                continue;
            }
            if(checkJumpValid && !AIAT.CheckTerrainBlockValidForJump(terrainBlockTrying, false, false))
            {
                continue;
            }
            if (CHECK_RIGHT_BLOCK_ITEM && MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlockTrying) != null)
            {
                continue;
            }
            if (CHECK_FIRE_BLOCK && terrainBlockTrying.IsFireBlock)
            {
                continue;
            }
            terrainBlockTarget = terrainBlockTrying;
            break;
        }
    }

    /// <summary>
    /// Breadth-first queue; it also lists every marked level so the marks can be cleared after the
    /// search.
    /// </summary>
    private static List<TerrainNavLevel> openTerrainNavLevels = new List<TerrainNavLevel>();
    /// <summary>
    /// Shared result list: each call clears and refills it, so a list returned earlier is
    /// overwritten by the next radius search.
    /// </summary>
    private static List<TerrainNavLevel> terrainNavLevelsReturn = new List<TerrainNavLevel>();
    /// <summary>
    /// Collects, breadth first, the nav levels within range hops over crossable links, start
    /// included, and stops early once maxToFind levels are collected.
    /// </summary>
    public static List<TerrainNavLevel> GetTerrainNavLevelsInRadius(TerrainBlock terrainBlock, uint tpnl, int range, int maxToFind = int.MaxValue)
    {
        terrainNavLevelsReturn.Clear();
        if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
        {
            return terrainNavLevelsReturn;
        }

        int depth = 0;
        // lastAddedDepth is the queue length at the end of the current layer; when i reaches it,
        // that layer is done and depth advances. Example with range 1 and four neighbours: after
        // the start, depth is 1 and lastAddedDepth is 5; after those four are taken, depth 2
        // equals range + 1 and the loop stops, returning five levels while the next layer stays
        // queued but unreturned.
        int lastAddedDepth = 1;
        terrainBlock.TerrainNavLevel.IsMarkedPathSearch = true;
        openTerrainNavLevels.Add(terrainBlock.TerrainNavLevel);

        for (int i = 0; i < openTerrainNavLevels.Count; i++)
        {
            TerrainNavLevel terrainNavLevel = openTerrainNavLevels[i];
            terrainNavLevelsReturn.Add(terrainNavLevel);

            // The test uses ==, so a maxToFind of 0 or less never stops the search early.
            if (terrainNavLevelsReturn.Count == maxToFind)
            {
                break;
            }

            foreach (var item in terrainNavLevel.TerrainNavLevelLinks)
            {
                if (!item.IsMarkedPathSearch && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(item, tpnl))
                {
                    item.IsMarkedPathSearch = true;
                    openTerrainNavLevels.Add(item);
                }
            }
            if (i + 1 == lastAddedDepth)
            {
                depth++;
                lastAddedDepth = openTerrainNavLevels.Count;

                if (depth == range + 1)
                {
                    break;
                }
            }
        }
        // Marks are cleared on every queued level, returned or not, because a level left marked
        // would be skipped by later searches.
        foreach (TerrainNavLevel item in openTerrainNavLevels)
        {
            item.IsMarkedPathSearch = false;
        }
        openTerrainNavLevels.Clear();

        return terrainNavLevelsReturn;
    }

    /// <summary>
    /// Runs the same breadth-first walk but scores it: each newly found level adds range minus the
    /// depth of the level it was reached from. Example with range 2: four neighbours of the start
    /// add 4 × 2 = 8, and six levels two hops out add 6 × 1 = 6, giving 14; levels three hops out
    /// add 0, and the start adds nothing.
    /// </summary>
    public static int GetTerrainNavLevelsInRadiusValue(TerrainBlock terrainBlock, uint tpnl, int range, int maxToFind = int.MaxValue)
    {
        int value = 0;

        // Also clears and refills the shared result list, replacing any list returned earlier by
        // GetTerrainNavLevelsInRadius.
        terrainNavLevelsReturn.Clear();
        if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
        {
            return value;
        }

        int depth = 0;
        int lastAddedDepth = 1;
        terrainBlock.TerrainNavLevel.IsMarkedPathSearch = true;
        openTerrainNavLevels.Add(terrainBlock.TerrainNavLevel);

        for (int i = 0; i < openTerrainNavLevels.Count; i++)
        {
            TerrainNavLevel terrainNavLevel = openTerrainNavLevels[i];
            terrainNavLevelsReturn.Add(terrainNavLevel);

            if (terrainNavLevelsReturn.Count == maxToFind)
            {
                break;
            }

            foreach (var item in terrainNavLevel.TerrainNavLevelLinks)
            {
                if (!item.IsMarkedPathSearch && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(item, tpnl))
                {
                    item.IsMarkedPathSearch = true;
                    openTerrainNavLevels.Add(item);

                    value += (range - depth);
                }
            }
            if (i + 1 == lastAddedDepth)
            {
                depth++;
                lastAddedDepth = openTerrainNavLevels.Count;

                if (depth == range + 1)
                {
                    break;
                }
            }
        }
        foreach (TerrainNavLevel item in openTerrainNavLevels)
        {
            item.IsMarkedPathSearch = false;
        }
        openTerrainNavLevels.Clear();

        return value;
    }

    /// <summary>
    /// Breadth-first search that returns the nearest block, by hop count, for which func(block,
    /// ownerID) is true, or null if none is found; with range 0 only the start is tested.
    /// </summary>
    public static TerrainBlock GetFirstTerrainBlockWithValidFunction(TerrainBlock terrainBlock, uint tpnl, int range, Func<TerrainBlock, int, bool> func, int ownerID, bool isIgnoreFirst = false)
    {
        if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
        {
            return null;
        }

        int depth = 0;
        int lastAddedDepth = 1;
        TerrainBlock terrainBlockFound = null;
        terrainBlock.TerrainNavLevel.IsMarkedPathSearch = true;
        openTerrainNavLevels.Add(terrainBlock.TerrainNavLevel);

        for (int i = 0; i < openTerrainNavLevels.Count; i++)
        {
            TerrainNavLevel terrainNavLevel = openTerrainNavLevels[i];
            // With isIgnoreFirst, the start is skipped here but still expanded, so its neighbours
            // are searched.
            if (isIgnoreFirst && i == 0)
            {
                //doNothing
            }
            else if (func(terrainNavLevel.TerrainBlock, ownerID))
            {
                terrainBlockFound = terrainNavLevel.TerrainBlock;
                break;
            }

            foreach (var item in terrainNavLevel.TerrainNavLevelLinks)
            {
                if (!item.IsMarkedPathSearch && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(item, tpnl))
                {
                    item.IsMarkedPathSearch = true;
                    openTerrainNavLevels.Add(item);
                }
            }
            if (i + 1 == lastAddedDepth)
            {
                depth++;
                lastAddedDepth = openTerrainNavLevels.Count;

                if (depth == range + 1)
                {
                    break;
                }
            }
        }

        // The start is tested last, so a matching start never wins over a match elsewhere in
        // range.
        if (isIgnoreFirst && terrainBlockFound == null && func(terrainBlock, ownerID))
        {
            terrainBlockFound = terrainBlock;
        }

        // Marks are cleared on every way out of the loop, including after an early match.
        foreach (TerrainNavLevel item in openTerrainNavLevels)
        {
            item.IsMarkedPathSearch = false;
        }
        openTerrainNavLevels.Clear();

        return terrainBlockFound;
    }


    /// <summary>
    /// Tries the index sets from TF.GetTerrainBlockIndicesInCubicRadiusBorder for radius 0 up to
    /// range - 1 and returns the first block that TF.GetWalkableTerrainBlockInYMinus yields; a
    /// range of 0 or less returns null without checking anything.
    /// </summary>
    public static TerrainBlock GetValidTerrainBlockForCreatureInRadius(TerrainBlock terrainBlockStart, int range = 10)
    {
        TerrainBlock terrainBlock;
        for (int i = 0; i < range; i++)
        {
            List<Vector3Int> tbis = TF.GetTerrainBlockIndicesInCubicRadiusBorder(terrainBlockStart.TerrainBlockIndex, i);
            foreach (Vector3Int item in tbis)
            {
                terrainBlock = TF.GetWalkableTerrainBlockInYMinus(TF.GetTerrainBlockAtIndex(item));
                if (terrainBlock != null)
                {
                    return terrainBlock;
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Drops all reservations, so IsTerrainPathEndUsed reports every block free.
    /// </summary>
    public static void DestroyAll()
    {
        UsedTerraniPathEnds.Clear();
    }

}
