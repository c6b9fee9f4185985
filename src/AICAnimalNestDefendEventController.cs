/*
 * Watches for damage done near a nest and decides when its animals should defend it. Damage from
 * other owners within InfluenceRange is added to the AIEventTrigger value, which decays over time;
 * the damage dealers are kept as targets until their own timer runs out or they die or become
 * immobilized. UpdateAIC sets IS_CHECK_FOR_ATTACK for one tick when no defense is running, the
 * wait-after-event and check timers have passed, and the trigger value is above its threshold.
 * During a defense, the quit timer only advances once no targets remain and no defending creature
 * has a visible combat controller. Save and Load store targets by identity ID and drop those that
 * no longer resolve.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class AICAnimalNestDefendEventController
{
    public bool IsActive;
    public bool IsAttacking;
    public int LinkedEventID;
    public bool IsEventFailed;
	/// <summary>
	/// Cleared at the start of every UpdateAIC, so it holds for one tick only.
	/// </summary>
	public bool IS_CHECK_FOR_ATTACK;
	/// <summary>
	/// Set by CheckAttackFunctions while a defense has targets or active defenders; cleared once
	/// both are gone.
	/// </summary>
	public bool IsInActiveDefend;
	public Vector3 NestPosition;

	public AIEventTrigger EventTrigger = new AIEventTrigger();
	/// <summary>
	/// Each damage dealer appears at most once, because TryAddDamageDealerTarget refreshes an
	/// existing entry instead of adding a second one.
	/// </summary>
	public List<DamageDealerTarget> DamageDealerTargets = new List<DamageDealerTarget>(); 
	public NTTimerCoolDown NTTimerCheckDefend = new NTTimerCoolDown(5000L);
    public NTTimerCoolDown NTTimerWaitAfterEvent = new NTTimerCoolDown(30000L);
    public NTTimerCoolDown NTTimerQuitEvent = new NTTimerCoolDown(60000L);

	/// <summary>
	/// Reused buffer returned by GetDamageDealers, so it holds no state of its own.
	/// </summary>
	private List<object> damageDealers = new List<object>();

    public class DamageDealerTarget
    {
        public System.Object DamageDealer;
        public NTTimerCoolDown NTTimerRemove = new NTTimerCoolDown(60000L);
    }

    /// <summary>
    /// Damage accumulator: damage raises CurrentValue, Update lowers it over time, and it triggers
    /// once it is above Threshold.
    /// </summary>
    public class AIEventTrigger
    {
        public float CurrentValue = 0;
        public bool IsLoot = false;

        public float Threshold = 50.0f;
        public float SpeedDown = 2;
        public float TimeSave = 60.0f;
        public float InfluenceRange = 18.0f;

        public void Update()
        {
            // Loses SpeedDown per unit of delta time, and a negative delta is clamped to 0:
            // CurrentValue 10, SpeedDown 2 and delta 0.5 leave 9.
            CurrentValue -= SpeedDown * Mathf.Clamp(NTTimeManager.DELTAC0, 0, float.MaxValue);
            if (CurrentValue < 0) CurrentValue = 0;
        }

        public void Reset()
        {
            CurrentValue = 0;
            IsLoot = false;
        }

        /// <summary>
        /// Strictly greater: with Threshold 50, exactly 50 damage does not trigger.
        /// </summary>
        public bool IsTriggered()
        {
            return CurrentValue > Threshold;
        }


    }

    public void Init(AIAnimalNestDefenseEventInfo aiInfo, Vector3 nestPosition)
    {
        NestPosition = nestPosition;

        NTTimerCheckDefend.ReInit((long)(aiInfo.TimeDefendCheck * 1000.0f));
        NTTimerWaitAfterEvent.ReInit((long)(aiInfo.TimeWaitAfterEvent * 1000.0f));
        NTTimerQuitEvent.ReInit((long)(aiInfo.TimeQuitEvent * 1000.0f));

        // Setting these timers to their maximum lets damage count and the first defend check run
        // straight after Init, with no initial wait.
        NTTimerWaitAfterEvent.SetMax();
        NTTimerCheckDefend.SetMax();

        // Trigger settings come from config; Load applies them again for the same reason.
        EventTrigger.Threshold = aiInfo.DamageTriggerThresHoldHealth;
        EventTrigger.SpeedDown = aiInfo.DamageTriggerDownSpeed;
        EventTrigger.TimeSave = aiInfo.TimeDamageDealerSave;
        EventTrigger.InfluenceRange = aiInfo.InfluenceRange;
    }

    public void StartEvent(int linkedEventID)
    {
        LinkedEventID = linkedEventID;
        IsAttacking = true;
        NTTimerQuitEvent.SetMin();
    }

    public void StopEvent()
    {
        LinkedEventID = -1;
        IsAttacking = false;

        EventTrigger.Reset();
        // Targets are dropped and the trigger emptied so damage from the finished event cannot
        // start the next one.
        DamageDealerTargets.Clear();

        NTTimerCheckDefend.SetMin();
        NTTimerQuitEvent.SetMin();
        // SetMin on the wait timer starts the pause after an event, during which
        // TryAddDamageDealerInfo ignores damage and UpdateAIC skips the trigger check.
        NTTimerWaitAfterEvent.SetMin();
    }

    public void SetActive(bool isActive)
    {
        IsActive = isActive;
    }

    public void Load(SaveAICAnimalNestDefendEventController save, AIAnimalNestDefenseEventInfo aiInfo)
    {
        NestPosition = save.NestPosition;
        IsActive = save.IsActive;
        IsAttacking = save.IsAttacking;
        IsEventFailed = save.IsEventFailed;
        LinkedEventID = save.LinkedEventID;
        NTTimerCheckDefend.Load(save.NTTimerCheckDefend);
        NTTimerQuitEvent.Load(save.NTTimerQuitEvent);
        NTTimerWaitAfterEvent.Load(save.NTTimerWaitAfterEvent);

        foreach (SaveAICAnimalNestDefendEventController.SaveDamageDealerTarget saveDamageDealerTarget in save.DamageDealerTargets)
        {
            DamageDealerTarget damageDealerTarget = new DamageDealerTarget();
            damageDealerTarget.DamageDealer = NTIdentityManager.GetObjectAs<System.Object>(saveDamageDealerTarget.DamageDealer);
            // Dealers whose saved ID no longer resolves to an object are skipped, so the list only
            // holds live references.
            if (damageDealerTarget.DamageDealer == null) continue;
            damageDealerTarget.NTTimerRemove.Load(saveDamageDealerTarget.NTTimerRemove);
            DamageDealerTargets.Add(damageDealerTarget);
        }
        
        EventTrigger = new AIEventTrigger();
        EventTrigger.CurrentValue = save.AIEventTrigger.CurrentValue;
        EventTrigger.SpeedDown = save.AIEventTrigger.SpeedDown;
        EventTrigger.Threshold = save.AIEventTrigger.Threshold;
        EventTrigger.TimeSave = save.AIEventTrigger.TimeSave;
        EventTrigger.InfluenceRange = save.AIEventTrigger.InfluenceRange;
        EventTrigger.IsLoot = save.AIEventTrigger.IsLoot;


        // These overwrite the threshold, decay, save time and range just read from the save, so
        // current config applies to old saves; only CurrentValue and IsLoot carry over.
        EventTrigger.Threshold = aiInfo.DamageTriggerThresHoldHealth;
        EventTrigger.SpeedDown = aiInfo.DamageTriggerDownSpeed;
        EventTrigger.TimeSave = aiInfo.TimeDamageDealerSave;
        EventTrigger.InfluenceRange = aiInfo.InfluenceRange;
    }

    public SaveAICAnimalNestDefendEventController Save()
    {
        SaveAICAnimalNestDefendEventController save = new SaveAICAnimalNestDefendEventController();
        save.NestPosition = NestPosition;
        save.IsActive = IsActive;
        save.IsAttacking = IsAttacking;
        save.IsEventFailed = IsEventFailed;
        save.LinkedEventID = LinkedEventID;
        save.NTTimerCheckDefend = NTTimerCheckDefend.Save();
        save.NTTimerQuitEvent = NTTimerQuitEvent.Save();
        save.NTTimerWaitAfterEvent = NTTimerWaitAfterEvent.Save();

        foreach (DamageDealerTarget damageDealerTarget in DamageDealerTargets)
        {
            SaveAICAnimalNestDefendEventController.SaveDamageDealerTarget damageDealerTargetSave = new SaveAICAnimalNestDefendEventController.SaveDamageDealerTarget();
            // Targets are stored by identity ID because object references cannot be saved.
            damageDealerTargetSave.DamageDealer = NTIdentityManager.GetIDOfObject(damageDealerTarget.DamageDealer);
            damageDealerTargetSave.NTTimerRemove = damageDealerTarget.NTTimerRemove.Save();

            save.DamageDealerTargets.Add(damageDealerTargetSave);
        }

        save.AIEventTrigger = new SaveAICAnimalNestDefendEventController.SaveAIEventTrigger();
        save.AIEventTrigger.CurrentValue = EventTrigger.CurrentValue;
        save.AIEventTrigger.SpeedDown = EventTrigger.SpeedDown;
        save.AIEventTrigger.Threshold = EventTrigger.Threshold;
        save.AIEventTrigger.TimeSave = EventTrigger.TimeSave;
        save.AIEventTrigger.InfluenceRange = EventTrigger.InfluenceRange;
        save.AIEventTrigger.IsLoot = EventTrigger.IsLoot;

        return save;
    }

    public void UpdateAIC(AIControllerBase aiController)
    {
		IS_CHECK_FOR_ATTACK = false;
        if (!IsActive)
        {
            return;
        }
		

		// Decay and target cleanup run every active tick, even during a defense.
		UpdateStuff();

        NTTimerCheckDefend.Update();
        NTTimerWaitAfterEvent.Update();
		
        // During a defense the trigger is not checked; only the quit conditions are handled.
        if(IsAttacking)
        {
            // check for fail
            CheckAttackFunctions(aiController);
            
            return;
        }

        if (!NTTimerWaitAfterEvent.Check()) return;
        
        if (!NTTimerCheckDefend.Check()) return;

        // Still requires the trigger: both timers having passed is not enough on its own.
        IS_CHECK_FOR_ATTACK = EventTrigger.IsTriggered();
    }

	
	private void UpdateStuff()
	{
		EventTrigger.Update();
        // remove targets
        for (int indexDamageDealer = 0; indexDamageDealer< DamageDealerTargets.Count; indexDamageDealer++)
        {
            DamageDealerTargets[indexDamageDealer].NTTimerRemove.Update();
			// Returns null for dealers that are not creatures; these stay until their timer runs
			// out.
			CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(DamageDealerTargets[indexDamageDealer].DamageDealer);
			if (DamageDealerTargets[indexDamageDealer].NTTimerRemove.Check())
            {
                // The index is decremented after RemoveAt so the next entry, now shifted into this
                // slot, is not skipped.
                DamageDealerTargets.RemoveAt(indexDamageDealer--);
				continue;
            }
			else if (creatureStatusController != null)
			{
				// Dead or immobilized dealers are dropped at once, without waiting for their
				// timer.
				if (creatureStatusController.IsDead() || creatureStatusController.IsImmobilized())
				{
					DamageDealerTargets.RemoveAt(indexDamageDealer--);
				}
			}
        }
	}
	
	private void CheckAttackFunctions(AIControllerBase aiController)
	{
        
		IsInActiveDefend = true;
		if (DamageDealerTargets.Count != 0)
		{
			// While any target remains, the quit countdown is held at its start.
			NTTimerQuitEvent.SetMin();
			return;
		}
		
		List<Creature> creatures = null;
		if (aiController is AIControllerAnimalNest)
		{
			creatures = ((AIControllerAnimalNest)aiController).GetNotImmobilizedCreaturesOfType(AIControllerAnimalNest.JOB_STATE.DEFEND);
		}
		
		if (aiController is AIControllerAnimalHerd)
		{
			creatures = ((AIControllerAnimalHerd)aiController).GetNotImmobilizedCreatures();
		}

		// Local variable, separate from the IsActive field; it only records whether some defender
		// is still engaged.
		bool IsActive = false;
		foreach (Creature creature in creatures)
		{
			// One defender with a visible combat controller is enough to keep the defense going.
			if (AIF.IsCreatureCombatControllerVisible(creature))
			{
				IsActive = true;
				break;
			}
		}
		

		if (IsActive)
		{
			NTTimerQuitEvent.SetMin();
			return;
		}
		
		IsInActiveDefend = false;
		// The quit timer only advances on ticks with no targets and no engaged defender; any new
		// target or engaged defender restarts it.
		NTTimerQuitEvent.Update();
	}
	
    public void ResetCheckTimer()
    {
        NTTimerCheckDefend.SetMin();
    }

    public void TryAddDamageDealerInfo(int aiPlayerIDThis, System.Object damageDealer, float damage, Vector3 position, bool isLoot = false)
    {
        if (!IsActive)
        {
            return;
        }

        // Damage taken during the pause after an event is ignored entirely, both for the trigger
        // and for targets.
        if (!NTTimerWaitAfterEvent.Check()) return;

        if (damageDealer == null) return;

        // Squared distances avoid a square root: a range of 18 accepts hits up to a squared
        // distance of 324.
        if (Vector3.SqrMagnitude(position - NestPosition) > (EventTrigger.InfluenceRange * EventTrigger.InfluenceRange)) return;
        
        int aiPlayerID = NTIdentityManager.GetOwnerIDOfObject(damageDealer);
        // Ignores damage whose owner ID is -1 or -2, and damage from this nest's own owner.
        if (aiPlayerID == -1 || aiPlayerID == -2 || aiPlayerID == aiPlayerIDThis) return;
        
        // update damage values        
        EventTrigger.CurrentValue += damage;
        if (isLoot)
        {
            EventTrigger.IsLoot = true;
        }

        if (damageDealer == null) return;

        TryAddDamageDealerTarget(damageDealer, isLoot);

        Log.Writeln("Damage Added " + damage + " | " + damageDealer + " | " + aiPlayerID);
    }

    private DamageDealerTarget TryAddDamageDealerTarget(System.Object damageDealer, bool isLoot)
    {
        // Matching is by reference; a repeat hit restarts the dealer's remove timer instead of
        // adding a duplicate.
        foreach (DamageDealerTarget damageDealerTarget in DamageDealerTargets)
        {
            if (damageDealerTarget.DamageDealer == damageDealer)
            {
                damageDealerTarget.NTTimerRemove.SetMin();

                return damageDealerTarget;
            }
        }

        DamageDealerTarget target = new DamageDealerTarget();
        target.DamageDealer = damageDealer;
        // A new target keeps its entry for TimeSave seconds unless it hits again, for example 60
        // seconds becomes 60000.
        target.NTTimerRemove = new NTTimerCoolDown((long)(EventTrigger.TimeSave * 1000.0f));
        
        DamageDealerTargets.Add(target);

        return target;
    }

    /// <summary>
    /// Returns the same list instance on every call and clears it first, so a caller's earlier
    /// result changes on the next call.
    /// </summary>
    public List<object> GetDamageDealers()
    {
        damageDealers.Clear();

		for (int indexDamageDealer = 0; indexDamageDealer < DamageDealerTargets.Count; indexDamageDealer++)
		{
			damageDealers.Add(DamageDealerTargets[indexDamageDealer].DamageDealer);
		}

        return damageDealers;
    }

}
