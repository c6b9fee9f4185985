/// <summary>
/// Holds a timestamp and an integer Seed, nothing else.
/// </summary>
public struct NTS_RecheckAITechKeys
{
	public long TimeStamp;

	public int Seed;
}
