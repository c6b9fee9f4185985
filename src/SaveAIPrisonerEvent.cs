/*
 * Saved prisoner event with a type, two IDs and lists of NPC IDs: one overall and one for each of
 * two teams.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIPrisonerEvent
{
    public AIPrisonManager.EVENT_TYPE EventType;
    public int ID;
    public int EventID;
    public List<int> NpcsInvolved = new List<int>();
    public List<int> NpcsInvolvedTeam0 = new List<int>();
    public List<int> NpcsInvolvedTeam1 = new List<int>();
}
