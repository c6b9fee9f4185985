/*
 * Wraps state payloads so they can travel through UNet's NetworkWriter and NetworkReader, with one
 * message class per payload type. Each class derives from NTMessageBase and holds a single payload
 * field. It overrides Serialize and Deserialize to pass that field to a matching write or read
 * helper in Unity.GeneratedNetworkCode. The sender assigns the field and calls Serialize. The
 * receiver creates an empty instance and calls Deserialize, which replaces the field with the
 * value it reads. Within each class, both methods must use the helpers for the same payload type,
 * or the receiver would decode the bytes as the wrong structure.
 */
using UnityEngine.Networking;
using UnityEngine;

/// <summary>
/// Carries one NTS_StateUpdateBuildForbidModule value, and the generated writer's output for that
/// value is the whole body of the message.
/// </summary>
public class NTMC_StateUpdateBuildForbidModule: NTMessageBase
{
    /// <summary>
    /// Keeps its default value until assigned, and Serialize writes whatever this field holds at
    /// the moment it is called.
    /// </summary>
    public NTS_StateUpdateBuildForbidModule NTS_StateUpdateBuildForbidModule;

    /// <summary>
    /// The empty parameterless constructor lets a receiver create the message first and fill it
    /// through Deserialize afterwards.
    /// </summary>
    public NTMC_StateUpdateBuildForbidModule()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        // All encoding is delegated to the generated writer. Anything written before or after this
        // call would also have to be read, in the same order, by Deserialize.
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildForbidModule_None(writer, this.NTS_StateUpdateBuildForbidModule);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Overwrites the field with the freshly read value instead of merging it into the previous
        // one.
        this.NTS_StateUpdateBuildForbidModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildForbidModule_None(reader);
    }
}

/// <summary>
/// Follows the same pattern for NTS_StateUpdateBuildPowerModule: the single field is the entire
/// message body, written and read back by its own generated helper pair.
/// </summary>
public class NTMC_StateUpdateBuildPowerModule: NTMessageBase
{
    public NTS_StateUpdateBuildPowerModule NTS_StateUpdateBuildPowerModule;

    public NTMC_StateUpdateBuildPowerModule()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildPowerModule_None(writer, this.NTS_StateUpdateBuildPowerModule);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildPowerModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildPowerModule_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildDoorTPNL. Serialize and Deserialize name the same payload type, which
/// keeps the byte layout identical between sender and receiver.
/// </summary>
public class NTMC_StateUpdateBuildDoorTPNL: NTMessageBase
{
    public NTS_StateUpdateBuildDoorTPNL NTS_StateUpdateBuildDoorTPNL;

    public NTMC_StateUpdateBuildDoorTPNL()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildDoorTPNL_None(writer, this.NTS_StateUpdateBuildDoorTPNL);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildDoorTPNL = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildDoorTPNL_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentLightningProtector. If this message is sent before the field
/// is assigned, it carries that type's default value.
/// </summary>
public class NTMC_StateUpdateBuildComponentLightningProtector: NTMessageBase
{
    public NTS_StateUpdateBuildComponentLightningProtector NTS_StateUpdateBuildComponentLightningProtector;

    public NTMC_StateUpdateBuildComponentLightningProtector()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentLightningProtector_None(writer, this.NTS_StateUpdateBuildComponentLightningProtector);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentLightningProtector = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentLightningProtector_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateNpcCS. Serialize reads the field at call time, so new state must be
/// assigned before each send.
/// </summary>
public class NTMC_StateUpdateNpcCS: NTMessageBase
{
    public NTS_StateUpdateNpcCS NTS_StateUpdateNpcCS;

    public NTMC_StateUpdateNpcCS()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcCS_None(writer, this.NTS_StateUpdateNpcCS);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateNpcCS = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcCS_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBCMPriority. This override writes nothing besides the payload itself, with
/// no header or extra fields of its own.
/// </summary>
public class NTMC_StateUpdateBCMPriority: NTMessageBase
{
    public NTS_StateUpdateBCMPriority NTS_StateUpdateBCMPriority;

    public NTMC_StateUpdateBCMPriority()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBCMPriority_None(writer, this.NTS_StateUpdateBCMPriority);
    }

