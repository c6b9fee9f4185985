/*
 * Decides on the server whether a creature wants to sleep, rest, eat or seek entertainment by
 * combining its hourly schedule and its sleep and food levels with cooldown timers that delay or
 * throttle each wish. UpdateServer reads the current hour kind once and runs the four checks in
 * order, storing flags that the IsWant methods return. Sleep changes are postponed by random
 * offsets, so creatures sharing a schedule do not switch together, and the food and entertainment
 * timers can be re-armed after a failed search or a finished job. Flags and timers go through
 * SaveStatusWantController.
 */
using UnityEngine;

[System.Serializable]
public class StatusWantController
{
	/// <summary>
	/// Ranges given to TRandom.Range for the delays before falling asleep and before waking once
	/// the raw decision changes.
	/// </summary>
	private static Vector2Int SLEEP_RANDOM = new Vector2Int(5000, 20000);
	private static Vector2Int WAKEUP_RANDOM = new Vector2Int(50, 12000);

	/// <summary>
	/// Ranges used to re-arm the search timers after a search finds nothing or a job ends.
	/// </summary>
	private static Vector2Int FOOD_NOTFOUND = new Vector2Int(10000, 20000);
	private static Vector2Int ENTERTAINMENT_NOTFOUND  = new Vector2Int(20000, 30000);


public CreatureStatusController StatusController;

	// Sleep
	private bool isWantSleep = false;
	public NTTimerCoolDown ntTimerSleepOffset = new NTTimerCoolDown(20000);
	public NTTimerCoolDown ntTimerWakeUpOffset = new NTTimerCoolDown(20000);

	// Rest
	private bool isWantRest = false;
	public bool IS_BLOCK_REST_TIMER = false;
	public NTTimerCoolDown ntTimerWantRest = new NTTimerCoolDown(10000);

	// Food
	private bool isWantFood = false;
	public NTTimerCoolDown ntTimerFoodSearch = new NTTimerCoolDown(20000);
	
	// Entertainment
	private bool isWantEntertainment = false;
	public NTTimerCoolDown ntTimerEntertainmentSearch = new NTTimerCoolDown(20000);

	public StatusWantController() { }

	public void Init(CreatureStatusController statusController)
	{
		this.StatusController = statusController;
		// Each creature gets its own random offsets, spreading sleep and wake-up times across
		// creatures.
		this.ntTimerSleepOffset.ReInit(TRandom.Range(SLEEP_RANDOM));
		this.ntTimerWakeUpOffset.ReInit(TRandom.Range(WAKEUP_RANDOM));
	}

	public void Load(SaveStatusWantController save)
	{
		this.isWantSleep = save.IsWantSleep;
		this.isWantRest = save.IsWantRest;
		this.isWantEntertainment = save.IsWantEntertainment;
		this.ntTimerSleepOffset.Load(save.NTTimerSleepOffset);
		this.ntTimerWakeUpOffset.Load(save.NTTimerWakeUpOffset);
		this.ntTimerWantRest.Load(save.NTTimerWantRest);
		this.ntTimerFoodSearch.Load(save.NTTimerWantFood);
		this.ntTimerEntertainmentSearch.Load(save.NTTimerWantEntertainment);
	}

	public SaveStatusWantController Save()
	{
		SaveStatusWantController save = new SaveStatusWantController();
		save.IsWantSleep = this.isWantSleep;
		save.IsWantRest = this.isWantRest;
		save.IsWantEntertainment = this.isWantEntertainment;
		save.NTTimerSleepOffset = this.ntTimerSleepOffset.Save();
		save.NTTimerWakeUpOffset = this.ntTimerWakeUpOffset.Save();
		save.NTTimerWantRest = this.ntTimerWantRest.Save();
		save.NTTimerWantFood = this.ntTimerFoodSearch.Save();
		save.NTTimerWantEntertainment = this.ntTimerEntertainmentSearch.Save();
		return save;
	}

