/*
 * Converts AI event messages to and from UNET's NetworkWriter and NetworkReader byte streams. Each
 * message type has a _Write method that emits its fields in a fixed order and a _Read method that
 * builds a new instance by reading the same fields back in that same order. Integer fields use
 * packed variable-length encoding, where small values take fewer bytes. Flags and floats are
 * written at fixed size. Arrays are written as a two-byte count followed by their elements. There
 * are no field tags or lengths, so each writer and its reader must change together, or every field
 * after the change is read from the wrong bytes.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Field order here must match _ReadNTS_AIEventEnemyAttackPrepare_None exactly: EventID,
		/// ItemEventID, TimeStamp, Type, AIControllerID, OwnerIDs, Time. Adding or reordering a
		/// field on only one side shifts every later read.
		/// </summary>
		public static void _WriteNTS_AIEventEnemyAttackPrepare_None(NetworkWriter writer, NTS_AIEventEnemyAttackPrepare value)
		{
			// The int is cast to uint before packing. A negative ID such as -1 becomes 4294967295
			// and takes the longest packed form, and the reader's (int) cast turns it back into
			// -1.
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.ItemEventID);
			// TimeStamp is a long, so it goes through the 64-bit packed form rather than the
			// 32-bit one. Negative values round-trip through the ulong cast the same way negative
			// ints do.
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			// Type is widened from a byte, so it always fits the shortest packed forms.
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.AIControllerID);
			// The array goes out as a fixed two-byte count plus one packed value per element. On
			// the reading side _ReadArrayInt32_None consumes it.
			WriteEnemyAttackOwnerIDs(writer, value.OwnerIDs);
			// Time is written with the float overload, a fixed four bytes rather than packed. It
			// is the last field, matching ReadSingle at the end of the reader.
			writer.Write(value.Time);
		}

		/// <summary>
		/// Builds a fresh instance and fills it in the writer's field order. Nothing marks the end
		/// of the message, so a shorter or reordered stream fails or misreads silently.
		/// </summary>
		public static NTS_AIEventEnemyAttackPrepare _ReadNTS_AIEventEnemyAttackPrepare_None(NetworkReader reader)
		{
			NTS_AIEventEnemyAttackPrepare value = new NTS_AIEventEnemyAttackPrepare();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.ItemEventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			// The packed value is read as a uint and narrowed to byte, which keeps only the low 8
			// bits. A written 3 reads back as 3, but a packed 300 would arrive as 44.
			value.Type = (byte)reader.ReadPackedUInt32();
			value.AIControllerID = (int)reader.ReadPackedUInt32();
			value.OwnerIDs = _ReadArrayInt32_None(reader);
			value.Time = reader.ReadSingle();
			return value;
		}

		/// <summary>
		/// Writes an int array as a ushort count (two fixed bytes, not packed) followed by each
		/// element packed. A null array writes a count of 0, so on the wire it looks the same as an
		/// empty array. Example: {7, 12} writes 2, then packed 7, then packed 12.
		/// </summary>
		public static void WriteEnemyAttackOwnerIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				// Writing a count of 0 keeps the stream in step: the reader still finds the two
				// count bytes it expects before the next field.
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			// The element loop runs to value.Length, writing exactly as many values as the count
			// just sent.
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Uses the same layout as WriteEnemyAttackOwnerIDs: ushort count, then packed ints. That
		/// is why the reader decodes both arrays with the one _ReadArrayInt32_None.
		/// </summary>
		public static void WriteEnemyAttackOpenInstantPlayers(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Shares its first six fields with the attack-prepare message. After OwnerIDs it writes a
		/// bool and a second int array instead of a float, so the two formats split at that point
		/// and cannot be read with each other's reader.
		/// </summary>
		public static void _WriteNTS_AIEventEnemyAttack_None(NetworkWriter writer, NTS_AIEventEnemyAttack value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.ItemEventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.AIControllerID);
			WriteEnemyAttackOwnerIDs(writer, value.OwnerIDs);
			// The bool overload writes a single byte, read back by ReadBoolean.
			writer.Write(value.IsDirect);
			// IsOpenInstantPlayers is an int array, so it takes the count-prefixed array form, not
			// a flag.
			WriteEnemyAttackOpenInstantPlayers(writer, value.IsOpenInstantPlayers);
		}

		/// <summary>
		/// Reads in the writer's order. The two int arrays are separated by the IsDirect byte, so
		/// the first array's count must be correct for the bool and the second array to line up.
		/// </summary>
		public static NTS_AIEventEnemyAttack _ReadNTS_AIEventEnemyAttack_None(NetworkReader reader)
		{
			NTS_AIEventEnemyAttack value = new NTS_AIEventEnemyAttack();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.ItemEventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.AIControllerID = (int)reader.ReadPackedUInt32();
			value.OwnerIDs = _ReadArrayInt32_None(reader);
			value.IsDirect = reader.ReadBoolean();
			value.IsOpenInstantPlayers = _ReadArrayInt32_None(reader);
			return value;
		}

		/// <summary>
		/// Unlike the attack messages, this has no ItemEventID: TimeStamp follows EventID directly,
		/// and it carries a single OwnerID rather than an array.
		/// </summary>
		public static void _WriteNTS_AIEventInteraction_None(NetworkWriter writer, NTS_AIEventInteraction value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.NTIdentityNpcInteractor);
			writer.WritePackedUInt32((uint)value.NTIdentityNpcTarget);
		}
		/// <summary>
		/// Mirrors the interaction writer field for field. Type is narrowed from the packed uint
		/// back to byte.
		/// </summary>
		public static NTS_AIEventInteraction _ReadNTS_AIEventInteraction_None(NetworkReader reader)
		{
			NTS_AIEventInteraction value = new NTS_AIEventInteraction();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.OwnerID = (int)reader.ReadPackedUInt32();
			value.NTIdentityNpcInteractor = (int)reader.ReadPackedUInt32();
			value.NTIdentityNpcTarget = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// Writes a skill sync record as three packed values with no count or marker. A record
		/// embedded in a larger message therefore always takes exactly three values' worth of
		/// stream.
		/// </summary>
		public static void _WriteNTS_NpcSkillSyncInfo_None(NetworkWriter writer, NTS_NpcSkillSyncInfo value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.Value);
		}

		/// <summary>
		/// Field order differs from the other event messages: TimeStamp comes first, and OwnerID
		/// precedes EventID. The reader below follows this order, not the common EventID-first
		/// layout.
		/// </summary>
		public static void _WriteNTS_AIEventInteractionAction_None(NetworkWriter writer, NTS_AIEventInteractionAction value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.ActionType);
			writer.WritePackedUInt32((uint)value.ActionValue);
			// Two single-byte flags in fixed order. Swapping them on only one side would not
			// change the stream length, so it would go unnoticed at the byte level.
			writer.Write(value.NotChangeWFSV);
			writer.Write(value.IsInvalid);
			// The four action IDs are separate packed fields, not an array, so exactly four are
			// always sent, with no count.
			writer.WritePackedUInt32((uint)value.ActionID0);
			writer.WritePackedUInt32((uint)value.ActionID1);
			writer.WritePackedUInt32((uint)value.ActionID2);
			writer.WritePackedUInt32((uint)value.ActionID3);
			// Both nested skill records are written inline, three packed values each. The reader
			// must decode them in the same order: the plain one first, then the SkillTrade one.
			_WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
			_WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfoSkillTrade);
		}

		/// <summary>
		/// Reads the three packed values of a skill record. Type is narrowed to byte, the other two
		/// are cast back to int.
		/// </summary>
		public static NTS_NpcSkillSyncInfo _ReadNTS_NpcSkillSyncInfo_None(NetworkReader reader)
		{
			NTS_NpcSkillSyncInfo value = new NTS_NpcSkillSyncInfo();
			value.NTIdentityIDNpc = (int)reader.ReadPackedUInt32();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.Value = (int)reader.ReadPackedUInt32();
			return value;
		}
		/// <summary>
		/// Follows the writer's TimeStamp, OwnerID, EventID order, then the two flags, the four
		/// action IDs and the two nested skill records.
		/// </summary>
		public static NTS_AIEventInteractionAction _ReadNTS_AIEventInteractionAction_None(NetworkReader reader)
		{
			NTS_AIEventInteractionAction value = new NTS_AIEventInteractionAction();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.OwnerID = (int)reader.ReadPackedUInt32();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.ActionType = (byte)reader.ReadPackedUInt32();
			value.ActionValue = (int)reader.ReadPackedUInt32();
			value.NotChangeWFSV = reader.ReadBoolean();
			value.IsInvalid = reader.ReadBoolean();
			value.ActionID0 = (int)reader.ReadPackedUInt32();
			value.ActionID1 = (int)reader.ReadPackedUInt32();
			value.ActionID2 = (int)reader.ReadPackedUInt32();
			value.ActionID3 = (int)reader.ReadPackedUInt32();
			value.NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader);
			value.NTS_NpcSkillSyncInfoSkillTrade = _ReadNTS_NpcSkillSyncInfo_None(reader);
			return value;
		}

		/// <summary>
		/// Same count-prefixed packed-int layout as the other int-array writers, so
		/// _ReadArrayInt32_None reads it back.
		/// </summary>
		public static void WriteRelationShipOwnerIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Same layout again, so it pairs with the shared int-array reader.
		/// </summary>
		public static void WriteRelationShipNpcIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Writes two arrays back to back, owners then NPC identities. Each count tells the reader
		/// where its array ends, so the second array starts right after the first array's last
		/// element.
		/// </summary>
		public static void _WriteNTS_AIEventRelationShip_None(NetworkWriter writer, NTS_AIEventRelationShip value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.ItemEventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			WriteRelationShipOwnerIDs(writer, value.OwnerIDs);
			WriteRelationShipNpcIDs(writer, value.NTIdentityIDsNpc);
			writer.Write(value.Time);
		}

		/// <summary>
		/// Reads OwnerIDs before NTIdentityIDsNpc, the same order as the writer, then the trailing
		/// four-byte float.
		/// </summary>
		public static NTS_AIEventRelationShip _ReadNTS_AIEventRelationShip_None(NetworkReader reader)
		{
			NTS_AIEventRelationShip value = new NTS_AIEventRelationShip();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.ItemEventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.OwnerIDs = _ReadArrayInt32_None(reader);
			value.NTIdentityIDsNpc = _ReadArrayInt32_None(reader);
			value.Time = reader.ReadSingle();
			return value;
		}

		/// <summary>
		/// Count-prefixed packed-int array, decoded by the shared int-array reader.
		/// </summary>
		public static void WritePrisonerOwnerIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Here OwnerIDs comes before AIControllerID, the reverse of the enemy attack messages,
		/// where AIControllerID precedes the array.
		/// </summary>
		public static void _WriteNTS_AIEventPrisoner_None(NetworkWriter writer, NTS_AIEventPrisoner value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.ItemEventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			WritePrisonerOwnerIDs(writer, value.OwnerIDs);
			writer.WritePackedUInt32((uint)value.AIControllerID);
			writer.WritePackedUInt32((uint)value.NTIdentidyIDNpc);
			writer.WritePackedUInt32((uint)value.AIPrisonEventID);
		}

		/// <summary>
		/// Mirrors the prisoner writer: array first, then the three packed IDs.
		/// </summary>
		public static NTS_AIEventPrisoner _ReadNTS_AIEventPrisoner_None(NetworkReader reader)
		{
			NTS_AIEventPrisoner value = new NTS_AIEventPrisoner();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.ItemEventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.OwnerIDs = _ReadArrayInt32_None(reader);
			value.AIControllerID = (int)reader.ReadPackedUInt32();
			value.NTIdentidyIDNpc = (int)reader.ReadPackedUInt32();
			value.AIPrisonEventID = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// Count-prefixed packed-int array in the same format as the other owner helpers.
		/// </summary>
		public static void WriteTameCreatureOwnerIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// A short event: the common header, the owner array, and a single creature identity.
		/// </summary>
		public static void _WriteNTS_AIEventTameCreature_None(NetworkWriter writer, NTS_AIEventTameCreature value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.ItemEventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			WriteTameCreatureOwnerIDs(writer, value.OwnerIDs);
			writer.WritePackedUInt32((uint)value.NTIdentidyIDCreature);
		}

		/// <summary>
		/// Reads the creature identity last, after the owner array has been fully consumed.
		/// </summary>
		public static NTS_AIEventTameCreature _ReadNTS_AIEventTameCreature_None(NetworkReader reader)
		{
			NTS_AIEventTameCreature value = new NTS_AIEventTameCreature();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.ItemEventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.OwnerIDs = _ReadArrayInt32_None(reader);
			value.NTIdentidyIDCreature = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// An item entry is three packed values: ItemID, Quality (a byte widened to uint) and
		/// Count.
		/// </summary>
		public static void _WriteNTS_ItemCountInfoQuality_None(NetworkWriter writer, NTS_ItemCountInfoQuality value)
		{
			writer.WritePackedUInt32((uint)value.ItemID);
			writer.WritePackedUInt32((uint)value.Quality);
			writer.WritePackedUInt32((uint)value.Count);
		}

		/// <summary>
		/// Writes an item array as a ushort count followed by three packed values per entry.
		/// Example: two entries write 2, then ItemID, Quality and Count for the first, then the
		/// same for the second. Null becomes a count of 0.
		/// </summary>
		public static void _WriteArrayNTS_ItemCountInfoQuality_None(NetworkWriter writer, NTS_ItemCountInfoQuality[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				_WriteNTS_ItemCountInfoQuality_None(writer, value[i]);
			}
		}

		/// <summary>
		/// IsInvalid is an int here and is packed like the IDs, not written as a bool. The item
		/// array sits between the trader IDs and the currency count, and the two skill records come
		/// last.
		/// </summary>
		public static void _WriteNTS_AIEventTradeActionFromServer_None(NetworkWriter writer, NTS_AIEventTradeActionFromServer value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.AIPlayerIDRequest);
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpcYou);
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpcTrader);
			writer.WritePackedUInt32((uint)value.IsInvalid);
			_WriteArrayNTS_ItemCountInfoQuality_None(writer, value.NTS_ItemCountInfos);
			writer.WritePackedUInt32((uint)value.NewCurrencyCountTrader);
			_WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfoYou);
			_WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfoTrader);
		}

		/// <summary>
		/// Reads one item entry in the writer's order, narrowing Quality to byte.
		/// </summary>
		public static NTS_ItemCountInfoQuality _ReadNTS_ItemCountInfoQuality_None(NetworkReader reader)
		{
			NTS_ItemCountInfoQuality value = new NTS_ItemCountInfoQuality();
			value.ItemID = (int)reader.ReadPackedUInt32();
			value.Quality = (byte)reader.ReadPackedUInt32();
			value.Count = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// Reads the two-byte count with ReadUInt16 to match the ushort the writers emit. A count
		/// of 0 returns a new empty array rather than null, so an array written as null arrives as
		/// empty. The count cannot exceed 65535.
		/// </summary>
		public static NTS_ItemCountInfoQuality[] _ReadArrayNTS_ItemCountInfoQuality_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			if (count == 0) return new NTS_ItemCountInfoQuality[0];
			NTS_ItemCountInfoQuality[] result = new NTS_ItemCountInfoQuality[count];
			// Each entry consumes exactly three packed values, so the loop leaves the reader at
			// the field after the array.
			for (int i = 0; i < count; i++)
			{
				result[i] = _ReadNTS_ItemCountInfoQuality_None(reader);
			}
			return result;
		}

		/// <summary>
		/// Reads the item array with _ReadArrayNTS_ItemCountInfoQuality_None, then the currency
		/// count and both skill records, in writer order.
		/// </summary>
		public static NTS_AIEventTradeActionFromServer _ReadNTS_AIEventTradeActionFromServer_None(NetworkReader reader)
		{
			NTS_AIEventTradeActionFromServer value = new NTS_AIEventTradeActionFromServer();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.AIPlayerIDRequest = (int)reader.ReadPackedUInt32();
			value.NTIdentityIDNpcYou = (int)reader.ReadPackedUInt32();
			value.NTIdentityIDNpcTrader = (int)reader.ReadPackedUInt32();
			value.IsInvalid = (int)reader.ReadPackedUInt32();
			value.NTS_ItemCountInfos = _ReadArrayNTS_ItemCountInfoQuality_None(reader);
			value.NewCurrencyCountTrader = (int)reader.ReadPackedUInt32();
			value.NTS_NpcSkillSyncInfoYou = _ReadNTS_NpcSkillSyncInfo_None(reader);
			value.NTS_NpcSkillSyncInfoTrader = _ReadNTS_NpcSkillSyncInfo_None(reader);
			return value;
		}

		/// <summary>
		/// Byte-for-byte the same layout as _WriteArrayNTS_ItemCountInfoQuality_None, which is why
		/// the player trade reader decodes it with that array reader.
		/// </summary>
		public static void WritePlayerTradeItemCountInfos(NetworkWriter writer, NTS_ItemCountInfoQuality[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				_WriteNTS_ItemCountInfoQuality_None(writer, value[i]);
			}
		}

		/// <summary>
		/// The two trade IDs come before TimeStamp. CurrencyFactor is a fixed four-byte float in
		/// the middle of packed fields, and ExecuteType is a widened byte.
		/// </summary>
		public static void _WriteNTS_AIEventPlayerTradeActionFromServer_None(NetworkWriter writer, NTS_AIEventPlayerTradeActionFromServer value)
		{
			writer.WritePackedUInt32((uint)value.ID);
			writer.WritePackedUInt32((uint)value.IDDeleteCounterOffer);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.AIPlayerIDRequest);
			writer.WritePackedUInt32((uint)value.AIPlayerIDOffer);
			writer.WritePackedUInt32((uint)value.AIPlayerIDReceive);
			writer.WritePackedUInt32((uint)value.CurrencyCount);
			writer.WritePackedUInt32((uint)value.IsInvalid);
			writer.Write(value.CurrencyFactor);
			writer.WritePackedUInt32((uint)value.ExecuteType);
			WritePlayerTradeItemCountInfos(writer, value.NTS_ItemCountInfos);
		}

		/// <summary>
		/// Reads CurrencyFactor with ReadSingle at the same position the writer used the float
		/// overload. Reading it as a packed value would misalign everything after it.
		/// </summary>
		public static NTS_AIEventPlayerTradeActionFromServer _ReadNTS_AIEventPlayerTradeActionFromServer_None(NetworkReader reader)
		{
			NTS_AIEventPlayerTradeActionFromServer value = new NTS_AIEventPlayerTradeActionFromServer();
			value.ID = (int)reader.ReadPackedUInt32();
			value.IDDeleteCounterOffer = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.AIPlayerIDRequest = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDOffer = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDReceive = (int)reader.ReadPackedUInt32();
			value.CurrencyCount = (int)reader.ReadPackedUInt32();
			value.IsInvalid = (int)reader.ReadPackedUInt32();
			value.CurrencyFactor = reader.ReadSingle();
			value.ExecuteType = (byte)reader.ReadPackedUInt32();
			value.NTS_ItemCountInfos = _ReadArrayNTS_ItemCountInfoQuality_None(reader);
			return value;
		}

		/// <summary>
		/// Carries a single OwnerID and three player-side IDs, with no arrays, so the message has a
		/// fixed field count.
		/// </summary>
		public static void _WriteNTS_AIEventPlayerTrade_None(NetworkWriter writer, NTS_AIEventPlayerTrade value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.WritePackedUInt32((uint)value.AIPlayerIDOffer);
			writer.WritePackedUInt32((uint)value.AIPlayerIDReceive);
			writer.WritePackedUInt32((uint)value.AIPlayerTradeID);
		}

		/// <summary>
		/// Mirrors the player trade writer, narrowing only Type to byte.
		/// </summary>
		public static NTS_AIEventPlayerTrade _ReadNTS_AIEventPlayerTrade_None(NetworkReader reader)
		{
			NTS_AIEventPlayerTrade value = new NTS_AIEventPlayerTrade();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.OwnerID = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDOffer = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDReceive = (int)reader.ReadPackedUInt32();
			value.AIPlayerTradeID = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// Count-prefixed packed-int array, read by the shared int-array reader.
		/// </summary>
		public static void WriteQuestOwnerIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Same layout as WriteQuestOwnerIDs. The quest message uses both, with two packed IDs
		/// between them.
		/// </summary>
		public static void WriteQuestIdentityIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// The owner array and the identity array are separated by AIQuestControllerID and
		/// AIControllerID. Both arrays must keep their positions for the reader to find the IDs
		/// between them.
		/// </summary>
		public static void _WriteNTS_AIEventQuest_None(NetworkWriter writer, NTS_AIEventQuest value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.ItemEventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.Type);
			WriteQuestOwnerIDs(writer, value.OwnerIDs);
			writer.WritePackedUInt32((uint)value.AIQuestControllerID);
			writer.WritePackedUInt32((uint)value.AIControllerID);
			WriteQuestIdentityIDs(writer, value.NTIdentityIDs);
		}

		/// <summary>
		/// Reads the two arrays and the two IDs between them in writer order.
		/// </summary>
		public static NTS_AIEventQuest _ReadNTS_AIEventQuest_None(NetworkReader reader)
		{
			NTS_AIEventQuest value = new NTS_AIEventQuest();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.ItemEventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.Type = (byte)reader.ReadPackedUInt32();
			value.OwnerIDs = _ReadArrayInt32_None(reader);
			value.AIQuestControllerID = (int)reader.ReadPackedUInt32();
			value.AIControllerID = (int)reader.ReadPackedUInt32();
			value.NTIdentityIDs = _ReadArrayInt32_None(reader);
			return value;
		}

		/// <summary>
		/// Count-prefixed packed-int array, the same format as the other int-array helpers.
		/// </summary>
		public static void WriteQuestSelectTakers(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// Same layout, written right after the takers array in the quest select message.
		/// </summary>
		public static void WriteQuestSelectTakersAccept(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// TimeStamp comes first, IsInvalid is a packed int, and ExecuteType is a widened byte. Two
		/// arrays follow in order, then a single-byte flag and a packed event ID.
		/// </summary>
		public static void _WriteNTS_AIEventQuestSelect_None(NetworkWriter writer, NTS_AIEventQuestSelect value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.AIQuestControllerID);
			writer.WritePackedUInt32((uint)value.AIPlayerIDRequest);
			writer.WritePackedUInt32((uint)value.IsInvalid);
			writer.WritePackedUInt32((uint)value.ExecuteType);
			WriteQuestSelectTakers(writer, value.QuestTakers);
			WriteQuestSelectTakersAccept(writer, value.QuestTakersAccept);
			writer.Write(value.IsMPAccept);
			writer.WritePackedUInt32((uint)value.AIEventIDMPInvite);
		}

		/// <summary>
		/// Reads QuestTakers before QuestTakersAccept. Their counts determine where IsMPAccept and
		/// AIEventIDMPInvite are found.
		/// </summary>
		public static NTS_AIEventQuestSelect _ReadNTS_AIEventQuestSelect_None(NetworkReader reader)
		{
			NTS_AIEventQuestSelect value = new NTS_AIEventQuestSelect();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.AIQuestControllerID = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDRequest = (int)reader.ReadPackedUInt32();
			value.IsInvalid = (int)reader.ReadPackedUInt32();
			value.ExecuteType = (byte)reader.ReadPackedUInt32();
			value.QuestTakers = _ReadArrayInt32_None(reader);
			value.QuestTakersAccept = _ReadArrayInt32_None(reader);
			value.IsMPAccept = reader.ReadBoolean();
			value.AIEventIDMPInvite = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// Four fields: the 64-bit timestamp, two packed IDs and a widened byte update type.
		/// </summary>
		public static void _WriteNTS_AIEventQuestUpdate_None(NetworkWriter writer, NTS_AIEventQuestUpdate value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.AIQuestControllerID);
			writer.WritePackedUInt32((uint)value.UpdateType);
			writer.WritePackedUInt32((uint)value.ReferencedID);
		}

		/// <summary>
		/// Narrows UpdateType to byte after reading it as a packed uint.
		/// </summary>
		public static NTS_AIEventQuestUpdate _ReadNTS_AIEventQuestUpdate_None(NetworkReader reader)
		{
			NTS_AIEventQuestUpdate value = new NTS_AIEventQuestUpdate();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.AIQuestControllerID = (int)reader.ReadPackedUInt32();
			value.UpdateType = (byte)reader.ReadPackedUInt32();
			value.ReferencedID = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// The smallest message here: one packed ID and one flag byte, with no timestamp.
		/// </summary>
		public static void _WriteNTS_AIEventQuestCompleteState_None(NetworkWriter writer, NTS_AIEventQuestCompleteState value)
		{
			writer.WritePackedUInt32((uint)value.AIQuestControllerID);
			writer.Write(value.IsCompleted);
		}

		/// <summary>
		/// Reads the controller ID, then the completion flag.
		/// </summary>
		public static NTS_AIEventQuestCompleteState _ReadNTS_AIEventQuestCompleteState_None(NetworkReader reader)
		{
			NTS_AIEventQuestCompleteState value = new NTS_AIEventQuestCompleteState();
			value.AIQuestControllerID = (int)reader.ReadPackedUInt32();
			value.IsCompleted = reader.ReadBoolean();
			return value;
		}

		/// <summary>
		/// The two flags are written cancel first, then fail. The reason code follows as a widened
		/// byte.
		/// </summary>
		public static void _WriteNTS_AIEventQuestComplete_None(NetworkWriter writer, NTS_AIEventQuestComplete value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.AIQuestControllerID);
			writer.WritePackedUInt32((uint)value.AIPlayerIDRequest);
			writer.WritePackedUInt32((uint)value.IsInvalid);
			writer.Write(value.IsCancelQuest);
			writer.Write(value.IsFailQuest);
			writer.WritePackedUInt32((uint)value.QuestFailReason);
		}

		/// <summary>
		/// Reads IsCancelQuest before IsFailQuest. The two are not distinguished in the stream
		/// except by their position.
		/// </summary>
		public static NTS_AIEventQuestComplete _ReadNTS_AIEventQuestComplete_None(NetworkReader reader)
		{
			NTS_AIEventQuestComplete value = new NTS_AIEventQuestComplete();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.AIQuestControllerID = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDRequest = (int)reader.ReadPackedUInt32();
			value.IsInvalid = (int)reader.ReadPackedUInt32();
			value.IsCancelQuest = reader.ReadBoolean();
			value.IsFailQuest = reader.ReadBoolean();
			value.QuestFailReason = (byte)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// State and DemoState are both packed ints. The trailing flag is one byte.
		/// </summary>
		public static void _WriteNTS_AIEventEndEvent_None(NetworkWriter writer, NTS_AIEventEndEvent value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.State);
			writer.WritePackedUInt32((uint)value.DemoState);
			writer.WritePackedUInt32((uint)value.OwnerID);
			writer.Write(value.IsIgnoreAudioStart);
		}

		/// <summary>
		/// Mirrors the end event writer, casting State and DemoState back to int.
		/// </summary>
		public static NTS_AIEventEndEvent _ReadNTS_AIEventEndEvent_None(NetworkReader reader)
		{
			NTS_AIEventEndEvent value = new NTS_AIEventEndEvent();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.State = (int)reader.ReadPackedUInt32();
			value.DemoState = (int)reader.ReadPackedUInt32();
			value.OwnerID = (int)reader.ReadPackedUInt32();
			value.IsIgnoreAudioStart = reader.ReadBoolean();
			return value;
		}

		/// <summary>
		/// Five flag bytes sit in fixed order between the requester ID and State. The reader must
		/// take them in exactly this sequence.
		/// </summary>
		public static void _WriteNTS_AIEventEndEventUpdate_None(NetworkWriter writer, NTS_AIEventEndEventUpdate value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.IsInvalid);
			writer.WritePackedUInt32((uint)value.AIPlayerIDRequest);
			writer.Write(value.IsStartTestPhase);
			writer.Write(value.IsFinishTestPhase);
			writer.Write(value.IsResetDefendEvent);
			writer.Write(value.IsLaunch);
			writer.Write(value.IsCompleted);
			writer.WritePackedUInt32((uint)value.State);
		}

		/// <summary>
		/// Reads the five flags in the writer's order, then State.
		/// </summary>
		public static NTS_AIEventEndEventUpdate _ReadNTS_AIEventEndEventUpdate_None(NetworkReader reader)
		{
			NTS_AIEventEndEventUpdate value = new NTS_AIEventEndEventUpdate();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.IsInvalid = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDRequest = (int)reader.ReadPackedUInt32();
			value.IsStartTestPhase = reader.ReadBoolean();
			value.IsFinishTestPhase = reader.ReadBoolean();
			value.IsResetDefendEvent = reader.ReadBoolean();
			value.IsLaunch = reader.ReadBoolean();
			value.IsCompleted = reader.ReadBoolean();
			value.State = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// Starts like the end event update but has only two flags before State. A stream from one
		/// cannot be read with the other's reader.
		/// </summary>
		public static void _WriteNTS_AIEventDemoEndEventUpdate_None(NetworkWriter writer, NTS_AIEventDemoEndEventUpdate value)
		{
			writer.WritePackedUInt64((ulong)value.TimeStamp);
			writer.WritePackedUInt32((uint)value.IsInvalid);
			writer.WritePackedUInt32((uint)value.AIPlayerIDRequest);
			writer.Write(value.IsStartTestPhase);
			writer.Write(value.IsFinishTestPhase);
			writer.WritePackedUInt32((uint)value.State);
		}

		/// <summary>
		/// Reads the two test-phase flags, then State, matching the shorter writer.
		/// </summary>
		public static NTS_AIEventDemoEndEventUpdate _ReadNTS_AIEventDemoEndEventUpdate_None(NetworkReader reader)
		{
			NTS_AIEventDemoEndEventUpdate value = new NTS_AIEventDemoEndEventUpdate();
			value.TimeStamp = (long)reader.ReadPackedUInt64();
			value.IsInvalid = (int)reader.ReadPackedUInt32();
			value.AIPlayerIDRequest = (int)reader.ReadPackedUInt32();
			value.IsStartTestPhase = reader.ReadBoolean();
			value.IsFinishTestPhase = reader.ReadBoolean();
			value.State = (int)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// Two packed values: the event ID and a type byte widened to uint.
		/// </summary>
		public static void _WriteNTS_AIEventOwnerTypeAction_None(NetworkWriter writer, NTS_AIEventOwnerTypeAction value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.WritePackedUInt32((uint)value.Type);
		}

		/// <summary>
		/// Narrows Type back to byte.
		/// </summary>
		public static NTS_AIEventOwnerTypeAction _ReadNTS_AIEventOwnerTypeAction_None(NetworkReader reader)
		{
			NTS_AIEventOwnerTypeAction value = new NTS_AIEventOwnerTypeAction();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.Type = (byte)reader.ReadPackedUInt32();
			return value;
		}

		/// <summary>
		/// A packed event ID followed by a single flag byte.
		/// </summary>
		public static void _WriteNTS_AIEventOwnerSeenAction_None(NetworkWriter writer, NTS_AIEventOwnerSeenAction value)
		{
			writer.WritePackedUInt32((uint)value.EventID);
			writer.Write(value.IsSeen);
		}

		/// <summary>
		/// Reads the event ID, then the seen flag.
		/// </summary>
		public static NTS_AIEventOwnerSeenAction _ReadNTS_AIEventOwnerSeenAction_None(NetworkReader reader)
		{
			NTS_AIEventOwnerSeenAction value = new NTS_AIEventOwnerSeenAction();
			value.EventID = (int)reader.ReadPackedUInt32();
			value.IsSeen = reader.ReadBoolean();
			return value;
		}

		/// <summary>
		/// Same layout as the other item-array writers: a ushort count, then three packed values
		/// per entry, with null written as 0. A stream written here can therefore be read with
		/// _ReadArrayNTS_ItemCountInfoQuality_None.
		/// </summary>
		public static void WriteItemCountInfoQualityArray(NetworkWriter writer, NTS_ItemCountInfoQuality[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}

			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = (ushort)0; i < value.Length; i = (ushort)(i + 1))
			{
				_WriteNTS_ItemCountInfoQuality_None(writer, value[i]);
			}
		}
	}
}
