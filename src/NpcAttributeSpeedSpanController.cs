/*
 * Keeps a timeline of speed multipliers and averages them over a time window, weighting each
 * multiplier by how long it was in effect. Entry 0 is a base entry at time 0 that holds the
 * multiplier in effect before every later entry. AddSpeedSyncEntry appends a new entry only when
 * the multiplier changes. CheckReset folds entries older than the reset span into the base entry
 * so the list stays short. Save and Load copy the entries to and from a save object.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcAttributeSpeedSpanController
{
	/// <summary>
	/// Age in timestamp units past which CheckReset folds an entry into the base entry.
	/// </summary>
	private const long TIME_RESET = 10000;

	struct SpeedSyncEntry
	{
        public long TimeStamp;
		public float SpeedModifier;
		public float Value;
	}

	/// <summary>
	/// Kept in ascending timestamp order because entries are only appended. GetValueInTimeRange
	/// depends on this order to find where each segment ends.
	/// </summary>
	List<SpeedSyncEntry> SpeedSyncEntries = new List<SpeedSyncEntry>();

    public NpcAttributeSpeedSpanController()
    {
		SpeedSyncEntries.Add(new SpeedSyncEntry { TimeStamp = 0, SpeedModifier = 1.0f});
    }

    public void CheckReset(long timeStamp)
	{
		// Only the base entry is present, so there is nothing to fold.
		if (SpeedSyncEntries.Count == 1)
		{
			return;
		}

        long shiftedStart = timeStamp - TIME_RESET;

		// Starts at 1 so the base entry itself is never removed. Each folded entry overwrites the
		// base modifier, so the newest folded one is what remains. The base timestamp stays 0.
		for(int i = 1; i < SpeedSyncEntries.Count; i++)
		{
			if(SpeedSyncEntries[i].TimeStamp < shiftedStart)
			{
				SpeedSyncEntry newFirstEntry = SpeedSyncEntries[0];
				newFirstEntry.SpeedModifier = SpeedSyncEntries[i].SpeedModifier;
				SpeedSyncEntries[0] = newFirstEntry;
				SpeedSyncEntries.RemoveAt(i);
				// RemoveAt shifts the later entries down, so the same index is checked again.
				i--;
			}
		}
	}

    public void AddSpeedSyncEntry(long timeStamp, float multiplier)
    {
		// A repeated multiplier would only add a segment with the same value, so it is skipped.
		if (GetLastRunSpeedEntry() == multiplier) 
		{
			return;
		}

		SpeedSyncEntries.Add(new SpeedSyncEntry { TimeStamp = timeStamp, SpeedModifier = multiplier});
	}

    /// <summary>
    /// Each entry's segment runs until the next entry's timestamp, and the last entry's segment
    /// runs until end. Example: with entries 0→1.0 and 100→2.0 and the range 50..150, the sum is
    /// 50/100*1.0 + 50/100*2.0 = 1.5.
    /// </summary>
    public float GetValueInTimeRange(long start, long end)
    {
		long duration = end - start;

		long cachedStart = start;

		// An empty range returns the base entry's modifier, not the last entry's.
		if (SpeedSyncEntries.Count == 1 || duration == 0)
        {
			return SpeedSyncEntries[0].SpeedModifier;
        }

        float sum = 0.0f;

        for (int i = 0; i < SpeedSyncEntries.Count; i++)
        {

            long curStamp = SpeedSyncEntries[i].TimeStamp;
			long nextStamp = (i == SpeedSyncEntries.Count - 1 ? end : SpeedSyncEntries[i + 1].TimeStamp);

            long tStart = 0;
            long tEnd = 0;


			// Segments that end before start, or begin after end, add nothing.
			if (start>nextStamp || curStamp>end)
			{
				continue;
			}

            if (start>curStamp)
            {
                tStart = start;
            }
            else
            {
                tStart = curStamp;
            }

            if (end<nextStamp)
            {
                tEnd = end;
            }
            else
            {
                tEnd = nextStamp;
            }


            sum += (((float)(tEnd - tStart) / (float)duration) * SpeedSyncEntries[i].SpeedModifier);
        }

        return sum;
    }

	/// <summary>
	/// Replaces the whole list. The save must hold at least one entry, because the other methods
	/// index entry 0 and the last entry.
	/// </summary>
	public void Load(SaveNpcAttributeSpeedSpanController save)
	{
		SpeedSyncEntries.Clear();

		for (int i = 0; i < save.SaveSpeedSyncEntries.Length; i++)
		{
			SpeedSyncEntries.Add(new SpeedSyncEntry
			{
				Value = save.SaveSpeedSyncEntries[i].Value,
				TimeStamp = save.SaveSpeedSyncEntries[i].TimeStamp,
				SpeedModifier = save.SaveSpeedSyncEntries[i].SpeedModifier
			});
		}
	}

	public SaveNpcAttributeSpeedSpanController Save()
	{
		SaveNpcAttributeSpeedSpanController save = new SaveNpcAttributeSpeedSpanController
		{
			SaveSpeedSyncEntries = new SaveNpcAttributeSpeedSpanController.SaveSpeedSyncEntry[SpeedSyncEntries.Count]
		};

		for (int i = 0; i < SpeedSyncEntries.Count; i++)
		{
			save.SaveSpeedSyncEntries[i] = new SaveNpcAttributeSpeedSpanController.SaveSpeedSyncEntry
			{
				Value = SpeedSyncEntries[i].Value,
				TimeStamp = SpeedSyncEntries[i].TimeStamp,
				SpeedModifier = SpeedSyncEntries[i].SpeedModifier
			};
		}

		return save;
	}

	public float GetLastRunSpeedEntry()
	{
		return SpeedSyncEntries[SpeedSyncEntries.Count - 1].SpeedModifier;
	}
}
