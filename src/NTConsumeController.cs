/*
 * Tracks time-driven quantities as a start timestamp plus a stored value, so the current amount is
 * computed on demand for any timestamp passed in rather than ticked every frame.
 * NTConsumeController drains a value at a fixed rate while in use, and NTLoadController
 * accumulates elapsed time while switched on. NTProgressController adds worker progress while a
 * worker is connected: it builds sync messages on the server side, and the client applies them
 * through NTSyncClient. NTProgressFailController reads an NTProgressController's fields to grow a
 * fail chance when a worker is removed. Switching state first folds the elapsed time into the
 * stored value and then moves the start timestamp, and each class copies its state to and from a
 * save object.
 */
using UnityEngine;

using System;

#region TimerClasses
public class NTConsumeController
{
    /// <summary>
    /// While true, the value falls from CurrentValue starting at TimeStampStart; while false,
    /// CurrentValue is the frozen value.
    /// </summary>
    public bool IsInUse { get; private set; }
    public Int64 TimeStampStart;
    public float MaxValuePerTime;
    /// <summary>
    /// The value at TimeStampStart while in use, or the current value while not; only
    /// SetInUse(false), ReInit and Load change it.
    /// </summary>
    public float CurrentValue;

    public NTConsumeController()
    {

    }

    /// <summary>
    /// Sets only the drain rate; the value and timestamp come from ReInit or Load.
    /// </summary>
    public void Init(float maxValuePerTime)
    {
        MaxValuePerTime = maxValuePerTime;
    }

    #region savesLoad
    public void Load(SaveNTConsumeController save)
    {
        TimeStampStart = save.TimeStampStart;
        CurrentValue = save.CurrentValue;
        IsInUse = save.IsInUse;
    }

    public SaveNTConsumeController Save()
    {
        return new SaveNTConsumeController { TimeStampStart = TimeStampStart, CurrentValue = CurrentValue, IsInUse = IsInUse };
    }
    #endregion

    /// <summary>
    /// Rebases the drain without touching IsInUse, so if in use the value drains from currentValue
    /// starting at timeStamp.
    /// </summary>
    public void ReInit(Int64 timeStamp, float currentValue)
    {
        TimeStampStart = timeStamp;
        CurrentValue = currentValue;
    }

    /// <summary>
    /// Example: CurrentValue 10, MaxValuePerTime 2, 3000 ticks after the start gives 10 - 3 * 2 =
    /// 4; at 6000 ticks the raw 10 - 12 is clamped to 0, so the result never goes negative.
    /// </summary>
    public float GetValueAtTimeStamp(Int64 timeStamp)
    {
        if (!IsInUse)
            return CurrentValue;
        float timePassed = (timeStamp - TimeStampStart) / 1000f;
        return Mathf.Clamp(CurrentValue - timePassed * MaxValuePerTime, 0, float.MaxValue);
    }

    /// <summary>
    /// Remaining value divided by the rate, e.g. a value of 4 at rate 2 gives 2, in the same units
    /// the rate uses (timestamp difference / 1000).
    /// </summary>
    public float GetTimeLeft(Int64 timeStamp)
    {
        return GetValueAtTimeStamp(timeStamp) / MaxValuePerTime;
    }

    /// <summary>
    /// maxValue is the caller's full amount; the result is not clamped, so a value above maxValue
    /// gives more than 1.
    /// </summary>
    public float GetValue01(int maxValue, Int64 timeStamp)
    {
        return GetValueAtTimeStamp(timeStamp) / maxValue;
    }

    /// <summary>
    /// Stopping must read the value before IsInUse flips, because GetValueAtTimeStamp returns
    /// CurrentValue unchanged once not in use; starting only moves the timestamp, so draining
    /// resumes from the frozen value.
    /// </summary>
    public void SetInUse(bool isInUse, Int64 timeStamp)
    {
        if (IsInUse == isInUse)
            return; //there will be no syncing
        if (!isInUse)
        {//stop it
            CurrentValue = GetValueAtTimeStamp(timeStamp);
        }
        else
        {//start it again
            TimeStampStart = timeStamp;
        }
        IsInUse = isInUse;
    }
}

