/*
 * Holds the waiting phase before an enemy attack. AfterInit binds the NpcAttack controller and
 * starts the min timer. Each update ends the phase as SUCCESSES_WA when the controller reports
 * failure. Otherwise, once the timer finishes or the controller is triggered, it spawns the attack
 * event and relinks this event's ID to it.
 */
using UnityEngine;

public class AIEventEnemyAttackPrepare : AIEvent
{
    public AIControllerNpcAttack AIController;

    Creature creatureLastFound;

    public AIEventEnemyAttackPrepare() { }

    public void Load(SaveAIEventEnemyAttackPrepare save)
    {
        this.AIController = AINpcManager.GetAIControllerAs<AIControllerNpcAttack>(save.SaveAIControllerID);

        this.LoadBase(save);
    }

    public SaveAIEventEnemyAttackPrepare Save()
    {
        SaveAIEventEnemyAttackPrepare save = new SaveAIEventEnemyAttackPrepare();
        save.SaveAIControllerID = this.AIController.ID;

        this.SaveBase(save);

        return save;
    }

    public void AfterInit(int aiControllerID, float time, long timeStamp)
    {
        this.AIController = AINpcManager.GetAIControllerAs<AIControllerNpcAttack>(aiControllerID);

        // Seconds become milliseconds: a time of 10 gives a 10000 ms timer.
        NTTimerMinTime.ReInit(timeStamp, (long)(time * 1000f));
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // The flags are read as they stand, without a CaluclateEventUpdateInfo call first.
        bool attackFailed = AIController.IsEventOverFailed;
        if (attackFailed)
        {
            return REMOVE_REASON.SUCCESSES_WA;
        }

        bool triggered = this.AIController.IsEventTriggered;
        // Example: while the timer still runs and nothing has triggered, the phase continues with
        // NULL. Either condition alone moves it on.
        if (!NTTimerMinTime.IsFinished() && !triggered)
        {
            return REMOVE_REASON.NULL;
        }

        // The new attack event is spawned from this event, and links on this event's ID are moved
        // to the new event's ID.
        int aiEventAttackEventID = AIEventManager.SpawnAIEventEnemyAttack(this);
        AIEndEventManager.TryRelinkEventServer(this.EventID, aiEventAttackEventID);

        return REMOVE_REASON.FINISHED;
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (this.IsWFSV())
        {
            return false;
        }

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
        // Running the check here can spawn the attack event as a side effect.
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
