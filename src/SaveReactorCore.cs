/*
 * Serializable core state; new instances start with the alarm on and a wanted temperature of 500.
 */
using System;

[Serializable]
public class SaveReactorCore
{
	public bool IsCoolingOn;

	public bool IsOn;

	public float TemperatureCurrent;

	public bool IsAlarmOn = true;

	public float TemperatureWant = 500f;
}
