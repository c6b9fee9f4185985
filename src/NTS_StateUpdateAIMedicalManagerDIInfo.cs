/// <summary>
/// Holds a byte DiplomacyType, a float Range and an IsAllowed flag, three fields.
/// </summary>
public struct NTS_StateUpdateAIMedicalManagerDIInfo
{
	public byte DiplomacyType;

	public float Range;

	public bool IsAllowed;
}
