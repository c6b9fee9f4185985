/*
 * Links one item container to a terrain zone and keeps the zone's per-owner item totals in step as
 * containers are swapped in or out. It also tracks whether the held item unit is valid for that
 * zone. The slot counts as locked when either its own progress lock or the linked container's
 * slot-request lock is held. Small holders follow for per-zone item counts, per-item allowed and
 * special flags indexed by a byte type with save and load, and default and special sort states.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TerrainZoneItemSlot : TerrainZoneSlot
{
    public TerrainZoneItems TerrainZoneItem;

    public TerrainBlock TerrainBlock;
    public ItemContainer ItemContainer;

    public bool IsItemValidOnTerrainZoneItemSlot; //this is for ui of real dark gray background

    //Lock
    protected TProgressLock ProgressLockInNpcProgress = new TProgressLock();

    public TerrainZoneItemSlot():base()
    {
        
    }

    /// <summary>
    /// When no container is linked the flag is left untouched, so it keeps whatever value it last
    /// had.
    /// </summary>
    public void RecaluclateValidity()
    {
        if (IsNull())
            return;

        IsItemValidOnTerrainZoneItemSlot = TerrainZoneItem.CheckItemUnitValidOnZone(ItemContainer.ItemSlot.ItemUnit);
    }

    /// <summary>
    /// Old and new items are read first because the field is replaced partway through. The old
    /// container's item and count are removed from the zone totals before the swap, and the new
    /// container's are added after it, both under the zone owner's ID and the given time stamp.
    /// Production is re-initialised for the old item, and for the new one only when it is a
    /// different object. Swapping in a container holding the same item therefore re-initialises
    /// once, not twice.
    /// </summary>
    public void RelinkNewItemContainer(ItemContainer itemContainer, long timeStamp)
    {
        var oldItem = (ItemContainer == null)?null: ItemContainer.ItemSlot.ItemUnit.Item;
        var newItem = (itemContainer == null) ? null : itemContainer.ItemSlot.ItemUnit.Item;

        if (!IsNull())
        {
            TerrainZoneItem.RemoveItemUnitToTerrainZoneItemTotalItemInfoss(ItemContainer.ItemSlot.ItemUnit.Item, ItemContainer.ItemSlot.ItemUnit.Count, TerrainZoneItem.NTIdentity.OwnerID, timeStamp);
        }

        ItemContainer = itemContainer;

        if (!IsNull())
        {
            TerrainZoneItem.AddItemUnitToTerrainZoneItemTotalItemInfoss(ItemContainer.ItemSlot.ItemUnit.Item, ItemContainer.ItemSlot.ItemUnit.Count, TerrainZoneItem.NTIdentity.OwnerID, timeStamp);
        }

        if(oldItem!=null)
            AIItemProductionManager.TryReInitCurrentBuildComponentFromItem(TerrainZoneItem.NTIdentity.OwnerID, oldItem);

        if (newItem != null && (object)newItem != (object)oldItem)
            AIItemProductionManager.TryReInitCurrentBuildComponentFromItem(TerrainZoneItem.NTIdentity.OwnerID, newItem);

        RecaluclateValidity();
    }

    public bool IsNull()
    {
        return (ItemContainer == null); //because it can be null
    }

    /// <summary>
    /// Compares by reference, with both sides cast to object so any overloaded equality on Item is
    /// bypassed. An empty slot returns false even when the item passed in is null.
    /// </summary>
    public bool IsItem(Item item)
    {
        if (IsNull())
        {
            return false;
        }
        else
        {
            if ((object)ItemContainer.ItemSlot.ItemUnit.Item == (object)(item))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The container is unlinked from this slot and has its decay rechecked while the slot still
    /// references it. Relinking to null then removes its count from the zone totals and
    /// recalculates validity.
    /// </summary>
    public void DestroyTerrainZoneItemSlot(long timeStamp)
    {
        if (!IsNull())
        {
            ItemContainer.LinkTerrainZoneItemSlot(null);
            ItemContainer.ReCheckDecayStatus(timeStamp);
        }

        IsDestroyed = true;
        RelinkNewItemContainer(null, timeStamp);
    }



    public void SetLockedNT(object referencedObject, bool isLocked, int ownerID) //only 1 gameobject can use this item over networkt
    {
        ProgressLockInNpcProgress.SetLockedNT(referencedObject, isLocked, ownerID);
    }

    public bool IsLockedItemContainerRequest()
    {
        return ProgressLockInNpcProgress.IsLocked();
    }

    public object GetLockObjectItemContainerRequest()
    {
        return ProgressLockInNpcProgress.GetReferencedObject();
    }

    /// <summary>
    /// If both locks are held, the container's slot-request lock object wins over this slot's own.
    /// Returns null when neither lock is held.
    /// </summary>
    public object GetLockedObject()
    {
        if(ItemContainer !=null && ItemContainer.IsLockedTerrainZoneSlotRequest())
        {
            return ItemContainer.GetLockObjectTerrainZoneSlotRequest();
        }

        if (ProgressLockInNpcProgress.IsLocked())
        {
            return ProgressLockInNpcProgress.GetReferencedObject();
        }

        return null;
    }

    public bool IsLocked()
    {
        if (ProgressLockInNpcProgress.IsLocked())
        {
            return true;
        }

        if (ItemContainer != null && ItemContainer.IsLockedTerrainZoneSlotRequest())
        {
            return true;
        }

        return false;
    }



}

public class TerrainZoneItemCountInfoContainer
{
    public List<TerrainZoneItemCountInfo> TerrainZoneItemCountInfos = new List<TerrainZoneItemCountInfo>();

    public TerrainZoneItemCountInfoContainer()
    {
    }
}

public class TerrainZoneItemCountInfo
{
    public Item Item;
    public int Count;

    public TerrainZoneItemCountInfo()
    {
    }
}

public class TerrainZoneItemAllowedInfo
{
    public int ItemID;
    public AllowedTypeInfo[] ATIs;

    public TerrainZoneItemAllowedInfo()
    {
    }

    /// <summary>
    /// ATIs must already be assigned, since looping over a null array throws. Each entry is a class
    /// instance, so the flags are changed on the shared objects in place.
    /// </summary>
    public void SetAllAllowed(bool value)
    {
        foreach(var lol in ATIs)
        {
            lol.IsAllowed = value;
        }
    }

    public void SetAllSpecial(bool value)
    {
        foreach (var lol in ATIs)
        {
            lol.IsSpecial = value;
        }
    }

    /// <summary>
    /// The type is used directly as an array index, so it must be less than the length of ATIs.
    /// </summary>
    public void SetValues(bool isAllowd, bool isSpecial, byte type)
    {
        ATIs[type].IsAllowed = isAllowd;
        ATIs[type].IsSpecial = isSpecial;
    }




    /// <summary>
    /// Load and Save pass the same array reference rather than a copy, so later flag changes also
    /// show in a save object made earlier.
    /// </summary>
    public void Load(SaveTerrainZoneItemAllowedInfo save)
    {
        ItemID = save.ItemID;
        ATIs = save.ATIS;
    }

    public SaveTerrainZoneItemAllowedInfo Save()
    {
        return new SaveTerrainZoneItemAllowedInfo() {ItemID = ItemID,ATIS = ATIs };
    }


    /// <summary>
    /// Marked serializable so the array can be stored inside SaveTerrainZoneItemAllowedInfo.
    /// </summary>
    [Serializable]
    public class AllowedTypeInfo
    {
        public bool IsAllowed;
        public bool IsSpecial;
    }
}

public class TerrainZoneItemSortStates
{
    public TerrainZoneItems.SORT_TYPE_STATE SortStateTypeDefault;
    public TerrainZoneItems.SORT_TYPE_STATE SortStateTypeSpecial;

    public TerrainZoneItemSortStates()
    {

    }
}
