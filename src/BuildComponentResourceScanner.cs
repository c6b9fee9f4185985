/*
 * Grows a resource scanner's scanned radius one ring at a time. The nested controller turns
 * elapsed game time into progress for the current ring. Once that progress reaches 1, the server
 * raises the radius and sends the stamped change to clients. Speed is an index into the item's
 * TimeModifiers and PowerUnitsRequired lists. A requested index waits in the WantInt until
 * NTSetStateServer commits and broadcasts it, and each commit folds the progress made so far
 * before the new speed applies. Power and repair changes pause or resume the timer, and at maximum
 * radius the scanner switches to its finished power draw.
 */
using System.Linq;
using UnityEngine;

public class BuildComponentResourceScanner : BuildComponentConsumer
{
    /// <summary>
    /// Starts with MaxRadius and CurrentRadius both 0, which IsFinished reads as finished, so Init
    /// or Load must run before any state is derived from it.
    /// </summary>
    public ResourceScanControllerX ResourceScanController = new ResourceScanControllerX();

    public Tools.WantInt CurrentSpeedIndex { get; private set; }

    public ItemBuildComponentResourceScanner ItemBuildComponentResourceScanner { get; private set; }

    /// <summary>
    /// Sets up a freshly placed scanner at timeStamp and registers it with the terrain mineral
    /// manager, both for its radius and for the blocks scanned so far.
    /// </summary>
    public void InitBuildComponentMineralResourceSensor(long timeStamp)
    {
        CurrentSpeedIndex = new Tools.WantInt();
        // UpdateCurrentState below indexes TimeModifiers and PowerUnitsRequired with this index's
        // CurrentValue, so the item must have entries for it.
        CurrentSpeedIndex.Init(1);
        InitFromItem((ItemBuildComponentResourceScanner)ItemBuildComponent);
        // The controller must get its MaxRadius before UpdateCurrentState runs; otherwise that
        // method's IsFinished check would see 0 >= 0 and pick the finished power draw.
        ResourceScanController.Init(ItemBuildComponentResourceScanner, timeStamp);
        UpdateCurrentState(timeStamp);
        MainManager.TerrainManager.TerrainMineralResourceManager.AddBuildComponentRadius(this);
        MainManager.TerrainManager.TerrainMineralResourceManager.AddTerrainScannedTerrainBlocks(this);
    }

    /// <summary>
    /// Restores a saved scanner, keeping the saved radius and progress instead of starting the scan
    /// from zero as Init does.
    /// </summary>
    public void Load(SaveBuildComponentResourceScanner save)
    {
        CurrentSpeedIndex = new Tools.WantInt();
        InitFromItem((ItemBuildComponentResourceScanner)ItemBuildComponent);
        CurrentSpeedIndex.Load(save.SaveWantIntSpeed);
        ResourceScanController.Load(save.SaveResourceScanController);
        // UpdateCurrentState calls SetSpeed, which folds the progress since the saved
        // TimeStampStart into Value at the current game time, so the time between the saved stamp
        // and now counts if the saved state was active.
        UpdateCurrentState(NTTimeManager.NTTimeGame);
        MainManager.TerrainManager.TerrainMineralResourceManager.AddBuildComponentRadius(this);
        MainManager.TerrainManager.TerrainMineralResourceManager.AddTerrainScannedTerrainBlocks(this);
        // A scanner that is already finished when loaded never passes through SetFinished, so the
        // screen text is set here directly.
        if (ResourceScanController.IsFinished())
        {
             BCMEffectScreen bcmEffectScreen = BCM.TryGetBCMEffect<BCMEffectScreen>();
            if (bcmEffectScreen != null)
            {
                bcmEffectScreen.SetFixedProgramString("Finshed...");
            }
        }
    }

