/*
 * Tracks progress through MaxCount steps, and Check reports whether this step changed the
 * whole-number percent, so a caller can act at most once per percent.
 */
using UnityEngine;

public struct TLoadCheck
{

    public int MaxCount;
    public int CurrentCount;
    public int Percent;
    public float CurrentPercent;
    public int CurrentPercent100;

    public TLoadCheck(int max)
    {
        MaxCount = max;
        CurrentCount = 0;
        Percent = -1;
        CurrentPercent = 0;
        CurrentPercent100 = 0;
    }

    public bool Check()
    {
        CurrentCount++;

        CurrentPercent = (float)CurrentCount / (float)MaxCount;
        CurrentPercent100 = (int)(CurrentPercent * 100f);

        // Percent starts at -1, so the first call returns true. With MaxCount 400, about four
        // calls share each percent value, and only the first of them returns true.
        if (CurrentPercent100 != Percent)
        {
            Percent = CurrentPercent100;
            return true;
        }

        return false;
    }
}
