/*
 * Stores artillery orientation as plain serializable fields: last, current and next values for Y
 * rotation, X rotation, speed and fine tuning, plus long durations and timestamps.
 */
using System;

[Serializable]
public class SaveArtilleryOrientationController
{
	public float LastYRotation;

	public float LastXRotation;

	public float LastSpeed;

	public float LastFineTuning;

	public float CurrentYRotation;

	public float CurrentXRotation;

	public float CurrentSpeed;

	public float CurrentFineTuning;

	public float NextYRotation;

	public float NextXRotation;

	public float NextSpeed;

	public float NextFineTuning;

	public long TimeRotation;

	public long TimeDistance;

	public long TimeFineTuning;

	public long TimeStampStart;

	public long TimeStampStopped;

	public bool IsFinished;

	public bool IsActive;
}
