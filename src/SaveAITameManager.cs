/*
 * Saved taming state: an init flag, an ID counter that starts at 1024 and a list of taming
 * interactions.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAITameManager
{
    public bool IsInit;
    public int AIINTERACTION_TAME_ID = 1024;
    public List<SaveAIInteractionTame> AIInteractionsTame = new List<SaveAIInteractionTame>();
}
