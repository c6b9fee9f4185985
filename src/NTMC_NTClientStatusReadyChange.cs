/*
 * Client-to-server message carrying one ready status, written as a plain 32-bit int and cast back
 * without a range check.
 */
using UnityEngine.Networking;

public class NTMC_NTClientStatusReadyChange : NTMessageBase
{
    public NTClient.STATUS_READY StatusReady;

    public NTMC_NTClientStatusReadyChange() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write((int)StatusReady);
    }

    public override void Deserialize(NetworkReader reader)
    {
        StatusReady = (NTClient.STATUS_READY)reader.ReadInt32();
    }
}
