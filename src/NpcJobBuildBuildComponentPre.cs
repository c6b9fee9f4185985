/*
 * Runs a job in which a colonist or an animal walks to a target terrain block, works construction
 * progress into one or more planned build components, and then builds them; in MOVE mode it
 * relocates an existing component. Static factories check a candidate component and pack the
 * creature ID, path target, component IDs and the two mode enums (as bytes) into an init struct.
 * CheckNTSValidServer checks that struct again on the server and rebuilds it, and CreateFromNTS
 * turns it into a live job through ReInit. On the server a live job moves BUILDCOMPONENT_NPCJOB →
 * BUILD_BUILDCOMPONENT_PRE → FINISHED, while the client only mirrors the walking and the progress
 * display. Components stay locked to the creature from ReInit or Load until FinishJob unlocks
 * them, and Save/Load persist the list as identity IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Colonist or animal goes to one or more planned build components and builds them, or moves an existing build component
/// </summary>
[Serializable]
public class NpcJobBuildBuildComponentPre : CreatureJob
{
    // static job info, can be used to reference from everywhere or to create a new job
    public static JobInfo NpcJobInfo = new JobInfo() { TypeJob = typeof(NpcJobBuildBuildComponentPre), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.BUILDER };
    /// <summary>
    /// Job info for animal workers. GetRightJobInfo returns it for any creature that is not an Npc,
    /// and CreateJobSelectInfo uses it for animals unless the component is movable.
    /// </summary>
    public static JobInfo NpcJobInfoAnimal = new JobInfo() { TypeJob = typeof(NpcJobBuildBuildComponentPre), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ANIMAL_BUILDER };
    /// <summary>
    /// Job info for MOVE jobs. In CreateJobSelectInfo it overrides both the Npc and the animal info
    /// whenever BuildMoveManager returns move info for the component.
    /// </summary>
    public static JobInfo NpcJobInfoMove = new JobInfo() { TypeJob = typeof(NpcJobBuildBuildComponentPre), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MOVE_BUILDCOMPONENT };

    // Progress System for Job
    public enum PROGESSSTATE
    {
        /// <summary>
        /// Walking phase: UpdateNpcJobGoingToTerrainBlock runs each update until it reports
        /// IS_READY.
        /// </summary>
        BUILDCOMPONENT_NPCJOB,
        /// <summary>
        /// Working phase: construction progress is advanced on every listed component.
        /// </summary>
        BUILD_BUILDCOMPONENT_PRE,
        /// <summary>
        /// Terminal phase. On the server it is set just before the build attempt, and
        /// FinishJobServer runs in that same update.
        /// </summary>
        FINISHED
    }

    /// <summary>
    /// If teh job is not part of a childjobtree then it can be a NORMAL type.
    /// If it is part of a ChildTree e.g. a CombatJob then it can be a FROM_COMBAT check type
    /// </summary>
    public enum CHECK_TYPE
    {
        NORMAL,
        FROM_COMBAT,
    }

    public enum TYPE
    {
        BUILD,
        MOVE
    }

    /// <summary>
    /// FROM_COMBAT makes CheckNTSValidServer use the creature check that ignores combat. It also
    /// marks an Npc as unarmed in combat between ReInit and FinishJob.
    /// </summary>
    public CHECK_TYPE CheckType;
    /// <summary>
    /// MOVE adds an enemy-distance check on every server update and passes a move flag to the final
    /// build call for Npcs.
    /// </summary>
    public TYPE Type;
    /// <summary>
    /// Every entry is resolved from a network identity ID and the ID order is kept, so index 0 is
    /// always the primary component. Its progress drives the UI, its title fills the description,
    /// and it is the first argument of the build call.
    /// </summary>
    public List<BuildComponentPre> BuildComponentsPre = new List<BuildComponentPre>();
    public PROGESSSTATE ProgressState;
    /// <summary>
    /// Cooldown that gates the final validity recheck before building; ReInit calls SetMax on it
    /// and Load restores its saved state.
    /// </summary>
    public NTTimerCoolDown NTTimerRecheckBuild = new NTTimerCoolDown(1500);

    /// <summary>
    /// Used only for MOVE jobs, with radius 10 around component 0, in CheckSererValid.
    /// </summary>
    public AISF.AISF_EnemyDistChecker AISF_EnemyDistChecker = new AISF.AISF_EnemyDistChecker() ;

    public NpcJobBuildBuildComponentPre() : base()
    {
    }

    /// <summary>
    /// Sets up a fresh job from a network init struct: base job and path first, then the modes, the
    /// component list and locks, the recheck timer, the icon and the combat flag.
    /// </summary>
    protected void ReInit(Creature creature, NTS_NpcJobBuildBuildComponentPreInit nts)
    {
        base.ReInit(creature, GetRightJobInfo(creature));

        InitNTSAndPath(nts.NTS_NpcJobNpcInit);

        this.CheckType = (CHECK_TYPE)nts.CheckType; ;
        this.Type = (TYPE)nts.Type; ;

        for (int i = 0; i < nts.NTIdentitysIDBuildComponent.Length; i++)
        {
            // Resolves each ID in order, so the first ID in the struct becomes the primary
            // component.
            BuildComponentsPre.Add(NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTIdentitysIDBuildComponent[i]));
        }

        // Locks every component that is not destroyed to this creature and its owner; FinishJob
        // releases them with LockList(false).
        LockList(true);

        NTTimerRecheckBuild.SetMax();


        SetIconByType();

        // Pairs with the reset at the end of FinishJob, so the unarmed-in-combat state lasts
        // exactly as long as a FROM_COMBAT job.
        if (CurrentNpc != null && CheckType == CHECK_TYPE.FROM_COMBAT)
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(true);
    }

    /// <summary>
    /// Restores a saved job. It rebuilds the component list from the saved IDs, locks the
    /// components again, and reopens the progress UI if the job was saved mid-work.
    /// </summary>
    public void Load(SaveNpcJobBuildBuildComponentPre save)
    {
        this.ProgressState = save.ProgressState;

        this.CheckType = save.CheckType;
        this.Type = save.Type;

        foreach (var item in save.BuildComponentsPre)
        {
            BuildComponentsPre.Add(NTIdentityManager.GetObjectAs<BuildComponentPre>(item));
        }

        LockList(true);

        // Only the working phase shows a progress panel; a job saved while walking gets its panel
        // when it reaches IS_READY.
        if (this.ProgressState == PROGESSSTATE.BUILD_BUILDCOMPONENT_PRE)
        {
            if(CurrentNpc != null)
            {
                SetIconByType();
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
            }
            else if(CurrentAnimal != null)
            {
                // Animals get their icon through TryReInitWorkIcon here, because SetIconByType
                // returns early for anything that is not an Npc.
                CurrentAnimal.TryReInitWorkIcon(MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfoAnimal.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfoAnimal.NpcJobIconType).SpriteInvalid);
                CurrentAnimal.TryReInitWorkPanelTrue(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
            }
            
        }

        // The recheck timer keeps its saved state, so a job that was waiting on the cooldown does
        // not start it over.
        NTTimerRecheckBuild.Load(save.NTTimerRecheckBuild);
    }

    /// <summary>
    /// Picks the job info from the creature kind and Type: an Npc gets BUILD or MOVE info, anything
    /// else gets the animal info. The last return is reached only by an Npc whose Type is neither
    /// value.
    /// </summary>
    JobInfo GetRightJobInfo(Creature creature)
    {
        if (creature is Npc)
        {
            if (Type == TYPE.BUILD)
                return NpcJobInfo;
            else if (Type == TYPE.MOVE)
                return NpcJobInfoMove;
        }
        else
            return NpcJobInfoAnimal;

        return NpcJobInfo;
    }

    //--------------------------------------------
    // Main-Logic

    void SetIconByType()
    {
        // Only Npcs have the UIIconWorkProgressPanelScript; animals get their icons through the
        // Try… methods.
        if (CurrentNpc == null)
            return;

        if(Type == TYPE.MOVE)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfoMove.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfoMove.NpcJobIconType).SpriteInvalid);
        }
        else
            CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfo.NpcJobIconType).SpriteInvalid);
    }

    /// <summary>
    /// Destroyed components are skipped. The lock is taken in the name of CurrentCreature and its
    /// owner ID, so CurrentCreature must be set before the first call.
    /// </summary>
    void LockList(bool isLocked)
    {
        foreach (var item in BuildComponentsPre)
        {
            if (!BMF.IsBCDestroyed(item))
                item.SetLockedNT(CurrentCreature, isLocked, CurrentCreature.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Chooses a localisation key by Type and phase and fills it with component 0's title.
    /// FINISHED, or a job that is invalid on the client, returns null.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid)
            return null;

        if (Type == TYPE.BUILD)
        {
            if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_build_blueprint00"), BuildComponentsPre[0].ItemBuildComponent.PSIItem.Title);
            }
            else if (ProgressState == PROGESSSTATE.BUILD_BUILDCOMPONENT_PRE)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_build_blueprint01"), BuildComponentsPre[0].ItemBuildComponent.PSIItem.Title);
            }
        }
        else if(Type == TYPE.MOVE)
        {
            if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_move_buildcomponent00"), BuildComponentsPre[0].ItemBuildComponent.PSIItem.Title);
            }
            else if (ProgressState == PROGESSSTATE.BUILD_BUILDCOMPONENT_PRE)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_move_buildcomponent01"), BuildComponentsPre[0].ItemBuildComponent.PSIItem.Title);
            }
        }

        return null;
    }

    /// <summary>
    /// Server tick. The phases are checked with separate ifs, not else-if, so several steps can
    /// happen in one call. Reaching IS_READY starts work in the same tick, and a successful recheck
    /// builds and finishes in that tick too.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();

        // every time

        if (!CheckSererValid())
            return;

        // CheckSererValid has already ended the job if it returned false, so the update stops
        // before touching the phases.
        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            // IS_INVALID stops this tick. Any status other than IS_READY falls through, and the
            // next phase check then does nothing because the state has not changed.
            STATUS_PROGRESSSTATE statusProgressState = UpdateNpcJobGoingToTerrainBlock();
            if (statusProgressState == STATUS_PROGRESSSTATE.IS_INVALID)
                return;
            else if (statusProgressState == STATUS_PROGRESSSTATE.IS_READY)
            {
                if(CurrentNpc != null)
                {
                    // Registers the creature as a worker on all components, then opens the panel
                    // at component 0's current progress. FinishJob undoes the registration if the
                    // job ends before FINISHED.
                    NpcAttributeManager.NTProgressControllerAddWorkerBuildComponentsPreServer(CurrentNpc, BuildComponentsPre, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_PRE);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
                }
                else if(CurrentAnimal != null)
                {
                    NpcAttributeManager.NTProgressControllerAddWorkerBuildComponentsPreServer(CurrentAnimal, BuildComponentsPre, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_PRE);
                    CurrentAnimal.TryReInitWorkPanelTrue(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
                }
                
                ProgressState = PROGESSSTATE.BUILD_BUILDCOMPONENT_PRE;
            }
        }

        if (ProgressState == PROGESSSTATE.BUILD_BUILDCOMPONENT_PRE)
        {
            // Components are advanced in list order, and the loop returns at the first one that is
            // not yet ready. With three components, if the first reports false, the second and
            // third get no update that tick.
            foreach (var item in BuildComponentsPre)
            {
                bool isReady = false;
                if (CurrentNpc != null)
                {
                    isReady = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressServer(item.NTProgressController, NTTimeManager.NTTimeGame);
                    // The fill amount always shows component 0, not the item being updated.
                    CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
                }
                else if (CurrentAnimal != null)
                {
                    isReady = CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressServer(item.NTProgressController, NTTimeManager.NTTimeGame);
                    CurrentAnimal.TryReInitWorkSetFillAmount(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
                }

                if (!isReady)
                    return;
            }

            // recheck if all is ok
            NTTimerRecheckBuild.Update();
            // Even after every component is ready, the build waits until the recheck cooldown has
            // finished; each earlier tick returns here.
            if (!NTTimerRecheckBuild.IsFinished())
                return;

            // One invalid component just returns. The job stays in the working phase and the check
            // runs again on a later tick.
            foreach (var item in BuildComponentsPre)
            {
                bool isValid = BuildStructureManager.IsBuildBuildComponentValid(item);
                if (!isValid)
                    return;
            }

            // all ready -> build
            ProgressState = PROGESSSTATE.FINISHED;

            // The state is already FINISHED at this point, so FinishJob will not remove the worker
            // registration, whatever the build result.
            bool isFinalyBuild = false;
            if(CurrentNpc != null)
            {
                // Npcs pass the MOVE flag to the build call; the animal call below passes no flag.
                isFinalyBuild = BuildStructureManager.TryBuildBuildComponentsServer(BuildComponentsPre[0], BuildComponentsPre, CurrentNpc, Type == TYPE.MOVE ? true : false);
            }
            else if(CurrentAnimal != null)
            {
                isFinalyBuild = BuildStructureManager.TryBuildBuildComponentsServer(BuildComponentsPre[0], BuildComponentsPre, CurrentAnimal);
            }

            // A failed build ends the job with BUILD_FAILED instead of a normal finish reason.
            if (!isFinalyBuild)
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_BUILD_FAILED);
        }

        // Reached in the same tick as the build attempt, because FINISHED was set just above.
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
        }
    }

    /// <summary>
    /// For MOVE jobs it ends the job with ENEMIES_IN_NEAR when the distance checker fails within
    /// radius 10 of component 0's position, and returns false. BUILD jobs always pass.
    /// </summary>
    private bool CheckSererValid()
    {
        if(Type == TYPE.MOVE)
        {
            bool ret =  AISF_EnemyDistChecker.IsValidServer(CurrentCreature, BuildComponentsPre[0].transform.position, 10);
            if (!ret)
            {
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_ENEMIES_IN_NEAR);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Client tick. It repeats the walking transition and the progress display but never builds and
    /// never sets FINISHED; the job ends only when the server finishes it.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();

        // every time
        if (CheckClientInvalid())
            return;

        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            STATUS_PROGRESSSTATE statusProgressState = UpdateNpcJobGoingToTerrainBlock();
            if (statusProgressState == STATUS_PROGRESSSTATE.IS_INVALID)
                return;
            else if (statusProgressState == STATUS_PROGRESSSTATE.IS_READY)
            {
                if(CurrentNpc != null)
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
                else if(CurrentAnimal != null)
                    CurrentAnimal.TryReInitWorkPanelTrue(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
                // The client makes its own phase change so the panel appears without waiting for
                // the server.
                ProgressState = PROGESSSTATE.BUILD_BUILDCOMPONENT_PRE;
            }
        }

        if (ProgressState == PROGESSSTATE.BUILD_BUILDCOMPONENT_PRE)
        {
            if (CurrentNpc != null)
            {
                foreach (var item in BuildComponentsPre)
                {
                    // Unlike the server loop, the client updates every component each tick and
                    // never stops early.
                    CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressClient(item.NTProgressController, NTTimeManager.NTTimeGame);
                }
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
            }
            else if (CurrentAnimal != null)
            {
                foreach(var item in BuildComponentsPre)
                {
                    CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressClient(item.NTProgressController, NTTimeManager.NTTimeGame);
                }
                CurrentAnimal.TryReInitWorkSetFillAmount(BuildComponentsPre[0].NTProgressController.GetProgressValue01());
            }
        }

        if (ProgressState == PROGESSSTATE.FINISHED)
        {
        }
    }

    /// <summary>
    /// Any destroyed component marks the job invalid on the client before the base check decides.
    /// The early return skips the scan once the job is already invalid.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (IsClientInvalid)
            return true;

        foreach (var item in BuildComponentsPre)
        {
            if(BMF.IsBCDestroyed(item))
                SetIsClientInvalid();
        }

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Tears the job down: hides the work panel, removes the worker registration if the build was
    /// never attempted, clears the construction speed module, unlocks the components and resets the
    /// combat flag.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);

        if (CurrentNpc != null)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();

            // Worker registration is server-side, so only the server removes it, and only when
            // ProgressState never reached FINISHED.
            if (ProgressState != PROGESSSTATE.FINISHED && NTSettings.IsServer())
            {
                NpcAttributeManager.NTProgressControllerRemoveWorkerBuildComponentsPreServer(CurrentNpc, BuildComponentsPre, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_PRE);
            }

            CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.Clear();
        }
        else if(CurrentAnimal != null)
        {
            CurrentAnimal.TryReInitWorkPanelFalse();

            if (ProgressState != PROGESSSTATE.FINISHED && NTSettings.IsServer())
            {
                NpcAttributeManager.NTProgressControllerRemoveWorkerBuildComponentsPreServer(CurrentAnimal, BuildComponentsPre, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_PRE);
            }

            CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.Clear();
        }

        // Runs after the creature-specific cleanup and after the base finish, and releases the
        // locks taken in ReInit or Load.
        LockList(false);

        if (CurrentNpc != null && CheckType == CHECK_TYPE.FROM_COMBAT)
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(false);
    }

    /// <summary>
    /// Checks the components in order, and the first failure decides the result: destroyed →
    /// DESTROYED, any structural check → NOT_STABLE. Null means every component passed.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        foreach (var item in BuildComponentsPre)
        {
            if (BMF.IsBCDestroyed(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;

            if (!BMF.NJIsBuildComponentValidAsConstructionFloor(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE;

            if (!BMF.NJIsBuildComponentValidAsConstructionWall(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE;

            if (!BMF.NJIsBuildComponentPreValidAsDoorFrame(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE;

            if (!BMF.NJIsBuildComponentPreValidAsDoor(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE;

            if (!BMF.NJIsBuildComponentPreValidAsWindow(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE;

            if (!BMF.NJIsBuildComponentPreValidAsLP(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE;

            if (!BMF.NJIsBuildComponentPreStable(item))
                return JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE;
        }

        return null;
    }

    //-----------------
    // JobStatic

    public static NpcJobBuildBuildComponentPre CreateFromNTS(NTS_NpcJobBuildBuildComponentPreInit nts)
    {
        // Resolves the creature and ends its current job with the transmitted finish reason before
        // the new job is initialised and installed. The old job's cleanup therefore runs before
        // ReInit locks the new components.
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
        creatureJobController.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        NpcJobBuildBuildComponentPre npcJobBu = new NpcJobBuildBuildComponentPre();
        npcJobBu.ReInit(creature, nts);
        creatureJobController.SetNewNpcJob(npcJobBu, null);

        return npcJobBu;
    }

    /// <summary>
    /// Scratch list reused by CreateJobSelectInfoMulti and cleared at the start of each call.
    /// </summary>
    static List<TerrainBlock> terrainBlocksSorounding = new List<TerrainBlock>();

    /// <summary>
    /// AI entry for Npcs: asks the build planner for candidates near the Npc's current block and
    /// returns the first valid selection. It uses the FROM_COMBAT check type and skips the plant
    /// and fire checks.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAIServer(Npc npc)
    {
        List<BuildComponentPre> ret = MainManager.BuildingManager.BuildPreManager.TryCreateForNpcJobBuildBuildComponentPre(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID, false);
        foreach (var item in ret)
        {
            JobSelectInfo jobSelectInfo = NpcJobBuildBuildComponentPre.CreateJobSelectInfo(npc, item, false, CHECK_TYPE.FROM_COMBAT);
            if (!jobSelectInfo.IsNull && jobSelectInfo.IsValid)
                return jobSelectInfo;
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// AI entry for animals with one given component; same FROM_COMBAT check type and no plant or
    /// fire check.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAIServer(Animal animal, BuildComponentPre buildComponentPre)
    {
        JobSelectInfo ret = NpcJobBuildBuildComponentPre.CreateJobSelectInfo(animal, buildComponentPre, false, CHECK_TYPE.FROM_COMBAT);
        if (!ret.IsNull && ret.IsValid)
            return ret;
        
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Groups a foundation or roof with matching neighbours into one BUILD job. The primary
    /// component comes first, followed by neighbours around its block with the same item and the
    /// same progress value, up to MAX_CONSTRUCTIONS_FR_PER_BUILD in total; with a limit of 4, that
    /// is the primary plus at most three neighbours.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoMulti(Npc npc, BuildComponentPre buildComponentPre, CHECK_TYPE checkType = CHECK_TYPE.NORMAL)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);

        // Only foundations and roofs can be grouped; every other type returns a null selection.
        if (buildComponentPre == null || (!(buildComponentPre is BuildComponentPreFoundation) && !(buildComponentPre is BuildComponentPreRoof)))
            return jobSelectInfo.RetNull();

        if (!CheckBuildCompnentPreMulti(npc, buildComponentPre))
            return jobSelectInfo.RetNull();

        List<BuildComponentPre> buildComponentsPre = new List<BuildComponentPre>();
        buildComponentsPre.Add(buildComponentPre);
        // The count already includes the primary component, so the limit covers the whole group.
        int count = 1;

        // add other builds around base template
        terrainBlocksSorounding.Clear();
        // The neighbour candidates are the blocks TF returns at radius 1 around the primary's
        // block, copied into the shared scratch list.
        List<TerrainBlock> terrainBlocksInYRadius = TF.GetTerrainBlocksInYRadiusBorder(buildComponentPre.TerrainBlock, 1);
        foreach (var item in terrainBlocksInYRadius)
            terrainBlocksSorounding.Add(item);

        // check if there are possible buildings around
        foreach (var item in terrainBlocksSorounding)
        {
            // The limit is checked before each addition, so the list never grows past it.
            if (count >= npc.NpcAttributeController.NpcTraitController.MAX_CONSTRUCTIONS_FR_PER_BUILD)
                break;

            BuildComponentPre otherBuildComponentPre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(item);

            if (otherBuildComponentPre == null)
                continue;

            // Skips the primary itself, different build items, and any component at a different
            // progress value, so that the grouped components start from the same progress.
            if (otherBuildComponentPre == buildComponentPre ||
                otherBuildComponentPre.ItemBuildComponent != buildComponentPre.ItemBuildComponent ||
                otherBuildComponentPre.NTProgressController.GetProgressValue() != buildComponentPre.NTProgressController.GetProgressValue())
                continue;

            if (!CheckBuildCompnentPreMulti(npc, otherBuildComponentPre))
                continue;

            buildComponentsPre.Add(otherBuildComponentPre);
            count++;
        }

        float endRotation = -1;
        // The walk target and end rotation come from the primary component only.
        TerrainBlock terrainBlockTarget = buildComponentPre.GetValidTerrainBlockForNpcBuild(npc, ref endRotation);

        if (terrainBlockTarget == null)
            return jobSelectInfo.RetNull();

        jobSelectInfo.NTS = CreateNTS(npc, TYPE.BUILD, checkType, buildComponentsPre, terrainBlockTarget, endRotation);

        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// The same gates as CreateJobSelectInfo, but it returns a plain bool and no message. It leaves
    /// out the battlement check and always tests the plant and fire blocks.
    /// </summary>
    static bool CheckBuildCompnentPreMulti(Npc npc, BuildComponentPre buildComponentPre)
    {
        if (!JVF.CheckOwnerNTCoop((Creature)npc, buildComponentPre, ref JVF.DEAD_INVALID))
            return false;

        bool isFloorValid = BMF.NJIsBuildComponentValidAsConstructionFloor(buildComponentPre);
        bool isWallValid = BMF.NJIsBuildComponentValidAsConstructionWall(buildComponentPre);
        bool isFrameValid = BMF.NJIsBuildComponentPreValidAsDoorFrame(buildComponentPre);
        bool isDoor = BMF.NJIsBuildComponentPreValidAsDoor(buildComponentPre);
        bool isWindow = BMF.NJIsBuildComponentPreValidAsWindow(buildComponentPre);
        bool isPowerCable = BMF.NJIsBuildComponentPreValidAsPowerCable(buildComponentPre);
        bool isLP = BMF.NJIsBuildComponentPreValidAsLP(buildComponentPre);
        bool isStable = BMF.NJIsBuildComponentPreStable(buildComponentPre);

        if (!isFloorValid || !isWallValid || !isFrameValid || !isDoor || !isWindow || !isPowerCable || !isLP || !isStable)
            return false;

        if (buildComponentPre.ProgressLockInNpcProgress.IsLocked())
            return false;

        if (!buildComponentPre.IsReadyForBuild())
            return false;

        if (buildComponentPre.IsBlockedByItemContainer() != null)
            return false;

        if (buildComponentPre.IsBlockedByTerrainPlant() != null)
            return false;

        if (buildComponentPre.IsBlockedByFireBlock() != null)
            return false;

        float endRotation = -1;
        TerrainBlock terrainBlockTarget = buildComponentPre.GetValidTerrainBlockForNpcBuild(npc, ref endRotation);
        if (terrainBlockTarget == null)
            return false;

        return true;
    }

    static List<BuildComponentPre> buildComponentsPreValid = new List<BuildComponentPre>();
    /// <summary>
    /// Server check of a received init struct. It resolves the component IDs and picks the creature
    /// check by check type, then validates each component, the MOVE conditions and the path. On
    /// success it rebuilds nts from the resolved list, keeping the received path target and end
    /// rotation.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobBuildBuildComponentPreInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        // Shared scratch list, cleared here on every call.
        buildComponentsPreValid.Clear();

        foreach (var item in nts.NTIdentitysIDBuildComponent)
        {
            buildComponentsPreValid.Add(NTIdentityManager.GetObjectAs<BuildComponentPre>(item));
        }

        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        TYPE type = (TYPE)nts.Type;

        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid))
                return false;
        }
        else
        {
            if (!JVF.CheckCreatureGeneralValidIgnoreCombat(creature, ownerID, nts.GetType(), ref invalid))
                return false;
        }

        foreach (var item in buildComponentsPreValid)
        {
            if (!JVF.CheckBuildComponentValidNTCoop(creature, item, ref invalid, true))
                return false;

            if (!JVF.CheckBuildBuildComponentValid(item, ref invalid))
                return false;
        }

        if(type == TYPE.MOVE)
        {
            // MOVE needs a component 0 for the move info, health and enemy checks below.
            if(buildComponentsPreValid.Count == 0)
                return false;

            BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(buildComponentsPreValid[0]);
            if (buildMoveInfo == null)
                return false;

            if (!buildMoveInfo.BuildComponent.BuildComponentStatusController.IsMaxHealth())
                return false;

            // Radius 10 around component 0's block index, the same radius used by the per-tick
            // enemy check in CheckSererValid.
            bool enemyNear = AISF.CheckEnemiesNearby(creature.NTIdentity.OwnerID, buildComponentsPreValid[0].TerrainBlock.TerrainBlockIndex, 10);
            if (enemyNear)
                return false;

            if(BuildMoveManager.IsTurretOnTarget(buildMoveInfo.BuildComponent))
                return false;
        }

        // The path init must be valid for the creature's move controller before the struct is
        // rebuilt.
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid))
            return false;

        // nts is passed by ref and replaced, so the caller receives the rebuilt struct.
        nts = CreateNTS(creature, type, checkType, buildComponentsPreValid, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Builds a job selection for one component, for player commands or AI. It picks the job info
    /// (Npc, animal, or MOVE when the component is movable) and returns the first failed check with
    /// a localised reason. A selection that passes every check carries a single-component init
    /// struct.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Creature creature, BuildComponentPre buildComponentPre, bool isCheckPlant, CHECK_TYPE checkType = CHECK_TYPE.NORMAL)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);

        if (creature is Animal)
        {
            jobSelectInfo = new JobSelectInfo(NpcJobInfoAnimal);
        }
        BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(buildComponentPre);
        // The mode comes only from whether BuildMoveManager has move info for this component.
        TYPE Type = buildMoveInfo == null ? TYPE.BUILD : TYPE.MOVE;
        if (Type == TYPE.MOVE)
        {
            jobSelectInfo = new JobSelectInfo(NpcJobInfoMove);
        }

        if (buildComponentPre == null)
            return jobSelectInfo.RetNull();

        string name = buildComponentPre.ItemBuildComponent.PSIItem.Title;
        string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry(Type == TYPE.MOVE ? "colonist_job_move_construction_command" : "colonist_job_build_construction_command"), name);
        string msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry(Type == TYPE.MOVE ? "colonist_job_move_construction_command" : "colonist_job_build_construction_command"), name);

        if (!JVF.CheckOwnerNTCoop(creature, buildComponentPre, ref JVF.DEAD_INVALID))
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        bool isFloorValid = BMF.NJIsBuildComponentValidAsConstructionFloor(buildComponentPre);
        bool isWallValid = BMF.NJIsBuildComponentValidAsConstructionWall(buildComponentPre);
        bool isFrameValid = BMF.NJIsBuildComponentPreValidAsDoorFrame(buildComponentPre);
        bool isDoor = BMF.NJIsBuildComponentPreValidAsDoor(buildComponentPre);
        bool isWindow = BMF.NJIsBuildComponentPreValidAsWindow(buildComponentPre);
        bool isPowerCable = BMF.NJIsBuildComponentPreValidAsPowerCable(buildComponentPre);
        bool isLP = BMF.NJIsBuildComponentPreValidAsLP(buildComponentPre);
        bool isStable = BMF.NJIsBuildComponentPreStable(buildComponentPre);
        bool isBattlement = BMF.NJIsBuildComponentPreValidAsBattlement(buildComponentPre);

        // MOVE-only checks come before the structural ones, so a damaged component, nearby enemies
        // or a turret on the target are reported first.
        if(Type == TYPE.MOVE)
        {
            if(!buildMoveInfo.BuildComponent.BuildComponentStatusController.IsMaxHealth())
                return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_MOVEBUILDCOMPONENT_DAMAGED, JVF.INVALID.UNKNOWN);

            bool enemyNear = AISF.CheckEnemiesNearby(creature.NTIdentity.OwnerID, buildComponentPre.TerrainBlock.TerrainBlockIndex, 10);
            if (enemyNear)
                return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_ENEMIES_IN_NEAR, JVF.INVALID.UNKNOWN);

            if (BuildMoveManager.IsTurretOnTarget(buildMoveInfo.BuildComponent))
                return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_NOT_POSSIBLE, JVF.INVALID.UNKNOWN);
        }

        // Every structural check must pass, including battlement, which the multi and server
        // checks do not test.
        if (!isFloorValid || !isWallValid || !isFrameValid || !isDoor || !isWindow || !isPowerCable || !isLP || !isStable || !isBattlement)
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_NOT_STABLE, JVF.INVALID.UNKNOWN);

        // The reason names the object that currently holds the progress lock.
        if (buildComponentPre.ProgressLockInNpcProgress.IsLocked())
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_USED(buildComponentPre.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        if (!buildComponentPre.IsReadyForBuild())
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_NOT_PREPARED, JVF.INVALID.UNKNOWN);

        if (buildComponentPre.IsBlockedByItemContainer() != null)
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_BLOCKED, JVF.INVALID.UNKNOWN);

        // Plant and fire blocks are tested only when isCheckPlant is true; the AI callers pass
        // false.
        if (buildComponentPre.IsBlockedByTerrainPlant() != null && isCheckPlant)
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_BLOCKED, JVF.INVALID.IS_BLOCKED_BY_PLANT);

        if (buildComponentPre.IsBlockedByFireBlock() != null && isCheckPlant)
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_BLOCKED, JVF.INVALID.IS_BLOCKED_BY_FIREBLOCK);

        float endRotation = -1;
        // Fails with a no-path reason when the component offers no terrain block the creature can
        // build from.
        TerrainBlock terrainBlockTarget = buildComponentPre.GetValidTerrainBlockForNpcBuild(creature, ref endRotation);
        if (terrainBlockTarget == null)
            return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        // A single-component struct; grouped jobs come from CreateJobSelectInfoMulti through the
        // list overload.
        jobSelectInfo.NTS = CreateNTS(creature, Type, checkType, buildComponentPre, terrainBlockTarget, endRotation);

        return jobSelectInfo.RetValidWithMsg(msg);
    }

    /// <summary>
    /// Packs one component into an ID array of length 1. The enums are stored as bytes, and ReInit
    /// and CheckNTSValidServer cast them back.
    /// </summary>
    public static NTS_NpcJobBuildBuildComponentPreInit CreateNTS(Creature creature, TYPE type, CHECK_TYPE checkType, BuildComponentPre buildComponentPre, TerrainBlock terrainBlockTarget, float endRotation)
    {
        NTS_NpcJobBuildBuildComponentPreInit nts = new NTS_NpcJobBuildBuildComponentPreInit();
        nts.NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation);


        nts.NTIdentitysIDBuildComponent = new int[1] { buildComponentPre.NTIdentity.ID };
        nts.CheckType = (byte)checkType;
        nts.Type = (byte)type;

        return nts;
    }

    /// <summary>
    /// Copies the IDs in list order, so index 0 stays the primary component after ReInit resolves
    /// them.
    /// </summary>
    public static NTS_NpcJobBuildBuildComponentPreInit CreateNTS(Creature creature, TYPE type, CHECK_TYPE checkType, List<BuildComponentPre> buildComponentsPre, TerrainBlock terrainBlockTarget, float endRotation)
    {
        NTS_NpcJobBuildBuildComponentPreInit nts = new NTS_NpcJobBuildBuildComponentPreInit();
        nts.NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation);
        nts.NTIdentitysIDBuildComponent = new int[buildComponentsPre.Count];
        for (int i = 0; i < buildComponentsPre.Count; i++)
        {
            nts.NTIdentitysIDBuildComponent[i] = buildComponentsPre[i].NTIdentity.ID;
        }
        nts.CheckType = (byte)checkType;
        nts.Type = (byte)type;

        return nts;
    }

    /// <summary>
    /// Locks or unlocks the listed components straight from an init struct before any job object
    /// exists. The creature is resolved as an Npc, and components that do not resolve are skipped.
    /// </summary>
    public static void LockNTS(NTS_NpcJobBuildBuildComponentPreInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        foreach (var item in nts.NTIdentitysIDBuildComponent)
        {
            BuildComponentPre buildComponentPre = NTIdentityManager.GetObjectAs<BuildComponentPre>(item);
            if(buildComponentPre != null)
                buildComponentPre.SetLockedNT(npc, isLock, npc.NTIdentity.OwnerID);
        }
    }

    //-------------------------------------
    // Save
    public SaveNpcJobBuildBuildComponentPre Save()
    {
        // Components are saved as identity IDs, not references; Load resolves them again through
        // NTIdentityManager in the same order.
        SaveNpcJobBuildBuildComponentPre ret = new SaveNpcJobBuildBuildComponentPre() { ProgressState = ProgressState, NTTimerRecheckBuild = NTTimerRecheckBuild.Save(), CheckType = CheckType, Type = Type };

        foreach (var item in BuildComponentsPre)
        {
            ret.BuildComponentsPre.Add(item.NTIdentity.ID);
        }
        return ret;
    }
}
