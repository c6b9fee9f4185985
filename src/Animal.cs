/*
 * Animal is a Creature assembled from serialized controller components, and the Animal itself
 * keeps little state beyond its references to them. Init hands itself to each controller, then
 * links the base controllers. Each server or client update ticks movement, attributes, look and
 * job before checking whether the status controller reports the animal destroyed; only then do
 * combat, ranged attack and static position run. Network status messages are turned into Kill,
 * Immobilize or SetAlive, and each of these drives look, animation and UI together. Many Creature
 * overrides just forward to the static position controller, and the UI helpers skip any panel the
 * animal lacks.
 */
using UnityEngine;

public class Animal : Creature
{
    [SerializeField]
    public AnimalMoveController AnimalMoveController;
    [SerializeField]
    public AnimalAnimationContoller AnimalAnimationContoller;
    [SerializeField]
    public AnimalJobController AnimalJobController;
    [SerializeField]
    public CreatureCombatController CreatureCombatController;
    [SerializeField]
    public AnimalStatusController AnimalStatusController;
    [SerializeField]
    public AnimalLookController AnimalLookController;
    [SerializeField]
    public AnimalItemUseController AnimalItemUseController;
    [SerializeField]
    public AnimalAttributeController AnimalAttributeController;
    [SerializeField]
    public AnimalRangeAttackController AnimalRangeAttackController;
    [SerializeField]
    public CreatureStaticPositionController CreatureStaticPositionController;
    [SerializeField]
    public AnimalInteractController AnimalInteractController;
    [SerializeField]
    public AnimalEffectController AnimalEffectController;

    //UI
    public UITopPetSectionMainPanelScript UITopPetSectionMainPanelScript;
    public UIIconHealthPanelScript UIIconHealthPanelScript;

    #region DEFAULT

    /// <summary>
    /// Only the status controller receives the timestamp. LinkBaseControllers runs after every
    /// controller's Init, so the links it makes point at controllers that are already initialized.
    /// </summary>
    public override void Init(long timeStamp)
    {
        //at first Status Controller
        this.AnimalStatusController.Init(this, timeStamp);
        this.AnimalMoveController.Init(this);
        this.AnimalAnimationContoller.Init(this);
        this.AnimalJobController.Init(this);
        this.CreatureCombatController.Init(this);
        this.AnimalLookController.Init(this);
        this.AnimalItemUseController.Init(this);
        this.AnimalAttributeController.Init(this);
        this.AnimalRangeAttackController.Init(this);
        this.AnimalInteractController.Init(this);
        this.AnimalEffectController.Init(this);
        this.CreatureStaticPositionController.Init(this);
        LinkBaseControllers(this);
        Log.Writeln(Log.INIT, "Animal: " + this.gameObject.name);
    }

    /// <summary>
    /// Stores the item that ReInitFromAnimalInitInfoPreInit and the animation index getters read.
    /// The item's title serves as the default first name until init info replaces it.
    /// </summary>
    public void InitFromItem(ItemCreature item)
    {
        this.ItemCreature = item;
        this.CreatureControlInfo.FirstName = item.PSIItem.Title;
    }

    /// <summary>
    /// Reads ItemCreature for MaxAge, so InitFromItem must run first or this call fails. It
    /// overrides the item-title name with the init info's name and renames the GameObject to match.
    /// </summary>
    public void ReInitFromAnimalInitInfoPreInit(AnimalInitInfo animalInitInfo, long timeStamp)
    {
        //at first Status Controller
        this.AnimalStatusController.InitPre(animalInitInfo.Age, this.ItemCreature.PSICreatureStatusInfo.MaxAge, timeStamp);
        this.CreatureControlInfo.FirstName = animalInitInfo.FirstName;
        this.CreatureControlInfo.Gender = animalInitInfo.Gender;
        this.gameObject.name = this.CreatureControlInfo.FirstName;
        this.AnimalLookController.ReInitFromAnimalInitInfoPreInit(this, animalInitInfo, timeStamp);
    }

    /// <summary>
    /// One speed value goes to animation, status, static position and effect controllers alike. The
    /// animation controller also derives a separate FFS speed from it.
    /// </summary>
    public override void SetAllSpeeds(float speed)
    {
        this.AnimalAnimationContoller.SetFloatSpeed(speed);
        this.AnimalStatusController.SetAllSpeeds(speed);
        this.CreatureStaticPositionController.SetAllSpeeds(speed);
        this.AnimalEffectController.SetFloatSpeed(speed);
    }

