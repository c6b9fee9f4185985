/*
 * Timestamp-based countdown for UI sliders. It stores the moment of expiry on NTTimeManager's
 * clock rather than accumulating deltas, so it needs no update calls.
 */
using UnityEngine;

public class UITimerExpire // for UI SliderInfo
{
    [SerializeField]
    public long MaxTime;

    public long TimeStampExpire;

    public UITimerExpire(float maxTime)
    {
        // The float overload multiplies by 1000, so 1.5 becomes 1500 clock units.
        MaxTime = (long)(maxTime * 1000f);
        SetMin();
    }

    public UITimerExpire(long maxTime)
    {
        MaxTime = maxTime;
        SetMin();
    }

    public void ReInit(long maxTime)
    {
        MaxTime = maxTime;
        SetMin();
    }

    public float GetValue01()
    {
        // Elapsed time is now minus the start, where the start is expiry minus MaxTime; MaxTime
        // 1500 with expiry 600 ahead gives 900 elapsed, so 0.6.
        float start = ((NTTimeManager.GetNormalTimeStamp() - (TimeStampExpire - MaxTime)));
        return Mathf.Clamp01(start / (MaxTime));
    }

    public bool Check()
    {
        return NTTimeManager.GetNormalTimeStamp() >= TimeStampExpire;
    }

    public void SetMax()
    {
        TimeStampExpire = NTTimeManager.GetNormalTimeStamp() ;
    }

    public void SetMin()
    {
        TimeStampExpire = NTTimeManager.GetNormalTimeStamp() + MaxTime;
    }

    public string GetValue01PercentMsg()
    {
        return ((int)Mathf.Round(GetValue01() * 100)).ToString() + "%";
    }
}
