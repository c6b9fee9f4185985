/*
 * Acts as a one-slot clipboard for an NPC's job settings or hourly schedule. Copy reads a living
 * Npc's job-section priorities and on/off flags, or its hour types, into a static snapshot and
 * records in Mode which kind it holds. Paste writes that snapshot onto another living Npc only
 * when the requested kind matches Mode, and Reset rebuilds defaults instead. After either write
 * the NPC is refreshed and a network state update keyed by its identity ID is queued, so a Copy
 * must come before any Paste of the same kind.
 */
using System;
using System.Collections.Generic;

public static class AICPF
{
	public enum MODE : int
	{
		NULL,
		NPC_JOBS,
		NPC_SCHEDULE
	}

	public class AICP_NpcJobs
	{
		public int NpcID;

		public List<byte> Priorities = new List<byte>();

		public List<bool> IsOn = new List<bool>();

		public AICP_NpcJobs()
		{
		}
	}

	public class AICP_NpcSchedule
	{
		public int NpcID;

		public List<int> HourTypes = new List<int>();

		public AICP_NpcSchedule()
		{
		}
	}

	/// <summary>
	/// Starts as NULL and is changed only by a successful Copy, so Paste does nothing until one has
	/// run. Copying one kind keeps the other snapshot but makes it unpasteable until it is copied
	/// again.
	/// </summary>
	public static MODE Mode = MODE.NULL;

	public static AICP_NpcJobs AICP_NpcJobsCP = new AICP_NpcJobs();

	public static AICP_NpcSchedule AICP_NpcScheduleCP = new AICP_NpcSchedule();

	public static void Copy(MODE mode, object linkedObject)
	{
		Npc npc = linkedObject as Npc;
		if (mode == MODE.NPC_JOBS)
		{
			if (npc == null || npc.NpcStatusController.IsDead())
			{
				return;
			}
			// A fresh snapshot is built and swapped in at the end, so later changes to the source
			// NPC do not reach the clipboard. Priorities and IsOn grow in step, one pair per job
			// section.
			AICP_NpcJobs aicp_NpcJobs = new AICP_NpcJobs();
			aicp_NpcJobs.NpcID = npc.NTIdentity.ID;
			foreach (NpcJobManager.NpcJobSection npcJobSection in npc.NpcJobController.NpcJobSections)
			{
				aicp_NpcJobs.Priorities.Add(npcJobSection.Priority);
				aicp_NpcJobs.IsOn.Add(npcJobSection.IsOn);
			}
			AICPF.AICP_NpcJobsCP = aicp_NpcJobs;
			AICPF.Mode = MODE.NPC_JOBS;
		}
		else if (mode == MODE.NPC_SCHEDULE)
		{
			if (npc == null || npc.NpcStatusController.IsDead())
			{
				return;
			}
			AICP_NpcSchedule aicp_NpcSchedule = new AICP_NpcSchedule();
			aicp_NpcSchedule.NpcID = npc.NTIdentity.ID;
			foreach (StatusScheduleController.HOUR_TYPE item in npc.NpcStatusController.StatusScheduleController.HourTypes)
			{
				// Each hour type is stored as an int here and cast back to HOUR_TYPE on Paste.
				aicp_NpcSchedule.HourTypes.Add((int)item);
			}
			AICPF.AICP_NpcScheduleCP = aicp_NpcSchedule;
			AICPF.Mode = MODE.NPC_SCHEDULE;
		}
	}

