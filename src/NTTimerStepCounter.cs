/*
 * Provides two kinds of timer. NTTimerStepCounter and NTTimerOneLoop are driven by timestamps
 * passed in or read from NTTimeManager.NTTimeGame and can be paused and resumed. NTTimerLoop and
 * TimerCD advance each call from a delta (NTTimeManager.DELTA or Unity's Time.deltaTime). Pausing
 * folds the elapsed time into a stored value, so resuming continues from it, and every class
 * except TimerCD copies its state to and from a save object.
 */
using UnityEngine;

using System;

#region TimerClasses
[Serializable]
public class NTTimerStepCounter
{
    public bool IsActive;
    public Int64 StartTimeStamp;
    public Int64 TimePassed;

    public NTTimerStepCounter()
    {

    }

    #region save
    public SaveNTTimerStepCounter Save()
    {
        return new SaveNTTimerStepCounter { IsActive = IsActive, StartTimeStamp = StartTimeStamp, TimePassed = TimePassed };
    }

    public void Load(SaveNTTimerStepCounter save)
    {
        IsActive = save.IsActive;
        StartTimeStamp = save.StartTimeStamp;
        TimePassed = save.TimePassed;
    }
    #endregion

    /// <summary>
    /// Stops and clears the timer; the start stamp is set to the current game time, and Start
    /// overwrites it.
    /// </summary>
    public void Reset()
    {
        TimePassed = 0;
        IsActive = false;
        StartTimeStamp = NTTimeManager.NTTimeGame;
    }

    /// <summary>
    /// Does not clear TimePassed, so Start after Stop resumes accumulating.
    /// </summary>
    public void Start(Int64 startTimeStamp)
    {
        IsActive = true;
        StartTimeStamp = startTimeStamp;
    }

    public void Stop(Int64 stopTimeStamp)
    {
        IsActive = false;
        TimePassed += (stopTimeStamp - StartTimeStamp);
    }

    /// <summary>
    /// Example while active: TimePassed 500, started at 2000, game time 2300 gives 800.
    /// </summary>
    public Int64 GetTime()
    {
        if (IsActive)
        {
            return NTTimeManager.NTTimeGame - StartTimeStamp + TimePassed;
        }
        else
        {
            return TimePassed;
        }
    }
}

[Serializable]
public class NTTimerOneLoop
{
    public Int64 TimeStamp;
    public Int64 Divider;
    public Int64 Value;
    public bool IsActive;

    public NTTimerOneLoop()
    {

    }

    public void Init(Int64 divider)
    {
        Divider = divider;
    }

    #region Save&Load
    public void Load(SaveNTTimerOneLoop save)
    {
        TimeStamp = save.TimeStamp;
        Divider = save.Divider;
        Value = save.Value;
        IsActive = save.IsActive;
    }

    public SaveNTTimerOneLoop Save()
    {
        return new SaveNTTimerOneLoop { TimeStamp = TimeStamp, Divider = Divider, Value = Value, IsActive = IsActive };
    }
    #endregion

    /// <summary>
    /// Starting sets TimeStamp back by the stored Value, so the loop resumes at the same phase;
    /// stopping stores the phase at timeStamp. Example: Divider 1000, stopped with Value 300 and
    /// restarted at 5000, gives TimeStamp 4700.
    /// </summary>
    public void SetActive(Int64 timeStamp, bool isActive)
    {
        if (IsActive == isActive)
            return; //there will be no syncing
        IsActive = isActive;
        if (IsActive)
        {//start
            TimeStamp = timeStamp - Value;
        }
        else
        {//stop
            Value = GetValue(timeStamp);
            TimeStamp = timeStamp;
        }
    }

    /// <summary>
    /// The phase within the loop: elapsed time clamped at 0, then taken modulo Divider, e.g. 2500
    /// elapsed with Divider 1000 gives 500; a Divider of 0 returns 0 before any modulo.
    /// </summary>
    private Int64 GetValue(Int64 timeStamp)
    {
        if (Divider == 0)
            return 0;
        Int64 time = Tools.Clamp(timeStamp - TimeStamp, 0, Int64.MaxValue) % Divider;
        return time;
    }

    public float GetValue01(Int64 timeStamp)
    {
        if (IsActive)
        {
            return (float)GetValue(timeStamp) / (float)Divider;
        }
        else
        {
            return (float)Value / (float)Divider;
        }
    }
}

[Serializable]
public class NTTimerLoop
{
    [SerializeField]
    public float speed = 1;

    public float CurrentTime { get; private set; }

    public NTTimerLoop() { }

    public NTTimerLoop(float speed)
    {
        this.speed = speed;
    }

    /// <summary>
    /// Wraps into the 0..1 range with a modulo; exactly 1 is kept, and a negative delta can take
    /// the value below 0.
    /// </summary>
    public void Update()
    {
        CurrentTime += NTTimeManager.DELTA * speed;
        if (CurrentTime > 1)
            CurrentTime %= 1;
    }

    /// <summary>
    /// With isIgnoreNegativeDelta false a negative delta is skipped; with the default true it is
    /// applied.
    /// </summary>
    public void Update(float factor, bool isIgnoreNegativeDelta = true)
    {
        if (!isIgnoreNegativeDelta && NTTimeManager.DELTA < 0)
            return;
        CurrentTime += NTTimeManager.DELTA * speed * factor;
        if (CurrentTime > 1)
            CurrentTime %= 1;
    }

    public void Load(SaveNTTimerLoop save)
    {
        CurrentTime = save.CurrentTime;
    }

    public SaveNTTimerLoop Save()
    {
        return new SaveNTTimerLoop { CurrentTime = CurrentTime };
    }

    public void SetTimeValue(float value)
    {
        CurrentTime = value;
    }
}
#endregion

#region NonNT
[Serializable]
public class TimerCD
{
    public float CurrentTime { get; private set; }

    [SerializeField]
    public float MaxTime;

    public TimerCD(float maxTime)
    {
        this.MaxTime = maxTime;
    }

    public void ReInit(float maxTime)
    {
        this.MaxTime = maxTime;
        SetMin();
    }

    /// <summary>
    /// Clamps at MaxTime, so a CheckWithReset after a long frame subtracts MaxTime from exactly
    /// MaxTime and restarts at 0 without carrying overflow.
    /// </summary>
    public void Update()
    {
        CurrentTime += Time.deltaTime;
        if (CurrentTime > MaxTime)
        {
            CurrentTime = MaxTime;
        }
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
        return Mathf.Clamp01(CurrentTime / MaxTime);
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
        return (int)Mathf.Round(GetValue01() * 100f) + "%";
    }
}
#endregion
