/*
 * An NPC carrier job that moves resource items from a collector container to a terrain zone slot.
 * It runs a three-phase state machine (collect, deliver, finished) on both server and client. A
 * job is built from a network init structure (CreateFromNTS then ReInit) or restored from a save
 * (Load); both paths lock the collector and zone target to the NPC, and FinishJob drops the
 * carried container and unlocks them. Static search methods pick a resource, collector and zone
 * and package them with CreateNTS, and CheckNTSValidServer re-checks and rebuilds that structure
 * on the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcJobTransportItemToZone : CreatureJob
{
    /// <summary>
    /// Phases in order: the update methods only ever move from collector to zone target to
    /// finished, never back.
    /// </summary>
    public enum PROGESSSTATE
    {
        ITEMCONTAINER_COLLECTOR,
        ITEMCONTAINER_TERRAINZONETARGET,
        FINISHED,
    }

    /// <summary>
    /// Shared by every instance; passed to the base ReInit and to the JobSelectInfo constructor,
    /// and marks the job with the carrier icon.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo()
    {
        TypeJob = typeof(NpcJobTransportItemToZone),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CARRIER,
    };

    /// <summary>
    /// Both containers stay null until ReInit or Load runs; the update, description, finish and
    /// save methods dereference them without checks.
    /// </summary>
    public ItemContainerCollector ItemContainerCollector = null;
    public ItemContainerTerrainZoneTarget ItemContainerTerrainZoneTarget = null;

    /// <summary>
    /// Starts in the collector phase for a fresh job and is overwritten by Load for a restored one.
    /// </summary>
    public PROGESSSTATE ProgressState = PROGESSSTATE.ITEMCONTAINER_COLLECTOR;

    public NpcJobTransportItemToZone()
    {
    }

    /// <summary>
    /// The base ReInit runs first so CurrentNpc is set before the lock calls use it. The containers
    /// are rebuilt from their NTS parts and locked to this NPC under its owner ID; FinishJob later
    /// releases the same locks with false.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobTransportItemToZoneInit nts)
    {
        base.ReInit(npc, NpcJobInfo);

        InitNTSAndPath(nts.NTS_NpcJobNpcInit);
        ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
        ItemContainerTerrainZoneTarget = new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget);

        ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        ItemContainerTerrainZoneTarget.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Does not call the base ReInit, so CurrentNpc must already be set when Load runs, because the
    /// lock calls at the end read it.
    /// </summary>
    public void Load(SaveNpcJobTransportItemToZone save)
    {
        ProgressState = save.ProgressState;

        // Empty containers are created first and then filled from their saved state.
        ItemContainerCollector = new ItemContainerCollector();
        ItemContainerCollector.Load(save.SaveItemContainerCollector);

        ItemContainerTerrainZoneTarget = new ItemContainerTerrainZoneTarget();
        ItemContainerTerrainZoneTarget.Load(save.SaveItemContainerTerrainZoneTarget);

        ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        ItemContainerTerrainZoneTarget.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Returns null when the client is invalid or the job is finished. In the collector phase the
    /// quality text comes from the collector. In the zone phase it comes from what the NPC is
    /// carrying, falling back to the collector when no NPC is set. The second value is always the
    /// target zone item's name.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid) return null;

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_zone00"), new string[]
            {
                ItemContainerCollector.GetMsgStrQuality(true),
                ItemContainerTerrainZoneTarget.TerrainZoneItemSlot.TerrainZoneItem.Name
            });
        }

        else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET)
        {
            if (CurrentNpc != null)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_zone01"), new string[]
                {
                    CurrentNpc.NpcItemUseController.GetMsgStrTransportQuality(true),
                    ItemContainerTerrainZoneTarget.TerrainZoneItemSlot.TerrainZoneItem.Name
                });
            }
            else
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_zone01"), new string[]
                {
                    ItemContainerCollector.GetMsgStrQuality(true),
                    ItemContainerTerrainZoneTarget.TerrainZoneItemSlot.TerrainZoneItem.Name
                });
            }

        }

        return null;
    }

    /// <summary>
    /// The three phase checks are sequential ifs rather than else branches, so a phase that reports
    /// IS_READY hands over within the same tick. For example, a ready collector lets the zone
    /// target update immediately. IS_INVALID returns with the phase unchanged, and any other status
    /// keeps the phase for the next tick.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            STATUS_PROGRESSSTATE itemContainerResult = UpdateNpcJobItemContainerCollectorServer(ItemContainerCollector, false, 1);
            if (itemContainerResult == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (itemContainerResult == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET;
            }
        }

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET)
        {
            STATUS_PROGRESSSTATE itemContainerResult = UpdateNpcJobItemContainerTerrainZoneTargetServer(ItemContainerTerrainZoneTarget);
            if (itemContainerResult == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if(itemContainerResult == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }

        if(ProgressState == PROGESSSTATE.FINISHED)
        {
            // Only the server ends the job; the client's finished branch does nothing.
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
        }

    }

    /// <summary>
    /// Mirrors the server flow but stops early once CheckClientInvalid reports the job invalid.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();

        if (CheckClientInvalid()) return;

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            STATUS_PROGRESSSTATE itemContainerResult = UpdateNpcJobItemContainerCollectorClient(ItemContainerCollector, false, 1);
            if (itemContainerResult == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (itemContainerResult == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET;
            }
        }

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET)
        {
            STATUS_PROGRESSSTATE itemContainerResult = UpdateNpcJobItemContainerTerrainZoneTargetClient(ItemContainerTerrainZoneTarget);
            if (itemContainerResult == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (itemContainerResult == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }

        if (ProgressState == PROGESSSTATE.FINISHED)
        {

        }
    }


    /// <summary>
    /// Once the job is marked invalid it stays invalid and returns true at once. Otherwise only the
    /// zone target can mark it here, and the base check decides the final result.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (IsClientInvalid) return true;
        //-------- container
        if (ItemContainerTerrainZoneTarget.CheckClientInvalid())
        {
            SetIsClientInvalid();
        }

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// A true result from a check ends the job with the matching reason. The zone is checked before
    /// the collector, so if both fail, NOZONE is reported. Null lets the job continue.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (ItemContainerTerrainZoneTarget.NPC_CheckAlreadyValidServer()) return JOB_FINISHREASON_NOZONE;
        if (ItemContainerCollector.CheckServerAlreadyValid()) return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED;

        return null;
    }

    /// <summary>
    /// When a collector exists, its after-load check alone decides validity; the base check is used
    /// only when it is null.
    /// </summary>
    public override bool CheckValidAfterLoadServer()
    {
        if (ItemContainerCollector != null)
        {
            return ItemContainerCollector.CheckAfterLoadValid();
        }
        else return base.CheckValidAfterLoadServer();
    }

    /// <summary>
    /// The base finish runs first, then the NPC drops any container it holds, then both locks taken
    /// in ReInit or Load are released.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);
        CurrentNpc.NpcItemUseController.DropDownItemContainer();

        ItemContainerCollector.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        ItemContainerTerrainZoneTarget.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// An explicit item ID restricts the search to that one resource. Otherwise every valid item
    /// near the NPC's position is tried in list order, and the first valid result wins; an empty
    /// list gives a null result.
    /// </summary>
    public static JobSelectInfo SearchNpcJob(Npc npc, int itemID = -1)
    {
        if (itemID != -1) return SearchNpcJob(npc, ItemDataBase.GetItemByID<ItemResource>(itemID));

        List<Item> resources = MainManager.ItemContainerManager.GetAllValidItemsZoneSearch(npc.transform.position, true);

        foreach (ItemResource resource in resources)
        {
            JobSelectInfo result = SearchNpcJob(npc, resource);
            if (result.IsValid) return result;
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Builds a collector for the item, sized to the resource's per-slot maximum. It then builds a
    /// zone target for the first collected container's item unit, using the collector's RemoveCount
    /// as the amount. A failure of either step yields a null result.
    /// </summary>
    private static JobSelectInfo SearchNpcJob(Npc npc, ItemResource item)
    {
        //--- Get Container
        ItemContainerCollector itemcontainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem
            (npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL,
            item, npc.NTIdentity.OwnerID, false, ItemContainerManager.ICValidFunctionNotInRightZone,
            item.PSIResource.MaxPerSlot, true);

        if (itemcontainerCollector == null) return JobSelectInfo.Null();

        //--- Get Zone
        ItemContainerTerrainZoneTarget itemcontainerZone = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget
            (npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL,
            itemcontainerCollector.ItemContainers[0].ItemSlot.ItemUnit, itemcontainerCollector.RemoveCount, npc.NTIdentity.OwnerID);

        if (itemcontainerZone == null) return JobSelectInfo.Null();

        JobSelectInfo result = new JobSelectInfo() { IsValid = true, IsNull = false };

        result.NTS = CreateNTS(npc, itemcontainerCollector, itemcontainerZone);

        return result;
    }

    public static NpcJobTransportItemToZone CreateFromNTS(NTS_NpcJobTransportItemToZoneInit nts)
    {
        // The zone target's drop lock is held only while the NPC's previous job is cleared with
        // its last finish reason, and it is released before the new job is built.
        ItemCreator.SetDropLock(nts.NTS_ItemContainerTerrainZoneTarget, true);

        // The NPC is looked up by identity ID and used without a null check.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

        ItemCreator.SetDropLock(nts.NTS_ItemContainerTerrainZoneTarget, false);

        // The new job is initialised before it is assigned, so the controller receives a job whose
        // containers are already locked.
        NpcJobTransportItemToZone newJob = new NpcJobTransportItemToZone();
        newJob.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(newJob, null);
        return newJob;
    }

    /// <summary>
    /// Runs the creature, collector, zone target and path checks in that order. The zone check uses
    /// the collector's RemoveCount. The first failure fills invalid and returns false. On success
    /// nts is replaced through CreateNTS with fresh containers, so its path points are recomputed
    /// from the current state.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobTransportItemToZoneInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) return false;

        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid)) return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(npc, nts.NTS_ItemContainerTerrainZoneTarget, nts.NTS_ItemContainerCollector.RemoveCount, ref invalid)) return false;

        if(!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) return false;

        nts = CreateNTS(npc, new ItemContainerCollector(nts.NTS_ItemContainerCollector), new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget));

        return true;
    }

    /// <summary>
    /// Handles a single chosen container. A null container, one already valid on a zone slot, or
    /// one failing the transport check gives a silent null result. Later failures return invalid
    /// with a message, and the first failing check in the order below supplies that message.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Npc npc, ItemContainer itemContainer)
    {
        JobSelectInfo result = new JobSelectInfo(NpcJobInfo);

        if (itemContainer == null) return result.RetNull();

        Item item = itemContainer.ItemSlot.ItemUnit.Item;

        if (itemContainer.IsValidOnTerrainZoneItemSlot()) return result.RetNull();

        if (!JVF.CheckItemContainerTransportValid(itemContainer, ref JVF.DEAD_INVALID)) return result.RetNull();

        // The command text is built before the zone is known; its remaining placeholders are
        // filled once a zone target exists.
        string entryTrue = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_zone_command"), new string[]
        {
                itemContainer.ItemSlot.ItemUnit.GetMsgStringQualityNoCount(true)
        });

        string entryInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_zone_command_invalid"), new string[]
        {
                itemContainer.ItemSlot.ItemUnit.GetMsgStringQualityNoCount(false)
        });

        if (!JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID)) return result.RetInvalidWithMsg(entryInvalid + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        if (itemContainer.IsNotTransportableWeight()) return result.RetInvalidWithMsg(entryInvalid + JobSelectInfo.MSG_NOT_TRANSPORTABLE_WEIGHT, JVF.INVALID.UNKNOWN);
        if (itemContainer.IsNotTransportableForbidden()) return result.RetInvalidWithMsg(entryInvalid + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
        if (itemContainer.IsLocked()) return result.RetInvalidWithMsg(entryInvalid + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()), JVF.INVALID.UNKNOWN);

        // Only checks that a path exists to the container's terrain block; no path is stored here.
        bool pathValid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
        if (!pathValid) return result.RetInvalidWithMsg(entryInvalid +  JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        
        // The zone is requested for the container unit's full count, while the collector below is
        // sized with GetNpcMaxCount.
        ItemContainerTerrainZoneTarget itemcontainerZone = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget
            (npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL,
            itemContainer.ItemSlot.ItemUnit, itemContainer.ItemSlot.ItemUnit.Count, npc.NTIdentity.OwnerID);

        if (itemcontainerZone == null) return result.RetInvalidWithMsg(entryInvalid + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        result.NTS = CreateNTS(npc, new ItemContainerCollector(itemContainer, itemContainer.ItemSlot.ItemUnit.GetNpcMaxCount(), false), itemcontainerZone); ;

        entryTrue = LanguageManager.ReplaceValues(entryTrue, new string[]
        {
                itemcontainerZone.GetMsgString(),
                itemcontainerZone.TerrainZoneItemSlot.TerrainZoneItem.Name
        });

        return result.RetValidWithMsg(entryTrue);
    }

    /// <summary>
    /// The NPC part carries path points that the collector computes toward the zone slot's terrain
    /// block, so the route covers both pickup and delivery.
    /// </summary>
    public static NTS_NpcJobTransportItemToZoneInit CreateNTS(Npc npc, ItemContainerCollector itemContainerCollector, ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget)
    {
        return new NTS_NpcJobTransportItemToZoneInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPointsWithTarget(itemContainerTerrainZoneTarget.TerrainZoneItemSlot.TerrainBlock)),

            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            NTS_ItemContainerTerrainZoneTarget = itemContainerTerrainZoneTarget.ConvertToNTS()
        };
    }

    /// <summary>
    /// Locks or unlocks both container parts of an init structure for its NPC without building a
    /// job, using the NPC's owner ID like ReInit does.
    /// </summary>
    public static void LockNTS(NTS_NpcJobTransportItemToZoneInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc, isLock, npc.NTIdentity.OwnerID);
        NTS_ItemContainerTerrainZoneTarget.LockNTS(nts.NTS_ItemContainerTerrainZoneTarget, npc, isLock, npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Stores the phase and both containers, the same three values Load reads back.
    /// </summary>
    public SaveNpcJobTransportItemToZone Save()
    {
        return new SaveNpcJobTransportItemToZone()
        {
            ProgressState = ProgressState,

            SaveItemContainerCollector = ItemContainerCollector.Save(),
            SaveItemContainerTerrainZoneTarget = ItemContainerTerrainZoneTarget.Save()
        };
    }
}
