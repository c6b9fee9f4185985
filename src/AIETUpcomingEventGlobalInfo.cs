/*
 * One scheduled global event: its type, the game time it was queued and the time it is due. Load
 * and Save copy these three fields to and from the save object.
 */
using UnityEngine;

public class AIETUpcomingEventGlobalInfo
{
    public AIETAIGlobalController.EVENT_TYPE EventType;
    public long TimeStampAdded;
    public long TimeStampStart;

    public void Load(SaveAIETUpcomingEventGlobalInfo save)
    {
        EventType = save.EventType;
        TimeStampAdded = save.TimeStampAdded;
        TimeStampStart = save.TimeStampStart;
    }

    public SaveAIETUpcomingEventGlobalInfo Save()
    {
        return new SaveAIETUpcomingEventGlobalInfo
        {
            EventType = EventType,
            TimeStampAdded = TimeStampAdded,
            TimeStampStart = TimeStampStart
        };
    }
}