/// <summary>
/// Progress is AchievedUnits, which is banked, plus CurrentWorkerUnits, the share earned since
/// TimeStampStart by the connected worker at a rate the caller supplies.
/// </summary>
public class NTProgressController
{
    public Int64 TimeStampStart;

    public float RequiredUnits;
    public float AchievedUnits;
    public float CurrentWorkerUnits;

    public bool IsWorkerConnected;

    public NTProgressController()
    {

    }

    public void PrintValues()
    {
        Log.Writeln(TimeStampStart + " | " + RequiredUnits + " " + AchievedUnits + " " + CurrentWorkerUnits + " " + IsWorkerConnected);
    }

    /// <summary>
    /// Unlike ReInit, this leaves RequiredUnits as it is and also disconnects the worker.
    /// </summary>
    public void FullReset()
    {
        AchievedUnits = 0;
        TimeStampStart = 0;
        CurrentWorkerUnits = 0;
        IsWorkerConnected = false;
    }

    /// <summary>
    /// Leaves IsWorkerConnected unchanged.
    /// </summary>
    public void ReInit(float requiredUnits)
    {
        RequiredUnits = requiredUnits;
        AchievedUnits = 0;
        TimeStampStart = 0;
        CurrentWorkerUnits = 0;
    }

    public void ResetToValue(float requiredUnits, Int64 timeStamp)
    {
        RequiredUnits = requiredUnits;
        AchievedUnits = 0;
        TimeStampStart = timeStamp;
        CurrentWorkerUnits = 0;
    }

    /// <summary>
    /// Banks achievedUnits and restarts counting at timeStamp; RequiredUnits and the worker flag
    /// stay as they are.
    /// </summary>
    public void ReInitWithAchivedUnits(float achievedUnits, Int64 timeStamp)
    {
        TimeStampStart = timeStamp;
        AchievedUnits = achievedUnits;
        CurrentWorkerUnits = 0;
    }

    public void ChangeRequiredUnits(float requiredUnits)
    {
        RequiredUnits = requiredUnits;
    }

    /// <summary>
    /// Applies a message built by AddWorkerServer (Type true) or RemoveWorkerServer (Type false);
    /// on remove, the server's banked total replaces the local one, so client and server agree.
    /// </summary>
    public void NTSyncClient(NTS_NTProgressControllerSync nts)
    {
        if (nts.Type)
        {
            TimeStampStart = nts.TimeStamp;
            IsWorkerConnected = true;
        }
        else
        {
            TimeStampStart = nts.TimeStamp;
            AchievedUnits = nts.Value;
            CurrentWorkerUnits = 0;
            IsWorkerConnected = false;
        }
    }

    /// <summary>
    /// Recomputed from scratch on each call, not accumulated: factor 2 and 1500 ticks since the
    /// start give 1.5 * 2 = 3 units. It runs whether or not a worker is connected.
    /// </summary>
    public void UpdateServer(Int64 timeStamp, float factor)
    {
        CurrentWorkerUnits = (timeStamp - TimeStampStart) / 1000f * factor;
    }

    /// <summary>
    /// Same formula as UpdateServer, but only while a worker is connected, so after a remove
    /// message the client keeps CurrentWorkerUnits at 0.
    /// </summary>
    public void UpdateClient(Int64 timeStamp, float factor)
    {
        if (!IsWorkerConnected)
            return;
        CurrentWorkerUnits = (timeStamp - TimeStampStart) / 1000f * factor;
    }

