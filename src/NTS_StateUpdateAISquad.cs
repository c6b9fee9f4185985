/// <summary>
/// Holds a squad ID, a Name string and an array of creature identities.
/// </summary>
public struct NTS_StateUpdateAISquad
{
	public int ID;

	public string Name;

	public int[] NTIdentityIDsCreatures;
}
