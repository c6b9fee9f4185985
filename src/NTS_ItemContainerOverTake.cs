/// <summary>
/// Holds owner, container, IsValid and a TypeInvalid byte; the constants name byte values 0, 1 and
/// 2.
/// </summary>
public struct NTS_ItemContainerOverTake
{
	public const byte TYPE_INVALID_NOT_EXISTING = 0;
	public const byte TYPE_INVALID_WRONG_OWNER = 1;
	public const byte TYPE_INVALID_LOCKED = 2;

	public int OwnerID;

	public int NTIdentidyItemContainer;

	public bool IsValid;

	public byte TypeInvalid;
}
