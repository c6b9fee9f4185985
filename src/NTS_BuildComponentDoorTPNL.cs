/// <summary>
/// Pairs a component identity with an unsigned 32-bit TPNL value.
/// </summary>
public struct NTS_BuildComponentDoorTPNL
{
	public int NTIdentityIDBuildComponent;

	public uint TPNL;
}
