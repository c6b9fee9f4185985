/*
 * Serializable reference to one bed slot by int identity and index.
 */
using System;

[Serializable]
public class SaveBedNpcSlot
{
	public int NTIdentiyIDBed;

	public int Index;
}
