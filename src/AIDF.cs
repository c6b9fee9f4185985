/*
 * Applies the dialog actions carried in an NTS_AIEventInteractionAction to an AIEventInteraction
 * between an interactor Npc and a target Npc. On the server, ExecuteAIInteractionServer checks the
 * action and applies the server-side effects: colonist joins, event removal, removing and spawning
 * barter items, and skill gains. It writes the results into the message, then runs the shared
 * ExecuteAIInteraction and sends the message. Clients replay it through
 * ExecuteAIInteractionClient, which also applies the skill sync info that the server filled in.
 * Barter data comes from the target's trade key, and item spawning goes through two static lists
 * that each server call clears first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AIDF
{
    /// <summary>
    /// Scratch lists shared by ExecuteAIInteractionServer and TrySpawnItemUnits. They are static,
    /// so their contents only mean something during one server call, between the Clear at its start
    /// and the spawn calls.
    /// </summary>
    private static List<ItemContainerSpawnStruct> itemContainerSpawnStructs = new List<ItemContainerSpawnStruct>();
    private static List<ItemUnitResource> itemUnitsToSpawn = new List<ItemUnitResource>();
    //ONE SIDED GETS CALLED BY SERVER
    public static void ExecuteAIInteractionServer(AIEventInteraction aiEventDialog, NTS_AIEventInteractionAction nts, int ownerID)
    {
        // Emptied first so that entries left over from an earlier interaction are not handed to
        // the spawn calls again.
        itemContainerSpawnStructs.Clear();
        itemUnitsToSpawn.Clear();
        // ActionType travels as a byte, so it is cast back to the enum here; the numeric order of
        // ACTION_TYPE decides which action a byte names.
        AIDialogManager.ACTION_TYPE aTYPE = (AIDialogManager.ACTION_TYPE)nts.ActionType;
        byte type = nts.Type;
        // Owner and time are set by the server here rather than taken from the sender.
        // ExecuteAIInteraction later uses TimeStamp for event removal and relationship entries,
        // and both values go out with the message.
        nts.OwnerID = ownerID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        Npc npcTarget = aiEventDialog.NpcTarget;
        Npc npcInteractor = aiEventDialog.NpcInteractor;
        AIEvent ev = npcTarget.NpcInteractController.GetLinkedEvent();
        // Without a linked event the action is dropped entirely: nothing is executed locally and
        // no message is sent.
        if (ev == null)
        {
            return;
        }

        // Only the interactor's job is cleared here; the event itself is removed in
        // ExecuteAIInteraction, which runs for every action type further down.
        if (aTYPE == AIDialogManager.ACTION_TYPE.STOP_INTERACTION)
        {   
            //End Interaction
            npcInteractor.NpcJobController.SetNewNpcJob(null, null);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.ASSIGN_COLONIST)
        {
            // The join request is only added when the target's controller is an AIControllerNpcGroup.
            int locNewAT = 0;
            // For a target not controlled by an AIControllerNpcGroup, no Npcs are reassigned and
            // locNewAT stays 0, which is then what ASV_Charism receives. Otherwise it receives the
            // int returned by reassigning the group's Npcs to ownerID.
            if (npcTarget.AIController is AIControllerNpcGroup)
            {
                AIFactionManager.TryAddFRColonistRequestJoinServer(((AIControllerNpcGroup)npcTarget.AIController).GetAIPlayerIDThis(), ownerID);
                locNewAT = AINpcManager.NT_AIReAssignNpcsOwnerServer(npcInteractor, ((AIControllerNpcGroup)npcTarget.AIController).Npcs, ownerID, AINpcManager.ASSIGN_TYPE.NEW_MEMBER, AINpcManager.SCHEDULE_TYPE.MAIN_PLAYER);
            }
            // The resulting sync info rides in the message so clients apply the same skill change
            // in ExecuteAIInteractionClient.
            nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Charism(npcInteractor, locNewAT);

            // The event is removed with AUDIO_SUCCES before the interactor's job is cleared;
            // DENY_COLONIST uses AUDIO_FAILED and QUIT_EVENT uses ENDED_WA instead.
            AIEventManager.NT_AIEventRemoveServer(ev, AIEvent.REMOVE_REASON.AUDIO_SUCCES);
            npcInteractor.NpcJobController.SetNewNpcJob(null, null);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.DENY_COLONIST)
        {
            // Only members of an AIControllerNpcGroup get the denied mood; the event is removed in
            // either case.
            if (npcTarget.AIController is AIControllerNpcGroup)
            {
                MoodFunctions.AddColonistRequestDeniedMoodServer(((AIControllerNpcGroup)npcTarget.AIController).Npcs, MoodFunctions.CR_DENIEDTYPEE.DENIED);
            }
            AIEventManager.NT_AIEventRemoveServer(ev, AIEvent.REMOVE_REASON.AUDIO_FAILED);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.QUIT_EVENT)
        {
            AIEventManager.NT_AIEventRemoveServer(ev, AIEvent.REMOVE_REASON.ENDED_WA);
            npcInteractor.NpcJobController.SetNewNpcJob(null, null);
            // The sent-home record takes the owner IDs of both Npcs, target first.
            AIFactionManager.AddFRSentHomeServer(npcTarget.NTIdentity.OwnerID, npcInteractor.NTIdentity.OwnerID);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.REM)
        {
            //Gets set on the other client
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.REM_NAME)
        {
            //Gets set on the other client
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.REM_COLONY)
        {
            //Gets set on the other client
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.BARTER_ACTION)
        {
            // Both infos are picked by nts.ActionValue. The target info holds the item the
            // interactor gives, which is taken from the interactor owner's zone below. The
            // interactor info holds the item the interactor receives, which is spawned near the
            // target.
            AITradeBarter.AITradeBarterItemInfo locTargetInfo = GetBarterGetTargetInfo(npcTarget, nts.ActionValue, npcInteractor.NTIdentity.OwnerID);
            AITradeBarter.AITradeBarterItemInfo locInteractorInfo = GetBarterGetInteractorInfo(npcTarget, nts.ActionValue, npcInteractor.NTIdentity.OwnerID);

            bool locCanTrade = true;
            // A missing info, or an info with no item structs, makes the trade fail; only the
            // first struct of each is used afterwards.
            if(npcTarget == null || locTargetInfo == null || locInteractorInfo == null || 
                locTargetInfo.AITradeBarterItemStructs.Count == 0 || locInteractorInfo.AITradeBarterItemStructs.Count == 0)
            {
                locCanTrade = false;
            }

            if (locCanTrade)
            {
                PSIItemUnit locItemUnitRemove = locTargetInfo.AITradeBarterItemStructs[0].PSIItemUnit;
                ItemResource locItemResourceToRemove = ItemDataBase.GetItemByID<ItemResource>(locItemUnitRemove.IDItem);
                // Searches containers belonging to the interactor's owner for the given item and
                // count; a null result rejects the trade before any item is removed.
                List<ItemContainer> locItemContainers = ItemContainerManager.GetItemContainersZoneRemove(locItemResourceToRemove, 0, locItemUnitRemove.Count, npcInteractor.NTIdentity.OwnerID);

                if (locItemContainers == null)
                {
                    locCanTrade = false;
                }

                if (locCanTrade)
                {
                    // ActionID2/ActionID3 record the given item ID and count, and
                    // ActionID0/ActionID1 record the received item ID and count.
                    // ExecuteAIInteraction reads them on every peer to update last-traded items
                    // and statistics.
                    nts.ActionID2 = locItemContainers[0].ItemSlot.ItemUnit.Item.PSIItem.ID;
                    nts.ActionID3 = locItemUnitRemove.Count;
                    ItemCreator.RemoveItemContainerServer(locItemContainers, locItemUnitRemove.Count);

                    // The charism gain uses the SkillValue of the first target struct.
                    nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Charism(npcInteractor, locTargetInfo.AITradeBarterItemStructs[0].SkillValue);

                    PSIItemUnit locItemUnitAdd = locInteractorInfo.AITradeBarterItemStructs[0].PSIItemUnit;
                    ItemResource locItemResourceToAdd = ItemDataBase.GetItemByID<ItemResource>(locItemUnitAdd.IDItem);

                    // The received count is not the listed one: GetBarterCountByCharismAndFaction
                    // derives it from both Npcs and the listed count, and that derived count is
                    // what is spawned, sent and priced.
                    ItemUnitResource locItemUnitAddResource = ItemUnitResource.NewItemUnitResource(locItemResourceToAdd, AITradeManager.GetBarterCountByCharismAndFaction(npcInteractor, npcTarget, locItemUnitAdd.Count));
                    itemUnitsToSpawn.Add(locItemUnitAddResource);
                    // The new unit is the only entry in itemUnitsToSpawn at this point, since the
                    // list was cleared at the start of the call.
                    TrySpawnItemUnits(npcTarget, npcInteractor.NTIdentity.OwnerID);
                    nts.ActionID0 = locItemUnitAddResource.Item.PSIItem.ID;
                    nts.ActionID1 = locItemUnitAddResource.Count;

                    // The barter record gets the combined price of both sides from
                    // CaluclateFullPriceValueOfBarter, keyed by the target's AIController ID and
                    // both owner IDs.
                    AIFactionManager.AddFRBarterServer(npcTarget.AIController.ID, npcTarget.NTIdentity.OwnerID, npcInteractor.NTIdentity.OwnerID, CaluclateFullPriceValueOfBarter(locItemUnitAddResource, locItemUnitRemove), NTTimeManager.NTTimeGame);
                }
                else
                {
                    // IsInvalid tells ExecuteAIInteraction on every peer to skip the option-count,
                    // last-traded and relationship updates for this barter.
                    nts.IsInvalid = true;
                }
            }
            else
            {
                nts.IsInvalid = true;
            }
        }
        else if(aTYPE == AIDialogManager.ACTION_TYPE.BARTER_RANDOM_ACTION)
        {
            AITradeBarter.AITradeBarterItemInfo locTargetInfo = GetBarterGetTargetInfo(npcTarget, nts.ActionValue, npcInteractor.NTIdentity.OwnerID);
            bool locCanTrade = true;
            if (npcTarget == null || locTargetInfo == null || locTargetInfo.AITradeBarterItemStructs.Count == 0)
            {
                locCanTrade = false;
            }

            int locBarterTypeID = 0;
            // nts.ActionValue is also used as an index into NpcBarterOptionsRandom. With three
            // options, only 0, 1 and 2 pass; anything else rejects the trade.
            if (locCanTrade && (nts.ActionValue < 0 || nts.ActionValue >= npcTarget.NpcTradeController.NpcBarterOptionsRandom.Count()))
            {
                locCanTrade = false;
            }
            if (locCanTrade)
            {
                // The chosen option's own ActionValue becomes the barter type passed on to
                // GetAITradeBarterItemStructByDrunkenWanderer.
                locBarterTypeID = npcTarget.NpcTradeController.NpcBarterOptionsRandom[nts.ActionValue].ActionValue;
                Log.Writeln(locBarterTypeID +  " ACTIONVALUE");
            }
            if (locCanTrade)
            {
                PSIItemUnit locItemUnitRemove = locTargetInfo.AITradeBarterItemStructs[0].PSIItemUnit;
                ItemResource locItemResourceToRemove = ItemDataBase.GetItemByID<ItemResource>(locItemUnitRemove.IDItem);
                List<ItemContainer> locItemContainers = ItemContainerManager.GetItemContainersZoneRemove(locItemResourceToRemove, 0, locItemUnitRemove.Count, npcInteractor.NTIdentity.OwnerID);

                if (locItemContainers == null)
                {
                    locCanTrade = false;
                }
                
                // The received item comes from the target's full barter info, the interactor's
                // owner, the charism modifier minus 1 (a modifier of 1.2 passes about 0.2) and the
                // barter type. An IsNull result rejects the trade.
                ItemUnitResource locItemUnitNPC = AITradeManager.GetAITradeBarterItemStructByDrunkenWanderer(GetBarterGetTargetInfoFull(npcTarget, npcInteractor.NTIdentity.OwnerID), npcInteractor.NTIdentity.OwnerID, npcInteractor.NpcAttributeController.AttributeCharismModifier - 1f, locBarterTypeID);

                if (locItemUnitNPC.IsNull())
                {
                    locCanTrade = false;
                }

                if (locCanTrade)
                {
                    nts.ActionID2 = locItemContainers[0].ItemSlot.ItemUnit.Item.PSIItem.ID;
                    nts.ActionID3 = locItemUnitRemove.Count;
                    ItemCreator.RemoveItemContainerServer(locItemContainers, locItemUnitRemove.Count);

                    nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Charism(npcInteractor, locTargetInfo.AITradeBarterItemStructs[0].SkillValue);

                    ItemUnitResource locItemUnitAddResource = ItemUnitResource.NewItemUnitResource(locItemUnitNPC.Item, AITradeManager.GetBarterCountByCharismAndFaction(npcInteractor, npcTarget, locItemUnitNPC.Count));
                    itemUnitsToSpawn.Add(locItemUnitAddResource);
                    TrySpawnItemUnits(npcTarget, npcInteractor.NTIdentity.OwnerID);
                    nts.ActionID0 = locItemUnitAddResource.Item.PSIItem.ID;
                    nts.ActionID1 = locItemUnitAddResource.Count;

                    AIFactionManager.AddFRBarterServer(npcTarget.AIController.ID, npcTarget.NTIdentity.OwnerID, npcInteractor.NTIdentity.OwnerID, CaluclateFullPriceValueOfBarter(locItemUnitAddResource, locItemUnitRemove), NTTimeManager.NTTimeGame);
                }
                else
                {
                    nts.IsInvalid = true;
                }
            }
            else
            {
                nts.IsInvalid = true;
            }
        }
        else if(aTYPE == AIDialogManager.ACTION_TYPE.BARTER_SKILL_ACTION)
        {
            AITradeBarter.AITradeBarterItemInfo locTargetInfo = GetBarterGetTargetInfo(npcTarget, nts.ActionValue, npcInteractor.NTIdentity.OwnerID);
            bool locCanTrade = true;
            if (npcTarget == null || locTargetInfo == null || locTargetInfo.AITradeBarterItemStructs.Count == 0)
            {
                locCanTrade = false;
            }
            
            if (locCanTrade)
            {
                // The number of items to give is not the listed count but the cost of training the
                // skill whose enum value is in nts.ActionValue; the listed struct only supplies
                // the item type.
                int locSkillReqValue = AITradeManager.GetCostOfTrainSkill(npcInteractor, (NpcAttributeManager.SKILL_TYPE)nts.ActionValue);
                
                // The count is overwritten on the object returned by GetCopy, not on the struct
                // held in the barter info.
                PSIItemUnit locItemUnitRemove = locTargetInfo.AITradeBarterItemStructs[0].PSIItemUnit.GetCopy();
                locItemUnitRemove.Count = locSkillReqValue;
                ItemResource locItemResourceToRemove = ItemDataBase.GetItemByID<ItemResource>(locItemUnitRemove.IDItem);
                List<ItemContainer> locItemContainers = ItemContainerManager.GetItemContainersZoneRemove(locItemResourceToRemove, 0, locItemUnitRemove.Count, npcInteractor.NTIdentity.OwnerID);

                if (locItemContainers == null)
                {
                    locCanTrade = false;
                }
                
                if (locCanTrade)
                {
                    nts.ActionID2 = locItemContainers[0].ItemSlot.ItemUnit.Item.PSIItem.ID;
                    nts.ActionID3 = locItemUnitRemove.Count;
                    ItemCreator.RemoveItemContainerServer(locItemContainers, locItemUnitRemove.Count);

                    nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Charism(npcInteractor, locTargetInfo.AITradeBarterItemStructs[0].SkillValue);

                    NpcAttributeManager.SKILL_TYPE skillType = (NpcAttributeManager.SKILL_TYPE)nts.ActionValue;

                    // An interactor without this skill marks the action invalid, so no skill-trade
                    // sync info is set and ExecuteAIInteraction skips the option-count update.
                    if (!npcInteractor.NpcAttributeController.SkillValues.ContainsKey(skillType))
                    {
                        nts.IsInvalid = true;
                    }
                    else
                    {
                        // The gain is the amount still needed to reach the next step from the
                        // current skill value. It is applied through ASV_DefaultServer and carried
                        // to clients in NTS_NpcSkillSyncInfoSkillTrade.
                        int locNextStepValue = NpcAttributeManager.GetSkillValueUntilNextStep(npcInteractor.NpcAttributeController.SkillValues[skillType].Value);

                        nts.NTS_NpcSkillSyncInfoSkillTrade = NpcAttributeManager.ASV_DefaultServer(npcInteractor, skillType, locNextStepValue);

                        Log.Writeln("Skill value calculated " + locNextStepValue);
                    }
                }
                else
                {
                    nts.IsInvalid = true;
                }
            }
            else
            {
                nts.IsInvalid = true;
            }
        }
        //Instant changes here
        ExecuteAIInteraction(aiEventDialog, nts);
        // The shared changes run on the server before the message goes out, so clients replay the
        // server's TimeStamp, OwnerID, item IDs and IsInvalid flag.
        NetworkAIEventManager.SendAIEventInteractionActionServer(nts);
    }
    /// <summary>
    /// For each side, multiplies the price by 100, truncates it to int and multiplies by count.
    /// Example: a received item priced 1.5 with count 4 gives 150 * 4 = 600, and a given item
    /// priced 0.25 with count 2 gives 25 * 2 = 50, for 650 in total. A side with null price info
    /// adds nothing, and an IsNull received unit is skipped.
    /// </summary>
    private static int CaluclateFullPriceValueOfBarter(ItemUnitResource itemUnit, PSIItemUnit psiItemUnit)
    {
        int locPriceValue = 0;
        if (!itemUnit.IsNull())
        {
            AITradePriceInfo locPriceInfoItem1 = AITradeManager.GetAITradePriceInfo(itemUnit.Item.PSIItem.ID);
            if (locPriceInfoItem1 != null)
            {
                locPriceValue = locPriceValue + ((int)(locPriceInfoItem1.Price * 100f)) * itemUnit.Count;
            }
        }
        AITradePriceInfo locPriceInfoItem2 = AITradeManager.GetAITradePriceInfo(psiItemUnit.IDItem);
        if(locPriceInfoItem2 != null)
        {
            locPriceValue = locPriceValue + ((int)(locPriceInfoItem2.Price * 100f)) * psiItemUnit.Count;
        }
        
        return locPriceValue;
    }

    /// <summary>
    /// Passes both static lists, the target's position and 25f to TrySpawnItemContainersTradeZones.
    /// Each list is then handed on only if it is non-empty after that call: structs go through
    /// TrySpawnItemUnitServerList, and units are spawned on the target's current terrain block.
    /// </summary>
    private static void TrySpawnItemUnits(Npc npcTarget, int ownerID)
    {
        ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructs, itemUnitsToSpawn, npcTarget.transform.position, 25f, ownerID);
        if (itemContainerSpawnStructs.Count != 0)
        {
            ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructs, ownerID);
        }
        if (itemUnitsToSpawn.Count != 0)
        {
            ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, npcTarget.NpcMoveController.GetCurrentTerrainBlock(), ownerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
        }
    }

    //CLIENT SAYS TO SERVER
    public static void TryMakeSeenAction(AIEvent aiEvent, int ownerID)
    {
        // Events that are not an AIEventInteraction are ignored.
        AIEventInteraction locAIEventDialog = aiEvent as AIEventInteraction;
        if (locAIEventDialog == null)
        {
            return;
        }
        //Do seen//dont save

        NTS_AIEventInteractionAction locNTSAIEDA = new NTS_AIEventInteractionAction()
        {
            EventID = aiEvent.EventID,
            OwnerID = ownerID,
            TimeStamp = NTTimeManager.NTTimeGame,
            ActionType = (byte)AIDialogManager.ACTION_TYPE.REM,
            NotChangeWFSV = true
        };
        // Applied locally before sending, so the remember info exists here at once; the server's
        // REM branch adds nothing beyond running ExecuteAIInteraction and forwarding the message.
        ExecuteAIInteraction(locAIEventDialog, locNTSAIEDA);
        NetworkAIEventManager.SendAIEventInteractionActionServer(locNTSAIEDA);
    }

    //ONE SIDED CLIENT ONLY,  ON CLIENT BECAUSE SERVER CAN ADD SKILL INFO OTHERWISE
    //If a Action changes skill on Server it needs to be overwritten here
    public static void ExecuteAIInteractionClient(AIEventInteraction aiEventDialog, NTS_AIEventInteractionAction nts)
    {
        // Runs the shared changes first, then applies the charism sync info and the skill-trade
        // sync info from the server-built message, in that order.
        ExecuteAIInteraction(aiEventDialog, nts);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfoSkillTrade);
    }

    /// <summary>
    /// Shared by server and clients. It removes the event (reason NULL, the message's TimeStamp)
    /// for stop, assign, deny and quit, records remember info for the REM types, and updates trade
    /// state for barter types unless IsInvalid is set. Every type, including NULL and
    /// REMOVE_ITEM_ZONE, which have no branch, ends with SetWFSA(false).
    /// </summary>
    public static void ExecuteAIInteraction(AIEventInteraction aiEventDialog, NTS_AIEventInteractionAction nts)
    {
        AIDialogManager.ACTION_TYPE aTYPE = (AIDialogManager.ACTION_TYPE)nts.ActionType;
        byte type = nts.Type;
        Npc npcTarget = aiEventDialog.NpcTarget;
        Npc npcInteractor = aiEventDialog.NpcInteractor;
        AIEvent ev = npcTarget.NpcInteractController.GetLinkedEvent();

        if (aTYPE == AIDialogManager.ACTION_TYPE.STOP_INTERACTION)
        {
            //End Interaction
            AIEventManager.NT_AIEventRemoveFromAIDF(aiEventDialog, AIEvent.REMOVE_REASON.NULL, nts.TimeStamp);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.ASSIGN_COLONIST)
        {
            AIEventManager.NT_AIEventRemoveFromAIDF(aiEventDialog, AIEvent.REMOVE_REASON.NULL, nts.TimeStamp);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.DENY_COLONIST)
        {
            AIEventManager.NT_AIEventRemoveFromAIDF(aiEventDialog, AIEvent.REMOVE_REASON.NULL, nts.TimeStamp);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.REM)
        {
            aiEventDialog.NpcTarget.NpcInteractController.AddRememberInfo(aiEventDialog.NpcInteractor);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.REM_NAME)
        {
            aiEventDialog.NpcTarget.NpcInteractController.AddRememberInfoName(aiEventDialog.NpcInteractor);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.REM_COLONY)
        {
            aiEventDialog.NpcTarget.NpcInteractController.AddRememberInfoColony(aiEventDialog.NpcInteractor);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.QUIT_EVENT)
        {
            AIEventManager.NT_AIEventRemoveFromAIDF(aiEventDialog, AIEvent.REMOVE_REASON.NULL, nts.TimeStamp);
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.BARTER_ACTION)
        {
            // Decrements the chosen barter option, stores the given item as the target's last
            // traded item and the received item as the interactor's, and records both in the
            // interactor owner's statistics.
            if (!nts.IsInvalid)
            {
                npcTarget.NpcTradeController.RemoveBarterOptionCount(nts.ActionValue);
                npcTarget.NpcTradeController.AddLastItemUnitTradedBarter(nts.ActionID2, nts.ActionID3);
                npcInteractor.NpcTradeController.AddLastItemUnitTradedBarter(nts.ActionID0, nts.ActionID1);
                // The given count goes in the third argument and the received count in the fourth,
                // with 0 in the other slot.
                AIStatisticsManager.AddAIPlayerStatisticItemTrade(npcInteractor.NTIdentity.OwnerID, nts.ActionID2, nts.ActionID3, 0);
                AIStatisticsManager.AddAIPlayerStatisticItemTrade(npcInteractor.NTIdentity.OwnerID, nts.ActionID0, 0, nts.ActionID1);
                AIRelationShipManager.NTAddSRExpireSelfBoth(npcInteractor, npcTarget, AIRelationShipManager.ID_INTERACTION_BARTER, nts.TimeStamp, int.MinValue, float.MinValue);
            }
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.BARTER_RANDOM_ACTION)
        {
            if(!nts.IsInvalid)
            {
                // Unlike BARTER_ACTION, no statistics are recorded for a random barter, and the
                // relationship entry uses ID_INTERACTION_EXCHANGE.
                npcTarget.NpcTradeController.RemoveBarterOptionRandomCount(nts.ActionValue);
                npcTarget.NpcTradeController.AddLastItemUnitTradedBarter(nts.ActionID2, nts.ActionID3);
                npcInteractor.NpcTradeController.AddLastItemUnitTradedBarter(nts.ActionID0, nts.ActionID1);
                AIRelationShipManager.NTAddSRExpireSelfBoth(npcInteractor, npcTarget, AIRelationShipManager.ID_INTERACTION_EXCHANGE, nts.TimeStamp, int.MinValue, float.MinValue);
            }
        }
        else if (aTYPE == AIDialogManager.ACTION_TYPE.BARTER_SKILL_ACTION)
        {
            if (!nts.IsInvalid)
            {
                // Only the option count and a relationship entry change here; the skill itself
                // changes through the sync info applied in ExecuteAIInteractionClient.
                npcTarget.NpcTradeController.RemoveBarterOptionSkillCount(nts.ActionValue);
                AIRelationShipManager.NTAddSRExpireSelfBoth(npcInteractor, npcTarget, AIRelationShipManager.ID_INTERACTION_MYSTERIOUS_EXCHANGE, nts.TimeStamp, int.MinValue, float.MinValue);
            }
        }
        // The controller is looked up by the ID from GetRightDialogInteractionID. An interactor
        // trading at an allied market table therefore resets the flag on the controller kept for
        // the table's AI player, not its own.
        aiEventDialog.NpcTarget.NpcInteractController.GetAIDialogController(GetRightDialogInteractionID(npcInteractor, npcTarget), true).SetWFSA(false);
    }

    /// <summary>
    /// Returns the interactor's owner ID unless all of these hold: the target has a
    /// MARKETTABLE_TRADER interact job with a build component, belongs to another AI player, the
    /// component allows allied trade, and the two players are ALLIED. In that case the target's AI
    /// player ID is returned. Example: interactor owner 3 and target player 5, ALLIED with allied
    /// trade allowed, gives 5; if not ALLIED it gives 3.
    /// </summary>
    public static int GetRightDialogInteractionID(Npc npcInteractor, Npc npcTarget)
    {

        //The AIController of AIDefaultPlayer is always null on the client,
        //therefore this function just use a part of the code to get the right value
        //using the dialogcontrolers of the other players communication with this npc
        if (npcTarget == null || npcTarget.AIController == null)
            return npcInteractor.NTIdentity.OwnerID;

        if (!(npcTarget.NpcJobController.CurrentJob is CreatureJobInteract))
        {
            return npcInteractor.NTIdentity.OwnerID;
        }
        CreatureJobInteract locInteractJob = npcTarget.NpcJobController.CurrentJob as CreatureJobInteract;
        if (locInteractJob.Type != CreatureJobInteract.TYPE.MARKETTABLE_TRADER || locInteractJob.BuildComponentInteraction == null)
        {
            return npcInteractor.NTIdentity.OwnerID;
        }
        int aiPlayerIDTarget = npcTarget.AIController.GetAIPlayerIDTarget();
        
        if (aiPlayerIDTarget == npcInteractor.NTIdentity.OwnerID)
        {
            return npcInteractor.NTIdentity.OwnerID;
        }
        bool locAlliedTradeAllowed = locInteractJob.BuildComponentInteraction.IsAlliedAllowedTrade &&
            AIPlayerManager.GetDiplomacyType(aiPlayerIDTarget, npcInteractor.NTIdentity.OwnerID) == AIPlayerManager.DIPLOMACY_TYPE.ALLIED;
        if (locAlliedTradeAllowed)
        {
            return aiPlayerIDTarget;
        }
        return npcInteractor.NTIdentity.OwnerID;
    }

    /// <summary>
    /// Returns the whole barter info for the Npc's trade key as seen by aiPlayerID, without any
    /// option lookup.
    /// </summary>
    public static AITradeBarter.AITradeBarterInfo GetBarterGetTargetInfoFull(Npc npc, int aiPlayerID)
    {
        return AITradeManager.GetTradeBarterInfoByTec(npc.NpcTradeController.TradeKey, aiPlayerID);
    }

    /// <summary>
    /// Maps actionValue to a barter action, then that action's IDRemove to an entry of the
    /// GetTarget dictionary. Returns null if either key is missing or the entry has no item
    /// structs, so a non-null result always has at least one struct.
    /// </summary>
    public static AITradeBarter.AITradeBarterItemInfo GetBarterGetTargetInfo(Npc npc, int actionValue, int aiPlayerID)
    {
        AITradeBarter.AITradeBarterInfo locInfo = AITradeManager.GetTradeBarterInfoByTec(npc.NpcTradeController.TradeKey, aiPlayerID);

        //FROM USER PART
        if (!locInfo.AITradeBarterActions.ContainsKey(actionValue))
            return null;

        if (!locInfo.AITradeItemBarterInfoGetTarget.ContainsKey(locInfo.AITradeBarterActions[actionValue].IDRemove))
            return null;

        if (locInfo.AITradeItemBarterInfoGetTarget[locInfo.AITradeBarterActions[actionValue].IDRemove].AITradeBarterItemStructs.Count > 0)
        {
            return locInfo.AITradeItemBarterInfoGetTarget[locInfo.AITradeBarterActions[actionValue].IDRemove];
        }
        else
        {
            return null;
        }
        
    }

    /// <summary>
    /// Same lookup as GetBarterGetTargetInfo, but through IDAdd and the GetInteractor dictionary.
    /// </summary>
    public static AITradeBarter.AITradeBarterItemInfo GetBarterGetInteractorInfo(Npc npc, int actionValue, int aiPlayerID)
    {

        AITradeBarter.AITradeBarterInfo locInfo = AITradeManager.GetTradeBarterInfoByTec(npc.NpcTradeController.TradeKey, aiPlayerID);
        if (!locInfo.AITradeBarterActions.ContainsKey(actionValue))
            return null;

        if (!locInfo.AITradeItemBarterInfoGetInteractor.ContainsKey(locInfo.AITradeBarterActions[actionValue].IDAdd))
            return null;

        if (locInfo.AITradeItemBarterInfoGetInteractor[locInfo.AITradeBarterActions[actionValue].IDAdd].AITradeBarterItemStructs.Count > 0)
        {
            return locInfo.AITradeItemBarterInfoGetInteractor[locInfo.AITradeBarterActions[actionValue].IDAdd];
        }
        else
        {
            return null;
        }
    }
}
