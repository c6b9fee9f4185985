using System;
using System.Collections.Generic;
using UnityEngine;

public static class AINpcManager
{
    /// <summary>
    /// Counter that is saved and loaded with the manager and reset to 1024 by DestroyAll and
    /// ReInitStartBeforeNewGame; no other method in this class reads it, so other code decides what
    /// it counts.
    /// </summary>
    public static int ITEM_REMEMBER_ID_WEAPON = 1024;

    /// <summary>
    /// One registry list per controller kind. Save, Load, GetAIControllerAs and
    /// IsAIControllerStillExisting all walk them in this declaration order, and
    /// IsAIControllerStillExisting treats membership in one of these lists as existence.
    /// </summary>
    public static List<AIControllerNpcGroup> aiControllersGroup = new List<AIControllerNpcGroup>();
    public static List<AIControllerNpcBreakDown> aiControllersBreakDown = new List<AIControllerNpcBreakDown>();
    public static List<AIControllerNpcAttack> aiControllersAttack = new List<AIControllerNpcAttack>();
    public static List<AIControllerNpcPlayerGroup> aiControllersPlayerGroup = new List<AIControllerNpcPlayerGroup>();
    public static List<AIControllerNpcPrisoner> aiControllersPrisoner = new List<AIControllerNpcPrisoner>();

    /// <summary>
    /// Why a colonist was spawned. NTSendSpawnNpcServer sends it as a byte and NTAISpawnNpc casts
    /// it back for the new-colonist mood, so the member order must match on server and client.
    /// </summary>
    public enum SPAWN_TYPE
    {
        NULL,
        NEW_MEMBER,
    }

    /// <summary>
    /// Why an Npc changed owner; it is passed to mood and relationship actions after a
    /// reassignment. The buy and reassign messages carry it as a byte.
    /// </summary>
    public enum ASSIGN_TYPE
    {
        NULL,
        NEW_MEMBER,
        BUY,
        SELL,
        PRISONER_MEMBER,
        QUEST_MEMBER,
    }

    /// <summary>
    /// Reason a creature left play, sent as a byte in despawn messages. Only LEAVED_MAP gets a log
    /// line here; every value is passed on to the creature destruction.
    /// </summary>
    public enum DESPAWN_TYPE
    {
        NULL,
        LEAVED_MAP,
        SPACE_SHIP,
        TAMED,
        CAGED,
        KILLED,
    }

    /// <summary>
    /// Which schedule reset NTReassignSchedule applies after a reassignment: NULL leaves schedules
    /// untouched, and MAIN_PLAYER applies the default trait schedule and refreshes.
    /// </summary>
    public enum SCHEDULE_TYPE
    {
        NULL,
        MAIN_PLAYER,
    }

    /// <summary>
    /// Empties every registry list and resets the counter without calling Destroy or
    /// DestroyAfterRemove on any controller. Load only appends, so this is what keeps a loaded game
    /// from adding to controllers that are already registered.
    /// </summary>
    public static void DestroyAll()
    {
        aiControllersGroup.Clear();
        aiControllersBreakDown.Clear();
        aiControllersAttack.Clear();
        aiControllersPlayerGroup.Clear();
        aiControllersPrisoner.Clear();

        ITEM_REMEMBER_ID_WEAPON = 1024;
    }

    /// <summary>
    /// Resets only the counter; the controller lists keep their contents.
    /// </summary>
    public static void ReInitStartBeforeNewGame()
    {
        ITEM_REMEMBER_ID_WEAPON = 1024;
    }

    /// <summary>
    /// Builds a save object by asking each controller to save itself, list by list. The order
    /// within each list is kept, and Load rebuilds the lists in that same order.
    /// </summary>
    public static SaveAINpcManager Save()
    {
        SaveAINpcManager save = new SaveAINpcManager();

        save.ITEM_REMEMBER_ID_WEAPON = ITEM_REMEMBER_ID_WEAPON;
        for (int i = 0; i < aiControllersGroup.Count; i++)
        {
            save.SaveAIControllerNpcGroups.Add(aiControllersGroup[i].Save());
        }

        for (int i = 0; i < aiControllersBreakDown.Count; i++)
        {
            save.SaveAIControllerNpcBreakDown.Add(aiControllersBreakDown[i].Save());
        }

        for (int i = 0; i < aiControllersAttack.Count; i++)
        {
            save.SaveAIControllerNpcAttack.Add(aiControllersAttack[i].Save());
        }

        for (int i = 0; i < aiControllersPlayerGroup.Count; i++)
        {
            save.SaveAIControllerNpcPlayerGroup.Add(aiControllersPlayerGroup[i].Save());
        }

        for (int i = 0; i < aiControllersPrisoner.Count; i++)
        {
            save.SaveAIControllerNpcPrisoner.Add(aiControllersPrisoner[i].Save());
        }

        return save;
    }

    /// <summary>
    /// Recreates controllers from the save, one new instance per saved entry, and appends them to
    /// the lists; the lists are not cleared here. Attack groups are pruned right after they load:
    /// dead Npcs are detached and removed, and an attack group left with no members is dropped from
    /// the list. This pruning runs before player groups and prisoners are loaded.
    /// </summary>
    public static void Load(SaveAINpcManager save)
    {
        // The counter is restored before any controller loads.
        ITEM_REMEMBER_ID_WEAPON = save.ITEM_REMEMBER_ID_WEAPON;

        for (int i = 0; i < save.SaveAIControllerNpcGroups.Count; i++)
        {
            AIControllerNpcGroup aiControllerNpcGroup = new AIControllerNpcGroup();
            aiControllerNpcGroup.Load(save.SaveAIControllerNpcGroups[i]);
            aiControllersGroup.Add(aiControllerNpcGroup);
        }

        for (int i = 0; i < save.SaveAIControllerNpcBreakDown.Count; i++)
        {
            AIControllerNpcBreakDown aiControllerNpcBreakDown = new AIControllerNpcBreakDown();
            aiControllerNpcBreakDown.Load(save.SaveAIControllerNpcBreakDown[i]);
            aiControllersBreakDown.Add(aiControllerNpcBreakDown);
        }

        for (int i = 0; i < save.SaveAIControllerNpcAttack.Count; i++)
        {
            AIControllerNpcAttack aiControllerNpcAttack = new AIControllerNpcAttack();
            aiControllerNpcAttack.Load(save.SaveAIControllerNpcAttack[i]);
            aiControllersAttack.Add(aiControllerNpcAttack);
        }

        // Index loops are used instead of foreach because entries are removed while the lists are
        // being walked.
        for (int i = 0; i < aiControllersAttack.Count; i++)
        {
            Log.Writeln("Load AIAttackGroup...");

            for (int j = 0; j < aiControllersAttack[i].Npcs.Count; j++)
            {
                Npc npc = aiControllersAttack[i].Npcs[j];

                Log.Writeln(npc.CreatureControlInfo.GetFullName() + " - IsDead: " + npc.NpcStatusController.IsDead());

                if (npc.NpcStatusController.IsDead())
                {
                    // The dead Npc loses its controller link before it leaves the member list, so
                    // it no longer points at this attack group.
                    npc.AIController = null;
                    aiControllersAttack[i].Npcs.RemoveAt(j);
                    // Steps back so the element that shifted into slot j is checked next. Example:
                    // with Npcs [dead, alive], removing index 0 moves the living Npc to index 0, j
                    // becomes -1, and the loop increment brings it back to 0.
                    j--;
                }
            }

            // An attack group whose members all died is removed from the list directly, without
            // Destroy or DestroyAfterRemove being called. The post-decrement removes the current
            // index and then steps i back, so the next group is not skipped.
            if (aiControllersAttack[i].Npcs.Count == 0)
            {
                Log.Writeln(Log.WARN, "- REMOVED AI GROUP ATTACK ON LOAD - ");
                aiControllersAttack.RemoveAt(i--);
            }
        }

        for (int i = 0; i < save.SaveAIControllerNpcPlayerGroup.Count; i++)
        {
            AIControllerNpcPlayerGroup aiControllerNpcPlayerGroup = new AIControllerNpcPlayerGroup();
            aiControllerNpcPlayerGroup.Load(save.SaveAIControllerNpcPlayerGroup[i]);
            aiControllersPlayerGroup.Add(aiControllerNpcPlayerGroup);
        }

        for (int i = 0; i < save.SaveAIControllerNpcPrisoner.Count; i++)
        {
            AIControllerNpcPrisoner aiControllerNpcPrisoner = new AIControllerNpcPrisoner();
            aiControllerNpcPrisoner.Load(save.SaveAIControllerNpcPrisoner[i]);
            aiControllersPrisoner.Add(aiControllerNpcPrisoner);
        }
    }

    /// <summary>
    /// Finds a controller by ID across all five lists in registry order and returns the first
    /// match. The double cast through object lets any kind be returned as T, but a match of a kind
    /// that is not a T throws InvalidCastException instead of returning null. Null is returned only
    /// when no list holds the ID. Callers that do not know the kind ask for AIControllerBase.
    /// </summary>
    public static T GetAIControllerAs<T>(int id) where T : AIControllerBase
    {
        foreach (AIControllerNpcGroup item in aiControllersGroup)
        {
            if (item.ID == id)
            {
                return (T)(object)item;
            }
        }

        foreach (AIControllerNpcBreakDown item in aiControllersBreakDown)
        {
            if (item.ID == id)
            {
                return (T)(object)item;
            }
        }

        foreach (AIControllerNpcAttack item in aiControllersAttack)
        {
            if (item.ID == id)
            {
                return (T)(object)item;
            }
        }

        foreach (AIControllerNpcPlayerGroup item in aiControllersPlayerGroup)
        {
            if (item.ID == id)
            {
                return (T)(object)item;
            }
        }

        foreach (AIControllerNpcPrisoner item in aiControllersPrisoner)
        {
            if (item.ID == id)
            {
                return (T)(object)item;
            }
        }

        return null;
    }

