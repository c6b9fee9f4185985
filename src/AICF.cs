/*
 * Routes server-side game events (damage, kills, looting, plant destruction, tree cutting) to the
 * AI controller attached to a creature, and builds and sends creature jobs for attack searches,
 * wake-ups, leaving the map, wandering, caging, fleeing, eating corpses, repairs and picking up
 * weapons. Most job helpers share one shape: check the creature, build a JobSelectInfo from a job
 * class, and if it is not invalid send its NTS payload through
 * MainManager.NetworkMainManager.NetworkNpcJobManager and return true. Static creatures take a
 * different path: they jump through the static position controller or AIAT SPM helpers instead of
 * getting a path job. The class keeps no state of its own besides two public tuning fields, but
 * some searches briefly set global flags on ItemContainerManager or AIPathManager and clear them
 * right after.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

public static class AICF
{
    /// <summary>
    /// Range handed to AICF_CreateDefaultJobAroundBlockAuto by TryCreateJobFollowOwner; it is
    /// public and mutable, so a change affects every later follow job.
    /// </summary>
    public static int STAYNEAR_FOLLOWOWNER = 5;
    /// <summary>
    /// Time argument for the same follow-owner job, passed straight through as the job's time
    /// value.
    /// </summary>
    public static float STAYNEAR_FOLLOWOWNER_TIME = 20f;

    /// <summary>
    /// Broadcasts to every group controller in AINpcManager.aiControllersGroup; each controller
    /// decides for itself whether its gathering point involves the given AI player.
    /// </summary>
    public static void TryResetTerrainBlocksGatheringPoint(int aiPlayerIDTarget) {
        foreach (AIControllerNpcGroup aic in AINpcManager.aiControllersGroup) {
            aic.TryResetTerrainBlocksGatheringPoint(aiPlayerIDTarget);
        }
    }

    /// <summary>
    /// Makes sure the NPC group event outlives an accepted quest by stretching the event's minimum
    /// timer. Example: if the timer has 60000 left and questTime is 300000, the timer is
    /// re-initialised at timeStamp with 300000 + 120000 = 420000; if it had 400000 left, nothing
    /// changes.
    /// </summary>
    public static void AICF_TryChangeAIControllerTimeFromQuestAccept(Creature creature, long timeStamp, long questTime) {
        if (creature == null) {
            return;
        }
        // Only group controllers carry an event ID; creatures with any other controller are left
        // alone.
        if (creature.AIController is AIControllerNpcGroup) {
            AIControllerNpcGroup aic = creature.AIController as AIControllerNpcGroup;
            AIEvent aiEv = AIEventManager.GetAIEventByID(aic.EventID);
            // If no event is found for the ID, nothing changes.
            if (aiEv != null) {
                long minTimeLeft = aiEv.NTTimerMinTime.GetTimeLeftAtTimeStamp(timeStamp);
                // The comparison is strict, so a timer whose time left exactly equals questTime is
                // still extended.
                if (minTimeLeft > questTime) {
                    // use aic time
                    return;
                }
                // The extra 2 * 60 * 1000 gives two minutes in the same millisecond units, so the
                // event cannot reset right as the quest ends.
                long newMinTime = questTime + 2 * 60 * 1000;    // 2 plus mins min longer hold time so event is not reset
                aiEv.NTTimerMinTime.ReInit(timeStamp, newMinTime);
            }
        }
    }

    /// <summary>
    /// Called by BuildComponent.SetBuildComponentDamageActionState
    /// </summary>
    public static void AICF_BuildComponentDamageActionServer(BuildComponent buildComponent, object damageDealer, float damage) {
        // Damage bookkeeping happens on the server only; on clients this returns at once.
        if (!NTSettings.IsServer()) {
            return;
        }

        // All three static hooks are called one after another with no early exit, so each of these
        // controller types gets the chance to record the same hit on the component.
        AIControllerAnimalNest.TryAddDamageDealerInfoBuildComponent(buildComponent, damageDealer, damage);
        AIControllerAnimalHerd.TryAddDamageDealerInfoBuildComponent(buildComponent, damageDealer, damage);
        AIControllerAnimalQuest.TryAddDamageDealerInfoBuildComponent(buildComponent, damageDealer, damage);
    }

    /// <summary>
    /// Called by Creature.SetStatusControllerDamageActions
    /// </summary>
    public static void AICF_StatusControllerDamageActionServer(object attackedObject, object damageDealer, float damage) {
        if (!NTSettings.IsServer()) {
            return;
        }
        // Anything that is not a creature, or a hit with no dealer, records nothing here; build
        // component damage goes through AICF_BuildComponentDamageActionServer instead.
        if (!(attackedObject is Creature)      //important for lying creatures to be only damageable by npcs
            || damageDealer == null) {
            return;
        }
        Creature attackedCreature = (Creature)attackedObject;
        // Creatures without a controller have nowhere to store dealer info.
        if (attackedCreature.AIController == null) {
            return;
        }

        //important: can be problem for AICF.SetActivateAggroOnHit for deactivated ai controllers (also for betrayal)
        if (Creature.TryGetStatusControllerOfCreature(attackedCreature).IsDead()
            || Creature.TryGetStatusControllerOfCreature(attackedCreature).IsBlockedAll()) {
            return;
        }

        // The dealer is reduced to its owner ID; an owner ID of -2 ends processing with nothing
        // recorded.
        int dealerID = NTIdentityManager.GetOwnerIDOfObject(damageDealer);
        if (dealerID == -2) {
            return;
        }
        // Each controller check below is a separate if rather than an else-if, so a controller
        // matching more than one type gets every matching call. The group controller receives the
        // attacked object and owner ID.
        if (attackedCreature.AIController is AIControllerNpcGroup) {
            AIControllerNpcGroup aic = (AIControllerNpcGroup)attackedCreature.AIController;
            aic.AddDamageDealerInfoCreatue(attackedObject, dealerID, damage);
        }
        // The attack controller records only the owner ID and damage, through its event trigger
        // controller.
        if (attackedCreature.AIController is AIControllerNpcAttack) {
            AIControllerNpcAttack aic = (AIControllerNpcAttack)attackedCreature.AIController;
            aic.AICEventTriggerController.AddDamageDealerInfo(dealerID, damage);
        }
        // The animal controllers receive the creature and the raw dealer object, not the owner ID,
        // and resolve the dealer themselves.
        if (attackedCreature.AIController is AIControllerAnimalNest) {
            AIControllerAnimalNest aic = (AIControllerAnimalNest)attackedCreature.AIController;
            aic.TryAddDamageDealerInfo(attackedCreature, damageDealer, damage);
        }
        if (attackedCreature.AIController is AIControllerAnimalHerd) {
            AIControllerAnimalHerd aic = (AIControllerAnimalHerd)attackedCreature.AIController;
            aic.TryAddDamageDealerInfo(attackedCreature, damageDealer, damage);
        }
        if (attackedCreature.AIController is AIControllerAnimalDefend) {
            AIControllerAnimalDefend aic = (AIControllerAnimalDefend)attackedCreature.AIController;
            aic.TryAddDamageDealerInfo(attackedCreature, damageDealer, damage);
        }
        if (attackedCreature.AIController is AIControllerAnimalQuest) {
            AIControllerAnimalQuest aic = (AIControllerAnimalQuest)attackedCreature.AIController;
            aic.TryAddDamageDealerInfo(attackedCreature, damageDealer, damage);
        }
        if (attackedCreature.AIController is AIControllerAnimalCarrion) {
            AIControllerAnimalCarrion aic = (AIControllerAnimalCarrion)attackedCreature.AIController;
            aic.TryAddDamageDealerInfo(attackedCreature, damageDealer, damage);
        }
        if (attackedCreature.AIController is AIControllerAnimalGroup) {   // hyenas
            AIControllerAnimalGroup aic = (AIControllerAnimalGroup)attackedCreature.AIController;
            aic.TryAddDamageDealerInfo(attackedCreature, damageDealer, damage);
        }
    }

    /// <summary>
    /// Called by BuildComponentLoot.StartLootByPlayerIDServer
    /// </summary>
    public static void AICF_BuildComponentStartLootServer(BuildComponent buildComponent, object damageDealer) {
        // Components not linked to a controller ignore looting; otherwise the controller is told
        // at the current game time.
        if (buildComponent.LinkedAIController == null) {
            return;
        }
        buildComponent.LinkedAIController.OnStartLootServer(damageDealer, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Shared gate for attack searches and wake-ups: false when the creature has no status
    /// controller or is in the middle of a jump, true otherwise.
    /// </summary>
    public static bool AIFC_IsAttackSearchValid(Creature creature) {
        CreatureStatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);
        if (statusController == null || statusController.IsInActiveJump()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// AIControllerNpcGroup
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// 
    /// Npc | Animal | Nest | Herd | Camp | Rover | Fisher | Spawner |
    /// </summary>
    public static bool AICF_TrySearchMeleeAOEFromRangeAttackServer(Creature creature) {
        // Only the server searches; clients always get false.
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }
        // The search itself is the direct AOE melee job in AIAT; its result is returned unchanged.
        if (AIAT.TrySearchMeleeAttackDirectAOEJobServer(creature)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// AIControllerNpcGroup
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// AIControllerAnimalCarrion
    /// AIControllerAnimalGroup
    /// 
    /// Npc | Animal | Nest | Herd | Camp | Rover | Fisher | BuildComponentAnimalCage |
    /// </summary>
    public static bool AICF_TrySearchRangeFromMeleeAttackServer(Creature creature, StatusController statusControllerTarget) {
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }
        

        // After the server and jump gates, the shared default decides.
        return AICF_TrySearchRangeFromMeleeAttackServerDefault(creature, statusControllerTarget);
    }

    /// <summary>
    /// All supported
    /// </summary>
    private static bool AICF_TrySearchRangeFromMeleeAttackServerDefault(Creature creature, StatusController statusControllerTarget) {
        // A creature without a controller never switches from melee to range.
        if (creature.AIController == null) {
            return false;
        }
        // Only creature targets qualify, so a build component target gives false.
        if (!(statusControllerTarget is CreatureStatusController)) {
            return false;
        }

        // Uses the range-from-watch search, not the normal attack search.
        return AIAT.TrySearchRangeJobFromWatchServer(creature);
    }

    /// <summary>
    /// AIControllerAnimalPet
    /// </summary>
    public static bool AICF_TrySearchAttackJobPetNonCombatModeServer(Creature creature) {
        // Unlike the other searches, this one has no jump check; it only requires the controller
        // to be a pet controller, which then runs its own combat search.
        if (!NTSettings.IsServer()) {
            return false;
        }
        // A failed cast yields null, so creatures with any other controller, or none, return
        // false.
        AIControllerAnimalPet aic = creature.AIController as AIControllerAnimalPet;
        if (aic == null) {
            return false;
        }
        return aic.TrySearchCombatJob(creature);
    }

    /// <summary>
    /// AIControllerNpcGroup
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// AIControllerAnimalCarrion
    /// AIControllerAnimalGroup (Hyenas)
    /// AIControllerAnimalCage
    /// AIControllerAnimalPet
    /// 
    /// Npc | Animal | Nest | Herd | Camp | Rover | Fisher |
    /// </summary>
    public static bool AICF_TrySearchAttackJobWalkingServer(Creature creature) {
        if (!NTSettings.IsServer()) {
            return false;
        }
        // The jump gate comes before the default, which then requires a controller and runs the
        // normal attack search.
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }

        return AICF_TrySearchAttackJobWalkingServerDefault(creature);
    }

    /// <summary>
    /// All controller
    /// </summary>
    private static bool AICF_TrySearchAttackJobWalkingServerDefault(Creature creature) {
        // No controller means no attack search at all.
        if (creature.AIController == null) {
            return false;
        }
        return AIAT.TrySearchAttackJobNormalServer(creature);
    }

    /// <summary>
    /// AIControllerNpcGroup
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// AIControllerAnimalCarrion
    /// AIControllerAnimalGroup (Hyenas)
    /// AIControllerAnimalCage
    /// 
    /// Npc | Animal | Nest | Herd | Camp | Rover | Fisher |
    /// </summary>
    public static bool AICF_TrySearchAttackJobStandingServer(Creature creature) {
        // Standing searches depend on the creature kind. An NPC with a player-owned controller, or
        // with no controller, uses the range-from-watch search. Any other NPC with a controller
        // uses the normal search. Animals try the normal search and then fall back to
        // melee-from-watch. A creature that matches neither kind returns false.
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }

        if (creature is Npc) {
            if (creature.AIController != null) {
                // Ownership is read from the creature's identity, not from the controller.
                if (AIPlayerManager.IsPlayer(creature.NTIdentity.OwnerID)) {
                    // player owned controller
                    if (AIAT.TrySearchRangeJobFromWatchServer(creature)) {
                        return true;
                    }
                } else {
                    if (AICF_TrySearchAttackJobStandingServerDefault(creature)) {
                        return true;
                    }
                }
            } else {
                // (NPC without ai controller)
                if (AIAT.TrySearchRangeJobFromWatchServer(creature)) {
                    return true;
                }
            }
        }
        // This is a separate check, not an else, so a creature that failed the NPC branch is also
        // tested here.
        if (creature is Animal) {
            // For an animal without a controller the default returns false, so such an animal
            // always reaches the melee fallback.
            if (AICF_TrySearchAttackJobStandingServerDefault(creature)) {
                return true;
            }
            else if (AIAT.TrySearchMeleeJobFromWatchServer(creature)) {  // fallback
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// All controllers
    /// Have to check if has a controller
    /// </summary>
    private static bool AICF_TrySearchAttackJobStandingServerDefault(Creature creature) {
        // Required because the Animal branch of the standing search calls this without checking
        // the controller first.
        if (creature.AIController == null) {
            return false;
        }
        return AIAT.TrySearchAttackJobNormalServer(creature);
    }

    /// <summary>
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// AIControllerAnimalCarrion
    /// AIControllerAnimalGroup (Hyenas)
    /// 
    /// Animal | Nest | Herd | Camp | Rover | Fisher |
    /// </summary>
    public static bool AICF_TrySearchAttackJobStayServer(Creature creature) {
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }
        // Only AIControllerAnimalNest controllers get a stay search, whatever the summary lists;
        // every other controller returns false.
        if (!(creature.AIController is AIControllerAnimalNest)) {
            return false;
        }

        return AICF_TrySearchAttackJobStayServerDefault(creature);
    }

    /// <summary>
    /// All controller for animals
    /// </summary>
    private static bool AICF_TrySearchAttackJobStayServerDefault(Creature creature) {
        // After the nest check this cannot be null, since an is-test on null is false.
        if (creature.AIController == null) {
            return false;
        }

        return AIAT.TrySearchAttackJobNormalServer(creature);
    }

    /// <summary>
    /// AIControllerNpcAttack
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// 
    /// Npc | Animal | Nest | Herd | Camp | Rover | Fisher |
    /// </summary>
    public static bool AICF_TrySearchAttackJobMeleeAttackFromBuildComponentServer(Creature creature, StatusController statusControllerTarget) {
        // Gives each controller type's static melee search a turn against a build component
        // target, in a fixed order. The first one that returns true wins, so the order sets
        // priority and the later searches are not run.
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }

        // The NPC attack controller is tried first, before all animal controller types.
        if (AIControllerNpcAttack.TrySearchAttackJobMeleeAttackBuildComponentServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalNest.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;            
        }
        if (AIControllerAnimalHerd.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalDefend.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalQuest.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalAttack.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// AIControllerNpcAttack
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// 
    /// Npc | Animal | Nest | Herd | Camp | Rover | Fisher |
    /// </summary>
    public static bool AICF_TrySearchAttackJobMeleeAttackFromItemContainerServer(Creature creature, StatusController statusControllerTarget) {
        // Same priority chain as the build component variant, including the same NPC attack build
        // component search, applied when the target is an item container.
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }

        // First true wins; the animal searches after it run only if this one fails.
        if (AIControllerNpcAttack.TrySearchAttackJobMeleeAttackBuildComponentServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalNest.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalHerd.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalDefend.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalQuest.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        if (AIControllerAnimalAttack.TrySearchAttackJobMeleeAttackFromMeleeJobServer(creature, statusControllerTarget)) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// AIControllerAnimalPet (can be deactivated in AIControllerAnimalPet.UpdateAICAttack
    /// AIControllerAnimalCage
    /// AIControllerAnimalNest
    /// AIControllerAnimalHerd
    /// AIControllerAnimalDefend
    /// AIControllerAnimalAttack
    /// AIControllerAnimalQuest
    /// AIControllerNpcAttack
    /// AIControllerNpcGroup
    /// 
    /// Npc | Animal | Nest | Herd | Camp | Watchmen | Rover | Fisher |
    /// </summary>
    public static bool AICF_TrySearchAttackJobRangeAttackBuildComponentServer(Creature creature, StatusController statusControllerTarget) {
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }

        // The server and jump gates pass; the default then checks the target type.
        return AICF_TrySearchAttackJobRangeAttackBuildComponentDefault(creature, statusControllerTarget);
    }

    /// <summary>
    /// All supported 
    /// </summary>
    private static bool AICF_TrySearchAttackJobRangeAttackBuildComponentDefault(Creature creature, StatusController statusControllerTarget) {
        // Requires a controller, a build component target, and a target that is not a turret; only
        // then does the normal attack search run.
        if (creature.AIController == null) {
            return false;
        }
        if (!(statusControllerTarget is BuildComponentStatusController)) {
            return false;
        }
        // Turret components are excluded by checking the status controller's referenced object.
        if (((BuildComponentStatusController)statusControllerTarget).ReferencedObject is BuildComponentTurret) {
            return false;
        }

        return AIAT.TrySearchAttackJobNormalServer(creature);
    }

    /// <summary>
    /// Should be used for AI_CalcUpdate in AIController's, to check if controller is active or pause all activities
    /// </summary>
    public static bool AICF_IsJobSearchValid(Creature creature) {
        // A controller should stay idle while its creature has no status controller, or is
        // immobilized, dead, blocked, mid-jump or burning; any one of these gives false.
        CreatureStatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);
        if (statusController == null || statusController.IsImmobilized() || statusController.IsDead() || statusController.IsBlockedAll() || statusController.IsInActiveJump() || statusController.IsBurning()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Should be used for AI_CalcUpdate in AIController's, to check if combat is active or inactive eg. sleep jobs
    /// </summary>
    public static bool AICF_IsInNoCombatAction(Creature creature) {
        // True only when a combat controller exists and it is not in melee combat; a missing
        // combat controller counts as being in combat.
        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(creature);
        if (combatController == null || combatController.IsInMeleeCombat) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Normal after unhatching, but can set new info for all npcs AIEVent/AIController
    /// </summary>
    public static bool AICF_OnUnHatchServer(Creature creature) {
        // Without a controller the unhatch hand-off cannot happen; this is logged as a warning and
        // reported as false.
        if (creature.AIController == null) {
            Log.Writeln(Log.WARN, "AICF_OnUnHatchServer: AIController null");
            return false;
        }
        // The controller's own OnUnHatchServerZ does the work; this only forwards to it.
        creature.AIController.OnUnHatchServerZ(creature);
        return true;
    }

    public static bool AICF_TryCreateUnhatchJob(Creature creature, TerrainBlock terrainBlockTarget) {
        CreatureStatusController cic = Creature.TryGetStatusControllerOfCreature(creature);
        MoveController pnl = Creature.TryGetMoveControllerOfCreature(creature);
        CreatureStaticPositionController csmc = Creature.TryGetStaticPositionControllerOfCreature(creature);
        // Dead creatures get no unhatch job.
        if (!cic.IsAlive()) {
            return false;
        }
        // Static spawn/despawn creatures jump straight to the target and report success without a
        // path job.
        if (csmc != null && csmc.IsStaticSpawnDespawn()) {
            csmc.NTJumpToPositionDespawnServer(terrainBlockTarget); return true;
        }
        // Everyone else gets a go-to-terrain-block job with NORMAL command type and the fixed
        // values 102 and 1f; it is sent only if valid.
        JobSelectInfo ulosi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalTarget(creature, terrainBlockTarget, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, 102, 1f);
        if (!ulosi.IsInvalid()) {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)ulosi.NTS);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends an NPC back to a container it owns to re-equip a dropped weapon, unless enemies stand
    /// near that container.
    /// </summary>
    public static bool AICF_TryEquipLostWeapon(Npc npc) {
        // Ranged attackers never look for a lost weapon here.
        if (npc.CreatureCombatController.IsRangeAttack()) {
            return false;
        }
        // The search runs only while the weapon slot or the block slot is empty; with both filled
        // there is nothing to recover.
        if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull() && !npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull()) {
            return false;
        }

        foreach (ItemContainer itemContainer in MainManager.ItemContainerManager.ItemContainersRelated) {
            // Only containers whose item status has related controller type 1 and whose related ID
            // equals this NPC's identity ID are candidates.
            if (itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerType != 1) {
                continue;
            }
            if (itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerTypeID != npc.NTIdentity.ID) {   // npc owns itemcontainer
                continue;
            }

            // Containers with enemies of the NPC's owner within 10 of the container block are
            // skipped, so the NPC does not walk into a fight.
            if (AISF.CheckEnemiesNearby(npc.NTIdentity.OwnerID, itemContainer.TerrainBlock.TerrainBlockIndex, 10f)) {
                continue;
            }

            // The first container that yields a valid equip job gets it; the rest are not checked.
            // There is no distance limit in this variant.
            JobSelectInfo jsi = NpcJobEquip.CreateJobSelectInfoAI(npc, itemContainer);
            if (!jsi.IsInvalid()) {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jsi.NTS);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only Generic Npcs (!npc.CreatureCombatController.IsEquipLostWeaponsPlayer)
    /// </summary>
    public static bool AICF_TryEquipLostWeaponPlayer(Npc npc, float maxDistance) {
        // Same start as AICF_TryEquipLostWeapon, but also gated by the combat controller's
        // IsEquipLostWeaponsPlayer flag and limited by distance.
        if (npc.CreatureCombatController.IsRangeAttack()) {
            return false;
        }
        if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull() && !npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull()) {
            return false;
        }
        if (!npc.CreatureCombatController.IsEquipLostWeaponsPlayer) {
            return false;
        }

        foreach (ItemContainer itemContainer in MainManager.ItemContainerManager.ItemContainersRelated) {
            // Candidates here carry related controller type 4, and their related ID must match the
            // NPC's remembered weapon ID or remembered block ID.
            if (itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerType != 4) {
                continue;
            }
            if (itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerTypeID == npc.NpcItemUseController.CurrentRememberIDWeapon
                || itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerTypeID == npc.NpcItemUseController.CurrentRememberIDBlock) {
                // npc owns itemcontainer

                if (AISF.CheckEnemiesNearby(npc.NTIdentity.OwnerID, itemContainer.TerrainBlock.TerrainBlockIndex, 10f)) {
                    continue;
                }

                // Distances are compared squared to avoid a square root. Example: maxDistance 5
                // gives a limit of 25; a container offset by (3, 0, 4) has distSquare 25, which is
                // not greater, so it is accepted.
                float distSquare = Vector3.SqrMagnitude(npc.transform.position - itemContainer.transform.position);
                if (distSquare > (maxDistance * maxDistance)) {
                    continue;
                }

                JobSelectInfo jsi = NpcJobEquip.CreateJobSelectInfoAI(npc, itemContainer);
                if (!jsi.IsInvalid()) {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jsi.NTS);
                    return true;
                }
            }
        }
        return false;
    }

    public static bool AICF_TrySearchQuestMarkedWeapon(Npc npc, int aiplayerIDTarget) {
        // The quest system must allow this NPC to equip weapons, or nothing is searched.
        bool questNpcWeaponEquipAllowed = AIQuestManager.IsNpcWeaponEquipAllowed(npc);
        if (!questNpcWeaponEquipAllowed) {
            return false;
        }

        // With a ranged weapon, the only search is for quest-marked ammo, and only when the weapon
        // uses ammo and the ammo is empty; no new weapon is looked for.
        if (npc.NpcItemUseController.IsRangedWeaponEquiped()) {
            // ammo
            if (!ItemFunctions.IsItemTypeWeaponRangedAmmo(npc.NpcItemUseController.EquipmentBaseWeapon.ItemEquipment)) {
                return false;
            }
            if (!npc.NpcItemUseController.AmmoUseController.IsAmmoEmpty()) {
                return false;
            }
            JobSelectInfo jsiAmmo = NpcJobEquip.CreateJobSelectInfoSearchAmmoQuestMarked(npc, aiplayerIDTarget);
            if (!jsiAmmo.IsInvalid()) {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jsiAmmo.NTS);
                return true;
            }
            return false;
        }
        // An NPC that already holds melee and block has nothing to gain.
        if (npc.NpcItemUseController.IsMeleeAndBlockEquiped()) {
            return false;
        }

        // Later checks override earlier ones: a held melee weapon means look for a block, a held
        // block means look for a melee weapon, and otherwise ALL is kept.
        ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.ALL;
        if (!npc.NpcItemUseController.IsAnyWeaponEquiped()) {
            weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.ALL;
        }
        if (npc.NpcItemUseController.IsMeleeWeaponEquiped()) {
            weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.BLOCK;
        }
        if (npc.NpcItemUseController.IsBlockEquiped()) {
            weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.MELEE;
        }

        // The quest-marked search is scoped to the given AI player ID; only a valid result is
        // sent.
        JobSelectInfo jsi = NpcJobEquip.CreateJobSelectInfoSearchQuestMarked(npc, aiplayerIDTarget, weaponSearchType);
        if (!jsi.IsInvalid()) {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jsi.NTS);
            return true;
        }
        return false;
        
    }

    /// <summary>
    /// Bait
    /// </summary>
    public static bool AICF_CheckSearchWeaponValid(Npc npc, float range, AICF.WEAPON_PLAYERS_SEARCH_MODE searchMode, AICF.WEAPON_AREA_SEARCH_MODE areaMode) {
        // Calls the weapon search with isExecuteJob false, so it only reports whether a reachable
        // weapon exists; no job is sent.
        return AICF_TrySearchWeapon(npc, range, searchMode, areaMode, false);
    }

    /// <summary>
    /// Use on controller? which? all "DEFAULT_AND_AICONTROLLER_FACTION", DEFAULT_AND_ALL_AIPLAYERS
    /// </summary>
    /// <param name="isExecuteJob">Set false to only get weapons as bait (has to be used in Job reactions immediately)</param>
    public static bool AICF_TrySearchWeapon(Npc npc, float range, AICF.WEAPON_PLAYERS_SEARCH_MODE searchMoce, WEAPON_AREA_SEARCH_MODE areaMode = WEAPON_AREA_SEARCH_MODE.RADIUS, bool isExecuteJob = true) {
        // This local is always true, so the forbid-ignore flag below is always raised around each
        // collector call.
        bool setRightBlockItem = true;
        // NPCs holding a ranged weapon, or both melee and block, do not search; a controller is
        // needed for the hostile list.
        if (npc.NpcItemUseController.IsRangedWeaponEquiped()) {
            return false;
        }
        if (npc.NpcItemUseController.IsMeleeAndBlockEquiped()) {
            return false;
        }
        if (npc.AIController == null) {
            return false;
        }

        // Builds the ordered list of AI player IDs whose containers may be taken from. Both modes
        // put -1 first, so it is always searched first, then add the controller's hostile IDs or
        // all AI player IDs, skipping duplicates.
        List<int> aiPlayerIDsHostile = new List<int>();
        if (searchMoce == WEAPON_PLAYERS_SEARCH_MODE.DEFAULT_AND_AICONTROLLER_FACTION) {
            aiPlayerIDsHostile.Add(-1);
            List<int> newAIPlayerIDsHostile = npc.AIController.GetAIPlayerIDsHostileTo();
            foreach (int id in newAIPlayerIDsHostile) {
                if (!aiPlayerIDsHostile.Contains(id)) {
                    aiPlayerIDsHostile.Add(id);
                }
            }
        }
        else if (searchMoce == WEAPON_PLAYERS_SEARCH_MODE.DEFAULT_AND_ALL_AIPLAYERS) {
            aiPlayerIDsHostile.Add(-1);
            List<int> newAIPlayerIDsHostile = AIPlayerManager.GetAllAIPlayerIDs();
            foreach (int id in newAIPlayerIDsHostile) {
                if (!aiPlayerIDsHostile.Contains(id)) {
                    aiPlayerIDsHostile.Add(id);
                }
            }
        }

        // IDs are tried in list order, and the first ID that yields a valid steal job ends the
        // search with true.
        foreach (int aiPlayerIDHostile in aiPlayerIDsHostile) {
            // search melee or block?
            ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.ALL;
            if (!npc.NpcItemUseController.IsAnyWeaponEquiped()) {
                weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.ALL;
            }
            if (npc.NpcItemUseController.IsMeleeWeaponEquiped()) {
                weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.BLOCK;
            }
            if (npc.NpcItemUseController.IsBlockEquiped()) {
                weaponSearchType = ItemFunctions.WEAPON_SEARCH_TYPE.MELEE;
            }

            if (areaMode == WEAPON_AREA_SEARCH_MODE.RADIUS) {
                if (setRightBlockItem) {
                    // The forbid-ignore flag is a static on ItemContainerManager, so it is raised
                    // only for this collector call and cleared right after; every other container
                    // search in between would see it too.
                    ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
                }
                ItemContainerCollector icc = MainManager.ItemContainerManager.TryCreateItemContainerCollectorWeapon(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, range, aiPlayerIDHostile, weaponSearchType);
                if (setRightBlockItem) {
                    ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
                }

                // A null collector means nothing was found for this ID, and the loop moves on to
                // the next one.
                if (icc == null) {
                    continue;
                }
                // Only the first collected container, ItemContainers[0], is tried; if its job is
                // invalid, the next hostile ID is tried rather than the next container.
                JobSelectInfo jsi = NpcJobEquip.CreateJobSelectInfoSearchSteal(npc, icc.ItemContainers[0], true);
                if (!jsi.IsInvalid()) {
                    // In bait mode the valid job is built but not sent, and true is still
                    // returned.
                    if (isExecuteJob) {
                        MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jsi.NTS);
                    }
                    return true;
                }
            }
            else if (areaMode == WEAPON_AREA_SEARCH_MODE.NAVMESH) {
                if (setRightBlockItem) {
                    ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
                }
                // The navmesh search takes an int range, so the float is truncated: 12.7 becomes
                // 12.
                ItemContainerCollector icc = ItemContainerManager.TryCreateItemContainerCollectorWeaponNavSearch(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, (int)range, aiPlayerIDHostile, weaponSearchType);
                if (setRightBlockItem) {
                    ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
                }

                if (icc == null) {
                    continue;
                }
                JobSelectInfo jsi = NpcJobEquip.CreateJobSelectInfoSearchSteal(npc, icc.ItemContainers[0], true);
                if (!jsi.IsInvalid()) {
                    if (isExecuteJob) {
                        MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jsi.NTS);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    public static bool AICF_OnLeaveMapServer(Creature creature) {
        // Same hand-off pattern as unhatching: a missing controller is logged as a warning and
        // returns false, otherwise the controller's OnLeaveMapServerZ runs.
        if (creature.AIController == null) {
            Log.Writeln(Log.WARN, "AICF_OnLeaveMapServer: AIController null");
            return false;
        }
        creature.AIController.OnLeaveMapServerZ(creature);
        return true;
    }

    /// <summary>
    /// Default for: Herd, Nest, Quest, Defend, Rover
    /// </summary>
    public static bool AICF_TryCheckDespawnCreatureDefault(Creature creature, TerrainBlock terrainBlockTarget) {
        MoveController pnl = Creature.TryGetMoveControllerOfCreature(creature);

        //react if quest is active
        if (!AIF.IsLeaveMapDespawnValid(creature)) {
            Log.Writeln(Log.WARN, "Cannot despawn leave map: " + creature.CreatureControlInfo.GetFullName());
            return false;
        }

        // Despawn starts only once the creature's current block is the target block; anywhere else
        // returns false so the caller keeps waiting.
        TerrainBlock tb = Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock();
        if (tb == terrainBlockTarget) {
            // start despawn
            return true;
        }
        return false;
    }

    /// <summary>
    /// Teleport into chunk:
    /// AIEventQuest
    /// AIEventWander
    /// Rover
    /// Nest
    /// Herd
    /// </summary>
    public static bool AICF_TryResetTerrainBlockLeaveDefault(Creature creature, AICCreatureStateController aic, TerrainBlock terrainBlockLeave) {
        // check if leave block is valid
        if (TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), terrainBlockLeave)) {
            return false;
        }

        // When no leave block can be found, this is logged and nothing is changed.
        TerrainBlock tbLeaveNew = AIMF.GetTerrainBlockLeaveMapCreature(creature);
        if (tbLeaveNew == null) {
            Log.Writeln(Log.ATTSTS, "TerrainBlockTarget = null | cannot set new leave block");
            return false;
        }
        aic.SetTerrainBlockTarget(creature, tbLeaveNew);
        aic.SetTerrainBlockCheck(creature, tbLeaveNew);
        aic.SetTerrainBlockLeave(creature, tbLeaveNew);
        return true;
    }

    /// <summary>
    /// Can use default leave path from creature mejo.PathTerrainBlockIndicesLeaveMap
    /// Default for:
    /// AIControllerAnimalHerd,
    /// AIControllerAnimalNest
    /// Rover
    /// </summary>
    public static bool AICF_TryCreateLeaveJobDefaultDirect(Creature creature) {
        // Picks the leave block from AIMF, logs and fails if there is none, and otherwise hands it
        // to the default leave job.
        TerrainBlock tbLeaveNew = AIMF.GetTerrainBlockLeaveMapCreature(creature);
        if (tbLeaveNew == null) {
            Log.Writeln(Log.ATTSTS, "TerrainBlockTarget = null | cannot set new leave block");
            return false;
        }
        return AICF_TryCreateLeaveJobDefault(creature, tbLeaveNew);
    }

    public static bool AICF_TryCreateLeaveJobDefault(Creature creature, TerrainBlock terrainBlockTarget) {
        CreatureStatusController cic = Creature.TryGetStatusControllerOfCreature(creature);
        MoveController pnl = Creature.TryGetMoveControllerOfCreature(creature);
        CreatureStaticPositionController csmc = Creature.TryGetStaticPositionControllerOfCreature(creature);
        // Dead creatures get no leave job.
        if (!cic.IsAlive()) {
            return false;
        }
        // Static spawn/despawn creatures jump straight into the despawn at the target block and
        // report success.
        if (csmc != null && csmc.IsStaticSpawnDespawn()) {
            // despawn 0
            csmc.NTJumpToPositionDespawnServer(terrainBlockTarget);
            return true;
        }

        JobSelectInfo jsi = JobSelectInfo.Null();
        // NPCs and other creatures use the same job builder with different fixed type values, 3
        // for NPCs and 101 otherwise, and no follow-up path.
        if (creature is Npc) {
            //last path is no path
            jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTarget(creature, terrainBlockTarget, (byte)3, 1f, null);
        }
        else {
            //last path is no path
            jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTarget(creature, terrainBlockTarget, (byte)101, 1f, null);
        }

        if (!jsi.IsInvalid()) {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsi.NTS);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Default for rovers, herd area flocking leaders, controller nest ground (not static)
    /// </summary>
    public static bool AICF_TryWakeUpCreature(Creature creature) {
        // Each gate must pass first: server only, and not mid-jump.
        if (!NTSettings.IsServer()) {
            return false;
        }
        if (!AIFC_IsAttackSearchValid(creature)) {
            return false;
        }

        // Nest, defend and quest controllers wake through the shared AIAT wake-up regardless of
        // whether the creature is static.
        if (creature.AIController is AIControllerAnimalNest) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }
        if (creature.AIController is AIControllerAnimalDefend) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }
        if (creature.AIController is AIControllerAnimalQuest) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }
        // A herd controller wakes only a static creature. A non-static herd creature skips the
        // else-if chain below and ends at false.
        if (creature.AIController is AIControllerAnimalHerd) {
            if (creature.IsStatic()) {
                return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
            }
        }
        else if (creature.AIController is AIControllerAnimalPet) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }
        else if (creature.AIController is AIControllerAnimalCage) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }
        else if (creature.AIController is AIControllerAnimalCarrion) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }
        else if (creature.AIController is AIControllerAnimalGroup) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }
        else if (creature.AIController is AIControllerNpcGroup) {
            return AIAT.AIC_GENERAL_TryWakeUp(creature.AIController, creature);
        }

        // Controller types not listed, and creatures without a controller, are not woken.
        return false;
    }

    /// <summary>
    /// Default for rovers, herd area flocking leaders, controller nest ground (not static)
    /// </summary>
    public static bool TrySearchWakeUpUpdateServer(Creature creature) {
        // Only nest controllers qualify; unlike AICF_TryWakeUpCreature this does no server or jump
        // check.
        if ((creature.AIController as AIControllerAnimalNest) == null) {
            return false;
        }
        return AIAT.AIC_GENERAL_TryWakeUp((creature.AIController as AIControllerAnimalNest), creature);
    }

    /// <summary>
    /// Offers the repair to each creature in list order and stops at the first one that gets a
    /// repair job; an empty list or a null component returns false.
    /// </summary>
    public static bool AICF_TryRepairNestDefault(List<Creature> creatures, BuildComponent buildComponentToRepair) {
        if (buildComponentToRepair == null) {
            return false;
        }
        foreach (Creature creature in creatures) {
            if (AICF_TryRepairNestDefault(creature, buildComponentToRepair)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// (non static)
    /// </summary>
    public static bool AICF_TryRepairNestDefault(Creature creature, BuildComponent buildComponentToRepair) {
        if (buildComponentToRepair == null) {
            return false;
        }
        // Static creatures and creatures that AIF reports as unhatched are never sent to repair.
        if (creature.IsStatic() || AIF.IsCreatureUnHatch(creature)) {
            return false;
        }

        JobSelectInfo jsi = JobSelectInfo.Null();
        // The repair job builder decides whether the creature can reach and repair the component;
        // only a valid job is sent.
        jsi = NpcJobBuildComponentAction.CreateJobSelectInfoRepairAI(creature, buildComponentToRepair);
        if (!jsi.IsInvalid()) {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jsi.NTS);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lingering move job
    /// </summary>
    public static bool AICF_TryAfterOverEventWatch(Creature creature, int range) {
        // The Watch, Normal and Auto wrappers differ only in the command type; Auto takes it from
        // Creature.GetCommandType.
        return AICF_TryAfterOverEvent(creature, range, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH);
    }

    /// <summary>
    /// Lingering move job
    /// </summary>
    public static bool AICF_TryAfterOverEventNormal(Creature creature, int range) {
        return AICF_TryAfterOverEvent(creature, range, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL);
    }

    /// <summary>
    /// Lingering move job
    /// </summary>
    public static bool AICF_TryAfterOverEventAuto(Creature creature, int range) {
        return AICF_TryAfterOverEvent(creature, range, Creature.GetCommandType(creature));
    }

    /// <summary>
    /// AIC after event is over
    /// Lingering move job
    /// </summary>
    public static bool AICF_TryAfterOverEvent(Creature creature, int range, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType) {
        if (creature.AICVars.IsAfterEventOver && creature.IsStaticSpawnDespawn() && !creature.IsStatic()) {    //no ainpc static spawn exists
            creature.AICVars.IsAfterEventOver = false;
            if (AICF_CreateDefaultJob(creature, range, 5f, commandType)) {
                return true;
            }
        }
        return false;
    }

    public static bool AICF_CreateCageTameJobNormal(Animal animal) {
        return AICF_CreateCageTameJob(animal, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL);
    }

    /// <summary>
    /// won't work for disabled static animals
    /// </summary>
    public static bool AICF_CreateCageTameJob(Animal animal, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType) {
        // The cage is looked up from the ID stored on the animal's status controller; no cage
        // found means no job.
        BuildComponentAnimalCage buildComponentCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(animal.AnimalStatusController.GetBuildComponentCageID());
        if (buildComponentCage == null) {
            return false;
        }
        // The target is the cage's action block at TERRAINBLOCK_DO_INDEX_CAGE, and its EndRotation
        // vector becomes a yaw angle. Example: an EndRotation of (1, 0, 0) looks along +x, which
        // gives a y euler angle of 90.
        TerrainBlock tb = buildComponentCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentCage.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock;
        float endRotation = Quaternion.LookRotation(buildComponentCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentCage.TERRAINBLOCK_DO_INDEX_CAGE].EndRotation, Vector3.up).eulerAngles.y;

        // Static animals jump into the cage with value 104 instead of walking there.
        if (animal.IsStatic()) {
            // Static Animals
            if (AIAT.AIC_GENERAL_SPM_JumpInCage(tb, animal, 104, -1f, endRotation)) {
                return true;
            }
            return false;
        }

        // Normal Animals, dont react if they do anything important
        JobSelectInfo jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoCage(animal, tb, commandType, 104, -1f, endRotation);
        if (!jsi.IsInvalid()) {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsi.NTS);
            return true;
        }

        return false;
    }

    public static bool AICF_CreateCageJobNormal(Animal animal) {
        return AICF_CreateCageJob(animal, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL);
    }

    /// <summary>
    /// Same flow as AICF_CreateCageTameJob, except that both the static jump and the go-to job use
    /// 103 instead of 104.
    /// </summary>
    public static bool AICF_CreateCageJob(Animal animal, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType) {
        BuildComponentAnimalCage buildComponentCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(animal.AnimalStatusController.GetBuildComponentCageID());
        if (buildComponentCage == null) {
            return false;
        }

        TerrainBlock tb = buildComponentCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentCage.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock;
        float endRotation = Quaternion.LookRotation(buildComponentCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentCage.TERRAINBLOCK_DO_INDEX_CAGE].EndRotation, Vector3.up).eulerAngles.y;


        if (animal.IsStatic()) {
            // Static Animals
            if (AIAT.AIC_GENERAL_SPM_JumpInCage(tb, animal, 103, -1f, endRotation)) {
                return true;
            }
            return false;
        }

        // Normal Animals, dont react if they do anything important
        JobSelectInfo jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoCage(animal, tb, commandType, 103, -1f, endRotation);
        if (!jsi.IsInvalid()) {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsi.NTS);
            return true;
        }

        return false;
    }

    public static bool AICF_CreateDefaultJobFleeFromAllEnemiesInNear(Creature creature) {
        if (creature == null) {
            return false;
        }

        // Targets are refreshed first so the flee direction reflects who is visible now, not a
        // stale list.
        creature.LinkedCreatureCombatController.CombatViewController.UpdateViewControllerTargets();
        Vector3 vLookDirection = Vector3.zero;
        // Adds up unit vectors that point away from each target, so every target counts the same
        // no matter how far it is. The sum is not normalized afterwards.
        foreach (StatusController targetController in creature.LinkedCreatureCombatController.CombatViewController.StatusControllerTargets) {
            vLookDirection += (creature.transform.position - targetController.transform.position).normalized;
        }
        // The vertical part is dropped, so flight stays on the ground plane. If this leaves a zero
        // vector, there is no flee. Examples: two targets on opposite sides cancel each other out,
        // and a single target straight above leaves only a y part that is then removed.
        vLookDirection.y = 0f;
        if (vLookDirection == Vector3.zero) {
            return false;
        }
        // Static creatures use the SPM flee and others the normal flee, both with the fixed values
        // 20f and 12. A failed flee returns false.
        if (creature.IsStatic()) {
            if (AIAT.AGTryFleeSPM(
                creature,
                vLookDirection, 20f, 12)) {
                return true;
            }
        }
        else if (AIAT.AGTryFlee(
            creature,
            vLookDirection, 20f, 12)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Could be made another icon check if to add in AIController
    /// </summary>
    public static bool AICF_CreateDefaultJobPetAnimal(Npc npc) {
        // one time search only
        bool search = MainManager.NpcJobManager.SearchNpcJobPetAnimalOutside(npc);
        if (search) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Default for npcs
    /// 
    /// not while sleeping
    /// </summary>
    public static bool AICF_CreateDefaultJobFeedAnimalSupplyBag(Npc npc) {
        JobSelectInfo jsi = JobSelectInfo.Null();
        // Searches for a supply-bag feeding interaction and sends it, marked with
        // NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT.
        jsi = CreatureJobInteract.SearchNpcJobFeedAnimalSupplyBag(npc, true);
        if (!jsi.IsInvalid()) {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jsi.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
            return true;
        }
        return false;
    }

    public static bool AICF_CreateDefaultJobAroundNestWatch(AICItemsController aic, Creature creature, int range, float time) {
        // The Watch, Normal and Auto nest wrappers differ only in the command type passed on.
        return AICF_CreateDefaultJobAroundNest(aic, creature, range, time, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH);
    }

    public static bool AICF_CreateDefaultJobAroundNestNormal(AICItemsController aic, Creature creature, int range, float time) {
        return AICF_CreateDefaultJobAroundNest(aic, creature, range, time, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL);
    }

    /// <summary>
    /// AICF_CreateDefaultJobAroundNest
    /// </summary>
    public static bool AICF_CreateDefaultJobAroundNestAuto(AICItemsController aic, Creature creature, int range, float time) {
        return AICF_CreateDefaultJobAroundNest(aic, creature, range, time, Creature.GetCommandType(creature));
    }

    /// <summary>
    /// Wander around terrainblock of HQ
    /// AICNestController DefaultAfterActive
    /// </summary>
    public static bool AICF_CreateDefaultJobAroundNest(AICItemsController aic, Creature creature, int range, float time, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType) {
        JobSelectInfo jsi = JobSelectInfo.Null();
        // Walks the controller's build components in order and wanders around the first one that
        // has a valid action block for this creature's mover and for which a job succeeds.
        List<BuildComponent> bcs = aic.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in bcs) {
            // actionValue is reset for each component, because
            // GetValidTerrainBlockForNpcJobActionDo fills it through ref.
            float actionValue = 0f;
            TerrainBlock tb = buildComponent.GetValidTerrainBlockForNpcJobActionDo(Creature.TryGetMoveControllerOfCreature(creature), ref actionValue);
            if (tb != null) {
                if (AICF_CreateDefaultJobAroundBlock(creature, tb, range, time, commandType)) {
                    return true;
                }
            }
        }

        return false;
    }

    public static bool AICF_CreateDefaultJobAroundBlockWatch(Creature creature, TerrainBlock terrainBlock, int range, float time, Vector2 randomEndRotation = new Vector2(), bool isCheckPath = false) {
        return AICF_CreateDefaultJobAroundBlock(creature, terrainBlock, range, time, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, randomEndRotation, isCheckPath);
    }

    public static bool AICF_CreateDefaultJobAroundBlockNormal(Creature creature, TerrainBlock terrainBlock, int range, float time, Vector2 randomEndRotation = new Vector2(), bool isCheckPath = false) {
        return AICF_CreateDefaultJobAroundBlock(creature, terrainBlock, range, time, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, randomEndRotation, isCheckPath);
    }

    public static bool AICF_CreateDefaultJobAroundBlockAuto(Creature creature, TerrainBlock terrainBlock, int range, float time, Vector2 randomEndRotation = new Vector2(), bool isCheckPath = false) {
        return AICF_CreateDefaultJobAroundBlock(creature, terrainBlock, range, time, Creature.GetCommandType(creature), randomEndRotation, isCheckPath);
    }

    /// <summary>
    /// Wanders around a given block: static creatures jump within range of it, others get a go-to
    /// job around it.
    /// </summary>
    public static bool AICF_CreateDefaultJobAroundBlock(Creature creature, TerrainBlock terrainBlock, int range, float time, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType, Vector2 randomEndRotation = new Vector2(), bool isCheckPath = false) {
        // static npcs jump around
        if (creature.IsStatic()) {
            // Static creatures pass range as both jump range arguments, together with the given
            // time and the fixed value 25.
            if (AIAT.AIC_GENERAL_SPM_JumpToTarget(terrainBlock, creature, range, range, time, 25)) {
                return true;
            }
            return false;
        }
        
        // The path flag is global on AIPathManager, so it is raised only around job creation and
        // cleared before anything is sent.
        if (isCheckPath) {
                AIPathManager.CHECK_RIGHT_BLOCK_ITEM = true;
        }

        // npcs, animals moveboxcollider radius roam only
        JobSelectInfo jsi = JobSelectInfo.Null();
        if (creature is Npc) {
            // NPCs use animation byte 0; animals get their going-around animation from
            // AIAnimalManager.
            jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, terrainBlock, commandType, (byte)0, time, range);
        }
        else {
            jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, terrainBlock, commandType, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature), time, range);
        }

        if (isCheckPath) {
            AIPathManager.CHECK_RIGHT_BLOCK_ITEM = false;
        }
        if (!jsi.IsInvalid()) {
            NTS_CreatureJobGoToTerrainBlockInit ji = (NTS_CreatureJobGoToTerrainBlockInit)jsi.NTS;
            // A random end-rotation offset is added only when both components are nonzero, so the
            // default (0, 0) leaves the navigator's end rotation unchanged. The y part is cast to
            // int, so 3.9 becomes 3, and x is passed as a float.
            if (randomEndRotation.x != 0f && randomEndRotation.y != 0f) {
                ji.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = TerrainPathNavigator.CreateEndRotationFromNTS(ji.NTS_NpcJobNpcInit.NTS_PathNavigatorInit) + TRandom.CreateRandomDegreeStep(randomEndRotation.x, (int)randomEndRotation.y);
            }
            
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock(ji);
            return true;
        }
        return false;
    }

    public static bool AICF_CreateDefaultJobWatch(Creature creature, int range, float time, Vector2 randomEndRotation = new Vector2()) {
        // The Watch, Normal and Auto wrappers differ only in the command type; Auto takes it from
        // Creature.GetCommandType.
        return AICF_CreateDefaultJob(creature, range, time, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, randomEndRotation);
    }

    public static bool AICF_CreateDefaultJobNormal(Creature creature, int range, float time, Vector2 randomEndRotation = new Vector2()) {
        return AICF_CreateDefaultJob(creature, range, time, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, randomEndRotation);
    }

    public static bool AICF_CreateDefaultJobAuto(Creature creature, int range, float time, Vector2 randomEndRotation = new Vector2()) {
        return AICF_CreateDefaultJob(creature, range, time, Creature.GetCommandType(creature), randomEndRotation);
    }

    /// <summary>
    /// can start as debug with animal spawning 
    /// </summary>
    public static bool AICF_CreateDefaultJob(Creature creature, int range, float time, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType, Vector2 randomEndRotation = new Vector2()) {
        // static npcs jump around
        if (creature.IsStatic()) {
            if (AIAT.AIC_GENERAL_SPM_JumpToTarget(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), creature, range, range, time, 25)) {
                return true;
            }
            return false;
        }

        // npcs, animals moveboxcollider radius roam only
        JobSelectInfo jsi = JobSelectInfo.Null();
        if (creature is Npc) {
            jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, commandType, (byte)0, time, range);
        }
        else {
            jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, commandType, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature), time, range);
        }
        
        if (!jsi.IsInvalid()) {
            NTS_CreatureJobGoToTerrainBlockInit ji = (NTS_CreatureJobGoToTerrainBlockInit)jsi.NTS;
            if (randomEndRotation.x != 0f && randomEndRotation.y != 0f) {
                ji.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = TerrainPathNavigator.CreateEndRotationFromNTS(ji.NTS_NpcJobNpcInit.NTS_PathNavigatorInit) + TRandom.CreateRandomDegreeStep(randomEndRotation.x, (int)randomEndRotation.y);
            }

            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock(ji);
            return true;
        }
        return false;
    }

    public static bool AICF_CreateEatCorpseJobNormal(Creature creature, TerrainBlock terrainBlockStart, float range, float timeLastConsumedLimit, bool isDecomposingAllowed) {
        // Forwards every argument unchanged; no command type is involved.
        return AICF_CreateEatCorpseJob(creature, terrainBlockStart, range, timeLastConsumedLimit, isDecomposingAllowed);
    }

    public static bool AICF_CreateEatCorpseJob(Creature creature, TerrainBlock terrainBlockStart, float range, float timeLastConsumedLimit, bool isDecomposingAllowed) {
        // The game time difference is divided by 1000 to turn milliseconds into seconds. Example:
        // game time 50000 with the last meal at 20000 gives 30; with a limit of 60 that is too
        // soon, and the call returns false.
        float timediff = (NTTimeManager.NTTimeGame - creature.LinkedCreatureStatusController.StatusCorpseController.TimeStampLastConsumed) / 1000f;

        if (timediff < timeLastConsumedLimit) {
            return false;
        }
        
        // Candidate corpses come from AISF within range of the start block, honouring the
        // decomposing flag; the first corpse that gives a valid job wins.
        List <Creature> creatures = AISF.ScavangerGetValidCreaturesInNear(creature, terrainBlockStart, range, isDecomposingAllowed);
        foreach (Creature creatureToEat in creatures) {
            // static or non static
            if (creature.IsStatic()) {
                // For static eaters the job info is built but not sent; its container, units,
                // slot, target block and end rotation feed a direct jump-and-consume on the static
                // position controller, with the fixed value 10f.
                JobSelectInfo jsiCorpse = CreatureJobConsume.SearchJobEatCorpseStatic(creature, creatureToEat.LinkedCreatureStatusController);
                if (!jsiCorpse.IsInvalid()) {
                    CreatureStaticPositionController csmc = Creature.TryGetStaticPositionControllerOfCreature(creature);
                    NTS_CreatureJobConsumeInit ji0 = (NTS_CreatureJobConsumeInit)jsiCorpse.NTS;
                    csmc.NTJumpToPositionConsumeServer(
                        NTIdentityManager.GetObjectAs<ItemContainer>(ji0.NTIdentityIDBuildComponent), 
                        ji0.UnitsInUse, 
                        ji0.SlotIndex, 
                        NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(ji0.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
                        CreatureStaticPositionController.TYPE.EAT_CORPSE, 
                        CreatureJobConsume.TYPE.EAT_CORPSE, 10f, ji0.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
                    return true;
                }
            }
            else {
                // in self part movebox
                JobSelectInfo jsiCorpse = CreatureJobConsume.SearchJobEatCorpse(creature, creatureToEat.LinkedCreatureStatusController);
                if (!jsiCorpse.IsInvalid()) {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jsiCorpse.NTS);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A corpse qualifies only if it is dead, not decomposing unless decomposing is allowed, and
    /// within range. The range is compared squared: a range of 8 gives a limit of 64.
    /// </summary>
    private static bool IsCreatureEatCorpseValid(Creature creatureEater, Creature creatureToEat, float range, bool isDecomposingAllowed) {
        if (!creatureToEat.LinkedCreatureStatusController.IsDead()) {
            return false;
        }
        if (!isDecomposingAllowed && creatureToEat.LinkedCreatureStatusController.IsDecomposing()) {
            return false;
        }
        float distSquare = Vector3.SqrMagnitude(creatureEater.transform.position - creatureToEat.transform.position);
        if (distSquare > (range * range)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Patrol should reference the controller terrainblock to be in?
    /// </summary>
    public static bool TryCreateJobFollowOwner(Animal animal) {
        if (animal.AnimalStatusController.StatusTameController.NpcOwner == null) {
            return false;
        }
        if (animal.CreatureCombatController.IsInCombatState) {
            return false;
        }
        if (animal.CreatureCombatController.IsInAnyCombat()) {
            return false;
        }
        if (!AICF_IsJobSearchValid(animal)) {
            return false;
        }

        if (animal.AnimalStatusController.IsSleeping()) {
            return false;
        }

        if (NpcJobManager.IsInInteractJob(animal)) {
            return false;
        }
        if (NpcJobManager.IsInConsumeJob(animal)) {
            return false;
        }
        if (NpcJobManager.IsInSleepJob(animal)) {
            return false;
        }
        if (NpcJobManager.IsInMeleeCombatJob(animal)) {
            return false;
        }
        if (animal.LinkedCreatureCombatController.IsFleeing || animal.LinkedCreatureCombatController.IsFleeingActiveRunning) {
            return false;
        }

        // The job wanders around the owner's current block, with range and time taken from the two
        // static fields; if the owner has no current block, nothing is sent.
        TerrainBlock tb = animal.AnimalStatusController.StatusTameController.NpcOwner.NpcMoveController.GetCurrentTerrainBlock();
        if (tb != null) {
            return AICF_CreateDefaultJobAroundBlockAuto(animal, tb, STAYNEAR_FOLLOWOWNER, STAYNEAR_FOLLOWOWNER_TIME);
        }

        return false;
    }

    public static BedNpcSlot AICF_TrySearchGuestBedServer(Creature creature, float distance) {
        if (!NTSettings.IsServer()) {
            return null;
        }

        // Only group controllers offer guest beds; the result is passed through, and null means
        // none was found within distance.
        BedNpcSlot bed = AIControllerNpcGroup.TrySearchGuestBedServer(creature, distance);
        if (bed != null) {
            return bed;
        }
        return null;
    }

    /// <summary>
    /// Called by StatusController.Kill
    /// </summary>
    public static void AICF_StatusControllerKillActionServer(object killObject, object damageDealer) {
        if (!NTSettings.IsServer()) {
            return;
        }
        // Same entry filters as the damage path, but with no dead or blocked check, and only group
        // controllers record the kill.
        if (!(killObject is Creature)      //important for lying creatures to be only damageable by npcs
            || damageDealer == null) {
            return;
        }
        Creature attackedCreature = (Creature)killObject;
        if (attackedCreature.AIController == null) {
            return;
        }
        // As with damage, an owner ID of -2 stops the kill from being recorded.
        int dealerID = NTIdentityManager.GetOwnerIDOfObject(damageDealer);
        if (dealerID == -2) {
            return;
        }
        if (attackedCreature.AIController is AIControllerNpcGroup) {
            AIControllerNpcGroup aic = (AIControllerNpcGroup)attackedCreature.AIController;
            aic.AddKillInfoCreatue(killObject, dealerID);
        }
    }

    public static void AICF_DestroyTerrainPlantActionServer(TerrainPlant terrainPlant, object damageDealer, long timeStamp) {
        // Only creatures whose controller is a herd controller react to destroying a plant; any
        // other dealer, or a null dealer, is ignored.
        if (damageDealer == null || !(damageDealer is Creature)) {
            return;
        }
        Creature creature = (Creature)damageDealer;
        if (creature.AIController == null || !(creature.AIController is AIControllerAnimalHerd)) {
            return;
        }

        creature.AIController.OnDestroyPlantAction(terrainPlant, damageDealer, timeStamp);
    }

    public static bool AICF_IsCreatureBusy(Creature creature) {
        // Being busy is decided entirely by the NPC group controller's rule.
        if (AIControllerNpcGroup.IsNpcBusy(creature)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tries to attack creatures in near that tried to cut down tree on terrainBlock
    /// </summary>
    public static void AICF_CutTreeServer(TerrainBlock t, int aiPlayerID) {
        // Every registered defend controller checks whether the cut block concerns it and may
        // trigger an attack on the given AI player.
        foreach (AIControllerAnimalDefend aicDefend in AIAnimalManager.aiControllersAnimalDefend) {
            aicDefend.CheckTriggerAttack(t, aiPlayerID);
        }
    }

    /// <summary>
    /// AIControllerNpcGroup
    /// </summary>
    public static void UpdateCombatSearchServer(AIControllerNpcGroup aiController) {
        if (aiController.AttackType == AIControllerNpcGroup.ATTACK_TYPE.NONE) {
            // The timer is advanced on every call, but the check below only passes when it fires.
            aiController.AICCombatSearchController.ntTimerCDDefault.Update();
            if (!aiController.AICCombatSearchController.ntTimerCDDefault.CheckWithResetNoOverFlow()) {
                return;
            }
            foreach (Npc npc in aiController.Npcs) {
                npc.CreatureCombatController.CombatViewController.UpdateViewControllerTargets();
                if (npc.CreatureCombatController.CombatViewController.IsAnyTargetAlive()) {
                    aiController.STATESET_Defend(true);
                    break;
                }
            }
        }
        else {
            aiController.AICCombatSearchController.ntTimerCDDefend.Update();
            if (!aiController.AICCombatSearchController.ntTimerCDDefend.CheckWithResetNoOverFlow()) {
                return;
            }
            // Scanning stops at the first member that still sees a live target, which keeps the
            // group defending.
            bool isTargetAlive = false;
            foreach (Npc npc in aiController.Npcs) {
                npc.CreatureCombatController.CombatViewController.UpdateViewControllerTargets();
                if (npc.CreatureCombatController.CombatViewController.IsAnyTargetAlive()) {
                    isTargetAlive = true;
                    break;
                }
            }
            if (!isTargetAlive) {
                aiController.STATESET_Defend(false);
            }
        }
    }

    public static bool TrySetDefendModeOnHit(AIControllerNpcGroup aiController) {
        // A hit turns a calm group to defend right away, without waiting for the timer; a group
        // that is already defending is left as is and false is returned.
        if (aiController.AttackType == AIControllerNpcGroup.ATTACK_TYPE.NONE) {
            aiController.STATESET_Defend(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// AIControllerAnimalPet
    /// </summary>
    public static void UpdateCombatSearchServer(AIControllerAnimalPet aiController) {
        // The same two-timer pattern as the group version, but for one pet: in DEFAULT state a
        // live target starts defending, and in any other state the pet calms down once no live
        // target remains.
        if (aiController.State == AIControllerAnimalPet.STATE.DEFAULT) {
            aiController.AICCombatSearchController.ntTimerCDDefault.Update();
            if (!aiController.AICCombatSearchController.ntTimerCDDefault.CheckWithResetNoOverFlow()) {
                return;
            }

            aiController.Animal.CreatureCombatController.CombatViewController.UpdateViewControllerTargets();
            if (aiController.Animal.CreatureCombatController.CombatViewController.IsAnyTargetAlive()) {
                aiController.STATESET_DefendServer(true);
            }
        }
        else {
            aiController.AICCombatSearchController.ntTimerCDDefend.Update();
            if (!aiController.AICCombatSearchController.ntTimerCDDefend.CheckWithResetNoOverFlow()) {
                return;
            }
            aiController.Animal.CreatureCombatController.CombatViewController.UpdateViewControllerTargets();
            if (!aiController.Animal.CreatureCombatController.CombatViewController.IsAnyTargetAlive()) {
                aiController.STATESET_DefendServer(false);
            }
        }
    }

    /// <summary>
    /// Selects which owner IDs AICF_TrySearchWeapon may take weapons from: both modes start with
    /// -1, then add either the controller's hostile AI players or all AI players.
    /// </summary>
    public enum WEAPON_PLAYERS_SEARCH_MODE {
        DEFAULT_AND_AICONTROLLER_FACTION,
        DEFAULT_AND_ALL_AIPLAYERS
    }

    /// <summary>
    /// RADIUS uses the item container manager's radius collector with a float range; NAVMESH uses
    /// the navigation search with the range truncated to an int.
    /// </summary>
    public enum WEAPON_AREA_SEARCH_MODE { 
        RADIUS,
        NAVMESH
    }
}
