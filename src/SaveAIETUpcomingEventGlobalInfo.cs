/*
 * Saved global upcoming event: its type plus long timestamps for when it was added and when it
 * starts.
 */
using UnityEngine.Networking;

[System.Serializable]
public class SaveAIETUpcomingEventGlobalInfo
{
    public AIETAIGlobalController.EVENT_TYPE EventType;
    public long TimeStampAdded;
    public long TimeStampStart;
}
