/*
 * Registers notice boards with the medical or prison AI manager according to DefineType, and
 * unregisters them when destroyed, at which point community and hospital room expectations are
 * also rechecked. A board is registered only once Init has run. A COMMUNITY_ROOM board is
 * registered with neither manager, and the save data holds no fields.
 */
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.Rendering;

public class BuildComponentNoticeBoard : BuildComponent
{
	public DEFINE_TYPE DefineType;

	public enum DEFINE_TYPE
	{
		COMMUNITY_ROOM,
		HOSPITAL_ROOM,
		PRISON,
	}

	public BuildComponentNoticeBoard()
	{
		
	}

	public void InitBuildComponentNoticeBoard()
	{
		if (DefineType == DEFINE_TYPE.HOSPITAL_ROOM)
		{
			AIMedicalManager.OnBuildComponentNoticeBoardAddAction(this);
		}
		else if (DefineType == DEFINE_TYPE.PRISON)
		{
			AIPrisonManager.OnBuildComponentNoticeBoardAddAction(this);
		}
	}

	public void LoadBuildComponentNoticeBoard(SaveBuildComponentNoticeBoard save)
	{

	}

	public SaveBuildComponentNoticeBoard SaveBuildComponentNoticeBoard()
	{
		return new SaveBuildComponentNoticeBoard()
		{
			
		};
	}

	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
		// Both rechecks run for every board type, before the type-specific removal below.
		NpcExpectationManager.RecheckAllExpectationsCommunityRoomFromBuildRoomManager(NTTimeManager.NTTimeGame);
		NpcExpectationManager.RecheckAllExpectationsHospitalRoomFromBuildRoomManager(NTTimeManager.NTTimeGame);
		if (DefineType == DEFINE_TYPE.HOSPITAL_ROOM)
		{
			AIMedicalManager.OnBuildComponentNoticeBoardRemoveAction(this);
		}
		else if (DefineType == DEFINE_TYPE.PRISON)
		{
			AIPrisonManager.OnBuildComponentNoticeBoardRemoveAction(this);
		}
	}
}
