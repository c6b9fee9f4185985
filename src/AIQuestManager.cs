/*
 * Keeps a static registry of the quests that AI quest givers offer, as AIQuestController objects,
 * and moves each quest through offer, acceptance, task checks, completion and failure on the
 * server and its clients. A player's Send...Client call sets the isWFSA flag so only one request
 * is in flight. The server checks the request in the matching NT_...Server handler, applies the
 * result locally through the same private NT_ method that clients run on receipt, and then
 * broadcasts it. UpdateAIQuestManagerServer is the server's recurring pass: it broadcasts changes
 * in task completion, fails and removes quests, and spawns scheduled protection attacks. Quest
 * items and corpses are tracked through AIQuestItemIconLink objects, and the ID counters for links
 * and controllers are carried across sessions by Save and Load.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AIQuestManager
{
    /// <summary>
    /// Next ID handed to a new controller. CreateAIQuestController post-increments it, so the first
    /// quest after a reset gets 1024 and leaves the counter at 1025. ReInitStartBeforeNewGame and
    /// DestroyAll reset it to 1024, and Load restores it from the save.
    /// </summary>
    public static int AIQUEST_ID = 1024;
    /// <summary>
    /// Rate limit for the check in UpdateAIQuestControllerServer that asks whether a running
    /// protection attack event is gone. Update advances it on every pass, and CheckWithReset lets
    /// through one check per elapsed 5f cooldown.
    /// </summary>
    static SyncTimerCoolDown syncTimerCDCheck = new SyncTimerCoolDown(5f);
    /// <summary>
    /// Batch flag for RemoveAllQuestsOfNpc. It is cleared before the batch and set by
    /// AIEventQuestRemoveInstant for any removed quest the local player had taken. The fail sound
    /// then plays once per batch instead of once per quest.
    /// </summary>
    static bool isMakeFailSoundInstant = false;

    //INFOs
    public enum QUEST_TYPE
    {
        /// <summary>
        /// NULL is the fallback that GetQuestTypeOfKey returns for unknown keys. LoadFromItemLoader
        /// rejects any info that carries it.
        /// </summary>
        NULL,
        GIVE_ITEMS,
        QUEST_ITEM_NEST,
        GIVE_CREATURE_CORPSE,
        TRIGGER_EVENT,
        CUT_RANDOM_TREES,
        PROVIDE_PROTECTION,
    }
    public enum REWARD_TYPE
    {
        /// <summary>
        /// NULL is the fallback that GetRewardTypeOfKey returns for unknown keys.
        /// LoadFromItemLoader rejects it just like an unknown quest type.
        /// </summary>
        NULL,
        CURRENCY,
        ITEMS,
        CURRENCY_AND_NEWCOLONIST,
    }

    //INFO LOADED
    public static Dictionary<string, AIQuestInfo> AIQuestInfos = new Dictionary<string, AIQuestInfo>();

    //CONTROLLER
    public enum QUEST_SELECT_INVALID
    {
        /// <summary>
        /// Sent as an int in NTS_AIEventQuestSelect.IsInvalid. Receivers treat only VALID as
        /// success and log every other value as an error.
        /// </summary>
        VALID,
        NOT_EXISTING,
        ALREADY_ACTIVE,
        NOT_MAIN_QUEST_TAKER,
        ALREADY_ACCEPTED,
        INVALID_QUESTTAKER,
    }
    public enum QUEST_COMPLETE_INVALID
    {
        /// <summary>
        /// Carried as an int in NTS_AIEventQuestComplete.IsInvalid. NT_AIEventQuestCompleteClient
        /// checks it before the cancel, fail and complete flags, so an invalid reply wins over
        /// everything else.
        /// </summary>
        VALID,
        NOT_EXISTING,
        NOT_QUESTTAKER,
        NOT_COMPLETED,
        REWARD_UNKNOWN,
        QUEST_UNKNOWN,
        QUEST_NO_ITEMS_YOU,
        QUESTGIVER_INVALID,
    }
    public enum QUEST_FAIL_REASON
    {
        /// <summary>
        /// NULL means CheckQuestFailedServer found no reason to fail. The other values travel as a
        /// byte in the failure message, and clients pick the timeout or failed log text from them.
        /// </summary>
        NULL,
        QUEST_GIVER_DEAD,
        TIMEOUT,
        TASK_FAILED,
        EVENT_OVER,
        ACCEPT_TIMEOUT,
        FAILED_BY_OTHER,
    }
    public enum QUEST_UPDATE_TYPE
    {
        /// <summary>
        /// Sent as a byte in NTS_AIEventQuestUpdate. Each value moves one attack of a
        /// PROVIDE_PROTECTION quest between the scheduled and running lists.
        /// </summary>
        NULL,
        SPAWNED_ATTACK,
        FINISHED_ATTACK,
    }
    public enum QUEST_EXECUTE_TYPE
    {
        /// <summary>
        /// Stored as a byte in select replies. NT_AIEventQuestClient acts only on ACCEPT and
        /// MP_INVITE. Invalid replies never set it, because the IsInvalid check is made first.
        /// </summary>
        MP_INVITE,
        ACCEPT,
        FINISH,
        DELETE,
    }
    /// <summary>
    /// Every quest that still exists, in any state. Entries are added by CreateAIQuestController
    /// and Load and removed only through DestroyAIQuestController. Lookups by ID scan this list in
    /// order.
    /// </summary>
    public static List<AIQuestController> AIQuestControllers = new List<AIQuestController>();

    /// <summary>
    /// Set when the local player sends a select, complete or reject request, and cleared when the
    /// matching reply for the main owner is handled. While it is set, further requests are silently
    /// dropped, so at most one is pending.
    /// </summary>
    public static bool isWFSA = false;
    /// <summary>
    /// Scratch lists shared by CompleteQuestTasks and CompleteQuestReward. Each method clears all
    /// four on entry, so their contents never outlive one call.
    /// </summary>
    static List<ItemContainerDestroyStruct> itemContainerDestroyStructsCurrency = new List<ItemContainerDestroyStruct>();
    static List<ItemContainerDestroyStruct> itemContainerDestroyStructs = new List<ItemContainerDestroyStruct>();
    static List<ItemContainerSpawnStruct> itemContainerSpawnStructs = new List<ItemContainerSpawnStruct>();
    static List<ItemUnitResource> itemUnitsToSpawn = new List<ItemUnitResource>();

    //ITEM LINK
    public static int AIQUEST_ITEM_ID = 1024;
    /// <summary>
    /// Every live icon link across all quests. GetAIQuestItemIconLinkByID searches it, and Save
    /// writes it out separately from the controllers.
    /// </summary>
    public static List<AIQuestItemIconLink> AIQuestItemIconLinks = new List<AIQuestItemIconLink>();

    //////////////////
    public static QUEST_TYPE GetQuestTypeOfKey(string key)
    {
        // Matches the key against the enum names case-insensitively by upper-casing it first. An
        // unknown name makes Enum.Parse throw, and so does a null key through ToUpperInvariant;
        // both land in the catch and yield NULL.
        try
        {
            return (QUEST_TYPE)System.Enum.Parse(typeof(QUEST_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return QUEST_TYPE.NULL;
        }
    }

    public static REWARD_TYPE GetRewardTypeOfKey(string key)
    {
        // Same parsing rule as GetQuestTypeOfKey: the key is upper-cased before parsing, and
        // anything Enum.Parse rejects becomes REWARD_TYPE.NULL.
        try
        {
            return (REWARD_TYPE)System.Enum.Parse(typeof(REWARD_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return REWARD_TYPE.NULL;
        }
    }

    public static void Init()
    {
    }

    public static void LoadFromItemLoader(AIQuestInfo aiQuestInfo)
    {
        // A NULL type here means the loaded key failed to parse, so loading stops with an
        // exception rather than registering a quest that no branch of this class can handle.
        if (aiQuestInfo.QuestType == QUEST_TYPE.NULL || aiQuestInfo.RewardType == REWARD_TYPE.NULL)
            throw new System.Exception("AI QuestInfo: NULL found");
        // Dictionary.Add throws on a second info with the same KeyThis, so keys must be unique
        // across everything loaded.
        AIQuestInfos.Add(aiQuestInfo.KeyThis, aiQuestInfo);
    }

    public static AIQuestInfo GetAIQuestInfo(string key)
    {
        // Returns null for an unknown key. Every successful lookup is logged.
        if (AIQuestInfos.ContainsKey(key))
        {
            Log.Writeln("KS AIQuestInfo taken: " + key);
            return AIQuestInfos[key];
        }
        return null;
    }

    public static AIQuestController GetAIQuestControllerByID(int id)
    {
        // Linear scan that returns the first controller with a matching ID, or null. Many NT_
        // handlers dereference the result directly, so they expect the ID to exist locally.
        foreach (AIQuestController aiQuestController in AIQuestControllers)
            if (aiQuestController.ID == id)
                return aiQuestController;
        return null;
    }

    public static int GetActiveAIQuestControllers()
    {
        int activeAIQuests = 0;
        // Counts only ACTIVE controllers. INACTIVE offers and MP_INVITE quests that are still
        // waiting are not counted.
        foreach (AIQuestController aiQuestController in AIQuestControllers)
            if (aiQuestController.State == AIQuestController.STATE.ACTIVE)
                activeAIQuests++;
        return activeAIQuests;
    }

    //ITEM LINK
    public static void TryMakeCreatureDestroyAction(Creature creature)
    {
        // Called when a creature goes away. It drops the creature from every quest that tracks it
        // and clears the icon links that point at it. Once the list is empty, CheckCreatureDead
        // returns FAILED, and the server's fail pass turns that into TASK_FAILED for an active
        // quest.
        foreach (AIQuestController aiQuestController in AIQuestControllers)
        {
            for (int i = 0; i < aiQuestController.AIQuestCreatures.Count; i++)
            {
                if (aiQuestController.AIQuestCreatures[i] == creature)
                {
                    // The links are cleared before the creature leaves the list, so no link keeps
                    // pointing at a destroyed creature.
                    UnlinkAiQuestIconLink(aiQuestController, creature);
                    aiQuestController.AIQuestCreatures.RemoveAt(i--);
                    break;
                }
            }
        }
    }

    static void UnlinkAiQuestIconLink(AIQuestController aiQuestController, Creature creature)
    {
        // Only the reference is cleared. The link itself stays registered until its quest is
        // destroyed.
        foreach (AIQuestItemIconLink aiQuestItemIconLink in aiQuestController.AIQuestIconLinks)
            if (aiQuestItemIconLink.ReferencedObject == creature)
                aiQuestItemIconLink.ReferencedObject = null;
    }

    public static void TryMakeItemContainerDestroyAction(ItemContainer itemContainer)
    {
        // Each guard below returns early. Only containers that hold an item unit tagged as an
        // AIQUEST_ITEM and tied to a registered link can affect a quest.
        if (itemContainer == null)
            return;
        if (itemContainer.ItemSlot == null)
            return;
        if (itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerType != (int)ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_ITEM)
            return;
        AIQuestItemIconLink aiQuestItemIconLink = GetAIQuestItemIconLinkByID(itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerTypeID);
        if (aiQuestItemIconLink == null)
            return;


        // Only active QUEST_ITEM_NEST quests that own this link are affected. IsFailed makes the
        // next server fail pass end them with FAILED_BY_OTHER.
        foreach (AIQuestController aiQuestController in AIQuestControllers)
        {
            if (aiQuestController.State != AIQuestController.STATE.ACTIVE)
                continue;
            if (aiQuestController.QuestType != QUEST_TYPE.QUEST_ITEM_NEST)
                continue;
            if (aiQuestController.AIQuestIconLinks.Contains(aiQuestItemIconLink))
            {
                aiQuestItemIconLink.ReferencedObject = null;
                aiQuestController.IsFailed = true;
            }
        }
    }

    public static void TryMakeAIEventSpawnAction(int itemEventID)
    {
        // Records the event ID once per active TRIGGER_EVENT quest. CheckEventTriggered later
        // compares this record with the IDs the quest needs. Quests that are not yet active ignore
        // events spawned before acceptance.
        foreach (AIQuestController aiQuestController in AIQuestControllers)
        {
            if (aiQuestController.State != AIQuestController.STATE.ACTIVE)
                continue;
            if (aiQuestController.QuestType != QUEST_TYPE.TRIGGER_EVENT)
                continue;
            if (!aiQuestController.AIQuestAIEventsAlraedyTriggered.Contains(itemEventID))
                aiQuestController.AIQuestAIEventsAlraedyTriggered.Add(itemEventID);
        }
    }

    //TILE TRACING
    public static bool TryGoToAIQuestControllerLocation(AIQuestController aiQuestController)
    {
        // Moves the view to where the quest's target currently is. It returns false when there is
        // no location to go to. GIVE_ITEMS has none, because its items are counted across trade
        // zones.
        if (aiQuestController.QuestType == QUEST_TYPE.GIVE_ITEMS)
            return false;
        else if (aiQuestController.QuestType == QUEST_TYPE.QUEST_ITEM_NEST)
        {
            if (aiQuestController.AIQuestIconLinks.Count != 0)
            {
                // The first link normally points at the quest item's container. If the item is not
                // lying somewhere reachable that way, the search falls back to NPCs that are
                // carrying it.
                bool successfull = LogInfo.TryGoToTargetPositionFromObject(aiQuestController.AIQuestIconLinks[0].ReferencedObject);
                if (successfull)
                    return true;


                // Finds the NPC whose transported item is tagged as this quest's item: its
                // related-controller ID equals the link's ID.
                foreach (Npc npc in NpcManager.Npcs)
                    if (!npc.NpcItemUseController.ItemUnitTransport.IsNullOrZero())
                        if (npc.NpcItemUseController.ItemUnitTransport.Status.RelatedControllerType == (int)ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_ITEM)
                            if (npc.NpcItemUseController.ItemUnitTransport.Status.RelatedControllerTypeID == aiQuestController.AIQuestIconLinks[0].ID)
                                return LogInfo.TryGoToTargetPositionFromObject(npc);
            }
            return false;
        }
        else if (aiQuestController.QuestType == QUEST_TYPE.GIVE_CREATURE_CORPSE)
        {
            // Corpse quests track one creature at index 0, and the view goes to it whether it is
            // alive or already a corpse.
            if (aiQuestController.AIQuestCreatures.Count != 0)
                return LogInfo.TryGoToTargetPositionFromObject(aiQuestController.AIQuestCreatures[0]);
        }
        return false;
    }

    public static bool IsGoToLocationVisible(AIQuestController aiQuestController)
    {
        // Shows the go-to control only for active quests that have a physical target. GIVE_ITEMS
        // and TRIGGER_EVENT have none, matching the false results of
        // TryGoToAIQuestControllerLocation.
        if (aiQuestController.State != AIQuestController.STATE.ACTIVE)
            return false;
        if (aiQuestController.QuestType == QUEST_TYPE.GIVE_ITEMS || aiQuestController.QuestType == QUEST_TYPE.TRIGGER_EVENT)
            return false;

        return true;
    }       

    //NT

    #region NT EVENTQUEST
    //select
    public static bool IsWFSA()
    {
        // True while a request from the local player waits for its reply.
        return isWFSA;
    }

    public static void SetWFSA(bool value)
    {
        isWFSA = value;
    }

    /// <summary>
    /// Asks the server to accept the quest. isMPAccept marks an answer to a multiplayer invite
    /// rather than the first selection. The flag blocks a second request until the reply arrives.
    /// QuestTakers carries the players the main taker invites along.
    /// </summary>
    public static void SendAIQuestSelectClient(AIQuestController aiQuestController, bool isMPAccept) //only for quest owner
    {
        if (aiQuestController == null)
            return;
        if (IsWFSA())
            return;
        SetWFSA(true);
        NTS_AIEventQuestSelect ntsClient = new NTS_AIEventQuestSelect()
        {
            AIQuestControllerID = aiQuestController.ID,
            QuestTakers = aiQuestController.QuestTakers.ToArray(),
            IsMPAccept = isMPAccept,
        };
        NetworkAIEventManager.SendAIEventQuestSelectClient(ntsClient);
        // Refreshes the selection panel right away so it reflects the pending request.
        UpdateUISelection();
    }

    public static void NT_AIEventQuestServer(NTS_AIEventQuestSelect ntsClient, int aiPlayerID)
    {
        // The main owner's request has reached the server, which for the main owner is local, so
        // its pending flag is released before validation.
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
            SetWFSA(false);
        AIQuestController aiQuestController = GetAIQuestControllerByID(ntsClient.AIQuestControllerID);
        if (aiQuestController == null)
        {
            SendAIEventQuestInvalidServer(ntsClient, aiPlayerID, QUEST_SELECT_INVALID.NOT_EXISTING);
            return;
        }
        // An already active quest cannot be selected again. The invite and inactive branches below
        // depend on this check having passed.
        if (aiQuestController.State == AIQuestController.STATE.ACTIVE)
        {
            SendAIEventQuestInvalidServer(ntsClient, aiPlayerID, QUEST_SELECT_INVALID.ALREADY_ACTIVE);
            return;
        }
        // Answer to a multiplayer invite. The player must be one of the invited takers and must
        // not have answered yet.
        if (aiQuestController.State == AIQuestController.STATE.MP_INVITE && ntsClient.IsMPAccept)
        {
            if (aiQuestController.QuestTakersAccepted.Contains(aiPlayerID)) //could happen if a second answer came before ui was destroyed
            {
                SendAIEventQuestInvalidServer(ntsClient, aiPlayerID, QUEST_SELECT_INVALID.ALREADY_ACCEPTED);
                return;
            }
            if (!aiQuestController.QuestTakers.Contains(aiPlayerID))
            {
                SendAIEventQuestInvalidServer(ntsClient, aiPlayerID, QUEST_SELECT_INVALID.INVALID_QUESTTAKER);
                return;
            }
            aiQuestController.QuestTakersAccepted.Add(aiPlayerID);
            // Broadcasts the grown accepted list to everyone before the all-accepted check, so
            // clients see partial progress.
            SendAIEventQuestMPInviteServer(ntsClient, aiQuestController, aiPlayerID, QUEST_EXECUTE_TYPE.MP_INVITE); //send update copy to all ai players

            // Checks that every taker appears in the accepted list. With takers {1,2,3} and
            // accepted {1,3}, taker 2 is missing, so the quest stays in MP_INVITE.
            bool isEveryoneAccepted = true;
            foreach (int aiPlayerIDQuestTaker in aiQuestController.QuestTakers)
            {
                bool isQuestTakerAccepted = false;
                foreach (int aiPlayerIDQuestTakerAccepted in aiQuestController.QuestTakersAccepted)
                {
                    if (aiPlayerIDQuestTaker == aiPlayerIDQuestTakerAccepted)
                    {
                        isQuestTakerAccepted = true;
                        break;
                    }
                }
                if (!isQuestTakerAccepted)
                {
                    isEveryoneAccepted = false;
                    break;
                }
            }
            if (isEveryoneAccepted)
            {
                // Once all have accepted, the invite event is closed and the real quest event is
                // added before ACTIVE is broadcast, so the quest never runs with a live invite
                // event.
                AIEventManager.NT_TryAIEventRemoveServer(aiQuestController.AIEventIDMPInvite, AIEvent.REMOVE_REASON.FINISHED);
                AIEventManager.AddAIEventQuest(aiQuestController);
                SendAIEventQuestAcceptServer(ntsClient, aiQuestController, aiPlayerID, QUEST_EXECUTE_TYPE.ACCEPT);
            }
        }
        else if (aiQuestController.State == AIQuestController.STATE.MP_INVITE)
        {
            // A non-invite selection of a quest that is waiting in MP_INVITE is refused with
            // ALREADY_ACTIVE.
            SendAIEventQuestInvalidServer(ntsClient, aiPlayerID, QUEST_SELECT_INVALID.ALREADY_ACTIVE);
            return;
        }
        if (aiQuestController.State == AIQuestController.STATE.INACTIVE)
        {
            // Only the main quest taker can start an inactive quest.
            if (aiPlayerID != aiQuestController.GetMainQuestTaker())
            {
                SendAIEventQuestInvalidServer(ntsClient, aiPlayerID, QUEST_SELECT_INVALID.NOT_MAIN_QUEST_TAKER);
                return;
            }
            // The main taker comes first, and invited players are appended without duplicates. A
            // client list {5,7,5} with main taker 3 becomes {3,5,7}.
            List<int> questTakers = new List<int>() { aiQuestController.GetMainQuestTaker() };
            if (ntsClient.QuestTakers != null)
                foreach (int questTaker in ntsClient.QuestTakers)
                    if (!questTakers.Contains(questTaker))
                        questTakers.Add(questTaker);
            // A multiplayer-capable quest with other invitees starts an invite round, in which the
            // main taker counts as having accepted already. Otherwise the quest starts at once for
            // the main taker alone, and QuestTakers is left unchanged, so any invitees the client
            // sent are ignored.
            if (aiQuestController.IsMPQuest() && questTakers.Count > 1)
            {
                aiQuestController.QuestTakers = questTakers;
                aiQuestController.QuestTakersAccepted.Add(aiQuestController.GetMainQuestTaker());
                int aiEventID = AIEventManager.AddAIEventQuestMPInvite(aiQuestController);
                aiQuestController.AIEventIDMPInvite = aiEventID;
                SendAIEventQuestMPInviteServer(ntsClient, aiQuestController, aiPlayerID, QUEST_EXECUTE_TYPE.MP_INVITE);
            }
            else
            {
                aiQuestController.QuestTakersAccepted.Add(aiQuestController.GetMainQuestTaker());
                AIEventManager.AddAIEventQuest(aiQuestController);
                SendAIEventQuestAcceptServer(ntsClient, aiQuestController, aiPlayerID, QUEST_EXECUTE_TYPE.ACCEPT);
            }            
        }
    }

    /// <summary>
    /// Builds the invite snapshot, applies it on the server through NT_AIEventQuestMPInvite, then
    /// sends the same snapshot to clients so every side holds identical taker lists and invite
    /// event ID.
    /// </summary>
    private static void SendAIEventQuestMPInviteServer(NTS_AIEventQuestSelect ntsClient, AIQuestController aiQuestController, int aiPlayerID, QUEST_EXECUTE_TYPE executeType)
    {
        NTS_AIEventQuestSelect ntsServer = new NTS_AIEventQuestSelect()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = ntsClient.AIQuestControllerID,
            AIPlayerIDRequest = aiPlayerID,
            QuestTakers = aiQuestController.QuestTakers.ToArray(),
            QuestTakersAccept = aiQuestController.QuestTakersAccepted.ToArray(), //actual list list
            ExecuteType = (byte)executeType,
            AIEventIDMPInvite = aiQuestController.AIEventIDMPInvite,
        };

        NT_AIEventQuestMPInvite(ntsServer);
        NetworkAIEventManager.SendAIEventQuestSelectServer(ntsServer);
    }

    /// <summary>
    /// Same pattern for acceptance. The timestamp taken here becomes the start of every side's
    /// expiry timer in NT_AIEventQuestAccept.
    /// </summary>
    private static void SendAIEventQuestAcceptServer(NTS_AIEventQuestSelect ntsClient, AIQuestController aiQuestController, int aiPlayerID, QUEST_EXECUTE_TYPE executeType)
    {
        NTS_AIEventQuestSelect ntsServer = new NTS_AIEventQuestSelect()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = ntsClient.AIQuestControllerID,
            AIPlayerIDRequest = aiPlayerID,
            QuestTakers = aiQuestController.QuestTakers.ToArray(),
            QuestTakersAccept = aiQuestController.QuestTakersAccepted.ToArray(), //actual list list
            ExecuteType = (byte)executeType,
        };

        NT_AIEventQuestAccept(ntsServer);
        NetworkAIEventManager.SendAIEventQuestSelectServer(ntsServer);
    }

    /// <summary>
    /// The invalid reply names only the requesting player, so that client can clear its pending
    /// flag through AIPlayerIDRequest. The server logs the same error locally.
    /// </summary>
    private static void SendAIEventQuestInvalidServer(NTS_AIEventQuestSelect ntsClient, int aiPlayerID, QUEST_SELECT_INVALID invalid)
    {
        NTS_AIEventQuestSelect ntsServer = new NTS_AIEventQuestSelect()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = ntsClient.AIQuestControllerID,
            AIPlayerIDRequest = aiPlayerID,
            QuestTakers = new int[] { aiPlayerID },
            QuestTakersAccept = new int[] { aiPlayerID },
            IsInvalid = (int)invalid,
        };
        NT_AIEventQuestInvalidAction(ntsServer);

        NetworkAIEventManager.SendAIEventQuestSelectServer(ntsServer);
    }

    /// <summary>
    /// Client-side dispatch of a select reply. The pending flag is cleared only when the reply
    /// answers the main owner's own request. An invalid reply is only logged and never changes
    /// quest state.
    /// </summary>
    public static void NT_AIEventQuestClient(NTS_AIEventQuestSelect nts)
    {
        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
            SetWFSA(false);
        QUEST_EXECUTE_TYPE executeType = (QUEST_EXECUTE_TYPE)nts.ExecuteType;
        if (nts.IsInvalid != (int)QUEST_SELECT_INVALID.VALID)
        {
            NT_AIEventQuestInvalidAction(nts);
        }
        else
        {
            if (executeType == QUEST_EXECUTE_TYPE.ACCEPT)
            {
                NT_AIEventQuestAccept(nts);
            }
            else if (executeType == QUEST_EXECUTE_TYPE.MP_INVITE)
            {
                NT_AIEventQuestMPInvite(nts);
            }
        }
    }

    private static void NT_AIEventQuestInvalidAction(NTS_AIEventQuestSelect nts)
    {
        Log.Writeln(Log.ERROR, "Quest Select Action Invalid: " + ((QUEST_SELECT_INVALID)nts.IsInvalid).ToString());
    }

    /// <summary>
    /// Makes the quest ACTIVE on this side and copies the taker lists from the message. The expiry
    /// timer starts at the server timestamp and runs Time seconds as milliseconds, so a Time of 300
    /// gives 300000 ms and expires together on every side.
    /// </summary>
    private static void NT_AIEventQuestAccept(NTS_AIEventQuestSelect nts)
    {
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);
        aiQuestController.State = AIQuestController.STATE.ACTIVE;
        aiQuestController.QuestTakers = new List<int>(nts.QuestTakers);
        aiQuestController.QuestTakersAccepted = new List<int>(nts.QuestTakersAccept);
        aiQuestController.NTTimerExpire.ReInit(nts.TimeStamp, (long)(aiQuestController.Time * 1000));
        TryUpdateUiQuestIconLinks(aiQuestController);
        UpdateUISelection();
        // The quest giver's AI controller timing is adjusted with the same timestamp and duration.
        AICF.AICF_TryChangeAIControllerTimeFromQuestAccept(aiQuestController.QuestGiver as Creature, nts.TimeStamp, (long)(aiQuestController.Time * 1000));
        // The success log message appears only for a local player who is among the takers.
        foreach (int aiPlayerIDQuestTaker in nts.QuestTakers)
            if (aiPlayerIDQuestTaker == NTSettings.MAIN_OWNER_ID)
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_taken"), true, MainManager.Constants.COLOR_LM_GREEN));
    }

    /// <summary>
    /// Every icon link of the quest gets a color that depends on whether the local player is one of
    /// its takers.
    /// </summary>
    private static void TryUpdateUiQuestIconLinks(AIQuestController aiQuestController)
    {
        foreach (AIQuestItemIconLink aiQuestItemIconLink in aiQuestController.AIQuestIconLinks)
        {
            aiQuestItemIconLink.SetQuestIconColor(aiQuestController.QuestTakers.Contains(NTSettings.MAIN_OWNER_ID));
        }
    }

    /// <summary>
    /// Mirrors the invite round on this side. The lists are replaced with copies of the message
    /// arrays rather than merged.
    /// </summary>
    private static void NT_AIEventQuestMPInvite(NTS_AIEventQuestSelect nts)
    {
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);
        aiQuestController.State = AIQuestController.STATE.MP_INVITE;
        aiQuestController.QuestTakers = new List<int>(nts.QuestTakers);
        aiQuestController.QuestTakersAccepted = new List<int>(nts.QuestTakersAccept);
        aiQuestController.AIEventIDMPInvite = nts.AIEventIDMPInvite;
    }

    private static void UpdateUISelection()
    {
        // Lets the quest panel rebuild its selection after a request or acceptance changes what
        // can be chosen.
        MainManager.UIManager.UIQuestMainPanelScript.TryReInitSelection();
    }
    #endregion
    #region NT EVENTQUEST + UPDATE
    /// <summary>
    /// The order matters within one call. Completion changes are broadcast first, then failing
    /// quests are removed, and only the survivors are checked for attack scheduling.
    /// </summary>
    public static void UpdateAIQuestManagerServer()
    {
        UpdateCompleteQuestsServer();
        UpdateFailQuestsServer();

        UpdateAIQuestControllerServer();
    }

    static void UpdateAIQuestControllerServer()
    {
        // Attack spawn timing below is checked on every pass. Only the check for finished running
        // attacks waits for the cooldown.
        syncTimerCDCheck.Update();
        bool isCheckAllowed = syncTimerCDCheck.CheckWithReset();

        foreach (AIQuestController aiQuestController in AIQuestControllers)
        {
            // Only active quests that are not already marked failed take part. Marked quests are
            // removed by the next fail pass.
            if (aiQuestController.State != AIQuestController.STATE.ACTIVE)
                continue;
            if (aiQuestController.IsFailed)
                continue;
            if (aiQuestController.QuestType == QUEST_TYPE.PROVIDE_PROTECTION)
            {
                // Only the oldest running attack is checked. When its event no longer exists, the
                // attack counts as finished and this quest is skipped for the rest of the pass.
                if (isCheckAllowed && aiQuestController.AIQuestInfoAttackEventsRunning.Count != 0)
                {
                    AIEvent aiEvent = AIEventManager.GetAIEventByID(aiQuestController.AIQuestInfoAttackEventsRunning[0]);
                    if (aiEvent == null)
                    {
                        NT_AIEventQuestUpdateServer(aiQuestController, QUEST_UPDATE_TYPE.FINISHED_ATTACK, aiQuestController.AIQuestInfoAttackEventsRunning[0]);
                        continue;
                    }
                }
                if (aiQuestController.AIQuestInfoAttackEventsTimesStart.Count != 0)
                {
                    // Seconds since the quest was accepted, because NTTimerExpire was started at
                    // acceptance. With a first attack due at 60 and 45 s passed, 15 s remain. Once
                    // 60 is reached the clamp gives 0 and the attack spawns.
                    float timePassed = (NTTimeManager.NTTimeGame - aiQuestController.NTTimerExpire.StartTimeStamp) / 1000f;
                    float timeToAttackStart = Mathf.Clamp(aiQuestController.AIQuestInfoAttackEventsTimesStart[0] - timePassed, 0f, float.MaxValue);
                    if (timeToAttackStart <= 0f)
                    {
                        // The attack needs the quest giver's AI controller as its reference.
                        // Without it the quest is marked failed.
                        AIControllerBase aiController = aiQuestController.GetAIControllerQuestGiver();
                        if (aiController == null)
                        {
                            aiQuestController.IsFailed = true;
                            continue;
                        }

                        AIIS ais = new AIIS()
                        {
                            InitType = AIIS.INIT_TYPE.BOUNTY_HUNTERS,
                            ReferencedID0 = aiController.ID,
                            EquipmentPoints = aiQuestController.AIQuestInfoAttackEventsEquipmentPoints[0],
                        };
                        // The attack targets the first accepted taker, using the next scheduled
                        // attack ID and equipment points. A result of -1 means no event spawned,
                        // which fails the quest.
                        int aiEventIDSpawned = AIEventManager.TrySpawnAIEventEnemyAttackDirect(103, aiQuestController.QuestTakersAccepted[0], aiQuestController.AIQuestInfoAttackEventsIDs[0], ais, new List<int>());
                        if (aiEventIDSpawned == -1)
                        {
                            aiQuestController.IsFailed = true;
                            continue;
                        }
                        // SPAWNED_ATTACK removes index 0 from the scheduled lists, so the next
                        // scheduled attack moves to the front for the following pass.
                        NT_AIEventQuestUpdateServer(aiQuestController, QUEST_UPDATE_TYPE.SPAWNED_ATTACK, aiEventIDSpawned);
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Applies the update on the server first and then sends the identical message, so the list
    /// changes happen in the same order on every side.
    /// </summary>
    public static void NT_AIEventQuestUpdateServer(AIQuestController aiQuestController, QUEST_UPDATE_TYPE updateType, int referencedID)
    {
        NTS_AIEventQuestUpdate nts = new NTS_AIEventQuestUpdate()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = aiQuestController.ID,
            UpdateType = (byte)updateType,
            ReferencedID = referencedID,
        };

        NT_AIEventQuestUpdate(nts);
        NetworkAIEventManager.SendAIEventQuestUpdateServer(nts);
    }

    public static void NT_AIEventQuestUpdateClient(NTS_AIEventQuestUpdate nts)
    {
        NT_AIEventQuestUpdate(nts);
    }

    /// <summary>
    /// The three scheduled lists run in parallel and must shrink together, always at index 0. A
    /// spawned event ID moves to the running list, and a finished one adds to the completed count
    /// that CheckProvideProtection compares with the total.
    /// </summary>
    static void NT_AIEventQuestUpdate(NTS_AIEventQuestUpdate nts)
    {
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);
        QUEST_UPDATE_TYPE updateType = (QUEST_UPDATE_TYPE)nts.UpdateType;

        if (updateType == QUEST_UPDATE_TYPE.SPAWNED_ATTACK)
        {
            aiQuestController.AIQuestInfoAttackEventsIDs.RemoveAt(0);
            aiQuestController.AIQuestInfoAttackEventsEquipmentPoints.RemoveAt(0);
            aiQuestController.AIQuestInfoAttackEventsTimesStart.RemoveAt(0);
            aiQuestController.AIQuestInfoAttackEventsRunning.Add(nts.ReferencedID);
        }
        else if (updateType == QUEST_UPDATE_TYPE.FINISHED_ATTACK)
        {
            aiQuestController.AIQuestInfoAttackEventsRunning.Remove(nts.ReferencedID);
            aiQuestController.AIQuestInfoAttackEventsCompleted++;
        }
    }
    #endregion
    #region NT COMPLETE
    private static void UpdateCompleteQuestsServer()
    {
        // Broadcasts only changes in task completion. Not complete with no prior state means
        // nothing to do. Complete with no prior state sends the first success. Complete while
        // COMPLETED, or not complete while WAS_COMPLETED, are skipped. The two remaining cases
        // flip between COMPLETED and WAS_COMPLETED: a player who meets the task and then loses it
        // goes from COMPLETED to WAS_COMPLETED.
        foreach (AIQuestController aiQuestController in AIQuestControllers)
        {
            bool isCompleted = IsAIQuestControllerCompleted(aiQuestController) == AIQuestController.TASK_COMPLETE_STATE.COMPLETED;

            if (!isCompleted && aiQuestController.CompleteState == AIQuestController.COMPLETE_STATE.NULL)
                continue;

            // Without the quest's own event there is no UI slot to update, and
            // NT_AIEventQuestCompleteState uses that slot.
            AIEventQuest aiEventQuest = AIEventManager.GetAIEventByID(aiQuestController.AIEventID) as AIEventQuest;
            if (aiEventQuest == null)
                continue;

            if (isCompleted && aiQuestController.CompleteState == AIQuestController.COMPLETE_STATE.NULL)
            {
                NT_AIEventQuestCompleteStateServer(aiQuestController, isCompleted);
                continue;
            }

            else if (isCompleted && aiQuestController.CompleteState == AIQuestController.COMPLETE_STATE.COMPLETED)
            {
                continue;
            }
            else if (!isCompleted && aiQuestController.CompleteState == AIQuestController.COMPLETE_STATE.WAS_COMPLETED)
            {
                continue;
            }

            NT_AIEventQuestCompleteStateServer(aiQuestController, isCompleted);
        }
    }

    /// <summary>
    /// FAILED is decided here, not by a timer: a null controller, a quest giver that is not an Npc,
    /// or a check that finds its target gone. NULL means not done yet, and every quest that is not
    /// ACTIVE reports NULL. Each type runs its checks in sequence and stops at the first one that
    /// does not return COMPLETED.
    /// </summary>
    public static AIQuestController.TASK_COMPLETE_STATE IsAIQuestControllerCompleted(AIQuestController aiQuestController)
    {
        if (aiQuestController == null)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;
        if (aiQuestController.State != AIQuestController.STATE.ACTIVE)
            return AIQuestController.TASK_COMPLETE_STATE.NULL;

        // Every check is made against the main quest taker's items and zones.
        int aiPlayerIDCompleteRequest = aiQuestController.GetMainQuestTaker();
        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        AIQuestController.TASK_COMPLETE_STATE isCompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL;
        if (questGiver == null)
        {
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;
        }
        if (aiQuestController.QuestType == QUEST_TYPE.GIVE_ITEMS)
        {
            // All required items must be available. The first short item ends the check with its
            // result.
            foreach (AIQuestInfoTypeItem aiQuestInfoTypeItem in aiQuestController.AIQuestInfoTypeItems)
            {
                isCompleteState = CheckGiveItems(aiQuestController, aiQuestInfoTypeItem, aiPlayerIDCompleteRequest);
                if (isCompleteState != AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
                    return isCompleteState;
            }
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        }

        else if (aiQuestController.QuestType == QUEST_TYPE.QUEST_ITEM_NEST)
        {
            // The nest must be cleared before it matters whether the quest item is back within
            // ItemRange of the quest giver.
            isCompleteState = CheckBuildComponentDestroyed(aiQuestController, aiPlayerIDCompleteRequest);
            if (isCompleteState != AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
                return isCompleteState;

            isCompleteState = CheckQuestItemBack(aiQuestController, questGiver.NpcStatusController.GetAimMiddlePosition(), aiQuestController.ItemRange, aiPlayerIDCompleteRequest);
            if (isCompleteState != AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
                return isCompleteState;
                        
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        }

        else if (aiQuestController.QuestType == QUEST_TYPE.GIVE_CREATURE_CORPSE)
        {
            // The creature must be dead, and then its corpse must lie near the quest giver.
            isCompleteState = CheckCreatureDead(aiQuestController, aiPlayerIDCompleteRequest);
            if (isCompleteState != AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
                return isCompleteState;

            isCompleteState = CheckCreatureInRange(aiQuestController, questGiver.NpcStatusController.GetAimMiddlePosition(), aiQuestController.ItemRange, aiPlayerIDCompleteRequest);
            if (isCompleteState != AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
                return isCompleteState;

            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        }

        else if (aiQuestController.QuestType == QUEST_TYPE.TRIGGER_EVENT)
        {
            isCompleteState = CheckEventTriggered(aiQuestController, aiPlayerIDCompleteRequest);
            if (isCompleteState != AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
                return isCompleteState;

            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        }

        else if (aiQuestController.QuestType == QUEST_TYPE.PROVIDE_PROTECTION)
        {            
            isCompleteState = CheckProvideProtection(aiQuestController, aiPlayerIDCompleteRequest);
            if (isCompleteState != AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
                return isCompleteState;            

            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        }

        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    static AIQuestController.TASK_COMPLETE_STATE CheckGiveItems(AIQuestController aiQuestController, AIQuestInfoTypeItem aIQuestInfoTypeItem, int aiPlayerID)
    {
        // Totals the player's terrain-zone items with this ID. Having fewer than Count gives NULL,
        // not FAILED, so a shortage never fails the quest.
        int itemCountAvailable = TerrainZoneItems.GetCountOfItemValuesTotal(aIQuestInfoTypeItem.ItemID, aiPlayerID);
        if (itemCountAvailable >= aIQuestInfoTypeItem.Count)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckCreatureDead(AIQuestController aiQuestController, int aiPlayerID)
    {
        // An empty creature list means the tracked creature was removed, for example through
        // TryMakeCreatureDestroyAction, which fails the task.
        if (aiQuestController.AIQuestCreatures.Count == 0)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;

        CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(aiQuestController.AIQuestCreatures[0]);
        if (creatureStatusController == null)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;

        if (creatureStatusController.IsDead())
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckCreatureInRange(AIQuestController aiQuestController, Vector3 position, float range, int aiPlayerID)
    {
        if (aiQuestController.AIQuestCreatures.Count == 0)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;

        CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(aiQuestController.AIQuestCreatures[0]);
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(aiQuestController.AIQuestCreatures[0]);
        if (creatureStatusController == null || moveController == null)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;

        // The corpse counts only when the creature is dead and its container sits in a
        // terrain-zone item slot.
        if (!creatureStatusController.IsDead())
            return AIQuestController.TASK_COMPLETE_STATE.NULL;
        if (moveController.MoveControllerAsItemInfo.LinkedItemContainer == null)
            return AIQuestController.TASK_COMPLETE_STATE.NULL;
        if (!moveController.MoveControllerAsItemInfo.LinkedItemContainer.IsLinkedToTerrainZoneItemSlot())
            return AIQuestController.TASK_COMPLETE_STATE.NULL;

        // Compares squared distances to avoid a square root. With range 10 the limit is 100, and a
        // corpse 8 units away gives 64, which completes.
        float distance = Vector3.SqrMagnitude(position - creatureStatusController.GetAimMiddlePosition());
        if (distance < range * range)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckBuildComponentDestroyed(AIQuestController aiQuestController, int aiPlayerID)
    {
        // A missing quest controller or an empty list of build components both count as a cleared
        // nest.
        AIControllerAnimalQuest aiControllerAnimalQuest = aiQuestController.GetAIControllerAnimalQuest();
        if (aiControllerAnimalQuest == null)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;

        List<BuildComponent> buildComponents = aiControllerAnimalQuest.AICItemsController.GetBuildComponentsSL();
        if (buildComponents.Count == 0)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;

        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckQuestItemBack(AIQuestController aiQuestController, Vector3 position, float range, int aiPlayerID)
    {
        // The quest item's link is at index 0. Without a link there is nothing to return, so the
        // quest fails.
        if (aiQuestController.AIQuestIconLinks.Count == 0)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;
        // While the item is carried, the link points at something other than a container, so the
        // task is simply not done yet.
        if (!(aiQuestController.AIQuestIconLinks[0].ReferencedObject is ItemContainer))
            return AIQuestController.TASK_COMPLETE_STATE.NULL;
        ItemContainer itemContainer = aiQuestController.AIQuestIconLinks[0].ReferencedObject as ItemContainer;

        if (!itemContainer.IsLinkedToTerrainZoneItemSlot())
            return AIQuestController.TASK_COMPLETE_STATE.NULL;

        // Same squared-distance test as the corpse check, measured to the container's transform.
        float distance = Vector3.SqrMagnitude(position - itemContainer.transform.position);
        if (distance < range * range)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckEventTriggered(AIQuestController aiQuestController, int aiPlayerID)
    {
        // Completes as soon as any one triggered event ID is among the IDs this quest needs.
        foreach (int aiEventID in aiQuestController.AIQuestAIEventsAlraedyTriggered)
        {
            if (aiQuestController.AIQuestAIEventsToTrigger.Contains(aiEventID))
            {
                return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
            }
        }
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckProvideProtection(AIQuestController aiQuestController, int aiPlayerID)
    {
        // Completes only when the finished attacks equal the total scheduled at creation. With 3
        // attacks, two finished give NULL and the third gives COMPLETED.
        if (aiQuestController.AIQuestInfoAttackEventsCompleted == aiQuestController.AIQuestInfoAttackEventsCount)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckAttackEventsWait(AIQuestController aiQuestController, int aiPlayerID)
    {
        // COMPLETED once no attack is left to schedule, even if spawned attacks are still running.
        if (aiQuestController.AIQuestInfoAttackEventsIDs.Count == 0)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    public static AIQuestController.TASK_COMPLETE_STATE CheckAttackEventsDefeat(AIQuestController aiQuestController, int aiPlayerID)
    {
        // Same count comparison as CheckProvideProtection.
        if (aiQuestController.AIQuestInfoAttackEventsCompleted == aiQuestController.AIQuestInfoAttackEventsCount)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }

    /// <summary>
    /// COMPLETED only when every NPC in the quest giver's group has a weapon equipped. A quest
    /// giver that is not an Npc, or one outside an AIControllerNpcGroup, gives FAILED.
    /// </summary>
    public static AIQuestController.TASK_COMPLETE_STATE CheckOptionalAllNpcsWeapons(AIQuestController aiQuestController, int aiPlayerID)
    {
        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (questGiver == null)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;

        AIControllerNpcGroup aiControllerNpcGroup = questGiver.AIController as AIControllerNpcGroup;
        if (aiControllerNpcGroup == null)
            return AIQuestController.TASK_COMPLETE_STATE.FAILED;
        int npcCount = aiControllerNpcGroup.Npcs.Count;

        int equipedNpcCount = 0;
        foreach (Npc npc in aiControllerNpcGroup.Npcs)
        {
            if (npc.NpcItemUseController.IsAnyWeaponEquiped())
                equipedNpcCount++;
        }

        if (npcCount == equipedNpcCount)
            return AIQuestController.TASK_COMPLETE_STATE.COMPLETED;

        return AIQuestController.TASK_COMPLETE_STATE.NULL;
    }
    #endregion
    #region NT FAIL
    private static void UpdateFailQuestsServer()
    {
        // CheckFailQuestServer destroys a failed controller, which removes it from
        // AIQuestControllers. Stepping the index back keeps the next controller, which shifted
        // into this slot, from being skipped.
        for(int i=0; i<AIQuestControllers.Count; i++)
        {
            AIQuestController aiQuestController = AIQuestControllers[i];
            
            bool isFailedAndRemoved = CheckFailQuestServer(aiQuestController);
            if (isFailedAndRemoved)
                i--;
        }
    }
    static bool CheckFailQuestServer(AIQuestController aiQuestController)
    {
        // On failure, the quest event and any invite event are removed first, then the failure is
        // applied and broadcast. Applying the failure locally is what takes the controller out of
        // the list.
        QUEST_FAIL_REASON questFailReason = CheckQuestFailedServer(aiQuestController);
        if (questFailReason != QUEST_FAIL_REASON.NULL)
        {
            AIEventManager.NT_TryAIEventRemoveServer(aiQuestController.AIEventID, AIEvent.REMOVE_REASON.FINISHED);
            AIEventManager.NT_TryAIEventRemoveServer(aiQuestController.AIEventIDMPInvite, AIEvent.REMOVE_REASON.FINISHED);
            NT_SendAIEventQuestCompleteServerFailed(aiQuestController, questFailReason);
            return true;
        }
        return false;
    }
    static QUEST_FAIL_REASON CheckQuestFailedServer(AIQuestController aiQuestController)
    {
        // Checks run in priority order: a failure flagged elsewhere, then a dead or destroyed
        // quest giver, then the timers, and last the task checks.
        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (aiQuestController.IsFailed)
            return QUEST_FAIL_REASON.FAILED_BY_OTHER;
        if (questGiver == null || questGiver.NpcStatusController.IsDestroyed || questGiver.NpcStatusController.IsDead())
            return QUEST_FAIL_REASON.QUEST_GIVER_DEAD;
        // An active quest times out on its own expiry timer. A quest that is still INACTIVE or in
        // MP_INVITE instead times out on the quest giver's accept timer.
        if (aiQuestController.State == AIQuestController.STATE.ACTIVE)
        {
            if (aiQuestController.NTTimerExpire.IsFinished())
                return QUEST_FAIL_REASON.TIMEOUT;
        }
        else
        {            
            if (questGiver.NpcQuestController.NTTimerQuestAppect.IsFinished())
                return QUEST_FAIL_REASON.ACCEPT_TIMEOUT;
        }
        // Only a task that reports FAILED ends the quest. NULL just means it is not done yet.
        AIQuestController.TASK_COMPLETE_STATE isCompleteState = IsAIQuestControllerCompleted(aiQuestController);
        if (isCompleteState == AIQuestController.TASK_COMPLETE_STATE.FAILED)
            return QUEST_FAIL_REASON.TASK_FAILED;
        return QUEST_FAIL_REASON.NULL;
    }

    public static void RemoveAllQuestOfAIControllerInstant(AIControllerNpcGroup aiController, QUEST_FAIL_REASON questFailReason, long timeStamp)
    {
        // Every NPC of the group loses all its quests at once.
        foreach (Npc npc in aiController.Npcs)
            RemoveAllQuestsOfNpc(npc, questFailReason, timeStamp);
    }

    public static void RemoveAllQuestsOfNpc(Npc npc, QUEST_FAIL_REASON questFailReason, long timeStamp)
    {
        // Iterating a copy keeps the loop valid even if the calls inside change the NPC's option
        // list. The real list is cleared in one step afterwards.
        List<NpcQuestOption> copyPerson = new List<NpcQuestOption>(npc.NpcQuestController.NpcQuestOptions);
        isMakeFailSoundInstant = false;
        foreach (NpcQuestOption npcQuestOption in copyPerson)
        {
            // Options whose controller no longer exists are skipped.
            AIQuestController aIQuestController = GetAIQuestControllerByID(npcQuestOption.AIQuestControllerID);
            if (aIQuestController == null)
                continue;

            // Uses the instant removal path with the caller's timestamp instead of the server
            // request path, for both the quest event and any invite event.
            AIEventManager.NT_TryAIEventRemoveInstant(aIQuestController.AIEventID, AIEvent.REMOVE_REASON.FINISHED, timeStamp);
            AIEventManager.NT_TryAIEventRemoveInstant(aIQuestController.AIEventIDMPInvite, AIEvent.REMOVE_REASON.FINISHED, timeStamp);
            AIEventQuestRemoveInstant(aIQuestController, QUEST_FAIL_REASON.EVENT_OVER, timeStamp);
        }
        if(isMakeFailSoundInstant)
            AudioKeys.Play("aui_aievent_default_failed00");

        npc.NpcQuestController.NpcQuestOptions.Clear();
        npc.UpdateUI();
    }

    /// <summary>
    /// The quest giver is read before the controller is destroyed. The controller object stays
    /// usable after leaving the registry, so its takers and state can still pick the log message.
    /// </summary>
    static void AIEventQuestRemoveInstant(AIQuestController aiQuestController, QUEST_FAIL_REASON questFailReason, long timeStamp)
    {
        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        DestroyAIQuestController(aiQuestController);

        Log.Writeln(Log.INFO, "Quest Failed: " + questFailReason.ToString());
        // Only quests the local player had taken and that had left INACTIVE produce a message and
        // request the batch sound.
        if (aiQuestController.QuestTakers.Contains(NTSettings.MAIN_OWNER_ID) && aiQuestController.State != AIQuestController.STATE.INACTIVE)
        {
            isMakeFailSoundInstant = true;
            if(questFailReason == QUEST_FAIL_REASON.TIMEOUT)
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_timeout"), true, MainManager.Constants.COLOR_LM_RED));
            else
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_failed"), true, MainManager.Constants.COLOR_LM_RED));
        }
    }

    public static void UpdateAIQuestManagerClient()
    {

    }
    #endregion
    #region SAVE + LOAD
    public static void ReInitStartBeforeNewGame()
    {
        // Only the controller counter is reset here. Nothing else in the registry is touched.
        AIQUEST_ID = 1024;
    }

    public static void DestroyAll()
    {
        // Clears both registries and the pending flag, so no stale request blocks the first action
        // of a new session.
        AIQuestControllers.Clear();
        AIQuestItemIconLinks.Clear();
        AIQUEST_ID = 1024;
        SetWFSA(false);
    }

    public static void Load(SaveAIQuestManager save)
    {
        // The counters are restored before anything is created, so later quests and links continue
        // the saved numbering without reusing IDs.
        AIQUEST_ID = save.AIQUEST_ID;
        AIQUEST_ITEM_ID = save.AIQUEST_ITEM_ID;

        foreach(SaveAIQuestController saveAIQuestController in save.SaveAIQuestControllers)
        {
            AIQuestController aiQuestController = new AIQuestController();
            aiQuestController.Load(saveAIQuestController);
            AIQuestControllers.Add(aiQuestController);
        }
        foreach (SaveAIQuestItemIconLink saveAIQuestItemIconLink in save.SaveAIQuestItemIconLinks)
        {
            AIQuestItemIconLink aiQuestItemIconLink = new AIQuestItemIconLink();
            aiQuestItemIconLink.Load(saveAIQuestItemIconLink);
            AIQuestItemIconLinks.Add(aiQuestItemIconLink);
        }
        // Runs after both lists are loaded. It relinks icon links to creatures that were loaded
        // with their controllers.
        foreach (AIQuestController aiQuestController in AIQuestControllers)
            LinkAIQuestControllerAfterLoad(aiQuestController);
    }

    public static SaveAIQuestManager Save()
    {
        // Writes the counters, then every controller and every link. Load reads them back in the
        // same order.
        SaveAIQuestManager save = new SaveAIQuestManager();
        save.AIQUEST_ID = AIQUEST_ID;
        save.AIQUEST_ITEM_ID = AIQUEST_ITEM_ID;


        foreach (AIQuestController aiQuestController in AIQuestControllers)
        {
            save.SaveAIQuestControllers.Add(aiQuestController.Save());
        }

        foreach (AIQuestItemIconLink aiQuestItemIconLink in AIQuestItemIconLinks)
        {
            save.SaveAIQuestItemIconLinks.Add(aiQuestItemIconLink.Save());
        }

        return save;
    }
    #endregion
    #region NT ECOMPLETE SERVER
    /// <summary>
    /// Applied on the server, then sent. The receiver relies on the quest event existing, which
    /// UpdateCompleteQuestsServer has just confirmed.
    /// </summary>
    public static void NT_AIEventQuestCompleteStateServer(AIQuestController aiQuestController, bool isCompleted)
    {
        NTS_AIEventQuestCompleteState nts = new NTS_AIEventQuestCompleteState()
        {
            AIQuestControllerID = aiQuestController.ID,
            IsCompleted = isCompleted,
        };

        NT_AIEventQuestCompleteState(nts);
        NetworkAIEventManager.SendAIEventQuestCompleteStateServer(nts);
    }

    public static void NT_AIEventQuestCompleteStateClient(NTS_AIEventQuestCompleteState nts)
    {
        NT_AIEventQuestCompleteState(nts);
    }

    /// <summary>
    /// The first success, from a NULL state, marks the UI slot and notifies the takers, with sound
    /// and log only for a local taker. Later flips between COMPLETED and WAS_COMPLETED only change
    /// the state and the slot's look, with no sound.
    /// </summary>
    static void NT_AIEventQuestCompleteState(NTS_AIEventQuestCompleteState nts)
    {
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);
        AIEventQuest aiEvent = AIEventManager.GetAIEventByID(aiQuestController.AIEventID) as AIEventQuest;
        bool isCompleted = nts.IsCompleted;

        if(isCompleted && aiQuestController.CompleteState == AIQuestController.COMPLETE_STATE.NULL)
        {
            aiEvent.UIEventSlot.SetQuestSucess();
            aiQuestController.CompleteState = AIQuestController.COMPLETE_STATE.COMPLETED;
            if (aiQuestController.QuestTakers.Contains(NTSettings.MAIN_OWNER_ID))
            {
                AIEventManager.UIAIEventOwnerSeenActionClient(aiEvent);
                AudioKeys.Play("aui_aievent_quest_success00");
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_tasks_completed"), true, MainManager.Constants.COLOR_LM_GREEN));
            }
        }
        else
        {
            if (isCompleted)
            {
                aiQuestController.CompleteState = AIQuestController.COMPLETE_STATE.COMPLETED;
                aiEvent.UIEventSlot.SetQuestSucess();
            }
            else
            {
                aiQuestController.CompleteState = AIQuestController.COMPLETE_STATE.WAS_COMPLETED;
                aiEvent.UIEventSlot.SetQuestWasSuccess();
            }
        }
    }
    #endregion
    #region NT COMPLETE CLIENT

    /// <summary>
    /// Asks the server to hand in or cancel the quest. Handing in is sent only once the task has
    /// been reported COMPLETED. A cancel is always sent, subject only to the pending flag.
    /// </summary>
    public static void NT_SendAIEventQuestCompleteClient(AIQuestController aiQuestController, bool isCancelQuest)
    {
        if (aiQuestController == null)
            return;
        if(!isCancelQuest)
            if(aiQuestController.CompleteState != AIQuestController.COMPLETE_STATE.COMPLETED)
                return;
        if (IsWFSA())
            return;
        SetWFSA(true);
        NTS_AIEventQuestComplete nts = new NTS_AIEventQuestComplete()
        {
            AIQuestControllerID = aiQuestController.ID,
            IsCancelQuest = isCancelQuest,
        };
        NetworkAIEventManager.SendAIEventQuestCompleteClient(nts);
    }

    /// <summary>
    /// Same request as NT_SendAIEventQuestCompleteClient, without the completion check, for turning
    /// a quest down.
    /// </summary>
    public static void NT_SendAIEventQuestRejectClient(AIQuestController aiQuestController, bool isCancelQuest)
    {
        if (aiQuestController == null)
            return;
        if (IsWFSA())
            return;
        SetWFSA(true);

        NTS_AIEventQuestComplete nts = new NTS_AIEventQuestComplete()
        {
            AIQuestControllerID = aiQuestController.ID,
            IsCancelQuest = isCancelQuest,
        };
        NetworkAIEventManager.SendAIEventQuestCompleteClient(nts);
    }

    #endregion

    #region NT COMPLETE SERVER
    public static void NT_AIEventQuestCompleteServer(NTS_AIEventQuestComplete nts, int aiPlayerID)
    {
        // The main owner's request has reached the server, so its pending flag is released before
        // any validation can return early.
        if(aiPlayerID == NTSettings.MAIN_OWNER_ID)
            SetWFSA(false);
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);
        if (aiQuestController == null)
        {
            // With no controller, the invalid reply carries -1 as the quest ID.
            NT_SendAIEventQuestCompleteServerInvalid(aiQuestController, aiPlayerID, QUEST_COMPLETE_INVALID.NOT_EXISTING);
            return;
        }
        if (!aiQuestController.QuestTakers.Contains(aiPlayerID))
        {
            NT_SendAIEventQuestCompleteServerInvalid(aiQuestController, aiPlayerID, QUEST_COMPLETE_INVALID.NOT_QUESTTAKER);
            return;
        }
        // A cancel by any taker removes both events and ends the quest for everyone with the
        // cancel message.
        if(nts.IsCancelQuest)
        {
            AIEventManager.NT_TryAIEventRemoveServer(aiQuestController.AIEventIDMPInvite, AIEvent.REMOVE_REASON.FINISHED);
            AIEventManager.NT_TryAIEventRemoveServer(aiQuestController.AIEventID, AIEvent.REMOVE_REASON.FINISHED);
            NT_SendAIEventQuestCompleteServerCancel(aiQuestController, aiPlayerID);
            return;
        }

        // Completion is checked again on the server rather than trusting the client's COMPLETED
        // state, because items or positions may have changed since.
        bool isCompleted = IsAIQuestControllerCompleted(aiQuestController) == AIQuestController.TASK_COMPLETE_STATE.COMPLETED;
        if(!isCompleted)
        {
            NT_SendAIEventQuestCompleteServerInvalid(aiQuestController, aiPlayerID, QUEST_COMPLETE_INVALID.NOT_COMPLETED);
            return;
        }
        QUEST_COMPLETE_INVALID questCompleteInvalid = QUEST_COMPLETE_INVALID.VALID;
        // Task items are taken before rewards are paid. If taking fails, no reward is spawned.
        questCompleteInvalid = CompleteQuestTasks(aiQuestController);
        if(questCompleteInvalid != QUEST_COMPLETE_INVALID.VALID)
        {
            NT_SendAIEventQuestCompleteServerInvalid(aiQuestController, aiPlayerID, questCompleteInvalid);
            return;
        }
        questCompleteInvalid = CompleteQuestReward(aiQuestController);
        if (questCompleteInvalid != QUEST_COMPLETE_INVALID.VALID)
        {
            NT_SendAIEventQuestCompleteServerInvalid(aiQuestController, aiPlayerID, questCompleteInvalid);
            return;
        }

        // Only after tasks and rewards succeed is the quest event removed and completion
        // broadcast. Completion destroys the controller, but this method still holds the
        // reference, so CompleteQuestRewardAfter can read the quest giver.
        AIEventManager.NT_TryAIEventRemoveServer(aiQuestController.AIEventID, AIEvent.REMOVE_REASON.FINISHED);
        NT_SendAIEventQuestCompleteServer(aiQuestController, aiPlayerID);
        questCompleteInvalid = CompleteQuestRewardAfter(aiQuestController);
    }

    /// <summary>
    /// Takes what the quest asked for. GIVE_ITEMS first gathers containers for every required item
    /// and removes nothing until all are found, so a short item leaves the player's stock
    /// untouched. Corpse, event and protection quests have nothing to take.
    /// </summary>
    static QUEST_COMPLETE_INVALID CompleteQuestTasks(AIQuestController aiQuestController)
    {
        itemContainerDestroyStructs.Clear();
        itemContainerDestroyStructsCurrency.Clear();
        itemContainerSpawnStructs.Clear();
        itemUnitsToSpawn.Clear();

        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (aiQuestController.QuestType == QUEST_TYPE.GIVE_ITEMS)
        {
            if (questGiver == null)
                return QUEST_COMPLETE_INVALID.QUESTGIVER_INVALID;
            int aiPlayerIDQuestTaker = aiQuestController.GetMainQuestTaker();
            //take
            foreach (AIQuestInfoTypeItem aiQuestInfoTypeItem in aiQuestController.AIQuestInfoTypeItems)
            {
                ItemResource itemResource = ItemDataBase.GetItemByID<ItemResource>(aiQuestInfoTypeItem.ItemID);
                ItemContainerDestroyStruct itemContainerDestroyStruct = new ItemContainerDestroyStruct();
                itemContainerDestroyStruct.RemoveCount = aiQuestInfoTypeItem.Count;
                // Fills the struct's container list for Count units from the main taker's zones
                // and reports whether enough were found.
                bool isEnoughOfItemFound = ItemContainerManager.GetItemContainersZoneRemove(itemContainerDestroyStruct.ItemContainers, itemResource, 0, aiQuestInfoTypeItem.Count, aiPlayerIDQuestTaker);
                if (!isEnoughOfItemFound)
                    return QUEST_COMPLETE_INVALID.QUEST_NO_ITEMS_YOU;

                itemContainerDestroyStructs.Add(itemContainerDestroyStruct);
            }
            if (itemContainerDestroyStructsCurrency.Count != 0)
                ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsCurrency, ItemCreator.DESTROY_TYPE.REMOVED);
            if (itemContainerDestroyStructs.Count != 0)
                ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructs, ItemCreator.DESTROY_TYPE.REMOVED);

            return QUEST_COMPLETE_INVALID.VALID;
        }
        else if(aiQuestController.QuestType == QUEST_TYPE.QUEST_ITEM_NEST)
        {
            // Every linked quest item must now be a container on the ground. Each one is
            // destroyed. A link that points at anything else gives QUEST_NO_ITEMS_YOU.
            foreach (AIQuestItemIconLink aiQuestItemIconLink in aiQuestController.AIQuestIconLinks)
            {
                ItemContainer itemContainer = aiQuestItemIconLink.ReferencedObject as ItemContainer;
                if (itemContainer == null)
                    return QUEST_COMPLETE_INVALID.QUEST_NO_ITEMS_YOU;
                ItemCreator.DestroyItemContainerServer(itemContainer, ItemCreator.DESTROY_TYPE.NULL);
            }

            return QUEST_COMPLETE_INVALID.VALID;
        }
        else if(aiQuestController.QuestType == QUEST_TYPE.GIVE_CREATURE_CORPSE)
        {
        }
        else if (aiQuestController.QuestType == QUEST_TYPE.TRIGGER_EVENT)
        {
        }
        else if (aiQuestController.QuestType == QUEST_TYPE.PROVIDE_PROTECTION)
        {
        }
        else
            return QUEST_COMPLETE_INVALID.QUEST_UNKNOWN;

        return QUEST_COMPLETE_INVALID.VALID;
    }

    static QUEST_COMPLETE_INVALID CompleteQuestReward(AIQuestController aiQuestController)
    {
        itemContainerDestroyStructs.Clear();
        itemContainerDestroyStructsCurrency.Clear();
        itemContainerSpawnStructs.Clear();
        itemUnitsToSpawn.Clear();

        // Pays the reward. CURRENCY and CURRENCY_AND_NEWCOLONIST pay each taker; ITEMS pays only
        // the main taker.
        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (aiQuestController.RewardType == REWARD_TYPE.CURRENCY)
        {
            if (questGiver == null)
                return QUEST_COMPLETE_INVALID.QUESTGIVER_INVALID;

            for(int i=0; i<aiQuestController.QuestTakers.Count; i++)
            {
                // Each taker's share is the base amount times GetMPRewardCurrencyFactor for that
                // taker's index, truncated to an int.
                int currencyCount = (int)(aiQuestController.CurrencyCount * aiQuestController.GetMPRewardCurrencyFactor(i));
                int aiPlayerIDQuestTaker = aiQuestController.QuestTakers[i];
                // The main taker's currency is placed in trade zones within 25 units of the quest
                // giver, other takers' within 200.
                float distance = aiPlayerIDQuestTaker == aiQuestController.GetMainQuestTaker() ? 25f : 200f;
                //earn currency
                ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY), currencyCount);
                itemUnitsToSpawn.Add(itemUnitResource);
                // Puts the units into that player's trade zones near the quest giver. If spawn
                // structs result they are spawned, and if units are still listed they are spawned
                // on the quest giver's terrain block.
                ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructs, itemUnitsToSpawn, questGiver.transform.position, distance, aiPlayerIDQuestTaker);
                if (itemContainerSpawnStructs.Count != 0)
                    ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructs, aiPlayerIDQuestTaker);
                if (itemUnitsToSpawn.Count != 0)
                    ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, questGiver.NpcMoveController.GetCurrentTerrainBlock(), aiPlayerIDQuestTaker, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
            }

            return QUEST_COMPLETE_INVALID.VALID;
        }
        else if (aiQuestController.RewardType == REWARD_TYPE.ITEMS)
        {
            if (questGiver == null)
                return QUEST_COMPLETE_INVALID.QUESTGIVER_INVALID;
            int aiPlayerIDQuestTaker = aiQuestController.GetMainQuestTaker();

            // Every reward item entry becomes one unit batch. All of them are placed together for
            // the main taker within 25 units.
            foreach (AIQuestInfoRewardItem aiQuestInfoRewardItem in aiQuestController.AIQuestInfoRewardItems)
            {
                //earn items
                ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(aiQuestInfoRewardItem.ItemID), aiQuestInfoRewardItem.Count);
                itemUnitsToSpawn.Add(itemUnitResource);
            }
            ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructs, itemUnitsToSpawn, questGiver.transform.position, 25f, aiPlayerIDQuestTaker);
            if (itemContainerSpawnStructs.Count != 0)
                ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructs, aiPlayerIDQuestTaker);
            if (itemUnitsToSpawn.Count != 0)
                ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, questGiver.NpcMoveController.GetCurrentTerrainBlock(), aiPlayerIDQuestTaker, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);

            return QUEST_COMPLETE_INVALID.VALID;
        }
        else if (aiQuestController.RewardType == REWARD_TYPE.CURRENCY_AND_NEWCOLONIST)
        {
            if (questGiver == null)
                return QUEST_COMPLETE_INVALID.QUESTGIVER_INVALID;

            for (int i = 0; i < aiQuestController.QuestTakers.Count; i++)
            {
                int currencyCount = (int)(aiQuestController.CurrencyCount * aiQuestController.GetMPRewardCurrencyFactor(i));
                // The optional bonus, scaled by how many of the group's NPCs have a weapon
                // equipped, is added to every taker's share.
                currencyCount += GetAIQuestControllerCurrencyOptionalCount(aiQuestController);
                int aiPlayerIDQuestTaker = aiQuestController.QuestTakers[i];
                float distance = aiPlayerIDQuestTaker == aiQuestController.GetMainQuestTaker() ? 25f : 200f;
                //earn currency
                ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY), currencyCount);
                itemUnitsToSpawn.Add(itemUnitResource);
                ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructs, itemUnitsToSpawn, questGiver.transform.position, distance, aiPlayerIDQuestTaker);
                if (itemContainerSpawnStructs.Count != 0)
                    ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructs, aiPlayerIDQuestTaker);
                if (itemUnitsToSpawn.Count != 0)
                    ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, questGiver.NpcMoveController.GetCurrentTerrainBlock(), aiPlayerIDQuestTaker, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
            }

            return QUEST_COMPLETE_INVALID.VALID;
        }
        else
            return QUEST_COMPLETE_INVALID.REWARD_UNKNOWN;
    }

    /// <summary>
    /// Runs after completion has been broadcast. For CURRENCY_AND_NEWCOLONIST it files a colonist
    /// join request and reassigns the quest giver NPC to the main taker as a quest member, then
    /// ends the group's own event when there is one.
    /// </summary>
    static QUEST_COMPLETE_INVALID CompleteQuestRewardAfter(AIQuestController aiQuestController)
    {
        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (aiQuestController.RewardType == REWARD_TYPE.CURRENCY_AND_NEWCOLONIST)
        {
            AIControllerNpcGroup aiControllerNpcGroup = questGiver.AIController as AIControllerNpcGroup;          
            AIFactionManager.TryAddFRColonistRequestJoinServer(aiControllerNpcGroup.GetAIPlayerIDThis(), aiQuestController.GetMainQuestTaker());
            List<Npc> npcsAdded = new List<Npc>();
            npcsAdded.Add(aiQuestController.QuestGiver as Npc);
            AINpcManager.NT_AIReAssignNpcsOwnerServer(null, npcsAdded, aiQuestController.GetMainQuestTaker(), AINpcManager.ASSIGN_TYPE.QUEST_MEMBER, AINpcManager.SCHEDULE_TYPE.MAIN_PLAYER);
            if (aiControllerNpcGroup != null)
                AIEventManager.NT_TryAIEventRemoveServer(aiControllerNpcGroup.EventID, AIEvent.REMOVE_REASON.SUCCESSES);
            return QUEST_COMPLETE_INVALID.VALID;
        }
        else
            return QUEST_COMPLETE_INVALID.REWARD_UNKNOWN;
    }

    /// <summary>
    /// Applies completion locally, sends it, and records the completion in the faction relation
    /// between the quest giver's AI player and each accepted taker.
    /// </summary>
    static void NT_SendAIEventQuestCompleteServer(AIQuestController aiQuestController, int aiPlayerIDRequest)
    {
        NTS_AIEventQuestComplete nts = new NTS_AIEventQuestComplete()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = aiQuestController.ID,
            AIPlayerIDRequest = aiPlayerIDRequest,
        };

        NT_AIEventQuestComplete(nts);
        NetworkAIEventManager.SendAIEventQuestCompleteServer(nts);
        AIFactionManager.AddFRQuestCompletedServer(aiQuestController.GetAIPlayerQuestGiverID(), aiQuestController.QuestTakersAccepted);
    }

    /// <summary>
    /// Every invalid hand-in with a known controller is also recorded as a failed quest in faction
    /// relations, not just logged.
    /// </summary>
    static void NT_SendAIEventQuestCompleteServerInvalid(AIQuestController aiQuestController, int aiPlayerIDRequest, QUEST_COMPLETE_INVALID questCompleteInvalid)
    {
        NTS_AIEventQuestComplete nts = new NTS_AIEventQuestComplete()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = (aiQuestController == null) ? -1 : aiQuestController.ID,
            AIPlayerIDRequest = aiPlayerIDRequest,
            IsInvalid = (int)questCompleteInvalid,
        };

        NT_AIEventQuestCompleteInvalid(nts);
        NetworkAIEventManager.SendAIEventQuestCompleteServer(nts);
        if (aiQuestController != null)
            AIFactionManager.AddFRQuestFailedServer(aiQuestController.GetAIPlayerQuestGiverID(), aiQuestController.QuestTakersAccepted);
    }

    /// <summary>
    /// A cancel counts as a failed quest in faction relations.
    /// </summary>
    static void NT_SendAIEventQuestCompleteServerCancel(AIQuestController aiQuestController, int aiPlayerIDRequest)
    {
        NTS_AIEventQuestComplete nts = new NTS_AIEventQuestComplete()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = aiQuestController.ID,
            AIPlayerIDRequest = aiPlayerIDRequest,
            IsCancelQuest = true,
        };

        NT_AIEventQuestCompleteCancel(nts);
        NetworkAIEventManager.SendAIEventQuestCompleteServer(nts);
        AIFactionManager.AddFRQuestFailedServer(aiQuestController.GetAIPlayerQuestGiverID(), aiQuestController.QuestTakersAccepted);
    }

    /// <summary>
    /// The failure comes from the server's own checks, not from a player request. AIPlayerIDRequest
    /// carries -2 in this case.
    /// </summary>
    static void NT_SendAIEventQuestCompleteServerFailed(AIQuestController aiQuestController, QUEST_FAIL_REASON questFailReason)
    {
        NTS_AIEventQuestComplete nts = new NTS_AIEventQuestComplete()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIQuestControllerID = aiQuestController.ID,
            AIPlayerIDRequest = -2,
            IsFailQuest = true,
            QuestFailReason = (byte)questFailReason,
        };

        NT_AIEventQuestCompleteFailed(nts);

        NetworkAIEventManager.SendAIEventQuestCompleteServer(nts);
        AIFactionManager.AddFRQuestFailedServer(aiQuestController.GetAIPlayerQuestGiverID(), aiQuestController.QuestTakersAccepted);
    }


    /// <summary>
    /// Client dispatch in priority order: invalid, cancel, fail, normal completion. The pending
    /// flag clears only for the main owner's own request.
    /// </summary>
    public static void NT_AIEventQuestCompleteClient(NTS_AIEventQuestComplete nts)
    {
        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
            SetWFSA(false);
        if (nts.IsInvalid != (int)QUEST_COMPLETE_INVALID.VALID)
        {
            NT_AIEventQuestCompleteInvalid(nts);
        }
        else if (nts.IsCancelQuest)
        {
            NT_AIEventQuestCompleteCancel(nts);
        }
        else if (nts.IsFailQuest)
        {
            NT_AIEventQuestCompleteFailed(nts);
        }
        else
            NT_AIEventQuestComplete(nts);        
    }

    /// <summary>
    /// Removes the quest from its giver's offer list, refreshes the giver's UI and destroys the
    /// controller. The taker list is read afterwards from the object still held here.
    /// </summary>
    static void NT_AIEventQuestComplete(NTS_AIEventQuestComplete nts)
    {
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);

        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (questGiver != null)
        {
            questGiver.NpcQuestController.RemoveNpcQuestOption(aiQuestController.ID);
            questGiver.UpdateUI();
        }
        DestroyAIQuestController(aiQuestController);
        if (aiQuestController.QuestTakers.Contains(NTSettings.MAIN_OWNER_ID))
        {
            AudioKeys.Play("aui_aievent_quest_complete00");
            LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_completed"), true, MainManager.Constants.COLOR_LM_GREEN));
        }
    }

    static void NT_AIEventQuestCompleteInvalid(NTS_AIEventQuestComplete nts)
    {
        Log.Writeln(Log.ERROR, "Quest Complete Action Invalid: " + ((QUEST_COMPLETE_INVALID)nts.IsInvalid).ToString());
    }

    /// <summary>
    /// Same teardown as completion, with the cancel sound and message for a local taker.
    /// </summary>
    static void NT_AIEventQuestCompleteCancel(NTS_AIEventQuestComplete nts)
    {
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);

        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (questGiver != null)
        {
            questGiver.NpcQuestController.RemoveNpcQuestOption(aiQuestController.ID);
            questGiver.UpdateUI();
        }
        DestroyAIQuestController(aiQuestController);
        if (aiQuestController.QuestTakers.Contains(NTSettings.MAIN_OWNER_ID))
        {
            AudioKeys.Play("aui_aievent_default_failed00");
            LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_canceled"), true, MainManager.Constants.COLOR_LM_RED));
        }
    }

    /// <summary>
    /// Same teardown. The message shows only if the local player had taken the quest and it had
    /// left INACTIVE, so an offer that expires unanswered stays silent.
    /// </summary>
    static void NT_AIEventQuestCompleteFailed(NTS_AIEventQuestComplete nts)
    {
        AIQuestController aiQuestController = GetAIQuestControllerByID(nts.AIQuestControllerID);
        QUEST_FAIL_REASON questFailReason = (QUEST_FAIL_REASON)nts.QuestFailReason;

        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (questGiver != null)
        {
            questGiver.NpcQuestController.RemoveNpcQuestOption(aiQuestController.ID);
            questGiver.UpdateUI();
        }
        DestroyAIQuestController(aiQuestController);

        Log.Writeln(Log.INFO, "Quest Failed: " + questFailReason.ToString());
        if (aiQuestController.QuestTakers.Contains(NTSettings.MAIN_OWNER_ID) && aiQuestController.State != AIQuestController.STATE.INACTIVE)
        {
            AudioKeys.Play("aui_aievent_default_failed00");
            if (questFailReason == QUEST_FAIL_REASON.TIMEOUT)
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_timeout"), true, MainManager.Constants.COLOR_LM_RED));
            else
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_quest_failed"), true, MainManager.Constants.COLOR_LM_RED));
        }
    }
    #endregion
    #region EQUIP QUEST WEAPONS
    /// <summary>
    /// Runs the single-player check for each ID. Only the local player's ID can pass it.
    /// </summary>
    public static void TryResetAllItemContainersQuestMarkedClient(List<int> aiPlayerIDs)
    {
        foreach (int aiPlayerID in aiPlayerIDs)
            TryResetAllItemContainersQuestMarkedClient(aiPlayerID);
    }

    /// <summary>
    /// Resets quest-marked containers back to normal only for the local player, and only when no
    /// remaining quest with marked weapons active still lists the player as an accepted taker.
    /// </summary>
    public static void TryResetAllItemContainersQuestMarkedClient(int aiPlayerID)
    {
        if (NTSettings.MAIN_OWNER_ID != aiPlayerID)
            return;

        // DestroyAIQuestController calls this after removing its controller, so the ending quest
        // no longer blocks the reset.
        bool isMarkedActive = true;
        foreach (AIQuestController aiQuestController in AIQuestControllers)
            if (aiQuestController.IsEquipQuestMarkedWeaponsActive() && aiQuestController.QuestTakersAccepted.Contains(aiPlayerID))
                isMarkedActive = false;
        
        if(!isMarkedActive)
            return;

        ItemFunctions.NTChangeItemContainerTransportTypeQuestMarkedClient(aiPlayerID);

    }    

    /// <summary>
    /// A container can be quest-marked only if it holds a weapon or ammo and its owner is an
    /// accepted taker of a quest with marked weapons active.
    /// </summary>
    public static bool CheckItemContainerQuestMarkAllowed(ItemContainer itemContainer)
    {
        if (itemContainer == null || itemContainer.ItemSlot.ItemUnit.IsNull() || (!ItemFunctions.IsItemTypeWeapon(itemContainer.ItemSlot.ItemUnit.Item) && !ItemFunctions.IsItemTypeAmmo(itemContainer.ItemSlot.ItemUnit.Item)))
            return false;

        foreach(AIQuestController aiQuestController in AIQuestControllers)
        {
            if (aiQuestController.IsEquipQuestMarkedWeaponsActive() && aiQuestController.QuestTakersAccepted.Contains(itemContainer.NTIdentity.OwnerID))
                return true;
        }
        return false;
    }

    /// <summary>
    /// An NPC may equip quest weapons when any NPC of its group offers a quest that has marked
    /// weapons active.
    /// </summary>
    public static bool IsNpcWeaponEquipAllowed(Npc npc)
    {
        if (npc == null || npc.AIController == null)
            return false;
        AIControllerNpcGroup aiController = npc.AIController as AIControllerNpcGroup;
        if (aiController == null)
            return false;

        foreach(Npc aiNpc in aiController.Npcs)
        {
            foreach(NpcQuestOption npcQuestOption in aiNpc.NpcQuestController.NpcQuestOptions)
            {
                AIQuestController aiQuestController = GetAIQuestControllerByID(npcQuestOption.AIQuestControllerID);
                if (aiQuestController != null && aiQuestController.IsEquipQuestMarkedWeaponsActive())
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a copy of the accepted takers of the first group quest that allows eating players'
    /// food. The copy lets callers keep it after the quest ends. Null means no such quest.
    /// </summary>
    public static List<int> IsNpcConsumeFoodAllowed(Npc npc)
    {
        if (npc == null || npc.AIController == null)
            return null;
        AIControllerNpcGroup aiController = npc.AIController as AIControllerNpcGroup;
        if (aiController == null)
            return null;

        foreach (Npc aiNpc in aiController.Npcs)
        {
            foreach (NpcQuestOption npcQuestOption in aiNpc.NpcQuestController.NpcQuestOptions)
            {
                AIQuestController aiQuestController = GetAIQuestControllerByID(npcQuestOption.AIQuestControllerID);
                if (aiQuestController != null && aiQuestController.IsConsumeFoodOfAIPlayersActive())
                {
                    return new List<int>(aiQuestController.QuestTakersAccepted);
                }
            }
        }

        return null;
    }
    #endregion

    #region QUEST CREATION
    /// <summary>
    /// Scales the optional currency by the share of the group's NPCs that have a weapon equipped.
    /// With 2 of 4 armed and an optional amount of 100, the factor is 0.5 and the result is 50.
    /// </summary>
    public static int GetAIQuestControllerCurrencyOptionalCount(AIQuestController aiQuestController)
    {
        Npc questGiver = (aiQuestController.QuestGiver as Npc);
        if (questGiver == null)
            return 0;

        AIControllerNpcGroup aiControllerNpcGroup = questGiver.AIController as AIControllerNpcGroup;
        if (aiControllerNpcGroup == null)
            return 0;

        int npcCount = aiControllerNpcGroup.Npcs.Count;

        int equipedNpcCount = 0;
        foreach (Npc npc in aiControllerNpcGroup.Npcs)
        {
            if (npc.NpcItemUseController.IsAnyWeaponEquiped())
                equipedNpcCount++;
        }
        float equipedNpcCountFactor = (float)equipedNpcCount / (float)npcCount;

        return (int)(aiQuestController.CurrencyCountOptional * equipedNpcCountFactor);
    }
    #endregion

    #region AIQUEST CONTROLLER CREATION
    /// <summary>
    /// Builds an INACTIVE quest offered to aiPlayerIDTarget and registers it. Values from aiORInfo
    /// override those from aiInfo where set. The target is added before the creation steps, which
    /// call GetMainQuestTaker.
    /// </summary>
    public static AIQuestController CreateAIQuestController(AIQuestInfo aiInfo, AINpcGroupQuestOverrideValues aiORInfo, object questGiver, int seed, int aiPlayerIDTarget)
    {
        if (aiInfo == null)
            return null;

        AIQuestController aiQuestController = new AIQuestController();
        // Post-increment: a quest created with the counter at 1024 gets 1024, and the counter
        // moves to 1025.
        aiQuestController.ID = AIQUEST_ID++;
        aiQuestController.QuestGiver = questGiver;
        aiQuestController.Seed = seed;
        aiQuestController.QuestTakers.Add(aiPlayerIDTarget);

        //BASE
        CreateAIQuestControllerBase(aiQuestController, aiInfo, aiORInfo);

        //QUEST INFO
        CreateAIQuestControllerQuest(aiQuestController, aiInfo, aiORInfo);

        //REWARDS
        CreateAIQuestControllerRewards(aiQuestController, aiInfo, aiORInfo);
        AIQuestControllers.Add(aiQuestController);

        return aiQuestController;
    }

    public static void LinkAIQuestControllerAfterLoad(AIQuestController aiQuestController)
    {
        // Pairs creatures and icon links by index, so the link list must hold at least as many
        // entries as the creature list. Corpse quests create one link for their one creature.
        if (aiQuestController.AIQuestCreatures.Count != 0)
        {
            for (int i = 0; i < aiQuestController.AIQuestCreatures.Count; i++)
            {
                aiQuestController.AIQuestIconLinks[i].ReferencedObject = aiQuestController.AIQuestCreatures[i];
            }
        }
    }

    static void CreateAIQuestControllerBase(AIQuestController aiQuestController, AIQuestInfo aiInfo, AINpcGroupQuestOverrideValues aiORInfo)
    {
        aiQuestController.SetAIQuestInfo(aiInfo);

        // A new quest starts INACTIVE, so it stays an offer until the server accepts it.
        aiQuestController.State = AIQuestController.STATE.INACTIVE;
        aiQuestController.TitleKey = aiInfo.TitleKey;
        aiQuestController.DescriptionKey = TRandom.GetRandomValueOfList(aiInfo.DescriptionKeys);
        aiQuestController.HintKey = aiInfo.HintKey;
        // -1 in an override field means the value from aiInfo is kept. Difficulty may be replaced
        // again by the quest step for nest and protection quests.
        aiQuestController.Difficulty = (aiORInfo.Difficulty == -1) ? aiInfo.Difficulty : aiORInfo.Difficulty;
        aiQuestController.Time = (aiORInfo.Time == -1) ? aiInfo.Time : aiORInfo.Time;
        aiQuestController.ItemRange = aiInfo.ItemRange;
    }

    static void CreateAIQuestControllerQuest(AIQuestController aiQuestController, AIQuestInfo aiInfo, AINpcGroupQuestOverrideValues aiORInfo)
    {
        aiQuestController.QuestType = aiInfo.QuestType;
        if (aiQuestController.QuestType == QUEST_TYPE.GIVE_ITEMS)
        {
            // Picks one task item from the info list, which CreateQuestValues may then replace
            // with an override item.
            AIQuestInfoTypeItem aIQuestInfoTypeItem = TRandom.GetRandomValueOfList(aiInfo.AIQuestInfoTypeItems);
            if (aIQuestInfoTypeItem == null)
                return;       //should not happen
            aiQuestController.AIQuestInfoTypeItems.Add(CreateQuestValues(aIQuestInfoTypeItem, aiORInfo));
        }
        else if (aiQuestController.QuestType == QUEST_TYPE.QUEST_ITEM_NEST)
        {
            // One random index picks both the item ID and the count from the override lists,
            // keeping them paired. -1 falls back to the info's nest item.
            int randomIndex = GetRandomIndexQuestItems(aiORInfo);
            aiQuestController.AIQuestNestHealth = aiORInfo.AIQuestNestHealth == -1 ? aiInfo.AIQuestInfoTypeQuestItemNest.MaxHealthNest : aiORInfo.AIQuestNestHealth;
            aiQuestController.AIQuestNestEquipmentPoints = aiORInfo.AIQuestNestEquipmentPoints == -1 ? aiInfo.AIQuestInfoTypeQuestItemNest.EquipmentPoints : aiORInfo.AIQuestNestEquipmentPoints;
            aiQuestController.QuestItemID = randomIndex == -1 ? aiInfo.AIQuestInfoTypeQuestItemNest.QuestItemID : aiORInfo.QuestItemIDs[randomIndex];
            aiQuestController.QuestItemCount = randomIndex == -1 ? aiInfo.AIQuestInfoTypeQuestItemNest.QuestItemCount : aiORInfo.QuestItemCounts[randomIndex];
            aiQuestController.AIQuestInfoTypeQuestItemNest = aiInfo.AIQuestInfoTypeQuestItemNest;
            // The quest item's icon link is created here. Its ID later tags the item unit so
            // containers and carriers can be traced back to this quest.
            aiQuestController.AIQuestIconLinks.Add(CreateAIQuestItemIconLink(aiQuestController, aiQuestController.QuestItemID, aiQuestController.QuestItemCount));
            // Difficulty is derived from the nest's equipment points relative to the main taker,
            // replacing the base value.
            aiQuestController.Difficulty = AIQF.CalculateDifficultyByEquipmentValue(aiQuestController.AIQuestNestEquipmentPoints, aiQuestController.GetMainQuestTaker());
        }
        else if (aiQuestController.QuestType == QUEST_TYPE.GIVE_CREATURE_CORPSE)
        {
            // Corpse quests start with one empty link. LinkAIQuestControllerAfterLoad points it at
            // the creature by index after a load.
            aiQuestController.AIQuestIconLinks.Add(CreateAIQuestItemIconLink(aiQuestController, 0, 0));
        }
        else if (aiQuestController.QuestType == QUEST_TYPE.TRIGGER_EVENT)
        {
            aiQuestController.AIQuestAIEventsToTrigger = aiInfo.AIQuestInfoTypeTriggerEvent.ItemEventIDs;
        }
        else if (aiQuestController.QuestType == QUEST_TYPE.PROVIDE_PROTECTION)
        {
            // The total count is fixed here. Times, attack IDs and equipment points are copied
            // into parallel lists that NT_AIEventQuestUpdate consumes at index 0.
            aiQuestController.AIQuestInfoAttackEventsCount = aiORInfo.AIQuestProvideProtectionItemIDsAttackEvents.Count;
            aiQuestController.AIQuestInfoAttackEventsTimesStart = new List<float>(aiORInfo.AIQuestProvideProtectionTimeAttackEventsStart);
            aiQuestController.AIQuestInfoAttackEventsIDs = new List<int>(aiORInfo.AIQuestProvideProtectionItemIDsAttackEvents);
            aiQuestController.AIQuestInfoAttackEventsEquipmentPoints = new List<int>(aiORInfo.AIQuestProvideProtectionEquipmentPointsAttackEvents);
            aiQuestController.IsEquipQuestMarkedWeaponsAllowed = true;
            aiQuestController.IsConsumeFoodOfAIPlayersAllowed = true;
            // Difficulty comes from the sum of all attacks' equipment points.
            aiQuestController.Difficulty = AIQF.CalculateDifficultyByEquipmentValue(aiQuestController.AIQuestInfoAttackEventsEquipmentPointsSum(), aiQuestController.GetMainQuestTaker());
        }
    }

    static int GetRandomIndexQuestItems(AINpcGroupQuestOverrideValues aiORInfo)
    {
        // -1 means use the info's values. That happens when no override items exist or the ID and
        // count lists differ in length.
        if (aiORInfo.QuestItemIDs.Count == 0 || aiORInfo.QuestItemIDs.Count != aiORInfo.QuestItemCounts.Count)
            return -1;
        int randomIndex = TRandom.Range(0, aiORInfo.QuestItemIDs.Count);     
        // Guards against a random index at or past the end, whatever TRandom.Range returns at its
        // upper bound.
        if (randomIndex >= aiORInfo.QuestItemIDs.Count)
            return -1;
        return randomIndex;
    }

    static AIQuestInfoTypeItem CreateQuestValues(AIQuestInfoTypeItem aItem, AINpcGroupQuestOverrideValues aiORInfo)
    {
        // Override task items are used only when the ID and count lists match in length. The info
        // item is returned unchanged otherwise.
        if (aiORInfo.TaskItemIDs.Count == 0 || aiORInfo.TaskItemIDs.Count != aiORInfo.TaskItemCounts.Count)
            return aItem;
        int randomIndex = TRandom.Range(0, aiORInfo.TaskItemIDs.Count);
        if (randomIndex >= aiORInfo.TaskItemIDs.Count)
            return aItem;
        AIQuestInfoTypeItem aIQuestInfoTypeItem = new AIQuestInfoTypeItem()
        {
            ItemID = aiORInfo.TaskItemIDs[randomIndex],
            Count = aiORInfo.TaskItemCounts[randomIndex],
            Probability = aItem.Probability,
        };
        // An override ID unknown to the item database falls back to the info item. The info item's
        // probability is kept either way.
        if (ItemDataBase.GetItemByID<ItemResource>(aIQuestInfoTypeItem.ItemID) == null)
            return aItem;
        return aIQuestInfoTypeItem;
    }

    static void CreateAIQuestControllerRewards(AIQuestController aiQuestController, AIQuestInfo aiInfo, AINpcGroupQuestOverrideValues aiORInfo)
    {
        aiQuestController.RewardType = aiInfo.RewardType;
        if (aiQuestController.RewardType == REWARD_TYPE.CURRENCY)
        {
            // A three-entry override array is read as base, step and step count: base + step *
            // TRandom.Range(0, count + 1). With {100, 25, 4}, a draw of 2 gives 150. Otherwise the
            // same formula uses the info's x, y and z.
            if(aiORInfo.CurrencyCount.Length == 3)
            {
                aiQuestController.CurrencyCount = aiORInfo.CurrencyCount[0] + aiORInfo.CurrencyCount[1] * TRandom.Range(0, aiORInfo.CurrencyCount[2] + 1);
            }
            else
            {
                aiQuestController.CurrencyCount = aiInfo.CurrencyCount.x + aiInfo.CurrencyCount.y * TRandom.Range(0, aiInfo.CurrencyCount.z + 1);
            }
        }
        else if (aiQuestController.RewardType == REWARD_TYPE.ITEMS)
        {
            // Picks one reward item from the info list, which CreateRewardValues may then replace
            // with an override item.
            AIQuestInfoRewardItem aIQuestInfoRewardItem = TRandom.GetRandomValueOfList(aiInfo.AIQuestInfoRewardItems);
            if (aIQuestInfoRewardItem == null)
                return;       //should not happen
            aiQuestController.AIQuestInfoRewardItems.Add(CreateRewardValues(aIQuestInfoRewardItem, aiORInfo));
        }
        else if (aiQuestController.RewardType == REWARD_TYPE.CURRENCY_AND_NEWCOLONIST)
        {
            if (aiORInfo.CurrencyCount.Length == 3)
            {
                aiQuestController.CurrencyCount = aiORInfo.CurrencyCount[0] + aiORInfo.CurrencyCount[1] * TRandom.Range(0, aiORInfo.CurrencyCount[2] + 1);
            }
            else
            {
                aiQuestController.CurrencyCount = aiInfo.CurrencyCount.x + aiInfo.CurrencyCount.y * TRandom.Range(0, aiInfo.CurrencyCount.z + 1);
            }
            // The optional amount uses the same base-step formula.
            // GetAIQuestControllerCurrencyOptionalCount scales it when the reward is paid.
            if (aiORInfo.CurrencyCountOptional.Length == 3)
            {
                aiQuestController.CurrencyCountOptional = aiORInfo.CurrencyCountOptional[0] + aiORInfo.CurrencyCountOptional[1] * TRandom.Range(0, aiORInfo.CurrencyCountOptional[2] + 1);
            }
            else
            {
                aiQuestController.CurrencyCountOptional = aiInfo.CurrencyCountOptional.x + aiInfo.CurrencyCountOptional.y * TRandom.Range(0, aiInfo.CurrencyCountOptional.z + 1);
            }
        }
    }

    static AIQuestInfoRewardItem CreateRewardValues(AIQuestInfoRewardItem aItem, AINpcGroupQuestOverrideValues aiORInfo)
    {
        // Same override rules as CreateQuestValues, applied to reward items.
        if (aiORInfo.RewardItemIDs.Count == 0 || aiORInfo.RewardItemIDs.Count != aiORInfo.RewardItemCounts.Count)
            return aItem;
        int randomIndex = TRandom.Range(0, aiORInfo.RewardItemIDs.Count);
        if (randomIndex >= aiORInfo.RewardItemIDs.Count)
            return aItem;
        AIQuestInfoRewardItem aIQuestInfoRewardItem = new AIQuestInfoRewardItem()
        {
            ItemID = aiORInfo.RewardItemIDs[randomIndex],
            Count = aiORInfo.RewardItemCounts[randomIndex],
            Probability = aItem.Probability,
        };
        if (ItemDataBase.GetItemByID<ItemResource>(aIQuestInfoRewardItem.ItemID) == null)
            return aItem;
        return aIQuestInfoRewardItem;
    }
    #endregion
    #region AIQUEST CONTROLLER DESTROY
    /// <summary>
    /// Removes the quest from the registry first, then destroys its links and refreshes the quest
    /// panel. Last it resets quest-marked containers, whose check must no longer see this quest.
    /// </summary>
    static void DestroyAIQuestController(AIQuestController aiQuestController)
    {
        Log.Writeln("DESTROY " + aiQuestController.AIQuestIconLinks.Count);
        AIQuestControllers.Remove(aiQuestController);
        foreach (AIQuestItemIconLink aiQuestItemIconLink in aiQuestController.AIQuestIconLinks)
        {
            DestroyAIQuestItemIconLink(aiQuestItemIconLink);
        }
        aiQuestController.AIQuestIconLinks.Clear();

        MainManager.UIManager.UIQuestMainPanelScript.TryReInitSlots();

        TryResetAllItemContainersQuestMarkedClient(aiQuestController.QuestTakersAccepted);
    }
    #endregion
    #region AIQUEST ITEM LINK
    /// <summary>
    /// Each link gets the next item-link ID and is registered globally, so item units tagged with
    /// that ID can find it through GetAIQuestItemIconLinkByID.
    /// </summary>
    public static AIQuestItemIconLink CreateAIQuestItemIconLink(AIQuestController aiQuestController, int itemID, int itemCount)
    {
        AIQuestItemIconLink aiQuestItemIconLink = new AIQuestItemIconLink();
        aiQuestItemIconLink.ID = AIQUEST_ITEM_ID++;
        aiQuestItemIconLink.Init(aiQuestController, itemID, itemCount);

        AIQuestItemIconLinks.Add(aiQuestItemIconLink);
        return aiQuestItemIconLink;
    }

    /// <summary>
    /// Unregisters the link and clears its back-reference to the quest before destroying it.
    /// </summary>
    public static void DestroyAIQuestItemIconLink(AIQuestItemIconLink aiQuestItemIconLink)
    {
        AIQuestItemIconLinks.Remove(aiQuestItemIconLink);
        aiQuestItemIconLink.AIQuestController = null;
        aiQuestItemIconLink.Destroy();
    }

    /// <summary>
    /// Called when a quest item moves to a new holder, such as a container or a carrier. The link
    /// follows it. Units not tagged as AIQUEST_ITEM, or whose link no longer exists, are ignored.
    /// </summary>
    public static void TryReassignAIQuestItemIconLink(ItemUnitResource itemUnit, object referencedObject)
    {
        if (itemUnit.Status.RelatedControllerType != (int)ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_ITEM)
            return;
        AIQuestItemIconLink aiQuestItemIconLink = GetAIQuestItemIconLinkByID(itemUnit.Status.RelatedControllerTypeID);
        if (aiQuestItemIconLink == null)
            return;
        aiQuestItemIconLink.ReferencedObject = referencedObject;
    }

    public static AIQuestItemIconLink GetAIQuestItemIconLinkByID(int id)
    {
        // Linear scan over all links. Null means the link was destroyed with its quest.
        foreach (AIQuestItemIconLink aiQuestItemIconLink in AIQuestItemIconLinks)
            if (aiQuestItemIconLink.ID == id)
                return aiQuestItemIconLink;
        return null;
    }
    #endregion
}
