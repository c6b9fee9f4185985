/*
 * Keeps one building's ordered queue of resource burn jobs, the job now running, and two drafts: T
 * for a new job and E for editing an existing one. Init builds a candidate list per resource type
 * from the item database, filtered by the burner's level. Load needs that list to resolve each
 * saved job's type, so Init must run first. Add, delete, edit, swap and cancel each pair a
 * CreateNTS method, which builds a packet from local state, with a FromNTS method that applies a
 * received packet by job ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ResourceBurnInfo
{
    public ResourceBurnInfo()
    {
	}

    /// <summary>
    /// Set by Init. Supplies the NTIdentity ID stamped on every packet, the JobIDCounter for new
    /// job IDs and the progress controller, so no packet creator works before Init.
    /// </summary>
    public BuildComponentResourceBurner BuildComponentResourceBurn;

    /// <summary>
    /// Filled once by Init, with one entry per resource type from enum value 1 upward. Load looks
    /// types up with the indexer, so an unknown type throws. AddCraftJobFromNTS uses TryGetValue
    /// and drops the packet instead.
    /// </summary>
    public Dictionary<ItemFunctions.ITEM_RESOURCE_TYPE, RecourceBurnItem> RecourceBurnItems = new Dictionary<ItemFunctions.ITEM_RESOURCE_TYPE, RecourceBurnItem>();
    /// <summary>
    /// Holds the candidate items for one resource type. Each candidate is an item ID paired with a
    /// Type byte.
    /// </summary>
    public class RecourceBurnItem
    {
        public ItemFunctions.ITEM_RESOURCE_TYPE ItemResourceType;
        public bool IsSpecial;
        public List<BurnItemInfo> ItemInfos = new List<BurnItemInfo>();
    }
    /// <summary>
    /// Order matters: SelectNextRecourceBurnJobJob always takes index 0, and swap packets reorder
    /// entries in place.
    /// </summary>
    public List<RecourceBurnJob> RecourceBurnJobs = new List<RecourceBurnJob>();
    /// <summary>
    /// Either null or an object taken from RecourceBurnJobs; it is compared by reference, not by
    /// ID.
    /// </summary>
    public RecourceBurnJob CurrentRecourceBurnJob;
    /// <summary>
    /// Draft for a new job. ReInitRecourceBurnJobJobSet resets it, the ...JobSet... methods change
    /// it, and CreateNTSAddRecourceBurnJob reads it.
    /// </summary>
    public RecourceBurnJobSet RecourceBurnJobSetT = new RecourceBurnJobSet();
    /// <summary>
    /// Draft for editing an existing job. SetRecourceBurnEditFromRecourceBurnJob fills it, the
    /// ...JobEdit... methods change it, and CreateNTSEditRecourceBurnJob reads it.
    /// </summary>
    public RecourceBurnJobSet RecourceBurnJobSetE = new RecourceBurnJobSet();

    public void Init(BuildComponentResourceBurner buildComponentRecourceBurn)
    {
        BuildComponentResourceBurn = buildComponentRecourceBurn;
        // The cast throws InvalidCastException unless ItemBuildComponent is an
        // ItemBuildComponentResourceBurner. Its level selects each item's burn info below.
        ItemBuildComponentResourceBurner itemBuildComponentResourceBurner = (ItemBuildComponentResourceBurner)BuildComponentResourceBurn.ItemBuildComponent;

        List<Item> itemResourceList = ItemDataBase.GetAllResourceItemListSL();
        // Enum values are treated as contiguous from 0, since the loop casts i back to the enum.
        // The loop starts at 1, so value 0 gets no entry. For example, a four-member enum yields
        // entries for 1, 2 and 3.
        int resTypeCount = Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;
        for (int i = 1; i < resTypeCount; i++)
        {
            ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType = (ItemFunctions.ITEM_RESOURCE_TYPE)i;
            RecourceBurnItem recourceBurnItem = new RecourceBurnItem
            {
                ItemResourceType = itemResourceType
            };

            foreach (ItemResource itemResource in itemResourceList)
            {
                if (itemResource.PSIResource.ResourceType == itemResourceType)
                {
                    // An item is offered only if it has burn info for this burner's level; a null
                    // result leaves it out.
                    PSIResourceBurnInfo psiResourceBurnInfo = itemResource.PSIResourceBurn.GetPSIResourceBurnInfoByLevel(itemBuildComponentResourceBurner.PSIBuildResourceBurnInfo.Level);
                    if(psiResourceBurnInfo != null)
                    {
                        // Every accepted item gets a Type 0 entry. Colonist items also get a Type
                        // 1 entry, so one ID can appear twice, told apart only by Type.
                        recourceBurnItem.ItemInfos.Add(new BurnItemInfo { ItemID = itemResource.PSIItem.ID, Type = 0 });
                        if(itemResource is ItemColonist)
                        {
                            recourceBurnItem.ItemInfos.Add(new BurnItemInfo { ItemID = itemResource.PSIItem.ID, Type = 1 });
                        }
                    }
                    
                }
            }

            // Dictionary.Add throws on a duplicate key, so calling Init twice on one instance
            // fails here.
            RecourceBurnItems.Add(itemResourceType, recourceBurnItem);
        }
    }

    /// <summary>
    /// Appends the saved jobs to whatever is already queued. The indexer lookup requires Init to
    /// have run, and an unknown resource type throws KeyNotFoundException.
    /// </summary>
    public void Load(SaveBuildComponentResourceBurner save) 
    {
        for (int i = 0; i < save.SaveBuildComponentResourceBurnJob.Count; i++) 
        {
            SaveBuildComponentResourceBurnJob saveRecourceBurnJob = save.SaveBuildComponentResourceBurnJob[i];
            RecourceBurnJob recourceBurnJob = new RecourceBurnJob
            {
                ID = saveRecourceBurnJob.ID,
                Count = saveRecourceBurnJob.Count,
                ItemInfos = saveRecourceBurnJob.ItemInfos,
                IsInfinity = saveRecourceBurnJob.IsInfinity,
                RecourceBurnItem = RecourceBurnItems[saveRecourceBurnJob.ItemResourceType],
                IsSpecial = saveRecourceBurnJob.IsSpecial,
                QualityRange = saveRecourceBurnJob.QualityRange,
            };
            RecourceBurnJobs.Add(recourceBurnJob);
        }
        // -1 is the sentinel written by Save for "no current job". Any other ID not found among
        // the loaded jobs leaves the current job null.
        if(save.SaveCurrentBuildComponentResourceBurnJobID != -1) 
        {
            CurrentRecourceBurnJob = GetRecourceBurnJobByID(save.SaveCurrentBuildComponentResourceBurnJobID);
        }
    }
    /// <summary>
    /// Appends to the save's job list without clearing it, so it expects that list to start empty.
    /// </summary>
    public void Save(ref SaveBuildComponentResourceBurner save)
    {
        foreach(RecourceBurnJob recourceBurnJob in RecourceBurnJobs)
        {
            save.SaveBuildComponentResourceBurnJob.Add(new SaveBuildComponentResourceBurnJob 
            {
                ID = recourceBurnJob.ID,
                Count = recourceBurnJob.Count,
                ItemInfos = recourceBurnJob.ItemInfos,
                IsInfinity = recourceBurnJob.IsInfinity,
                ItemResourceType = recourceBurnJob.RecourceBurnItem.ItemResourceType,
                IsSpecial = recourceBurnJob.IsSpecial,
                QualityRange = recourceBurnJob.QualityRange,
            });
        }
        save.SaveCurrentBuildComponentResourceBurnJobID = (CurrentRecourceBurnJob == null ? -1 : CurrentRecourceBurnJob.ID);
    }

    /// <summary>
    /// Resets the new-job draft to count 1, not infinite, no items and quality range (0, 1), for
    /// the given candidate type.
    /// </summary>
    public void ReInitRecourceBurnJobJobSet(RecourceBurnItem recourceBurnItem, bool isSpecial) 
    {
        RecourceBurnJobSetT.RecourceBurnItem = recourceBurnItem;
        RecourceBurnJobSetT.Count = 1;
        RecourceBurnJobSetT.IsInfinity = false;
        RecourceBurnJobSetT.ItemInfos.Clear();
        RecourceBurnJobSetT.IsSpecial = isSpecial;
        RecourceBurnJobSetT.QualityRange = new Vector2Byte(0, 1);
    }
    /// <summary>
    /// Toggles items in the draft. If idSet has combined info, each ID in its ItemsCombined list is
    /// toggled on its own; otherwise only idSet is. For each ID, the first matching (ID, type) pair
    /// is removed, or the pair is added if missing. Example: with only (5,0) present and group
    /// {5,6}, calling with type 0 removes (5,0) and adds (6,0). The group ends up mixed, not
    /// uniformly on or off.
    /// </summary>
    public void ChangeRecourceBurnSetItems(int idSet, byte type) 
    {
        List<int> intList = new List<int> { idSet };
        ItemCombinedInfo itemCombinedInfo = ItemDataBase.GetItemCombinedInfoByID(idSet);
        if (itemCombinedInfo != null)
        {
            intList = itemCombinedInfo.ItemsCombined;
        }

        foreach (int intt in intList)
        {
            bool isRemoved = false;
            for (int i = 0; i < RecourceBurnJobSetT.ItemInfos.Count; i++)
            {
                if (RecourceBurnJobSetT.ItemInfos[i].ItemID == intt && RecourceBurnJobSetT.ItemInfos[i].Type == type)
                {
                    RecourceBurnJobSetT.ItemInfos.RemoveAt(i);
                    isRemoved = true;
                    break;
                }
            }

            if (isRemoved)
            {
                continue;
            }

            RecourceBurnJobSetT.ItemInfos.Add(new BurnItemInfo { ItemID = intt, Type = type });
        }
    }
    /// <summary>
    /// Any count change turns infinity off, then the sum is clamped to 1..999. For example, 998 + 5
    /// gives 999, and 1 - 10 gives 1.
    /// </summary>
    public void ChangeRecourceBurnJobSetCount(int addValue) 
    {
        RecourceBurnJobSetT.IsInfinity = false;
        RecourceBurnJobSetT.Count += addValue;
        RecourceBurnJobSetT.Count = Mathf.Clamp(RecourceBurnJobSetT.Count, 1, 999);
    }
    /// <summary>
    /// Same clamp as the relative version, so 0 or a negative value becomes 1.
    /// </summary>
    public void SetRecourceBurnJobSetCount(int count) 
    {
        RecourceBurnJobSetT.IsInfinity = false;
        RecourceBurnJobSetT.Count = count;
        RecourceBurnJobSetT.Count = Mathf.Clamp(RecourceBurnJobSetT.Count, 1, 999);
    }
    public void SetRecourceBurnJobSetInfinity(bool isInfinity)
    {
        RecourceBurnJobSetT.IsInfinity = isInfinity;
    }
    public void SetRecourceBurnJobSetQualityRange(Vector2Byte qualityRange)
    {
        RecourceBurnJobSetT.QualityRange = qualityRange;
    }

    /// <summary>
    /// ItemInfos is copied into a new list, so toggling draft items leaves the real job untouched
    /// until an edit packet is applied. The other fields are plain values or references copied
    /// over.
    /// </summary>
    public void SetRecourceBurnEditFromRecourceBurnJob(RecourceBurnJob rbJob) 
    {
        RecourceBurnJobSetE.RecourceBurnItem = rbJob.RecourceBurnItem;
        RecourceBurnJobSetE.ID = rbJob.ID;
        RecourceBurnJobSetE.Count = rbJob.Count;
        RecourceBurnJobSetE.IsInfinity = rbJob.IsInfinity;
        RecourceBurnJobSetE.IsSpecial = rbJob.IsSpecial;
        RecourceBurnJobSetE.QualityRange = rbJob.QualityRange;
        RecourceBurnJobSetE.ItemInfos = new List<BurnItemInfo>(rbJob.ItemInfos);
    }
    /// <summary>
    /// Mirrors ChangeRecourceBurnJobSetCount on the edit draft.
    /// </summary>
    public void ChangeRecourceBurnJobEditCount(int addValue)
    {
        RecourceBurnJobSetE.IsInfinity = false;
        RecourceBurnJobSetE.Count += addValue;
        RecourceBurnJobSetE.Count = Mathf.Clamp(RecourceBurnJobSetE.Count, 1, 999);
    }
    public void SetRecourceBurnJobEditCount(int count)
    {
        RecourceBurnJobSetE.IsInfinity = false;
        RecourceBurnJobSetE.Count = count;
        RecourceBurnJobSetE.Count = Mathf.Clamp(RecourceBurnJobSetE.Count, 1, 999);
    }
    public void SetRecourceBurnJobEditInfinity(bool isInfinity)
    {
        RecourceBurnJobSetE.IsInfinity = isInfinity;
    }
    public void SetRecourceBurnJobEditQualityRange(Vector2Byte qualityRange)
    {
        RecourceBurnJobSetE.QualityRange = qualityRange;
    }
    /// <summary>
    /// Mirrors ChangeRecourceBurnSetItems on the edit draft, with the same per-ID toggle and
    /// combined-group expansion.
    /// </summary>
    public void ChangeRecourceBurnEditItems(int idSet, byte type)
    {
        List<int> intList = new List<int> { idSet };
        ItemCombinedInfo itemCombinedInfo = ItemDataBase.GetItemCombinedInfoByID(idSet);
        if (itemCombinedInfo != null)
        {
            intList = itemCombinedInfo.ItemsCombined;
        }

        foreach (int intt in intList)
        {
            bool isRemoved = false;
            for (int i = 0; i < RecourceBurnJobSetE.ItemInfos.Count; i++)
            {
                if (RecourceBurnJobSetE.ItemInfos[i].ItemID == intt && RecourceBurnJobSetE.ItemInfos[i].Type == type)
                {
                    RecourceBurnJobSetE.ItemInfos.RemoveAt(i);
                    isRemoved = true;
                    break;
                }
            }

            if (isRemoved)
            {
                continue;
            }

            RecourceBurnJobSetE.ItemInfos.Add(new BurnItemInfo { ItemID = intt, Type = type });
        }
    }

    /// <summary>
    /// False for an unknown ID. Otherwise true only if the job with that ID is the current job,
    /// compared by reference.
    /// </summary>
    public bool IsRecourceBurnJobCurrentSelected(int id)
    {
        RecourceBurnJob craftJob = GetRecourceBurnJobByID(id);
        if(craftJob == null) 
        {
            return false;
        }
        return craftJob == CurrentRecourceBurnJob;
    }

    //PACKETS-------------------------------------------------
    //CREATE------------------
    public NTS_BuildComponentRecouceBurnAddRBJob CreateNTSAddRecourceBurnJob()
    {
        NTS_BuildComponentRecouceBurnAddRBJob nts = new NTS_BuildComponentRecouceBurnAddRBJob();
        nts.NTIdentityIDBuildComponent = BuildComponentResourceBurn.NTIdentity.ID;
        // The post-increment consumes an ID on every call, even if the packet is never sent.
        nts.CraftJobID = BuildComponentResourceBurn.JobIDCounter++;
        // CraftItemID carries the resource type's enum value, not an item ID; AddCraftJobFromNTS
        // casts it back.
        nts.CraftItemID = (int)RecourceBurnJobSetT.RecourceBurnItem.ItemResourceType;
        nts.Count = RecourceBurnJobSetT.Count;
        nts.IsInfinity = RecourceBurnJobSetT.IsInfinity;
        nts.IsSpecial = RecourceBurnJobSetT.IsSpecial;
        nts.QualityRange = RecourceBurnJobSetT.QualityRange;
        // ToArray takes a snapshot, so later draft changes do not alter the packet.
        nts.ItemInfos = RecourceBurnJobSetT.ItemInfos.ToArray();
        return nts;
    }
    /// <summary>
    /// Receiving side of an add. It rejects a null item array or an unknown resource type, clamps
    /// the count to 1..999 again, and appends the job to the end of the queue without changing
    /// CurrentRecourceBurnJob.
    /// </summary>
    public void AddCraftJobFromNTS(NTS_BuildComponentRecouceBurnAddRBJob nts)
    {
        RecourceBurnItem recourceBurnItem;
        if (nts.ItemInfos == null || !RecourceBurnItems.TryGetValue((ItemFunctions.ITEM_RESOURCE_TYPE)nts.CraftItemID, out recourceBurnItem))
        {
            return;
        }
        RecourceBurnJob cj = new RecourceBurnJob
        {
            ID = nts.CraftJobID,
            RecourceBurnItem = recourceBurnItem,
            Count = Mathf.Clamp(nts.Count, 1, 999),
            IsInfinity = nts.IsInfinity,
            ItemInfos = new List<BurnItemInfo>(nts.ItemInfos),
            IsSpecial = nts.IsSpecial,
            QualityRange = nts.QualityRange
        };
        RecourceBurnJobs.Add(cj);
    }

    //DELETE------------------
    public NTS_BuildComponentRecouceBurnDeleteRBJob CreateNTSDeleteRecourceBurnJob(RecourceBurnJob rbJob)
    {
        // Only the job ID travels; the receiver finds the job by ID.
        return new NTS_BuildComponentRecouceBurnDeleteRBJob
        {
            NTIdentityIDBuildComponent = BuildComponentResourceBurn.NTIdentity.ID,
            RecourceBurnJobID = rbJob.ID
        };
    }
    /// <summary>
    /// Returns false for an unknown ID. If the removed job was current, the current job is cleared
    /// but no replacement is picked here.
    /// </summary>
    public bool DeleteRecourceJobFromNTS(NTS_BuildComponentRecouceBurnDeleteRBJob nts)
    {
        RecourceBurnJob craftJob = GetRecourceBurnJobByID(nts.RecourceBurnJobID);
        if(craftJob == null) 
        {
            return false;
        }
        RecourceBurnJobs.Remove(craftJob);
        if(CurrentRecourceBurnJob == craftJob) 
        {
            CurrentRecourceBurnJob = null;
        }
        return true;
    }

    //EDIT-------------------
    public NTS_BuildComponentRecouceBurnEditRBJob CreateNTSEditRecourceBurnJob()
    {
        // Resource type and IsSpecial are not sent, so an edit can change only count, infinity,
        // quality range and items.
        return new NTS_BuildComponentRecouceBurnEditRBJob
        {
            NTIdentityIDBuildComponent = BuildComponentResourceBurn.NTIdentity.ID,
            CraftJobID = RecourceBurnJobSetE.ID,
            Count = RecourceBurnJobSetE.Count,
            IsInfinity = RecourceBurnJobSetE.IsInfinity,
            QualityRange = RecourceBurnJobSetE.QualityRange,
            ItemInfos = RecourceBurnJobSetE.ItemInfos.ToArray(),
        };
    }
    /// <summary>
    /// Returns false for an unknown job ID or a null item array; otherwise it overwrites the job in
    /// place, clamping the count as on add.
    /// </summary>
    public bool EditRecourceBurnJobFromNTS(NTS_BuildComponentRecouceBurnEditRBJob nts)
    {
        RecourceBurnJob cj = GetRecourceBurnJobByID(nts.CraftJobID);
        if (cj == null || nts.ItemInfos == null)
        {
            return false;
        }
        cj.Count = Mathf.Clamp(nts.Count, 1, 999);
        cj.IsInfinity = nts.IsInfinity;
        cj.QualityRange = nts.QualityRange;
        cj.ItemInfos = new List<BurnItemInfo>(nts.ItemInfos);

        return true;
    }

    //SWAP--------------------
    public NTS_BuildComponentRecouceBurnSwapRBJob CreateNTSSwapRecourceBurnJob(int craftJobID0, int craftJobID1)
    {
        return new NTS_BuildComponentRecouceBurnSwapRBJob
        {
            NTIdentityIDBuildComponent = BuildComponentResourceBurn.NTIdentity.ID,
            CraftJobID0 = craftJobID0,
            CraftJobID1 = craftJobID1
        };
    }
    /// <summary>
    /// Both jobs were found, so both indices are at least 0. Swapping a job with itself changes
    /// nothing. CurrentRecourceBurnJob is a reference, so it follows its job to the new position.
    /// </summary>
    public bool SwapRecourceBurnJobFromNTS(NTS_BuildComponentRecouceBurnSwapRBJob nts)
    {
        RecourceBurnJob craftJob0 = GetRecourceBurnJobByID(nts.CraftJobID0);
        RecourceBurnJob craftJob1 = GetRecourceBurnJobByID(nts.CraftJobID1);
        if(craftJob0 == null || craftJob1 == null) 
        {
            return false;
        }
        int index0 = GetIndexOfRecourceBurnJob(craftJob0);
        int index1 = GetIndexOfRecourceBurnJob(craftJob1);

        RecourceBurnJob craftJob = RecourceBurnJobs[index0];
        RecourceBurnJobs[index0] = RecourceBurnJobs[index1];
        RecourceBurnJobs[index1] = craftJob;
        return true;
    }

    //CANCEL----------------
    public bool CancelRecourceBurnJobFromNTS(NTS_BuildComponentRecouceBurnCancelRBJob nts)
    {
        // The job is neither removed nor counted down, and the ID is not checked against the
        // current job. The current job is cleared and the queue head is selected, so a job at
        // index 0 is picked again.
        RecourceBurnJob craftJob = GetRecourceBurnJobByID(nts.RecourceBurnJobID);
        if (craftJob == null)
        {
            return false;
        }
        CurrentRecourceBurnJob = null;
        SelectNextRecourceBurnJobJob();
        return true;
    }
    public NTS_BuildComponentRecouceBurnCancelRBJob CreateNTSCancelRecourceBurnJob()
    {
        // Reads CurrentRecourceBurnJob.ID, so this throws NullReferenceException when no job is
        // selected.
        return new NTS_BuildComponentRecouceBurnCancelRBJob
        {
            NTIdentityIDBuildComponent = BuildComponentResourceBurn.NTIdentity.ID,
            RecourceBurnJobID = CurrentRecourceBurnJob.ID
        };
    }

    //---------------------------------------
    private RecourceBurnJob GetRecourceBurnJobByID(int id) 
    {
        // Linear search that returns the first job with that ID, or null.
        foreach (RecourceBurnJob recourceBurnJob in RecourceBurnJobs) 
        {
            if(recourceBurnJob.ID == id) 
            {
                return recourceBurnJob;
            }
        }
        return null;
    }
    private int GetIndexOfRecourceBurnJob(RecourceBurnJob craftJob) 
    {
        return RecourceBurnJobs.IndexOf(craftJob);
    }
    public RecourceBurnJob GetRecourceJobUpDown(RecourceBurnJob craftJob, bool isUp) 
    {
        // isUp means the previous index. A job not in the queue gives IndexOf -1: up becomes -2
        // and returns null, while down becomes 0 and returns the first job.
        int index = GetIndexOfRecourceBurnJob(craftJob) + (isUp ? -1 : 1);
        if(index < 0 || index >= RecourceBurnJobs.Count) 
        {
            return null;
        }
        return RecourceBurnJobs[index];
    }

    /// <summary>
    /// Only fills an empty slot; a job already selected is kept.
    /// </summary>
    public void SelectNextRecourceBurnJobJob() 
    {
        if(CurrentRecourceBurnJob != null) 
        {
            return;
        }
        if(RecourceBurnJobs.Count == 0) 
        {
            return;
        }
        CurrentRecourceBurnJob = RecourceBurnJobs[0];
    }

    /// <summary>
    /// Requires a current job, or it throws. A finite job counts down and leaves the queue at 0;
    /// for example, count 1 becomes 0 and the job is removed. An infinite job never counts down, so
    /// if it is at the head it is selected again.
    /// </summary>
    public void FinishCurrentJob() 
    {
		if(!CurrentRecourceBurnJob.IsInfinity)
        {
            CurrentRecourceBurnJob.Count--;
        }
        if(CurrentRecourceBurnJob.Count <= 0) 
        {
            RecourceBurnJobs.Remove(CurrentRecourceBurnJob);
        }
        CurrentRecourceBurnJob = null;
        SelectNextRecourceBurnJobJob();
    }

    /// <summary>
    /// An unknown ID leaves no current job. The progress controller is reinitialised in either
    /// case.
    /// </summary>
    public void SelectSpecificResourceBurnJob(int id) 
    {
        RecourceBurnJob newRecourceBurnJob = GetRecourceBurnJobByID(id);
        CurrentRecourceBurnJob = newRecourceBurnJob;
        BuildComponentResourceBurn.NTProgressController.ReInit(1.0f);
    }

    /// <summary>
    /// True only when a job is selected and it is the queue head.
    /// </summary>
    public bool IsCurrentJobFirst() 
    {
        if(CurrentRecourceBurnJob == null || RecourceBurnJobs.Count == 0) 
        {
            return false;
        }
        if (CurrentRecourceBurnJob == RecourceBurnJobs[0])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Value type. Pairs are matched on both ItemID and Type, as in ContainsItemInfo and the toggle
    /// methods.
    /// </summary>
    [Serializable]
    public struct BurnItemInfo
    {
        public int ItemID;
        public byte Type;
    }

    /// <summary>
    /// Linear search for an exact (ItemID, Type) pair.
    /// </summary>
    public static bool ContainsItemInfo(List<BurnItemInfo> itemInfos, int itemID, byte type) 
    {
        foreach(BurnItemInfo burnItemInfo in itemInfos) 
        {
            if (burnItemInfo.ItemID == itemID && burnItemInfo.Type == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// One queued job. Count is the number of runs left and is decremented by FinishCurrentJob
    /// unless IsInfinity is set.
    /// </summary>
    public class RecourceBurnJob
    {
        public int ID;
        public RecourceBurnItem RecourceBurnItem;
        public int Count = 1;
        public bool IsInfinity = false;
        public bool IsSpecial = false;
        public Vector2Byte QualityRange;

        public List<BurnItemInfo> ItemInfos = new List<BurnItemInfo>();
    }
    /// <summary>
    /// Shape shared by both drafts; ID is set only on the edit draft, and the packet it feeds names
    /// the job to change.
    /// </summary>
    public class RecourceBurnJobSet
    {
        public int ID;
        public RecourceBurnItem RecourceBurnItem;
        public int Count;
        public bool IsInfinity = false;
        public bool IsSpecial = false;
        public Vector2Byte QualityRange;

        public List<BurnItemInfo> ItemInfos = new List<BurnItemInfo>();
    }

}
