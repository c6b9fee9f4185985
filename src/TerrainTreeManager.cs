/*
 * Keeps static lists of trees that need grow and fire updates, and works through them on each call
 * to UpdateTerrainTreeManager. Burning trees become burned trees, and burned trees whose grow
 * update has finished are collected for destruction on the server. Server and client both spawn
 * through SpawnTree: the server builds a spawn message, spawns the tree locally and sends the
 * message to clients, while clients spawn from the message they receive. Destruction unregisters
 * the tree from its chunk, the block database, the network identities, both update lists and the
 * AI map, then destroys its GameObject and rebuilds the chunk's tree meshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainTreeManager : MonoBehaviour
{
    // Height used in client TF Culling
    public const int TREE_HEIGHT = 8;

    #region FIELDS SERIALIZED

    [SerializeField]                                                                                public GameObject    PrefabTerrainTree;

    #endregion

    #region STATIC

    #region GROW / BURN
    /// <summary>
    /// Holds the trees whose UpdateTerrainTreeGrow is polled on each update; a tree leaves this
    /// list once that call reports it finished.
    /// </summary>
    public static List<TerrainTree>      TerrainTreesToUpdateGrow                                   = new List<TerrainTree>();
    /// <summary>
    /// Holds the trees that are currently burning; a tree leaves when UpdateTerrainTreeFire returns
    /// true or when it is destroyed.
    /// </summary>
    public static List<TerrainTree>      TerrainTreesToUpdateFire                                   = new List<TerrainTree>();
    /// <summary>
    /// Scratch list reused on every update and cleared at the start, so it only holds the burned
    /// trees found in that pass.
    /// </summary>
    static List<TerrainTree>             terrainTreesToDestroy                                      = new List<TerrainTree>();
    #endregion

    #endregion

    #region CTOR

    #endregion

    #region SAVE LOAD

    public static void Load(SaveTerrainTreeManager save)
    {

    }


    public static SaveTerrainTreeManager Save()
    {
        SaveTerrainTreeManager save = new SaveTerrainTreeManager();
        return save;
    }
    #endregion


    #region ENHANCE the CPU USAGE

    public static void UpdateTerrainTreeManager()
    {
        // GROW / BURN For each terrain tree 
        terrainTreesToDestroy.Clear();
        for(int i = 0; i < TerrainTreesToUpdateGrow.Count; i++)
        {
            bool isFinishing = TerrainTreesToUpdateGrow[i].UpdateTerrainTreeGrow();
            if(isFinishing)
            {
                // Destroy Burned trees
                if(TerrainTreesToUpdateGrow[i].IsBurned() == true)
                {
                    // Only finished trees that are already burned are queued for destruction;
                    // other finished trees just stop being polled.
                    terrainTreesToDestroy.Add(TerrainTreesToUpdateGrow[i]);
                }
                // Stepping i back after RemoveAt keeps the loop on the element that slid into the
                // removed slot: with trees A, B, C and B finishing at i = 1, C moves to index 1
                // and is checked next.
                TerrainTreesToUpdateGrow.RemoveAt(i--);
            }
        }

        // Burning transform to burned state
        for (int i = 0; i < TerrainTreesToUpdateFire.Count; i++)
        {
            TerrainTree terrainTree = TerrainTreesToUpdateFire[i];

            // On the first pass over a burning tree, the flag is set, the chunk's tree meshes are
            // rebuilt and the burn effect starts, so this work runs once per tree.
            if(terrainTree.IsBurnInVisible == false)
            {
                terrainTree.IsBurnInVisible = true;
                terrainTree.TerrainBlock.TerrainChunk3Y.RecreateTerrainTreesOnly();
                terrainTree.TerrainTreeBurnEffectController.Activate();

            }

            // When the fire is done, the server replaces the tree with its burned version. On
            // clients, DestroyTerrainTreeFromFireServer returns at once, but the tree still leaves
            // the fire list, and i is stepped back so the next entry is not skipped.
            if (terrainTree.UpdateTerrainTreeFire() == true)
            {
                MainManager.TerrainManager.TerrainTreeManager.DestroyTerrainTreeFromFireServer(terrainTree);
                MainManager.TerrainManager.TerrainTreeManager.RemoveTerrainTreeToUpdateFire(terrainTree);
                i--;
            }
        }
        // Destroy trees
        if (NTSettings.IsServer() == true && terrainTreesToDestroy.Count > 0)
        {
            // Destruction is batched into one call and happens only on the server; clients only
            // drop these trees from the grow list.
            BuildStructureManager.DestroyTerrainTreesServer(terrainTreesToDestroy);
        }
    }

    #region BURN
    void DestroyTerrainTreeFromFireServer(TerrainTree terrainTree)
    {
        // Clients return here; they receive the burned replacement through the spawn message sent
        // by SpawnBurnedTreeServer.
        if (NTSettings.IsServer() == false) { return; }
        // The burned item is looked up by the ID stored in the burning item's burn info.
        ItemTerrainTree itemTerrainTreeBurned = ItemDataBase.GetItemByID<ItemTerrainTree>(terrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.ItemIDBurned);
        // Save values for new spawn
        int objectIndex = terrainTree.TreeObjectIndex;
        int meshIndex = terrainTree.CurrentMeshIndex;
        int growStage = terrainTree.CurrentGrowStageIndex;
        float rotation = terrainTree.YRotation;
        float scale = terrainTree.ScaleFactor.x;
        // These values are copied before the tree is destroyed because the spawn below still needs
        // them. For example, a ScaleFactor.x of 1.0 with a ScaleToMain of 0.8 gives the burned
        // tree a scale of 0.8.
        scale *= terrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.ScaleToMain;
        TerrainBlock terrainBlock = terrainTree.TerrainBlock;
        // Destroy Burning tree and spawn burned tree
        BuildStructureManager.DestroyTerrainTreeServer(terrainTree);
        SpawnBurnedTreeServer(terrainBlock, itemTerrainTreeBurned, objectIndex, meshIndex, growStage, rotation, scale);
    }
    #endregion

    public static void DestroyAll()
    {
        // Only the update lists are cleared; the tree objects themselves are left as they are.
        TerrainTreesToUpdateGrow.Clear();
        TerrainTreesToUpdateFire.Clear();
    }

    #region SPAWN
    public void SpawnBurnedTreeServer(TerrainBlock terrainBlock, ItemTerrainTree itemTerrainTree, int objectIndex, int meshIndex, int growStage, float rotation, float scale)
    {
        // The message carries what a client needs to rebuild the same tree, including the burned
        // flag and the current game time as the spawn timestamp.
        NTS_TerrainTreeSpawn nts = new NTS_TerrainTreeSpawn()
        {
            NTIdentityTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),
            ItemID = itemTerrainTree.PSIItem.ID,
            ObjectIndex = objectIndex,
            GrowStage = growStage,
            Rotation = rotation,
            Scale = scale,
            IsBurned = true,
            TimeStamp = NTTimeManager.NTTimeGame
        };

        // The tree is spawned locally before the message is sent, so the server's own tree and
        // network identity already exist when the message goes out.
        SpawnTree(ref nts);
        // Sned to all clients
        NetworkTerrainVegetationManager.SendTerrainTreeSpawnServer(nts);
        // This check runs after the spawn, so it sees the new tree.
        NpcJobManager.CheckPathsAfterBuildValidServer();
    }

    public void SpawnTreeServer(TerrainBlock terrainBlock)
    {
        ItemTerrainTree itemTerrainTree = (ItemTerrainTree)ItemDataBase.GetItemByID(2200);
        // The tree variant, rotation and scale are chosen at random on the server and sent in the
        // message, so every client builds the same tree.
        int objectIndex = TRandom.Range(0, itemTerrainTree.PSITerrainTree.PSITerrainTreeObjects.Count);
        // New trees start at grow stage 0.
        int growStage = 0;
        NTS_TerrainTreeSpawn nts = new NTS_TerrainTreeSpawn()
        {
            NTIdentityTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),
            ItemID = 2200,
            ObjectIndex = objectIndex,
            GrowStage = growStage,
            Rotation = TRandom.Range(0, 360),
            Scale = TRandom.Range(0.93f, 1.07f),
            TimeStamp = NTTimeManager.NTTimeGame
        };

        SpawnTree(ref nts);
        // Sned to all clients
        NetworkTerrainVegetationManager.SendTerrainTreeSpawnServer(nts);
        NpcJobManager.CheckPathsAfterBuildValidServer();
    }

    public void SpawnTreeClient(NTS_TerrainTreeSpawn nts)
    {
        // Clients spawn straight from the server's message, with no random values of their own.
        SpawnTree(ref nts);
    }

    /// <summary>The terrain tree i instantiated for server and client</summary>
    void SpawnTree(ref NTS_TerrainTreeSpawn nts)
    {
        // On both server and client, the block is found from the network identity in the message.
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock); ;
        TerrainChunk3Y terrainChunk = terrainBlock.TerrainChunk3Y;

        ItemTerrainTree itemTerrainTree = (ItemTerrainTree)ItemDataBase.GetItemByID(nts.ItemID);

        // Instantiate
        GameObject go = Instantiate(PrefabTerrainTree, terrainChunk.GOTreeControllerParent.transform);
        go.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
        TerrainTree terrainTree = go.GetComponent<TerrainTree>();
        // The message's identity ID is passed by reference, so CreateNTId_SC can read or write the
        // ID carried in the message.
        NTIdentityManager.CreateNTId_SC(ref terrainTree.NTIdentity, terrainTree, -1, ref nts.NTIdentidyID);

        // Mesh
        int objectIndex = nts.ObjectIndex;
        int growStage = nts.GrowStage;
        float rotation = nts.Rotation;
        // Scale
        float scale = nts.Scale;
        Vector3 scaleFactor = new Vector3(scale, scale, scale);

        // Init receives the timestamp from the message rather than the local time.
        terrainTree.Init(itemTerrainTree, terrainBlock, scaleFactor, rotation, objectIndex, growStage, nts.TimeStamp);
        terrainChunk.AddTerrainTree(terrainTree, itemTerrainTree);
        // The chunk's tree meshes are rebuilt after AddTerrainTree so that they include the new
        // tree.
        terrainChunk.RecreateTerrainTreesOnly();

        // Burned tree
        if (terrainTree.IsBurned() == true)
        {
            // Burned trees get an expiry timer that starts at the spawn timestamp and lasts
            // MAX_TREE_DECAY_TIME seconds, converted to milliseconds.
            terrainTree.NTTimerExpire.ReInit(nts.TimeStamp, (long)(FireManager.MAX_TREE_DECAY_TIME * 1000));
        }

        // Every spawned tree, burned or not, joins the grow list; this is how burned trees later
        // reach the destroy path in UpdateTerrainTreeManager.
        AddTerrainTreeToUpdateGrow(terrainTree);
        AIMapPointStructureManager.RecalculateOnTerrainBlock(terrainBlock);
        AIMapPointStructureManager.ExecuteUpdate();
    }
    #endregion
    /// <summary>Calls the terrain chunck for the tree </summary>
    public static TerrainTree/*Can be Null*/ GetTerrainTreeOnTerrainBlock(TerrainBlock terrainBlock)
    {
        return terrainBlock.TerrainChunk3Y.GetTerrainTreeAtTerrainBlock(terrainBlock);
    }
    public void AddTerrainTreeToUpdateGrow(TerrainTree t)
    {
        TerrainTreesToUpdateGrow.Add(t);
    }

    public void RemoveTerrainTreeToUpdateGrow(TerrainTree t)
    {
        // List.Remove on a tree that is not in the list just returns false, so calling this for
        // such trees changes nothing.
        TerrainTreesToUpdateGrow.Remove(t);
    }

    public void AddTerrainTreeToUpdateFire(TerrainTree t)
    {
        TerrainTreesToUpdateFire.Add(t);
    }

    public void RemoveTerrainTreeToUpdateFire(TerrainTree t)
    {
        TerrainTreesToUpdateFire.Remove(t);
    }
    #region DESTROY
    /// <summary>Server: Add Respawn, Destroy network wide</summary>
    public void DestroyTerrainTreeServer(TerrainTree terrainTree)
    {
        // Add respawn
        TerrainVegetationManager.TerrainVegetationPlacer.AddTreeEntry(terrainTree, terrainTree.IsBurned(), NTTimeManager.NTTimeGame);
        // The respawn entry is written before DestroyTerrainTree because it reads the tree, which
        // that call tears down.
        DestroyTerrainTree(terrainTree);
    }

    /// <summary>Client: Destroy terrain tree</summary>
    public void DestroyTerrainTreeClient(TerrainTree terrainTree)
    {
        DestroyTerrainTree(terrainTree);
    }

    public void DestroyTerrainTree(TerrainTree terrainTree)
    {
        // Remove Tree from terraintilechunk
        RemoveTerrainTreeFromTerrainChunk(terrainTree);
        // With add and isLoad both false, this deletes the tree's entries for each affected block
        // and resets walkables for those blocks.
        MakeTerrainDataBaseAction(terrainTree, false, false);
        // Destroy ID
        NTIdentityManager.DestroyNTIdentity(terrainTree.NTIdentity.ID);
        // Remove from list
        RemoveTerrainTreeToUpdateGrow(terrainTree);
        // The tree is removed from both lists, so a tree destroyed mid-burn stops being updated.
        RemoveTerrainTreeToUpdateFire(terrainTree);
        // Recalculate
        AIMapPointStructureManager.RecalculateOnTerrainBlock(terrainTree.TerrainBlock);
        // Burn
        terrainTree.TerrainTreeBurnEffectController.Destroy();
        // Destroy GO
        GameObject.DestroyImmediate(terrainTree.gameObject);
        // The chunk's tree meshes are rebuilt last, after the tree is gone from the chunk's
        // dictionary, so it drops out of them.
        terrainTree.TerrainBlock.TerrainChunk3Y.RecreateTerrainTreesOnly();
    }
    #endregion
    public void ReCreateAllTerrainChunkTreesMeshes(TerrainChunk3Y terrainChunk)
    {
        // Create tree object parent
        foreach (var item in terrainChunk.TerrainChunkTreesDict)
        {
            // For each tree item in the chunk, the main mesh is rebuilt with that entry's
            // transparent layer index; the separate Out mesh, when present, is rebuilt with -1.
            TerrainChunkItemTerrainTrees terrainChunkItemTerrainTrees = item.Value;
            TerrainMeshCreator.ReCreateTerrainChunkTerrainTrees(  ref terrainChunkItemTerrainTrees,
                                                                             terrainChunkItemTerrainTrees.TerrainMeshInfoTrees,
                                                                             terrainChunkItemTerrainTrees.TransparentIndex);
            if(terrainChunkItemTerrainTrees.TerrainMeshInfoTreesOut != null)
            {
                TerrainMeshCreator.ReCreateTerrainChunkTerrainTrees(ref terrainChunkItemTerrainTrees,
                                                                             terrainChunkItemTerrainTrees.TerrainMeshInfoTreesOut,
                                                                             -1);
            }
        }
    }

    public ItemTerrainTree RemoveTerrainTreeFromTerrainChunk(TerrainTree terrainTree)
    {
        // Adds this block to the item that is there
        foreach (var item in terrainTree.TerrainBlock.TerrainChunk3Y.TerrainChunkTreesDict)
        {
            TerrainChunkItemTerrainTrees terrainChunkTreesItem = item.Value;
            // The tree's block is removed from every item entry in the chunk, not only from the
            // tree's own item; the method returns null in all cases.
            terrainChunkTreesItem.TerrainTrees.Remove(terrainTree.TerrainBlock);
        }
        return null;
    }

    public static void MakeTerrainDataBaseAction(TerrainTree terrainTree, bool add, bool isLoad)
    {
        foreach (var item in terrainTree.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            // When adding, the tree is registered for every affected block and each block is
            // marked as blocked; when removing, only the entries are deleted here.
            if (add)
            {
                MainManager.TerrainBlockInfoDataBase.AddEntry(item, terrainTree);
                MainManager.TerrainBlockInfoDataBase.SetIsBlockedTerrainBlock(item, true);
            }
            else
            {
                MainManager.TerrainBlockInfoDataBase.RemoveEntry(item, terrainTree);
            }
        }
        // Walkables are reset only outside loading, and add decides which way the reset goes.
        if (!isLoad)
        {
            BuildingManager.ResetWalkablesFromList(terrainTree.TerrainBlockBuildResultInfo.TerrainBlocksAffected, add);
        }
    }
    #endregion
}
