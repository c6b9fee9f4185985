/*
 * Defines notification events that belong to one or more owners, with a per-owner action byte and
 * seen flag, plus four concrete kinds for taming, prisoners, relationships and NPC interactions. A
 * new event is built with Init, which registers owners, starts the minimum-time timer, spawns a UI
 * slot and may play a sound; the subclass's InitAfter or AfterInit then binds its game objects. A
 * saved event is rebuilt with the subclass Load, which calls LoadBase, and then with
 * LoadSlotAfterSort, which spawns the slot. Server code records owner actions through
 * MakeOwnerTypeActionServer and polls UpdateAIEventAndCheckDestroy, where NULL means the event
 * stays. Client clicks go through CheckOwnerTypeActionClientDirect, which returns true when the
 * event should be removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AIEvent
{
    /// <summary>
    /// Result of UpdateAIEventAndCheckDestroy; NULL means the event stays. Of the subclasses here,
    /// only FINISHED, AUDIO_SUCCES and AUDIO_FAILED are returned.
    /// </summary>
    public enum REMOVE_REASON
    {
        NULL,
        FINISHED,
        FAILED,
        FAILED_WA,
        SUCCESSES,
        SUCCESSES_WA,
        TIMEOUT,
        TIMEOUT_WA,
        OVER,
        OVER_WA,
        INTERRUPTED,
        ENDED,
        ENDED_WA,
        TRADE_ACCEPT_WA,
        AUDIO_SUCCES,
        AUDIO_FAILED,
    }

    /// <summary>
    /// Per-owner state, stored under its owner ID in AIEventPlayerInfos; Type holds the last action
    /// byte recorded by MakeOwnerTypeActionServer and IsSeen is set by MakeOwnerSeenActionServer.
    /// </summary>
    public class AIEventPlayerInfo
    {
        public int OwnerID;
        public byte Type;
        public bool IsSeen;

        public AIEventPlayerInfo()
        {
        }

        /// <summary>
        /// The saved owner ID is passed through NTSettings.GetLoadMappedOwnerID, so the runtime key
        /// can differ from the stored one, while Save writes the runtime ID without mapping.
        /// </summary>
        public void Load(SaveAIEvent.SaveAIEventPlayerInfo save)
        {
            OwnerID = NTSettings.GetLoadMappedOwnerID(save.OwnerID);
            Type = save.Type;
            IsSeen = save.IsSeen;
        }

        public SaveAIEvent.SaveAIEventPlayerInfo Save()
        {
            return new SaveAIEvent.SaveAIEventPlayerInfo()
            {
                OwnerID = OwnerID,
                Type = Type,
                IsSeen = IsSeen,
            };
        }
    }


    public int EventID;


    public ItemAIEvent ItemAIEvent;
    public UIEventSlotPanelScript UIEventSlot;

    /// <summary>
    /// Keyed by owner ID; Dictionary.Add throws ArgumentException on a duplicate key, so an owner
    /// listed twice in Init or in a save makes that call throw.
    /// </summary>
    public Dictionary<int, AIEventPlayerInfo> AIEventPlayerInfos = new Dictionary<int, AIEventPlayerInfo>();
    /// <summary>
    /// Started in InitBase from ItemAIEvent.MinTime, which is in seconds, converted to
    /// milliseconds; restored from the save in LoadBase.
    /// </summary>
    public NTTimerExpire NTTimerMinTime = new NTTimerExpire();

    /// <summary>
    /// Filled only by LoadBase and applied to the freshly spawned slot in LoadSlotAfterSort.
    /// </summary>
    private float uiPanelSwingValue;
    private float uiPanelShiftValue;

    /// <summary>
    /// In the subclasses here it is set only through SetWFSV; while true, the client action
    /// handlers return false without closing anything.
    /// </summary>
    protected bool isWFSV;// is Within Final Serve Vision

    /// <summary>
    /// Suppresses the start sound in InitBase, so it must be assigned before that check runs.
    /// </summary>
    public bool IsIgnoreWithAudioStart;
    /// <summary>
    /// Written to and read from the save as IsIgnoreWithAudio; LoadBase restores this flag but not
    /// IsIgnoreWithAudioStart.
    /// </summary>
    public bool IsIgnoreWithAudioFinish;

    /// <summary>
    /// ORed with the main owner's IsSeen in IsMainOwnerIsSeen.
    /// </summary>
    public bool isSeenClient;


    protected AIEvent()
    {
    }

    public bool IsWFSV()
    {
        return this.isWFSV;
    }

    /// <summary>
    /// True when an enemy attack, NPC group or animal event concerns someone other than the main
    /// owner. For animal attacks it is true only when the herd or carrion controller exists and its
    /// target ID differs, so a missing controller gives false. Every other event type gives false.
    /// </summary>
    public bool IsSpecialEvent()
    {
        if (this is AIEventEnemyAttackPrepare)
        {
            AIEventEnemyAttackPrepare e = this as AIEventEnemyAttackPrepare;
            return e.AIController.AIPlayerTarget.OwnerID != NTSettings.MAIN_OWNER_ID;
        }
        if (this is AIEventEnemyAttack)
        {
            AIEventEnemyAttack e = this as AIEventEnemyAttack;
            return e.AIController.AIPlayerTarget.OwnerID != NTSettings.MAIN_OWNER_ID;
        }


        if (this is AIEventNpcPlayerGroup)
        {
            AIEventNpcPlayerGroup e = this as AIEventNpcPlayerGroup;
            return !e.AIController.ContainesAIPlayer(NTSettings.MAIN_OWNER_ID);
        }
        if (this is AIEventAnimalDefend)
        {
            AIEventAnimalDefend e = this as AIEventAnimalDefend;
            return e.AIController.GetAIPlayerDefaultTarget().OwnerID != NTSettings.MAIN_OWNER_ID;
        }
        if (this is AIEventAnimalAttack)
        {
            AIEventAnimalAttack e = this as AIEventAnimalAttack;
            if (e.Type == AIEventAnimalAttack.TYPE.ANIMAL_HERD)
            {
                AIControllerAnimalHerd ai = e.GetAIControllerAnimalHerd();
                if (ai != null)
                {
                    if (ai.GetAIPlayerIDTarget() != NTSettings.MAIN_OWNER_ID)
                    {
                        return true;
                    }
                }
            }
            else if (e.Type == AIEventAnimalAttack.TYPE.ANIMAL_CARRION)
            {
                AIControllerAnimalCarrion ai = e.GetAIControllerAnimalCarrion();
                if (ai != null)
                {
                    if (ai.GetAIPlayerIDTarget() != NTSettings.MAIN_OWNER_ID)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Owners are added before InitBase because InitBase calls IsUISlotRemovedStart and
    /// IsAffectedByMainPlayer, which read AIEventPlayerInfos; without them the slot would start
    /// removed and no sound would play.
    /// </summary>
    public void Init(ItemAIEvent item, long timeStamp, int eventID, int ownerID, bool isIgnoreAudioStart)
    {
        AIEventPlayerInfos.Add(ownerID, new AIEventPlayerInfo
        {
            OwnerID = ownerID,
        });

        InitBase(item, timeStamp, eventID, isIgnoreAudioStart);
    }

    /// <summary>
    /// Same as the single-owner Init; an ID repeated in ownerIDs throws on the second Add.
    /// </summary>
    public void Init(ItemAIEvent item, long timeStamp, int eventID, List<int> ownerIDs, bool isIgnoreAudioStart)
    {
        for (int e = 0; e < ownerIDs.Count; e++) 
        {
            AIEventPlayerInfos.Add(ownerIDs[e], new AIEventPlayerInfo
            {
                OwnerID = ownerIDs[e],
            });
        }
        
        InitBase(item, timeStamp, eventID, isIgnoreAudioStart);
    }

    /// <summary>
    /// Shared tail of both Init overloads; it needs the owner dictionary already filled.
    /// </summary>
    private void InitBase(ItemAIEvent item, long timeStamp, int eventID, bool isIgnoreAudioStart)
    {
        EventID = eventID;
        this.ItemAIEvent = item;

        // MinTime is in seconds; for example, 2.5 becomes a 2500 ms timer starting at timeStamp.
        NTTimerMinTime.ReInit(timeStamp, (long)(item.MinTime * 1000f));

        // The slot starts removed when the main owner is not among the owners.
        UIEventSlot = MainManager.UIManager.UIEventPanelScript.SpawnEventSlotPanelScript(IsUISlotRemovedStart());
        UIEventSlot.ImageEvent.sprite = ItemAIEvent.Sprite;
        UIEventSlot.Init(this);

        IsIgnoreWithAudioStart = isIgnoreAudioStart;
        if (IsAffectedByMainPlayer() && !IsIgnoreWithAudioStart)
        {
            AudioKeys.Play("aui_aievent_default00");
        }
    }

    /// <summary>
    /// Restores owners, ID, item, timer and UI values but spawns no UI slot; LoadSlotAfterSort must
    /// be called afterwards before anything uses UIEventSlot. The item is looked up by its saved ID
    /// in AIEventManager.ItemAIEvents.
    /// </summary>
    public void LoadBase(SaveAIEvent save)
    {
        for (int e = 0; e < save.SaveAIEventPlayerInfos.Count; e++) 
        {
            AIEventPlayerInfo info = new AIEventPlayerInfo();
            info.Load(save.SaveAIEventPlayerInfos[e]);
            AIEventPlayerInfos.Add(info.OwnerID, info);
        }

        EventID = save.EventID;
        ItemAIEvent = AIEventManager.ItemAIEvents[save.ItemAIEventID];
        NTTimerMinTime.Load(save.NTTimerMinTime);


        uiPanelSwingValue = save.UIPanelSwingValue;
        uiPanelShiftValue = save.UIPanelShiftValue;

        IsIgnoreWithAudioFinish = save.IsIgnoreWithAudio;
    }

    /// <summary>
    /// Sets UIEventSlot.AIEvent directly instead of calling UIEventSlot.Init as InitBase does. The
    /// swing timer is forced to 1 when IsMainOwnerIsSeen is true, which includes events the main
    /// owner does not belong to.
    /// </summary>
    public virtual void LoadSlotAfterSort()
    {
        UIEventSlot = MainManager.UIManager.UIEventPanelScript.SpawnEventSlotPanelScript(IsUISlotRemovedStart());
        UIEventSlot.ImageEvent.sprite = ItemAIEvent.Sprite;
        UIEventSlot.AIEvent = this;

        UIEventSlot.syncTimerOLSwing.SetTimeValue(IsMainOwnerIsSeen() ? 1f : uiPanelSwingValue);
        UIEventSlot.syncTimerUDShiftUp.SetTimeValue(uiPanelShiftValue);
    }

    /// <summary>
    /// Reads UIEventSlot, so the slot must exist. The swing value comes from syncTimerOLNetwork,
    /// and the shift value is stored as 1 or 0 from isShiftIn.
    /// </summary>
    public void SaveBase(SaveAIEvent save)
    {
        foreach (var k in AIEventPlayerInfos)
        {
            save.SaveAIEventPlayerInfos.Add(k.Value.Save());
        }

        save.EventID = EventID;

        save.ItemAIEventID = ItemAIEvent.ID;
        save.NTTimerMinTime = NTTimerMinTime.Save();

        save.UIPanelSwingValue = UIEventSlot.syncTimerOLNetwork.CurrentTime;
        save.UIPanelShiftValue = (UIEventSlot.isShiftIn ? 1 : 0);

        save.IsIgnoreWithAudio = IsIgnoreWithAudioFinish;
    }

    /// <summary>
    /// Owner IDs that are not part of the event are ignored.
    /// </summary>
    public void MakeOwnerSeenActionServer(int ownerID, bool isSeen)
    {
        if (AIEventPlayerInfos.ContainsKey(ownerID))
        {
            AIEventPlayerInfos[ownerID].IsSeen = isSeen;
        }
    }

    /// <summary>
    /// Returns true when the main owner is not an owner, so events that do not concern the main
    /// player count as seen.
    /// </summary>
    public bool IsMainOwnerIsSeen()
    {
        if (AIEventPlayerInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return AIEventPlayerInfos[NTSettings.MAIN_OWNER_ID].IsSeen || isSeenClient;
        }

        return true;
    }

    //returns true if the event should be removed
    public virtual bool CheckOwnerTypeActionClientDirect(byte type)
    {
        return false;
    }

    /// <summary>
    /// Stores the action byte for a known owner; unknown IDs are ignored. Subclasses compare these
    /// bytes in AllClientsSameState.
    /// </summary>
    public virtual void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        if (AIEventPlayerInfos.ContainsKey(ownerID))
        {
            AIEventPlayerInfos[ownerID].Type = type;
        }
    }

    public virtual bool IsAffectedByMainPlayer()
    {
        return AIEventPlayerInfos.ContainsKey(NTSettings.MAIN_OWNER_ID);
    }

    public virtual bool IsAffectedByPlayer(int aiPlayerID)
    {
        return AIEventPlayerInfos.ContainsKey(aiPlayerID);
    }

    /// <summary>
    /// Returns -1 when there are no owners, whereas GetOwnerIDSingle returns 0 in that case.
    /// </summary>
    public virtual int GetFirstAttachedPlayerID()
    {
        return AIEventPlayerInfos.Count == 0 ? -1 : TRandom.GetFirstKeyOfDictionary(AIEventPlayerInfos);
    }

    /// <summary>
    /// Drives whether InitBase and LoadSlotAfterSort spawn the slot in its removed state.
    /// </summary>
    public virtual bool IsUISlotRemovedStart()
    {
        return !IsAffectedByMainPlayer();
    }

    /// <summary>
    /// The base never asks for removal.
    /// </summary>
    public virtual REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        return REMOVE_REASON.NULL;
    }

    public virtual void UpdateClient()
    {
    }

    /// <summary>
    /// Returns the owner of the first entry the dictionary enumerates, or 0 when it is empty.
    /// </summary>
    public virtual int GetOwnerIDSingle()
    {
        foreach (var k in AIEventPlayerInfos)
        {
            return k.Value.OwnerID;
        }

        return 0;
    }

    public virtual List<int> GetOwnerIDs()
    {
        List<int> ids = new List<int>();

        foreach (var k in AIEventPlayerInfos)
        {
            ids.Add(k.Key);
        }

        return ids;
    }

    public virtual void OnNotOpenOnClickAction()
    {

    }

    public virtual bool CheckIfOwnerExists(int ownerID)
    {
        return AIEventPlayerInfos.ContainsKey(ownerID);
    }

    //check if [mainowner] has [type]
    public virtual bool CheckStateMainOwner(byte type)
    {
        if (AIEventPlayerInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return AIEventPlayerInfos[NTSettings.MAIN_OWNER_ID].Type == type;
        }

        return false;
    }

    //check if every [ai player] has [type]
    public virtual bool AllClientsSameState(byte type)
    {
        foreach (var k in AIEventPlayerInfos)
        {
            if (k.Value.Type != type)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Closes the info panel only if it is showing this event; the UI slot stays.
    /// </summary>
    public virtual void Close()
    {
        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.CloseIfAIEventContainer(this);
    }

    /// <summary>
    /// Removes the UI slot; DestroyBoth destroys it instead, and the base ignores timeStamp.
    /// </summary>
    public virtual void Remove()
    {
        MainManager.UIManager.UIEventPanelScript.RemoveUIEventSlotPanelScript(UIEventSlot);
    }

    public virtual void DestroyBoth(long timeStamp)
    {
        MainManager.UIManager.UIEventPanelScript.DestroyUIEventSlotPanelScript( UIEventSlot);
    }

    public virtual bool IsGoToLocationVisible()
    {
        return true;
    }

    public virtual bool TryGoToLocation(int ownerID)
    {
        return false;
    }

    public virtual string TimeLeft()
    {
        return string.Empty;
    }

    public virtual string GetName()
    {
        return ItemAIEvent.Title;
    }
}

/// <summary>
/// Taming notice that points to one creature.
/// </summary>
public class AIEventTameCreature : AIEvent
{
    public enum TYPE
    {
        JOINED,
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
        REMOVE,
    }

    public TYPE Type;

    public Creature Creature;
    private Creature creatureLastFound;



    public AIEventTameCreature()
    {
    }

    /// <summary>
    /// Runs after Init and looks up the creature by its identity ID.
    /// </summary>
    public void InitAfter(TYPE type, int creatureID)
    {
        Type = type;

        Creature = NTIdentityManager.GetObjectAs<Creature>(creatureID);
    }

    public void Load(SaveAIEventTameCreature save)
    {
        LoadBase(save);

        Type = save.Type;

        Creature = NTIdentityManager.GetObjectAs<Npc>(save.SaveCreatureID);
    }

    public SaveAIEventTameCreature Save()
    {
        SaveAIEventTameCreature save = new SaveAIEventTameCreature();
        save.Type = Type;

        // -1 is written when there is no creature.
        save.SaveCreatureID = Creature == null ? -1 : Creature.NTIdentity.ID;

        SaveBase(save);

        return save;
    }

    public override void DestroyBoth(long timeStamp)
    {
        base.DestroyBoth(timeStamp);
    }

    /// <summary>
    /// Bytes outside the three COMMAND_TYPE values reach the final return and leave the panel open.
    /// NULL and OKAY close the panel and keep the event; REMOVE closes it and returns true so the
    /// caller removes the event.
    /// </summary>
    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        COMMAND_TYPE t = (COMMAND_TYPE)type;

        if (t == COMMAND_TYPE.NULL || t == COMMAND_TYPE.OKAY)
        {
            Close();
            return false;
        }
        else if (t == COMMAND_TYPE.REMOVE)
        {
            Close();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Once the event already reports a removal reason, further actions are dropped and the owner's
    /// byte is not changed.
    /// </summary>
    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        if (UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    /// <summary>
    /// 2 equals COMMAND_TYPE.REMOVE. The event finishes once every owner has sent 2 or the minimum
    /// time has run out.
    /// </summary>
    public override AIEvent.REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (AllClientsSameState(2))
        {
            return AIEvent.REMOVE_REASON.FINISHED;
        }

        if (NTTimerMinTime.IsFinished())
        {
            return AIEvent.REMOVE_REASON.FINISHED;
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    /// <summary>
    /// Returns true even when Type is not JOINED and nothing was targeted.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (Type == TYPE.JOINED)
        {
            LogInfo.TryGoToTargetPositionFromObject(Creature);
        }

        return true;
    }
}



/// <summary>
/// Prison notice tied to a prisoner NPC, its controller and, for inmate fights, a prison event.
/// </summary>
public class AIEventPrisoner : AIEvent
{
    public enum TYPE
    {
        PRISONER_JOINED,

        FIGHT_INMATES,
        BREAKOUT,
        RUNAWAY,
        WEAPONFOUND,
        PRISONER_BREAKWILL,
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
        REMOVE,
    }

    public TYPE Type;

    public Npc Npc;
    public AIPrisonManager.AIPrisonerEvent AIPrisonEvent;
    public AIControllerNpcPrisoner AIController;

    private Creature creatureLastFound;




    public AIEventPrisoner()
    {
    }

    /// <summary>
    /// Must run after Init, because FIGHT_INMATES copies this event's EventID into the prison
    /// event, and EventID is only set by InitBase.
    /// </summary>
    public void InitAfter(TYPE type, int aiControllerID, int aiPrisonEventID, int npcID)
    {
        Type = type;

        AIController = AINpcManager.GetAIControllerAs<AIControllerNpcPrisoner>(aiControllerID);
        AIPrisonEvent = AIPrisonManager.GetAIPrisonEventByID(aiPrisonEventID);

        Npc = NTIdentityManager.GetObjectAs<Npc>(npcID);

        if (type == TYPE.FIGHT_INMATES)
        {
            AIPrisonEvent.EventID = EventID;
        }
    }

    public void Load(SaveAIEventPrisoner save)
    {
        LoadBase(save);

        Type = save.Type;

        AIController = AINpcManager.GetAIControllerAs<AIControllerNpcPrisoner>(save.SaveAIControllerID);
        AIPrisonEvent = AIPrisonManager.GetAIPrisonEventByID(save.SaveAIPrisonEventID);

        Npc = NTIdentityManager.GetObjectAs<Npc>(save.SaveNpcID);
    }

    public SaveAIEventPrisoner Save()
    {
        SaveAIEventPrisoner save = new SaveAIEventPrisoner();
        save.Type = Type;

        // Missing references are stored as -1.
        save.SaveAIControllerID = AIController == null ? -1 : AIController.ID;
        save.SaveNpcID = Npc == null ? -1 : Npc.NTIdentity.ID;
        save.SaveAIPrisonEventID = AIPrisonEvent == null ? -1 : AIPrisonEvent.ID;

        SaveBase(save);

        return save;
    }

    public override void DestroyBoth(long timeStamp)
    {
        base.DestroyBoth(timeStamp);
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        COMMAND_TYPE t = (COMMAND_TYPE)type;

        if (t == COMMAND_TYPE.NULL || t == COMMAND_TYPE.OKAY)
        {
            Close();
            return false;
        }
        else if (t == COMMAND_TYPE.REMOVE)
        {
            Close();
            return true;
        }

        return false;
    }

    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        if (UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override AIEvent.REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (AllClientsSameState(2))
        {
            return AIEvent.REMOVE_REASON.FINISHED;
        }

        if (NTTimerMinTime.IsFinished())
        {
            return AIEvent.REMOVE_REASON.FINISHED;
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    /// <summary>
    /// Every branch returns true. For FIGHT_INMATES, creatureLastFound is passed by reference to
    /// FindRightCreatureAttack, and its result is kept in that field for the next call.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (Type == TYPE.PRISONER_JOINED || Type == TYPE.BREAKOUT || Type == TYPE.RUNAWAY
            || Type == TYPE.WEAPONFOUND || Type == TYPE.PRISONER_BREAKWILL)
        {
            LogInfo.TryGoToTargetPositionFromObject(Npc);
        }
        else if (Type == TYPE.FIGHT_INMATES)
        {
            if (AIPrisonEvent != null)
            {
                creatureLastFound = AIEventManager.FindRightCreatureAttack<Npc>(AIPrisonEvent.NpcsInvolved, ref creatureLastFound);
                LogInfo.TryGoToTargetPositionFromObject(creatureLastFound);
                return true;
            }
        }

        return true;
    }
}


/// <summary>
/// Relationship notice between NPCs; the first two entries of Npcs are the pair passed to
/// AIRelationShipManager.
/// </summary>
public class AIEventRelationShip : AIEvent
{
    public enum TYPE
    {
        NULL,

        PARTNER,
        FIGHT,
        MARRIAGE,
        BREAKUP,
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
        REMOVE,
    }

    public TYPE Type;

    /// <summary>
    /// Holds whatever NTIdentityManager returned for each ID; npcsValid is a reused buffer for
    /// GetNpcs.
    /// </summary>
    private List<Npc> Npcs = new List<Npc>();
    private List<Npc> npcsValid = new List<Npc>();

    private Creature creatureLastFound;


    public AIEventRelationShip()
    {
    }

    public void SetWFSV(bool value)
    {
        this.isWFSV = value;
    }

    /// <summary>
    /// Each type other than NULL reads Npcs[0] and Npcs[1], so ids needs at least two entries.
    /// Passing float.MinValue as time keeps the timer InitBase set from the item; any other value
    /// restarts it, for example 30 gives 30000 ms from timeStamp.
    /// </summary>
    public void AfterInit(TYPE type, List<int> ids, long timeStamp, float time)
    {
        Type = type;

        foreach (int id in ids)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(id);
            Npcs.Add(npc);
        }

        if (type == TYPE.PARTNER)
        {
            AIRelationShipManager.NTSetReleationShipPartnerFromEvent(this, Npcs[0], Npcs[1], timeStamp);
        }
        else if (type == TYPE.FIGHT)
        {
            AIRelationShipManager.NTSetReleationShipFightStartFromEvent(Npcs[0], Npcs[1], timeStamp);
        }
        else if (type == TYPE.MARRIAGE)
        {
            AIRelationShipManager.NTSetRelationShipMarriageFromEvent(this, Npcs[0], Npcs[1], timeStamp);
        }
        else if (type == TYPE.BREAKUP)
        {
            AIRelationShipManager.NTSetRelationShipBreakupFromEvent(this, Npcs[0], Npcs[1], timeStamp);
        }

        if (time != float.MinValue)
        {
            NTTimerMinTime.ReInit(timeStamp, (long)(time * 1000f));
        }
    }

    /// <summary>
    /// Only rebuilds the NPC list; the relationship manager calls made in AfterInit are not
    /// repeated.
    /// </summary>
    public void Load(SaveAIEventRelationShip save)
    {
        LoadBase(save);

        Type = save.Type;

        foreach (int id in save.NTIdentitiesNpcs)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(id);
            Npcs.Add(npc);
        }
    }

    /// <summary>
    /// Reads NTIdentity on every entry of Npcs, so every entry must be non-null.
    /// </summary>
    public SaveAIEventRelationShip Save()
    {
        SaveAIEventRelationShip save = new SaveAIEventRelationShip();
        SaveBase(save);

        save.Type = Type;

        foreach (Npc npc in Npcs)
        {
            save.NTIdentitiesNpcs.Add(npc.NTIdentity.ID);
        }

        return save;
    }

    /// <summary>
    /// Same rules as the other subclasses: NULL and OKAY close the panel and keep the event, REMOVE
    /// closes it and asks for removal, and other bytes do nothing.
    /// </summary>
    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        COMMAND_TYPE t = (COMMAND_TYPE)type;

        if (t == COMMAND_TYPE.NULL || t == COMMAND_TYPE.OKAY)
        {
            Close();
            return false;
        }
        else if (t == COMMAND_TYPE.REMOVE)
        {
            Close();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checked in this order: all owners at 2 gives FINISHED; a fight for which
    /// CheckAIEventFightFinishedBad reports true gives AUDIO_FAILED even before the timer ends; a
    /// running timer gives NULL; a fight that reaches its time gives AUDIO_SUCCES; otherwise
    /// FINISHED.
    /// </summary>
    public override AIEvent.REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (AllClientsSameState(2))
        {
            return AIEvent.REMOVE_REASON.FINISHED;
        }

        if (Type == TYPE.FIGHT)
        {
            bool isAnyDead = AIRelationShipManager.CheckAIEventFightFinishedBad(this);
            if (isAnyDead)
            {
                return REMOVE_REASON.AUDIO_FAILED;
            }
        }

        if (!NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.NULL;
        }

        if (Type == TYPE.FIGHT)
        {
            return REMOVE_REASON.AUDIO_SUCCES;
        }

        return REMOVE_REASON.FINISHED;
    }

    /// <summary>
    /// For fights, the relationship manager is told the fight has ended before the UI slot is
    /// destroyed.
    /// </summary>
    public override void DestroyBoth(long timeStamp)
    {
        if (Type == TYPE.FIGHT)
        {
            bool isAnyDead = AIRelationShipManager.CheckAIEventFightFinishedBad(this);
            AIRelationShipManager.NTSetReleationShipFightEndFromEvent(Npcs[0], Npcs[1]);
        }

        base.DestroyBoth(timeStamp);
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    /// <summary>
    /// Every non-NULL type cycles through Npcs using creatureLastFound; NULL falls back to the
    /// base, which returns false.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (Type == TYPE.PARTNER || Type == TYPE.FIGHT || Type == TYPE.MARRIAGE || Type == TYPE.BREAKUP)
        {
            creatureLastFound = AIEventManager.FindRightCreatureAttack<Npc>(Npcs, ref creatureLastFound);
            LogInfo.TryGoToTargetPositionFromObject(creatureLastFound);

            return true;
        }

        return base.TryGoToLocation(ownerID);
    }

    /// <summary>
    /// Returns the same list instance on every call and clears it at the next call; entries that
    /// are null or whose status controller is destroyed are left out.
    /// </summary>
    public List<Npc> GetNpcs()
    {
        npcsValid.Clear();
        foreach (Npc npc in Npcs)
        {
            if (npc != null && !StatusController.IsSCDestroyed(npc.NpcStatusController))
            {
                npcsValid.Add(npc);
            }
        }
        return npcsValid;
    }
}


/// <summary>
/// Notice for one NPC interacting with another; the remaining time comes from the target's interact
/// controller.
/// </summary>
public class AIEventInteraction : AIEvent
{
    public enum TYPE
    {
	 INTERACTION,
    }

    public enum COMMAND_TYPE
    {
        NULL,
        OKAY,
        REMOVE,
    }

    public TYPE Type;

    public Npc NpcInteractor;
    public Npc NpcTarget;

    public AIEventInteraction()
    {
    }

    public void SetWFSV(bool value)
    {
        this.isWFSV = value;
    }

    /// <summary>
    /// NpcTarget must be non-null, because this event is registered with its NpcInteractController.
    /// </summary>
    public void AfterInit(TYPE type, Npc npcInteractor, Npc npcTarget)
    {
        Type = type;

        NpcInteractor = npcInteractor;
        NpcTarget = npcTarget;
        NpcTarget.NpcInteractController.LinkAIEventInteraction(this);
    }

    /// <summary>
    /// Only resolves both NPCs from the save; LinkAIEventInteraction is not called here.
    /// </summary>
    public void Load(SaveAIEventInteraction save)
    {
        LoadBase(save);

        Type = save.Type;

        NpcInteractor = NTIdentityManager.GetObjectAs<Npc>(save.NTIdentityNpcInteractor);
        NpcTarget = NTIdentityManager.GetObjectAs<Npc>(save.NTIdentityNpcTarget);
    }

    public SaveAIEventInteraction Save()
    {
        SaveAIEventInteraction save = new SaveAIEventInteraction();
        SaveBase(save);

        save.Type = Type;

        save.NTIdentityNpcInteractor = NpcInteractor == null ? -1 : NpcInteractor.NTIdentity.ID;
        save.NTIdentityNpcTarget = NpcTarget == null ? -1 : NpcTarget.NTIdentity.ID;

        return save;
    }

    /// <summary>
    /// The command byte is not read: the client sends action 1 for this EventID, closes the panel
    /// and never returns true, so this path never removes the event directly.
    /// </summary>
    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }


        AIEventManager.UIAIEventInteractionActionClient(EventID, (byte)1, 0, 0);
        Close();
        return false;
    }

    /// <summary>
    /// Returns FINISHED once all owners are at 2 or the timer is done, otherwise NULL; the base
    /// method is not consulted.
    /// </summary>
    public override AIEvent.REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (AllClientsSameState(2))
        {
            return AIEvent.REMOVE_REASON.FINISHED;
        }
        if (!NTTimerMinTime.IsFinished())
        {
            return AIEvent.REMOVE_REASON.NULL;
        }

        return AIEvent.REMOVE_REASON.FINISHED;
    }

    /// <summary>
    /// Uses the target NPC's interaction timer rather than NTTimerMinTime, so NpcTarget must still
    /// be set.
    /// </summary>
    public override string TimeLeft()
    {
        return NpcTarget.NpcInteractController.GetTimeLeft();
    }

    /// <summary>
    /// Unlike the other subclasses, it passes on the success result of the position lookup.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (Type == TYPE.INTERACTION)
        {
            return LogInfo.TryGoToTargetPositionFromObject(NpcTarget);
        }

        return base.TryGoToLocation(ownerID);
    }
}
