/*
 * Keeps the live terrain jobs (cutting trees and plants, hunting animals, mining blocks,
 * destroying or replacing build components) and runs the networked round trip that creates and
 * cancels them. A client method packs target IDs into a message; the server method checks each
 * entry, creates jobs with new identities and, for most kinds, replies with one result byte per
 * entry; the client method rebuilds accepted jobs under the server's job IDs. Six static
 * dictionaries hold the jobs keyed by NTRefID, the target's identity ID or the indicator block's
 * NTID. Load must run before LoadAfter. Static scratch lists and TDistanceSearch are reused by
 * every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TerrainJobManager
{
    /// <summary>
    /// Live cut-tree jobs keyed by the tree's NTIdentity ID. CheckIfTerrainJobsCutTreeAlreadyExists
    /// looks up by that same ID, so there is at most one job per tree. Dictionary.Add throws on a
    /// duplicate key, so every create path checks for an existing job before adding, and Load
    /// expects empty dictionaries.
    /// </summary>
    public static Dictionary<int, TerrainJobCutTree> TerrainJobsCutTree = new Dictionary<int, TerrainJobCutTree>(64);
    public static Dictionary<int, TerrainJobCutPlant> TerrainJobsCutPlant = new Dictionary<int, TerrainJobCutPlant>(64); 
    public static Dictionary<int, TerrainJobHuntAnimal> TerrainJobsHuntAnimal = new Dictionary<int, TerrainJobHuntAnimal>(64);  
    /// <summary>
    /// Mine jobs are keyed by the terrain block NTID of their indicator block
    /// (GetTerrainBlockNTID), not by a job identity. One job can cover many blocks through its
    /// TerrainBlocks list.
    /// </summary>
    public static Dictionary<int, TerrainJobMineBlock> TerrainJobsMineBlock = new Dictionary<int, TerrainJobMineBlock>(64);  
    /// <summary>
    /// Destroy and replace jobs are both keyed by the build component's identity ID.
    /// CheckIfTerrainJobBuildComponentAlreadyExists consults both dictionaries, so the create
    /// handlers never give one component a job of each kind.
    /// </summary>
    public static Dictionary<int, TerrainJobDestroyBuildComponent> TerrainJobsDestroyBuildComponent = new Dictionary<int, TerrainJobDestroyBuildComponent>(64);
    public static Dictionary<int, TerrainJobReplaceBuildComponent> TerrainJobsReplaceBuildComponent = new Dictionary<int, TerrainJobReplaceBuildComponent>(64);
    /// <summary>
    /// Scratch list refilled per AI player by the two color reset methods. It is cleared at the
    /// start of each player's pass, not after it, so between calls it still holds the last player's
    /// blocks.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksToCheck = new List<TerrainBlock>();
    /// <summary>
    /// Scratch list shared by every server remove handler and by the forest-defense removal. Each
    /// of them clears it first and then hands it to BuildStructureManager.DestroyTerrainJobsServer.
    /// </summary>
    private static List<TerrainJobBase> terrainJobsToDestroy = new List<TerrainJobBase>();


    /// <summary>
    /// Only hunt-animal jobs get a per-frame LateUpdate from this class; the other job kinds are
    /// not ticked here.
    /// </summary>
    public static void LateUpdate()
    {
        foreach (KeyValuePair<int, TerrainJobHuntAnimal> entry in TerrainJobsHuntAnimal)
        {
            entry.Value.LateUpdate();
        }
    }

    /// <summary>
    /// Coroutine that tears down the jobs over several frames: each yield return null hands control
    /// back, so cut-tree, cut-plant and hunt-animal teardown each run in a separate frame. Only
    /// those three kinds get Destroy called on their entries. The mine, destroy-component and
    /// replace-component dictionaries are just cleared in the last step. Identities are not passed
    /// to NTIdentityManager.DestroyNTIdentity here.
    /// </summary>
    public static IEnumerator DestroyAll()
    {     

        foreach (KeyValuePair<int, TerrainJobCutTree> entry in TerrainJobsCutTree)
        {
            entry.Value.Destroy();           
        }
        // Clearing comes after the loop; clearing inside the foreach would invalidate the
        // enumerator and throw.
        TerrainJobsCutTree.Clear();
        yield return null;

        foreach (KeyValuePair<int, TerrainJobCutPlant> entry in TerrainJobsCutPlant)
        {
            entry.Value.Destroy();           
        }
        TerrainJobsCutPlant.Clear();
        yield return null;

        foreach (KeyValuePair<int, TerrainJobHuntAnimal> entry in TerrainJobsHuntAnimal)
        {
            entry.Value.Destroy();           
        }  
        TerrainJobsHuntAnimal.Clear();
        yield return null;

        TerrainJobsMineBlock.Clear();
        TerrainJobsDestroyBuildComponent.Clear();
        TerrainJobsReplaceBuildComponent.Clear();
    }

    /// <summary>
    /// Builds the save record by sizing each array to its dictionary's Count and filling it in
    /// enumeration order. offset is reset to 0 before each kind, so each array starts at index 0.
    /// Example: with 3 cut-tree jobs the cut-tree array has length 3 and receives entries at 0, 1
    /// and 2. Each job serializes itself through its own Save.
    /// </summary>
    public static SaveTerrainJobs Save()
    {
        SaveTerrainJobs save = new SaveTerrainJobs();

        save.SaveTerrainJobsCutTree = new SaveTerrainJobCutTree[TerrainJobsCutTree.Count];
        save.SaveTerrainJobsCutPlant = new SaveTerrainJobCutPlant[TerrainJobsCutPlant.Count];
        save.SaveTerrainJobsMineBlock = new SaveTerrainJobMineBlock[TerrainJobsMineBlock.Count];
        save.SaveTerrainJobsDestroyBuildComponent = new SaveTerrainJobDestroyBuildComponent[TerrainJobsDestroyBuildComponent.Count];
        save.SaveTerrainJobsHuntAnimal = new SaveTerrainJobHuntAnimal[TerrainJobsHuntAnimal.Count];
        save.SaveTerrainJobsReplaceBuildComponent = new SaveTerrainJobReplaceBuildComponent[TerrainJobsReplaceBuildComponent.Count];

        int offset = 0;
        foreach (KeyValuePair<int, TerrainJobCutTree> entry in TerrainJobsCutTree)
        {
            save.SaveTerrainJobsCutTree[offset++] = entry.Value.Save();         
        }
        offset = 0;
        foreach (KeyValuePair<int, TerrainJobCutPlant> entry in TerrainJobsCutPlant)
        {
            save.SaveTerrainJobsCutPlant[offset++] = entry.Value.Save();                
        }
        offset = 0;
        foreach (KeyValuePair<int, TerrainJobHuntAnimal> entry in TerrainJobsHuntAnimal)
        {
            save.SaveTerrainJobsHuntAnimal[offset++] = entry.Value.Save();                
        }   
        offset = 0;
        foreach (KeyValuePair<int, TerrainJobMineBlock> entry in TerrainJobsMineBlock)
        {
            save.SaveTerrainJobsMineBlock[offset++] = entry.Value.Save();                
        }  
        offset = 0;
        foreach (KeyValuePair<int, TerrainJobDestroyBuildComponent> entry in TerrainJobsDestroyBuildComponent)
        {
            save.SaveTerrainJobsDestroyBuildComponent[offset++] = entry.Value.Save();                
        }   
        offset = 0;
        foreach (KeyValuePair<int, TerrainJobReplaceBuildComponent> entry in TerrainJobsReplaceBuildComponent)
        {
            save.SaveTerrainJobsReplaceBuildComponent[offset++] = entry.Value.Save();                
        }      

        return save;
    }

    /// <summary>
    /// Restores jobs by creating an empty job of each kind, letting it read its saved entry, and
    /// adding it under the NTRefID its Load restored. Because Dictionary.Add throws on duplicates,
    /// the live dictionaries must be empty (for example after DestroyAll) and the saved NTRefIDs
    /// unique. Hunt jobs get a second pass in LoadAfter once loading is done.
    /// </summary>
    public static void Load(SaveTerrainJobs save)
    {
        for(int i = 0; i < save.SaveTerrainJobsCutTree.Length; i++)
        {             
            TerrainJobCutTree job = new TerrainJobCutTree();
            job.Load(save.SaveTerrainJobsCutTree[i]);           
            TerrainJobsCutTree.Add(job.NTRefID, job);
        }

        for(int i = 0; i < save.SaveTerrainJobsCutPlant.Length; i++)
        {             
            TerrainJobCutPlant job = new TerrainJobCutPlant();
            job.Load(save.SaveTerrainJobsCutPlant[i]);
            TerrainJobsCutPlant.Add(job.NTRefID, job);
        }

        for(int i = 0; i < save.SaveTerrainJobsHuntAnimal.Length; i++)
        {             
            TerrainJobHuntAnimal job = new TerrainJobHuntAnimal();
            job.Load(save.SaveTerrainJobsHuntAnimal[i]);
            TerrainJobsHuntAnimal.Add(job.NTRefID, job);
        }  

        for(int i = 0; i < save.SaveTerrainJobsMineBlock.Length; i++)
        {             
            TerrainJobMineBlock job = new TerrainJobMineBlock();
            job.Load(save.SaveTerrainJobsMineBlock[i]);
            TerrainJobsMineBlock.Add(job.NTRefID, job);
        }   

        // Destroy-component entries are only restored when their build component's identity
        // already resolves through NTIdentityManager. Otherwise the entry is logged with its Type
        // and dropped. Build components must therefore be registered before Load runs, or these
        // jobs are lost.
        for (int i = 0; i < save.SaveTerrainJobsDestroyBuildComponent.Length; i++)
        {
            BuildComponent b = NTIdentityManager.GetObjectAs<BuildComponent>(save.SaveTerrainJobsDestroyBuildComponent[i].NTIDBuildComponent);
            if (b == null)
            {
                Log.Writeln("FOUND " + save.SaveTerrainJobsDestroyBuildComponent[i].Type);
                continue;
            }

            TerrainJobDestroyBuildComponent job = new TerrainJobDestroyBuildComponent();
            job.Load(save.SaveTerrainJobsDestroyBuildComponent[i]);
            TerrainJobsDestroyBuildComponent.Add(job.NTRefID, job);
        }

        for (int i = 0; i < save.SaveTerrainJobsReplaceBuildComponent.Length; i++)
        {
            TerrainJobReplaceBuildComponent job = new TerrainJobReplaceBuildComponent();
            job.Load(save.SaveTerrainJobsReplaceBuildComponent[i]);
            TerrainJobsReplaceBuildComponent.Add(job.NTRefID, job);
        }
    }

    /// <summary>
    /// Second loading pass for hunt jobs. Each job's LoadAfter reports whether its animal is still
    /// alive, and jobs whose animal is not are destroyed. Removal is deferred to a separate list
    /// because DestroyTerrainJobHuntAnimal removes from TerrainJobsHuntAnimal, and changing a
    /// dictionary during its foreach throws InvalidOperationException.
    /// </summary>
    public static void LoadAfter()
    {
        List<TerrainJobHuntAnimal> removeTerrainJobs = new List<TerrainJobHuntAnimal>();
        foreach (KeyValuePair<int, TerrainJobHuntAnimal> entry in TerrainJobsHuntAnimal)
        {
            bool isAnimalAlive = entry.Value.LoadAfter();
            if (isAnimalAlive == false)
            {
                removeTerrainJobs.Add(entry.Value);
            }           
        }

        foreach (TerrainJobHuntAnimal job in removeTerrainJobs)
        {
            DestroyTerrainJobHuntAnimal(job);
        }
    }

    /// <summary>
    /// For each AI player, gathers the terrain blocks of every mine job that player owns and resets
    /// their colors in one call, using that player's mine-job color and the MINE type. Example:
    /// player A owns two jobs covering 4 and 6 blocks, so A's call gets 10 blocks; the list is then
    /// cleared for the next player.
    /// </summary>
    public static void ResetColorsTerrainJobMineCaveColors() // need a separate colorblocklist per aiplayer
    {
        foreach (KeyValuePair<int, AIPlayer> playerEntry in AIPlayerManager.AIPlayers)
        {
            terrainBlocksToCheck.Clear();

            foreach (KeyValuePair<int, TerrainJobMineBlock> entry in TerrainJobsMineBlock)
            {
                if (entry.Value.NTIdentity.OwnerID != playerEntry.Value.OwnerID)
                {
                    continue;
                }
                                         
                foreach (TerrainBlock terrainBlock in entry.Value.TerrainBlocks)
                {
                    terrainBlocksToCheck.Add(terrainBlock);
                }
            }
            MainManager.TerrainManager.TerrainBlockVisManager.ResetAllColorsOnTerrainBlocks(terrainBlocksToCheck, playerEntry.Value.AIPlayerMaterialContainer.MCs.ColorTerrainJobMineBlock, TerrainMineManager.TYPE.MINE);
        }
    }

    /// <summary>
    /// Same per-player pass as the mine version, but for destroy-component jobs. A power cable
    /// component goes straight to ResetAllColorsOnPowerCable with its single cable block and
    /// direction and is not added to the shared list. Every other component adds all blocks in its
    /// TerrainBlocksAffected, and the batch is reset with the DESTROYBC type.
    /// </summary>
    public static void ResetColorsTerrainJobDestroyBCColors() // need a separate colorblocklist per aiplayer
    {
        foreach (KeyValuePair<int, AIPlayer> playerEntry in AIPlayerManager.AIPlayers)
        {
            terrainBlocksToCheck.Clear();

            foreach (KeyValuePair<int, TerrainJobDestroyBuildComponent> entry in TerrainJobsDestroyBuildComponent)
            {
                if (entry.Value.NTIdentity.OwnerID != playerEntry.Value.OwnerID)
                {
                    continue;
                }

                if (entry.Value.BuildComponent is BuildComponentPowerCable)
                {
                    BuildComponentPowerCable b = (BuildComponentPowerCable)entry.Value.BuildComponent;
                    MainManager.TerrainManager.TerrainBlockVisManager.ResetAllColorsOnPowerCable(b.BuildPowerCableInfoSingle.TerrainBlock, b.BuildPowerCableInfoSingle.DirectionType, playerEntry.Value.AIPlayerMaterialContainer.MCs.ColorTerrainJobDestroyBC);
                    continue;
                }
                              
                foreach (TerrainBlock terrainBlock in entry.Value.BuildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
                {
                    terrainBlocksToCheck.Add(terrainBlock);
                }
            }

            MainManager.TerrainManager.TerrainBlockVisManager.ResetAllColorsOnTerrainBlocks(terrainBlocksToCheck, playerEntry.Value.AIPlayerMaterialContainer.MCs.ColorTerrainJobDestroyBC, TerrainMineManager.TYPE.DESTROYBC);
        }
    }

    /// <summary>
    /// Delegates to each job's own ResetTransparency for cut-tree, cut-plant, hunt, mine and
    /// destroy-component jobs.
    /// </summary>
    public static void ResetTransparency() // global color scheme, same for all aiplayers as enemy
    {
        foreach (KeyValuePair<int, TerrainJobCutTree> entry in TerrainJobsCutTree)
        {
            entry.Value.ResetTransparency();
        }
        foreach (KeyValuePair<int, TerrainJobCutPlant> entry in TerrainJobsCutPlant)
        {
            entry.Value.ResetTransparency();
        }
        foreach (KeyValuePair<int, TerrainJobHuntAnimal> entry in TerrainJobsHuntAnimal)
        {
            entry.Value.ResetTransparency();
        }            
        foreach (KeyValuePair<int, TerrainJobMineBlock> entry in TerrainJobsMineBlock)
        {
            entry.Value.ResetTransparency();
        }       
        foreach (KeyValuePair<int, TerrainJobDestroyBuildComponent> entry in TerrainJobsDestroyBuildComponent)
        {
            entry.Value.ResetTransparency();
        }
    }

  
    // CUT TREE CREATE
    // CLIENT
    public static void NTSendCreateTerrainJobCutTreesClient(List<TerrainTree> terrainTrees)
    {
        // Client side of cut-tree creation. Copies each selected tree's identity ID into the
        // request in list order, so the server's reply arrays line up index for index with this
        // list. No owner is set here; the server method receives the owner ID as a separate
        // argument.
        NTS_TerrainJobCutTreeCreate n = new NTS_TerrainJobCutTreeCreate();

        n.NTIdentityIDsTrees = new int[terrainTrees.Count];

        for (int i = 0; i < terrainTrees.Count; i++)
        {
            n.NTIdentityIDsTrees[i] = terrainTrees[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobCutTreeCreateClient(n); 
    }
    // SERVER
    public static void NTTerrainJobsCutTreeCreateServer(NTS_TerrainJobCutTreeCreate ntsCR, int ownerID)
    {
        // Server side of cut-tree creation. The reply copies every requested tree ID and sets one
        // result byte per index, so the client can report or rebuild each entry at the same
        // position. Job ID slots for rejected entries stay 0. The checks run in a fixed order:
        // cap, missing tree, existing job, then instant build. The first check that fails decides
        // the byte.
        NTS_TerrainJobCutTreeCreate nts = new NTS_TerrainJobCutTreeCreate();

        nts.OwnerID = ownerID;
        nts.NTIdentityIDsJobs = new int[ntsCR.NTIdentityIDsTrees.Length];
        nts.NTIdentityIDsTrees = new int[ntsCR.NTIdentityIDsTrees.Length];
        nts.Types = new byte[ntsCR.NTIdentityIDsTrees.Length];

        // The cap counts only this owner's existing jobs plus those created earlier in this batch.
        // Example: MAX_JOBS_CUTTREE is 10, the owner has 8 jobs, and 5 valid trees are requested.
        // Entries 0 and 1 become jobs; then 8 + 2 reaches 10, and entries 2 to 4 get MAX_COUNT.
        // This holds even for a missing tree, because the cap test comes before the null test.
        int terrainJobsCutTreeCount = GetTerrainJobsCutTreeCount(ownerID);
        int createdCount = 0;

        for (int i = 0; i < ntsCR.NTIdentityIDsTrees.Length; i++)
        {
            nts.NTIdentityIDsTrees[i] = ntsCR.NTIdentityIDsTrees[i];
            TerrainTree t = NTIdentityManager.GetObjectAs<TerrainTree>(ntsCR.NTIdentityIDsTrees[i]);
           
            if (terrainJobsCutTreeCount + createdCount >= Settings.MAX_JOBS_CUTTREE)
            {
                nts.Types[i] = (byte)TJ_CUT_TREE_CREATE_INVALID.MAX_COUNT;
                continue;
            }
            if (t == null)
            {
                nts.Types[i] = (byte)TJ_CUT_TREE_CREATE_INVALID.NO_TREE;
                continue;
            }
            TerrainJobCutTree terrainJobCutTree = CheckIfTerrainJobsCutTreeAlreadyExists(t);
            if (terrainJobCutTree != null)
            {                
                nts.Types[i] = (byte)TJ_CUT_TREE_CREATE_INVALID.ALREADY_EXISTS;
                continue;
            }
            // In instant-build debug mode the tree is destroyed at once on the server, and no job
            // or identity is made. createdCount is not increased, so instant entries do not use up
            // the cap. The INSTANT byte tells clients to destroy their own copy.
            if (DebugSettings.IS_INSTANT_BUILD)
            {
                nts.Types[i] = (byte)TJ_CUT_TREE_CREATE_INVALID.INSTANT;
                MainManager.TerrainManager.TerrainTreeManager.DestroyTerrainTreeServer(t);
                continue;
            }           
            createdCount++;          
            
            terrainJobCutTree = new TerrainJobCutTree();
            // A fresh identity is allocated on the server. Its ID goes back in NTIdentityIDsJobs,
            // so clients register the same job under the same ID.
            terrainJobCutTree.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainJobCutTree, ownerID);
            
            terrainJobCutTree.TerrainTree = t;
            // NTRefID is the tree's identity ID, the same key
            // CheckIfTerrainJobsCutTreeAlreadyExists uses. A tree repeated later in this batch is
            // therefore rejected as ALREADY_EXISTS.
            terrainJobCutTree.NTRefID = ntsCR.NTIdentityIDsTrees[i];
            terrainJobCutTree.Init();
            TerrainJobsCutTree.Add(terrainJobCutTree.NTRefID, terrainJobCutTree);
            nts.NTIdentityIDsJobs[i] = terrainJobCutTree.NTIdentity.ID;
            nts.Types[i] = (byte)TJ_CUT_TREE_CREATE_INVALID.VALID;
        }
      
        // Map point structures are updated once after the whole batch rather than per tree. This
        // runs even when nothing was created.
        AIMapPointStructureManager.ExecuteUpdate();
        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobCutTreeCreateServer(nts);
    }
    // CLIENT
    public static void NTTerrainJobCutTreeCreateClient(NTS_TerrainJobCutTreeCreate nts)
    {
        // Client side. Walks the server's result bytes by index. Rejections are only logged, and
        // INSTANT destroys the local tree. Any other value, which the server sets only as VALID,
        // builds the job through CreateNTIdentity with the server's job ID and owner instead of
        // allocating a new ID. The byte is cast to the private enum, so its member order must
        // match on both ends.
        for (int i = 0; i < nts.Types.Length; i++)
        {
            TJ_CUT_TREE_CREATE_INVALID r = (TJ_CUT_TREE_CREATE_INVALID)nts.Types[i];

            if (r == TJ_CUT_TREE_CREATE_INVALID.MAX_COUNT)
            {
                Log.Writeln(Log.NTERR, "TJ Cut tree max reached, ID: " + nts.NTIdentityIDsTrees[i]);
                continue;
            }
            if (r == TJ_CUT_TREE_CREATE_INVALID.ALREADY_EXISTS)
            {
                Log.Writeln(Log.NTERR, "TJ Cut tree already exists, ID: " + nts.NTIdentityIDsTrees[i]);
                continue;
            }
            if (r == TJ_CUT_TREE_CREATE_INVALID.NO_TREE)
            {
                Log.Writeln(Log.NTERR, "TJ Cut tree no tree, ID: " + nts.NTIdentityIDsTrees[i]);
                continue;
            }
            if (r == TJ_CUT_TREE_CREATE_INVALID.INSTANT)
            {
                MainManager.TerrainManager.TerrainTreeManager.DestroyTerrainTreeClient(NTIdentityManager.GetObjectAs<TerrainTree>(nts.NTIdentityIDsTrees[i]));
                continue;
            }
            TerrainTree treeClient = NTIdentityManager.GetObjectAs<TerrainTree>(nts.NTIdentityIDsTrees[i]);

            TerrainJobCutTree terrainJobCutTree = new TerrainJobCutTree();
            terrainJobCutTree.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTIdentityIDsJobs[i], terrainJobCutTree, nts.OwnerID); 
            terrainJobCutTree.TerrainTree = treeClient;
            terrainJobCutTree.NTRefID = nts.NTIdentityIDsTrees[i];
            terrainJobCutTree.Init();
            TerrainJobsCutTree.Add(terrainJobCutTree.NTRefID, terrainJobCutTree);
        }

        AIMapPointStructureManager.ExecuteUpdate();
    }

    // CUTTREE REMOVE
    // CLIENT
    public static void NTSendRemoveTerrainJobCutTreesClient(List<TerrainTree> terrainTrees)
    {
        // Client request to cancel cut-tree jobs. Jobs are identified by their trees' identity IDs
        // rather than by job IDs; the server maps each tree back to its job.
        NTS_TerrainJobCutTreeRemove n = new NTS_TerrainJobCutTreeRemove();

        n.NTIdentityIDs = new int[terrainTrees.Count];

        for (int i = 0; i < terrainTrees.Count; i++)
        {
            n.NTIdentityIDs[i] = terrainTrees[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobCutTreeRemoveClient(n);
    }

    // SERVER
    public static void NTSendRemoveTerrainJobCutTreesServer(NTS_TerrainJobCutTreeRemove nts, int ownerID)
    {
        // Server removal. A tree ID is skipped when the tree no longer resolves, has no job, or
        // its job belongs to a different owner, so an owner can only cancel its own jobs. No reply
        // is built here; the remaining jobs are passed to
        // BuildStructureManager.DestroyTerrainJobsServer.
        terrainJobsToDestroy.Clear();

        for (int i = 0; i < nts.NTIdentityIDs.Length; i++)
        {
            TerrainTree t = NTIdentityManager.GetObjectAs<TerrainTree>(nts.NTIdentityIDs[i]);
            if (t == null)
            {
                continue;
            }
            TerrainJobCutTree terrainJobCutTree = CheckIfTerrainJobsCutTreeAlreadyExists(t);        
            if (terrainJobCutTree == null)
            {
                continue;
            }
            if (terrainJobCutTree.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            terrainJobsToDestroy.Add(terrainJobCutTree);
        }

        BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
    }
    
    /// <summary>
    /// Scratch result list for the sorted cut-tree search. GetSortedTerrainJobsCutTreeList returns
    /// this same instance, so a caller that keeps the result must copy it before the next call
    /// clears and refills it.
    /// </summary>
    private static List<TerrainJobCutTree> terrainJobsCutTreeSearch = new List<TerrainJobCutTree>();
    /// <summary>
    /// Returns this owner's cut-tree jobs in the order TDistanceSearch holds them after SearchSL
    /// from the start block; each job is placed at its tree's block index. TDistanceSearch is
    /// static and shared by all four sorted searches. It is cleared before adding and again after
    /// reading, so it is empty for the next user.
    /// </summary>
    public static List<TerrainJobCutTree> GetSortedTerrainJobsCutTreeList(TerrainBlock terrainBlockStart, int ownerID)
    {        
        terrainJobsCutTreeSearch.Clear();
       
        TDistanceSearch.Clear();
      
        foreach (KeyValuePair<int, TerrainJobCutTree> entry in TerrainJobsCutTree)
        {
            if (entry.Value.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }            
            TDistanceSearch.Add(entry.Value, entry.Value.TerrainTree.TerrainBlock.TerrainBlockIndex);
        }
        
        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);
        
        foreach (TDistanceMember entry in TDistanceSearch.TDistanceMembers)
        {
            terrainJobsCutTreeSearch.Add((TerrainJobCutTree)entry.ReferencedObject);
        }         
        TDistanceSearch.Clear();
        return terrainJobsCutTreeSearch;
    }

    /// <summary>
    /// Cancels cut-tree jobs of every owner whose tree lies within radius of any tree in
    /// terrainTrees. Distances are compared squared to avoid square roots, and radiusSQRT holds
    /// radius squared. Example: radius 5 gives 25, so a tree 4 units away (16) is caught and one 6
    /// units away (36) is not. A tree exactly 5 away (25) is also not caught, because the test is
    /// strict.
    /// </summary>
    public static void RemoveTerrainJobsCutTeeDirectFromAnimalForestDefenseServer(List<TerrainTree> terrainTrees, float radius)
    {
        terrainJobsToDestroy.Clear();

        NpcJobManager.NpcJobFinishControllerServer.Clear();

        float radiusSQRT = radius * radius;
        foreach (KeyValuePair<int, TerrainJobCutTree> entry in TerrainJobsCutTree)
        {
            foreach(TerrainTree t in terrainTrees)
            {
                float distanceSQRT = Vector3.SqrMagnitude(entry.Value.TerrainTree.transform.position - t.transform.position);
                if (distanceSQRT < radiusSQRT)
                {
                    terrainJobsToDestroy.Add(entry.Value);
                }
            }
        }
        BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
        terrainJobsToDestroy.Clear();
    }

    // CUT PLANT CREATE
    // CLIENT
    public static void NTSendCreateTerrainJobCutPlantsClient(List<TerrainPlant> terrainPlants)
    {
        // Client request for cut-plant jobs. It has the same shape as the tree request: one plant
        // identity ID per list entry, in order.
        NTS_TerrainJobCutPlantCreate n = new NTS_TerrainJobCutPlantCreate();

        n.NTIdentityIDsPlants = new int[terrainPlants.Count];

        for (int i = 0; i < terrainPlants.Count; i++)
        {
            n.NTIdentityIDsPlants[i] = terrainPlants[i].NTIdentity.ID;         
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobCutPlantCreateClient(n);
    }
    // SERVER
    public static void NTTerrainJobsCutPlantCreateServer(NTS_TerrainJobCutPlantCreate ntsCR, int ownerID)
    {
        // Server side of cut-plant creation. It follows the same flow and cap arithmetic as the
        // tree version, with one extra check: a plant whose terrain zone owner check fails for
        // ownerID gets OTHER_OWNER. No AI map point update follows the batch.
        NTS_TerrainJobCutPlantCreate nts = new NTS_TerrainJobCutPlantCreate();

        nts.OwnerID = ownerID;
        nts.NTIdentityIDsJobs = new int[ntsCR.NTIdentityIDsPlants.Length];
        nts.NTIdentityIDsPlants = new int[ntsCR.NTIdentityIDsPlants.Length];
        nts.Types = new byte[ntsCR.NTIdentityIDsPlants.Length];

        int terrainJobsCutPlantCount = GetTerrainJobsCutPlantCount(ownerID);
        int createdCount = 0;

        for (int i = 0; i < ntsCR.NTIdentityIDsPlants.Length; i++)
        {
            nts.NTIdentityIDsPlants[i] = ntsCR.NTIdentityIDsPlants[i];
            TerrainPlant t = NTIdentityManager.GetObjectAs<TerrainPlant>(ntsCR.NTIdentityIDsPlants[i]);

            if (terrainJobsCutPlantCount + createdCount >= Settings.MAX_JOBS_CUTPLANT)
            {
                nts.Types[i] = (byte)TJ_CUT_PLANT_CREATE_INVALID.MAX_COUNT;
                continue;
            }
            if (t == null)
            {
                nts.Types[i] = (byte)TJ_CUT_PLANT_CREATE_INVALID.NO_PLANT;
                continue;
            }
            if (t.CheckTerrainZoneOwnerIDValid(ownerID) == false)
            {
                nts.Types[i] = (byte)TJ_CUT_PLANT_CREATE_INVALID.OTHER_OWNER;
                continue;
            }
            TerrainJobCutPlant terrainJobCutPlant = CheckIfTerrainJobsCutPlantAlreadyExists(t);
            if (terrainJobCutPlant != null)
            {               
                nts.Types[i] = (byte)TJ_CUT_PLANT_CREATE_INVALID.ALREADY_EXISTS;
                continue;
            }
            // Instant-build debug mode destroys the plant with the current game time and then runs
            // ExecuteTerrainChunkRecreation, the same pairing the client runs for an INSTANT
            // result. No job is made and the cap count is untouched.
            if (DebugSettings.IS_INSTANT_BUILD)
            {
                nts.Types[i] = (byte)TJ_CUT_PLANT_CREATE_INVALID.INSTANT;
                TerrainPlantManager.DestroyTerrainPlantServer(t, null, NTTimeManager.NTTimeGame);
                TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
                continue;
            }
            createdCount++;

            // With the fake-owner debug flag set, the job's identity is created under
            // DebugSettings.FAKE_OWNER_ID. Because ownerID itself is reassigned, later entries in
            // this batch use it too, while nts.OwnerID keeps the value set before the loop.
            if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
            {
                ownerID = DebugSettings.FAKE_OWNER_ID;
            }

            terrainJobCutPlant = new TerrainJobCutPlant();
            terrainJobCutPlant.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainJobCutPlant, ownerID);

            terrainJobCutPlant.TerrainPlant = t;
            terrainJobCutPlant.NTRefID = ntsCR.NTIdentityIDsPlants[i];
            terrainJobCutPlant.Init();
            TerrainJobsCutPlant.Add(terrainJobCutPlant.NTRefID, terrainJobCutPlant);
            nts.NTIdentityIDsJobs[i] = terrainJobCutPlant.NTIdentity.ID;           
            nts.Types[i] = (byte)TJ_CUT_PLANT_CREATE_INVALID.VALID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobCutPlantCreateServer(nts);
    }
    // CLIENT
    public static void NTTerrainJobCutPlantCreateClient(NTS_TerrainJobCutPlantCreate nts)
    {
        // Client side of cut-plant creation. Logs each rejection code, destroys the local plant
        // and rebuilds chunks for INSTANT, and otherwise registers the job under the server's job
        // ID and owner.
        for (int i = 0; i < nts.Types.Length; i++)
        {
            TJ_CUT_PLANT_CREATE_INVALID r = (TJ_CUT_PLANT_CREATE_INVALID)nts.Types[i];

            if (r == TJ_CUT_PLANT_CREATE_INVALID.MAX_COUNT)
            {
                Log.Writeln(Log.NTERR, "TJ Cut plant max reached, ID: " + nts.NTIdentityIDsPlants[i]);
                continue;
            }
            if (r == TJ_CUT_PLANT_CREATE_INVALID.ALREADY_EXISTS)
            {
                Log.Writeln(Log.NTERR, "TJ Cut plant already exists, ID: " + nts.NTIdentityIDsPlants[i]);
                continue;
            }
            if (r == TJ_CUT_PLANT_CREATE_INVALID.NO_PLANT)
            {
                Log.Writeln(Log.NTERR, "TJ Cut plant no plant, ID: " + nts.NTIdentityIDsPlants[i]);
                continue;
            }
            if (r == TJ_CUT_PLANT_CREATE_INVALID.OTHER_OWNER)
            {
                Log.Writeln(Log.NTERR, "TJ Cut plant other owner, ID: " + nts.NTIdentityIDsPlants[i]);
                continue;
            }
            if (r == TJ_CUT_PLANT_CREATE_INVALID.INSTANT)
            {
                TerrainPlantManager.DestroyTerrainPlantClient(NTIdentityManager.GetObjectAs<TerrainPlant>(nts.NTIdentityIDsPlants[i]), NTTimeManager.NTTimeGame);
                TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
                continue;
            }
            TerrainPlant plantClient = NTIdentityManager.GetObjectAs<TerrainPlant>(nts.NTIdentityIDsPlants[i]);

            TerrainJobCutPlant terrainJobCutPlant = new TerrainJobCutPlant();
            terrainJobCutPlant.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTIdentityIDsJobs[i], terrainJobCutPlant, nts.OwnerID);
            terrainJobCutPlant.TerrainPlant = plantClient;
            terrainJobCutPlant.NTRefID = nts.NTIdentityIDsPlants[i];
            terrainJobCutPlant.Init();
            TerrainJobsCutPlant.Add(terrainJobCutPlant.NTRefID, terrainJobCutPlant);
        }
    }
    
    // CUTPLANT REMOVE
    // CLIENT
    public static void NTSendRemoveTerrainJobCutPlantClient(List<TerrainPlant> terrainPlants)
    {
        // Client request to cancel cut-plant jobs, identified by plant identity IDs.
        NTS_TerrainJobCutPlantRemove n = new NTS_TerrainJobCutPlantRemove();

        n.NTIdentityIDs = new int[terrainPlants.Count];

        for (int i = 0; i < terrainPlants.Count; i++)
        {
            n.NTIdentityIDs[i] = terrainPlants[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobCutPlantRemoveClient(n);
    }

    // SERVER
    public static void NTSendRemoveTerrainJobCutPlantServer(NTS_TerrainJobCutPlantRemove nts, int ownerID)
    {
        // Server removal of cut-plant jobs. It uses the same three skips as the tree version:
        // missing plant, no job on it, or a job owned by someone else.
        terrainJobsToDestroy.Clear();

        for (int i = 0; i < nts.NTIdentityIDs.Length; i++)
        {
            TerrainPlant t = NTIdentityManager.GetObjectAs<TerrainPlant>(nts.NTIdentityIDs[i]);
            if (t == null)
            {
                continue;
            }
            TerrainJobCutPlant terrainJobCutPlant = CheckIfTerrainJobsCutPlantAlreadyExists(t);
            if (terrainJobCutPlant == null)
            {
                continue;
            }
            if (terrainJobCutPlant.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            terrainJobsToDestroy.Add(terrainJobCutPlant);
        }

        BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
    }

    /// <summary>
    /// Shared result list returned by GetSortedTerrainJobsCutPlantList. Copy it if it must outlive
    /// the next call.
    /// </summary>
    private static List<TerrainJobCutPlant> terrainJobsCutPlantSearch = new List<TerrainJobCutPlant>();
    /// <summary>
    /// Same distance search as the cut-tree version, with each job placed at its plant's terrain
    /// block index.
    /// </summary>
    public static List<TerrainJobCutPlant> GetSortedTerrainJobsCutPlantList(TerrainBlock terrainBlockStart, int ownerID)
    {
        terrainJobsCutPlantSearch.Clear();

        TDistanceSearch.Clear();

        foreach (KeyValuePair<int, TerrainJobCutPlant> entry in TerrainJobsCutPlant)
        {
            if (entry.Value.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            TDistanceSearch.Add(entry.Value, entry.Value.TerrainPlant.TerrainBlock.TerrainBlockIndex);
        }

        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);

        foreach (TDistanceMember entry in TDistanceSearch.TDistanceMembers)
        {
            terrainJobsCutPlantSearch.Add((TerrainJobCutPlant)entry.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return terrainJobsCutPlantSearch;
    }

    // MINE CREATE
    // CLIENT
    public static void NTSendTerrainJobMineBlocksCreateClient(List<TerrainBlock> terrainBlocks)
    {
        // Client request for mine jobs. Terrain blocks are referenced through GetTerrainBlockNTID
        // rather than an NTIdentity field, and the server resolves them back with
        // GetObjectAs<TerrainBlock>.
        NTS_TerrainJobMineBlocksCreate n = new NTS_TerrainJobMineBlocksCreate();

        n.NTIdentityIDsBlocks = new int[terrainBlocks.Count];

        for (int i = 0; i < terrainBlocks.Count; i++)
        {
            n.NTIdentityIDsBlocks[i] = NTIdentityManager.GetTerrainBlockNTID(terrainBlocks[i]);
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobMineBlocksCreateClient(n);
    }
    // SERVER
    private static List<TerrainBlock> terrainBlocksDestroyInstant0 = new List<TerrainBlock>();
    /// <summary>
    /// Scratch lists for instant-build mining. The first collects every cave block from all valid
    /// requests. The second holds the current batch, at most 200 blocks, sent to
    /// DestroyTerrainBlocksServer.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksDestroyInstant1 = new List<TerrainBlock>();
    /// <summary>
    /// Server side of mine creation. In instant-build mode no jobs are made and nothing is replied;
    /// cave blocks are destroyed directly and the method returns. Otherwise each requested block
    /// gets a result byte after the cap, missing block, mineability, existing job and construction
    /// checks. Accepted blocks become jobs covering either a mine cave or a single rock block.
    /// </summary>
    public static void NTTerrainJobsMineBlocksCreateServer(NTS_TerrainJobMineBlocksCreate ntsCR, int ownerID)
    {
        if (DebugSettings.IS_INSTANT_BUILD)
        {
            terrainBlocksDestroyInstant0.Clear();
            terrainBlocksDestroyInstant1.Clear();

            for (int i = 0; i < ntsCR.NTIdentityIDsBlocks.Length; i++)
            {
                TerrainBlock start = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsCR.NTIdentityIDsBlocks[i]);

                bool isMineCaveValid = false;
                TF.IsTerrainBlockValidMineCave(start, ref isMineCaveValid);
                  
                // A start block is skipped when it is missing, not a valid cave, or already
                // covered by a mine job. The existing-job lookup also checks the two blocks below
                // it.
                if (start == null || isMineCaveValid == false || CheckIfTerrainJobMineBlockAlreadyExists(start) != null)
                {
                    continue;
                }
                
                List<TerrainBlock> caveBlocks = TF.CreateTerrainBlocksMineCave(start);
                foreach (TerrainBlock t in caveBlocks)
                {
                    terrainBlocksDestroyInstant0.Add(t);
                }
            }

            // Destroys the collected blocks in batches of 200. A batch is flushed when it reaches
            // 200 or at the last index. Example: 450 blocks are flushed at indices 199, 399 and
            // 449, giving batches of 200, 200 and 50. An empty collection sends nothing.
            for (int i = 0; i < terrainBlocksDestroyInstant0.Count; i++)
            {
                terrainBlocksDestroyInstant1.Add(terrainBlocksDestroyInstant0[i]);
                if (terrainBlocksDestroyInstant1.Count == 200 || i == terrainBlocksDestroyInstant0.Count - 1)
                {
                    BuildStructureManager.DestroyTerrainBlocksServer(terrainBlocksDestroyInstant1);
                    terrainBlocksDestroyInstant1.Clear();
                }
            }
            return;
        }

        NTS_TerrainJobMineBlocksCreate nts = new NTS_TerrainJobMineBlocksCreate();
                     
        nts.OwnerID = ownerID;
        nts.NTIdentityIDsJobs = new int[ntsCR.NTIdentityIDsBlocks.Length];
        nts.NTIdentityIDsBlocks = new int[ntsCR.NTIdentityIDsBlocks.Length];
        nts.Types = new byte[ntsCR.NTIdentityIDsBlocks.Length];
                
        int terrainJobsMineBlockCount = GetTerrainJobsMineBlockCount(ownerID);
        int createdCount = 0;

        for (int i = 0; i < ntsCR.NTIdentityIDsBlocks.Length; i++)
        {
            nts.NTIdentityIDsBlocks[i] = ntsCR.NTIdentityIDsBlocks[i];
           
            TerrainBlock tStart = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsCR.NTIdentityIDsBlocks[i]);

            // Both mineability tests run before the null check. IsTerrainRockMineValid also
            // returns the rock block that a rock job will cover.
            bool isMineCaveValid = false;
            TF.IsTerrainBlockValidMineCave(tStart, ref isMineCaveValid);

            bool isTerrainRockMineValid = false;
            TerrainBlock rockBlock = TerrainRockManager.IsTerrainRockMineValid(tStart, ref isTerrainRockMineValid);

            if (terrainJobsMineBlockCount + createdCount >= Settings.MAX_JOBS_MINEBLOCKS)
            {
                nts.Types[i] = (byte)TJ_MINE_BLOCK_CREATE_INVALID.MAX_COUNT;
                continue;
            }
            if (tStart == null)
            {
                nts.Types[i] = (byte)TJ_MINE_BLOCK_CREATE_INVALID.NO_BLOCK;
                continue;
            }
            // An entry gets MINE_INVALID only when it is neither a valid cave nor a minable rock;
            // either one alone is enough.
            if (isMineCaveValid == false && isTerrainRockMineValid == false)
            {
                nts.Types[i] = (byte)TJ_MINE_BLOCK_CREATE_INVALID.MINE_INVALID;
                continue;
            }
            TerrainJobMineBlock terrainJobMineBlock = CheckIfTerrainJobMineBlockAlreadyExists(tStart);
            if (terrainJobMineBlock != null)
            {               
                nts.Types[i] = (byte)TJ_MINE_BLOCK_CREATE_INVALID.ALREADY_EXISTS;
                continue;
            }
            // Rejects blocks that lie under a build component which needs and blocks terrain; see
            // CheckIfBlockIsValidUnderConstruction.
            if (CheckIfBlockIsValidUnderConstruction(tStart) == false)
            {
                nts.Types[i] = (byte)TJ_MINE_BLOCK_CREATE_INVALID.INVALID;
                continue;
            }
            createdCount++;
            
            terrainJobMineBlock = new TerrainJobMineBlock();
            terrainJobMineBlock.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainJobMineBlock, ownerID);
           
            terrainJobMineBlock.TerrainBlockIndicator = tStart;

            // Chooses the blocks the job covers. A cave is used only when the cave test passes and
            // the rock test fails. Every other accepted case, including both tests passing, covers
            // just the rock block, with true as the second argument. Example: cave valid and rock
            // valid gives a one-block rock job.
            if (isMineCaveValid == true && isTerrainRockMineValid == false)
            {
                terrainJobMineBlock.AddTerrainBlocks(new List<TerrainBlock>(TF.CreateTerrainBlocksMineCave(tStart)), false);
            }
            else
            {
                terrainJobMineBlock.AddTerrainBlocks(new List<TerrainBlock> { rockBlock }, true);
            }     
            
            // The key is the indicator block's NTID, the same value the client sent, so
            // CheckIfTerrainJobMineBlockAlreadyExists finds this job from that block.
            terrainJobMineBlock.NTRefID = NTIdentityManager.GetTerrainBlockNTID(terrainJobMineBlock.TerrainBlockIndicator);
            terrainJobMineBlock.Init();
            TerrainJobsMineBlock.Add(terrainJobMineBlock.NTRefID, terrainJobMineBlock);
            nts.NTIdentityIDsJobs[i] = terrainJobMineBlock.NTIdentity.ID;                       
            nts.Types[i] = (byte)TJ_MINE_BLOCK_CREATE_INVALID.VALID;            
        }

        // After the batch, map points and terrain mesh chunks are updated once, and then the reply
        // goes out.
        AIMapPointStructureManager.ExecuteUpdate();
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobMineBlocksCreateeServer(nts);
    }
    // CLIENT
    public static void NTTerrainJobMineBlocksCreateClient(NTS_TerrainJobMineBlocksCreate nts)
    {
        // Client side of mine creation. Rejections are logged. For the rest, only the indicator
        // block ID and job ID arrive, so the client recomputes cave and rock validity from its own
        // terrain. It then builds the block list by the same rule the server used.
        for (int i = 0; i < nts.Types.Length; i++)
        {
            TJ_MINE_BLOCK_CREATE_INVALID r = (TJ_MINE_BLOCK_CREATE_INVALID)nts.Types[i];

            if (r == TJ_MINE_BLOCK_CREATE_INVALID.MAX_COUNT)
            {
                Log.Writeln(Log.NTERR, "TJ Mine Block max reached, ID: " + nts.NTIdentityIDsBlocks[i]);
                continue;
            }
            if (r == TJ_MINE_BLOCK_CREATE_INVALID.ALREADY_EXISTS)
            {
                Log.Writeln(Log.NTERR, "TJ Mine Block already exists, ID: " + nts.NTIdentityIDsBlocks[i]);
                continue;
            }
            if (r == TJ_MINE_BLOCK_CREATE_INVALID.MINE_INVALID)
            {
                Log.Writeln(Log.NTERR, "TJ Mine block invalid, ID: " + nts.NTIdentityIDsBlocks[i]);
                continue;
            }
            if (r == TJ_MINE_BLOCK_CREATE_INVALID.NO_BLOCK)
            {
                Log.Writeln(Log.NTERR, "TJ Mine block no block, ID: " + nts.NTIdentityIDsBlocks[i]);
                continue;
            }
            if (r == TJ_MINE_BLOCK_CREATE_INVALID.INVALID)
            {
                Log.Writeln(Log.NTERR, "TJ Mine block invalid, ID: " + nts.NTIdentityIDsBlocks[i]);
                continue;
            }
            TerrainBlock tStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityIDsBlocks[i]);

            bool isMineCaveValid = false;
            TF.IsTerrainBlockValidMineCave(tStart, ref isMineCaveValid);

            bool isTerrainRockMineValid = false;
            TerrainBlock rockBlock = TerrainRockManager.IsTerrainRockMineValid(tStart, ref isTerrainRockMineValid);

            TerrainJobMineBlock terrainJobMineBlock = new TerrainJobMineBlock();
            terrainJobMineBlock.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTIdentityIDsJobs[i], terrainJobMineBlock, nts.OwnerID);

            terrainJobMineBlock.TerrainBlockIndicator = tStart;

            if (isMineCaveValid == true && isTerrainRockMineValid == false)
            {
                terrainJobMineBlock.AddTerrainBlocks(new List<TerrainBlock>(TF.CreateTerrainBlocksMineCave(tStart)), false);
            }
            else
            {
                terrainJobMineBlock.AddTerrainBlocks(new List<TerrainBlock> { rockBlock }, true);
            }
            
            terrainJobMineBlock.NTRefID = nts.NTIdentityIDsBlocks[i];
            terrainJobMineBlock.Init();
            TerrainJobsMineBlock.Add(terrainJobMineBlock.NTRefID, terrainJobMineBlock);          
        }
        AIMapPointStructureManager.ExecuteUpdate();      
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
    }

    // MINECAVE REMOVE
    // CLIENT
    public static void NTSendTerrainJobMineBlocksRemoveClient(List<TerrainBlock> terrainBlocks)
    {
        // Client request to cancel mine jobs, identified by terrain block NTID.
        NTS_TerrainJobMineBlocksRemove n = new NTS_TerrainJobMineBlocksRemove();

        n.NTIdentityIDs = new int[terrainBlocks.Count];

        for (int i = 0; i < terrainBlocks.Count; i++)
        {
            n.NTIdentityIDs[i] = NTIdentityManager.GetTerrainBlockNTID(terrainBlocks[i]);
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobMineBlocksRemoveClient(n);
    }

    // SERVER
    public static void NTTerrainJobMineBlocksRemoveServer(NTS_TerrainJobMineBlocksRemove nts, int ownerID)
    {
        // Server removal of mine jobs. The lookup also matches a job keyed on either of the two
        // blocks below the given block, so a request naming a block up to two steps above the
        // indicator still finds the job. Ownership is checked as in the other remove handlers.
        terrainJobsToDestroy.Clear();
        
        for (int i = 0; i < nts.NTIdentityIDs.Length; i++)
        {
            TerrainBlock t = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityIDs[i]);
            if (t == null)
            {
                continue;
            }
            TerrainJobMineBlock terrainJobsMineBlock = CheckIfTerrainJobMineBlockAlreadyExists(t);
            if (terrainJobsMineBlock == null)
            {
                continue;
            }
            if (terrainJobsMineBlock.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            terrainJobsToDestroy.Add(terrainJobsMineBlock);
        }
                      
        BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
    }
    
    /// <summary>
    /// Shared result list returned by GetSortedTerrainJobsMineBlockList. Copy it if it must outlive
    /// the next call.
    /// </summary>
    private static List<TerrainJobMineBlock> terrainJobsMineBlockSearch = new List<TerrainJobMineBlock>();
    /// <summary>
    /// Orders this owner's mine jobs by their indicator block, not by the blocks in each job's
    /// list.
    /// </summary>
    public static List<TerrainJobMineBlock> GetSortedTerrainJobsMineBlockList(TerrainBlock terrainBlockStart, int ownerID)
    {
        terrainJobsMineBlockSearch.Clear();
        
        TDistanceSearch.Clear();

        foreach (KeyValuePair<int, TerrainJobMineBlock> entry in TerrainJobsMineBlock)
        {
            if (entry.Value.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            TDistanceSearch.Add(entry.Value, entry.Value.TerrainBlockIndicator.TerrainBlockIndex);
        }
       
        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);
      
        foreach (TDistanceMember entry in TDistanceSearch.TDistanceMembers)
        {
            terrainJobsMineBlockSearch.Add((TerrainJobMineBlock)entry.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return terrainJobsMineBlockSearch;
    }


    // HUNT ANIMAL
    // CLIENT
    public static void NTSendCreateTerrainJobHuntAnimalClient(List<Animal> animals)
    {
        // Client request for hunt jobs, with one animal identity ID per entry.
        NTS_TerrainJobHuntAnimalCreate n = new NTS_TerrainJobHuntAnimalCreate();

        n.NTIdentityIDsAnimals = new int[animals.Count];

        for (int i = 0; i < animals.Count; i++)
        {
            n.NTIdentityIDsAnimals[i] = animals[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobHuntAnimalCreateClient(n);
    }
    // SERVER
    public static void NTTerrainJobsHuntAnimalCreateServer(NTS_TerrainJobHuntAnimalCreate ntsCR, int ownerID)
    {
        // Server side of hunt creation. The checks run in this order: cap, missing animal,
        // existing job, dead, then IsTerrainJobAnimalHuntValid. The first failure sets the entry's
        // byte. The job key is the animal's identity ID. There is no instant-build branch, and no
        // map point update or chunk rebuild follows.
        NTS_TerrainJobHuntAnimalCreate nts = new NTS_TerrainJobHuntAnimalCreate();

        nts.OwnerID = ownerID;
        nts.NTIdentityIDsJobs = new int[ntsCR.NTIdentityIDsAnimals.Length];
        nts.NTIdentityIDsAnimals = new int[ntsCR.NTIdentityIDsAnimals.Length];
        nts.Types = new byte[ntsCR.NTIdentityIDsAnimals.Length];

        int createdCount = 0;
        int terrainJobHuntAnimalCount = GetTerrainJobsHuntAnimalCount(ownerID);

        for (int i = 0; i < ntsCR.NTIdentityIDsAnimals.Length; i++)
        {
            nts.NTIdentityIDsAnimals[i] = ntsCR.NTIdentityIDsAnimals[i];
            Animal a = NTIdentityManager.GetObjectAs<Animal>(ntsCR.NTIdentityIDsAnimals[i]);

            if (terrainJobHuntAnimalCount + createdCount >= Settings.MAX_JOBS_HUNTANIMALS)
            {
                nts.Types[i] = (byte)TJ_HUNT_ANIMAL_CREATE_INVALID.MAX_COUNT;
                continue;
            }
            if (a == null)
            {
                nts.Types[i] = (byte)TJ_HUNT_ANIMAL_CREATE_INVALID.NO_ANIMAL;
                continue;
            }
            TerrainJobHuntAnimal terrainJobHuntAnimal = CheckIfTerrainJobsHuntAnimalAlreadyExists(a);
            if (terrainJobHuntAnimal != null)
            {
                nts.Types[i] = (byte)TJ_HUNT_ANIMAL_CREATE_INVALID.ALREADY_EXISTS;
                continue;
            }
            if (a.AnimalStatusController.IsDead())
            {
                nts.Types[i] = (byte)TJ_HUNT_ANIMAL_CREATE_INVALID.IS_DEAD;
                continue;
            }
            if (IsTerrainJobAnimalHuntValid(a) == false)
            {
                nts.Types[i] = (byte)TJ_HUNT_ANIMAL_CREATE_INVALID.IS_INVALID;
                continue;
            }
            createdCount++;         

            terrainJobHuntAnimal = new TerrainJobHuntAnimal();
            terrainJobHuntAnimal.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainJobHuntAnimal, ownerID);
            
            terrainJobHuntAnimal.Animal = a;
            terrainJobHuntAnimal.NTRefID = ntsCR.NTIdentityIDsAnimals[i];
            terrainJobHuntAnimal.Init();
            TerrainJobsHuntAnimal.Add(terrainJobHuntAnimal.NTRefID, terrainJobHuntAnimal);            
            nts.NTIdentityIDsJobs[i] = terrainJobHuntAnimal.NTIdentity.ID;              
            nts.Types[i] = (byte)TJ_HUNT_ANIMAL_CREATE_INVALID.VALID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobHuntAnimalCreateServer(nts);
    }

    /// <summary>
    /// An animal cannot be hunted when it is null, a pet, or cage locked. The create handler tests
    /// for null and death separately before calling this, so the null test here only matters for
    /// other callers.
    /// </summary>
    public static bool IsTerrainJobAnimalHuntValid(Animal animal)
    {
        if (animal == null || animal.LinkedCreatureStatusController.IsPet() || animal.LinkedCreatureStatusController.IsCageLocked())
        {
            return false;
        }
        return true;
    }

    // CLIENT
    public static void NTTerrainJobHuntAnimalCreateClient(NTS_TerrainJobHuntAnimalCreate nts)
    {
        // Client side of hunt creation. Logs the five rejection codes and registers the remaining
        // entries under the server's job ID and owner.
        for (int i = 0; i < nts.Types.Length; i++)
        {
            TJ_HUNT_ANIMAL_CREATE_INVALID r = (TJ_HUNT_ANIMAL_CREATE_INVALID)nts.Types[i];
      
            if (r == TJ_HUNT_ANIMAL_CREATE_INVALID.MAX_COUNT)
            {
                Log.Writeln(Log.NTERR, "TJ Hunt Animal max reached, ID: " + nts.NTIdentityIDsAnimals[i]);
                continue;
            }
            if (r == TJ_HUNT_ANIMAL_CREATE_INVALID.ALREADY_EXISTS)
            {
                Log.Writeln(Log.NTERR, "TJ Hunt Animal already exists, ID: " + nts.NTIdentityIDsAnimals[i]);
                continue;
            }
            if (r == TJ_HUNT_ANIMAL_CREATE_INVALID.NO_ANIMAL)
            {
                Log.Writeln(Log.NTERR, "TJ Hunt Animal no animal, ID: " + nts.NTIdentityIDsAnimals[i]);
                continue;
            }                     
            if (r == TJ_HUNT_ANIMAL_CREATE_INVALID.IS_DEAD)
            {
                Log.Writeln(Log.NTERR, "TJ Hunt Animal animal dead, ID: " + nts.NTIdentityIDsAnimals[i]);
                continue;
            }
            if (r == TJ_HUNT_ANIMAL_CREATE_INVALID.IS_INVALID)
            {
                Log.Writeln(Log.NTERR, "TJ Hunt Animal invalid, ID: " + nts.NTIdentityIDsAnimals[i]);
                continue;
            }
            Animal a = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDsAnimals[i]);

            TerrainJobHuntAnimal terrainJobHuntAnimal = new TerrainJobHuntAnimal();
            terrainJobHuntAnimal.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTIdentityIDsJobs[i], terrainJobHuntAnimal, nts.OwnerID);
          
            terrainJobHuntAnimal.Animal = a;
            terrainJobHuntAnimal.NTRefID = nts.NTIdentityIDsAnimals[i];
            terrainJobHuntAnimal.Init();
            TerrainJobsHuntAnimal.Add(terrainJobHuntAnimal.NTRefID, terrainJobHuntAnimal);           
        }
    }
   
    // TERRAINJOB HUNTANIMAL REMOVE
    // CLIENT
    public static void NTSendRemoveTerrainJobHuntAnimalClient(List<Animal> animals)
    {
        // Client request to cancel hunt jobs, identified by animal identity ID.
        NTS_TerrainJobHuntAnimalRemove n = new NTS_TerrainJobHuntAnimalRemove();

        n.NTIdentityIDs = new int[animals.Count];

        for (int i = 0; i < animals.Count; i++)
        {
            n.NTIdentityIDs[i] = animals[i].NTIdentity.ID;
        }
        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobHuntAnimalRemoveClient(n);
    }
    // SERVER
    public static void NTSendRemoveTerrainJobHuntAnimalServer(NTS_TerrainJobHuntAnimalRemove nts, int ownerID)
    {
        // Server removal of hunt jobs. Skips missing animals, animals without a job, and jobs of
        // other owners.
        terrainJobsToDestroy.Clear();

        for (int i = 0; i < nts.NTIdentityIDs.Length; i++)
        {
            Animal a = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDs[i]);
            if (a == null)
            {
                continue;
            }
            TerrainJobHuntAnimal terrainJobHuntAnimal = CheckIfTerrainJobsHuntAnimalAlreadyExists(a);
            if (terrainJobHuntAnimal == null)
            {
                continue;
            }
            if (terrainJobHuntAnimal.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            terrainJobsToDestroy.Add(terrainJobHuntAnimal);
        }

        BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
    }

    /// <summary>
    /// Called for a killed animal. Removes its hunt job directly through DestroyTerrainJob instead
    /// of BuildStructureManager, which the remove handlers use. Does nothing when the animal has no
    /// job.
    /// </summary>
    public static void TryDestroyTerrainJobHuntFromKill(Animal animal)
    {
        TerrainJobHuntAnimal terrainJob = CheckIfTerrainJobsHuntAnimalAlreadyExists(animal);
        if (terrainJob != null)
        {
            DestroyTerrainJob(terrainJob);
        }
    }

    private static List<TerrainJobHuntAnimal> terrainJobsHuntAnimalSearch = new List<TerrainJobHuntAnimal>();
    /// <summary>
    /// Orders this owner's hunt jobs by each animal's current terrain block. An animal whose move
    /// controller returns no block is left out, so the list can be shorter than the owner's job
    /// count.
    /// </summary>
    public static List<TerrainJobHuntAnimal> GetSortedTerrainJobsHuntAnimalList(TerrainBlock terrainBlockStart, int ownerID)
    {
        terrainJobsHuntAnimalSearch.Clear();

        TDistanceSearch.Clear();

        foreach (KeyValuePair<int, TerrainJobHuntAnimal> entry in TerrainJobsHuntAnimal)
        {
            if (entry.Value.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            TerrainBlock tAnimal = entry.Value.Animal.AnimalMoveController.GetCurrentTerrainBlock();
            if (tAnimal != null)
            {
                TDistanceSearch.Add(entry.Value, tAnimal.TerrainBlockIndex);
            }            
        }

        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);

        foreach (TDistanceMember entry in TDistanceSearch.TDistanceMembers)
        {
            terrainJobsHuntAnimalSearch.Add((TerrainJobHuntAnimal)entry.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return terrainJobsHuntAnimalSearch;
    }

    // CLIENT
    public static void NTSendTerrainJobDestroyBuildComponentCreateClient(List<BuildComponentBase> builcComponents)
    {
        // Client request to destroy build components. Type 0 is set here; the replace request
        // reuses this message class and send call with Type 1.
        NTS_TerrainJobDestroyBuildComponentCreate n = new NTS_TerrainJobDestroyBuildComponentCreate();

        n.NTIdentityIDsBuildComponents = new int[builcComponents.Count];
        
        n.Type = (byte)0;

        for (int i = 0; i < builcComponents.Count; i++)
        {
            n.NTIdentityIDsBuildComponents[i] = builcComponents[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobDestroyBuildComponentCreateClient(n);
    }

    /// <summary>
    /// Scratch lists for the destroy and replace create handlers. Finished components become jobs;
    /// pre components are handled separately. Both lists are cleared at the start of each handler.
    /// </summary>
    private static List<BuildComponent> buildComponentsFound = new List<BuildComponent>();
    private static List<BuildComponentPre> buildComponentsPreFound = new List<BuildComponentPre>();
    // SERVER
    public static void NTTerrainJobDestroyBuildComponentCreateServer(NTS_TerrainJobDestroyBuildComponentCreate ntsCR, int ownerID)
    {        
        // Server side of destroy-component creation. A requested component is skipped when it is
        // missing, not allowed for this owner, too hot, forbidden, blocked, or already holding a
        // destroy or replace job. The remaining components are sorted into pre and finished
        // components. Skipped components get no result; the reply lists only jobs actually
        // created.
        buildComponentsFound.Clear();
        buildComponentsPreFound.Clear();

        for (int i = 0; i < ntsCR.NTIdentityIDsBuildComponents.Length; i++)
        {
            BuildComponentBase b = NTIdentityManager.GetObjectAs<BuildComponentBase>(ntsCR.NTIdentityIDsBuildComponents[i]);
            if (b == null)
            {
                continue;
            }         
            
            // aiplayers only
            if (AIPlayerManager.IsBuildComponentDestroyAllowed(b.NTIdentity.OwnerID, ownerID) == false)
            {
                continue;
            }
            // These three helpers receive b as BuildComponent, which is null for a pre component.
            // Each helper returns false for null, so pre components pass all three checks.
            if (IsBuildComponentTooHotToForDestroyJob(b as BuildComponent))
            {
                continue;
            }
            if (IsBuildComponentDestroyForbidden(b as BuildComponent))
            {
                continue;
            }
            if (IsBuildComponentDestroyJobBlocked(b as BuildComponent))
            {
                continue;
            }

            TerrainJobBase terrainJobDestroyBuildComponent = CheckIfTerrainJobBuildComponentAlreadyExists(b);
            if (terrainJobDestroyBuildComponent != null)
            {
                continue;
            }

            if (b is BuildComponentPre)
            {
                buildComponentsPreFound.Add((BuildComponentPre)b);
            }
            if (b is BuildComponent)
            {
                buildComponentsFound.Add((BuildComponent)b);
            }
        }

        // Instant-build debug mode destroys pre and finished components at once and creates no
        // jobs.
        if (DebugSettings.IS_INSTANT_BUILD)
        {
            BuildStructureManager.DestroyBuildComponentsAndPresServer(buildComponentsPreFound, buildComponentsFound);
            return;
        }

        // Pre components are destroyed right away and never get a job. This happens even when no
        // finished components were found.
        if (buildComponentsPreFound.Count != 0)
        {
            BuildStructureManager.DestroyBuildComponentsPreServer(buildComponentsPreFound);
        }

        // With no finished components there is nothing to reply, so the method returns before
        // building a message.
        if (buildComponentsFound.Count == 0)
        {
            return;
        }
     
        NTS_TerrainJobDestroyBuildComponentCreate nts = new NTS_TerrainJobDestroyBuildComponentCreate();
        
        nts.OwnerID = ownerID;
        nts.Type = ntsCR.Type;
        nts.NTIdentityIDsJobs = new int[buildComponentsFound.Count];
        nts.NTIdentityIDsBuildComponents = new int[buildComponentsFound.Count];
        // Types is allocated to the right length, but no value is written, so every byte stays 0.
        // The client handler reads only the ID arrays.
        nts.Types = new byte[buildComponentsFound.Count];

        for (int i = 0; i < buildComponentsFound.Count; i++)
        {
            nts.NTIdentityIDsBuildComponents[i] = buildComponentsFound[i].NTIdentity.ID;
          
            TerrainJobDestroyBuildComponent terrainJobDestroyBuildComponent = new TerrainJobDestroyBuildComponent();
            terrainJobDestroyBuildComponent.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainJobDestroyBuildComponent, ownerID);

            terrainJobDestroyBuildComponent.BuildComponent = buildComponentsFound[i];
            terrainJobDestroyBuildComponent.NTRefID = buildComponentsFound[i].NTIdentity.ID; 
            terrainJobDestroyBuildComponent.Init();           
            TerrainJobsDestroyBuildComponent.Add(terrainJobDestroyBuildComponent.NTRefID, terrainJobDestroyBuildComponent);
            nts.NTIdentityIDsJobs[i] = terrainJobDestroyBuildComponent.NTIdentity.ID;

            // Checks whether an NPC already holds a lock on the component. This runs after the new
            // job is in TerrainJobsDestroyBuildComponent, and a non-null finish reason ends that
            // NPC's current job on the server.
            if (buildComponentsFound[i].IsLocked() == true)
            {
                Npc npc = buildComponentsFound[i].GetLockedObject() as Npc;
                if (npc != null)
                {
                    JobFinishReason jobFinishReason = npc.NpcJobController.CheckJobAlreadyValid();
                    if (jobFinishReason != null)
                    {
                        NpcJobManager.FinishJobServer(npc, jobFinishReason);
                    }
                }
            }            
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobDestroyBuildComponentCreateServer(nts);
    }
    // CLIENT
    public static void NTTerrainJobDestroyBuildComponentCreateClient(NTS_TerrainJobDestroyBuildComponentCreate nts)
    {
        // Client side of destroy-component creation. The server lists only accepted components, so
        // each is registered without further checks under the server's job ID. Its key is read
        // back from the resolved component's identity.
        for (int i = 0; i < nts.NTIdentityIDsBuildComponents.Length; i++)
        {               
            TerrainJobDestroyBuildComponent terrainJobDestroyBuildComponent = new TerrainJobDestroyBuildComponent();
            terrainJobDestroyBuildComponent.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTIdentityIDsJobs[i], terrainJobDestroyBuildComponent, nts.OwnerID);
           
            terrainJobDestroyBuildComponent.BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDsBuildComponents[i]);
            terrainJobDestroyBuildComponent.NTRefID = terrainJobDestroyBuildComponent.BuildComponent.NTIdentity.ID; 
            terrainJobDestroyBuildComponent.Init();           
            TerrainJobsDestroyBuildComponent.Add(terrainJobDestroyBuildComponent.NTRefID, terrainJobDestroyBuildComponent);       
        }
    }

    // CLIENT
    public static void NTSendTerrainJobDestroyBuildComponentRemoveClient(List<BuildComponentBase> buildComponentBases)
    {
        // Client request to cancel destroy jobs. Type 0 sets it apart from the replace cancel,
        // which uses the same message class and send call with Type 1.
        NTS_TerrainJobDestroyBuildComponentRemove n = new NTS_TerrainJobDestroyBuildComponentRemove();
        
        n.NTIdentityIDs = new int[buildComponentBases.Count];
        
        n.Type = (byte)0;

        for (int i = 0; i < buildComponentBases.Count; i++)
        {
            n.NTIdentityIDs[i] = buildComponentBases[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobDestroyBuildComponentRemoveClient(n);
    }

    // SERVER
    public static void NTTerrainJobDestroyBuildComponentRemoveServer(NTS_TerrainJobDestroyBuildComponentRemove nts, int ownerID)
    {
        // Server removal of destroy jobs. It looks only in the destroy dictionary, so a component
        // that has a replace job is skipped here.
        terrainJobsToDestroy.Clear();
        
        for (int i = 0; i < nts.NTIdentityIDs.Length; i++)
        {
            BuildComponentBase b = NTIdentityManager.GetObjectAs<BuildComponentBase>(nts.NTIdentityIDs[i]);
            if (b == null)
            {
                continue;
            }
            
            TerrainJobDestroyBuildComponent terrainJobDestroyBuildComponent = CheckIfTerrainJobDestroyBuildComponentAlreadyExists(b);
            if (terrainJobDestroyBuildComponent == null)
            {
                continue;
            }
            if (terrainJobDestroyBuildComponent.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            terrainJobsToDestroy.Add(terrainJobDestroyBuildComponent);          
        }
        BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
    }

    /// <summary>
    /// Shared result list returned by GetSortedTerrainJobsDestroyBuildComponentList. Copy it if it
    /// must outlive the next call.
    /// </summary>
    private static List<TerrainJobDestroyBuildComponent> terrainJobsDestroyBuildComponentSearch = new List<TerrainJobDestroyBuildComponent>();
    
    /// <summary>
    /// Orders this owner's destroy jobs by the component's own terrain block index, which is cast
    /// to Vector3 for TDistanceSearch.Add.
    /// </summary>
    public static List<TerrainJobDestroyBuildComponent> GetSortedTerrainJobsDestroyBuildComponentList(TerrainBlock terrainBlockStart, int ownerID)
    {
        terrainJobsDestroyBuildComponentSearch.Clear();
        
        TDistanceSearch.Clear();

        foreach (KeyValuePair<int, TerrainJobDestroyBuildComponent> entry in TerrainJobsDestroyBuildComponent)
        {
            if (entry.Value.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            TDistanceSearch.Add(entry.Value, (Vector3)entry.Value.BuildComponent.TerrainBlock.TerrainBlockIndex);
        }

        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);
       
        foreach (TDistanceMember entry in TDistanceSearch.TDistanceMembers)
        {
            terrainJobsDestroyBuildComponentSearch.Add((TerrainJobDestroyBuildComponent)entry.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return terrainJobsDestroyBuildComponentSearch;
    }

    /// <summary>
    /// Removes a component's destroy job, if it has one. It uses the same BuildStructureManager
    /// path as the remove handlers, with a fresh one-element list rather than the shared
    /// terrainJobsToDestroy.
    /// </summary>
    public static void TryDestroyTerrainJobDestroyBuildComponenServer(BuildComponent buildComponent)
    {
        TerrainJobDestroyBuildComponent terrainJobDestroyBuildComponent = CheckIfTerrainJobDestroyBuildComponentAlreadyExists(buildComponent);

        if (terrainJobDestroyBuildComponent != null)
        {
            List<TerrainJobBase> terrainJobBases = new List<TerrainJobBase>();
            terrainJobBases.Add(terrainJobDestroyBuildComponent);
            BuildStructureManager.DestroyTerrainJobsServer(terrainJobBases);
        }
    }

    /// <summary>
    /// Returns false for null, so pre components, which the create handler passes in as null, are
    /// never rejected as too hot.
    /// </summary>
    public static bool IsBuildComponentTooHotToForDestroyJob(BuildComponent b)
    {
        if (b == null)
        {
            return false;
        }
        return b.BuildComponentStatusController.IsTooHotForDestroyJob();
    }

    /// <summary>
    /// Only nests that are not abandoned are protected. Null and every other type return false,
    /// because the is test fails on null.
    /// </summary>
    public static bool IsBuildComponentDestroyForbidden(BuildComponent b)
    {
        if (b is BuildComponentNest && ((BuildComponentNest)b).IsAbandoned == false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Null returns false, as in the too-hot check.
    /// </summary>
    public static bool IsBuildComponentDestroyJobBlocked(BuildComponent b)
    {
        if (b == null)
        {
            return false;
        }
        return b.IsDestroyJobControllerBlocked();
    }


    // REPLACE BUILDCOMPONENT CREATE
    // CLIENT
    public static void NTSendTerrainJobReplaceBuildComponentCreateClient(List<BuildComponentBase> builcComponents)
    {
        // Client request for replace jobs. The material and color pairs come from
        // BuildWallManager's current replace selection, Type is 1, and Priority is the
        // material-replace setting. The server forwards all of these, so clients can derive the
        // same replacement item.
        NTS_TerrainJobDestroyBuildComponentCreate n = new NTS_TerrainJobDestroyBuildComponentCreate();
       
        n.MaterialID0 = BuildWallManager.CurrentReplaceMat0;
        n.ColorID0 = BuildWallManager.CurrentReplaceColor0;
        n.MaterialID1 = BuildWallManager.CurrentReplaceMat1;
        n.ColorID1 = BuildWallManager.CurrentReplaceColor1;

        n.NTIdentityIDsBuildComponents = new int[builcComponents.Count];

        n.Type = (byte)1;
        n.Priority = Settings.PRIORITY_MATERIAL_REPLACE;

        for (int i = 0; i < builcComponents.Count; i++)
        {
            n.NTIdentityIDsBuildComponents[i] = builcComponents[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobDestroyBuildComponentCreateClient(n);
    }

    // SERVER
    public static void NTTerrainJobReplaceBuildComponentCreateServer(NTS_TerrainJobDestroyBuildComponentCreate ntsCR, int ownerID)
    {
        // Server side of replace creation. A component is skipped when it is missing, not allowed
        // for this owner, not a replaceable type, or already holding a destroy or replace job. It
        // is also skipped when it has no replacement item for the requested materials, or when
        // that item equals its current one. IsBuildComponentReplaceItem rejects pre components
        // first, so they never reach the found list.
        buildComponentsFound.Clear();
        buildComponentsPreFound.Clear(); // PRE SHOULD NOT GO HERE

        for (int i = 0; i < ntsCR.NTIdentityIDsBuildComponents.Length; i++)
        {
            BuildComponentBase b = NTIdentityManager.GetObjectAs<BuildComponentBase>(ntsCR.NTIdentityIDsBuildComponents[i]);
            if (b == null)
            {
                continue;
            }            
            // aiplayers only
            if (AIPlayerManager.IsBuildComponentReplaceyAllowed(b.NTIdentity.OwnerID, ownerID) == false)
            {
                continue;
            }
            if (IsBuildComponentReplaceItem(b) == false)
            {
                continue;
            }
            TerrainJobBase terrainJobReplaceBuildComponent = CheckIfTerrainJobBuildComponentAlreadyExists(b);
            if (terrainJobReplaceBuildComponent != null)
            {
                continue;
            }
            // The last argument is true here and in the later InitItem lookups;
            // IsBuildComponentReplaceAllowed passes false.
            ItemBuildComponent iB = BuildWallManager.GetItemBuildComponentReplace(b as BuildComponent, ntsCR.MaterialID0, ntsCR.ColorID0, ntsCR.MaterialID1, ntsCR.ColorID1, true);
            if (iB == null)
            {
                continue;
            }
            // A job is only made when the replacement item differs from the component's current
            // item.
            if (iB == b.ItemBuildComponent)
            {
                continue;
            }
            if (b is BuildComponent)
            {
                buildComponentsFound.Add((BuildComponent)b);
            }
        }

        if (buildComponentsFound.Count == 0)
        {
            return;
        }

        // The reply carries the materials, colors and priority so each client can call
        // GetItemBuildComponentReplace itself. Only IDs are sent, not the item.
        NTS_TerrainJobDestroyBuildComponentCreate nts = new NTS_TerrainJobDestroyBuildComponentCreate();

        nts.OwnerID = ownerID;
        nts.Type = ntsCR.Type;

        nts.MaterialID0 = ntsCR.MaterialID0;
        nts.ColorID0 = ntsCR.ColorID0;
        nts.MaterialID1 = ntsCR.MaterialID1;
        nts.ColorID1 = ntsCR.ColorID1;
        nts.Priority = ntsCR.Priority;

        nts.NTIdentityIDsJobs = new int[buildComponentsFound.Count];
        nts.NTIdentityIDsBuildComponents = new int[buildComponentsFound.Count];
        nts.Types = new byte[buildComponentsFound.Count];

        for (int i = 0; i < buildComponentsFound.Count; i++)
        {
            nts.NTIdentityIDsBuildComponents[i] = buildComponentsFound[i].NTIdentity.ID;
         
            TerrainJobReplaceBuildComponent terrainJobReplaceBuildComponent = new TerrainJobReplaceBuildComponent();
            terrainJobReplaceBuildComponent.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainJobReplaceBuildComponent, ownerID);

            terrainJobReplaceBuildComponent.BuildComponent = buildComponentsFound[i];
            terrainJobReplaceBuildComponent.NTRefID = buildComponentsFound[i].NTIdentity.ID;
            terrainJobReplaceBuildComponent.Init();
            // The replacement item is looked up again with the same arguments used in the filter
            // above. It is passed with the priority to InitItem, which runs after Init.
            terrainJobReplaceBuildComponent.InitItem(BuildWallManager.GetItemBuildComponentReplace(buildComponentsFound[i], ntsCR.MaterialID0, ntsCR.ColorID0, ntsCR.MaterialID1, ntsCR.ColorID1, true), ntsCR.Priority);
            TerrainJobsReplaceBuildComponent.Add(terrainJobReplaceBuildComponent.NTRefID, terrainJobReplaceBuildComponent);
            nts.NTIdentityIDsJobs[i] = terrainJobReplaceBuildComponent.NTIdentity.ID;          
            
            // Same NPC lock check as in destroy creation, run after the replace job is registered.
            if (buildComponentsFound[i].IsLocked() == true)
            {
                Npc npc = buildComponentsFound[i].GetLockedObject() as Npc;
                if (npc != null)
                {
                    JobFinishReason jobFinishReason = npc.NpcJobController.CheckJobAlreadyValid();
                    if (jobFinishReason != null)
                    {
                        NpcJobManager.FinishJobServer(npc, jobFinishReason);
                    }
                }
            }
        }
        
        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobDestroyBuildComponentCreateServer(nts);
    }
    // CLIENT
    public static void NTTerrainJobReplaceBuildComponentCreateClient(NTS_TerrainJobDestroyBuildComponentCreate nts)
    {
        // Client side of replace creation. Registers each listed component's job under the
        // server's job ID and recomputes the replacement item from the materials and colors in the
        // message.
        for (int i = 0; i < nts.NTIdentityIDsBuildComponents.Length; i++)
        {
            TerrainJobReplaceBuildComponent terrainJobReplaceBuildComponent = new TerrainJobReplaceBuildComponent();
            terrainJobReplaceBuildComponent.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTIdentityIDsJobs[i], terrainJobReplaceBuildComponent, nts.OwnerID);

            terrainJobReplaceBuildComponent.BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDsBuildComponents[i]);
            terrainJobReplaceBuildComponent.NTRefID = terrainJobReplaceBuildComponent.BuildComponent.NTIdentity.ID;
            terrainJobReplaceBuildComponent.Init();
            terrainJobReplaceBuildComponent.InitItem(BuildWallManager.GetItemBuildComponentReplace(terrainJobReplaceBuildComponent.BuildComponent, nts.MaterialID0, nts.ColorID0, nts.MaterialID1, nts.ColorID1, true), nts.Priority);
            TerrainJobsReplaceBuildComponent.Add(terrainJobReplaceBuildComponent.NTRefID, terrainJobReplaceBuildComponent);        
        }
    }

    // CLIENT
    public static void NTSendTerrainJobReplaceBuildComponentRemoveClient(List<BuildComponentBase> buildComponentBases)
    {
        // Client request to cancel replace jobs, marked with Type 1.
        NTS_TerrainJobDestroyBuildComponentRemove n = new NTS_TerrainJobDestroyBuildComponentRemove();
      
        n.NTIdentityIDs = new int[buildComponentBases.Count];

        n.Type = (byte)1;

        for (int i = 0; i < buildComponentBases.Count; i++)
        {
            n.NTIdentityIDs[i] = buildComponentBases[i].NTIdentity.ID;
        }

        MainManager.NetworkMainManager.NetworkTerrainJobManager.SendTerrainJobDestroyBuildComponentRemoveClient(n);
    }

    // SERVER
    public static void NTTerrainJobReplaceBuildComponentRemoveServer(NTS_TerrainJobDestroyBuildComponentRemove nts, int ownerID)
    {
        // Server removal of replace jobs. It looks only in the replace dictionary and skips jobs
        // of other owners.
        terrainJobsToDestroy.Clear();
       
        for (int i = 0; i < nts.NTIdentityIDs.Length; i++)
        {
            BuildComponentBase b = NTIdentityManager.GetObjectAs<BuildComponentBase>(nts.NTIdentityIDs[i]);
            if (b == null)
            {
                continue;
            }
            TerrainJobReplaceBuildComponent terrainJobReplaceBuildComponent = CheckIfTerrainJobReplaceBuildComponentAlreadyExists(b);
            if (terrainJobReplaceBuildComponent == null)
            {
                continue;
            }
            if (terrainJobReplaceBuildComponent.NTIdentity.OwnerID != ownerID)
            {
                continue;
            }
            terrainJobsToDestroy.Add(terrainJobReplaceBuildComponent);
        }
        BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
    }

    /// <summary>
    /// Replaceable types are foundations, roofs, walls, window and door frames, stairs and
    /// chimneys. Pre components and all other types return false. The pre test comes first, so it
    /// wins over any later match.
    /// </summary>
    public static bool IsBuildComponentReplaceItem(BuildComponentBase b)
    {
        if (b is BuildComponentPre)
        {
            return false;
        }
        if (b is BuildComponentFoundation)
        {
            return true;
        }
        if (b is BuildComponentRoof)
        {
            return true;
        }
        if (b is BuildComponentWall)
        {
            return true;
        }
        if (b is BuildComponentWindowFrame)
        {
            return true;
        }
        if (b is BuildComponentDoorFrame)
        {
            return true;
        }
        if (b is BuildComponentStair)
        {
            return true;
        }
        if (b is BuildComponentChimney)
        {
            return true;
        }        
        return false;
    }


    /// <summary>
    /// Same item test as the replace create filter, but with false as the final argument. Returns
    /// true only when a replacement item exists for these materials and colors and differs from the
    /// current one.
    /// </summary>
    public static bool IsBuildComponentReplaceAllowed(BuildComponentBase b, int mat0, int color0, int mat1, int color1)
    {
        ItemBuildComponent iB = BuildWallManager.GetItemBuildComponentReplace(b as BuildComponent, mat0, color0, mat1, color1, false);
        if (iB == null)
        {
            return false;
        }
        if (iB == b.ItemBuildComponent)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The server and client entry points both call the same private dispatcher; neither sends a
    /// message itself.
    /// </summary>
    public static void DestroyTerrainJobServer(TerrainJobBase t)
    {
        DestroyTerrainJob(t);
    }

    public static void DestroyTerrainJobClient(TerrainJobBase t)
    {
        DestroyTerrainJob(t);
    }

    /// <summary>
    /// Dispatches on the job's runtime type to the matching destroy method. The tests are separate
    /// ifs rather than else-if. A job of none of the six types is ignored.
    /// </summary>
    private static void DestroyTerrainJob(TerrainJobBase t)
    {
        if (t is TerrainJobCutTree)
        {
            DestroyTerrainJobCutTree((TerrainJobCutTree)t);            
        }
        if (t is TerrainJobCutPlant)
        {
            DestroyTerrainJobCutPlant((TerrainJobCutPlant)t);
        }
        if (t is TerrainJobHuntAnimal)
        {
            DestroyTerrainJobHuntAnimal((TerrainJobHuntAnimal)t);
        }
        if (t is TerrainJobMineBlock)
        {
            DestroyTerrainJobsMineBlock((TerrainJobMineBlock)t);
        }
        if (t is TerrainJobDestroyBuildComponent)
        {
            DestroyTerrainJobDestroyBuildComponent((TerrainJobDestroyBuildComponent)t);
        }  
        if (t is TerrainJobReplaceBuildComponent)
        {
            DestroyTerrainJobReplaceBuildComponent((TerrainJobReplaceBuildComponent)t);
        }
    }

    /// <summary>
    /// Releases the job's identity, lets the job clean itself up, then removes it from its
    /// dictionary by NTRefID. The plant, hunt and component versions follow the same order.
    /// </summary>
    private static void DestroyTerrainJobCutTree(TerrainJobCutTree terrainJobCutTree)
    {
        NTIdentityManager.DestroyNTIdentity(terrainJobCutTree.NTIdentity);
        terrainJobCutTree.Destroy();       
        TerrainJobsCutTree.Remove(terrainJobCutTree.NTRefID);       
    }

    private static void DestroyTerrainJobCutPlant(TerrainJobCutPlant terrainJobCutPlant)
    {
        NTIdentityManager.DestroyNTIdentity(terrainJobCutPlant.NTIdentity);
        terrainJobCutPlant.Destroy();
        TerrainJobsCutPlant.Remove(terrainJobCutPlant.NTRefID);
    }

    private static void DestroyTerrainJobHuntAnimal(TerrainJobHuntAnimal terrainJob)
    {
        NTIdentityManager.DestroyNTIdentity(terrainJob.NTIdentity);
        terrainJob.Destroy();
        TerrainJobsHuntAnimal.Remove(terrainJob.NTRefID);
    }

    private static void DestroyTerrainJobDestroyBuildComponent(TerrainJobDestroyBuildComponent terrainJobDestroyBuildComponent)
    {
        NTIdentityManager.DestroyNTIdentity(terrainJobDestroyBuildComponent.NTIdentity);      
        terrainJobDestroyBuildComponent.Destroy();       
        TerrainJobsDestroyBuildComponent.Remove(terrainJobDestroyBuildComponent.NTRefID);      
    }

    private static void DestroyTerrainJobReplaceBuildComponent(TerrainJobReplaceBuildComponent terrainJobReplaceBuildComponent)
    {
        NTIdentityManager.DestroyNTIdentity(terrainJobReplaceBuildComponent.NTIdentity);
        terrainJobReplaceBuildComponent.Destroy();
        TerrainJobsReplaceBuildComponent.Remove(terrainJobReplaceBuildComponent.NTRefID);
    }

    /// <summary>
    /// Here the mine job is removed from the dictionary before its own Destroy runs.
    /// </summary>
    private static void DestroyTerrainJobsMineBlock(TerrainJobMineBlock terrainJobMineBlock)
    {
        NTIdentityManager.DestroyNTIdentity(terrainJobMineBlock.NTIdentity);
        TerrainJobsMineBlock.Remove(terrainJobMineBlock.NTRefID);       
        terrainJobMineBlock.Destroy();
    }

    /// <summary>
    /// Looks at the block three index steps above t. Returns false only when a build component
    /// registered there needs and blocks terrain; no component, or a component without that flag,
    /// returns true. Example: t at (4, 6, 2) checks (4, 9, 2).
    /// </summary>
    public static bool CheckIfBlockIsValidUnderConstruction(TerrainBlock t)
    {
        BuildComponentBase bC = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.GetTerrainBlockAtIndex(t.TerrainBlockIndex + new Vector3Int(0, 3, 0)));
        if (bC != null)
        {
            if (bC.ItemBuildComponent.PSIBuildGeneral.IsNeedingAndBlockingTerrain == true)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each of these lookup helpers checks its dictionary by the target's identity ID and returns
    /// the job, or null when the key is absent.
    /// </summary>
    public static TerrainJobCutTree CheckIfTerrainJobsCutTreeAlreadyExists(TerrainTree t)
    {
        if (TerrainJobsCutTree.ContainsKey(t.NTIdentity.ID))
        {          
            return TerrainJobsCutTree[t.NTIdentity.ID];  
        }
        return null;
    }

    public static TerrainJobCutPlant CheckIfTerrainJobsCutPlantAlreadyExists(TerrainPlant t)
    {
        if (TerrainJobsCutPlant.ContainsKey(t.NTIdentity.ID))
        {
            return TerrainJobsCutPlant[t.NTIdentity.ID];
        }
        return null;
    }

    public static TerrainJobHuntAnimal CheckIfTerrainJobsHuntAnimalAlreadyExists(Animal a)
    {
        if (TerrainJobsHuntAnimal.ContainsKey(a.NTIdentity.ID))
        {          
            return TerrainJobsHuntAnimal[a.NTIdentity.ID];           
        }
        return null;
    }

    public static TerrainJobDestroyBuildComponent CheckIfTerrainJobDestroyBuildComponentAlreadyExists(BuildComponentBase buildComponent)
    {
        if (TerrainJobsDestroyBuildComponent.ContainsKey(buildComponent.NTIdentity.ID))
        {         
            return TerrainJobsDestroyBuildComponent[buildComponent.NTIdentity.ID];               
        }
        return null;
    }

    public static TerrainJobReplaceBuildComponent CheckIfTerrainJobReplaceBuildComponentAlreadyExists(BuildComponentBase buildComponent)
    {
        if (TerrainJobsReplaceBuildComponent.ContainsKey(buildComponent.NTIdentity.ID))
        {
            return TerrainJobsReplaceBuildComponent[buildComponent.NTIdentity.ID];
        }
        return null;
    }

    /// <summary>
    /// Checks the destroy dictionary first, then the replace dictionary, and returns whichever job
    /// is found first, or null. Both create handlers use it, so one component holds at most one job
    /// of either kind.
    /// </summary>
    public static TerrainJobBase CheckIfTerrainJobBuildComponentAlreadyExists(BuildComponentBase buildComponent)
    {
        TerrainJobBase r = null;
        r = CheckIfTerrainJobDestroyBuildComponentAlreadyExists(buildComponent);
        if (r != null)
        {
            return r;
        }
        r = CheckIfTerrainJobReplaceBuildComponentAlreadyExists(buildComponent);
        if (r != null)
        {
            return r;
        }
        return null;
    }

    /// <summary>
    /// Scratch list shared by the three mine lookups below; each clears it at the start.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksCheckExist = new List<TerrainBlock>();

    /// <summary>
    /// Finds a mine job keyed on the block itself or on either of the two blocks below it, checked
    /// from the top down. The first null block ends the search with null, so if the block below is
    /// missing, the lowest block is never checked. Example: if only the block two below is a key,
    /// the third check returns that job.
    /// </summary>
    public static TerrainJobMineBlock CheckIfTerrainJobMineBlockAlreadyExists(TerrainBlock terrainBlock)
    {
        terrainBlocksCheckExist.Clear();
        terrainBlocksCheckExist.Add(terrainBlock);
        terrainBlocksCheckExist.Add(TF.TerrainBlockBottomBlock(terrainBlocksCheckExist[terrainBlocksCheckExist.Count - 1]));
        terrainBlocksCheckExist.Add(TF.TerrainBlockBottomBlock(terrainBlocksCheckExist[terrainBlocksCheckExist.Count - 1]));
      
        foreach (TerrainBlock tBlock in terrainBlocksCheckExist)
        {
            if (tBlock == null)
            {
                return null;
            }
            if (TerrainJobsMineBlock.ContainsKey(NTIdentityManager.GetTerrainBlockNTID(tBlock)))
            {
               return TerrainJobsMineBlock[NTIdentityManager.GetTerrainBlockNTID(tBlock)];
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup, restricted to the given block itself.
    /// </summary>
    public static TerrainJobMineBlock CheckIfTerrainJobMineBlockAlreadyExistsOnlyOnBlock(TerrainBlock terrainBlock)
    {
        terrainBlocksCheckExist.Clear();
        terrainBlocksCheckExist.Add(terrainBlock);

        foreach (TerrainBlock tBlock in terrainBlocksCheckExist)
        {
            if (tBlock == null)
            {
                return null;
            }
            if (TerrainJobsMineBlock.ContainsKey(NTIdentityManager.GetTerrainBlockNTID(tBlock)))
            {
                return TerrainJobsMineBlock[NTIdentityManager.GetTerrainBlockNTID(tBlock)];
            }
        }
        return null;
    }

    /// <summary>
    /// Moves the block's y index onto a multiple of 3 before the lookup; (y / 3 + 1) * 3 - 3 equals
    /// (y / 3) * 3. Example: y of 7 gives 7 / 3 = 2, then 9 - 3 = 6; y of 6 stays 6. Integer
    /// division truncates toward zero, so a negative y such as -4 gives -3. Only that one block is
    /// checked.
    /// </summary>
    public static TerrainJobMineBlock CheckIfTerrainJobMineBlockAlreadyExistsOnlyOnBlockROCK(TerrainBlock terrainBlock)
    {
        Vector3Int v = terrainBlock.TerrainBlockIndex;
        v.y = (v.y / 3 + 1) * 3 - 3;
        terrainBlock = TF.GetTerrainBlockAtIndex(v);

        terrainBlocksCheckExist.Clear();
        terrainBlocksCheckExist.Add(terrainBlock);

        foreach (TerrainBlock tBlock in terrainBlocksCheckExist)
        {
            if (tBlock == null)
            {
                return null;
            }
            if (TerrainJobsMineBlock.ContainsKey(NTIdentityManager.GetTerrainBlockNTID(tBlock)))
            {
                return TerrainJobsMineBlock[NTIdentityManager.GetTerrainBlockNTID(tBlock)];
            }
        }
        return null;
    }

    /// <summary>
    /// Counting helpers for the creation caps. Each walks its whole dictionary and counts the jobs
    /// whose identity owner matches. Destroy and replace creation use no cap, so there is no helper
    /// for them.
    /// </summary>
    public static int GetTerrainJobsCutTreeCount(int ownerID)
    {
        int rC = 0;
        foreach (KeyValuePair<int, TerrainJobCutTree> entry in TerrainJobsCutTree)
        {
            if (entry.Value.NTIdentity.OwnerID == ownerID)
            {
                rC++;
            }
        }
        return rC;
    }

    public static int GetTerrainJobsCutPlantCount(int ownerID)
    {
        int rC = 0;
        foreach (KeyValuePair<int, TerrainJobCutPlant> entry in TerrainJobsCutPlant)
        {
            if (entry.Value.NTIdentity.OwnerID == ownerID)
            {
                rC++;
            }
        }
        return rC;
    }

    public static int GetTerrainJobsMineBlockCount(int ownerID)
    {
        int rC = 0;
        foreach (KeyValuePair<int, TerrainJobMineBlock> entry in TerrainJobsMineBlock)
        {
            if (entry.Value.NTIdentity.OwnerID == ownerID)
            {
                rC++;
            }
        }
        return rC;
    }

    public static int GetTerrainJobsHuntAnimalCount(int ownerID)
    {
        int rC = 0;
        foreach (KeyValuePair<int, TerrainJobHuntAnimal> entry in TerrainJobsHuntAnimal)
        {
            if (entry.Value.NTIdentity.OwnerID == ownerID)
            {
                rC++;
            }
        }
        return rC;
    }

    /// <summary>
    /// Result codes are sent as bytes in the reply's Types array and cast back on the client, so
    /// each value is its position in the list. VALID is 0, which is also what a fresh byte array
    /// holds. Reordering or inserting members changes what existing bytes mean on both ends.
    /// </summary>
    private enum TJ_CUT_PLANT_CREATE_INVALID
    {
        VALID,
        NO_PLANT,        
        OTHER_OWNER,
        ALREADY_EXISTS,
        INSTANT,
        MAX_COUNT
    }
    private enum TJ_CUT_PLANT_REMOVE_INVALID
    {
        VALID,
        NO_JOB,
        WRONG_OWNER,
    }

    private enum TJ_CUT_TREE_CREATE_INVALID
    {
        VALID,
        NO_TREE,
        ALREADY_EXISTS,
        INSTANT,
        MAX_COUNT
    }
    private enum TJ_CUT_TREE_REMOVE_INVALID
    {
        VALID,
        NO_JOB,
        WRONG_OWNER,
    }

    /// <summary>
    /// The hunt create handlers write and read MAX_COUNT and IS_INVALID by these positions, so the
    /// server and client must share this order.
    /// </summary>
    private enum TJ_HUNT_ANIMAL_CREATE_INVALID
    {
        VALID,
        NO_ANIMAL,
        ALREADY_EXISTS,
        IS_DEAD,
        MAX_COUNT,
        IS_INVALID
    }
    private enum TJ_HUNT_ANIMAL_REMOVE_INVALID
    {
        VALID,
        NO_JOB,
        WRONG_OWNER,       
    }

    /// <summary>
    /// INSTANT keeps its position here, although the mine create handler returns before writing any
    /// byte in instant-build mode.
    /// </summary>
    private enum TJ_MINE_BLOCK_CREATE_INVALID
    {
        VALID,
        NO_BLOCK,
        MINE_INVALID,
        ALREADY_EXISTS,
        INSTANT,
        MAX_COUNT,
        INVALID
    }

    private enum TJ_CUT_DESTROY_BUILDCOMPONENT_CREATE_INVALID
    {
        VALID,
        NO_OBJECT,
        ALREADY_EXISTS,
        INSTANT,       
    }
    private enum TJ_CUT_REPLACE_BUILDCOMPONENT_CREATE_INVALID
    {
        VALID,
        NO_OBJECT,
        ALREADY_EXISTS,
        INSTANT,
    }    
}
