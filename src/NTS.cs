/*
 * Declares plain value types that only carry data: public fields, no methods and no validation,
 * each bundling the ids, flags, seeds and amounts for one AI, event, trade, taming, prison or
 * build-component action. Most start with a long TimeStamp. They refer to game objects through int
 * identity, AI player or controller ids rather than references, so whoever reads a record must
 * look each id up. Several nest other records, such as NTS_NpcSkillSyncInfo, NTS_AIIS or arrays of
 * NTS_ItemCountInfoQuality. Copying a struct copies its fields, but array and string fields stay
 * shared references, and a default instance holds zeros, false and nulls.
 */
using System;
using UnityEngine;

/// <summary>
/// Unlike the NTS_ records below it has no TimeStamp; it pairs a Unity networking connection with
/// an int ID and a Name, which is null in a default value.
/// </summary>
public struct NTMsgInfo
{
	public UnityEngine.Networking.NetworkConnection NetworkConnection;
	public int ID;
	public string Name;
}
/// <summary>
/// AI data is chosen by AIInfoKey together with AIInfoIndex; the same key-plus-index pairing recurs
/// in the animal spawn records further down.
/// </summary>
public struct NTS_AIAnimalHerdSpawn
{
	public long TimeStamp;

	public int Seed;
	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlock;
	/// <summary>
	/// Orientation travels as the BuildComponentBase.ROATATION_TYPE enum, whereas
	/// NTS_AISpawnAnimalForNest sends a float EndRotation instead.
	/// </summary>
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public int ItemCreatureID;
	public int AIPlayerThis;
	public string AIInfoKey;
	public int AIInfoIndex;
}
public struct NTS_AIAnimalHerdUpdateState
{
	public long TimeStamp;
	public int AIControllerID;
	/// <summary>
	/// Stored as a byte, so any value placed here must lie in 0 to 255; the same limit holds for
	/// every byte Type, State, ReasonID and similar field in this file.
	/// </summary>
	public byte State;
	public int NTIdentityIDTarget;
}
/// <summary>
/// Compared with NTS_AISellNpcs further down, this record adds NTIdentityIDAssigner and a Seed;
/// both name the npcs involved in NTIdentityIDsNpc.
/// </summary>
public struct NTS_AIBuyNpcs
{		
	public long TimeStamp;
	public int AIPlayerIDYou;
	public int AIPlayerIDTrader;
	public int AIControllerIDTrader;
	public int NTIdentityIDAssigner;

	public byte Type;

	public int Seed;

