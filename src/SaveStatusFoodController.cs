/*
 * Saves food progress: achieved and final values, start time, last SE and SM state changes, and
 * the overeating time and count.
 */
using System;

[Serializable]
public class SaveStatusFoodController
{
	public float AchievedValue;
	public float FinalValue;
	public long TimeStampStart;
	public int LastChangeStateSE;
	public int LastChangeStateSM;
	public long TimeStampOverEat;
	public int OverEatCount;
}
