/// <summary>
/// Holds a component identity and four search flags: npcs and animals, main and hostile.
/// </summary>
public struct NTS_BuildComponentTurretSetState
{
	public int NTIdentityIDBuildComponent;

	public bool IsSearchNpcsMain;

	public bool IsSearchNpcsHostile;

	public bool IsSearchAnimalMain;

	public bool IsSearchAnimalsHostile;
}