	public int[] NTIdentityIDsNpc;
}
public struct NTS_AIControllersEvolveUpdate
{
	public long TimeStamp;
	/// <summary>
	/// Spelled AIConrollerID here and in several records below, while others use AIControllerID;
	/// code that matches fields by name must use each spelling exactly as written.
	/// </summary>
	public int AIConrollerID;
	public int Seed;
	public int AIInfoIndex;
}
/// <summary>
/// Shares PrepareType, AttackType, AttackImmoType, AIPlayerIDsHostileTo and
/// ObjectiveDestructionMaxPoints with NTS_AISpawnNpcAttack, so a change to what those fields mean
/// touches both records.
/// </summary>
public struct NTS_AIConvertNpcGroupToNpcAttack
{
	public long TimeStamp;
	public int AIControllerIDNpcGroup;
	public byte PrepareType;
	public byte AttackType;
	public byte AttackImmoType;
	public int AIPlayerIDTurnTo;
	public int AIPlayerIDTarget;
	public int Seed;
	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlockTarget;
	public float ObjectiveDestructionMaxPoints;
	public int[] AIPlayerIDsHostileTo;
}
public struct NTS_AIDespawnCreatures
{
	public long TimeStamp;
	public byte Type;
	public int[] NTIdentityIDsNpc;
}
public struct NTS_AIDestroyGroup
{
	public long TimeStamp;
	public int AIConrollerID;
}
public struct NTS_AIDismantelAnimalStatic
{
	public long TimeStamp;
	public int NTIdentityIDCreature;
	public int NTIdentityIDButcher;
	/// <summary>
	/// Embeds a whole NTS_NpcSkillSyncInfo by value, so this record carries every field of that
	/// struct.
	/// </summary>
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
/// <summary>
/// The animal event records that follow mostly share EventID, TimeStamp, a byte Type,
/// AIControllerID and an OwnerIDs array; a default value leaves OwnerIDs null rather than empty.
/// </summary>
public struct NTS_AIEventAnimalAttack
{
	public int EventID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int[] OwnerIDs;
	public int NTIdentityReferencedObject;
	public int MaxPlantsToDestroy;
}
public struct NTS_AIEventAnimalCage
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int[] OwnerIDs;
	public int NTIdentityReferencedObject;
}
public struct NTS_AIEventAnimalCarrionAttack
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;
	public byte State;
	public int AIControllerID;
	public int[] OwnerIDs;
	public int NTIdentityReferencedObject;
	public int MaxPlantsToDestroy;
	public float Time;
}
public struct NTS_AIEventAnimalDefend
{
	public int EventID;
	/// <summary>
	/// Named EventItemID here, while most neighbouring records use ItemEventID; both spellings
	/// occur in this file.
	/// </summary>
	public int EventItemID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int AIPlayerIDTarget;
	public int[] OwnerIDs;
	public int NTIdentityReferencedObject;
}
public struct NTS_AIEventAnimalGroup
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int[] OwnerIDs;
	public int NTIdentityReferencedObject;
}
public struct NTS_AIEventAnimalHerdAttack
{
	public int EventID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int[] OwnerIDs;
	public int NTIdentityReferencedObject;
	public int MaxPlantsToDestroy;
}
public struct NTS_AIEventAnimalNest
{
	public int EventID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int[] OwnerIDs;
	public float Time;
}
public struct NTS_AIEventAnimalNestAttack
{
	public int EventID;
	public long TimeStamp;
	public byte Type;

	public int AIControllerID;
	/// <summary>
	/// The nest attack records carry a single OwnerID instead of the OwnerIDs array that most other
	/// animal events use.
	/// </summary>
	public int OwnerID;
	public int[] AttackCreatures;
}
public struct NTS_AIEventAnimalNestAttackFinal
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;

	public int AIControllerID;
	public int OwnerID;
}
public struct NTS_AIEventAnimalNestDefend
{
	public int EventID;
	public long TimeStamp;
	public byte Type;

	public int AIControllerID;
	public int[] DefendCreatures;
}
/// <summary>
/// Has no TimeStamp or event id; the object is named only by NTID, and health, overpower time,
/// battery and fire damage all travel as floats.
/// </summary>
public struct NTS_AIEventBuildComponentElectricalDamageInfo
{
	public int NTID;
	public float CurrentHealth;
	public float OverpoweredTime;
	public float BatteryValue;
	public float FireDamage;
}
public struct NTS_AIEventColonistBreakDown
{
	public int EventID;
	public long TimeStamp;
	public byte Type;

	public int NTIdentityIDNpc;
	public int OwnerID;
	public float Time;
	public int[] ReferencedIDs;
}
public struct NTS_AIEventColonistRequest
{
	public int EventID;
	public int EventItemID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int OwnerID;

	public int AIRMType;
}
/// <summary>
/// NTS_AIEventEndEventUpdate below repeats these fields and adds IsResetDefendEvent, IsLaunch and
/// IsCompleted.
/// </summary>
public struct NTS_AIEventDemoEndEventUpdate
{
	public long TimeStamp;
	/// <summary>
	/// IsInvalid is an int in this record and several others, but a bool in NTS_AITameLinkOwner,
	/// NTS_BuildComponentAnimalCageUpdate and NTS_BuildComponentBedChangeType, so a check written
	/// for one type does not carry over to the other.
	/// </summary>
	public int IsInvalid;
	public int AIPlayerIDRequest;

	public bool IsStartTestPhase;
	public bool IsFinishTestPhase;

	public int State;

}
public struct NTS_AIEventEndEvent
{
	public int EventID;
	public long TimeStamp;
	public int State;

