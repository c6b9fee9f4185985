/*
 * Converts network message structs to and from UNET NetworkWriter and NetworkReader streams by
 * visiting each struct's fields in a fixed order. Each message has a _Write method that emits its
 * fields and a _Read method that builds a new struct from the same bytes. The two must list the
 * fields in the same order with the same encodings, or every field after the first mismatch is
 * misread. Integers use packed variable-length encoding, while booleans, floats and strings use
 * the plain overloads. Arrays carry a two-byte UInt16 count, and composite messages nest these
 * helpers, such as the move-info block inside a build message.
 */
using System;

namespace Unity
{
    public partial class GeneratedNetworkCode
    {
        /// <summary>
        /// Reads timestamp, controller ID and attack state in that order. The packed UInt64 is cast
        /// back to long, so a timestamp written from a negative long returns unchanged. AttackState
        /// keeps only the low 8 bits of its packed value, so only 0 to 255 survive.
        /// </summary>
        public static NTS_AINpcGroupAttackStateUpdate _ReadNTS_AINpcGroupAttackStateUpdate_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AINpcGroupAttackStateUpdate()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIConrollerID = (int)reader.ReadPackedUInt32(),
                AttackState = (byte)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Emits four packed integers in the order that _ReadNTS_AIControllersEvolveUpdate_None
        /// reads them. Casting an int to UInt32 keeps its bits, so a Seed of -1 is written as
        /// 4294967295 and cast back to -1 on read. Negative values take more packed bytes than
        /// small positive ones.
        /// </summary>
        public static void _WriteNTS_AIControllersEvolveUpdate_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIControllersEvolveUpdate value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.AIConrollerID);
            writer.WritePackedUInt32((System.UInt32)value.Seed);
            writer.WritePackedUInt32((System.UInt32)value.AIInfoIndex);
        }
        /// <summary>
        /// Mirrors _WriteNTS_AIControllersEvolveUpdate_None field for field. Each (int) cast
        /// reverses the writer's (UInt32) cast, so any int, negative ones included, arrives as it
        /// was sent.
        /// </summary>
        public static NTS_AIControllersEvolveUpdate _ReadNTS_AIControllersEvolveUpdate_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIControllersEvolveUpdate()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIConrollerID = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Writes an int array as a UInt16 count followed by one packed value per element. A null
        /// array and an empty array produce the same two bytes, so the receiving side cannot tell
        /// them apart.
        /// </summary>
        public static void _WriteArrayInt32_SlotsSelected(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            // Writing a zero count here, rather than skipping the field, keeps the stream aligned:
            // the reader always consumes a count at this position, whether or not any elements
            // follow.
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            // The count goes out as a fixed two-byte UInt16, not packed. The array readers in this
            // class consume it with ReadUInt16 before they loop.
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            // Elements use the same packed encoding as scalar int fields, so small non-negative
            // IDs are cheaper than large or negative ones.
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((System.UInt32)value[i]);
            }
        }
        /// <summary>
        /// The field order here is the wire contract with _ReadNTS_AIRadioMessageUpdate_None.
        /// SlotsSelected sits in the middle as a counted array, so the reader must consume the
        /// whole array before it reaches TimeSteps.
        /// </summary>
        public static void _WriteNTS_AIRadioMessageUpdate_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIRadioMessageUpdate value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.AIPlayerIDRequest);
            // The two flags use the boolean overload, paired with ReadBoolean on the read side,
            // rather than packed integers.
            writer.Write(value.IsRemove);
            writer.Write(value.IsSetCalled);
            writer.WritePackedUInt32((System.UInt32)value.Type);
            writer.WritePackedUInt32((System.UInt32)value.ID);
            // Key is written with the string overload and read back by ReadString at the same
            // position.
            writer.Write(value.Key);
            writer.WritePackedUInt32((System.UInt32)value.FactionIndex);
            // Uses the same count-then-packed layout as every other int-array writer, which lets
            // the shared _ReadArrayInt32_None decode it.
            GeneratedNetworkCode._WriteArrayInt32_SlotsSelected(writer, value.SlotsSelected);
            writer.WritePackedUInt32((System.UInt32)value.TimeSteps);
            writer.WritePackedUInt32((System.UInt32)value.NpcsCountOnCall);
            // FactionInfluence is paired with ReadSingle in the reader, so both sides treat it as
            // a 32-bit float.
            writer.Write(value.FactionInfluence);
            writer.WritePackedUInt32((System.UInt32)value.IsInvalid);
        }
        /// <summary>
        /// Type is narrowed with (byte) after the packed read, so only values 0 to 255 round-trip.
        /// SlotsSelected comes back through the shared int-array reader, because its bytes match
        /// that reader's layout.
        /// </summary>
        public static NTS_AIRadioMessageUpdate _ReadNTS_AIRadioMessageUpdate_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIRadioMessageUpdate()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDRequest = (int)reader.ReadPackedUInt32(),
                IsRemove = reader.ReadBoolean(),
                IsSetCalled = reader.ReadBoolean(),
                Type = (byte)reader.ReadPackedUInt32(),
                ID = (int)reader.ReadPackedUInt32(),
                Key = reader.ReadString(),
                FactionIndex = (int)reader.ReadPackedUInt32(),
                SlotsSelected = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                TimeSteps = (int)reader.ReadPackedUInt32(),
                NpcsCountOnCall = (int)reader.ReadPackedUInt32(),
                FactionInfluence = reader.ReadSingle(),
                IsInvalid = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Produces the same bytes as _WriteArrayInt32_SlotsSelected. Only the method is separate,
        /// and _ReadArrayInt32_None reads this field back.
        /// </summary>
        public static void _WriteArrayInt32_NTIdentityIds(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((System.UInt32)value[i]);
            }
        }
        /// <summary>
        /// The finished-spawn message is just one counted int array, so a null or empty
        /// NTIdentityIds sends only the two-byte zero count.
        /// </summary>
        public static void _WriteNTS_AISpawnCreaturesFinished_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnCreaturesFinished value)
        {
            GeneratedNetworkCode._WriteArrayInt32_NTIdentityIds(writer, value.NTIdentityIds);
        }
        /// <summary>
        /// Reads the single array with the shared int-array reader, matching
        /// _WriteArrayInt32_NTIdentityIds.
        /// </summary>
        public static NTS_AISpawnCreaturesFinished _ReadNTS_AISpawnCreaturesFinished_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnCreaturesFinished()
            {
                NTIdentityIds = GeneratedNetworkCode._ReadArrayInt32_None(reader),
            };
        }
        /// <summary>
        /// Same count-then-packed layout as the other int-array writers. The build message reads
        /// this field back with _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_NTIdentidyIDsPre(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((System.UInt32)value[i]);
            }
        }
        /// <summary>
        /// Writes ID then OwnerID as packed ints, the order _ReadNTS_NTIdentity_None expects.
        /// </summary>
        public static void _WriteNTS_NTIdentity_None(UnityEngine.Networking.NetworkWriter writer, NTS_NTIdentity value)
        {
            writer.WritePackedUInt32((System.UInt32)value.ID);
            writer.WritePackedUInt32((System.UInt32)value.OwnerID);
        }
        /// <summary>
        /// Writes the count, then each identity's two packed ints inline with no per-element
        /// length. The reader finds where element i ends only by decoding it fully.
        /// </summary>
        public static void _WriteArrayNTS_NTIdentity_None(UnityEngine.Networking.NetworkWriter writer, NTS_NTIdentity[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                // Each element goes through the single-identity writer, so changing that writer
                // changes every element of this array.
                GeneratedNetworkCode._WriteNTS_NTIdentity_None(writer, value[i]);
            }
        }
        /// <summary>
        /// Writes IDs0 for the move-info block in the same layout that _ReadArrayInt32_None
        /// consumes.
        /// </summary>
        public static void _WriteArrayInt32_IDs0(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((System.UInt32)value[i]);
            }
        }
        /// <summary>
        /// Writes a count, then each element with the string overload. _ReadArrayString_None reads
        /// the same count and calls ReadString that many times.
        /// </summary>
        public static void _WriteArrayString_None(UnityEngine.Networking.NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }
        /// <summary>
        /// Writes a count, then one boolean per element. _ReadArrayBoolean_None reverses this, and
        /// it is also used for the IsOn field.
        /// </summary>
        public static void _WriteArrayBoolean_None(UnityEngine.Networking.NetworkWriter writer, bool[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }
        /// <summary>
        /// Fuel info is two packed ints, read back in the same order by
        /// _ReadNTS_MoveFuelInfo_NTS_MoveBuildComponentInfo.
        /// </summary>
        public static void _WriteNTS_MoveFuelInfo_NTS_MoveBuildComponentInfo(UnityEngine.Networking.NetworkWriter writer, NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo value)
        {
            writer.WritePackedUInt32((System.UInt32)value.CurrentMaxFillCount);
            writer.WritePackedUInt32((System.UInt32)value.CurrentRefuelLimitCount);
        }
        /// <summary>
        /// Writes a counted array of fuel infos. Each element has a fixed two-field shape, so the
        /// reader loops exactly count times.
        /// </summary>
        public static void _WriteArrayNTS_MoveFuelInfo_None(UnityEngine.Networking.NetworkWriter writer, NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                GeneratedNetworkCode._WriteNTS_MoveFuelInfo_NTS_MoveBuildComponentInfo(writer, value[i]);
            }
        }
        /// <summary>
        /// Both components go out as packed UInt32. _ReadVector2Byte_None narrows each back to
        /// byte, so only 0 to 255 are kept.
        /// </summary>
        public static void _WriteVector2Byte_None(UnityEngine.Networking.NetworkWriter writer, Vector2Byte value)
        {
            writer.WritePackedUInt32((System.UInt32)value.x);
            writer.WritePackedUInt32((System.UInt32)value.y);
        }
        /// <summary>
        /// Writes ItemID then Type. The reader narrows Type to byte, so only its low 8 bits
        /// survive.
        /// </summary>
        public static void _WriteCraftItemInfo_CraftInfo(UnityEngine.Networking.NetworkWriter writer, CraftInfo.CraftItemInfo value)
        {
            writer.WritePackedUInt32((System.UInt32)value.ItemID);
            writer.WritePackedUInt32((System.UInt32)value.Type);
        }
        public static void _WriteArrayCraftItemInfo_None(UnityEngine.Networking.NetworkWriter writer, CraftInfo.CraftItemInfo[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                GeneratedNetworkCode._WriteCraftItemInfo_CraftInfo(writer, value[i]);
            }
        }
        /// <summary>
        /// Writes the craft info's scalar fields, then the nested QualityRange, then the counted
        /// ItemInfos array. Because ItemInfos is variable-length, each craft info's byte size
        /// depends on its item count. The array writer relies on each element being fully emitted
        /// before the next one starts.
        /// </summary>
        public static void _WriteNTS_MoveCraftInfo_NTS_MoveBuildComponentInfo(UnityEngine.Networking.NetworkWriter writer, NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo value)
        {
            writer.WritePackedUInt32((System.UInt32)value.CraftJobID);
            writer.WritePackedUInt32((System.UInt32)value.CraftItemID);
            writer.WritePackedUInt32((System.UInt32)value.Count);
            writer.Write(value.IsInfinity);
            writer.WritePackedUInt32((System.UInt32)value.CraftType);
            // QualityRange is written inline as two packed values with no marker. The reader reads
            // it at exactly this point, after CraftType.
            GeneratedNetworkCode._WriteVector2Byte_None(writer, value.QualityRange);
            // ItemInfos is the last field of the record, so its count and elements end the craft
            // info on the wire.
            GeneratedNetworkCode._WriteArrayCraftItemInfo_None(writer, value.ItemInfos);
        }
        /// <summary>
        /// Writes the count, then each craft info in full, including its nested item array. The
        /// reader decodes them one after another with no per-element length.
        /// </summary>
        public static void _WriteArrayNTS_MoveCraftInfo_None(UnityEngine.Networking.NetworkWriter writer, NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                GeneratedNetworkCode._WriteNTS_MoveCraftInfo_NTS_MoveBuildComponentInfo(writer, value[i]);
            }
        }
        /// <summary>
        /// Writes Priority as a packed int followed by IsForbidden as a boolean.
        /// </summary>
        public static void _WriteNTS_MovePriorityInfo_NTS_MoveBuildComponentInfo(UnityEngine.Networking.NetworkWriter writer, NTS_MoveBuildComponentInfo.NTS_MovePriorityInfo value)
        {
            writer.WritePackedUInt32((System.UInt32)value.Priority);
            writer.Write(value.IsForbidden);
        }
        /// <summary>
        /// Writes Type, then three counted primitive arrays, then two counted struct arrays, then
        /// one priority record. Example: with every array null, the output is the packed Type, five
        /// two-byte zero counts, and the priority record's packed int and boolean.
        /// </summary>
        public static void _WriteNTS_MoveBuildComponentInfo_None(UnityEngine.Networking.NetworkWriter writer, NTS_MoveBuildComponentInfo value)
        {
            writer.WritePackedUInt32((System.UInt32)value.Type);
            GeneratedNetworkCode._WriteArrayInt32_IDs0(writer, value.IDs0);
            GeneratedNetworkCode._WriteArrayString_None(writer, value.Strings0);
            GeneratedNetworkCode._WriteArrayBoolean_None(writer, value.Bools0);
            GeneratedNetworkCode._WriteArrayNTS_MoveFuelInfo_None(writer, value.NTS_MoveFuelInfos);
            GeneratedNetworkCode._WriteArrayNTS_MoveCraftInfo_None(writer, value.NTS_MoveCraftInfos);
            // Despite the plural field name, this is a single record with no count.
            // _ReadNTS_MoveBuildComponentInfo_None reads exactly one back.
            GeneratedNetworkCode._WriteNTS_MovePriorityInfo_NTS_MoveBuildComponentInfo(writer, value.NTS_MovePriorityInfos);
        }
        /// <summary>
        /// Writes timestamp, type, init ID, the pre-ID array, the identity array, the skill-sync
        /// block, the power-state block and the move-info block, in the order
        /// _ReadNTS_BuildBuildComponent_None reads them. The nested blocks are written inline, so
        /// any size change in one shifts every field after it.
        /// </summary>
        public static void _WriteNTS_BuildBuildComponent_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildBuildComponent value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.Type);
            // NTIdentiyIDInitCLIENT is a single packed int between Type and the pre-ID array, and
            // the reader expects it there.
            writer.WritePackedUInt32((System.UInt32)value.NTIdentiyIDInitCLIENT);
            GeneratedNetworkCode._WriteArrayInt32_NTIdentidyIDsPre(writer, value.NTIdentidyIDsPre);
            GeneratedNetworkCode._WriteArrayNTS_NTIdentity_None(writer, value.NTS_NTIdentities);
            GeneratedNetworkCode._WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
            GeneratedNetworkCode._WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
            GeneratedNetworkCode._WriteNTS_MoveBuildComponentInfo_None(writer, value.NTS_MoveBuildComponentInfo);
        }
        /// <summary>
        /// Reads ID then OwnerID, reversing the int-to-UInt32 casts from the writer.
        /// </summary>
        public static NTS_NTIdentity _ReadNTS_NTIdentity_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_NTIdentity()
            {
                ID = (int)reader.ReadPackedUInt32(),
                OwnerID = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// The count is read as UInt16 and widened to int, so count is always between 0 and 65535
        /// and never negative.
        /// </summary>
        public static NTS_NTIdentity[] _ReadArrayNTS_NTIdentity_None(UnityEngine.Networking.NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            // A zero count returns a new zero-length array rather than null, so callers can
            // iterate without a null check. A null array on the sending side arrives here as
            // empty.
            if (count == 0)
            {
                return new NTS_NTIdentity[0];
            }
            NTS_NTIdentity[] value = new NTS_NTIdentity[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = GeneratedNetworkCode._ReadNTS_NTIdentity_None(reader);
            }
            return value;
        }
        /// <summary>
        /// Mirrors _WriteArrayString_None. A count of 0 returns an empty array; otherwise exactly
        /// count strings are read in order.
        /// </summary>
        public static string[] _ReadArrayString_None(UnityEngine.Networking.NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new string[0];
            }
            string[] value = new string[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = reader.ReadString();
            }
            return value;
        }
        /// <summary>
        /// Reads booleans for both _WriteArrayBoolean_None and _WriteArrayBoolean_IsOn, which write
        /// the same bytes.
        /// </summary>
        public static bool[] _ReadArrayBoolean_None(UnityEngine.Networking.NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new bool[0];
            }
            bool[] value = new bool[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = reader.ReadBoolean();
            }
            return value;
        }
        /// <summary>
        /// Reads the two fuel counts in the order _WriteNTS_MoveFuelInfo_NTS_MoveBuildComponentInfo
        /// wrote them.
        /// </summary>
        public static NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo _ReadNTS_MoveFuelInfo_NTS_MoveBuildComponentInfo(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo()
            {
                CurrentMaxFillCount = (int)reader.ReadPackedUInt32(),
                CurrentRefuelLimitCount = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Reads a UInt16 count and then that many fuel infos. Zero gives an empty array.
        /// </summary>
        public static NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo[] _ReadArrayNTS_MoveFuelInfo_None(UnityEngine.Networking.NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo[0];
            }
            NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo[] value = new NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = GeneratedNetworkCode._ReadNTS_MoveFuelInfo_NTS_MoveBuildComponentInfo(reader);
            }
            return value;
        }
        /// <summary>
        /// Narrows each packed value to byte. A written 300 would come back as 44 (300 minus 256),
        /// so only 0 to 255 round-trip.
        /// </summary>
        public static Vector2Byte _ReadVector2Byte_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new Vector2Byte()
            {
                x = (byte)reader.ReadPackedUInt32(),
                y = (byte)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Reads ItemID as int and Type narrowed to byte, matching _WriteCraftItemInfo_CraftInfo.
        /// </summary>
        public static CraftInfo.CraftItemInfo _ReadCraftItemInfo_CraftInfo(UnityEngine.Networking.NetworkReader reader)
        {
            return new CraftInfo.CraftItemInfo()
            {
                ItemID = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Reads the item array for both _WriteArrayCraftItemInfo_None and
        /// _WriteArrayCraftItemInfo_Items, since both write a count followed by item records.
        /// </summary>
        public static CraftInfo.CraftItemInfo[] _ReadArrayCraftItemInfo_None(UnityEngine.Networking.NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new CraftInfo.CraftItemInfo[0];
            }
            CraftInfo.CraftItemInfo[] value = new CraftInfo.CraftItemInfo[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = GeneratedNetworkCode._ReadCraftItemInfo_CraftInfo(reader);
            }
            return value;
        }
        /// <summary>
        /// The initializer runs top to bottom, so QualityRange and then ItemInfos are read after
        /// the scalars, matching the writer's order.
        /// </summary>
        public static NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo _ReadNTS_MoveCraftInfo_NTS_MoveBuildComponentInfo(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo()
            {
                CraftJobID = (int)reader.ReadPackedUInt32(),
                CraftItemID = (int)reader.ReadPackedUInt32(),
                Count = (int)reader.ReadPackedUInt32(),
                IsInfinity = reader.ReadBoolean(),
                CraftType = (int)reader.ReadPackedUInt32(),
                QualityRange = GeneratedNetworkCode._ReadVector2Byte_None(reader),
                ItemInfos = GeneratedNetworkCode._ReadArrayCraftItemInfo_None(reader),
            };
        }
        /// <summary>
        /// Reads count craft infos, each consuming its own nested item array before the next one
        /// begins.
        /// </summary>
        public static NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo[] _ReadArrayNTS_MoveCraftInfo_None(UnityEngine.Networking.NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo[0];
            }
            NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo[] value = new NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = GeneratedNetworkCode._ReadNTS_MoveCraftInfo_NTS_MoveBuildComponentInfo(reader);
            }
            return value;
        }
        /// <summary>
        /// Reads Priority then IsForbidden, one record with no count.
        /// </summary>
        public static NTS_MoveBuildComponentInfo.NTS_MovePriorityInfo _ReadNTS_MovePriorityInfo_NTS_MoveBuildComponentInfo(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_MoveBuildComponentInfo.NTS_MovePriorityInfo()
            {
                Priority = (int)reader.ReadPackedUInt32(),
                IsForbidden = reader.ReadBoolean(),
            };
        }
        /// <summary>
        /// Consumes the move-info fields in exactly the writer's sequence. Empty arrays come back
        /// as zero-length arrays where the readers shown here handle them.
        /// </summary>
        public static NTS_MoveBuildComponentInfo _ReadNTS_MoveBuildComponentInfo_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_MoveBuildComponentInfo()
            {
                Type = (byte)reader.ReadPackedUInt32(),
                IDs0 = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                Strings0 = GeneratedNetworkCode._ReadArrayString_None(reader),
                Bools0 = GeneratedNetworkCode._ReadArrayBoolean_None(reader),
                NTS_MoveFuelInfos = GeneratedNetworkCode._ReadArrayNTS_MoveFuelInfo_None(reader),
                NTS_MoveCraftInfos = GeneratedNetworkCode._ReadArrayNTS_MoveCraftInfo_None(reader),
                NTS_MovePriorityInfos = GeneratedNetworkCode._ReadNTS_MovePriorityInfo_NTS_MoveBuildComponentInfo(reader),
            };
        }
        /// <summary>
        /// Reads the build message in the writer's order. The pre-ID array uses the shared
        /// int-array reader, and the nested skill, power and move blocks are decoded inline by
        /// their own readers.
        /// </summary>
        public static NTS_BuildBuildComponent _ReadNTS_BuildBuildComponent_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildBuildComponent()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                NTIdentidyIDsPre = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                NTS_NTIdentities = GeneratedNetworkCode._ReadArrayNTS_NTIdentity_None(reader),
                NTS_NpcSkillSyncInfo = GeneratedNetworkCode._ReadNTS_NpcSkillSyncInfo_None(reader),
                NTS_PowerSystemStateChanges = GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader),
                NTS_MoveBuildComponentInfo = GeneratedNetworkCode._ReadNTS_MoveBuildComponentInfo_None(reader),
            };
        }
        /// <summary>
        /// Uses the same layout as the other int-array writers, so the fail message's reader can
        /// use _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_FailNTIdentidyIDsPre(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((System.UInt32)value[i]);
            }
        }
        /// <summary>
        /// The fail message carries only timestamp, type, pre-IDs and skill sync. It has no init
        /// ID, identity list, power changes or move info, so it is shorter than the build message.
        /// </summary>
        public static void _WriteNTS_BuildBuildComponentFail_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildBuildComponentFail value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.Type);
            GeneratedNetworkCode._WriteArrayInt32_FailNTIdentidyIDsPre(writer, value.NTIdentidyIDsPre);
            GeneratedNetworkCode._WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }
        /// <summary>
        /// Reads the four fail fields in the writer's order. Type keeps only its low 8 bits.
        /// </summary>
        public static NTS_BuildBuildComponentFail _ReadNTS_BuildBuildComponentFail_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildBuildComponentFail()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdentidyIDsPre = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                NTS_NpcSkillSyncInfo = GeneratedNetworkCode._ReadNTS_NpcSkillSyncInfo_None(reader),
            };
        }
        /// <summary>
        /// Writes timestamp, the target identity ID, then the skill-sync block.
        /// </summary>
        public static void _WriteNTS_RepairBuildComponent_None(UnityEngine.Networking.NetworkWriter writer, NTS_RepairBuildComponent value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentidyID);
            GeneratedNetworkCode._WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }
        /// <summary>
        /// Reverses _WriteNTS_RepairBuildComponent_None, with the skill block decoded last.
        /// </summary>
        public static NTS_RepairBuildComponent _ReadNTS_RepairBuildComponent_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_RepairBuildComponent()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentidyID = (int)reader.ReadPackedUInt32(),
                NTS_NpcSkillSyncInfo = GeneratedNetworkCode._ReadNTS_NpcSkillSyncInfo_None(reader),
            };
        }
        /// <summary>
        /// The clean message is just a timestamp and one identity ID.
        /// </summary>
        public static void _WriteNTS_CleanBuildComponent_None(UnityEngine.Networking.NetworkWriter writer, NTS_CleanBuildComponent value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentidyID);
        }
        public static NTS_CleanBuildComponent _ReadNTS_CleanBuildComponent_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_CleanBuildComponent()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentidyID = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Writes the two status values with the plain overload, paired with ReadSingle in the
        /// reader, then four packed ints. Three of those are narrowed to byte on read.
        /// </summary>
        public static void _WriteStatusX_ItemUnitResource(UnityEngine.Networking.NetworkWriter writer, ItemUnitResource.StatusX value)
        {
            writer.Write(value.StatusDecay);
            writer.Write(value.Status2);
            writer.WritePackedUInt32((System.UInt32)value.TransportType);
            writer.WritePackedUInt32((System.UInt32)value.Quality);
            writer.WritePackedUInt32((System.UInt32)value.RelatedControllerType);
            writer.WritePackedUInt32((System.UInt32)value.RelatedControllerTypeID);
        }
        /// <summary>
        /// Writes ItemID and Count, the nested StatusX inline, then ReferencedObjectID. The reader
        /// expects the status block between Count and ReferencedObjectID.
        /// </summary>
        public static void _WriteNTS_ItemUnitResource_None(UnityEngine.Networking.NetworkWriter writer, NTS_ItemUnitResource value)
        {
            writer.WritePackedUInt32((System.UInt32)value.ItemID);
            writer.WritePackedUInt32((System.UInt32)value.Count);
            GeneratedNetworkCode._WriteStatusX_ItemUnitResource(writer, value.Status);
            writer.WritePackedUInt32((System.UInt32)value.ReferencedObjectID);
        }
        /// <summary>
        /// SlotIndex comes after the whole nested item resource, and the reader narrows it to byte.
        /// </summary>
        public static void _WriteNTS_BuildComponentBCIBAddItem_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentBCIBAddItem value)
        {
            writer.WritePackedUInt32((System.UInt32)value.Type);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentityID);
            GeneratedNetworkCode._WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnit);
            writer.WritePackedUInt32((System.UInt32)value.SlotIndex);
        }
        /// <summary>
        /// Writes a count, then each add-item record in full, including its nested item resource
        /// and status.
        /// </summary>
        public static void _WriteArrayNTS_BuildComponentBCIBAddItem_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentBCIBAddItem[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                GeneratedNetworkCode._WriteNTS_BuildComponentBCIBAddItem_None(writer, value[i]);
            }
        }
        /// <summary>
        /// Writes Type, then the counted add-item array.
        /// </summary>
        public static void _WriteNTS_BuildComponentBCIBAddItems_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentBCIBAddItems value)
        {
            writer.WritePackedUInt32((System.UInt32)value.Type);
            GeneratedNetworkCode._WriteArrayNTS_BuildComponentBCIBAddItem_None(writer, value.NTS_BuildComponentBCIBAddItem);
        }
        /// <summary>
        /// Reads two floats and then four packed ints. TransportType, Quality and
        /// RelatedControllerType are narrowed to byte, and RelatedControllerTypeID stays int.
        /// </summary>
        public static ItemUnitResource.StatusX _ReadStatusX_ItemUnitResource(UnityEngine.Networking.NetworkReader reader)
        {
            return new ItemUnitResource.StatusX()
            {
                StatusDecay = reader.ReadSingle(),
                Status2 = reader.ReadSingle(),
                TransportType = (byte)reader.ReadPackedUInt32(),
                Quality = (byte)reader.ReadPackedUInt32(),
                RelatedControllerType = (byte)reader.ReadPackedUInt32(),
                RelatedControllerTypeID = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Reads in the writer's order, with the nested status decoded between Count and
        /// ReferencedObjectID.
        /// </summary>
        public static NTS_ItemUnitResource _ReadNTS_ItemUnitResource_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_ItemUnitResource()
            {
                ItemID = (int)reader.ReadPackedUInt32(),
                Count = (int)reader.ReadPackedUInt32(),
                Status = GeneratedNetworkCode._ReadStatusX_ItemUnitResource(reader),
                ReferencedObjectID = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Reverses _WriteNTS_BuildComponentBCIBAddItem_None. Type and SlotIndex keep only their
        /// low 8 bits.
        /// </summary>
        public static NTS_BuildComponentBCIBAddItem _ReadNTS_BuildComponentBCIBAddItem_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildComponentBCIBAddItem()
            {
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdentityID = (int)reader.ReadPackedUInt32(),
                NTS_ItemUnit = GeneratedNetworkCode._ReadNTS_ItemUnitResource_None(reader),
                SlotIndex = (byte)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Reads a UInt16 count, then that many add-item records. Zero gives an empty array.
        /// </summary>
        public static NTS_BuildComponentBCIBAddItem[] _ReadArrayNTS_BuildComponentBCIBAddItem_None(UnityEngine.Networking.NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new NTS_BuildComponentBCIBAddItem[0];
            }
            NTS_BuildComponentBCIBAddItem[] value = new NTS_BuildComponentBCIBAddItem[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = GeneratedNetworkCode._ReadNTS_BuildComponentBCIBAddItem_None(reader);
            }
            return value;
        }
        /// <summary>
        /// Reads Type, then the add-item array, matching _WriteNTS_BuildComponentBCIBAddItems_None.
        /// </summary>
        public static NTS_BuildComponentBCIBAddItems _ReadNTS_BuildComponentBCIBAddItems_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildComponentBCIBAddItems()
            {
                Type = (byte)reader.ReadPackedUInt32(),
                NTS_BuildComponentBCIBAddItem = GeneratedNetworkCode._ReadArrayNTS_BuildComponentBCIBAddItem_None(reader),
            };
        }
        /// <summary>
        /// Writes timestamp, component ID, Value, Index, then the power-state block inline at the
        /// end.
        /// </summary>
        public static void _WriteNTS_BuildComponentRefuel_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentRefuel value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentityIDBuildComponent);
            // Value is paired with ReadSingle in _ReadNTS_BuildComponentRefuel_None.
            writer.Write(value.Value);
            writer.WritePackedUInt32((System.UInt32)value.Index);
            GeneratedNetworkCode._WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
        }
        /// <summary>
        /// Reads the refuel fields in the writer's order, with the power-state block decoded last.
        /// </summary>
        public static NTS_BuildComponentRefuel _ReadNTS_BuildComponentRefuel_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildComponentRefuel()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
                Value = reader.ReadSingle(),
                Index = (int)reader.ReadPackedUInt32(),
                NTS_PowerSystemStateChanges = GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader),
            };
        }
        /// <summary>
        /// Writes timestamp, component ID and slot Index, then the full item resource and the
        /// IsClear flag.
        /// </summary>
        public static void _WriteNTS_BuildComponentFuelRod_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentFuelRod value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((System.UInt32)value.Index);
            GeneratedNetworkCode._WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnitResource);
            // IsClear is the final boolean and is read last by
            // _ReadNTS_BuildComponentFuelRod_None.
            writer.Write(value.IsClear);
        }
        public static NTS_BuildComponentFuelRod _ReadNTS_BuildComponentFuelRod_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildComponentFuelRod()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
                Index = (int)reader.ReadPackedUInt32(),
                NTS_ItemUnitResource = GeneratedNetworkCode._ReadNTS_ItemUnitResource_None(reader),
                IsClear = reader.ReadBoolean(),
            };
        }
        /// <summary>
        /// Writes the same bytes as _WriteArrayBoolean_None, which is why _ReadArrayBoolean_None
        /// reads IsOn back.
        /// </summary>
        public static void _WriteArrayBoolean_IsOn(UnityEngine.Networking.NetworkWriter writer, bool[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }
        /// <summary>
        /// The counted IsOn array sits between the component ID and the power-state block, so its
        /// length decides where that block starts.
        /// </summary>
        public static void _WriteNTS_BuildComponentSetPowerOnOff_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentSetPowerOnOff value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentityIDBuildComponent);
            GeneratedNetworkCode._WriteArrayBoolean_IsOn(writer, value.IsOn);
            GeneratedNetworkCode._WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
        }
        /// <summary>
        /// Reads IsOn with the shared boolean-array reader, then the power-state block.
        /// </summary>
        public static NTS_BuildComponentSetPowerOnOff _ReadNTS_BuildComponentSetPowerOnOff_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildComponentSetPowerOnOff()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
                IsOn = GeneratedNetworkCode._ReadArrayBoolean_None(reader),
                NTS_PowerSystemStateChanges = GeneratedNetworkCode._ReadNTS_PowerSystemStateChanges_None(reader),
            };
        }
        /// <summary>
        /// Writes timestamp and component ID, then Value as a boolean and Time with the plain
        /// overload. The reader takes these as ReadBoolean and ReadSingle.
        /// </summary>
        public static void _WriteNTS_BuildComponentBCMSetOverPowered_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentBCMSetOverPowered value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentityIDBuildComponent);
            writer.Write(value.Value);
            writer.Write(value.Time);
        }
        /// <summary>
        /// Reads the overpowered fields in the writer's order. Time comes back through ReadSingle.
        /// </summary>
        public static NTS_BuildComponentBCMSetOverPowered _ReadNTS_BuildComponentBCMSetOverPowered_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildComponentBCMSetOverPowered()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
                Value = reader.ReadBoolean(),
                Time = reader.ReadSingle(),
            };
        }
        /// <summary>
        /// Writes three values: timestamp, component ID and the slot index as a packed int.
        /// </summary>
        public static void _WriteNTS_BuildComponentBCMProduceLoot_None(UnityEngine.Networking.NetworkWriter writer, NTS_BuildComponentBCMProduceLoot value)
        {
            writer.WritePackedUInt64((System.UInt64)value.TimeStamp);
            writer.WritePackedUInt32((System.UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((System.UInt32)value.SlotIndex);
        }
        /// <summary>
        /// Reads the three loot fields back. SlotIndex stays int here, unlike the byte-narrowed
        /// SlotIndex in the add-item record.
        /// </summary>
        public static NTS_BuildComponentBCMProduceLoot _ReadNTS_BuildComponentBCMProduceLoot_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_BuildComponentBCMProduceLoot()
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
                SlotIndex = (int)reader.ReadPackedUInt32(),
            };
        }
        /// <summary>
        /// Writes the same count-then-records layout as _WriteArrayCraftItemInfo_None, so
        /// _ReadArrayCraftItemInfo_None can decode its output.
        /// </summary>
        public static void _WriteArrayCraftItemInfo_Items(UnityEngine.Networking.NetworkWriter writer, CraftInfo.CraftItemInfo[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
                return;
            }
            UInt16 count = (UInt16) value.Length;
            writer.Write(count);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                GeneratedNetworkCode._WriteCraftItemInfo_CraftInfo(writer, value[i]);
            }
        }
    }
}