	public void UpdateServer()
	{
		StatusScheduleController.HOUR_TYPE hourType = this.StatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		this.UpdateSleep(this.StatusController.StatusSleepController, hourType);
		this.UpdateWantRest(this.StatusController);
		this.UpdateWantFood(this.StatusController, hourType);
		this.UpdateWantEntertainment(this.StatusController, hourType);
	}

	private void UpdateSleep(StatusSleepController statusSleepController, StatusScheduleController.HOUR_TYPE hourType)
	{
		// isSleeping is the actual state; isWantSleep first holds the raw decision and is then
		// corrected by the offset timers.
		bool isSleeping = statusSleepController.IsSleeping();
		this.isWantSleep = this.IsToSleep(statusSleepController, hourType);
		if (isSleeping && !this.isWantSleep)
		{
			// Asleep but the raw decision says wake: keep wanting sleep until the wake-up timer
			// passes its check.
			this.ntTimerWakeUpOffset.Update();
			this.isWantSleep = !this.ntTimerWakeUpOffset.Check();
		}
		if (!isSleeping && this.isWantSleep)
		{
			// Awake but the raw decision says sleep: want sleep only once the sleep offset timer
			// passes its check.
			this.ntTimerSleepOffset.Update();
			this.isWantSleep = this.ntTimerSleepOffset.Check();
		}
	}

	private bool IsToSleep(StatusSleepController statusSleepController, StatusScheduleController.HOUR_TYPE hourType)
	{
		bool isSleeping = statusSleepController.IsSleeping();
		bool isMaxValue = statusSleepController.IsMaxValue();
		bool isValueLowerSchedule = statusSleepController.IsValueLower(statusSleepController.SleepForceSchedule);
		bool isValueLowerWant = statusSleepController.IsValueLower(statusSleepController.SleepForceWant);
		bool isValueLowerUntil = statusSleepController.IsValueLower(statusSleepController.SleepForceUntil);
		// Starting from the current state gives hysteresis: a sleeping creature stays asleep and
		// an awake one stays awake unless a threshold below is met.
		bool isGoToSleep = isSleeping;
		if (isSleeping)
		{
			// During sleep hours it wakes only at full value; outside them it wakes once the value
			// is no longer below SleepForceUntil.
			if (hourType == StatusScheduleController.HOUR_TYPE.SLEEP && isMaxValue)
			{
				isGoToSleep = false;
			}
			if (hourType != StatusScheduleController.HOUR_TYPE.SLEEP && isValueLowerUntil == false)
			{
				isGoToSleep = false;
			}
		}
		else
		{
			// Falls asleep during sleep hours below SleepForceSchedule, or at any other hour below
			// SleepForceWant, e.g. a WORK hour with value under SleepForceWant returns true.
			if (hourType == StatusScheduleController.HOUR_TYPE.SLEEP && isValueLowerSchedule)
			{
				isGoToSleep = true;
			}
			if (hourType != StatusScheduleController.HOUR_TYPE.SLEEP && isValueLowerWant)
			{
				isGoToSleep = true;
			}
		}
		return isGoToSleep;
	}

	public void ResetSleepTimersFromJobStartServer()
	{
		// Fresh random wake-up delay and sleep offset at its maximum, then an immediate
		// re-evaluation so isWantSleep reflects the new timers without waiting for the next
		// UpdateServer.
		this.ntTimerWakeUpOffset.ReInit(TRandom.Range(WAKEUP_RANDOM));
		this.ntTimerSleepOffset.SetMax();
		StatusScheduleController.HOUR_TYPE hourType = this.StatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		this.UpdateSleep(this.StatusController.StatusSleepController, hourType);
	}

	public void ResetSleepTimersFromJobFinishServer()
	{
		// Same as the job start reset with the two timers' roles swapped.
		this.ntTimerSleepOffset.ReInit(TRandom.Range(SLEEP_RANDOM));
		this.ntTimerWakeUpOffset.SetMax();

		StatusScheduleController.HOUR_TYPE hourType = this.StatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		this.UpdateSleep(this.StatusController.StatusSleepController, hourType);
	}