    /// <summary>
    /// Any payload already held by this instance is discarded when a new one is read.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBCMPriority = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBCMPriority_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentSprinkler and relies entirely on the generated sprinkler
/// helpers for its wire format.
/// </summary>
public class NTMC_StateUpdateBuildComponentSprinkler: NTMessageBase
{
    public NTS_StateUpdateBuildComponentSprinkler NTS_StateUpdateBuildComponentSprinkler;

    public NTMC_StateUpdateBuildComponentSprinkler()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentSprinkler_None(writer, this.NTS_StateUpdateBuildComponentSprinkler);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentSprinkler = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentSprinkler_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentReactorComponent. Renaming the payload type also means
/// switching both generated helper names below.
/// </summary>
public class NTMC_StateUpdateBuildComponentReactorComponent: NTMessageBase
{
    public NTS_StateUpdateBuildComponentReactorComponent NTS_StateUpdateBuildComponentReactorComponent;

    public NTMC_StateUpdateBuildComponentReactorComponent()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentReactorComponent_None(writer, this.NTS_StateUpdateBuildComponentReactorComponent);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentReactorComponent = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentReactorComponent_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentDisposal, using one field, one write helper and one read
/// helper.
/// </summary>
public class NTMC_StateUpdateBuildComponentDisposal: NTMessageBase
{
    public NTS_StateUpdateBuildComponentDisposal NTS_StateUpdateBuildComponentDisposal;

