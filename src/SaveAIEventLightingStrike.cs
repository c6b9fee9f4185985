/*
 * Serializable strike event: world position, type and an effect info record created with each
 * instance.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class SaveAIEventLightingStrike : SaveAIEvent
{
    public Vector3 Position;
    public AIEventLightingStrike.TYPE Type;
    public SaveAIEventEffectInfos SaveAIEventBCEffectInfos = new SaveAIEventEffectInfos();
}
