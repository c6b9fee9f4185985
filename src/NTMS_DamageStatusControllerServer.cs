/*
 * Wire message pairing a SequenzID with a damage-status payload; Serialize writes the ID as a
 * packed uint and then the payload, and Deserialize must read them back in that same order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_DamageStatusControllerServer : NTMessageBase
{
    public int SequenzID;
    public NTS_DamageStatusControllerServer NTS_DamageStatusControllerServer;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_DamageStatusControllerServer_None(writer, NTS_DamageStatusControllerServer);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_DamageStatusControllerServer = Unity.GeneratedNetworkCode._ReadNTS_DamageStatusControllerServer_None(reader);
    }
}
