/// <summary>
/// Holds an npc identity, byte SkillType and AttributeID, and a bool Value.
/// </summary>
public struct NTS_NpcSkillAttributeSet
{
	public int NTIdentityIDNpc;

	public byte SkillType;

	public byte AttributeID;

	public bool Value;
}
