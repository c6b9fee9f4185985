/*
 * Save record for an animal defend event: its TYPE and one AI controller ID.
 */
using System;

[Serializable]
public class SaveAIEventAnimalDefend : SaveAIEvent
{
    public AIEventAnimalDefend.TYPE Type;
    public int SaveAIControllerID;
}
