/*
 * Defines the network messages that start NPC and creature jobs or change their state, plus helper
 * structs that turn game objects into network identity ints and back and that lock or unlock job
 * targets. Each message class's Serialize writes its header fields, then hands its payload struct
 * to the matching GeneratedNetworkCode writer. Its Deserialize reads the same fields in the same
 * order through the matching reader, so the two methods must change together.
 * NTS_PathNavigatorInit and NTS_NpcJobsFinish reuse static lists as scratch space, so a list they
 * return is overwritten by the next call to a method of the same struct. The LockNTS methods
 * resolve ids through NTIdentityManager and call SetLockedNT on every object found, passing the
 * same reference, flag and owner id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class NTMS_NpcJobBurningInit : NTMessageBase
{
     /// <summary>
     /// Payload for the burning job. It goes on the wire after SequenzID.
     /// </summary>
     public NTS_NpcJobBurningInit NTS_NpcJobBurningInit;

     /// <summary>
     /// Sent as a packed unsigned 32-bit value, so small non-negative numbers take the fewest
     /// bytes. A negative int is cast to a large uint and back.
     /// </summary>
     public int SequenzID;

     /// <summary>
     /// Empty constructor. Both fields keep their defaults until Deserialize or the caller sets
     /// them.
     /// </summary>
     public NTMS_NpcJobBurningInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobBurningInit

	public override void Serialize(NetworkWriter writer)
	{
	    // SequenzID must be written first because Deserialize reads it first. Reordering only one
	    // side would shift every later byte of the payload.
	    writer.WritePackedUInt32((uint)SequenzID);
	    // The payload layout is set entirely by the GeneratedNetworkCode writer for this struct
	    // type.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobBurningInit_None(writer, this.NTS_NpcJobBurningInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    // Mirrors the write in Serialize: the packed uint is read back and cast to int before the
	    // payload is read.
	    SequenzID = (int)reader.ReadPackedUInt32();
	    this.NTS_NpcJobBurningInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBurningInit_None(reader);
	}
	#endregion
}
public partial class NTMC_CreatureJobGoToTerrainBlockInit : NTMessageBase
{
     public NTS_CreatureJobGoToTerrainBlockInit NTS_CreatureJobGoToTerrainBlockInit;
     /// <summary>
     /// A single bool written ahead of the payload. Every message class in this file that has this
     /// field keeps the same bool-then-payload order.
     /// </summary>
     public bool IsPlayerCommand;

     public NTMC_CreatureJobGoToTerrainBlockInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_CreatureJobGoToTerrainBlockInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Written before the payload so Deserialize can read it with one ReadBoolean before
	    // calling the struct reader.
	    writer.Write(IsPlayerCommand);
	    Unity.GeneratedNetworkCode._WriteNTS_CreatureJobGoToTerrainBlockInit_None(writer, this.NTS_CreatureJobGoToTerrainBlockInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    // Must stay the first read. Reading the payload first would treat the bool byte as payload
	    // data.
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_CreatureJobGoToTerrainBlockInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobGoToTerrainBlockInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobMakeScienceInit : NTMessageBase
{
     /// <summary>
     /// Payload for the science job, read and written by the GeneratedNetworkCode helpers for its
     /// own type.
     /// </summary>
     public NTS_NpcJobMakeScienceInit NTS_NpcJobMakeScienceInit;
     public bool IsPlayerCommand;

     public NTMC_NpcJobMakeScienceInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobMakeScienceInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Same bool-then-payload layout as the other command messages. The receiver gets the flag
	    // before the job data.
	    writer.Write(IsPlayerCommand);
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobMakeScienceInit_None(writer, this.NTS_NpcJobMakeScienceInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobMakeScienceInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobMakeScienceInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobEquipInit : NTMessageBase
{
     /// <summary>
     /// This message has no IsPlayerCommand field, so its stream contains only the payload struct.
     /// </summary>
     public NTS_NpcJobEquipInit NTS_NpcJobEquipInit;

     public NTMC_NpcJobEquipInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobEquipInit

	public override void Serialize(NetworkWriter writer)
	{
	    // The whole message is the payload, so sender and receiver only need to agree on the
	    // struct's own layout.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobEquipInit_None(writer, this.NTS_NpcJobEquipInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcJobEquipInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobEquipInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobTransportItemToZoneInit : NTMessageBase
{
     /// <summary>
     /// Payload describing the item transport to a zone.
     /// </summary>
     public NTS_NpcJobTransportItemToZoneInit NTS_NpcJobTransportItemToZoneInit;
     public bool IsPlayerCommand;

     public NTMC_NpcJobTransportItemToZoneInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobTransportItemToZoneInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Bool first, then payload. Deserialize below uses the same order.
	    writer.Write(IsPlayerCommand);
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemToZoneInit_None(writer, this.NTS_NpcJobTransportItemToZoneInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobTransportItemToZoneInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemToZoneInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobTransportFuelToBuildComponentInit : NTMessageBase
{
     /// <summary>
     /// Unlike most message classes here, the field name has no NTS_ prefix. Serialize and
     /// Deserialize refer to it by this name.
     /// </summary>
     public NTS_NpcJobTransportFuelToBuildComponentInit NpcJobTransportFuelToBuildComponentInit;
     public bool IsPlayerCommand;

     public NTMC_NpcJobTransportFuelToBuildComponentInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobTransportFuelToBuildComponentInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // Uses the writer for NTS_NpcJobTransportFuelToBuildComponentInit, matching the field's
	    // declared type.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportFuelToBuildComponentInit_None(writer, NpcJobTransportFuelToBuildComponentInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    NpcJobTransportFuelToBuildComponentInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportFuelToBuildComponentInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobTransportItemToBuildComponentInit : NTMessageBase
{
     /// <summary>
     /// Payload for carrying an item to a build component.
     /// </summary>
     public NTS_NpcJobTransportItemToBuildComponentInit NTS_NpcJobTransportItemToBuildComponentInit;
     public bool IsPlayerCommand;

     public NTMC_NpcJobTransportItemToBuildComponentInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobTransportItemToBuildComponentInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // The flag goes ahead of the payload, as in the other transport messages.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemToBuildComponentInit_None(writer, this.NTS_NpcJobTransportItemToBuildComponentInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobTransportItemToBuildComponentInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemToBuildComponentInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobCraftInit : NTMessageBase
{
     /// <summary>
     /// The field is named for crafting, but its type is NTS_NpcJobBuildComponentActionInit. The
     /// wire format is therefore that struct's layout.
     /// </summary>
     public NTS_NpcJobBuildComponentActionInit NTS_NpcJobCraftInit;
     public bool IsPlayerCommand;

     public NTMC_NpcJobCraftInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobCraftInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // Encodes with the BuildComponentActionInit writer because that is the field's type. The
	    // receiver must decode with the matching reader, as Deserialize does.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobBuildComponentActionInit_None(writer, NTS_NpcJobCraftInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    NTS_NpcJobCraftInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBuildComponentActionInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobMedicateInit : NTMessageBase
{
     /// <summary>
     /// Medicate messages carry no IsPlayerCommand flag, only this payload.
     /// </summary>
     public NTS_NpcJobMedicateInit NTS_NpcJobMedicateInit;

     public NTMC_NpcJobMedicateInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobMedicateInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Payload-only message, so Serialize is a single helper call.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobMedicateInit_None(writer, this.NTS_NpcJobMedicateInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcJobMedicateInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobMedicateInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobTransportItemFromBuildComponentInit : NTMessageBase
{
     /// <summary>
     /// Payload for carrying an item away from a build component.
     /// </summary>
     public NTS_NpcJobTransportItemFromBuildComponentInit NTS_NpcJobTransportItemFromBuildComponentInit;
     public bool IsPlayerCommand;

     public NTMC_NpcJobTransportItemFromBuildComponentInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobTransportItemFromBuildComponentInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // Bool then payload, mirrored in Deserialize.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemFromBuildComponentInit_None(writer, this.NTS_NpcJobTransportItemFromBuildComponentInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobTransportItemFromBuildComponentInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemFromBuildComponentInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobTerrainPlantPrepareInit : NTMessageBase
{
     /// <summary>
     /// Payload for preparing a plant zone on terrain.
     /// </summary>
     public NTS_NpcJobTerrainPlantPrepareInit NTS_NpcJobTerrainPlantPrepareInit;
     public bool IsPlayerCommand;
     
     public NTMC_NpcJobTerrainPlantPrepareInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobTerrainPlantPrepareInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // Same bool-then-payload layout as the harvest message below.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobTerrainPlantPrepareInit_None(writer, this.NTS_NpcJobTerrainPlantPrepareInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobTerrainPlantPrepareInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTerrainPlantPrepareInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobTerrainPlantHarvestInit : NTMessageBase
{
     /// <summary>
     /// Payload for harvesting a plant zone on terrain.
     /// </summary>
     public NTS_NpcJobTerrainPlantHarvestInit NTS_NpcJobTerrainPlantHarvestInit;
     public bool IsPlayerCommand;
     
     public NTMC_NpcJobTerrainPlantHarvestInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobTerrainPlantHarvestInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // The flag travels first, so the receiver knows the command source before reading the job
	    // data.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobTerrainPlantHarvestInit_None(writer, this.NTS_NpcJobTerrainPlantHarvestInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobTerrainPlantHarvestInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTerrainPlantHarvestInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobTransportItemToBuildComponentPreInit : NTMessageBase
{
     /// <summary>
     /// Payload for carrying items to a pre-build component.
     /// </summary>
     public NTS_NpcJobTransportItemToBuildComponentPreInit NTS_NpcJobTransportItemToBuildComponentPreInit;
     public bool IsPlayerCommand;
     
     public NTMC_NpcJobTransportItemToBuildComponentPreInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobTransportItemToBuildComponentPreInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // Bool first, payload second. Changing this order requires the same change in Deserialize.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemToBuildComponentPreInit_None(writer, this.NTS_NpcJobTransportItemToBuildComponentPreInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobTransportItemToBuildComponentPreInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemToBuildComponentPreInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobBuildClearItemsInit : NTMessageBase
{
     /// <summary>
     /// Payload for clearing items from a build site.
     /// </summary>
     public NTS_NpcJobBuildClearItemsInit NTS_NpcJobBuildClearItemsInit;
     public bool IsPlayerCommand;
     
     public NTMC_NpcJobBuildClearItemsInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobBuildClearItemsInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // Same two-part layout as the other command messages.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobBuildClearItemsInit_None(writer, this.NTS_NpcJobBuildClearItemsInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobBuildClearItemsInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBuildClearItemsInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobBuildBuildComponentPreInit : NTMessageBase
{
     /// <summary>
     /// Payload for building a pre-build component.
     /// </summary>
     public NTS_NpcJobBuildBuildComponentPreInit NTS_NpcJobBuildBuildComponentPreInit;
     public bool IsPlayerCommand;
     
     public NTMC_NpcJobBuildBuildComponentPreInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobBuildBuildComponentPreInit

	public override void Serialize(NetworkWriter writer)
	{
	    writer.Write(IsPlayerCommand);
	    // Bool then payload, read back in that order below.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobBuildBuildComponentPreInit_None(writer, this.NTS_NpcJobBuildBuildComponentPreInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_NpcJobBuildBuildComponentPreInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBuildBuildComponentPreInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobRepairBuildComponentInit : NTMessageBase
{
     /// <summary>
     /// Repair messages carry only the payload struct, with no command flag.
     /// </summary>
     public NTS_NpcJobRepairBuildComponentInit NTS_NpcJobRepairBuildComponentInit;

     public NTMC_NpcJobRepairBuildComponentInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobRepairBuildComponentInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Single helper call, because the payload is the whole message.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobRepairBuildComponentInit_None(writer, this.NTS_NpcJobRepairBuildComponentInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcJobRepairBuildComponentInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobRepairBuildComponentInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobUseArtilleryInit : NTMessageBase
{
     /// <summary>
     /// Artillery-use payload. There is no IsPlayerCommand flag for this message.
     /// </summary>
     public NTS_NpcJobUseArtilleryInit NTS_NpcJobUseArtilleryInit;

     public NTMC_NpcJobUseArtilleryInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobUseArtilleryInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Payload-only serialization.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobUseArtilleryInit_None(writer, this.NTS_NpcJobUseArtilleryInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcJobUseArtilleryInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobUseArtilleryInit_None(reader);
	}
	#endregion
}
public partial class NTMC_CreatureJobStayInit : NTMessageBase
{
     /// <summary>
     /// Payload for the creature stay job. This message has no command flag.
     /// </summary>
     public NTS_CreatureJobStayInit NTS_CreatureJobStayInit;

     public NTMC_CreatureJobStayInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_CreatureJobStayInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Writes only the payload, so the reader side reads only the payload.
	    Unity.GeneratedNetworkCode._WriteNTS_CreatureJobStayInit_None(writer, this.NTS_CreatureJobStayInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_CreatureJobStayInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobStayInit_None(reader);
	}
	#endregion
}
public partial class NTMC_CreatureJobConsumeInit : NTMessageBase
{
     /// <summary>
     /// Payload for the creature consume job.
     /// </summary>
     public NTS_CreatureJobConsumeInit NTS_CreatureJobConsumeInit;
     public bool IsPlayerCommand;
     
     public NTMC_CreatureJobConsumeInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_CreatureJobConsumeInit

	public override void Serialize(NetworkWriter writer)
	{
	    // The command flag precedes the consume payload.
	    writer.Write(IsPlayerCommand);
	    Unity.GeneratedNetworkCode._WriteNTS_CreatureJobConsumeInit_None(writer, this.NTS_CreatureJobConsumeInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_CreatureJobConsumeInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobConsumeInit_None(reader);
	}
	#endregion
}
public partial class NTMC_CreatureJobInteractInit : NTMessageBase
{
     /// <summary>
     /// Payload for the creature interact job.
     /// </summary>
     public NTS_CreatureJobInteractInit NTS_CreatureJobInteractInit;
     public bool IsPlayerCommand;
     
     public NTMC_CreatureJobInteractInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_CreatureJobInteractInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Bool then payload, in the same order Deserialize reads them.
	    writer.Write(IsPlayerCommand);
	    Unity.GeneratedNetworkCode._WriteNTS_CreatureJobInteractInit_None(writer, this.NTS_CreatureJobInteractInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_CreatureJobInteractInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobInteractInit_None(reader);
	}
	#endregion
}
/// <summary>
/// Declared without partial, so all of this class's members are in this declaration.
/// </summary>
public class NTMC_NpcSetCombatState : NTMessageBase
{
     /// <summary>
     /// Combat-state payload, sent on its own with no flag.
     /// </summary>
     public NTS_NpcSetCombatState NTS_NpcSetCombatState;

     public NTMC_NpcSetCombatState()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcSetCombatState

	public override void Serialize(NetworkWriter writer)
	{
	    // The whole message is this one struct, encoded by its GeneratedNetworkCode writer.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcSetCombatState_None(writer, this.NTS_NpcSetCombatState);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcSetCombatState = Unity.GeneratedNetworkCode._ReadNTS_NpcSetCombatState_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobCombatRangeInit : NTMessageBase
{
     /// <summary>
     /// Ranged-combat start payload, with no command flag.
     /// </summary>
     public NTS_NpcJobCombatRangeInit NTS_NpcJobCombatRangeInit;

     public NTMC_NpcJobCombatRangeInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobCombatRangeInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Payload-only serialization, like the other combat messages.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobCombatRangeInit_None(writer, this.NTS_NpcJobCombatRangeInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcJobCombatRangeInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobCombatRangeInit_None(reader);
	}
	#endregion
}
/// <summary>
/// Non-partial like NTMC_NpcSetCombatState. It carries only the target-update payload.
/// </summary>
public class NTMC_NpcJobCombatRangeTargetUpdate : NTMessageBase
{
     public NTS_NpcJobCombatRangeTargetUpdate NTS_NpcJobCombatRangeTargetUpdate;

     public NTMC_NpcJobCombatRangeTargetUpdate()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobCombatRangeTargetUpdate

	public override void Serialize(NetworkWriter writer)
	{
	    // A single struct write makes up the entire message.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobCombatRangeTargetUpdate_None(writer, this.NTS_NpcJobCombatRangeTargetUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcJobCombatRangeTargetUpdate = Unity.GeneratedNetworkCode._ReadNTS_NpcJobCombatRangeTargetUpdate_None(reader);
	}
	#endregion
}
public partial class NTMC_CreatureJobCombatMeleeInit : NTMessageBase
{
     /// <summary>
     /// Melee-combat start payload.
     /// </summary>
     public NTS_CreatureJobCombatMeleeInit NTS_CreatureJobCombatMeleeInit;
     public bool IsPlayerCommand;
     
     public NTMC_CreatureJobCombatMeleeInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_CreatureJobCombatMeleeInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Melee is the only combat message in this file that sends IsPlayerCommand before its
	    // payload.
	    writer.Write(IsPlayerCommand);
	    Unity.GeneratedNetworkCode._WriteNTS_CreatureJobCombatMeleeInit_None(writer, this.NTS_CreatureJobCombatMeleeInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    IsPlayerCommand = reader.ReadBoolean();
	    this.NTS_CreatureJobCombatMeleeInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobCombatMeleeInit_None(reader);
	}
	#endregion
}
public partial class NTMC_NpcJobBurningInit : NTMessageBase
{
     /// <summary>
     /// Same payload type as NTMS_NpcJobBurningInit, but this message sends no SequenzID, so the
     /// two byte streams differ.
     /// </summary>
     public NTS_NpcJobBurningInit NTS_NpcJobBurningInit;

     public NTMC_NpcJobBurningInit()
     {
     }
	#region Auto-Generated NetworkMessage (Thu Sep 12 12:50:45 2019)
	//NetworkMessage type:  NTS_NpcJobBurningInit

	public override void Serialize(NetworkWriter writer)
	{
	    // Writes only the payload, whereas the NTMS variant writes a packed SequenzID first.
	    Unity.GeneratedNetworkCode._WriteNTS_NpcJobBurningInit_None(writer, this.NTS_NpcJobBurningInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
	    this.NTS_NpcJobBurningInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBurningInit_None(reader);
	}
	#endregion
}
/// <summary>
/// Carries a path request as identity ids so it can be sent over the network. The ConvertFrom
/// overloads build it from terrain blocks, and the ConvertTo methods turn the ids back into terrain
/// blocks.
/// </summary>
public struct NTS_PathNavigatorInit
{
     /// <summary>
     /// Static scratch list with starting capacity 16, shared by every conversion method of this
     /// struct. A list returned by ConvertToTerrainBlocksTarget is cleared and refilled by the next
     /// ConvertFrom or ConvertTo call, so copy it if it must be kept.
     /// </summary>
     public static List<TerrainBlock> TerrainBlocksCheck = new List<TerrainBlock>(16);

     /// <summary>
     /// Network id of the start block, taken from NTIdentityManager.GetTerrainBlockNTID.
     /// </summary>
     public int TerrainBlockStart;
     /// <summary>
     /// Ids of the end blocks, in the order they were given. ConvertToTerrainBlockTarget uses the
     /// last one.
     /// </summary>
     public int[] TerrainBlocksEnd;
     public float EndRotation;
     /// <summary>
     /// None of the methods of this struct assign this field, so after ConvertFrom it is 0.
     /// </summary>
     public byte TargetsReached;

     /// <summary>
     /// Builds a new id array with one entry per end block, in list order. For example, three end
     /// blocks give an array of length 3. An empty list gives an empty array.
     /// </summary>
     public static NTS_PathNavigatorInit ConvertFrom(TerrainBlock terrainBlockStart, List<TerrainBlock> terrainBlocksEnd
        , float endRotation)
     {
          NTS_PathNavigatorInit nts = new NTS_PathNavigatorInit()
          {
               TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(terrainBlockStart),
               EndRotation = endRotation,
          };
          // The array is sized from Count, so the loop over Length visits every list element
          // exactly once.
          nts.TerrainBlocksEnd = new int[terrainBlocksEnd.Count];
          for (int i = 0; i < nts.TerrainBlocksEnd.Length; i++)
          {
               nts.TerrainBlocksEnd[i] = NTIdentityManager.GetTerrainBlockNTID(terrainBlocksEnd[i]);
          }

          return nts;
     }
     /// <summary>
     /// Wraps the single end block in the shared list and delegates. This is safe because the
     /// callee copies the ids into a fresh array before returning.
     /// </summary>
     public static NTS_PathNavigatorInit ConvertFrom(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd
        , float endRotation)
     {
          TerrainBlocksCheck.Clear();
          TerrainBlocksCheck.Add(terrainBlockEnd);
          return ConvertFrom(terrainBlockStart, TerrainBlocksCheck, endRotation);
     }
     /// <summary>
     /// The single-block form uses the same block as start and end, with rotation 0.
     /// </summary>
     public static NTS_PathNavigatorInit ConvertFrom(TerrainBlock terrainBlock)
     {
          TerrainBlocksCheck.Clear();
          TerrainBlocksCheck.Add(terrainBlock);
          return ConvertFrom(terrainBlock, TerrainBlocksCheck, 0);
     }

     /// <summary>
     /// Resolves each id back to a TerrainBlock in stored order. The result is the shared static
     /// list, not a new one.
     /// </summary>
     public static List<TerrainBlock> ConvertToTerrainBlocksTarget(NTS_PathNavigatorInit nts)
     {
          TerrainBlocksCheck.Clear();
          for (int i = 0; i < nts.TerrainBlocksEnd.Length; i++)
          {
               TerrainBlocksCheck.Add(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[i]));
          }

          return TerrainBlocksCheck;
     }
	public static TerrainBlock ConvertToTerrainBlockTarget(NTS_PathNavigatorInit nts)
     {
          // Picks the last id. With three ids it reads index 2. The array must have at least one
          // entry, or indexing at -1 throws.
          return NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[nts.TerrainBlocksEnd.Length - 1]);
     }
	public static TerrainBlock ConvertToTerrainBlockTargetAt(NTS_PathNavigatorInit nts, int index)
     {
          // There is no range check, so index must lie between 0 and Length - 1.
          return NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[index]);
     }
}
/// <summary>
/// Describes items to be taken from item containers. Only the container ids are used by the shown
/// locking code.
/// </summary>
public struct NTS_ItemContainerCollector
{
     public int ItemID;
     public int RemoveCount;
     public bool IsIgnoreForbid;

     /// <summary>
     /// Identity ids of the containers. LockNTS resolves each one to an ItemContainer.
     /// </summary>
     public int[] NTIdentidyIDs;

     /// <summary>
     /// Resolves each id to an ItemContainer and locks or unlocks it according to isLock. Ids that
     /// resolve to null are skipped. NTIdentidyIDs must not be null, since its Length is read
     /// first.
     /// </summary>
     public static void LockNTS(NTS_ItemContainerCollector nts, object referencedObject, bool isLock, int ownerID)
     {
          for (int i = 0, iLen = nts.NTIdentidyIDs.Length; i < iLen; i++)
          {
               ItemContainer ic = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyIDs[i]);
               if(ic != null)
               {
                    ic.SetLockedNT(referencedObject, isLock, ownerID);
               }
          }
     }
}

/// <summary>
/// Lists pre-build targets, grouped into entries that each hold ids and slot indices. The Type byte
/// decides what kind of object LockNTS looks the ids up as.
/// </summary>
public struct NTS_BuildComponentsPreNpcTargets
{
     public struct NTS_BCMultiInfo
     {
          /// <summary>
          /// Ids resolved by LockNTS as either BuildComponentPre or
          /// TerrainJobReplaceBuildComponent, depending on Type.
          /// </summary>
          public int[] NTIdentidyIDs;
          /// <summary>
          /// Not read by LockNTS. Locking works per id, not per slot.
          /// </summary>
          public byte[] SlotIndices;
     }

     /// <summary>
     /// Stored as a byte so it can be sent on the wire. LockNTS casts it to
     /// BuildComponentsPreNpcTargets.TYPE.
     /// </summary>
     public byte Type;
     public NTS_BCMultiInfo[] NTS_BCMultiInfos;

     /// <summary>
     /// Walks every entry and every id inside it, two levels deep, applying the same lock flag and
     /// owner id to each resolved object.
     /// </summary>
     public static void LockNTS(NTS_BuildComponentsPreNpcTargets nts, object referencedObject, bool isLock, int ownerID)
     {
          // The byte is cast to the enum without a range check. Only BUILD and REPLACE take an
          // action; any other value locks nothing.
          BuildComponentsPreNpcTargets.TYPE type = (BuildComponentsPreNpcTargets.TYPE)nts.Type;
          // For BUILD, each id is looked up as a BuildComponentPre.
          if (type == BuildComponentsPreNpcTargets.TYPE.BUILD)
          {
               for (int i = 0, iLen = nts.NTS_BCMultiInfos.Length; i < iLen; i++)
               {
                    for (int j = 0, jjLen = nts.NTS_BCMultiInfos[i].NTIdentidyIDs.Length; j < jjLen; j++)
                    {
                         // A null result means the id did not resolve to a BuildComponentPre, and
                         // that id is skipped.
                         BuildComponentPre tbc = NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[j]);
                         if (tbc != null)
                         {
                              tbc.SetLockedNT(referencedObject, isLock, ownerID);
                         }
                    }
               }
          }
          else if (type == BuildComponentsPreNpcTargets.TYPE.REPLACE)
          {
               for (int i = 0, iLen = nts.NTS_BCMultiInfos.Length; i < iLen; i++)
               {
                    for (int j = 0, jjLen = nts.NTS_BCMultiInfos[i].NTIdentidyIDs.Length; j < jjLen; j++)
                    {
                         // For REPLACE, the same id arrays are looked up as
                         // TerrainJobReplaceBuildComponent instead.
                         TerrainJobReplaceBuildComponent ntci = NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[j]);
                         if (ntci != null)
                         {
                              ntci.SetLockedNT(referencedObject, isLock, ownerID);
                         }
                    }
               }
          }
     }
}

/// <summary>
/// Identifies a zone item slot by the network id of the terrain block it sits on.
/// </summary>
public struct NTS_ItemContainerTerrainZoneTarget
{
     public int NTIdentityTerrainBlock;

     public static void LockNTS(NTS_ItemContainerTerrainZoneTarget nts, object referencedObject, bool isLock, int ownerID)
     {
          // Chains two lookups: id to TerrainBlock, then TerrainBlock to the zone's item slot.
          // When the slot lookup yields null, nothing is locked.
          TerrainZoneItemSlot tzis = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock));
          if (tzis != null)
          {
               tzis.SetLockedNT(referencedObject, isLock, ownerID);
          }
     }
}
/// <summary>
/// Identifies a zone plant slot by the network id of its terrain block.
/// </summary>
public struct NTS_PlantTerrainZoneTarget
{
     public int NTIdentityTerrainBlock;

     public static void LockNTS(NTS_PlantTerrainZoneTarget nts, object referencedObject, bool isLock, int ownerID)
     {
          // Same two-step lookup as the item slot version, but asks the zone manager for the plant
          // slot on the block.
          TerrainZonePlantSlot tzps = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock));
          if (tzps != null)
          {
               tzps.SetLockedNT(referencedObject, isLock, ownerID);
          }
     }
}
/// <summary>
/// Batch of job-finish records. GetSplitList cuts it into chunks of at most SPLIT_COUNT entries.
/// </summary>
public struct NTS_NpcJobsFinish
{
     const int SPLIT_COUNT = 25;
     /// <summary>
     /// Static list reused by every GetSplitList call. A returned list is cleared by the next call.
     /// </summary>
     static List<NTS_NpcJobsFinish> ntss = new List<NTS_NpcJobsFinish>();
     
     public NTS_NpcJobFinish[] NTS_NpcJobsFinishs;

     /// <summary>
     /// Splits the batch into consecutive chunks and keeps source order across them. For example,
     /// 60 records give chunks of 25, 25 and 10.
     /// </summary>
     public static List<NTS_NpcJobsFinish> GetSplitList(NTS_NpcJobsFinish nts)
     {
          ntss.Clear();

          // Rounds the division up. With 60 records, (59 / 25) + 1 = 3. With 25, 24 / 25 is 0,
          // giving 1. With 0 records, -1 / 25 truncates to 0, giving one empty chunk.
          int splitCount = ((nts.NTS_NpcJobsFinishs.Length - 1) / SPLIT_COUNT) + 1;

          // A single cursor advances across all chunks, so each source record lands in exactly one
          // chunk.
          int iCur = 0;
          for (int i = 0; i < splitCount; i++)
          {
               NTS_NpcJobsFinish split;
               split = new NTS_NpcJobsFinish();

               // Full chunks take 25 records, and the last takes the remainder. With 60 records
               // the third chunk gets Min(25, 60 - 50) = 10.
               int size = Mathf.Min(SPLIT_COUNT, nts.NTS_NpcJobsFinishs.Length - iCur);
               split.NTS_NpcJobsFinishs = new NTS_NpcJobFinish[size];

               for (int j = 0; j < size; j++)
               {
                    split.NTS_NpcJobsFinishs[j] = nts.NTS_NpcJobsFinishs[iCur];
                    iCur++;
               }

               ntss.Add(split);
          }

          // Returns the shared static list rather than a new list.
          return ntss;
     }
}

/// <summary>
/// Wraps a list of part messages into one array-backed struct so it can be sent as a single
/// payload.
/// </summary>
public struct NTS_CreatureJobStayAnimalConvertTotalInit
{
     public NTS_CreatureJobStayAnimalConvertPartInit[] NTS_CreatureJobStayAnimalConvertPartInit;

     public static NTS_CreatureJobStayAnimalConvertTotalInit Convert(List<NTS_CreatureJobStayAnimalConvertPartInit> list)
     {
          // ToArray creates a new array, so later changes to the list do not alter this struct.
          return new NTS_CreatureJobStayAnimalConvertTotalInit()
          {
               NTS_CreatureJobStayAnimalConvertPartInit = list.ToArray(),
          };
     }
}
