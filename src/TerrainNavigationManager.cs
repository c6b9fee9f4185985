/*
 * Builds and maintains a layered navigation graph over the terrain block grid and searches it for
 * paths. Each walkable block gets a level-0 node linked to its walkable neighbours. Levels 1 to 5
 * group the connected nodes inside cubes of 2, 4, 8, 16 and 32 blocks under one parent; a parent
 * links to the parents of its children's neighbours, and its midpoint is the mean of its
 * children's midpoints. Block edits go through ReCheckTerrainBlockNavLevel, which removes and
 * re-adds the block's chain of nodes and then relinks the surrounding blocks. Searches run at a
 * coarse level first and then refine level by level inside the parents already on the path,
 * writing the result into the static TerrainPath. All search state (pools, open and closed lists,
 * visit marks) is static, so only one search may run at a time, and each must end with its lists
 * cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TerrainNavigationManager
{
    /// <summary>
    /// DEFAULT runs a greedy search between top-level nodes and refines it down to blocks. Any
    /// other value first tries a short breadth-first search for nearby targets, and otherwise
    /// searches from level 4.
    /// </summary>
    public enum TERRAINPATHSEARCHTYPE {DEFAULT, SMART0 }

    /// <summary>
    /// Search nodes taken by the greedy searches and handed back by ClearLists; each holds a parent
    /// pointer and the H estimate used to pick the next node to expand.
    /// </summary>
    public static TPool<TerrainPathNode> TerrainPathNodePool = new TPool<TerrainPathNode>(1 << 16, 0, false);
    /// <summary>
    /// Every nav node, from block level up to the top, is taken from and returned to this pool,
    /// including parents that are replaced during block edits.
    /// </summary>
    public static TPool<TerrainNavLevel> TerrainNavLevelPool = new TPool<TerrainNavLevel>(1 << 19, 0, false);
    /// <summary>
    /// The open and closed lists are shared by all greedy searches, so searches cannot overlap.
    /// ClearLists empties both and resets the visit marks of their nav nodes.
    /// </summary>
    public static List<TerrainPathNode> TerrainPathNodesOpen = new List<TerrainPathNode>(1 << 14);
    public static List<TerrainPathNode> TerrainPathNodesClosed = new List<TerrainPathNode>(1 << 14);
    
    /// <summary>
    /// Parents detached while a block is being added, together with their ancestors. Each is
    /// collected only once and returned to the pool only after every level has been rebuilt.
    /// </summary>
    public static List<TerrainNavLevel> TerrainNavLevelsInBranch = new List<TerrainNavLevel>(1 << 5);
    /// <summary>
    /// Holds the nodes of the current coarser path during refinement. A finer node may be entered
    /// only when its parent is in this set or it has no parent.
    /// </summary>
    public static HashSet<TerrainNavLevel> HashSetValidTerrainLevelParents = new HashSet<TerrainNavLevel>();

    /// <summary>
    /// The single shared result of every path search. Each successful search overwrites it, so
    /// callers read it before starting another search.
    /// </summary>
    public static TerrainPath TerrainPath = new TerrainPath();

    public static bool IS_REMOVE = false;

    /// <summary>
    /// Scratch list for ReCheckTerrainBlockNavLevel, cleared after each use.
    /// </summary>
    private static List<TerrainBlock> TerrainBlocksToRelink = new List<TerrainBlock>();

    /// <summary>
    /// Number of grouping levels above the block level. A cube at level L spans 2^L blocks per
    /// side, so the top cube covers 32.
    /// </summary>
    public const int MAX_NAV_LEVELS = 5;

    /// <summary>
    /// When true, GetCheapestTerrainPathNode logs the whole open list on every call.
    /// </summary>
    private static bool MAINCHECK = false;


    /// <summary>
    /// The build order matters. All block nodes must exist before any are linked. Level L must be
    /// created and linked before level L+1, because grouping floods along the links of the level
    /// below and a parent's links come from its children's links.
    /// </summary>
    public static void CreateFullTerrainBlockLevels()
    {
        CreateTerrainNavBlocks();
        LinkTerrainNavBlocks();
        for (int i = 1; i <= MAX_NAV_LEVELS; i++)
        {
            CreateTerrainNavLevelsInLevel(i);
            LinkTerrainNavLevelsInLevel(i);
        }
    }
    
    /// <summary>
    /// Scans the whole grid and gives each walkable block a level-0 node; the count is only logged.
    /// </summary>
    private static void CreateTerrainNavBlocks()
    {
        int count = 0;
        for (int i = 0; i < MainManager.TerrainManager.TerrainBlocksSize.x; i++)
        {
            for (int j = 0; j < MainManager.TerrainManager.TerrainBlocksSize.y; j++)
            {
                for (int k = 0; k < MainManager.TerrainManager.TerrainBlocksSize.z; k++)
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[i, j, k];
                    if (terrainBlock.IsWalkable)
                    {
                        count++;
                        SetUpTerrainNavLevel0(terrainBlock);
                    }
                }
            }
        }
        Log.Writeln(Log.INIT, "TerrainNavLevels created: " + count + " | Level: " + 0);
    }

    /// <summary>
    /// Ties the block and its new node to each other. The node's index equals the block index, and
    /// its midpoint is the block's top-middle world position, which the search heuristic measures
    /// against.
    /// </summary>
    private static void SetUpTerrainNavLevel0(TerrainBlock terrainBlock)
    {
        TerrainNavLevel terrainNavLevel = TerrainNavigationManager.TerrainNavLevelPool.GetT();
        terrainNavLevel.TerrainNavIndex = terrainBlock.TerrainBlockIndex;
        terrainNavLevel.TerrainBlock = terrainBlock;
        terrainBlock.TerrainNavLevel = terrainNavLevel;
        terrainNavLevel.MidPoint = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
    }

    /// <summary>
    /// Runs only after every walkable block has a node, so each neighbour lookup sees the final set
    /// of nodes.
    /// </summary>
    private static void LinkTerrainNavBlocks()
    {
        for (int i = 0; i < MainManager.TerrainManager.TerrainBlocksSize.x; i++)
        {
            for (int j = 0; j < MainManager.TerrainManager.TerrainBlocksSize.y; j++)
            {
                for (int k = 0; k < MainManager.TerrainManager.TerrainBlocksSize.z; k++)
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[i, j, k];

                    if(terrainBlock.TerrainNavLevel != null)
                    {
                        ReLinkTerrainNavLevel0(terrainBlock);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A parent's midpoint is the mean of its children's midpoints; for example, children at
    /// (0,0,0) and (2,0,4) give (1,0,2). A childless node returns early and keeps its old midpoint
    /// rather than dividing by zero.
    /// </summary>
    private static void RecalculateMidPoint(TerrainNavLevel t)
    {
        if (t.TerrainNavLevelsChildren.Count == 0)
        {
            return;
        }

        t.MidPoint = Vector3.zero;
        foreach(TerrainNavLevel child in t.TerrainNavLevelsChildren)
        {
            t.MidPoint += child.MidPoint;
        }
        t.MidPoint /= t.TerrainNavLevelsChildren.Count;
    }

    /// <summary>
    /// Rebuilds only this node's outgoing links and leaves neighbours' lists untouched, so callers
    /// that add a new node must also add it to its neighbours. Straight neighbours may sit one
    /// block higher or lower, while diagonal neighbours must be at the same height.
    /// </summary>
    private static void ReLinkTerrainNavLevel0(TerrainBlock terrainBlock)
    {
        // Clearing first lets this run again after an edit without duplicating links.
        terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Clear();

        // Each straight neighbour is taken at the same height if walkable, otherwise the block
        // above, otherwise the block below, so a one-block step up or down still links.
        TerrainNavLevel terrainNavLevelRight = GetWalkableTerrainBlockAtIndexplusMinusY(TF.TerrainBlockRightBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelLeft = GetWalkableTerrainBlockAtIndexplusMinusY(TF.TerrainBlockLeftBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelFront = GetWalkableTerrainBlockAtIndexplusMinusY(TF.TerrainBlockFrontBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelBack = GetWalkableTerrainBlockAtIndexplusMinusY(TF.TerrainBlockBackBlock(terrainBlock));

        if (terrainNavLevelRight != null)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelRight);
        }
        if (terrainNavLevelLeft != null)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelLeft);
        }
        if (terrainNavLevelFront != null)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelFront);
        }
        if (terrainNavLevelBack != null)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelBack);
        }

        // A TPNL node gets straight links only, never diagonal ones.
        if (terrainBlock.TerrainNavLevel.IsTPNL)
        {
            return;
        }

        // Same-height neighbours only. They serve both as the two sides a diagonal must pass and,
        // below, as diagonal targets.
        TerrainNavLevel terrainNavLevelRightSameY = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockRightBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelLeftSameY = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockLeftBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelFrontSameY = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockFrontBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelBackSameY = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockBackBlock(terrainBlock));

        // A diagonal is linked only when the diagonal block and both straight blocks beside it are
        // walkable at the same height and none of the three is TPNL, so a path never cuts a corner
        // past a missing or gated block. For example, right-front also needs right and front.
        TerrainNavLevel terrainNavLevelRightFront = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockRightFrontBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelRightBack = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockRightBackBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelLeftFront = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockLeftFrontBlock(terrainBlock));
        TerrainNavLevel terrainNavLevelLeftBack = GetWalkableTerrainBlockAtIndex(TF.TerrainBlockLeftBackBlock(terrainBlock));

        //Diagonals
        if (terrainNavLevelRightFront != null && terrainNavLevelRightSameY != null && terrainNavLevelFrontSameY != null && !terrainNavLevelRightFront.IsTPNL && !terrainNavLevelRightSameY.IsTPNL && !terrainNavLevelFrontSameY.IsTPNL)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelRightFront);
        }

        if (terrainNavLevelRightBack != null && terrainNavLevelRightSameY != null && terrainNavLevelBackSameY != null && !terrainNavLevelRightBack.IsTPNL && !terrainNavLevelRightSameY.IsTPNL && !terrainNavLevelBackSameY.IsTPNL)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelRightBack);
        }

        if (terrainNavLevelLeftFront != null && terrainNavLevelLeftSameY != null && terrainNavLevelFrontSameY != null && !terrainNavLevelLeftFront.IsTPNL && !terrainNavLevelLeftSameY.IsTPNL && !terrainNavLevelFrontSameY.IsTPNL)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelLeftFront);
        }

        if (terrainNavLevelLeftBack != null && terrainNavLevelLeftSameY != null && terrainNavLevelBackSameY != null && !terrainNavLevelLeftBack.IsTPNL && !terrainNavLevelLeftSameY.IsTPNL && !terrainNavLevelBackSameY.IsTPNL)
        {
            terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelLeftBack);
        }
    }

    /// <summary>
    /// Returns the block's node, or null for a null block or a block without a node.
    /// </summary>
    private static TerrainNavLevel GetWalkableTerrainBlockAtIndex(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return null;
        }

        else if(terrainBlock.TerrainNavLevel != null)
        {
            return terrainBlock.TerrainNavLevel;
        }

        return null;
    }

    /// <summary>
    /// Like GetWalkableTerrainBlockAtIndex, but falls back to the block above and then the block
    /// below; a same-height node wins when several exist.
    /// </summary>
    private static TerrainNavLevel GetWalkableTerrainBlockAtIndexplusMinusY(TerrainBlock terrainBlock)
    {
        if(terrainBlock == null)
        {
            return null;
        }

        else if (terrainBlock.TerrainNavLevel != null)
        {
            return terrainBlock.TerrainNavLevel;
        }

        TerrainBlock terrainBlockTop = TF.TerrainBlockTopBlock(terrainBlock);
        if(terrainBlockTop != null && terrainBlockTop.TerrainNavLevel != null)
        {
           return terrainBlockTop.TerrainNavLevel;
        }

        TerrainBlock terrainBlockBottom = TF.TerrainBlockBottomBlock(terrainBlock);
        if (terrainBlockBottom != null && terrainBlockBottom.TerrainNavLevel != null)
        {
            return terrainBlockBottom.TerrainNavLevel;
        }

        return null;
    }

    /// <summary>
    /// Steps over the grid in cubes of 2^level blocks. Each grid dimension must be a multiple of
    /// that size, since CreateTerrainNavLevelsInBounds indexes every block of the last cube.
    /// </summary>
    private static void CreateTerrainNavLevelsInLevel(int level)
    {
        int levelDeep = GetLevelDeep(level);

        int count = 0;

        for (int x = 0; x < MainManager.TerrainManager.TerrainBlocksSize.x; x += levelDeep)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainBlocksSize.y; y += levelDeep)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainBlocksSize.z; z += levelDeep)
                {
                    CreateTerrainNavLevelsInBounds(x, y, z, level, levelDeep, ref count);
                }
            }
        }

        Log.Writeln(Log.INIT, "TerrainNavLevels created: " + count + " | Level: " + level);
    }

    /// <summary>
    /// Groups the level-(L-1) nodes inside one cube under level-L parents. Each node still without
    /// a parent starts a new parent, and the flood fill in CheckTerrainNavAndBounds gives that
    /// parent every linked node inside the cube, so a cube holds one parent per connected piece.
    /// Example at level 1: sx=4 gives index 2 and bounds 4, so child x indices 4 and 5 belong to
    /// it.
    /// </summary>
    private static void CreateTerrainNavLevelsInBounds(int sx, int sy, int sz, int level, int levelDeep, ref int count)
    {
        Vector3Int terrainNavLevelIndex = new Vector3Int(sx / levelDeep, sy / levelDeep, sz / levelDeep);

        Vector3Int TerrainNavLevelBounds = GetTerrainNavLevelBoundsFromTerrainNavLevelIndex(terrainNavLevelIndex);

        for (int i = sx; i < sx + levelDeep; i++)
        {
            for (int j = sy; j < sy + levelDeep; j++)
            {
                for (int k = sz; k < sz + levelDeep; k++)
                {
                    // For level L this yields the block's node one level below L (the block node
                    // itself at level 1), or null for a block without a node.
                    TerrainNavLevel requiredTerrainNavLevel = GetRequiredTerrainNavLeveFromLevel(level, MainManager.TerrainManager.TerrainBlocks[i, j, k].TerrainNavLevel);
                    if (requiredTerrainNavLevel == null)
                    {
                        continue;
                    }

                    // This node was already claimed by a flood fill started from another node of
                    // the same piece.
                    if (requiredTerrainNavLevel.TerrainNavLevelParent != null)
                    {
                        continue;
                    }

                    count++;

                    TerrainNavLevel terrainNavLevelParent = TerrainNavLevelPool.GetT();

                    terrainNavLevelParent.Level = (byte)level;
                    terrainNavLevelParent.TerrainNavIndex = terrainNavLevelIndex;

                    CheckTerrainNavAndBounds(requiredTerrainNavLevel, terrainNavLevelParent, TerrainNavLevelBounds);
                }
            }
        }
    }

    /// <summary>
    /// A parent at index n has child indices 2n to 2n+1 on each axis; for example, index (3,0,1)
    /// gives bounds (6,0,2).
    /// </summary>
    private static Vector3Int GetTerrainNavLevelBoundsFromTerrainNavLevelIndex(Vector3Int index)
    {
        return new Vector3Int(index.x + index.x, index.y + index.y, index.z + index.z);
    }

    /// <summary>
    /// Runs only after every parent of this level exists, because a parent's links are read from
    /// the parents of its children's neighbours.
    /// </summary>
    private static void LinkTerrainNavLevelsInLevel(int level)
    {
        int levelDeep = GetLevelDeep(level);

        for (int x = 0; x < MainManager.TerrainManager.TerrainBlocksSize.x; x += levelDeep)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainBlocksSize.y; y += levelDeep)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainBlocksSize.z; z += levelDeep)
                {
                    LinkTerrainNavLevelsInBounds(x, y, z, level, levelDeep);
                }
            }
        }
    }

    /// <summary>
    /// Relinks each distinct parent in the cube once; the local list keeps a parent with many
    /// children from being rebuilt repeatedly.
    /// </summary>
    private static void LinkTerrainNavLevelsInBounds(int sx, int sy, int sz, int level, int levelDeep)
    {
        List<TerrainNavLevel> terrainNavLevels = new List<TerrainNavLevel>();

        for (int i = sx; i < sx + levelDeep; i++)
        {
            for (int j = sy; j < sy + levelDeep; j++)
            {
                for (int k = sz; k < sz + levelDeep; k++)
                {
                    TerrainNavLevel requiredTerrainNavLevel = GetRequiredTerrainNavLeveFromLevel(level, MainManager.TerrainManager.TerrainBlocks[i, j, k].TerrainNavLevel);
                    if (requiredTerrainNavLevel == null)
                    {
                        continue;
                    }

                    // After CreateTerrainNavLevelsInLevel every node below this level has a
                    // parent, so a missing parent stops the build with an exception.
                    if (requiredTerrainNavLevel.TerrainNavLevelParent == null)
                    {
                        throw (new System.Exception("No parent found in linking terrainnavlevels in level: " + level));
                    }

                    if (terrainNavLevels.Contains(requiredTerrainNavLevel.TerrainNavLevelParent))
                    {
                        continue;
                    }

                    ReLinkTerrainNavAndBounds(requiredTerrainNavLevel.TerrainNavLevelParent);

                    terrainNavLevels.Add(requiredTerrainNavLevel.TerrainNavLevelParent);
                }
            }
        }
    }

    /// <summary>
    /// Tears out a block's whole chain. Its level-0 node leaves every neighbour's link list, and
    /// each level splits the old parent's remaining children into new parents. Then the chain's
    /// parents and the block node go back to the pool, and the block is marked unwalkable. Does
    /// nothing for a null block or a block without a node.
    /// </summary>
    public static void RemoveTerrainNavLevelsOnImpactedTerrainBlocks(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
        {
            return;
        }

        // Searches walk the neighbours' link lists, so the node is removed from each of them
        // before its own list is cleared.
        foreach(TerrainNavLevel link in terrainBlock.TerrainNavLevel.TerrainNavLevelLinks)
        {
            link.TerrainNavLevelLinks.Remove(terrainBlock.TerrainNavLevel);

        }
        terrainBlock.TerrainNavLevel.TerrainNavLevelLinks.Clear();

        // Runs bottom-up, because each level's split relies on the relinked nodes of the level
        // below.
        for (int i = 1; i <= MAX_NAV_LEVELS; i++)
        {
            RemoveLinksInLevel(terrainBlock, i);
        }

        // Releases from the top down. GetRequiredTerrainNavLeveFromLevel walks parent pointers up
        // from the block node, so nulling a lower pointer first would break the lookups for higher
        // levels.
        for(int i = MAX_NAV_LEVELS; i >= 1; i--)
        {
            TerrainNavLevel requiredTerrainNavLevel = GetRequiredTerrainNavLeveFromLevel(i, terrainBlock.TerrainNavLevel);
            TerrainNavLevelPool.GiveBackT(requiredTerrainNavLevel.TerrainNavLevelParent);
            requiredTerrainNavLevel.TerrainNavLevelParent = null;
        }

        TerrainNavLevelPool.GiveBackT(terrainBlock.TerrainNavLevel);

        terrainBlock.TerrainNavLevel = null;
        terrainBlock.IsWalkable = false;
    }

    /// <summary>
    /// Removes the block's level-(L-1) node from its parent, orphans the remaining siblings and
    /// detaches the parent from its neighbours. It then regroups the siblings by flood fill into
    /// one or more new parents with the same cube index, because losing a node can split a cube's
    /// piece in two.
    /// </summary>
    private static void RemoveLinksInLevel(TerrainBlock terrainBlock, int level)
    {

        TerrainNavLevel terrainNavLevel = GetRequiredTerrainNavLeveFromLevel(level, terrainBlock.TerrainNavLevel);
        TerrainNavLevel terrainNavLevelParent = terrainNavLevel.TerrainNavLevelParent;
        terrainNavLevelParent.TerrainNavLevelsChildren.Remove(terrainNavLevel);

        // Orphaning every sibling lets the flood fill below reassign them; siblings still linked
        // to each other land under the same new parent.
        foreach (TerrainNavLevel child in terrainNavLevelParent.TerrainNavLevelsChildren)
        {
            child.TerrainNavLevelParent = null;
        }

        foreach (TerrainNavLevel link in terrainNavLevelParent.TerrainNavLevelLinks)
        {
            link.TerrainNavLevelLinks.Remove(terrainNavLevelParent);
        }

        Vector3Int terrainNavLevelParentBounds = GetTerrainNavLevelBoundsFromTerrainNavLevelIndex(terrainNavLevelParent.TerrainNavIndex);

        foreach (TerrainNavLevel subTerrainNavLevel in terrainNavLevelParent.TerrainNavLevelsChildren)
        {
            // Skips siblings already claimed by a new parent created earlier in this loop.
            if (subTerrainNavLevel.TerrainNavLevelParent != null)
            {
                continue;
            }
            TerrainNavLevel terrainNavLevelParentNew = TerrainNavLevelPool.GetT();
            
            terrainNavLevelParentNew.Level = (byte)level;
            terrainNavLevelParentNew.TerrainNavIndex = terrainNavLevelParent.TerrainNavIndex;

            CheckTerrainNavAndBounds(subTerrainNavLevel, terrainNavLevelParentNew, terrainNavLevelParentBounds);
            ReLinkTerrainNavAndBounds(terrainNavLevelParentNew);

            // Each new parent takes the old one's place under the grandparent, and the old parent
            // leaves the grandparent's children. The block's chain keeps pointing at the old
            // parent until the top-down release.
            if (terrainNavLevelParent.TerrainNavLevelParent != null)
            {
                terrainNavLevelParent.TerrainNavLevelParent.TerrainNavLevelsChildren.Add(terrainNavLevelParentNew);
                terrainNavLevelParentNew.TerrainNavLevelParent = terrainNavLevelParent.TerrainNavLevelParent;
                terrainNavLevelParent.TerrainNavLevelParent.TerrainNavLevelsChildren.Remove(terrainNavLevelParent);
            }
        }

        // The old parent's former neighbours rebuild their links so that they point at the new
        // parents.
        foreach (TerrainNavLevel link in terrainNavLevelParent.TerrainNavLevelLinks)
        {
            ReLinkTerrainNavAndBounds(link);
        }
    }

    /// <summary>
    /// The reverse of the removal. It recomputes the block and, if the block is walkable, creates
    /// its node with the given TPNL flag and links it both ways. It then rebuilds each level around
    /// the node and finally returns every parent replaced along the way to the pool.
    /// </summary>
    public static void AddNavLevelsOnImpactedTerrainBlocks(TerrainBlock terrainBlock, bool isTPNL)
    {
        if (terrainBlock == null)
        {
            return;
        }

        // Walkability is recalculated here, so a block that is no longer walkable gets no node.
        TF.RecalculateTerrainBlockProperties(terrainBlock);

        if (!terrainBlock.IsWalkable)
        {
            return;
        }

        SetUpTerrainNavLevel0(terrainBlock);
        // The flag must be set before relinking, because ReLinkTerrainNavLevel0 skips diagonals
        // for TPNL nodes.
        terrainBlock.TerrainNavLevel.IsTPNL = isTPNL;

        ReLinkTerrainNavLevel0(terrainBlock);
        terrainBlock.TerrainNavLevel.IsTPNL = isTPNL;

        // Relinking filled only the new node's list; this adds the reverse link to each neighbour.
        foreach (TerrainNavLevel terrainNavLevelNeighbour in terrainBlock.TerrainNavLevel.TerrainNavLevelLinks)
        {
            terrainNavLevelNeighbour.TerrainNavLevelLinks.Add(terrainBlock.TerrainNavLevel);
        }

        for (int i = 1; i <= MAX_NAV_LEVELS; i++)
        {
            AddLinksInLevel(terrainBlock, i);
        }

        // These are returned only after all levels are rebuilt, since later levels may still reach
        // them through parent and link pointers. The list is then emptied for the next edit.
        foreach (TerrainNavLevel terrainNavLevelTraversed in TerrainNavLevelsInBranch)
        {
            TerrainNavLevelPool.GiveBackT(terrainNavLevelTraversed);
        }
        TerrainNavLevelsInBranch.Clear();
    }

    /// <summary>
    /// Builds the block's new parent at this level, with the block's cube index and the TPNL flag
    /// of the node below. Parents of neighbours in the cube that should merge with it are dissolved
    /// first. The flood fill then gathers the node and their orphaned children, and the new parent
    /// and its neighbours are relinked.
    /// </summary>
    private static void AddLinksInLevel(TerrainBlock terrainBlock, int level)
    {
        int levelDeep = GetLevelDeep(level);

        // Integer division maps the block to its cube; for example, block (37,5,12) at level 3
        // (cube size 8) lands in cube (4,0,1).
        Vector3Int terrainNavLevelIndex = new Vector3Int(terrainBlock.TerrainBlockIndex.x / levelDeep, terrainBlock.TerrainBlockIndex.y / levelDeep, terrainBlock.TerrainBlockIndex.z / levelDeep);

        Vector3Int TerrainNavLevelBounds = GetTerrainNavLevelBoundsFromTerrainNavLevelIndex(terrainNavLevelIndex);

        TerrainNavLevel requiredTerrainNavLevel = GetRequiredTerrainNavLeveFromLevel(level, terrainBlock.TerrainNavLevel);

        TerrainNavLevel terrainNavLevelParent = TerrainNavLevelPool.GetT();
        terrainNavLevelParent.Level = (byte)level;
        terrainNavLevelParent.TerrainNavIndex = terrainNavLevelIndex;
        terrainNavLevelParent.IsTPNL = requiredTerrainNavLevel.IsTPNL;

        SetTerrainNavParentsInBoundsNull(requiredTerrainNavLevel, TerrainNavLevelBounds);

        CheckTerrainNavAndBounds(requiredTerrainNavLevel, terrainNavLevelParent, TerrainNavLevelBounds);

        ReLinkTerrainNavAndBounds(terrainNavLevelParent);

        foreach (TerrainNavLevel terrainNavLevelLink in terrainNavLevelParent.TerrainNavLevelLinks)
        {
            ReLinkTerrainNavAndBounds(terrainNavLevelLink);
        }
    }

    /// <summary>
    /// Dissolves the parent of each neighbour that lies in the cube, has a parent, and where
    /// neither the neighbour nor this node is TPNL. That parent's children are orphaned, it is
    /// unlinked from its neighbours, and it and its ancestors are queued for release.
    /// </summary>
    private static void SetTerrainNavParentsInBoundsNull(TerrainNavLevel terrainNavLevel, Vector3Int StartBounds)
    {
        foreach (TerrainNavLevel link in terrainNavLevel.TerrainNavLevelLinks)
        {
            if (!CheckOutOfNavTerrainBounds(StartBounds, link.TerrainNavIndex) && link.TerrainNavLevelParent != null && !CheckTPNLActive(terrainNavLevel.IsTPNL, link.IsTPNL))
            {
                TerrainNavLevel parent = link.TerrainNavLevelParent;
                foreach (TerrainNavLevel terrainNavLevelChild in parent.TerrainNavLevelsChildren)
                {
                    terrainNavLevelChild.TerrainNavLevelParent = null;
                }

                foreach (TerrainNavLevel terrainNavLevelChildLink in parent.TerrainNavLevelLinks)
                {
                    terrainNavLevelChildLink.TerrainNavLevelLinks.Remove(parent);
                }

                AddTerrainNavLevelBranch(parent);
            }
        }
    }

    /// <summary>
    /// Recursive flood fill over links. It claims the node for the parent and continues to its
    /// neighbours, stopping at null, at nodes that already have a parent and at nodes outside the
    /// cube. The parent check also ends the recursion on cycles, since a claimed node is never
    /// entered again.
    /// </summary>
    private static void CheckTerrainNavAndBounds(TerrainNavLevel terrainNavLevel, TerrainNavLevel terrainNavLevelParent, Vector3Int StartBounds)
    {
        if (terrainNavLevel == null || terrainNavLevel.TerrainNavLevelParent != null
            || CheckOutOfNavTerrainBounds(StartBounds, terrainNavLevel.TerrainNavIndex))
        {
            return;
        }

        terrainNavLevel.TerrainNavLevelParent = terrainNavLevelParent;
        terrainNavLevelParent.TerrainNavLevelsChildren.Add(terrainNavLevel);

        for (int i = 0; i < terrainNavLevel.TerrainNavLevelLinks.Count; i++)
        {
            TerrainNavLevel terrainNavLevelLink = terrainNavLevel.TerrainNavLevelLinks[i];
            CheckTerrainNavAndBounds(terrainNavLevelLink, terrainNavLevelParent, StartBounds);
        }
    }

    /// <summary>
    /// Returns true when either side is TPNL, so parents are dissolved only across links between
    /// two ordinary nodes.
    /// </summary>
    private static bool CheckTPNLActive(bool isTPNL0, bool isTPNL1)
    {
        if (!isTPNL0 && !isTPNL1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true when any axis of the index lies outside [bound, bound+1]. For example, with
    /// bounds (4,0,6), index (5,1,6) is inside and (6,0,6) is outside.
    /// </summary>
    private static bool CheckOutOfNavTerrainBounds(Vector3Int StartBounds, Vector3Int terrainNavIndex)
    {
        return (terrainNavIndex.x < StartBounds.x || terrainNavIndex.x > StartBounds.x + 1 ||
               terrainNavIndex.y < StartBounds.y || terrainNavIndex.y > StartBounds.y + 1 ||
               terrainNavIndex.z < StartBounds.z || terrainNavIndex.z > StartBounds.z + 1);
    }

    /// <summary>
    /// A parent's links are the distinct parents of its children's neighbours, excluding itself, so
    /// two parents are linked when any of their children are. The midpoint is then refreshed from
    /// the current children.
    /// </summary>
    private static void ReLinkTerrainNavAndBounds(TerrainNavLevel terrainNavLevel, bool count = false)
    {
        terrainNavLevel.TerrainNavLevelLinks.Clear();

        for (int i = 0; i < terrainNavLevel.TerrainNavLevelsChildren.Count; i++)
        {
            TerrainNavLevel terrainNavLevelChild = terrainNavLevel.TerrainNavLevelsChildren[i];
            for (int j = 0; j < terrainNavLevelChild.TerrainNavLevelLinks.Count; j++)
            {
                TerrainNavLevel terrainNavLevelChildLink = terrainNavLevelChild.TerrainNavLevelLinks[j];
                if (terrainNavLevelChildLink.TerrainNavLevelParent != terrainNavLevel && !terrainNavLevel.TerrainNavLevelLinks.Contains(terrainNavLevelChildLink.TerrainNavLevelParent))
                {
                    terrainNavLevel.TerrainNavLevelLinks.Add(terrainNavLevelChildLink.TerrainNavLevelParent);
                }
            }
        }

        RecalculateMidPoint(terrainNavLevel);
    }

    /// <summary>
    /// Adds the node and every ancestor up to the top, each only once, to the release list.
    /// </summary>
    private static void AddTerrainNavLevelBranch(TerrainNavLevel terrainNavLevel)
    {
        TerrainNavLevel checkNavLevelBranch = terrainNavLevel;

        while (checkNavLevelBranch != null)
        {
            if (!TerrainNavLevelsInBranch.Contains(checkNavLevelBranch))
            {
                TerrainNavLevelsInBranch.Add(checkNavLevelBranch);
            }

            checkNavLevelBranch = checkNavLevelBranch.TerrainNavLevelParent;
        }
    }

    /// <summary>
    /// Rebuilds links for the given blocks from the bottom up: first their block nodes, then at
    /// each level the parents holding them together with those parents' neighbours. This order is
    /// needed because each level's links are derived from the level below. Null blocks and blocks
    /// without a node are skipped.
    /// </summary>
    public static void ReLinkTerrainBlocks(List<TerrainBlock> terrainBlocks)
    {
        for (int i = 0; i < terrainBlocks.Count; i++)
        {
            TerrainBlock terrainBlock = terrainBlocks[i];
            if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
            {
                continue;
            }

            ReLinkTerrainNavLevel0(terrainBlock);
        }

        for (int j = 1; j <= MAX_NAV_LEVELS; j++)
        {
            for (int i = 0; i < terrainBlocks.Count; i++)
            {
                TerrainBlock terrainBlock = terrainBlocks[i];

                if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
                {
                    continue;
                }

                TerrainNavLevel requiredTerrainNavLevel = GetRequiredTerrainNavLeveFromLevel(j, terrainBlock.TerrainNavLevel);

                if (requiredTerrainNavLevel.TerrainNavLevelParent == null)
                {
                    continue;
                }

                foreach (TerrainNavLevel link in requiredTerrainNavLevel.TerrainNavLevelParent.TerrainNavLevelLinks)
                {
                    ReLinkTerrainNavAndBounds(link);
                }
                ReLinkTerrainNavAndBounds(requiredTerrainNavLevel.TerrainNavLevelParent);
            }
        }
    }

    /// <summary>
    /// Handles any change to a block. The old nodes are torn down and new ones are built if the
    /// block is walkable. Then the blocks on the border of the radius-1 cube around it are relinked
    /// so their links reflect the change. The removal marks the block unwalkable, and
    /// AddNavLevelsOnImpactedTerrainBlocks recomputes that through TF.
    /// </summary>
    public static void ReCheckTerrainBlockNavLevel(TerrainBlock terrainBlock, bool isTPML = false)
    {
        if (terrainBlock == null)
        {
            return;
        }

        RemoveTerrainNavLevelsOnImpactedTerrainBlocks(terrainBlock);
        AddNavLevelsOnImpactedTerrainBlocks(terrainBlock, isTPML);

        List<Vector3Int> indices = TF.GetTerrainBlockIndicesInCubicRadiusBorder(terrainBlock.TerrainBlockIndex, 1);

        foreach (Vector3Int ind in indices)
        {
            // Null entries are skipped by ReLinkTerrainBlocks.
            TerrainBlocksToRelink.Add(TF.GetTerrainBlockAtIndex(ind));
        }

        ReLinkTerrainBlocks(TerrainBlocksToRelink);

        TerrainBlocksToRelink.Clear();
    }

    /// <summary>
    /// Walks up from a block node. Level 1 returns the node itself, and level L returns its
    /// ancestor L-1 steps up, which is the node that a level-L parent groups. Levels outside 1 to 5
    /// throw, a null input returns null, and a missing parent along the way throws a
    /// NullReferenceException.
    /// </summary>
    public static TerrainNavLevel GetRequiredTerrainNavLeveFromLevel(int level, TerrainNavLevel terrainNavLevel)
    {
        if (terrainNavLevel == null)
        {
            return null;
        }

        if (level == 1)
        {
            return terrainNavLevel;
        }
        else if (level == 2)
        {
            return terrainNavLevel.TerrainNavLevelParent;
        }
        else if (level == 3)
        {
            return terrainNavLevel.TerrainNavLevelParent.TerrainNavLevelParent;
        }
        else if (level == 4)
        {
            return terrainNavLevel.TerrainNavLevelParent.TerrainNavLevelParent.TerrainNavLevelParent;
        }
        else if(level == 5)
        {
            return terrainNavLevel.TerrainNavLevelParent.TerrainNavLevelParent.TerrainNavLevelParent.TerrainNavLevelParent;
        }

        throw (new System.Exception("level: " + level + " doesn't exists!"));
    }

    /// <summary>
    /// Recursively collects the blocks under a node by descending through children to level-0
    /// nodes. The list is appended to, not cleared.
    /// </summary>
    public static void GetAllTerrainBlocksOfNavLevel(List<TerrainBlock> list, TerrainNavLevel t)
    {
        if(t.Level == 0)
        {
            list.Add(t.TerrainBlock);
        }

        foreach(TerrainNavLevel child in t.TerrainNavLevelsChildren)
        {
            GetAllTerrainBlocksOfNavLevel(list, child);
        }
    }

    /// <summary>
    /// Returns the top of the chain, which is the parent of the level-4 ancestor (the level-5
    /// node), or null for a null input.
    /// </summary>
    public static TerrainNavLevel GetHighestTerrainNavLevel(TerrainNavLevel terrainNavLevel)
    {
        TerrainNavLevel levelBelowTop = GetRequiredTerrainNavLeveFromLevel(MAX_NAV_LEVELS, terrainNavLevel);
        return levelBelowTop == null ? null : levelBelowTop.TerrainNavLevelParent;
    }

    /// <summary>
    /// Returns the cube edge length in blocks for a level: 2^level for levels 1 to 5 (level 3 gives
    /// 8), 1 for zero or below, and an exception above 5.
    /// </summary>
    private static int GetLevelDeep(int level)
    {
        if(level <= 0)
        {
            return 1;
        }
        else if (level == 1)
        {
            return 2;
        }
        else if (level == 2)
        {
            return 4;
        }
        else if (level == 3)
        {
            return 8;
        }
        else if (level == 4)
        {
            return 16;
        }
        else if (level == 5)
        {
            return 32;
        }

        throw (new System.Exception("level: " + level + " doesn't exists!"));
    }

    /// <summary>
    /// Sets the flag and then rebuilds the node's block. The rebuild replaces the block's node with
    /// a new pooled node carrying the flag, so callers must read the block's node again afterwards.
    /// For a node without a block, ReCheckTerrainBlockNavLevel returns at once.
    /// </summary>
    public static void SetTPNLActiveOfTerrainNavLevel(TerrainNavLevel t, bool isTPNL)
    {
        if(t == null)
        {
            return;
        }
        t.IsTPNL = isTPNL;
        if (isTPNL)
        {
            ReCheckTerrainBlockNavLevel(t.TerrainBlock, isTPNL);
        }
        else
        {
            ReCheckTerrainBlockNavLevel(t.TerrainBlock, isTPNL);
        }
    }

    /// <summary>
    /// Writes the crossing mask to the node and every ancestor, overwriting whatever mask they
    /// held.
    /// </summary>
    public static void SetTPNLOfTerrainNavLevel(TerrainNavLevel terrainNavLevel, uint tpnl)
    {
        if(terrainNavLevel == null)
        {
            return;
        }

        TerrainNavLevel highestTPNL = terrainNavLevel;

        while (highestTPNL != null)
        {
            highestTPNL.TPNL = tpnl;
            highestTPNL = highestTPNL.TerrainNavLevelParent;
        }
    }

    /// <summary>
    /// Answers reachability only. It runs a greedy search between the two blocks' top-level nodes
    /// without refining or touching TerrainPath, and returns false for null blocks or blocks
    /// without nodes.
    /// </summary>
    public static bool CheckIfTerrainPathValidOnly(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl)
    {
        if (terrainBlockStart == null || terrainBlockTarget == null || terrainBlockStart.TerrainNavLevel == null || terrainBlockTarget.TerrainNavLevel == null)
        {
            return false;
        }

        Vector3 terrainBlocktargetPoint = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTarget);

        TerrainNavLevel terrainNavLevelStart = GetRequiredTerrainNavLeveFromLevel(MAX_NAV_LEVELS, terrainBlockStart.TerrainNavLevel).TerrainNavLevelParent;
        TerrainNavLevel terrainNavLevelTarget = GetRequiredTerrainNavLeveFromLevel(MAX_NAV_LEVELS, terrainBlockTarget.TerrainNavLevel).TerrainNavLevelParent;

        TerrainPathNode terrainPathNodeStart = null;
        TerrainPathNode terrainPathNodeTarget = null;

        TryCreateTerrainPathNodesToTarget(terrainNavLevelStart, terrainNavLevelTarget, ref terrainPathNodeStart, ref terrainPathNodeTarget, terrainBlocktargetPoint, MAX_NAV_LEVELS, tpnl);

        // The target search node gets a parent only when the search reached the target's nav node.
        if (terrainPathNodeTarget.TerrainPathNodeParent == null)
        {
            ClearLists();
            return false;
        }

        ClearLists();
        return true;
    }


    /// <summary>
    /// For SMART0, targets less than 40 world units away first try the layered breadth-first
    /// search. If that fails, or the target is farther, a greedy search from level 4 down is used.
    /// </summary>
    public static bool TryCreateValidTerrainPath(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl, TERRAINPATHSEARCHTYPE searchType)
    {       
        if(searchType == TERRAINPATHSEARCHTYPE.DEFAULT)
        {
            return TryCreateValidTerrainPathDefault(terrainBlockStart, terrainBlockTarget, tpnl);
        }

        if (Vector3.Distance(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockStart), TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTarget)) < 40)
        {
            bool valid = TryShortAStarSearch(terrainBlockStart, terrainBlockTarget, tpnl, 2, 15);
            if (valid)
            {
                return true;
            }
        }

        return TryCreateValidTerrainPathSmart0(terrainBlockStart, terrainBlockTarget, tpnl, 4, int.MaxValue);
    }

    /// <summary>
    /// Scratch state of the breadth-first search: the queue, the path found in the previous pass
    /// (stored target first), and the parents allowed in the current pass.
    /// </summary>
    static  List<TerrainNavLevel> terrainNavLevelsOpenAStar = new List<TerrainNavLevel>();
    static List<TerrainNavLevel> terrainNavLevelsPathAStar = new List<TerrainNavLevel>();
    static HashSet<TerrainNavLevel> terrainNavLevelsAllowedAStar = new HashSet<TerrainNavLevel>();

    /// <summary>
    /// Searches top-down. The first pass uses the nodes returned for maxLevel+1 (the level-2 nodes
    /// when maxLevel is 2), unrestricted and with a depth limit of maxDepth. Each later pass is one
    /// level finer, may only enter nodes whose parent lies on the previous path, and has a limit of
    /// maxDepth·(2^maxLevel)². With maxLevel 2 and maxDepth 15 this gives 15 for the first pass and
    /// 240 for each later one. TerrainPath changes only when every pass succeeds.
    /// </summary>
    private static bool TryShortAStarSearch(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl, int maxLevel, int maxDepth)
    {
        if (terrainBlockStart == null || terrainBlockTarget == null || terrainBlockStart.TerrainNavLevel == null || terrainBlockTarget.TerrainNavLevel == null)
        {
            return false;
        }

        terrainNavLevelsPathAStar.Clear();

        for (int i = maxLevel + 1; i > 0; i--)
        {
            terrainNavLevelsAllowedAStar.Clear();

            for(int j = 0; j < terrainNavLevelsPathAStar.Count; j++)
            {
                terrainNavLevelsAllowedAStar.Add(terrainNavLevelsPathAStar[j]);
            }

            TerrainNavLevel terrainNavLevelStart = GetRequiredTerrainNavLeveFromLevel(i, terrainBlockStart.TerrainNavLevel);
            TerrainNavLevel terrainNavLevelTarget = GetRequiredTerrainNavLeveFromLevel(i, terrainBlockTarget.TerrainNavLevel);

            bool isParent = i == maxLevel + 1;

            bool valid = false;
            if (isParent)
            {
                valid = TrytAStarSearch(terrainNavLevelStart, terrainNavLevelTarget, tpnl, maxDepth, true);
            }
            else
            {
                valid = TrytAStarSearch(terrainNavLevelStart, terrainNavLevelTarget, tpnl, maxDepth * GetLevelDeep(maxLevel) * GetLevelDeep(maxLevel), false);
            }            

            if (!valid)
            {
                return false;
            }
        }

        ReCreateTerrainPathFromAStar();

        return true;
    }

    /// <summary>
    /// Copies the last breadth-first path into TerrainPath in start-to-target order, reversing the
    /// order in which it was recorded from the target back.
    /// </summary>
    private static void ReCreateTerrainPathFromAStar()
    {
        TerrainPath.Clear();

        for(int i = terrainNavLevelsPathAStar.Count - 1; i >= 0; i--)
        {
            TerrainPath.TerrainNavLevelsPath.Add(terrainNavLevelsPathAStar[i]);
        }
    }

    /// <summary>
    /// A breadth-first search. The open list doubles as the queue, and PathSearchLevel records each
    /// node's distance in steps. When the target is dequeued, the path is traced back from it, one
    /// step closer each time, preferring the nearest midpoint. The marks and levels of every queued
    /// node are reset before returning.
    /// </summary>
    private static bool TrytAStarSearch(TerrainNavLevel terrainNavLevelStart, TerrainNavLevel terrainNavLevelTarget, uint tpnl, int maxDepth, bool isParent)
    {
        int indexFound = -1;
        int currentLevel = 0;

        int maxNodesInLevel = 1;

        // When start and target are the same, the one-node path is returned without touching any
        // marks.
        if(terrainNavLevelStart == terrainNavLevelTarget)
        {
            terrainNavLevelsPathAStar.Clear();
            terrainNavLevelsPathAStar.Add(terrainNavLevelStart);
            return true;
        }

        terrainNavLevelStart.IsMarkedPathSearch = true;

        terrainNavLevelsOpenAStar.Add(terrainNavLevelStart);

        for (int i = 0; i < terrainNavLevelsOpenAStar.Count; i++)
        {
            TerrainNavLevel currentTerrainNavLevel = terrainNavLevelsOpenAStar[i];

            currentTerrainNavLevel.PathSearchLevel = currentLevel;

            if (currentTerrainNavLevel == terrainNavLevelTarget)
            {
                // The target sits at layer currentLevel, so backtracking starts from the layer
                // before it. For example, start, A, target gives layers 0, 1 and 2, and indexFound
                // is 1.
                indexFound = currentLevel - 1;
                break;
            }

            for (int j = 0; j < currentTerrainNavLevel.TerrainNavLevelLinks.Count; j++)
            {
                TerrainNavLevel terrainNavLevelLink = currentTerrainNavLevel.TerrainNavLevelLinks[j];

                bool valid = IsTerrainNavLevelCrossingValid(terrainNavLevelLink, tpnl);
                // Outside the first pass, a node is entered only if its parent is on the coarser
                // path.
                bool isAllowed = (isParent || terrainNavLevelsAllowedAStar.Contains(terrainNavLevelLink.TerrainNavLevelParent));

                if (valid && isAllowed && !terrainNavLevelLink.IsMarkedPathSearch)
                {
                    terrainNavLevelLink.IsMarkedPathSearch = true;
                    terrainNavLevelsOpenAStar.Add(terrainNavLevelLink);                    
                }
            }

            // Layer bookkeeping: maxNodesInLevel is the queue length at which the current layer
            // ends. For example, the start alone is layer 0, and once it is processed the queue
            // length marks the end of layer 1.
            if(i + 1 == maxNodesInLevel)
            {
                currentLevel++;
                maxNodesInLevel = terrainNavLevelsOpenAStar.Count;
            }

            // Stops once maxDepth layers are done, so with maxDepth 15 the target must be found
            // within 14 steps of the start.
            if (currentLevel >= maxDepth)
            {
                indexFound = -1;
                break;
            }
        }

        if(indexFound == -1)
        {
            for (int i = 0; i < terrainNavLevelsOpenAStar.Count; i++)
            {
                TerrainNavLevel currentTerrainNavLevel = terrainNavLevelsOpenAStar[i];
                currentTerrainNavLevel.IsMarkedPathSearch = false;
                currentTerrainNavLevel.PathSearchLevel = int.MaxValue;
            }

            terrainNavLevelsOpenAStar.Clear();

            return false;
        }

        terrainNavLevelsPathAStar.Clear();
        TerrainNavLevel terrainNavLevelParentFound = terrainNavLevelTarget;
        terrainNavLevelsPathAStar.Add(terrainNavLevelParentFound);

        // Backtracking: from the target, each step takes a linked node exactly one layer lower,
        // the nearest by squared midpoint distance, until it reaches the start. Predecessors are
        // found through the later node's own links, and the extra 50 iterations bound the loop.
        for (int i = 0; i < maxDepth + 50; i++)
        {
            float currentDist = float.MaxValue;
            TerrainNavLevel currentTerrainNavLevelParentFound = null;

            for (int j = 0; j < terrainNavLevelParentFound.TerrainNavLevelLinks.Count; j++)
            {
                TerrainNavLevel terrainNavLevel = terrainNavLevelParentFound.TerrainNavLevelLinks[j];

                if (terrainNavLevel.PathSearchLevel == indexFound)
                {
                    float dist = (terrainNavLevelParentFound.MidPoint - terrainNavLevel.MidPoint).sqrMagnitude;

                    if (dist < currentDist)
                    {
                        currentDist = dist;
                        currentTerrainNavLevelParentFound = terrainNavLevel;
                    }
                }
            }

            terrainNavLevelParentFound = currentTerrainNavLevelParentFound;
            indexFound--;
            terrainNavLevelsPathAStar.Add(terrainNavLevelParentFound);

            if (terrainNavLevelParentFound == terrainNavLevelStart)
            {
                break;
            }
        }

        // Resets every queued node so the next search starts unmarked; int.MaxValue keeps stale
        // levels from matching a backtrack layer.
        for (int i = 0; i < terrainNavLevelsOpenAStar.Count; i++)
        {
            TerrainNavLevel currentTerrainNavLevel = terrainNavLevelsOpenAStar[i];
            currentTerrainNavLevel.IsMarkedPathSearch = false;
            currentTerrainNavLevel.PathSearchLevel = int.MaxValue;
        }

        terrainNavLevelsOpenAStar.Clear();
        
        return true;
    }

    /// <summary>
    /// Runs a greedy search between the two blocks' nodes at the given level (the parents of the
    /// nodes returned for that level) and fails once more than maxNodes nodes are closed. On
    /// success it refines the path down through every lower level to block nodes.
    /// </summary>
    public static bool TryCreateValidTerrainPathSmart0(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl, int level, int maxNodes)
    {
        if (terrainBlockStart == null || terrainBlockTarget == null || terrainBlockStart.TerrainNavLevel == null || terrainBlockTarget.TerrainNavLevel == null)
        {
            return false;
        }

        Vector3 terrainBlocktargetPoint = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTarget);

        int level0 = level;

        TerrainNavLevel terrainNavLevelStart = GetRequiredTerrainNavLeveFromLevel(level0, terrainBlockStart.TerrainNavLevel).TerrainNavLevelParent;
        TerrainNavLevel terrainNavLevelTarget = GetRequiredTerrainNavLeveFromLevel(level0, terrainBlockTarget.TerrainNavLevel).TerrainNavLevelParent;

        TerrainPathNode terrainPathNodeStart = null;
        TerrainPathNode terrainPathNodeTarget = null;

        bool valid = TryCreateTerrainPathNodesToTargetCheck(terrainNavLevelStart, terrainNavLevelTarget, ref terrainPathNodeStart, ref terrainPathNodeTarget, terrainBlocktargetPoint, level0, tpnl, maxNodes);

        if (!valid)
        {
            ClearLists();
            return false;
        }

        if (terrainPathNodeTarget.TerrainPathNodeParent == null)
        {
            ClearLists();
            return false;
        }

        ReCreateTerrainPathFromTerrainPathNodes(terrainPathNodeStart, terrainPathNodeTarget);

        ClearLists();

        // Each pass searches one level finer inside the current path's nodes and replaces
        // TerrainPath; a failed pass empties it.
        for (int i = level0; i > 0; i--)
        {
            GetTerrainPathOfChilds(terrainBlockStart, terrainBlockTarget, terrainBlocktargetPoint, i, tpnl);
            ClearLists();
        }

        // If refinement failed, the path falls back to the target's block node alone, and the
        // method still returns true.
        if (TerrainPath.TerrainNavLevelsPath.Count == 0)
        {
            TerrainPath.TerrainNavLevelsPath.Add(terrainBlockTarget.TerrainNavLevel);
        }

        return true;
    }

    /// <summary>
    /// The same greedy loop as TryCreateTerrainPathNodesToTarget, but with no parent restriction
    /// and an extra stop. It returns false once the closed list exceeds maxNodes, leaving the lists
    /// for the caller's ClearLists.
    /// </summary>
    private static bool TryCreateTerrainPathNodesToTargetCheck(TerrainNavLevel terrainNavLevelStart, TerrainNavLevel terrainNavLevelTarget, ref TerrainPathNode terrainPathNodeStart, ref TerrainPathNode terrainPathNodeTarget, Vector3 targetPosition, int level, uint tpnl, int maxNodes)
    {
        terrainPathNodeStart = TerrainPathNodePool.GetT();
        terrainPathNodeStart.TerrainNavLevel = terrainNavLevelStart;
        terrainPathNodeStart.TerrainPathNodeParent = terrainPathNodeStart;

        terrainPathNodeTarget = TerrainPathNodePool.GetT();
        terrainPathNodeTarget.TerrainNavLevel = terrainNavLevelTarget;

        TerrainPathNodesOpen.Add(terrainPathNodeStart);

        int count = 0;

        while (TerrainPathNodesOpen.Count != 0)
        {
            count++;
            // A hard cap of 10000 iterations; after it the target is left without a parent, which
            // callers treat as no path.
            if(count > 10000)
            {
                break;
            }

            TerrainPathNode currentNode = GetCheapestTerrainPathNode(ref TerrainPathNodesOpen);

            AddTerrainNavLevelFromOpenListToClosedList(currentNode);

            if (currentNode.TerrainNavLevel == terrainPathNodeTarget.TerrainNavLevel)
            {
                // The target search node takes over the found node's parent, so the path is
                // rebuilt from the target node.
                terrainPathNodeTarget.TerrainPathNodeParent = currentNode.TerrainPathNodeParent;
                break;
            }

            foreach (TerrainNavLevel terrainNavLevel in currentNode.TerrainNavLevel.TerrainNavLevelLinks)
            {
                bool valid = IsTerrainNavLevelCrossingValid(terrainNavLevel, tpnl);

                bool isAllowed = true;

                if (valid && isAllowed && !terrainNavLevel.IsMarkedPathSearch)
                {
                    AddTerrainNavLevelToOpenList(currentNode, terrainNavLevel, targetPosition, level, ref TerrainPathNodesOpen);
                }
            }

            if(TerrainPathNodesClosed.Count > maxNodes)
            {
                return false;
            }
        }

        // Adding the target node to the closed list lets ClearLists return it to the pool.
        TerrainPathNodesClosed.Add(terrainPathNodeTarget);

        return true;
    }
    /// <summary>
    /// Runs a greedy search between the two blocks' top-level nodes, then refines through levels 5
    /// to 1, leaving block nodes in TerrainPath. Returns false only for missing blocks or nodes, or
    /// when the top-level search fails.
    /// </summary>
    public static bool TryCreateValidTerrainPathDefault(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl)
    {
        if (terrainBlockStart == null || terrainBlockTarget == null || terrainBlockStart.TerrainNavLevel == null || terrainBlockTarget.TerrainNavLevel == null)
        {
            return false;
        }

        Vector3 terrainBlocktargetPoint = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTarget);

        TerrainNavLevel terrainNavLevelStart = GetRequiredTerrainNavLeveFromLevel(MAX_NAV_LEVELS, terrainBlockStart.TerrainNavLevel).TerrainNavLevelParent;
        TerrainNavLevel terrainNavLevelTarget = GetRequiredTerrainNavLeveFromLevel(MAX_NAV_LEVELS, terrainBlockTarget.TerrainNavLevel).TerrainNavLevelParent;

        TerrainPathNode terrainPathNodeStart = null;
        TerrainPathNode terrainPathNodeTarget = null;

        TryCreateTerrainPathNodesToTarget(terrainNavLevelStart, terrainNavLevelTarget, ref terrainPathNodeStart, ref terrainPathNodeTarget, terrainBlocktargetPoint, MAX_NAV_LEVELS, tpnl);

        if (terrainPathNodeTarget.TerrainPathNodeParent == null)
        {
            ClearLists();
            return false;
        }

        ReCreateTerrainPathFromTerrainPathNodes(terrainPathNodeStart, terrainPathNodeTarget);

        ClearLists();

        for (int level = MAX_NAV_LEVELS; level > 0; level--)
        {
            GetTerrainPathOfChilds(terrainBlockStart, terrainBlockTarget, terrainBlocktargetPoint, level, tpnl);
            ClearLists();
        }

        if (TerrainPath.TerrainNavLevelsPath.Count == 0)
        {
            TerrainPath.TerrainNavLevelsPath.Add(terrainBlockTarget.TerrainNavLevel);
        }

        return true;
    }

    /// <summary>
    /// Clamps an index past the end to the last entry; for example, with 3 entries index 7 returns
    /// entry 2. The path must not be empty.
    /// </summary>
    private static TerrainNavLevel GetTerrainNavLevelFromTerrainPath(int index)
    {
        if (index >= TerrainPath.TerrainNavLevelsPath.Count)
        {
            index = TerrainPath.TerrainNavLevelsPath.Count - 1;
        }

        return TerrainPath.TerrainNavLevelsPath[index];
    }
    
    /// <summary>
    /// Refines one level. It searches from the start block's node to the target block's node one
    /// level below, entering only nodes whose parent is on the current TerrainPath, and then
    /// replaces TerrainPath with the finer path. When no path is found and start and target differ,
    /// TerrainPath is cleared instead.
    /// </summary>
    private static void GetTerrainPathOfChilds(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, Vector3 targetPosition, int level, uint tpnl)
    {
        TerrainNavLevel terrainNavLevelStart = GetRequiredTerrainNavLeveFromLevel(level, terrainBlockStart.TerrainNavLevel);
        TerrainNavLevel terrainNavLevelTarget = GetRequiredTerrainNavLeveFromLevel(level, terrainBlockTarget.TerrainNavLevel);

        TerrainPathNode terrainPathNodeStart = null;
        TerrainPathNode terrainPathNodeTarget = null;

        // The set must be filled before the search and emptied right after, since
        // TryCreateTerrainPathNodesToTarget consults it on every expansion.
        foreach(TerrainNavLevel terrainNavLevel in TerrainPath.TerrainNavLevelsPath)
        {
            HashSetValidTerrainLevelParents.Add(terrainNavLevel);
        }

        TryCreateTerrainPathNodesToTarget(terrainNavLevelStart, terrainNavLevelTarget, ref terrainPathNodeStart, ref terrainPathNodeTarget, targetPosition, level - 1, tpnl);

        HashSetValidTerrainLevelParents.Clear();

        if (terrainPathNodeTarget.TerrainPathNodeParent == null && terrainNavLevelStart != terrainNavLevelTarget)
        {
            TerrainPath.Clear();
            return;
        }

        ReCreateTerrainPathFromTerrainPathNodes(terrainPathNodeStart, terrainPathNodeTarget);
    }
    
    /// <summary>
    /// A greedy best-first search. It always expands the open node whose midpoint is closest to
    /// targetPosition, with no accumulated path cost, so the path is not guaranteed to be the
    /// shortest. Nodes are marked when queued, so each nav node is queued at most once per search.
    /// </summary>
    private static void TryCreateTerrainPathNodesToTarget(TerrainNavLevel terrainNavLevelStart, TerrainNavLevel terrainNavLevelTarget, ref TerrainPathNode terrainPathNodeStart, ref TerrainPathNode terrainPathNodeTarget, Vector3 targetPosition, int level, uint tpnl)
    {
        terrainPathNodeStart = TerrainPathNodePool.GetT();
        terrainPathNodeStart.TerrainNavLevel = terrainNavLevelStart;
        // Making the start its own parent gives the target node a non-null parent even when start
        // and target are the same nav node.
        terrainPathNodeStart.TerrainPathNodeParent = terrainPathNodeStart;

        terrainPathNodeTarget = TerrainPathNodePool.GetT();
        terrainPathNodeTarget.TerrainNavLevel = terrainNavLevelTarget;

        TerrainPathNodesOpen.Add(terrainPathNodeStart);

        int count = 0;
        
        while (TerrainPathNodesOpen.Count != 0)
        {
            count++;
            if (count > 10000)
            {
                break;
            }

            TerrainPathNode currentNode = GetCheapestTerrainPathNode(ref TerrainPathNodesOpen);

            AddTerrainNavLevelFromOpenListToClosedList(currentNode);

            if (currentNode.TerrainNavLevel == terrainPathNodeTarget.TerrainNavLevel)
            {
                terrainPathNodeTarget.TerrainPathNodeParent = currentNode.TerrainPathNodeParent;
                break;
            }

            foreach (TerrainNavLevel terrainNavLevel in currentNode.TerrainNavLevel.TerrainNavLevelLinks)
            {
                bool valid = IsTerrainNavLevelCrossingValid(terrainNavLevel, tpnl);

                // Nodes without a parent (the top level) always pass; otherwise the parent must be
                // on the coarser path.
                bool isAllowed = (terrainNavLevel.TerrainNavLevelParent == null || HashSetValidTerrainLevelParents.Contains(terrainNavLevel.TerrainNavLevelParent));
                if (valid && isAllowed && !terrainNavLevel.IsMarkedPathSearch)
                {
                    AddTerrainNavLevelToOpenList(currentNode, terrainNavLevel, targetPosition, level, ref TerrainPathNodesOpen);
                }
            }
        }

        TerrainPathNodesClosed.Add(terrainPathNodeTarget);
    }

    public static bool IsTerrainNavLevelCrossingValid(TerrainNavLevel t, uint tpnl)
    {
        // Ordinary nodes are always passable, but a TPNL node only when its mask shares a bit with
        // the caller's. For example, mask 0b0101 passes for 0b0100 but not for 0b0010.
        bool valid = !(t.IsTPNL) || ((t.TPNL & tpnl) != 0); 
        return valid;
    }

    /// <summary>
    /// Must follow every greedy search. It clears the visit marks, which would otherwise keep nodes
    /// out of later searches, and returns all search nodes to the pool.
    /// </summary>
    private static void ClearLists()
    {
        foreach(TerrainPathNode terrainPathNode in TerrainPathNodesOpen)
        {
            terrainPathNode.TerrainNavLevel.IsMarkedPathSearch = false;
            TerrainPathNodePool.GiveBackT(terrainPathNode);
        }

        foreach (TerrainPathNode terrainPathNode in TerrainPathNodesClosed)
        {
            terrainPathNode.TerrainNavLevel.IsMarkedPathSearch = false;
            TerrainPathNodePool.GiveBackT(terrainPathNode);
        }

        TerrainPathNodesOpen.Clear();
        TerrainPathNodesClosed.Clear();
    }

    /// <summary>
    /// List.Remove is a linear scan, so each expansion costs time proportional to the size of the
    /// open list.
    /// </summary>
    private static void AddTerrainNavLevelFromOpenListToClosedList(TerrainPathNode terrainPathNode)
    {
        TerrainPathNodesOpen.Remove(terrainPathNode);
        TerrainPathNodesClosed.Add(terrainPathNode);
    }

    /// <summary>
    /// H is the straight-line distance from the node's midpoint to the target point. Marking the
    /// nav node keeps it from being queued again in this search.
    /// </summary>
    private static void AddTerrainNavLevelToOpenList(TerrainPathNode terrainPathNodeParent, TerrainNavLevel terrainNavLevel, Vector3 targetPosition, int level, ref List<TerrainPathNode> terrainPathNodesOpen)
    {
        float h = (terrainNavLevel.MidPoint - targetPosition).magnitude;

        TerrainPathNode terrainPathNode = TerrainPathNodePool.GetT();
        terrainPathNode.TerrainPathNodeParent = terrainPathNodeParent;
        terrainPathNode.TerrainNavLevel = terrainNavLevel;
        terrainPathNode.TerrainNavLevel.IsMarkedPathSearch = true;
        terrainPathNode.H = h;
        terrainPathNodesOpen.Add(terrainPathNode);
    }

    /// <summary>
    /// Multiplies a cube index by the cube size, giving the cube's first block index on each axis;
    /// for example, index (3,0,1) at level 2 gives (12,0,4).
    /// </summary>
    private static Vector3 GetRightPositionOfTerrainNavIndex(Vector3Int terrainNavIndex, int level)
    {
        float levelDeep = GetLevelDeep(level);

        return (Vector3)terrainNavIndex * levelDeep;
    }

    /// <summary>
    /// Linear scan for a search node on the given nav node.
    /// </summary>
    private static bool CheckIfTerrainPathNodeTerrainNavLevelExists(ref List<TerrainPathNode> terrainPathNodes, TerrainNavLevel terrainNavLevel)
    {
        for (int i = 0; i < terrainPathNodes.Count; i++)
        {
            if (terrainPathNodes[i].TerrainNavLevel == terrainNavLevel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear scan for the lowest H. On ties the earliest node wins, because the comparison is
    /// strict, and the list must not be empty.
    /// </summary>
    private static TerrainPathNode GetCheapestTerrainPathNode(ref List<TerrainPathNode> terrainPathNodesOpen)
    {
        TerrainPathNode terrainPathNode = terrainPathNodesOpen[0];
        if (MAINCHECK)
        {
            Log.Writeln("Start ");
            for (int i = 0; i < terrainPathNodesOpen.Count; i++)
            {
                Log.Writeln(terrainPathNodesOpen[i].TerrainNavLevel.ID + " " + terrainPathNodesOpen[i].H);
            }
        }


        foreach (TerrainPathNode terrainPathNodeOpen in terrainPathNodesOpen)
        {
            if (terrainPathNodeOpen.H < terrainPathNode.H)
            {
                terrainPathNode = terrainPathNodeOpen;
            }
        }

        return terrainPathNode;
    }

    /// <summary>
    /// Follows parent pointers from the target node back to the start node, collecting nav nodes,
    /// then reverses them into start-to-target order. When start and target share a nav node, the
    /// path holds that one node.
    /// </summary>
    private static void ReCreateTerrainPathFromTerrainPathNodes(TerrainPathNode terrainPathNodeStart, TerrainPathNode terrainPathNodeTarget)
    {
        TerrainPath.Clear();
        TerrainPathNode highestParent = terrainPathNodeTarget;

        if (highestParent.TerrainNavLevel == terrainPathNodeStart.TerrainNavLevel)
        {
            TerrainPath.TerrainNavLevelsPath.Add(highestParent.TerrainNavLevel);
        }
        else
        {
            while (true)
            {
                TerrainPath.TerrainNavLevelsPath.Add(highestParent.TerrainNavLevel);

                if (highestParent == terrainPathNodeStart)
                {

                    break;
                }

                highestParent = highestParent.TerrainPathNodeParent;
            }

            TerrainPath.TerrainNavLevelsPath.Reverse();
        }
    }


    /// <summary>
    /// Returns every nav node to the pool. For each block still holding a node it gathers that
    /// block's whole top-level tree and releases it, logging the pool's CurrentIndex before and
    /// after.
    /// </summary>
    public static void DestroyAll()
    {
        if (MainManager.TerrainManager.TerrainBlocks == null)
        {
            return;
        }

        int countOld = TerrainNavLevelPool.CurrentIndex;

        List<TerrainNavLevel> terrainNavLevels = new List<TerrainNavLevel>();

        for (int x = 0; x < MainManager.TerrainManager.TerrainBlocks.GetLength(0); x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainBlocks.GetLength(1); y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainBlocks.GetLength(2); z++)
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
                    if (terrainBlock.TerrainNavLevel == null)
                    {
                        continue;
                    }

                    terrainNavLevels.Clear();
                    terrainNavLevels.Add(GetRequiredTerrainNavLeveFromLevel(MAX_NAV_LEVELS, terrainBlock.TerrainNavLevel).TerrainNavLevelParent);
                    // Breadth-first walk over children; the list grows while it is being indexed,
                    // so every descendant is reached.
                    for(int i = 0; i < terrainNavLevels.Count; i++)
                    {
                        foreach (TerrainNavLevel child in terrainNavLevels[i].TerrainNavLevelsChildren)
                        {
                            terrainNavLevels.Add(child);
                        }
                    }

                    foreach (TerrainNavLevel navLevel in terrainNavLevels)
                    {
                        // Clearing the block's pointer makes later blocks of the same tree fail
                        // the null check above, so each tree is released only once.
                        if (navLevel.TerrainBlock != null)
                        {
                            navLevel.TerrainBlock.TerrainNavLevel = null;
                        }

                        TerrainNavLevelPool.GiveBackT(navLevel);
                    }
                }
            }
        }

        int countNew = TerrainNavLevelPool.CurrentIndex;

        terrainNavLevels.Clear();

        Log.Writeln(Log.CLEAR, "TerrrainNavManager |  Old: " + countOld + " New: " + countNew);
    }
}
