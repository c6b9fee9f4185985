/*
 * Serializable interaction event: type plus identity IDs of the interacting NPC, the target NPC
 * and the target creature.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIEventInteraction : SaveAIEvent
{
    public AIEventInteraction.TYPE Type;
    public int NTIdentityNpcInteractor;
    public int NTIdentityNpcTarget;
    public int NTIdentityCreatureTarget;
}
