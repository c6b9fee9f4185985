/*
 * Saves wind turbine rotator and rotor rotations on top of consumer fuel data.
 */
using System;

[Serializable]
public class SaveBuildComponentWindTurbine : SaveBuildComponentConsumer
{
    public float RotatorRotation;
    public float RotorRotation;
}
