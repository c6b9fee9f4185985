/*
 * Groups one or more item containers holding the same item into a single pickup job, with a count
 * still to remove and a flag to ignore forbids. It can be built from a container list, a single
 * container, a network snapshot or a save, and snapshot and save both store containers by network
 * identity ID. Callers work through the list front to back: GetCurrentItemContainer gives the head
 * and SetNext unlocks it and drops it. Locking, message text, validity checks and path points all
 * read the same list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemContainerCollector {
    public int RemoveCount;
    public bool IsIgnoreForbid;

    public ItemResource Item;
    public List<ItemContainer> ItemContainers = new List<ItemContainer>();

    private List<TerrainBlock> terrainBlocksPathPoints = new List<TerrainBlock>(16);

    public ItemContainerCollector() {
    }

    /// <summary>
    /// The list is copied, so later changes to the caller's list do not reach this collector; Item
    /// is read from the first entry, so the list must not be empty.
    /// </summary>
    public ItemContainerCollector(List<ItemContainer> itemContainers, int removeCount) {
        this.ItemContainers = new List<ItemContainer>(itemContainers);
        RemoveCount = removeCount;

        this.Item = ItemContainers[0].ItemSlot.ItemUnit.Item;
    }

    public ItemContainerCollector(NTS_ItemContainerCollector nts) {
        this.Item = ItemDataBase.GetItemByID<ItemResource>(nts.ItemID);

        RemoveCount = nts.RemoveCount;
        IsIgnoreForbid = nts.IsIgnoreForbid;

        // Each ID is resolved through NTIdentityManager, and the result is added even if the
        // lookup finds nothing, which CheckAfterLoadValid later detects.
        for (int i = 0; i < nts.NTIdentidyIDs.Length; i++) {
            ItemContainers.Add(NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyIDs[i]));

        }
    }

    public ItemContainerCollector(ItemContainer itemContainer, int removeCount = 1, bool isIgnoreForbid = false) {
        ItemContainers.Add(itemContainer);
        RemoveCount = removeCount;

        this.Item = itemContainer.ItemSlot.ItemUnit.Item;
        IsIgnoreForbid = isIgnoreForbid;
    }

    /// <summary>
    /// Drops containers from the end while the remaining amount still covers newCount. Example:
    /// counts 5,5,5, removeCount 15, newCount 7: the last gives 10 ≥ 7 and is removed, the next
    /// gives 5 &lt; 7 and stops, leaving two containers and RemoveCount 7.
    /// </summary>
    public void ReduceToCount(int removeCount, int newCount) {
        for (int i = ItemContainers.Count - 1; i >= 0; i--) {
            removeCount -= ItemContainers[i].ItemSlot.ItemUnit.Count;
            if (removeCount >= newCount) {
                ItemContainers.RemoveAt(i);
            } else {
                break;
            }
        }

        RemoveCount = newCount;
    }

    public NTS_ItemContainerCollector CreateNTS() {
        var nts = new NTS_ItemContainerCollector();
        nts.ItemID = this.Item.PSIItem.ID;
        nts.RemoveCount = RemoveCount;
        nts.IsIgnoreForbid = IsIgnoreForbid;
        nts.NTIdentidyIDs = new int[ItemContainers.Count];

        for (int i = 0; i < nts.NTIdentidyIDs.Length; i++) {
            nts.NTIdentidyIDs[i] = ItemContainers[i].NTIdentity.ID;
        }

        return nts;
    }

    /// <summary>
    /// Stores the same fields as CreateNTS, with containers again kept as network identity IDs.
    /// </summary>
    public SaveItemContainerCollector Save() {
        var save = new SaveItemContainerCollector();
        save.RemoveCount = RemoveCount;
        save.SaveItemID = this.Item.PSIItem.ID;
        save.IsIgnoreForbid = IsIgnoreForbid;
        save.SaveItemContainersIDs = new int[ItemContainers.Count];

        for (int i = 0; i < save.SaveItemContainersIDs.Length; i++) {
            save.SaveItemContainersIDs[i] = ItemContainers[i].NTIdentity.ID;
        }

        return save;
    }

    /// <summary>
    /// Adds to ItemContainers without clearing it, so this is meant for a freshly built collector.
    /// </summary>
    public void Load(SaveItemContainerCollector save) {
        RemoveCount = save.RemoveCount;
        this.Item = ItemDataBase.GetItemByID<ItemResource>(save.SaveItemID);
        IsIgnoreForbid = save.IsIgnoreForbid;

        for (int i = 0; i < save.SaveItemContainersIDs.Length; i++) {
            ItemContainers.Add(NTIdentityManager.GetObjectAs<ItemContainer>(save.SaveItemContainersIDs[i]));
        }
    }

    /// <summary>
    /// Unlocks the head container (single or multi lock, matching how it was locked), removes it
    /// and returns whether another container is left; returns false on an empty list.
    /// </summary>
    public bool SetNext(object referencedobject, int ownerID, bool multiLock = false, int multiLockCount = 1) {
        if (ItemContainers.Count == 0)
            return false;

        var currentContainer = GetCurrentItemContainer();
        // A resolved ID can leave a null entry, so the head is checked before unlocking.
        if (currentContainer != null) {
            if (multiLock == false) {
                currentContainer.SetLockedNT(referencedobject, false, ownerID);
            } else {
                currentContainer.SetMultiLockedNT(referencedobject, false, ownerID, multiLockCount);
            }
        }

        ItemContainers.RemoveAt(0);
        return !(ItemContainers.Count == 0);
    }

    public ItemContainer GetCurrentItemContainer() {
        if (ItemContainers.Count == 0)
            return null;

        return ItemContainers[0];
    }

    /// <summary>
    /// Applies the lock state to every container; null entries are skipped by the helper.
    /// </summary>
    public void SetLockedNT(object referencedobject, bool isLocked, int ownerID) {
        foreach (var itemContainer in ItemContainers) {
            SetProgressLockLocked(itemContainer, referencedobject, isLocked, ownerID);
        }
    }

    private void SetProgressLockLocked(ItemContainer itemContainer, object referencedobject, bool isLocked, int ownerID) {
        if (itemContainer == null)
            return;

        itemContainer.SetLockedNT(referencedobject, isLocked, ownerID);
    }

    public void SetMultiLockedNT(object referencedobject, bool isLocked, int ownerID, int multiLockCount) {
        foreach (var itemContainer in ItemContainers) {
            SetProgressMultiLockLocked(itemContainer, referencedobject, isLocked, ownerID, multiLockCount);
        }
    }

    private void SetProgressMultiLockLocked(ItemContainer itemContainer, object referencedobject, bool isLocked, int ownerID, int multiLockCount) {
        if (itemContainer == null)
            return;

        itemContainer.SetMultiLockedNT(referencedobject, isLocked, ownerID, multiLockCount);
    }

    public string GetMsgStr() {
        if (ItemContainers.Count == 0)
            return string.Empty;

        // Text is built from the head container's unit but with the collector's RemoveCount rather
        // than that unit's own count.
        return ItemContainers[0].ItemSlot.ItemUnit.GetMsgString(RemoveCount);
    }

    public string GetMsgStrQuality(bool isQualityColored) {
        if (ItemContainers.Count == 0)
            return string.Empty;

        return ItemContainers[0].ItemSlot.ItemUnit.GetMsgStringQuality(isQualityColored, RemoveCount);
    }

    public string GetMsgStrWithOutCount() {
        if (Item == null)
            return string.Empty;

        // With no containers left, the item's title is used as a fallback name.
        if (ItemContainers.Count == 0)
            return Item.PSIItem.Title;

        var outPut = ItemUnitResource.GetNameOfItemUnit(ItemContainers[0].ItemSlot.ItemUnit);

        return outPut;
    }

    /// <summary>
    /// Returns true as soon as any entry is null or its container is destroyed.
    /// </summary>
    public bool CheckServerAlreadyValid() {
        foreach (var itemContainer in ItemContainers) {
            if (itemContainer == null || itemContainer.ItemContainerStatusController.IsDestroyed)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false if any ID failed to resolve to a container after loading.
    /// </summary>
    public bool CheckAfterLoadValid() {
        foreach (var itemContainer in ItemContainers) {
            if (itemContainer == null) {
                return false;
            }
        }

        return true;
    }

    public bool IsPriorityItem() {
        foreach (var itemContainer in ItemContainers) {
            if (itemContainer != null && !itemContainer.ItemSlot.ItemUnit.IsNullOrZero()) {
                // Null or empty units are skipped; any remaining one with PRIORITY transport type
                // makes the whole collector a priority job.
                var type = (ItemFunctions.ITEM_TRANSPORT_TYPE)itemContainer.ItemSlot.ItemUnit.Status.TransportType;
                if (type == ItemFunctions.ITEM_TRANSPORT_TYPE.PRIORITY) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns one shared buffer that is cleared and refilled on every call to either path method,
    /// so a caller that keeps the result must copy it first.
    /// </summary>
    public List<TerrainBlock> GetPathPoints() {
        terrainBlocksPathPoints.Clear();
        foreach (var itemContainer in ItemContainers) {
            terrainBlocksPathPoints.Add(itemContainer.TerrainBlock);
        }

        return terrainBlocksPathPoints;
    }

    public List<TerrainBlock> GetPathPointsWithTarget(TerrainBlock terrainBlockTarget) {
        terrainBlocksPathPoints.Clear();
        foreach (var itemContainer in ItemContainers) {
            terrainBlocksPathPoints.Add(itemContainer.TerrainBlock);
        }

        // The target block is appended after all container blocks, making it the last path point.
        terrainBlocksPathPoints.Add(terrainBlockTarget);

        return terrainBlocksPathPoints;
    }
}
