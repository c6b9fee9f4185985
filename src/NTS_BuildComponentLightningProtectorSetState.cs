/// <summary>
/// Holds a component identity and whether it is connected with the power system.
/// </summary>
public struct NTS_BuildComponentLightningProtectorSetState
{
	public int NTIdentityIDBuildComponent;

	public bool IsConnectedWithPowerSystem;
}
