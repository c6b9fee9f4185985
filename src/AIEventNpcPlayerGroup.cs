/*
 * Runs a group of NPCs as an event. InitAfter has AINpcManager create the group controller from
 * two NPC lists and a type, then starts it with this event. DestroyBoth removes the controller
 * after the base teardown. Save and Load keep only the controller ID.
 */
using System.Collections.Generic;

public class AIEventNpcPlayerGroup : AIEvent
{
    public AIControllerNpcPlayerGroup.TYPE Type;
    public AIControllerNpcPlayerGroup AIController;

    public AIEventNpcPlayerGroup() { }

    public void InitAfter(List<Npc> npcsA, List<Npc> npcsB, AIControllerNpcPlayerGroup.TYPE type, float time, long timeStamp)
    {
        this.AIController = AINpcManager.CreateNpcPlayerGroup(npcsA, npcsB, type);

        this.AIController.OnStartFromEvent(this);
    }

    public void Load(SaveAIEventNpcPlayerGroup save)
    {
        this.LoadBase(save);

        // Resolved by the ID Save wrote, after the base state is loaded.
        this.AIController = AINpcManager.GetAIControllerAs<AIControllerNpcPlayerGroup>(save.SaveAIControllerID);
    }

    public SaveAIEventNpcPlayerGroup Save()
    {
        SaveAIEventNpcPlayerGroup save = new SaveAIEventNpcPlayerGroup();
        save.SaveAIControllerID = this.AIController.ID;

        this.SaveBase(save);

        return save;
    }

    public override void DestroyBoth(long timeStamp)
    {
        base.DestroyBoth(timeStamp);

        // The controller is removed only after the base teardown.
        AINpcManager.RemoveNpcPlayerGroup(this.AIController);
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
        if (this.UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // The general end flag only reflects current state after this recompute.
        AIController.CaluclateEventUpdateInfo();

        // A general end and a timeout both return FINISHED, so the reason does not say which one
        // happened.
        if (AIController.IsEventOverGeneral)
        {
            return REMOVE_REASON.FINISHED;
        }

        if (NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.FINISHED;
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    public override bool TryGoToLocation(int ownerID)
    {
        // Needs NpcsA to be non-empty, since it reads the first NPC of list A, and always returns
        // true.
        LogInfo.TryGoToTargetPositionFromObject(this.AIController.NpcsA[0]);

        return true;
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
    }
}
