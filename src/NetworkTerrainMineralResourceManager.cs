/*
 * Sends host-side changes to terrain mineral resource counts to the other clients and applies them
 * when they arrive. The host wraps the payload with a new SequenzID and sends it to every client
 * except the main one. A receiving client passes it to its sequencing controller, whose callback
 * applies the change through MainManager.TerrainManager.TerrainMineralResourceManager. Only the
 * host-to-client direction exists here.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkTerrainMineralResourceManager : MonoBehaviour
{    
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;


    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {        
        this.NetworkMainServer = networkMainServer;
        this.NetworkMainClient = networkMainClient;
        this.NetworkMsgManager = networkMsgManager;
    }

    #region ChangeTerrainMineralResourceCount
    /// <summary>
    /// Only sends. Nothing on the host is changed by this call.
    /// </summary>
    public void SendTerrainMineralResourceChangeCount(NTS_TerrainMineralResourceChangeCount nts)
    {
        NTMS_TerrainMineralResourceChangeCount ntMS = new NTMS_TerrainMineralResourceChangeCount() { NTS_TerrainMineralResourceChangeCount = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntMS);
    }
    public void OnNTMS_TerrainMineralResourceChangeCount(NTMS_TerrainMineralResourceChangeCount ntMsg, NTMsgInfo msgInfo)
    {        
        // The count change is applied only when the controller invokes the Action callback.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainMineralResourceChangeCountAction);
    }
    public void OnNTMS_TerrainMineralResourceChangeCountAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // The cast relies on the callback being registered only for this message type.
        NTMS_TerrainMineralResourceChangeCount ntMs = (NTMS_TerrainMineralResourceChangeCount)msg;
        MainManager.TerrainManager.TerrainMineralResourceManager.NTChangeTerrainMineralResourceSourceCountClient(ntMs.NTS_TerrainMineralResourceChangeCount);      
    }
    #endregion 

}


#region ChangeTerrainMineralResourceSourceCount
public class NTMS_TerrainMineralResourceChangeCount : NTMessageBase
{    
    public int SequenzID;
    public NTS_TerrainMineralResourceChangeCount NTS_TerrainMineralResourceChangeCount;

    public override void Serialize(NetworkWriter writer)
    {
        // SequenzID goes first as a packed uint, then the payload; Deserialize reads in the same
        // order.
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainMineralResourceChangeCount_None(writer, NTS_TerrainMineralResourceChangeCount);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainMineralResourceChangeCount = Unity.GeneratedNetworkCode._ReadNTS_TerrainMineralResourceChangeCount_None(reader);
    }
}
#endregion 
