/*
 * Saved squads of one AI player, each squad holding a list of creature IDs.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIPlayerSquadController
{
    public int AIPlayerID;
    public List<SaveAISquad> AISquads = new List<SaveAISquad>();
}
