/*
 * Relays AI event payloads between the host and its clients over the game's message layer.
 * Host-side Send…Server methods wrap a payload object in an NTMS message, stamp it with a fresh
 * SequenzID and send it to every client except the main one. On a client, the matching OnNTMS
 * handler hands that message, its ID and a callback to the client's NTSequenzedControllerGeneral;
 * the callback logs, casts the message back and passes the payload to AIEventManager,
 * AIQuestManager, AIEndEventManager or AITF. Client-side Send…Client methods wrap a payload in an
 * NTMC message for the host, whose OnNTMC handler calls a server method with the ID from the
 * message info. Init must store the shared references before any of this runs.
 */
using UnityEngine;
using UnityEngine.Networking;

public static class NetworkAIEventManager
{
    /// <summary>
    /// Shared references read by every send and receive method; they are null until Init assigns
    /// them, so sending or receiving earlier throws NullReferenceException at the first
    /// NetworkMsgManager or NetworkMainClient access.
    /// </summary>
    public static NetworkMainServer NetworkMainServer;
    public static NetworkMainClient NetworkMainClient;
    public static NetworkMsgManager NetworkMsgManager;


    /// <summary>
    /// Stores the three references in one step; a later call replaces them, and because the methods
    /// below read the static fields on each call, they always use the most recently stored objects.
    /// </summary>
    public static void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }


    //-------------------------------------------------------
    // NT_AIEventRemove
    public static void SendAIEventRemoveServer(NTS_AIEventRemove nts)
    {
        // Host-to-clients pattern used by most sections below: attach the caller's payload to a
        // new message, draw a new SequenzID, then send. SendMsgToAllClientsExceptMain leaves out
        // the main client, so that client gets no copy of the removal from this call.
        NTMS_AIEventRemove msg = new NTMS_AIEventRemove();
        msg.NTS_AIEventRemove = nts;
        // A new ID is drawn for every broadcast; the receiving client hands it to its sequenced
        // controller in OnNTMS_AIEventRemove, which is why it must be set before the message is
        // sent.
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventRemove(NTMS_AIEventRemove ntMsg, NTMsgInfo msgInfo)
    {
        // Runs on a client; nothing is applied on arrival. The message, its SequenzID and
        // OnNTMS_AIEventRemoveAction go to the client's sequenced controller, and the removal
        // happens only when that callback is run.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventRemoveAction);
    }
    /// <summary>
    /// Callback handed to Execute. It receives the message typed as NTMessageBase, so the cast
    /// below expects an NTMS_AIEventRemove and throws InvalidCastException for any other message
    /// type.
    /// </summary>
    static void OnNTMS_AIEventRemoveAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        // Logging sits inside the callback, so the log entry is written when the action is run by
        // the sequenced controller, not when the message arrived.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventRemove ntMsg = (NTMS_AIEventRemove)msg;
        AIEventManager.NT_AIEventRemoveClient(ntMsg.NTS_AIEventRemove);
    }

    //-------------------------------------------------------
    // NT_AIEventOwnerSeenAction
    public static void SendAIEventOwnerSeenActionClient(NTS_AIEventOwnerSeenAction nts)
    {
        // Client-to-host pattern: NTMC messages carry no SequenzID and go only to the host through
        // SendMsgToHost, so no sequenced controller is involved on the receiving side.
        NTMC_AIEventOwnerSeenAction msg = new NTMC_AIEventOwnerSeenAction();
        msg.NTS_AIEventOwnerSeenAction = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    public static void OnNTMC_AIOwnerSeenEventAction(NTMC_AIEventOwnerSeenAction ntMsg, NTMsgInfo msgInfo)
    {
        // Runs on the host and applies the request right away, without going through a sequenced
        // controller. Note that the handler name reads AIOwnerSeenEventAction while the message
        // type reads AIEventOwnerSeenAction.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // The ID from the incoming message info is passed as a second argument, so the server-side
        // method gets the identifier that came with this request alongside its payload.
        AIEventManager.NT_AIEventOwnerSeenActionServer(ntMsg.NTS_AIEventOwnerSeenAction, msgInfo.ID);
    }


    //-------------------------------------------------------
    // NT_AIEventOwnerTypeAction
    public static void SendAIEventOwnerTypeActionClient(NTS_AIEventOwnerTypeAction nts)
    {
        // Same client-to-host shape as the owner-seen section, carrying the owner-type payload
        // instead.
        NTMC_AIEventOwnerTypeAction msg = new NTMC_AIEventOwnerTypeAction();
        msg.NTS_AIEventOwnerTypeAction = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// As with the owner-seen handler, the word order here (AIOwnerTypeEventAction) differs from
    /// the message type name, so search by this spelling when tracing it.
    /// </summary>
    public static void OnNTMC_AIOwnerTypeEventAction(NTMC_AIEventOwnerTypeAction ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // Dispatches at once on the host with the ID from the message info; no SequenzID exists on
        // NTMC messages to order it by.
        AIEventManager.NT_AIEventOwnerTypeActionServer(ntMsg.NTS_AIEventOwnerTypeAction, msgInfo.ID);
    }


    //-------------------------------------------------------
    // NT_AIEventLightingStrike
    public static void SendAIEventLightingStrikeServer(NTS_AIEventLightingStrike nts)
    {
        // Host-to-clients broadcast in the same three steps as the removal section: wrap the
        // strike payload, stamp a new SequenzID, send to every client except the main one.
        NTMS_AIEventLightingStrike msg = new NTMS_AIEventLightingStrike();
        msg.NTS_AIEventLightingStrike = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventLightingStrike(NTMS_AIEventLightingStrike ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the strike: only the callback given to Execute applies it, keyed by this
        // message's SequenzID.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventLightingStrikeAction);
    }
    static void OnNTMS_AIEventLightingStrikeAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        // Logs, then casts the NTMessageBase back to NTMS_AIEventLightingStrike and passes its
        // payload to AIEventManager's client method; a message of another type would make the cast
        // throw.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventLightingStrike ntMsg = (NTMS_AIEventLightingStrike)msg;
        AIEventManager.NT_AIEventLightingStrikeClient(ntMsg.NTS_AIEventLightingStrike);
    }


    //-------------------------------------------------------
    // NT_AIEventEnvironment
    public static void SendAIEventEnvironmentServer(NTS_AIEventEnvironment nts)
    {
        // Broadcasts the environment payload to all non-main clients with a newly drawn SequenzID.
        NTMS_AIEventEnvironment msg = new NTMS_AIEventEnvironment();
        msg.NTS_AIEventEnvironment = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventEnvironment(NTMS_AIEventEnvironment ntMsg, NTMsgInfo msgInfo)
    {
        // The environment event is applied only inside OnNTMS_AIEventEnvironmentAction, which is
        // handed to the client's sequenced controller rather than called here.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventEnvironmentAction);
    }
    static void OnNTMS_AIEventEnvironmentAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventEnvironment ntMsg = (NTMS_AIEventEnvironment)msg;
        // The payload stays on the message until this point; AIEventManager receives only the
        // NTS_AIEventEnvironment part, not the wrapper or its SequenzID.
        AIEventManager.NT_AIEventEnvironmentClient(ntMsg.NTS_AIEventEnvironment);
    }




    //-------------------------------------------------------
    // NT_AIEventColonistRequest
    public static void SendAIEventColonistRequestServer(NTS_AIEventColonistRequest nts)
    {
        // Broadcasts a colonist request from the host; the main client is not among the recipients
        // of this call.
        NTMS_AIEventColonistRequest msg = new NTMS_AIEventColonistRequest();
        msg.NTS_AIEventColonistRequest = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventColonistRequest(NTMS_AIEventColonistRequest ntMsg, NTMsgInfo msgInfo)
    {
        // Client receive for colonist requests, routed through the sequenced controller by
        // SequenzID like the other host broadcasts.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventColonistRequestAction);
    }
    static void OnNTMS_AIEventColonistRequestAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventColonistRequest ntMsg = (NTMS_AIEventColonistRequest)msg;
        // Final client step for the colonist request: after logging, the unwrapped payload goes to
        // AIEventManager.
        AIEventManager.NT_AIEventColonistRequestClient(ntMsg.NTS_AIEventColonistRequest);
    }










    //-------------------------------------------------------
    // NT_AIEventColonistBreakDown
    public static void SendAIEventColonistBreakDownServer(NTS_AIEventColonistBreakDown nts)
    {
        // Wraps the colonist breakdown payload and broadcasts it with a fresh SequenzID.
        NTMS_AIEventColonistBreakDown msg = new NTMS_AIEventColonistBreakDown();
        msg.NTS_AIEventColonistBreakDown = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventColonistBreakDown(NTMS_AIEventColonistBreakDown ntMsg, NTMsgInfo msgInfo)
    {
        // Hands the breakdown message to the client's sequenced controller together with its
        // action callback.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventColonistBreakDownAction);
    }
    static void OnNTMS_AIEventColonistBreakDownAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventColonistBreakDown ntMsg = (NTMS_AIEventColonistBreakDown)msg;
        // The cast in the line above must match the type this callback was registered for in
        // OnNTMS_AIEventColonistBreakDown, since both use NTMS_AIEventColonistBreakDown.
        AIEventManager.NT_AIEventColonistBreakDownClient(ntMsg.NTS_AIEventColonistBreakDown);
    }


    //-------------------------------------------------------
    // NT_AIEventNpcPlayerGroup
    public static void SendAIEventNpcPlayerGroupServer(NTS_AIEventNpcPlayerGroup nts)
    {
        // Host broadcast of an NPC player group event; the SequenzID is drawn before sending, as
        // in every NTMS section.
        NTMS_AIEventNpcPlayerGroup msg = new NTMS_AIEventNpcPlayerGroup();
        msg.NTS_AIEventNpcPlayerGroup = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventNpcPlayerGroup(NTMS_AIEventNpcPlayerGroup ntMsg, NTMsgInfo msgInfo)
    {
        // Defers applying the NPC group event to OnNTMS_AIEventNpcPlayerGroupAction via Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventNpcPlayerGroupAction);
    }
    static void OnNTMS_AIEventNpcPlayerGroupAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventNpcPlayerGroup ntMsg = (NTMS_AIEventNpcPlayerGroup)msg;
        // Passes the unwrapped NPC group payload to AIEventManager on the client.
        AIEventManager.NT_AIEventNpcPlayerGroupClient(ntMsg.NTS_AIEventNpcPlayerGroup);
    }

    //-------------------------------------------------------
    // NT_AIEventAnimalHerdAttack
    public static void SendAIEventAnimalHerdAttackServer(NTS_AIEventAnimalHerdAttack nts)
    {
        // Broadcasts an animal herd attack to all clients but the main one with a new SequenzID.
        NTMS_AIEventAnimalHerdAttack msg = new NTMS_AIEventAnimalHerdAttack();
        msg.NTS_AIEventAnimalHerdAttack = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalHerdAttack(NTMS_AIEventAnimalHerdAttack ntMsg, NTMsgInfo msgInfo)
    {
        // Client receive for herd attacks; only the callback passed to Execute applies the
        // payload.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalHerdAttackAction);
    }
    static void OnNTMS_AIEventAnimalHerdAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalHerdAttack ntMsg = (NTMS_AIEventAnimalHerdAttack)msg;
        // Log, cast and dispatch of the herd attack payload to AIEventManager.
        AIEventManager.NT_AIEventAnimalHerdAttackClient(ntMsg.NTS_AIEventAnimalHerdAttack);
    }




    //-------------------------------------------------------
    // NT_AIEventAnimalCarrionAttack
    public static void SendAIEventAnimalCarrionAttackServer(NTS_AIEventAnimalCarrionAttack nts)
    {
        // Broadcasts a carrion attack payload; each call draws its own SequenzID, so two sends of
        // the same payload carry different IDs.
        NTMS_AIEventAnimalCarrionAttack msg = new NTMS_AIEventAnimalCarrionAttack();
        msg.NTS_AIEventAnimalCarrionAttack = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalCarrionAttack(NTMS_AIEventAnimalCarrionAttack ntMsg, NTMsgInfo msgInfo)
    {
        // Routes the carrion attack through the client's sequenced controller rather than applying
        // it on arrival.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalCarrionAttackAction);
    }
    static void OnNTMS_AIEventAnimalCarrionAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalCarrionAttack ntMsg = (NTMS_AIEventAnimalCarrionAttack)msg;
        // Client-side application of the carrion attack, reached only through the Execute
        // callback.
        AIEventManager.NT_AIEventAnimalCarrionAttackClient(ntMsg.NTS_AIEventAnimalCarrionAttack);
    }





    //-------------------------------------------------------
    // NT_AIEventAnimalGroup
    public static void SendAIEventAnimalGroupServer(NTS_AIEventAnimalGroup nts)
    {
        // Host broadcast of an animal group event with a fresh SequenzID.
        NTMS_AIEventAnimalGroup msg = new NTMS_AIEventAnimalGroup();
        msg.NTS_AIEventAnimalGroup = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalGroup(NTMS_AIEventAnimalGroup ntMsg, NTMsgInfo msgInfo)
    {
        // Client receive for animal groups, deferred to the action callback by SequenzID.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalGroupAction);
    }
    static void OnNTMS_AIEventAnimalGroupAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalGroup ntMsg = (NTMS_AIEventAnimalGroup)msg;
        // Unwraps the animal group payload and hands it to AIEventManager.
        AIEventManager.NT_AIEventAnimalGroupClient(ntMsg.NTS_AIEventAnimalGroup);
    }

    //-------------------------------------------------------
    // NT_AIEventAnimalCage
    public static void SendAIEventAnimalCageServer(NTS_AIEventAnimalCage nts)
    {
        // Wraps the animal cage payload and sends it to every client except the main one.
        NTMS_AIEventAnimalCage msg = new NTMS_AIEventAnimalCage();
        msg.NTS_AIEventAnimalCage = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalCage(NTMS_AIEventAnimalCage ntMsg, NTMsgInfo msgInfo)
    {
        // The cage event is applied only through OnNTMS_AIEventAnimalCageAction, passed to Execute
        // here.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalCageAction);
    }
    static void OnNTMS_AIEventAnimalCageAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalCage ntMsg = (NTMS_AIEventAnimalCage)msg;
        // Dispatches the cage payload to AIEventManager after logging.
        AIEventManager.NT_AIEventAnimalCageClient(ntMsg.NTS_AIEventAnimalCage);
    }





    //-------------------------------------------------------
    // NT_AIEventAnimalAttack
    public static void SendAIEventAnimalAttackServer(NTS_AIEventAnimalAttack nts)
    {
        // Broadcasts an animal attack from the host with a newly drawn SequenzID.
        NTMS_AIEventAnimalAttack msg = new NTMS_AIEventAnimalAttack();
        msg.NTS_AIEventAnimalAttack = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalAttack(NTMS_AIEventAnimalAttack ntMsg, NTMsgInfo msgInfo)
    {
        // Client receive for animal attacks, keyed by SequenzID in the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalAttackAction);
    }
    static void OnNTMS_AIEventAnimalAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalAttack ntMsg = (NTMS_AIEventAnimalAttack)msg;
        // Applies the animal attack on the client by passing the unwrapped payload to
        // AIEventManager.
        AIEventManager.NT_AIEventAnimalAttackClient(ntMsg.NTS_AIEventAnimalAttack);
    }

    //-------------------------------------------------------
    // NT_AIEventAnimalDefend
    public static void SendAIEventAnimalDefendServer(NTS_AIEventAnimalDefend nts)
    {
        // Host broadcast of an animal defend event.
        NTMS_AIEventAnimalDefend msg = new NTMS_AIEventAnimalDefend();
        msg.NTS_AIEventAnimalDefend = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalDefend(NTMS_AIEventAnimalDefend ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the defend event to its action callback through Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalDefendAction);
    }
    static void OnNTMS_AIEventAnimalDefendAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalDefend ntMsg = (NTMS_AIEventAnimalDefend)msg;
        // Client-side dispatch of the defend payload after logging and casting.
        AIEventManager.NT_AIEventAnimalDefendClient(ntMsg.NTS_AIEventAnimalDefend);
    }



    //-------------------------------------------------------
    // NT_AIEventGameOver
    public static void SendAIEventGameOverServer(NTS_AIEventGameOver nts)
    {
        // Broadcasts the game-over payload to all non-main clients; the main client is not reached
        // by this call.
        NTMS_AIEventGameOver msg = new NTMS_AIEventGameOver();
        msg.NTS_AIEventGameOver = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventGameOver(NTMS_AIEventGameOver ntMsg, NTMsgInfo msgInfo)
    {
        // Game over is applied on a client only when the sequenced controller runs
        // OnNTMS_AIEventGameOverAction.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventGameOverAction);
    }
    static void OnNTMS_AIEventGameOverAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventGameOver ntMsg = (NTMS_AIEventGameOver)msg;
        // Hands the game-over payload to AIEventManager's client method.
        AIEventManager.NT_AIEventGameOverClient(ntMsg.NTS_AIEventGameOver);
    }

    //-------------------------------------------------------
    // NT_AIEventDefault
    public static void SendAIEventDefaultServer(NTS_AIEventDefault nts)
    {
        // Broadcasts the default AI event payload with a fresh SequenzID.
        NTMS_AIEventDefault msg = new NTMS_AIEventDefault();
        msg.NTS_AIEventDefault = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventDefault(NTMS_AIEventDefault ntMsg, NTMsgInfo msgInfo)
    {
        // Client receive for the default event, routed through Execute like the others.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventDefaultAction);
    }
    static void OnNTMS_AIEventDefaultAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventDefault ntMsg = (NTMS_AIEventDefault)msg;
        // Unwraps the default event payload and passes it to AIEventManager.
        AIEventManager.NT_AIEventDefaultClient(ntMsg.NTS_AIEventDefault);
    }


    //-------------------------------------------------------
    // NT_AIEventAnimalNest
    public static void SendAIEventAnimalNestServer(NTS_AIEventAnimalNest nts)
    {
        // Host broadcast of an animal nest event.
        NTMS_AIEventAnimalNest msg = new NTMS_AIEventAnimalNest();
        msg.NTS_AIEventAnimalNest = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalNest(NTMS_AIEventAnimalNest ntMsg, NTMsgInfo msgInfo)
    {
        // Passes the nest message, its SequenzID and the action callback to the client's sequenced
        // controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalNestAction);
    }
    static void OnNTMS_AIEventAnimalNestAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalNest ntMsg = (NTMS_AIEventAnimalNest)msg;
        // Client-side application of the nest event through AIEventManager.
        AIEventManager.NT_AIEventAnimalNestClient(ntMsg.NTS_AIEventAnimalNest);
    }

    //-------------------------------------------------------
    // NT_AIEventAnimalNestAttack
    public static void SendAIEventAnimalNestAttackServer(NTS_AIEventAnimalNestAttack nts)
    {
        // Broadcasts a nest attack with a new SequenzID to every client except the main one.
        NTMS_AIEventAnimalNestAttack msg = new NTMS_AIEventAnimalNestAttack();
        msg.NTS_AIEventAnimalNestAttack = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalNestAttack(NTMS_AIEventAnimalNestAttack ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the nest attack to OnNTMS_AIEventAnimalNestAttackAction via Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalNestAttackAction);
    }
    static void OnNTMS_AIEventAnimalNestAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalNestAttack ntMsg = (NTMS_AIEventAnimalNestAttack)msg;
        // Log, cast and dispatch of the nest attack payload.
        AIEventManager.NT_AIEventAnimalNestAttackClient(ntMsg.NTS_AIEventAnimalNestAttack);
    }



    //-------------------------------------------------------
    // NT_AIEventAnimalNestDefend
    public static void SendAIEventAnimalNestDefendServer(NTS_AIEventAnimalNestDefend nts)
    {
        // Host broadcast of a nest defend event.
        NTMS_AIEventAnimalNestDefend msg = new NTMS_AIEventAnimalNestDefend();
        msg.NTS_AIEventAnimalNestDefend = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalNestDefend(NTMS_AIEventAnimalNestDefend ntMsg, NTMsgInfo msgInfo)
    {
        // Client receive for nest defend, applied only inside the Execute callback.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalNestDefendAction);
    }
    static void OnNTMS_AIEventAnimalNestDefendAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalNestDefend ntMsg = (NTMS_AIEventAnimalNestDefend)msg;
        // Passes the nest defend payload on to AIEventManager.
        AIEventManager.NT_AIEventAnimalNestDefendClient(ntMsg.NTS_AIEventAnimalNestDefend);
    }












    //-------------------------------------------------------
    // NT_AIEventAnimalNestAttackFinal
    public static void SendAIEventAnimalNestAttackFinalServer(NTS_AIEventAnimalNestAttackFinal nts)
    {
        // Broadcasts the final nest attack event; it has its own message type, separate from
        // NTMS_AIEventAnimalNestAttack, and its own SequenzID.
        NTMS_AIEventAnimalNestAttackFinal msg = new NTMS_AIEventAnimalNestAttackFinal();
        msg.NTS_AIEventAnimalNestAttackFinal = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventAnimalNestAttackFinal(NTMS_AIEventAnimalNestAttackFinal ntMsg, NTMsgInfo msgInfo)
    {
        // Routes the final nest attack through the client's sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventAnimalNestAttackFinalAction);
    }
    static void OnNTMS_AIEventAnimalNestAttackFinalAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventAnimalNestAttackFinal ntMsg = (NTMS_AIEventAnimalNestAttackFinal)msg;
        // Dispatches the final nest attack payload to AIEventManager on the client.
        AIEventManager.NT_AIEventAnimalNestAttackFinalClient(ntMsg.NTS_AIEventAnimalNestAttackFinal);
    }

    //-------------------------------------------------------
    // NT_AIEventEnemyAttackPrepare
    public static void SendAIEventEnemyAttackPrepareServer(NTS_AIEventEnemyAttackPrepare nts)
    {
        // Broadcasts the enemy attack preparation step; it is a separate message from the enemy
        // attack itself, each with its own SequenzID.
        NTMS_AIEventEnemyAttackPrepare msg = new NTMS_AIEventEnemyAttackPrepare();
        msg.NTS_AIEventEnemyAttackPrepare = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventEnemyAttackPrepare(NTMS_AIEventEnemyAttackPrepare ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the preparation event to its action callback through Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventEnemyAttackPrepareAction);
    }
    static void OnNTMS_AIEventEnemyAttackPrepareAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventEnemyAttackPrepare ntMsg = (NTMS_AIEventEnemyAttackPrepare)msg;
        // Applies the preparation payload on the client via AIEventManager.
        AIEventManager.NT_AIEventEnemyAttackPrepareClient(ntMsg.NTS_AIEventEnemyAttackPrepare);
    }

    //-------------------------------------------------------
    // NT_AIEventEnemyAttack
    public static void SendAIEventEnemyAttackServer(NTS_AIEventEnemyAttack nts)
    {
        // Host broadcast of the enemy attack payload with a fresh SequenzID.
        NTMS_AIEventEnemyAttack msg = new NTMS_AIEventEnemyAttack();
        msg.NTS_AIEventEnemyAttack = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventEnemyAttack(NTMS_AIEventEnemyAttack ntMsg, NTMsgInfo msgInfo)
    {
        // Client receive for enemy attacks, keyed by SequenzID.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventEnemyAttackAction);
    }
    static void OnNTMS_AIEventEnemyAttackAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventEnemyAttack ntMsg = (NTMS_AIEventEnemyAttack)msg;
        // Log, cast and dispatch of the enemy attack payload to AIEventManager.
        AIEventManager.NT_AIEventEnemyAttackClient(ntMsg.NTS_AIEventEnemyAttack);
    }


    //-------------------------------------------------------
    // NT_AIEventInteraction
    public static void SendAIEventInteractionServer(NTS_AIEventInteraction nts)
    {
        // Broadcasts an interaction event from the host; the reply from a client comes back
        // through the interaction-action section below.
        NTMS_AIEventInteraction msg = new NTMS_AIEventInteraction();
        msg.NTS_AIEventInteraction = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventInteraction(NTMS_AIEventInteraction ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the interaction event to OnNTMS_AIEventInteractionAction via Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventInteractionAction);
    }
    static void OnNTMS_AIEventInteractionAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventInteraction ntMsg = (NTMS_AIEventInteraction)msg;
        // Passes the interaction payload to AIEventManager on the client.
        AIEventManager.NT_AIEventInteractionClient(ntMsg.NTS_AIEventInteraction);
    }

    //-------------------------------------------------------
    // NT_AIEventInteractionAction
    public static void SendAIEventInteractionActionClient(NTS_AIEventInteractionAction nts)
    {
        // Client-to-host leg of the interaction action. The same NTS_AIEventInteractionAction
        // payload type travels in both directions, wrapped in NTMC here and in NTMS on the host's
        // broadcast.
        NTMC_AIEventInteractionAction msg = new NTMC_AIEventInteractionAction();
        msg.NTS_AIEventInteractionAction = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// Host handler for a client's interaction action; unlike most handlers it writes no log entry
    /// before dispatching.
    /// </summary>
    public static void OnNTMC_AIEventInteractionAction(NTMC_AIEventInteractionAction ntMsg, NTMsgInfo msgInfo)
    {
        // Calls AIEventManager's server method with the payload and the ID from the message info.
        AIEventManager.NT_AIEventInteractionActionServer(ntMsg.NTS_AIEventInteractionAction, msgInfo.ID);
    }

    /// <summary>
    /// Host-to-clients leg of the interaction action, broadcast with a fresh SequenzID to every
    /// client except the main one.
    /// </summary>
    public static void SendAIEventInteractionActionServer(NTS_AIEventInteractionAction nts)
    {
        NTMS_AIEventInteractionAction msg = new NTMS_AIEventInteractionAction();
        msg.NTS_AIEventInteractionAction = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventInteractionAction(NTMS_AIEventInteractionAction ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the interaction action to its callback through the client's sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventInteractionActionAction);
    }
    /// <summary>
    /// Public, unlike most action callbacks here, and it logs nothing; it only casts and dispatches
    /// to AIEventManager.
    /// </summary>
    public static void OnNTMS_AIEventInteractionActionAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_AIEventInteractionAction ntMsg = (NTMS_AIEventInteractionAction)msg;
        AIEventManager.NT_AIEventInteractionActionClient(ntMsg.NTS_AIEventInteractionAction);
    }



    //-------------------------------------------------------
    // NT_AIEventRelationShip
    public static void SendAIEventRelationShipServer(NTS_AIEventRelationShip nts)
    {
        NTMS_AIEventRelationShip msg = new NTMS_AIEventRelationShip();
        msg.NTS_AIEventRelationShip = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventRelationShip(NTMS_AIEventRelationShip ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventRelationShipAction);
    }
    static void OnNTMS_AIEventRelationShipAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventRelationShip ntMsg = (NTMS_AIEventRelationShip)msg;
        AIEventManager.NT_AIEventRelationShipClient(ntMsg.NTS_AIEventRelationShip);
    }

    //-------------------------------------------------------
    // NT_AIEventPrisoner
    public static void SendAIEventPrisonerServer(NTS_AIEventPrisoner nts)
    {
        NTMS_AIEventPrisoner msg = new NTMS_AIEventPrisoner();
        msg.NTS_AIEventPrisoner = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventPrisoner(NTMS_AIEventPrisoner ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventPrisonerAction);
    }
    static void OnNTMS_AIEventPrisonerAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventPrisoner ntMsg = (NTMS_AIEventPrisoner)msg;
        AIEventManager.NT_AIEventPrisonerClient(ntMsg.NTS_AIEventPrisoner);
    }


    //-------------------------------------------------------
    // NT_AIEventTameCreature
    public static void SendAIEventTameCreatureServer(NTS_AIEventTameCreature nts)
    {
        NTMS_AIEventTameCreature msg = new NTMS_AIEventTameCreature();
        msg.NTS_AIEventTameCreature = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventTameCreature(NTMS_AIEventTameCreature ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventTameCreatureAction);
    }
    static void OnNTMS_AIEventTameCreatureAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventTameCreature ntMsg = (NTMS_AIEventTameCreature)msg;
        AIEventManager.NT_AIEventTameCreatureClient(ntMsg.NTS_AIEventTameCreature);
    }


    //-------------------------------------------------------
    // NT_AIEventTradeActionFromClient
    public static void SendAIEventTradeActionFromClient(NTS_AIEventTradeActionFromClient nts)
    {
        // Client-to-host trade action. The request payload type (FromClient) differs from the type
        // the host broadcasts back (FromServer).
        NTMC_AIEventTradeActionFromClient msg = new NTMC_AIEventTradeActionFromClient();
        msg.NTS_AIEventTradeActionFromClient = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// Host handler for client trade actions; it routes to AITF rather than AIEventManager and
    /// writes no log entry.
    /// </summary>
    public static void OnNTMC_AIEventTradeActionFromClient(NTMC_AIEventTradeActionFromClient ntMsg, NTMsgInfo msgInfo)
    {
        // Passes the client's trade payload and the ID from the message info to AITF's server-side
        // method.
        AITF.AIEventTradeActionFromClientServer(ntMsg.NTS_AIEventTradeActionFromClient, msgInfo.ID);
    }
    /// <summary>
    /// Broadcasts the host's trade action result to all clients but the main one, with a new
    /// SequenzID.
    /// </summary>
    public static void SendAIEventTradeActionFromServer(NTS_AIEventTradeActionFromServer nts)
    {
        NTMS_AIEventTradeActionFromServer msg = new NTMS_AIEventTradeActionFromServer();
        msg.NTS_AIEventTradeActionFromServer = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventTradeActionFromServer(NTMS_AIEventTradeActionFromServer ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the trade result to its action callback via Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventTradeActionFromServerAction);
    }
    /// <summary>
    /// Public callback with no logging; casts to NTMS_AIEventTradeActionFromServer and hands the
    /// payload to AITF's client-side method.
    /// </summary>
    public static void OnNTMS_AIEventTradeActionFromServerAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_AIEventTradeActionFromServer ntMsg = (NTMS_AIEventTradeActionFromServer)msg;
        AITF.AIEventTradeActionFromServerClient(ntMsg.NTS_AIEventTradeActionFromServer);
    }






    //-------------------------------------------------------
    // NT_AIEventPlayerTradeActionFromClient
    public static void SendAIEventPlayerTradeActionFromClient(NTS_AIEventPlayerTradeActionFromClient nts)
    {
        // Client-to-host player trade action, following the same request/broadcast split as the
        // trade section above with player-trade payload types.
        NTMC_AIEventPlayerTradeActionFromClient msg = new NTMC_AIEventPlayerTradeActionFromClient();
        msg.NTS_AIEventPlayerTradeActionFromClient = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// Host handler for player trade actions; no log entry, dispatch straight to AITF with the ID
    /// from the message info.
    /// </summary>
    public static void OnNTMC_AIEventPlayerTradeActionFromClient(NTMC_AIEventPlayerTradeActionFromClient ntMsg, NTMsgInfo msgInfo)
    {
        // Server-side call receives both the payload and the ID from the incoming message info.
        AITF.AIEventPlayerTradeActionFromClientServer(ntMsg.NTS_AIEventPlayerTradeActionFromClient, msgInfo.ID);
    }
    /// <summary>
    /// Broadcasts the host's player trade result with a fresh SequenzID to every non-main client.
    /// </summary>
    public static void SendAIEventPlayerTradeActionFromServer(NTS_AIEventPlayerTradeActionFromServer nts)
    {
        NTMS_AIEventPlayerTradeActionFromServer msg = new NTMS_AIEventPlayerTradeActionFromServer();
        msg.NTS_AIEventPlayerTradeActionFromServer = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventPlayerTradeActionFromServer(NTMS_AIEventPlayerTradeActionFromServer ntMsg, NTMsgInfo msgInfo)
    {
        // Player trade results are applied only through the callback handed to Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventPlayerTradeActionFromServerAction);
    }
    /// <summary>
    /// Public, unlogged callback that casts and passes the player trade payload to AITF on the
    /// client.
    /// </summary>
    public static void OnNTMS_AIEventPlayerTradeActionFromServerAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_AIEventPlayerTradeActionFromServer ntMsg = (NTMS_AIEventPlayerTradeActionFromServer)msg;
        AITF.AIEventPlayerTradeActionFromServerClient(ntMsg.NTS_AIEventPlayerTradeActionFromServer);
    }






    //-------------------------------------------------------
    // NT_AIEventPlayerTrade
    public static void SendAIEventPlayerTradeServer(NTS_AIEventPlayerTrade nts)
    {
        // Broadcasts a player trade event; this goes to AIEventManager on clients, unlike the
        // player trade action results, which go to AITF.
        NTMS_AIEventPlayerTrade msg = new NTMS_AIEventPlayerTrade();
        msg.NTS_AIEventPlayerTrade = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventPlayerTrade(NTMS_AIEventPlayerTrade ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the player trade event to its callback via the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventPlayerTradeAction);
    }
    static void OnNTMS_AIEventPlayerTradeAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventPlayerTrade ntMsg = (NTMS_AIEventPlayerTrade)msg;
        // Passes the player trade payload to AIEventManager's client method.
        AIEventManager.NT_AIEventPlayerTradeClient(ntMsg.NTS_AIEventPlayerTrade);
    }




















    //-------------------------------------------------------
    // NT_AIEventQuestSelect
    public static void SendAIEventQuestSelectClient(NTS_AIEventQuestSelect nts)
    {
        // Client-to-host quest selection; the same NTS_AIEventQuestSelect payload type is also
        // used for the host's broadcast below.
        NTMC_AIEventQuestSelect msg = new NTMC_AIEventQuestSelect();
        msg.NTS_AIEventQuestSelect = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// Host handler for a quest selection: logs on the server side, then calls AIQuestManager with
    /// the payload and the ID from the message info.
    /// </summary>
    public static void OnNTMC_AIEventQuestSelect(NTMC_AIEventQuestSelect ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        AIQuestManager.NT_AIEventQuestServer(ntMsg.NTS_AIEventQuestSelect, msgInfo.ID);
    }

    /// <summary>
    /// Broadcasts a quest selection from the host to all non-main clients with a new SequenzID.
    /// </summary>
    public static void SendAIEventQuestSelectServer(NTS_AIEventQuestSelect nts)
    {
        NTMS_AIEventQuestSelect msg = new NTMS_AIEventQuestSelect();
        msg.NTS_AIEventQuestSelect = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventQuestSelect(NTMS_AIEventQuestSelect ntMsg, NTMsgInfo msgInfo)
    {
        // Quest selections are applied on a client only inside OnNTMS_AIEventQuestSelectAction,
        // run through Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventQuestSelectAction);
    }
    static void OnNTMS_AIEventQuestSelectAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventQuestSelect ntMsg = (NTMS_AIEventQuestSelect)msg;
        // Dispatches to AIQuestManager.NT_AIEventQuestClient, a different class from the one the
        // NT_AIEventQuest section uses for its identically named method.
        AIQuestManager.NT_AIEventQuestClient(ntMsg.NTS_AIEventQuestSelect);
        
    }








    //-------------------------------------------------------
    //-------------------------------------------------------
    //-------------------------------------------------------
    // NT_AIEventQuest
    public static void SendAIEventQuestServer(NTS_AIEventQuest nts)
    {
        // Host broadcast of a quest event with a fresh SequenzID.
        NTMS_AIEventQuest msg = new NTMS_AIEventQuest();
        msg.NTS_AIEventQuest = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventQuest(NTMS_AIEventQuest ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the quest event to its callback through the client's sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventQuestAction);
    }
    static void OnNTMS_AIEventQuestAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventQuest ntMsg = (NTMS_AIEventQuest)msg;
        // Goes to AIEventManager.NT_AIEventQuestClient, not to AIQuestManager like the other quest
        // sections; the two methods share a name but live in different classes.
        AIEventManager.NT_AIEventQuestClient(ntMsg.NTS_AIEventQuest);
    }

    //-------------------------------------------------------
    // NT_AIEventQuestUpdate
    public static void SendAIEventQuestUpdateServer(NTS_AIEventQuestUpdate nts)
    {
        // Broadcasts a quest update from the host to every client except the main one.
        NTMS_AIEventQuestUpdate msg = new NTMS_AIEventQuestUpdate();
        msg.NTS_AIEventQuestUpdate = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventQuestUpdate(NTMS_AIEventQuestUpdate ntMsg, NTMsgInfo msgInfo)
    {
        // Quest updates are applied only when the sequenced controller runs the callback given
        // here.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventQuestUpdateAction);
    }
    static void OnNTMS_AIEventQuestUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventQuestUpdate ntMsg = (NTMS_AIEventQuestUpdate)msg;
        // Passes the quest update payload to AIQuestManager on the client.
        AIQuestManager.NT_AIEventQuestUpdateClient(ntMsg.NTS_AIEventQuestUpdate);
    }

    //-------------------------------------------------------
    // NT_AIEventQuestCompleteState
    public static void SendAIEventQuestCompleteStateServer(NTS_AIEventQuestCompleteState nts)
    {
        // Host broadcast of a quest completion state with a new SequenzID.
        NTMS_AIEventQuestCompleteState msg = new NTMS_AIEventQuestCompleteState();
        msg.NTS_AIEventQuestCompleteState = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventQuestCompleteState(NTMS_AIEventQuestCompleteState ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the completion state to its callback via Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventQuestCompleteStateAction);
    }
    static void OnNTMS_AIEventQuestCompleteStateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventQuestCompleteState ntMsg = (NTMS_AIEventQuestCompleteState)msg;
        // Applies the completion state on the client through AIQuestManager.
        AIQuestManager.NT_AIEventQuestCompleteStateClient(ntMsg.NTS_AIEventQuestCompleteState);
    }


    //-------------------------------------------------------
    // NT_AIEventQuestComplete
    public static void SendAIEventQuestCompleteClient(NTS_AIEventQuestComplete nts)
    {
        // Client-to-host quest completion; the same payload type is reused for the host's
        // broadcast in SendAIEventQuestCompleteServer.
        NTMC_AIEventQuestComplete msg = new NTMC_AIEventQuestComplete();
        msg.NTS_AIEventQuestComplete = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// Host handler for quest completion; logs on the server side, then passes payload and
    /// message-info ID to AIQuestManager.
    /// </summary>
    public static void OnNTMC_AIEventQuestComplete(NTMC_AIEventQuestComplete ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        AIQuestManager.NT_AIEventQuestCompleteServer(ntMsg.NTS_AIEventQuestComplete, msgInfo.ID);
    }

    /// <summary>
    /// Broadcasts a quest completion from the host with a fresh SequenzID to every non-main client.
    /// </summary>
    public static void SendAIEventQuestCompleteServer(NTS_AIEventQuestComplete nts)
    {
        NTMS_AIEventQuestComplete msg = new NTMS_AIEventQuestComplete();
        msg.NTS_AIEventQuestComplete = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventQuestComplete(NTMS_AIEventQuestComplete ntMsg, NTMsgInfo msgInfo)
    {
        // Quest completion reaches AIQuestManager on a client only through the Execute callback.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventQuestCompleteAction);
    }
    static void OnNTMS_AIEventQuestCompleteAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventQuestComplete ntMsg = (NTMS_AIEventQuestComplete)msg;
        // Client-side dispatch of the completion payload after logging and casting.
        AIQuestManager.NT_AIEventQuestCompleteClient(ntMsg.NTS_AIEventQuestComplete);
    }









    //-------------------------------------------------------
    // NT_AIEventEndEvent
    public static void SendAIEventEndEventServer(NTS_AIEventEndEvent nts)
    {
        // Broadcasts the end event from the host with a new SequenzID.
        NTMS_AIEventEndEvent msg = new NTMS_AIEventEndEvent();
        msg.NTS_AIEventEndEvent = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventEndEvent(NTMS_AIEventEndEvent ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the end event to OnNTMS_AIEventEndEventAction through the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventEndEventAction);
    }
    static void OnNTMS_AIEventEndEventAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventEndEvent ntMsg = (NTMS_AIEventEndEvent)msg;
        // Passes the end event payload to AIEventManager, while the end event updates below go to
        // AIEndEventManager.
        AIEventManager.NT_AIEventEndEventClient(ntMsg.NTS_AIEventEndEvent);
    }

    //-------------------------------------------------------
    // NT_AIEventEndEventUpdate
    public static void SendAIEventEndEventUpdateClient(NTS_AIEventEndEventUpdate nts)
    {
        // Client-to-host end event update; the same payload type is broadcast back by
        // SendAIEventEndEventUpdateServer.
        NTMC_AIEventEndEventUpdate msg = new NTMC_AIEventEndEventUpdate();
        msg.NTS_AIEventEndEventUpdate = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// Host handler with no log entry; it calls AIEndEventManager's server method with the payload
    /// and the ID from the message info.
    /// </summary>
    public static void OnNTMC_AIEventEndEventUpdate(NTMC_AIEventEndEventUpdate ntMsg, NTMsgInfo msgInfo)
    {
        AIEndEventManager.NT_AIEventEndEventUpdateServer(ntMsg.NTS_AIEventEndEventUpdate, msgInfo.ID);
    }
    /// <summary>
    /// Broadcasts an end event update from the host to all clients except the main one, with a
    /// fresh SequenzID.
    /// </summary>
    public static void SendAIEventEndEventUpdateServer(NTS_AIEventEndEventUpdate nts)
    {
        NTMS_AIEventEndEventUpdate msg = new NTMS_AIEventEndEventUpdate();
        msg.NTS_AIEventEndEventUpdate = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventEndEventUpdate(NTMS_AIEventEndEventUpdate ntMsg, NTMsgInfo msgInfo)
    {
        // End event updates are applied on a client only through the callback handed to Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventEndEventUpdateAction);
    }
    static void OnNTMS_AIEventEndEventUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventEndEventUpdate ntMsg = (NTMS_AIEventEndEventUpdate)msg;
        // Dispatches the update payload to AIEndEventManager's client method after logging.
        AIEndEventManager.NT_AIEventEndEventUpdateClient(ntMsg.NTS_AIEventEndEventUpdate);
    }


    //-------------------------------------------------------
    // NT_AIEventDemoEndEventUpdate
    public static void SendAIEventDemoEndEventUpdateClient(NTS_AIEventDemoEndEventUpdate nts)
    {
        // Client-to-host demo end event update, with its own payload type separate from the
        // regular end event update.
        NTMC_AIEventDemoEndEventUpdate msg = new NTMC_AIEventDemoEndEventUpdate();
        msg.NTS_AIEventDemoEndEventUpdate = nts;
        NetworkMsgManager.SendMsgToHost(msg);
    }
    /// <summary>
    /// Host handler with no log entry; passes the demo update and message-info ID to
    /// AIEndEventManager.
    /// </summary>
    public static void OnNTMC_AIEventDemoEndEventUpdate(NTMC_AIEventDemoEndEventUpdate ntMsg, NTMsgInfo msgInfo)
    {
        AIEndEventManager.NT_AIEventDemoEndEventUpdateServer(ntMsg.NTS_AIEventDemoEndEventUpdate, msgInfo.ID);
    }
    /// <summary>
    /// Broadcasts the demo end event update to every non-main client with a new SequenzID.
    /// </summary>
    public static void SendAIEventDemoEndEventUpdateServer(NTS_AIEventDemoEndEventUpdate nts)
    {
        NTMS_AIEventDemoEndEventUpdate msg = new NTMS_AIEventDemoEndEventUpdate();
        msg.NTS_AIEventDemoEndEventUpdate = nts;
        msg.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClientsExceptMain(msg);
    }
    public static void OnNTMS_AIEventDemoEndEventUpdate(NTMS_AIEventDemoEndEventUpdate ntMsg, NTMsgInfo msgInfo)
    {
        // Defers the demo update to its action callback via the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIEventDemoEndEventUpdateAction);
    }
    static void OnNTMS_AIEventDemoEndEventUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_AIEventDemoEndEventUpdate ntMsg = (NTMS_AIEventDemoEndEventUpdate)msg;
        // Applies the demo end event update on the client through AIEndEventManager.
        AIEndEventManager.NT_AIEventDemoEndEventUpdateClient(ntMsg.NTS_AIEventDemoEndEventUpdate);
    }











}
