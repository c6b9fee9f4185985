/*
 * Defines network message classes that each pair an int SequenzID with one payload value and
 * convert both to and from bytes through Unity's NetworkWriter and NetworkReader. Every class
 * derives from NTMessageBase and overrides Serialize and Deserialize. Serialize writes SequenzID
 * as a packed unsigned integer and then passes the payload to a matching static writer in
 * Unity.GeneratedNetworkCode. Deserialize reads the two parts back in that same order with the
 * matching reader. The two public fields are the only state the methods share: a sender fills both
 * before calling Serialize, and a receiver reads them after Deserialize. Nothing written here
 * identifies which class produced the bytes, so both ends must already agree on the message type.
 */
using UnityEngine;
using UnityEngine.Networking;
using Unity;

/// <summary>
/// Pairs a SequenzID with an NTS_BuildBuildComponent payload. Every class below repeats this
/// two-field shape and write/read order, so a layout change made here must be made in each of them
/// and on both ends of the connection.
/// </summary>
public class NTMS_BuildBuildComponent : NTMessageBase { 
	/// <summary>
	/// Sent ahead of the payload as an unsigned packed integer, so every int value survives the
	/// round trip, but negative values cost more bytes than small positive ones.
	/// </summary>
	public int SequenzID;
	public NTS_BuildBuildComponent NTS_BuildBuildComponent;

	/// <summary>
	/// The empty public constructor leaves SequenzID at 0 and the payload at its default, so an
	/// instance can be created first and filled later by Deserialize.
	/// </summary>
	public NTMS_BuildBuildComponent() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		// WritePackedUInt32 uses a variable-length encoding in which small numbers take fewer
		// bytes. For example, a SequenzID of 5 fits in one byte, while -1 is cast to 4294967295
		// and needs the longest form.
		writer.WritePackedUInt32((uint)SequenzID);
		// The payload follows the sequence number and is written by a static helper chosen for
		// this payload type. Deserialize must read the parts in the same order, or payload bytes
		// would be taken as the sequence number.
		Unity.GeneratedNetworkCode._WriteNTS_BuildBuildComponent_None(writer, this.NTS_BuildBuildComponent);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		// Casts the packed value back to int. In C#'s default unchecked context this restores
		// negative numbers, so 4294967295 becomes -1 again.
		SequenzID = (int)reader.ReadPackedUInt32();
		// Replaces any payload the instance already held with a fresh one from the reader helper
		// that matches the writer used in Serialize.
		this.NTS_BuildBuildComponent = Unity.GeneratedNetworkCode._ReadNTS_BuildBuildComponent_None(reader);
	}
}

/// <summary>
/// Same framing as NTMS_BuildBuildComponent, but the payload is NTS_BuildBuildComponentFail,
/// handled by its own generated helper pair.
/// </summary>
public class NTMS_BuildBuildComponentFail : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildBuildComponentFail NTS_BuildBuildComponentFail;

	public NTMS_BuildBuildComponentFail() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// This writer is specific to NTS_BuildBuildComponentFail. Sending a different payload type
		// means adding another class with its own helper pair, not just changing the field.
		Unity.GeneratedNetworkCode._WriteNTS_BuildBuildComponentFail_None(writer, this.NTS_BuildBuildComponentFail);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildBuildComponentFail = Unity.GeneratedNetworkCode._ReadNTS_BuildBuildComponentFail_None(reader);
	}
}

/// <summary>
/// Wraps an NTS_RepairBuildComponent payload behind a SequenzID. As with the other classes, the
/// receiver must already know which class to deserialize into, because the bytes carry no type
/// marker of their own.
/// </summary>
public class NTMS_RepairBuildComponent : NTMessageBase { 
	public int SequenzID;
	public NTS_RepairBuildComponent NTS_RepairBuildComponent;

	public NTMS_RepairBuildComponent() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_RepairBuildComponent_None(writer, this.NTS_RepairBuildComponent);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		// Reads the sequence number before anything else, mirroring the write order in Serialize
		// above.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_RepairBuildComponent = Unity.GeneratedNetworkCode._ReadNTS_RepairBuildComponent_None(reader);
	}
}

/// <summary>
/// Carries an NTS_CleanBuildComponent payload. Neither method checks SequenzID or the payload for
/// range or null, so any validation belongs to the code that builds or handles the message.
/// </summary>
public class NTMS_CleanBuildComponent : NTMessageBase { 
	public int SequenzID;
	public NTS_CleanBuildComponent NTS_CleanBuildComponent;