	public bool CheckWantSleepWithOutTimer()
	{
		StatusScheduleController.HOUR_TYPE hourType = this.StatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		// Raw schedule and value decision without the offset timers; isWantSleep and the timers
		// are left untouched.
		return this.IsToSleep(this.StatusController.StatusSleepController, hourType);
	}

	public void SetSleepTimerMax()
	{
		this.ntTimerSleepOffset.SetMax();
	}

	public bool IsWantSleep()
	{
		return this.isWantSleep;
	}

	private void UpdateWantRest(CreatureStatusController statusController)
	{
		// The rest timer advances on every update, whether or not rest is wanted.
		this.ntTimerWantRest.Update();
		this.isWantRest = statusController.IsWantRestInBed() && this.ntTimerWantRest.Check();
	}

	public bool IsWantRest()
	{
		return this.isWantRest;
	}

	public void ResetRestTimer()
	{
		// IS_BLOCK_REST_TIMER shields the timer from this reset only; ResetRestTimerMax ignores
		// the flag.
		if (!this.IS_BLOCK_REST_TIMER)
		{
			this.ntTimerWantRest.SetMin();
		}
	}

	public void ResetRestTimerMax()
	{
		this.ntTimerWantRest.SetMax();
	}

	private void UpdateWantFood(CreatureStatusController statusController, StatusScheduleController.HOUR_TYPE hourType)
	{
		// Rebuilt from scratch each call: any one of the hunger conditions below sets it.
		this.isWantFood = false;
		bool isValueLowerFood = statusController.StatusFoodController.IsValueLower(statusController.StatusFoodController.ValueFoodSchedule);
		if (hourType == StatusScheduleController.HOUR_TYPE.EAT && isValueLowerFood)
		{
			this.isWantFood = true;
		}

		// Npc objects use the NPC hunger test, every other referenced object the animal one.
		if (statusController.ReferencedObject is Npc)
		{
			if (statusController.StatusFoodController.IsHungryNpc())
			{
				this.isWantFood = true;
			}
		}
		else
		{
			if (statusController.StatusFoodController.IsHungryAnimal())
			{
				this.isWantFood = true;
			}
		}

		// The search timer only advances while hungry, and the wish holds only once that timer
		// passes its check.
		if (!this.isWantFood) { return; }
		this.ntTimerFoodSearch.Update();
		this.isWantFood = this.ntTimerFoodSearch.Check();
	}

	public void ResetFoodTimeFromJobEnd()
	{
		// Re-randomises the search delay and sets the timer to its minimum, then recomputes the
		// flag straight away.
		this.ntTimerFoodSearch.ReInit(TRandom.Range(FOOD_NOTFOUND));
		this.ntTimerFoodSearch.SetMin();

		StatusScheduleController.HOUR_TYPE hourType = this.StatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		this.UpdateWantFood(this.StatusController, hourType);
	}

	public void SetFoodNotFound()
	{
		this.ntTimerFoodSearch.ReInit(TRandom.Range(FOOD_NOTFOUND));
	}

	public bool IsWantFood()
	{
		return this.isWantFood;
	}
	
	private void UpdateWantEntertainment(CreatureStatusController statusController, StatusScheduleController.HOUR_TYPE hourType)
	{
		this.isWantEntertainment = false;
		if (hourType == StatusScheduleController.HOUR_TYPE.FREETIME)
		{
			this.isWantEntertainment = true;
		}

		// Entertainment is wanted only in FREETIME hours, and then only once the search timer
		// passes its check.
		if (!this.isWantEntertainment) { return; }
		this.ntTimerEntertainmentSearch.Update();
		this.isWantEntertainment = this.ntTimerEntertainmentSearch.Check();
	}

	public void SetEntertainmentNotFound()
	{
		// Re-arms with a value from 20000 to 30000, above the food range of 10000 to 20000.
		this.ntTimerEntertainmentSearch.ReInit(TRandom.Range(ENTERTAINMENT_NOTFOUND));
	}

	public bool IsWantEntertainment()
	{
		return this.isWantEntertainment;
	}
}
