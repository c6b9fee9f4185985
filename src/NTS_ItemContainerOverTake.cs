/// <summary>
/// TypeInvalid is a byte, sent together with IsValid.
/// </summary>
public struct NTS_ItemContainerOverTake
{
	public int OwnerID;

	public int NTIdentidyItemContainer;

	public bool IsValid;

	public byte TypeInvalid;
}