	public NTMS_CleanBuildComponent() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CleanBuildComponent_None(writer, this.NTS_CleanBuildComponent);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CleanBuildComponent = Unity.GeneratedNetworkCode._ReadNTS_CleanBuildComponent_None(reader);
	}
}

/// <summary>
/// Carries an NTS_BuildComponentBCIBAddItems payload. Its byte layout after the sequence number is
/// set entirely by the generated helper pair, so it changes whenever that payload type's serialized
/// fields change.
/// </summary>
public class NTMS_BuildComponentBCIBAddItems : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentBCIBAddItems NTS_BuildComponentBCIBAddItems;

	public NTMS_BuildComponentBCIBAddItems() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBCIBAddItems_None(writer, this.NTS_BuildComponentBCIBAddItems);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentBCIBAddItems = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBCIBAddItems_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentBCIBAddItem. It is a separate class from the one above with its own
/// helper pair, so the two are not interchangeable on the wire even though their names are close.
/// </summary>
public class NTMS_BuildComponentBCIBAddItem : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentBCIBAddItem NTS_BuildComponentBCIBAddItem;

	public NTMS_BuildComponentBCIBAddItem() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBCIBAddItem_None(writer, this.NTS_BuildComponentBCIBAddItem);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentBCIBAddItem = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBCIBAddItem_None(reader);
	}
}

/// <summary>
/// Carries an NTS_BuildComponentRefuel payload with the shared layout: packed sequence number, then
/// generated payload bytes.
/// </summary>
public class NTMS_BuildComponentRefuel : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRefuel NTS_BuildComponentRefuel;

	public NTMS_BuildComponentRefuel() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		// In the default unchecked context the (uint) cast only reinterprets the int's bits, so no
		// SequenzID value makes this line throw.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRefuel_None(writer, this.NTS_BuildComponentRefuel);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRefuel = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRefuel_None(reader);
	}
}

/// <summary>
/// Carries an NTS_BuildComponentFuelRod payload. Serialize and Deserialize must stay symmetric here
/// just as in the other classes.
/// </summary>
public class NTMS_BuildComponentFuelRod : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentFuelRod NTS_BuildComponentFuelRod;

	public NTMS_BuildComponentFuelRod() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentFuelRod_None(writer, this.NTS_BuildComponentFuelRod);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentFuelRod = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentFuelRod_None(reader);
	}
}
/// <summary>
/// Carries an NTS_BuildComponentSetPowerOnOff payload. Whatever on/off value it holds is encoded
/// only by the generated helper, not by this class.
/// </summary>
public class NTMS_BuildComponentSetPowerOnOff : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentSetPowerOnOff NTS_BuildComponentSetPowerOnOff;

	public NTMS_BuildComponentSetPowerOnOff() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentSetPowerOnOff_None(writer, this.NTS_BuildComponentSetPowerOnOff);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentSetPowerOnOff = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentSetPowerOnOff_None(reader);
	}
}
/// <summary>
/// Carries an NTS_BuildComponentBCMSetOverPowered payload with the shared sequence-number prefix.
/// </summary>
public class NTMS_BuildComponentBCMSetOverPowered : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentBCMSetOverPowered NTS_BuildComponentBCMSetOverPowered;

	public NTMS_BuildComponentBCMSetOverPowered() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBCMSetOverPowered_None(writer, this.NTS_BuildComponentBCMSetOverPowered);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentBCMSetOverPowered = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBCMSetOverPowered_None(reader);
	}
}
/// <summary>
/// Carries an NTS_BuildComponentBCMProduceLoot payload. A receiver sees the payload only after
/// Deserialize has run, because the field starts at its default value.
/// </summary>
public class NTMS_BuildComponentBCMProduceLoot : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentBCMProduceLoot NTS_BuildComponentBCMProduceLoot;

	public NTMS_BuildComponentBCMProduceLoot() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBCMProduceLoot_None(writer, this.NTS_BuildComponentBCMProduceLoot);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentBCMProduceLoot = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBCMProduceLoot_None(reader);
	}
}

