#pragma warning disable 108

using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
public partial class GeneratedNetworkCode
{
    /// <summary>
    /// Reads five packed values in a fixed sequence: time stamp, creature id, target id, type,
    /// seed. A sender must emit them in that same sequence, or every later field is read from the
    /// wrong bytes.
    /// </summary>
    public static NTS_NpcJobCombatRangeTargetUpdate _ReadNTS_NpcJobCombatRangeTargetUpdate_None(NetworkReader reader)
    {
        var value = new NTS_NpcJobCombatRangeTargetUpdate();
        // The stamp travels as a packed unsigned 64-bit value, and the cast back to long is
        // unchecked, so a negative stamp survives the round trip. For example, -1 is written as
        // 18446744073709551615 and comes back as -1.
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        // Packed encoding spends fewer bytes on small values. A negative id, cast to a large uint,
        // takes the longest form but still returns unchanged through the int cast.
        value.NTIdentityCreature = (int)reader.ReadPackedUInt32();
        value.NTIdentityTarget = (int)reader.ReadPackedUInt32();
        // Type is a byte widened to a packed 32-bit value. The byte cast keeps the low 8 bits,
        // which is all a byte-sized source ever fills.
        value.Type = (byte)reader.ReadPackedUInt32();
        value.RandomSeed = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Writes the stamp, the creature id, the aiming flag and the seed. The flag sits between
    /// packed fields, so the reader at 30 must take it as a boolean at exactly that point.
    /// </summary>
    public static void _WriteNTS_NpcJobCombatRangeAimingUpdate_None(NetworkWriter writer, NTS_NpcJobCombatRangeAimingUpdate value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.NTIdentityCreature);
        // The bool is written with plain Write, and ReadBoolean at 35 reads it back. Neither side
        // packs it.
        writer.Write(value.IsAiming);
        writer.WritePackedUInt32((uint)value.RandomSeed);
    }

    public static NTS_NpcJobCombatRangeAimingUpdate _ReadNTS_NpcJobCombatRangeAimingUpdate_None(NetworkReader reader)
    {
        var value = new NTS_NpcJobCombatRangeAimingUpdate();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.NTIdentityCreature = (int)reader.ReadPackedUInt32();
        value.IsAiming = reader.ReadBoolean();
        value.RandomSeed = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Puts the whole shared job init block first, then the path type. This message therefore has
    /// no stamp or creature id of its own outside that block.
    /// </summary>
    public static void _WriteNTS_NpcJobCombatMeleePathUpdate_None(NetworkWriter writer, NTS_NpcJobCombatMeleePathUpdate value)
    {
        GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_CreatureJobNpcInit);
        // The enum is cast to int and written at full 4-byte width, not packed. The reader at 50
        // uses ReadInt32 and casts back to the nested TYPE enum, so a number that names no member
        // still comes back as that raw number.
        writer.Write((int)value.Type);
    }

    public static NTS_NpcJobCombatMeleePathUpdate _ReadNTS_NpcJobCombatMeleePathUpdate_None(NetworkReader reader)
    {
        var value = new NTS_NpcJobCombatMeleePathUpdate();
        value.NTS_CreatureJobNpcInit = GeneratedNetworkCode._ReadNTS_CreatureJobNpcInit_None(reader);
        value.Type = (NTS_NpcJobCombatMeleePathUpdate.TYPE)reader.ReadInt32();
        return value;
    }

