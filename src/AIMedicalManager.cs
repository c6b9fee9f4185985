/*
 * Holds per-owner medical settings for every player in AIPlayerManager.AIPlayers: a search range
 * and a medicate permission for each diplomacy type, a flag for whether other players may medicate
 * this owner's people, and a list of doctor NPCs with enabled flags. The static manager builds
 * these entries for a new game or from a save, and the job-allowance queries read them to decide
 * whether transport, medicate and feed work toward a diplomacy type is permitted. Each method
 * ending in Client changes the main owner's entry and then calls NTStateUpdateClientDI. That call
 * packs the entry into a network state update and asks for hospital-room notice boards to be
 * re-initialised. Incoming updates arrive through NTStateUpdateFromNTSDI, which overwrites the
 * matching entry. AIMF_Info only holds start and target map points and terrain blocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AIMedicalManager
{
    #region Manager

    /// <summary>
    /// Lower bound that NT_DIRangeClient clamps ranges to; IsMinRange also reports any value at or
    /// below it as the minimum.
    /// </summary>
    public const int MIN_MEDICAL_SEARCH_RANGE = 15;

    /// <summary>
    /// Upper bound for ranges and the default MAINPLAYER range; GetAIDiplomacyInfoSearchRange
    /// reports any range at or above it as float.MaxValue.
    /// </summary>
    public const int MAX_MEDICAL_SEARCH_RANGE = 100;

    public static void Init()
    {
    }

    public static void DestroyAll()
    {
        // Must run before ReInitStartNewGame or Load, because both fill the dictionary with Add,
        // which throws ArgumentException on an owner ID already present.
        AIPlayerMedicalInfos.Clear();
    }

    /// <summary>
    /// Builds a default entry for each AIPlayer, keyed by that player's own OwnerID rather than by
    /// the key it has in AIPlayerManager.AIPlayers.
    /// </summary>
    public static void ReInitStartNewGame()
    {
        foreach (KeyValuePair<int, AIPlayer> kvp in AIPlayerManager.AIPlayers)
        {
            AIPlayerMedicalInfo aiPlayerMedicalInfo = CreateAIPlayerMedicalInfo(kvp.Value);

            AIPlayerMedicalInfos.Add(aiPlayerMedicalInfo.AIPlayer.OwnerID, aiPlayerMedicalInfo);
        }
    }

    public static void Load(SaveAIMedicalManager save)
    {
        // Save always sets IsInit to true, so a save without it carries no medical data and
        // defaults are rebuilt instead.
        if (save.IsInit == false)
        {
            ReInitStartNewGame();
        }
        else
        {
            foreach (SaveAIPlayerMedicalInfo aiMannah in save.AIPlayerMedicalInfos)
            {
                AIPlayerMedicalInfo aiPlayerMedicalInfo = new AIPlayerMedicalInfo();
                // Load resolves the player through the mapped owner ID, so the key on the next
                // line can differ from the AIPlayerID stored in the save.
                aiPlayerMedicalInfo.Load(aiMannah);

                AIPlayerMedicalInfos.Add(aiPlayerMedicalInfo.AIPlayer.OwnerID, aiPlayerMedicalInfo);
            }
        }
    }

    public static SaveAIMedicalManager Save()
    {
        SaveAIMedicalManager save = new SaveAIMedicalManager();
        // Marks the save as carrying medical data so Load restores it instead of rebuilding
        // defaults.
        save.IsInit = true;
        foreach (KeyValuePair<int, AIPlayerMedicalInfo> kvp in AIPlayerMedicalInfos)
        {
            SaveAIPlayerMedicalInfo aiPlayerMedicalInfo = kvp.Value.Save();

            save.AIPlayerMedicalInfos.Add(aiPlayerMedicalInfo);
        }

        return save;
    }

    private static AIPlayerMedicalInfo CreateAIPlayerMedicalInfo(AIPlayer aiPlayer)
    {
        AIPlayerMedicalInfo aiPlayerMedicalInfo = new AIPlayerMedicalInfo();
        aiPlayerMedicalInfo.AIPlayer = aiPlayer;
        // Starts true for the entry whose player is the human-controlled one and for AI players
        // NEUTRAL toward the main owner; any other relation starts false, so
        // IsAllowedMedicateFromOtherPlayer refuses to medicate them.
        aiPlayerMedicalInfo.IsLetAlliedMedicate = aiPlayer.IsPlayer || AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayer.OwnerID) == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL;
        // Creates one settings record per value that Enum.GetValues yields, so the later lookups
        // by type find a record for every diplomacy type.
        foreach (AIPlayerManager.DIPLOMACY_TYPE dType in Enum.GetValues(typeof(AIPlayerManager.DIPLOMACY_TYPE)))
        {
            AIPlayerMedicalInfo.AIDiplomacyInfo diplomacyInfo = new AIPlayerMedicalInfo.AIDiplomacyInfo();
            diplomacyInfo.DiplomacyType = dType;
            if (dType == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
            {
                // MAINPLAYER gets the full range of 100, later reported as float.MaxValue, and is
                // the only type allowed to medicate by default.
                diplomacyInfo.SearchRange = (float)MAX_MEDICAL_SEARCH_RANGE;
                diplomacyInfo.IsMedicateAllowed = true;
            }
            else if (dType == AIPlayerManager.DIPLOMACY_TYPE.ALLIED)
            {
                // ALLIED gets 100 * 0.65 = 65 and medication off; the else branch sets the same
                // values for every remaining type.
                diplomacyInfo.SearchRange = (float)MAX_MEDICAL_SEARCH_RANGE * 0.65f;
                diplomacyInfo.IsMedicateAllowed = false;
            }
            else
            {
                diplomacyInfo.SearchRange = (float)MAX_MEDICAL_SEARCH_RANGE * 0.65f;
                diplomacyInfo.IsMedicateAllowed = false;
            }

            aiPlayerMedicalInfo.AIDiplomacyInfos.Add(diplomacyInfo);
        }

        return aiPlayerMedicalInfo;
    }

    #endregion Manager

    #region Public

    /// <summary>
    /// Returns true for MAINPLAYER. For any other type, each entry whose owner stands in relation
    /// dt to aiPlayerID must have IsLetAlliedMedicate set. For example, with two allies where one
    /// flag is false, the result is false. With no matching owners, it stays true.
    /// </summary>
    public static bool IsAllowedMedicateFromOtherPlayer(int aiPlayerID, AIPlayerManager.DIPLOMACY_TYPE dt)
    {
        if (dt == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
        {
            return true;
        }

        bool value = true;
        foreach (KeyValuePair<int, AIPlayerMedicalInfo> kvp in AIPlayerMedicalInfos)
        {
            // The relation is computed from aiPlayerID toward each owner, so the same owner can
            // match for one caller and not for another.
            AIPlayerManager.DIPLOMACY_TYPE aiDT = AIPlayerManager.GetDiplomacyType(aiPlayerID, kvp.Value.AIPlayer.OwnerID);
            if (dt == aiDT)
            {
                if (kvp.Value.IsLetAlliedMedicate == false)
                {
                    value = false;
                }
            }
        }

        return value;
    }

    #endregion Public

    #region Diplomacy

    /// <summary>
    /// Shifts the main owner's range for dt by value, which may be negative, and clamps it into
    /// 15..100. For example, 65 + 50 = 115 becomes 100, and 65 - 60 = 5 becomes 15. The state is
    /// then broadcast.
    /// </summary>
    public static void NT_DIRangeClient(AIPlayerManager.DIPLOMACY_TYPE dt, int value)
    {
        // Without a main-owner entry the command does nothing and nothing is sent.
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }

        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo info in AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].AIDiplomacyInfos)
        {
            if (info.DiplomacyType == dt)
            {
                info.SearchRange = Mathf.Clamp(info.SearchRange + value, (float)MIN_MEDICAL_SEARCH_RANGE, (float)MAX_MEDICAL_SEARCH_RANGE);
            }
        }

        NTStateUpdateClientDI();
    }

    /// <summary>
    /// Flips the medicate permission for dt on the main owner's entry and broadcasts it.
    /// </summary>
    public static void NT_DIAllowedClient(AIPlayerManager.DIPLOMACY_TYPE dt)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }

        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo info in AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].AIDiplomacyInfos)
        {
            if (info.DiplomacyType == dt)
            {
                info.IsMedicateAllowed = !info.IsMedicateAllowed;
            }
        }

        NTStateUpdateClientDI();
    }

    public static void NT_DILetAlliedMedicateClient()
    {
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }

        // Flips whether other players may medicate the main owner's people;
        // IsAllowedMedicateFromOtherPlayer reads this flag.
        AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].IsLetAlliedMedicate = !AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].IsLetAlliedMedicate;

        NTStateUpdateClientDI();
    }

    /// <summary>
    /// Registers a living NPC of the main owner as an enabled doctor; null, foreign or dead NPCs
    /// are ignored with no broadcast.
    /// </summary>
    public static void NT_AddDoctorClient(Npc npc)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }
        if (npc == null || npc.NTIdentity.IsMainOwner() == false || npc.NpcStatusController.IsDead() == true)
        {
            return;
        }

        // A false result means the NPC was already listed; it is only logged, and the state is
        // still broadcast and job sections refreshed.
        bool isValid = AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].AddAIDoctorInfo(npc.NTIdentity.ID);
        if (isValid == false)
        {
            Log.Writeln(Log.WARN, "Doctor already added " + npc.CreatureControlInfo.GetFullName());
        }

        NTStateUpdateClientDI();
        // Job sections depend on doctor status through IsJobSectionLockedDoctor and
        // IsNpcDoctorJobForced, so they are refreshed after the list changes.
        npc.UpdateJobSections();
    }

    /// <summary>
    /// Called when an NPC dies, so there is no dead check. Most dying NPCs were never doctors, so a
    /// failed removal is expected and is not logged.
    /// </summary>
    public static void NT_RemoveDoctorOnDie_ONDIE(Npc npc)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID) )
        {
            return;
        }
        if (npc == null || npc.NTIdentity.IsMainOwner() == false)
        {
            return;
        }

        // could also be none existining because the npc was not a doctor at all, so fail is fine
        bool success = AIPlayerMedicalInfos[npc.NTIdentity.OwnerID].RemoveAIDoctorInfo(npc.NTIdentity.ID);
        // Returns before broadcasting when nothing was removed, so the death of a non-doctor sends
        // no state update.
        if (success == false)
        {
            return;
        }

        NTStateUpdateClientDI();
    }

    public static void NT_RemoveDoctorClient(Npc npc)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID) )
        {
            return;
        }
        if (npc == null || npc.NTIdentity.IsMainOwner() == false || npc.NpcStatusController.IsDead() == true)
        {
            return;
        }

        // A false result means the NPC was not listed; it is only logged, and the broadcast and
        // refresh still happen.
        bool isValid = AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].RemoveAIDoctorInfo(npc.NTIdentity.ID);
        if (isValid == false)
        {
            Log.Writeln(Log.WARN, "Doctor already removed " + npc.CreatureControlInfo.GetFullName());
        }

        NTStateUpdateClientDI();
        npc.UpdateJobSections();
    }

    /// <summary>
    /// Flips a listed doctor's enabled flag without removing it from the list; an unlisted NPC only
    /// triggers a warning.
    /// </summary>
    public static void NT_SetEnabledDoctorClient(Npc npc)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }
        if (npc == null || npc.NTIdentity.IsMainOwner() == false || npc.NpcStatusController.IsDead() == true)
        {
            return;
        }

        bool success = AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].SetAIDoctorInfoSwitchEnabled(npc.NTIdentity.ID);
        if (success == false)
        {
            Log.Writeln(Log.WARN, "Doctor not existing " + npc.CreatureControlInfo.GetFullName());
        }

        NTStateUpdateClientDI();
        npc.UpdateJobSections();
    }

    public static void NTStateUpdateClientDI()
    {
        if (!AIPlayerMedicalInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }

        // Packs only the main owner's entry; other owners' entries change only through
        // NTStateUpdateFromNTSDI.
        NTS_StateUpdateAIMedicalManagerDI nts = AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].CreateNTS_DI();
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerAIMedicalManagerDI.AddStateUpdate(0, nts);

        TryReInitBuildComponents(NTSettings.MAIN_OWNER_ID);
    }

    public static void NTStateUpdateFromNTSDI(NTS_StateUpdateAIMedicalManagerDI nts, int ownerID)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(ownerID))
        {
            return;
        }

        // Overwrites settings and replaces the doctor list wholesale with the received state; an
        // owner without an entry is ignored.
        AIPlayerMedicalInfos[ownerID].SetUpFromNTS(nts);

        TryReInitBuildComponents(ownerID);
    }

    public static void TryReInitBuildComponents(int ownerID)
    {
        // The loop does not filter on ownerID: every HOSPITAL_ROOM notice board in BuildingManager
        // is passed to TryReInitBuildComponent.
        foreach (BuildComponentNoticeBoard b in MainManager.BuildingManager.BuildComponentsNoticeBoard)
        {
            if (b.DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM)
            {
                PlayerBuildComponentController.TryReInitBuildComponent(b);
            }
        }
    }

    public static void OnBuildComponentNoticeBoardAddAction(BuildComponentNoticeBoard b)
    {
        // Adding a hospital room of the main owner changes whether doctor job sections are locked
        // or forced, since both depend on GetMedicalBoard, so every listed doctor refreshes.
        if (b.DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM && b.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            foreach (AIPlayerMedicalInfo.AIDoctorInfo l2LDoctor in AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].AIDoctorInfos)
            {
                // A stored ID can stop resolving to an Npc; such entries are skipped rather than
                // removed.
                Npc npc = NTIdentityManager.GetObjectAs<Npc>(l2LDoctor.NpcID);
                if (npc != null)
                {
                    npc.UpdateJobSections();
                }
            }
        }
    }

    public static void OnBuildComponentNoticeBoardRemoveAction(BuildComponentNoticeBoard b)
    {
        // Removing the main owner's hospital room has the mirror effect: GetMedicalBoard may
        // return null, so listed doctors refresh and can lose the forced doctor job.
        if (b.DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM && b.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            foreach (AIPlayerMedicalInfo.AIDoctorInfo l2LDoctor in AIPlayerMedicalInfos[NTSettings.MAIN_OWNER_ID].AIDoctorInfos)
            {
                Npc npc = NTIdentityManager.GetObjectAs<Npc>(l2LDoctor.NpcID);
                if (npc != null)
                {
                    npc.UpdateJobSections();
                }
            }
        }
    }

    #endregion Diplomacy

    #region Range

    public static bool IsMinRange(float value)
    {
        // The comparison is inclusive because NT_DIRangeClient clamps to exactly 15, so a value at
        // the bound must count as the minimum.
        return value <= MIN_MEDICAL_SEARCH_RANGE;
    }

    public static bool IsMaxRange(float value)
    {
        // The comparison is inclusive for the same reason at 100, the clamp's upper bound.
        return value >= MAX_MEDICAL_SEARCH_RANGE;
    }

    #endregion Range

    #region Job Section

    /// <summary>
    /// Needs a record of this type with IsMedicateAllowed set. For other than MAINPLAYER, the
    /// matching players must also permit medication. With the defaults, ALLIED yields false,
    /// because its permission starts off.
    /// </summary>
    public static bool IsDiplomacyTypeTransportJobAllowed(int aiPlayerID, AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(aiPlayerID))
        {
            return false;
        }

        bool valid = false;
        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo info in AIPlayerMedicalInfos[aiPlayerID].AIDiplomacyInfos)
        {
            if (info.DiplomacyType == diplomacyType && info.IsMedicateAllowed)
            {
                valid = true;
            }
        }

        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
        {
            return valid;
        }

        return valid && IsAllowedMedicateFromOtherPlayer(aiPlayerID, diplomacyType);
    }

    /// <summary>
    /// Uses exactly the same rule as the transport and feed checks; all three read the single
    /// IsMedicateAllowed flag per diplomacy type.
    /// </summary>
    public static bool IsDiplomacyTypeMedicateJobAllowed(int aiPlayerID, AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(aiPlayerID))
        {
            return false;
        }

        bool valid = false;
        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo info in AIPlayerMedicalInfos[aiPlayerID].AIDiplomacyInfos)
        {
            if (info.DiplomacyType == diplomacyType && info.IsMedicateAllowed)
            {
                valid = true;
            }
        }

        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
        {
            return valid;
        }

        return valid && IsAllowedMedicateFromOtherPlayer(aiPlayerID, diplomacyType);
    }

    /// <summary>
    /// Uses the same rule as the two checks above; the feed job has no separate permission.
    /// </summary>
    public static bool IsDiplomacyTypeFeedJobAllowed(int aiPlayerID, AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(aiPlayerID))
        {
            return false;
        }

        bool valid = false;
        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo info in AIPlayerMedicalInfos[aiPlayerID].AIDiplomacyInfos)
        {
            if (info.DiplomacyType == diplomacyType && info.IsMedicateAllowed)
            {
                valid = true;
            }
        }

        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
        {
            return valid;
        }

        return valid && IsAllowedMedicateFromOtherPlayer(aiPlayerID, diplomacyType);
    }

    #endregion Job Section

    #region GET

    /// <summary>
    /// Returns the live AIDiplomacyInfo object, a class, so a caller that changes it changes the
    /// manager's state; returns null for an unknown owner or type.
    /// </summary>
    public static AIPlayerMedicalInfo.AIDiplomacyInfo GetAIDiplomacyInfo(int aiPlayerID, AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(aiPlayerID))
        {
            return null;
        }

        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo info in AIPlayerMedicalInfos[aiPlayerID].AIDiplomacyInfos)
        {
            if (info.DiplomacyType == diplomacyType)
            {
                return info;
            }
        }

        return null;
    }

    public static float GetAIDiplomacyInfoSearchRange(int aiPlayerID, AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (!AIPlayerMedicalInfos.ContainsKey(aiPlayerID))
        {
            return 0f;
        }

        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo info in AIPlayerMedicalInfos[aiPlayerID].AIDiplomacyInfos)
        {
            if (info.DiplomacyType == diplomacyType)
            {
                // Example: a range of 100 is returned as float.MaxValue, so the search is
                // unbounded, while 65 is returned as 65. A missing owner or type gives 0.
                return info.SearchRange >= MAX_MEDICAL_SEARCH_RANGE ? float.MaxValue : info.SearchRange;
            }
        }

        return 0f;
    }

    /// <summary>
    /// Returns the first HOSPITAL_ROOM board owned by aiPlayerID, or null when the owner has none.
    /// </summary>
    public static BuildComponentNoticeBoard GetMedicalBoard(int aiPlayerID)
    {
        foreach (BuildComponentNoticeBoard b in MainManager.BuildingManager.BuildComponentsNoticeBoard)
        {
            if (b.DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM && b.NTIdentity.OwnerID == aiPlayerID)
            {
                return b;
            }
        }

        return null;
    }

    public static bool IsContainNpcDoctor(Npc npc)
    {
        if (npc == null)
        {
            return false;
        }

        if (!AIPlayerMedicalInfos.ContainsKey(npc.NTIdentity.OwnerID))
        {
            return false;
        }

        // Looks the NPC up under its own owner's entry, so it works for any owner, not only the
        // main one.
        return AIPlayerMedicalInfos[npc.NTIdentity.OwnerID].ContainesAIDoctorInfo(npc.NTIdentity.ID);
    }

    public static bool IsNpcDoctorEnabled(Npc npc)
    {
        if (npc == null)
        {
            return false;
        }

        if (!AIPlayerMedicalInfos.ContainsKey(npc.NTIdentity.OwnerID))
        {
            return false;
        }

        return AIPlayerMedicalInfos[npc.NTIdentity.OwnerID].IsAIDoctorInfoEnabled(npc.NTIdentity.ID);
    }

    public static bool IsJobSectionLockedDoctor(Npc npc, NpcJobManager.NpcJobSection npcJobSect)
    {
        if (npc == null)
        {
            return false;
        }

        if (!AIPlayerMedicalInfos.ContainsKey(npc.NTIdentity.OwnerID))
        {
            return false;
        }

        // Without a hospital board of that owner, no job section is locked.
        if (GetMedicalBoard(npc.NTIdentity.OwnerID) == null)
        {
            return false;
        }

        // True only for the DOCTOR section of an NPC listed and enabled as a doctor.
        return npcJobSect.Type == NpcJobManager.NPCJOB_SECTION.DOCTOR && AIPlayerMedicalInfos[npc.NTIdentity.OwnerID].IsAIDoctorInfoEnabled(npc.NTIdentity.ID);
    }

    public static bool IsNpcDoctorJobForced(Npc npc)
    {
        // When npc is null the first test is false and short-circuits, so npc.NTIdentity is never
        // read.
        return IsNpcDoctorEnabled(npc) && GetMedicalBoard(npc.NTIdentity.OwnerID) != null;
    }

    #endregion GET

    #region FIELDS

    /// <summary>
    /// Shared state for every method here, keyed by owner ID; emptied only by DestroyAll.
    /// </summary>
    public static Dictionary<int, AIPlayerMedicalInfo> AIPlayerMedicalInfos = new Dictionary<int, AIPlayerMedicalInfo>();

    #endregion FIELDS
}

public class AIPlayerMedicalInfo
{
    public AIPlayer AIPlayer;
    /// <summary>
    /// The default of true is overridden by CreateAIPlayerMedicalInfo and by Load.
    /// </summary>
    public bool IsLetAlliedMedicate = true;

    /// <summary>
    /// Holds one record per diplomacy type; lookups take the first match by DiplomacyType.
    /// </summary>
    public List<AIDiplomacyInfo> AIDiplomacyInfos = new List<AIDiplomacyInfo>();
    /// <summary>
    /// Holds value-type records, so changing one means copying it out and writing it back at its
    /// index.
    /// </summary>
    public List<AIDoctorInfo> AIDoctorInfos = new List<AIDoctorInfo>();

    #region Load & Save

    public void Load(SaveAIPlayerMedicalInfo save)
    {
        AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
        IsLetAlliedMedicate = save.IsLetAlliedMedicate;

        // Load appends and never clears, so it expects a freshly created instance.
        foreach (SaveAIPlayerMedicalInfo.SaveAIDiplomacyInfo save_aiDiplomacyInfo in save.AIDiplomacyInfos)
        {
            AIDiplomacyInfo aiDiplomacyInfo = new AIDiplomacyInfo();
            aiDiplomacyInfo.DiplomacyType = save_aiDiplomacyInfo.DiplomacyType;
            aiDiplomacyInfo.IsMedicateAllowed = save_aiDiplomacyInfo.IsMedicateAllowed;
            aiDiplomacyInfo.SearchRange = save_aiDiplomacyInfo.SearchRange;

            AIDiplomacyInfos.Add(aiDiplomacyInfo);
        }

        foreach (SaveAIPlayerMedicalInfo.SaveAIDoctorInfo save_aiDoctorInfo in save.AIDoctorInfos)
        {
            AIDoctorInfo aiDoctorInfo;
            aiDoctorInfo = new AIDoctorInfo();
            aiDoctorInfo.NpcID = save_aiDoctorInfo.NpcID;
            aiDoctorInfo.IsEnabled = save_aiDoctorInfo.IsEnabled;

            // Doctors whose NPC does not resolve or is dead are dropped. The NPCs must therefore
            // already be registered with NTIdentityManager when this runs.
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(save_aiDoctorInfo.NpcID);
            if (npc == null || npc.NpcStatusController.IsDead())
            {
                continue;
            }
            AIDoctorInfos.Add(aiDoctorInfo);
        }
    }

    public SaveAIPlayerMedicalInfo Save()
    {
        SaveAIPlayerMedicalInfo save = new SaveAIPlayerMedicalInfo();
        // Requires AIPlayer to be set, which both CreateAIPlayerMedicalInfo and Load do.
        save.AIPlayerID = AIPlayer.OwnerID;
        save.IsLetAlliedMedicate = IsLetAlliedMedicate;

        foreach (AIDiplomacyInfo aiDiplomacyInfo in AIDiplomacyInfos)
        {
            SaveAIPlayerMedicalInfo.SaveAIDiplomacyInfo save_aiDiplomacyInfo = new SaveAIPlayerMedicalInfo.SaveAIDiplomacyInfo();
            save_aiDiplomacyInfo.DiplomacyType = aiDiplomacyInfo.DiplomacyType;
            save_aiDiplomacyInfo.IsMedicateAllowed = aiDiplomacyInfo.IsMedicateAllowed;
            save_aiDiplomacyInfo.SearchRange = aiDiplomacyInfo.SearchRange;

            save.AIDiplomacyInfos.Add(save_aiDiplomacyInfo);
        }

        foreach (AIDoctorInfo aiDoctorInfo in AIDoctorInfos)
        {
            SaveAIPlayerMedicalInfo.SaveAIDoctorInfo save_aiDoctorInfo = new SaveAIPlayerMedicalInfo.SaveAIDoctorInfo();
            save_aiDoctorInfo.NpcID = aiDoctorInfo.NpcID;
            save_aiDoctorInfo.IsEnabled = aiDoctorInfo.IsEnabled;

            save.AIDoctorInfos.Add(save_aiDoctorInfo);
        }

        return save;
    }

    #endregion Load & Save

    #region NPC Doctor Methods

    public bool AddAIDoctorInfo(int npcID)
    {
        // Rejects duplicates by NpcID, so each NPC is listed at most once; a new doctor always
        // starts enabled.
        foreach (AIDoctorInfo info in AIDoctorInfos)
        {
            if (info.NpcID == npcID)
            {
                return false;
            }
        }

        AIDoctorInfos.Add(new AIDoctorInfo()
        {
            NpcID = npcID,
            IsEnabled = true
        });

        return true;
    }

    public bool RemoveAIDoctorInfo(int npcID)
    {
        // Removes only the first match; AddAIDoctorInfo keeps IDs unique, so there is at most one.
        for (int i = 0; i < AIDoctorInfos.Count; i++)
        {
            if (AIDoctorInfos[i].NpcID == npcID)
            {
                AIDoctorInfos.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    public bool SetAIDoctorInfoSwitchEnabled(int npcID)
    {
        for (int i = 0; i < AIDoctorInfos.Count; i++)
        {
            if (AIDoctorInfos[i].NpcID == npcID)
            {
                // AIDoctorInfo is a struct, so the indexer returns a copy; the copy is changed and
                // written back, or the list would keep the old value.
                AIDoctorInfo temp = AIDoctorInfos[i];
                temp.IsEnabled = !temp.IsEnabled;
                AIDoctorInfos[i] = temp;

                return true;
            }
        }

        return false;
    }

    public bool SetAIDoctorInfoEnabled(int npcID, bool isEnabled)
    {
        for (int i = 0; i < AIDoctorInfos.Count; i++)
        {
            if (AIDoctorInfos[i].NpcID == npcID)
            {
                // Same copy, change and write-back as above, but it sets the flag instead of
                // flipping it.
                AIDoctorInfo temp = AIDoctorInfos[i];
                temp.IsEnabled = isEnabled;
                AIDoctorInfos[i] = temp;

                return true;
            }
        }

        return false;
    }

    public bool ContainesAIDoctorInfo(int npcID)
    {
        foreach (AIDoctorInfo info in AIDoctorInfos)
        {
            if (info.NpcID == npcID)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsAIDoctorInfoEnabled(int npcID)
    {
        foreach (AIDoctorInfo info in AIDoctorInfos)
        {
            if (info.NpcID == npcID && info.IsEnabled)
            {
                return true;
            }
        }

        return false;
    }

    #endregion NPC Doctor Methods

    #region Options

    public class AIDiplomacyInfo
    {
        public AIPlayerManager.DIPLOMACY_TYPE DiplomacyType;
        public float SearchRange;
        public bool IsMedicateAllowed;
    }

    public struct AIDoctorInfo
    {
        public int NpcID;
        public bool IsEnabled;
    }

    #endregion Options

    public void SetUpFromNTS(NTS_StateUpdateAIMedicalManagerDI nts)
    {
        IsLetAlliedMedicate = nts.IsAllowedMedicateAllied;

        // Matches incoming records to local ones by type. Incoming types with no local record are
        // ignored, and local types absent from the message keep their values.
        for (int i = 0; i < nts.NTS_StateUpdateAIMedicalManagerDIInfos.Length; i++)
        {
            for (int j = 0; j < AIDiplomacyInfos.Count; j++)
            {
                // The message carries the type as a number, so the enum is cast to int for the
                // comparison.
                if ((int)AIDiplomacyInfos[j].DiplomacyType == nts.NTS_StateUpdateAIMedicalManagerDIInfos[i].DiplomacyType)
                {
                    AIDiplomacyInfos[j].SearchRange = nts.NTS_StateUpdateAIMedicalManagerDIInfos[i].Range;
                    AIDiplomacyInfos[j].IsMedicateAllowed = nts.NTS_StateUpdateAIMedicalManagerDIInfos[i].IsAllowed;
                }
            }
        }

        // The doctor list is replaced, not merged. Unlike Load, there is no check that the NPCs
        // exist or are alive.
        AIDoctorInfos.Clear();
        for (int i = 0; i < nts.NTS_StateUpdateAIMedicalDoctorInfos.Length; i++)
        {
            AIDoctorInfos.Add(new AIDoctorInfo()
            {
                NpcID = nts.NTS_StateUpdateAIMedicalDoctorInfos[i].NTIDNpc,
                IsEnabled = nts.NTS_StateUpdateAIMedicalDoctorInfos[i].IsEnabled
            });
        }
    }

    public NTS_StateUpdateAIMedicalManagerDI CreateNTS_DI()
    {
        NTS_StateUpdateAIMedicalManagerDI nts = new NTS_StateUpdateAIMedicalManagerDI();
        nts.IsAllowedMedicateAllied = IsLetAlliedMedicate;
        // Arrays are sized from the current list counts, so the message mirrors the entry exactly.
        nts.NTS_StateUpdateAIMedicalManagerDIInfos = new NTS_StateUpdateAIMedicalManagerDIInfo[AIDiplomacyInfos.Count];
        nts.NTS_StateUpdateAIMedicalDoctorInfos = new NTS_StateUpdateAIMedicalDoctorInfo[AIDoctorInfos.Count];

        for (int i = 0; i < AIDiplomacyInfos.Count; i++)
        {
            NTS_StateUpdateAIMedicalManagerDIInfo nts_info;
            nts_info = new NTS_StateUpdateAIMedicalManagerDIInfo();
            // The type is narrowed to byte for the message; SetUpFromNTS reverses this by
            // comparing through an int cast.
            nts_info.DiplomacyType = (byte)AIDiplomacyInfos[i].DiplomacyType;
            nts_info.Range = AIDiplomacyInfos[i].SearchRange;
            nts_info.IsAllowed = AIDiplomacyInfos[i].IsMedicateAllowed;

            nts.NTS_StateUpdateAIMedicalManagerDIInfos[i] = nts_info;
        }

        for (int i = 0; i < AIDoctorInfos.Count; i++)
        {
            NTS_StateUpdateAIMedicalDoctorInfo nts_info;
            nts_info = new NTS_StateUpdateAIMedicalDoctorInfo();
            nts_info.NTIDNpc = AIDoctorInfos[i].NpcID;
            nts_info.IsEnabled = AIDoctorInfos[i].IsEnabled;

            nts.NTS_StateUpdateAIMedicalDoctorInfos[i] = nts_info;
        }
        return nts;
    }
}

public class AIMF_Info
{
    #region Map

    /// <summary>
    /// Only fields; no code here reads or writes them.
    /// </summary>
    public AIMapPoint AIMapPointStart;
    public AIMapPoint AIMapPointTarget;

    public TerrainBlock TerrainBlockStart;
    public TerrainBlock TerrainBlockTarget;

    #endregion Map
}
