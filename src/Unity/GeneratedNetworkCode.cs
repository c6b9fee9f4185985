/*
 * Converts AI event, lightning strike and power-system messages to and from bytes using Unity's
 * NetworkWriter and NetworkReader. Each _Write method emits a type's fields in a fixed order, and
 * its matching _Read method takes them back in exactly that order, so the two must change together
 * or every later field is misread. Integer fields travel as packed variable-length values, while
 * floats, bools and vectors take a fixed width. Nested types and arrays are handed to shared
 * helpers. Every Int32 array writer here emits the same layout, a 16-bit count followed by packed
 * elements, so all of them decode through _ReadArrayInt32_None.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;


namespace Unity
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class GeneratedNetworkCode
{
    /// <summary>
    /// Writes the timestamp first, then four IDs and the revenge flag; _ReadNTS_AIEventRemove_None
    /// must consume them in this same sequence.
    /// </summary>
    public static void _WriteNTS_AIEventRemove_None(NetworkWriter writer, NTS_AIEventRemove value)
    {
        // The signed long is reinterpreted as ulong so it can use the packed encoding; a timestamp
        // of -1 becomes ulong max here and turns back into -1 when the reader casts to long.
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.OwnerID);
        writer.WritePackedUInt32((uint) value.EventID);
        // ReasonID is widened to uint for packing, so a small reason such as 3 costs a single byte
        // on the wire.
        writer.WritePackedUInt32((uint) value.ReasonID);
        writer.WritePackedUInt32((uint) value.AIPlayerIDLogMsg);
        // The bool goes out as one fixed byte rather than packed, and the reader must use
        // ReadBoolean to match.
        writer.Write(value.IsLogMsgRevenge);
    }

    /// <summary>
    /// Rebuilds the event by reading fields in the writer's order, so TimeStamp must come off the
    /// stream before OwnerID.
    /// </summary>
    public static NTS_AIEventRemove _ReadNTS_AIEventRemove_None(NetworkReader reader)
    {
        NTS_AIEventRemove instance = new NTS_AIEventRemove();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        instance.EventID = (int)reader.ReadPackedUInt32();
        // Only the low 8 bits are kept, which round-trips because the writer started from a
        // byte-sized value.
        instance.ReasonID = (byte)reader.ReadPackedUInt32();
        instance.AIPlayerIDLogMsg = (int)reader.ReadPackedUInt32();
        instance.IsLogMsgRevenge = reader.ReadBoolean();
        return instance;
    }

    /// <summary>
    /// Emits one damage entry: the NTID as a packed integer followed by four floats of 4 bytes
    /// each, so every entry is the packed ID plus 16 bytes.
    /// </summary>
    public static void _WriteNTS_AIEventBuildComponentElectricalDamageInfo_None(NetworkWriter writer, NTS_AIEventBuildComponentElectricalDamageInfo value)
    {
        writer.WritePackedUInt32((uint) value.NTID);
        // The float overloads write raw 4-byte values with no packing, matching ReadSingle on the
        // reading side.
        writer.Write(value.CurrentHealth);
        writer.Write(value.OverpoweredTime);
        writer.Write(value.BatteryValue);
        writer.Write(value.FireDamage);
    }

	/// <summary>
	/// Writes a 16-bit element count, then each entry in index order;
	/// _ReadArrayNTS_AIEventBuildComponentElectricalDamageInfo_None reads the count back and loops
	/// that many times.
	/// </summary>
	public static void _WriteArrayNTS_AIEventBuildComponentElectricalDamageInfo_None(NetworkWriter writer, NTS_AIEventBuildComponentElectricalDamageInfo[] value)
    {
        // A null array is sent as a count of 0, so the reader returns an empty array rather than
        // null.
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        // The count travels as a fixed 2-byte ushort, not packed, and the reader uses ReadUInt16
        // to match.
        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            _WriteNTS_AIEventBuildComponentElectricalDamageInfo_None(writer, value[i]);
        }
    }

    /// <summary>
    /// Emits one power-system change as a packed ID followed by a one-byte state flag.
    /// </summary>
    public static void _WriteNTS_PowerSystemStateChange_None(NetworkWriter writer, NTS_PowerSystemStateChange value)
    {
        writer.WritePackedUInt32((uint) value.ID);
        writer.Write(value.State);
    }

	/// <summary>
	/// Uses the same layout as the other array writers, a 16-bit count and then each element
	/// through its single-item writer, and null becomes a count of 0.
	/// </summary>
	public static void _WriteArrayNTS_PowerSystemStateChange_None(NetworkWriter writer, NTS_PowerSystemStateChange[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            _WriteNTS_PowerSystemStateChange_None(writer, value[i]);
        }
    }

    /// <summary>
    /// Writes the batch timestamp ahead of the change array, which is the order
    /// _ReadNTS_PowerSystemStateChanges_None expects.
    /// </summary>
    public static void _WriteNTS_PowerSystemStateChanges_None(NetworkWriter writer, NTS_PowerSystemStateChanges value)
    {
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        // The field holding the array shares its name with the element type, and it is serialized
        // as a counted list.
        _WriteArrayNTS_PowerSystemStateChange_None(writer, value.NTS_PowerSystemStateChange);
    }

    /// <summary>
    /// Lays out a strike as header fields, then the damage-info list, then the nested power-change
    /// block, so one strike message carries all of its effects together.
    /// </summary>
    public static void _WriteNTS_AIEventLightingStrike_None(NetworkWriter writer, NTS_AIEventLightingStrike value)
    {
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Seed);
        // The position is written as three raw floats, 12 bytes, with no packing.
        writer.Write(value.Position);
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.Type);
        // The damage list comes before the power-change block, and the reader keeps that order, so
        // an array of two entries puts its count of 2 and both entries ahead of the block's
        // timestamp.
        _WriteArrayNTS_AIEventBuildComponentElectricalDamageInfo_None(writer, value.NTS_AIEventBuildComponentElectricalDamageInfos);
        _WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
    }

    /// <summary>
    /// Mirrors the single damage-entry writer: a packed NTID, then CurrentHealth, OverpoweredTime,
    /// BatteryValue and FireDamage as four ReadSingle calls in that order.
    /// </summary>
    public static NTS_AIEventBuildComponentElectricalDamageInfo _ReadNTS_AIEventBuildComponentElectricalDamageInfo_None(NetworkReader reader)
    {
        NTS_AIEventBuildComponentElectricalDamageInfo instance = new NTS_AIEventBuildComponentElectricalDamageInfo();
        instance.NTID = (int)reader.ReadPackedUInt32();
        instance.CurrentHealth = reader.ReadSingle();
        instance.OverpoweredTime = reader.ReadSingle();
        instance.BatteryValue = reader.ReadSingle();
        instance.FireDamage = reader.ReadSingle();
        return instance;
    }

    /// <summary>
    /// Reads the 16-bit count and then that many entries; a count of 3 produces a three-element
    /// array filled from index 0 up.
    /// </summary>
    public static NTS_AIEventBuildComponentElectricalDamageInfo[] _ReadArrayNTS_AIEventBuildComponentElectricalDamageInfo_None(NetworkReader reader)
    {
        int numElements = (int)reader.ReadUInt16();
        // A zero count returns a fresh empty array, which is also how a null array sent by the
        // writer arrives here.
        if (numElements == 0)
            return new NTS_AIEventBuildComponentElectricalDamageInfo[0];

        NTS_AIEventBuildComponentElectricalDamageInfo[] retVal = new NTS_AIEventBuildComponentElectricalDamageInfo[numElements];
        for (int i = 0; i < numElements; i++)
        {
            retVal[i] = _ReadNTS_AIEventBuildComponentElectricalDamageInfo_None(reader);
        }
        return retVal;
    }

    /// <summary>
    /// Reads the packed ID and then the one-byte state, in the same order as
    /// _WriteNTS_PowerSystemStateChange_None.
    /// </summary>
    public static NTS_PowerSystemStateChange _ReadNTS_PowerSystemStateChange_None(NetworkReader reader)
    {
        NTS_PowerSystemStateChange instance = new NTS_PowerSystemStateChange();
        instance.ID = (int)reader.ReadPackedUInt32();
        instance.State = reader.ReadBoolean();
        return instance;
    }

    /// <summary>
    /// Decodes the counted list of power changes; an empty or null list on the sending side yields
    /// a zero-length array.
    /// </summary>
    public static NTS_PowerSystemStateChange[] _ReadArrayNTS_PowerSystemStateChange_None(NetworkReader reader)
    {
        int numElements = (int)reader.ReadUInt16();
        if (numElements == 0)
            return new NTS_PowerSystemStateChange[0];

        NTS_PowerSystemStateChange[] retVal = new NTS_PowerSystemStateChange[numElements];
        for (int i = 0; i < numElements; i++)
        {
            retVal[i] = _ReadNTS_PowerSystemStateChange_None(reader);
        }
        return retVal;
    }

    /// <summary>
    /// Reconstructs the batch by reading the timestamp first and then the counted list of changes.
    /// </summary>
    public static NTS_PowerSystemStateChanges _ReadNTS_PowerSystemStateChanges_None(NetworkReader reader)
    {
        NTS_PowerSystemStateChanges instance = new NTS_PowerSystemStateChanges();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.NTS_PowerSystemStateChange = _ReadArrayNTS_PowerSystemStateChange_None(reader);
        return instance;
    }

    /// <summary>
    /// Reads the strike in the writer's order, and the nested list and block are read last because
    /// they were written last.
    /// </summary>
    public static NTS_AIEventLightingStrike _ReadNTS_AIEventLightingStrike_None(NetworkReader reader)
    {
        NTS_AIEventLightingStrike instance = new NTS_AIEventLightingStrike();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Seed = (int)reader.ReadPackedUInt32();
        instance.Position = reader.ReadVector3();
        instance.EventID = (int)reader.ReadPackedUInt32();
        // Type is packed on the wire and narrowed back to a byte here.
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.NTS_AIEventBuildComponentElectricalDamageInfos = _ReadArrayNTS_AIEventBuildComponentElectricalDamageInfo_None(reader);
        instance.NTS_PowerSystemStateChanges = _ReadNTS_PowerSystemStateChanges_None(reader);
        return instance;
    }

    /// <summary>
    /// Writes six packed values with the timestamp first; Type is a byte-sized value widened to
    /// uint.
    /// </summary>
    public static void _WriteNTS_AIEventEnvironment_None(NetworkWriter writer, NTS_AIEventEnvironment value)
    {
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Seed);
        writer.WritePackedUInt32((uint) value.ReferencedObjectID);
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.EventItemID);
        writer.WritePackedUInt32((uint) value.Type);
    }

    /// <summary>
    /// Reads the environment event in the writer's order: TimeStamp, Seed, ReferencedObjectID,
    /// EventID, EventItemID and then Type.
    /// </summary>
    public static NTS_AIEventEnvironment _ReadNTS_AIEventEnvironment_None(NetworkReader reader)
    {
        NTS_AIEventEnvironment instance = new NTS_AIEventEnvironment();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Seed = (int)reader.ReadPackedUInt32();
        instance.ReferencedObjectID = (int)reader.ReadPackedUInt32();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.EventItemID = (int)reader.ReadPackedUInt32();
        instance.Type = (byte)reader.ReadPackedUInt32();
        return instance;
    }

    /// <summary>
    /// Unlike the remove event, this message puts EventID and EventItemID before the timestamp, so
    /// each type has its own field order and its reader must follow it.
    /// </summary>
    public static void _WriteNTS_AIEventColonistRequest_None(NetworkWriter writer, NTS_AIEventColonistRequest value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.EventItemID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        writer.WritePackedUInt32((uint) value.OwnerID);
        writer.WritePackedUInt32((uint) value.AIRMType);
    }

    /// <summary>
    /// Mirrors the colonist request writer field by field, reading the two IDs before the
    /// timestamp.
    /// </summary>
    public static NTS_AIEventColonistRequest _ReadNTS_AIEventColonistRequest_None(NetworkReader reader)
    {
        NTS_AIEventColonistRequest instance = new NTS_AIEventColonistRequest();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.EventItemID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        instance.AIRMType = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// Serializes an int list as a 16-bit count plus one packed value per element; for {5, 300} it
	/// writes the count 2, then packed 5, then packed 300.
	/// </summary>
	public static void _WriteArrayInt32_None(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            // Each int is reinterpreted as uint so negative IDs survive: -1 is packed as
            // 4294967295 and cast back to -1 by the reader.
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Puts the float Time before the ID list, which makes the list the last item in the message.
    /// </summary>
    public static void _WriteNTS_AIEventColonistBreakDown_None(NetworkWriter writer, NTS_AIEventColonistBreakDown value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.NTIdentityIDNpc);
        writer.WritePackedUInt32((uint) value.OwnerID);
        writer.Write(value.Time);
        // ReferencedIDs uses the shared int-list layout, so a null list reads back as an empty
        // array.
        _WriteArrayInt32_None(writer, value.ReferencedIDs);
    }

    /// <summary>
    /// Decodes the shared int-list layout that every Int32 array writer here produces, whatever
    /// that writer is named.
    /// </summary>
    public static int[] _ReadArrayInt32_None(NetworkReader reader)
    {
        // The count is a fixed 2-byte value, so at most 65535 elements can be described.
        int numElements = (int)reader.ReadUInt16();
        if (numElements == 0)
            return new Int32[0];

        Int32[] retVal = new Int32[numElements];
        for (int i = 0; i < numElements; i++)
        {
            // The packed uint is cast back to int, which restores negative values that the writer
            // reinterpreted.
            retVal[i] = (Int32)reader.ReadPackedUInt32();
        }
        return retVal;
    }

    /// <summary>
    /// Reads the breakdown in the writer's order, with the float Time coming just before the ID
    /// list.
    /// </summary>
    public static NTS_AIEventColonistBreakDown _ReadNTS_AIEventColonistBreakDown_None(NetworkReader reader)
    {
        NTS_AIEventColonistBreakDown instance = new NTS_AIEventColonistBreakDown();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.NTIdentityIDNpc = (int)reader.ReadPackedUInt32();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        instance.Time = reader.ReadSingle();
        instance.ReferencedIDs = _ReadArrayInt32_None(reader);
        return instance;
    }

	/// <summary>
	/// Produces the same bytes as _WriteArrayInt32_None, and the reader decodes its output with
	/// _ReadArrayInt32_None.
	/// </summary>
	public static void WriteIdentityIDsA(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

	/// <summary>
	/// Byte-for-byte the same as WriteIdentityIDsA; it serves the second ID list of the NPC group
	/// event.
	/// </summary>
	public static void WriteIdentityIDsB(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Sends two counted ID lists back to back and then the float Time, so the reader must decode
    /// list A fully before it can find list B.
    /// </summary>
    public static void _WriteNTS_AIEventNpcPlayerGroup_None(NetworkWriter writer, NTS_AIEventNpcPlayerGroup value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.EventItemID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.OwnerID);
        WriteIdentityIDsA(writer, value.NTIdentityIDsA);
        WriteIdentityIDsB(writer, value.NTIdentityIDsB);
        writer.Write(value.Time);
    }

    /// <summary>
    /// Reads both ID lists through the same helper and in the order they were written, then the
    /// trailing Time.
    /// </summary>
    public static NTS_AIEventNpcPlayerGroup _ReadNTS_AIEventNpcPlayerGroup_None(NetworkReader reader)
    {
        NTS_AIEventNpcPlayerGroup instance = new NTS_AIEventNpcPlayerGroup();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.EventItemID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        instance.NTIdentityIDsA = _ReadArrayInt32_None(reader);
        instance.NTIdentityIDsB = _ReadArrayInt32_None(reader);
        instance.Time = reader.ReadSingle();
        return instance;
    }

    /// <summary>
    /// The smallest event layout here: EventID, TimeStamp, Type and OwnerID, all packed.
    /// </summary>
    public static void _WriteNTS_AIEventGameOver_None(NetworkWriter writer, NTS_AIEventGameOver value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.OwnerID);
    }

    /// <summary>
    /// Reads the four game-over fields in the same order the writer sent them.
    /// </summary>
    public static NTS_AIEventGameOver _ReadNTS_AIEventGameOver_None(NetworkReader reader)
    {
        NTS_AIEventGameOver instance = new NTS_AIEventGameOver();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// Uses the shared int-list layout, so NTS_AIEventDefault's reader decodes it with
	/// _ReadArrayInt32_None.
	/// </summary>
	public static void WriteBuildComponentIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Writes six packed scalars, then the build-component ID list, and ends with a one-byte audio
    /// flag.
    /// </summary>
    public static void _WriteNTS_AIEventDefault_None(NetworkWriter writer, NTS_AIEventDefault value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.OwnerID);
        writer.WritePackedUInt32((uint) value.NTIdentityNpc);
        writer.WritePackedUInt32((uint) value.ItemAIEventID);
        WriteBuildComponentIDs(writer, value.NTIdentityIDsBuildComponent);
        // Because this flag follows a variable-length list, its position in the stream depends on
        // the list's count.
        writer.Write(value.IsIgnoreAudioStart);
    }

    /// <summary>
    /// Reads the default event, taking the ID list through the shared helper before the trailing
    /// bool.
    /// </summary>
    public static NTS_AIEventDefault _ReadNTS_AIEventDefault_None(NetworkReader reader)
    {
        NTS_AIEventDefault instance = new NTS_AIEventDefault();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        instance.NTIdentityNpc = (int)reader.ReadPackedUInt32();
        instance.ItemAIEventID = (int)reader.ReadPackedUInt32();
        instance.NTIdentityIDsBuildComponent = _ReadArrayInt32_None(reader);
        instance.IsIgnoreAudioStart = reader.ReadBoolean();
        return instance;
    }

	/// <summary>
	/// Writes the herd attack's owner list in the shared int-list layout.
	/// </summary>
	public static void WriteHerdAttackOwnerIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Places the owner list between AIControllerID and the referenced object ID, and the reader
    /// must keep that interleaving.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalHerdAttack_None(NetworkWriter writer, NTS_AIEventAnimalHerdAttack value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        WriteHerdAttackOwnerIDs(writer, value.OwnerIDs);
        writer.WritePackedUInt32((uint) value.NTIdentityReferencedObject);
        writer.WritePackedUInt32((uint) value.MaxPlantsToDestroy);
    }

    /// <summary>
    /// Reads the herd attack, decoding the owner list in the middle before the two packed scalars
    /// that follow it.
    /// </summary>
    public static NTS_AIEventAnimalHerdAttack _ReadNTS_AIEventAnimalHerdAttack_None(NetworkReader reader)
    {
        NTS_AIEventAnimalHerdAttack instance = new NTS_AIEventAnimalHerdAttack();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerIDs = _ReadArrayInt32_None(reader);
        instance.NTIdentityReferencedObject = (int)reader.ReadPackedUInt32();
        instance.MaxPlantsToDestroy = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// Writes the carrion attack's owner list in the shared int-list layout.
	/// </summary>
	public static void WriteCarrionAttackOwnerIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Sends a State byte after Type, then the owner list, two packed IDs and a trailing float
    /// Time.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalCarrionAttack_None(NetworkWriter writer, NTS_AIEventAnimalCarrionAttack value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.ItemEventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        // State is widened from a byte-sized value to uint and packed, so a small state costs one
        // byte.
        writer.WritePackedUInt32((uint) value.State);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        WriteCarrionAttackOwnerIDs(writer, value.OwnerIDs);
        writer.WritePackedUInt32((uint) value.NTIdentityReferencedObject);
        writer.WritePackedUInt32((uint) value.MaxPlantsToDestroy);
        writer.Write(value.Time);
    }

    /// <summary>
    /// Reads the carrion attack, narrowing both Type and State back to bytes and finishing with the
    /// float Time.
    /// </summary>
    public static NTS_AIEventAnimalCarrionAttack _ReadNTS_AIEventAnimalCarrionAttack_None(NetworkReader reader)
    {
        NTS_AIEventAnimalCarrionAttack instance = new NTS_AIEventAnimalCarrionAttack();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.ItemEventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.State = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerIDs = _ReadArrayInt32_None(reader);
        instance.NTIdentityReferencedObject = (int)reader.ReadPackedUInt32();
        instance.MaxPlantsToDestroy = (int)reader.ReadPackedUInt32();
        instance.Time = reader.ReadSingle();
        return instance;
    }

	/// <summary>
	/// Writes the animal attack's owner list in the shared int-list layout.
	/// </summary>
	public static void WriteAnimalAttackOwnerIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Has the same layout as the herd attack writer: EventID, TimeStamp, Type, AIControllerID,
    /// owner list, referenced object and MaxPlantsToDestroy.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalAttack_None(NetworkWriter writer, NTS_AIEventAnimalAttack value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        WriteAnimalAttackOwnerIDs(writer, value.OwnerIDs);
        writer.WritePackedUInt32((uint) value.NTIdentityReferencedObject);
        writer.WritePackedUInt32((uint) value.MaxPlantsToDestroy);
    }

    /// <summary>
    /// Reads the animal attack in the writer's order, with the owner list decoded in the middle.
    /// </summary>
    public static NTS_AIEventAnimalAttack _ReadNTS_AIEventAnimalAttack_None(NetworkReader reader)
    {
        NTS_AIEventAnimalAttack instance = new NTS_AIEventAnimalAttack();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerIDs = _ReadArrayInt32_None(reader);
        instance.NTIdentityReferencedObject = (int)reader.ReadPackedUInt32();
        instance.MaxPlantsToDestroy = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// Writes the animal group's owner list in the shared int-list layout.
	/// </summary>
	public static void WriteAnimalGroupOwnerIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Includes ItemEventID after EventID and ends with the referenced object ID after the owner
    /// list.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalGroup_None(NetworkWriter writer, NTS_AIEventAnimalGroup value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.ItemEventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        WriteAnimalGroupOwnerIDs(writer, value.OwnerIDs);
        writer.WritePackedUInt32((uint) value.NTIdentityReferencedObject);
    }

    /// <summary>
    /// Reads the animal group, with ItemEventID second and the referenced object last.
    /// </summary>
    public static NTS_AIEventAnimalGroup _ReadNTS_AIEventAnimalGroup_None(NetworkReader reader)
    {
        NTS_AIEventAnimalGroup instance = new NTS_AIEventAnimalGroup();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.ItemEventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerIDs = _ReadArrayInt32_None(reader);
        instance.NTIdentityReferencedObject = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// Writes the animal cage's owner list in the shared int-list layout.
	/// </summary>
	public static void WriteAnimalCageOwnerIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Uses the same field order as the animal group writer, so the two messages are identical in
    /// shape.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalCage_None(NetworkWriter writer, NTS_AIEventAnimalCage value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.ItemEventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        WriteAnimalCageOwnerIDs(writer, value.OwnerIDs);
        writer.WritePackedUInt32((uint) value.NTIdentityReferencedObject);
    }

    /// <summary>
    /// Reads the cage event in the same sequence as its writer.
    /// </summary>
    public static NTS_AIEventAnimalCage _ReadNTS_AIEventAnimalCage_None(NetworkReader reader)
    {
        NTS_AIEventAnimalCage instance = new NTS_AIEventAnimalCage();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.ItemEventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerIDs = _ReadArrayInt32_None(reader);
        instance.NTIdentityReferencedObject = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// Writes the animal defend's owner list in the shared int-list layout.
	/// </summary>
	public static void WriteAnimalDefendOwnerIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Adds AIPlayerIDTarget right after AIControllerID and before the owner list.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalDefend_None(NetworkWriter writer, NTS_AIEventAnimalDefend value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.EventItemID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        writer.WritePackedUInt32((uint) value.AIPlayerIDTarget);
        WriteAnimalDefendOwnerIDs(writer, value.OwnerIDs);
        writer.WritePackedUInt32((uint) value.NTIdentityReferencedObject);
    }

    /// <summary>
    /// Reads the defend event, taking AIPlayerIDTarget before the owner list as the writer placed
    /// it.
    /// </summary>
    public static NTS_AIEventAnimalDefend _ReadNTS_AIEventAnimalDefend_None(NetworkReader reader)
    {
        NTS_AIEventAnimalDefend instance = new NTS_AIEventAnimalDefend();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.EventItemID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.AIPlayerIDTarget = (int)reader.ReadPackedUInt32();
        instance.OwnerIDs = _ReadArrayInt32_None(reader);
        instance.NTIdentityReferencedObject = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// Writes the nest's owner list in the shared int-list layout.
	/// </summary>
	public static void WriteAnimalNestOwnerIDs(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Ends with the float Time after the owner list, so Time's position depends on the list's
    /// length.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalNest_None(NetworkWriter writer, NTS_AIEventAnimalNest value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        WriteAnimalNestOwnerIDs(writer, value.OwnerIDs);
        writer.Write(value.Time);
    }

    /// <summary>
    /// Reads the nest event, decoding the owner list before the trailing Time.
    /// </summary>
    public static NTS_AIEventAnimalNest _ReadNTS_AIEventAnimalNest_None(NetworkReader reader)
    {
        NTS_AIEventAnimalNest instance = new NTS_AIEventAnimalNest();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerIDs = _ReadArrayInt32_None(reader);
        instance.Time = reader.ReadSingle();
        return instance;
    }

	/// <summary>
	/// Writes the attacking creature IDs in the shared int-list layout.
	/// </summary>
	public static void WriteNestAttackCreatures(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Writes one packed OwnerID and then the list of attacking creatures as the last item.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalNestAttack_None(NetworkWriter writer, NTS_AIEventAnimalNestAttack value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        writer.WritePackedUInt32((uint) value.OwnerID);
        WriteNestAttackCreatures(writer, value.AttackCreatures);
    }

    /// <summary>
    /// Reads the nest attack, ending with the attacking creature list.
    /// </summary>
    public static NTS_AIEventAnimalNestAttack _ReadNTS_AIEventAnimalNestAttack_None(NetworkReader reader)
    {
        NTS_AIEventAnimalNestAttack instance = new NTS_AIEventAnimalNestAttack();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        instance.AttackCreatures = _ReadArrayInt32_None(reader);
        return instance;
    }

	/// <summary>
	/// Writes the defending creature IDs in the shared int-list layout.
	/// </summary>
	public static void WriteNestDefendCreatures(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }

    /// <summary>
    /// Writes four packed scalars and then the defending creature list, with no owner field.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalNestDefend_None(NetworkWriter writer, NTS_AIEventAnimalNestDefend value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        WriteNestDefendCreatures(writer, value.DefendCreatures);
    }

    /// <summary>
    /// Reads the nest defend, with the creature list last as written.
    /// </summary>
    public static NTS_AIEventAnimalNestDefend _ReadNTS_AIEventAnimalNestDefend_None(NetworkReader reader)
    {
        NTS_AIEventAnimalNestDefend instance = new NTS_AIEventAnimalNestDefend();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.DefendCreatures = _ReadArrayInt32_None(reader);
        return instance;
    }

    /// <summary>
    /// Writes six packed values with ItemEventID second and OwnerID last; there are no lists.
    /// </summary>
    public static void _WriteNTS_AIEventAnimalNestAttackFinal_None(NetworkWriter writer, NTS_AIEventAnimalNestAttackFinal value)
    {
        writer.WritePackedUInt32((uint) value.EventID);
        writer.WritePackedUInt32((uint) value.ItemEventID);
        writer.WritePackedUInt64((ulong) value.TimeStamp);
        writer.WritePackedUInt32((uint) value.Type);
        writer.WritePackedUInt32((uint) value.AIControllerID);
        writer.WritePackedUInt32((uint) value.OwnerID);
    }

    /// <summary>
    /// Reads the final nest attack in the same order as its writer.
    /// </summary>
    public static NTS_AIEventAnimalNestAttackFinal _ReadNTS_AIEventAnimalNestAttackFinal_None(NetworkReader reader)
    {
        NTS_AIEventAnimalNestAttackFinal instance = new NTS_AIEventAnimalNestAttackFinal();
        instance.EventID = (int)reader.ReadPackedUInt32();
        instance.ItemEventID = (int)reader.ReadPackedUInt32();
        instance.TimeStamp = (long)reader.ReadPackedUInt64();
        instance.Type = (byte)reader.ReadPackedUInt32();
        instance.AIControllerID = (int)reader.ReadPackedUInt32();
        instance.OwnerID = (int)reader.ReadPackedUInt32();
        return instance;
    }

	/// <summary>
	/// A general-purpose writer for the shared int-list layout, byte-for-byte the same as
	/// _WriteArrayInt32_None and readable with _ReadArrayInt32_None.
	/// </summary>
	public static void WritePackedInt32Array(NetworkWriter writer, Int32[] value)
    {
        if (value == null)
        {
            writer.Write((ushort)0);
            return;
        }

        ushort numElements = (ushort)value.Length;

        writer.Write(numElements);
        for (ushort i = 0; i < value.Length; i++)
        {
            writer.WritePackedUInt32((uint)value[i]);
        }
    }
};

}
