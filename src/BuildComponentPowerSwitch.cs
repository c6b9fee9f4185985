/*
 * A power switch building with a wanted and a current state (0 on, 1 off, 2 timer) and a 24-entry
 * hourly schedule, each kept as a want/current pair. A client's request sets the wants and queues
 * a state update. The server copies want into current in NTSetStateServer, rechecks power systems
 * and broadcasts, and every peer applies that in StateUpdateSetFromNTS. IsSwitchOn is derived by
 * IsSwitchOnByType, and UpdateCurrentState pushes it to the power manager, the on/off images and
 * the connector visualizer. Each frame the server re-checks timer switches against the game hour,
 * and the lever animates toward -45 degrees when on or +45 when off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPowerSwitch : BuildComponent
{
	//-------------------------------------------------------------------------
	// Serialize Fields
	//-------------------------------------------------------------------------
    [SerializeField]
    private MeshRenderer meshRendererImageBack;
    [SerializeField]
    private MeshRenderer meshRendererImageOn;
    [SerializeField]
    private MeshRenderer meshRendererImageOff;
    [SerializeField]
    private Transform transformSwitch;

	//-------------------------------------------------------------------------
	// Fields
	//-------------------------------------------------------------------------
    [SerializeField]
    private float rotationSwitch;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private Vector2 rotationBorders;

    // Values of WantIntState: switched on, switched off, or run by the time schedule.
    public enum STATE
    {
        ON,
        OFF,
        TIMER
    }

    /// <summary>
    /// Hourly schedule indexed by hour of the game day; a slot value of 1 means on for that hour.
    /// </summary>
    public Tools.WantTimeSchedule WantTimeSchedule;
    public Tools.WantInt WantIntState;

    /// <summary>
    /// The effective on/off result of IsSwitchOnByType, cached. Only the places that call
    /// IsSwitchOnByType or Load change it.
    /// </summary>
    public bool IsSwitchOn;


    /// <summary>
    /// DEFAULT switches only use states 0 and 1; TIMER switches also follow the schedule in state
    /// 2.
    /// </summary>
    [SerializeField]
    public TYPE Type;


    //-------------------------------------------------------------------------
    // Private (not Timer) Fields
    //-------------------------------------------------------------------------
    private VizualizerPowerConnector viszualizerSwitch;

    //-------------------------------------------------------------------------
    // Constructor
    //-------------------------------------------------------------------------
    public BuildComponentPowerSwitch()
    {
        // The lever rests at the lower border when on and at the upper border when off, so -45
        // matches IsSwitchOn true.
        this.rotationBorders = new Vector2(-45f, 45f);

        this.rotationSwitch = -45f;
        // Degrees per unit of NTTimeManager.DELTA. A full 90-degree swing takes a DELTA total of
        // 0.2.
        this.rotationSpeed = 450f;

        this.WantTimeSchedule = new Tools.WantTimeSchedule();
        this.WantIntState = new Tools.WantInt();

        this.IsSwitchOn = true;
    }

    //-------------------------------------------------------------------------
    // Public Init / Save / Load
    //-------------------------------------------------------------------------

    public void InitBuildComponentPowerSwitch(long timeStamp)
    {
        // All 24 hourly slots start at 1, so a new timer switch is on at every hour until edited.
        this.WantTimeSchedule.Init(2, new List<int>() { 1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1 });

        // New timer switches start in state 2 (follow schedule); default switches start in state 0
        // (on).
        this.WantIntState.Init(this.Type == TYPE.TIMER ? 2 : 0);
        // Evaluated at the build time stamp, so a timer switch matches the schedule from the
        // start.
        this.IsSwitchOn = this.IsSwitchOnByType(timeStamp);

        MainManager.BuildingManager.BuildPowerManager.AddPowerSwitch(this);
        // The visualizer may be null; ResetVisualizer checks for that.
        this.viszualizerSwitch = MainManager.BuildingManager.BuildPowerManager.TryCreatePowerSwitchConntector(this);

        // Runs after registration, so the power manager already holds this switch when
        // ChangePowerSwitchState is called.
        this.UpdateCurrentState();
        this.SetSwitchRotation();
        this.ResetVisualizer();
    }

    public void Load(SaveBuildComponentPowerSwitch save)
    {
        // Defaults are set first, and the saved schedule then replaces them.
        this.WantTimeSchedule.Init(2, new List<int>() { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
        this.WantTimeSchedule.Load(save.WantTimeSchedule);
        this.WantIntState.Load(save.WantIntState);

        this.rotationSwitch = save.RotationSwitch;
        this.IsSwitchOn = save.IsSwitchOn;

        // When IsNewInit is false, the booleans IsOnWant and IsOnCurrent override the loaded
        // state: true maps to 0 (on), false to 1 (off).
        if (save.IsNewInit == false)
        {
						this.WantIntState.WantValue = save.IsOnWant ? 0 : 1;
            this.WantIntState.CurrentValue = save.IsOnCurrent ? 0 : 1;
        }

        // IsSwitchOn and the lever angle come from the save and are not recomputed, so the lever
        // does not animate on load.
        this.SetSwitchRotation();

        MainManager.BuildingManager.BuildPowerManager.AddPowerSwitch(this);
        viszualizerSwitch = MainManager.BuildingManager.BuildPowerManager.TryCreatePowerSwitchConntector(this);

        this.UpdateCurrentState();
        this.ResetVisualizer();
    }

    public SaveBuildComponentPowerSwitch Save()
    {
        SaveBuildComponentPowerSwitch save = new SaveBuildComponentPowerSwitch();
        // Marks the save so that Load uses the stored WantInt state and not the boolean fields.
        save.IsNewInit = true;

        save.IsSwitchOn = this.IsSwitchOn;
        save.WantTimeSchedule = this.WantTimeSchedule.Save();
        save.WantIntState = this.WantIntState.Save();
        save.RotationSwitch = this.rotationSwitch;

        return save;
    }

    //-------------------------------------------------------------------------
    // Public Methods
    //-------------------------------------------------------------------------

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);

        // Unregisters from the power manager and removes the connector, reversing what init and
        // load did.
        MainManager.BuildingManager.BuildPowerManager.RemovePowerSwitch(this);
        MainManager.BuildingManager.BuildPowerManager.TryRemovePowerSwitchConntector(this);
        this.viszualizerSwitch = null;
    }

    private void Update()
    {
        this.UpdateBuildComponentPowerSwitch();
    }

    private void ResetVisualizer()
    {
        if (this.viszualizerSwitch != null)
        {
            AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(this.NTIdentity.OwnerID);
            // The material is chosen from a fresh evaluation at the current game time, not from
            // the cached IsSwitchOn, using the owner's on or off connector material.
            this.viszualizerSwitch.MeshRenderer.sharedMaterial = this.IsSwitchOnByType(NTTimeManager.NTTimeGame) ? AIPlayerManager.GetPowerMaterials(this.NTIdentity.OwnerID).MaterialPowerConnectorSwitchOn : AIPlayerManager.GetPowerMaterials(this.NTIdentity.OwnerID).MaterialPowerConnectorSwitchOff;
        }
    }

    private void UpdateBuildComponentPowerSwitch()
    {
        // Only the server re-checks the schedule; clients get the result through
        // StateUpdateSetFromNTS.
        if (this.Type == TYPE.TIMER && NTSettings.IsServer())
        {
            bool stateTimerWant = this.IsSwitchOn;
            bool stateTimerCurrent = this.IsSwitchOnByType(NTTimeManager.NTTimeGame);
            // A change of hour that crosses a slot boundary changes the evaluated state.
            // NTSetStateServer then applies any pending wants too and broadcasts the result.
            if (stateTimerWant != stateTimerCurrent)
            {
                this.NTSetStateServer();
            }
        }
        
        // Update Slider Transform
        if (this.IsSwitchOn && this.rotationSwitch <= this.rotationBorders.x)
        {
            // Already at its target border, so the lever needs no further movement.
            return;
        }
        if (this.IsSwitchOn == false && this.rotationSwitch >= this.rotationBorders.y)
        {
            return;
        }

        // On moves the lever down toward the lower border, off moves it up. Example: from -45 with
        // speed 450 and DELTA 0.1 it reaches 0, then is clamped at 45 on the next step.
        if (this.IsSwitchOn)
        {
            this.rotationSwitch -= this.rotationSpeed * NTTimeManager.DELTA;
            if (this.rotationSwitch <= this.rotationBorders.x)
            {
                this.rotationSwitch = this.rotationBorders.x;
            }
        }
        else
        {
            this.rotationSwitch += this.rotationSpeed * NTTimeManager.DELTA;
            if (this.rotationSwitch >= this.rotationBorders.y)
            {
                this.rotationSwitch = this.rotationBorders.y;
            }
        }
        this.SetSwitchRotation();
    }

    //-------------------------------------------------------------------------
    // SERVER/ CLIENT :: UTILS
    //-------------------------------------------------------------------------

    private bool IsSwitchOnByType(long timeStamp)
    {
        // A default switch is on only in state 0, so any other state counts as off.
        if (this.Type == TYPE.DEFAULT)
        {
            return this.WantIntState.CurrentValue == 0;
        }
        else if (this.Type == TYPE.TIMER)
        {
            // States 0 and 1 force the timer switch on or off no matter what the schedule says.
            if (this.WantIntState.CurrentValue == 0)
            {
                return true;
            }
            else if (this.WantIntState.CurrentValue == 1)
            {
                return false;
            }
            // Timer only!

            if (this.BCM.IsPowerValid() == false)
            {
                // In timer mode without valid power, the last result is kept, so the switch does
                // not flip while power is missing.
                return this.IsSwitchOn;
            }

            // With valid power, the current schedule decides for the hour of the given time stamp.
            return this.IsOnOnCurrentTime(timeStamp);
        }
        // Any type that is neither DEFAULT nor TIMER counts as on.
        return true;
    }

    private bool IsOnOnCurrentTime(long timeStamp)
    {
        // The hour must lie from 0 to 23 to index the 24-slot schedule. Only the applied (current)
        // slots are read, not the wanted ones.
        int hour = NTTimeManager.GetHourAtTimeStamp(timeStamp);
        return (this.WantTimeSchedule.CurrentTimeSlots[hour] == 1);
    }

    private void SetSwitchRotation()
    {
        Vector3 rotation = new Vector3(0f, 0f, this.rotationSwitch);
        // The lever turns only about its local Z axis.
        this.transformSwitch.localRotation = Quaternion.Euler(rotation);
    }

    //-------------------------------------------------------------------------
    // SERVER/ CLIENT :: MESSAGES
    //-------------------------------------------------------------------------

    public void SetTimeScheduleStateClient(int index, int value)
    {
        // Only the wanted schedule changes here; the current schedule stays until the server
        // applies it.
        this.WantTimeSchedule.SetWantValueOnIndex(index, value);

        // The request carries the whole wanted schedule and state, so the receiver can replace
        // both.
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentPowerSwitch.AddStateUpdate(this.NTIdentity.ID, new NTS_StateUpdateBuildComponentPowerSwitch()
        {
            NTIdentityIDBuildComponent = this.NTIdentity.ID,
            State = this.WantIntState.WantValue,
            TimeSchedule = this.WantTimeSchedule.ConvertToIntWantList()
        });

        // The BCM is flagged while want and current differ, so pending changes can be shown before
        // the server applies them.
        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            this.NTSetStateServer();
        }
    }

    public void SetStateClient(int state)
    {
        // Sets only the wanted state; IsSwitchOn changes once the server applies it.
        this.WantIntState.WantValue = state;

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentPowerSwitch.AddStateUpdate(this.NTIdentity.ID, new NTS_StateUpdateBuildComponentPowerSwitch()
        {
            NTIdentityIDBuildComponent = this.NTIdentity.ID,
            State = state,
            TimeSchedule = this.WantTimeSchedule.ConvertToIntWantList()
        });

        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // Server had Lag before send Update:Need to update immediately. Again state needs to bee set by Server through try state change!
        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            this.NTSetStateServer();
        }
    }

    public void StateUpateFromNTS(NTS_StateUpdateBuildComponentPowerSwitch nts)
    {
        // Applies a queued request's wants on the receiving side; the current values stay
        // untouched.
        this.WantIntState.WantValue = nts.State;
        this.WantTimeSchedule.ConvertFromIntWantList(nts.TimeSchedule);
        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // Server had Lag before send Update:Need to update immediately. Again state needs to bee set by Server through try state change!
        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            this.NTSetStateServer();
        }
    }


    public override void NTSetStateServer()
    {
        // Wants become current, and then the effective state is evaluated at the present game
        // time.
        this.WantIntState.SetCurrentFromWant();
        this.WantTimeSchedule.SetCurrentFromWant();
        this.IsSwitchOn = this.IsSwitchOnByType(NTTimeManager.NTTimeGame);

        // This updates the power manager's switch state before NTSRecheckPowerSystemsServer runs
        // below, so the recheck uses the new state.
        this.UpdateCurrentState();
        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // The broadcast carries the time stamp, the applied state, the schedule and the
        // power-system changes, so receivers evaluate the same hour and apply the same network
        // changes.
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentPowerSwitchSetUpdateState(new NTS_BuildComponentPowerSwitchSetUpdateState()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDBuildComponent = this.NTIdentity.ID,
            State = this.WantIntState.CurrentValue,
            TimeSchedule = this.WantTimeSchedule.ConvertToIntCurrentList(),
            NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(true),
        });

        // Runs the power manager's job update after the broadcast is sent.
        MainManager.BuildingManager.BuildPowerManager.ExectueJobUpdate();
    }


    public void StateUpdateSetFromNTS(NTS_BuildComponentPowerSwitchSetUpdateState nts)
    {
        // Receivers set current values directly from the server, with no want step.
        this.WantIntState.CurrentValue = nts.State;
        this.WantTimeSchedule.ConvertFromIntCurrentList(nts.TimeSchedule);
        // Uses the server's time stamp, so a timer switch gives the same result as on the server.
        this.IsSwitchOn = this.IsSwitchOnByType(nts.TimeStamp);

        this.UpdateCurrentState();
        // The power-system changes are applied after this switch's state change in
        // UpdateCurrentState.
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);
        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    //-------------------------------------------------------------------------
    // CLIENT - SERVER SYNC
    //-------------------------------------------------------------------------

    public override bool IsStateUpdateRequired()
    {
        // True while either the state or the schedule reports a difference between want and
        // current.
        return this.WantIntState.IsChange() || this.WantTimeSchedule.IsChange();
    }

    private void UpdateCurrentState()
    {
        // An image shows only while the building is visible to the transparency controller; on and
        // off never show together.
        this.meshRendererImageOn.enabled = this.IsSwitchOn && this.BuildComponentTransparentConroller.IsVisible;
        this.meshRendererImageOff.enabled = this.IsSwitchOn == false && this.BuildComponentTransparentConroller.IsVisible;

        // Tells the power manager the new effective state, so the power network sees the switch as
        // on or off.
        MainManager.BuildingManager.BuildPowerManager.ChangePowerSwitchState(this, this.IsSwitchOn);

        this.BCM.SetSwitchState(this.IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        this.ResetVisualizer();

        // The sound also plays from init and load, which call this method, unless instant build is
        // active.
        if (DebugSettings.IS_INSTANT_BUILD == false)
        {
            AudioKeys.Play("aui_terrainjob_switchstate", this.BuildComponentStatusController.GetAimMiddlePosition());
        }
            
    }

    //Transparency Mode Replace
    public override void ResetTransparency()
    {
        base.ResetTransparency();

        // Re-applies the same image visibility rule after a transparency change and adds the
        // background image.
        this.meshRendererImageOn.enabled = this.IsSwitchOn && this.BuildComponentTransparentConroller.IsVisible;
        this.meshRendererImageOff.enabled = this.IsSwitchOn == false && this.BuildComponentTransparentConroller.IsVisible;
        this.meshRendererImageBack.enabled = this.BuildComponentTransparentConroller.IsVisible;
    }

    //-------------------------------------------------------------------------
    // INNER CLASS
    //-------------------------------------------------------------------------
    public class WantBool
    {
        /// <summary>
        /// A want/current pair for a boolean; both start true, so a new instance reports no change.
        /// </summary>
        public bool CurrentValue = true;
        public bool WantValue = true;

        public WantBool() { }

        public bool IsChange()
        {
            // Reports a pending change while want and current differ.
            return this.CurrentValue != this.WantValue;
        }

        public void SetCurrentFromWant()
        {
            this.CurrentValue = this.WantValue;
        }
    }

    //-------------------------------------------------------------------------
    // ENUMS
    //-------------------------------------------------------------------------
    public enum TYPE
    {
        /// <summary>
        /// Values checked by IsSwitchOnByType; any other value counts as always on.
        /// </summary>
        DEFAULT = 0,
        TIMER = 1,
    }
}
