/*
 * Holds the co-op sharing settings of each player: a mode (separate or shared) and, for each share
 * type, an on/off flag toward every other player. ReInit builds these from AIPlayerManager with
 * every player in separate mode and every flag on; ReInitStartNewGame and Load both clear the
 * settings, rebuild them this way and reset the co-op panel. Local changes go through
 * ChangeModeClient or ChangeEntryClient. Each edits the main owner's entry, snapshots it into an
 * NTS_NTCoopUpdate, re-applies the snapshot to refresh the UI, and queues it as a state update.
 * The server applies received snapshots through UpdateEntriesServer.
 */
using System.Collections.Generic;
using UnityEngine;

public static class NTCoop
{

    public enum COOP_MODE
    {
        SEPARATE = 0,
        SHARED = 1,
    }

    public enum SHARE_TYPE
    {
        TERRAINZONE_PLANTS = 0,
        BUILDING = 1,
    }

    public class AIPlayerCoopSetting
    {
        public int AIPlayerID;
        public COOP_MODE CoopMode;
        /// <summary>
        /// Keyed by share type. Each ShareTypeSetting maps another player's ID to whether sharing
        /// with that player is on.
        /// </summary>
        public Dictionary<SHARE_TYPE, ShareTypeSetting> ShareTypeSettings = new Dictionary<SHARE_TYPE, ShareTypeSetting>();
    }

    public class ShareTypeSetting
    {
        public Dictionary<int, bool> Values = new Dictionary<int, bool>();
    }

    /// <summary>
    /// Static and keyed by AIPlayerID, so it must be cleared before each rebuild: ReInit uses Add,
    /// which throws on a key that is already present.
    /// </summary>
    public static Dictionary<int, AIPlayerCoopSetting> AIPlayerCoopSettings = new Dictionary<int, AIPlayerCoopSetting>();

    /////////////////////////////

    public static string GetNameOfShareType(SHARE_TYPE shareType)
    {
        // Builds the localization key from the lower-cased enum name. For example, BUILDING gives
        // "ui_ntcoop_modeshared_type_building".
        return LanguageManager.GetEntry("ui_ntcoop_modeshared_type_" + shareType.ToString().ToLower());
    }

    //////////////////////////

    public static void ReInitStartNewGame()
    {
        // The clear must come first, because ReInit would otherwise throw on keys left over from
        // the previous game.
        DestroyAll();

        ReInit();

        MainManager.UIManager.UIMainNTCoopPanelScript.ReInitNewGame();
    }

    public static void Load(SaveNTCoop save)
    {
        DestroyAll();

        ReInit();

        MainManager.UIManager.UIMainNTCoopPanelScript.ReInitNewGame();
    }

    public static SaveNTCoop Save()
    {
        SaveNTCoop saveNTCoop = new SaveNTCoop();

        return saveNTCoop;
    }

    private static void ReInit()
    {
        foreach (KeyValuePair<int, AIPlayer> entry in AIPlayerManager.AIPlayers)
        {
            // Entries are kept if they are players or have OwnerID -1; any non-player with another
            // owner is skipped. Settings are keyed by OwnerID, so two kept entries with the same
            // OwnerID would make Add throw.
            if(!entry.Value.IsPlayer && entry.Value.OwnerID != -1)
            {
                continue;
            }
            AIPlayerCoopSetting aiPlayerCoopSetting = 
                new AIPlayerCoopSetting()
                {
                    AIPlayerID = entry.Value.OwnerID,
                    CoopMode = COOP_MODE.SEPARATE,
                };
            AIPlayerCoopSettings.Add(aiPlayerCoopSetting.AIPlayerID, aiPlayerCoopSetting);
        }
        // Share types are added only after all players are registered, because AddShareType fills
        // each player's table with every other registered player.
        AddShareType(SHARE_TYPE.TERRAINZONE_PLANTS);
        AddShareType(SHARE_TYPE.BUILDING);
    }

