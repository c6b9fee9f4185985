/*
 * Fronts a quest in the event list, tied to an AIQuestController and, for nest types, to an
 * AIControllerAnimalQuest. There is a separate AfterInit variant for each quest kind. Most
 * variants link the quest controller and write this event's ID back into it, the nest types also
 * start the animal controller, and all of them finish by initialising the UI slot. Only
 * QUEST_ITEM_NEST_ATTACK ends by itself, through its timer or the animal controller's attack
 * outcome. DestroyBoth tells the animal controller the event is over before the base teardown.
 */
using UnityEngine;

public class AIEventQuest : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,
    }

    public enum TYPE
    {
        MP_INVITE = 0,
        GIVE_ITEMS = 1,
        QUEST_ITEM_NEST = 2,
        QUEST_ITEM_NEST_ATTACK = 3,
        GIVE_CREATURE_CORPSE = 4,
        TRIGGER_EVENT = 5,
        PROVIDE_PROTECTION = 6,

    }

    public TYPE Type;

    public AIQuestController AIQuestController;
    public AIControllerAnimalQuest AIController;

    /// <summary>
    /// Last creature shown by TryGoToLocation, reused so the next call can move on from it.
    /// </summary>
    private Creature creatureLastFound;

    public AIEventQuest()
        : base()
    {

    }

    public void AfterInitGiveItems(TYPE type, int aiQuestControllerID, long timeStamp)
    {
        Type = type;
        AIQuestController = AIQuestManager.GetAIQuestControllerByID(aiQuestControllerID);
        // Storing EventID in the quest controller links it back to this event.
        AIQuestController.AIEventID = EventID;

        // UI
        UIEventSlot.InitAfter();
    }

    public void AfterInitQuestItemNest(TYPE type, int aiQuestControllerID, int aiControllerID, long timeStamp)
    {
        Type = type;
        AIQuestController = AIQuestManager.GetAIQuestControllerByID(aiQuestControllerID);
        AIQuestController.AIEventID = EventID;

        AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalQuest>(aiControllerID);
        AIController.StartFromMainEvent(this, timeStamp);

        // UI
        UIEventSlot.InitAfter();
    }

    /// <summary>
    /// The attack variant has no quest controller; the first identity ID is handed to the animal
    /// controller as the attack's target.
    /// </summary>
    public void AfterInitQuestItemNestAttack(TYPE type, int aiControllerID, System.Collections.Generic.List<int> ntIdentityIDs, long timeStamp)
    {
        Type = type;
        AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalQuest>(aiControllerID);

        AIController.StartFromAttackEvent(this, timeStamp, ntIdentityIDs[0]);

        // UI
        UIEventSlot.InitAfter();
    }

    public void AfterInitGiveCreatureCorpse(TYPE type, int aiQuestControllerID, System.Collections.Generic.List<int> ntIdentityIDs, long timeStamp)
    {
        Type = type;
        AIQuestController = AIQuestManager.GetAIQuestControllerByID(aiQuestControllerID);
        AIQuestController.AIEventID = EventID;
        // The first identity ID is resolved as a Creature and linked to the quest controller.
        AIQF.LinkCreatueToAIQuestController(AIQuestController, NTIdentityManager.GetObjectAs<Creature>(ntIdentityIDs[0]));

        // UI
        UIEventSlot.InitAfter();
    }

    public void AfterInitTriggerEvent(TYPE type, int aiQuestControllerID, long timeStamp)
    {
        Type = type;
        AIQuestController = AIQuestManager.GetAIQuestControllerByID(aiQuestControllerID);
        AIQuestController.AIEventID = EventID;

        // UI
        UIEventSlot.InitAfter();
    }

    /// <summary>
    /// Unlike the other quest-controller variants, the invite variant does not store EventID in the
    /// quest controller.
    /// </summary>
    public void AfterInitMPInvite(TYPE type, int aiQuestControllerID, long timeStamp)
    {
        Type = type;
        AIQuestController = AIQuestManager.GetAIQuestControllerByID(aiQuestControllerID);

        // UI
        UIEventSlot.InitAfter();
    }

    public void Load(SaveAIEventQuest save)
    {
        base.LoadBase(save);

        Type = save.Type;
        AIQuestController = AIQuestManager.GetAIQuestControllerByID(save.SaveAIQuestControllerID);
        AIController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalQuest>(save.SaveAIControllerID);
    }

    public SaveAIEventQuest Save()
    {
        SaveAIEventQuest save = new SaveAIEventQuest();

        base.SaveBase(save);
        save.Type = Type;

        // Attack events never set AIQuestController, so its ID is skipped; a missing animal
        // controller is saved as -1.
        if (Type != TYPE.QUEST_ITEM_NEST_ATTACK)
        {
            save.SaveAIQuestControllerID = AIQuestController.ID;
        }

        save.SaveAIControllerID = AIController == null ? -1 : AIController.ID;

        return save;
    }

    public override void DestroyBoth(long timeStamp)
    {
        if (Type == TYPE.QUEST_ITEM_NEST)
        {
            // The null checks let quest nests with no animal controller pass through to the base
            // teardown.
            if (AIController != null)
            {
                AIController.SetOverFromMainEvent(timeStamp);
            }
        }
        else if (Type == TYPE.QUEST_ITEM_NEST_ATTACK)
        {
            if (AIController != null)
            {
                AIController.SetOverFromAttackEvent(timeStamp);
            }
        }

        base.DestroyBoth(timeStamp);
    }

    public override void OnNotOpenOnClickAction()
    {
        MainManager.UIManager.UIQuestMainPanelScript.ReInitAIQuest(AIQuestController);
        AudioKeys.Play("aui_ui_popup00");
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        return false;
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // An attack event times out first. Otherwise its refreshed attack info decides:
        // IsAttackEventSuccess gives FAILED_WA, IsAttackEventFailed gives SUCCESSES_WA, and the
        // base check is the fallback.
        if (Type == TYPE.QUEST_ITEM_NEST_ATTACK)
        {
            if (NTTimerMinTime.IsFinished())
            {
                return REMOVE_REASON.TIMEOUT_WA;
            }

            AIController.CaluclateEventUpdateAttackInfo();

            if (AIController.IsAttackEventSuccess)
            {
                return REMOVE_REASON.FAILED_WA;
            }
            else if (AIController.IsAttackEventFailed)
            {
                return REMOVE_REASON.SUCCESSES_WA;
            }

            return base.UpdateAIEventAndCheckDestroy();
        }

        // Every other type returns NULL, so updates never end it.
        return REMOVE_REASON.NULL;
    }

    public override string TimeLeft()
    {
        return "-";
    }

    public override bool TryGoToLocation(int ownerID)
    {
        // Without an animal controller the base behaviour decides.
        if (AIController == null)
        {
            return base.TryGoToLocation(ownerID);
        }

        // Only attack events search, cycling through the controller's creatures; other types
        // return true only if an earlier search left a creature.
        if (Type == TYPE.QUEST_ITEM_NEST_ATTACK)
        {
            creatureLastFound = AIEventManager.FindRightCreatureAttack<Creature>(AIController.Creatures, ref creatureLastFound);

            LogInfo.TryGoToTargetPositionFromObject(creatureLastFound);
        }

        return creatureLastFound != null;
    }
}
