/*
 * Ties one animal-defend controller to an event that runs either as a defend or as an attack,
 * depending on which AfterInit method is called. Both the mode and the controller ID are saved.
 * Start, stop and update are forwarded to the controller according to Type. Each update asks the
 * controller to recompute its state before its result flags are read. A player command first
 * reruns that update check, so an event that should already end is not acted on.
 */
using UnityEngine;

public class AIEventAnimalDefend : AIEvent
{
    public AIControllerAnimalDefend AIController;
    /// <summary>
    /// Selects which controller start, stop and update calls are used; AfterInitDefend or
    /// AfterInitAttack sets it and Load restores it.
    /// </summary>
    public TYPE Type;

    /// <summary>
    /// Passed by ref to FindRightCreatureAttack so the next search can use the previous result.
    /// </summary>
    Creature creatureLastFound;

    public AIEventAnimalDefend() { }

    public void Load(SaveAIEventAnimalDefend save)
    {
        // The controller is resolved by its ID through AIAnimalManager, matching how Save writes
        // it as AIController.ID.
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalDefend>(save.SaveAIControllerID);
        this.Type = save.Type;

        this.LoadBase(save);
    }

    public SaveAIEventAnimalDefend Save()
    {
        SaveAIEventAnimalDefend save = new SaveAIEventAnimalDefend();
        save.Type = this.Type;
        save.SaveAIControllerID = this.AIController.ID;

        this.SaveBase(save);

        return save;
    }

    public void AfterInitDefend(int aiControllerID, long timeStamp, int aiPlayerIDTarget)
    {
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalDefend>(aiControllerID);
        this.Type = TYPE.DEFEND;

        // Type is assigned before the controller starts, so a later DestroyBoth picks the stop
        // call that pairs with this start.
        this.AIController.StartFromMainEventDefend(this, timeStamp);
    }

    public void AfterInitAttack(int aiControllerID, long timeStamp, int aiPlayerIDTarget)
    {
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalDefend>(aiControllerID);
        this.Type = TYPE.ATTACK;

        this.AIController.StartFromAttackEvent(this, timeStamp, aiPlayerIDTarget);
    }

    public override void DestroyBoth(long timeStamp)
    {
        if (this.Type == TYPE.DEFEND)
        {
            // The controller side is stopped before the base teardown runs.
            this.AIController.StopFromEventDefend();
        }
        else if (this.Type == TYPE.ATTACK)
        {
            this.AIController.StopFromEventAttack();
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
            // NULL and OKAY both close the event; every path returns false.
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
        // Reruns the full update check, which also recomputes controller state; any non-NULL
        // reason keeps the action from reaching the base.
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
        // The timeout is checked first, so it wins even when the controller would also report an
        // outcome on the same update.
        if (this.NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.TIMEOUT_WA;
        }

        if (this.Type == TYPE.DEFEND)
        {
            // The flags read below only reflect the current state after this recompute.
            this.AIController.CaluclateEventUpdateDefendInfo();

            if (this.AIController.IsDefendEventFailed)
            {
                // The reason is the inverse of the controller flag: a failed defend ends the event
                // as SUCCESSES_WA.
                return REMOVE_REASON.SUCCESSES_WA;
            }
        }
        else if (this.Type == TYPE.ATTACK)
        {
            this.AIController.CaluclateEventUpdateAttackInfo();

            // Success is checked before failure, so if both flags are set the event ends as
            // FAILED_WA.
            if (this.AIController.IsAttackEventSuccess)
            {
                return REMOVE_REASON.FAILED_WA;
            }

            if (this.AIController.IsAttackEventFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override void UpdateClient()
    {
        base.UpdateClient();
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(this.NTTimerMinTime.GetTimeLeftFloat());
    }

    public override bool TryGoToLocation(int ownerID)
    {
        if (this.AIController == null)
        {
            return base.TryGoToLocation(ownerID);
        }

        // Searches every creature of the controller; returns false when none is found.
        this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIController.Creatures, ref this.creatureLastFound);

        LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

        return this.creatureLastFound != null;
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
        DEFEND,
        ATTACK
    }
}
