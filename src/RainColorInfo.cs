/*
 * Per-weather rain settings. RainManager evaluates the two DaySection fields by time of day to
 * blend rain color and density.
 */
using System;
using UnityEngine;

[Serializable]
public class RainColorInfo
{
    //Inspector
    [SerializeField] public Gradient RainColor = default(Gradient);
    [SerializeField] public AnimationCurve RainDensity;

    //Day Section
    [SerializeField] public DaySectionColor DSRainColor = default(DaySectionColor);
    [SerializeField] public DaySectionFloat DSRainDensity = default(DaySectionFloat);
}
