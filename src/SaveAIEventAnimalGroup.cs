/*
 * Serializable animal group event adding only the linked controller ID to the base event.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIEventAnimalGroup : SaveAIEvent
{
    public int SaveAIControllerID;
}
