using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Links to an environment event through EVEventID.
/// </summary>
[Serializable]
public class SaveAIEventEnvironment : SaveAIEvent
{
    public AIEventEnvironment.TYPE Type;
    public int EVEventID;
}
