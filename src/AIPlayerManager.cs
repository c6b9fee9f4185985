/*
 * Static registry that owns every AIPlayer by owner ID, plus the tech keys, color containers and
 * mental-breakdown tables loaded at startup. Loading fills two places: non-player sides go
 * straight into AIPlayers, and player templates queue in AIPlayersNull. RegisterPlayers later
 * binds those templates to real owner IDs, and DestroyAll unbinds them. Many lookups fall back to
 * the entry with owner ID -1, so that entry must be registered. Diplomacy queries read per-player
 * tables keyed by DiplomacyID. They feed text and color formatting and the TPNL bitmask unions.
 * Tech-key checks go to ScienceManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public static class AIPlayerManager
{
    /// <summary>
    /// DestroyAll removes each registered player owner ID from this list.
    /// </summary>
    public static List<int> AllOwnerIDs = new List<int>();
    /// <summary>
    /// Owner IDs bound by RegisterPlayerOwner; DestroyAll walks this list to undo exactly those
    /// bindings.
    /// </summary>
    public static List<int> PlayerOwnerIDs = new List<int>();


    public static Dictionary<string, AIPlayerTechKey> AIPlayerTechKeys = new Dictionary<string, AIPlayerTechKey>();
    public static Dictionary<string, AIPlayerGeneralColorContainer> MCS = new Dictionary<string, AIPlayerGeneralColorContainer>();
    public static Dictionary<string, AIPlayerMentalBreakDownInfoFull> AIPlayerMentalBreakDownInfosFull = new Dictionary<string, AIPlayerMentalBreakDownInfoFull>();
    /// <summary>
    /// Keyed by owner ID. Holds non-player sides from load time and player templates once
    /// registered; the -1 entry serves as the fallback in several lookups.
    /// </summary>
    public static Dictionary<int, AIPlayer> AIPlayers = new Dictionary<int, AIPlayer>();
    /// <summary>
    /// Player templates in load order. RegisterPlayerOwner picks one by slot index and never
    /// removes it, so templates are reused across registrations; a slot index beyond the list
    /// length throws.
    /// </summary>
    public static List<AIPlayer> AIPlayersNull = new List<AIPlayer>();

    public static void LoadFromItemLoader(AIPlayerMentalBreakDownInfoFull aiInfo)
    {
        // A repeated KeyThis makes Dictionary.Add throw.
        AIPlayerMentalBreakDownInfosFull.Add(aiInfo.KeyThis, aiInfo);
    }

    public static AIPlayerMentalBreakDownInfo GetAIPlayerMentalBreakDownInfo(AIPlayer aiPlayer, AIPlayerMentalBreakDownInfoKS a)
    {
        return GetAIPlayerMentalBreakDownInfo(aiPlayer, a.KeyInfo);
    }

    /// <summary>
    /// If the key is unknown, logs an error and returns the first entry under "default", which must
    /// exist. Non-players always get entry 0. For players every entry is tested, and the last one
    /// with a valid AITechKey wins, with entry 0 as the fallback. Example: for entries A, B and C
    /// where only A and B are valid, B is returned. An empty list throws on index 0.
    /// </summary>
    public static AIPlayerMentalBreakDownInfo GetAIPlayerMentalBreakDownInfo(AIPlayer aiPlayer, string key)
    {
        if(AIPlayerMentalBreakDownInfosFull.ContainsKey(key))
        {
            AIPlayerMentalBreakDownInfoFull aiPlayerMentalBreakDownInfoFull = AIPlayerMentalBreakDownInfosFull[key];
            if (!aiPlayer.IsPlayer)
            {
                Log.Writeln("KS AIPlayerMentalBreakDownInfo taken: " + aiPlayerMentalBreakDownInfoFull.AIPlayerMentalBreakDownInfos[0].AITechKey + " | " + key);
                return aiPlayerMentalBreakDownInfoFull.AIPlayerMentalBreakDownInfos[0];
            }
            
            AIPlayerMentalBreakDownInfo aiPlayerMentalBreakDownInfo = aiPlayerMentalBreakDownInfoFull.AIPlayerMentalBreakDownInfos[0];
            foreach (AIPlayerMentalBreakDownInfo a in aiPlayerMentalBreakDownInfoFull.AIPlayerMentalBreakDownInfos)
            {
                bool isAITechKeyValid = IsAITechKeyValid(aiPlayer, a.AITechKey);
                if (isAITechKeyValid)
                {
                    aiPlayerMentalBreakDownInfo = a;
                }
            }
            Log.Writeln("KS AIPlayerMentalBreakDownInfo taken: " + aiPlayerMentalBreakDownInfo.AITechKey + " | " + key);
            return aiPlayerMentalBreakDownInfo;
        }
        else
        {
            Log.Writeln(Log.ERROR, "KS AIPlayerMentalBreakDownInfo NOT found: " + key);
            return AIPlayerMentalBreakDownInfosFull["default"].AIPlayerMentalBreakDownInfos[0];
        }
    }

    public static void LoadAIPlayerTechKey(AIPlayerTechKey a)
    {
        // A shared counter gives each key a rising AddIndex in load order, so later-loaded keys
        // rank higher in GetHighestTechKeyOfPlayer. A duplicate Key throws after the counter has
        // already advanced.
        a.AddIndex = AIPlayerTechKey.CURRENTINDEX++;
        AIPlayerTechKeys.Add(a.Key, a);
    }

    /// <summary>
    /// "all" is skipped because IsAITechKeyValid treats it as always valid; any other unregistered
    /// key throws, with msg added to the message.
    /// </summary>
    public static void CheckAITechKeyExisting(List<string> keys, string msg)
    {
        foreach(String f in keys)
        {
            if(f == "all")
            {
                continue;
            }
            if(!AIPlayerTechKeys.ContainsKey(f))
            {
                throw new Exception("TECH KEY INAVLID | " + msg);
            }
        }
        return;
    }

    /// <summary>
    /// Needs a "start" key, which is returned when no key is valid. Otherwise it returns the valid
    /// key with the largest AddIndex, meaning the latest loaded. Starting at -1 lets a key with
    /// AddIndex 0 qualify.
    /// </summary>
    public static AIPlayerTechKey GetHighestTechKeyOfPlayer(int ownerID)
    {
        int highestIndex = -1;
        AIPlayerTechKey key = AIPlayerTechKeys["start"];
        foreach (KeyValuePair<string, AIPlayerTechKey> a in AIPlayerTechKeys)
        {
            bool isValid = IsAITechKeyValid(ownerID, a.Value.Key);
            if (isValid && a.Value.AddIndex > highestIndex)
            {
                highestIndex = a.Value.AddIndex;
                key = a.Value;
            }
        }
        return key;
    }

    /// <summary>
    /// Only entries flagged IsPlayer are checked; one match is enough.
    /// </summary>
    public static bool IsAITechKeyValidAllPlayers(string key)
    {
        foreach(KeyValuePair<int, AIPlayer> a in AIPlayers)
        {
            if(a.Value.IsPlayer && IsAITechKeyValid(a.Value, key))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True if any key in the list is valid; an empty list gives false.
    /// </summary>
    public static bool IsAITechKeyValid(AIPlayer aiPlayer, List<string> keys)
    {
        foreach(string key in keys)
        {
            if(IsAITechKeyValid(aiPlayer, key))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsAITechKeyValid(AIPlayer aiPlayer, string key)
    {
        if(aiPlayer == null)
        {
            return false;
        }
        return IsAITechKeyValid(aiPlayer.OwnerID, key);
    }

    /// <summary>
    /// "all" is true for every owner and unknown keys are false. Otherwise the result comes from
    /// ScienceManager.IsAnyScienceFieldUnlocked for the key's TechIDs.
    /// </summary>
    public static bool IsAITechKeyValid (int ownerID, string key)
    {
        if (key == "all")
        {
            return true;
        }
        if (AIPlayerTechKeys.ContainsKey(key))
        {
            return MainManager.ScienceManager.IsAnyScienceFieldUnlocked(ownerID, AIPlayerTechKeys[key].TechIDs);
        }
        return false;
    }

    public static bool IsAITechValid(int ownerID, List<int> ids)
    {
        return MainManager.ScienceManager.IsAnyScienceFieldUnlocked(ownerID, ids);
    }


    /// <summary>
    /// Upper-casing makes the match case-insensitive. Enum.Parse also accepts numeric text, so "3"
    /// gives NEUTRAL. A parse failure, or a null key, lands in the catch and gives DEFAULT.
    /// </summary>
    public static AIPlayerManager.DIPLOMACY_TYPE GetDiplomacyTypeOfKey(string key)
    {
        try
        {
            AIPlayerManager.DIPLOMACY_TYPE d = (AIPlayerManager.DIPLOMACY_TYPE)Enum.Parse(typeof(AIPlayerManager.DIPLOMACY_TYPE), key.ToUpperInvariant());
            return d;
        }
        catch
        {
            return AIPlayerManager.DIPLOMACY_TYPE.DEFAULT;
        }
    }



    /// <summary>
    /// DEFAULT and any value not listed use the default language entry.
    /// </summary>
    public static string GetMsgDiplomacyType(AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
        {
            return LanguageManager.GetEntry("aiplayers_diplomacytype_mainplayer");
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.ALLIED)
        {
            return LanguageManager.GetEntry("aiplayers_diplomacytype_allied");
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL)
        {
            return LanguageManager.GetEntry("aiplayers_diplomacytype_neutral");
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
        {
            return LanguageManager.GetEntry("aiplayers_diplomacytype_hostile");
        }
        return LanguageManager.GetEntry("aiplayers_diplomacytype_default");
    }

    /// <summary>
    /// MAINPLAYER shares the allied color.
    /// </summary>
    public static Color GetColorDiplomacyType(AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
        {
            return MainManager.Constants.COLOR_AIPLAYER_ALLIED;
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.ALLIED)
        {
            return MainManager.Constants.COLOR_AIPLAYER_ALLIED;
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL)
        {
            return MainManager.Constants.COLOR_AIPLAYER_NEUTRAL;
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
        {
            return MainManager.Constants.COLOR_AIPLAYER_HOSTILE;
        }
        return MainManager.Constants.COLOR_AIPLAYER_DEFAULT;
    }

    /// <summary>
    /// Unlisted values, DEFAULT included, fall back to COLOR_AIPLAYER_DEFAULT, not to a BACK_
    /// constant.
    /// </summary>
    public static Color GetColorBackgroundDiplomacyType(AIPlayerManager.DIPLOMACY_TYPE diplomacyType)
    {
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
        {
            return MainManager.Constants.COLOR_AIPLAYER_BACK_MAINPLAYER;
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.ALLIED)
        {
            return MainManager.Constants.COLOR_AIPLAYER_BACK_ALLIED;
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL)
        {
            return MainManager.Constants.COLOR_AIPLAYER_BACK_NEUTRAL;
        }
        if (diplomacyType == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
        {
            return MainManager.Constants.COLOR_AIPLAYER_BACK_HOSTILE;
        }
        return MainManager.Constants.COLOR_AIPLAYER_DEFAULT;
    }

    /// <summary>
    /// Players always get their own faction banner color. Other sides get the background for their
    /// relation toward aiPlayerID, which throws if that relation is missing from their table.
    /// </summary>
    public static Color CreateDiplomacyBackGroundColor(AIPlayer aiPlayerThis, int aiPlayerID)
    {
        if(aiPlayerThis.IsPlayer)
        {
            return aiPlayerThis.AIPlayerMaterialContainer.MCs.ColorFactionBanner;
        }
        else
        {
            AIPlayerManager.DIPLOMACY_TYPE t = AIPlayerManager.GetDiplomacyType(aiPlayerThis.OwnerID, aiPlayerID);
            return AIPlayerManager.GetColorBackgroundDiplomacyType(t);
        }
    }

    public static Color GetDiplomacyBackGroundColorHostile()
    {
        return MainManager.Constants.COLOR_AIPLAYER_BACK_HOSTILE;
    }

    /// <summary>
    /// Human players other than the local main owner are shown by title, tinted with their
    /// name-panel color and wrapped in the DEF_DIPLOMACY template. Everyone else gets aiPlayer0's
    /// relation label toward aiPlayer1 in that same template.
    /// </summary>
    public static string GetDiplomacyTypeWithOtherPlayerName(AIPlayer aiPlayer0, AIPlayer aiPlayer1)
    {
        string txt = string.Empty;
        if(aiPlayer1.IsPlayer && aiPlayer1.OwnerID != NTSettings.MAIN_OWNER_ID)
        {
            string colorHex = ColorUtility.ToHtmlStringRGBA(aiPlayer1.AIPlayerMaterialContainer.MCs.ColorNamePanels);
            txt = aiPlayer1.Title;
            txt = "<color=#" + colorHex + ">" + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_DIPLOMACY, new string[] { txt }) + "</color>";
        }
        else
        {
            txt = GetColoredMsgDiplomacyBrackets(aiPlayer0, aiPlayer1);
        }
        return txt;
    }

    /// <summary>
    /// GetAIPlayer turns unknown owner IDs into the -1 entry. The indexer throws
    /// KeyNotFoundException if ownerID0's table has no row for ownerID1's DiplomacyID.
    /// </summary>
    public static AIPlayerManager.DIPLOMACY_TYPE GetDiplomacyType(int ownerID0, int ownerID1)
    {
        return GetAIPlayer(ownerID0).AIPlayerDiplomacyInfo.DiplomacyInfos[GetAIPlayer(ownerID1).DiplomacyID];
    }

    /// <summary>
    /// No fallback: null players or a missing row throw.
    /// </summary>
    public static AIPlayerManager.DIPLOMACY_TYPE GetDiplomacyTypeWIthoutCheck(AIPlayer aiPlayer0, AIPlayer aiPlayer1)
    {
        return aiPlayer0.AIPlayerDiplomacyInfo.DiplomacyInfos[aiPlayer1.DiplomacyID];
    }

    /// <summary>
    /// The color comes from aiPlayerID0's relation toward aiPlayerID1, but the title shown is
    /// aiPlayerID0's own.
    /// </summary>
    public static string GetColoredMsgDiplomacyAIPlayerName(int aiPlayerID0, int aiPlayerID1, string start = "", string end = "")
    {
        AIPlayerManager.DIPLOMACY_TYPE diplomacyType = AIPlayerManager.GetDiplomacyType(aiPlayerID0, aiPlayerID1);
        string colorHex = ColorUtility.ToHtmlStringRGBA(AIPlayerManager.GetColorDiplomacyType(diplomacyType));
        string ownerName = GetAIPlayer(aiPlayerID0).Title;
        return "<color=#" + colorHex + ">" + start + ownerName + end + "</color>";
    }

    public static string GetColoredMsgDiplomacy(AIPlayerManager.DIPLOMACY_TYPE diplomacyType, string start = "", string end = "")
    {
        string colorHex = ColorUtility.ToHtmlStringRGBA(AIPlayerManager.GetColorDiplomacyType(diplomacyType));
        string txt = GetMsgDiplomacyType(diplomacyType);
        return "<color=#" + colorHex + ">" + start + txt + end + "</color>";
    }

    public static string GetMsgDiplomacy(AIPlayerManager.DIPLOMACY_TYPE diplomacyType, string start = "", string end = "")
    {
        string txt = GetMsgDiplomacyType(diplomacyType);
        return start + txt + end;
    }

    public static string GetColoredMsgDiplomacyBrackets(AIPlayer aiPlayer0, AIPlayer aiPlayer1)
    {
        AIPlayerManager.DIPLOMACY_TYPE diplomacyType = AIPlayerManager.GetDiplomacyType(aiPlayer0.OwnerID, aiPlayer1.OwnerID);
        string colorHex = ColorUtility.ToHtmlStringRGBA(AIPlayerManager.GetColorDiplomacyType(diplomacyType));
        string txt = GetMsgDiplomacyType(diplomacyType);
        return "<color=#" + colorHex + ">" + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_DIPLOMACY, new string[] { txt }) + "</color>";
    }

    /// <summary>
    /// Clears earlier bindings first, so calling this again rebuilds the registry. Single player
    /// binds template 0 to owner 0 with a localized title. In multiplayer the main client takes
    /// template 0 under its own network ID, and the other clients take templates 1, 2 and so on in
    /// NTClients enumeration order. The network settings panel is refreshed at the end.
    /// </summary>
    public static void RegisterPlayers()
    {
        AIPlayerManager.DestroyAll();

        if(NTSettings.IsSinglePlayer())
        {
            RegisterPlayerOwner(0, 0, LanguageManager.GetEntry("ui_ingame_diplomacy_menu_you_title"));

        }
        else
        {
            int index = 1;
            foreach(KeyValuePair<int, NTClient> a in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
            {
                if(a.Value == MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient)
                {
                    RegisterPlayerOwner(MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.ID, 0, MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.Name);
                }
                else
                {
                    RegisterPlayerOwner(a.Value.ID, index++, a.Value.Name);


                }

            }
        }
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsNetworkPanelScript.ReInit();
    }

    /// <summary>
    /// Walks only registered player IDs: for each one it clears exploration, drops it from
    /// AIPlayers and from statistics, and logs. Templates stay in AIPlayersNull for reuse, and
    /// non-player entries are untouched.
    /// </summary>
    public static void DestroyAll()
    {
        for (int i = 0; i < AIPlayerManager.PlayerOwnerIDs.Count; i++)
        {
            int ownerID = PlayerOwnerIDs[i];
            AIPlayerManager.AllOwnerIDs.Remove(ownerID);
            AIPlayer ai = AIPlayers[ownerID];
            ai.DestroyAll();
            AIPlayerManager.AIPlayers.Remove(ownerID);
            AIStatisticsManager.RemoveFromAIPlayerNewGame(ai);

            Log.Writeln(Log.INFO, "Remove AI Player. OID: " + ownerID);
        }
        AIPlayerManager.PlayerOwnerIDs.Clear();
    }

    /// <summary>
    /// Adding to AIPlayers before building the masks matters. CreateTPNL looks the owner up through
    /// GetAIPlayer, and before the Add it would get the -1 entry instead of this player. A repeated
    /// ownerID throws at the Add after PlayerOwnerIDs has already been extended.
    /// </summary>
    private static void RegisterPlayerOwner(int ownerID, int index, string name)
    {
        Log.Writeln(Log.INFO, "Register AI Player. OID: " + ownerID + " Index: " + index);

        AIPlayerManager.PlayerOwnerIDs.Add(ownerID);
        AIPlayer aiPlayer = AIPlayerManager.AIPlayersNull[index];
        aiPlayer.OwnerID = ownerID;
        aiPlayer.Title = name;
        AIPlayerManager.AIPlayers.Add(ownerID, aiPlayer);
        aiPlayer.SetTPNL(AIPlayerManager.CreateTPNL(aiPlayer.OwnerID, 0));
        aiPlayer.SetTPNLPlayerPet(AIPlayerManager.CreateTPNLPlayerPet(aiPlayer.OwnerID, 0));
        AIStatisticsManager.CreateFromAIPlayerNewGame(aiPlayer);
    }

    /// <summary>
    /// Both owners must be registered, and they must differ with one of them -1. Example: (-1, 3)
    /// gives true, while (2, 3) and (3, 3) give false.
    /// </summary>
    public static bool IsItemOvertakeAllowed(int ownerID0, int ownerID1)
    {
        if(!AIPlayerManager.AIPlayers.ContainsKey(ownerID0))
        {
            return false;
        }
        if(!AIPlayerManager.AIPlayers.ContainsKey(ownerID1))
        {
            return false;
        }
        if(ownerID0 != ownerID1)
        {
            return (ownerID0 == -1 || ownerID1 == -1);
        }
        return false;
    }

    /// <summary>
    /// Both owners must be registered. Then it is allowed for the same owner, or when either owner
    /// is -1.
    /// </summary>
    public static bool IsBuildComponentDestroyAllowed(int ownerID0, int ownerID1)
    {
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID0))
        {
            return false;
        }
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID1))
        {
            return false;
        }
        if(ownerID0 == ownerID1)
        {
            return true;
        }
        return (ownerID0 == -1 || ownerID1 == -1);
    }

    /// <summary>
    /// Same rule as IsBuildComponentDestroyAllowed.
    /// </summary>
    public static bool IsBuildComponentReplaceyAllowed(int ownerID0, int ownerID1)
    {
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID0))
        {
            return false;
        }
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID1))
        {
            return false;
        }
        if(ownerID0 == ownerID1)
        {
            return true;
        }
        return (ownerID0 == -1 || ownerID1 == -1);
    }

    public static bool IsPlayer(int ownerID)
    {
        if(!AIPlayerManager.AIPlayers.ContainsKey(ownerID))
        {
            return false;
        }
        return AIPlayerManager.AIPlayers[ownerID].IsPlayer;
    }

    /// <summary>
    /// Unregistered owners give false instead of the -1 fallback that GetDiplomacyType would use.
    /// </summary>
    public static bool IsAIPlayerConnectionHostile(int ownerID0, int ownerID1)
    {
        if(!AIPlayerManager.AIPlayers.ContainsKey(ownerID0) ||
            !AIPlayerManager.AIPlayers.ContainsKey(ownerID1))
        {
            return false;
        }
        return AIPlayerManager.GetDiplomacyType(ownerID0, ownerID1) == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE;
    }

    /// <summary>
    /// The same instance is never hostile to itself. Without the registry checks, a missing table
    /// row throws.
    /// </summary>
    public static bool IsAIPlayerConnectionHostile(AIPlayer aiPlayer0, AIPlayer aiPlayer1)
    {
        if(aiPlayer0 == null || aiPlayer1 == null || aiPlayer0 == aiPlayer1)
        {
            return false;
        }
        return AIPlayerManager.GetDiplomacyTypeWIthoutCheck(aiPlayer0, aiPlayer1) == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE;
    }

    public static bool IsAIPlayerConnectionDefault(int ownerID0, int ownerID1)
    {
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID0) ||
            !AIPlayerManager.AIPlayers.ContainsKey(ownerID1))
        {
            return false;
        }
        return AIPlayerManager.GetDiplomacyType(ownerID0, ownerID1) == AIPlayerManager.DIPLOMACY_TYPE.DEFAULT;
    }

    public static bool IsAIPlayerConnectionNeutral(int ownerID0, int ownerID1)
    {
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID0) ||
            !AIPlayerManager.AIPlayers.ContainsKey(ownerID1))
        {
            return false;
        }
        return AIPlayerManager.GetDiplomacyType(ownerID0, ownerID1) == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL;
    }

    public static void AddAIPlayerGeneralColorContainerFromItemLoader(AIPlayerGeneralColorContainer mc)
    {
        MCS.Add(mc.Key, mc);
    }

    /// <summary>
    /// Materials are initialized and the colony name resolved before storage. Player templates get
    /// provisional masks from the IDs they were loaded with, and RegisterPlayerOwner recomputes
    /// these after binding. Non-players are added first, so the shift is Count - 1: the first one
    /// gets 0x80000000, the second 0x40000000.
    /// </summary>
    public static void AddAIPlayerFromItemLoader(AIPlayer aiPlayer)
    {
        aiPlayer.AIPlayerMaterialContainer.Init();
        aiPlayer.AIPlayerSettings.ColonyName = LanguageManager.GetEntry(aiPlayer.DefaultColonyName);
        if (aiPlayer.IsPlayer)
        {
            AIPlayersNull.Add(aiPlayer);

            aiPlayer.SetTPNL(AIPlayerManager.CreateTPNL(aiPlayer.OwnerID, 0));
            aiPlayer.SetTPNLPlayerPet(AIPlayerManager.CreateTPNLPlayerPet(aiPlayer.OwnerID, 0));
        }
        else
        {
            AIPlayerManager.AIPlayers.Add(aiPlayer.OwnerID, aiPlayer);
            aiPlayer.SetTPNL(AIPlayerManager.CreateTPNL(aiPlayer.OwnerID, AIPlayerManager.AIPlayers.Count - 1));
            aiPlayer.SetTPNLPlayerPet(AIPlayerManager.CreateTPNLPlayerPet(aiPlayer.OwnerID, AIPlayerManager.AIPlayers.Count - 1));
        }
    }

    /// <summary>
    /// Unknown owners get the -1 entry's materials; if -1 is not registered, this throws.
    /// </summary>
    public static CMPowerConnectorMaterials GetPowerMaterials(int ownerID)
    {
        if(!AIPlayerManager.AIPlayers.ContainsKey(ownerID))
        {
            return AIPlayerManager.AIPlayers[-1].AIPlayerMaterialContainer.CMPowerConnectorMaterials;
        }
        return AIPlayers[ownerID].AIPlayerMaterialContainer.CMPowerConnectorMaterials;
    }

    public static AIPlayerMaterialContainer GetGeneralMaterials(int ownerID)
    {
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID))
        {
            return AIPlayerManager.AIPlayers[-1].AIPlayerMaterialContainer;
        }
        return AIPlayers[ownerID].AIPlayerMaterialContainer;
    }

    public static AIPlayerGeneralColorContainer GetGeneralMaterialsHostile()
    {
        // Needs an MCS entry under "hostile0".
        return AIPlayerManager.MCS["hostile0"];
    }

    /// <summary>
    /// Unknown owners map to the -1 entry, so this returns null only if that entry itself is null;
    /// a missing -1 entry throws.
    /// </summary>
    public static AIPlayer GetAIPlayer(int ownerID)
    {
        if (!AIPlayerManager.AIPlayers.ContainsKey(ownerID))
        {
            return AIPlayerManager.AIPlayers[-1];
        }
        return AIPlayers[ownerID];
    }

    /// <summary>
    /// One shared buffer for both getters: each call clears it and returns the same instance, so
    /// copy the result before calling either again.
    /// </summary>
    private static List<int> aiPlayerIDs = new List<int>();
    public static List<int> GetAllAIPlayerIDs()
    {
        aiPlayerIDs.Clear();
        foreach(KeyValuePair<int, AIPlayer> a in AIPlayers)
        {
            if(a.Value.IsPlayer)
            {
                aiPlayerIDs.Add(a.Value.OwnerID);
            }
        }
        return aiPlayerIDs;
    }

    public static List<int> GetAllAIPlayerIDsExceptMain()
    {
        aiPlayerIDs.Clear();
        foreach (KeyValuePair<int, AIPlayer> a in AIPlayers)
        {
            if (a.Value.IsPlayer && a.Value.OwnerID != NTSettings.MAIN_OWNER_ID)
            {
                aiPlayerIDs.Add(a.Value.OwnerID);
            }
        }
        return aiPlayerIDs;
    }

    /// <summary>
    /// Counts only entries flagged IsPlayer.
    /// </summary>
    public static int GetAIPlayerPlayersCount()
    {
        return GetAllAIPlayerIDs().Count;
    }

    /// <summary>
    /// The index is a position in Dictionary enumeration, which the .NET contract does not define;
    /// an index past the end returns the -1 entry.
    /// </summary>
    public static AIPlayer GetAIPlayerAtIndex(int index)
    {
        int c = 0;
        foreach(KeyValuePair<int, AIPlayer> a in AIPlayers)
        {
            if(c == index)
            {
                return a.Value;
            }
            c++;
        }
        return AIPlayers[-1];
    }

    public static int GetIndexOfAIPlayer(AIPlayer aiPlayer)
    {
        return GetIndexOfAIPlayer(aiPlayer.OwnerID);
    }

    /// <summary>
    /// An owner that is not found returns 0, which cannot be told apart from the first entry.
    /// </summary>
    public static int GetIndexOfAIPlayer(int ownerID)
    {
        int c = 0;
        foreach (KeyValuePair<int, AIPlayer> a in AIPlayers)
        {
            if (a.Value.OwnerID == ownerID)
            {
                return c;
            }
            c++;
        }
        return 0;
    }

    /// <summary>
    /// Same position-based walk over MCS, falling back to "default-1".
    /// </summary>
    public static AIPlayerGeneralColorContainer GetMCAtIndex(int index)
    {
        int c = 0;
        foreach (KeyValuePair<string, AIPlayerGeneralColorContainer> a in MCS)
        {
            if (c == index)
            {
                return a.Value;
            }
            c++;
        }

        return AIPlayerManager.MCS["default-1"];
    }






    public enum DIPLOMACY_TYPE
    {
        DEFAULT,
        MAINPLAYER,
        ALLIED,
        NEUTRAL,
        HOSTILE
    }

    /// <summary>
    /// Players get bit ownerID, so owner 2 gives 0x4. Other sides get 0x80000000 &gt;&gt; shift, so
    /// shift 1 gives 0x40000000. C# uses only the low five bits of a uint shift count, so owner -1
    /// gives 0x80000000.
    /// </summary>
    private static uint CreateTPNL(int ownerID, int shift)
    {
        uint tPNL = 0;
        AIPlayer aiPlayer = GetAIPlayer(ownerID);

        if (aiPlayer.IsPlayer)
        {
            tPNL = ((uint)1 << ownerID);
        }
        else
        {
            tPNL = ((uint)0x80000000 >> shift);
        }
        return tPNL;
    }

    private static uint CreateTPNLPlayerPet(int ownerID, int shift)
    {
        uint tPNL = 0;

        // Subtraction binds tighter than the shift, so this is 1 << (15 - ownerID): owner 0 gives
        // 0x8000.
        tPNL = ((uint)1 << 15 - ownerID);

        return tPNL;
    }

    /// <summary>
    /// ORs the masks of every registered entry that ownerID sees as NEUTRAL, its own entry included
    /// if mapped so. Example: neutral masks 0x1 and 0x40000000 give 0x40000001. Any entry whose
    /// DiplomacyID is missing from the table throws.
    /// </summary>
    public static uint GetTPNLAllNeutral(int ownerID)
    {
        uint tPNL = 0;
        foreach(KeyValuePair<int, AIPlayer> a in AIPlayers)
        {

            if(AIPlayerManager.GetDiplomacyType(ownerID, a.Value.OwnerID) == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL)
            {
                tPNL |= a.Value.GetTPNL();
            }
        }
        return tPNL;
    }

    public static uint GetTPNLAllHostile(int ownerID)
    {
        uint tPNL = 0;
        foreach (KeyValuePair<int, AIPlayer> a in AIPlayers)
        {
            if (AIPlayerManager.GetDiplomacyType(ownerID, a.Value.OwnerID) == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
            {
                tPNL |= a.Value.GetTPNL();
            }
        }
        return tPNL;
    }

    /// <summary>
    /// If owner 103 is not registered, GetAIPlayer supplies the -1 entry's mask.
    /// </summary>
    public static uint GetTPNLAlwaysHostile()
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(103);
        return aiPlayer.GetTPNL();
    }

    public static void ReInitAfterNewGame()
    {
        
    }

    public static void ReInitAfterLoad()
    {
        
    }

    public static void RecaluclateAttackContainers(int ownerID)
    {
        
    }

    /// <summary>
    /// Only the local main owner's name changes, clamped to MAXCHARLIMIT_COLONYNAME. Type 1 tags
    /// the update as a colony name change, which TrySetColonyNameFromNTS checks for. The build
    /// component's identity ID lets receivers re-initialize the same object, and the local copy is
    /// re-initialized last.
    /// </summary>
    public static void ChangeColonyNameClient(BuildComponent buildComponent, string name)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(NTSettings.MAIN_OWNER_ID);
        if(aiPlayer == null) { return; }

        aiPlayer.AIPlayerSettings.ColonyName = name;

        aiPlayer.AIPlayerSettings.ColonyName = Settings.CLAMP_CHARS(aiPlayer.AIPlayerSettings.ColonyName, Settings.MAXCHARLIMIT_COLONYNAME);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerChangeName.AddStateUpdate(-1, new NTS_StateUpdateChangeName()
        {
            NTIdentityID = buildComponent.NTIdentity.ID,
            FirstName = name,
            Type = 1,
        });

        PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
    }

    /// <summary>
    /// Updates of any other Type are ignored. The receiver clamps the name itself. If the identity
    /// no longer resolves to a BuildComponent, only the stored name changes.
    /// </summary>
    public static void TrySetColonyNameFromNTS(NTS_StateUpdateChangeName nts, int ownerID)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(ownerID);
        if(aiPlayer != null && nts.Type == 1)
        {
            aiPlayer.AIPlayerSettings.ColonyName = nts.FirstName;

            aiPlayer.AIPlayerSettings.ColonyName = Settings.CLAMP_CHARS(aiPlayer.AIPlayerSettings.ColonyName, Settings.MAXCHARLIMIT_COLONYNAME);

            BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityID);
            if (buildComponent != null)
            {
                PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
            }
        }
    }
}
