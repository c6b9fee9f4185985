/*
 * Makes one NTS_StateUpdateChangeName the whole message body, encoded and decoded by generated
 * network code.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateChangeName from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateChangeName : NTMessageBase
{
    public NTS_StateUpdateChangeName NTS_StateUpdateChangeName;

    /// <summary>
    /// Writes only the payload, so nothing precedes it on the wire.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateChangeName_None(writer, NTS_StateUpdateChangeName);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateChangeName = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateChangeName_None(reader);
    }
}
