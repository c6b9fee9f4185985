using UnityEngine;

/// <summary>
/// Starts and stops the interactions of CreatureJobInteract on the server. A creature walking to
/// its partner starts once both stand side by side: the matching manager (the AI event of a talk or
/// table trade, the relationship, prison or tame manager) creates the interaction, and both
/// creatures are forced into an interact job that carries its ID. Stopping removes it again
/// through the same manager.
/// </summary>
public static class InteractionManager
{
    #region Start

    /// <summary>
    /// TALK and every type without its own manager: the interaction is an AI event that shows the
    /// dialog to the interactor's owner.
    /// </summary>
    public static bool TryForceNpcInteractionServer(Npc npc, Npc npcInteract, TerrainBlock terrainBlockEnd, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType)
    {
        if (!IsInteractionStartValid(npc, npcInteract, terrainBlockEnd))
        {
            return false;
        }

        int eventID = AIEventManager.TryAddAIEventInteractionServer(npc, npcInteract);
        if (!TryForceInteractionJobs(npc, npcInteract, terrainBlockEnd, type, subType, eventID))
        {
            AIEventManager.TryRemoveAIEventInteractionServer(eventID);
            return false;
        }

        return true;
    }

    public static bool TryForceNpcInteractionRelationShipServer(Npc npc, Npc npcInteract, TerrainBlock terrainBlockEnd, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType)
    {
        AIRelationShipManager.NTS_RS_TYPE rsType;
        if (subType == CreatureJobInteract.SUB_TYPE.RS_PARTNER)
        {
            rsType = AIRelationShipManager.NTS_RS_TYPE.PARTNER;
        }
        else if (subType == CreatureJobInteract.SUB_TYPE.RS_MARRIAGE)
        {
            rsType = AIRelationShipManager.NTS_RS_TYPE.MARRIAGE;
        }
        else if (subType == CreatureJobInteract.SUB_TYPE.RS_BREAKUP)
        {
            rsType = AIRelationShipManager.NTS_RS_TYPE.BREAKUP;
        }
        else
        {
            return false;
        }

        if (!IsInteractionStartValid(npc, npcInteract, terrainBlockEnd))
        {
            return false;
        }

        // npc asks, npcInteract answers when the manager's action timer runs out.
        int interactionID = AIRelationShipManager.TryCreateAIInteractionReleationShipServer(npc, npcInteract, rsType);
        if (!TryForceInteractionJobs(npc, npcInteract, terrainBlockEnd, type, subType, interactionID))
        {
            AIRelationShipManager.TryRemoveAIInteractionRelationShipServer(interactionID);
            return false;
        }

        return true;
    }

