/// <summary>
/// Wraps one array of NTS_StateUpdateAIPrisonGuardInfo entries, which is null unless assigned.
/// </summary>
public struct NTS_StateUpdateAIPrisonManagerGU
{
	public NTS_StateUpdateAIPrisonGuardInfo[] NTS_StateUpdateAIPrisonGuardInfos;
}
