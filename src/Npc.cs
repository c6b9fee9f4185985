/*
 * Represents a colonist creature as a hub of per-concern controllers for movement, jobs,
 * animation, item use, look, combat, status, attributes, effects, interaction, trade, quests,
 * relationships and prisoners. Init wires them to this Npc, and the per-frame server and client
 * updates fan out to them in a fixed order. Incoming status states (dead, immobilized, alive)
 * become local transitions: an off-state or go-to job, an animation, dropped weapons, a UI refresh
 * and, on the main owner only, a log message. NpcOverviewInfo holds marker sprite and color ids
 * that are saved, loaded and synced through network state updates.
 */
using UnityEngine;

public class Npc : Creature
{
    public bool IS_DEBUG_JOBSECTIONS = false;

    [SerializeField]
    public NpcMoveController NpcMoveController;
    [SerializeField]
    public NpcJobController NpcJobController;
    [SerializeField]
    public NpcAnimationController NpcAnimationController;
    [SerializeField]
    public NpcItemUseController NpcItemUseController;
    [SerializeField]
    public NpcLookController NpcLookController;
    [SerializeField]
    public CreatureCombatController CreatureCombatController;
    [SerializeField]
    public NpcStatusController NpcStatusController;
    [SerializeField]
    public NpcAttributeController NpcAttributeController;
    [SerializeField]
    public NpcEffectController NpcEffectController;
    [SerializeField]
    public NpcInteractController NpcInteractController;
    [SerializeField]
    public NpcTradeController NpcTradeController;
    [SerializeField]
    public NpcQuestController NpcQuestController;
    [SerializeField]
    public NpcRelationShipController NpcRelationShipController;
    [SerializeField]
    public NpcPrisonerController NpcPrisonerController;

    [SerializeField]
    public NpcOverviewInfo NpcOverviewInfo;

    public UITopNpcSectionMainPanelScript UITopNpcSectionMainPanelScript;
    public UIIconNpcNamePanelScript UIIconNpcNamePanelScript;

    public UIIconWorkProgressPanelScript UIIconWorkProgressPanelScript;

    public Npc()
    {
    }
    public override void Init(long timeStamp)
    {
        NpcAttributeController.Init(this); //Ja gut dass die am Anfang is.. sonst Probs

        NpcJobController.Init(this);
        NpcMoveController.Init(this);

        // Runs after NpcMoveController.Init and resets its TPNL with the value of the AI player
        // found by this creature's owner id.
        NpcMoveController.ResetTPNL(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID).GetTPNL());
        NpcAnimationController.Init(this);
        NpcItemUseController.Init(this);
        NpcLookController.Init(this);

        CreatureCombatController.Init(this);
        NpcStatusController.Init(this, timeStamp);
        NpcEffectController.Init(this);
        NpcInteractController.Init(this);
        NpcTradeController.Init(this);
        NpcQuestController.Init(this);

        NpcRelationShipController.Init(this, timeStamp);

        NpcPrisonerController.Init(this);

