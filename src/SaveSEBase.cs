/*
 * Base record shared by the SE saves: ID, item ID, add timestamp and a byte type.
 */
using System;

[Serializable]
public class SaveSEBase
{
	public int ID;

	public int ItemID;

	public long TimeStampAdd;

	public byte Type;
}
