/*
 * Holds timers driven by frames and by game time. NTTimerUpDown moves a 0..1 value up or down at
 * separate speeds depending on an on flag, optionally reversing by itself at the ends.
 * NTTimerCoolDown accumulates NTTimeManager.DELTAL into CurrentTime and offers several ways to
 * react when MaxTime is reached. NTTimerExpire, NTTimerEvent and NTTimerCount keep no running
 * counter; they compare a stored timestamp with NTTimeManager.NTTimeGame when asked. Times are
 * whole ticks, and the Float variants divide by 1000.
 */
using UnityEngine;

using System;
using UnityEngine.Serialization;

#region TimerClasses
[Serializable]
public class NTTimerUpDown
{
    /// <summary>
    /// NULL changes direction only through SetOnOff; AUTOSWITCH bounces between 0 and 1; UPDOWN1
    /// turns off on reaching 1, then falls to 0 and stays there.
    /// </summary>
    public enum MODE { NULL, AUTOSWITCH, UPDOWN1 }
    public MODE Mode = MODE.NULL;
    [SerializeField]
    private float speedUp = 0, speedDown = 0;
    private float currentValue = 0;
    private bool isOn;
    /// <summary>
    /// An extra multiplier that Update applies only while the speed mode is FAST.
    /// </summary>
    [SerializeField] private float speedInFF = 1;

    /// <summary>
    /// Starts at 0 and off, so with Mode NULL the value stays at 0 until SetOnOff(true).
    /// </summary>
    public NTTimerUpDown(float speedUp, float speedDown, MODE mode = MODE.NULL)
    {
        this.speedUp = speedUp;
        this.speedDown = speedDown;
        this.Mode = mode;
        SetMin();
    }

    /// <summary>
    /// Only the value and the flag are restored; speeds and mode come from the constructor or the
    /// serialized fields.
    /// </summary>
    public void Load(SaveNTTimerUpDown save)
    {
        currentValue = save.CurrentValue;
        isOn = save.IsOn;
    }

    public SaveNTTimerUpDown Save()
    {
        return new SaveNTTimerUpDown { CurrentValue = currentValue, IsOn = isOn };
    }

    public void SetOnOff(bool isOn)
    {
        this.isOn = isOn;
    }

    /// <summary>
    /// clamp0 drops negative deltas so the value cannot move backwards. The end checks compare
    /// against exactly 0 and 1, which works because Clamp01 sets those bounds exactly. Example:
    /// speedUp 0.5 and delta 0.4 with the timer on add 0.2 per call, so five calls reach 1, and
    /// AUTOSWITCH then turns it off.
    /// </summary>
    public void Update(bool clamp0 = false)
    {
        if (true)
        {
            currentValue += ((clamp0) ? Mathf.Clamp(NTTimeManager.DELTA, 0, float.MaxValue) : NTTimeManager.DELTA) * (NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.FAST ? speedInFF : 1) * (isOn ? speedUp : -speedDown);
            currentValue = Mathf.Clamp01(currentValue);
            if (Mode == MODE.AUTOSWITCH)
            {
                if (currentValue == 1)
                    isOn = false;
                if (currentValue == 0)
                    isOn = true;
            }
            if (Mode == MODE.UPDOWN1)
            {
                if (currentValue == 1)
                    isOn = false;
            }
        }
    }

    /// <summary>
    /// Same steps as Update, but driven by Unity's Time.deltaTime instead of the game delta and
    /// with no fast-mode multiplier.
    /// </summary>
    public void UpdateASync()
    {
        if (true)
        {
            currentValue += (UnityEngine.Time.deltaTime) * (isOn ? speedUp : -speedDown);
            currentValue = Mathf.Clamp01(currentValue);
            if (Mode == MODE.AUTOSWITCH)
            {
                if (currentValue == 1)
                    isOn = false;
                if (currentValue == 0)
                    isOn = true;
            }
            if (Mode == MODE.UPDOWN1)
            {
                if (currentValue == 1)
                    isOn = false;
            }
        }
    }

    public float GetCurrentValue()
    {
        return currentValue;
    }

    public void SetMax()
    {
        currentValue = 1;
    }

    public void SetMin()
    {
        currentValue = 0;
    }

    public bool IsMax()
    {
        return currentValue == 1;
    }
}

/// <summary>
/// Counts up from 0 toward MaxTime; CurrentTime is not clamped, so it may run past MaxTime until a
/// Check method resets or caps it.
/// </summary>
[Serializable]
public class NTTimerCoolDown
{
    [SerializeField]
    public Int64 MaxTime;
    public Int64 CurrentTime;

    public NTTimerCoolDown(Int64 maxTime)
    {
        MaxTime = maxTime;
    }

    private bool isInit = false;

    public void Init(Int64 maxTime)
    {
        this.MaxTime = maxTime;
    }