    /// <summary>
    /// Writes the stamp, a byte type, the creature and build component ids, and a slot index, then
    /// finishes with a bool and a float. That is the order the reader at 65 follows.
    /// </summary>
    public static void _WriteNTS_CreatureJobOffStateInit_None(NetworkWriter writer, NTS_CreatureJobOffStateInit value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.Type);
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
        writer.WritePackedUInt32((uint)value.SlotIndex);
        writer.Write(value.RecheckPos);
        // LayAroundTime is a 4-byte float matched by ReadSingle at 74. Floats are never packed
        // here.
        writer.Write(value.LayAroundTime);
    }

    public static NTS_CreatureJobOffStateInit _ReadNTS_CreatureJobOffStateInit_None(NetworkReader reader)
    {
        var value = new NTS_CreatureJobOffStateInit();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.Type = (byte)reader.ReadPackedUInt32();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
        value.SlotIndex = (int)reader.ReadPackedUInt32();
        value.RecheckPos = reader.ReadBoolean();
        value.LayAroundTime = reader.ReadSingle();
        return value;
    }

    /// <summary>
    /// Carries only the stamp, the creature id and the terrain block id, as three packed values.
    /// </summary>
    public static void _WriteNTS_CreatureChangePosition_None(NetworkWriter writer, NTS_CreatureChangePosition value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.NTIdentityIDTerrainBlock);
    }

    public static NTS_CreatureChangePosition _ReadNTS_CreatureChangePosition_None(NetworkReader reader)
    {
        var value = new NTS_CreatureChangePosition();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.NTIdentityIDTerrainBlock = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Starts with the shared init block stored under the field NTS_NpcJobNpcInit. Then come the
    /// target id, three byte-sized codes, the combat flag and the seed.
    /// </summary>
    public static void _WriteNTS_CreatureJobCombatMeleeInit_None(NetworkWriter writer, NTS_CreatureJobCombatMeleeInit value)
    {
        GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
        writer.WritePackedUInt32((uint)value.NTIdentityIDTarget);
        writer.WritePackedUInt32((uint)value.Type);
        writer.WritePackedUInt32((uint)value.JobType);
        writer.WritePackedUInt32((uint)value.TrustActionType);
        writer.Write(value.IsInCombat);
        writer.WritePackedUInt32((uint)value.RandomSeed);
    }

    /// <summary>
    /// Mirrors the writer at 94. The nested init block is consumed first, so its reader must use up
    /// exactly the bytes its writer produced before the target id can be read.
    /// </summary>
    public static NTS_CreatureJobCombatMeleeInit _ReadNTS_CreatureJobCombatMeleeInit_None(NetworkReader reader)
    {
        var value = new NTS_CreatureJobCombatMeleeInit();
        value.NTS_NpcJobNpcInit = GeneratedNetworkCode._ReadNTS_CreatureJobNpcInit_None(reader);
        value.NTIdentityIDTarget = (int)reader.ReadPackedUInt32();
        value.Type = (byte)reader.ReadPackedUInt32();
        value.JobType = (byte)reader.ReadPackedUInt32();
        value.TrustActionType = (byte)reader.ReadPackedUInt32();
        value.IsInCombat = reader.ReadBoolean();
        value.RandomSeed = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// A minimal sync payload of stamp, creature id and seed, all packed.
    /// </summary>
    public static void _WriteNTS_CreatureJobCombatMeleeControllerSync_None(NetworkWriter writer, NTS_CreatureJobCombatMeleeControllerSync value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.RandomSeed);
    }

    public static NTS_CreatureJobCombatMeleeControllerSync _ReadNTS_CreatureJobCombatMeleeControllerSync_None(NetworkReader reader)
    {
        var value = new NTS_CreatureJobCombatMeleeControllerSync();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.RandomSeed = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Writes nothing but the shared init block, so this message's bytes are identical to that
    /// block alone.
    /// </summary>
    public static void _WriteNTS_NpcJobBurningInit_None(NetworkWriter writer, NTS_NpcJobBurningInit value)
    {
        GeneratedNetworkCode._WriteNTS_CreatureJobNpcInit_None(writer, value.NTS_NpcJobNpcInit);
    }

    public static NTS_NpcJobBurningInit _ReadNTS_NpcJobBurningInit_None(NetworkReader reader)
    {
        var value = new NTS_NpcJobBurningInit();
        value.NTS_NpcJobNpcInit = GeneratedNetworkCode._ReadNTS_CreatureJobNpcInit_None(reader);
        return value;
    }

    /// <summary>
    /// Writes the stamp, creature id, byte type and player-command flag, then the item container
    /// spawn block last. The nested helper decides that block's layout.
    /// </summary>
    public static void _WriteNTS_CreatureUnequipItem_None(NetworkWriter writer, NTS_CreatureUnequipItem value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.Type);
        writer.Write(value.IsPlayerCommand);
        GeneratedNetworkCode._WriteNTS_ItemContainersSpawn_None(writer, value.NTS_ItemContainersSpawn);
    }

    /// <summary>
    /// Reads the four fixed fields before handing the reader to the spawn block reader, matching
    /// the writer's order.
    /// </summary>
    public static NTS_CreatureUnequipItem _ReadNTS_CreatureUnequipItem_None(NetworkReader reader)
    {
        var value = new NTS_CreatureUnequipItem();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.Type = (byte)reader.ReadPackedUInt32();
        value.IsPlayerCommand = reader.ReadBoolean();
        value.NTS_ItemContainersSpawn = GeneratedNetworkCode._ReadNTS_ItemContainersSpawn_None(reader);
        return value;
    }

    /// <summary>
    /// Writes the stamp, creature id, container id, a packed count and a direct-pickup flag, in
    /// that order.
    /// </summary>
    public static void _WriteNTS_CreaturePickUpItemContainer_None(NetworkWriter writer, NTS_CreaturePickUpItemContainer value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.NTIdentityIDItemContainer);
        writer.WritePackedUInt32((uint)value.Count);
        writer.Write(value.IsDirect);
    }

    public static NTS_CreaturePickUpItemContainer _ReadNTS_CreaturePickUpItemContainer_None(NetworkReader reader)
    {
        var value = new NTS_CreaturePickUpItemContainer();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.NTIdentityIDItemContainer = (int)reader.ReadPackedUInt32();
        value.Count = (int)reader.ReadPackedUInt32();
        value.IsDirect = reader.ReadBoolean();
        return value;
    }

    /// <summary>
    /// Has no stamp. The packed creature id comes first and the nested resource block fills the
    /// rest.
    /// </summary>
    public static void _WriteNTS_CreaturePickUpItemUnit_None(NetworkWriter writer, NTS_CreaturePickUpItemUnit value)
    {
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        GeneratedNetworkCode._WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnitResource);
    }

    public static NTS_CreaturePickUpItemUnit _ReadNTS_CreaturePickUpItemUnit_None(NetworkReader reader)
    {
        var value = new NTS_CreaturePickUpItemUnit();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.NTS_ItemUnitResource = GeneratedNetworkCode._ReadNTS_ItemUnitResource_None(reader);
        return value;
    }

    /// <summary>
    /// Starts with the prison-clothes flag, then the npc id, the hair set id and the hair color,
    /// and ends with the nested clothes info block.
    /// </summary>
    public static void _WriteNTS_NpcClothesSetSetState_None(NetworkWriter writer, NTS_NpcClothesSetSetState value)
    {
        writer.Write(value.IsSetPrisonClothes);
        writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
        writer.WritePackedUInt32((uint)value.HairSetID);
        // The Color32 goes out as its four byte channels. ReadColor32 at 215 rebuilds it.
        writer.Write(value.HairSetColor);
        GeneratedNetworkCode._WriteNTS_NpcClothesSetInfo_None(writer, value.NTS_NpcClothesSetInfo);
    }

    public static NTS_NpcClothesSetSetState _ReadNTS_NpcClothesSetSetState_None(NetworkReader reader)
    {
        var value = new NTS_NpcClothesSetSetState();
        value.IsSetPrisonClothes = reader.ReadBoolean();
        value.NTIdentityIDNpc = (int)reader.ReadPackedUInt32();
        value.HairSetID = (int)reader.ReadPackedUInt32();
        value.HairSetColor = reader.ReadColor32();
        value.NTS_NpcClothesSetInfo = GeneratedNetworkCode._ReadNTS_NpcClothesSetInfo_None(reader);
        return value;
    }

    /// <summary>
    /// The largest layout here. After the stamp, creature id and type come four nested blocks in
    /// the order resource, change, destroy and spawn, then the build component fields. Swapping any
    /// two nested calls would make each reader at 241 to 244 consume the other's bytes.
    /// </summary>
    public static void _WriteNTS_CreatureEquipItem_None(NetworkWriter writer, NTS_CreatureEquipItem value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.Type);
        GeneratedNetworkCode._WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnitResource);
        GeneratedNetworkCode._WriteNTS_ItemContainersChange_None(writer, value.NTS_ItemContainersChange);
        GeneratedNetworkCode._WriteNTS_ItemContainersDestroy_None(writer, value.NTS_ItemContainersDestroy);
        GeneratedNetworkCode._WriteNTS_ItemContainersSpawn_None(writer, value.NTS_ItemContainersSpawn);
        // The flag, build component id, slot index and remove count are written whatever the flag
        // holds. The reader at 245 to 248 also reads them without checking the flag, so the layout
        // never branches.
        writer.Write(value.IsEquipFromBuildComponent);
        writer.WritePackedUInt32((uint)value.NTItendityIDBuildComponent);
        writer.WritePackedUInt32((uint)value.SlotIndex);
        writer.WritePackedUInt32((uint)value.RemoveCount);
    }

    /// <summary>
    /// Reads fields in the writer's exact order. It passes the same reader through four nested
    /// helpers in sequence, and each one picks up where the last stopped.
    /// </summary>
    public static NTS_CreatureEquipItem _ReadNTS_CreatureEquipItem_None(NetworkReader reader)
    {
        var value = new NTS_CreatureEquipItem();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.Type = (byte)reader.ReadPackedUInt32();
        value.NTS_ItemUnitResource = GeneratedNetworkCode._ReadNTS_ItemUnitResource_None(reader);
        value.NTS_ItemContainersChange = GeneratedNetworkCode._ReadNTS_ItemContainersChange_None(reader);
        value.NTS_ItemContainersDestroy = GeneratedNetworkCode._ReadNTS_ItemContainersDestroy_None(reader);
        value.NTS_ItemContainersSpawn = GeneratedNetworkCode._ReadNTS_ItemContainersSpawn_None(reader);
        value.IsEquipFromBuildComponent = reader.ReadBoolean();
        value.NTItendityIDBuildComponent = (int)reader.ReadPackedUInt32();
        value.SlotIndex = (int)reader.ReadPackedUInt32();
        value.RemoveCount = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Carries only the creature id and a byte type, with no stamp.
    /// </summary>
    public static void _WriteNTS_CreatureUnequipItemInvalid_None(NetworkWriter writer, NTS_CreatureUnequipItemInvalid value)
    {
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.Type);
    }

    public static NTS_CreatureUnequipItemInvalid _ReadNTS_CreatureUnequipItemInvalid_None(NetworkReader reader)
    {
        var value = new NTS_CreatureUnequipItemInvalid();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.Type = (byte)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Sends the creature id and the ammo count, both packed.
    /// </summary>
    public static void _WriteNTS_CreatureAmmoServerSyncUpdate_None(NetworkWriter writer, NTS_CreatureAmmoServerSyncUpdate value)
    {
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        writer.WritePackedUInt32((uint)value.Count);
    }

    public static NTS_CreatureAmmoServerSyncUpdate _ReadNTS_CreatureAmmoServerSyncUpdate_None(NetworkReader reader)
    {
        var value = new NTS_CreatureAmmoServerSyncUpdate();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.Count = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Writes a stamp, a byte type, a packed mortal id, a byte kill type and a bed flag. This block
    /// is also nested inside the main status update at 292.
    /// </summary>
    public static void _WriteNTS_CreatureStatusState_None(NetworkWriter writer, NTS_CreatureStatusState value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.Type);
        writer.WritePackedUInt32((uint)value.SEIDMortal);
        writer.WritePackedUInt32((uint)value.KillType);
        writer.Write(value.IsInBed);
    }

    /// <summary>
    /// Writes the creature id, the nested status state, a spawn block, skill sync info, the killer
    /// id and a rotation. The reader at 310 walks the same sequence.
    /// </summary>
    public static void _WriteNTS_CreatureMainStatusUpdate_None(NetworkWriter writer, NTS_CreatureMainStatusUpdate value)
    {
        writer.WritePackedUInt32((uint)value.NTIdentityIDCreature);
        GeneratedNetworkCode._WriteNTS_CreatureStatusState_None(writer, value.NTS_CreatureStatusState);
        GeneratedNetworkCode._WriteNTS_ItemContainersSpawn_None(writer, value.NTS_ItemContainersSpawn);
        GeneratedNetworkCode._WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        writer.WritePackedUInt32((uint)value.NTIdentityIDKiller);
        // The rotation is a Vector3 of three 4-byte floats, 12 bytes unpacked, read back by
        // ReadVector3 at 318.
        writer.Write(value.ItemContainerRotation);
    }

    /// <summary>
    /// The reader for the nested status block. It is called from the main status reader at 314, and
    /// its field order matches the writer at 280.
    /// </summary>
    public static NTS_CreatureStatusState _ReadNTS_CreatureStatusState_None(NetworkReader reader)
    {
        var value = new NTS_CreatureStatusState();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.Type = (byte)reader.ReadPackedUInt32();
        value.SEIDMortal = (int)reader.ReadPackedUInt32();
        value.KillType = (byte)reader.ReadPackedUInt32();
        value.IsInBed = reader.ReadBoolean();
        return value;
    }

    public static NTS_CreatureMainStatusUpdate _ReadNTS_CreatureMainStatusUpdate_None(NetworkReader reader)
    {
        var value = new NTS_CreatureMainStatusUpdate();
        value.NTIdentityIDCreature = (int)reader.ReadPackedUInt32();
        value.NTS_CreatureStatusState = GeneratedNetworkCode._ReadNTS_CreatureStatusState_None(reader);
        value.NTS_ItemContainersSpawn = GeneratedNetworkCode._ReadNTS_ItemContainersSpawn_None(reader);
        value.NTS_NpcSkillSyncInfo = GeneratedNetworkCode._ReadNTS_NpcSkillSyncInfo_None(reader);
        value.NTIdentityIDKiller = (int)reader.ReadPackedUInt32();
        value.ItemContainerRotation = reader.ReadVector3();
        return value;
    }

    public static void _WriteNTS_PowerSystemBatteryUpdate_None(NetworkWriter writer, NTS_PowerSystemBatteryUpdate value)
    {
        writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
        writer.Write(value.CurrentPowerUnits);
    }

    /// <summary>
    /// A null array and an empty array both produce a count of 0 and no elements. The reader at 357
    /// returns an empty array for both, so null never survives the round trip.
    /// </summary>
    public static void _WriteArrayNTS_PowerSystemBatteryUpdate_None(NetworkWriter writer, NTS_PowerSystemBatteryUpdate[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }
        var count = (ushort)value.Length;
        writer.Write(count);
        // Elements go out back to back in index order, with no separators. The reader relies on
        // the count alone to know when to stop.
        for (ushort i = 0; i < value.Length; i++)
        {
            GeneratedNetworkCode._WriteNTS_PowerSystemBatteryUpdate_None(writer, value[i]);
        }
    }

    /// <summary>
    /// Writes the stamp first and then the battery array, with its 2-byte count leading the
    /// elements.
    /// </summary>
    public static void _WriteNTS_PowerSystemBatteriesUpdate_None(NetworkWriter writer, NTS_PowerSystemBatteriesUpdate value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        GeneratedNetworkCode._WriteArrayNTS_PowerSystemBatteryUpdate_None(writer, value.NTS_PowerSystemBatteryUpdates);
    }

    /// <summary>
    /// Each element is a packed build component id followed by a 4-byte float holding the current
    /// power units.
    /// </summary>
    public static NTS_PowerSystemBatteryUpdate _ReadNTS_PowerSystemBatteryUpdate_None(NetworkReader reader)
    {
        var value = new NTS_PowerSystemBatteryUpdate();
        value.NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32();
        value.CurrentPowerUnits = reader.ReadSingle();
        return value;
    }

    public static NTS_PowerSystemBatteryUpdate[] _ReadArrayNTS_PowerSystemBatteryUpdate_None(NetworkReader reader)
    {
        // The count is a plain 2-byte ushort, not packed. It matches the unpacked Write(count) in
        // the array writer.
        var count = reader.ReadUInt16();
        // A zero count returns a fresh empty array rather than null, so callers can iterate the
        // result without a null check.
        if (count == 0)
            return new NTS_PowerSystemBatteryUpdate[0];

        // For a count of 3, this allocates three slots and reads three id/float pairs in a row
        // from the stream.
        var value = new NTS_PowerSystemBatteryUpdate[count];
        for (var i = 0; i < count; i++)
        {
            value[i] = GeneratedNetworkCode._ReadNTS_PowerSystemBatteryUpdate_None(reader);
        }
        return value;
    }

    public static NTS_PowerSystemBatteriesUpdate _ReadNTS_PowerSystemBatteriesUpdate_None(NetworkReader reader)
    {
        var value = new NTS_PowerSystemBatteriesUpdate();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.NTS_PowerSystemBatteryUpdates = GeneratedNetworkCode._ReadArrayNTS_PowerSystemBatteryUpdate_None(reader);
        return value;
    }

    /// <summary>
    /// Carries the stamp, owner id and progress id as three packed values.
    /// </summary>
    public static void _WriteNTS_ScienceSetProgressInfo_None(NetworkWriter writer, NTS_ScienceSetProgressInfo value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.OwnerID);
        writer.WritePackedUInt32((uint)value.ID);
    }

    public static NTS_ScienceSetProgressInfo _ReadNTS_ScienceSetProgressInfo_None(NetworkReader reader)
    {
        var value = new NTS_ScienceSetProgressInfo();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.OwnerID = (int)reader.ReadPackedUInt32();
        value.ID = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Follows the same count-then-elements scheme as the battery array writer. A null array is
    /// written as a zero count.
    /// </summary>
    public static void _WriteArrayNTS_NpcSkillSyncInfo_None(NetworkWriter writer, NTS_NpcSkillSyncInfo[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }
        var count = (ushort)value.Length;
        writer.Write(count);
        for (ushort i = 0; i < value.Length; i++)
        {
            GeneratedNetworkCode._WriteNTS_NpcSkillSyncInfo_None(writer, value[i]);
        }
    }

    /// <summary>
    /// Writes the stamp, owner, field id, science type, a validity flag and a float COF, and puts
    /// the skill info array last. Placing the variable-length part at the end keeps every fixed
    /// field at a predictable point in the sequence.
    /// </summary>
    public static void _WriteNTS_ScienceAddSciencePoint_None(NetworkWriter writer, NTS_ScienceAddSciencePoint value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.OwnerID);
        writer.WritePackedUInt32((uint)value.ScienceFieldID);
        writer.WritePackedUInt32((uint)value.ScienceType);
        writer.Write(value.IsValid);
        // COF is a 4-byte float matched by ReadSingle at 445.
        writer.Write(value.COF);
        GeneratedNetworkCode._WriteArrayNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfos);
    }

    /// <summary>
    /// Reads the 2-byte unpacked count written at 405, then that many skill info elements. A zero
    /// count yields an empty array.
    /// </summary>
    public static NTS_NpcSkillSyncInfo[] _ReadArrayNTS_NpcSkillSyncInfo_None(NetworkReader reader)
    {
        var count = reader.ReadUInt16();
        if (count == 0)
            return new NTS_NpcSkillSyncInfo[0];

        var value = new NTS_NpcSkillSyncInfo[count];
        for (var i = 0; i < count; i++)
        {
            value[i] = GeneratedNetworkCode._ReadNTS_NpcSkillSyncInfo_None(reader);
        }
        return value;
    }

    /// <summary>
    /// Mirrors the writer at 412 field for field, with the array read last.
    /// </summary>
    public static NTS_ScienceAddSciencePoint _ReadNTS_ScienceAddSciencePoint_None(NetworkReader reader)
    {
        var value = new NTS_ScienceAddSciencePoint();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.OwnerID = (int)reader.ReadPackedUInt32();
        value.ScienceFieldID = (int)reader.ReadPackedUInt32();
        value.ScienceType = (int)reader.ReadPackedUInt32();
        value.IsValid = reader.ReadBoolean();
        value.COF = reader.ReadSingle();
        value.NTS_NpcSkillSyncInfos = GeneratedNetworkCode._ReadArrayNTS_NpcSkillSyncInfo_None(reader);
        return value;
    }

    /// <summary>
    /// Writes four packed ids after the stamp, then the working flag and two floats for the
    /// achieved project and COF values.
    /// </summary>
    public static void _WriteNTS_ScienceSetNpcWorkingOnPoint_None(NetworkWriter writer, NTS_ScienceSetNpcWorkingOnPoint value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.OwnerID);
        writer.WritePackedUInt32((uint)value.ScienceType);
        writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
        writer.WritePackedUInt32((uint)value.NTIdentityIDTable);
        writer.Write(value.IsWorking);
        writer.Write(value.AchievedValueProject);
        writer.Write(value.AchievedValueCOF);
    }

    /// <summary>
    /// The two floats are read in the order project then COF. Swapping them would silently exchange
    /// the two values, since both have the same size.
    /// </summary>
    public static NTS_ScienceSetNpcWorkingOnPoint _ReadNTS_ScienceSetNpcWorkingOnPoint_None(NetworkReader reader)
    {
        var value = new NTS_ScienceSetNpcWorkingOnPoint();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.OwnerID = (int)reader.ReadPackedUInt32();
        value.ScienceType = (int)reader.ReadPackedUInt32();
        value.NTIdentityIDNpc = (int)reader.ReadPackedUInt32();
        value.NTIdentityIDTable = (int)reader.ReadPackedUInt32();
        value.IsWorking = reader.ReadBoolean();
        value.AchievedValueProject = reader.ReadSingle();
        value.AchievedValueCOF = reader.ReadSingle();
        return value;
    }

    /// <summary>
    /// Has no stamp. It carries only the owner id and a packed reason code.
    /// </summary>
    public static void _WriteNTS_ScienceActionInvalid_None(NetworkWriter writer, NTS_ScienceActionInvalid value)
    {
        writer.WritePackedUInt32((uint)value.OwnerID);
        writer.WritePackedUInt32((uint)value.Reason);
    }

    public static NTS_ScienceActionInvalid _ReadNTS_ScienceActionInvalid_None(NetworkReader reader)
    {
        var value = new NTS_ScienceActionInvalid();
        value.OwnerID = (int)reader.ReadPackedUInt32();
        value.Reason = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Sends the stamp and a packed seed.
    /// </summary>
    public static void _WriteNTS_RecheckAITechKeys_None(NetworkWriter writer, NTS_RecheckAITechKeys value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.Seed);
    }

    public static NTS_RecheckAITechKeys _ReadNTS_RecheckAITechKeys_None(NetworkReader reader)
    {
        var value = new NTS_RecheckAITechKeys();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.Seed = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Sends the stamp and the difficulty as a packed int.
    /// </summary>
    public static void _WriteNTS_AISettingsChangeDifficulty_None(NetworkWriter writer, NTS_AISettingsChangeDifficulty value)
    {
        writer.WritePackedUInt64((ulong)value.TimeStamp);
        writer.WritePackedUInt32((uint)value.Difficulty);
    }

    public static NTS_AISettingsChangeDifficulty _ReadNTS_AISettingsChangeDifficulty_None(NetworkReader reader)
    {
        var value = new NTS_AISettingsChangeDifficulty();
        value.TimeStamp = (long)reader.ReadPackedUInt64();
        value.Difficulty = (int)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// The whole payload is one boolean, with no id or stamp.
    /// </summary>
    public static void _WriteNTS_AISettingsChangePeaceMode_None(NetworkWriter writer, NTS_AISettingsChangePeaceMode value)
    {
        writer.Write(value.IsInPeaceMode);
    }

    public static NTS_AISettingsChangePeaceMode _ReadNTS_AISettingsChangePeaceMode_None(NetworkReader reader)
    {
        var value = new NTS_AISettingsChangePeaceMode();
        value.IsInPeaceMode = reader.ReadBoolean();
        return value;
    }

    /// <summary>
    /// Writes the position as a Vector3 first, then this player's id, then the visible ids through
    /// the int array helper, and the byte type last. The reader at 538 depends on that array helper
    /// consuming exactly its own bytes before the type is read.
    /// </summary>
    public static void _WriteNTS_AIMPControlPing_None(NetworkWriter writer, NTS_AIMPControlPing value)
    {
        writer.Write(value.Position);
        writer.WritePackedUInt32((uint)value.AIPlayerIDThis);
        GeneratedNetworkCode._WriteArrayInt32_None(writer, value.AIPlayerIDsVisible);
        writer.WritePackedUInt32((uint)value.Type);
    }

    public static NTS_AIMPControlPing _ReadNTS_AIMPControlPing_None(NetworkReader reader)
    {
        var value = new NTS_AIMPControlPing();
        value.Position = reader.ReadVector3();
        value.AIPlayerIDThis = (int)reader.ReadPackedUInt32();
        value.AIPlayerIDsVisible = GeneratedNetworkCode._ReadArrayInt32_None(reader);
        value.Type = (byte)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Each element is a packed item id, two flags in the order allowed then special, and a byte
    /// type.
    /// </summary>
    public static void _WriteNTS_StateUpdateTerrainZoneItemAllowed_None(NetworkWriter writer, NTS_StateUpdateTerrainZoneItemAllowed value)
    {
        writer.WritePackedUInt32((uint)value.ItemID);
        writer.Write(value.IsAllowed);
        writer.Write(value.IsSpecial);
        writer.WritePackedUInt32((uint)value.Type);
    }

    public static NTS_StateUpdateTerrainZoneItemAllowed _ReadNTS_StateUpdateTerrainZoneItemAllowed_None(NetworkReader reader)
    {
        var value = new NTS_StateUpdateTerrainZoneItemAllowed();
        value.ItemID = (int)reader.ReadPackedUInt32();
        value.IsAllowed = reader.ReadBoolean();
        value.IsSpecial = reader.ReadBoolean();
        value.Type = (byte)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Uses the same null-as-zero count scheme as the other array writers.
    /// </summary>
    public static void _WriteArrayNTS_StateUpdateTerrainZoneItemAllowed_None(NetworkWriter writer, NTS_StateUpdateTerrainZoneItemAllowed[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }
        var count = (ushort)value.Length;
        writer.Write(count);
        for (ushort i = 0; i < value.Length; i++)
        {
            GeneratedNetworkCode._WriteNTS_StateUpdateTerrainZoneItemAllowed_None(writer, value[i]);
        }
    }

    /// <summary>
    /// Writes the identity id, then the weapon quality range through the two-byte vector helper,
    /// then the item array.
    /// </summary>
    public static void _WriteNTS_StateUpdateTerrainZoneItemsAllowed_None(NetworkWriter writer, NTS_StateUpdateTerrainZoneItemsAllowed value)
    {
        writer.WritePackedUInt32((uint)value.NTIdentityID);
        GeneratedNetworkCode._WriteVector2Byte_None(writer, value.QualiltyRangeWeapons);
        GeneratedNetworkCode._WriteArrayNTS_StateUpdateTerrainZoneItemAllowed_None(writer, value.NTS_StateUpdateTerrainZoneItemAllowed);
    }

    /// <summary>
    /// Reads the 2-byte count and then each element. An empty array comes back for a zero count.
    /// </summary>
    public static NTS_StateUpdateTerrainZoneItemAllowed[] _ReadArrayNTS_StateUpdateTerrainZoneItemAllowed_None(NetworkReader reader)
    {
        var count = reader.ReadUInt16();
        if (count == 0)
            return new NTS_StateUpdateTerrainZoneItemAllowed[0];

        var value = new NTS_StateUpdateTerrainZoneItemAllowed[count];
        for (var i = 0; i < count; i++)
        {
            value[i] = GeneratedNetworkCode._ReadNTS_StateUpdateTerrainZoneItemAllowed_None(reader);
        }
        return value;
    }

    /// <summary>
    /// Mirrors the writer's order: id, quality range, then the array.
    /// </summary>
    public static NTS_StateUpdateTerrainZoneItemsAllowed _ReadNTS_StateUpdateTerrainZoneItemsAllowed_None(NetworkReader reader)
    {
        var value = new NTS_StateUpdateTerrainZoneItemsAllowed();
        value.NTIdentityID = (int)reader.ReadPackedUInt32();
        value.QualiltyRangeWeapons = GeneratedNetworkCode._ReadVector2Byte_None(reader);
        value.NTS_StateUpdateTerrainZoneItemAllowed = GeneratedNetworkCode._ReadArrayNTS_StateUpdateTerrainZoneItemAllowed_None(reader);
        return value;
    }

    /// <summary>
    /// Writes two strings between the packed id and the byte type.
    /// </summary>
    public static void _WriteNTS_StateUpdateChangeName_None(NetworkWriter writer, NTS_StateUpdateChangeName value)
    {
        writer.WritePackedUInt32((uint)value.NTIdentityID);
        // The strings go out through Write(string). The reader at 623 and 624 reads them in the
        // same order, first name then last name, so swapping them would exchange the names.
        writer.Write(value.FirstName);
        writer.Write(value.LastName);
        writer.WritePackedUInt32((uint)value.Type);
    }

    public static NTS_StateUpdateChangeName _ReadNTS_StateUpdateChangeName_None(NetworkReader reader)
    {
        var value = new NTS_StateUpdateChangeName();
        value.NTIdentityID = (int)reader.ReadPackedUInt32();
        value.FirstName = reader.ReadString();
        value.LastName = reader.ReadString();
        value.Type = (byte)reader.ReadPackedUInt32();
        return value;
    }

    /// <summary>
    /// Three packed ints, with no stamp: npc id, marker sprite id and marker color id.
    /// </summary>
    public static void _WriteNTS_StateUpdateNpcOverviewInfo_None(NetworkWriter writer, NTS_StateUpdateNpcOverviewInfo value)
    {
        writer.WritePackedUInt32((uint)value.NpcID);
        writer.WritePackedUInt32((uint)value.MarkerSpriteID);
        writer.WritePackedUInt32((uint)value.MarkerColorID);
    }

    public static NTS_StateUpdateNpcOverviewInfo _ReadNTS_StateUpdateNpcOverviewInfo_None(NetworkReader reader)
    {
        var value = new NTS_StateUpdateNpcOverviewInfo();
        value.NpcID = (int)reader.ReadPackedUInt32();
        value.MarkerSpriteID = (int)reader.ReadPackedUInt32();
        value.MarkerColorID = (int)reader.ReadPackedUInt32();
        return value;
    }

}
}
