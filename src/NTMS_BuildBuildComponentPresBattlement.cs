/*
 * Server broadcast of a battlement build. The sequence ID is written first as a packed unsigned
 * integer, followed by the battlement payload. Deserialize must read them back in that same order.
 */
using UnityEngine.Networking;

public partial class NTMS_BuildBuildComponentPresBattlement : NTMessageBase
{
    public NTS_BuildBattlementInfoTotal NTS_BuildBattlementInfoTotal;

    public int SequenzID;

    public NTMS_BuildBuildComponentPresBattlement() { }

    public override void Serialize(NetworkWriter writer)
    {
        // The int is cast to uint so it can be packed, and the read casts it back, which restores
        // the original int.
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_BuildBattlementInfoTotal_None(writer, NTS_BuildBattlementInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_BuildBattlementInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_BuildBattlementInfoTotal_None(reader);
    }
}
