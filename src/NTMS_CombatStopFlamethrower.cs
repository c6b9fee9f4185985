/*
 * Message carrying a sequence ID and an NTS_CombatSetNpcAmmoUseControllerFuelInfo payload, which
 * the client applies to an NPC's flamethrower. The field keeps the name NTS_CombatStopFlamethrower
 * although its type is the fuel-info payload.
 */
using UnityEngine.Networking;

public class NTMS_CombatStopFlamethrower : NTMessageBase
{
    public int SequenzID;
    public NTS_CombatSetNpcAmmoUseControllerFuelInfo NTS_CombatStopFlamethrower;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_CombatStopFlamethrower);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CombatStopFlamethrower = reader.ReadNTS_CombatSetNpcAmmoUseControllerFuelInfo();
    }
}
