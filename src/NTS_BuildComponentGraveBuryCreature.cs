/// <summary>
/// Holds only a timestamp and a build component identity, nothing else.
/// </summary>
public struct NTS_BuildComponentGraveBuryCreature
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;
}
