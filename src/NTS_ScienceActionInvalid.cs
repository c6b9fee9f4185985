/// <summary>
/// Pairs an OwnerID with an integer Reason, two public fields.
/// </summary>
public struct NTS_ScienceActionInvalid
{
	public int OwnerID;

	public int Reason;
}
