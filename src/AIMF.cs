/*
 * Picks map points and terrain blocks that NPCs and creatures use as spawn points, destinations
 * and exit points. Border "start" points and in-map "default" points come from
 * AIMapPointStructureManager and are filtered by owner, validity, active terrain and build
 * components. Candidate pairs are then tested with TerrainPathManager.IsTerrainPathValidOnly, and
 * the first reachable one wins. Candidates are tried in shuffled, priority-sorted or
 * distance-searched order. The list builders refill shared static lists, and several methods share
 * the static TDistanceSearch state, clearing it before each use. A returned list must therefore be
 * used up before the same builder, or another builder that fills the same list, runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class, short for AI-MapFinder, is responsible for helper functions that find AIMapPoints for moving the NPCs.
/// 1) there are AIMapPoints on the border of the map (StartMap), 2) there are AIMapPoints, where nests could be created (DefaultMap).
/// </summary>
public static class AIMF
{
    /// <summary>
    /// Reused backing list for CreateAiMapPointsStartList; every call clears and refills this same
    /// instance, so a list a caller still holds changes under it.
    /// </summary>
    private static List<AIMapPoint> aiMapPointsStartSL = new List<AIMapPoint>();
    /// <summary>
    /// Reused backing list shared by every default-point builder below, so calling any one of them
    /// overwrites the result of any other.
    /// </summary>
    private static List<AIMapPoint> aiMapPointsDefaultSL = new List<AIMapPoint>();
    /// <summary>
    /// Holds whichever block list a gathering point returned last; the two gathering-point methods
    /// reassign it rather than copy into it.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksTarget = new List<TerrainBlock>();

    /// <summary>
    /// Chooses a border start point and a gathering-point block for a colonist spawn, returning the
    /// first randomly ordered pair joined by a valid path, or null if none is.
    /// </summary>
    public static AIMF_Info GetValidAIMapPointColonistSpawnGatheringPoint(uint tpnl, int ownerID)
    {
        AIMF_Info aimfInfo = new AIMF_Info();
        List<AIMapPoint> aiMapPointsStart = AIMF.CreateAiMapPointsStartList();
        // Clearing first means that if no gathering point matches ownerID, the loops below have
        // nothing to test and the method returns null.
        terrainBlocksTarget.Clear();
        foreach(BuildComponentGatheringPoint bcgp in MainManager.BuildingManager.BuildComponentsGatheringPoint)
        {
            if(bcgp.NTIdentity.OwnerID == ownerID)
            {
                // Assignment, not append: when several gathering points share the owner, only the
                // last one's blocks are tried.
                terrainBlocksTarget = bcgp.GetRandomTerrainBlocksForNpcActionDo();
            }
        }

        // Shuffling both lists spreads spawns across the border and the gathering area instead of
        // always pairing the same first entries. The worst case is blocks × start points path
        // checks.
        TRandom.ShuffleListRandom<AIMapPoint>(aiMapPointsStart);
        TRandom.ShuffleListRandom<TerrainBlock>(terrainBlocksTarget);
        foreach (TerrainBlock tTarget in terrainBlocksTarget)
        {
            foreach (AIMapPoint aS in aiMapPointsStart)
            {
                if (TerrainPathManager.IsTerrainPathValidOnly(tTarget, aS.TerrainBlock, tpnl))
                {
                    return AIMF.CreateAIMF_Info(aS, null, null, tTarget);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first gathering-point block, in the order the gathering point supplied them,
    /// that the NPC can reach from its current block with its own TPNL, or null.
    /// </summary>
    public static TerrainBlock GetValidTerrainBlockGatheringPoint(Npc npc, int ownerID)
    {
        terrainBlocksTarget.Clear();
        foreach (BuildComponentGatheringPoint bcgp in MainManager.BuildingManager.BuildComponentsGatheringPoint)
        {
            if (bcgp.NTIdentity.OwnerID == ownerID)
            {
                terrainBlocksTarget = bcgp.GetRandomTerrainBlocksForNpcActionDo();
            }
        }

        foreach (TerrainBlock tTarget in terrainBlocksTarget)
        {
            if (TerrainPathManager.IsTerrainPathValidOnly(tTarget, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL))
            {
                return tTarget;
            }
        }
        return null;
    }

    /// <summary>
    /// Pairs one of the owner's default points with a border start point for a colonist spawn; both
    /// lists are shuffled, and the first pair with a valid path is returned as start and target.
    /// </summary>
    public static AIMF_Info GetValidAIMapPointColonistSpawn(uint tpnl, int ownerID)
    {
        AIMF_Info aimfInfo = new AIMF_Info();
        List<AIMapPoint> aiMapPointsStart = AIMF.CreateAiMapPointsStartList();
        // The start and default lists use different backing fields, so building both here does not
        // overwrite either one.
        List<AIMapPoint> aiMapPointsDefault = AIMF.CreateAiMapPointsDefaultList(ownerID);
        TRandom.ShuffleListRandom<AIMapPoint>(aiMapPointsStart);
        TRandom.ShuffleListRandom<AIMapPoint>(aiMapPointsDefault);
        foreach (AIMapPoint aD in aiMapPointsDefault)
        {
            foreach (AIMapPoint aS in aiMapPointsStart)
            {
                if (TerrainPathManager.IsTerrainPathValidOnly(aD.TerrainBlock, aS.TerrainBlock, tpnl))
                {
                    return AIMF.CreateAIMF_Info(aS, aD);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the owner's default points around tCurrent and returns the block of the first one
    /// the creature can reach, trying at most maxSearch candidates.
    /// </summary>
    public static TerrainBlock GetValidAIMapPointInNear(Creature creature, TerrainBlock tCurrent, uint tpnl, int ownerID, int maxSearch = 10)
    {
        // A null tCurrent gives the distance search no centre, so the method returns null before
        // touching the shared search state.
        if(tCurrent == null)
        {
            return null;
        }

        List<AIMapPoint> aiMapPoints = AIMF.CreateAiMapPointsDefaultList(ownerID);
        // TDistanceSearch is static and shared; clearing it drops members left by an earlier
        // search.
        TDistanceSearch.Clear();
        foreach (AIMapPoint aimP in aiMapPoints)
        {
            TDistanceSearch.Add(aimP, aimP.TerrainBlock.TerrainBlockIndex, 0);
        }
        TDistanceSearch.SearchSL(tCurrent.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);
        int count = 0;
        foreach (TDistanceMember tDSearchMember in TDistanceSearch.TDistanceMembers)
        {
            AIMapPoint auxAIMap = (AIMapPoint)tDSearchMember.ReferencedObject;
            // The path is tested from the creature's move controller block, while the distance
            // search is centred on tCurrent.
            if(TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), auxAIMap.TerrainBlock, tpnl))
            {
                TDistanceSearch.Clear();
                return auxAIMap.TerrainBlock;
            }
            count++;
            // Caps path checks: with the default maxSearch of 10, the tenth failed candidate ends
            // the loop and the method returns null.
            if(count >= maxSearch)
            {
                break;
            }
        }

        return null;
    }

    // ###########################################################################################
    // SPAWNS
    // ###########################################################################################

    public static AIMF_Info AIC_MapBorder_GetAIMFInfo(uint tpnl)
    {
        // The animal spawn block is the target; the nearest reachable border point then becomes
        // the start, so both steps must succeed for a result.
        TerrainBlock tT = AIMapManager.GetValidTerrainBlockForAnimalSpawn(tpnl);
        if (tT == null)
        {
            return null;
        }

        AIMapPoint aS = GetNearestAIMapPoint(tT, tpnl);
        if (aS == null)
        {
            return null;
        }
        return AIMF.CreateAIMF_InfoSiege(aS, tT);
    }

    // ###########################################################################################
    // NESTS
    // ###########################################################################################

    public static AIMF_Info AIC_ObjectiveDestruction_GetAIMFInfo(uint tpnl, int ownerID)
    {
        // Builds a destruction objective: a default point beside the owner's structures, reached
        // from a shuffled border start point.
        Log.Writeln(Log.INFO, "AIC_ObjectiveDestruction_GetAIMFInfo: started");

        bool isExisting = true;
        List<AIMapPoint> aiMapPointsDefault = AIC_ObjectiveDestruction_CreateAIMapPointsDefaultList_Out(ownerID, ref isExisting);
        // isExisting is false only when no default point holds a build component of this owner,
        // meaning there is nothing left to attack.
        if (!isExisting)
        {
            return null;
        }
        if (aiMapPointsDefault.Count == 0)
        {
            return null;
        }

        // higher count, i.e. more enemy structures = higher priority now
        aiMapPointsDefault.Sort((AIMapPoint x, AIMapPoint y) => y.AIC_NeighbourValue.CompareTo(x.AIC_NeighbourValue));


        List<AIMapPoint> aiMapPointsStart = AIMF.CreateAiMapPointsStartList();
        TRandom.ShuffleListRandom<AIMapPoint>(aiMapPointsStart);
        foreach (AIMapPoint aD in aiMapPointsDefault)
        {
            foreach (AIMapPoint aS in aiMapPointsStart)
            {
                if (TerrainPathManager.IsTerrainPathValidOnly(aD.TerrainBlock, aS.TerrainBlock, tpnl))
                {
                    return AIMF.CreateAIMF_Info(aS, aD);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the nearest block, by the distance search from the creature's world position, among
    /// default points with no build component, that the creature's move controller can reach;
    /// otherwise null.
    /// </summary>
    public static TerrainBlock APP_TryGetPointNearest(Creature creature)
    {
        List<AIMapPoint> aiMapPointsDefault = AIMF.APP_ObjectiveDestruction_CreateAIMapPointsDefaultList_Out();
        if (aiMapPointsDefault.Count == 0)
        {
            return null;
        }

        // get nearest
        MoveController mS = Creature.TryGetMoveControllerOfCreature(creature);
        if (mS == null)
        {
            return null;
        }
        TDistanceSearch.Clear();
        foreach (AIMapPoint aimP in aiMapPointsDefault)
        {
            // Unlike the other searches, the referenced object here is the TerrainBlock itself,
            // and the cast below depends on that.
            TDistanceSearch.Add(aimP.TerrainBlock, aimP.TerrainBlock.TerrainBlockIndex, 0);
        }
        TDistanceSearch.SearchSL(creature.transform.position, TDistanceSearch.MODE.SEARCH_3D);
        TerrainBlock terrainBlockNearest = null;
        foreach(TDistanceMember tDSearchMember in TDistanceSearch.TDistanceMembers)
        {
            TerrainBlock auxTB = (TerrainBlock)tDSearchMember.ReferencedObject;
            // Uses the move-controller overload of the path check, so no TPNL is passed.
            if (TerrainPathManager.IsTerrainPathValidOnly(mS, auxTB))
            {
                terrainBlockNearest = auxTB;
                break;
            }
        }
        TDistanceSearch.Clear();
        return terrainBlockNearest;
    }
    /// <summary>
    /// Collects valid, active default points on which no build component of any owner stands.
    /// </summary>
    private static List<AIMapPoint> APP_ObjectiveDestruction_CreateAIMapPointsDefaultList_Out()
    {
        aiMapPointsDefaultSL.Clear();
        foreach (KeyValuePair<Vector3Int, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsDefault)
        {
            if (keyValuePair.Value.IsValid == false
                || keyValuePair.Value.TerrainBlock.IsActive == false
                || keyValuePair.Value.IsAnyBuildComponentThere() == true)
            {
                continue;
            }
            aiMapPointsDefaultSL.Add(keyValuePair.Value);
        }
        return aiMapPointsDefaultSL;
    }
    /// <summary>
    /// Fills the shared default list with attack candidates: valid, active points that are free of
    /// the owner's build components but have one in a neighbour. Each candidate's neighbour count
    /// is stored on the point itself.
    /// </summary>
    public static List<AIMapPoint> AIC_ObjectiveDestruction_CreateAIMapPointsDefaultList_Out(int ownerID, ref bool isExisting)
    {
        aiMapPointsDefaultSL.Clear();
        isExisting = false;
        foreach (KeyValuePair<Vector3Int, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsDefault)
        {
            // Checked before the validity filter, so a structure on an invalid or inactive point
            // still counts as existing.
            if (keyValuePair.Value.IsBuildComponentThere(ownerID) == true)
            {
                isExisting = true;
            }
            if (keyValuePair.Value.IsValid == false 
                || keyValuePair.Value.TerrainBlock.IsActive == false
                || keyValuePair.Value.IsBuildComponentThere(ownerID) == true
                || keyValuePair.Value.IsBuildComponentInNeighbour(ownerID) == false
                )
            {
                continue;
            }

            // calculate neighbours, but only if it is a valid one in general
            keyValuePair.Value.AIC_NeighbourValue = 0;
            // Example: neighbours holding 2 and 1 of the owner's build components give an
            // AIC_NeighbourValue of 3. A sum of 0 drops the point.
            List<AIMapPoint> aiMapPointsNeighbours = AIMapPointStructureManager.CreateAIMapPointNeighbourList(keyValuePair.Value, false);
            foreach(AIMapPoint aimaP in aiMapPointsNeighbours)
            {
                keyValuePair.Value.AIC_NeighbourValue += aimaP.GetBuildComponentCount(ownerID);
            }

            if(keyValuePair.Value.AIC_NeighbourValue == 0)
            {
                continue;
            }

            aiMapPointsDefaultSL.Add(keyValuePair.Value);
        }
        return aiMapPointsDefaultSL;
    }

    /// <summary>
    /// Same filter as the single-owner version, tried per owner in list order. The first owner that
    /// qualifies adds the point once, and the break stops later owners from being tested.
    /// </summary>
    public static List<AIMapPoint> AIC_ObjectiveDestruction_CreateAIMapPointsDefaultListHostile_Out(List<int> ownerIDs, ref bool isExisting)
    {
        aiMapPointsDefaultSL.Clear();
        isExisting = false;
        foreach (KeyValuePair<Vector3Int, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsDefault)
        {
            foreach(int ownerID in ownerIDs)
            {
                // Because of the break below, owners after the first qualifying one are not
                // checked for existing structures on this point.
                if (keyValuePair.Value.IsBuildComponentThere(ownerID) == true)
                {
                    isExisting = true;
                }
                if (keyValuePair.Value.IsValid == false
                || keyValuePair.Value.TerrainBlock.IsActive == false
                || keyValuePair.Value.IsBuildComponentThere(ownerID) == true
                || keyValuePair.Value.IsBuildComponentInNeighbour(ownerID) == false
                )
                {
                    continue;
                }

                // calculate neighbours, but only if it is a valid one in general
                keyValuePair.Value.AIC_NeighbourValue = 0;
                List<AIMapPoint> aiMapPointsNeighbours = AIMapPointStructureManager.CreateAIMapPointNeighbourList(keyValuePair.Value, false);
                foreach (AIMapPoint aimaP in aiMapPointsNeighbours)
                {
                    keyValuePair.Value.AIC_NeighbourValue += aimaP.GetBuildComponentCount(ownerID);
                }


                if (keyValuePair.Value.AIC_NeighbourValue == 0)
                {
                    continue;
                }

                aiMapPointsDefaultSL.Add(keyValuePair.Value);
                break;
            }
        }
        return aiMapPointsDefaultSL;
    }

    // ###########################################################################################

    public static AIMF_Info GetValidAIMapPointPrepareSiege(uint tpnl, int ownerID)
    {
        // Uses the first default point in dictionary enumeration order as the base that AIAT
        // builds a siege point from. It then returns the nearest border start point with a valid
        // path to that siege point.
        List<AIMapPoint> aiMapPointsStart = AIMF.CreateAiMapPointsStartList();
        List<AIMapPoint> aiMapPointsDefault = AIMF.CreateAiMapPointsDefaultList(ownerID);
        if (aiMapPointsDefault.Count == 0)
        {
            return null;
        }
        // Taken before the start list is used; the start and default lists use separate backing
        // fields.
        Vector3 pBase = aiMapPointsDefault[0].GetMiddlePoint();
        TerrainBlock tTarget = AIAT.AIC_PrepareSiege_CreateSiegePoints(pBase);
        if (tTarget == null)
        {
            return null;
        }

        TDistanceSearch.Clear();
        foreach (AIMapPoint aS in aiMapPointsStart)
        {
            TDistanceSearch.Add(aS, aS.TerrainBlock.TerrainBlockIndex, 0);
        }
        TDistanceSearch.SearchSL(tTarget.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);
        foreach (TDistanceMember tDSearchMember in TDistanceSearch.TDistanceMembers)
        {
            AIMapPoint aS = (AIMapPoint)tDSearchMember.ReferencedObject;
            if (TerrainPathManager.IsTerrainPathValidOnly(tTarget, aS.TerrainBlock, tpnl))
            {
                TDistanceSearch.Clear();
                return AIMF.CreateAIMF_InfoSiege(aS, tTarget);
            }
        }
        TDistanceSearch.Clear();
        return null;
    }

    // ###########################################################################################

    public static AIMapPoint GetValidAIMapPointSiegeWeapon(int ownerID)
    {
        // Returns the first owner-related default point in enumeration order, or null when the
        // owner has none.
        List<AIMapPoint> aiMapPointsDefault = new List<AIMapPoint>();
        aiMapPointsDefault = AIMF.CreateAiMapPointsDefaultList(ownerID);
        if (aiMapPointsDefault.Count == 0)
        {
            return null;
        }

        return aiMapPointsDefault[0];
    }

    // ###########################################################################################
    // MISC
    // ###########################################################################################

    public static AIMF_Info CreateAIMF_Info(AIMapPoint aS, AIMapPoint aT, TerrainBlock tS = null, TerrainBlock tT = null)
    {
        // Each side falls back to its map point's block when no block is given, so for each side a
        // point or a block must be non-null, or the fallback dereferences null.
        AIMF_Info aimfInfo = new AIMF_Info();
        aimfInfo.AIMapPointStart = aS;
        aimfInfo.AIMapPointTarget = aT;
        aimfInfo.TerrainBlockStart = (tS == null) ? aS.TerrainBlock : tS;
        aimfInfo.TerrainBlockTarget = (tT == null) ? aT.TerrainBlock : tT;
        return aimfInfo;
    }

    /// <summary>
    /// Siege and spawn results have a target block but no target map point.
    /// </summary>
    private static AIMF_Info CreateAIMF_InfoSiege(AIMapPoint aS, TerrainBlock tT)
    {
        AIMF_Info aimfInfo = new AIMF_Info();
        aimfInfo.AIMapPointStart = aS;
        aimfInfo.AIMapPointTarget = null;
        aimfInfo.TerrainBlockStart = aS.TerrainBlock;
        aimfInfo.TerrainBlockTarget = tT;
        return aimfInfo;
    }

    /// <summary>
    /// Returns the block of the nearest border point reachable from terrainBlockCurrent, or null.
    /// </summary>
    public static TerrainBlock TryGetNearestAIMapPointBorderTerrainBlock(TerrainBlock terrainBlockCurrent, uint tpnl)
    {
        AIMapPoint aP = AIMF.GetNearestAIMapPoint(terrainBlockCurrent, tpnl);
        if (aP == null)
        {
            return null;
        }
        return aP.TerrainBlock;
    }

    /// <summary>
    /// Puts every border start point into the shared distance search around the current block and
    /// returns the first one in the search's member order with a valid path.
    /// </summary>
    private static AIMapPoint GetNearestAIMapPoint(TerrainBlock terrainBlockCurrent, uint tpnl)
    {
        if(terrainBlockCurrent == null)
        {
            return null;
        }
        List<AIMapPoint> aiMapPointsStart = AIMF.CreateAiMapPointsStartList();
        TDistanceSearch.Clear();
        foreach (AIMapPoint aS in aiMapPointsStart)
        {
            TDistanceSearch.Add(aS, aS.TerrainBlock.TerrainBlockIndex, 0);
        }
        TDistanceSearch.SearchSL(terrainBlockCurrent.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);
        AIMapPoint aS2 = null;
        foreach (TDistanceMember tDSearchMember in TDistanceSearch.TDistanceMembers)
        {
            AIMapPoint aSAux = (AIMapPoint)tDSearchMember.ReferencedObject;
            if (TerrainPathManager.IsTerrainPathValidOnly(terrainBlockCurrent, aSAux.TerrainBlock, tpnl))
            {
                aS2 = aSAux;
                break;
            }
        }
        TDistanceSearch.Clear();
        return aS2;
    }

    // ###########################################################################################
    // PRIVATE
    // ###########################################################################################
    private static List<AIMapPoint> CreateAiMapPointsStartList()
    {
        aiMapPointsStartSL.Clear();
        foreach (KeyValuePair<TerrainBlock, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsStart)
        {
            aiMapPointsStartSL.Add(keyValuePair.Value);
        }
        return aiMapPointsStartSL;
    }

    /// <summary>
    /// Keeps valid, active default points that hold an owner's build component either on the point
    /// itself or in a neighbour.
    /// </summary>
    public static List<AIMapPoint> CreateAiMapPointsDefaultList(int ownerID)
    {
        aiMapPointsDefaultSL.Clear();
        foreach (KeyValuePair<Vector3Int, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsDefault)
        {
            if (keyValuePair.Value.IsValid == false || keyValuePair.Value.TerrainBlock.IsActive == false 
                || (keyValuePair.Value.IsBuildComponentThere(ownerID) == false 
                && keyValuePair.Value.IsBuildComponentInNeighbour(ownerID) == false)
                )
            {
                continue;
            }
            aiMapPointsDefaultSL.Add(keyValuePair.Value);
        }
        return aiMapPointsDefaultSL;
    }

    /// <summary>
    /// Stricter than CreateAiMapPointsDefaultList: the owner's build component must be on the point
    /// itself.
    /// </summary>
    public static List<AIMapPoint> CreateAiMapPointsDefaultListOnlyWithBCs(int ownerID)
    {
        aiMapPointsDefaultSL.Clear();
        foreach (KeyValuePair<Vector3Int, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsDefault)
        {
            if (keyValuePair.Value.IsValid == false || keyValuePair.Value.TerrainBlock.IsActive == false
                || keyValuePair.Value.IsBuildComponentThere(ownerID) == false
                )
            {
                continue;
            }
            aiMapPointsDefaultSL.Add(keyValuePair.Value);
        }
        return aiMapPointsDefaultSL;
    }
    /// <summary>
    /// Adds a point once if any listed owner has a build component on it; the break prevents
    /// duplicates when several owners qualify.
    /// </summary>
    public static List<AIMapPoint> CreateAIMapPointsDefaultListOnlyWithBCs(List<int> ownerIDs)
    {
        aiMapPointsDefaultSL.Clear();
        foreach (KeyValuePair<Vector3Int, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsDefault)
        {
            foreach (int ownerID in ownerIDs)
            {
                if (keyValuePair.Value.IsValid == false || keyValuePair.Value.TerrainBlock.IsActive == false
                || keyValuePair.Value.IsBuildComponentThere(ownerID) == false
                )
                {
                    continue;
                }
                aiMapPointsDefaultSL.Add(keyValuePair.Value);
                break;
            }
        }
        return aiMapPointsDefaultSL;
    }
    /// <summary>
    /// Same multi-owner filter, limited to points within range of terrainBlock.
    /// </summary>
    public static List<AIMapPoint> CreateAIMapPointsDefaultInAreaListOnlyWithBCs(TerrainBlock terrainBlock, float range, List<int> ownerIDs)
    {
        aiMapPointsDefaultSL.Clear();
        foreach (KeyValuePair<Vector3Int, AIMapPoint> keyValuePair in AIMapPointStructureManager.AIMapPointsDefault)
        {
            float dist = (TF.GetTerrainBlockGlobalPosition(terrainBlock) - TF.GetTerrainBlockGlobalPosition(keyValuePair.Value.TerrainBlock)).sqrMagnitude;
            // Compares squared distances to avoid a square root: with a range of 10 the limit is
            // 100, so a point 12 units away (144) is skipped.
            if (dist > range * range)
            {
                continue;
            }

            foreach (int ownerID in ownerIDs)
            {
                if (keyValuePair.Value.IsValid == false || keyValuePair.Value.TerrainBlock.IsActive == false
                || keyValuePair.Value.IsBuildComponentThere(ownerID) == false
                )
                {
                    continue;
                }
                aiMapPointsDefaultSL.Add(keyValuePair.Value);
                break;
            }
        }
        return aiMapPointsDefaultSL;
    }

    /// <summary>
    /// Finds a destruction target reachable from tStart. It first checks up to sortedIterations
    /// candidates nearest the top middle of tStart, then up to randomIterations of the same
    /// candidates in shuffled order.
    /// </summary>
    public static AIMF_Info AIC_NestAttack_GetAIMFInfo(TerrainBlock tStart, uint tpnl, int ownerID, int sortedIterations = 12, int randomIterations = 10)
    {
        Log.Writeln(Log.INFO, "AIC_NestAttack_GetAIMFInfo: started");

        if (tStart == null)
        {
            Log.Writeln(Log.INFO, "AIC_NestAttack_GetAIMFInfo: failed");
            return null;
        }

        bool isExisting = true;
        List<AIMapPoint> aiMapPointsDefault = AIC_ObjectiveDestruction_CreateAIMapPointsDefaultList_Out(ownerID, ref isExisting);
        if (!isExisting)
        {
            Log.Writeln(Log.INFO, "AIC_NestAttack_GetAIMFInfo: failed");
            return null;
        }
        if (aiMapPointsDefault.Count == 0)
        {
            Log.Writeln(Log.INFO, "AIC_NestAttack_GetAIMFInfo: failed");
            return null;
        }

        List<AIMapPoint> aiMapPointListSorted = TDistanceSearch.CreateSortedAIMapPointListSL(TF.GetTerrainBlockGlobalTopMiddlePosition(tStart), aiMapPointsDefault);
        // With the defaults, at most 12 sorted and 10 random path checks are made; the random pass
        // may retry points the sorted pass already rejected.
        for(int i = 0; i < sortedIterations && i < aiMapPointListSorted.Count; i++)
        {
            AIMapPoint auxAIMapPoint = aiMapPointListSorted[i];
            if (TerrainPathManager.IsTerrainPathValidOnly(tStart, auxAIMapPoint.TerrainBlock, tpnl))
            {
                // No start map point is used; tStart is passed as the start block, so
                // CreateAIMF_Info does not read the null point.
                return AIMF.CreateAIMF_Info(null, auxAIMapPoint, tStart);
            }
        }

        // Shuffles the sorted list in place, so the random pass reaches candidates beyond the
        // nearest ones.
        TRandom.ShuffleListRandom<AIMapPoint>(aiMapPointListSorted);
        for (int i = 0; i < randomIterations && i < aiMapPointListSorted.Count; i++)
        {
            AIMapPoint auxAIMapPoint = aiMapPointListSorted[i];
            if (TerrainPathManager.IsTerrainPathValidOnly(tStart, auxAIMapPoint.TerrainBlock, tpnl))
            {
                return AIMF.CreateAIMF_Info(null, auxAIMapPoint, tStart);
            }
        }

        Log.Writeln(Log.INFO, "AIC_NestAttack_GetAIMFInfo: failed");
        return null;
    }

    /// <summary>
    /// Static spawn/despawn creatures leave from where they stand. Others, or a static one with no
    /// current block, head for the nearest border block reachable with their TPNL.
    /// </summary>
    public static TerrainBlock GetTerrainBlockLeaveMapCreature(Creature creature)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        if (creature.IsStaticSpawnDespawn())
        {
            TerrainBlock tcurrent = mc.GetCurrentTerrainBlock();
            if (tcurrent != null)
            {
                return tcurrent;
            }
        }

        return AIMF.TryGetNearestAIMapPointBorderTerrainBlock(mc.GetCurrentTerrainBlock(), mc.TPNL);
    }

    public static TerrainBlock GetTerrainBlockLeaveMapCreatureTPNLAll(Creature creature)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        if (creature.IsStaticSpawnDespawn())
        {
            TerrainBlock tcurrent = mc.GetCurrentTerrainBlock();
            if (tcurrent != null)
            {
                return tcurrent;
            }
        }

        // Passes uint.MaxValue instead of the controller's TPNL; otherwise this is the same as
        // GetTerrainBlockLeaveMapCreature.
        return AIMF.TryGetNearestAIMapPointBorderTerrainBlock(mc.GetCurrentTerrainBlock(), uint.MaxValue);
    }
}
