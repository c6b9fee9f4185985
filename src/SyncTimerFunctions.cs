/*
 * Static helpers that map a long range onto 0 to 1 and format minute counts as hour and minute
 * strings.
 */
using UnityEngine;

public static class SyncTimerFunctions
{
    public static float MapLong0To1(long value, long min, long max)
    {
        // The value is clamped into min to max first; equal bounds return 0 to avoid dividing by
        // zero.
        if (value < min) value = min;
        if (value > max) value = max;

        float length = Mathf.Abs(min - max);

        if (length == 0) return length;
        // A value of 15 in the range 10 to 20 gives 0.5.
        return (value - min) / length;
    }

    public static string ConvertFloatToTimeString(float time)
    {
        // Input is minutes, so 135 gives "2h 15m"; hours are not capped at 24.
        int hours = (int)(time / 60.0f);
        int minutes = (int)(time % 60.0f);

        return (hours) + "h " + minutes.ToString() + "m"; 
    }

    public static string ConvertFloatToTimeStringOnlyRealValues(float time)
    {
        // A day is counted as 1440 minutes here, and hours are reduced by the days, so 3700
        // gives "2d 13h 40m".
        int day1 = (int)(time / 1440);
        int hours = (int)(time / 60.0f) - day1 * 24;
        int minutes = (int)(time % 60.0f);

        if (hours == 0 && day1 == 0) return minutes.ToString() + "m"; 
        if (day1 == 0) return (hours) + "h " + minutes.ToString() + "m"; 
        return day1.ToString() + "d " + (hours) + "h " + minutes.ToString() + "m";
    }

    public static string ConvertFloatToHourString(float time)
    {
        // Truncates, so 119 gives "1h".
        int hours = (int)(time / 60.0f);

        return hours.ToString() + "h";
    }
}
