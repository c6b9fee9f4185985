/*
 * Marks a game over for its single owner. On the server, AfterInit asks that owner's trigger
 * controller to queue a new-colonist event using the item's MinTime. The event saves nothing
 * beyond the base state, calls Close on NULL or OKAY, and finishes once its minimum timer runs
 * out.
 */
using UnityEngine;

public class AIEventGameOver : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,   // okay with no use
    }

    public enum TYPE
    {
        DEFAULT = 0,
    }

    public AIEventGameOver()
        : base()
    {

    }

    public void AfterInit(long timeStamp)
    {
        // Only the server schedules the follow-up new-colonist event.
        if (NTSettings.IsServer())
        {
            AIEventTriggerManager.AIETAIPlayerControllers[GetOwnerIDSingle()].TryAddNewColonistEvent(timeStamp, ItemAIEvent.MinTime, GetOwnerIDSingle());
        }
    }

    public void Load(SaveAIEventGameOver save)
    {
        base.LoadBase(save);
    }

    public SaveAIEventGameOver Save()
    {
        SaveAIEventGameOver save = new SaveAIEventGameOver();

        base.SaveBase(save);

        return save;
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        COMMAND_TYPE command = (COMMAND_TYPE)type;

        if (command == COMMAND_TYPE.NULL || command == COMMAND_TYPE.OKAY)
        {
            Close();
            return false;
        }

        return false;
    }

    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        // Actions arriving after the timer is done are ignored.
        if (UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (!NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.NULL;
        }

        return REMOVE_REASON.FINISHED;
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }
}
