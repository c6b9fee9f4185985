/*
 * Tracks research for each network client owner. Field definitions are copied from the item
 * database, and each owner gets one progress record holding its current field and its progress per
 * point type. On the server, the late update advances each record and rolls each finished point
 * against its COF value. It then splits skill gains among the working NPCs, applies the result
 * locally and broadcasts it. Clients apply the same messages through the shared FromNTS methods,
 * so both sides make the same state changes. Choosing a field goes from a client request through
 * server validation to a broadcast, with IsWFSV blocking repeat requests meanwhile.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ScienceManager : MonoBehaviour
{
    /// <summary>
    /// Field definitions keyed by field ID. They are filled once from ItemDataBase.DataBaseSF and
    /// are independent of any owner.
    /// </summary>
    public Dictionary<int, ItemSF> ScienceFieldsDict = new Dictionary<int, ItemSF>();
    /// <summary>
    /// One progress record per owner ID, built from the network client pool. Most lookups below
    /// check ContainsKey first, but a few use the indexer directly and throw KeyNotFoundException
    /// for an owner that has no record.
    /// </summary>
    public Dictionary<int, ScienceFieldProgressInfosTotal> ScienceFieldProgressInfosTotalsDict = new Dictionary<int, ScienceFieldProgressInfosTotal>();
    /// <summary>
    /// Raised when the main owner sends a field-selection request. It is lowered when the server
    /// answers with either the new selection or an invalid-action message, so at most one request
    /// is pending at a time.
    /// </summary>
    public bool IsWFSV { get; private set; }

    /// <summary>
    /// Static, so it is shared by every instance and scales all research times at once; it defaults
    /// to 1, which leaves times unchanged.
    /// </summary>
    public static float SP_VALUE_MODIFIER = 1f;

    #region Start/Init
    public static void SetSPValueModifier(float value)
    {
        SP_VALUE_MODIFIER = value;   
    }

    /// <summary>
    /// Scales the point item's base value by the shared modifier. For example, a Value of 40 with a
    /// modifier of 1.5 gives 60.
    /// </summary>
    public static float GetItemSFResearchTime(ItemSP item)
    {
        return item.Value * SP_VALUE_MODIFIER;
    }

    /// <summary>
    /// Loads the definitions first, because the lock registration below iterates ScienceFieldsDict.
    /// </summary>
    public void Init()
    {
        LoadScienceFields();
        CreateScienceItemLockInfos();
    }

    /// <summary>
    /// Uses Add, so a duplicate ID, or a second call without clearing, throws ArgumentException;
    /// ReloadScienceFields clears the dictionary first to avoid that.
    /// </summary>
    public void LoadScienceFields()
    {
        foreach(var dbE in ItemDataBase.DataBaseSF)
        {
            ScienceFieldsDict.Add(dbE.Value.ID, dbE.Value);
        }
    }

    /// <summary>
    /// Registers every item locked by any field at start-up. Each lock entry is tried first as a
    /// material lock, then as a material-colour lock, and only if both decline is it looked up as a
    /// plain item. Entries whose item ID resolves to null are skipped silently.
    /// </summary>
    private void CreateScienceItemLockInfos()
    {
        foreach(var scEntry in ScienceFieldsDict)
        {
            foreach (var itemLockInfo in scEntry.Value.ItemScienceItemLockInfos)
            {
                if (ItemExplorationManager.TryAddItemLockedByMaterial(itemLockInfo.ItemLockType, itemLockInfo.ItemID))
                {
                    continue;
                }
                else if (ItemExplorationManager.TryAddItemLockedByMaterialColor(itemLockInfo.ItemLockType, itemLockInfo.ItemID, itemLockInfo.ItemIDs))
                {
                    continue;
                }

                var item = ItemDataBase.GetItemByID(itemLockInfo.ItemID);
                if(item == null)
                {
                    continue;
                }

                ItemExplorationManager.AddItemLockedByScience(item, itemLockInfo.ItemLockType, itemLockInfo.ItemID);
            }
        }
    }

    public void ReloadScienceFields()
    {
        // The dictionary is cleared first, so fields already loaded are replaced.
        ScienceFieldsDict.Clear();
        foreach (var dbE in ItemDataBase.DataBaseSF)
        {
            ScienceFieldsDict.Add(dbE.Value.ID, dbE.Value);
        }
    }

    /// <summary>
    /// Clears only the per-owner progress records; the field definitions in ScienceFieldsDict stay
    /// loaded.
    /// </summary>
    public void DestroyAll()
    {
        ScienceFieldProgressInfosTotalsDict.Clear();
    }
#endregion

    #region Team Project Modifier
    /// <summary>
    /// Each extra member adds a halving bonus (0.35, then 0.175, and so on), and the total is
    /// divided by the member count. For example, count 2 gives 1.35 / 2 = 0.675, and count 3 gives
    /// (1 + 0.35 + 0.175) / 3 ≈ 0.508. Counts of 0 and 1 both give 1.
    /// </summary>
    public static float GetTeamProjectModifier(int count)
    {
        float result = 1.0f;

        for (int i = 1; i < count; i++)
        {
            // Pow(2, i - 1) is 1 for the first extra member, so the bonus for member i is 0.35 /
            // 2^(i-1).
            result += 0.35f * (1f / Mathf.Pow(2f, i - 1));
        }

        return count == 0 ? 1f : result / count;
    }

    #endregion

    #region Cross Project Modifier
    /// <summary>
    /// Same shape as the team modifier but with a base bonus of 0.6. For example, count 2 gives 1.6
    /// / 2 = 0.8, and count 3 gives (1 + 0.6 + 0.3) / 3 ≈ 0.633. Count 0 returns 1.
    /// </summary>
    public static float GetCrossProjectModifier(int count)
    {
        float result = 1.0f;

        for (int i = 1; i < count; i++)
        {
            result += 0.6f * (1f / Mathf.Pow(2f, i - 1));
        }

        return count == 0 ? 1f : result / count;
    }
    #endregion

    #region Init/Deinit/Load/Save
    #region Init
    /// <summary>
    /// Used for a new game. It builds the owner records, refreshes the science panel, and then
    /// immediately completes field ID 1 for the main owner, which must exist in that owner's record
    /// or the indexer throws.
    /// </summary>
    public void InitCreate()
    {
        CreateScienceFieldProgressInfos();
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ReInit();

        //set first technology
        ScienceFieldProgressInfo scienceProgressInfo = ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID].ScienceFieldProgressInfosDict[1];
        UnlockScienceField(scienceProgressInfo, NTSettings.MAIN_OWNER_ID);
    }

    /// <summary>
    /// Used when loading. Unlike InitCreate it grants no starting field.
    /// </summary>
    public void InitLoad()
    {
        CreateScienceFieldProgressInfos();
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ReInit();
    }
    #endregion

    #region Create
    /// <summary>
    /// One record per client in the network pool. Add throws if a record for that owner ID already
    /// exists, so DestroyAll must run before this is repeated.
    /// </summary>
    private void CreateScienceFieldProgressInfos()
    {
        foreach(var nt in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)    
        {
            var scienceFieldProgressInfosTotal = new ScienceFieldProgressInfosTotal();
            scienceFieldProgressInfosTotal.Init(nt.Value.ID);
            ScienceFieldProgressInfosTotalsDict.Add(nt.Value.ID, scienceFieldProgressInfosTotal);
        }
    }
    #endregion
    #endregion


    #region Progress Info
    #region Unlocked
    /// <summary>
    /// Stops at the first finished field. An empty list returns false.
    /// </summary>
    public bool IsAnyScienceFieldUnlocked(int ownerID, List<int> tecIDs)
    {
        foreach(var tecID in tecIDs)
        {
            if (MainManager.ScienceManager.IsScienceFieldUnlocked(ownerID, tecID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A field counts as unlocked only when it is finished. An unknown owner or field ID gives
    /// false, not an exception.
    /// </summary>
    public bool IsScienceFieldUnlocked(int ownerID, int scienceFieldID)
    {
        return !ScienceFieldProgressInfosTotalsDict.ContainsKey(ownerID) ||
               !ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict.ContainsKey(scienceFieldID)
            ? false
            : ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict[scienceFieldID].IsFinished();
    }
    #endregion

    #region Enabled
    /// <summary>
    /// Same guards as IsScienceFieldUnlocked, but asks IsEnabled instead of IsFinished.
    /// </summary>
    public bool IsScienceFieldEnabled(int ownerID, int scienceFieldID)
    {
        return !ScienceFieldProgressInfosTotalsDict.ContainsKey(ownerID) ||
               !ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict.ContainsKey(scienceFieldID)
            ? false
            : ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict[scienceFieldID].IsEnabled();
    }
    #endregion

    #region Unlock
    /// <summary>
    /// Completes a field outright by filling its progress with SetMax, then releases its locks. The
    /// release part does nothing unless the owner is the main owner.
    /// </summary>
    public void UnlockScienceFieldStart(int ownerID, int scienceFieldID)
    {
        if(!ScienceFieldProgressInfosTotalsDict.ContainsKey(ownerID) ||
           !ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict.ContainsKey(scienceFieldID))
        {
            return;
        }

        var scienceProgressInfo = ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict[scienceFieldID];
        if(scienceProgressInfo == null)
        {
            return;
        }

        scienceProgressInfo.SetMax();
        UnlockScienceField(scienceProgressInfo, ownerID);
    }

    /// <summary>
    /// Only the main owner's locks and UI are changed; calls for other owners return at once. The
    /// lock handling mirrors CreateScienceItemLockInfos (material, then material colour, then plain
    /// item), but passes false to release each lock.
    /// </summary>
    public void UnlockScienceField(ScienceFieldProgressInfo scienceProgressInfo, int ownerID)
    {
        if(ownerID != NTSettings.MAIN_OWNER_ID)
        {
            return;
        }

        foreach(var itemLockInfo in scienceProgressInfo.ItemSF.ItemScienceItemLockInfos)
        {
            if (ItemExplorationManager.TryChangeMaterialLockedByScience(false, itemLockInfo.ItemLockType, itemLockInfo.ItemID))
            {
                continue;
            }
            else if (ItemExplorationManager.TryChangeMaterialColorLockedByScience(false, itemLockInfo.ItemLockType, itemLockInfo.ItemID, itemLockInfo.ItemIDs))
            {
                continue;
            }

            var item = ItemDataBase.GetItemByID(itemLockInfo.ItemID);
            if(item == null)
            {
                continue;
            }

            ItemExplorationManager.ChanceItemLockedByScience(item, false, itemLockInfo.ItemLockType, itemLockInfo.ItemID);
        }

        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ReInitScienceFields();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIScienceSciencePanelScript.ReInitFromNpcChange();

        //update UIs
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ReInitScienceFields();
        MainManager.UIManager.UITopMainPanelScript.UpdateTopScienceInfoSlot();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.ReInitFromScienceManager();
        // ItemExplorationManager.UpdateUIs runs only once a scene has been loaded.
        if (NTSettings.IS_SCENE_LOADED)
        {
            ItemExplorationManager.UpdateUIs();
        }
    }
    #endregion

    #region Getter
    /// <summary>
    /// Returns the owner's selected field, which is a separate value from the field currently being
    /// researched. It returns null when the main owner has no record.
    /// </summary>
    public ScienceFieldProgressInfo GetCurrentScienceFieldProgressInfoSelectedMain()
    {
        return !ScienceFieldProgressInfosTotalsDict.ContainsKey(NTSettings.MAIN_OWNER_ID) ? null : ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID].CurrentScienceFieldProgressInfoSelected;
    }

    public ScienceFieldProgressInfo GetCurrentScienceFieldProgressInfo(int ownerID)
    {
        return !ScienceFieldProgressInfosTotalsDict.ContainsKey(ownerID) ? null : ScienceFieldProgressInfosTotalsDict[ownerID].CurrentScienceFieldProgressInfo;
    }

    public ScienceFieldProgressInfo GetCurrentScienceFieldProgressInfoMain()
    {
        return GetCurrentScienceFieldProgressInfo(NTSettings.MAIN_OWNER_ID);
    }

    /// <summary>
    /// Returns null for an unknown owner, but throws KeyNotFoundException if the owner's record has
    /// no entry for scienceType.
    /// </summary>
    public SciencePointProgressInfo GetCurrentSciencePointProgressInfo(ItemSP scienceType, int ownerID)
    {
        return !ScienceFieldProgressInfosTotalsDict.ContainsKey(ownerID) ? null : ScienceFieldProgressInfosTotalsDict[ownerID].SciencePointProgressInfosDict[scienceType];
    }

    public SciencePointProgressInfo GetCurrentSciencePointProgressInfoMain(ItemSP scienceType)
    {
        return GetCurrentSciencePointProgressInfo(scienceType, NTSettings.MAIN_OWNER_ID);
    }

    public ScienceFieldProgressInfosTotal GetMainScienceFieldProgressInfosTotal()
    {
        return !ScienceFieldProgressInfosTotalsDict.ContainsKey(NTSettings.MAIN_OWNER_ID) ? null : ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];
    }
    #endregion

    #region Setter
    /// <summary>
    /// Sets the owner's current field and refreshes the panels only for the main owner. There is no
    /// ContainsKey guard, so an unknown owner throws.
    /// </summary>
    public void LoadScienceFieldProgressInfo(int ownerID, int scienceFieldID)
    {
        var scienceFieldProgressInfosTotal = ScienceFieldProgressInfosTotalsDict[ownerID];
        var currentSence = scienceFieldProgressInfosTotal.SetNewScienceFieldProgressInfo(scienceFieldID);

        if (ownerID == NTSettings.MAIN_OWNER_ID)
        {
            ReInitUI();
            MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.UITopScienceCurrentInfoPanelScript.ReInitFromSet();
        }
    }

    public void ReInitUI()
    {
        MainManager.UIManager.UITopMainPanelScript.ReCaluculateScienceProgressImage();
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ReInitCurrentScienceFieldProgressInfo();
        MainManager.UIManager.UITopMainPanelScript.UpdateTopScienceInfoSlot();
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.UITopScienceFieldDiscriptionPanelScript.ReInit();
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.UITopScienceCurrentPanelScript.ReInit();
    }

    /// <summary>
    /// Lets the shared message handlers call for any owner while only the local main owner's panels
    /// are rebuilt.
    /// </summary>
    public void ReInitUI(int ownerID)
    {
        if (ownerID != NTSettings.MAIN_OWNER_ID)
        {
            return;
        }

        ReInitUI();
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.UITopScienceCurrentInfoPanelScript.ReInitFromSet();
    }

    /// <summary>
    /// Changes only the selected field of the main owner. The field being researched and the
    /// network state are not touched.
    /// </summary>
    public void SetNewScienceFieldProgressInfoSelected(int id)
    {
        var scienceFieldProgressInfosTotal = ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];
        scienceFieldProgressInfosTotal.SetNewScienceFieldProgressInfoSelected(id);
        ReInitUI();
    }

    /// <summary>
    /// Fields marked IsLockedByVersion are ignored. An unknown owner gives false; an owner with no
    /// fields gives true.
    /// </summary>
    public bool AllScienceFieldsResearched(int ownerID)
    {
        if(!ScienceFieldProgressInfosTotalsDict.ContainsKey(ownerID))
        {
            return false;
        }

        foreach(var sf in ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict)
        {
            if (!sf.Value.IsFinished() && !sf.Value.ItemSF.IsLockedByVersion)
            {
                return false;
            }
        }

        return true;
    }
    #endregion
    #endregion

    #region UnlockAllSciesces / UnlockThisSciesces
    public void UnlockAllSciences()
    {
    }

    /// <summary>
    /// Finishes the main owner's current field on the spot. After unlocking, it requests the ID -1
    /// through the normal selection path, so the server clears the current field, and it runs the
    /// same trait, AI and demo checks as a naturally finished field. It does nothing if no field is
    /// current.
    /// </summary>
    public void UnlockThisScience()
    {
        ScienceFieldProgressInfo scienceProgressInfo = GetCurrentScienceFieldProgressInfo(NTSettings.MAIN_OWNER_ID);
        if(scienceProgressInfo == null)
        {
            return;
        }

        scienceProgressInfo.SetMax();
        UnlockScienceField(scienceProgressInfo, NTSettings.MAIN_OWNER_ID);
        NTCheckSendTechKeyUpdateServer();
        NTSendNewScienceFieldProgressInfoClient(-1);

        NpcTraitManager.TryMakeTraitScienceTechnologyAction(NTSettings.MAIN_OWNER_ID, NTTimeManager.NTTimeGame);
        AIPlayerManager.RecaluclateAttackContainers(NTSettings.MAIN_OWNER_ID);
        CheckDemoCompletedServer(NTSettings.MAIN_OWNER_ID);
        Log.Writeln(Log.INFO, "TechLevel: " + AIPlayerManager.GetHighestTechKeyOfPlayer(NTSettings.MAIN_OWNER_ID).Key);
    }

    /// <summary>
    /// Runs only on a server in demo mode. It stops at the first field that is unfinished and not
    /// excluded by version or by demo locks.
    /// </summary>
    private void CheckDemoCompletedServer(int ownerID)
    {
        if(!Settings.IS_DEMOMODE ||
           !NTSettings.IsServer())
        {
            return;
        }

        if(!ScienceFieldProgressInfosTotalsDict.ContainsKey(ownerID))
        {
            return;
        }

        foreach(var sf in ScienceFieldProgressInfosTotalsDict[ownerID].ScienceFieldProgressInfosDict)
        {
            if (!sf.Value.IsFinished() && 
                !sf.Value.ItemSF.IsLockedByVersion &&
                !sf.Value.ItemSF.IsLockedByDemos)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Returns false when the owner has no current field, so callers need no null check.
    /// </summary>
    public bool JVFNeedsPointOfType(int ownerID, ItemSP scienceType)
    {
        ScienceFieldProgressInfo spi = GetCurrentScienceFieldProgressInfo(ownerID);
        if(spi == null)
        {
            return false;
        }

        return GetCurrentScienceFieldProgressInfo(ownerID).NeedsPointOfType(scienceType);
    }

    /// <summary>
    /// Indexes without a guard, so an unknown owner throws.
    /// </summary>
    public int GetCountResearchedSciences(int ownerID)
    {
        return ScienceFieldProgressInfosTotalsDict[ownerID].GetCountResearchedSciences();
    }
    #endregion

    /// <summary>
    /// Servers advance progress and roll finished points; clients only advance timers and receive
    /// point results by message.
    /// </summary>
    public void LateUpdateScienceManager()
    {
        if(NTSettings.IsServer())
        {
            LateUpdateServer();
        }
        else
        {
            LateUpdateClient();
        }
    }

    /// <summary>
    /// Static flag raised while science jobs are force-finished below and lowered afterwards.
    /// </summary>
    public static bool IS_BLOCK_NPC_FINISH = false;

    /// <summary>
    /// For each owner, progress is advanced to the current game time first, so IsFinished reflects
    /// this frame before points are awarded to the owner's current field.
    /// </summary>
    private void LateUpdateServer()
    {
        foreach(var sTotal in ScienceFieldProgressInfosTotalsDict)
        {
            sTotal.Value.UpdateServer(NTTimeManager.NTTimeGame);
            foreach(var sKVPair in sTotal.Value.SciencePointProgressInfosDict)
            {
                SciencePointProgressInfo sp = sKVPair.Value;
                if (sp.IsFinished())
                {
                    NTAddSciencePointServer(sTotal.Value, sTotal.Value.CurrentScienceFieldProgressInfo, sp.ScienceType);
                }
            }
        }
    }

    /// <summary>
    /// Calls the same UpdateServer as the server so progress bars advance locally, but never awards
    /// points; points arrive through NTAddSciencePointClient.
    /// </summary>
    private void LateUpdateClient()
    {
        foreach (var sTotal in ScienceFieldProgressInfosTotalsDict)
        {
            sTotal.Value.UpdateServer(NTTimeManager.NTTimeGame);
        }
    }

    #region AddSciencePoint
    /// <summary>
    /// Builds one point result, applies it locally through NTAddSciencePointFromNTS and broadcasts
    /// it, then finishes NPC jobs based on the updated state. The field is checked after the point
    /// is applied, so a point that completes the field takes the first branch.
    /// </summary>
    public void NTAddSciencePointServer(ScienceFieldProgressInfosTotal sTotal, ScienceFieldProgressInfo sCurrent, ItemSP scienceType)
    {
        var nts = new NTS_ScienceAddSciencePoint()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            ScienceFieldID = sCurrent.ItemSF.ID,
            OwnerID = sTotal.OwnerID,
            ScienceType = scienceType.ID,
            IsValid = true,
            COF = ScienceFieldProgressInfosTotalsDict[sTotal.OwnerID].SciencePointProgressInfosDict[scienceType].GetCOFValue()
        };

        // Failure roll: a uniform value below COF marks the point invalid. For example, a COF of
        // 0.2 fails roughly one roll in five. Skill rewards are still computed before applying,
        // but the shared handler applies them only for valid points.
        if (Random.Range(0f, 1f) < nts.COF)
        {
            nts.IsValid = false;
        }

        AddSkills(ScienceFieldProgressInfosTotalsDict[sTotal.OwnerID], ScienceFieldProgressInfosTotalsDict[sTotal.OwnerID].SciencePointProgressInfosDict[scienceType], ref nts);
        NTAddSciencePointFromNTS(nts);
        NetworkScienceManager.SendAddSciencePointServer(nts);

        #region Finish Jobs
        //Needed at first
        IS_BLOCK_NPC_FINISH = true;

        // Field completed: every science job of this owner ends, and AI tech keys may be
        // rechecked.
        if (sCurrent.IsFinished())
        {
            var creatures = GetAllNpcsWithScienceJob(sTotal.OwnerID);
            NpcJobManager.FinishJobsServer(creatures, JobBase.JOB_FINISHREASON_SCIENCE_FIELD_FINISHED);
            NTCheckSendTechKeyUpdateServer();
        }
        else if (!sCurrent.NeedsPointOfType(scienceType))
        {
            var creatures = GetAllNpcsWithScienceJob(sTotal.OwnerID, scienceType);
            NpcJobManager.FinishJobsServer(creatures, JobBase.JOB_FINISHREASON_SCIENCE_POINTS_FINISHED);
        }
        else
        {
            var creatures = GetAllNpcsWithScienceJob(sTotal.OwnerID, scienceType);
            foreach(Npc creature in creatures)
            {
            }

            // The flag is lowered before the continue call, unlike the other branches, so
            // FinishJobsScienceContinueServer runs with it off.
            IS_BLOCK_NPC_FINISH = false;
            NpcJobManager.FinishJobsScienceContinueServer(creatures, JobBase.JOB_FINISHREASON_SCIENCE_POINTS_FINISHED);
        }
        #endregion
        IS_BLOCK_NPC_FINISH = false;
    }

    private List<Creature> GetAllNpcsWithScienceJob(int ownerID)
    {
        return MainManager.NpcJobManager.GetAllNpcsWithJobOfType(ownerID, typeof(NpcJobMakeScience));
    }

    /// <summary>
    /// Filters in place. After RemoveAt, i is stepped back so the element shifted into slot i is
    /// checked too. Each returned creature's current job is cast to NpcJobMakeScience, so an NPC
    /// with another current job would throw InvalidCastException.
    /// </summary>
    private List<Creature> GetAllNpcsWithScienceJob(int ownerID, ItemSP scienceType)
    {
        var result = MainManager.NpcJobManager.GetAllNpcsWithJobOfType(ownerID, typeof(NpcJobMakeScience));
        for (int i = 0; i < result.Count; i++)
        {
            NpcJobMakeScience ns = (NpcJobMakeScience)Creature.TryGetCreatureJobController(result[i]).CurrentJob;
            if (ns.BuildComponentScience.ScienceType != scienceType)
            {
                result.RemoveAt(i);
                i--;
            }
        }

        return result;
    }

    #region AddSciencePoint Client
    public void NTAddSciencePointClient(NTS_ScienceAddSciencePoint nts)
    {
        NTAddSciencePointFromNTS(nts);
    }

    /// <summary>
    /// Shared by server and client so both make identical changes. Messages naming an unknown point
    /// type, owner, field or point entry are dropped without effect.
    /// </summary>
    private void NTAddSciencePointFromNTS(NTS_ScienceAddSciencePoint nts)
    {
        var scienceType = ItemDataBase.GetItemSPByID(nts.ScienceType);
        if (scienceType == null ||
            !ScienceFieldProgressInfosTotalsDict.ContainsKey(nts.OwnerID))
        {
            return;
        }

        var sTotal = ScienceFieldProgressInfosTotalsDict[nts.OwnerID];
        if (!sTotal.ScienceFieldProgressInfosDict.ContainsKey(nts.ScienceFieldID) ||
            !sTotal.SciencePointProgressInfosDict.ContainsKey(scienceType))
        {
            return;
        }

        var sCurrent = sTotal.ScienceFieldProgressInfosDict[nts.ScienceFieldID];
        var spProgressInfo = sTotal.SciencePointProgressInfosDict[scienceType];
        
        // The trait hook runs for both successful and failed points, receiving IsValid.
        NpcTraitManager.TryMakeTraitSciencePointAction(spProgressInfo, nts.TimeStamp, nts.IsValid);

        // A failed point only restarts the point timer; no point is added and no skill is synced.
        if (!nts.IsValid)
        {
            spProgressInfo.ResetPoint(nts.TimeStamp);
            // COF is shown as a rounded percentage. For example, 0.237 prints as 24%.
            Log.Writeln(Log.INFO, scienceType.Title + " failed! CoF: " + Mathf.RoundToInt((100f * nts.COF)) + "%");

            if (nts.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                string failedMessage = LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_technology_failed"), true, MainManager.Constants.COLOR_LM_RED);
                LogInfo.AddMsg(failedMessage);
            }

            ReInitUI(nts.OwnerID);
            return;
        }

        foreach (var ntsSK in nts.NTS_NpcSkillSyncInfos)
        {
            NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(ntsSK);
        }

        // The point is added before the timer reset, so the IsFinished check below sees it.
        sCurrent.AddSciencePoint(scienceType);
        spProgressInfo.ResetPoint(nts.TimeStamp);

        // On completion, all point progress is cleared, the current field is set to -1 (none), and
        // every science table of the owner is freed. Passing null to SetScienceTablesInUseFalse
        // means all point types.
        if (sCurrent.IsFinished())
        {
            NpcTraitManager.TryMakeTraitScienceTechnologyAction(nts.OwnerID, nts.TimeStamp);
            CheckDemoCompletedServer(nts.OwnerID);
            sTotal.ClearSciencePointProgressInfos();
            sTotal.SetNewScienceFieldProgressInfo(-1);

            //Free Colonists
            SetScienceTablesInUseFalse(nts.OwnerID, null, nts.TimeStamp);

            if (nts.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                // Lock release, log message and sound apply only to the main owner, matching the
                // guard inside UnlockScienceField.
                UnlockScienceField(sCurrent, nts.OwnerID);

                var senceListText1 = LanguageManager.CreateMsg(
                "ui_ingame_logmsg_technology_researched",
                new LMColorMsg(sCurrent.ItemSF.Title, MainManager.Constants.COLOR_LM_BLUE));
                LogInfo.AddMsg(senceListText1);
                AudioKeys.Play("aui_ingame_technology_researched");
                Log.Writeln(Log.INFO, "TechLevel: " + AIPlayerManager.GetHighestTechKeyOfPlayer(nts.OwnerID).Key);
            }
        }
        else if (!sCurrent.NeedsPointOfType(scienceType))
        {
            // The field no longer needs this type, so only tables of this type are freed and its
            // progress is cleared.
            SetScienceTablesInUseFalse(nts.OwnerID, scienceType, nts.TimeStamp);
            sTotal.ClearSciencePointProgressInfo(scienceType);
        }

        AIPlayerManager.RecaluclateAttackContainers(nts.OwnerID);

        ReInitUI(nts.OwnerID);
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ReInitScienceFields();
    }
    #endregion

    #region AI TechKey Update
    /// <summary>
    /// Runs only on the server and only when some animal herd nest can evolve. The same message,
    /// seed included, is applied locally and sent to clients, so every peer starts the evolution
    /// from one shared seed.
    /// </summary>
    private static void NTCheckSendTechKeyUpdateServer()
    {
        if(!NTSettings.IsServer())
        {
            return;
        }

        if(!AIAnimalManager.CheckIsAnyAnimalHerdNestToEvolveTechKey())
        {
            return;
        }

        var nts = new NTS_RecheckAITechKeys()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            Seed = TRandom.GetRandomSeedNetwork()
        };

        NTRecheckAITechKeys(nts);
        NetworkScienceManager.SendRecheckAITechKeysServer(nts);
    }

    public static void NTRecheckAITechKeysClient(NTS_RecheckAITechKeys nts)
    {
        NTRecheckAITechKeys(nts);
    }

    private static void NTRecheckAITechKeys(NTS_RecheckAITechKeys nts)
    {
        AIAnimalManager.NTAIControllersStartEvolveTechKeys(nts);
    }
    #endregion

    #region Skill Control
    /// <summary>
    /// A null item frees every science table of the owner; otherwise only tables whose ScienceType
    /// matches are freed.
    /// </summary>
    private void SetScienceTablesInUseFalse(int ownerID, ItemSP item, long timeStamp)
    {
        foreach (var bce in MainManager.BuildingManager.BuildComponentsScience)
        {
            if (bce.NTIdentity.OwnerID == ownerID)
            {
                if (item == null || item == bce.ScienceType)
                {
                    bce.SetInUseColonist(false, timeStamp);
                }
            }
        }
    }

    /// <summary>
    /// Splits the point's SkillValue among the working NPCs in proportion to each one's project
    /// value, truncating to int. For example, SkillValue 100 with project values 3 and 1 gives 75
    /// and 25. The sync array is sized to the NPC count and filled in the same order.
    /// </summary>
    private void AddSkills(ScienceFieldProgressInfosTotal scienceFieldProgressInfoTotal, SciencePointProgressInfo sciencePointProgressInfo, ref NTS_ScienceAddSciencePoint nts)
    {
        nts.NTS_NpcSkillSyncInfos = new NTS_NpcSkillSyncInfo[sciencePointProgressInfo.NpcProgressInfos.Count];
        int count = 0;
        float rankValue = 0;
        var itemSP = ItemDataBase.GetItemSPByID(nts.ScienceType);

        foreach (var nProg in sciencePointProgressInfo.NpcProgressInfos)
        {
            rankValue += nProg.Value.GetProjectValue();
        }

        foreach (var nProg in sciencePointProgressInfo.NpcProgressInfos)
        {
            int value = (int)(itemSP.SkillValue * (nProg.Value.GetProjectValue() / rankValue));
            nts.NTS_NpcSkillSyncInfos[count++] = NpcAttributeManager.ASV_ScienceServer(NTIdentityManager.GetObjectAs<Npc>(nProg.Value.NpcNTIdentityID), value);
        }
    }
    #endregion
    #endregion

    #region SetNewScienceFieldProgressInfo
    /// <summary>
    /// Double-click request. It is refused when the field is not enabled, already finished, already
    /// current, or while an earlier request is pending. It returns whether a request was sent.
    /// </summary>
    public bool NTSendNewScienceFieldProgressInfoClientDoubleClick(int scienceFieldProgressInfoID)
    {
        if (!IsScienceFieldEnabled(NTSettings.MAIN_OWNER_ID, scienceFieldProgressInfoID))
        {
            return false;
        }
        if (IsScienceFieldUnlocked(NTSettings.MAIN_OWNER_ID, scienceFieldProgressInfoID))
        {
            return false;
        }
        if (IsScienceFieldSelectedMain(scienceFieldProgressInfoID))
        {
            return false;
        }
        if (IsWFSV)
        {
            return false;
        }

        IsWFSV = true;
        NetworkScienceManager.SendSetScienceFieldProgressInfoClient(new NTS_ScienceSetProgressInfo()
        {
            ID = scienceFieldProgressInfoID
        });
        ReInitUI();
        return true;
    }

    /// <summary>
    /// Compares by reference against the current research field, not the selected one. An unknown
    /// owner or field gives false.
    /// </summary>
    public bool IsScienceFieldSelectedMain(int scienceFieldID)
    {
        if(!ScienceFieldProgressInfosTotalsDict.ContainsKey(NTSettings.MAIN_OWNER_ID) ||
           !ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID].ScienceFieldProgressInfosDict.ContainsKey(scienceFieldID))
        {
            return false;
        }

        return ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID].ScienceFieldProgressInfosDict[scienceFieldID] ==
               GetCurrentScienceFieldProgressInfoMain();
    }

    /// <summary>
    /// Sends without the field checks of the double-click path. -1 asks the server to clear the
    /// current field.
    /// </summary>
    public void NTSendNewScienceFieldProgressInfoClient(int scienceFieldProgressInfoID)
    {
        if (IsWFSV)
        {
            return;
        }

        IsWFSV = true;
        NetworkScienceManager.SendSetScienceFieldProgressInfoClient(new NTS_ScienceSetProgressInfo()
        {
            ID = scienceFieldProgressInfoID
        });
        ReInitUI();
    }

    /// <summary>
    /// Accepts -1 without a dictionary entry. Choosing the field that is already current sends
    /// reason 1 and stops. If the current field is already finished, reason 2 is sent, but the
    /// change is still applied and broadcast. The message is stamped with server time before use.
    /// </summary>
    public void NTSetNewScienceFieldProgressInfoServer(NTS_ScienceSetProgressInfo nts)
    {
        if (!ScienceFieldProgressInfosTotalsDict.ContainsKey(nts.OwnerID) ||
            (nts.ID != -1 && !ScienceFieldProgressInfosTotalsDict[nts.OwnerID].ScienceFieldProgressInfosDict.ContainsKey(nts.ID)))
        {
            return;
        }

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        var currentSC = ScienceFieldProgressInfosTotalsDict[nts.OwnerID].CurrentScienceFieldProgressInfo;
        int idc = currentSC == null ? -1 : currentSC.ItemSF.ID;
        if (idc == nts.ID)
        {
            NetworkScienceManager.SendScienceActionInvalidServer(new NTS_ScienceActionInvalid() { OwnerID = nts.OwnerID, Reason = 1});
            return;
        }

        if(currentSC != null)
        {
            if(currentSC.IsFinished())
            {
                NetworkScienceManager.SendScienceActionInvalidServer(new NTS_ScienceActionInvalid() { OwnerID = nts.OwnerID, Reason = 2 });
            }
        }

        NTSetNewScienceFieldProgressInfoFromNTS(nts);
        NetworkScienceManager.SendSetScienceFieldProgressInfoServer(nts);

        //Finish Npc Jobs
        IS_BLOCK_NPC_FINISH = true;
        var creatures = GetAllNpcsWithScienceJob(nts.OwnerID);
        NpcJobManager.FinishJobsServer(creatures, JobBase.JOB_FINISHREASON_SCIENCE_CHANGED);
        IS_BLOCK_NPC_FINISH = false;
    }

    public void NTSetNewScienceFieldProgressInfoClient(NTS_ScienceSetProgressInfo nts)
    {
        NTSetNewScienceFieldProgressInfoFromNTS(nts);
    }

    /// <summary>
    /// Switching the field also clears all point progress. For the main owner, the pending-request
    /// flag is lowered here when the server's answer arrives.
    /// </summary>
    private void NTSetNewScienceFieldProgressInfoFromNTS(NTS_ScienceSetProgressInfo nts)
    {
        if (!ScienceFieldProgressInfosTotalsDict.ContainsKey(nts.OwnerID))
        {
            return;
        }

        var sTotald = ScienceFieldProgressInfosTotalsDict[nts.OwnerID];
        var sTotal = sTotald.SetNewScienceFieldProgressInfo(nts.ID);
        sTotald.ClearSciencePointProgressInfos();

        if (nts.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            IsWFSV = false;
        }

        ReInitUI(nts.OwnerID);
    }

    /// <summary>
    /// The server rejected the request, so the pending flag is lowered, allowing the player to try
    /// again.
    /// </summary>
    public void NTScienceActionInvalidClient(NTS_ScienceActionInvalid nts)
    {
        if (nts.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            IsWFSV = false;
        }

        ReInitUI(nts.OwnerID);

        Log.Writeln(Log.NTERR, "Science Action Invalid: " + nts.Reason);
    }
    #endregion

    #region SetNpcWorkingOnPoint
    /// <summary>
    /// For a stop message, nothing is sent unless the NPC has a progress entry marked IsUsed; the
    /// NPC's achieved project and COF values are then attached. The owner lookup and the
    /// scienceType lookup both use indexers and throw for missing keys.
    /// </summary>
    public void NTScienceSetNpcWorkingOnPointServer(Npc npc, ItemSP scienceType, int ntIdentityTable, bool isWorking)
    {
        var scienceManager = ScienceFieldProgressInfosTotalsDict[npc.NTIdentity.OwnerID];
        var nts = new NTS_ScienceSetNpcWorkingOnPoint()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            OwnerID = npc.NTIdentity.OwnerID,
            ScienceType = scienceType.ID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            NTIdentityIDTable = ntIdentityTable,
            IsWorking = isWorking,
        };

        if(!isWorking)
        {
            var item = scienceManager.SciencePointProgressInfosDict[scienceType].NpcProgressInfos.ContainsKey(npc.NTIdentity.ID) ? scienceManager.SciencePointProgressInfosDict[scienceType].NpcProgressInfos[npc.NTIdentity.ID] : null;
            if(item == null || !item.IsUsed)
            {
                return;
            }

            nts.AchievedValueProject = scienceManager.SciencePointProgressInfosDict[scienceType].NpcProgressInfos[npc.NTIdentity.ID].GetProjectValue();
            nts.AchievedValueCOF = scienceManager.SciencePointProgressInfosDict[scienceType].NpcProgressInfos[npc.NTIdentity.ID].GetCOFValue();
        }

        NTScienceSetNpcWorkingOnPointFromNTS(nts);
        NetworkScienceManager.SendScienceSetNpcWorkingOnPointServer(nts);
    }

    public void NTScienceSetNpcWorkingOnPointClient(NTS_ScienceSetNpcWorkingOnPoint nts)
    {
        NTScienceSetNpcWorkingOnPointFromNTS(nts);
    }

    /// <summary>
    /// Updates the owner's progress record first, then marks the table in use or free. A table ID
    /// that resolves to null is skipped.
    /// </summary>
    private void NTScienceSetNpcWorkingOnPointFromNTS(NTS_ScienceSetNpcWorkingOnPoint nts)
    {
        if (!ScienceFieldProgressInfosTotalsDict.ContainsKey(nts.OwnerID))
        {
            return;
        }

        var scienceManager = ScienceFieldProgressInfosTotalsDict[nts.OwnerID];
        scienceManager.NTScienceSetNpcWorkingOnPointFromNTS(nts);
        ReInitUI(nts.OwnerID);

        BuildComponentScience bce = NTIdentityManager.GetObjectAs<BuildComponentScience>(nts.NTIdentityIDTable);
        if (bce != null)
        {
            bce.SetInUseColonist(nts.IsWorking, nts.TimeStamp);
        }
    }
    #endregion
}
