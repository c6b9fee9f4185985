/*
 * Runs one server-side tick of a creature's job on a build component, tree, terrain job, cage or
 * target animal, moving it through the stages kept in ProgressState. While the state is INVALID,
 * UpdateNpcJobBuildComponentNpcJobServer is asked whether the job can start. Once it answers
 * IS_READY, a per-type setup registers the worker on the target's progress controller, plays tool
 * effects, initialises the UI work panel and switches to ACTION. In ACTION each type advances its
 * progress controller or timer and, on completion, applies its result and sets FINISHED. The three
 * stage checks are plain ifs in sequence, so a single call can set up, act and finish a job.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob
{
    /// <summary>
    /// Called repeatedly on the server and keeps no locals between calls, so everything it needs
    /// from one call to the next lives in ProgressState, the job's target fields and their timers
    /// or progress controllers.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();
        // A job that no longer checks out as valid does nothing further in this call, not even the
        // final FinishJobServer check.
        if (CheckValidServer() == false)
        {
            return;
        }
        if (Type == TYPE.ENTERTAINMENT)
        {
            // An entertainment job may be left here before any stage runs; when this returns true
            // the rest of the tick is skipped.
            if (CheckLeaveJobEntertainmentServer() == true)
            {
                return;
            }
        }
        if (ProgressState == PROGESSSTATE.INVALID)
        {
            // The DO query decides whether the creature can begin. Any status other than
            // IS_INVALID or IS_READY leaves ProgressState at INVALID, so the query simply repeats
            // on the next call.
            STATUS_PROGRESSSTATE Status = UpdateNpcJobBuildComponentNpcJobServer(BuildComponentCraft, BUILDCOMPONENT_ACTION_TYPE.DO);
            if (Status == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                // Returning here also skips the FINISHED check at the bottom, so an invalid start
                // never ends the job from this method.
                return;
            }
            else if (Status == STATUS_PROGRESSSTATE.IS_READY)
            {
                // Setup for each type runs once, on the tick the job becomes ready; the matching
                // branch in the ACTION block below then advances the same controller or timer
                // every call.
                if (Type == TYPE.CRAFT)
                {
                    CurrentNpc.NpcEffectController.Play(BuildComponent);
                    StatusManager.NTCheckCreatureComponentAttributesUpdateServer(CurrentNpc.NpcStatusController, BuildComponentCraft);
                    // The worker is registered with NpcAttributeManager by the target's network ID
                    // and object type; this is the only registration, and the ACTION branch later
                    // advances this same controller.
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(BuildComponentCraft.NTIdentity.ID, BuildComponentCraft.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_CRAFT);
                    // The panel starts from the controller's current progress, so a target that is
                    // already partly worked shows its existing progress rather than an empty bar.
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentCraft.NTProgressController.GetProgressValue01());
                }
                if (Type == TYPE.RESOURCE_BURN)
                {
                    CurrentNpc.NpcEffectController.Play(BuildComponent);
                    StatusManager.NTCheckCreatureComponentAttributesUpdateServer(CurrentNpc.NpcStatusController, BuildComponentRB);
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(BuildComponentRB.NTIdentity.ID, BuildComponentRB.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_RESOURCEBURN);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentRB.NTProgressController.GetProgressValue01());
                }
                // Graves play no tool effect; only the worker registration and panel are set up.
                if (Type == TYPE.GRAVE)
                {
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(BuildComponentGrave.NTIdentity.ID, BuildComponentGrave.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_GRAVE);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentGrave.NTProgressController.GetProgressValue01());
                }
                if (Type == TYPE.REPAIR)
                {
                    // Repair progress lives on the component's BCR repair controller, not on a
                    // controller of the component itself.
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(BuildComponent.NTIdentity.ID, BuildComponent.BCR.NTProgressControllerRepair, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_REPAIR);
                    // The NPC is preferred; an animal gets its panel through
                    // TryReInitWorkPanelTrue only when no NPC is set, and with neither set only
                    // the registration happens.
                    if (CurrentNpc != null)
                    {
                        CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
                    }
                    else
                    if (CurrentAnimal != null)
                    {
                        CurrentAnimal.TryReInitWorkPanelTrue(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
                    }
                }

                if (Type == TYPE.CHANGE_CLOTHES)
                {
                    // The clothes timer is restarted from the current game time with 5000 as its
                    // argument; the CHANGE_CLOTHES branch in ACTION finishes when this timer
                    // reports finished.
                    CurrentNpc.NpcLookController.NTTimerSwitchClothes.ReInit(NTTimeManager.NTTimeGame, 5000);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
                }

                if (Type == TYPE.CUT_TREE)
                {
                    // The tool effect comes from the creature's item cast to ItemColonist, so this
                    // type expects ItemCreature to be an ItemColonist.
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoCutTree);
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(TerrainTree.NTIdentity.ID, TerrainTree.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINTREE);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainTree.NTProgressController.GetProgressValue01());
                }
                if (Type == TYPE.CLEAN_GROUND)
                {
                    if (CurrentNpc != null)
                    {
                        // The effect key depends on JobID: for example JobID 1 plays
                        // "clean_broom", 2 plays "clean_rag", and any other value keeps
                        // "clean_ground".
                        string Key = "clean_ground";
                        if (JobID == 1)
                        {
                            Key = "clean_broom";
                        }
                        else
                        if (JobID == 2)
                        {
                            Key = "clean_rag";
                        }
                        CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).GetPSIToolEffectInfoByKey(Key));
                        CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
                    }
                    else
                    if (CurrentAnimal != null)
                    {
                        // Animals get only the work panel here; no tool effect is played for them.
                        CurrentAnimal.TryReInitWorkPanelTrue(NTTimerAction.GetValue01());
                    }
                }
                if (Type == TYPE.CLEAN_BUILDCOMPONENT)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).GetPSIToolEffectInfoByKey("clean_rag"));
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
                }
                if (Type == TYPE.FIRE_EXTINGUISH)
                {
                    // The fire detection flag is raised at setup, before the extinguish timer
                    // runs, and this method does not clear it.
                    CurrentNpc.LinkedCreatureStatusController.StatusFireDetectionController.IsExinguishFire = true;
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).GetPSIToolEffectInfoByKey("fire_extinguisher"));
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
                }
                if (Type == TYPE.MINE_BLOCK)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoMineBlock);
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(TerrainJobMineBlocks.NTIdentity.ID, TerrainJobMineBlocks.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINJOB_MINEBLOCK);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainJobMineBlocks.NTProgressController.GetProgressValue01());
                }
                if (Type == TYPE.DESTROY_BUILDCOMPONENT)
                {
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(TerrainJobDestroyBuildComponent.NTIdentity.ID, TerrainJobDestroyBuildComponent.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINJOB_DESTROYBUILDCOMPONENT);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainJobDestroyBuildComponent.NTProgressController.GetProgressValue01());
                }
                if (Type == TYPE.REPLACE_BUILDCOMPONENT)
                {
                    // Replacement uses the Fail variant of the worker registration, which also
                    // receives the NPC and the job object, not just the target's ID.
                    NpcAttributeManager.NTProgressControllerAddWorkerFailServer(CurrentNpc, TerrainJobReplaceBuildComponent, TerrainJobReplaceBuildComponent.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINJOB_REPLACEBUILDCOMPONENT);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainJobReplaceBuildComponent.NTProgressController.GetProgressValue01());
                }
                if (Type == TYPE.LOOT)
                {
                    // JobID selects which produce controller of the component is looted, so it
                    // must be a valid index into BCMProduceControllers. Its loot timer is reset
                    // here and then updated each tick in ACTION.
                    BuildComponent.BCM.BCMProduceControllers[JobID].ResetLootAction();
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.GetValue01());
                }
                if (Type == TYPE.ENTERTAINMENT)
                {
                    // The NPC is linked to the entertainment slot given by JobID. The name panel,
                    // not the work panel, shows entertainment progress.
                    BuildComponentEntertainment.NTBuildComponentEntertainmentLinkNpcServer(CurrentNpc, JobID, true, false);
                    CurrentNpc.UIIconNpcNamePanelScript.SetEntertainmentActive(true, CurrentNpc.NpcAttributeController.NpcEntertainmentController.GetEntertainmentFactor01());
                }
                if (Type == TYPE.MAKE_RADIOCALL)
                {
                    // Radio calls, luring and cage toggling only initialise the panel from
                    // NTTimerAction here; the ACTION branch updates that timer.
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
                }
                if (Type == TYPE.LURE_ANIMAL)
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
                }
                if (Type == TYPE.OPEN_CLOSE_CAGE)
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
                }
                if (Type == TYPE.BUTCHER_STATIC)
                {
                    // Butchering passes AnimalTarget to the effect call, and its progress lives on
                    // the target's static position controller, not on the NPC.
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoButcherStatic, AnimalTarget);
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(AnimalTarget.NTIdentity.ID, AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher, NpcAttributeManager.NTP_OBJECTTYPE.BUTCHER_STATIC);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher.GetProgressValue01());
                }
                if (Type == TYPE.SPACE_PROGRAM_BUILD)
                {
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(BuildComponentSpaceProgram.NTIdentity.ID, BuildComponentSpaceProgram.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_SP);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentSpaceProgram.NTProgressController.GetProgressValue01());
                }
                if (Type == TYPE.SPACE_PROGRAM_ENTER)
                {
                    // Entering hands the creature over to a SPACESHIP off-state job and returns
                    // before the shared ACTION assignment below. The ACTION branch for this type
                    // is empty, so this method never sets FINISHED for it.
                    CreatureJobOffState.SendCreateJobServer(CurrentCreature, BuildComponentSpaceProgram, JobID, CreatureJobOffState.TYPE.SPACESHIP, 0, false);
                    ProgressState = PROGESSSTATE.ACTION;
                    return;
                }

                if (Type == TYPE.CHANGE_CLOTHES_PRISON)
                {
                    // Same timer setup as CHANGE_CLOTHES; the two types differ only in the state
                    // passed to NTSetStateServer when the timer finishes.
                    CurrentNpc.NpcLookController.NTTimerSwitchClothes.ReInit(NTTimeManager.NTTimeGame, 5000);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
                }

                // always to last
                ProgressState = PROGESSSTATE.ACTION;
                if (Type == TYPE.EQUIP)
                {
                    // Equipping happens at once on the ready tick. FINISHED overwrites ACTION, so
                    // the ACTION block is skipped and FinishJobServer runs in this same call.
                    MainManager.ItemContainerManager.EquipItemContainerWeaponServer(CurrentNpc, BuildComponent, JobID, (byte)NpcJobEquip.TYPE.EQUIP_WEAPON, 1);
                    ProgressState = PROGESSSTATE.FINISHED;
                }
            }
        }
        // Also runs in the call where setup has just set ACTION, so the first progress step
        // happens on the ready tick.
        if (ProgressState == PROGESSSTATE.ACTION)
        {
            if (Type == TYPE.CRAFT)
            {
                bool SpeedModuleCompleted = false;
                // Cooking stations advance with the cooking speed module; every other craft type
                // uses the crafting module.
                if (BuildComponentCraft.GetCraftType() == global::BuildComponentCraft.CRAFT_TYPE.COOK)
                {
                    SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCooking.UpdateProgressServer(BuildComponentCraft.NTProgressController, NTTimeManager.NTTimeGame);
                }
                else
                {
                    SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressServer(BuildComponentCraft.NTProgressController, NTTimeManager.NTTimeGame);
                }
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentCraft.NTProgressController.GetProgressValue01());
                // CRAFT completes when the shared progress controller reports finished, not on the
                // module's returned flag, so progress added by other registered workers also
                // counts.
                if (BuildComponentCraft.NTProgressController.IsFinished() == true)
                {
                    // As in the other branches marked Order, ProgressState is already FINISHED
                    // when the completion code runs.
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    CraftItemServer();
                    // The transport recommendation is built from BuildComponent, not from
                    // BuildComponentCraft.
                    CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobTransportItemFromBuildComponent(BuildComponent);
                }
            }
            if (Type == TYPE.RESOURCE_BURN)
            {
                // Resource burning and graves both use the crafting speed module.
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressServer(BuildComponentRB.NTProgressController, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentRB.NTProgressController.GetProgressValue01());
                if (BuildComponentRB.NTProgressController.IsFinished() == true)
                {
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    RecourceBurnItemServer();
                }

            }
            if (Type == TYPE.GRAVE)
            {
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressServer(BuildComponentGrave.NTProgressController, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentGrave.NTProgressController.GetProgressValue01());
                if (BuildComponentGrave.NTProgressController.IsFinished() == true)
                {
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    BuryItemServer();

                }

            }
            if (Type == TYPE.REPAIR)
            {
                if (CurrentNpc != null)
                {
                    // Repairs by an NPC use its construction speed module; animals below use the
                    // module of the same name on AnimalAttributeController.
                    bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressServer(BuildComponent.BCR.NTProgressControllerRepair, NTTimeManager.NTTimeGame);
                    CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
                    if (BuildComponent.BCR.NTProgressControllerRepair.IsFinished() == true)
                    {
                        // Unlike CRAFT, the repair is applied before FINISHED is set.
                        BuildStructureManager.NTRepairBuildComponentServer(CurrentNpc, BuildComponent);
                        ProgressState = PROGESSSTATE.FINISHED; // Order
                    }
                }
                else
                if (CurrentAnimal != null)
                {
                    bool SpeedModuleCompleted = CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressServer(BuildComponent.BCR.NTProgressControllerRepair, NTTimeManager.NTTimeGame);
                    CurrentAnimal.TryReInitWorkSetFillAmount(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
                    if (BuildComponent.BCR.NTProgressControllerRepair.IsFinished() == true)
                    {
                        BuildStructureManager.NTRepairBuildComponentServer(CurrentAnimal, BuildComponent);
                        ProgressState = PROGESSSTATE.FINISHED; // Order
                    }
                }
            }
            if (Type == TYPE.CHANGE_STATE)
            {
                // CHANGE_STATE and POWER_ON_OFF have no setup branch, so they act on the first
                // ACTION pass, which is the same call in which the job became ready.
                BuildComponent.NTSetStateServer();
                ProgressState = PROGESSSTATE.FINISHED; // Order
            }
            if (Type == TYPE.POWER_ON_OFF)
            {
                BuildComponent.BCM.NTPowerOnOffBCMPowerControllerServer();
                ProgressState = PROGESSSTATE.FINISHED; // Order
            }
            if (Type == TYPE.CHANGE_CLOTHES)
            {
                // Only the panel is updated here; finishing depends on the clothes timer started
                // in setup.
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
                if (CurrentNpc.NpcLookController.NTTimerSwitchClothes.IsFinished() == true)
                {
                    // false is passed for ordinary clothes; the prison variant below passes true.
                    CurrentNpc.NpcLookController.NTSetStateServer(false);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.CUT_TREE)
            {
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleForester.UpdateProgressServer(TerrainTree.NTProgressController, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainTree.NTProgressController.GetProgressValue01());
                // CUT_TREE finishes on the flag returned by the forester module rather than on the
                // controller's IsFinished.
                if (SpeedModuleCompleted)
                {
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    DestroyTreeServer();
                }
            }
            if (Type == TYPE.MINE_BLOCK)
            {
                // Mining uses the miner module but finishes on the controller's IsFinished.
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleMiner.UpdateProgressServer(TerrainJobMineBlocks.NTProgressController, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainJobMineBlocks.NTProgressController.GetProgressValue01());
                if (TerrainJobMineBlocks.NTProgressController.IsFinished() == true)
                {
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    DestroyBlockServer(CurrentNpc);
                }
            }
            if (Type == TYPE.DESTROY_BUILDCOMPONENT)
            {
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressServer(TerrainJobDestroyBuildComponent.NTProgressController, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainJobDestroyBuildComponent.NTProgressController.GetProgressValue01());
                if (TerrainJobDestroyBuildComponent.NTProgressController.IsFinished() == true)
                {
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    // The skill sync info is computed from the component and stored on
                    // BuildStructureManager before the component is destroyed on the next line.
                    BuildStructureManager.NTS_NPC_SKILL_SYNC_INFO = NpcAttributeManager.ASV_DestroyComponentServer(CurrentNpc, TerrainJobDestroyBuildComponent.BuildComponent);
                    BuildStructureManager.DestroyBuildComponentNpcJobServer(CurrentNpc, TerrainJobDestroyBuildComponent.BuildComponent);
                }
            }
            if (Type == TYPE.REPLACE_BUILDCOMPONENT)
            {
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressServer(TerrainJobReplaceBuildComponent.NTProgressController, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainJobReplaceBuildComponent.NTProgressController.GetProgressValue01());
                if (TerrainJobReplaceBuildComponent.NTProgressController.IsFinished() == true)
                {
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    // The single replace job is wrapped in a one-element list, with the same job
                    // also passed as the first argument.
                    bool Success = BuildStructureManager.TryReplaceBuildComponentsServer(TerrainJobReplaceBuildComponent, new List<TerrainJobReplaceBuildComponent>() { TerrainJobReplaceBuildComponent }, CurrentNpc);
                    if (Success == false)
                    {
                        // On failure the job ends with the build-failed reason, and the return
                        // stops the bottom block from finishing it a second time with the normal
                        // reason, even though ProgressState is already FINISHED.
                        NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_BUILD_FAILED);
                        return;
                    }
                }
            }
            if (Type == TYPE.LOOT)
            {
                // The loot timer belongs to the produce controller selected by JobID and is
                // advanced here, not in the job's own NTTimerAction.
                BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.Update();
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.GetValue01());
                // Finish is read before the trigger is handled, so the finish decision uses this
                // tick's timer state whatever the AICF call does.
                bool IsFinished = BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.IsFinished();
                bool Trigger = BuildComponent.BCM.BCMProduceControllers[JobID].IsTriggerLoot();
                if (Trigger == true)
                {
                    // Whenever the produce controller reports a loot trigger, the start-loot call
                    // fires; this check runs on every ACTION tick until the loot is done.
                    AICF.AICF_BuildComponentStartLootServer(BuildComponent, CurrentCreature);
                }
                if (IsFinished == true)
                {
                    // LootBCM runs before FINISHED is set.
                    LootBCM();
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.ENTERTAINMENT)
            {
                CurrentNpc.NpcAttributeController.NpcEntertainmentController.Update();
                CurrentNpc.UIIconNpcNamePanelScript.SetEntertainmentValue(CurrentNpc.NpcAttributeController.NpcEntertainmentController.GetEntertainmentFactor01());
                // When entertainment completes, the NPC is unlinked from the slot with the
                // opposite flags to the link made in setup.
                if (CurrentNpc.NpcAttributeController.NpcEntertainmentController.IsFinished() == true)
                {
                    BuildComponentEntertainment.NTBuildComponentEntertainmentLinkNpcServer(CurrentNpc, JobID, false, true);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.CLEAN_GROUND)
            {
                // The action timer is updated once per call, before either panel reads it.
                NTTimerAction.Update();
                if (CurrentNpc != null)
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
                }
                // The NPC and animal checks here are independent ifs, not else-if, so both panels
                // update if both are set.
                if (CurrentAnimal != null)
                {
                    CurrentAnimal.TryReInitWorkSetFillAmount(NTTimerAction.GetValue01());
                }
                if (NTTimerAction.IsFinished() == true)
                {
                    // Cleaning removes the fire block stored in FireBlock, for NPCs and animals
                    // alike.
                    FireManager.NTRemoveFireBlockServer(FireBlock.TerrainBlock);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                    if (IsPlayerCommand)
                    {
                        // Only player-ordered cleaning adds a follow-up recommendation, taken from
                        // the NPC's current terrain block, so this path uses CurrentNpc.
                        CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobCleanGround(CurrentNpc.NpcMoveController.GetCurrentTerrainBlock());
                    }
                }
            }
            if (Type == TYPE.CLEAN_BUILDCOMPONENT)
            {
                NTTimerAction.Update();
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
                if (NTTimerAction.IsFinished() == true)
                {
                    BuildStructureManager.NTCleanBuildComponentServer(CurrentNpc, BuildComponent);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.FIRE_EXTINGUISH)
            {
                NTTimerAction.Update();
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
                if (NTTimerAction.IsFinished() == true)
                {
                    // The follow-up recommendation is added before the fire is put out, and it
                    // uses the NPC's current block rather than the fire block.
                    CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobExtinguishFire(CurrentNpc.NpcMoveController.GetCurrentTerrainBlock());
                    FireManager.NTFireBlockExtinguishServer(FireBlock.TerrainBlock);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.MAKE_RADIOCALL)
            {
                NTTimerAction.Update();
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
                if (NTTimerAction.IsFinished() == true)
                {
                    // The radio message goes out under the creature's owner ID, with JobID passed
                    // as the second argument.
                    AIRadioMessageManager.NT_SendAIPlayerRadioMessageCalledServer(CurrentCreature.NTIdentity.OwnerID, JobID);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.LURE_ANIMAL)
            {
                NTTimerAction.Update();
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
                if (NTTimerAction.IsFinished() == true)
                {
                    // Luring starts only after the action timer finishes, with false as the third
                    // argument.
                    AITameManager.TryStartLureAnimalMechanism(BuildComponentAnimalCage, CurrentNpc, false);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.OPEN_CLOSE_CAGE)
            {
                NTTimerAction.Update();
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
                if (NTTimerAction.IsFinished() == true)
                {
                    // The cage is opened when the timer finishes.
                    BuildComponentAnimalCage.NTOpenCageServer();
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.BUTCHER_STATIC)
            {
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressServer(AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher.GetProgressValue01());
                // Butchering finishes on the speed module's returned flag, and the target is
                // destroyed before FINISHED is set.
                if (SpeedModuleCompleted == true)
                {
                    DestroyButcherStaticServer();
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.SPACE_PROGRAM_BUILD)
            {
                bool SpeedModuleCompleted = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressServer(BuildComponentSpaceProgram.NTProgressController, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentSpaceProgram.NTProgressController.GetProgressValue01());
                if (SpeedModuleCompleted == true)
                {
                    // Each completed progress run adds a build point for this NPC and ends the
                    // job.
                    BuildComponentSpaceProgram.NT_AddBuildPointServer(CurrentNpc);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            if (Type == TYPE.CHANGE_CLOTHES_PRISON)
            {

                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
                if (CurrentNpc.NpcLookController.NTTimerSwitchClothes.IsFinished() == true)
                {
                    // Prison clothes pass true to NTSetStateServer, unlike the ordinary change
                    // above.
                    CurrentNpc.NpcLookController.NTSetStateServer(true);
                    ProgressState = PROGESSSTATE.FINISHED; // Order
                }
            }
            // This type sets ACTION in setup, but no work is done here, so the job stays in ACTION
            // as far as this method goes.
            if (Type == TYPE.SPACE_PROGRAM_ENTER)
            {
            }

        }
        // Reached whenever any stage in this call set FINISHED, including EQUIP on the ready tick.
        // Paths that already finished the job themselves return before getting here.
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
        }
    }
}
