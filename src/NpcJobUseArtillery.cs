/*
 * Runs an NPC job that walks the creature to a terrain block beside an artillery build component,
 * turns the artillery if needed and then uses it; for the RELOAD_AND_ORIENTATE type the job ends
 * once the artillery reports it is reloaded. Static factories check the artillery (owner, lock,
 * reachable block, ammo, power, burn state) and pack an init message. CheckNTSValidServer
 * re-validates that message on the server, and CreateFromNTS builds the job and installs it on the
 * NPC. The artillery stays locked to the NPC from ReInit or Load until FinishJob. The server
 * update drives the state machine, while the client update only follows the path.
 */
using UnityEngine;
using System;


public class NpcJobUseArtillery : CreatureJob
{
    /// <summary>
    /// Both infos share the same job type and differ only in icon; CreateJobSelectInfoReload uses
    /// the second one.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo { TypeJob = typeof(NpcJobUseArtillery), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ATTACK_RANGE };
    public static JobInfo NpcJobInfoReload = new JobInfo { TypeJob = typeof(NpcJobUseArtillery), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ARTILLERY_RELOAD };

    public enum PROGESSSTATE
    {
        GOINGTO_TERRAINBLOCK,
        ORIENTATE_ARTILLERY,
        USE_ARTILLERY,
        FINISHED
    }

    public enum TYPE
    {
        USE,
        RELOAD_AND_ORIENTATE
    }

    public BuildComponentArtillery BuildComponentArtillery;
    public TerrainBlock TerrainBlockTarget;
    public NpcJobUseArtillery.TYPE Type;
    /// <summary>
    /// Every new job starts by walking; UpdatePositionFromNTS also resets to this state.
    /// </summary>
    public NpcJobUseArtillery.PROGESSSTATE ProgressState = NpcJobUseArtillery.PROGESSSTATE.GOINGTO_TERRAINBLOCK;

    /// <summary>
    /// Requires NpcJobInfo and the init message's path to be applied by the base calls before the
    /// build component and target block are resolved.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobUseArtilleryInit nts)
    {
        base.ReInit(npc, NpcJobUseArtillery.NpcJobInfo);
        InitNTSAndPath(nts.NTS_NpcJobNpcInit);

        BuildComponentArtillery = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(nts.NTIdentityIDBuildComponent);
        Type = (NpcJobUseArtillery.TYPE)nts.Type;

        if (BuildComponentArtillery != null)
        {
            // Locks the artillery under the NPC's owner so CreateJobSelectInfoUse and
            // CreateJobSelectInfoReload reject it for anyone else until FinishJob unlocks it.
            BuildComponentArtillery.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
            PlayerBuildComponentController.TryReInitBuildComponent(BuildComponentArtillery);
        }
        TerrainBlockTarget = NTS_TerrainBlock.ConvertToBlock(nts.TerrainBlockTarget); //sync

        // The NPC counts as unarmed in combat while it mans the gun; FinishJob switches this back.
        if (CurrentNpc != null)
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(true);
    }

    /// <summary>
    /// Expects CurrentNpc and the saved build component to resolve, since both are dereferenced
    /// here without a null check.
    /// </summary>
    public void Load(SaveNpcJobUseArtillery save)
    {
        ProgressState = save.ProgressState;
        Type = save.Type;
        this.BuildComponentArtillery = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(save.SaveNTIdentityBuildComponent.ID);
        this.BuildComponentArtillery.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        this.TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
    }

    public override string GetDescriptionFromJob()
    {
        // Returns no text once the client side has marked the job invalid, and also for the
        // FINISHED state.
        if (IsClientInvalid)
            return null;

        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_use_artillery00"), BuildComponentArtillery.ItemBuildComponent.PSIItem.Title);
        else if (ProgressState == PROGESSSTATE.ORIENTATE_ARTILLERY)
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_use_artillery01"), BuildComponentArtillery.ItemBuildComponent.PSIItem.Title);
        else if (ProgressState == PROGESSSTATE.USE_ARTILLERY)
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_use_artillery02"), BuildComponentArtillery.ItemBuildComponent.PSIItem.Title);
        return null;
    }

