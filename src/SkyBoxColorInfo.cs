/*
 * Per-weather sky settings. SkyboxManager evaluates the DaySection fields by time and blends each
 * between two weathers.
 */
using System;
using UnityEngine;

[Serializable]
public class SkyBoxColorInfo
{
    [SerializeField] public Gradient ColorSkyTint = default(Gradient);
    [SerializeField] public Gradient ColorGroundTint = default(Gradient);

    [SerializeField] public AnimationCurve AtmosphereThickness;
    [SerializeField] public AnimationCurve AtmosphereExposure;

    //DayTime sectioninfo
    [SerializeField] public DaySectionColor DSColorSkyTint = default(DaySectionColor);
    [SerializeField] public DaySectionColor DSColorGroundTint = default(DaySectionColor);

    [SerializeField] public DaySectionFloat DSAtmosphereThickness = default(DaySectionFloat);
    [SerializeField] public DaySectionFloat DSAtmosphereExposure = default(DaySectionFloat);

    /// <summary>
    /// Cloud color per time of day, used only when clouds are enabled.
    /// </summary>
    [SerializeField] public DaySectionColor DSColorClouds = default(DaySectionColor);
}
