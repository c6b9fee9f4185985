/*
 * Creates, changes, removes, moves and destroys item containers on terrain blocks and keeps the
 * server and clients in step. Most Server methods apply a change locally, pack it into an NTS_
 * message stamped with the game time, and hand it to NetworkItemManager. The matching Client
 * methods replay that message through the same private helpers, so both sides run one code path.
 * Server-side spawns and respawns choose their block through GetValidTerrainBlockForItemContainer,
 * which searches outward using IsTerrainBlockValidForItem and its two static lock blocks. Static
 * scratch lists are reused across calls, so anything built on them holds only until the next call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ItemCreator : MonoBehaviour
{
    public enum ACTION_TYPE { ADD, REMOVE, CHANGE };
    /// <summary>
    /// Converted to and from a byte in the destroy message, so the declared order of these members
    /// is part of what server and client must share.
    /// </summary>
    public enum DESTROY_TYPE { NULL, DECAYED, REMOVED, DETROYED, EATEN, EXPLODED, BURNED };

    [SerializeField] private GameObject prefabItemContainer;
    /// <summary>
    /// Static copy of the serialized prefab, set only by Init; every Instantiate in this class
    /// reads it, so Init has to run before any spawn or load.
    /// </summary>
    public static GameObject PrefabItemContainer;

    public void Init()
    {
        PrefabItemContainer = prefabItemContainer;
    }

    #region RemoveItemContainer

    /// <summary>
    /// Scratch lists that the single-item overloads clear and refill to reuse the list-based code;
    /// their contents are valid only until the next such call.
    /// </summary>
    static List<ItemContainer> itemContainersOnceList = new List<ItemContainer>();
    static List<int> countsOnceList = new List<int>();

    /// <summary>
    /// Wraps one container in the shared scratch list; count is how many units to take from it.
    /// </summary>
    public static void RemoveItemContainerServer(ItemContainer itemContainer, int count, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        itemContainersOnceList.Clear();
        itemContainersOnceList.Add(itemContainer);
        RemoveItemContainerServer(itemContainersOnceList, count, reason);
    }

    /// <summary>
    /// Plans the removal first without touching any container, so the NPC job check below still
    /// sees the old counts and live objects, then applies the plan locally and sends the same
    /// message to clients.
    /// </summary>
    public static void RemoveItemContainerServer(List<ItemContainer> itemContainers, int count, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        NTS_ItemContainersChange nts = RemoveItemContainersServer(itemContainers, count);
        nts.TimeStamp = NTTimeManager.NTTimeGame;

        NpcJobManager.CheckItemContainersDestroyServer(itemContainers);
        RemoveItemContainers(nts);
        // Runs after RemoveItemContainers, so NPC jobs are finished against the updated
        // containers.
        NpcJobManager.ExecuteNpcJobFinishControllerServer();

        NetworkItemManager.SendItemContainerRemoveServer(nts);
    }
    /// <summary>
    /// Scratch buffer for change entries; it is copied out with ToArray before returning, so the
    /// returned message does not share it.
    /// </summary>
    private static List<NTS_ItemContainerChange> ntssChange = new List<NTS_ItemContainerChange>();
    /// <summary>
    /// Spreads count across the containers in list order and records each container's remaining
    /// count without changing anything. Example with containers holding 5, 3 and 4 and count 7: the
    /// first gives 5 (keeps 0) and count drops to 2; the second gives 2 (keeps 1) and count drops
    /// to -1, so the loop stops and the third gets no entry.
    /// </summary>
    private static NTS_ItemContainersChange RemoveItemContainersServer(List<ItemContainer> itemContainers, int count)
    {
        ntssChange.Clear();
        foreach (ItemContainer ic in itemContainers)
        {
            int icCount = ic.ItemSlot.ItemUnit.Count;
            int removeCount = (icCount <= count) ? icCount : count;
            // The full container size is subtracted, not removeCount, so count turning zero or
            // negative is what signals that the request is covered.
            count -= icCount;
            NTS_ItemContainerChange ntsChange = new NTS_ItemContainerChange
            {
                NTIdentityID = ic.NTIdentity.ID,
                Count = icCount - removeCount
            };
            ntssChange.Add(ntsChange);
            // Containers after the one that covers the request are left out of the message
            // entirely.
            if (count <= 0)
            {
                break;
            }
        }
        return new NTS_ItemContainersChange
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTS_ItemContainerChange = ntssChange.ToArray()
        };
    }
    /// <summary>
    /// Same flow as the list overload, but each ItemContainerDestroyStruct carries its own
    /// containers and amount to remove.
    /// </summary>
    public static void RemoveItemContainerServer(List<ItemContainerDestroyStruct> icDS, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        NTS_ItemContainersChange nts = RemoveItemContainersServer(icDS);
        nts.TimeStamp = NTTimeManager.NTTimeGame;

        NpcJobManager.CheckItemContainersDestroyServer(icDS);
        RemoveItemContainers(nts);
        NpcJobManager.ExecuteNpcJobFinishControllerServer();

        NetworkItemManager.SendItemContainerRemoveServer(nts);
    }

    /// <summary>
    /// Scratch list of candidate trade zones and the comparer used to order them; each call clears
    /// the list before filling it.
    /// </summary>
    static List<TerrainZoneItems> terrainZoneItemsTradeSpawn = new List<TerrainZoneItems>();
    static TradeZoneComparer tradeZoneComparer = new TradeZoneComparer();

    /// <summary>
    /// Hands out resources, front first, to valid blocks of the AI player's own trade zones near
    /// position, appending spawn entries to icSP without clearing it. itemUnitsResource is
    /// consumed: each placed resource is removed from the caller's list, so unplaced ones remain
    /// there afterwards. Nothing is spawned here; icSP is meant for TrySpawnItemUnitServerList.
    /// </summary>
    public static void TrySpawnItemContainersTradeZones(List<ItemContainerSpawnStruct> icSP, List<ItemUnitResource> itemUnitsResource, Vector3 position, float range, int aiPlayerID)
    {
        if (itemUnitsResource.Count == 0)
        {
            return;
        }
        terrainZoneItemsTradeSpawn.Clear();
        foreach (TerrainZoneItems tzi in MainManager.TerrainZoneManager.TerrainZonesItems)
        {
            if (tzi.Type != TerrainZone.TYPE.TRADE || tzi.NTIdentity.OwnerID != aiPlayerID)
            {
                continue;
            }
            // A zone counts as near when its middle lies within range plus its own
            // RangeFromMiddle. Example: range 5 and RangeFromMiddle 3 allow a squared distance up
            // to 64.
            float fRange = range + tzi.RangeFromMiddle;
            float distSquared = Vector3.SqrMagnitude(tzi.MiddlePoint - position);
            if (distSquared > (fRange * fRange))
            {
                continue;
            }
            // Stored on the zone so TradeZoneComparer can order by it.
            tzi.DistanceCheckSearch = distSquared;
            terrainZoneItemsTradeSpawn.Add(tzi);
        }
        terrainZoneItemsTradeSpawn.Sort(tradeZoneComparer);
        float rangeSquared = (range * range);
        foreach (TerrainZoneItems tzi in terrainZoneItemsTradeSpawn)
        {
            bool breakALl = false;
            foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> pair in tzi.TerrainBlockZoneAreaDict)
            {
                // Each block must itself lie within range of position, measured from its integer
                // index, not from the zone middle.
                float distSquared = Vector3.SqrMagnitude(pair.Key.TerrainBlockIndex - position);
                if (distSquared > rangeSquared)
                {
                    continue;
                }
                bool isValid = IsTerrainBlockValidForItem(pair.Key, aiPlayerID);
                if (!isValid)
                {
                    continue;
                }
                ItemContainerSpawnStruct ntsSpawn = new ItemContainerSpawnStruct
                {
                    ItemUnitResource = itemUnitsResource[0],
                    TerrainBlock = pair.Key,
                };
                icSP.Add(ntsSpawn);
                // Removing index 0 moves the next resource to the front, so the same index serves
                // every placement; when the list runs out, both loops stop.
                itemUnitsResource.RemoveAt(0); if (itemUnitsResource.Count == 0)
                {
                    breakALl = true;
                    break;
                }
            }
            if (breakALl)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Orders zones by descending Priority, then by ascending squared distance. Example: priorities
    /// 2 and 1 put the priority-2 zone first whatever the distance; at equal priority, a distance
    /// of 9 sorts ahead of 16.
    /// </summary>
    public class TradeZoneComparer : IComparer<TerrainZoneItems>
    {
        public int Compare(TerrainZoneItems x, TerrainZoneItems y)
        {
            if (x.BCMPriorityController.Priority < y.BCMPriorityController.Priority)
            {
                return 1;
            }
            if (x.BCMPriorityController.Priority > y.BCMPriorityController.Priority)
            {
                return -1;
            }
            if (x.DistanceCheckSearch < y.DistanceCheckSearch)
            {
                return -1;
            }
            if (y.DistanceCheckSearch < x.DistanceCheckSearch)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Like the count-based overload, but each entry spreads its own RemoveCount over its own
    /// containers. RemoveCount is decremented on the entry itself, so after this call it no longer
    /// holds the requested amount.
    /// </summary>
    private static NTS_ItemContainersChange RemoveItemContainersServer(List<ItemContainerDestroyStruct> icDS)
    {
        ntssChange.Clear();
        foreach (ItemContainerDestroyStruct preIC in icDS)
        {
            foreach (ItemContainer ic in preIC.ItemContainers)
            {
                int icCount = ic.ItemSlot.ItemUnit.Count;
                int removeCount = (icCount <= preIC.RemoveCount) ? icCount : preIC.RemoveCount;
                preIC.RemoveCount -= icCount;
                NTS_ItemContainerChange ntsChange = new NTS_ItemContainerChange
                {
                    NTIdentityID = ic.NTIdentity.ID,
                    Count = icCount - removeCount
                };
                ntssChange.Add(ntsChange);
                if (preIC.RemoveCount <= 0)
                {
                    break;
                }
            }
        }
        return new NTS_ItemContainersChange
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTS_ItemContainerChange = ntssChange.ToArray()
        };
    }

    /// <summary>
    /// Replays a removal received from the server through the same code the server used.
    /// </summary>
    public static void RemoveItemContainerClient(NTS_ItemContainersChange nts)
    {
        RemoveItemContainers(nts);
    }

    /// <summary>
    /// Applies a change message. For each entry, the removed amount is taken as current count minus
    /// target count, so this must run before the count is changed. A target of 0 destroys the
    /// container with REMOVED; any other target sets the new count.
    /// </summary>
    private static void RemoveItemContainers(NTS_ItemContainersChange nts)
    {
        bool isSameItem = true;
        int count = 0;
        Item removedItem = null;
        // Owner of the last processed container; the log message below is written only when it is
        // the main owner.
        int removedID = -2;
        for (int i = 0; i < nts.NTS_ItemContainerChange.Length; i++)
        {
            ItemContainer newIC = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerChange[i].NTIdentityID);
            // removedItem still holds the previous entry's item at this point.
            if (removedItem != null && newIC.ItemSlot.ItemUnit.Item != removedItem)
            {
                isSameItem = false;
            }
            int removeCount = newIC.ItemSlot.ItemUnit.Count - nts.NTS_ItemContainerChange[i].Count;
            count += removeCount;
            removedItem = newIC.ItemSlot.ItemUnit.Item;
            removedID = newIC.NTIdentity.OwnerID;
            if (nts.NTS_ItemContainerChange[i].Count == 0)
            {
                DestroyItemContainer(newIC, nts.TimeStamp, DESTROY_TYPE.REMOVED);
            }
            else
            {
                ChangeItemContainer(nts.NTS_ItemContainerChange[i], nts.TimeStamp);
            }
        }
        // One summed log entry for the whole message, using the item and owner of the last entry;
        // the third argument is 1 for currency and 0 otherwise.
        if (removedItem != null && removedID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgResourceRemoved(removedItem, count, removedItem.IsCurrency() ? 1 : 0);
        }
    }

    #endregion RemoveItemContainer
    #region DestroyItemContainer

    /// <summary>
    /// Wraps one container in the shared scratch list.
    /// </summary>
    public static void DestroyItemContainerServer(ItemContainer itemContainer, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        itemContainersOnceList.Clear();
        itemContainersOnceList.Add(itemContainer);
        DestroyItemContainerServer(itemContainersOnceList, reason);
    }

    /// <summary>
    /// Destroys locally with the current game time, then sends the IDs and reason; the message's
    /// TimeStamp is only set here, because the WithoutSend method does not fill it.
    /// </summary>
    public static void DestroyItemContainerServer(List<ItemContainer> itemContainers, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        NTS_ItemContainersDestroy nts = DestroyItemContainerServerWithoutSend(itemContainers, NTTimeManager.NTTimeGame, reason);
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        NetworkItemManager.SendItemContainerDestroyServer(nts);
    }

    public static NTS_ItemContainersDestroy DestroyItemContainerServerWithoutSend(ItemContainer itemContainer, long timeStamp, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        itemContainersOnceList.Clear();
        itemContainersOnceList.Add(itemContainer);
        return DestroyItemContainerServerWithoutSend(itemContainersOnceList, timeStamp, reason);
    }
    /// <summary>
    /// IDs are read before each DestroyItemContainer call, because that call destroys the network
    /// identity. The reason travels as a byte.
    /// </summary>
    public static NTS_ItemContainersDestroy DestroyItemContainerServerWithoutSend(List<ItemContainer> itemContainers, long timeStamp, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        NTS_ItemContainersDestroy nts;
        nts = new NTS_ItemContainersDestroy();
        nts.Reason = (byte)reason;
        nts.NTIdentidyIDs = new int[itemContainers.Count];
        for (int i = 0; i < itemContainers.Count; i++)
        {
            nts.NTIdentidyIDs[i] = itemContainers[i].NTIdentity.ID;
            DestroyItemContainer(itemContainers[i], timeStamp, reason);
        }
        return nts;
    }

    /// <summary>
    /// Each ID is resolved to its container and destroyed with the message's time and reason.
    /// </summary>
    public static void DestroyItemContainerClient(NTS_ItemContainersDestroy nts)
    {
        foreach (int id in nts.NTIdentidyIDs)
        {
            DestroyItemContainer(NTIdentityManager.GetObjectAs<ItemContainer>(id), nts.TimeStamp, (DESTROY_TYPE)nts.Reason);
        }
    }

    /// <summary>
    /// Shared teardown for every destroy path. Depending on the reason, it first writes a log line
    /// for containers of the main owner and destroys the creature that a special item references.
    /// It then unlinks the container from its zone slot, releases the identity, removes the
    /// container from the manager's lists and UI, and destroys the container itself.
    /// </summary>
    public static void DestroyItemContainer(ItemContainer itemContainer, long timeStamp, DESTROY_TYPE reason = DESTROY_TYPE.NULL)
    {
        if (reason == DESTROY_TYPE.DETROYED)
        {
            if (itemContainer.NTIdentity.IsMainOwner())
            {
                LogInfo.AddMsgLinkedPosition(
                    LanguageManager.CreateMsg("ui_ingame_logmsg_itemcontainer_destroyed", new LMColorMsg(itemContainer.ItemSlot.ItemUnit.GetMsgString(-1), MainManager.Constants.COLOR_LM_RED)),
                    TF.GetTerrainBlockGlobalTopMiddlePosition(itemContainer.TerrainBlock)
                );
            }
        }
        if (reason == DESTROY_TYPE.EXPLODED)
        {
            if (itemContainer.NTIdentity.IsMainOwner())
            {
                // The number passed here is this reason's own argument to the log call, distinct
                // from the one in the BURNED branch.
                LogInfo.AddMsgItemContainerDestroyed("ui_ingame_logmsg_itemcontainer_exploded", itemContainer, 5, MainManager.Constants.COLOR_LM_RED);
            }
        }
        if (reason == DESTROY_TYPE.BURNED)
        {
            if (itemContainer.NTIdentity.IsMainOwner())
            {
                LogInfo.AddMsgItemContainerDestroyed("ui_ingame_logmsg_itemcontainer_burned", itemContainer, 6, MainManager.Constants.COLOR_LM_RED);
            }
        }
        if (reason == DESTROY_TYPE.DECAYED)
        {
            if (itemContainer.NTIdentity.IsMainOwner())
            {
                LogInfo.AddMsgRotten(itemContainer);
            }
        }
        // A special item holding a Creature is that creature carried as an item, so decaying it
        // also removes the creature.
        if (reason == DESTROY_TYPE.DECAYED && itemContainer.ItemSlot.ItemUnit.IsSpecialItem() && itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature)
        {
            MainManager.NpcManager.DestroyCreature((Creature)itemContainer.ItemSlot.ItemUnit.ReferencedObject, timeStamp);
        }
        if (reason == DESTROY_TYPE.EATEN && itemContainer.ItemSlot.ItemUnit.IsSpecialItem() && itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature)
        {
            // Npc and pet status are read before the creature is destroyed below.
            bool isNpc = itemContainer.ItemSlot.ItemUnit.ReferencedObject is Npc;
            bool isPet = ((Creature)itemContainer.ItemSlot.ItemUnit.ReferencedObject).LinkedCreatureStatusController.IsPet();
            if (itemContainer.NTIdentity.IsMainOwner())
            {
                if (isNpc || isPet)
                {
                    LogInfo.AddMsgLinkedPosition(
                        LanguageManager.CreateMsg("ui_ingame_logmsg_itemcontainer_eaten", new LMColorMsg(itemContainer.ItemSlot.ItemUnit.GetMsgString(-1), MainManager.Constants.COLOR_LM_ORANGE)),
                        TF.GetTerrainBlockGlobalTopMiddlePosition(itemContainer.TerrainBlock)
                    );
                }
            }
            MainManager.NpcManager.DestroyCreature((Creature)itemContainer.ItemSlot.ItemUnit.ReferencedObject, timeStamp);
        }
        // Only decay reports to the AI quest manager.
        if (reason == DESTROY_TYPE.DECAYED)
        {
            AIQuestManager.TryMakeItemContainerDestroyAction(itemContainer);
        }

        // Unlinking the zone slot comes first, while the container still holds its block and
        // count. The identity and manager entries are removed before the container's own destroy.
        itemContainer.ReLinkTerrainZoneItemSlot(false, timeStamp);
        NTIdentityManager.DestroyNTIdentity(itemContainer.NTIdentity);
        MainManager.ItemContainerManager.RemoveItemContainer(itemContainer);
        MainManager.ItemContainerManager.RemoveItemContainerToUpdate(itemContainer);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIItemInfoMenuPanelScript.TryDestroyIfItemContainerLinked(itemContainer);
        itemContainer.DestroyItemContainer();
    }

    #endregion DestroyItemContainer

    #region ChangeItemContainer

    /// <summary>
    /// Wraps one container and its target count in the two shared scratch lists.
    /// </summary>
    public static void ChangeItemContainerServer(ItemContainer itemContainer, int count)
    {
        itemContainersOnceList.Clear();
        countsOnceList.Clear();
        itemContainersOnceList.Add(itemContainer);
        countsOnceList.Add(count);
        ChangeItemContainerServer(itemContainersOnceList, countsOnceList);
    }

    /// <summary>
    /// counts is paired with itemContainers by index and gives the new absolute count, not a
    /// difference.
    /// </summary>
    public static void ChangeItemContainerServer(List<ItemContainer> itemContainers, List<int> counts)
    {
        NTS_ItemContainersChange nts = ChangeItemContainerServerWithoutSend(itemContainers, counts, NTTimeManager.NTTimeGame);
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        NetworkItemManager.SendItemContainerChangeServer(nts);
    }

    public static NTS_ItemContainersChange ChangeItemContainerServerWithoutSend(ItemContainer itemContainer, int count, long timeStamp)
    {
        itemContainersOnceList.Clear();
        countsOnceList.Clear();
        itemContainersOnceList.Add(itemContainer);
        countsOnceList.Add(count);
        return ChangeItemContainerServerWithoutSend(itemContainersOnceList, countsOnceList, timeStamp);
    }
    /// <summary>
    /// Builds one change entry per container and applies each immediately; TimeStamp is left for
    /// the caller to set.
    /// </summary>
    public static NTS_ItemContainersChange ChangeItemContainerServerWithoutSend(List<ItemContainer> itemContainers, List<int> counts, long timeStamp)
    {
        NTS_ItemContainersChange nts;
        nts = new NTS_ItemContainersChange();
        nts.NTS_ItemContainerChange = new NTS_ItemContainerChange[itemContainers.Count];
        for (int i = 0; i < itemContainers.Count; i++)
        {
            nts.NTS_ItemContainerChange[i] = new NTS_ItemContainerChange();
            nts.NTS_ItemContainerChange[i].NTIdentityID = itemContainers[i].NTIdentity.ID;
            nts.NTS_ItemContainerChange[i].Count = counts[i];
            ChangeItemContainer(nts.NTS_ItemContainerChange[i], timeStamp);
        }
        return nts;
    }

    /// <summary>
    /// Replays each change with the server's timestamp.
    /// </summary>
    public static void ChangeItemContainerClient(NTS_ItemContainersChange nts)
    {
        for (int i = 0; i < nts.NTS_ItemContainerChange.Length; i++)
        {
            ChangeItemContainer(nts.NTS_ItemContainerChange[i], nts.TimeStamp);
        }
    }

    /// <summary>
    /// Unlinking before SetCount and relinking after lets the zone slot bookkeeping drop the old
    /// count and take up the new one.
    /// </summary>
    private static void ChangeItemContainer(NTS_ItemContainerChange nts, long timeStamp)
    {
        ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityID);
        itemContainer.ReLinkTerrainZoneItemSlot(false, timeStamp);
        itemContainer.SetCount(nts.Count);
        itemContainer.ReLinkTerrainZoneItemSlot(true, timeStamp);
    }

    #endregion ChangeItemContainer
    #region SpawnItemContainer

    /// <summary>
    /// Places a single loaded item near terrainBlock, with a new identity and no network message;
    /// returns null when no block is found.
    /// </summary>
    public static ItemContainer TrySpawnItemUnitLoadServer(ItemUnitResource itemUnit, TerrainBlock terrainBlock, int ownerID)
    {
        TerrainBlock validTB = GetValidTerrainBlockForItemContainer(terrainBlock, ownerID);
        if (validTB == null)
        {
            Log.Writeln(Log.ERROR, "Cannot place itemcontainer... Itemcontainer destroyed");
            return null;
        }
        ItemContainer newIC = SpawnItemContainerDefault(validTB, itemUnit, ownerID, NTTimeManager.NTTimeGame);
        return newIC;
    }
    /// <summary>
    /// Scratch lists for spawning; the list parameter of the spawn methods below shares this
    /// field's name and hides it inside those methods.
    /// </summary>
    static List<ItemUnitResource> itemUnitsToSpawn = new List<ItemUnitResource>();
    static List<NTS_ItemContainer> ntsItemContainersSpawn = new List<NTS_ItemContainer>();

    /// <summary>
    /// Server-only; spawns locally and sends one message, or sends nothing when no container could
    /// be placed.
    /// </summary>
    public static void TrySpawnItemUnitServer(List<ItemUnitResource> itemUnitsToSpawn, TerrainBlock terrainBlock, int ownerID, ItemFunctions.ITEM_TRANSPORT_TYPE itemTransportType = ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        NTS_ItemContainersSpawn nts = TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, terrainBlock, ownerID, itemTransportType);
        if (nts.IsEmpty())
        {
            return;
        }
        NetworkItemManager.SendItemContainerSpawnServer(nts);
    }

    public static void TrySpawnItemUnitServer(ItemUnitResource itemUnit, TerrainBlock terrainBlock, int ownerID, ItemFunctions.ITEM_TRANSPORT_TYPE itemTransportType = ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        itemUnitsToSpawn.Clear();
        itemUnitsToSpawn.Add(itemUnit);
        TrySpawnItemUnitServer(itemUnitsToSpawn, terrainBlock, ownerID, itemTransportType);
    }

    /// <summary>
    /// Spawns prepared block/resource pairs, such as those from TrySpawnItemContainersTradeZones,
    /// and sends them in one message.
    /// </summary>
    public static void TrySpawnItemUnitServerList(List<ItemContainerSpawnStruct> icSP, int ownerID)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        NTS_ItemContainersSpawn nts = TrySpawnItemContainerWithoutSend(icSP, ownerID);
        if (nts.IsEmpty())
        {
            return;
        }
        NetworkItemManager.SendItemContainerSpawnServer(nts);
    }

    /// <summary>
    /// Last container spawned by the WithoutSend methods; if a call places nothing, it keeps its
    /// earlier value.
    /// </summary>
    public static ItemContainer ITEMCONTAINER_LASTSPAWNED = null;
    /// <summary>
    /// Each entry is placed at the nearest valid block to its own requested block. Entries with
    /// zero count or no valid block are skipped, so the message may hold fewer containers than
    /// icSP.
    /// </summary>
    public static NTS_ItemContainersSpawn TrySpawnItemContainerWithoutSend(List<ItemContainerSpawnStruct> icSP, int ownerID)
    {
        ntsItemContainersSpawn.Clear();
        for (int i = 0; i < icSP.Count; i++)
        {
            if (icSP[i].ItemUnitResource.Count == 0)
            {
                continue;
            }
            TerrainBlock validTB = GetValidTerrainBlockForItemContainer(icSP[i].TerrainBlock, ownerID);
            if (validTB == null)
            {
                Log.Writeln(Log.ERROR, "Cannot place itemcontainer... Itemcontainer destroyed");
                continue;
            }
            NTS_ItemContainer nts;
            nts = new NTS_ItemContainer();
            nts.NTS_NTIdentity.OwnerID = ownerID;
            nts.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(icSP[i].ItemUnitResource);
            nts.TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(validTB);
            // nts goes by ref, so any ID set while the identity is created lands in the entry that
            // is added and sent.
            ItemContainer newItemContainer = SpawnItemContainer(ref nts, NTTimeManager.NTTimeGame);
            ITEMCONTAINER_LASTSPAWNED = newItemContainer;
            ntsItemContainersSpawn.Add(nts);
        }
        return new NTS_ItemContainersSpawn
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTS_ItemContainer = ntsItemContainersSpawn.ToArray()
        };
    }

    public static NTS_ItemContainersSpawn TrySpawnItemContainerWithoutSend(ItemUnitResource itemUnit, TerrainBlock terrainBlock, int ownerID)
    {
        itemUnitsToSpawn.Clear();
        itemUnitsToSpawn.Add(itemUnit);
        return TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, terrainBlock, ownerID);
    }
    /// <summary>
    /// All units are placed around the same terrainBlock. The search is repeated per unit because
    /// each placed container can make its block invalid for the next.
    /// </summary>
    public static NTS_ItemContainersSpawn TrySpawnItemContainerWithoutSend(List<ItemUnitResource> itemUnitsToSpawn, TerrainBlock terrainBlock, int ownerID, ItemFunctions.ITEM_TRANSPORT_TYPE itemTransportType = ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
    {
        ntsItemContainersSpawn.Clear();
        for (int i = 0; i < itemUnitsToSpawn.Count; i++)
        {
            if (itemUnitsToSpawn[i].Count == 0)
            {
                continue;
            }
            // Set only for the search and cleared straight after; IsTerrainBlockValidForItem
            // consults AITameManager for animal-cage blocks.
            AITameManager.IC_TrySetAnimalSpawn(itemUnitsToSpawn[i]);
            TerrainBlock validTB = GetValidTerrainBlockForItemContainer(terrainBlock, ownerID);
            AITameManager.IC_SetAnimalSpawnNull();
            if (validTB == null)
            {
                Log.Writeln(Log.ERROR, "Cannot place itemcontainer... Itemcontainer destroyed");
                continue;
            }
            NTS_ItemContainer nts;
            nts = new NTS_ItemContainer();
            nts.NTS_NTIdentity.OwnerID = ownerID;
            nts.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(itemUnitsToSpawn[i]);
            nts.TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(validTB);
            ItemContainer newItemContainer = SpawnItemContainer(ref nts, NTTimeManager.NTTimeGame, itemTransportType);
            ITEMCONTAINER_LASTSPAWNED = newItemContainer;
            ntsItemContainersSpawn.Add(nts);
        }
        return new NTS_ItemContainersSpawn
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            ItemTransportType = (byte)itemTransportType,
            NTS_ItemContainer = ntsItemContainersSpawn.ToArray()
        };
    }

    /// <summary>
    /// Replays a spawn message; the transport type is sent as a byte and cast back.
    /// </summary>
    public static void SpawnItemContrainersClient(ref NTS_ItemContainersSpawn nts)
    {
        for (int i = 0; i < nts.NTS_ItemContainer.Length; i++)
        {
            SpawnItemContainer(ref nts.NTS_ItemContainer[i], nts.TimeStamp, (ItemFunctions.ITEM_TRANSPORT_TYPE)nts.ItemTransportType);
        }
    }

    public static void SpawnItemContainerClient(NTS_ItemContainer nts, long timeStamp)
    {
        SpawnItemContainer(ref nts, timeStamp);
    }

    /// <summary>
    /// Shared by server and client. The container is instantiated from the static prefab, given its
    /// identity and item, and registered with the manager. It is then linked to any zone slot on
    /// its block, its decay is checked, and the transport type is stored; the UI is refreshed only
    /// for non-default transport.
    /// </summary>
    private static ItemContainer SpawnItemContainer(ref NTS_ItemContainer nts, long timeStamp, ItemFunctions.ITEM_TRANSPORT_TYPE itemTransportType = ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
    {
        GameObject go = Instantiate(PrefabItemContainer);
        ItemContainer newItemContainer = go.GetComponent<ItemContainer>();
        NTIdentityManager.CreateNTId_SC(ref newItemContainer.NTIdentity, newItemContainer, nts.NTS_NTIdentity.OwnerID, ref nts.NTS_NTIdentity.ID);
        newItemContainer.InitItemContainer(NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit), NTIdentityManager.GetObjectOfType<TerrainBlock>(nts.TerrainBlock), timeStamp);
        MainManager.ItemContainerManager.AddItemContainer(newItemContainer);
        MainManager.ItemContainerManager.AddItemContainerToUpdate(newItemContainer);
        RelinkItemContainer(newItemContainer, timeStamp);
        newItemContainer.ReCheckDecayStatus(timeStamp);
        newItemContainer.ItemSlot.ItemUnit.Status.TransportType = (byte)itemTransportType;
        if (itemTransportType != ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
        {
            newItemContainer.UpdateUI();
        }
        return newItemContainer;
    }

    /// <summary>
    /// Local-only spawn with a fresh identity and no message; returns the shared list described
    /// below.
    /// </summary>
    public static List<ItemContainer> TrySpawnItemUnitDefault(ItemUnitResource itemUnit, TerrainBlock terrainBlock, int ownerID, long timeStamp)
    {
        itemUnitsToSpawn.Clear();
        itemUnitsToSpawn.Add(itemUnit);
        List<ItemContainer> ic = TrySpawnItemContainerWithoutSendDefault(itemUnitsToSpawn, terrainBlock, ownerID, timeStamp);
        return ic;
    }
    /// <summary>
    /// Returned to callers directly, so a returned list is cleared and refilled by the next Default
    /// spawn call.
    /// </summary>
    private static List<ItemContainer> itemContainersCreated = new List<ItemContainer>();
    private static List<NTS_ItemContainer> ntsItemContainersDestroySpawn = new List<NTS_ItemContainer>();
    public static List<ItemContainer> TrySpawnItemContainerWithoutSendDefault(List<ItemUnitResource> itemUnitsToSpawn, TerrainBlock terrainBlock, int ownerID, long timeStamp)
    {
        itemContainersCreated.Clear();
        for (int i = 0; i < itemUnitsToSpawn.Count; i++)
        {
            if (itemUnitsToSpawn[i].Count == 0)
            {
                continue;
            }
            TerrainBlock validTB = GetValidTerrainBlockForItemContainer(terrainBlock, ownerID);
            if (validTB == null)
            {
                Log.Writeln(Log.ERROR, "Cannot place itemcontainer... Itemcontainer destroyed");
                continue;
            }
            ItemContainer newItemContainer = SpawnItemContainerDefault(validTB, itemUnitsToSpawn[i], ownerID, timeStamp);
            itemContainersCreated.Add(newItemContainer);
        }
        return itemContainersCreated;
    }

    /// <summary>
    /// Like SpawnItemContainer, but the identity is created directly instead of from a message, and
    /// no transport type is set.
    /// </summary>
    private static ItemContainer SpawnItemContainerDefault(TerrainBlock terrainBlock, ItemUnitResource itemUnit, int ownerID, long timeStamp)
    {
        GameObject go = Instantiate(PrefabItemContainer);
        ItemContainer newItemContainer = go.GetComponent<ItemContainer>();
        newItemContainer.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(newItemContainer, ownerID);
        newItemContainer.InitItemContainer(itemUnit, terrainBlock, timeStamp);
        MainManager.ItemContainerManager.AddItemContainer(newItemContainer);
        MainManager.ItemContainerManager.AddItemContainerToUpdate(newItemContainer);
        RelinkItemContainer(newItemContainer, timeStamp);
        newItemContainer.ReCheckDecayStatus(timeStamp);
        return newItemContainer;
    }

    /// <summary>
    /// Links the container to the zone slot on its block when one exists; containers on plain
    /// ground stay unlinked.
    /// </summary>
    private static void RelinkItemContainer(ItemContainer itemContainer, long timeStamp)
    {
        TerrainZoneItemSlot tZIS = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(itemContainer.TerrainBlock);
        if (tZIS != null)
        {
            itemContainer.LinkTerrainZoneItemSlot(tZIS);
            itemContainer.ReLinkTerrainZoneItemSlot(true, timeStamp);
        }
    }
    #endregion SpawnItemContainer
    #region ItemContainerAction

    /// <summary>
    /// Spawns each dropped item at its own block, then moves the given containers to valid blocks,
    /// all with the passed timestamp and without sending.
    /// </summary>
    public static void ItemContainerActionAfterBuildDestroy(List<BuildStructureManager.ItemUnitDestroySpawn> itemUnits, List<ItemContainer> itemContainers, long timeStamp)
    {
        for (int i = 0; i < itemUnits.Count; i++)
        {
            TrySpawnItemUnitDefault(itemUnits[i].ItemUnit, itemUnits[i].TerrainBlock, itemUnits[i].OwnerID, timeStamp);
        }
        TryRespawnItemContainerServerWithoutSend(itemContainers, timeStamp);
    }

    public static void ItemContainerActionAfterAfterNTInitBoth(List<ItemUnitResource> itemUnits, TerrainBlock terrainBlock, int ownerID, long timeStamp)
    {
        List<ItemContainer> ic = TrySpawnItemContainerWithoutSendDefault(itemUnits, terrainBlock, ownerID, timeStamp);
    }

    public static void RespawnItemContainerServer(ItemContainer itemContainer)
    {
        itemContainersOnceList.Clear();
        itemContainersOnceList.Add(itemContainer);
        RespawnItemContainerServer(itemContainersOnceList);
    }

    /// <summary>
    /// An empty input returns at once; a result with no moved containers is not sent.
    /// </summary>
    public static void RespawnItemContainerServer(List<ItemContainer> itemContainers)
    {
        if (itemContainers.Count == 0)
        {
            return;
        }
        NTS_ItemContainersRespawn nts = TryRespawnItemContainerServerWithoutSend(itemContainers, NTTimeManager.NTTimeGame);
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        if (!nts.IsEmpty())
        {
            NetworkItemManager.SendItemContainerRespawnServer(nts);
        }
    }

    static List<NTS_ItemContainerRespawn> ntsItemContainersRespawn = new List<NTS_ItemContainerRespawn>();

    /// <summary>
    /// Containers with no valid block keep their current block and are left out of the message.
    /// </summary>
    private static NTS_ItemContainersRespawn TryRespawnItemContainerServerWithoutSend(List<ItemContainer> itemContainers, long timeStamp)
    {
        ntsItemContainersRespawn.Clear();
        for (int i = 0; i < itemContainers.Count; i++)
        {
            TerrainBlock validTB = GetValidTerrainBlockForItemContainer(itemContainers[i].TerrainBlock, itemContainers[i].NTIdentity.OwnerID);
            if (validTB == null)
            {
                Log.Writeln(Log.ERROR, "Cannot respawn itemcontainer... itemcontainer stays");
                continue;
            }
            RespawnItemContainer(itemContainers[i], validTB, timeStamp);
            ntsItemContainersRespawn.Add(new NTS_ItemContainerRespawn()
            {
                NTIdentityID = itemContainers[i].NTIdentity.ID,
                TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(validTB)
            });
        }
        return new NTS_ItemContainersRespawn
        {
            NTS_ItemContainerRespawn = ntsItemContainersRespawn.ToArray()
        };
    }

    public static void RespawnItemContainerClient(NTS_ItemContainersRespawn nts)
    {
        for (int i = 0; i < nts.NTS_ItemContainerRespawn.Length; i++)
        {
            RespawnItemContainer(
                NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerRespawn[i].NTIdentityID),
                NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_ItemContainerRespawn[i].TerrainBlock),
                nts.TimeStamp
            );
        }
    }

    /// <summary>
    /// Records the old block, detaches from any zone slot, and moves to the new block. It then
    /// relinks to the slot there and tells the manager about the move from the old block. The old
    /// block is kept because the manager needs it after ReInitTerrainBlock changes the block.
    /// </summary>
    private static void RespawnItemContainer(ItemContainer itemContainer, TerrainBlock terrainBlock, long timeStamp)
    {
        TerrainBlock oldTB = itemContainer.TerrainBlock;
        if (itemContainer.IsLinkedToTerrainZoneItemSlot())
        {
            itemContainer.ReLinkTerrainZoneItemSlot(false, timeStamp);
            itemContainer.LinkTerrainZoneItemSlot(null);
        }
        itemContainer.ReInitTerrainBlock(terrainBlock);
        RelinkItemContainer(itemContainer, timeStamp);
        MainManager.ItemContainerManager.RelinkItemContainer(itemContainer, oldTB);
        itemContainer.ReInitItemOnParent();
    }

    #endregion ItemContainerAction
    #region LoadItemContainer

    /// <summary>
    /// Restores a container from save data and registers it; no block search, zone relink or decay
    /// check is done here.
    /// </summary>
    public static ItemContainer LoadItemContainer(SaveItemContainer save)
    {
        GameObject go = Instantiate(PrefabItemContainer);
        ItemContainer itemContainer = go.GetComponent<ItemContainer>();
        itemContainer.LoadItemContainer(save);
        MainManager.ItemContainerManager.AddItemContainer(itemContainer);
        MainManager.ItemContainerManager.AddItemContainerToUpdate(itemContainer);
        return itemContainer;
    }
    #endregion LoadItemContainer
    /// <summary>
    /// Returns null for anything that is not ItemEquipment. The copy is created at the holder's
    /// pose and parented, then given the prefab's local position and rotation, so its offset from
    /// the holder matches the prefab.
    /// </summary>
    public static GameObject TrySpawnItemOnWeaponHolder(ItemResource item, Transform transformWeaponHolder)
    {
        if (!(item is ItemEquipment))
        {
            return null;
        }
        ItemEquipment itemEquipment = (ItemEquipment)item;
        GameObject goEquipment = Instantiate(itemEquipment.PSIEquipment.PrefabEquipment, transformWeaponHolder.position, transformWeaponHolder.rotation);
        goEquipment.transform.SetParent(transformWeaponHolder.transform);
        goEquipment.transform.localPosition = itemEquipment.PSIEquipment.PrefabEquipment.transform.localPosition;
        goEquipment.transform.localRotation = itemEquipment.PSIEquipment.PrefabEquipment.transform.localRotation;
        return goEquipment;
    }

    /// <summary>
    /// Same as the weapon holder, but it also copies the prefab's local scale.
    /// </summary>
    public static GameObject TrySpawnItemOnBodyArmornHolder(ItemResource item, Transform transformWeaponHolder)
    {
        if (!(item is ItemEquipment))
        {
            return null;
        }
        ItemEquipment itemEquipment = (ItemEquipment)item;
        GameObject goEquipment = Instantiate(itemEquipment.PSIEquipment.PrefabEquipment, transformWeaponHolder.position, transformWeaponHolder.rotation);
        goEquipment.transform.SetParent(transformWeaponHolder.transform);
        goEquipment.transform.localPosition = itemEquipment.PSIEquipment.PrefabEquipment.transform.localPosition;
        goEquipment.transform.localRotation = itemEquipment.PSIEquipment.PrefabEquipment.transform.localRotation;
        goEquipment.transform.localScale = itemEquipment.PSIEquipment.PrefabEquipment.transform.localScale;
        return goEquipment;
    }

    /// <summary>
    /// Spawns any given prefab under the holder, using that prefab's local offset and rotation.
    /// </summary>
    public static GameObject TrySpawnItemOnToolHolder(GameObject item, Transform transformToolHolder)
    {
        GameObject goEquipment = Instantiate(item, transformToolHolder.position, transformToolHolder.rotation);
        goEquipment.transform.SetParent(transformToolHolder.transform);
        goEquipment.transform.localPosition = item.transform.localPosition;
        goEquipment.transform.localRotation = item.transform.localRotation;
        return goEquipment;
    }

    /// <summary>
    /// A special item is a referenced creature, not a model: its move controller is attached to the
    /// holder and null is returned. Otherwise the resource's transport prefab is instantiated under
    /// the holder.
    /// </summary>
    public static GameObject TrySpawnItemUnitOnTransportHolder(ItemUnitResource itemUnit, Transform transformTransportHolder, Creature creatureTransport)
    {
        GameObject goEquipment = null;
        if (itemUnit.IsSpecialItem())
        {
            // While neither status items are loading nor the scene is loaded, special items are
            // skipped and null is returned.
            if (!NTSettings.IS_LOADING_STATUS_ITEMS && !NTSettings.IS_SCENE_LOADED)
            {
                return null;
            }
            Creature specialCreature = (Creature)itemUnit.ReferencedObject;
            MoveController creatureMoveController = Creature.TryGetMoveControllerOfCreature(specialCreature);
            creatureMoveController.SetMoveControllerAsItem(transformTransportHolder, creatureTransport);
        }
        else
        {
            ItemResource item = itemUnit.Item;
            goEquipment = Instantiate(item.PSIResource.PrefabTransport, transformTransportHolder.position, transformTransportHolder.rotation);
            goEquipment.transform.SetParent(transformTransportHolder.transform);
            goEquipment.transform.localPosition = item.PSIResource.PrefabTransport.transform.localPosition;
            goEquipment.transform.localRotation = item.PSIResource.PrefabTransport.transform.localRotation;
        }
        return goEquipment;
    }

    public static GameObject TrySpawnItemOnSpecialHolder(ItemResource item, Transform transformSpecialHolder)
    {
        if (!(item is ItemEquipment))
        {
            return null;
        }
        ItemEquipment itemEquipment = (ItemEquipment)item;
        if (itemEquipment.PSIEquipment.PrefabEquipment2 == null)
        {
            return null;
        }
        GameObject goEquipment = Instantiate(itemEquipment.PSIEquipment.PrefabEquipment2, transformSpecialHolder.position, transformSpecialHolder.rotation);
        goEquipment.transform.SetParent(transformSpecialHolder.transform);
        goEquipment.transform.localPosition = itemEquipment.PSIEquipment.PrefabEquipment2.transform.localPosition;
        goEquipment.transform.localRotation = itemEquipment.PSIEquipment.PrefabEquipment2.transform.localRotation;
        return goEquipment;
    }

    /// <summary>
    /// Finds the nearest block that can take an item, in three stages that stop at the first hit.
    /// First a walk over connected nav levels from the walkable block below. Then the rings of
    /// GetTerrainBlockIndicesInCubicRadiusBorderY for radii 0 to 19, and then the full cubic
    /// borders for radii 0 to 29. Each ring index in those two stages is scanned downward for a
    /// valid block. A hit beyond radius 10 is logged as a warning. terrainBlock must not be null
    /// once the later stages are reached.
    /// </summary>
    public static TerrainBlock GetValidTerrainBlockForItemContainer(TerrainBlock terrainBlock, int ownerID)
    {
        int searchRangeY = 10;

        int searchRangeAll = 20;
        int searchRangeCube = 30;

        //Search in navlevels nearby
        TerrainBlock bottomBlock = TF.GetWalkableTerrainBlockInYMinus(terrainBlock);
        if (bottomBlock != null)
        {
            TerrainBlock foundTB1 = SearchInNavLevels(bottomBlock, ownerID, searchRangeY);
            if (foundTB1 != null)
            {
                return foundTB1;
            }
        }

        for (int i = 0; i < searchRangeAll; i++)
        {
            List<Vector3Int> terrainBlockIndices = TF.GetTerrainBlockIndicesInCubicRadiusBorderY(terrainBlock.TerrainBlockIndex, i);
            foreach (Vector3Int v in terrainBlockIndices)
            {
                TerrainBlock tempTB = GetValidNegativYTerrainBlock(TF.GetTerrainBlockAtIndex(v), ownerID);
                if (tempTB != null)
                {
                    if (i > searchRangeY)
                    {
                        Log.Writeln(Log.WARN, "ItemContainerSearchRange Y-Search: " + i);
                    }
                    return tempTB;
                }
            }
        }

        for (int i = 0; i < searchRangeCube; i++)
        {
            List<Vector3Int> terrainBlockIndices = TF.GetTerrainBlockIndicesInCubicRadiusBorder(terrainBlock.TerrainBlockIndex, i);
            foreach (Vector3Int v in terrainBlockIndices)
            {
                TerrainBlock tempTB = GetValidNegativYTerrainBlock(TF.GetTerrainBlockAtIndex(v), ownerID);
                if (tempTB != null)
                {
                    if (i > searchRangeY)
                    {
                        Log.Writeln(Log.WARN, "ItemContainerSearchRange C-Search: " + i);
                    }
                    return tempTB;
                }
            }
        }
        return null;
    }

    static List<TerrainNavLevel> openTerrainNavLevels = new List<TerrainNavLevel>();

    /// <summary>
    /// Breadth-first search over linked nav levels, with the result from the first level whose
    /// block is valid for the item. Levels 0 to range are checked, and at most 1001 entries in
    /// total. Links are followed only where the owner's AI player may cross.
    /// </summary>
    private static TerrainBlock SearchInNavLevels(TerrainBlock terrainBlock, int ownerID, int range)
    {
        TerrainBlock tb = null;
        if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
        {
            return null;
        }
        openTerrainNavLevels.Clear();
        int currentLevelSearch = 0;
        // Index in the open list at which the current distance level ends. Example: start [A] ends
        // at 1; after A adds B and C, level 1 ends at 3, and the level counter rises when i + 1
        // reaches that mark.
        int counterNextLevelSearch = 1;
        terrainBlock.TerrainNavLevel.IsMarkedPathSearch = true;
        openTerrainNavLevels.Add(terrainBlock.TerrainNavLevel);
        int maxCheckCounter = 1000;
        for (int i = 0; i < openTerrainNavLevels.Count; i++)
        {
            TerrainNavLevel tempTNL = openTerrainNavLevels[i];
            if (i > maxCheckCounter)
            {
                break;
            }
            if (IsTerrainBlockValidForItem(tempTNL.TerrainBlock, ownerID))
            {
                tb = tempTNL.TerrainBlock;
                break;
            }
            foreach (TerrainNavLevel tnl in tempTNL.TerrainNavLevelLinks)
            {
                if (!tnl.IsMarkedPathSearch && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(tnl, AIPlayerManager.GetAIPlayer(ownerID).GetTPNL()))
                {
                    tnl.IsMarkedPathSearch = true;
                    openTerrainNavLevels.Add(tnl);
                }
            }
            if (i + 1 == counterNextLevelSearch)
            {
                currentLevelSearch++;
                counterNextLevelSearch = openTerrainNavLevels.Count;
                // With range 10, the counter reaches 11 after the last level-10 entry, so level-10
                // blocks are checked but their neighbours are not.
                if (currentLevelSearch == range + 1)
                {
                    break;
                }
            }
        }
        // Every queued level is unmarked, including ones never checked, so the next search starts
        // with clean flags; this also runs after an early break.
        foreach (TerrainNavLevel tnl in openTerrainNavLevels)
        {
            tnl.IsMarkedPathSearch = false;
        }
        openTerrainNavLevels.Clear();
        return tb;
    }

    /// <summary>
    /// Walks straight down from the start block, one bottom block at a time, and returns the first
    /// valid block, or null when the column ends.
    /// </summary>
    private static TerrainBlock GetValidNegativYTerrainBlock(TerrainBlock startTerrainBlock, int ownerID)
    {
        TerrainBlock tb = startTerrainBlock;
        while (tb != null)
        {
            if (IsTerrainBlockValidForItem(tb, ownerID))
            {
                return tb;
            }
            tb = TF.TerrainBlockBottomBlock(tb);
        }
        return null;
    }

    /// <summary>
    /// Blocks excluded from item placement while set; SetDropLock clears its block when isLocked is
    /// false, and SetSpawnLock clears its block when passed null.
    /// </summary>
    private static TerrainBlock TERRAINBLOCK_DROP_LOCK = null;
    public static void SetDropLock(NTS_ItemContainerTerrainZoneTarget nts, bool isLocked)
    {
        if (!isLocked)
        {
            TERRAINBLOCK_DROP_LOCK = null;
        }
        else
        {
            TERRAINBLOCK_DROP_LOCK = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock);
        }
    }
    private static TerrainBlock TERRAINBLOCK_SPAWN_LOCK = null;
    public static void SetSpawnLock(TerrainBlock terrainBlock)
    {
        TERRAINBLOCK_SPAWN_LOCK = terrainBlock;
    }

    /// <summary>
    /// A block is valid only if it has a nav level, is neither lock block, and has a free top block
    /// that is not blocked in the info database. It must also pass the zone, mine, destroyed build
    /// component, quest, connector and animal-cage rules below. Checks run cheapest first, and any
    /// failure returns false at once.
    /// </summary>
    public static bool IsTerrainBlockValidForItem(TerrainBlock terrainBlock, int ownerID)
    {
        if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
        {
            return false;
        }
        if (terrainBlock == TERRAINBLOCK_DROP_LOCK)
        {
            return false;
        }
        if (terrainBlock == TERRAINBLOCK_SPAWN_LOCK)
        {
            return false;
        }
        TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
        if (topBlock == null || topBlock.IsBlockedByItem || MainManager.TerrainBlockInfoDataBase.IsBlockedTerrainBlockAndPre(topBlock))
        {
            return false;
        }
        TerrainZoneItemSlot tzis = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(terrainBlock);
        // A block inside a zone needs that zone's owner to match ownerID and its slot to be
        // unlocked.
        if (tzis != null)
        {
            if (tzis.TerrainZoneItem.NTIdentity.OwnerID != ownerID || tzis.IsLocked())
            {
                return false; // cannot lay item on other players buildzone
            }
        }
        BuildComponentFoundation bcFundation = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentFoundation>(terrainBlock);
        // Mine blocks are refused only when they lie outside any zone and have no foundation.
        if (tzis == null && bcFundation == null && MainManager.TerrainManager.TerrainBlockVisManager.TerrainBlocksVisualizeDictMine.ContainsKey(terrainBlock))
        {
            return false; // cannot lay item in mine
        }
        if (MainManager.TerrainManager.TerrainBlockVisManager.TerrainBlocksVisualizeDictDestoryBC.ContainsKey(terrainBlock))
        {
            return false; // cannot lay item in destro bc
        }
        if (AICSPManager.IsCSPBlocked(terrainBlock))
        {
            return false; // AI - cannot lay item on important queststructures
        }
        // The connector type is taken from the block above, where the item would rest.
        BuildComponentBase.CONNECTOR_TYPE btype = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.TerrainBlockTopBlock(terrainBlock));
        if (btype == BuildComponentBase.CONNECTOR_TYPE.FURNITURE || btype == BuildComponentBase.CONNECTOR_TYPE.PATH_ONLY)
        {
            return false; // cannot lay item on furniture (food) or path
        }
        if (btype == BuildComponentBase.CONNECTOR_TYPE.ANIMAL_CAGE && !AITameManager.IC_IsItemSpawnInAnimalCageValid(terrainBlock))
        {
            return false; // cannot spawn item in animal cage
        }
        return true;
    }
}
