/// <summary>
/// Holds an npc identity with an IsEnabled flag; it is the element of
/// NTS_StateUpdateAIPrisonManagerGU arrays.
/// </summary>
public struct NTS_StateUpdateAIPrisonGuardInfo
{
	public int NTIDNpc;

	public bool IsEnabled;
}
