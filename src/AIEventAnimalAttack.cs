/*
 * Ties one AI event to the animal controller running an attack, held in one of three controller
 * fields chosen by Type. An event is built either by an AfterInit method or by Load from a save
 * record. An AfterInit method resolves the controller by ID through AIAnimalManager and, for the
 * herd, carrion and group variants, may switch its creatures into an attack, plant-attack or
 * defend mode with this event as owner. UpdateAIEventAndCheckDestroy asks the controller to
 * refresh its event info and then reads its flags and timers to pick a remove reason, and
 * MakeOwnerTypeActionServer runs that same check before accepting an owner action. TimeLeft,
 * TryGoToLocation and GetName read the same controller for the UI, and DestroyBoth turns the
 * attack mode off again.
 */
using UnityEngine;

public class AIEventAnimalAttack : AIEvent
{
    /// <summary>
    /// Command bytes a client can send; CheckOwnerTypeActionClientDirect casts the raw byte to this
    /// enum.
    /// </summary>
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,
    };

    /// <summary>
    /// Selects which controller field is filled and which branch every override takes.
    /// ANIMAL_HERD_PREDATOR also uses the herd controller field.
    /// </summary>
    public enum TYPE
    {
        ANIMAL_HERD = 0,
        ANIMAL_CARRION = 1,
        ANIMAL_GROUP = 2,
        ANIMAL_HERD_PREDATOR = 3,
    };

    public TYPE Type;
    /// <summary>
    /// Filled only when Type is ANIMAL_HERD or ANIMAL_HERD_PREDATOR.
    /// </summary>
    private AIControllerAnimalHerd AIControllerAnimalHerd;
    /// <summary>
    /// Filled only when Type is ANIMAL_CARRION.
    /// </summary>
    private AIControllerAnimalCarrion AIControllerAnimalCarrion;
    /// <summary>
    /// Filled only when Type is ANIMAL_GROUP.
    /// </summary>
    private AIControllerAnimalGroup AIControllerAnimalGroup;
    /// <summary>
    /// Creature picked by the previous TryGoToLocation call, passed back by ref into the next
    /// search and replaced by its result.
    /// </summary>
    private Creature creatureLastFound;

    public AIEventAnimalAttack()
    {
    }

    public AIControllerAnimalHerd GetAIControllerAnimalHerd()
    {
        return this.AIControllerAnimalHerd;
    }

    public AIControllerAnimalCarrion GetAIControllerAnimalCarrion()
    {
        return this.AIControllerAnimalCarrion;
    }

    public AIControllerAnimalGroup GetAIControllerAnimalGroup()
    {
        return this.AIControllerAnimalGroup;
    }

    /// <summary>
    /// Restores Type, then the controller matching that Type, and only then the base event state.
    /// </summary>
    public void Load(SaveAIEventAnimalAttack save)
    {
        this.Type = save.Type;

        // A debug record stored as ANIMAL_HERD does not keep its Type: the type is re-derived from
        // the class of the controller found at the saved ID. Save always writes IsDebug as false,
        // so records it produces never enter this block.
        if (save.IsDebug && this.Type==TYPE.ANIMAL_HERD)
        {
            var controller = AIAnimalManager.GetAIControllerAs<AIControllerBase>(save.SaveAIControllerID);

            // These checks run one after another and are not exclusive, so the last match wins. A
            // controller that matches none, or is null, leaves Type as ANIMAL_HERD.
            if(controller is AIControllerAnimalCarrion)
            {
                this.Type = TYPE.ANIMAL_CARRION;
            }
            if (controller is AIControllerAnimalGroup)
            {
                this.Type = TYPE.ANIMAL_GROUP;
            }
            if (controller is AIControllerAnimalHerd)
            {
                var controllerHerd = (controller as AIControllerAnimalHerd);
                // Example: a herd controller whose own Type is PREDATOR yields
                // ANIMAL_HERD_PREDATOR; any other herd type yields ANIMAL_HERD.
                if (controllerHerd.Type== AIControllerAnimalHerd.TYPE.PREDATOR)
                {
                    this.Type = TYPE.ANIMAL_HERD_PREDATOR;
                }
                else
                {
                    this.Type = TYPE.ANIMAL_HERD;
                }
            }    
        }

        // Only the field for the final Type is filled, and both herd variants fill the herd field.
        if (this.Type == TYPE.ANIMAL_HERD)
        {
            this.AIControllerAnimalHerd = AIAnimalManager.GetAIControllerAs<AIControllerAnimalHerd>(save.SaveAIControllerID);
        }
        else if(this.Type==TYPE.ANIMAL_HERD_PREDATOR)
        {
            this.AIControllerAnimalHerd = AIAnimalManager.GetAIControllerAs<AIControllerAnimalHerd>(save.SaveAIControllerID);
        }
        else if (this.Type == TYPE.ANIMAL_CARRION)
        {
            this.AIControllerAnimalCarrion = AIAnimalManager.GetAIControllerAs<AIControllerAnimalCarrion>(save.SaveAIControllerID);
        }
        else if (this.Type == TYPE.ANIMAL_GROUP)
        {
            this.AIControllerAnimalGroup = AIAnimalManager.GetAIControllerAs<AIControllerAnimalGroup>(save.SaveAIControllerID);
        }

        this.LoadBase(save);
    }

    /// <summary>
    /// Writes the ID of whichever controller Type points at; that controller must be bound, since
    /// its ID is read without a null check.
    /// </summary>
    public SaveAIEventAnimalAttack Save()
    {
        SaveAIEventAnimalAttack save = new SaveAIEventAnimalAttack();
        save.Type = this.Type;
        // Because of this, Load keeps the saved Type for every record written here.
        save.IsDebug = false;
        

        if (this.Type == TYPE.ANIMAL_HERD)
        {
            save.SaveAIControllerID = this.AIControllerAnimalHerd.ID;
        }
        else if (this.Type == TYPE.ANIMAL_HERD_PREDATOR)
        {
            save.SaveAIControllerID = this.AIControllerAnimalHerd.ID;
        }
        else if (this.Type == TYPE.ANIMAL_CARRION)
        {
            save.SaveAIControllerID = this.AIControllerAnimalCarrion.ID;
        }
        else if (this.Type == TYPE.ANIMAL_GROUP)
        {
            save.SaveAIControllerID = this.AIControllerAnimalGroup.ID;
        }

        this.SaveBase(save);
        return save;
    }

    /// <summary>
    /// Only binds the herd controller and sets the type; unlike the other AfterInit methods, it
    /// switches no controller mode.
    /// </summary>
    public void AfterInitAnimalHerdPredator(int aiControllerID)
    {
        this.Type = TYPE.ANIMAL_HERD_PREDATOR;
        this.AIControllerAnimalHerd = AIAnimalManager.GetAIControllerAs<AIControllerAnimalHerd>(aiControllerID);
    }

    /// <summary>
    /// Binds the herd controller and turns on the mode matching state, with this event as owner.
    /// statusControllerDamageDealer is used by ATTACK and DEFEND_NEST, and terrainBlockTarget and
    /// maxPlants only by ATTACK_PLANT; any other state leaves the controller's mode unchanged.
    /// </summary>
    public void AfterInitAnimalHerd(int aiControllerID, StatusController statusControllerDamageDealer, TerrainBlock terrainBlockTarget, int maxPlants, AIControllerAnimalHerd.STATE state)
    {
        this.Type = TYPE.ANIMAL_HERD;
        this.AIControllerAnimalHerd = AIAnimalManager.GetAIControllerAs<AIControllerAnimalHerd>(aiControllerID);


        if (state == AIControllerAnimalHerd.STATE.ATTACK)
        {
            this.AIControllerAnimalHerd.SetModeAttackAllOn(this, statusControllerDamageDealer);
        }


        if (state == AIControllerAnimalHerd.STATE.ATTACK_PLANT)
        {
            this.AIControllerAnimalHerd.SetModeAttackPlantsAllOn(this, terrainBlockTarget, maxPlants);
        }

        if (state == AIControllerAnimalHerd.STATE.DEFEND_NEST)
        {
            this.AIControllerAnimalHerd.SetModeDefendAllOn(this, statusControllerDamageDealer);
        }

    }

    /// <summary>
    /// Binds the carrion controller. Only the ATTACK state switches its creatures into attack mode
    /// against statusControllerDamageDealer.
    /// </summary>
    public void AfterInitAnimalCarrion(int aiControllerID, StatusController statusControllerDamageDealer, TerrainBlock terrainBlockTarget, int maxPlants, AIControllerAnimalCarrion.STATE state)
    {
        this.Type = TYPE.ANIMAL_CARRION;
        this.AIControllerAnimalCarrion = AIAnimalManager.GetAIControllerAs<AIControllerAnimalCarrion>(aiControllerID);

        if (state == AIControllerAnimalCarrion.STATE.ATTACK)
        {
            this.AIControllerAnimalCarrion.SetModeAttackAllOn(this, statusControllerDamageDealer);
        }

    }


    /// <summary>
    /// Binds the group controller. Only the ATTACK state switches it into attack mode against
    /// statusControllerDamageDealer.
    /// </summary>
    public void AfterInitAnimalGroup(int aiControllerID, StatusController statusControllerDamageDealer, TerrainBlock terrainBlockTarget, int maxPlants, AIControllerAnimalGroup.STATE state)
    {
        this.Type = TYPE.ANIMAL_GROUP;
        this.AIControllerAnimalGroup = AIAnimalManager.GetAIControllerAs<AIControllerAnimalGroup>(aiControllerID);

        if (state == AIControllerAnimalGroup.STATE.ATTACK)
        {
            this.AIControllerAnimalGroup.SetModeAttackAllOn(this, statusControllerDamageDealer);
        }

    }

    /// <summary>
    /// Turns attack mode off on the bound controller before the base teardown. Each branch checks
    /// its field for null first, so an event whose controller was never bound can still be
    /// destroyed.
    /// </summary>
    public override void DestroyBoth(long timeStamp)
    {
        if(this.Type == TYPE.ANIMAL_HERD)
        {
            if(this.AIControllerAnimalHerd!=null)
            {
                this.AIControllerAnimalHerd.SetModeAttackAllOff();
            }
        }
        else if(this.Type == TYPE.ANIMAL_CARRION)
        {
            if (this.AIControllerAnimalCarrion != null)
            {
                this.AIControllerAnimalCarrion.SetModeAttackAllOff();
            }
        }
        else if (this.Type == TYPE.ANIMAL_GROUP)
        {
            if (this.AIControllerAnimalGroup != null)
            {
                this.AIControllerAnimalGroup.SetModeAttackAllOff();
            }
        }

        base.DestroyBoth(timeStamp);
    }

    /// <summary>
    /// While IsWFSV is true, nothing happens. NULL and OKAY close the event. Every path returns
    /// false.
    /// </summary>
    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if(this.IsWFSV())
            return false;

        COMMAND_TYPE commandType = (COMMAND_TYPE)type;

        if (commandType == COMMAND_TYPE.NULL || commandType == COMMAND_TYPE.OKAY)
        {
            this.Close();
            return false;
        }
        
        return false;
    }

    /// <summary>
    /// Runs the destroy check first; if it gives any reason other than NULL, the owner action is
    /// dropped and base is not called.
    /// </summary>
    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        if (this.UpdateAIEventAndCheckDestroy()!=REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    /// <summary>
    /// The UI slot is removed from the start whenever the main player is not affected by this
    /// event.
    /// </summary>
    public override bool IsUISlotRemovedStart()
    {
        return !this.IsAffectedByMainPlayer();
    }

    /// <summary>
    /// Requires the controller matching Type to be bound, since it is used without a null check.
    /// Each branch first calls the controller's Caluclate method so the flags read afterwards are
    /// current, then returns the first reason that applies; if none applies, base decides.
    /// </summary>
    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (this.Type == TYPE.ANIMAL_HERD)
        {
            // Nest herds are followed through the nest-defend controller rather than the
            // attack-event controller, and this branch does not read NTTimerMinTime.
            if (this.AIControllerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.NEST)
            {
                this.AIControllerAnimalHerd.CaluclateEventDefendUpdateInfo();

                var eventOverFailed = this.AIControllerAnimalHerd.AICAnimalNestDefendEventController.IsEventFailed;

                if (eventOverFailed)
                {
                    return REMOVE_REASON.SUCCESSES_WA;
                }

                // ENDED_WA needs both conditions: the nest defence is attacking and its quit timer
                // check passes.
                if(this.AIControllerAnimalHerd.AICAnimalNestDefendEventController.IsAttacking &&
                        (this.AIControllerAnimalHerd.AICAnimalNestDefendEventController.NTTimerQuitEvent.Check())
                  )
                {
                    return REMOVE_REASON.ENDED_WA;
                }
            }
            else if (this.AIControllerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.DEFAULT ||
                     this.AIControllerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.PREDATOR)
            {
                this.AIControllerAnimalHerd.CaluclateEventUpdateAttackInfo();

                var eventOverFailed = this.AIControllerAnimalHerd.AICAnimalHerdAttackEventController.IsEventFailed;
                var eventOverSuccess = this.AIControllerAnimalHerd.AICAnimalHerdAttackEventController.IsEventSuccess;

                if (eventOverFailed)
                {
                    return REMOVE_REASON.SUCCESSES_WA;
                }

                if (eventOverSuccess)
                {
                    return REMOVE_REASON.FAILED_WA;
                }

                // The minimum-time timer is checked only after both outcome flags, so an outcome
                // reached in the same update takes precedence over TIMEOUT_WA.
                if(this.NTTimerMinTime.IsFinished())
                {
                    return REMOVE_REASON.TIMEOUT_WA;
                }

            }

        }
        else if(this.Type==TYPE.ANIMAL_HERD_PREDATOR)
        {
            // The predator event reads no controller state here; it ends only on the minimum-time
            // timer or through base.
            if(this.NTTimerMinTime.IsFinished())
            {
                return REMOVE_REASON.TIMEOUT_WA;
            }
        }
        else if (this.Type == TYPE.ANIMAL_CARRION)
        {
            // The carrion controller exposes the same AICAnimalHerdAttackEventController and is
            // checked in the same order as the default herd branch.
            this.AIControllerAnimalCarrion.CaluclateEventUpdateAttackInfo();

            var eventOverFailed = this.AIControllerAnimalCarrion.AICAnimalHerdAttackEventController.IsEventFailed;
            var eventOverSuccess = this.AIControllerAnimalCarrion.AICAnimalHerdAttackEventController.IsEventSuccess;

            if (eventOverFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            if (eventOverSuccess)
            {
                return REMOVE_REASON.FAILED_WA;
            }

            if (this.NTTimerMinTime.IsFinished())
            {
                return REMOVE_REASON.TIMEOUT_WA;
            }

        }
        else if (this.Type == TYPE.ANIMAL_GROUP)
        {
            // The group controller follows the same refresh-then-flags-then-timer order as the
            // carrion branch.
            this.AIControllerAnimalGroup.CaluclateEventUpdateAttackInfo();

            var eventOverFailed = this.AIControllerAnimalGroup.AICAnimalHerdAttackEventController.IsEventFailed;
            var eventOverSuccess = this.AIControllerAnimalGroup.AICAnimalHerdAttackEventController.IsEventSuccess;

            if (eventOverFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            if (eventOverSuccess)
            {
                return REMOVE_REASON.FAILED_WA;
            }

            if (this.NTTimerMinTime.IsFinished())
            {
                return REMOVE_REASON.TIMEOUT_WA;
            }

        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override void UpdateClient()
    {
        base.UpdateClient();
    }

    /// <summary>
    /// Returns "-" while an attack or defence is in progress, a formatted countdown from the
    /// relevant timer otherwise, and "?" when no branch returns.
    /// </summary>
    public override string TimeLeft()
    {
        if (this.Type == TYPE.ANIMAL_HERD)
        {
            if (this.AIControllerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.NEST)
            {
                // During an active defence no countdown is shown; otherwise the nest quit timer is
                // shown.
                if(this.AIControllerAnimalHerd.AICAnimalNestDefendEventController.IsInActiveDefend)
                {
                    return "-";
                }

                return NTTimeManager.ConvertToCoolMappedValue(this.AIControllerAnimalHerd.AICAnimalNestDefendEventController.NTTimerQuitEvent.GetTimeLeftFloat());
            }
            else if (this.AIControllerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.DEFAULT ||
                     this.AIControllerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.PREDATOR)
            {
                if (this.AIControllerAnimalHerd.AICAnimalHerdAttackEventController.IsInActiveAttack)
                {
                    return "-";
                }

                // The timer shown depends on the herd's current state. For example, a DEFAULT herd
                // in ATTACK_PLANT shows NTTimerCheckQuitEventPlants, while a herd in any state
                // other than ATTACK or ATTACK_PLANT falls through to "?".
                if (this.AIControllerAnimalHerd.State == AIControllerAnimalHerd.STATE.ATTACK)
                {
                    return NTTimeManager.ConvertToCoolMappedValue(this.AIControllerAnimalHerd.AICAnimalHerdAttackEventController.NTTimerCheckQuitEventDirect.GetTimeLeftFloat());
                }
                else if (this.AIControllerAnimalHerd.State == AIControllerAnimalHerd.STATE.ATTACK_PLANT)
                {

                    return NTTimeManager.ConvertToCoolMappedValue(this.AIControllerAnimalHerd.AICAnimalHerdAttackEventController.NTTimerCheckQuitEventPlants.GetTimeLeftFloat());

                }
            }

        }
        else if(this.Type==TYPE.ANIMAL_HERD_PREDATOR)
        {
            // Predator events show the time left on the predator controller's mode timer.
            return NTTimeManager.ConvertToCoolMappedValue(this.AIControllerAnimalHerd.AICAnimalPredatorController.NTTimerInMode.GetTimeLeftFloat());
        }
        else if (this.Type == TYPE.ANIMAL_CARRION)
        {
            if (this.AIControllerAnimalCarrion.AICAnimalHerdAttackEventController.IsInActiveAttack)
            {
                return "-";
            }

            // A carrion controller in any state other than ATTACK falls through to "?".
            if (this.AIControllerAnimalCarrion.State == AIControllerAnimalCarrion.STATE.ATTACK)
            {
                return NTTimeManager.ConvertToCoolMappedValue(this.AIControllerAnimalCarrion.AICAnimalHerdAttackEventController.NTTimerCheckQuitEventDirect.GetTimeLeftFloat());
            }
            
        }
        else if (this.Type == TYPE.ANIMAL_GROUP)
        {
            if (this.AIControllerAnimalGroup.AICAnimalHerdAttackEventController.IsInActiveAttack)
            {
                return "-";
            }

            // A group controller in any state other than ATTACK also falls through to "?".
            if (this.AIControllerAnimalGroup.State == AIControllerAnimalGroup.STATE.ATTACK)
            {
                return NTTimeManager.ConvertToCoolMappedValue(this.AIControllerAnimalGroup.AICAnimalHerdAttackEventController.NTTimerCheckQuitEventDirect.GetTimeLeftFloat());
            }

        }

        return "?";
    }

    /// <summary>
    /// Asks FindRightCreatureAttack for a creature from the bound controller's Creatures list,
    /// hands it to LogInfo.TryGoToTargetPositionFromObject, and returns true only if a creature was
    /// found. With no bound controller, each branch defers to base; a Type outside the four returns
    /// false.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (this.Type == TYPE.ANIMAL_HERD)
        {
            if(this.AIControllerAnimalHerd == null)
            {
                return base.TryGoToLocation(ownerID);
            }

            // creatureLastFound goes in by ref and is also assigned the return value, so each
            // search receives the previous pick.
            this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIControllerAnimalHerd.Creatures, ref this.creatureLastFound);

            // Called even when the search returned null.
            LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

            return this.creatureLastFound != null;
        }
        else if(this.Type == TYPE.ANIMAL_HERD_PREDATOR)
        {
            if (this.AIControllerAnimalHerd == null)
            {
                return base.TryGoToLocation(ownerID);
            }

            this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIControllerAnimalHerd.Creatures, ref this.creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

            return this.creatureLastFound != null;
        }
        else if (this.Type == TYPE.ANIMAL_CARRION)
        {
            if (this.AIControllerAnimalCarrion == null)
            {
                return base.TryGoToLocation(ownerID);
            }

            this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIControllerAnimalCarrion.Creatures, ref this.creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

            return this.creatureLastFound != null;
        }

        else if (this.Type == TYPE.ANIMAL_GROUP)
        {
            if (this.AIControllerAnimalGroup == null)
            {
                return base.TryGoToLocation(ownerID);
            }

            this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIControllerAnimalGroup.Creatures, ref this.creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

            return this.creatureLastFound != null;
        }

        return false;
    }

    /// <summary>
    /// Only nest herds get a custom name: the event title followed by the localized level label and
    /// the controller's level, filled into PCT.DEF_VALUE_S. Every other type, including other
    /// herds, uses base.
    /// </summary>
    public override string GetName()
    {
        if (this.Type == TYPE.ANIMAL_HERD)
        {
            if (this.AIControllerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.NEST)
            {
                return ItemAIEvent.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, LanguageManager.GetEntry("ui_ingame_bcmain_title_level") + " " + this.AIControllerAnimalHerd.GetLevel());
            }
        }

        return base.GetName();
    }

}
