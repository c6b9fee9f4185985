/*
 * Marks an expiry window in SyncTimeManager.SyncTime units, starting at the moment Init runs.
 */
using UnityEngine;

[System.Serializable]
public class SyncTimerExpire //for Buffs, ItemDurability...
{
    [SerializeField]
    public long TimeExpire = -1;

    public long TimeStart { get; private set; }
    public long TimeEnd { get; private set; }

    public SyncTimerExpire(long timeExpire)
    {
        TimeExpire = timeExpire;
        Init();
    }

    public void Init()
    {
        // Runs from the constructor and can be called again to restart the window from the current
        // SyncTime.
        TimeStart = SyncTimeManager.SyncTime;
        TimeEnd = TimeStart + TimeExpire;
    }

    public bool IsExpired()
    {
        return TimeEnd <= SyncTimeManager.SyncTime;
    }

    public float GetFactor()
    {
        // Start 100, end 160 and SyncTime 130 give 0.5.
        return SyncTimerFunctions.MapLong0To1(SyncTimeManager.SyncTime, TimeStart, TimeEnd);
    }
}
