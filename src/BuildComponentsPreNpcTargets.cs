/*
 * Keeps the queue of build or replace targets that an NPC works through. Each queued BCMultiInfo
 * group pairs components or replace jobs with slot indices, and TerrainBlocksTarget holds the
 * blocks the NPC must reach. Groups are filled in three ways: locally with AddBuildComponentPre or
 * AddTerrainJobReplace, from a network snapshot through the constructors, or from a save through
 * Load. CreateNTS and Save write the groups back out as identity IDs plus slot indices. Index 0 is
 * the current group: SetNext releases its slot locks and drops it, and SetLockedNT locks or
 * unlocks every queued group. Type decides whether BuildComponentsPre or TerrainJobs of each group
 * is read and written.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// This class contains multiple infos about which buildcomponents a npc is currently replacing. 
/// Through this we know more about what he is doing.
/// </summary>
public class BuildComponentsPreNpcTargets
{
    /// <summary>
    /// Stored as a byte in the network snapshot by CreateNTS, and cast back from it by the
    /// constructors.
    /// </summary>
    public enum TYPE
    {
        BUILD, REPLACE
    }

    /// <summary>
    /// Left at BUILD, the first enum value, when the parameterless constructor is used and nothing
    /// sets it afterwards.
    /// </summary>
    public TYPE Type;
    /// <summary>
    /// Used as a queue: element 0 is the group being worked on, and SetNext removes from the front.
    /// </summary>
    public List<BCMultiInfo> BCMultiInfos = new List<BCMultiInfo>();

    /// <summary>
    /// Filled by the Add methods and by the three-argument constructor, but not by Load or the
    /// one-argument constructor. SetNext never removes from it, so it can stay longer than
    /// BCMultiInfos.
    /// </summary>
    public List<TerrainBlock> TerrainBlocksTarget = new List<TerrainBlock>();
    /// <summary>
    /// Reused buffer returned by both GetPathPointsWithPreTarget overloads, so every caller
    /// receives the same list instance, and the next call to either overload clears it.
    /// </summary>
    private List<TerrainBlock> terrainBlocksPathPoints = new List<TerrainBlock>(16);

    public BuildComponentsPreNpcTargets()
    {

    }

    /// <summary>
    /// Rebuilds only the groups from a network snapshot, resolving each ID through
    /// NTIdentityManager. A Type value outside the enum matches neither branch, so no groups are
    /// added.
    /// </summary>
    public BuildComponentsPreNpcTargets(NTS_BuildComponentsPreNpcTargets nts)
    {
       
        this.Type = (TYPE)nts.Type;

        if (this.Type == TYPE.BUILD)
        {
            for (int i = 0; i < nts.NTS_BCMultiInfos.Length; i++)
            {
                BCMultiInfo bmi = new BCMultiInfo();

                // GetEntryCount caps the loop at the shorter of the ID and slot arrays and gives 0
                // for a null array, so indexing k into both arrays stays in range.
                for (int k = 0; k < GetEntryCount(nts.NTS_BCMultiInfos[i]); k++)
                {
                    bmi.BuildComponentsPre.Add(NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[k]));
                    bmi.SlotIndices.Add(nts.NTS_BCMultiInfos[i].SlotIndices[k]);
                }

                this.BCMultiInfos.Add(bmi);
            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            for (int i = 0; i < nts.NTS_BCMultiInfos.Length; i++)
            {
                BCMultiInfo bmi = new BCMultiInfo();

                for (int k = 0; k < GetEntryCount(nts.NTS_BCMultiInfos[i]); k++)
                {
                    bmi.TerrainJobs.Add(NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[k]));
                    bmi.SlotIndices.Add(nts.NTS_BCMultiInfos[i].SlotIndices[k]);
                }

                this.BCMultiInfos.Add(bmi);
            }
        }
    }

    /// <summary>
    /// Builds the same groups as the other snapshot constructor and also fills TerrainBlocksTarget
    /// from nts1.
    /// </summary>
    public BuildComponentsPreNpcTargets(NTS_BuildComponentsPreNpcTargets nts, NTS_PathNavigatorInit nts1, int icCount)
    {
        this.Type = (TYPE)nts.Type;

        if (this.Type == TYPE.BUILD)
        {
            for (int i = 0; i < nts.NTS_BCMultiInfos.Length; i++)
            {
                BCMultiInfo bmi = new BCMultiInfo();

                for (int k = 0; k < GetEntryCount(nts.NTS_BCMultiInfos[i]); k++)
                {
                    bmi.BuildComponentsPre.Add(NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[k]));
                    bmi.SlotIndices.Add(nts.NTS_BCMultiInfos[i].SlotIndices[k]);
                }

                this.BCMultiInfos.Add(bmi);
            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            for (int i = 0; i < nts.NTS_BCMultiInfos.Length; i++)
            {
                BCMultiInfo bmi = new BCMultiInfo();

                for (int k = 0; k < GetEntryCount(nts.NTS_BCMultiInfos[i]); k++)
                {
                    bmi.TerrainJobs.Add(NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[k]));
                    bmi.SlotIndices.Add(nts.NTS_BCMultiInfos[i].SlotIndices[k]);
                }

                this.BCMultiInfos.Add(bmi);
            }
        }

        // Skips the first icCount end blocks. With 5 end blocks and icCount 2, blocks 2, 3 and 4
        // are added. If icCount is at least the array length, nothing is added.
        for (int i = icCount; i < nts1.TerrainBlocksEnd.Length; i++)
            this.TerrainBlocksTarget.Add(NTIdentityManager.GetObjectAs<TerrainBlock>(nts1.TerrainBlocksEnd[i]));

    }

    /// <summary>
    /// Null-safe count of paired entries: a null array gives 0, otherwise the shorter
    /// length, e.g. 3 IDs and 2 slots give 2.
    /// </summary>
    private static int GetEntryCount(NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo info)
    {
        if (info.NTIdentidyIDs == null || info.SlotIndices == null)
            return 0;

        return Math.Min(info.NTIdentidyIDs.Length, info.SlotIndices.Length);
    }

    public TerrainBlock GetLastTerrainBlock()
    {
        // With an empty list the index becomes -1, and the List indexer throws
        // ArgumentOutOfRangeException.
        return this.TerrainBlocksTarget[this.TerrainBlocksTarget.Count - 1];
    }

    /// <summary>
    /// Appends a group holding a single component, plus one target block. As long as only these Add
    /// methods fill the object, groups and target blocks stay one-to-one. Type is not set here.
    /// </summary>
    public void AddBuildComponentPre(BuildComponentPre buildComponentPre, TerrainBlock terrainBlock, int slotIndex)
    {
        BCMultiInfo bmi = new BCMultiInfo();
        bmi.BuildComponentsPre.Add(buildComponentPre);
        bmi.SlotIndices.Add(slotIndex);
        this.BCMultiInfos.Add(bmi);

        this.TerrainBlocksTarget.Add(terrainBlock);
    }

    /// <summary>
    /// Replace counterpart of AddBuildComponentPre. It also leaves Type unchanged, so the caller
    /// must have set it to REPLACE, or the other methods will read BuildComponentsPre instead of
    /// TerrainJobs.
    /// </summary>
    public void AddTerrainJobReplace(TerrainJobReplaceBuildComponent t, TerrainBlock terrainBlock, int slotIndex)
    {
        BCMultiInfo bmi = new BCMultiInfo();
        bmi.TerrainJobs.Add(t);
        bmi.SlotIndices.Add(slotIndex);
        this.BCMultiInfos.Add(bmi);

        this.TerrainBlocksTarget.Add(terrainBlock);
    }

    /// <summary>
    /// Returns wheter anymore exist
    /// </summary>
    public bool SetNext(object referencedobject, int ownerID)
    {
        // An empty queue returns false without touching any locks.
        if (this.BCMultiInfos.Count == 0)
            return false;

        // Unlocks the current group's slots for this object and owner before the group is dropped,
        // because once the group is removed nothing here can reach those slots again.
        SetProgressLockLockedNTAtSlot(this.GetCurrentBCMultiInfo(), referencedobject, false, ownerID);

        this.BCMultiInfos.RemoveAt(0);
        // With 3 groups, one is removed and the call returns true. With 1 group, the queue becomes
        // empty and the call returns false.
        return this.BCMultiInfos.Count != 0;
    }

    public BCMultiInfo GetCurrentBCMultiInfo()
    {
        // Callers get null on an empty queue. GetCurrentDoingMgs turns that null into
        // Settings.UNKNOWN.
        if (this.BCMultiInfos.Count == 0)
            return null;

        return this.BCMultiInfos[0];
    }

    /// <summary>
    /// Labels the current group with the title of its first entry. When the group holds more than
    /// one entry, a count is appended; for example, 3 entries titled Wall give "Wall (x3)".
    /// </summary>
    public string GetCurrentDoingMgs()
    {
        BCMultiInfo bmi = this.GetCurrentBCMultiInfo();

        if (bmi == null)
            return Settings.UNKNOWN;

        if (this.Type == TYPE.BUILD)
        {
            if (bmi.BuildComponentsPre.Count == 0)
                return Settings.UNKNOWN;
            else if (bmi.BuildComponentsPre.Count == 1)
                return bmi.BuildComponentsPre[0].ItemBuildComponent.PSIItem.Title;
            else
                return bmi.BuildComponentsPre[0].ItemBuildComponent.PSIItem.Title + " (x" + bmi.BuildComponentsPre.Count + ")";
        }
        else if (this.Type == TYPE.REPLACE)
        {
            if (bmi.TerrainJobs.Count == 0)
                return Settings.UNKNOWN;
            else if (bmi.TerrainJobs.Count == 1)
                return bmi.TerrainJobs[0].BuildComponent.ItemBuildComponent.PSIItem.Title;
            else
                return bmi.TerrainJobs[0].BuildComponent.ItemBuildComponent.PSIItem.Title + " (x" + bmi.TerrainJobs.Count + ")";
        }
        else
            return Settings.UNKNOWN;
    }

    /// <summary>
    /// Applies the same lock state to every slot of every queued group, not only the current one.
    /// </summary>
    public void SetLockedNT(object referencedobject, bool isLocked, int ownerID)
    {
        for(int i=0; i < this.BCMultiInfos.Count; i++)
            SetProgressLockLockedNTAtSlot(this.BCMultiInfos[i], referencedobject, isLocked, ownerID);
    }

    /// <summary>
    /// Entry i is paired with SlotIndices[i], so SlotIndices must hold at least as many items as
    /// the active entry list. Destroyed entries are skipped and receive no lock change.
    /// </summary>
    private void SetProgressLockLockedNTAtSlot(BCMultiInfo bmi, object referencedobject, bool isLocked, int ownerID)
    {
        if (this.Type == TYPE.BUILD)
        {
            for (int i = 0; i < bmi.BuildComponentsPre.Count; i++)
            {
                if (BMF.IsBCDestroyed(bmi.BuildComponentsPre[i])) continue;
                
                bmi.BuildComponentsPre[i].BCIB.SetLockedAtSlot(bmi.SlotIndices[i], referencedobject, isLocked, ownerID);

            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            for (int i = 0; i < bmi.TerrainJobs.Count; i++)
            {
                if (bmi.TerrainJobs[i].IsDestroyed) continue;
                bmi.TerrainJobs[i].BCIB.SetLockedAtSlot(bmi.SlotIndices[i], referencedobject, isLocked, ownerID);
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any queued entry of the active kind is destroyed. An empty queue, or
    /// a Type that matches neither branch, returns false.
    /// </summary>
    public bool CheckClientInvalid()
    {
        if (this.Type == TYPE.BUILD)
        {
            foreach (BCMultiInfo bmi in this.BCMultiInfos)
                foreach (BuildComponentPre buildComponentPre in bmi.BuildComponentsPre)
                    if (BMF.IsBCDestroyed(buildComponentPre)) return true;
        }
        else if (this.Type == TYPE.REPLACE)
        {
            foreach (BCMultiInfo bmi in this.BCMultiInfos)
                foreach (TerrainJobReplaceBuildComponent t in bmi.TerrainJobs)
                    if (t.IsDestroyed) return true;
        }
        return false;
    }

    /// <summary>
    /// Performs the same check as CheckClientInvalid.
    /// </summary>
    public bool CheckServerInvalid()
    {
        if (this.Type == TYPE.BUILD)
        {
            foreach (BCMultiInfo bmi in this.BCMultiInfos)
                foreach (BuildComponentPre buildComponentPre in bmi.BuildComponentsPre)
                    if (BMF.IsBCDestroyed(buildComponentPre)) return true;
        }
        else if (this.Type == TYPE.REPLACE)
        {
            foreach (BCMultiInfo bmi in this.BCMultiInfos)
                foreach (TerrainJobReplaceBuildComponent t in bmi.TerrainJobs)
                    if (t.IsDestroyed) return true;
        }
        return false;
    }

    /// <summary>
    /// Puts the given block first, then every stored target. For example, a target A with stored
    /// targets [B, C] gives [A, B, C] in the shared buffer.
    /// </summary>
    public List<TerrainBlock> GetPathPointsWithPreTarget(TerrainBlock terrainBlockTarget)
    {
        this.terrainBlocksPathPoints.Clear();
        this.terrainBlocksPathPoints.Add(terrainBlockTarget);

        foreach (TerrainBlock tb in this.TerrainBlocksTarget)
            this.terrainBlocksPathPoints.Add(tb);

        return this.terrainBlocksPathPoints;
    }

    /// <summary>
    /// Adds the container blocks in the order given, then the stored targets, into the same shared
    /// buffer.
    /// </summary>
    public List< TerrainBlock> GetPathPointsWithPreTarget(List<ItemContainer> itemcontainers)
    {
        this.terrainBlocksPathPoints.Clear();

        foreach(ItemContainer ic in itemcontainers)
            this.terrainBlocksPathPoints.Add(ic.TerrainBlock);

        foreach (TerrainBlock tb in this.TerrainBlocksTarget)
            this.terrainBlocksPathPoints.Add(tb);


        return this.terrainBlocksPathPoints;
    }

    /// <summary>
    /// Serializes only the groups; TerrainBlocksTarget is not included.
    /// </summary>
    public NTS_BuildComponentsPreNpcTargets CreateNTS()
    {

        NTS_BuildComponentsPreNpcTargets nts = new NTS_BuildComponentsPreNpcTargets();
        nts.Type = (byte)this.Type;
        // One array element is allocated per group before the Type check, so a Type that matches
        // neither branch leaves every element null.
        nts.NTS_BCMultiInfos = new NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo[this.BCMultiInfos.Count];

        if(this.Type == TYPE.BUILD)
        {
            for (int i = 0; i < this.BCMultiInfos.Count; i++)
            {
                nts.NTS_BCMultiInfos[i] = new NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo();
                nts.NTS_BCMultiInfos[i].NTIdentidyIDs = new int[this.BCMultiInfos[i].BuildComponentsPre.Count];
                // Each slot array is sized from SlotIndices, but only as many slots as there are
                // entries are written below; the rest stay 0.
                nts.NTS_BCMultiInfos[i].SlotIndices = new byte[this.BCMultiInfos[i].SlotIndices.Count];

                for (int k = 0; k < this.BCMultiInfos[i].BuildComponentsPre.Count; k++)
                {
                    nts.NTS_BCMultiInfos[i].NTIdentidyIDs[k] = this.BCMultiInfos[i].BuildComponentsPre[k].NTIdentity.ID;
                    // The cast to byte keeps only the low 8 bits in an unchecked context, so a
                    // slot index of 256 would be sent as 0.
                    nts.NTS_BCMultiInfos[i].SlotIndices[k] = (byte)this.BCMultiInfos[i].SlotIndices[k];
                }
            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            for (int i = 0; i < this.BCMultiInfos.Count; i++)
            {
                nts.NTS_BCMultiInfos[i] = new NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo();
                nts.NTS_BCMultiInfos[i].NTIdentidyIDs = new int[this.BCMultiInfos[i].TerrainJobs.Count];
                nts.NTS_BCMultiInfos[i].SlotIndices = new byte[this.BCMultiInfos[i].SlotIndices.Count];

                for (int k = 0; k < this.BCMultiInfos[i].TerrainJobs.Count; k++)
                {
                    nts.NTS_BCMultiInfos[i].NTIdentidyIDs[k] = this.BCMultiInfos[i].TerrainJobs[k].NTIdentity.ID;
                    nts.NTS_BCMultiInfos[i].SlotIndices[k] = (byte)this.BCMultiInfos[i].SlotIndices[k];
                }
            }
        }



        return nts;
    }

    /// <summary>
    /// Adds to any groups already present instead of clearing them first. IDs and slot indices are
    /// copied without matching their counts, and TerrainBlocksTarget is not restored.
    /// </summary>
    public void Load(SaveBuildComponentsPreNpcTargets save)
    {
        this.Type = save.Type;

        if (this.Type == TYPE.BUILD)
        {
            foreach (SaveBuildComponentsPreNpcTargets.SaveBCMultiInfo save0 in save.BCMultiInfos)
            {
                BCMultiInfo bmi = new BCMultiInfo();

                foreach (int iD in save0.NTIdentityIDs)
                    bmi.BuildComponentsPre.Add(NTIdentityManager.GetObjectAs<BuildComponentPre>(iD));

                foreach (int index in save0.SlotIndices)
                    bmi.SlotIndices.Add(index);

                this.BCMultiInfos.Add(bmi);
            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            foreach (SaveBuildComponentsPreNpcTargets.SaveBCMultiInfo save0 in save.BCMultiInfos)
            {
                BCMultiInfo bmi = new BCMultiInfo();
               
                foreach (int iD in save0.NTIdentityIDs)
                   bmi.TerrainJobs.Add(NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(iD));

                foreach (int index in save0.SlotIndices)
                    bmi.SlotIndices.Add(index);

                this.BCMultiInfos.Add(bmi);
            }
        }



    }

    /// <summary>
    /// Writes out the Type and, for each group, its identity IDs and slot indices. Slot indices
    /// stay as full ints here rather than being truncated to bytes as in CreateNTS.
    /// </summary>
    public SaveBuildComponentsPreNpcTargets Save()
    {
        SaveBuildComponentsPreNpcTargets save = new SaveBuildComponentsPreNpcTargets();
        save.Type = Type;

        if (this.Type == TYPE.BUILD)
        {
            foreach (BCMultiInfo bmi in this.BCMultiInfos)
            {
                SaveBuildComponentsPreNpcTargets.SaveBCMultiInfo save0 = new SaveBuildComponentsPreNpcTargets.SaveBCMultiInfo();

                foreach (BuildComponentPre bcp in bmi.BuildComponentsPre)
                    save0.NTIdentityIDs.Add(bcp.NTIdentity.ID) ;

                foreach (int index in bmi.SlotIndices)
                    save0.SlotIndices.Add(index);

                save.BCMultiInfos.Add(save0);
            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            foreach (BCMultiInfo bmi in this.BCMultiInfos)
            {
                SaveBuildComponentsPreNpcTargets.SaveBCMultiInfo save0 = new SaveBuildComponentsPreNpcTargets.SaveBCMultiInfo();

                foreach(TerrainJobReplaceBuildComponent t in bmi.TerrainJobs)
                    save0.NTIdentityIDs.Add(t.NTIdentity.ID);

                foreach (int index in bmi.SlotIndices)
                    save0.SlotIndices.Add(index);

                save.BCMultiInfos.Add(save0);
            }
        }
        return save;
    }




    /// <summary>
    /// This is a container class that holds all information needed about which buildcomponents a npc is currently replacing
    /// and which slotindices are managed by him
    /// </summary>
    public class BCMultiInfo
    {
        /// <summary>
        /// Read and written only when Type is BUILD.
        /// </summary>
        public List<BuildComponentPre> BuildComponentsPre = new List<BuildComponentPre>();
        /// <summary>
        /// Read and written only when Type is REPLACE.
        /// </summary>
        public List<TerrainJobReplaceBuildComponent> TerrainJobs = new List<TerrainJobReplaceBuildComponent>();
        /// <summary>
        /// Item i holds the slot for entry i of whichever list Type selects.
        /// </summary>
        public List<int> SlotIndices = new List<int>();

    }

}
