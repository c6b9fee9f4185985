/// <summary>
/// Carries a timestamped blocked flag and a float Time for one build component.
/// </summary>
public struct NTS_BuildComponentEntertainmentSetBlocked
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public bool IsBlocked;

	public float Time;
}
