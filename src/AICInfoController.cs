/*
 * Reports to AIFactionManager.TryAddFRHospitableServer how many of an NPC group's members slept in
 * a guest bed, together with the count given at Init. The report is sent at most once per Init or
 * Load.
 */
using UnityEngine;

public class AICInfoController
{
	public bool IsHospitableInit = false;
	public int NpcsHospitableMax = 0;
	public int NpcsHospitableOnLeaveMap = 0;

	public AICInfoController()
	{
	}

	public void Init(AINpcGroupStatusInfo a, int npcsHospitableCount)
	{
		if (a.IsTriggerHospitableFREnabled)
		{
			IsHospitableInit = true;
			NpcsHospitableMax = npcsHospitableCount;
		}
	}

	public void Load(SaveAICInfoController save)
	{
		IsHospitableInit = save.IsHospitableInit;
		NpcsHospitableMax = save.NpcsHospitableMax;
		NpcsHospitableOnLeaveMap = save.NpcsHospitableOnLeaveMap;
	}

	public SaveAICInfoController Save()
	{
		var data = new SaveAICInfoController()
		{
			IsHospitableInit = IsHospitableInit,
			NpcsHospitableMax = NpcsHospitableMax,
			NpcsHospitableOnLeaveMap = NpcsHospitableOnLeaveMap
		};
		return data;
	}

	public void TryExecute(AIControllerNpcGroup aiController, bool isIgnoreHospitable = false)
	{
		// Passing isIgnoreHospitable skips the report but leaves the flag set, so a later call can
		// still send it.
		if (!isIgnoreHospitable && IsHospitableInit)
		{
			int numberNpcsAlive = 0;

			foreach (Npc npc in aiController.Npcs)
			{
				// Counts members that are not destroyed and have slept in a guest bed.
				if (!npc.NpcStatusController.IsDestroyed && npc.NpcStatusController.IsSleptInGuestBed())
				{
					numberNpcsAlive++;
				}
			}

			AIFactionManager.TryAddFRHospitableServer(aiController.GetAIPlayerIDThis(), aiController.GetAIPlayerIDTarget(), NpcsHospitableMax, numberNpcsAlive);
			IsHospitableInit = false;
		}
	}
}
