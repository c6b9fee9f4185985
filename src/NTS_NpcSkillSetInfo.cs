/// <summary>
/// Holds an integer Value, a byte TalentLevel and a byte array of Types.
/// </summary>
public struct NTS_NpcSkillSetInfo
{
	public int Value;

	public byte TalentLevel;

	public byte[] Types;
}
