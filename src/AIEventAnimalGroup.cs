/*
 * Wraps an AIControllerAnimalGroup, resolved by ID through AIAnimalManager, as an AI event whose
 * Type comes from that controller's TYPE enum. Save and Load carry only the controller ID, while
 * AfterInitAnimalGroup sets both the type and the controller. UpdateAIEventAndCheckDestroy
 * refreshes the group's main-event info and ends the event on timeout or failure, and
 * MakeOwnerTypeActionServer runs that check before accepting an owner action. DestroyBoth sends
 * HERD groups off the map.
 */
using UnityEngine;

public class AIEventAnimalGroup : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,
    };

    public AIControllerAnimalGroup.TYPE Type;
    /// <summary>
    /// Read without a null check by Save, UpdateAIEventAndCheckDestroy and, for HERD groups,
    /// DestroyBoth, so it must be bound before these run.
    /// </summary>
    private AIControllerAnimalGroup AIControllerAnimalGroup;
    /// <summary>
    /// Creature picked by the previous TryGoToLocation call, passed back by ref into the next
    /// search.
    /// </summary>
    private Creature creatureLastFound;

    public AIEventAnimalGroup()
    {
    }

    public AIControllerAnimalGroup GetAIControllerAnimalGroup()
    {
        return this.AIControllerAnimalGroup;
    }

    public void Load(SaveAIEventAnimalGroup save)
    {
        this.AIControllerAnimalGroup = AIAnimalManager.GetAIControllerAs<AIControllerAnimalGroup>(save.SaveAIControllerID);

        this.LoadBase(save);
    }

    public SaveAIEventAnimalGroup Save()
    {
        SaveAIEventAnimalGroup save = new SaveAIEventAnimalGroup();
        save.SaveAIControllerID = this.AIControllerAnimalGroup.ID;

        this.SaveBase(save);
        return save;
    }

    public void AfterInitAnimalGroup(AIControllerAnimalGroup.TYPE type, int aiControllerID, TerrainBlock terrainBlockTarget)
    {
        this.Type = type;
        this.AIControllerAnimalGroup = AIAnimalManager.GetAIControllerAs<AIControllerAnimalGroup>(aiControllerID);
    }

    /// <summary>
    /// Only HERD groups are sent off the map when the event ends. Other types leave the
    /// controller as it is.
    /// </summary>
    public override void DestroyBoth(long timeStamp)
    {
        if (this.Type == AIControllerAnimalGroup.TYPE.HERD)
        {
            this.AIControllerAnimalGroup.SetModeLeaveMap();
        }

        base.DestroyBoth(timeStamp);
    }

    /// <summary>
    /// While IsWFSV is true, nothing happens; NULL and OKAY close the event. Every path returns
    /// false.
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

        return false;
    }

    /// <summary>
    /// An owner action is ignored, and base is not called, once the destroy check gives a reason
    /// other than NULL.
    /// </summary>
    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        if (this.UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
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
    /// Checks the timer before touching the controller, so a timed-out event returns TIMEOUT_WA
    /// without refreshing it. Otherwise CaluclateEventMainUpdateInfo runs first so
    /// IsMainEventFailed reflects the current state. A failure returns FAILED_WA, and anything else
    /// is left to base.
    /// </summary>
    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        if (this.NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.TIMEOUT_WA;
        }

        this.AIControllerAnimalGroup.CaluclateEventMainUpdateInfo();

        var failed = this.AIControllerAnimalGroup.IsMainEventFailed;

        if (failed)
        {
            return REMOVE_REASON.FAILED_WA;
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override void UpdateClient()
    {
        base.UpdateClient();
    }

    /// <summary>
    /// Only HERD groups show a countdown. Any other type shows "?".
    /// </summary>
    public override string TimeLeft()
    {
        if (this.Type == AIControllerAnimalGroup.TYPE.HERD)
        {
            return NTTimeManager.ConvertToCoolMappedValue(this.NTTimerMinTime.GetTimeLeft());
        }
        else
        {
            return "?";
        }
    }

    /// <summary>
    /// Only HERD groups with a resolved controller can move the view. Everything else returns
    /// false without calling base.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (this.Type == AIControllerAnimalGroup.TYPE.HERD)
        {
            if (this.AIControllerAnimalGroup != null)
            {
                this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIControllerAnimalGroup.Creatures, ref this.creatureLastFound);

                LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

                return this.creatureLastFound != null;
            }
        }

        return false;
    }

    public override string GetName()
    {
        return base.GetName();
    }
}