    /// <summary>
    /// The fail controller is updated after IsWorkerConnected becomes true, so it adds nothing
    /// here; the message carries FailChance -1 when no fail controller is given.
    /// </summary>
    public NTS_NTProgressControllerSync AddWorkerServer(int ntID, Int64 timeStamp, byte objectType, NTProgressFailController n = null, float failFactor = -1)
    {
        TimeStampStart = timeStamp;
        IsWorkerConnected = true;
        if (n != null)
            n.UpdateFromNTProgressControllerServer(this, failFactor);
        return new NTS_NTProgressControllerSync { TimeStamp = timeStamp, NTIdentidyIDObject = ntID, ObjectType = objectType, Type = true, Value = 0 , FailChance = n == null ? -1 : n.CurrentFailChance};
    }

    /// <summary>
    /// Order matters: the fail controller reads CurrentWorkerUnits before they are banked and
    /// zeroed, so the chance grows by this session's share of RequiredUnits, e.g. 30 of 100 units
    /// with failFactor 0.5 adds 0.15. UpdateServer should have refreshed CurrentWorkerUnits first.
    /// </summary>
    public NTS_NTProgressControllerSync RemoveWorkerServer(int ntID, Int64 timeStamp, byte objectType, NTProgressFailController n = null, float failFactor = -1)
    {
        IsWorkerConnected = false;
        if (n != null)
            n.UpdateFromNTProgressControllerServer(this, failFactor);
        AchievedUnits += CurrentWorkerUnits;
        CurrentWorkerUnits = 0;
        TimeStampStart = timeStamp;
        return new NTS_NTProgressControllerSync { TimeStamp = timeStamp, NTIdentidyIDObject = ntID, ObjectType = objectType, Type = false, Value = AchievedUnits, FailChance = n == null ? -1 : n.CurrentFailChance };
    }

    public float GetProgressValue()
    {
        return AchievedUnits + CurrentWorkerUnits;
    }

    /// <summary>
    /// Zero RequiredUnits reports 0 instead of dividing; otherwise the result is clamped to 0..1.
    /// </summary>
    public float GetProgressValue01()
    {
        if (RequiredUnits == 0)
            return 0;
        return Mathf.Clamp01(GetProgressValue() / RequiredUnits);
    }

    /// <summary>
    /// With RequiredUnits 0 this is true at once.
    /// </summary>
    public bool IsFinished()
    {
        return GetProgressValue() >= RequiredUnits;
    }

    public void Load(SaveNTProgressController save)
    {
        TimeStampStart = save.TimeStampStart;
        RequiredUnits = save.RequiredUnits;
        AchievedUnits = save.AchievedUnits;
        CurrentWorkerUnits = save.CurrentWorkerUnits;
        IsWorkerConnected = save.IsWorkerConnected;
    }

    public SaveNTProgressController Save()
    {
        return new SaveNTProgressController
        {
            TimeStampStart = TimeStampStart,
            RequiredUnits = RequiredUnits,
            AchievedUnits = AchievedUnits,
            CurrentWorkerUnits = CurrentWorkerUnits,
            IsWorkerConnected = IsWorkerConnected
        };
    }
}

/// <summary>
/// Holds an accumulated fail chance that grows per finished worker session on the server and is
/// overwritten with the synced value on clients.
/// </summary>
public class NTProgressFailController
{
    public float CurrentFailChance;

    public NTProgressFailController()
    {

    }

    public void Load(SaveNTProgressFailController save)
    {
        CurrentFailChance = save.CurrentFailChance;
    }
    public SaveNTProgressFailController Save()
    {
        return new SaveNTProgressFailController
        {
            CurrentFailChance = CurrentFailChance
        };
    }

    public void FullReset()
    {
        CurrentFailChance = 0;
    }

    public void UpdateFromNTProgressControllerServer(NTProgressController n, float failFactor)
    {
        // While a worker is connected nothing is added; the session's share is added only when the
        // worker is removed.
        if (n.IsWorkerConnected)
        {
        }
        else
        {
            CurrentFailChance += GetFailValue(n.CurrentWorkerUnits, n.RequiredUnits, failFactor);
        }
    }

