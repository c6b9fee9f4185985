/// <summary>
/// Saved per-player upcoming event with timestamps, an item ID and a spawn player ID that defaults
/// to -2.
/// </summary>
[System.Serializable]
public class SaveAIETUpcomingEventInfo
{
    public AIETAIPlayerController.EVENT_TYPE EventType;
    public long TimeStampAdded;
    public long TimeStampStart;
    public int ItemAIEventID;
    public int AIPlayerIDSpawn = -2;
}
