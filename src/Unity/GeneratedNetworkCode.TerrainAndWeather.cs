/*
 * Converts terrain, fire, volcano, zone, weather, player-movement and world-loading messages to
 * and from bytes for UnityEngine.Networking. Each message type has a static write method that
 * pushes its fields onto a NetworkWriter and a read method that rebuilds it from a NetworkReader
 * in the same field order. Integers travel as packed unsigned values through casts. Floats,
 * vectors, quaternions, booleans and strings use the writer's typed overloads, and byte blocks
 * pair WriteBytesFull with ReadBytesAndSize. Arrays are sent as a 16-bit count followed by their
 * elements. No field carries a tag, so a reader only works when it starts at the exact stream
 * position where the matching writer began.
 */
using System;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 612
#pragma warning disable 649
#pragma warning disable 672
#pragma warning disable 1591
namespace Unity
{
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Reads OwnerID, the identity ID array and the Types byte block in that order. OwnerID
		/// arrives as a packed unsigned value, and the cast back to int restores negatives: -1
		/// travels as 4294967295 and returns as -1.
		/// </summary>
		public static NTS_TerrainJobCutPlantRemove _ReadNTS_TerrainJobCutPlantRemove_None(NetworkReader reader)
		{
			return new NTS_TerrainJobCutPlantRemove
			{
				OwnerID = (int)reader.ReadPackedUInt32(),
				NTIdentityIDs = _ReadArrayInt32_None(reader),
				Types = reader.ReadBytesAndSize()
			};
		}
		
