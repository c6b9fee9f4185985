/*
 * Serializable pairing of an NPC id with a byte array of hour types.
 */
using System;

[Serializable]
public struct NTS_StateUpdateNpcSchedule
{
	public int NpcID;

	public byte[] HourTypes;
}