	/// <summary>
	/// State and DemoState are two separate ints; setting one leaves the other at its own value.
	/// </summary>
	public int DemoState;

	public int OwnerID;
	public bool IsIgnoreAudioStart;
}
public struct NTS_AIEventEndEventUpdate
{
	public long TimeStamp;
	public int IsInvalid;
	public int AIPlayerIDRequest;

	public bool IsStartTestPhase;
	public bool IsFinishTestPhase;
	public bool IsResetDefendEvent;

	public bool IsLaunch;
	public bool IsCompleted;
	
	public int State;
}
public struct NTS_AIEventEnemyAttack
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int[] OwnerIDs;
	public bool IsDirect;
	/// <summary>
	/// Despite the Is prefix, this field is an int array, not a bool, and it is null in a default
	/// value.
	/// </summary>
	public int[] IsOpenInstantPlayers;
}
public struct NTS_AIEventEnemyAttackPrepare
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;
	public int AIControllerID;
	public int[] OwnerIDs;
	public float Time;

}
public struct NTS_AIEventEnvironment
{
	public long TimeStamp;
	public int Seed;
	public int ReferencedObjectID;
	public int EventID;
	public int EventItemID;
	public byte Type;
}
public struct NTS_AIEventGameOver
{
	public int EventID;
	public long TimeStamp;
	public byte Type;
	public int OwnerID;
}
public struct NTS_AIEventInteraction
{
	public int EventID;
	public long TimeStamp;
	public byte Type;

	public int OwnerID;
	public int NTIdentityNpcInteractor;
	public int NTIdentityNpcTarget;
}
public struct NTS_AIEventInteractionAction
{
	public long TimeStamp;
	
	public int OwnerID;
	public int EventID;
	public byte Type;
	public byte ActionType;

	public int ActionValue;
	public bool NotChangeWFSV;
	public bool IsInvalid;

	/// <summary>
	/// Exactly four action ids travel as separate fields rather than as an array, so the count is
	/// fixed by this declaration.
	/// </summary>
	public int ActionID0;
	public int ActionID1;
	public int ActionID2;
	public int ActionID3;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
	/// <summary>
	/// A second, independent NTS_NpcSkillSyncInfo held alongside the first; filling one does not
	/// fill the other.
	/// </summary>
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfoSkillTrade;
}
public struct NTS_AIEventNpcPlayerGroup
{
	public int EventID;
	public int EventItemID;
	public long TimeStamp;
	public byte Type;

	public int OwnerID;
	public int[] NTIdentityIDsA;
	public int[] NTIdentityIDsB;
	public float Time;
}
/// <summary>
/// This record and the next carry only an EventID and one value, with no TimeStamp or owner.
/// </summary>
public struct NTS_AIEventOwnerSeenAction
{
	public int EventID;
	public bool IsSeen;
}
public struct NTS_AIEventOwnerTypeAction
{
	public int EventID;
	public byte Type;
}
public struct NTS_AIEventPlayerTrade
{
	public int EventID;
	public long TimeStamp;
	public byte Type;

	public int OwnerID;
	public int AIPlayerIDOffer;
	public int AIPlayerIDReceive;
	public int AIPlayerTradeID;
}
/// <summary>
/// The server counterpart below repeats these trade fields and adds TimeStamp, AIPlayerIDRequest
/// and IsInvalid, which is an int there.
/// </summary>
public struct NTS_AIEventPlayerTradeActionFromClient
{		
	public int ID;
	public int IDDeleteCounterOffer;

	public int AIPlayerIDOffer;
	public int AIPlayerIDReceive;

	public int CurrencyCount;
	public float CurrencyFactor;
	public byte ExecuteType;

	public NTS_ItemCountInfoQuality[] NTS_ItemCountInfos;
}
public struct NTS_AIEventPlayerTradeActionFromServer
{
	public int ID;
	public int IDDeleteCounterOffer;

	public long TimeStamp;
	public int AIPlayerIDRequest;

	public int AIPlayerIDOffer;
	public int AIPlayerIDReceive;
	public int CurrencyCount;
	public int IsInvalid;

