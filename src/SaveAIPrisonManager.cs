/*
 * Saved prison state: an init flag, two ID counters that start at 1024, per-player prison rosters,
 * prisoner interactions and prisoner events.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIPrisonManager
{
    public bool IsInit;
    public int AIINTERACTION_PRISONER_ID = 1024;
    public int AIEVENT_PRISON_ID = 1024;
    public List<SaveAIPlayerPrisonInfo> AIPlayerPrisonInfos = new List<SaveAIPlayerPrisonInfo>();
    public List<SaveAIInteractionPrisoner> AIInteractionPrisoners = new List<SaveAIInteractionPrisoner>();
    public List<SaveAIPrisonerEvent> AIPrisonerEvents = new List<SaveAIPrisonerEvent>();
}
