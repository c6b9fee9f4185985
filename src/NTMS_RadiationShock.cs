/*
 * Message for one pack of a radiation shock produced by NTS_RadiationShock.GetSplitList. A packed
 * sequence ID is written first, then the pack's payload.
 */
using UnityEngine.Networking;

public class NTMS_RadiationShock : NTMessageBase
{
    public int SequenzID;
    public NTS_RadiationShock NTS_RadiationShock;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_RadiationShock);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_RadiationShock = reader.ReadNTS_RadiationShock();
    }
}
