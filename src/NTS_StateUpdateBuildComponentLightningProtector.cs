/// <summary>
/// Has the same two fields as NTS_BuildComponentLightningProtectorSetState: identity and power
/// flag.
/// </summary>
public struct NTS_StateUpdateBuildComponentLightningProtector
{
	public int NTIdentityIDBuildComponent;

	public bool IsConnectedWithPowerSystem;
}
