/*
 * Tracks the state of a herd attack on plants: whether it is active or attacking, its outcome
 * flags, the linked event ID, and how many plants have been destroyed out of a limit. StartEvent
 * and StopEvent bracket one attack; between them UpdateAIC is called each tick to advance the
 * timers and raise IS_CHECK_QUIT_EVENT. The counters and flags are public, so the owning AI reads
 * and writes them directly. Save and Load copy every field and all three timers.
 */
using UnityEngine;

public class AICAnimalHerdAttackEventController
{
    public int CurrentPlantsDestroyed;

    public bool IsActive;
	public bool IsAttacking;

    public bool IsEventFailed;
    public bool IsEventSuccess;

    public int LinkedEventID;

    /// <summary>
    /// Both quit timers are given their real durations in InitFirst; the 20000 here only applies
    /// until then.
    /// </summary>
    public NTTimerCoolDown NTTimerCheckQuitEventDirect = new NTTimerCoolDown(20000L);
    public NTTimerCoolDown NTTimerCheckQuitEventPlants = new NTTimerCoolDown(20000L);

    /// <summary>
    /// Raises the quit-check flag on each period; 10000 is passed in the same unit that InitFirst
    /// gets from seconds times 1000.
    /// </summary>
    public NTTimerCoolDown NTTimerCheckQuitConditions = new NTTimerCoolDown(10000L);
    /// <summary>
    /// Holds true for only one update: UpdateAIC clears it first and sets it only on the tick when
    /// the conditions timer fires.
    /// </summary>
    public bool IS_CHECK_QUIT_EVENT = false;

    public bool IsInActiveAttack = false;

    public int MaxPlantsToDestroy = 10;

    public void InitFirst(AIAnimalHerdAttackEventInfo aiInfo, long timeStamp)
    {
        // Config values are in seconds and the timers take thousandths, so 12.5 becomes 12500.
        NTTimerCheckQuitEventDirect.ReInit((long)(aiInfo.TimeQuitEventAttackDirect * 1000.0f));
        NTTimerCheckQuitEventPlants.ReInit((long)(aiInfo.TimeQuitEventAttackPlants * 1000.0f));
    }

    public void SetActive(bool isActive)
    {
        IsActive = isActive;
    }

    public void UpdateAIC()
    {
        // Cleared before the attack check so a caller never sees the flag left over from an
        // earlier tick.
        IS_CHECK_QUIT_EVENT = false;

		if (IsAttacking)
		{
		    // These two timers only advance here while attacking; this class never checks them
		    // itself, it only rearms them with SetMin.
		    NTTimerCheckQuitEventDirect.Update();
            NTTimerCheckQuitEventPlants.Update();

            NTTimerCheckQuitConditions.Update();
            // CheckWithReset lets the flag fire once per period rather than on every tick after
            // the first expiry.
            if (NTTimerCheckQuitConditions.CheckWithReset()) IS_CHECK_QUIT_EVENT = true;
        }

        if (!IsActive)
        {
            return;
        }
	}

    public void ResetQuitConditionTimers()
    {
        NTTimerCheckQuitEventDirect.SetMin();
        NTTimerCheckQuitEventPlants.SetMin();
    }
    
    /// <summary>
    /// Rearms all three timers and zeroes the plant count, so a new attack never inherits progress
    /// from an earlier one.
    /// </summary>
    public void StartEvent(int linkedEventID, int maxPlantsCount)
	{
        LinkedEventID = linkedEventID;

        IsAttacking = true;

        NTTimerCheckQuitEventDirect.SetMin();
        NTTimerCheckQuitEventPlants.SetMin();
        NTTimerCheckQuitConditions.SetMin();
        IS_CHECK_QUIT_EVENT = false;
        IsInActiveAttack = true;

        MaxPlantsToDestroy = maxPlantsCount;
        CurrentPlantsDestroyed = 0;
    }

	public void StopEvent()
	{
        // -1 marks that no event is linked.
        LinkedEventID = -1;

        IsAttacking = false;

        NTTimerCheckQuitEventDirect.SetMin();
        NTTimerCheckQuitEventPlants.SetMin();
        NTTimerCheckQuitConditions.SetMin();
        
        // The outcome flags are cleared here, not in StartEvent, so they stay readable from the
        // end of an attack until StopEvent.
        IsEventFailed = false;
        IsEventSuccess = false;
        IS_CHECK_QUIT_EVENT = false;
        IsInActiveAttack = false;

        CurrentPlantsDestroyed = 0;
    }

    public void Load(SaveAICAnimalHerdAttackEventController save)
    {
        NTTimerCheckQuitEventDirect.Load(save.NTTimerCheckQuitEventDirect);
        NTTimerCheckQuitEventPlants.Load(save.NTTimerCheckQuitEventPlants);
        
        NTTimerCheckQuitConditions.Load(save.NTTimerCheckQuitConditions);
        
        IsActive = save.IsActive;
		IsAttacking = save.IsAttacking;
        IsEventFailed = save.IsEventFailed;
        IsEventSuccess = save.IsEventSuccess;
        LinkedEventID = save.LinkedEventID;
        IsInActiveAttack = save.IsInActiveAttack;

        MaxPlantsToDestroy = save.MaxPlantsToDestroy;
        CurrentPlantsDestroyed = save.CurrentPlantsDestroyed;
    }

    public SaveAICAnimalHerdAttackEventController Save()
    {
        SaveAICAnimalHerdAttackEventController save = new SaveAICAnimalHerdAttackEventController();

        save.NTTimerCheckQuitEventDirect = NTTimerCheckQuitEventDirect.Save();
        save.NTTimerCheckQuitEventPlants = NTTimerCheckQuitEventPlants.Save();

        save.NTTimerCheckQuitConditions = NTTimerCheckQuitConditions.Save();


        save.IsActive = IsActive;
		save.IsAttacking = IsAttacking;
        save.IsEventFailed = IsEventFailed;
        save.IsEventSuccess = IsEventSuccess;
        save.LinkedEventID = LinkedEventID;
        save.IsInActiveAttack = IsInActiveAttack;

        save.MaxPlantsToDestroy = MaxPlantsToDestroy;
        save.CurrentPlantsDestroyed = CurrentPlantsDestroyed;

        return save;
    }

    /// <summary>
    /// Uses &gt;=, so a limit of 0 counts as met at once, and with a limit of 10 the tenth
    /// destroyed plant ends it; the count itself is raised outside this class.
    /// </summary>
    public bool IsEnoughPlantsDestroyed()
    {
        return ( CurrentPlantsDestroyed >= MaxPlantsToDestroy);
    }
}
