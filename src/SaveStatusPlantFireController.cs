/*
 * A plant's fire state: an active flag and an ignite value, without the timers a creature's record
 * has.
 */
using System;

[Serializable]
public class SaveStatusPlantFireController
{
	public bool IsActive;
	public float IngniteValue;
}
