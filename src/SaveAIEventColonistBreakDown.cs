/*
 * Save record for a colonist breakdown event: the breakdown TYPE plus the NPC's ID.
 */
using System;

[Serializable]
public class SaveAIEventColonistBreakDown : SaveAIEvent
{
    public AIControllerNpcBreakDown.TYPE Type;
    public int NpcID;
}
