/*
 * Holds a shared game clock counted in minutes in the static SyncTime, with SyncSecond stored
 * beside it, and splits it into minute, hour and day using fixed moduli. LoadSyncTimeManager
 * restores both values. Init zeroes reflection intensity and starts the clock at 360, which reads
 * as hour 6, minute 0, day 0.
 */
using UnityEngine;

[ExecuteInEditMode ()]
public class SyncTimeManager : MonoBehaviour
{
    #region Enumeration

    public static SPEEDMODE SpeedModeCurrent = SPEEDMODE.PLAY;

    public enum SPEEDMODE
    {
        STOP,
        PLAY,
        FAST,
    }

    #endregion


    #region Properties

    readonly public static int MINUTE_MODULO = 60;
    readonly public static int HOUR_MODULO = 24;
    readonly public static int DAY_MODULO = 60;
    readonly public static int YEAR_MODULO = 24;

    public static float SyncSecond { get; private set; }
    public static long SyncTime { get; private set; }

    public static long SyncDayHour { get; private set; }
    public static bool IsSyncMinuteChanged { get; private set; }


    #endregion


    #region Global Accessors

    public static long GetMinute()
    {
        return (SyncTime) % MINUTE_MODULO;
    }

    public static long GetHour()
    {
        // For example, 1500 gives hour 1, because 1500 / 60 = 25 and 25 % 24 = 1.
        return (SyncTime / MINUTE_MODULO) % HOUR_MODULO;
    }

    public static long GetDay()
    {
        return SyncTime / (MINUTE_MODULO * HOUR_MODULO);
    }

    public static long GetYear()
    {
        // Divides by 60 * 24 * 60 = 86400 minutes.
        return SyncTime / (MINUTE_MODULO * HOUR_MODULO * DAY_MODULO);
    }

    #endregion

    #region Manager Event

    public void LoadSyncTimeManager(float syncSecond, long syncTime)
    {
        SyncSecond = syncSecond;
        SyncTime = syncTime;
    }

    public void Init()
    {
        RenderSettings.reflectionIntensity = 0f;
        SyncTime = 360;
    }

    #endregion
}