    public NTMC_StateUpdateBuildComponentDisposal()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentDisposal_None(writer, this.NTS_StateUpdateBuildComponentDisposal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentDisposal = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentDisposal_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentOnWall. The reader on the receiving side must pick this class
/// so that the matching read helper decodes the bytes.
/// </summary>
public class NTMC_StateUpdateBuildComponentOnWall: NTMessageBase
{
    public NTS_StateUpdateBuildComponentOnWall NTS_StateUpdateBuildComponentOnWall;

    public NTMC_StateUpdateBuildComponentOnWall()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentOnWall_None(writer, this.NTS_StateUpdateBuildComponentOnWall);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentOnWall = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentOnWall_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentInteraction, and its Deserialize assigns the whole payload in
/// one step.
/// </summary>
public class NTMC_StateUpdateBuildComponentInteraction: NTMessageBase
{
    public NTS_StateUpdateBuildComponentInteraction NTS_StateUpdateBuildComponentInteraction;

    public NTMC_StateUpdateBuildComponentInteraction()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentInteraction_None(writer, this.NTS_StateUpdateBuildComponentInteraction);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentInteraction = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentInteraction_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentArtillery. Changing this payload's fields changes the bytes
/// on both ends together, because the helper pair is generated for the type.
/// </summary>
public class NTMC_StateUpdateBuildComponentArtillery: NTMessageBase
{
    public NTS_StateUpdateBuildComponentArtillery NTS_StateUpdateBuildComponentArtillery;

    public NTMC_StateUpdateBuildComponentArtillery()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentArtillery_None(writer, this.NTS_StateUpdateBuildComponentArtillery);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentArtillery = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentArtillery_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentCraft, adding no logic beyond routing the field through its
/// helper pair.
/// </summary>
public class NTMC_StateUpdateBuildComponentCraft: NTMessageBase
{
    public NTS_StateUpdateBuildComponentCraft NTS_StateUpdateBuildComponentCraft;

    public NTMC_StateUpdateBuildComponentCraft()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentCraft_None(writer, this.NTS_StateUpdateBuildComponentCraft);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentCraft = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentCraft_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateBuildComponentSpaceProgram, and its body holds only the payload written by
/// the generated writer.
/// </summary>
public class NTMC_StateUpdateBuildComponentSpaceProgram: NTMessageBase
{
    public NTS_StateUpdateBuildComponentSpaceProgram NTS_StateUpdateBuildComponentSpaceProgram;

    public NTMC_StateUpdateBuildComponentSpaceProgram()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentSpaceProgram_None(writer, this.NTS_StateUpdateBuildComponentSpaceProgram);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateBuildComponentSpaceProgram = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentSpaceProgram_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateItemContainerTransportType. Its field name and type match, just as in the
/// neighbouring classes.
/// </summary>
public class NTMC_StateUpdateItemContainerTransportType: NTMessageBase
{
    public NTS_StateUpdateItemContainerTransportType NTS_StateUpdateItemContainerTransportType;

    public NTMC_StateUpdateItemContainerTransportType()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateItemContainerTransportType_None(writer, this.NTS_StateUpdateItemContainerTransportType);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateItemContainerTransportType = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateItemContainerTransportType_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateAIMedicalManagerDI, whose encoding is decided entirely by
/// Unity.GeneratedNetworkCode.
/// </summary>
public class NTMC_StateUpdateAIMedicalManagerDI: NTMessageBase
{
    public NTS_StateUpdateAIMedicalManagerDI NTS_StateUpdateAIMedicalManagerDI;

    public NTMC_StateUpdateAIMedicalManagerDI()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAIMedicalManagerDI_None(writer, this.NTS_StateUpdateAIMedicalManagerDI);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateAIMedicalManagerDI = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAIMedicalManagerDI_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateAIPrisonManagerGU, with the same write-on-send and replace-on-receive flow.
/// </summary>
public class NTMC_StateUpdateAIPrisonManagerGU: NTMessageBase
{
    public NTS_StateUpdateAIPrisonManagerGU NTS_StateUpdateAIPrisonManagerGU;

    public NTMC_StateUpdateAIPrisonManagerGU()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAIPrisonManagerGU_None(writer, this.NTS_StateUpdateAIPrisonManagerGU);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateAIPrisonManagerGU = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAIPrisonManagerGU_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateTerrainZonePlants. Deserialize leaves the previous value unused once it
/// returns.
/// </summary>
public class NTMC_StateUpdateTerrainZonePlants: NTMessageBase
{
    public NTS_StateUpdateTerrainZonePlants NTS_StateUpdateTerrainZonePlants;

    public NTMC_StateUpdateTerrainZonePlants()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateTerrainZonePlants_None(writer, this.NTS_StateUpdateTerrainZonePlants);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateTerrainZonePlants = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateTerrainZonePlants_None(reader);
    }
}

public class NTMC_StateUpdateNTCoop: NTMessageBase
{
    /// <summary>
    /// The payload type here is NTS_NTCoopUpdate rather than a StateUpdate-named struct. To send an
    /// empty coop state, assign NTS_NTCoopUpdate.Null() instead of leaving the default, whose
    /// IsNull is false.
    /// </summary>
    public NTS_NTCoopUpdate NTS_NTCoopUpdate;

    public NTMC_StateUpdateNTCoop()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_NTCoopUpdate_None(writer, this.NTS_NTCoopUpdate);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_NTCoopUpdate = Unity.GeneratedNetworkCode._ReadNTS_NTCoopUpdate_None(reader);
    }
}

public partial class NTMC_PlayerSettingsUpdate: NTMessageBase
{
    /// <summary>
    /// Parameterless like the other messages, so Deserialize can run on a freshly created instance.
    /// </summary>
    public NTMC_PlayerSettingsUpdate()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        // Reads the NTS_PlayerSettingsUpdate member and encodes it with the generated helper pair
        // for that payload, as the other classes do.
        Unity.GeneratedNetworkCode._WriteNTS_PlayerSettingsUpdate_None(writer, this.NTS_PlayerSettingsUpdate);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_PlayerSettingsUpdate = Unity.GeneratedNetworkCode._ReadNTS_PlayerSettingsUpdate_None(reader);
    }
}

/// <summary>
/// Wraps NTS_StateUpdateAIItemProductionController, routing the field through its generated write
/// and read helpers.
/// </summary>
public class NTMC_StateUpdateAIItemProductionController : NTMessageBase
{
    public NTS_StateUpdateAIItemProductionController NTS_StateUpdateAIItemProductionController;

    public NTMC_StateUpdateAIItemProductionController()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAIItemProductionController_None(writer, this.NTS_StateUpdateAIItemProductionController);
    }

    public override void Deserialize(NetworkReader reader)
    {
        this.NTS_StateUpdateAIItemProductionController = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAIItemProductionController_None(reader);
    }
}
