/*
 * Serializable evolve state: an activity flag, the next level, and three cooldown timers for the
 * next evolve, evolve checks and the delay after an attack.
 */
using System;

[Serializable]
public class SaveAICEvolveController
{
    public bool IsActive;
    public int NextLevel;
    public SaveNTTimerCoolDown NTTimerEvolveNext = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerEvolveCheck = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerEvolveAfterAttack = new SaveNTTimerCoolDown();
}
