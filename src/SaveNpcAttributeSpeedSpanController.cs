/*
 * Lists speed sync entries, each holding a timestamp, a speed modifier and a value; the array
 * starts with zero length.
 */
using System;

[Serializable]
public class SaveNpcAttributeSpeedSpanController
{
	[Serializable]
	public class SaveSpeedSyncEntry
	{
		public long TimeStamp;

		public float SpeedModifier;

		public float Value;
	}

	public SaveNpcAttributeSpeedSpanController.SaveSpeedSyncEntry[] SaveSpeedSyncEntries = new SaveNpcAttributeSpeedSpanController.SaveSpeedSyncEntry[0];
}
