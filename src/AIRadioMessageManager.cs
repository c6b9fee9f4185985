/*
 * Keeps the radio-call requests that each AI player has placed: per-player lists of configured
 * messages, per-message cooldowns, and the network round trip that creates, deletes and completes
 * them. A client edits AIPlayerRadioMessageInfoCurrent and sends it as an
 * NTS_AIRadioMessageUpdate. The server validates it in the AIPlayerRadioMessageInfoNTSCheck
 * scratch object, gives it an ID from RADIOMESSAGE_ID, applies it locally and broadcasts it, and
 * every receiver builds its own copy. Making a call removes currency, triggers the trader or
 * wanderer event manager and starts an arrival timer. Removing a message starts a cooldown that
 * UpdateCoolDowns counts down on both server and client.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AIRadioMessageManager
{
    /// <summary>
    /// Result of checking whether a stored message can be called now. GetMakeRadioCallFirstID and
    /// CheckRadioCallValid return it.
    /// </summary>
    public enum MAKE_CALL_RETURN_TYPE
    {
        VALID,
        AIPLAYER_NOT_EXISTS,
        NOTHING_FOUND,
        NOT_ENOUGH_CURRENCY,
        ALREADY_DONE
    }
    /// <summary>
    /// Reason codes the server sends back in NTS_AIRadioMessageUpdate.IsInvalid as a byte. VALID is
    /// 0, so a nonzero byte marks a rejected request on the client.
    /// </summary>
    public enum MESSAGE_INVALID
    {
        VALID,
        AIPLAYERID,
        KEY_NOT_EXIST,
        SLOTS_SELECTED_EMPTY,
        ALREADY_EXISTS,
        DELETE_ID_NOTFOUND,
        ALREADY_CALLED,
        IS_IN_COOLDOWN,
        COUNT_INVALID
    }
    /// <summary>
    /// The message kinds. A player may hold at most one message of each kind, because
    /// IsMessageTypeAlreadyExisting checks this before a new one is accepted.
    /// </summary>
    public enum MESSAGE_TYPE
    {
        TRADING_CARAVAN,
        WANDERERS
    }
    /// <summary>
    /// Next message ID the server hands out. It goes up by one for every add request, even a
    /// request that later fails validation. It is reset to its start value by
    /// ReInitStartBeforeNewGame and DestroyAll, and restored from the save in Load.
    /// </summary>
    public static int RADIOMESSAGE_ID = 1024;
    /// <summary>
    /// Definitions keyed by KeyThis, filled by AddFromItemLoader. Saved messages and network
    /// requests find their definition by this key.
    /// </summary>
    public static Dictionary<string, AIRadioMessageInfo> AIRadioMessageInfos = new Dictionary<string, AIRadioMessageInfo>();
    /// <summary>
    /// One controller per AI player, keyed by owner ID. Every network handler looks up the
    /// requesting player here.
    /// </summary>
    public static Dictionary<int, AIPlayerRadioMessageController> AIPlayerRadioMessageControllers = new Dictionary<int, AIPlayerRadioMessageController>();
    /// <summary>
    /// The message the local player is editing. Only its NTS snapshot is sent, so later edits do
    /// not touch stored messages.
    /// </summary>
    public static AIPlayerRadioMessageInfo AIPlayerRadioMessageInfoCurrent = new AIPlayerRadioMessageInfo();
    /// <summary>
    /// Reused scratch object in which the server validates add requests. The message that gets
    /// stored is always a fresh instance built from the outgoing NTS, never this object.
    /// </summary>
    public static AIPlayerRadioMessageInfo AIPlayerRadioMessageInfoNTSCheck = new AIPlayerRadioMessageInfo();
    /// <summary>
    /// Set while a local add or delete request is waiting for the server's answer. Further local
    /// requests are dropped until an answer for the main owner clears it.
    /// </summary>
    public static bool isWFSA = false;
    /// <summary>
    /// Turns a key into a message type by parsing its upper-case form, so "wanderers" gives
    /// WANDERERS. An unknown key falls back to TRADING_CARAVAN, and so does a null key, because the
    /// NullReferenceException from ToUpperInvariant is caught.
    /// </summary>
    public static MESSAGE_TYPE GetMessageTypeOfKey(string key)
    {
        try
        {
            return (MESSAGE_TYPE)System.Enum.Parse(typeof(MESSAGE_TYPE), key.ToUpperInvariant());
        }catch
        {
            return MESSAGE_TYPE.TRADING_CARAVAN;
        }
    }
    public static void AddFromItemLoader(AIRadioMessageInfo a)
    {
        // Dictionary.Add throws if two definitions share a KeyThis.
        AIRadioMessageInfos.Add(a.KeyThis,a);
    }
    public static void Init()
    {
        
    }
    public static void ReInitStartBeforeNewGame()
    {
        RADIOMESSAGE_ID = 1024;   
    }
    public static void DestroyAll()
    {
        // Only the per-player controllers and the ID counter are reset here. Definitions loaded
        // into AIRadioMessageInfos stay.
        AIPlayerRadioMessageControllers.Clear();
        RADIOMESSAGE_ID = 1024;
        SetWFSA(false);
    }
    public static void ReInitStartNewGame()
    {
        // Creates an empty controller for every AI player known to AIPlayerManager. This is also
        // the fallback when a save holds no radio data.
        foreach (KeyValuePair<int, AIPlayer> p in AIPlayerManager.AIPlayers)
        {
            AIPlayerRadioMessageController c = new AIPlayerRadioMessageController();
            c.AIPlayer = p.Value;
            AIPlayerRadioMessageControllers.Add(c.AIPlayer.OwnerID,c);
        }
    }
    public static void Load(SaveAIRadioMessageManager save)
    {
        // A save without IsInit set has no radio data, so the controllers are rebuilt empty from
        // the current AI players instead.
        if(!save.IsInit)
        {
            Log.Writeln(Log.INFO, "RECREATED AIPLAYER RADIOMESSAGES");
            ReInitStartNewGame();
            return;
        }
        RADIOMESSAGE_ID = save.RADIOMESSAGE_ID;
        // Controllers are added to the existing dictionary, so this relies on it being empty, as
        // it is after DestroyAll. A repeated owner ID would make Dictionary.Add throw.
        foreach(SaveAIPlayerRadioMessageController sapk in save.AIPlayerRadioMessageControllers)
        {
            AIPlayerRadioMessageController apk = new AIPlayerRadioMessageController();
            apk.Load(sapk);
            AIPlayerRadioMessageControllers.Add(apk.AIPlayer.OwnerID,apk);
        }
        // Refreshes the make-call icon on every radio build component so it reflects the restored
        // pending calls.
        UpdateAllMakeRadioSigns();
    }
    public static SaveAIRadioMessageManager Save()
    {
        SaveAIRadioMessageManager save = new SaveAIRadioMessageManager();
        save.IsInit = true;
        save.RADIOMESSAGE_ID = RADIOMESSAGE_ID;
        foreach (KeyValuePair<int, AIPlayerRadioMessageController> kv in AIPlayerRadioMessageControllers)
        {
            save.AIPlayerRadioMessageControllers.Add(kv.Value.Save());
        }
        return save;
    }

    /// <summary>
    /// Holds one AI player's messages, both pending and called, together with its cooldowns. Each
    /// list is searched in a straight line, and the first match wins.
    /// </summary>
    public class AIPlayerRadioMessageController
    {
        public AIPlayer AIPlayer;
        public List<AIPlayerRadioMessageInfo> AIPlayerRadioMessageInfos = new List<AIPlayerRadioMessageInfo>();
        public List<AIPlayerRadioMessageCoolDown> AIPlayerRadioMessageCoolDowns = new List<AIPlayerRadioMessageCoolDown>();
        public void Load(SaveAIPlayerRadioMessageController save)
        {
            // Saved owner IDs go through NTSettings.GetLoadMappedOwnerID, so the controller
            // attaches to the AI player that now holds that ID.
            AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
            foreach(SaveAIPlayerRadioMessageInfo sapk in save.AIPlayerRadioMessageInfos)
            {
                AIPlayerRadioMessageInfo apk = new AIPlayerRadioMessageInfo();
                apk.Load(sapk);
                // Fixes slot indices before the message is stored. The check uses the definition's
                // current option list.
                CheckRadioMessageOnNewVersionLoad(apk);
                AIPlayerRadioMessageInfos.Add(apk);
            }
            foreach(SaveAIPlayerRadioMessageCoolDown sapkcd in save.AIPlayerRadioMessageCoolDowns)
            {
                AIPlayerRadioMessageCoolDown apkcd = new AIPlayerRadioMessageCoolDown();
                apkcd.Load(sapkcd);
                AIPlayerRadioMessageCoolDowns.Add(apkcd);
            }
        }
        /// <summary>
        /// Removes every selected slot index that is out of range for the faction's current
        /// options, and adds slot 0 if it is not already there. For example, [0,5] with 3 options
        /// becomes [0]. [5] becomes [5,0], then [0]. The i-- makes sure the element that moves into
        /// the removed position is checked too.
        /// </summary>
        private void CheckRadioMessageOnNewVersionLoad(AIPlayerRadioMessageInfo apk)
        {
            for(int i = 0; i< apk.SlotsSelected.Count; i++)
            {
                if(apk.SlotsSelected[i] >= apk.AIRadioMessageInfo.AIRadioMessageOptionControllers[apk.FactionIndex].AIRadioMessageOptions.Count)
                {
                    if (!apk.SlotsSelected.Contains(0))
                        apk.SlotsSelected.Add(0);
                    apk.SlotsSelected.RemoveAt(i--);
                }
			}
        }
        public SaveAIPlayerRadioMessageController Save()
        {
            SaveAIPlayerRadioMessageController save = new SaveAIPlayerRadioMessageController();
            save.AIPlayerID = AIPlayer.OwnerID;
            foreach(AIPlayerRadioMessageInfo apk in AIPlayerRadioMessageInfos)
            {
                save.AIPlayerRadioMessageInfos.Add(apk.Save());
            }
            foreach(AIPlayerRadioMessageCoolDown apkcd in AIPlayerRadioMessageCoolDowns)
            {
                save.AIPlayerRadioMessageCoolDowns.Add(apkcd.Save());
            }
            return save;
        }
        /// <summary>
        /// Gives true if any message of this type is stored, whether pending or called.
        /// </summary>
        public bool IsMessageTypeAlreadyExisting(MESSAGE_TYPE type)
        {
            foreach(AIPlayerRadioMessageInfo apk in AIPlayerRadioMessageInfos)
            {
                if (apk.AIRadioMessageInfo.MessageType == type)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Gives true if at least one stored message has not been called yet.
        /// </summary>
        public bool IsPendingRadioCallExisting()
        {
            foreach(AIPlayerRadioMessageInfo apk in AIPlayerRadioMessageInfos)
            {
                if (!apk.IsCallDone)
                    return true;
            }
            return false;
        }
        public AIPlayerRadioMessageInfo GetAIPlayerRadioMessageInfoByID(int id)
        {
            foreach(AIPlayerRadioMessageInfo apk in AIPlayerRadioMessageInfos)
            {
                if (apk.ID == id)
                    return apk;
            }
            return null;
        }
        public AIPlayerRadioMessageInfo GetAIPlayerRadioMessageByMessageType(MESSAGE_TYPE messageType)
        {
            foreach(AIPlayerRadioMessageInfo apk in AIPlayerRadioMessageInfos)
            {
                if (apk.AIRadioMessageInfo.MessageType == messageType)
                    return apk;
            }
            return null;
        }
        /// <summary>
        /// Gives the first uncalled message in list order, whether or not the player can afford it.
        /// </summary>
        public AIPlayerRadioMessageInfo GetAIPlayerRadioMessageInfoMakeRadioCallFirst()
        {
            foreach(AIPlayerRadioMessageInfo apk in AIPlayerRadioMessageInfos)
            {
                if (!apk.IsCallDone)
                    return apk;
            }
            return null;
        }
        /// <summary>
        /// Removes only the first message with this ID. An unknown ID does nothing.
        /// </summary>
        public void DeleteAIPlayerRadioMessageInfoByID(int id)
        {
            for(int i = 0; i < AIPlayerRadioMessageInfos.Count; i++)
            {
                if(AIPlayerRadioMessageInfos[i].ID == id)
                {
                    AIPlayerRadioMessageInfos.RemoveAt(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Marks the message as called and starts its arrival timer at timeStamp. The timer runs
        /// for Time multiplied by 1000, so a Time of 90 gives a duration of 90000.
        /// </summary>
        public void SetCalledAIPlayerRadioMessageInfoByID(int id,long timeStamp)
        {
            for(int i = 0; i < AIPlayerRadioMessageInfos.Count; i++)
            {
                if(AIPlayerRadioMessageInfos[i].ID == id)
                {
                    AIPlayerRadioMessageInfos[i].IsCallDone = true;
                    AIPlayerRadioMessageInfos[i].NTTimerArrive.ReInit(timeStamp, (long)(AIPlayerRadioMessageInfos[i].Time * 1000f));
                    return;
                }
            }
        }
        /// <summary>
        /// Restarts the cooldown for this definition, or adds a new one. The duration is
        /// AIEventCoolDownTime multiplied by 1000, so 300 becomes 300000. Because entries are
        /// matched by Key, there is at most one cooldown per definition key.
        /// </summary>
        public void AddAIPlayerRadioMessageCoolDown(AIRadioMessageInfo aiInfo,long timeStamp)
        {
            foreach(AIPlayerRadioMessageCoolDown existingCoolDown in AIPlayerRadioMessageCoolDowns)
            {
                if(existingCoolDown.Key == aiInfo.KeyThis)
                {
                    existingCoolDown.NTTimerCoolDown.ReInit((long)(aiInfo.AIEventCoolDownTime * 1000f));
                    return;
                }
            }
            AIPlayerRadioMessageCoolDown ap = new AIPlayerRadioMessageCoolDown();
            ap.Key = aiInfo.KeyThis;
            ap.NTTimerCoolDown = new NTTimerCoolDown((long)(aiInfo.AIEventCoolDownTime*1000f));
            AIPlayerRadioMessageCoolDowns.Add(ap);
        }
        /// <summary>
        /// Gives the time left on this definition's cooldown, or -1 when there is none. The server
        /// treats any value other than -1 as still in cooldown.
        /// </summary>
        public float IsAIMessageInfoInCoolDown(AIRadioMessageInfo aiInfo)
        {
            foreach(AIPlayerRadioMessageCoolDown ap in AIPlayerRadioMessageCoolDowns)
            {
                if(ap.Key == aiInfo.KeyThis)
                {
                    return ap.NTTimerCoolDown.GetTimeLeftFloat();
                }
            }
            return -1f;
        }
    }
    public class AIPlayerRadioMessageCoolDown
    {
        public string Key;
        /// <summary>
        /// The default duration is replaced either by Load or by the constructor call in
        /// AddAIPlayerRadioMessageCoolDown.
        /// </summary>
        public NTTimerCoolDown NTTimerCoolDown = new NTTimerCoolDown(120000);
        public void Load(SaveAIPlayerRadioMessageCoolDown save)
        {
            Key = save.Key;
            NTTimerCoolDown.Load(save.NTTimerCoolDown);
        }
        public SaveAIPlayerRadioMessageCoolDown Save()
        {
            SaveAIPlayerRadioMessageCoolDown save = new SaveAIPlayerRadioMessageCoolDown();
            save.Key = Key;
            save.NTTimerCoolDown = NTTimerCoolDown.Save();
            return save;
        }
    }
    /// <summary>
    /// One configured radio call: the chosen faction option set, the selected option slots, the
    /// number of time steps, and the price and arrival time derived from them. It also carries the
    /// called state and the arrival timer.
    /// </summary>
    public class AIPlayerRadioMessageInfo
    {
        public AIRadioMessageInfo AIRadioMessageInfo;
        public int ID;
        /// <summary>
        /// Index into the definition's AIRadioMessageOptionControllers. It chooses which option
        /// list SlotsSelected refers to.
        /// </summary>
        public int FactionIndex;
        public List<int> SlotsSelected = new List<int>();

        public decimal TimePrice = 0;
        public decimal FullPrice;
        public float FactionInfluence = 0;
        public int TimeSteps = 0;
        /// <summary>
        /// Arrival time before it is scaled by 1000 in SetCalledAIPlayerRadioMessageInfoByID.
        /// RecalculateAll lowers it by TimeDown for each time step.
        /// </summary>
        public float Time;

        public bool IsCallDone;
        public int NpcsCountOnCall;

        public bool IsDestroyed;
        public NTTimerExpire NTTimerArrive = new NTTimerExpire(1000);
        public void Load(SaveAIPlayerRadioMessageInfo save)
        {
            // The indexer throws if the saved definition key is no longer loaded.
            AIRadioMessageInfo = AIRadioMessageManager.AIRadioMessageInfos[save.AIRadioMessageInfo];
            ID = save.ID;
            FactionIndex = save.FactionIndex;
            SlotsSelected = save.SlotsSelected;
            // Prices are stored as strings so the exact decimal value survives. If a string cannot
            // be parsed, TryParse leaves the price at 0.
            decimal.TryParse(save.TimePrice, out TimePrice);
            decimal.TryParse(save.FullPrice, out FullPrice);
            FactionInfluence = save.FactionInfluence;
            TimeSteps = save.TimeSteps;
            Time = save.Time;
            IsCallDone = save.IsCallDone;
            NpcsCountOnCall = save.NpcsCountOnCall;
            NTTimerArrive.Load(save.NTTimerArrive);
        }
        public SaveAIPlayerRadioMessageInfo Save()
        {
            SaveAIPlayerRadioMessageInfo save = new SaveAIPlayerRadioMessageInfo();
            save.AIRadioMessageInfo = AIRadioMessageInfo.KeyThis;
            save.ID = ID;
            save.FactionIndex = FactionIndex;
            save.SlotsSelected = SlotsSelected;
            save.TimePrice = TimePrice.ToString();
            save.FullPrice = FullPrice.ToString();
            save.FactionInfluence = FactionInfluence;
            save.TimeSteps = TimeSteps;
            save.Time = Time;
            save.IsCallDone = IsCallDone;
            save.NpcsCountOnCall = NpcsCountOnCall;
            save.NTTimerArrive = NTTimerArrive.Save();
            return save;
        }
        /// <summary>
        /// Checks an incoming request before it changes any field. The checks are: the key exists,
        /// the faction index is in range, slots are present, every slot is in range and unique, and
        /// the step count lies between 0 and the definition's maximum. Only after all checks pass
        /// are the fields copied and the price recalculated. On failure the object keeps its old
        /// state, except that AIRadioMessageInfo has already been replaced once the key is found.
        /// </summary>
        public MESSAGE_INVALID SetUpFromNTS(NTS_AIRadioMessageUpdate nts,int id)
        {
            if (!AIRadioMessageManager.AIRadioMessageInfos.ContainsKey(nts.Key))
                return MESSAGE_INVALID.KEY_NOT_EXIST;
            AIRadioMessageInfo = AIRadioMessageManager.AIRadioMessageInfos[nts.Key];
            if (nts.FactionIndex < 0 || nts.FactionIndex >= AIRadioMessageInfo.AIRadioMessageOptionControllers.Count)
                return MESSAGE_INVALID.KEY_NOT_EXIST;
            if (nts.SlotsSelected == null)
                return MESSAGE_INVALID.SLOTS_SELECTED_EMPTY;
            int optionCount = AIRadioMessageInfo.AIRadioMessageOptionControllers[nts.FactionIndex].AIRadioMessageOptions.Count;
            List<int> slots = new List<int>();
            foreach (int slot in nts.SlotsSelected)
            {
                // A repeated slot is rejected, so [1,1] gives COUNT_INVALID, and the price cannot
                // count the same option twice.
                if (slot < 0 || slot >= optionCount || slots.Contains(slot))
                    return MESSAGE_INVALID.COUNT_INVALID;
                slots.Add(slot);
            }
            if (nts.TimeSteps < 0 || nts.TimeSteps > AIRadioMessageInfo.TimeSteps)
                return MESSAGE_INVALID.COUNT_INVALID;
            FactionIndex = nts.FactionIndex;
            SlotsSelected = slots;
            ID = id;
            // These fields are cleared here and then set again from the request and by
            // RecalculateAll.
            FullPrice = 0;
            TimeSteps = 0;
            TimePrice = 0;
            FactionInfluence = nts.FactionInfluence;
            NpcsCountOnCall = nts.NpcsCountOnCall;
            TimeSteps = nts.TimeSteps;
            Time = AIRadioMessageInfo.Time;
            RecalculateAll();
            return MESSAGE_INVALID.VALID;
        }
        /// <summary>
        /// Builds an add-request snapshot with the current game time. ToArray copies the slots, so
        /// later edits to SlotsSelected do not reach the snapshot.
        /// </summary>
        public NTS_AIRadioMessageUpdate CreateNTS(int aiPlayerID)
        {
            NTS_AIRadioMessageUpdate nts = new NTS_AIRadioMessageUpdate();
            nts.AIPlayerIDRequest = aiPlayerID;
            nts.TimeStamp = NTTimeManager.NTTimeGame;
            nts.Key = AIRadioMessageInfo.KeyThis;
            nts.FactionIndex = FactionIndex;
            nts.SlotsSelected = SlotsSelected.ToArray();
            nts.TimeSteps = TimeSteps;
            nts.ID = ID;
            nts.NpcsCountOnCall = NpcsCountOnCall;
            nts.FactionInfluence = FactionInfluence;
            nts.Type = 0;
            return nts;
        }
        public AIFactionController GetAIFactionController()
        {
            // Finds the faction controller by the KeyFaction of the selected option set.
            return AIFactionManager.GetAIFactionControllerByKey(AIRadioMessageInfo.AIRadioMessageOptionControllers[FactionIndex].KeyFaction);
        }
        /// <summary>
        /// Gives the index of the option set that belongs to this faction, or 0 when none matches.
        /// </summary>
        public int GetAIFactionIndex(AIFactionController aiFactionController)
        {
            for (int i = 0; i < AIRadioMessageInfo.AIRadioMessageOptionControllers.Count; i++)
            {
                if (AIRadioMessageInfo.AIRadioMessageOptionControllers[i].KeyFaction == aiFactionController.KeyThis)
                    return i;
            }
            return 0;
        }
        public void SetFactionIndex(AIFactionController aiFactionController)
        {
            FactionIndex = GetAIFactionIndex(aiFactionController);
        }
        /// <summary>
        /// Resets the message to a definition's defaults. The faction index drops to 0 if the new
        /// definition has fewer option sets. Forced options are preselected, so options [forced,
        /// normal, forced] give SlotsSelected [0,2]. FullPrice only holds PriceGeneral until
        /// RecalculateAll runs.
        /// </summary>
        public void ReInit(AIRadioMessageInfo aiInfo)
        {
            AIRadioMessageInfo = aiInfo;
            SlotsSelected.Clear();
            FullPrice = aiInfo.PriceGeneral;
            TimeSteps = 0;
            TimePrice = 0;
            Time = aiInfo.Time;
            if (FactionIndex >= AIRadioMessageInfo.AIRadioMessageOptionControllers.Count)
                FactionIndex = 0;
            int i = 0;
            foreach (AIRadioMessageInfo.AIRadioMessageOption ap in AIRadioMessageInfo.AIRadioMessageOptionControllers[FactionIndex].AIRadioMessageOptions)
            {
                if (ap.IsForced)
                    SlotsSelected.Add(i);
                i++;
            }
        }
        public void ReInitSelf()
        {
            ReInit(AIRadioMessageInfo);
        }
        /// <summary>
        /// The price is PriceGeneral, plus each selected option's price, plus a per-slot-count
        /// surcharge, plus TimePrice times the steps, all multiplied by 1 + FactionInfluence.
        /// Example: general 10, options 2 and 3, PerSlotPrices [0,1,4], TimePrice 1.5, 2 steps and
        /// influence 0.1. That gives 10+5+4+3 = 22, and 22 × 1.1 = 24.2. Time becomes the base Time
        /// minus TimeDown × 2.
        /// </summary>
        public void RecalculateAll()
        {
            FullPrice = AIRadioMessageInfo.PriceGeneral;
            TimePrice = 0;
            foreach(int i in SlotsSelected)
            {
                FullPrice += AIRadioMessageInfo.AIRadioMessageOptionControllers[FactionIndex].AIRadioMessageOptions[i].Price;
            }
            TimePrice = AIRadioMessageInfo.TimePrice * TimeSteps;
            Time = AIRadioMessageInfo.Time - AIRadioMessageInfo.TimeDown * TimeSteps;
            if (AIRadioMessageInfo.PerSlotPrices.Count != 0)
            {
                // The number of selected slots indexes the surcharge table. Any count past the end
                // uses the last entry, so 5 slots with a 3-entry table use entry 2.
                int index = Mathf.Min(AIRadioMessageInfo.PerSlotPrices.Count - 1, SlotsSelected.Count);
                FullPrice += AIRadioMessageInfo.PerSlotPrices[index];
            }
            FullPrice += TimePrice;
            float factor = 1f + FactionInfluence;
            FullPrice = decimal.Multiply(FullPrice, new decimal(factor));
        }
        /// <summary>
        /// With isClear set, all other slots are dropped first, which gives single selection.
        /// Adding a slot never creates a duplicate, and removing a slot that is absent does
        /// nothing.
        /// </summary>
        public void SetSlotSelectedIndex(int index,bool value,bool isClear)
        {
            if (isClear) SlotsSelected.Clear();
            if(value)
            {
                if (!SlotsSelected.Contains(index))
                    SlotsSelected.Add(index);
            }
            else
            {
                SlotsSelected.Remove(index);
            }
        }
        public void ClearAllSelectedSlots()
        {
            SlotsSelected.Clear();
        }
        public bool ContainsSlotSelectedIndex(int index)
        {
            return SlotsSelected.Contains(index);
        }
        /// <summary>
        /// More steps lower Time. Stepping "down" means shortening the arrival time, which is
        /// allowed until the definition's maximum step count is reached.
        /// </summary>
        public bool IsTimeStepDownAllowed()
        {
            return (TimeSteps < AIRadioMessageInfo.TimeSteps);
        }
        public bool IsTimeStepUpAllowed()
        {
            return (TimeSteps > 0);
        }
        /// <summary>
        /// Adds a signed delta and clamps the result to 0..max. For example, 3 + 2 with a maximum
        /// of 4 gives 4. The price is not recalculated here.
        /// </summary>
        public void SetTimeStep(int value)
        {
            TimeSteps += value;
            TimeSteps = Mathf.Clamp(TimeSteps, 0, AIRadioMessageInfo.TimeSteps);
        }
        public bool IsSlotsSelectedEmpty()
        {
            return (SlotsSelected.Count == 0);
        }
    }
    /// <summary>
    /// Removes a message on whichever side runs it. It first starts the definition's cooldown, so
    /// the same kind cannot be requested again at once. If the local player's message was still
    /// uncalled, a failed-call log line is shown. IsDestroyed is set so that code still holding the
    /// object can tell it is gone. Gives false when there is no message or no controller for the
    /// player.
    /// </summary>
    public static bool NT_RemoveRadioCallAnyBoth(AIPlayerRadioMessageInfo apk,int aiPlayerID,long timeStamp)
    {
        if (apk == null)
            return false;
        if (!AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
            return false;
        AIPlayerRadioMessageControllers[aiPlayerID].AddAIPlayerRadioMessageCoolDown(apk.AIRadioMessageInfo, timeStamp);
        AIPlayerRadioMessageController c = AIPlayerRadioMessageControllers[aiPlayerID];
        if (!apk.IsCallDone && aiPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_made_radio_call_pending_failed"), true, MainManager.Constants.COLOR_LM_ORANGE));
        }
        apk.IsDestroyed = true;
        c.AIPlayerRadioMessageInfos.Remove(apk);
        UpdateBCUI();
        UpdateAllMakeRadioSigns();
        return true;
    }
    public static void UpdateAIRadioManagerServer()
    {
        UpdateCoolDowns();
    }
    public static void UpdateAIRadioManagerClient()
    {
        UpdateCoolDowns();
    }
    /// <summary>
    /// Advances every cooldown timer and drops each one that has finished. The i-- keeps the next
    /// entry from being skipped after RemoveAt, and the radio UI is refreshed for each removal so a
    /// kind becomes available again.
    /// </summary>
    private static void UpdateCoolDowns()
    {
        foreach (KeyValuePair<int, AIPlayerRadioMessageController> kv in AIPlayerRadioMessageControllers)
        {
            for (int i = 0; i < kv.Value.AIPlayerRadioMessageCoolDowns.Count; i++)
            {
                kv.Value.AIPlayerRadioMessageCoolDowns[i].NTTimerCoolDown.Update();
                if (kv.Value.AIPlayerRadioMessageCoolDowns[i].NTTimerCoolDown.Check())
                {
                    kv.Value.AIPlayerRadioMessageCoolDowns.RemoveAt(i--);
                    UpdateBCUI();
                }
            }
        }
    }
    /// <summary>
    /// Gives a player's message of this type only when it has already been called. A message that
    /// is still pending gives null.
    /// </summary>
    public static AIPlayerRadioMessageInfo GetRadioMessageByType(MESSAGE_TYPE messageType,int aiPlayerID)
    {
        if(!AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
        {
            return null;
        }
        AIPlayerRadioMessageInfo apk = AIPlayerRadioMessageControllers[aiPlayerID].GetAIPlayerRadioMessageByMessageType(messageType);
        if (apk == null || !apk.IsCallDone)
        {
            return null;
        }
        return apk;
    }
    public static bool IsMakeRadioCall(int aiPlayerID)
    {
        if(!AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
        {
            return false;
        }
        return AIPlayerRadioMessageControllers[aiPlayerID].IsPendingRadioCallExisting();
    }
    public static float GetCoolDownTime(AIRadioMessageInfo aiInfo,int aiPlayerID)
    {
        if (!AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
        {
            return -1;
        }
        return AIPlayerRadioMessageControllers[aiPlayerID].IsAIMessageInfoInCoolDown(aiInfo);
    }
    /// <summary>
    /// Reused buffer for currency removal in NT_SendAIPlayerRadioMessageCalledServer. It is cleared
    /// before each use.
    /// </summary>
    private static List<ItemContainerDestroyStruct> itemContainerDestroyStructsCurrency = new List<ItemContainerDestroyStruct>();
    /// <summary>
    /// Gives in jobID the ID of the first uncalled message the player can afford, and VALID. If the
    /// only uncalled messages are unaffordable, it gives NOT_ENOUGH_CURRENCY. If there are none at
    /// all, it gives NOTHING_FOUND. jobID is -1 unless VALID is returned.
    /// </summary>
    public static MAKE_CALL_RETURN_TYPE GetMakeRadioCallFirstID(int aiPlayerID,ref int jobID)
    {
        jobID = -1;
        if (!AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
        {
            return MAKE_CALL_RETURN_TYPE.AIPLAYER_NOT_EXISTS;
        }
        AIPlayerRadioMessageController apk = AIPlayerRadioMessageControllers[aiPlayerID];
        AIPlayerRadioMessageInfo firstCall = null;
        bool checkForCurrency = false;
        foreach(AIPlayerRadioMessageInfo apkio in apk.AIPlayerRadioMessageInfos)
        {
            if (apkio.IsCallDone)
                continue;
            if(!IsCurrencyValid(apkio,aiPlayerID))
            {
                checkForCurrency = true;
                continue;
            }
            firstCall = apkio;
            break;
        }
        if(firstCall != null)
        {
            jobID = firstCall.ID;
            return MAKE_CALL_RETURN_TYPE.VALID;
        }
        if(checkForCurrency)
        {
            return MAKE_CALL_RETURN_TYPE.NOT_ENOUGH_CURRENCY;
        }
        return MAKE_CALL_RETURN_TYPE.NOTHING_FOUND;
    }
    /// <summary>
    /// The first message with this ID decides the result: ALREADY_DONE if it has been called,
    /// otherwise a currency check.
    /// </summary>
    public static MAKE_CALL_RETURN_TYPE CheckRadioCallValid(int aiPlayerID,int infoID)
    {
        if (!AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
        {
            return MAKE_CALL_RETURN_TYPE.AIPLAYER_NOT_EXISTS;
        }
        AIPlayerRadioMessageController apk = AIPlayerRadioMessageControllers[aiPlayerID];
        foreach (AIPlayerRadioMessageInfo apkio in apk.AIPlayerRadioMessageInfos)
        {
            if (apkio.ID != infoID) continue;
            if(apkio.IsCallDone)
            {
                return MAKE_CALL_RETURN_TYPE.ALREADY_DONE;
            }
            if(!IsCurrencyValid(apkio,aiPlayerID))
            {
                return MAKE_CALL_RETURN_TYPE.NOT_ENOUGH_CURRENCY;
            }
            return MAKE_CALL_RETURN_TYPE.VALID;
        }
        return MAKE_CALL_RETURN_TYPE.NOTHING_FOUND;
    }
    /// <summary>
    /// Compares the currency value in the player's zones with the price in hundredths, cut off to
    /// an int. For example, a FullPrice of 12.345 needs 1234.
    /// </summary>
    public static bool IsCurrencyValid(AIPlayerRadioMessageInfo apk,int aiPlayerID)
    {
        int valueCount = TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, aiPlayerID);
        int price = (int)(apk.FullPrice * 100);
        return valueCount >= price;
    }

    //WaitForSelfAnswer for radio messages when a player touches this and there is no entry in the list
    //then we made a ntsreming, which we should receive soon, but also we know it is not coming yet and 
    //we should disable touching this e.x. deleting.
    public static bool IsWFSA()
    {
        return isWFSA;
    }
    public static void SetWFSA(bool value)
    {
        isWFSA = value;
    }
    /// <summary>
    /// Makes a validated call on the server. It removes the price in currency from the player's
    /// zones and stops without calling if that removal fails. Then it hands Time to the event
    /// manager for the message type, marks the message called locally and broadcasts the
    /// IsSetCalled update so clients start the same arrival timer.
    /// </summary>
    public static void NT_SendAIPlayerRadioMessageCalledServer(int aiPlayerID,int infoID)
    {
        if (!AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
        {
            return;
        }
        MAKE_CALL_RETURN_TYPE check = CheckRadioCallValid(aiPlayerID,infoID);
        if (check != MAKE_CALL_RETURN_TYPE.VALID)
        {
            return;
        }
        AIPlayerRadioMessageInfo apk = AIPlayerRadioMessageControllers[aiPlayerID].GetAIPlayerRadioMessageInfoByID(infoID);
        if (apk == null)
        {
            return;
        }
        itemContainerDestroyStructsCurrency.Clear();
        // A zero price skips currency removal entirely.
        if(apk.FullPrice != 0)
        {
            ItemContainerDestroyStruct ids = new ItemContainerDestroyStruct();
            ids.RemoveCount = (int)(apk.FullPrice * 100);
            bool deleteAlright = ItemContainerManager.GetItemContainersZoneRemove(ids.ItemContainers, ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY), 0, ids.RemoveCount, aiPlayerID);
            if (!deleteAlright)
            {
                return;
            }
            itemContainerDestroyStructsCurrency.Add(ids);
            if (itemContainerDestroyStructsCurrency.Count != 0)
                ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsCurrency, ItemCreator.DESTROY_TYPE.REMOVED);
        }
        if (apk.AIRadioMessageInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.TRADING_CARAVAN)
        {
            AIEventTriggerTradersManager.TryUpdateByRadioMessageServer(aiPlayerID, apk.Time, NTTimeManager.NTTimeGame);
        }
        else if (apk.AIRadioMessageInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.WANDERERS)
        {
            AIEventTriggerWanderersManager.TryUpdateByRadioMessageServer(aiPlayerID, apk.Time, NTTimeManager.NTTimeGame);
        }
        NTS_AIRadioMessageUpdate nts = new NTS_AIRadioMessageUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.ID = infoID;
        nts.AIPlayerIDRequest = aiPlayerID;
        nts.IsSetCalled = true;
        NT_AIPlayerRadioMessageInfoSetCalled(nts);
        NetworkAISpawnManager.SendAIRadioMessageUpdateServer(nts);
    }
    /// <summary>
    /// Sends the locally edited message as an add request, unless a previous request is still
    /// waiting. The flag is set before sending, and the server's answer clears it.
    /// </summary>
    public static void NT_SendAIPlayerRadioMessageInfoClient()
    {
        if (IsWFSA())
            return;
        SetWFSA(true);
        NTS_AIRadioMessageUpdate nts = AIPlayerRadioMessageInfoCurrent.CreateNTS(NTSettings.MAIN_OWNER_ID);
        NetworkAISpawnManager.SendAIRadioMessageUpdateClient(nts);
        UpdateBCUI();
    }
    /// <summary>
    /// Sends a delete request only for an uncalled message, because the server also rejects
    /// deleting called ones.
    /// </summary>
    public static void NT_SendAIPlayerRadioMessageInfoDeleteClient(AIPlayerRadioMessageInfo aiInfo)
    {
        if (IsWFSA())
            return;
        if (aiInfo == null)
            return;
        if (aiInfo.IsCallDone)
            return;
        SetWFSA(true);
        NTS_AIRadioMessageUpdate nts = new NTS_AIRadioMessageUpdate();
        nts.AIPlayerIDRequest = NTSettings.MAIN_OWNER_ID;
        nts.ID = aiInfo.ID;
        nts.IsRemove = true;
        NetworkAISpawnManager.SendAIRadioMessageUpdateClient(nts);
        UpdateBCUI();
    }

    /// <summary>
    /// Server handler for a client request. The requester's waiting flag is cleared first so that
    /// every answer, including a rejection, unblocks it. A request that names an AI player other
    /// than its sender, or a player with no controller, is rejected. Delete requests are checked
    /// and applied without a cooldown. Add requests pass SetUpFromNTS, a non-empty slot list, the
    /// one-per-type rule and the cooldown check, in that order, and each failure is reported back
    /// with its reason code.
    /// </summary>
    public static void NT_AIPlayerRadioMessageInfoServer(NTS_AIRadioMessageUpdate nts,int aiPlayerID)
    {
        if(aiPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            SetWFSA(false);
        }
        if(nts.AIPlayerIDRequest != aiPlayerID || !AIPlayerRadioMessageControllers.ContainsKey(aiPlayerID))
        {
            NT_SendAIPlayerRadioMessageInfoInvalidServer(MESSAGE_INVALID.AIPLAYERID,aiPlayerID);
            return;
        }
        if(nts.IsRemove)
        {
            AIPlayerRadioMessageInfo apk = AIPlayerRadioMessageControllers[aiPlayerID].GetAIPlayerRadioMessageInfoByID(nts.ID);
            if(apk == null)
            {
                NT_SendAIPlayerRadioMessageInfoInvalidServer(MESSAGE_INVALID.DELETE_ID_NOTFOUND, aiPlayerID);
                return;
            }
            if(apk.IsCallDone)
            {
                NT_SendAIPlayerRadioMessageInfoInvalidServer(MESSAGE_INVALID.ALREADY_CALLED, aiPlayerID);
                return;
            }
            NT_SendAIPlayerDeleteValidServer(nts, aiPlayerID);
            return;
        }
        // An ID is used up here even if validation fails, so stored IDs can have gaps.
        MESSAGE_INVALID check = AIPlayerRadioMessageInfoNTSCheck.SetUpFromNTS(nts,RADIOMESSAGE_ID++);
        if(check != MESSAGE_INVALID.VALID)
        {
            NT_SendAIPlayerRadioMessageInfoInvalidServer(check, aiPlayerID);
            return;
        }
        int count = AIPlayerRadioMessageInfoNTSCheck.SlotsSelected.Count;
        if(count==0)
        {
            NT_SendAIPlayerRadioMessageInfoInvalidServer(MESSAGE_INVALID.COUNT_INVALID,aiPlayerID);
            return;
        }
        if(AIPlayerRadioMessageControllers[aiPlayerID].IsMessageTypeAlreadyExisting(AIPlayerRadioMessageInfoNTSCheck.AIRadioMessageInfo.MessageType))
        {
            NT_SendAIPlayerRadioMessageInfoInvalidServer(MESSAGE_INVALID.ALREADY_EXISTS,aiPlayerID);
            return;
        }
        if(AIPlayerRadioMessageControllers[aiPlayerID].IsAIMessageInfoInCoolDown(AIPlayerRadioMessageInfoNTSCheck.AIRadioMessageInfo) != -1)
        {
            NT_SendAIPlayerRadioMessageInfoInvalidServer(MESSAGE_INVALID.IS_IN_COOLDOWN, aiPlayerID);
            return;
        }
        // NPC count and faction influence are filled in from server state, replacing the client's
        // values. Every receiver then recalculates the price from these values in SetUpFromNTS.
        nts = AIPlayerRadioMessageInfoNTSCheck.CreateNTS(aiPlayerID);
        nts.NpcsCountOnCall = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerID).Count;
        nts.FactionInfluence = AIFactionManager.GetRadioCallPriceInfluencesTime(aiPlayerID, AIPlayerRadioMessageInfoNTSCheck.GetAIFactionController().AIPlayer.OwnerID);
        NT_SendAIPlayerRadioMessageInfoValidServer(nts, aiPlayerID);
    }
    /// <summary>
    /// Client dispatch. Flags are checked in a fixed order: invalid, then remove, then set-called,
    /// and otherwise add. A packet carries only one meaning, even if several flags are set.
    /// </summary>
    public static void NT_AIPlayerRadioMessageInfoClient(NTS_AIRadioMessageUpdate nts)
    {
        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
        {
            SetWFSA(false);
        }
        if (nts.IsInvalid != 0)
        {
            NT_AIPlayerRadioMessageInfoInvalidAction(nts);
            return;
        }
        if(nts.IsRemove)
        {
            NT_AIPlayerRadioMessageInfoRemove(nts);
            return;
        }
        if(nts.IsSetCalled)
        {
            NT_AIPlayerRadioMessageInfoSetCalled(nts);
            return;
        }
        NT_AIPlayerRadioMessageInfo(nts);
    }
    /// <summary>
    /// Builds a new stored message from the packet under the packet's ID and appends it to the
    /// requester's list. The indexer throws if that player has no controller.
    /// </summary>
    public static void NT_AIPlayerRadioMessageInfo(NTS_AIRadioMessageUpdate nts)
    {
        AIPlayerRadioMessageInfo apk = new AIPlayerRadioMessageInfo();
        apk.SetUpFromNTS(nts,nts.ID);
        AIPlayerRadioMessageControllers[nts.AIPlayerIDRequest].AIPlayerRadioMessageInfos.Add(apk);
        UpdateBCUI();
        UpdateAllMakeRadioSigns();
    }
    public static void NT_AIPlayerRadioMessageInfoRemove(NTS_AIRadioMessageUpdate nts)
    {
        AIPlayerRadioMessageControllers[nts.AIPlayerIDRequest].DeleteAIPlayerRadioMessageInfoByID(nts.ID);
        UpdateBCUI();
        UpdateAllMakeRadioSigns();
    }
    /// <summary>
    /// The sound and log line play only when the local player's own call completes.
    /// </summary>
    public static void NT_AIPlayerRadioMessageInfoSetCalled(NTS_AIRadioMessageUpdate nts)
    {
        AIPlayerRadioMessageControllers[nts.AIPlayerIDRequest].SetCalledAIPlayerRadioMessageInfoByID(nts.ID, nts.TimeStamp);
        UpdateBCUI();
        UpdateAllMakeRadioSigns();
        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
        {
            AudioKeys.Play("aui_ui_makeradiocall00");
            LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_made_radio_call"), true, MainManager.Constants.COLOR_LM_ORANGE));
        }
    }
    private static void NT_AIPlayerRadioMessageInfoInvalidAction(NTS_AIRadioMessageUpdate nts)
    {
        // The byte is cast back to MESSAGE_INVALID only for the log text. The UI is still
        // refreshed so that controls blocked during the request become active again.
        Log.Writeln(Log.ERROR, "RadioMessageActionInvalid: " + ((MESSAGE_INVALID)nts.IsInvalid).ToString());
        UpdateBCUI();
        UpdateAllMakeRadioSigns();
    }
    /// <summary>
    /// The server adds the message itself through the same path clients use, then broadcasts it.
    /// </summary>
    private static void NT_SendAIPlayerRadioMessageInfoValidServer(NTS_AIRadioMessageUpdate nts,int aiPlayerIDRequest)
    {
        nts.AIPlayerIDRequest = aiPlayerIDRequest;
        NT_AIPlayerRadioMessageInfo(nts);
        NetworkAISpawnManager.SendAIRadioMessageUpdateServer(nts);
    }
    /// <summary>
    /// The rejection is logged on the server as well and then broadcast with the requester's ID.
    /// That ID lets the requesting client clear its waiting flag.
    /// </summary>
    private static void NT_SendAIPlayerRadioMessageInfoInvalidServer(MESSAGE_INVALID invalid,int aiPlayerIDRequest)
    {
        NTS_AIRadioMessageUpdate nts = new NTS_AIRadioMessageUpdate();
        nts.IsInvalid = (byte)invalid;
        nts.AIPlayerIDRequest = aiPlayerIDRequest;
        NT_AIPlayerRadioMessageInfoInvalidAction(nts);
        NetworkAISpawnManager.SendAIRadioMessageUpdateServer(nts);
    }
    private static void NT_SendAIPlayerDeleteValidServer(NTS_AIRadioMessageUpdate nts,int aiPlayerIDRequest)
    {
        nts.AIPlayerIDRequest = aiPlayerIDRequest;
        NT_AIPlayerRadioMessageInfoRemove(nts);
        NetworkAISpawnManager.SendAIRadioMessageUpdateServer(nts);
    }
    /// <summary>
    /// Re-initialises every radio build component so its panel shows the current lists and
    /// cooldowns.
    /// </summary>
    private static void UpdateBCUI()
    {
        foreach(BuildComponentRadioComponent bc in MainManager.BuildingManager.BuildComponentsRadioComponent)
        {
            PlayerBuildComponentController.TryReInitBuildComponent(bc);
        }
    }
    /// <summary>
    /// Lighter refresh that only rechecks each radio component's make-call icon.
    /// </summary>
    private static void UpdateAllMakeRadioSigns()
    {
        foreach(BuildComponentRadioComponent bc in MainManager.BuildingManager.BuildComponentsRadioComponent)
        {
            bc.ReCheckIconMakeRadioCall();
        }
    }
}
