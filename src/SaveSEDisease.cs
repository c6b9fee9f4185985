/*
 * Disease SE storing an int state and current damage, the same fields as the permanent SE.
 */
using System;

[Serializable]
public class SaveSEDisease : SaveSEBase
{
	public int State;

	public float CurrentDamage;
}
