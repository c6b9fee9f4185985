/*
 * One skill: its value, a talent byte and a byte array of types that starts empty.
 */
using System;

[Serializable]
public class SaveNpcSkillSetInfo
{
	public int Value;
	public byte TalentLevel;
	public byte[] Types = new byte[0];
}