	public float CurrencyFactor;
	public byte ExecuteType;
	public NTS_ItemCountInfoQuality[] NTS_ItemCountInfos;
}
public struct NTS_AIEventPrisoner
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;

	public int[] OwnerIDs;
	public int AIControllerID;
	public int NTIdentidyIDNpc;
	public int AIPrisonEventID;

}
public struct NTS_AIEventQuest
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;

	public int[] OwnerIDs;
	public int AIQuestControllerID;
	public int AIControllerID;
	public int[] NTIdentityIDs;
}
public struct NTS_AIEventQuestComplete
{
	public long TimeStamp;
	public int AIQuestControllerID;
	public int AIPlayerIDRequest;
	public int IsInvalid;

	/// <summary>
	/// IsCancelQuest and IsFailQuest are independent flags, and QuestFailReason sits beside them as
	/// a byte; nothing in the struct keeps them consistent.
	/// </summary>
	public bool IsCancelQuest;
	public bool IsFailQuest;
	public byte QuestFailReason;
}
public struct NTS_AIEventQuestCompleteState
{
	public int AIQuestControllerID;
	public bool IsCompleted;
}
public struct NTS_AIEventQuestSelect
{
	public long TimeStamp;	
	public int AIQuestControllerID;
	public int AIPlayerIDRequest;
	public int IsInvalid;

	public byte ExecuteType;
	/// <summary>
	/// QuestTakers and QuestTakersAccept are separate arrays; nothing in the struct ties their
	/// lengths or contents together.
	/// </summary>
	public int[] QuestTakers;
	public int[] QuestTakersAccept;
	public bool IsMPAccept;
	public int AIEventIDMPInvite;
}
public struct NTS_AIEventQuestUpdate
{
	public long TimeStamp;
	
	public int AIQuestControllerID;
	public byte UpdateType;
	public int ReferencedID;
}
public struct NTS_AIEventRelationShip
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;

	public int[] OwnerIDs;
	public int[] NTIdentityIDsNpc;
	public float Time;
}
public struct NTS_AIEventRemove
{
	public long TimeStamp;
	
	public int OwnerID;
	public int EventID;
	public byte ReasonID;

	public int AIPlayerIDLogMsg;
	public bool IsLogMsgRevenge;
}
public struct NTS_AIEventTameCreature
{
	public int EventID;
	public int ItemEventID;
	public long TimeStamp;
	public byte Type;

	public int[] OwnerIDs;
	public int NTIdentidyIDCreature;
}
/// <summary>
/// The server reply below drops IsNpcTrader and IsAnimalTrader and adds TimeStamp,
/// AIPlayerIDRequest, IsInvalid, NewCurrencyCountTrader and two skill snapshots.
/// </summary>
public struct NTS_AIEventTradeActionFromClient
{
	public int NTIdentityIDNpcYou;
	public int NTIdentityIDNpcTrader;
	public bool IsNpcTrader;
	public bool IsAnimalTrader;
	public NTS_ItemCountInfoQuality[] NTS_ItemCountInfos;
}
public struct NTS_AIEventTradeActionFromServer
{
	public long TimeStamp;
	public int AIPlayerIDRequest;
	
	public int NTIdentityIDNpcYou;
	public int NTIdentityIDNpcTrader;
	public int IsInvalid;
	public NTS_ItemCountInfoQuality[] NTS_ItemCountInfos;
	public int NewCurrencyCountTrader;
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfoYou;
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfoTrader;
}
/// <summary>
/// Nested by value in the animal-attack, carrion, group and npc-attack spawn records; its
/// NTIdentidiesTarget and TerrainBlocks arrays default to null.
/// </summary>
public struct NTS_AIIS
{
	public byte InitType;
	public byte SpawnPositionType;
	public int EquipmentPoints;
	public int TerrainBlockStart;
	public int TerrainBlockTarget;
	public int[] NTIdentidiesTarget;
	public int[] TerrainBlocks;
	public int ReferencedID0;
}
public struct NTS_AINpcAttackUpdate
{
	public long TimeStamp;
	public int AIConrollerID;
	public float CurrentDestruytionPoints;
}
public struct NTS_AINpcGroupAttackStateUpdate
{
	public long TimeStamp;
	public int AIConrollerID;
	public byte AttackState;
}
public struct NTS_AINpcGroupTurnHostile
{
	public long TimeStamp;
	public int AIPlayerIDNew;
	public int AIConrollerID;
	public int Seed;
	public int[] AIPlayerIDsHostileTo;
}
public struct NTS_AIPrisonEvent
{
	public long TimeStamp;

