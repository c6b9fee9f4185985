/*
 * Extends the power generator save with current and wanted pairs for rotation, shadowed panels and
 * final factor, plus light intensity.
 */
using System;

[Serializable]
public class SaveBuildComponentSolarGenerator : SaveBuildComponentPowerGenerator
{
    public float RotationCurrent;
    public float RotationWant;
    public float LightItensity;
    public float PanelsInShadowCurrent;
    public float PanelsInShadowWant;
    public float FinalFactorCurrent;
    public float FinalFactorWant; 
}
