/*
 * Expiring SR; its RSValue sits beside a TimeStampStart defaulting to -1 and a recover timestamp.
 */
using System;

[Serializable]
public class SaveSRExpire : SaveSRBase
{
	public int RSValue;

	public long TimeStampStart = -1L;

	public long TimeStampRecover;
}
