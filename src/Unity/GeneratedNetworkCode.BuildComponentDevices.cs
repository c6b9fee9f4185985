/*
 * Turns build-component and building-placement network messages into bytes and back, using UNET's
 * NetworkWriter and NetworkReader. Every writer here is a static method that writes one struct's
 * fields, and every reader creates a new struct and fills it from the stream. Where both halves of
 * a message are shown, the reader reads the fields in the same order the writer wrote them. The
 * format has no field tags, so changing the order or type of one field on one side shifts every
 * later read. Integers go through packed variable-length encodings with unchecked casts, while
 * booleans, floats, enums, vectors and strings use the fixed Write/Read overloads. Arrays carry a
 * UInt16 count prefix, and nested structs are written inline by their own helper, so composite
 * messages are built from the smaller per-element routines.
 */
using System;
using UnityEngine.Networking;

namespace Unity
{
    public partial class GeneratedNetworkCode
    {
        /// <summary>
        /// Reads two packed integers in order: the component identity id, then the reason code.
        /// </summary>
        public static NTS_BuildComponentActionInValid _ReadNTS_BuildComponentActionInValid_None(NetworkReader reader)
        {
            NTS_BuildComponentActionInValid value = new NTS_BuildComponentActionInValid();
            // Written as a packed UInt32 and cast back to int without a check, so negative ids
            // survive the trip; for example -1 becomes 4294967295 on the wire and turns back into
            // -1 here, but uses the longest packed form.
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.Reason = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Writes the target component's identity id followed by the ammo id;
        /// _ReadNTS_BuildComponentArtilleryChangeAmmo_None reads them back in this order.
        /// </summary>
        public static void _WriteNTS_BuildComponentArtilleryChangeAmmo_None(NetworkWriter writer, NTS_BuildComponentArtilleryChangeAmmo value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.AmmoID);
        }
        /// <summary>
        /// Reads the ids in the order the writer above emits them: component first, then ammo.
        /// </summary>
        public static NTS_BuildComponentArtilleryChangeAmmo _ReadNTS_BuildComponentArtilleryChangeAmmo_None(NetworkReader reader)
        {
            NTS_BuildComponentArtilleryChangeAmmo value = new NTS_BuildComponentArtilleryChangeAmmo();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.AmmoID = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Field order is timestamp, component id, target id, seed; the matching reader relies on
        /// exactly this sequence.
        /// </summary>
        public static void _WriteNTS_BuildComponentTurretSetTarget_None(NetworkWriter writer, NTS_BuildComponentTurretSetTarget value)
        {
            // The long timestamp is cast to UInt64 so the 64-bit packed encoding can be used; the
            // reader casts it back to long, keeping the same bits.
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDTarget);
            // The seed goes through the same unsigned packed path as the ids, so any int value,
            // including negatives, comes back unchanged.
            writer.WritePackedUInt32((UInt32)value.Seed);
        }
        /// <summary>
        /// Mirrors the turret target writer: 64-bit timestamp first, then three packed 32-bit
        /// values.
        /// </summary>
        public static NTS_BuildComponentTurretSetTarget _ReadNTS_BuildComponentTurretSetTarget_None(NetworkReader reader)
        {
            NTS_BuildComponentTurretSetTarget value = new NTS_BuildComponentTurretSetTarget();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.NTIdentityIDTarget = (int)reader.ReadPackedUInt32();
            value.Seed = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Writes the component id and then four booleans, one byte each; the flag order is part of
        /// the wire format.
        /// </summary>
        public static void _WriteNTS_BuildComponentTurretSetState_None(NetworkWriter writer, NTS_BuildComponentTurretSetState value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.Write(value.IsSearchNpcsMain);
            writer.Write(value.IsSearchNpcsHostile);
            writer.Write(value.IsSearchAnimalMain);
            writer.Write(value.IsSearchAnimalsHostile);
        }
        /// <summary>
        /// Reads the four search flags in the order the writer wrote them; swapping two reads would
        /// quietly swap the meanings without any error.
        /// </summary>
        public static NTS_BuildComponentTurretSetState _ReadNTS_BuildComponentTurretSetState_None(NetworkReader reader)
        {
            NTS_BuildComponentTurretSetState value = new NTS_BuildComponentTurretSetState();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.IsSearchNpcsMain = reader.ReadBoolean();
            value.IsSearchNpcsHostile = reader.ReadBoolean();
            value.IsSearchAnimalMain = reader.ReadBoolean();
            value.IsSearchAnimalsHostile = reader.ReadBoolean();
            return value;
        }
        /// <summary>
        /// Mixes packed integers and single-byte booleans; Type sits between the change flags and
        /// IsInvalid, and the reader must follow the same layout.
        /// </summary>
        public static void _WriteNTS_BuildComponentAnimalCageUpdate_None(NetworkWriter writer, NTS_BuildComponentAnimalCageUpdate value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.Write(value.IsWFSVUpdate);
            writer.Write(value.IsChangeType);
            writer.Write(value.IsChangePreferNpc);
            // Type is a byte widened to UInt32 for packed writing; values from 0 to 255 are small
            // enough to take little space.
            writer.WritePackedUInt32((UInt32)value.Type);
            writer.Write(value.IsInvalid);
            writer.Write(value.IsTenseMechanism);
            writer.WritePackedUInt32((UInt32)value.ItemAnimalLureID);
        }
        /// <summary>
        /// Reads the animal cage update in the writer's order: timestamp, id, three flags, type,
        /// two flags, lure id.
        /// </summary>
        public static NTS_BuildComponentAnimalCageUpdate _ReadNTS_BuildComponentAnimalCageUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentAnimalCageUpdate value = new NTS_BuildComponentAnimalCageUpdate();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.IsWFSVUpdate = reader.ReadBoolean();
            value.IsChangeType = reader.ReadBoolean();
            value.IsChangePreferNpc = reader.ReadBoolean();
            // Narrowing to byte keeps only the low 8 bits; any byte the writer sent (0 to 255)
            // round-trips exactly, for example 7 goes out as packed 7 and comes back as 7.
            value.Type = (byte)reader.ReadPackedUInt32();
            value.IsInvalid = reader.ReadBoolean();
            value.IsTenseMechanism = reader.ReadBoolean();
            value.ItemAnimalLureID = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Carries only a timestamp and the component identity id.
        /// </summary>
        public static void _WriteNTS_BuildComponentGraveBuryCreature_None(NetworkWriter writer, NTS_BuildComponentGraveBuryCreature value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
        }
        /// <summary>
        /// Reads the timestamp before the id, matching the grave writer.
        /// </summary>
        public static NTS_BuildComponentGraveBuryCreature _ReadNTS_BuildComponentGraveBuryCreature_None(NetworkReader reader)
        {
            NTS_BuildComponentGraveBuryCreature value = new NTS_BuildComponentGraveBuryCreature();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Writes the component id followed by TPNL.
        /// </summary>
        public static void _WriteNTS_BuildComponentDoorTPNL_None(NetworkWriter writer, NTS_BuildComponentDoorTPNL value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            // TPNL is already unsigned, so it is packed without a cast, and the reader assigns it
            // without one.
            writer.WritePackedUInt32(value.TPNL);
        }
        /// <summary>
        /// Reads the id and then TPNL as packed unsigned values.
        /// </summary>
        public static NTS_BuildComponentDoorTPNL _ReadNTS_BuildComponentDoorTPNL_None(NetworkReader reader)
        {
            NTS_BuildComponentDoorTPNL value = new NTS_BuildComponentDoorTPNL();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.TPNL = reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Writes the component id and one boolean flag.
        /// </summary>
        public static void _WriteNTS_BuildComponentLightningProtectorSetState_None(NetworkWriter writer, NTS_BuildComponentLightningProtectorSetState value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.Write(value.IsConnectedWithPowerSystem);
        }
        /// <summary>
        /// Reads the id, then the single flag byte.
        /// </summary>
        public static NTS_BuildComponentLightningProtectorSetState _ReadNTS_BuildComponentLightningProtectorSetState_None(NetworkReader reader)
        {
            NTS_BuildComponentLightningProtectorSetState value = new NTS_BuildComponentLightningProtectorSetState();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.IsConnectedWithPowerSystem = reader.ReadBoolean();
            return value;
        }
        /// <summary>
        /// Both MaterialType and Type are strings, written with the writer's string overload, which
        /// puts a length before the characters.
        /// </summary>
        public static void _WriteNTS_BuildComponentTestTargetChangeMaterial_None(NetworkWriter writer, NTS_BuildComponentTestTargetChangeMaterial value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.Write(value.MaterialType);
            writer.Write(value.Type);
        }
        /// <summary>
        /// Reads the two strings in the same order as the writer; if the order were swapped,
        /// MaterialType and Type would trade values.
        /// </summary>
        public static NTS_BuildComponentTestTargetChangeMaterial _ReadNTS_BuildComponentTestTargetChangeMaterial_None(NetworkReader reader)
        {
            NTS_BuildComponentTestTargetChangeMaterial value = new NTS_BuildComponentTestTargetChangeMaterial();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.MaterialType = reader.ReadString();
            value.Type = reader.ReadString();
            return value;
        }
        /// <summary>
        /// Per-element writer for sprinkler entries, called once per item by the array writer
        /// below.
        /// </summary>
        public static void _WriteNTS_BuildComponentSprinklerUpdate_None(NetworkWriter writer, NTS_BuildComponentSprinklerUpdate value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.Type);
        }
        /// <summary>
        /// Writes a UInt16 element count followed by each element in index order.
        /// </summary>
        public static void _WriteArrayNTS_BuildComponentSprinklerUpdate_None(NetworkWriter writer, NTS_BuildComponentSprinklerUpdate[] value)
        {
            // A null array is written as count 0, so after reading it comes back as an empty
            // array, not as null.
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            // The count is a fixed two-byte UInt16 and is not packed; the matching reader reads it
            // with ReadUInt16.
            writer.Write((UInt16)value.Length);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                _WriteNTS_BuildComponentSprinklerUpdate_None(writer, value[i]);
            }
        }
        /// <summary>
        /// A batch message: one shared timestamp followed by the whole counted array of sprinkler
        /// entries.
        /// </summary>
        public static void _WriteNTS_BuildComponentSprinklerUpdates_None(NetworkWriter writer, NTS_BuildComponentSprinklerUpdates value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            _WriteArrayNTS_BuildComponentSprinklerUpdate_None(writer, value.NTS_BuildComponentSprinklerUpdate);
        }
        /// <summary>
        /// Reads the id and narrows the packed Type back to byte, mirroring the per-element writer.
        /// </summary>
        public static NTS_BuildComponentSprinklerUpdate _ReadNTS_BuildComponentSprinklerUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentSprinklerUpdate value = new NTS_BuildComponentSprinklerUpdate();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.Type = (byte)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Rebuilds the array from the UInt16 count prefix by calling the per-element reader once
        /// for each slot.
        /// </summary>
        public static NTS_BuildComponentSprinklerUpdate[] _ReadArrayNTS_BuildComponentSprinklerUpdate_None(NetworkReader reader)
        {
            // ReadUInt16 gives a count from 0 to 65535, so the array size can never be negative.
            int count = reader.ReadUInt16();
            // A count of 0 gives a new zero-length array; callers can use Length without a null
            // check.
            if (count == 0)
            {
                return new NTS_BuildComponentSprinklerUpdate[0];
            }
            var result = new NTS_BuildComponentSprinklerUpdate[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = _ReadNTS_BuildComponentSprinklerUpdate_None(reader);
            }
            return result;
        }
        /// <summary>
        /// Reads the timestamp, then hands the rest of the stream to the array reader, following
        /// the batch writer's order.
        /// </summary>
        public static NTS_BuildComponentSprinklerUpdates _ReadNTS_BuildComponentSprinklerUpdates_None(NetworkReader reader)
        {
            NTS_BuildComponentSprinklerUpdates value = new NTS_BuildComponentSprinklerUpdates();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTS_BuildComponentSprinklerUpdate = _ReadArrayNTS_BuildComponentSprinklerUpdate_None(reader);
            return value;
        }
        /// <summary>
        /// Writes a timestamp and two component identity ids; the order of the two ids is kept.
        /// </summary>
        public static void _WriteNTS_BuildComponentReactorComponentConnect_None(NetworkWriter writer, NTS_BuildComponentReactorComponentConnect value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent0);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent1);
        }
        /// <summary>
        /// Reads the two ids in the order they were written, so NTIdentityIDBuildComponent0 and 1
        /// keep their positions.
        /// </summary>
        public static NTS_BuildComponentReactorComponentConnect _ReadNTS_BuildComponentReactorComponentConnect_None(NetworkReader reader)
        {
            NTS_BuildComponentReactorComponentConnect value = new NTS_BuildComponentReactorComponentConnect();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent0 = (int)reader.ReadPackedUInt32();
            value.NTIdentityIDBuildComponent1 = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Combines packed ids, a fixed 4-byte enum, two booleans and a nested item resource
        /// written by its own helper.
        /// </summary>
        public static void _WriteNTS_BuildComponentReactorReactorStateUpdate_None(NetworkWriter writer, NTS_BuildComponentReactorReactorStateUpdate value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            // The enum is written as a plain 4-byte int, not packed; the reader uses ReadInt32 and
            // casts back to ReactorStateController.STATE.
            writer.Write((int)value.State);
            writer.Write(value.IsPreExplosion);
            writer.Write(value.IsChangeFuelRod);
            // The nested resource is written inline with no length prefix, so its own reader must
            // consume exactly what this writes.
            _WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnitResource);
        }
        /// <summary>
        /// Reads the reactor state update in the writer's order; the nested resource read comes
        /// last because it was written last.
        /// </summary>
        public static NTS_BuildComponentReactorReactorStateUpdate _ReadNTS_BuildComponentReactorReactorStateUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentReactorReactorStateUpdate value = new NTS_BuildComponentReactorReactorStateUpdate();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            // Any int is accepted and cast to the enum; this method does not check that the value
            // names a defined member.
            value.State = (ReactorStateController.STATE)reader.ReadInt32();
            value.IsPreExplosion = reader.ReadBoolean();
            value.IsChangeFuelRod = reader.ReadBoolean();
            value.NTS_ItemUnitResource = _ReadNTS_ItemUnitResource_None(reader);
            return value;
        }
        /// <summary>
        /// Unlike the state update, the nested resource comes before the trailing IsDone flag, and
        /// the reader keeps that position.
        /// </summary>
        public static void _WriteNTS_BuildComponentReactorFuelRodUpdate_None(NetworkWriter writer, NTS_BuildComponentReactorFuelRodUpdate value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            _WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnitResource);
            writer.Write(value.IsDone);
        }
        /// <summary>
        /// Reads the nested resource before IsDone; reading IsDone first would take a byte that
        /// belongs to the resource.
        /// </summary>
        public static NTS_BuildComponentReactorFuelRodUpdate _ReadNTS_BuildComponentReactorFuelRodUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentReactorFuelRodUpdate value = new NTS_BuildComponentReactorFuelRodUpdate();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.NTS_ItemUnitResource = _ReadNTS_ItemUnitResource_None(reader);
            value.IsDone = reader.ReadBoolean();
            return value;
        }
        /// <summary>
        /// Temperature and fuel-rod status are floats written as fixed 4-byte values, so they come
        /// back unchanged.
        /// </summary>
        public static void _WriteNTS_BuildComponentReactorSyncUpdate_None(NetworkWriter writer, NTS_BuildComponentReactorSyncUpdate value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            // The float overload keeps full single precision; no packing or rounding is applied.
            writer.Write(value.TemperatureCurrent);
            writer.Write(value.FuelRodStatusCurrent);
        }
        /// <summary>
        /// ReadSingle is called twice in the writer's order: temperature first, then fuel-rod
        /// status.
        /// </summary>
        public static NTS_BuildComponentReactorSyncUpdate _ReadNTS_BuildComponentReactorSyncUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentReactorSyncUpdate value = new NTS_BuildComponentReactorSyncUpdate();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.TemperatureCurrent = reader.ReadSingle();
            value.FuelRodStatusCurrent = reader.ReadSingle();
            return value;
        }
        /// <summary>
        /// Three booleans followed by a float temperature, after the usual timestamp and id header.
        /// </summary>
        public static void _WriteNTS_BuildComponentReactorCoreUpdate_None(NetworkWriter writer, NTS_BuildComponentReactorCoreUpdate value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.Write(value.IsOn);
            writer.Write(value.IsCoolingOn);
            writer.Write(value.IsAlarmOn);
            writer.Write(value.TemperatureCurrent);
        }
        /// <summary>
        /// Mirrors the core writer: three one-byte flags, then a 4-byte float.
        /// </summary>
        public static NTS_BuildComponentReactorCoreUpdate _ReadNTS_BuildComponentReactorCoreUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentReactorCoreUpdate value = new NTS_BuildComponentReactorCoreUpdate();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.IsOn = reader.ReadBoolean();
            value.IsCoolingOn = reader.ReadBoolean();
            value.IsAlarmOn = reader.ReadBoolean();
            value.TemperatureCurrent = reader.ReadSingle();
            return value;
        }
        /// <summary>
        /// GenerationIndex is a packed integer placed between the id and the two flags.
        /// </summary>
        public static void _WriteNTS_BuildComponentReactorComponentSetStateUpdate_None(NetworkWriter writer, NTS_BuildComponentReactorComponentSetStateUpdate value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.GenerationIndex);
            writer.Write(value.IsCoolingOn);
            writer.Write(value.IsAlarmOn);
        }
        /// <summary>
        /// Reads GenerationIndex before the two flags, matching the writer.
        /// </summary>
        public static NTS_BuildComponentReactorComponentSetStateUpdate _ReadNTS_BuildComponentReactorComponentSetStateUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentReactorComponentSetStateUpdate value = new NTS_BuildComponentReactorComponentSetStateUpdate();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.GenerationIndex = (int)reader.ReadPackedUInt32();
            value.IsCoolingOn = reader.ReadBoolean();
            value.IsAlarmOn = reader.ReadBoolean();
            return value;
        }
        /// <summary>
        /// Writes a timestamp, the component id and an index, each packed.
        /// </summary>
        public static void _WriteNTS_BuildComponentDisposalDestroyItem_None(NetworkWriter writer, NTS_BuildComponentDisposalDestroyItem value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.Index);
        }
        /// <summary>
        /// Reads the three packed values in the order the writer wrote them.
        /// </summary>
        public static NTS_BuildComponentDisposalDestroyItem _ReadNTS_BuildComponentDisposalDestroyItem_None(NetworkReader reader)
        {
            NTS_BuildComponentDisposalDestroyItem value = new NTS_BuildComponentDisposalDestroyItem();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.Index = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// IsInvalid is an int here, not a boolean, so it goes through the packed 32-bit path like
        /// the ids.
        /// </summary>
        public static void _WriteNTS_BuildComponentEntertainmentUpdateAny_None(NetworkWriter writer, NTS_BuildComponentEntertainmentUpdateAny value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.CardGameID);
            // Cast to UInt32 like the ids; the reader casts it back to int, so any int value is
            // kept.
            writer.WritePackedUInt32((UInt32)value.IsInvalid);
        }
        /// <summary>
        /// Reads the timestamp, component id, card game id and IsInvalid in the writer's order.
        /// </summary>
        public static NTS_BuildComponentEntertainmentUpdateAny _ReadNTS_BuildComponentEntertainmentUpdateAny_None(NetworkReader reader)
        {
            NTS_BuildComponentEntertainmentUpdateAny value = new NTS_BuildComponentEntertainmentUpdateAny();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.CardGameID = (int)reader.ReadPackedUInt32();
            value.IsInvalid = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// The NPC identity id comes before the component id, unlike most messages in this file,
        /// which start with the component id.
        /// </summary>
        public static void _WriteNTS_BuildComponentEntertainmentLinkNpc_None(NetworkWriter writer, NTS_BuildComponentEntertainmentLinkNpc value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTidentityIDNpc);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.SlotIndex);
            writer.Write(value.IsLink);
            writer.Write(value.IsFinished);
        }
        /// <summary>
        /// Reads the NPC id first, then the component id and slot, then the two flags, matching the
        /// writer.
        /// </summary>
        public static NTS_BuildComponentEntertainmentLinkNpc _ReadNTS_BuildComponentEntertainmentLinkNpc_None(NetworkReader reader)
        {
            NTS_BuildComponentEntertainmentLinkNpc value = new NTS_BuildComponentEntertainmentLinkNpc();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTidentityIDNpc = (int)reader.ReadPackedUInt32();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.SlotIndex = (int)reader.ReadPackedUInt32();
            value.IsLink = reader.ReadBoolean();
            value.IsFinished = reader.ReadBoolean();
            return value;
        }
        /// <summary>
        /// Writes a one-byte blocked flag followed by a 4-byte float Time.
        /// </summary>
        public static void _WriteNTS_BuildComponentEntertainmentSetBlocked_None(NetworkWriter writer, NTS_BuildComponentEntertainmentSetBlocked value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.Write(value.IsBlocked);
            // Time is a float, not a timestamp, so it uses the fixed float overload and not packed
            // 64-bit encoding.
            writer.Write(value.Time);
        }
        /// <summary>
        /// Reads the blocked flag, then the float time, after the header.
        /// </summary>
        public static NTS_BuildComponentEntertainmentSetBlocked _ReadNTS_BuildComponentEntertainmentSetBlocked_None(NetworkReader reader)
        {
            NTS_BuildComponentEntertainmentSetBlocked value = new NTS_BuildComponentEntertainmentSetBlocked();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.IsBlocked = reader.ReadBoolean();
            value.Time = reader.ReadSingle();
            return value;
        }
        /// <summary>
        /// State is packed like the ids, and then a nested NPC skill structure is written inline by
        /// its own helper.
        /// </summary>
        public static void _WriteNTS_BuildComponentSpaceProgramUpdate_None(NetworkWriter writer, NTS_BuildComponentSpaceProgramUpdate value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((UInt32)value.State);
            // No length prefix is written for the nested structure, so the stream stays aligned
            // only if its writer and reader match each other.
            _WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }
        /// <summary>
        /// Reads the header and State, then passes the reader to the nested skill reader, which
        /// consumes the remaining fields of this message.
        /// </summary>
        public static NTS_BuildComponentSpaceProgramUpdate _ReadNTS_BuildComponentSpaceProgramUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentSpaceProgramUpdate value = new NTS_BuildComponentSpaceProgramUpdate();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.State = (int)reader.ReadPackedUInt32();
            value.NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader);
            return value;
        }
        /// <summary>
        /// Has no timestamp; writes only the component id and a Vector3 hit position.
        /// </summary>
        public static void _WriteNTS_BuildComponentArtillerySetSettingsClient_None(NetworkWriter writer, NTS_BuildComponentArtillerySetSettingsClient value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentityIDBuildComponent);
            // The Vector3 overload writes three floats, x, y, z, which ReadVector3 reads back in
            // the same order.
            writer.Write(value.HitPosition);
        }
        /// <summary>
        /// Reads the id and then the three-float hit position.
        /// </summary>
        public static NTS_BuildComponentArtillerySetSettingsClient _ReadNTS_BuildComponentArtillerySetSettingsClient_None(NetworkReader reader)
        {
            NTS_BuildComponentArtillerySetSettingsClient value = new NTS_BuildComponentArtillerySetSettingsClient();
            value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
            value.HitPosition = reader.ReadVector3();
            return value;
        }
        /// <summary>
        /// Floor placement message: header fields, a byte array of indices, then an int array of
        /// identity ids.
        /// </summary>
        public static void _WriteNTS_BuildFloorInfoTotal_None(NetworkWriter writer, NTS_BuildFloorInfoTotal value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.Write(value.IsInstantBuild);
            // OwnerID is written before ItemID here, while the wall and battlement writers put
            // ItemID first; each reader follows only its own writer.
            writer.WritePackedUInt32((UInt32)value.OwnerID);
            writer.WritePackedUInt32((UInt32)value.Priority);
            writer.WritePackedUInt32((UInt32)value.TerrainBlockStart);
            writer.WritePackedUInt32((UInt32)value.TerrainBlockEnd);
            writer.WritePackedUInt32((UInt32)value.ItemID);
            // WriteBytesFull writes a length before the bytes; the reader below uses
            // ReadBytesAndSize, which expects that layout.
            writer.WriteBytesFull(value.NTIdentityIdIndices);
            // The id list is written last through the shared Int32 array helper, after the index
            // bytes.
            _WriteArrayInt32_None(writer, value.NTIdentityIds);
        }
        /// <summary>
        /// Reads the floor message in the writer's order, with OwnerID and Priority before the
        /// terrain block range and ItemID.
        /// </summary>
        public static NTS_BuildFloorInfoTotal _ReadNTS_BuildFloorInfoTotal_None(NetworkReader reader)
        {
            NTS_BuildFloorInfoTotal value = new NTS_BuildFloorInfoTotal();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.IsInstantBuild = reader.ReadBoolean();
            value.OwnerID = (int)reader.ReadPackedUInt32();
            value.Priority = (byte)reader.ReadPackedUInt32();
            value.TerrainBlockStart = (int)reader.ReadPackedUInt32();
            value.TerrainBlockEnd = (int)reader.ReadPackedUInt32();
            value.ItemID = (int)reader.ReadPackedUInt32();
            // Reads the length-prefixed byte block written by WriteBytesFull; the two calls must
            // be used as a pair.
            value.NTIdentityIdIndices = reader.ReadBytesAndSize();
            value.NTIdentityIds = _ReadArrayInt32_None(reader);
            return value;
        }
        /// <summary>
        /// Writes the three Int16 coordinates as packed 32-bit values.
        /// </summary>
        public static void _WriteNTS_TerrainBlock_None(NetworkWriter writer, NTS_TerrainBlock value)
        {
            // A negative Int16 is sign-extended by the cast, for example -1 becomes 4294967295, so
            // it takes the longest packed form.
            writer.WritePackedUInt32((UInt32)value.X);
            writer.WritePackedUInt32((UInt32)value.Y);
            writer.WritePackedUInt32((UInt32)value.Z);
        }
        /// <summary>
        /// Writes one wall entry: its identity id followed by an inline terrain block of three
        /// coordinates.
        /// </summary>
        public static void _WriteNTS_BuildWallInfoSingle_None(NetworkWriter writer, NTS_BuildWallInfoSingle value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentidyID);
            _WriteNTS_TerrainBlock_None(writer, value.TerrainBlockIndex);
        }
        /// <summary>
        /// Same counted-array layout as the sprinkler writer: UInt16 count, then each wall entry,
        /// with null written as 0.
        /// </summary>
        public static void _WriteArrayNTS_BuildWallInfoSingle_None(NetworkWriter writer, NTS_BuildWallInfoSingle[] value)
        {
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            writer.Write((UInt16)value.Length);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                _WriteNTS_BuildWallInfoSingle_None(writer, value[i]);
            }
        }
        /// <summary>
        /// Wall placement message: header, two material ids, a Vector3 offset, a 4-byte rotation
        /// enum, then the counted wall entries.
        /// </summary>
        public static void _WriteNTS_BuildWallInfoTotal_None(NetworkWriter writer, NTS_BuildWallInfoTotal value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.Write(value.IsInstantBuild);
            writer.WritePackedUInt32((UInt32)value.ItemID);
            writer.WritePackedUInt32((UInt32)value.OwnerID);
            writer.WritePackedUInt32((UInt32)value.Priority);
            writer.WritePackedUInt32((UInt32)value.MaterialID0);
            writer.WritePackedUInt32((UInt32)value.MaterialID1);
            // OffSet is written as three floats; the reader uses ReadVector3 at the same position.
            writer.Write(value.OffSet);
            // The rotation enum is written as a fixed 4-byte int and read back with ReadInt32.
            writer.Write((int)value.RotationType);
            _WriteArrayNTS_BuildWallInfoSingle_None(writer, value.NTS_BuildWallInfosSingle);
        }
        /// <summary>
        /// Reads the three coordinates in X, Y, Z order, narrowing each packed value to Int16.
        /// </summary>
        public static NTS_TerrainBlock _ReadNTS_TerrainBlock_None(NetworkReader reader)
        {
            NTS_TerrainBlock value = new NTS_TerrainBlock();
            // Narrowing keeps the low 16 bits, so a sign-extended value comes back as the
            // original: 4294967295 becomes -1, and 5 stays 5.
            value.X = (Int16)reader.ReadPackedUInt32();
            value.Y = (Int16)reader.ReadPackedUInt32();
            value.Z = (Int16)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Reads the identity id, then calls the terrain block reader, in the same order as the
        /// wall entry writer.
        /// </summary>
        public static NTS_BuildWallInfoSingle _ReadNTS_BuildWallInfoSingle_None(NetworkReader reader)
        {
            NTS_BuildWallInfoSingle value = new NTS_BuildWallInfoSingle();
            value.NTIdentidyID = (int)reader.ReadPackedUInt32();
            value.TerrainBlockIndex = _ReadNTS_TerrainBlock_None(reader);
            return value;
        }
        /// <summary>
        /// Rebuilds the wall entries from the UInt16 count; a count of 0 gives an empty array, not
        /// null.
        /// </summary>
        public static NTS_BuildWallInfoSingle[] _ReadArrayNTS_BuildWallInfoSingle_None(NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new NTS_BuildWallInfoSingle[0];
            }
            var result = new NTS_BuildWallInfoSingle[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = _ReadNTS_BuildWallInfoSingle_None(reader);
            }
            return result;
        }
        /// <summary>
        /// Reads the wall message in the writer's order, with the counted entry array last.
        /// </summary>
        public static NTS_BuildWallInfoTotal _ReadNTS_BuildWallInfoTotal_None(NetworkReader reader)
        {
            NTS_BuildWallInfoTotal value = new NTS_BuildWallInfoTotal();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.IsInstantBuild = reader.ReadBoolean();
            value.ItemID = (int)reader.ReadPackedUInt32();
            value.OwnerID = (int)reader.ReadPackedUInt32();
            value.Priority = (byte)reader.ReadPackedUInt32();
            value.MaterialID0 = (int)reader.ReadPackedUInt32();
            value.MaterialID1 = (int)reader.ReadPackedUInt32();
            value.OffSet = reader.ReadVector3();
            value.RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32();
            value.NTS_BuildWallInfosSingle = _ReadArrayNTS_BuildWallInfoSingle_None(reader);
            return value;
        }
        /// <summary>
        /// Unlike the wall entry, the battlement's TerrainBlock is a single packed integer, not a
        /// three-coordinate structure.
        /// </summary>
        public static void _WriteNTS_BuildBattlementInfoSingle_None(NetworkWriter writer, NTS_BuildBattlementInfoSingle value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentidyID);
            // Cast and packed like an id, so its reader restores it with an int cast.
            writer.WritePackedUInt32((UInt32)value.TerrainBlock);
        }
        /// <summary>
        /// Counted-array writer for battlement entries: UInt16 count, then each entry; null is
        /// written as count 0.
        /// </summary>
        public static void _WriteArrayNTS_BuildBattlementInfoSingle_None(NetworkWriter writer, NTS_BuildBattlementInfoSingle[] value)
        {
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            writer.Write((UInt16)value.Length);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                _WriteNTS_BuildBattlementInfoSingle_None(writer, value[i]);
            }
        }
        /// <summary>
        /// Same header as the wall message but with no material ids; offset and rotation come right
        /// before the entry array.
        /// </summary>
        public static void _WriteNTS_BuildBattlementInfoTotal_None(NetworkWriter writer, NTS_BuildBattlementInfoTotal value)
        {
            writer.WritePackedUInt64((UInt64)value.TimeStamp);
            writer.Write(value.IsInstantBuild);
            writer.WritePackedUInt32((UInt32)value.ItemID);
            writer.WritePackedUInt32((UInt32)value.OwnerID);
            writer.WritePackedUInt32((UInt32)value.Priority);
            writer.Write(value.OffSet);
            writer.Write((int)value.RotationType);
            _WriteArrayNTS_BuildBattlementInfoSingle_None(writer, value.NTS_BuildBattlementInfosSingle);
        }
        /// <summary>
        /// Reads the identity id and then the packed terrain block integer.
        /// </summary>
        public static NTS_BuildBattlementInfoSingle _ReadNTS_BuildBattlementInfoSingle_None(NetworkReader reader)
        {
            NTS_BuildBattlementInfoSingle value = new NTS_BuildBattlementInfoSingle();
            value.NTIdentidyID = (int)reader.ReadPackedUInt32();
            value.TerrainBlock = (int)reader.ReadPackedUInt32();
            return value;
        }
        /// <summary>
        /// Builds the battlement entry array from the UInt16 count prefix; a count of 0 gives an
        /// empty array.
        /// </summary>
        public static NTS_BuildBattlementInfoSingle[] _ReadArrayNTS_BuildBattlementInfoSingle_None(NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new NTS_BuildBattlementInfoSingle[0];
            }
            var result = new NTS_BuildBattlementInfoSingle[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = _ReadNTS_BuildBattlementInfoSingle_None(reader);
            }
            return result;
        }
        /// <summary>
        /// Reads the battlement message in the writer's order, ending with the counted entry array.
        /// </summary>
        public static NTS_BuildBattlementInfoTotal _ReadNTS_BuildBattlementInfoTotal_None(NetworkReader reader)
        {
            NTS_BuildBattlementInfoTotal value = new NTS_BuildBattlementInfoTotal();
            value.TimeStamp = (long)reader.ReadPackedUInt64();
            value.IsInstantBuild = reader.ReadBoolean();
            value.ItemID = (int)reader.ReadPackedUInt32();
            value.OwnerID = (int)reader.ReadPackedUInt32();
            value.Priority = (byte)reader.ReadPackedUInt32();
            value.OffSet = reader.ReadVector3();
            value.RotationType = (BuildComponentBase.ROATATION_TYPE)reader.ReadInt32();
            value.NTS_BuildBattlementInfosSingle = _ReadArrayNTS_BuildBattlementInfoSingle_None(reader);
            return value;
        }
        /// <summary>
        /// A power-cable entry writes its terrain block index as one packed integer, like the
        /// battlement entry.
        /// </summary>
        public static void _WriteNTS_BuildPowerCableInfoSingle_None(NetworkWriter writer, NTS_BuildPowerCableInfoSingle value)
        {
            writer.WritePackedUInt32((UInt32)value.NTIdentidyID);
            writer.WritePackedUInt32((UInt32)value.TerrainBlockIndex);
        }
        /// <summary>
        /// Same counted-array layout as the other array writers: UInt16 count, then each cable
        /// entry in order, with null written as count 0.
        /// </summary>
        public static void _WriteArrayNTS_BuildPowerCableInfoSingle_None(NetworkWriter writer, NTS_BuildPowerCableInfoSingle[] value)
        {
            if (value == null)
            {
                writer.Write((UInt16)0);
                return;
            }
            writer.Write((UInt16)value.Length);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                _WriteNTS_BuildPowerCableInfoSingle_None(writer, value[i]);
            }
        }
    }
}
