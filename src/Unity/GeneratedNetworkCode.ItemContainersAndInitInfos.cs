/*
 * Converts a set of game network messages to and from bytes with UNET's NetworkWriter and
 * NetworkReader. The messages cover destroy notices for build structures and ID lists, item
 * container spawn, destroy, change, respawn and overtake, terrain map generation settings, and NPC
 * and animal init data. Each write method emits fields in a fixed order, and its read counterpart
 * rebuilds the struct by consuming the same fields in the same order. Nested structs and arrays go
 * through helper writers and readers, some of which live elsewhere in this partial class. Arrays
 * are a two-byte UInt16 count followed by the elements. Fields carry no tags, so any change to
 * order or encoding on one side must be mirrored on the other.
 */
using Unity;
using UnityEngine;
using UnityEngine.Networking;

using System;


namespace Unity
{
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Writes a UInt16 count, then each element as a packed UInt32. A null array is written as
		/// count 0, so null and an empty array produce identical bytes. The DestroyN reader parses
		/// this list with _ReadArrayInt32_None, so the layout here must match what that method
		/// expects.
		/// </summary>
		public static void WriteInt32ArrayDestroyN_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			// The count is written as a fixed two-byte UInt16, not packed, and the array readers
			// below read it back with ReadUInt16.
			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((UInt32)value[i]);
		}

		/// <summary>
		/// This field sequence is the wire format. _ReadNTS_BUILDSTRUCTURE_DestroyN_None must read
		/// TimeStamp, Type, the two IDs, the ID list, the power-state changes, then MaxLength,
		/// MaxParts and PartIndex in exactly this order.
		/// </summary>
		public static void _WriteNTS_BUILDSTRUCTURE_DestroyN_None(NetworkWriter writer, NTS_BUILDSTRUCTURE_DestroyN value)
		{
			// The Int64 timestamp is sent as a packed UInt64. A negative value wraps to a large
			// unsigned number, and the (Int64) cast on read restores it.
			writer.WritePackedUInt64((UInt64)value.TimeStamp);
			writer.WritePackedUInt32((UInt32)value.Type);
			writer.WritePackedUInt32((UInt32)value.NTIdentityIDDamageDealer);
			writer.WritePackedUInt32((UInt32)value.NTIdentiyIDInitCLIENT);
			WriteInt32ArrayDestroyN_None(writer, value.NTIdentidyIDs);
			_WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
			// MaxLength is an Int16 widened with sign extension, so -2 becomes 4294967294. The
			// reader's (Int16) cast keeps only the low 16 bits and gives back -2. MaxParts and
			// PartIndex work the same way through (Byte).
			writer.WritePackedUInt32((UInt32)value.MaxLength);
			writer.WritePackedUInt32((UInt32)value.MaxParts);
			writer.WritePackedUInt32((UInt32)value.PartIndex);
		}

		/// <summary>
		/// C# evaluates object-initializer assignments in the order they are written, so these
		/// reads consume the stream in the writer's order. Reordering lines here changes the
		/// expected wire format even though the resulting struct looks the same.
		/// </summary>
		public static NTS_BUILDSTRUCTURE_DestroyN _ReadNTS_BUILDSTRUCTURE_DestroyN_None(NetworkReader reader)
		{
			return new NTS_BUILDSTRUCTURE_DestroyN()
			{
				TimeStamp = (Int64)reader.ReadPackedUInt64(),
				Type = (Byte)reader.ReadPackedUInt32(),
				NTIdentityIDDamageDealer = (Int32)reader.ReadPackedUInt32(),
				NTIdentiyIDInitCLIENT = (Int32)reader.ReadPackedUInt32(),
				NTIdentidyIDs = _ReadArrayInt32_None(reader),
				NTS_PowerSystemStateChanges = _ReadNTS_PowerSystemStateChanges_None(reader),
				MaxLength = (Int16)reader.ReadPackedUInt32(),
				MaxParts = (Byte)reader.ReadPackedUInt32(),
				PartIndex = (Byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Produces the same bytes as WriteInt32ArrayDestroyN_None: a UInt16 count, packed
		/// elements, and null as count 0. This copy serves the DestroyS ID list.
		/// </summary>
		public static void WriteInt32ArrayDestroyS_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((uint)value[i]);
		}

		/// <summary>
		/// The layout differs from DestroyN. SoundType takes the slot after Type, there is no
		/// damage-dealer ID, NPC skill sync info follows the power-state changes, and there are no
		/// part fields. The reader below follows this sequence.
		/// </summary>
		public static void _WriteNTS_BUILDSTRUCTURE_DestroyS_None(NetworkWriter writer, NTS_BUILDSTRUCTURE_DestroyS value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.SoundType);
			writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
			WriteInt32ArrayDestroyS_None(writer, value.NTIdentidyIDs);
			_WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
			_WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
		}

		/// <summary>
		/// Each cast undoes the writer's widening in the same field order. The NPC skill sync info
		/// is read last because the writer emits it last.
		/// </summary>
		public static NTS_BUILDSTRUCTURE_DestroyS _ReadNTS_BUILDSTRUCTURE_DestroyS_None(NetworkReader reader)
		{
			return new NTS_BUILDSTRUCTURE_DestroyS()
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				Type = (byte)reader.ReadPackedUInt32(),
				SoundType = (byte)reader.ReadPackedUInt32(),
				NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
				NTIdentidyIDs = _ReadArrayInt32_None(reader),
				NTS_PowerSystemStateChanges = _ReadNTS_PowerSystemStateChanges_None(reader),
				NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader)
			};
		}

		/// <summary>
		/// Same UInt16-count and packed-element layout, used for the ID list of
		/// NTS_DestroyByNTIdentidyIDs.
		/// </summary>
		public static void WriteInt32ArrayDestroyByIDs_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((uint)value[i]);
		}

		/// <summary>
		/// The message is only a packed timestamp followed by the counted ID list.
		/// </summary>
		public static void _WriteNTS_DestroyByNTIdentidyIDs_None(NetworkWriter writer, NTS_DestroyByNTIdentidyIDs value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			WriteInt32ArrayDestroyByIDs_None(writer, value.NTIdentidyIDs);
		}

		/// <summary>
		/// Reads the timestamp and then the list, matching the two-step writer above.
		/// </summary>
		public static NTS_DestroyByNTIdentidyIDs _ReadNTS_DestroyByNTIdentidyIDs_None(NetworkReader reader)
		{
			return new NTS_DestroyByNTIdentidyIDs()
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentidyIDs = _ReadArrayInt32_None(reader)
			};
		}

		/// <summary>
		/// Same array layout again, used for the NPC-skill destroy variant.
		/// </summary>
		public static void WriteInt32ArrayDestroyWithNpcSkill_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((uint)value[i]);
		}

		/// <summary>
		/// Writes the timestamp, then the ID list, then the skill sync info. The reader consumes
		/// these three in the same order.
		/// </summary>
		public static void _WriteNTS_DestroyByNTIdentidyIDWithNpcSkill_None(NetworkWriter writer, NTS_DestroyByNTIdentidyIDWithNpcSkill value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			WriteInt32ArrayDestroyWithNpcSkill_None(writer, value.NTIdentidyIDs);
			_WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
		}

		/// <summary>
		/// Mirrors the writer above. The skill sync info can only be parsed after the whole ID list
		/// has been consumed.
		/// </summary>
		public static NTS_DestroyByNTIdentidyIDWithNpcSkill _ReadNTS_DestroyByNTIdentidyIDWithNpcSkill_None(NetworkReader reader)
		{
			return new NTS_DestroyByNTIdentidyIDWithNpcSkill()
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentidyIDs = _ReadArrayInt32_None(reader),
				NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader)
			};
		}

		/// <summary>
		/// OwnerID and the container ID are packed, IsValid is a single bool via writer.Write, and
		/// TypeInvalid is packed. The reader calls ReadBoolean at the matching position; reading a
		/// packed value there instead would shift every later field.
		/// </summary>
		public static void _WriteNTS_ItemContainerOverTake_None(NetworkWriter writer, NTS_ItemContainerOverTake value)
		{
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.NTIdentidyItemContainer);
			writer.Write(value.IsValid);
			writer.WritePackedUInt32((uint)value.TypeInvalid);
		}

		/// <summary>
		/// TypeInvalid is read back through a (byte) cast, so only its low 8 bits are kept.
		/// </summary>
		public static NTS_ItemContainerOverTake _ReadNTS_ItemContainerOverTake_None(NetworkReader reader)
		{
			return new NTS_ItemContainerOverTake()
			{
				OwnerID = (int)reader.ReadPackedUInt32(),
				NTIdentidyItemContainer = (int)reader.ReadPackedUInt32(),
				IsValid = reader.ReadBoolean(),
				TypeInvalid = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes one container: its identity, then its item unit resource through the shared
		/// helpers, then TerrainBlock as a packed value. _WriteArrayNTS_ItemContainer_None calls
		/// this once per element.
		/// </summary>
		public static void _WriteNTS_ItemContainer_None(NetworkWriter writer, NTS_ItemContainer value)
		{
			_WriteNTS_NTIdentity_None(writer, value.NTS_NTIdentity);
			_WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnit);
			writer.WritePackedUInt32((uint)value.TerrainBlock);
		}

		/// <summary>
		/// Writes a UInt16 count followed by each container's identity, resource and block group. A
		/// null array is written as count 0.
		/// </summary>
		public static void _WriteArrayNTS_ItemContainer_None(NetworkWriter writer, NTS_ItemContainer[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				_WriteNTS_ItemContainer_None(writer, value[i]);
		}

		/// <summary>
		/// Writes TimeStamp, then ItemTransportType (read back as a Byte), then the container list.
		/// For example, two containers produce count 2 followed by two identity, resource and block
		/// groups.
		/// </summary>
		public static void _WriteNTS_ItemContainersSpawn_None(NetworkWriter writer, NTS_ItemContainersSpawn value)
		{
			writer.WritePackedUInt64((UInt64)value.TimeStamp);
			writer.WritePackedUInt32((UInt32)value.ItemTransportType);
			_WriteArrayNTS_ItemContainer_None(writer, value.NTS_ItemContainer);
		}

		/// <summary>
		/// Reads identity, resource and TerrainBlock in the order _WriteNTS_ItemContainer_None
		/// wrote them.
		/// </summary>
		public static NTS_ItemContainer _ReadNTS_ItemContainer_None(NetworkReader reader)
		{
			return new NTS_ItemContainer()
			{
				NTS_NTIdentity = _ReadNTS_NTIdentity_None(reader),
				NTS_ItemUnit = _ReadNTS_ItemUnitResource_None(reader),
				TerrainBlock = (Int32)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Reads the fixed two-byte count. A count of 0 returns a new empty array, so a null array
		/// on the sending side arrives here as empty rather than null. Otherwise it allocates
		/// exactly that many slots, at most 65535, and fills them in stream order.
		/// </summary>
		public static NTS_ItemContainer[] _ReadArrayNTS_ItemContainer_None(NetworkReader reader)
		{
			UInt16 length = reader.ReadUInt16();
			if (length == (UInt16)0)
				return new NTS_ItemContainer[0];

			NTS_ItemContainer[] value = new NTS_ItemContainer[length];
			for (UInt16 i = 0; i < length; i++)
				value[i] = _ReadNTS_ItemContainer_None(reader);

			return value;
		}

		/// <summary>
		/// The container list comes last, so its count is read only after the timestamp and
		/// transport type.
		/// </summary>
		public static NTS_ItemContainersSpawn _ReadNTS_ItemContainersSpawn_None(NetworkReader reader)
		{
			return new NTS_ItemContainersSpawn()
			{
				TimeStamp = (Int64)reader.ReadPackedUInt64(),
				ItemTransportType = (Byte)reader.ReadPackedUInt32(),
				NTS_ItemContainer = _ReadArrayNTS_ItemContainer_None(reader)
			};
		}

		/// <summary>
		/// Same count-plus-packed-elements layout, used for the ItemContainersDestroy ID list.
		/// </summary>
		public static void WriteInt32ArrayItemContainersDestroy_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((uint)value[i]);
		}

		/// <summary>
		/// Reason is written after the ID list, so the reader can only reach it once the whole list
		/// has been consumed.
		/// </summary>
		public static void _WriteNTS_ItemContainersDestroy_None(NetworkWriter writer, NTS_ItemContainersDestroy value)
		{
			writer.WritePackedUInt64((UInt64)value.TimeStamp);
			WriteInt32ArrayItemContainersDestroy_None(writer, value.NTIdentidyIDs);
			writer.WritePackedUInt32((UInt32)value.Reason);
		}

		/// <summary>
		/// Reason is narrowed back to a Byte, and the ID list is parsed by _ReadArrayInt32_None,
		/// which must accept the layout written above.
		/// </summary>
		public static NTS_ItemContainersDestroy _ReadNTS_ItemContainersDestroy_None(NetworkReader reader)
		{
			return new NTS_ItemContainersDestroy()
			{
				TimeStamp = (Int64)reader.ReadPackedUInt64(),
				NTIdentidyIDs = _ReadArrayInt32_None(reader),
				Reason = (Byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Each change is a pair of packed values: the identity ID followed by the count.
		/// </summary>
		public static void _WriteNTS_ItemContainerChange_None(NetworkWriter writer, NTS_ItemContainerChange value)
		{
			writer.WritePackedUInt32((UInt32)value.NTIdentityID);
			writer.WritePackedUInt32((UInt32)value.Count);
		}

		/// <summary>
		/// Writes a UInt16 count followed by that many ID and count pairs. A null array is written
		/// as count 0.
		/// </summary>
		public static void _WriteArrayNTS_ItemContainerChange_None(NetworkWriter writer, NTS_ItemContainerChange[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				_WriteNTS_ItemContainerChange_None(writer, value[i]);
		}

		/// <summary>
		/// Type comes before TimeStamp here, whereas the other messages in this file lead with
		/// TimeStamp. The reader below keeps this order.
		/// </summary>
		public static void _WriteNTS_ItemContainersChange_None(NetworkWriter writer, NTS_ItemContainersChange value)
		{
			writer.WritePackedUInt32((UInt32)value.Type);
			writer.WritePackedUInt64((UInt64)value.TimeStamp);
			_WriteArrayNTS_ItemContainerChange_None(writer, value.NTS_ItemContainerChange);
		}

		/// <summary>
		/// Reads the ID before the count to match _WriteNTS_ItemContainerChange_None.
		/// </summary>
		public static NTS_ItemContainerChange _ReadNTS_ItemContainerChange_None(NetworkReader reader)
		{
			return new NTS_ItemContainerChange()
			{
				NTIdentityID = (Int32)reader.ReadPackedUInt32(),
				Count = (Int32)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// A count of 0 yields an empty array. Otherwise each change is read in the order it was
		/// written.
		/// </summary>
		public static NTS_ItemContainerChange[] _ReadArrayNTS_ItemContainerChange_None(NetworkReader reader)
		{
			UInt16 length = reader.ReadUInt16();
			if (length == (UInt16)0)
				return new NTS_ItemContainerChange[0];

			NTS_ItemContainerChange[] value = new NTS_ItemContainerChange[length];
			for (UInt16 i = 0; i < length; i++)
				value[i] = _ReadNTS_ItemContainerChange_None(reader);

			return value;
		}

		/// <summary>
		/// Reads Type first and TimeStamp second to match the writer's unusual order. Swapping them
		/// would misread both fields.
		/// </summary>
		public static NTS_ItemContainersChange _ReadNTS_ItemContainersChange_None(NetworkReader reader)
		{
			return new NTS_ItemContainersChange()
			{
				Type = (Byte)reader.ReadPackedUInt32(),
				TimeStamp = (Int64)reader.ReadPackedUInt64(),
				NTS_ItemContainerChange = _ReadArrayNTS_ItemContainerChange_None(reader)
			};
		}

		/// <summary>
		/// Each respawn entry is the identity ID followed by TerrainBlock, both packed.
		/// </summary>
		public static void _WriteNTS_ItemContainerRespawn_None(NetworkWriter writer, NTS_ItemContainerRespawn value)
		{
			writer.WritePackedUInt32((UInt32)value.NTIdentityID);
			writer.WritePackedUInt32((UInt32)value.TerrainBlock);
		}

		/// <summary>
		/// Writes a UInt16 count followed by that many respawn pairs. A null array is written as
		/// count 0.
		/// </summary>
		public static void _WriteArrayNTS_ItemContainerRespawn_None(NetworkWriter writer, NTS_ItemContainerRespawn[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				_WriteNTS_ItemContainerRespawn_None(writer, value[i]);
		}

		/// <summary>
		/// The message is a packed timestamp followed by the counted respawn list.
		/// </summary>
		public static void _WriteNTS_ItemContainersRespawn_None(NetworkWriter writer, NTS_ItemContainersRespawn value)
		{
			writer.WritePackedUInt64((UInt64)value.TimeStamp);
			_WriteArrayNTS_ItemContainerRespawn_None(writer, value.NTS_ItemContainerRespawn);
		}

		/// <summary>
		/// Reads the ID before the block, matching the writer's order.
		/// </summary>
		public static NTS_ItemContainerRespawn _ReadNTS_ItemContainerRespawn_None(NetworkReader reader)
		{
			return new NTS_ItemContainerRespawn()
			{
				NTIdentityID = (Int32)reader.ReadPackedUInt32(),
				TerrainBlock = (Int32)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Same count-then-elements pattern. A count of 0 gives an empty array.
		/// </summary>
		public static NTS_ItemContainerRespawn[] _ReadArrayNTS_ItemContainerRespawn_None(NetworkReader reader)
		{
			UInt16 length = reader.ReadUInt16();
			if (length == (UInt16)0)
				return new NTS_ItemContainerRespawn[0];

			NTS_ItemContainerRespawn[] value = new NTS_ItemContainerRespawn[length];
			for (UInt16 i = 0; i < length; i++)
				value[i] = _ReadNTS_ItemContainerRespawn_None(reader);

			return value;
		}

		/// <summary>
		/// Reads the timestamp, then the respawn list.
		/// </summary>
		public static NTS_ItemContainersRespawn _ReadNTS_ItemContainersRespawn_None(NetworkReader reader)
		{
			return new NTS_ItemContainersRespawn()
			{
				TimeStamp = (Int64)reader.ReadPackedUInt64(),
				NTS_ItemContainerRespawn = _ReadArrayNTS_ItemContainerRespawn_None(reader)
			};
		}

		/// <summary>
		/// The terrain map settings use several encodings. Name is a string, MapSize is a fixed
		/// four-byte Int32, IsHillBorder is a bool, the three factors are raw floats, and
		/// everything else is packed. The reader must match each field's encoding as well as its
		/// position; reading packed where a fixed Int32 was written desynchronizes every later
		/// field.
		/// </summary>
		public static void _WriteNTS_TerrainMap_None(NetworkWriter writer, NTS_TerrainMap value)
		{
			writer.Write(value.Name);
			writer.WritePackedUInt32((UInt32)value.Seed);
			// The MapSize enum is cast to Int32 and written at fixed width. The reader gets it
			// back with ReadInt32 and casts it to TerrainMapManager.MAPSIZE.
			writer.Write((Int32)value.MapSize);
			writer.Write(value.IsHillBorder);

			writer.WritePackedUInt32((UInt32)value.SeedHills);
			writer.WritePackedUInt32((UInt32)value.SeedCliffs);
			writer.WritePackedUInt32((UInt32)value.SeedCaves);
			writer.WritePackedUInt32((UInt32)value.SeedRes0);

			// The four STANDARD_*_TYPE values go out packed and are narrowed to byte on read.
			writer.WritePackedUInt32((uint)value.STANDARD_HILL_TYPE);
			writer.WritePackedUInt32((uint)value.STANDARD_CLIFF_TYPE);
			writer.WritePackedUInt32((uint)value.STANDARD_RESOURCE_TYPE);
			writer.WritePackedUInt32((uint)value.STANDARD_ANIMALS_TYPE);

			writer.WritePackedUInt32((UInt32)value.HillDensity);
			writer.WritePackedUInt32((UInt32)value.HillRange);
			writer.WritePackedUInt32((UInt32)value.HillThicknessIterations);
			// The float factors use writer.Write at full four-byte width and are read back with
			// ReadSingle at the same positions.
			writer.Write(value.HillThicknessFactor);
			writer.WritePackedUInt32((UInt32)value.HillHeight);
			writer.Write(value.HillHeightFactor);
			writer.WritePackedUInt32((UInt32)value.HillFragmentIterations);
			writer.Write(value.HillFragmentFactor);
			writer.WritePackedUInt32((UInt32)value.HillEdgeSmoothIterations);
			writer.WritePackedUInt32((UInt32)value.HillSmoothIterations);

			writer.WritePackedUInt32((UInt32)value.CliffDensity);
			writer.WritePackedUInt32((UInt32)value.CliffRange);
			writer.WritePackedUInt32((UInt32)value.CliffSmoothIterations);

			writer.WritePackedUInt32((UInt32)value.ResChunkDensity);
			writer.WritePackedUInt32((UInt32)value.ResChunkRange);
			writer.WritePackedUInt32((UInt32)value.ResChunkThickness);
			writer.WritePackedUInt32((UInt32)value.ResGroundDensity);
			writer.WritePackedUInt32((UInt32)value.ResGroundRange);
			writer.WritePackedUInt32((UInt32)value.ResGroundThickness);
			writer.WritePackedUInt32((UInt32)value.ResMineralDensity);
			writer.WritePackedUInt32((UInt32)value.ResMineralRange);
			writer.WritePackedUInt32((UInt32)value.ResMineralThickness);

			writer.WritePackedUInt32((UInt32)value.AnimalGroups);
			writer.WritePackedUInt32((UInt32)value.AIDifficulty);
			writer.WritePackedUInt32((UInt32)value.AIPeaceDays);
		}

		/// <summary>
		/// Reads the fields in writer order with the matching calls: ReadString for Name, ReadInt32
		/// for MapSize, ReadBoolean for IsHillBorder, ReadSingle for the three factors, and packed
		/// reads for the rest.
		/// </summary>
		public static NTS_TerrainMap _ReadNTS_TerrainMap_None(NetworkReader reader)
		{
			return new NTS_TerrainMap()
			{
				Name = reader.ReadString(),
				Seed = (Int32)reader.ReadPackedUInt32(),
				MapSize = (TerrainMapManager.MAPSIZE)reader.ReadInt32(),
				IsHillBorder = reader.ReadBoolean(),

				SeedHills = (Int32)reader.ReadPackedUInt32(),
				SeedCliffs = (Int32)reader.ReadPackedUInt32(),
				SeedCaves = (Int32)reader.ReadPackedUInt32(),
				SeedRes0 = (Int32)reader.ReadPackedUInt32(),

				STANDARD_HILL_TYPE = (byte)reader.ReadPackedUInt32(),
				STANDARD_CLIFF_TYPE = (byte)reader.ReadPackedUInt32(),
				STANDARD_RESOURCE_TYPE = (byte)reader.ReadPackedUInt32(),
				STANDARD_ANIMALS_TYPE = (byte)reader.ReadPackedUInt32(),

				HillDensity = (Int32)reader.ReadPackedUInt32(),
				HillRange = (Int32)reader.ReadPackedUInt32(),
				HillThicknessIterations = (Int32)reader.ReadPackedUInt32(),
				HillThicknessFactor = reader.ReadSingle(),
				HillHeight = (Int32)reader.ReadPackedUInt32(),
				HillHeightFactor = reader.ReadSingle(),
				HillFragmentIterations = (Int32)reader.ReadPackedUInt32(),
				HillFragmentFactor = reader.ReadSingle(),
				HillEdgeSmoothIterations = (Int32)reader.ReadPackedUInt32(),
				HillSmoothIterations = (Int32)reader.ReadPackedUInt32(),

				CliffDensity = (Int32)reader.ReadPackedUInt32(),
				CliffRange = (Int32)reader.ReadPackedUInt32(),
				CliffSmoothIterations = (Int32)reader.ReadPackedUInt32(),

				ResChunkDensity = (Int32)reader.ReadPackedUInt32(),
				ResChunkRange = (Int32)reader.ReadPackedUInt32(),
				ResChunkThickness = (Int32)reader.ReadPackedUInt32(),
				ResGroundDensity = (Int32)reader.ReadPackedUInt32(),
				ResGroundRange = (Int32)reader.ReadPackedUInt32(),
				ResGroundThickness = (Int32)reader.ReadPackedUInt32(),
				ResMineralDensity = (Int32)reader.ReadPackedUInt32(),
				ResMineralRange = (Int32)reader.ReadPackedUInt32(),
				ResMineralThickness = (Int32)reader.ReadPackedUInt32(),

				AnimalGroups = (Int32)reader.ReadPackedUInt32(),
				AIDifficulty = (Int32)reader.ReadPackedUInt32(),
				AIPeaceDays = (Int32)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the same UInt16-count and packed-Int32 layout as the other Int32 array writers. A
		/// null array is written as count 0.
		/// </summary>
		public static void WriteInt32ArrayNpcClothes_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((UInt32)value[i]);
		}

		/// <summary>
		/// Writes five clothing slots (H, S, T, 0, 1). Each slot is a packed item ID followed by
		/// three colours, which the reader takes back with ReadColor32. IsC0Out closes the record
		/// as a single bool.
		/// </summary>
		public static void _WriteNTS_NpcClothesSetInfo_None(NetworkWriter writer, NTS_NpcClothesSetInfo value)
		{
			writer.WritePackedUInt32((UInt32)value.ItemIDH);
			writer.Write(value.ColorHR);
			writer.Write(value.ColorHG);
			writer.Write(value.ColorHB);

			writer.WritePackedUInt32((UInt32)value.ItemIDS);
			writer.Write(value.ColorSR);
			writer.Write(value.ColorSG);
			writer.Write(value.ColorSB);

			writer.WritePackedUInt32((UInt32)value.ItemIDT);
			writer.Write(value.ColorTR);
			writer.Write(value.ColorTG);
			writer.Write(value.ColorTB);

			writer.WritePackedUInt32((UInt32)value.ItemID0);
			writer.Write(value.Color0R);
			writer.Write(value.Color0G);
			writer.Write(value.Color0B);

			writer.WritePackedUInt32((UInt32)value.ItemID1);
			writer.Write(value.Color1R);
			writer.Write(value.Color1G);
			writer.Write(value.Color1B);

			writer.Write(value.IsC0Out);
		}

		/// <summary>
		/// Writes MentalValues in the counted packed layout that _ReadNTS_NpcInitInfo_None parses
		/// with _ReadArrayInt32_None.
		/// </summary>
		public static void WriteInt32ArrayNpcMentalValues_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((uint)value[i]);
		}

		/// <summary>
		/// Value and TalentLevel are packed. Types is written with WriteBytesFull and read with
		/// ReadBytesAndSize, which pair as a UInt16 size prefix followed by the raw bytes.
		/// </summary>
		public static void _WriteNTS_NpcSkillSetInfo_None(NetworkWriter writer, NTS_NpcSkillSetInfo value)
		{
			writer.WritePackedUInt32((UInt32)value.Value);
			writer.WritePackedUInt32((uint)value.TalentLevel);
			writer.WriteBytesFull(value.Types);
		}

		/// <summary>
		/// Writes a UInt16 count followed by each skill's value, talent level and type bytes. A
		/// null array is written as count 0.
		/// </summary>
		public static void _WriteArrayNTS_NpcSkillSetInfo_None(NetworkWriter writer, NTS_NpcSkillSetInfo[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				_WriteNTS_NpcSkillSetInfo_None(writer, value[i]);
		}

		/// <summary>
		/// Writes Traits in the same counted packed layout, parsed on read by _ReadArrayInt32_None.
		/// </summary>
		public static void WriteInt32ArrayNpcTraits_None(NetworkWriter writer, Int32[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
				writer.WritePackedUInt32((uint)value[i]);
		}

		/// <summary>
		/// Writes one NPC in this order: first and last name as strings, Age, four colours, three
		/// packed appearance IDs, the nested clothes set, Gender as a fixed Int32, mental values,
		/// skill list, then traits. _ReadNTS_NpcInitInfo_None reads in exactly this sequence.
		/// </summary>
		public static void _WriteNTS_NpcInitInfo_None(NetworkWriter writer, NTS_NpcInitInfo value)
		{
			writer.Write(value.FirstName);
			writer.Write(value.LastName);
			// Age is written with writer.Write and read with ReadSingle, so it travels as a
			// four-byte float.
			writer.Write(value.Age);

			writer.Write(value.ColorSkin);
			writer.Write(value.ColorSkinDiseased);
			writer.Write(value.ColorSkinDead);
			writer.Write(value.ColorHeadHair);

			writer.WritePackedUInt32((UInt32)value.NpcAppearanceID);
			writer.WritePackedUInt32((UInt32)value.NpcHairSetID);
			writer.WritePackedUInt32((UInt32)value.NpcFaceSetID);

			_WriteNTS_NpcClothesSetInfo_None(writer, value.NTS_NpcClothesSetInitInfo);

			// The Gender enum is written as a fixed four-byte Int32 and read back as
			// Creature.GENDER.
			writer.Write((Int32)value.Gender);

			WriteInt32ArrayNpcMentalValues_None(writer, value.MentalValues);
			_WriteArrayNTS_NpcSkillSetInfo_None(writer, value.SkillValues);

			WriteInt32ArrayNpcTraits_None(writer, value.Traits);
		}

		/// <summary>
		/// Writes a UInt16 count followed by each NPC record. A null array is written as count 0.
		/// </summary>
		public static void _WriteArrayNTS_NpcInitInfo_None(NetworkWriter writer, NTS_NpcInitInfo[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				_WriteNTS_NpcInitInfo_None(writer, value[i]);
		}

		/// <summary>
		/// The sequence wrapper adds no fields of its own, so the message body is just the count
		/// and the NPC records.
		/// </summary>
		public static void _WriteNTS_NpcInitInfosSequenz_None(NetworkWriter writer, NTS_NpcInitInfosSequenz value)
		{
			_WriteArrayNTS_NpcInitInfo_None(writer, value.NTS_NpcInitInfos);
		}

		/// <summary>
		/// Writes the three colours in R, G, B order, which _ReadNTS_AnimalColorSetInfo_None reads
		/// back in the same order.
		/// </summary>
		public static void _WriteNTS_AnimalColorSetInfo_None(NetworkWriter writer, NTS_AnimalColorSetInfo value)
		{
			writer.Write(value.ColorR);
			writer.Write(value.ColorG);
			writer.Write(value.ColorB);
		}

		/// <summary>
		/// An animal record is a packed ItemID, FirstName, Age, Gender as a fixed Int32, a packed
		/// CreatureOwnerID, and then its colour set. It has no last name, unlike the NPC record.
		/// </summary>
		public static void _WriteNTS_AnimalInitInfo_None(NetworkWriter writer, NTS_AnimalInitInfo value)
		{
			writer.WritePackedUInt32((UInt32)value.ItemID);
			writer.Write(value.FirstName);
			writer.Write(value.Age);
			writer.Write((Int32)value.Gender);

			writer.WritePackedUInt32((UInt32)value.CreatureOwnerID);

			_WriteNTS_AnimalColorSetInfo_None(writer, value.NTS_AnimalColorSetInfo);
		}

		/// <summary>
		/// Writes a UInt16 count followed by each animal record. A null array is written as count
		/// 0.
		/// </summary>
		public static void _WriteArrayNTS_AnimalInitInfo_None(NetworkWriter writer, NTS_AnimalInitInfo[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				_WriteNTS_AnimalInitInfo_None(writer, value[i]);
		}

		/// <summary>
		/// Like the NPC sequence, this wrapper writes only the counted animal array.
		/// </summary>
		public static void _WriteNTS_PetInitInfoSequenz_None(NetworkWriter writer, NTS_PetInitInfoSequenz value)
		{
			_WriteArrayNTS_AnimalInitInfo_None(writer, value.NTS_AnimalInitInfos);
		}

		/// <summary>
		/// Writes a UInt16 count, then each resource through _WriteNTS_ItemUnitResource_None, the
		/// same helper a single container uses. A null array is written as count 0.
		/// </summary>
		public static void _WriteArrayNTS_ItemUnitResource_None(NetworkWriter writer, NTS_ItemUnitResource[] value)
		{
			if (value == null)
			{
				writer.Write((UInt16)0);
				return;
			}

			UInt16 length = (UInt16)value.Length;
			writer.Write(length);
			for (UInt16 i = 0; i < value.Length; i++)
				_WriteNTS_ItemUnitResource_None(writer, value[i]);
		}

		/// <summary>
		/// The item unit sequence is just the counted resource array.
		/// </summary>
		public static void _WriteNTS_ItemUnitSequenz_None(NetworkWriter writer, NTS_ItemUnitSequenz value)
		{
			_WriteArrayNTS_ItemUnitResource_None(writer, value.NTS_ItemUnits);
		}

		/// <summary>
		/// Reads the five clothing slots and the closing bool in the order
		/// _WriteNTS_NpcClothesSetInfo_None wrote them.
		/// </summary>
		public static NTS_NpcClothesSetInfo _ReadNTS_NpcClothesSetInfo_None(NetworkReader reader)
		{
			return new NTS_NpcClothesSetInfo()
			{
				ItemIDH = (Int32)reader.ReadPackedUInt32(),
				ColorHR = reader.ReadColor32(),
				ColorHG = reader.ReadColor32(),
				ColorHB = reader.ReadColor32(),

				ItemIDS = (Int32)reader.ReadPackedUInt32(),
				ColorSR = reader.ReadColor32(),
				ColorSG = reader.ReadColor32(),
				ColorSB = reader.ReadColor32(),

				ItemIDT = (Int32)reader.ReadPackedUInt32(),
				ColorTR = reader.ReadColor32(),
				ColorTG = reader.ReadColor32(),
				ColorTB = reader.ReadColor32(),

				ItemID0 = (Int32)reader.ReadPackedUInt32(),
				Color0R = reader.ReadColor32(),
				Color0G = reader.ReadColor32(),
				Color0B = reader.ReadColor32(),

				ItemID1 = (Int32)reader.ReadPackedUInt32(),
				Color1R = reader.ReadColor32(),
				Color1G = reader.ReadColor32(),
				Color1B = reader.ReadColor32(),

				IsC0Out = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Value and TalentLevel are packed; ReadBytesAndSize consumes the size prefix and bytes
		/// that WriteBytesFull produced.
		/// </summary>
		public static NTS_NpcSkillSetInfo _ReadNTS_NpcSkillSetInfo_None(NetworkReader reader)
		{
			return new NTS_NpcSkillSetInfo()
			{
				Value = (int)reader.ReadPackedUInt32(),
				TalentLevel = (byte)reader.ReadPackedUInt32(),
				Types = reader.ReadBytesAndSize()
			};
		}

		/// <summary>
		/// A count of 0 gives an empty array. Otherwise each skill record is read in order.
		/// </summary>
		public static NTS_NpcSkillSetInfo[] _ReadArrayNTS_NpcSkillSetInfo_None(NetworkReader reader)
		{
			UInt16 length = reader.ReadUInt16();
			if (length == (UInt16)0)
				return new NTS_NpcSkillSetInfo[0];

			NTS_NpcSkillSetInfo[] value = new NTS_NpcSkillSetInfo[length];
			for (UInt16 i = 0; i < length; i++)
				value[i] = _ReadNTS_NpcSkillSetInfo_None(reader);

			return value;
		}

		/// <summary>
		/// Follows the writer's sequence exactly. MentalValues and Traits both go through
		/// _ReadArrayInt32_None, while SkillValues uses the struct-array reader.
		/// </summary>
		public static NTS_NpcInitInfo _ReadNTS_NpcInitInfo_None(NetworkReader reader)
		{
			return new NTS_NpcInitInfo()
			{
				FirstName = reader.ReadString(),
				LastName = reader.ReadString(),
				Age = reader.ReadSingle(),

				ColorSkin = reader.ReadColor32(),
				ColorSkinDiseased = reader.ReadColor32(),
				ColorSkinDead = reader.ReadColor32(),
				ColorHeadHair = reader.ReadColor32(),

				NpcAppearanceID = (Int32)reader.ReadPackedUInt32(),
				NpcHairSetID = (Int32)reader.ReadPackedUInt32(),
				NpcFaceSetID = (Int32)reader.ReadPackedUInt32(),

				NTS_NpcClothesSetInitInfo = _ReadNTS_NpcClothesSetInfo_None(reader),

				Gender = (Creature.GENDER)reader.ReadInt32(),

				MentalValues = _ReadArrayInt32_None(reader),
				SkillValues = _ReadArrayNTS_NpcSkillSetInfo_None(reader),

				Traits = _ReadArrayInt32_None(reader)
			};
		}

		/// <summary>
		/// Reads the two-byte count, returns an empty array for 0, and otherwise reads each NPC
		/// record in order.
		/// </summary>
		public static NTS_NpcInitInfo[] _ReadArrayNTS_NpcInitInfo_None(NetworkReader reader)
		{
			UInt16 length = reader.ReadUInt16();
			if (length == (UInt16)0)
				return new NTS_NpcInitInfo[0];

			NTS_NpcInitInfo[] value = new NTS_NpcInitInfo[length];
			for (UInt16 i = 0; i < length; i++)
				value[i] = _ReadNTS_NpcInitInfo_None(reader);

			return value;
		}

		/// <summary>
		/// The wrapper holds only the NPC array, so parsing it is a single array read.
		/// </summary>
		public static NTS_NpcInitInfosSequenz _ReadNTS_NpcInitInfosSequenz_None(NetworkReader reader)
		{
			return new NTS_NpcInitInfosSequenz()
			{
				NTS_NpcInitInfos = _ReadArrayNTS_NpcInitInfo_None(reader)
			};
		}

		/// <summary>
		/// Reads the three colours in the R, G, B order the writer used.
		/// </summary>
		public static NTS_AnimalColorSetInfo _ReadNTS_AnimalColorSetInfo_None(NetworkReader reader)
		{
			return new NTS_AnimalColorSetInfo()
			{
				ColorR = reader.ReadColor32(),
				ColorG = reader.ReadColor32(),
				ColorB = reader.ReadColor32()
			};
		}
	}
}
