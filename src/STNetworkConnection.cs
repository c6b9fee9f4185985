/*
 * Connection bound to one Steam user. It sends bytes either through the normal transport or over
 * Steam P2P, depending on NTSettings.ConnectionMode. In Steam mode, a send addressed to the local
 * user's own ID is fed straight back into TransportReceive. Sends to anyone else go out as
 * reliable or unreliable P2P packets, chosen from the channel's QoS.
 */
using Steamworks;
using UnityEngine.Networking;

public class STNetworkConnection : NetworkConnection
{
    public CSteamID SteamID;

    public STNetworkConnection(CSteamID steamID)
    {
        SteamID = steamID;
    }

    public override bool TransportSend(byte[] bytes, int numBytes, int channelId, out byte error)
    {
        if(NTSettings.ConnectionMode== NTSettings.CONNECTION_MODE.DIRECT)
        {
            return base.TransportSend(bytes, numBytes, channelId, out error);
        }
        else
        {
            if (SteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID)
            {
                TransportReceive(bytes, numBytes, channelId);
                error = 0;
                return true;
            }
            else
            {
                EP2PSend eP2PSend = EP2PSend.k_EP2PSendReliable;
                // The channel QoS comes from the host topology's default config, so channelId must
                // index into its channel list.
                QosType qosType = MainManager.NetworkMainManager.HostTopology.DefaultConfig.Channels[channelId].QOS;

                // Any of the three unreliable QoS types downgrades the packet to unreliable; every
                // other type stays reliable.
                if (
                    qosType == QosType.Unreliable ||
                    qosType == QosType.UnreliableFragmented ||
                    qosType == QosType.UnreliableSequenced
                    )
                {
                    eP2PSend = EP2PSend.k_EP2PSendUnreliable;
                }
                if (SteamNetworking.SendP2PPacket(SteamID, bytes, (uint)numBytes, eP2PSend))
                {
                    error = 0;
                    return true;
                }
                else
                {
                    // A send that Steam refuses is reported as error code 1 and false.
                    error = 1;
                    return false;
                }
            }
        }
    }


}
