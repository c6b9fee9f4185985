/// <summary>
/// Pairs an integer identity with one JVF.INVALID enum value.
/// </summary>
public struct NTS_NpcJobInvalid
{
	public int NTIdentityID;

	public JVF.INVALID Invalid;
}
