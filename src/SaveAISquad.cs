/*
 * Saved squad: its ID and the list of its member creature IDs.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAISquad
{
    public int ID;
    public List<int> CreatureIDs = new List<int>();
}
