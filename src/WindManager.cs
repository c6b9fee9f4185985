/*
 * Blends wind parameters between a previous and a next weather by a factor, and advances two
 * looping phases. Init, Load and SetNewWeather each copy the same four info objects, and
 * UpdateWindManager reads them on every call. Each update also moves a shared phase through both
 * wind curves and steps a timer loop.
 */
using UnityEngine;

public class WindManager : MonoBehaviour
{
    public WindColorInfo WindColorInfoPrev;
    public WindColorInfo WindColorInfoNext;

    public WindBendFactorInfo WindBendFactorInfoPrev;
    public WindBendFactorInfo WindBendFactorInfoNext;

    [SerializeField]
    private float changeSpeed = 0.1f;
    [SerializeField]
    private float bendFactor = 0.04f;

    [SerializeField]
    private AnimationCurve animationCurveWind;

    public float CurrentSpeed;
    public float CurrentFactor;
    public float CurrentBendValue;
    public float FinalBendValue;
    /// <summary>
    /// This phase persists across calls, and none of the setters reset it, so the gust pattern does
    /// not restart on a weather change.
    /// </summary>
    float currentTime=0;

    [SerializeField] NTTimerLoop ntTimerLoop = new NTTimerLoop();
    public float CurrentBendSpeed;
    public float CurrentBendTimeFactor;
    public float CurrentBendFactor;

    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        WindColorInfoPrev = weatherPrev.WindColorInfo;
        WindColorInfoNext = weatherNext.WindColorInfo;
        WindBendFactorInfoPrev = weatherPrev.WindBendFactorInfo;
        WindBendFactorInfoNext = weatherNext.WindBendFactorInfo;
    }
    public void Load(Weather weatherPrev, Weather weatherNext)
    {
        WindColorInfoPrev = weatherPrev.WindColorInfo;
        WindColorInfoNext = weatherNext.WindColorInfo;
        WindBendFactorInfoPrev = weatherPrev.WindBendFactorInfo;
        WindBendFactorInfoNext = weatherNext.WindBendFactorInfo;
    }
    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {
        WindColorInfoPrev = weatherPrev.WindColorInfo;
        WindColorInfoNext = weatherNext.WindColorInfo;
        WindBendFactorInfoPrev = weatherPrev.WindBendFactorInfo;
        WindBendFactorInfoNext = weatherNext.WindBendFactorInfo;
    }
    public void UpdateWindManager(float time, float factor)
    {
        CurrentSpeed = Mathf.Lerp(WindColorInfoPrev.Speed, WindColorInfoNext.Speed, factor);
        CurrentFactor = Mathf.Lerp(WindColorInfoPrev.Factor, WindColorInfoNext.Factor,  factor);
        // The phase advances at the blended speed. When it passes 1, the modulo keeps only the
        // fraction, so 1.25 becomes 0.25.
        currentTime += NTTimeManager.DELTA*CurrentSpeed;
        if (currentTime >= 1f)
        {
            currentTime = currentTime % 1f;
        }
        CurrentBendValue = Mathf.Lerp(WindColorInfoPrev.ACWind.Evaluate(currentTime), WindColorInfoNext.ACWind.Evaluate(currentTime), factor);

        FinalBendValue = CurrentBendValue * CurrentFactor;
        ntTimerLoop.Update();

        // The speed is set after Update, so a changed blend reaches the timer on the next call.
        // Here it is divided by 1440, while CurrentBendSpeed keeps it undivided.
        ntTimerLoop.speed = Mathf.Lerp(WindBendFactorInfoPrev.Speed/1440f, WindBendFactorInfoNext.Speed / 1440f, factor);
        CurrentBendSpeed = Mathf.Lerp(WindBendFactorInfoPrev.Speed, WindBendFactorInfoNext.Speed, factor);
        CurrentBendTimeFactor = ntTimerLoop.CurrentTime;
        CurrentBendFactor = Mathf.Lerp(WindBendFactorInfoPrev.BendValue, WindBendFactorInfoNext.BendValue, factor);
    }
}

[System.Serializable]
public class WindColorInfo
{
    [SerializeField]
    public AnimationCurve ACWind;
    [SerializeField]
    public float Speed;
    [SerializeField]
    public float Factor;

}
[System.Serializable]
public class WindBendFactorInfo
{
    public float Speed = 100;
    public float BendValue = 0.2f;

    public float Evaluate(float time)
    {
        // Time 0.013 at speed 100 gives 1.3 % 1 = 0.3. In C#, % keeps the sign of the left side,
        // so a negative product gives a negative result.
        return time * Speed % 1f;
    }
}
