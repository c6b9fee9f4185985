using UnityEngine.Networking;

/// <summary>
/// Objects every client destroys by their network identities, with the skill the working colonist gained.
/// </summary>
public class NTMS_DestroyByNTIdendtityIDNpcSkill : NTMessageBase
{
    public int SequenzID;
    public NTS_DestroyByNTIdentidyIDWithNpcSkill NTS_DestroyByNTIdentidyIDWithNpcSkill;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_DestroyByNTIdentidyIDWithNpcSkill_None(writer, NTS_DestroyByNTIdentidyIDWithNpcSkill);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_DestroyByNTIdentidyIDWithNpcSkill = Unity.GeneratedNetworkCode._ReadNTS_DestroyByNTIdentidyIDWithNpcSkill_None(reader);
    }
}
