/*
 * Converts NPC and creature job messages to and from UNET network bytes. Each _Write method puts a
 * struct's fields into a NetworkWriter in a fixed order, and its _Read partner rebuilds the struct
 * by taking the same fields from a NetworkReader in exactly that order. Most job messages begin
 * with a nested NTS_CreatureJobNpcInit block, often followed by an item container collector block,
 * before their own fields. Integers and bytes travel as packed unsigned 32-bit values, and arrays
 * travel as a ushort count followed by the elements. No state is kept between calls, so the data
 * stays readable only while each writer and reader pair agrees on field order and encoding.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Rebuilds an interact-job message. The nested NPC job block is read first, then the
		/// scalar flags and identifiers. A sender must have written the fields in this same order.
		/// </summary>
		public static NTS_CreatureJobInteractInit _ReadNTS_CreatureJobInteractInit_None(NetworkReader reader)
		{
			// C# object initializers assign members in source order, so the order of the lines
			// below is the order bytes are taken from the reader; reordering them would shift
			// every later field.
			return new NTS_CreatureJobInteractInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				Type = (byte)reader.ReadPackedUInt32(),
				SubType = (byte)reader.ReadPackedUInt32(),
				NTIdentityIDObjectInteract = (int)reader.ReadPackedUInt32(),
				NTIdentityIDBuildComponentInteract = (int)reader.ReadPackedUInt32(),
				IsInteract = reader.ReadBoolean(),
				IsInteractor = reader.ReadBoolean(),
				EventID = (int)reader.ReadPackedUInt32(),
				IsBackToTable = reader.ReadBoolean(),
				IsForced = reader.ReadBoolean(),
			};
		}

		/// <summary>
		/// Writes a break-up job entry as the shared NPC job block followed by its Type. This must
		/// mirror _ReadNTS_CreatureJobBreakUpInit_None field for field.
		/// </summary>
		public static void _WriteNTS_CreatureJobBreakUpInit_None(NetworkWriter writer, NTS_CreatureJobBreakUpInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			// The byte Type is widened to uint for packed encoding, so small values such as 3 take
			// a single byte on the wire.
			writer.WritePackedUInt32((uint)value.Type);
		}

		/// <summary>
		/// Writes a ushort element count and then each entry through the single-entry writer.
		/// _ReadArrayNTS_CreatureJobBreakUpInit_None reads this back.
		/// </summary>
		public static void _WriteArrayNTS_CreatureJobBreakUpInit_None(NetworkWriter writer, NTS_CreatureJobBreakUpInit[] value)
		{
			// A null array is sent as count 0. The reader turns count 0 into an empty array, so
			// null on the sending side arrives as an empty array, not as null.
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			// The count is sent as a two-byte ushort ahead of the elements, so the reader knows
			// how many entries to read before the next field starts.
			ushort length = (ushort)value.Length;
			writer.Write(length);
			// The loop counter is a ushort that is reassigned through a cast on each step. It
			// still visits indices 0 to Length-1 for the lengths this count format can carry.
			for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
			{
				_WriteNTS_CreatureJobBreakUpInit_None(writer, value[i]);
			}
		}

		/// <summary>
		/// Same count-then-elements layout as the break-up array writer, but each element is a bare
		/// NPC job block. This is used for the path-reset list.
		/// </summary>
		public static void _WriteArrayNTS_CreatureJobNpcInit_None(NetworkWriter writer, NTS_CreatureJobNpcInit[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
			{
				_WriteNTS_CreatureJobNpcInit_None(writer, value[i]);
			}
		}

		/// <summary>
		/// Writes two arrays one after the other, each with its own ushort count. Example: two
		/// break-ups and one path reset give count 2, two entries, count 1, one entry.
		/// </summary>
		public static void _WriteNTS_CreatureJobBreakUpAndPathInit_None(NetworkWriter writer, NTS_CreatureJobBreakUpAndPathInit value)
		{
			_WriteArrayNTS_CreatureJobBreakUpInit_None(writer, value.NTS_CreatureJobBreakUpInits);
			_WriteArrayNTS_CreatureJobNpcInit_None(writer, value.NTS_CreatureJobPathReset);
		}

		/// <summary>
		/// Reads the nested NPC job block and then the packed Type, in the same order
		/// _WriteNTS_CreatureJobBreakUpInit_None writes them.
		/// </summary>
		public static NTS_CreatureJobBreakUpInit _ReadNTS_CreatureJobBreakUpInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobBreakUpInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				Type = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Reads the ushort count written by the array writer, then that many entries in sequence.
		/// A count of 3 leads to exactly three calls to the single-entry reader.
		/// </summary>
		public static NTS_CreatureJobBreakUpInit[] _ReadArrayNTS_CreatureJobBreakUpInit_None(NetworkReader reader)
		{
			int count = reader.ReadUInt16();
			// A zero count (from an empty array or a null one) yields a new empty array, so
			// callers can iterate the result without checking for null.
			if (count == 0)
			{
				return new NTS_CreatureJobBreakUpInit[0];
			}
			NTS_CreatureJobBreakUpInit[] result = new NTS_CreatureJobBreakUpInit[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = _ReadNTS_CreatureJobBreakUpInit_None(reader);
			}
			return result;
		}

		/// <summary>
		/// Mirror of _WriteArrayNTS_CreatureJobNpcInit_None: a ushort count, then that many NPC job
		/// blocks.
		/// </summary>
		public static NTS_CreatureJobNpcInit[] _ReadArrayNTS_CreatureJobNpcInit_None(NetworkReader reader)
		{
			int count = reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_CreatureJobNpcInit[0];
			}
			NTS_CreatureJobNpcInit[] result = new NTS_CreatureJobNpcInit[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = _ReadNTS_CreatureJobNpcInit_None(reader);
			}
			return result;
		}

		/// <summary>
		/// The break-up list must be read before the path-reset list, because that is the order the
		/// writer puts the two counted arrays on the wire.
		/// </summary>
		public static NTS_CreatureJobBreakUpAndPathInit _ReadNTS_CreatureJobBreakUpAndPathInit_None(NetworkReader reader)
		{
			return new NTS_CreatureJobBreakUpAndPathInit
			{
				NTS_CreatureJobBreakUpInits = _ReadArrayNTS_CreatureJobBreakUpInit_None(reader),
				NTS_CreatureJobPathReset = _ReadArrayNTS_CreatureJobNpcInit_None(reader)
			};
		}

		/// <summary>
		/// Science job layout: the NPC job block, then the packed building-component id, then the
		/// IsContinueJob flag as a single boolean.
		/// </summary>
		public static void _WriteNTS_NpcJobMakeScienceInit_None(NetworkWriter writer, NTS_NpcJobMakeScienceInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponentScience);
			writer.Write(value.IsContinueJob);
		}

		/// <summary>
		/// Reads back the science job in writer order. The int id comes back through an unchecked
		/// uint-to-int cast, so negative ids keep their value.
		/// </summary>
		public static NTS_NpcJobMakeScienceInit _ReadNTS_NpcJobMakeScienceInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobMakeScienceInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentityIDBuildComponentScience = (int)reader.ReadPackedUInt32(),
				IsContinueJob = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Equip job layout: the NPC job block, the item container collector block, two byte codes,
		/// then two boolean flags. The two nested blocks come first, so their own sizes decide
		/// where Type starts.
		/// </summary>
		public static void _WriteNTS_NpcJobEquipInit_None(NetworkWriter writer, NTS_NpcJobEquipInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.Write(value.IsIgnoreOwner);
			writer.Write(value.IsIgnoreBreakDown);
		}

		/// <summary>
		/// Mirror of the equip writer. Type and JobType are read in the same order, and each is
		/// narrowed back to byte.
		/// </summary>
		public static NTS_NpcJobEquipInit _ReadNTS_NpcJobEquipInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobEquipInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = _ReadNTS_ItemContainerCollector_None(reader),
				Type = (byte)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32(),
				IsIgnoreOwner = reader.ReadBoolean(),
				IsIgnoreBreakDown = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// The terrain-zone target holds a single terrain block identity, sent as a packed value.
		/// </summary>
		public static void _WriteNTS_ItemContainerTerrainZoneTarget_None(NetworkWriter writer, NTS_ItemContainerTerrainZoneTarget value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityTerrainBlock);
		}

		/// <summary>
		/// Zone transport layout: the NPC job block, the collector block, then the terrain-zone
		/// target, each written by its own helper in this order.
		/// </summary>
		public static void _WriteNTS_NpcJobTransportItemToZoneInit_None(NetworkWriter writer, NTS_NpcJobTransportItemToZoneInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			_WriteNTS_ItemContainerTerrainZoneTarget_None(writer, value.NTS_ItemContainerTerrainZoneTarget);
		}

		public static NTS_ItemContainerTerrainZoneTarget _ReadNTS_ItemContainerTerrainZoneTarget_None(NetworkReader reader)
		{
			return new NTS_ItemContainerTerrainZoneTarget
			{
				NTIdentityTerrainBlock = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Reads the three nested blocks in the order the zone transport writer wrote them; any
		/// other order would misread the fields.
		/// </summary>
		public static NTS_NpcJobTransportItemToZoneInit _ReadNTS_NpcJobTransportItemToZoneInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobTransportItemToZoneInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = _ReadNTS_ItemContainerCollector_None(reader),
				NTS_ItemContainerTerrainZoneTarget = _ReadNTS_ItemContainerTerrainZoneTarget_None(reader)
			};
		}

		/// <summary>
		/// Fuel transport layout after the two nested blocks: component id, slot Index, Type,
		/// State, all packed. Type is a byte on the read side; the others are ints.
		/// </summary>
		public static void _WriteNTS_NpcJobTransportFuelToBuildComponentInit_None(NetworkWriter writer, NTS_NpcJobTransportFuelToBuildComponentInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.Index);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.State);
		}

		public static NTS_NpcJobTransportFuelToBuildComponentInit _ReadNTS_NpcJobTransportFuelToBuildComponentInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobTransportFuelToBuildComponentInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = _ReadNTS_ItemContainerCollector_None(reader),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				Index = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				State = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Item-to-component transport writes nine fields after the nested blocks. IsChangeJob sits
		/// between JobID and Type as a raw boolean, so the packed fields on either side of it are
		/// not all contiguous.
		/// </summary>
		public static void _WriteNTS_NpcJobTransportItemToBuildComponentInit_None(NetworkWriter writer, NTS_NpcJobTransportItemToBuildComponentInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.ItemIndex);
			writer.WritePackedUInt32((uint)value.TypeIndex);
			writer.WritePackedUInt32((uint)value.Quality);
			writer.WritePackedUInt32((uint)value.SlotIndex);
			writer.WritePackedUInt32((uint)value.JobID);
			writer.Write(value.IsChangeJob);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.CheckType);
		}

		/// <summary>
		/// Each field is read with the same primitive that wrote it. TypeIndex and Quality are
		/// narrowed to byte, and the ids and indices are restored as ints.
		/// </summary>
		public static NTS_NpcJobTransportItemToBuildComponentInit _ReadNTS_NpcJobTransportItemToBuildComponentInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobTransportItemToBuildComponentInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = _ReadNTS_ItemContainerCollector_None(reader),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				ItemIndex = (int)reader.ReadPackedUInt32(),
				TypeIndex = (byte)reader.ReadPackedUInt32(),
				Quality = (byte)reader.ReadPackedUInt32(),
				SlotIndex = (int)reader.ReadPackedUInt32(),
				JobID = (int)reader.ReadPackedUInt32(),
				IsChangeJob = reader.ReadBoolean(),
				Type = (byte)reader.ReadPackedUInt32(),
				CheckType = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Component action layout: the NPC job block, component id, JobID, Type, CheckType, then
		/// the IsPlayerCommand flag last.
		/// </summary>
		public static void _WriteNTS_NpcJobBuildComponentActionInit_None(NetworkWriter writer, NTS_NpcJobBuildComponentActionInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.JobID);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.CheckType);
			writer.Write(value.IsPlayerCommand);
		}

		/// <summary>
		/// Mirror of the component action writer. The trailing boolean is read only after both byte
		/// codes.
		/// </summary>
		public static NTS_NpcJobBuildComponentActionInit _ReadNTS_NpcJobBuildComponentActionInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobBuildComponentActionInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				JobID = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				CheckType = (byte)reader.ReadPackedUInt32(),
				IsPlayerCommand = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Medicate layout: the NPC job block, the collector block, the status-controller id,
		/// MedicateType, MedicineLevel, then JobType.
		/// </summary>
		public static void _WriteNTS_NpcJobMedicateInit_None(NetworkWriter writer, NTS_NpcJobMedicateInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			writer.WritePackedUInt32((uint)value.NTIdentityIDStatusControllerMedicate);
			writer.WritePackedUInt32((uint)value.MedicateType);
			writer.WritePackedUInt32((uint)value.MedicineLevel);
			writer.WritePackedUInt32((uint)value.JobType);
		}

		/// <summary>
		/// MedicateType and JobType come back as bytes and MedicineLevel as an int. This matches
		/// the order the medicate writer used.
		/// </summary>
		public static NTS_NpcJobMedicateInit _ReadNTS_NpcJobMedicateInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobMedicateInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = _ReadNTS_ItemContainerCollector_None(reader),
				NTIdentityIDStatusControllerMedicate = (int)reader.ReadPackedUInt32(),
				MedicateType = (byte)reader.ReadPackedUInt32(),
				MedicineLevel = (int)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Interleaves scalar and nested fields: component id, then the terrain-zone target block,
		/// the slot, the item unit resource block, and Type. The reader must follow this mixed
		/// order exactly.
		/// </summary>
		public static void _WriteNTS_NpcJobTransportItemFromBuildComponentInit_None(NetworkWriter writer, NTS_NpcJobTransportItemFromBuildComponentInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			_WriteNTS_ItemContainerTerrainZoneTarget_None(writer, value.NTS_ItemContainerTerrainZoneTarget);
			writer.WritePackedUInt32((uint)value.SlotIndex);
			_WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnit);
			writer.WritePackedUInt32((uint)value.Type);
		}

		/// <summary>
		/// Mirror of the from-component transport writer. Its nested terrain target and item unit
		/// are decoded by their own helpers at the matching positions.
		/// </summary>
		public static NTS_NpcJobTransportItemFromBuildComponentInit _ReadNTS_NpcJobTransportItemFromBuildComponentInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobTransportItemFromBuildComponentInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				NTS_ItemContainerTerrainZoneTarget = _ReadNTS_ItemContainerTerrainZoneTarget_None(reader),
				SlotIndex = (int)reader.ReadPackedUInt32(),
				NTS_ItemUnit = _ReadNTS_ItemUnitResource_None(reader),
				Type = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Same wire shape as the item-container terrain-zone target, one packed terrain block
		/// identity, but for a separate struct type.
		/// </summary>
		public static void _WriteNTS_PlantTerrainZoneTarget_None(NetworkWriter writer, NTS_PlantTerrainZoneTarget value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityTerrainBlock);
		}

		/// <summary>
		/// Plant-preparation layout: the NPC job block followed by the plant terrain-zone target.
		/// </summary>
		public static void _WriteNTS_NpcJobTerrainPlantPrepareInit_None(NetworkWriter writer, NTS_NpcJobTerrainPlantPrepareInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_PlantTerrainZoneTarget_None(writer, value.NTS_PlantTerrainZoneTarget);
		}

		public static NTS_PlantTerrainZoneTarget _ReadNTS_PlantTerrainZoneTarget_None(NetworkReader reader)
		{
			return new NTS_PlantTerrainZoneTarget
			{
				NTIdentityTerrainBlock = (int)reader.ReadPackedUInt32()
			};
		}

		public static NTS_NpcJobTerrainPlantPrepareInit _ReadNTS_NpcJobTerrainPlantPrepareInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobTerrainPlantPrepareInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_PlantTerrainZoneTarget = _ReadNTS_PlantTerrainZoneTarget_None(reader)
			};
		}

		/// <summary>
		/// Harvest layout: the NPC job block, then the plant identity and the terrain job identity
		/// as two packed ints.
		/// </summary>
		public static void _WriteNTS_NpcJobTerrainPlantHarvestInit_None(NetworkWriter writer, NTS_NpcJobTerrainPlantHarvestInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.NTIdentityIDTerrainPlant);
			writer.WritePackedUInt32((uint)value.NTIdentityIDTerrainJob);
		}

		public static NTS_NpcJobTerrainPlantHarvestInit _ReadNTS_NpcJobTerrainPlantHarvestInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobTerrainPlantHarvestInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentityIDTerrainPlant = (int)reader.ReadPackedUInt32(),
				NTIdentityIDTerrainJob = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes an int array as a ushort count followed by packed values. Example: {5, 9} is sent
		/// as count 2, packed 5, packed 9. The matching reader here is _ReadArrayInt32_None.
		/// </summary>
		public static void _WriteArrayInt32_BCMultiInfo(NetworkWriter writer, int[] value)
		{
			// Null is sent as count 0, which the receiver sees as an empty or absent array, not as
			// a distinct null marker.
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// One multi-info entry is its identity array (counted packed ints), followed by its slot
		/// indices as a byte block from WriteBytesFull.
		/// </summary>
		public static void _WriteNTS_BCMultiInfo_NTS_BuildComponentsPreNpcTargets(NetworkWriter writer, NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo value)
		{
			_WriteArrayInt32_BCMultiInfo(writer, value.NTIdentidyIDs);
			// The slot bytes go through the library's byte-block writer, and the reader takes them
			// back with ReadBytesAndSize, so both ends use that library's length-prefixed block
			// format.
			writer.WriteBytesFull(value.SlotIndices);
		}

		/// <summary>
		/// A ushort count of multi-info entries, then each entry; null is sent as count 0.
		/// </summary>
		public static void _WriteArrayNTS_BCMultiInfo_None(NetworkWriter writer, NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
			{
				_WriteNTS_BCMultiInfo_NTS_BuildComponentsPreNpcTargets(writer, value[i]);
			}
		}

		/// <summary>
		/// Pre-targets layout: the Type byte first, then the counted multi-info list.
		/// </summary>
		public static void _WriteNTS_BuildComponentsPreNpcTargets_None(NetworkWriter writer, NTS_BuildComponentsPreNpcTargets value)
		{
			writer.WritePackedUInt32((uint)value.Type);
			_WriteArrayNTS_BCMultiInfo_None(writer, value.NTS_BCMultiInfos);
		}

		/// <summary>
		/// Unlike the other job writers, this one writes CheckType before the NPC job block, so the
		/// nested block starts one packed value later. The reader keeps this same order.
		/// </summary>
		public static void _WriteNTS_NpcJobTransportItemToBuildComponentPreInit_None(NetworkWriter writer, NTS_NpcJobTransportItemToBuildComponentPreInit value)
		{
			writer.WritePackedUInt32((uint)value.CheckType);
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			_WriteNTS_BuildComponentsPreNpcTargets_None(writer, value.NTS_BuildComponentsPreNpcTargets);
		}

		/// <summary>
		/// Reads the identity array first and then the byte block, in the same order the multi-info
		/// writer used.
		/// </summary>
		public static NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo _ReadNTS_BCMultiInfo_NTS_BuildComponentsPreNpcTargets(NetworkReader reader)
		{
			return new NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo
			{
				NTIdentidyIDs = _ReadArrayInt32_None(reader),
				SlotIndices = reader.ReadBytesAndSize()
			};
		}

		/// <summary>
		/// Count-prefixed read of multi-info entries. A zero count gives an empty array, not null.
		/// </summary>
		public static NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo[] _ReadArrayNTS_BCMultiInfo_None(NetworkReader reader)
		{
			int count = reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo[0];
			}
			NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo[] result = new NTS_BuildComponentsPreNpcTargets.NTS_BCMultiInfo[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = _ReadNTS_BCMultiInfo_NTS_BuildComponentsPreNpcTargets(reader);
			}
			return result;
		}

		/// <summary>
		/// Reads the Type byte and then the multi-info list. This must stay in step with
		/// _WriteNTS_BuildComponentsPreNpcTargets_None.
		/// </summary>
		public static NTS_BuildComponentsPreNpcTargets _ReadNTS_BuildComponentsPreNpcTargets_None(NetworkReader reader)
		{
			return new NTS_BuildComponentsPreNpcTargets
			{
				Type = (byte)reader.ReadPackedUInt32(),
				NTS_BCMultiInfos = _ReadArrayNTS_BCMultiInfo_None(reader)
			};
		}

		/// <summary>
		/// CheckType is read first, in line with the writer's leading position for it, before the
		/// nested NPC, collector and pre-targets blocks.
		/// </summary>
		public static NTS_NpcJobTransportItemToBuildComponentPreInit _ReadNTS_NpcJobTransportItemToBuildComponentPreInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobTransportItemToBuildComponentPreInit
			{
				CheckType = (byte)reader.ReadPackedUInt32(),
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = _ReadNTS_ItemContainerCollector_None(reader),
				NTS_BuildComponentsPreNpcTargets = _ReadNTS_BuildComponentsPreNpcTargets_None(reader)
			};
		}

		/// <summary>
		/// Clear-items layout after the two nested blocks: pick-up block, target block, base
		/// component id, NPC id, JobID, Type, CheckType, all packed.
		/// </summary>
		public static void _WriteNTS_NpcJobBuildClearItemsInit_None(NetworkWriter writer, NTS_NpcJobBuildClearItemsInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_ItemContainerCollector_None(writer, value.NTS_ItemContainerCollector);
			writer.WritePackedUInt32((uint)value.TerrainBlockPickUp);
			writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponentBase);
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.WritePackedUInt32((uint)value.JobID);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.CheckType);
		}

		/// <summary>
		/// Mirror of the clear-items writer. The five int fields come back through unchecked casts,
		/// and the last two are narrowed to byte.
		/// </summary>
		public static NTS_NpcJobBuildClearItemsInit _ReadNTS_NpcJobBuildClearItemsInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobBuildClearItemsInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTS_ItemContainerCollector = _ReadNTS_ItemContainerCollector_None(reader),
				TerrainBlockPickUp = (int)reader.ReadPackedUInt32(),
				TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
				NTIdentityIDBuildComponentBase = (int)reader.ReadPackedUInt32(),
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				JobID = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				CheckType = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Same count-then-packed-ints layout as _WriteArrayInt32_BCMultiInfo, used here for the
		/// list of building-component identities.
		/// </summary>
		public static void _WriteArrayInt32_BuildComponentPreInit(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Build pre-init layout: the NPC job block, the counted component id array, then CheckType
		/// and Type.
		/// </summary>
		public static void _WriteNTS_NpcJobBuildBuildComponentPreInit_None(NetworkWriter writer, NTS_NpcJobBuildBuildComponentPreInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteArrayInt32_BuildComponentPreInit(writer, value.NTIdentitysIDBuildComponent);
			writer.WritePackedUInt32((uint)value.CheckType);
			writer.WritePackedUInt32((uint)value.Type);
		}

		/// <summary>
		/// The id array is read with _ReadArrayInt32_None before the two byte codes, in line with
		/// the writer's order.
		/// </summary>
		public static NTS_NpcJobBuildBuildComponentPreInit _ReadNTS_NpcJobBuildBuildComponentPreInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobBuildBuildComponentPreInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentitysIDBuildComponent = _ReadArrayInt32_None(reader),
				CheckType = (byte)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Repair layout: the NPC job block plus one packed building-component id.
		/// </summary>
		public static void _WriteNTS_NpcJobRepairBuildComponentInit_None(NetworkWriter writer, NTS_NpcJobRepairBuildComponentInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
		}

		public static NTS_NpcJobRepairBuildComponentInit _ReadNTS_NpcJobRepairBuildComponentInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobRepairBuildComponentInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Artillery layout: the NPC job block, the component id, a nested terrain block target,
		/// then Type.
		/// </summary>
		public static void _WriteNTS_NpcJobUseArtilleryInit_None(NetworkWriter writer, NTS_NpcJobUseArtilleryInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			_WriteNTS_TerrainBlock_None(writer, value.TerrainBlockTarget);
			writer.WritePackedUInt32((uint)value.Type);
		}

		/// <summary>
		/// Reads the artillery fields in writer order. The terrain target is decoded by its own
		/// helper between the id and Type.
		/// </summary>
		public static NTS_NpcJobUseArtilleryInit _ReadNTS_NpcJobUseArtilleryInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobUseArtilleryInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				TerrainBlockTarget = _ReadNTS_TerrainBlock_None(reader),
				Type = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// A position change sends only the NPC job block and the new terrain block target.
		/// </summary>
		public static void _WriteNTS_NpcJobUseArtilleryChangePosition_None(NetworkWriter writer, NTS_NpcJobUseArtilleryChangePosition value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			_WriteNTS_TerrainBlock_None(writer, value.TerrainBlockTarget);
		}

		public static NTS_NpcJobUseArtilleryChangePosition _ReadNTS_NpcJobUseArtilleryChangePosition_None(NetworkReader reader)
		{
			return new NTS_NpcJobUseArtilleryChangePosition
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				TerrainBlockTarget = _ReadNTS_TerrainBlock_None(reader)
			};
		}

		/// <summary>
		/// The combat-state message has no NPC job block prefix. It starts directly with the NPC
		/// identity, then alternates boolean and packed fields.
		/// </summary>
		public static void _WriteNTS_NpcSetCombatState_None(NetworkWriter writer, NTS_NpcSetCombatState value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.Write(value.IsInCombatState);
			writer.WritePackedUInt32((uint)value.InvalidType);
			writer.Write(value.IsSquad);
		}

		/// <summary>
		/// Reads the NPC id, the combat flag, the InvalidType byte and the squad flag in the same
		/// order as the combat-state writer.
		/// </summary>
		public static NTS_NpcSetCombatState _ReadNTS_NpcSetCombatState_None(NetworkReader reader)
		{
			return new NTS_NpcSetCombatState
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				IsInCombatState = reader.ReadBoolean(),
				InvalidType = (byte)reader.ReadPackedUInt32(),
				IsSquad = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Ranged combat layout: the NPC job block, the target id, three byte codes, IsExecute,
		/// RandomSeed, then IsAvoidFire.
		/// </summary>
		public static void _WriteNTS_NpcJobCombatRangeInit_None(NetworkWriter writer, NTS_NpcJobCombatRangeInit value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
			writer.WritePackedUInt32((uint)value.NTIdentityIDTarget);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.JobType);
			writer.WritePackedUInt32((uint)value.TrustActionType);
			writer.Write(value.IsExecute);
			// RandomSeed is cast to uint, so a negative seed such as -7 is sent as 4294967289 and
			// is restored to -7 by the read-side int cast.
			writer.WritePackedUInt32((uint)value.RandomSeed);
			writer.Write(value.IsAvoidFire);
		}

		public static NTS_NpcJobCombatRangeInit _ReadNTS_NpcJobCombatRangeInit_None(NetworkReader reader)
		{
			return new NTS_NpcJobCombatRangeInit
			{
				NTS_NpcJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader),
				NTIdentityIDTarget = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				JobType = (byte)reader.ReadPackedUInt32(),
				TrustActionType = (byte)reader.ReadPackedUInt32(),
				IsExecute = reader.ReadBoolean(),
				RandomSeed = (int)reader.ReadPackedUInt32(),
				IsAvoidFire = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// The path update carries only the nested NPC job block, held in a field named
		/// NTS_CreatureJobNpcInit, not the NTS_NpcJobNpcInit name used elsewhere.
		/// </summary>
		public static void _WriteNTS_NpcJobCombatRangePathUpdate_None(NetworkWriter writer, NTS_NpcJobCombatRangePathUpdate value)
		{
			_WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_CreatureJobNpcInit);
		}

		public static NTS_NpcJobCombatRangePathUpdate _ReadNTS_NpcJobCombatRangePathUpdate_None(NetworkReader reader)
		{
			return new NTS_NpcJobCombatRangePathUpdate
			{
				NTS_CreatureJobNpcInit = _ReadNTS_CreatureJobNpcInit_None(reader)
			};
		}

		/// <summary>
		/// Target update layout: TimeStamp, creature id, target id, Type, RandomSeed.
		/// </summary>
		public static void _WriteNTS_NpcJobCombatRangeTargetUpdate_None(NetworkWriter writer, NTS_NpcJobCombatRangeTargetUpdate value)
		{
			// TimeStamp is the only field here written as a packed 64-bit value, so a matching
			// reader must read it with the 64-bit packed call before the 32-bit fields.
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityCreature);
			writer.WritePackedUInt32((uint)value.NTIdentityTarget);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.RandomSeed);
		}
	}
}
