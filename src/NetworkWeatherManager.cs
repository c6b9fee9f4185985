/*
 * Sends weather state from the server to clients. Init stores the server, client and message
 * manager references and must run before any send or receive. Each Send method wraps its payload
 * in a message stamped with a new general sequence ID and sends it on the reliable channel to all
 * clients except the main one. The matching On handler passes the message to the client's general
 * sequenced controller along with the paired Action method. That Action logs the message and hands
 * the payload to the weather manager.
 */
using UnityEngine.Networking;


public static class NetworkWeatherManager
{
    public static NetworkMainServer NetworkMainServer;
    public static NetworkMainClient NetworkMainClient;
    public static NetworkMsgManager NetworkMsgManager;

    ///////////////////////////////

    public static void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    /////////////////////////

    public static void SendWeatherUpdateWeatherChangeEntriesServer(
        NTS_WeatherUpdateWeatherChangeEntries nts)
    {
        NTMS_WeatherUpdateWeatherChangeEntries nTMsg = new NTMS_WeatherUpdateWeatherChangeEntries()
        {
            NTS_WeatherUpdateWeatherChangeEntries = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(nTMsg, NTSettings.CHANNEL_RELIABLE);
    }

    ///////////////////
    ///

    public static void OnNTMS_WeatherUpdateWeatherChangeEntries(NTMS_WeatherUpdateWeatherChangeEntries ntMsg, NTMsgInfo msgInfo)
    {
        // The weather is not applied in this handler. The controller receives the sequence ID, the
        // message, its info and the Action method, and the change happens in that Action.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_WeatherUpdateWeatherChangeEntriesAction);
    }

    public static void OnNTMS_WeatherUpdateWeatherChangeEntriesAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // The 'as' cast gives null for any other message type, and the next line would then throw.
        // The controller must pass back the same message type it was given.
        NTMS_WeatherUpdateWeatherChangeEntries mso = msg as NTMS_WeatherUpdateWeatherChangeEntries;
		WeatherManager.NTUpdateWeatherChangeEntriesClient(mso.NTS_WeatherUpdateWeatherChangeEntries);
	}

    /////////////////////////////////

    public static void SendWeatherChange(
        NTS_WeatherChange nts)
    {
        NTMS_WeatherChange nTMsg = new NTMS_WeatherChange()
        {
            NTS_WeatherChange = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(nTMsg, NTSettings.CHANNEL_RELIABLE);
    }

    ///////////////////
    ///

    public static void OnNTMS_WeatherChange(NTMS_WeatherChange ntMsg, NTMsgInfo msgInfo)
    {
        // Works the same way as the entry-update handler, but with OnNTMS_WeatherChangeAction as
        // the callback.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_WeatherChangeAction);
    }

    public static void OnNTMS_WeatherChangeAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_WeatherChange mso = msg as NTMS_WeatherChange;
		MainManager.WeatherManager.NTSetWeatherClient(mso.NTS_WeatherChange);
	}

    ////////////////////////////////

    public static void SendWeatherUpdateServer(
        NTS_WeatherUpdate nts)
    {
        NTMS_WeatherUpdate nTMsg = new NTMS_WeatherUpdate()
        {
            NTS_WeatherUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(nTMsg, NTSettings.CHANNEL_RELIABLE);
    }

    ///////////////////
    ///

    public static void OnNTMS_WeatherUpdate(NTMS_WeatherUpdate ntMsg, NTMsgInfo msgInfo)
    {
        // Works the same way as the other handlers, but with OnNTMS_WeatherUpdateAction as the
        // callback.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_WeatherUpdateAction);
    }

    public static void OnNTMS_WeatherUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_WeatherUpdate mso = msg as NTMS_WeatherUpdate;
		MainManager.WeatherManager.NTWeatherUpdateClient(mso.NTS_WeatherUpdate);
	}
	
}
