/// <summary>
/// Holds a component identity with allied trade and allied offers permission flags.
/// </summary>
public struct NTS_StateUpdateBuildComponentInteraction
{
	public int NTIdentityIDBuildComponent;

	public bool IsAlliedAllowedTrade;

	public bool IsAlliedAllowedOffers;
}
