/*
 * Hosts an entertainment building's sub-controllers: table slots, entertainment slots that hold
 * linked npcs, the chosen card game, the billiard turn cycle and timed game events. It builds or
 * loads them in a fixed order, forwards per-frame updates to the billiard and event controllers,
 * and saves the three that keep state. Changes to the chosen game, to which npc sits in which
 * slot, and to event blocking all follow one pattern: the server applies a message locally and
 * then sends it, and clients apply what they receive through the same private handler. The
 * entertainment type decides which texts describe what the npcs are doing.
 */
using System.Collections.Generic;

public class BuildComponentEntertainment : BuildComponent
{
    public enum ENTERTAINMENT_TYPE
    {
        DEFAULT, CARDTABLE, BAR
    }

    /// <summary>
    /// Set by casting ItemBuildComponent in both init and load; type-specific texts and icons read
    /// its PSIBuildEntertainmentInfo.
    /// </summary>
    private ItemBuildComponentEntertainment ItemBuildComponentEntertainment;
    /// <summary>
    /// Raised when a game-change request is sent and lowered when a reply is handled; while it is
    /// raised, new requests are dropped.
    /// </summary>
    private bool isWFSV;
    public TableSlotController TableSlotController = new TableSlotController();
    public EntertainmentSlotController EntertainmentSlotController = new EntertainmentSlotController();
    public CardGameController CardGameController = new CardGameController();
    public BilliardGameController BilliardGameController = new BilliardGameController();
    public GameEventController GameEventController = new GameEventController();

    /// <summary>
    /// Reused buffer of the other npcs in the slots, refilled on each TryCreatePlayMsg call.
    /// </summary>
    private List<Npc> npcsPlaying = new List<Npc>(); //use only for create Ingame message

