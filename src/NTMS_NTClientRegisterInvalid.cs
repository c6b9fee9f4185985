/*
 * Server-to-client rejection that holds only a reason, sent as a fixed 4-byte int. It has no
 * SequenzID, so its handler acts on it directly.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NTClientRegisterInvalid : NTMessageBase
{
    public NetworkClientManager.REGISTER_INVALID_REASON Reason;

    public NTMS_NTClientRegisterInvalid() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write((int)Reason);
    }

    public override void Deserialize(NetworkReader reader)
    {
        Reason = (NetworkClientManager.REGISTER_INVALID_REASON)reader.ReadInt32();
    }
}
