/*
 * Client for the Steam path whose connected state is set by hand: Connect calls the base connect
 * on localhost port 0, marks itself Connected, initialises the connection and raises the Connect
 * handler. Disconnect raises the Disconnect handler, then closes, disposes and drops the
 * connection.
 */
using UnityEngine.Networking;

public class STNetworkClient : NetworkClient
{

    public STNetworkClient(NetworkConnection conn) : base(conn)
    {

    }

    public void Connect()
    {
        Connect("localhost", 0);
        m_AsyncConnect = NetworkClient.ConnectState.Connected;
        NTExtensions.ForceInitialize(connection);

        connection.InvokeHandlerNoData(MsgType.Connect);
    }

    public override void Disconnect()
    {
        m_AsyncConnect = NetworkClient.ConnectState.Disconnected;

        // Teardown runs only when a connection exists and reports connected; the state is set to
        // Disconnected in every case.
        if (m_Connection != null && m_Connection.isConnected)
        {
            m_Connection.InvokeHandlerNoData(MsgType.Disconnect);
            m_Connection.hostId = -1;
            m_Connection.Disconnect();
            m_Connection.Dispose();
            m_Connection = null;
        }
    }
}
