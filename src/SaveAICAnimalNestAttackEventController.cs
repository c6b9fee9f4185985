/*
 * Serializable state of a nest attack event: activity and outcome flags, the targeted AI player, a
 * unit cap, the linked event ID, and four cooldown timers for respawn, post-hatch wait, attack
 * checks and quitting. All timers are created with the instance, so a new record is never missing
 * one.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAICAnimalNestAttackEventController
{
    public bool IsActive;
    public int MaxUnits;
    public int AIPlayerIDTarget;
    public bool IsAttacking;
    public bool IsEventFailed;
    public bool IsEventSuccess;
    public int LinkedEventID;
    public SaveNTTimerCoolDown NTTimerRespawn = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerWaitAfterHatch = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerCheckAttack = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerCheckQuitEvent = new SaveNTTimerCoolDown();
}
