/*
 * Serializable predator state: try and mode flags, two expiry timers, and the target creature and
 * linked event IDs, both starting at -1 rather than 0.
 */
using System;

[Serializable]
public class SaveAICAnimalPredatorController
{
    public bool IsInTry;
    public bool IsInMode;
    public SaveNTTimerExpire NTTimerNextAttack = new SaveNTTimerExpire();
    public SaveNTTimerExpire NTTimerInMode = new SaveNTTimerExpire();
    public int CreatureTargetID = -1;
    public int LinkedAIEventID = -1;
}
