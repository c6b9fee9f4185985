/*
 * Defines the network messages for creature status-effect data. Each NTMessageBase subclass pairs
 * an int SequenzID with one payload struct. It writes the ID as a packed unsigned 32-bit value,
 * then the payload through the matching Unity.GeneratedNetworkCode writer, and reads them back in
 * the same order. Three payload structs are also declared here. The mass-poisoning and burning
 * batches offer GetSplitList, which cuts one large entry array into chunks of at most 50 or 75
 * entries. It copies the shared header fields into every chunk and returns the chunks in one
 * static list that is reused across calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Carries an NTS_SECreatureAttributesUpdate payload. The parameterless constructor lets an empty
/// instance be created first and filled by Deserialize afterwards.
/// </summary>
public class NTMS_SECreatureAttributesUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SECreatureAttributesUpdate NTS_SECreatureAttributesUpdate;

	public NTMS_SECreatureAttributesUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		// The int is cast to uint for the packed encoding. A negative ID becomes a large unsigned
		// value that takes more bytes, and the int cast in Deserialize turns it back into the same
		// negative number.
		writer.WritePackedUInt32((uint)SequenzID);
		// The payload is written after the ID, so Deserialize must read the ID first. Changing the
		// order on only one side would misread every field that follows.
		Unity.GeneratedNetworkCode._WriteNTS_SECreatureAttributesUpdate_None(writer, this.NTS_SECreatureAttributesUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// The generated reader has to consume exactly what the matching writer produced. Otherwise
		// anything read after it from the same reader starts at the wrong offset.
		this.NTS_SECreatureAttributesUpdate = Unity.GeneratedNetworkCode._ReadNTS_SECreatureAttributesUpdate_None(reader);
	}
}
/// <summary>
/// Same ID-then-payload layout, carrying NTS_SECreatureComponentsAttributesUpdate.
/// </summary>
public class NTMS_SECreatureComponentsAttributesUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SECreatureComponentsAttributesUpdate NTS_SECreatureComponentsAttributesUpdate;

	public NTMS_SECreatureComponentsAttributesUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SECreatureComponentsAttributesUpdate_None(writer, this.NTS_SECreatureComponentsAttributesUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SECreatureComponentsAttributesUpdate = Unity.GeneratedNetworkCode._ReadNTS_SECreatureComponentsAttributesUpdate_None(reader);
	}
}
/// <summary>
/// Carries NTS_SEConsumeControllerUpdate. The field has the same name as its type, so the methods
/// qualify it with this to refer to the field.
/// </summary>
public class NTMS_SEConsumeControllerUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SEConsumeControllerUpdate NTS_SEConsumeControllerUpdate;

	public NTMS_SEConsumeControllerUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEConsumeControllerUpdate_None(writer, this.NTS_SEConsumeControllerUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEConsumeControllerUpdate = Unity.GeneratedNetworkCode._ReadNTS_SEConsumeControllerUpdate_None(reader);
	}
}
/// <summary>
/// Corpse controller update with the same packed-ID-then-payload order as the other messages in
/// this file.
/// </summary>
public class NTMS_SECorpseControllerUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SECorpseControllerUpdate NTS_SECorpseControllerUpdate;

	public NTMS_SECorpseControllerUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SECorpseControllerUpdate_None(writer, this.NTS_SECorpseControllerUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SECorpseControllerUpdate = Unity.GeneratedNetworkCode._ReadNTS_SECorpseControllerUpdate_None(reader);
	}
}
/// <summary>
/// Wraps NTS_SEDecayUpdate. Writer and reader must stay paired with the same payload type.
/// </summary>
public class NTMS_SEDecayUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SEDecayUpdate NTS_SEDecayUpdate;

	public NTMS_SEDecayUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEDecayUpdate_None(writer, this.NTS_SEDecayUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEDecayUpdate = Unity.GeneratedNetworkCode._ReadNTS_SEDecayUpdate_None(reader);
	}
}
/// <summary>
/// Carries NTS_SEPermanent, using the matching generated writer and reader.
/// </summary>
public class NTMS_SEPermanent:NTMessageBase
{
	public int SequenzID;

	public NTS_SEPermanent NTS_SEPermanent;

	public NTMS_SEPermanent()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEPermanent_None(writer, this.NTS_SEPermanent);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEPermanent = Unity.GeneratedNetworkCode._ReadNTS_SEPermanent_None(reader);
	}
}
/// <summary>
/// Injury-add message; the ID goes first, then the NTS_SEInjuryAdd payload.
/// </summary>
public class NTMS_SEInjuryAdd:NTMessageBase
{
	public int SequenzID;

	public NTS_SEInjuryAdd NTS_SEInjuryAdd;

	public NTMS_SEInjuryAdd()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEInjuryAdd_None(writer, this.NTS_SEInjuryAdd);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEInjuryAdd = Unity.GeneratedNetworkCode._ReadNTS_SEInjuryAdd_None(reader);
	}
}
/// <summary>
/// The payload field is NTS_SEPoisoningInfos, named differently from the class, and it is
/// serialized with that struct's generated writer and reader.
/// </summary>
public class NTMS_SEPoisoningsAdd:NTMessageBase
{
	public int SequenzID;

	public NTS_SEPoisoningInfos NTS_SEPoisoningInfos;

	public NTMS_SEPoisoningsAdd()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEPoisoningInfos_None(writer, this.NTS_SEPoisoningInfos);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEPoisoningInfos = Unity.GeneratedNetworkCode._ReadNTS_SEPoisoningInfos_None(reader);
	}
}
/// <summary>
/// Withdrawal update; same two-step layout of packed ID followed by the
/// NTS_SEPoisoningWithdrawalUpdate payload.
/// </summary>
public class NTMS_SEPoisoningWithdrawalUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SEPoisoningWithdrawalUpdate NTS_SEPoisoningWithdrawalUpdate;

	public NTMS_SEPoisoningWithdrawalUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEPoisoningWithdrawalUpdate_None(writer, this.NTS_SEPoisoningWithdrawalUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEPoisoningWithdrawalUpdate = Unity.GeneratedNetworkCode._ReadNTS_SEPoisoningWithdrawalUpdate_None(reader);
	}
}
/// <summary>
/// Its payload type, defined just below, has GetSplitList, which can turn one large batch into
/// several payloads of at most 50 entries each.
/// </summary>
public class NTMS_SEPoisoningsMassAdd:NTMessageBase
{
	public int SequenzID;

	public NTS_SEPoisiningInfosMass NTS_SEPoisiningInfosMass;

	public NTMS_SEPoisoningsMassAdd()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEPoisiningInfosMass_None(writer, this.NTS_SEPoisiningInfosMass);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEPoisiningInfosMass = Unity.GeneratedNetworkCode._ReadNTS_SEPoisiningInfosMass_None(reader);
	}
}

/// <summary>
/// Batch of poisoning entries sharing one TimeStamp, ItemID and DamageDealer. Only the entry array
/// differs between the chunks made by GetSplitList.
/// </summary>
public struct NTS_SEPoisiningInfosMass
{
	public long TimeStamp;
	public int ItemID;
	public int DamageDealer;

	public NTS_SEPoisiningInfoMassSingle[] NTS_SEPoisiningInfoMassSingles;

	const int SPLIT_COUNT = 50;
	/// <summary>
	/// Shared result list: each GetSplitList call clears and refills it. A list returned earlier
	/// therefore changes when the method runs again, and calls running at the same time would write
	/// into the same list.
	/// </summary>
	static List<NTS_SEPoisiningInfosMass> ntss = new List<NTS_SEPoisiningInfosMass>();
	public static List<NTS_SEPoisiningInfosMass> GetSplitList(NTS_SEPoisiningInfosMass nts)
	{
		ntss.Clear();
		// Ceiling division of the entry count by 50. For example, 120 entries give (119 / 50) + 1
		// = 3 chunks. An empty array gives (-1 / 50) + 1 = 1, since integer division truncates
		// toward zero, so one chunk with an empty array comes back. A null array throws when
		// Length is read.
		int count = ((nts.NTS_SEPoisiningInfoMassSingles.Length - 1) / SPLIT_COUNT) + 1;
		int realindex = 0;

		for (int i = 0; i < count; i++)
		{
			NTS_SEPoisiningInfosMass ntss_single = new NTS_SEPoisiningInfosMass();
			// Each chunk takes 50 entries except the last, which takes whatever remains; for 120
			// entries the lengths are 50, 50 and 20.
			int leng = Mathf.Min(SPLIT_COUNT, nts.NTS_SEPoisiningInfoMassSingles.Length - realindex);
			ntss_single.TimeStamp = nts.TimeStamp;
			ntss_single.ItemID = nts.ItemID;
			ntss_single.DamageDealer = nts.DamageDealer;
			ntss_single.NTS_SEPoisiningInfoMassSingles = new NTS_SEPoisiningInfoMassSingle[leng];
			for (int j = 0; j < leng; j++)
			{
				// realindex keeps counting across all chunks, so entries keep their original order
				// and each source entry lands in exactly one chunk.
				ntss_single.NTS_SEPoisiningInfoMassSingles[j] = nts.NTS_SEPoisiningInfoMassSingles[realindex];
				realindex++;
			}

			ntss.Add(ntss_single);
		}

		return ntss;
	}
}
/// <summary>
/// Fire controller update; packed ID first, then the NTS_SEFireControllerUpdate payload.
/// </summary>
public class NTMS_SEFireControllerUpdate:NTMessageBase
{
	public int SequenzID;
	public NTS_SEFireControllerUpdate NTS_SEFireControllerUpdate;

	public NTMS_SEFireControllerUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEFireControllerUpdate_None(writer, this.NTS_SEFireControllerUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEFireControllerUpdate = Unity.GeneratedNetworkCode._ReadNTS_SEFireControllerUpdate_None(reader);
	}
}


/// <summary>
/// Burnings message. Its payload struct NTS_SEBurningsAdd, defined below, can be split into chunks
/// of up to 75 entries.
/// </summary>
public class NTMS_SEBurningsAdd : NTMessageBase
{
	public int SequenzID;

	public NTS_SEBurningsAdd NTS_SEBurningsAdd;
	
	public NTMS_SEBurningsAdd()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEBurningsAdd_None(writer, this.NTS_SEBurningsAdd);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEBurningsAdd = Unity.GeneratedNetworkCode._ReadNTS_SEBurningsAdd_None(reader);
	}
}
/// <summary>
/// One burning entry. SEID 0 marks an empty value, which is the test IsNull and Null below rely on.
/// </summary>
public struct NTS_SEBurningAddWT
{
	public int SEID;
	public int NTIdentityIDCreature;
	public float CurrentDamage;
	public float ShockTime;
	public float ImmobilizedTime;
	public float IngniteValue;
	public float BurnTime;

	/// <summary>
	/// A default-constructed instance also has SEID 0, so it counts as null too.
	/// </summary>
	public bool IsNull()
    {
		return SEID == 0;
    }

	/// <summary>
	/// Returns a default instance with every field zero; the SEID assignment restates that default.
	/// </summary>
	public static NTS_SEBurningAddWT Null()
    {
		NTS_SEBurningAddWT nts = new NTS_SEBurningAddWT();
		nts.SEID = 0;
		return nts;
    }
}
/// <summary>
/// Burning batch with one TimeStamp for all entries, which GetSplitList copies into each chunk.
/// </summary>
public struct NTS_SEBurningsAdd
{
	public long TimeStamp;
	public NTS_SEBurningAddWT[] NTS_SEBurningAdd;

	const int SPLIT_COUNT = 75;
	/// <summary>
	/// Same reused static result list as the poisoning batch: each call clears it, so results must
	/// be used before the next call.
	/// </summary>
	static List<NTS_SEBurningsAdd> ntss = new List<NTS_SEBurningsAdd>();
	public static List<NTS_SEBurningsAdd> GetSplitList(NTS_SEBurningsAdd nts)
	{
		ntss.Clear();
		// Same ceiling division as the poisoning batch, with 75 per chunk; 160 entries give (159 /
		// 75) + 1 = 3 chunks of 75, 75 and 10.
		int count = ((nts.NTS_SEBurningAdd.Length - 1) / SPLIT_COUNT) + 1;
		int realindex = 0;

		for (int i = 0; i < count; i++)
		{
			NTS_SEBurningsAdd ntss_single = new NTS_SEBurningsAdd();
			ntss_single.TimeStamp = nts.TimeStamp;
			int leng = Mathf.Min(SPLIT_COUNT, nts.NTS_SEBurningAdd.Length - realindex);
			ntss_single.NTS_SEBurningAdd = new NTS_SEBurningAddWT[leng];

			for (int j = 0; j < leng; j++)
			{
				// Entries are taken in source order through the running realindex, so
				// concatenating the chunks gives back the original array.
				ntss_single.NTS_SEBurningAdd[j] = nts.NTS_SEBurningAdd[realindex];
				realindex++;
			}

			ntss.Add(ntss_single);
		}

		return ntss;
	}

	public static bool IsToSplit(NTS_SMSyncMoods nts)
	{
		return nts.NTIdentityIDObjects.Length - 1 > SPLIT_COUNT;
	}
}
/// <summary>
/// Virus-add message carrying NTS_SEVirusAdd after the packed ID.
/// </summary>
public class NTMS_SEVirusAdd:NTMessageBase
{
	public int SequenzID;

	public NTS_SEVirusAdd NTS_SEVirusAdd;

	public NTMS_SEVirusAdd()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEVirusAdd_None(writer, this.NTS_SEVirusAdd);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEVirusAdd = Unity.GeneratedNetworkCode._ReadNTS_SEVirusAdd_None(reader);
	}
}
/// <summary>
/// Virus state change; same write and read order as the other messages here.
/// </summary>
public class NTMS_SEVirusChangeState:NTMessageBase
{
	public int SequenzID;

	public NTS_SEVirusChangeState NTS_SEVirusChangeState;

	public NTMS_SEVirusChangeState()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEVirusChangeState_None(writer, this.NTS_SEVirusChangeState);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEVirusChangeState = Unity.GeneratedNetworkCode._ReadNTS_SEVirusChangeState_None(reader);
	}
}
/// <summary>
/// Carries NTS_SEVirusSetRecover through its generated writer and reader.
/// </summary>
public class NTMS_SEVirusSetRecover:NTMessageBase
{
	public int SequenzID;

	public NTS_SEVirusSetRecover NTS_SEVirusSetRecover;

	public NTMS_SEVirusSetRecover()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEVirusSetRecover_None(writer, this.NTS_SEVirusSetRecover);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEVirusSetRecover = Unity.GeneratedNetworkCode._ReadNTS_SEVirusSetRecover_None(reader);
	}
}
/// <summary>
/// Recover message with the packed-ID-then-payload layout.
/// </summary>
public class NTMS_SESetRecover:NTMessageBase
{
	public int SequenzID;

	public NTS_SESetRecover NTS_SESetRecover;

	public NTMS_SESetRecover()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SESetRecover_None(writer, this.NTS_SESetRecover);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SESetRecover = Unity.GeneratedNetworkCode._ReadNTS_SESetRecover_None(reader);
	}
}
/// <summary>
/// Medicate message; the ID goes first, then the NTS_SEMedicate payload.
/// </summary>
public class NTMS_SEMedicate:NTMessageBase
{
	public int SequenzID;

	public NTS_SEMedicate NTS_SEMedicate;

	public NTMS_SEMedicate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SEMedicate_None(writer, this.NTS_SEMedicate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SEMedicate = Unity.GeneratedNetworkCode._ReadNTS_SEMedicate_None(reader);
	}
}
/// <summary>
/// Rest controller update for animal groups, serialized in the same order as the others.
/// </summary>
public class NTMS_SERestControllerAnimalGroupsUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SERestControllerAnimalGroupsUpdate NTS_SERestControllerAnimalGroupsUpdate;

	public NTMS_SERestControllerAnimalGroupsUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SERestControllerAnimalGroupsUpdate_None(writer, this.NTS_SERestControllerAnimalGroupsUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SERestControllerAnimalGroupsUpdate = Unity.GeneratedNetworkCode._ReadNTS_SERestControllerAnimalGroupsUpdate_None(reader);
	}
}
/// <summary>
/// Rest controller update carrying NTS_SERestControllerUpdate.
/// </summary>
public class NTMS_SERestControllerUpdate:NTMessageBase
{
	public int SequenzID;

	public NTS_SERestControllerUpdate NTS_SERestControllerUpdate;

	public NTMS_SERestControllerUpdate()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SERestControllerUpdate_None(writer, this.NTS_SERestControllerUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SERestControllerUpdate = Unity.GeneratedNetworkCode._ReadNTS_SERestControllerUpdate_None(reader);
	}
}
/// <summary>
/// Remove message; Deserialize reads the ID and then the NTS_SERemove payload in the order
/// Serialize wrote them.
/// </summary>
public class NTMS_SERemove:NTMessageBase
{
	public int SequenzID;

	public NTS_SERemove NTS_SERemove;

	public NTMS_SERemove()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SERemove_None(writer, this.NTS_SERemove);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SERemove = Unity.GeneratedNetworkCode._ReadNTS_SERemove_None(reader);
	}
}