    /// <summary>
    /// The ifs run in sequence, not as else-if, so one call can pass through several states. For
    /// example, a RELOAD_AND_ORIENTATE job that arrives at an already oriented and reloaded gun
    /// goes to USE_ARTILLERY and then FINISHED, and is finished in that same call.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();
        if (!CheckValidServer())
            return;

        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
        {
            JobBase.STATUS_PROGRESSSTATE status = base.UpdateNpcJobGoingToTerrainBlock();
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
                return;

            if (status == JobBase.STATUS_PROGRESSSTATE.IS_READY)
            {
                // On arrival, an already aligned gun starts firing at once; otherwise the server
                // orders a turn and the job waits in ORIENTATE_ARTILLERY.
                if (BuildComponentArtillery.IsOrientationFinished())
                {
                    BuildComponentArtillery.SendNTStartUsingServer();
                    ProgressState = PROGESSSTATE.USE_ARTILLERY;
                }
                else
                {
                    BuildComponentArtillery.SendNTChangeOrientationServer(true);
                    ProgressState = PROGESSSTATE.ORIENTATE_ARTILLERY;
                }
            }
        }

        if (ProgressState == PROGESSSTATE.ORIENTATE_ARTILLERY && BuildComponentArtillery.IsOrientationFinished())
        {
            BuildComponentArtillery.SendNTStartUsingServer();
            ProgressState = PROGESSSTATE.USE_ARTILLERY;
        }
        // A USE job never leaves USE_ARTILLERY here; it runs until something else finishes it,
        // such as CheckValidServer.
        if (ProgressState == PROGESSSTATE.USE_ARTILLERY && Type == TYPE.RELOAD_AND_ORIENTATE && BuildComponentArtillery.IsReloaded())
            ProgressState = PROGESSSTATE.FINISHED;

        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JobBase.JOB_FINISHREASON_FINISHED);
        }
    }

    /// <summary>
    /// Checks destroyed before burned, so a destroyed gun reports
    /// JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED even if it is also burned.
    /// </summary>
    private bool CheckValidServer()
    {
        if (BMF.IsBCDestroyed(BuildComponentArtillery))
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED);
            return false;
        }
        if (BMF.IsBCBurned(BuildComponentArtillery))
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JobBase.JOB_FINISHREASON_BURNING);
            return false;
        }
        return true;
    }

    public override void UpdateJobClient()
    {
        base.UpdateJobServer();
        if (CheckClientInvalid())
            return;

        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
        {
            JobBase.STATUS_PROGRESSSTATE status = base.UpdateNpcJobGoingToTerrainBlock();
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
                return;
        }
    }

    /// <summary>
    /// Flags the job invalid on a destroyed or burned gun, then leaves the final answer to
    /// base.CheckClientInvalid.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (IsClientInvalid)
            return true;

        if (BMF.IsBCDestroyed(BuildComponentArtillery))
            SetIsClientInvalid();

        if (BMF.IsBCBurned(BuildComponentArtillery))
            SetIsClientInvalid();

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Returns null while the artillery is usable, otherwise the finish reason, in the same order
    /// as CheckValidServer.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (BMF.IsBCDestroyed(BuildComponentArtillery))
            return JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;

        if (BMF.IsBCBurned(BuildComponentArtillery))
            return JobBase.JOB_FINISHREASON_BURNING;
        return null;
    }

    /// <summary>
    /// Releases the lock taken in ReInit or Load. Only the server sends the orientation change with
    /// false, and the NPC's armed state is restored.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);

        if (BuildComponentArtillery != null)
        {
            BuildComponentArtillery.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
            PlayerBuildComponentController.TryReInitBuildComponent(BuildComponentArtillery);
        }

        if (NTSettings.IsServer() && BuildComponentArtillery != null)
            BuildComponentArtillery.SendNTChangeOrientationServer(false);

        if (CurrentNpc != null)
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(false);
    }

    /// <summary>
    /// Re-paths the NPC to a new block and restarts from walking, so on arrival the server checks
    /// the orientation again.
    /// </summary>
    public void UpdatePositionFromNTS(NTS_NpcJobUseArtilleryChangePosition nts)
    {
        ReInitPath(nts.NTS_NpcJobNpcInit);
        ProgressState = NpcJobUseArtillery.PROGESSSTATE.GOINGTO_TERRAINBLOCK;
    }

    /// <summary>
    /// The NPC's current job is cleared first, using the finish reason carried in the message, and
    /// only then is the new job built and set.
    /// </summary>
    public static NpcJobUseArtillery CreateFromNTS(NTS_NpcJobUseArtilleryInit nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

        NpcJobUseArtillery job = new NpcJobUseArtillery();
        job.ReInit(npc, nts);

        npc.NpcJobController.SetNewNpcJob(job, null);
        return job;
    }

    /// <summary>
    /// Checks run in order and the first failure sets invalid and returns false. On success the ref
    /// message is rebuilt from the resolved NPC and build component, taking the target block at
    /// path index 0 and keeping the requested end rotation and type.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobUseArtilleryInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(nts.NTIdentityIDBuildComponent);
        NpcJobUseArtillery.TYPE artilleryType = (NpcJobUseArtillery.TYPE)nts.Type;

        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
            return false;
        if (!buildComponent.IsHasAmmo())
        {
            invalid = JVF.INVALID.NO_AMMO;
            return false;
        }
        if (!buildComponent.BCM.IsPowerValid())
        {
            invalid = JVF.INVALID.NO_POWER;
            return false;
        }
        if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponent, ref invalid))
            return false;

        // Type travels as a byte (see CreateNTS) and is cast back above before use.
        nts = NpcJobUseArtillery.CreateNTS(npc, buildComponent, NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0), artilleryType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation); //THIS IS FIX, IF THE END ROTATION IS CHANGED

        return true;
    }

    //*** --------- NTS
    public static JobSelectInfo CreateJobSelectInfoAIServer(Npc npc, AIControllerNpcAttack aiController)
    {
        foreach (AICItemsController.AICBuildComponentInfo info in aiController.AICItemsController.AICBuildComponentInfos)
        {
            if (!info.IsValid)
                continue;

            JobSelectInfo use = NpcJobUseArtillery.CreateJobSelectInfoUse(npc, info.BuildComponent);
            if (!use.IsInvalid())
                return use;
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// NpcJobInfo = NpcJobUseArtillery.NpcJobInfo;
    /// NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ATTACK_RANGE;
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoUse(Npc npc, BuildComponent buildComponent)
    {
        // Any component that is not artillery yields RetNull, not an invalid entry with a message.
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);

        if (!(buildComponent as BuildComponentArtillery))
            return jobSelectInfo.RetNull();
        BuildComponentArtillery buildComponentArtillery = (BuildComponentArtillery)buildComponent;

        string title = buildComponentArtillery.ItemBuildComponent.PSIItem.Title;
        string _name = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_use_artillery_command"), title);
        string _msgErrorName = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_use_artillery_command"), title);

        // Checks run from cheapest to costliest, ending with the burn state; only a burned gun
        // reports TOO_DIRTY, and every other failure reports UNKNOWN.
        if (!JVF.CheckOwner(npc, buildComponentArtillery, ref JVF.DEAD_INVALID))
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        if (buildComponentArtillery.IsLocked())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_USED(buildComponentArtillery.GetLockedObject()), JVF.INVALID.UNKNOWN);
        // Passed by ref so GetValidTerrainBlockArtillery can supply the end rotation; if it leaves
        // the value unchanged, -1 goes into the message.
        float rotationTargetOut = -1;
        TerrainBlock terrainBlock = buildComponentArtillery.GetValidTerrainBlockArtillery(npc.NpcMoveController, ref rotationTargetOut);
        if (terrainBlock == null)
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        if (!buildComponentArtillery.IsHasAmmo())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NOAMMO, JVF.INVALID.UNKNOWN);
        if (!buildComponentArtillery.BCM.IsPowerValid())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
        if (buildComponentArtillery.BCM.BCMBurnController.IsBurning())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN);
        if (buildComponentArtillery.BCM.BCMBurnController.IsBurned())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);

        jobSelectInfo.NTS = CreateNTS(npc, buildComponent, terrainBlock, TYPE.USE, rotationTargetOut);
        return jobSelectInfo.RetValidWithMsg(_name);
    }

    /// <summary>
    /// NpcJobInfo = NpcJobUseArtillery.NpcJobInfoReload;
    /// NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ARTILLERY_RELOAD;
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoReload(Npc npc, BuildComponent buildComponent, bool isSearch = false)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobUseArtillery.NpcJobInfoReload);

        if (!(buildComponent as BuildComponentArtillery))
            return jobSelectInfo.RetNull();
        BuildComponentArtillery buildComponentArtillery = (BuildComponentArtillery)buildComponent;

        string title = buildComponentArtillery.ItemBuildComponent.PSIItem.Title;
        string _name = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_reload_artillery_command"), title);
        string _msgErrorName = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_reload_artillery_command"), title);

        // An aligned and reloaded gun, or one whose ammo is not valid, gives RetNull, so no reload
        // entry is offered at all.
        if (buildComponentArtillery.IsOrientationFinished() && buildComponentArtillery.IsReloaded())
            return jobSelectInfo.RetNull(); //blokiert findJob
        if (!buildComponentArtillery.IsAmmoValid())
            return jobSelectInfo.RetNull(); //blokiert findJob

        if (!JVF.CheckOwner(npc, buildComponentArtillery, ref JVF.DEAD_INVALID))
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        if (buildComponentArtillery.IsLocked())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_USED(buildComponentArtillery.GetLockedObject()), JVF.INVALID.UNKNOWN);
        // Only automatic searches respect the player's auto-reload switch; a direct command
        // ignores it.
        if (isSearch && !buildComponentArtillery.IsAutoReload)
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_BC_DEAVTIVATED_BY_PLAYER, JVF.INVALID.UNKNOWN);
        float rotationTargetOut = -1;
        TerrainBlock terrainBlock = buildComponentArtillery.GetValidTerrainBlockArtillery(npc.NpcMoveController, ref rotationTargetOut);
        if (terrainBlock == null)
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        if (!buildComponentArtillery.IsHasAmmo())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NOAMMO, JVF.INVALID.UNKNOWN);
        if (!buildComponentArtillery.BCM.IsPowerValid())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
        if (buildComponentArtillery.BCM.BCMBurnController.IsBurning())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN);
        if (buildComponentArtillery.BCM.BCMBurnController.IsBurned())
            return jobSelectInfo.RetInvalidWithMsg(_msgErrorName + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);

        jobSelectInfo.NTS = CreateNTS(npc, buildComponent, terrainBlock, TYPE.RELOAD_AND_ORIENTATE, rotationTargetOut);
        return jobSelectInfo.RetValidWithMsg(_name);
    }

    /// <summary>
    /// Type is narrowed to a byte for the network message, and the same block is stored both in the
    /// path init and as TerrainBlockTarget.
    /// </summary>
    public static NTS_NpcJobUseArtilleryInit CreateNTS(Npc npc, BuildComponent buildComponent, TerrainBlock terrainBlockTarget, NpcJobUseArtillery.TYPE type, float endRotationY)
    {
        return new NTS_NpcJobUseArtilleryInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, terrainBlockTarget, endRotationY),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            TerrainBlockTarget = NTS_TerrainBlock.ConvertFromBlock(terrainBlockTarget),
            Type = (byte)type
        };
    }

    /// <summary>
    /// The NPC must resolve, because its owner id is read; the lock change is skipped only when the
    /// build component is missing.
    /// </summary>
    public static void LockNTS(NTS_NpcJobUseArtilleryInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);

        if (buildComponent != null)
            buildComponent.SetLockedNT(npc,isLock, npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Picks a fresh block beside the gun and only succeeds if a path exists. On failure isValid is
    /// false and an empty message is returned, which callers must not apply.
    /// </summary>
    public static NTS_NpcJobUseArtilleryChangePosition CreateNTSChangePosition(Npc npc, BuildComponentArtillery buildComponentArtillery, ref bool isValid)
    {
        float rotationTargetOut = -1;
        TerrainBlock terrainBlock = buildComponentArtillery.GetValidTerrainBlockArtillery(npc.NpcMoveController, ref rotationTargetOut);
        bool isHasPath = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, terrainBlock);

        if (!isHasPath)
        {
            isValid = false;
            return new NTS_NpcJobUseArtilleryChangePosition();
        }
        isValid = true;

        return new NTS_NpcJobUseArtilleryChangePosition
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, terrainBlock, rotationTargetOut),
            TerrainBlockTarget = NTS_TerrainBlock.ConvertFromBlock(terrainBlock)
        };
    }

    //*** SAVE
    public SaveNpcJobUseArtillery Save()
    {
        return new SaveNpcJobUseArtillery
        {
            ProgressState = ProgressState,
            Type = Type,
            SaveNTIdentityBuildComponent = NTIdentityManager.ConvertToSaveNTIdentity(this.BuildComponentArtillery.NTIdentity),
            TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlockTarget),
        };
    }
}
