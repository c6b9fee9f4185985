/*
 * Serializable record pairing an owner ID with its list of upcoming global events.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIETAIGlobalController
{
    public int OwnerID;
    public List<SaveAIETUpcomingEventGlobalInfo> SaveAIETUpcomingEventInfos = new List<SaveAIETUpcomingEventGlobalInfo>();
}
