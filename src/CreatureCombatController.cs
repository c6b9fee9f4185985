/*
 * Keeps a creature's combat flags, current target, list of melee attackers and timers on top of
 * the CombatController base, and persists them through Save and Load, where creatures are stored
 * as network identity IDs and a missing target as -1. Init must run first, because nearly every
 * method reaches through Creature. The state setters all end in TryResetWeaponssArmed, which arms
 * or disarms an Npc's weapon from the combined flags. On each server tick, UpdateServer advances
 * the timers and raises IsCheck flags that stay true for that tick only. Player-facing settings go
 * to clients through NTSendCSUpdateClient and are applied by NTSetCSUpdateClient, and a death
 * explosion can be armed and later fired from the server tick.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureCombatController : CombatController
{
    public Creature Creature;

    /// <summary>
    /// Read and written only through IsWFSV and SetIsWFSV; Save and Load do not carry it.
    /// </summary>
    bool isWFSV;

    public bool IsInCombatState;     // state, if this creature is in combat with someone

    public bool IsUnArmedInCombatState;

    /// <summary>
    /// Both hunting flags are written together by SetHuntingStateAction.
    /// </summary>
    public bool IsInHuntingState;
    public bool IsInHuntingDirectState;

    public bool IsInBreakDownState;

    /// <summary>
    /// SetFleeingState sets IsFleeing and IsFleeingActiveRunning together;
    /// SetFleeingActiveRunningState can then clear the running flag alone while IsFleeing stays
    /// set.
    /// </summary>
    public bool IsFleeing;
    public bool IsFleeingActiveRunning;
    public bool IsFleeingCaptive;

    public bool IsInMeleeCombat;     // combat state and in range of an melee attack
    public bool IsInRangeCombat;     // combat state and in range of an shooting attack
    public bool IsAiming;

    public bool IsInAvoidFire;        //* is avoiding fire

    /// <summary>
    /// This flag, the flags declared after it down to IsPetDefendOnEnemyInNear, and
    /// CombatViewController.IsSearchAnimalsMain make up the settings that NTSendCSUpdateClient
    /// sends and NTSetCSUpdateClient applies.
    /// </summary>
    public bool IsTryPetAnimals;

    public bool IsAttackingOwnBCs;     //* saved
    public bool IsEquipLostWeaponsPlayer; //* searching for lost items of player
    public bool IsPetFollowOwner;  //* is Npc or Animal
    public bool IsPetDefendOnEnemyInNear; //* is Npc or Animal

    /// <summary>
    /// Unity's serializer skips this field, and Save does not write it either.
    /// </summary>
    [System.NonSerialized]
    public bool IsNotAttackBurning = false;

    public StatusController StatusControllerTarget;
    public CombatMeeleController CombatMeeleController = new CombatMeeleController();

    /// <summary>
    /// Drives IsAfterImmobilized; SetImmoAfterTimer and SetImmoAfterMin restart it, and it is
    /// saved.
    /// </summary>
    public NTTimerExpire NTTimerImmoAfter = new NTTimerExpire(10 * 1000);

    /// <summary>
    /// Neither flee cooldown is saved. ReInitCombatMeeleController restarts the first one and
    /// ReInitFleeAttackAllowedTimer the second, each with the same length as its initialiser.
    /// </summary>
    public NTTimerCoolDown NTTimerCDFlee = new NTTimerCoolDown(4 * 1000);
    public NTTimerCoolDown NTTimerCDFleeAttackAllowed = new NTTimerCoolDown(5 * 1000);
    /// <summary>
    /// Saved as identity IDs and resolved again on Load; IsAttackedBySomeOne is true whenever the
    /// list is non-empty.
    /// </summary>
    public List<StatusController> StatusControllersAttackingThisMelee = new List<StatusController>();

    /// <summary>
    /// Each IsCheck flag is cleared at the start of every UpdateServer and set only on the tick its
    /// paired timer elapses. The combat-only flags are never raised while IsInCombatState is false.
    /// </summary>
    public bool IsCheckAttack { get; private set; }
    public NTTimerCoolDown NTTimerCheckAttack = new NTTimerCoolDown(500);
    public bool IsCheckRangeAttack { get; private set; }
    public NTTimerCoolDown NTTimerCheckRangeAttack = new NTTimerCoolDown(1500);
    public bool IsCheckNonCombatAttack { get; private set; }
    public NTTimerCoolDown NTTimerCheckNonCombatAttack = new NTTimerCoolDown(500);
    public bool IsCheckAIControllerAttack { get; private set; }
    public NTTimerCoolDown NTTimerCheckAIControllerAttack = new NTTimerCoolDown(2000);

    // DISABLING LONG DAMAGES
    public NTTimerCoolDown NTTimerCombatViewDisabled = new NTTimerCoolDown(1500);

    public CombatExplosionOnDeathController combatExplosionOnDeathController = new CombatExplosionOnDeathController();


    /// <summary>
    /// Holds whether a death explosion is pending and its countdown; TransformExplosion gives the
    /// spawn position and is not part of the save.
    /// </summary>
    [System.Serializable]
    public class CombatExplosionOnDeathController
    {
        public Transform TransformExplosion;
        public bool IsActive;
        public NTTimerExpire NTTimerTime = new NTTimerExpire();

        public void Load(SaveNpcCombatController.SaveCombatExplosionOnDeathController save)
        {
            IsActive = save.IsActive;
            NTTimerTime.Load(save.NTTimerTime);
        }

        public SaveNpcCombatController.SaveCombatExplosionOnDeathController Save()
        {
            SaveNpcCombatController.SaveCombatExplosionOnDeathController save =
                new SaveNpcCombatController.SaveCombatExplosionOnDeathController()
                {
                    IsActive = IsActive,
                    NTTimerTime = NTTimerTime.Save()
                };

            return save;
        }
    }


    /// <summary>
    /// Stores the creature first, then hands the base class the creature's status controller and
    /// the defence, melee and range combat info from its item data.
    /// </summary>
    public void Init(Creature creature)
    {
        Creature = creature;
        base.Init(
            Creature.TryGetStatusControllerOfCreature(creature), 
            Creature.ItemCreature.PSICreatureCombatInfo.PSICombatInfoDefence, 
            Creature.ItemCreature.PSICreatureCombatInfo.PSICombatInfoMelee,
            Creature.ItemCreature.PSICreatureCombatInfo.PSICombatInfoRange);
    }

    /// <summary>
    /// Restores the flags before the references. Target and attackers are resolved from their saved
    /// IDs before the view targets are refreshed, so the refresh sees the restored links.
    /// </summary>
    public void Load(SaveNpcCombatController save)
    {
        IsInCombatState = save.SaveCombatState;
        IsUnArmedInCombatState = save.IsUnArmedInCombatState;
        IsInHuntingState = save.SaveHuntingState;
        IsInHuntingDirectState = save.IsInHuntingDirectState;
        IsInBreakDownState = save.IsInBreakDownState;
        IsFleeing = save.IsFleeing;
        IsFleeingActiveRunning = save.IsFleeingActiveRunning;
        IsFleeingCaptive = save.IsFleeingCaptive;
        IsInMeleeCombat = save.IsInMeleeCombat;
        IsInRangeCombat = save.IsInRangeCombat;
        // The save's IsAttackAnimals lives on the view controller, not on this class.
        CombatViewController.IsSearchAnimalsMain = save.IsAttackAnimals;
        IsAttackingOwnBCs = save.IsAttackingOwnBCs;
        IsEquipLostWeaponsPlayer = save.IsEquipLostWeaponsPlayer;
        IsPetFollowOwner = save.IsPetFollowOwner;
        IsPetDefendOnEnemyInNear = save.IsPetDefendOnEnemyInNear;
        IsTryPetAnimals = save.IsTryPetAnimals;
        IsInAvoidFire = save.IsInAvoidFire;

        // Save writes -1 when there is no target.
        StatusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(save.StatusControllerTargetID);
        CombatMeeleController.Load(save.CombatMeleeController);
        NTTimerImmoAfter.Load(save.NTTimerImmoAfter);

        for (int i = 0; i < save.StatusControllersAttackingThisMelee.Count; i++)
        {
            StatusControllersAttackingThisMelee.Add(StatusController.GetStatusControllerOfNTIdentityID(save.StatusControllersAttackingThisMelee[i]));
        }

        CombatViewController.UpdateViewControllerTargets();

        NTTimerCheckAttack.Load(save.NTTimerCheckAttack);
        NTTimerCheckRangeAttack.Load(save.NTTimerCheckRangeAttack);
        NTTimerCheckNonCombatAttack.Load(save.NTTimerCheckNonCombatAttack);
        NTTimerCheckAIControllerAttack.Load(save.NTTimerCheckAIControllerAttack);

        IsCheckAttack = save.IsCheckAttack;
        IsCheckRangeAttack = save.IsCheckRangeAttack;
        IsCheckNonCombatAttack = save.IsCheckNoneCombatAttack;
        IsCheckAIControllerAttack = save.IsCheckAIControllerAttack;

        NTTimerCombatViewDisabled.Load(save.NTTimerCombatViewDisabled);
        // Always re-enables the view after load, whatever the loaded timer holds.
        CombatViewController.IsViewDisabled = false;

        combatExplosionOnDeathController.Load(save.combatExplosionOnDeathController);
    }

    /// <summary>
    /// Besides building the snapshot, this recomputes CombatViewController.IsViewDisabled from the
    /// view-disabled timer, so calling Save also changes live state.
    /// </summary>
    public SaveNpcCombatController Save()
    {
        SaveNpcCombatController save = new SaveNpcCombatController()
        {
            SaveCombatState = IsInCombatState,
            IsUnArmedInCombatState = IsUnArmedInCombatState,
            SaveHuntingState = IsInHuntingState,
            IsInHuntingDirectState = IsInHuntingDirectState,
            IsInBreakDownState = IsInBreakDownState,
            IsFleeing = IsFleeing,
            IsFleeingActiveRunning = IsFleeingActiveRunning,
            IsFleeingCaptive = IsFleeingCaptive,
            IsInMeleeCombat = IsInMeleeCombat,
            IsInRangeCombat = IsInRangeCombat,
            IsAttackAnimals = CombatViewController.IsSearchAnimalsMain,
            IsAttackingOwnBCs = IsAttackingOwnBCs,
            IsEquipLostWeaponsPlayer = IsEquipLostWeaponsPlayer,
            IsPetFollowOwner = IsPetFollowOwner,
            IsPetDefendOnEnemyInNear = IsPetDefendOnEnemyInNear,
            IsTryPetAnimals = IsTryPetAnimals,
            IsInAvoidFire = IsInAvoidFire,

            StatusControllerTargetID = StatusControllerTarget == null ? -1 : StatusControllerTarget.GetNTIdentity().ID,
            CombatMeleeController = CombatMeeleController.Save(),
            NTTimerImmoAfter = NTTimerImmoAfter.Save(),

            NTTimerCheckAttack = NTTimerCheckAttack.Save(),
            NTTimerCheckRangeAttack = NTTimerCheckRangeAttack.Save(),

            // DISABLING LONG DAMAGES
            NTTimerCombatViewDisabled = NTTimerCombatViewDisabled.Save(),

            NTTimerCheckNonCombatAttack = NTTimerCheckNonCombatAttack.Save(),
            NTTimerCheckAIControllerAttack = NTTimerCheckAIControllerAttack.Save(),

            IsCheckAttack = IsCheckAttack,
            IsCheckRangeAttack = IsCheckRangeAttack,
            IsCheckNoneCombatAttack = IsCheckNonCombatAttack,
            IsCheckAIControllerAttack = IsCheckAIControllerAttack,

            combatExplosionOnDeathController = combatExplosionOnDeathController.Save()
        };

        // Each attacker is stored by its identity ID, in list order.
        for (int i = 0; i < StatusControllersAttackingThisMelee.Count; i++)
        {
            save.StatusControllersAttackingThisMelee.Add(StatusControllersAttackingThisMelee[i].GetNTIdentity().ID);
        }

        // DISABLING LONG DAMAGES RESET
        CombatViewController.IsViewDisabled = !NTTimerCombatViewDisabled.Check();

        return save;
    }

    /// <summary>
    /// Returns true while the after-immobilized timer is still running. Once the timer has
    /// finished, it returns true only if the creature's status controller exists and reports it
    /// immobilized.
    /// </summary>
    public bool IsAfterImmobilized()
    {
        if (NTTimerImmoAfter.IsFinished())
        {
            CreatureStatusController statCon = Creature.TryGetStatusControllerOfCreature(Creature);

            if (statCon != null && statCon.IsImmobilized())
            {
                return true;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Restarts the timer from timeStamp with a length of 25000.
    /// </summary>
    public void SetImmoAfterTimer(long timeStamp)
    {
        NTTimerImmoAfter.ReInit(timeStamp, 25000);
    }

    public void SetImmoAfterMin()
    {
        NTTimerImmoAfter.ReInit(0, 0);
    }

    /// <summary>
    /// Restarts the flee cooldown from the same start stamp as the melee controller, so the two
    /// stay aligned.
    /// </summary>
    public void ReInitCombatMeeleController(long timeStampStart, float time, float offSetTime, int seed)
    {
        CombatMeeleController.ReInit(Creature, timeStampStart, time, offSetTime, seed);
        NTTimerCDFlee.ReInit(timeStampStart, NTTimeManager.NTTimeGame, 4000);
    }

    public void ReInitFleeAttackAllowedTimer(long timeStampStart)
    {
        NTTimerCDFleeAttackAllowed.ReInit(timeStampStart, NTTimeManager.NTTimeGame, 5000);
    }

    public bool IsAttackedBySomeOne()
    {
        return StatusControllersAttackingThisMelee.Count != 0;
    }


    public bool IsWFSV() { return isWFSV; }

    /// <summary>
    /// Melee is blocked until the flee-attack cooldown reports elapsed;
    /// ReInitFleeAttackAllowedTimer restarts that block.
    /// </summary>
    public bool IsMeleeAttackAllowed()
    {
        return NTTimerCDFleeAttackAllowed.CheckWithMaxSet();
    }

    public void SetIsWFSV(bool isWFSV)
    {
        this.isWFSV = isWFSV;
    }

    /// <summary>
    /// AI interaction is blocked while fleeing, fleeing captive, or in melee or range combat.
    /// Hunting, breakdown and plain combat state do not block it.
    /// </summary>
    public bool IsAIControllerInteractionBlocked()
    {
        return IsFleeing || IsInMeleeCombat || IsInRangeCombat || IsFleeingCaptive;
    }

    /// <summary>
    /// Each fleeing setter calls ResetLookController, so the creature's look is refreshed whenever
    /// a fleeing flag changes.
    /// </summary>
    public void SetFleeingState(bool state)
    {
        IsFleeing = state;
        IsFleeingActiveRunning = state;

        Creature.TryGetLookControllerOfCreature(Creature).ResetLookController();
    }

    public void SetFleeingActiveRunningState(bool state)
    {
        IsFleeingActiveRunning = state;

        Creature.TryGetLookControllerOfCreature(Creature).ResetLookController();
    }

    public void SetFleeingCaptive(bool value)
    {
        IsFleeingCaptive = value;

        Creature.TryGetLookControllerOfCreature(Creature).ResetLookController();
    }

    /// <summary>
    /// Sets the flag and refreshes the Npc or Animal UI panel when one is present. It then
    /// re-registers the creature with PlayerNpcController and rebuilds the view targets only when
    /// entering combat. It ends by re-evaluating whether the weapon is armed.
    /// </summary>
    public void SetCombatState(bool state)
    {
        IsInCombatState = state;

        if (Creature is Npc)
        {
            Npc npc = (Npc)Creature;

            if (npc.UITopNpcSectionMainPanelScript != null)
            {
                npc.UITopNpcSectionMainPanelScript.ReCheckCombatState();
            }

            PlayerNpcController.TryReInitExistingCreatureS(npc);
        }

        if (Creature is Animal)
        {
            Animal animal = (Animal)Creature;

            if (animal.UITopPetSectionMainPanelScript != null)
            {
                animal.UITopPetSectionMainPanelScript.ReCheckCombatState();
            }

            PlayerNpcController.TryReInitExistingCreatureS(animal);
        }

        // Leaving combat does not touch the view targets.
        if(IsInCombatState)
        {
            CombatViewController.UpdateViewControllerTargets();
        }

        TryResetWeaponssArmed();
    }

    public void SetHuntingStateAction(bool state, bool isDirect)
    {
        IsInHuntingState = state;
        IsInHuntingDirectState = isDirect;

        TryResetWeaponssArmed();
    }

    public void SetBreakDownStateAction(bool state)
    {
        IsInBreakDownState = state;

        TryResetWeaponssArmed();
    }

    public void SetInMeleeCombatStateAction(bool state)
    {
        IsInMeleeCombat = state;

        TryResetWeaponssArmed();
    }

    public void SetIsUnArmedInCombatState(bool state)
    {
        IsUnArmedInCombatState = state;

        TryResetWeaponssArmed();
    }

    public bool IsInAnyCombat()
    {
        return StatusControllerTarget != null;
    }

    /// <summary>
    /// Only Npcs are affected. With none of the combat, hunting, melee or breakdown flags set, the
    /// weapon is disarmed. With any of them set, it is armed unless IsUnArmedInCombatState is set.
    /// For example, hunting with the unarmed flag clear arms the weapon, and the same with the flag
    /// set disarms it. IsInRangeCombat and the fleeing flags play no part.
    /// </summary>
    public void TryResetWeaponssArmed()
    {
        if (!IsInCombatState && !IsInHuntingState && !IsInMeleeCombat && !IsInBreakDownState)
        {
            if (Creature is Npc)
            {
                Npc npc = (Npc)Creature;

                npc.NpcItemUseController.SetWeaponArmed(false);
            }
        }
        else
        {
            if (!IsUnArmedInCombatState)
            {
                if (Creature is Npc)
                {
                    Npc npc = (Npc)Creature;

                    npc.NpcItemUseController.SetWeaponArmed(true);
                }
            }
            else
            {
                if (Creature is Npc)
                {
                    Npc npc = (Npc)Creature;

                    npc.NpcItemUseController.SetWeaponArmed(false);
                }
            }
        }
    }


    /// <summary>
    /// The order matters. The death explosion runs first, then the view re-enable check, then the
    /// cooldowns. Next the check flags are cleared, their timers advanced, and the flags raised for
    /// this tick. The view update runs last and only in combat.
    /// </summary>
    public override void UpdateServer()
    {
        TryUpdateExplosionAfterDeathServer();

        // DISABLING LONG DAMAGES
        if (CombatViewController.IsViewDisabled)
        {
            // The view-disabled timer only advances while the view is disabled, and the view comes
            // back once the timer passes.
            NTTimerCombatViewDisabled.Update();
            CombatViewController.IsViewDisabled = !NTTimerCombatViewDisabled.Check();
        }


        NTTimerCDFlee.Update();
        NTTimerCDFleeAttackAllowed.Update();

        // Clearing the flags first means each one is true for exactly one tick per timer period.
        IsCheckAttack = false;
        IsCheckRangeAttack = false;
        IsCheckNonCombatAttack = false;
        IsCheckAIControllerAttack = false;

        NTTimerCheckAttack.Update();
        NTTimerCheckRangeAttack.Update();
        NTTimerCheckNonCombatAttack.Update();
        NTTimerCheckAIControllerAttack.Update();

        // NON COMBAT ATTACK CHECK
        if (NTTimerCheckNonCombatAttack.CheckWithReset())
        {
            IsCheckNonCombatAttack = true;
        }


        // COMBAT ATTACK CHECK
        if (!IsInCombatState)
        {
            // Out of combat, the method returns here, so the melee, range and AI checks and
            // CombatViewController.Update are all skipped.
            return;
        }
        else
        {
            // MELEE ATTACK CHECK

            if (NTTimerCheckAttack.CheckWithReset())
            {
                IsCheckAttack = true;
            }


            // RANGED ATTACK CHECK
            if (NTTimerCheckRangeAttack.CheckWithReset())
            {
                IsCheckRangeAttack = true;
            }


            // AICONTROLLER ATTACK CHECK
            if (NTTimerCheckAIControllerAttack.CheckWithReset())
            {
                IsCheckAIControllerAttack = true;
            }
        }


        // VIEW UPDATE
        CombatViewController.Update();
    }

    /// <summary>
    /// Clients only advance these two timers; no check flags or explosions are handled here.
    /// </summary>
    public override void UpdateClient()
    {
        NTTimerCombatViewDisabled.Update();
        NTTimerCDFlee.Update();
    }

    /// <summary>
    /// For Npcs, the base range is the final range weapon's maximum when IsRangeAttack is true,
    /// otherwise the default view range, and NpcAttributeController.GetViewRange adjusts it. Other
    /// creatures take the sleep range while sleeping. A pet that does not defend against nearby
    /// enemies takes the non-combat pet range, and all others take the default range.
    /// </summary>
    public virtual void ResetViewRange(bool isSleeping)
    {
        if (Creature is Npc)
        {
            float rangeTMP = IsRangeAttack() ? CombatInfoRangeFinal.RangeMax : Creature.ItemCreature.PSICreatureCombatInfo.ViewRangeDefault;

            if (isSleeping)
            {
                CombatViewController.ViewRange = ((Npc)Creature).NpcAttributeController.GetViewRange(rangeTMP, true);
            }
            else
            {
                CombatViewController.ViewRange = ((Npc)Creature).NpcAttributeController.GetViewRange(rangeTMP, true);
            }
        }
        else
        {
            if (isSleeping)
            {
                CombatViewController.ViewRange = Creature.ItemCreature.PSICreatureCombatInfo.ViewRangeSleep;
            }
            else if (Creature.LinkedCreatureStatusController.IsPet() && !IsPetDefendOnEnemyInNear)
            {
                CombatViewController.ViewRange = Creature.ItemCreature.PSICreatureCombatInfo.ViewRangePetNonCombat;
            }
            else
            {
                CombatViewController.ViewRange = Creature.ItemCreature.PSICreatureCombatInfo.ViewRangeDefault;
            }
        }
    }


    /// <summary>
    /// Packs the synced settings and recomputes the local view range, since
    /// IsPetDefendOnEnemyInNear affects it. It then queues the packet keyed by the creature's
    /// identity ID. Any new synced field must be added here and in NTSetCSUpdateClient.
    /// </summary>
    public void NTSendCSUpdateClient()
    {
        NTS_StateUpdateNpcCS nts = new NTS_StateUpdateNpcCS()
        {
            NTIdentityIDNpc = Creature.NTIdentity.ID,
            IsTryPetAnimals = IsTryPetAnimals,
            IsEquipLostWeapons = IsEquipLostWeaponsPlayer,
            IsAttackingAnimals = CombatViewController.IsSearchAnimalsMain,
            IsAttackingOwnBCs = IsAttackingOwnBCs,
            IsPetFollowOwner = IsPetFollowOwner,
            IsPetDefendOnEnemiesInNear = IsPetDefendOnEnemyInNear
        };


        ResetViewRange(Creature.LinkedCreatureStatusController.IsSleeping());

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerUpdateNpcCS.AddStateUpdate(Creature.NTIdentity.ID, nts);
    }

    /// <summary>
    /// Applies the packet's fields and then recomputes the view range, just as the sending side
    /// does.
    /// </summary>
    public void NTSetCSUpdateClient(NTS_StateUpdateNpcCS nts)
    {
        IsTryPetAnimals = nts.IsTryPetAnimals;
        IsEquipLostWeaponsPlayer = nts.IsEquipLostWeapons;
        CombatViewController.IsSearchAnimalsMain = nts.IsAttackingAnimals;
        IsAttackingOwnBCs = nts.IsAttackingOwnBCs;
        IsPetFollowOwner = nts.IsPetFollowOwner;
        IsPetDefendOnEnemyInNear = nts.IsPetDefendOnEnemiesInNear;

        ResetViewRange(Creature.LinkedCreatureStatusController.IsSleeping());
    }

    //DEATH

    public bool TryActivateExplosionOnDeath(long timeStamp)
    {
        // Arms the explosion only when the creature type has one and the chance roll passes, and
        // returns whether it was armed.
        if (!Creature.ItemCreature.PSICreatureCombatInfo.IsExplosionOnDeath)
        {
            return false;
        }

        if (!TRandom.GetRandomCheck01(Creature.ItemCreature.PSICreatureCombatInfo.ExplosionOnDeathChance))
        {
            return false;
        }

        combatExplosionOnDeathController.IsActive = true;
        // The offset is scaled by 1000, the same factor the field initialisers use for timer
        // lengths.
        combatExplosionOnDeathController.NTTimerTime.ReInit(timeStamp, (long)(Creature.ItemCreature.PSICreatureCombatInfo.ExplosionOnDeathOffsetTime * 1000));

        return true;
    }

    /// <summary>
    /// Called first in UpdateServer. IsActive is cleared before spawning, so each armed explosion
    /// fires at most once, and a client clears it without spawning anything. On the server, the
    /// explosion spawns at TransformExplosion with the creature as its source, and the corpse then
    /// receives direct explosion damage.
    /// </summary>
    void TryUpdateExplosionAfterDeathServer()
    {
        if (!combatExplosionOnDeathController.IsActive)
        {
            return;
        }

        if (!combatExplosionOnDeathController.NTTimerTime.IsFinished())
        {
            return;
        }

        combatExplosionOnDeathController.IsActive = false;

        if (NTSettings.IsServer())
        {
            CombatManager.TryAddCombatExplosionServer(
                combatExplosionOnDeathController.TransformExplosion.position,
                null,
                Creature,
                1,
                Creature.ItemCreature.PSICreatureCombatInfo.PSIExplosionOnDeath,
                new NTS_ExplosionInfo());

            StatusManager.CheckCorpseValueByAddingExplosionDamageDirect(Creature.LinkedCreatureStatusController, 0, 500);
        }
    }

}
