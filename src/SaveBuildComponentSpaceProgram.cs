/*
 * Serializable snapshot of the space program component: outer fields mirror the component's own
 * state, and each nested class holds what one nested object of BuildComponentSpaceProgram writes
 * in Save and reads back in Load. Every nested field has an initialiser, so a fresh snapshot
 * already carries empty sub-objects.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentSpaceProgram : SaveBuildComponent
{
	public bool IsPaused;

	public SaveNTProgressController NTProgressController = new SaveNTProgressController();

	/// <summary>
	/// Defaults to the first build stage, matching a new component.
	/// </summary>
	public AIEndEventManager.SP_STATE State = AIEndEventManager.SP_STATE.BUILD_THRUSTERS;

	public SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo SaveSPBuildModuleInfoThrusters = new SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo();

	public SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo SaveSPBuildModuleInfoSupplyModule = new SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo();

	public SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo SaveSPBuildModuleInfoCockpit = new SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo();

	public SaveBuildComponentSpaceProgram.SaveSPRefuelInfo SaveSPRefuelInfoAll = new SaveBuildComponentSpaceProgram.SaveSPRefuelInfo();

	public SaveBuildComponentSpaceProgram.SaveSPTestPrepareInfo SaveSPTestPrepareInfoAll = new SaveBuildComponentSpaceProgram.SaveSPTestPrepareInfo();

	public SaveBuildComponentSpaceProgram.SaveSPNpcsInfo SaveSPNpcsInfoAll = new SaveBuildComponentSpaceProgram.SaveSPNpcsInfo();

	public SaveBuildComponentSpaceProgram.SaveSPLaunchController SaveSPLaunchControllerFinal = new SaveBuildComponentSpaceProgram.SaveSPLaunchController();

	public SaveReactorAlarmController SaveReactorAlarmController = new SaveReactorAlarmController();

	/// <summary>
	/// -1 while no ship has been registered with AIEndEventManager.
	/// </summary>
	public int AIEndEventSpaceShipInfoID = -1;

	[Serializable]
	public class SaveSPBuildModuleInfo
	{
		public BuildComponentSpaceProgram.SPBuildModuleInfo.STATE State;

		public int CurrentBuildSteps;

		public int MaxBuildSteps;

		public SaveBCIB BCIB = new SaveBCIB();
	}

	[Serializable]
	public class SaveSPRefuelInfo
	{
		public BuildComponentSpaceProgram.SPRefuelInfo.STATE State;

		public SaveBCIB BCIB = new SaveBCIB();
	}

	[Serializable]
	public class SaveSPTestPrepareInfo
	{
		public SaveNTTimerExpire NTTimerExpireCoolDown = new SaveNTTimerExpire();
	}

	/// <summary>
	/// Has no fields; crew slot links are not written into this save.
	/// </summary>
	[Serializable]
	public class SaveSPNpcsInfo
	{
	}

	[Serializable]
	public class SaveSPLaunchController
	{
		public bool IsThrusters;

		public bool IsGround;

		public bool IsGroundStop;

		public bool IsBridge;

		public bool IsSoundLaunch;

		public bool IsLaunch;

		/// <summary>
		/// Set true by every Save; a false value makes Load keep the launch defaults.
		/// </summary>
		public bool IsInit;

		public SaveNTTimerExpire SaveNTTimerLaunch = new SaveNTTimerExpire();

		public SaveTParticleSystem TParticleSystemThrusters = new SaveTParticleSystem();

		public SaveTParticleSystem TParticleSystemGround = new SaveTParticleSystem();

		public List<SaveTParticleSystem> TParticleSystemsBridge = new List<SaveTParticleSystem>();
	}
}
