/*
 * Follows a precomputed path of terrain blocks and turns a travelled distance into a position, a
 * heading and the previous, current and next blocks. The path is built by appending segments with
 * ReInitPathSegment, which marks each segment's last block as a target. FinishReInit then stores
 * each point's distance to the next point and the final yaw. ReInitStartDist adds a leading leg
 * from a free start position, and RecaluclateValues walks the running distances from there.
 * CreateNTS, Save and Load convert the state to block ids and back, and Clear resets it for pool
 * reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class TerrainPathNavigator : TPoolMember
{
    /// <summary>
    /// Sentinel for "no rotation". The constructor and Clear set EndRotationY to it, and the float
    /// SetEndRotation ignores it.
    /// </summary>
    public const float NO_ROTATION = -1f;

    public enum PROGRESSSTATE
    {
        SEARCH,
        VALID,
        INVALID
    }

    public PROGRESSSTATE ProgressState;
    public Vector3 EndRotation;
    public float EndRotationY;
    public Vector3 StartPositionServer;
    public Vector3 VisPosition;
    public List<TerrainPathPoint> TerrainPathPoints;
    public List<TerrainBlock> TerrainBlocksTarget;
    public float StartDistServer;
    public int CurrentPathIndex;
    public int VisIndex;
    /// <summary>
    /// Targets passed as of the last RecaluclateValues call, counted from
    /// TargetPointsReachedBeforeUpdate.
    /// </summary>
    public int TargetPointsReached;
    public int TargetPointsReachedBeforeUpdate;
    public TerrainBlock LastTerrainBlockTargetAIPath;

    public TerrainPathNavigator()
    {
        EndRotation = Vector3.zero;
        EndRotationY = -1;
        TerrainPathPoints = new List<TerrainPathPoint>();
        TerrainBlocksTarget = new List<TerrainBlock>();
        StartPositionServer = Vector3.zero;
    }

    public static float TryCreateCurrentRotation(TerrainBlock t0, MoveController mController)
    {
        return TryCreateCurrentRotation(t0, mController.GetCurrentTerrainBlock(), mController.GetCurrentRoatationY());
    }

    /// <summary>
    /// Passes the given rotation through only when both blocks are the same; otherwise returns
    /// NO_ROTATION.
    /// </summary>
    public static float TryCreateCurrentRotation(TerrainBlock t0, TerrainBlock t1, float rotation)
    {
        //same TB no rotation
        if (t0 == t1)
        {
            return rotation;
        }
        //else no updated rotation
        return NO_ROTATION;
    }

    public void ReInitStartDist(Vector3 startPositionServer)
    {
        StartPositionServer = startPositionServer;
        // Needs at least one path point. StartDistServer is the length of the leading leg, which
        // RecaluclateValues covers before the first block.
        StartDistServer = Vector3.Distance(StartPositionServer, TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainPathPoints[0].TerrainBlock));
        SetVis(StartPositionServer, 0);
    }

    public void ReInitPathSegment(TerrainPath terrainPath, bool isFirst)
    {
        if (!isFirst)
        {
            // Drops the segment's first node, which equals the previous segment's target. This
            // edits the passed TerrainPath itself.
            terrainPath.TerrainNavLevelsPath.RemoveAt(0);
        }
        terrainPath.ConvertToTerrainPathPoints(TerrainPathPoints);
        TerrainPathPoint last = TerrainPathPoints[TerrainPathPoints.Count - 1];
        // TerrainPathPoint is a struct, so the count is raised on a copy and written back below;
        // without that write the increment is lost. Example: segments A-B-C and C-D-E give the
        // points A B C D E, with C and E at count 1 and targets [C, E].
        last.TerrainPathTargetsCount++;
        TerrainBlocksTarget.Add(last.TerrainBlock);
        TerrainPathPoints[TerrainPathPoints.Count - 1] = last;
    }

    public void FinishReInit()
    {
        RecaluclateAllTerrainPathPoints();
        RecalcualteEndRotation();
    }

    public TerrainBlock GetLastTerrainBlockTarget()
    {
        if (TerrainBlocksTarget.Count == 0)
        {
            return null;
        }
        return TerrainBlocksTarget[TerrainBlocksTarget.Count - 1];
    }

    private void RecaluclateAllTerrainPathPoints()
    {
        // With zero or one point there is no pair to measure.
        if (TerrainPathPoints.Count <= 1)
        {
            return;
        }
        for (int i = 0; i < TerrainPathPoints.Count - 1; i++)
        {
            TerrainPathPoint t0 = TerrainPathPoints[i];
            TerrainPathPoint t1 = TerrainPathPoints[i + 1];
            float dist = TF.GetTerrainBlockPathDist(t0.TerrainBlock, t1.TerrainBlock);
            // Each point stores the distance to the next point. The last point's Distance is left
            // as it was.
            TerrainPathPoints[i] = new TerrainPathPoint()
            {
                TerrainBlock = t0.TerrainBlock,
                Distance = dist,
                TerrainPathTargetsCount = TerrainPathPoints[i].TerrainPathTargetsCount,
            };
        }
    }

    private void RecalcualteEndRotation()
    {
        if (TerrainPathPoints.Count == 0)
        {
            return;
        }
        if (TerrainPathPoints.Count == 1)
        {
            EndRotation = Vector3.zero;
            return;
        }

        // The yaw faces from the second-to-last block toward the last one; for example, a step of
        // (1,0,0) in TerrainBlockIndex gives y = 90. Pitch and roll are then zeroed, so only yaw
        // remains.
        EndRotation = Quaternion.LookRotation(TerrainPathPoints[TerrainPathPoints.Count - 1].TerrainBlock.TerrainBlockIndex - TerrainPathPoints[TerrainPathPoints.Count - 2].TerrainBlock.TerrainBlockIndex, Vector3.up).eulerAngles;
        EndRotation.x = 0;
        EndRotation.z = 0;
        EndRotationY = EndRotation.y;
    }

    /// <summary>
    /// Rebuilds the end yaw from network data. With one end block it faces from the start to that
    /// block; with more, it faces along the last two end blocks. An empty end list or a null lookup
    /// gives NO_ROTATION.
    /// </summary>
    public static float CreateEndRotationFromNTS(NTS_PathNavigatorInit nts)
    {
        if (nts.TerrainBlocksEnd.Length == 0)
        {
            return NO_ROTATION;
        }
        if (nts.TerrainBlocksEnd.Length == 1)
        {
            TerrainBlock t0 = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
            TerrainBlock t1 = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[nts.TerrainBlocksEnd.Length - 1]);
            if (t0 == null || t1 == null)
            {
                return NO_ROTATION;
            }
            return Quaternion.LookRotation(t1.TerrainBlockIndex - t0.TerrainBlockIndex, Vector3.up).eulerAngles.y;
        }
        TerrainBlock tBegin = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[nts.TerrainBlocksEnd.Length - 2]);
        TerrainBlock tEnd = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[nts.TerrainBlocksEnd.Length - 1]);
        if (tBegin == null || tEnd == null)
        {
            return NO_ROTATION;
        }
        return Quaternion.LookRotation(tEnd.TerrainBlockIndex - tBegin.TerrainBlockIndex, Vector3.up).eulerAngles.y;
    }

    /// <summary>
    /// factor is the distance travelled from StartPositionServer. The running total d starts at
    /// StartDistServer and grows by each point's Distance until factor falls inside a leg; the
    /// position is then lerped along that leg. Example with StartDistServer 2 and Distances 3 and 4
    /// over P0 P1 P2: factor 1 gives halfway to P0. Factor 4 gives 2/3 of the way from P0 to P1, at
    /// index 1. Factor 10 passes d = 9 and reaches P2.
    /// </summary>
    public void RecaluclateValues(float factor, ref TerrainBlock terrainBlockCurrent, ref Vector3 position, ref Vector3 rotation, ref bool lastReached, ref TerrainBlock terrainBlockLast, ref TerrainBlock terrainBlockNext)
    {
        // Recounted from the base on each call, so repeated calls don't add up.
        TargetPointsReached = TargetPointsReachedBeforeUpdate;
        float d = StartDistServer;
        if (factor <= d)
        {
            Vector3 a = StartPositionServer;
            Vector3 b = TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainPathPoints[0].TerrainBlock);
            // Here d equals StartDistServer, so this reduces to factor / StartDistServer. A
            // zero-length leg gives 0.
            float lerp = StartDistServer == 0 ? 0 : (1f - (d - factor) / StartDistServer);
            position = Vector3.Lerp(a, b, lerp);
            // On a leg, rotation is the unnormalised travel direction; at the end it is
            // EndRotation's Euler angles instead.
            rotation = b - a;
            SetTerrainBlocksFromIndex(0, ref terrainBlockCurrent, ref terrainBlockLast, ref terrainBlockNext);
            SetVis(position, 0);
            CurrentPathIndex = 0;
            return;
        }
        for (int i = 0; i < TerrainPathPoints.Count - 1; i++)
        {
            TerrainPathPoint t0 = TerrainPathPoints[i];
            TerrainPathPoint t1 = TerrainPathPoints[i + 1];
            d += t0.Distance;
            // Targets at t0 are counted once factor has passed t0.
            TargetPointsReached += t0.TerrainPathTargetsCount;
            if (factor < d) //this point
            {
                Vector3 v0 = TF.GetTerrainBlockGlobalTopMiddlePosition(t0.TerrainBlock);
                Vector3 v1 = TF.GetTerrainBlockGlobalTopMiddlePosition(t1.TerrainBlock);
                // Equals (factor - leg start) / leg length.
                float lerp = t0.Distance == 0 ? 0 : (1f - (d - factor) / t0.Distance);
                position = Vector3.Lerp(v0, v1, lerp);
                rotation = v1 - v0;
                SetTerrainBlocksFromIndex(i + 1, ref terrainBlockCurrent, ref terrainBlockLast, ref terrainBlockNext);
                SetVis(position, i + 1);
                CurrentPathIndex = i + 1;
                return;
            }
        }
        TerrainPathPoint end = TerrainPathPoints[TerrainPathPoints.Count - 1];
        //end reached
        lastReached = true;
        TargetPointsReached += end.TerrainPathTargetsCount;
        position = TF.GetTerrainBlockGlobalTopMiddlePosition(end.TerrainBlock);
        rotation = EndRotation;
        SetTerrainBlocksFromIndex(TerrainPathPoints.Count - 1, ref terrainBlockCurrent, ref terrainBlockLast, ref terrainBlockNext);
        CurrentPathIndex = TerrainPathPoints.Count - 1;
        SetVis(position, TerrainPathPoints.Count - 1);
        // Overrides the last block set by SetTerrainBlocksFromIndex, so all three refer to the end
        // block.
        terrainBlockCurrent = end.TerrainBlock;
        terrainBlockLast = end.TerrainBlock;
        terrainBlockNext = end.TerrainBlock;
    }

    private void SetTerrainBlocksFromIndex(int index, ref TerrainBlock tc, ref TerrainBlock tl, ref TerrainBlock tn)
    {
        // Indices are clamped at both ends, so the first point is its own last and the final point
        // is its own next.
        tl = index == 0 ? TerrainPathPoints[index].TerrainBlock : TerrainPathPoints[index - 1].TerrainBlock; //last
        tc = TerrainPathPoints[index].TerrainBlock; //current
        tn = index == TerrainPathPoints.Count - 1 ? TerrainPathPoints[index].TerrainBlock : TerrainPathPoints[index + 1].TerrainBlock; //next
    }

    private void SetVis(Vector3 p, int i)
    {
        VisIndex = i;
        VisPosition = p;
    }

    public void SetEndRotation(float endRotation)
    {
        if (endRotation == NO_ROTATION)
        {
            return;
        }
        EndRotationY = endRotation;
        EndRotation = new Vector3(0, endRotation, 0);
    }

    /// <summary>
    /// Unlike the float overload, this stores EndRotationY even when it is NO_ROTATION, and then
    /// leaves EndRotation unchanged.
    /// </summary>
    public void SetEndRotation(Vector3 endRotation)
    {
        EndRotationY = endRotation.y;
        if (EndRotationY == NO_ROTATION)
        {
            return;
        }
        EndRotation = new Vector3(0, endRotation.y, 0);
    }

    public bool CheckIfPathAlreadyValid()
    {
        // Checks only from the current point onward. An empty remainder counts as valid.
        for (int i = CurrentPathIndex; i < TerrainPathPoints.Count; i++)
        {
            TerrainPathPoint t = TerrainPathPoints[i];
            if (t.TerrainBlock.TerrainNavLevel == null)
            {
                return false;
            }
        }
        return true;
    }
    public bool CheckIfPathTPNLAlreadyValid(uint tpnl)
    {
        for (int i = CurrentPathIndex; i < TerrainPathPoints.Count; i++)
        {
            TerrainPathPoint t = TerrainPathPoints[i];
            // A block without a nav level fails the same way as a level whose crossing check fails
            // for tpnl.
            if (t.TerrainBlock.TerrainNavLevel != null)
            {
                if (TerrainNavigationManager.IsTerrainNavLevelCrossingValid(t.TerrainBlock.TerrainNavLevel, tpnl))
                {
                    continue;
                }
            }
            return false;
        }
        return true;
    }

    public NTS_PathNavigatorInit CreateNTS(TerrainBlock terrainBlockCurrent, int targetsReached, JobBase job)
    {
        // The byte cast keeps only the low 8 bits, so 256 would be sent as 0.
        NTS_PathNavigatorInit nts = new NTS_PathNavigatorInit()
        {
            EndRotation = EndRotationY,
            TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(terrainBlockCurrent),
            TargetsReached = (byte)targetsReached,
        };
        // Converts the count to one within this navigator's own targets. Example: 3 targets, base
        // 1 and targetsReached 2 give 1 reached and 2 left, sent as targets[1] and targets[2].
        targetsReached -= TargetPointsReachedBeforeUpdate;
        Log.Writeln(TerrainBlocksTarget.Count + " " + targetsReached);
        int targetsLeft = TerrainBlocksTarget.Count - targetsReached;
        // With no targets left, the current block becomes the only end.
        if (targetsLeft == 0)
        {
            nts.TerrainBlocksEnd = new int[]
            {
                NTIdentityManager.GetTerrainBlockNTID(terrainBlockCurrent),
            };
        }
        else if (targetsLeft > 0)
        {
            nts.TerrainBlocksEnd = new int[targetsLeft];
            int i = 0;
            for (int j = targetsReached; j < TerrainBlocksTarget.Count; j++)
            {
                nts.TerrainBlocksEnd[i++] = NTIdentityManager.GetTerrainBlockNTID(TerrainBlocksTarget[j]);
            }
        }
        else
        {
            // More targets reached than exist gives a negative count. The message includes the
            // job's type.
            throw new System.Exception("TargetLeftInvalid: " + targetsLeft + " | " + (job != null ? job.GetType().ToString() : " unknown"));
        }
        return nts;
    }

    /// <summary>
    /// Blocks are stored as network ids, and VisTargets carries TargetPointsReached.
    /// </summary>
    public SaveTerrainPathNavigator Save()
    {
        var x = new SaveTerrainPathNavigator()
        {
            ProgressState = ProgressState,
            EndRotation = EndRotation,
            EndRotationY = EndRotationY,
            CurrentPathIndex = CurrentPathIndex,
            StartDistServer = StartDistServer,
            VisIndex = VisIndex,
            VisPosition = VisPosition,
            VisTargets = TargetPointsReached,
            StartPositionServer = StartPositionServer,
            TargetPointsReachedBeforeUpdate = TargetPointsReachedBeforeUpdate,
            TerrainBlockLastAIPathTarget = NTIdentityManager.GetTerrainBlockNTID(LastTerrainBlockTargetAIPath),
        };

        for (int i = 0; i < TerrainBlocksTarget.Count; i++)
        {
            x.TerrainBlocksTarget.Add(NTIdentityManager.GetTerrainBlockNTID(TerrainBlocksTarget[i]));
        }
        for (int i = 0; i < TerrainPathPoints.Count; i++)
        {
            x.SaveTerrainPathNavigatorPoint.Add(new SaveTerrainPathNavigatorPoint()
            {
                TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(TerrainPathPoints[i].TerrainBlock),
                TargetCount = TerrainPathPoints[i].TerrainPathTargetsCount,
                Distance = TerrainPathPoints[i].Distance,
            });
        }
        return x;
    }
    /// <summary>
    /// Appends to TerrainBlocksTarget and TerrainPathPoints rather than replacing them, so the
    /// navigator should be cleared first.
    /// </summary>
    public void Load(SaveTerrainPathNavigator save)
    {
        ProgressState = save.ProgressState;
        EndRotation = save.EndRotation;
        EndRotationY = save.EndRotationY;
        CurrentPathIndex = save.CurrentPathIndex;
        StartDistServer = save.StartDistServer;
        VisIndex = save.VisIndex;
        VisPosition = save.VisPosition;
        TargetPointsReached = save.VisTargets;
        StartPositionServer = save.StartPositionServer;
        TargetPointsReachedBeforeUpdate = save.TargetPointsReachedBeforeUpdate;
        LastTerrainBlockTargetAIPath = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockLastAIPathTarget);
        for (int i = 0; i < save.TerrainBlocksTarget.Count; i++)
        {
            TerrainBlocksTarget.Add(NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlocksTarget[i]));
        }
        for (int i = 0; i < save.SaveTerrainPathNavigatorPoint.Count; i++)
        {
            TerrainPathPoints.Add(new TerrainPathPoint()
            {
                TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(save.SaveTerrainPathNavigatorPoint[i].TerrainBlock),
                TerrainPathTargetsCount = save.SaveTerrainPathNavigatorPoint[i].TargetCount,
                Distance = save.SaveTerrainPathNavigatorPoint[i].Distance,
            });
        }
    }

    public override void Clear()
    {
        ProgressState = PROGRESSSTATE.SEARCH;
        EndRotation = Vector3.zero;
        EndRotationY = NO_ROTATION;
        TerrainPathPoints.Clear();
        TerrainBlocksTarget.Clear();
        StartPositionServer = Vector3.zero;
        StartDistServer = 0;
        CurrentPathIndex = 0;
        VisPosition = Vector3.zero;
        VisIndex = 0;
        TargetPointsReached = 0;
        TargetPointsReachedBeforeUpdate = 0;
        LastTerrainBlockTargetAIPath = null;
    }

    /// <summary>
    /// Distance is the path distance to the next point. TerrainPathTargetsCount is how many targets
    /// end at this point.
    /// </summary>
    public struct TerrainPathPoint
    {
        public TerrainBlock TerrainBlock;
        public float Distance;
        public int TerrainPathTargetsCount;
    }
}