        // Called last, once every controller field has had its Init with this Npc.
        LinkBaseControllers(this);

    }

    public void Load()
    {

    }

    /// <summary>
    /// Animation gets the speed twice, for tool and normal speed floats, while the item use
    /// controller is told to update without a value.
    /// </summary>
    public override void SetAllSpeeds(float speed)
    {
        NpcAnimationController.SetFloatSpeedTool(speed);
        NpcAnimationController.SetFloatSpeed(speed);

        NpcItemUseController.SetAllSpeeds();
        NpcStatusController.SetAllSpeeds(speed);
    }

    /// <summary>
    /// The network type is cast to StatusController.STATE; any state other than the three handled
    /// cases does nothing here.
    /// </summary>
    public override void SetCreatureMainStatusUpdate(NTS_CreatureStatusState nts)
    {
        StatusController.STATE type = (StatusController.STATE) nts.Type;
        switch (type)
        {
            case StatusController.STATE.DEAD:
                Kill((StatusManager.KILLTYPE) nts.KillType, nts.SEIDMortal, nts.TimeStamp);
                break;
            case StatusController.STATE.IMMOBILIZED:
                Immobilize(nts.IsInBed);
                break;
            case StatusController.STATE.ALIVE:
                SetAlive(nts.IsInBed, nts.TimeStamp);
                break;
        }
    }

    /// <summary>
    /// Puts the creature back into a living job: in bed it gets a BED_REST off-state in its current
    /// bed slot and keeps a sleeping animation; otherwise it gets a go-to job for the terrain block
    /// of the container its move controller is linked to, with WAITTIME_DONOTHING.
    /// </summary>
    private void SetAlive(bool isInBed, long timeStamp)
    {
        if (isInBed)
        {
            //Damit er wieder im Bett ist
            CreatureJobOffState.CreateInstantBed(this, NpcStatusController.BedNpcSlotCurrent.BuildComponent, NpcStatusController.BedNpcSlotCurrent.Index, CreatureJobOffState.TYPE.BED_REST);

            NpcAnimationController.SetAlive(-1);

            NpcAnimationController.SetSleeping(NpcAnimationController.GetSleepIndex(), true, CreatureAnimationController.SLEEP_STATE.NULL);
        }
        else
        {
            //Damit er wieder im TB is.
            TerrainBlock tb = NpcMoveController.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock;
            CreatureJobGoToTerrainBlock.InstantInit(this, tb, timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);

            NpcAnimationController.SetAlive(-1);
        }

        NpcLookController.ResetLookController();
        // Combat immobility after-timer is set from the same timestamp that came with the status
        // update.
        CreatureCombatController.SetImmoAfterTimer(timeStamp);

        UpdateUI();

        // Only the main owner writes the log entry, with the first name in green.
        if (NTIdentity.IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_immobiized_over", new LMColorMsg[]{ new LMColorMsg(CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN)}), this);
        }
    }



    /// <summary>
    /// Uses BED_IMMOBILIZED with a sleeping animation when in bed, or an IMMOBILIZED ground
    /// off-state with an immobilized animation otherwise.
    /// </summary>
    private void Immobilize(bool isInBed)
    {
        if(isInBed)
        {
            CreatureJobOffState.CreateInstantBed(this, NpcStatusController.BedNpcSlotCurrent.BuildComponent, NpcStatusController.BedNpcSlotCurrent.Index, CreatureJobOffState.TYPE.BED_IMMOBILIZED);
            NpcAnimationController.SetSleeping(NpcAnimationController.GetSleepIndex(), true, CreatureAnimationController.SLEEP_STATE.NULL);
        } else
        {
            CreatureJobOffState.CreateInstantGround(this, CreatureJobOffState.TYPE.IMMOBILIZED);
            NpcAnimationController.SetImmobilized(NpcAnimationController.GetImmobilizedIndex());
        }

        NpcLookController.ResetLookController();

        //Waffenitems werden ned automatisch gedropped -> Sofort
        NpcItemUseController.UnEquipWeaponMelee(NTTimeManager.NTTimeGame);
        NpcItemUseController.UnEquipWeaponRange(NTTimeManager.NTTimeGame);
        NpcItemUseController.UnEquipWeaponBlock(NTTimeManager.NTTimeGame);

        UpdateUI();

        if (NTIdentity.IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_immobiized_default", new LMColorMsg[] { new LMColorMsg(CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), this);
        }
    }
    /// <summary>
    /// Always uses a DEAD ground off-state, even if the creature was in bed, then unlinks it from
    /// beds and the space program with the given timestamp.
    /// </summary>
    private void Kill(StatusManager.KILLTYPE killType, int seMortalID, long timeStamp)
    {
        CreatureJobOffState.CreateInstantGround(this, CreatureJobOffState.TYPE.DEAD);
        NpcLookController.ResetLookController();
        NpcAnimationController.SetDead(NpcAnimationController.GetDeadIndex());

        BuildComponentBed.UnlinkOnDie(this, timeStamp);
        BuildComponentSpaceProgram.SPNpcsInfo.UnlinkOnDie(this, timeStamp);

        NpcItemUseController.UnEquipWeaponMelee(NTTimeManager.NTTimeGame);
        NpcItemUseController.UnEquipWeaponRange(NTTimeManager.NTTimeGame);
        NpcItemUseController.UnEquipWeaponBlock(NTTimeManager.NTTimeGame);

        UpdateUI();

        if (NTIdentity.IsMainOwner())
        {
            // Only the DEFAULT_VALUE kill type looks up the item by seMortalID and puts its title
            // into the message as a second red argument; other kill types pass just the first
            // name.
            if (killType == StatusManager.KILLTYPE.DEFAULT_VALUE)
            {
                ItemSE itemSE = ItemDataBase.GetItemSEByID(seMortalID);
                LogInfo.AddMsgLinkedPosition(
                    LanguageManager.CreateMsg(StatusManager.GetRightLogInfoDeathMsgKey(NpcStatusController, killType),
                        new LMColorMsg[]
                        {
                            new LMColorMsg(CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED),
                            new LMColorMsg(itemSE.Title, MainManager.Constants.COLOR_LM_RED)
                        }), this);
            } else
            {
                LogInfo.AddMsgLinkedPosition(
                    LanguageManager.CreateMsg(StatusManager.GetRightLogInfoDeathMsgKey(NpcStatusController, killType),
                        new LMColorMsg[]
                        {
                            new LMColorMsg(CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)
                        }), this);
            }
        }
    }

    /// <summary>
    /// Refreshes only the name panel, unlike UpdateUI, which also touches the top panel and the
    /// player npc list.
    /// </summary>
    public void UpdateUIReInit()
    {
        if (UIIconNpcNamePanelScript != null)
        {
            UIIconNpcNamePanelScript.ReInit(this);
        }
    }
    /// <summary>
    /// Each panel reference is checked before use because either panel may be unassigned; the name
    /// panel gets its full ReInit before its signs and sleep markers are refreshed.
    /// </summary>
    public override void UpdateUI()
    {
        PlayerNpcController.TryReInitExistingCreatureS(this);

        if (UITopNpcSectionMainPanelScript != null)
        {
            UITopNpcSectionMainPanelScript.ReInit(this);
        }
        if (UIIconNpcNamePanelScript != null)
        {
            UIIconNpcNamePanelScript.ReInit(this);
        }

        if (UIIconNpcNamePanelScript != null)
        {
            UIIconNpcNamePanelScript.ReInitSigns();
        }

        if (UIIconNpcNamePanelScript != null)
        {
            UIIconNpcNamePanelScript.ReInitSleep();
        }

    }

    /// <summary>
    /// Without a top panel it returns before the base call, so neither the base indices nor the
    /// work panel state update run.
    /// </summary>
    public override void UpdateUITopPanelIndices()
    {
        if(UITopNpcSectionMainPanelScript == null)
        {
            return;
        }
        base.UpdateUITopPanelIndices();
        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.RecheckAndSendStateUpdate();
    }

    /// <summary>
    /// Status is restored first, then the alive animation and look; only the top panel is
    /// reinitialized here, not the name panel.
    /// </summary>
    public void Resurrect()
    {
        NpcStatusController.ResurrectNpc();
        NpcAnimationController.SetAlive(-1);
        NpcLookController.ResetLookController();

        PlayerNpcController.TryReInitExistingCreatureS(this);
        if(UITopNpcSectionMainPanelScript != null)
        {
            UITopNpcSectionMainPanelScript.ReInit(this);
        }
    }

    /// <summary>
    /// This method and the two after it ask the top panel to recheck one section and do nothing
    /// when no top panel is assigned.
    /// </summary>
    public void UpdateJobSections()
    {
        if(UITopNpcSectionMainPanelScript != null)
        {
            UITopNpcSectionMainPanelScript.RecheckJobButtons();
        }
    }

    public void UpdateTools()
    {
        if (UITopNpcSectionMainPanelScript != null)
        {
            UITopNpcSectionMainPanelScript.RecheckTools();
        }
    }

    public void UpdateSchedules()
    {
        if (UITopNpcSectionMainPanelScript != null)
        {
            UITopNpcSectionMainPanelScript.RecheckSchedule();
        }
    }

    /// <summary>
    /// Forwards to the name panel when present; isShowMsg defaults to true.
    /// </summary>
    public void SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE rsType, UIIconNpcNamePanelScript.RS_COLOR_TYPE rsColorType, bool isShowMsg = true)
    {
        if(UIIconNpcNamePanelScript != null)
        {
            UIIconNpcNamePanelScript.SetReleationShipTalkIconActive(rsType,rsColorType, isShowMsg);
        }
    }

    public override bool IsInteractionBlocked()
    {
       return base.IsInteractionBlocked();
    }

    //Server
    public override void UpdateCreatureServer()
    {
        // A destroyed npc skips the whole server update, including the base class part.
        if (NpcStatusController.IsDestroyed)
        {
            return;
        }
        base.UpdateCreatureServer();

        NpcMoveController.UpdateNpcMoveController();
        NpcAttributeController.UpdateAttributeController();
        NpcItemUseController.UpdateNpcItemUseControllerServer();
        NpcJobController.UpdateNpcJobControllerServer();
        // Rechecked here so that if IsDestroyed became true during the move, attribute, item use
        // or job steps, combat, look, effects, interaction, prisoner and fire checks are skipped
        // this frame.
        if (NpcStatusController.IsDestroyed)
        {
            return;
        }
        CreatureCombatController.UpdateServer();
        NpcLookController.UpdateNpcLookController();

        NpcEffectController.UpdateCreatureEffectController();
        NpcInteractController.UpdateNpcInteractController();
        NpcPrisonerController.UpdateNpcPrisonerControllerServer();
        // Fire detection runs only in the server update.
        FireManager.CheckDetectFireCreatureServer(this);

    }


    /// <summary>
    /// Animation is updated in the late phase, after all controller updates of the frame.
    /// </summary>
    public override void LateUpdateCreatureServer()
    {
        NpcAnimationController.LateUpdateAnimationController();
    }

    //Client
    public override void UpdateCreatureClient()
    {
        // The client path mirrors the server one but has no item use update, uses the client job
        // and prisoner variants, runs look before combat and has no fire check.
        if (NpcStatusController.IsDestroyed)
        {
            return;
        }
        base.UpdateCreatureClient();

        NpcMoveController.UpdateNpcMoveController();
        NpcAttributeController.UpdateAttributeController();
        NpcJobController.UpdateNpcJobControllerClient();
        if (NpcStatusController.IsDestroyed)
        {
            return;
        }
        NpcLookController.UpdateNpcLookController();
        CreatureCombatController.UpdateClient();


        NpcEffectController.UpdateCreatureEffectController();
        NpcInteractController.UpdateNpcInteractController();
        NpcPrisonerController.UpdateNpcPrisonerControllerClient();
    }
    public override void LateUpdateCreatureClient()
    {
        NpcAnimationController.LateUpdateAnimationController();
    }

    //ReInit
    public void ReInitFromNpcInitInfoPreInit(NpcInitInfo npcInitInfo, long timeStamp)
    {
        // Status gets the age from the init info and the max age from the creature item data;
        // names and gender are copied, then the object is placed at the start position and named
        // after the first name.
        NpcStatusController.InitPre(npcInitInfo.Age, ItemCreature.PSICreatureStatusInfo.MaxAge, timeStamp);

        CreatureControlInfo.FirstName = npcInitInfo.FirstName;
        CreatureControlInfo.LastName = npcInitInfo.LastName;
        CreatureControlInfo.Gender = npcInitInfo.Gender;

        transform.position = npcInitInfo.StartPosition;
        gameObject.name = CreatureControlInfo.FirstName;
    }

    public void ReInitFromNpcInitInfoPostInit(NpcInitInfo npcInitInfo, long timeStamp)
    {
        // Look and attributes are set from the init info only after the pre-init step has set the
        // status and names.
        NpcLookController.InitFromNpcInitInfo(npcInitInfo);
        NpcAttributeController.ReInitFromNpcInitInfo(npcInitInfo, timeStamp);

        Log.Writeln(Log.INIT, "NPC: " + CreatureControlInfo.FirstName);
    }

    public void LoadFromNpcInitInfoPostInit()
    {
        // The load path only logs; no look or attribute data is read from init info.
        Log.Writeln(Log.INIT, "NPC: " + CreatureControlInfo.FirstName);
    }

    public override void ResetTranparency()
    {
        // After the base reset, a stored visibility change is applied again through SetVisible.
        base.ResetTranparency();

        //WICHTIG
        if (isVisibilityChanged)
        {
            SetVisible(currentVisibility);
        }
    }

    /// <summary>
    /// Visibility is forwarded to the look, item use, effect and status controllers, and the name
    /// panel flag is set directly.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        NpcLookController.SetVisible(isVisible);
        NpcItemUseController.SetVisibile(isVisible);
        NpcEffectController.SetVisible(isVisible);
        NpcStatusController.SetVisible(isVisible);

        //Wichtig -> Weil UpdateUI() nicht aufgerufen wird
        if (UIIconNpcNamePanelScript != null)
        {
            UIIconNpcNamePanelScript.IsVisible = isVisible;
        }
    }

    public override void OnLinkAction(object linkedObject)
    {
        // The base link action runs before the status controller sees the linked object.
        base.OnLinkAction(linkedObject);
        NpcStatusController.OnLinkItemActon(linkedObject);
    }
}

