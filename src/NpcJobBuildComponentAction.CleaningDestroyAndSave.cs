/*
 * Builds and validates network job requests (NTS structs) that send a creature to clean a burned
 * component, clean recovering burned ground, put out fire, take a weapon from a colony stone slot,
 * or carry out destroy and replace terrain jobs, and it also saves the running job. The
 * CreateJobSelectInfo and Search methods check the target's state, owner, lock and path, then
 * return one of three results. A null result means the job does not apply, an invalid result
 * carries a localized reason, and a valid result carries an NTS made by CreateNTS. The
 * CheckNTSValidServer methods resolve the IDs in a received NTS through NTIdentityManager, repeat
 * the state, lock and path checks, and then rebuild nts in place through its ref parameter. Every
 * CreateNTS overload writes its target's identity into the same field, NTIdentityIDBuildComponent,
 * so each server check must read that field back as the type its job uses: a TerrainBlock, a
 * colony stone or a terrain job.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NpcJobBuildComponentAction : CreatureJob
{
    #region SearchAI

    /// <summary>
    /// Returns a null result when there is no component, when the component is not burned, or when
    /// it is already marked for repair, because in those cases cleaning does not apply at all.
    /// Later failures (wrong owner, locked, no reachable block) return an invalid result with a
    /// reason, and the player can see that reason.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoCleanBuildComponent(Npc npc, BuildComponent buildComponent)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoCleanBuildComponent);
        if (buildComponent == null)
        {
            return jobSelectInfo.RetNull();
        }

        // Only a component whose burn controller reports it as burned needs cleaning.
        if (buildComponent.BCM.BCMBurnController.IsBurned() == false)
        {
            return jobSelectInfo.RetNull();
        }

        if (buildComponent.BCR.IsToRepair())
        {
            return jobSelectInfo.RetNull();
        }

        // The component item's title fills the placeholder in the localized clean command, and the
        // same header starts every failure message below.
        string entryName = buildComponent.ItemBuildComponent.PSIItem.Title;
        string entryHeader = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_clean_component_command"), entryName);

        // The npc may only clean components that share its owner ID.
        if (buildComponent.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (buildComponent.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_USED(buildComponent.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }

        // The cost starts at -1 and is filled through ref by whichever terrain block search
        // succeeds.
        float cost = -1f;
        // The search first tries the component's build-action standing block and falls back to the
        // general npc build block. The no-path message appears only when both searches return
        // null.
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionBuild(npc.NpcMoveController, ref cost);
        if (terrainBlockTarget == null)
        {
            terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcBuild(npc, ref cost);
        }

        if (terrainBlockTarget == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // The job uses a normal check, job ID 0, and is never a player command; the cost found
        // above goes into the end-rotation argument.
        jobSelectInfo.NTS = CreateNTS(npc, buildComponent, TYPE.CLEAN_BUILDCOMPONENT, CHECK_TYPE.NORMAL, 0, terrainBlockTarget, cost, false);
        return jobSelectInfo.RetValidWithMsg(entryHeader);
    }

    #region CleanGround

    #region ServerCheck
    /// <summary>
    /// The NTS target field holds the ID of a TerrainBlock here, written by the FireBlock overload
    /// of CreateNTS, so the fire block is looked up again from that terrain block. Failures in the
    /// fire state, cooldown, lock, plant or tree checks return false without setting invalid; only
    /// the JVF helpers set it.
    /// </summary>
    public static bool CheckNTSValidServerCleanGround(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityIDBuildComponent);
        // The fire block is read before the creature is validated, so the creature check below
        // runs on every call whatever the fire block is.
        FireBlock fireBlock = FireManager.GetFireBlockAtIndex(terrainBlock);
        if (JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid) == false)
        {
            return false;
        }

        // Only a block in the RECOVER state can be cleaned; a missing block also fails.
        if (fireBlock == null || fireBlock.State != FireBlock.STATE.RECOVER)
        {
            return false;
        }

        // The cooldown must be exactly zero; any remaining time rejects the job.
        if (FireManager.GetFireBlockCleanCoolDown(fireBlock) != 0f)
        {
            return false;
        }

        if (fireBlock.TProgressLock.IsLocked())
        {
            return false;
        }

        // A plant or a tree on the burned block stops the cleaning, matching the blocked results
        // in the search method.
        TerrainPlant terrainPlant = TerrainPlantManager.GetTerrainPlantOnTerrainBlock(fireBlock.TerrainBlock);
        if (terrainPlant != null)
        {
            return false;
        }
        TerrainTree terrainTree = TerrainTreeManager.GetTerrainTreeOnTerrainBlock(fireBlock.TerrainBlock);
        if (terrainTree != null)
        {
            return false;
        }

        // Checks that the path data in the request still fits the creature's move controller.
        if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, creature.LinkedMoveController.TPNL, ref invalid) == false)
        {
            return false;
        }

        // Rebuilds the request from the resolved creature and fire block, keeping the received
        // type, check type, job ID, end rotation and player-command flag.
        nts = CreateNTS(creature, fireBlock, (TYPE)nts.Type, (CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, nts.IsPlayerCommand);
        return true;
    }

    #endregion ServerCheck

    #region SearchAI
    /// <summary>
    /// Uses the ignore-combat check type when the creature is in combat, so this clean job stays
    /// valid for a fighting creature. If the component is not blocked by fire, the result is null.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoCleanGroundAI(Creature creature, BuildComponent b)
    {
        FireBlock fireBlock = b.GetBlockedByFireBlock();
        if(fireBlock != null)
        {
            return CreateJobSelectInfoCleanGround(creature, fireBlock.TerrainBlock, b, Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState ? CHECK_TYPE.IGNORECOM : CHECK_TYPE.NORMAL, false);
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Returns the first result that is both non-null and valid, in list order. Invalid results are
    /// skipped and their messages dropped, and an empty list or a list with no valid entry gives a
    /// null result.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoCleanGround(Npc npc, List<BuildComponentPre> bPres)
    {
        foreach (BuildComponentPre bPre in bPres)
        {
            // This call resolves to the BuildComponentBase overload below, so each pre-build is
            // checked for a blocking fire block.
            JobSelectInfo jobSelectInfo = CreateJobSelectInfoCleanGround(npc, bPre);
            if (!jobSelectInfo.IsNull && jobSelectInfo.IsValid)
            {
                return jobSelectInfo;
            }
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Uses a normal check and is not a player command; the PlayerCommand variant below differs
    /// only in setting that flag.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoCleanGround(Npc npc, BuildComponentBase b)
    {
        FireBlock fireBlock = b.GetBlockedByFireBlock();
        if (fireBlock != null)
        {
            return CreateJobSelectInfoCleanGround(npc, fireBlock.TerrainBlock, b, CHECK_TYPE.NORMAL, false);
        }

        return JobSelectInfo.Null();
    }

    public static JobSelectInfo CreateJobSelectInfoCleanGroundPlayerCommand(Npc npc, BuildComponentBase b)
    {
        FireBlock fireBlock = b.GetBlockedByFireBlock();
        if (fireBlock != null)
        {
            return CreateJobSelectInfoCleanGround(npc, fireBlock.TerrainBlock, b, CHECK_TYPE.NORMAL, true);
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// This is the main clean-ground builder that the overloads above call. A component target
    /// changes the job info, the message key and how the standing block is found. A missing terrain
    /// block or fire block, or a state other than RECOVER, gives a null result. A plant, tree,
    /// lock, cooldown or missing path gives an invalid result whose reason code names a plant or
    /// tree where one applies.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoCleanGround(Creature creature, TerrainBlock terrainBlock, BuildComponentBase buildComponenBaseTarget = null, CHECK_TYPE checkType = CHECK_TYPE.NORMAL, bool isPlayerCommand = false)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoCleanGround);
        if (buildComponenBaseTarget != null)
        {
            // Passing a component swaps the job info for the component-cleaning variant before any
            // early return, so even null results carry the right job info.
            jobSelectInfo = new JobSelectInfo(NpcJobInfoCleanGroundBuildComponent);
        }
        if (terrainBlock == null)
        {
            return jobSelectInfo.RetNull();
        }

        FireBlock fireBlock = FireManager.GetFireBlockAtIndex(terrainBlock);
        if (fireBlock == null)
        {
            return jobSelectInfo.RetNull();
        }

        if (fireBlock.State != FireBlock.STATE.RECOVER)
        {
            return jobSelectInfo.RetNull();
        }

       
        // The message key matches the job info chosen above: ground cleaning by default, component
        // cleaning when a component is the target.
        string entry = LanguageManager.GetEntry("colonist_job_clean_ground_command");
        if (buildComponenBaseTarget != null)
        {
            entry = LanguageManager.GetEntry("colonist_job_clean_component_command");
        }

        TerrainPlant terrainPlant = TerrainPlantManager.GetTerrainPlantOnTerrainBlock(terrainBlock);
        if (terrainPlant != null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_BLOCKED, JVF.INVALID.IS_BLOCKED_BY_PLANT);
        }

        TerrainTree terrainTree = TerrainTreeManager.GetTerrainTreeOnTerrainBlock(terrainBlock);
        if (terrainTree != null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_BLOCKED, JVF.INVALID.IS_BLOCKED_BY_TREE);
        }

        // The lock message names the object that holds the progress lock.
        if (fireBlock.TProgressLock.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_USED(fireBlock.TProgressLock.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }

        // A non-zero cooldown is shown in the message through MSG_TIMER, so the player can see the
        // time left.
        float cleanCoolDown = FireManager.GetFireBlockCleanCoolDown(fireBlock);
        if (cleanCoolDown != 0f)
        {
            return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_TIMER(cleanCoolDown), JVF.INVALID.UNKNOWN);
        }

        float cost = -1f;
        TerrainBlock targetTerrainBlock = null;
        // With a component, the creature stands where it could build that component. Without one,
        // the search looks around the burned block for a spot the creature's move controller can
        // reach.
        if (buildComponenBaseTarget != null)
        {
            targetTerrainBlock = buildComponenBaseTarget.GetValidTerrainBlockForNpcBuild(creature, ref cost);
        }
        else
        {
            targetTerrainBlock = TF.SearchTerrainBlocksAroundTerrainBlockForMoveController(creature.LinkedMoveController, terrainBlock, ref cost, true);
        }
        if (targetTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // Job ID 1 marks ground tied to a component or an air-type fire block, and 0 marks plain
        // ground. For example, a ground-type fire block with no component target gives 0.
        int jobID = (buildComponenBaseTarget != null || fireBlock.BlockType == FireBlock.TYPE.AIRBLOCK) ? 1 : 0;
        jobSelectInfo.NTS = CreateNTS(creature, fireBlock, TYPE.CLEAN_GROUND, checkType, jobID, targetTerrainBlock, cost, isPlayerCommand);
        return jobSelectInfo.RetValidWithMsg(entry);
    }
    #endregion SearchAI

    #endregion CleanGround

    #region ExtinguishFire
    #region ServerCheck
    /// <summary>
    /// Like the clean-ground check, this resolves the target as a TerrainBlock and looks its fire
    /// block up again. Unlike that check, it does not test the cooldown, plants or trees.
    /// </summary>
    public static bool CheckNTSValidServerExtinguishFire(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityIDBuildComponent);
        FireBlock fireBlock = FireManager.GetFireBlockAtIndex(terrainBlock);
        if (JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid) == false)
        {
            return false;
        }
        if (fireBlock == null)
        {
            return false;
        }
        // Only blocks in the ignite or fire state can be extinguished; a block in the recover
        // state belongs to the clean-ground job.
        if(fireBlock.State != FireBlock.STATE.IGNITE && fireBlock.State != FireBlock.STATE.FIRE)
        {
            return false;
        }
        // A progress lock held by another job on this fire block rejects the request.
        if (fireBlock.TProgressLock.IsLocked())
        {
            return false;
        }
        if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, creature.LinkedMoveController.TPNL, ref invalid) == false)
        {
            return false;
        }

        // The rebuilt request always has the player-command flag set to false, whatever the
        // incoming request held.
        nts = CreateNTS(creature, fireBlock, (TYPE)nts.Type, (CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
        return true;
    }
    #endregion ServerCheck

    #region SearchAI
    /// <summary>
    /// Fire counts only in the IGNITE or FIRE state; a missing block or any other state gives a
    /// null result. The only invalid results are a locked fire block or no reachable standing
    /// block.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoExtinguishFire(Creature creature, TerrainBlock terrainBlock, BuildComponentBase buildComponenBaseTarget = null, CHECK_TYPE checkType = CHECK_TYPE.NORMAL)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoFireExtinguish);
        if (terrainBlock == null)
        {
            return jobSelectInfo.RetNull();
        }

        FireBlock fireBlock = FireManager.GetFireBlockAtIndex(terrainBlock);
        if (fireBlock == null)
        {
            return jobSelectInfo.RetNull();
        }

        if (fireBlock.State != FireBlock.STATE.IGNITE && fireBlock.State != FireBlock.STATE.FIRE)
        {
            return jobSelectInfo.RetNull();
        }

        string entry = LanguageManager.GetEntry("colonist_job_fire_extinguish_command");
        if (fireBlock.TProgressLock.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_USED(fireBlock.TProgressLock.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }

        float cost = -1f;
        TerrainBlock targetTerrainBlock = null;
        if (buildComponenBaseTarget != null)
        {
            targetTerrainBlock = buildComponenBaseTarget.GetValidTerrainBlockForNpcBuild(creature, ref cost);
        }
        else
        {
            // Without a component, the standing block comes from the fire manager's own search for
            // a spot from which this fire can be put out.
            targetTerrainBlock = FireManager.SearchTerrainBlockExtinguishFireForMoveController(creature.LinkedMoveController, terrainBlock, ref cost);
        }
        if (targetTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // Job ID 1 marks fire on a component target, and 0 marks fire on open terrain.
        int jobID = (buildComponenBaseTarget != null) ? 1 : 0;
        jobSelectInfo.NTS = CreateNTS(creature, fireBlock, TYPE.FIRE_EXTINGUISH, checkType, jobID, targetTerrainBlock, cost, false);
        return jobSelectInfo.RetValidWithMsg(entry);
    }
    #endregion SearchAI

    #endregion ExtinguishFire

    #region Equip
    #region ServerCheck

    /// <summary>
    /// The target is resolved as a colony stone, and JobID is read as the index of the item slot to
    /// take from. A NORMAL check type runs the full creature check, and any other check type runs
    /// the variant that ignores combat.
    /// </summary>
    static bool CheckNTSValidServerEquip(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentColonyStone bC = NTIdentityManager.GetObjectAs<BuildComponentColonyStone>(nts.NTIdentityIDBuildComponent);

        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid) == false)
            {
                return false;
            }
        }
        else if (JVF.CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid) == false)
        {
            return false;
        }

        if (JVF.CheckBuildComponentValid(npc, bC, ref invalid, true) == false)
        {
            return false;
        }

        // The bounds test comes first, and the short-circuit || keeps the slot from being read
        // when the index is too large. An empty slot also fails.
        if (nts.JobID >= bC.BCI.BCItemSlots.Count || bC.BCI.BCItemSlots[nts.JobID].ItemUnit.IsNullOrZero())
        {
            return false;
        }

        Item item = bC.BCI.BCItemSlots[nts.JobID].ItemUnit.Item;
        // Only melee, ranged or block weapons may be equipped; any other item rejects the request.
        if (item is ItemWeaponMelee == false && item is ItemWeaponRange == false && item is ItemWeaponBlock == false)
        {
            return false;
        }

        if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid) == false)
        {
            return false;
        }

        // The rebuilt request keeps the slot index as its job ID and is never a player command.
        nts = CreateNTS(npc, bC, (TYPE)nts.Type, (CHECK_TYPE)nts.CheckType, nts.JobID, 
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
        return true;
    }

    #endregion ServerCheck

    #region SearchAI
    /// <summary>
    /// Returns the shared static list jobSelectInfosEquip, which is cleared at the start of every
    /// call. A caller must use or copy the result before calling again, and any component that is
    /// not a colony stone gives that list empty.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosEquipServer(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfosEquip.Clear();
        if (buildComponent == null || buildComponent is BuildComponentColonyStone == false)
        {
            return jobSelectInfosEquip;
        }

        for (int i = 0; i < buildComponent.BCI.BCItemSlots.Count; i++)
        {
            // The combat state is read for each slot, and an npc in combat gets the ignore-combat
            // check type.
            CHECK_TYPE checkType = (npc.CreatureCombatController.IsInCombatState) ? CHECK_TYPE.IGNORECOM : CHECK_TYPE.NORMAL;

            JobSelectInfo jobSelectInfo = CreateJobSelectInfoEquip(npc, buildComponent, i, checkType);
            // Only null results are dropped, so invalid results with their reasons stay in the
            // list next to valid ones.
            if (jobSelectInfo.IsNull == false)
            {
                jobSelectInfosEquip.Add(jobSelectInfo);
            }
        }
        return jobSelectInfosEquip;
    }

    /// <summary>
    /// Each slot yields its own result. The slot index becomes the job ID, which
    /// CheckNTSValidServerEquip later uses as an index again.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoEquip(Npc npc, BuildComponent buildComponent, int index, CHECK_TYPE checkType)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoEquip);
        if (buildComponent == null || buildComponent is BuildComponentColonyStone == false || index >= buildComponent.BCI.BCItemSlots.Count)
        {
            return jobSelectInfo.RetNull();
        }

        // An empty or zero-amount slot gives a null result, so it does not appear in the list at
        // all.
        if (buildComponent.BCI.BCItemSlots[index].ItemUnit.IsNullOrZero())
        {
            return jobSelectInfo.RetNull();
        }

        Item item = buildComponent.BCI.BCItemSlots[index].ItemUnit.Item;
        // The item unit's name fills the equip command text used in every message.
        string name = ItemUnitResource.GetNameOfItemUnit(buildComponent.BCI.BCItemSlots[index].ItemUnit);

        if (item is ItemWeaponMelee == false && item is ItemWeaponRange == false && item is ItemWeaponBlock == false)
        {
            return jobSelectInfo.RetNull();
        }

        string entryHeader = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), name);
        string entryName = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), name);

        // An owner mismatch is reported as an invalid result with the no-owner message.
        if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(entryName + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }

        // A pacifist npc may not equip weapons, and the message names the pacifist trait.
        if (NpcTraitManager.CheckTraitPacifist(npc))
        {
            return jobSelectInfo.RetInvalidWithMsg(entryName + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()), JVF.INVALID.UNKNOWN);
        }

        if (buildComponent.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(entryName + JobSelectInfo.MSG_USED(buildComponent.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }

        float cost = -1f;
        // The standing block comes only from the component's "Do" action position. Unlike the
        // clean and destroy builders, there is no fallback search.
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref cost);

        if (terrainBlockTarget == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entryName + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTS(npc, buildComponent, TYPE.EQUIP, checkType, index, terrainBlockTarget, cost, false);
        return jobSelectInfo.RetValidWithMsg(entryHeader);
    }
    #endregion SearchAI
    #endregion Equip

    #region DestroyBuildComponent
    #region SearchAI
    /// <summary>
    /// Walks the destroy terrain jobs that TerrainJobManager returns for the npc's current block
    /// and owner, in the order it gives, and returns the first valid, non-null result. If none
    /// qualifies, it returns a null result.
    /// </summary>
    public static JobSelectInfo SearchNpcJobDestroyBuildComponentServer(Npc npc)
    {
        List<TerrainJobDestroyBuildComponent> tjsdbc = TerrainJobManager.GetSortedTerrainJobsDestroyBuildComponentList(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);

        foreach (TerrainJobDestroyBuildComponent tjsdb in tjsdbc)
        {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfoDestroyBuildComponent(npc, tjsdb.BuildComponent);
            if(jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
            {
                return jobSelectInfo;
            }
        }

        return JobSelectInfo.Null();
    }
    #endregion SearchAI

    #region ServerCheck
    /// <summary>
    /// The target ID belongs to the destroy terrain job, not to the component, and the terrain job
    /// check replaces the component checks.
    /// </summary>
    public static bool CheckNTSValidServerDestroyBuildComponent(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        TerrainJobDestroyBuildComponent tjdbc = NTIdentityManager.GetObjectAs<TerrainJobDestroyBuildComponent>(nts.NTIdentityIDBuildComponent);
        if (JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid) == false)
        {
            return false;
        }

        if(JVF.CheckTerrainJobValid(npc, tjdbc, ref invalid) == false)
        {
            return false;
        }

        if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid) == false)
        {
            return false;
        }

        // The TerrainJobBase overload leaves the player-command flag at its default of false.
        nts = CreateNTS(npc, tjdbc, (TYPE)nts.Type, (CHECK_TYPE)nts.CheckType, nts.JobID,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }
    #endregion ServerCheck
    #region SearchAI
    /// <summary>
    /// A component with no existing destroy terrain job gives a null result. The owner and lock
    /// checks then read the terrain job instead of the component.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoDestroyBuildComponent(Npc npc, BuildComponent buildComponent)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoDestoyBuildComponent);
        if (buildComponent == null)
        {
            return jobSelectInfo.RetNull();
        }

        TerrainJobDestroyBuildComponent tjdbc = TerrainJobManager.CheckIfTerrainJobDestroyBuildComponentAlreadyExists(buildComponent);
        if (tjdbc == null)
        {
            return jobSelectInfo.RetNull();
        }

        string entryName = buildComponent.ItemBuildComponent.PSIItem.Title;

        string entryHeader = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_destroy_construction_command"), entryName);
        string entryCommand = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_destroy_construction_command"), entryName);

        // The owner compared here is the terrain job's owner.
        if (tjdbc.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (tjdbc.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_USED(tjdbc.GetLockObject()), JVF.INVALID.UNKNOWN);
        }

        float cost = -1f;
        // The same two-step standing block search as component cleaning: the build-action block
        // first, then the general npc build block.
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionBuild(npc.NpcMoveController, ref cost);
        if (terrainBlockTarget == null)
        {
            terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcBuild(npc, ref cost);
        }

        if (terrainBlockTarget == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // The NTS points at the terrain job's identity, so the server check resolves a
        // TerrainJobDestroyBuildComponent.
        jobSelectInfo.NTS = CreateNTS(npc, tjdbc, TYPE.DESTROY_BUILDCOMPONENT, CHECK_TYPE.NORMAL, 0, terrainBlockTarget, cost);
        return jobSelectInfo.RetValidWithMsg(entryCommand);
    }
    #endregion SearchAI
    #endregion DestroyBuildComponent

    #region ReplaceBuildComponent
    #region SearchAI
    public static JobSelectInfo SearchNpcJobReplaceBuildComponentServer(Npc npc)
    {
        return JobSelectInfo.Null();
    }
    #endregion SearchAI

    #region ServerCheck
    /// <summary>
    /// Same order as the destroy check, plus a readiness test on the replace terrain job, run after
    /// the path check.
    /// </summary>
    public static bool CheckNTSValidServerReplaceBuildComponent(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        TerrainJobReplaceBuildComponent tjdbc = NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(nts.NTIdentityIDBuildComponent);
        if (JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid) == false)
        {
            return false;
        }

        if (JVF.CheckTerrainJobValid(npc, tjdbc, ref invalid) == false)
        {
            return false;
        }

        if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid) == false)
        {
            return false;
        }

        // A replace terrain job that is not ready for build rejects the request.
        if(tjdbc.IsReadyForBuild() == false)
        {
            return false;
        }

        nts = CreateNTS(npc, tjdbc, (TYPE)nts.Type, (CHECK_TYPE)nts.CheckType, nts.JobID, 
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }
    #endregion ServerCheck
    #region SearchAI
    /// <summary>
    /// Follows the destroy builder, and adds a not-prepared invalid result when the replace terrain
    /// job is not yet ready for build.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoReplaceBuildComponent(Npc npc, BuildComponent buildComponent)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoReplaceBuildComponent);
        if (buildComponent == null)
        {
            return jobSelectInfo.RetNull();
        }

        TerrainJobReplaceBuildComponent tjdbc = TerrainJobManager.CheckIfTerrainJobReplaceBuildComponentAlreadyExists(buildComponent);
        if (tjdbc == null)
        {
            return jobSelectInfo.RetNull();
        }

        string entryName = buildComponent.ItemBuildComponent.PSIItem.Title;

        string entryHeader = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_replace_material_command"), entryName);
        string entryCommand = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_replace_material_command"), entryName);

        if (tjdbc.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (tjdbc.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_USED(tjdbc.GetLockObject()), JVF.INVALID.UNKNOWN);
        }

        if (!tjdbc.IsReadyForBuild())
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_NOT_PREPARED, JVF.INVALID.UNKNOWN);
        }

        float cost = -1f;
        TerrainBlock terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcJobActionBuild(npc.NpcMoveController, ref cost);
        if (terrainBlockTarget == null)
        {
            terrainBlockTarget = buildComponent.GetValidTerrainBlockForNpcBuild(npc, ref cost);
        }

        if (terrainBlockTarget == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(entryHeader + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // The NTS points at the replace terrain job, read back in
        // CheckNTSValidServerReplaceBuildComponent.
        jobSelectInfo.NTS = CreateNTS(npc, tjdbc, TYPE.REPLACE_BUILDCOMPONENT, CHECK_TYPE.NORMAL, 0, terrainBlockTarget, cost);
        return jobSelectInfo.RetValidWithMsg(entryCommand);
    }
    #endregion SearchAI
    #endregion ReplaceBuildComponent

    #endregion SearchAI

    #region NTS
    #region ClientServer
    /// <summary>
    /// Each overload converts the creature, target block and end rotation into the nested npc init
    /// data. Type and CheckType are stored as bytes, and the server checks cast them back to the
    /// enums.
    /// </summary>
    public static NTS_NpcJobBuildComponentActionInit CreateNTS(Creature creature, BuildComponent buildComponent, TYPE type, CHECK_TYPE checkType, int jobID, TerrainBlock terrainBlockTarget, float endRotationY, bool isPlayerCommand = false)
    {
        return new NTS_NpcJobBuildComponentActionInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotationY),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            JobID = jobID,
            Type = (byte)type,
            CheckType = (byte)checkType,
            IsPlayerCommand = isPlayerCommand
        };
    }

    /// <summary>
    /// This overload has no player-command parameter, so requests for terrain jobs leave that flag
    /// false.
    /// </summary>
    public static NTS_NpcJobBuildComponentActionInit CreateNTS(Creature creature, TerrainJobBase terrainJob, TYPE type, CHECK_TYPE checkType, int jobID, TerrainBlock terrainBlockTarget, float endRotationY)
    {
        return new NTS_NpcJobBuildComponentActionInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotationY),
            NTIdentityIDBuildComponent = terrainJob.NTIdentity.ID,
            JobID = jobID,
            Type = (byte)type,
            CheckType = (byte)checkType
        };
    }

    public static NTS_NpcJobBuildComponentActionInit CreateNTS(Creature creature, TerrainTree terrainTree, TYPE type, CHECK_TYPE checkType, int jobID, TerrainBlock terrainBlockTarget, float endRotationY)
    {
        return new NTS_NpcJobBuildComponentActionInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotationY),
            NTIdentityIDBuildComponent = terrainTree.NTIdentity.ID,
            JobID = jobID,
            Type = (byte)type,
            CheckType = (byte)checkType
        };
    }

    /// <summary>
    /// Here the target ID comes from the status controller's GetNTIdentityID rather than from an
    /// NTIdentity property.
    /// </summary>
    public static NTS_NpcJobBuildComponentActionInit CreateNTS(Creature creature, StatusController statusController, TYPE type, CHECK_TYPE checkType, int jobID, TerrainBlock terrainBlockTarget, float endRotationY)
    {
        return new NTS_NpcJobBuildComponentActionInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotationY),
            NTIdentityIDBuildComponent = statusController.GetNTIdentityID(),
            JobID = jobID,
            Type = (byte)type,
            CheckType = (byte)checkType
        };
    }

    /// <summary>
    /// Stores the ID of the fire block's terrain block, not of the fire block itself. This is why
    /// the clean and extinguish server checks resolve a TerrainBlock and look the fire block up
    /// again.
    /// </summary>
    public static NTS_NpcJobBuildComponentActionInit CreateNTS(Creature creature, FireBlock fireBlock, TYPE type, CHECK_TYPE checkType, int jobID, TerrainBlock terrainBlockTarget, float endRotationY, bool isPlayerCommand = false)
    {
        return new NTS_NpcJobBuildComponentActionInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotationY),
            NTIdentityIDBuildComponent = NTIdentityManager.GetTerrainBlockNTID(fireBlock.TerrainBlock),
            JobID = jobID,
            Type = (byte)type,
            CheckType = (byte)checkType,
            IsPlayerCommand = isPlayerCommand
        };
    }
    #endregion ClientServer
    #endregion

    #region Save
    /// <summary>
    /// Stores the progress state, the target identity from GetNTIdentidyForSave, the type bytes,
    /// the job ID and the player-command flag. Each of the two timers writes its own data through
    /// its Save method.
    /// </summary>
    public SaveNpcJobCraft Save()
    {
        return new SaveNpcJobCraft
        {
            ProgressState = ProgressState,
            SaveNTIdentityBuildComponent = new SaveNTIdentity
            {
                ID = GetNTIdentidyForSave()
            },
            Type = (byte)Type,
            CheckType = (byte)CheckType,
            JobID = JobID,
            IsPlayerCommand = IsPlayerCommand,
            NTTimerAction = NTTimerAction.Save(),
            NTTimerCheckLeaveEntertainment = NTTimerCheckLeaveEntertainment.Save()
        };
    }
    #endregion Save
}
