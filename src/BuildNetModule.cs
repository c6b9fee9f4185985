/*
 * Six network messages for build-module state updates, each carrying a sequence id, an owner id
 * and one payload struct. Serialize writes the two ids as packed unsigned integers and then hands
 * the payload to its matching writer. Deserialize reads the same three values back in the same
 * order. The classes share no state, and these methods write nothing that names the payload type,
 * so both ends must use the same class for a message to read back correctly.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Fuel-module update; the other five classes repeat this layout with a different payload type.
/// </summary>
public class NTMS_StateUpdateBuildFuelModule : NTMessageBase
{
    /// <summary>
    /// Written first on the wire. Both ids are plain ints with no range check, so any value is sent
    /// as its unsigned bit pattern.
    /// </summary>
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildFuelModule NTS_StateUpdateBuildFuelModule;

    public override void Serialize(NetworkWriter writer)
    {
        // In the default unchecked context the cast keeps the bit pattern, so a negative id still
        // round-trips to the same int. It encodes as a large unsigned value, though, and takes
        // more bytes than a small positive id.
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        // The payload goes last. Deserialize must read it after both ids, because the stream has
        // no markers to find fields by.
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildFuelModule_None(writer, NTS_StateUpdateBuildFuelModule);
    }
    public override void Deserialize(NetworkReader reader)
    {
        // Reads must mirror Serialize exactly. Swapping these two lines would put the owner id
        // into SequenzID with no error raised.
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        // Assigns whatever the payload reader returns, replacing the field rather than merging
        // with its earlier contents.
        NTS_StateUpdateBuildFuelModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildFuelModule_None(reader);
    }
}
/// <summary>
/// Same id-then-payload layout, carrying a fuel-rod module payload.
/// </summary>
public class NTMS_StateUpdateBuildFuelRodModule : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildFuelRodModule NTS_StateUpdateBuildFuelRodModule;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildFuelRodModule_None(writer, NTS_StateUpdateBuildFuelRodModule);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildFuelRodModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildFuelRodModule_None(reader);
    }
}
/// <summary>
/// Same layout, carrying a forbid-module payload.
/// </summary>
public class NTMS_StateUpdateBuildForbidModule : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildForbidModule NTS_StateUpdateBuildForbidModule;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildForbidModule_None(writer, NTS_StateUpdateBuildForbidModule);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildForbidModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildForbidModule_None(reader);
    }
}
/// <summary>
/// Same layout, carrying a power-module payload.
/// </summary>
public class NTMS_StateUpdateBuildPowerModule : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildPowerModule NTS_StateUpdateBuildPowerModule;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildPowerModule_None(writer, NTS_StateUpdateBuildPowerModule);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildPowerModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildPowerModule_None(reader);
    }
}
/// <summary>
/// Same layout, carrying a DoorTPNL payload.
/// </summary>
public class NTMS_StateUpdateBuildDoorTPNL : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildDoorTPNL NTS_StateUpdateBuildDoorTPNL;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildDoorTPNL_None(writer, NTS_StateUpdateBuildDoorTPNL);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildDoorTPNL = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildDoorTPNL_None(reader);
    }
}
/// <summary>
/// Same layout, carrying a lightning-protector component payload.
/// </summary>
public class NTMS_StateUpdateBuildComponentLightningProtector : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildComponentLightningProtector NTS_StateUpdateBuildComponentLightningProtector;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentLightningProtector_None(writer, NTS_StateUpdateBuildComponentLightningProtector);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        // As in every class here, any change to this payload's reader must be matched by its
        // writer on the sending side, or every field read after the change shifts.
        NTS_StateUpdateBuildComponentLightningProtector = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentLightningProtector_None(reader);
    }
}
