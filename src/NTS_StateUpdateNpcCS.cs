/// <summary>
/// Holds an npc identity with six bool flags, from IsTryPetAnimals to IsPetDefendOnEnemiesInNear.
/// </summary>
public struct NTS_StateUpdateNpcCS
{
	public int NTIdentityIDNpc;

	public bool IsTryPetAnimals;

	public bool IsEquipLostWeapons;

	public bool IsAttackingAnimals;

	public bool IsAttackingOwnBCs;

	public bool IsPetFollowOwner;

	public bool IsPetDefendOnEnemiesInNear;
}
