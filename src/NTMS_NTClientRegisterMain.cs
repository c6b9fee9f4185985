/*
 * The server's first reply to a new connection. It is written as a packed SequenzID, a validity
 * flag, the menu mode as a 4-byte int, then client info and lobby info through generated code. The
 * client copies MaxPlayers and MenuMode from it, so Serialize and Deserialize must keep the same
 * field order.
 */
using UnityEngine.Networking;

public class NTMS_NTClientRegisterMain : NTMessageBase
{
    public int SequenzID;
    public bool ConnectingValid;
    public NTSettings.MENU_MODE MenuMode;

    public NTS_NTClientInfo NTS_NTClientInfo;
    public NTS_LobbyInfo NTS_LobbyInfo;

    public NTMS_NTClientRegisterMain() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(ConnectingValid);
        writer.Write((int)MenuMode);

        Unity.GeneratedNetworkCode._WriteNTS_NTClientInfo_None(writer, NTS_NTClientInfo);
        Unity.GeneratedNetworkCode._WriteNTS_LobbyInfo_None(writer, NTS_LobbyInfo);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        ConnectingValid = reader.ReadBoolean();
        MenuMode = (NTSettings.MENU_MODE)reader.ReadInt32();

        NTS_NTClientInfo = Unity.GeneratedNetworkCode._ReadNTS_NTClientInfo_None(reader);
        NTS_LobbyInfo = Unity.GeneratedNetworkCode._ReadNTS_LobbyInfo_None(reader);
    }
}
