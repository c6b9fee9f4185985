using System;

/// <summary>
/// Save instance of NT Work Controller
/// </summary>
[Serializable]
public class SaveNTWorkController
{
    /// <summary>
    /// The maximum value
    /// </summary>
    public float MaxValue;
    /// <summary>
    /// The current value
    /// </summary>
    public float CurrentValue;
    /// <summary>
    /// The final speed modifier
    /// </summary>
    public float FinalSpeedModifier;
}
/// <summary>
/// Save instance of NT Load Controller
/// </summary>
[Serializable]
public class SaveNTLoadController
{
    /// <summary>
    /// The time stamp start
    /// </summary>
    public long TimeStampStart;
    /// <summary>
    /// The required time
    /// </summary>
    public float RequiredTime;
    /// <summary>
    /// The achieved time
    /// </summary>
    public float AchievedTime;
    /// <summary>
    /// The is on
    /// </summary>
    public bool IsOn;
}
/// <summary>
/// Save instance of NT Progress Controller
/// </summary>
[Serializable]
public class SaveNTProgressController
{
    /// <summary>
    /// The time stamp start
    /// </summary>
    public long TimeStampStart;
    /// <summary>
    /// The required units
    /// </summary>
    public float RequiredUnits;
    /// <summary>
    /// The achieved units
    /// </summary>
    public float AchievedUnits;
    /// <summary>
    /// The current worker units
    /// </summary>
    public float CurrentWorkerUnits;
    /// <summary>
    /// The is worker connected
    /// </summary>
    public bool IsWorkerConnected;
}
/// <summary>
/// Save instance of NT Progress Fail Controller
/// </summary>
[Serializable]
public class SaveNTProgressFailController
{
    /// <summary>
    /// The current fail chance
    /// </summary>
    public float CurrentFailChance;
}
/// <summary>
/// Save instance of NT Consume Controller
/// </summary>
[Serializable]
public class SaveNTConsumeController
{
    /// <summary>
    /// The time stamp start
    /// </summary>
    public long TimeStampStart;
    /// <summary>
    /// The current value
    /// </summary>
    public float CurrentValue;
    /// <summary>
    /// The is in use
    /// </summary>
    public bool IsInUse;
}
/// <summary>
/// Save instance of NT Timer Cool Down
/// </summary>
[Serializable]
public class SaveNTTimerCoolDown
{
    /// <summary>
    /// The maximum time
    /// </summary>
    public long MaxTime;
    /// <summary>
    /// The current time
    /// </summary>
    public long CurrentTime;
    /// <summary>
    /// The is initialize
    /// </summary>
    public bool isInit;
}

/// <summary>
/// Save instance of NT Timer Custom Speed
/// </summary>
[Serializable]
public class SaveNTTimerCustonSpeed
{
    /// <summary>
    /// The maximum time
    /// </summary>
    public long MaxTime;
    /// <summary>
    /// The current time
    /// </summary>
    public long CurrentTime;
    /// <summary>
    /// The speed factor fast
    /// </summary>
    public float SpeedFactorFast;
}

/// <summary>
/// Save instance of NT Timer Up Down
/// </summary>
[Serializable]
public class SaveNTTimerUpDown
{
    /// <summary>
    /// The current value
    /// </summary>
    public float CurrentValue;
    /// <summary>
    /// The is on
    /// </summary>
    public bool IsOn;
}
/// <summary>
/// Save instance of NT Timer Loop
/// </summary>
[Serializable]
public class SaveNTTimerLoop
{
    /// <summary>
    /// The current time
    /// </summary>
    public float CurrentTime;
}
/// <summary>
/// Save instance of NT Timer Expire
/// </summary>
[Serializable]
public class SaveNTTimerExpire
{
    /// <summary>
    /// The start time stamp
    /// </summary>
    public long StartTimeStamp;
    /// <summary>
    /// The maximum time
    /// </summary>
    public long MaxTime;
}
/// <summary>
/// Save instance of NT Timer Step Counter
/// </summary>
[Serializable]
public class SaveNTTimerStepCounter
{
    /// <summary>
    /// The is active
    /// </summary>
    public bool IsActive;
    /// <summary>
    /// The start time stamp
    /// </summary>
    public long StartTimeStamp;
    /// <summary>
    /// The time passed
    /// </summary>
    public long TimePassed;
}
/// <summary>
/// Save instance of NT Timer One Loop
/// </summary>
[Serializable]
public class SaveNTTimerOneLoop
{
    /// <summary>
    /// The time stamp
    /// </summary>
    public long TimeStamp;
    /// <summary>
    /// The divider
    /// </summary>
    public long Divider;
    /// <summary>
    /// The value
    /// </summary>
    public long Value;
    /// <summary>
    /// The is active
    /// </summary>
    public bool IsActive;
}
/// <summary>
/// Save instance of NT Timer Count
/// </summary>
[Serializable]
public class SaveNTTimerCount
{
    /// <summary>
    /// The start time stamp
    /// </summary>
    public long StartTimeStamp;
    /// <summary>
    /// The off set
    /// </summary>
    public long OffSet;
}
