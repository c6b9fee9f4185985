using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Links a quest controller and an AI controller by ID.
/// </summary>
[Serializable]
public class SaveAIEventQuest : SaveAIEvent
{
    public AIEventQuest.TYPE Type;
    public int SaveAIQuestControllerID;
    public int SaveAIControllerID;
}
