/*
 * Sends NPC and creature job requests between clients and the server and replays each accepted job
 * on every client. A requesting peer locks the creature's job controller with the proposed payload
 * and sends an NTMC message to the host through SendMsgToHost. The matching server handler
 * validates the payload into the shared Invalid field, creates the job on the server, broadcasts
 * an NTMS message to all clients except the main one, and answers through SendJobValid or
 * SendJobInvalid. Each NTMS router hands the message and its SequenzID to the client's sequenced
 * controller, whose Action callback unlocks the creature and rebuilds the same job. Methods ending
 * in Server skip validation and locking and only push state out, some after applying it locally.
 */
using UnityEngine;

using UnityEngine.Networking;

/// <summary>
/// As a MonoBehaviour it lives on a scene object. Apart from the three manager references, its only
/// state is the Invalid field, so each request is fully handled within a single handler call.
/// </summary>
public class NetworkNpcJobManager : MonoBehaviour {

    public NetworkMainServer NetworkMainServer = null;
    /// <summary>
    /// Every NTMS router uses this reference only for its NTSequenzedControllerGeneral, so it must
    /// be set before the first server broadcast reaches this peer.
    /// </summary>
    public NetworkMainClient NetworkMainClient = null;
    /// <summary>
    /// Every request to the host and every broadcast goes through this manager, so a null value
    /// makes any Send or server handler throw NullReferenceException.
    /// </summary>
    public NetworkMsgManager NetworkMsgManager = null;
    /// <summary>
    /// Shared scratch slot for the validators. Each NTMC handler resets it to UNKNOWN and passes it
    /// by ref, so the reason a failed check writes is the one SendJobInvalid reports. Its value
    /// only means something between that reset and the answer within the same call.
    /// </summary>
    JVF.INVALID Invalid;

    /// <summary>
    /// Must run before any Send or On method, because those read NetworkMsgManager and
    /// NetworkMainClient without checking for null.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager) {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    /// <summary>
    /// Parks the creature's job controller together with the payload it proposed, before the
    /// request leaves. The matching release comes from UnlockNTS, either when the init broadcast
    /// arrives or when the valid or invalid answer arrives. An ID that does not resolve to a
    /// Creature leaves nothing locked.
    /// </summary>
    public void LockNTS(int ntIdentityID, object nts) {
        // No lock is taken when NTSettings.IsServer() is true. On that peer the request still goes
        // to the host through the Send method that called this.
        if (NTSettings.IsServer()) return;

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntIdentityID);

