/*
 * Runs one part of a reactor group (the reactor, its cooling or its console), with the role chosen
 * by the item's ComponentType. The reactor role owns the fuel rod, core, state and alarm
 * controllers. Its per-frame Update moves temperature, alarms, fuel use and power output forward,
 * and on the server drives the NORMAL, DAMAGED and EXPLODED transitions. The console keeps
 * requested and applied values for generation, cooling and alarm; applying them switches the
 * cooling part's power and the reactor core's flags. Cooling and console reach the reactor through
 * ReactorComponentConnector. Server-side changes are built into network messages and applied
 * locally, while the *Client methods apply the same messages on receivers.
 */
using System;
using UnityEngine;

public class BuildComponentReactorComponent : BuildComponent
{
    /// <summary>
    /// Cast from ItemBuildComponent in both Init and Load. Every role check in this class reads
    /// ComponentType through it, so one of those two must run before Update or any query method.
    /// </summary>
    public ItemBuildComponentReactorComponent ItemBuildComponentReactorComponent;

    [SerializeField]
    public ReactorStateController ReactorStateController = new ReactorStateController();

    [SerializeField]
    public ReactorAlarmController ReactorAlarmController = new ReactorAlarmController();

    [SerializeField]
    public BCMFuelRodController FuelRodController = new BCMFuelRodController();

    /// <summary>
    /// Links this part to the reactor, cooling and console of its group. It is restored in
    /// LoadBuildComponentReactorComponentAfter rather than in the main Load.
    /// </summary>
    public ReactorComponentConnector ReactorComponentConnector = new ReactorComponentConnector();
    public ReactorCore ReactorCore = new ReactorCore();

    /// <summary>
    /// Each Want field pairs a requested WantValue, set from client input or state updates, with an
    /// applied CurrentValue set by NTSetStateServer or NTSetStateClient. For generation, only
    /// CurrentValue == 1 means on in TryUpdateReactorCoreServer.
    /// </summary>
    public Tools.WantInt WantIntConsoleGeneration = new Tools.WantInt();
    /// <summary>
    /// Cooling and alarm wants are constructed with true, while generation uses the default
    /// constructor.
    /// </summary>
    public Tools.WantBool WantBoolConsoleCooling = new Tools.WantBool(true);
    public Tools.WantBool WantBoolConsoleAlarm = new Tools.WantBool(true);

    /// <summary>
    /// Over-alarm result from the previous Update, so the overheat message fires only on a rising
    /// edge. It is saved so a reactor loaded while already over the limit does not log again.
    /// </summary>
    private bool wasOverAlarmLimit;

    /// <summary>
    /// Server-only cool-down, constructed with 10000. Each time it elapses, UpdateSyncServer
    /// broadcasts the current temperature and fuel rod status.
    /// </summary>
    public NTTimerCoolDown ntTimerSyncReactorCore = new NTTimerCoolDown(10000L);
    #region Init

    /// <summary>
    /// Setup for a newly placed component. The reactor role initialises its state controller, fuel
    /// rods and core from the item data, then registers the fuel rod controller with BCM. The
    /// cooling role starts with its power consumer switched off. Every role then re-evaluates
    /// whether it is functional and in use.
    /// </summary>
    public void InitBuildComponentReactorComponent(long timeStamp)
    {
        this.ItemBuildComponentReactorComponent = (ItemBuildComponentReactorComponent)this.ItemBuildComponent;

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        { 
            this.ReactorStateController.Init();

            this.FuelRodController.Init(this, this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.PSIFuelRodInfo);
            this.ReactorCore.Init(this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.PSIReactorCore);

            // Lets BCM reach this reactor's fuel rod controller through its BCMFuelRodControllers
            // list.
            this.BCM.BCMFuelRodControllers.Add(this.FuelRodController);
        }

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING)
        {
            // Cooling stays off until a console turns it on through SetCoolingOnOffFromExtern.
            this.BCM.SetPowerConsumerOnOffDirect(false, timeStamp);
        }

