/*
 * Static writer and reader pairs turn message structs into a flat NetworkWriter stream and back,
 * one field at a time. The stream carries no field tags, so each reader must take fields in
 * exactly the order and encoding its writer used. Nested structs and arrays are handed to helper
 * methods at fixed positions. Arrays go out as an unsigned 16-bit count followed by the elements,
 * and a null array is sent as count 0. The readers rebuild a fresh array, which is empty for count
 * 0, so null comes back as an empty array. Most integers use the packed variable-length form,
 * while enums are sent as fixed 32-bit ints and vectors and floats at their fixed sizes.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Writes the power-cable build message. The field order here is the wire layout and must
		/// stay in step with _ReadNTS_BuildPowerCableInfoTotal_None, which reads the same nine
		/// fields in the same order.
		/// </summary>
		public static void _WriteNTS_BuildPowerCableInfoTotal_None(NetworkWriter writer, NTS_BuildPowerCableInfoTotal value)
		{
			// The long timestamp is cast to ulong for the packed form and cast back to long on
			// read, so even a negative value round-trips, though it then takes the longest packed
			// form.
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.IsInstantBuild);
			writer.WritePackedUInt32((uint)value.OwnerID);
			// Priority is sent as a packed uint and cast back to byte by the reader, so a value
			// that fits a byte comes back unchanged.
			writer.WritePackedUInt32((uint)value.Priority);
			// Enums use a fixed four-byte int instead of the packed form, matched by ReadInt32 on
			// the reading side.
			writer.Write((int)value.DirectionType);
			writer.Write(value.OffSet);
			writer.Write((int)value.Type);
			// The cable entry list must come before the power-state block; if the two were
			// swapped, the reader would parse one as the other.
			_WriteArrayNTS_BuildPowerCableInfoSingle_None(writer, value.NTS_BuildPowerCableInfosSingle);
			_WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
		}

		/// <summary>
		/// Reads one cable entry as two packed ints. TerrainBlockIndex here is a plain packed int,
		/// unlike the furniture and fence entries, which use _ReadNTS_TerrainBlock_None.
		/// </summary>
		public static NTS_BuildPowerCableInfoSingle _ReadNTS_BuildPowerCableInfoSingle_None(NetworkReader reader)
		{
			return new NTS_BuildPowerCableInfoSingle
			{
				NTIdentidyID = (int)reader.ReadPackedUInt32(),
				TerrainBlockIndex = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Reads the 16-bit count that the array writers put first, then reads that many entries in
		/// sequence.
		/// </summary>
		public static NTS_BuildPowerCableInfoSingle[] _ReadArrayNTS_BuildPowerCableInfoSingle_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			// A count of 0 gives an empty array rather than null.
			if (count == 0)
			{
				return new NTS_BuildPowerCableInfoSingle[0];
			}
			NTS_BuildPowerCableInfoSingle[] result = new NTS_BuildPowerCableInfoSingle[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_BuildPowerCableInfoSingle_None(reader);
			}
			return result;
		}

		/// <summary>
		/// Mirrors _WriteNTS_BuildPowerCableInfoTotal_None field for field. Object-initializer
		/// assignments run in source order, so the order of these lines is the read order and must
		/// not be rearranged.
		/// </summary>
		public static NTS_BuildPowerCableInfoTotal _ReadNTS_BuildPowerCableInfoTotal_None(NetworkReader reader)
		{
			return new NTS_BuildPowerCableInfoTotal
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				IsInstantBuild = reader.ReadBoolean(),
				OwnerID = (int)reader.ReadPackedUInt32(),
				Priority = (byte)reader.ReadPackedUInt32(),
				DirectionType = (BuildingManager.DIRECTION_TYPE)reader.ReadInt32(),
				OffSet = reader.ReadVector3(),
				Type = (BuildComponentPowerCable.TYPE)reader.ReadInt32(),
				NTS_BuildPowerCableInfosSingle = GeneratedNetworkCode._ReadArrayNTS_BuildPowerCableInfoSingle_None(reader),
				NTS_PowerSystemStateChanges = GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader)
			};
		}

		/// <summary>
		/// Writes one furniture entry: the packed identity id, then the terrain block through its
		/// own writer, matching _ReadNTS_BuildFurnitureInfoSingle_None.
		/// </summary>
		public static void _WriteNTS_BuildFurnitureInfoSingle_None(NetworkWriter writer, NTS_BuildFurnitureInfoSingle value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentidyID);
			_WriteNTS_TerrainBlock_None(writer, value.TerrainBlockIndex);
		}

		public static void _WriteArrayNTS_BuildFurnitureInfoSingle_None(NetworkWriter writer, NTS_BuildFurnitureInfoSingle[] value)
		{
			// Null is sent as count 0, the same bytes as an empty array, so the receiver cannot
			// tell the two apart.
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				GeneratedNetworkCode._WriteNTS_BuildFurnitureInfoSingle_None(writer, value[(int)index]);
			}
		}

		/// <summary>
		/// The furniture layout differs from the cable one. ItemID sits between IsInstantBuild and
		/// OwnerID, RotationType replaces the direction and offset pair, and two move fields follow
		/// the power-state block. The reader keeps this exact order.
		/// </summary>
		public static void _WriteNTS_BuildFurnitureInfoTotal_None(NetworkWriter writer, NTS_BuildFurnitureInfoTotal value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.IsInstantBuild);
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.Priority);
			writer.Write((int)value.RotationType);
			_WriteArrayNTS_BuildFurnitureInfoSingle_None(writer, value.NTS_BuildFurnitureInfosSingle);
			_WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
			// IsMoveFurniture and BuildComponentMoveID come after the nested entry list and
			// power-state data, so any field inserted earlier shifts where both are read.
			writer.Write(value.IsMoveFurniture);
			writer.WritePackedUInt32((uint)value.BuildComponentMoveID);
		}

		public static NTS_BuildFurnitureInfoSingle _ReadNTS_BuildFurnitureInfoSingle_None(NetworkReader reader)
		{
			return new NTS_BuildFurnitureInfoSingle
			{
				NTIdentidyID = (int)reader.ReadPackedUInt32(),
				TerrainBlockIndex = GeneratedNetworkCode._ReadNTS_TerrainBlock_None(reader)
			};
		}

		/// <summary>
		/// Same count-then-entries scheme as the other array readers. Each entry's terrain block is
		/// decoded by _ReadNTS_TerrainBlock_None inside the per-entry reader.
		/// </summary>
		public static NTS_BuildFurnitureInfoSingle[] _ReadArrayNTS_BuildFurnitureInfoSingle_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_BuildFurnitureInfoSingle[0];
			}
			NTS_BuildFurnitureInfoSingle[] result = new NTS_BuildFurnitureInfoSingle[count];
			for (int i = 0; i < count; i += 1)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_BuildFurnitureInfoSingle_None(reader);
			}
			return result;
		}

		/// <summary>
		/// Reads the furniture message in writer order, including the two move fields after the
		/// power-state block.
		/// </summary>
		public static NTS_BuildFurnitureInfoTotal _ReadNTS_BuildFurnitureInfoTotal_None(NetworkReader reader)
		{
			return new NTS_BuildFurnitureInfoTotal
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				IsInstantBuild = reader.ReadBoolean(),
				ItemID = (int)reader.ReadPackedUInt32(),
				OwnerID = (int)reader.ReadPackedUInt32(),
				Priority = (byte)reader.ReadPackedUInt32(),
				RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32(),
				NTS_BuildFurnitureInfosSingle = GeneratedNetworkCode._ReadArrayNTS_BuildFurnitureInfoSingle_None(reader),
				NTS_PowerSystemStateChanges = GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader),
				IsMoveFurniture = reader.ReadBoolean(),
				BuildComponentMoveID = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes an int array as a 16-bit count followed by each element in packed form; the roof
		/// reader decodes it with _ReadArrayInt32_None. For example, {5, -1} writes count 2, packed
		/// 5, then packed 4294967295, which the int cast turns back into -1.
		/// </summary>
		public static void _WriteArrayInt32_Roof(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// The roof message carries a start and end terrain block instead of per-block entries,
		/// four enum settings, and two id collections: a byte array of indices and an int array of
		/// ids.
		/// </summary>
		public static void _WriteNTS_BuildRoofInfoTotal_None(NetworkWriter writer, NTS_BuildRoofInfoTotal value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.IsInstantBuild);
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.Priority);
			// The start and end blocks are packed ints, so small non-negative indices take fewer
			// bytes than the fixed-size enums that follow.
			writer.WritePackedUInt32((uint)value.TerrainBlockStart);
			writer.WritePackedUInt32((uint)value.TerrainBlockEnd);
			writer.Write((int)value.RoofBuildMode);
			writer.Write((int)value.RotationType);
			writer.Write((int)value.RoofTileType);
			writer.Write((int)value.RoofHeightType);
			// WriteBytesFull writes a length prefix and then the bytes, which is the form
			// ReadBytesAndSize consumes on the other side.
			writer.WriteBytesFull(value.NTIdentityIdIndices);
			// The id array is written last, after the byte block, and the reader takes it in that
			// same final position.
			GeneratedNetworkCode._WriteArrayInt32_Roof(writer, value.NTIdentityIds);
		}

		/// <summary>
		/// Reads the roof message in writer order. The id array goes through the general
		/// _ReadArrayInt32_None, which has to decode the count and packed ints produced by
		/// _WriteArrayInt32_Roof.
		/// </summary>
		public static NTS_BuildRoofInfoTotal _ReadNTS_BuildRoofInfoTotal_None(NetworkReader reader)
		{
			return new NTS_BuildRoofInfoTotal
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				IsInstantBuild = reader.ReadBoolean(),
				ItemID = (int)reader.ReadPackedUInt32(),
				OwnerID = (int)reader.ReadPackedUInt32(),
				Priority = (byte)reader.ReadPackedUInt32(),
				TerrainBlockStart = (int)reader.ReadPackedUInt32(),
				TerrainBlockEnd = (int)reader.ReadPackedUInt32(),
				RoofBuildMode = (BuildRoofManager.ROOFBUILDMODE)reader.ReadInt32(),
				RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32(),
				RoofTileType = (BuildRoofManager.ROOFTILETYPE)reader.ReadInt32(),
				RoofHeightType = (BuildRoofManager.ROOFHEIGHTTYPE)reader.ReadInt32(),
				NTIdentityIdIndices = reader.ReadBytesAndSize(),
				NTIdentityIds = GeneratedNetworkCode._ReadArrayInt32_None(reader)
			};
		}

		/// <summary>
		/// Writes one fence entry with the same layout as a furniture entry: a packed identity id,
		/// then the terrain block through its own writer.
		/// </summary>
		public static void _WriteNTS_BuildFenceInfoSingle_None(NetworkWriter writer, NTS_BuildFenceInfoSingle value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentidyID);
			_WriteNTS_TerrainBlock_None(writer, value.TerrainBlockIndex);
		}

		/// <summary>
		/// Null and empty fence lists both go out as count 0.
		/// </summary>
		public static void _WriteArrayNTS_BuildFenceInfoSingle_None(NetworkWriter writer, NTS_BuildFenceInfoSingle[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				GeneratedNetworkCode._WriteNTS_BuildFenceInfoSingle_None(writer, value[(int)index]);
			}
		}

		/// <summary>
		/// The fence layout is a common header (timestamp, instant flag, item, owner, priority),
		/// then a Vector3 offset, the rotation enum and the entry list. Unlike the cable and
		/// furniture messages, it has no power-state block.
		/// </summary>
		public static void _WriteNTS_BuildFenceInfoTotal_None(NetworkWriter writer, NTS_BuildFenceInfoTotal value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.IsInstantBuild);
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.Priority);
			writer.Write(value.OffSet);
			writer.Write((int)value.RotationType);
			_WriteArrayNTS_BuildFenceInfoSingle_None(writer, value.NTS_BuildFenceInfoSingles);
		}

		public static NTS_BuildFenceInfoSingle _ReadNTS_BuildFenceInfoSingle_None(NetworkReader reader)
		{
			return new NTS_BuildFenceInfoSingle
			{
				NTIdentidyID = (int)reader.ReadPackedUInt32(),
				TerrainBlockIndex = GeneratedNetworkCode._ReadNTS_TerrainBlock_None(reader)
			};
		}

		/// <summary>
		/// Reads a count-prefixed fence entry list; count 0 gives an empty array.
		/// </summary>
		public static NTS_BuildFenceInfoSingle[] _ReadArrayNTS_BuildFenceInfoSingle_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_BuildFenceInfoSingle[0];
			}
			NTS_BuildFenceInfoSingle[] result = new NTS_BuildFenceInfoSingle[count];
			for (int i = 0; i < count; i += 1)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_BuildFenceInfoSingle_None(reader);
			}
			return result;
		}

		/// <summary>
		/// Reads the fence message in the order its writer used; OffSet is a fixed-size Vector3
		/// between the packed header and the enum.
		/// </summary>
		public static NTS_BuildFenceInfoTotal _ReadNTS_BuildFenceInfoTotal_None(NetworkReader reader)
		{
			return new NTS_BuildFenceInfoTotal
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				IsInstantBuild = reader.ReadBoolean(),
				ItemID = (int)reader.ReadPackedUInt32(),
				OwnerID = (int)reader.ReadPackedUInt32(),
				Priority = (byte)reader.ReadPackedUInt32(),
				OffSet = reader.ReadVector3(),
				RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32(),
				NTS_BuildFenceInfoSingles = GeneratedNetworkCode._ReadArrayNTS_BuildFenceInfoSingle_None(reader)
			};
		}

		/// <summary>
		/// Carries only the identity id of the component to move, as a packed int.
		/// </summary>
		public static void _WriteNTS_MoveBuildComponentAction_None(NetworkWriter writer, NTS_MoveBuildComponentAction value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentidyID);
		}

		public static NTS_MoveBuildComponentAction _ReadNTS_MoveBuildComponentAction_None(NetworkReader reader)
		{
			return new NTS_MoveBuildComponentAction
			{
				NTIdentidyID = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// SteamID is already a ulong and is written packed with no cast. The name and version
		/// strings use the writer's string form and are read back with ReadString at the same
		/// positions.
		/// </summary>
		public static void _WriteNTS_NTClientInfo_None(NetworkWriter writer, NTS_NTClientInfo value)
		{
			writer.WritePackedUInt64(value.SteamID);
			writer.WritePackedUInt32((uint)value.ClientID);
			// Status is an enum, so it goes out as a fixed int and is cast back to NTClient.STATUS
			// on read.
			writer.Write((int)value.Status);
			writer.Write(value.ClientName);
			writer.Write(value.IsHost);
			writer.Write(value.Version);
		}

		public static NTS_NTClientInfo _ReadNTS_NTClientInfo_None(NetworkReader reader)
		{
			return new NTS_NTClientInfo
			{
				SteamID = reader.ReadPackedUInt64(),
				ClientID = (int)reader.ReadPackedUInt32(),
				Status = (NTClient.STATUS)reader.ReadInt32(),
				ClientName = reader.ReadString(),
				IsHost = reader.ReadBoolean(),
				Version = reader.ReadString()
			};
		}

		/// <summary>
		/// Only the maximum player count is sent, as a packed int.
		/// </summary>
		public static void _WriteNTS_LobbyInfo_None(NetworkWriter writer, NTS_LobbyInfo value)
		{
			writer.WritePackedUInt32((uint)value.MaxPlayers);
		}

		public static NTS_LobbyInfo _ReadNTS_LobbyInfo_None(NetworkReader reader)
		{
			return new NTS_LobbyInfo
			{
				MaxPlayers = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes a Color32 array as a 16-bit count, then each colour through the writer's Color32
		/// overload, which ReadColor32 reverses.
		/// </summary>
		public static void _WriteArrayColor32_None(NetworkWriter writer, Color32[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// IsNull is written first, but Width, Height and the pixel array always follow it, so the
		/// reader consumes all four fields whatever the flag is. If Pixels holds one colour per
		/// pixel, a 32 by 32 image writes count 1024 and then 1024 colours.
		/// </summary>
		public static void _WriteNTS_Image_None(NetworkWriter writer, NTS_Image value)
		{
			writer.Write(value.IsNull);
			writer.WritePackedUInt32((uint)value.Width);
			writer.WritePackedUInt32((uint)value.Height);
			GeneratedNetworkCode._WriteArrayColor32_None(writer, value.Pixels);
		}

		/// <summary>
		/// Reads the count-prefixed colour list; count 0 gives an empty array.
		/// </summary>
		public static Color32[] _ReadArrayColor32_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new Color32[0];
			}
			Color32[] result = new Color32[count];
			for (int i = 0; i < count; i += 1)
			{
				result[i] = reader.ReadColor32();
			}
			return result;
		}

		/// <summary>
		/// Reads the image fields in writer order; the pixel array is always read, even when IsNull
		/// is true.
		/// </summary>
		public static NTS_Image _ReadNTS_Image_None(NetworkReader reader)
		{
			return new NTS_Image
			{
				IsNull = reader.ReadBoolean(),
				Width = (int)reader.ReadPackedUInt32(),
				Height = (int)reader.ReadPackedUInt32(),
				Pixels = GeneratedNetworkCode._ReadArrayColor32_None(reader)
			};
		}

		/// <summary>
		/// This message's payload is a single bool, which the reader restores with ReadBoolean.
		/// </summary>
		public static void _WriteNTS_NTClientConnectionMenuFinished_None(NetworkWriter writer, NTS_NTClientConnectionMenuFinished value)
		{
			writer.Write(value.Nothing);
		}

		public static NTS_NTClientConnectionMenuFinished _ReadNTS_NTClientConnectionMenuFinished_None(NetworkReader reader)
		{
			return new NTS_NTClientConnectionMenuFinished
			{
				Nothing = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Writes the flight path as fixed-size values: a Vector3 position, a Quaternion rotation,
		/// a Vector2 target point, then angle, gravity and speed floats.
		/// _ReadNTS_FlightPath_TFlightPath reads them back in this order with the matching
		/// fixed-size calls.
		/// </summary>
		public static void _WriteNTS_FlightPath_TFlightPath(NetworkWriter writer, TFlightPath.NTS_FlightPath value)
		{
			writer.Write(value.Position);
			writer.Write(value.Rotation);
			writer.Write(value.FTargetPoint);
			writer.Write(value.Angle);
			writer.Write(value.Gravity);
			writer.Write(value.Speed);
		}

		/// <summary>
		/// The artillery projectile message puts the component identity, timestamp, seed and
		/// accuracy before the nested flight path, which is written last.
		/// </summary>
		public static void _WriteNTS_CombatSpawnArtilleryProjectile_None(NetworkWriter writer, NTS_CombatSpawnArtilleryProjectile value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityBuildComponent);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			// The seed is an int sent through the packed uint form. A negative seed survives the
			// round trip because the reader's int cast restores the same bit pattern.
			writer.WritePackedUInt32((uint)value.Seed);
			writer.Write(value.Accuracy);
			GeneratedNetworkCode._WriteNTS_FlightPath_TFlightPath(writer, value.NTS_FlightPath);
		}

		public static TFlightPath.NTS_FlightPath _ReadNTS_FlightPath_TFlightPath(NetworkReader reader)
		{
			return new TFlightPath.NTS_FlightPath
			{
				Position = reader.ReadVector3(),
				Rotation = reader.ReadQuaternion(),
				FTargetPoint = reader.ReadVector2(),
				Angle = reader.ReadSingle(),
				Gravity = reader.ReadSingle(),
				Speed = reader.ReadSingle()
			};
		}

		/// <summary>
		/// Reads the artillery projectile fields in writer order, with the identity first and the
		/// timestamp second.
		/// </summary>
		public static NTS_CombatSpawnArtilleryProjectile _ReadNTS_CombatSpawnArtilleryProjectile_None(NetworkReader reader)
		{
			return new NTS_CombatSpawnArtilleryProjectile
			{
				NTIdentityBuildComponent = (int)reader.ReadPackedUInt32(),
				TimeStamp = (long)reader.ReadPackedUInt64(),
				Seed = (int)reader.ReadPackedUInt32(),
				Accuracy = reader.ReadSingle(),
				NTS_FlightPath = GeneratedNetworkCode._ReadNTS_FlightPath_TFlightPath(reader)
			};
		}

		/// <summary>
		/// The rocket spawn message has no flight path. It sends position, direction and speed
		/// directly, then the seed and target id, and all are read back in this order.
		/// </summary>
		public static void _WriteNTS_CombatSpawnRocket_None(NetworkWriter writer, NTS_CombatSpawnRocket value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityNpc);
			writer.Write(value.Position);
			writer.Write(value.Direction);
			writer.Write(value.Speed);
			writer.WritePackedUInt32((uint)value.Seed);
			writer.WritePackedUInt32((uint)value.StatusControllerTarget);
		}

		public static NTS_CombatSpawnRocket _ReadNTS_CombatSpawnRocket_None(NetworkReader reader)
		{
			return new NTS_CombatSpawnRocket
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityNpc = (int)reader.ReadPackedUInt32(),
				Position = reader.ReadVector3(),
				Direction = reader.ReadVector3(),
				Speed = reader.ReadSingle(),
				Seed = (int)reader.ReadPackedUInt32(),
				StatusControllerTarget = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// After the first two fields this has the same shape as the artillery message, but the
		/// timestamp comes first and the identity is an NPC's. Because the order differs, the
		/// artillery and throw readers cannot be swapped.
		/// </summary>
		public static void _WriteNTS_CombatSpawnThrow_None(NetworkWriter writer, NTS_CombatSpawnThrow value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityNpc);
			writer.WritePackedUInt32((uint)value.Seed);
			writer.Write(value.Accuracy);
			GeneratedNetworkCode._WriteNTS_FlightPath_TFlightPath(writer, value.NTS_FlightPath);
		}

		/// <summary>
		/// Reads the throw fields with the timestamp first, then the NPC identity, seed, accuracy
		/// and flight path.
		/// </summary>
		public static NTS_CombatSpawnThrow _ReadNTS_CombatSpawnThrow_None(NetworkReader reader)
		{
			return new NTS_CombatSpawnThrow
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityNpc = (int)reader.ReadPackedUInt32(),
				Seed = (int)reader.ReadPackedUInt32(),
				Accuracy = reader.ReadSingle(),
				NTS_FlightPath = GeneratedNetworkCode._ReadNTS_FlightPath_TFlightPath(reader)
			};
		}

		/// <summary>
		/// The explosion info is two packed ints, owner then item, and _ReadNTS_ExplosionInfo_None
		/// reads them in the same order.
		/// </summary>
		public static void _WriteNTS_ExplosionInfo_None(NetworkWriter writer, NTS_ExplosionInfo value)
		{
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.ItemID);
		}

		/// <summary>
		/// FirePower is a Vector2, while FireSpawnRange and FireIgniteTime are single floats. The
		/// nested explosion info is written last.
		/// </summary>
		public static void _WriteNTS_CombatSpawnExplosion_None(NetworkWriter writer, NTS_CombatSpawnExplosion value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.Position);
			writer.WritePackedUInt32((uint)value.ExplosionEffectID);
			writer.Write(value.FireSpawnRange);
			writer.Write(value.FirePower);
			writer.Write(value.FireIgniteTime);
			GeneratedNetworkCode._WriteNTS_ExplosionInfo_None(writer, value.NTS_ExplosionInfo);
		}

		public static NTS_ExplosionInfo _ReadNTS_ExplosionInfo_None(NetworkReader reader)
		{
			return new NTS_ExplosionInfo
			{
				OwnerID = (int)reader.ReadPackedUInt32(),
				ItemID = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Reads the explosion fields in writer order, with FirePower as a Vector2 between the two
		/// floats.
		/// </summary>
		public static NTS_CombatSpawnExplosion _ReadNTS_CombatSpawnExplosion_None(NetworkReader reader)
		{
			return new NTS_CombatSpawnExplosion
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				Position = reader.ReadVector3(),
				ExplosionEffectID = (int)reader.ReadPackedUInt32(),
				FireSpawnRange = reader.ReadSingle(),
				FirePower = reader.ReadVector2(),
				FireIgniteTime = reader.ReadSingle(),
				NTS_ExplosionInfo = GeneratedNetworkCode._ReadNTS_ExplosionInfo_None(reader),
			};
		}

		/// <summary>
		/// Carries the NPC identity, an active flag and a float value after the timestamp; the
		/// reader restores all four in order.
		/// </summary>
		public static void _WriteNTS_CombatSetNpcAmmoUseControllerFuelInfo_None(NetworkWriter writer, NTS_CombatSetNpcAmmoUseControllerFuelInfo value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityNpc);
			writer.Write(value.IsActive);
			writer.Write(value.CurrentValue);
		}

		public static NTS_CombatSetNpcAmmoUseControllerFuelInfo _ReadNTS_CombatSetNpcAmmoUseControllerFuelInfo_None(NetworkReader reader)
		{
			return new NTS_CombatSetNpcAmmoUseControllerFuelInfo
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityNpc = (int)reader.ReadPackedUInt32(),
				IsActive = reader.ReadBoolean(),
				CurrentValue = reader.ReadSingle()
			};
		}

		/// <summary>
		/// Carries only the NPC identity, as a packed int.
		/// </summary>
		public static void _WriteNTS_CombatFlamethrowerEmpty_None(NetworkWriter writer, NTS_CombatFlamethrowerEmpty value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityNpc);
		}

		public static NTS_CombatFlamethrowerEmpty _ReadNTS_CombatFlamethrowerEmpty_None(NetworkReader reader)
		{
			return new NTS_CombatFlamethrowerEmpty
			{
				NTIdentityNpc = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes one radiation entry: a packed object identity, then the health and
		/// overpowered-time floats.
		/// </summary>
		public static void _WriteNTS_RadiationShockSingleInfo_None(NetworkWriter writer, NTS_RadiationShockSingleInfo value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
			writer.Write(value.CurrentHealth);
			writer.Write(value.OverpoweredTime);
		}

		public static void _WriteArrayNTS_RadiationShockSingleInfo_None(NetworkWriter writer, NTS_RadiationShockSingleInfo[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				GeneratedNetworkCode._WriteNTS_RadiationShockSingleInfo_None(writer, value[(int)index]);
			}
		}

		/// <summary>
		/// Type is sent as a packed uint and cast back to byte on read. The entry list comes before
		/// IsLast, and the power-state block comes last.
		/// </summary>
		public static void _WriteNTS_RadiationShock_None(NetworkWriter writer, NTS_RadiationShock value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			GeneratedNetworkCode._WriteArrayNTS_RadiationShockSingleInfo_None(writer, value.NTS_RadiationShockSingleInfos);
			writer.Write(value.IsLast);
			GeneratedNetworkCode._WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
		}

		public static NTS_RadiationShockSingleInfo _ReadNTS_RadiationShockSingleInfo_None(NetworkReader reader)
		{
			return new NTS_RadiationShockSingleInfo
			{
				NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
				CurrentHealth = reader.ReadSingle(),
				OverpoweredTime = reader.ReadSingle()
			};
		}

		/// <summary>
		/// Reads the count-prefixed radiation entry list; count 0 gives an empty array.
		/// </summary>
		public static NTS_RadiationShockSingleInfo[] _ReadArrayNTS_RadiationShockSingleInfo_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_RadiationShockSingleInfo[0];
			}
			NTS_RadiationShockSingleInfo[] result = new NTS_RadiationShockSingleInfo[count];
			for (int i = 0; i < count; i += 1)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_RadiationShockSingleInfo_None(reader);
			}
			return result;
		}

		/// <summary>
		/// Reads the radiation message in writer order, with the nested power-state block last.
		/// </summary>
		public static NTS_RadiationShock _ReadNTS_RadiationShock_None(NetworkReader reader)
		{
			return new NTS_RadiationShock
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				Type = (byte)reader.ReadPackedUInt32(),
				NTS_RadiationShockSingleInfos = GeneratedNetworkCode._ReadArrayNTS_RadiationShockSingleInfo_None(reader),
				IsLast = reader.ReadBoolean(),
				NTS_PowerSystemStateChanges = GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader)
			};
		}

		/// <summary>
		/// Sends the item id, then the position as a Vector3 and the rotation as a Quaternion, both
		/// at fixed size.
		/// </summary>
		public static void _WriteNTS_CombatPOProjectileStay_None(NetworkWriter writer, NTS_CombatPOProjectileStay value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.Write(value.Position);
			writer.Write(value.Rotation);
		}

		public static NTS_CombatPOProjectileStay _ReadNTS_CombatPOProjectileStay_None(NetworkReader reader)
		{
			return new NTS_CombatPOProjectileStay
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				ItemID = (int)reader.ReadPackedUInt32(),
				Position = reader.ReadVector3(),
				Rotation = reader.ReadQuaternion()
			};
		}

		/// <summary>
		/// These three int-array writers (CombatA, CombatB and Destroy) produce the same layout as
		/// the roof writer: a 16-bit count, then one packed int per element, with null sent as
		/// count 0.
		/// </summary>
		public static void _WriteArrayInt32_CombatA(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		public static void _WriteArrayInt32_CombatB(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		public static void _WriteArrayInt32_Destroy(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// Writes one damage entry: a packed object identity, then the current health and fire
		/// damage floats.
		/// </summary>
		public static void _WriteNTS_BuildComponentDamageWT_None(NetworkWriter writer, NTS_BuildComponentDamageWT value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDObject);
			writer.Write(value.CurrentHealth);
			writer.Write(value.FireDamage);
		}

		/// <summary>
		/// Null and empty damage lists both go out as count 0.
		/// </summary>
		public static void _WriteArrayNTS_BuildComponentDamageWT_None(NetworkWriter writer, NTS_BuildComponentDamageWT[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				GeneratedNetworkCode._WriteNTS_BuildComponentDamageWT_None(writer, value[(int)index]);
			}
		}

		/// <summary>
		/// This is the longest layout here. It carries the explosion parameters of
		/// NTS_CombatSpawnExplosion in the same relative order, with the damage dealer id after the
		/// timestamp and an IsSpawnExplosion flag after them. Then come an id list, a per-component
		/// damage list, a power-state block and three trailing numbers.
		/// </summary>
		public static void _WriteNTS_BUILDSTRUCTURE_DestroyE_None(NetworkWriter writer, NTS_BUILDSTRUCTURE_DestroyE value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityIDDamageDealer);
			writer.Write(value.ExplosionPosition);
			writer.WritePackedUInt32((uint)value.ExplosionEffectID);
			writer.Write(value.FireSpawnRange);
			writer.Write(value.FirePower);
			writer.Write(value.FireIgniteTime);
			writer.Write(value.IsSpawnExplosion);
			writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
			// The destroyed-id list is written by _WriteArrayInt32_Destroy and read back by
			// _ReadArrayInt32_None, so both must keep the count-then-packed-ints layout.
			GeneratedNetworkCode._WriteArrayInt32_Destroy(writer, value.NTIdentidyIDs);
			GeneratedNetworkCode._WriteArrayNTS_BuildComponentDamageWT_None(writer, value.NTS_BuildComponentDamageWTs);
			GeneratedNetworkCode._WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
			// These three are read back as short, short and byte. The packed uint carries any
			// value of those types and the casts restore it; for example, a short of -2 goes on
			// the wire as 4294967294 and comes back as -2.
			writer.WritePackedUInt32((uint)value.MaxLengthDestroyed);
			writer.WritePackedUInt32((uint)value.MaxLengthDamaged);
			writer.WritePackedUInt32((uint)value.PartIndex);
		}

		public static NTS_BuildComponentDamageWT _ReadNTS_BuildComponentDamageWT_None(NetworkReader reader)
		{
			return new NTS_BuildComponentDamageWT
			{
				NTIdentityIDObject = (int)reader.ReadPackedUInt32(),
				CurrentHealth = reader.ReadSingle(),
				FireDamage = reader.ReadSingle()
			};
		}

		/// <summary>
		/// Reads the count-prefixed damage list; count 0 gives an empty array.
		/// </summary>
		public static NTS_BuildComponentDamageWT[] _ReadArrayNTS_BuildComponentDamageWT_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_BuildComponentDamageWT[0];
			}
			NTS_BuildComponentDamageWT[] result = new NTS_BuildComponentDamageWT[count];
			for (int i = 0; i < count; i += 1)
			{
				result[i] = GeneratedNetworkCode._ReadNTS_BuildComponentDamageWT_None(reader);
			}
			return result;
		}

		/// <summary>
		/// Reads the destroy message in exactly the writer's order, ending with the two length
		/// values and the part index.
		/// </summary>
		public static NTS_BUILDSTRUCTURE_DestroyE _ReadNTS_BUILDSTRUCTURE_DestroyE_None(NetworkReader reader)
		{
			return new NTS_BUILDSTRUCTURE_DestroyE
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityIDDamageDealer = (int)reader.ReadPackedUInt32(),
				ExplosionPosition = reader.ReadVector3(),
				ExplosionEffectID = (int)reader.ReadPackedUInt32(),
				FireSpawnRange = reader.ReadSingle(),
				FirePower = reader.ReadVector2(),
				FireIgniteTime = reader.ReadSingle(),
				IsSpawnExplosion = reader.ReadBoolean(),
				NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
				NTIdentidyIDs = GeneratedNetworkCode._ReadArrayInt32_None(reader),
				NTS_BuildComponentDamageWTs = GeneratedNetworkCode._ReadArrayNTS_BuildComponentDamageWT_None(reader),
				NTS_PowerSystemStateChanges = GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader),
				MaxLengthDestroyed = (short)reader.ReadPackedUInt32(),
				MaxLengthDamaged = (short)reader.ReadPackedUInt32(),
				PartIndex = (byte)reader.ReadPackedUInt32()
			};
		}
	}
}
