/*
 * Save record for an animal nest event: its TYPE and one AI controller ID.
 */
using System;

[Serializable]
public class SaveAIEventAnimalNest : SaveAIEvent
{
    public AIEventAnimalNest.TYPE Type;
    public int SaveAIControllerID;
}
