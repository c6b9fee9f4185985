/*
 * Runs the per-tick mood and prisoner-morale simulation for NPCs and manages the SM entries that
 * feed it. On each UpdateMoodManager call, every NPC first has its timed SM entries expired. Its
 * summed mood then sets how fast its mood value drifts. Captive morale is advanced, and on the
 * server a breakdown event is started or ended. SM entries are added and removed by building NTS_
 * message objects and applying them locally; the server paths also assign server IDs and send the
 * message on, and clients apply received messages through the public client entry points. Mood and
 * morale values are broadcast by the server on cooldown timers and written back on receivers by
 * the Sync methods. Several static scratch lists are reused between calls, so lists returned from
 * here are only valid until the next call that fills them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public static class MoodManager
{
    //Variables
    public static Dictionary<int, MoodFunctions.GlobalDefenceInfo> GlobalDefenceInfos = new Dictionary<int, MoodFunctions.GlobalDefenceInfo>();

    /// <summary>
    /// Item IDs passed to item lookups. SM_ITEMID_BREAKDOWN is also checked in
    /// CreateInfoStructMaxTimeExpire, where it selects the breakdown timer instead of the entry's
    /// own expiry.
    /// </summary>
    public const int SM_ITEMID_DEAD = 1;
    public const int SM_ITEMID_HUNGRY = 10;
    public const int SM_ITEMID_TIRED = 11;
    public const int SM_ITEMID_HURT = 12;
    public const int SM_ITEMID_BREAKDOWN = 14;
    public const int SM_ITEMID_CANNIBAL = 15;
    public const int SM_ITEMID_SLEPT_IN_NO_BED = 105;
    public const int SM_ITEMID_SLEPT_LONG = 106;
    public const int SM_ITEMID_SLEPT_BURNED = 144;

    //Morales
    public const int SMID_DEAD = 25;

    /// <summary>
    /// These values are compared with SM server IDs, not item IDs. For example, SMID_BREAKDOWN is
    /// used with ContainsSMByServerID and TryRemoveSMByServerID.
    /// </summary>
    public const int SMID_HUNGRY = 1;
    public const int SMID_TIRED = 2;
    public const int SMID_HURT = 3;
    public const int SMID_DEFENCE = 4;
    public const int SMID_BREAKDOWN = 5;
    public const int SMID_CANNIBAL = 6;

    //Variables
    private static NTTimerCoolDown ntTimerUpdateMorales = new NTTimerCoolDown(150000L);

    /// <summary>
    /// Cooldown for the mood broadcast, shorter than the morale cooldown above (120000 against
    /// 150000). Both timers are updated once per UpdateMoodManager call and reset themselves when
    /// they fire.
    /// </summary>
    private static NTTimerCoolDown ntTimerUpdateMoods = new NTTimerCoolDown(120000L);

    /// <summary>
    /// Scratch buffers shared by the mood and morale sync passes. Each pass clears them first and
    /// copies them out with ToArray before the other pass runs, so neither pass sees the other's
    /// data.
    /// </summary>
    private static List<int> syncIds = new List<int>();
    private static List<float> syncValues = new List<float>();

    /// <summary>
    /// Tunables for the mood drift in UpdateMoodBoth. They are mutable static fields rather than
    /// constants, so changing one at run time affects every later tick.
    /// </summary>
    public static float NPC_MOOD_ZERO = 0f;
    public static float NPC_MOOD_POWFACTOR_MINUS = 0.0675f;
    public static float NPC_MOOD_POWFACTOR_PLUS = 0.08f;
    public static float NPC_MOOD_LOST = 0.03275f;
    public static float MOOD_CAPTIVE_LOCK_VALUE = 10f;

    /// <summary>
    /// Reused by UpdateMoodController so the expiry scan allocates no new lists. Their contents are
    /// only meaningful during that call.
    /// </summary>
    private static List<SMBase> smsSorted = new List<SMBase>();
    private static List<SMBase> smsToRemove = new List<SMBase>();

    //Methods
    #region General

    public static void ReInit()
    {
        // Creates one defence info per client owner ID, then recalculates all of them. DestroyAll
        // must run before ReInit is called again, because Dictionary.Add throws when an owner ID
        // is already a key.
        List<int> ownerIDS = NTSettings.NTClientOwnerIDS();
        for(int i = 0; i < ownerIDS.Count; i++)
        {
            GlobalDefenceInfos.Add(ownerIDS[i], new MoodFunctions.GlobalDefenceInfo() { OwnerID = ownerIDS[i] });
        }

        MoodFunctions.RecalcualteFullGlobalDefence();
    }

    public static void DestroyAll()
    {
        GlobalDefenceInfos.Clear();
    }

    #endregion General

    #region NewGame

    public static void AddStartNewGameMoods()
    {
        // For each AI player, counts the NPCs it owns in one pass. A second pass gives each of
        // those NPCs a start-of-game expiring SM whose duration is scaled by that count. An owner
        // with no NPCs gets nothing.
        foreach(KeyValuePair<int, AIPlayer> kvp in AIPlayerManager.AIPlayers)
        {
            int count = 0;
            for(int i = 0; i < NpcManager.Npcs.Count; i++)
            {
                if (NpcManager.Npcs[i].NTIdentity.OwnerID == kvp.Value.OwnerID)
                {
                    count++;
                }
            }

            // The count adds 0.55 per NPC beyond the first and is capped at three extra. One NPC
            // gives 1.0, two give 1.55, and four or more give 2.65, before the difficulty
            // multiplier is applied.
            float removeFactor = 1f + (Mathf.Clamp(count - 1, 0, 3) * 0.55f);
            removeFactor *= AIDifficultyManager.DIFF_MODIFIER_MOOD_START;

            for (int i = 0; i < NpcManager.Npcs.Count; i++)
            {
                if (NpcManager.Npcs[i].NTIdentity.OwnerID == kvp.Value.OwnerID)
                {
                    // A lone NPC receives item 100 and larger groups receive item 101. Both get
                    // the item's own TimeExpire multiplied by removeFactor as an explicit
                    // duration.
                    if (count == 1)
                    {
                        NTAddSMExpireSelf(
                            NpcManager.Npcs[i].NpcStatusController,
                            (ItemSMExpire)ItemDataBase.GetItemSMByID(100),
                            NTTimeManager.NTTimeGame,
                            SMBase.CAUSEOBJECTTYPE.NULL,
                            -1, int.MinValue,
                            ((ItemSMExpire)ItemDataBase.GetItemSMByID(100)).TimeExpire * removeFactor);
                    }
                    else
                    {
                        NTAddSMExpireSelf(
                           NpcManager.Npcs[i].NpcStatusController,
                           (ItemSMExpire)ItemDataBase.GetItemSMByID(101),
                           NTTimeManager.NTTimeGame,
                           SMBase.CAUSEOBJECTTYPE.NULL,
                           -1,
                           int.MinValue,
                           ((ItemSMExpire)ItemDataBase.GetItemSMByID(101)).TimeExpire * removeFactor);
                    }
                }
            }
        }
    }

    #endregion NewGame

    #region Update Manager

    public static void UpdateMoodManager()
    {
        for (int i = 0; i < NpcManager.Npcs.Count; i++)
        {
            // NPCs that are server-initialised on the server take the server path; every other NPC
            // takes the client path. Both paths currently run the same three steps in the same
            // order.
            if (NTSettings.IsServer() && NpcManager.Npcs[i].IsNTInitServer())
            {
                UpdateMoodManagerServer(NpcManager.Npcs[i].NpcStatusController);
            }
            else
            {
                UpdateMoodManagerClient(NpcManager.Npcs[i].NpcStatusController);
            }
        }

        // Runs after the per-NPC loop, so the totals and values it reads already include this
        // tick's expiry and drift.
        CalculateTotalMoodAndSendSyncUpdate();
        CalculateTotalMoralesAndSendSyncUpdate();
    }

    private static void UpdateMoodManagerServer(CreatureStatusController statusController)
    {
        // Expiry comes before the mood recalculation, so an SM that ends this tick no longer
        // counts toward the total mood used for the drift.
        UpdateMoodController(statusController);
        UpdateMoodBoth(statusController);
        UpdatePrisonersBoth(statusController);
    }

    private static void UpdateMoodManagerClient(CreatureStatusController statusController)
    {
        UpdateMoodController(statusController);
        UpdateMoodBoth(statusController);
        UpdatePrisonersBoth(statusController);
    }

    #endregion Update Manager

    #region Morales

    private static void CalculateTotalMoralesAndSendSyncUpdate()
    {
        // The timer is advanced on every peer, but only the server goes on to send when it fires.
        ntTimerUpdateMorales.Update();
        bool sync = ntTimerUpdateMorales.CheckWithReset();

        if (!NTSettings.IsServer() || !sync)
        {
            return;
        }

        syncIds.Clear();
        syncValues.Clear();
        for (int i = 0; i < NpcManager.Npcs.Count; i++)
        {
            // Only imprisoned NPCs are sent, because morale is only advanced for captives in
            // UpdatePrisonersBoth.
            if (!NpcManager.Npcs[i].NpcPrisonerController.IsNpcImprisoned())
            {
                continue;
            }

            syncIds.Add(NpcManager.Npcs[i].NTIdentity.ID);
            syncValues.Add(NpcManager.Npcs[i].NpcPrisonerController.CurrentMorale);
        }

        // When no NPC is imprisoned, nothing is sent, even though the cooldown has already been
        // reset.
        if (syncIds.Count == 0)
        {
            return;
        }

        MainManager.NetworkMainManager.NetworkStatusManager.SendSMSyncMorales(new NTS_SMSyncMorales()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDObjects = syncIds.ToArray(),
            MoraleValues = syncValues.ToArray()
        });
    }

    public static void SyncMoralesFromNTS(NTS_SMSyncMorales nts)
    {
        // The ID and value arrays are index-aligned. IDs that no longer resolve to an Npc are
        // skipped without affecting the rest of the batch.
        for (int i = 0; i < nts.NTIdentityIDObjects.Length; i++)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjects[i]);
            if (npc != null)
            {
                npc.NpcPrisonerController.SyncCurrentValue(nts.MoraleValues[i]);
            }
        }
    }

    #endregion Morales

    #region Moods

    /// <summary>
    /// Recomputes TotalMood for every NPC on every call, including dead ones that UpdateMoodBoth
    /// skips. The panel UI is refreshed only when the total or the current value actually changed.
    /// Current values are collected for the broadcast only on ticks where the mood timer fired.
    /// </summary>
    private static void CalculateTotalMoodAndSendSyncUpdate()
    {
        ntTimerUpdateMoods.Update();
        bool sync = ntTimerUpdateMoods.CheckWithReset();

        syncIds.Clear();
        syncValues.Clear();
        for (int i = 0; i < NpcManager.Npcs.Count; i++)
        {
            // Done before the comparison below, so LastTotalMood still holds the total from the
            // previous call when it is compared.
            NpcManager.Npcs[i].NpcStatusController.StatusMoodController.TotalMood = GetTotalMood(NpcManager.Npcs[i].NpcStatusController);

            if (sync)
            {
                syncIds.Add(NpcManager.Npcs[i].NTIdentity.ID);
                syncValues.Add(NpcManager.Npcs[i].NpcStatusController.StatusMoodController.CurrentValue);
            }

            // A change in the summed modifiers alone only asks the panel to recheck the mood
            // display.
            if (NpcManager.Npcs[i].NpcStatusController.LastTotalMood != NpcManager.Npcs[i].NpcStatusController.StatusMoodController.TotalMood)
            {
                ChangeNpcMoodOnly(NpcManager.Npcs[i]);
            }

            NpcManager.Npcs[i].NpcStatusController.LastTotalMood = NpcManager.Npcs[i].NpcStatusController.StatusMoodController.TotalMood;

            // A change in the drifting mood value triggers both panel rechecks. LastMoodForCheck
            // is updated first, so the same value is not reported twice.
            if (NpcManager.Npcs[i].NpcStatusController.LastMoodForCheck != NpcManager.Npcs[i].NpcStatusController.StatusMoodController.CurrentValue)
            {
                NpcManager.Npcs[i].NpcStatusController.LastMoodForCheck = NpcManager.Npcs[i].NpcStatusController.StatusMoodController.CurrentValue;
                ChangeNpcMood(NpcManager.Npcs[i]);
            }
            else
            {
                continue;
            }
        }

        // Clients also fill the buffers on timer ticks but return here without sending.
        if (!NTSettings.IsServer() || !sync)
        {
            return;
        }

        MainManager.NetworkMainManager.NetworkStatusManager.SendSMSyncMoods(new NTS_SMSyncMoods()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDObjects = syncIds.ToArray(),
            MoodValues = syncValues.ToArray()
        });
    }

    /// <summary>
    /// Each NPC without a top panel script is left untouched.
    /// </summary>
    private static void ChangeNpcMood(Npc npc)
    {
        if (npc.UITopNpcSectionMainPanelScript != null)
        {
            npc.UITopNpcSectionMainPanelScript.RecheckMood();
            npc.UITopNpcSectionMainPanelScript.RecheckMoodValueOPT();
        }
    }

    private static void ChangeNpcMoodOnly(Npc npc)
    {
        if (npc.UITopNpcSectionMainPanelScript != null)
        {
            npc.UITopNpcSectionMainPanelScript.RecheckMood();
        }
    }

    /// <summary>
    /// Sums the mood value of every SM at the controller's own timestamp. The result is 0 when the
    /// controller has no SMs.
    /// </summary>
    private static int GetTotalMood(CreatureStatusController statusController)
    {
        int totalMood = 0;
        foreach (SMBase sm in statusController.SMs)
        {
            totalMood += sm.GetMoodValue(statusController.GetTimeStamp());
        }

        return totalMood;
    }

    public static void SyncMoodsFromNTS(NTS_SMSyncMoods nts)
    {
        // Receiver side of the mood broadcast. It works like SyncMoralesFromNTS but writes the
        // mood controller's current value.
        for (int i = 0; i < nts.NTIdentityIDObjects.Length; i++)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjects[i]);
            if (npc != null)
            {
                npc.NpcStatusController.StatusMoodController.SyncCurrentValue(nts.MoodValues[i]);
            }
        }
    }

    #endregion Moods

    #region Remove & Add

    /// <summary>
    /// Copies the controller's SMs in their current order into the shared list, with no sorting.
    /// Later removals from statusController.SMs therefore do not disturb the loop that iterates the
    /// copy.
    /// </summary>
    private static List<SMBase> GetSMSortedList(CreatureStatusController statusController)
    {
        smsSorted.Clear();

        foreach (SMBase sm in statusController.SMs)
        {
            smsSorted.Add(sm);
        }

        return smsSorted;
    }

    /// <summary>
    /// Removes every SMExpire whose recover timestamp has been reached. Entries that are not
    /// SMExpire are never removed here.
    /// </summary>
    private static void UpdateMoodController(CreatureStatusController statusController)
    {
        //Update SMExpire
        smsToRemove.Clear();

        List<SMBase> sortedSMs = GetSMSortedList(statusController);
        long tsCurrent = statusController.GetTimeStamp();
        foreach (SMBase sm in sortedSMs)
        {
            if (sm is SMExpire)
            {
                SMExpire smExpire = (SMExpire)sm;
                // The comparison is inclusive. An entry with TimeStampRecover 5000 is removed on
                // the first tick where the timestamp is 5000 or later.
                if (tsCurrent >= smExpire.TimeStampRecover)
                {
                    smsToRemove.Add(smExpire);
                }
            }
        }

        // Removal happens in a second loop, after the scan over the copied list has finished.
        foreach (SMBase sm in smsToRemove)
        {
            statusController.SMs.Remove(sm);
        }
    }

    #endregion Remove & Add

    #region ReAssign

    /// <summary>
    /// Recomputes TotalMood immediately from the NPC's current SMs, without waiting for the next
    /// update tick.
    /// </summary>
    public static void ResetTotalMoodAfterReAssign(Npc npc)
    {
        npc.NpcStatusController.StatusMoodController.TotalMood = GetTotalMood(npc.NpcStatusController);
    }

    #endregion ReAssign

    #region Prisoners

    /// <summary>
    /// Morale only moves for creatures that are alive, captive, and backed by an Npc.
    /// </summary>
    private static void UpdatePrisonersBoth(CreatureStatusController statusController)
    {
        if (statusController.IsDead() || !statusController.IsCaptive())
        {
            return;
        }

        Npc npc = statusController.ReferencedObject as Npc;
        if (npc == null)
        {
            return;
        }

        float morale = npc.NpcPrisonerController.CurrentMorale;
        // The per-day factor is spread over 1440 steps and scaled by the frame delta. For example,
        // a factor of 144 adds 0.1 per unit of DELTA, and a negative factor lowers morale.
        morale += ((float)AIPrisonManager.GetFinalMoralPerDayFactor(npc) / (float)1440) * NTTimeManager.DELTA;
        // A broken will overrides the computed change and pins morale at 0.
        if (npc.NpcPrisonerController.IsWillBroken())
        {
            morale = 0f;
        }

        // The stored morale is always kept within 0 to 100.
        npc.NpcPrisonerController.CurrentMorale = Mathf.Clamp(morale, 0, 100);
    }

    #endregion Prisoners

    #region Mood Update Both

    private static void UpdateMoodBoth(CreatureStatusController statusController)
    {
        if (statusController.IsDead())
        {
            return;
        }

        //Calc TotalMood & DefaultValue
        int newTotalMood = GetTotalMood(statusController);
        // The sum is stored as TotalMood first, then copied into tM so the trait scaling below
        // does not alter the stored total.
        float tM = newTotalMood;
        statusController.StatusMoodController.TotalMood = newTotalMood;

        float defaultValue = NPC_MOOD_ZERO;
        // A total of exactly 0 takes the positive branch, giving a drift of 2^0 × 0.03275 =
        // +0.03275 per unit of DELTA.
        if (tM < 0f)
        {
            float nptSignOffSet = NpcTraitManager.GetMoodInfluenceDown(statusController.ReferencedObject as Npc);
            tM *= nptSignOffSet;
            // With tM -10 and every multiplier at 1, the drift is -2^(0.0675 × 10) × 0.03275 ≈
            // -1.597 × 0.03275 ≈ -0.0523 per unit of DELTA. The drift grows exponentially as mood
            // falls further.
            defaultValue = -Mathf.Pow(2, NPC_MOOD_POWFACTOR_MINUS * AIDifficultyManager.DIFF_MODIFIER_MOOD_GENERAL * -tM) * NPC_MOOD_LOST;
        }
        else
        {
            float nptSignOffSet = NpcTraitManager.GetMoodInfluenceUp(statusController.ReferencedObject as Npc);
            tM *= nptSignOffSet;
            // With tM +10 and every multiplier at 1, the drift is 2^(0.08 × 10) × 0.03275 ≈ 1.741
            // × 0.03275 ≈ +0.057 per unit of DELTA.
            defaultValue = Mathf.Pow(2, NPC_MOOD_POWFACTOR_PLUS * AIDifficultyManager.DIFF_MODIFIER_MOOD_GENERAL * tM) * NPC_MOOD_LOST;
        }

        statusController.StatusMoodController.ChangeValue(defaultValue * NTTimeManager.DELTA);
        // Captives have their mood locked to MOOD_CAPTIVE_LOCK_VALUE after the drift has been
        // applied.
        if (statusController.IsCaptive())
        {
            statusController.StatusMoodController.LockValue(MOOD_CAPTIVE_LOCK_VALUE);
        }

        CheckBreakDownServer(statusController);
    }

    /// <summary>
    /// Server only. It ends a running breakdown once its expire timer has finished. Otherwise it
    /// tries to start one when mood is at or below 0, the cooldown timer has finished, and the
    /// creature is not immobilized. Both calls cast ReferencedObject to Npc.
    /// </summary>
    private static void CheckBreakDownServer(CreatureStatusController statusController)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        if (statusController.IsDead())
        {
            return;
        }

        // The cooldown timer is advanced on every server tick, whether or not a breakdown is
        // running.
        statusController.StatusMoodController.NTTimerCDWait.Update();
        if (statusController.IsInBreakDown())
            {
            if (statusController.StatusMoodController.NTTimerExpireBreakDown.IsFinished())
            {
                AIEventManager.RemoveAIEventColonistBreakDownServer((Npc)statusController.ReferencedObject);
            }
        }
        else
        {
            if (statusController.StatusMoodController.CurrentValue <= 0f
                && statusController.StatusMoodController.NTTimerCDWait.IsFinished()
                && !statusController.IsImmobilized())
            {
                AIEventManager.TrySpawnAIEventColonistBreakDownServer((Npc)statusController.ReferencedObject);
            }
        }
    }

    /// <summary>
    /// A null NPC, or one not in breakdown, is ignored.
    /// </summary>
    public static void TryRemoveNpcBreakDownEventServer(Npc npc)
    {
        if (npc == null)
        {
            return;
        }

        if (npc.NpcStatusController.IsInBreakDown())
        {
            AIEventManager.RemoveAIEventColonistBreakDownServer(npc);
        }
    }

    public static void StartNpcBreakDownFromAIEvent(Npc npc, AIEvent aiEvent, AIControllerNpcBreakDown.TYPE type, int eventID, List<int> referencedIDs, float time, long timeStamp)
    {
        // Builds the breakdown AI first, because its RS flag decides the status flag, whether the
        // breakdown SM is added, and whether a log message is written.
        AIControllerNpcBreakDown ai = (AIControllerNpcBreakDown)AINpcManager.CreateNpcBreakDown(npc, type, referencedIDs);

        npc.NpcStatusController.SetInBreakDown(true, ai.IsBreakDownRS());
        npc.CreatureCombatController.SetCombatState(false);
        npc.NpcStatusController.StatusMoodController.EventIDBreakDown = eventID;

        // The expiry timer starts at the event's timestamp, and the duration is multiplied by
        // 1000. For example, time 30 gives a length of 30000.
        npc.NpcStatusController.StatusMoodController.NTTimerExpireBreakDown.ReInit(timeStamp, (long)(time * 1000f));

        ai.SeachNewJobForServer(npc);

        npc.CreatureCombatController.SetBreakDownStateAction(aiEvent.ItemAIEvent.AIEventColonistInfo.IsSetColonistsWeaponsArmed);
        npc.NpcLookController.ResetLookController();

        PlayerNpcController.TryReInitExistingCreatureS(npc);
        PlayerNpcController.TryReInitExitsingNamePanelS(npc);
        npc.UpdateUI();

        // The breakdown SM is added only once and never for the RS variant. Because it is matched
        // by server ID SMID_BREAKDOWN, repeated starts do not stack it.
        if (!npc.NpcStatusController.ContainsSMByServerID(SMID_BREAKDOWN)
            && !ai.IsBreakDownRS()) 
        {
            npc.NpcStatusController.SMs.Add(npc.NpcStatusController.SMBreakDown);
        }

        //LogMsg
        if (npc.NTIdentity.IsMainOwner() && !ai.IsBreakDownRS())
        {
            // The log message is written only for NPCs of the main owner, and only for the non-RS
            // breakdown.
            LogInfo.AddMsgLinkedPosition(
                LanguageManager.CreateMsg("ui_ingame_logmsg_breakdown_start", new LMColorMsg[] {
                new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }),
                npc);
        }
    }

    /// <summary>
    /// Reverses StartNpcBreakDownFromAIEvent. It removes the AI and the breakdown SM, then gives a
    /// recovery SM, a mood boost and a short cooldown before another breakdown can start.
    /// </summary>
    public static void StopNpcBreakDownFromAIEvent(Npc npc, int eventID, long timeStamp)
    {
        AINpcManager.RemoveNpcBreakDown(npc);

        // Read before SetInBreakDown(false, false), so the value still describes the breakdown
        // that is ending.
        bool isBreakDownRS = npc.NpcStatusController.IsInBreakDownRS();

        npc.NpcStatusController.SetInBreakDown(false, false);
        npc.NpcStatusController.TryRemoveSMByServerID(SMID_BREAKDOWN);

        if (!npc.NpcStatusController.IsDead() && !isBreakDownRS)
        {
            // Item 210 is given with float.MinValue as the duration, which makes NTAddSMExpireSelf
            // use the item's own TimeExpire. It is skipped for dead NPCs and for the RS variant.
            NTAddSMExpireSelf(npc.NpcStatusController, 210, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue, float.MinValue);
        }

        // Raising mood by 10 and restarting NTTimerCDWait at 5000 keeps CheckBreakDownServer from
        // starting a new breakdown on the next tick.
        npc.NpcStatusController.StatusMoodController.ChangeValue(10);
        npc.NpcStatusController.StatusMoodController.NTTimerCDWait.ReInit(5000L);
        npc.NpcLookController.ResetLookController();
        npc.CreatureCombatController.SetBreakDownStateAction(false);

        PlayerNpcController.TryReInitExistingCreatureS(npc);
        PlayerNpcController.TryReInitExitsingNamePanelS(npc);
        npc.UpdateUI();

        // Only the server assigns a default job, and only when the NPC can move.
        if (NTSettings.IsServer() && !npc.NpcStatusController.IsImmobilized())
        {
            NpcJobManager.TryCreateDefaultJobForNpc(npc);
        }

        //LogMsg
        if (npc.NTIdentity.IsMainOwner() && !isBreakDownRS)
        {
            LogInfo.AddMsgLinkedPosition(
                    LanguageManager.CreateMsg("ui_ingame_logmsg_breakdown_end", new LMColorMsg[] {
                    new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN) }),
                    npc);
        }
    }

    #endregion Mood Update Both

    #region ADD SMs

    /// <summary>
    /// Dispatches on the item's type. Expiring items return -1 because that path returns no ID.
    /// Temporary items return the new client ID. Unknown or null items also return -1.
    /// </summary>
    public static int TryADDSMSelf(CreatureStatusController statusController, int smID, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType = SMBase.CAUSEOBJECTTYPE.NULL, int causeObjectID = -1, int moodValue = int.MinValue)
    {
        ItemSM item = ItemDataBase.GetItemSMByID(smID);
        if (item is ItemSMExpire)
        {
            NTAddSMExpireSelf(statusController, (ItemSMExpire)item, timeStamp, causeType, causeObjectID, moodValue);
        }
        else if (item is ItemSMTemporary)
        {
            return NTAddSMTemporarySelf(statusController, smID, timeStamp, causeType, causeObjectID, moodValue);
        }

        return -1;
    }

    public static void TryRemoveSMSelf(CreatureStatusController statusController, int seIDClient)
    {
        statusController.TryRemoveSMByClientID(seIDClient);
    }

    public static void TryRemoveSMSelfByItemID(CreatureStatusController statusController, int itemID)
    {
        statusController.TryRemoveSMByItemID(itemID);
    }

    /// <summary>
    /// Like TryADDSMSelf, but ignores any item that is not temporary and always uses the item's
    /// default mood value.
    /// </summary>
    public static int TryAddSMTemporarySelf(CreatureStatusController statusController, int smID, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType, int causeObjectID)
    {
        ItemSM item = ItemDataBase.GetItemSMByID(smID);
        if (item is ItemSMTemporary)
        {
            return NTAddSMTemporarySelf(statusController, smID, timeStamp, causeType, causeObjectID, int.MinValue);
        }

        return -1;
    }

    public static int NTAddSMTemporarySelf(CreatureStatusController statusController, int itemID, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType, int causeObjectID, int moodValue = int.MinValue)
    {
        // Returns -1 when the ID does not resolve to a temporary item.
        ItemSMTemporary item = ItemDataBase.GetItemSMByID<ItemSMTemporary>(itemID);
        if (item == null)
        {
            return -1;
        }

        return NTAddSMTemporarySelf(statusController, item, timeStamp, causeType, causeObjectID, moodValue);
    }

    private static int NTAddSMTemporarySelf(CreatureStatusController statusController, ItemSMTemporary itemSE, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType, int causeObjectID, int moodValue = int.MinValue)
    {
        // Uses the controller's client counter with post-increment, so the returned ID is the
        // counter value before it advanced. A moodValue of int.MinValue means the item's own
        // MoodValue is used.
        NTS_SMTemporary nts = new NTS_SMTemporary()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            ItemID = itemSE.ID,
            SMIDClient = statusController.SMIDCLIENT++,
            MoodValue = moodValue == int.MinValue ? itemSE.MoodValue : moodValue,
            NTCauseType = (byte)causeType,
            NTCauseObjectID = causeObjectID
        };

        NTAddSMTemporaray(nts);
        return nts.SMIDClient;
    }

    /// <summary>
    /// Uses the item ID itself as the client ID instead of drawing from SMIDCLIENT. Repeated calls
    /// with the same smID therefore produce entries that share one client ID.
    /// </summary>
    public static int NTAddSMTemporarySelfWithOwnID(CreatureStatusController statusController, int smID, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType = SMBase.CAUSEOBJECTTYPE.NULL, int causeObjectID = -1, int moodValue = int.MinValue)
    {
        ItemSM item = ItemDataBase.GetItemSMByID(smID);

        NTS_SMTemporary nts = new NTS_SMTemporary()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            ItemID = smID,
            SMIDClient = smID,
            MoodValue = moodValue == int.MinValue ? item.MoodValue : moodValue,
            NTCauseType = (byte)causeType,
            NTCauseObjectID = causeObjectID
        };

        NTAddSMTemporaray(nts);
        return nts.SMIDClient;
    }

    /// <summary>
    /// Like NTAddSMTemporarySelfWithOwnID, but the caller supplies the client ID.
    /// </summary>
    public static int NTAddSMTemporarySelfWithID(CreatureStatusController statusController, int smID, int ID, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType = SMBase.CAUSEOBJECTTYPE.NULL, int causeObjectID = -1, int moodValue = int.MinValue)
    {
        ItemSM item = ItemDataBase.GetItemSMByID(smID);

        NTS_SMTemporary nts = new NTS_SMTemporary()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            ItemID = smID,
            SMIDClient = ID,
            MoodValue = moodValue == int.MinValue ? item.MoodValue : moodValue,
            NTCauseType = (byte)causeType,
            NTCauseObjectID = causeObjectID
        };

        NTAddSMTemporaray(nts);
        return nts.SMIDClient;
    }

    /// <summary>
    /// Temporary entries have no expiry timestamp and are never removed by UpdateMoodController.
    /// They also skip the stack and reset rules and the mood-apply call used for expiring entries.
    /// </summary>
    private static void NTAddSMTemporaray(NTS_SMTemporary nts)
    {
        CreatureStatusController statusController = StatusManager.GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null)
        {
            return;
        }

        ItemSMTemporary item = ItemDataBase.GetItemSMByID<ItemSMTemporary>(nts.ItemID);
        SMTemporary smTemporary = new SMTemporary();
        smTemporary.Item = item;
        smTemporary.ServerID = nts.SMIDServer;
        smTemporary.ClientID = nts.SMIDClient;
        smTemporary.MoodValue = nts.MoodValue;
        smTemporary.CauseObjectType = (SMBase.CAUSEOBJECTTYPE)nts.NTCauseType;
        smTemporary.CauseObjectID = nts.NTCauseObjectID;
        statusController.SMs.Add(smTemporary);
    }

    /// <summary>
    /// Adds each item in turn with that item's defaults. IDs that do not resolve to an expiring
    /// item are skipped.
    /// </summary>
    public static void NTAddSMExpireSelf(CreatureStatusController statusController, List<int> itemIDs, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType = SMBase.CAUSEOBJECTTYPE.NULL, int causeObjectID = -1)
    {
        foreach (int item in itemIDs)
        {
            NTAddSMExpireSelf(statusController, item, timeStamp, causeType, causeObjectID);
        }
    }

    public static void NTAddSMExpireSelf(CreatureStatusController statusController, int itemID, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType = SMBase.CAUSEOBJECTTYPE.NULL, int causeObjectID = -1, int moodValue = int.MinValue, float time = float.MinValue)
    {
        // Returns without effect when the ID is not an expiring item.
        ItemSMExpire item = ItemDataBase.GetItemSMByID<ItemSMExpire>(itemID);
        if (item == null) 
        {
            return;
        }

        NTAddSMExpireSelf(statusController, item, timeStamp, causeType, causeObjectID, moodValue, time);
    }

    public static void NTAddSMExpireSelf(CreatureStatusController statusController, ItemSMExpire itemSE, long timeStamp, SMBase.CAUSEOBJECTTYPE causeType = SMBase.CAUSEOBJECTTYPE.NULL, int causeObjectID = -1, int moodValue = int.MinValue, float time = float.MinValue)
    {
        // The end time is the caller's timestamp plus the duration times 1000, truncated to long.
        // For example, timeStamp 50000 with TimeExpire 12.5 gives 62500. A time of float.MinValue
        // selects the item's TimeExpire.
        NTS_SMExpire nts = new NTS_SMExpire()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            ItemID = itemSE.ID,
            SMIDClient = statusController.SMIDCLIENT++,
            TimeStampEnd = timeStamp + (long)((time == float.MinValue ? itemSE.TimeExpire : time) * 1000f), //Same as server
            MoodValue = moodValue == int.MinValue ? itemSE.MoodValue : moodValue,
            NTCauseType = (byte)causeType,
            NTCauseObjectID = causeObjectID
        };

        NTAddSMExpire(nts);
    }

    public static void NTSendAddSMExpireServer(CreatureStatusController statusController, List<int> itemIDs)
    {
        foreach (int item in itemIDs)
        {
            NTSendAddSMExpireServer(statusController, item);
        }
    }

    public static void NTSendAddSMExpireServer(CreatureStatusController statusController, int itemID)
    {
        ItemSMExpire item = ItemDataBase.GetItemSMByID<ItemSMExpire>(itemID);
        if (item == null)
        {
            return;
        }

        NTSendAddSMExpireServer(statusController, item);
    }

    /// <summary>
    /// Stamps the entry with the next server ID and ends it relative to the current game time, not
    /// a caller timestamp. The entry is applied locally before the same message is sent, so sender
    /// and receivers hold matching server IDs.
    /// </summary>
    public static void NTSendAddSMExpireServer(CreatureStatusController statusController, ItemSMExpire itemSE)
    {
        NTS_SMExpire nts = new NTS_SMExpire()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            ItemID = itemSE.ID,
            SMIDServer = statusController.SMIDSERVER++,
            TimeStampEnd = NTTimeManager.NTTimeGame + (long)(itemSE.TimeExpire * 1000f),
            MoodValue = itemSE.MoodValue
        };

        NTAddSMExpire(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSMExpireServer(nts);
    }

    public static void NTSendAddSMExpireServer(CreatureStatusController statusController, int itemID, SMBase.CAUSEOBJECTTYPE causeObjectType, int causeObjectID)
    {
        ItemSMExpire item = ItemDataBase.GetItemSMByID<ItemSMExpire>(itemID);
        if (item == null)
        {
            return;
        }

        NTSendAddSMExpireServer(statusController, item, causeObjectType, causeObjectID);
    }

    /// <summary>
    /// Same as the overload above, with the cause type and object ID also carried in the message.
    /// </summary>
    public static void NTSendAddSMExpireServer(CreatureStatusController statusController, ItemSMExpire itemSE, SMBase.CAUSEOBJECTTYPE causeObjectType, int causeObjectID)
    {
        NTS_SMExpire nts = new NTS_SMExpire()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            ItemID = itemSE.ID,
            SMIDServer = statusController.SMIDSERVER++,
            TimeStampEnd = NTTimeManager.NTTimeGame + (long)(itemSE.TimeExpire * 1000f),
            MoodValue = itemSE.MoodValue,
            NTCauseType = (byte)causeObjectType,
            NTCauseObjectID = causeObjectID
        };

        NTAddSMExpire(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSMExpireServer(nts);
    }

    /// <summary>
    /// Entry point for expiring-SM messages received from the server.
    /// </summary>
    public static void NTAddSMExpireClient(NTS_SMExpire nts)
    {
        NTAddSMExpire(nts);
    }

    /// <summary>
    /// Applies an expiring-SM message to the creature it names. Unknown creatures are ignored.
    /// </summary>
    private static void NTAddSMExpire(NTS_SMExpire nts)
    {
        CreatureStatusController statusController = StatusManager.GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null)
        {
            return;
        }

        ItemSMExpire item = ItemDataBase.GetItemSMByID<ItemSMExpire>(nts.ItemID);
        // Reset-on-trigger items refresh an existing entry in place. It gets the new end time and
        // IDs, no second entry is created, and the mood-apply call is skipped. If no entry exists
        // yet, a new one is created below.
        if (item.IsResetOnTrigger) 
        {
            SMBase sm = statusController.GetSMBaseOfItemInSM(item);
            if (sm != null)
            {
                SMExpire smOldExpire = (SMExpire)sm;
                smOldExpire.TimeStampRecover = nts.TimeStampEnd;
                smOldExpire.ServerID = nts.SMIDServer;
                smOldExpire.ClientID = nts.SMIDClient;
                return;
            }
        }
        else
        {
            // Stackable items are dropped once the cap is reached. For example, with MaxStackCount
            // 3 and three entries present, a fourth message adds nothing.
            if (statusController.GetCountOfItemsInSM(item) >= item.MaxStackCount)
            {
                return;
            }
        }

        SMExpire smExpire = new SMExpire();
        smExpire.ServerID = nts.SMIDServer;
        smExpire.ClientID = nts.SMIDClient;
        smExpire.Item = ItemDataBase.GetItemSMByID(nts.ItemID);        
        smExpire.TimeStampRecover = nts.TimeStampEnd;
        smExpire.MoodValue = nts.MoodValue;
        smExpire.CauseObjectType = (SMBase.CAUSEOBJECTTYPE)nts.NTCauseType;
        smExpire.CauseObjectID = nts.NTCauseObjectID;
        statusController.SMs.Add(smExpire);

        // Only newly created expiring entries reach this call.
        MoodFunctions.TryApplyMoodFromStatusManager(statusController, smExpire.Item, smExpire.CauseObjectType, smExpire.CauseObjectID);
    }

    #endregion ADD SMs

    #region Remove SM

    /// <summary>
    /// Sends only the server ID. NTRemoveSM therefore falls back to the client ID only when that
    /// server ID is 0.
    /// </summary>
    private static void RemoveSMSelf(CreatureStatusController statusController, SMBase sm)
    {
        NTS_SMRemove nts = new NTS_SMRemove()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            SMIDServer = sm.ServerID
        };

        NTRemoveSM(nts);
    }

    /// <summary>
    /// Removes the entry locally, then sends the same message to clients, carrying both IDs.
    /// </summary>
    public static void NTSendRemoveSMServer(CreatureStatusController statusController, SMBase sm)
    {
        NTS_SMRemove nts = new NTS_SMRemove()
        {
            NTIdentityIDObject = statusController.GetNTIdentity().ID,
            SMIDServer = sm.ServerID,
            SMIDClient = sm.ClientID
        };

        NTRemoveSM(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSMRemoveServer(nts);
    }

    public static void NTRemoveSMCLlient(NTS_SMRemove nts)
    {
        NTRemoveSM(nts);
    }

    /// <summary>
    /// A nonzero server ID takes precedence, and the client ID is used only when the server ID is
    /// 0.
    /// </summary>
    private static void NTRemoveSM(NTS_SMRemove nts)
    {
        CreatureStatusController statusController = StatusManager.GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null)
        {
            return;
        }

        if (nts.SMIDServer != 0)
        {
            statusController.TryRemoveSMByServerID(nts.SMIDServer);
        }
        else
        {
            statusController.TryRemoveSMByClientID(nts.SMIDClient);
        }
    }

    #endregion Remove SM

    #region Texts

    /// <summary>
    /// Negative values keep their own minus sign, zero shows "0", and positive values get a "+"
    /// prefix. The icon is tinted with the text colour scaled by 0.8, which in Unity multiplies
    /// alpha as well.
    /// </summary>
    public static void CreateMoodEffect(ref Image imageMood, ref TextMeshProUGUI textMood, int value)
    {
        if (value < 0)
        {
            imageMood.sprite = MainManager.Constants.SPRITE_MOOD_BAD;
            textMood.text = value.ToString();
        }
        else if (value == 0)
        {
            imageMood.sprite = MainManager.Constants.SPRITE_MOOD_DICARD;
            textMood.text = "0";
        }
        else
        {
            imageMood.sprite = MainManager.Constants.SPRITE_MOOD_GOOD;
            textMood.text = "+" + value.ToString();
        }

        textMood.color = GetMoodColor(value);
        imageMood.color = GetMoodColor(value) * 0.8f;
    }

    /// <summary>
    /// Same text and colour rules as CreateMoodEffect, without the icon.
    /// </summary>
    public static void CreateMoodText(ref TextMeshProUGUI textMood, int value)
    {
        if (value < 0)
        {
            textMood.text = value.ToString();
        }
        else if (value == 0)
        {
            textMood.text = "0";
        }
        else
        {
            textMood.text = "+" + value.ToString();
        }

        textMood.color = GetMoodColor(value);
    }

    public static Color GetMoodColor(int value)
    {
        if (value < 0)
        {
            return MainManager.Constants.COLOR_TEXT_GENERAL_RED;
        }
        else if (value == 0)
        {
            return MainManager.Constants.COLOR_TEXT_GENERAL_GREY;
        }
        else
        {
            return MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
        }
    }

    /// <summary>
    /// A NaN value is neither below 0 nor equal to 0, so it falls through to green.
    /// </summary>
    public static Color GetMoodColor(float value)
    {
        if (value < 0)
        {
            return MainManager.Constants.COLOR_TEXT_GENERAL_RED;
        }
        else if (value == 0f)
        {
            return MainManager.Constants.COLOR_TEXT_GENERAL_GREY;
        }
        else
        {
            return MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
        }
    }

    #endregion Texts

    #region SMInfos

    //SMInfos
    private static TPool<SMInfoStruct> TPoolSMInfoStructs = new TPool<SMInfoStruct>(1, 1, false);
    /// <summary>
    /// Pooled info structs and the shared lists that hold them. The list returned by
    /// CreateSMInfoStructs is smInfoStructs itself, so it is rebuilt by the next call.
    /// </summary>
    private static List<SMInfoStruct> smInfoStructs = new List<SMInfoStruct>();
    private static List<SMInfoStruct> smInfoStructsNegative = new List<SMInfoStruct>();
    private static List<SMInfoStruct> smInfoStructsPositive = new List<SMInfoStruct>();

    /// <summary>
    /// Groups the controller's SMs into one struct per item, summing their mood and keeping the
    /// longest remaining time. The result is ordered with negative totals first (most negative
    /// first) and then zero-or-positive totals (largest first).
    /// </summary>
    public static List<SMInfoStruct> CreateSMInfoStructs(CreatureStatusController statusController)
    {
        smInfoStructs.Clear();

        long ts = statusController.GetTimeStamp();
        foreach (SMBase sm in statusController.SMs)
        {
            ItemSM item = sm.Item;
            // Grouping compares item references, so SMs share a struct only when they point to the
            // same item instance.
            SMInfoStruct smInfoStruct = SMInfosContainsItem(item);
            if (smInfoStruct == null)
            {
                smInfoStruct = TPoolSMInfoStructs.GetT();
                smInfoStructs.Add(smInfoStruct);
            }

            smInfoStruct.ItemSM = item;
            smInfoStruct.SMs.Add(sm);
            smInfoStruct.TotalMoodEffect += sm.GetMoodValue(ts);
            // Expiry is measured against the global game time, while the mood sum above uses the
            // controller's timestamp.
            smInfoStruct.MaxTimeExpire = CreateInfoStructMaxTimeExpire(statusController, sm, item.ID, NTTimeManager.NTTimeGame, smInfoStruct.MaxTimeExpire);
        }

        smInfoStructsNegative.Clear();
        smInfoStructsPositive.Clear();

        foreach (SMInfoStruct smInfoStruct in smInfoStructs)
        {
            // A group whose total is exactly 0 is placed with the positives.
            if (smInfoStruct.TotalMoodEffect < 0)
            {
                smInfoStructsNegative.Add(smInfoStruct);
            }
            else
            {
                smInfoStructsPositive.Add(smInfoStruct);
            }
        }

        smInfoStructsNegative.Sort((SMInfoStruct x, SMInfoStruct y) => { return x.TotalMoodEffect.CompareTo(y.TotalMoodEffect); });
        smInfoStructsPositive.Sort((SMInfoStruct x, SMInfoStruct y) => { return y.TotalMoodEffect.CompareTo(x.TotalMoodEffect); });

        smInfoStructs.Clear();

        foreach (SMInfoStruct smInfoStruct in smInfoStructsNegative)
        {
            smInfoStructs.Add(smInfoStruct);
        }

        foreach (SMInfoStruct smInfoStruct in smInfoStructsPositive)
        {
            smInfoStructs.Add(smInfoStruct);
        }

        // Call DestroySMInfoStructs when done, so these structs go back to the pool.
        return smInfoStructs;
    }

    private static SMInfoStruct SMInfosContainsItem(ItemSM item)
    {
        for (int i = 0; i < smInfoStructs.Count; i++)
        {
            if (smInfoStructs[i].ItemSM == item)
            {
                return smInfoStructs[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns only the structs currently in smInfoStructs to the pool, then empties the list.
    /// </summary>
    public static void DestroySMInfoStructs()
    {
        foreach (SMInfoStruct smInfoStruct in smInfoStructs)
        {
            TPoolSMInfoStructs.GiveBackT(smInfoStruct);
        }

        smInfoStructs.Clear();
    }

    /// <summary>
    /// Clears and refills one struct for a single item. If no SM matches, the struct stays cleared
    /// and its ItemSM is not set.
    /// </summary>
    public static void RecreateSpecialSMInfoStruct(CreatureStatusController statusController, ItemSM item, SMInfoStruct s)
    {
        s.Clear();

        long ts = statusController.GetTimeStamp();
        foreach (SMBase sm in statusController.SMs)
        {
            if (sm.Item != item)
            {
                continue;
            }

            s.ItemSM = item;
            s.SMs.Add(sm);
            s.TotalMoodEffect += sm.GetMoodValue(ts);
            s.MaxTimeExpire = CreateInfoStructMaxTimeExpire(statusController, sm, item.ID, ts, s.MaxTimeExpire);
        }
    }

    /// <summary>
    /// Keeps a running maximum of remaining time. A previous value of 4 and a new time of 7 return
    /// 7, while 9 and 7 return 9.
    /// </summary>
    private static float CreateInfoStructMaxTimeExpire(CreatureStatusController statusController, SMBase sm, int id, long timeStamp, float value)
    {
        float time = 0f;
        // Breakdown entries report the breakdown expire timer rather than their own expiry time.
        if (id == SM_ITEMID_BREAKDOWN) //BreakDown
        {
            time = statusController.StatusMoodController.NTTimerExpireBreakDown.GetTimeLeftFloat();
        }
        else
        {
            time = sm.GetTimeExpire(timeStamp);
        }

        if (value < time)
        {
            value = time;
        }

        return value;
    }
    #endregion SMInfos
}
