using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Terrain functions: block lookups by index and position, neighbours, positions of a block's
/// faces, border tests, radius and nav searches, the drag areas of the build tools, and the
/// recalculation of a block's visibility and walkability. All work on
/// MainManager.TerrainManager.TerrainBlocks, where a block's world position equals its index
/// (BLOCK_SIZE 1, origin at 0). Right is +x, front is +z, top is +y.
/// Functions ending in SL return a static list that the next call overwrites. The neighbour
/// functions are extension methods too (terrainBlock.TerrainBlockTopBlock()).
/// </summary>
public static class TF
{
    public enum TF_SEARCH_MODE
    {
        DEFAULT
    }

    /// <summary>
    /// A standing spot next to a target, and the direction the mover faces from there.
    /// </summary>
    public class TerrainBlockMoveInfo
    {
        public TerrainBlock TerrainBlock;
        public Vector3 EndRotation;
    }

    private static List<TerrainBlock> terrainBlocksSL = new List<TerrainBlock>(1024);
    private static List<Vector3Int> terrainBlockIndicesSL = new List<Vector3Int>(1024);
    private static List<TerrainBlockMoveInfo> terrainBlockMoveInfosSL = new List<TerrainBlockMoveInfo>(16);
    private static Queue<TerrainBlock> searchQueue = new Queue<TerrainBlock>(256);
    private static Dictionary<TerrainBlock, int> searchDepths = new Dictionary<TerrainBlock, int>(256);

    #region Index and neighbours

    public static TerrainBlock GetTerrainBlockAtIndex(Vector3Int index)
    {
        TerrainManager tm = MainManager.TerrainManager;
        if (tm.TerrainBlocks == null) return null;
        if (index.x < 0 || index.y < 0 || index.z < 0) return null;
        if (index.x >= tm.TerrainBlocksSize.x || index.y >= tm.TerrainBlocksSize.y || index.z >= tm.TerrainBlocksSize.z) return null;
        return tm.TerrainBlocks[index.x, index.y, index.z];
    }

    public static TerrainChunk3Y GetTerrainChunkAtIndex(Vector3Int index)
    {
        TerrainManager tm = MainManager.TerrainManager;
        if (tm.TerrainChunks3Y == null) return null;
        if (index.x < 0 || index.y < 0 || index.z < 0) return null;
        if (index.x >= tm.TerrainChunks3YSize.x || index.y >= tm.TerrainChunks3YSize.y || index.z >= tm.TerrainChunks3YSize.z) return null;
        return tm.TerrainChunks3Y[index.x, index.y, index.z];
    }

