/*
 * Relays power-system state from the server to the non-main clients, using the same sequenced
 * pattern as the NPC relay. A Send method stamps a fresh sequence ID and broadcasts reliably. The
 * On handler passes the message to the client's NTSequenzedControllerGeneral with an Action
 * callback, and the Action applies the payload to BuildPowerManager. There are two message kinds,
 * battery updates and system state changes; NTS_PowerSystemStateChanges is the payload of the
 * latter, with helpers for an empty value and an array copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkPowerSystemManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;


    /// <summary>
    /// Änderungen zum Client senden
    /// </summary>
    SyncTimerCoolDown syncTimerCDUpdate = new SyncTimerCoolDown(2f);

    /// <summary>
    /// Must be called before the Send and On methods, which use NetworkMsgManager and
    /// NetworkMainClient.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    public void SendNTMS_PowerSystemBatteriesUpdate(NTS_PowerSystemBatteriesUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_PowerSystemBatteriesUpdate() { NTS_PowerSystemBatteriesUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_PowerSystemBatteriesUpdate(NTMS_PowerSystemBatteriesUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_PowerSystemBatteriesUpdateAction);
    }

    /// <summary>
    /// Unlike the NPC actions, this one writes no client log entry before applying the battery
    /// data.
    /// </summary>
    public void OnNTMS_PowerSystemBatteriesUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_PowerSystemBatteriesUpdate ntMsg = (NTMS_PowerSystemBatteriesUpdate)msg;
        MainManager.BuildingManager.BuildPowerManager.UpdateBatteriesFromNTSClient(ntMsg.NTS_PowerSystemBatteriesUpdate);
    }




    public void SendNTMS_PowerSystemStateChanges(NTS_PowerSystemStateChanges nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_PowerSystemStateChanges() { NTS_PowerSystemStateChanges = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_PowerSystemStateChanges(NTMS_PowerSystemStateChanges ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_PowerSystemStateChangesAction);
    }

    /// <summary>
    /// Applies the whole batch of state changes in the payload through
    /// NTSetPowerSystemsStateFromNTS.
    /// </summary>
    public void OnNTMS_PowerSystemStateChangesAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_PowerSystemStateChanges ntMsg = (NTMS_PowerSystemStateChanges)msg;
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(ntMsg.NTS_PowerSystemStateChanges);
    }
}

/// <summary>
/// NTMS Update Systems server -> main client -> all clients when changes appear
/// </summary>
public class NTMS_PowerSystemBatteriesUpdate : NTMessageBase
{
    /// <summary>
    /// Sequence ID goes first on the wire as a packed uint, followed by the battery payload;
    /// Deserialize reads them in that order.
    /// </summary>
    public int SequenzID;
    public NTS_PowerSystemBatteriesUpdate NTS_PowerSystemBatteriesUpdate;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_PowerSystemBatteriesUpdate_None(writer, NTS_PowerSystemBatteriesUpdate);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_PowerSystemBatteriesUpdate = Unity.GeneratedNetworkCode._ReadNTS_PowerSystemBatteriesUpdate_None(reader);
    }
}



/// <summary>
/// NTMS State Changes server -> main client -> all clients when changes appear
/// </summary>
public class NTMS_PowerSystemStateChanges : NTMessageBase
{
    /// <summary>
    /// Same layout as the battery message: a packed sequence ID, then the state-change payload.
    /// </summary>
    public int SequenzID;
    public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_PowerSystemStateChanges_None(writer, NTS_PowerSystemStateChanges);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_PowerSystemStateChanges = Unity.GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader);
    }
}


/// <summary>
/// NTS Set The Data on any Client for all power systems
/// </summary>
public struct NTS_PowerSystemStateChanges
{
    /// <summary>
    /// when was the last time an update to the Generator was given
    /// </summary>
    public long TimeStamp;

    public NTS_PowerSystemStateChange[] NTS_PowerSystemStateChange;

    /// <summary>
    /// Checks only the array length; a default-constructed struct leaves the array null, so this
    /// throws NullReferenceException unless the value came from Null() or otherwise holds an array.
    /// </summary>
    public bool IsEmpty()
    {
        return NTS_PowerSystemStateChange.Length == 0;
    }

    /// <summary>
    /// Empty value with TimeStamp 0 and a zero-length array, so IsEmpty returns true and GetCopy
    /// works on it.
    /// </summary>
    public static NTS_PowerSystemStateChanges Null()
    {
        return new NTS_PowerSystemStateChanges()
        {
            TimeStamp = 0,
            NTS_PowerSystemStateChange = new NTS_PowerSystemStateChange[0],
        };
    }

    /// <summary>
    /// Builds a fresh array of the same length and assigns each element, so entries in the copy can
    /// be replaced without touching the original. TimeStamp is copied as is. With three entries,
    /// the copy gets a new three-element array holding the same three values.
    /// </summary>
    public NTS_PowerSystemStateChanges GetCopy()
    {
        NTS_PowerSystemStateChanges newNTS = new NTS_PowerSystemStateChanges();
        newNTS.TimeStamp = TimeStamp;

        newNTS.NTS_PowerSystemStateChange = new NTS_PowerSystemStateChange[NTS_PowerSystemStateChange.Length];
        for (int i = 0; i < NTS_PowerSystemStateChange.Length; i++)
        {
            newNTS.NTS_PowerSystemStateChange[i] = NTS_PowerSystemStateChange[i];
        }

        return newNTS;
    }
}
