/*
 * Base class for events that go through a step before firing. Each one carries a timestamp, an
 * event ID, the owning players and the event definition. Subclasses drive their own progress
 * through Update and report it through IsFinished and IsInvalid, which both return false in the
 * base class. AIPreEventColonistRequest is a small state machine. It waits until its AI controller
 * reports server init, then runs a 2000-unit game-time timer, and it finishes when that timer
 * expires.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AIPreEvent
{
    public long TimeStamp;

    public int EventID;

    public List<int> OwnerIds = new List<int>();

    public ItemAIEvent ItemAIEvent;

    protected AIPreEvent()
    {
    }

    /// <summary>
    /// This overload appends to the existing OwnerIds list, so on a new instance the list ends up
    /// holding just this one owner.
    /// </summary>
    public void Init(ItemAIEvent item, long timeStamp, int eventID, int ownerID)
    {
        this.OwnerIds.Add(ownerID);
        this.InitBase(item, timeStamp, eventID);
    }

    public void Init(ItemAIEvent item, long timeStamp, int eventID, List<int> ownerIDs)
    {
        // This overload replaces the list with the caller's list object itself, so later changes
        // made through either reference show up in both.
        this.OwnerIds = ownerIDs;
        this.InitBase(item, timeStamp, eventID);
    }

    private void InitBase(ItemAIEvent item, long timeStamp, int eventID)
    {
        this.TimeStamp = timeStamp;
        this.EventID = eventID;
        this.ItemAIEvent = item;
    }

    /// <summary>
    /// LoadBase and SaveBase handle EventID, the event definition, referenced by its ID, and
    /// OwnerIds; TimeStamp is not part of them.
    /// </summary>
    public void LoadBase(SaveAIPreEvent save)
    {
        this.EventID = save.EventID;
        this.ItemAIEvent = AIEventManager.ItemAIEvents[save.ItemAIEventID];
        this.OwnerIds = save.OwnerIds;
    }

    public void SaveBase(SaveAIPreEvent save)
    {
        save.EventID = this.EventID;
        save.ItemAIEventID = this.ItemAIEvent.ID;
        save.OwnerIds = this.OwnerIds;
    }

    public virtual void Update()
    {
    }

    public virtual bool IsFinished()
    {
        return false;
    }

    public virtual bool IsInvalid()
    {
        return false;
    }
}

public class AIPreEventColonistRequest : AIPreEvent
{
    public NTTimerExpire NTTimerWait = new NTTimerExpire();

    public AIControllerBase AIController;

    public AIPreEventColonistRequest.STATE State;

    public AIPreEventColonistRequest()
    {
    }

    public void Start(int count)
    {
    }

    public void Load(SaveAIPreEventColonistRequest save)
    {
        this.LoadBase(save);
        // The controller is resolved by ID from AINpcManager; Save writes -1 when there is no
        // controller.
        this.AIController = AINpcManager.GetAIControllerAs<AIControllerBase>(save.AIControllerID);
        this.State = save.State;
        this.NTTimerWait.Load(save.NTTimerWait);
    }

    public SaveAIPreEventColonistRequest Save()
    {
        SaveAIPreEventColonistRequest saveAIPreEventColonistRequest = new SaveAIPreEventColonistRequest();
        this.SaveBase(saveAIPreEventColonistRequest);
        saveAIPreEventColonistRequest.AIControllerID = ((!(this.AIController == null)) ? this.AIController.ID : -1);
        saveAIPreEventColonistRequest.State = this.State;
        saveAIPreEventColonistRequest.NTTimerWait = this.NTTimerWait.Save();
        return saveAIPreEventColonistRequest;
    }

    /// <summary>
    /// Update in INIT calls into AIController, so the controller has to be assigned before the
    /// first update.
    /// </summary>
    public override void Update()
    {
        if (this.State == AIPreEventColonistRequest.STATE.INVALID)
        {
            return;
        }
        if (this.State == AIPreEventColonistRequest.STATE.INIT && this.AIController.IsNTInitServer())
        {
            this.State = AIPreEventColonistRequest.STATE.WAIT;
            // The wait timer starts from the current game time with a length of 2000. Because the
            // WAIT check follows in the same call, a timer that is already finished would move the
            // event straight to FINISHED.
            this.NTTimerWait.ReInit(NTTimeManager.NTTimeGame, 2000L);
        }
        if (this.State == AIPreEventColonistRequest.STATE.WAIT && this.NTTimerWait.IsFinished())
        {
            this.State = AIPreEventColonistRequest.STATE.FINISHED;
        }
    }

    public override bool IsFinished()
    {
        return this.State == AIPreEventColonistRequest.STATE.FINISHED;
    }

    public override bool IsInvalid()
    {
        return this.State == AIPreEventColonistRequest.STATE.INVALID;
    }

    public enum STATE
    {
        INIT,
        WAIT,
        REQUEST,
        FINISHED,
        INVALID
    }
}
