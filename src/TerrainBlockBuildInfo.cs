/*
 * Holds a building's footprint and NPC spots as grid offsets from a start block, and turns them
 * into actual terrain blocks for one placement. Each offset is rotated by BuildingManager for the
 * chosen rotation, added to the start block's TerrainBlockIndex and looked up through TF; blocks
 * that are not found are dropped. The static methods share one scratch list,
 * ModifiedTerrainBlocksBlocked, so each call overwrites what the last one left there. The instance
 * query methods read TerrainBlockNpcJobActionsDo, which CreateTerrainBlockBuildResultInfo fills,
 * to pick a reachable or random job block for an NPC.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Serialized layout data whose offsets are relative to the start block and not yet rotated; the
/// NpcBuild and NpcJob lists are parallel and matched by index.
/// </summary>
[System.Serializable]
public class TerrainBlockBuildInfo
{
    [SerializeField]
    public List<Vector3Int> DefinedBlockedArea = new List<Vector3Int>();

    [SerializeField]
    public List<Vector3Int> DefinedConnectorArea = new List<Vector3Int>();

    [SerializeField]
    public bool IsRotateEnabled = false;

    [SerializeField]
    public List<Vector3Int> TerrainBlocksWalkable = new List<Vector3Int>();

    [SerializeField]
    public List<Vector3Int> TerrainBlocksBlocked = new List<Vector3Int>();

    [SerializeField]
    public List<Vector3Int> TerrainBlocksNpcBuild = new List<Vector3Int>();

    [SerializeField]
    public List<Vector3Int> TerrainDirectionNpcBuild = new List<Vector3Int>();

    [SerializeField]
    public List<Vector3Int> TerrainBlocksNpcJob = new List<Vector3Int>();

    /// <summary>
    /// Job directions are Vector3 and are rotated with GetRotatetTerrainBlockPosition, unlike the
    /// integer build directions, which use the index rotation.
    /// </summary>
    [SerializeField]
    public List<Vector3> TerrainDirectionNpcJob = new List<Vector3>();

    /// <summary>
    /// May be shorter than TerrainBlocksNpcJob; a job entry with no look point here gets
    /// Vector3.zero before rotation.
    /// </summary>
    [SerializeField]
    public List<Vector3> TerrainLookPointNpcJob = new List<Vector3>();

    [SerializeField]
    public List<TerrainBlockConnectorInfo> TerrainBlockConnectorInfos = new List<TerrainBlockConnectorInfo>();

    [SerializeField]
    public List<TerrainBlockReactorConnectorInfo> TerrainBlockReactorConnectorInfos = new List<TerrainBlockReactorConnectorInfo>();

    [SerializeField]
    public List<Vector3Int> TerrainBlocksSpecial0 = new List<Vector3Int>();
}

/// <summary>
/// Per-placement result holding resolved terrain blocks rather than offsets; it is filled by the
/// static methods below and then queried for NPC job spots.
/// </summary>
[System.Serializable]
public class TerrainBlockBuildResultInfo
{
    public List<TerrainBlock> TerrainBlocksAffected = new List<TerrainBlock>();

    public List<TerrainBlock> TerrainBlocksSpecial0 = new List<TerrainBlock>();


    public List<TerrainBlocKNpcJobAction> TerrainBlockNpcJobActionsBuild = new List<TerrainBlocKNpcJobAction>(4);

    public List<TerrainBlocKNpcJobAction> TerrainBlockNpcJobActionsDo = new List<TerrainBlocKNpcJobAction>(1);

    public List<TerrainBlock> TerrainBlockStairConnector = new List<TerrainBlock>();



    public TerrainBlockBuildResultInfo()
    {

    }


    /// <summary>
    /// Appends to the result lists without clearing them, so calling it twice for the same result
    /// duplicates every entry; e.g. a rotated offset of (1,0,-2) with a start index of (10,0,5)
    /// looks up block (11,0,3).
    /// </summary>
    public static void CreateTerrainBlockBuildResultInfo(TerrainBlockBuildInfo terrainBlockBuildInfo, TerrainBlockBuildResultInfo terrainBlockBuildResultInfo, TerrainBlock terrainBlockStart, BuildComponentBase.ROATATION_TYPE rotationType)
    {

        // Runs to the shorter of the two parallel lists, so a block offset with no matching
        // direction is ignored.
        for (int i = 0; i < terrainBlockBuildInfo.TerrainBlocksNpcBuild.Count && i < terrainBlockBuildInfo.TerrainDirectionNpcBuild.Count; i++)
        {
            var terrainBlock = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(terrainBlockBuildInfo.TerrainBlocksNpcBuild[i], rotationType) + terrainBlockStart.TerrainBlockIndex);
            // A missing block is skipped, so the action list can end up shorter than the layout
            // lists.
            if (terrainBlock == null)
                continue;

            // The direction goes through the integer index rotation and is widened to Vector3 only
            // when stored.
            Vector3 endRotation = BuildingManager.GetRotatetTerrainBlockIndex(terrainBlockBuildInfo.TerrainDirectionNpcBuild[i], rotationType);
            terrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild.Add(new TerrainBlocKNpcJobAction() { TerrainBlock = terrainBlock, EndRotation = endRotation });
        }


        for (int i = 0; i < terrainBlockBuildInfo.TerrainBlocksNpcJob.Count && i < terrainBlockBuildInfo.TerrainDirectionNpcJob.Count; i++)
        {
            var terrainBlock = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(terrainBlockBuildInfo.TerrainBlocksNpcJob[i], rotationType) + terrainBlockStart.TerrainBlockIndex);
            if (terrainBlock == null)
                continue;

            Vector3 endRotation = BuildingManager.GetRotatetTerrainBlockPosition(terrainBlockBuildInfo.TerrainDirectionNpcJob[i], rotationType);
            // Falls back to Vector3.zero when no look point exists at this index, keeping the job
            // entry instead of dropping it.
            Vector3 lookPoint = BuildingManager.GetRotatetTerrainBlockPosition(terrainBlockBuildInfo.TerrainLookPointNpcJob.Count <= i ? Vector3.zero:terrainBlockBuildInfo.TerrainLookPointNpcJob[i], rotationType);
            terrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Add(new TerrainBlocKNpcJobAction() { TerrainBlock = terrainBlock, EndRotation = endRotation, LookPoint = lookPoint});
        }

        for (int i = 0; i < terrainBlockBuildInfo.TerrainBlockConnectorInfos.Count; i++)
        {
            // Only STAIR_TOP connectors are resolved here; every other connector type is ignored
            // by this method.
            if (terrainBlockBuildInfo.TerrainBlockConnectorInfos[i].ConnectorType == BuildComponentBase.CONNECTOR_TYPE.STAIR_TOP)
            {
                var terrainBlock = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(terrainBlockBuildInfo.TerrainBlockConnectorInfos[i].TerrainBlockConnectorIndex, rotationType) + terrainBlockStart.TerrainBlockIndex);
                if (terrainBlock == null)
                    continue;
                terrainBlockBuildResultInfo.TerrainBlockStairConnector.Add(terrainBlock);
            }
        }
    }

    /// <summary>
    /// Static buffers shared by all instances; ModifiedTerrainBlocksBlocked is the scratch list
    /// reused by both static methods below.
    /// </summary>
    static public List<TerrainBlock> ModifiedTerrainBlocksWalkable = new List<TerrainBlock>(64);
    static public List<TerrainBlock> ModifiedTerrainBlocksBlocked = new List<TerrainBlock>(64);
    static public List<TerrainBlock> ModifiedTerrainBlocksNpcJob = new List<TerrainBlock>(64);
    static public List<TerrainBlockConnector> ModifiedTerrainBlocksConnector = new List<TerrainBlockConnector>();



    /// <summary>
    /// Appends the resolved blocked blocks to TerrainBlocksAffected and leaves the shared scratch
    /// list empty when it returns.
    /// </summary>
    static public void CreateTerrrainBlocksAffected(TerrainBlockBuildInfo terrainBlockBuildInfo, TerrainBlockBuildResultInfo terrainBlockBuildResultInfo, TerrainBlock terrainBlockStart, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        ModifiedTerrainBlocksBlocked.Clear();

        // terrain blocks affected
        foreach (var iter in terrainBlockBuildInfo.TerrainBlocksBlocked)
        {
            ModifiedTerrainBlocksBlocked.Add(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(iter, rotationType) + terrainBlockStart.TerrainBlockIndex));
        }
        // Nulls are removed after collecting, so offsets that land outside the terrain simply drop
        // out.
        ModifiedTerrainBlocksBlocked.RemoveAll(item => item == null);
        foreach (var iter in ModifiedTerrainBlocksBlocked)
        {
            terrainBlockBuildResultInfo.TerrainBlocksAffected.Add(iter);
        }

        ModifiedTerrainBlocksBlocked.Clear();
    }


    /// <summary>
    /// Returns the shared static list itself, not a copy; its contents change on the next call to
    /// this method or to CreateTerrrainBlocksAffected.
    /// </summary>
    static public List<TerrainBlock> GetTerrainBlocksModified(TerrainBlockBuildInfo terrainBlockBuildInfo, TerrainBlock terrainBlockStart, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        ModifiedTerrainBlocksBlocked.Clear();

        // terrain blocks affected
        foreach (var iter in terrainBlockBuildInfo.TerrainBlocksBlocked)
        {
            ModifiedTerrainBlocksBlocked.Add(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(iter, rotationType) + terrainBlockStart.TerrainBlockIndex));
        }
        ModifiedTerrainBlocksBlocked.RemoveAll(item => item == null);

        return ModifiedTerrainBlocksBlocked;
    }

    /// <summary>
    /// Convenience overload that discards the facing direction.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForNpcJobActionDo(MoveController moveController)
    {
        var endRotation = Vector3.zero;
        return GetValidTerrainBlockForNpcJobActionDo(moveController, ref endRotation);
    }

    public TerrainBlock GetValidTerrainBlockForNpcJobActionDo(Npc npc, ref Vector3 endRotation)
    {
        return GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
    }

    /// <summary>
    /// Converts the chosen direction into a yaw in degrees, e.g. a direction of (1,0,0) gives 90;
    /// endRotation is left unchanged when no block is found.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForNpcJobActionDo(MoveController moveController, ref float endRotation)
    {
        Vector3 temp = Vector3.zero;
        TerrainBlock terrainBlock = GetValidTerrainBlockForNpcJobActionDo(moveController, ref temp);

        if (terrainBlock != null)
        {
            endRotation = Quaternion.LookRotation(temp, Vector3.up).eulerAngles.y;
            return terrainBlock;
        }

        return null;
    }


    /// <summary>
    /// Adds the job blocks that have a nav level to TDistanceSearch, searches from the mover's
    /// current block and returns the first result, in the order the search gives, that has a valid
    /// path.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForNpcJobActionDo(MoveController moveController, ref Vector3 endRotation)
    {
        // Reset first so that a null result always reports a zero direction.
        endRotation = Vector3.zero;
        // TDistanceSearch is reached through its type, so it is cleared here to drop entries left
        // from any earlier search.
        TDistanceSearch.Clear();

        foreach (var iter in TerrainBlockNpcJobActionsDo)
        {
            if (iter.TerrainBlock.TerrainNavLevel == null)
                continue;

            TDistanceSearch.Add(iter, TF.GetTerrainBlockGlobalPosition(iter.TerrainBlock));
        }

        var result = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(moveController.GetCurrentTerrainBlock()), TDistanceSearch.MODE.SEARCH_3D);

        foreach (var iter in result)
        {
            var item = (TerrainBlocKNpcJobAction)iter.ReferencedObject;
            if (!TerrainPathManager.IsTerrainPathValidOnly(moveController.GetCurrentTerrainBlock(), item.TerrainBlock, moveController.TPNL))
                continue;

            endRotation = item.EndRotation;
            return item.TerrainBlock;
        }

        return null;
    }

    static List<TerrainBlock> terrainBlocksValid = new List<TerrainBlock>();
    /// <summary>
    /// Picks uniformly from the active job blocks that have a nav level, using a static list that
    /// is reused between calls; returns null if none qualify.
    /// </summary>
    public virtual TerrainBlock GetRandomValidTerrainBlockWithBlock()
    {
        terrainBlocksValid.Clear();

        foreach (var iter in TerrainBlockNpcJobActionsDo)
        {
            if (!iter.TerrainBlock.IsActive || iter.TerrainBlock.TerrainNavLevel == null)
                continue;
            terrainBlocksValid.Add(iter.TerrainBlock);
        }

        if (terrainBlocksValid.Count == 0)
            return null;

        return TRandom.GetRandomValueOfList(terrainBlocksValid);
    }


    /// <summary>
    /// Uses the same filter as GetRandomValidTerrainBlockWithBlock, so it returns true exactly when
    /// that method would return a block.
    /// </summary>
    public bool IsAnyBlockAroundValidWithBlock()
    {
        foreach (var iter in TerrainBlockNpcJobActionsDo)
        {
            if (iter.TerrainBlock.IsActive && iter.TerrainBlock.TerrainNavLevel != null)
                return true;
        }
        return false;
    }

}

/// <summary>
/// One connector of the layout: an unrotated offset from the start block and its type.
/// </summary>
[System.Serializable]
public class TerrainBlockConnectorInfo
{
    [SerializeField]
    public Vector3Int TerrainBlockConnectorIndex = new Vector3Int();

    [SerializeField]
    public BuildComponentBase.CONNECTOR_TYPE ConnectorType;
}

[System.Serializable]
public class TerrainBlockReactorConnectorInfo
{
    [SerializeField]
    public Vector3Int TerrainBlockConnectorIndex = new Vector3Int();

    [SerializeField]
    public BuildComponentReactorComponent.REACTOR_CONNECTOR_TYPE ConnectorType;
}


/// <summary>
/// A resolved NPC spot that pairs a terrain block with the facing direction and the point to look
/// at, both already rotated.
/// </summary>
public class TerrainBlocKNpcJobAction
{
    public TerrainBlock TerrainBlock;
    public Vector3 EndRotation;
    public Vector3 LookPoint;
    public int CheckIndex = 0;
    public TProgressLock ProgressLockInNpcProgress = new TProgressLock();
}
