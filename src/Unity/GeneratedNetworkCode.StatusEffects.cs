/*
 * Pairs of static writers and readers move status-effect, damage, consume, corpse,
 * creature-attribute and player-settings payloads through UnityEngine.Networking's NetworkWriter
 * and NetworkReader. Each writer puts the fields out in a fixed order, and the matching reader
 * pulls them back in that same order, so both must change together. Ints, bytes and longs travel
 * as packed unsigned values and are cast back on reading. Floats, bools, vectors and quaternions
 * use fixed-size writes. Arrays carry a 16-bit count, and nested payloads hand off to helpers of
 * the same partial class.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
// Serializers for payloads whose pair no other piece defines, in the same form as the pieces beside it.
public partial class GeneratedNetworkCode
{
	/// <summary>
	/// The layout is TimeStamp, object ID, health, then damage dealer ID, and
	/// _ReadNTS_DamageStatusControllerServer_None reads them back in that order. TimeStamp and the
	/// IDs travel as packed unsigned values, and the casts back restore negatives; for example, an
	/// ID of -1 goes out as 4294967295 and returns as -1.
	/// </summary>
	public static void _WriteNTS_DamageStatusControllerServer_None(NetworkWriter writer, NTS_DamageStatusControllerServer value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		// CurrentHealth is a float written in four fixed bytes, and the reader takes it with
		// ReadSingle.
		writer.Write(value.CurrentHealth);
		writer.WritePackedUInt32((uint)value.NTIdentityIDDamageDealer);
	}

	public static NTS_DamageStatusControllerServer _ReadNTS_DamageStatusControllerServer_None(NetworkReader reader)
	{
		return new NTS_DamageStatusControllerServer
		{
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
			CurrentHealth = reader.ReadSingle(),
			NTIdentityIDDamageDealer = (int)reader.ReadPackedUInt32()
		};
	}

	/// <summary>
	/// Position and Rotation use the Vector3 and Quaternion overloads of Write, which the reader
	/// matches with ReadVector3 and ReadQuaternion.
	/// </summary>
	public static void _WriteNTS_PlayerSettingsUpdate_None(NetworkWriter writer, NTS_PlayerSettingsUpdate value)
	{
		writer.Write(value.Position);
		writer.Write(value.Rotation);
		// ExplorerMode, BuildTransparentMode and TransparentMode are widened to uint here and
		// narrowed back to byte when read. The two layer ints round-trip through the same uint
		// cast.
		writer.WritePackedUInt32((uint)value.ExplorerMode);
		writer.WritePackedUInt32((uint)value.BuildTransparentMode);
		writer.WritePackedUInt32((uint)value.BuildTransparentLayer);
		writer.WritePackedUInt32((uint)value.CaveTransparentLayer);
		writer.WritePackedUInt32((uint)value.TransparentMode);
	}

	public static NTS_PlayerSettingsUpdate _ReadNTS_PlayerSettingsUpdate_None(NetworkReader reader)
	{
		return new NTS_PlayerSettingsUpdate
		{
			Position = reader.ReadVector3(),
			Rotation = reader.ReadQuaternion(),
			ExplorerMode = (byte)reader.ReadPackedUInt32(),
			BuildTransparentMode = (byte)reader.ReadPackedUInt32(),
			BuildTransparentLayer = (int)reader.ReadPackedUInt32(),
			CaveTransparentLayer = (int)reader.ReadPackedUInt32(),
			TransparentMode = (byte)reader.ReadPackedUInt32()
		};
	}

	/// <summary>
	/// Seven packed or float fields come first, then six bools of one byte each. Reordering any of
	/// them misreads every later field.
	/// </summary>
	public static void _WriteNTS_SEConsumeControllerUpdate_None(NetworkWriter writer, NTS_SEConsumeControllerUpdate value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObjectFeeder);
		// Type is read back as a byte, so only values up to 255 survive the round trip.
		writer.WritePackedUInt32((uint)value.Type);
		writer.Write(value.NewValue);
		writer.WritePackedUInt32((uint)value.ItemConsumableID);
		writer.WritePackedUInt32((uint)value.ErrorType);
		writer.Write(value.IsFood);
		writer.Write(value.IsSupplyBag);
		writer.Write(value.IsDrink);
		writer.Write(value.IsAnimal);
		writer.Write(value.IsFeeder);
		writer.Write(value.IsFeedSupplyBag);
	}

	public static NTS_SEConsumeControllerUpdate _ReadNTS_SEConsumeControllerUpdate_None(NetworkReader reader)
	{
		return new NTS_SEConsumeControllerUpdate
		{
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
			NTIdentityIDObjectFeeder = (int)reader.ReadPackedUInt32(),
			Type = (byte)reader.ReadPackedUInt32(),
			NewValue = reader.ReadSingle(),
			ItemConsumableID = (int)reader.ReadPackedUInt32(),
			ErrorType = (byte)reader.ReadPackedUInt32(),
			IsFood = reader.ReadBoolean(),
			IsSupplyBag = reader.ReadBoolean(),
			IsDrink = reader.ReadBoolean(),
			IsAnimal = reader.ReadBoolean(),
			IsFeeder = reader.ReadBoolean(),
			IsFeedSupplyBag = reader.ReadBoolean()
		};
	}

	/// <summary>
	/// All six fields after TimeStamp are ints sent packed. Small non-negative values take one
	/// byte, and negative ones take the widest packed form.
	/// </summary>
	public static void _WriteNTS_SECorpseControllerUpdate_None(NetworkWriter writer, NTS_SECorpseControllerUpdate value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObjectCorpse);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObjectEat);
		writer.WritePackedUInt32((uint)value.FullCorpseValue);
		writer.WritePackedUInt32((uint)value.FullValueByEat);
		writer.WritePackedUInt32((uint)value.FullValueByExplosion);
		writer.WritePackedUInt32((uint)value.FullValueByAcid);
	}

	public static NTS_SECorpseControllerUpdate _ReadNTS_SECorpseControllerUpdate_None(NetworkReader reader)
	{
		return new NTS_SECorpseControllerUpdate
		{
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDObjectCorpse = (int)reader.ReadPackedUInt32(),
			NTIdentityIDObjectEat = (int)reader.ReadPackedUInt32(),
			FullCorpseValue = (int)reader.ReadPackedUInt32(),
			FullValueByEat = (int)reader.ReadPackedUInt32(),
			FullValueByExplosion = (int)reader.ReadPackedUInt32(),
			FullValueByAcid = (int)reader.ReadPackedUInt32()
		};
	}

	/// <summary>
	/// Type comes before TimeStamp in this message, unlike most payloads here. The reader takes it
	/// from the same first slot.
	/// </summary>
	public static void _WriteNTS_SECreatureAttributesUpdate_None(NetworkWriter writer, NTS_SECreatureAttributesUpdate value)
	{
		writer.WritePackedUInt32((uint)value.Type);
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
		writer.Write(value.RunSpeed);
		writer.Write(value.WorkSpeed);
		writer.WritePackedUInt32((uint)value.ItemID);
		writer.Write(value.Factor);
	}

	public static NTS_SECreatureAttributesUpdate _ReadNTS_SECreatureAttributesUpdate_None(NetworkReader reader)
	{
		return new NTS_SECreatureAttributesUpdate
		{
			Type = (byte)reader.ReadPackedUInt32(),
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
			RunSpeed = reader.ReadSingle(),
			WorkSpeed = reader.ReadSingle(),
			ItemID = (int)reader.ReadPackedUInt32(),
			Factor = reader.ReadSingle()
		};
	}

	/// <summary>
	/// The head, made of Type, TimeStamp and creature ID, matches the creature-attributes message.
	/// Three float speeds follow in place of run speed, work speed, ItemID and Factor.
	/// </summary>
	public static void _WriteNTS_SECreatureComponentsAttributesUpdate_None(NetworkWriter writer, NTS_SECreatureComponentsAttributesUpdate value)
	{
		writer.WritePackedUInt32((uint)value.Type);
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
		writer.Write(value.CraftSpeed);
		writer.Write(value.CookSpeed);
		writer.Write(value.ResearchSpeed);
	}

	public static NTS_SECreatureComponentsAttributesUpdate _ReadNTS_SECreatureComponentsAttributesUpdate_None(NetworkReader reader)
	{
		return new NTS_SECreatureComponentsAttributesUpdate
		{
			Type = (byte)reader.ReadPackedUInt32(),
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
			CraftSpeed = reader.ReadSingle(),
			CookSpeed = reader.ReadSingle(),
			ResearchSpeed = reader.ReadSingle()
		};
	}

	public static void _WriteNTS_SEDecayUpdate_None(NetworkWriter writer, NTS_SEDecayUpdate value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		writer.Write(value.IsDecomposing);
	}

	public static NTS_SEDecayUpdate _ReadNTS_SEDecayUpdate_None(NetworkReader reader)
	{
		return new NTS_SEDecayUpdate
		{
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
			IsDecomposing = reader.ReadBoolean()
		};
	}

	/// <summary>
	/// The nested skill-sync payload is written between RecoverTime and IsTarget, so its layout is
	/// part of this message's layout.
	/// </summary>
	public static void _WriteNTS_SEInjuryAdd_None(NetworkWriter writer, NTS_SEInjuryAdd value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		writer.WritePackedUInt32((uint)value.SEID);
		writer.WritePackedUInt32((uint)value.ItemID);
		// BodyPartID is narrowed to a byte when read back.
		writer.WritePackedUInt32((uint)value.BodyPartID);
		writer.Write(value.Damage);
		writer.Write(value.BleedingDamageDirect);
		writer.Write(value.BleedingDamagePerMinute);
		writer.Write(value.BleedingTime);
		writer.Write(value.RecoverTime);
		// _ReadNTS_SEInjuryAdd_None calls _ReadNTS_NpcSkillSyncInfo_None at the same position.
		// Moving this call on one side only would shift IsTarget.
		GeneratedNetworkCode._WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
		writer.Write(value.IsTarget);
	}

	public static NTS_SEInjuryAdd _ReadNTS_SEInjuryAdd_None(NetworkReader reader)
	{
		return new NTS_SEInjuryAdd
		{
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
			SEID = (int)reader.ReadPackedUInt32(),
			ItemID = (int)reader.ReadPackedUInt32(),
			BodyPartID = (byte)reader.ReadPackedUInt32(),
			Damage = reader.ReadSingle(),
			BleedingDamageDirect = reader.ReadSingle(),
			BleedingDamagePerMinute = reader.ReadSingle(),
			BleedingTime = reader.ReadSingle(),
			RecoverTime = reader.ReadSingle(),
			NTS_NpcSkillSyncInfo = GeneratedNetworkCode._ReadNTS_NpcSkillSyncInfo_None(reader),
			IsTarget = reader.ReadBoolean()
		};
	}

	/// <summary>
	/// This payload has no TimeStamp and starts directly with the object ID. State is narrowed back
	/// to a byte when read.
	/// </summary>
	public static void _WriteNTS_SEPermanent_None(NetworkWriter writer, NTS_SEPermanent value)
	{
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		writer.WritePackedUInt32((uint)value.SEID);
		writer.WritePackedUInt32((uint)value.ItemID);
		writer.WritePackedUInt32((uint)value.State);
	}

	public static NTS_SEPermanent _ReadNTS_SEPermanent_None(NetworkReader reader)
	{
		return new NTS_SEPermanent
		{
			NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
			SEID = (int)reader.ReadPackedUInt32(),
			ItemID = (int)reader.ReadPackedUInt32(),
			State = (byte)reader.ReadPackedUInt32()
		};
	}

	/// <summary>
	/// These two fields are the element layout that the poisoning array writer and reader repeat
	/// per entry.
	/// </summary>
	public static void _WriteNTS_SEPoisoning_None(NetworkWriter writer, NTS_SEPoisoning value)
	{
		writer.WritePackedUInt32((uint)value.ItemID);
		writer.Write(value.Value);
	}

	public static NTS_SEPoisoning _ReadNTS_SEPoisoning_None(NetworkReader reader)
	{
		return new NTS_SEPoisoning
		{
			ItemID = (int)reader.ReadPackedUInt32(),
			Value = reader.ReadSingle()
		};
	}

	/// <summary>
	/// The array writer emits a 16-bit count and then each element in _WriteNTS_SEPoisoning_None
	/// order. A null array is written as count 0, so the receiver gets an empty array rather than
	/// null.
	/// </summary>
	public static void _WriteArrayNTS_SEPoisoning_None(NetworkWriter writer, NTS_SEPoisoning[] value)
	{
		if (value == null)
		{
			writer.Write((ushort)0);
			return;
		}
		writer.Write((ushort)value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			_WriteNTS_SEPoisoning_None(writer, value[i]);
		}
	}

	public static NTS_SEPoisoning[] _ReadArrayNTS_SEPoisoning_None(NetworkReader reader)
	{
		// The count is read as 16 bits, so it ranges from 0 to 65535. A zero count yields a
		// zero-length array, and the loop does not run.
		int count = reader.ReadUInt16();
		NTS_SEPoisoning[] result = new NTS_SEPoisoning[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = _ReadNTS_SEPoisoning_None(reader);
		}
		return result;
	}

	/// <summary>
	/// TimeStamp and object ID precede the poisoning array. The reader calls
	/// _ReadArrayNTS_SEPoisoning_None at the same point.
	/// </summary>
	public static void _WriteNTS_SEPoisoningInfos_None(NetworkWriter writer, NTS_SEPoisoningInfos value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		GeneratedNetworkCode._WriteArrayNTS_SEPoisoning_None(writer, value.NTS_SEPoisonings);
	}

	public static NTS_SEPoisoningInfos _ReadNTS_SEPoisoningInfos_None(NetworkReader reader)
	{
		return new NTS_SEPoisoningInfos
		{
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
			NTS_SEPoisonings = GeneratedNetworkCode._ReadArrayNTS_SEPoisoning_None(reader)
		};
	}

	/// <summary>
	/// SEID sits between the object ID and the float Value, and the reader follows that order.
	/// </summary>
	public static void _WriteNTS_SEPoisoningWithdrawalUpdate_None(NetworkWriter writer, NTS_SEPoisoningWithdrawalUpdate value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		writer.WritePackedUInt32((uint)value.SEID);
		writer.Write(value.Value);
	}

	public static NTS_SEPoisoningWithdrawalUpdate _ReadNTS_SEPoisoningWithdrawalUpdate_None(NetworkReader reader)
	{
		return new NTS_SEPoisoningWithdrawalUpdate
		{
			TimeStamp = (long)reader.ReadPackedUInt64(),
			NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
			SEID = (int)reader.ReadPackedUInt32(),
			Value = reader.ReadSingle()
		};
	}

	/// <summary>
	/// After TimeStamp, ItemID and DamageDealer, the message ends with a 16-bit-counted list of
	/// per-object entries. A null list goes out as a single zero count.
	/// </summary>
	public static void _WriteNTS_SEPoisiningInfosMass_None(NetworkWriter writer, NTS_SEPoisiningInfosMass value)
	{
		writer.WritePackedUInt64((ulong)value.TimeStamp);
		writer.WritePackedUInt32((uint)value.ItemID);
		writer.WritePackedUInt32((uint)value.DamageDealer);
		GeneratedNetworkCode._WriteArrayNTS_SEPoisiningInfoMassSingle_None(writer, value.NTS_SEPoisiningInfoMassSingles);
	}

	/// <summary>
	/// Each entry is one packed object ID followed by a four-byte float.
	/// </summary>
	public static void _WriteNTS_SEPoisiningInfoMassSingle_None(NetworkWriter writer, NTS_SEPoisiningInfoMassSingle value)
	{
		writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
		writer.Write(value.Value);
	}

	/// <summary>
	/// This writer uses the same count prefix and null-as-zero rule as the poisoning array writer.
	/// Elements are written in index order.
	/// </summary>
	public static void _WriteArrayNTS_SEPoisiningInfoMassSingle_None(NetworkWriter writer, NTS_SEPoisiningInfoMassSingle[] value)
	{
		if (value == null)
		{
			writer.Write((ushort)0);
			return;
		}
		writer.Write((ushort)value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			_WriteNTS_SEPoisiningInfoMassSingle_None(writer, value[i]);
		}
	}
}
}
