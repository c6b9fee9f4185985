/*
 * Keeps a running average of NPC speed from a start time. It does this by caching the average up
 * to a saved end time and blending that cache with a fresh average from
 * NpcAttributeSpeedSpanController for the time after it. ReInit opens a new window at one
 * timestamp. CheckReset moves the cached end forward in steps of 5000 so that the fresh part stays
 * short. Save and Load persist these four fields.
 */
using UnityEngine;

public class NpcAttributeSpeedSpanEvaluateController
{
	const long TIME_RESET = 5000;

	public long TimeStampSafedStart;
	public long TimeStampSafedEnd;
	public float ValueSafed;
	public bool IsUsed;

	public NpcAttributeSpeedSpanEvaluateController()
    {
        
    }

    public void ReInit(long timeStamp)
    {
        TimeStampSafedStart = timeStamp;
        TimeStampSafedEnd = timeStamp;
        ValueSafed = 0.0f;
        IsUsed = true;
    }

	public void Load(SaveNpcAttributeSpeedSpanEvaluateController save)
	{
		TimeStampSafedStart = save.TimeStampSafedStart;
		TimeStampSafedEnd = save.TimeStampSafedEnd;
		ValueSafed = save.ValueSafed;
		IsUsed = save.IsUsed;
	}

	public SaveNpcAttributeSpeedSpanEvaluateController Save()
	{
		return new SaveNpcAttributeSpeedSpanEvaluateController
		{
			TimeStampSafedStart = TimeStampSafedStart,
			TimeStampSafedEnd = TimeStampSafedEnd,
			ValueSafed = ValueSafed,
			IsUsed = IsUsed
		};
	}

	/// <summary>
	/// Advances the cache by at most one step per call, even when far more time has passed. The
	/// value is evaluated at the new end before TimeStampSafedEnd is moved, so the cache covers
	/// start..new end.
	/// </summary>
	public void CheckReset(NpcAttributeSpeedSpanController n, long timeStamp)
    {
        long shiftedStart = timeStamp - TIME_RESET;

        if (shiftedStart > TimeStampSafedEnd)
        {
            ValueSafed = EvaluateSpeed(n, TimeStampSafedEnd + TIME_RESET);
            TimeStampSafedEnd += TIME_RESET;
        }
    }

    /// <summary>
    /// Example: start 0, cached end 5000, ValueSafed 1.0, timeStamp 7500, and a fresh average of
    /// 2.0 give 1.0*5000/7500 + 2.0*2500/7500 ≈ 1.33.
    /// </summary>
    public float EvaluateSpeed(NpcAttributeSpeedSpanController n, long timeStamp)
    {
        long durationComplete = timeStamp - TimeStampSafedStart;
        long durationCache = TimeStampSafedEnd - TimeStampSafedStart;
        long durationRest = timeStamp - TimeStampSafedEnd;

		float restValue = n.GetValueInTimeRange(TimeStampSafedEnd, timeStamp);

		if (durationComplete != 0)
		{
			restValue = (ValueSafed * ((float)durationCache / durationComplete)) +
                                   (restValue * ((float)durationRest / durationComplete));
		}
        else
		{
			// A zero-length window has nothing to average, so the cached value is returned; right
			// after ReInit that value is 0.
			restValue = ValueSafed;
		}

        return restValue;
    }

    public void Clear()
    {
        TimeStampSafedStart = 0;
        TimeStampSafedEnd = 0;
        ValueSafed = 0.0f;
        IsUsed = false;
    }
}
