/*
 * Represents a wildfire or volcano event for the UI. For a wildfire, AfterInit records a map
 * position. For a volcano, it creates the environment event, keeps its ID and restarts the minimum
 * timer to the volcano's configured duration. Save and Load carry Type, Position and EVEventID.
 * DestroyBoth removes the volcano's environment event before the base teardown. The event finishes
 * when all clients send REMOVE and otherwise ends when its timer runs out.
 */
using UnityEngine;

public class AIEventEnvironment : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,   // okay with no use
        REMOVE = 2,
    }

    public enum TYPE
    {
        WILDFIRE = 0,
        VOLCANO = 1,
    }

    public TYPE Type;

    /// <summary>
    /// Set only for wildfires; it is the go-to target for that type.
    /// </summary>
    public Vector3 Position;

    /// <summary>
    /// ID of the volcano environment event created in AfterInit; DestroyBoth uses it to destroy
    /// that event.
    /// </summary>
    public int EVEventID;

    public AIEventEnvironment()
        : base()
    {

    }

    public void AfterInit(TYPE type, int referencedObjectID, long timeStamp)
    {
        Type = type;

        // The branch follows the event type from the item's environment info rather than the type
        // argument, so the two are expected to agree.
        EnvironmentEventManager.EVENT_TYPE eventType = EnvironmentEventManager.GetEventTypeByKey(ItemAIEvent.AIEventEnvironmentEventInfo.EventType);

        if (eventType == EnvironmentEventManager.EVENT_TYPE.WILDFIRE)
        {
            TerrainTree tt = NTIdentityManager.GetObjectAs<TerrainTree>(referencedObjectID);

            // The top-middle point of the tree's terrain block becomes the fire's position.
            Position = tt.TerrainBlock.GlobalTopMiddlePosition;
        }
        else if (eventType == EnvironmentEventManager.EVENT_TYPE.VOLCANO)
        {
            EVEventID = EnvironmentEventManager.CreateEVEventVolcano(ItemAIEvent.AIEventEnvironmentEventInfo.EventKey, timeStamp);

            EVEventVolcanoInfo info = EnvironmentEventManager.GetEVEventVolcanoInfoByKey(ItemAIEvent.AIEventEnvironmentEventInfo.EventKey);

            // The timer restarts at the given stamp with the volcano's EventTime converted by
            // GetSecondsInMicro, so the countdown matches the volcano's duration.
            NTTimerMinTime.ReInit(timeStamp, AIManager.GetSecondsInMicro(info.EventTime));
        }
    }

    public void Load(SaveAIEventEnvironment save)
    {
        base.LoadBase(save);

        Type = save.Type;

        Position = save.Position;
        EVEventID = save.EVEventID;
    }

    public SaveAIEventEnvironment Save()
    {
        SaveAIEventEnvironment save = new SaveAIEventEnvironment();

        base.SaveBase(save);
        save.Type = Type;

        save.Position = Position;
        save.EVEventID = EVEventID;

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
        else if (command == COMMAND_TYPE.REMOVE)
        {
            Close();
            return true;
        }

        return false;
    }

    public override void DestroyBoth(long timeStamp)
    {
        if (Type == TYPE.WILDFIRE)
        {

        }
        else if (Type == TYPE.VOLCANO)
        {
            EnvironmentEventManager.DestroyEVEventByID(EVEventID);
        }

        base.DestroyBoth(timeStamp);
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
        // All clients sending REMOVE finishes the event early with FINISHED, while the timer
        // running out gives ENDED instead.
        if (AllClientsSameState((byte)COMMAND_TYPE.REMOVE))
        {
            return REMOVE_REASON.FINISHED;
        }

        if (!NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.NULL;
        }

        return REMOVE_REASON.ENDED;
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
        // Volcanoes have no stored position and use the base behaviour.
        if (this.Type == TYPE.WILDFIRE)
        {
            return LogInfo.TryGoToTargetPositionFromObject(Position);
        }

        return base.TryGoToLocation(ownerID);
    }
}
