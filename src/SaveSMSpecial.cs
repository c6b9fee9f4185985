/*
 * Special SM adding a mood value and an int state to the base.
 */
using System;

[Serializable]
public class SaveSMSpecial : SaveSMBase
{
	public int MoodValue;

	public int State;
}
