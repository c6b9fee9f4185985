/*
 * Wraps a single artillery ammo change payload for sending. Writing and reading go only through
 * the generated functions for that payload, so the bytes sent are exactly what those functions
 * produce.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentArtilleryChangeAmmo : NTMessageBase
{
    public NTS_BuildComponentArtilleryChangeAmmo NTS_BuildComponentArtilleryChangeAmmo;

    public NTMC_BuildComponentArtilleryChangeAmmo() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentArtilleryChangeAmmo_None(writer, NTS_BuildComponentArtilleryChangeAmmo);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentArtilleryChangeAmmo = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentArtilleryChangeAmmo_None(reader);
    }
}
