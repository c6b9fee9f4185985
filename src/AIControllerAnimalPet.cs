/*
 * Drives a single pet animal. Each server tick checks, on a timer re-armed with a random 5 to 10
 * times 1000, whether the pet should walk back near its owner, then updates combat search. Job
 * search branches on State: DEFAULT tries feeding, TryUpdateWantPet and following the owner,
 * DEFEND tries combat or fleeing, and anything unhandled falls back to a roaming job. State
 * changes pass through AIAnimalManager's network round trip into STATESET_DefendBoth.
 * RemoveSomething marks the controller DESTROY, which IsDestoyed reports so the manager removes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIControllerAnimalPet : AIControllerBase
{
    public AIPlayer AIPlayerThis;
    public Animal Animal;

    /// <summary>
    /// Starts at 1000. After each expiry it is re-armed from now with a random value between 5 and
    /// 10 times 1000; a draw of 7.5 gives 7500.
    /// </summary>
    public NTTimerExpire NTTimerCheckFollowOwner = new NTTimerExpire(1000);

    public Vector2 CHECKTIME_FOLLOWOWNER;
    /// <summary>
    /// Compared against a squared distance, so the pet counts as near while it is within 8 units,
    /// i.e. squared distance below 64.
    /// </summary>
    public float CHECKNEAR_FOLLOWOWNER = 8f;
    /// <summary>
    /// Passed to the follow job as the spread around the owner's block, together with
    /// STAYNEAR_FOLLOWOWNER_TIME.
    /// </summary>
    public int STAYNEAR_FOLLOWOWNER = 5;
    public float STAYNEAR_FOLLOWOWNER_TIME = 15f;

    public STATE State = STATE.DEFAULT;

    public AICCombatSearchController AICCombatSearchController;

    public enum STATE
    {
        DEFAULT,
        DEFEND,
        DESTROY
    }

    public AIControllerAnimalPet()
    {
        CHECKTIME_FOLLOWOWNER = new Vector2(5f, 10f);
        this.AICCombatSearchController = new AICCombatSearchController();
    }

    #region AIController
    public override int GetAIPlayerIDThis()
    {
        return this.AIPlayerThis.OwnerID;
    }
    #endregion

    #region Main
    public void InitFromAnimal(AIPlayer aiPlayerThis, Animal animal)
    {
        this.AIPlayerThis = aiPlayerThis;
        this.Animal = animal;
    }

    public void Load(SaveAIControllerAnimalPet save)
    {
        base.Load(save);
        this.AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
        this.Animal = NTIdentityManager.GetObjectAs<Animal>(save.AnimalID);
        // The animal must already be registered under its saved identity ID, because it is
        // relinked to this controller without a null check.
        this.Animal.AIController = this;
        this.State = save.State;
    }

    public SaveAIControllerAnimalPet Save()
    {
        SaveAIControllerAnimalPet save = new SaveAIControllerAnimalPet();
        save.AIPlayerThisID = this.AIPlayerThis.OwnerID;
        save.AnimalID = this.Animal.NTIdentity.ID;
        save.State = this.State;

        base.Save(save);
        return save;
    }

    public void UpdateServer()
    {
        this.CheckFollowOwner();
        AICF.UpdateCombatSearchServer(this);
    }

    public void UpdateClient()
    {

    }

    /// <summary>
    /// Goes through the manager so the state change reaches all peers and a new job is searched
    /// afterwards.
    /// </summary>
    public void STATESET_DefendServer(bool isDefend)
    {
        AIAnimalManager.NTAIUpdateAnimalPetServer(this, (isDefend) ? STATE.DEFEND : STATE.DEFAULT);
    }

    public void STATESET_DefendBoth(NTS_AIUpdateAnimalPet nts)
    {
        this.State = (STATE)nts.State;
    }

    public void SearchNewJobForServerOutside()
    {
        // A pet walking under an ANIMALCOMMAND job keeps that job.
        if (this.IsInAnimalCommandJob()) return;

        this.SeachNewJobForServer(Animal);
    }

    private void CheckFollowOwner()
    {
        if (NTTimerCheckFollowOwner.IsFinished())
        {
            NTTimerCheckFollowOwner.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(this.CHECKTIME_FOLLOWOWNER) * 1000f));
            this.TryCreateJobFollowOwner();
        }
    }

    /// <summary>
    /// Refuses in DEFEND state, when following is off, without an owner, in combat, while fleeing
    /// or sleeping, during interact, consume, sleep or melee jobs, and during a command job.
    /// Otherwise it creates a job around the owner's block only when the pet is too far from the
    /// owner.
    /// </summary>
    private bool TryCreateJobFollowOwner()
    {
        if (this.State == STATE.DEFEND) return false;

        if (!this.Animal.CreatureCombatController.IsPetFollowOwner)
            return false;
        if (this.Animal.AnimalStatusController.StatusTameController.NpcOwner == null) return false;

        if (this.Animal.CreatureCombatController.IsInCombatState) return false;

        if (this.Animal.CreatureCombatController.IsInAnyCombat()) return false;

        if (!AICF.AICF_IsJobSearchValid(Animal))
            return false;

        if (this.Animal.AnimalStatusController.IsSleeping())
            return false;

        if (NpcJobManager.IsInInteractJob(this.Animal)) return false;
        if (NpcJobManager.IsInConsumeJob(this.Animal)) return false;
        if (NpcJobManager.IsInSleepJob(this.Animal)) return false;
        if (NpcJobManager.IsInMeleeCombatJob(this.Animal)) return false;

        if (this.Animal.LinkedCreatureCombatController.IsFleeing || this.Animal.LinkedCreatureCombatController.IsFleeingActiveRunning) return false;


        if (this.IsInAnimalCommandJob())
            return false;

        TerrainBlock searchBlock = this.IsHaveToSearchNewBlockOwner();
        if (searchBlock != null)
            return AICF.AICF_CreateDefaultJobAroundBlockAuto(this.Animal, searchBlock, this.STAYNEAR_FOLLOWOWNER, this.STAYNEAR_FOLLOWOWNER_TIME, Vector2.zero, isCheckPath: false);
        return false;
    }


    private bool IsInAnimalCommandJob()
    {
        if (Animal.AnimalJobController.CurrentJob is CreatureJobGoToTerrainBlock)
        {
            CreatureJobGoToTerrainBlock data = (CreatureJobGoToTerrainBlock)Animal.AnimalJobController.CurrentJob;
            if (data.CommandType == CreatureJobGoToTerrainBlock.COMMAND_TYPE.ANIMALCOMMAND)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measures from where the pet's current path ends, not from its position, so a pet already
    /// walking toward its owner is not redirected. A path end 10 away gives 100, which is at least
    /// 64, and returns the owner's block; 6 away gives 36 and returns null.
    /// </summary>
    private TerrainBlock IsHaveToSearchNewBlockOwner()
    {
        if (this.Animal.AnimalStatusController.StatusTameController.NpcOwner == null) return null;

        TerrainBlock searchingTerrainBlock = this.Animal.AnimalMoveController.TryGetCurrentTerrainBlockPathEnd();
        TerrainBlock toTerrainBlock = this.Animal.AnimalStatusController.StatusTameController.NpcOwner.NpcMoveController.GetCurrentTerrainBlock();

        if (searchingTerrainBlock == null || toTerrainBlock == null) return null;

        float dist = Vector3.SqrMagnitude(searchingTerrainBlock.GlobalTopMiddlePosition - toTerrainBlock.GlobalTopMiddlePosition);
        if (dist < CHECKNEAR_FOLLOWOWNER * CHECKNEAR_FOLLOWOWNER) return null;

        return toTerrainBlock;
    }

    public override void OnSetAliveCreature(Creature creature, long timeStamp)
    {
        this.SeachNewJobForServer(this.Animal);
    }


    /// <summary>
    /// Server only. DEFAULT outside combat tries feeding, then wanting petting, then following the
    /// owner. DEFEND tries combat when IsPetDefendOnEnemyInNear is set, and otherwise flees from
    /// nearby enemies. Anything not handled ends in a default roaming job.
    /// </summary>
    public override void SeachNewJobForServer(object referencedObject)
    {
        if (!NTSettings.IsServer())
            return;

        Creature creature = (Creature)referencedObject;

        if (!AICF.AICF_IsJobSearchValid(creature))
            return;

        //state default
        if (this.State == STATE.DEFAULT)
        {
            if (!creature.LinkedCreatureCombatController.IsInCombatState)
            {
                if (AIAT.AIC_GENERAL_TryUpdateAnimalFeed(creature)) return;
                if (AIAT.AIC_GENERAL_TryUpdateWantPet(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock())) return;
                if (this.TryCreateJobFollowOwner()) return;
            }
        }

        if (this.State == STATE.DEFEND)
        {
            bool haveCombatSearchJob = creature.LinkedCreatureCombatController.IsPetDefendOnEnemyInNear;
            if (haveCombatSearchJob)
            {
                if (this.TrySearchCombatJob(creature)) return;
                if (AICF.AICF_CreateDefaultJobAuto(creature, this.GetJobRange(creature), this.GetJobWaitTime(creature), Vector2.zero)) return;

            }
            else if (AICF.AICF_CreateDefaultJobFleeFromAllEnemiesInNear(creature))
            {
                return;
            }
        }

        //default
        AICF.AICF_CreateDefaultJobAuto(creature, this.GetJobRange(creature), this.GetJobWaitTime(creature), Vector2.zero);
    }


    /// <summary>
    /// In combat state the watch-based range and melee searches are tried; outside it the hunt
    /// variants are used. A melee AOE attack is tried first in both cases.
    /// </summary>
    public bool TrySearchCombatJob(Creature creature)
    {
        if (creature.LinkedCreatureCombatController.IsInCombatState)
        {
            if (AIAT.AIC_GENERAL_TrySearchMeleeAOEAttack(creature)) return true;

            if (AIAT.TrySearchRangeJobFromWatchServer(creature)) return true;
            if (AIAT.TrySearchMeleeJobFromWatchServer(creature)) return true;
        }
        else
        {
            if (AIAT.AIC_GENERAL_TrySearchMeleeAOEAttack(creature)) return true;

            if (AIAT.TrySearchRangeJobHuntFromWatchServer(creature)) return true;
            if (AIAT.TrySearchMeleeJobHuntFromWatchServer(creature)) return true;
        }

        return false;
    }



    public override bool IsPet()
    {
        return true;
    }

    /// <summary>
    /// Returns -1 in combat, like the 0 range below; otherwise the pet item's range for the current
    /// state, with DESTROY falling back to the default values.
    /// </summary>
    private float GetJobWaitTime(Creature creature)
    {
        if (creature.LinkedCreatureCombatController.IsInCombatState)
        {
            return -1f;
        }
        else
        {
            ItemAnimal anItem = (ItemAnimal)this.Animal.ItemCreature;

            if (this.State == STATE.DEFAULT)
                return TRandom.Range(anItem.PSIPetInfo.JobTimeRangeDefault);
            else if (this.State == STATE.DEFEND)
                return TRandom.Range(anItem.PSIPetInfo.JobTimeRangeDefend);
            else
                return TRandom.Range(anItem.PSIPetInfo.JobTimeRangeDefault);
        }
    }
    private int GetJobRange(Creature creature)
    {
        if (creature.LinkedCreatureCombatController.IsInCombatState)
        {
            return 0;
        }
        else
        {
            ItemAnimal anItem = (ItemAnimal)this.Animal.ItemCreature;
            if (this.State == STATE.DEFAULT)
                return anItem.PSIPetInfo.JobDistanceDefault;
            else if (this.State == STATE.DEFEND)
                return anItem.PSIPetInfo.JobDistanceDefend;
            else
                return anItem.PSIPetInfo.JobDistanceDefault;
        }
    }
    #endregion


    #region Side Effect
    /// <summary>
    /// Non-pet animals always count as targets. A pet counts only while defending near enemies,
    /// while it has a target, or while in combat state.
    /// </summary>
    public static bool IsCombatViewControllerTarget(Animal animal)
    {
        if (animal.AIController is AIControllerAnimalPet)
        {

            if (animal.LinkedCreatureCombatController.IsPetDefendOnEnemyInNear)
                return true;
            if (animal.LinkedCreatureCombatController.StatusControllerTarget != null)
                return true;

            if (animal.LinkedCreatureCombatController.IsInCombatState) return true;

            return false;
        }
        else
        {
            return true;
        }
    }

    public override bool IsDestoyed()
    {
        return this.State == STATE.DESTROY;
    }

    /// <summary>
    /// Any removal marks the pet destroyed, whatever object is passed, since the controller holds a
    /// single animal.
    /// </summary>
    public override void RemoveSomething(object removeObject, long timetamp)
    {
        this.State = STATE.DESTROY;
    }

    public override void Destroy(long timeStamp)
    {
        base.Destroy(timeStamp);
    }

    /// <summary>
    /// Returns the shared base list refilled with the pet's ID; the next call overwrites it.
    /// </summary>
    public override List<int> GetCreatureInitIDList()
    {
        creatureSpawnIdsDontForgetClearAtBegin.Clear();
        creatureSpawnIdsDontForgetClearAtBegin.Add(this.Animal.NTIdentity.ID);
        return creatureSpawnIdsDontForgetClearAtBegin;
    }
    #endregion
}
