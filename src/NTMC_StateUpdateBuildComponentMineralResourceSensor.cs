/*
 * Wraps one NTS_StateUpdateBuildComponentResourceScanner, not a type named for mineral sensors, so
 * its wire format follows that payload type's generated read and write routines.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildComponentResourceScanner from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildComponentMineralResourceSensor : NTMessageBase
{
    public NTS_StateUpdateBuildComponentResourceScanner NTS_StateUpdateBuildComponentResourceScanner;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentResourceScanner_None(writer, NTS_StateUpdateBuildComponentResourceScanner);
    }

    /// <summary>
    /// Must consume exactly the bytes Serialize produced, using the matching generated reader.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateBuildComponentResourceScanner = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentResourceScanner_None(reader);
    }
}