	public static void Paste(MODE mode, object linkedObject)
	{
		// A request for a kind other than the last one copied is ignored, and so is any request
		// while Mode is still NULL.
		if (AICPF.Mode != mode)
		{
			return;
		}
		Npc npc = linkedObject as Npc;
		if (mode == MODE.NPC_JOBS)
		{
			if (npc == null || npc.NpcStatusController.IsDead())
			{
				return;
			}
			// Entries are matched by position, so section i of the target receives the priority
			// and flag copied from section i of the source.
			for (int i = 0; i < AICPF.AICP_NpcJobsCP.Priorities.Count; i++)
			{
				npc.NpcJobController.NpcJobSections[i].Priority = AICPF.AICP_NpcJobsCP.Priorities[i];
				npc.NpcJobController.NpcJobSections[i].IsOn = AICPF.AICP_NpcJobsCP.IsOn[i];
			}
			npc.UpdateJobSections();
			// The network state is built from the controller after UpdateJobSections, so it
			// carries the values as they stand once refreshed.
			NTS_StateUpdateNpcJobSections ntstate = NTS_StateUpdateNpcJobSections.ConvertFrom(npc.NpcJobController);
			MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcJobSections.AddStateUpdate(npc.NTIdentity.ID, ntstate);
		}
		else if (mode == MODE.NPC_SCHEDULE)
		{
			if (npc == null || npc.NpcStatusController.IsDead())
			{
				return;
			}
			for (int j = 0; j < AICPF.AICP_NpcScheduleCP.HourTypes.Count; j++)
			{
				npc.NpcStatusController.StatusScheduleController.HourTypes[j] = (StatusScheduleController.HOUR_TYPE)AICPF.AICP_NpcScheduleCP.HourTypes[j];
			}
			npc.UpdateSchedules();
			NTS_StateUpdateNpcSchedule scheduleState = default(NTS_StateUpdateNpcSchedule);
			scheduleState.NpcID = npc.NTIdentity.ID;
			// The message always has 24 slots, and hours beyond the controller's count stay 0. The
			// same struct is applied locally, then queued under the NPC's ID.
			scheduleState.HourTypes = new byte[24];
			for (int k = 0; k < npc.NpcStatusController.StatusScheduleController.HourTypes.Count; k++)
			{
				scheduleState.HourTypes[k] = (byte)npc.NpcStatusController.StatusScheduleController.HourTypes[k];
			}
			npc.NpcStatusController.NT_ChangeStatusScheduleControllerFromNTS(scheduleState);
			MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcSchedule.AddStateUpdate(npc.NTIdentity.ID, scheduleState);
		}
	}

	public static void Reset(MODE mode, object linkedObject)
	{
		Npc npc = linkedObject as Npc;
		if (mode == MODE.NPC_JOBS)
		{
			if (npc == null || npc.NpcStatusController.IsDead())
			{
				return;
			}
			// Recommended sections are recreated first, then every section is switched on, so a
			// reset leaves no job disabled.
			NpcCreator.CreateRecommendedJobSectionsForNpc(npc, true);
			for (int i = 0; i < npc.NpcJobController.NpcJobSections.Count; i++)
			{
				npc.NpcJobController.NpcJobSections[i].IsOn = true;
			}
			npc.UpdateJobSections();
			NTS_StateUpdateNpcJobSections ntstate = NTS_StateUpdateNpcJobSections.ConvertFrom(npc.NpcJobController);
			MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcJobSections.AddStateUpdate(npc.NTIdentity.ID, ntstate);
		}
		else if (mode == MODE.NPC_SCHEDULE)
		{
			if (npc == null || npc.NpcStatusController.IsDead())
			{
				return;
			}
			// NPCs with the NIGHTWORKER trait take that trait's schedule, and all others take
			// their creature's default schedule. Either copy stops at the shorter of the source
			// list and the NPC's hour list.
			if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER))
			{
				NpcTraitInfo npcTraitInfoByType = NpcTraitManager.GetNpcTraitInfoByType(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER);
				for (int j = 0; j < npcTraitInfoByType.NpcTraitStatusInfo.Schedules.Count; j++)
				{
					if (j >= npc.NpcStatusController.StatusScheduleController.HourTypes.Count)
					{
						break;
					}
					npc.NpcStatusController.StatusScheduleController.HourTypes[j] = (StatusScheduleController.HOUR_TYPE)npcTraitInfoByType.NpcTraitStatusInfo.Schedules[j];
				}
			}
			else
			{
				for (int k = 0; k < npc.ItemCreature.PSICreatureStatusInfo.Schedules.Count; k++)
				{
					if (k >= npc.NpcStatusController.StatusScheduleController.HourTypes.Count)
					{
						break;
					}
					npc.NpcStatusController.StatusScheduleController.HourTypes[k] = (StatusScheduleController.HOUR_TYPE)npc.ItemCreature.PSICreatureStatusInfo.Schedules[k];
				}
			}
			npc.UpdateSchedules();
			NTS_StateUpdateNpcSchedule scheduleState = default(NTS_StateUpdateNpcSchedule);
			scheduleState.NpcID = npc.NTIdentity.ID;
			scheduleState.HourTypes = new byte[24];
			for (int l = 0; l < npc.NpcStatusController.StatusScheduleController.HourTypes.Count; l++)
			{
				scheduleState.HourTypes[l] = (byte)npc.NpcStatusController.StatusScheduleController.HourTypes[l];
			}
			npc.NpcStatusController.NT_ChangeStatusScheduleControllerFromNTS(scheduleState);
			MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcSchedule.AddStateUpdate(npc.NTIdentity.ID, scheduleState);
		}
	}
}
