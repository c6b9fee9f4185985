/*
 * Pairs what an NPC wants with what it currently has for its own room, the community room and the
 * hospital room. It also records the mood entries added because of these expectations. The wanted
 * values come from stored properties or NpcExpectationManager. The current own-room values follow
 * the NPC's linked bed to its room. The community and hospital values use the owner's notice board
 * of the matching type. Each current getter returns 0 when its room link is missing. SMIDsSave
 * keeps the MoodManager ids so that entries can be removed by type and expectation and can be
 * saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcExpectationController
{
	public Npc Npc;
	public int WantedRoomSize { get; set; }
	public float WantedRoomBeautyFactor { get; set; }
	public int WantedCommunityRoomSize { get; set; }
	public float WantedCommunityRoomBeautyFactor { get; set; }
	public int WantedHospitalRoomSize { get; set; }
	public float WantedHospitalRoomBeautyFactor { get; set; }

	/// <summary>
	/// Links a mood entry id returned by MoodManager to the expectation type and id that caused it.
	/// </summary>
	public class SMSaveID
	{
		public TYPE Type;
		public int ExpectationID;
		public int ID;
	}
	public List<SMSaveID> SMIDsSave = new List<SMSaveID>();

	/// <summary>
	/// RemoveAllSMsOfType matches records on both this type and the expectation id.
	/// </summary>
	public enum TYPE
	{
		NULL,
		EATINGROOM,
		OWNROOM,
		ROOMINFO,
		ROOMFURNITURE,
		COMMINUTYROOM,
		COMMUNITYROOMINFO,
		COMMUNITYROOMITEMS,
		HOSPITALROOM,
		HOSPITALROOMINFO,
	}

	public void Init(Npc npc) 
	{
		this.Npc = npc;
	} 
	
	/// <summary>
	/// Appends to SMIDsSave without clearing it, so any records already present stay alongside the
	/// loaded ones.
	/// </summary>
	public void Load(SaveNpcExpectationController save)
	{
		foreach (var sm in save.SaveSMIDSaves)
		{
			SMIDsSave.Add(new SMSaveID(){ID = sm.ID, ExpectationID = sm.ExpectationID, Type = sm.TYPE});
		}
	} 
	
	public SaveNpcExpectationController Save() 
	{ 
		SaveNpcExpectationController save = new SaveNpcExpectationController();
		foreach (var sm in SMIDsSave)
		{
			save.SaveSMIDSaves.Add(new SaveNpcExpectationController.SaveSMIDSave(){ID = sm.ID, ExpectationID = sm.ExpectationID, TYPE = sm.Type});
		}
		return save;
	}
	/// <summary>
	/// Asks MoodManager to add mood entry smID with the cause EXPECTATION and expID. A return of -1
	/// means no entry was added, and nothing is recorded. moodValue is passed through unchanged.
	/// </summary>
	public void TryAddSMWithType(TYPE type, int expID, int smID, long timeStamp, int moodValue = int.MinValue)
	{
		int idSM = MoodManager.TryADDSMSelf(Npc.NpcStatusController, smID, timeStamp, SMBase.CAUSEOBJECTTYPE.EXPECTATION, expID, moodValue);
		if (idSM != -1)
		{
			SMIDsSave.Add(new SMSaveID(){Type = type, ID = idSM, ExpectationID = expID});
		}
	}
	
	/// <summary>
	/// Removes every record whose type and expectation id both match, and asks MoodManager to
	/// remove each one. The i-- re-checks the index after RemoveAt shifts the list.
	/// </summary>
	public void RemoveAllSMsOfType(TYPE type, int expID)
	{
		for (int i = 0; i < SMIDsSave.Count;i++)
		{
			if (SMIDsSave[i].Type == type && SMIDsSave[i].ExpectationID == expID)
			{
				MoodManager.TryRemoveSMSelf(Npc.NpcStatusController, SMIDsSave[i].ID);
				SMIDsSave.RemoveAt(i);
				i--;
			}
		}
	}

	public int GetWantRoomSize()
	{
		return WantedRoomSize;
	}

	/// <summary>
	/// Room size here is the FloorsTotal of the room referenced by the bed slot's build component.
	/// </summary>
	public int GetCurrentRoomSize()
	{
		// Without a linked bed, or with a bed outside any room, the size counts as 0.
		if (Npc.NpcStatusController.BedNpcSlotLinked == null || 
			Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return 0;
		}

		return Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.FloorsTotal;
	}

	public float GetWantRoomBeauty()
	{
		return WantedRoomBeautyFactor;
	}

	public float GetCurrentRoomBeauty()
	{
		if (Npc.NpcStatusController.BedNpcSlotLinked == null ||
		    Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return 0f;
		}

		return Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue;
	}

	public float GetCurrentRoomDemoralization()
	{
		if (Npc.NpcStatusController.BedNpcSlotLinked == null ||
		    Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return 0f;
		}

		return Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.TotaleDemoralizeValue;
	}

	/// <summary>
	/// Passes the fixed -5 where the community room version passes the NPC's owner ID.
	/// </summary>
	public float GetCurrentRoomEnterainmentAllPlayers()
	{
		if (Npc.NpcStatusController.BedNpcSlotLinked == null ||
		    Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return 0f;
		}

		return Room.RoomTotalInfo.GetTotalEntertainmentValueAIPlayer(Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo, -5);
	}

	public int GetWantCommunityRoomSize()
	{
		return WantedCommunityRoomSize;
	}

	/// <summary>
	/// The community room is the room referenced by the owner's COMMUNITY_ROOM notice board. A
	/// missing board or a board without a room gives 0.
	/// </summary>
	public int GetCurrentCommunityRoomSize()
	{
		BuildComponentNoticeBoard nc = NpcExpectationManager.GetNoticeBoard(Npc.NTIdentity.OwnerID, BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM);
		if (nc != null && nc.ReferencedRoom != null)
		{
			return nc.ReferencedRoom.TotalRoomInfo.FloorsTotal;
		}

		return 0;
	}

	public float GetWantCommunityRoomBeauty()
	{
		return WantedCommunityRoomBeautyFactor;
	}

	public float GetCurrentCommunityRoomBeauty()
	{
		BuildComponentNoticeBoard nc = NpcExpectationManager.GetNoticeBoard(Npc.NTIdentity.OwnerID, BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM);
		if (nc != null && nc.ReferencedRoom != null)
		{
			return nc.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue;
		}

		return 0f;
	}

	/// <summary>
	/// Unlike the size and beauty targets, this wanted value is not stored; it is asked from
	/// NpcExpectationManager for the owner each time.
	/// </summary>
	public float GetWantCommunityRoomEntertainment()
	{
		return NpcExpectationManager.GetEntertainmentValueByColonistCount(Npc.NTIdentity.OwnerID);
	}

	public float GetCurrentCommunityRoomEntertainment()
	{
		BuildComponentNoticeBoard nc = NpcExpectationManager.GetNoticeBoard(Npc.NTIdentity.OwnerID, BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM);
		if (nc != null && nc.ReferencedRoom != null)
		{
			return Room.RoomTotalInfo.GetTotalEntertainmentValueAIPlayer(nc.ReferencedRoom.TotalRoomInfo, Npc.NTIdentity.OwnerID);
		}

		return 0f;
	}

	public int GetWantCommunityRoomItems()
	{
		return NpcExpectationManager.GetWantEntertainmentItems(Npc);
	}

	/// <summary>
	/// The count is delegated to NpcExpectationManager, using the community room and the owner ID.
	/// </summary>
	public int GetCurrentCommunityRoomItems()
	{
		BuildComponentNoticeBoard nc = NpcExpectationManager.GetNoticeBoard(Npc.NTIdentity.OwnerID, BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM);
		if (nc != null && nc.ReferencedRoom != null)
		{
			return NpcExpectationManager.CheckRoomEntertainmentDifferentItemsCount(nc.ReferencedRoom, Npc.NTIdentity.OwnerID);
		}

		return 0;
	}

	public int GetWantHospitalRoomSize()
	{
		return WantedHospitalRoomSize;
	}

	/// <summary>
	/// Same lookup as the community room, but with the HOSPITAL_ROOM notice board.
	/// </summary>
	public int GetCurrentHospitalRoomSize()
	{
		BuildComponentNoticeBoard nc = NpcExpectationManager.GetNoticeBoard(Npc.NTIdentity.OwnerID, BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM);
		if (nc != null && nc.ReferencedRoom != null)
		{
			return nc.ReferencedRoom.TotalRoomInfo.FloorsTotal;
		}

		return 0;
	}

	public float GetWantHospitalRoomBeauty()
	{
		return WantedHospitalRoomBeautyFactor;
	}

	public float GetCurrentHospitalRoomBeauty()
	{
		BuildComponentNoticeBoard nc = NpcExpectationManager.GetNoticeBoard(Npc.NTIdentity.OwnerID, BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM);
		if (nc != null && nc.ReferencedRoom != null)
		{
			return nc.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue;
		}

		return 0f;
	}

	public int GetWantHospitalRoomBeds()
	{
		return NpcExpectationManager.GetHospitalBedsByColonistCount(Npc.NTIdentity.OwnerID);
	}

	/// <summary>
	/// Does no notice board lookup here; NpcExpectationManager resolves the beds from the owner ID
	/// alone.
	/// </summary>
	public int GetCurrentHospitalRoomBeds()
	{
		return NpcExpectationManager.GetCurrentHospitalBedsByRoom(Npc.NTIdentity.OwnerID);
	}
}