	public byte Type;

	public int PrisonEventID;

	public bool IsFinished;

	public int[] NTIdentityIdsNpcsInvolvedTeam0;
	public int[] NTIdentityIdsNpcsInvolvedTeam1;
}
/// <summary>
/// Same field layout as NTS_AITameInteraction: an ID, two identity ids, a long NTTime, a byte Type
/// and IsRemove.
/// </summary>
public struct NTS_AIPrisonInteraction
{
	public long TimeStamp;

	public int ID;

	public int NTIdentityIDNpc0;
	public int NTIdentityIDNpc1;
	public long NTTime;

	public byte Type;
	public bool IsRemove;
}
public struct NTS_AIPrisonNpc
{
	public long TimeStamp;

	public int AIPlayerID;
	public int NTIdentityIDNpc;
	public int AIControllerID;
	public int BuildComponentBedID;

	public byte Type;

	public bool IsInteractionFailed;
	/// <summary>
	/// The next interaction time is a long, while Morale is a float.
	/// </summary>
	public long TimeNextInteraction;

	public int Seed;

	public bool IsExecuted;

	public bool IsImprisonedAgain;
	public float Morale;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;

}
public struct NTS_AIPrisonNpcPrisonerControllerUpdate
{
	public long TimeStamp;

	public int NTIdentityIDNpc;
	public int Index;
}
public struct NTS_AIRSManagerNpcRelationShipPartner
{
	public long TimeStamp;

	public int NpcID0;
	public int NpcID1;

	public int Seed;

	public byte Type;
}
public struct NTS_AIRadioMessageUpdate
{
	public long TimeStamp;
	
	public int AIPlayerIDRequest;
	public bool IsRemove;
	public bool IsSetCalled;

	public byte Type;
	public int ID;
	/// <summary>
	/// Key is a string and SlotsSelected is an int array; both are null in a default value.
	/// </summary>
	public string Key;
	public int FactionIndex;
	public int[] SlotsSelected;
	public int TimeSteps;

	public int NpcsCountOnCall;
	public float FactionInfluence;

	public int IsInvalid;
}
public struct NTS_AIReAssignNpcsOwner
{
	public long TimeStamp;

	public int Seed;

	public int NewOwnerID;
	public int NTIdentityIDAssigner;

	public int[] NTIdentityIDsNpc;

	/// <summary>
	/// AssignType and ScheduleType are two separate bytes, each limited to 0 to 255.
	/// </summary>
	public byte AssignType;
	public byte ScheduleType;
}
public struct NTS_AISellNpcs
{
	public long TimeStamp;
	public int AIPlayerIDYou;
	public int AIPlayerIDTrader;
	public int AIControllerIDTrader;

	public byte Type;
	public int[] NTIdentityIDsNpc;
}
public struct NTS_AISettingsChangeDifficulty
{
	public long TimeStamp;
	public int Difficulty;
}
public struct NTS_AISettingsChangePeaceMode
{
	/// <summary>
	/// Carries only IsInPeaceMode, with no TimeStamp or player id.
	/// </summary>
	public bool IsInPeaceMode;
}
public struct NTS_AISpawnAnimal
{
	public long TimeStamp;
	public int ItemCreatureID;
	public int Seed;
	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlock;

	public int AIControllerID;
}public struct NTS_AISpawnAnimalAttack
{
	/// <summary>
	/// Belongs to NTS_AISpawnAnimalAttack, which opens on the same line that closes
	/// NTS_AISpawnAnimal; like the carrion and group spawns, it nests an NTS_AIIS.
	/// </summary>
	public long TimeStamp;
	public int NTIdentiyIDInitCLIENT;
	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;

	public string AIAnimalAttackKey;
	public int AIInfoIndex;
	public byte StateType;

	public byte PrepareType;
	public byte AttackType;

	public int DifficultyLevel;
	public int Seed;
	public NTS_AIIS NTS_AIIS;
}
public struct NTS_AISpawnAnimalCarrion
{
	public long TimeStamp;
	public int NTIdentiyIDInitCLIENT;
	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;

