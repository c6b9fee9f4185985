/// <summary>
/// Carries a timestamped ReactorStateController.STATE value, pre-explosion and fuel rod change
/// flags, and an item resource.
/// </summary>
public struct NTS_BuildComponentReactorReactorStateUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public ReactorStateController.STATE State;

	public bool IsPreExplosion;

	public bool IsChangeFuelRod;

	public NTS_ItemUnitResource NTS_ItemUnitResource;
}
