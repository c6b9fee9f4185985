/*
 * Relays terrain job requests between clients and the host for five job kinds: tree cutting, plant
 * cutting, animal hunting, destroying or replacing build components, and block mining. A client
 * wraps a job payload in an NTMC message and sends it to the host. The host's handler logs it and
 * passes the payload, together with msgInfo.ID, to a TerrainJobManager server method. For creates,
 * the host then broadcasts an NTMS message stamped with a new SequenzID to every client except the
 * main one, and each receiver hands it to its sequencing controller, whose callback applies the
 * job. Removes have only the client-to-host leg.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Holds no job state of its own: each method either builds a message and sends it through
/// NetworkMsgManager, or unwraps a received one and forwards its payload to TerrainJobManager.
/// </summary>
public class NetworkTerrainJobManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    /// <summary>
    /// Only its NTSequenzedControllerGeneral is used, and only by the OnNTMS_ receive handlers.
    /// </summary>
    public NetworkMainClient NetworkMainClient;
    /// <summary>
    /// Used by every send and every handler, for sending or logging, so it must be assigned before
    /// any message flows; otherwise the call throws NullReferenceException.
    /// </summary>
    public NetworkMsgManager NetworkMsgManager;
    /// <summary>
    /// Stores the three references. Nothing else here assigns them, so this must run (or the fields
    /// must be set another way) before the first send or receive.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        this.NetworkMainServer = networkMainServer;
        this.NetworkMainClient = networkMainClient;
        this.NetworkMsgManager = networkMsgManager;
    }

    #region Cut Tree
    /// <summary>
    /// Client side of a tree-cut request: the payload is wrapped unchanged and sent only to the
    /// host, and no local job state is changed here.
    /// </summary>
    public void SendTerrainJobCutTreeCreateClient(NTS_TerrainJobCutTreeCreate nts)
    {
        NTMC_TerrainJobCutTreeCreate ntMC = new NTMC_TerrainJobCutTreeCreate() { NTS_TerrainJobCutTreeCreate = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Host side: logs the request, then forwards the payload together with msgInfo.ID from the
    /// received message, so the server method gets both the job and that ID.
    /// </summary>
    public void OnNTMC_TerrainJobsCutTreeCreate(NTMC_TerrainJobCutTreeCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTTerrainJobsCutTreeCreateServer(ntMsg.NTS_TerrainJobCutTreeCreate, msgInfo.ID);
    }
    /// <summary>
    /// Host broadcast. A fresh SequenzID is created for every call, so two broadcasts of the same
    /// payload still carry different IDs. The main client is excluded from the recipients.
    /// </summary>
    public void SendTerrainJobCutTreeCreateServer(NTS_TerrainJobCutTreeCreate nts)
    {
        NTMS_TerrainJobCutTreeCreate ntMS = new NTMS_TerrainJobCutTreeCreate() { NTS_TerrainJobCutTreeCreate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntMS);
    }
    /// <summary>
    /// Receiving client: the job is not applied here. Execute receives the SequenzID, the message
    /// and the Action callback, and the job is applied only when Execute invokes that callback.
    /// </summary>
    public void OnNTMS_TerrainJobCutTreeCreate(NTMS_TerrainJobCutTreeCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainJobCutTreeCreateAction);
    }
    /// <summary>
    /// The callback takes the base message type, so it casts back to NTMS_TerrainJobCutTreeCreate;
    /// a message of any other type passed here would throw InvalidCastException.
    /// </summary>
    public void OnNTMS_TerrainJobCutTreeCreateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        TerrainJobManager.NTTerrainJobCutTreeCreateClient(((NTMS_TerrainJobCutTreeCreate)ntMsg).NTS_TerrainJobCutTreeCreate);
    }


    /// <summary>
    /// Remove request from a client; like the create request, it goes only to the host and carries
    /// no SequenzID.
    /// </summary>
    public void SendTerrainJobCutTreeRemoveClient(NTS_TerrainJobCutTreeRemove nts)
    {
        NTMC_TerrainJobCutTreeRemove ntMC = new NTMC_TerrainJobCutTreeRemove() { NTS_TerrainJobCutTreeRemove = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Host side of a tree-cut removal: logs, then passes the payload and msgInfo.ID on. No
    /// broadcast back to clients follows from this class.
    /// </summary>
    public void OnNTMC_TerrainJobCutTreeRemove(NTMC_TerrainJobCutTreeRemove ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTSendRemoveTerrainJobCutTreesServer(ntMsg.NTS_TerrainJobCutTreeRemove, msgInfo.ID);
    }
    #endregion 

    #region Cut Plant
    /// <summary>
    /// Same pattern as the tree-cut request: wrap the payload and send it to the host only.
    /// </summary>
    public void SendTerrainJobCutPlantCreateClient(NTS_TerrainJobCutPlantCreate nts)
    {
        NTMC_TerrainJobCutPlantCreate ntMC = new NTMC_TerrainJobCutPlantCreate() { NTS_TerrainJobCutPlantCreate = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Host handler for plant-cut creation; msgInfo.ID is passed along with the payload.
    /// </summary>
    public void OnNTMC_TerrainJobsCutPlantCreate(NTMC_TerrainJobCutPlantCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTTerrainJobsCutPlantCreateServer(ntMsg.NTS_TerrainJobCutPlantCreate, msgInfo.ID);
    }
    /// <summary>
    /// Broadcast with a new SequenzID to all clients except the main one, as for trees.
    /// </summary>
    public void SendTerrainJobCutPlantCreateServer(NTS_TerrainJobCutPlantCreate nts)
    {
        NTMS_TerrainJobCutPlantCreate ntMS = new NTMS_TerrainJobCutPlantCreate() { NTS_TerrainJobCutPlantCreate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntMS);
    }
    /// <summary>
    /// Defers application to the sequencing controller; the Action callback below does the work.
    /// </summary>
    public void OnNTMS_TerrainJobCutPlantCreate(NTMS_TerrainJobCutPlantCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainJobCutPlantCreateAction);
    }
    /// <summary>
    /// Casts back from NTMessageBase and applies the plant-cut job on this client.
    /// </summary>
    public void OnNTMS_TerrainJobCutPlantCreateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        TerrainJobManager.NTTerrainJobCutPlantCreateClient(((NTMS_TerrainJobCutPlantCreate)ntMsg).NTS_TerrainJobCutPlantCreate);
    }

    /// <summary>
    /// Client-to-host removal request for a plant-cut job.
    /// </summary>
    public void SendTerrainJobCutPlantRemoveClient(NTS_TerrainJobCutPlantRemove nts)
    {
        NTMC_TerrainJobCutPlantRemove ntMC = new NTMC_TerrainJobCutPlantRemove() { NTS_TerrainJobCutPlantRemove = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Logs and forwards the removal to TerrainJobManager with msgInfo.ID.
    /// </summary>
    public void OnNTMC_TerrainJobCutPlantRemove(NTMC_TerrainJobCutPlantRemove ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTSendRemoveTerrainJobCutPlantServer(ntMsg.NTS_TerrainJobCutPlantRemove, msgInfo.ID);
    }
    #endregion 

    #region Hunt Animal
    /// <summary>
    /// Client request to create a hunt job, sent to the host only.
    /// </summary>
    public void SendTerrainJobHuntAnimalCreateClient(NTS_TerrainJobHuntAnimalCreate nts)
    {
        NTMC_TerrainJobHuntAnimalCreate ntMC = new NTMC_TerrainJobHuntAnimalCreate() { NTS_TerrainJobHuntAnimalCreate = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Host handler: logs, then hands the payload and msgInfo.ID to the server-side create.
    /// </summary>
    public void OnNTMC_TerrainJobsHuntAnimalCreate(NTMC_TerrainJobHuntAnimalCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTTerrainJobsHuntAnimalCreateServer(ntMsg.NTS_TerrainJobHuntAnimalCreate, msgInfo.ID);
    }
    /// <summary>
    /// Host broadcast of the hunt job, tagged with a new SequenzID and skipping the main client.
    /// </summary>
    public void SendTerrainJobHuntAnimalCreateServer(NTS_TerrainJobHuntAnimalCreate nts)
    {
        NTMS_TerrainJobHuntAnimalCreate ntMS = new NTMS_TerrainJobHuntAnimalCreate() { NTS_TerrainJobHuntAnimalCreate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntMS);
    }
    /// <summary>
    /// Passes the message and its callback to the sequencing controller instead of applying it
    /// directly.
    /// </summary>
    public void OnNTMS_TerrainJobHuntAnimalCreate(NTMS_TerrainJobHuntAnimalCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainJobHuntAnimalCreateAction);
    }
    /// <summary>
    /// Applies the hunt job on this client after the controller calls back.
    /// </summary>
    public void OnNTMS_TerrainJobHuntAnimalCreateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        TerrainJobManager.NTTerrainJobHuntAnimalCreateClient(((NTMS_TerrainJobHuntAnimalCreate)ntMsg).NTS_TerrainJobHuntAnimalCreate);
    }

    /// <summary>
    /// Client-to-host removal request for a hunt job.
    /// </summary>
    public void SendTerrainJobHuntAnimalRemoveClient(NTS_TerrainJobHuntAnimalRemove nts)
    {
        NTMC_TerrainJobHuntAnimalRemove ntMC = new NTMC_TerrainJobHuntAnimalRemove() { NTS_TerrainJobHuntAnimalRemove = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Host side of the hunt removal: log, then forward with msgInfo.ID.
    /// </summary>
    public void OnNTMC_TerrainJobHuntAnimalRemove(NTMC_TerrainJobHuntAnimalRemove ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTSendRemoveTerrainJobHuntAnimalServer(ntMsg.NTS_TerrainJobHuntAnimalRemove, msgInfo.ID);
    }
    #endregion 

    #region Destroy Build Component + Replace Build Component
    /// <summary>
    /// One request type carries both destroy and replace jobs; the payload's Type field tells them
    /// apart on the receiving side.
    /// </summary>
    public void SendTerrainJobDestroyBuildComponentCreateClient(NTS_TerrainJobDestroyBuildComponentCreate nts)
    {
        NTMC_TerrainJobDestroyBCBCreate ntMC = new NTMC_TerrainJobDestroyBCBCreate() { NTS_TerrainJobDestroyBuildComponentCreate = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// The payload's Type is cast to DestroyBuildComponentsInfoTotal.TYPE and selects the server
    /// method. For example, TYPE.REPLACE goes to NTTerrainJobReplaceBuildComponentCreateServer. A
    /// value matching neither case has no default branch, so the message is only logged.
    /// </summary>
    public void OnNTMC_TerrainJobDestroyBuildComponentCreate(NTMC_TerrainJobDestroyBCBCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        switch ((DestroyBuildComponentsInfoTotal.TYPE)ntMsg.NTS_TerrainJobDestroyBuildComponentCreate.Type)
        {
            case DestroyBuildComponentsInfoTotal.TYPE.DESTROY:
                TerrainJobManager.NTTerrainJobDestroyBuildComponentCreateServer(ntMsg.NTS_TerrainJobDestroyBuildComponentCreate, msgInfo.ID);
                break;
            case DestroyBuildComponentsInfoTotal.TYPE.REPLACE:
                TerrainJobManager.NTTerrainJobReplaceBuildComponentCreateServer(ntMsg.NTS_TerrainJobDestroyBuildComponentCreate, msgInfo.ID);
                break;
        }
    }
    /// <summary>
    /// The same NTMS message is broadcast for both destroy and replace jobs, with one new SequenzID
    /// either way.
    /// </summary>
    public void SendTerrainJobDestroyBuildComponentCreateServer(NTS_TerrainJobDestroyBuildComponentCreate nts)
    {
        NTMS_TerrainJobDestroyBCBCreate ntMS = new NTMS_TerrainJobDestroyBCBCreate() { NTS_TerrainJobDestroyBuildComponentCreate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntMS);
    }
    /// <summary>
    /// Hands the message to the sequencing controller; the switch on Type happens in the callback.
    /// </summary>
    public void OnNTMS_TerrainJobDestroyBuildComponentCreate(NTMS_TerrainJobDestroyBCBCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainJobDestroyBuildComponentCreateAction);
    }
    /// <summary>
    /// Mirrors the host's switch: the same Type value picks the client-side destroy or replace
    /// method. An unmatched value is logged and nothing else happens. The message is cast again in
    /// each branch, not once up front.
    /// </summary>
    public void OnNTMS_TerrainJobDestroyBuildComponentCreateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        switch ((DestroyBuildComponentsInfoTotal.TYPE)((NTMS_TerrainJobDestroyBCBCreate)ntMsg).NTS_TerrainJobDestroyBuildComponentCreate.Type)
        {
            case DestroyBuildComponentsInfoTotal.TYPE.DESTROY:
                TerrainJobManager.NTTerrainJobDestroyBuildComponentCreateClient(((NTMS_TerrainJobDestroyBCBCreate)ntMsg).NTS_TerrainJobDestroyBuildComponentCreate);
                break;
            case DestroyBuildComponentsInfoTotal.TYPE.REPLACE:
                TerrainJobManager.NTTerrainJobReplaceBuildComponentCreateClient(((NTMS_TerrainJobDestroyBCBCreate)ntMsg).NTS_TerrainJobDestroyBuildComponentCreate);
                break;
        }                  
    }

    /// <summary>
    /// Removal request for a destroy or replace job; Type travels inside the payload.
    /// </summary>
    public void SendTerrainJobDestroyBuildComponentRemoveClient(NTS_TerrainJobDestroyBuildComponentRemove nts)
    {
        NTMC_TerrainJobDestroyBCBRemove ntMC = new NTMC_TerrainJobDestroyBCBRemove() { NTS_TerrainJobDestroyBuildComponentRemove = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Chooses the server-side removal by Type, just as creation does; any other value is only
    /// logged.
    /// </summary>
    public void OnNTMC_TerrainJobDestroyBuildComponentRemove(NTMC_TerrainJobDestroyBCBRemove ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        switch ((DestroyBuildComponentsInfoTotal.TYPE)ntMsg.NTS_TerrainJobDestroyBuildComponentRemove.Type)
        {
            case DestroyBuildComponentsInfoTotal.TYPE.DESTROY:
                TerrainJobManager.NTTerrainJobDestroyBuildComponentRemoveServer(ntMsg.NTS_TerrainJobDestroyBuildComponentRemove, msgInfo.ID);
                break;
            case DestroyBuildComponentsInfoTotal.TYPE.REPLACE:
                TerrainJobManager.NTTerrainJobReplaceBuildComponentRemoveServer(ntMsg.NTS_TerrainJobDestroyBuildComponentRemove, msgInfo.ID);
                break;
        }
    }
    #endregion 

    #region Mine Blocks
    /// <summary>
    /// Client request to create a mining job, sent to the host only.
    /// </summary>
    public void SendTerrainJobMineBlocksCreateClient(NTS_TerrainJobMineBlocksCreate nts)
    {
        NTMC_TerrainJobMineBlocksCreate ntMC = new NTMC_TerrainJobMineBlocksCreate() { NTS_TerrainJobMineBlocksCreate = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Host handler: logs, then passes the payload and msgInfo.ID to the server-side create.
    /// </summary>
    public void OnNTMC_TerrainJobMineBlocksCreate(NTMC_TerrainJobMineBlocksCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTTerrainJobsMineBlocksCreateServer(ntMsg.NTS_TerrainJobMineBlocksCreate, msgInfo.ID);
    }
    /// <summary>
    /// Host broadcast for mining jobs, built the same way as the other create broadcasts.
    /// </summary>
    public void SendTerrainJobMineBlocksCreateeServer(NTS_TerrainJobMineBlocksCreate nts)
    {
        NTMS_TerrainJobMineBlocksCreate ntMS = new NTMS_TerrainJobMineBlocksCreate() { NTS_TerrainJobMineBlocksCreate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntMS);
    }
    /// <summary>
    /// Defers to the sequencing controller with the mining Action callback.
    /// </summary>
    public void OnNTMS_TerrainJobMineBlocksCreate(NTMS_TerrainJobMineBlocksCreate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainJobMineBlocksCreateAction);
    }
    /// <summary>
    /// Casts back and applies the mining job on this client.
    /// </summary>
    public void OnNTMS_TerrainJobMineBlocksCreateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        TerrainJobManager.NTTerrainJobMineBlocksCreateClient(((NTMS_TerrainJobMineBlocksCreate)ntMsg).NTS_TerrainJobMineBlocksCreate);
    }


    /// <summary>
    /// Client-to-host removal request for a mining job.
    /// </summary>
    public void SendTerrainJobMineBlocksRemoveClient(NTS_TerrainJobMineBlocksRemove nts)
    {
        NTMC_TerrainJobMineBlocksRemove ntMC = new NTMC_TerrainJobMineBlocksRemove() { NTS_TerrainJobMineBlocksRemove = nts };
        NetworkMsgManager.SendMsgToHost(ntMC);
    }
    /// <summary>
    /// Logs and forwards the mining removal with msgInfo.ID.
    /// </summary>
    public void OnNTMC_TerrainJobMineBlocksRemove(NTMC_TerrainJobMineBlocksRemove ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        TerrainJobManager.NTTerrainJobMineBlocksRemoveServer(ntMsg.NTS_TerrainJobMineBlocksRemove, msgInfo.ID);
    }
    #endregion 
}


#region Cut Tree
/// <summary>
/// Host-to-client create message. On the wire it is SequenzID followed by the payload.
/// </summary>
public class NTMS_TerrainJobCutTreeCreate : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainJobCutTreeCreate NTS_TerrainJobCutTreeCreate;

    public override void Serialize(NetworkWriter writer)
    {
        // SequenzID is written as a packed (variable-length) uint, so small IDs take fewer bytes.
        // A negative int becomes a large uint and takes more bytes, and the cast back in
        // Deserialize restores the same int.
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobCutTreeCreate_None(writer, NTS_TerrainJobCutTreeCreate);
    }
    public override void Deserialize(NetworkReader reader)
    {
        // Reads fields in the order Serialize wrote them. Changing the order on one side only
        // would misread the payload.
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainJobCutTreeCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobCutTreeCreate_None(reader);
    }
}
#endregion

#region Cut Plant
/// <summary>
/// Plant-cut broadcast message: a packed SequenzID, then the payload.
/// </summary>
public class NTMS_TerrainJobCutPlantCreate : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainJobCutPlantCreate NTS_TerrainJobCutPlantCreate;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobCutPlantCreate_None(writer, NTS_TerrainJobCutPlantCreate);
    }
    /// <summary>
    /// The read order must match Serialize: the ID first, then the payload.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainJobCutPlantCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobCutPlantCreate_None(reader);
    }
}
#endregion

#region Hunt Animal
/// <summary>
/// Hunt broadcast message, with the same layout as the other NTMS types.
/// </summary>
public class NTMS_TerrainJobHuntAnimalCreate : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainJobHuntAnimalCreate NTS_TerrainJobHuntAnimalCreate;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobHuntAnimalCreate_None(writer, NTS_TerrainJobHuntAnimalCreate);
    }
    /// <summary>
    /// Reads the ID first, then the payload, matching Serialize.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainJobHuntAnimalCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobHuntAnimalCreate_None(reader);
    }
}
#endregion

#region Destroy Build Component + Replace Build Component
/// <summary>
/// Carries both destroy and replace jobs. Type lives inside the payload, not in this header.
/// </summary>
public class NTMS_TerrainJobDestroyBCBCreate : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainJobDestroyBuildComponentCreate NTS_TerrainJobDestroyBuildComponentCreate;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobDestroyBuildComponentCreate_None(writer, NTS_TerrainJobDestroyBuildComponentCreate);
    }
    /// <summary>
    /// The read order matches Serialize: the ID, then the payload.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainJobDestroyBuildComponentCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobDestroyBuildComponentCreate_None(reader);
    }
}
#endregion

#region Mine Blocks
/// <summary>
/// Mining broadcast message: a packed SequenzID followed by the payload.
/// </summary>
public class NTMS_TerrainJobMineBlocksCreate : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainJobMineBlocksCreate NTS_TerrainJobMineBlocksCreate;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobMineBlocksCreate_None(writer, NTS_TerrainJobMineBlocksCreate);
    }
    /// <summary>
    /// Reads in the same order Serialize wrote.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainJobMineBlocksCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobMineBlocksCreate_None(reader);
    }
}
#endregion




#region Cut Tree
/// <summary>
/// Client-to-host message. Unlike the NTMS types it has no SequenzID, so the wire format is the
/// payload alone.
/// </summary>
public class NTMC_TerrainJobCutTreeCreate : NTMessageBase
{
    public NTS_TerrainJobCutTreeCreate NTS_TerrainJobCutTreeCreate;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobCutTreeCreate_None(writer, NTS_TerrainJobCutTreeCreate);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobCutTreeCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobCutTreeCreate_None(reader);
    }
}


/// <summary>
/// Removal request body: the payload only, with no sequence ID.
/// </summary>
public class NTMC_TerrainJobCutTreeRemove : NTMessageBase
{
    public NTS_TerrainJobCutTreeRemove NTS_TerrainJobCutTreeRemove;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobCutTreeRemove_None(writer, NTS_TerrainJobCutTreeRemove);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobCutTreeRemove = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobCutTreeRemove_None(reader);
    }
}
#endregion

#region Cut Plant
/// <summary>
/// Plant-cut request body; the payload is the only field on the wire.
/// </summary>
public class NTMC_TerrainJobCutPlantCreate : NTMessageBase
{
    public NTS_TerrainJobCutPlantCreate NTS_TerrainJobCutPlantCreate;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobCutPlantCreate_None(writer, NTS_TerrainJobCutPlantCreate);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobCutPlantCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobCutPlantCreate_None(reader);
    }
}


/// <summary>
/// Plant-cut removal body, with the payload only.
/// </summary>
public class NTMC_TerrainJobCutPlantRemove : NTMessageBase
{
    public NTS_TerrainJobCutPlantRemove NTS_TerrainJobCutPlantRemove;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobCutPlantRemove_None(writer, NTS_TerrainJobCutPlantRemove);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobCutPlantRemove = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobCutPlantRemove_None(reader);
    }
}
#endregion

#region Hunt Animal
/// <summary>
/// Hunt request body, with the payload only.
/// </summary>
public class NTMC_TerrainJobHuntAnimalCreate : NTMessageBase
{
    public NTS_TerrainJobHuntAnimalCreate NTS_TerrainJobHuntAnimalCreate;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobHuntAnimalCreate_None(writer, NTS_TerrainJobHuntAnimalCreate);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobHuntAnimalCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobHuntAnimalCreate_None(reader);
    }
}


/// <summary>
/// Hunt removal body, with the payload only.
/// </summary>
public class NTMC_TerrainJobHuntAnimalRemove : NTMessageBase
{
    public NTS_TerrainJobHuntAnimalRemove NTS_TerrainJobHuntAnimalRemove;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobHuntAnimalRemove_None(writer, NTS_TerrainJobHuntAnimalRemove);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobHuntAnimalRemove = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobHuntAnimalRemove_None(reader);
    }
}
#endregion

#region Destroy Build Component + Replace Build Component
/// <summary>
/// Request body for both destroy and replace; the payload's Type decides which one on the host.
/// </summary>
public class NTMC_TerrainJobDestroyBCBCreate : NTMessageBase
{
    public NTS_TerrainJobDestroyBuildComponentCreate NTS_TerrainJobDestroyBuildComponentCreate;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobDestroyBuildComponentCreate_None(writer, NTS_TerrainJobDestroyBuildComponentCreate);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobDestroyBuildComponentCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobDestroyBuildComponentCreate_None(reader);
    }
}


/// <summary>
/// Removal body for destroy or replace, again distinguished by the payload's Type.
/// </summary>
public class NTMC_TerrainJobDestroyBCBRemove : NTMessageBase
{
    public NTS_TerrainJobDestroyBuildComponentRemove NTS_TerrainJobDestroyBuildComponentRemove;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobDestroyBuildComponentRemove_None(writer, NTS_TerrainJobDestroyBuildComponentRemove);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobDestroyBuildComponentRemove = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobDestroyBuildComponentRemove_None(reader);
    }
}
#endregion

#region Mine Blocks
/// <summary>
/// Mining request body, with the payload only.
/// </summary>
public class NTMC_TerrainJobMineBlocksCreate : NTMessageBase
{
    public NTS_TerrainJobMineBlocksCreate NTS_TerrainJobMineBlocksCreate;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobMineBlocksCreate_None(writer, NTS_TerrainJobMineBlocksCreate);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobMineBlocksCreate = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobMineBlocksCreate_None(reader);
    }
}

/// <summary>
/// Mining removal body, with the payload only.
/// </summary>
public class NTMC_TerrainJobMineBlocksRemove : NTMessageBase
{
    public NTS_TerrainJobMineBlocksRemove NTS_TerrainJobMineBlocksRemove;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_TerrainJobMineBlocksRemove_None(writer, NTS_TerrainJobMineBlocksRemove);
    }
    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainJobMineBlocksRemove = Unity.GeneratedNetworkCode._ReadNTS_TerrainJobMineBlocksRemove_None(reader);
    }
}
#endregion