/// <summary>
/// Two marker ids for an npc, copied one-to-one to and from SaveNpcOverviewInfo.
/// </summary>
[System.Serializable]
public class NpcOverviewInfo
{
    public int MarkerSpriteID;
    public int MarkerColorID;

    public NpcOverviewInfo()
    {
    }

    public void Load(SaveNpcOverviewInfo save)
    {
        MarkerSpriteID = save.MarkerSpriteID;
        MarkerColorID = save.MarkerColorID;
    }

    public SaveNpcOverviewInfo Save()
    {
        SaveNpcOverviewInfo save = new SaveNpcOverviewInfo()
        {
            MarkerSpriteID = MarkerSpriteID,
            MarkerColorID = MarkerColorID
        };

        return save;
    }

    //Nts für Multiplayer
    public void NTSetMarkerClient(Npc npc, int markerID, int colorID)
    {
        // The marker is applied locally first, then the same update is queued with the network
        // state update manager under the npc's network id.
        NTS_StateUpdateNpcOverviewInfo nts = new NTS_StateUpdateNpcOverviewInfo()
        {
            NpcID = npc.NTIdentity.ID,
            MarkerSpriteID = markerID,
            MarkerColorID = colorID
        };

        NTSetMarker(nts);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcOverviewInfo.AddStateUpdate(nts.NpcID, nts);
    }

    public void NTSetMarker(NTS_StateUpdateNpcOverviewInfo nts)
    {
        // Applies an update to both ids; NTSetMarkerClient calls it for its local change, and it
        // takes any other state update passed to it.
        MarkerSpriteID = nts.MarkerSpriteID;
        MarkerColorID = nts.MarkerColorID;
    }
}

/// <summary>
/// Adds no members to CreatureControlInfo.
/// </summary>
[System.Serializable]
public class NpcControlInfo : CreatureControlInfo
{

}
