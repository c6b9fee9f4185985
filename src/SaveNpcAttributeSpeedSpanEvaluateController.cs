/*
 * Holds one evaluated span: start and end timestamps, the stored value and a used flag.
 */
using System;

[Serializable]
public class SaveNpcAttributeSpeedSpanEvaluateController
{
	public long TimeStampSafedStart;

	public long TimeStampSafedEnd;

	public float ValueSafed;

	public bool IsUsed;
}
