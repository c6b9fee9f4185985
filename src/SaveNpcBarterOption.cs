/*
 * One barter offer made of an ID, a count and an action value.
 */
using System;

[Serializable]
public class SaveNpcBarterOption
{
	public int ID;

	public int Count;

	public int ActionValue;
}
