/*
 * Temporary SM that adds only a mood value to the base.
 */
using System;

[Serializable]
public class SaveSMTemporary : SaveSMBase
{
	public int MoodValue;
}
