/*
 * Holds the state of a space program build as plain public fields with no logic: progress, stage,
 * pause flag, three build modules, refuelling, test-preparation cooldown, launch sequence and
 * reactor alarm. Nested classes group each part's fields, and two of them keep the state enum of
 * the matching BuildComponentSpaceProgram part.
 */
using System.Collections.Generic;

public class SaveBuildComponentSpaceProgram
{
    public SaveFieldNTProgressController NTProgressController;

    public AIEndEventManager.SP_STATE State;

    public bool IsPaused;

    /// <summary>
    /// All three modules share one type, so which module an entry describes is known only from the
    /// field it is stored in.
    /// </summary>
    public SaveSPBuildModuleInfo SaveSPBuildModuleInfoThrusters;
    public SaveSPBuildModuleInfo SaveSPBuildModuleInfoSupplyModule;
    public SaveSPBuildModuleInfo SaveSPBuildModuleInfoCockpit;

    public SaveSPRefuelInfo SaveSPRefuelInfoAll;

    public SaveSPNpcsInfo SaveSPNpcsInfoAll;

    public SaveSPTestPrepareInfo SaveSPTestPrepareInfoAll;

    /// <summary>
    /// Kept as an int ID, not as an object reference.
    /// </summary>
    public int AIEndEventSpaceShipInfoID;

    public SaveSPLaunchController SaveSPLaunchControllerFinal;

    public SaveReactorAlarmController SaveReactorAlarmController;

    public class SaveSPLaunchController
    {
        public bool IsInit;
        public SaveFieldNTTimer SaveNTTimerLaunch;

        public bool IsThrusters;
        public bool IsGround;
        public bool IsGroundStop;
        public bool IsBridge;

        public bool IsSoundLaunch;
        public bool IsLaunch;

        /// <summary>
        /// Starts as an empty list, so it is not null on a new instance; the two single particle
        /// fields start null.
        /// </summary>
        public List<SaveTParticleSystem> TParticleSystemsBridge = new List<SaveTParticleSystem>();
        public SaveTParticleSystem TParticleSystemThrusters;
        public SaveTParticleSystem TParticleSystemGround;
    }

    public class SaveSPNpcsInfo
    {
        //there is no save saved or needed here, because space program building npc set happens via actions that are allways safed in BC_Speceprogram!
        //thus duplicate save saving is overkill for slots and not needed
    }

    public class SaveSPBuildModuleInfo
    {
        public BuildComponentSpaceProgram.SPBuildModuleInfo.STATE State;

        public SaveBCIB BCIB;

        public int CurrentBuildSteps;
        public int MaxBuildSteps;
    }
    public class SaveSPRefuelInfo
    {
        public BuildComponentSpaceProgram.SPRefuelInfo.STATE State;

        public SaveBCIB BCIB;
    }
    public class SaveSPTestPrepareInfo
    {
        public SaveFieldNTTimerExpire NTTimerExpireCoolDown;
    }
}
