using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds the per-build-component effect data for the strike.
/// </summary>
[Serializable]
public class SaveAIEventLightingStrike : SaveAIEvent
{
    public AIEventLightingStrike.TYPE Type;
    public SaveAIEventEffectInfos SaveAIEventBCEffectInfos = new SaveAIEventEffectInfos();
}
