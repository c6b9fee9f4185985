/*
 * Save record for a creature taming event: its TYPE and the creature's ID.
 */
using System;

[Serializable]
public class SaveAIEventTameCreature : SaveAIEvent
{
    public AIEventTameCreature.TYPE Type;
    public int SaveCreatureID;
}
