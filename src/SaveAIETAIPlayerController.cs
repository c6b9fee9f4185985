/*
 * Serializable per-owner bundle that groups the saved event schedule, upcoming events,
 * short-circuit state and tree-removal state under one OwnerID.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIETAIPlayerController
{
    public int OwnerID;
    /// <summary>
    /// Each sub-object is created by its initializer, so a freshly constructed instance has no null
    /// members.
    /// </summary>
    public SaveAIETEventScheduleController SaveAIETEventScheduleController = new SaveAIETEventScheduleController();
    public List<SaveAIETUpcomingEventInfo> SaveAIETUpcomingEventInfos = new List<SaveAIETUpcomingEventInfo>();
    public SaveAIETShortCircuitController SaveAIETShortCircuitController = new SaveAIETShortCircuitController();
    public SaveAIETTreeRemoveController SaveAIETTreeRemoveController = new SaveAIETTreeRemoveController();
}
