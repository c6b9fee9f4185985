/*
 * Holds the item slots of a build component and keeps their contents in step between server and
 * clients. Server methods build an add or remove message stamped with the game time and the
 * component's network ID, apply it locally through the same private handler a client uses, then
 * send it. Clients route a received message to that handler by its special flag, and special
 * messages go to the disposal subtype instead of the slots. Save and Load match slots to saved
 * entries by position. Init must run before the slots are used, since it hands each slot the
 * owning component.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class BCI 
{
    /// <summary>
    /// Owning component, set by Init and used for the network ID, terrain block, visibility and
    /// item events.
    /// </summary>
    public BuildComponent BuildComponent;
    [SerializeField]
    public List<BCItemSlot> BCItemSlots;
    /// <summary>
    /// Owner ID used when items are spawned on destroy; the value -2 means the component's own
    /// network owner ID is used instead.
    /// </summary>
    public int DestroyOwnerIDSpecial = -2;

    public BCI()
    {
    }

    /// <summary>
    /// Each slot also receives the component and is cleared by its own Init, so any previous
    /// contents are dropped.
    /// </summary>
    public void Init(BuildComponent buildComponent)
    {
        BuildComponent = buildComponent;
        foreach (BCItemSlot bcis in BCItemSlots)
        {
            bcis.Init(buildComponent);
        }
    }

    public SaveBCI Save()
    {
        // One saved entry per slot in list order, empty slots included, so Load can put each entry
        // back by index.
        SaveBCI save = new SaveBCI();

        for (int a = 0; a < BCItemSlots.Count; a++)
        {
            save.SaveItemSlots.Add(SaveItemUnitResource.ConvertFrom(BCItemSlots[a].ItemUnit));
        }
        return save;
    }

    //spezial item is their, but not in it parent os structure
    //i need a call back from item for their creation
    public void LoadSpecialItem(int id, object referencedObject)
    {
        // A loaded special item holds an int ID in ReferencedObject until its object exists; this
        // swaps in the real object and creates the item's visual at the slot transform, for every
        // slot holding that ID.
        foreach (BCItemSlot bcis in BCItemSlots)
        {
            if (bcis.ItemUnit.ReferencedObject is int
                && (int)bcis.ItemUnit.ReferencedObject == id)
            {
                bcis.ItemUnit.ReferencedObject = referencedObject;
                bcis.CreateItemAtParent();
            }
        }
    }

    public void Load(SaveBCI save)
    {
        // Every slot is cleared first, so slots beyond the saved count end up empty.
        foreach(BCItemSlot bcis in BCItemSlots)
        {
            bcis.SetNull();
        }

        for (int a = 0; a < save.SaveItemSlots.Count; a++)
        {
            // Each saved entry goes to the slot with the same index, and null entries leave the
            // slot empty.
            BCItemSlots[a].SetNull();
            ItemUnitResource itemUnit = SaveItemUnitResource.ConvertTo(save.SaveItemSlots[a]);
            if (!itemUnit.IsNull())
            {
                // Visibility follows the component's transparent controller.
                BCItemSlots[a].AddAndSet(itemUnit, BuildComponent.BuildComponentTransparentConroller.IsVisible);
            }
        }
    }

    public void SetVisible(bool isVisible)
    {
        foreach(BCItemSlot bcis in BCItemSlots)
        {
            bcis.SetVisible(isVisible);
        }
    }

    //add
    public void NTAddItemServer(int index, ref ItemUnitResource itemUnit)
    {
        // The add is applied locally before broadcasting, so the server's slot already holds the
        // item when the message goes out.
        NTS_BuildComponentAddItem nts = new NTS_BuildComponentAddItem();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDBuildComponent = BuildComponent.NTIdentity.ID;
        nts.NTS_BuildComponentItemSlot = new NTS_BuildComponentItemSlot();
        nts.NTS_BuildComponentItemSlot.Index = index;
        nts.NTS_BuildComponentItemSlot.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(itemUnit);
        NTAddItem(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentAddItem(nts);
    }

    public void NTAddItemSpecialServer(int index, ref ItemUnitResource itemUnit)
    {
        NTS_BuildComponentAddItem nts = new NTS_BuildComponentAddItem();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDBuildComponent = BuildComponent.NTIdentity.ID;
        // The special flag makes receivers hand this to the disposal handler rather than to the
        // slot.
        nts.IsSpecial = true;
        nts.NTS_BuildComponentItemSlot = new NTS_BuildComponentItemSlot();
        nts.NTS_BuildComponentItemSlot.Index = index;
        nts.NTS_BuildComponentItemSlot.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(itemUnit);
        NTAddItemSpecial(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentAddItem(nts);
    }

    public void NTAddItemClient(NTS_BuildComponentAddItem nts)
    {
        if (nts.IsSpecial)
        {
            NTAddItemSpecial(nts);
        }
        else
        {
            NTAddItem(nts);
        }
    }

    private void NTAddItem(NTS_BuildComponentAddItem nts)
    {
        //it happens that first slot got replaced by a new unit (but occupied befor),
        //we have to destroy and drop the first unit. (mnsue,unit in water, mustn collective, ..)
        //but needs also to work, if item does not destroyed
        //also works, but in case of mnsue, it is destroed twice
        ItemResource itemAdd = ItemDataBase.GetItemByID<ItemResource>(nts.NTS_BuildComponentItemSlot.NTS_ItemUnit.ItemID);
        // A slot holding a different item is emptied first, with the old unit spawned into the
        // world on the server only, so the new item is set fresh instead of having its count
        // summed. Example: the slot holds 3 of item A and the message adds item B, so A is
        // spawned, the slot is cleared, then B is placed.
        if (!BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].IsNull() &&
             BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].ItemUnit.Item.PSIItem.ID != nts.NTS_BuildComponentItemSlot.NTS_ItemUnit.ItemID)
        {
            if (NTSettings.IsServer())
            {
                ItemCreator.TrySpawnItemUnitServer(
                    BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].ItemUnit,
                    BuildComponent.TerrainBlock,
                    BuildComponent.NTIdentity.OwnerID,
                    ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
            }
            BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].SetNull();
        }

        //same if an item beeing upgraded is placed replacing a normal item
        if (itemAdd != null && itemAdd.PSIUpgrade.IsUpgrade)
        {
            // An upgrade item always clears the slot, spawning what it held on the server, even
            // when the item IDs match.
            if (NTSettings.IsServer())
            {
                ItemCreator.TrySpawnItemUnitServer(
                    BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].ItemUnit,
                    BuildComponent.TerrainBlock,
                    BuildComponent.NTIdentity.OwnerID,
                    ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
            }
            BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].SetNull();
        }

        //same in case of a special item beeing removed without proper event
        if (BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].ItemUnit.IsSpecialItem())
        {
            // A slot still holding a special item is also cleared, again spawning its unit on the
            // server.
            if (NTSettings.IsServer())
            {
                ItemCreator.TrySpawnItemUnitServer(
                    BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].ItemUnit,
                    BuildComponent.TerrainBlock,
                    BuildComponent.NTIdentity.OwnerID,
                    ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
            }
            BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].SetNull();
        }

        // An empty slot takes the unit and creates its visual, while a slot of the same item only
        // has its count summed. The component is then told of the add, and the player controller
        // is passed the component.
        BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].AddAndSet(NTS_ItemUnitResource.ConvertTo(nts.NTS_BuildComponentItemSlot.NTS_ItemUnit), BuildComponent.BuildComponentTransparentConroller.IsVisible);
        BuildComponent.OnAddItem(NTS_ItemUnitResource.ConvertTo(nts.NTS_BuildComponentItemSlot.NTS_ItemUnit));
        PlayerBuildComponentController.TryReInitBuildComponent(BuildComponent);
    }

    private void NTAddItemSpecial(NTS_BuildComponentAddItem nts)
    {
        // Only a disposal handles special adds; other component types ignore them.
        if (BuildComponent is BuildComponentDisposal)
        {
            ((BuildComponentDisposal)BuildComponent).NT_AddItem(nts);
        }
    }

    public ItemUnitResource GetSpecialItemUnit(int creatureID)
    {
        foreach (BCItemSlot bcis in BCItemSlots)
        {
            // The first occupied special slot whose referenced creature has this network ID wins.
            // Slots still holding an unresolved int ID are skipped, and a null unit is returned
            // when nothing matches.
            if (!bcis.IsNull()
                && bcis.ItemUnit.IsSpecialItem()
                && bcis.ItemUnit.ReferencedObject is Creature
                && ((Creature)bcis.ItemUnit.ReferencedObject).NTIdentity.ID == creatureID)
            {
                return bcis.ItemUnit;
            }
        }
        return ItemUnitResource.Null();
    }

    //remove
    public void NTRemoveItemServer(int index, ref ItemUnitResource itemUnit)
    {
        // The caller's unit is replaced by the result of IF.GetItemUnitWithCount with the slot's
        // unit, and that result is both sent and written back through ref.
        itemUnit = IF.GetItemUnitWithCount(ref itemUnit, BCItemSlots[index].ItemUnit);

        NTS_BuildComponentRemoveItem nts = new NTS_BuildComponentRemoveItem();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDBuildComponent = BuildComponent.NTIdentity.ID;
        nts.NTS_BuildComponentItemSlot = new NTS_BuildComponentItemSlot();
        nts.NTS_BuildComponentItemSlot.Index = index;
        nts.NTS_BuildComponentItemSlot.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(itemUnit);
        NTRemoveItem(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRemoveItem(nts);
    }

    public void NTRemoveItemSpecialServer(int index, ref ItemUnitResource itemUnit, long timeStamp)
    {
        // For a disposal the removed unit comes from its disposal data at this index and time
        // stamp; otherwise it comes from the slot as on the normal remove path.
        if(BuildComponent is BuildComponentDisposal)
        {
            itemUnit = ((BuildComponentDisposal)BuildComponent).GetItemUnitDisposalAt(index, timeStamp);
        }
        else
        {
            itemUnit = IF.GetItemUnitWithCount(ref itemUnit, BCItemSlots[index].ItemUnit);
        }

        NTS_BuildComponentRemoveItem nts = new NTS_BuildComponentRemoveItem();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDBuildComponent = BuildComponent.NTIdentity.ID;
        nts.IsSpecial = true;
        nts.NTS_BuildComponentItemSlot = new NTS_BuildComponentItemSlot();
        nts.NTS_BuildComponentItemSlot.Index = index;
        nts.NTS_BuildComponentItemSlot.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(itemUnit);
        NTRemoveItemSpecial(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRemoveItem(nts);
    }

    public void NTRemoveItemClient(NTS_BuildComponentRemoveItem nts)
    {
        if (nts.IsSpecial)
        {
            NTRemoveItemSpecial(nts);
        }
        else
        {
            NTRemoveItem(nts);
        }
        
    }

    private void NTRemoveItem(NTS_BuildComponentRemoveItem nts)
    {
        // The message's count is subtracted from the slot, which is cleared at zero, then the same
        // unit and the message time stamp go to the component.
        BCItemSlots[nts.NTS_BuildComponentItemSlot.Index].RemoveAndSet(NTS_ItemUnitResource.ConvertTo(nts.NTS_BuildComponentItemSlot.NTS_ItemUnit));
        BuildComponent.OnRemoveItem(NTS_ItemUnitResource.ConvertTo(nts.NTS_BuildComponentItemSlot.NTS_ItemUnit), nts.TimeStamp);
        PlayerBuildComponentController.TryReInitBuildComponent(BuildComponent);
    }

    //for caclulation of missing items with gameActions or something else
    public void NTRemoveItemFromOtherwhere(int slotindex, int removeCount, long timeStamp)
    {
        // This works without a message: it builds a unit of the slot's current item with
        // removeCount and no reference, subtracts it and reports it with the caller's time stamp.
        // Nothing is sent over the network here.
        ItemUnitResource nItemUnit = ItemUnitResource.NewItemUnitResource(BCItemSlots[slotindex].ItemUnit.Item, removeCount, null, default(ItemUnitResource.StatusX));
        BCItemSlots[slotindex].RemoveAndSet(nItemUnit);
        BuildComponent.OnRemoveItem(nItemUnit, timeStamp);
        PlayerBuildComponentController.TryReInitBuildComponent(BuildComponent);
    }

    private void NTRemoveItemSpecial(NTS_BuildComponentRemoveItem nts)
    {
        if (BuildComponent is BuildComponentDisposal)
        {
            ((BuildComponentDisposal)BuildComponent).NT_RemoveItem(nts);
        }
    }

    public void DestroyBCI()
    {
        foreach(BCItemSlot bcis in BCItemSlots)
        {
            // Each occupied slot's unit is queued with the build structure manager for spawning at
            // the component's terrain block, owned by DestroyOwnerIDSpecial unless that is still
            // -2.
            if (!bcis.IsNull())
            {
                //nachricht an manager für spawning bei client
                BuildStructureManager.AddItemUnitSpawn(bcis.ItemUnit, BuildComponent.TerrainBlock, DestroyOwnerIDSpecial == -2 ? BuildComponent.NTIdentity.OwnerID : DestroyOwnerIDSpecial);
            }
        }
    }

    //IRelationItem
    public Creature GetCreatureOnFirstSlot()
    {
        foreach (BCItemSlot bcis in BCItemSlots)
        {
            // Returns the first occupied special slot whose reference is already a Creature, or
            // null when none is.
            if (!bcis.IsNull()
                && bcis.ItemUnit.IsSpecialItem()
                && bcis.ItemUnit.ReferencedObject is Creature)
            {
                return (Creature)bcis.ItemUnit.ReferencedObject;
            }
        }
        return null;
    }

    public Vector3 GetPositionOnFirstSlot()
    {
        foreach (BCItemSlot bcis in BCItemSlots)
        {
            // Returns the transform position of the first occupied slot, or Vector3.zero when
            // every slot is empty.
            if (!bcis.IsNull())
            {
                return bcis.Transform.position;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// return valid count or  default
    /// </summary>
    public int GetValidItemCountOfItem(Item item)
    {
        for(int a=0; a< BCItemSlots.Count; a++)
        {
            // Returns the count of the first slot whose item equals this one by ==. Later slots
            // with the same item are not added, and 0 means no match.
            if(BCItemSlots[a].ItemUnit.Item == item)
            {
                return BCItemSlots[a].ItemUnit.Count;
            }
        }
        return 0;
    }

    public int GetValidItemOfQuality(Item item, Vector2Byte qualityRange)
    {
        for (int a = 0; a < BCItemSlots.Count; a++)
        {
            // Returns the quality of the first slot holding the item with a quality inside
            // qualityRange, as ItemQualityManager judges it, or -1 when no slot qualifies.
            if (BCItemSlots[a].ItemUnit.Item == item && ItemQualityManager.IsInQualityRange(BCItemSlots[a].ItemUnit.Status.Quality, qualityRange))
            {
                return BCItemSlots[a].ItemUnit.Status.Quality;
            }
        }
        return -1;
    }
}
