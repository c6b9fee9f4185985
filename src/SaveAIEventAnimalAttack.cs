/*
 * Serializable animal attack event: type, linked controller ID and a debug flag that defaults to
 * true.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIEventAnimalAttack : SaveAIEvent
{
    public AIEventAnimalAttack.TYPE Type;
    public int SaveAIControllerID;
    public bool IsDebug = true;
}
