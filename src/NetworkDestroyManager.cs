/*
 * Wraps each destruction struct in a message stamped with a new id from
 * NTSequenzedControllerGeneral.CreateSequenzID and sends it on the reliable channel to every
 * client except the main one. Each On handler passes the message and its Action method to the
 * client's NTSequenzedControllerGeneral.Execute. The Action method writes the client log, casts
 * the message back and performs the destruction, in two cases with statistics and skill steps
 * around it. Init must supply the shared references before any of this runs.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Destroys objects on every client by NTIdentity: the host sends what it destroyed, clients replay it in order.
/// </summary>
public class NetworkDestroyManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Stores the shared references; the Send methods need NetworkMsgManager and the On handlers
    /// need NetworkMainClient, so Init has to run before either is used.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    #region BuildStructure

    public void SendNTMS_BUILDSTRUCTURE_DestroyN(NTS_BUILDSTRUCTURE_DestroyN nts)
    {
        // The id is drawn once per send, and the client's sequenced controller uses it to place
        // this destruction among the host's other numbered messages.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BUILDSTRUCTURE_Destroy() { NTS_BUILDSTRUCTURE_DestroyN = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }
    public void OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDs(NTMS_BUILDSTRUCTURE_Destroy ntMsg, NTMsgInfo msgInfo)
    {
        // The Action method is called back with the same message typed as NTMessageBase, which is
        // why each Action method casts it to its concrete type first.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDsAction);
    }
    public void OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDsAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        BuildStructureManager.NTDestroyClient(((NTMS_BUILDSTRUCTURE_Destroy)msg).NTS_BUILDSTRUCTURE_DestroyN);
    }

    public void SendNTMS_BUILDSTRUCTURE_DestroyS(NTS_BUILDSTRUCTURE_DestroyS nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BUILDSTRUCTURE_DestroyS() { NTS_BUILDSTRUCTURE_DestroyS = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }
    public void OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDsWithSkill(NTMS_BUILDSTRUCTURE_DestroyS ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDsWithSkillAction);
    }
    /// <summary>
    /// Statistics read the first object, so they are counted before the destruction, the skill gain after.
    /// </summary>
    public void OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDsWithSkillAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTS_BUILDSTRUCTURE_DestroyS nts = ((NTMS_BUILDSTRUCTURE_DestroyS)msg).NTS_BUILDSTRUCTURE_DestroyS;
        AIStatisticsManager.TryAddFromSkillInfoDestroy(nts.NTS_NpcSkillSyncInfo, nts.NTIdentidyIDs);
        BuildStructureManager.NTDestroyClient(nts);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
    }

    public void SendNTMS_BUILDSTRUCTURE_DestroyE_Server(NTS_BUILDSTRUCTURE_DestroyE nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BUILDSTRUCTURE_DestroyE() { NTS_BUILDSTRUCTURE_DestroyE = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }
    public void OnNTMS_BUILDSTRUCTURE_DestroyE(NTMS_BUILDSTRUCTURE_DestroyE ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BUILDSTRUCTURE_DestroyEAction);
    }
    /// <summary>
    /// CombatManager applies the explosion's damage around the replayed destruction and spawns it.
    /// </summary>
    public void OnNTMS_BUILDSTRUCTURE_DestroyEAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        CombatManager.NT_BUILDSTRUCTURE_DestroyEClient(((NTMS_BUILDSTRUCTURE_DestroyE)msg).NTS_BUILDSTRUCTURE_DestroyE);
    }

    #endregion

    #region ByNTIdentityIDs

    public void SendNTSDestroyByNTIdentidyIDsServer(NTS_DestroyByNTIdentidyIDs nts)
    {
        // On the client side only the id array and the timestamp of this struct are read, in
        // OnNTMS_DestroyByNTIdentidyIDsAction.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_DestroyByNTIdentidyIDs() { NTS_DestroyByNTIdentidyIDs = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }
    public void OnNTMS_DestroyByNTIdentidyIDs(NTMS_DestroyByNTIdentidyIDs ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_DestroyByNTIdentidyIDsAction);
    }
    public void OnNTMS_DestroyByNTIdentidyIDsAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTS_DestroyByNTIdentidyIDs nts = ((NTMS_DestroyByNTIdentidyIDs)msg).NTS_DestroyByNTIdentidyIDs;
        // nts.TimeStamp is the host's value and reaches the zone removal unchanged.
        DestroyByNTIdentityIDsClient(nts.NTIdentidyIDs, nts.TimeStamp);
    }

    public void OnNTMS_DestroyByNTIdendtityIDNpcSkill(NTMS_DestroyByNTIdendtityIDNpcSkill ntMsg, NTMsgInfo msgInfo)
    {
        // Goes through the same NTSequenzedControllerGeneral as the other destroy messages, so
        // SequenzID orders it among them.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_DestroyByNTIdendtityIDNpcSkillAction);
    }
    public void OnNTMS_DestroyByNTIdendtityIDNpcSkillAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTS_DestroyByNTIdentidyIDWithNpcSkill nts = ((NTMS_DestroyByNTIdendtityIDNpcSkill)msg).NTS_DestroyByNTIdentidyIDWithNpcSkill;
        // Same three steps as the structure-with-skill replay: statistics from the skill info,
        // then the removal, then the skill gain.
        AIStatisticsManager.TryAddFromSkillInfoDestroy(nts.NTS_NpcSkillSyncInfo, nts.NTIdentidyIDs);
        DestroyByNTIdentityIDsClient(nts.NTIdentidyIDs, nts.TimeStamp);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
    }

    /// <summary>
    /// Zones are removed at the host's time; an id without a destroyable object is logged and skipped.
    /// </summary>
    private void DestroyByNTIdentityIDsClient(int[] ntIdentityIDs, long timeStamp)
    {
        // A null array ends the call, and an empty one loops zero times, so both destroy nothing.
        if (ntIdentityIDs == null) return;
        foreach (int ntIdentityID in ntIdentityIDs)
        {
            // Fetched as object so the type test decides; a TerrainZone is the one kind this
            // method removes.
            object referencedObject = NTIdentityManager.GetObjectAs<object>(ntIdentityID);
            if (referencedObject is TerrainZone)
            {
                MainManager.TerrainZoneManager.NTDestroyTerrainZoneClient((TerrainZone)referencedObject, timeStamp);
            }
            else
            {
                // The error is logged and the loop goes on with the next id, so one unknown id
                // does not stop the rest from being removed.
                Log.Writeln(Log.NTERR, "Destroy by NTIdentity - no destroyable object with ID " + ntIdentityID);
            }
        }
    }

    #endregion
}
