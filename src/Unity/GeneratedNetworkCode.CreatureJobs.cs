/*
 * Converts creature, NPC, job and game-setup messages to and from the UNET NetworkWriter and
 * NetworkReader byte stream through static per-type write and read methods. Each writer emits its
 * fields in a fixed order, and its matching reader pulls them back in exactly that order, so the
 * two must always change together. Composite messages are built by calling the per-type helpers.
 * Job init messages start with a shared NPC init block, which itself nests a move-controller block
 * and a path-navigator block. Arrays travel as a ushort count followed by their entries. No state
 * is kept between calls; everything lives in the reader or writer passed in.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Reads an animal init record. Integers come packed, and Gender is a fixed four-byte Int32
		/// whose cast to Creature.GENDER accepts any value. The colour set is read last by its own
		/// nested reader, so a sender must append these fields in this same order.
		/// </summary>
		public static NTS_AnimalInitInfo _ReadNTS_AnimalInitInfo_None(NetworkReader reader)
		{
			return new NTS_AnimalInitInfo
			{
				ItemID = (int)reader.ReadPackedUInt32(),
				FirstName = reader.ReadString(),
				Age = reader.ReadSingle(),
				Gender = (Creature.GENDER)reader.ReadInt32(),
				CreatureOwnerID = (int)reader.ReadPackedUInt32(),
				NTS_AnimalColorSetInfo = _ReadNTS_AnimalColorSetInfo_None(reader)
			};
		}

		public static NTS_AnimalInitInfo[] _ReadArrayNTS_AnimalInitInfo_None(NetworkReader reader)
		{
			// The count is a fixed two-byte UInt16, so at most 65535 entries can be described. A
			// writer that sent a null array and one that sent an empty array both produce 0 here.
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				// A zero count yields an empty array and never null, so callers can iterate the
				// result without a null check.
				return new NTS_AnimalInitInfo[0];
			}
			NTS_AnimalInitInfo[] result = new NTS_AnimalInitInfo[count];
			for (int i = 0; i < count; i++)
			{
				// Assigning through the ref is the same as result[i] = .... Each entry consumes its
				// fields and its nested colour set from the stream in turn.
				ref NTS_AnimalInitInfo entry = ref result[i];
				entry = GeneratedNetworkCode._ReadNTS_AnimalInitInfo_None(reader);
			}
			return result;
		}

		public static NTS_PetInitInfoSequenz _ReadNTS_PetInitInfoSequenz_None(NetworkReader reader)
		{
			// The sequence holds only the array, so its wire form is the ushort count followed by
			// each animal record in turn.
			return new NTS_PetInitInfoSequenz
			{
				NTS_AnimalInitInfos = GeneratedNetworkCode._ReadArrayNTS_AnimalInitInfo_None(reader)
			};
		}

		public static NTS_ItemUnitResource[] _ReadArrayNTS_ItemUnitResource_None(NetworkReader reader)
		{
			// Uses the same ushort-count layout as the animal array, with each entry decoded by
			// _ReadNTS_ItemUnitResource_None in index order.
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_ItemUnitResource[0];
			}
			NTS_ItemUnitResource[] result = new NTS_ItemUnitResource[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_ItemUnitResource_None(reader);
			}
			return result;
		}

		public static NTS_ItemUnitSequenz _ReadNTS_ItemUnitSequenz_None(NetworkReader reader)
		{
			// The wrapper adds no fields of its own, so its bytes are exactly those of the item
			// unit array.
			return new NTS_ItemUnitSequenz
			{
				NTS_ItemUnits = GeneratedNetworkCode._ReadArrayNTS_ItemUnitResource_None(reader)
			};
		}

		/// <summary>
		/// The field order here is the wire layout mirrored by
		/// _ReadNTS_NewGameStartPositionsUpdate_None. Packed integers are cast to uint so that
		/// negative values survive the round trip: -1 becomes 0xFFFFFFFF on the wire, and the
		/// reader's (int) cast restores -1, at the cost of the longest packed encoding.
		/// </summary>
		public static void _WriteNTS_NewGameStartPositionsUpdate_None(NetworkWriter writer, NTS_NewGameStartPositionsUpdate value)
		{
			writer.WritePackedUInt32((uint)value.OwnerID);
			// Position is written through the Write overload for its type. The reader takes it
			// back with ReadVector2, so both sides depend on it being a two-component vector.
			writer.Write(value.Position);
			writer.Write(value.IsHost);
			writer.WritePackedUInt32((uint)value.Difficulty);
			writer.WritePackedUInt32((uint)value.TechSpeed);
			writer.WritePackedUInt32((uint)value.PeaceDays);
		}

		public static NTS_NewGameStartPositionsUpdate _ReadNTS_NewGameStartPositionsUpdate_None(NetworkReader reader)
		{
			return new NTS_NewGameStartPositionsUpdate
			{
				OwnerID = (int)reader.ReadPackedUInt32(),
				Position = reader.ReadVector2(),
				IsHost = reader.ReadBoolean(),
				Difficulty = (int)reader.ReadPackedUInt32(),
				TechSpeed = (byte)reader.ReadPackedUInt32(),
				PeaceDays = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes an int array as a ushort count plus one packed value per entry. A null array is
		/// written as count 0, which the array readers turn into an empty array, so null does not
		/// survive a round trip. Arrays must hold at most 65535 entries for the ushort count to
		/// describe them.
		/// </summary>
		public static void _WritePackedInt32Array_None(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			ushort index = 0;
			while ((int)index < value.Length)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
				index += 1;
			}
		}

		public static void _WriteNTS_NpcSkillLevelSync_None(NetworkWriter writer, NTS_NpcSkillLevelSync value)
		{
			// TimeStamp is a long sent as a packed 64-bit value. The ulong cast here and the
			// reader's long cast keep negative stamps intact, and small non-negative stamps take
			// fewer bytes.
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.Level);
		}

		/// <summary>
		/// Type and Level are read as packed 32-bit values and narrowed to byte, matching the
		/// values the writer widened to uint.
		/// </summary>
		public static NTS_NpcSkillLevelSync _ReadNTS_NpcSkillLevelSync_None(NetworkReader reader)
		{
			return new NTS_NpcSkillLevelSync
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				Level = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// The final Value is a bool written as a single byte after three packed integers. The
		/// reader must take the same four fields in the same order.
		/// </summary>
		public static void _WriteNTS_NpcSkillAttributeSet_None(NetworkWriter writer, NTS_NpcSkillAttributeSet value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.WritePackedUInt32((uint)value.SkillType);
			writer.WritePackedUInt32((uint)value.AttributeID);
			writer.Write(value.Value);
		}

		public static NTS_NpcSkillAttributeSet _ReadNTS_NpcSkillAttributeSet_None(NetworkReader reader)
		{
			return new NTS_NpcSkillAttributeSet
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				SkillType = (byte)reader.ReadPackedUInt32(),
				AttributeID = (byte)reader.ReadPackedUInt32(),
				Value = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Value uses the plain Write overload and is read back with ReadSingle, so it is a
		/// four-byte float that follows four packed integers.
		/// </summary>
		public static void _WriteNTS_NpcAttributeSyncInfo_None(NetworkWriter writer, NTS_NpcAttributeSyncInfo value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.WritePackedUInt32((uint)value.ID);
			writer.WritePackedUInt32((uint)value.Type0);
			writer.WritePackedUInt32((uint)value.Type1);
			writer.Write(value.Value);
		}

		public static NTS_NpcAttributeSyncInfo _ReadNTS_NpcAttributeSyncInfo_None(NetworkReader reader)
		{
			// Type0 and Type1 stay full ints here, unlike the byte-narrowed type fields of the
			// skill messages, so values above 255 come through unchanged.
			return new NTS_NpcAttributeSyncInfo
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				ID = (int)reader.ReadPackedUInt32(),
				Type0 = (int)reader.ReadPackedUInt32(),
				Type1 = (int)reader.ReadPackedUInt32(),
				Value = reader.ReadSingle()
			};
		}

		/// <summary>
		/// Only two packed integers are sent: the NPC identity, then the reason code.
		/// </summary>
		public static void _WriteNTS_NpcAttributesInvalid_None(NetworkWriter writer, NTS_NpcAttributesInvalid value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.WritePackedUInt32((uint)value.Reason);
		}

		public static NTS_NpcAttributesInvalid _ReadNTS_NpcAttributesInvalid_None(NetworkReader reader)
		{
			return new NTS_NpcAttributesInvalid
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				Reason = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Here the object identifier comes before the 64-bit TimeStamp, while the NPC skill-level
		/// message puts TimeStamp first. Each reader mirrors the order of its own writer.
		/// </summary>
		public static void _WriteNTS_NTProgressControllerSync_None(NetworkWriter writer, NTS_NTProgressControllerSync value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentidyIDObject);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.ObjectType);
			// Value, Type and FailChance use fixed-size Write overloads: float, bool and float in
			// that order, as the reader's ReadSingle, ReadBoolean and ReadSingle expect.
			writer.Write(value.Value);
			writer.Write(value.Type);
			writer.Write(value.FailChance);
		}

		public static NTS_NTProgressControllerSync _ReadNTS_NTProgressControllerSync_None(NetworkReader reader)
		{
			return new NTS_NTProgressControllerSync
			{
				NTIdentidyIDObject = (int)reader.ReadPackedUInt32(),
				TimeStamp = (long)reader.ReadPackedUInt64(),
				ObjectType = (byte)reader.ReadPackedUInt32(),
				Value = reader.ReadSingle(),
				Type = reader.ReadBoolean(),
				FailChance = reader.ReadSingle()
			};
		}

		/// <summary>
		/// Writes the sync array as a ushort count followed by each record in index order. A null
		/// array becomes count 0 and reads back as an empty array.
		/// </summary>
		public static void _WriteArrayNTS_NTProgressControllerSync_None(NetworkWriter writer, NTS_NTProgressControllerSync[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			ushort index = 0;
			while ((int)index < value.Length)
			{
				GeneratedNetworkCode._WriteNTS_NTProgressControllerSync_None(writer, value[(int)index]);
				index += 1;
			}
		}

		public static void _WriteNTS_NTProgressControllerMultiSync_None(NetworkWriter writer, NTS_NTProgressControllerMultiSync value)
		{
			// The multi-sync message carries nothing but the array, so its wire form is identical
			// to the array's.
			GeneratedNetworkCode._WriteArrayNTS_NTProgressControllerSync_None(writer, value.NTS_NTProgressControllerSync);
		}

		public static NTS_NTProgressControllerSync[] _ReadArrayNTS_NTProgressControllerSync_None(NetworkReader reader)
		{
			// Reads back the count written by _WriteArrayNTS_NTProgressControllerSync_None and
			// then that many records in sequence, each consuming its own six fields.
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_NTProgressControllerSync[0];
			}
			NTS_NTProgressControllerSync[] result = new NTS_NTProgressControllerSync[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_NTProgressControllerSync_None(reader);
			}
			return result;
		}

		public static NTS_NTProgressControllerMultiSync _ReadNTS_NTProgressControllerMultiSync_None(NetworkReader reader)
		{
			return new NTS_NTProgressControllerMultiSync
			{
				NTS_NTProgressControllerSync = GeneratedNetworkCode._ReadArrayNTS_NTProgressControllerSync_None(reader)
			};
		}

		public static void _WriteNTS_NpcJobInvalid_None(NetworkWriter writer, NTS_NpcJobInvalid value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityID);
			// Invalid is cast to int and written with the fixed four-byte Write(int) rather than
			// packed, matching ReadInt32 in the reader.
			writer.Write((int)value.Invalid);
		}

		public static NTS_NpcJobInvalid _ReadNTS_NpcJobInvalid_None(NetworkReader reader)
		{
			return new NTS_NpcJobInvalid
			{
				NTIdentityID = (int)reader.ReadPackedUInt32(),
				Invalid = (JVF.INVALID)reader.ReadInt32()
			};
		}

		public static void _WriteNTS_JobGoToTerrainBlockInstantInit_None(NetworkWriter writer, NTS_JobGoToTerrainBlockInstantInit value)
		{
			// Two packed integers: the creature identity, then the terrain block value.
			writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
			writer.WritePackedUInt32((uint)value.TerrainBlockAfterDestroyed);
		}

		public static NTS_JobGoToTerrainBlockInstantInit _ReadNTS_JobGoToTerrainBlockInstantInit_None(NetworkReader reader)
		{
			return new NTS_JobGoToTerrainBlockInstantInit
			{
				NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
				TerrainBlockAfterDestroyed = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// The layout is three packed ints, a packed 64-bit TimeStamp and two packed bytes. Then
		/// come five wait-time floats and a bool, followed by CommandType, EndRotation and four
		/// more packed fields. Reordering any write here requires the same change in
		/// _ReadNTS_JobGoToTerrainBlockJumpStart_None, or every later field is decoded from the
		/// wrong bytes.
		/// </summary>
		public static void _WriteNTS_JobGoToTerrainBlockJumpStart_None(NetworkWriter writer, NTS_JobGoToTerrainBlockJumpStart value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
			writer.WritePackedUInt32((uint)value.TerrainBlockJobCurrent);
			writer.WritePackedUInt32((uint)value.TerrainBlockJumpTarget);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.WritePackedUInt32((uint)value.Type);
			writer.Write(value.WaitTimeJob);
			writer.Write(value.WaitTimeJobAfter);
			writer.Write(value.WaitTimeJump);
			writer.Write(value.WaitTimeJumpActive);
			writer.Write(value.WaitTimeTrigger);
			writer.Write(value.IsDespawnOnTrigger);
			writer.WritePackedUInt32((uint)value.CommandType);
			writer.Write(value.EndRotation);
			writer.WritePackedUInt32((uint)value.TrustActionType);
			writer.WritePackedUInt32((uint)value.ReferencedObject);
			writer.WritePackedUInt32((uint)value.UnitsInUse);
			writer.WritePackedUInt32((uint)value.SlotIndex);
		}

		public static NTS_JobGoToTerrainBlockJumpStart _ReadNTS_JobGoToTerrainBlockJumpStart_None(NetworkReader reader)
		{
			return new NTS_JobGoToTerrainBlockJumpStart
			{
				NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
				TerrainBlockJobCurrent = (int)reader.ReadPackedUInt32(),
				TerrainBlockJumpTarget = (int)reader.ReadPackedUInt32(),
				TimeStamp = (long)reader.ReadPackedUInt64(),
				JobType = (byte)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				WaitTimeJob = reader.ReadSingle(),
				WaitTimeJobAfter = reader.ReadSingle(),
				WaitTimeJump = reader.ReadSingle(),
				WaitTimeJumpActive = reader.ReadSingle(),
				WaitTimeTrigger = reader.ReadSingle(),
				IsDespawnOnTrigger = reader.ReadBoolean(),
				CommandType = (byte)reader.ReadPackedUInt32(),
				EndRotation = reader.ReadSingle(),
				TrustActionType = (byte)reader.ReadPackedUInt32(),
				ReferencedObject = (int)reader.ReadPackedUInt32(),
				UnitsInUse = (int)reader.ReadPackedUInt32(),
				SlotIndex = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// The order differs from JumpStart: JobType and Type precede TimeStamp, and only one
		/// WaitTime float is sent, so the two messages cannot share a reader.
		/// </summary>
		public static void _WriteNTS_JobGoToTerrainBlockJumpFinish_None(NetworkWriter writer, NTS_JobGoToTerrainBlockJumpFinish value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
			writer.WritePackedUInt32((uint)value.TerrainBlockJumpCurrent);
			writer.WritePackedUInt32((uint)value.TerrainBlockJumpTarget);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.WaitTime);
			writer.WritePackedUInt32((uint)value.CommandType);
			writer.Write(value.EndRotation);
			writer.WritePackedUInt32((uint)value.TrustActionType);
			writer.WritePackedUInt32((uint)value.ReferencedObject);
			writer.WritePackedUInt32((uint)value.UnitsInUse);
			writer.WritePackedUInt32((uint)value.SlotIndex);
		}

		public static NTS_JobGoToTerrainBlockJumpFinish _ReadNTS_JobGoToTerrainBlockJumpFinish_None(NetworkReader reader)
		{
			return new NTS_JobGoToTerrainBlockJumpFinish
			{
				NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
				TerrainBlockJumpCurrent = (int)reader.ReadPackedUInt32(),
				TerrainBlockJumpTarget = (int)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				TimeStamp = (long)reader.ReadPackedUInt64(),
				WaitTime = reader.ReadSingle(),
				CommandType = (byte)reader.ReadPackedUInt32(),
				EndRotation = reader.ReadSingle(),
				TrustActionType = (byte)reader.ReadPackedUInt32(),
				ReferencedObject = (int)reader.ReadPackedUInt32(),
				UnitsInUse = (int)reader.ReadPackedUInt32(),
				SlotIndex = (int)reader.ReadPackedUInt32()
			};
		}

		public static void _WriteNTS_JobGoToTerrainBlockJumpStay_None(NetworkWriter writer, NTS_JobGoToTerrainBlockJumpStay value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.WaitTime);
			writer.WritePackedUInt32((uint)value.CommandType);
			writer.Write(value.EndRotation);
			// IsUnlockFeedSlot is the last field, a single-byte bool after the rotation float.
			writer.Write(value.IsUnlockFeedSlot);
		}

		public static NTS_JobGoToTerrainBlockJumpStay _ReadNTS_JobGoToTerrainBlockJumpStay_None(NetworkReader reader)
		{
			return new NTS_JobGoToTerrainBlockJumpStay
			{
				NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				TimeStamp = (long)reader.ReadPackedUInt64(),
				WaitTime = reader.ReadSingle(),
				CommandType = (byte)reader.ReadPackedUInt32(),
				EndRotation = reader.ReadSingle(),
				IsUnlockFeedSlot = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Writes a packed terrain block and then the position. The reader takes the position back
		/// with ReadVector3, so it must be a three-component vector.
		/// </summary>
		public static void _WriteNTS_MoveControllerInit_None(NetworkWriter writer, NTS_MoveControllerInit value)
		{
			writer.WritePackedUInt32((uint)value.TerrainBlock);
			writer.Write(value.CurrentPosition);
		}

		/// <summary>
		/// Has the same layout as _WritePackedInt32Array_None: a ushort count, then packed entries,
		/// with null written as 0. Its output is read back by _ReadArrayInt32_None inside
		/// _ReadNTS_PathNavigatorInit_None, so both sides must keep that count-then-entries layout.
		/// </summary>
		public static void _WritePackedInt32ArrayPath_None(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			ushort index = 0;
			while ((int)index < value.Length)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
				index += 1;
			}
		}

		/// <summary>
		/// The end-block array sits between the start block and EndRotation, so its length prefix
		/// decides where the float begins when reading. TargetsReached goes out as a packed uint
		/// and is narrowed to byte on read.
		/// </summary>
		public static void _WriteNTS_PathNavigatorInit_None(NetworkWriter writer, NTS_PathNavigatorInit value)
		{
			writer.WritePackedUInt32((uint)value.TerrainBlockStart);
			GeneratedNetworkCode._WritePackedInt32ArrayPath_None(writer, value.TerrainBlocksEnd);
			writer.Write(value.EndRotation);
			writer.WritePackedUInt32((uint)value.TargetsReached);
		}

		/// <summary>
		/// Writes the shared header used by the job init writers below that embed it: identity,
		/// init time and last finish reason, then the move-controller block and the path-navigator
		/// block. Those writers call this first, so these fields lead their stream.
		/// </summary>
		public static void _WriteNTS_CreatureJobNpcInit_None(NetworkWriter writer, NTS_CreatureJobNpcInit value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityID);
			writer.WritePackedUInt64((ulong)value.NTTimeInit);
			writer.WritePackedUInt32((uint)value.LastFinishReason);
			GeneratedNetworkCode._WriteNTS_MoveControllerInit_None(writer, value.NTS_MoveControllerInit);
			GeneratedNetworkCode._WriteNTS_PathNavigatorInit_None(writer, value.NTS_PathNavigatorInit);
		}

		/// <summary>
		/// The stream is the shared NPC init header, then four packed fields, the WaitTime float
		/// and two bools. The reader decodes the header through _ReadNTS_CreatureJobNpcInit_None
		/// before the rest.
		/// </summary>
		public static void _WriteNTS_CreatureJobGoToTerrainBlockInit_None(NetworkWriter writer, NTS_CreatureJobGoToTerrainBlockInit value)
		{
			GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.CommandType);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.WritePackedUInt32((uint)value.TrustActionType);
			writer.WritePackedUInt32((uint)value.ReferencedObject);
			writer.Write(value.WaitTime);
			writer.Write(value.IsInstantForce);
			writer.Write(value.IsAvoidFire);
		}

		public static NTS_MoveControllerInit _ReadNTS_MoveControllerInit_None(NetworkReader reader)
		{
			return new NTS_MoveControllerInit
			{
				TerrainBlock = (int)reader.ReadPackedUInt32(),
				CurrentPosition = reader.ReadVector3()
			};
		}

		public static NTS_PathNavigatorInit _ReadNTS_PathNavigatorInit_None(NetworkReader reader)
		{
			return new NTS_PathNavigatorInit
			{
				TerrainBlockStart = (int)reader.ReadPackedUInt32(),
				TerrainBlocksEnd = GeneratedNetworkCode._ReadArrayInt32_None(reader),
				EndRotation = reader.ReadSingle(),
				TargetsReached = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// The nested blocks are read in the order the writer emits them, move controller then path
		/// navigator. Swapping them would misalign every field after the header, because the reader
		/// cannot tell the blocks apart.
		/// </summary>
		public static NTS_CreatureJobNpcInit _ReadNTS_CreatureJobNpcInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobNpcInit
			{
				NTIdentityID = (int)reader.ReadPackedUInt32(),
				NTTimeInit = (long)reader.ReadPackedUInt64(),
				LastFinishReason = (byte)reader.ReadPackedUInt32(),
				NTS_MoveControllerInit = GeneratedNetworkCode._ReadNTS_MoveControllerInit_None(reader),
				NTS_PathNavigatorInit = GeneratedNetworkCode._ReadNTS_PathNavigatorInit_None(reader)
			};
		}

		public static NTS_CreatureJobGoToTerrainBlockInit _ReadNTS_CreatureJobGoToTerrainBlockInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobGoToTerrainBlockInit
			{
				NTS_NpcJobNpcInit = GeneratedNetworkCode._ReadNTS_CreatureJobNpcInit_None(reader),
				CommandType = (byte)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32(),
				TrustActionType = (byte)reader.ReadPackedUInt32(),
				ReferencedObject = (int)reader.ReadPackedUInt32(),
				WaitTime = reader.ReadSingle(),
				IsInstantForce = reader.ReadBoolean(),
				IsAvoidFire = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// A part record is the shared header plus the command and job type. It is used as the
		/// element type of the total-init array.
		/// </summary>
		public static void _WriteNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(NetworkWriter writer, NTS_CreatureJobGoToTerrainBlockAnimalPartInit value)
		{
			GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.CommandType);
			writer.WritePackedUInt32((uint)value.JobType);
		}

		/// <summary>
		/// Count-prefixed array of part records. Null is sent as 0, and every part carries its own
		/// full NPC header, including its path array.
		/// </summary>
		public static void _WriteArrayNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(NetworkWriter writer, NTS_CreatureJobGoToTerrainBlockAnimalPartInit[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			ushort index = 0;
			while ((int)index < value.Length)
			{
				GeneratedNetworkCode._WriteNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(writer, value[(int)index]);
				index += 1;
			}
		}

		/// <summary>
		/// The part array is followed by NewGroupIndices, a byte block written by WriteBytesFull
		/// and read back by ReadBytesAndSize, so the byte block's length prefix comes after all
		/// part records.
		/// </summary>
		public static void _WriteNTS_CreatureJobGoToTerrainBlockAnimalTotalInit_None(NetworkWriter writer, NTS_CreatureJobGoToTerrainBlockAnimalTotalInit value)
		{
			GeneratedNetworkCode._WriteArrayNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(writer, value.NTS_CreatureJobGoToTerrainBlockAnimalPartInit);
			writer.WriteBytesFull(value.NewGroupIndices);
		}

		public static NTS_CreatureJobGoToTerrainBlockAnimalPartInit _ReadNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobGoToTerrainBlockAnimalPartInit
			{
				NTS_NpcJobNpcInit = GeneratedNetworkCode._ReadNTS_CreatureJobNpcInit_None(reader),
				CommandType = (byte)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32()
			};
		}

		public static NTS_CreatureJobGoToTerrainBlockAnimalPartInit[] _ReadArrayNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(NetworkReader reader)
		{
			// Reads as many part records as the ushort count says, each consuming a full header
			// before its two packed bytes.
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_CreatureJobGoToTerrainBlockAnimalPartInit[0];
			}
			NTS_CreatureJobGoToTerrainBlockAnimalPartInit[] result = new NTS_CreatureJobGoToTerrainBlockAnimalPartInit[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(reader);
			}
			return result;
		}

		public static NTS_CreatureJobGoToTerrainBlockAnimalTotalInit _ReadNTS_CreatureJobGoToTerrainBlockAnimalTotalInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobGoToTerrainBlockAnimalTotalInit
			{
				NTS_CreatureJobGoToTerrainBlockAnimalPartInit = GeneratedNetworkCode._ReadArrayNTS_CreatureJobGoToTerrainBlockAnimalPartInit_None(reader),
				NewGroupIndices = reader.ReadBytesAndSize()
			};
		}

		/// <summary>
		/// Each convert part carries only a creature identity, so an array of n parts costs the
		/// ushort count plus n packed integers.
		/// </summary>
		public static void _WriteNTS_CreatureJobStayAnimalConvertPartInit_None(NetworkWriter writer, NTS_CreatureJobStayAnimalConvertPartInit value)
		{
			writer.WritePackedUInt32((uint)value.NTItentidyIDCreature);
		}

		public static void _WriteArrayNTS_CreatureJobStayAnimalConvertPartInit_None(NetworkWriter writer, NTS_CreatureJobStayAnimalConvertPartInit[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			ushort index = 0;
			while ((int)index < value.Length)
			{
				GeneratedNetworkCode._WriteNTS_CreatureJobStayAnimalConvertPartInit_None(writer, value[(int)index]);
				index += 1;
			}
		}

		public static void _WriteNTS_CreatureJobStayAnimalConvertTotalInit_None(NetworkWriter writer, NTS_CreatureJobStayAnimalConvertTotalInit value)
		{
			// The total message is just the part array, with no trailing fields.
			GeneratedNetworkCode._WriteArrayNTS_CreatureJobStayAnimalConvertPartInit_None(writer, value.NTS_CreatureJobStayAnimalConvertPartInit);
		}

		public static NTS_CreatureJobStayAnimalConvertPartInit _ReadNTS_CreatureJobStayAnimalConvertPartInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobStayAnimalConvertPartInit
			{
				NTItentidyIDCreature = (int)reader.ReadPackedUInt32()
			};
		}

		public static NTS_CreatureJobStayAnimalConvertPartInit[] _ReadArrayNTS_CreatureJobStayAnimalConvertPartInit_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_CreatureJobStayAnimalConvertPartInit[0];
			}
			NTS_CreatureJobStayAnimalConvertPartInit[] result = new NTS_CreatureJobStayAnimalConvertPartInit[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_CreatureJobStayAnimalConvertPartInit_None(reader);
			}
			return result;
		}

		public static NTS_CreatureJobStayAnimalConvertTotalInit _ReadNTS_CreatureJobStayAnimalConvertTotalInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobStayAnimalConvertTotalInit
			{
				NTS_CreatureJobStayAnimalConvertPartInit = GeneratedNetworkCode._ReadArrayNTS_CreatureJobStayAnimalConvertPartInit_None(reader)
			};
		}

		/// <summary>
		/// Stay init appends four packed byte-sized values and two packed ints after the shared
		/// header. The uint casts and the reader's int casts keep negative ints intact.
		/// </summary>
		public static void _WriteNTS_CreatureJobStayInit_None(NetworkWriter writer, NTS_CreatureJobStayInit value)
		{
			GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.ForceType);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.WritePackedUInt32((uint)value.CheckType);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.SlotIndex);
		}

		public static NTS_CreatureJobStayInit _ReadNTS_CreatureJobStayInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobStayInit
			{
				NTS_NpcJobNpcInit = GeneratedNetworkCode._ReadNTS_CreatureJobNpcInit_None(reader),
				Type = (byte)reader.ReadPackedUInt32(),
				ForceType = (byte)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32(),
				CheckType = (byte)reader.ReadPackedUInt32(),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				SlotIndex = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// A third writer with the same count-then-packed layout, here for item identities. It is
		/// read back through _ReadArrayInt32_None inside _ReadNTS_ItemContainerCollector_None.
		/// </summary>
		public static void _WritePackedInt32ArrayItems_None(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			ushort index = 0;
			while ((int)index < value.Length)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
				index += 1;
			}
		}

		/// <summary>
		/// The identity array comes last, after the bool, so its count prefix is the final
		/// variable-length element of the collector block.
		/// </summary>
		public static void _WriteNTS_ItemContainerCollector_None(NetworkWriter writer, NTS_ItemContainerCollector value)
		{
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.WritePackedUInt32((uint)value.RemoveCount);
			writer.Write(value.IsIgnoreForbid);
			GeneratedNetworkCode._WritePackedInt32ArrayItems_None(writer, value.NTIdentidyIDs);
		}

		/// <summary>
		/// The collector block is inlined between the header and the trailing packed fields.
		/// Because it ends in a variable-length array, the reader must finish that array before
		/// taking Type.
		/// </summary>
		public static void _WriteNTS_CreatureJobConsumeInit_None(NetworkWriter writer, NTS_CreatureJobConsumeInit value)
		{
			GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			GeneratedNetworkCode._WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.WritePackedUInt32((uint)value.CheckType);
			writer.WritePackedUInt32((uint)value.TrustActionType);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.SlotIndex);
			writer.WritePackedUInt32((uint)value.UnitsInUse);
		}

		public static NTS_ItemContainerCollector _ReadNTS_ItemContainerCollector_None(NetworkReader reader)
		{
			return new NTS_ItemContainerCollector
			{
				ItemID = (int)reader.ReadPackedUInt32(),
				RemoveCount = (int)reader.ReadPackedUInt32(),
				IsIgnoreForbid = reader.ReadBoolean(),
				NTIdentidyIDs = GeneratedNetworkCode._ReadArrayInt32_None(reader)
			};
		}

		public static NTS_CreatureJobConsumeInit _ReadNTS_CreatureJobConsumeInit_None(NetworkReader reader)
		{
			// The header and the collector are both read by their own helpers before the seven
			// packed trailing fields, which is the writer's order.
			return new NTS_CreatureJobConsumeInit
			{
				NTS_NpcJobNpcInit = GeneratedNetworkCode._ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = GeneratedNetworkCode._ReadNTS_ItemContainerCollector_None(reader),
				Type = (byte)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32(),
				CheckType = (byte)reader.ReadPackedUInt32(),
				TrustActionType = (byte)reader.ReadPackedUInt32(),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				SlotIndex = (int)reader.ReadPackedUInt32(),
				UnitsInUse = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Interact init is the shared header, four packed values, two bools, a packed EventID and
		/// two more bools, in that order. A reader for this message has to follow the same
		/// sequence.
		/// </summary>
		public static void _WriteNTS_CreatureJobInteractInit_None(NetworkWriter writer, NTS_CreatureJobInteractInit value)
		{
			GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.SubType);
			writer.WritePackedUInt32((uint)value.NTIdentityIDObjectInteract);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponentInteract);
			writer.Write(value.IsInteract);
			writer.Write(value.IsInteractor);
			writer.WritePackedUInt32((uint)value.EventID);
			writer.Write(value.IsBackToTable);
			writer.Write(value.IsForced);
		}
	}
}
