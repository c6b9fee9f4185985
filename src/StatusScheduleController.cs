/*
 * Holds a creature's daily routine as 24 hourly entries of four activity kinds, built from
 * creature info, saved to and restored from a byte array, overwritten from a network message or
 * byte list, and queried for the current hour. Static helpers step through the kinds in a fixed
 * cycle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StatusScheduleController
{
	public enum HOUR_TYPE
	{
		WORK,
		SLEEP,
		EAT,
		FREETIME
	}

	public CreatureStatusController StatusController;
	/// <summary>
	/// Starts empty with capacity 24; Init fills it, while Load, SetHourType and
	/// SetHourTypesFromNTS index existing entries and so need Init to have run first.
	/// </summary>
	public List<HOUR_TYPE> HourTypes = new List<HOUR_TYPE>(24);

	public StatusScheduleController() {}

	public void Init(CreatureStatusController statusController, PSICreatureStatusInfo psi)
	{
		this.StatusController = statusController;
		for (int i = 0; i < 24; i++)
		{
			HourTypes.Add((HOUR_TYPE)psi.Schedules[i]);
		}
	}

	public void Load(SaveStatusScheduleController save)
	{
		for (int i = 0; i < save.HourTypes.Length; i++)
		{
			HourTypes[i] = (HOUR_TYPE)save.HourTypes[i];
		}
	}

	public SaveStatusScheduleController Save()
	{
		SaveStatusScheduleController save = new SaveStatusScheduleController();
		save.HourTypes = new byte[HourTypes.Count];
		for (int i = 0; i < HourTypes.Count; i++)
		{
			// Each kind is stored as its enum value, WORK as 0 up to FREETIME as 3.
			save.HourTypes[i] = (byte)HourTypes[i];
		}
		return save;
	}

	public void SetHourType(int index, HOUR_TYPE hourType)
	{
		HourTypes[index] = hourType;
	}

	public void SetHourTypesFromNTS(NTS_StateUpdateNpcSchedule nts)
	{
		for (int i = 0; i < nts.HourTypes.Length; i++)
		{
			HourTypes[i] = (HOUR_TYPE)nts.HourTypes[i];
		}
	}

	public void SetHourTypes(List<byte> types)
	{
        // Stops at the shorter of the two lists, so extra bytes are ignored and missing ones leave
        // those hours unchanged.
        for (int i = 0; i < HourTypes.Count && i < types.Count; i++)
		{
			HourTypes[i] = (HOUR_TYPE)types[i];
		}
	}

	public static HOUR_TYPE GetNextHourType(HOUR_TYPE hourType)
	{
		if (hourType == HOUR_TYPE.WORK)
		{
			hourType = HOUR_TYPE.SLEEP;
		}
		else if (hourType == HOUR_TYPE.SLEEP)
		{
			hourType = HOUR_TYPE.EAT;
		}
		else if (hourType == HOUR_TYPE.EAT)
		{
			hourType = HOUR_TYPE.FREETIME;
		}
		else if (hourType == HOUR_TYPE.FREETIME)
		{
			hourType = HOUR_TYPE.WORK;
		}
		// Cycle is WORK, SLEEP, EAT, FREETIME, back to WORK; GetPrevHourType walks it backwards.
		return hourType;
	}

	public static HOUR_TYPE GetPrevHourType(HOUR_TYPE hourType)
	{
		if (hourType == HOUR_TYPE.WORK)
		{
			hourType = HOUR_TYPE.FREETIME;
		}
		else if (hourType == HOUR_TYPE.FREETIME)
		{
			hourType = HOUR_TYPE.EAT;
		}
		else if (hourType == HOUR_TYPE.SLEEP)
		{
			hourType = HOUR_TYPE.WORK;
		}
		else if (hourType == HOUR_TYPE.EAT)
		{
			hourType = HOUR_TYPE.SLEEP;
		}
		return hourType;
	}

	public HOUR_TYPE GetHourTypeAtTimeStamp(long timeStamp)
	{
		int nowHour = NTTimeManager.GetHour();
		// Index comes from NTTimeManager.GetHour(), so that hour must fall within the 24 entries.
		return this.HourTypes[nowHour];
	}

	public static HOUR_TYPE GetItemHourTypeAtTimeStamp(ItemCreature item, long timeStamp)
	{
		int nowHour = NTTimeManager.GetHour();
		return (HOUR_TYPE)item.PSICreatureStatusInfo.Schedules[nowHour];
	}
}
