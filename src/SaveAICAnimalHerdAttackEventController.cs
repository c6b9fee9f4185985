/*
 * Serializable state of a herd attack event: activity and outcome flags, the linked event ID,
 * progress counted in destroyed plants, and three cooldown timers used for quit checks.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAICAnimalHerdAttackEventController
{
    public bool IsActive;
    public bool IsAttacking;
    public bool IsEventFailed;
    public bool IsEventSuccess;
    public int LinkedEventID;
    public bool IsInActiveAttack;
    public int CurrentPlantsDestroyed;
    public SaveNTTimerCoolDown NTTimerCheckQuitEventDirect = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerCheckQuitEventPlants = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerCheckQuitConditions = new SaveNTTimerCoolDown();
    /// <summary>
    /// Defaults to 10 for a new record, paired with CurrentPlantsDestroyed, which starts at 0.
    /// </summary>
    public int MaxPlantsToDestroy = 10;
}
