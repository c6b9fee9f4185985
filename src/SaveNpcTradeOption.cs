/*
 * One trade option: ID, count and a byte Quality that can only hold 0 to 255.
 */
using System;

[Serializable]
public class SaveNpcTradeOption
{
	public int ID;

	public int Count;

	public byte Quality;
}
