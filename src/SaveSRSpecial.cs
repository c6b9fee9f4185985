/*
 * Special SR storing two action IDs and an RSValue.
 */
using System;

[Serializable]
public class SaveSRSpecial : SaveSRBase
{
	public int ActionID0;

	public int ActionID1;

	public int RSValue;
}
