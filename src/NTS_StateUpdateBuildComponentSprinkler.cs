/// <summary>
/// Pairs a component identity with an integer SprinkleTime, two fields.
/// </summary>
public struct NTS_StateUpdateBuildComponentSprinkler
{
	public int NTIdentityIDBuildComponent;

	public int SprinkleTime;
}
