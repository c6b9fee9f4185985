/*
 * Ties an NPC-group AI event to an AIControllerNpcGroup and runs it in one of two modes: DEFAULT,
 * where the group controller is set up from this event, or CAPTIVES_FLEE, where the controller is
 * switched into its captives-flee state. InitAfter or Load must run first, because nearly every
 * other member dereferences AIController. Each update asks the controller whether the event is
 * over, then falls back to the shared NTTimerMinTime timeout. DestroyBoth hands the end back to
 * the controller in the matching mode. TryGoToLocation cycles the view through the group's NPCs or
 * its captives.
 */
using UnityEngine;

public class AIEventColonistRequest : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
    }

    public enum TYPE
    {
        DEFAULT = 0,
        CAPTIVES_FLEE = 1,
    }

    public TYPE Type;

    public AIControllerNpcGroup AIController;

    /// <summary>
    /// Last creature jumped to by TryGoToLocation; it is passed by ref so repeated calls can move
    /// on from it.
    /// </summary>
    private Creature creatureLastFound;

    public AIEventColonistRequest()
        : base()
    {

    }

    /// <summary>
    /// Resolves the controller by ID first, because both branches use it. In DEFAULT mode the
    /// group's interaction info is looked up through the key stored in its create info. That info
    /// is passed to SetUpFromAIEvent together with the time stamp and airmType.
    /// </summary>
    public void InitAfter(int aiControllerID, TYPE type, long timeStamp, int airmType)
    {
        Type = type;
        AIController = AINpcManager.GetAIControllerAs<AIControllerNpcGroup>(aiControllerID);

        if (Type == TYPE.DEFAULT)
        {
            AIController.SetUpFromAIEvent(this, AINpcCreateManager.GetAINpcGroupInteractionInfo(AIController.GetAIGroupCreateInfo().AINpcGroupInteractionInfoKS), timeStamp, airmType);

            // Tutorial sections fire only when the group targets the main owner, and a trader
            // event and a colonist-request event each trigger their own section.
            if (ItemAIEvent.AIEventTriggerInfo.EventType == AIETAIPlayerController.EVENT_TYPE.TRADER && AIController.GetAIPlayerIDTarget() == NTSettings.MAIN_OWNER_ID)
            {
                TutorialManager.CheckTutorialSectionTriggeredByFirstTrader();
            }
            if (ItemAIEvent.AIEventTriggerInfo.EventType == AIETAIPlayerController.EVENT_TYPE.COLONIST_REQUEST && AIController.GetAIPlayerIDTarget() == NTSettings.MAIN_OWNER_ID)
            {
                TutorialManager.CheckTutorialSectionTriggeredByColonistRequest();
            }
        }
        else if (Type == TYPE.CAPTIVES_FLEE)
        {
            AIController.STATESET_CaptivesFlee(this);
        }
    }

    public void Load(SaveAIEventColonistRequest save)
    {
        Type = save.Type;
        AIController = AINpcManager.GetAIControllerAs<AIControllerNpcGroup>(save.SaveAIControllerID);

        base.LoadBase(save);
    }

    public SaveAIEventColonistRequest Save()
    {
        SaveAIEventColonistRequest save = new SaveAIEventColonistRequest();

        base.SaveBase(save);
        save.Type = Type;
        save.SaveAIControllerID = AIController.ID;

        return save;
    }

    /// <summary>
    /// Only NULL is handled, by calling Close, and every path returns false.
    /// </summary>
    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        COMMAND_TYPE command = (COMMAND_TYPE)type;

        if (command == COMMAND_TYPE.NULL)
        {
            Close();
            return false;
        }

        return false;
    }

    public override void MakeOwnerTypeActionServer(int ownerID, byte type)
    {
        // Runs the removal checks first, so an action arriving after the event has ended is
        // dropped instead of reaching the base handler.
        if (UpdateAIEventAndCheckDestroy() != REMOVE_REASON.NULL)
        {
            return;
        }

        base.MakeOwnerTypeActionServer(ownerID, type);
    }

    public override void DestroyBoth(long timeStamp)
    {
        // The base teardown runs before the controller is told the event is over; in DEFAULT mode
        // the event is also detached from the controller before its state is set to over.
        base.DestroyBoth(timeStamp);

        if (Type == TYPE.DEFAULT)
        {
            AIController.RemoveAIEvent();

            AIController.STATESET_Over(timeStamp);
        }
        else if (Type == TYPE.CAPTIVES_FLEE)
        {
            AIController.STATESET_OverCaptivesFlee();
        }
    }

    public override bool IsUISlotRemovedStart()
    {
        // The UI slot starts removing as soon as the main player is no longer affected.
        return !IsAffectedByMainPlayer();
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // Both modes first refresh the controller's event info, and a controller that reports the
        // event over yields FAILED_WA. CAPTIVES_FLEE then refreshes and checks its own flee
        // status, where finishing gives OVER_WA.
        if (Type == TYPE.DEFAULT)
        {
            AIController.CaluclateEventUpdateInfo();

            if (AIController.IsEventOver)
            {
                return REMOVE_REASON.FAILED_WA;
            }
        }
        else if (Type == TYPE.CAPTIVES_FLEE)
        {
            AIController.CaluclateEventUpdateInfo();

            if (AIController.IsEventOver)
            {
                return REMOVE_REASON.FAILED_WA;
            }

            AIController.CaluclateEventCaptivesFleeUpateInfo();

            if (AIController.IsEventCaptivesFleeOver)
            {
                return REMOVE_REASON.OVER_WA;
            }
        }

        // Without a controller verdict, the event lives until the minimum timer runs out and then
        // ends with TIMEOUT.
        if (!NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.NULL;
        }

        // Only COLONIST_REQUEST groups receive the denied-request mood penalty when the timer runs out.
        if (AIController.Type == AIControllerNpcGroup.TYPE.COLONIST_REQUEST)
        {
            MoodFunctions.AddColonistRequestDeniedMoodServer(AIController.Npcs, MoodFunctions.CR_DENIEDTYPEE.TIMEOUT);
        }

        return REMOVE_REASON.TIMEOUT;
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    public override bool TryGoToLocation(int ownerID)
    {
        // Without a controller, the base behaviour decides where to go.
        if (AIController == null)
        {
            return base.TryGoToLocation(ownerID);
        }

        // DEFAULT searches the group's NPCs and any other mode searches its captives; the result
        // is true only when a creature was found.
        if (Type == TYPE.DEFAULT)
        {
            creatureLastFound = AIEventManager.FindRightCreatureAttack<Npc>(AIController.Npcs, ref creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(creatureLastFound);
        }
        else
        {
            creatureLastFound = AIEventManager.FindRightCreatureAttack<Npc>(AIController.GetNpcsCaptives(), ref creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(creatureLastFound);
        }

        return creatureLastFound != null;
    }
}
