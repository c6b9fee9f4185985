/*
 * Holds a simple notice-style AI event whose TYPE says what it points at: an NPC after game over,
 * reactor components that were damaged or exploded, or plain information. One of the AfterInit
 * overloads fills the fields that type needs. Save and Load persist the NPC and the components by
 * NTIdentity ID. The event ends once every client has sent REMOVE, or otherwise when the minimum
 * timer finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIEventDefault : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,   // okay with no use
        REMOVE = 2,
    }

    public enum TYPE
    {
        NPC_AFTERGAMEOVER = 0,

        REACTOR_DAMAGED = 1,
        REACTOR_EXPLOSION = 2,

        INFO = 3,
    }

    public TYPE Type;

    public Npc Npc;

    /// <summary>
    /// Starts as an empty list; the list overload of AfterInit replaces it with the caller's list,
    /// while Load appends to it.
    /// </summary>
    public List<BuildComponent> BuildComponents = new List<BuildComponent>();

    public AIEventDefault()
        : base()
    {

    }

    public void AfterInit(TYPE type)
    {
        Type = type;
    }

    public void AfterInit(TYPE type, Npc npc)
    {
        Type = type;
        Npc = npc;
    }

    public void AfterInit(TYPE type, List<BuildComponent> buildComponents)
    {
        Type = type;

        BuildComponents = buildComponents;
    }

    public void Load(SaveAIEventDefault save)
    {
        base.LoadBase(save);

        Type = save.Type;

        Npc = NTIdentityManager.GetObjectAs<Npc>(save.NTIdentityNpc);

        // Each saved identity ID is looked up again, so the components come back in their saved
        // order.
        foreach (int identityID in save.BuildComponents)
        {
            BuildComponents.Add(NTIdentityManager.GetObjectAs<BuildComponent>(identityID));
        }
    }

    public SaveAIEventDefault Save()
    {
        SaveAIEventDefault save = new SaveAIEventDefault();

        base.SaveBase(save);
        save.Type = Type;

        // A missing NPC is written as -1.
        save.NTIdentityNpc = Npc == null ? -1 : Npc.NTIdentity.ID;

        foreach (BuildComponent bc in BuildComponents)
        {
            save.BuildComponents.Add(bc.NTIdentity.ID);
        }

        return save;
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        COMMAND_TYPE command = (COMMAND_TYPE)type;

        // NULL and OKAY only call Close and return false, while REMOVE calls Close and returns
        // true.
        if (command == COMMAND_TYPE.NULL || command == COMMAND_TYPE.OKAY)
        {
            Close();
            return false;
        }
        else if (command == COMMAND_TYPE.REMOVE)
        {
            Close();
            return true;
        }

        return false;
    }

    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        if (UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // Once every client reports REMOVE the event finishes early; otherwise it stays until the
        // timer ends, which also finishes it.
        if (AllClientsSameState((byte)COMMAND_TYPE.REMOVE))
        {
            return REMOVE_REASON.FINISHED;
        }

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

    public override bool IsGoToLocationVisible()
    {
        return base.IsGoToLocationVisible();
    }

    public override bool TryGoToLocation(int ownerID)
    {
        if (this.Type == TYPE.NPC_AFTERGAMEOVER)
        {
            return LogInfo.TryGoToTargetPositionFromObject(Npc);
        }
        // Reactor events jump to the first stored component, so they expect at least one component
        // in the list.
        if (this.Type == TYPE.REACTOR_DAMAGED || this.Type == TYPE.REACTOR_EXPLOSION)
        {
            return LogInfo.TryGoToTargetPositionFromObject(BuildComponents[0]);
        }

        return base.TryGoToLocation(ownerID);
    }
}
