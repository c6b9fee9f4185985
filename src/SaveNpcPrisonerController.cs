/*
 * Saves a prisoner's state: imprisonment time and flag, five check timers, morale, current and
 * last owner IDs, medicine and meal permissions per level, feeding and medication switches, a food
 * focus byte, two food time slots, the interaction type, a broken-will flag with its timer and a
 * sold-to-traders flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcPrisonerController
{
	/// <summary>
	/// One feeding slot: execute and executed flags, an enabled flag defaulting to true and its
	/// hour types.
	/// </summary>
	[Serializable]
	public class SaveFoodTimeSlot
	{
		public bool IsToExecute;

		public bool HasBeenExecuted;

		public bool IsEnabled = true;

		/// <summary>
		/// Created with capacity 24 but no elements, so Count is 0 until hour types are added.
		/// </summary>
		public List<StatusScheduleController.HOUR_TYPE> HourTypes = new List<StatusScheduleController.HOUR_TYPE>(24);
	}

	public long TimeStampImprisoned;

	public bool IsImprisoned;

    /// <summary>
    /// These five expire timers are all created with the object.
    /// </summary>
    public SaveNTTimerExpire NTTimerExpireNextInteraction = new SaveNTTimerExpire();

    public SaveNTTimerExpire NTTimerExpireCheckRunAway = new SaveNTTimerExpire();

    public SaveNTTimerExpire NTTimerExpireCheckBreakOut = new SaveNTTimerExpire();

    public SaveNTTimerExpire NTTimerExpireCheckWeaponFound = new SaveNTTimerExpire();

    public SaveNTTimerExpire NTTimerExpireResetMorale = new SaveNTTimerExpire();

    /// <summary>
    /// Morale starts at 50.
    /// </summary>
    public float CurrentMorale = 50f;

	/// <summary>
	/// Both owner IDs default to -2, not 0 or -1.
	/// </summary>
	public int AIPlayerOwnerPrisonerID = -2;

	public int AIPlayerOwnerLastPrisonerID = -2;

	public bool IsMedicateRadiation;

	/// <summary>
	/// Level 0 of medicine and of meals starts allowed; levels 1 and 2 start disallowed.
	/// </summary>
	public bool MedicinLevelAllowed0 = true;

	public bool MedicinLevelAllowed1;

	public bool MedicinLevelAllowed2;

	public bool MealLevelAllowed0 = true;

	public bool MealLevelAllowed1;

	public bool MealLevelAllowed2;

	/// <summary>
	/// Medication and feeding both start enabled.
	/// </summary>
	public bool IsToMedicate = true;

	public bool IsToFeed = true;

	public byte FoodFocus;

	/// <summary>
	/// Two separate food time slots, both created with the object.
	/// </summary>
	public SaveFoodTimeSlot FoodTimeSlot0 = new SaveFoodTimeSlot();

	public SaveFoodTimeSlot FoodTimeSlot1 = new SaveFoodTimeSlot();

	public AIPrisonManager.INTERACT_TYPE InteractType;

	public bool IsWillBroken;

	public bool IsSoldToNpcTraders;

    public SaveNTTimerExpire NTTimerExpireWillBroken = new SaveNTTimerExpire();
}