    /// <summary>
    /// Sets the elapsed time to the gap between the two timestamps, e.g. start 1000 and now 1600
    /// give 600.
    /// </summary>
    public void ReInit(Int64 startTime, Int64 currentTime, Int64 maxTime)
    {
        MaxTime = maxTime;
        CurrentTime = currentTime - startTime;
    }

    /// <summary>
    /// Keeps MaxTime and derives the elapsed time from the current game time.
    /// </summary>
    public void ReInitFromTimeStamp(Int64 timeStampStart)
    {
        CurrentTime = NTTimeManager.NTTimeGame - timeStampStart;
    }

    public void ReInit(Int64 currentTime, Int64 maxTime)
    {
        MaxTime = maxTime;
        CurrentTime = currentTime;
    }

    public void ReInit(Int64 maxTime)
    {
        MaxTime = maxTime;
        CurrentTime = 0;
    }
    #region Load&Save
    public SaveNTTimerCoolDown Save()
    {
        return new SaveNTTimerCoolDown { MaxTime = MaxTime, CurrentTime = CurrentTime, isInit = true };
    }

    /// <summary>
    /// MaxTime is restored only when the save has isInit set, which Save always sets; otherwise the
    /// MaxTime from the constructor stays.
    /// </summary>
    public void Load(SaveNTTimerCoolDown save)
    {
        if (save.isInit)
            MaxTime = save.MaxTime;
        CurrentTime = save.CurrentTime;
    }
    #endregion

    /// <summary>
    /// In FAST mode the delta is scaled and truncated to a whole tick; otherwise it is added
    /// unchanged.
    /// </summary>
    public void UpdateWithFastModifier(float modifier)
    {
        CurrentTime += (NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.FAST ? (long)((NTTimeManager.DELTAL) * modifier) : NTTimeManager.DELTAL);
    }

    public void Update()
    {
        CurrentTime += NTTimeManager.DELTAL;
    }

    public bool Check()
    {
        return CurrentTime >= MaxTime;
    }