		/// <summary>
		/// Writes a 16-bit element count and then each int as a packed unsigned value. A null array
		/// is sent as count 0, the same bytes as an empty one, so the receiver cannot tell the two
		/// apart. Negative IDs become large unsigned values and so take more packed bytes than
		/// small positive ones.
		/// </summary>
		public static void _WriteArrayInt32_HuntAnimalRemove(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				writer.WritePackedUInt32((uint)value[(int)i]);
			}
		}
		
		/// <summary>
		/// Field order OwnerID, identity IDs, Types must match
		/// _ReadNTS_TerrainJobHuntAnimalRemove_None exactly. The IDs use the same
		/// count-then-packed-values layout as every other int-array writer in this file.
		/// </summary>
		public static void _WriteNTS_TerrainJobHuntAnimalRemove_None(NetworkWriter writer, NTS_TerrainJobHuntAnimalRemove value)
		{
			writer.WritePackedUInt32((uint)value.OwnerID);
			_WriteArrayInt32_HuntAnimalRemove(writer, value.NTIdentityIDs);
			// Types goes out as a length-prefixed byte block, which the reader takes back with
			// ReadBytesAndSize.
			writer.WriteBytesFull(value.Types);
		}
		
		/// <summary>
		/// Mirrors the writer above. A change to field order or encoding has to be made on both
		/// sides, or every later field in the message is read from the wrong offset.
		/// </summary>
		public static NTS_TerrainJobHuntAnimalRemove _ReadNTS_TerrainJobHuntAnimalRemove_None(NetworkReader reader)
		{
			return new NTS_TerrainJobHuntAnimalRemove
			{
				OwnerID = (int)reader.ReadPackedUInt32(),
				NTIdentityIDs = _ReadArrayInt32_None(reader),
				Types = reader.ReadBytesAndSize()
			};
		}
		
		/// <summary>
		/// Same layout as the other int-array writers: a 16-bit count, then packed values, with
		/// null sent as count 0.
		/// </summary>
		public static void _WriteArrayInt32_DestroyBuildComponentRemove(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				writer.WritePackedUInt32((uint)value[(int)i]);
			}
		}
		
		/// <summary>
		/// Unlike the other job-remove messages, this one places a Type byte right after OwnerID.
		/// The byte is widened to a packed unsigned value here and narrowed back to byte by the
		/// reader.
		/// </summary>
		public static void _WriteNTS_TerrainJobDestroyBuildComponentRemove_None(NetworkWriter writer, NTS_TerrainJobDestroyBuildComponentRemove value)
		{
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.Type);
			_WriteArrayInt32_DestroyBuildComponentRemove(writer, value.NTIdentityIDs);
			writer.WriteBytesFull(value.Types);
		}
		
		/// <summary>
		/// Type is read as a packed value and cut down by the byte cast, so only its low 8 bits
		/// survive; a stream value of 300 would come back as 44.
		/// </summary>
		public static NTS_TerrainJobDestroyBuildComponentRemove _ReadNTS_TerrainJobDestroyBuildComponentRemove_None(NetworkReader reader)
		{
			return new NTS_TerrainJobDestroyBuildComponentRemove
			{
				OwnerID = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32(),
				NTIdentityIDs = _ReadArrayInt32_None(reader),
				Types = reader.ReadBytesAndSize()
			};
		}
		
		/// <summary>
		/// Same count-then-packed-values layout as the other int-array writers, with null written
		/// as count 0.
		/// </summary>
		public static void _WriteArrayInt32_MineBlocksRemove(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				writer.WritePackedUInt32((uint)value[(int)i]);
			}
		}
		
		/// <summary>
		/// Writes OwnerID, then the identity ID list, then the Types byte block, in the order
		/// _ReadNTS_TerrainJobMineBlocksRemove_None expects.
		/// </summary>
		public static void _WriteNTS_TerrainJobMineBlocksRemove_None(NetworkWriter writer, NTS_TerrainJobMineBlocksRemove value)
		{
			writer.WritePackedUInt32((uint)value.OwnerID);
			_WriteArrayInt32_MineBlocksRemove(writer, value.NTIdentityIDs);
			writer.WriteBytesFull(value.Types);
		}
		
		public static NTS_TerrainJobMineBlocksRemove _ReadNTS_TerrainJobMineBlocksRemove_None(NetworkReader reader)
		{
			return new NTS_TerrainJobMineBlocksRemove
			{
				OwnerID = (int)reader.ReadPackedUInt32(),
				NTIdentityIDs = _ReadArrayInt32_None(reader),
				Types = reader.ReadBytesAndSize()
			};
		}
		
		/// <summary>
		/// TimeStamp is a long sent as a packed 64-bit value. The ulong cast keeps the bits, so
		/// negative stamps still round-trip, only in more bytes. The source ID and Count follow as
		/// packed 32-bit values.
		/// </summary>
		public static void _WriteNTS_TerrainMineralResourceChangeCount_None(NetworkWriter writer, NTS_TerrainMineralResourceChangeCount value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityIDTerrainMineralResourceSource);
			writer.WritePackedUInt32((uint)value.Count);
		}
		
		/// <summary>
		/// Reads TimeStamp, source ID and Count in the writer's order, casting each packed unsigned
		/// value back to its signed type.
		/// </summary>
		public static NTS_TerrainMineralResourceChangeCount _ReadNTS_TerrainMineralResourceChangeCount_None(NetworkReader reader)
		{
			return new NTS_TerrainMineralResourceChangeCount
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityIDTerrainMineralResourceSource = (int)reader.ReadPackedUInt32(),
				Count = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// Nests two composite encoders: the identity record comes right after the timestamp and
		/// the skill-sync record at the very end. The plant-spawn reader therefore calls the
		/// matching readers at the same two points. Between them come the block and item IDs, the
		/// rotation, the scale vector, the object index and the grow time.
		/// </summary>
		public static void _WriteNTS_TerrainPlantSpawn_None(NetworkWriter writer, NTS_TerrainPlantSpawn value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			_WriteNTS_NTIdentity_None(writer, value.NTS_NTIdentity);
			writer.WritePackedUInt32((uint)value.TerrainBlockID);
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.Write(value.YRotataion);
			writer.Write(value.ScaleFactor);
			writer.WritePackedUInt32((uint)value.PlantObjectIndex);
			writer.Write(value.GrowTime);
			_WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
		}
		
		/// <summary>
		/// Follows the writer field for field. YRotataion and GrowTime are read as single floats
		/// and ScaleFactor as a Vector3, so the writer's overloads have to produce those same
		/// encodings.
		/// </summary>
		public static NTS_TerrainPlantSpawn _ReadNTS_TerrainPlantSpawn_None(NetworkReader reader)
		{
			return new NTS_TerrainPlantSpawn
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTS_NTIdentity = _ReadNTS_NTIdentity_None(reader),
				TerrainBlockID = (int)reader.ReadPackedUInt32(),
				ItemID = (int)reader.ReadPackedUInt32(),
				YRotataion = reader.ReadSingle(),
				ScaleFactor = reader.ReadVector3(),
				PlantObjectIndex = (int)reader.ReadPackedUInt32(),
				GrowTime = reader.ReadSingle(),
				NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader)
			};
		}
		
		/// <summary>
		/// Serializes the list of burned terrain block IDs: a 16-bit count and then packed values,
		/// with null sent as count 0.
		/// </summary>
		public static void _WriteArrayInt32_PlantsBurnedSpawn(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				writer.WritePackedUInt32((uint)value[(int)i]);
			}
		}
		
		/// <summary>
		/// The header is TimeStamp, then NTIdentiyIDInitCLIENT and Seed as packed values. The
		/// variable-length block ID list comes last, so every fixed field can be read before the
		/// count is reached.
		/// </summary>
		public static void _WriteNTS_TerrainPlantsBurnedSpawn_None(NetworkWriter writer, NTS_TerrainPlantsBurnedSpawn value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
			writer.WritePackedUInt32((uint)value.Seed);
			_WriteArrayInt32_PlantsBurnedSpawn(writer, value.TerrainBlockIDs);
		}
		
		/// <summary>
		/// Reads the timestamp, the two packed IDs and then the block ID list, in the writer's
		/// order.
		/// </summary>
		public static NTS_TerrainPlantsBurnedSpawn _ReadNTS_TerrainPlantsBurnedSpawn_None(NetworkReader reader)
		{
			return new NTS_TerrainPlantsBurnedSpawn
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
				Seed = (int)reader.ReadPackedUInt32(),
				TerrainBlockIDs = _ReadArrayInt32_None(reader)
			};
		}
		
		/// <summary>
		/// Writes the recovered-plant ID list as a 16-bit count plus packed values, with null sent
		/// as count 0.
		/// </summary>
		public static void _WriteArrayInt32_PlantsRecover(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				writer.WritePackedUInt32((uint)value[(int)i]);
			}
		}
		
		/// <summary>
		/// The whole payload is a timestamp followed by the identity ID list.
		/// </summary>
		public static void _WriteNTS_TerrainPlantsRecover_None(NetworkWriter writer, NTS_TerrainPlantsRecover value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			_WriteArrayInt32_PlantsRecover(writer, value.NTIdentidyIDs);
		}
		
		/// <summary>
		/// Reads the timestamp, then the ID list through the shared int-array reader.
		/// </summary>
		public static NTS_TerrainPlantsRecover _ReadNTS_TerrainPlantsRecover_None(NetworkReader reader)
		{
			return new NTS_TerrainPlantsRecover
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentidyIDs = _ReadArrayInt32_None(reader)
			};
		}
		
		/// <summary>
		/// Tree spawn shares its layout with rock spawn, except for GrowStage, which only the tree
		/// carries between ObjectIndex and Rotation. Rotation and Scale are single floats here, not
		/// vectors, and IsBurned closes the record.
		/// </summary>
		public static void _WriteNTS_TerrainTreeSpawn_None(NetworkWriter writer, NTS_TerrainTreeSpawn value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentidyID);
			writer.WritePackedUInt32((uint)value.NTIdentityTerrainBlock);
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.WritePackedUInt32((uint)value.ObjectIndex);
			writer.WritePackedUInt32((uint)value.GrowStage);
			writer.Write(value.Rotation);
			writer.Write(value.Scale);
			writer.Write(value.IsBurned);
		}
		
		/// <summary>
		/// Reads the tree record in writer order, with Rotation and Scale as single floats and
		/// IsBurned as a boolean.
		/// </summary>
		public static NTS_TerrainTreeSpawn _ReadNTS_TerrainTreeSpawn_None(NetworkReader reader)
		{
			return new NTS_TerrainTreeSpawn
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentidyID = (int)reader.ReadPackedUInt32(),
				NTIdentityTerrainBlock = (int)reader.ReadPackedUInt32(),
				ItemID = (int)reader.ReadPackedUInt32(),
				ObjectIndex = (int)reader.ReadPackedUInt32(),
				GrowStage = (int)reader.ReadPackedUInt32(),
				Rotation = reader.ReadSingle(),
				Scale = reader.ReadSingle(),
				IsBurned = reader.ReadBoolean()
			};
		}
		
		/// <summary>
		/// Same layout as the tree spawn writer minus GrowStage. The two readers are not
		/// interchangeable, because the missing field shifts everything after ObjectIndex.
		/// </summary>
		public static void _WriteNTS_TerrainRockSpawn_None(NetworkWriter writer, NTS_TerrainRockSpawn value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentidyID);
			writer.WritePackedUInt32((uint)value.NTIdentityTerrainBlock);
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.WritePackedUInt32((uint)value.ObjectIndex);
			writer.Write(value.Rotation);
			writer.Write(value.Scale);
			writer.Write(value.IsBurned);
		}
		
		/// <summary>
		/// Reads the rock record, which is the tree record without GrowStage.
		/// </summary>
		public static NTS_TerrainRockSpawn _ReadNTS_TerrainRockSpawn_None(NetworkReader reader)
		{
			return new NTS_TerrainRockSpawn
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentidyID = (int)reader.ReadPackedUInt32(),
				NTIdentityTerrainBlock = (int)reader.ReadPackedUInt32(),
				ItemID = (int)reader.ReadPackedUInt32(),
				ObjectIndex = (int)reader.ReadPackedUInt32(),
				Rotation = reader.ReadSingle(),
				Scale = reader.ReadSingle(),
				IsBurned = reader.ReadBoolean()
			};
		}
		
		/// <summary>
		/// A single fire block entry has no timestamp of its own; the enclosing
		/// NTS_FireBlocksUpdate carries one for the whole batch. State, BlockType and StateType are
		/// bytes sent as packed values, and Power and IgniteTime are floats.
		/// </summary>
		public static void _WriteNTS_FireBlockUpdate_None(NetworkWriter writer, NTS_FireBlockUpdate value)
		{
			writer.WritePackedUInt32((uint)value.TerrainBlockID);
			writer.WritePackedUInt32((uint)value.InstanceID);
			writer.Write(value.Power);
			writer.Write(value.IgniteTime);
			writer.WritePackedUInt32((uint)value.State);
			writer.WritePackedUInt32((uint)value.BlockType);
			writer.WritePackedUInt32((uint)value.StateType);
		}
		
		/// <summary>
		/// Writes a 16-bit count, then each entry through the single-entry writer. A null array is
		/// sent as count 0.
		/// </summary>
		public static void _WriteArrayNTS_FireBlockUpdate_None(NetworkWriter writer, NTS_FireBlockUpdate[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				_WriteNTS_FireBlockUpdate_None(writer, value[(int)i]);
			}
		}
		
		/// <summary>
		/// TimeStamp and the IsLast flag go out before the entries, so the reader has the header in
		/// hand before it learns how many entries follow.
		/// </summary>
		public static void _WriteNTS_FireBlocksUpdate_None(NetworkWriter writer, NTS_FireBlocksUpdate value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.IsLast);
			_WriteArrayNTS_FireBlockUpdate_None(writer, value.NTS_FireBlockUpdate);
		}
		
		/// <summary>
		/// Reads one entry in writer order. The three state fields are cast back to byte, which
		/// keeps only their low 8 bits.
		/// </summary>
		public static NTS_FireBlockUpdate _ReadNTS_FireBlockUpdate_None(NetworkReader reader)
		{
			return new NTS_FireBlockUpdate
			{
				TerrainBlockID = (int)reader.ReadPackedUInt32(),
				InstanceID = (int)reader.ReadPackedUInt32(),
				Power = reader.ReadSingle(),
				IgniteTime = reader.ReadSingle(),
				State = (byte)reader.ReadPackedUInt32(),
				BlockType = (byte)reader.ReadPackedUInt32(),
				StateType = (byte)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// Reads the 16-bit count written by the array writer. A count of 0, whether the sender had
		/// null or an empty array, gives a new empty array and never null, so callers can loop over
		/// the result directly. With a count of 3, three entries are read one after another.
		/// </summary>
		public static NTS_FireBlockUpdate[] _ReadArrayNTS_FireBlockUpdate_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_FireBlockUpdate[0];
			}
			NTS_FireBlockUpdate[] result = new NTS_FireBlockUpdate[count];
			// checked only guards the index increment, since count is already bounded by the 16-bit
			// read.
			for (int i = 0; i < count; i = checked(i + 1))
			{
				result[i] = _ReadNTS_FireBlockUpdate_None(reader);
			}
			return result;
		}
		
		/// <summary>
		/// Reads the timestamp and IsLast first, then the entry array, mirroring
		/// _WriteNTS_FireBlocksUpdate_None.
		/// </summary>
		public static NTS_FireBlocksUpdate _ReadNTS_FireBlocksUpdate_None(NetworkReader reader)
		{
			return new NTS_FireBlocksUpdate
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				IsLast = reader.ReadBoolean(),
				NTS_FireBlockUpdate = _ReadArrayNTS_FireBlockUpdate_None(reader)
			};
		}
		
		/// <summary>
		/// Fire block removal and extinguish share this exact layout, a timestamp and then
		/// FireBlockID, so nothing in the bytes themselves tells the two messages apart.
		/// </summary>
		public static void _WriteNTS_FireBlockRemove_None(NetworkWriter writer, NTS_FireBlockRemove value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.FireBlockID);
		}
		
		/// <summary>
		/// Reads the timestamp and FireBlockID in the same order the writer sent them.
		/// </summary>
		public static NTS_FireBlockRemove _ReadNTS_FireBlockRemove_None(NetworkReader reader)
		{
			return new NTS_FireBlockRemove
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				FireBlockID = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// Same two-field layout as the fire block removal writer: a packed timestamp, then the
		/// packed FireBlockID.
		/// </summary>
		public static void _WriteNTS_FireBlockExtinguish_None(NetworkWriter writer, NTS_FireBlockExtinguish value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.FireBlockID);
		}
		
		/// <summary>
		/// Reads the timestamp and then FireBlockID.
		/// </summary>
		public static NTS_FireBlockExtinguish _ReadNTS_FireBlockExtinguish_None(NetworkReader reader)
		{
			return new NTS_FireBlockExtinguish
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				FireBlockID = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// Order is timestamp, Position and Direction as Vector3 values, Key as a string, Type as a
		/// packed byte, Speed as a float, then the event ID, controller ID and Seed as packed
		/// values.
		/// </summary>
		public static void _WriteNTS_EnvironmentSpawnVolcanoChunk_None(NetworkWriter writer, NTS_EnvironmentSpawnVolcanoChunk value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.Position);
			writer.Write(value.Direction);
			writer.Write(value.Key);
			writer.WritePackedUInt32((uint)value.Type);
			writer.Write(value.Speed);
			writer.WritePackedUInt32((uint)value.EVEventID);
			writer.WritePackedUInt32((uint)value.EVControllerID);
			writer.WritePackedUInt32((uint)value.Seed);
		}
		
		/// <summary>
		/// Key is read with ReadString, which has to match the string encoding used by the writer's
		/// Write overload. Type is cut back to byte.
		/// </summary>
		public static NTS_EnvironmentSpawnVolcanoChunk _ReadNTS_EnvironmentSpawnVolcanoChunk_None(NetworkReader reader)
		{
			return new NTS_EnvironmentSpawnVolcanoChunk
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				Position = reader.ReadVector3(),
				Direction = reader.ReadVector3(),
				Key = reader.ReadString(),
				Type = (byte)reader.ReadPackedUInt32(),
				Speed = reader.ReadSingle(),
				EVEventID = (int)reader.ReadPackedUInt32(),
				EVControllerID = (int)reader.ReadPackedUInt32(),
				Seed = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// Serializes the zone's terrain block index list: a 16-bit count and then packed values,
		/// with null sent as count 0.
		/// </summary>
		public static void _WriteArrayInt32_ZoneInfoTotal(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				writer.WritePackedUInt32((uint)value[(int)i]);
			}
		}
		
		/// <summary>
		/// Type and CreateMode are enums written as fixed 4-byte ints, not packed values. Any int,
		/// including one that no enum member names, round-trips unchanged.
		/// </summary>
		public static void _WriteNTS_TerrainZoneInfoTotal_None(NetworkWriter writer, NTS_TerrainZoneInfoTotal value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.NTIdentidyID);
			writer.Write((int)value.Type);
			writer.Write((int)value.CreateMode);
			_WriteArrayInt32_ZoneInfoTotal(writer, value.TerrainBlockIndices);
		}
		
		/// <summary>
		/// Casts ReadInt32 back to TerrainZone.TYPE and PlayerTerrainZoneController.CREATE_MODE
		/// without checking range, then reads the block index list last.
		/// </summary>
		public static NTS_TerrainZoneInfoTotal _ReadNTS_TerrainZoneInfoTotal_None(NetworkReader reader)
		{
			return new NTS_TerrainZoneInfoTotal
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				OwnerID = (int)reader.ReadPackedUInt32(),
				NTIdentidyID = (int)reader.ReadPackedUInt32(),
				Type = (TerrainZone.TYPE)reader.ReadInt32(),
				CreateMode = (PlayerTerrainZoneController.CREATE_MODE)reader.ReadInt32(),
				TerrainBlockIndices = _ReadArrayInt32_None(reader)
			};
		}
		
		/// <summary>
		/// Sets a zone's plant with a timestamp, the zone identity ID and the item ID, all packed.
		/// </summary>
		public static void _WriteNTS_TerrainZonePlantsSetPlant_None(NetworkWriter writer, NTS_TerrainZonePlantsSetPlant value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityIdZone);
			writer.WritePackedUInt32((uint)value.ItemID);
		}
		
		/// <summary>
		/// Reads the timestamp, zone ID and item ID in writer order.
		/// </summary>
		public static NTS_TerrainZonePlantsSetPlant _ReadNTS_TerrainZonePlantsSetPlant_None(NetworkReader reader)
		{
			return new NTS_TerrainZonePlantsSetPlant
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityIdZone = (int)reader.ReadPackedUInt32(),
				ItemID = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// Unlike the set-plant message, clearing carries only the zone identity ID and no
		/// timestamp.
		/// </summary>
		public static void _WriteNTS_TerrainZonePlantsClearPlant_None(NetworkWriter writer, NTS_TerrainZonePlantsClearPlant value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIdZone);
		}
		
		public static NTS_TerrainZonePlantsClearPlant _ReadNTS_TerrainZonePlantsClearPlant_None(NetworkReader reader)
		{
			return new NTS_TerrainZonePlantsClearPlant
			{
				NTIdentityIdZone = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// A generic destroy message made of a timestamp and a single packed identity ID.
		/// </summary>
		public static void _WriteNTS_DestroyByNTIdentityID_None(NetworkWriter writer, NTS_DestroyByNTIdentityID value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.NTIdentityID);
		}
		
		/// <summary>
		/// Reads the timestamp and the identity ID in that order.
		/// </summary>
		public static NTS_DestroyByNTIdentityID _ReadNTS_DestroyByNTIdentityID_None(NetworkReader reader)
		{
			return new NTS_DestroyByNTIdentityID
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				NTIdentityID = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// One schedule entry: the weather item ID, then start and end timestamps as packed 64-bit
		/// values. Nothing here checks that the end comes after the start.
		/// </summary>
		public static void _WriteNTS_WeatherChangeEntry_None(NetworkWriter writer, NTS_WeatherChangeEntry value)
		{
			writer.WritePackedUInt32((uint)value.WeatherItemID);
			writer.WritePackedUInt64((ulong)value.TimeStampStart);
			writer.WritePackedUInt64((ulong)value.TimeStampEnd);
		}
		
		/// <summary>
		/// Writes a 16-bit count, then each entry through the single-entry writer. A null array is
		/// sent as count 0.
		/// </summary>
		public static void _WriteArrayNTS_WeatherChangeEntry_None(NetworkWriter writer, NTS_WeatherChangeEntry[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				_WriteNTS_WeatherChangeEntry_None(writer, value[(int)i]);
			}
		}
		
		/// <summary>
		/// The entire payload of this wrapper message is the entry array.
		/// </summary>
		public static void _WriteNTS_WeatherUpdateWeatherChangeEntries_None(NetworkWriter writer, NTS_WeatherUpdateWeatherChangeEntries value)
		{
			_WriteArrayNTS_WeatherChangeEntry_None(writer, value.NTS_WeatherChangeEntries);
		}
		
		/// <summary>
		/// Reads the item ID and then the two timestamps, in writer order.
		/// </summary>
		public static NTS_WeatherChangeEntry _ReadNTS_WeatherChangeEntry_None(NetworkReader reader)
		{
			return new NTS_WeatherChangeEntry
			{
				WeatherItemID = (int)reader.ReadPackedUInt32(),
				TimeStampStart = (long)reader.ReadPackedUInt64(),
				TimeStampEnd = (long)reader.ReadPackedUInt64()
			};
		}
		
		/// <summary>
		/// A count of 0 gives a new empty array rather than null. Any other count reads that many
		/// entries in sequence.
		/// </summary>
		public static NTS_WeatherChangeEntry[] _ReadArrayNTS_WeatherChangeEntry_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_WeatherChangeEntry[0];
			}
			NTS_WeatherChangeEntry[] result = new NTS_WeatherChangeEntry[count];
			for (int i = 0; i < count; i = checked(i + 1))
			{
				result[i] = _ReadNTS_WeatherChangeEntry_None(reader);
			}
			return result;
		}
		
		/// <summary>
		/// Unwraps the entry array, which is the message's only field.
		/// </summary>
		public static NTS_WeatherUpdateWeatherChangeEntries _ReadNTS_WeatherUpdateWeatherChangeEntries_None(NetworkReader reader)
		{
			return new NTS_WeatherUpdateWeatherChangeEntries
			{
				NTS_WeatherChangeEntries = _ReadArrayNTS_WeatherChangeEntry_None(reader)
			};
		}
		
		/// <summary>
		/// Order is WeatherID, start timestamp, TransitionTime as a float, then the seed as a
		/// packed value.
		/// </summary>
		public static void _WriteNTS_WeatherChange_None(NetworkWriter writer, NTS_WeatherChange value)
		{
			writer.WritePackedUInt32((uint)value.WeatherID);
			writer.WritePackedUInt64((ulong)value.TimeStampStart);
			writer.Write(value.TransitionTime);
			writer.WritePackedUInt32((uint)value.SeedLightingStrikeManager);
		}
		
		/// <summary>
		/// Reads the four fields back in writer order; TransitionTime is read as a single float.
		/// </summary>
		public static NTS_WeatherChange _ReadNTS_WeatherChange_None(NetworkReader reader)
		{
			return new NTS_WeatherChange
			{
				WeatherID = (int)reader.ReadPackedUInt32(),
				TimeStampStart = (long)reader.ReadPackedUInt64(),
				TransitionTime = reader.ReadSingle(),
				SeedLightingStrikeManager = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// A lighting strike is a Vector3 position followed by a packed seed.
		/// </summary>
		public static void _WriteNTS_WeatherSpawnLightingStrike_None(NetworkWriter writer, NTS_WeatherSpawnLightingStrike value)
		{
			writer.Write(value.Position);
			writer.WritePackedUInt32((uint)value.Seed);
		}
		
		/// <summary>
		/// Reads the position as a Vector3 and then the seed.
		/// </summary>
		public static NTS_WeatherSpawnLightingStrike _ReadNTS_WeatherSpawnLightingStrike_None(NetworkReader reader)
		{
			return new NTS_WeatherSpawnLightingStrike
			{
				Position = reader.ReadVector3(),
				Seed = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// A timestamp followed by two booleans, raining first and night time second; swapping them
		/// on one side would silently exchange their meanings.
		/// </summary>
		public static void _WriteNTS_WeatherUpdate_None(NetworkWriter writer, NTS_WeatherUpdate value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.Write(value.IsRaining);
			writer.Write(value.IsNightTime);
		}
		
		/// <summary>
		/// Reads the timestamp and then the two booleans, raining before night time.
		/// </summary>
		public static NTS_WeatherUpdate _ReadNTS_WeatherUpdate_None(NetworkReader reader)
		{
			return new NTS_WeatherUpdate
			{
				TimeStamp = (long)reader.ReadPackedUInt64(),
				IsRaining = reader.ReadBoolean(),
				IsNightTime = reader.ReadBoolean()
			};
		}
		
		/// <summary>
		/// The client ID is packed, Position uses the Vector3 overload and Rotation the Quaternion
		/// overload.
		/// </summary>
		public static void _WriteNTS_NTPlayerMovement_None(NetworkWriter writer, NTS_NTPlayerMovement value)
		{
			writer.WritePackedUInt32((uint)value.ClientID);
			writer.Write(value.Position);
			writer.Write(value.Rotation);
		}
		
		/// <summary>
		/// Rotation is read with ReadQuaternion to match the writer's Quaternion overload.
		/// </summary>
		public static NTS_NTPlayerMovement _ReadNTS_NTPlayerMovement_None(NetworkReader reader)
		{
			return new NTS_NTPlayerMovement
			{
				ClientID = (int)reader.ReadPackedUInt32(),
				Position = reader.ReadVector3(),
				Rotation = reader.ReadQuaternion()
			};
		}
		
		/// <summary>
		/// A packed identity ID followed by the world name as a string.
		/// </summary>
		public static void _WriteNTS_LoadNTSettings_None(NetworkWriter writer, NTS_LoadNTSettings value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityID);
			writer.Write(value.WorldName);
		}
		
		/// <summary>
		/// The head of a large transfer carries only TotalSize, as a packed unsigned value.
		/// </summary>
		public static void _WriteNTS_LargeDataHead_None(NetworkWriter writer, NTS_LargeDataHead value)
		{
			writer.WritePackedUInt32((uint)value.TotalSize);
		}
		
		/// <summary>
		/// Maps one owner ID to another; both travel as packed values, the loaded ID first.
		/// </summary>
		public static void _WriteNTS_LoadOwnerIDMapper_None(NetworkWriter writer, NTS_LoadOwnerIDMapper value)
		{
			writer.WritePackedUInt32((uint)value.LoadOwnerID);
			writer.WritePackedUInt32((uint)value.MappedOwnerID);
		}
		
		/// <summary>
		/// Writes a 16-bit count, then each mapping pair. A null array is sent as count 0.
		/// </summary>
		public static void _WriteArrayNTS_LoadOwnerIDMapper_None(NetworkWriter writer, NTS_LoadOwnerIDMapper[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort length = (ushort)value.Length;
			writer.Write(length);
			for (ushort i = 0; i < value.Length; i++)
			{
				_WriteNTS_LoadOwnerIDMapper_None(writer, value[(int)i]);
			}
		}
		
		/// <summary>
		/// The whole payload of this wrapper message is the mapping array.
		/// </summary>
		public static void _WriteNTS_LoadOwnerIDMappersB_None(NetworkWriter writer, NTS_LoadOwnerIDMappersB value)
		{
			_WriteArrayNTS_LoadOwnerIDMapper_None(writer, value.NTS_LoadOwnerIDMappers);
		}
		
		/// <summary>
		/// Reads the identity ID, then WorldName with ReadString.
		/// </summary>
		public static NTS_LoadNTSettings _ReadNTS_LoadNTSettings_None(NetworkReader reader)
		{
			return new NTS_LoadNTSettings
			{
				NTIdentityID = (int)reader.ReadPackedUInt32(),
				WorldName = reader.ReadString()
			};
		}
		
		/// <summary>
		/// Casts the packed TotalSize back to int.
		/// </summary>
		public static NTS_LargeDataHead _ReadNTS_LargeDataHead_None(NetworkReader reader)
		{
			return new NTS_LargeDataHead
			{
				TotalSize = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// Reads the loaded owner ID, then the mapped owner ID, matching the writer.
		/// </summary>
		public static NTS_LoadOwnerIDMapper _ReadNTS_LoadOwnerIDMapper_None(NetworkReader reader)
		{
			return new NTS_LoadOwnerIDMapper
			{
				LoadOwnerID = (int)reader.ReadPackedUInt32(),
				MappedOwnerID = (int)reader.ReadPackedUInt32()
			};
		}
		
		/// <summary>
		/// A count of 0 gives a new empty array rather than null, so an empty or null mapping list
		/// both arrive as an empty array.
		/// </summary>
		public static NTS_LoadOwnerIDMapper[] _ReadArrayNTS_LoadOwnerIDMapper_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0)
			{
				return new NTS_LoadOwnerIDMapper[0];
			}
			NTS_LoadOwnerIDMapper[] result = new NTS_LoadOwnerIDMapper[count];
			for (int i = 0; i < count; i = checked(i + 1))
			{
				result[i] = _ReadNTS_LoadOwnerIDMapper_None(reader);
			}
			return result;
		}
		
		/// <summary>
		/// Unwraps the mapping array, which is the message's only field.
		/// </summary>
		public static NTS_LoadOwnerIDMappersB _ReadNTS_LoadOwnerIDMappersB_None(NetworkReader reader)
		{
			return new NTS_LoadOwnerIDMappersB
			{
				NTS_LoadOwnerIDMappers = _ReadArrayNTS_LoadOwnerIDMapper_None(reader)
			};
		}
		
		/// <summary>
		/// One piece of a large transfer: a packed Index followed by a length-prefixed Data block.
		/// </summary>
		public static void _WriteNTS_LargeDataData_None(NetworkWriter writer, NTS_LargeDataData value)
		{
			writer.WritePackedUInt32((uint)value.Index);
			writer.WriteBytesFull(value.Data);
		}
		
		/// <summary>
		/// Reads Index and then the Data block with ReadBytesAndSize, the counterpart of
		/// WriteBytesFull.
		/// </summary>
		public static NTS_LargeDataData _ReadNTS_LargeDataData_None(NetworkReader reader)
		{
			return new NTS_LargeDataData
			{
				Index = (int)reader.ReadPackedUInt32(),
				Data = reader.ReadBytesAndSize()
			};
		}
	}
}
