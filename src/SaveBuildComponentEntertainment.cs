/*
 * Serializable entertainment state split into three nested records, one each for the card game,
 * the billiard game and game events, all created on construction.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentEntertainment : SaveBuildComponent
{
	public SaveBuildComponentEntertainment.SaveCardGameController CardGameController = new SaveBuildComponentEntertainment.SaveCardGameController();

	public SaveBuildComponentEntertainment.SaveBilliardGameController BilliardGameController = new SaveBuildComponentEntertainment.SaveBilliardGameController();

	public SaveBuildComponentEntertainment.SaveGameEventController GameEventController = new SaveBuildComponentEntertainment.SaveGameEventController();

	/// <summary>
	/// Game event state: flags, event item ID, block time and two cooldown timers, one for spawning
	/// events and one for blocking by an event.
	/// </summary>
	[Serializable]
	public class SaveGameEventController
	{
		public bool IsActive;

		public bool IsInit;

		public bool IsBlocked;

		public int EventItemID;

		public float EventBlockTime;

		public SaveNTTimerCoolDown NTTimerSpawnEvent = new SaveNTTimerCoolDown();

		public SaveNTTimerCoolDown NTTimerBlockedByEvent = new SaveNTTimerCoolDown();
	}

	/// <summary>
	/// Card game state: the current game index and whether the mesh is disabled.
	/// </summary>
	[Serializable]
	public class SaveCardGameController
	{
		public int CurrentCardGameIndex;

		public bool IsMeshDisabled;
	}

	[Serializable]
	public class SaveBilliardGameController
	{
		public bool IsActive;

		public int CurrentPlayerIndex;

		public bool isMadePreAnimAction;

		public SaveNTTimerCoolDown NTTimerNextTurn = new SaveNTTimerCoolDown();

		/// <summary>
		/// Starts at -1 on a new instance, while the other int fields start at 0.
		/// </summary>
		public int LastAnimIndex = -1;

		public List<int> CurrentMeshIndices = new List<int>();
	}
}