    /// <summary>
    /// The block at the given offset from terrainBlock; null for a null block or outside the grid.
    /// </summary>
    private static TerrainBlock Offset(TerrainBlock terrainBlock, int x, int y, int z)
    {
        if (terrainBlock == null) return null;
        return GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(x, y, z));
    }

    public static TerrainBlock TerrainBlockTopBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, 1, 0); }
    public static TerrainBlock TerrainBlockBottomBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, -1, 0); }
    public static TerrainBlock TerrainBlockRightBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 1, 0, 0); }
    public static TerrainBlock TerrainBlockLeftBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, -1, 0, 0); }
    public static TerrainBlock TerrainBlockFrontBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, 0, 1); }
    public static TerrainBlock TerrainBlockBackBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, 0, -1); }

    public static TerrainBlock TerrainBlockRightFrontBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 1, 0, 1); }
    public static TerrainBlock TerrainBlockRightBackBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 1, 0, -1); }
    public static TerrainBlock TerrainBlockLeftFrontBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, -1, 0, 1); }
    public static TerrainBlock TerrainBlockLeftBackBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, -1, 0, -1); }

    public static TerrainBlock TerrainBlockTopRightBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 1, 1, 0); }
    public static TerrainBlock TerrainBlockTopLeftBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, -1, 1, 0); }
    public static TerrainBlock TerrainBlockTopFrontBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, 1, 1); }
    public static TerrainBlock TerrainBlockTopBackBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, 1, -1); }

    public static TerrainBlock TerrainBlockBottomRightBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 1, -1, 0); }
    public static TerrainBlock TerrainBlockBottomLeftBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, -1, -1, 0); }
    public static TerrainBlock TerrainBlockBottomFrontBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, -1, 1); }
    public static TerrainBlock TerrainBlockBottomBackBlock(this TerrainBlock terrainBlock) { return Offset(terrainBlock, 0, -1, -1); }

    /// <summary>
    /// The block of the same column at y 0.
    /// </summary>
    public static TerrainBlock TerrainBlockYZero(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null) return null;
        return GetTerrainBlockAtIndex(new Vector3Int(terrainBlock.TerrainBlockIndex.x, 0, terrainBlock.TerrainBlockIndex.z));
    }

    /// <summary>
    /// Right, left, front and back neighbours that exist (SL).
    /// </summary>
    public static List<TerrainBlock> GetTerrainBlocks4Direction(TerrainBlock terrainBlock)
    {
        terrainBlocksSL.Clear();
        AddIfNotNull(terrainBlocksSL, TerrainBlockRightBlock(terrainBlock));
        AddIfNotNull(terrainBlocksSL, TerrainBlockLeftBlock(terrainBlock));
        AddIfNotNull(terrainBlocksSL, TerrainBlockFrontBlock(terrainBlock));
        AddIfNotNull(terrainBlocksSL, TerrainBlockBackBlock(terrainBlock));
        return terrainBlocksSL;
    }

    private static void AddIfNotNull(List<TerrainBlock> list, TerrainBlock terrainBlock)
    {
        if (terrainBlock != null) list.Add(terrainBlock);
    }

    #endregion

    #region Positions

    public static Vector3 GetTerrainBlockGlobalPosition(TerrainBlock terrainBlock)
    {
        Vector3Int index = terrainBlock.TerrainBlockIndex;
        return new Vector3(index.x, index.y, index.z) * TerrainManager.BLOCK_SIZE;
    }

    /// <summary>
    /// Cached on the block when it is created (see GetTerrainBlockGlobalTopMiddlePositionInstant).
    /// </summary>
    public static Vector3 GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock terrainBlock)
    {
        return terrainBlock.GlobalTopMiddlePosition;
    }

    public static Vector3 GetTerrainBlockGlobalTopMiddlePositionInstant(TerrainBlock terrainBlock)
    {
        return GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0.5f, 1f, 0.5f) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetTerrainBlockGlobalBottomMiddlePosition(TerrainBlock terrainBlock)
    {
        return GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0.5f, 0f, 0.5f) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetTerrainBlockGlobalMiddlePosition(TerrainBlock terrainBlock)
    {
        return GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0.5f, 0.5f, 0.5f) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetTerrainBlockGlobalRightMiddlePosition(TerrainBlock terrainBlock)
    {
        return GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(1f, 0.5f, 0.5f) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetTerrainBlockGlobalLeftMiddlePosition(TerrainBlock terrainBlock)
    {
        return GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0f, 0.5f, 0.5f) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetTerrainBlockGlobalFrontMiddlePosition(TerrainBlock terrainBlock)
    {
        return GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0.5f, 0.5f, 1f) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetTerrainBlockGlobalBackMiddlePosition(TerrainBlock terrainBlock)
    {
        return GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0.5f, 0.5f, 0f) * TerrainManager.BLOCK_SIZE;
    }

    /// <summary>
    /// Position inside the block's chunk (chunks are CHUNK_SIZE x CHUNK_SIZE3Y x CHUNK_SIZE blocks,
    /// with their origin at their lowest block corner). Works from the index alone, so it can run
    /// before the chunks exist.
    /// </summary>
    public static Vector3 GetLocalTerrainBlockPosition(Vector3Int terrainBlockIndex)
    {
        return new Vector3(terrainBlockIndex.x % TerrainManager.CHUNK_SIZE, terrainBlockIndex.y % TerrainManager.CHUNK_SIZE3Y, terrainBlockIndex.z % TerrainManager.CHUNK_SIZE) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetLocalTerrainBlockTopMiddlePositionInstant(TerrainBlock terrainBlock)
    {
        return GetLocalTerrainBlockPosition(terrainBlock.TerrainBlockIndex) + new Vector3(0.5f, 1f, 0.5f) * TerrainManager.BLOCK_SIZE;
    }

    public static Vector3 GetTerrainChunkGlobalMiddlePositionInstant(TerrainChunk3Y terrainChunk)
    {
        Vector3 origin = new Vector3(terrainChunk.TerrainChunkIndex.x * TerrainManager.CHUNK_SIZE, terrainChunk.TerrainChunkIndex.y * TerrainManager.CHUNK_SIZE3Y, terrainChunk.TerrainChunkIndex.z * TerrainManager.CHUNK_SIZE);
        return (origin + new Vector3(TerrainManager.CHUNK_SIZE, TerrainManager.CHUNK_SIZE3Y, TerrainManager.CHUNK_SIZE) * 0.5f) * TerrainManager.BLOCK_SIZE;
    }

    public static TerrainBlock GetTerrainBlockByGlobalPosition(Vector3 position)
    {
        Vector3 p = position / TerrainManager.BLOCK_SIZE;
        return GetTerrainBlockAtIndex(new Vector3Int(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y), Mathf.FloorToInt(p.z)));
    }

    /// <summary>
    /// Y angle in degrees of the look direction from the first block to the second, on the XZ plane.
    /// </summary>
    public static float GetRotationBetweenTerrainBlocks(TerrainBlock terrainBlockFrom, TerrainBlock terrainBlockTo)
    {
        Vector3 direction = GetTerrainBlockGlobalPosition(terrainBlockTo) - GetTerrainBlockGlobalPosition(terrainBlockFrom);
        direction.y = 0;
        if (direction == Vector3.zero) return 0f;
        return Quaternion.LookRotation(direction, Vector3.up).eulerAngles.y;
    }

    /// <summary>
    /// Walking distance between two path nodes: the straight distance between their top middles.
    /// </summary>
    public static float GetTerrainBlockPathDist(TerrainBlock terrainBlock0, TerrainBlock terrainBlock1)
    {
        return Vector3.Distance(GetTerrainBlockGlobalTopMiddlePosition(terrainBlock0), GetTerrainBlockGlobalTopMiddlePosition(terrainBlock1));
    }

    #endregion

    #region Border

    /// <summary>
    /// The outer TERRAIN_HILL_BORDER blocks of the map on x and z lie outside the playable area.
    /// </summary>
    public static bool IsOutSideBorder(Vector3Int terrainBlockIndex)
    {
        int border = Settings.TERRAIN_HILL_BORDER;
        Vector3Int size = MainManager.TerrainManager.TerrainBlocksSize;
        return terrainBlockIndex.x < border || terrainBlockIndex.z < border || terrainBlockIndex.x >= size.x - border || terrainBlockIndex.z >= size.z - border;
    }

    /// <summary>
    /// True for a chunk with no playable block: all of it outside the border on x or z, or all of
    /// it at or above VIS_BLOCK_HEIGHT.
    /// </summary>
    public static bool IsOutChunkWithY(TerrainChunk3Y terrainChunk)
    {
        int border = Settings.TERRAIN_HILL_BORDER;
        Vector3Int size = MainManager.TerrainManager.TerrainBlocksSize;
        Vector3Int c = terrainChunk.TerrainChunkIndex;
        int xMin = c.x * TerrainManager.CHUNK_SIZE, xMax = xMin + TerrainManager.CHUNK_SIZE;
        int zMin = c.z * TerrainManager.CHUNK_SIZE, zMax = zMin + TerrainManager.CHUNK_SIZE;
        int yMin = c.y * TerrainManager.CHUNK_SIZE3Y;

        bool isOutX = xMax <= border || xMin >= size.x - border;
        bool isOutZ = zMax <= border || zMin >= size.z - border;
        bool isOutY = yMin >= TerrainManager.VIS_BLOCK_HEIGHT;
        return isOutX || isOutZ || isOutY;
    }

    /// <summary>
    /// Clamps an x index into the playable area (inside the border).
    /// </summary>
    public static int MapOutSideX(int x)
    {
        return Mathf.Clamp(x, Settings.TERRAIN_HILL_BORDER, MainManager.TerrainManager.TerrainBlocksSize.x - Settings.TERRAIN_HILL_BORDER);
    }

    public static int MapOutSideZ(int z)
    {
        return Mathf.Clamp(z, Settings.TERRAIN_HILL_BORDER, MainManager.TerrainManager.TerrainBlocksSize.z - Settings.TERRAIN_HILL_BORDER);
    }

    /// <summary>
    /// An area is a signed block count per axis (start block included, sign = drag direction).
    /// This gives the offset from the start block to the far corner: each used axis one step
    /// less toward zero. TOP/BOTTOM areas lie on XZ, RIGHT/LEFT on ZY, FRONT/BACK on XY.
    /// </summary>
    public static Vector3Int MapAreaMinus1(Vector3Int area, BuildingManager.DIRECTION_TYPE directionType)
    {
        Vector3Int result = new Vector3Int(Minus1(area.x), Minus1(area.y), Minus1(area.z));
        switch (directionType)
        {
            case BuildingManager.DIRECTION_TYPE.RIGHT:
            case BuildingManager.DIRECTION_TYPE.LEFT:
                result.x = 0;
                break;
            case BuildingManager.DIRECTION_TYPE.FRONT:
            case BuildingManager.DIRECTION_TYPE.BACK:
                result.z = 0;
                break;
            default:
                result.y = 0;
                break;
        }
        return result;
    }

    private static int Minus1(int value)
    {
        if (value > 0) return value - 1;
        if (value < 0) return value + 1;
        return 0;
    }

    #endregion

    #region Radius and volume searches

    /// <summary>
    /// Blocks of the same height within a square of the given radius, centre included (SL).
    /// </summary>
    public static List<TerrainBlock> GetTerrainBlocksInYRadius(TerrainBlock terrainBlock, int radius)
    {
        terrainBlocksSL.Clear();
        if (terrainBlock == null) return terrainBlocksSL;
        for (int x = -radius; x <= radius; x++)
        {
            for (int z = -radius; z <= radius; z++)
            {
                AddIfNotNull(terrainBlocksSL, Offset(terrainBlock, x, 0, z));
            }
        }
        return terrainBlocksSL;
    }

    /// <summary>
    /// Blocks of the same height on the ring of the square of the given radius (SL).
    /// </summary>
    public static List<TerrainBlock> GetTerrainBlocksInYRadiusBorder(TerrainBlock terrainBlock, int radius)
    {
        terrainBlocksSL.Clear();
        if (terrainBlock == null) return terrainBlocksSL;
        for (int x = -radius; x <= radius; x++)
        {
            for (int z = -radius; z <= radius; z++)
            {
                if (Mathf.Max(Mathf.Abs(x), Mathf.Abs(z)) != radius) continue;
                AddIfNotNull(terrainBlocksSL, Offset(terrainBlock, x, 0, z));
            }
        }
        return terrainBlocksSL;
    }

    /// <summary>
    /// Blocks of the same height within a circle of the given radius, nearest first (SL).
    /// </summary>
    public static List<TerrainBlock> GetTerrainBlocksInYRadiusRadial(TerrainBlock terrainBlock, int radius)
    {
        terrainBlocksSL.Clear();
        if (terrainBlock == null) return terrainBlocksSL;
        int radiusSqr = radius * radius;
        for (int x = -radius; x <= radius; x++)
        {
            for (int z = -radius; z <= radius; z++)
            {
                if (x * x + z * z > radiusSqr) continue;
                AddIfNotNull(terrainBlocksSL, Offset(terrainBlock, x, 0, z));
            }
        }
        Vector3Int center = terrainBlock.TerrainBlockIndex;
        terrainBlocksSL.Sort((a, b) => IndexDistSqr(a, center).CompareTo(IndexDistSqr(b, center)));
        return terrainBlocksSL;
    }

    private static int IndexDistSqr(TerrainBlock terrainBlock, Vector3Int center)
    {
        Vector3Int d = terrainBlock.TerrainBlockIndex - center;
        return d.x * d.x + d.y * d.y + d.z * d.z;
    }

    public static List<TerrainBlock> GetTerrainBlocksInCubicVolume(TerrainBlock terrainBlock, int radius)
    {
        terrainBlocksSL.Clear();
        if (terrainBlock == null) return terrainBlocksSL;
        foreach (Vector3Int index in GetTerrainBlockIndicesInCubicVolume(terrainBlock.TerrainBlockIndex, radius))
        {
            terrainBlocksSL.Add(GetTerrainBlockAtIndex(index));
        }
        return terrainBlocksSL;
    }

    public static List<TerrainBlock> GetTerrainBlocksInCubicBorder(TerrainBlock terrainBlock, int radius)
    {
        terrainBlocksSL.Clear();
        if (terrainBlock == null) return terrainBlocksSL;
        foreach (Vector3Int index in GetTerrainBlockIndicesInCubicRadiusBorder(terrainBlock.TerrainBlockIndex, radius))
        {
            terrainBlocksSL.Add(GetTerrainBlockAtIndex(index));
        }
        return terrainBlocksSL;
    }

    /// <summary>
    /// Indices inside the grid within a cube of the given radius, centre included (SL).
    /// </summary>
    public static List<Vector3Int> GetTerrainBlockIndicesInCubicVolume(Vector3Int center, int radius)
    {
        return GetTerrainBlockIndicesInCube(center, radius, false, false);
    }

    /// <summary>
    /// Indices inside the grid on the shell of a cube of the given radius (SL).
    /// </summary>
    public static List<Vector3Int> GetTerrainBlockIndicesInCubicRadiusBorder(Vector3Int center, int radius)
    {
        return GetTerrainBlockIndicesInCube(center, radius, true, false);
    }

    /// <summary>
    /// Indices inside the grid on the ring of the given radius at the centre's height (SL).
    /// </summary>
    public static List<Vector3Int> GetTerrainBlockIndicesInCubicRadiusBorderY(Vector3Int center, int radius)
    {
        return GetTerrainBlockIndicesInCube(center, radius, true, true);
    }

    private static List<Vector3Int> GetTerrainBlockIndicesInCube(Vector3Int center, int radius, bool isBorderOnly, bool isSameY)
    {
        terrainBlockIndicesSL.Clear();
        int yRadius = isSameY ? 0 : radius;
        for (int x = -radius; x <= radius; x++)
        {
            for (int y = -yRadius; y <= yRadius; y++)
            {
                for (int z = -radius; z <= radius; z++)
                {
                    if (isBorderOnly && Mathf.Max(Mathf.Abs(x), Mathf.Max(Mathf.Abs(y), Mathf.Abs(z))) != radius) continue;
                    Vector3Int index = center + new Vector3Int(x, y, z);
                    if (GetTerrainBlockAtIndex(index) == null) continue;
                    terrainBlockIndicesSL.Add(index);
                }
            }
        }
        return terrainBlockIndicesSL;
    }

    /// <summary>
    /// Walkable ground around the block: for each column within the radius in x and z, the first
    /// walkable block from the block's height downward (the start spawn looks down from y 40).
    /// </summary>
    public static List<TerrainBlock> GetWalkableTerrainBlockInRadius(TerrainBlock terrainBlock, int radius)
    {
        List<TerrainBlock> terrainBlocks = new List<TerrainBlock>();
        if (terrainBlock == null) return terrainBlocks;
        Vector3Int center = terrainBlock.TerrainBlockIndex;
        for (int x = center.x - radius; x <= center.x + radius; x++)
        {
            for (int z = center.z - radius; z <= center.z + radius; z++)
            {
                TerrainBlock ground = GetWalkableTerrainBlockInYMinus(GetTerrainBlockAtIndex(new Vector3Int(x, center.y, z)));
                if (ground != null) terrainBlocks.Add(ground);
            }
        }
        return terrainBlocks;
    }

    /// <summary>
    /// The first walkable block from the given one downward (the given one included), or null.
    /// </summary>
    public static TerrainBlock GetWalkableTerrainBlockInYMinus(TerrainBlock terrainBlock)
    {
        for (TerrainBlock tb = terrainBlock; tb != null; tb = TerrainBlockBottomBlock(tb))
        {
            if (tb.IsWalkable) return tb;
        }
        return null;
    }

    /// <summary>
    /// The first block from the given one downward that is ground: an active block or one a build
    /// component makes walkable.
    /// </summary>
    public static TerrainBlock GeActiveTerrainBlockInYMinus(TerrainBlock terrainBlock)
    {
        for (TerrainBlock tb = terrainBlock; tb != null; tb = TerrainBlockBottomBlock(tb))
        {
            if (tb.IsActive || tb.IsWalkableByComponent) return tb;
        }
        return null;
    }

    /// <summary>
    /// The first active terrain block from the given one downward, or null.
    /// </summary>
    public static TerrainBlock GeOnlyActiveTerrainBlockInYMinus(TerrainBlock terrainBlock)
    {
        for (TerrainBlock tb = terrainBlock; tb != null; tb = TerrainBlockBottomBlock(tb))
        {
            if (tb.IsActive) return tb;
        }
        return null;
    }

    /// <summary>
    /// The given block and its eight neighbours of the same height, nearest to the point first (SL).
    /// </summary>
    public static List<TerrainBlock> GetNearestTerrainBlockToTerrainBlockInOrderSL(Vector3 point, TerrainBlock terrainBlock)
    {
        List<TerrainBlock> terrainBlocks = GetTerrainBlocksInYRadius(terrainBlock, 1);
        terrainBlocks.Sort((a, b) => Vector3.SqrMagnitude(GetTerrainBlockGlobalMiddlePosition(a) - point).CompareTo(Vector3.SqrMagnitude(GetTerrainBlockGlobalMiddlePosition(b) - point)));
        return terrainBlocks;
    }

    #endregion

    #region Nav searches

    public static bool IsTerrainBlockValidForMoveController(TerrainBlock terrainBlock)
    {
        return terrainBlock != null && terrainBlock.IsWalkable && terrainBlock.TerrainNavLevel != null;
    }

    public static bool NVValidFunctionNoTerrainBlocksOnFire(TerrainBlock terrainBlock)
    {
        return !FireManager.IsTerrainBlockOnFire(terrainBlock);
    }

    /// <summary>
    /// Breadth-first walk over nav blocks (the four sides, one step up or down) up to radius steps,
    /// nearest first. Blocks failing validFunction are neither returned nor walked through;
    /// isExcludeStart leaves the start block out of the result (SL).
    /// </summary>
    public static List<TerrainBlock> GetTerrainBlocksInNavSearch(TerrainBlock terrainBlockStart, int radius, Func<TerrainBlock, bool> validFunction, bool isExcludeStart)
    {
        terrainBlocksSL.Clear();
        if (terrainBlockStart == null) return terrainBlocksSL;

        WalkNav(terrainBlockStart, radius, validFunction, true);
        if (isExcludeStart) terrainBlocksSL.Remove(terrainBlockStart);
        return terrainBlocksSL;
    }

    /// <summary>
    /// Breadth-first walk over walkable blocks up to depth steps, nearest first (SL).
    /// </summary>
    public static List<TerrainBlock> GetTerrainBlocksInFirstBreathSeach(TerrainBlock terrainBlockStart, int depth)
    {
        terrainBlocksSL.Clear();
        if (terrainBlockStart == null) return terrainBlocksSL;

        WalkNav(terrainBlockStart, depth, null, false);
        return terrainBlocksSL;
    }

    private static void WalkNav(TerrainBlock terrainBlockStart, int maxDepth, Func<TerrainBlock, bool> validFunction, bool isNavOnly)
    {
        searchQueue.Clear();
        searchDepths.Clear();

        searchDepths.Add(terrainBlockStart, 0);
        searchQueue.Enqueue(terrainBlockStart);
        terrainBlocksSL.Add(terrainBlockStart);

        while (searchQueue.Count != 0)
        {
            TerrainBlock tb = searchQueue.Dequeue();
            int depth = searchDepths[tb];
            if (depth >= maxDepth) continue;

            for (int y = -1; y <= 1; y++)
            {
                TryWalkNav(Offset(tb, 1, y, 0), depth + 1, validFunction, isNavOnly);
                TryWalkNav(Offset(tb, -1, y, 0), depth + 1, validFunction, isNavOnly);
                TryWalkNav(Offset(tb, 0, y, 1), depth + 1, validFunction, isNavOnly);
                TryWalkNav(Offset(tb, 0, y, -1), depth + 1, validFunction, isNavOnly);
            }
        }

        searchQueue.Clear();
        searchDepths.Clear();
    }

    private static void TryWalkNav(TerrainBlock terrainBlock, int depth, Func<TerrainBlock, bool> validFunction, bool isNavOnly)
    {
        if (terrainBlock == null || searchDepths.ContainsKey(terrainBlock)) return;
        if (!terrainBlock.IsWalkable) return;
        if (isNavOnly && terrainBlock.TerrainNavLevel == null) return;
        if (validFunction != null && !validFunction(terrainBlock)) return;

        searchDepths.Add(terrainBlock, depth);
        searchQueue.Enqueue(terrainBlock);
        terrainBlocksSL.Add(terrainBlock);
    }

    /// <summary>
    /// Standing spots beside the target on the four sides at the given height offsets, each with
    /// the facing back toward the target.
    /// </summary>
    private static List<TerrainBlockMoveInfo> CollectMoveInfos(TerrainBlock terrainBlockTarget, int yMin, int yMax)
    {
        terrainBlockMoveInfosSL.Clear();
        if (terrainBlockTarget == null) return terrainBlockMoveInfosSL;

        for (int y = yMin; y <= yMax; y++)
        {
            AddMoveInfo(Offset(terrainBlockTarget, 1, y, 0), new Vector3(-1, 0, 0));
            AddMoveInfo(Offset(terrainBlockTarget, -1, y, 0), new Vector3(1, 0, 0));
            AddMoveInfo(Offset(terrainBlockTarget, 0, y, 1), new Vector3(0, 0, -1));
            AddMoveInfo(Offset(terrainBlockTarget, 0, y, -1), new Vector3(0, 0, 1));
        }
        return terrainBlockMoveInfosSL;
    }

    private static void AddMoveInfo(TerrainBlock terrainBlock, Vector3 endRotation)
    {
        if (!IsTerrainBlockValidForMoveController(terrainBlock)) return;
        terrainBlockMoveInfosSL.Add(new TerrainBlockMoveInfo() { TerrainBlock = terrainBlock, EndRotation = endRotation });
    }

    /// <summary>
    /// The spot nearest to the mover that its path can reach, or null.
    /// </summary>
    private static TerrainBlockMoveInfo GetNearestReachableMoveInfo(MoveController moveController, List<TerrainBlockMoveInfo> moveInfos)
    {
        TerrainBlock current = moveController.GetCurrentTerrainBlock();
        Vector3 from = current == null ? Vector3.zero : GetTerrainBlockGlobalPosition(current);
        moveInfos.Sort((a, b) => Vector3.SqrMagnitude(GetTerrainBlockGlobalPosition(a.TerrainBlock) - from).CompareTo(Vector3.SqrMagnitude(GetTerrainBlockGlobalPosition(b.TerrainBlock) - from)));

        foreach (TerrainBlockMoveInfo moveInfo in moveInfos)
        {
            if (TerrainPathManager.IsTerrainPathValidOnly(moveController, moveInfo.TerrainBlock))
            {
                return moveInfo;
            }
        }
        return null;
    }

    private static float ToEndRotationY(Vector3 endRotation)
    {
        // A zero vector means no facing; callers receive -1 for it.
        if (endRotation == Vector3.zero) return -1f;
        return Quaternion.LookRotation(endRotation, Vector3.up).eulerAngles.y;
    }

    /// <summary>
    /// A reachable standing spot beside the target (one height up or down as well when isCheckY),
    /// with the facing toward the target, or null.
    /// </summary>
    public static TerrainBlock SearchTerrainBlocksAroundTerrainBlockForMoveController(MoveController moveController, TerrainBlock terrainBlockTarget, ref Vector3 endRotation, bool isCheckY = true)
    {
        TerrainBlockMoveInfo moveInfo = GetNearestReachableMoveInfo(moveController, CollectMoveInfos(terrainBlockTarget, isCheckY ? -1 : 0, isCheckY ? 1 : 0));
        if (moveInfo == null) return null;

        endRotation = moveInfo.EndRotation;
        return moveInfo.TerrainBlock;
    }

    public static TerrainBlock SearchTerrainBlocksAroundTerrainBlockForMoveController(MoveController moveController, TerrainBlock terrainBlockTarget, ref float endRotationY, bool isCheckY)
    {
        Vector3 endRotation = Vector3.zero;
        TerrainBlock result = SearchTerrainBlocksAroundTerrainBlockForMoveController(moveController, terrainBlockTarget, ref endRotation, isCheckY);
        if (result == null) return null;

        endRotationY = ToEndRotationY(endRotation);
        return result;
    }

    /// <summary>
    /// Like the search above, restricted to blocks on a nav level; dir is set to the facing.
    /// </summary>
    public static TerrainBlock SearchTerrainBlocksAroundTerrainBlockForMoveControllerOnNav(TF_SEARCH_MODE searchMode, MoveController moveController, TerrainBlock terrainBlockTarget, ref Vector3 dir)
    {
        return SearchTerrainBlocksAroundTerrainBlockForMoveController(moveController, terrainBlockTarget, ref dir, true);
    }

    /// <summary>
    /// A block mined into a wall is reached from the floor beside it: the standing spot lies one
    /// or two heights below the mined block.
    /// </summary>
    public static TerrainBlock SearchTerrainBlocksAroundTerrainBlockForCave(MoveController moveController, TerrainBlock terrainBlockTarget, ref float endRotationY)
    {
        TerrainBlockMoveInfo moveInfo = GetNearestReachableMoveInfo(moveController, CollectMoveInfos(terrainBlockTarget, -2, -1));
        if (moveInfo == null) return null;

        endRotationY = ToEndRotationY(moveInfo.EndRotation);
        return moveInfo.TerrainBlock;
    }

    /// <summary>
    /// A rock stands on its block; it is mined from beside that block, one height up or down.
    /// </summary>
    public static TerrainBlock SearchTerrainBlocksAroundTerrainRock(MoveController moveController, TerrainBlock terrainBlockRock, ref float endRotationY)
    {
        return SearchTerrainBlocksAroundTerrainBlockForMoveController(moveController, terrainBlockRock, ref endRotationY, true);
    }

    /// <summary>
    /// A random nav block beside a tree where an animal can stand guard, or null.
    /// </summary>
    public static TerrainBlock GetRandomValidTerrainBlockTreeAnimalDefend(TerrainBlock terrainBlockTree)
    {
        List<TerrainBlockMoveInfo> moveInfos = CollectMoveInfos(terrainBlockTree, -1, 1);
        if (moveInfos.Count == 0) return null;
        return TRandom.GetRandomValueOfList(moveInfos).TerrainBlock;
    }

    public static bool IsAnyValidTerrainBlockTreeAnimalDefend(TerrainBlock terrainBlockTree)
    {
        return CollectMoveInfos(terrainBlockTree, -1, 1).Count != 0;
    }

    /// <summary>
    /// A block holding the top part of a stair is replaced by the stair's own block, where a
    /// worker stands.
    /// </summary>
    public static TerrainBlock GetTerrainBlockIfStairTop(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null) return null;
        if (MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(terrainBlock) != BuildComponentBase.CONNECTOR_TYPE.STAIR_TOP) return terrainBlock;

        BuildComponentBase stair = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlock);
        return stair == null ? terrainBlock : stair.TerrainBlock;
    }

    #endregion

    #region Block state

    public static void SetTerrainBlockBlockedByItem(TerrainBlock terrainBlock, bool isBlocked)
    {
        if (terrainBlock == null) return;
        terrainBlock.IsBlockedByItem = isBlocked;
    }

    /// <summary>
    /// Clears the block; with isRecalculate its own and its neighbours' visibility and
    /// walkability are recalculated.
    /// </summary>
    public static void DestroyTerrainBlock(TerrainBlock terrainBlock, bool isRecalculate)
    {
        if (terrainBlock == null) return;

        terrainBlock.IsActive = false;

        if (!isRecalculate) return;

        RecalculateTerrainBlockProperties(terrainBlock);
        foreach (Vector3Int index in new List<Vector3Int>(GetTerrainBlockIndicesInCubicRadiusBorder(terrainBlock.TerrainBlockIndex, 1)))
        {
            RecalculateTerrainBlockProperties(GetTerrainBlockAtIndex(index));
        }
        for (int h = 2; h <= Settings.HUMANWALKHEIGHT; h++)
        {
            RecalculateTerrainBlockProperties(Offset(terrainBlock, 0, -h, 0));
        }
    }

    /// <summary>
    /// Visibility, then walkability: a block is walkable when it is ground (active, or made
    /// walkable by a build component) and the HUMANWALKHEIGHT blocks above it are free (inactive
    /// and not blocked by a build component).
    /// </summary>
    public static void RecalculateTerrainBlockProperties(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null) return;

        RecaluclateTerrainBlockVisibility(terrainBlock);

        bool isWalkable = terrainBlock.IsActive || terrainBlock.IsWalkableByComponent;
        for (int h = 1; h <= Settings.HUMANWALKHEIGHT && isWalkable; h++)
        {
            TerrainBlock above = Offset(terrainBlock, 0, h, 0);
            if (above == null || above.IsActive || MainManager.TerrainBlockInfoDataBase.IsBlockedByTerrainBlock(above))
            {
                isWalkable = false;
            }
        }
        terrainBlock.IsWalkable = isWalkable;
    }

    /// <summary>
    /// A face of an active block is visible when no active block lies on that side. The top of a
    /// block on the top height of a chunk layer that is covered gets the cave plane (shown when
    /// the layers above are cut away). An active block with no visible face is unknown.
    /// </summary>
    public static void RecaluclateTerrainBlockVisibility(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null) return;

        if (!terrainBlock.IsActive)
        {
            terrainBlock.SetVisibleFalse();
            return;
        }

        terrainBlock.VisibleTop = IsFaceOpen(TerrainBlockTopBlock(terrainBlock));
        terrainBlock.VisibleBottom = IsFaceOpen(TerrainBlockBottomBlock(terrainBlock));
        // The face flags are named from the opposite side to the neighbour lookups (as in
        // TerrainMineManager.RecalculateVisibility): the front face looks at the back block.
        terrainBlock.VisibleRight = IsFaceOpen(TerrainBlockLeftBlock(terrainBlock));
        terrainBlock.VisibleLeft = IsFaceOpen(TerrainBlockRightBlock(terrainBlock));
        terrainBlock.VisibleFront = IsFaceOpen(TerrainBlockBackBlock(terrainBlock));
        terrainBlock.VisibleBack = IsFaceOpen(TerrainBlockFrontBlock(terrainBlock));

        terrainBlock.VisibleTopCavePlane = !terrainBlock.VisibleTop && terrainBlock.TerrainBlockIndex.y % TerrainManager.CHUNK_SIZE3Y == TerrainManager.CHUNK_SIZE3Y - 1;

        terrainBlock.IsUnknown = !(terrainBlock.VisibleTop || terrainBlock.VisibleBottom || terrainBlock.VisibleRight || terrainBlock.VisibleLeft || terrainBlock.VisibleFront || terrainBlock.VisibleBack);
    }

    private static bool IsFaceOpen(TerrainBlock neighbour)
    {
        return neighbour == null || !neighbour.IsActive;
    }

    /// <summary>
    /// A cave can be mined into an active block inside the border that has an active block above.
    /// Returns that block when valid, else null.
    /// </summary>
    public static TerrainBlock IsTerrainBlockValidMineCave(TerrainBlock terrainBlock, ref bool isValid)
    {
        isValid = IsMineCaveBlock(terrainBlock) && TerrainBlockTopBlock(terrainBlock) != null && TerrainBlockTopBlock(terrainBlock).IsActive;
        return isValid ? terrainBlock : null;
    }

    /// <summary>
    /// The blocks a cave opening takes out: the start block and the HUMANWALKHEIGHT - 1 active
    /// blocks above it, so a worker fits through (SL).
    /// </summary>
    public static List<TerrainBlock> CreateTerrainBlocksMineCave(TerrainBlock terrainBlockStart)
    {
        terrainBlocksSL.Clear();
        if (!IsMineCaveBlock(terrainBlockStart)) return terrainBlocksSL;

        terrainBlocksSL.Add(terrainBlockStart);
        for (int h = 1; h < Settings.HUMANWALKHEIGHT; h++)
        {
            TerrainBlock above = Offset(terrainBlockStart, 0, h, 0);
            if (!IsMineCaveBlock(above)) break;
            terrainBlocksSL.Add(above);
        }
        return terrainBlocksSL;
    }

    private static bool IsMineCaveBlock(TerrainBlock terrainBlock)
    {
        return terrainBlock != null && terrainBlock.IsActive && terrainBlock.TerrainBlockIndex.y > 0 && !IsOutSideBorder(terrainBlock.TerrainBlockIndex);
    }

    #endregion

    #region Drag areas

    /// <summary>
    /// Signed count from start to end along one axis, its size limited to max (0 = no limit).
    /// </summary>
    private static int GetSignedCount(int start, int end, int max)
    {
        int count = Mathf.Abs(end - start) + 1;
        if (max > 0) count = Mathf.Min(count, max);
        return end < start ? -count : count;
    }

    public static void RecalculateTerrainBlocksZoneSingle(List<TerrainBlock> terrainBlockArea, TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        terrainBlockArea.Clear();
        if (terrainBlockStart == null) return;
        terrainBlockArea.Add(terrainBlockStart);
    }

    public static Vector3Int RecalculateTerrainBlocksZoneArea(List<TerrainBlock> terrainBlockArea, TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        return RecalculateTerrainBlocksZoneArea(terrainBlockArea, terrainBlockStart, terrainBlockEnd, 0, 0, null);
    }

    /// <summary>
    /// Fills the list with the rectangle on the start block's height from start toward end, at
    /// most maxX by maxZ blocks (0 = no limit), keeping only blocks validFunction accepts when
    /// given. Returns the signed area (x, 0, z).
    /// </summary>
    public static Vector3Int RecalculateTerrainBlocksZoneArea(List<TerrainBlock> terrainBlockArea, TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd, int maxX, int maxZ, Func<TerrainBlock, bool> validFunction)
    {
        terrainBlockArea.Clear();
        if (terrainBlockStart == null) return new Vector3Int(1, 0, 1);
        if (terrainBlockEnd == null) terrainBlockEnd = terrainBlockStart;

        Vector3Int s = terrainBlockStart.TerrainBlockIndex;
        Vector3Int e = terrainBlockEnd.TerrainBlockIndex;
        Vector3Int area = new Vector3Int(GetSignedCount(s.x, e.x, maxX), 0, GetSignedCount(s.z, e.z, maxZ));

        int stepX = area.x < 0 ? -1 : 1;
        int stepZ = area.z < 0 ? -1 : 1;
        for (int i = 0; i < Mathf.Abs(area.x); i++)
        {
            for (int j = 0; j < Mathf.Abs(area.z); j++)
            {
                TerrainBlock tb = GetTerrainBlockAtIndex(s + new Vector3Int(i * stepX, 0, j * stepZ));
                if (tb == null) continue;
                if (validFunction != null && !validFunction(tb)) continue;
                terrainBlockArea.Add(tb);
            }
        }
        return area;
    }

    /// <summary>
    /// Roof and floor tool: fills the area grid (SizeX by SizeZ cells, at most maxX by maxZ) from
    /// the start block toward the end block; isSquare makes both sides the smaller one.
    /// </summary>
    public static Vector3Int RecalculateTerrainBlocksZoneArea(int maxX, int maxZ, ref BuildRoofManager.RoofModeAreaInfo roofModeAreaInfo, bool isSquare)
    {
        TerrainBlock start = roofModeAreaInfo.TerrainBlockStart;
        TerrainBlock end = roofModeAreaInfo.TerrainBlockEnd == null ? start : roofModeAreaInfo.TerrainBlockEnd;

        Vector3Int s = start.TerrainBlockIndex;
        Vector3Int e = end.TerrainBlockIndex;
        int countX = GetSignedCount(s.x, e.x, Mathf.Min(maxX, roofModeAreaInfo.ROOFMODESTRUCT.GetLength(0)));
        int countZ = GetSignedCount(s.z, e.z, Mathf.Min(maxZ, roofModeAreaInfo.ROOFMODESTRUCT.GetLength(1)));
        if (isSquare)
        {
            int size = Mathf.Min(Mathf.Abs(countX), Mathf.Abs(countZ));
            countX = countX < 0 ? -size : size;
            countZ = countZ < 0 ? -size : size;
        }

        FillRoofModeAreaInfo(ref roofModeAreaInfo, s, countX, countZ);
        return new Vector3Int(countX, 0, countZ);
    }

    /// <summary>
    /// Roof tool line: the grid gets one row along the axis the drag moved most on.
    /// </summary>
    public static Vector3Int RecalculateTerrainBlocksZoneLine(int maxX, int maxZ, ref BuildRoofManager.RoofModeAreaInfo roofModeAreaInfo)
    {
        TerrainBlock start = roofModeAreaInfo.TerrainBlockStart;
        TerrainBlock end = roofModeAreaInfo.TerrainBlockEnd == null ? start : roofModeAreaInfo.TerrainBlockEnd;

        Vector3Int s = start.TerrainBlockIndex;
        Vector3Int e = end.TerrainBlockIndex;
        int countX = 1;
        int countZ = 1;
        if (Mathf.Abs(e.x - s.x) >= Mathf.Abs(e.z - s.z))
            countX = GetSignedCount(s.x, e.x, Mathf.Min(maxX, roofModeAreaInfo.ROOFMODESTRUCT.GetLength(0)));
        else
            countZ = GetSignedCount(s.z, e.z, Mathf.Min(maxZ, roofModeAreaInfo.ROOFMODESTRUCT.GetLength(1)));

        FillRoofModeAreaInfo(ref roofModeAreaInfo, s, countX, countZ);
        return new Vector3Int(countX, 0, countZ);
    }

    private static void FillRoofModeAreaInfo(ref BuildRoofManager.RoofModeAreaInfo roofModeAreaInfo, Vector3Int start, int countX, int countZ)
    {
        roofModeAreaInfo.SizeX = Mathf.Abs(countX);
        roofModeAreaInfo.SizeZ = Mathf.Abs(countZ);
        int stepX = countX < 0 ? -1 : 1;
        int stepZ = countZ < 0 ? -1 : 1;
        for (int i = 0; i < roofModeAreaInfo.SizeX; i++)
        {
            for (int j = 0; j < roofModeAreaInfo.SizeZ; j++)
            {
                roofModeAreaInfo.ROOFMODESTRUCT[i, j].TerrainBlock = GetTerrainBlockAtIndex(start + new Vector3Int(i * stepX, 0, j * stepZ));
            }
        }
    }

    /// <summary>
    /// Fills the list with a straight line from start toward end on the plane of the direction
    /// (TOP/BOTTOM: x or z; RIGHT/LEFT: z or y; FRONT/BACK: x or y), along the axis the drag moved
    /// most on, at most max blocks. Returns the signed area; the other plane axis counts 1.
    /// </summary>
    public static Vector3Int RecalculateTerrainBlocksZoneLine(List<TerrainBlock> terrainBlockArea, TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd, int maxFirst, int maxSecond, BuildingManager.DIRECTION_TYPE directionType)
    {
        terrainBlockArea.Clear();
        if (terrainBlockStart == null) return new Vector3Int(1, 0, 1);
        if (terrainBlockEnd == null) terrainBlockEnd = terrainBlockStart;

        Vector3Int s = terrainBlockStart.TerrainBlockIndex;
        Vector3Int d = terrainBlockEnd.TerrainBlockIndex - s;

        Vector3Int axis0;
        Vector3Int axis1;
        switch (directionType)
        {
            case BuildingManager.DIRECTION_TYPE.RIGHT:
            case BuildingManager.DIRECTION_TYPE.LEFT:
                axis0 = new Vector3Int(0, 0, 1);
                axis1 = new Vector3Int(0, 1, 0);
                break;
            case BuildingManager.DIRECTION_TYPE.FRONT:
            case BuildingManager.DIRECTION_TYPE.BACK:
                axis0 = new Vector3Int(1, 0, 0);
                axis1 = new Vector3Int(0, 1, 0);
                break;
            default:
                axis0 = new Vector3Int(1, 0, 0);
                axis1 = new Vector3Int(0, 0, 1);
                break;
        }

        int d0 = d.x * axis0.x + d.y * axis0.y + d.z * axis0.z;
        int d1 = d.x * axis1.x + d.y * axis1.y + d.z * axis1.z;
        Vector3Int lineAxis = Mathf.Abs(d0) >= Mathf.Abs(d1) ? axis0 : axis1;
        Vector3Int otherAxis = lineAxis == axis0 ? axis1 : axis0;
        int count = GetSignedCount(0, lineAxis == axis0 ? d0 : d1, lineAxis == axis0 ? maxFirst : maxSecond);
        int step = count < 0 ? -1 : 1;

        for (int i = 0; i < Mathf.Abs(count); i++)
        {
            TerrainBlock tb = GetTerrainBlockAtIndex(s + lineAxis * (i * step));
            if (tb != null) terrainBlockArea.Add(tb);
        }

        return lineAxis * count + otherAxis;
    }

    #endregion
}
