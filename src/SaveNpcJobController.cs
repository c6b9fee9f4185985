/*
 * Saves an NPC's job setup: the selection type, and per-job priority, on flag, talent and skill
 * relation. It also holds sub-job sections for doctor and prison guard and the player-command
 * expiry timer.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcJobController
{
	[Serializable]
	public class SaveNpcJobSection
	{
		/// <summary>
		/// Priority and TalentLevel are bytes, so each holds 0 to 255.
		/// </summary>
		public byte Priority;
		public bool IsOn;
		public byte TalentLevel;
		public float SkillRelationValue;
	}

	[Serializable]
	public class SaveNpcSubJobSection
	{
		public byte Priority;
		public bool IsOn;
	}

	public NpcJobManager.JOB_SELECTION_TYPE JobSelectionType;
	/// <summary>
	/// Job sections start as an empty array and the sub-job lists as empty lists, so none of them
	/// is null on a new record.
	/// </summary>
	public SaveNpcJobController.SaveNpcJobSection[] SaveNpcJobSections = new SaveNpcJobController.SaveNpcJobSection[0];
	public List<SaveNpcJobController.SaveNpcSubJobSection> SaveNpcSubJobSectionsDoctor = new List<SaveNpcJobController.SaveNpcSubJobSection>();
	public List<SaveNpcJobController.SaveNpcSubJobSection> SaveNpcSubJobSectionsPrisonGuard = new List<SaveNpcJobController.SaveNpcSubJobSection>();
	public SaveNTTimerExpire NTTimerExpirePlayerCommand = new SaveNTTimerExpire();
}