    /// <summary>
    /// Only the speed index and the controller state are persisted; the item reference is taken
    /// again from ItemBuildComponent on Load.
    /// </summary>
    public SaveBuildComponentResourceScanner Save()
    {
        SaveBuildComponentResourceScanner save = new SaveBuildComponentResourceScanner()
        {
            SaveWantIntSpeed = CurrentSpeedIndex.Save(),
            SaveResourceScanController = ResourceScanController.Save()
        };
        return save;
    }


    private void InitFromItem(ItemBuildComponentResourceScanner item)
    {
        ItemBuildComponentResourceScanner = item;
    }

    /// <summary>
    /// Nothing happens once the scan is finished or on clients; clients change the radius only
    /// through NTChangeRadiusClient.
    /// </summary>
    private void Update()
    {
        if (ResourceScanController.IsFinished())
        {
            return;
        }
        if (!NTSettings.IsServer())
        {
            return;
        }
        // GetValueAtTimeStamp clamps active progress to 1, so this fires when the ring's time is
        // fully spent; while inactive it returns the frozen Value instead.
        if (ResourceScanController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame) >= 1)
        {
            // NTChangeRadius resets Value and TimeStampStart, so the check above drops back below
            // 1 and the radius rises by exactly one per completed ring.
            NTChangeRadiusServer(ResourceScanController.CurrentRadius + 1);
        }
    }

    public bool IsFinished()
    {
        return ResourceScanController.IsFinished();
    }















    /// <summary>
    /// Server side of a radius step: the change is applied locally with the same message before it
    /// is sent, so server and clients use one timestamp and radius.
    /// </summary>
    public void NTChangeRadiusServer(int newRadius)
    {
        NTS_BuildComponentResourceScannerUpdate nts = new NTS_BuildComponentResourceScannerUpdate()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            Radius = newRadius,
            NTIdentityIDBuildComponent = NTIdentity.ID
        };

        NTChangeRadius(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentResourceScannerUpdateServer(nts);
    }

    /// <summary>
    /// Client side applies the server's message unchanged, including its timestamp.
    /// </summary>
    public void NTChangeRadiusClient(NTS_BuildComponentResourceScannerUpdate nts)
    {
        NTChangeRadius(nts);
    }

    /// <summary>
    /// Shared by server and client. NTUpdateRadius restarts the ring at nts.TimeStamp but leaves
    /// TimeRequiredCurrent as it was, so the current speed factor carries into the next ring. The
    /// scanned block set is re-added after the radius changes.
    /// </summary>
    public void NTChangeRadius(NTS_BuildComponentResourceScannerUpdate nts)
    {
        ResourceScanController.NTUpdateRadius((ItemBuildComponentResourceScanner)ItemBuildComponent, nts.Radius, nts.TimeStamp);
        MainManager.TerrainManager.TerrainMineralResourceManager.AddTerrainScannedTerrainBlocks(this);
        // Within this class SetFinished is reached only from here, once the new radius meets
        // MaxRadius.
        if (IsFinished())
        {
            SetFinished(nts.TimeStamp);
        }

        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);

        MainManager.TerrainManager.TerrainMineralResourceManager.RemoveBuildComponentRadius(this);

    }









    /// <summary>
    /// Records the requested speed index as WantValue; the running speed stays on CurrentValue
    /// until NTSetStateServer commits it.
    /// </summary>
    public void NTSetCurrentSpeedIndexClient(int count)
    {

        CurrentSpeedIndex.WantValue = count;
        NTStateUpateClient();
    }

    /// <summary>
    /// Queues a state update keyed by this component's network ID and refreshes the switch to show
    /// the pending change. With instant build on a server, it commits the change at once.
    /// </summary>
    private void NTStateUpateClient()
    {
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentResourceScanner.AddStateUpdate(NTIdentity.ID, new NTS_StateUpdateBuildComponentResourceScanner()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            SpeedIndex = CurrentSpeedIndex.WantValue
        });

        BCM.SetSwitchState(IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            NTSetStateServer();
        }
    }

    /// <summary>
    /// Receiving end of the queued state update. An index outside either list is dropped without
    /// any change, so it never reaches UpdateCurrentState's list lookups.
    /// </summary>
    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentResourceScanner nts)
    {
        if (!IsValidSpeedIndex(nts.SpeedIndex))
        {
            return;
        }
        CurrentSpeedIndex.WantValue = nts.SpeedIndex;

        BCM.SetSwitchState(IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            NTSetStateServer();
        }
    }

    /// <summary>
    /// Example: with three TimeModifiers and two PowerUnitsRequired entries only 0 and 1 pass,
    /// because UpdateCurrentState indexes both lists with the same value.
    /// </summary>
    private bool IsValidSpeedIndex(int speedIndex)
    {
        var psi = ItemBuildComponentResourceScanner.PSIBuildComponentResourceScanner;
        return speedIndex >= 0 && speedIndex < psi.TimeModifiers.Count() && speedIndex < psi.PowerUnitsRequired.Count();
    }

    /// <summary>
    /// Commits the wanted speed index and reapplies speed and power at the current game time. It
    /// then broadcasts the committed index with that same time, so clients fold progress at the
    /// same stamp.
    /// </summary>
    public override void NTSetStateServer()
    {
        CurrentSpeedIndex.CurrentValue = CurrentSpeedIndex.WantValue;
        UpdateCurrentState(NTTimeManager.NTTimeGame);
        BCM.SetSwitchState(IsStateUpdateRequired());
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentResourceScannerSetStateUpdate(new NTS_BuildComponentResourceScannerSetStateUpdate()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            SpeedIndex = CurrentSpeedIndex.CurrentValue,
            TimeStamp = NTTimeManager.NTTimeGame
        });
    }

    /// <summary>
    /// Uses the server's timestamp rather than the local clock, so the folded Value matches the
    /// server's.
    /// </summary>
    public void NTSetStateClient(NTS_BuildComponentResourceScannerSetStateUpdate nts)
    {
        CurrentSpeedIndex.CurrentValue = nts.SpeedIndex;
        UpdateCurrentState(nts.TimeStamp);
        BCM.SetSwitchState(IsStateUpdateRequired());
    }

    /// <summary>
    /// Once finished, only the finished power draw applies. Otherwise the current index picks both
    /// the speed factor and the power units, and the switch sound plays except in instant build.
    /// </summary>
    private void UpdateCurrentState(long timeStamp)
    {
        if (IsFinished())
        {
            BCM.BCMPowerConsumerController.SetRequiredUnits(ItemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.PowerUnitsRequiredFinished);
        }
        else
        {
            // SetSpeed folds progress up to timeStamp before changing the rate. Example:
            // TimeGeneral 60 at factor 1 with 15 s elapsed gives Value 0.25; switching to factor 2
            // makes the ring 30 s long, so the remaining 0.75 takes 22.5 s.
            ResourceScanController.SetSpeed(ItemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.TimeModifiers[CurrentSpeedIndex.CurrentValue], timeStamp);
            BCM.BCMPowerConsumerController.SetRequiredUnits(ItemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.PowerUnitsRequired[CurrentSpeedIndex.CurrentValue]);
            if (!DebugSettings.IS_INSTANT_BUILD)
            {
                AudioKeys.Play("aui_terrainjob_switchstate", BuildComponentStatusController.GetAimMiddlePosition());
            }
        }

        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    /// <summary>
    /// A finished scanner never reports a pending switch, whatever the wanted index is.
    /// </summary>
    public override bool IsStateUpdateRequired()
    {
        if (IsFinished())
        {
            return false;
        }
        return CurrentSpeedIndex.IsChange();
    }

    /// <summary>
    /// Finished scanners ignore power changes, so their timer stays frozen.
    /// </summary>
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        if (IsFinished())
        {
            return;
        }
        base.OnBCMPowerChangeAction(timeStamp);
        SetGeneralActiveAction(timeStamp);
    }



    public override void OnBCMEffectRepairChangeAction(long timeStamp)
    {
        if (IsFinished())
        {
            return;
        }
        base.OnBCMEffectRepairChangeAction(timeStamp);
        SetGeneralActiveAction(timeStamp);
    }

    /// <summary>
    /// The scan is active only while power is valid and the component is functional; if either
    /// fails, the scan pauses.
    /// </summary>
    protected virtual void SetGeneralActiveAction(long timeStamp)
    {
        SetGeneralActive(BCM.IsPowerValid() && BCM.BCMEffectTypeController.CheckIsFunctional(), timeStamp);
    }

    protected virtual void SetGeneralActive(bool isActive, long timeStamp)
    {
        ResourceScanController.SetPowerActive(isActive, timeStamp);
    }


    /// <summary>
    /// Applies the finished power draw through UpdateCurrentState and clears the switch state. On
    /// the server it also ends the NPC jobs tied to this component, gathering the affected NPCs
    /// before running the finish controller.
    /// </summary>
    public void SetFinished(long timeStamp)
    {
        UpdateCurrentState(timeStamp);
        BCM.SetSwitchState(IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        BCMEffectScreen bcmEffectScreen = BCM.TryGetBCMEffect<BCMEffectScreen>();
        if (bcmEffectScreen != null)
        {
            bcmEffectScreen.SetFixedProgramString("Finshed...");
        }

        if (NTSettings.IsServer())
        {
            NpcJobManager.GetAllNpcsAffectedBySwitchStateServer(this);
            NpcJobManager.ExecuteNpcJobFinishControllerServer();
        }
    }



    /// <summary>
    /// Timing state for the current ring. Value holds the progress folded in at the last pause or
    /// speed change, and while IsActive the time since TimeStampStart adds to it. Progress is a 0–1
    /// fraction of one ring, and CurrentRadius counts completed rings.
    /// </summary>
    public class ResourceScanControllerX
    {
        public int MaxRadius;
        public int CurrentRadius;

        public float TimeRequiredGeneral;
        public float TimeRequiredCurrent;
        public long TimeStampStart;

        public float Value;

        /// <summary>
        /// False after construction and after Init, so progress does not advance until
        /// SetPowerActive(true) is called.
        /// </summary>
        public bool IsActive;

        public ResourceScanControllerX()
        {

        }

        public void Init(ItemBuildComponentResourceScanner item, long timeStamp)
        {
            MaxRadius = item.PSIBuildComponentResourceScanner.MaxRadius;
            CurrentRadius = 0;

            TimeRequiredGeneral = item.PSIBuildComponentResourceScanner.TimeGeneral;
            TimeStampStart = timeStamp;
            SetTimeRequired(1);
        }

        /// <summary>
        /// TimeRequiredCurrent is TimeRequiredGeneral divided by factor: 60 becomes 30 at factor 2
        /// and 120 at factor 0.5. A factor of 0 yields an infinite time, so direct progress stays
        /// 0.
        /// </summary>
        private void SetTimeRequired(float factor)
        {
            TimeRequiredCurrent = TimeRequiredGeneral * (1 / factor);
        }

        public void SetSpeed(float factor, long timeStamp)
        {
            Value = GetValueAtTimeStamp(timeStamp);

            SetTimeRequired(factor);
            TimeStampStart = timeStamp;
        }

        public void Load(SaveBuildComponentResourceScanner.SaveResourceScanControllerX save)
        {
            MaxRadius = save.MaxRadius;
            CurrentRadius = save.CurrentRadius;

            TimeRequiredGeneral = save.TimeRequiredGeneral;
            TimeRequiredCurrent = save.TimeRequiredCurrent;
            TimeStampStart = save.TimeStampStart;

            Value = save.Value;

            IsActive = save.IsActive;
        }

        public SaveBuildComponentResourceScanner.SaveResourceScanControllerX Save()
        {
            SaveBuildComponentResourceScanner.SaveResourceScanControllerX save = new SaveBuildComponentResourceScanner.SaveResourceScanControllerX()
            {
                MaxRadius = MaxRadius,
                CurrentRadius = CurrentRadius,

                TimeRequiredGeneral = TimeRequiredGeneral,
                TimeRequiredCurrent = TimeRequiredCurrent,
                TimeStampStart = TimeStampStart,

                Value = Value,

                IsActive = IsActive
            };

            return save;
        }

        /// <summary>
        /// Starts the next ring at timeStamp with zero progress and reloads TimeRequiredGeneral
        /// from the item, while TimeRequiredCurrent keeps its last speed factor.
        /// </summary>
        public void NTUpdateRadius(ItemBuildComponentResourceScanner item, int radius, long timeStamp)
        {
            CurrentRadius = radius;
            TimeStampStart = timeStamp;
            Value = 0;
            TimeRequiredGeneral = item.PSIBuildComponentResourceScanner.TimeGeneral;
        }

        /// <summary>
        /// Pausing folds the elapsed progress into Value first. Both paths restart TimeStampStart,
        /// so a paused span is never counted after resuming.
        /// </summary>
        public void SetPowerActive(bool isActive, long timeStamp)
        {
            if (!isActive)
            {
                Value = GetValueAtTimeStamp(timeStamp);
                TimeStampStart = timeStamp;
            }
            else
            {
                TimeStampStart = timeStamp;
            }
            IsActive = isActive;
        }

        /// <summary>
        /// Overall progress across all rings. Example: MaxRadius 4, CurrentRadius 1 and an inactive
        /// Value of 0.5 give 1.5 / 4 = 0.375. The IsFinished check comes first, so a MaxRadius of 0
        /// never reaches the division.
        /// </summary>
        public float GetTotalValueAtTimeStamp(long timeStamp)
        {
            if (IsFinished())
            {
                return 0;
            }
            if (!IsActive)
            {
                return Mathf.Clamp01((Value + CurrentRadius) / MaxRadius);
            }
            return Mathf.Clamp01((Value + GetDirectValueAtTimeStamp(timeStamp) + CurrentRadius) / MaxRadius);
        }

        /// <summary>
        /// Progress within the current ring, clamped to 1 while active; returns 0 once the scan is
        /// finished.
        /// </summary>
        public float GetValueAtTimeStamp(long timeStamp)
        {
            if (IsFinished())
            {
                return 0;
            }
            if (!IsActive)
            {
                return Value;
            }
            return Mathf.Clamp01(Value + GetDirectValueAtTimeStamp(timeStamp));
        }

        /// <summary>
        /// The stamp difference is divided by 1000 before it is compared with TimeRequiredCurrent.
        /// Example: start 10000, now 25000 and required 30 give 15 / 30 = 0.5; a stamp before the
        /// start clamps to 0.
        /// </summary>
        public float GetDirectValueAtTimeStamp(long timeStamp)
        {
            float dist = (float)(timeStamp - TimeStampStart) / 1000;
            return Mathf.Clamp01(dist / TimeRequiredCurrent);
        }

        public bool IsFinished()
        {
            return CurrentRadius >= MaxRadius;
        }

        public float GetCurrentTimeRequired(long timeStamp)
        {
            return TimeRequiredCurrent * (1 - GetValueAtTimeStamp(timeStamp));
        }

        /// <summary>
        /// Remaining time is the whole rings left after the current one plus what is left of the
        /// current one. Example: MaxRadius 4, CurrentRadius 1, required 30 and progress 0.5 give 30
        /// × 2 + 15 = 75. When finished, the value 0 makes it 30 × -1 + 30 = 0.
        /// </summary>
        public float GetTotalTimeRequired(long timeStamp)
        {
            return TimeRequiredCurrent * (MaxRadius - CurrentRadius - 1) + GetCurrentTimeRequired(timeStamp);
        }



    }
}
