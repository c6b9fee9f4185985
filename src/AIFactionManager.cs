/*
 * Keeps one AIFactionController per faction definition and manages the relations (FRs) that other
 * players build up with each faction, plus the effects (FRCs) derived from them. Game events call
 * the Add…/Try… entry points, which mostly go through SendAddFRExpireServer or
 * SendUpdateFRExpireServer. There the packet is applied locally through NT_AddFRExpire and handed
 * to NetworkAIFactionManager, and clients apply the same packet through the NT_…Client methods.
 * After most relation changes, ReCreateFRCs discards the controller's effects and rebuilds them
 * for each source player from that player's summed diplomacy value, looked up in banded tables.
 * Query methods read those effects as trade, barter, radio call and colonist request modifiers;
 * definitions must be registered with LoadFromItemLoader before Init, and FR_ID is the shared
 * counter that gives new relations their IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AIFactionManager
{
    /// <summary>
    /// Builds a controller for every registered definition, stored under the same key, and
    /// initializes each one right after storing it. Dictionary.Add throws on a key that is already
    /// present, so this runs once, after all LoadFromItemLoader calls; a second call would throw on
    /// the first key.
    /// </summary>
    public static void Init()
    {
        foreach (KeyValuePair<string, AIFactionInfoContainer> item in AIFactionInfoContainers)
        {
            AIFactionController aiFactionController = CreateAIFactionController(item.Value);
            // The controller is stored before its Init runs, so lookups made during that Init
            // already find it.
            AIFactionControllers.Add(aiFactionController.KeyThis, aiFactionController);

            aiFactionController.Init();
        }
    }
    /// <summary>
    /// Only the key and the definition are set here; AIPlayer is not assigned by this method, and
    /// ReInitStartNewGame assigns it by matching faction keys.
    /// </summary>
    static AIFactionController CreateAIFactionController(AIFactionInfoContainer aiInfo)
    {
        AIFactionController aiFactionController = new AIFactionController()
        {
            KeyThis = aiInfo.KeyThis,
            AIFactionInfoContainer = aiInfo,
        };
        return aiFactionController;
    }

    //GETTERS
    public static AIFactionController GetAIFactionControllerByKey(string key)
    {
        // A null key and an unknown key both give null instead of throwing, so callers such as the
        // radio lookup can pass keys straight from data.
        if (key != null && AIFactionControllers.ContainsKey(key))
        {
            return AIFactionControllers[key];
        }
        return null;
    }
    /// <summary>
    /// Linear scan over all controllers in which the first one whose AIPlayer owner id matches
    /// wins. Controllers that report IsNull are skipped before their AIPlayer is read. Returns null
    /// when nothing matches, and nearly every entry point below depends on that to ignore player
    /// ids that have no faction.
    /// </summary>
    public static AIFactionController GetAIFactionControllerByAIPlayerID(int aiPlayerID)
    {
        foreach (var item in AIFactionControllers)
        {
            if (!item.Value.IsNull() && item.Value.AIPlayer.OwnerID == aiPlayerID)
            {
                return item.Value;
            }
        }
        return null;
    }
    /// <summary>
    /// Resets the relation ID counter to 1024 and clears each controller, but the controllers stay
    /// in the dictionary, so Init does not have to run again.
    /// </summary>
    public static void DestroyAll()
    {
        FR_ID = 1024;
        foreach (KeyValuePair<string, AIFactionController> controller in AIFactionControllers)
        {
            controller.Value.Clear();
        }
    }
    //LOADING
    public static void ReInitStartNewGame()
    {
        // Sets up a fresh game: the ID counter goes back to 1024, every controller is cleared,
        // then each AIPlayer is linked to the controller whose key equals its FactionKey. A player
        // whose key matches no controller gets no faction.
        FR_ID = 1024;
        foreach (KeyValuePair<string, AIFactionController> controller in AIFactionControllers)
        {
            controller.Value.Clear();
        }
        foreach (var item in AIPlayerManager.AIPlayers)
        {
            AIFactionController controller = GetAIFactionControllerByKey(item.Value.AIPlayerFactionInfo.FactionKey);
            if (controller != null)
            {
                controller.AIPlayer = item.Value;
            }
        }
        // For each faction, every entry of its start-of-game special list adds one always-hostile
        // FRSpecial from each other non-null faction's player. With three factions and one entry,
        // each faction receives two relations. These relations carry ID 0 instead of a value from
        // FR_ID and are added straight to the list, without a network packet.
        foreach (KeyValuePair<string, AIFactionController> controller in AIFactionControllers)
        {
            foreach (int id in controller.Value.AIFactionInfoContainer.AIFactionInfoFR.ItemsFRSpecialAddStartNewGame)
            {
                foreach (KeyValuePair<string, AIFactionController> controllerTarg in AIFactionControllers)
                {
                    // A faction never receives this relation from itself, and factions that report
                    // IsNull give none, since the source id is read from their AIPlayer.
                    if (!controllerTarg.Value.IsNull() && controller.Value != controllerTarg.Value)
                    {
                        FRSpecial fr = new FRSpecial()
                        {
                            AIPlayerIDFrom = controllerTarg.Value.AIPlayer.OwnerID,
                            ID = 0,
                            ItemFR = ItemDataBase.GetItemFRByID(FRID_ALWAYS_HOSTILE),
                            Type = FRBase.TYPE.NULL,
                            TimeStampAdded = NTTimeManager.NTTimeGame,
                        };
                        controller.Value.AIFactionRelationController.FRs.Add(fr);
                    }
                }
            }
            // Effects are rebuilt only for factions that have start-of-game entries, because only
            // those received relations in the loop above.
            if (controller.Value.AIFactionInfoContainer.AIFactionInfoFR.ItemsFRSpecialAddStartNewGame.Count > 0)
            {
                ReCreateFRCs(controller.Value);
            }
        }
    }
    public static void Load(SaveAIFactionManager save)
    {
        // The counter is restored first so relations created after loading get IDs after the saved
        // ones. A save without IsInit instead falls back to ReInitStartNewGame, which sets the
        // counter to 1024 again.
        FR_ID = save.FR_ID;
        if (!save.IsInit)
        {
            ReInitStartNewGame();
            return;
        }
        // Saved entries whose key matches no controller are skipped, and each matched controller
        // is cleared before loading so none of its earlier relations survive.
        foreach (SaveAIFactionController aiSave in save.SaveAIFactionControllers)
        {
            AIFactionController controller = GetAIFactionControllerByKey(aiSave.KeyThis);
            if (controller != null)
            {
                controller.Clear();
                controller.Load(aiSave);
            }
        }

        // Effects are rebuilt for every controller once all saved relations are in place.
        foreach (KeyValuePair<string, AIFactionController> controller in AIFactionControllers)
        {
            ReCreateFRCs(controller.Value);
        }
    }
    /// <summary>
    /// IsInit is set so Load treats this save as holding faction data and does not fall back to a
    /// fresh game. Controllers that report IsNull are left out.
    /// </summary>
    public static SaveAIFactionManager Save()
    {
        SaveAIFactionManager save = new SaveAIFactionManager()
        {
            IsInit = true,
            FR_ID = FR_ID,
        };
        foreach (var item in AIFactionControllers)
        {
            if (!item.Value.IsNull())
            {
                save.SaveAIFactionControllers.Add(item.Value.Save());
            }
        }
        return save;
    }
    /// <summary>
    /// Registers a definition under its KeyThis, and Dictionary.Add throws on a second definition
    /// with the same key. This must happen before Init, which only builds controllers for
    /// definitions already present.
    /// </summary>
    public static void LoadFromItemLoader(AIFactionInfoContainer a)
    {
        AIFactionInfoContainers.Add(a.KeyThis, a);
    }

    //RADIO
    static List<AIFactionController> aiFactionControllersFound = new List<AIFactionController>();
    /// <summary>
    /// Returns one entry per option controller of the message, in order, by looking up each faction
    /// key; an unknown key adds a null entry. The returned list is a shared static that the next
    /// call clears, so a caller that keeps it must copy it.
    /// </summary>
    public static List<AIFactionController> GetAllAIFactionControllersByRadioMessage(AIRadioMessageInfo aiInfo)
    {
        aiFactionControllersFound.Clear();
        foreach (AIRadioMessageInfo.AIRadioMessageOptionController aiMOC in aiInfo.AIRadioMessageOptionControllers)
        {
            AIFactionController faControllerFound = GetAIFactionControllerByKey(aiMOC.KeyFaction);
            aiFactionControllersFound.Add(faControllerFound);
        }
        return aiFactionControllersFound;
    }
    /// <summary>
    /// Builds a localized message: the entry for key gets msg0 and the name of aiPlayerID0 as its
    /// values, and its first color slot gets the color of the diplomacy state between the two
    /// players. The name comes from the faction when aiPlayerID0 has one and otherwise from that
    /// AIPlayer's Title.
    /// </summary>
    public static string ReplaceAndColorMsg(string key, string msg0, int aiPlayerID0, int aiPlayerID1)
    {
        //COLOR 0
        AIPlayerManager.DIPLOMACY_TYPE dt = AIPlayerManager.GetDiplomacyType(aiPlayerID0, aiPlayerID1);
        Color diaColor = AIPlayerManager.GetColorDiplomacyType(dt);
        //NAME0
        string faName = string.Empty;
        AIFactionController fc = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiPlayerID0);
        if (fc == null)
        {
            faName = AIPlayerManager.GetAIPlayer(aiPlayerID0).Title;
        }
        else
        {
            faName = fc.GetName();
        }
        string msg = LanguageManager.GetEntry(key);
        msg = LanguageManager.ReplaceValues(msg, new string[] { msg0, faName });

        msg = LanguageManager.ReplaceColors(msg, true, new Color[] { diaColor });
        return msg;
    }
    /// <summary>
    /// Same steps as ReplaceAndColorMsg, but ReplaceColors also gets the key-text color as a second
    /// color.
    /// </summary>
    public static string ReplaceAndColorMsgPlusImprisoned(string key, string msg0, int aiPlayerID0, int aiPlayerID1)
    {
        //COLOR 0
        AIPlayerManager.DIPLOMACY_TYPE dt = AIPlayerManager.GetDiplomacyType(aiPlayerID0, aiPlayerID1);
        Color diaColor = AIPlayerManager.GetColorDiplomacyType(dt);
        Color imprisonedColor = MainManager.Constants.COLOR_KEY_TEXT;
        //NAME0
        string faName = string.Empty;
        AIFactionController fc = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiPlayerID0);
        if (fc == null)
        {
            faName = AIPlayerManager.GetAIPlayer(aiPlayerID0).Title;
        }
        else
        {
            faName = fc.GetName();
        }
        string msg = LanguageManager.GetEntry(key);
        msg = LanguageManager.ReplaceValues(msg, new string[] { msg0, faName });

        msg = LanguageManager.ReplaceColors(msg, true, new Color[] { diaColor, imprisonedColor });
        return msg;
    }
    /// <summary>
    /// Returns the name of aiPlayerID0 inside a Unity rich-text color tag. ToHtmlStringRGBA gives
    /// eight hex digits without the '#', so opaque red yields
    /// "&lt;color=#FF0000FF&gt;Name&lt;/color&gt;".
    /// </summary>
    public static string GetColoredMsgDiplomacyAIPlayerName(int aiPlayerID0, int aiPlayerID1)
    {
        //COLOR 0
        AIPlayerManager.DIPLOMACY_TYPE dt = AIPlayerManager.GetDiplomacyType(aiPlayerID0, aiPlayerID1);
        string colorString = ColorUtility.ToHtmlStringRGBA(AIPlayerManager.GetColorDiplomacyType(dt));
        //NAME0
        string faName = string.Empty;
        AIFactionController fc = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiPlayerID0);
        if (fc == null)
        {
            faName = AIPlayerManager.GetAIPlayer(aiPlayerID0).Title;
        }
        else
        {
            faName = fc.GetName();
        }
        return "<color=#" + colorString + ">" + faName + "</color>";
    }
    /// <summary>
    /// Logs a green positive-influence line only when the main owner caused the change. Changes
    /// between other players, or on a player without a faction, log nothing. The line is linked to
    /// the faction's controller.
    /// </summary>
    public static void LogMsgPositiveInfluence(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (aiPlayerIDFrom != NTSettings.MAIN_OWNER_ID)
        {
            return;
        }
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_faction_impact_positive",
             new LMColorMsg(aiFactionController.AIFactionInfoContainer.AIFactionInfoGeneral.Title, MainManager.Constants.COLOR_LM_GREEN)), true, new Color[] { MainManager.Constants.COLOR_LM_GREEN }), aiFactionController);
    }
    /// <summary>
    /// Same path as the positive version, with the negative entry and red highlight.
    /// </summary>
    public static void LogMsgNegativeInfluence(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (aiPlayerIDFrom != NTSettings.MAIN_OWNER_ID)
        {
            return;
        }
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_faction_impact_negative",
            new LMColorMsg(aiFactionController.AIFactionInfoContainer.AIFactionInfoGeneral.Title, MainManager.Constants.COLOR_LM_RED)), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), aiFactionController);
    }
    /// <summary>
    /// One summary line for several factions at once, linked to the list of affected player ids. It
    /// is also limited to changes made by the main owner.
    /// </summary>
    public static void LogMsgPositiveInfluenceMulti(List<int> aiPlayerIDsFrom, int aiPlayerIDFrom)
    {
        if (aiPlayerIDFrom != NTSettings.MAIN_OWNER_ID)
        {
            return;
        }
        LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_faction_multi_impact_positive"), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), aiPlayerIDsFrom);
    }
    /// <summary>
    /// Negative counterpart of the multi-faction line, linked to aiPlayerIDsTo.
    /// </summary>
    public static void LogMsgNegativeInfluenceMulti(List<int> aiPlayerIDsTo, int aiPlayerIDFrom)
    {
        if (aiPlayerIDFrom != NTSettings.MAIN_OWNER_ID)
        {
            return;
        }
        LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_faction_multi_impact_negative"), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), aiPlayerIDsTo);
    }

    //FRs
    public static int FR_ID = 1024;
    /// <summary>
    /// Server tick entry, whose only work is UpdateFRsServer.
    /// </summary>
    public static void UpdateAIFactionManagerServer()
    {
        UpdateFRsServer();
    }
    public static void UpdateAIFactionManagerClient()
    {

    }
    /// <summary>
    /// Scratch list reused for every controller in UpdateFRsServer and cleared before each
    /// controller's scan.
    /// </summary>
    static List<FRBase> frsToRemove = new List<FRBase>();
    /// <summary>
    /// For every controller, collects the relations whose IsToRemove returns true, then removes
    /// them. Collecting first matters because each SendRemoveFRServer removes from the same FRs
    /// list through NT_RemoveFR, which would shift the indices under the scan. After the removals,
    /// the controller's effects are rebuilt and its diplomacy panel is refreshed once more.
    /// </summary>
    private static void UpdateFRsServer()
    {
        foreach (KeyValuePair<string, AIFactionController> controller in AIFactionControllers)
        {
            //FRs
            frsToRemove.Clear();
            for (int i = 0; i < controller.Value.AIFactionRelationController.FRs.Count; i++)
            {
                FRBase fr = controller.Value.AIFactionRelationController.FRs[i];
                if (fr.IsToRemove())
                {
                    frsToRemove.Add(fr);
                }

            }
            if (frsToRemove.Count != 0)
            {
                foreach (FRBase f in frsToRemove)
                {
                    // Each removal goes out with the controller's owner as the target and the
                    // relation's own source and ID.
                    SendRemoveFRServer(controller.Value.AIPlayer.OwnerID, f);
                }
                ReCreateFRCs(controller.Value);
                MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(controller.Value.AIPlayer.OwnerID, 0);
            }
        }
    }
    /// <summary>
    /// Turns one effect into its localized description. The price and currency types show the
    /// influence as a whole percentage, and the colonist request type shows up to two decimals.
    /// Types without a branch, REVENGE_ATTACK included, end at Settings.UNKNOWN.
    /// </summary>
    public static string GetFRCMsg(FRCBase frc)
    {
        if (frc.FRC_TYPE == FRC_TYPE.REVENGE_ATTACK)
        {

        }
        else if (frc.FRC_TYPE == FRC_TYPE.ALWAYS_HOSTILE)
        {
            return LanguageManager.GetEntry("aifaction_frc_always_hostile");
        }
        else if (frc.FRC_TYPE == FRC_TYPE.TRADER_PRICES)
        {
            // Worked numbers, taking GetInfluence as returning the table values: -0.30 takes the
            // negative key and prints "+30%"; 0.08 takes the positive key, and the negated value
            // is rounded as is, so it prints -8 followed by %.
            float influence = frc.GetInfluence();
            if (influence < 0)
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_trader_prices_negative", new string[] { "+" + Mathf.RoundToInt(-influence * 100) + "%" });
            }
            else
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_trader_prices_positive", new string[] { Mathf.RoundToInt(-influence * 100) + "%" });
            }
        }
        else if (frc.FRC_TYPE == FRC_TYPE.RADIOCALL_PRICE)
        {
            // The sign is flipped before the test because the radio call tables run opposite to
            // the price tables. A GetInfluence of 0.30 becomes -0.30, takes the negative key and
            // prints "+30%"; -0.08 becomes 0.08, takes the positive key and prints -8%.
            float influence = -frc.GetInfluence();
            if (influence < 0)
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_radiocall_prices_negative", new string[] { "+" + Mathf.RoundToInt(-influence * 100) + "%" });
            }
            else
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_radiocall_prices_positive", new string[] { Mathf.RoundToInt(-influence * 100) + "%" });
            }
        }
        else if (frc.FRC_TYPE == FRC_TYPE.TRADER_START_CURRENCY)
        {
            // Here the sign is printed as it is: -0.30 prints -30% with the negative key, and 0.08
            // prints "+8%".
            float influence = frc.GetInfluence();
            if (influence < 0)
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_trader_start_currency_negative", new string[] { Mathf.RoundToInt(influence * 100) + "%" });
            }
            else
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_trader_start_currency_positive", new string[] { "+" + Mathf.RoundToInt(influence * 100) + "%" });
            }
        }
        else if (frc.FRC_TYPE == FRC_TYPE.BARTER_PRICES)
        {
            // Same formatting as trader prices, since barter effects are built from the trader
            // price table.
            float influence = frc.GetInfluence();
            if (influence < 0)
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_barter_prices_negative", new string[] { "+" + Mathf.RoundToInt(-influence * 100) + "%" });
            }
            else
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_barter_prices_positive", new string[] { Mathf.RoundToInt(-influence * 100) + "%" });
            }
        }
        else if (frc.FRC_TYPE == FRC_TYPE.COLONIST_REQUEST_TIME)
        {
            // Also flipped first, but printed with up to two decimals instead of rounding. 0.1
            // becomes -0.1 and prints -10%; -0.025 becomes 0.025 and prints "+2.5%".
            float influence = -frc.GetInfluence();
            if (influence < 0)
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_barter_cr_negative", new string[] { (influence * 100).ToString("0.##") + "%" });
            }
            else
            {
                return LanguageManager.GetEntryAndReplaceValues("aifaction_frc_barter_cr_positive", new string[] { "+" + (influence * 100).ToString("0.##") + "%" });
            }
        }
        else if (frc.FRC_TYPE == FRC_TYPE.HOSTILE_GROUP_ON_MAP)
        {
            return LanguageManager.GetEntry("aifaction_frc_hostile_group_in_area");
        }

        return Settings.UNKNOWN;
    }
    /// <summary>
    /// Public entry that rebuilds the effects of a player's faction; a player with no faction is
    /// ignored.
    /// </summary>
    public static void TryReCreateFRCs(int aiPlayerID)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerID);
        if (aiFactionController != null)
        {
            ReCreateFRCs(aiFactionController);
        }
    }
    /// <summary>
    /// The impacted source players are read before every effect is cleared, and effects are then
    /// rebuilt one player at a time. A player missing from GetAIPlayersImpacted therefore ends with
    /// no effects on this faction.
    /// </summary>
    private static void ReCreateFRCs(AIFactionController aiFactionController)
    {
        List<int> aiPlayerIDsFrom = aiFactionController.AIFactionRelationController.GetAIPlayersImpacted();
        aiFactionController.AIFactionRelationController.ClearFromAllFRCsAll();
        foreach (int id in aiPlayerIDsFrom)
        {
            ReCreateFRCsSingle(aiFactionController, id);
        }
    }
    /// <summary>
    /// Order for one source player: clear that player's effects and sum its diplomacy value once.
    /// Then add the always-hostile marker, the price, radio call, colonist request and
    /// hostile-group effects, and finally refresh any open UI for the pair. All three banded
    /// lookups use the same total, so they always fall in the same band.
    /// </summary>
    private static void ReCreateFRCsSingle(AIFactionController aiFactionController, int aiPlayerIDFrom)
    {
        aiFactionController.AIFactionRelationController.ClearFromAllFRCsFromAIPlayer(aiPlayerIDFrom);
        int totalDiplomacyValue = aiFactionController.AIFactionRelationController.GetTotalDiplomacyValueAIPlayerFrom(aiPlayerIDFrom);
        CheckFRCAlwaysHostile(aiFactionController, aiPlayerIDFrom);
        CreateFRCPriceInfluence(aiFactionController, aiPlayerIDFrom, totalDiplomacyValue);
        CreateFRCRadioCallPriceInfluence(aiFactionController, aiPlayerIDFrom, totalDiplomacyValue);
        CreateFRCColonistRequesteInfluence(aiFactionController, aiPlayerIDFrom, totalDiplomacyValue);
        CreateFRCHostileMembersInArea(aiFactionController, aiPlayerIDFrom);

        RecreateFRCUI(aiFactionController, aiPlayerIDFrom);
    }

    /// <summary>
    /// Adds at most one HOSTILE_GROUP_ON_MAP effect, with Value -10, checking group controllers
    /// before attack controllers; the early return stops at the first controller hostile to the
    /// source player. Because of Value -10, CreateFRCBasesSorted puts this effect before the ±1
    /// effects.
    /// </summary>
    private static void CreateFRCHostileMembersInArea(AIFactionController aiFactionController, int aiPlayerIDFrom)
    {
        foreach (AIControllerNpcGroup aiController in AINpcManager.aiControllersGroup)
        {
            if (aiController.CheckIfAIControllerHostile(aiPlayerIDFrom))
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.HOSTILE_GROUP_ON_MAP,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = -10,
                    Influence = 0,
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
                return;
            }
        }
        foreach (AIControllerNpcAttack aiController in AINpcManager.aiControllersAttack)
        {
            if (aiController.CheckIfAIControllerHostile(aiPlayerIDFrom))
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.HOSTILE_GROUP_ON_MAP,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = -10,
                    Influence = 0,
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
                return;
            }
        }
    }

    /// <summary>
    /// Colonist request effect from the banded tables: a total of -30 falls in band 2 and gives
    /// 0.1, and a total of 30 gives -0.05. Totals from -9 to 9 land in band 0, whose value 0 adds
    /// nothing, and a total of exactly 0 skips both branches. The colonist request tables are
    /// indexed with the price point tables.
    /// </summary>
    private static void CreateFRCColonistRequesteInfluence(AIFactionController aiFactionController, int aiPlayerIDFrom, int totalDiplomacyValue)
    {
        if (totalDiplomacyValue < 0)
        {
            int index = GetIndexOfArray(totalDiplomacyValue, FRC_PRICE_INFLUENCES_POINTS_NEGATIVE, false);
            float influence = FRC_COLONISTREQUEST_INFLUENCES_VALUE_NEGATIVE[index];
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.COLONIST_REQUEST_TIME,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = -1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
        }
        else if (totalDiplomacyValue > 0)
        {
            int index = GetIndexOfArray(totalDiplomacyValue, FRC_PRICE_INFLUENCES_POINTS_POSITIVE, true);
            float influence = FRC_COLONISTREQUEST_INFLUENCES_VALUE_POSITIVE[index];
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.COLONIST_REQUEST_TIME,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = 1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
        }
    }
    /// <summary>
    /// Radio call price effect with the same bands: a total of -30 gives 0.30, 30 gives -0.08, and
    /// band 0 adds nothing. Value carries only the sign, -1 or 1.
    /// </summary>
    private static void CreateFRCRadioCallPriceInfluence(AIFactionController aiFactionController, int aiPlayerIDFrom, int totalDiplomacyValue)
    {
        if (totalDiplomacyValue < 0)
        {
            int index = GetIndexOfArray(totalDiplomacyValue, FRC_PRICE_INFLUENCES_POINTS_NEGATIVE, false);
            float influence = FRC_RADIOCALLPRICE_INFLUENCES_VALUE_NEGATIVE[index];
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.RADIOCALL_PRICE,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = -1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
        }
        else if (totalDiplomacyValue > 0)
        {
            int index = GetIndexOfArray(totalDiplomacyValue, FRC_PRICE_INFLUENCES_POINTS_POSITIVE, true);
            float influence = FRC_RADIOCALLPRICE_INFLUENCES_VALUE_POSITIVE[index];
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.RADIOCALL_PRICE,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = 1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
        }
    }
    /// <summary>
    /// Adds up to three effects from one band lookup. Trader prices and barter prices share the
    /// price value, and trader start currency reads its own table at the same index. A total of -60
    /// gives band 3, so -0.45 for all three; a total of 80 reaches band 4 and gets 0.15 each.
    /// </summary>
    private static void CreateFRCPriceInfluence(AIFactionController aiFactionController, int aiPlayerIDFrom, int totalDiplomacyValue)
    {
        if (totalDiplomacyValue < 0)
        {
            int index = GetIndexOfArray(totalDiplomacyValue, FRC_PRICE_INFLUENCES_POINTS_NEGATIVE, false);
            float influence = FRC_PRICE_INFLUENCES_VALUE_NEGATIVE[index];
            float influenceStart = FRC_PRICE_INFLUENCES_START_NEGATIVE[index];
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.TRADER_PRICES,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = -1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.BARTER_PRICES,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = -1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
            if (influenceStart != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.TRADER_START_CURRENCY,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = -1,
                    Influence = influenceStart
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
        }
        else if (totalDiplomacyValue > 0)
        {
            int index = GetIndexOfArray(totalDiplomacyValue, FRC_PRICE_INFLUENCES_POINTS_POSITIVE, true);
            float influence = FRC_PRICE_INFLUENCES_VALUE_POSITIVE[index];
            float influenceStart = FRC_PRICE_INFLUENCES_START_POSITIVE[index];
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.TRADER_PRICES,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = 1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
            if (influence != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.BARTER_PRICES,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = 1,
                    Influence = influence
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
            if (influenceStart != 0)
            {
                FRCSpecial frc = new FRCSpecial()
                {
                    FRC_TYPE = FRC_TYPE.TRADER_START_CURRENCY,
                    AIPlayerIDFrom = aiPlayerIDFrom,
                    Value = 1,
                    Influence = influenceStart
                };
                aiFactionController.AIFactionRelationController.AddFRC(frc);
            }
        }
    }

    /// <summary>
    /// Band tables, each indexed by the band GetIndexOfArray finds in the matching POINTS row.
    /// Index 0 is the dead band and holds 0 in every row, and every row has five entries to match
    /// the five thresholds.
    /// </summary>
    private static readonly float[] FRC_COLONISTREQUEST_INFLUENCES_VALUE_NEGATIVE = new float[] { 0f, 0.05f, 0.1f, 0.15f, 0.25f };
    private static readonly float[] FRC_PRICE_INFLUENCES_VALUE_NEGATIVE = new float[] { 0f, -0.15f, -0.30f, -0.45f, -0.6f };
    private static readonly float[] FRC_PRICE_INFLUENCES_START_NEGATIVE = new float[] { 0f, -0.15f, -0.30f, -0.45f, -0.6f };
    private static readonly float[] FRC_RADIOCALLPRICE_INFLUENCES_VALUE_NEGATIVE = new float[] { 0f, 0.15f, 0.30f, 0.45f, 0.6f };
    /// <summary>
    /// Thresholds for negative totals, from 0 down to -75; a total reaches band k once it is at or
    /// below entry k. So -10 is band 1, and -75 or anything lower is band 4.
    /// </summary>
    private static readonly int[] FRC_PRICE_INFLUENCES_POINTS_NEGATIVE = new int[] { 0, -10, -25, -50, -75 };

    private static readonly float[] FRC_COLONISTREQUEST_INFLUENCES_VALUE_POSITIVE = new float[] { 0f, -0.025f, -0.05f, -0.075f, -0.1f };
    private static readonly float[] FRC_PRICE_INFLUENCES_VALUE_POSITIVE = new float[] { 0f, 0.04f, 0.08f, 0.12f, 0.15f };
    private static readonly float[] FRC_PRICE_INFLUENCES_START_POSITIVE = new float[] { 0f, 0.04f, 0.08f, 0.12f, 0.15f };
    private static readonly float[] FRC_RADIOCALLPRICE_INFLUENCES_VALUE_POSITIVE = new float[] { -0f, -0.04f, -0.08f, -0.12f, -0.15f };
    /// <summary>
    /// Thresholds for positive totals; a total reaches band k once it is at or above entry k. So 10
    /// is band 1, and 75 or more is band 4.
    /// </summary>
    private static readonly int[] FRC_PRICE_INFLUENCES_POINTS_POSITIVE = new int[] { 0, 10, 25, 50, 75 };
    /// <summary>
    /// Returns the index of the last threshold the value has reached by finding the first following
    /// threshold it has not reached. directionPlus decides whether reaching means at or above
    /// (positive tables) or at or below (negative tables). A value past the final threshold gets
    /// the last index. With the positive points and 30: 30 &lt; 10 fails, 30 &lt; 25 fails, 30 &lt;
    /// 50 holds, so band 2. Entry 0 is never compared, so any value short of entry 1 is band 0.
    /// </summary>
    private static int GetIndexOfArray(int valueCheck, int[] values, bool directionPlus)
    {
        for (int i = 0; i < values.Length - 1; i++)
        {
            if (directionPlus)
            {
                if (valueCheck < values[i + 1])
                {
                    return i;
                }
            }
            else
            {
                if (valueCheck > values[i + 1])
                {
                    return i;
                }
            }
        }
        return (values.Length - 1);
    }

    /// <summary>
    /// Marks the source player as always hostile whenever the faction holds an always-hostile
    /// relation. The lookup passes only the item id, not the source player.
    /// </summary>
    private static void CheckFRCAlwaysHostile(AIFactionController aiFactionController, int aiPlayerIDFrom)
    {
        if (aiFactionController.AIFactionRelationController.GetFRByItemID<FRSpecial>(FRID_ALWAYS_HOSTILE) != null)
        {
            FRCSpecial frc = new FRCSpecial()
            {
                FRC_TYPE = FRC_TYPE.ALWAYS_HOSTILE,
                AIPlayerIDFrom = aiPlayerIDFrom,
                Value = -1,
            };
            aiFactionController.AIFactionRelationController.AddFRC(frc);
        }
    }

    /// <summary>
    /// Refreshes the diplomacy panel for this pair. When the NPC action panel shows an NPC of this
    /// faction's AIPlayer, that panel is rebuilt too so the effects it shows match. A null or
    /// IsNull controller is ignored.
    /// </summary>
    public static void RecreateFRCUI(AIFactionController aiFactionController, int aiPlayerIDFrom)
    {
        if (aiFactionController == null || aiFactionController.IsNull())
        {
            return;
        }
        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(aiFactionController.AIPlayer.OwnerID, aiPlayerIDFrom);
        if (MainManager.UIManager.UINpcActionPanelScript.NpcCurrent != null)
        {
            if (MainManager.UIManager.UINpcActionPanelScript.NpcCurrent.NTIdentity.GetAIPlayer() == aiFactionController.AIPlayer)
            {
                MainManager.UIManager.UINpcActionPanelScript.ReInitFromCreature(MainManager.UIManager.UINpcActionPanelScript.NpcCurrent);
            }
        }

    }

    #region R1
    //PRISONER MANAGER
    public static void AddAIPrisonManagerAddStaticBoth(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom, long timeStamp)
    {
        // Records that an NPC of aiPlayerIDTo is held by aiPlayerIDFrom. Unlike the other prison
        // calls, this builds the relation directly on this machine, without a packet and with ID
        // 0. Any earlier prison relation for the same NPC in this faction is removed first, so the
        // faction keeps at most one per NPC. The timeStamp argument becomes the relation's added
        // time.
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        aiFactionController.AIFactionRelationController.RemoveAllFRsByTypeAndReferencedID(FRBase.TYPE.PRISON, npc.NTIdentity.ID);
        FRSpecial fr = new FRSpecial()
        {
            AIPlayerIDFrom = aiPlayerIDFrom,
            ID = 0,
            ItemFR = ItemDataBase.GetItemFRByID(FRID_PRISON_IMPRISONED_MEMBER),
            ReferencedID = npc.NTIdentity.ID,
            Type = FRBase.TYPE.PRISON,
            TimeStampAdded = timeStamp,
        };
        aiFactionController.AIFactionRelationController.FRs.Add(fr);
        ReCreateFRCs(aiFactionController);

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(aiPlayerIDTo, aiPlayerIDFrom);
    }
    /// <summary>
    /// Break-out, run-away and weapon-found all record the same flee relation through the network
    /// path, referencing the NPC; passing -1 keeps the item's own diplomacy value. Only the server
    /// sends. Because the type is PRISON, NT_AddFRExpireAdd replaces the NPC's earlier prison
    /// relation when it applies this one.
    /// </summary>
    public static void AddAIPrisonManagerBreakOutServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom, long timeStamp)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_FLEE_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }
    /// <summary>
    /// Records the same flee relation as a break-out.
    /// </summary>
    public static void AddAIPrisonManagerRunAwayServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom, long timeStamp)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_FLEE_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }
    /// <summary>
    /// Records the same flee relation as a break-out.
    /// </summary>
    public static void AddAIPrisonManagerWeaponFoundServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom, long timeStamp)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_FLEE_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }
    /// <summary>
    /// Uses the fled item instead of the flee item, so this event counts separately from an escape
    /// attempt.
    /// </summary>
    public static void AddAIPrisonManagerLeaveMapFledServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom, long timeStamp)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }

        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_FLED_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }
    /// <summary>
    /// Sends the sold-member relation to the NPC's faction, referencing the NPC.
    /// </summary>
    public static void AddAIPrisonManagerSoldServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_SOLD_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);

    }
    /// <summary>
    /// Sends the global sold-colonist relations from aiPlayerIDFrom to every faction whose list is
    /// not empty, whatever aiPlayerIDTo is.
    /// </summary>
    public static void AddAIPrisonManagerSoldAll(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        foreach (var item in AIFactionControllers)
        {
            if (!item.Value.IsNull() && item.Value.AIFactionInfoContainer.AIFactionInfoFR.ItemFRIDsSoldColonistGlobal.Count != 0)
            {
                SendFRIDsDefaultServer(item.Value.AIPlayer.OwnerID, aiPlayerIDFrom, item.Value.AIFactionInfoContainer.AIFactionInfoFR.ItemFRIDsSoldColonistGlobal);

            }
        }
    }
    /// <summary>
    /// Returns the owner ids of the same factions AddAIPrisonManagerSoldAll affects, for example to
    /// pass to the multi-faction log lines. A new list is made on each call.
    /// </summary>
    public static List<int> GetPrisonerManagerSoldAllAIPlayerIDs(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        List<int> ids = new List<int>();
        foreach (var item in AIFactionControllers)
        {
            if (!item.Value.IsNull() && item.Value.AIFactionInfoContainer.AIFactionInfoFR.ItemFRIDsSoldColonistGlobal.Count != 0)
            {
                ids.Add(item.Value.AIPlayer.OwnerID);

            }
        }
        return ids;
    }

    /// <summary>
    /// Removes the NPC's prison relation here first and then sends the died relation. When that
    /// relation is applied, it clears prison relations for the NPC again.
    /// </summary>
    public static void AddAIPrisonManageDiedServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom)
    {

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        aiFactionController.AIFactionRelationController.RemoveAllFRsByTypeAndReferencedID(FRBase.TYPE.PRISON, npc.NTIdentity.ID);
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_DIED_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }
    /// <summary>
    /// Same order as the died case, with the executed item.
    /// </summary>
    public static void AddAIPrisonManagerExecutedServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom)
    {

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        aiFactionController.AIFactionRelationController.RemoveAllFRsByTypeAndReferencedID(FRBase.TYPE.PRISON, npc.NTIdentity.ID);
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_EXECUTED_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }

    /// <summary>
    /// Sends the let-free relation, which replaces the NPC's prison relation when applied.
    /// </summary>
    public static void AddAIPrisonManagerLetFreeServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_LETFREE_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }
    /// <summary>
    /// Sends the joined relation, which replaces the NPC's prison relation when applied.
    /// </summary>
    public static void AddAIPrisonManagerJoinServer(Npc npc, int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_PRISON_JOIN_MEMBER, -1, 0, 0, npc.NTIdentity.ID, FRBase.TYPE.PRISON);
    }


    /// <summary>
    /// Accumulates traded currency into one relation per trader controller and source player. The
    /// diplomacy value is scaled from the running total against MAX_CURRENCY_TRADE, using the
    /// trade item's value range, and the relation itself is stored under the trade item id. A
    /// value of 0 does nothing.
    /// </summary>
    public static void AddFRTradeServer(int aiControllerID, int aiPlayerIDTo, int aiPlayerIDFrom, int value, long timeStamp)
    {
        if (value == 0)
        {
            return;
        }
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        ItemFRExpire itemFR = ItemDataBase.GetItemFRByID<ItemFRExpire>(FRID_INTERACT_TRADE);
        if (itemFR == null)
        {
            return;
        }
        // One trade relation is kept per trader controller and source player, found by type,
        // source and referenced controller id. The first trade adds it; later trades update it in
        // place, so its ID stays the same.
        FRExpire fr = aiFactionController.AIFactionRelationController.GetFRsByTypeAndPlayerIDAndReferencedID<FRExpire>(FRBase.TYPE.TRADE, aiPlayerIDFrom, aiControllerID);
        if (fr == null)
        {
            int id = CaluclateDiplomacyValueTrade(value, MAX_CURRENCY_TRADE, itemFR);
            SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_INTERACT_TRADE, id, value, 0, aiControllerID, FRBase.TYPE.TRADE);
        }
        else
        {
            // Example: 3000 already traded plus 500 now gives 3500, which is sent as the new
            // ValueInt, and 3500 / 10000 = 0.35 is the fraction passed to the diplomacy mapping.
            int id = CaluclateDiplomacyValueTrade(fr.ValueInt + value, MAX_CURRENCY_TRADE, itemFR);
            SendUpdateFRExpireServer(fr.ID, aiPlayerIDTo, aiPlayerIDFrom, FRID_INTERACT_TRADE, id, fr.ValueInt + value, 0, aiControllerID, FRBase.TYPE.TRADE);
        }
    }
    /// <summary>
    /// Barter uses a quarter of the value, truncated toward zero, with a floor of 1 when that gives
    /// 0: 10 gives 2, 3 gives 1 and -3 gives 1. The diplomacy value is 1 on both add and update,
    /// and only ValueInt accumulates; the info structs later derive the shown total from it.
    /// </summary>
    public static void AddFRBarterServer(int aiControllerID, int aiPlayerIDTo, int aiPlayerIDFrom, int value, long timeStamp)
    {
        if (value == 0)
        {
            return;
        }
        value = value / 4;
        if (value == 0)
        {
            value = 1;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        ItemFRExpire itemFR = ItemDataBase.GetItemFRByID<ItemFRExpire>(FRID_INTERACT_BARTER);
        if (itemFR == null)
        {
            return;
        }
        FRExpire fr = aiFactionController.AIFactionRelationController.GetFRsByTypeAndPlayerIDAndReferencedID<FRExpire>(FRBase.TYPE.BARTER, aiPlayerIDFrom, aiControllerID);
        if (fr == null)
        {
            int id = 1;
            SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_INTERACT_BARTER, id, value, 0, aiControllerID, FRBase.TYPE.BARTER);
        }
        else
        {
            int id = 1;
            SendUpdateFRExpireServer(fr.ID, aiPlayerIDTo, aiPlayerIDFrom, FRID_INTERACT_BARTER, id, fr.ValueInt + value, 0, aiControllerID, FRBase.TYPE.BARTER);
        }
    }

    /// <summary>
    /// Maps a currency amount to a diplomacy value: value / max is clamped to 0..1 and passed to
    /// MapIntsBy with the item's first two DiplomacyValues. 2500 of 10000 gives 0.25, and 15000 or
    /// a negative amount clamp to 1 and 0. The item must define at least two diplomacy values.
    /// </summary>
    public static int CaluclateDiplomacyValueTrade(int value, int max, ItemFR itemFR)
    {
        float f = (float)value / (float)max;
        f = Mathf.Clamp01(f);
        return MathFunctions.MapIntsBy(itemFR.DiplomacyValues[0], itemFR.DiplomacyValues[1], f);
    }



    #endregion
    //SEND WAY
    public static void AddFRSentHomeServer(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        // Each id in the faction's send-away list becomes its own relation with that item's
        // default diplomacy value.
        SendFRIDsDefaultServer(aiPlayerIDTo, aiPlayerIDFrom, aiFactionController.AIFactionInfoContainer.AIFactionInfoFR.ItemFRIDsSendWay);
    }

    /// <summary>
    /// For each source player, sends every relation id in the faction's quest-completed list; an
    /// empty list of players sends nothing.
    /// </summary>
    public static void AddFRQuestCompletedServer(int aiPlayerIDTo, List<int> aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        foreach (int id in aiPlayerIDFrom)
        {
            SendFRIDsDefaultServer(aiPlayerIDTo, id, aiFactionController.AIFactionInfoContainer.AIFactionInfoFR.ItemFRIDsQuestCompleted);
        }
    }

    /// <summary>
    /// Same as quest completed, with the faction's quest-failed list.
    /// </summary>
    public static void AddFRQuestFailedServer(int aiPlayerIDTo, List<int> aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        foreach (int id in aiPlayerIDFrom)
        {
            SendFRIDsDefaultServer(aiPlayerIDTo, id, aiFactionController.AIFactionInfoContainer.AIFactionInfoFR.ItemFRIDsQuestFailed);
        }
    }

    /// <summary>
    /// Same pattern, with the faction's attacked-group list for each attacking player.
    /// </summary>
    public static void AddFRAttackedGroupServer(int aiPlayerIDTo, List<int> aiPlayerIDFrom)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        foreach (int id in aiPlayerIDFrom)
        {
            SendFRIDsDefaultServer(aiPlayerIDTo, id, aiFactionController.AIFactionInfoContainer.AIFactionInfoFR.ItemFRIDsAttackGroup);
        }
    }
    /// <summary>
    /// Sends one expiring relation per item id with all defaults, so each uses its item's diplomacy
    /// value and has no reference.
    /// </summary>
    private static void SendFRIDsDefaultServer(int aiPlayerIDTo, int aiPlayerIDFrom, List<int> ids)
    {
        foreach (int id in ids)
        {
            SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, id);
        }
    }

    /// <summary>
    /// Only non-player factions react. When the starving NPC is run by a group controller, the
    /// relation comes from that group's target player; NPCs under other controllers add nothing.
    /// </summary>
    public static void TryAddFRStarvingServer(Npc npc)
    {
        if (npc.NTIdentity.GetAIPlayer().IsPlayer)//are colonists
        {
            return;
        }
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(npc.NTIdentity.OwnerID);
        if (aiFactionController == null)
        {
            return;
        }
        //GROUP
        if (npc.AIController is AIControllerNpcGroup)
        {
            SendAddFRExpireServer(npc.NTIdentity.OwnerID, ((AIControllerNpcGroup)npc.AIController).GetAIPlayerIDTarget(), FRID_MEMBER_DIED_STARVING);
        }
    }
    /// <summary>
    /// A radiation death adds one relation from each listed source player, again only for
    /// group-controlled NPCs of a faction.
    /// </summary>
    public static void TryAddFRRadiationServer(Npc npc, List<int> aiPlayerIDsRadiationSource)
    {
        if (npc.NTIdentity.GetAIPlayer().IsPlayer)//are colonists
        {
            return;
        }
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(npc.NTIdentity.OwnerID);
        if (aiFactionController == null)
        {
            return;
        }
        //GROUP
        if (npc.AIController is AIControllerNpcGroup)
        {
            foreach (int aiPlayerIDTarg in aiPlayerIDsRadiationSource)
            {
                SendAddFRExpireServer(npc.NTIdentity.OwnerID, aiPlayerIDTarg, FRID_MEMBER_DIED_RADIATION);

            }
        }
    }
    /// <summary>
    /// Scales the hospitable relation by countCurrent over countMax, capped at 1 and truncated.
    /// With a diplomacy value of 10, 3 of 4 gives 7, and 1 of 20 gives 0, which adds nothing.
    /// countMax 0 returns before dividing. countMax and countCurrent are stored as the relation's
    /// int and float values.
    /// </summary>
    public static void TryAddFRHospitableServer(int aiPlayerIDTo, int aiPlayerIDFrom, int countMax, int countCurrent)
    {
        if (countMax == 0)
        {
            return;
        }
        if (countCurrent > countMax)
        {
            countCurrent = countMax;
        }

        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        ItemFRExpire itemFR = ItemDataBase.GetItemFRByID<ItemFRExpire>(FRID_HISPITABLE_YES);

        float ratio = (float)countCurrent / (float)countMax;
        // The cast truncates toward zero, so small ratios on small diplomacy values end at 0 and
        // are skipped.
        int value = (int)(itemFR.DiplomacyValue * ratio);
        if (value == 0)
        {
            return;
        }
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_HISPITABLE_YES, value, countMax, countCurrent);
    }
    public static void TryAddFRColonistRequestJoinServer(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        // When applied, this relation also logs a positive line if the main owner is the source.
        SendAddFRExpireServer(aiPlayerIDTo, aiPlayerIDFrom, FRID_COLONISTREQUEST_JOINED);
    }

    //FRS LOGIC
    #region TO SERVER

    //MAIN SEND TO SERVER
    public static void SendAddFRExpireServer(int aiPlayerIDTo, int aiPlayerIDFrom, int itemFRID, int diplomacyValue = -1, int valueInt = 0, int valueFloat = 0, int referencedID = -1, FRBase.TYPE type = FRBase.TYPE.NULL)
    {
        // Only ItemFRExpire items can be sent; an unknown id or another kind of item sends nothing
        // and uses no ID.
        ItemFRExpire itemFR = ItemDataBase.GetItemFRByID<ItemFRExpire>(itemFRID);
        if (itemFR == null)
        {
            return;
        }
        // The packet takes a fresh ID from FR_ID by post-increment, so the first ID after a reset
        // is 1024. It expires TimeExpire * 1000 game-time units from now. Its diplomacy value is
        // the item's default when -1 is passed, so -1 itself cannot be sent as an explicit value.
        NTS_AddFRExpire nts = new NTS_AddFRExpire()
        {
            //TIME
            TimeStamp = NTTimeManager.NTTimeGame,
            TimeStampFinished = NTTimeManager.NTTimeGame + (long)(itemFR.TimeExpire * 1000f),
            //TYPE
            ExecuteType = (int)FRBase.EXECUTE_TYPE.ADD,
            //AIPLAYER
            AIPlayerIDTo = aiPlayerIDTo,
            AIPlayerIDFrom = aiPlayerIDFrom,
            //FRBASE
            ItemFRID = itemFRID,
            ID = FR_ID++,
            DiplomacyValue = (diplomacyValue == -1 ? itemFR.DiplomacyValue : diplomacyValue),
            ReferencedID = referencedID,
            Type = (byte)type,
            ValueInt = valueInt,
            ValueFloat = valueFloat,
        };
        // The packet is applied locally first and then sent through NetworkAIFactionManager.
        // Clients apply the same packet through NT_AddFRExpireClient, so both ends run the same
        // code.
        NT_AddFRExpire(nts);
        NetworkAIFactionManager.SendAddFRExpireServer(nts);
    }
    /// <summary>
    /// Sends the same kind of packet, marked UPDATE, and keeps the existing relation's ID instead
    /// of taking a new one. The timestamps are filled in, but NT_AddFRExpireUpdate does not copy
    /// them, so an update keeps the original expiry.
    /// </summary>
    public static void SendUpdateFRExpireServer(int frID, int aiPlayerIDTo, int aiPlayerIDFrom, int itemFRID, int diplomacyValue = -1, int valueInt = 0, int valueFloat = 0, int referencedID = -1, FRBase.TYPE type = FRBase.TYPE.NULL)
    {
        ItemFRExpire itemFR = ItemDataBase.GetItemFRByID<ItemFRExpire>(itemFRID);
        if (itemFR == null)
        {
            return;
        }
        NTS_AddFRExpire nts = new NTS_AddFRExpire()
        {
            //TIME
            TimeStamp = NTTimeManager.NTTimeGame,
            TimeStampFinished = NTTimeManager.NTTimeGame + (long)(itemFR.TimeExpire * 1000f),
            //TYPE
            ExecuteType = (int)FRBase.EXECUTE_TYPE.UPDATE,
            //AIPLAYER
            AIPlayerIDTo = aiPlayerIDTo,
            AIPlayerIDFrom = aiPlayerIDFrom,
            //FRBASE
            ItemFRID = itemFRID,
            ID = frID,
            DiplomacyValue = (diplomacyValue == -1 ? itemFR.DiplomacyValue : diplomacyValue),
            ReferencedID = referencedID,
            Type = (byte)type,
            ValueInt = valueInt,
            ValueFloat = valueFloat,
        };
        NT_AddFRExpire(nts);
        NetworkAIFactionManager.SendAddFRExpireServer(nts);
    }





    #endregion
    //FR EXPIRE FROM SEVER TO CLIENTS
    public static void NT_AddFRExpireClient(NTS_AddFRExpire nts)
    {
        // Client-side entry for packets that the server already applied to itself.
        NT_AddFRExpire(nts);
    }
    /// <summary>
    /// Dispatches on ExecuteType; any value other than ADD or UPDATE is ignored.
    /// </summary>
    private static void NT_AddFRExpire(NTS_AddFRExpire nts)
    {
        FRBase.EXECUTE_TYPE eType = (FRBase.EXECUTE_TYPE)nts.ExecuteType;
        if (eType == FRBase.EXECUTE_TYPE.ADD)
        {
            NT_AddFRExpireAdd(nts);
            return;
        }
        if (eType == FRBase.EXECUTE_TYPE.UPDATE)
        {
            NT_AddFRExpireUpdate(nts);
            return;
        }
    }
    /// <summary>
    /// A new relation is built only when the item is an ItemFRExpire; for other items nothing is
    /// added, though effects and the panel are still refreshed.
    /// </summary>
    private static void NT_AddFRExpireAdd(NTS_AddFRExpire nts)
    {
        FRBase.EXECUTE_TYPE eType = (FRBase.EXECUTE_TYPE)nts.ExecuteType;
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(nts.AIPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        ItemFR itemFR = ItemDataBase.GetItemFRByID(nts.ItemFRID);
        if (itemFR is ItemFRExpire)
        {
            FRExpire fr = new FRExpire();
            fr.ItemFR = itemFR;
            fr.ID = nts.ID;
            fr.AIPlayerIDFrom = nts.AIPlayerIDFrom;
            fr.TimeStampAdded = nts.TimeStamp;
            fr.TimeStampExpire = nts.TimeStampFinished;
            fr.DiplomacyValue = nts.DiplomacyValue;
            fr.ReferencedID = nts.ReferencedID;
            fr.Type = (FRBase.TYPE)nts.Type;
            fr.ValueInt = nts.ValueInt;
            fr.ValueFloat = nts.ValueFloat;
            // A prison relation replaces every earlier prison relation about the same NPC in this
            // faction, so the newest prison event is the one that counts.
            if (fr.Type == FRBase.TYPE.PRISON)
            {
                aiFactionController.AIFactionRelationController.RemoveAllFRsByTypeAndReferencedID(FRBase.TYPE.PRISON, fr.ReferencedID);
            }

            aiFactionController.AIFactionRelationController.FRs.Add(fr);

            // Log lines follow only the main owner's actions: attacks and member deaths by
            // starvation or radiation log a negative line, and a joined colonist request logs a
            // positive one.
            if (fr.AIPlayerIDFrom == NTSettings.MAIN_OWNER_ID)
            {
                if (fr.ItemFR.ID == FRID_ATTACKED_GROUP || fr.ItemFR.ID == FRID_MEMBER_DIED_STARVING || fr.ItemFR.ID == FRID_MEMBER_DIED_RADIATION)
                {
                    LogMsgNegativeInfluence(nts.AIPlayerIDTo, nts.AIPlayerIDFrom);
                }
                if (fr.ItemFR.ID == FRID_COLONISTREQUEST_JOINED)
                {
                    LogMsgPositiveInfluence(nts.AIPlayerIDTo, nts.AIPlayerIDFrom);
                }
            }
        }
        // Effects are rebuilt for the whole faction, not only for the packet's source, because
        // ReCreateFRCs covers every impacted player.
        ReCreateFRCs(aiFactionController);

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(nts.AIPlayerIDTo, nts.AIPlayerIDFrom);
    }
    /// <summary>
    /// Finds the relation by the packet's ID and drops the update if no relation has that ID. Only
    /// the diplomacy value and the two extra values change.
    /// </summary>
    private static void NT_AddFRExpireUpdate(NTS_AddFRExpire nts)
    {
        FRBase.EXECUTE_TYPE eType = (FRBase.EXECUTE_TYPE)nts.ExecuteType;
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(nts.AIPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }
        FRExpire fr = aiFactionController.AIFactionRelationController.GetFRByID<FRExpire>(nts.ID);
        if (fr == null)
        {
            return;
        }
        fr.DiplomacyValue = nts.DiplomacyValue;
        fr.ValueInt = nts.ValueInt;
        fr.ValueFloat = nts.ValueFloat;
        ReCreateFRCs(aiFactionController);

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(nts.AIPlayerIDTo, nts.AIPlayerIDFrom);
    }

    //FR REMOVE EXPIRE FROM SEVER TO CLIENTS
    public static void SendRemoveFRServer(int aiPlayerIDTo, FRBase fr)
    {
        // The removal packet carries the relation's ID and source. It is applied locally, then
        // broadcast, and clients run the same NT_RemoveFR through NT_RemoveFRClient.
        NTS_RemoveFR nts = new NTS_RemoveFR()
        {
            //TIME
            TimeStamp = NTTimeManager.NTTimeGame,
            //AIPLAYER
            AIPlayerIDTo = aiPlayerIDTo,
            AIPlayerIDFrom = fr.AIPlayerIDFrom,
            //FRBASE
            ID = fr.ID
        };
        NT_RemoveFR(nts);
        NetworkAIFactionManager.SendRemoveFRServer(nts);
    }
    public static void NT_RemoveFRClient(NTS_RemoveFR nts)
    {
        NT_RemoveFR(nts);
    }
    private static void NT_RemoveFR(NTS_RemoveFR nts)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(nts.AIPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }

        // After removal, the faction's effects are rebuilt and the pair's panel is refreshed.
        aiFactionController.AIFactionRelationController.RemoveFRByID(nts.ID);
        ReCreateFRCs(aiFactionController);

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(nts.AIPlayerIDTo, nts.AIPlayerIDFrom);
    }

    /// <summary>
    /// Adds an effect by type directly, with Value -1 for REVENGE_ATTACK and 1 for any other type;
    /// NULL types and players without a faction are ignored. No source player is set on the effect,
    /// and the panel refresh passes 0 as the source.
    /// </summary>
    public static void AddFCR(int aiPlayerIDTo, FRC_TYPE fcrType)
    {
        AIFactionController faController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (faController == null)
        {
            return;
        }
        if (fcrType == FRC_TYPE.NULL)
        {
            return;
        }

        int value = 1;
        if (fcrType == FRC_TYPE.REVENGE_ATTACK)
        {
            value = -1;
        }
        FRCBase frc = new FRCBase()
        {
            FRC_TYPE = fcrType,
            Value = value,
        };

        faController.AIFactionRelationController.AddFRC(frc);

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(aiPlayerIDTo, 0);
    }

    /// <summary>
    /// Sends an expiring FRC packet with a new ID from FR_ID and a finish time 8 * 1 * 3600 * 1000
    /// = 28,800,000 game-time units ahead.
    /// </summary>
    public static void SendAddFRCExpireServer(int aiPlayerIDTo, int aiPlayerIDFrom, int frID)
    {
        NTS_AddFRCExpire nts = new NTS_AddFRCExpire()
        {
            //TIME
            TimeStamp = NTTimeManager.NTTimeGame,
            TimeStampFinished = NTTimeManager.NTTimeGame + (8 /*ENEMY END EXPIRE TIMER*/ * 1 /*ENEMY END EXPIRE TIMER*/ * 3600 /*ENEMY END EXPIRE TIMER*/ * 1000),
            //AIPLAYER
            AIPlayerIDTo = aiPlayerIDTo,
            AIPlayerIDFrom = aiPlayerIDFrom,
            //FRBASE
            ItemFRID = frID,
            ID = FR_ID++,
            DiplomacyValue = 1,
        };
        NT_AddFRCExpire(nts);
        NetworkAIFactionManager.SendAddFRCExpireServer(nts);
    }
    public static void NT_AddFRCExpireClient(NTS_AddFRCExpire nts)
    {
        NT_AddFRCExpire(nts);
    }
    /// <summary>
    /// Applying this packet only refreshes the open diplomacy panel for the pair; no effect or
    /// relation is stored here.
    /// </summary>
    private static void NT_AddFRCExpire(NTS_AddFRCExpire nts)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(nts.AIPlayerIDTo);
        if (aiFactionController == null)
        {
            return;
        }

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.TryReInitOpen(nts.AIPlayerIDTo, nts.AIPlayerIDFrom);
    }

    /// <summary>
    /// Sums every trader-price effect from the buyer's owner as a percentage rounded to two
    /// decimals. An effect whose GetInfluence is -0.30, with influence 0.5, adds -15.00. With no
    /// faction the result is 0.
    /// </summary>
    public static decimal GetTradeInfluencesDicountMod(Npc npcYou, int aiPlayerIDTrader, float influence)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTrader);
        if (aiFactionController == null)
        {
            return 0;
        }
        decimal modTotal = 0;
        foreach (FRCBase frc in aiFactionController.AIFactionRelationController.GetFRCs())
        {
            if (frc.FRC_TYPE == FRC_TYPE.TRADER_PRICES && frc.AIPlayerIDFrom == npcYou.NTIdentity.OwnerID)
            {
                modTotal += decimal.Round((decimal)(frc.GetInfluence() * influence * 100), 2);
            }
        }
        return modTotal;
    }
    /// <summary>
    /// Returns a multiplier for the trader's starting currency. The last matching effect wins
    /// rather than summing. With influence -0.3 the result is 0.7, with 0.12 it is 1.12; with no
    /// faction or no effect it is 1.
    /// </summary>
    public static float GetTradeInfluenceOnStartCurrency(int aiplayerIDYou, int aiPlayerIDTrader)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTrader);
        if (aiFactionController == null)
        {
            return 1;
        }
        float currency = 0;
        foreach (FRCBase frc in aiFactionController.AIFactionRelationController.GetFRCs())
        {
            if (frc.FRC_TYPE == FRC_TYPE.TRADER_START_CURRENCY && frc.AIPlayerIDFrom == aiplayerIDYou)
            {
                currency = frc.GetInfluence();
            }
        }
        return (1f + currency);
    }
    /// <summary>
    /// Barter counterpart that sums BARTER_PRICES effects, with the same rounding per effect.
    /// </summary>
    public static decimal GetBarterInfluencesDicountMod(Npc npcYou, int aiPlayerIDTrader, float influence)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTrader);
        if (aiFactionController == null)
        {
            return 0;
        }
        decimal modTotal = 0;
        foreach (FRCBase frc in aiFactionController.AIFactionRelationController.GetFRCs())
        {
            if (frc.FRC_TYPE == FRC_TYPE.BARTER_PRICES && frc.AIPlayerIDFrom == npcYou.NTIdentity.OwnerID)
            {
                modTotal += decimal.Round((decimal)(frc.GetInfluence() * influence * 100), 2);
            }
        }
        return modTotal;
    }
    /// <summary>
    /// Sums the colonist request effects from aiPlayerIDFrom. Table values run from 0.05 to 0.25
    /// for negative relations and from -0.025 to -0.1 for positive ones, and the result is 0 with
    /// no faction or effect.
    /// </summary>
    public static float GetColonistRequestInfluencesTime(int aiPlayerIDFrom, int aiPlayerIDTo)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return 0;
        }
        float influence = 0;
        foreach (FRCBase frc in aiFactionController.AIFactionRelationController.GetFRCs())
        {
            if (frc.FRC_TYPE == FRC_TYPE.COLONIST_REQUEST_TIME && frc.AIPlayerIDFrom == aiPlayerIDFrom)
            {
                influence += frc.GetInfluence();
            }
        }
        return influence;
    }
    /// <summary>
    /// Radio call counterpart that sums RADIOCALL_PRICE effects from aiPlayerIDFrom.
    /// </summary>
    public static float GetRadioCallPriceInfluencesTime(int aiPlayerIDFrom, int aiPlayerIDTo)
    {
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        if (aiFactionController == null)
        {
            return 0;
        }
        float influence = 0;
        foreach (FRCBase frc in aiFactionController.AIFactionRelationController.GetFRCs())
        {
            if (frc.FRC_TYPE == FRC_TYPE.RADIOCALL_PRICE && frc.AIPlayerIDFrom == aiPlayerIDFrom)
            {
                influence += frc.GetInfluence();
            }
        }
        return influence;
    }
    /// <summary>
    /// Shared list returned by GetTradeInfluenceDiscountModsList; each call clears it, also when no
    /// faction is found.
    /// </summary>
    static List<FRCBase> tradeInfluenceDiscounts = new List<FRCBase>();
    public static List<FRCBase> GetTradeInfluenceDiscountModsList(Npc npcYou, int aiPlayerIDTrader)
    {
        tradeInfluenceDiscounts.Clear();
        AIFactionController aiFactionController = GetAIFactionControllerByAIPlayerID(aiPlayerIDTrader);
        if (aiFactionController == null)
        {
            return tradeInfluenceDiscounts;
        }
        foreach (FRCBase frc in aiFactionController.AIFactionRelationController.GetFRCs())
        {
            if (frc.FRC_TYPE == FRC_TYPE.TRADER_PRICES && frc.AIPlayerIDFrom == npcYou.NTIdentity.OwnerID)
            {
                tradeInfluenceDiscounts.Add(frc);
            }
        }
        return tradeInfluenceDiscounts;
    }
    public static List<FRCBase> frcBasesSorted = new List<FRCBase>();
    /// <summary>
    /// Returns this source's effects sorted ascending by Value: the hostile-group effect (-10)
    /// first, then the -1 effects, then the +1 effects. List.Sort is not stable, so effects with
    /// equal Value may come in any order. The list is shared and refilled on each call.
    /// </summary>
    public static List<FRCBase> CreateFRCBasesSorted(AIFactionController aiFactionController, int aiPlayerIDFrom)
    {
        frcBasesSorted.Clear();
        foreach (FRCBase item in aiFactionController.AIFactionRelationController.GetFRCs())
        {
            if (item.AIPlayerIDFrom != aiPlayerIDFrom)
            {
                continue;
            }
            

            frcBasesSorted.Add(item);
        }
        frcBasesSorted.Sort((x, y) => x.Value.CompareTo(y.Value));
        return frcBasesSorted;
    }



    /// <summary>
    /// Pool and lists shared by the info-struct builders; frInfoStructs is the list callers
    /// receive.
    /// </summary>
    static TPool<FRInfoStruct> TPoolFRInfoStructs = new TPool<FRInfoStruct>(1, 1);
    static List<FRInfoStruct> frInfoStructs = new List<FRInfoStruct>();
    static List<FRInfoStruct> frInfoStructsNegative = new List<FRInfoStruct>();
    static List<FRInfoStruct> frInfoStructsPositive = new List<FRInfoStruct>();
    /// <summary>
    /// Groups this source's relations into one struct per ItemFR, holding its relations, the latest
    /// expiry and a summed diplomacy value. Trade and barter relations are not summed directly:
    /// their ValueInt amounts are added across all trader entries and converted once, so 4000 and
    /// 1000 of trade become a 5000 total and a fraction of 0.5. The result lists negative totals
    /// from most negative up, then zero and positive totals from highest down.
    /// </summary>
    public static List<FRInfoStruct> CreateFRInfoStructs(AIFactionController aiFactionController, int aiPlayerIDFrom)
    {
        frInfoValueTrade = 0;
        frInfoValueBarter = 0;
        //END
        frInfoStructs.Clear();
        long createTimeStamp = NTTimeManager.NTTimeGame;
        foreach (FRBase item in aiFactionController.AIFactionRelationController.FRs)
        {
            if (item.AIPlayerIDFrom != aiPlayerIDFrom)
            {
                continue;
            }
            ItemFR itemFR = item.ItemFR;
            // Structs are matched by ItemFR reference, so relations of the same item share one
            // struct.
            FRInfoStruct frs = FRInfosContainsItem(itemFR);
            if (frs == null)
            {
                frs = TPoolFRInfoStructs.GetT();
                frInfoStructs.Add(frs);
            }
            frs.ItemFR = itemFR;
            frs.FRs.Add(item);
            // Keeps the largest GetTimeExpire among the struct's relations.
            frs.MaxTimeExpire = CreateInfoStructMaxTimeExpire(item, itemFR.ID, NTTimeManager.NTTimeGame, frs.MaxTimeExpire);

            if (item.ItemFR.ID == FRID_INTERACT_TRADE)
            {
                frInfoValueTrade += ((FRExpire)item).ValueInt;
            }

            else if (item.ItemFR.ID == FRID_INTERACT_BARTER)
            {
                frInfoValueBarter += ((FRExpire)item).ValueInt;
            }
            else
            {
                frs.TotalDiplomacyValue += item.GetDimplomacyValue();
            }
        }

        // The trade total replaces the struct's diplomacy value instead of adding to it, since the
        // loop skipped trade relations.
        if (frInfoValueTrade != 0)
        {
            foreach (FRInfoStruct item in frInfoStructs)
            {
                if (item.ItemFR.ID == FRID_INTERACT_TRADE)
                {
                    item.TotalValueInt = frInfoValueTrade;
                    item.TotalDiplomacyValue = CaluclateDiplomacyValueTrade(frInfoValueTrade, MAX_CURRENCY_TRADE, ItemDataBase.GetItemFRByID(FRID_INTERACT_TRADE));
                }
            }
        }

        // Barter is handled the same way, but against MAX_CURRENCY_BARTER.
        if (frInfoValueBarter != 0)
        {
            foreach (FRInfoStruct item in frInfoStructs)
            {
                if (item.ItemFR.ID == FRID_INTERACT_BARTER)
                {
                    item.TotalValueInt = frInfoValueBarter;
                    item.TotalDiplomacyValue = CaluclateDiplomacyValueTrade(frInfoValueBarter, MAX_CURRENCY_BARTER, ItemDataBase.GetItemFRByID(FRID_INTERACT_BARTER));
                }
            }
        }
        //SORT
        frInfoStructsNegative.Clear();
        frInfoStructsPositive.Clear();
        foreach (var item in frInfoStructs)
        {
            // Zero totals count as positive here.
            if (item.TotalDiplomacyValue < 0)
            {
                frInfoStructsNegative.Add(item);
            }
            else
            {
                frInfoStructsPositive.Add(item);
            }
        }

        // Negative totals sort ascending (-20 before -5) and positive ones descending (15 before
        // 3); the two runs are then joined.
        frInfoStructsNegative.Sort((x, y) => x.TotalDiplomacyValue.CompareTo(y.TotalDiplomacyValue));
        frInfoStructsPositive.Sort((x, y) => y.TotalDiplomacyValue.CompareTo(x.TotalDiplomacyValue));

        frInfoStructs.Clear();
        foreach (var item in frInfoStructsNegative)
        {
            frInfoStructs.Add(item);
        }
        foreach (var item in frInfoStructsPositive)
        {
            frInfoStructs.Add(item);
        }
        return frInfoStructs;
    }
    static FRInfoStruct FRInfosContainsItem(ItemFR item)
    {
        for (int i = 0; i < frInfoStructs.Count; i++)
        {
            if (frInfoStructs[i].ItemFR == item)
            {
                return frInfoStructs[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns every struct in the shared list to the pool and empties the list. It must run before
    /// the next CreateFRInfoStructs, which empties the list without returning the structs.
    /// </summary>
    public static void DestroyFRInfoStructs()
    {
        foreach (var item in frInfoStructs)
        {
            TPoolFRInfoStructs.GiveBackT(item);
        }
        frInfoStructs.Clear();
    }
    /// <summary>
    /// Rebuilds a single struct in place for one item and source, starting from Clear. Trade and
    /// barter relations are recognized by their Type here rather than by item id. The currency
    /// total replaces the diplomacy value only when the struct's item is the trade or barter item.
    /// </summary>
    public static void RecreateSpecialFRInfoStruct(AIFactionController aiFactionController, int aiPlayerIDFrom, ItemFR item, FRInfoStruct f)
    {
        frInfoValueTrade = 0;
        frInfoValueBarter = 0;

        f.Clear();
        long createTimeStamp = NTTimeManager.NTTimeGame;
        foreach (FRBase fr in aiFactionController.AIFactionRelationController.FRs)
        {
            if (fr.AIPlayerIDFrom != aiPlayerIDFrom)
            {
                continue;
            }
            if (fr.ItemFR != item)
            {
                continue;
            }
            f.ItemFR = item;
            f.FRs.Add(fr);
            f.MaxTimeExpire = CreateInfoStructMaxTimeExpire(fr, item.ID, createTimeStamp, f.MaxTimeExpire);

            if (fr.Type == FRBase.TYPE.TRADE)
            {
                frInfoValueTrade += ((FRExpire)fr).ValueInt;
                continue;
            }
            else if (fr.Type == FRBase.TYPE.BARTER)
            {
                frInfoValueBarter += ((FRExpire)fr).ValueInt;
                continue;
            }
            
            f.TotalDiplomacyValue += fr.GetDimplomacyValue();
            
        }

        if (frInfoValueTrade != 0)
        {
            if (f.ItemFR.ID == FRID_INTERACT_TRADE)
            {
                f.TotalValueInt = frInfoValueTrade;
                f.TotalDiplomacyValue = CaluclateDiplomacyValueTrade(frInfoValueTrade, MAX_CURRENCY_TRADE, ItemDataBase.GetItemFRByID(FRID_INTERACT_TRADE));
            }
        }

        if (frInfoValueBarter != 0)
        {
            if (f.ItemFR.ID == FRID_INTERACT_BARTER)
            {
                f.TotalValueInt = frInfoValueBarter;
                f.TotalDiplomacyValue = CaluclateDiplomacyValueTrade(frInfoValueBarter, MAX_CURRENCY_BARTER, ItemDataBase.GetItemFRByID(FRID_INTERACT_BARTER));
            }
        }
    }
    /// <summary>
    /// Returns the larger of the running maximum and this relation's GetTimeExpire, so 30 and 45
    /// give 45. Only fr and value affect the result.
    /// </summary>
    static float CreateInfoStructMaxTimeExpire(FRBase fr, int id, long timeStamp, float value)
    {
        float returnValue = 0;

        returnValue = fr.GetTimeExpire();

        if (value < returnValue)
        {
            value = returnValue;
        }
        return value;
    }

    /// <summary>
    /// Currency amounts at which the trade and barter diplomacy mapping reaches its upper end.
    /// </summary>
    public const int MAX_CURRENCY_TRADE = 10000;
    public const int MAX_CURRENCY_BARTER = 10000;
    //BASE
    public const int FRID_ALWAYS_HOSTILE = 101;

    //INTERACT
    public const int FRID_INTERACT_BARTER = 200;
    public const int FRID_INTERACT_TRADE = 201;

    //PRISON
    public const int FRID_PRISON_IMPRISONED_MEMBER = 100;

    /// <summary>
    /// Item ids looked up in ItemDataBase for the relations this class creates and checks.
    /// </summary>
    public const int FRID_PRISON_LETFREE_MEMBER = 202;
    public const int FRID_PRISON_EXECUTED_MEMBER = 203;
    public const int FRID_PRISON_DIED_MEMBER = 204;
    public const int FRID_PRISON_SOLD_MEMBER = 205;
    public const int FRID_PRISON_JOIN_MEMBER = 206;
    public const int FRID_PRISON_SOLD_TO_COLONISTTRADERS = 206;
    public const int FRID_PRISON_FLEE_MEMBER = 207;
    public const int FRID_PRISON_FLED_MEMBER = 208;

    //WAY
    public const int FRID_ATTACKED_GROUP = 210;

    //PPERKS
    public const int FRID_HISPITABLE_YES = 211;
    public const int FRID_HISPITABLE_NO = 212;

    //WAY
    public const int FRID_SENTAWAY = 213;

    //QUEST
    public const int FRID_QUEST_COMPLETED = 214;
    public const int FRID_QUEST_FAILED = 215;

    //MEMBERS DIED
    public const int FRID_MEMBER_DIED_STARVING = 216;
    public const int FRID_MEMBER_DIED_RADIATION = 217;

    public const int FRID_COLONISTREQUEST_JOINED = 219;

    /// <summary>
    /// Scratch sums for the info-struct builders; each builder zeroes them when it starts.
    /// </summary>
    static int frInfoValueTrade = 0;
    static int frInfoValueBarter = 0;


    /// <summary>
    /// Parses a key to FACTION_TYPE case-insensitively by upper-casing it first. Any failure,
    /// including an unknown name or a null key, returns NULL. Enum.Parse also accepts numeric text,
    /// so "2" gives FACTION.
    /// </summary>
    public static FACTION_TYPE GetMessageTypeOfKey(string key)
    {
        try
        {
            return (FACTION_TYPE)Enum.Parse(typeof(FACTION_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return FACTION_TYPE.NULL;
        }
    }
    /// <summary>
    /// Same parsing for FRC_TYPE, so "trader_prices" gives TRADER_PRICES.
    /// </summary>
    public static FRC_TYPE GetFCRTypeByKey(string key)
    {
        try
        {
            return (FRC_TYPE)Enum.Parse(typeof(FRC_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return FRC_TYPE.NULL;
        }
    }

    //DATABASE
    public static Dictionary<string, AIFactionInfoContainer> AIFactionInfoContainers = new Dictionary<string, AIFactionInfoContainer>();
    /// <summary>
    /// Controllers use the same keys as the definitions above. LoadFromItemLoader fills the
    /// definitions and Init fills the controllers.
    /// </summary>
    public static Dictionary<string, AIFactionController> AIFactionControllers = new Dictionary<string, AIFactionController>();

    public enum FACTION_TYPE { NULL = 0, /*ONLY FOR SAVE*/ AIPLAYER = 1, FACTION = 2, GENERAL = 3, };
    /// <summary>
    /// Effect kinds that GetFRCMsg and the modifier getters compare against.
    /// </summary>
    public enum FRC_TYPE { NULL = 0, REVENGE_ATTACK = 1, TRADER_PRICES = 2, TRADER_START_CURRENCY = 3, BARTER_PRICES = 4, HOSTILE_GROUP_ON_MAP = 5, ALWAYS_HOSTILE = 6, COLONIST_REQUEST_TIME = 7, RADIOCALL_PRICE = 8, };
}
