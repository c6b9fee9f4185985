/*
 * Converts AI, trade and diplomacy-style network messages to and from bytes, using the networking
 * library's NetworkWriter and NetworkReader. Each message struct has a write method that appends
 * its fields in a fixed order and a read method that rebuilds the struct by reading the same
 * fields in the same order. No field names or tags go on the wire, so the order of the calls alone
 * defines the format. Nested parts are handed to shared helpers: the NTS_AIIS block used by the
 * attack, carrion and group spawns, and the count-prefixed int lists written by small array
 * writers and read back with _ReadArrayInt32_None.
 */
namespace Unity
{
    public partial class GeneratedNetworkCode
    {
        /// <summary>
        /// Writes a client trade request as two identity IDs, two flags and then the item list.
        /// Nothing marks where one field ends, so the order of these calls must match the
        /// initializer order in the reader below.
        /// </summary>
        public static void _WriteNTS_AIEventTradeActionFromClient_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIEventTradeActionFromClient value)
        {
            // The signed ID goes out as a packed unsigned value, where small numbers take fewer
            // bytes. A negative value such as -1 becomes 0xFFFFFFFF and takes the longest packed
            // form, and the (int) cast in the reader turns it back into -1.
            writer.WritePackedUInt32((uint)value.NTIdentityIDNpcYou);
            writer.WritePackedUInt32((uint)value.NTIdentityIDNpcTrader);
            // Each flag is one byte in a fixed position, read back with ReadBoolean in the same
            // place.
            writer.Write(value.IsNpcTrader);
            writer.Write(value.IsAnimalTrader);
            // The matching reader uses
            // _ReadArrayNTS_ItemCountInfoQuality_None, so this writer must match what that
            // reader expects.
            _WriteArrayNTS_ItemCountInfoQuality_None(writer, value.NTS_ItemCountInfos);
        }
        /// <summary>
        /// C# runs object initializer assignments in textual order, so the order of these lines is
        /// the read order. Moving a line would shift every field after it.
        /// </summary>
        public static NTS_AIEventTradeActionFromClient _ReadNTS_AIEventTradeActionFromClient_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIEventTradeActionFromClient
            {
                NTIdentityIDNpcYou = (int)reader.ReadPackedUInt32(),
                NTIdentityIDNpcTrader = (int)reader.ReadPackedUInt32(),
                IsNpcTrader = reader.ReadBoolean(),
                IsAnimalTrader = reader.ReadBoolean(),
                NTS_ItemCountInfos = _ReadArrayNTS_ItemCountInfoQuality_None(reader)
            };
        }
        
        /// <summary>
        /// Writes a player-to-player trade action: offer ID, counter-offer ID to delete, the
        /// offering and receiving player IDs, currency count and factor, the execute type, and the
        /// item list last.
        /// </summary>
        public static void _WriteNTS_AIEventPlayerTradeActionFromClient_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIEventPlayerTradeActionFromClient value)
        {
            writer.WritePackedUInt32((uint)value.ID);
            writer.WritePackedUInt32((uint)value.IDDeleteCounterOffer);
            writer.WritePackedUInt32((uint)value.AIPlayerIDOffer);
            writer.WritePackedUInt32((uint)value.AIPlayerIDReceive);
            writer.WritePackedUInt32((uint)value.CurrencyCount);
            // The float is written as four raw bytes rather than packed, and it is matched by
            // ReadSingle in the reader.
            writer.Write(value.CurrencyFactor);
            // ExecuteType is widened to uint for packing, and the reader narrows the packed value
            // back with a byte cast.
            writer.WritePackedUInt32((uint)value.ExecuteType);
            // The item list is the last field. It is written by WritePlayerTradeItemCountInfos and
            // read back by _ReadArrayNTS_ItemCountInfoQuality_None, so a layout change in one of
            // them has to be mirrored in the other.
            WritePlayerTradeItemCountInfos(writer, value.NTS_ItemCountInfos);
        }
        /// <summary>
        /// Rebuilds the player trade action in writer order. The last step hands the reader to the
        /// item array reader, which consumes the rest of this message.
        /// </summary>
        public static NTS_AIEventPlayerTradeActionFromClient _ReadNTS_AIEventPlayerTradeActionFromClient_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIEventPlayerTradeActionFromClient
            {
                ID = (int)reader.ReadPackedUInt32(),
                IDDeleteCounterOffer = (int)reader.ReadPackedUInt32(),
                AIPlayerIDOffer = (int)reader.ReadPackedUInt32(),
                AIPlayerIDReceive = (int)reader.ReadPackedUInt32(),
                CurrencyCount = (int)reader.ReadPackedUInt32(),
                CurrencyFactor = reader.ReadSingle(),
                ExecuteType = (byte)reader.ReadPackedUInt32(),
                NTS_ItemCountInfos = _ReadArrayNTS_ItemCountInfoQuality_None(reader)
            };
        }
        
        /// <summary>
        /// Writes an expiring entry: a creation timestamp, an execute type, the receiving and
        /// sending player IDs, the item ID, the entry ID, a diplomacy value, a finish timestamp,
        /// and then a referenced ID, a type and an int value and a float value.
        /// </summary>
        public static void _WriteNTS_AddFRExpire_None(UnityEngine.Networking.NetworkWriter writer, NTS_AddFRExpire value)
        {
            // The long timestamp is packed as a 64-bit unsigned value and cast back to long on
            // read. A negative long would take the longest packed form but still round-trips.
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.ExecuteType);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTo);
            writer.WritePackedUInt32((uint)value.AIPlayerIDFrom);
            writer.WritePackedUInt32((uint)value.ItemFRID);
            writer.WritePackedUInt32((uint)value.ID);
            writer.WritePackedUInt32((uint)value.DiplomacyValue);
            // The second timestamp uses the same packed 64-bit form. It sits between the 32-bit
            // fields, so the reader must call ReadPackedUInt64 at exactly this point.
            writer.WritePackedUInt64((ulong)value.TimeStampFinished);
            writer.WritePackedUInt32((uint)value.ReferencedID);
            // Type is a narrow value packed as uint and narrowed again with a byte cast when read.
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.ValueInt);
            // The float comes last as four raw bytes, read with ReadSingle.
            writer.Write(value.ValueFloat);
        }
        /// <summary>
        /// Reads the twelve fields in writer order. Both 64-bit reads happen at the same positions
        /// as the 64-bit writes.
        /// </summary>
        public static NTS_AddFRExpire _ReadNTS_AddFRExpire_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AddFRExpire
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                ExecuteType = (byte)reader.ReadPackedUInt32(),
                AIPlayerIDTo = (int)reader.ReadPackedUInt32(),
                AIPlayerIDFrom = (int)reader.ReadPackedUInt32(),
                ItemFRID = (int)reader.ReadPackedUInt32(),
                ID = (int)reader.ReadPackedUInt32(),
                DiplomacyValue = (int)reader.ReadPackedUInt32(),
                TimeStampFinished = (long)reader.ReadPackedUInt64(),
                ReferencedID = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
                ValueInt = (int)reader.ReadPackedUInt32(),
                ValueFloat = reader.ReadSingle()
            };
        }
        
        /// <summary>
        /// Writes a removal message containing only the timestamp, the receiving and sending player
        /// IDs and the entry ID. No item, diplomacy or value data is sent.
        /// </summary>
        public static void _WriteNTS_RemoveFR_None(UnityEngine.Networking.NetworkWriter writer, NTS_RemoveFR value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTo);
            writer.WritePackedUInt32((uint)value.AIPlayerIDFrom);
            writer.WritePackedUInt32((uint)value.ID);
        }
        /// <summary>
        /// Reads the four removal fields in the same order they were written.
        /// </summary>
        public static NTS_RemoveFR _ReadNTS_RemoveFR_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_RemoveFR
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDTo = (int)reader.ReadPackedUInt32(),
                AIPlayerIDFrom = (int)reader.ReadPackedUInt32(),
                ID = (int)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Uses the same field order as _WriteNTS_AddFRExpire_None but leaves out ExecuteType after
        /// the timestamp and the four fields after TimeStampFinished. The two formats look alike
        /// but are not interchangeable on the wire.
        /// </summary>
        public static void _WriteNTS_AddFRCExpire_None(UnityEngine.Networking.NetworkWriter writer, NTS_AddFRCExpire value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTo);
            writer.WritePackedUInt32((uint)value.AIPlayerIDFrom);
            writer.WritePackedUInt32((uint)value.ItemFRID);
            writer.WritePackedUInt32((uint)value.ID);
            writer.WritePackedUInt32((uint)value.DiplomacyValue);
            writer.WritePackedUInt64((ulong)value.TimeStampFinished);
        }
        /// <summary>
        /// Reads the seven fields in writer order and ends on the packed 64-bit finish timestamp.
        /// </summary>
        public static NTS_AddFRCExpire _ReadNTS_AddFRCExpire_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AddFRCExpire
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDTo = (int)reader.ReadPackedUInt32(),
                AIPlayerIDFrom = (int)reader.ReadPackedUInt32(),
                ItemFRID = (int)reader.ReadPackedUInt32(),
                ID = (int)reader.ReadPackedUInt32(),
                DiplomacyValue = (int)reader.ReadPackedUInt32(),
                TimeStampFinished = (long)reader.ReadPackedUInt64()
            };
        }
        
        /// <summary>
        /// Writes the smallest message here: a timestamp and one controller ID.
        /// </summary>
        public static void _WriteNTS_AIDestroyGroup_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIDestroyGroup value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIConrollerID);
        }
        /// <summary>
        /// Reads back the timestamp and controller ID pair.
        /// </summary>
        public static NTS_AIDestroyGroup _ReadNTS_AIDestroyGroup_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIDestroyGroup
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIConrollerID = (int)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes a herd spawn: timestamp, seed, the client init identity, the terrain block, the
        /// rotation, the creature item ID, the owning player, and an info key with its index.
        /// </summary>
        public static void _WriteNTS_AIAnimalHerdSpawn_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIAnimalHerdSpawn value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlock);
            // The rotation enum is written as a fixed four-byte int, not packed. It is read with
            // ReadInt32 and cast to BuildComponentBase.ROATATION_TYPE, and swapping either side to
            // the packed form would misalign every later field.
            writer.Write((int)value.RotationType);
            writer.WritePackedUInt32((uint)value.ItemCreatureID);
            writer.WritePackedUInt32((uint)value.AIPlayerThis);
            // The key is written with the writer's string overload and read with ReadString at the
            // same position. The index that follows it is packed.
            writer.Write(value.AIInfoKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
        }
        /// <summary>
        /// Reads the herd spawn in writer order. The fixed-width rotation read sits between the
        /// packed reads, exactly where the writer put it.
        /// </summary>
        public static NTS_AIAnimalHerdSpawn _ReadNTS_AIAnimalHerdSpawn_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIAnimalHerdSpawn
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlock = (int)reader.ReadPackedUInt32(),
                RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32(),
                ItemCreatureID = (int)reader.ReadPackedUInt32(),
                AIPlayerThis = (int)reader.ReadPackedUInt32(),
                AIInfoKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes an int list as a two-byte ushort count followed by each element packed. A null
        /// array writes only a zero count, so null and empty produce the same bytes. For {3, 7},
        /// the output is count 2 in two bytes, then one packed byte for 3 and one for 7.
        /// </summary>
        public static void WriteHerdSleepModeControllerIDs(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; ++i)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Writes a herd sleep-mode update: timestamp, a type, the RandomSeem value, then the list
        /// of affected controller IDs.
        /// </summary>
        public static void _WriteNTS_AIAnimalHerdUpdateSleepMode_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIAnimalHerdUpdateSleepMode value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.RandomSeem);
            // The ID list is the last field, written in count-prefixed form and read back by
            // _ReadArrayInt32_None.
            WriteHerdSleepModeControllerIDs(writer, value.AIControllerIDs);
        }
        /// <summary>
        /// Reads the three scalars and then the controller list, matching the writer order.
        /// </summary>
        public static NTS_AIAnimalHerdUpdateSleepMode _ReadNTS_AIAnimalHerdUpdateSleepMode_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIAnimalHerdUpdateSleepMode
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Type = (byte)reader.ReadPackedUInt32(),
                RandomSeem = (int)reader.ReadPackedUInt32(),
                AIControllerIDs = _ReadArrayInt32_None(reader)
            };
        }
        
        /// <summary>
        /// Writes a herd state change: timestamp, controller ID, the new state as a narrow packed
        /// value, and the target identity.
        /// </summary>
        public static void _WriteNTS_AIAnimalHerdUpdateState_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIAnimalHerdUpdateState value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIControllerID);
            writer.WritePackedUInt32((uint)value.State);
            writer.WritePackedUInt32((uint)value.NTIdentityIDTarget);
        }
        /// <summary>
        /// Reads the state update. State is narrowed back with a byte cast.
        /// </summary>
        public static NTS_AIAnimalHerdUpdateState _ReadNTS_AIAnimalHerdUpdateState_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIAnimalHerdUpdateState
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIControllerID = (int)reader.ReadPackedUInt32(),
                State = (byte)reader.ReadPackedUInt32(),
                NTIdentityIDTarget = (int)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes a single animal spawn: timestamp, creature item ID, seed, client init identity,
        /// terrain block and controller ID. The order differs from the herd spawn, with the
        /// creature ID second here.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimal_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimal value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.ItemCreatureID);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlock);
            writer.WritePackedUInt32((uint)value.AIControllerID);
        }
        /// <summary>
        /// Reads the single spawn in its own order, which is not the herd spawn order.
        /// </summary>
        public static NTS_AISpawnAnimal _ReadNTS_AISpawnAnimal_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimal
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                ItemCreatureID = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlock = (int)reader.ReadPackedUInt32(),
                AIControllerID = (int)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes a static dismantle: timestamp, the creature identity, the butcher identity, then
        /// a nested skill sync block.
        /// </summary>
        public static void _WriteNTS_AIDismantelAnimalStatic_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIDismantelAnimalStatic value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
            writer.WritePackedUInt32((uint)value.NTIdentityIDButcher);
            // The nested block is inlined without a length prefix, so
            // _ReadNTS_NpcSkillSyncInfo_None must consume exactly the bytes that
            // _WriteNTS_NpcSkillSyncInfo_None produces.
            _WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }
        /// <summary>
        /// Reads the two identities and then delegates the rest to the nested skill sync reader.
        /// </summary>
        public static NTS_AIDismantelAnimalStatic _ReadNTS_AIDismantelAnimalStatic_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIDismantelAnimalStatic
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentityIDCreature = (int)reader.ReadPackedUInt32(),
                NTIdentityIDButcher = (int)reader.ReadPackedUInt32(),
                NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader)
            };
        }
        
        /// <summary>
        /// Writes a nest spawn: timestamp, own and target player IDs, seed, equipment points,
        /// client init identity, start and target terrain blocks, rotation, nest key, info index
        /// and difficulty level.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimalNest_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimalNest value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.EquipmentPoints);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlockStart);
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            // The rotation is again a fixed four-byte int in the middle of packed fields. The
            // reader uses ReadInt32 at this point.
            writer.Write((int)value.RotationType);
            writer.Write(value.AINestKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
            writer.WritePackedUInt32((uint)value.DifficultyLevel);
        }
        /// <summary>
        /// Reads the twelve nest spawn fields in writer order, with fixed-width and string reads
        /// placed where the writer put them.
        /// </summary>
        public static NTS_AISpawnAnimalNest _ReadNTS_AISpawnAnimalNest_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimalNest
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                EquipmentPoints = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlockStart = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32(),
                AINestKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
                DifficultyLevel = (int)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes a spawn of one animal into a nest: timestamp, seed, client init identity, terrain
        /// block, creature ID, end rotation, controller ID, the nest's build component identity,
        /// slot index and a direct-spawn flag.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimalForNest_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimalForNest value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlock);
            writer.WritePackedUInt32((uint)value.ItemCreatureID);
            // EndRotation is a raw four-byte float, unlike the enum rotation in the other spawns,
            // and it is read with ReadSingle.
            writer.Write(value.EndRotation);
            writer.WritePackedUInt32((uint)value.AIControllerID);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDBuildComponentNest);
            writer.WritePackedUInt32((uint)value.SlotIndex);
            writer.Write(value.IsDirectSpawn);
        }
        /// <summary>
        /// Reads the nest slot spawn. It ends with the boolean direct-spawn flag, read as a single
        /// byte.
        /// </summary>
        public static NTS_AISpawnAnimalForNest _ReadNTS_AISpawnAnimalForNest_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimalForNest
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlock = (int)reader.ReadPackedUInt32(),
                ItemCreatureID = (int)reader.ReadPackedUInt32(),
                EndRotation = reader.ReadSingle(),
                AIControllerID = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDBuildComponentNest = (int)reader.ReadPackedUInt32(),
                SlotIndex = (int)reader.ReadPackedUInt32(),
                IsDirectSpawn = reader.ReadBoolean()
            };
        }
        
        /// <summary>
        /// Uses the same count-prefixed format as WriteHerdSleepModeControllerIDs, so a null array
        /// again writes a zero count.
        /// </summary>
        public static void WriteDefendObjectIDs(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; ++i)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Writes a defend spawn. It shares the nest spawn's leading fields but has no rotation,
        /// and it adds a type and a list of object identities at the end.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimalDefend_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimalDefend value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.EquipmentPoints);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlockStart);
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            writer.Write(value.AINestKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
            writer.WritePackedUInt32((uint)value.DifficultyLevel);
            writer.WritePackedUInt32((uint)value.Type);
            // The object list is written last in count-prefixed form and read with
            // _ReadArrayInt32_None.
            WriteDefendObjectIDs(writer, value.NTIdentityIDSObjects);
        }
        /// <summary>
        /// Reads the defend spawn. The byte-cast Type comes just before the trailing object list.
        /// </summary>
        public static NTS_AISpawnAnimalDefend _ReadNTS_AISpawnAnimalDefend_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimalDefend
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                EquipmentPoints = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlockStart = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                AINestKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
                DifficultyLevel = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
                NTIdentityIDSObjects = _ReadArrayInt32_None(reader)
            };
        }
        
        /// <summary>
        /// Writes a quest spawn. Compared with the nest spawn, it adds the quest controller ID
        /// after the two player IDs and a type at the end, and it keeps the fixed-width rotation
        /// before the key.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimalQuest_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimalQuest value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.WritePackedUInt32((uint)value.AIQuestControllerID);
            writer.WritePackedUInt32((uint)value.Seed);
            writer.WritePackedUInt32((uint)value.EquipmentPoints);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.TerrainBlockStart);
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            writer.Write((int)value.RotationType);
            writer.Write(value.AIAnimalaQuestKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
            writer.WritePackedUInt32((uint)value.DifficultyLevel);
            writer.WritePackedUInt32((uint)value.Type);
        }
        /// <summary>
        /// Reads the quest spawn in writer order. The controller ID is third, and Type is narrowed
        /// with a byte cast at the end.
        /// </summary>
        public static NTS_AISpawnAnimalQuest _ReadNTS_AISpawnAnimalQuest_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimalQuest
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                AIQuestControllerID = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                EquipmentPoints = (int)reader.ReadPackedUInt32(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                TerrainBlockStart = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32(),
                AIAnimalaQuestKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
                DifficultyLevel = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes the target identity list in the same count-prefixed format as the other list
        /// writers.
        /// </summary>
        public static void WriteAIISTargetIdentities(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; ++i)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }
        
        /// <summary>
        /// Writes the terrain block list in the same count-prefixed format as the other list
        /// writers.
        /// </summary>
        public static void WriteAIISTerrainBlocks(UnityEngine.Networking.NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            for (ushort i = 0; i < value.Length; ++i)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Writes the shared NTS_AIIS block: init and spawn-position types, equipment points, start
        /// and target terrain blocks, two int lists, and a referenced ID.
        /// </summary>
        public static void _WriteNTS_AIIS_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIIS value)
        {
            writer.WritePackedUInt32((uint)value.InitType);
            writer.WritePackedUInt32((uint)value.SpawnPositionType);
            writer.WritePackedUInt32((uint)value.EquipmentPoints);
            writer.WritePackedUInt32((uint)value.TerrainBlockStart);
            writer.WritePackedUInt32((uint)value.TerrainBlockTarget);
            WriteAIISTargetIdentities(writer, value.NTIdentidiesTarget);
            WriteAIISTerrainBlocks(writer, value.TerrainBlocks);
            // ReferencedID0 comes after two variable-length lists. The reader reaches it only
            // after consuming both counts and their elements, so any change in list format shifts
            // this field.
            writer.WritePackedUInt32((uint)value.ReferencedID0);
        }
        /// <summary>
        /// Writes an attack spawn: a header of timestamp, client init identity, player IDs, key,
        /// index, state, prepare and attack types, difficulty and seed, followed by the nested
        /// NTS_AIIS block.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimalAttack_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimalAttack value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.Write(value.AIAnimalAttackKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
            writer.WritePackedUInt32((uint)value.StateType);
            writer.WritePackedUInt32((uint)value.PrepareType);
            writer.WritePackedUInt32((uint)value.AttackType);
            writer.WritePackedUInt32((uint)value.DifficultyLevel);
            writer.WritePackedUInt32((uint)value.Seed);
            // The nested block is appended without a marker or length. The carrion and group
            // spawns append the same block in the same way.
            _WriteNTS_AIIS_None(writer, value.NTS_AIIS);
        }
        /// <summary>
        /// Reads the NTS_AIIS block field by field in writer order. Both lists are read with
        /// _ReadArrayInt32_None before ReferencedID0.
        /// </summary>
        public static NTS_AIIS _ReadNTS_AIIS_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIIS
            {
                InitType = (byte)reader.ReadPackedUInt32(),
                SpawnPositionType = (byte)reader.ReadPackedUInt32(),
                EquipmentPoints = (int)reader.ReadPackedUInt32(),
                TerrainBlockStart = (int)reader.ReadPackedUInt32(),
                TerrainBlockTarget = (int)reader.ReadPackedUInt32(),
                NTIdentidiesTarget = _ReadArrayInt32_None(reader),
                TerrainBlocks = _ReadArrayInt32_None(reader),
                ReferencedID0 = (int)reader.ReadPackedUInt32()
            };
        }
        /// <summary>
        /// Reads the attack header in writer order, then hands the rest of the message to
        /// _ReadNTS_AIIS_None.
        /// </summary>
        public static NTS_AISpawnAnimalAttack _ReadNTS_AISpawnAnimalAttack_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimalAttack
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                AIAnimalAttackKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
                StateType = (byte)reader.ReadPackedUInt32(),
                PrepareType = (byte)reader.ReadPackedUInt32(),
                AttackType = (byte)reader.ReadPackedUInt32(),
                DifficultyLevel = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTS_AIIS = _ReadNTS_AIIS_None(reader)
            };
        }
        
        /// <summary>
        /// Writes a carrion spawn. The header matches the attack spawn without the prepare and
        /// attack types, and it ends with the same NTS_AIIS block.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimalCarrion_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimalCarrion value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.Write(value.AIAnimalCarrionKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
            writer.WritePackedUInt32((uint)value.StateType);
            writer.WritePackedUInt32((uint)value.DifficultyLevel);
            writer.WritePackedUInt32((uint)value.Seed);
            _WriteNTS_AIIS_None(writer, value.NTS_AIIS);
        }
        /// <summary>
        /// Reads the carrion header, then the nested NTS_AIIS block.
        /// </summary>
        public static NTS_AISpawnAnimalCarrion _ReadNTS_AISpawnAnimalCarrion_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimalCarrion
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                AIAnimalCarrionKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
                StateType = (byte)reader.ReadPackedUInt32(),
                DifficultyLevel = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTS_AIIS = _ReadNTS_AIIS_None(reader)
            };
        }
        
        /// <summary>
        /// Writes a carrion update: timestamp, controller ID and a narrow state. The pet and group
        /// updates use the same three fields in the same order.
        /// </summary>
        public static void _WriteNTS_AIUpdateAnimalCarrion_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIUpdateAnimalCarrion value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIControllerID);
            writer.WritePackedUInt32((uint)value.State);
        }
        /// <summary>
        /// Reads the three update fields, narrowing State with a byte cast.
        /// </summary>
        public static NTS_AIUpdateAnimalCarrion _ReadNTS_AIUpdateAnimalCarrion_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIUpdateAnimalCarrion
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIControllerID = (int)reader.ReadPackedUInt32(),
                State = (byte)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes a pet update. Its byte layout is identical to the carrion and group updates.
        /// </summary>
        public static void _WriteNTS_AIUpdateAnimalPet_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIUpdateAnimalPet value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIControllerID);
            writer.WritePackedUInt32((uint)value.State);
        }
        /// <summary>
        /// Reads the pet update fields in writer order.
        /// </summary>
        public static NTS_AIUpdateAnimalPet _ReadNTS_AIUpdateAnimalPet_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIUpdateAnimalPet
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIControllerID = (int)reader.ReadPackedUInt32(),
                State = (byte)reader.ReadPackedUInt32()
            };
        }
        
        /// <summary>
        /// Writes a group spawn. The header has Type before StateType, then difficulty and seed,
        /// followed by the shared NTS_AIIS block.
        /// </summary>
        public static void _WriteNTS_AISpawnAnimalGroup_None(UnityEngine.Networking.NetworkWriter writer, NTS_AISpawnAnimalGroup value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.NTIdentiyIDInitCLIENT);
            writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
            writer.WritePackedUInt32((uint)value.AIPlayerIDTarget);
            writer.Write(value.AIAnimalGroupKey);
            writer.WritePackedUInt32((uint)value.AIInfoIndex);
            writer.WritePackedUInt32((uint)value.Type);
            writer.WritePackedUInt32((uint)value.StateType);
            writer.WritePackedUInt32((uint)value.DifficultyLevel);
            writer.WritePackedUInt32((uint)value.Seed);
            _WriteNTS_AIIS_None(writer, value.NTS_AIIS);
        }
        /// <summary>
        /// Reads the group spawn. Type and StateType are read in the same order they were written,
        /// before the nested block.
        /// </summary>
        public static NTS_AISpawnAnimalGroup _ReadNTS_AISpawnAnimalGroup_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AISpawnAnimalGroup
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                NTIdentiyIDInitCLIENT = (int)reader.ReadPackedUInt32(),
                AIPlayerIDThis = (int)reader.ReadPackedUInt32(),
                AIPlayerIDTarget = (int)reader.ReadPackedUInt32(),
                AIAnimalGroupKey = reader.ReadString(),
                AIInfoIndex = (int)reader.ReadPackedUInt32(),
                Type = (byte)reader.ReadPackedUInt32(),
                StateType = (byte)reader.ReadPackedUInt32(),
                DifficultyLevel = (int)reader.ReadPackedUInt32(),
                Seed = (int)reader.ReadPackedUInt32(),
                NTS_AIIS = _ReadNTS_AIIS_None(reader)
            };
        }
        
        /// <summary>
        /// Writes a group update in the same three-field layout as the carrion and pet updates.
        /// </summary>
        public static void _WriteNTS_AIUpdateAnimalGroup_None(UnityEngine.Networking.NetworkWriter writer, NTS_AIUpdateAnimalGroup value)
        {
            writer.WritePackedUInt64((ulong)value.TimeStamp);
            writer.WritePackedUInt32((uint)value.AIControllerID);
            writer.WritePackedUInt32((uint)value.State);
        }
        /// <summary>
        /// Reads the group update fields, narrowing State back with a byte cast.
        /// </summary>
        public static NTS_AIUpdateAnimalGroup _ReadNTS_AIUpdateAnimalGroup_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new NTS_AIUpdateAnimalGroup
            {
                TimeStamp = (long)reader.ReadPackedUInt64(),
                AIControllerID = (int)reader.ReadPackedUInt32(),
                State = (byte)reader.ReadPackedUInt32()
            };
        }
        
    }
}
