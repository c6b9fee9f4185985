/// <summary>
/// Has the same fields as NTS_BuildComponentDoorTPNL: identity and unsigned TPNL.
/// </summary>
public struct NTS_StateUpdateBuildDoorTPNL
{
	public int NTIdentityIDBuildComponent;

	public uint TPNL;
}
