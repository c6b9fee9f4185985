/*
 * Keeps one owner's research state: field counters that gate a prerequisite graph, and
 * per-science-type progress that workers build up over time. ScienceFieldProgressInfosTotal.Init
 * builds both maps from the science manager's fields and the item database's point types, and
 * links each field's required and lead lists. Worker start and stop messages enter through
 * NTScienceSetNpcWorkingOnPointFromNTS, which updates one SciencePointProgressInfo and its team
 * speed entry, then adds a cross-project speed entry. UpdateServer then recomputes each worker's
 * value from elapsed time times npc, team and cross-project speeds and sums it upward. Load looks
 * entries up in the dictionaries Init fills, so Init must run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one owner's field graph and per-type point progress, plus one cross-project speed
/// controller that every point's workers read during UpdateServer.
/// </summary>
public class ScienceFieldProgressInfosTotal
{
    /// <summary>
    /// Load replaces this with NTSettings.GetLoadMappedOwnerID of the saved value, and it must
    /// equal NTSettings.MAIN_OWNER_ID for Load's unlock pass to run.
    /// </summary>
    public int OwnerID;
    /// <summary>
    /// Set by SetNewScienceFieldProgressInfo and by Load, with null for an unknown id; Save writes
    /// its field ID, or -1 when null.
    /// </summary>
    public ScienceFieldProgressInfo CurrentScienceFieldProgressInfo;
    /// <summary>
    /// Set only by SetNewScienceFieldProgressInfoSelected, separately from the current field, and
    /// not written by Save.
    /// </summary>
    public ScienceFieldProgressInfo CurrentScienceFieldProgressInfoSelected;

    /// <summary>
    /// Keyed by ItemSF.ID; Load skips saved fields whose ID is not a key here.
    /// </summary>
    public Dictionary<int, ScienceFieldProgressInfo> ScienceFieldProgressInfosDict =
        new Dictionary<int, ScienceFieldProgressInfo>();

    /// <summary>
    /// Keyed by the ItemSP objects from ItemDataBase.DataBaseSP; lookups use
    /// ItemDataBase.GetItemSPByID, whose results must match these keys.
    /// </summary>
    public Dictionary<ItemSP, SciencePointProgressInfo> SciencePointProgressInfosDict =
        new Dictionary<ItemSP, SciencePointProgressInfo>();

    /// <summary>
    /// Gets a speed entry each time any worker starts or stops, built from the number of science
    /// types that have active workers.
    /// </summary>
    public NpcAttributeSpeedSpanController AttributeSpeedSpanControllerCrossProject =
        new NpcAttributeSpeedSpanController();

    /// <summary>
    /// Sum of every point's CurrentSpeed, rebuilt from zero in each UpdateServer.
    /// </summary>
    public float CurrentSpeed;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so Init runs once on a fresh instance; a second
    /// call would fail on the first field.
    /// </summary>
    public void Init(int ownerID)
    {
        OwnerID = ownerID;
        foreach (KeyValuePair<int, ItemSF> pair in MainManager.ScienceManager.ScienceFieldsDict)
        {
            ScienceFieldProgressInfo info = new ScienceFieldProgressInfo();
            info.Init(pair.Value);
            ScienceFieldProgressInfosDict.Add(pair.Value.ID, info);
        }

        // Linking runs as a second pass so every field already has an info to point at. If field B
        // lists A as required, A's lead list gets B and B's required list gets A; a required field
        // with no info here is not linked.
        foreach (KeyValuePair<int, ScienceFieldProgressInfo> pair in ScienceFieldProgressInfosDict)
        {
            foreach (ItemSF r in pair.Value.ItemSF.RequiredScienceFields)
            {
                foreach (KeyValuePair<int, ScienceFieldProgressInfo> candidatePair in ScienceFieldProgressInfosDict)
                {
                    if (candidatePair.Value.ItemSF == r)
                    {
                        candidatePair.Value.LeadScienceFieldProgressInfos.Add(pair.Value);
                        pair.Value.RequiredScienceFieldProgressInfos.Add(candidatePair.Value);
                    }
                }
            }
        }

        // RequiredProgressValue for each point type comes from
        // ScienceManager.GetItemSFResearchTime; progress starts at zero with no workers.
        foreach (KeyValuePair<int, ItemSP> pair in ItemDataBase.DataBaseSP)
        {
            SciencePointProgressInfo info = new SciencePointProgressInfo();
            info.Init(pair.Value, ScienceManager.GetItemSFResearchTime(pair.Value));
            SciencePointProgressInfosDict.Add(pair.Value, info);
        }
    }

    /// <summary>
    /// Builds a snapshot with arrays sized to the dictionary counts and filled in enumeration
    /// order; Load matches entries by their stored IDs, not by position.
    /// </summary>
    public SaveScienceProgressInfoTotal Save()
    {
        SaveScienceProgressInfoTotal save = new SaveScienceProgressInfoTotal();
        save.OwnerID = OwnerID;
        save.SaveScienceInfoCurrent =
            CurrentScienceFieldProgressInfo == null ? -1 : CurrentScienceFieldProgressInfo.ItemSF.ID;
        save.SaveNpcAttributeSpeedSpanController = AttributeSpeedSpanControllerCrossProject.Save();

        save.SaveScienceProgressInfos = new SaveScienceProgressInfo[ScienceFieldProgressInfosDict.Count];
        int i = 0;
        foreach (KeyValuePair<int, ScienceFieldProgressInfo> pair in ScienceFieldProgressInfosDict)
        {
            save.SaveScienceProgressInfos[i++] = pair.Value.Save();
        }


        save.SaveSciencePointProgressInfos = new SaveSciencePointProgressInfo[SciencePointProgressInfosDict.Count];
        i = 0;
        foreach (KeyValuePair<ItemSP, SciencePointProgressInfo> pair in SciencePointProgressInfosDict)
        {
            save.SaveSciencePointProgressInfos[i++] = pair.Value.Save();
        }

        return save;
    }

    public void Load(SaveScienceProgressInfoTotal save)
    {
        // The mapped owner ID must be set first, because the unlock pass and the manager calls
        // below use it.
        OwnerID = NTSettings.GetLoadMappedOwnerID(save.OwnerID);
        // The saved current field ID is looked up in this dictionary; -1 or an ID that is no
        // longer present is treated as "none".
        CurrentScienceFieldProgressInfo = save.SaveScienceInfoCurrent == -1 ||
                                          !ScienceFieldProgressInfosDict.ContainsKey(save.SaveScienceInfoCurrent)
            ? null
            : ScienceFieldProgressInfosDict[save.SaveScienceInfoCurrent];
        // Restores the cross-project speed history before any point is loaded.
        AttributeSpeedSpanControllerCrossProject.Load(save.SaveNpcAttributeSpeedSpanController);

        // Field counters are restored before the unlock pass below, which reads IsFinished from
        // them.
        for (int i = 0; i < save.SaveScienceProgressInfos.Length; i++)
        {
            if (!ScienceFieldProgressInfosDict.ContainsKey(save.SaveScienceProgressInfos[i].ScienceFieldID))
            {
                continue;
            }

            ScienceFieldProgressInfosDict[save.SaveScienceProgressInfos[i].ScienceFieldID].Load(
                save.SaveScienceProgressInfos[i]);
        }

        // There is no presence check here: the indexer throws if a saved type resolves to an
        // ItemSP that is not a key. Each point's Load adds worker entries, so the point must still
        // be empty, as Init leaves it.
        for (int i = 0; i < save.SaveSciencePointProgressInfos.Length; i++)
        {
            ItemSP sp = ItemDataBase.GetItemSPByID(save.SaveSciencePointProgressInfos[i].ScienceType);
            SciencePointProgressInfosDict[sp].Load(save.SaveSciencePointProgressInfos[i]);
        }

        // Runs only for the main owner. It looks the field up again through the manager's totals
        // dictionary under OwnerID, and unlocks each field whose counters are all at maximum.
        for (int i = 0; i < save.SaveScienceProgressInfos.Length && OwnerID == NTSettings.MAIN_OWNER_ID; i++)
        {
            if (!ScienceFieldProgressInfosDict.ContainsKey(save.SaveScienceProgressInfos[i].ScienceFieldID))
            {
                continue;
            }

            if (MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[OwnerID]
                .ScienceFieldProgressInfosDict[save.SaveScienceProgressInfos[i].ScienceFieldID].IsFinished())
            {
                MainManager.ScienceManager.UnlockScienceField(
                    MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[OwnerID]
                        .ScienceFieldProgressInfosDict[save.SaveScienceProgressInfos[i].ScienceFieldID], OwnerID);
            }
        }

        // Passes the raw saved current ID, including -1, to the manager after all progress is
        // restored.
        MainManager.ScienceManager.LoadScienceFieldProgressInfo(OwnerID, save.SaveScienceInfoCurrent);
    }

    /// <summary>
    /// Clears workers, progress, speed and active counts on every point type; no new cross-project
    /// speed entry is recorded.
    /// </summary>
    public void ClearSciencePointProgressInfos()
    {
        foreach (KeyValuePair<ItemSP, SciencePointProgressInfo> pair in SciencePointProgressInfosDict)
        {
            pair.Value.ClearPoint();
        }
    }

    public void ClearSciencePointProgressInfo(ItemSP s)
    {
        SciencePointProgressInfosDict[s].ClearPoint();
    }

    /// <summary>
    /// The worker is added or removed before the recalculation, so the count of active types
    /// already includes this change.
    /// </summary>
    public void NTScienceSetNpcWorkingOnPointFromNTS(NTS_ScienceSetNpcWorkingOnPoint nts)
    {
        SciencePointProgressInfo progressInfo = SciencePointProgressInfosDict[ItemDataBase.GetItemSPByID(nts.ScienceType)];
        if (nts.IsWorking)
        {
            progressInfo.AddWorker(nts);
        }
        else
        {
            progressInfo.RemoveWorker(nts);
        }

        RecalculateCrossProjectAttribute(nts.TimeStamp);
    }

    /// <summary>
    /// Counts the types with a nonzero active count. For example, workers on two types give
    /// GetCrossProjectModifier(2), recorded at the message's timestamp.
    /// </summary>
    private void RecalculateCrossProjectAttribute(long timeStamp)
    {
        int activeScienceTypes = 0;
        foreach (KeyValuePair<ItemSP, SciencePointProgressInfo> progressInfo in SciencePointProgressInfosDict)
        {
            if (progressInfo.Value.ActiveNpcProgressInfos != 0)
            {
                activeScienceTypes++;
            }
        }
        
        AttributeSpeedSpanControllerCrossProject.AddSpeedSyncEntry(timeStamp,
            ScienceManager.GetCrossProjectModifier(activeScienceTypes));
    }

    /// <summary>
    /// CheckReset runs on the shared controller before any point evaluates it; CurrentSpeed is then
    /// summed fresh from each point.
    /// </summary>
    public void UpdateServer(long timeStamp)
    {
        AttributeSpeedSpanControllerCrossProject.CheckReset(timeStamp);

        CurrentSpeed = 0;
        foreach (KeyValuePair<ItemSP, SciencePointProgressInfo> pair in SciencePointProgressInfosDict)
        {
            pair.Value.UpdateServer(timeStamp, AttributeSpeedSpanControllerCrossProject);
            CurrentSpeed += pair.Value.CurrentSpeed;
        }
    }

    /// <summary>
    /// True when more than one science type has at least one active worker at the same time.
    /// </summary>
    public bool IsCrossProject()
    {
        int c = 0;
        
        foreach (KeyValuePair<ItemSP, SciencePointProgressInfo> pair in SciencePointProgressInfosDict)
        {
            if (pair.Value.ActiveNpcProgressInfos > 0)
            {
                c++;
            }
        }

        return c > 1;
    }

    /// <summary>
    /// True as soon as any single science type has two or more active workers.
    /// </summary>
    public bool IsTeamProject()
    {
        foreach (KeyValuePair<ItemSP, SciencePointProgressInfo> pair in SciencePointProgressInfosDict)
        {
            if (pair.Value.ActiveNpcProgressInfos > 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An unknown id clears the current field and returns null, not the previous field.
    /// </summary>
    public ScienceFieldProgressInfo SetNewScienceFieldProgressInfo(int id)
    {
        if (!ScienceFieldProgressInfosDict.ContainsKey(id))
        {
            CurrentScienceFieldProgressInfo = null;
            return CurrentScienceFieldProgressInfo;
        }

        CurrentScienceFieldProgressInfo = ScienceFieldProgressInfosDict[id];
        return CurrentScienceFieldProgressInfo;
    }

    /// <summary>
    /// Same lookup as SetNewScienceFieldProgressInfo, but it writes only the selected field and
    /// leaves the current one unchanged.
    /// </summary>
    public ScienceFieldProgressInfo SetNewScienceFieldProgressInfoSelected(int id)
    {
        if (!ScienceFieldProgressInfosDict.ContainsKey(id))
        {
            CurrentScienceFieldProgressInfoSelected = null;
            return CurrentScienceFieldProgressInfoSelected;
        }

        CurrentScienceFieldProgressInfoSelected = ScienceFieldProgressInfosDict[id];
        return CurrentScienceFieldProgressInfoSelected;
    }

    /// <summary>
    /// Fields with no point entries count as finished, because IsFinished returns true on an empty
    /// list.
    /// </summary>
    public int GetCountResearchedSciences()
    {
        int count = 0;
        foreach (KeyValuePair<int, ScienceFieldProgressInfo> pair in ScienceFieldProgressInfosDict)
        {
            if (pair.Value.IsFinished())
            {
                count += 1;
            }
        }

        return count;
    }

    /// <summary>
    /// One shared buffer is returned by every call and cleared at the start of the next, so callers
    /// that keep the result must copy it.
    /// </summary>
    private List<Npc> npcsLinked = new List<Npc>(4);
    public List<Npc> GetNpcsCurrentlyWorkingOnSciencePoint(ItemSP scienceType)
    {
        npcsLinked.Clear();
        // The indexer throws if scienceType is not a key. Stopped entries and ids that no longer
        // resolve to an Npc are left out.
        foreach (KeyValuePair<int,SciencePointProgressInfo.NpcProgressInfo> pair in SciencePointProgressInfosDict[scienceType].NpcProgressInfos)
        {
            if(!pair.Value.IsUsed)continue;

            Npc n = NTIdentityManager.GetObjectAs<Npc>(pair.Value.NpcNTIdentityID);
            if (n != null)
            {
                npcsLinked.Add(n);
            }
        }

        return npcsLinked;
    }
}

/// <summary>
/// Progress for one science type. CurrentProgressValue is not added to step by step; each
/// UpdateServer rebuilds it as the sum of achieved plus current value over all worker entries.
/// </summary>
public class SciencePointProgressInfo
{
    public ItemSP ScienceType;

    /// <summary>
    /// Keyed by npc identity ID. Entries stay after a worker stops, with IsUsed false, so their
    /// achieved values still count until ResetPoint or ClearPoint removes them.
    /// </summary>
    public Dictionary<int, NpcProgressInfo> NpcProgressInfos =
        new Dictionary<int, NpcProgressInfo>();

    public float RequiredProgressValue;
    public float CurrentProgressValue;
    public float CurrentCOFValue;
    public float CurrentSpeed;

    /// <summary>
    /// Kept by AddWorker and RemoveWorker, not counted from IsUsed, and it feeds the team modifier
    /// and the owner's cross and team checks.
    /// </summary>
    public int ActiveNpcProgressInfos;
    
    /// <summary>
    /// Gets a speed entry whenever the active count here changes; each worker entry evaluates it
    /// with its own evaluator.
    /// </summary>
    public NpcAttributeSpeedSpanController AttributeSpeedSpanControllerTeamProject =
        new NpcAttributeSpeedSpanController();

    public void Init(ItemSP scienceType, float requiredProgressValue)
    {
        ScienceType = scienceType;
        RequiredProgressValue = requiredProgressValue;
    }

    /// <summary>
    /// A worker entry is created on the first start only and reused later. The count rises before
    /// the recalculation, so a second worker records GetTeamProjectModifier(2) at the message time.
    /// </summary>
    public void AddWorker(NTS_ScienceSetNpcWorkingOnPoint nts)
    {
        if(!NpcProgressInfos.ContainsKey(nts.NTIdentityIDNpc))
            NpcProgressInfos.Add(nts.NTIdentityIDNpc, new NpcProgressInfo());
        
        ActiveNpcProgressInfos++;
        RecalculateTeamProjectAttribute(nts.TimeStamp);
        NpcProgressInfos[nts.NTIdentityIDNpc].AddWorker(nts.NTIdentityIDNpc, nts.TimeStamp);
    }

    /// <summary>
    /// The entry must already exist, or the indexer throws. The count drops before the
    /// recalculation, so the new team entry reflects the remaining workers.
    /// </summary>
    public void RemoveWorker(NTS_ScienceSetNpcWorkingOnPoint nts)
    {
        ActiveNpcProgressInfos--;
        RecalculateTeamProjectAttribute(nts.TimeStamp);
        NpcProgressInfos[nts.NTIdentityIDNpc].RemoveWorker(nts.AchievedValueProject, nts.AchievedValueCOF);
    }

    private void RecalculateTeamProjectAttribute(long timeStamp)
    {
        AttributeSpeedSpanControllerTeamProject.AddSpeedSyncEntry(timeStamp,
            ScienceManager.GetTeamProjectModifier(ActiveNpcProgressInfos));
    }

    /// <summary>
    /// The team controller is reset with timeStamp, but each worker is evaluated at
    /// NTTimeManager.NTTimeGame. The totals add stopped entries' achieved values too.
    /// </summary>
    public void UpdateServer(long timeStamp, NpcAttributeSpeedSpanController nCP)
    {
        AttributeSpeedSpanControllerTeamProject.CheckReset(timeStamp);

        float sum = 0;
        float sumCOF = 0;
        CurrentSpeed = 0;

        foreach (KeyValuePair<int, NpcProgressInfo> info in NpcProgressInfos)
        {
            info.Value.UpdateServer(NTTimeManager.NTTimeGame, AttributeSpeedSpanControllerTeamProject, nCP, RequiredProgressValue);
            sum += info.Value.GetProjectValue();
            sumCOF += info.Value.GetCOFValue();
            CurrentSpeed += info.Value.CurrentSpeed;
        }

        CurrentProgressValue = sum;
        CurrentCOFValue = sumCOF;
    }

    public bool IsFinished()
    {
        return CurrentProgressValue >= RequiredProgressValue;
    }

    /// <summary>
    /// Keys are collected first and removed after the loop, because removing from a Dictionary
    /// while enumerating it throws.
    /// </summary>
    List<int> npcToRemove = new List<int>();
    /// <summary>
    /// Zeroes progress, drops stopped workers and restarts active ones at timeStamp. The active
    /// count stays the same, since only unused entries are removed.
    /// </summary>
    public void ResetPoint(long timeStamp)
    {
        CurrentProgressValue = 0;
        CurrentCOFValue = 0;
        npcToRemove.Clear();
        foreach (KeyValuePair<int, NpcProgressInfo> pair in NpcProgressInfos)
        {
            if (!pair.Value.IsUsed)
            {
                npcToRemove.Add(pair.Key);
                continue;
            }

            pair.Value.Reset(timeStamp);
        }

        for (int i = 0; i < npcToRemove.Count; i++)
        {
            NpcProgressInfos.Remove(npcToRemove[i]);
        }
    }
    
    /// <summary>
    /// Unlike ResetPoint, this removes active workers too and zeroes the active count; the team
    /// speed controller keeps its entries.
    /// </summary>
    public void ClearPoint()
    {
        CurrentProgressValue = 0;
        CurrentCOFValue = 0;
        NpcProgressInfos.Clear();
        CurrentSpeed = 0;
        ActiveNpcProgressInfos = 0;
    }

    /// <summary>
    /// Float ratio with no clamp: 30 of 120 gives 0.25, overshoot gives more than 1, and a zero
    /// RequiredProgressValue gives infinity or NaN.
    /// </summary>
    public float GetCurrentProgressValue01()
    {
        return CurrentProgressValue / RequiredProgressValue;
    }

    public float GetCurrentProgressValue()
    {
        return CurrentProgressValue;
    }

    public float GetCOFValue()
    {
        return CurrentCOFValue;
    }

    public float GetSpeedModifier()
    {
        return CurrentSpeed;
    }

    /// <summary>
    /// Overwrites every scalar from the save and adds each saved worker, so a worker ID already
    /// present makes Dictionary.Add throw.
    /// </summary>
    public void Load(SaveSciencePointProgressInfo save)
    {
        ScienceType = ItemDataBase.GetItemSPByID(save.ScienceType);
        ActiveNpcProgressInfos = save.ActiveNpcProgressInfos;
        CurrentProgressValue = save.CurrentProgressValue;
        CurrentCOFValue = save.CurrentCOFValue;
        CurrentSpeed = save.CurrentSpeed;
        RequiredProgressValue = save.RequiredProgressValue;
        AttributeSpeedSpanControllerTeamProject.Load(save.SaveNpcAttributeSpeedSpanController);

        for (int i = 0; i < save.SaveNpcProgressInfos.Length; i++)
        {
            NpcProgressInfo info = new NpcProgressInfo();
            info.Load(save.SaveNpcProgressInfos[i]);
            NpcProgressInfos.Add(info.NpcNTIdentityID, info);
        }
    }

    /// <summary>
    /// Worker entries are written in enumeration order and loaded back by their stored
    /// NpcNTIdentityID.
    /// </summary>
    public SaveSciencePointProgressInfo Save()
    {
        SaveSciencePointProgressInfo save = new SaveSciencePointProgressInfo()
        {
            ScienceType = ScienceType.ID,
            ActiveNpcProgressInfos = ActiveNpcProgressInfos,
            CurrentProgressValue = CurrentProgressValue,
            CurrentCOFValue = CurrentCOFValue,
            CurrentSpeed = CurrentSpeed,
            RequiredProgressValue = RequiredProgressValue,
            SaveNpcAttributeSpeedSpanController = AttributeSpeedSpanControllerTeamProject.Save(),
            SaveNpcProgressInfos = new SaveSciencePointProgressInfo.SaveNpcProgressInfo[NpcProgressInfos.Count]
        };

        int i = 0;
        foreach (KeyValuePair<int, NpcProgressInfo> pair in NpcProgressInfos)
        {
            save.SaveNpcProgressInfos[i++] = pair.Value.Save();
        }

        return save;
    }

    /// <summary>
    /// One npc's contribution to one science type: a value banked when the worker stopped, plus a
    /// value for the current run computed from TimeStampStart.
    /// </summary>
    public class NpcProgressInfo
    {
        public int NpcNTIdentityID;

        /// <summary>
        /// Start of the current run; UpdateServer divides the time elapsed since then by 1000
        /// before applying the speeds.
        /// </summary>
        public long TimeStampStart;

        public float CurrentValueProject;
        public float CurrentValueCOF;
        public float CurrentSpeed;

        /// <summary>
        /// Overwritten, not added to, by RemoveWorker with the values carried in the stop message,
        /// and zeroed by Reset.
        /// </summary>
        public float AchievedValueProject;
        public float AchievedValueCOF;

        public bool IsUsed;

        /// <summary>
        /// Each entry has its own evaluators for the shared team and cross controllers, so each
        /// worker integrates those speed curves from its own start.
        /// </summary>
        private NpcAttributeSpeedSpanEvaluateController attributeSpeedSpanEvaluateControllerTeamProject =
            new NpcAttributeSpeedSpanEvaluateController();
        private NpcAttributeSpeedSpanEvaluateController attributeSpeedSpanEvaluateControllerCrossProject =
            new NpcAttributeSpeedSpanEvaluateController();
        
        /// <summary>
        /// Stopped entries and npcs that no longer resolve only get a zero speed; their
        /// CurrentValueProject and CurrentValueCOF keep their last values.
        /// </summary>
        public void UpdateServer(long timeStamp, NpcAttributeSpeedSpanController nTP, NpcAttributeSpeedSpanController nCP, float requiredUnits)
        {
            if (!IsUsed)
            {
                CurrentSpeed = 0;
                return;
            }


            Npc n = NTIdentityManager.GetObjectAs<Npc>(NpcNTIdentityID);

            if (n == null)
            {
                CurrentSpeed = 0;
                return;
            }
            
            NpcAttributeSpeedModule npcASM;
            
            npcASM = n.NpcAttributeController.NpcAttributeSpeedModuleScience;
            // Each evaluator gets CheckReset against its controller before EvaluateSpeed, at the
            // same timestamp.
            npcASM.NpcAttributeSpeedSpanEvaluateController.CheckReset(npcASM.NpcAttributeSpeedSpanController, timeStamp);
            float nn = npcASM.NpcAttributeSpeedSpanEvaluateController.EvaluateSpeed(npcASM.NpcAttributeSpeedSpanController, timeStamp);
            attributeSpeedSpanEvaluateControllerTeamProject.CheckReset(nTP, timeStamp);
            float nTPsc = attributeSpeedSpanEvaluateControllerTeamProject.EvaluateSpeed(nTP, timeStamp);
            attributeSpeedSpanEvaluateControllerCrossProject.CheckReset(nCP, timeStamp);
            float nCPsc = attributeSpeedSpanEvaluateControllerCrossProject.EvaluateSpeed(nCP, timeStamp);

            // For example, 5000 elapsed gives 5; if the npc, team and cross evaluations return 2,
            // 1.2 and 1, the run value is 5 × 2 × 1.2 × 1 = 12.
            CurrentValueProject = (timeStamp - TimeStampStart) / 1000f * nn * nTPsc * nCPsc;
            // The speed shown is the product of the three controllers' latest entries, not of the
            // evaluated values used for progress.
            CurrentSpeed = npcASM.NpcAttributeSpeedSpanController.GetLastRunSpeedEntry() * nTP.GetLastRunSpeedEntry() * nCP.GetLastRunSpeedEntry();
            
            // The same local now reads the COF module, which is evaluated the same way.
            npcASM = n.NpcAttributeController.NpcAttributeSpeedModuleScienceCOF;
            npcASM.NpcAttributeSpeedSpanEvaluateController.CheckReset(npcASM.NpcAttributeSpeedSpanController, timeStamp);
            float cof = npcASM.NpcAttributeSpeedSpanEvaluateController.EvaluateSpeed(npcASM.NpcAttributeSpeedSpanController, timeStamp);

            // Only the part of cof above 1 counts, scaled by the required units. With 5 seconds,
            // 100 units, cof 1.5 and the values above: 5 / 100 × 0.5 × 1.2 × 1 × 2 = 0.06; a cof
            // below 1 gives a negative value.
            CurrentValueCOF = (timeStamp - TimeStampStart) / 1000f / requiredUnits * (cof - 1) * nTPsc * nCPsc * nn;
        }
        
        /// <summary>
        /// Starts a new run at timeStamp and ReInits all four evaluators there; achieved values
        /// from earlier runs are kept.
        /// </summary>
        public void AddWorker(int id, long timeStamp)
        {
            TimeStampStart = timeStamp;

            NpcNTIdentityID = id;
            IsUsed = true;

            CurrentSpeed = 0;
            
            Npc n = NTIdentityManager.GetObjectAs<Npc>(NpcNTIdentityID);
            if (n != null)
            {
                n.NpcAttributeController.NpcAttributeSpeedModuleScience.NpcAttributeSpeedSpanEvaluateController.ReInit(timeStamp);
                n.NpcAttributeController.NpcAttributeSpeedModuleScienceCOF.NpcAttributeSpeedSpanEvaluateController.ReInit(timeStamp);                
            }

            attributeSpeedSpanEvaluateControllerTeamProject.ReInit(timeStamp);
            attributeSpeedSpanEvaluateControllerCrossProject.ReInit(timeStamp);
        }

        /// <summary>
        /// Current values are zeroed so GetProjectValue and GetCOFValue return only the achieved
        /// values, and the npc's and this entry's evaluators are cleared.
        /// </summary>
        public void RemoveWorker(float valueResearch, float valueCOF)
        {
            AchievedValueProject = valueResearch;
            AchievedValueCOF = valueCOF;
            CurrentValueProject = 0;
            CurrentValueCOF = 0;
            CurrentSpeed = 0;
            
            IsUsed = false;

            Npc n = NTIdentityManager.GetObjectAs<Npc>(NpcNTIdentityID);
            if (n != null)
            {
                n.NpcAttributeController.NpcAttributeSpeedModuleScience.NpcAttributeSpeedSpanEvaluateController.Clear();
                n.NpcAttributeController.NpcAttributeSpeedModuleScienceCOF.NpcAttributeSpeedSpanEvaluateController.Clear();                
            }
            
            attributeSpeedSpanEvaluateControllerTeamProject.Clear();
            attributeSpeedSpanEvaluateControllerCrossProject.Clear();
        }

        /// <summary>
        /// Restarts the run at timeStamp with every value zeroed; IsUsed is left unchanged, and
        /// ResetPoint calls this only for active entries.
        /// </summary>
        public void Reset(long timeStamp)
        {
            TimeStampStart = timeStamp;

            AchievedValueProject = 0;
            AchievedValueCOF = 0;
            CurrentValueProject = 0;
            CurrentValueCOF = 0;
            CurrentSpeed = 0;

            Npc n = NTIdentityManager.GetObjectAs<Npc>(NpcNTIdentityID);
            if (n != null)
            {
                n.NpcAttributeController.NpcAttributeSpeedModuleScience.NpcAttributeSpeedSpanEvaluateController.ReInit(timeStamp);
                n.NpcAttributeController.NpcAttributeSpeedModuleScienceCOF.NpcAttributeSpeedSpanEvaluateController.ReInit(timeStamp);                
            }

            attributeSpeedSpanEvaluateControllerTeamProject.ReInit(timeStamp);
            attributeSpeedSpanEvaluateControllerCrossProject.ReInit(timeStamp);
        }

        /// <summary>
        /// Stores the two per-entry evaluators; the npc's own module evaluators are not part of
        /// this save.
        /// </summary>
        public SaveSciencePointProgressInfo.SaveNpcProgressInfo Save()
        {
            return new SaveSciencePointProgressInfo.SaveNpcProgressInfo()
            {
                NpcNTIdentityID = NpcNTIdentityID,
                TimeStampStart = TimeStampStart,
                CurrentValueProject = CurrentValueProject,
                CurrentValueCOF = CurrentValueCOF,
                AchievedValueProject = AchievedValueProject,
                AchievedValueCOF = AchievedValueCOF,
                CurrentSpeed = CurrentSpeed,
                IsUsed = IsUsed,
                SaveAttributeSpeedSpanEvaluateControllerTeamProject = attributeSpeedSpanEvaluateControllerTeamProject.Save(),
                SaveAttributeSpeedSpanEvaluateControllerCrossProject = attributeSpeedSpanEvaluateControllerCrossProject.Save()
            };
        }

        public void Load(SaveSciencePointProgressInfo.SaveNpcProgressInfo save)
        {
            NpcNTIdentityID = save.NpcNTIdentityID;
            TimeStampStart = save.TimeStampStart;
            CurrentValueProject = save.CurrentValueProject;
            CurrentValueCOF = save.CurrentValueCOF;
            AchievedValueProject = save.AchievedValueProject;
            AchievedValueCOF = save.AchievedValueCOF;
            CurrentSpeed = save.CurrentSpeed;

            IsUsed = save.IsUsed;


            attributeSpeedSpanEvaluateControllerTeamProject.Load(save.SaveAttributeSpeedSpanEvaluateControllerTeamProject);
            attributeSpeedSpanEvaluateControllerCrossProject.Load(save.SaveAttributeSpeedSpanEvaluateControllerCrossProject);
        }

        /// <summary>
        /// Banked plus running value: for example, 40 achieved plus the 12 above gives 52.
        /// </summary>
        public float GetProjectValue()
        {
            return AchievedValueProject + CurrentValueProject;
        }

        public float GetCOFValue()
        {
            return AchievedValueCOF + CurrentValueCOF;
        }

        public static bool CHECK = false;
    }
}

/// <summary>
/// Point counters for one research field, plus its links in the prerequisite graph; the field
/// counts as finished once every counter reaches its maximum.
/// </summary>
public class ScienceFieldProgressInfo
{
    public ItemSF ItemSF;

    /// <summary>
    /// Both lists are filled by ScienceFieldProgressInfosTotal.Init: required holds this field's
    /// prerequisites, and lead holds the fields that list this one as required.
    /// </summary>
    public List<ScienceFieldProgressInfo> RequiredScienceFieldProgressInfos =
        new List<ScienceFieldProgressInfo>();
    public List<ScienceFieldProgressInfo> LeadScienceFieldProgressInfos =
        new List<ScienceFieldProgressInfo>();

    public List<SciencePointUpdateInfo> SciencePointUpdateInfos = new List<SciencePointUpdateInfo>();

    /// <summary>
    /// True only when every prerequisite is finished; a field with no prerequisites is enabled.
    /// </summary>
    public bool IsEnabled()
    {
        foreach (ScienceFieldProgressInfo s in RequiredScienceFieldProgressInfos)
        {
            if (!s.IsFinished())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Looser than IsEnabled: one finished prerequisite is enough, and no prerequisites also
    /// returns true.
    /// </summary>
    public bool IsOnlyOneEnabled()
    {
        if (RequiredScienceFieldProgressInfos.Count == 0)
        {
            return true;
        }

        foreach (ScienceFieldProgressInfo s in RequiredScienceFieldProgressInfos)
        {
            if (s.IsFinished())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when every counter is at or above its maximum, including the case of an empty list.
    /// </summary>
    public bool IsFinished()
    {
        foreach (SciencePointUpdateInfo s in SciencePointUpdateInfos)
        {
            if (!s.IsMax())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Adds one counter per ItemSciencePointInfo, starting at zero; the maximums come from the item
    /// data here, not from saves.
    /// </summary>
    public void Init(ItemSF scienceField)
    {
        
        this.ItemSF = scienceField;
        foreach (ItemSF.ItemSciencePointInfo s in this.ItemSF.ItemSciencePointInfos)
        {
            SciencePointUpdateInfos.Add(new SciencePointUpdateInfo()
            {
                ScienceType = ItemDataBase.GetItemSPByID(s.ScienceType), MaxRequiredPoints = s.MaxRequiredPoints
            });
        }
    }

    /// <summary>
    /// Only the current counts and type IDs are written; the maximums are rebuilt by Init.
    /// </summary>
    public SaveScienceProgressInfo Save()
    {
        SaveScienceProgressInfo save = new SaveScienceProgressInfo() {ScienceFieldID = this.ItemSF.ID};
        save.SaveSciencePointInfos = new SaveSciencePointInfo[SciencePointUpdateInfos.Count];
        for (int i = 0; i < SciencePointUpdateInfos.Count; i++)
        {
            save.SaveSciencePointInfos[i] = new SaveSciencePointInfo()
            {
                Points = SciencePointUpdateInfos[i].CurrentRequiredPoints,
                ScienceType = SciencePointUpdateInfos[i].ScienceType.ID
            };
        }

        return save;
    }

    /// <summary>
    /// Saved counts are matched by type; saved types with no counter are ignored, and counters with
    /// no saved entry keep their value.
    /// </summary>
    public void Load(SaveScienceProgressInfo save)
    {
        foreach (SciencePointUpdateInfo info in this.SciencePointUpdateInfos)
        {
            for (int i = 0; i < save.SaveSciencePointInfos.Length; i++)
            {
                if (info.ScienceType == ItemDataBase.GetItemSPByID(save.SaveSciencePointInfos[i].ScienceType))
                {
                    info.CurrentRequiredPoints = save.SaveSciencePointInfos[i].Points;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first counter of that type, or null if there is none.
    /// </summary>
    public SciencePointUpdateInfo TryGetSciencePointUpdateInfo(ItemSP scienceType)
    {
        foreach (var i in SciencePointUpdateInfos)
        {
            if (i.ScienceType == scienceType)
            {
                return i;
            }
        }

        return null;
    }

    public bool NeedsPointOfType(ItemSP scienceType)
    {
        foreach (var i in SciencePointUpdateInfos)
        {
            if (i.ScienceType == scienceType && !i.IsMax())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds to every counter of the type with no cap, so a count can go past MaxRequiredPoints; an
    /// absent type changes nothing.
    /// </summary>
    public void AddSciencePoint(ItemSP scienceType)
    {
        foreach (var i in SciencePointUpdateInfos)
        {
            if (i.ScienceType == scienceType)
            {
                i.CurrentRequiredPoints++;
            }
        }
    }

    public void SetMax()
    {
        foreach (SciencePointUpdateInfo s in SciencePointUpdateInfos)
        {
            s.CurrentRequiredPoints = s.MaxRequiredPoints;
        }
    }

    /// <summary>
    /// Pools all types: counters of 3/4 and 1/2 give 4 / 6 ≈ 0.67. An empty list or a total maximum
    /// of zero gives 1, and the result has no cap.
    /// </summary>
    public float GetProgressFactor()
    {
        if (SciencePointUpdateInfos.Count == 0) return 1;
        
        int max = 0;
        int current = 0;
        foreach (SciencePointUpdateInfo s in SciencePointUpdateInfos)
        {
            max += s.MaxRequiredPoints;
            current += s.CurrentRequiredPoints;
        }

        return max == 0 ? 1 : (float)current / max;
    }

    public int GetCurrentPoints()
    {
        int sum = 0;
        foreach (var i in SciencePointUpdateInfos)
        {
            sum += i.CurrentRequiredPoints;
        }

        return sum;
    }

    public int GetMaxPoints()
    {
        int max = 0;
        foreach (var i in SciencePointUpdateInfos)
        {
            max += i.MaxRequiredPoints;
        }

        return max;
    }

    /// <summary>
    /// One science type's counter within a field; MaxRequiredPoints defaults to 1 until Init sets
    /// it.
    /// </summary>
    public class SciencePointUpdateInfo
    {
        public ItemSP ScienceType;
        public int CurrentRequiredPoints;
        public int MaxRequiredPoints = 1;

        public bool IsMax()
        {
            return this.CurrentRequiredPoints >= this.MaxRequiredPoints;
        }
        
        /// <summary>
        /// Float division with no clamp, so a MaxRequiredPoints of zero gives infinity or NaN.
        /// </summary>
        public float GetProgressFactor()
        {
            return (float) CurrentRequiredPoints / MaxRequiredPoints;
        }
    }
}