	public string AIAnimalCarrionKey;
	public int AIInfoIndex;
	public byte StateType;

	public int DifficultyLevel;
	public int Seed;
	public NTS_AIIS NTS_AIIS;
}
public struct NTS_AISpawnAnimalDefend
{
	public long TimeStamp;

	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;
	public int Seed;
	public int EquipmentPoints;

	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlockStart;
	public int TerrainBlockTarget;

	public string AINestKey;
	public int AIInfoIndex;
	public int DifficultyLevel;
	public byte Type;

	public int[] NTIdentityIDSObjects;
}
public struct NTS_AISpawnAnimalForNest
{
	public long TimeStamp;
	public int Seed;
	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlock;
	public int ItemCreatureID;
	/// <summary>
	/// Rotation is a raw float here, unlike the enum RotationType of NTS_AISpawnAnimalNest and
	/// NTS_AISpawnAnimalQuest.
	/// </summary>
	public float EndRotation;
	public int AIControllerID;
	public int NTIdentiyIDBuildComponentNest;
	public int SlotIndex;
	public bool IsDirectSpawn;
}
public struct NTS_AISpawnAnimalGroup
{
	public long TimeStamp;
	public int NTIdentiyIDInitCLIENT;
	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;

	public string AIAnimalGroupKey;
	public int AIInfoIndex;
	public byte Type;
	public byte StateType;

	public int DifficultyLevel;
	public int Seed;
	public NTS_AIIS NTS_AIIS;
}
public struct NTS_AISpawnAnimalNest
{
	public long TimeStamp;

	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;
	public int Seed;
	public int EquipmentPoints;
	
	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlockStart;
	public int TerrainBlockTarget;
	public BuildComponentBase.ROATATION_TYPE RotationType;

	public string AINestKey;
	public int AIInfoIndex;
	public int DifficultyLevel;
}
public struct NTS_AISpawnAnimalQuest
{
	public long TimeStamp;

	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;
	public int AIQuestControllerID;
	public int Seed;
	public int EquipmentPoints;

	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlockStart;
	public int TerrainBlockTarget;
	public BuildComponentBase.ROATATION_TYPE RotationType;

	public string AIAnimalaQuestKey;
	public int AIInfoIndex;
	public int DifficultyLevel;
	public byte Type;
}
public struct NTS_AISpawnCreaturesFinished
{
	public int[] NTIdentityIds;
}
public struct NTS_AISpawnNpc
{
	public long TimeStamp;

	public int AIPlayerID;
	public int Seed;

	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlockStart;
	public int TerrainBlockTarget;
	
	public byte Type;
}
public struct NTS_AISpawnNpcAttack
{
	public long TimeStamp;

	public byte PrepareType;
	public byte AttackType;
	public byte AttackImmoType;
	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;

	public int Seed;
	public int EquipmentPoints;
	/// <summary>
	/// SiegePoints appears only in this record, whereas EquipmentPoints also appears in NTS_AIIS
	/// and in the defend, nest and quest spawns.
	/// </summary>
	public int SiegePoints;

	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlockStart;
	public int TerrainBlockTarget;

	public int ItemCreatureID;
	public string AIInfoContainerKey;
	public int AIInfoIndex;

	public NTS_AIIS NTS_AIIS;

	public int[] AIPlayerIDsHostileTo;
	public float ObjectiveDestructionMaxPoints;
}
public struct NTS_AISpawnNpcGroup
{
	public long TimeStamp;

	public int AIPlayerIDThis;
	public int AIPlayerIDTarget;
	public byte Type;

	public int Seed;

	public int NTIdentiyIDInitCLIENT;
	public int TerrainBlockStart;
	public int TerrainBlockTarget;