    public override void UpdateCreatureServer()
    {
        base.UpdateCreatureServer();
        this.AnimalMoveController.UpdateNpcMoveController();
        this.AnimalAttributeController.UpdateAttributeController();
        this.AnimalLookController.UpdateAnimalLookController();
        this.AnimalJobController.UpdateNpcJobControllerServer();

        // A destroyed animal still gets movement, attribute, look and job updates. Only combat,
        // ranged attack, static position and, on the server, fire detection are skipped.
        if (this.AnimalStatusController.IsDestroyed) return;

        this.CreatureCombatController.UpdateServer();
        this.AnimalRangeAttackController.UpdateServer();
        this.CreatureStaticPositionController.UpdateServer();

        // Fire detection runs only on the server path; the client update has no counterpart.
        FireManager.CheckDetectFireCreatureServer(this);
    }

    public override void LateUpdateCreatureServer()
    {
        this.AnimalAnimationContoller.LateUpdateAnimationController();
        this.CreatureStaticPositionController.LateUpdateServer();
    }

    public override void UpdateCreatureClient()
    {
        base.UpdateCreatureClient();
        this.AnimalMoveController.UpdateNpcMoveController();
        this.AnimalAttributeController.UpdateAttributeController();
        this.AnimalLookController.UpdateAnimalLookController();
        this.AnimalJobController.UpdateNpcJobControllerClient();

        if (this.AnimalStatusController.IsDestroyed) return;

        this.CreatureCombatController.UpdateClient();
        this.AnimalRangeAttackController.UpdateClient();
        this.CreatureStaticPositionController.UpdateClient();
    }

    public override void LateUpdateCreatureClient()
    {
        base.LateUpdateCreatureClient();
        this.AnimalAnimationContoller.LateUpdateAnimationController();
        this.CreatureStaticPositionController.LateUpdateClient();
    }

    /// <summary>
    /// The message type is cast to the status state enum. Any state other than dead, immobilized or
    /// alive is ignored.
    /// </summary>
    public override void SetCreatureMainStatusUpdate(NTS_CreatureStatusState nts)
    {
        switch ((StatusController.STATE)nts.Type)
        {
            case StatusController.STATE.DEAD:
                this.Kill((StatusManager.KILLTYPE)nts.KillType, nts.SEIDMortal, nts.TimeStamp);
                break;
            case StatusController.STATE.IMMOBILIZED:
                this.Immobilize();
                break;
            case StatusController.STATE.ALIVE:
                this.SetAlive(nts.TimeStamp);
                break;
        }
    }

    /// <summary>
    /// Passing -1 drops the overlay animation layer's weight to 0, which hands the pose back to the
    /// base layer.
    /// </summary>
    private void SetAlive(long timeStamp)
    {
        this.AnimalLookController.ResetLookController();
        this.AnimalAnimationContoller.SetAlive(-1);
        this.UpdateUI();
    }

    /// <summary>
    /// The job-off ground state, wounded pose and jump reset are applied together. If a jump were
    /// left active, the creature would keep its jump state while immobilized.
    /// </summary>
    private void Immobilize()
    {
        CreatureJobOffState.CreateInstantGround(this, CreatureJobOffState.TYPE.IMMOBILIZED);
        this.AnimalLookController.ResetLookController();
        this.AnimalAnimationContoller.SetImmobilized(this.AnimalAnimationContoller.GetImmobilizedIndex());
        this.CreatureStaticPositionController.ResetJump();
        this.UpdateUI();
    }

