/*
 * Serializable status settings for one NPC identity: three float health thresholds for staying in
 * bed (injury, disease, poisoning), radiation and medicine-level flags, meal-level flags, food
 * focus and a cannibal focus flag.
 */
using System;

[Serializable]
public struct NTS_StateUpdateNpcStatusSettings
{
	public int NTIdentityIDNpc;

	public float StayInBedUntilInjuryHealthOver;

	public float StayInBedUntilDiseaseHealthOver;

	public float StayInBedUntilPoisoningHealthOver;

	public bool IsMedicateRadiation;

	public bool MedicinLevelAllowed0;

	public bool MedicinLevelAllowed1;

	public bool MedicinLevelAllowed2;

	public bool MealLevelAllowed0;

	public bool MealLevelAllowed1;

	public bool MealLevelAllowed2;

	public byte FoodFocus;

	public bool FoodFocusCannibal;
}