    /// <summary>
    /// Reports whether this controller instance is still registered in any list, comparing each
    /// entry with ==. Inside NTAIDestroyGroup it returns true while Destroy runs and false once
    /// DestroyAfterRemove runs, because the controller leaves its list between those two calls.
    /// </summary>
    public static bool IsAIControllerStillExisting(AIControllerBase aiController)
    {
        foreach (AIControllerNpcGroup item in aiControllersGroup)
        {
            if (item == aiController)
            {
                return true;
            }
        }

        foreach (AIControllerNpcBreakDown item in aiControllersBreakDown)
        {
            if (item == aiController)
            {
                return true;
            }
        }

        foreach (AIControllerNpcAttack item in aiControllersAttack)
        {
            if (item == aiController)
            {
                return true;
            }
        }

        foreach (AIControllerNpcPlayerGroup item in aiControllersPlayerGroup)
        {
            if (item == aiController)
            {
                return true;
            }
        }

        foreach (AIControllerNpcPrisoner item in aiControllersPrisoner)
        {
            if (item == aiController)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Detaches an animal from its controller. It returns true only when that controller is an
    /// AIControllerNpcGroup; a missing controller or any other kind returns false and leaves the
    /// animal unchanged.
    /// </summary>
    public static bool TryRemoveAnimalFromAIController(Animal animal, long timeStamp, DESPAWN_TYPE despawnType = DESPAWN_TYPE.NULL)
    {
        AIControllerBase aiController = animal.AIController;

        if (aiController == null)
        {
            return false;
        }

        if (!(aiController is AIControllerNpcGroup))
        {
            return false;
        }

        // The controller is told first, while the animal still points at it; the animal's own
        // links are cleared afterwards.
        aiController.RemoveSomething(animal, timeStamp);

        if (aiController is AIControllerNpcBreakDown)
        {
            animal.AIControllerMentalBreakDown = null;
        }
        else
        {
            // After the live reference is cleared, the ID is kept in AIControllerIDAfterDied, so
            // the former controller can still be found through GetAIControllerAs.
            animal.AIController = null;
            animal.AIControllerIDAfterDied = aiController.ID;
        }

        // If removing this member leaves the controller destroyed, only the server broadcasts the
        // destroy; on a client this method does not destroy the controller itself.
        if (aiController.IsDestoyed())
        {
            if (NTSettings.IsServer())
            {
                SendNTAIDestroyGroupServer(aiController);
            }
        }

        return true;
    }

    /// <summary>
    /// Runs the same detach steps as TryRemoveAnimalFromAIController, but accepts any controller
    /// kind and returns nothing; an Npc with no controller is left alone. The buy and reassign
    /// paths call it before changing an Npc's owner, so the old controller lets go first.
    /// </summary>
    public static void TryRemoveNpcFromAIController(Npc npc, long timeStamp)
    {
        AIControllerBase aiController = npc.AIController;

        if (aiController == null)
        {
            return;
        }

        aiController.RemoveSomething(npc, timeStamp);

        if (aiController is AIControllerNpcBreakDown)
        {
            npc.AIControllerMentalBreakDown = null;
        }
        else
        {
            npc.AIController = null;
            npc.AIControllerIDAfterDied = aiController.ID;
        }

        if (aiController.IsDestoyed())
        {
            if (NTSettings.IsServer())
            {
                SendNTAIDestroyGroupServer(aiController);
            }
        }
    }

    /// <summary>
    /// Server side of destruction. It stamps the packet with the current network game time, removes
    /// the controller locally and then sends the same packet, so server and client run
    /// NTAIDestroyGroup on identical data.
    /// </summary>
    public static void SendNTAIDestroyGroupServer(AIControllerBase aiController)
    {
        NTS_AIDestroyGroup nts = new NTS_AIDestroyGroup();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIConrollerID = aiController.ID;

        NTAIDestroyGroup(nts);

        NetworkAISpawnManager.SendAIDestroyGroupServer(nts);
    }

    /// <summary>
    /// Client entry for a destroy message; it runs the same removal the server already ran.
    /// </summary>
    public static void NTAIDestroyGroupClient(NTS_AIDestroyGroup nts)
    {
        NTAIDestroyGroup(nts);
    }
    /// <summary>
    /// Wraps a controller and a time stamp into a packet for a local destroy with no network send.
    /// NTAIConvertNpcGroupToNpcAttack uses it, and because that conversion runs on server and
    /// client alike, each side destroys the old group itself.
    /// </summary>
    private static void NTAIDestroyGroup(AIControllerBase aiController, long timeStamp)
    {
        NTAIDestroyGroup(new NTS_AIDestroyGroup()
        {
            AIConrollerID = aiController.ID,
            TimeStamp = timeStamp
        });
    }
    /// <summary>
    /// Looks the controller up by ID. For a group, breakdown, attack or prisoner controller it
    /// calls Destroy, removes the controller from its list and then calls DestroyAfterRemove, in
    /// that order; this order decides what IsAIControllerStillExisting reports inside each call. An
    /// unknown ID yields null, which matches no branch, so nothing happens.
    /// </summary>
    private static void NTAIDestroyGroup(NTS_AIDestroyGroup nts)
    {
        AIControllerBase aiController = GetAIControllerAs<AIControllerBase>(nts.AIConrollerID);

        if (aiController is AIControllerNpcGroup)
        {
            aiController.Destroy(nts.TimeStamp);
            aiControllersGroup.Remove((AIControllerNpcGroup)aiController);
            aiController.DestroyAfterRemove(nts.TimeStamp);
            Log.Writeln(Log.INFO, "AI NpcGroup destroyed");
        }

        if (aiController is AIControllerNpcBreakDown)
        {
            aiController.Destroy(nts.TimeStamp);
            aiControllersBreakDown.Remove((AIControllerNpcBreakDown)aiController);
            aiController.DestroyAfterRemove(nts.TimeStamp);
            Log.Writeln(Log.INFO, "AI NpcBreakDown destroyed");
        }

        if (aiController is AIControllerNpcAttack)
        {
            aiController.Destroy(nts.TimeStamp);
            aiControllersAttack.Remove((AIControllerNpcAttack)aiController);
            aiController.DestroyAfterRemove(nts.TimeStamp);
            Log.Writeln(Log.INFO, "AI NpcAttack destroyed");
        }

        if (aiController is AIControllerNpcPrisoner)
        {
            aiController.Destroy(nts.TimeStamp);
            aiControllersPrisoner.Remove((AIControllerNpcPrisoner)aiController);
            aiController.DestroyAfterRemove(nts.TimeStamp);
            Log.Writeln(Log.INFO, "AI NpcPrisoner destroyed");
        }
    }

    /// <summary>
    /// Reused buffer for UpdateServer, refilled on every call; it holds the group list as it was
    /// when the update started.
    /// </summary>
    private static List<AIControllerNpcGroup> AIControllerNpcGroupsUpdate = new List<AIControllerNpcGroup>();

    /// <summary>
    /// Server tick: attack groups update first, then spawned groups from the snapshot, then player
    /// groups and prisoners. Breakdown controllers are not updated here. Groups are updated from
    /// the snapshot so aiControllersGroup can gain or lose entries during an update without
    /// breaking the loop. A group removed mid-tick is still updated this tick, and one added
    /// mid-tick waits for the next tick. The other three lists are enumerated directly, so changing
    /// any of them during its own loop throws InvalidOperationException.
    /// </summary>
    public static void UpdateServer()
    {
        AIControllerNpcGroupsUpdate.Clear();

        foreach (AIControllerNpcGroup aiController in aiControllersGroup)
        {
            AIControllerNpcGroupsUpdate.Add(aiController);
        }

        foreach (AIControllerNpcAttack aiController in aiControllersAttack)
        {
            aiController.UpdateServer();
        }

        foreach (AIControllerNpcGroup aiController in AIControllerNpcGroupsUpdate)
        {
            aiController.UpdateServer();
        }

        foreach (AIControllerNpcPlayerGroup aiController in aiControllersPlayerGroup)
        {
            aiController.UpdateServer();
        }

        foreach (AIControllerNpcPrisoner aiController in aiControllersPrisoner)
        {
            aiController.UpdateServer();
        }
    }

    /// <summary>
    /// Client tick: only attack groups run client-side logic here.
    /// </summary>
    public static void UpdateClient()
    {
        foreach (AIControllerNpcAttack aiController in aiControllersAttack)
        {
            aiController.UpdateClient();
        }
    }

    /// <summary>
    /// Server spawn of one colonist for the given AI player. It asks for a map-point spawn with a
    /// start block and a target block. If none is found, it falls back to a block valid for animal
    /// spawning and uses it as both start and target, so the go-to job targets the block the Npc
    /// starts on. If that also fails, it returns null and nothing is sent.
    /// </summary>
    public static Npc NTTrySendAIGameOverSpawnNpServer(int aiPlayerID, SPAWN_TYPE spawnType)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(aiPlayerID);
        uint tpnl = aiPlayer.GetTPNL();

        AIMF_Info aimfInfo = AIMF.GetValidAIMapPointColonistSpawn(tpnl, aiPlayerID);

        TerrainBlock tStart = null;
        TerrainBlock tTarget = null;

        if (aimfInfo == null)
        {
            Log.Writeln(Log.ERROR, "AIMF = null | Was not able to spawn new colonist...\nTry spawn direct...");

            tStart = AIMapManager.GetValidTerrainBlockForAnimalSpawn(2147483648u);
            tTarget = tStart;

            if (tStart == null)
            {
                Log.Writeln(Log.ERROR, "Was not able to add new colonist... :/");
                return null;
            }
        }
        else
        {
            tStart = aimfInfo.TerrainBlockStart;
            tTarget = aimfInfo.TerrainBlockTarget;
        }

        Npc npcSpawn = NTSendSpawnNpcServer(tStart, tTarget, aiPlayerID, spawnType);

        return npcSpawn;
    }
    /// <summary>
    /// Packs the spawn into a packet: time, seed, the server's next identity ID, both blocks by
    /// network ID and the spawn type. It applies the packet locally and then sends it; the server
    /// caller gets back the locally created Npc.
    /// </summary>
    private static Npc NTSendSpawnNpcServer(TerrainBlock tStart, TerrainBlock tTarget, int aiPlayerID, SPAWN_TYPE spawnType)
    {
        NTS_AISpawnNpc nts = new NTS_AISpawnNpc();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIPlayerID = aiPlayerID;
        nts.Seed = TRandom.GetRandomSeedNetwork();
        // The server's next identity ID goes into the packet before the local spawn runs, so the
        // client can start its counter from the same value.
        nts.NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER();

        nts.TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(tStart);
        nts.TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(tTarget);

        nts.Type = (byte)spawnType;

        Npc npcSpawn = NTAISpawnNpc(nts);

        NetworkAISpawnManager.SendAISpawnNpcServer(nts);

        return npcSpawn;
    }

    /// <summary>
    /// Client side: the identity counter is set from the value the server read before its own
    /// spawn, so identity IDs assigned during this spawn follow the server's sequence.
    /// </summary>
    public static void NTAISpawnNpcClient(NTS_AISpawnNpc nts)
    {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);

        Npc npcSpawn = NTAISpawnNpc(nts);

        if (npcSpawn == null)
        {
            return;
        }

        // Reports the created identity id back to the server. Nothing is reported when creation
        // failed on the client.
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(npcSpawn.NTIdentity.ID);
    }
    /// <summary>
    /// Shared by server and client. Both blocks are resolved through
    /// GetWalkableTerrainBlockInYMinus. A missing start block aborts before anything is created,
    /// while a missing target is passed on. The seed is applied after that check and before
    /// creation, so random draws in CreateNpc and in the trait, expectation and mood steps follow
    /// the same sequence on each machine. The trait and expectation steps run only for an AI player
    /// whose IsPlayer is set.
    /// </summary>
    private static Npc NTAISpawnNpc(NTS_AISpawnNpc nts)
    {
        TerrainBlock tStart = TF.GetWalkableTerrainBlockInYMinus(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart));
        TerrainBlock tTarget = TF.GetWalkableTerrainBlockInYMinus(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget));

        if (tStart == null) //same for atg
        {
            return null;
        }

        TRandom.SetRandomSeedNetwork(nts.Seed);

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = CreateNpc(aiPlayer, tStart, tTarget, nts.TimeStamp);

        if (aiPlayer.IsPlayer)
        {
            NpcTraitManager.MakeNpcTraitActionOnDieOrSpawn(npc.NTIdentity.OwnerID, nts.TimeStamp);
            NpcExpectationManager.NTSetAllNpcExpectationInfos(npc.NTIdentity.OwnerID, nts.TimeStamp, nts.Seed, true);
        }

        MoodFunctions.AddNewColonistSpawnMood(npc, (SPAWN_TYPE)nts.Type, nts.TimeStamp);

        return npc;
    }

    /// <summary>
    /// Creates the Npc at the start block with no controller and gives it an immediate go-to job
    /// toward the target, using the normal command type.
    /// </summary>
    private static Npc CreateNpc(AIPlayer aiPlayer, TerrainBlock tStart, TerrainBlock tTarget, long timeStamp)
    {
        Npc npc;

        npc = MainManager.NpcManager.CreateNpcFromAIPlayer(aiPlayer, null, tStart, timeStamp);

        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(npc, tTarget, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL,
                                                                  2, timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);

        return npc;
    }

    /// <summary>
    /// When aiis asks for a specific group key, this overrides the container and index chosen from
    /// the event; otherwise both ref arguments keep their values. The target player is used only in
    /// the log line.
    /// </summary>
    private static void CreateRightAttack(AIPlayer aiPlayerTarget, ref AINpcGroupCreateInfoContainer aiInfoContainer, ref int aiInfoIndex, AIIS aiis)
    {
        if (aiis.IsUseGroupKey)
        {
            aiInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(aiis.AIGroupKey);
            aiInfoIndex = aiis.AIGroupIndex;

            Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AINpcGroupCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
            return;
        }
    }

    /// <summary>
    /// Wraps one Npc in a new prisoner controller under the given ID, links the Npc to it through
    /// AIController and registers it. Here the caller supplies the ID, while the other factories
    /// take the next one from AIMainManager.
    /// </summary>
    public static AIControllerNpcPrisoner CreateAIControllerPrison(int aiControllerID, AIPlayer aiPlayerPrisonerOwner, Npc npcToPrisoner, long timeStamp)
    {
        AIControllerNpcPrisoner newAiController = new AIControllerNpcPrisoner();

        newAiController.InitID(aiControllerID);
        newAiController.Init(aiPlayerPrisonerOwner, npcToPrisoner, AIControllerNpcPrisoner.TYPE.PRISONER);

        npcToPrisoner.AIController = newAiController;

        aiControllersPrisoner.Add(newAiController);

        return newAiController;
    }

    /// <summary>
    /// Server entry for an attack group. It resolves the event's group info, applies any override
    /// from aiis, picks prepare and attack types from the attack info, places start positions,
    /// settles the equipment budget, and then spawns and broadcasts the group. It returns null when
    /// the event ID is unknown, when start positions cannot be made, when the budget is below the
    /// attack info's minimum, or when the prepare type is neither DEFAULT nor SIEGE.
    /// </summary>
    public static AIControllerNpcAttack NTTrySendAISpawnNpcAttackFromGroupServer(
        int aiPlayerIDThis, int aiPlayerIDTarget, int itemEventID, AIIS aiis, List<int> aiPlayerIDsHostileTo)
    {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerAttackTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIControllerNpcAttack.PREPARE_TYPE prepareType = AIControllerNpcAttack.PREPARE_TYPE.DEFAULT;
        AIControllerNpcAttack.ATTACK_TYPE attackType = AIControllerNpcAttack.ATTACK_TYPE.DEFAULT;

        ItemAIEvent itemAIEvent = AIEventManager.GetItemAIEventByID(itemEventID);

        AINpcGroupCreateInfoContainer aiInfoContainer = null;
        int aiInfoIndex = -1;
        AINpcGroupCreateInfo aiInfo = null;
        AINpcGroupAttackInfo attackInfo = null;

        if (itemAIEvent != null)
        {
            aiInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(itemAIEvent.AIEventCreateGroupInfo.GroupKey);
            aiInfo = AINpcCreateManager.TryGetAINpcGroupCreateInfo(aiInfoContainer, aiPlayerIDTarget);
            aiInfoIndex = aiInfoContainer.AINpcGroupCreateInfos.IndexOf(aiInfo);
            CreateRightAttack(aiPlayerAttackTarget, ref aiInfoContainer, ref aiInfoIndex, aiis);
            // attackInfo is read from aiInfo, which the override call does not change; only the
            // container and index sent on may differ from the event's choice.
            attackInfo = AINpcCreateManager.GetAINpcGroupAttackInfo(aiInfo.AINpcCreateAttackInfoKS);
        }
        else
        {
            Log.Writeln(Log.ATTSTS, "AIEventItemID Invalid | Was not able to place npc attack...");
            return null;
        }

        // Both types start at DEFAULT, and the attack info's strategy modifiers can change them
        // through the ref arguments.
        AIAT.AIC_CreateStrategyModifiersGroup(attackInfo, ref prepareType, ref attackType);

        // Start positions are made from aiis before the budget check; a false result cancels the
        // attack before anything is sent.
        if (!AIAnimalManager.CreateStartPoisitonsByAIIS(aiPlayerThis, aiPlayerAttackTarget, aiis))
        {
            return null;
        }

        // An explicit init type in aiis wins over the attack type chosen by the strategy
        // modifiers.
        if (aiis.InitType == AIIS.INIT_TYPE.BUILDCOMPONENTS)
        {
            attackType = AIControllerNpcAttack.ATTACK_TYPE.BUILDCOMPONENTS;
        }
        if (aiis.InitType == AIIS.INIT_TYPE.BOUNTY_HUNTERS)
        {
            attackType = AIControllerNpcAttack.ATTACK_TYPE.BOUNTY_HUNTERS;
        }

        // Zero means no budget was given. The budget is then computed from the target's equipment
        // and scaled by the attack info's multiplier, and the int cast drops the fraction.
        // Example: 400 equipment points with a multiplier of 1.5 give 600; with 0.33 they give
        // 132.
        if (aiis.EquipmentPoints == 0)
        {
            aiis.EquipmentPoints = AIF.CaluclateEquipValueOfAIPlayer(aiPlayerAttackTarget);
            aiis.EquipmentPoints = (int)(aiis.EquipmentPoints * attackInfo.EquipmentPointMultiplier);
        }

        // A budget below the minimum cancels the attack before anything is created or sent. The
        // clamp to 50..1150 in CreateNpcAttackGroup happens after this check, so it can still
        // lower a budget that passed here.
        if (aiis.EquipmentPoints < attackInfo.MinEquipmentPoints)
        {
            Log.Writeln(Log.ATTSTS, "Equipmentpoints to low | Was not able to place npc attack...");
            return null;
        }

        AIControllerNpcAttack aiControllerNpcAttack = null;

        // Both prepare types compute the target's destruction value on the server and send the
        // same arguments, including siege points of 2 and an attackImmoType of 0; they differ only
        // once the packet is applied. Any other prepare type leaves the result null.
        if (prepareType == AIControllerNpcAttack.PREPARE_TYPE.DEFAULT)
        {
            float desturctionPoints = AIAT.AIC_ObjectiveDestruction_TryCalculateDestructionValueServer(aiPlayerAttackTarget);

            aiControllerNpcAttack = NTSendSpawnNpcAttackGroupAtTerrainBlock(aiInfoContainer.KeyThis, aiInfoIndex, (byte)prepareType, (byte)attackType, 0,
                                                            aiPlayerIDThis, aiPlayerIDTarget, 2, desturctionPoints, aiis, aiPlayerIDsHostileTo);
        }
        else if (prepareType == AIControllerNpcAttack.PREPARE_TYPE.SIEGE)
        {
            float desturctionPoints = AIAT.AIC_ObjectiveDestruction_TryCalculateDestructionValueServer(aiPlayerAttackTarget);

            aiControllerNpcAttack = NTSendSpawnNpcAttackGroupAtTerrainBlock(aiInfoContainer.KeyThis, aiInfoIndex, (byte)prepareType, (byte)attackType, 0,
                                                            aiPlayerIDThis, aiPlayerIDTarget, 2, desturctionPoints, aiis, aiPlayerIDsHostileTo);
        }

        return aiControllerNpcAttack;
    }

    /// <summary>
    /// Packs the attack spawn, including the converted aiis and the hostile player IDs as an array,
    /// applies it locally and then sends it. The creature item ID is fixed at 10.
    /// </summary>
    private static AIControllerNpcAttack NTSendSpawnNpcAttackGroupAtTerrainBlock(string groupKey, int aiInfoIndex,
                                                             byte prepareType, byte attackType, byte attackImmoType,
                                                             int aiPlayerIDThis, int aiPlayerIDTarget, int siegePoints, float desturctionPoints, AIIS aiis, List<int> aiPlayerIDsHostileTo)
    {
        NTS_AISpawnNpcAttack nts = new NTS_AISpawnNpcAttack();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIPlayerIDThis = aiPlayerIDThis;
        nts.AIPlayerIDTarget = aiPlayerIDTarget;
        nts.AIInfoContainerKey = groupKey;
        nts.AIInfoIndex = aiInfoIndex;
        nts.PrepareType = prepareType;
        nts.AttackType = attackType;
        nts.AttackImmoType = attackImmoType;
        nts.SiegePoints = siegePoints;
        nts.Seed = TRandom.GetRandomSeedNetwork();
        nts.NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER();
        nts.ItemCreatureID = 10;
        nts.ObjectiveDestructionMaxPoints = desturctionPoints;
        nts.NTS_AIIS = AIIS.ConvertFrom(aiis);
        nts.AIPlayerIDsHostileTo = aiPlayerIDsHostileTo.ToArray();

        AIControllerNpcAttack aiControllerNpcAttack = NTAISpawnNpcAttackGroup(nts);

        NetworkAISpawnManager.SendAISpawnNpcAttackServer(nts);

        return aiControllerNpcAttack;
    }

    /// <summary>
    /// Client side: aligns the identity counter with the server's start value and rebuilds the
    /// group. On success it reports the created creatures' identity IDs back to the server; a
    /// failed build reports nothing.
    /// </summary>
    public static void NTAISpawnNpcAttackClient(NTS_AISpawnNpcAttack nts)
    {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);

        AIControllerBase aiController = NTAISpawnNpcAttackGroup(nts);

        if (aiController == null)
        {
            return;
        }

        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aiController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Shared by server and client. The seed is set before anything else, so every random draw
    /// during creation matches across machines. After creation, DEFAULT starts the destruction
    /// objective at the start block. SIEGE re-reads the attack info, creates siege items at the
    /// start, adds blueprints from the first siege build-component entry at the target, and starts
    /// the objective at the target. A BUILDCOMPONENTS init then replaces the attack targets with
    /// the build components from aiis.
    /// </summary>
    private static AIControllerNpcAttack NTAISpawnNpcAttackGroup(NTS_AISpawnNpcAttack nts)
    {
        TRandom.SetRandomSeedNetwork(nts.Seed);

        TerrainBlock tStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockStart);
        TerrainBlock tTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockTarget);

        AIIS aiis = AIIS.ConvertTo(nts.NTS_AIIS);

        AIControllerNpcAttack aiControllerNpcAttack = CreateNpcAttackGroup(
            ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID),
            tStart, nts.AIInfoContainerKey, nts.AIInfoIndex, nts.PrepareType, nts.AttackType, nts.AttackImmoType,
            nts.AIPlayerIDThis, nts.AIPlayerIDTarget, nts.TimeStamp, aiis, new List<int>(nts.AIPlayerIDsHostileTo));

        if (aiControllerNpcAttack == null)
        {
            return null;
        }

        if (aiControllerNpcAttack.PrepareType == AIControllerNpcAttack.PREPARE_TYPE.DEFAULT)
        {
            aiControllerNpcAttack.StartFromEventDestruction(tStart, nts.ObjectiveDestructionMaxPoints);
        }

        if (aiControllerNpcAttack.PrepareType == AIControllerNpcAttack.PREPARE_TYPE.SIEGE)
        {
            AINpcGroupCreateInfoContainer aiInfoContainer = null;
            AINpcGroupCreateInfo aiInfo = null;
            AINpcGroupAttackInfo attackInfo = null;

            aiInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(nts.AIInfoContainerKey);

            aiInfo = AINpcCreateManager.TryGetAINpcGroupCreateInfo(aiInfoContainer, nts.AIPlayerIDTarget);
            attackInfo = AINpcCreateManager.GetAINpcGroupAttackInfo(aiInfo.AINpcCreateAttackInfoKS);

            AIAT.AIC_PrepareSiege_TryCreateItems(aiControllerNpcAttack.AIPlayerThis, attackInfo, tStart, nts.TimeStamp);
            // Only the first entry of ItemsBuildComponentStrategySiege is used for the blueprints.
            AIAT.AIC_PrepareSiege_TryAddSiegeBluePrints(aiControllerNpcAttack, attackInfo.ItemsBuildComponentStrategySiege[0], tTarget, nts.TimeStamp);
            aiControllerNpcAttack.StartFromEventDestruction(tTarget, nts.ObjectiveDestructionMaxPoints);
        }

        if (aiis.InitType == AIIS.INIT_TYPE.BUILDCOMPONENTS)
        {
            // Targets are cleared first, so only the listed build components remain as targets.
            aiControllerNpcAttack.AICAttackTargetsController.Clear();

            foreach (BuildComponent buildComponent in aiis.BuildComponentsTarget)
            {
                aiControllerNpcAttack.AICAttackTargetsController.AddBuildComponent(buildComponent);
            }
        }

        return aiControllerNpcAttack;
    }
    /// <summary>
    /// Builds the attack controller and its Npcs from the stored group info at the given index. The
    /// equipment budget in aiis is clamped to 50..1150 and passed by reference to
    /// NpcCreator.CreateAttackNpcs, which returns one equipment set per Npc; what it leaves of the
    /// budget is logged. Example: a budget of 1500 is cut to 1150, and a budget of 20 is raised to
    /// 50. The controller is registered only after all members exist, and the attacking player's
    /// faction data is rebuilt at the end.
    /// </summary>
    public static AIControllerNpcAttack CreateNpcAttackGroup(ItemCreature item, TerrainBlock terrainBlock, string groupKey, int aiInfoindex,
                                                             byte prepareType, byte attackType, byte attackImmoType,
                                                             int aiPlayerIDThis, int aiPlayerIDTarget, long timeStamp, AIIS aiis, List<int> aiPlayerIDsHostileTo)
    {
        // If no walkable block exists for the start, this returns null before a controller ID is
        // taken or anything is created.
        terrainBlock = TF.GetWalkableTerrainBlockInYMinus(terrainBlock);

        if (terrainBlock == null) //same for atg
        {
            return null;
        }

        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerAttackTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AINpcGroupCreateInfoContainer aiInfoContainer = null;
        AINpcGroupCreateInfo aiInfo = null;
        AINpcGroupAttackInfo attackInfo = null;

        aiInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(groupKey);
        aiInfo = aiInfoContainer.AINpcGroupCreateInfos[aiInfoindex];
        attackInfo = AINpcCreateManager.GetAINpcGroupAttackInfo(aiInfo.AINpcCreateAttackInfoKS);
        AINpcGroupSpawnInfo spawnInfo = AINpcCreateManager.GetAINpcGroupSpawnInfo(aiInfo.AINpcGroupSpawnInfoKS);

        AIControllerNpcAttack aiController = new AIControllerNpcAttack();

        aiController.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiController.Init(aiPlayerThis, aiPlayerAttackTarget, aiInfoContainer, aiInfoindex, (AIControllerNpcAttack.PREPARE_TYPE)prepareType,
                          (AIControllerNpcAttack.ATTACK_TYPE)attackType, (AIControllerNpcAttack.ATTACK_IMMO_TYPE)attackImmoType, item, aiis.ReferencedID0);

        // Hostile IDs are added before the TPNL is computed; the TPNL uses the same hostile list
        // and the target's owner ID.
        aiController.AddAIControllerHostileIDs(aiPlayerIDsHostileTo);
        
        uint tpnl = AIF.GetTPNLForAIController(aiPlayerThis, aiPlayerIDsHostileTo, aiPlayerAttackTarget.OwnerID);

        aiis.EquipmentPoints = Mathf.Clamp(aiis.EquipmentPoints, 50, 1150);

        List<NpcCreator.NpcEquipmentCreateInfo> npcEquipments = 
            NpcCreator.CreateAttackNpcs(AINpcCreateManager.GetAINpcCreateEquipInfo(aiInfo.AINpcCreateEquipInfoKS), ref aiis.EquipmentPoints);

        TerrainBlock tStart = terrainBlock;

        // One Npc is made per equipment set. Each is placed within range 4 of the start, marked
        // melee when its weapon is an ItemWeaponMelee, armed with its set's items and put into
        // combat state.
        for (int i = 0; i < npcEquipments.Count; i++)
        {
            Npc npc = CreateNpcForAttackController(aiController, aiInfo, spawnInfo, aiPlayerThis, tStart, tpnl: tpnl,
                                                   timeStamp, range: 4, isMelee: (npcEquipments[i].ItemWeapon) is ItemWeaponMelee, false);

            NpcCreator.CreateWeaponRangeForNpc(npc, timeStamp, npcEquipments[i].ItemWeapon, npcEquipments[i].ItemBlock,
                                               npcEquipments[i].ItemAmmo, npcEquipments[i].ItemBodyArmor,
                                               npcEquipments[i].ItemWeaponCount, npcEquipments[i].ItemAmmoCount);
            npc.CreatureCombatController.SetCombatState(true);
        }

        // A second pass over all members runs once every Npc exists. CreateSEsForNpc, trait
        // schedules and supply bags are applied from the group info, then each Npc's TPNL is reset
        // and its UI refreshed.
        foreach (Npc member in aiController.Npcs)
        {
            NpcCreator.CreateSEsForNpc(member, aiInfo.AINpcCreateSEChanceInfo, timeStamp);
            NpcCreator.CreateSchedulesForNpcFromTrait(member, AINpcCreateManager.GetAINpcCreateScheduleInfo(aiInfo.AINpcCreateScheduleInfoKS));
            NpcCreator.CreateSupplyBagForNpc(member, AINpcCreateManager.GetAINpcCreateSupplyBagInfo(aiInfo.AINpcCreateSupplyBagInfoKS));

            AIF.ResetTPNLOfNpc(member);
            member.UpdateUI();
        }

        // Relationships are registered once for the whole member list.
        AIRelationShipManager.AddNewNpcGroup(aiController.Npcs, timeStamp);

        Log.Writeln("EqipmentPoints left: " + aiis.EquipmentPoints);

        aiControllersAttack.Add(aiController);
        AIFactionManager.TryReCreateFRCs(aiPlayerThis.OwnerID);

        return aiController;
    }

    /// <summary>
    /// Creates one attack member. The spawn block is searched within the given range of
    /// terrainBlock using the TPNL. The preferred weapon skill gets a random value from the
    /// difficulty skill range and the other weapon skill gets 0.1. Trait values get the reciprocal
    /// of a random draw from the difficulty trait range: a draw of 2 gives 0.5, and a draw of 0.5
    /// gives 2. These preferences are set on NpcCreator before CreateNpcFromAIPlayer runs.
    /// </summary>
    private static Npc CreateNpcForAttackController(AIControllerNpcAttack aiController, AINpcGroupCreateInfo acc, AINpcGroupSpawnInfo asp, AIPlayer aiPlayer, TerrainBlock terrainBlock,
                                                    uint tpnl, long timeStamp, int range, bool isMelee, bool isCaptive)
    {
        TerrainBlock tSpawn = null;

        // tSpawn starts as null and is filled by the path search through the ref argument.
        AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref tSpawn, tpnl, range);

        if (isMelee)
        {
            NpcCreator.SCI_AddPreferValue(NpcAttributeManager.SKILL_TYPE.WEAPONS_MEELE, TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIC_SKILLS), true);
            NpcCreator.SCI_AddPreferValue(NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE, 0.1f, true);

            NpcCreator.TCI_AddAIValuesMelee(1f / TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIC_TRAITS));
        }
        else
        {
            NpcCreator.SCI_AddPreferValue(NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE, TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIC_SKILLS), true);
            NpcCreator.SCI_AddPreferValue(NpcAttributeManager.SKILL_TYPE.WEAPONS_MEELE, 0.1f, true);

            NpcCreator.TCI_AddAIValuesRange(1f / TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIC_TRAITS));
        }

        // NpcCreator reads clothes, single-create and appearance info from static fields during
        // CreateNpcFromAIPlayer. They are set right before the call and reset to null right after,
        // so a creature built later elsewhere does not pick them up. Captives use the captive
        // single-create info.
        NpcCreator.AI_NPCCREATECLOTHESINFO = AINpcCreateManager.GetAINpcCreateClothesInfo(acc.AINpcCreateClothesInfoKS);
        NpcCreator.AI_NPCSINGLECREATEINFO = isCaptive ? asp.AINpcSingleCreateInfoCaptive : asp.AINpcSingleCreateInfoDefault; ;
        NpcCreator.AI_NPCAPPEARANCEINFO = AINpcCreateManager.GetAINpcGroupAppearanceInfo(acc.AINpcGroupAppearanceInfoKS);
        Npc npc = MainManager.NpcManager.CreateNpcFromAIPlayer(aiPlayer, aiController, tSpawn, timeStamp);
        NpcCreator.AI_NPCSINGLECREATEINFO = null;
        NpcCreator.AI_NPCCREATECLOTHESINFO = null;
        NpcCreator.AI_NPCAPPEARANCEINFO = null;
        // The link is made on both sides: the Npc's AIController points at the controller, and the
        // controller lists the Npc as a member.
        npc.AIController = aiController;
        aiController.AddMember(npc);

        if (isMelee)
        {
            Log.Writeln("SkillMelee: " + npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.WEAPONS_MEELE].Level);
        }
        else
        {
            Log.Writeln("SkillRange: " + npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE].Level);
        }

        // Npcs spawned at a known AI map start point face that point's look direction at once; on
        // other start blocks they keep the rotation they were created with.
        if (AIMapPointStructureManager.AIMapPointsStart.ContainsKey(terrainBlock))
        {
            npc.NpcMoveController.SetRotationInstant(AIMapPointStructureManager.AIMapPointsStart[terrainBlock].LookDirection);
        }

        return npc;
    }

    /// <summary>
    /// Server entry that turns an existing spawned group into an attack group owned by another AI
    /// player. The prepare and attack types come from the group's own attack info. The packet
    /// carries no target block and a destruction value of 500.
    /// </summary>
    public static AIControllerNpcAttack NTTrySendAIConvertNpcAttackFromGroupServer(AIControllerNpcGroup aiControllerGroup, int aiPlayerIDTurnTo, int aiPlayerIDTarget, int itemEventID, List<int> aiPlayerIDsHostileTo)
    {
        AIPlayer aiPlayerTurnTo = AIPlayerManager.GetAIPlayer(aiPlayerIDTurnTo);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIControllerNpcAttack.PREPARE_TYPE prepareType = AIControllerNpcAttack.PREPARE_TYPE.DEFAULT;
        AIControllerNpcAttack.ATTACK_TYPE attackType = AIControllerNpcAttack.ATTACK_TYPE.DEFAULT;

        ItemAIEvent itemAIEvent = AIEventManager.GetItemAIEventByID(itemEventID);
        AINpcGroupCreateInfo aiInfo = aiControllerGroup.GetAIInfo();
        AINpcGroupAttackInfo attackInfo = AINpcCreateManager.GetAINpcGroupAttackInfo(aiInfo.AINpcCreateAttackInfoKS);

        AIAT.AIC_CreateStrategyModifiersGroup(attackInfo, ref prepareType, ref attackType);

        AIControllerNpcAttack aiControllerNpcAttack = NTSendAIConvertNpcGroupToNpcAttack(aiControllerGroup, null, (byte)prepareType, (byte)attackType, 0,
                                                                                         aiPlayerIDTurnTo, aiPlayerIDTarget, 500, aiPlayerIDsHostileTo);

        return aiControllerNpcAttack;
    }

    /// <summary>
    /// Packs the conversion with the group's controller ID, both player IDs, the seed, the identity
    /// start and the hostile IDs, applies it locally and then sends it.
    /// </summary>
    private static AIControllerNpcAttack NTSendAIConvertNpcGroupToNpcAttack(AIControllerNpcGroup aiControllerGroup, TerrainBlock tTarget,
                                                             byte prepareType, byte attackType, byte attackImmoType,
                                                             int aiPlayerIDTurnTo, int aiPlayerIDTarget, float desturctionPoints, List<int> aiPlayerIDsHostileTo)
    {
        NTS_AIConvertNpcGroupToNpcAttack nts = new NTS_AIConvertNpcGroupToNpcAttack();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIControllerIDNpcGroup = aiControllerGroup.ID;
        nts.AIPlayerIDTurnTo = aiPlayerIDTurnTo;
        nts.AIPlayerIDTarget = aiPlayerIDTarget;
        nts.PrepareType = prepareType;
        nts.AttackType = attackType;
        nts.AttackImmoType = attackImmoType;
        nts.Seed = TRandom.GetRandomSeedNetwork();
        nts.NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER();
        nts.TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(tTarget);
        nts.ObjectiveDestructionMaxPoints = desturctionPoints;
        nts.AIPlayerIDsHostileTo = aiPlayerIDsHostileTo.ToArray();

        AIControllerNpcAttack aiControllerNpcAttack = NTAIConvertNpcGroupToNpcAttack(nts);

        NetworkAISpawnManager.SendAIConvertNpcGroupToNpcAttackServer(nts);

        return aiControllerNpcAttack;
    }

    /// <summary>
    /// Client side: aligns the identity counter and performs the same conversion; nothing is
    /// reported back to the server.
    /// </summary>
    public static void NTAIConvertNpcGroupToNpcAttackClient(NTS_AIConvertNpcGroupToNpcAttack nts)
    {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);

        AIControllerBase aiController = NTAIConvertNpcGroupToNpcAttack(nts);

        if (aiController == null)
        {
            return;
        }
    }
    /// <summary>
    /// Shared by server and client. After the seed is set and the group is looked up by ID, a new
    /// attack controller takes over the members. For DEFAULT, the destruction objective starts at
    /// the packet's target block, and the target player is added as hostile. The old group's member
    /// list is emptied before the group is destroyed locally, so its destroy steps no longer reach
    /// the Npcs that now belong to the attack controller.
    /// </summary>
    private static AIControllerNpcAttack NTAIConvertNpcGroupToNpcAttack(NTS_AIConvertNpcGroupToNpcAttack nts)
    {
        TRandom.SetRandomSeedNetwork(nts.Seed);

        TerrainBlock tTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget);
        AIControllerNpcGroup aiControllerGroup = GetAIControllerAs<AIControllerNpcGroup>(nts.AIControllerIDNpcGroup);

        AIControllerNpcAttack aiControllerAttack = ConvertNpcGroupToNpcAttack(aiControllerGroup, tTarget, nts.PrepareType, nts.AttackType, nts.AttackImmoType,
                                                                              nts.AIPlayerIDTurnTo, nts.AIPlayerIDTarget, nts.Seed, nts.TimeStamp, new List<int>(nts.AIPlayerIDsHostileTo));

        if (aiControllerAttack.PrepareType == AIControllerNpcAttack.PREPARE_TYPE.DEFAULT)
        {
            aiControllerAttack.StartFromEventDestruction(tTarget, nts.ObjectiveDestructionMaxPoints);
        }

        aiControllerAttack.AICFactionController.TryAddHostileID(nts.AIPlayerIDTarget);

        aiControllerGroup.Npcs.Clear();

        NTAIDestroyGroup(aiControllerGroup, nts.TimeStamp);

        return aiControllerAttack;
    }

    /// <summary>
    /// Creates the attack controller with the group's info container, index and item, and a
    /// referenced ID of 0. A first pass moves ownership of every member to the new player. A second
    /// pass puts each member into combat state, links it to the new controller, resets its TPNL and
    /// refreshes its UI. The old group still lists the members afterwards;
    /// NTAIConvertNpcGroupToNpcAttack empties it.
    /// </summary>
    public static AIControllerNpcAttack ConvertNpcGroupToNpcAttack(AIControllerNpcGroup aiControllerGroup, TerrainBlock terrainBlock,
                                                                   byte prepareType, byte attackType, byte attackImmoType,
                                                                   int aiPlayerIDTurnTo, int aiPlayerIDTarget, int seed, long timeStamp, List<int> aiPlayerIDsHostileTo)
    {
        AIPlayer aiPlayerTurnTo = AIPlayerManager.GetAIPlayer(aiPlayerIDTurnTo);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AINpcGroupCreateInfoContainer aiInfoContainer = aiControllerGroup.AINpcGroupCreateInfoContainer;
        AINpcGroupCreateInfo aiInfo = aiControllerGroup.GetAIInfo();
        AINpcGroupAttackInfo attackInfo = AINpcCreateManager.GetAINpcGroupAttackInfo(aiInfo.AINpcCreateAttackInfoKS);

        AIControllerNpcAttack aiControllerAttack = new AIControllerNpcAttack();

        aiControllerAttack.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiControllerAttack.Init(aiPlayerTurnTo, aiPlayerTarget, aiInfoContainer, aiInfoContainer.AINpcGroupCreateInfos.IndexOf(aiInfo),
                                (AIControllerNpcAttack.PREPARE_TYPE)prepareType, (AIControllerNpcAttack.ATTACK_TYPE)attackType, (AIControllerNpcAttack.ATTACK_IMMO_TYPE)attackImmoType, aiControllerGroup.ItemNpc, 0);

        aiControllerAttack.AddAIControllerHostileIDs(aiPlayerIDsHostileTo);

        foreach (Npc member in aiControllerGroup.Npcs)
        {
            // All owners change before any Npc is moved to the new controller.
            MainManager.NpcManager.ReAssignNpcOwner(member, aiPlayerIDTurnTo, seed, timeStamp);
        }

        foreach (Npc member in aiControllerGroup.Npcs)
        {
            member.CreatureCombatController.SetCombatState(true);
            member.AIController = aiControllerAttack;
            aiControllerAttack.AddMember(member);

            AIF.ResetTPNLOfNpc(member);
            member.UpdateUI();
        }

        aiControllersAttack.Add(aiControllerAttack);
        AIFactionManager.TryReCreateFRCs(aiPlayerTurnTo.OwnerID);

        return aiControllerAttack;
    }

    /// <summary>
    /// Server entry for a spawned group. A gathering point for the target player is tried first,
    /// then an ordinary colonist spawn point; if both fail, it returns null and nothing is sent.
    /// After the group is built and broadcast, only the server calls StartAfterInitServer with the
    /// target block, the event and the target player.
    /// </summary>
    public static AIControllerBase NTTrySendAISpawnNpcGroupServer(int aiPlayerIDThis, int aiPlayerIDTarget, AIControllerNpcGroup.TYPE type, int itemEventID, AIRadioMessageInfo aiRM)
    {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        uint tpnl = aiPlayerThis.GetTPNL();

        AIMF_Info aimfInfo = AIMF.GetValidAIMapPointColonistSpawnGatheringPoint(tpnl, aiPlayerIDTarget);

        if (aimfInfo == null)
        {
            Log.Writeln(Log.ATTSTS, "AIMF GP = null | Was not able to place npc group...");
        }
        
        if (aimfInfo == null)
        {
            aimfInfo = AIMF.GetValidAIMapPointColonistSpawn(tpnl, aiPlayerIDTarget);
        }
        
        if (aimfInfo == null)
        {
            Log.Writeln(Log.ATTSTS, "AIMF = null | Was not able to place npc group...");
            return null;
        }

        // A null radio message is sent as -1, which CreateNpcGroup reads as no message.
        AIControllerBase aiControllerNpcGroup = NTSendSpawnNpcGroupAtTerrainBlock(aimfInfo.TerrainBlockStart, aimfInfo.TerrainBlockTarget, aiPlayerIDThis, aiPlayerIDTarget, type, itemEventID, aiRM == null ? -1 : (int)aiRM.MessageType);

        if (aiControllerNpcGroup != null)
        {
            ((AIControllerNpcGroup)aiControllerNpcGroup).StartAfterInitServer(aimfInfo.TerrainBlockTarget, 
                                                                              AIEventManager.GetItemAIEventByID(itemEventID),
                                                                              aiPlayerIDTarget);
        }

        return aiControllerNpcGroup;
    }

    /// <summary>
    /// Packs the group spawn with time, seed, identity start, both blocks by network ID, the fixed
    /// creature item ID 10, the type, the event ID and the radio message type, applies it locally
    /// and then sends it.
    /// </summary>
    public static AIControllerBase NTSendSpawnNpcGroupAtTerrainBlock(TerrainBlock tStart, TerrainBlock tTarget, int aiPlayerIDThis, int aiPlayerIDTarget, AIControllerNpcGroup.TYPE type, int itemEventID, int airmType)
    {
        NTS_AISpawnNpcGroup nts = new NTS_AISpawnNpcGroup();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIPlayerIDThis = aiPlayerIDThis;
        nts.AIPlayerIDTarget = aiPlayerIDTarget;
        nts.Seed = TRandom.GetRandomSeedNetwork();
        nts.NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER();

        nts.TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(tStart);
        nts.TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(tTarget);
        nts.ItemCreatureID = 10;

        nts.Type = (byte)type;
        nts.ItemEventID = itemEventID;
        nts.AIRMType = airmType;

        AIControllerBase aiControllerNpcGroup = NTAISpawnNpcGroup(nts);

        NetworkAISpawnManager.SendAISpawnNpcGroupServer(nts);

        return aiControllerNpcGroup;
    }

    /// <summary>
    /// Client side: aligns the identity counter, builds the same group and reports the created
    /// creatures' identity IDs only when the build succeeded.
    /// </summary>
    public static void NTAISpawnNpcGroupClient(NTS_AISpawnNpcGroup nts)
    {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);

        AIControllerBase aiController = NTAISpawnNpcGroup(nts);

        if (aiController == null)
        {
            return;
        }

        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aiController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Shared by server and client: sets the seed and hands every packet field to CreateNpcGroup,
    /// which does the work.
    /// </summary>
    private static AIControllerBase NTAISpawnNpcGroup(NTS_AISpawnNpcGroup nts)
    {
        TRandom.SetRandomSeedNetwork(nts.Seed);

        AIControllerBase aiCrontroller = CreateNpcGroup(ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID),
                                                        NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget),
                                                        nts.AIPlayerIDThis, nts.AIPlayerIDTarget,
                                                        nts.TimeStamp, (AIControllerNpcGroup.TYPE)nts.Type, nts.ItemEventID, nts.Seed, nts.AIRMType);

        return aiCrontroller;
    }

    /// <summary>
    /// Result of CreateAINpcSpawnCountInfo: how many regular members and how many traders a spawned
    /// group gets.
    /// </summary>
    public struct AINpcSpawnCountInfo
    {
        public int CountMembers;
        public int CountTraders;
    }

    /// <summary>
    /// Works out group sizes. Without IsUseTVForCount, members come from a random draw over
    /// MembersRangeDefault and traders from TradersRangeDefault. With it, the target player's alive
    /// Npc count, or customCount when it is not -1, is looked up in TV_AIPlayerNpcCount. A count
    /// below the first entry takes index 0 and a count above the last takes the last index.
    /// Otherwise only an exact match sets the counts, and both stay at 1 when no entry equals the
    /// count. The three TV lists are read by the same index, and TV_AIPlayerNpcCount must not be
    /// empty.
    /// </summary>
    public static AINpcSpawnCountInfo CreateAINpcSpawnCountInfo(AINpcGroupSpawnInfo asp, int aiPlayerIDTarget, int customTraderCount, int customCount)
    {
        int countMembers = 1;
        int countTraders = 1;

        if (asp.IsUseTVForCount)
        {
            List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDTarget);

            // -1 means no custom count; the trade path passes NpcsCountOnCall here.
            int countAll = customCount == -1 ? npcs.Count : customCount;

            if (customCount != -1)
            {
                Log.Writeln("Custom Count Used");
            }

            if (countAll < asp.TV_AIPlayerNpcCount[0])
            {
                countMembers = asp.TV_MembersCount[0];
                countTraders = asp.TV_TradersCount[0];

                Log.Writeln("ASP: before first taken");
            }
            else if (countAll > asp.TV_AIPlayerNpcCount[asp.TV_AIPlayerNpcCount.Count - 1])
            {
                countMembers = asp.TV_MembersCount[asp.TV_AIPlayerNpcCount.Count - 1];
                countTraders = asp.TV_TradersCount[asp.TV_AIPlayerNpcCount.Count - 1];

                Log.Writeln("ASP: after last taken");
            }
            else
            {
                // Example with TV_AIPlayerNpcCount [3, 6, 10] and TV_MembersCount [2, 4, 6]: 2
                // Npcs give 2 members, 12 give 6, and 6 give 4, while 5 matches no entry, so
                // members stay at 1.
                for (int i = 0; i < asp.TV_AIPlayerNpcCount.Count; i++)
                {
                    if (countAll == asp.TV_AIPlayerNpcCount[i])
                    {
                        countMembers = asp.TV_MembersCount[i];
                        countTraders = asp.TV_TradersCount[i];

                        Log.Writeln("ASP: taken at " + i);
                    }
                }
            }

            //by trade
            if (customTraderCount != -1)
            {
                // A trade-driven trader count replaces the table value, even when the member count
                // came from the table.
                countTraders = customTraderCount;
            }

            // With stacking, traders are added on top of members. Example: 4 members and 2 traders
            // give CountMembers 6 and CountTraders 2.
            if (asp.IsStackTVForCount)
            {
                countMembers += countTraders;
            }
        }
        else
        {
            countMembers = TRandom.Range(asp.MembersRangeDefault, true);
            countTraders = asp.TradersRangeDefault;
        }

        return new AINpcSpawnCountInfo()
        {
            CountMembers = countMembers,
            CountTraders = countTraders,
        };
    }

    /// <summary>
    /// Builds a spawned group from the event's group container and the info chosen for the target
    /// player. Members are created first, each followed by its captives and its equipment. A second
    /// pass then applies per-member setup, animals follow, and the controller is registered last.
    /// </summary>
    public static AIControllerBase CreateNpcGroup(ItemCreature item, TerrainBlock tStart, TerrainBlock tTarget, int aiPlayerIDThis, int aiPlayerIDTarget,
                                                  long timeStamp, AIControllerNpcGroup.TYPE type, int itemEventID, int seed, int airmType)
    {
        tStart = TF.GetWalkableTerrainBlockInYMinus(tStart);

        if (tStart == null) //same for atg
        {
            return null;
        }

        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        uint tpnl = aiPlayerThis.GetTPNL();

        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        ItemAIEvent itemAIEvent = AIEventManager.GetItemAIEventByID(itemEventID);

        // The event ID must resolve to an event here, because its group key is read without a null
        // check; that key selects the container.
        AINpcGroupCreateInfoContainer aiCreateInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(itemAIEvent.AIEventCreateGroupInfo.GroupKey);
        AINpcGroupCreateInfo aiCreateInfo = AINpcCreateManager.TryGetAINpcGroupCreateInfo(aiCreateInfoContainer, aiPlayerIDTarget);
        AINpcGroupSpawnInfo spawnInfo = AINpcCreateManager.GetAINpcGroupSpawnInfo(aiCreateInfo.AINpcGroupSpawnInfoKS);
        AINpcGroupBehaviorInfo behaviorInfo = AINpcCreateManager.GetAINpcGroupBehaviorInfo(aiCreateInfo.AINpcGroupBehaviorInfoKS);
        AINpcGroupAnimalSpawnInfo animalInfo = AINpcCreateManager.GetAINpcGroupAnimalSpawnInfo(aiCreateInfo.AINpcGroupAnimalSpawnInfoKS);

        // -1 means no radio message; otherwise the message of that type for the target player is
        // fetched.
        AIRadioMessageManager.AIPlayerRadioMessageInfo messageInfo = (airmType == -1) ? null : AIRadioMessageManager.GetRadioMessageByType((AIRadioMessageManager.MESSAGE_TYPE)airmType, aiPlayerIDTarget);

        //by trade
        bool trade = messageInfo != null && messageInfo.AIRadioMessageInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.TRADING_CARAVAN;
        // A trading-caravan message turns on trade counts: its selected slot count becomes the
        // custom trader count and its NpcsCountOnCall the custom member count. In every other case
        // both are -1.
        AINpcSpawnCountInfo spawnCountInfo = CreateAINpcSpawnCountInfo(spawnInfo, aiPlayerIDTarget, !trade ? -1 : messageInfo.SlotsSelected.Count, !trade ? -1 : messageInfo.NpcsCountOnCall);

        AIControllerNpcGroup aiController = new AIControllerNpcGroup();

        aiController.InitID(AIMainManager.GetNextAICONTROLLERID());
        // The controller receives the final trader and member counts and the packet seed before
        // any member exists.
        aiController.Init(aiPlayerThis, aiPlayerTarget, item, type, aiCreateInfoContainer, aiCreateInfoContainer.AINpcGroupCreateInfos.IndexOf(aiCreateInfo), spawnCountInfo.CountTraders, spawnCountInfo.CountMembers, seed);

        int memberCount = 2000; //High number for no use
        // Trade infos and the animal spawn infos built from them both draw on the controller's
        // CurrentSeed.
        List<AITradeManager.AINpcGroupFullInteractInfo> npcTradeInfos = AITradeManager.CreateAINpcGroupInteractionInfos(aiCreateInfo, spawnCountInfo.CountTraders, aiController.CurrentSeed, messageInfo);
        List<AITradeManager.AITradeNpcGroupAnimalSpawnInfo> animalSpawnInfos = AITradeManager.CreateAINpcGroupAnimalSpawnInfos(animalInfo, npcTradeInfos, aiController.CurrentSeed);

        int count = spawnCountInfo.CountMembers;
        List<NpcCreator.NpcEquipmentCreateInfo> npcEquipments = NpcCreator.CreateAttackNpcs(AINpcCreateManager.GetAINpcCreateEquipInfo(aiCreateInfo.AINpcCreateEquipInfoKS), ref memberCount);

        // count regular members are created. Member i also gets the captives listed in trade info
        // i and equipment set i, when those exist. Captives join the controller right after their
        // member, so with 2 members and one trade info holding 2 captives the member order is
        // member, captive, captive, member.
        for (int i = 0; i < count; i++)
        {
            Npc npc = CreateNpcForGroupController(aiController, aiCreateInfo, spawnInfo, aiPlayerThis, tStart, tTarget, tpnl: tpnl, timeStamp, false);

            //Create Captives first
            if (i < npcTradeInfos.Count)
            {
                for (int k = 0; k < npcTradeInfos[i].CountCaptives; k++)
                {
                    Npc npcCaptive = CreateNpcForGroupController(aiController, aiCreateInfo, spawnInfo, aiPlayerThis, tStart, tTarget, tpnl: tpnl, timeStamp, true);
                    // The captive flag is set after creation; inside CreateNpcForGroupController,
                    // isCaptive only selects the single-create info.
                    npcCaptive.NpcStatusController.SetCaptive(true, timeStamp);
                }
            }

            if (i < npcEquipments.Count)
            {
                NpcCreator.CreateWeaponRangeForNpc(npc, timeStamp, npcEquipments[i].ItemWeapon, npcEquipments[i].ItemBlock,
                                                   npcEquipments[i].ItemAmmo, npcEquipments[i].ItemBodyArmor,
                                                   npcEquipments[i].ItemWeaponCount, npcEquipments[i].ItemAmmoCount);
            }
        }

        // Covers every member, captives included, once the whole group exists; captives also get
        // the temporary entries from the behavior info's captive list.
        foreach (Npc member in aiController.Npcs)
        {
            NpcCreator.CreateSEsForNpc(member, aiCreateInfo.AINpcCreateSEChanceInfo, timeStamp);
            NpcCreator.CreateSchedulesForNpcFromTrait(member, AINpcCreateManager.GetAINpcCreateScheduleInfo(aiCreateInfo.AINpcCreateScheduleInfoKS));
            NpcCreator.CreateSupplyBagForNpc(member, AINpcCreateManager.GetAINpcCreateSupplyBagInfo(aiCreateInfo.AINpcCreateSupplyBagInfoKS));

            if (member.NpcStatusController.IsCaptive())
            {
                NpcCreator.CreateSMsTemporaryForNpc(member, behaviorInfo.SMIDsCaptiveTemporary, timeStamp);
            }
        }

        // Animals whose item ID is not in the item database are skipped. Each other animal is
        // spawned, tamed to the group's player and flagged as a sale item as its spawn info says.
        for (int i = 0; i < animalSpawnInfos.Count; i++)
        {
            ItemAnimal itemAnimal = ItemDataBase.GetItemByID<ItemAnimal>(animalSpawnInfos[i].AnimalID);

            if (itemAnimal == null)
            {
                continue;
            }

            Animal animal = CreateAnimalForGroupController(aiController, animalSpawnInfos[i], aiPlayerThis, itemAnimal, tStart, tTarget, tpnl: tpnl, timeStamp, animalSpawnInfos[i].IsSellItem);
            animal.UpdateUI();
        }

        AIRelationShipManager.AddNewNpcGroup(aiController.Npcs, timeStamp);

        //by trade
        CreateAINpcSpawnCountInfo(spawnInfo, aiPlayerIDTarget, !trade ? -1 : messageInfo.SlotsSelected.Count, !trade ? -1 : messageInfo.NpcsCountOnCall);

        // The group joins the registry only here, after all members and animals exist.
        aiControllersGroup.Add(aiController);

        return aiController;
    }

    /// <summary>
    /// Creates one member within range 4 of the start block, using the same static NpcCreator
    /// fields as the attack path. It gives the member an immediate go-to job to the target and
    /// links it to the controller on both sides.
    /// </summary>
    private static Npc CreateNpcForGroupController(AIControllerNpcGroup aiController, AINpcGroupCreateInfo acc, AINpcGroupSpawnInfo asp, AIPlayer aiPlayer, TerrainBlock tStart, TerrainBlock tTarget, uint tpnl, long timeStamp, bool isCaptive)
    {
        TerrainBlock tSpawn = null;

        AIPathManager.SearchNewTargetTerrainPath(tStart, ref tSpawn, tpnl, 4);
        NpcCreator.AI_NPCCREATECLOTHESINFO = AINpcCreateManager.GetAINpcCreateClothesInfo(acc.AINpcCreateClothesInfoKS);
        NpcCreator.AI_NPCSINGLECREATEINFO = isCaptive ? asp.AINpcSingleCreateInfoCaptive : asp.AINpcSingleCreateInfoDefault;
        NpcCreator.AI_NPCAPPEARANCEINFO = AINpcCreateManager.GetAINpcGroupAppearanceInfo(acc.AINpcGroupAppearanceInfoKS);
        Npc npc = MainManager.NpcManager.CreateNpcFromAIPlayer(aiPlayer, aiController, tSpawn, timeStamp);
        NpcCreator.AI_NPCSINGLECREATEINFO = null;
        NpcCreator.AI_NPCCREATECLOTHESINFO = null;
        NpcCreator.AI_NPCAPPEARANCEINFO = null;
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(npc, tTarget, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL,
                                                                  2, timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        npc.AIController = aiController;
        aiController.AddMember(npc);

        return npc;
    }

    /// <summary>
    /// Creates one animal for the group. It spawns the animal near the start with the given colour
    /// set, moves it to the group's player, names it and shows it as a pet, and sends it toward the
    /// target. It also sets the animation and movement speeds to the time manager's speed modifier,
    /// sets the owner's trust to the full required value, and records whether the animal is for
    /// sale.
    /// </summary>
    private static Animal CreateAnimalForGroupController(AIControllerNpcGroup aiController, AITradeManager.AITradeNpcGroupAnimalSpawnInfo aiInfo, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, TerrainBlock tTarget, uint tpnl, long timeStamp, bool isSellItem)
    {
        int range = 4;
        TerrainBlock tSpawn = null;

        AIPathManager.SearchNewTargetTerrainPath(tStart, ref tSpawn, tpnl, range);
        // The colour set sits on NpcCreator only for the CreateAnimal call and is cleared right
        // after it.
        NpcCreator.AI_ANIMALCOLORSETINFO = aiInfo.AIAnimalCreateColorSetInfo;
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, tSpawn, timeStamp,false,false,true);
        NpcCreator.AI_ANIMALCOLORSETINFO = null;

        // Ownership moves to the group's player before the animal joins the controller.
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);

        animal.CreatureControlInfo.FirstName = NpcCreator.GetPetNameByAnimal(animal);
        animal.UIIconHealthPanelScript.TryReInitAsPet(animal, true);

        if(animal.IsStaticSpawnDespawn())
        {
            range = 0;
        }

        TerrainBlock tNearTarget = null;

        AIPathManager.SearchNewTargetTerrainPath(tTarget, ref tNearTarget, tpnl, range);

        //CreateAINIJob
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, tTarget, 
                                                                  CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, 
                                                                  105, 
                                                                  timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
        animal.AnimalMoveController.SetInstant();
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);

        // Trust for the owning player is set to exactly the value GetTrustValueRequiredFull
        // reports.
        animal.AnimalStatusController.StatusTameController.SetFullTrustValue(aiPlayer.OwnerID, animal.AnimalStatusController.StatusTameController.GetTrustValueRequiredFull(), timeStamp);
        animal.AnimalStatusController.SetPetSellItem(isSellItem);

        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }

    /// <summary>
    /// Picks a random non-captive member of the group, or returns null when the group is empty or
    /// holds only captives. It fills the shared npcsAnimalOwnerRandom buffer, which is cleared and
    /// refilled on each call.
    /// </summary>
    public static Npc GetRandomNpcAnimalOwner(AIControllerNpcGroup aiController)
    {
        npcsAnimalOwnerRandom.Clear();

        if (aiController.Npcs.Count == 0)
        {
            return null;
        }

        foreach (Npc item in aiController.Npcs)
        {
            if (!item.NpcStatusController.IsCaptive())
            {
                npcsAnimalOwnerRandom.Add(item);
            }
        }

        if (npcsAnimalOwnerRandom.Count == 0)
        {
            return null;
        }

        return TRandom.GetRandomValueOfList<Npc>(npcsAnimalOwnerRandom);
    }

    /// <summary>
    /// Scratch list reused by GetRandomNpcAnimalOwner; its contents are valid only until the next
    /// call.
    /// </summary>
    private static List<Npc> npcsAnimalOwnerRandom = new List<Npc>();

    /// <summary>
    /// Server entry: packs the group ID, the group's current owner ID, a seed and the hostile IDs,
    /// applies the packet locally and sends it. The group's own STATESET_AttackAndTurnHostile
    /// performs the state change.
    /// </summary>
    public static void NTAINpcGroupTurnHostileServer(AIControllerNpcGroup aiController, List<int> AIPlayerIDsHostileTo)
    {
        NTS_AINpcGroupTurnHostile nts = new NTS_AINpcGroupTurnHostile();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIConrollerID = aiController.ID;
        nts.AIPlayerIDNew = aiController.AIPlayerThis.OwnerID; //new AIID
        nts.Seed = TRandom.GetRandomSeedNetwork();
        nts.AIPlayerIDsHostileTo = AIPlayerIDsHostileTo.ToArray();

        NTAINpcGroupTurnHostile(nts);

        NetworkAISpawnManager.SendAINpcGroupTurnHostileServer(nts);
    }
    public static void NTAINpcGroupTurnHostileClient(NTS_AINpcGroupTurnHostile nts)
    {
        NTAINpcGroupTurnHostile(nts);
    }
    /// <summary>
    /// Shared handler; a controller that is no longer registered is ignored, so a message for a
    /// group that was already destroyed does nothing.
    /// </summary>
    private static void NTAINpcGroupTurnHostile(NTS_AINpcGroupTurnHostile nts)
    {
        AIControllerNpcGroup aiController = GetAIControllerAs<AIControllerNpcGroup>(nts.AIConrollerID);

        if (aiController == null)
        {
            return;
        }

        aiController.STATESET_AttackAndTurnHostile(nts);
    }

    /// <summary>
    /// Creates a breakdown controller for one Npc and stores it in AIControllerMentalBreakDown,
    /// which is separate from AIController, so the Npc keeps its regular controller link as well.
    /// This runs locally, with no network message.
    /// </summary>
    public static AIControllerBase CreateNpcBreakDown(Npc npc, AIControllerNpcBreakDown.TYPE type, List<int> referencedIDs)
    {
        AIControllerNpcBreakDown aiController = new AIControllerNpcBreakDown();

        aiController.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiController.Init(npc, type, referencedIDs);

        npc.AIControllerMentalBreakDown = aiController;

        aiControllersBreakDown.Add(aiController);

        return aiController;
    }

    /// <summary>
    /// Removes the Npc's breakdown controller from the registry and clears the link, without
    /// calling Destroy or DestroyAfterRemove.
    /// </summary>
    public static void RemoveNpcBreakDown(Npc npc)
    {
        aiControllersBreakDown.Remove(npc.AIControllerMentalBreakDown);
        npc.AIControllerMentalBreakDown = null;
    }
    
    /// <summary>
    /// Creates and registers a player-group controller from two Npc lists; this runs locally, with
    /// no network message.
    /// </summary>
    public static AIControllerNpcPlayerGroup CreateNpcPlayerGroup(List<Npc> npcsA, List<Npc> npcsB, AIControllerNpcPlayerGroup.TYPE type)
    {
        AIControllerNpcPlayerGroup aiController = new AIControllerNpcPlayerGroup();

        aiController.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiController.Init(npcsA, npcsB, type);

        aiControllersPlayerGroup.Add(aiController);

        return aiController;
    }

    /// <summary>
    /// Unregisters the player-group controller without calling any destroy step on it.
    /// </summary>
    public static void RemoveNpcPlayerGroup(AIControllerNpcPlayerGroup aiController)
    {
        aiControllersPlayerGroup.Remove(aiController);
    }

    /// <summary>
    /// Server entry for buying Npcs from a trader group. The assigner and the bought Npcs travel as
    /// identity IDs, together with the trader's controller ID and a seed; the sale is applied
    /// locally and then sent.
    /// </summary>
    public static void NT_AIBuyNpcsServer(Npc npcAssigner, int aiPlayerIDYou, int aiPlayerIDTrader, AIControllerBase aiControllerTrader, List<Npc> npcs)
    {
        NTS_AIBuyNpcs nts = new NTS_AIBuyNpcs();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIPlayerIDYou = aiPlayerIDYou;
        nts.AIPlayerIDTrader = aiPlayerIDTrader;
        nts.AIControllerIDTrader = aiControllerTrader.ID;
        nts.NTIdentityIDAssigner = NTIdentityManager.GetIDOfObject(npcAssigner);
        nts.Type = (byte)ASSIGN_TYPE.BUY;
        nts.Seed = TRandom.GetRandomSeedNetwork();
        nts.NTIdentityIDsNpc = new int[npcs.Count];

        for (int i = 0; i < npcs.Count; i++)
        {
            nts.NTIdentityIDsNpc[i] = npcs[i].NTIdentity.ID;
        }

        NT_AIBuyNpcs(nts);

        NetworkAISpawnManager.SendAIBuyNpcsServer(nts);
    }

    public static void NT_AIBuyNpcsClient(NTS_AIBuyNpcs nts)
    {
        NT_AIBuyNpcs(nts);
    }
    /// <summary>
    /// Shared by server and client. The trader must still be a registered AIControllerNpcGroup,
    /// because its info is read straight away. Each bought Npc leaves its controller, is reassigned
    /// to the buyer with the packet seed, and is freed if it was a captive. It then loses its
    /// supply bag, gets its creature's default hour types and trait schedules, receives mood,
    /// relationship and buy actions, and finally gets the default schedule.
    /// </summary>
    private static void NT_AIBuyNpcs(NTS_AIBuyNpcs nts)
    {
        AIControllerNpcGroup aiControllerTrader = GetAIControllerAs<AIControllerNpcGroup>(nts.AIControllerIDTrader);
        AINpcGroupCreateInfo aiInfo = aiControllerTrader.GetAIInfo();
        AINpcGroupBehaviorInfo behaviorInfo = AINpcCreateManager.GetAINpcGroupBehaviorInfo(aiInfo.AINpcGroupBehaviorInfoKS);
        Npc npcAssigner = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDAssigner);

        for (int i = 0; i < nts.NTIdentityIDsNpc.Length; i++)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDsNpc[i]);

            TryRemoveNpcFromAIController(npc, nts.TimeStamp);

            // ReAssignNpcOwner returns the Npc to use from here on, so the local variable is
            // replaced with its result.
            npc = MainManager.NpcManager.ReAssignNpcOwner(npc, nts.AIPlayerIDYou, nts.Seed, nts.TimeStamp);

            // Captives drop the temporary entries they received at spawn before the captive flag
            // is cleared.
            if (npc.NpcStatusController.IsCaptive())
            {
                NpcCreator.RemoveSMsTemporaryForNpc(npc, behaviorInfo.SMIDsCaptiveTemporary, nts.TimeStamp);
                npc.NpcStatusController.SetCaptive(false, nts.TimeStamp);
            }

            npc.NpcItemUseController.SupplyBagController.SetNull();
            npc.NpcStatusController.StatusScheduleController.SetHourTypes(npc.ItemCreature.PSICreatureStatusInfo.Schedules);
            NpcTraitManager.TryMakeTraitSchedulesAfterReAssign(npc, nts.TimeStamp);

            MoodFunctions.AddNewColonistRequestAnswerMood(npc, nts.AIPlayerIDYou, (ASSIGN_TYPE)nts.Type, nts.TimeStamp);

            AIRelationShipManager.TryMakeReassignNpcRSAction(npc, npcAssigner, (ASSIGN_TYPE)nts.Type, nts.TimeStamp); //Before remove from trader!!
            AIRelationShipManager.TryMakeBuyAction(npc, npcAssigner, aiControllerTrader, nts.TimeStamp); //Before remove from trader!!

            //reassign std schedule
            NpcCreator.CreateSchedulesForNpcFromTrait(npc, "default");

            npc.UpdateUI();
        }
    }

    /// <summary>
    /// Applies the controller's schedule info when the controller has group create info, and the
    /// schedules under keyDefault otherwise, including when no controller is given.
    /// </summary>
    public static void TryReassignNpcScheduleByController(Npc npc, AIControllerBase aiController, string keyDefault)
    {
        if (aiController == null || aiController.GetAIGroupCreateInfo() == null)
        {
            NpcCreator.CreateSchedulesForNpcFromTrait(npc, keyDefault);
        }
        else
        {
            NpcCreator.CreateSchedulesForNpcFromTrait(npc, AINpcCreateManager.GetAINpcCreateScheduleInfo(aiController.GetAIGroupCreateInfo().AINpcCreateScheduleInfoKS));
        }
    }

    public static void NT_AISellNpcsClient(NTS_AISellNpcs nts)
    {
        NT_AISellNpcs(nts);
    }
    private static void NT_AISellNpcs(NTS_AISellNpcs nts)
    {
    }

    /// <summary>
    /// Server entry for moving Npcs to a new owner. It returns the sum of SkillValueJoin over the
    /// moved Npcs, computed by the local apply; clients run the same apply and ignore the sum.
    /// Example: two Npcs with 3 and 5 return 8.
    /// </summary>
    public static int NT_AIReAssignNpcsOwnerServer(Npc npcAssigner, List<Npc> npcs, int newOwnerID, ASSIGN_TYPE assignType, SCHEDULE_TYPE scheduleType)
    {
        NTS_AIReAssignNpcsOwner nts = new NTS_AIReAssignNpcsOwner();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Seed = TRandom.GetRandomSeedNetwork();
        nts.NewOwnerID = newOwnerID;
        nts.NTIdentityIDsNpc = new int[npcs.Count];
        nts.NTIdentityIDAssigner = NTIdentityManager.GetIDOfObject(npcAssigner);
        nts.AssignType = (byte)assignType;
        nts.ScheduleType = (byte)scheduleType;

        for (int i = 0; i < npcs.Count; i++)
        {
            nts.NTIdentityIDsNpc[i] = npcs[i].NTIdentity.ID;
        }

        int newSkillValue = NT_AIReAssignNpcsOwner(nts);

        NetworkAISpawnManager.SendAIReAssignNpcsOwnerServer(nts);

        return newSkillValue;
    }

    public static void NT_AIReAssignNpcsOwnerClient(NTS_AIReAssignNpcsOwner nts)
    {
        NT_AIReAssignNpcsOwner(nts);
    }
    /// <summary>
    /// Chooses the path by whether the assigner's identity resolves to an Npc; if it does not, the
    /// relationship action runs with no assigner.
    /// </summary>
    private static int NT_AIReAssignNpcsOwner(NTS_AIReAssignNpcsOwner nts)
    {
        Npc npcAssigner = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDAssigner);

        if (npcAssigner != null)
        {
            return NT_AIReAssignNpcsOwnerWithAssigner(nts);
        }

        return NT_AIReAssignNpcsOwnerNoAssigner(nts);
    }
    /// <summary>
    /// For each Npc: leave the current controller, take the new owner with the packet seed, hand
    /// any linked container to a player owner, add the request-answer mood, add its SkillValueJoin
    /// to the total, record the relationship action, then apply the schedule type. The cast to
    /// ItemColonist requires every moved Npc's creature item to be an ItemColonist.
    /// </summary>
    private static int NT_AIReAssignNpcsOwnerWithAssigner(NTS_AIReAssignNpcsOwner nts)
    {
        Npc npcAssigner = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDAssigner);

        int newSkillValue = 0;

        for (int i = 0; i < nts.NTIdentityIDsNpc.Length; i++)
        {
            ASSIGN_TYPE assignType = (ASSIGN_TYPE)nts.AssignType;
            SCHEDULE_TYPE scheduleType = (SCHEDULE_TYPE)nts.ScheduleType;

            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDsNpc[i]);

            TryRemoveNpcFromAIController(npc, nts.TimeStamp);

            npc = MainManager.NpcManager.ReAssignNpcOwner(npc, nts.NewOwnerID, nts.Seed, nts.TimeStamp);
            TryReassignLinkedItemContainerIfPlayer(npc);

            MoodFunctions.AddNewColonistRequestAnswerMood(npc, nts.NewOwnerID, assignType, nts.TimeStamp);

            newSkillValue += ((ItemColonist)npc.ItemCreature).SkillValueJoin;
            AIRelationShipManager.TryMakeReassignNpcRSAction(npc, npcAssigner, assignType, nts.TimeStamp);

            //reassign std schedule
            NTReassignSchedule(npc, scheduleType);
        }

        return newSkillValue;
    }
    /// <summary>
    /// Same steps as the assigner path, except that null is passed as the assigner to the
    /// relationship action.
    /// </summary>
    private static int NT_AIReAssignNpcsOwnerNoAssigner(NTS_AIReAssignNpcsOwner nts)
    {
        int newSkillValue = 0;

        for (int i = 0; i < nts.NTIdentityIDsNpc.Length; i++)
        {
            ASSIGN_TYPE assignType = (ASSIGN_TYPE)nts.AssignType;
            SCHEDULE_TYPE scheduleType = (SCHEDULE_TYPE)nts.ScheduleType;

            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDsNpc[i]);

            TryRemoveNpcFromAIController(npc, nts.TimeStamp);

            npc = MainManager.NpcManager.ReAssignNpcOwner(npc, nts.NewOwnerID, nts.Seed, nts.TimeStamp);
            TryReassignLinkedItemContainerIfPlayer(npc);

            MoodFunctions.AddNewColonistRequestAnswerMood(npc, nts.NewOwnerID, assignType, nts.TimeStamp);

            newSkillValue += ((ItemColonist)npc.ItemCreature).SkillValueJoin;
            AIRelationShipManager.TryMakeReassignNpcRSAction(npc, null, assignType, nts.TimeStamp);

            //reassign std schedule
            NTReassignSchedule(npc, scheduleType);
        }

        return newSkillValue;
    }

    /// <summary>
    /// After a reassignment, a container linked to the Npc's move controller takes the owner ID of
    /// the Npc's new AI player, but only when that player's IsPlayer is set; otherwise nothing
    /// changes.
    /// </summary>
    private static void TryReassignLinkedItemContainerIfPlayer(Npc npc)
    {
        AIPlayer aiPlayer = npc.NTIdentity.GetAIPlayer();
        
        if (aiPlayer == null || !aiPlayer.IsPlayer)
        {
            return;
        }

        if (npc.NpcMoveController.MoveControllerAsItemInfo.LinkedItemContainer != null)
        {
            npc.NpcMoveController.MoveControllerAsItemInfo.LinkedItemContainer.NTIdentity.ResetOwnerID(aiPlayer.OwnerID);
        }
    }

    /// <summary>
    /// NULL returns before UpdateSchedules, so nothing is refreshed; MAIN_PLAYER builds the default
    /// trait schedules and then refreshes them.
    /// </summary>
    private static void NTReassignSchedule(Npc npc, SCHEDULE_TYPE scheduleType)
    {
        if (scheduleType == SCHEDULE_TYPE.NULL)
        {
            return;
        }
        else if (scheduleType == SCHEDULE_TYPE.MAIN_PLAYER)
        {
            NpcCreator.CreateSchedulesForNpcFromTrait(npc, "default");
        }

        npc.UpdateSchedules();
    }

    /// <summary>
    /// Wraps one creature in a list and uses the batch path, so a single despawn sends the same
    /// kind of message as a batch.
    /// </summary>
    public static void NT_AIDespawnCreatureServer(Creature creature, DESPAWN_TYPE despawnType)
    {
        List<Creature> creatures = new List<Creature>();
        creatures.Add(creature);
        NT_AIDespawnCreaturesServer(creatures, despawnType);
    }
    /// <summary>
    /// Server entry: all creatures share one despawn type, and their identity IDs are sent after
    /// the local despawn has run.
    /// </summary>
    public static void NT_AIDespawnCreaturesServer(List<Creature> creatures, DESPAWN_TYPE despawnType)
    {
        NTS_AIDespawnCreatures nts = new NTS_AIDespawnCreatures();

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)despawnType;
        nts.NTIdentityIDsNpc = new int[creatures.Count];

        for (int i = 0; i < creatures.Count; i++)
        {
            nts.NTIdentityIDsNpc[i] = creatures[i].NTIdentity.ID;
        }

        NT_AIDespawnCreatures(nts);

        NetworkAISpawnManager.SendAIDespawnCreaturesServer(nts);
    }

    public static void NT_AIDespawnCreaturesClient(NTS_AIDespawnCreatures nts)
    {
        NT_AIDespawnCreatures(nts);
    }
    /// <summary>
    /// Public, and also used by both entries. Each creature is resolved by identity ID, handed to
    /// the prison manager through an as cast (null for any creature that is not an Npc), and then
    /// destroyed with the packet's time and type.
    /// </summary>
    public static void NT_AIDespawnCreatures(NTS_AIDespawnCreatures nts)
    {
        for (int i = 0; i < nts.NTIdentityIDsNpc.Length; i++)
        {
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDsNpc[i]);
            DESPAWN_TYPE despawnType = (DESPAWN_TYPE)nts.Type;

            if (despawnType == DESPAWN_TYPE.LEAVED_MAP)
            {
                Log.Writeln(Log.INFO, Creature.TryGetFullNemeOfCreature(creature) + " leaved the world");
            }

            AIPrisonManager.OnDespawnPrisonerAction(creature as Npc);
            MainManager.NpcManager.DestroyCreature(creature, nts.TimeStamp, despawnType);
        }
    }
}
