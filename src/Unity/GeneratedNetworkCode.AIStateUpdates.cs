/*
 * Converts AI and building state updates to and from the byte stream of UnityEngine.Networking's
 * NetworkWriter and NetworkReader. The stream carries no field names, so each _Read method must
 * take the same fields, in the same order and at the same width, that its _Write partner puts out.
 * Ints travel as packed UInt32 and are cast back, and byte-sized fields are cut to their low 8
 * bits on read. Floats and booleans use fixed widths. Nested arrays are written inline after a
 * two-byte count, so a null array arrives as an empty one.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
	/// <summary>
	/// State update payloads no other piece declares; arrays are a ushort count (null as 0) and elements.
	/// </summary>
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Reads the component ID as a packed value cast back to int, then one boolean. A writer
		/// for this message must emit the fields in that order.
		/// </summary>
		public static NTS_StateUpdateBuildComponentCraft _ReadNTS_StateUpdateBuildComponentCraft_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentCraft
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsAutoSwitch = reader.ReadBoolean()
			};
		}

		public static void _WriteNTS_StateUpdateBuildComponentSpaceProgram_None(NetworkWriter writer, NTS_StateUpdateBuildComponentSpaceProgram value)
		{
			// A negative ID still comes back unchanged after the int cast, but it takes the widest
			// packed form.
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsPaused);
		}

		public static NTS_StateUpdateBuildComponentSpaceProgram _ReadNTS_StateUpdateBuildComponentSpaceProgram_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentSpaceProgram
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsPaused = reader.ReadBoolean()
			};
		}

		public static void _WriteNTS_StateUpdateItemContainerTransportType_None(NetworkWriter writer, NTS_StateUpdateItemContainerTransportType value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDItemContainer);
			// Type and TypeBefore go out as packed UInt32 but come back through a byte cast. For
			// example, 260 would be read as 4.
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.TypeBefore);
			writer.Write(value.ResetAllQuestMarked);
			// The quest player ID comes after the reset flag, so the reader must take the boolean
			// before this packed value.
			writer.WritePackedUInt32((uint)value.AIPlayerIDQuestMarked);
		}

		public static NTS_StateUpdateItemContainerTransportType _ReadNTS_StateUpdateItemContainerTransportType_None(NetworkReader reader)
		{
			return new NTS_StateUpdateItemContainerTransportType
			{
				NTIdentityIDItemContainer = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				TypeBefore = (byte)reader.ReadPackedUInt32(),
				ResetAllQuestMarked = reader.ReadBoolean(),
				AIPlayerIDQuestMarked = (int)reader.ReadPackedUInt32()
			};
		}

		public static void _WriteNTS_StateUpdateTerrainZonePlants_None(NetworkWriter writer, NTS_StateUpdateTerrainZonePlants value)
		{
			writer.WritePackedUInt32((uint)value.NTItetityIDTerrainZone);
			writer.Write(value.IsPriorizeSeeding);
		}

		public static NTS_StateUpdateTerrainZonePlants _ReadNTS_StateUpdateTerrainZonePlants_None(NetworkReader reader)
		{
			return new NTS_StateUpdateTerrainZonePlants
			{
				NTItetityIDTerrainZone = (int)reader.ReadPackedUInt32(),
				IsPriorizeSeeding = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Short counts go through the packed encoding: sign-extended on write, cut back to 16 bits on read.
		/// </summary>
		public static void _WriteArrayInt16_StateUpdate(NetworkWriter writer, short[] value)
		{
			// A null array and an empty array write the same zero count, so the reader returns an
			// empty array and never null.
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			writer.Write((ushort)value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				// For example, -2 goes out as 0xFFFFFFFE in the widest packed form and is read
				// back as -2.
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		public static short[] _ReadArrayInt16_StateUpdate(NetworkReader reader)
		{
			// The count is a fixed two-byte UInt16, not packed, to match the ushort write. Reading
			// it any other way would misalign the elements after it.
			int count = (int)reader.ReadUInt16();
			short[] result = new short[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = (short)reader.ReadPackedUInt32();
			}
			return result;
		}

		public static void _WriteNTS_StateUpdateAIItemProductionController_None(NetworkWriter writer, NTS_StateUpdateAIItemProductionController value)
		{
			writer.WritePackedUInt32((uint)value.AIPlayerID);
			writer.WritePackedUInt32((uint)value.ID);
			// The field order here is IDs, item IDs, the two short arrays, direction bytes and
			// flags. The reader calls the matching helpers in exactly this order.
			GeneratedNetworkCode._WriteArrayInt32_None(writer, value.ItemIDs);
			GeneratedNetworkCode._WriteArrayInt16_StateUpdate(writer, value.MaxCounts);
			GeneratedNetworkCode._WriteArrayInt16_StateUpdate(writer, value.MaxCounts2);
			// WriteBytesFull puts a length before the raw bytes and pairs with ReadBytesAndSize on
			// read. Any mismatch would shift IsInfinity.
			writer.WriteBytesFull(value.Directions);
			GeneratedNetworkCode._WriteArrayBoolean_None(writer, value.IsInfinity);
		}

		public static NTS_StateUpdateAIItemProductionController _ReadNTS_StateUpdateAIItemProductionController_None(NetworkReader reader)
		{
			return new NTS_StateUpdateAIItemProductionController
			{
				AIPlayerID = (int)reader.ReadPackedUInt32(),
				ID = (int)reader.ReadPackedUInt32(),
				ItemIDs = GeneratedNetworkCode._ReadArrayInt32_None(reader),
				MaxCounts = GeneratedNetworkCode._ReadArrayInt16_StateUpdate(reader),
				MaxCounts2 = GeneratedNetworkCode._ReadArrayInt16_StateUpdate(reader),
				Directions = reader.ReadBytesAndSize(),
				IsInfinity = GeneratedNetworkCode._ReadArrayBoolean_None(reader)
			};
		}

		public static void _WriteNTS_StateUpdateAIMedicalManagerDI_None(NetworkWriter writer, NTS_StateUpdateAIMedicalManagerDI value)
		{
			writer.Write(value.IsAllowedMedicateAllied);
			NTS_StateUpdateAIMedicalManagerDIInfo[] infos = value.NTS_StateUpdateAIMedicalManagerDIInfos;
			// A null list is sent as count 0, and the loop guard then skips it. The reader
			// allocates from the count, so the list arrives as an empty array.
			writer.Write((ushort)(infos == null ? 0 : infos.Length));
			for (int i = 0; infos != null && i < infos.Length; i++)
			{
				writer.WritePackedUInt32((uint)infos[i].DiplomacyType);
				// Range is a fixed four-byte float, read back with ReadSingle between the packed
				// type and the flag.
				writer.Write(infos[i].Range);
				writer.Write(infos[i].IsAllowed);
			}
			// The doctor list follows the info list with its own count, so the reader must finish
			// every info entry before reading this count.
			NTS_StateUpdateAIMedicalDoctorInfo[] doctors = value.NTS_StateUpdateAIMedicalDoctorInfos;
			writer.Write((ushort)(doctors == null ? 0 : doctors.Length));
			for (int i = 0; doctors != null && i < doctors.Length; i++)
			{
				writer.WritePackedUInt32((uint)doctors[i].NTIDNpc);
				writer.Write(doctors[i].IsEnabled);
			}
		}

		public static NTS_StateUpdateAIMedicalManagerDI _ReadNTS_StateUpdateAIMedicalManagerDI_None(NetworkReader reader)
		{
			NTS_StateUpdateAIMedicalManagerDI value = new NTS_StateUpdateAIMedicalManagerDI();
			value.IsAllowedMedicateAllied = reader.ReadBoolean();
			// The array size comes straight from the UInt16 count, so it holds 0 to 65535 entries.
			// Each entry takes a byte-cast diplomacy type, a float and a boolean.
			value.NTS_StateUpdateAIMedicalManagerDIInfos = new NTS_StateUpdateAIMedicalManagerDIInfo[reader.ReadUInt16()];
			for (int i = 0; i < value.NTS_StateUpdateAIMedicalManagerDIInfos.Length; i++)
			{
				value.NTS_StateUpdateAIMedicalManagerDIInfos[i] = new NTS_StateUpdateAIMedicalManagerDIInfo
				{
					DiplomacyType = (byte)reader.ReadPackedUInt32(),
					Range = reader.ReadSingle(),
					IsAllowed = reader.ReadBoolean()
				};
			}
			value.NTS_StateUpdateAIMedicalDoctorInfos = new NTS_StateUpdateAIMedicalDoctorInfo[reader.ReadUInt16()];
			for (int i = 0; i < value.NTS_StateUpdateAIMedicalDoctorInfos.Length; i++)
			{
				value.NTS_StateUpdateAIMedicalDoctorInfos[i] = new NTS_StateUpdateAIMedicalDoctorInfo
				{
					NTIDNpc = (int)reader.ReadPackedUInt32(),
					IsEnabled = reader.ReadBoolean()
				};
			}
			return value;
		}

		public static void _WriteNTS_StateUpdateAIPrisonManagerGU_None(NetworkWriter writer, NTS_StateUpdateAIPrisonManagerGU value)
		{
			// Guards use the same count-then-entries layout as the doctor list, with an ID and a
			// flag per entry.
			NTS_StateUpdateAIPrisonGuardInfo[] guards = value.NTS_StateUpdateAIPrisonGuardInfos;
			writer.Write((ushort)(guards == null ? 0 : guards.Length));
			for (int i = 0; guards != null && i < guards.Length; i++)
			{
				writer.WritePackedUInt32((uint)guards[i].NTIDNpc);
				writer.Write(guards[i].IsEnabled);
			}
		}

		public static NTS_StateUpdateAIPrisonManagerGU _ReadNTS_StateUpdateAIPrisonManagerGU_None(NetworkReader reader)
		{
			NTS_StateUpdateAIPrisonManagerGU value = new NTS_StateUpdateAIPrisonManagerGU();
			value.NTS_StateUpdateAIPrisonGuardInfos = new NTS_StateUpdateAIPrisonGuardInfo[reader.ReadUInt16()];
			for (int i = 0; i < value.NTS_StateUpdateAIPrisonGuardInfos.Length; i++)
			{
				value.NTS_StateUpdateAIPrisonGuardInfos[i] = new NTS_StateUpdateAIPrisonGuardInfo
				{
					NTIDNpc = (int)reader.ReadPackedUInt32(),
					IsEnabled = reader.ReadBoolean()
				};
			}
			return value;
		}

		/// <summary>
		/// IsNull goes first; an empty marker carries nothing else.
		/// </summary>
		public static void _WriteNTS_NTCoopUpdate_None(NetworkWriter writer, NTS_NTCoopUpdate value)
		{
			writer.Write(value.IsNull);
			if (value.IsNull)
			{
				return;
			}
			// These fields follow only when IsNull is false. The reader checks that flag first and
			// reads nothing more when it is set.
			writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
			writer.WritePackedUInt32((uint)value.CoopMode);
			NTS_ShareType[] shareTypes = value.NTS_ShareTypes;
			writer.Write((ushort)(shareTypes == null ? 0 : shareTypes.Length));
			for (int i = 0; shareTypes != null && i < shareTypes.Length; i++)
			{
				// Each share type carries its own two arrays, each with its own count. The ID and
				// value arrays are written separately, and their lengths are not checked against
				// each other.
				writer.WritePackedUInt32((uint)shareTypes[i].ShareType);
				GeneratedNetworkCode._WriteArrayInt32_None(writer, shareTypes[i].AIPlayerIDs);
				GeneratedNetworkCode._WriteArrayBoolean_None(writer, shareTypes[i].AIPlayerValues);
			}
		}

		public static NTS_NTCoopUpdate _ReadNTS_NTCoopUpdate_None(NetworkReader reader)
		{
			// A true flag returns NTS_NTCoopUpdate.Null() at once. No more bytes are consumed,
			// which matches the early return in the writer.
			if (reader.ReadBoolean())
			{
				return NTS_NTCoopUpdate.Null();
			}
			NTS_NTCoopUpdate value = new NTS_NTCoopUpdate();
			value.AIPlayerIDThis = (int)reader.ReadPackedUInt32();
			value.CoopMode = (byte)reader.ReadPackedUInt32();
			// The count gives the number of share entries. Each entry reads a byte-cast type and
			// then two arrays, in the order the writer emitted them.
			value.NTS_ShareTypes = new NTS_ShareType[reader.ReadUInt16()];
			for (int i = 0; i < value.NTS_ShareTypes.Length; i++)
			{
				value.NTS_ShareTypes[i] = new NTS_ShareType
				{
					ShareType = (byte)reader.ReadPackedUInt32(),
					AIPlayerIDs = GeneratedNetworkCode._ReadArrayInt32_None(reader),
					AIPlayerValues = GeneratedNetworkCode._ReadArrayBoolean_None(reader)
				};
			}
			return value;
		}
	}
}
