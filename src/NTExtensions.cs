/*
 * Initializes a NetworkConnection locally with connection IDs that rise from 0: the counter starts
 * at -1 and is pre-incremented. ResetConnectionID restarts the sequence.
 */
using UnityEngine;
using UnityEngine.Networking;

public static class NTExtensions
{
    public static int NextConnectionID = -1;

    public static void ResetConnectionID()
    {
        NextConnectionID = -1;
    }

    public static void ForceInitialize(this NetworkConnection conn)
    {
        int connectionID = ++NextConnectionID;
        conn.Initialize("localhost", connectionID, connectionID, MainManager.NetworkMainManager.HostTopology);
    }

}
