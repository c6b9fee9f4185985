/*
 * Relays AI-related game events between the host and clients. Most events follow one path. A
 * server-side Send method wraps a payload in an NTMS_ message, stamps it with a sequence id and
 * broadcasts it to every client except the main one. On each client the matching On handler passes
 * the message, the id and an Action callback to NetworkMainClient's NTSequenzedControllerGeneral.
 * The Action then logs the message, casts it back and forwards the payload to an AI manager. Three
 * flows run the other way, sending NTMC_ messages to the host, whose handlers act at once without
 * a sequence id. Init must run first, because every other method reads the references it stores.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds only static state. The references set by Init and the spawnIds buffer are shared by every
/// caller and handler in the process.
/// </summary>
public static class NetworkAISpawnManager
{
    public static NetworkMainServer NetworkMainServer;
    /// <summary>
    /// Only its NTSequenzedControllerGeneral member is read here, by every NTMS_ receive handler.
    /// While this field is null, those handlers throw NullReferenceException.
    /// </summary>
    public static NetworkMainClient NetworkMainClient;
    /// <summary>
    /// Every send and every log line goes through this reference, so nothing in the class works
    /// before Init assigns it.
    /// </summary>
    public static NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Replaces all three references on each call, with no null checks. A second call redirects
    /// every later send and handler to the new objects.
    /// </summary>
    public static void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }
    //------------------------------------------------------------------------

    // AISpawnCreaturesFinished
    public static void SendAISpawnCreaturesFinishedClient(int id)
    {
        // Reuses the shared spawnIds list instead of allocating one per call. Clear comes first so
        // ids from an earlier call are not sent again: after a call with 3 and then a call with 5,
        // the second message carries only {5}.
        spawnIds.Clear();

        spawnIds.Add(id);

        // The list overload copies the buffer with ToArray while building the message, so the next
        // Clear cannot empty a message that has already been built.
        SendAISpawnCreaturesFinishedClient(spawnIds);
    }
    /// <summary>
    /// Reports any number of ids in a single message. An empty list produces a zero-length array,
    /// for which the host loop does nothing.
    /// </summary>
    public static void SendAISpawnCreaturesFinishedClient(List<int> ids)
    {
        // Goes to the host only and has no SequenzID, so the host handler below does its work
        // directly instead of through the sequenced controller.
        NetworkMsgManager.SendMsgToHost(new NTMC_AISpawnCreaturesFinished()
        {
            NTS_AISpawnCreaturesFinished = new NTS_AISpawnCreaturesFinished()
            {
                NTIdentityIds = ids.ToArray()
            }
        });
    }
    /// <summary>
    /// Scratch list for the single-id overload. Its contents matter only between the Clear and the
    /// send in that method and are stale afterwards.
    /// </summary>
    static List<int> spawnIds = new List<int>();

    /// <summary>
    /// Host side of the report. IncreaseNTCountServer is called once for each occurrence of an id
    /// in the array, so duplicates count again: an array {7, 7} calls it twice on creature 7.
    /// </summary>
    public static void OnNTMC_AISpawnCreaturesFinished(NTMC_AISpawnCreaturesFinished ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // Neither the payload nor its id array is checked for null, so either one being null
        // throws here before any creature is touched.
        for (int i = 0; i < ntMsg.NTS_AISpawnCreaturesFinished.NTIdentityIds.Length; i++)
        {
            // When the lookup yields null, that id is skipped and the loop continues, so one
            // unresolved id does not block the others in the batch.
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_AISpawnCreaturesFinished.NTIdentityIds[i]);

            if (creature != null)
                creature.IncreaseNTCountServer();
        }
    }

    //------------------------------------------------------------------------

    // AIDestroyGroup
    public static void SendAIDestroyGroupServer(NTS_AIDestroyGroup nts)
    {
        // Broadcasts a group removal. CreateSequenzID is called on every send, so the id belongs
        // to this message, not to the payload object.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIDestroyGroup()
        {
            NTS_AIDestroyGroup = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIDestroyGroup(NTMS_AIDestroyGroup ntMsg, NTMsgInfo msgInfo)
    {
        // Nothing is applied in this method. Applying the message is left to the controller, which
        // decides when OnNTMS_AIDestroyGroupAction runs, using the SequenzID the host attached.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIDestroyGroupAction);
    }
    public static void OnNTMS_AIDestroyGroupAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        // Logging sits inside the Action, so the client log records when the message is applied,
        // not when it arrived.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // The controller's callback is typed to NTMessageBase, so a cast restores the concrete
        // type. Any other message type reaching this Action throws InvalidCastException.
        NTMS_AIDestroyGroup ntMsg = (NTMS_AIDestroyGroup)msg;

        // Group destruction is applied by AINpcManager, while the neighbouring animal sections go
        // to AIAnimalManager.
        AINpcManager.NTAIDestroyGroupClient(ntMsg.NTS_AIDestroyGroup);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalHerd
    public static void SendAISpawnAnimalHerdServer(NTS_AIAnimalHerdSpawn nts)
    {
        // The message field is named NTS_AISpawnAnimalHerd, while its payload type is
        // NTS_AIAnimalHerdSpawn. The client Action reads back the same field.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIAnimalHerdSpawn()
        {
            NTS_AISpawnAnimalHerd = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIAnimalHerdSpawn(NTMS_AIAnimalHerdSpawn ntMsg, NTMsgInfo msgInfo)
    {
        // The callback is OnNTMS_AISpawnAnimalHerdAction, named after the section, not after the
        // NTMS_AIAnimalHerdSpawn class it handles.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalHerdAction);
    }
    public static void OnNTMS_AISpawnAnimalHerdAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIAnimalHerdSpawn ntMsg = (NTMS_AIAnimalHerdSpawn)msg;

        // Herd creation on the client is left entirely to AIAnimalManager. This class keeps no
        // record of spawned herds.
        AIAnimalManager.NTAISpawnAnimalHerdClient(ntMsg.NTS_AISpawnAnimalHerd);
    }

    //------------------------------------------------------------------------

    // AIAnimalHerdUpdateSleepMode
    public static void SendAIAnimalHerdUpdateSleepModeServer(NTS_AIAnimalHerdUpdateSleepMode nts)
    {
        // Stored in the field NTS_AIAnimalHerdUpdateMode, which is shorter than the payload type
        // name. The client Action reads it back under that field name.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIAnimalHerdUpdateSleepMode()
        {
            NTS_AIAnimalHerdUpdateMode = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIAnimalHerdUpdateSleepMode(NTMS_AIAnimalHerdUpdateSleepMode ntMsg, NTMsgInfo msgInfo)
    {
        // Goes through the same controller instance as every other NTMS_ message in this class,
        // including the spawn messages above.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIAnimalHerdUpdateSleepModeAction);
    }
    public static void OnNTMS_AIAnimalHerdUpdateSleepModeAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIAnimalHerdUpdateSleepMode ntMsg = (NTMS_AIAnimalHerdUpdateSleepMode)msg;

        // Forwards the unwrapped sleep-mode payload to AIAnimalManager. The SequenzID stays behind
        // with the message.
        AIAnimalManager.NTAIAnimalHerdUpdateSleepModeClient(ntMsg.NTS_AIAnimalHerdUpdateMode);
    }

    //------------------------------------------------------------------------

    // AIAnimalHerdUpdateState
    public static void SendAIAnimalHerdUpdateStateServer(NTS_AIAnimalHerdUpdateState nts)
    {
        // The main client gets no copy of this state update, as with every
        // SendMsgToAllClientsExceptMain call here.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIAnimalHerdUpdateState()
        {
            NTS_AIAnimalHerdUpdateState = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIAnimalHerdUpdateState(NTMS_AIAnimalHerdUpdateState ntMsg, NTMsgInfo msgInfo)
    {
        // If the controller never calls the Action, the state update is not applied. This handler
        // neither retries nor writes a log line of its own.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIAnimalHerdUpdateStateAction);
    }
    public static void OnNTMS_AIAnimalHerdUpdateStateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIAnimalHerdUpdateState ntMsg = (NTMS_AIAnimalHerdUpdateState)msg;

        // No validation happens in this class. The payload reaches NTAIAnimalHerdUpdateStateClient
        // as received.
        AIAnimalManager.NTAIAnimalHerdUpdateStateClient(ntMsg.NTS_AIAnimalHerdUpdateState);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimal
    public static void SendAISpawnAnimalServer(NTS_AISpawnAnimal nts)
    {
        // Builds a new message object on every call. Nothing is cached or batched between sends.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimal()
        {
            NTS_AISpawnAnimal = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimal(NTMS_AISpawnAnimal ntMsg, NTMsgInfo msgInfo)
    {
        // Receiving only registers the work with the controller. The spawn takes effect when
        // OnNTMS_AISpawnAnimalAction runs.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalAction);
    }
    public static void OnNTMS_AISpawnAnimalAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimal ntMsg = (NTMS_AISpawnAnimal)msg;

        // Only the payload is passed on. AIAnimalManager does not see the SequenzID or the message
        // info.
        AIAnimalManager.NTAISpawnAnimalClient(ntMsg.NTS_AISpawnAnimal);
    }

    //------------------------------------------------------------------------

    // AIDismantelAnimalStatic
    public static void SendAIDismantelAnimalStaticServer(NTS_AIDismantelAnimalStatic nts)
    {
        // This class keeps no reference to the message after the send call returns, so a resend
        // needs a new call and gets a new SequenzID.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIDismantelAnimalStatic()
        {
            NTS_AIDismantelAnimalStatic = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIDismantelAnimalStatic(NTMS_AIDismantelAnimalStatic ntMsg, NTMsgInfo msgInfo)
    {
        // Passes the message's own SequenzID, which is the value the host attached in
        // SendAIDismantelAnimalStaticServer.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIDismantelAnimalStaticAction);
    }
    public static void OnNTMS_AIDismantelAnimalStaticAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIDismantelAnimalStatic ntMsg = (NTMS_AIDismantelAnimalStatic)msg;

        // AIAnimalManager carries out the client-side change for the static animal.
        AIAnimalManager.NTAIDismantelAnimalStaticClient(ntMsg.NTS_AIDismantelAnimalStatic);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalNest
    public static void SendAISpawnAnimalNestServer(NTS_AISpawnAnimalNest nts)
    {
        // Sends the nest itself. Spawning animals for a nest uses the separate ForNest message
        // that follows.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimalNest()
        {
            NTS_AISpawnAnimalNest = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimalNest(NTMS_AISpawnAnimalNest ntMsg, NTMsgInfo msgInfo)
    {
        // Handled through the same controller as the later ForNest messages, each with its own
        // SequenzID.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalNestAction);
    }
    public static void OnNTMS_AISpawnAnimalNestAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimalNest ntMsg = (NTMS_AISpawnAnimalNest)msg;

        // Nest creation on the client goes to NTAISpawnAnimalNestClient.
        AIAnimalManager.NTAISpawnAnimalNestClient(ntMsg.NTS_AISpawnAnimalNest);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalForNest
    public static void SendAISpawnAnimalForNestServer(NTS_AISpawnAnimalForNest nts)
    {
        // Carries NTS_AISpawnAnimalForNest to every client except the main one, under its own
        // SequenzID.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimalForNest()
        {
            NTS_AISpawnAnimalForNest = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimalForNest(NTMS_AISpawnAnimalForNest ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalForNestAction);
    }
    public static void OnNTMS_AISpawnAnimalForNestAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimalForNest ntMsg = (NTMS_AISpawnAnimalForNest)msg;

        // The receiving method is NTAISpawnAnimalFromNestClient, named FromNest although the
        // message says ForNest, so a search by the message name will not find it.
        AIAnimalManager.NTAISpawnAnimalFromNestClient(ntMsg.NTS_AISpawnAnimalForNest);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalDefend
    public static void SendAISpawnAnimalDefendServer(NTS_AISpawnAnimalDefend nts)
    {
        // Returns nothing and reads no reply, so the host does not learn here whether any client
        // applied the defend spawn.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimalDefend()
        {
            NTS_AISpawnAnimalDefend = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimalDefend(NTMS_AISpawnAnimalDefend ntMsg, NTMsgInfo msgInfo)
    {
        // The Action is passed as a method group, which C# converts to the controller's callback
        // delegate type.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalDefendAction);
    }
    public static void OnNTMS_AISpawnAnimalDefendAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimalDefend ntMsg = (NTMS_AISpawnAnimalDefend)msg;

        // The log line is written before NTAISpawnAnimalDefendClient is called, so an exception
        // thrown inside that method still leaves the log entry.
        AIAnimalManager.NTAISpawnAnimalDefendClient(ntMsg.NTS_AISpawnAnimalDefend);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalQuest
    public static void SendAISpawnAnimalQuestServer(NTS_AISpawnAnimalQuest nts)
    {
        // Quest spawns travel as NTMS_AISpawnAnimalQuest and reach a quest-specific
        // AIAnimalManager method on the client.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimalQuest()
        {
            NTS_AISpawnAnimalQuest = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimalQuest(NTMS_AISpawnAnimalQuest ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalQuestAction);
    }
    public static void OnNTMS_AISpawnAnimalQuestAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimalQuest ntMsg = (NTMS_AISpawnAnimalQuest)msg;

        // Forwards the payload to NTAISpawnAnimalQuestClient.
        AIAnimalManager.NTAISpawnAnimalQuestClient(ntMsg.NTS_AISpawnAnimalQuest);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalAttack
    public static void SendAISpawnAnimalAttackServer(NTS_AISpawnAnimalAttack nts)
    {
        // Like the other senders, this one needs Init to have set NetworkMsgManager, or it throws
        // NullReferenceException.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimalAttack()
        {
            NTS_AISpawnAnimalAttack = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimalAttack(NTMS_AISpawnAnimalAttack ntMsg, NTMsgInfo msgInfo)
    {
        // A null ntMsg throws here when its SequenzID is read, before anything reaches the
        // controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalAttackAction);
    }
    public static void OnNTMS_AISpawnAnimalAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimalAttack ntMsg = (NTMS_AISpawnAnimalAttack)msg;

        // The receiver is AIAnimalManager.NTAISpawnAnimalAttackClient. This is the animal attack
        // spawn, separate from the NPC attack spawn further down.
        AIAnimalManager.NTAISpawnAnimalAttackClient(ntMsg.NTS_AISpawnAnimalAttack);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalCarrion
    public static void SendAISpawnAnimalCarrionServer(NTS_AISpawnAnimalCarrion nts)
    {
        // Spawns carrion. Changes described by NTS_AIUpdateAnimalCarrion go through the separate
        // message below.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimalCarrion()
        {
            NTS_AISpawnAnimalCarrion = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimalCarrion(NTMS_AISpawnAnimalCarrion ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalCarrionAction);
    }
    public static void OnNTMS_AISpawnAnimalCarrionAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimalCarrion ntMsg = (NTMS_AISpawnAnimalCarrion)msg;

        // Carrion spawning on the client is done by NTAISpawnAnimalCarrionClient.
        AIAnimalManager.NTAISpawnAnimalCarrionClient(ntMsg.NTS_AISpawnAnimalCarrion);
    }
    //------------------------
    // AIUpdateAnimalCarrion
    public static void SendAIUpdateAnimalCarrionServer(NTS_AIUpdateAnimalCarrion nts)
    {
        // Update counterpart of the carrion spawn, sent with its own SequenzID through the same
        // broadcast call.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIUpdateAnimalCarrion()
        {
            NTS_AIUpdateAnimalCarrion = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIUpdateAnimalCarrion(NTMS_AIUpdateAnimalCarrion ntMsg, NTMsgInfo msgInfo)
    {
        // Carrion spawn and carrion update messages both pass through this one controller, each
        // with its SequenzID.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIUpdateAnimalCarrionAction);
    }
    public static void OnNTMS_AIUpdateAnimalCarrionAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIUpdateAnimalCarrion ntMsg = (NTMS_AIUpdateAnimalCarrion)msg;

        // Applied by NTAIUpdateAnimalCarrionClient once the controller runs the Action.
        AIAnimalManager.NTAIUpdateAnimalCarrionClient(ntMsg.NTS_AIUpdateAnimalCarrion);
    }
    //------------------------
    // AIUpdateAnimalPet
    public static void SendAIUpdateAnimalPetServer(NTS_AIUpdateAnimalPet nts)
    {
        // Senders with the Server suffix, like this one, broadcast to clients. The Client-suffixed
        // senders in this class send to the host instead.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIUpdateAnimalPet()
        {
            NTS_AIUpdateAnimalPet = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIUpdateAnimalPet(NTMS_AIUpdateAnimalPet ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIUpdateAnimalPetAction);
    }
    public static void OnNTMS_AIUpdateAnimalPetAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIUpdateAnimalPet ntMsg = (NTMS_AIUpdateAnimalPet)msg;

        // NTAIUpdateAnimalPetClient applies the pet update on the client.
        AIAnimalManager.NTAIUpdateAnimalPetClient(ntMsg.NTS_AIUpdateAnimalPet);
    }

    //------------------------------------------------------------------------

    // AISpawnAnimalGroup
    public static void SendAISpawnAnimalGroupServer(NTS_AISpawnAnimalGroup nts)
    {
        // Animal groups have a spawn message here and an update message next, and both use the
        // same broadcast path.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnAnimalGroup()
        {
            NTS_AISpawnAnimalGroup = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnAnimalGroup(NTMS_AISpawnAnimalGroup ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnAnimalGroupAction);
    }
    public static void OnNTMS_AISpawnAnimalGroupAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnAnimalGroup ntMsg = (NTMS_AISpawnAnimalGroup)msg;

        // Animal group spawns go to AIAnimalManager, while the NPC group spawns further down go to
        // AINpcManager.
        AIAnimalManager.NTAISpawnAnimalGroupClient(ntMsg.NTS_AISpawnAnimalGroup);
    }
    //------------------------
    // AIUpdateAnimalGroup
    public static void SendAIUpdateAnimalGroupServer(NTS_AIUpdateAnimalGroup nts)
    {
        // Sends NTS_AIUpdateAnimalGroup with a SequenzID drawn at send time.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIUpdateAnimalGroup()
        {
            NTS_AIUpdateAnimalGroup = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIUpdateAnimalGroup(NTMS_AIUpdateAnimalGroup ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIUpdateAnimalGroupAction);
    }
    public static void OnNTMS_AIUpdateAnimalGroupAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIUpdateAnimalGroup ntMsg = (NTMS_AIUpdateAnimalGroup)msg;

        // Forwarded to NTAIUpdateAnimalGroupClient after logging.
        AIAnimalManager.NTAIUpdateAnimalGroupClient(ntMsg.NTS_AIUpdateAnimalGroup);
    }

    //------------------------------------------------------------------------

    // AISpawnNpc
    public static void SendAISpawnNpcServer(NTS_AISpawnNpc nts)
    {
        // The NPC sections start here. They keep the same broadcast shape, but the client side
        // forwards to AINpcManager or to controller classes instead of AIAnimalManager.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnNpc()
        {
            NTS_AISpawnNpc = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnNpc(NTMS_AISpawnNpc ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnNpcAction);
    }
    public static void OnNTMS_AISpawnNpcAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnNpc ntMsg = (NTMS_AISpawnNpc)msg;

        // AINpcManager.NTAISpawnNpcClient receives the NPC spawn payload.
        AINpcManager.NTAISpawnNpcClient(ntMsg.NTS_AISpawnNpc);
    }

    //------------------------------------------------------------------------

    // AISpawnNpcAttack
    public static void SendAISpawnNpcAttackServer(NTS_AISpawnNpcAttack nts)
    {
        // NPC attack spawns use a different message from the animal attack spawn above.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnNpcAttack()
        {
            NTS_AISpawnNpcAttack = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnNpcAttack(NTMS_AISpawnNpcAttack ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnNpcAttackAction);
    }
    public static void OnNTMS_AISpawnNpcAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnNpcAttack ntMsg = (NTMS_AISpawnNpcAttack)msg;

        // Handled on the client by AINpcManager.NTAISpawnNpcAttackClient.
        AINpcManager.NTAISpawnNpcAttackClient(ntMsg.NTS_AISpawnNpcAttack);
    }
    //------------------------
    // AINpcAttackUpdate
    public static void SendAINpcAttackUpdateServer(NTS_AINpcAttackUpdate nts)
    {
        // Updates to an NPC attack go out as NTMS_AINpcAttackUpdate, each with its own SequenzID.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AINpcAttackUpdate()
        {
            NTS_AINpcAttackUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AINpcAttackUpdate(NTMS_AINpcAttackUpdate ntMsg, NTMsgInfo msgInfo)
    {
        // Hands OnNTMS_AINpcAttackUpdateAction to the controller, as every NTMS_ handler here does
        // with its own Action.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AINpcAttackUpdateAction);
    }
    public static void OnNTMS_AINpcAttackUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AINpcAttackUpdate ntMsg = (NTMS_AINpcAttackUpdate)msg;

        // Routed to AIControllerNpcAttack, not to AINpcManager, so the client-side handling of
        // attack updates lives in that class.
        AIControllerNpcAttack.NTNpcAttackUpdateClient(ntMsg.NTS_AINpcAttackUpdate);
    }

    //------------------------------------------------------------------------

    // AIConvertNpcGroupToNpcAttack
    public static void SendAIConvertNpcGroupToNpcAttackServer(NTS_AIConvertNpcGroupToNpcAttack nts)
    {
        // Broadcasts the conversion of an NPC group into an NPC attack as a single message.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIConvertNpcGroupToNpcAttack()
        {
            NTS_AIConvertNpcGroupToNpcAttack = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIConvertNpcGroupToNpcAttack(NTMS_AIConvertNpcGroupToNpcAttack ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIConvertNpcGroupToNpcAttackAction);
    }
    public static void OnNTMS_AIConvertNpcGroupToNpcAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIConvertNpcGroupToNpcAttack ntMsg = (NTMS_AIConvertNpcGroupToNpcAttack)msg;

        // AINpcManager.NTAIConvertNpcGroupToNpcAttackClient applies the conversion on the client.
        AINpcManager.NTAIConvertNpcGroupToNpcAttackClient(ntMsg.NTS_AIConvertNpcGroupToNpcAttack);
    }

    //------------------------------------------------------------------------

    // AISpawnNpcGroup
    public static void SendAISpawnNpcGroupServer(NTS_AISpawnNpcGroup nts)
    {
        // NPC group spawn broadcast. The sections after it carry NPC group hostility and
        // attack-state changes.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISpawnNpcGroup()
        {
            NTS_AISpawnNpcGroup = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISpawnNpcGroup(NTMS_AISpawnNpcGroup ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISpawnNpcGroupAction);
    }
    public static void OnNTMS_AISpawnNpcGroupAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISpawnNpcGroup ntMsg = (NTMS_AISpawnNpcGroup)msg;

        // Forwarded to AINpcManager.NTAISpawnNpcGroupClient.
        AINpcManager.NTAISpawnNpcGroupClient(ntMsg.NTS_AISpawnNpcGroup);
    }

    //------------------------------------------------------------------------

    // AINpcGroupTurnHostile
    public static void SendAINpcGroupTurnHostileServer(NTS_AINpcGroupTurnHostile nts)
    {
        // Sends NTS_AINpcGroupTurnHostile to every client except the main one.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AINpcGroupTurnHostile()
        {
            NTS_AINpcGroupTurnHostile = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AINpcGroupTurnHostile(NTMS_AINpcGroupTurnHostile ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AINpcGroupTurnHostileAction);
    }
    public static void OnNTMS_AINpcGroupTurnHostileAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AINpcGroupTurnHostile ntMsg = (NTMS_AINpcGroupTurnHostile)msg;

        // AINpcManager applies the hostility change on the client.
        AINpcManager.NTAINpcGroupTurnHostileClient(ntMsg.NTS_AINpcGroupTurnHostile);
    }

    //------------------------------------------------------------------------

    // AINpcGroupAttackStateUpdate
    public static void SendAINpcGroupAttackStateUpdateServer(NTS_AINpcGroupAttackStateUpdate nts)
    {
        // Attack-state updates for NPC groups have a message type of their own.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AINpcGroupAttackStateUpdate()
        {
            NTS_AINpcGroupAttackStateUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AINpcGroupAttackStateUpdate(NTMS_AINpcGroupAttackStateUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AINpcGroupAttackStateUpdateAction);
    }
    public static void OnNTMS_AINpcGroupAttackStateUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AINpcGroupAttackStateUpdate ntMsg = (NTMS_AINpcGroupAttackStateUpdate)msg;

        // Routed to AIControllerNpcGroup, not to AINpcManager, matching the split used for NPC
        // attack updates.
        AIControllerNpcGroup.NTAINpcGroupAttackStateUpdateClient(ntMsg.NTS_AINpcGroupAttackStateUpdate);
    }

    //------------------------------------------------------------------------

    // AIControllersEvolveUpdate
    public static void SendAIControllersEvolveUpdateServer(NTS_AIControllersEvolveUpdate nts)
    {
        // Although named for AI controllers in general, this message is applied on clients by
        // AIAnimalManager.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIControllersEvolveUpdate()
        {
            NTS_AIControllersEvolveUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIControllersEvolveUpdate(NTMS_AIControllersEvolveUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIControllersEvolveUpdateAction);
    }
    public static void OnNTMS_AIControllersEvolveUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIControllersEvolveUpdate ntMsg = (NTMS_AIControllersEvolveUpdate)msg;

        // The receiver is AIAnimalManager.NTAIControllersEvolveUpdateClient. Evolve handling is
        // not in AINpcManager.
        AIAnimalManager.NTAIControllersEvolveUpdateClient(ntMsg.NTS_AIControllersEvolveUpdate);
    }

    //------------------------------------------------------------------------

    // NTMS_AIReAssignNpcsOwner
    public static void SendAIReAssignNpcsOwnerServer(NTS_AIReAssignNpcsOwner nts)
    {
        // NPC owner reassignment is broadcast with a SequenzID like the other NTMS_ messages.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIReAssignNpcsOwner()
        {
            NTS_AIReAssignNpcsOwner = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIReAssignNpcsOwner(NTMS_AIReAssignNpcsOwner ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIReAssignNpcsOwnerAction);
    }
    public static void OnNTMS_AIReAssignNpcsOwnerAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIReAssignNpcsOwner ntMsg = (NTMS_AIReAssignNpcsOwner)msg;

        // From here on, the AINpcManager receivers carry the NT_ prefix. This one calls
        // NT_AIReAssignNpcsOwnerClient.
        AINpcManager.NT_AIReAssignNpcsOwnerClient(ntMsg.NTS_AIReAssignNpcsOwner);
    }

    //------------------------------------------------------------------------

    // AIDespawnCreatures
    public static void SendAIDespawnCreaturesServer(NTS_AIDespawnCreatures nts)
    {
        // Despawn broadcast for creatures. It reaches clients through the same controller as the
        // spawn messages.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIDespawnCreatures()
        {
            NTS_AIDespawnCreatures = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIDespawnCreatures(NTMS_AIDespawnCreatures ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIDespawnCreaturesAction);
    }
    public static void OnNTMS_AIDespawnCreaturesAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIDespawnCreatures ntMsg = (NTMS_AIDespawnCreatures)msg;

        // Despawning is applied by AINpcManager.NT_AIDespawnCreaturesClient.
        AINpcManager.NT_AIDespawnCreaturesClient(ntMsg.NTS_AIDespawnCreatures);
    }

    //------------------------------------------------------------------------

    // AIBuyNpcs
    public static void SendAIBuyNpcsServer(NTS_AIBuyNpcs nts)
    {
        // Broadcasts NTS_AIBuyNpcs from the host.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIBuyNpcs()
        {
            NTS_AIBuyNpcs = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIBuyNpcs(NTMS_AIBuyNpcs ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIBuyNpcsAction);
    }
    public static void OnNTMS_AIBuyNpcsAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIBuyNpcs ntMsg = (NTMS_AIBuyNpcs)msg;

        // Applied by AINpcManager.NT_AIBuyNpcsClient.
        AINpcManager.NT_AIBuyNpcsClient(ntMsg.NTS_AIBuyNpcs);
    }

    //------------------------------------------------------------------------

    // AISellNpcs
    public static void SendAISellNpcsServer(NTS_AISellNpcs nts)
    {
        // Selling NPCs mirrors buying: same broadcast path, but separate message and payload
        // types.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AISellNpcs()
        {
            NTS_AISellNpcs = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AISellNpcs(NTMS_AISellNpcs ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AISellNpcsAction);
    }
    public static void OnNTMS_AISellNpcsAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AISellNpcs ntMsg = (NTMS_AISellNpcs)msg;

        // Applied by AINpcManager.NT_AISellNpcsClient.
        AINpcManager.NT_AISellNpcsClient(ntMsg.NTS_AISellNpcs);
    }

    //------------------------------------------------------------------------

    // AIPrisonNpc
    public static void SendAIPrisonNpcServer(NTS_AIPrisonNpc nts)
    {
        // The prison messages start here, and their client side goes to AIPrisonManager.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIPrisonNpc()
        {
            NTS_AIPrisonNpc = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIPrisonNpc(NTMS_AIPrisonNpc ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIPrisonNpcAction);
    }
    public static void OnNTMS_AIPrisonNpcAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIPrisonNpc ntMsg = (NTMS_AIPrisonNpc)msg;

        // Forwards to AIPrisonManager.NT_AINpcPrisonClient, whose word order differs from the
        // section name.
        AIPrisonManager.NT_AINpcPrisonClient(ntMsg.NTS_AIPrisonNpc);
    }

    //------------------------------------------------------------------------

    // AIPrisonEvent
    public static void SendAIPrisonEventServer(NTS_AIPrisonEvent nts)
    {
        // Sends NTS_AIPrisonEvent with a SequenzID taken for this send.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIPrisonEvent()
        {
            NTS_AIPrisonEvent = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIPrisonEvent(NTMS_AIPrisonEvent ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIPrisonEventAction);
    }
    public static void OnNTMS_AIPrisonEventAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIPrisonEvent ntMsg = (NTMS_AIPrisonEvent)msg;

        // AIPrisonManager.NT_AIPrisonEventClient applies the prison event on the client.
        AIPrisonManager.NT_AIPrisonEventClient(ntMsg.NTS_AIPrisonEvent);
    }

    //------------------------------------------------------------------------

    // AIPrisonInteraction
    public static void SendAIPrisonInteractionServer(NTS_AIPrisonInteraction nts)
    {
        // Broadcasts the prison interaction payload under NTMS_AIPrisonInteraction.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIPrisonInteraction()
        {
            NTS_AIPrisonInteraction = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIPrisonInteraction(NTMS_AIPrisonInteraction ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIPrisonInteractionAction);
    }
    public static void OnNTMS_AIPrisonInteractionAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIPrisonInteraction ntMsg = (NTMS_AIPrisonInteraction)msg;

        // The receiver is AIPrisonManager.NT_CreateAIInteractionPrisonerClient, whose name does
        // not follow the message name.
        AIPrisonManager.NT_CreateAIInteractionPrisonerClient(ntMsg.NTS_AIPrisonInteraction);
    }

    //------------------------------------------------------------------------

    // AIPrisonNpcPrisonerControllerUpdate
    public static void SendAIPrisonNpcPrisonerControllerUpdateServer(NTS_AIPrisonNpcPrisonerControllerUpdate nts)
    {
        // Carries NTS_AIPrisonNpcPrisonerControllerUpdate to the clients.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIPrisonNpcPrisonerControllerUpdate()
        {
            NTS_AIPrisonNpcPrisonerControllerUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIPrisonNpcPrisonerControllerUpdate(NTMS_AIPrisonNpcPrisonerControllerUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIPrisonNpcPrisonerControllerUpdateAction);
    }
    public static void OnNTMS_AIPrisonNpcPrisonerControllerUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIPrisonNpcPrisonerControllerUpdate ntMsg = (NTMS_AIPrisonNpcPrisonerControllerUpdate)msg;

        // Forwarded to AIPrisonManager.NT_AIPrisonNpcPrisonerControllerUpdateClient.
        AIPrisonManager.NT_AIPrisonNpcPrisonerControllerUpdateClient(ntMsg.NTS_AIPrisonNpcPrisonerControllerUpdate);
    }

    //------------------------------------------------------------------------

    // AITameCreature
    public static void SendAITameCreatureServer(NTS_AITameCreature nts)
    {
        // The taming messages start here, and their client side goes to AITameManager.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AITameCreature()
        {
            NTS_AITameCreature = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AITameCreature(NTMS_AITameCreature ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AITameCreatureAction);
    }
    public static void OnNTMS_AITameCreatureAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AITameCreature ntMsg = (NTMS_AITameCreature)msg;

        // AITameManager.NT_AITameCreatureClient receives the tame payload.
        AITameManager.NT_AITameCreatureClient(ntMsg.NTS_AITameCreature);
    }

    //------------------------------------------------------------------------

    // AITameCreatureUpdate
    public static void SendAITameCreatureUpdateServer(NTS_AITameCreatureUpdate nts)
    {
        // Tame updates use a message separate from the tame message above.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AITameCreatureUpdate()
        {
            NTS_AITameCreatureUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AITameCreatureUpdate(NTMS_AITameCreatureUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AITameCreatureUpdateAction);
    }
    public static void OnNTMS_AITameCreatureUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AITameCreatureUpdate ntMsg = (NTMS_AITameCreatureUpdate)msg;

        // Forwarded to AITameManager.NT_AITameCreatureUpdateClient.
        AITameManager.NT_AITameCreatureUpdateClient(ntMsg.NTS_AITameCreatureUpdate);
    }

    //------------------------------------------------------------------------

    // AITameInteraction
    public static void SendAITameInteractionServer(NTS_AITameInteraction nts)
    {
        // Broadcasts the tame interaction payload under NTMS_AITameInteraction.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AITameInteraction()
        {
            NTS_AITameInteraction = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AITameInteraction(NTMS_AITameInteraction ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AITameInteractionAction);
    }
    public static void OnNTMS_AITameInteractionAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AITameInteraction ntMsg = (NTMS_AITameInteraction)msg;

        // Received by NT_CreateAIInteractionTameClient, which parallels the prison interaction
        // receiver.
        AITameManager.NT_CreateAIInteractionTameClient(ntMsg.NTS_AITameInteraction);
    }

    //------------------------------------------------------------------------

    // AITameCageUpdate
    public static void SendAITameCageUpdateServer(NTS_AITameCageUpdate nts)
    {
        // Cage state for taming is sent as a message of its own.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AITameCageUpdate()
        {
            NTS_AITameCageUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AITameCageUpdate(NTMS_AITameCageUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AITameCageUpdateAction);
    }
    public static void OnNTMS_AITameCageUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AITameCageUpdate ntMsg = (NTMS_AITameCageUpdate)msg;

        // AITameManager.NT_AITameCageUpdateClient applies the cage update.
        AITameManager.NT_AITameCageUpdateClient(ntMsg.NTS_AITameCageUpdate);
    }

    //------------------------------------------------------------------------

    // AITameLinkOwner
    public static void SendAITameLinkOwnerClient(NTS_AITameLinkOwner nts)
    {
        // Client-to-host leg of owner linking. It has no SequenzID, and the host handles it
        // directly.
        NetworkMsgManager.SendMsgToHost(new NTMC_AITameLinkOwner()
        {
            NTS_AITameLinkOwner = nts
        });
    }
    public static void OnNTMC_AITameLinkOwner(NTMC_AITameLinkOwner ntMsg, NTMsgInfo msgInfo)
    {
        // Writes to the server log, unlike the NTMS_ Actions, which write to the client log.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // msgInfo.ID is passed along with the payload. This and the radio handler are the only
        // places here that read message info for anything besides logging and handing it to the
        // controller.
        AITameManager.NT_AITameLinkOwnerServer(ntMsg.NTS_AITameLinkOwner, msgInfo.ID);
    }
    public static void SendAITameLinkOwnerServer(NTS_AITameLinkOwner nts)
    {
        // Host-to-client leg. It uses the same NTS_AITameLinkOwner payload type, now wrapped in
        // NTMS_AITameLinkOwner with a SequenzID.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AITameLinkOwner()
        {
            NTS_AITameLinkOwner = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AITameLinkOwner(NTMS_AITameLinkOwner ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AITameLinkOwnerAction);
    }
    public static void OnNTMS_AITameLinkOwnerAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AITameLinkOwner ntMsg = (NTMS_AITameLinkOwner)msg;

        // The client-side result goes to AITameManager.NT_AITameLinkOwnerClient, which is separate
        // from the Server method the host handler calls.
        AITameManager.NT_AITameLinkOwnerClient(ntMsg.NTS_AITameLinkOwner);
    }

    //------------------------------------------------------------------------

    // AITameAnimalCommand
    public static void SendAITameAnimalCommandServer(NTS_AITameAnimalCommand nts)
    {
        // Broadcasts a tame animal command payload.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AITameAnimalCommand()
        {
            NTS_AITameAnimalCommand = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AITameAnimalCommand(NTMS_AITameAnimalCommand ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AITameAnimalCommandAction);
    }
    public static void OnNTMS_AITameAnimalCommandAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AITameAnimalCommand ntMsg = (NTMS_AITameAnimalCommand)msg;

        // Received by NT_CreateAITameAnimalCommandClient on AITameManager.
        AITameManager.NT_CreateAITameAnimalCommandClient(ntMsg.NTS_AITameAnimalCommand);
    }

    //------------------------------------------------------------------------

    // AITameLureNotification
    public static void SendAITameLureNotificationServer(NTS_AITameLureNotification nts)
    {
        // Lure notifications are broadcast like the other tame messages.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AITameLureNotification()
        {
            NTS_AITameLureNotification = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AITameLureNotification(NTMS_AITameLureNotification ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AITameLureNotificationAction);
    }
    public static void OnNTMS_AITameLureNotificationAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AITameLureNotification ntMsg = (NTMS_AITameLureNotification)msg;

        // Forwarded to AITameManager.NT_AITameLureNotificationClient.
        AITameManager.NT_AITameLureNotificationClient(ntMsg.NTS_AITameLureNotification);
    }

    //------------------------------------------------------------------------

    // NTMC_AIRadioMessageUpdate
    public static void SendAIRadioMessageUpdateClient(NTS_AIRadioMessageUpdate nts)
    {
        // Client-to-host radio update, the third message in this class sent with SendMsgToHost. It
        // carries no SequenzID.
        NetworkMsgManager.SendMsgToHost(new NTMC_AIRadioMessageUpdate()
        {
            NTS_AIRadioMessageUpdate = nts
        });
    }
    public static void OnNTMC_AIRadioMessageUpdate(NTMC_AIRadioMessageUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // Passes the payload and msgInfo.ID to AIRadioMessageManager's server-side method right
        // away, without the controller.
        AIRadioMessageManager.NT_AIPlayerRadioMessageInfoServer(ntMsg.NTS_AIRadioMessageUpdate, msgInfo.ID);
    }

    public static void SendAIRadioMessageUpdateServer(NTS_AIRadioMessageUpdate nts)
    {
        // Host broadcast path for the same NTS_AIRadioMessageUpdate payload type. Nothing in this
        // class calls it from the host handler above.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIRadioMessageUpdate()
        {
            NTS_AIRadioMessageUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    public static void OnNTMS_AIRadioMessageUpdate(NTMS_AIRadioMessageUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIRadioMessageUpdateAction);
    }
    public static void OnNTMS_AIRadioMessageUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_AIRadioMessageUpdate ntMsg = (NTMS_AIRadioMessageUpdate)msg;

        // Clients apply the radio update through
        // AIRadioMessageManager.NT_AIPlayerRadioMessageInfoClient, the counterpart of the host
        // method called above.
        AIRadioMessageManager.NT_AIPlayerRadioMessageInfoClient(ntMsg.NTS_AIRadioMessageUpdate);
    }
}
