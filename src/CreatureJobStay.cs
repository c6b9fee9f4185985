/*
 * Runs a creature job that sends an NPC or animal to a terrain block or a bed slot and keeps it
 * there to sleep, rest or lie around, on server and clients alike. The static factories build a
 * JobSelectInfo carrying a network init struct from CreateNTS. The server then checks that struct
 * in CheckNTSValidServer and may rewrite it. CreateFromNTS replaces the creature's current job and
 * calls ReInit. Each tick UpdateJobServer or UpdateJobClient walks the job from GO_TO_LOCATION to
 * STAY, where SetStay starts the matching stay behaviour; FinishJob unlinks the bed slot and
 * clears the stay controller, and Save and Load round-trip the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreatureJobStay : CreatureJob
{
    /// <summary>
    /// Shared by every selection path except the rest branches; it carries the sleep icon.
    /// </summary>
    public static JobInfo JobInfo = new JobInfo()
    {
        TypeJob = typeof(CreatureJobStay),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.STAY_IN_BED
    };

    /// <summary>
    /// Swapped in by the selection factories only when the rest branch is chosen, so the job shows
    /// the rest icon; TypeJob is the same as in JobInfo.
    /// </summary>
    public static JobInfo JobInfoRest = new JobInfo()
    {
        TypeJob = typeof(CreatureJobStay),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REST_IN_BED
    };

    #region Types

    /// <summary>
    /// Decides the description text, which CreatureJobOffState type SetStay creates on the server,
    /// and the results of IsSleep and IsRest.
    /// </summary>
    public TYPE Type;
    /// <summary>
    /// FORCED and BED make ReInit skip the walk: the job starts in STAY at the path's start block.
    /// FORCED also takes an NPC out of combat and logs the exhaustion message.
    /// </summary>
    public FORCE_TYPE ForceType;
    /// <summary>
    /// For block stays it picks the field or the floor description. In server validation, GUESTBED,
    /// HOSPITALBED and PRISONBED skip the auto-link of a bed slot that isn't the creature's own.
    /// </summary>
    public JOB_TYPE JobType;
    /// <summary>
    /// FROM_COMBAT makes server validation use the check that ignores combat;
    /// CreateJobSelectInfoDefault sets it when the creature is in combat.
    /// </summary>
    public CHECK_TYPE CheckType;

    /// <summary>
    /// Resolved from the network or save id; CreateNTS and Save write -1 when it is null, as it is
    /// for block stays.
    /// </summary>
    public BuildComponentBed BuildComponentBed;
    /// <summary>
    /// Index into BuildComponentBed.BedSlots; the server accepts it only in the range 0 to Count
    /// minus 1.
    /// </summary>
    public int SlotIndex;

    /// <summary>
    /// Saved as the enum itself, while the other enums are stored as bytes.
    /// </summary>
    public PROGESSSTATE ProgressState;

    /// <summary>
    /// Cast to a byte in CreateNTS and Save and cast back in ReInit and Load, so the member order
    /// is part of the network and save data; reordering changes the meaning of existing values.
    /// </summary>
    public enum TYPE
    {
        SLEEP_ON_BLOCK, SLEEP_IN_BED, REST_IN_BED, LAY_IN_BED
    }

    public enum FORCE_TYPE
    {
        NULL, ANIMAL, BED, FORCED
    }

    public enum JOB_TYPE
    {
        DEFAULT, IN_FIELD, GUESTBED, HOSPITALBED, PRISONBED
    }

    public enum CHECK_TYPE
    {
        NORMAL, FROM_COMBAT
    }

    /// <summary>
    /// Moves only forward in this file: GO_TO_LOCATION becomes STAY when the walk reports ready, or
    /// at once in ReInit for forced and bed stays.
    /// </summary>
    public enum PROGESSSTATE
    {
        GO_TO_LOCATION, STAY, FINISHED
    }

    #endregion

    #region Init

    /// <summary>
    /// Does no setup; each creation path calls ReInit or ReInitDirectAnimalConvert right after
    /// construction.
    /// </summary>
    public CreatureJobStay()
    {

    }

    /// <summary>
    /// Applies a validated init struct. It sets up base state and path, decodes the bytes, links
    /// the bed slot, resets sleep and rest timers on the server, and then runs the type and force
    /// specific side effects in order.
    /// </summary>
    protected void ReInit(Creature creature, NTS_CreatureJobStayInit nts)
    {
        base.ReInit(creature, JobInfo);

        InitNTSAndPath(nts.NTS_NpcJobNpcInit);
        Type = (TYPE)nts.Type;

        ForceType = (FORCE_TYPE)nts.ForceType;
        JobType = (JOB_TYPE)nts.JobType;
        CheckType = (CHECK_TYPE)nts.CheckType;

        // For block stays the id is -1, as CreateNTS writes it.
        BuildComponentBed = NTIdentityManager.GetObjectAs<BuildComponentBed>(nts.NTIdentityIDBuildComponent);
        SlotIndex = nts.SlotIndex;
        // Links with true here; FinishJob calls the same method with false and the same slot, so
        // the link lasts exactly as long as the job.
        BedNpcSlot.TryLinkToBedOutside(CurrentNpc, BuildComponentBed, true, SlotIndex);

        CreatureStatusController csController = Creature.TryGetStatusControllerOfCreature(CurrentCreature);

        // The timer resets run only on the server; clients skip them.
        if (NTSettings.IsServer())
        {
            csController.StatusWantController.ResetSleepTimersFromJobStartServer();
            csController.StatusWantController.ResetRestTimerMax();
        }

        // A ground sleep by an NPC that still has a linked bed gets the message and the NO_BED
        // mood indicator. Both appear only where the NPC's identity is the main owner.
        if (Type == TYPE.SLEEP_ON_BLOCK)
        {
            if (CurrentNpc != null)
            {
                if (CurrentNpc.NTIdentity.IsMainOwner())
                {
                    if (CurrentNpc.NpcStatusController.BedNpcSlotLinked != null)
                    {
                        LogInfo.AddMsgLinkedPosition(
                            LanguageManager.CreateMsg(
                                "ui_ingame_logmsg_colonist_cannot_reach_bed",
                                new LMColorMsg(CurrentNpc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_YELLOW)),
                            CurrentNpc);
                        MoodIndicationManager.TryAddMoodIndicatorToNpc(CurrentNpc, MoodIndicationManager.MI_TYPE.NO_BED, true);
                    }
                }
            }
            if (CurrentAnimal != null)
            {
                // Animals get ResetViewRange(true) on a block stay; FinishJob undoes this with
                // ResetViewRange(false).
                CurrentAnimal.CreatureCombatController.ResetViewRange(true);
            }
        }

        // Forced and bed stays skip the walk: the state is set to STAY before SetStay, and the
        // creature is placed first, so SetStay reads the placed transform.
        if (ForceType == FORCE_TYPE.FORCED || ForceType == FORCE_TYPE.BED)
        {
            ProgressState = PROGESSSTATE.STAY;
            MoveController moveController = Creature.TryGetMoveControllerOfCreature(CurrentCreature);
            // Places the creature on the path init's start block, not on its target.
            moveController.SetInstantForcedAt(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.TerrainBlockStart));
            SetStay(csController);
        }

        if (ForceType == FORCE_TYPE.FORCED)
        {
            if (CurrentNpc != null)
            {
                // Only NPCs are taken out of combat here; animals keep their combat state.
                CombatManager.SetCreatureInCombatState(CurrentCreature, false);
            }
        }
        if (ForceType == FORCE_TYPE.FORCED)
        {
            if (CurrentNpc != null)
            {
                if (CurrentNpc.NTIdentity.IsMainOwner())
                {

                    LogInfo.AddMsgLinkedPosition(
                        LanguageManager.CreateMsg(
                            "ui_ingame_logmsg_colonist_sleptin_exhaustion",
                            new LMColorMsg(CurrentNpc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)),
                        CurrentNpc);
                }
            }
        }

        if (Type == TYPE.REST_IN_BED)
        {
            if (CurrentNpc != null)
            {
                if (CurrentNpc.NTIdentity.IsMainOwner())
                {
                    // Only resting in bed on the owner's machine can trigger the tutorial section.
                    TutorialManager.CheckTutorialSectionTriggeredByFirstStatusController();
                }
            }
        }
    }

    /// <summary>
    /// Restores the fields and the slot link. Unlike ReInit it doesn't reset timers, log messages
    /// or call SetStay.
    /// </summary>
    public void Load(SaveCreatureJobStay save)
    {
        ProgressState = save.ProgressState;

        Type = (TYPE)save.Type;
        ForceType = (FORCE_TYPE)save.ForceType;
        JobType = (JOB_TYPE)save.JobType;
        CheckType = (CHECK_TYPE)save.CheckType;

        BuildComponentBed = NTIdentityManager.GetObjectAs<BuildComponentBed>(save.SaveNTIdentityBuildComponent);
        SlotIndex = save.SlotIndex;
        BedNpcSlot.TryLinkToBedOutside(CurrentNpc, BuildComponentBed, true, SlotIndex);
    }

    #endregion

    #region Client/Server Update

    /// <summary>
    /// Returns null when the client is invalid or when no branch matches, for example in FINISHED.
    /// The bed types insert the bed's item title and use one key for both walking and staying.
    /// Block stays pick field or floor keys, with 00 for walking and 01 for staying. The bed
    /// branches read BuildComponentBed, so they need it to be non-null.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid)
        {
            return null;
        }

        if (Type == TYPE.SLEEP_IN_BED)
        {
            if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
            {
                return LanguageManager.ReplaceValuesJob(
                    LanguageManager.GetEntry("colonist_doing_gotobed_sleep"),
                    BuildComponentBed.ItemBuildComponent.PSIItem.Title);
            }
            if (ProgressState == PROGESSSTATE.STAY)
            {
                return LanguageManager.ReplaceValuesJob(
                    LanguageManager.GetEntry("colonist_doing_gotobed_sleep"),
                    BuildComponentBed.ItemBuildComponent.PSIItem.Title);
            }
        }
        else if (Type == TYPE.REST_IN_BED)
        {
            if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
            {
                return LanguageManager.ReplaceValuesJob(
                    LanguageManager.GetEntry("colonist_doing_gotobed_rest"),
                    BuildComponentBed.ItemBuildComponent.PSIItem.Title);
            }
            if (ProgressState == PROGESSSTATE.STAY)
            {
                return LanguageManager.ReplaceValuesJob(
                    LanguageManager.GetEntry("colonist_doing_gotobed_rest"),
                    BuildComponentBed.ItemBuildComponent.PSIItem.Title);
            }
        }
        else if (Type == TYPE.LAY_IN_BED)
        {
            if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
            {
                return LanguageManager.ReplaceValuesJob(
                    LanguageManager.GetEntry("colonist_doing_gotobed_layaround"),
                    BuildComponentBed.ItemBuildComponent.PSIItem.Title);
            }
            if (ProgressState == PROGESSSTATE.STAY)
            {
                return LanguageManager.ReplaceValuesJob(
                    LanguageManager.GetEntry("colonist_doing_gotobed_layaround"),
                    BuildComponentBed.ItemBuildComponent.PSIItem.Title);
            }
        }
        else
        {
            if (JobType == JOB_TYPE.IN_FIELD)
            {
                if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
                {
                    return LanguageManager.GetEntry("colonist_doing_sleep_field00");
                }
                if (ProgressState == PROGESSSTATE.STAY)
                {
                    return LanguageManager.GetEntry("colonist_doing_sleep_field01");
                }
            }
            else
            {
                if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
                {
                    return LanguageManager.GetEntry("colonist_doing_sleep_floor00");
                }
                if (ProgressState == PROGESSSTATE.STAY)
                {
                    return LanguageManager.GetEntry("colonist_doing_sleep_floor01");
                }
            }
        }
        return null;
    }

    public override void UpdateJobServer()
    {
        base.UpdateJobServer();
        // Does nothing past the base update until the scene is loaded.
        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }

        #region Variables

        // Fetched once and used by the attack checks in both the walking and the staying branch.
        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(CurrentCreature);

        #endregion

        if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
        {
            // IS_INVALID ends this tick. IS_READY switches to STAY, and because the state checks
            // below are separate ifs and not else-ifs, the STAY checks also run in the same tick.
            STATUS_PROGRESSSTATE statusProgress = UpdateNpcJobGoingToTerrainBlock();
            if (statusProgress == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (statusProgress == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.STAY;
                CreatureStatusController csController = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
                SetStay(csController);

                if (CurrentNpc != null)
                {
                    if (CurrentNpc.NTIdentity.IsMainOwner())
                    {
                        // Only a voluntary ground sleep gets the ground-sleep message and the
                        // NO_BED indicator; forced sleep is logged in ReInit.
                        if (ForceType != FORCE_TYPE.FORCED && Type == TYPE.SLEEP_ON_BLOCK)
                        {
                            LogInfo.AddMsgLinkedPosition(
                                LanguageManager.CreateMsg(
                                    "ui_ingame_logmsg_colonist_sleep_ground",
                                    new LMColorMsg(CurrentNpc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)),
                                CurrentNpc);

                            MoodIndicationManager.TryAddMoodIndicatorToNpc(CurrentNpc, MoodIndicationManager.MI_TYPE.NO_BED, true);
                        }
                    }
                }
            }

            #region Check Attack

            // While walking, an attack job found by the search replaces this update at once.
            if (combatController.IsCheckAttack)
            {
                if (AICF.AICF_TrySearchAttackJobWalkingServer(CurrentCreature))
                {
                    return;
                }
            }

            #endregion
        }
        if (ProgressState == PROGESSSTATE.STAY)
        {
            #region Check Attack

            if (combatController.IsCheckAttack)
            {
                // While staying, the stay variant of the attack search runs before the wake-up
                // check, so an attack takes priority over waking.
                if (AICF.AICF_TrySearchAttackJobStayServer(CurrentCreature))
                {
                    return;
                }
            }

            #endregion

            #region Wake Up (TryGetFromSleepToWake)

            // A true result from the wake-up attempt ends this tick.
            bool bSleepToWake = AICF.AICF_TryWakeUpCreature(CurrentCreature);
            if (bSleepToWake)
            {
                return;
            }

            #endregion
        }
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            // Ends the job on the server with the plain finished reason.
            NpcJobManager.FinishJobServer(CurrentCreature, JobBase.JOB_FINISHREASON_FINISHED);
        }
    }

    /// <summary>
    /// Mirrors the server's walk-to-stay switch so SetStay and the message also happen locally. The
    /// attack, wake-up and finish handling exist only in UpdateJobServer.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();

        // Stops if the job became client-invalid, for example a bed sleep without a resolved bed.
        if (CheckClientInvalid())
        {
            return;
        }

        if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
        {
            STATUS_PROGRESSSTATE statusProgress = UpdateNpcJobGoingToTerrainBlock();
            if (statusProgress == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (statusProgress == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.STAY;
                CreatureStatusController csController = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
                SetStay(csController);

                if (CurrentNpc != null)
                {
                    if (CurrentNpc.NTIdentity.IsMainOwner())
                    {
                        // The client logs the ground-sleep message but adds no mood indicator; the
                        // server adds both.
                        if (ForceType != FORCE_TYPE.FORCED && Type == TYPE.SLEEP_ON_BLOCK)
                        {
                            LogInfo.AddMsgLinkedPosition(
                                LanguageManager.CreateMsg(
                                    "ui_ingame_logmsg_colonist_sleep_ground",
                                    new LMColorMsg(CurrentNpc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)),
                                CurrentNpc);
                        }
                    }
                }
            }
        }
        if (ProgressState == PROGESSSTATE.STAY)
        {
        }
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
        }
    }

    /// <summary>
    /// Starts the stay itself. For the three bed types only the server sends a CreatureJobOffState
    /// job for the slot. On clients the early return ends the method, which is harmless since only
    /// one type matches. Block sleep sets the stay controller on every side and broadcasts it from
    /// the server.
    /// </summary>
    private void SetStay(CreatureStatusController sController)
    {
        if (Type == TYPE.SLEEP_IN_BED)
        {
            if (!NTSettings.IsServer())
            {
                return;
            }
            CreatureJobOffState.SendCreateJobServer(
                CurrentCreature,
                BuildComponentBed,
                SlotIndex,
                CreatureJobOffState.TYPE.BED_SLEEP);
        }
        if (Type == TYPE.REST_IN_BED)
        {
            if (!NTSettings.IsServer())
            {
                return;
            }
            CreatureJobOffState.SendCreateJobServer(
                CurrentCreature,
                BuildComponentBed,
                SlotIndex,
                CreatureJobOffState.TYPE.BED_REST);
        }
        if (Type == TYPE.LAY_IN_BED)
        {
            if (!NTSettings.IsServer())
            {
                return;
            }
            // Lying around gets a random duration drawn from TIME_LAYAROUND; the sleep and rest
            // variants pass no duration.
            CreatureJobOffState.SendCreateJobServer(
                CurrentCreature,
                BuildComponentBed,
                SlotIndex,
                CreatureJobOffState.TYPE.BED_LAYAROUND,
                TRandom.Range(AIControllerNpcPrisoner.TIME_LAYAROUND));
        }

        if (Type == TYPE.SLEEP_ON_BLOCK)
        {
            if (NTSettings.IsServer())
            {
                // The server sends the stay controller update to clients; the local
                // ReInitStayController below runs on every side regardless.
                StatusManager.NTSendSEREstControllerUpdateServer(
                    sController,
                    StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_ON_BLOCK);
            }

            // Uses the creature's current position and rotation, so callers must place the
            // creature before calling this.
            sController.ReInitStayController(
                StatusStayController.STAY_TYPE.SLEEP_ON_BLOCK,
                CurrentCreature.transform.position,
                CurrentCreature.transform.rotation);

            if (CurrentAnimal != null)
            {
                CurrentAnimal.CreatureCombatController.ResetViewRange(true);
            }
        }
    }

    /// <summary>
    /// Both sleep types count as sleep; LAY_IN_BED counts as neither sleep nor rest.
    /// </summary>
    public bool IsSleep()
    {
        return
            Type == CreatureJobStay.TYPE.SLEEP_IN_BED ||
            Type == CreatureJobStay.TYPE.SLEEP_ON_BLOCK;
    }

    public bool IsRest()
    {
        return
            Type == CreatureJobStay.TYPE.REST_IN_BED;
    }

    #endregion

    #region Server JobInWork Player

    /// <summary>
    /// Marks the job client-invalid when a bed sleep has no resolved bed; the other bed types
    /// aren't checked here. The base result decides the return value.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (IsClientInvalid)
        {
            return true;
        }

        if (Type == TYPE.SLEEP_IN_BED)
        {
            if (BuildComponentBed == null)
            {
                SetIsClientInvalid();
            }
        }

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Returns null, so this job is never rejected by this server-side re-check.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        return null;
    }

    #endregion

    #region Server Finish

    /// <summary>
    /// Undoes the stay: it unlinks the bed slot, clears the NPC's progress panel and clears the
    /// stay controller on every side. The server sends a NULL update with the burned flag and
    /// resets the sleep and rest timers.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);

        // Reads the burned state before the slot is unlinked and passes it to clients with the
        // NULL update.
        bool bIsBurned = BMF.IsBCBurned(BuildComponentBed);
        BedNpcSlot.TryLinkToBedOutside(CurrentNpc, BuildComponentBed, false, SlotIndex);

        if (CurrentNpc != null)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();
        }

        #region Animation

        CreatureStatusController sController = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
        // The stay controller is cleared locally on every side; the server also sends the matching
        // network update.
        sController.ReInitStayControllerNull();

        if (NTSettings.IsServer())
        {
            StatusManager.NTSendSEREstControllerUpdateServer(sController,
                StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE.NULL,
                0,
                bIsBurned);

            sController.StatusWantController.ResetSleepTimersFromJobFinishServer();
            sController.StatusWantController.ResetRestTimer();
        }

        if (CurrentAnimal != null)
        {
            // Reverses the ResetViewRange(true) call made in ReInit or SetStay for animals.
            CurrentAnimal.CreatureCombatController.ResetViewRange(false);
        }

        #endregion
    }

    /// <summary>
    /// Builds the job from a network init. The creature's job is first set to null with the finish
    /// reason index carried in the init, then the new job is reinitialised and set, so the old job
    /// is gone before the bed slot is linked again.
    /// </summary>
    public static CreatureJobStay CreateFromNTS(NTS_CreatureJobStayInit nts)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobController jController = Creature.TryGetCreatureJobController(creature);
        jController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

        CreatureJobStay friendJob = new CreatureJobStay();
        friendJob.ReInit(creature, nts);

        jController.SetNewNpcJob(friendJob);

        return friendJob;
    }

    /// <summary>
    /// Sets up a block sleep without a bed or path init. SetStay runs only when the converted job
    /// was already past walking.
    /// </summary>
    protected void ReInitDirectAnimalConvert(Creature creature, PROGESSSTATE progressSate)
    {
        base.ReInit(creature, JobInfo);
        Type = TYPE.SLEEP_ON_BLOCK;
        ProgressState = progressSate;

        CreatureStatusController csController = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
        if (ProgressState == PROGESSSTATE.STAY)
        {
            SetStay(csController);
        }
    }

    /// <summary>
    /// Converts a creature's running CreatureJobGoToTerrainBlock into a block sleep. The current
    /// job must be of that type, or the explicit cast throws.
    /// </summary>
    public static void ReInitDirectAnimalConvert(Creature creature)
    {
        // The flag is true for both SetNewNpcJob calls and is reset afterwards, so it only affects
        // this one replacement.
        USE_PATH_FOR_NEXT_JOB = true;

        CreatureJobController jController = Creature.TryGetCreatureJobController(creature);
        CreatureJobGoToTerrainBlock currentJob = (CreatureJobGoToTerrainBlock)jController.CurrentJob;

        jController.SetNewNpcJob(null, JOB_FINISHREASON_FINISHED);

        CreatureJobStay friendJob = new CreatureJobStay();
        // GOINGTO_TERRAINBLOCK maps to GO_TO_LOCATION; any other state of the old job maps to
        // STAY.
        friendJob.ReInitDirectAnimalConvert(creature, (currentJob.ProgressState == CreatureJobGoToTerrainBlock.PROGESSSTATE.GOINGTO_TERRAINBLOCK) ? PROGESSSTATE.GO_TO_LOCATION : PROGESSSTATE.STAY);

        jController.SetNewNpcJob(friendJob);

        USE_PATH_FOR_NEXT_JOB = false;
    }

    /// <summary>
    /// Applies the same conversion to each creature listed in the network message, setting and
    /// resetting the path flag for each entry.
    /// </summary>
    public static void CreateFromAnimalConvertNTS(NTS_CreatureJobStayAnimalConvertTotalInit nts)
    {
        for (int i = 0; i < nts.NTS_CreatureJobStayAnimalConvertPartInit.Length; i++)
        {
            USE_PATH_FOR_NEXT_JOB = true;

            Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_CreatureJobStayAnimalConvertPartInit[i].NTItentidyIDCreature);

            CreatureJobController jController = Creature.TryGetCreatureJobController(creature);
            CreatureJobGoToTerrainBlock currentJob = (CreatureJobGoToTerrainBlock)jController.CurrentJob;

            jController.SetNewNpcJob(null, JOB_FINISHREASON_FINISHED);

            CreatureJobStay friendJob = new CreatureJobStay();
            friendJob.ReInitDirectAnimalConvert(creature, (currentJob.ProgressState == CreatureJobGoToTerrainBlock.PROGESSSTATE.GOINGTO_TERRAINBLOCK) ? PROGESSSTATE.GO_TO_LOCATION : PROGESSSTATE.STAY);

            jController.SetNewNpcJob(friendJob);

            USE_PATH_FOR_NEXT_JOB = false;
        }
    }

    #endregion

    #region NTS

    /// <summary>
    /// Validates a client or AI request on the server. It returns false on the first failed check,
    /// possibly with invalid set. On success it replaces the caller's nts with one rebuilt by
    /// CreateNTS, whose path init is converted to a terrain block target.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_CreatureJobStayInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        #region Header-Creature&Network

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        #endregion

        #region Variables

        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);

        BuildComponentBed buildComponent = null;
        Npc npc = creature as Npc;

        JOB_TYPE jobType = (JOB_TYPE)nts.JobType;
        FORCE_TYPE forceType = (FORCE_TYPE)nts.ForceType;
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;

        #endregion

        // Only the host's own forced stay (connection 0, an exhausted creature) skips the checks;
        // another sender's request takes the checks below.
        if (forceType == FORCE_TYPE.FORCED && ownerID == 0)
        {
            nts = CreateNTS(
                creature,
                buildComponent,
                nts.SlotIndex,
                NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
                checkType,
                (TYPE)nts.Type,
                (FORCE_TYPE)nts.ForceType,
                (JOB_TYPE)nts.JobType,
                nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
            return true;
        }

        #region Header-Creature

        // FROM_COMBAT requests use the general check that ignores combat; any other value uses the
        // normal one.
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!JVF.CheckCreatureGeneralValidIgnoreCombat(creature, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }

        #region Header-TerrainBlock

        // The requested path init must be valid for the creature's own navigation level.
        bool bValid = JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, moveController.TPNL, ref invalid);
        if (!bValid)
        {
            return false;
        }

        #endregion

        #endregion

        #region Header-Special Conditions

        // A bed id of -1 means a block stay and skips all bed checks; with a bed, only an Npc
        // creature is allowed.
        if (nts.NTIdentityIDBuildComponent != -1)
        {
            if (!(creature is Npc))
            {
                return false;
            }

            buildComponent = NTIdentityManager.GetObjectAs<BuildComponentBed>(nts.NTIdentityIDBuildComponent);
            // Slot range check: with two bed slots, index 0 and 1 pass and index 2 or -1 fails.
            if (buildComponent == null ||
                buildComponent.BedSlots == null ||
                nts.SlotIndex < 0 ||
                nts.SlotIndex >= buildComponent.BedSlots.Count())
            {
                return false;
            }

            BedNpcSlot checkBedSlot = buildComponent.BedSlots[nts.SlotIndex];
            // For DEFAULT and IN_FIELD stays in a slot that doesn't reference this creature, a
            // free slot is auto-linked with type OTHER, while a slot held by another NPC fails
            // with AUTO_ASSIGN_INVALID.
            if (checkBedSlot.ReferencedNpc != creature &&
                jobType != JOB_TYPE.GUESTBED &&
                jobType != JOB_TYPE.HOSPITALBED &&
                jobType != JOB_TYPE.PRISONBED)
            {
                if (checkBedSlot.ReferencedNpc == null)
                {
                    buildComponent.LinkNpcAutoServer(
                        (Npc)creature,
                        nts.SlotIndex,
                        BuildComponentBed.AUTO_ASSIGN_TYPE.OTHER);
                }
                else
                {
                    invalid = JVF.INVALID.AUTO_ASSIGN_INVALID;
                    return false;
                }
            }
            // The slot is checked after any auto-link above, so a newly linked slot is checked
            // with its new reference.
            if (!JVF.CheckBedSlotValid(checkBedSlot, (Npc)creature, ref invalid))
            {
                return false;
            }
            // The last argument is false for GUESTBED and PRISONBED and when the NPC is in a love
            // relationship with the bed's owner; otherwise it is true, including for hospital
            // beds.
            if (!JVF.CheckBuildComponentBedValid(
                (Npc)creature,
                buildComponent,
                ref invalid,
                jobType != JOB_TYPE.GUESTBED &&
                jobType != JOB_TYPE.PRISONBED &&
                !npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWithOwner(
                    buildComponent.NTIdentity.OwnerID)))
            {
                return false;
            }
        }

        #endregion

        // Uses the decoded enums but the same slot index, and the bed found above, which stays
        // null for block stays.
        nts = CreateNTS(
            creature,
            buildComponent,
            nts.SlotIndex,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            checkType,
            (TYPE)nts.Type,
            forceType,
            jobType,
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    #region CreateJobSelectInfoAnimal

    /// <summary>
    /// Starts the search from the creature's current block.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimal(Creature creature, Vector2Int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
        return CreateJobSelectInfoAnimalFrom(creature, moveController.GetCurrentTerrainBlock(), range, blockedPathBlocks);
    }

    public static JobSelectInfo CreateJobSelectInfoAnimalFrom(Creature creature, TerrainBlock terrainBlock, Vector2Int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        TerrainBlock terrainTarget = null;
        MoveController mController = Creature.TryGetMoveControllerOfCreature(creature);
        // Only range.y is passed as the search range. The search fills terrainTarget by reference;
        // if it stays null, CreateJobSelectInfoDefault returns a null result.
        AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref terrainTarget, mController.TPNL, range.y, blockedPathBlocks);

        return CreateJobSelectInfoDefault(creature, terrainTarget);
    }

    public static JobSelectInfo CreateJobSelectInfoAIDefault(Creature creature, TerrainBlock terrainBlock, int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        TerrainBlock terrainTarget = null;
        MoveController mController = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref terrainTarget, mController.TPNL, range, blockedPathBlocks);

        return CreateJobSelectInfoDefault(creature, terrainTarget);
    }

    /// <summary>
    /// Targets the given block without any search.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAIDefaultHere(Creature creature, TerrainBlock terrainBlock)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);
        return CreateJobSelectInfoDefault(creature, terrainBlock);
    }

    #endregion

    #region CreateJobSelectInfo

    /// <summary>
    /// Builds a forced ground sleep at the creature's current block and mapped current rotation. It
    /// does no walkability or path check and always returns a valid result.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoForced(Creature creature)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        js.NTS = CreateNTS(
            creature,
            null,
            0,
            Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(),
            CHECK_TYPE.NORMAL,
            TYPE.SLEEP_ON_BLOCK,
            FORCE_TYPE.FORCED,
            JOB_TYPE.DEFAULT,
            MathFunctions.MapEndRotationOfY(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentRoatationY()));

        return js.RetValid();
    }

    /// <summary>
    /// Builds a voluntary ground sleep for any creature. A null or unwalkable target gives a null
    /// result, and an unreachable one gives an invalid result with MSG_NOPATH. The check type
    /// follows the combat state, and the rotation comes from TryCreateCurrentRotation.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoDefault(Creature creature, TerrainBlock terrainBlockTarget)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        if (terrainBlockTarget == null)
        {
            return js.RetNull();
        }
        if (!terrainBlockTarget.IsWalkable)
        {
            return js.RetNull();
        }

        string succMsg = LanguageManager.GetEntry("colonist_job_stay_sleep_test_command");
        string invalidMsg = LanguageManager.GetEntry("colonist_job_stay_sleep_test_command");

        MoveController mController = Creature.TryGetMoveControllerOfCreature(creature);
        bool check = TerrainPathManager.IsTerrainPathValidOnly(
            mController,
            terrainBlockTarget);
        if (!check)
        {
            return js.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH);
        }

        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(creature);

        float rot = TerrainPathNavigator.TryCreateCurrentRotation(terrainBlockTarget, mController);

        js.NTS = CreateNTS(
            creature,
            null,
            0,
            terrainBlockTarget,
            combatController.IsInCombatState ? CHECK_TYPE.FROM_COMBAT : CHECK_TYPE.NORMAL,
            TYPE.SLEEP_ON_BLOCK,
            FORCE_TYPE.NULL,
            JOB_TYPE.DEFAULT,
            rot);

        return js.RetValidWithMsg(succMsg);
    }

    /// <summary>
    /// Chooses a sleep job in a fixed order and returns the first valid result. It tries the NPC's
    /// own bed (auto-assigning one if none is linked), then a field for group NPCs, then a guest
    /// bed for group NPCs, then a guest bed of any player for player-owned NPCs, and finally a
    /// random reachable block.
    /// </summary>
    public static JobSelectInfo SearchJobSleepNpc(Npc npc)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        if (npc.NpcStatusController.BedNpcSlotLinked == null)
        {
            // Auto-assignment runs first, so an NPC without a bed can still get its own bed in the
            // same call.
            AIF.TryAutoAssignNpcToBedServer(npc);
        }
        if (npc.NpcStatusController.BedNpcSlotLinked != null)
        {
            // Imprisoned NPCs only take the prison bed path; all others take the normal bed path.
            if (npc.NpcPrisonerController.IsNpcImprisoned())
            {
                js = CreateJobSelectInfoPrisoner(npc, npc.NpcStatusController.BedNpcSlotLinked.BuildComponent);
            }
            else
            {
                js = CreateJobSelectInfo(
                    npc,
                    npc.NpcStatusController.BedNpcSlotLinked.BuildComponent,
                    false);
            }
        }
        if (js.IsValid)
        {
            return js;
        }

        #region ForceSleepInField

        if (IsForceSleepInField(npc))
        {
            // Picks a random plant within the group's field radius; with no group info the radius
            // is 0.
            TerrainPlant terrainPlant = AISF.GetRandomTerrainPlantInRadius(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, GetSleepInFieldRadius(npc), 10);
            if (terrainPlant != null)
            {
                js = CreateJobSelectInfo(npc, terrainPlant.TerrainBlock, JOB_TYPE.IN_FIELD);
                return js;
            }
        }

        #endregion

        #region TryGuestBed

        if (IsSearchGuestBed(npc))
        {
            if (npc.NpcStatusController.BedNpcSlotLinked != null)
            {
                // The linked bed is tried again here and accepted whenever the result isn't
                // invalid.
                js = CreateJobSelectInfo(
                    npc,
                    npc.NpcStatusController.BedNpcSlotLinked.BuildComponent, false);

                if (!js.IsInvalid())
                {
                    return js;
                }
            }

            // The guest bed search also uses the group's radius, which is 0 without group info.
            BedNpcSlot bedNpcSlot = AICF.AICF_TrySearchGuestBedServer(npc, GetGuestBedRadius(npc));
            if (bedNpcSlot != null)
            {
                js = CreateJobSelectInfoGuest(npc, bedNpcSlot);
                if (!js.IsInvalid())
                {
                    return js;
                }
            }
        }

        #endregion

        // Only NPCs owned by a real player search for free guest beds across all AI players.
        AIPlayer player = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);
        if (player != null && player.IsPlayer)
        {
            BedNpcSlot bedNpcSlot = AIF.SearchFreeBedNpcSlotGuest(
                    npc,
                    AIPlayerManager.GetAllAIPlayerIDs(),
                    npc.transform.position,
                    200f);
            if (bedNpcSlot != null)
            {
                js = CreateJobSelectInfoGuest(npc, bedNpcSlot);
                if (!js.IsInvalid())
                {
                    return js;
                }
            }
        }

        TerrainBlock terrainBlockTarget = null;

        #region Default Search

        if (terrainBlockTarget == null)
        {
            // Picks from navigation levels within 10 of the NPC's current block; an empty list
            // gives JobSelectInfo.Null.
            List<TerrainNavLevel> targetChecks = AIPathManager.GetTerrainNavLevelsInRadius(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, 10);
            if (targetChecks.Count == 0)
            {
                return JobSelectInfo.Null();
            }
            terrainBlockTarget = TRandom.GetRandomValueOfList(targetChecks).TerrainBlock;
        }

        #endregion

        // The random block goes through the normal block checks, so an unreachable pick yields an
        // invalid result and not a fallback.
        js = CreateJobSelectInfo(npc, terrainBlockTarget);
        return js;
    }

    /// <summary>
    /// Chooses a rest job: a free hospital bed of the NPC's owner first, then the NPC's own bed
    /// (auto-assigned if needed), prison or normal. It returns the last result even when that isn't
    /// valid.
    /// </summary>
    public static JobSelectInfo SearchJobRestNpc(Npc npc)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        #region HospitalBed

        BedNpcSlot bedNpcSlot = AIF.SearchFreeBedNpcSlotHospital(
                npc,
                npc.NTIdentity.OwnerID,
                npc.transform.position);
        if (bedNpcSlot != null)
        {
            js = CreateJobSelectInfoHospitalBed(npc, bedNpcSlot.BuildComponent, false);
        }
        if (js.IsValid)
        {
            return js;
        }

        #endregion

        if (npc.NpcStatusController.BedNpcSlotLinked == null)
        {
            AIF.TryAutoAssignNpcToBedServer(npc);
        }
        if (npc.NpcStatusController.BedNpcSlotLinked != null)
        {
            if (npc.NpcPrisonerController.IsNpcImprisoned())
            {
                js = CreateJobSelectInfoPrisoner(npc, npc.NpcStatusController.BedNpcSlotLinked.BuildComponent);
            }
            else
            {
                js = CreateJobSelectInfo(
                    npc,
                    npc.NpcStatusController.BedNpcSlotLinked.BuildComponent,
                    false);
            }
        }
        if (js.IsValid)
        {
            return js;
        }
        return js;
    }

    /// <summary>
    /// These four helpers read the NPC's group behaviour info; without it they give false or 0,
    /// which disables field sleep and guest bed search.
    /// </summary>
    private static bool IsForceSleepInField(Npc npc)
    {
        AINpcGroupBehaviorInfo info = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(npc);
        if (info == null)
        {
            return false;
        }

        return info.IsSleepingInField;
    }

    private static float GetSleepInFieldRadius(Npc npc)
    {
        AINpcGroupBehaviorInfo info = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(npc);
        if (info == null)
        {
            return 0;
        }

        return info.SearchRadiusInField;
    }

    private static bool IsSearchGuestBed(Npc npc)
    {
        AINpcGroupBehaviorInfo info = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(npc);
        if (info == null)
        {
            return false;
        }

        return info.IsSearchGuestBed;
    }

    private static float GetGuestBedRadius(Npc npc)
    {
        AINpcGroupBehaviorInfo info = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(npc);
        if (info == null)
        {
            return 0;
        }

        return info.SearchRadiusGuestBed;
    }

    /// <summary>
    /// Builds a ground stay at a given block for an NPC with a chosen job type. It uses the NPC's
    /// move controller, NORMAL check type and the default end rotation of -1.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(
        Npc npc,
        TerrainBlock terrainBlockTarget,
        JOB_TYPE jobType = JOB_TYPE.DEFAULT)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        if (terrainBlockTarget == null)
        {
            return js.RetNull();
        }
        if (!terrainBlockTarget.IsWalkable)
        {
            return js.RetNull();
        }

        string succMsg = LanguageManager.GetEntry("colonist_job_stay_sleep_test_command");
        string invalidMsg = LanguageManager.GetEntry("colonist_job_stay_sleep_test_command");
        bool check = TerrainPathManager.IsTerrainPathValidOnly(
            npc.NpcMoveController,
            terrainBlockTarget);
        if (!check)
        {
            return js.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH);
        }

        js.NTS = CreateNTS(
            npc,
            null,
            0,
            terrainBlockTarget,
            CHECK_TYPE.NORMAL,
            TYPE.SLEEP_ON_BLOCK,
            FORCE_TYPE.NULL,
            jobType);

        return js.RetValidWithMsg(succMsg);
    }

    /// <summary>
    /// Builds a guest bed stay for a given slot. The component must be a bed of any bed type. Sleep
    /// or rest is chosen from the NPC's wants. The building, the slot lock and a reachable block
    /// near the bed must pass, and the result is tagged GUESTBED.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoGuest(Npc npc, BedNpcSlot bedNpcSlot)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        BuildComponent buildComponent = bedNpcSlot.BuildComponent;

        if (buildComponent == null)
        {
            return JobSelectInfo.Null();
        }
        if (!(buildComponent is BuildComponentBed))
        {
            return JobSelectInfo.Null();
        }

        BuildComponentBed bedComponent = (BuildComponentBed)buildComponent;

        string mainMessage = buildComponent.ItemBuildComponent.PSIItem.Title;
        string succMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_stay_sleep_command"), mainMessage);
        TYPE stayTyp = TYPE.SLEEP_IN_BED;
        // Sleep wins over rest; an NPC that wants neither still gets SLEEP_IN_BED with JobInfo and
        // the sleep message.
        if (npc.NpcStatusController.StatusWantController.IsWantSleep())
        {
            js = new JobSelectInfo(JobInfo);
            succMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_stay_sleep_command"), mainMessage);
            stayTyp = TYPE.SLEEP_IN_BED;
        }
        else if (npc.NpcStatusController.IsWantRestInBed())
        {
            js = new JobSelectInfo(JobInfoRest);
            succMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_stay_rest_command"), mainMessage);
            stayTyp = TYPE.REST_IN_BED;
        }
        // JVF.DEAD_INVALID only receives the reason here; this path reports the failure through
        // the message.
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOMAIN);
        }

        if (bedNpcSlot != null && bedNpcSlot.BuildComponent != buildComponent)
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NO_WRONG_BED);
        }
        // A slot locked by another job yields MSG_USED naming the object that holds the lock.
        if (bedNpcSlot.ProgressLockNpc.IsLocked())
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_USED(bedNpcSlot.ProgressLockNpc.GetReferencedObject()));
        }

        float endRot = -1;
        // endRot starts at -1 and is filled by reference with the rotation to face at the target
        // block.
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRot);
        if (terrainBlockTarget == null)
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOPATH);
        }

        js.NTS = CreateNTS(npc, buildComponent, bedNpcSlot.Index, terrainBlockTarget, CHECK_TYPE.NORMAL, stayTyp, FORCE_TYPE.NULL, JOB_TYPE.GUESTBED, endRot);
        return js.RetValidWithMsg(succMsg);
    }

    /// <summary>
    /// Builds a stay in a prison bed. The bed must be of PRISON type and must be the one holding
    /// the NPC's linked slot. Every failure returns a plain null result without a message.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoPrisoner(Npc npc, BuildComponent buildComponent)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        if (buildComponent == null)
        {
            return JobSelectInfo.Null();
        }
        if (!(buildComponent is BuildComponentBed))
        {
            return JobSelectInfo.Null();
        }

        BuildComponentBed bedComponent = (BuildComponentBed)buildComponent;
        if (bedComponent.Type != BuildComponentBed.BED_TYPE.PRISON)
        {
            return JobSelectInfo.Null();
        }

        TYPE stayTyp = TYPE.SLEEP_IN_BED;
        if (npc.NpcStatusController.StatusWantController.IsWantSleep())
        {
            js = new JobSelectInfo(JobInfo);
            stayTyp = TYPE.SLEEP_IN_BED;
        }
        else if (npc.NpcStatusController.IsWantRestInBed())
        {
            js = new JobSelectInfo(JobInfoRest);
            stayTyp = TYPE.REST_IN_BED;
        }
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return JobSelectInfo.Null();
        }

        // Unlike the normal bed path, this one never auto-assigns: an NPC without a linked slot
        // gets no job.
        BedNpcSlot bedNpcSlot = npc.NpcStatusController.BedNpcSlotLinked;
        if (bedNpcSlot != null)
        {
            if (bedNpcSlot.BuildComponent != buildComponent)
            {
                return JobSelectInfo.Null();
            }
        }
        else
        {
            return JobSelectInfo.Null();
        }
        if (bedNpcSlot.ProgressLockNpc.IsLocked())
        {
            return JobSelectInfo.Null();
        }

        float endRot = -1;
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRot);
        if (terrainBlockTarget == null)
        {
            return JobSelectInfo.Null();
        }

        js.NTS = CreateNTS(npc, buildComponent, bedNpcSlot.Index, terrainBlockTarget, CHECK_TYPE.NORMAL, stayTyp, FORCE_TYPE.NULL, JOB_TYPE.PRISONBED, endRot);
        return js.RetValid();
    }

    /// <summary>
    /// Builds a lay-around stay in the NPC's linked bed. It needs a linked slot with a component
    /// and a finished lay-around timer, then passes the same validity, lock and target checks as
    /// the other bed paths.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoLayAroundOwnBed(Npc npc)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent == null)
        {
            return js.RetNull();
        }

        // Returns null while the NPC's lay-around timer is still running.
        if (!npc.NpcJobController.NTTimerExpireLayedAroundInBed.IsFinished())
        {
            return js.RetNull();
        }

        BuildComponent buildComponent = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent;
        BedNpcSlot bedNpcSlot = npc.NpcStatusController.BedNpcSlotLinked;

        TYPE stayTyp = TYPE.LAY_IN_BED;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return JobSelectInfo.Null();
        }

        if (bedNpcSlot.ProgressLockNpc.IsLocked())
        {
            return JobSelectInfo.Null();
        }

        float endRot = -1;
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRot);
        if (terrainBlockTarget == null)
        {
            return JobSelectInfo.Null();
        }

        js.NTS = CreateNTS(npc, buildComponent, bedNpcSlot.Index, terrainBlockTarget, CHECK_TYPE.NORMAL, stayTyp, FORCE_TYPE.NULL, JOB_TYPE.PRISONBED, endRot);
        return js.RetValid();
    }

    /// <summary>
    /// Builds a stay in a NORMAL type bed, from AI search or a player command. Sleep or rest is
    /// chosen from the NPC's wants. A linked slot must belong to this bed, or a free slot on it is
    /// auto-assigned. The lock and the reachable target are checked last.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Npc npc, BuildComponent buildComponent, bool isPlayerCommand)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        if (buildComponent == null)
        {
            return JobSelectInfo.Null();
        }
        if (!(buildComponent is BuildComponentBed))
        {
            return JobSelectInfo.Null();
        }

        BuildComponentBed bedComponent = (BuildComponentBed)buildComponent;
        if (bedComponent.Type != BuildComponentBed.BED_TYPE.NORMAL)
        {
            return JobSelectInfo.Null();
        }

        string mainMessage = buildComponent.ItemBuildComponent.PSIItem.Title;
        string succMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_stay_sleep_command"), mainMessage);
        TYPE stayTyp = TYPE.SLEEP_IN_BED;
        if (npc.NpcStatusController.StatusWantController.IsWantSleep())
        {
            js = new JobSelectInfo(JobInfo);
            succMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_stay_sleep_command"), mainMessage);
            stayTyp = TYPE.SLEEP_IN_BED;
        }
        else if (npc.NpcStatusController.IsWantRestInBed())
        {
            js = new JobSelectInfo(JobInfoRest);
            succMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_stay_rest_command"), mainMessage);
            stayTyp = TYPE.REST_IN_BED;
        }

        // The last argument is false when the NPC is in a love relationship with the bed's owner.
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref JVF.DEAD_INVALID, !npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWithOwner(buildComponent.NTIdentity.OwnerID)))
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOMAIN);
        }

        BedNpcSlot bedNpcSlot = npc.NpcStatusController.BedNpcSlotLinked;
        bool bAutoAssign = false;
        if (bedNpcSlot != null)
        {
            if (bedNpcSlot.BuildComponent != buildComponent)
            {
                return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NO_WRONG_BED);
            }
        }
        else
        {
            // Without a linked slot, the first free slot of this bed is used and marked for
            // auto-assignment; no free slot gives MSG_NO_WRONG_BED.
            bedNpcSlot = AIF.SearchFreeBedNpcSlotOfBed(bedComponent, npc);
            if (bedNpcSlot != null)
            {
                bAutoAssign = true;
            }
            else
            {
                return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NO_WRONG_BED);
            }
        }

        // Player commands also need a real want. When the NPC wants neither sleep nor rest, the
        // type stays SLEEP_IN_BED, so the command succeeds only if CheckWantSleepWithOutTimer
        // returns true.
        if (isPlayerCommand)
        {
            if (stayTyp == TYPE.SLEEP_IN_BED)
            {
                if (!npc.NpcStatusController.StatusWantController.CheckWantSleepWithOutTimer())
                {
                    return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOT_POSSIBLE);
                }
            }
            if (stayTyp == TYPE.REST_IN_BED)
            {
                if (!npc.NpcStatusController.IsWantRestInBed())
                {
                    return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOT_POSSIBLE);
                }
            }
        }
        if (bAutoAssign)
        {
            // Appended before the lock check, so a locked slot's message also shows the
            // auto-assign note.
            succMsg += JobSelectInfo.MSG_AUTO_ASSIGN;
        }

        if (bedNpcSlot.ProgressLockNpc.IsLocked())
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_USED(bedNpcSlot.ProgressLockNpc.GetReferencedObject()));
        }

        float endRot = -1;
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRot);
        if (terrainBlockTarget == null)
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOPATH);
        }

        js.NTS = CreateNTS(npc, buildComponent, bedNpcSlot.Index, terrainBlockTarget, CHECK_TYPE.NORMAL, stayTyp, FORCE_TYPE.NULL, JOB_TYPE.DEFAULT, endRot);
        return js.RetValidWithMsg(succMsg);
    }

    /// <summary>
    /// Builds a rest in a HOSPITAL type bed. It returns a null result unless the NPC wants rest in
    /// bed, always uses slot 0, and tags the job HOSPITALBED.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoHospitalBed(Npc npc, BuildComponent buildComponent, bool isPlayerCommand)
    {
        JobSelectInfo js = new JobSelectInfo(JobInfo);

        if (buildComponent == null)
        {
            return JobSelectInfo.Null();
        }
        if (!(buildComponent is BuildComponentBed))
        {
            return JobSelectInfo.Null();
        }

        BuildComponentBed bedComponent = (BuildComponentBed)buildComponent;
        if (bedComponent.Type != BuildComponentBed.BED_TYPE.HOSPITAL)
        {
            return JobSelectInfo.Null();
        }

        if (!npc.NpcStatusController.IsWantRestInBed())
        {
            return JobSelectInfo.Null();
        }

        js = new JobSelectInfo(JobInfoRest);

        string mainMessage = buildComponent.ItemBuildComponent.PSIItem.Title;
        string succMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_stay_rest_command"), mainMessage);
        TYPE stayTyp = TYPE.REST_IN_BED;

        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref JVF.DEAD_INVALID, true))
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOMAIN);
        }

        // Always takes the first slot, so the hospital bed must have at least one slot.
        BedNpcSlot bedNpcSlot = bedComponent.BedSlots[0];

        if (isPlayerCommand)
        {
            if (stayTyp == TYPE.REST_IN_BED)
            {
                if (!npc.NpcStatusController.IsWantRestInBed())
                {
                    return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOT_POSSIBLE);
                }
            }
        }

        if (bedNpcSlot.ProgressLockNpc.IsLocked())
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_USED(bedNpcSlot.ProgressLockNpc.GetReferencedObject()));
        }

        float endRot = -1;
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRot);
        if (terrainBlockTarget == null)
        {
            return js.RetInvalidWithMsg(succMsg + JobSelectInfo.MSG_NOPATH);
        }

        js.NTS = CreateNTS(npc, buildComponent, bedNpcSlot.Index, terrainBlockTarget, CHECK_TYPE.NORMAL, stayTyp, FORCE_TYPE.NULL, JOB_TYPE.HOSPITALBED, endRot);
        return js.RetValidWithMsg(succMsg);
    }

    #endregion

    /// <summary>
    /// Packs the request into the network init. The bed id is -1 without a bed, the four enums
    /// become bytes, and an end rotation of -1 is used unless one is given.
    /// </summary>
    private static NTS_CreatureJobStayInit CreateNTS(
        Creature creature,
        BuildComponent buildComponent,
        int slotIndex,
        TerrainBlock terrainBlockTarget,
        CHECK_TYPE checkType,
        TYPE type,
        FORCE_TYPE forceType,
        JOB_TYPE jobType = JOB_TYPE.DEFAULT,
        float endRotation = -1)
    {
        return new NTS_CreatureJobStayInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
            NTIdentityIDBuildComponent = buildComponent == null ? -1 : buildComponent.NTIdentity.ID,
            ForceType = (byte)forceType,
            CheckType = (byte)checkType,
            Type = (byte)type,
            JobType = (byte)jobType,
            SlotIndex = slotIndex,
        };
    }

    public static void LockNTS(NTS_CreatureJobStayInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
    }

    #endregion

    #region Save

    /// <summary>
    /// Writes the fields that Load reads back, with -1 as the bed id when there is no bed.
    /// </summary>
    public SaveCreatureJobStay Save()
    {
        return new SaveCreatureJobStay()
        {
            ProgressState = ProgressState,
            Type = (byte)Type,
            ForceType = (byte)ForceType,
            JobType = (byte)JobType,
            CheckType = (byte)CheckType,
            SaveNTIdentityBuildComponent = BuildComponentBed == null ? -1 : BuildComponentBed.NTIdentity.ID,
            SlotIndex = SlotIndex,
        };
    }

    #endregion
}
