/*
 * Saves trait state: a science expire timer with its finished flag, current and wanted medical
 * supplies, and entries tying a TYPE and trait ID to an ID.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcTraitController
{
	/// <summary>
	/// Nested separately from the expectation controller's type of the same name.
	/// </summary>
	[Serializable]
	public class SaveSMIDSave
	{
		public NpcTraitController.TYPE Type;

		public int TraitID;

		public int ID;
	}

	public bool IsNTTimerExpireScienceFinished;

	public float CurrentMedicalSupplies;

	public float WantMedicalSupplies;

	public List<SaveSMIDSave> SaveSMIDSaves = new List<SaveSMIDSave>();

	public SaveNTTimerExpire NTTimerExpireScience = new SaveNTTimerExpire();
}
