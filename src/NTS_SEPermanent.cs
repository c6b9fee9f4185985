/// <summary>
/// Holds an object identity, SEID, item ID and a byte State, with no timestamp.
/// </summary>
public struct NTS_SEPermanent
{
	public int NTIdentityIDObject;

	public int SEID;

	public int ItemID;

	public byte State;
}
