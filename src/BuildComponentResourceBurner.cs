/*
 * Runs a furnace-like build component that burns items, usually creatures, placed in its slots,
 * using a queue of resource burn jobs held in ResourceBurnInfo. Clients change the queue by
 * sending add, delete, swap, cancel and edit requests; while one is outstanding, the isWFSV flag
 * blocks new requests until a server or client response clears it. NPC AI asks the component
 * whether to haul items in or out, or to run the burn, and it finds item containers and drop
 * targets for those hauls. On the server, a creature in slot 0 takes periodic burn damage while a
 * colonist works the component. Finishing a job destroys slotted creatures, empties every slot and
 * advances the queue on the server and, through a network message, on each client.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BuildComponentResourceBurner : BuildComponentConsumer
{
    /// <summary>
    /// Result of GetRequiredItemContainerTerrainZoneTarget: NULL means there is nothing to move out
    /// of the slot, VALID means iCTT and itemUnit were filled, NO_TARGET_FOUND means no drop target
    /// could be created.
    /// </summary>
    public enum ITEMTARGET_RETURN_TYPE
    {
        NULL,
        VALID,
        NO_TARGET_FOUND,
    }

    /// <summary>
    /// Result of the item container searches: VALID fills iCC, FULL means a matching slot already
    /// holds enough, NO_RES_FOUND means no source container was found, NULL means no case applied.
    /// </summary>
    public enum ITEMCONTAINER_RETURN_TYPE
    {
        NULL,
        VALID,
        FULL,
        NO_RES_FOUND,
    }

    /// <summary>
    /// Persisted job ID counter, copied to and from the save data.
    /// </summary>
    public int JobIDCounter = 0;
    /// <summary>
    /// Burn progress; its duration is reset from the item's burn time in OnAddItem and it is saved
    /// and loaded with the component.
    /// </summary>
    public NTProgressController NTProgressController = new NTProgressController();
    public ResourceBurnInfo ResourceBurnInfo = new ResourceBurnInfo();
    public bool IsAutoSwitch = true;

    /// <summary>
    /// Wait For Server Validation: set when a request goes out and cleared by any response, so only
    /// one request is outstanding at a time.
    /// </summary>
    private bool isWFSV;

    /// <summary>
    /// Paces the fire damage in UpdateServer; it is reset on each firing and set to its minimum
    /// while idle.
    /// </summary>
    private NTTimerCoolDown ntTimerUpdateFire = new NTTimerCoolDown(1500);

    /// <summary>
    /// Scratch list emptied by ClearFromOverItems.
    /// </summary>
    private List<ItemUnitResource> itemUnits = new List<ItemUnitResource>();

    public BuildComponentResourceBurner()
    {
    }

    public void InitBuildComponentResourceBurner()
    {
        ResourceBurnInfo.Init(this);
    }

    public void LoadBuildComponentResourceBurner(SaveBuildComponentResourceBurner save)
    {
        IsAutoSwitch = save.IsAutoSwitch;
        NTProgressController.Load(save.SaveNTProgressController);
        JobIDCounter = save.SaveJobIDCounter;

        // Init binds ResourceBurnInfo to this component before its saved state is loaded, matching
        // the order used in InitBuildComponentResourceBurner.
        ResourceBurnInfo.Init(this);
        ResourceBurnInfo.Load(save);
    }

    /// <summary>
    /// Mirrors LoadBuildComponentResourceBurner: the component's own fields are written first, then
    /// ResourceBurnInfo adds its part to the same save object.
    /// </summary>
    public SaveBuildComponentResourceBurner SaveBuildComponentResourceBurner()
    {
        SaveBuildComponentResourceBurner save = new SaveBuildComponentResourceBurner();

        save.IsAutoSwitch = IsAutoSwitch;
        save.SaveNTProgressController = NTProgressController.Save();
        save.SaveJobIDCounter = JobIDCounter;

        ResourceBurnInfo.Save(ref save);

        return save;
    }

    public void Update()
    {
        if (NTSettings.IsServer())
        {
            UpdateServer();
        }
    }

    /// <summary>
    /// Damage happens only while a colonist is using the component and slot 0 is filled. In every
    /// other case the timer is set to its minimum rather than left running.
    /// </summary>
    private void UpdateServer()
    {
        if (BCM.IsInUseColonist && !BCI.BCItemSlots[0].IsNull())
        {
            ntTimerUpdateFire.Update();
            if (ntTimerUpdateFire.CheckWithReset())
            {
                // Slot 0 may hold a non-creature item; only a referenced Creature receives the
                // burn status, with value 50.
                Creature burnCreature = BCI.BCItemSlots[0].ItemUnit.ReferencedObject as Creature;
                if (burnCreature != null)
                    StatusManager.BurnStatusControllerServer(Creature.TryGetStatusControllerOfCreature(burnCreature), this, 50, Vector3.zero, 0);
            }
        }
        else
        {
            // Keeps the timer parked while nothing is burning.
            ntTimerUpdateFire.SetMin();
        }
    }

    /// <summary>
    /// An NPC should haul items in only when a job is selected but no slot yet holds a matching
    /// item, the exact opposite of NPCIsCraftValid.
    /// </summary>
    public bool NPCIsTransportToValid()
    {
        if (!IsRecourceBurnJobSelected())
            return false;

        return !IsRecourceBurnValid();
    }

    /// <summary>
    /// Burning may start only when a job is selected and IsRecourceBurnValid finds a matching item
    /// in a slot.
    /// </summary>
    public bool NPCIsCraftValid()
    {
        if (!IsRecourceBurnJobSelected())
            return false;

        return IsRecourceBurnValid();
    }

    /// <summary>
    /// Switching is offered whenever any job is selected; no slot contents are checked.
    /// </summary>
    public bool NPCIsResourceBurnSwitchValid()
    {
        if (!IsRecourceBurnJobSelected())
            return false;

        return true;
    }

    public bool JVFIsTransportFromValid()
    {
        return true;
    }

    /// <summary>
    /// Returns true if at least one slot holds a unit, count at least 1, whose item is among the
    /// current job's items and whose quality lies in the job's QualityRange. Both loops run to the
    /// end even after a match.
    /// </summary>
    bool IsRecourceBurnValid()
    {
        if (ResourceBurnInfo.CurrentRecourceBurnJob == null)
            return false;
        List<Item> items = ItemDataBase.ConvertToListOfItemsS(ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos);
        bool foundItem = false;
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < BCI.BCItemSlots.Count; j++)
            {
                if (!BCI.BCItemSlots[j].IsNull() && BCI.BCItemSlots[j].ItemUnit.Item == items[i]
                    && BCI.BCItemSlots[j].ItemUnit.Count >= 1 && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[j].ItemUnit, 
                    ResourceBurnInfo.CurrentRecourceBurnJob.QualityRange))
                {
                    foundItem = true;
                }
            }
        }

        if (!foundItem)
            return false;

        return true;
    }

    /// <summary>
    /// Is this job currently on progress
    /// </summary>
    /// <returns></returns>
    public bool IsCancelValid()
    {
        if (!IsRecourceBurnJobSelected())
            return false;

        // False with no job selected; otherwise the negation of IsCurrentJobFirst in
        // ResourceBurnInfo.
        return !ResourceBurnInfo.IsCurrentJobFirst();
    }

    public bool IsRecourceBurnJobSelected()
    {
        return (ResourceBurnInfo.CurrentRecourceBurnJob != null);
    }

    /// <summary>
    /// If a resource is empty stop npc and perhaps cancel recourceBurnJob
    /// </summary>
    /// <param name="bcm"></param>
    public override void OnBCMFuelChangeAction(BCMFuelController bcm)
    {
        // Acts only on the server and only once fuel has become invalid; a change that leaves fuel
        // valid is ignored.
        if (!NTSettings.IsServer() || this.BCM.IsFuelValid())
            return;

        // Uses the manager's shared server finish controller: affected NPCs are gathered into it
        // and then executed in one step before the base handler runs.
        NpcJobFinishController njfc = NpcJobManager.NpcJobFinishControllerServer;

        /// All npcs with this buildCompnentCraft go away
        NpcJobManager.GetAllNpcsAffectedByFuelEmpty(this, njfc);

        NpcJobManager.ExecuteNpcJobFinishController(njfc);

        base.OnBCMFuelChangeAction(bcm);
    }

    /// <summary>
    /// If a resource is empty stop npc and perhaps cancel recourceBurnJob
    /// </summary>
    /// <param name="timeStamp"></param>
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        // Same guard as the fuel handler, for power: acts only on the server and only when power
        // is invalid.
        if (!NTSettings.IsServer() || this.BCM.IsPowerValid())
            return;

        NpcJobFinishController njfc = NpcJobManager.NpcJobFinishControllerServer;

        /// All npcs with this buildCompnentCraft go away
        NpcJobManager.GetAllNpcsAffectedByPowerEmpty(this, njfc);

        base.OnBCMPowerChangeAction(timeStamp);
    }

    /// <summary>
    /// The current craft job is the same then in the NPCJob
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool JVFCheckRecourceJobID(int id)
    {
        // Requires a selected job, because CurrentRecourceBurnJob is read without a null check.
        return (ResourceBurnInfo.CurrentRecourceBurnJob.ID == id);
    }

    public string GetRecourceBurnItemName()
    {
        // Name of whatever unit sits in slot 0, the slot that UpdateServer and
        // NTFinishResourceBurnJobServer also treat as the burn slot.
        return ItemUnitResource.GetNameOfItemUnit(BCI.BCItemSlots[0].ItemUnit);
    }

    /// <summary>
    /// Get the item which is needed for this recource burn job
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <returns></returns>
    public ITEMTARGET_RETURN_TYPE GetRequiredItemContainerTerrainZoneTarget(Npc npc, int slotIndex,
        ref ItemContainerTerrainZoneTarget iCTT, ref ItemUnitResource itemUnit)
    {
        /// Has to be an item
        if (BCI.BCItemSlots[slotIndex].IsNull())
        {
            // Nothing to carry out of an empty slot.
            return ITEMTARGET_RETURN_TYPE.NULL;
        }
        /// No job  => Take maximum
        if (ResourceBurnInfo.CurrentRecourceBurnJob == null)
        {
            // With no job selected, everything in the slot is surplus, so a drop target is
            // requested for the full count and itemUnit is a new unit of that item and count.
            iCTT = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL,
                BCI.BCItemSlots[slotIndex].ItemUnit, BCI.BCItemSlots[slotIndex].ItemUnit.Count, npc.NTIdentity.OwnerID);
            if (iCTT != null)
            {
                itemUnit = ItemUnitResource.NewItemUnitResource(BCI.BCItemSlots[slotIndex].ItemUnit.Item,
                    BCI.BCItemSlots[slotIndex].ItemUnit.Count, null, default(ItemUnitResource.StatusX));
                return ITEMTARGET_RETURN_TYPE.VALID;
            }
            return ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND;
        }

        /// Job exits search the required item
        int count = BCI.BCItemSlots[slotIndex].ItemUnit.Count;
        // With a job selected, the default is still to remove the whole stack. When the slot's
        // item matches a job item in the quality range, one unit is kept: a slot of 5 matching
        // units gives count 4, a slot of 1 gives 0, and the method returns NULL.
        List<Item> items = ItemDataBase.ConvertToListOfItemsS(ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos);

        for (int j = 0; j < items.Count; j++)
        {
            if (!BCI.BCItemSlots[slotIndex].IsNull() && items[j] == BCI.BCItemSlots[slotIndex].ItemUnit.Item
                && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[slotIndex].ItemUnit,
                ResourceBurnInfo.CurrentRecourceBurnJob.QualityRange))
            {
                count = BCI.BCItemSlots[slotIndex].ItemUnit.Count - 1;
                break;
            }
        }
        // Also covers a slot whose count is already 0.
        if (count <= 0)
            return ITEMTARGET_RETURN_TYPE.NULL;
        /// Search for the container
        iCTT = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL,
            BCI.BCItemSlots[slotIndex].ItemUnit, count, npc.NTIdentity.OwnerID);
        if (iCTT != null)
        {
            // The returned unit is the slot's own unit with Count set to the amount to move.
            itemUnit = BCI.BCItemSlots[slotIndex].ItemUnit;
            itemUnit.Count = count;
            return ITEMTARGET_RETURN_TYPE.VALID;
        }
        return ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND;
    }

    public ITEMCONTAINER_RETURN_TYPE GetICC_FromDirectJob(Npc npc, ref ItemContainerCollector iCC, int itemIndex)
    {
        // Uses the currently selected job; GetICC returns NULL when none is selected.
        return GetICC_FromDirectJob(npc, ResourceBurnInfo.CurrentRecourceBurnJob, ref iCC, itemIndex);
    }

    public ITEMCONTAINER_RETURN_TYPE GetICC_FromDirectJob(Npc npc, ResourceBurnInfo.RecourceBurnJob rbJob, ref ItemContainerCollector iCC, int itemIndex)
    {
        // TryCreateICC_0 runs before every GetICC call, here and in each pass of
        // GetICC_FromJobSearch.
        MainManager.ItemContainerManager.TryCreateICC_0();
        return GetICC(npc, rbJob, ref iCC, itemIndex);
    }

    /// <summary>
    /// iCC = ItemContainer Container
    /// Gets only itemContainers for empty slots
    /// Has to know the required job and the jobIndex from the npcs recource info
    /// To choose the nessesary items
    /// </summary>
    public ITEMCONTAINER_RETURN_TYPE GetICC_FromJobSearch(Npc npc, ResourceBurnInfo.RecourceBurnJob rbJob, ref ItemContainerCollector iCC, ref int itemIndex)
    {
        // Starts as NULL so that a null job, or one with no item infos, returns NULL and leaves
        // itemIndex unchanged.
        ITEMCONTAINER_RETURN_TYPE iCCRT = ITEMCONTAINER_RETURN_TYPE.NULL;

        /// Check if JOb exists
        if (rbJob == null)
            return iCCRT;

        // Tries each item info in order and stops at the first VALID result. If none is valid, the
        // result and itemIndex come from the last item info tried.
        for (int i = 0; i < rbJob.ItemInfos.Count; i++)
        {
            MainManager.ItemContainerManager.TryCreateICC_0();
            // itemIndex is written before the search, so the caller learns which item info
            // produced the returned result.
            itemIndex = i;
            iCCRT = GetICC(npc, rbJob, ref iCC, i);
            if (iCCRT == ITEMCONTAINER_RETURN_TYPE.VALID)
                return iCCRT;
        }

        return iCCRT;
    }

    ITEMCONTAINER_RETURN_TYPE GetICC(Npc npc, ResourceBurnInfo.RecourceBurnJob rbJob, ref ItemContainerCollector iCC, int itemIndex)
    {
        // Resolves one item info of the job to its item list and searches in three stages: a slot
        // already holding the item, then a matching slot per item, then a new slot per item.
        ITEMCONTAINER_RETURN_TYPE iCCRT = ITEMCONTAINER_RETURN_TYPE.NULL;

        /// Check if JOb exists
        if (rbJob == null)
            return iCCRT;

        List<Item> items = ItemDataBase.ConvertToListOfItemsS(rbJob.ItemInfos[itemIndex].ItemID);
        // These static filters are set only around the TryCreateICC_1 call and are restored to
        // their NULL values right after it, so later searches do not inherit this job's quality
        // and type.
        ItemContainerManager.ICVALID_QUALITY = new ItemContainerManager.ICValidQuality() { QualityRange = rbJob.QualityRange };
        ItemContainerManager.ICVALID_ISLOOKINGFORTYPE = new ItemContainerManager.ICValidType() { IsSpecial = rbJob.IsSpecial, Type = rbJob.ItemInfos[itemIndex].Type };
        MainManager.ItemContainerManager.TryCreateICC_1(npc.NpcMoveController.GetCurrentTerrainBlock(), items, npc.NTIdentity.OwnerID, ItemContainerManager.ICValidFunctionAll);
        ItemContainerManager.ICVALID_ISLOOKINGFORTYPE = ItemContainerManager.ICVALIDTYPENULL;
        ItemContainerManager.ICVALID_QUALITY = ItemContainerManager.ICVALIDQUALITYNULL;
        // Count 1 means a single matching unit already in a slot yields FULL. VALID and FULL end
        // the search here; NULL falls through to the per-item checks.
        iCCRT = IsItemAlreadyThereICC(npc, rbJob.QualityRange, ref iCC, items, 1); //Chech if existing slot in cc
        if (iCCRT == ITEMCONTAINER_RETURN_TYPE.VALID || iCCRT == ITEMCONTAINER_RETURN_TYPE.FULL)
            return iCCRT;
        else
        {
            // Each candidate item is checked with a one-unit probe. An existing matching slot
            // decides the result at once; otherwise a new slot is tried, and the loop continues to
            // the next item until a VALID result.
            for (int j = 0; j < items.Count; j++)
            {
                // Create item unit for valid functions
                ItemUnitResource itemUnitCCVFUC = ItemUnitResource.NewItemUnitResource((ItemResource)items[j], 1, null, default(ItemUnitResource.StatusX));

                /// Check if item is already available in one slot, but not 
                iCCRT = CheckICC_SlotAlreadyExists(npc, itemUnitCCVFUC, rbJob.QualityRange, ref iCC);
                if (iCCRT != ITEMCONTAINER_RETURN_TYPE.NULL)
                    return iCCRT;

                /// Search for container
                iCCRT = SearchICC_NewSlot(npc, rbJob, itemUnitCCVFUC, rbJob.QualityRange, ref iCC);
                // A non-VALID result from the new-slot search does not stop the loop. If no item
                // succeeds, the last item's result is returned.
                if (iCCRT == ITEMCONTAINER_RETURN_TYPE.VALID)
                    break;
            }
        }

        return iCCRT;
    }

    /// <summary>
    /// Looks at the first slot holding the same item within qualityRange. The amount still missing
    /// is itemUnit.Count minus the slot count, so a probe of 1 against a slot of 1 or more gives
    /// FULL.
    /// </summary>
    ITEMCONTAINER_RETURN_TYPE CheckICC_SlotAlreadyExists(Npc npc, ItemUnitResource itemUnit, Vector2Byte qualityRange, ref ItemContainerCollector iCC)
    {
        /// Check CC slot already exists
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (!BCI.BCItemSlots[i].IsNull() && itemUnit.Item == BCI.BCItemSlots[i].ItemUnit.Item
                && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, qualityRange))
            {
                /// Count too high??
                int count = itemUnit.Count - BCI.BCItemSlots[i].ItemUnit.Count;

                // Zero or less missing means the slot is already supplied.
                if (count <= 0)
                    return ITEMCONTAINER_RETURN_TYPE.FULL;

                /// Search for item containers
                iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(),
                    npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, true, count);
                if (iCC == null)
                    return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;

                return ITEMCONTAINER_RETURN_TYPE.VALID;
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }

    /// <summary>
    /// Walks the slots and uses the first one that does not already hold a needed item in range,
    /// which is either an empty slot or one holding something else. A container is then requested
    /// there for the full itemUnit.Count.
    /// </summary>
    ITEMCONTAINER_RETURN_TYPE SearchICC_NewSlot(Npc npc, ResourceBurnInfo.RecourceBurnJob rbJob, ItemUnitResource itemUnit, Vector2Byte qualityRange, ref ItemContainerCollector iCC)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            // Slots already supplied with a needed, in-range item are skipped. If every slot is
            // skipped, NULL is returned.
            if (!BCI.BCItemSlots[i].IsNull() && IsOfNeededItem(rbJob, BCI.BCItemSlots[i].ItemUnit, npc.NTIdentity.OwnerID)
                && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, qualityRange))
            {
                continue;
            }

            /// Search for item containers
            iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(),
                npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, true, itemUnit.Count);
            // Unlike IsItemAlreadyThereICC, a failed container search here reports NO_RES_FOUND.
            if (iCC == null)
                return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;

            return ITEMCONTAINER_RETURN_TYPE.VALID;
        }
        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }

    /// <summary>
    /// Scans slots in order, and within each slot the candidate items, and acts on the first slot
    /// holding any candidate in quality range. aCount is count minus the slot count, so with count
    /// 1 any slot holding at least one unit returns FULL.
    /// </summary>
    ITEMCONTAINER_RETURN_TYPE IsItemAlreadyThereICC(Npc npc, Vector2Byte qualityRange, ref ItemContainerCollector iCC, List<Item> items, int count)
    {
        // Is it already there?
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            for (int j = 0; j < items.Count; j++)
            {
                if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == items[j] && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, qualityRange))
                {
                    /// Count more than 0 => Item is no longer interesting
                    int aCount = count - BCI.BCItemSlots[i].ItemUnit.Count;

                    // For example, count 1 against a slot of 3 gives -2, which is FULL.
                    if (aCount <= 0)
                        return ITEMCONTAINER_RETURN_TYPE.FULL;
                    /// Get container
                    iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(),
                        npc.NpcMoveController.TPNL, (ItemResource)items[j], npc.NTIdentity.OwnerID, true, count);
                    // A missing container returns NULL rather than NO_RES_FOUND, which lets GetICC
                    // go on to its per-item search.
                    if (iCC == null)
                    {
                        return ITEMCONTAINER_RETURN_TYPE.NULL;
                    }

                    return ITEMCONTAINER_RETURN_TYPE.VALID;
                }
            }
        }
        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }

    /// <summary>
    /// An item counts as needed only when its special flag equals the job's IsSpecial and the job
    /// lists its item ID together with the type IsType reports for this owner.
    /// </summary>
    bool IsOfNeededItem(ResourceBurnInfo.RecourceBurnJob rbJob, ItemUnitResource itemUnit, int ownerID)
    {
        if (itemUnit.IsNull())
            return false;

        /// Special?
        bool isSpecial = ItemContainerManager.IsSpecial(itemUnit);
        // A mismatch in either direction rejects the item: a special item for a normal job, or a
        // normal item for a special job.
        if (rbJob.IsSpecial != isSpecial)
            return false;

        byte itemType = ItemContainerManager.IsType(itemUnit, ownerID);

        /// Search craftjob for this item
        if (!ResourceBurnInfo.ContainsItemInfo(rbJob.ItemInfos, itemUnit.Item.PSIItem.ID, itemType))
        {
            return false;
        }
        return true;
    }

    public bool IsItemContainerValid(ItemContainer itemContainer, int ownerID)
    {
        if (ResourceBurnInfo.CurrentRecourceBurnJob == null)
            return false;

        // A container qualifies when a job is selected, its item is needed, and slot 0 is either
        // empty or holds a different item.
        return IsOfNeededItem(ResourceBurnInfo.CurrentRecourceBurnJob, itemContainer.ItemSlot.ItemUnit, ownerID)
            && (BCI.BCItemSlots[0].IsNull() || BCI.BCItemSlots[0].ItemUnit.Item != itemContainer.ItemSlot.ItemUnit.Item);
    }

    /// <summary>
    /// Returns the index of the first item info whose ID and type both match the container's unit,
    /// or -1.
    /// </summary>
    public int GetItemIndexOfItemContainer(ItemContainer itemContainer)
    {
        /// No Recource burn job
        if (ResourceBurnInfo.CurrentRecourceBurnJob == null || itemContainer.ItemSlot.IsNull())
            return -1;

        /// Special?
        bool isSpecial = ItemContainerManager.IsSpecial(itemContainer.ItemSlot.ItemUnit);
        // Only special items meeting a non-special job are rejected here; a normal item can still
        // match a special job, unlike in IsOfNeededItem.
        if (isSpecial && ResourceBurnInfo.CurrentRecourceBurnJob.IsSpecial == false)
            return -1;

        byte itemType = ItemContainerManager.IsType(itemContainer.ItemSlot.ItemUnit, itemContainer.NTIdentity.OwnerID);

        // The type is computed with the container's owner ID, not an NPC's.
        for (int i = 0; i < ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos.Count; i++)
        {
            if (ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos[i].ItemID == itemContainer.ItemSlot.ItemUnit.Item.PSIItem.ID)
            {
                if (ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos[i].Type == itemType)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// WFSV = Wait For Server Validation
    /// </summary>
    /// <param name="isWaiting"></param>
    public void SetIsWFSV(bool isWaiting)
    {
        isWFSV = isWaiting;
    }

    public bool IsWFSV()
    {
        return isWFSV;
    }

    /// <summary>
    /// Add recource, use resources and drain energy from furnace
    /// </summary>
    /// <param name="npc"></param>
    public void NTFinishResourceBurnJobServer(Npc npc)
    {
        // Slot 0 is read before anything is cleared, because its item supplies the skill for this
        // burner's level and the slots are emptied later in NTFinishCraftJob.
        ItemResource ir = BCI.BCItemSlots[0].ItemUnit.Item;
        ItemBuildComponentResourceBurner ibcResourceBurner = (ItemBuildComponentResourceBurner)ItemBuildComponent;
        NTS_BuildComponentRecouceBurnFinishRBJob nts = new NTS_BuildComponentRecouceBurnFinishRBJob()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDBuildComponent = this.NTIdentity.ID,
            NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_CraftingServer(npc,
                ir.PSIResourceBurn.GetPSIResourceBurnInfoByLevel(ibcResourceBurner.PSIBuildResourceBurnInfo.Level).Skill),
        };

        /// Useless to check if a NPC is checking this recource burn if he starts it
        DismantleCreatures(NTTimeManager.NTTimeGame);

        // The server destroys creatures with its current game time; the same timestamp goes into
        // nts so that clients do it in NTFinishCraftJob with matching time.
        ClearFromOverItems();
        NTFinishCraftJob(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRecouceBurnFinishRBJob(nts);
    }

    /// <summary>
    /// Client side of a finished job: applies the server's skill sync, then runs the shared finish
    /// steps with the server's timestamp.
    /// </summary>
    public void NTFinishRecourceBurnJobClient(NTS_BuildComponentRecouceBurnFinishRBJob nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
        NTFinishCraftJob(nts);
    }

    /// <summary>
    /// The common way for server and clients to finish a craft job
    /// </summary>
    /// <param name="nts"></param>
    void NTFinishCraftJob(NTS_BuildComponentRecouceBurnFinishRBJob nts)
    {
        /// Nessesary on the clients side
        if (!NTSettings.IsServer())
            DismantleCreatures(nts.TimeStamp);

        // After creatures are destroyed, every slot is emptied, including slots holding ordinary
        // items.
        foreach (BCItemSlot its in BCI.BCItemSlots)
        {
            its.SetNull();
        }

        // The queue advances and the UI is rebuilt before the colonist lock is released.
        ResourceBurnInfo.FinishCurrentJob();
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
        SetInUseColonist(false, nts.TimeStamp);
    }

    /// <summary>
    /// Only slots whose unit references a Creature are touched: the mood check runs before the
    /// creature is destroyed, and the slot is nulled afterwards. Other slots are left as they are.
    /// </summary>
    void DismantleCreatures(long timeStamp)
    {
        foreach (BCItemSlot its in BCI.BCItemSlots)
        {
            if (!its.IsNull() && its.ItemUnit.ReferencedObject is Creature)
            {
                MoodFunctions.CheckNpcDestroyed((Creature)its.ItemUnit.ReferencedObject,
                    GetLockedObject(), transform.position, timeStamp, MoodFunctions.NPC_DESTROY_TYPE.RB);

                MainManager.NpcManager.DestroyCreature((Creature)its.ItemUnit.ReferencedObject, timeStamp);
                its.SetNull();
            }
        }
    }

    /// <summary>
    /// Remove items which are overitems
    /// </summary>
    public void ClearFromOverItems()
    {
        itemUnits.Clear();

        if (ResourceBurnInfo.CurrentRecourceBurnJob == null)
            return;
    }

    /// <summary>
    /// Sends the job being composed in RecourceBurnJobSetT; nothing is sent while a request is
    /// pending or when that job lists no items.
    /// </summary>
    public void NTSendAddRecourceBurnJob()
    {
        if (IsWFSV())
            return;

        if (ResourceBurnInfo.RecourceBurnJobSetT.ItemInfos.Count == 0)
            return;

        // Set before sending, so further clicks are ignored until the server answers or NTInvalid
        // clears it.
        SetIsWFSV(true);
        NTS_BuildComponentRecouceBurnAddRBJob nts = ResourceBurnInfo.CreateNTSAddRecourceBurnJob();
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRecouceBurnAddRBJob(nts);
    }

    /// <summary>
    /// Adds the job, then reselects the current job, which may change it, and refreshes the UI; the
    /// client version repeats the same steps.
    /// </summary>
    public void NTSetAddRecourceBurnJobServer(ref NTS_BuildComponentRecouceBurnAddRBJob nts)
    {
        SetIsWFSV(false);
        ResourceBurnInfo.AddCraftJobFromNTS(nts);
        ResourceBurnInfo.SelectNextRecourceBurnJobJob();
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    public void NTSetAddRecourceBurnJobClient(NTS_BuildComponentRecouceBurnAddRBJob nts)
    {
        SetIsWFSV(false);
        ResourceBurnInfo.AddCraftJobFromNTS(nts);
        ResourceBurnInfo.SelectNextRecourceBurnJobJob();
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    /// <summary>
    /// Server rejection: the flag is cleared so the client can send again, and the failure is
    /// logged.
    /// </summary>
    public void NTInvalid(NTS_BuildComponentRecouceBurnJobActionInvalid nts)
    {
        SetIsWFSV(false);
        Log.Writeln(Log.NTERR, "BuildComponentRecouceBurn - JobAction Invalid");
    }

    /// <summary>
    /// Everybody else then the server
    /// </summary>
    /// <param name="rbJob"></param>
    public void SendDeleteRecourceBurnJob(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        // Same single-request guard as the add request.
        if (IsWFSV())
            return;

        SetIsWFSV(true);
        NTS_BuildComponentRecouceBurnDeleteRBJob nts = ResourceBurnInfo.CreateNTSDeleteRecourceBurnJob(rbJob);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRecouceBurnDeleteRBJob(nts);
    }

    public bool SetDeleteRecourceBurnJobServer(ref NTS_BuildComponentRecouceBurnDeleteRBJob nts)
    {
        // Read before deletion, because deleting and then selecting the next job change which job
        // is current.
        bool isDeleteCurrentCraftJob = ResourceBurnInfo.IsRecourceBurnJobCurrentSelected(nts.RecourceBurnJobID);

        // A rejected delete returns false and leaves WFSV set on this instance.
        if (!ResourceBurnInfo.DeleteRecourceJobFromNTS(nts))
            return false;

        SetIsWFSV(false);
        ResourceBurnInfo.SelectNextRecourceBurnJobJob();
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);

        ///Cancel job of npcs
        if (isDeleteCurrentCraftJob)
        {
            // NPCs are stopped only when the job being burned was the one deleted; deleting a
            // queued job leaves them working.
            List<Creature> creatures = MainManager.NpcJobManager.GetAllNpcsAffectedByBuildComponentCraftJob(this);
            NpcJobManager.FinishJobsServer(creatures, JobBase.JOB_FINISHREASON_CRAFTJOB_CANCEL);
        }

        return true;
    }

    public void SetDeleteRecourceJobClient(NTS_BuildComponentRecouceBurnDeleteRBJob nts)
    {
        SetIsWFSV(false);
        ResourceBurnInfo.DeleteRecourceJobFromNTS(nts);
        ResourceBurnInfo.SelectNextRecourceBurnJobJob();
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    public void SendSwapRecourceBurnJob(ResourceBurnInfo.RecourceBurnJob rbJob0, bool isUp)
    {
        // The neighbour above or below is looked up first; with no neighbour, nothing is sent and
        // WFSV stays untouched.
        ResourceBurnInfo.RecourceBurnJob rbJob1 = this.ResourceBurnInfo.GetRecourceJobUpDown(rbJob0, isUp);
        if (rbJob1 == null)
            return;

        if (IsWFSV())
            return;

        SetIsWFSV(true);

        NTS_BuildComponentRecouceBurnSwapRBJob nts = ResourceBurnInfo.CreateNTSSwapRecourceBurnJob(rbJob0.ID, rbJob1.ID);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRecouceBurnSwapRBJob(nts);
    }

    /// <summary>
    /// A swap only reorders the queue, so NPC jobs are not cancelled here.
    /// </summary>
    public bool SetSwapRecourceBurnJobServer(ref NTS_BuildComponentRecouceBurnSwapRBJob nts)
    {
        if (!ResourceBurnInfo.SwapRecourceBurnJobFromNTS(nts))
            return false;

        SetIsWFSV(false);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);

        return true;
    }

    public void SetSwapRecourceJobClient(NTS_BuildComponentRecouceBurnSwapRBJob nts)
    {
        SetIsWFSV(false);
        ResourceBurnInfo.SwapRecourceBurnJobFromNTS(nts);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    /// <summary>
    /// Requires a selected job and no pending request.
    /// </summary>
    public void SendCancelRecourceJob()
    {
        if (!IsRecourceBurnJobSelected())
            return;

        if (IsWFSV())
            return;

        SetIsWFSV(true);

        NTS_BuildComponentRecouceBurnCancelRBJob nts = ResourceBurnInfo.CreateNTSCancelRecourceBurnJob();
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRecouceBurnCancelRBJob(nts);
    }

    public bool SetCancelRecourceBurnJobServer(ref NTS_BuildComponentRecouceBurnCancelRBJob nts)
    {
        if (!ResourceBurnInfo.CancelRecourceBurnJobFromNTS(nts))
            return false;

        SetIsWFSV(false);
        // A successful cancel stops every NPC working this component's burn job, with the cancel
        // reason.
        List<Creature> creatures = MainManager.NpcJobManager.GetAllNpcsAffectedByBuildComponentRecourceBurnJob(this);
        NpcJobManager.FinishJobsServer(creatures, JobBase.JOB_FINISHREASON_RECOURCEBURNJOB_CANCEL);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);

        return true;
    }

    public void SetCancelRecourceBurnJobClient(NTS_BuildComponentRecouceBurnCancelRBJob nts)
    {
        SetIsWFSV(false);
        ResourceBurnInfo.CancelRecourceBurnJobFromNTS(nts);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    /// <summary>
    /// Does not wait for validation: the switch is applied on the server first and then broadcast,
    /// and clients run the same selection through SwitchCurrentResourceBurnJobServerClient.
    /// </summary>
    public void SendSwitchCurrentCraftJobServer(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        NTS_BuildComponentRecouceBurnSwitchCurrentJob nts = new NTS_BuildComponentRecouceBurnSwitchCurrentJob()
        {
            NTIdentityIDBuildComponent = this.NTIdentity.ID,
            RecourceBurnJobID = rbJob.ID
        };

        SwitchCurrentResourceBurnJobServer(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRecouceBurnSwitchCurrentJob(nts);
        Log.Writeln("AutoSwitch sent : RB");
    }

    public void SwitchCurrentResourceBurnJobServerClient(NTS_BuildComponentRecouceBurnSwitchCurrentJob nts)
    {
        SwitchCurrentResourceBurnJobServer(nts);
    }

    void SwitchCurrentResourceBurnJobServer(NTS_BuildComponentRecouceBurnSwitchCurrentJob nts)
    {
        ResourceBurnInfo.SelectSpecificResourceBurnJob(nts.RecourceBurnJobID);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    #region Auto Switch

    /// <summary>
    /// Toggles locally and propagates through the state update path rather than a request and
    /// response.
    /// </summary>
    public void ChangeAutoSwitchClient()
    {
        IsAutoSwitch = !IsAutoSwitch;
        SendNTStateUpdateClient();
    }

    public void SendNTStateUpdateClient()
    {
        NTS_StateUpdateBuildComponentCraft nts = new NTS_StateUpdateBuildComponentCraft()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            IsAutoSwitch = IsAutoSwitch
        };

        // Applied locally first, then queued under this component's identity ID for
        // synchronisation.
        NTStateUpdateFromNTS(nts);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentCraft.AddStateUpdate(NTIdentity.ID, nts);
    }

    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentCraft nts)
    {
        IsAutoSwitch = nts.IsAutoSwitch;
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    #endregion

    #region Edit

    /// <summary>
    /// Sends the edited copy held in RecourceBurnJobSetE; skipped while waiting or when it lists no
    /// items.
    /// </summary>
    public void NTSendEditRecourceJobJob()
    {
        if (IsWFSV())
            return;

        if (ResourceBurnInfo.RecourceBurnJobSetE.ItemInfos.Count == 0)
            return;

        SetIsWFSV(true);
        NTS_BuildComponentRecouceBurnEditRBJob nts = ResourceBurnInfo.CreateNTSEditRecourceBurnJob();
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRecouceBurnEditRBJob(nts);
    }

    public bool SetEditRecourceBurnJobServer(ref NTS_BuildComponentRecouceBurnEditRBJob nts)
    {
        if (!ResourceBurnInfo.EditRecourceBurnJobFromNTS(nts))
            return false;

        SetIsWFSV(false);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);

        return true;
    }

    /// <summary>
    /// After an edit, the NPC locked into this component's progress may no longer fit the job. A
    /// transport job is ended if its carried unit no longer matches a job item in the quality
    /// range; a build component action is ended if no slot holds such an item. Any other job type
    /// is left alone.
    /// </summary>
    public void CheckNpcJobValidAfterEditServer()
    {
        if (ResourceBurnInfo.CurrentRecourceBurnJob == null)
            return;

        // Without an NPC locked into progress there is nothing to check.
        Npc npc = ProgressLockInNpcProgress.GetReferencedObject() as Npc;
        if (npc == null)
            return;

        if (npc.NpcJobController.CurrentJob is NpcJobTransportItemToBuildComponent)
        {
            ItemUnitResource itemUnit = (npc.NpcJobController.CurrentJob as NpcJobTransportItemToBuildComponent).GetItemUnitTransport();
            if (itemUnit.IsNull())
                return;

            List<Item> items = ItemDataBase.ConvertToListOfItemsS(ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos);

            bool foundItem = false;
            for (int i = 0; i < items.Count; i++)
            {
                if (itemUnit.Item == items[i] && itemUnit.Count >= 1 && !ItemQualityManager.IsQualityItemInRangeINVALID(itemUnit, ResourceBurnInfo.CurrentRecourceBurnJob.QualityRange))
                {
                    foundItem = true;
                }
            }

            if (!foundItem)
                NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_JOBINVALID);
        }
        else if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
        {
            // Same test as IsRecourceBurnValid, applied to the slot contents.
            List<Item> items = ItemDataBase.ConvertToListOfItemsS(ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos);

            bool foundItem = false;
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = 0; j < BCI.BCItemSlots.Count; j++)
                {
                    if (!BCI.BCItemSlots[j].IsNull() && BCI.BCItemSlots[j].ItemUnit.Item == items[i]
                        && BCI.BCItemSlots[j].ItemUnit.Count >= 1 && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[j].ItemUnit, ResourceBurnInfo.CurrentRecourceBurnJob.QualityRange))
                    {
                        foundItem = true;
                    }
                }
            }

            if (!foundItem)
                NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_JOBINVALID);
        }
    }

    public void SetEditRecourceBurnJobClient(NTS_BuildComponentRecouceBurnEditRBJob nts)
    {
        SetIsWFSV(false);
        ResourceBurnInfo.EditRecourceBurnJobFromNTS(nts);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentRecourceBurn(this);
    }

    #endregion

    #region Progress

    /// <summary>
    /// The base handler runs first. The burn duration is then taken from the added item's resource
    /// burn info at this burner's level.
    /// </summary>
    public override void OnAddItem(ItemUnitResource itemUnit)
    {
        base.OnAddItem(itemUnit);

        // A unit without an item leaves the progress unchanged.
        if (itemUnit.Item == null)
            return;

        ItemResource ir = itemUnit.Item;
        ItemBuildComponentResourceBurner ibcResourceBurner = (ItemBuildComponentResourceBurner)ItemBuildComponent;
        PSIResourceBurnInfo psiRBInfo = ir.PSIResourceBurn.GetPSIResourceBurnInfoByLevel(ibcResourceBurner.PSIBuildResourceBurnInfo.Level);

        // If the item has no burn info for this level, the previous progress duration stays in
        // place.
        if (psiRBInfo != null)
        {
            NTProgressController.ReInit(psiRBInfo.Time);
        }
    }

    #endregion
}
