/*
 * Tracks age: last SE and SM state changes, age, max age and the current age-year's start and end
 * timestamps.
 */
using System;

[Serializable]
public class SaveStatusAgeController
{
	public int LastChangeStateSE;

	public int LastChangeStateSM;

	public int Age;

	public float MaxAge;

	public long TimeStampAgeYearStart;

	public long TimeStampAgeYearEnd;
}