    /// <summary>
    /// Whether the explosion on death activates decides the death clip. For example, a true result
    /// uses GetDeadExplode, and an index of -1 there still falls back to the generic death state.
    /// </summary>
    private void Kill(StatusManager.KILLTYPE killType, int seMortalID, long timeStamp)
    {
        CreatureJobOffState.CreateInstantGround(this, CreatureJobOffState.TYPE.DEAD);
        this.AnimalLookController.SetDead();
        bool IsExplode = this.CreatureCombatController.TryActivateExplosionOnDeath(timeStamp);
        this.AnimalAnimationContoller.SetDead(IsExplode ? this.AnimalAnimationContoller.GetDeadExplode() : this.AnimalAnimationContoller.GetDeadIndex());
        this.CreatureStaticPositionController.ResetJump();
        TerrainJobManager.TryDestroyTerrainJobHuntFromKill(this);
        // The health icon is removed through the overview panel before UpdateUI refreshes the
        // remaining panels.
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconHealthPanelScript(this.UIIconHealthPanelScript);
        this.UpdateUI();

        // Only the main owner writes the death message, so it is logged once rather than by every
        // peer.
        if (this.NTIdentity.IsMainOwner())
        {
            // For the default kill type, the message gets a second red argument: the title of the
            // status-effect item looked up by seMortalID. Other kill types show only the animal's
            // name.
            if (killType == StatusManager.KILLTYPE.DEFAULT_VALUE)
            {
                ItemSE itemSe = ItemDataBase.GetItemSEByID(seMortalID);
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg(StatusManager.GetRightLogInfoDeathMsgKey(this.AnimalStatusController, killType), new LMColorMsg(this.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED), new LMColorMsg(itemSe.Title, MainManager.Constants.COLOR_LM_RED)), this);
            }
            else
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg(StatusManager.GetRightLogInfoDeathMsgKey(this.AnimalStatusController, killType), new LMColorMsg(this.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)), this);
            }
        }
    }

    /// <summary>
    /// Refreshes the top pet section, then the health icon's status and sleep displays. Each panel
    /// is null-checked because an animal need not have either.
    /// </summary>
    public override void UpdateUI()
    {
        //UI TOP PANEL
        PlayerNpcController.TryReInitExistingCreatureS(this);
        if (this.UITopPetSectionMainPanelScript != null)
        {
            this.UITopPetSectionMainPanelScript.ReInit(this);
        }

        //TopPanel
        if (this.UIIconHealthPanelScript != null)
        {
            this.UIIconHealthPanelScript.ReInitStatusChange();
        }

        //TopPanel
        if (this.UIIconHealthPanelScript != null)
        {
            this.UIIconHealthPanelScript.ReInitSleep();
        }
    }

    public override void UpdateUITopPanelIndices()
    {
        // Animals without a pet section in the top panel skip both the index update and the state
        // resend.
        if (this.UITopPetSectionMainPanelScript == null) return;
        base.UpdateUITopPanelIndices();
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.RecheckAndSendStateUpdate();
    }

    public void UpdateTools()
    {
        if (this.UITopPetSectionMainPanelScript != null)
        {
            this.UITopPetSectionMainPanelScript.RecheckTools();
        }
    }

    public override void DestroyCreature()
    {
        base.DestroyCreature();
        this.CreatureStaticPositionController.DestroyCreature();
    }

    public override bool IsInteractionBlocked()
    {
        return base.IsInteractionBlocked();
    }

    /// <summary>
    /// After the base reset, the stored currentVisibility is re-applied through SetVisible if
    /// visibility had been changed. Without this, a hidden animal's look and health icon would not
    /// match its visibility state.
    /// </summary>
    public override void ResetTranparency()
    {
        base.ResetTranparency();
        if (this.isVisibilityChanged)
        {
            this.SetVisible(currentVisibility);
        }
    }
    #endregion

    /// <summary>
    /// The base handler runs first, then the status controller reacts to the linked object.
    /// </summary>
    public override void OnLinkAction(object linkedObject)
    {
        base.OnLinkAction(linkedObject);
        this.AnimalStatusController.OnLinkItemActon(linkedObject);
    }

    /// <summary>
    /// Visibility goes to look, status and the health icon only; the base implementation is not
    /// called.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        this.AnimalLookController.SetVisible(isVisible);
        this.AnimalStatusController.SetVisible(isVisible);
        if (this.UIIconHealthPanelScript != null)
        {
            this.UIIconHealthPanelScript.IsVisible = isVisible;
        }
    }

    /// <summary>
    /// Static, spawn/despawn, break-through and jump-range queries all come from
    /// CreatureStaticPositionController.
    /// </summary>
    public override bool IsStatic()
    {
        return this.CreatureStaticPositionController.IsStatic();
    }

    public override bool IsStaticSpawnDespawn()
    {
        return this.CreatureStaticPositionController.IsStaticSpawnDespawn();
    }

    public override bool IsCanBreakThroughConstructions()
    {
        return this.CreatureStaticPositionController.IsCanBreakThroughConstruction();
    }

    public override int GetJumpRangeNavSearch()
    {
        return this.CreatureStaticPositionController.GetRangeNavSearch();
    }

    public override int GetJumpRangeDefaultSearch()
    {
        return this.CreatureStaticPositionController.GetRangeDefaultSearch();
    }

    /// <summary>
    /// This and the following work-progress helpers do nothing when there is no health panel.
    /// Otherwise they forward to its work progress sub-panel.
    /// </summary>
    public void TryReInitWorkPanelFalse()
    {
        if (this.UIIconHealthPanelScript != null)
        {
            this.UIIconHealthPanelScript.UIIconWorkProgressPanelScript.ReInitFalse();
        }
    }

    public void TryReInitWorkPanelTrue(float fillAmount)
    {
        if (this.UIIconHealthPanelScript != null)
        {
            this.UIIconHealthPanelScript.UIIconWorkProgressPanelScript.ReInitTrue(fillAmount);
        }
    }

    public void TryReInitWorkSetFillAmount(float fillAmount)
    {
        if (this.UIIconHealthPanelScript != null)
        {
            this.UIIconHealthPanelScript.UIIconWorkProgressPanelScript.SetFillAmount(fillAmount);
        }
    }

    public void TryReInitWorkIcon(Sprite sprite0, Sprite sprite1)
    {
        if (this.UIIconHealthPanelScript != null)
        {
            this.UIIconHealthPanelScript.UIIconWorkProgressPanelScript.SetIcon(sprite0, sprite1);
        }
    }
}
