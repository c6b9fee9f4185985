/// <summary>
/// Holds a single byte Value and no other field.
/// </summary>
public struct NTS_StateUpdateNpcJobSectionType
{
	public byte Value;
}
