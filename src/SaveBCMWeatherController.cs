/*
 * Saves two rain flags for the weather state of a build component.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveBCMWeatherController
{
    public bool IsActiveRain;
    public bool IsInRain;
}
