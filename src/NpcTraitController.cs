/*
 * Holds trait-driven state for one NPC. This state covers speed modifiers for day, night and rain,
 * a science expiry timer, and medical supply amounts. It also records the mood entries that traits
 * add. Mood entries go through MoodManager and are tracked in SMIDsSave so they can be removed by
 * type and key. Save and Load persist the timer, its finished flag, the supplies and the mood
 * records. They do not persist the speed fields, MAX_CONSTRUCTIONS_FR_PER_BUILD or
 * PLANT_GROWTIME_MULTIPLIER.
 */
using System.Collections.Generic;

public class NpcTraitController
{
	public Npc Npc;
	public class SMSaveID
	{
		public TYPE Type;
		public int TraitID;
		public int ID;
	}
	public List<SMSaveID> SMIDsSave = new List<SMSaveID>();
	public enum TYPE
	{
		NULL,
		WEAPONS,
		SUPPLY,
		SCIENCE,
		ROOM_WANTED_WINDOWS,
		ROOM_ONLYWOOD,
		IS_RAINING,
		ANIMAL
	}
	public NTTimerExpire NTTimerExpireScience = new NTTimerExpire();
	public bool IsNTTimerExpireScienceFinished = false;

	public float CurrentMedicalSupplies = 0;
	public float WantMedicalSupplies = 0;

	public int MAX_CONSTRUCTIONS_FR_PER_BUILD = 1;
	public float PLANT_GROWTIME_MULTIPLIER = 1;

	public float TRAIT_DAYTIME_SPEED = 0;
	public float TRAIT_NIGHTTIME_SPEED = 0;
	public float TRAIT_RAINON_SPEED = 0;
	public float TRAIT_RAINOFF_SPEED = 0;
	/// <summary>
	/// True when either speed is nonzero, negative values included; for example, day 0 and night
	/// -0.2 give true.
	/// </summary>
	public bool IsInfluencedDayNight()
	{
		if (TRAIT_DAYTIME_SPEED == 0 && TRAIT_NIGHTTIME_SPEED == 0)
		{
			return false;
		}

		return true;
	}

	public bool IsInfluencedonRain()
	{
		if (TRAIT_RAINON_SPEED == 0 && TRAIT_RAINOFF_SPEED == 0)
		{
			return false;
		}

		return true;
	}

	public void Init(Npc npc) 
	{
		this.Npc = npc;
	} 
	
	/// <summary>
	/// SMIDsSave is appended to, not cleared, so call this on a fresh controller.
	/// </summary>
	public void Load(SaveNpcTraitController save)
	{ 
		NTTimerExpireScience.Load(save.NTTimerExpireScience); 
		IsNTTimerExpireScienceFinished = save.IsNTTimerExpireScienceFinished;
		CurrentMedicalSupplies = save.CurrentMedicalSupplies;
		WantMedicalSupplies = save.WantMedicalSupplies;

		foreach (SaveNpcTraitController.SaveSMIDSave sm in save.SaveSMIDSaves)
		{
			SMIDsSave.Add(new SMSaveID(){ID = sm.ID, TraitID = sm.TraitID, Type = sm.Type});
		}
	} 
	
	public SaveNpcTraitController Save() 
	{ 
		SaveNpcTraitController save = new SaveNpcTraitController();
		save.NTTimerExpireScience = NTTimerExpireScience.Save();
		save.IsNTTimerExpireScienceFinished = IsNTTimerExpireScienceFinished;
		save.CurrentMedicalSupplies = CurrentMedicalSupplies;
		save.WantMedicalSupplies = WantMedicalSupplies;

		foreach (SMSaveID sm in SMIDsSave)
		{
			save.SaveSMIDSaves.Add(new SaveNpcTraitController.SaveSMIDSave(){ID = sm.ID, TraitID = sm.TraitID, Type = sm.Type});
		}
		return save;
	}
	
	/// <summary>
	/// traitID is passed to MoodManager as the cause, but the record stores saveIDType in its
	/// TraitID field. RemoveAllSMsOfType matches on that stored value, so removal needs the same
	/// saveIDType, not the traitID. A return of -1 records nothing.
	/// </summary>
	public void TryAddSMWithType(TYPE type, int saveIDType, int smID, int traitID, long timeStamp, int moodValue = int.MinValue)
	{
		int idSM = MoodManager.TryADDSMSelf(Npc.NpcStatusController, smID, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, traitID, moodValue);
		if (idSM != -1)
		{
			SMIDsSave.Add(new SMSaveID(){Type = type, ID = idSM, TraitID = saveIDType});
		}
	} 
	
	/// <summary>
	/// The i-- re-checks the same index after RemoveAt shifts the remaining records down.
	/// </summary>
	public void RemoveAllSMsOfType(TYPE type, int saveIDType)
	{ 
		for (int i = 0; i < SMIDsSave.Count;i++)
		{
			if (SMIDsSave[i].Type == type && SMIDsSave[i].TraitID == saveIDType)
			{
				MoodManager.TryRemoveSMSelf(Npc.NpcStatusController, SMIDsSave[i].ID);
				SMIDsSave.RemoveAt(i);
				i--;
			}
		}
	} 
}
