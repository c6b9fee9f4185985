/*
 * Maps each message type to a numeric ID and a typed handler, registers those handlers with UNET
 * and routes outgoing messages. AddNTMsgServer or AddNTMsgClient must run first to fill the
 * type-keyed table; one of the Register methods then attaches the stored handlers to the server,
 * the client or a single connection. Each send looks the ID up by the message's runtime type. When
 * this process is the server, messages meant for the host skip the network and invoke the handler
 * directly. esetAndClear empties the table and restarts the IDs so the table can be rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkMsgManager : MonoBehaviour
{
    // Technical
    public static short NT_MSG_ID = 1000;


    // MAIN - CLIENT
    // CLIENT <-> SERVER
    private abstract class NTMsgMember
    {
        public short ID;
        /// <summary>
        /// Decides whether the Register methods attach this entry to the server side or to the
        /// client side.
        /// </summary>
        public bool IsServer;
        public Type MsgType;
        /// <summary>
        /// The method passed to UNET's RegisterHandler; the two Direct variants take an already
        /// built message and bypass the network.
        /// </summary>
        public abstract void ExecuteNTMsg(NetworkMessage netMsg);
        public abstract void ExecuteDirect(NTMessageBase ntMsg);
        public abstract void ExecuteDirectAllClient(NTMessageBase ntMsg);
    }

    /// <summary>
    /// Typed entry that lets one non-generic table hold handlers for any message type; the new()
    /// constraint lets ExecuteNTMsg build an empty T before filling it from the reader.
    /// </summary>
    private class NTMsgMemberT<T> : NTMsgMember where T : NTMessageBase, new()
    {
        public Action<T, NTMsgInfo> Action;
        /// <summary>
        /// Set to typeof(T).ToString(), the type's full name, and passed to handlers as
        /// NTMsgInfo.Name for logging.
        /// </summary>
        public string FunctionName;

        public override void ExecuteNTMsg(NetworkMessage netMsg)
        {
            // A fresh instance for each delivery, so nothing carries over between messages of the
            // same type.
            T t = new T();
            t.Deserialize(netMsg.reader);
            // Reports the sender's connection and its connectionId so the handler knows which peer
            // the message came from.
            Action(t, new NTMsgInfo()
            {
                NetworkConnection = netMsg.conn,
                ID = netMsg.conn.connectionId,
                Name = FunctionName
            });
        }

        public override void ExecuteDirect(NTMessageBase ntMsg)
        {
            // Used when the server delivers to itself: the message object is passed to the handler
            // as it is, without serializing, and the sender is reported as the server pool's main
            // client.
            NetworkConnection con = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.MainNTClient.NetworkConnection;
            Action((T)ntMsg, new NTMsgInfo()
            {
                NetworkConnection = con,
                ID = con.connectionId,
                Name = FunctionName
            });
        }

        public override void ExecuteDirectAllClient(NTMessageBase ntMsg)
        {
            // Same as ExecuteDirect, except the reported sender is the main client from the client
            // side's pool.
            NetworkConnection con = MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.NetworkConnection;
            Action((T)ntMsg, new NTMsgInfo()
            {
                NetworkConnection = con,
                ID = con.connectionId,
                Name = FunctionName
            });
        }
    }

    /// <summary>
    /// One entry per message type; Dictionary.Add throws if the same type is added a second time.
    /// </summary>
    Dictionary<System.Type, NTMsgMember> NTMsgMembersDict = new Dictionary<System.Type, NTMsgMember>();

    public short AddNTMsgServer<T>(Action<T, NTMsgInfo> action) where T : NTMessageBase, new()
    {
        // Post-increment: the first call returns 1000 and leaves the counter at 1001. The counter
        // has already advanced if the Add below throws on a duplicate type.
        short ntMsgID = NT_MSG_ID++;

        NTMsgMemberT<T> newNTMsgMember = new NTMsgMemberT<T>();
        newNTMsgMember.ID = ntMsgID;
        newNTMsgMember.IsServer = true;
        newNTMsgMember.Action = action;
        newNTMsgMember.MsgType = typeof(T);
        newNTMsgMember.FunctionName = typeof(T).ToString();
        NTMsgMembersDict.Add(typeof(T), newNTMsgMember);
        Log.Writeln(Log.NTWORK, "Added to SERVER - ID: " + ntMsgID + " FUNC: " + (typeof(T)));
        return ntMsgID;
    }

    /// <summary>
    /// Same as AddNTMsgServer except that IsServer is false, so registration places the handler on
    /// the client.
    /// </summary>
    public short AddNTMsgClient<T>(Action<T, NTMsgInfo> action) where T : NTMessageBase, new()
    {
        short ntMsgID = NT_MSG_ID++;

        NTMsgMemberT<T> newNTMsgMember = new NTMsgMemberT<T>();
        newNTMsgMember.ID = ntMsgID;
        newNTMsgMember.IsServer = false;
        newNTMsgMember.Action = action;
        newNTMsgMember.MsgType = typeof(T);
        newNTMsgMember.FunctionName = typeof(T).ToString();
        NTMsgMembersDict.Add(typeof(T), newNTMsgMember);
        Log.Writeln(Log.NTWORK, "Added to CLIENT - ID: " + ntMsgID + " FUNC: " + (typeof(T)));
        return ntMsgID;
    }

    /// <summary>
    /// Registers every entry in one pass: server entries globally on NetworkServer, client entries
    /// on the main NetworkClient. That client must therefore exist whenever any client entry is
    /// present.
    /// </summary>
    public void RegisterNTMsges()
    {
        foreach (var ntMsgMember in NTMsgMembersDict)
        {
            var ntMsg = ntMsgMember.Value;
            if (ntMsg.IsServer)
            {
                // Is Server 
                NetworkServer.RegisterHandler(ntMsg.ID, ntMsg.ExecuteNTMsg);
            }
            else
            {
                // Is Client
                MainManager.NetworkMainManager.NetworkMainClient.NetworkClient.RegisterHandler(ntMsg.ID, ntMsg.ExecuteNTMsg);
            }
            Log.Writeln(Log.NTWORK, "Registered ID : " + ntMsg.ID + " to: " + (ntMsg.IsServer ? "SERVER" : "CLIENT"));
        }
    }

    /// <summary>
    /// Server-only pass over the same table; client entries are skipped.
    /// </summary>
    public void RegisterNTMsgesServer()
    {
        foreach (var ntMsgMember in NTMsgMembersDict)
        {
            var ntMsg = ntMsgMember.Value;
            if (ntMsg.IsServer)
            {
                // Is Server 
                NetworkServer.RegisterHandler(ntMsg.ID, ntMsg.ExecuteNTMsg);
            }
        }
    }

    /// <summary>
    /// Attaches server handlers to one connection instead of registering them globally.
    /// </summary>
    public void RegisterNTMsgesServer(NetworkConnection networkConnection)
    {
        foreach (var ntMsgMember in NTMsgMembersDict)
        {
            var ntMsg = ntMsgMember.Value;
            if (ntMsg.IsServer)
            {
                // Is Server 
                networkConnection.RegisterHandler(ntMsg.ID, ntMsg.ExecuteNTMsg);
            }
        }
    }

    /// <summary>
    /// Client-only pass; it registers on the main NetworkClient and skips server entries.
    /// </summary>
    public void RegisterNTMsgesClient()
    {
        foreach (var ntMsgMember in NTMsgMembersDict)
        {
            var ntMsg = ntMsgMember.Value;
            if (!ntMsg.IsServer)
            {
                // Is Client
                MainManager.NetworkMainManager.NetworkMainClient.NetworkClient.RegisterHandler(ntMsg.ID, ntMsg.ExecuteNTMsg);
            }
        }
    }

    /// <summary>
    /// Attaches client handlers to the given connection only.
    /// </summary>
    public void RegisterNTMsgesClient(NetworkConnection networkConnection)
    {
        foreach (var ntMsgMember in NTMsgMembersDict)
        {
            var ntMsg = ntMsgMember.Value;
            if (!ntMsg.IsServer)
            {
                // Is Client
                networkConnection.RegisterHandler(ntMsg.ID, ntMsg.ExecuteNTMsg);
            }
        }
    }

    /// <summary>
    /// Looks up by the exact runtime type, so a subclass of a registered message does not get its
    /// parent's ID; a type that was never added returns -1.
    /// </summary>
    public short GetMsgID(MessageBase msg)
    {
        Type type = msg.GetType();

        if (NTMsgMembersDict.ContainsKey(type)) return NTMsgMembersDict[type].ID;
        else return -1;
    }

    public void SendMsgToHost(NTMessageBase msg, int channel = 0)
    {
        // On the server the host is this process, so the handler runs in place, and the indexer
        // throws if the type was never added. On a client the message goes over the host
        // connection, and it is dropped without notice while HostNTClient is null.
        if (NTSettings.IsServer())
        {
            // Server - OnMsg
            NTMsgMembersDict[msg.GetType()].ExecuteDirect(msg);
        }
        else
        {
            // Client - Server OnMsg
            if(MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.HostNTClient!=null)
                MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.HostNTClient.NetworkConnection.SendByChannel(GetMsgID(msg), msg, channel);
        }
    }

    public void SendMsgToClient(NetworkConnection networkConnection, MessageBase msg, int channel = 0)
    {
        // The message type has to be registered on this side, because the wire ID comes from
        // GetMsgID.
        networkConnection.SendByChannel(GetMsgID(msg), msg, channel);
    }

    public void SendMsgToAllClients(NTMessageBase msg, int channel = 0)
    {
        // Sends to every client in the server pool, including the host's own entry, each over its
        // own connection.
        foreach (KeyValuePair<int, NTClient> keyPair in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            keyPair.Value.NetworkConnection.SendByChannel(GetMsgID(msg), msg, channel);
        }
    }

    public void SendMsgToAllClientsDirect(NTMessageBase msg, int channel = 0)
    {
        // Like SendMsgToAllClients, but an entry flagged IsHost does not go through the network:
        // the locally added handler for the type is called directly instead.
        foreach (KeyValuePair<int, NTClient> keyPair in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (keyPair.Value.IsHost)
            {
                NTMsgMembersDict[msg.GetType()].ExecuteDirect(msg);
            }
            else
            {
                keyPair.Value.NetworkConnection.SendByChannel(GetMsgID(msg), msg, channel);
            }
        }
    }

    public void SendMsgToAllClientsExceptMain(MessageBase msg, int channel = 0)
    {
        foreach (KeyValuePair<int, NTClient> keyPair in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            // Leaves out the entry whose ID equals the main client's ID; every other client gets
            // the message.
            if (keyPair.Value.ID != MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.MainNTClient.ID)
            {
                keyPair.Value.NetworkConnection.SendByChannel(GetMsgID(msg), msg, channel);
            }
        }
    }

    public void SendMsgToAllClientsExcept(NetworkConnection networkConnection, MessageBase msg, int channel = 0)
    {
        foreach (KeyValuePair<int, NTClient> keyPair in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            // Connections are compared with !=, so only that exact connection object is left out.
            if (keyPair.Value.NetworkConnection != networkConnection)
            {
                keyPair.Value.NetworkConnection.SendByChannel(GetMsgID(msg), msg, channel);
            }
        }
    }

    /// <summary>
    /// Restarts IDs at 1000 and empties the table, but leaves alone any handlers already registered
    /// with UNET. The Add calls must be repeated in the same order before registering again.
    /// </summary>
    public void esetAndClear()
    {
        NT_MSG_ID = 1000;
        NTMsgMembersDict.Clear();
    }

    /// <summary>
    /// Logging helpers for receive handlers; the logged name is the message type name stored in
    /// NTMsgInfo.
    /// </summary>
    public static void PrintMsgLogClient(NTMsgInfo msgInfo)
    {
        Log.Writeln(Log.NTWORK, "$Client got Msg: " + msgInfo.Name);
    }

    public static void PrintMsgLogServer(NTMsgInfo msgInfo)
    {
        Log.Writeln(Log.NTWORK, "$Server got Msg: " + msgInfo.Name);
    }
}
