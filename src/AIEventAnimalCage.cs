/*
 * Tracks an event for one Animal, resolved through NTIdentityManager, with a type taken from
 * AIControllerAnimalCage. AfterInitAnimalCage writes this event's ID into the animal's tame status
 * controller so that side can refer back to the event. Save and Load carry the animal by its
 * identity ID. The UI countdown and location methods act only for the LOCKED, DIED and FLEE types.
 */
using UnityEngine;

public class AIEventAnimalCage : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,
        /// <summary>
        /// The only command that makes CheckOwnerTypeActionClientDirect return true; the
        /// server-side check ends the event once all clients report it.
        /// </summary>
        REMOVE = 2,
    };

    public AIControllerAnimalCage.TYPE Type;
    public Animal Animal;

    public AIEventAnimalCage()
    {
    }

    public void Load(SaveAIEventAnimalCage save)
    {
        this.Type = save.Type;
        this.Animal = NTIdentityManager.GetObjectAs<Animal>(save.SaveAnimalID);

        this.LoadBase(save);
    }

    public SaveAIEventAnimalCage Save()
    {
        SaveAIEventAnimalCage save = new SaveAIEventAnimalCage();
        save.Type = this.Type;
        save.SaveAnimalID = NTIdentityManager.GetIDOfObject(this.Animal);

        this.SaveBase(save);
        return save;
    }

    /// <summary>
    /// The animal must resolve, since its status controller is used at once; afterwards its tame
    /// controller holds this EventID.
    /// </summary>
    public void AfterInitAnimalCage(AIControllerAnimalCage.TYPE type, int animalID)
    {
        this.Type = type;
        this.Animal = NTIdentityManager.GetObjectAs<Animal>(animalID);

        this.Animal.LinkedCreatureStatusController.StatusTameController.LinkedAIEventID = this.EventID;
    }

    public override void DestroyBoth(long timeStamp)
    {
        base.DestroyBoth(timeStamp);
    }

    /// <summary>
    /// While IsWFSV is true, nothing happens. NULL and OKAY close the event and return false,
    /// REMOVE closes it and returns true, and any other value returns false.
    /// </summary>
    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (this.IsWFSV())
            return false;

        COMMAND_TYPE commandType = (COMMAND_TYPE)type;

        if (commandType == COMMAND_TYPE.NULL || commandType == COMMAND_TYPE.OKAY)
        {
            this.Close();
            return false;
        }

        if (commandType == COMMAND_TYPE.REMOVE)
        {
            this.Close();
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Drops the owner action, without calling base, when the destroy check already gives a reason.
    /// </summary>
    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        if(this.UpdateAIEventAndCheckDestroy()!=REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override bool IsUISlotRemovedStart()
    {
        return !this.IsAffectedByMainPlayer();
    }

    /// <summary>
    /// The event ends once every client has sent REMOVE, or when the timer runs
    /// out. Both cases give the same reason, FINISHED.
    /// </summary>
    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (this.AllClientsSameState((byte)COMMAND_TYPE.REMOVE))
        {
            return REMOVE_REASON.FINISHED;
        }

        if (this.NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.FINISHED;
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override void UpdateClient()
    {
        base.UpdateClient();
    }

    /// <summary>
    /// The countdown is shown only for LOCKED, DIED and FLEE. Any other type shows "?".
    /// </summary>
    public override string TimeLeft()
    {
        if (this.Type == AIControllerAnimalCage.TYPE.LOCKED || this.Type == AIControllerAnimalCage.TYPE.DIED || this.Type == AIControllerAnimalCage.TYPE.FLEE)
        {
            return NTTimeManager.ConvertToCoolMappedValue(this.NTTimerMinTime.GetTimeLeft());
        }
        else
        {
            return "?";
        }
    }

    /// <summary>
    /// For these three types, returns true after handing the animal to LogInfo, without looking at
    /// that call's outcome; any other type returns false.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (this.Type == AIControllerAnimalCage.TYPE.LOCKED || this.Type == AIControllerAnimalCage.TYPE.DIED || this.Type == AIControllerAnimalCage.TYPE.FLEE)
        {
            LogInfo.TryGoToTargetPositionFromObject(this.Animal);
            return true;
        }

        return false;
    }

    public override string GetName()
    {
        return base.GetName();
    }
}