        // Sets the active hook and BCM's in-use flag from the current power and effect state.
        this.UpdateReactorComponentAction(timeStamp);
    }
    #endregion
    #region Load/Save

    /// <summary>
    /// Restores a saved component. The Want values, alarm-edge flag and sync timer are restored for
    /// every role; the reactor-only controllers are loaded only for REACTOR, which also registers
    /// its fuel rod controller with BCM as Init does.
    /// </summary>
    public void LoadBuildComponentReactorComponent(SaveBuildComponentReactorComponent save)
    {
        this.ItemBuildComponentReactorComponent = (ItemBuildComponentReactorComponent)this.ItemBuildComponent;

        this.WantIntConsoleGeneration.Load(save.WantIntConsoleGeneration);
        this.WantBoolConsoleCooling.Load(save.WantBoolConsoleCooling);
        this.WantBoolConsoleAlarm.Load(save.WantBoolConsoleAlarm);

        //Reactor
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            this.FuelRodController.Load(save.SaveBCMFuelRodController, this, this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.PSIFuelRodInfo);
            this.ReactorCore.Load(save.SaveReactorCore, this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.PSIReactorCore);

            this.ReactorStateController.Load(save.SaveReactorStateController, this);

            this.BCM.BCMFuelRodControllers.Add(this.FuelRodController);

            this.ReactorAlarmController.Load(save.SaveReactorAlarmController, this);
        }

        // Restored for every role, although only the reactor role reads it in Update.
        this.wasOverAlarmLimit = save.wasOverAlarmLimit;

        this.ntTimerSyncReactorCore.Load(save.ntTimerSyncUpdate);
    }

    /// <summary>
    /// Second load pass that restores only the connector links between the parts.
    /// </summary>
    public void LoadBuildComponentReactorComponentAfter(SaveBuildComponentReactorComponent save)
    {
        this.ReactorComponentConnector.Load(save.SaveReactorComponentConnector);
    }

    /// <summary>
    /// Settings, core, connector, alarm-edge flag and timer are written for every role. State,
    /// alarm and fuel rod data are added only for the reactor role and stay at their defaults
    /// otherwise.
    /// </summary>
    public SaveBuildComponentReactorComponent SaveBuildComponentReactorComponent()
    {
        SaveBuildComponentReactorComponent save = new SaveBuildComponentReactorComponent
        {
            WantIntConsoleGeneration = this.WantIntConsoleGeneration.Save(),
            WantBoolConsoleCooling = this.WantBoolConsoleCooling.Save(),
            WantBoolConsoleAlarm = this.WantBoolConsoleAlarm.Save(),

            SaveReactorCore = this.ReactorCore.Save(),
            SaveReactorComponentConnector = this.ReactorComponentConnector.Save(),

            wasOverAlarmLimit = this.wasOverAlarmLimit,
            ntTimerSyncUpdate = this.ntTimerSyncReactorCore.Save()
        };

        //Reactor
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            save.SaveReactorStateController = this.ReactorStateController.Save();
            save.SaveReactorAlarmController = this.ReactorAlarmController.Save();

            save.SaveBCMFuelRodController = this.FuelRodController.Save();
            save.SaveReactorCore = this.ReactorCore.Save();
        }

        return save;
    }
    #endregion

    /// <summary>
    /// Base teardown runs first, then this part is disconnected from its group. A fuel rod still
    /// inside is spawned as an item unit on this component's terrain block for its owner, so
    /// removing a loaded reactor does not delete the rod.
    /// </summary>
    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);

        BuildReactorManager.DisconnectReactorComponent(this);

        this.ReactorStateController.Destroy();

        if (!this.FuelRodController.IsEmpty())
        {
            BuildStructureManager.AddItemUnitSpawn(this.FuelRodController.ItemUnit, this.TerrainBlock, this.NTIdentity.OwnerID);
        }
    }

    #region Update

    /// <summary>
    /// Does nothing except in the reactor role. The order matters: alarm-edge logging first, then
    /// temperature, then alarms, then core flags from the console. Fuel use and power output
    /// follow, then the server-only sync, state and too-hot steps, and finally the icons, which
    /// read the results of everything before them.
    /// </summary>
    private void Update()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            bool isOverAlarmlimit = this.ReactorCore.IsOverAlarmLimit();

            // Example: false last frame and true now logs once. True on the next frame matches, so
            // nothing is logged. After dropping to false, a new rise logs again.
            if (isOverAlarmlimit && isOverAlarmlimit != wasOverAlarmLimit)
            {
                // Only the main owner receives the overheat log entry.
                if (this.NTIdentity.IsMainOwner())
                {
                    LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_reactor_overheat", new LMColorMsg(this.ItemBuildComponent.PSIItem.Title, MainManager.Constants.COLOR_LM_RED)), this);
                }
            }

            this.wasOverAlarmLimit = isOverAlarmlimit;

            // Heat from damage is zero without a fuel rod, otherwise (1 - health01) *
            // TemperatueByDamageFactor. Example: health 0.75 with factor 4 gives 0.25 * 4 = 1.0,
            // and full health adds nothing.
            float temperatureIncrease = this.FuelRodController.IsEmpty() ? 0.0f : (1.0f - this.BuildComponentStatusController.GetHealthValue01()) * this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.TemperatueByDamageFactor;
            this.ReactorCore.UpdateReactorCore(temperatureIncrease);

            //ALARM
            this.ReactorAlarmController.SetAlarmOn(this, this.ReactorCore.IsAlarmActive() && this.ReactorCore.IsHeatUp && this.ReactorStateController.State != ReactorStateController.STATE.EXPLODED);
            this.ReactorAlarmController.SetAlarmFastOn(this, this.ReactorCore.IsFastAlarmActive() && this.ReactorCore.IsHeatUp && this.ReactorStateController.State != ReactorStateController.STATE.EXPLODED);

            // The console may be null, in which case the core keeps its own on, cooling and alarm
            // flags apart from the forced-off cases.
            this.TryUpdateReactorCoreServer(this.GetConsole());

            // Consume runs on clients as well as the server; only the server reacts to the fuel
            // rod changing state.
            this.UpdateFuelRodConsumption();
            this.UpdatePowerGeneration();

            this.UpdateSyncServer();
            this.UpdateReactorStateControllerServer();
            this.UpdateTooHotServer();

            this.UpdateIcons();
        }
    }

    /// <summary>
    /// Skipped when BCM has no fuel panel. The power-off icon needs a temperature of exactly 0, and
    /// all three icons are hidden once the reactor has exploded.
    /// </summary>
    private void UpdateIcons()
    {
        if (this.BCM.UIIconFuelRequiredPanelScript == null)
        {
            return;
        }

        this.BCM.UIIconFuelRequiredPanelScript.SetIsPowerOffSpecial(this.ReactorCore.TemperatureCurrent == 0.0f && !this.IsExploded());
        this.BCM.UIIconFuelRequiredPanelScript.SetIsFuelRodEmpty(this.FuelRodController.IsEmpty() && !this.IsExploded());
        this.BCM.UIIconFuelRequiredPanelScript.SetIsFuelRodDone(this.FuelRodController.IsOverDone() && !this.IsExploded());
    }

    /// <summary>
    /// While the core is too hot to refill and has not exploded, any destroy job on this component
    /// is cancelled each frame on the server.
    /// </summary>
    private void UpdateTooHotServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        if (this.IsTooHotForDestroyJob())
        {
            TerrainJobManager.TryDestroyTerrainJobDestroyBuildComponenServer(this);
        }
    }

    private void UpdateSyncServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        // The timer must advance before CheckWithReset, which fires once per elapsed period and
        // restarts it.
        this.ntTimerSyncReactorCore.Update();

        if (this.ntTimerSyncReactorCore.CheckWithReset())
        {
            this.NTBuildComponentReactorSyncUpdateServer();
        }
    }

    /// <summary>
    /// Server-only state machine. NORMAL becomes DAMAGED on core damage or low health. A DAMAGED
    /// reactor holding fuel first gets a pre-explosion message on meltdown or zero health, then an
    /// EXPLODED message once the explosion has started and is no longer waiting. Nothing happens
    /// here for the EXPLODED state.
    /// </summary>
    private void UpdateReactorStateControllerServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        this.ReactorStateController.UpdateServer();

        if (this.ReactorStateController.State == ReactorStateController.STATE.NORMAL)
        {
            // Uses <= so a threshold hit exactly counts. Example: DamageWhenHealthUnder 0.3 with
            // health 0.3 marks the reactor damaged.
            if (this.ReactorCore.IsDamageReactor() ||
                this.BuildComponentStatusController.GetHealthValue01() <= this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.DamageWhenHealthUnder)
            {
                NTS_BuildComponentReactorReactorStateUpdate nts = new NTS_BuildComponentReactorReactorStateUpdate
                {
                    NTIdentityIDBuildComponent = this.NTIdentity.ID,
                    TimeStamp = NTTimeManager.NTTimeGame,

                    State = ReactorStateController.STATE.DAMAGED,

                    IsChangeFuelRod = !this.FuelRodController.IsFuelRodConverted()
                };

                if (nts.IsChangeFuelRod)
                {
                    nts.NTS_ItemUnitResource = NTS_ItemUnitResource.ConvertFrom(this.FuelRodController.GetConvertedItemUnitResourceServer());
                }

                this.NTBuildComponentReactorReactorStateUpdateServer(nts);
            }
        }

        else
        if (this.ReactorStateController.State == ReactorStateController.STATE.DAMAGED)
        {
            // A damaged reactor without a fuel rod stays DAMAGED and can never reach the explosion
            // branch.
            if (this.FuelRodController.IsEmpty())
            {
                return;
            }

            if (this.ReactorStateController.IsExplosionStarted)
            {
                // Once started, the explosion is reported only after the state controller stops
                // waiting.
                if (!this.ReactorStateController.IsWaitingForExplosion)
                {
                    NTS_BuildComponentReactorReactorStateUpdate nts = new NTS_BuildComponentReactorReactorStateUpdate
                    {
                        NTIdentityIDBuildComponent = this.NTIdentity.ID,
                        TimeStamp = NTTimeManager.NTTimeGame,

                        State = ReactorStateController.STATE.EXPLODED,

                        IsChangeFuelRod = !this.FuelRodController.IsFuelRodConverted()
                    };

                    if (nts.IsChangeFuelRod)
                    {
                        nts.NTS_ItemUnitResource = NTS_ItemUnitResource.ConvertFrom(this.FuelRodController.GetConvertedItemUnitResourceServer());
                    }

                    this.NTBuildComponentReactorReactorStateUpdateServer(nts);
                }
            }

            else
            if (this.ReactorCore.IsMeltDown() ||
                this.BuildComponentStatusController.GetCurrentHealth() <= 0.0f)
            {
                NTS_BuildComponentReactorReactorStateUpdate nts = new NTS_BuildComponentReactorReactorStateUpdate
                {
                    NTIdentityIDBuildComponent = this.NTIdentity.ID,
                    TimeStamp = NTTimeManager.NTTimeGame,

                    State = ReactorStateController.STATE.DAMAGED,

                    IsPreExplosion = true
                };

                this.NTBuildComponentReactorReactorStateUpdateServer(nts);
            }
        }
    }

    /// <summary>
    /// Skipped for an exploded or empty reactor. The over-done flag is read before Consume so the
    /// server can detect the frame it flips.
    /// </summary>
    private void UpdateFuelRodConsumption()
    {
        if (this.IsExploded())
        {
            return;
        }

        if (this.FuelRodController.IsEmpty())
        {
            return;
        }

        float powerValue = this.ReactorCore.GetPowerValue();

        bool isOverDone = this.FuelRodController.IsOverDone();
        this.FuelRodController.Consume(powerValue);

        if (!NTSettings.IsServer())
        {
            return;
        }

        // Reports the flip to over-done with isDone true.
        if (isOverDone != this.FuelRodController.IsOverDone())
        {
            this.NTBuildComponentReactorFuelRodUpdateServer(true);
        }

        // Reports a rod that needs converting with isDone false. This check is separate from the
        // flip check, so one frame can send both messages.
        if (this.FuelRodController.IsFuelRodToConvert())
        {
            this.NTBuildComponentReactorFuelRodUpdateServer(false);
        }
    }

    /// <summary>
    /// Output is zero when empty or exploded. Otherwise it is the rod's units, PowerUnitsDone once
    /// over-done and PowerUnits before, times the core power value. Example: PowerUnits 50 at power
    /// value 0.5 produces 25.
    /// </summary>
    private void UpdatePowerGeneration()
    {
        float producingUnits = 0.0f;

        if (this.FuelRodController.IsEmpty() ||
            this.IsExploded())
        {
            producingUnits = 0.0f;
        }

        else
        {
            float usedPowerUnits = this.FuelRodController.IsOverDone() ? this.FuelRodController.PowerUnitsDone : this.FuelRodController.PowerUnits;
            float powerGenerationUnits = usedPowerUnits * this.ReactorCore.GetPowerValue();

            producingUnits = powerGenerationUnits;
        }

        this.BCM.BCMPowerGeneratorController.SetFullProducingUnits(producingUnits);
    }

    /// <summary>
    /// Routes the repair to the linked reactor's state controller, and does nothing when no reactor
    /// is linked.
    /// </summary>
    public void Repair()
    {
        if (this.ReactorComponentConnector.BuildComponentReactor != null)
        {
            this.ReactorComponentConnector.BuildComponentReactor.ReactorStateController.Repair(this.ReactorComponentConnector.BuildComponentReactor);
        }
    }
    #endregion
    #region MISC

    /// <summary>
    /// Base speeds are always set; the state controller receives the modifier only in the reactor
    /// role.
    /// </summary>
    public override void SetAllSpeeds(float speedModifier)
    {
        base.SetAllSpeeds(speedModifier);

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            this.ReactorStateController.SetAllSpeeds(speedModifier);
        }
    }

    /// <summary>
    /// False for every role other than reactor.
    /// </summary>
    public bool IsTooDamaged()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return this.ReactorStateController.State == ReactorStateController.STATE.DAMAGED;
        }

        return false;
    }

    public bool IsExploded()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return this.ReactorStateController.State == ReactorStateController.STATE.EXPLODED;
        }

        return false;
    }

    /// <summary>
    /// Uses the core's too-hot-to-refill limit; false for non-reactor roles.
    /// </summary>
    public bool IsTooHot()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return ReactorCore.IsToHotToReFill();
        }

        return false;
    }

    /// <summary>
    /// The reactor returns its own core. Cooling and console return the linked reactor's core, or
    /// null when unlinked, and any other type returns null.
    /// </summary>
    public ReactorCore GetReactorCore()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return this.ReactorCore;
        }

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING)
        {
            return this.ReactorComponentConnector.BuildComponentReactor == null ? null : this.ReactorComponentConnector.BuildComponentReactor.ReactorCore;
        }

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.CONSOLE)
        {
            return this.ReactorComponentConnector.BuildComponentReactor == null ? null : this.ReactorComponentConnector.BuildComponentReactor.ReactorCore;
        }

        return null;
    }

    #endregion
    #region Settings

    /// <summary>
    /// Only a console needs a state update, and only while any of its three settings reports a
    /// change. The result drives BCM's switch state.
    /// </summary>
    public override bool IsStateUpdateRequired()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.CONSOLE)
        {
            return false;
        }

        return this.WantIntConsoleGeneration.IsChange() ||
            this.WantBoolConsoleCooling.IsChange() ||
            this.WantBoolConsoleAlarm.IsChange();
    }
    #endregion

    #region Action

    /// <summary>
    /// A power change can alter whether this part is functional, so active and in-use are
    /// recomputed.
    /// </summary>
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        base.OnBCMPowerChangeAction(timeStamp);

        this.UpdateReactorComponentAction(timeStamp);
    }

    /// <summary>
    /// After recomputing, the server returns a reactor to NORMAL only when its state is not NORMAL
    /// and health is at maximum.
    /// </summary>
    public override void OnBCMEffectRepairChangeAction(long timeStamp)
    {
        base.OnBCMEffectRepairChangeAction(timeStamp);

        this.UpdateReactorComponentAction(timeStamp);

        if (NTSettings.IsServer())
        {
            if (this.ReactorStateController.State == ReactorStateController.STATE.NORMAL ||
                !this.BuildComponentStatusController.IsMaxHealth())
            {
                return;
            }

            NTS_BuildComponentReactorReactorStateUpdate nts = new NTS_BuildComponentReactorReactorStateUpdate
            {
                NTIdentityIDBuildComponent = this.NTIdentity.ID,
                TimeStamp = NTTimeManager.NTTimeGame,

                State = ReactorStateController.STATE.NORMAL
            };

            this.NTBuildComponentReactorReactorStateUpdateServer(nts);
        }
    }

    /// <summary>
    /// Functional requires valid power and a functional effect state. The in-use flag set here is
    /// what IsCoolingWorking and IsConsoleWorking read from other parts.
    /// </summary>
    private void UpdateReactorComponentAction(long timeStamp)
    {
        bool functional = this.BCM.IsPowerValid() && this.BCM.BCMEffectTypeController.CheckIsFunctional();

        this.OnSetReactorActiveAction(functional, timeStamp);
        this.BCM.TrySetIsInUseComponent(functional, timeStamp);
    }
    #endregion
    #region Blocked side actions
    public override bool IsRepairBlocked()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return false;
        }

        return this.IsExploded();
    }

    public override bool IsDestroyStatusControllerBlocked()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return false;
        }

        return this.IsTooDamaged() && !this.FuelRodController.IsEmpty();
    }

    public override bool IsTooHotForDestroyJob()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return false;
        }

        return this.ReactorCore.IsToHotToReFill() && !this.IsExploded();
    }

    #endregion
    #region Additional

    /// <summary>
    /// Empty hook called with the functional result; subclasses may override it.
    /// </summary>
    public virtual void OnSetReactorActiveAction(bool isActive, long timeStamp)
    {
    }

    /// <summary>
    /// Lets a console switch this cooling part's power consumer, then refreshes its functional and
    /// in-use state.
    /// </summary>
    public void SetCoolingOnOffFromExtern(bool isOn, long timeStamp)
    {
        this.BCM.SetPowerConsumerOnOffDirect(isOn, timeStamp);

        this.UpdateReactorComponentAction(timeStamp);
    }

    /// <summary>
    /// Server and reactor role only. Cooling is forced off unless a cooling part is linked and in
    /// use, and generation is forced off without a fuel rod. Otherwise the console's applied values
    /// are used, or the core's current flags when there is no console. A message goes out only when
    /// something differs, so a stable reactor sends nothing each frame.
    /// </summary>
    public void TryUpdateReactorCoreServer(BuildComponentReactorComponent buildComponentConsole)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return;
        }

        bool isCoolingOn;

        if (!this.IsCoolingConnected() || !this.IsCoolingWorking())
        {
            isCoolingOn = false;
        }
        else
        {
            isCoolingOn = buildComponentConsole != null ? buildComponentConsole.WantBoolConsoleCooling.CurrentValue : this.ReactorCore.IsCoolingOn;
        }

        bool isOn;

        if (this.FuelRodController.IsEmpty())
        {
            isOn = false;
        }

        else
        {
            // Example: a generation CurrentValue of 1 means on, while 0 or 2 both mean off.
            isOn = buildComponentConsole != null ? buildComponentConsole.WantIntConsoleGeneration.CurrentValue == 1 : this.ReactorCore.IsOn;
        }

        bool isAlarmOn = buildComponentConsole != null ? buildComponentConsole.WantBoolConsoleAlarm.CurrentValue : this.ReactorCore.IsAlarmOn;

        if (isOn != this.ReactorCore.IsOn ||
            isCoolingOn != this.ReactorCore.IsCoolingOn ||
            isAlarmOn != this.ReactorCore.IsAlarmOn)
        {
            NTS_BuildComponentReactorCoreUpdate nts = new NTS_BuildComponentReactorCoreUpdate
            {
                TimeStamp = NTTimeManager.NTTimeGame,

                NTIdentityIDBuildComponent = this.NTIdentity.ID,

                IsOn = isOn,
                IsCoolingOn = isCoolingOn,
                IsAlarmOn = isAlarmOn,

                TemperatureCurrent = this.ReactorCore.TemperatureCurrent
            };

            // The update is applied locally before it is broadcast.
            this.NTBuildComponentReactorCoreUpdateServer(nts);

            Log.Writeln(Log.INFO, "- Reactorcore change happened - " + this.ReactorCore.TemperatureCurrent);
        }
    }

    public bool IsCoolingConnected()
    {
        return this.GetCooling() != null;
    }

    /// <summary>
    /// False when no cooling part is linked or when it is linked but not in use.
    /// </summary>
    public bool IsCoolingWorking()
    {
        BuildComponentReactorComponent cooling = this.GetCooling();
        return cooling == null ? false : cooling.BCM.IsInUseComponent;
    }

    public bool IsConsoleConnected()
    {
        return this.GetConsole() != null;
    }

    public bool IsConsoleWorking()
    {
        BuildComponentReactorComponent console = this.GetConsole();
        return console == null ? false : console.BCM.IsInUseComponent;
    }

    /// <summary>
    /// Returns itself in the reactor role, otherwise the linked reactor, which may be null.
    /// </summary>
    public BuildComponentReactorComponent GetReactor()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return this;
        }

        return this.ReactorComponentConnector.BuildComponentReactor;
    }

    /// <summary>
    /// A console has no direct cooling link, so it reaches the cooling part through its linked
    /// reactor's connector. The result is null when no reactor is linked.
    /// </summary>
    public BuildComponentReactorComponent GetCooling()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING)
        {
            return this;
        }

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return ReactorComponentConnector.BuildComponentCooling;
        }

        if (this.ReactorComponentConnector.BuildComponentReactor != null)
        {
            return this.ReactorComponentConnector.BuildComponentReactor.ReactorComponentConnector.BuildComponentCooling;
        }

        return null;
    }

    public BuildComponentReactorComponent GetConsole()
    {
        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.CONSOLE)
        {
            return this;
        }

        if (this.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return this.ReactorComponentConnector.BuildComponentConsole;
        }

        if (this.ReactorComponentConnector.BuildComponentReactor != null)
        {
            return this.ReactorComponentConnector.BuildComponentReactor.ReactorComponentConnector.BuildComponentConsole;
        }

        return null;
    }

    /// <summary>
    /// After base handling, asks PlayerBuildComponentController to re-initialise this component.
    /// </summary>
    public override void OnBCMFuelRodChangeAction(BCMFuelRodController bcm, ItemUnitResource itemUnit, bool isClear, long timeStamp)
    {
        base.OnBCMFuelRodChangeAction(bcm, itemUnit, isClear, timeStamp);

        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    /// <summary>
    /// Refuses refuelling while the core is too hot. Otherwise it looks for a container collector
    /// holding one unit of the default fuel rod item. A null collector maps to NO_RES_FOUND.
    /// </summary>
    public ITEMCONTAINER_RETURN_TYPE TryGetItemContainerCollector(ref ItemContainerCollector iCC,
        TerrainBlock terrainBlock, uint tpnl, int ownerID, int slotIndex)
    {
        if (ReactorCore.IsToHotToReFill())
        {
            return ITEMCONTAINER_RETURN_TYPE.TOO_HOT;
        }

        iCC = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(terrainBlock, tpnl, this.FuelRodController.ItemDefault, ownerID, false, ItemContainerManager.ICValidFunctionAll, 1, false);
        if (iCC == null)
        {
            return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
        }

        return ITEMCONTAINER_RETURN_TYPE.VALID;
    }

    public ITEMCONTAINER_RETURN_TYPE TryGetItemContainerCollectorRadioactive(ref ItemContainerCollector iCC,
        TerrainBlock terrainBlock, uint tpnl, int ownerID, int slotIndex)
    {
        if (ReactorCore.IsToHotToReFill())
        {
            return ITEMCONTAINER_RETURN_TYPE.TOO_HOT;
        }

        // The static limit is set only around this one lookup and reset to float.MinValue straight
        // after, so later lookups do not inherit the refuel limit.
        ItemContainerManager.ICVALID_OVERSTATUS2 = this.FuelRodController.RefuelLimit;
        iCC = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(terrainBlock, tpnl, this.FuelRodController.ItemConverted, ownerID, false, ItemContainerManager.ICValidFunctionAll, 1, false);
        ItemContainerManager.ICVALID_OVERSTATUS2 = float.MinValue;

        if (iCC == null)
        {
            return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
        }

        return ITEMCONTAINER_RETURN_TYPE.VALID;
    }
    #endregion
    #region NT

    /// <summary>
    /// Carries the converted rod unit and whether the change is the over-done case. The message is
    /// applied locally before it is sent.
    /// </summary>
    public void NTBuildComponentReactorFuelRodUpdateServer(bool isDone)
    {
        NTS_BuildComponentReactorFuelRodUpdate nts = new NTS_BuildComponentReactorFuelRodUpdate
        {
            TimeStamp = NTTimeManager.NTTimeGame,

            NTIdentityIDBuildComponent = this.NTIdentity.ID,

            NTS_ItemUnitResource = NTS_ItemUnitResource.ConvertFrom(this.FuelRodController.GetConvertedItemUnitResourceServer()),

            IsDone = isDone
        };

        this.NTBuildComponentReactorFuelRodUpdate(nts);

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentReactorFuelRodUpdateServer(nts);
    }

    public void NTBuildComponentReactorFuelRodUpdateClient(NTS_BuildComponentReactorFuelRodUpdate nts)
    {
        this.NTBuildComponentReactorFuelRodUpdate(nts);
    }

    /// <summary>
    /// Applied on both sides. It replaces the rod with the converted unit, re-initialises the
    /// component, and logs to the main owner: a red message with the converted item title when
    /// over-done, a yellow one with the default item title when converted.
    /// </summary>
    private void NTBuildComponentReactorFuelRodUpdate(NTS_BuildComponentReactorFuelRodUpdate nts)
    {
        this.FuelRodController.UpdateConvertedItemUnitFromNTS(nts.NTS_ItemUnitResource);

        PlayerBuildComponentController.TryReInitBuildComponent(this);

        if (this.NTIdentity.IsMainOwner())
        {
            if (nts.IsDone)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_reactor_fuelrod_overdone", new LMColorMsg(this.FuelRodController.ItemConverted.PSIItem.Title, MainManager.Constants.COLOR_LM_RED)), this);
            }

            else
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(
                    LanguageManager.CreateMsg("ui_ingame_logmsg_reactor_fuelrod_converted", new LMColorMsg(this.FuelRodController.ItemDefault.PSIItem.Title, MainManager.Constants.COLOR_LM_YELLOW)), true, MainManager.Constants.COLOR_LM_YELLOW), this);
            }
        }
    }

    /// <summary>
    /// Unlike the core and fuel rod paths, this sends the message before applying it locally.
    /// </summary>
    public void NTBuildComponentReactorReactorStateUpdateServer(NTS_BuildComponentReactorReactorStateUpdate nts)
    {
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentReactorReactorStateUpdateServer(nts);
        this.NTBuildComponentReactorReactorStateUpdate(nts);
    }

    public void NTBuildComponentReactorReactorStateUpdateClient(NTS_BuildComponentReactorReactorStateUpdate nts)
    {
        this.NTBuildComponentReactorReactorStateUpdate(nts);
    }

    public void NTBuildComponentReactorReactorStateUpdate(NTS_BuildComponentReactorReactorStateUpdate nts)
    {
        this.ReactorStateController.UpdateFromNTS(this, nts);

        // The fuel rod is swapped only when the message asks for it; pre-explosion and NORMAL
        // messages leave it unchanged.
        if (nts.IsChangeFuelRod)
        {
            this.FuelRodController.UpdateConvertedItemUnitFromNTS(nts.NTS_ItemUnitResource);
        }
    }

    /// <summary>
    /// Periodic server snapshot of temperature and the fuel rod's Status2.
    /// </summary>
    public void NTBuildComponentReactorSyncUpdateServer()
    {
        NTS_BuildComponentReactorSyncUpdate nts = new NTS_BuildComponentReactorSyncUpdate
        {
            TimeStamp = NTTimeManager.NTTimeGame,

            NTIdentityIDBuildComponent = NTIdentity.ID,

            TemperatureCurrent = this.ReactorCore.TemperatureCurrent,
            FuelRodStatusCurrent = this.FuelRodController.ItemUnit.Status.Status2
        };

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentReactorSyncUpdateServer(nts);
    }

    /// <summary>
    /// Overwrites values that clients also compute each frame, so they are corrected to the
    /// server's values at each sync.
    /// </summary>
    public void NTBuildComponentReactorSyncUpdateClient(NTS_BuildComponentReactorSyncUpdate nts)
    {
        this.ReactorCore.TemperatureCurrent = nts.TemperatureCurrent;
        this.FuelRodController.ItemUnit.Status.Status2 = nts.FuelRodStatusCurrent;
    }

    private void NTBuildComponentReactorCoreUpdateServer(NTS_BuildComponentReactorCoreUpdate nts)
    {
        NTBuildComponentReactorCoreUpdate(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentReactorCoreUpdateServer(nts);
    }

    public void NTBuildComponentReactorCoreUpdateClient(NTS_BuildComponentReactorCoreUpdate nts)
    {
        NTBuildComponentReactorCoreUpdate(nts);
    }

    /// <summary>
    /// Sets the core flags and temperature from the message, then re-initialises the component.
    /// </summary>
    private void NTBuildComponentReactorCoreUpdate(NTS_BuildComponentReactorCoreUpdate nts)
    {
        this.ReactorCore.UpdateFromNTS(nts);

        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    /// <summary>
    /// Console input only changes the requested value; the applied value waits for the server's
    /// set-state message.
    /// </summary>
    public void NTSetReactorGenerationIndexClient(int count)
    {
        this.WantIntConsoleGeneration.WantValue = count;
        this.NTStateUpateClient();
    }

    public void NTSetReactorIsCoolingOnClient(bool value)
    {
        this.WantBoolConsoleCooling.WantValue = value;
        this.NTStateUpateClient();
    }

    public void NTSetReactorIsAlarmOnClient(bool value)
    {
        this.WantBoolConsoleAlarm.WantValue = value;
        this.NTStateUpateClient();
    }

    /// <summary>
    /// Queues the three requested values under this component's network ID and updates the switch
    /// state. In instant-build debug mode on the server, they are applied at once.
    /// </summary>
    private void NTStateUpateClient()
    {
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentReactorComponent.AddStateUpdate(this.NTIdentity.ID, new NTS_StateUpdateBuildComponentReactorComponent
        {
            NTIdentityIDBuildComponent = this.NTIdentity.ID,

            GenerationIndex = this.WantIntConsoleGeneration.WantValue,
            IsCoolingOn = this.WantBoolConsoleCooling.WantValue,
            IsAlarmOn = this.WantBoolConsoleAlarm.WantValue
        });

        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            this.NTSetStateServer();
        }

    }

    /// <summary>
    /// Receives requested settings from a queued state update. Like the client path, it applies
    /// them straight away only in instant-build mode on the server.
    /// </summary>
    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentReactorComponent nts)
    {
        this.WantIntConsoleGeneration.WantValue = nts.GenerationIndex;
        this.WantBoolConsoleCooling.WantValue = nts.IsCoolingOn;
        this.WantBoolConsoleAlarm.WantValue = nts.IsAlarmOn;

        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            this.NTSetStateServer();
        }
    }

    /// <summary>
    /// Copies requested values into applied ones before applying them, so IsStateUpdateRequired
    /// then sees no change. The applied values are broadcast to clients.
    /// </summary>
    public override void NTSetStateServer()
    {
        this.WantIntConsoleGeneration.CurrentValue = this.WantIntConsoleGeneration.WantValue;
        this.WantBoolConsoleCooling.CurrentValue = this.WantBoolConsoleCooling.WantValue;
        this.WantBoolConsoleAlarm.CurrentValue = this.WantBoolConsoleAlarm.WantValue;

        this.UpdateCurrentState(NTTimeManager.NTTimeGame);

        this.BCM.SetSwitchState(this.IsStateUpdateRequired());

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentReactorComponentSetStateUpdateServer(new NTS_BuildComponentReactorComponentSetStateUpdate
        {
            NTIdentityIDBuildComponent = this.NTIdentity.ID,

            TimeStamp = NTTimeManager.NTTimeGame,

            GenerationIndex = this.WantIntConsoleGeneration.CurrentValue,
            IsCoolingOn = this.WantBoolConsoleCooling.CurrentValue,
            IsAlarmOn = this.WantBoolConsoleAlarm.CurrentValue
        });
    }

    /// <summary>
    /// Client mirror of the server apply, using the message's timestamp for the cooling switch.
    /// </summary>
    public void NTSetStateClient(NTS_BuildComponentReactorComponentSetStateUpdate nts)
    {
        this.WantIntConsoleGeneration.CurrentValue = nts.GenerationIndex;
        this.WantBoolConsoleCooling.CurrentValue = nts.IsCoolingOn;
        this.WantBoolConsoleAlarm.CurrentValue = nts.IsAlarmOn;

        this.UpdateCurrentState(nts.TimeStamp);

        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
    }

    /// <summary>
    /// Switches the cooling part to the console's cooling value and pushes the console's settings
    /// to the reactor core. On clients TryUpdateReactorCoreServer returns at once, so only the
    /// cooling switch and re-initialisation take effect there.
    /// </summary>
    private void UpdateCurrentState(long timeStamp)
    {
        BuildComponentReactorComponent cooling = this.GetCooling();
        if (cooling != null)
        {
            cooling.SetCoolingOnOffFromExtern(this.WantBoolConsoleCooling.CurrentValue, timeStamp);
        }

        BuildComponentReactorComponent reactor = this.GetReactor();
        if (reactor != null)
        {
            reactor.TryUpdateReactorCoreServer(this);
        }

        PlayerBuildComponentController.TryReInitBuildComponent(this);

    }
    #endregion

    #region Types

    public enum REACTOR_CONNECTOR_TYPE
    {
        NUCLEAR
    }

    /// <summary>
    /// Result of the two item-container lookups. The shown code returns only VALID, TOO_HOT and
    /// NO_RES_FOUND.
    /// </summary>
    public enum ITEMCONTAINER_RETURN_TYPE
    {
        NULL,
        VALID,
        TOO_HOT,
        NOT_UNDER_BORDER,
        NO_RES_FOUND
    }

    #endregion
}
