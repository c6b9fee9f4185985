/*
 * Turns the AI NPC, prison and taming network messages into bytes for UNET's NetworkWriter and
 * rebuilds them from a NetworkReader. Most message types have a write method and a read method,
 * and the two must touch the same fields in the same order, because nothing on the wire marks
 * where one field ends and the next begins. Integer-like fields go through packed
 * (variable-length) UInt32 or UInt64 calls. Floats, bools and strings use the writer's plain
 * overloads. Each int array is written as a ushort count followed by packed elements, and every
 * reader gets those arrays back through the shared _ReadArrayInt32_None.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    public partial class GeneratedNetworkCode
    {
        /// <summary>
        /// Writes the seven fields of NTS_AISpawnNpc in a fixed order: a packed 64-bit TimeStamp,
        /// then six packed 32-bit values. _ReadNTS_AISpawnNpc_None must read them back in exactly
        /// this order.
        /// </summary>
        public static void _WriteNTS_AISpawnNpc_None(NetworkWriter writer, NTS_AISpawnNpc value)
        {
            // The long is reinterpreted as ulong, so its bits survive the round trip. For example,
            // -5 becomes 18446744073709551611 here, and the reader's (long) cast turns it back
            // into -5.
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerID);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlockStart);
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            // Type is a byte widened to uint for the packed call. The reader narrows it back with
            // a (byte) cast, so a value such as 7 comes back as 7.
            writer.WritePackedUInt32((uint)value.Type);
        }

        /// <summary>
        /// C# object initializers assign their members top to bottom, so the order of these entries
        /// is the order the bytes are consumed. It has to match the write order of
        /// _WriteNTS_AISpawnNpc_None.
        /// </summary>
        public static NTS_AISpawnNpc _ReadNTS_AISpawnNpc_None(NetworkReader reader)
        {
            return new NTS_AISpawnNpc
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerID = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlockStart = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Writes the eleven fields of NTS_AISpawnNpcGroup. All of them are packed 32-bit except
        /// the leading 64-bit TimeStamp.
        /// </summary>
        public static void _WriteNTS_AISpawnNpcGroup_None(NetworkWriter writer, NTS_AISpawnNpcGroup value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            // In this message Type comes third, right after the two player IDs, while in
            // NTS_AISpawnNpc it comes last. Each reader follows the position of its own writer.
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlockStart);
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            writer.WritePackedUInt32((uint)value.ItemCreatureID);
            writer.WritePackedUInt32((uint)value.ItemEventID);
            writer.WritePackedUInt32((uint)value.AIRMType);
        }

        /// <summary>
        /// Mirrors _WriteNTS_AISpawnNpcGroup_None field for field. Type is narrowed back to a byte.
        /// </summary>
        public static NTS_AISpawnNpcGroup _ReadNTS_AISpawnNpcGroup_None(NetworkReader reader)
        {
            return new NTS_AISpawnNpcGroup
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                Type = (byte)(reader.ReadPackedUInt32()),
                Seed = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlockStart = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                ItemCreatureID = (int)reader.ReadPackedUInt32(),
                ItemEventID = (int)reader.ReadPackedUInt32(),
                AIRMType = (int)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Array layout: a ushort element count, then each element as a packed UInt32. This layout
        /// is shared by every array writer in this class.
        /// </summary>
        public static void _WriteArrayInt32_NpcGroupTurnHostile(NetworkWriter writer, int[] value)
        {
            // A null array is written as count 0, so on the wire it cannot be told apart from an
            // empty array.
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            // The count is stored in a ushort, so the array must hold at most 65535 elements for
            // the count to match the elements that follow.
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                // Negative IDs survive through the uint cast. For example, -1 is written as
                // 4294967295 and comes back as -1 once the reader casts it to int.
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Writes four scalars first and the hostile-player array last. The reader decodes the
        /// array after Seed.
        /// </summary>
        public static void _WriteNTS_AINpcGroupTurnHostile_None(NetworkWriter writer, NTS_AINpcGroupTurnHostile value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDNew);
            writer.WritePackedUInt32((uint)value.AIConrollerID);
            writer.WritePackedUInt32((uint)value.Seed);
            _WriteArrayInt32_NpcGroupTurnHostile(writer, value.AIPlayerIDsHostileTo);
        }

        /// <summary>
        /// Reads the array through the shared _ReadArrayInt32_None rather than a message-specific
        /// reader. This works because every array writer here uses the same count-then-elements
        /// layout.
        /// </summary>
        public static NTS_AINpcGroupTurnHostile _ReadNTS_AINpcGroupTurnHostile_None(NetworkReader reader)
        {
            return new NTS_AINpcGroupTurnHostile
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDNew = (int)reader.ReadPackedUInt32(),
                AIConrollerID = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                AIPlayerIDsHostileTo = _ReadArrayInt32_None(reader)
            };
        }

        /// <summary>
        /// Same count-plus-packed-elements layout as the other array writers. It is used for
        /// AIPlayerIDsHostileTo in NTS_AISpawnNpcAttack.
        /// </summary>
        public static void _WriteArrayInt32_SpawnNpcAttack(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Serializes the largest message in this class. It mixes packed integers, a string key, an
        /// embedded NTS_AIIS struct, an int array and a trailing float, all written back to back
        /// with no separators.
        /// </summary>
        public static void _WriteNTS_AISpawnNpcAttack_None(NetworkWriter writer, NTS_AISpawnNpcAttack value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            // PrepareType, AttackType and AttackImmoType are read back with (byte) casts, so only
            // their low 8 bits are kept on decode.
            writer.WritePackedUInt32((uint)value.PrepareType);
            writer.WritePackedUInt32((uint)value.AttackType);
            writer.WritePackedUInt32((uint)value.AttackImmoType);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.EquipmentPoints);
            writer.WritePackedUInt32((uint)value.SiegePoints);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlockStart);
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            writer.WritePackedUInt32((uint)value.ItemCreatureID);
            // The string goes through Write(string), not a packed call. The reader takes it with
            // ReadString at the same position.
            writer.Write(value.AIInfoContainerKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
            // The nested struct's bytes are written inline here, between AIInfoIndex and the
            // array. The reader calls _ReadNTS_AIIS_None at the same point, so a change to that
            // struct's layout shifts everything after it.
            _WriteNTS_AIIS_None(writer, value.NTS_AIIS);
            _WriteArrayInt32_SpawnNpcAttack(writer, value.AIPlayerIDsHostileTo);
            // This float is written unpacked with Write(float) and restored with ReadSingle as the
            // final field.
            writer.Write(value.ObjectiveDestructionMaxPoints);
        }

        /// <summary>
        /// Decodes in the same order as _WriteNTS_AISpawnNpcAttack_None. The nested struct and the
        /// array must be consumed in place before the final float can be read.
        /// </summary>
        public static NTS_AISpawnNpcAttack _ReadNTS_AISpawnNpcAttack_None(NetworkReader reader)
        {
            return new NTS_AISpawnNpcAttack
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                PrepareType = (byte)(reader.ReadPackedUInt32()),
                AttackType = (byte)(reader.ReadPackedUInt32()),
                AttackImmoType = (byte)(reader.ReadPackedUInt32()),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                EquipmentPoints = (int)reader.ReadPackedUInt32(),
                SiegePoints = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlockStart = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                ItemCreatureID = (int)reader.ReadPackedUInt32(),
                AIInfoContainerKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
                NTS_AIIS = _ReadNTS_AIIS_None(reader),
                AIPlayerIDsHostileTo = _ReadArrayInt32_None(reader),
                ObjectiveDestructionMaxPoints = reader.ReadSingle()

            };
        }

        /// <summary>
        /// Three-field update: a packed 64-bit TimeStamp, a packed controller ID, and a raw float
        /// for the destruction points.
        /// </summary>
        public static void _WriteNTS_AINpcAttackUpdate_None(NetworkWriter writer, NTS_AINpcAttackUpdate value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIConrollerID);
            writer.Write(value.CurrentDestruytionPoints);
        }

        /// <summary>
        /// Rebuilds NTS_AINpcAttackUpdate. The float comes last, as in the writer.
        /// </summary>
        public static NTS_AINpcAttackUpdate _ReadNTS_AINpcAttackUpdate_None(NetworkReader reader)
        {
            return new NTS_AINpcAttackUpdate
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIConrollerID = (int)reader.ReadPackedUInt32(),
                CurrentDestruytionPoints = reader.ReadSingle()
            };
        }

        /// <summary>
        /// Same array layout as the other array writers. It is used for the hostile-player list of
        /// the group-to-attack conversion.
        /// </summary>
        public static void _WriteArrayInt32_ConvertNpcGroupToNpcAttack(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// In this message the float ObjectiveDestructionMaxPoints comes before the hostile array.
        /// In NTS_AISpawnNpcAttack the array comes first, so the two layouts cannot share a reader.
        /// </summary>
        public static void _WriteNTS_AIConvertNpcGroupToNpcAttack_None(NetworkWriter writer, NTS_AIConvertNpcGroupToNpcAttack value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIControllerIDNpcGroup);
            writer.WritePackedUInt32((uint)value.PrepareType);
            writer.WritePackedUInt32((uint)value.AttackType);
            writer.WritePackedUInt32((uint)value.AttackImmoType);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTurnTo);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            // Only the target terrain block is sent for a conversion; there is no start block
            // field in this message.
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            writer.Write(value.ObjectiveDestructionMaxPoints);
            _WriteArrayInt32_ConvertNpcGroupToNpcAttack(writer, value.AIPlayerIDsHostileTo);
        }

        /// <summary>
        /// Reads the float before the array, matching the writer's order for this message.
        /// </summary>
        public static NTS_AIConvertNpcGroupToNpcAttack _ReadNTS_AIConvertNpcGroupToNpcAttack_None(NetworkReader reader)
        {
            return new NTS_AIConvertNpcGroupToNpcAttack
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIControllerIDNpcGroup = (int)reader.ReadPackedUInt32(),
                PrepareType = (byte)reader.ReadPackedUInt32(),
                AttackType = (byte)reader.ReadPackedUInt32(),
                AttackImmoType = (byte)reader.ReadPackedUInt32(),
                AIPlayerIDTurnTo = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                ObjectiveDestructionMaxPoints = reader.ReadSingle(),
                AIPlayerIDsHostileTo = _ReadArrayInt32_None(reader)
            };
        }

        /// <summary>
        /// Count-prefixed packed array, used for the NPC identity IDs being reassigned.
        /// </summary>
        public static void _WriteArrayInt32_ReAssignNpcsOwner(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// The NPC array sits in the middle of the message and is followed by two byte-sized
        /// fields. The reader must consume the whole array before it can reach AssignType and
        /// ScheduleType.
        /// </summary>
        public static void _WriteNTS_AIReAssignNpcsOwner_None(NetworkWriter writer, NTS_AIReAssignNpcsOwner value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.NewOwnerID);
            writer.WritePackedUInt32((uint)value.NTIdentityIDAssigner);
            _WriteArrayInt32_ReAssignNpcsOwner(writer, value.NTIdentityIDsNpc);
            // AssignType and ScheduleType are widened to uint here and narrowed back to byte on
            // read.
            writer.WritePackedUInt32((uint)value.AssignType);
            writer.WritePackedUInt32((uint)value.ScheduleType);
        }

        /// <summary>
        /// The array comes from _ReadArrayInt32_None between NTIdentityIDAssigner and AssignType,
        /// mirroring the writer.
        /// </summary>
        public static NTS_AIReAssignNpcsOwner _ReadNTS_AIReAssignNpcsOwner_None(NetworkReader reader)
        {
            return new NTS_AIReAssignNpcsOwner
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Seed = (int)reader.ReadPackedUInt32(),
                NewOwnerID = (int)reader.ReadPackedUInt32(),
                NTIdentityIDAssigner = (int)reader.ReadPackedUInt32(),
                NTIdentityIDsNpc = _ReadArrayInt32_None(reader),
                AssignType = (byte)reader.ReadPackedUInt32(),
                ScheduleType = (byte)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Count-prefixed packed array for the NPC identity IDs in a buy message.
        /// </summary>
        public static void _WriteArrayInt32_BuyNpcs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Writes seven packed scalars, then the NPC ID array last.
        /// </summary>
        public static void _WriteNTS_AIBuyNpcs_None(NetworkWriter writer, NTS_AIBuyNpcs value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDYou);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTrader);
            writer.WritePackedUInt32((uint)value.AIControllerIDTrader);
            writer.WritePackedUInt32((uint)value.NTIdentityIDAssigner);
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.Seed);
            _WriteArrayInt32_BuyNpcs(writer, value.NTIdentityIDsNpc);
        }

        /// <summary>
        /// Rebuilds NTS_AIBuyNpcs. Type is narrowed to byte and the array is read last.
        /// </summary>
        public static NTS_AIBuyNpcs _ReadNTS_AIBuyNpcs_None(NetworkReader reader)
        {
            return new NTS_AIBuyNpcs
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDYou = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTrader = (int)reader.ReadPackedUInt32(),
                AIControllerIDTrader = (int)reader.ReadPackedUInt32(),
                NTIdentityIDAssigner = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTIdentityIDsNpc = _ReadArrayInt32_None(reader)
            };
        }

        /// <summary>
        /// Count-prefixed packed array for the NPC identity IDs in a sell message.
        /// </summary>
        public static void _WriteArrayInt32_SellNpcs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// The sell layout has five scalars before the array and omits the NTIdentityIDAssigner and
        /// Seed fields that the buy message carries. The two layouts are not interchangeable.
        /// </summary>
        public static void _WriteNTS_AISellNpcs_None(NetworkWriter writer, NTS_AISellNpcs value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDYou);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTrader);
            writer.WritePackedUInt32((uint)value.AIControllerIDTrader);
            writer.WritePackedUInt32((uint)value.Type);
            _WriteArrayInt32_SellNpcs(writer, value.NTIdentityIDsNpc);
        }

        /// <summary>
        /// Reads the five scalars and then the array, in the sell message's own order.
        /// </summary>
        public static NTS_AISellNpcs _ReadNTS_AISellNpcs_None(NetworkReader reader)
        {
            return new NTS_AISellNpcs
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDYou = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTrader = (int)reader.ReadPackedUInt32(),
                AIControllerIDTrader = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdentityIDsNpc = _ReadArrayInt32_None(reader)
            };
        }

        /// <summary>
        /// Prison message mixing packed IDs, three bools, a second packed 64-bit time, a raw float
        /// and an embedded skill-sync struct.
        /// </summary>
        public static void _WriteNTS_AIPrisonNpc_None(NetworkWriter writer, NTS_AIPrisonNpc value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerID);
            writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
            writer.WritePackedUInt32((uint)value.AIControllerID);
            writer.WritePackedUInt32((uint)value.BuildComponentBedID);
            writer.WritePackedUInt32((uint)value.Type);
            // Bools are written with Write(bool) and read with ReadBoolean at the matching
            // position.
            writer.Write(value.IsInteractionFailed);
            // TimeNextInteraction is a long and goes through the same 64-bit packed path as
            // TimeStamp, so negative values round-trip through the ulong cast.
            writer.WritePackedUInt64((ulong)value.TimeNextInteraction);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.Write(value.IsExecuted);
            writer.Write(value.IsImprisonedAgain);
            writer.Write(value.Morale);
            // The embedded skill info is written last. Its own reader must consume exactly the
            // bytes its writer produced.
            _WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }

        /// <summary>
        /// Decodes in writer order, ending with _ReadNTS_NpcSkillSyncInfo_None.
        /// </summary>
        public static NTS_AIPrisonNpc _ReadNTS_AIPrisonNpc_None(NetworkReader reader)
        {
            return new NTS_AIPrisonNpc
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerID = (int)reader.ReadPackedUInt32(),
                NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
                AIControllerID = (int)reader.ReadPackedUInt32(),
                BuildComponentBedID = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
                IsInteractionFailed = reader.ReadBoolean(),
                TimeNextInteraction = (long)reader.ReadPackedUInt64(),
                Seed = (int)reader.ReadPackedUInt32(),
                IsExecuted = reader.ReadBoolean(),
                IsImprisonedAgain = reader.ReadBoolean(),
                Morale = reader.ReadSingle(),
                NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader)
            };
        }

        /// <summary>
        /// Array writer for the first team's NPC IDs in a prison event, with the same
        /// count-then-packed layout.
        /// </summary>
        public static void _WriteArrayInt32_PrisonEventTeam0(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Same layout as the Team0 writer. It is used for the second team's list.
        /// </summary>
        public static void _WriteArrayInt32_PrisonEventTeam1(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Team0's array is written before Team1's. Each array is self-delimiting through its
        /// count, so the reader can split them with two calls in the same order.
        /// </summary>
        public static void _WriteNTS_AIPrisonEvent_None(NetworkWriter writer, NTS_AIPrisonEvent value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.PrisonEventID);
            writer.Write(value.IsFinished);
            _WriteArrayInt32_PrisonEventTeam0(writer, value.NTIdentityIdsNpcsInvolvedTeam0);
            _WriteArrayInt32_PrisonEventTeam1(writer, value.NTIdentityIdsNpcsInvolvedTeam1);
        }

        /// <summary>
        /// Calls _ReadArrayInt32_None twice, first for Team0 and then for Team1. Swapping the two
        /// calls would swap the teams.
        /// </summary>
        public static NTS_AIPrisonEvent _ReadNTS_AIPrisonEvent_None(NetworkReader reader)
        {
            return new NTS_AIPrisonEvent
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                PrisonEventID = (int)reader.ReadPackedUInt32(),
                IsFinished = reader.ReadBoolean(),
                NTIdentityIdsNpcsInvolvedTeam0 = _ReadArrayInt32_None(reader),
                NTIdentityIdsNpcsInvolvedTeam1 = _ReadArrayInt32_None(reader)
            };
        }

        /// <summary>
        /// Interaction record holding an ID, two NPC identities, a packed 64-bit NTTime, a byte
        /// Type and a removal flag.
        /// </summary>
        public static void _WriteNTS_AIPrisonInteraction_None(NetworkWriter writer, NTS_AIPrisonInteraction value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.ID);
            writer.WritePackedUInt32((uint)value.NTIdentityIDNpc0);
            writer.WritePackedUInt32((uint)value.NTIdentityIDNpc1);
            // NTTime is a long, so it uses the 64-bit packed call like TimeStamp.
            writer.WritePackedUInt64((ulong)value.NTTime);
            writer.WritePackedUInt32((uint)value.Type);
            writer.Write(value.IsRemove);
        }

        /// <summary>
        /// Reads the seven fields in writer order, ending with the IsRemove bool.
        /// </summary>
        public static NTS_AIPrisonInteraction _ReadNTS_AIPrisonInteraction_None(NetworkReader reader)
        {
            return new NTS_AIPrisonInteraction
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                ID = (int)reader.ReadPackedUInt32(),
                NTIdentityIDNpc0 = (int)reader.ReadPackedUInt32(),
                NTIdentityIDNpc1 = (int)reader.ReadPackedUInt32(),
                NTTime = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                IsRemove = reader.ReadBoolean(),
            };
        }

        /// <summary>
        /// Small update made of a TimeStamp, an NPC identity and an Index, all packed.
        /// </summary>
        public static void _WriteNTS_AIPrisonNpcPrisonerControllerUpdate_None(NetworkWriter writer, NTS_AIPrisonNpcPrisonerControllerUpdate value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
            writer.WritePackedUInt32((uint)value.Index);
        }

        /// <summary>
        /// Rebuilds the prisoner controller update in writer order.
        /// </summary>
        public static NTS_AIPrisonNpcPrisonerControllerUpdate _ReadNTS_AIPrisonNpcPrisonerControllerUpdate_None(NetworkReader reader)
        {
            return new NTS_AIPrisonNpcPrisonerControllerUpdate
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
                Index = (int)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Taming message of thirteen fields. It places two raw floats and a FirstName string
        /// between the packed integers and ends with the embedded skill info.
        /// </summary>
        public static void _WriteNTS_AITameCreature_None(NetworkWriter writer, NTS_AITameCreature value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerID);
            writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
            writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint)value.AIControllerID);
            writer.WritePackedUInt32((uint)value.Type);
            // TimeNextTameInteraction is a long written as packed 64-bit.
            writer.WritePackedUInt64((ulong)value.TimeNextTameInteraction);
            writer.WritePackedUInt32((uint)value.Seed);
            // FullTrustValue and FullActionPoints are written as raw floats in this order.
            // ReadSingle restores them in the same order.
            writer.Write(value.FullTrustValue);
            writer.Write(value.FullActionPoints);
            // FirstName is read back with ReadString before the nested struct.
            writer.Write(value.FirstName);
            _WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }

        /// <summary>
        /// Rebuilds NTS_AITameCreature. The nested skill info is read last, matching the writer.
        /// </summary>
        public static NTS_AITameCreature _ReadNTS_AITameCreature_None(NetworkReader reader)
        {
            return new NTS_AITameCreature
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerID = (int)reader.ReadPackedUInt32(),
                NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
                NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
                NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
                AIControllerID = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
                TimeNextTameInteraction = (long)reader.ReadPackedUInt64(),
                Seed = (int)reader.ReadPackedUInt32(),
                FullTrustValue = reader.ReadSingle(),
                FullActionPoints = reader.ReadSingle(),
                FirstName = reader.ReadString(),
                NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader)
            };
        }

        /// <summary>
        /// In this update, Type comes right after TimeStamp, and three floats sit between the
        /// creature ID and UnitsInUse.
        /// </summary>
        public static void _WriteNTS_AITameCreatureUpdate_None(NetworkWriter writer, NTS_AITameCreatureUpdate value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.AIPlayerID);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
            writer.Write(value.FullTrustValue);
            writer.Write(value.FullActionPoints);
            // Time here is a float written raw, unlike the long packed NTTime fields in the
            // interaction messages.
            writer.Write(value.Time);
            writer.WritePackedUInt32((uint)value.UnitsInUse);
        }

        /// <summary>
        /// Reads the eight fields in writer order. UnitsInUse is the last packed value.
        /// </summary>
        public static NTS_AITameCreatureUpdate _ReadNTS_AITameCreatureUpdate_None(NetworkReader reader)
        {
            return new NTS_AITameCreatureUpdate
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                AIPlayerID = (int)reader.ReadPackedUInt32(),
                NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
                FullTrustValue = reader.ReadSingle(),
                FullActionPoints = reader.ReadSingle(),
                Time = reader.ReadSingle(),
                UnitsInUse = (int)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Cage update carrying three packed IDs and two raw floats, in that order.
        /// </summary>
        public static void _WriteNTS_AITameCageUpdate_None(NetworkWriter writer, NTS_AITameCageUpdate value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Type);
            // The build component ID is written before the creature ID. The reader keeps the same
            // order.
            writer.WritePackedUInt32((uint)value.NTIdetntiyIDBuildComponent);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
            writer.WritePackedUInt32((uint)value.AIPlayerID);
            writer.Write(value.FullTrustValue);
            writer.Write(value.Time);
        }

        /// <summary>
        /// Rebuilds NTS_AITameCageUpdate, narrowing Type to byte and reading the two floats last.
        /// </summary>
        public static NTS_AITameCageUpdate _ReadNTS_AITameCageUpdate_None(NetworkReader reader)
        {
            return new NTS_AITameCageUpdate
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdetntiyIDBuildComponent = (int)reader.ReadPackedUInt32(),
                NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
                AIPlayerID = (int)reader.ReadPackedUInt32(),
                FullTrustValue = reader.ReadSingle(),
                Time = reader.ReadSingle()
            };
        }

        /// <summary>
        /// Same field layout as the prison interaction, but with creature identities. NTTime is a
        /// packed 64-bit long.
        /// </summary>
        public static void _WriteNTS_AITameInteraction_None(NetworkWriter writer, NTS_AITameInteraction value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.ID);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature0);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature1);
            writer.WritePackedUInt64((ulong)value.NTTime);
            writer.WritePackedUInt32((uint)value.Type);
            writer.Write(value.IsRemove);
        }

        /// <summary>
        /// Reads the interaction fields in writer order, ending with IsRemove.
        /// </summary>
        public static NTS_AITameInteraction _ReadNTS_AITameInteraction_None(NetworkReader reader)
        {
            return new NTS_AITameInteraction
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                ID = (int)reader.ReadPackedUInt32(),
                NTIdentityIDCreature0 = (int)reader.ReadPackedUInt32(),
                NTIdentityIDCreature1 = (int)reader.ReadPackedUInt32(),
                NTTime = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                IsRemove = reader.ReadBoolean(),
            };
        }

        /// <summary>
        /// Link-owner message whose Time is a long written with the packed 64-bit call, followed by
        /// the IsInvalid flag.
        /// </summary>
        public static void _WriteNTS_AITameLinkOwner_None(NetworkWriter writer, NTS_AITameLinkOwner value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDRequest);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature0);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature1);
            writer.WritePackedUInt64((ulong)value.Time);
            writer.Write(value.IsInvalid);
        }

        /// <summary>
        /// Mirrors the link-owner writer. Time is cast back from ulong to long.
        /// </summary>
        public static NTS_AITameLinkOwner _ReadNTS_AITameLinkOwner_None(NetworkReader reader)
        {
            return new NTS_AITameLinkOwner
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDRequest = (int)reader.ReadPackedUInt32(),
                NTIdentityIDCreature0 = (int)reader.ReadPackedUInt32(),
                NTIdentityIDCreature1 = (int)reader.ReadPackedUInt32(),
                Time = (long)reader.ReadPackedUInt64(),
                IsInvalid = reader.ReadBoolean()
            };
        }

        /// <summary>
        /// Command message made of TimeStamp, a byte Type, the creature identity and the player ID.
        /// </summary>
        public static void _WriteNTS_AITameAnimalCommand_None(NetworkWriter writer, NTS_AITameAnimalCommand value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
            writer.WritePackedUInt32((uint)value.AIPlayerID);
        }

        /// <summary>
        /// Rebuilds the animal command in the same four-field order.
        /// </summary>
        public static NTS_AITameAnimalCommand _ReadNTS_AITameAnimalCommand_None(NetworkReader reader)
        {
            return new NTS_AITameAnimalCommand
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
                AIPlayerID = (int)reader.ReadPackedUInt32(),
            };
        }

        /// <summary>
        /// The smallest message here: a TimeStamp, a byte Type and a player ID.
        /// </summary>
        public static void _WriteNTS_AITameLureNotification_None(NetworkWriter writer, NTS_AITameLureNotification value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.AIPlayerID);
        }

        /// <summary>
        /// Reads the three lure notification fields back in writer order.
        /// </summary>
        public static NTS_AITameLureNotification _ReadNTS_AITameLureNotification_None(NetworkReader reader)
        {
            return new NTS_AITameLureNotification
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                AIPlayerID = (int)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Count-prefixed packed array for the identity IDs of creatures being despawned.
        /// </summary>
        public static void _WriteArrayInt32_DespawnCreatures(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Writes the TimeStamp and Type, then the despawn ID array last.
        /// </summary>
        public static void _WriteNTS_AIDespawnCreatures_None(NetworkWriter writer, NTS_AIDespawnCreatures value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Type);
            _WriteArrayInt32_DespawnCreatures(writer, value.NTIdentityIDsNpc);
        }

        /// <summary>
        /// Reads the array last through the shared _ReadArrayInt32_None.
        /// </summary>
        public static NTS_AIDespawnCreatures _ReadNTS_AIDespawnCreatures_None(NetworkReader reader)
        {
            return new NTS_AIDespawnCreatures
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdentityIDsNpc = _ReadArrayInt32_None(reader)
            };
        }

        /// <summary>
        /// Writes a TimeStamp, a controller ID and AttackState, all packed. AttackState is widened
        /// to uint before writing.
        /// </summary>
        public static void _WriteNTS_AINpcGroupAttackStateUpdate_None(NetworkWriter writer, NTS_AINpcGroupAttackStateUpdate value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIConrollerID);
            writer.WritePackedUInt32((uint)value.AttackState);
        }
    }
}