    /// <summary>
    /// For this share type, every player gets one true entry per other player and none for itself.
    /// For example, with players 0, 1 and 2, player 1's table becomes {0: true, 2: true}.
    /// </summary>
    private static void AddShareType(SHARE_TYPE shareType)
    {
        foreach (KeyValuePair<int, AIPlayerCoopSetting> entryA in AIPlayerCoopSettings)
        {
            ShareTypeSetting shareTypeSetting = new ShareTypeSetting();
            foreach (KeyValuePair<int, AIPlayerCoopSetting> entryB in AIPlayerCoopSettings)
            {
                if (entryB.Value.AIPlayerID == entryA.Value.AIPlayerID)
                {
                    continue;
                }
                shareTypeSetting.Values.Add(entryB.Value.AIPlayerID, true);
            }
            // Throws if this share type was already added for the player, so each type may be
            // added only once per rebuild.
            entryA.Value.ShareTypeSettings.Add(shareType, shareTypeSetting);
        }
    }

    public static void DestroyAll()
    {
        AIPlayerCoopSettings.Clear();
    }

    /// <summary>
    /// The result depends only on whether the two IDs are equal. For example, (BUILDING, 3, 3)
    /// gives true and (BUILDING, 3, 4) gives false.
    /// </summary>
    public static bool IsShared(SHARE_TYPE shareType, int aiPlayerID0, int aiPlayerID1)
    {
        if(aiPlayerID0 == aiPlayerID1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false if either player has no settings; otherwise it reads the first player's flag
    /// toward the second. The two IDs must differ: a player has no entry for itself, so equal IDs
    /// pass the check and then throw KeyNotFoundException.
    /// </summary>
    public static bool GetShareTypeEntry(SHARE_TYPE shareType, int aiPlayerID0, int aiPlayerID1)
    {
        if(!CheckShareTypeExists(aiPlayerID0, aiPlayerID1))
        {
            return false;
        }
        return AIPlayerCoopSettings[aiPlayerID0].ShareTypeSettings[shareType].Values[aiPlayerID1];
    }

    private static bool CheckShareTypeExists(int aiPlayerID0, int aiPlayerID1)
    {
        if(!AIPlayerCoopSettings.ContainsKey(aiPlayerID0)
            || !AIPlayerCoopSettings.ContainsKey(aiPlayerID1))
        {
            return false;
        }
        return true;
    }


    ///////////////////

    public static void ChangeModeClient(COOP_MODE coopMode)
    {
        // Requires a settings entry for the main owner, otherwise the indexer throws. The change
        // is applied before the snapshot is taken, so the queued update carries the new mode.
        AIPlayerCoopSettings[NTSettings.MAIN_OWNER_ID].CoopMode = coopMode;
        NTS_NTCoopUpdate nts = CreateNTSNTCoopUpdate(NTSettings.MAIN_OWNER_ID);
        // Re-applying the snapshot writes the same values back and then refreshes the co-op UI
        // panel.
        UpdateFromNTS(nts);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNTCoop.AddStateUpdate(NTSettings.MAIN_OWNER_ID, nts);
    }

    public static void ChangeEntryClient(SHARE_TYPE shareType, int aiPlayerID)
    {
        // Flips the stored flag, so true becomes false and false becomes true. It throws if
        // aiPlayerID has no entry in the main owner's table for this type, which includes the main
        // owner's own ID.
        AIPlayerCoopSettings[NTSettings.MAIN_OWNER_ID].ShareTypeSettings[shareType].Values[aiPlayerID] = !AIPlayerCoopSettings[NTSettings.MAIN_OWNER_ID].ShareTypeSettings[shareType].Values[aiPlayerID];
        NTS_NTCoopUpdate nts = CreateNTSNTCoopUpdate(NTSettings.MAIN_OWNER_ID);
        UpdateFromNTS(nts);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNTCoop.AddStateUpdate(NTSettings.MAIN_OWNER_ID, nts);
    }

    //////////////////

    public static void UpdateEntriesServer(NTS_NTCoopUpdate nts)
    {
        // Server entry point for a received snapshot. Unlike the client methods, it does not queue
        // a further state update.
        UpdateFromNTS(nts);
    }

    private static void UpdateFromNTS(NTS_NTCoopUpdate nts)
    {
        // An update for a player with no settings is dropped without any change and without a UI
        // refresh.
        if(!AIPlayerCoopSettings.ContainsKey(nts.AIPlayerIDThis))
        {
            return;
        }

        AIPlayerCoopSetting aiPlayerCoopSetting = AIPlayerCoopSettings[nts.AIPlayerIDThis];
        aiPlayerCoopSetting.CoopMode = (COOP_MODE)nts.CoopMode;

        if (nts.NTS_ShareTypes != null)
        {
            for (int iA = 0; iA < nts.NTS_ShareTypes.Length; iA++)
            {
                SHARE_TYPE shareType = (SHARE_TYPE)nts.NTS_ShareTypes[iA].ShareType;
                ShareTypeSetting shareTypeSetting;
                // Share types that the target player lacks are skipped, not created.
                if (!aiPlayerCoopSetting.ShareTypeSettings.TryGetValue(shareType, out shareTypeSetting))
                {
                    continue;
                }
                int[] aiPlayerIDs = nts.NTS_ShareTypes[iA].AIPlayerIDs;
                bool[] aiPlayerValues = nts.NTS_ShareTypes[iA].AIPlayerValues;
                if (aiPlayerIDs == null || aiPlayerValues == null)
                {
                    continue;
                }
                // Walks only the shorter of the two parallel arrays. For example, 3 IDs and 2
                // values apply just the first 2 pairs.
                int count = Mathf.Min(aiPlayerIDs.Length, aiPlayerValues.Length);
                for (int iB = 0; iB < count; iB++)
                {
                    // Only existing entries are overwritten. Unknown player IDs never add keys, so
                    // the set of players stays as ReInit built it.
                    if (!shareTypeSetting.Values.ContainsKey(aiPlayerIDs[iB]))
                    {
                        continue;
                    }
                    shareTypeSetting.Values[aiPlayerIDs[iB]] = aiPlayerValues[iB];
                }
            }
        }

        MainManager.UIManager.UIMainNTCoopPanelScript.ReInitFromNTSUpdate();
    }

    private static NTS_NTCoopUpdate CreateNTSNTCoopUpdate(int aiPlayerID)
    {
        if(!AIPlayerCoopSettings.ContainsKey(aiPlayerID))
        {
            // A player with no settings yields NTS_NTCoopUpdate.Null() instead of a snapshot.
            return NTS_NTCoopUpdate.Null();
        }

        AIPlayerCoopSetting aiPlayerCoopSetting = AIPlayerCoopSettings[aiPlayerID];

        NTS_NTCoopUpdate ret = new NTS_NTCoopUpdate()
        {
            AIPlayerIDThis = aiPlayerID,
            CoopMode = (byte)aiPlayerCoopSetting.CoopMode,
            NTS_ShareTypes = new NTS_ShareType[aiPlayerCoopSetting.ShareTypeSettings.Count]
        };

        int shareTypeIndex = 0;
        foreach (KeyValuePair<SHARE_TYPE, ShareTypeSetting> shareEntry in aiPlayerCoopSetting.ShareTypeSettings)
        {
            NTS_ShareType nTS_ShareType = new NTS_ShareType()
            {
                ShareType = (byte)shareEntry.Key,
                AIPlayerIDs = new int[shareEntry.Value.Values.Count],
                AIPlayerValues = new bool[shareEntry.Value.Values.Count]
            };
            int shareTypeID = 0;
            foreach (KeyValuePair<int, bool> aiPlayerEntry in shareEntry.Value.Values)
            {
                // The ID and the value go to the same index, which keeps the parallel arrays
                // aligned for UpdateFromNTS.
                nTS_ShareType.AIPlayerIDs[shareTypeID] = aiPlayerEntry.Key;
                nTS_ShareType.AIPlayerValues[shareTypeID] = aiPlayerEntry.Value;
                shareTypeID++;
            }
            ret.NTS_ShareTypes[shareTypeIndex] = nTS_ShareType;
            shareTypeIndex++;
        }
        return ret;
    }
}
