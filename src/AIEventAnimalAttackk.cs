/*
 * Wraps a single AIControllerAnimalAttack as an AI event, bound through AIAnimalManager by
 * InitAfter or Load. UpdateAIEventAndCheckDestroy checks the minimum-time timer, then refreshes
 * the controller's attack info and reads its over flags. MakeOwnerTypeActionServer runs that check
 * before accepting an owner action, and DestroyBoth tells the controller the main event is over.
 */
using UnityEngine;

public class AIEventAnimalAttackk : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,
    };

    public enum TYPE
    {
        DEFAULT = 0,
    };

    /// <summary>
    /// Must be bound before Save, UpdateAIEventAndCheckDestroy or GetName run, since they read it
    /// without a null check.
    /// </summary>
    public AIControllerAnimalAttack AIController;
    public TYPE Type;
    private Creature creatureLastFound;

    public AIEventAnimalAttackk()
    {
    }

    public void InitAfter(int aiControllerID, TYPE type)
    {
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalAttack>(aiControllerID);
        this.Type = type;
    }

    /// <summary>
    /// Only the controller is restored; Type keeps its default, DEFAULT, which is the enum's only
    /// member.
    /// </summary>
    public void Load(SaveAIEventAnimalAttackk save)
    {
        this.AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalAttack>(save.SaveAIControllerID);

        this.LoadBase(save);
    }

    public SaveAIEventAnimalAttackk Save()
    {
        SaveAIEventAnimalAttackk save = new SaveAIEventAnimalAttackk();
        save.SaveAIControllerID = this.AIController.ID;

        this.SaveBase(save);
        return save;
    }

    public override void DestroyBoth(long timeStamp)
    {
        if (this.AIController != null)
        {
            this.AIController.SetOverFromMainEvent();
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
    /// Drops the action without calling base when the destroy check gives any reason other than
    /// NULL.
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


    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // The timer is checked before the controller is refreshed, so a timed-out event returns
        // TIMEOUT_WA even if an outcome flag is also set.
        if (this.NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.TIMEOUT_WA;
        }

        if (this.Type == TYPE.DEFAULT)
        {
            this.AIController.CaluclateEventUpdateAttackInfo();

            if (this.AIController.IsEventOverFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            if (this.AIController.IsEventOverSuccess)
            {
                return REMOVE_REASON.FAILED_WA;
            }
        }

        return base.UpdateAIEventAndCheckDestroy();
    }

    public override void UpdateClient()
    {
        base.UpdateClient();
    }

    /// <summary>
    /// Always shows the minimum-time timer, whatever the controller's state.
    /// </summary>
    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(this.NTTimerMinTime.GetTimeLeftFloat());
    }

    /// <summary>
    /// Falls back to base only when no controller is bound. Otherwise it returns whether a creature
    /// was found, with creatureLastFound passed by ref so each search receives the previous pick.
    /// </summary>
    public override bool TryGoToLocation(int ownerID)
    {
        if (this.AIController == null)
        {
            return base.TryGoToLocation(ownerID);
        }

        this.creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(this.AIController.Creatures, ref this.creatureLastFound);

        LogInfo.TryGoToTargetPositionFromObject(this.creatureLastFound);

        return this.creatureLastFound != null;
    }

    public override string GetName()
    {
        return ItemAIEvent.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, LanguageManager.GetEntry("ui_ingame_bcmain_title_level") + " " + this.AIController.GetLevel() );
    }
}
