/*
 * Counts up to MaxTime from a per-tick delta plus an extra compensation amount, scaled by a
 * factor, and records how far a tick ran past MaxTime. Callers update it, test Check or
 * CheckWithReset, and read progress for display.
 */
using UnityEngine;

[System.Serializable]
public class SyncTimerCompensate //for Timeline Logic //Update()
{
    [SerializeField]
    public float MaxTime;

    public float CurrentTime { get; private set; }
    public long Overflow { get; private set; }

    public SyncTimerCompensate(float maxTime)
    {
        MaxTime = maxTime;
    }

    public void ReInit(float maxTime)
    {
        MaxTime = maxTime;
        SetMin();
    }

    public void Update(float factor, float compensateTime)
    {
        // DELTA and compensateTime are added before scaling, so factor 2 with DELTA 0.1 and
        // compensateTime 0.05 adds 0.3.
        CurrentTime += (NTTimeManager.DELTA + compensateTime) * factor;

        if (CurrentTime >= MaxTime)
        {
            // The excess is kept in thousandths and the time is pinned at MaxTime, so CurrentTime
            // 1.25 against MaxTime 1 gives Overflow 250. Overflow keeps its last value until the
            // next overflow.
            Overflow = ((long)((CurrentTime - MaxTime) * 1000));
            CurrentTime = MaxTime;
        }
    }

    public bool Check()
    {
        return CurrentTime >= MaxTime;
    }

    public bool CheckWithReset()
    {
        if (Check())
        {
            // When the value came from Update this leaves 0, since any excess was moved to
            // Overflow.
            CurrentTime -= MaxTime;
            return true;
        }

        return false;
    }

    public float GetTimeLeft()
    {
        return Mathf.Clamp(MaxTime - CurrentTime, 0, MaxTime);
    }

    public float GetValue01()
    {
        // Unlike the clamped variant, this can exceed 1 after SetTimeValue or SetTimeFactor.
        return CurrentTime / (MaxTime);
    }

    public float GetValue01Clamped()
    {
        return Mathf.Clamp01(CurrentTime / MaxTime);
    }

    public void SetTimeFactor(float factor)
    {
        CurrentTime = (MaxTime) * factor;
    }

    public void SetTimeValue(float value)
    {
        CurrentTime = value;
    }

    public void SetMax()
    {
        CurrentTime = MaxTime;
    }

    public void SetMin()
    {
        CurrentTime = 0;
    }

    public string GetValue01PercentMsg()
    {
        return ((int)Mathf.Round(GetValue01() * 100)).ToString() + "%";
    }
}
