/*
 * Serializable list of schedule entries, each naming an event type, an event item ID and a float
 * probability.
 */
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIETEventScheduleController
{
    [System.Serializable]
    public class SaveAIETEventScheduleInfo
    {
        public AIETAIPlayerController.EVENT_TYPE EventType;
        public int AIEventItemID;
        public float Probability;
    }

    public List<SaveAIETEventScheduleInfo> SaveAIETEventScheduleInfos = new List<SaveAIETEventScheduleInfo>();
}
