/*
 * Runs an enemy NPC attack through an AIControllerNpcAttack that is found by ID in AINpcManager.
 * AfterInit and AfterInitDirect both bind the controller and put it into attack state on the
 * server. Each update recomputes the controller's info. Any outcome or timeout moves the
 * controller to its over state before the remove reason is returned.
 */
using UnityEngine;

public class AIEventEnemyAttack : AIEvent
{
    public AIControllerNpcAttack AIController;

    Creature creatureLastFound;

    public AIEventEnemyAttack() { }

    public void Load(SaveAIEventEnemyAttack save)
    {
        this.AIController = AINpcManager.GetAIControllerAs<AIControllerNpcAttack>(save.SaveAIControllerID);

        this.LoadBase(save);
    }

    public SaveAIEventEnemyAttack Save()
    {
        SaveAIEventEnemyAttack save = new SaveAIEventEnemyAttack();
        save.SaveAIControllerID = this.AIController.ID;

        this.SaveBase(save);

        return save;
    }

    public void AfterInit(int aiControllerID)
    {
        this.AIController = AINpcManager.GetAIControllerAs<AIControllerNpcAttack>(aiControllerID);

        // Identical to AfterInitDirect.
        this.AIController.SetAttackStateServer();
    }

    public void AfterInitDirect(int aiControllerID)
    {
        this.AIController = AINpcManager.GetAIControllerAs<AIControllerNpcAttack>(aiControllerID);

        this.AIController.SetAttackStateServer();
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (this.IsWFSV())
        {
            return false;
        }

        // While IsWFSV holds, commands are ignored; NULL and OKAY close the event.
        COMMAND_TYPE by = (COMMAND_TYPE)type;

        switch (by)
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
        // Running the check here can also put the controller into its over state.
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
        // The outcome flags below only reflect current state after this recompute.
        AIController.CaluclateEventUpdateInfo();

        bool attackFailed = AIController.IsEventOverFailed;
        if (attackFailed)
        {
            AIController.SetOverStateServer();

            // The reason is the inverse of the controller flag: a failed attack ends the event as
            // SUCCESSES_WA.
            return REMOVE_REASON.SUCCESSES_WA;
        }

        bool playerWon = AIController.IsEventOverSuccess;
        if (playerWon)
        {
            // Every ending path sets the over state first, so the controller leaves attack state
            // whatever the reason.
            AIController.SetOverStateServer();

            return REMOVE_REASON.FAILED_WA;
        }

        if (NTTimerMinTime.IsFinished())
        {
            AIController.SetOverStateServer();

            // The timeout returns TIMEOUT rather than TIMEOUT_WA and is checked after both
            // outcomes.
            return REMOVE_REASON.TIMEOUT;
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    public override bool TryGoToLocation(int ownerID)
    {
        if (this.AIController == null)
        {
            return base.TryGoToLocation(ownerID);
        }

        // Searches the controller's NPCs; returns false when none is found.
        this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Npc>(this.AIController.Npcs, ref this.creatureLastFound);

        LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

        return this.creatureLastFound != null;
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
    }

    public enum TYPE
    {
        DEFAULT = 0,
    }
}