/// <summary>
/// First of the Craft job messages. Add, Delete, Edit, Swap, Cancel, SwitchCurrent, SwitchUpgrade
/// and Finish each wrap their own NTS_ payload type with an identical sequence-number prefix.
/// </summary>
public class NTMS_BuildComponentCraftAddCraftJob : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftAddCraftJob NTS_BuildComponentCraftAddCraftJob;

	public NTMS_BuildComponentCraftAddCraftJob() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		// The sequence number is written before the job payload, so its packed length (one byte
		// for values up to 240) shifts where the payload bytes begin.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftAddCraftJob_None(writer, this.NTS_BuildComponentCraftAddCraftJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftAddCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftAddCraftJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftDeleteCraftJob and uses the same framing as the add message,
/// differing only in payload type and helper pair.
/// </summary>
public class NTMS_BuildComponentCraftDeleteCraftJob : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftDeleteCraftJob NTS_BuildComponentCraftDeleteCraftJob;

	public NTMS_BuildComponentCraftDeleteCraftJob() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftDeleteCraftJob_None(writer, this.NTS_BuildComponentCraftDeleteCraftJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftDeleteCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftDeleteCraftJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftEditCraftJob. Whatever job data the edit carries lives entirely
/// in that payload.
/// </summary>
public class NTMS_BuildComponentCraftEditCraftJob : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftEditCraftJob NTS_BuildComponentCraftEditCraftJob;

	public NTMS_BuildComponentCraftEditCraftJob() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftEditCraftJob_None(writer, this.NTS_BuildComponentCraftEditCraftJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftEditCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftEditCraftJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftSwapCraftJob with the shared prefix and its own generated helper
/// pair.
/// </summary>
public class NTMS_BuildComponentCraftSwapCraftJob : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftSwapCraftJob NTS_BuildComponentCraftSwapCraftJob;

	public NTMS_BuildComponentCraftSwapCraftJob() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftSwapCraftJob_None(writer, this.NTS_BuildComponentCraftSwapCraftJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftSwapCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftSwapCraftJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftCancelCraftJob. Keep its read order identical to its write order,
/// as in every sibling class.
/// </summary>
public class NTMS_BuildComponentCraftCancelCraftJob : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftCancelCraftJob NTS_BuildComponentCraftCancelCraftJob;

	public NTMS_BuildComponentCraftCancelCraftJob() {}
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftCancelCraftJob_None(writer, this.NTS_BuildComponentCraftCancelCraftJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftCancelCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftCancelCraftJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftSwitchCurrentJob and is framed the same way as the other Craft
/// messages.
/// </summary>
public class NTMS_BuildComponentCraftSwitchCurrentJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftSwitchCurrentJob NTS_BuildComponentCraftSwitchCurrentJob;

	public NTMS_BuildComponentCraftSwitchCurrentJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftSwitchCurrentJob_None(writer, this.NTS_BuildComponentCraftSwitchCurrentJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftSwitchCurrentJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftSwitchCurrentJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftSwitchUpgradeJob. Only the payload type distinguishes it from the
/// switch-current message above.
/// </summary>
public class NTMS_BuildComponentCraftSwitchUpgradeJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftSwitchUpgradeJob NTS_BuildComponentCraftSwitchUpgradeJob;

	public NTMS_BuildComponentCraftSwitchUpgradeJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftSwitchUpgradeJob_None(writer, this.NTS_BuildComponentCraftSwitchUpgradeJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftSwitchUpgradeJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftSwitchUpgradeJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftJobActionInvalid with the same SequenzID-then-payload layout used
/// by the Craft request messages.
/// </summary>
public class NTMS_BuildComponentCraftJobActionInvalid : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftJobActionInvalid NTS_BuildComponentCraftJobActionInvalid;

	public NTMS_BuildComponentCraftJobActionInvalid() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftJobActionInvalid_None(writer, this.NTS_BuildComponentCraftJobActionInvalid);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftJobActionInvalid = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftJobActionInvalid_None(reader);
	}
}

/// <summary>
/// First of the RecouceBurn job messages. Add, Delete, Edit, Swap, Cancel, SwitchCurrent and Finish
/// mirror the Craft set, each with its own NTS_ payload and helper pair.
/// </summary>
public class NTMS_BuildComponentRecouceBurnAddRBJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnAddRBJob NTS_BuildComponentRecouceBurnAddRBJob;

	public NTMS_BuildComponentRecouceBurnAddRBJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		// The payload is encoded by the helper generated for
		// NTS_BuildComponentRecouceBurnAddRBJob, so matching it with the read call below keeps the
		// stream aligned.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnAddRBJob_None(writer, this.NTS_BuildComponentRecouceBurnAddRBJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnAddRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnAddRBJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentRecouceBurnDeleteRBJob with the shared framing.
/// </summary>
public class NTMS_BuildComponentRecouceBurnDeleteRBJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnDeleteRBJob NTS_BuildComponentRecouceBurnDeleteRBJob;

	public NTMS_BuildComponentRecouceBurnDeleteRBJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnDeleteRBJob_None(writer, this.NTS_BuildComponentRecouceBurnDeleteRBJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnDeleteRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnDeleteRBJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentRecouceBurnEditRBJob. The payload field is overwritten entirely on
/// each Deserialize.
/// </summary>
public class NTMS_BuildComponentRecouceBurnEditRBJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnEditRBJob NTS_BuildComponentRecouceBurnEditRBJob;

	public NTMS_BuildComponentRecouceBurnEditRBJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnEditRBJob_None(writer, this.NTS_BuildComponentRecouceBurnEditRBJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnEditRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnEditRBJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentRecouceBurnSwapRBJob with the same packed-sequence prefix.
/// </summary>
public class NTMS_BuildComponentRecouceBurnSwapRBJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnSwapRBJob NTS_BuildComponentRecouceBurnSwapRBJob;

	public NTMS_BuildComponentRecouceBurnSwapRBJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnSwapRBJob_None(writer, this.NTS_BuildComponentRecouceBurnSwapRBJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnSwapRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnSwapRBJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentRecouceBurnCancelRBJob, which is written and read by its own generated
/// helper pair.
/// </summary>
public class NTMS_BuildComponentRecouceBurnCancelRBJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnCancelRBJob NTS_BuildComponentRecouceBurnCancelRBJob;

	public NTMS_BuildComponentRecouceBurnCancelRBJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnCancelRBJob_None(writer, this.NTS_BuildComponentRecouceBurnCancelRBJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnCancelRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnCancelRBJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentRecouceBurnSwitchCurrentJob and is framed like its Craft counterpart.
/// </summary>
public class NTMS_BuildComponentRecouceBurnSwitchCurrentJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnSwitchCurrentJob NTS_BuildComponentRecouceBurnSwitchCurrentJob;

	public NTMS_BuildComponentRecouceBurnSwitchCurrentJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnSwitchCurrentJob_None(writer, this.NTS_BuildComponentRecouceBurnSwitchCurrentJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnSwitchCurrentJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnSwitchCurrentJob_None(reader);
	}
}

/// <summary>
/// The class name is spelled Recource while the payload type and helpers use Recouce. Only the
/// payload type and the helper pair affect the bytes; the class name does not.
/// </summary>
public class NTMS_BuildComponentRecourceBurnJobActionInvalid: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnJobActionInvalid NTS_BuildComponentRecouceBurnJobActionInvalid;

	public NTMS_BuildComponentRecourceBurnJobActionInvalid() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// Writes an NTS_BuildComponentRecouceBurnJobActionInvalid payload, matching the reader
		// used in Deserialize below.
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnJobActionInvalid_None(writer, this.NTS_BuildComponentRecouceBurnJobActionInvalid);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnJobActionInvalid = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnJobActionInvalid_None(reader);
	}
}

/// <summary>
/// Carries an NTS_BuildComponentAddItem payload with the shared SequenzID prefix. It is a distinct
/// message from the BCIB item messages earlier in the file.
/// </summary>
public class NTMS_BuildComponentAddItem : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentAddItem NTS_BuildComponentAddItem;

	public NTMS_BuildComponentAddItem() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentAddItem_None(writer, this.NTS_BuildComponentAddItem);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentAddItem = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentAddItem_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentRemoveItem and has the same two-part layout as the add-item message
/// above.
/// </summary>
public class NTMS_BuildComponentRemoveItem : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRemoveItem NTS_BuildComponentRemoveItem;

	public NTMS_BuildComponentRemoveItem() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRemoveItem_None(writer, this.NTS_BuildComponentRemoveItem);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRemoveItem = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRemoveItem_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentCraftFinishCraftJob and completes the Craft set with the same framing.
/// </summary>
public class NTMS_BuildComponentCraftFinishCraftJob : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentCraftFinishCraftJob NTS_BuildComponentCraftFinishCraftJob;

	public NTMS_BuildComponentCraftFinishCraftJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftFinishCraftJob_None(writer, this.NTS_BuildComponentCraftFinishCraftJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentCraftFinishCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftFinishCraftJob_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentRecouceBurnFinishRBJob and completes the RecouceBurn set.
/// </summary>
public class NTMS_BuildComponentRecouceBurnFinishRBJob: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentRecouceBurnFinishRBJob NTS_BuildComponentRecouceBurnFinishRBJob;

	public NTMS_BuildComponentRecouceBurnFinishRBJob() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnFinishRBJob_None(writer, this.NTS_BuildComponentRecouceBurnFinishRBJob);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentRecouceBurnFinishRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnFinishRBJob_None(reader);
	}
}

/// <summary>
/// Carries an NTS_BuildComponentLinkNpc payload with the shared framing.
/// </summary>
public class NTMS_BuildComponentLinkNpc: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentLinkNpc NTS_BuildComponentLinkNpc;

	public NTMS_BuildComponentLinkNpc() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentLinkNpc_None(writer, this.NTS_BuildComponentLinkNpc);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentLinkNpc = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentLinkNpc_None(reader);
	}
}

public class NTMS_BuildComponentLinkInvalid: NTMessageBase { 
	public int SequenzID;
	/// <summary>
	/// The field is named NTS_BuildComponentLinkNpcInvalid, but its type, and the helper pair used
	/// in both methods, is NTS_BuildComponentBedLinkNpcInvalid. The field name plays no part in the
	/// wire format.
	/// </summary>
	public NTS_BuildComponentBedLinkNpcInvalid NTS_BuildComponentLinkNpcInvalid;

	public NTMS_BuildComponentLinkInvalid() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// Must use the BedLinkNpcInvalid writer, because the helper has to match the field's
		// declared type, not the field's name.
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBedLinkNpcInvalid_None(writer, this.NTS_BuildComponentLinkNpcInvalid);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentLinkNpcInvalid = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBedLinkNpcInvalid_None(reader);
	}
}

/// <summary>
/// Carries NTS_BuildComponentBedUnlinkNpcOnSlot. Whatever slot it targets is encoded inside that
/// payload, not by this class.
/// </summary>
public class NTMS_BuildComponentBedUnlinkNpcOnSlot: NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentBedUnlinkNpcOnSlot NTS_BuildComponentBedUnlinkNpcOnSlot;

	public NTMS_BuildComponentBedUnlinkNpcOnSlot() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBedUnlinkNpcOnSlot_None(writer, this.NTS_BuildComponentBedUnlinkNpcOnSlot);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentBedUnlinkNpcOnSlot = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBedUnlinkNpcOnSlot_None(reader);
	}
}

