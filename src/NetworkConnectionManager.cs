/*
 * Measures round-trip ping between the host and its clients. On the host,
 * UpdateNetworkConnectionManager runs a cooldown timer. When the timer fires, one NTMS_NTPing
 * listing every pooled client's ping is sent to each connected, non-main client that is not
 * already awaiting a reply. The client stores those pings, refreshes the network UI and answers
 * with NTMC_NTPing, and the host turns the elapsed time into that client's Ping.
 */
using UnityEngine;
using System;
using System.Net.NetworkInformation;

public class NetworkConnectionManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;

    static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    SyncTimerCoolDown syncTimerCDPingUpdate = new SyncTimerCoolDown(1);

    public static long CurrentTimeMillis()
    {
        // Milliseconds since the Unix epoch in UTC. Only the difference between two calls is used.
        return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }

    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    public void UpdateNetworkConnectionManager()
    {
        if(!NTSettings.IsAnyConnected())
        {
            return;
        }
        syncTimerCDPingUpdate.UpdateAsync();
        if(syncTimerCDPingUpdate.CheckWithReset())
        {
            NTMS_NTPing nt = new NTMS_NTPing();
            // Both arrays are sized from the whole pool, so they include the main client and
            // clients that are not connected. Index i pairs ClientIDs[i] with ClientPings[i].
            nt.ClientIDs = new int[NetworkMainServer.NTClientPool.NTClients.Count];
            nt.ClientPings = new int[NetworkMainServer.NTClientPool.NTClients.Count];
            int i = 0;
            foreach (System.Collections.Generic.KeyValuePair<int, NTClient> item in NetworkMainServer.NTClientPool.NTClients)
            {
                nt.ClientIDs[i] = item.Key;
                nt.ClientPings[i] = item.Value.Ping;
                i++;
            }
            // A client still waiting for its previous reply is skipped. IsWaitingForPing is
            // cleared only by OnNTMC_NTPing, so a client that never answers is not pinged again.
            foreach (System.Collections.Generic.KeyValuePair<int, NTClient> item in NetworkMainServer.NTClientPool.NTClients)
            {
                if(item.Value.Status == NTClient.STATUS.CONNECTED && 
                    !item.Value.IsWaitingForPing && 
                    !item.Value.IsMain)
                {
                    SendPing(item.Value, nt);
                }
            }
        }
    }


    void SendPing(NTClient ntClient, NTMS_NTPing ntms)
    {
        ntClient.LastPingMilliSeconds = CurrentTimeMillis();
        ntClient.IsWaitingForPing = true;
        NetworkMsgManager.SendMsgToClient(ntClient.NetworkConnection, ntms, 0);
    }

    public void OnNTMS_NTPing(NTMS_NTPing ntMsg, NTMsgInfo msgInfo)
    {
        for (int i = 0; i < ntMsg.ClientIDs.Length; i++)
        {
            NTClient ntClient = NetworkMainClient.NTClientPool.GetClientByID(ntMsg.ClientIDs[i]);
            if(ntClient != null)
            {
                ntClient.Ping = ntMsg.ClientPings[i];
            }
        }

        // After refreshing the UI, the client replies with an empty NTMC_NTPing whose TimeSpamp
        // stays 0. The host times the reply using its own stored send time.
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UpdatePings();
        //Ping Answer
        NetworkMsgManager.SendMsgToHost(new NTMC_NTPing(), 0);
    }

    public void OnNTMC_NTPing(NTMC_NTPing ntMsg, NTMsgInfo msgInfo)
    {
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);
        if(ntClient == null)
        {
            return;
        }
        ntClient.IsWaitingForPing = false;
        // Round trip example: a ping sent at 1000 ms and answered at 1045 ms gives Ping 45.
        // Replies from IDs not in the pool are ignored by the return above.
        ntClient.Ping = (int)(CurrentTimeMillis() - ntClient.LastPingMilliSeconds);
    }
}
