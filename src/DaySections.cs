/*
 * Maps a time within the day cycle to a value that follows the night, sunrise, day and sunset
 * sections, whose lengths come from WeatherManager constants. DaySectionColor and DaySectionFloat
 * use the same scheme: each transition section is split into thirds that blend in, hold, then
 * blend out. DaySectionSunRotation instead sweeps between two values across a day arc and a night
 * arc bounded by the midpoints of sunrise and sunset, treating a full cycle as 1 so the sweep
 * joins up across the wrap.
 */
using UnityEngine;

[System.Serializable]
public class DaySectionColor
{
    [SerializeField] [ColorUsage(true, true, 0f, 2f, 0f, 2f)] public Color ColorNight;
    [ColorUsage(true, true, 0f, 2f, 0f, 2f)][SerializeField] public Color ColorSunRise;
    [SerializeField] [ColorUsage(true, true, 0f, 2f, 0f, 2f)] public Color ColorDay;
    [ColorUsage(true, true, 0f, 2f, 0f, 2f)][SerializeField] public Color ColorSunSet;

    /// <summary>
    /// Sections are tested in order from time 0, and any time past the end of sunset falls back to
    /// ColorNight. Color.Lerp clamps its fraction, so float drift at a boundary cannot overshoot.
    /// </summary>
    public Color Evaluate(float time)
    {
        if (time < WeatherManager.NIGHTLENGTH)
        {
            return ColorNight;
        }
        else if (time >= WeatherManager.NIGHTLENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH)
        {
            // Rebase to the start of sunrise. With a sunrise length of 0.12, a time 0.02 past the
            // night length gives 0.02 against a third of 0.04, so the result is halfway from
            // ColorNight to ColorSunRise. A zero sunrise length leaves this range empty, so the
            // divisions below never divide by zero.
            time -= WeatherManager.NIGHTLENGTH;
            if(time < WeatherManager.SUNRISELENGTH/3f)
            {
                return Color.Lerp(ColorNight, ColorSunRise, time / (WeatherManager.SUNRISELENGTH / 3f));
            }
            else if(time > WeatherManager.SUNRISELENGTH / 3f * 2f)
            {
                // The fraction counts time past the two-thirds mark and reaches 1 at the end of
                // sunrise, so the day section starts on ColorDay with no jump.
                return Color.Lerp(ColorSunRise, ColorDay, (time - WeatherManager.SUNRISELENGTH / 3f * 2f) / (WeatherManager.SUNRISELENGTH / 3f));
            }
            else
            {
                return ColorSunRise;
            }
        }
        else if(time >= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH)
        {
            return ColorDay;
        }
        else if( time >= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH + WeatherManager.SUNSETLENGTH)
        {
            // Sunset mirrors sunrise, and its last third ends on ColorNight so it meets the
            // trailing night branch.
            time -= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH;
            if (time < WeatherManager.SUNSETLENGTH / 3f)
            {
                return Color.Lerp(ColorDay, ColorSunSet, time / (WeatherManager.SUNSETLENGTH / 3f));
            }
            else if (time > WeatherManager.SUNSETLENGTH / 3f * 2f)
            {
                return Color.Lerp(ColorSunSet, ColorNight, (time - WeatherManager.SUNSETLENGTH / 3f * 2f) / (WeatherManager.SUNSETLENGTH / 3f));
            }
            else
            {
                return ColorSunSet;
            }
        }
        else
        {
            return ColorNight;
        }
    }
}

[System.Serializable]
public class DaySectionFloat
{
    [SerializeField] public float ValueNight;
    [SerializeField] public float ValueSunRise;
    [SerializeField] public float ValueDay;
    [SerializeField] public float ValueSunSet;

    /// <summary>
    /// Uses the same boundaries and thirds as DaySectionColor.Evaluate, so a float and a color
    /// driven by the same time change in step.
    /// </summary>
    public float Evaluate(float time)
    {
        if (time < WeatherManager.NIGHTLENGTH)
        {
            return ValueNight;
        }
        else if (time >= WeatherManager.NIGHTLENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH)
        {
            time -= WeatherManager.NIGHTLENGTH;
            if (time < WeatherManager.SUNRISELENGTH / 3f)
            {
                return Mathf.Lerp(ValueNight, ValueSunRise, time / (WeatherManager.SUNRISELENGTH / 3f));
            }
            else if (time > WeatherManager.SUNRISELENGTH / 3f * 2f)
            {
                return Mathf.Lerp(ValueSunRise, ValueDay, (time - WeatherManager.SUNRISELENGTH / 3f * 2f) / (WeatherManager.SUNRISELENGTH / 3f));
            }
            else
            {
                return ValueSunRise;
            }
        }
        else if (time >= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH)
        {
            return ValueDay;
        }
        else if (time >= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH + WeatherManager.SUNSETLENGTH)
        {
            time -= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH;
            if (time < WeatherManager.SUNSETLENGTH / 3f)
            {
                return Mathf.Lerp(ValueDay, ValueSunSet, time / (WeatherManager.SUNSETLENGTH / 3f));
            }
            else if (time > WeatherManager.SUNSETLENGTH / 3f * 2f)
            {
                return Mathf.Lerp(ValueSunSet, ValueNight, (time - WeatherManager.SUNSETLENGTH / 3f * 2f) / (WeatherManager.SUNSETLENGTH / 3f));
            }
            else
            {
                return ValueSunSet;
            }
        }
        else
        {
            return ValueNight;
        }
    }
}

[System.Serializable]
public class DaySectionSunRotation
{
    [SerializeField] public float ValueNight;
    [SerializeField] public float ValueDay;

    public float Evaluate(float time)
    {
        // This is the part of the cycle from the sunset midpoint up to 1. Adding it to a time
        // before the sunrise midpoint continues the night arc that began before the wrap.
        float nightOffSet = 1-(WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH + WeatherManager.SUNSETLENGTH / 2f);
        float nightLength = nightOffSet + WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH / 2f;
        float dayLength = WeatherManager.DAYLENGTH + WeatherManager.SUNRISELENGTH / 2f + WeatherManager.SUNSETLENGTH / 2f;
        // Take night 0.3, sunrise 0.1, day 0.4 and sunset 0.1, which give an offset of 0.15 and
        // arcs of 0.5 each. Time 0 gives 0.15/0.5 = 0.3, and time 1 in the last branch gives (1 -
        // 0.85)/0.5 = 0.3, so the value is continuous across the wrap. At the sunrise midpoint,
        // 0.35, the result reaches ValueDay.
        if (time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH / 2f)
        {
            return Mathf.Lerp(ValueNight, ValueDay, (time+nightOffSet) / nightLength);
        }
        else if (time >= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH / 2f && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH / 2f + dayLength)
        {
            time -= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH / 2f;
            // Over the day arc the value runs back to ValueNight, which it reaches at the sunset
            // midpoint.
            return Mathf.Lerp(ValueDay, ValueNight, time / dayLength);
        }
        else 
        {
            time -= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH / 2f + dayLength;
            return Mathf.Lerp(ValueNight, ValueDay, (time) / nightLength);
        }
    }
}