        if (creature == null) return;
        Creature.TryGetCreatureJobController(creature).Lock_ISWFSV(nts);
    }

    /// <summary>
    /// Releases what LockNTS parked. It has no server check, so it also runs on the main owner's
    /// path inside SendJobValid. A client other than the main one gets both the init broadcast and
    /// the VALID answer for an accepted request, so it reaches this method twice for the same
    /// creature. An unresolved ID is ignored.
    /// </summary>
    public void UnlockNTS(int ntIdentityID) {

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntIdentityID);

        if (creature == null) return;
        Creature.TryGetCreatureJobController(creature).Unlock_ISWFSV();
    }

    /// <summary>
    /// Reports a rejected request. The server logs every rejection, naming the creature's first
    /// name or Settings.UNKNOWN. Unless the request came from the main owner connection, an
    /// NTMS_NpcJobInvalid carrying the reason is broadcast to every client except the main one, not
    /// only to the requester.
    /// </summary>
    public void SendJobInvalid(NetworkConnection networkConnection, int id, JVF.INVALID invalid) {

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(id);
        // The creature can be null when the ID itself failed validation. The ternary keeps the log
        // line from dereferencing it.
        Log.Writeln(Log.NTERR, "$Server - NJI: " + invalid.ToString() + " | " + (creature == null ? Settings.UNKNOWN : creature.CreatureControlInfo.FirstName));

        // For the main owner connection the method ends right after the log line, and nothing is
        // sent.
        if(networkConnection.connectionId == NTSettings.MAIN_OWNER_ID) return;

        // When the creature could not be resolved, -1 is sent as its ID, so receivers resolve no
        // creature and unlock nothing. Each broadcast draws its own SequenzID, which the receiving
        // client hands to its sequenced controller.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobInvalid() {
            NTS_NpcJobInvalid = new NTS_NpcJobInvalid() {
                NTIdentityID = creature == null ? -1 : creature.NTIdentity.ID,
                Invalid = invalid
            },
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    /// <summary>
    /// Confirms an accepted request. It reuses the NTMS_NpcJobInvalid message with Invalid set to
    /// VALID, so clients handle both outcomes through a single receiver path.
    /// </summary>
    public void SendJobValid(NetworkConnection networkConnection, int id) {

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(id);

        // Example: a request from the main owner connection takes this branch. Its lock is
        // released here directly, because the broadcast below skips the main client.
        if(networkConnection.connectionId == NTSettings.MAIN_OWNER_ID) {
            UnlockNTS(id);
            return;
        }

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobInvalid() {
            NTS_NpcJobInvalid = new NTS_NpcJobInvalid() {
                NTIdentityID = creature == null ? -1 : creature.NTIdentity.ID,
                Invalid = JVF.INVALID.VALID
            },
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    /// <summary>
    /// This method does not act on the message itself. The sequenced controller decides when
    /// OnNTMS_NpcJobInvalidAction runs for this SequenzID, and every other OnNTMS_ router in this
    /// class follows the same hand-off.
    /// </summary>
    public void OnNTMS_NpcJobInvalid(NTMS_NpcJobInvalid ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobInvalidAction);
    }

    /// <summary>
    /// Applies a server answer on a client. Only real rejections are logged, and the creature is
    /// unlocked for VALID and rejected results alike, so a refused job leaves it free for a new
    /// request.
    /// </summary>
    public void OnNTMS_NpcJobInvalidAction(NTMessageBase msg, NTMsgInfo msgInfo) {

        NTMS_NpcJobInvalid message = (NTMS_NpcJobInvalid)msg;

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(message.NTS_NpcJobInvalid.NTIdentityID);
        // VALID answers arrive on this same message type and are not errors, so only other values
        // are written to the error log.
        if(message.NTS_NpcJobInvalid.Invalid != JVF.INVALID.VALID)
            Log.Writeln(Log.NTERR, "$Client - NJI: " + message.NTS_NpcJobInvalid.Invalid.ToString() + " | " + (creature == null ? Settings.UNKNOWN : creature.CreatureControlInfo.FirstName));

        UnlockNTS(message.NTS_NpcJobInvalid.NTIdentityID);
    }

    /// <summary>
    /// Restarts an NPC's player command timer with the given duration after a job the player
    /// ordered. Nothing happens when isPlayerCommand is false or when the creature is not an Npc.
    /// Callers pass a duration per job: 150 for go-to, interact and melee; 720 for consume and for
    /// item transport to zones or build components; 360 for science and several craft actions; 240
    /// for most others; 20 for entertainment.
    /// </summary>
    void TryResetPlayerCommandTimerServer(Creature creature, bool isPlayerCommand, float time) {
        if(!isPlayerCommand) return;
        if(!(creature is Npc)) return;

        ((Npc)creature).NpcJobController.StartPlayerCommandTimerServer(time);
    }

    //########################################################################################################
    // CREATURE JOB ON POSITION ...
    public void SendNTMS_CreatureChangePositionServer(NTS_CreatureChangePosition nts) {
        // Server-only and broadcast only. The payload goes out as is, with no validation and no
        // lock, and this method does not apply it on the server.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureChangePosition() {
            NTS_CreatureChangePosition = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    /// <summary>
    /// Hands the message, its SequenzID and msgInfo to the sequenced controller together with the
    /// Action callback, so the timing of the action is up to that controller.
    /// </summary>
    public void OnNTMS_CreatureChangePosition(NTMS_CreatureChangePosition ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureChangePositionAction);
    }

    /// <summary>
    /// Clients apply the position change through CreatureJobOffState.ChangePositionClient. No
    /// UnlockNTS follows, because no client lock was taken for this server-initiated change.
    /// </summary>
    public void OnNTMS_CreatureChangePositionAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureChangePosition message = (NTMS_CreatureChangePosition)msg;

        CreatureJobOffState.ChangePositionClient(message.NTS_CreatureChangePosition);
    }
    
    //########################################################################################################
    // CREATURE JOB GO TO TB ...

    // JUMP ...
    // INITIALZE ...
    // INSTANT ...
    // When a creature is dropped while jumping (through tb dest change for instance)
    public void SendJobGoToTerrainBlockInstantInitServer(NTS_JobGoToTerrainBlockInstantInit nts) {
        // Broadcast only: no job is applied on the server in this method and no validation runs.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_JobGoToTerrainBlockInstantInit() {
            NTS_JobGoToTerrainBlockInstantInit = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_JobGoToTerrainBlockInstantInit(NTMS_JobGoToTerrainBlockInstantInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_JobGoToTerrainBlockInstantInitAction);
    }

    /// <summary>
    /// The creature and the terrain block are both resolved from IDs in the payload, the block from
    /// TerrainBlockAfterDestroyed, and passed together to AIF.ExecuteFallOutBedAfterDestroy.
    /// </summary>
    public void OnNTMS_JobGoToTerrainBlockInstantInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_JobGoToTerrainBlockInstantInit message = (NTMS_JobGoToTerrainBlockInstantInit)msg;

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(message.NTS_JobGoToTerrainBlockInstantInit.NTIdentityIDCreature);
        TerrainBlock tb = NTIdentityManager.GetObjectAs<TerrainBlock>(message.NTS_JobGoToTerrainBlockInstantInit.TerrainBlockAfterDestroyed);

        AIF.ExecuteFallOutBedAfterDestroy(creature, tb);
    }

    // START ...
    public void SendJobGoToTerrainBlockJumpStartServer(NTS_JobGoToTerrainBlockJumpStart nts) {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_JobGoToTerrainBlockJumpStart() {
            NTS_JobGoToTerrainBlockJumpStart = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_JobGoToTerrainBlockJumpStart(NTMS_JobGoToTerrainBlockJumpStart ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_JobGoToTerrainBlockJumpStartAction);
    }

    /// <summary>
    /// The payload carries the position type as a number. It is cast back to
    /// CreatureStaticPositionController.TYPE to choose which job class replays the jump.
    /// </summary>
    public void OnNTMS_JobGoToTerrainBlockJumpStartAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_JobGoToTerrainBlockJumpStart message = (NTMS_JobGoToTerrainBlockJumpStart)msg;

        CreatureStaticPositionController.TYPE type = (CreatureStaticPositionController.TYPE)message.NTS_JobGoToTerrainBlockJumpStart.Type;

        // Feeding and corpse-eating positions belong to CreatureJobConsume, and every other type
        // goes to CreatureJobGoToTerrainBlock. Example: EAT_CORPSE is routed to
        // CreatureJobConsume.NTJumpStart, while any type outside these three goes to
        // CreatureJobGoToTerrainBlock.NTJumpStart.
        if(type == CreatureStaticPositionController.TYPE.ANIMAL_FEEDER ||
                type == CreatureStaticPositionController.TYPE.ANIMAL_FEED_DIRECT ||
                    type == CreatureStaticPositionController.TYPE.EAT_CORPSE) {
            CreatureJobConsume.NTJumpStart(message.NTS_JobGoToTerrainBlockJumpStart);
        } else {
            CreatureJobGoToTerrainBlock.NTJumpStart(message.NTS_JobGoToTerrainBlockJumpStart);
        }
    }



    // FINISH ...
    public void SendJobGoToTerrainBlockJumpFinishServer(NTS_JobGoToTerrainBlockJumpFinish nts) {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_JobGoToTerrainBlockJumpFinish() {
            NTS_JobGoToTerrainBlockJumpFinish = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_JobGoToTerrainBlockJumpFinish(NTMS_JobGoToTerrainBlockJumpFinish ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_JobGoToTerrainBlockJumpFinishAction);
    }

    public void OnNTMS_JobGoToTerrainBlockJumpFinishAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_JobGoToTerrainBlockJumpFinish message = (NTMS_JobGoToTerrainBlockJumpFinish)msg;

        CreatureStaticPositionController.TYPE type = (CreatureStaticPositionController.TYPE)message.NTS_JobGoToTerrainBlockJumpFinish.Type;

        // Uses the same three types as the jump start, so a jump that started under
        // CreatureJobConsume also finishes there. Changing one list without the other would send
        // the start and the finish of one jump to different classes.
        if(type == CreatureStaticPositionController.TYPE.ANIMAL_FEEDER ||
                type == CreatureStaticPositionController.TYPE.ANIMAL_FEED_DIRECT ||
                    type == CreatureStaticPositionController.TYPE.EAT_CORPSE) {
            CreatureJobConsume.NTJumpFinish(message.NTS_JobGoToTerrainBlockJumpFinish);
        } else {
            CreatureJobGoToTerrainBlock.NTJumpFinish(message.NTS_JobGoToTerrainBlockJumpFinish);
        }
    }

    // STAY ...
    public void SendJobGoToTerrainBlockJumpStayServer(NTS_JobGoToTerrainBlockJumpStay nts) {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_JobGoToTerrainBlockJumpStay() {
            NTS_JobGoToTerrainBlockJumpStay = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_JobGoToTerrainBlockJumpStay(NTMS_JobGoToTerrainBlockJumpStay ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_JobGoToTerrainBlockJumpStayAction);
    }

    /// <summary>
    /// Unlike start and finish, stay has no type split and always goes to
    /// CreatureJobGoToTerrainBlock.NTJumpStay.
    /// </summary>
    public void OnNTMS_JobGoToTerrainBlockJumpStayAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_JobGoToTerrainBlockJumpStay message = (NTMS_JobGoToTerrainBlockJumpStay)msg;

        CreatureJobGoToTerrainBlock.NTJumpStay(message.NTS_JobGoToTerrainBlockJumpStay);
    }

    //########################################################################################################
    // NORMAL ...
    public void OnNTMC_CreatureJobGoToTerrainBlockInit(NTMC_CreatureJobGoToTerrainBlockInit ntMsg, NTMsgInfo msgInfo) {
        // Server side of a go-to-terrain-block request. The trust action type chooses the
        // validator. A normal command jump is only checked and answered. Any other type is
        // checked, created on the server and broadcast, then answered, followed by the flee check
        // and the player command timer.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        AITameManager.TRUST_ACTION_TYPE type = (AITameManager.TRUST_ACTION_TYPE)ntMsg.NTS_CreatureJobGoToTerrainBlockInit.TrustActionType;

        // For COMMAND_NORMAL_JUMP the server creates no job and broadcasts no init message. The
        // requester only gets the valid or invalid answer, and neither the flee check nor the
        // timer reset runs.
        if(type == AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL_JUMP) {
            // The payload is passed by ref, so any change the jump validator makes to it stays in
            // the message.
            if(!CreatureJobGoToTerrainBlock.CheckNTSValidServerJump(ref ntMsg.NTS_CreatureJobGoToTerrainBlockInit, ref Invalid, msgInfo.ID)) {
                SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_CreatureJobGoToTerrainBlockInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
                return;
            }
            // The lookup comes only after validation has passed, and the dereference on the next
            // line depends on that.
            Creature cJF = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_CreatureJobGoToTerrainBlockInit.NTS_NpcJobNpcInit.NTIdentityID);
            SendJobValid(msgInfo.NetworkConnection, cJF.NTIdentity.ID);
            return;
        } 

        // All other trust action types use the general validator, which can also rewrite the
        // payload by ref before it is created and broadcast below.
        if(!CreatureJobGoToTerrainBlock.CheckNTSValidServer(ref ntMsg.NTS_CreatureJobGoToTerrainBlockInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_CreatureJobGoToTerrainBlockInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature cJ = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_CreatureJobGoToTerrainBlockInit.NTS_NpcJobNpcInit.NTIdentityID);
        // The server creates the job with the real IsPlayerCommand flag. Clients later rebuild it
        // with false in its place.
        CreatureJobGoToTerrainBlock.CreateFromNTS(ntMsg.NTS_CreatureJobGoToTerrainBlockInit, ntMsg.IsPlayerCommand);

        // Broadcast before the answer, so the init message draws its SequenzID before the VALID
        // answer does.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_JobGoToTerrainBlockInit() {
            NTS_CreatureJobGoToTerrainBlockInit = ntMsg.NTS_CreatureJobGoToTerrainBlockInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        // SendJobValid receives the creature's NTIdentity.ID and resolves the creature again
        // inside.
        SendJobValid(msgInfo.NetworkConnection, cJ.NTIdentity.ID);

        // Runs after the answer for every go-to job created here, whether or not the player
        // ordered it.
        AIAT.AGTryCheckFleeActionServer(cJ);

        // 150 is the go-to duration. It takes effect only for an Npc on a player command.
        TryResetPlayerCommandTimerServer(cJ, ntMsg.IsPlayerCommand, 150f);
    }

    /// <summary>
    /// Client-side entry point for go-to requests. Because the lock is taken before sending, it is
    /// already in place whenever the answer or the init broadcast comes back. isPlayerCommand
    /// defaults to false when callers leave it out.
    /// </summary>
    public void SendJobGoToTerrainBlock(NTS_CreatureJobGoToTerrainBlockInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_CreatureJobGoToTerrainBlockInit() {
            NTS_CreatureJobGoToTerrainBlockInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    /// <summary>
    /// Only the init broadcast carries a job. The VALID answer for the same request arrives
    /// separately through OnNTMS_NpcJobInvalid.
    /// </summary>
    public void OnNTMS_JobGoToTerrainBlockInit(NTMS_JobGoToTerrainBlockInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_JobGoToTerrainBlockInitAction);
    }

    /// <summary>
    /// Releases this creature's pending lock before rebuilding the job, and always passes false as
    /// the player command flag, whatever the requester sent.
    /// </summary>
    public void OnNTMS_JobGoToTerrainBlockInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_JobGoToTerrainBlockInit message = (NTMS_JobGoToTerrainBlockInit)msg;
        UnlockNTS(message.NTS_CreatureJobGoToTerrainBlockInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobGoToTerrainBlock.CreateFromNTS(message.NTS_CreatureJobGoToTerrainBlockInit, false);
    }

    //########################################################################################################
    // ANIMAL UPDATE
    public void SendCreatureJobGoToTerrainBlockAnimalTotalInitServer(NTS_CreatureJobGoToTerrainBlockAnimalTotalInit nts) {
        // Server-only animal path with no validation, lock or answer. The job is built on the
        // server from the payload first, and only then is the same payload broadcast.
        Log.Writeln(Log.NTWORK, "$Server got Msg: Animal Update");
        CreatureJobGoToTerrainBlock.CreateFromAnimalNTS(nts);
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobGoToTerrainBlockAnimalTotalInit() {
            NTS_CreatureJobGoToTerrainBlockAnimalTotalInit = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_CreatureJobGoToTerrainBlockAnimalTotalInit(NTMS_CreatureJobGoToTerrainBlockAnimalTotalInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobGoToTerrainBlockAnimalTotalInitAction);
    }

    public void OnNTMS_CreatureJobGoToTerrainBlockAnimalTotalInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        Log.Writeln(Log.NTWORK, "$Client got Msg: Animal Update");
        NTMS_CreatureJobGoToTerrainBlockAnimalTotalInit message = (NTMS_CreatureJobGoToTerrainBlockAnimalTotalInit)msg;
        // Clients run the same CreateFromAnimalNTS on the identical payload the server used.
        CreatureJobGoToTerrainBlock.CreateFromAnimalNTS(message.NTS_CreatureJobGoToTerrainBlockAnimalTotalInit);
    }

    //########################################################################################################
    // ANIMAL UPDATE STAY CONVERT ...
    public void SendCreatureJobStayAnimalConvertTotalInitServer(NTS_CreatureJobStayAnimalConvertTotalInit nts) {
        // Same pattern as the animal update, applied to CreatureJobStay: the server converts the
        // job locally first, then broadcasts the payload.
        Log.Writeln(Log.NTWORK, "$Server got Msg: Animal Sleep Convert Update");
        CreatureJobStay.CreateFromAnimalConvertNTS(nts);
        
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobStayAnimalConvertTotalInit() {
            NTS_CreatureJobStayAnimalConvertTotalInit = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_CreatureJobStayAnimalConvertTotalInit(NTMS_CreatureJobStayAnimalConvertTotalInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobStayAnimalConvertTotalInitAction);
    }

    public void OnNTMS_CreatureJobStayAnimalConvertTotalInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        Log.Writeln(Log.NTWORK, "$Client got Msg: Animal Update");
        NTMS_CreatureJobStayAnimalConvertTotalInit message = (NTMS_CreatureJobStayAnimalConvertTotalInit)msg;
        CreatureJobStay.CreateFromAnimalConvertNTS(message.NTS_CreatureJobStayAnimalConvertTotalInit);
    }

    //########################################################################################################
    // CREATURE JOB OFF STATE ...
    public void SendCreatureJobOffStateInitServer(NTS_CreatureJobOffStateInit nts) {
        // Broadcast only: the server side of the off-state job is not created in this method.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobOffStateInit() {
            NTS_CreatureJobOffStateInit = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_CreatureJobOffStateInit(NTMS_CreatureJobOffStateInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobOffStateInitAction);
    }

    public void OnNTMS_CreatureJobOffStateInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureJobOffStateInit message = (NTMS_CreatureJobOffStateInit)msg;

        // Clients create the off-state job straight from the payload. No UnlockNTS is called,
        // because this job never went through LockNTS.
        CreatureJobOffState.CreateFromNTS(message.NTS_CreatureJobOffStateInit);
    }

    //########################################################################################################
    // CREATURE JOB STAY ...
    public void OnNTMC_CreatureJobStayInit(NTMC_CreatureJobStayInit ntMsg, NTMsgInfo msgInfo) {
        // Stay requests carry no player command flag. After validation, creation, broadcast and
        // the answer, no timer is reset.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!CreatureJobStay.CheckNTSValidServer(ref ntMsg.NTS_CreatureJobStayInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_CreatureJobStayInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature cJ = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_CreatureJobStayInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobStay.CreateFromNTS(ntMsg.NTS_CreatureJobStayInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobStayInit() {
            NTS_CreatureJobStayInit = ntMsg.NTS_CreatureJobStayInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, cJ.NTIdentity.ID);
    }

    /// <summary>
    /// Same lock-then-send order as the other requests, but the message has no IsPlayerCommand
    /// field.
    /// </summary>
    public void SendCreatureJobStayInit(NTS_CreatureJobStayInit nts) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_CreatureJobStayInit() {
            NTS_CreatureJobStayInit = nts
        }, 0);
    }

    public void OnNTMS_CreatureJobStayInit(NTMS_CreatureJobStayInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobStayInitAction);
    }

    public void OnNTMS_CreatureJobStayInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureJobStayInit message = (NTMS_CreatureJobStayInit)msg;
        // Unlocks the creature first, then rebuilds the stay job from the broadcast payload.
        UnlockNTS(message.NTS_CreatureJobStayInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobStay.CreateFromNTS(message.NTS_CreatureJobStayInit);
    }

    //########################################################################################################
    // CONSUME ...
    public void OnNTMC_CreatureJobConsumeInit(NTMC_CreatureJobConsumeInit ntMsg, NTMsgInfo msgInfo) {
        // Consume has one extra exit after validation: a static command is answered as valid and
        // its timer is reset, but no job is created and no init message is broadcast.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!CreatureJobConsume.CheckNTSValidServer(ref ntMsg.NTS_CreatureJobConsumeInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTIdentityID);

        // Example: when CheckIfStaticCommand returns true for this payload and flag, the requester
        // gets VALID and, for an Npc on a player command, a 720 timer, but no consume job is
        // created on the server or on any client.
        if(CreatureJobConsume.CheckIfStaticCommand(ntMsg.NTS_CreatureJobConsumeInit, ntMsg.IsPlayerCommand)) {
            SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 720);
            return;
        }

        // Requests that are not static are created on the server first, then broadcast and
        // answered. Both branches reset the timer with the same 720.
        CreatureJobConsume.CreateFromNTS(ntMsg.NTS_CreatureJobConsumeInit);

        // The consume payload goes into the server-to-client message field named
        // NTS_CreatureJobEatInit, and the client action reads that same field.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobConsumeInit() {
            NTS_CreatureJobEatInit = ntMsg.NTS_CreatureJobConsumeInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 720);
    }

    /// <summary>
    /// Locks with the consume payload before asking the host. isPlayerCommand defaults to false
    /// when callers leave it out.
    /// </summary>
    public void SendCreatureJobConsumeInit(NTS_CreatureJobConsumeInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_CreatureJobConsumeInit() {
            NTS_CreatureJobConsumeInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    /// <summary>
    /// Arrives only for consume requests that were not static, since static ones are answered
    /// without an init broadcast.
    /// </summary>
    public void OnNTMS_CreatureJobConsumeInit(NTMS_CreatureJobConsumeInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobConsumeInitAction);
    }

    public void OnNTMS_CreatureJobConsumeInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureJobConsumeInit message = (NTMS_CreatureJobConsumeInit)msg;
        UnlockNTS(message.NTS_CreatureJobEatInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobConsume.CreateFromNTS(message.NTS_CreatureJobEatInit);
    }

    //########################################################################################################
    // CREATURE JOB INTERACT ...
    public void OnNTMC_CreatureJobInteractInit(NTMC_CreatureJobInteractInit ntMsg, NTMsgInfo msgInfo) {
        // Interact follows the general request order and resets a 150 timer after the answer, the
        // same duration as go-to and melee.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!CreatureJobInteract.CheckNTSValidServer(ref ntMsg.NTS_CreatureJobInteractInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_CreatureJobInteractInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature cJ = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_CreatureJobInteractInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobInteract.CreateFromNTS(ntMsg.NTS_CreatureJobInteractInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobInteractInit() {
            NTS_CreatureJobInteractInit = ntMsg.NTS_CreatureJobInteractInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, cJ.NTIdentity.ID);

        TryResetPlayerCommandTimerServer(cJ, ntMsg.IsPlayerCommand, 150f);
    }

    public void SendCreatureJobInteractInit(NTS_CreatureJobInteractInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_CreatureJobInteractInit() {
            NTS_CreatureJobInteractInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_CreatureJobInteractInit(NTMS_CreatureJobInteractInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobInteractInitAction);
    }

    public void OnNTMS_CreatureJobInteractInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureJobInteractInit message = (NTMS_CreatureJobInteractInit)msg;
        UnlockNTS(message.NTS_CreatureJobInteractInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobInteract.CreateFromNTS(message.NTS_CreatureJobInteractInit);
    }

    //########################################################################################################
    // CREATURE JOB BREAKUP AND NEW PATH ...
    public void SendCreatureJobBreakUpAndPathInit(NTS_CreatureJobBreakUpAndPathInit nts) {
        // Server-only. The go-to job is rebuilt from the break-up payload, then every listed
        // creature's path is reset, and only then is the payload broadcast. Clients replay the
        // same two steps in the same order.
        Log.Writeln(Log.NTWORK, "$Server got Msg: BreakUp & Path");
        CreatureJobGoToTerrainBlock.CreateFromBreakUpNTS(nts);
        ResetPaths(nts);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobBreakUpAndPathInit() {
            NTS_CreatureJobBreakUpAndPathInit = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_CreatureJobBreakUpAndPathInit(NTMS_CreatureJobBreakUpAndPathInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobBreakUpAndPathInitAction);
    }

    public void OnNTMS_CreatureJobBreakUpAndPathInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        Log.Writeln(Log.NTWORK, "$Client got Msg: BreakUp & Path");
        NTMS_CreatureJobBreakUpAndPathInit message = (NTMS_CreatureJobBreakUpAndPathInit)msg;
        // Clients call CreateFromBreakUpNTS and then ResetPaths, in the order the server used.
        CreatureJobGoToTerrainBlock.CreateFromBreakUpNTS(message.NTS_CreatureJobBreakUpAndPathInit);
        ResetPaths(message.NTS_CreatureJobBreakUpAndPathInit);
    }

    /// <summary>
    /// Walks NTS_CreatureJobPathReset in order. Each entry is wrapped as the NTS_NpcJobNpcInit of a
    /// new NTS_NpcJobRecalculatePath and handed to that creature's job controller. An empty array
    /// resets nothing. Example: entries for IDs 5 and 9 produce two ResetPathFromNTS calls, the one
    /// for 5 first.
    /// </summary>
    void ResetPaths(NTS_CreatureJobBreakUpAndPathInit nts) {

        for(int i = 0; i < nts.NTS_CreatureJobPathReset.Length; i++) {
            // Each creature is resolved by the ID stored in its own entry, not by the break-up
            // job's creature.
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_CreatureJobPathReset[i].NTIdentityID);
            Creature.TryGetCreatureJobController(creature).ResetPathFromNTS(new NTS_NpcJobRecalculatePath() { NTS_NpcJobNpcInit = nts.NTS_CreatureJobPathReset[i]});
        }
    }

    //########################################################################################################
    // EQUIP ...

    public void OnNTMC_NpcJobEquipInit(NTMC_NpcJobEquipInit ntMsg, NTMsgInfo msgInfo) {
        // Equip resolves its subject as Npc rather than Creature and resets no timer, since the
        // request has no player command flag.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobEquip.CheckNTSValidServer(ref ntMsg.NTS_NpcJobEquipInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobEquipInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        // Resolved only after validation has accepted the ID. npc.NTIdentity is then read for the
        // answer.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobEquipInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobEquip.CreateFromNTS(ntMsg.NTS_NpcJobEquipInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobEquipInit() {
            NTS_NpcJobEquipInit = ntMsg.NTS_NpcJobEquipInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
    }

    public void SendNpcJobEquipInit(NTS_NpcJobEquipInit nts) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobEquipInit() {
            NTS_NpcJobEquipInit = nts
        }, 0);
    }

    public void OnNTMS_NpcJobEquipInit(NTMS_NpcJobEquipInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobEquipInitAction);
    }

    public void OnNTMS_NpcJobEquipInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobEquipInit message = (NTMS_NpcJobEquipInit)msg;
        UnlockNTS(message.NTS_NpcJobEquipInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobEquip.CreateFromNTS(message.NTS_NpcJobEquipInit);
    }

    //########################################################################################################
    // MAKE SCIENCE ...
    public void OnNTMC_NpcJobMakeScienceInit(NTMC_NpcJobMakeScienceInit ntMsg, NTMsgInfo msgInfo) {
        // Science follows the general request order and resets a 360 timer when an Npc acts on a
        // player command.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobMakeScience.CheckNTSValidServer(ref ntMsg.NTS_NpcJobMakeScienceInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobMakeScienceInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobMakeScienceInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobMakeScience.CreateFromNTS(ntMsg.NTS_NpcJobMakeScienceInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobMakeScienceInit() {
            NTS_NpcJobMakeScienceInit = ntMsg.NTS_NpcJobMakeScienceInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 360f);
    }

    public void SendNpcJobMakeScienceInit(NTS_NpcJobMakeScienceInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobMakeScienceInit() {
            NTS_NpcJobMakeScienceInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobMakeScienceInit(NTMS_NpcJobMakeScienceInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobMakeScienceInitAction);
    }

    public void OnNTMS_NpcJobMakeScienceInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobMakeScienceInit message = (NTMS_NpcJobMakeScienceInit)msg;
        UnlockNTS(message.NTS_NpcJobMakeScienceInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobMakeScience.CreateFromNTS(message.NTS_NpcJobMakeScienceInit);
    }

    //########################################################################################################
    // TRANSPORT ...
    public void OnNTMC_NpcJobTransportItemToZoneInit(NTMC_NpcJobTransportItemToZoneInit ntMsg, NTMsgInfo msgInfo) {
        // Transport to a zone uses the 720 duration, the same as consume and item transport to a
        // build component.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobTransportItemToZone.CheckNTSValidServer(ref ntMsg.NTS_NpcJobTransportItemToZoneInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobTransportItemToZoneInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobTransportItemToZoneInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemToZone.CreateFromNTS(ntMsg.NTS_NpcJobTransportItemToZoneInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobTransportItemToZoneInit() {
            NTS_NpcJobTransportItemToZoneInit = ntMsg.NTS_NpcJobTransportItemToZoneInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 720);
    }

    /// <summary>
    /// The name has no Init suffix, but it sends the NTMC_NpcJobTransportItemToZoneInit that
    /// OnNTMC_NpcJobTransportItemToZoneInit validates.
    /// </summary>
    public void SendNpcJobTransportItemToZone(NTS_NpcJobTransportItemToZoneInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobTransportItemToZoneInit() {
            NTS_NpcJobTransportItemToZoneInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobTransportItemToZoneInit(NTMS_NpcJobTransportItemToZoneInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobTransportItemToZoneInitAction);
    }

    public void OnNTMS_NpcJobTransportItemToZoneInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobTransportItemToZoneInit message = (NTMS_NpcJobTransportItemToZoneInit)msg;
        UnlockNTS(message.NTS_NpcJobTransportItemToZoneInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemToZone.CreateFromNTS(message.NTS_NpcJobTransportItemToZoneInit);
    }

    //########################################################################################################
    // FUEL TRANSPORT ...
    public void OnNTMC_NpcJobTransportFuelToBuildComponentInit(NTMC_NpcJobTransportFuelToBuildComponentInit ntMsg, NTMsgInfo msgInfo) {
        // Fuel transport resets a 240 timer. On both message types its payload field is
        // NpcJobTransportFuelToBuildComponentInit, without the NTS_ prefix the other requests use.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobTransportFuelToBuildComponent.CheckNTSValidServer(ref ntMsg.NpcJobTransportFuelToBuildComponentInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NpcJobTransportFuelToBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NpcJobTransportFuelToBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportFuelToBuildComponent.CreateFromNTS(ntMsg.NpcJobTransportFuelToBuildComponentInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobTransportFuelToBuildComponentInit() {
            NpcJobTransportFuelToBuildComponentInit = ntMsg.NpcJobTransportFuelToBuildComponentInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 240f);
    }

    public void SendNpcJobTransportFuelToBuildComponent(NTS_NpcJobTransportFuelToBuildComponentInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobTransportFuelToBuildComponentInit() {
            NpcJobTransportFuelToBuildComponentInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobTransportFuelToBuildComponentInit(NTMS_NpcJobTransportFuelToBuildComponentInit ntMsg, NTMsgInfo msgInfo) {
        // The router and the action share one name as overloads. Execute receives the overload
        // that takes NTMessageBase, the shape every other Action callback here has, so it does not
        // call this router again.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobTransportFuelToBuildComponentInit);
    }

    /// <summary>
    /// The action overload: it unlocks the creature and rebuilds the fuel transport job from the
    /// broadcast payload.
    /// </summary>
    public void OnNTMS_NpcJobTransportFuelToBuildComponentInit(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobTransportFuelToBuildComponentInit message = (NTMS_NpcJobTransportFuelToBuildComponentInit)msg;
        UnlockNTS(message.NpcJobTransportFuelToBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportFuelToBuildComponent.CreateFromNTS(message.NpcJobTransportFuelToBuildComponentInit);
    }

    //########################################################################################################
    // ITEM BUILD TRANSPORT ...
    public void OnNTMC_NpcJobTransportItemToBuildComponentInit(NTMC_NpcJobTransportItemToBuildComponentInit ntMsg, NTMsgInfo msgInfo) {
        // Item transport to a build component resets a 720 timer, matching the zone transport.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobTransportItemToBuildComponent.CheckNTSValidServer(ref ntMsg.NTS_NpcJobTransportItemToBuildComponentInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobTransportItemToBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobTransportItemToBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemToBuildComponent.CreateFromNTS(ntMsg.NTS_NpcJobTransportItemToBuildComponentInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobTransportItemToBuildComponentInit() {
            NTS_NpcJobTransportItemToBuildComponentInit = ntMsg.NTS_NpcJobTransportItemToBuildComponentInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 720f);
    }

    public void SendNpcJobTransportItemToBuildComponent(NTS_NpcJobTransportItemToBuildComponentInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobTransportItemToBuildComponentInit() {
            NTS_NpcJobTransportItemToBuildComponentInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobTransportItemToBuildComponentInit(NTMS_NpcJobTransportItemToBuildComponentInit ntMsg, NTMsgInfo msgInfo) {
        // Same overload pairing as the fuel transport: Execute gets the NTMessageBase overload
        // declared below.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobTransportItemToBuildComponentInit);
    }

    public void OnNTMS_NpcJobTransportItemToBuildComponentInit(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobTransportItemToBuildComponentInit message = (NTMS_NpcJobTransportItemToBuildComponentInit)msg;
        UnlockNTS(message.NTS_NpcJobTransportItemToBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemToBuildComponent.CreateFromNTS(message.NTS_NpcJobTransportItemToBuildComponentInit);
    }

    //########################################################################################################
    // BUILD ACTION ...
    public void OnNTMC_NpcJobCraftInit(NTMC_NpcJobCraftInit ntMsg, NTMsgInfo msgInfo) {
        // Craft messages are validated and built through NpcJobBuildComponentAction. After the
        // answer, the action type read from the payload chooses the timer duration, and types not
        // listed in the chain below get no reset.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobBuildComponentAction.CheckNTSValidServer(ref ntMsg.NTS_NpcJobCraftInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobCraftInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_NpcJobCraftInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBuildComponentAction.CreateFromNTS(ntMsg.NTS_NpcJobCraftInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobCraftInit() {
            NTS_NpcJobCraftInit = ntMsg.NTS_NpcJobCraftInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);

        // The type is stored as a number and cast back to NpcJobBuildComponentAction.TYPE. It is
        // read after CheckNTSValidServer, so a value the validator rewrote by ref is the one used.
        NpcJobBuildComponentAction.TYPE actionType = (NpcJobBuildComponentAction.TYPE)ntMsg.NTS_NpcJobCraftInit.Type;
        // Example: an Npc carrying out CHANGE_CLOTHES on a player command gets 360, LOOT also gets
        // 360, ENTERTAINMENT only 20, and CUT_TREE, MINE_BLOCK, REPAIR and the other listed types
        // 240.
        if(
            actionType == NpcJobBuildComponentAction.TYPE.CHANGE_STATE ||
            actionType == NpcJobBuildComponentAction.TYPE.CHANGE_CLOTHES ||
            actionType == NpcJobBuildComponentAction.TYPE.POWER_ON_OFF ||
            actionType == NpcJobBuildComponentAction.TYPE.MAKE_RADIOCALL ||
            actionType == NpcJobBuildComponentAction.TYPE.CHANGE_CLOTHES_PRISON ||
            actionType == NpcJobBuildComponentAction.TYPE.FIRE_EXTINGUISH ||
            actionType == NpcJobBuildComponentAction.TYPE.CLEAN_GROUND
        ) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 360f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.CUT_TREE) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.MINE_BLOCK) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.BUTCHER_STATIC) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.DESTROY_BUILDCOMPONENT) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.GRAVE) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.PREPARE) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.RESOURCE_BURN) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.ENTERTAINMENT) {
            // Entertainment gets the shortest duration passed anywhere in this class.
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 20f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.EQUIP) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.LOOT) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 360f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.REPAIR) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        } else if (actionType == NpcJobBuildComponentAction.TYPE.SPACE_PROGRAM_BUILD) {
            TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
        }
    }

    /// <summary>
    /// The build component action payload is sent inside an NTMC_NpcJobCraftInit, the message
    /// OnNTMC_NpcJobCraftInit validates.
    /// </summary>
    public void SendNpcJobBuildComponentAction(NTS_NpcJobBuildComponentActionInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobCraftInit() {
            NTS_NpcJobCraftInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobCraftInit(NTMS_NpcJobCraftInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobCraftInitAction);
    }

    public void OnNTMS_NpcJobCraftInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobCraftInit message = (NTMS_NpcJobCraftInit)msg;
        UnlockNTS(message.NTS_NpcJobCraftInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBuildComponentAction.CreateFromNTS(message.NTS_NpcJobCraftInit);
    }

    //########################################################################################################
    // MEDICATE ...
    public void OnNTMC_NpcJobMedicateInit(NTMC_NpcJobMedicateInit ntMsg, NTMsgInfo msgInfo) {
        // Medicate has no player command flag, so no timer follows the answer. Its subject is
        // resolved as Npc.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobMedicate.CheckNTSValidServer(ref ntMsg.NTS_NpcJobMedicateInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobMedicateInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobMedicateInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobMedicate.CreateFromNTS(ntMsg.NTS_NpcJobMedicateInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobMedicateInit() {
            NTS_NpcJobMedicateInit = ntMsg.NTS_NpcJobMedicateInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
    }

    public void SendNpcJobMedicateInit(NTS_NpcJobMedicateInit nts) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobMedicateInit() {
            NTS_NpcJobMedicateInit = nts
        }, 0);
    }

    public void OnNTMS_NpcJobMedicateInit(NTMS_NpcJobMedicateInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobMedicateInitAction);
    }

    public void OnNTMS_NpcJobMedicateInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobMedicateInit message = (NTMS_NpcJobMedicateInit)msg;
        UnlockNTS(message.NTS_NpcJobMedicateInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobMedicate.CreateFromNTS(message.NTS_NpcJobMedicateInit);
    }

    //########################################################################################################
    // TRANSPORT FROM BUILD COMPONENT
    public void OnNTMC_NpcJobTransportItemFromBuildComponentInit(NTMC_NpcJobTransportItemFromBuildComponentInit ntMsg, NTMsgInfo msgInfo) {
        // Transport from a build component follows the validate, create, broadcast, answer order
        // and then resets a 240 timer.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobTransportItemFromBuildComponent.CheckNTSValidServer(ref ntMsg.NTS_NpcJobTransportItemFromBuildComponentInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobTransportItemFromBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobTransportItemFromBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemFromBuildComponent.CreateFromNTS(ntMsg.NTS_NpcJobTransportItemFromBuildComponentInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobTransportItemFromBuildComponentInit() {
            NTS_NpcJobTransportItemFromBuildComponentInit = ntMsg.NTS_NpcJobTransportItemFromBuildComponentInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 240f);
    }

    public void SendNpcJobTransportItemFromBuildComponent(NTS_NpcJobTransportItemFromBuildComponentInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobTransportItemFromBuildComponentInit() {
            NTS_NpcJobTransportItemFromBuildComponentInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobTransportItemFromBuildComponentInit(NTMS_NpcJobTransportItemFromBuildComponentInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobTransportItemFromBuildComponentInitAction);
    }

    public void OnNTMS_NpcJobTransportItemFromBuildComponentInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobTransportItemFromBuildComponentInit message = (NTMS_NpcJobTransportItemFromBuildComponentInit)msg;
        UnlockNTS(message.NTS_NpcJobTransportItemFromBuildComponentInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemFromBuildComponent.CreateFromNTS(message.NTS_NpcJobTransportItemFromBuildComponentInit);
    }

    //########################################################################################################
    // TERRAIN PLANT PREPARE ...
    public void OnNTMC_NpcJobTerrainPlantPrepareInit(NTMC_NpcJobTerrainPlantPrepareInit ntMsg, NTMsgInfo msgInfo) {
        // Planting preparation resets a 240 timer after the answer, the same as harvest below.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobTerrainPlantPrepare.CheckNTSValidServer(ref ntMsg.NTS_NpcJobTerrainPlantPrepareInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobTerrainPlantPrepareInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobTerrainPlantPrepareInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTerrainPlantPrepare.CreateFromNTS(ntMsg.NTS_NpcJobTerrainPlantPrepareInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobTerrainPlantPrepareInit() {
            NTS_NpcJobTerrainPlantPrepareInit = ntMsg.NTS_NpcJobTerrainPlantPrepareInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 240f);
    }

    public void SendNpcJobTerrainPlantPrepare(NTS_NpcJobTerrainPlantPrepareInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobTerrainPlantPrepareInit() {
            NTS_NpcJobTerrainPlantPrepareInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobTerrainPlantPrepareInit(NTMS_NpcJobTerrainPlantPrepareInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobTerrainPlantPrepareInitAction);
    }

    public void OnNTMS_NpcJobTerrainPlantPrepareInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobTerrainPlantPrepareInit message = (NTMS_NpcJobTerrainPlantPrepareInit)msg;
        UnlockNTS(message.NTS_NpcJobTerrainPlantPrepareInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTerrainPlantPrepare.CreateFromNTS(message.NTS_NpcJobTerrainPlantPrepareInit);
    }

    //########################################################################################################
    // TERRAIN PLANT HARVEST ...
    public void OnNTMC_NpcJobTerrainPlantHarvestInit(NTMC_NpcJobTerrainPlantHarvestInit ntMsg, NTMsgInfo msgInfo) {
        // Harvest mirrors preparation: the subject is resolved as Npc, and a 240 timer follows the
        // answer.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobTerrainPlantHarvest.CheckNTSValidServer(ref ntMsg.NTS_NpcJobTerrainPlantHarvestInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobTerrainPlantHarvestInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobTerrainPlantHarvestInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTerrainPlantHarvest.CreateFromNTS(ntMsg.NTS_NpcJobTerrainPlantHarvestInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobTerrainPlantHarvestInit() {
            NTS_NpcJobTerrainPlantHarvestInit = ntMsg.NTS_NpcJobTerrainPlantHarvestInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 240f);
    }

    public void SendNpcJobTerrainPlantHarvest(NTS_NpcJobTerrainPlantHarvestInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobTerrainPlantHarvestInit() {
            NTS_NpcJobTerrainPlantHarvestInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobTerrainPlantHarvestInit(NTMS_NpcJobTerrainPlantHarvestInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobTerrainPlantHarvestInitAction);
    }

    public void OnNTMS_NpcJobTerrainPlantHarvestInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobTerrainPlantHarvestInit message = (NTMS_NpcJobTerrainPlantHarvestInit)msg;
        UnlockNTS(message.NTS_NpcJobTerrainPlantHarvestInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTerrainPlantHarvest.CreateFromNTS(message.NTS_NpcJobTerrainPlantHarvestInit);
    }

    //########################################################################################################
    // TRANSPORT TO BUILD COMPONENT PRE ...
    public void OnNTMC_NpcJobTransportItemToBuildComponentPreInit(NTMC_NpcJobTransportItemToBuildComponentPreInit ntMsg, NTMsgInfo msgInfo) {
        // The validator and job class are NpcJobTransportItemToBuildComponentsPre, in plural,
        // while the messages and payload use the singular name.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobTransportItemToBuildComponentsPre.CheckNTSValidServer(ref ntMsg.NTS_NpcJobTransportItemToBuildComponentPreInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobTransportItemToBuildComponentPreInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobTransportItemToBuildComponentPreInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemToBuildComponentsPre.CreateFromNTS(ntMsg.NTS_NpcJobTransportItemToBuildComponentPreInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobTransportItemToBuildComponentPreInit() {
            NTS_NpcJobTransportItemToBuildComponentPreInit = ntMsg.NTS_NpcJobTransportItemToBuildComponentPreInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 240f);
    }

    public void SendNpcJobTransportItemToBuildComponentPreInit(NTS_NpcJobTransportItemToBuildComponentPreInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobTransportItemToBuildComponentPreInit() {
            NTS_NpcJobTransportItemToBuildComponentPreInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobTransportItemToBuildComponentPreInit(NTMS_NpcJobTransportItemToBuildComponentPreInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobTransportItemToBuildComponentPreInitAction);
    }

    public void OnNTMS_NpcJobTransportItemToBuildComponentPreInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobTransportItemToBuildComponentPreInit message = (NTMS_NpcJobTransportItemToBuildComponentPreInit)msg;
        UnlockNTS(message.NTS_NpcJobTransportItemToBuildComponentPreInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobTransportItemToBuildComponentsPre.CreateFromNTS(message.NTS_NpcJobTransportItemToBuildComponentPreInit);
    }

    //########################################################################################################
    // BUILD CLEAR ...
    public void OnNTMC_NpcJobBuildClearItemsInit(NTMC_NpcJobBuildClearItemsInit ntMsg, NTMsgInfo msgInfo) {
        // Clearing items from a build site resets a 240 timer after the answer.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobBuildClearItems.CheckNTSValidServer(ref ntMsg.NTS_NpcJobBuildClearItemsInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobBuildClearItemsInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobBuildClearItemsInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBuildClearItems.CreateFromNTS(ntMsg.NTS_NpcJobBuildClearItemsInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobBuildClearItemsInit() {
            NTS_NpcJobBuildClearItemsInit = ntMsg.NTS_NpcJobBuildClearItemsInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(npc, ntMsg.IsPlayerCommand, 240f);
    }

    public void SendNpcJobBuildClearItemsInit(NTS_NpcJobBuildClearItemsInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobBuildClearItemsInit() {
            NTS_NpcJobBuildClearItemsInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobBuildClearItemsInit(NTMS_NpcJobBuildClearItemsInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobBuildClearItemsInitAction);
    }

    public void OnNTMS_NpcJobBuildClearItemsInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobBuildClearItemsInit message = (NTMS_NpcJobBuildClearItemsInit)msg;
        UnlockNTS(message.NTS_NpcJobBuildClearItemsInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBuildClearItems.CreateFromNTS(message.NTS_NpcJobBuildClearItemsInit);
    }

    //########################################################################################################
    // BUILD BUILD COMPONENTS ...
    public void OnNTMC_NpcJobBuildBuildComponentPreInit(NTMC_NpcJobBuildBuildComponentPreInit ntMsg, NTMsgInfo msgInfo) {
        // Unlike most Npc jobs here, this one resolves its subject as Creature. The timer reset
        // still acts only when that creature is an Npc.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobBuildBuildComponentPre.CheckNTSValidServer(ref ntMsg.NTS_NpcJobBuildBuildComponentPreInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobBuildBuildComponentPreInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_NpcJobBuildBuildComponentPreInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBuildBuildComponentPre.CreateFromNTS(ntMsg.NTS_NpcJobBuildBuildComponentPreInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobBuildBuildComponentPreInit() {
            NTS_NpcJobBuildBuildComponentPreInit = ntMsg.NTS_NpcJobBuildBuildComponentPreInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 240f);
    }

    public void SendNpcJobBuildBuildComponentPreInit(NTS_NpcJobBuildBuildComponentPreInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobBuildBuildComponentPreInit() {
            NTS_NpcJobBuildBuildComponentPreInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_NpcJobBuildBuildComponentPreInit(NTMS_NpcJobBuildBuildComponentPreInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobBuildBuildComponentPreInitAction);
    }

    public void OnNTMS_NpcJobBuildBuildComponentPreInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobBuildBuildComponentPreInit message = (NTMS_NpcJobBuildBuildComponentPreInit)msg;
        UnlockNTS(message.NTS_NpcJobBuildBuildComponentPreInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBuildBuildComponentPre.CreateFromNTS(message.NTS_NpcJobBuildBuildComponentPreInit);
    }

    //########################################################################################################
    // USE ARTILLERY ...
    public void OnNTMC_NpcJobUseArtilleryInit(NTMC_NpcJobUseArtilleryInit ntMsg, NTMsgInfo msgInfo) {
        // Artillery requests have no player command flag and no timer. The subject is resolved as
        // Npc.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobUseArtillery.CheckNTSValidServer(ref ntMsg.NTS_NpcJobUseArtilleryInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobUseArtilleryInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntMsg.NTS_NpcJobUseArtilleryInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobUseArtillery.CreateFromNTS(ntMsg.NTS_NpcJobUseArtilleryInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobUseArtilleryInit() {
            NTS_NpcJobUseArtilleryInit = ntMsg.NTS_NpcJobUseArtilleryInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, npc.NTIdentity.ID);
    }

    public void SendNpcJobUseArtilleryInit(NTS_NpcJobUseArtilleryInit nts) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobUseArtilleryInit() {
            NTS_NpcJobUseArtilleryInit = nts
        }, 0);
    }

    public void OnNTMS_NpcJobUseArtilleryInit(NTMS_NpcJobUseArtilleryInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobUseArtilleryInitAction);
    }

    public void OnNTMS_NpcJobUseArtilleryInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobUseArtilleryInit message = (NTMS_NpcJobUseArtilleryInit)msg;
        UnlockNTS(message.NTS_NpcJobUseArtilleryInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobUseArtillery.CreateFromNTS(message.NTS_NpcJobUseArtilleryInit);
    }

    /// <summary>
    /// Server-only position update. The server casts the NPC's current job to NpcJobUseArtillery
    /// and applies the payload before broadcasting it, so that job must already be current; any
    /// other current job makes the cast throw InvalidCastException.
    /// </summary>
    public void SendNpcJobUseArtilleryChangePositionServer(NTS_NpcJobUseArtilleryChangePosition nts) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        ((NpcJobUseArtillery)npc.NpcJobController.CurrentJob).UpdatePositionFromNTS(nts);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobUseArtilleryChangePosition() {
            NTS_NpcJobUseArtilleryChangePosition = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_NpcJobUseArtilleryChangePosition(NTMS_NpcJobUseArtilleryChangePosition ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobUseArtilleryChangePositionAction);
    }

    public void OnNTMS_NpcJobUseArtilleryChangePositionAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobUseArtilleryChangePosition message = (NTMS_NpcJobUseArtilleryChangePosition)msg;
        // Clients apply the same update to the same cast, so the artillery job from the init
        // broadcast must already be current here.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(message.NTS_NpcJobUseArtilleryChangePosition.NTS_NpcJobNpcInit.NTIdentityID);
        ((NpcJobUseArtillery)npc.NpcJobController.CurrentJob).UpdatePositionFromNTS(message.NTS_NpcJobUseArtilleryChangePosition);
    }

    //########################################################################################################
    // COMBAT ... 

    public void SendNpcSetCombatStateClient(NTS_NpcSetCombatState nts) {
        // Combat state requests are neither locked nor validated in this class. The host passes
        // them to CombatManager.NTSetNpcCombatStateServer, which decides what follows.
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcSetCombatState() {
            NTS_NpcSetCombatState = nts
        }, 0);
    }

    public void OnNTMC_NpcSetCombatState(NTMC_NpcSetCombatState ntMsg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        CombatManager.NTSetNpcCombatStateServer(ntMsg.NTS_NpcSetCombatState);
    }

    public void SendNpcSetCombatStateServer(NTS_NpcSetCombatState nts) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);

        // Broadcast only, like the other Server methods: the payload goes to every client except
        // the main one.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcSetCombatState() {
            NTS_NpcSetCombatState = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_NpcSetCombatState(NTMS_NpcSetCombatState ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcSetCombatStateAction);
    }

    public void OnNTMS_NpcSetCombatStateAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NTMS_NpcSetCombatState message = (NTMS_NpcSetCombatState)msg;
        // Clients apply the state through CombatManager.NTSetNpcCombatStateClient. No lock is
        // involved.
        CombatManager.NTSetNpcCombatStateClient(message.NTS_NpcSetCombatState);
    }

    //########################################################################################################
    // COMBAT RANGE...
    public void OnNTMC_NpcJobCombatRangeInit(NTMC_NpcJobCombatRangeInit ntMsg, NTMsgInfo msgInfo) {
        // Ranged combat init has no player command flag and no timer. Its subject is resolved as
        // Creature.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobCombatRange.CheckNTSValidServer(ref ntMsg.NTS_NpcJobCombatRangeInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobCombatRangeInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_NpcJobCombatRangeInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobCombatRange.CreateFromNTS(ntMsg.NTS_NpcJobCombatRangeInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobCombatRangeInit() {
            NTS_NpcJobCombatRangeInit = ntMsg.NTS_NpcJobCombatRangeInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);
    }

    public void SendNpcJobCombatRangeInit(NTS_NpcJobCombatRangeInit nts) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobCombatRangeInit() {
            NTS_NpcJobCombatRangeInit = nts
        }, 0);
    }

    public void OnNTMS_NpcJobCombatRangeInit(NTMS_NpcJobCombatRangeInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobCombatRangeInitAction);
    }

    public void OnNTMS_NpcJobCombatRangeInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobCombatRangeInit message = (NTMS_NpcJobCombatRangeInit)msg;
        UnlockNTS(message.NTS_NpcJobCombatRangeInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobCombatRange.CreateFromNTS(message.NTS_NpcJobCombatRangeInit);
    }

    /// <summary>
    /// Ranged combat path updates are broadcast only, with no validation or lock.
    /// </summary>
    public void SendNpcJobCombatRangePathUpdateServer(NTS_NpcJobCombatRangePathUpdate nts) {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobCombatRangePathUpdate() {
            NTS_NpcJobCombatRangePathUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_NpcJobCombatRangePathUpdate(NTMS_NpcJobCombatRangePathUpdate ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobCombatRangePathUpdateAction);
    }

    public void OnNTMS_NpcJobCombatRangePathUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobCombatRangePathUpdate message = (NTMS_NpcJobCombatRangePathUpdate)msg;

        // Casts the creature's current job to NpcJobCombatRange. The ranged job must already be
        // current, otherwise the cast throws InvalidCastException.
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(message.NTS_NpcJobCombatRangePathUpdate.NTS_CreatureJobNpcInit.NTIdentityID);
        ((NpcJobCombatRange)Creature.TryGetCreatureJobController(creature).CurrentJob).NTSPathUpdateAction(message.NTS_NpcJobCombatRangePathUpdate);
    }

    /// <summary>
    /// Target updates go through lock, validate, apply, broadcast and answer, but they change the
    /// current NpcJobCombatRange instead of creating a job. The creature ID comes from
    /// NTIdentityCreature rather than from NTS_NpcJobNpcInit.
    /// </summary>
    public void OnNTMC_NpcJobCombatRangeTargetUpdate(NTMC_NpcJobCombatRangeTargetUpdate ntMsg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobCombatRange.CheckNTSValidServer(ref ntMsg.NTS_NpcJobCombatRangeTargetUpdate, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobCombatRangeTargetUpdate.NTIdentityCreature, Invalid);
            return;
        }
        // The server applies the update to its own current ranged job before broadcasting it.
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_NpcJobCombatRangeTargetUpdate.NTIdentityCreature);
        ((NpcJobCombatRange)Creature.TryGetCreatureJobController(creature).CurrentJob).NTTargetUpdate(ntMsg.NTS_NpcJobCombatRangeTargetUpdate);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobCombatRangeTargetUpdate() {
            NTS_NpcJobCombatRangeTargetUpdate = ntMsg.NTS_NpcJobCombatRangeTargetUpdate,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);
    }

    public void SendNpcJobCombatRangeTargetUpdate(NTS_NpcJobCombatRangeTargetUpdate nts) {
        // Locks with NTIdentityCreature, the same ID the server answers with, so the answer
        // releases this lock.
        LockNTS(nts.NTIdentityCreature, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobCombatRangeTargetUpdate() {
            NTS_NpcJobCombatRangeTargetUpdate = nts
        }, 0);
    }

    public void OnNTMS_NpcJobCombatRangeTargetUpdate(NTMS_NpcJobCombatRangeTargetUpdate ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobCombatRangeTargetUpdateAction);
    }

    public void OnNTMS_NpcJobCombatRangeTargetUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobCombatRangeTargetUpdate message = (NTMS_NpcJobCombatRangeTargetUpdate)msg;

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(message.NTS_NpcJobCombatRangeTargetUpdate.NTIdentityCreature);
        ((NpcJobCombatRange)Creature.TryGetCreatureJobController(creature).CurrentJob).NTTargetUpdate(message.NTS_NpcJobCombatRangeTargetUpdate);
    }

    /// <summary>
    /// Aiming updates are broadcast only, with no validation or lock.
    /// </summary>
    public void SendNpcJobCombatRangeAimingUpdateServer(NTS_NpcJobCombatRangeAimingUpdate nts) {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobCombatRangeAimingUpdate() {
            NTS_NpcJobCombatRangeAimingUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_NpcJobCombatRangeAimingUpdate(NTMS_NpcJobCombatRangeAimingUpdate ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobCombatRangeAimingUpdateAction);
    }

    public void OnNTMS_NpcJobCombatRangeAimingUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobCombatRangeAimingUpdate message = (NTMS_NpcJobCombatRangeAimingUpdate)msg;

        // Aiming reaches clients through NTAimingUpdateClient on the current job, cast to
        // NpcJobCombatRange.
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(message.NTS_NpcJobCombatRangeAimingUpdate.NTIdentityCreature);

        ((NpcJobCombatRange)Creature.TryGetCreatureJobController(creature).CurrentJob).NTAimingUpdateClient(message.NTS_NpcJobCombatRangeAimingUpdate);
    }

    //########################################################################################################
    // COMBAT MELEE ...
    public void OnNTMC_CreatureJobCombatMeleeInit(NTMC_CreatureJobCombatMeleeInit ntMsg, NTMsgInfo msgInfo) {
        // Melee init resets a 150 timer after the answer, the same as go-to and interact.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!CreatureJobCombatMelee.CheckNTSValidServer(ref ntMsg.NTS_CreatureJobCombatMeleeInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_CreatureJobCombatMeleeInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_CreatureJobCombatMeleeInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobCombatMelee.CreateFromNTS(ntMsg.NTS_CreatureJobCombatMeleeInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobCombatMeleeInit() {
            NTS_CreatureJobCombatMeleeInit = ntMsg.NTS_CreatureJobCombatMeleeInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);
        TryResetPlayerCommandTimerServer(creature, ntMsg.IsPlayerCommand, 150f);
    }

    public void SendCreatureJobCombatMeleeInit(NTS_CreatureJobCombatMeleeInit nts, bool isPlayerCommand = false) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_CreatureJobCombatMeleeInit() {
            NTS_CreatureJobCombatMeleeInit = nts,
            IsPlayerCommand = isPlayerCommand
        }, 0);
    }

    public void OnNTMS_CreatureJobCombatMeleeInit(NTMS_CreatureJobCombatMeleeInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobCombatMeleeInitAction);
    }

    public void OnNTMS_CreatureJobCombatMeleeInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureJobCombatMeleeInit message = (NTMS_CreatureJobCombatMeleeInit)msg;
        UnlockNTS(message.NTS_CreatureJobCombatMeleeInit.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobCombatMelee.CreateFromNTS(message.NTS_CreatureJobCombatMeleeInit);
    }

    //########################################################################################################
    // COMBAT MELEE PATH UPDATE ...

    public void SendNpcJobCombatMeleePathUpdateServer(NTS_NpcJobCombatMeleePathUpdate nts) {
        // The payload type is NTS_NpcJobCombatMeleePathUpdate, while the message is
        // NTMS_CreatureJobCombatMeleePathUpdate. It carries path updates for both melee and
        // interact jobs.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobCombatMeleePathUpdate() {
            NTS_NpcJobCombatMeleePathUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_NpcJobCombatMeleePathUpdate(NTMS_CreatureJobCombatMeleePathUpdate ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobCombatMeleePathUpdateAction);
    }

    public void OnNTMS_NpcJobCombatMeleePathUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureJobCombatMeleePathUpdate message = (NTMS_CreatureJobCombatMeleePathUpdate)msg;

        Creature creature = NTIdentityManager.GetObjectAs<Creature>(message.NTS_NpcJobCombatMeleePathUpdate.NTS_CreatureJobNpcInit.NTIdentityID);

        // The payload's Type chooses the cast: MELEE goes to CreatureJobCombatMelee and INTERACT
        // to CreatureJobInteract. Any other Type leaves the current job untouched.
        if(message.NTS_NpcJobCombatMeleePathUpdate.Type == NTS_NpcJobCombatMeleePathUpdate.TYPE.MELEE) {
            ((CreatureJobCombatMelee)Creature.TryGetCreatureJobController(creature).CurrentJob).NTSPathUpdateAction(message.NTS_NpcJobCombatMeleePathUpdate);
        } else if (message.NTS_NpcJobCombatMeleePathUpdate.Type == NTS_NpcJobCombatMeleePathUpdate.TYPE.INTERACT) {
            ((CreatureJobInteract)Creature.TryGetCreatureJobController(creature).CurrentJob).NTSPathUpdateAction(message.NTS_NpcJobCombatMeleePathUpdate);
        }
    }

    //########################################################################################################
    // COMBAT MELEE STATE ...

    public void SendCreatureJobCombatMeleeControllerSyncServer(NTS_CreatureJobCombatMeleeControllerSync nts) {
        // Melee controller state is broadcast only.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureJobCombatMeleeControllerSync() {
            NTS_CreatureJobCombatMeleeControllerSync = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
    }

    public void OnNTMS_CreatureJobCombatMeleeControllerSync(NTMS_CreatureJobCombatMeleeControllerSync ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureJobCombatMeleeControllerSyncAction);
    }

    public void OnNTMS_CreatureJobCombatMeleeControllerSyncAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureJobCombatMeleeControllerSync message = (NTMS_CreatureJobCombatMeleeControllerSync)msg;

        // The creature is resolved by NTIdentityIDCreature, and its current job must be a
        // CreatureJobCombatMelee for the cast below.
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(message.NTS_CreatureJobCombatMeleeControllerSync.NTIdentityIDCreature);
        ((CreatureJobCombatMelee)Creature.TryGetCreatureJobController(creature).CurrentJob).NTSyncMelleControllerClient(message.NTS_CreatureJobCombatMeleeControllerSync);
    }

    //########################################################################################################
    // BURNING ...
    public void OnNTMC_NpcJobBurningInit(NTMC_NpcJobBurningInit ntMsg, NTMsgInfo msgInfo) {
        // Burning requests have no player command flag, so no timer follows the answer.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // JVF ...
        Invalid = JVF.INVALID.UNKNOWN;

        // LOCK ...
        if(!NpcJobBurning.CheckNTSValidServer(ref ntMsg.NTS_NpcJobBurningInit, ref Invalid, msgInfo.ID)) {
            SendJobInvalid(msgInfo.NetworkConnection, ntMsg.NTS_NpcJobBurningInit.NTS_NpcJobNpcInit.NTIdentityID, Invalid);
            return;
        }
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntMsg.NTS_NpcJobBurningInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBurning.CreateFromNTS(ntMsg.NTS_NpcJobBurningInit);

        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcJobBurningInit() {
            NTS_NpcJobBurningInit = ntMsg.NTS_NpcJobBurningInit,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        }, 0);
        SendJobValid(msgInfo.NetworkConnection, creature.NTIdentity.ID);
    }

    public void SendNpcJobBurningInit(NTS_NpcJobBurningInit nts) {
        LockNTS(nts.NTS_NpcJobNpcInit.NTIdentityID, nts);
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcJobBurningInit() {
            NTS_NpcJobBurningInit = nts
        }, 0);
    }

    public void OnNTMS_NpcJobBurningInit(NTMS_NpcJobBurningInit ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcJobBurningInitAction);
    }

    /// <summary>
    /// As in every init action, the unlock comes before the job is rebuilt from the broadcast
    /// payload.
    /// </summary>
    public void OnNTMS_NpcJobBurningInitAction(NTMessageBase msg, NTMsgInfo msgInfo) {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcJobBurningInit message = (NTMS_NpcJobBurningInit)msg;
        UnlockNTS(message.NTS_NpcJobBurningInit.NTS_NpcJobNpcInit.NTIdentityID);
        NpcJobBurning.CreateFromNTS(message.NTS_NpcJobBurningInit);
    }
}
