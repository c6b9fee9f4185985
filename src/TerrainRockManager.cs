/*
 * Holds the list of rock items filled by the item loader, plus the static routines that place and
 * remove rocks. A spawn starts on the server, which rolls mesh index, scale and rotation and a new
 * identity ID. The server spawns the rock locally and sends the same message to clients, whose
 * handler runs the shared NTSpawnTerrainRock, so every peer builds the rock from the same values.
 * That routine validates the block, instantiates the prefab under the chunk's rock parent,
 * initialises and registers the rock, and clears any terrain zone on the block. Destroying undoes
 * the chunk, info database and identity registrations and recalculates AI map points before the
 * object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainRockManager : MonoBehaviour
{
    [SerializeField]
    public GameObject PrefabTerrainRock;

    public static List<ItemTerrainRock> ItemsTerrainRock = new List<ItemTerrainRock>();

    public static void LoadItemTerrainRockFromItemLoader(ItemTerrainRock item)
    {
        ItemsTerrainRock.Add(item);
    }

    //
    // helper
    //
    public static void MakeTerrainDataBaseAction(TerrainRock terrainRock, bool add, bool isLoad)
    {
        // Entries are keyed on the top block of the rock's block, the same block
        // TerrainRock.IsTerrainRockValidOnTerrainBlock checks for occupancy.
        TerrainBlock reduceToBlock = TF.TerrainBlockTopBlock(terrainRock.TerrainBlock);
        if (add == true)
        {
            MainManager.TerrainBlockInfoDataBase.AddEntry(reduceToBlock, terrainRock);
            MainManager.TerrainBlockInfoDataBase.SetIsBlockedTerrainBlock(reduceToBlock, true);
        }
        else
        {
            MainManager.TerrainBlockInfoDataBase.RemoveEntry(reduceToBlock, terrainRock);
        }
        // Walkability is only recomputed outside of loading.
        if (isLoad == false)
        {
            BuildingManager.ResetWalkablesFromList(reduceToBlock, add);
        }
    }

    public static TerrainBlock IsTerrainRockMineValid(TerrainBlock terrainBlock, ref bool isValid)
    {
        isValid = false;
        if (terrainBlock == null || TF.IsOutSideBorder(terrainBlock.TerrainBlockIndex))
        {
            isValid = false;
            return null;
        }
        // A stored layer of zero or below falls back to a computed cave transparent layer.
        int layer = terrainBlock.CaveTransparentLayer;
        if (terrainBlock.CaveTransparentLayer <= 0)
        {
            layer = TransparentLayerManager.GetCaveTransparentLayerOfBlockWithOutOut(terrainBlock);
        }
        for (int i = 0; i < 3; i++)
        {
            // Each layer spans three Y levels, so layer 2 checks Y 6, 7 and 8 at the same X and Z.
            // The first of these holding a rock is returned.
            TerrainBlock terrainBlockCheck = TF.GetTerrainBlockAtIndex(new Vector3Int(terrainBlock.TerrainBlockIndex.x, layer * 3 + i, terrainBlock.TerrainBlockIndex.z));

            if (terrainBlockCheck != null && MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainRock>(terrainBlockCheck) != null)
            {
                isValid = true;
                return terrainBlockCheck;
            }
        }
        if (terrainBlock.CaveTransparentLayer <= 0)
        {
            isValid = false;
        }
        return null;
    }

    //
    // spawn terrain rocks
    //
    public static void NTSpawnTerrainRockServer(ItemTerrainRock item, TerrainBlock terrainBlock, List<PSIItemUnit> itemUnits)
    {
        // The integer Range excludes its maximum, so with 4 meshes the index is 0 to 3.
        int objectIndex = UnityEngine.Random.Range(0, item.PSITerrainRock.Meshes.Count);
        // A single factor is later applied to all three axes.
        float scale = Random.Range(0.95f, 1f);
        // The numeric value of a random ROATATION_TYPE member becomes the Y angle in degrees that
        // TerrainRock applies.
        float rotation = (float)TRandom.GetRandomValueOfEnum<BuildComponentBase.ROATATION_TYPE>(0);
        int ntIdentityID = NTIdentityManager.CreateNTIdentityIDServer();

        NTS_TerrainRockSpawn nts = new NTS_TerrainRockSpawn()
        {
            NTIdentidyID = ntIdentityID,
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),

            ItemID = item.PSIItem.ID,
            ObjectIndex = objectIndex,
            Rotation = rotation,
            Scale = scale
        };

        // The server builds its own copy before broadcasting the same message.
        NTSpawnTerrainRock(nts);

        NetworkTerrainVegetationManager.SendTerrainRockSpawnServer(nts);
    }

    public static void NTSpawnTerrainRockClient(NTS_TerrainRockSpawn nts)
    {
        NTSpawnTerrainRock(nts);
    }

    public static void NTSpawnTerrainRock(NTS_TerrainRockSpawn nts)
    {
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock);
        TerrainChunk3Y terrainChunk = terrainBlock.TerrainChunk3Y;
        // A block failing the check spawns nothing, and no message reports it.
        if (TerrainRock.IsTerrainRockValidOnTerrainBlock(terrainBlock) == false)
        {
            return;
        }

        ItemTerrainRock item = ItemDataBase.GetItemByID<ItemTerrainRock>(nts.ItemID);
        GameObject insTerrainRock = Object.Instantiate(MainManager.TerrainManager.TerrainRockManager.PrefabTerrainRock, terrainChunk.GORockControllerParent.transform);

        insTerrainRock.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
        TerrainRock terrainRock = insTerrainRock.GetComponent<TerrainRock>();

        // The identity reuses the ID chosen on the server, so all peers refer to this rock by one
        // ID.
        terrainRock.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTIdentidyID, terrainRock, -1);

        int objectIndex = nts.ObjectIndex;
        float rotation = nts.Rotation;
        float scale = nts.Scale;
        Vector3 scaleVec = new Vector3(scale, scale, scale);
        terrainRock.Init(item, terrainBlock, rotation, scaleVec, objectIndex);

        // terrain chunk register
        terrainChunk.AddTerrainRock(terrainRock, item);

        // mesh
        terrainChunk.ReCreateTerrainRocksOnly();

        // terrain zone
        TerrainZoneSlot terrainZoneSlot = MainManager.TerrainZoneManager.GetAnyTerrainZoneSlotOnTerrainBlock(terrainBlock);
        // A rock placed on a zoned block removes that single block from its zone, stamped with the
        // spawn time.
        if (terrainZoneSlot != null)
        {
            List<TerrainBlock> terrainBlocks = new List<TerrainBlock>();
            terrainBlocks.Add(terrainBlock);
            NTS_TerrainZoneInfoTotal zoneInfo = NTS_TerrainZoneInfoTotal.ConvertFromStructureManager(terrainBlocks, nts.TimeStamp);
            MainManager.TerrainZoneManager.BSMRemoveTerrainZone(ref zoneInfo);
        }
    }

    public static void DestroyTerrainRockServer(TerrainRock terrainRock)
    {
        DestroyTerrainRock(terrainRock);
    }

    public static void DestroyTerrainTreeRock(TerrainRock terrainRock)
    {
        DestroyTerrainRock(terrainRock);
    }

    public static void DestroyTerrainRock(TerrainRock terrainRock)
    {
        // Chunk registration is removed first, then the database entry with a walkability reset,
        // then the identity, AI map points and any player reference, before the GameObject is
        // destroyed.
        RemoveTerrainRockFromTerrainChunk(terrainRock);
        MakeTerrainDataBaseAction(terrainRock, false, false);
        NTIdentityManager.DestroyNTIdentity(terrainRock.NTIdentity.ID);
        AIMapPointStructureManager.RecalculateOnTerrainBlock(terrainRock.TerrainBlock);
        Player.TrySetTerrainRockNull(terrainRock);
        Object.DestroyImmediate(terrainRock.gameObject);

        // The chunk's rock meshes are rebuilt last so they no longer include this rock.
        terrainRock.TerrainBlock.TerrainChunk3Y.ReCreateTerrainRocksOnly();
    }


    public static ItemTerrainRock RemoveTerrainRockFromTerrainChunk(TerrainRock terrainRock)
    {
        foreach (KeyValuePair<ItemTerrainRock, TerrainChunkItemTerrainRocks> pair in terrainRock.TerrainBlock.TerrainChunk3Y.TerrainChunkRocksDict)
        {
            TerrainChunkItemTerrainRocks terrainChunkItemTerrainRocks = pair.Value;
            // The rock's block is removed from every item's collection, so the rock's own item
            // need not be looked up.
            terrainChunkItemTerrainRocks.TerrainRocks.Remove(terrainRock.TerrainBlock);
        }
        return null;
    }
}
