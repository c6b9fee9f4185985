/*
 * Drives a nest controller through four event kinds: NEST, ATTACK, DEFEND and ATTACK_FINAL. The
 * kind is stored in Type and set by the matching AfterInit method. Each Type maps to its own
 * controller start, stop, recompute and outcome flags; DEFEND and ATTACK read their flags from
 * sub-controllers on the nest controller. When a NEST event times out or the rage attack triggers
 * while creatures are still mobile, the update adds an ATTACK_FINAL event and ends itself. Save
 * stores only the controller ID and Type; the rest goes through the base save.
 */
using UnityEngine;

public class AIEventAnimalNest : AIEvent
{
    public TYPE Type;
    public AIControllerAnimalNest AIController;

    /// <summary>
    /// Kept between calls and passed by ref so each location search can use the previous result.
    /// </summary>
    Creature creatureLastFound;

    public AIEventAnimalNest() { }

    public void Load(SaveAIEventAnimalNest save)
    {
        this.Type = save.Type;
        // Resolved by ID through AIAnimalManager, the same ID Save writes.
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalNest>(save.SaveAIControllerID);

        this.LoadBase(save);
    }

    public SaveAIEventAnimalNest Save()
    {
        SaveAIEventAnimalNest save = new SaveAIEventAnimalNest();
        save.SaveAIControllerID = this.AIController.ID;
        save.Type = this.Type;

        this.SaveBase(save);

        return save;
    }

    /// <summary>
    /// The caller supplies Type. DestroyBoth chooses the stop call from Type alone, so the value
    /// given here decides how the controller is later stopped.
    /// </summary>
    public void AfterInit(TYPE type, int aiControllerID)
    {
        this.Type = type;
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalNest>(aiControllerID);

        this.AIController.StartFromMainEvent(this);
    }

    public void AfterInitAttack(TYPE type, int aiControllerID, int[] creatureAttackIDs, AIPlayer aiPlayerTarget, long timeStamp)
    {
        this.Type = type;
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalNest>(aiControllerID);

        // The attack start receives the chosen creature IDs and the target player.
        this.AIController.StartFromEventAttack(this, creatureAttackIDs, aiPlayerTarget, timeStamp);
    }

    public void AfterInitDefend(TYPE type, int aiControllerID, int[] creaturesDefend, long timeStamp)
    {
        this.Type = type;
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalNest>(aiControllerID);

        // The defend start receives the IDs of the defending creatures.
        this.AIController.StartFromEventDefend(this, creaturesDefend, timeStamp);
    }

    public void AfterInitAttackFinal(TYPE type, int aiControllerID, AIPlayer aiPlayerTarget, long timeStamp)
    {
        this.Type = type;
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalNest>(aiControllerID);

        // Item ID 39 starts the final attack in RAGE mode and any other ID in DEFAULT; the update
        // loop spawns 39 on a rage trigger and 38 on timeout.
        this.AIController.StartFromEventAttackFinal(
            this, 
            aiPlayerTarget, 
            this.ItemAIEvent.ID == 39 ? AIControllerAnimalNest.MODE.RAGE : AIControllerAnimalNest.MODE.DEFAULT, 
            timeStamp);
    }

