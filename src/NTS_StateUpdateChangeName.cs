/// <summary>
/// Holds an identity, first and last names and a byte Type; the nested TYPE enum has DEFAULT and
/// COLONYNAME.
/// </summary>
public struct NTS_StateUpdateChangeName
{
	public enum TYPE
	{
		DEFAULT,

		COLONYNAME
	}

	public int NTIdentityID;

	public string FirstName;

	public string LastName;

	public byte Type;
}
