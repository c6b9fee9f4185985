/*
 * Serializable NPC breakdown state: NPC item and ID, breakdown type and a relationship event ID
 * starting at -1.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerNpcBreakDown : SaveAIController
{
    public int ItemIDNpc;
    public int NpcID;
    public AIControllerNpcBreakDown.TYPE Type;
    public int AIEventRelationShipID = -1;
}
