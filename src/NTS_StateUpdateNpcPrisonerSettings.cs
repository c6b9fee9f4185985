/*
 * Serializable per-NPC record keyed by an int identity: allowed flags for three medicine levels
 * and three meal levels, a food focus byte, two food-time slots with enable flags and byte
 * indices, medicate and feed flags, and an interaction type.
 */
using System;

[Serializable]
public struct NTS_StateUpdateNpcPrisonerSettings
{
	public int NTIdentityIDNpc;

	public bool IsMedicateRadiation;

	public bool MedicinLevelAllowed0;

	public bool MedicinLevelAllowed1;

	public bool MedicinLevelAllowed2;

	public bool MealLevelAllowed0;

	public bool MealLevelAllowed1;

	public bool MealLevelAllowed2;

	public byte FoodFocus;

	public bool FoodTime0Enabled;

	public bool FoodTime1Enabled;

	public byte FoodTime0Index;

	public byte FoodTime1Index;

	public bool IsToMedicate;

	public bool IsToFeed;

	public byte InteractionType;
}