    /// <summary>
    /// Keeps the overflow: CurrentTime 1300 with MaxTime 1000 becomes 300, so the next cycle is
    /// shorter and repeated cycles keep their average period.
    /// </summary>
    public bool CheckWithReset()
    {
        if (CurrentTime >= MaxTime)
        {
            CurrentTime -= MaxTime;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drops the overflow instead and restarts at 0.
    /// </summary>
    public bool CheckWithResetNoOverFlow()
    {
        if (CurrentTime >= MaxTime)
        {
            CurrentTime = 0;
            return true;
        }
        return false;
    }

    public bool CheckWithMaxSet()
    {
        if (CurrentTime >= MaxTime)
        {
            CurrentTime = MaxTime;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Strictly greater, unlike Check and IsMax, which are already true at MaxTime.
    /// </summary>
    public bool IsFinished()
    {
        if (CurrentTime > MaxTime)
            return true;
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

    public bool IsMax()
    {
        return CurrentTime >= MaxTime;
    }

    public float GetValue01()
    {
        if (CurrentTime > MaxTime)
            return 1f;
        return (float)CurrentTime / (float)MaxTime;
    }

    /// <summary>
    /// Remaining ticks, never negative: MaxTime 1000 and CurrentTime 250 give 750.
    /// </summary>
    public Int64 GetTimeLeft()
    {
        if (CurrentTime >= MaxTime)
            return 0;
        return -(CurrentTime - MaxTime);
    }

    public float GetTimeLeftFloat()
    {
        return GetTimeLeft() / 1000f;
    }

    /// <summary>
    /// Maps the span from map to MaxTime onto 0..1, e.g. map 200, MaxTime 1000 and CurrentTime 600
    /// give 400 / 800 = 0.5.
    /// </summary>
    public float GetValue01WithStartMap(Int64 map)
    {
        if (CurrentTime < map)
            return 0f;
        Int64 a = CurrentTime - map;
        Int64 b = MaxTime - map;
        if (a > b)
            return 1f;
        return (float)a / (float)b;
    }

    public float GetMaxTimeFloat()
    {
        return MaxTime / 1000f;
    }

    public float GetCurrentTimeFloat()
    {
        return Mathf.Clamp(CurrentTime / 1000f, 0f, GetMaxTimeFloat());
    }

}


/// <summary>
/// Expires MaxTime ticks after StartTimeStamp; nothing has to be updated per frame.
/// </summary>
[Serializable]
public class NTTimerExpire
{
    public Int64 StartTimeStamp;
    public Int64 MaxTime;

    public NTTimerExpire()
    {

    }

    public NTTimerExpire(Int64 maxTime)
    {
        this.MaxTime = maxTime;
    }



    public void ReInit(Int64 startTimeStamp, Int64 maxTime)
    {
        this.StartTimeStamp = startTimeStamp;
        this.MaxTime = maxTime;
    }

    public void ReInitWithOldMax(Int64 startTimeStamp)
    {
        this.StartTimeStamp = startTimeStamp;
    }

    public void ReInitNewMax(Int64 maxTime)
    {
        this.MaxTime = maxTime;
    }

    public void Load(SaveNTTimerExpire save)
    {
        StartTimeStamp = save.StartTimeStamp;
        MaxTime = save.MaxTime;
    }

    public SaveNTTimerExpire Save()
    {
        return new SaveNTTimerExpire { StartTimeStamp = StartTimeStamp, MaxTime = MaxTime };
    }

    public bool IsFinished()
    {
        return IsFinished(NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Strictly after the end, so at exactly StartTimeStamp + MaxTime it is not finished, although
    /// GetTimeLeft already returns 0 there.
    /// </summary>
    public bool IsFinished(Int64 timeStamp)
    {
        if (timeStamp > (StartTimeStamp + MaxTime))
            return true;
        return false;
    }

    public float GetValue01()
    {
        if (NTTimeManager.NTTimeGame > (StartTimeStamp + MaxTime))
            return 1f;
        return Mathf.Clamp01((float)(NTTimeManager.NTTimeGame - StartTimeStamp) / (float)MaxTime);
    }

    public Int64 GetTimeLeft()
    {
        if (NTTimeManager.NTTimeGame >= (StartTimeStamp + MaxTime))
            return 0;
        return StartTimeStamp + MaxTime - NTTimeManager.NTTimeGame;
    }

    public float GetTimeLeftFloat()
    {
        if (NTTimeManager.NTTimeGame >= (StartTimeStamp + MaxTime))
            return 0;
        return (StartTimeStamp + MaxTime - NTTimeManager.NTTimeGame) / 1000f;
    }

    /// <summary>
    /// The time until the start stamp, divided by 1000; it is 0 once the start has been reached.
    /// </summary>
    public float GetTimeLeftFloatBefore()
    {
		if (NTTimeManager.NTTimeGame >= (StartTimeStamp))
			return 0;
		return (StartTimeStamp - NTTimeManager.NTTimeGame) / 1000f;
    }

    public Int64 GetTimeLeftAtTimeStamp(Int64 timeStamp)
    {
        if (timeStamp >= (StartTimeStamp + MaxTime))
            return 0;
        return StartTimeStamp + MaxTime - timeStamp;
    }

    public float GetTimeLeftFloatAtTimeStamp(Int64 timeStamp)
    {
        if (timeStamp >= (StartTimeStamp + MaxTime))
            return 0;
        return (StartTimeStamp + MaxTime - timeStamp) / 1000f;
    }

    /// <summary>
    /// Moves the start back so that progress equals factor at timeStamp: MaxTime 2000 and factor
    /// 0.25 at 10000 put the start at 9500.
    /// </summary>
    public void SetToValue01(float factor, Int64 timeStamp)
    {
        Int64 newProgress = (Int64)(MaxTime * factor);
        StartTimeStamp = timeStamp - newProgress;
    }
}

[Serializable]
public class NTTimerEvent
{
    public Int64 TimeTrigger;
    public Int64 OverFlow;

    public NTTimerEvent()
    {

    }

    public void ReInit(Int64 timeTrigger)
    {
        this.TimeTrigger = timeTrigger;
    }

    /// <summary>
    /// Keeps returning true on every call after the trigger; OverFlow records how far the game time
    /// has passed it.
    /// </summary>
    public bool UpdateAndCheck()
    {
        if (NTTimeManager.NTTimeGame >= TimeTrigger)
        {
            OverFlow = NTTimeManager.NTTimeGame - TimeTrigger;
            return true;
        }
        return false;
    }
}

/// <summary>
/// Elapsed game time since StartTimeStamp, plus an OffSet that lets the count continue from an
/// earlier amount.
/// </summary>
[Serializable]
public class NTTimerCount
{
    public Int64 StartTimeStamp;
    public Int64 OffSet;

    public NTTimerCount()
    {

    }

    public void Load(SaveNTTimerCount save)
    {
        StartTimeStamp = save.StartTimeStamp;
        OffSet = save.OffSet;
    }

    public SaveNTTimerCount Save()
    {
        return new SaveNTTimerCount { StartTimeStamp = StartTimeStamp, OffSet = OffSet };
    }

    public void ReInit(Int64 startTimeStamp, Int64 offset = 0)
    {
        this.StartTimeStamp = startTimeStamp;
        this.OffSet = offset;
    }

    public Int64 GetTime()
    {
        return NTTimeManager.NTTimeGame - StartTimeStamp + OffSet;
    }

    public float GetTimeF()
    {
        return GetTime() / 1000f;
    }

}
#endregion
