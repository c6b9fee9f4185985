/*
 * Serializable environment event: world position, type and an EV event ID.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class SaveAIEventEnvironment : SaveAIEvent
{
    public Vector3 Position;
    public AIEventEnvironment.TYPE Type;
    public int EVEventID;
}
