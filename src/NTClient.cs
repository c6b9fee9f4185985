/*
 * Holds the state of one networked participant: identity fields, connection and readiness status,
 * ping bookkeeping, world create and load progress, speed-sync values, a sequence counter and an
 * avatar sprite. The constructor stores the connection and then sends the identity values through
 * UpdateNTClient, so creation and later refreshes set the same five fields the same way.
 * ConvertToNTS packs those identity fields into a network struct. Both the setter and the getter
 * fall back to the default sprite when the avatar is null.
 */
using System;
using UnityEngine;

public class NTClient
{
    public enum STATUS
    {
        NULL = 0,
        REGISTER = 1,
        CONNECTED = 2,
        DISCONNECTED = 3,
    }

    public enum STATUS_READY
    {
        NULL = 0,
        READY_NETWORK = 1,
        READY_CREATE = 2,
        READY_LOAD = 3,
        UNREADY = 4,
    }

    ////////////
    /// 

    public UnityEngine.Networking.NetworkConnection NetworkConnection;

    public ulong SteamID;
    public int ID;
    public string Name;

    public bool IsHost;
    public bool IsMain;
    public STATUS Status;
    public STATUS_READY StatusReady;
    public bool StatusReadyChangeWaiting;
    public int Ping;
    public long LastPingMilliSeconds;
    public bool IsWaitingForPing;

    public bool IsSpeedReplied = true;

    public NetworkMainLoadManager.CLIENT_CREATE_STATE ClientWorldCreateState;
    public int LoadWaitFrames;
    public int LoadRequiredCount;
    public int LoadFileSendIndex;
    public NetworkMainLoadManager.CLIENT_LOAD_STATE ClientWorldLoadState;

    private int ntSequenzID;



    public NTSequenzedControllerNormal NTSequenzedControllerStartInfos = new NTSequenzedControllerNormal();
    public NTClientDataServer NTClientDataServer = new NTClientDataServer();
    public NTClientDataClient NTClientDataClient = new NTClientDataClient();

    public long LastTimeStampSpeedUpdate;
    public int NTSyncTimerCount;
    public NTTimeManager.SPEEDMODE SpeedModeWanted;
    public bool IsSpeedEmergency;
    public long TimeStampEmergency;


    private Sprite NTAvatar;

    ////////////////////////////

    public NTClient(
        UnityEngine.Networking.NetworkConnection networkConnection,
        ulong steamID,
        int id, 
        string name, 
        bool isHost,
        STATUS status)
    {
        NetworkConnection = networkConnection;

        UpdateNTClient(steamID, id, name, isHost, status);

        NTAvatar = MainManager.Constants.SPRITE_AVATAR_DEFAULT;
    }

    ///////////////////////////
    /// 
    public void UpdateNTClient(ulong steamID, int id, string name, bool isHost, STATUS status)
    {
        SteamID = steamID;
        ID = id;
        Name = name;
        IsHost = isHost;
        Status = status;
    }
    
    /// <summary>
    /// Returns the current counter and then advances it, so a new client yields 0, then 1, then 2;
    /// each NTClient instance counts on its own.
    /// </summary>
    public int CreateSequenzID()
    {
        int ret = ntSequenzID;
        ntSequenzID++;
        return ret;
    }

    /// <summary>
    /// Version is not a stored field; it is read from Settings at conversion time, so every
    /// snapshot carries the local version string.
    /// </summary>
    public NTS_NTClientInfo ConvertToNTS()
    {
        return new NTS_NTClientInfo()
        {
            SteamID = SteamID,
            ClientID = ID,
            Status = Status,
            ClientName = Name,
            IsHost = IsHost,
            Version = Settings.GetVersionStr(),
        };
    }

    /// <summary>
    /// A null sprite is swapped for the default when it is set, so clearing an avatar makes it read
    /// back as the default.
    /// </summary>
    public void SetAvatarNTS(Sprite sprite)
    {
        if(sprite == null)
        {
            NTAvatar = MainManager.Constants.SPRITE_AVATAR_DEFAULT;
        }
        else
        {
            NTAvatar = sprite;
        }
    }

    public Sprite GetAvatar()
    {
        if(NTAvatar == null)
        {
            return MainManager.Constants.SPRITE_AVATAR_DEFAULT;
        }
        return NTAvatar;
    }

}
