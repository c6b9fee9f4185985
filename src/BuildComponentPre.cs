/*
 * Represents a placed but unfinished building piece in the world: it tracks delivered materials in
 * a BCIB, build progress and fail progress in its controllers, and the terrain blocks NPCs stand
 * on to build or work. Init must run after ItemBuildComponent, TerrainBlock and RotationType are
 * set, because it sizes the material slots and resolves rotated block offsets from them. On the
 * server, NPC deliveries are applied locally by AddFromItemContainerCollectorMultiServer and then
 * sent as one message. Clients replay that message through
 * AddFromItemContainerCollectorMultiClient, which finds each target by its NTIdentity ID. Save and
 * Load write and read the identity, position, rotation, item ID and the state of each controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPre : BuildComponentBase
{
    [SerializeField]
    public TerrainBlockBuildInfo TerrainBlockBuildInfo;

    [SerializeField]
    public BuildComponentTransparentConroller BuildComponentTransparentConroller;

    // For the following progress things ( the first which is user order progress, which needs the first full, and then the second part, order progress before with the bonus ) always use the user order progress first, only when there is left over switch to order progress before

    public NTProgressController NTProgressController = new NTProgressController();
    public NTProgressFailController NTProgressFailController = new NTProgressFailController();
    public BCIB BCIB = new BCIB();

    // Could also be done as Subtype ( the ones with the power switch should all be predefined )
    public bool IsPowerSwitch = false;

    public BCMPriorityController BCMPriorityController = new BCMPriorityController();

    public BuildComponentStatusControllerPre BuildComponentStatusControllerPre { get; set; }

    public virtual void InitBefore() { } // For BuildComponentPreBattlement

    /// <summary>
    /// Resets build progress to the item's build time and rebuilds the material slots empty. It
    /// then turns the item's relative NPC build, job and special block offsets into real terrain
    /// blocks: each offset is rotated by RotationType and added to the anchor block's index. The
    /// results are appended to TerrainBlockBuildResultInfo, which is not cleared here.
    /// </summary>
    public void Init() // Do not call in were Irregular, else too late !!!! - used by NTIC build, recalculate progress, GETAVAMC
    {
        BuildComponentStatusControllerPre = GetComponent<BuildComponentStatusControllerPre>(); // Pre don't save this because is in door prab
        BCMPriorityController.Init(this);

        if (BuildComponentStatusControllerPre != null)
        {
            BuildComponentStatusControllerPre.Init(this);
        }

        NTProgressController.ReInit(ItemBuildComponent.PSIBuildInfo.BuildTime);
        BCIB.ReInit(ItemBuildComponent.PSIBuildInfo.RequiredItemUnits);

        // Runs to the shorter of the block list and the direction list, so any extra entries in
        // the longer list are ignored.
        for (int i = 0; i < TerrainBlockBuildInfo.TerrainBlocksNpcBuild.Count && i < TerrainBlockBuildInfo.TerrainDirectionNpcBuild.Count; i++)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(TerrainBlockBuildInfo.TerrainBlocksNpcBuild[i], RotationType) + TerrainBlock.TerrainBlockIndex);
            // The build direction is taken from the rotated index converted to a Vector3, while
            // the job loop below uses GetRotatetTerrainBlockPosition.
            Vector3 vec = (Vector3)BuildingManager.GetRotatetTerrainBlockIndex(TerrainBlockBuildInfo.TerrainDirectionNpcBuild[i], RotationType);

            TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild.Add(new TerrainBlocKNpcJobAction { TerrainBlock = tb, EndRotation = vec });
        }

        for (int i = 0; i < TerrainBlockBuildInfo.TerrainBlocksNpcJob.Count && i < TerrainBlockBuildInfo.TerrainDirectionNpcJob.Count; i++)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(TerrainBlockBuildInfo.TerrainBlocksNpcJob[i], RotationType) + TerrainBlock.TerrainBlockIndex);
            Vector3 vec = BuildingManager.GetRotatetTerrainBlockPosition(TerrainBlockBuildInfo.TerrainDirectionNpcJob[i], RotationType);

            TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Add(new TerrainBlocKNpcJobAction { TerrainBlock = tb, EndRotation = vec });
        }

        for (int i = 0; i < TerrainBlockBuildInfo.TerrainBlocksSpecial0.Count; i++)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(TerrainBlockBuildInfo.TerrainBlocksSpecial0[i], RotationType) + TerrainBlock.TerrainBlockIndex);

            // An offset can fall outside the terrain and give no block; such offsets are skipped
            // instead of being added as null.
            if (tb == null)
            {
                continue;
            }

            TerrainBlockBuildResultInfo.TerrainBlocksSpecial0.Add(tb);
        }

        BuildComponentTransparentConroller.Init(this, gameObject, TerrainBlock, true);
        // The foundation flag is set before ResetTransparency, which may depend on it.
        BuildComponentTransparentConroller.SetIsFoundation(CheckIsFoundation());
        ResetTransparency();

        if (IsPowerSwitch)
        {
            MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this, false);
            MainManager.BuildingManager.BuildPowerManager.TryCreatePowerSwitchConntector(this);
        }
    }

    public virtual void SetPreMaterial(AIPlayer aiPlayer)
    {
        BuildComponentTransparentConroller.ReInitNewMaterialsPre(aiPlayer.AIPlayerMaterialContainer.BuildComponentPreMaterialInfo.MaterialPre, aiPlayer.AIPlayerMaterialContainer.BuildComponentPreMaterialInfo.ColorMaterialPreSpecial);
    }

    public void Save(SaveBuildComponentPre save)
    {
        save.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity);
        save.TerrainBlockIndex = TerrainBlock.TerrainBlockIndex;
        save.RotationType = RotationType;

        save.ItemID = ItemBuildComponent.PSIItem.ID;

        save.SaveNTProgressController = NTProgressController.Save();
        save.SaveNTProgressFailController = NTProgressFailController.Save();
        save.SaveBCIB = BCIB.Save();
        save.SaveBCMPriorityController = BCMPriorityController.Save();
    }

    /// <summary>
    /// Restores fields in place and does not call Init. BCIB.Load only fills slots that already
    /// exist, so the slot list has to be built from the item's required units for saved counts to
    /// take effect.
    /// </summary>
    public void Load(SaveBuildComponentPre save, ItemBuildComponent itemBuildComponent)
    {
        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);

        TerrainBlock = TF.GetTerrainBlockAtIndex(save.TerrainBlockIndex);
        RotationType = save.RotationType;

        ItemBuildComponent = itemBuildComponent;

        NTProgressController.Load(save.SaveNTProgressController);
        NTProgressFailController.Load(save.SaveNTProgressFailController);
        BCIB.Load(save.SaveBCIB);
        BCMPriorityController.Load(save.SaveBCMPriorityController, this);
    }

    /// <summary>
    /// Removes part of the delivered materials by the item's LostItemsFactor, then restarts both
    /// the build and the fail progress from zero. Afterwards the player controller is asked to
    /// refresh this piece.
    /// </summary>
    public void ResetFromFail()
    {
        BCIB.ResetFromFail(ItemBuildComponent.PSIBuildFailInfo.LostItemsFactor);

        NTProgressController.FullReset();
        NTProgressFailController.FullReset();

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentPre(this);
    }

    /// <summary>
    /// Server side of an NPC delivering one collected stack to several targets. BUILD targets are
    /// BuildComponentPre instances and REPLACE targets are terrain replace jobs. Each target takes
    /// what it still needs from itemUnitNpc in list order, so the stack is used up front to back.
    /// SlotIndices[i] must line up with the i-th target. The per-target results are collected and
    /// broadcast in one message.
    /// </summary>
    public static void AddFromItemContainerCollectorMultiServer(BuildComponentsPreNpcTargets.TYPE type, BuildComponentsPreNpcTargets.BCMultiInfo bmi, ItemContainerCollector itemContainerCollector, ref ItemUnitResource itemUnitNpc)
    {
        NTS_BuildComponentBCIBAddItems ntss = new NTS_BuildComponentBCIBAddItems();
        // The type travels as a byte and is cast back to the enum on the client.
        ntss.Type = (byte)type;

        if (type == BuildComponentsPreNpcTargets.TYPE.BUILD)
        {
            ntss.NTS_BuildComponentBCIBAddItem = new NTS_BuildComponentBCIBAddItem[bmi.BuildComponentsPre.Count];
            for (int i = 0; i < bmi.BuildComponentsPre.Count; i++)
            {
                ntss.NTS_BuildComponentBCIBAddItem[i] = bmi.BuildComponentsPre[i].AddFromItemContainerCollectorServer(itemContainerCollector, ref itemUnitNpc, bmi.SlotIndices[i]);
            }
        }
        else if (type == BuildComponentsPreNpcTargets.TYPE.REPLACE)
        {
            ntss.NTS_BuildComponentBCIBAddItem = new NTS_BuildComponentBCIBAddItem[bmi.TerrainJobs.Count];
            for (int i = 0; i < bmi.TerrainJobs.Count; i++)
            {
                ntss.NTS_BuildComponentBCIBAddItem[i] = bmi.TerrainJobs[i].AddFromItemContainerCollectorServer(itemContainerCollector, ref itemUnitNpc, bmi.SlotIndices[i]);
            }
        }

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBCIBAddItemsServer(ntss);
    }

    /// <summary>
    /// Client replay of the server message. Targets are found by NTIdentity ID; a missing one is
    /// logged and skipped, so the remaining entries are still applied.
    /// </summary>
    public static void AddFromItemContainerCollectorMultiClient(NTS_BuildComponentBCIBAddItems ntss)
    {
        BuildComponentsPreNpcTargets.TYPE type = (BuildComponentsPreNpcTargets.TYPE)ntss.Type;

        if (type == BuildComponentsPreNpcTargets.TYPE.BUILD)
        {
            for (int i = 0; i < ntss.NTS_BuildComponentBCIBAddItem.Length; i++)
            {
                BuildComponentPre buildComponentPre = NTIdentityManager.GetObjectAs<BuildComponentPre>(ntss.NTS_BuildComponentBCIBAddItem[i].NTIdentityID);

                if (buildComponentPre == null)
                {
                    Log.Writeln(Log.NTINFO, "BCPre add item - not existing ? impossible");
                    continue;
                }

                buildComponentPre.AddItemFromNTS(ntss.NTS_BuildComponentBCIBAddItem[i]);
            }
        }

        else if (type == BuildComponentsPreNpcTargets.TYPE.REPLACE)
        {
            for (int i = 0; i < ntss.NTS_BuildComponentBCIBAddItem.Length; i++)
            {
                TerrainJobReplaceBuildComponent terrainJobReplaceBuildComponent = NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(ntss.NTS_BuildComponentBCIBAddItem[i].NTIdentityID);

                if (terrainJobReplaceBuildComponent == null)
                {
                    Log.Writeln(Log.NTINFO, "TJReplace add item - not existing ? impossible");
                    continue;
                }

                terrainJobReplaceBuildComponent.AddItemFromNTS(ntss.NTS_BuildComponentBCIBAddItem[i]);
            }
        }
    }

    /// <summary>
    /// Moves min(NPC count, remaining need) units into the slot. For example, an NPC holding 7 with
    /// 5 still needed gives 5 and keeps 2, since itemUnitNpc is passed by ref. The new unit uses
    /// the collector's item and the NPC unit's status. It is applied locally here, and the same
    /// message is returned so clients apply the identical amount.
    /// </summary>
    private NTS_BuildComponentBCIBAddItem AddFromItemContainerCollectorServer(ItemContainerCollector itemContainerCollector, ref ItemUnitResource itemUnitNpc, int slotIndex)
    {
        ItemUnitResource requiredUnitResource = BCIB.GetRequiredItemUnit(slotIndex);

        int count = itemUnitNpc.Count <= requiredUnitResource.Count ? itemUnitNpc.Count : requiredUnitResource.Count;
        itemUnitNpc.Count -= count;

        ItemUnitResource iur = ItemUnitResource.NewItemUnitResource(itemContainerCollector.Item, count, null, itemUnitNpc.Status);

        NTS_BuildComponentBCIBAddItem ntss = new NTS_BuildComponentBCIBAddItem();
        ntss.Type = 0;
        ntss.NTIdentityID = NTIdentity.ID;
        ntss.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(iur);
        ntss.SlotIndex = (byte)slotIndex;

        AddItemFromNTS(ntss);

        return ntss;
    }

    /// <summary>
    /// Adds the units to the slot and recomputes IsFull. It is shared by the server path and the
    /// client replay, so both sides change the same state.
    /// </summary>
    private void AddItemFromNTS(NTS_BuildComponentBCIBAddItem nts)
    {
        BCIB.AddCountToBuildComponentItemUseInfo(NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit), nts.SlotIndex);
        BCIB.RecalculateItemProgress();

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentPre(this); // to reinit the ibc display
    }

    /// <summary>
    /// Ready only when every material slot holds exactly its required count; build-time progress is
    /// not checked here.
    /// </summary>
    public bool IsReadyForBuild()
    {
        return BCIB.IsFull;
    }

    public virtual void DestroyBuildComponentPreBefore() // Used by door also
    {
        if (IsPowerSwitch)
        {
            MainManager.BuildingManager.BuildPowerManager.RemovePowerConnector(this);
            MainManager.BuildingManager.BuildPowerManager.TryRemovePowerSwitchConntector(this);
        }
    }

    public virtual void DestroyBuildComponentPre() // Used by door also
    {
        PlayerBuildComponentController.TryDestroyBuildComponent(this);   // Must be in the beginning, else removes it self from the lock list from destrpy lis
    }

    /// <summary>
    /// Returns the first plant found under this piece, locked or not. For an exact
    /// BuildComponentPreFoundation type, which does not include its subclasses, the anchor block is
    /// checked first. Then the bottom block under each affected block is checked.
    /// </summary>
    public TerrainPlant IsBlockedByTerrainPlant()
    {
        if (this.GetType().Equals(typeof(BuildComponentPreFoundation)))
        {
            TerrainPlant tp = TerrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(TerrainBlock); // First because its a foundation, maybe solves lag in npc jobs

            if (tp != null)
            {
                return tp;
            }
        }

        foreach (TerrainBlock t in TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            TerrainBlock b = TF.TerrainBlockBottomBlock(t);

            TerrainPlant tp = b.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(b);

            if (tp != null)
            {
                return tp;
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as IsBlockedByTerrainPlant, but locked plants are skipped, so it returns a plant
    /// that is still free to be claimed.
    /// </summary>
    public TerrainPlant GetBlockedByTerrainPlant()
    {
        if (this.GetType().Equals(typeof(BuildComponentPreFoundation)))
        {
            TerrainPlant tp = TerrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(TerrainBlock); // First because its a foundation, maybe solves lag in npc jobs

            if (tp != null && !tp.IsLocked()) ///// LOCK
            {
                return tp;
            }
        }

        foreach (TerrainBlock t in TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            TerrainBlock b = TF.TerrainBlockBottomBlock(t);

            TerrainPlant tp = b.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(b);

            if (tp != null && !tp.IsLocked()) ///// LOCK
            {
                return tp;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first item container on the bottom block under any affected block. An exact
    /// foundation type always gets null.
    /// </summary>
    public ItemContainer IsBlockedByItemContainer()
    {
        if (this.GetType().Equals(typeof(BuildComponentPreFoundation))) // Because not used
        {
            return null;
        }

        foreach (TerrainBlock t in TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            ItemContainer ic = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TF.TerrainBlockBottomBlock(t));

            if (ic != null)
            {
                return ic;
            }
        }

        return null;
    }

    /// <summary>
    /// Like IsBlockedByItemContainer, but skips locked containers so only free ones are returned.
    /// </summary>
    public ItemContainer GetBlockedItemContainer()
    {
        if (this.GetType().Equals(typeof(BuildComponentPreFoundation))) // Because not used
        {
            return null;
        }

        foreach (TerrainBlock t in TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            ItemContainer ic = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TF.TerrainBlockBottomBlock(t));

            if (ic != null && !ic.IsLocked()) ///// LOCK
            {
                return ic;
            }
        }

        return null;
    }

    public void InitBuildComponentPreAfterDict()
    {
        BuildComponentTransparentConroller.SetIsFoundation(CheckIsFoundation());
        ResetTransparency();
    }

    public virtual void RecreateFromRemoveTerrainBlockFurniture()
    {
        BuildComponentTransparentConroller.SetIsFoundation(CheckIsFoundation());
    }

    public override void ResetTransparency()
    {
        BuildComponentTransparentConroller.ResetTransparency();
    }

    /// <summary>
    /// Checks the hit collider and then only its direct parent; components further up the hierarchy
    /// are not found.
    /// </summary>
    public static BuildComponentPre IsHitBuildComponentPre(RaycastHit hit)
    {
        if (hit.collider.GetComponent<BuildComponentPre>() != null)
        {
            return hit.collider.GetComponent<BuildComponentPre>();
        }
        else if (hit.collider.transform.parent != null && hit.collider.transform.parent.GetComponent<BuildComponentPre>() != null)
        {
            return hit.collider.transform.parent.GetComponent<BuildComponentPre>(); // For regardless in colony
        }

        return null;
    }
}

/// <summary>
/// Holds one slot per required material type, with the delivered units, the required count and an
/// NPC progress lock. IsFull caches whether every slot is complete and is updated only by
/// RecalculateItemProgress, so callers that change counts must call it afterwards.
/// </summary>
public class BCIB
{
    public enum ITEMCONTAINER_RETURN_TYPE { NULL, VALID, FULL, NO_RES_FOUND }

    public enum TYPE { PRE, BCR, SP, };

    public List<BCIBSlot> BCIBSlots = new List<BCIBSlot>(4);

    public bool IsFull;

    public int DestroyOwnerIDSpecial = -2;

    public BCIB()
    {

    }

    /// <summary>
    /// Replaces all slots with empty ones, one per required unit, each with a zero count of that
    /// item.
    /// </summary>
    public void ReInit(List<PSIItemUnit> requiredItemUnits)
    {
        BCIBSlots.Clear();

        foreach (PSIItemUnit ppiu in requiredItemUnits)
        {
            BCIBSlots.Add(new BCIBSlot { ItemUnitResource = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(ppiu.IDItem), 0, null, default(ItemUnitResource.StatusX)), RequiredCount = ppiu.Count });
        }

        RecalculateItemProgress();
    }

    /// <summary>
    /// A reused buffer for ReInitExisting, kept as a field to avoid a new list on each call.
    /// </summary>
    List<ItemUnitResource> itemUnitsExitsing = new List<ItemUnitResource>();
    /// <summary>
    /// Rebuilds the slots from a new requirement list but keeps delivered units. Each new slot
    /// takes the first saved unit of the same item, clamped to its new required count, and that
    /// unit is then removed so it fills only one slot. Saved units whose item is no longer required
    /// are dropped. For example, 8 wood kept against a new need of 5 becomes 5.
    /// </summary>
    public void ReInitExisting(List<PSIItemUnit> requiredItemUnits) // In developement - dont delete the old item unit resource when reinit say when new items comes in the save
    {
        itemUnitsExitsing.Clear();

        foreach (BCIBSlot ibcu in BCIBSlots)
        {
            if (!ibcu.ItemUnitResource.IsZero())
            {
                itemUnitsExitsing.Add(ibcu.ItemUnitResource);
            }
        }

        BCIBSlots.Clear();

        foreach (PSIItemUnit ppiu in requiredItemUnits)
        {
            BCIBSlots.Add(new BCIBSlot { ItemUnitResource = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(ppiu.IDItem), 0, null, default(ItemUnitResource.StatusX)), RequiredCount = ppiu.Count });
        }

        foreach(BCIBSlot bcibS in BCIBSlots)
        {
            for(int i =0; i < itemUnitsExitsing.Count; i++)
            {
                if(bcibS.ItemUnitResource.Item == itemUnitsExitsing[i].Item)
                {
                    bcibS.ItemUnitResource = itemUnitsExitsing[i];

                    bcibS.ItemUnitResource.Count = Mathf.Clamp(bcibS.ItemUnitResource.Count, 0, bcibS.RequiredCount);

                    itemUnitsExitsing.RemoveAt(i);

                    break;
                }
            }
        }

        RecalculateItemProgress();
    }

    /// <summary>
    /// With no slots, RecalculateItemProgress leaves IsFull true.
    /// </summary>
    public void ReInitNull()
    {
        BCIBSlots.Clear();

        RecalculateItemProgress();
    }

    #region Save

    public SaveBCIB Save()
    {
        SaveBCIB save = new SaveBCIB();
        save.IsFull = IsFull;

        for (int i = 0; i < BCIBSlots.Count; i++)
        {
            save.SaveItemUnits.Add(SaveItemUnitResource.ConvertFrom(BCIBSlots[i].ItemUnitResource));
        }

        return save;
    }

    /// <summary>
    /// IsFull is copied from the save, not recomputed. Saved entries beyond the current slot count
    /// are ignored.
    /// </summary>
    public void Load(SaveBCIB save)
    {
        IsFull = save.IsFull;

        for (int i = 0; i < save.SaveItemUnits.Count; i++)
        {
            if (i >= BCIBSlots.Count)
            {
                return;
            }

            BCIBSlots[i].ItemUnitResource = SaveItemUnitResource.ConvertTo(save.SaveItemUnits[i]);
        }
    }

    #endregion Save

    /// <summary>
    /// Returns FULL when the slot needs nothing more. Otherwise it asks the container manager for a
    /// collector of the slot's item, limited to the remaining need, and returns NO_RES_FOUND if
    /// none can be made. NULL is never returned here.
    /// </summary>
    public ITEMCONTAINER_RETURN_TYPE TryGetItemContainerCollector(ref ItemContainerCollector iCC, TerrainBlock terrainBlock, uint tpnl, int ownerID, int slotIndex)
    {
        BCIBSlot buildComponentItemUseInfo = BCIBSlots[slotIndex];

        if (buildComponentItemUseInfo.GetRequiredCount() == 0)
        {
            return ITEMCONTAINER_RETURN_TYPE.FULL;
        }

        iCC = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(terrainBlock, tpnl, buildComponentItemUseInfo.ItemUnitResource.Item, ownerID, false, ItemContainerManager.ICValidFunctionAll, buildComponentItemUseInfo.GetRequiredCount(), false);

        if (iCC == null)
        {
            return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
        }

        return ITEMCONTAINER_RETURN_TYPE.VALID;
    }

    /// <summary>
    /// For each slot, removes RequiredCount × factor units, truncated, and at least 1. For example,
    /// 10 × 0.25 = 2.5 removes 2, and 3 × 0.2 = 0.6 still removes 1.
    /// </summary>
    public void ResetFromFail(float factor)
    {
        foreach (BCIBSlot bciBs in BCIBSlots)
        {
            int count = (int)((float)bciBs.RequiredCount * factor);

            if (count == 0)
            {
                count = 1;
            }

            // The count is clamped here, so it cannot go below zero.
            bciBs.ItemUnitResource.Count = Mathf.Max(0, bciBs.ItemUnitResource.Count - count);
        }

        RecalculateItemProgress();
    }

    public void AddCountToBuildComponentItemUseInfo(ItemUnitResource itemUnit, int slotIndex)
    {
        BCIBSlots[slotIndex].AddItemUnit(itemUnit);
    }

    /// <summary>
    /// IsFull is true only if every slot's count equals its requirement. An empty slot list counts
    /// as full.
    /// </summary>
    public void RecalculateItemProgress()
    {
        IsFull = true;

        foreach (BCIBSlot bciBSd in BCIBSlots)
        {
            if (!bciBSd.IsMax())
            {
                IsFull = false;
            }
        }
    }

    /// <summary>
    /// Appends to the caller's list one request per slot that is neither complete nor locked by an
    /// NPC. Each request is for the remaining count and keeps its slot index so the delivery can
    /// later be routed back to the same slot.
    /// </summary>
    public void CreateRequiredItemUnits(ref List<BuildComponentPreItemUnitInfo> itemUnits)
    {
        for (int i = 0; i < BCIBSlots.Count; i++)
        {
            BCIBSlot bciBSd = BCIBSlots[i];

            if (!bciBSd.IsMax() && !bciBSd.ProgressLockInNpcProgress.IsLocked()) ///// LOCK
            {
                itemUnits.Add(new BuildComponentPreItemUnitInfo { ItemUnit = ItemUnitResource.NewItemUnitResource(bciBSd.ItemUnitResource.Item, bciBSd.GetRequiredCount(), null, default(ItemUnitResource.StatusX)), SlotIndex = i });
            } 
        }
    }

    /// <summary>
    /// A new unit of the slot's item with the count still missing, e.g. 10 required and 4 held
    /// gives 6.
    /// </summary>
    public ItemUnitResource GetRequiredItemUnit(int slotIndex)
    {
        return ItemUnitResource.NewItemUnitResource(BCIBSlots[slotIndex].ItemUnitResource.Item, BCIBSlots[slotIndex].GetRequiredCount(), null, default(ItemUnitResource.StatusX));
    }

    /// <summary>
    /// Returns true for an empty slot list, since no slot is unlocked.
    /// </summary>
    public bool IsLockedAtAllSlots()
    {
        foreach (BCIBSlot bciBSd in BCIBSlots)
        {
            if (!bciBSd.ProgressLockInNpcProgress.IsLocked()) ///// LOCK
            {
                return false;
            }
        }

        return true;
    }

    public void SetLockedAtSlot(int slot, object referencedObject, bool value, int ownerID)
    {
        BCIBSlots[slot].ProgressLockInNpcProgress.SetLockedNT(referencedObject, value, ownerID);
    }

    public bool IsLockedAtSlot(int slot)
    {
        return BCIBSlots[slot].ProgressLockInNpcProgress.IsLocked();
    }

    public object GetLockedObjectAtSlot(int slot)
    {
        return BCIBSlots[slot].ProgressLockInNpcProgress.GetReferencedObject();
    }

    /// <summary>
    /// Sum of delivered units over all slots, compared against GetMaxUnitsAll, which sums the
    /// requirements.
    /// </summary>
    public int GetCurrentUnitsAll()
    {
        int count = 0;

        foreach (BCIBSlot i in BCIBSlots)
        {
            count += i.ItemUnitResource.Count;
        }

        return count;
    }

    public int GetMaxUnitsAll()
    {
        int count = 0;

        foreach (BCIBSlot i in BCIBSlots)
        {
            count += i.RequiredCount;
        }

        return count;
    }

    /// <summary>
    /// Spawns each non-empty slot's units at t for ownerID. The slot counts themselves are left as
    /// they are; SetAllZero clears them separately.
    /// </summary>
    public void TryDestroyBCI(TerrainBlock t, int ownerID)
    {
        foreach (BCIBSlot i in BCIBSlots)
        {
            if (!i.IsZero())
            {
                BuildStructureManager.AddItemUnitSpawn(i.ItemUnitResource, t, ownerID);
            }
        }
    }

    public void SetAllZero()
    {
        foreach (BCIBSlot i in BCIBSlots)
        {
            i.ItemUnitResource.Count = 0;
        }
    }
}

/// <summary>
/// Pairs a requested item unit with the index of the slot it is meant for.
/// </summary>
[Serializable]
public class BuildComponentPreItemUnitInfo // Required item units
{
    public ItemUnitResource ItemUnit;
    public int SlotIndex;
}

/// <summary>
/// One material slot: the held units, how many are needed, and a lock that lets one NPC claim
/// delivery to this slot.
/// </summary>
[Serializable]
public class BCIBSlot
{
    public ItemUnitResource ItemUnitResource;
    public int RequiredCount;

    public TProgressLock ProgressLockInNpcProgress = new TProgressLock();

    /// <summary>
    /// Merges the incoming units into the held unit through IF.CombineItemUnitsResource, replacing
    /// the reference held here.
    /// </summary>
    public void AddItemUnit(ItemUnitResource itemUnit)
    {
        ItemUnitResource = IF.CombineItemUnitsResource(ItemUnitResource, itemUnit);
    }

    /// <summary>
    /// Remaining need, computed as RequiredCount minus the held count.
    /// </summary>
    public int GetRequiredCount()
    {
        return RequiredCount - ItemUnitResource.Count;
    }

    /// <summary>
    /// Completion means an exact match with RequiredCount.
    /// </summary>
    public bool IsMax()
    {
        return ItemUnitResource.Count == RequiredCount;
    }

    public void SetNull()
    {
        ItemUnitResource.Count = 0;
    }

    public bool IsZero()
    {
        return ItemUnitResource.Count == 0;
    }
}

/// <summary>
/// Save and load hooks for an animal cage piece; they hold no state of their own yet.
/// </summary>
public class BuildComponentPreAnimalCage : BuildComponentPre
{
    [SerializeField]
    VisualizerCircleLP visLP;

    public void InitBuildComponentPreAnimalCage()
    {
    }

    public void LoadBuildComponentPreAnimalCage(SaveBuildComponentPreAnimalCage save)
    {
        
    }

    public SaveBuildComponentPreAnimalCage SaveBuildComponentPreAnimalCage()
    {
        SaveBuildComponentPreAnimalCage save = new SaveBuildComponentPreAnimalCage();

        return save;
    }
}

/// <summary>
/// Battlement variant of the unfinished piece; it adds nothing to the base.
/// </summary>
public class BuildComponentPreArtillery : BuildComponentPre
{
    public BuildComponentPreArtillery()
    {
        
    }
}
