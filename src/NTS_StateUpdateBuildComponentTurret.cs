/// <summary>
/// Has the same identity and four search flags as NTS_BuildComponentTurretSetState.
/// </summary>
public struct NTS_StateUpdateBuildComponentTurret
{
	public int NTIdentityIDBuildComponent;

	public bool IsSearchNpcsMain;

	public bool IsSearchNpcsHostile;

	public bool IsSearchAnimalMain;

	public bool IsSearchAnimalsHostile;
}
