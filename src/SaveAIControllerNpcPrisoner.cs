/*
 * Serializable prisoner controller state: the owning AI player, NPC ID, type and state, three
 * event IDs starting at -1, and faction hostility data.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerNpcPrisoner : SaveAIController
{
    public int AIPlayerIDPrisonerOwner;
    public int NpcID;
    public AIControllerNpcPrisoner.TYPE Type;
    public AIControllerNpcPrisoner.STATE State;
    public int AIEventID = -1;
    public int AIPrisonEventID = -1;
    public int AIEventIDBreakOut = -1;
    public SaveAICFactionController AICFactionController = new SaveAICFactionController();
}
