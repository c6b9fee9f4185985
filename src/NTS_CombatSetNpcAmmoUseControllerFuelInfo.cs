/// <summary>
/// Carries a timestamped npc identity with an active flag and a current float value.
/// </summary>
public struct NTS_CombatSetNpcAmmoUseControllerFuelInfo
{
	public long TimeStamp;

	public int NTIdentityNpc;

	public bool IsActive;

	public float CurrentValue;
}
