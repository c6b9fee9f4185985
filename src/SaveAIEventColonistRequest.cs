/*
 * Serializable colonist request event: request type and linked controller ID.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIEventColonistRequest : SaveAIEvent
{
    public AIEventColonistRequest.TYPE Type;
    public int SaveAIControllerID;
}
