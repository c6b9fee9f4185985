/*
 * Serializes and deserializes the effect, mood, morale, relationship and terrain-job messages for
 * UNET's NetworkWriter and NetworkReader. Each _Write method emits a struct's fields in a fixed
 * order, and the matching _Read method consumes them in that same order. The readers build the
 * struct with an object initializer, whose members are evaluated top to bottom, and call element
 * or sub-struct helpers for nested data. Integers and timestamps go out as packed unsigned values,
 * floats and bools as fixed-size writes, and arrays as a two-byte count followed by their
 * elements. The methods keep no state; the only coupling is that the writer and reader of each
 * message share one layout.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

namespace Unity
{
    public partial class GeneratedNetworkCode
    {
        /// <summary>
        /// Decodes one element of the mass list: a packed object identity followed by a four-byte
        /// float. The packed value is read as uint and cast to int, which restores negative values
        /// because the cast keeps the bit pattern; for example -5 was sent as 4294967291 and comes
        /// back as -5.
        /// </summary>
        public static NTS_SEPoisiningInfoMassSingle _ReadNTS_SEPoisiningInfoMassSingle_None(NetworkReader reader)
        {
            // Object initializer members are evaluated left to right, so the order written here is
            // the order bytes are consumed; swapping NTIdentityIDObject and Value would misread
            // the stream.
            return new NTS_SEPoisiningInfoMassSingle{NTIdentityIDObject=(int) reader.ReadPackedUInt32(),Value=reader.ReadSingle()};
        }
        /// <summary>
        /// Reads a list prefixed by an unsigned 16-bit count, so at most 65535 elements can arrive;
        /// each element is decoded in turn by the single-element reader above.
        /// </summary>
        public static NTS_SEPoisiningInfoMassSingle[] _ReadArrayNTS_SEPoisiningInfoMassSingle_None(NetworkReader reader)
        {
            int count = (int)reader.ReadUInt16();
            // A zero count returns a fresh empty array rather than null, so callers can iterate
            // the result without a null check.
            if (count == 0)
            {
                return new NTS_SEPoisiningInfoMassSingle[0];
            }
            NTS_SEPoisiningInfoMassSingle[] result = new NTS_SEPoisiningInfoMassSingle[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = _ReadNTS_SEPoisiningInfoMassSingle_None(reader);
            }
            return result;
        }
        /// <summary>
        /// Decodes a whole mass record: a packed timestamp, the item and damage-dealer identities,
        /// then the nested element list, whose own count prefix tells the list reader how many
        /// elements follow.
        /// </summary>
        public static NTS_SEPoisiningInfosMass _ReadNTS_SEPoisiningInfosMass_None(NetworkReader reader)
        {
            // TimeStamp is read with the 64-bit packed reader and cast to long, so a long
            // timestamp survives intact even if negative; the three IDs use the 32-bit packed
            // reader.
            return new NTS_SEPoisiningInfosMass{TimeStamp=(long) reader.ReadPackedUInt64(),ItemID=(int) reader.ReadPackedUInt32(),DamageDealer=(int) reader.ReadPackedUInt32(),NTS_SEPoisiningInfoMassSingles=_ReadArrayNTS_SEPoisiningInfoMassSingle_None(reader)};
        }
        /// <summary>
        /// Writes a fire-controller update in the order timestamp, object identity, active flag,
        /// burn time, seed; _ReadNTS_SEFireControllerUpdate_None reads the same five fields in the
        /// same order, so the two must be changed together.
        /// </summary>
        public static void _WriteNTS_SEFireControllerUpdate_None(NetworkWriter writer, NTS_SEFireControllerUpdate value)
        {
            // Casting the long timestamp to ulong keeps its bits, and packed encoding makes
            // smaller numbers shorter on the wire, so the byte size of this message varies with
            // the values sent.
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            // The bool and the float go out at fixed size through the plain Write overloads,
            // unlike the packed integers around them.
            writer.Write(value.IsActive);
            writer.Write(value.BurnTime);
            // Seed is an int sent through the unsigned packed writer; a negative seed becomes a
            // large unsigned value that takes the longest packed form, and the reader's int cast
            // restores it.
            writer.WritePackedUInt32((uint) value.Seed);
        }
        /// <summary>
        /// Reads the five fire-controller fields in the writer's order: packed timestamp, packed
        /// object identity, bool, float, packed seed.
        /// </summary>
        public static NTS_SEFireControllerUpdate _ReadNTS_SEFireControllerUpdate_None(NetworkReader reader)
        {
            return new NTS_SEFireControllerUpdate{TimeStamp=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),IsActive=reader.ReadBoolean(),BurnTime=reader.ReadSingle(),Seed=(int) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// Encodes one burning entry: two packed identities followed by five four-byte floats, so
        /// everything after the identities is a fixed 20 bytes.
        /// </summary>
        public static void _WriteNTS_SEBurningAddWT_None(NetworkWriter writer, NTS_SEBurningAddWT value)
        {
            writer.WritePackedUInt32((uint) value.SEID);
            writer.WritePackedUInt32((uint) value.NTIdentityIDCreature);
            writer.Write(value.CurrentDamage);
            writer.Write(value.ShockTime);
            writer.Write(value.ImmobilizedTime);
            writer.Write(value.IngniteValue);
            writer.Write(value.BurnTime);
        }
        /// <summary>
        /// Writes the burning list as a ushort count and then each entry. A null array is sent as
        /// count 0, and _ReadArrayNTS_SEBurningAddWT_None turns a zero count into an empty array,
        /// so null on the sending side arrives as an empty array, never as null.
        /// </summary>
        public static void _WriteArrayNTS_SEBurningAddWT_None(NetworkWriter writer, NTS_SEBurningAddWT[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                // The count is narrowed to ushort, so the wire format has room only for lengths
                // from 0 to 65535.
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    _WriteNTS_SEBurningAddWT_None(writer, value[i]);
                }
            }
        }
        /// <summary>
        /// A burnings message is a packed timestamp followed by the count-prefixed entry list;
        /// _ReadNTS_SEBurningsAdd_None reverses exactly these two steps.
        /// </summary>
        public static void _WriteNTS_SEBurningsAdd_None(NetworkWriter writer, NTS_SEBurningsAdd value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            _WriteArrayNTS_SEBurningAddWT_None(writer, value.NTS_SEBurningAdd);
        }
        /// <summary>
        /// Reads one burning entry in the writer's field order. The five floats must stay in the
        /// order CurrentDamage, ShockTime, ImmobilizedTime, IngniteValue, BurnTime: they are all
        /// the same size, so a swap would go unnoticed and the values would simply land in the
        /// wrong fields.
        /// </summary>
        public static NTS_SEBurningAddWT _ReadNTS_SEBurningAddWT_None(NetworkReader reader)
        {
            return new NTS_SEBurningAddWT{SEID=(int) reader.ReadPackedUInt32(),NTIdentityIDCreature=(int) reader.ReadPackedUInt32(),CurrentDamage=reader.ReadSingle(),ShockTime=reader.ReadSingle(),ImmobilizedTime=reader.ReadSingle(),IngniteValue=reader.ReadSingle(),BurnTime=reader.ReadSingle()};
        }
        /// <summary>
        /// Mirrors the list writer: a two-byte count, then that many entries. For example, a count
        /// of 3 yields a three-element array filled by three calls to the entry reader, each
        /// consuming two packed IDs and 20 bytes of floats.
        /// </summary>
        public static NTS_SEBurningAddWT[] _ReadArrayNTS_SEBurningAddWT_None(NetworkReader reader)
        {
            int count = (int)reader.ReadUInt16();
            if (count == 0)
            {
                return new NTS_SEBurningAddWT[0];
            }
            NTS_SEBurningAddWT[] result = new NTS_SEBurningAddWT[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = _ReadNTS_SEBurningAddWT_None(reader);
            }
            return result;
        }
        /// <summary>
        /// Reads the packed timestamp first and the entry list second, matching
        /// _WriteNTS_SEBurningsAdd_None.
        /// </summary>
        public static NTS_SEBurningsAdd _ReadNTS_SEBurningsAdd_None(NetworkReader reader)
        {
            return new NTS_SEBurningsAdd{TimeStamp=(long) reader.ReadPackedUInt64(),NTS_SEBurningAdd=_ReadArrayNTS_SEBurningAddWT_None(reader)};
        }
        /// <summary>
        /// Sends the start of a virus effect. The start timestamp comes first and the next-state
        /// timestamp last, with the identities, item, state and damage between them.
        /// </summary>
        public static void _WriteNTS_SEVirusAdd_None(NetworkWriter writer, NTS_SEVirusAdd value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStampStateStart);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SEID);
            writer.WritePackedUInt32((uint) value.ItemID);
            // State is widened to uint for packed writing; the reader casts it back to byte, so
            // only values from 0 to 255 survive the round trip unchanged.
            writer.WritePackedUInt32((uint) value.State);
            writer.Write(value.Damage);
            writer.WritePackedUInt64((ulong) value.TimeStampStateNext);
        }
        public static NTS_SEVirusAdd _ReadNTS_SEVirusAdd_None(NetworkReader reader)
        {
            // Reads the seven fields in the writer's order; State is narrowed with a byte cast
            // that keeps only the low eight bits of the packed value.
            return new NTS_SEVirusAdd{TimeStampStateStart=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SEID=(int) reader.ReadPackedUInt32(),ItemID=(int) reader.ReadPackedUInt32(),State=(byte) reader.ReadPackedUInt32(),Damage=reader.ReadSingle(),TimeStampStateNext=(long) reader.ReadPackedUInt64()};
        }
        /// <summary>
        /// The state-change message carries many of the same fields as the add message, but in a
        /// different order: identities first, then both timestamps before State. The two readers
        /// therefore cannot be used for each other's payloads.
        /// </summary>
        public static void _WriteNTS_SEVirusChangeState_None(NetworkWriter writer, NTS_SEVirusChangeState value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SEID);
            writer.WritePackedUInt64((ulong) value.TimeStampStateStart);
            writer.WritePackedUInt64((ulong) value.TimeStampStateNext);
            writer.WritePackedUInt32((uint) value.State);
            writer.Write(value.Damage);
            // DamageOld follows Damage as a second four-byte float, and the reader takes them in
            // this order.
            writer.Write(value.DamageOld);
        }
        public static NTS_SEVirusChangeState _ReadNTS_SEVirusChangeState_None(NetworkReader reader)
        {
            return new NTS_SEVirusChangeState{NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SEID=(int) reader.ReadPackedUInt32(),TimeStampStateStart=(long) reader.ReadPackedUInt64(),TimeStampStateNext=(long) reader.ReadPackedUInt64(),State=(byte) reader.ReadPackedUInt32(),Damage=reader.ReadSingle(),DamageOld=reader.ReadSingle()};
        }
        /// <summary>
        /// Sends recovery timing as two packed identities followed by the recovery start and finish
        /// timestamps, each packed as a 64-bit unsigned value.
        /// </summary>
        public static void _WriteNTS_SEVirusSetRecover_None(NetworkWriter writer, NTS_SEVirusSetRecover value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SEID);
            writer.WritePackedUInt64((ulong) value.TimeStampRecoverStart);
            writer.WritePackedUInt64((ulong) value.TimeStampRecoverFinished);
        }
        /// <summary>
        /// Reads the identities before the two timestamps, as written; start must precede finish,
        /// since both use the same encoding and a swap would exchange them silently.
        /// </summary>
        public static NTS_SEVirusSetRecover _ReadNTS_SEVirusSetRecover_None(NetworkReader reader)
        {
            return new NTS_SEVirusSetRecover{NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SEID=(int) reader.ReadPackedUInt32(),TimeStampRecoverStart=(long) reader.ReadPackedUInt64(),TimeStampRecoverFinished=(long) reader.ReadPackedUInt64()};
        }
        /// <summary>
        /// A set-recover message is a timestamp, then the object identity and SEID.
        /// _WriteNTS_SERemove_None uses the identical layout, so the two payloads are byte-for-byte
        /// indistinguishable, and which reader applies cannot be decided from these bytes.
        /// </summary>
        public static void _WriteNTS_SESetRecover_None(NetworkWriter writer, NTS_SESetRecover value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SEID);
        }
        public static NTS_SESetRecover _ReadNTS_SESetRecover_None(NetworkReader reader)
        {
            return new NTS_SESetRecover{TimeStamp=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SEID=(int) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// Writes a medicate message: timestamp, object identity, two floats, SEID, then a nested
        /// block handled by _WriteNTS_NpcSkillSyncInfo_None, whose layout must match what
        /// _ReadNTS_NpcSkillSyncInfo_None consumes.
        /// </summary>
        public static void _WriteNTS_SEMedicate_None(NetworkWriter writer, NTS_SEMedicate value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.Write(value.MedicateValue);
            writer.Write(value.MedicatePoisoningValue);
            writer.WritePackedUInt32((uint) value.SEID);
            _WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }
        /// <summary>
        /// Reads the same six parts in order and hands the trailing nested block to
        /// _ReadNTS_NpcSkillSyncInfo_None.
        /// </summary>
        public static NTS_SEMedicate _ReadNTS_SEMedicate_None(NetworkReader reader)
        {
            return new NTS_SEMedicate{TimeStamp=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),MedicateValue=reader.ReadSingle(),MedicatePoisoningValue=reader.ReadSingle(),SEID=(int) reader.ReadPackedUInt32(),NTS_NpcSkillSyncInfo=_ReadNTS_NpcSkillSyncInfo_None(reader)};
        }
        /// <summary>
        /// Writes an int array as a ushort count, then one packed value per element; a null array
        /// is sent as count 0. The message reader decodes it with _ReadArrayInt32_None, so this
        /// layout has to stay in step with that reader.
        /// </summary>
        public static void WriteInt32ArrayRestAnimalGroupIDs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    // Each element is cast to uint for packing. A small non-negative ID such as 42
                    // fits in a single byte, while a negative value takes the longest form.
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// The group update is a timestamp, Type and the ID list. The list goes through a dedicated
        /// writer, but reading it back uses the shared _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteNTS_SERestControllerAnimalGroupsUpdate_None(NetworkWriter writer, NTS_SERestControllerAnimalGroupsUpdate value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.Type);
            WriteInt32ArrayRestAnimalGroupIDs(writer, value.NTIdentityIDs);
        }
        public static NTS_SERestControllerAnimalGroupsUpdate _ReadNTS_SERestControllerAnimalGroupsUpdate_None(NetworkReader reader)
        {
            // Type is read back as byte. NTIdentityIDs comes from _ReadArrayInt32_None, which must
            // accept the ushort count and packed elements written by
            // WriteInt32ArrayRestAnimalGroupIDs.
            return new NTS_SERestControllerAnimalGroupsUpdate{TimeStamp=(long) reader.ReadPackedUInt64(),Type=(byte) reader.ReadPackedUInt32(),NTIdentityIDs=_ReadArrayInt32_None(reader)};
        }
        /// <summary>
        /// Writes a rest-controller update: timestamp, object identity, Type and Type2 sent as
        /// packed integers, then a bool and a float at fixed size.
        /// </summary>
        public static void _WriteNTS_SERestControllerUpdate_None(NetworkWriter writer, NTS_SERestControllerUpdate value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.Type);
            writer.WritePackedUInt32((uint) value.Type2);
            writer.Write(value.IsBurned);
            writer.Write(value.HealingFactor);
        }
        /// <summary>
        /// The reader cuts both Type and Type2 back to byte, so each keeps its value only within 0
        /// to 255.
        /// </summary>
        public static NTS_SERestControllerUpdate _ReadNTS_SERestControllerUpdate_None(NetworkReader reader)
        {
            return new NTS_SERestControllerUpdate{TimeStamp=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),Type=(byte) reader.ReadPackedUInt32(),Type2=(byte) reader.ReadPackedUInt32(),IsBurned=reader.ReadBoolean(),HealingFactor=reader.ReadSingle()};
        }
        /// <summary>
        /// Uses the same three-field layout as the set-recover message: timestamp, object identity,
        /// SEID.
        /// </summary>
        public static void _WriteNTS_SERemove_None(NetworkWriter writer, NTS_SERemove value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SEID);
        }
        public static NTS_SERemove _ReadNTS_SERemove_None(NetworkReader reader)
        {
            return new NTS_SERemove{TimeStamp=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SEID=(int) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// Sends a temporary mood entry as seven packed integers with no timestamp; SMIDServer and
        /// SMIDClient travel as separate fields, in that order.
        /// </summary>
        public static void _WriteNTS_SMTemporary_None(NetworkWriter writer, NTS_SMTemporary value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SMIDServer);
            writer.WritePackedUInt32((uint) value.SMIDClient);
            writer.WritePackedUInt32((uint) value.ItemID);
            // MoodValue is an int sent unsigned-packed. A negative mood such as -10 goes out as
            // 4294967286, and the reader's int cast turns it back into -10.
            writer.WritePackedUInt32((uint) value.MoodValue);
            // NTCauseType is read back as a byte, so it keeps its value only within 0 to 255.
            writer.WritePackedUInt32((uint) value.NTCauseType);
            writer.WritePackedUInt32((uint) value.NTCauseObjectID);
        }
        public static NTS_SMTemporary _ReadNTS_SMTemporary_None(NetworkReader reader)
        {
            return new NTS_SMTemporary{NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SMIDServer=(int) reader.ReadPackedUInt32(),SMIDClient=(int) reader.ReadPackedUInt32(),ItemID=(int) reader.ReadPackedUInt32(),MoodValue=(int) reader.ReadPackedUInt32(),NTCauseType=(byte) reader.ReadPackedUInt32(),NTCauseObjectID=(int) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// The expire message is the temporary layout with TimeStampEnd added in front; every field
        /// after the timestamp keeps the same order as in _WriteNTS_SMTemporary_None.
        /// </summary>
        public static void _WriteNTS_SMExpire_None(NetworkWriter writer, NTS_SMExpire value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStampEnd);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SMIDServer);
            writer.WritePackedUInt32((uint) value.SMIDClient);
            writer.WritePackedUInt32((uint) value.ItemID);
            writer.WritePackedUInt32((uint) value.MoodValue);
            writer.WritePackedUInt32((uint) value.NTCauseType);
            writer.WritePackedUInt32((uint) value.NTCauseObjectID);
        }
        /// <summary>
        /// Reads the timestamp first, then the seven fields exactly as the temporary reader does.
        /// </summary>
        public static NTS_SMExpire _ReadNTS_SMExpire_None(NetworkReader reader)
        {
            return new NTS_SMExpire{TimeStampEnd=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SMIDServer=(int) reader.ReadPackedUInt32(),SMIDClient=(int) reader.ReadPackedUInt32(),ItemID=(int) reader.ReadPackedUInt32(),MoodValue=(int) reader.ReadPackedUInt32(),NTCauseType=(byte) reader.ReadPackedUInt32(),NTCauseObjectID=(int) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// A remove carries only the object identity and the two SMID fields, with no timestamp.
        /// </summary>
        public static void _WriteNTS_SMRemove_None(NetworkWriter writer, NTS_SMRemove value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.SMIDServer);
            writer.WritePackedUInt32((uint) value.SMIDClient);
        }
        public static NTS_SMRemove _ReadNTS_SMRemove_None(NetworkReader reader)
        {
            return new NTS_SMRemove{NTIdentityIDObject=(int) reader.ReadPackedUInt32(),SMIDServer=(int) reader.ReadPackedUInt32(),SMIDClient=(int) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// Uses the same ushort count plus packed-element layout as the other int-array writers; a
        /// null array becomes count 0.
        /// </summary>
        public static void WriteInt32ArraySyncMoodsObjects(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Float counterpart of the int-array writers: a ushort count, then one four-byte float per
        /// element, with null sent as count 0. The message reader decodes it with
        /// _ReadArraySingle_None.
        /// </summary>
        public static void WriteSingleArraySyncMoodsValues(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    // Floats are written at fixed size, so a list of n values costs 2 + 4n bytes;
                    // for example, 10 values take 42 bytes.
                    writer.Write(value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Sends two parallel lists, object identities then mood values, each with its own count.
        /// Nothing here checks that the two lengths match, so keeping them paired is up to the
        /// caller.
        /// </summary>
        public static void _WriteNTS_SMSyncMoods_None(NetworkWriter writer, NTS_SMSyncMoods value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            WriteInt32ArraySyncMoodsObjects(writer, value.NTIdentityIDObjects);
            WriteSingleArraySyncMoodsValues(writer, value.MoodValues);
        }
        /// <summary>
        /// Reads the two lists in the writer's order. Because each list carries its own count, the
        /// reader takes both lengths from the stream rather than assuming they are equal.
        /// </summary>
        public static NTS_SMSyncMoods _ReadNTS_SMSyncMoods_None(NetworkReader reader)
        {
            return new NTS_SMSyncMoods{TimeStamp=(long) reader.ReadPackedUInt64(),NTIdentityIDObjects=_ReadArrayInt32_None(reader),MoodValues=_ReadArraySingle_None(reader)};
        }
        /// <summary>
        /// Same layout as WriteInt32ArraySyncMoodsObjects: ushort count, packed elements, null sent
        /// as 0.
        /// </summary>
        public static void WriteInt32ArraySyncMoralesObjects(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Same layout as WriteSingleArraySyncMoodsValues: ushort count, then fixed-size floats.
        /// </summary>
        public static void WriteSingleArraySyncMoralesValues(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.Write(value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Morale sync has the same wire layout as mood sync: timestamp, identity list, value list.
        /// The two messages produce identical bytes for identical inputs.
        /// </summary>
        public static void _WriteNTS_SMSyncMorales_None(NetworkWriter writer, NTS_SMSyncMorales value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            WriteInt32ArraySyncMoralesObjects(writer, value.NTIdentityIDObjects);
            WriteSingleArraySyncMoralesValues(writer, value.MoraleValues);
        }
        /// <summary>
        /// Reads timestamp, identity list and morale list in the writer's order, using the shared
        /// array readers.
        /// </summary>
        public static NTS_SMSyncMorales _ReadNTS_SMSyncMorales_None(NetworkReader reader)
        {
            return new NTS_SMSyncMorales{TimeStamp=(long) reader.ReadPackedUInt64(),NTIdentityIDObjects=_ReadArrayInt32_None(reader),MoraleValues=_ReadArraySingle_None(reader)};
        }
        /// <summary>
        /// Writes an expire message of seven packed fields: the timestamp first, then two object
        /// identities, the two SMID fields, the item ID and RSValue.
        /// </summary>
        public static void _WriteNTS_SRExpire_None(NetworkWriter writer, NTS_SRExpire value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStampEnd);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObject);
            writer.WritePackedUInt32((uint) value.NTIdentityIDObjectKey);
            writer.WritePackedUInt32((uint) value.SMIDServer);
            writer.WritePackedUInt32((uint) value.SMIDClient);
            writer.WritePackedUInt32((uint) value.ItemID);
            writer.WritePackedUInt32((uint) value.RSValue);
        }
        /// <summary>
        /// Reads the same seven fields. NTIdentityIDObject must come before NTIdentityIDObjectKey;
        /// both are packed ints, so swapping them would silently exchange the values.
        /// </summary>
        public static NTS_SRExpire _ReadNTS_SRExpire_None(NetworkReader reader)
        {
            return new NTS_SRExpire{TimeStampEnd=(long) reader.ReadPackedUInt64(),NTIdentityIDObject=(int) reader.ReadPackedUInt32(),NTIdentityIDObjectKey=(int) reader.ReadPackedUInt32(),SMIDServer=(int) reader.ReadPackedUInt32(),SMIDClient=(int) reader.ReadPackedUInt32(),ItemID=(int) reader.ReadPackedUInt32(),RSValue=(int) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// Sends a pair of NPC identities, a seed and a Type after a timestamp; NpcID0 always
        /// precedes NpcID1 on the wire.
        /// </summary>
        public static void _WriteNTS_AIRSManagerNpcRelationShipPartner_None(NetworkWriter writer, NTS_AIRSManagerNpcRelationShipPartner value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NpcID0);
            writer.WritePackedUInt32((uint) value.NpcID1);
            writer.WritePackedUInt32((uint) value.Seed);
            writer.WritePackedUInt32((uint) value.Type);
        }
        /// <summary>
        /// Type is narrowed to byte on read, so it survives only within 0 to 255; the other fields
        /// return to int or long through casts of the same width.
        /// </summary>
        public static NTS_AIRSManagerNpcRelationShipPartner _ReadNTS_AIRSManagerNpcRelationShipPartner_None(NetworkReader reader)
        {
            return new NTS_AIRSManagerNpcRelationShipPartner{TimeStamp=(long) reader.ReadPackedUInt64(),NpcID0=(int) reader.ReadPackedUInt32(),NpcID1=(int) reader.ReadPackedUInt32(),Seed=(int) reader.ReadPackedUInt32(),Type=(byte) reader.ReadPackedUInt32()};
        }
        /// <summary>
        /// Writes the tree identity list as a ushort count, then packed elements, with null sent as
        /// count 0.
        /// </summary>
        public static void WriteInt32ArrayCutTreeTrees(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Writes the job identity list in the same layout as the tree list.
        /// </summary>
        public static void WriteInt32ArrayCutTreeJobs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// A cut-tree job creation is the owner ID, the tree list, the job list and a byte array of
        /// types, in that order. The reader decodes both lists with _ReadArrayInt32_None and the
        /// bytes with ReadBytesAndSize.
        /// </summary>
        public static void _WriteNTS_TerrainJobCutTreeCreate_None(NetworkWriter writer, NTS_TerrainJobCutTreeCreate value)
        {
            writer.WritePackedUInt32((uint) value.OwnerID);
            WriteInt32ArrayCutTreeTrees(writer, value.NTIdentityIDsTrees);
            WriteInt32ArrayCutTreeJobs(writer, value.NTIdentityIDsJobs);
            // WriteBytesFull and ReadBytesAndSize are the library's paired length-prefixed
            // byte-array calls, so Types is sent raw, one byte per entry, rather than packed.
            writer.WriteBytesFull(value.Types);
        }
        /// <summary>
        /// Reads owner, trees, jobs and types in the writer's order. Each of the two int lists
        /// carries its own count, so their lengths can differ from each other and from Types.
        /// </summary>
        public static NTS_TerrainJobCutTreeCreate _ReadNTS_TerrainJobCutTreeCreate_None(NetworkReader reader)
        {
            return new NTS_TerrainJobCutTreeCreate{OwnerID=(int) reader.ReadPackedUInt32(),NTIdentityIDsTrees=_ReadArrayInt32_None(reader),NTIdentityIDsJobs=_ReadArrayInt32_None(reader),Types=reader.ReadBytesAndSize()};
        }
        /// <summary>
        /// Writes the plant identity list as a ushort count and packed elements, with null sent as
        /// 0.
        /// </summary>
        public static void WriteInt32ArrayCutPlantPlants(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Writes the job identity list for cut-plant creation, in the same layout.
        /// </summary>
        public static void WriteInt32ArrayCutPlantJobs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Cut-plant creation uses the same four-part layout as cut-tree creation, with the plant
        /// list in place of the tree list.
        /// </summary>
        public static void _WriteNTS_TerrainJobCutPlantCreate_None(NetworkWriter writer, NTS_TerrainJobCutPlantCreate value)
        {
            writer.WritePackedUInt32((uint) value.OwnerID);
            WriteInt32ArrayCutPlantPlants(writer, value.NTIdentityIDsPlants);
            WriteInt32ArrayCutPlantJobs(writer, value.NTIdentityIDsJobs);
            writer.WriteBytesFull(value.Types);
        }
        /// <summary>
        /// Reads owner, plant list, job list and type bytes in the writer's order.
        /// </summary>
        public static NTS_TerrainJobCutPlantCreate _ReadNTS_TerrainJobCutPlantCreate_None(NetworkReader reader)
        {
            return new NTS_TerrainJobCutPlantCreate{OwnerID=(int) reader.ReadPackedUInt32(),NTIdentityIDsPlants=_ReadArrayInt32_None(reader),NTIdentityIDsJobs=_ReadArrayInt32_None(reader),Types=reader.ReadBytesAndSize()};
        }
        /// <summary>
        /// Writes the animal identity list as a ushort count and packed elements, with null sent as
        /// 0.
        /// </summary>
        public static void WriteInt32ArrayHuntAnimalAnimals(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Writes the job identity list for hunt creation, in the same layout.
        /// </summary>
        public static void WriteInt32ArrayHuntAnimalJobs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Hunt-animal creation follows the same four-part layout, with the animal list first and
        /// the job list second.
        /// </summary>
        public static void _WriteNTS_TerrainJobHuntAnimalCreate_None(NetworkWriter writer, NTS_TerrainJobHuntAnimalCreate value)
        {
            writer.WritePackedUInt32((uint) value.OwnerID);
            WriteInt32ArrayHuntAnimalAnimals(writer, value.NTIdentityIDsAnimals);
            WriteInt32ArrayHuntAnimalJobs(writer, value.NTIdentityIDsJobs);
            writer.WriteBytesFull(value.Types);
        }
        /// <summary>
        /// Reads owner, animal list, job list and type bytes in the writer's order.
        /// </summary>
        public static NTS_TerrainJobHuntAnimalCreate _ReadNTS_TerrainJobHuntAnimalCreate_None(NetworkReader reader)
        {
            return new NTS_TerrainJobHuntAnimalCreate{OwnerID=(int) reader.ReadPackedUInt32(),NTIdentityIDsAnimals=_ReadArrayInt32_None(reader),NTIdentityIDsJobs=_ReadArrayInt32_None(reader),Types=reader.ReadBytesAndSize()};
        }
        /// <summary>
        /// Writes the build-component identity list as a ushort count and packed elements, with
        /// null sent as 0.
        /// </summary>
        public static void WriteInt32ArrayDestroyBuildComponents(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        public static void WriteInt32ArrayDestroyBuildComponentJobs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Writes the destroy-job header first: seven packed integers for the owner, Type, two
        /// material and color pairs, and Priority. The component list, the job list and the raw
        /// type bytes follow.
        /// </summary>
        public static void _WriteNTS_TerrainJobDestroyBuildComponentCreate_None(NetworkWriter writer, NTS_TerrainJobDestroyBuildComponentCreate value)
        {
            writer.WritePackedUInt32((uint) value.OwnerID);
            writer.WritePackedUInt32((uint) value.Type);
            writer.WritePackedUInt32((uint) value.MaterialID0);
            writer.WritePackedUInt32((uint) value.ColorID0);
            writer.WritePackedUInt32((uint) value.MaterialID1);
            writer.WritePackedUInt32((uint) value.ColorID1);
            // Priority is the last scalar; the reader expects all seven scalars before the first
            // count prefix.
            writer.WritePackedUInt32((uint) value.Priority);
            WriteInt32ArrayDestroyBuildComponents(writer, value.NTIdentityIDsBuildComponents);
            WriteInt32ArrayDestroyBuildComponentJobs(writer, value.NTIdentityIDsJobs);
            writer.WriteBytesFull(value.Types);
        }
        /// <summary>
        /// Reads the ten parts in order. Type alone is narrowed to byte and keeps values 0 to 255,
        /// while the material, color and priority fields return as ints.
        /// </summary>
        public static NTS_TerrainJobDestroyBuildComponentCreate _ReadNTS_TerrainJobDestroyBuildComponentCreate_None(NetworkReader reader)
        {
            return new NTS_TerrainJobDestroyBuildComponentCreate{OwnerID=(int) reader.ReadPackedUInt32(),Type=(byte) reader.ReadPackedUInt32(),MaterialID0=(int) reader.ReadPackedUInt32(),ColorID0=(int) reader.ReadPackedUInt32(),MaterialID1=(int) reader.ReadPackedUInt32(),ColorID1=(int) reader.ReadPackedUInt32(),Priority=(int) reader.ReadPackedUInt32(),NTIdentityIDsBuildComponents=_ReadArrayInt32_None(reader),NTIdentityIDsJobs=_ReadArrayInt32_None(reader),Types=reader.ReadBytesAndSize()};
        }
        /// <summary>
        /// Writes the block identity list as a ushort count and packed elements, with null sent as
        /// 0.
        /// </summary>
        public static void WriteInt32ArrayMineBlocksBlocks(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Writes the job identity list for mining, in the same layout.
        /// </summary>
        public static void WriteInt32ArrayMineBlocksJobs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Mine-blocks creation follows the same four-part layout: owner, block list, job list,
        /// type bytes.
        /// </summary>
        public static void _WriteNTS_TerrainJobMineBlocksCreate_None(NetworkWriter writer, NTS_TerrainJobMineBlocksCreate value)
        {
            writer.WritePackedUInt32((uint) value.OwnerID);
            WriteInt32ArrayMineBlocksBlocks(writer, value.NTIdentityIDsBlocks);
            WriteInt32ArrayMineBlocksJobs(writer, value.NTIdentityIDsJobs);
            writer.WriteBytesFull(value.Types);
        }
        /// <summary>
        /// Reads owner, block list, job list and type bytes in the writer's order.
        /// </summary>
        public static NTS_TerrainJobMineBlocksCreate _ReadNTS_TerrainJobMineBlocksCreate_None(NetworkReader reader)
        {
            return new NTS_TerrainJobMineBlocksCreate{OwnerID=(int) reader.ReadPackedUInt32(),NTIdentityIDsBlocks=_ReadArrayInt32_None(reader),NTIdentityIDsJobs=_ReadArrayInt32_None(reader),Types=reader.ReadBytesAndSize()};
        }
        /// <summary>
        /// Writes the identity list being removed, as a ushort count and packed elements, with null
        /// sent as 0.
        /// </summary>
        public static void WriteInt32ArrayCutTreeRemoveIDs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// A cut-tree removal carries the owner ID, a single identity list and the type bytes, with
        /// no separate job list.
        /// </summary>
        public static void _WriteNTS_TerrainJobCutTreeRemove_None(NetworkWriter writer, NTS_TerrainJobCutTreeRemove value)
        {
            writer.WritePackedUInt32((uint) value.OwnerID);
            WriteInt32ArrayCutTreeRemoveIDs(writer, value.NTIdentityIDs);
            writer.WriteBytesFull(value.Types);
        }
        /// <summary>
        /// Reads owner, identity list and type bytes. Only one count-prefixed int list precedes the
        /// bytes here, unlike the create messages, which have two.
        /// </summary>
        public static NTS_TerrainJobCutTreeRemove _ReadNTS_TerrainJobCutTreeRemove_None(NetworkReader reader)
        {
            return new NTS_TerrainJobCutTreeRemove{OwnerID=(int) reader.ReadPackedUInt32(),NTIdentityIDs=_ReadArrayInt32_None(reader),Types=reader.ReadBytesAndSize()};
        }
        /// <summary>
        /// Writes the plant identity list for removal, as a ushort count and packed elements, with
        /// null sent as 0.
        /// </summary>
        public static void WriteInt32ArrayCutPlantRemoveIDs(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort count = (ushort)value.Length;
                writer.Write(count);
                for (ushort i = 0; i < value.Length; i = (ushort)(i + 1))
                {
                    writer.WritePackedUInt32((uint) value[(int) i]);
                }
            }
        }
        /// <summary>
        /// Cut-plant removal matches the cut-tree removal layout: owner ID, identity list, type
        /// bytes.
        /// </summary>
        public static void _WriteNTS_TerrainJobCutPlantRemove_None(NetworkWriter writer, NTS_TerrainJobCutPlantRemove value)
        {
            writer.WritePackedUInt32((uint) value.OwnerID);
            WriteInt32ArrayCutPlantRemoveIDs(writer, value.NTIdentityIDs);
            writer.WriteBytesFull(value.Types);
        }
    }
}
