/*
 * Drives a prisoner NPC through a small state machine. The SetState methods switch State and
 * toggle the NPC's combat state, and the break-out setters also add hostile IDs built from the
 * owner. SeachNewJobForServer then picks a job on the server according to State, falling back to a
 * default go-to job. Save and Load keep the owner, NPC, state, event IDs and faction data, and
 * Load links the NPC back to this controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIControllerNpcPrisoner : AIControllerBase
{
	public enum TYPE : int
	{
		PRISONER
	}

	public enum STATE : int
	{
		PRISONER,
		FREE,
		DESTROY,
		FIGHT_INMATES,
		BREAKOUT,
		RUNAWAY,
		WEAPONFOUND
	}

	public const float CHANCE_ENTERTAINMENT_JOB = 0.9f;
	public static Vector2 TIME_LAYAROUND = new Vector2(20f, 40f);
	public const float CHANCE_LAYAROUND_JOB = 0.1f;

	public AIPlayer AIPlayerPrisonerOwner;
	public Npc Npc;
	public TYPE Type;
	public STATE State;
	public int AIEventIDX = -1;
	public int AIPrisonEventID = -1;
	public int AIEventIDBreakOut = -1;
	/// <summary>
	/// Holds the hostile AI player IDs. It is saved with the controller and checked by
	/// CheckIfAIControllerHostile and IsPrisonerCombatViewIgnore.
	/// </summary>
	public AICFactionController AICFactionController = new AICFactionController();

	public AIControllerNpcPrisoner()
	{
	}

	public void Init(AIPlayer aiPlayerPrisonerOwner, Npc npc, TYPE type)
	{
		this.AIPlayerPrisonerOwner = aiPlayerPrisonerOwner;
		this.Npc = npc;
		this.Type = type;
	}

	public void Load(SaveAIControllerNpcPrisoner save)
	{
		base.Load(save);
		// The saved owner ID is passed through NTSettings.GetLoadMappedOwnerID before lookup.
		this.AIPlayerPrisonerOwner = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerIDPrisonerOwner));
		this.Npc = NTIdentityManager.GetObjectAs<Npc>(save.NpcID);
		this.Type = save.Type;
		this.State = save.State;
		this.AIEventIDX = save.AIEventID;
		this.AIPrisonEventID = save.AIPrisonEventID;
		this.AIEventIDBreakOut = save.AIEventIDBreakOut;
		this.AICFactionController.Load(save.AICFactionController);
		// The saved NPC must resolve, since it is dereferenced here to point back at this
		// controller.
		this.Npc.AIController = this;
	}

	public SaveAIControllerNpcPrisoner Save()
	{
		SaveAIControllerNpcPrisoner saveAIControllerNpcPrisoner = new SaveAIControllerNpcPrisoner();
		// A missing owner is written as -2.
		saveAIControllerNpcPrisoner.AIPlayerIDPrisonerOwner = ((!(this.AIPlayerPrisonerOwner == null)) ? this.AIPlayerPrisonerOwner.OwnerID : -2);
		saveAIControllerNpcPrisoner.NpcID = this.Npc.NTIdentity.ID;
		saveAIControllerNpcPrisoner.Type = this.Type;
		saveAIControllerNpcPrisoner.State = this.State;
		saveAIControllerNpcPrisoner.AIEventID = this.AIEventIDX;
		saveAIControllerNpcPrisoner.AIPrisonEventID = this.AIPrisonEventID;
		saveAIControllerNpcPrisoner.AIEventIDBreakOut = this.AIEventIDBreakOut;
		saveAIControllerNpcPrisoner.AICFactionController = this.AICFactionController.Save();
		this.Save(saveAIControllerNpcPrisoner);
		return saveAIControllerNpcPrisoner;
	}

	public void UpdateServer()
	{
	}

	public bool IsInAnyBreakOutState()
	{
		return this.State == STATE.BREAKOUT || this.State == STATE.RUNAWAY || this.State == STATE.WEAPONFOUND;
	}

	public void SetStateFree()
	{
		this.State = STATE.FREE;
		this.Npc.CreatureCombatController.SetCombatState(false);
	}

	public void SetStateBreakOut()
	{
		this.State = STATE.BREAKOUT;
		// AIPlayerPrisonerOwner must be set, since its OwnerID is read here. The IDs built from it
		// go into the faction controller that IsHostileTo consults.
		this.AICFactionController.TryAddHostileIDs(AIF.CreateAIControllerHostileIDs(this.AIPlayerPrisonerOwner.OwnerID));
		this.Npc.CreatureCombatController.SetCombatState(true);
	}

	public void SetStateRunAway()
	{
		this.State = STATE.RUNAWAY;
		this.AICFactionController.TryAddHostileIDs(AIF.CreateAIControllerHostileIDs(this.AIPlayerPrisonerOwner.OwnerID));
		this.Npc.CreatureCombatController.SetCombatState(true);
	}

	public void SetStateWeaponFound()
	{
		this.State = STATE.WEAPONFOUND;
		this.AICFactionController.TryAddHostileIDs(AIF.CreateAIControllerHostileIDs(this.AIPlayerPrisonerOwner.OwnerID));
		this.Npc.CreatureCombatController.SetCombatState(true);
	}

	public void SetStatePrisoner()
	{
		this.State = STATE.PRISONER;
		this.Npc.CreatureCombatController.SetCombatState(false);
		// On the server, a job for the new state is searched straight away.
		if (NTSettings.IsServer())
		{
			this.SeachNewJobForServer(this.Npc);
		}
	}

	public void SetStateFightInmates(int aiPrisonEventID)
	{
		// The event ID is stored first because SearchFightInmatesJob reads it during the job
		// search that follows.
		this.AIPrisonEventID = aiPrisonEventID;
		this.State = STATE.FIGHT_INMATES;
		this.Npc.CreatureCombatController.SetCombatState(true);
		if (!NTSettings.IsServer())
		{
			return;
		}
		this.SeachNewJobForServer(this.Npc);
	}

	public void SearchNewJobForServerOutside()
	{
		this.SeachNewJobForServer(this.Npc);
	}

	public override void SeachNewJobForServer(object referencedObject)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		if (!AICF.AICF_IsJobSearchValid(this.Npc))
		{
			return;
		}
		// Each state tries its jobs in order and returns on the first one sent. If all fail, or
		// for DESTROY, which has no branch, CreatePrisonerJobDefault runs. Example: a PRISONER
		// already in prison clothes whose entertainment roll passes outside FREETIME, and whose
		// lay-around roll fails, gets the default job.
		if (this.State == STATE.PRISONER)
		{
			if (this.SearchChangeClothesPrsionJob(this.Npc))
			{
				return;
			}
			if (this.SearchEntertainmentJob(this.Npc))
			{
				return;
			}
			if (this.SearchLayAroundJob(this.Npc))
			{
				return;
			}
		}
		else if (this.State == STATE.FREE)
		{
			if (AICF.AICF_TryCreateLeaveJobDefaultDirect(this.Npc))
			{
				return;
			}
		}
		else if (this.State == STATE.BREAKOUT)
		{
			// The break-out states look for a weapon before leaving; RUNAWAY passes 7f where the
			// others pass 10f.
			if (AICF.AICF_TrySearchWeapon(this.Npc, 10f, AICF.WEAPON_PLAYERS_SEARCH_MODE.DEFAULT_AND_AICONTROLLER_FACTION, AICF.WEAPON_AREA_SEARCH_MODE.NAVMESH, true))
			{
				return;
			}
			if (this.TryCreateLeaveWithAttackAll(this.Npc))
			{
				return;
			}
		}
		else if (this.State == STATE.RUNAWAY)
		{
			if (AICF.AICF_TrySearchWeapon(this.Npc, 7f, AICF.WEAPON_PLAYERS_SEARCH_MODE.DEFAULT_AND_AICONTROLLER_FACTION, AICF.WEAPON_AREA_SEARCH_MODE.NAVMESH, true))
			{
				return;
			}
			if (this.TryCreateLeaveWithAttackAll(this.Npc))
			{
				return;
			}
		}
		else if (this.State == STATE.WEAPONFOUND)
		{
			if (AICF.AICF_TrySearchWeapon(this.Npc, 10f, AICF.WEAPON_PLAYERS_SEARCH_MODE.DEFAULT_AND_AICONTROLLER_FACTION, AICF.WEAPON_AREA_SEARCH_MODE.NAVMESH, true))
			{
				return;
			}
			if (this.TryCreateLeaveWithAttackAll(this.Npc))
			{
				return;
			}
		}
		else if (this.State == STATE.FIGHT_INMATES && this.SearchFightInmatesJob(this.Npc))
		{
			return;
		}
		this.CreatePrisonerJobDefault(this.Npc);
	}

	/// <summary>
	/// Tries a direct leave job, then attacking a door on the way to the leave block, then
	/// attacking a build component of any AI player.
	/// </summary>
	private bool TryCreateLeaveWithAttackAll(Npc npc)
	{
		if (AICF.AICF_TryCreateLeaveJobDefaultDirect(npc))
		{
			return true;
		}
		if (AIAT.AIC_NpcGroup_TryAttackDoorOnWay(npc, AIMF.GetTerrainBlockLeaveMapCreatureTPNLAll(npc)))
		{
			return true;
		}
		if (AIAT.AIC_All_GetBuildComponentToAttack(npc, AIPlayerManager.GetAllAIPlayerIDs()))
		{
			return true;
		}
		return false;
	}

	private bool SearchFightInmatesJob(Npc npc)
	{
		AIPrisonManager.AIPrisonerEvent aiprisonEventByID = AIPrisonManager.GetAIPrisonEventByID(this.AIPrisonEventID);
		if (aiprisonEventByID == null)
		{
			return false;
		}
		// Opponents come from the other team. An NPC in neither team gets an empty list, so no job
		// is found.
		List<Npc> list = new List<Npc>();
		if (aiprisonEventByID.NpcsInvolvedTeam0.Contains(npc))
		{
			list = new List<Npc>(aiprisonEventByID.NpcsInvolvedTeam1);
		}
		if (aiprisonEventByID.NpcsInvolvedTeam1.Contains(npc))
		{
			list = new List<Npc>(aiprisonEventByID.NpcsInvolvedTeam0);
		}
		// The copy is shuffled so the target is random. The first opponent for which a melee job
		// is sent wins, and null slots and the NPC itself are skipped.
		TRandom.ShuffleListRandom<Npc>(list);
		foreach (Npc opponent in list)
		{
			if (opponent == null || opponent == npc)
			{
				continue;
			}
			if (AIAT.TrySearchMeleeAttackDirectJobServer(npc, opponent.NpcStatusController))
			{
				return true;
			}
		}
		return false;
	}

	private bool SearchChangeClothesPrsionJob(Npc npc)
	{
		// This needs an assigned bed whose build component is in a room, and it skips prisoners
		// already in prison clothes.
		if (npc.NpcStatusController.BedNpcSlotLinked == null)
		{
			return false;
		}
		if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent == null)
		{
			return false;
		}
		if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return false;
		}
		if (AIPrisonManager.CheckIfWearingPrisonClothes(npc))
		{
			return false;
		}
		Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
		if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
		{
			// Searches the rooms linked to the bed's room for a PRISONDRESSER that is a
			// BuildComponentClothes, and sends the first valid change-clothes job.
			foreach (Room room in referencedRoom.TotalRoomInfo.LinkedRooms)
			{
				foreach (BuildComponent bc in room.LinkedBuildComponents)
				{
					if (bc.ItemBuildComponent.PSIBuildGeneral.FurnitureType == BuildingManager.FURNITURE_TYPE.PRISONDRESSER && bc is BuildComponentClothes)
					{
						JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoChangeClothesPrison(npc, bc);
						if (!jobSelectInfo.IsInvalid())
						{
							MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	private bool SearchEntertainmentJob(Npc npc)
	{
		// NPCs whose will is broken never seek entertainment.
		if (npc.NpcPrisonerController.IsWillBroken())
		{
			return false;
		}
		// About 90% of calls go on, and then only during free-time hours.
		if (!TRandom.GetRandomCheck01(CHANCE_ENTERTAINMENT_JOB))
		{
			return false;
		}
		StatusScheduleController.HOUR_TYPE hourTypeAtTimeStamp = npc.NpcStatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		return hourTypeAtTimeStamp == StatusScheduleController.HOUR_TYPE.FREETIME && AIAT.SearchEntertainmentJobImprioned(npc, 0.6f);
	}

	private bool SearchLayAroundJob(Npc npc)
	{
		// About 10% of calls.
		if (!TRandom.GetRandomCheck01(CHANCE_LAYAROUND_JOB))
		{
			return false;
		}
		// If the job on the NPC's own bed is invalid, the caller falls through to the default job.
		JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoLayAroundOwnBed(npc);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
			return true;
		}
		return false;
	}

	private void CreatePrisonerJobDefault(Npc npc)
	{
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, 6, 22.5f, 4, null);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
		}
	}

	public override bool IsDestoyed()
	{
		return this.State == STATE.DESTROY;
	}

	/// <summary>
	/// Any removal marks the controller destroyed, whatever object is passed, so IsDestoyed then
	/// returns true.
	/// </summary>
	public override void RemoveSomething(object removeObject, long timetamp)
	{
		this.State = STATE.DESTROY;
	}

	public static bool IsPrisonerCombatViewIgnore(Npc npc, int aiPlayerIDFrom)
	{
		// Returns true only for an NPC run by a prisoner controller that is not hostile to
		// aiPlayerIDFrom.
		return npc.AIController is AIControllerNpcPrisoner && !((AIControllerNpcPrisoner)npc.AIController).AICFactionController.IsHostileTo(aiPlayerIDFrom);
	}

	public override void DestroyAfterRemove(long timeStamp)
	{
		base.DestroyAfterRemove(timeStamp);
		// The base clean-up runs before AIPrisonManager is told the controller is gone.
		AIPrisonManager.OnDetroyAIPrisonController(this);
	}

	public override bool CheckIfAIControllerHostile(int aiPlayerID)
	{
		return this.AICFactionController.IsHostileTo(aiPlayerID);
	}

	public override void AddAIControllerHostileIDs(List<int> aiPlayerIDs)
	{
		this.AICFactionController.TryAddHostileIDs(aiPlayerIDs);
	}

	public override List<int> GetAIPlayerIDsHostileTo()
	{
		return this.AICFactionController.AIPlayerIDsHostileTo;
	}
}
