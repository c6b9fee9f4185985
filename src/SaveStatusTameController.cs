/*
 * Saves taming state: init, pet, lured, cage-lock and sell flags, two interaction timers, a last
 * pet time, cage and event links, per-player trust entries, feed units, owner and owned animals,
 * and a feed timer.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveStatusTameController
{
	/// <summary>
	/// Trust record for one AI player; AIPlayerID defaults to -1.
	/// </summary>
	[Serializable]
	public class SaveAIPlayerTrustInfo
	{
		public int AIPlayerID = -1;

		public float CurrentTrustValue;

		public float CurrentActionPoints;
	}

	public bool IsInit;

	public bool IsPet;

	public bool IsLured;

	public bool IsCageLocked;

	public bool IsSellItem;

    /// <summary>
    /// These timers and the feed timer below are created with the object.
    /// </summary>
    public SaveNTTimerExpire NTTimerNextTameInteraction = new SaveNTTimerExpire();

    public SaveNTTimerExpire NTTimerNextOwnerSwitch = new SaveNTTimerExpire();

    public long TimeStampLastGotPetAnimal;

	/// <summary>
	/// Cage ID, event ID and NpcOwner all default to -1 rather than 0.
	/// </summary>
	public int BuildComponentCageID = -1;

	public int LinkedAIEventID = -1;

	public List<SaveAIPlayerTrustInfo> AIPlayerTrustInfos = new List<SaveAIPlayerTrustInfo>();

	public int LastUnitsAnimalFeed;

	public int NpcOwner = -1;

	public List<int> AnimalsOwn = new List<int>();

	public SaveNTTimerExpire NTTimerNextAnimalFeed = new SaveNTTimerExpire();
}
