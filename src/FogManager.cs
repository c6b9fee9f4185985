/*
 * Sets the scene fog by blending the fog settings of the previous and next weather. Init, Load and
 * SetNewWeather all just take the two weathers' FogColorInfo. UpdateValues evaluates each one's
 * day-section color and density at the current time, blends them by factor and writes the result
 * to RenderSettings.
 */
using UnityEngine;

public class FogManager : MonoBehaviour
{



    public FogColorInfo FogColorInfoPrev;
    public FogColorInfo FogColorInfoNext;
    public Color FogColor;
    public float FogValue;

    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        FogColorInfoPrev = weatherPrev.FogColorInfo;
        FogColorInfoNext = weatherNext.FogColorInfo;
    }

    public void Load(Weather weatherPrev, Weather weatherNext)
    {
        FogColorInfoPrev = weatherPrev.FogColorInfo;
        FogColorInfoNext = weatherNext.FogColorInfo;
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {
        FogColorInfoPrev = weatherPrev.FogColorInfo;
        FogColorInfoNext = weatherNext.FogColorInfo;
    }

    public void UpdateFogManager(float time,float factor)
    {
        UpdateValues(time, factor);
    }

    public void UpdateValues(float time, float factor)
    {
        Color daySectionColorPrev =FogColorInfoPrev.DSFogColor.Evaluate(time);
        Color daySectionColorNext = FogColorInfoNext.DSFogColor.Evaluate(time);

        // A factor of 0 gives the previous weather and 1 the next; densities of 0.02 and 0.06 at
        // factor 0.25 give 0.03.
        FogColor = Color.Lerp(daySectionColorPrev, daySectionColorNext, factor); 
        FogValue = Mathf.Lerp(FogColorInfoPrev.DSFogValue.Evaluate(time), FogColorInfoNext.DSFogValue.Evaluate(time), factor);

        float value = FogValue;
        // A density of exactly zero turns fog off and leaves the old color and density in
        // RenderSettings.
        if (value == 0)
        {
            RenderSettings.fog = false;
            return;
        }

        RenderSettings.fog = true;
        RenderSettings.fogDensity = FogValue;
        RenderSettings.fogColor = FogColor;

    }


}

[System.Serializable]
public class FogColorInfo
{
    [SerializeField]
    public Gradient FogColor;
    [SerializeField]
    public AnimationCurve FogValue;

    [SerializeField]
    public DaySectionColor DSFogColor;
    [SerializeField]
    public DaySectionFloat DSFogValue;
}