	public int ItemCreatureID;
	public int ItemEventID;
	public int AIRMType;
}
public struct NTS_AITameAnimalCommand
{
	public long TimeStamp;

	public byte Type;
	
	public int NTIdentityIDCreature;
	public int AIPlayerID;
}
public struct NTS_AITameCageUpdate
{
	public long TimeStamp;

	public byte Type;

	public int NTIdetntiyIDBuildComponent;
	public int NTIdentityIDCreature;
	public int AIPlayerID;
	public float FullTrustValue;
	public float Time;
}
public struct NTS_AITameCreature
{
	public long TimeStamp;

	public int AIPlayerID;
	public int NTIdentityIDNpc;
	public int NTIdentityIDCreature;
	public int NTIdentityIDBuildComponent;
	public int AIControllerID;
	public byte Type;
	public long TimeNextTameInteraction;
	public int Seed;
	public float FullTrustValue;
	public float FullActionPoints;

	public string FirstName;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
public struct NTS_AITameCreatureUpdate
{
	public long TimeStamp;

	public byte Type;

	public int AIPlayerID;
	public int NTIdentityIDCreature;
	public float FullTrustValue;
	public float FullActionPoints;
	public float Time;

	public int UnitsInUse;
}
public struct NTS_AITameInteraction
{
	public long TimeStamp;

	public int ID;

	public int NTIdentityIDCreature0;
	public int NTIdentityIDCreature1;
	public long NTTime;

	public byte Type;
	public bool IsRemove;
}
public struct NTS_AITameLinkOwner
{
	public long TimeStamp;
	
	public int AIPlayerIDRequest;
	
	public int NTIdentityIDCreature0;
	public int NTIdentityIDCreature1;
	/// <summary>
	/// Time is a long here, while NTS_AITameCageUpdate and NTS_AITameCreatureUpdate hold Time as a
	/// float.
	/// </summary>
	public long Time;

	public bool IsInvalid;
}
public struct NTS_AITameLureNotification
{
	public long TimeStamp;

	public byte Type;
	public int AIPlayerID;
}
public struct NTS_AIUpdateAnimalCarrion
{
	public long TimeStamp;
	public int AIControllerID;
	public byte State;
}
public struct NTS_AIUpdateAnimalGroup
{
	public long TimeStamp;
	public int AIControllerID;
	public byte State;
}
public struct NTS_AIUpdateAnimalPet
{
	public long TimeStamp;
	public int AIControllerID;
	public byte State;
}
/// <summary>
/// NTS_AddFRExpire below repeats these fields and adds ExecuteType, ReferencedID, Type, ValueInt
/// and ValueFloat; both carry two longs, TimeStamp and TimeStampFinished.
/// </summary>
public struct NTS_AddFRCExpire
{
	public long TimeStamp;

	public int AIPlayerIDTo;
	public int AIPlayerIDFrom;

	public int ItemFRID;
	public int ID;
	public int DiplomacyValue;

	public long TimeStampFinished;
}
public struct NTS_AddFRExpire
{
	public long TimeStamp;

	public byte ExecuteType;

	public int AIPlayerIDTo;
	public int AIPlayerIDFrom;

	public int ItemFRID;
	public int ID;
	public int DiplomacyValue;
	public long TimeStampFinished;

	public int ReferencedID;
	public byte Type;
	public int ValueInt;
	public float ValueFloat;
}
public struct NTS_BuildBuildComponent
{
	public long TimeStamp;

	public byte Type;

	public int NTIdentiyIDInitCLIENT;
	/// <summary>
	/// The failure record below keeps TimeStamp, Type, this NTIdentidyIDsPre array and the skill
	/// snapshot, and drops the identities, power changes and move info.
	/// </summary>
	public int[] NTIdentidyIDsPre;
	public NTS_NTIdentity[] NTS_NTIdentities;
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;
	public NTS_MoveBuildComponentInfo NTS_MoveBuildComponentInfo;
}
public struct NTS_BuildBuildComponentFail
{
	public long TimeStamp;
	public byte Type;