    public void UpdateFromNTProgressControllerClient(NTProgressController n, float failChance)
    {
        CurrentFailChance = failChance;
    }

    /// <summary>
    /// The fraction of the required units done, times failFactor.
    /// </summary>
    private float GetFailValue(float currentUnits, float requiredUnits, float failFactor)
    {
        float val = currentUnits / requiredUnits;
        return val * failFactor;
    }

    /// <summary>
    /// Includes the running session's share only while a worker is connected; a null controller
    /// gives the banked chance.
    /// </summary>
    public float GetFailValueMapped(NTProgressController n, float failFactor)
    {
        if (n == null || !n.IsWorkerConnected)
        {
            return CurrentFailChance;
        }
        else
        {
            return CurrentFailChance + GetFailValue(n.CurrentWorkerUnits, n.RequiredUnits, failFactor);
        }
    }

    /// <summary>
    /// Always adds the current session's share, whatever the connection flag says.
    /// </summary>
    public float GetFinalFailValueServer(NTProgressController n, float failFactor)
    {
        return CurrentFailChance + GetFailValue(n.CurrentWorkerUnits, n.RequiredUnits, failFactor);
    }
}


/// <summary>
/// Accumulates on-time toward RequiredTime; AchievedTime holds the time banked from earlier on
/// periods.
/// </summary>
public class NTLoadController
{
    public Int64 TimeStampStart;
    public float RequiredTime;
    public float AchievedTime;
    public bool IsOn;

    public NTLoadController()
    {

    }

    /// <summary>
    /// Leaves AchievedTime and IsOn unchanged.
    /// </summary>
    public void ReInit(Int64 timeStampStart, float requiredTime)
    {
        this.TimeStampStart = timeStampStart;
        this.RequiredTime = requiredTime;
    }

    public void Reset(Int64 timeStampStart)
    {
        this.TimeStampStart = timeStampStart;
        this.AchievedTime = 0;
    }

    #region Load and Save
    public void Load(SaveNTLoadController save)
    {
        TimeStampStart = save.TimeStampStart;
        RequiredTime = save.RequiredTime;
        AchievedTime = save.AchievedTime;
        IsOn = save.IsOn;
    }

    public SaveNTLoadController Save()
    {
        return new SaveNTLoadController { TimeStampStart = TimeStampStart, RequiredTime = RequiredTime, AchievedTime = AchievedTime, IsOn = IsOn };
    }
    #endregion

    /// <summary>
    /// Turning off banks the time since TimeStampStart into AchievedTime before moving the
    /// timestamp; turning on only moves it. Example: on at 1000 and off at 4000 adds 3.
    /// </summary>
    public void SetActive(Int64 timeStamp, bool isOn)
    {
        if (this.IsOn == isOn)
            return;
        if (isOn)
        {
            this.TimeStampStart = timeStamp;
        }
        else
        {
            AchievedTime += GetCurrentProgressAtTimeStamp(timeStamp);
            TimeStampStart = timeStamp;
        }
        this.IsOn = isOn;
    }

    public float GetFullProgressAtTimeStamp(Int64 timeStamp)
    {
        if (!IsOn)
            return AchievedTime;
        return AchievedTime + GetCurrentProgressAtTimeStamp(timeStamp);
    }

    private float GetCurrentProgressAtTimeStamp(Int64 timeStamp)
    {
        return (timeStamp - TimeStampStart) / 1000f;
    }

    public float GetCurrentProgressFactor(Int64 timeStamp)
    {
        return GetFullProgressAtTimeStamp(timeStamp);
    }

    /// <summary>
    /// Not clamped, so it exceeds 1 once past RequiredTime.
    /// </summary>
    public float GetCurrentProgressFactor01(Int64 timeStamp)
    {
        return GetFullProgressAtTimeStamp(timeStamp) / RequiredTime;
    }

    public bool IsFinished(Int64 timeStamp)
    {
        return GetCurrentProgressFactor(timeStamp) >= RequiredTime;
    }
}
#endregion
