/*
 * Holds schedule hour types as a byte array of length 24, zero-filled on construction.
 */
using System;

[Serializable]
public class SaveStatusScheduleController
{
	public byte[] HourTypes = new byte[24];
}
