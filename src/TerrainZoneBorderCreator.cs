/*
 * Builds a terrain zone's border and selected-border meshes from the set of blocks that belong to
 * the zone. Each block's eight neighbours are tested for membership, which produces outer and
 * inner corner records at grid points in a static scratch list. Corners are then chained into
 * closed loops: starting from each unvisited corner, the walk moves along one axis to the nearest
 * matching corner, and each step appends a position and inward normal to a second static list.
 * Each finished loop is handed to TerrainMeshCreator and that list is then emptied, so calls must
 * not overlap.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class TerrainZoneBorderCreator
{
    /// <summary>
    /// Each corner kind is tied by the scan code to two orthogonal neighbour checks: RF to right
    /// and front, RB to right and back, LF to left and front, LB to left and back. OUT means both
    /// of those neighbours lie outside the zone; IN means both are inside but the diagonal between
    /// them is outside.
    /// </summary>
    public enum CORNERTYPE
    {
        RF_OUT = 0,
        RB_OUT = 1,
        LF_OUT = 2,
        LB_OUT = 3,
        RF_IN = 4,
        RB_IN = 5,
        LF_IN = 6,
        LB_IN = 7,
    }

    /// <summary>
    /// Scratch record of one corner found during the neighbour scan; being a struct, it is copied
    /// out of the list and must be written back after any change.
    /// </summary>
    struct TerrainZoneBorderCornerInfo
    {
        public CORNERTYPE CornerType;
        public Vector3Int Index;
        /// <summary>
        /// Set once the loop walk has visited this corner, so the outer loop never starts another
        /// loop from it.
        /// </summary>
        public bool IsMarkedFounded;
    }

    /// <summary>
    /// One corner of a border loop as handed to the mesh creator: grid point and the inward normal.
    /// </summary>
    public class TerrainZoneBorderCorner
    {
        public Vector3Int PositionIndex;
        /// <summary>
        /// Not normalised: each component is plus or minus one, giving length √2, pointing away
        /// from the two sides named by the corner kind.
        /// </summary>
        public Vector3 Normal;
    }

    /// <summary>
    /// Static scratch lists shared by every call, so rebuilding is not reentrant and both lists
    /// are emptied on entry.
    /// </summary>
    static List<TerrainZoneBorderCornerInfo> TerrainZoneBorderCornerInfos = new List<TerrainZoneBorderCornerInfo>(256);
    static List<TerrainZoneBorderCorner> TerrainZoneBorderCorners = new List<TerrainZoneBorderCorner>(256);

    /// <summary>
    /// Rebuilds both border meshes of the zone from its block set; the three float parameters are
    /// only forwarded to TerrainMeshCreator. Nothing happens when MeshFilterBorder is unset.
    /// </summary>
    public static void RecalculateTerrainZoneBorders(TerrainZone terrainZone, float borderWidth, float borderSelectedHeight, float borderSelectedNormalInDist)
    {
        if (terrainZone.TerrainZoneMeshInfo.MeshFilterBorder == null) return;

        TerrainZoneBorderCornerInfos.Clear();
        TerrainZoneBorderCorners.Clear();

        // A missing neighbour counts as outside. A lone block at (2,0,3) has all four sides
        // outside and yields RF_OUT (3,0,4), RB_OUT (3,0,3), LF_OUT (2,0,4) and LB_OUT (2,0,3).
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> kvp in terrainZone.TerrainBlockZoneAreaDict)
        {
            bool isBlockRight = IsTerrainBorderBlock(TF.TerrainBlockRightBlock(kvp.Key), terrainZone);
            bool isBlockLeft = IsTerrainBorderBlock(TF.TerrainBlockLeftBlock(kvp.Key), terrainZone);
            bool isBlockFront = IsTerrainBorderBlock(TF.TerrainBlockFrontBlock(kvp.Key), terrainZone);
            bool isBlockBack = IsTerrainBorderBlock(TF.TerrainBlockBackBlock(kvp.Key), terrainZone);
            bool isBlockRightFront = IsTerrainBorderBlock(TF.TerrainBlockRightFrontBlock(kvp.Key), terrainZone);
            bool isBlockRightBack = IsTerrainBorderBlock(TF.TerrainBlockRightBackBlock(kvp.Key), terrainZone);
            bool isBlockLeftFront = IsTerrainBorderBlock(TF.TerrainBlockLeftFrontBlock(kvp.Key), terrainZone);
            bool isBlockLeftBack = IsTerrainBorderBlock(TF.TerrainBlockLeftBackBlock(kvp.Key), terrainZone);

            // Corner points sit on the block's cell corners: the right side adds 1 to x and the
            // front side adds 1 to z.
            if (isBlockRight && isBlockFront) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.RF_OUT, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(1, 0, 1), IsMarkedFounded = false });
            if (isBlockRight && isBlockBack) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.RB_OUT, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(1, 0, 0), IsMarkedFounded = false });
            if (isBlockLeft && isBlockFront) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.LF_OUT, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(0, 0, 1), IsMarkedFounded = false });
            if (isBlockLeft && isBlockBack) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.LB_OUT, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(0, 0, 0), IsMarkedFounded = false });

            // Inner corners are where both sides are inside but the diagonal is outside, so the
            // zone boundary turns back around that point; they use the same offsets as the outer
            // corners.
            if (!isBlockRight && !isBlockFront && isBlockRightFront) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.RF_IN, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(1, 0, 1), IsMarkedFounded = false });
            if (!isBlockRight && !isBlockBack && isBlockRightBack) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.RB_IN, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(1, 0, 0), IsMarkedFounded = false });
            if (!isBlockLeft && !isBlockFront && isBlockLeftFront) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.LF_IN, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(0, 0, 1), IsMarkedFounded = false });
            if (!isBlockLeft && !isBlockBack && isBlockLeftBack) TerrainZoneBorderCornerInfos.Add(new TerrainZoneBorderCornerInfo() { CornerType = CORNERTYPE.LB_IN, Index = kvp.Key.TerrainBlockIndex + new Vector3Int(0, 0, 0), IsMarkedFounded = false });
        }

        Mesh borderMesh = terrainZone.TerrainZoneMeshInfo.MeshFilterBorder.sharedMesh;
        Mesh borderSelectedMesh = terrainZone.TerrainZoneMeshInfo.MeshFilterBorderSelected.sharedMesh;

        // Cleared once here, not per loop; each loop below is passed to the creator with these
        // same two mesh objects.
        borderMesh.Clear();
        borderSelectedMesh.Clear();
        for (int kvpi = 0; kvpi < TerrainZoneBorderCornerInfos.Count; kvpi++)
        {
            if (TerrainZoneBorderCornerInfos[kvpi].IsMarkedFounded)
            {
                continue;
            }

            // The walk stops on arriving back at this start index; the start corner is appended by
            // the final search, so it ends the corner list instead of opening it.
            int iterationHolder = kvpi;
            int currentIndex = kvpi;

            int iterations = 0;
            while (true)
            {
                // Copy, flag and store back: the list indexer returns a copy of the struct, so
                // setting the flag on currentInfo alone would not reach the list.
                TerrainZoneBorderCornerInfo currentInfo = TerrainZoneBorderCornerInfos[currentIndex];

                currentInfo.IsMarkedFounded = true;
                TerrainZoneBorderCornerInfos[currentIndex] = currentInfo;

                // currentInfo is not reassigned, so exactly one of these four branches runs per
                // step. Continuing the lone block: RF_OUT (3,0,4) goes along -z to RB_OUT (3,0,3),
                // then -x to LB_OUT (2,0,3), +z to LF_OUT (2,0,4), and +x back to RF_OUT, closing
                // the loop.
                if (currentInfo.CornerType == CORNERTYPE.RF_OUT || currentInfo.CornerType == CORNERTYPE.RB_IN)
                {
                    currentIndex = GetNextNearestTerrainBlockCornerInfoIndex(currentInfo.Index, 0, -1, CORNERTYPE.RF_IN, CORNERTYPE.RB_OUT);
                }

                if (currentInfo.CornerType == CORNERTYPE.RB_OUT || currentInfo.CornerType == CORNERTYPE.LB_IN)
                {
                    currentIndex = GetNextNearestTerrainBlockCornerInfoIndex(currentInfo.Index, -1, 0, CORNERTYPE.RB_IN, CORNERTYPE.LB_OUT);
                }

                if (currentInfo.CornerType == CORNERTYPE.LB_OUT || currentInfo.CornerType == CORNERTYPE.LF_IN)
                {
                    currentIndex = GetNextNearestTerrainBlockCornerInfoIndex(currentInfo.Index, 0, 1, CORNERTYPE.LB_IN, CORNERTYPE.LF_OUT);
                }

                if (currentInfo.CornerType == CORNERTYPE.LF_OUT || currentInfo.CornerType == CORNERTYPE.RF_IN)
                {
                    currentIndex = GetNextNearestTerrainBlockCornerInfoIndex(currentInfo.Index, 1, 0, CORNERTYPE.LF_IN, CORNERTYPE.RF_OUT);
                }

                if (currentIndex == iterationHolder)
                {
                    break;
                }

                iterations += 1;
                // Guards against a walk that never closes; a loop needing more than 1201 steps
                // throws as well, after earlier loops were already passed to the creator.
                if (iterations > 1200) throw new System.Exception("TerrainZoneBorderCreator max iter reached...");
            }

            // Called once per closed loop, with that loop's corners in walk order.
            TerrainMeshCreator.CreateTerrainZoneBorder(TerrainZoneBorderCorners, ref borderMesh, borderWidth);
            TerrainMeshCreator.CreateTerrainZoneBorderSelected(TerrainZoneBorderCorners, ref borderSelectedMesh, borderSelectedHeight, borderSelectedNormalInDist);

            // Emptied so the next loop's corners start from an empty list.
            TerrainZoneBorderCorners.Clear();
        }

        terrainZone.TerrainZoneMeshInfo.MeshFilterBorder.sharedMesh = borderMesh;
        terrainZone.TerrainZoneMeshInfo.MeshFilterBorderSelected.sharedMesh = borderSelectedMesh;

        // Emptied so the static list holds no stale corners between calls.
        TerrainZoneBorderCornerInfos.Clear();
    }

    /// <summary>
    /// Finds the nearest corner of either given kind on the same grid line as currentIndex, in the
    /// direction set by dx or dz, and appends it with its normal to the loop list. Returns its list
    /// index, or -1 when nothing qualifies.
    /// </summary>
    static int GetNextNearestTerrainBlockCornerInfoIndex(Vector3Int currentIndex, int dx, int dz, CORNERTYPE searchCornerType0, CORNERTYPE searchCornerType1)
    {
        int iTerrainBlockCornerInfo = -1;
        int totalDistance = int.MaxValue;

        for (int kvpi = 0; kvpi < TerrainZoneBorderCornerInfos.Count; kvpi++)
        {
            TerrainZoneBorderCornerInfo kvpTerrainBlockCornerInfo = TerrainZoneBorderCornerInfos[kvpi];

            if (kvpTerrainBlockCornerInfo.CornerType != searchCornerType0 && kvpTerrainBlockCornerInfo.CornerType != searchCornerType1) continue;

            // A move along x requires the same z, and a move along z requires the same x.
            if (dx != 0 && currentIndex.z != kvpTerrainBlockCornerInfo.Index.z) continue;
            if (dz != 0 && currentIndex.x != kvpTerrainBlockCornerInfo.Index.x) continue;

            // Candidates behind the direction are dropped; equal coordinates are kept, so a corner
            // at distance 0 can be chosen.
            if (dx == -1 && kvpTerrainBlockCornerInfo.Index.x > currentIndex.x) continue;
            if (dx == 1 && kvpTerrainBlockCornerInfo.Index.x < currentIndex.x) continue;

            if (dz == -1 && kvpTerrainBlockCornerInfo.Index.z > currentIndex.z) continue;
            if (dz == 1 && kvpTerrainBlockCornerInfo.Index.z < currentIndex.z) continue;

            int distance = dx != 0 ? Mathf.Abs(currentIndex.x - kvpTerrainBlockCornerInfo.Index.x) : Mathf.Abs(currentIndex.z - kvpTerrainBlockCornerInfo.Index.z);
            // The strict comparison keeps the earliest list entry among equally distant
            // candidates.
            if (totalDistance > distance)
            {
                totalDistance = distance;
                iTerrainBlockCornerInfo = kvpi;
            }
        }

        if (iTerrainBlockCornerInfo != -1) TerrainZoneBorderCorners.Add(new TerrainZoneBorderCorner() { PositionIndex = TerrainZoneBorderCornerInfos[iTerrainBlockCornerInfo].Index, Normal = GetNormalInFromCornerType(TerrainZoneBorderCornerInfos[iTerrainBlockCornerInfo].CornerType) });

        return iTerrainBlockCornerInfo;
    }

    /// <summary>
    /// Maps a corner kind to a diagonal pointing away from its named sides; for example, RF gives
    /// (-1,0,-1). Returns zero for a value outside the eight named ones.
    /// </summary>
    static Vector3 GetNormalInFromCornerType(CORNERTYPE cornerType)
    {
        if (cornerType == CORNERTYPE.RF_OUT || cornerType == CORNERTYPE.RF_IN) return new Vector3(-1, 0, -1);
        if (cornerType == CORNERTYPE.RB_OUT || cornerType == CORNERTYPE.RB_IN) return new Vector3(-1, 0, 1);
        if (cornerType == CORNERTYPE.LB_OUT || cornerType == CORNERTYPE.LB_IN) return new Vector3(1, 0, 1);
        if (cornerType == CORNERTYPE.LF_OUT || cornerType == CORNERTYPE.LF_IN) return new Vector3(1, 0, -1);
        return Vector3.zero;
    }

    /// <summary>
    /// True when the neighbour is absent or is not a key of this zone's block dictionary, meaning
    /// that side is outside the zone.
    /// </summary>
    static bool IsTerrainBorderBlock(TerrainBlock terrainBlock, TerrainZone terrainZone)
    {
        if (terrainBlock == null || !terrainZone.TerrainBlockZoneAreaDict.ContainsKey(terrainBlock)) return true;
        return false;
    }
}