	public int[] NTIdentidyIDsPre;
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
public struct NTS_BuildComponentActionInValid
{
	/// <summary>
	/// As a const it takes no space in instances, and because it is 0, a default
	/// NTS_BuildComponentActionInValid already has Reason equal to REASON_ARTILLERY_NO_AMMO.
	/// </summary>
	public const int REASON_ARTILLERY_NO_AMMO = 0;

	public int NTIdentityIDBuildComponent;
	public int Reason;
}
public struct NTS_BuildComponentAddItem
{
	public long TimeStamp;
	public int NTIdentityIDBuildComponent;

	public bool IsSpecial;
	public NTS_BuildComponentItemSlot NTS_BuildComponentItemSlot;
}
public struct NTS_BuildComponentAnimalCageUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	/// <summary>
	/// IsWFSVUpdate, IsChangeType and IsChangePreferNpc are separate bools, so one record may set
	/// several of them at once.
	/// </summary>
	public bool IsWFSVUpdate;
	public bool IsChangeType;
	public bool IsChangePreferNpc;

	public byte Type;
	public bool IsInvalid;
	public bool IsTenseMechanism;
	public int ItemAnimalLureID;
}
public struct NTS_BuildComponentArtilleryChangeAmmo
{
	public int NTIdentityIDBuildComponent;
	public int AmmoID;
}
public struct NTS_BuildComponentArtilleryChangeOrientation
{
	public int NTIdentityIDBuildComponent;
	public long TimeStamp;
	public bool IsActive;
}
public struct NTS_BuildComponentArtilleryStartUsing
{
	public int NTIdentityIDBuildComponent;
	public long TimeStamp;
}
public struct NTS_BuildComponentBCIBAddItem
{
	public byte Type;

	public int NTIdentityID;

	public NTS_ItemUnitResource NTS_ItemUnit;
	/// <summary>
	/// SlotIndex is a byte here, limiting it to 0 to 255, while NTS_BuildComponentBCMProduceLoot
	/// and NTS_BuildComponentBedUnlinkNpcOnSlot use int.
	/// </summary>
	public byte SlotIndex;
}
public struct NTS_BuildComponentBCIBAddItems
{
	public byte Type;
	/// <summary>
	/// Each element holds its own Type as well as this outer Type; the struct does not force the
	/// two to match, and the array is null by default.
	/// </summary>
	public NTS_BuildComponentBCIBAddItem[] NTS_BuildComponentBCIBAddItem;
}
public struct NTS_BuildComponentBCMProduceLoot
{
	public long TimeStamp;
	public int NTIdentityIDBuildComponent;
	public int SlotIndex;
}
public struct NTS_BuildComponentBCMSetOverPowered
{
	public long TimeStamp;
	public int NTIdentityIDBuildComponent;
	public bool Value;
	public float Time;
}
public struct NTS_BuildComponentBedChangeType
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;
	public byte Type;
	public bool IsInvalid;
}
public struct NTS_BuildComponentBedLinkNpcInvalid
{
	public int NTIdentityIDBuildComponent;
	/// <summary>
	/// Unlike NTS_BuildComponentActionInValid, this struct declares no constants for Reason.
	/// </summary>
	public int Reason;
}
public struct NTS_BuildComponentBedUnlinkNpcOnSlot
{
	public int NTIdentityIDBuildComponent;
	public int NTIdentityIDNpc;
	public int SlotIndex;
}
public struct NTS_BuildComponentCraftAddCraftJob
{
	public int NTIdentityIDBuildComponent;
	public int CraftJobID;
	public int CraftItemID;
	public int Count;
	public bool IsInfinity;
	public int CraftType;
	public Vector2Byte QualityRange;
	/// <summary>
	/// ItemInfos is an array of CraftInfo.CraftItemInfo and is null in a default value.
	/// </summary>
	public CraftInfo.CraftItemInfo[] ItemInfos;
}
public struct NTS_BuildComponentCraftCancelCraftJob
{
	public int NTIdentityIDBuildComponent;
	/// <summary>
	/// A job is named by the building identity plus CraftJobID, the same pair carried by
	/// NTS_BuildComponentCraftAddCraftJob.
	/// </summary>
	public int CraftJobID;
}
