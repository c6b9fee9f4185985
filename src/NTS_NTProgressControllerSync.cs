/// <summary>
/// Holds an object identity, timestamp, byte ObjectType, float Value, bool Type and FailChance.
/// </summary>
public struct NTS_NTProgressControllerSync
{
	public int NTIdentidyIDObject;

	public long TimeStamp;

	public byte ObjectType;

	public float Value;

	public bool Type;

	public float FailChance;
}
