/// <summary>
/// Holds a component identity, generation index, and cooling and alarm flags, with no timestamp.
/// </summary>
public struct NTS_StateUpdateBuildComponentReactorComponent
{
	public int NTIdentityIDBuildComponent;

	public int GenerationIndex;

	public bool IsCoolingOn;

	public bool IsAlarmOn;
}