    /// <summary>
    /// npc is the colonist and npcInteract the prisoner, as the prison manager reads them when its
    /// timer runs out. Executions are melee jobs and never start here.
    /// </summary>
    public static bool TryForceNpcInteractionPrisonerServer(Npc npc, Npc npcInteract, TerrainBlock terrainBlockEnd, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType)
    {
        AIPrisonManager.NTS_PRISONER_TYPE prisonerType;
        if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN)
        {
            prisonerType = AIPrisonManager.NTS_PRISONER_TYPE.JOIN;
        }
        else if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE)
        {
            prisonerType = AIPrisonManager.NTS_PRISONER_TYPE.LETFREE;
        }
        else if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL)
        {
            prisonerType = AIPrisonManager.NTS_PRISONER_TYPE.BREAKWILL;
        }
        else
        {
            return false;
        }

        if (!IsInteractionStartValid(npc, npcInteract, terrainBlockEnd))
        {
            return false;
        }

        int interactionID = AIPrisonManager.NT_CreateAIInteractionPrisonerServer(npc, npcInteract, prisonerType);
        if (!TryForceInteractionJobs(npc, npcInteract, terrainBlockEnd, type, subType, interactionID))
        {
            AIPrisonManager.NT_RemoveAIInteractionPrisonerServer(interactionID);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Petting and supply bag feeding. The tame manager reads the colonist as its first creature and
    /// the animal as its second, whichever of them walked. Petting lasts INTERACTION_TIME, feeding
    /// the bag's feed time.
    /// </summary>
    public static bool TryForceNpcInteractionPetAnimalServer(Creature creature, Creature creatureInteract, TerrainBlock terrainBlockEnd, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType)
    {
        Npc npc = (creature is Npc) ? (creature as Npc) : (creatureInteract as Npc);
        Animal animal = (creature is Npc) ? (creatureInteract as Animal) : (creature as Animal);
        if (npc == null || animal == null)
        {
            return false;
        }

        if (!IsInteractionStartValid(creature, creatureInteract, terrainBlockEnd))
        {
            return false;
        }

        AITameManager.NTS_TAME_TYPE tameType = AITameManager.NTS_TAME_TYPE.PET;
        float time = AITameManager.INTERACTION_TIME;
        if (type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG)
        {
            tameType = AITameManager.NTS_TAME_TYPE.FEED_SUPPLYBAG;
            time = npc.NpcItemUseController.SupplyBagController.ConsumeTimeAnimalFeed;
        }

        int interactionID = AITameManager.NT_CreateAIInteractionTameServer(npc, animal, tameType, time);
        if (!TryForceInteractionJobs(creature, creatureInteract, terrainBlockEnd, type, subType, interactionID))
        {
            AITameManager.NT_RemoveAIInteractionTameServer(interactionID);
            return false;
        }

        return true;
    }

    /// <summary>
    /// A customer reached the table: the seated trader takes the customer, then the customer's job
    /// joins the trade event. False when the trader is not free at this table; the caller then ends
    /// the customer's job.
    /// </summary>
    public static bool TryForceNpcInteractionMarketTableServer(Npc npc, Npc npcTrader, BuildComponentInteraction buildComponent, TerrainBlock terrainBlockEnd)
    {
        if (npc == null || npcTrader == null || buildComponent == null)
        {
            return false;
        }

        CreatureJobInteract jobTrader = npcTrader.NpcJobController.CurrentJob as CreatureJobInteract;
        if (jobTrader == null || jobTrader.Type != CreatureJobInteract.TYPE.MARKETTABLE_TRADER || jobTrader.BuildComponentInteraction != buildComponent || jobTrader.NpcInteract != null)
        {
            return false;
        }

        // The trader locks the customer, which fails while someone else holds it.
        if (npc.NpcInteractController.IsLocked())
        {
            return false;
        }

        int eventID = AIEventManager.TryAddAIEventInteractionServer(npc, npcTrader);

        SendJob(CreatureJobInteract.CreateJobSelectInfoForcedMarketTableInteraction(npcTrader, npc, buildComponent, jobTrader.TerrainPathNavigator.LastTerrainBlockTargetAIPath, CreatureJobInteract.TYPE.MARKETTABLE_TRADER, CreatureJobInteract.SUB_TYPE.NULL, false, eventID));
        if (jobTrader.NpcInteract != npc)
        {
            AIEventManager.TryRemoveAIEventInteractionServer(eventID);
            return false;
        }

        SendJob(CreatureJobInteract.CreateJobSelectInfoForcedMarketTableInteraction(npc, npcTrader, buildComponent, terrainBlockEnd, CreatureJobInteract.TYPE.MARKETTABLE_YOU, CreatureJobInteract.SUB_TYPE.NULL, true, eventID));
        if (!IsInInteraction(npc, eventID))
        {
            AIEventManager.TryRemoveAIEventInteractionServer(eventID);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The pair may start once the walking creature is free to be locked by its partner's job and
    /// stands within melee range of it, measured in block indexes.
    /// </summary>
    private static bool IsInteractionStartValid(Creature creature, Creature creatureInteract, TerrainBlock terrainBlockEnd)
    {
        if (creature == null || creatureInteract == null || terrainBlockEnd == null)
        {
            return false;
        }

        if (creature.LinkedCreatureInteractController.IsLocked())
        {
            return false;
        }

        TerrainBlock tbThis = Creature.TryGetStatusControllerOfCreature(creature).GetTerrainBlockOfStatusController();
        TerrainBlock tbTarget = Creature.TryGetStatusControllerOfCreature(creatureInteract).GetTerrainBlockOfStatusController();
        if (tbThis == null || tbTarget == null)
        {
            return false;
        }

        return Vector3.Distance((Vector3)tbThis.TerrainBlockIndex, (Vector3)tbTarget.TerrainBlockIndex) <= CombatManager.MELEE_ATTACK_RANGE;
    }

    /// <summary>
    /// The walking creature is forced first, so the end of its walking job finds the partner still
    /// outside the interaction; the partner then stays on its block. When the first job is refused,
    /// the walking job ends and nothing starts.
    /// </summary>
    private static bool TryForceInteractionJobs(Creature creature, Creature creatureInteract, TerrainBlock terrainBlockEnd, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType, int interactionID)
    {
        SendJob(CreatureJobInteract.CreateJobSelectInfoForcedInteraction(creature, creatureInteract, terrainBlockEnd, type, subType, true, interactionID));
        if (!IsInInteraction(creature, interactionID))
        {
            NpcJobManager.FinishJobServer(creature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
            return false;
        }

        TerrainBlock terrainBlockPartner = Creature.TryGetStatusControllerOfCreature(creatureInteract).GetTerrainBlockOfStatusController();
        SendJob(CreatureJobInteract.CreateJobSelectInfoForcedInteraction(creatureInteract, creature, terrainBlockPartner, type, subType, false, interactionID));
        return true;
    }

    private static bool IsInInteraction(Creature creature, int interactionID)
    {
        CreatureJobInteract job = Creature.TryGetCreatureJobController(creature).CurrentJob as CreatureJobInteract;
        return job != null && job.EventID == interactionID;
    }

    private static void SendJob(JobSelectInfo jobSelectInfo)
    {
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS, false);
    }

    #endregion

    #region Stop

    /// <summary>
    /// Called when creature's interact job ends, after it released its partner. A trader serving
    /// creature goes back to waiting at its table; a partner forced into the interaction with
    /// creature ends its job too. The partner's job no longer holds creature once it has ended, so
    /// the two ends do not call each other again.
    /// </summary>
    public static void TryStopNpcInteractionServer(Creature creature, Creature creatureInteract)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        CreatureJobInteract jobPartner = Creature.TryGetCreatureJobController(creatureInteract).CurrentJob as CreatureJobInteract;
        if (jobPartner == null)
        {
            return;
        }

        if (jobPartner.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER)
        {
            if (jobPartner.NpcInteract == (object)creature && jobPartner.BuildComponentInteraction != null)
            {
                SendJob(CreatureJobInteract.CreateJobSelectInfoForcedBackToMarketTableTrader(creatureInteract, jobPartner.BuildComponentInteraction, jobPartner.TerrainPathNavigator.LastTerrainBlockTargetAIPath, CreatureJobInteract.TYPE.MARKETTABLE_TRADER, CreatureJobInteract.SUB_TYPE.NULL));
            }
            return;
        }

        if (jobPartner.CreatureInteract != (object)creature)
        {
            return;
        }

        if (creature.LinkedCreatureInteractController.GetLockObject() != (object)creatureInteract)
        {
            return;
        }

        NpcJobManager.FinishJobServer(creatureInteract, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
    }

    public static void TryStopNpcInteractionReleationShipServer(Npc npc, Npc npcInteract, int interactionID)
    {
        AIRelationShipManager.TryRemoveAIInteractionRelationShipServer(interactionID);
    }

    public static void TryStopNpcInteractionPrisonerServer(Npc npc, Npc npcInteract, int interactionID)
    {
        AIPrisonManager.NT_RemoveAIInteractionPrisonerServer(interactionID);
    }

    public static void TryStopNpcInteractionTameServer(Creature creature, Creature creatureInteract, int interactionID)
    {
        AITameManager.NT_RemoveAIInteractionTameServer(interactionID);
    }

    #endregion
}
