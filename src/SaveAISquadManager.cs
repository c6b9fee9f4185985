/*
 * Saved squad state: the flag IsInit2, an ID counter that starts at 1024 and per-player squad
 * lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAISquadManager
{
    public bool IsInit2;
    public int AI_SQUAD_ID = 1024;
    public List<SaveAIPlayerSquadController> AIPlayerSquadControllers = new List<SaveAIPlayerSquadController>();
}