/// <summary>
/// Carries an NTS_BuildComponentBedChangeType payload with the same packed-sequence prefix.
/// </summary>
public class NTMS_BuildComponentBedChangeType : NTMessageBase { 
	public int SequenzID;
	public NTS_BuildComponentBedChangeType NTS_BuildComponentBedChangeType;

	public NTMS_BuildComponentBedChangeType() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBedChangeType_None(writer, this.NTS_BuildComponentBedChangeType);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentBedChangeType = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBedChangeType_None(reader);
	}
}

public class NTMS_BuildComponentPowerSwitchSetUpdateState : NTMessageBase { 
	public int SequenzID;
	/// <summary>
	/// The field is named PowerSwitchUpdateState while its type and helpers are
	/// PowerSwitchSetUpdateState. Renaming the field would not change the serialized bytes.
	/// </summary>
	public NTS_BuildComponentPowerSwitchSetUpdateState NTS_BuildComponentPowerSwitchUpdateState;

	public NTMS_BuildComponentPowerSwitchSetUpdateState() {}	
	
	// serialization method.
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentPowerSwitchSetUpdateState_None(writer, this.NTS_BuildComponentPowerSwitchUpdateState);
	}

	// deserialization method.
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// Reads with the SetUpdateState reader so that decoding mirrors the writer used in
		// Serialize.
		this.NTS_BuildComponentPowerSwitchUpdateState = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentPowerSwitchSetUpdateState_None(reader);
	}
}
