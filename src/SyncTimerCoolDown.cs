/*
 * Accumulates elapsed time toward MaxTime and reports when it is reached. Depending on which
 * update is called, the time comes from NTTimeManager.DELTA, Unity's Time.deltaTime or a fixed
 * step. Update variants clamp only when asked. Check only tests, CheckWithReset keeps the
 * remainder, and CheckWithSetNull drops it.
 */
using UnityEngine;

[System.Serializable]
public class SyncTimerCoolDown
{
    [SerializeField]
    public float MaxTime;

    public float CurrentTime { get; private set; }

    public SyncTimerCoolDown(float maxTime)
    {
        MaxTime = maxTime;
    }

    public void ReInit(float maxTime)
    {
        MaxTime = maxTime;
        SetMin();
    }

    public void Update(bool clamp = false)
    {
        CurrentTime += NTTimeManager.DELTA;
        // Without clamp the time can grow past MaxTime, which lets CheckWithReset carry the
        // surplus into the next cycle.
        if (clamp && CurrentTime > MaxTime) CurrentTime = MaxTime;
    }

    public void Update(float factor, bool clamp = false) 
    {
        CurrentTime += NTTimeManager.DELTA * factor;
        if (clamp && CurrentTime > MaxTime) CurrentTime = MaxTime;
    }

    public void UpdateAsync()
    {
        CurrentTime += Time.deltaTime;
    }

    public void UpdateAsyncClamp()
    {
        CurrentTime += Time.deltaTime;
        if (CurrentTime > MaxTime) CurrentTime = MaxTime;
    }

    public void UpdateOnlyPlayAndStop()
    {
        // Advances in any speed mode other than STOP, using real frame time rather than the scaled
        // delta.
        if (NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.STOP)
        { 
            CurrentTime += Time.deltaTime;
        }
    }

    public void UpdateWithFixedTime(float fixedTime)
    {
        CurrentTime += fixedTime;
    }

    public void Clamp()
    {
        CurrentTime = Mathf.Clamp(CurrentTime, 0, MaxTime);
    }

    public bool Check()
    {
        return CurrentTime >= MaxTime;
    }

    public bool CheckWithReset()
    {
        if (Check())
        {
            // Keeps the surplus for the next cycle: MaxTime 0.2 and CurrentTime 0.25 leave 0.05.
            CurrentTime -= MaxTime;
            return true;
        }

        return false;
    }

    public bool CheckWithSetNull()
    {
        if (Check())
        {
            // Discards the surplus, so the next cycle starts from zero.
            CurrentTime = 0;
            return true;
        }

        return false;
    }

    public float GetTimeLeft()
    {
        // Never goes below zero once the time has passed MaxTime.
        return Mathf.Clamp(MaxTime - CurrentTime, 0, MaxTime);
    }

    public float GetValue01()
    {
        return Mathf.Clamp01(CurrentTime / (MaxTime));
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
