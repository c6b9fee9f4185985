/*
 * Wraps a colonist breakdown, run by MoodManager, as an event. Init sets the type, the NPC and the
 * min timer, then starts the breakdown under this event's ID. DestroyBoth stops the breakdown
 * after the base teardown. Save keeps the NPC's identity ID and Type.
 */
using System.Collections.Generic;

public class AIEventColonistBreakDown : AIEvent
{
    public AIControllerNpcBreakDown.TYPE Type;
    public Npc Npc;

    public AIEventColonistBreakDown() { }

    public void Init(Npc npc, AIControllerNpcBreakDown.TYPE type, List<int> referencedIDs, float time, long timeStamp)
    {
        this.Type = type;
        this.Npc = npc;
        // Seconds become milliseconds: a time of 2.5 gives a 2500 ms timer.
        this.NTTimerMinTime.ReInit(timeStamp, (long)(time * 1000f));

        // EventID links the breakdown to this event so the stop in DestroyBoth can address it.
        MoodManager.StartNpcBreakDownFromAIEvent(npc, this, type, this.EventID, referencedIDs, time, timeStamp);
    }

    public void Load(SaveAIEventColonistBreakDown save)
    {
        this.LoadBase(save);

        this.Type = save.Type;
        // The NPC is resolved through NTIdentityManager from the ID Save wrote.
        this.Npc = NTIdentityManager.GetObjectAs<Npc>(save.NpcID);
    }

    public SaveAIEventColonistBreakDown Save()
    {
        SaveAIEventColonistBreakDown save = new SaveAIEventColonistBreakDown();
        save.Type = this.Type;
        save.NpcID = this.Npc.NTIdentity.ID;

        this.SaveBase(save);

        return save;
    }

    public override void DestroyBoth(long timeStamp)
    {
        // The base teardown runs before MoodManager is told to stop.
        base.DestroyBoth(timeStamp);

        MoodManager.StopNpcBreakDownFromAIEvent(this.Npc, this.EventID, timeStamp);
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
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
        // This class keeps the base update check, so only the base decides whether the command is
        // dropped.
        if (this.UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    public override bool TryGoToLocation(int ownerID)
    {
        // Returns true whether or not Npc is set.
        LogInfo.TryGoToTargetPositionFromObject(this.Npc);

        return true;
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
    }
}
