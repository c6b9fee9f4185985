/*
 * Tracks networked clients in a dictionary keyed by client ID, with two extra references. The host
 * client is built by CreateHostNTClient with zero IDs and is never added to the dictionary. The
 * main client goes through AddNTClient and is flagged IsMain. Lookups, removal and the update
 * helpers return null for an unknown ID instead of throwing. ResetToNull drops the host, the main
 * client and all dictionary entries.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

public class NTClientPool
{
    public NTClient HostNTClient;
    public NTClient MainNTClient;
    public Dictionary<int, NTClient> NTClients = new Dictionary<int, NTClient>();
    
    public NTClientPool()
    {
    }

    ////////////////////////////

    public void ResetToNull()
    {
        HostNTClient = null;
        MainNTClient = null;
        NTClients.Clear();
    }

    ///////////////////////////
    /// 
    public NTClient GetClientByID(int id)
    {
        if(NTClients.ContainsKey(id))
        {
            return NTClients[id];
        }
        return null;
    }

    /// <summary>
    /// Scans every client in order. It returns the first client whose SteamID matches, or null if
    /// none does.
    /// </summary>
    public NTClient GetClientBySteamID(ulong steamID)
    {
        foreach (KeyValuePair<int, NTClient> entry in NTClients)
        {
            if (entry.Value.SteamID == steamID)
            {
                return entry.Value;
            }
        }
        return null;
    }

    /////////////////////////////////

    public void CreateHostNTClient(NetworkConnection networkConnection)
    {
        // The host gets SteamID 0, ID 0, an empty name and status NULL. It is kept only in
        // HostNTClient, so an ID lookup never returns this object.
        HostNTClient = new NTClient(networkConnection, 0, 0, string.Empty, true, NTClient.STATUS.NULL);
    }

    public void CreateMainNTClient(NetworkConnection networkConnection, NTS_NTClientInfo nts)
    {
        // The main client is an ordinary dictionary entry, so ID lookups find it and
        // RemoveNTClient can drop it, while MainNTClient still references the same object.
        MainNTClient = AddNTClient(networkConnection, nts);
        MainNTClient.IsMain = true;
    }

    public NTClient AddNTClient(NetworkConnection networkConnection, NTS_NTClientInfo nts)
    {
        NTClient ntClient = new NTClient(networkConnection, nts.SteamID, nts.ClientID, nts.ClientName, nts.IsHost, nts.Status);
        // Dictionary.Add throws ArgumentException if a client with the same ID is already present.
        NTClients.Add(ntClient.ID, ntClient);
        return ntClient;
    }

    public NTClient RemoveNTClient(int id)
    {
        if (NTClients.ContainsKey(id))
        {
            NTClient ntClient = NTClients[id];
            NTClients.Remove(id);
            return ntClient;
        }
        return null;
    }

    public NTClient UpdateNTClient(NTS_NTClientInfo nts)
    {
        if(!NTClients.ContainsKey(nts.ClientID))
        {
            return null;
        }
        NTClient ntClient = NTClients[nts.ClientID];
        ntClient.UpdateNTClient(nts.SteamID, nts.ClientID, nts.ClientName, nts.IsHost, nts.Status);
        return ntClient;
    }

    public NTClient UpdateNTClientAvator(int clientID, NTS_Image nts)
    {
        if (!NTClients.ContainsKey(clientID))
        {
            return null;
        }
        NTClient ntClient = NTClients[clientID];
        // The image is converted here. A null conversion result falls back to the default avatar
        // inside SetAvatarNTS.
        ntClient.SetAvatarNTS(NTS_Image.ConvertTo(nts));
        return ntClient;
    }

    public NTClient UpdatePing(int id, int ping)
    {
        NTClient ntClient = null;
        if(NTClients.ContainsKey(id))
        {
            ntClient = NTClients[id];
        }
        else
        {
            return null;
        }
        ntClient.Ping = ping;
        return ntClient;
    }


}
