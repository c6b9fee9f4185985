/*
 * Network message that carries one animal cage update payload. Serialize and Deserialize hand the
 * payload to the generated writer and reader, so the message's wire form is that payload and
 * nothing else.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentAnimalCageUpdate : NTMessageBase
{
    public NTS_BuildComponentAnimalCageUpdate NTS_BuildComponentAnimalCageUpdate;

    public NTMC_BuildComponentAnimalCageUpdate() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentAnimalCageUpdate_None(writer, NTS_BuildComponentAnimalCageUpdate);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentAnimalCageUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentAnimalCageUpdate_None(reader);
    }
}
