/*
 * Holds one pending event for a player: its type, when it was added and when it is due to start,
 * the event definition's ID, and the AI player it spawns for. Load and Save copy these fields to
 * and from a save record, but AIPlayerIDSpawn is passed through NTSettings.GetLoadMappedOwnerID on
 * load.
 */
using UnityEngine;

public class AIETUpcomingEventInfo
{
    public AIETAIPlayerController.EVENT_TYPE EventType;

    public long TimeStampAdded;

    public long TimeStampStart;

    public int ItemAIEventID;

    /// <summary>
    /// Starts at -2 unless set or loaded.
    /// </summary>
    public int AIPlayerIDSpawn = -2;

    public void Load(SaveAIETUpcomingEventInfo save)
    {
        this.EventType = save.EventType;
        this.TimeStampAdded = save.TimeStampAdded;
        this.TimeStampStart = save.TimeStampStart;
        this.ItemAIEventID = save.ItemAIEventID;
        this.AIPlayerIDSpawn = NTSettings.GetLoadMappedOwnerID(save.AIPlayerIDSpawn);
    }

    public SaveAIETUpcomingEventInfo Save()
    {
        return new SaveAIETUpcomingEventInfo
        {
            EventType = this.EventType,
            TimeStampAdded = this.TimeStampAdded,
            TimeStampStart = this.TimeStampStart,
            ItemAIEventID = this.ItemAIEventID,
            AIPlayerIDSpawn = this.AIPlayerIDSpawn
        };
    }
}
