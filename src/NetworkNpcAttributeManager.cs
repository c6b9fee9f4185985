/*
 * Sends and receives NPC attribute and progress-controller messages between server and clients.
 * Most server-side Send methods wrap a payload in an NTMS message, stamp it with a new sequence ID
 * and send it to every client except the main one. The matching On handler passes the message and
 * an ...Action callback to a sequencing controller. That callback casts the message and hands the
 * payload to NpcAttributeManager. Init must run first, because it stores the collaborators and
 * links the attribute sequencer and waiter to each other.
 */
using UnityEngine;

public class NetworkNpcAttributeManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Issues the sequence numbers for attribute messages; the progress-controller messages use the
    /// general sequencer instead.
    /// </summary>
    public NTSequenzedControllerAttributes NTSequenzedControllerAttributes = new NTSequenzedControllerAttributes();
    public NTNpcAttributeWaiter NTNpcAttributeWaiter = new NTNpcAttributeWaiter();

    /// <summary>
    /// Links the controller and the waiter in both directions so each can reach the other; every
    /// Send method relies on the NetworkMsgManager stored here.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
        NTSequenzedControllerAttributes.NTNpcAttributeWaiter = NTNpcAttributeWaiter;
        NTNpcAttributeWaiter.NTSequenzedControllerAttributes = NTSequenzedControllerAttributes;
    }

    /// <summary>
    /// Clears the state of both sequencing helpers but keeps the same objects, so the links made in
    /// Init stay in place.
    /// </summary>
    public void ResetToNull()
    {
        NTSequenzedControllerAttributes.ResetToNull();
        NTNpcAttributeWaiter.ResetToNull();
    }

    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    /// </summary>
    public void SendNpcSkillLevelSyncServer(NTS_NpcSkillLevelSync nts)
    {
        // Draws a new sequence ID from the attribute controller for each call and leaves out the
        // main client.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcSkillLevelSync()
        {
            NTS_NpcSkillLevelSync = nts,
            SequenzID = NTSequenzedControllerAttributes.CreateSequenzID()
        });
    }
    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    ///     - is passed to clients own local host object
    /// </summary>
    public void OnNTMS_NpcSkillLevelSync(NTMS_NpcSkillLevelSync ntMsg, NTMsgInfo msgInfo)
    {
        // Cotnroller Sequenz
        NTSequenzedControllerAttributes.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcSkillLevelSyncAction);
    }
    /// <summary>
    /// Passed as the sequencer callback by OnNTMS_NpcSkillLevelSync, and the cast below depends on
    /// that caller supplying a matching message.
    /// </summary>
    public void OnNTMS_NpcSkillLevelSyncAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcSkillLevelSync ntMsg = (NTMS_NpcSkillLevelSync)msg;

        NpcAttributeManager.NTNpcSkillLevelSyncClient(ntMsg.NTS_NpcSkillLevelSync);
    }


    /// <summary>
    /// NTMC - NTMessageClient
    ///     - send to server
    /// </summary>
    public void SendNpcSkillAttributeSetClient(NTS_NpcSkillAttributeSet nts)
    {
        // Goes through SendMsgToHost, so on the server the handler registered for
        // NTMC_NpcSkillAttributeSet runs directly; on a client the message goes to the host
        // without a sequence ID.
        NetworkMsgManager.SendMsgToHost(new NTMC_NpcSkillAttributeSet()
        {
            NTS_NpcSkillAttributeSet = nts
        });
    }
    /// <summary>
    /// NTMC - NTMessageClient
    ///     - send to server
    ///     - is passed to servers own local host object
    /// </summary>
    public void OnNTMC_NpcSkillAttributeSet(NTMC_NpcSkillAttributeSet ntMsg, NTMsgInfo msgInfo)
    {
        // Server side of the client's request: it logs the message, then applies the payload
        // through NpcAttributeManager's server path.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NpcAttributeManager.NTNpcSkillAttributeSetServer(ntMsg.NTS_NpcSkillAttributeSet);
    }



    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    /// </summary>
    public void SendNpcSkillAttributeSetServer(NTS_NpcSkillAttributeSet nts)
    {
        // Server broadcast of a skill attribute change; each call draws its own sequence ID and
        // leaves out the main client.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcSkillAttributeSet()
        {
            NTS_NpcSkillAttributeSet = nts,
            SequenzID = NTSequenzedControllerAttributes.CreateSequenzID()
        });
    }

    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    ///     - is passed to clients own local host object
    /// </summary>
    public void OnNTMS_NpcSkillAttributeSet(NTMS_NpcSkillAttributeSet ntMsg, NTMsgInfo msgInfo)
    {
        // Cotnroller Sequenz
        NTSequenzedControllerAttributes.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcSkillAttributeSetAction);
    }
    /// <summary>
    /// Callback from OnNTMS_NpcSkillAttributeSet; it casts back to the concrete message and applies
    /// the payload on the client side.
    /// </summary>
    public void OnNTMS_NpcSkillAttributeSetAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcSkillAttributeSet ntMsg = (NTMS_NpcSkillAttributeSet)msg;

        NpcAttributeManager.NTNpcSkillAttributeSetClient(ntMsg.NTS_NpcSkillAttributeSet);
    }


    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    /// </summary>
    public void SendNpcAttributeSyncInfoServer(NTS_NpcAttributeSyncInfo nts)
    {
        // Each sync-info broadcast draws a new ID from the same attribute sequencer as the skill
        // messages, so all these attribute messages share one numbering.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcAttributeSyncInfo()
        {
            NTS_NpcAttributeSyncInfo = nts,
            SequenzID = NTSequenzedControllerAttributes.CreateSequenzID()
        });
    }
    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    ///     - is passed to clients own local host object
    /// </summary>
    public void OnNTMS_NpcAttributeSyncInfo(NTMS_NpcAttributeSyncInfo ntMsg, NTMsgInfo msgInfo)
    {
        // Cotnroller Sequenz
        NTSequenzedControllerAttributes.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcAttributeSyncInfoAction);
    }
    /// <summary>
    /// Callback for the sync-info message: it casts the message and resolves the Npc from the
    /// identity ID in the payload.
    /// </summary>
    public void OnNTMS_NpcAttributeSyncInfoAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcAttributeSyncInfo ntMsg = (NTMS_NpcAttributeSyncInfo)msg;

        Npc npc = NTIdentityManager.GetObjectOfType<Npc>(ntMsg.NTS_NpcAttributeSyncInfo.NTIdentityIDNpc);
    }




    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    /// </summary>
    public void SendNpcAttributesInvalidServer(NTS_NpcAttributesInvalid nts)
    {
        // Unlike the other broadcasts, this one includes the main client and carries no sequence
        // ID, so its handler does not go through a sequencer.
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NpcAttributesInvalid()
        {
            NTS_NpcAttributesInvalid = nts,
        });
    }
    /// <summary>
    /// NTMS - NTMessageServer
    ///     - send to client
    ///     - is passed to clients own local host object
    /// </summary>
    public void OnNTMS_NpcAttributesInvalid(NTMS_NpcAttributesInvalid ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Passes the sender's connection ID along with the payload.
        NpcAttributeManager.NTNpcAttributeInvalidFromNTS(ntMsg.NTS_NpcAttributesInvalid, msgInfo.ID);
    }
    public void SendNTProgressControllerSyncServer(NTS_NTProgressControllerSync nts)
    {
        // Sequence IDs for progress-controller messages come from NTSequenzedControllerGeneral
        // rather than the attribute controller, so they are numbered separately.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NTProgressControllerSync()
        {
            NTS_NTProgressControllerSync = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    /// <summary>
    /// Received messages go to the client's general sequencer instance, the one matching where
    /// their IDs were created.
    /// </summary>
    public void OnNTMS_NTProgressControllerSync(NTMS_NTProgressControllerSync ntMsg, NTMsgInfo msgInfo)
    {
        // Cotnroller Sequenz
        MainManager.NetworkMainManager.NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTProgressControllerSyncAction);
    }
    /// <summary>
    /// Callback from the general sequencer; it logs the message, casts it and applies the single
    /// progress-controller sync on the client.
    /// </summary>
    public void OnNTMS_NTProgressControllerSyncAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTProgressControllerSync ntMsg = (NTMS_NTProgressControllerSync)msg;
        NpcAttributeManager.NTProgressControllerSyncClient(ntMsg.NTS_NTProgressControllerSync);
    }

    /// <summary>
    /// Shares the general sequencer with the single-sync message, so the two progress-controller
    /// messages draw from one numbering.
    /// </summary>
    public void SendNTProgressControllerMultiSyncServer(NTS_NTProgressControllerMultiSync nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NTProgressControllerMultiSync()
        {
            NTS_NTProgressControllerMultiSync = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        });
    }
    /// <summary>
    /// Hands the message to the client's general sequencer, with the multi-sync action as its
    /// callback.
    /// </summary>
    public void OnNTMS_NTProgressControllerMultiSync(NTMS_NTProgressControllerMultiSync ntMsg, NTMsgInfo msgInfo)
    {
        // Cotnroller Sequenz
        MainManager.NetworkMainManager.NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTProgressControllerMultiSyncAction);
    }
    /// <summary>
    /// Callback for the multi-sync message; it casts it and passes the whole
    /// NTS_NTProgressControllerMultiSync payload to NpcAttributeManager in one call.
    /// </summary>
    public void OnNTMS_NTProgressControllerMultiSyncAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTProgressControllerMultiSync ntMsg = (NTMS_NTProgressControllerMultiSync)msg;
        NpcAttributeManager.NTProgressControllerMultiSyncClient(ntMsg.NTS_NTProgressControllerMultiSync);
    }
}
