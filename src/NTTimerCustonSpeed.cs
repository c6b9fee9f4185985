/*
 * A timer whose CurrentTime grows by the frame delta each Update, scaled by SpeedFactorFast in
 * modes other than STOP and PLAY. It offers several ways to test against MaxTime and to save and
 * restore its state.
 */
using UnityEngine;

public class NTTimerCustonSpeed
{
    [SerializeField] public long MaxTime;
    public long CurrentTime;

    public float SpeedFactorFast = 0;


    public NTTimerCustonSpeed(long maxTime, float speedFactorFast)
    {
        MaxTime = maxTime;
        SpeedFactorFast = speedFactorFast;
    }

    public void Init(long maxTime)
    {
        MaxTime = maxTime;
    }

    public void ReInit(long startTime, long currentTime, long maxTime)
    {
        MaxTime = maxTime;

        // Counts time already passed since startTime; for example, a start of 100 and a current
        // time of 350 give 250.
        CurrentTime = currentTime - startTime;
    }

    public void ReInit(long currentTime, long maxTime)
    {
        MaxTime = maxTime;

        CurrentTime = currentTime;
    }

    public void ReInit(long maxTime)
    {
        MaxTime = maxTime;

        CurrentTime = 0;
    }

    public SaveNTTimerCustonSpeed Save()
    {
        SaveNTTimerCustonSpeed save = new SaveNTTimerCustonSpeed()
        {
            MaxTime = MaxTime,
            CurrentTime = CurrentTime,
            SpeedFactorFast = SpeedFactorFast
        };

        return save;
    }

    public void Load(SaveNTTimerCustonSpeed save)
    {
        MaxTime = save.MaxTime;
        CurrentTime = save.CurrentTime;
        SpeedFactorFast = save.SpeedFactorFast;
    }


    public void Update()
    {
        if (NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.STOP || NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.PLAY)
        {
            CurrentTime += NTTimeManager.DELTAL;
        }
        else
        {
            // With a delta of 20 and a factor of 3, the timer advances 60; the cast truncates
            // fractional results.
            CurrentTime += (long)(NTTimeManager.DELTAL * SpeedFactorFast);
        }
    }

    public bool Check()
    {
        if (CurrentTime >= MaxTime)
        {
            return true;
        }
        return false;
    }

    public bool CheckWithReset()
    {
        if (CurrentTime >= MaxTime)
        {
            // Subtracting instead of zeroing keeps the overshoot. For example, MaxTime 500 and
            // CurrentTime 620 return true and leave 120.
            CurrentTime -= MaxTime;
            return true;
        }
        return false;
    }

    public bool CheckWithMaxSet()
    {
        if (CurrentTime >= MaxTime)
        {
            // Clamps to MaxTime, so the timer stays elapsed without further growth.
            CurrentTime = MaxTime;
            return true;
        }
        return false;
    }

    public bool IsFinished()
    {
        // Strictly greater, unlike Check, so reaching exactly MaxTime is not yet finished.
        if (CurrentTime > MaxTime)
        {
            return true;
        }
        return false;
    }

    public void SetMin()
    {
        CurrentTime = 0;
    }

    public void SetMax()
    {
        CurrentTime = MaxTime;
    }

    public float GetValue01()
    {
        if (CurrentTime > MaxTime)
        {
            return 1f;
        }
        else
        {
            return (float)CurrentTime / (float)MaxTime;
        }
    }

    public long GetTimeLeft()
    {
        if (CurrentTime >= MaxTime)
        {
            return 0;
        }
        // This equals MaxTime minus CurrentTime; for example, MaxTime 1500 and CurrentTime 400
        // give 1100.
        return -(CurrentTime - MaxTime);
    }

    public float GetTimeLeftFloat()
    {
        // Divides by 1000, the same factor the timer lengths elsewhere are built with.
        return GetTimeLeft() / 1000f;
    }
}
