/*
 * Walks an NPC or animal to a terrain block, keeps it waiting there, and then ends the job, with
 * variants for plain moves, player and animal commands, watching, fleeing, eating and cage states.
 * Static builders search a target, validate it and produce an init packet (NTS). The server check
 * can rebuild that packet, and CreateFromNTS or the jump entry points turn it into a new job that
 * ReInit configures and the creature's job controller installs. On each tick, UpdateJobServer or
 * UpdateJobClient moves ProgressState from GOINGTO_TERRAINBLOCK to WAIT, and the server alone
 * moves it to FINISHED when the wait timer expires. FinishJob then reverts the flee, cage, lure,
 * lock and avoid-fire flags that ReInit set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every factory in this class builds a fresh instance before calling ReInit. NTJumpStay is the
/// only entry point that changes a job that is already running. CommandType and the byte JobType
/// together select the descriptions, the animations, the combat searches and the finishing hooks.
/// </summary>
public class CreatureJobGoToTerrainBlock : CreatureJob
{
    /// <summary>
    /// Packets and saves store this value as a byte, which ReInit and Load cast back. Reordering
    /// the members would therefore change the meaning of values that were already sent or saved.
    /// </summary>
    public enum COMMAND_TYPE
    {
        NORMAL,
        PLAYERCOMMAND,
        WATCH,
        FLEE,
        EAT,
        ANIMALCOMMAND
    }

    /// <summary>
    /// Starts at 100, so its values (DEFAULT=100 up to HIDIND_FROM_FIRE_UNDERGROUND=107) do not
    /// overlap JOBTYPE_NPC (0 to 6). Both enums share the single byte field JobType.
    /// GetDescriptionFromJob and UpdateJobServer decide which enum applies by checking whether the
    /// creature is an Npc or an Animal.
    /// </summary>
    public enum JOBTYPE_ANIMAL
    {
        DEFAULT = 100,
        LEAVING_AREA,
        UNHATCH,
        CAGE,
        CAGE_TAME,
        GOING_TO_COLONY,
        CAGE_LURE,
        HIDIND_FROM_FIRE_UNDERGROUND,
    }

    /// <summary>
    /// Read from JobType only when CurrentNpc is set. For example, the byte 3 means LEAVING_AREA
    /// for an Npc, while an animal leaving the area uses 101.
    /// </summary>
    public enum JOBTYPE_NPC
    {
        DEFAULT = 0,
        BREAKDOWN_ANGRY,
        GOING_TO_COLONY,
        LEAVING_AREA,
        PREPARING,
        ATTACKING,
        PRISONER
    }

    public enum POSITION_TYPE
    {
        DEFAULT,
        STATIC
    }

    /// <summary>
    /// A job normally advances GOINGTO_TERRAINBLOCK, then WAIT, then FINISHED. Several factories
    /// set WAIT right after ReInit so that no walking happens. FINISHED is only assigned in
    /// UpdateJobServer.
    /// </summary>
    public enum PROGESSSTATE
    {
        GOINGTO_TERRAINBLOCK,
        WAIT,
        FINISHED,
    }

    /// <summary>
    /// Sentinel wait time. Both update loops compare waitTime with it and return before the timer
    /// is touched, so a job created with it waits until another job replaces it.
    /// </summary>
    public const float WAITTIME_ENDLESS = -1f;
    public const float WAITTIME_FLEEING = 10f;
    public const float WAITTIME_PRISONER = 22.5f;
    public const float WAITIME_PET = 60f;

    public const float WAITTIME_GOTOCOLONY = 1f;
    public const float WAITTIME_EXITMAP = 1f;

    public static float WAITTIME_DONOTHING = 7f;
    public static float WAITTIME_GOTOBLOCK = 10f;

    /// <summary>
    /// ReInit always registers this default JobInfo, whatever the command type. JobInfoWatch,
    /// JobInfoFlee and JobInfoAnimalCommand are chosen by CreateRightJobInfo only for the selection
    /// results.
    /// </summary>
    public static JobInfo JobInfo = new JobInfo()
    {
        TypeJob = typeof(CreatureJobGoToTerrainBlock),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.GO_THERE
    };
    public static JobInfo JobInfoWatch = new JobInfo()
    {
        TypeJob = typeof(CreatureJobGoToTerrainBlock),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.KEEP_WATCH
    };
    public static JobInfo JobInfoFlee = new JobInfo()
    {
        TypeJob = typeof(CreatureJobGoToTerrainBlock),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FLEE
    };
    /// <summary>
    /// Marked custom because the animal-command builders replace its icons with those of the trust
    /// action, through GetCustomCopy.
    /// </summary>
    public static JobInfo JobInfoAnimalCommand = new JobInfo()
    {
        TypeJob = typeof(CreatureJobGoToTerrainBlock),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ANIMAL_ATTACK_MELEE,
        IsCustom = true
    };

    /// <summary>
    /// A single list shared by every call to CreateJobSelectInfoAnimalCommands. Each call clears it
    /// and returns the same instance, so a caller that keeps the results across calls must copy
    /// them.
    /// </summary>
    static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

    public COMMAND_TYPE CommandType = COMMAND_TYPE.NORMAL;
    public POSITION_TYPE PositionType = POSITION_TYPE.DEFAULT;
    public AITameManager.TRUST_ACTION_TYPE TrustActionType = AITameManager.TRUST_ACTION_TYPE.NULL;
    /// <summary>
    /// Holds either a JOBTYPE_NPC value, a JOBTYPE_ANIMAL value, or a small index into an animal's
    /// going-around animation table (see InitStart and the fallback branch of
    /// GetDescriptionFromJob).
    /// </summary>
    public byte JobType = 0;
    /// <summary>
    /// The object the packet referenced, resolved by network ID. TryLock uses it only when it is a
    /// BuildComponentAnimalCage and the job is CAGE_LURE.
    /// </summary>
    public BuildComponent BuildComponent = null;
    public bool IsAvoidFire = false;
    public int RandomSeedEat = 0;

    /// <summary>
    /// Countdown for the WAIT phase. ReInit, Load, ReInitWaitTimer and ReInitDirectAnimalConvert
    /// each re-initialize it, so the constructor argument only matters until one of them runs.
    /// </summary>
    NTTimerCoolDown ntTimerCD = new NTTimerCoolDown(10);
    /// <summary>
    /// Public so that the factories can force WAIT right after ReInit, and so that IsJumpStayValid
    /// callers can read it.
    /// </summary>
    public PROGESSSTATE ProgressState = PROGESSSTATE.GOINGTO_TERRAINBLOCK;
    /// <summary>
    /// Wait duration before it is scaled for the timer. WAITTIME_ENDLESS (-1) disables the
    /// countdown.
    /// </summary>
    float waitTime = -1;
    NTTimerCoolDown ntTimerCDEat = new NTTimerCoolDown(10000);
    /// <summary>
    /// NTJumpFinish sets this on the outgoing CAGE_LURE job once it has unlocked the feed slot. Any
    /// later TryLock on that job, including the one in FinishJob, then does nothing and cannot
    /// unlock the slot that the incoming job has just locked.
    /// </summary>
    bool isNoUnlock = false;

    #region WaitTime

    /// <summary>
    /// Each helper returns TRandom.Range between its two bounds. Only
    /// GET_RANDOM_ANIMAL_TIME_BREAKUP is used in this class, as an animal's wait time in
    /// CreateFromBreakUpNTS.
    /// </summary>
    public static float GET_RANDOM_DO_NOTHING_TIME()
    {
        return TRandom.Range(7f, 15f);
    }

    public static float GET_RANDOM_START_DO_NOTHING_TIME()
    {
        return TRandom.Range(2f, 7f);
    }

    public static float GET_RANDOM_ATTACK_NOTHING_TIME()
    {
        return TRandom.Range(5f, 10f);
    }
    public static float GET_RANDOM_ANIMAL_TIME_BREAKUP()
    {
        return TRandom.Range(2.5f, 6f);
    }

    #endregion

    #region ReInit

    /// <summary>
    /// Configures a fresh job from a packet. The steps run in order: shift the start time,
    /// initialise the base job and the path, copy the packet fields, arm the wait timer, resolve
    /// the referenced object, and lock the feed slot. Fleeing, forced placement, cage states and
    /// the action-point cost are applied last. offSet staggers the start time of group members, and
    /// isPlayerCommand only affects the avoid-fire flag.
    /// </summary>
    protected void ReInit(Creature creature, NTS_CreatureJobGoToTerrainBlockInit nts, float waitTime, long offSet = 0, bool isPlayerCommand = false)
    {
        // The shift is applied before base.ReInit and InitNTSAndPath read the init time.
        // CreateFromAnimalNTS passes 0, 275, 550 and so on to offset each animal in a group.
        nts.NTS_NpcJobNpcInit.NTTimeInit += offSet;
        base.ReInit(creature, JobInfo);
        InitNTSAndPath(nts.NTS_NpcJobNpcInit);
        CommandType = (COMMAND_TYPE)nts.CommandType;
        JobType = nts.JobType;
        TrustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;
        this.waitTime = waitTime;
        IsAvoidFire = nts.IsAvoidFire;

        // The wait time is scaled by 1000 for the timer: 22.5 becomes 22500, and WAITTIME_ENDLESS
        // becomes -1000. The update loops never count that value down because they return early
        // when waitTime is -1.
        ntTimerCD.ReInit(NTTimeManager.NTTimeGame, (long)(waitTime * 1000f));
        ntTimerCD.SetMin();

        // Must be assigned before TryLock, which reads BuildComponent together with JobType.
        BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.ReferencedObject);

        // Locks the cage feed slot only for CAGE_LURE with a cage component. FinishJob calls
        // TryLock(false) to release it.
        TryLock(true);

        // Cleared again by UpdateJobServer when the target is reached, and by FinishJob.
        CurrentCreature.LinkedCreatureCombatController.IsInAvoidFire = isPlayerCommand || IsAvoidFire;



        // Both flee flags are set here. UpdateJobServer turns off the running flag on arrival, and
        // FinishJob turns off both.
        if (CommandType == COMMAND_TYPE.FLEE)
        {
            CreatureCombatController ccc = CurrentCreature.LinkedCreatureCombatController;
            ccc.SetFleeingState(true);
            ccc.SetFleeingActiveRunningState(true);
        }

        // Forced packets place the creature directly on the path's start block and skip walking by
        // going straight to WAIT.
        if (nts.IsInstantForce)
        {
            MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
            mc.SetInstantForcedAt(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.TerrainBlockStart));
            ProgressState = PROGESSSTATE.WAIT;
        }

        // Cage jobs never walk. They start waiting with the cage or feeder animation on and the
        // creature marked as lured. FinishJob reverses all three.
        if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE || JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE_TAME || JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE_LURE)
        {
            SetAnimalCageAnimationState(true);
            CurrentCreature.LinkedCreatureStatusController.SetLured(true);
            ProgressState = PROGESSSTATE.WAIT;
        }

        // The command's action-point cost is deducted once, when the job starts, and charged to
        // the animal's owner ID.
        if (CommandType == COMMAND_TYPE.ANIMALCOMMAND)
        {
            if (CurrentAnimal != null)
            {
                AITameManager.TryRemoveActionPoints(CurrentAnimal, TrustActionType, CurrentAnimal.NTIdentity.OwnerID);
            }
        }
    }

    /// <summary>
    /// Restarts only the wait countdown, using the same scaling as ReInit, and leaves the path and
    /// all other state untouched. NTJumpStay uses it to extend a running job.
    /// </summary>
    void ReInitWaitTimer(float waitTime)
    {
        this.waitTime = waitTime;
        ntTimerCD.ReInit(NTTimeManager.NTTimeGame, (long)(waitTime * 1000f));
        ntTimerCD.SetMin();
    }

    /// <summary>
    /// Toggles the animation that matches the cage job type. CAGE uses the cage index, while
    /// CAGE_TAME and CAGE_LURE both use the feeder-eating index. Any other JobType does nothing.
    /// For cage types, CurrentAnimal must be set and its ItemCreature must be an ItemAnimal,
    /// because the cast is unchecked.
    /// </summary>
    void SetAnimalCageAnimationState(bool value)
    {
        if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE)
        {
            CurrentAnimal.AnimalAnimationContoller.SetCageIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexCage0, value);
        }
        else if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE_TAME)
        {
            CurrentAnimal.AnimalAnimationContoller.SetEatIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexEatFeeder, value);
        }
        else if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE_LURE)
        {
            CurrentAnimal.AnimalAnimationContoller.SetEatIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexEatFeeder, value);
        }
    }

    /// <summary>
    /// Starts a job that waits in place without walking. ProgressState is set to WAIT after ReInit,
    /// so the update loops never run the path step. index becomes JobType through a byte cast, so
    /// values above 255 wrap. The endRotation value that CreateNTS receives is overwritten on the
    /// next line.
    /// </summary>
    public static void InitStart(Creature creature, TerrainBlock terrainBlock, float endRotation, int index, float waitTime = WAITTIME_ENDLESS)
    {
        NTS_CreatureJobGoToTerrainBlockInit nts = CreateNTS(creature, terrainBlock, COMMAND_TYPE.NORMAL, (byte)index, AITameManager.TRUST_ACTION_TYPE.NULL, waitTime, WAITTIME_ENDLESS, false);
        nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = endRotation;
        CreatureJobGoToTerrainBlock jobGoTo = new CreatureJobGoToTerrainBlock();
        jobGoTo.ReInit(creature, nts, nts.WaitTime);
        jobGoTo.ProgressState = PROGESSSTATE.WAIT;
        CreatureJobController c = Creature.TryGetCreatureJobController(creature);
        c.SetNewNpcJob(jobGoTo);
    }

    /// <summary>
    /// Places the creature on terrainBlock at once, keeps its current facing mapped through
    /// MapEndRotationOfY, and installs a waiting job. Because the packet is forced, ReInit places
    /// the creature again on the packet's start block.
    /// </summary>
    public static void InstantInit(Creature creature, TerrainBlock terrainBlock, long timeStamp, float waitTime = WAITTIME_ENDLESS)
    {
        NTS_CreatureJobGoToTerrainBlockInit nts = CreateNTSInstantForce(creature, terrainBlock, COMMAND_TYPE.NORMAL, 0, AITameManager.TRUST_ACTION_TYPE.NULL, null, waitTime, timeStamp, WAITTIME_ENDLESS);
        nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = MathFunctions.MapEndRotationOfY(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentRoatationY());
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        mc.SetInstantForcedAt(terrainBlock);
        CreatureJobGoToTerrainBlock jobGoTo = new CreatureJobGoToTerrainBlock();
        jobGoTo.ReInit(creature, nts, nts.WaitTime);
        jobGoTo.ProgressState = PROGESSSTATE.WAIT;
        CreatureJobController c = Creature.TryGetCreatureJobController(creature);
        c.SetNewNpcJob(jobGoTo);
    }

    /// <summary>
    /// Handles an incoming jump-start message. It resolves the creature and the block by network
    /// ID, pins the creature to its current job block, and installs a waiting job that carries the
    /// message's command, type, trust action and referenced object. Only after the job is installed
    /// is an animal's static position controller told to begin the jump.
    /// </summary>
    public static void NTJumpStart(NTS_JobGoToTerrainBlockJumpStart ntsJump)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntsJump.NTIdentityIDCreature);
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsJump.TerrainBlockJobCurrent);
        NTS_CreatureJobGoToTerrainBlockInit nts = CreateNTSInstantForce(creature, terrainBlock, (COMMAND_TYPE)ntsJump.CommandType, ntsJump.JobType, (AITameManager.TRUST_ACTION_TYPE)ntsJump.TrustActionType, NTIdentityManager.GetObjectAs<object>(ntsJump.ReferencedObject), ntsJump.WaitTimeJob, ntsJump.TimeStamp, ntsJump.EndRotation);
        nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = ntsJump.EndRotation;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        mc.SetInstantForcedAt(terrainBlock);
        CreatureJobGoToTerrainBlock jobGoTo = new CreatureJobGoToTerrainBlock();
        jobGoTo.ReInit(creature, nts, nts.WaitTime);
        jobGoTo.ProgressState = PROGESSSTATE.WAIT;
        CreatureJobController c = Creature.TryGetCreatureJobController(creature);
        c.SetNewNpcJob(jobGoTo);

        if (creature is Animal)
        {
            ((Animal)creature).CreatureStaticPositionController.NTJumpStart(ntsJump);
        }
    }

    /// <summary>
    /// Handles an incoming jump-landing message. The creature is placed on the landing block, the
    /// job is replaced by a waiting one, the going-around animation is switched on, and the
    /// animal's static position controller is told that the jump has finished.
    /// </summary>
    public static void NTJumpFinish(NTS_JobGoToTerrainBlockJumpFinish ntsJump)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntsJump.NTIdentityIDCreature);
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsJump.TerrainBlockJumpTarget);
        NTS_CreatureJobGoToTerrainBlockInit nts = CreateNTSInstantForce(creature, terrainBlock, (COMMAND_TYPE)ntsJump.CommandType, ntsJump.JobType, (AITameManager.TRUST_ACTION_TYPE)ntsJump.TrustActionType, NTIdentityManager.GetObjectAs<object>(ntsJump.ReferencedObject), ntsJump.WaitTime, ntsJump.TimeStamp, ntsJump.EndRotation);
        nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = ntsJump.EndRotation;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        mc.SetInstantForcedAt(terrainBlock);
        // For a CAGE_LURE landing, the running job releases its lock and is marked isNoUnlock
        // before it is replaced. Its own finish can then no longer unlock the slot that the new
        // job locks in ReInit.
        if (nts.JobType == (byte)JOBTYPE_ANIMAL.CAGE_LURE)
        {
            CreatureJobGoToTerrainBlock currentCreatureJob = creature.LinkedCreatureJobController.CurrentJob as CreatureJobGoToTerrainBlock;
            if (currentCreatureJob != null)
            {
                currentCreatureJob.TryLock(false);
                currentCreatureJob.isNoUnlock = true;
            }
        }

        CreatureJobGoToTerrainBlock jobGoTo = new CreatureJobGoToTerrainBlock();
        jobGoTo.ReInit(creature, nts, nts.WaitTime);
        jobGoTo.ProgressState = PROGESSSTATE.WAIT;
        CreatureJobController c = Creature.TryGetCreatureJobController(creature);
        c.SetNewNpcJob(jobGoTo);

        // Called after ReInit. For CAGE and CAGE_TAME it returns without effect, because the cage
        // animation is set inside ReInit.
        jobGoTo.TrySetAnimalAnimationState(true);
        if (creature is Animal)
        {
            ((Animal)creature).CreatureStaticPositionController.NTJumpFinish();
        }
    }

    /// <summary>
    /// Updates the running job in place instead of replacing it. If the current job is not of this
    /// type, the message is ignored. Both the wait timer and the end rotation are refreshed, and
    /// the job is put back into WAIT.
    /// </summary>
    public static void NTJumpStay(NTS_JobGoToTerrainBlockJumpStay ntsJump)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntsJump.NTIdentityIDCreature);
        CreatureJobGoToTerrainBlock job = creature.LinkedCreatureJobController.CurrentJob as CreatureJobGoToTerrainBlock;
        if (job != null)
        {
            // The feed-slot lock is released only when the job moves from CAGE_LURE to another
            // type.
            if (job.JobType == (byte)JOBTYPE_ANIMAL.CAGE_LURE && ntsJump.JobType != (byte)JOBTYPE_ANIMAL.CAGE_LURE)
            {
                job.TryLock(false);
            }


            // Turns off the old type's cage animation before JobType changes.
            // SetAnimalCageAnimationState reads JobType, so swapping these steps would switch the
            // new index off and leave the old one on.
            job.SetAnimalCageAnimationState(false);

            job.ReInitWaitTimer(ntsJump.WaitTime);
            job.TerrainPathNavigator.SetEndRotation(ntsJump.EndRotation);
            job.ProgressState = PROGESSSTATE.WAIT;
            job.CommandType = (COMMAND_TYPE)ntsJump.CommandType;
            job.JobType = ntsJump.JobType;

            // Now switches on the animation for the new JobType.
            job.SetAnimalCageAnimationState(true);
        }
    }

    /// <summary>
    /// True only for a cage job that is in WAIT. These are the only conditions in which a stay
    /// update can be applied to the running job in place.
    /// </summary>
    public bool IsJumpStayValid()
    {
        if (JobType == (byte)JOBTYPE_ANIMAL.CAGE || JobType == (byte)JOBTYPE_ANIMAL.CAGE_TAME || JobType == (byte)JOBTYPE_ANIMAL.CAGE_LURE)
        {
            if (ProgressState == PROGESSSTATE.WAIT)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Load / Save

    /// <summary>
    /// Restores the fields that Save wrote. JobType and BuildComponent are assigned before TryLock
    /// because TryLock reads both. The lured status is reapplied for the three cage types, as it is
    /// in ReInit.
    /// </summary>
    public void Load(SaveCreatureJobGoToTerrainBlock save)
    {
        ProgressState = save.ProgressState;
        waitTime = save.WaitTime;
        ntTimerCD.Load(save.NTTimerCD);
        CommandType = (COMMAND_TYPE)save.Type;
        JobType = save.JobType;
        TrustActionType = save.TrustActionType;
        BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.ReferencedObject);
        IsAvoidFire = save.IsAvoidFire;
        if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE || JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE_TAME || JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.CAGE_LURE)
        {
            CurrentCreature.LinkedCreatureStatusController.SetLured(true);
        }

        TryLock(true);
    }

    /// <summary>
    /// Has an effect only for CAGE_LURE, when isNoUnlock is not set and BuildComponent is a
    /// BuildComponentAnimalCage. In that case it sets the feed-slot lock for this animal and its
    /// owner and then calls TryReInitBuildComponent on the cage. For all other job types the call
    /// does nothing.
    /// </summary>
    void TryLock(bool value)
    {
        if (JobType == (byte)JOBTYPE_ANIMAL.CAGE_LURE && !isNoUnlock)
        {
            BuildComponentAnimalCage bc = BuildComponent as BuildComponentAnimalCage;
            if (bc != null)
            {
                bc.SetFeedSlotLocked(CurrentAnimal, value, CurrentAnimal.NTIdentity.OwnerID);
                PlayerBuildComponentController.TryReInitBuildComponent(bc);
            }
        }
    }

    #endregion

    #region JobMethod

    /// <summary>
    /// A decision table that picks the status text from CommandType, then whether the creature is
    /// an Npc or an Animal, then JobType, then ProgressState. Waiting states usually append the
    /// remaining timer in parentheses. For example, an animal with NORMAL and JobType 101 gets the
    /// leaving-map text in both states. Unmatched NORMAL, PLAYERCOMMAND and ANIMALCOMMAND
    /// combinations fall through to the base description, whereas WATCH, FLEE and EAT return null.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        // An invalid client-side job shows no text at all, not even the base description.
        if (IsClientInvalid)
        {
            return null;
        }
        else
        {
            if (CommandType == COMMAND_TYPE.NORMAL)
            {
                // Both casts come from the same byte. Only the one that matches the creature kind
                // checked below is meaningful.
                JOBTYPE_NPC npcJobType = (JOBTYPE_NPC)JobType;
                JOBTYPE_ANIMAL animalJobType = (JOBTYPE_ANIMAL)JobType;
                if (CurrentNpc != null)
                {
                    if (npcJobType == JOBTYPE_NPC.DEFAULT)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_nothing");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_nothing") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                    else if (npcJobType == JOBTYPE_NPC.BREAKDOWN_ANGRY)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_breakdown_nothing00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_breakdown_nothing01") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                    else if (npcJobType == JOBTYPE_NPC.GOING_TO_COLONY)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_going_to_colony00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_nothing") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                    else if (npcJobType == JOBTYPE_NPC.LEAVING_AREA)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                    }
                    // Prisoner
                    else if (npcJobType == JOBTYPE_NPC.PRISONER)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_prisoner_default00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_prisoner_default01") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                }
                else if (CurrentAnimal != null)
                {
                    if (animalJobType == JOBTYPE_ANIMAL.LEAVING_AREA)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                    }
                    else if (animalJobType == JOBTYPE_ANIMAL.UNHATCH)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                    }
                    else if (animalJobType == JOBTYPE_ANIMAL.CAGE)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("animal_doing_cage_default00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("animal_doing_cage_default00") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ") ";
                        }
                    }
                    else if (animalJobType == JOBTYPE_ANIMAL.HIDIND_FROM_FIRE_UNDERGROUND)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_hiding_from_fire_underground00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_hiding_from_fire_underground00") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ") ";
                        }
                    }
                    // CAGE TAME
                    else if (animalJobType == JOBTYPE_ANIMAL.CAGE_TAME)
                    {
                        // A null resource shows Settings.UNKNOWN in place of the item title. The
                        // same text is used while walking and while waiting.
                        ItemResource itemResource = AITameManager.TryGetItemResourceOfAnimalCage(CurrentAnimal);

                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("animal_doing_cage_tame_default00"), new string[] { itemResource == null ? Settings.UNKNOWN : itemResource.PSIItem.Title });
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("animal_doing_cage_tame_default00"), new string[] { itemResource == null ? Settings.UNKNOWN : itemResource.PSIItem.Title });
                        }
                    }
                    else if (animalJobType == JOBTYPE_ANIMAL.GOING_TO_COLONY)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_going_to_colony00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_nothing") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                    else if (animalJobType == JOBTYPE_ANIMAL.CAGE_LURE)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_going_to_colony00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_nothing") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ") ";
                        }
                    }
                    else
                    {
                        // Handles any other animal job type, such as the small indices that
                        // InitStart passes. JobType indexes the going-around table directly: for
                        // example, 2 selects entry 2. The walking text comes from
                        // LanguageKeysDoing[0] and the waiting text from [1], and the raw number
                        // is appended in parentheses.
                        ItemAnimal itemAnimal = (ItemAnimal)CurrentAnimal.ItemCreature;
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry(itemAnimal.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAround[JobType].LanguageKeysDoing[0]) + " (" + JobType + ")";

                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry(itemAnimal.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAround[JobType].LanguageKeysDoing[1]) + " (" + JobType + ")";
                        }
                    }
                }
            }
            else if (CommandType == COMMAND_TYPE.PLAYERCOMMAND)
            {
                if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                {
                    return LanguageManager.GetEntry("colonist_doing_going_to_terrainblock");
                }
                else if (ProgressState == PROGESSSTATE.WAIT)
                {
                    return LanguageManager.GetEntry("colonist_doing_waiting") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                }
            }
            else if (CommandType == COMMAND_TYPE.ANIMALCOMMAND)
            {
                if (CurrentAnimal != null)
                {
                    // The animal's combat state decides between the combat-watch texts and the
                    // plain go-to and waiting texts.
                    if (CurrentAnimal.LinkedCreatureCombatController.IsInCombatState)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_combatwatch00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_combatwatch01");
                        }
                    }
                    else
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_going_to_terrainblock");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_waiting") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                }
            }
            else if (CommandType == COMMAND_TYPE.WATCH)
            {
                JOBTYPE_NPC npcJobType = (JOBTYPE_NPC)JobType;
                JOBTYPE_ANIMAL animalJobType = (JOBTYPE_ANIMAL)JobType;
                if (CurrentNpc != null)
                {
                    if (npcJobType == JOBTYPE_NPC.DEFAULT)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_combatwatch00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_combatwatch01");
                        }
                    }
                    else if (npcJobType == JOBTYPE_NPC.PREPARING)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_attack_prepare00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_attack_prepare01") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                    else if (npcJobType == JOBTYPE_NPC.ATTACKING)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_attack_attack00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_attack_attack01") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                        }
                    }
                    else if (npcJobType == JOBTYPE_NPC.LEAVING_AREA)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                    }

                }
                else if (CurrentAnimal != null)
                {
                    ItemAnimal itemAnimal = (ItemAnimal)CurrentAnimal.ItemCreature;
                    if (animalJobType == JOBTYPE_ANIMAL.LEAVING_AREA)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_leaving_map00");
                        }
                    }
                    else if (animalJobType == JOBTYPE_ANIMAL.HIDIND_FROM_FIRE_UNDERGROUND)
                    {
                        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                        {
                            return LanguageManager.GetEntry("colonist_doing_hiding_from_fire_underground00");
                        }
                        else if (ProgressState == PROGESSSTATE.WAIT)
                        {
                            return LanguageManager.GetEntry("colonist_doing_hiding_from_fire_underground00") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ") ";
                        }
                    }
                    else
                    {
                        // Player-owned animals show the colonist combat-watch texts. Other animals
                        // show the animal watch texts with the remaining timer, even while they
                        // are still walking.
                        if (CurrentAnimal.NTIdentity.GetAIPlayer().IsPlayer)
                        {
                            if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                            {
                                return LanguageManager.GetEntry("colonist_doing_combatwatch00");
                            }
                            else if (ProgressState == PROGESSSTATE.WAIT)
                            {
                                return LanguageManager.GetEntry("colonist_doing_combatwatch01");
                            }
                        }
                        else
                        {
                            if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                            {
                                return LanguageManager.GetEntry("animal_doing_watch00") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                            }
                            else if (ProgressState == PROGESSSTATE.WAIT)
                            {
                                return LanguageManager.GetEntry("animal_doing_watch01") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                            }
                        }
                    }
                }
                return null;
            }
            else if (CommandType == COMMAND_TYPE.FLEE)
            {
                if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                {
                    return LanguageManager.GetEntry("creature_doing_fleeing00");
                }
                else if (ProgressState == PROGESSSTATE.WAIT)
                {
                    return LanguageManager.GetEntry("creature_doing_fleeing01") + " (" + NTTimeManager.ConvertToCoolMappedValue(ntTimerCD.GetTimeLeftFloat()) + ")";
                }
                return null;
            }
            else if (CommandType == COMMAND_TYPE.EAT)
            {
                if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
                {
                    return LanguageManager.GetEntry("animal_doing_searching_food_default00");
                }
                else if (ProgressState == PROGESSSTATE.WAIT)
                {
                    return LanguageManager.GetEntry("animal_doing_searching_food_default01");
                }
                return null;
            }
        }

        return base.GetDescriptionFromJob();
    }

    /// <summary>
    /// Switches the going-around animation, keyed by JobType, for animals. CAGE and CAGE_TAME are
    /// skipped because SetAnimalCageAnimationState handles them, while CAGE_LURE passes through
    /// both methods. For an Npc it does nothing.
    /// </summary>
    void TrySetAnimalAnimationState(bool value)
    {
        if (JobType == (byte)JOBTYPE_ANIMAL.CAGE)
        {
            return;
        }
        if (JobType == (byte)JOBTYPE_ANIMAL.CAGE_TAME)
        {
            return;
        }
        if (CurrentAnimal != null)
        {
            CurrentAnimal.AnimalAnimationContoller.SetGoingAround(JobType, value);
        }
    }

    #endregion

    #region UpdateServer

    /// <summary>
    /// One server tick. The path step runs while walking, and reaching the target switches to WAIT.
    /// The checks below use separate ifs rather than else-ifs, so arrival, the start of waiting,
    /// the timer expiry and the finish can all happen in the same tick. A successful attack search
    /// returns early; presumably the search has already replaced this job.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();

        // Interrupt
        CreatureCombatController ccc = CurrentCreature.LinkedCreatureCombatController;
        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
        {
            // IS_INVALID ends this tick without waiting logic or searches.
            JobBase.STATUS_PROGRESSSTATE s = UpdateNpcJobGoingToTerrainBlock();
            if (s == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (s == STATUS_PROGRESSSTATE.IS_READY)
            {
                // Applies the arrival effects. The flee run state stops, EAT triggers a
                // food-controller update with a random value between 600 and 1200, and the
                // avoid-fire flag is cleared.
                ProgressState = PROGESSSTATE.WAIT;
                TrySetAnimalAnimationState(true);
                if (CommandType == COMMAND_TYPE.FLEE)
                {
                    ccc.SetFleeingActiveRunningState(false);
                }
                else if (CommandType == COMMAND_TYPE.EAT)
                {
                    StatusManager.NTSendSEFoodControllerUpdateAnimalServer(Creature.TryGetStatusControllerOfCreature(CurrentCreature), TRandom.Range(600, 1200));
                }

                CurrentCreature.LinkedCreatureCombatController.IsInAvoidFire = false;
            }
            // While walking, WATCH jobs use the walking attack search and then the group-defend
            // search. In WAIT, the standing search replaces the walking one.
            if (CommandType == COMMAND_TYPE.WATCH)
            {
                if (ccc.IsCheckAttack && AICF.AICF_TrySearchAttackJobWalkingServer(CurrentCreature))
                {
                    return;
                }
                if (ccc.IsCheckAIControllerAttack && AIAT.TrySearchAttackJobNpcGroupDefend(CurrentCreature))
                {
                    return;
                }
            }
            // Pet Non-Combat-Mode
            if (CurrentAnimal != null && CurrentAnimal.LinkedCreatureStatusController.IsPet() && CurrentAnimal.NTIdentity.GetAIPlayer().IsPlayer)
            {
                // Runs only for player-owned pets whose combat controller has defend-on-enemy-near
                // enabled.
                if (CurrentAnimal.CreatureCombatController.IsPetDefendOnEnemyInNear)
                {
                    if (ccc.IsCheckNonCombatAttack && AICF.AICF_TrySearchAttackJobPetNonCombatModeServer(CurrentCreature))
                    {
                        return;
                    }
                }
            }
        }
        if (ProgressState == PROGESSSTATE.WAIT)
        {
            if (CommandType == COMMAND_TYPE.WATCH)
            {
                if (ccc.IsCheckAttack && AICF.AICF_TrySearchAttackJobStandingServer(CurrentCreature))
                {
                    return;
                }
                if (ccc.IsCheckAIControllerAttack && AIAT.TrySearchAttackJobNpcGroupDefend(CurrentCreature))
                {
                    return;
                }
            }
            // Pet Non-Combat-Mode
            if (CurrentAnimal != null && CurrentAnimal.LinkedCreatureStatusController.IsPet() && CurrentAnimal.NTIdentity.GetAIPlayer().IsPlayer)
            {
                if (CurrentAnimal.CreatureCombatController.IsPetDefendOnEnemyInNear)
                {
                    if (ccc.IsCheckNonCombatAttack && AICF.AICF_TrySearchAttackJobPetNonCombatModeServer(CurrentCreature))
                    {
                        return;
                    }
                }
            }


            // Endless jobs stop here every tick, so they never reach FINISHED by themselves.
            if (waitTime == CreatureJobGoToTerrainBlock.WAITTIME_ENDLESS)
            {
                return;
            }
            ntTimerCD.Update();
            // When CheckWithReset reports that the countdown is over, the job becomes FINISHED and
            // the block below runs in this same tick.
            if (ntTimerCD.CheckWithReset())
            {
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            // Unhatch and leave-map hooks run only for AI-controlled creatures. When a hook
            // returns true this method exits without calling FinishJobServer, which leaves the
            // ending to that hook.
            if (CurrentAnimal != null && CurrentAnimal.AIController != null)
            {
                if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.UNHATCH)
                {
                    if (AICF.AICF_OnUnHatchServer(CurrentAnimal))
                    {
                        return;
                    }
                }
                else if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.LEAVING_AREA)
                {
                    if (AICF.AICF_OnLeaveMapServer(CurrentAnimal))
                    {
                        return;
                    }
                }
            }
            if (CurrentNpc != null && CurrentNpc.AIController != null)
            {
                if (JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_NPC.LEAVING_AREA)
                {
                    if (AICF.AICF_OnLeaveMapServer(CurrentNpc))
                    {
                        return;
                    }
                }
            }
            // Every other finished job is ended with the normal finished reason.
            NpcJobManager.FinishJobServer(CurrentCreature, JobBase.JOB_FINISHREASON_FINISHED);
        }
    }

    #endregion

    #region UpdateClient

    /// <summary>
    /// The client mirrors only the walking step, the switch to WAIT and the timer tick, so the
    /// remaining time shown in descriptions stays current. It never sets FINISHED and never runs
    /// combat searches.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();

        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
        {
            JobBase.STATUS_PROGRESSSTATE s = UpdateNpcJobGoingToTerrainBlock();
            if (s == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (s == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.WAIT;
                TrySetAnimalAnimationState(true);
            }
        }
        if (ProgressState == PROGESSSTATE.WAIT)
        {
            if (waitTime == CreatureJobGoToTerrainBlock.WAITTIME_ENDLESS)
            {
                return;
            }
            ntTimerCD.Update();
        }
    }

    #endregion

    #region FinishJob

    /// <summary>
    /// Returns null, so no server-side condition ends this job early.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        return null;
    }

    /// <summary>
    /// Reverts what ReInit and the arrival step turned on: the going-around animation, the
    /// feed-slot lock (skipped when isNoUnlock is set), both flee flags, the cage animation with
    /// the lured status, and the avoid-fire flag. Base finishing runs first.
    /// </summary>
    public override void FinishJob(JobFinishReason jobFinishReason, JobBase nextJob)
    {
        base.FinishJob(jobFinishReason, nextJob);
        TrySetAnimalAnimationState(false);
        TryLock(false);
        if (CommandType == COMMAND_TYPE.FLEE)
        {
            CreatureCombatController ccc = CurrentCreature.LinkedCreatureCombatController;
            ccc.SetFleeingState(false);

            ccc.SetFleeingActiveRunningState(false);
        }
        if (JobType == (byte)JOBTYPE_ANIMAL.CAGE || JobType == (byte)JOBTYPE_ANIMAL.CAGE_TAME || JobType == (byte)JOBTYPE_ANIMAL.CAGE_LURE)
        {
            SetAnimalCageAnimationState(false);
            CurrentCreature.LinkedCreatureStatusController.SetLured(false);
        }
        CurrentCreature.LinkedCreatureCombatController.IsInAvoidFire = false;
    }

    #endregion

    #region Factory

    /// <summary>
    /// Resolves the creature from the packet. It first calls SetNewNpcJob with null and the
    /// packet's LastFinishReason, then builds and installs the new job. isPlayerCommand is passed
    /// through to ReInit's avoid-fire flag.
    /// </summary>
    public static CreatureJobGoToTerrainBlock CreateFromNTS(NTS_CreatureJobGoToTerrainBlockInit nts, bool isPlayerCommand = false)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobController c = Creature.TryGetCreatureJobController(creature);
        c.SetNewNpcJob(null, CreatureJob.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        CreatureJobGoToTerrainBlock jobGoTo = new CreatureJobGoToTerrainBlock();
        jobGoTo.ReInit(creature, nts, nts.WaitTime, 0, isPlayerCommand);
        c.SetNewNpcJob(jobGoTo);
        return jobGoTo;
    }

    /// <summary>
    /// Starts one job for each animal in a group packet, all of them endless. offSet grows by 275
    /// per animal and is reset to 0 at each index listed in NewGroupIndices. For example, with five
    /// parts and NewGroupIndices {0, 3}, the offsets are 0, 275, 550, 0 and 275. TrustActionType,
    /// IsAvoidFire and IsInstantForce keep their packet defaults.
    /// </summary>
    public static void CreateFromAnimalNTS(NTS_CreatureJobGoToTerrainBlockAnimalTotalInit ntsAnimal)
    {
        long offSet = 0;
        for (int index = 0; index < ntsAnimal.NTS_CreatureJobGoToTerrainBlockAnimalPartInit.Length; index++)
        {
            for (int index2 = 0; index2 < ntsAnimal.NewGroupIndices.Length; index2++)
            {
                if (index == ntsAnimal.NewGroupIndices[index2])
                {
                    offSet = 0;
                }
            }
            NTS_CreatureJobGoToTerrainBlockAnimalPartInit creatureSingleNTS = ntsAnimal.NTS_CreatureJobGoToTerrainBlockAnimalPartInit[index];
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(creatureSingleNTS.NTS_NpcJobNpcInit.NTIdentityID);
            CreatureJobController c = Creature.TryGetCreatureJobController(creature);
            c.SetNewNpcJob(null, CreatureJob.GetJobFinishReasonOfIndex(creatureSingleNTS.NTS_NpcJobNpcInit.LastFinishReason));
            CreatureJobGoToTerrainBlock jobGoTo = new CreatureJobGoToTerrainBlock();
            jobGoTo.ReInit(creature, new NTS_CreatureJobGoToTerrainBlockInit()
            {
                NTS_NpcJobNpcInit = creatureSingleNTS.NTS_NpcJobNpcInit,
                CommandType = creatureSingleNTS.CommandType,
                JobType = creatureSingleNTS.JobType,
            }, WAITTIME_ENDLESS, offSet);
            c.SetNewNpcJob(jobGoTo);
            offSet += 275;
        }
    }

    /// <summary>
    /// Starts one job per creature of a break-up. offSet stays 0 throughout. Animals wait a random
    /// 2.5 to 6, while Npcs wait 2, 2.5, 3 and so on, and the value only grows after an Npc. For
    /// example, the sequence Npc, Animal, Npc gives 2, a random value, then 2.5.
    /// </summary>
    public static void CreateFromBreakUpNTS(NTS_CreatureJobBreakUpAndPathInit ntsBreakUp)
    {
        long offSet = 0;
        float offType = 2f;
        for (int index = 0; index < ntsBreakUp.NTS_CreatureJobBreakUpInits.Length; index++)
        {
            NTS_CreatureJobBreakUpInit creatureSingleNTS = ntsBreakUp.NTS_CreatureJobBreakUpInits[index];
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(creatureSingleNTS.NTS_NpcJobNpcInit.NTIdentityID);
            CreatureJobController c = Creature.TryGetCreatureJobController(creature);
            c.SetNewNpcJob(null, CreatureJob.GetJobFinishReasonOfIndex(creatureSingleNTS.NTS_NpcJobNpcInit.LastFinishReason));
            CreatureJobGoToTerrainBlock jobGoTo = new CreatureJobGoToTerrainBlock();
            jobGoTo.ReInit(creature, new NTS_CreatureJobGoToTerrainBlockInit()
            {
                NTS_NpcJobNpcInit = creatureSingleNTS.NTS_NpcJobNpcInit,
                CommandType = creatureSingleNTS.Type,
            }, (creature as Animal != null) ? GET_RANDOM_ANIMAL_TIME_BREAKUP() : offType, offSet);
            c.SetNewNpcJob(jobGoTo);
            if (creature as Npc != null)
            {
                offType += 0.5f;
            }
        }
    }

    #endregion

    #region ReInit Animal Convert Task

    /// <summary>
    /// Configures a converted job without a packet and without calling InitNTSAndPath. The static
    /// overload sets USE_PATH_FOR_NEXT_JOB around the swap. The timer is armed with -1000, and
    /// waitTime keeps its initial -1, so the job waits endlessly. A job that starts in WAIT begins
    /// its going-around animation at a random point between 0 and 1.
    /// </summary>
    protected void ReInitDirectAnimalConvert(Creature creature, PROGESSSTATE progressSate, byte jobType, long timeStamp)
    {
        base.ReInit(creature, JobInfo);
        CommandType = COMMAND_TYPE.NORMAL;
        ProgressState = progressSate;
        JobType = jobType;
        ntTimerCD.ReInit(timeStamp, -1000);
        ntTimerCD.SetMin();
        if (ProgressState == PROGESSSTATE.WAIT)
        {
            CurrentAnimal.AnimalAnimationContoller.SetGoingAroundAnimInstant(jobType, true, UnityEngine.Random.Range(0f, 1f));
        }
    }

    /// <summary>
    /// Replaces a running CreatureJobStay with this job and keeps its progress: GO_TO_LOCATION maps
    /// to GOINGTO_TERRAINBLOCK, and every other stay state maps to WAIT. The cast throws if the
    /// current job is not a CreatureJobStay. USE_PATH_FOR_NEXT_JOB is set to true only between the
    /// two SetNewNpcJob calls.
    /// </summary>
    public static void ReInitDirectAnimalConvert(Creature creature, byte jobType, long timeStamp)
    {
        JobBase.USE_PATH_FOR_NEXT_JOB = true;
        CreatureJobController cjc = Creature.TryGetCreatureJobController(creature);
        CreatureJobStay cjs = (CreatureJobStay)cjc.CurrentJob;
        cjc.SetNewNpcJob(null, JOB_FINISHREASON_FINISHED);
        CreatureJobGoToTerrainBlock cjg2b = new CreatureJobGoToTerrainBlock();
        cjg2b.ReInitDirectAnimalConvert(creature, cjs.ProgressState == CreatureJobStay.PROGESSSTATE.GO_TO_LOCATION ? PROGESSSTATE.GOINGTO_TERRAINBLOCK : PROGESSSTATE.WAIT, jobType, timeStamp);
        cjc.SetNewNpcJob(cjg2b, null);
        JobBase.USE_PATH_FOR_NEXT_JOB = false;
    }

    #endregion

    #region NTS / JVF

    /// <summary>
    /// Server-side check of a client request. It validates the creature and the path, then rebuilds
    /// nts through CreateNTS. The rebuilt packet has IsInstantForce and IsAvoidFire set to false
    /// and no ReferencedObject. Returning false leaves the reason in invalid.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_CreatureJobGoToTerrainBlockInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AITameManager.TRUST_ACTION_TYPE trustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;

        // Only the host's own forced moves (connection 0, e.g. a fall) skip the checks; another
        // sender's request is checked and turned into a normal move.
        if (nts.IsInstantForce && ownerID == 0)
        {
            return true;
        }

        if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, mc.TPNL, ref invalid))
        {
            return false;
        }
        nts = CreatureJobGoToTerrainBlock.CreateNTS(
                    creature,
                    NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
                    (COMMAND_TYPE)nts.CommandType,
                    nts.JobType,
                    trustActionType,
                    nts.WaitTime,
                    nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation
        );
        return true;
    }

    #endregion

    #region JobSelectInfo

    /// <summary>
    /// Searches a fleeing target within range, away from the given block. If no block is found the
    /// target stays null, and CreateJobSelectInfo returns a null result.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoFleeing(Creature creature, TerrainBlock terrainBlockFleeingFrom, COMMAND_TYPE commandType, float waitTime, int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock terrainBlockTarget = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchFleeingPath(mc.GetCurrentTerrainBlock(), ref terrainBlockTarget, terrainBlockFleeingFrom, mc.TPNL, range, null);
        return CreateJobSelectInfo(creature, terrainBlockTarget, commandType, 0, waitTime);
    }

    /// <summary>
    /// Like the block-based version, but flees along a direction and forwards isAvoidFire into the
    /// packet.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoFleeing(Creature creature, Vector3 fleeDirection, COMMAND_TYPE commandType, float waitTime, int range, List<TerrainBlock> blockedPathBlocks = null, bool isAvoidFire = false)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock terrainBlockTarget = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchFleeingPath(mc.GetCurrentTerrainBlock(), ref terrainBlockTarget, fleeDirection, mc.TPNL, range, null);
        return CreateJobSelectInfo(creature, terrainBlockTarget, commandType, 0, waitTime, WAITTIME_ENDLESS, isAvoidFire);
    }

    /// <summary>
    /// Builds a job on the creature's current block that keeps its current facing. It uses WATCH
    /// while the creature is in combat and NORMAL otherwise, and returns valid without any path
    /// check.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoForced(Creature creature, float waitTime)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        COMMAND_TYPE commandType = Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState ? COMMAND_TYPE.WATCH : COMMAND_TYPE.NORMAL;
        jsi.NTS = CreateNTS(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), commandType, 0, AITameManager.TRUST_ACTION_TYPE.NULL, waitTime, MathFunctions.MapEndRotationOfY(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentRoatationY()));
        return jsi.RetValid();
    }

    /// <summary>
    /// Same as the forced variant, but with the given cage job type and end rotation instead of the
    /// current facing.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoInCage(Creature creature, byte jobType, float waitTime, float endRotation)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        COMMAND_TYPE commandType = Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState ? COMMAND_TYPE.WATCH : COMMAND_TYPE.NORMAL;
        jsi.NTS = CreateNTS(creature, Creature.TryGetMoveControllerOfCreature(creature).
                    GetCurrentTerrainBlock(), commandType, jobType, AITameManager.TRUST_ACTION_TYPE.NULL, waitTime, endRotation);
        return jsi.RetValid();
    }

    /// <summary>
    /// Builds a forced packet with a time stamp, so ReInit will place the creature on the block
    /// instead of walking there.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoForcedInstant(Creature creature, TerrainBlock terrainBlock, long timeStamp, float waitTime)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        COMMAND_TYPE commandType = Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState ? COMMAND_TYPE.WATCH : COMMAND_TYPE.NORMAL;
        jsi.NTS = CreateNTSInstantForce(creature, terrainBlock, commandType, 0, AITameManager.TRUST_ACTION_TYPE.NULL, null, waitTime, timeStamp, MathFunctions.MapEndRotationOfY(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentRoatationY()));
        return jsi.RetValid();
    }

    /// <summary>
    /// Builds an instant-way packet that keeps the creature's current facing, then creates and
    /// installs the job at once through CreateFromNTS. No selection result is returned.
    /// </summary>
    public static void CreateJobSelectInfoInstantWay(Creature creature, TerrainBlock terrainBlock, COMMAND_TYPE commandType, byte jobType, long timeStamp, float waitTime)
    {
        NTS_CreatureJobGoToTerrainBlockInit nts = CreateNTSInstantWay(creature, terrainBlock, commandType, jobType, waitTime, timeStamp, MathFunctions.MapEndRotationOfY(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentRoatationY()));
        CreateFromNTS(nts);
    }

    public static void CreateJobSelectInfoInstantWay(Creature creature, TerrainBlock terrainBlock, COMMAND_TYPE commandType, byte jobType, long timeStamp, float waitTime, float endRotation)
    {
        NTS_CreatureJobGoToTerrainBlockInit nts = CreateNTSInstantWay(creature, terrainBlock, commandType, jobType, waitTime, timeStamp, endRotation);
        CreateFromNTS(nts);
    }

    /// <summary>
    /// Targets the given block directly, with no nearby-block search, and always uses NORMAL.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoNpcTarget(Creature creature, TerrainBlock terrainBlockTarget, byte jobType = 0, float waitTime = WAITTIME_GOTOCOLONY, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        return CreateJobSelectInfo(creature, terrainBlockTarget, COMMAND_TYPE.NORMAL, jobType, waitTime);
    }

    public static JobSelectInfo CreateJobSelectInfoNpcTarget(Creature creature, TerrainBlock terrainBlockTarget, COMMAND_TYPE commandType, byte jobType = 0, float waitTime = WAITTIME_GOTOCOLONY, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        return CreateJobSelectInfo(creature, terrainBlockTarget, commandType, jobType, waitTime);
    }

    /// <summary>
    /// Searches a block within range around the target rather than around the creature. It uses
    /// WATCH while in combat and NORMAL otherwise.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoNpcTargetRadius(Creature creature, TerrainBlock terrainBlockTarget, byte jobType, float waitTime, int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock terrainBlock = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPath(terrainBlockTarget, ref terrainBlock, mc.TPNL, range, blockedPathBlocks);

        COMMAND_TYPE commandType = Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState ? COMMAND_TYPE.WATCH : COMMAND_TYPE.NORMAL;
        return CreateJobSelectInfo(creature, terrainBlock, commandType, jobType, waitTime);
    }

    /// <summary>
    /// Searches a random target within range of the creature's current block, using NORMAL.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoNpc(Creature creature, byte jobType, float waitTime, int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock terrainBlock = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPath(mc.GetCurrentTerrainBlock(), ref terrainBlock, mc.TPNL, range, blockedPathBlocks);
        return CreateJobSelectInfo(creature, terrainBlock, COMMAND_TYPE.NORMAL, jobType, waitTime);
    }

    /// <summary>
    /// Like CreateJobSelectInfoNpc, but picks WATCH while in combat.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoNpcWatchCheck(Creature creature, byte jobType, float waitTime, int range = Creature.MAX_ADDITIONAL_VOLUME_DIF, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock terrainBlock = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPath(mc.GetCurrentTerrainBlock(), ref terrainBlock, mc.TPNL, range, blockedPathBlocks);

        return CreateJobSelectInfo(creature, terrainBlock, Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState ? CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH : CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, jobType, waitTime);
    }

    public static JobSelectInfo CreateJobSelectInfoNpc(Creature creature, COMMAND_TYPE commandType, byte jobType, float waitTime, int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock terrainBlock = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPath(mc.GetCurrentTerrainBlock(), ref terrainBlock, mc.TPNL, range, blockedPathBlocks);
        return CreateJobSelectInfo(creature, terrainBlock, commandType, jobType, waitTime);
    }

    /// <summary>
    /// Searches within range around the given block, using the caller's command type.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoNpc(Creature creature, TerrainBlock terrainBlock, COMMAND_TYPE commandType, byte jobType, float waitTime, int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock targetTerrain = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref targetTerrain, mc.TPNL, range, blockedPathBlocks);
        return CreateJobSelectInfo(creature, targetTerrain, commandType, jobType, waitTime);
    }

    public static JobSelectInfo CreateJobSelectInfoCage(Creature creature, TerrainBlock terrainBlock, COMMAND_TYPE commandType, byte jobType, float waitTime, float endRotation)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        return CreateJobSelectInfo(creature, terrainBlock, commandType, jobType, waitTime, endRotation);
    }

    public static JobSelectInfo CreateJobSelectInfoAnimalTarget(Creature creature, TerrainBlock terrainBlock, COMMAND_TYPE commandType, byte jobType, float waitTime, List<TerrainBlock> blockedPathBlocks = null)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        return CreateJobSelectInfo(creature, terrainBlock, commandType, jobType, waitTime);
    }

    /// <summary>
    /// Searches from the animal's current block and avoids fire blocks where possible.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimalTryAvoidFireBlocks(Creature creature, COMMAND_TYPE commandType, byte jobType, float waitTime, Vector2Int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        return CreateJobSelectInfoAnimalFromAvoidFireBlocks(creature, mc.GetCurrentTerrainBlock(), commandType, jobType, waitTime, range, blockedPathBlocks);
    }

    /// <summary>
    /// First searches within range.y while avoiding fire blocks. If that finds nothing, it searches
    /// again within range.y without the fire restriction.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimalFromAvoidFireBlocks(Creature creature, TerrainBlock terrainBlock, COMMAND_TYPE commandType, byte jobType, float waitTime, Vector2Int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock targetTerrain = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPathAvoidFireBlocks(terrainBlock, ref targetTerrain, mc.TPNL, range.y, blockedPathBlocks);
        if (targetTerrain == null)
        {
            AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref targetTerrain, mc.TPNL, range.y, blockedPathBlocks);
        }
        return CreateJobSelectInfo(creature, targetTerrain, commandType, jobType, waitTime);
    }

    public static JobSelectInfo CreateJobSelectInfoAnimal(Creature creature, COMMAND_TYPE commandType, byte jobType, float waitTime, Vector2Int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        return CreateJobSelectInfoAnimalFrom(creature, mc.GetCurrentTerrainBlock(), commandType, jobType, waitTime, range, blockedPathBlocks);
    }

    public static JobSelectInfo CreateJobSelectInfoAnimalFrom(Creature creature, TerrainBlock terrainBlock, COMMAND_TYPE commandType, byte jobType, float waitTime, Vector2Int range, List<TerrainBlock> blockedPathBlocks = null)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        TerrainBlock targetTerrain = null;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref targetTerrain, mc.TPNL, range.y, blockedPathBlocks);
        return CreateJobSelectInfo(creature, targetTerrain, commandType, jobType, waitTime);
    }

    /// <summary>
    /// Central validator used by most builders. A null or unwalkable target returns RetNull,
    /// meaning the option is not offered at all. A failed flee-cooldown check or path check returns
    /// an invalid result with a reason, and only a target that passes all checks gets a packet and
    /// a valid result.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Creature creature, TerrainBlock terrainBlockTarget, COMMAND_TYPE commandType, byte jobType, float waitTime, float endRotation = -1f, bool isAvoidFire = false)
    {
        JobSelectInfo jsi = new JobSelectInfo(CreateRightJobInfo(commandType));

        if (terrainBlockTarget == null)
        {
            return jsi.RetNull();
        }
        if (terrainBlockTarget.IsWalkable == false)
        {
            return jsi.RetNull();
        }

        string msgValid = GetRightMsgValid(commandType);
        string msgInValid = GetRightMsgInvalid(commandType);

        if (commandType == COMMAND_TYPE.FLEE)
        {
            CreatureCombatController ccc = Creature.TryGetCombatControllerOfCreature(creature);
            // When fleeing is not allowed, the invalid message appends the remaining time of the
            // creature's flee cooldown.
            if (!CombatManager.IsCreateFleeAllowedMelee(creature))
            {
                return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_TIMER(ccc.NTTimerCDFlee.GetTimeLeftFloat()));
            }
        }

        bool isTerrainPathValid = TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), terrainBlockTarget);
        if (!isTerrainPathValid)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_NOPATH);
        }

        jsi.NTS = CreateNTS(creature, terrainBlockTarget, commandType, jobType, AITameManager.TRUST_ACTION_TYPE.NULL, waitTime, endRotation, isAvoidFire);
        return jsi.RetValidWithMsg(msgValid);
    }

    /// <summary>
    /// Collects up to two options, a walk command and a jump command. Each one is skipped when its
    /// builder returns a null result, so the returned shared list can hold zero, one or two
    /// entries.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfoAnimalCommands(Animal animal, TerrainBlock terrainBlockTarget, COMMAND_TYPE commandType, byte jobType, float waitTime, float endRotation = -1)
    {
        jobSelectInfos.Clear();
        JobSelectInfo jsi = JobSelectInfo.Null();

        jsi = CreateJobSelectInfoAnimalCommand(animal, terrainBlockTarget, commandType, jobType, AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL, waitTime, endRotation);
        if (!jsi.IsNull)
        {
            jobSelectInfos.Add(jsi);
        }

        jsi = CreateJobSelectInfoAnimalCommandJump(animal, terrainBlockTarget, commandType, jobType, AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL_JUMP, waitTime, endRotation);
        if (!jsi.IsNull)
        {
            jobSelectInfos.Add(jsi);
        }

        return jobSelectInfos;
    }

    /// <summary>
    /// A null or unwalkable target, or a NULL invalid state from CheckAnimalCommandInfo, yields no
    /// option. The trust action then provides the message and the icons. The invalid reasons are
    /// checked in a fixed order (action points, range start, range end, still active) before the
    /// path. A valid result appends the required action points to its message.
    /// </summary>
    static JobSelectInfo CreateJobSelectInfoAnimalCommand(Animal animal, TerrainBlock terrainBlockTarget, COMMAND_TYPE commandType, byte jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, float waitTime, float endRotation)
    {
        JobSelectInfo jsi = new JobSelectInfo(CreateRightJobInfo(commandType));

        if (terrainBlockTarget == null)
        {
            return jsi.RetNull();
        }
        if (terrainBlockTarget.IsWalkable == false)
        {
            return jsi.RetNull();
        }

        // Connected with potential commands
        AITameManager.AnimalCommandInfoStruct tecs = AITameManager.CheckAnimalCommandInfo(animal, trustActionType, animal.NTIdentity.OwnerID, terrainBlockTarget);
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.NULL)
        {
            return jsi.RetNull();
        }

        string msgValid = GetRightMsgValid(commandType);
        string msgInValid = GetRightMsgInvalid(commandType);

        msgValid = LanguageManager.ReplaceValues(LanguageManager.GetEntry(tecs.NpcTrustAction.CommandMsg), new string[0]);
        msgInValid = LanguageManager.ReplaceValues(LanguageManager.GetEntry(tecs.NpcTrustAction.CommandMsg), new string[0]);
        jsi.JobInfo = jsi.JobInfo.GetCustomCopy(tecs.NpcTrustAction.IconCommandValid, tecs.NpcTrustAction.IconCommandInvalid);

        // Petable error messages
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.TO_LOW_ACTION_POINTS)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ACTIONPOINTS_NOTENOUGH(tecs.FullActionPoints, tecs.RequiredActionPoints));
        }
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_START)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGESTART);
        }
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_END)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGEEND);
        }
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.STILL_ACTIVE)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ALREADY_ACTIVE + JobSelectInfo.MSG_TIMER(tecs.TimeLeft));
        }
        bool isTerrainPathValid = TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(animal), terrainBlockTarget);
        if (!isTerrainPathValid)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_NOPATH);
        }
        msgValid += JobSelectInfo.MSG_ACTIONPOINTS(tecs.RequiredActionPoints);
        jsi.NTS = CreateNTS(animal, terrainBlockTarget, commandType, jobType, trustActionType, waitTime, endRotation);
        return jsi.RetValidWithMsg(msgValid);
    }

    /// <summary>
    /// Server check for a jump command. It rejects creatures that fail the general check, animals
    /// already jumping, and targets that hold a build component when the animal cannot break
    /// through constructions. On success it starts the jump directly through the static position
    /// controller instead of relying on the packet, and returns true.
    /// </summary>
    public static bool CheckNTSValidServerJump(ref NTS_CreatureJobGoToTerrainBlockInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        MoveController mc = Creature.TryGetMoveControllerOfCreature(animal);
        AITameManager.TRUST_ACTION_TYPE trustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;
        TerrainBlock terrainBlockTarget = NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit);
        
        if (!JVF.CheckCreatureGeneralValid(animal, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (animal.AnimalStatusController.IsInJump())
        {
            return false;
        }
        if (animal.AnimalStatusController.IsInActiveJump())
        {
            return false;
        }
        if (!animal.CreatureStaticPositionController.PSICreatureStaticPositionInfo.IsCanBreakThroughConstructions)
        {
            BuildComponent bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(terrainBlockTarget);
            if (bc != null)
            {
                return false;
            }
        }
        CreatureStaticPositionController cspc = Creature.TryGetStaticPositionControllerOfCreature(animal);
        cspc.NTJumpToPositionServerAnimalCommand(terrainBlockTarget, nts.WaitTime, trustActionType);

        return true;
    }

    /// <summary>
    /// Client-side counterpart of CheckNTSValidServerJump, which reports each rejection as an
    /// invalid message. An animal without a static position controller gets no jump option at all.
    /// </summary>
    static JobSelectInfo CreateJobSelectInfoAnimalCommandJump(Animal animal, TerrainBlock terrainBlockTarget, COMMAND_TYPE commandType, byte jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, float waitTime, float endRotation)
    {
        JobSelectInfo jsi = new JobSelectInfo(CreateRightJobInfo(commandType));

        if (terrainBlockTarget == null)
        {
            return jsi.RetNull();
        }
        if (terrainBlockTarget.IsWalkable == false)
        {
            return jsi.RetNull();
        }
        if (animal.CreatureStaticPositionController == null)
        {
            return jsi.RetNull();
        }

        // Connected with potential commands
        AITameManager.AnimalCommandInfoStruct tecs = AITameManager.CheckAnimalCommandInfo(animal, trustActionType, animal.NTIdentity.OwnerID, terrainBlockTarget);
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.NULL)
        {
            return jsi.RetNull();
        }

        string msgValid = GetRightMsgValid(commandType);
        string msgInValid = GetRightMsgInvalid(commandType);

        msgValid = LanguageManager.ReplaceValues(LanguageManager.GetEntry(tecs.NpcTrustAction.CommandMsg), new string[0]);
        msgInValid = LanguageManager.ReplaceValues(LanguageManager.GetEntry(tecs.NpcTrustAction.CommandMsg), new string[0]);
        jsi.JobInfo = jsi.JobInfo.GetCustomCopy(tecs.NpcTrustAction.IconCommandValid, tecs.NpcTrustAction.IconCommandInvalid);

        // Petable error messages
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.TO_LOW_ACTION_POINTS)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ACTIONPOINTS_NOTENOUGH(tecs.FullActionPoints, tecs.RequiredActionPoints));
        }
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_START)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGESTART);
        }
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_END)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGEEND);
        }
        if (tecs.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.STILL_ACTIVE)
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_ALREADY_ACTIVE + JobSelectInfo.MSG_TIMER(tecs.TimeLeft));
        }
        if (animal.AnimalStatusController.IsInJump())
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_NOT_POSSIBLE);
        }
        if (animal.AnimalStatusController.IsInActiveJump())
        {
            return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_NOT_POSSIBLE);
        }
        if (!animal.CreatureStaticPositionController.PSICreatureStaticPositionInfo.IsCanBreakThroughConstructions)
        {
            BuildComponent bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(terrainBlockTarget);
            if (bc != null)
            {
                return jsi.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_CANNOTBREAKTHROUGHFLOOR);
            }
        }

        msgValid += JobSelectInfo.MSG_ACTIONPOINTS(tecs.RequiredActionPoints);
        jsi.NTS = CreateNTS(animal, terrainBlockTarget, commandType, jobType, trustActionType, waitTime, endRotation);
        return jsi.RetValidWithMsg(msgValid);
    }

    /// <summary>
    /// Returns false for non-animals and for immobilized or dead animals. Otherwise it jumps first
    /// to a block found around the nest area, then to a block found around the nest itself,
    /// searching with RANGE_BETAS.y. If neither search succeeds, the animal jumps in place on its
    /// current block. Any jump returns true.
    /// </summary>
    public static bool AIC_AnimalHerd_CreateStaticCreatureJobDefaultNest(AIControllerAnimalHerd aiController, Creature creature, float waitTime)
    {
        Animal animal = creature as Animal;
        if (animal == null)
        {
            return false;
        }
        if (animal.AnimalStatusController.IsImmobilized() || animal.AnimalStatusController.IsDead())
        {
            return false;
        }
        TerrainBlock tb = aiController.TryGetTerrainBlockAroundNest();
        int range = aiController.RANGE_BETAS.y;
        if (tb != null)
        {
            TerrainBlock tbJump = AIAT.AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(tb, creature, range, range, 25, false);
            if (tbJump != null)
            {
                animal.CreatureStaticPositionController.NTJumpToPositionServer(tbJump, waitTime);
                return true;
            }
        }
        TerrainBlock tbNest = aiController.TryGetTerrainBlockDirectNest();
        if (tbNest != null)
        {
            TerrainBlock tbJump = AIAT.AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(tbNest, creature, range, range, 25, false);
            if (tbJump != null)
            {
                animal.CreatureStaticPositionController.NTJumpToPositionServer(tbJump, waitTime);
                return true;
            }
        }
        animal.CreatureStaticPositionController.NTJumpToPositionServer(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), waitTime);
        return true;
    }

    #endregion

    #region JobSelectInfoSquad

    /// <summary>
    /// Squad summary. The message shows the count of valid jobs and of all jobs, and the result
    /// counts as valid when at least one member job is valid.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoSquadNormal(JobSelectInfoSquad j)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfo);
        string msgValid = LanguageManager.GetEntryAndReplaceValues("colonist_job_command_squad", new string[] { j.GetValidJobs().ToString(), j.GetAllJobs().ToString(), LanguageManager.GetEntry("colonist_job_go_to_terrainblock_command") });
        return jsi.RetSquad(msgValid, j.IsAnyJobValid());
    }

    public static JobSelectInfo CreateJobSelectInfoSquadKeepWatch(JobSelectInfoSquad j)
    {
        JobSelectInfo jsi = new JobSelectInfo(JobInfoWatch);
        string msgValid = LanguageManager.GetEntryAndReplaceValues("colonist_job_command_squad", new string[] { j.GetValidJobs().ToString(), j.GetAllJobs().ToString(), LanguageManager.GetEntry("colonist_job_combatwatch_command") });
        return jsi.RetSquad(msgValid, j.IsAnyJobValid());
    }

    #endregion

    #region Helper

    /// <summary>
    /// PLAYERCOMMAND, EAT and any other unlisted value fall back to the default JobInfo.
    /// </summary>
    static JobInfo CreateRightJobInfo(COMMAND_TYPE commandType)
    {
        if (commandType == COMMAND_TYPE.NORMAL)
        {
            return JobInfo;
        }
        else if (commandType == COMMAND_TYPE.WATCH)
        {
            return JobInfoWatch;
        }
        else if (commandType == COMMAND_TYPE.FLEE)
        {
            return JobInfoFlee;
        }
        else if (commandType == COMMAND_TYPE.ANIMALCOMMAND)
        {
            return JobInfoAnimalCommand;
        }
        return JobInfo;
    }

    /// <summary>
    /// NORMAL and EAT return the literal "unknown". GetRightMsgInvalid uses the same table.
    /// </summary>
    static string GetRightMsgValid(COMMAND_TYPE commandType)
    {
        if (commandType == COMMAND_TYPE.PLAYERCOMMAND)
        {
            return LanguageManager.GetEntry("colonist_job_go_to_terrainblock_command");
        }
        else if (commandType == COMMAND_TYPE.ANIMALCOMMAND)
        {
            return LanguageManager.GetEntry("colonist_job_go_to_terrainblock_command");
        }
        else if (commandType == COMMAND_TYPE.WATCH)
        {
            return LanguageManager.GetEntry("colonist_job_combatwatch_command");
        }
        else if (commandType == COMMAND_TYPE.FLEE)
        {
            return LanguageManager.GetEntry("colonist_job_flee_command");
        }

        return "unknown";
    }

    static string GetRightMsgInvalid(COMMAND_TYPE commandType)
    {
        if (commandType == COMMAND_TYPE.PLAYERCOMMAND)
        {
            return LanguageManager.GetEntry("colonist_job_go_to_terrainblock_command");
        }
        else if (commandType == COMMAND_TYPE.ANIMALCOMMAND)
        {
            return LanguageManager.GetEntry("colonist_job_go_to_terrainblock_command");
        }
        else if (commandType == COMMAND_TYPE.WATCH)
        {
            return LanguageManager.GetEntry("colonist_job_combatwatch_command");
        }
        else if (commandType == COMMAND_TYPE.FLEE)
        {
            return LanguageManager.GetEntry("colonist_job_flee_command");
        }

        return "unknown";
    }

    #endregion

    #region NTS

    /// <summary>
    /// Normal WAY ENDLESS
    /// </summary>
    /// <param name="creature"></param>
    /// <param name="terrainBlockTarget"></param>
    /// <param name="commandType"></param>
    /// <param name="jobType"></param>
    /// <param name="waitTime"></param>
    /// <returns></returns>
    public static NTS_CreatureJobGoToTerrainBlockInit CreateNTS(Creature creature, TerrainBlock terrainBlockTarget, COMMAND_TYPE commandType, byte jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, float waitTime, float endRotation = CreatureJobGoToTerrainBlock.WAITTIME_ENDLESS, bool isAvoidFire = false)
    {
        // IsInstantForce is false, so ReInit walks the path. The endRotation default reuses the
        // value -1.
        return new NTS_CreatureJobGoToTerrainBlockInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
            CommandType = (byte)commandType,
            JobType = jobType,
            TrustActionType = (byte)trustActionType,
            WaitTime = waitTime,
            IsInstantForce = false,
            IsAvoidFire = isAvoidFire
        };
    }

    /// <summary>
    /// Instant INSTANT FORCED
    /// </summary>
    /// <param name="creature"></param>
    /// <param name="terrainBlockTarget"></param>
    /// <param name="commandType"></param>
    /// <param name="jobType"></param>
    /// <param name="waitTime"></param>
    /// <returns></returns>
    public static NTS_CreatureJobGoToTerrainBlockInit CreateNTSInstantForce(Creature creature, TerrainBlock terrainBlockTarget, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType, byte jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, object referencedObject, float waitTime, long timeStamp, float endRotation = CreatureJobGoToTerrainBlock.WAITTIME_ENDLESS)
    {
        // Marks the packet as forced, so ReInit places the creature and starts in WAIT. The
        // referenced object is stored by network ID, and IsAvoidFire keeps its default.
        return new NTS_CreatureJobGoToTerrainBlockInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFromInstantForced(creature, terrainBlockTarget, timeStamp, endRotation),
            CommandType = (byte)commandType,
            JobType = jobType,
            TrustActionType = (byte)trustActionType,
            WaitTime = waitTime,
            IsInstantForce = true,
            ReferencedObject = NTIdentityManager.GetIDOfObject(referencedObject)
        };
    }

    /// <summary>
    /// Instant but WAY
    /// </summary>
    /// <param name="creature"></param>
    /// <param name="terrainBlockTarget"></param>
    /// <param name="commandType"></param>
    /// <param name="jobType"></param>
    /// <param name="waitTime"></param>
    /// <returns></returns>
    public static NTS_CreatureJobGoToTerrainBlockInit CreateNTSInstantWay(Creature creature, TerrainBlock terrainBlockTarget, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType, byte jobType, float waitTime, long timeStamp, float endRotation = CreatureJobGoToTerrainBlock.WAITTIME_ENDLESS)
    {
        // TrustActionType, IsInstantForce, ReferencedObject and IsAvoidFire keep their defaults.
        // ReInit therefore walks the path built by ConvertFromInstantWay from the time stamp
        // instead of force-placing the creature.
        return new NTS_CreatureJobGoToTerrainBlockInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFromInstantWay(creature, terrainBlockTarget, timeStamp, endRotation),
            CommandType = (byte)commandType,
            JobType = jobType,
            WaitTime = waitTime,
        };
    }

    #endregion

    /// <summary>
    /// Mirrors Load field for field. BuildComponent is stored as its network ID and resolved again
    /// on load.
    /// </summary>
    public SaveCreatureJobGoToTerrainBlock Save()
    {
        return new SaveCreatureJobGoToTerrainBlock()
        {
            ProgressState = ProgressState,
            NTTimerCD = ntTimerCD.Save(),
            WaitTime = waitTime,
            Type = (byte)CommandType,
            JobType = JobType,
            TrustActionType = TrustActionType,
            ReferencedObject = NTIdentityManager.GetIDOfObject(BuildComponent),
            IsAvoidFire = IsAvoidFire
        };
    }
}