    //component specific
    public static ENTERTAINMENT_TYPE GetEntertainmentTypeOfKey(string key)
    {
        // The key is upper-cased before Enum.Parse, so "bar" gives BAR. A null key, an unknown
        // name such as "pool", or any other exception falls back to DEFAULT. Enum.Parse also
        // accepts numbers, so "1" yields CARDTABLE.
        try
        {
            return (ENTERTAINMENT_TYPE)System.Enum.Parse(typeof(ENTERTAINMENT_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return ENTERTAINMENT_TYPE.DEFAULT;
        }
    }

    public void SetIsWFSV(bool isWaiting)
    {
        isWFSV = isWaiting;
    }

    public bool IsWFSV()
    {
        return isWFSV;
    }

    //BUILD
    public void InitBuildComponentEntertainment()
    {
        ItemBuildComponentEntertainment = ItemBuildComponent as ItemBuildComponentEntertainment;

        // Table slots go first because EntertainmentSlotController creates one entertainment slot
        // for each table slot.
        TableSlotController.Init(this);
        EntertainmentSlotController.Init(this, TableSlotController);
        CardGameController.Init(this);
        BilliardGameController.Init(this);
        GameEventController.Init(this);
    }

    //LOAD
    public void LoadBuildComponentEntertainment(SaveBuildComponentEntertainment save)
    {
        ItemBuildComponentEntertainment = ItemBuildComponent as ItemBuildComponentEntertainment;

        // Table and entertainment slots are not in the save; they are rebuilt as in a new build,
        // and only the card, billiard and event controllers read saved state.
        TableSlotController.Init(this);
        EntertainmentSlotController.Init(this, TableSlotController);
        CardGameController.Load(this, save.CardGameController);
        BilliardGameController.Load(this, save.BilliardGameController);
        GameEventController.Load(this, save.GameEventController);
    }

    //SAVE
    public SaveBuildComponentEntertainment SaveBuildComponentEntertainment()
    {
        return new SaveBuildComponentEntertainment()
        {
            CardGameController = CardGameController.Save(),
            BilliardGameController = BilliardGameController.Save(),
            GameEventController = GameEventController.Save()
        };
    }

    //COMPONENT MAIN UPDATE
    private void Update()
    {
        if (NTSettings.IS_SCENE_EXIT) { return; }
        // Billiard turns advance before events, and neither runs once NTSettings.IS_SCENE_EXIT is
        // set.
        BilliardGameController.UpdateBilliardController(EntertainmentSlotController);
        GameEventController.Update();
    }

    //NT NEW ID
    public void NTSendBuildComponentEntertainmentUpdateClient(int newID)
    {
        // A game change is refused locally while any npc is linked or an event blocks the table;
        // the server repeats both checks.
        if (IsInActivePlay() || GameEventController.IsEntertainmentBlocked()) { return; }

        // Only one request may be outstanding at a time; the flag is cleared when the server's
        // reply reaches NTBuildComponentEntertainmentUpdateAnyClient.
        if (IsWFSV()) { return; }
        SetIsWFSV(true);

        //send
        NTS_BuildComponentEntertainmentUpdateAny nts = new NTS_BuildComponentEntertainmentUpdateAny()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            CardGameID = newID,
        };
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentEntertainmentUpdateAnyClient(nts);
    }

    //NT SERVER RECEIVE UPDATE CLIENT
    public void NTBuildComponentEntertainmentUpdateAnyServer(NTS_BuildComponentEntertainmentUpdateAny nts)
    {
        // Cleared before the checks, so even a rejected request stops holding back new ones on
        // this machine.
        SetIsWFSV(false);
        //check if npcs are using, if so then mark invalid
        if (IsInActivePlay()) { nts.IsInvalid = -1; }
        //check if entertainment is blocked by event
        if (GameEventController.IsEntertainmentBlocked()) { nts.IsInvalid = -2; }

        // The blocked check runs second, so when both checks apply the message carries -2. The
        // marked message is applied here and then sent out, so clients see the same verdict.
        NTBuildComponentEntertainmentUpdateAny(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentEntertainmentUpdateAnyServer(nts);
    }

    //NT CLIENT RECEIVE UPDATE SERVER
    public void NTBuildComponentEntertainmentUpdateAnyClient(NTS_BuildComponentEntertainmentUpdateAny nts)
    {
        // Clients accept new requests again whether or not the change was accepted.
        SetIsWFSV(false);
        NTBuildComponentEntertainmentUpdateAny(nts);
    }

    //NT BOTH SERVER UPDATE OR CLIENT RECEIVE
    private void NTBuildComponentEntertainmentUpdateAny(NTS_BuildComponentEntertainmentUpdateAny nts)
    {
        // A negative IsInvalid rejects the change: nothing is applied, and the reason is logged
        // only where NTIdentity.IsMainOwner() holds.
        if (nts.IsInvalid < 0)
        {
            if (NTIdentity.IsMainOwner())
            {
                if (nts.IsInvalid == -2) { Log.Writeln(Log.ERROR, " entertainment blocked"); }
                if (nts.IsInvalid == -1) { Log.Writeln(Log.ERROR, " in active play"); }
            }
            return;
        }

        // Changing the game also sets up events from the new game's slot data, then asks
        // PlayerBuildComponentController to refresh this building.
        CardGameController.NTSetNewCardGame(nts.CardGameID);
        GameEventController.InitFromCardGame(CardGameController.GetPSICardTableSlotByID(nts.CardGameID));
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    //NT INITIAL ON SWITCHGAME
    public void InitFromMove(int cardGameID)
    {
        // Applies a game choice directly, without the in-play and blocked checks or the network
        // round trip.
        CardGameController.NTSetNewCardGame(cardGameID);
        GameEventController.InitFromCardGame(CardGameController.GetPSICardTableSlotByID(cardGameID));
    }


    //NT INITIAL LOAD ON SPAWN (PLAY LATER)
    public void NTBuildComponentEntertainmentLinkNpcOnLoad(Npc npc, int slotIndex)
    {
        // Only fills the slot; unlike the networked link path, it does not update billiard or
        // event activity, npc effects or the card mesh.
        EntertainmentSlotController.LinkNpc(npc, slotIndex, true);
    }

    //NT LINK NPC SERVER
    public void NTBuildComponentEntertainmentLinkNpcServer(Npc npc, int slotIndex, bool isLink, bool isFinished)
    {
        // The time stamp is the server's game time when the link changes; the finished branch uses
        // it for the mood entry.
        NTS_BuildComponentEntertainmentLinkNpc nts = new NTS_BuildComponentEntertainmentLinkNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTidentityIDNpc = npc.NTIdentity.ID,
            NTIdentityIDBuildComponent = NTIdentity.ID,
            SlotIndex = slotIndex,
            IsLink = isLink,
            IsFinished = isFinished,
        };
        // Applied on the server first, then sent to clients, which run the same handler.
        NTBuildComponentEntertainmentLinkNpc(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentEntertainmentLinkNpcServer(nts);
    }

    //NT LINK NPC CLIENT
    public void NTBuildComponentEntertainmentLinkNpcClient(NTS_BuildComponentEntertainmentLinkNpc nts)
    {
        NTBuildComponentEntertainmentLinkNpc(nts);
    }

    private void NTBuildComponentEntertainmentLinkNpc(NTS_BuildComponentEntertainmentLinkNpc nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTidentityIDNpc);

        // The slot changes even when npc is null; with IsLink false the slot is emptied whichever
        // npc the message names.
        EntertainmentSlotController.LinkNpc(npc, nts.SlotIndex, nts.IsLink);
        // Runs after the slot update so both controllers see the new count: billiards runs with
        // one or more linked npcs, events with two or more.
        BilliardGameController.SetActive(EntertainmentSlotController.GetLinkedNpcsCount(), EntertainmentSlotController);
        GameEventController.SetActive(EntertainmentSlotController.GetLinkedNpcsCount(), EntertainmentSlotController);


        if (npc != null && nts.IsLink)
        {
            // A joining npc is given the current game's play time and starts its effect here.
            npc.NpcAttributeController.NpcEntertainmentController.Reinit(GetCurrentPlayTime());
            npc.NpcEffectController.Play(this);
        }


        if (npc != null && nts.IsFinished)
        {
            //give npc sm end message based on last used card game
            npc.NpcAttributeController.NpcEntertainmentController.BuildComponentCheckLastUsed = this;
            // The mood entry comes from the card game current when the npc finishes, stamped with
            // the message's time.
            MoodManager.TryADDSMSelf(npc.NpcStatusController, CardGameController.GetPSICardTableSlotByID(CardGameController.CurrentCardGameIndex).SMIDWhenFinishedDefault, nts.TimeStamp);
        }

        // The card mesh may be hidden while anyone is linked, depending on the game's data.
        CardGameController.CheckDisableMeshByNpcLinked(EntertainmentSlotController.GetLinkedNpcsCount());

        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    //NT set blocked server
    public void NTBuildComponentEntertainmentSetBlockedServer(bool isBlocked, float time)
    {
        NTS_BuildComponentEntertainmentSetBlocked nts = new NTS_BuildComponentEntertainmentSetBlocked()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDBuildComponent = NTIdentity.ID,
            IsBlocked = isBlocked,
            Time = time,
        };
        // Applied locally and sent before the npcs are removed.
        NTBuildComponentEntertainmentSetBlocked(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentEntertainmentSetBlockedServer(nts);

        //kick npcs out of entertainment that are in entertainment
        List<Creature> l = TableSlotController.GetLinkedCreaturesSL();
        // Jobs end, with the blocked reason, for every creature linked to a table slot.
        NpcJobManager.FinishJobsServer(l, JobBase.JOB_FINISHREASON_ENTERTAINMENT_BLOCKED);
    }

    //NT set blocked client
    public void NTBuildComponentEntertainmentSetBlockedClient(NTS_BuildComponentEntertainmentSetBlocked nts)
    {
        NTBuildComponentEntertainmentSetBlocked(nts);
    }

    private void NTBuildComponentEntertainmentSetBlocked(NTS_BuildComponentEntertainmentSetBlocked nts)
    {
        GameEventController.SetBlocked(nts.IsBlocked, nts.Time);
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }


    //Change Info


    public string GetCurrentGameName()
    {
        // Only card tables report a game title; bars and the default type return Settings.UNKNOWN.
        if (ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.EntertainmentType == ENTERTAINMENT_TYPE.CARDTABLE)
        {
            return CardGameController.GetPSICardTableSlotByID(CardGameController.CurrentCardGameIndex).Title;
        }
        return Settings.UNKNOWN;
    }

    public float GetCurrentPlayTime()
    {
        // Reads the card game's play time whatever the entertainment type; an unmatched ID falls
        // back to the first slot entry.
        return CardGameController.GetPSICardTableSlotByID(CardGameController.CurrentCardGameIndex).TimePlayDefault;
    }



    public override void ResetTransparency()
    {
        // The base pass runs first, then table slots, card mesh and balls each reapply their own
        // visibility.
        base.ResetTransparency();
        TableSlotController.ResetTransparency(this);
        CardGameController.ResetMeshDisabled();
        BilliardGameController.ResetTransparency();
    }

    public string CreateCommandMessage(Creature creature)
    {
        // Card tables name the game, bars name the building item's title, and other types return
        // Settings.UNKNOWN.
        if (ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.EntertainmentType == ENTERTAINMENT_TYPE.CARDTABLE)
        {
            return LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_playing_game_00"), GetCurrentGameName());
        }
        else if (ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.EntertainmentType == ENTERTAINMENT_TYPE.BAR)
        {
            return LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_playing_relax_00"), ItemBuildComponent.PSIItem.Title);
        }
        return Settings.UNKNOWN;
    }

    public string TryCreatePlayMsg(Npc npc)
    {
        // Collects every linked npc except the one the message is for.
        npcsPlaying.Clear();

        foreach (EntertainmentSlotController.EntertainmentSlot eS in EntertainmentSlotController.EntertainmentSlots)
        {
            if (eS.LinkedNpc != null && eS.LinkedNpc != npc) { npcsPlaying.Add(eS.LinkedNpc); }
        }

        // The template is chosen by the number of other npcs: _p1 for none, and _p2 to _p4 with
        // one to three first names. An npc with two companions at a card table gets p3 with both
        // names. Four or more others fall back to p1 with no names.
        if (ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.EntertainmentType == ENTERTAINMENT_TYPE.CARDTABLE)
        {
            if (npcsPlaying.Count == 0)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_game00_p1"), GetCurrentGameName());
            }
            else if (npcsPlaying.Count == 1)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_game00_p2"), GetCurrentGameName(), npcsPlaying[0].CreatureControlInfo.FirstName);
            }
            else if (npcsPlaying.Count == 2)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_game00_p3"), GetCurrentGameName(), npcsPlaying[0].CreatureControlInfo.FirstName, npcsPlaying[1].CreatureControlInfo.FirstName);
            }
            else if (npcsPlaying.Count == 3)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_game00_p4"), GetCurrentGameName(), npcsPlaying[0].CreatureControlInfo.FirstName, npcsPlaying[1].CreatureControlInfo.FirstName, npcsPlaying[2].CreatureControlInfo.FirstName);
            }
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_game00_p1"), GetCurrentGameName());
        }
        else if (ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.EntertainmentType == ENTERTAINMENT_TYPE.BAR)
        {
            // Bars use the same count scheme, with the item title in place of the game name.
            if (npcsPlaying.Count == 0)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_relax00_p1"), ItemBuildComponent.PSIItem.Title);
            }
            else if (npcsPlaying.Count == 1)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_relax00_p2"), ItemBuildComponent.PSIItem.Title, npcsPlaying[0].CreatureControlInfo.FirstName);
            }
            else if (npcsPlaying.Count == 2)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_relax00_p3"), ItemBuildComponent.PSIItem.Title, npcsPlaying[0].CreatureControlInfo.FirstName, npcsPlaying[1].CreatureControlInfo.FirstName);
            }
            else if (npcsPlaying.Count == 3)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_relax00_p4"), ItemBuildComponent.PSIItem.Title, npcsPlaying[0].CreatureControlInfo.FirstName, npcsPlaying[1].CreatureControlInfo.FirstName, npcsPlaying[2].CreatureControlInfo.FirstName);
            }
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_relax00_p1"), ItemBuildComponent.PSIItem.Title);
        }

        return Settings.UNKNOWN;
    }

    public void CreateJobSelectInfoIcons(JobSelectInfo jobSelectInfo)
    {
        // The job select icons come from the building's entertainment info.
        jobSelectInfo.JobInfo.SpriteValid = ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.SpriteJobValid;
        jobSelectInfo.JobInfo.SpriteInvalid = ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.SpriteJobInvalid;
    }

    public override void SetAllSpeeds(float speedModifier)
    {
        base.SetAllSpeeds(speedModifier);
        // The billiard animation speed follows the game speed.
        BilliardGameController.SetAllSpeeds(speedModifier);
    }

    public bool IsInActivePlay()
    {
        // Any linked npc counts as active play, which blocks game changes.
        return EntertainmentSlotController.GetLinkedNpcsCount() != 0;
    }
}