    public override void DestroyBoth(long timeStamp)
    {
        // Exactly one controller stop runs, picked by Type; only the main-event stop also receives
        // this event.
        if (this.Type == TYPE.NEST)
        {
            this.AIController.StopFromMainEvent(this, timeStamp);
        }
        else if (this.Type == TYPE.ATTACK)
        {
            this.AIController.StopFromEventAttack(timeStamp);
        }
        else if (this.Type == TYPE.DEFEND)
        {
            this.AIController.StopFromEventDefend(timeStamp);
        }
        else if (this.Type == TYPE.ATTACK_FINAL)
        {
            this.AIController.StopFromEventAttackFinal(timeStamp);
        }

        base.DestroyBoth(timeStamp);
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        // While IsWFSV holds, commands are ignored and the event stays open.
        if (this.IsWFSV())
        {
            return false;
        }

        COMMAND_TYPE commandT = (COMMAND_TYPE)type;

        switch (commandT)
        {
            case COMMAND_TYPE.NULL:
            case COMMAND_TYPE.OKAY:
                {
                    this.Close();
                    return false;
                }
        }

        return false;
    }

    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        // For a NEST event this check can add an ATTACK_FINAL event as a side effect before the
        // command is handled.
        if (this.UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override bool IsUISlotRemovedStart()
    {
        return !this.IsAffectedByMainPlayer();
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // For NEST the order is nest destroyed, then timeout, then rage. A destroyed nest on the
        // same update as the timeout therefore counts as SUCCESSES_WA.
        if (this.Type == TYPE.NEST)
        {
            this.AIController.CaluclateEventMainUpdateInfo();

            bool nestDestroyed = AIController.IsMainEventFailed;
            if (nestDestroyed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            bool timeRunOut = NTTimerMinTime.IsFinished();
            if (timeRunOut)
            {
                // Example: if the timer ends with 3 creatures not immobilized, a final attack with
                // ID 38 is added and this event ends as ENDED. With 0 left, it ends as TIMEOUT_WA.
                int count = this.AIController.GetNotImmobilizedCreaturesAll().Count;
                if (count != 0)
                {
                    // The final attack targets the controller's default AI player.
                    AIEventManager.AddAIEventAnimalNestAttackFinal(AIController.GetAIPlayerDefaultTarget(), AIController, 38);

                    return REMOVE_REASON.ENDED;
                }

                return REMOVE_REASON.TIMEOUT_WA;
            }

            // Rage is only checked while the timer is still running.
            if (AIController.IsRageAttackTriggered())
            {
                int count = this.AIController.GetNotImmobilizedCreaturesAll().Count;
                if (count != 0)
                {
                    AIEventManager.AddAIEventAnimalNestAttackFinal(AIController.GetAIPlayerDefaultTarget(), AIController, 39);
                    return REMOVE_REASON.ENDED;
                }

                // A triggered rage with no mobile creatures left ends the nest as a success.
                return REMOVE_REASON.SUCCESSES_WA;
            }
        }
        else if (this.Type == TYPE.ATTACK)
        {
            // The flags below are read from the attack sub-controller after this recompute.
            // Failure is checked before success, and both before the timeout.
            this.AIController.CaluclateEventAttackUpdateInfo();

            bool aiEventFailed = this.AIController.AICAnimalNestAttackEventController.IsEventFailed;
            bool aiEventSucess = this.AIController.AICAnimalNestAttackEventController.IsEventSuccess;

            if (aiEventFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            if (aiEventSucess)
            {
                return REMOVE_REASON.FAILED_WA;
            }

            // An outcome reached on the same update as the timeout takes precedence over
            // TIMEOUT_WA.
            if (this.NTTimerMinTime.IsFinished())
            {
                return REMOVE_REASON.TIMEOUT_WA;
            }
        }
        else if (this.Type == TYPE.DEFEND)
        {
            // DEFEND has no min-timer check.
            this.AIController.CaluclateEventDefendUpdateInfo();

            bool aiEventFailed = this.AIController.AICAnimalNestDefendEventController.IsEventFailed;
            if (aiEventFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            // DEFEND ends as ENDED_WA only once the defend sub-controller is attacking and its
            // quit timer's Check passes.
            if (this.AIController.AICAnimalNestDefendEventController.IsAttacking && this.AIController.AICAnimalNestDefendEventController.NTTimerQuitEvent.Check())
            {
                return REMOVE_REASON.ENDED_WA;
            }
        }
        else if (this.Type == TYPE.ATTACK_FINAL)
        {
            // Same ordering as ATTACK, but the flags live on the nest controller itself.
            this.AIController.CaluclateEventFinalUpdateInfo();

            bool aiEventFailed = this.AIController.IsFinalEventFailed;
            bool aiEventSucess = this.AIController.IsFinalEventSuccess;

            if (aiEventFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            if (aiEventSucess)
            {
                return REMOVE_REASON.FAILED_WA;
            }

            if (this.NTTimerMinTime.IsFinished())
            {
                return REMOVE_REASON.TIMEOUT_WA;
            }
        }

        // Reached when no type-specific reason applies.
        return base.UpdateAIEventAndCheckDestroy();
    }

    public override string TimeLeft()
    {
        // DEFEND shows "-" while the defend is active, and otherwise the quit timer's remaining
        // time. Every other Type shows the min timer.
        if (this.Type == TYPE.DEFEND)
        {
            if (AIController.AICAnimalNestDefendEventController.IsInActiveDefend)
            {
                return "-";
            }

            return NTTimeManager.ConvertToCoolMappedValue(this.AIController.AICAnimalNestDefendEventController.NTTimerQuitEvent.GetTimeLeftFloat());
        }
        else
        {
            return NTTimeManager.ConvertToCoolMappedValue(this.NTTimerMinTime.GetTimeLeftFloat());
        }

    }

    public override bool TryGoToLocation(int ownerID)
    {
        if (this.AIController == null)
        {
            return base.TryGoToLocation(ownerID);
        }

        // ATTACK searches the attack creatures and DEFEND the defend creatures. NEST and
        // ATTACK_FINAL search all creatures of the controller.
        if (this.Type == TYPE.ATTACK)
        {
            this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIController.GetAttackCreatures(), ref this.creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

            return this.creatureLastFound != null;
        }
        else if (this.Type == TYPE.DEFEND)
        {
            this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIController.GetDefendCreatures(), ref this.creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

            return this.creatureLastFound != null;
        }
        else
        {
            this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIController.Creatures, ref this.creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

            return this.creatureLastFound != null;
        }
    }

    public override string GetName()
    {
        // Appends the localized level label and the controller's level to the item title.
        return this.ItemAIEvent.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, LanguageManager.GetEntry("ui_ingame_bcmain_title_level") + " " + this.AIController.GetLevel());
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
    }

    public enum TYPE
    {
        NEST,
        ATTACK,
        DEFEND,
        ATTACK_FINAL
    }
}
