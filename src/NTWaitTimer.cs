/*
 * Counts time increments passed to Update toward StopTime, which defaults to
 * NTSettings.TIME_SPEED_CHANGE; it advances only after ReInit activates it and reports a progress
 * of 1 while inactive.
 */
using UnityEngine;

using System;

#region TimerClasses
public class NTWaitTimer
{
    public bool IsActive { get; private set; }
    public Int64 CurrentTime { get; private set; }

    public Int64 StartTime;
    public Int64 StopTime = NTSettings.TIME_SPEED_CHANGE;

    public NTWaitTimer()
    {

    }

    public void ReInit(Int64 currentTime)
    {
        CurrentTime = currentTime;
        IsActive = true;
    }

    public void Update(Int64 time)
    {
        if (!IsActive)
            return;
        CurrentTime += time;
    }

    public bool IsExpired()
    {
        return CurrentTime >= StopTime;
    }

    /// <summary>
    /// Positive once expired, negative before.
    /// </summary>
    public Int64 GetOverFlow()
    {
        return CurrentTime - StopTime;
    }

	public float GetValue01()
	{
        if (!IsActive)
            return 1f;
        return Mathf.Clamp01((float)CurrentTime / (float)StopTime);
	}
}
#endregion
