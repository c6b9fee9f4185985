/*
 * Serializable alarm state with on and fast-on flags.
 */
using System;

[Serializable]
public class SaveReactorAlarmController
{
	public bool IsOn;

	public bool IsOnFast;
}
