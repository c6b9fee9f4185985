/*
 * Cooldown for UI sliders that advances with real frame time according to NTTimeManager's speed
 * mode. Otherwise it works like SyncTimerCoolDown: callers update it, then test Check,
 * CheckWithReset or CheckWithSetNull and read progress.
 */
using UnityEngine;

public class UITimerCoolDownCustom //for UI SliderInfo
{
    [SerializeField]
    public float MaxTime;

    public float FastModeUpdateFactor = 1.0f;

    public UITimerCoolDownCustom(float maxTime, float fastModeUpdateFactor)
    {
        MaxTime = maxTime;
        FastModeUpdateFactor = fastModeUpdateFactor;
    }

    public float CurrentTime { get; private set; }

    public void ReInit(float maxTime)
    {
        MaxTime = maxTime;
        SetMin();
    }

    public void UpdateBySpeedMode()
    {
        // Only PLAY and FAST advance it, and any other mode such as STOP leaves it unchanged. In
        // FAST with a factor of 3, a frame of 0.02 seconds adds 0.06.
        if (NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.PLAY)            CurrentTime += Time.deltaTime;
        if (NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.FAST)            CurrentTime += Time.deltaTime * FastModeUpdateFactor;
    }

    public void UpdateWithFixedTime(float fixedTime)
    {
        CurrentTime += fixedTime;
    }

    public void Clamp()
    {
        CurrentTime = Mathf.Clamp(CurrentTime, 0, MaxTime);
    }

    public bool Check()
    {
        return CurrentTime >= MaxTime;
    }

    public bool CheckWithReset()
    {
        if (Check())
        {
            // Keeps the surplus: MaxTime 1 and CurrentTime 1.3 leave 0.3.
            CurrentTime -= MaxTime;
            return true;
        }

        return false;
    }

    public bool CheckWithSetNull()
    {
        if (Check())
        {
            // Drops the surplus instead, so the next cycle starts from zero.
            CurrentTime = 0;
            return true;
        }

        return false;
    }

    public float GetTimeLeft()
    {
        return Mathf.Clamp(MaxTime - CurrentTime, 0, MaxTime);
    }

    public float GetValue01()
    {
        // Clamped, so the slider stays between 0 and 1 even after SetTimeValue past MaxTime.
        return Mathf.Clamp01(CurrentTime / (MaxTime));
    }

    public float GetValue01Clamped()
    {
        return Mathf.Clamp01(CurrentTime / MaxTime);
    }

    public void SetTimeFactor(float factor)
    {
        CurrentTime = (MaxTime) * factor;
    }

    public void SetTimeValue(float value)
    {
        CurrentTime = value;
    }

    public void SetMax()
    {
        CurrentTime = MaxTime;
    }

    public void SetMin()
    {
        CurrentTime = 0;
    }

    public string GetValue01PercentMsg()
    {
        return ((int)Mathf.Round(GetValue01() * 100)).ToString() + "%";
    }
}
