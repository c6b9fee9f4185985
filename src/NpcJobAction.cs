/*
 * Two job classes for creatures. The first part of NpcJobBuildComponentAction picks one network ID
 * to save and declares one static JobInfo per action kind, all pointing at that same job type.
 * NpcJobBurning runs while a creature is on fire. CreateJobSelectInfo looks for a fleeing path
 * away from a given position and packs the destination into an NTS init. On the server,
 * CheckNTSValidServer checks and rebuilds that init, and CreateFromNTS turns it into the
 * creature's current job. UpdateJobServer then walks the creature along its path and ends the job
 * once it stops burning; Save and Load carry only ProgressState.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob
{
    /// <summary>
    /// Checks the targets in a fixed order and returns the ID of the first one that is not null:
    /// BuildComponent, TerrainTree, TerrainJob, AnimalTarget, then FireBlock. If more than one is
    /// set, only the earliest in that order is saved. FireBlock has no ID of its own, so its
    /// terrain block's ID is fetched from NTIdentityManager. Returns -1 when no target is set.
    /// </summary>
    int GetNTIdentidyForSave()
    {
        if (this.BuildComponent != null)
        {
            return this.BuildComponent.NTIdentity.ID;
        }
        if (this.TerrainTree != null)
        {
            return this.TerrainTree.NTIdentity.ID;
        }
        if (this.TerrainJob != null)
        {
            return this.TerrainJob.NTIdentity.ID;
        }
        if (this.AnimalTarget != null)
        {
            return this.AnimalTarget.NTIdentity.ID;
        }
        if (this.FireBlock!=null)
        {
            return NTIdentityManager.GetTerrainBlockNTID(this.FireBlock.TerrainBlock);
        }
        return -1;
    }

    /// <summary>
    /// Every JobInfo below names this same job type. They differ only in icon type and, for some,
    /// IsCustom, so one class carries all of these actions.
    /// </summary>
    public static JobInfo NpcJobInfoCraft = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CRAFT,
    };

    public static JobInfo NpcJobInfoButcher = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.BUTCHER,
    };

    public static JobInfo NpcJobInfoCook= new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.COOK,
        
    };

    public static JobInfo NpcJobInfoCraftAnimalFeed = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CRAFT_ANIMALFEED,

    };

    public static JobInfo NpcJobInfoGrave = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.GRAVE,
    };

    public static JobInfo NpcJobInfoRepair = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REPAIR,
    };

    public static JobInfo NpcJobInfoChangeState = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CHANGE_STATE,
    };

    public static JobInfo NpcJobInfoPowerOn = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.POWER_ON,
    };

    public static JobInfo NpcJobInfoPowerOff = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.POWER_OFF,
    };

    public static JobInfo NpcJobInfoChangeClothes = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CHANGE_CLOTHES,
    };

    public static JobInfo NpcJobInfoChangeClothesPrison = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CHANGE_CLOTHES_PRISON,
    };

    public static JobInfo NpcJobInfoCutTree = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FOREST,
    };

    public static JobInfo NpcJobInfoMineBlocks = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MINE_CAVE,
    };


    public static JobInfo NpcJobInfoDestoyBuildComponent = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.DESTROY_BUILDCOMPONENT,
    };

    public static JobInfo NpcJobInfoReplaceBuildComponent= new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REPLACE_BUILDCOMPONENT,
    };

    public static JobInfo NpcJobInfoRecourceBurn = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.RESOURCE_BURN,
    };

    public static JobInfo NpcJobInfoLoot = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.LOOT,
    };

    public static JobInfo NpcJobInfoAnimalRepair = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ANIMAL_REPAIR,
    };

    /// <summary>
    /// The only entry here with the NULL icon type; it is also marked custom.
    /// </summary>
    public static JobInfo NpcJobInfoEntertainment = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.NULL,
        IsCustom = true,
    };

    public static JobInfo NpcJobInfoMakeRadioCall = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MAKE_RADIOCALL,
    };

    public static JobInfo NpcJobInfoButcherStatic = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.BUTCHER_STATIC,
    };

    /// <summary>
    /// Shares the REPAIR icon with NpcJobInfoRepair but sets IsCustom, so only the instance itself
    /// or that flag tells the two apart.
    /// </summary>
    public static JobInfo NpcJobInfoSpaceProgramBuild = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REPAIR,
        IsCustom = true,
    };

    public static JobInfo NpcJobInfoSpaceProgramEnter = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.SPACEPROGRAM_ENTER,
    };

    public static JobInfo NpcJobInfoEquip = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.EQUIP,
    };

    public static JobInfo NpcJobInfoLureAnimal = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.LURE_ANIMAL,
    };

    /// <summary>
    /// Shares the CHANGE_STATE icon with NpcJobInfoChangeState; IsCustom is set to false
    /// explicitly.
    /// </summary>
    public static JobInfo NpcJobInfoOpenCloseCage = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CHANGE_STATE,
        IsCustom = false
    };

    public static JobInfo NpcJobInfoCleanGround = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CLEAN_GROUND
    };

    public static JobInfo NpcJobInfoCleanBuildComponent = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CLEANING_RAG
    };

    public static JobInfo NpcJobInfoCleanGroundBuildComponent = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CLEAN_BROOM
    };

    public static JobInfo NpcJobInfoAnimalCleanGroundBuildComponent = new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ANIMAL_CLEAN_GROUND
    };

    public static JobInfo NpcJobInfoFireExtinguish= new JobInfo()
    {
        TypeJob = typeof(NpcJobBuildComponentAction),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FIRE_EXTINGUISH
    };

    /// <summary>
    /// These lists are static, so one list of each is shared by every instance and every call of
    /// the class.
    /// </summary>
    private static List<ItemUnitResource> itemUnitsToSpawn = new List<ItemUnitResource>();

    private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();
    private static List<JobSelectInfo> jobSelectInfosSearch = new List<JobSelectInfo>();
    private static List<JobSelectInfo> jobSelectInfosEquip = new List<JobSelectInfo>();
}

public class NpcJobBurning : CreatureJob
{
    /// <summary>
    /// AHHH is the running state while the creature burns; FINISHED is set only in the server
    /// update, just before the job is finished.
    /// </summary>
    public enum PROGESSSTATE
    {
        AHHH,
        FINISHED
    }

    public PROGESSSTATE ProgressState;

    /// <summary>
    /// Returns null when the job is invalid on the client; otherwise returns the localized text for
    /// the burning key.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid)
        {
            return null;
        }

        return LanguageManager.GetEntry("colonist_doing_burning00");
    }

    /// <summary>
    /// Hands the static NpcJobInfo to the base, then sets up the NTS data and path from the init.
    /// </summary>
    protected void ReInit(Creature creature, NTS_NpcJobBurningInit nts)
    {
        base.ReInit(creature, NpcJobInfo);

        InitNTSAndPath(nts.NTS_NpcJobNpcInit);
    }

    /// <summary>
    /// Restores only the progress state; the path and target come from the NTS init, not from the
    /// save.
    /// </summary>
    public void Load(SaveNpcJobBurning save)
    {
        ProgressState = save.ProgressState;
    }

    public override void UpdateJobServer()
    {
        base.UpdateJobServer();

        if (ProgressState == PROGESSSTATE.AHHH)
        {
            // Moves the creature one step toward its target block. An invalid status ends this
            // tick before the burning check below runs.
            STATUS_PROGRESSSTATE status = UpdateNpcJobGoingToTerrainBlock();
            if (status == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (status == STATUS_PROGRESSSTATE.IS_READY)
            {
                // Reaching the target leaves the state at AHHH, so arriving does not end the job;
                // only the burning check below ends it.
                ProgressState = PROGESSSTATE.AHHH;
            }
            Creature creature = CurrentCreature;
            // Ends the job as soon as the fire is out, whether or not the creature has reached its
            // destination. The state is set to FINISHED before FinishJobServer is called.
            if (!creature.LinkedCreatureStatusController.IsBurning())
            {
                ProgressState = PROGESSSTATE.FINISHED;
                NpcJobManager.FinishJobServer(CurrentCreature, JobBase.JOB_FINISHREASON_FINISHED);
            }
        }

        if (ProgressState == PROGESSSTATE.FINISHED)
        {

        }

    }

    public override void UpdateJobClient()
    {
        base.UpdateJobClient();

        if (ProgressState == PROGESSSTATE.AHHH)
        {
            // The client runs the same path step but has no burning check, so it never sets
            // FINISHED itself.
            STATUS_PROGRESSSTATE status = UpdateNpcJobGoingToTerrainBlock();
            if (status == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (status == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.AHHH;
            }
        }

        if (ProgressState == PROGESSSTATE.FINISHED)
        {

        }
    }

    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);
    }

    /// <summary>
    /// Shared scratch list for CreateJobSelectInfo. It is cleared and refilled on each call, so the
    /// list passed to CreateNTS is the same object every time.
    /// </summary>
    static List<TerrainBlock> terrainBlocksTarget = new List<TerrainBlock>();
    /// <summary>
    /// Finds the creature by its network ID and first clears its current job, passing the last
    /// finish reason decoded from its index. It then builds and reinits the new job and sets it as
    /// the creature's job. The old job is always cleared before the new one is set.
    /// </summary>
    public static NpcJobBurning CreateFromNTS(NTS_NpcJobBurningInit nts)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        creature.LinkedCreatureJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        NpcJobBurning npcJob = new NpcJobBurning();
        npcJob.ReInit(creature, nts);
        creature.LinkedCreatureJobController.SetNewNpcJob(npcJob, null);
        return npcJob;
    }

    /// <summary>
    /// Fails, with invalid filled in by the check, if the creature fails the burning-specific
    /// general check or the path init does not fit the creature's TPNL. On success, nts is replaced
    /// with one rebuilt on the server from the path's target blocks, so the caller keeps the
    /// server's version, not the one it sent in.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobBurningInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        if (JVF.CheckCreatureGeneralValidBurning(creature, ownerID, nts.GetType(), ref invalid) == false)
        {
            return false;
        }
        if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, creature.LinkedMoveController.TPNL, ref invalid) == false)
        {
            return false;
        }
        nts = CreateNTS(creature, NTS_PathNavigatorInit.ConvertToTerrainBlocksTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit));
        return true;
    }

    /// <summary>
    /// Unlike the entries above, this one sets no icon type.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo()
    {
        TypeJob = typeof(NpcJobBurning)
    };

    /// <summary>
    /// A null creature yields JobSelectInfo.Null() before any path search runs.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Creature creature, Vector3 positionFleeingFrom)
    {
        if (creature == null)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);

        // The destination starts as the creature's current block and is passed to the search by
        // ref. If the search sets it to null, no job is offered.
        TerrainBlock destinationBlock = creature.LinkedMoveController.GetCurrentTerrainBlock();
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
        // Points from the threat toward the creature. Example: a block at index (10,0,0) and a
        // threat at (7,0,0) give (3,0,0), normalized to (1,0,0), so the search heads along +x.
        Vector3 directionFleeingPosition = (creature.LinkedMoveController.GetCurrentTerrainBlock().TerrainBlockIndex - positionFleeingFrom).normalized;
        AIPathManager.SearchFleeingPath(moveController.GetCurrentTerrainBlock(), ref destinationBlock, directionFleeingPosition,
            moveController.TPNL, 70, null);
        if (destinationBlock == null)
        {
            return JobSelectInfo.Null();
        }

        terrainBlocksTarget.Clear();
        terrainBlocksTarget.Add(destinationBlock);
        // Wraps the single destination in a one-element list, the form that CreateNTS expects.
        NTS_NpcJobBurningInit nts = CreateNTS(creature, terrainBlocksTarget);
        jobSelectInfo.NTS = nts;
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Wraps the creature and target blocks, converted by NTS_CreatureJobNpcInit.ConvertFrom, in a
    /// burning-specific init.
    /// </summary>
    public static NTS_NpcJobBurningInit CreateNTS(Creature creature, List<TerrainBlock> terrainBlocksTarget)
    {
        NTS_NpcJobBurningInit nts = new NTS_NpcJobBurningInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlocksTarget)
        };

        return nts;
    }

    /// <summary>
    /// Stores only ProgressState, the counterpart of Load.
    /// </summary>
    public SaveNpcJobBurning Save()
    {
        SaveNpcJobBurning save = new SaveNpcJobBurning();
        save.ProgressState = this.ProgressState;
        return save;
    }
}
