/*
 * Times an AI herd's evolution to its next level. Start picks random durations for three timers.
 * UpdateServer then waits for the next-evolve timer to finish and polls on the check timer. It
 * sets CHECK_EVOLVE for that one update only when the after-attack timer has also run out.
 */
using UnityEngine;

public class AICEvolveController
{
	public bool IsActive = false;
	public bool CHECK_EVOLVE = false;

	public int NextLevel = 0;

	public NTTimerCoolDown NTTimerEvolveNext = new NTTimerCoolDown(120000);
	public NTTimerCoolDown NTTimerEvolveCheck = new NTTimerCoolDown(20000);
	public NTTimerCoolDown NTTimerEvolveAfterAttack = new NTTimerCoolDown(30000);

	public AICEvolveController()
	{
	}

	public void Start(AIHerdSpawnInfoContainer aiInfo, int nextLevel, long timeStamp)
	{
		// NextLevel updates on every call, but the timers are only drawn on a call made while
		// inactive; Stop lets a later Start redraw them.
		NextLevel = nextLevel;

		if (IsActive)
			return;

		IsActive = true;

		// The ranges are in seconds and the timers in milliseconds.
		NTTimerEvolveNext.ReInit((long) (TRandom.Range(aiInfo.AIEvolveInfo.TimeEvolveNext) * 1000));
		NTTimerEvolveCheck.ReInit((long) (TRandom.Range(aiInfo.AIEvolveInfo.TimeEvolveCheck) * 1000));
		NTTimerEvolveAfterAttack.ReInit((long) (TRandom.Range(aiInfo.AIEvolveInfo.TimeEvolveAfterAttack) * 1000));
	}

	public void Stop()
	{
		IsActive = false;
	}

	public void UpdateServer(bool isAnyInAttack)
	{
		CHECK_EVOLVE = false;

		if (!IsActive)
			return;

		NTTimerEvolveNext.Update();
		NTTimerEvolveAfterAttack.Update();

		// SetMin is called on the after-attack timer on each update where isAnyInAttack is true.
		if (isAnyInAttack)
			NTTimerEvolveAfterAttack.SetMin();

		if (!NTTimerEvolveNext.IsFinished())
			return;

		NTTimerEvolveCheck.Update();

		if (NTTimerEvolveCheck.CheckWithReset())
		{
			CHECK_EVOLVE = NTTimerEvolveAfterAttack.Check();
		}
	}

	public void Load(SaveAICEvolveController save)
	{
		IsActive = save.IsActive;
		NTTimerEvolveNext.Load(save.NTTimerEvolveNext);
		NTTimerEvolveCheck.Load(save.NTTimerEvolveCheck);
		NTTimerEvolveAfterAttack.Load(save.NTTimerEvolveAfterAttack);
		NextLevel = save.NextLevel;
	}

	public SaveAICEvolveController Save()
	{
		return new SaveAICEvolveController()
		{
			IsActive = IsActive,
			NTTimerEvolveNext = NTTimerEvolveNext.Save(),
			NTTimerEvolveCheck = NTTimerEvolveCheck.Save(),
			NTTimerEvolveAfterAttack = NTTimerEvolveAfterAttack.Save(),
			NextLevel = NextLevel
		};
	}
}
