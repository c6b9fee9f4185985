/*
 * Shows an end-of-game event slot for one AI player in either a regular state (State) or a demo
 * state (DemoState). The slot image is picked from the event info's sprites by the state value.
 * Player commands are forwarded to AIEndEventManager as start-test or launch requests, and Close
 * is called after each one. The update never returns a removal reason and the slot shows no
 * countdown. Going to location targets the owner's demo monument in demo mode, and otherwise the
 * space program building.
 */
using UnityEngine;

public class AIEventEndEvent : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,   // okay with no use
        TRY_START = 2,
        LAUNCH = 3,
    }

    public AIEndEventManager.SP_STATE State;
    public AIEndEventManager.DEMO_STATE DemoState;

    public AIPlayer AIPlayer;

    public AIEventEndEvent()
        : base()
    {

    }

    public void AfterInit(AIEndEventManager.SP_STATE state, AIPlayer aiPlayer)
    {
        State = state;

        AIPlayer = aiPlayer;

        // Sprites are indexed by the state value minus one, so a state with value 1 shows sprite
        // 0.
        UIEventSlot.ImageEvent.sprite = ItemAIEvent.AIEventEndEventInfo.Sprites[(int)State - 1];

        // Linking happens after State and AIPlayer are set, so the manager receives a filled-in
        // event.
        AIEndEventManager.TryLinkAIEndEventControllerFromAIEventClient(this);
    }

    public void AfterInit(AIEndEventManager.DEMO_STATE state, AIPlayer aiPlayer)
    {
        DemoState = state;

        AIPlayer = aiPlayer;

        UIEventSlot.ImageEvent.sprite = ItemAIEvent.AIEventEndEventInfo.Sprites[(int)DemoState - 1];

        AIEndEventManager.TryLinkAIDemoEndEventControllerFromAIEventClient(this);
    }

    public void Load(SaveAIEventEndEvent save)
    {
        base.LoadBase(save);

        State = save.State;
        DemoState = save.DemoState;

        AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
    }

    public override void LoadSlotAfterSort()
    {
        base.LoadSlotAfterSort();

        // A non-NULL DemoState marks a demo event, so it wins over State when the sprite is picked
        // again after loading.
        if (DemoState != AIEndEventManager.DEMO_STATE.NULL)
        {
            UIEventSlot.ImageEvent.sprite = ItemAIEvent.AIEventEndEventInfo.Sprites[(int)DemoState - 1];
        }
        else
        {
            UIEventSlot.ImageEvent.sprite = ItemAIEvent.AIEventEndEventInfo.Sprites[(int)State - 1];
        }
    }

    public SaveAIEventEndEvent Save()
    {
        SaveAIEventEndEvent save = new SaveAIEventEndEvent();

        base.SaveBase(save);
        save.State = State;
        save.DemoState = DemoState;

        // The player is stored by owner ID and remapped through GetLoadMappedOwnerID on load.
        save.AIPlayerID = AIPlayer.OwnerID;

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

        // TRY_START sends either the demo or the regular start-test update depending on DemoState,
        // and both paths close and return false.
        if (command == COMMAND_TYPE.TRY_START)
        {
            if (DemoState != AIEndEventManager.DEMO_STATE.NULL)
            {
                AIEndEventManager.NT_AIEventDemoEndEventUpdateStartTestClient();

                Close();
                return false;
            }
            else
            {
                AIEndEventManager.NT_AIEventEndEventUpdateStartTestClient();

                Close();
                return false;
            }
        }
        else if (command == COMMAND_TYPE.LAUNCH)
        {
            AIEndEventManager.NT_AIEventEndEventUpdateLaunchClient();

            Close();
            return false;
        }

        return false;
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // Never returns a removal reason, so updates alone do not end this event.
        return REMOVE_REASON.NULL;
    }

    public override string TimeLeft()
    {
        return "-";
    }

    public override bool TryGoToLocation(int ownerID)
    {
        if (DemoState != AIEndEventManager.DEMO_STATE.NULL)
        {
            BuildComponentColonyStone bc = AIEndEventManager.GetBuildComponentDemoMonument(GetOwnerIDSingle());
            return LogInfo.TryGoToTargetPositionFromObject(bc);
        }
        else
        {
            BuildComponentSpaceProgram bc = AIEndEventManager.GetBuildComponentSpaceProgram(GetOwnerIDSingle());
            return LogInfo.TryGoToTargetPositionFromObject(bc);
        }
    }
}
